// Stands in for the Unity engine: UnityEngine.Object (fake-null, destroy, clone, find) and the plain attributes and enums.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		string m_name = "";
		internal bool m_bDestroyed;
		public HideFlags hideFlags { get; set; }

		public string name
		{
			get { return this is Component c ? c.gameObject.name : m_name; }
			set { if (this is Component c) c.gameObject.name = value; else m_name = value; }
		}

		static bool Dead(Object o) { return ReferenceEquals(o, null) || o.m_bDestroyed; }
		public static bool operator ==(Object a, Object b) { bool da = Dead(a), db = Dead(b); return da || db ? da && db : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !Dead(o); }
		public override bool Equals(object o) { return o is Object u ? this == u : o == null && Dead(this); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

		public static void Destroy(Object obj) { if (!Dead(obj)) Player.s_destroyQueue.Add(obj); }
		public static void DestroyImmediate(Object obj) { if (!Dead(obj)) Player.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			// This stub marks the root of the hierarchy even when obj is a child or sits on one.
			// Unity honours DontDestroyOnLoad only for root GameObjects, or components on them,
			// and otherwise logs a warning and keeps nothing alive.
			if (go != null) go.transform.root.gameObject.m_bDontDestroy = true;
		}
		public static Object Instantiate(Object original) { return Clone.Instantiate(original); }

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in FindObjectsOfType(type)) return o;
			return null;
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> list = new List<Object>();
			foreach (GameObject go in Player.s_objects.ToArray())
			{
				if (go.m_bDestroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) list.Add(go);
				foreach (Component c in go.m_components) if (type.IsInstanceOfType(c)) list.Add(c);
			}
			Array typed = Array.CreateInstance(type, list.Count);	// (T[])FindObjectsOfType(typeof(T)) works, as in Unity
			for (int i = 0; i < list.Count; i++) typed.SetValue(list[i], i);
			return (Object[])typed;
		}
	}

	[Flags]
	public enum HideFlags { DontSaveInEditor = 4, NotEditable = 8, DontSave = 52, HideAndDontSave = 61 }
	public enum SendMessageOptions { DontRequireReceiver = 1 }

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute { public Type m_Type0; public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; } }
}
