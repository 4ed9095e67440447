// Stands in for the Unity engine: GameObject (components, activation, layer, Find, SendMessage).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_bActiveSelf = true;
		internal bool m_bAsset;			// a loaded view (prefab): not in the scene, never awake
		internal bool m_bDontDestroy;
		public int layer { get; set; }

		public GameObject() : this("GameObject") { }
		public GameObject(string name) : this(name, false) { }
		internal GameObject(string name, bool asset)
		{
			this.name = name;
			m_bAsset = asset;
			AddComponent(typeof(Transform));
			if (!asset) Player.s_objects.Add(this);
		}

		public Transform transform { get { return (Transform)m_components[0]; } }
		public GameObject gameObject { get { return this; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public bool activeSelf { get { return m_bActiveSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform; t != null; t = t.m_parent)
					if (!t.gameObject.m_bActiveSelf || t.gameObject.m_bAsset) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (value == m_bActiveSelf) return;
			bool was = activeInHierarchy;
			m_bActiveSelf = value;
			bool now = activeInHierarchy;
			if (was && !now) Player.Deactivate(this, true);
			else if (!was && now) Player.Activate(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			// Only the first type a RequireComponent names is added here; Unity's RequireComponent
			// can name up to three types and adds each one that is missing.
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = this;
			m_components.Add(c);
			if (c is MonoBehaviour mb && !m_bAsset) Player.s_behaviours.Add(mb);
			if (c is MonoBehaviour && activeInHierarchy) Player.ActivateComponent((MonoBehaviour)c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components) if (type.IsInstanceOfType(c) && !c.m_bDestroyed) return c;
			return null;
		}
		public T GetComponentInChildren<T>() { T[] all = GetComponentsInChildren<T>(); return all.Length > 0 ? all[0] : default(T); }
		public T[] GetComponentsInChildren<T>()
		{
			List<T> list = new List<T>();
			Collect(transform, list);
			return list.ToArray();
		}
		static void Collect<T>(Transform t, List<T> list)
		{
			if (!t.gameObject.m_bActiveSelf) return;
			foreach (Component c in t.gameObject.m_components) if (c is T x && !c.m_bDestroyed) list.Add(x);
			foreach (Transform child in t.m_children) Collect(child, list);
		}

		public static GameObject Find(string name)
		{
			// The leading slash is dropped, and the first segment may match any object in the
			// scene, root or not; in Unity a path starting with '/' matches only an object without
			// a parent.
			string[] path = name.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (GameObject go in Player.s_objects.ToArray())
			{
				if (go.name != path[0] || go.m_bDestroyed) continue;
				GameObject found = path.Length > 1 ? FindActive(go.transform, path[1].Split('/'), 0) : go;
				if (found != null && found.activeInHierarchy) return found;
			}
			return null;
		}
		// the first active object down the path, where several children share a name
		static GameObject FindActive(Transform t, string[] path, int i)
		{
			if (i == path.Length) return t.gameObject.activeInHierarchy ? t.gameObject : null;
			foreach (Transform c in t.m_children.ToArray())
			{
				GameObject found = c.gameObject.name == path[i] ? FindActive(c, path, i + 1) : null;
				if (found != null) return found;
			}
			return null;
		}

		// the game always passes DontRequireReceiver: a missing receiver is not an error
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, false); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { SendMessage(methodName, value, true); }
		void SendMessage(string methodName, object value, bool hasArg)
		{
			if (!activeInHierarchy) return;
			foreach (Component c in m_components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || c.m_bDestroyed) continue;
				MethodInfo m = Player.FindMethod(c.GetType(), methodName, hasArg ? 1 : 0) ?? Player.FindMethod(c.GetType(), methodName, hasArg ? 0 : 1);
				if (m != null) Player.Call(mb, m, m.GetParameters().Length == 0 ? null : new[] { value });
			}
		}
	}
}
