// Stands in for the Unity engine: Resources.Load from the Resources/ folder (text assets, views as prefabs, art placeholders: textures and sprites)
// and TextAsset. A view is an XML file <path>.prefab, built once as a hidden asset and cloned by Instantiate.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Load checks the cache first, then tries a prefab view, then a text file, or makes a
	/// placeholder asset, and caches the result by path and type. A view is built in two passes:
	/// objects and components first, then attribute values and list items. Because of this, a
	/// reference by path can point to any object in the view.
	/// </summary>
	public sealed class TextAsset : Object
	{
		public byte[] bytes { get; internal set; }
		public string text { get { return Utf8(bytes); } }
		/// <summary>UTF-8 text without its byte order mark, as TextAsset.text and WWW.text give it.</summary>
		internal static string Utf8(byte[] b)
		{
			int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
			return Encoding.UTF8.GetString(b, skip, b.Length - skip);
		}
	}

	public static class Resources
	{
		static readonly Dictionary<(string, Type), Object> s_cache = new Dictionary<(string, Type), Object>();
		static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type type)
		{
			if (s_cache.TryGetValue((path, type), out Object cached) && cached != null) return cached;
			Object o = null;
			if (type == typeof(Object) || type == typeof(GameObject)) o = LoadView(path);
			if (o == null && (type == typeof(Object) || type == typeof(TextAsset)))
			{
				string file = Existing(path, ".xml", ".txt", ".bytes", "");
				if (file != null) o = new TextAsset { bytes = File.ReadAllBytes(file) };
			}
			// A texture or sprite comes back even when no image file exists (a 2×2 blank), as do a
			// material, clip or font for any path, where Unity's Resources.Load gives null for a
			// missing asset.
			if (type == typeof(Texture2D) || type == typeof(Sprite))
			{
				Texture2D tex = new Texture2D(2, 2);
				string file = Existing(path, ".png", ".jpg");
				if (file != null) tex.LoadImage(File.ReadAllBytes(file));
				o = type == typeof(Sprite) ? new Sprite(tex) : tex;
			}
			if (type == typeof(Material)) o = new Material(Shader.Find("Diffuse"));
			if (type == typeof(AudioClip)) o = new AudioClip();
			if (type == typeof(Font)) o = new Font();
			if (o == null) return null;
			if (!(o is GameObject)) o.name = Path.GetFileName(path);
			return s_cache[(path, type)] = o;
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (var key in s_cache.Where(p => p.Value == (object)assetToUnload).Select(p => p.Key).ToArray()) s_cache.Remove(key);
		}
		/// <summary>
		/// Unloads nothing and is done at once, unlike Unity, which frees unreferenced assets.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
		internal static void Reset() { s_cache.Clear(); }

		static string Existing(string path, params string[] extensions)
		{
			foreach (string ext in extensions)
			{
				string file = Path.Combine(Player.ResourcesPath, path + ext);
				if (File.Exists(file)) return file;
			}
			return null;
		}

		// ---- views ----
		static GameObject LoadView(string path)
		{
			string file = Existing(path, ".prefab");
			if (file == null) return null;
			List<(Component, XAttribute)> members = new List<(Component, XAttribute)>();
			List<(Component, XElement)> items = new List<(Component, XElement)>();
			GameObject root = BuildObject(XDocument.Load(file).Root, null, members, items);
			foreach ((Component c, XAttribute a) in members)
			{
				try { SetMember(c, a.Name.LocalName, a.Value, root); }
				catch (Exception e) { throw new FormatException(file + ": <" + c.GetType().Name + " " + a.Name + "=\"" + a.Value + "\">: " + e.Message, e); }
			}
			foreach ((Component c, XElement e) in items)
				AddItem(c, e, root);
			return root;
		}

		static GameObject BuildObject(XElement e, Transform parent, List<(Component, XAttribute)> members, List<(Component, XElement)> items)
		{
			GameObject go = new GameObject((string)e.Attribute("name") ?? "GameObject", true);
			if (parent != null) { go.transform.m_parent = parent; parent.m_children.Add(go.transform); }
			foreach (XAttribute a in e.Attributes())
			{
				switch (a.Name.LocalName)
				{
					case "name": break;
					case "position": go.transform.localPosition = (Vector3)Parse(a.Value, typeof(Vector3), null); break;
					case "scale": go.transform.localScale = (Vector3)Parse(a.Value, typeof(Vector3), null); break;
					case "active": go.m_bActiveSelf = bool.Parse(a.Value); break;
					case "layer": go.layer = int.TryParse(a.Value, out int n) ? n : LayerMask.NameToLayer(a.Value); break;
					default: throw new FormatException("<GameObject " + a.Name + ">: not a GameObject attribute");
				}
			}
			foreach (XElement child in e.Elements())
			{
				if (child.Name.LocalName == "GameObject") { BuildObject(child, go.transform, members, items); continue; }
				Type t = FindType(child.Name.LocalName);
				if (t == null) throw new FormatException("<" + child.Name + ">: no component type of that name");
				Component c = go.GetComponent(t);
				if (c == null || c.GetType() != t) c = go.AddComponent(t);
				foreach (XAttribute a in child.Attributes()) members.Add((c, a));
				foreach (XElement item in child.Elements()) items.Add((c, item));
			}
			return go;
		}

		/// <summary>An element inside a component adds an item of a serialized class to the list or array field of its name; its attributes set the item's fields.</summary>
		static void AddItem(Component c, XElement e, GameObject root)
		{
			FieldInfo f = c.GetType().GetField(e.Name.LocalName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (f == null || !typeof(System.Collections.IList).IsAssignableFrom(f.FieldType)) throw new FormatException("<" + c.GetType().Name + "><" + e.Name + ">: no list field of that name");
			Type tItem = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.GetGenericArguments()[0];
			System.Collections.IList list = f.FieldType.IsArray ? new List<object>((object[])f.GetValue(c) ?? new object[0]) : (System.Collections.IList)(f.GetValue(c) ?? Activator.CreateInstance(f.FieldType));
			object item = Activator.CreateInstance(tItem);
			foreach (XAttribute a in e.Attributes())
			{
				FieldInfo field = item.GetType().GetField(a.Name.LocalName);
				if (field == null) throw new MissingFieldException(item.GetType().Name, a.Name.LocalName);
				field.SetValue(item, Parse(a.Value, field.FieldType, root));
			}
			list.Add(item);
			if (f.FieldType.IsArray)
			{
				Array array = Array.CreateInstance(tItem, list.Count);
				list.CopyTo(array, 0);
				list = array;
			}
			f.SetValue(c, list);
		}

		static Type FindType(string name)
		{
			if (s_types.TryGetValue(name, out Type found)) return found;
			Assembly.Load("Game");	// the game's components, even before its code has run
			found = typeof(Object).Assembly.GetType("UnityEngine." + name);
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (found != null) break;
				Type t = a.GetType(name);
				if (t != null && typeof(Component).IsAssignableFrom(t)) found = t;
			}
			return s_types[name] = found;
		}

		const BindingFlags Members = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static void SetMember(Component c, string name, string text, GameObject root)
		{
			for (Type t = c.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, Members);
				if (f != null && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))) { f.SetValue(c, Parse(text, f.FieldType, root)); return; }
				PropertyInfo p = t.GetProperty(name, Members);
				if (p != null && p.SetMethod != null && p.SetMethod.IsPublic) { p.SetValue(c, Parse(text, p.PropertyType, root)); return; }
			}
			throw new MissingFieldException(c.GetType().Name, name);
		}

		static readonly Dictionary<Type, int> s_vectorSizes = new Dictionary<Type, int>
		{
			{ typeof(Vector2), 2 }, { typeof(Vector3), 3 }, { typeof(Vector4), 4 }, { typeof(Quaternion), 4 }, { typeof(Rect), 4 }, { typeof(Color), 4 }, { typeof(Color32), 4 }
		};

		static object Parse(string text, Type type, GameObject root)
		{
			if (type == typeof(string)) return text;
			if (type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				string[] parts = text.Length == 0 ? new string[0] : text.Split(',');
				int n = s_vectorSizes.TryGetValue(element, out int size) ? size : 1;
				Array array = Array.CreateInstance(element, parts.Length / n);
				for (int i = 0; i < array.Length; i++) array.SetValue(Parse(string.Join(",", parts, i * n, n), element, root), i);
				if (type.IsArray) return array;
				System.Collections.IList list = (System.Collections.IList)Activator.CreateInstance(type);
				foreach (object item in array) list.Add(item);
				return list;
			}
			if (type == typeof(bool)) return bool.Parse(text);
			if (type.IsEnum) return Enum.Parse(type, text, true);
			if (type.IsPrimitive) return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
			if (s_vectorSizes.ContainsKey(type))
			{
				float[] v = new float[4];
				string[] parts = text.Split(',');
				for (int i = 0; i < parts.Length; i++) v[i] = float.Parse(parts[i], CultureInfo.InvariantCulture);
				if (type == typeof(Vector2)) return new Vector2(v[0], v[1]);
				if (type == typeof(Vector3)) return new Vector3(v[0], v[1], v[2]);
				if (type == typeof(Vector4)) return new Vector4(v[0], v[1], v[2], v[3]);
				if (type == typeof(Quaternion)) return new Quaternion(v[0], v[1], v[2], v[3]);
				if (type == typeof(Rect)) return new Rect(v[0], v[1], v[2], v[3]);
				if (type == typeof(Color)) return new Color(v[0], v[1], v[2], v[3]);
				return new Color32((byte)v[0], (byte)v[1], (byte)v[2], (byte)v[3]);
			}
			if (typeof(GameObject) == type || typeof(Component).IsAssignableFrom(type))
			{
				if (text.Length == 0) return null;
				// an object of the view, or another view by its Resources path (an asset the prefab refers to, such as an atlas)
				Transform t = text == "." ? root.transform : root.transform.Find(text) ?? (Load(text, typeof(GameObject)) as GameObject)?.transform;
				if (t == null) throw new FormatException("no object '" + text + "' in the view");
				object target = type == typeof(GameObject) ? t.gameObject : (object)t.gameObject.GetComponent(type);
				if (target == null) throw new FormatException("no " + type.Name + " on '" + text + "'");
				return target;
			}
			if (typeof(Object).IsAssignableFrom(type)) return text.Length == 0 ? null : Load(text, type);
			throw new FormatException("cannot set a field of type " + type.Name);
		}
	}
}
