// Stands in for the Unity engine: camera projection and the rendering, animation and audio data holders (nothing is drawn or played).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	/// <summary>
	/// Camera converts between world and screen with an orthographic projection only, and the other
	/// types mostly hold the values the game sets. Texture2D can read an image's size and write its
	/// pixels as PNG.
	/// </summary>
	public enum CameraClearFlags { Nothing = 4 }

	/// <summary>An orthographic camera: orthographicSize is half the view height in world units.</summary>
	public sealed class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;
		public float depth { get; }
		public int cullingMask { get; set; } = -1;
		public float nearClipPlane { get; } = 0.3f;
		public float farClipPlane { get; } = 1000f;
		public CameraClearFlags clearFlags { get; set; }

		// the view ignores the transform's scale, as Unity's does
		Vector3 ToView(Vector3 p) { return Quaternion.Inverse(transform.rotation) * (p - transform.position); }
		Vector3 FromView(Vector3 v) { return transform.rotation * v + transform.position; }
		float HalfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = ToView(p);
			return new Vector3((v.x / HalfWidth + 1f) * 0.5f * Screen.width, (v.y / orthographicSize + 1f) * 0.5f * Screen.height, v.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			return FromView(new Vector3((s.x / Screen.width * 2f - 1f) * HalfWidth, (s.y / Screen.height * 2f - 1f) * orthographicSize, s.z));
		}
		public Vector3 ScreenToViewportPoint(Vector3 s) { return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
		public Ray ScreenPointToRay(Vector3 s)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane)), transform.rotation * Vector3.forward);
		}
	}

	public class Renderer : Component
	{
		Material[] m_materials = new Material[0];
		[NonSerialized] bool m_bOwnMaterial;
		public bool enabled { get; set; } = true;
		public int sortingOrder { get; }
		public bool castShadows { get; set; } = true;
		public bool receiveShadows { get; set; } = true;
		public Material[] sharedMaterials { set { m_materials = value ?? new Material[0]; } }
		public Material sharedMaterial { get { return m_materials.Length > 0 ? m_materials[0] : null; } set { m_materials = new[] { value }; } }
		public Material material
		{
			get
			{
				if (!m_bOwnMaterial && m_materials.Length > 0 && m_materials[0] != null) m_materials[0] = new Material(m_materials[0]);
				m_bOwnMaterial = true;
				return sharedMaterial;
			}
		}
		/// <summary>World bounds of what the renderer shows (its sprite, else its mesh), as an axis-aligned box.</summary>
		public Bounds bounds { get { return transform.TransformBounds((this as SpriteRenderer)?.sprite?.bounds ?? GetComponent<MeshFilter>()?.mesh.bounds ?? new Bounds()); } }
	}
	public sealed class MeshRenderer : Renderer { }
	public sealed class MeshFilter : Component
	{
		Mesh m_mesh;
		[NonSerialized] bool m_bOwnMesh;
		/// <summary>This filter's own mesh: a copy of the shared one made on first use, as Unity does.</summary>
		public Mesh mesh
		{
			get
			{
				if (!m_bOwnMesh) m_mesh = m_mesh == null ? new Mesh() : m_mesh.Copy();
				m_bOwnMesh = true;
				return m_mesh;
			}
			set { m_mesh = value; m_bOwnMesh = true; }
		}
	}

	public sealed class Mesh : Object
	{
		Vector3[] m_vertices = new Vector3[0];
		public Vector3[] vertices { get { return m_vertices; } set { m_vertices = value; RecalculateBounds(); } }
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Vector2[] uv1 { get; set; } = new Vector2[0];
		public Color32[] colors32 { get; set; } = new Color32[0];
		public int[] triangles { get; set; } = new int[0];
		public Bounds bounds { get; set; }
		public int vertexCount { get { return vertices.Length; } }
		public void Clear() { vertices = new Vector3[0]; uv = new Vector2[0]; uv1 = new Vector2[0]; colors32 = new Color32[0]; triangles = new int[0]; }
		public void MarkDynamic() { }
		internal Mesh Copy() { return new Mesh { vertices = vertices, uv = uv, uv1 = uv1, colors32 = colors32, triangles = triangles, bounds = bounds, name = name }; }
		public void RecalculateBounds()
		{
			Bounds b = new Bounds(vertices.Length > 0 ? vertices[0] : Vector3.zero, Vector3.zero);
			foreach (Vector3 v in vertices) b.Encapsulate(v);
			bounds = b;
		}
	}

	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
		public static Shader Find(string name)
		{
			if (!s_shaders.TryGetValue(name, out Shader s)) s_shaders[name] = s = new Shader { name = name };
			return s;
		}
	}

	public sealed class Material : Object
	{
		readonly Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Vector4> m_vectors = new Dictionary<string, Vector4>();
		readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();
		public Shader shader { get; set; }
		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			m_textures = new Dictionary<string, Texture>(source.m_textures);
			m_vectors = new Dictionary<string, Vector4>(source.m_vectors);
			m_floats = new Dictionary<string, float>(source.m_floats);
		}
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Color color { get { return m_vectors.TryGetValue("_Color", out Vector4 v) ? v : Color.white; } set { SetVector("_Color", value); } }
		public Texture GetTexture(string name) { return m_textures.TryGetValue(name, out Texture t) ? t : null; }
		public void SetTexture(string name, Texture texture) { m_textures[name] = texture; }
		public void SetVector(string name, Vector4 value) { m_vectors[name] = value; }
		public void SetFloat(string name, float value) { m_floats[name] = value; }
	}

	public class Texture : Object
	{
		internal int m_width, m_height;
		public int width { get { return m_width; } }
		public int height { get { return m_height; } }
	}

	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, ARGB32 = 5 }

	public sealed class Texture2D : Texture
	{
		Color32[] m_pixels;
		byte[] m_encoded;	// the image file it was loaded from, while its pixels are untouched
		public TextureFormat format { get; }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height, format, mipmap, false) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear)
		{
			m_width = width; m_height = height; this.format = format;
		}

		Color32[] Pixels { get { return m_pixels ?? (m_pixels = new Color32[m_width * m_height]); } }

		/// <summary>Reads the size of a PNG or JPEG and keeps its bytes (pixels are not decoded).</summary>
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24) return false;
			int w = 0, h = 0;
			if (data[0] == 0x89 && data[1] == (byte)'P')
			{
				w = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
				h = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			}
			else if (data[0] == 0xFF && data[1] == 0xD8)
			{
				for (int i = 2; i + 9 < data.Length;)
				{
					if (data[i] != 0xFF) { i++; continue; }
					int marker = data[i + 1], len = data[i + 2] << 8 | data[i + 3];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
					{
						h = data[i + 5] << 8 | data[i + 6];
						w = data[i + 7] << 8 | data[i + 8];
						break;
					}
					i += 2 + (marker == 0xD8 || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7) ? 0 : len);
				}
			}
			if (w <= 0 || h <= 0) return false;
			m_width = w; m_height = h; m_pixels = null; m_encoded = data;
			return true;
		}

		public Color32[] GetPixels32() { return (Color32[])Pixels.Clone(); }
		public Color[] GetPixels(int miplevel) { return GetPixels(0, 0, m_width, m_height); }
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] result = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++) result[j * blockWidth + i] = Pixels[(y + j) * m_width + x + i];
			return result;
		}
		/// <summary>
		/// Returns the single nearest pixel with no blending, unlike Unity, which interpolates
		/// between the four nearest pixels.
		/// </summary>
		public Color GetPixelBilinear(float u, float v)
		{
			if (m_width == 0 || m_height == 0) return new Color();
			int x = Math.Clamp((int)(u * m_width), 0, m_width - 1), y = Math.Clamp((int)(v * m_height), 0, m_height - 1);
			return Pixels[y * m_width + x];
		}
		public void SetPixels(Color[] colors, int miplevel) { SetPixels(0, 0, m_width, m_height, colors); }
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++) Pixels[(y + j) * m_width + x + i] = colors[j * blockWidth + i];
			m_encoded = null;
		}
		public void SetPixels32(Color32[] colors) { m_pixels = (Color32[])colors.Clone(); m_encoded = null; }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { m_encoded = null; }	// nothing is drawn: the screen is blank
		public void Apply(bool updateMipmaps) { }
		public void Compress(bool highQuality) { }

		public byte[] EncodeToPNG()
		{
			if (m_encoded != null && m_encoded[0] == 0x89) return m_encoded;
			MemoryStream raw = new MemoryStream();
			for (int y = m_height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < m_width; x++) { Color32 c = Pixels[y * m_width + x]; raw.Write(new[] { c.r, c.g, c.b, c.a }, 0, 4); }
			}
			MemoryStream compressed = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(compressed, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			Chunk(png, "IHDR", new byte[] { (byte)(m_width >> 24), (byte)(m_width >> 16), (byte)(m_width >> 8), (byte)m_width, (byte)(m_height >> 24), (byte)(m_height >> 16), (byte)(m_height >> 8), (byte)m_height, 8, 6, 0, 0, 0 });
			Chunk(png, "IDAT", compressed.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		/// <summary>No JPEG encoder: the loaded JPEG's own bytes, else the pixels as PNG.</summary>
		public byte[] EncodeToJPG() { return m_encoded != null && m_encoded[0] == 0xFF ? m_encoded : EncodeToPNG(); }

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] head = { (byte)(data.Length >> 24), (byte)(data.Length >> 16), (byte)(data.Length >> 8), (byte)data.Length, (byte)type[0], (byte)type[1], (byte)type[2], (byte)type[3] };
			s.Write(head, 0, 8);
			s.Write(data, 0, data.Length);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in new ArraySegment<byte>(head, 4, 4)) crc = Crc(crc, b);
			foreach (byte b in data) crc = Crc(crc, b);
			crc ^= 0xFFFFFFFF;
			s.Write(new[] { (byte)(crc >> 24), (byte)(crc >> 16), (byte)(crc >> 8), (byte)crc }, 0, 4);
		}
		static uint Crc(uint crc, byte b)
		{
			crc ^= b;
			for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			return crc;
		}
	}

	/// <summary>A sprite of its whole texture, one world unit a pixel, centred on its pivot.</summary>
	public sealed class Sprite : Object
	{
		/// <summary>
		/// Unity's sprites default to 100 pixels a unit, so these bounds are 100 times larger than
		/// a default Unity sprite of the same texture.
		/// </summary>
		internal Sprite(Texture2D tex) { texture = tex; textureRect = new Rect(0f, 0f, tex.width, tex.height); bounds = new Bounds(Vector3.zero, new Vector3(tex.width, tex.height, 0f)); }
		public Texture2D texture { get; }
		public Rect textureRect { get; }
		public Bounds bounds { get; }
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; } = Color.white;
	}

	public enum FontStyle { Normal }

	public struct CharacterInfo
	{
		public Rect uv;
		public Rect vert;
		public float width;
		public bool flipped;
	}

	/// <summary>A dynamic font with fixed glyph metrics: every glyph is size/2 wide (full width for non-ASCII) and size high.</summary>
	public sealed class Font : Object
	{
		public delegate void FontTextureRebuildCallback();
		public FontTextureRebuildCallback textureRebuildCallback { get; set; }
		public Material material { get; } = new Material(Shader.Find("Font"));
		public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }
		public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
		{
			float w = ch < 128 ? size / 2 : size;
			info = new CharacterInfo { width = w, vert = new Rect(0f, 0f, w, -size) };
			return true;
		}
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}

	public struct AnimatorStateInfo
	{
		public float length { get; internal set; }
		public float normalizedTime { get; internal set; }
	}

	/// <summary>No state machines: the played state runs for one second per loop at the set speed.</summary>
	public sealed class Animator : Behaviour
	{
		float m_start;
		public float speed { get; set; } = 1f;
		/// <summary>
		/// The value is dropped, so parameters never change state, unlike Unity's Animator, which
		/// stores them for its transitions.
		/// </summary>
		public void SetInteger(string name, int value) { }
		public void Play(string stateName, int layer, float normalizedTime) { m_start = Time.time - normalizedTime / Math.Max(speed, 1e-6f); }
		public bool IsInTransition(int layerIndex) { return false; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo { length = 1f, normalizedTime = (Time.time - m_start) * speed };
		}
	}

	public sealed class AudioClip : Object
	{
		public int frequency { get; } = 44100;	// a placeholder clip: silent and zero long
	}

	public sealed class AudioSource : Behaviour
	{
		bool m_bPlaying;
		float m_start;
		public AudioClip clip { get; set; }
		public bool mute { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool bypassEffects { get; set; }
		/// <summary>
		/// Only stored: nothing here starts playback when the source wakes, whereas Unity plays a
		/// set clip on awake.
		/// </summary>
		public bool playOnAwake { get; set; } = true;
		public float minDistance { get; set; } = 1f;
		public float pan { get; set; }
		public float panLevel { get; set; } = 1f;
		public float spread { get; set; }
		public void Play() { Play(0); }
		public void Play(ulong delay) { PlayDelayed(delay / 44100f); }
		public void PlayDelayed(float delay) { m_bPlaying = clip != null; m_start = Time.time + delay; }
		public void Stop() { m_bPlaying = false; }
		/// <summary>
		/// Clips are zero long, so a source that is not looping counts as playing only until its
		/// start time. Play() with no delay gives false at once, where Unity reports true for the
		/// clip's whole length.
		/// </summary>
		public bool isPlaying { get { return m_bPlaying && (loop || Time.time < m_start); } }
	}
}
