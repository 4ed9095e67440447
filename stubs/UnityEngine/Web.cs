// Stands in for the Unity engine: WWW (real HTTP through HttpClient, and file://), WWWForm and PlayerPrefs (kept in a file).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient s_client = new HttpClient();
		byte[] m_bytes = new byte[0];
		string m_error;
		volatile bool m_bDone;
		readonly int m_nFrame = Time.frameCount;	// as in Unity, a request is never done in the frame it starts

		public WWW(string url) : this(url, null) { }
		public WWW(string url, WWWForm form)
		{
			byte[] body = form?.data;
			string type = form?.ContentType;
			Task.Run(async () =>
			{
				try
				{
					if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) m_bytes = File.ReadAllBytes(new Uri(url).LocalPath);
					else
					{
						HttpRequestMessage request = new HttpRequestMessage(body == null ? HttpMethod.Get : HttpMethod.Post, url);
						if (body != null)
						{
							request.Content = new ByteArrayContent(body);
							request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(type);
						}
						using (HttpResponseMessage response = await s_client.SendAsync(request))
						{
							m_bytes = await response.Content.ReadAsByteArrayAsync();
							if (!response.IsSuccessStatusCode) m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
						}
					}
				}
				catch (Exception e) { m_error = e.InnerException?.Message ?? e.Message; }
				m_bDone = true;
			});
		}

		public bool isDone { get { return m_bDone && Time.frameCount > m_nFrame; } }
		/// <summary>
		/// This stub gives only 0 or 1, while Unity's progress rises through the download.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		public string error { get { return isDone ? m_error : null; } }
		public byte[] bytes { get { return isDone ? m_bytes : new byte[0]; } }
		public string text { get { return TextAsset.Utf8(bytes); } }
		/// <summary>A new texture from the downloaded PNG or JPEG; Unity's 8x8 error texture when it is not one.</summary>
		public Texture2D texture
		{
			get
			{
				Texture2D tex = new Texture2D(2, 2);
				if (!tex.LoadImage(bytes)) tex = new Texture2D(8, 8);
				return tex;
			}
		}
		/// <summary>
		/// Does nothing in this stub, so the request runs on to its end, whereas Unity's Dispose
		/// aborts a download still in progress.
		/// </summary>
		public void Dispose() { }
	}

	public sealed class WWWForm
	{
		readonly List<(string name, byte[] value, string fileName, string mimeType)> m_fields = new List<(string, byte[], string, string)>();
		bool m_bMultipart;
		readonly string m_boundary = "unity-" + Guid.NewGuid().ToString("N");

		public void AddField(string fieldName, string value) { m_fields.Add((fieldName, Encoding.UTF8.GetBytes(value ?? ""), null, "text/plain; charset=\"utf-8\"")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			m_bMultipart = true;
			m_fields.Add((fieldName, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
		}

		internal string ContentType { get { return m_bMultipart ? "multipart/form-data; boundary=\"" + m_boundary + "\"" : "application/x-www-form-urlencoded"; } }

		/// <summary>The body as Unity sends it: url-encoded fields, or multipart once binary data is added.</summary>
		public byte[] data
		{
			get
			{
				MemoryStream s = new MemoryStream();
				if (!m_bMultipart)
				{
					for (int i = 0; i < m_fields.Count; i++)
					{
						if (i > 0) s.WriteByte((byte)'&');
						Escape(s, Encoding.UTF8.GetBytes(m_fields[i].name));
						s.WriteByte((byte)'=');
						Escape(s, m_fields[i].value);
					}
					return s.ToArray();
				}
				foreach (var f in m_fields)
				{
					string head = "--" + m_boundary + "\r\nContent-Type: " + f.mimeType + "\r\nContent-disposition: form-data; name=\"" + f.name + "\""
						+ (f.fileName != null ? "; filename=\"" + f.fileName + "\"" : "") + "\r\n\r\n";
					Write(s, head);
					s.Write(f.value, 0, f.value.Length);
					Write(s, "\r\n");
				}
				Write(s, "--" + m_boundary + "--\r\n");
				return s.ToArray();
			}
		}
		static void Write(Stream s, string text) { byte[] b = Encoding.UTF8.GetBytes(text); s.Write(b, 0, b.Length); }
		// Unity's url encoding: space as '+', letters, digits and ()*-._~ as they are, every other byte as %XX
		static void Escape(Stream s, byte[] bytes)
		{
			foreach (byte b in bytes)
			{
				if (b == (byte)' ') s.WriteByte((byte)'+');
				else if (b >= '0' && b <= '9' || b >= 'A' && b <= 'Z' || b >= 'a' && b <= 'z' || "()*-._~".IndexOf((char)b) >= 0) s.WriteByte(b);
				else Write(s, "%" + b.ToString("X2"));
			}
		}
	}

	/// <summary>Preferences kept in Player.DataPath/PlayerPrefs.json, written on every change.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> s_values;
		static string File { get { return Path.Combine(Player.DataPath, "PlayerPrefs.json"); } }
		static Dictionary<string, string> Values
		{
			get
			{
				if (s_values == null)
					s_values = System.IO.File.Exists(File) ? JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(File)) : new Dictionary<string, string>();
				return s_values;
			}
		}
		static string Get(string key, char type) { return Values.TryGetValue(key, out string v) && v[0] == type ? v.Substring(2) : null; }
		/// <summary>
		/// Every set rewrites the file at once, whereas Unity keeps changes in memory until Save or
		/// quit.
		/// </summary>
		static void Set(string key, char type, string value)
		{
			Values[key] = type + ":" + value;
			Save();
		}
		internal static void Reset() { s_values = null; }

		public static int GetInt(string key, int defaultValue) { string v = Get(key, 'i'); return v != null ? int.Parse(v) : defaultValue; }
		public static void SetInt(string key, int value) { Set(key, 'i', value.ToString()); }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, 's') ?? defaultValue; }
		public static void SetString(string key, string value) { Set(key, 's', value); }
		public static void Save()
		{
			Directory.CreateDirectory(Player.DataPath);
			System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Values));
		}
	}
}
