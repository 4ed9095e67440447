// Stands in for the Unity engine: Object.Instantiate, a deep clone of a hierarchy that copies the serialized fields
// of its components and points references into the original hierarchy at the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// A component or any other non-GameObject is copied member by member here, so the copy keeps
	/// the original's GameObject and is not added to it; Unity clones the component's whole
	/// GameObject and returns the clone's component.
	/// </summary>
	static class Clone
	{
		const BindingFlags Fields = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		internal static Object Instantiate(Object original)
		{
			// the game instantiates views (GameObjects); anything else is copied as it is
			GameObject src = original as GameObject;
			if (src == null)
			{
				Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<GameObject> made = new List<GameObject>();
			GameObject root = CloneTree(src, null, map, made);
			root.name = src.name + "(Clone)";
			root.transform.localPosition = src.transform.position;
			root.transform.localRotation = src.transform.rotation;
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
			foreach (GameObject go in made)
			{
				go.m_bAsset = false;
				Player.s_objects.Add(go);
				foreach (Component c in go.m_components) if (c is MonoBehaviour mb) Player.s_behaviours.Add(mb);
			}
			if (root.activeInHierarchy) Player.Activate(root);
			return root;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<GameObject> made)
		{
			GameObject dst = new GameObject(src.name, true) { layer = src.layer, hideFlags = src.hideFlags };
			dst.m_bActiveSelf = src.m_bActiveSelf;
			made.Add(dst);
			map[src] = dst;
			Transform st = src.transform, dt = dst.transform;
			map[st] = dt;
			dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
			if (parent != null) { dt.m_parent = parent; parent.m_children.Add(dt); }
			foreach (Component c in src.m_components)
			{
				if (c is Transform || c.m_bDestroyed) continue;
				Component d = (Component)Activator.CreateInstance(c.GetType(), true);
				d.m_gameObject = dst;
				dst.m_components.Add(d);
				map[c] = d;
			}
			foreach (Transform child in st.m_children.ToArray()) CloneTree(child.gameObject, dt, map, made);
			return dst;
		}

		/// <summary>Copies what Unity serializes: public and [SerializeField] fields of the game's types, all fields of the engine's own.</summary>
		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				if (t == typeof(MonoBehaviour)) continue;
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly) continue;
					if (!engine && !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
					if (!engine && !Serializable(f.FieldType, 0)) continue;
					f.SetValue(dst, Remap(f.GetValue(src), map, 0));
				}
			}
		}

		static bool Serializable(Type t, int depth)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Element(t.GetElementType()) && Serializable(t.GetElementType(), depth);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Element(t.GetGenericArguments()[0]) && Serializable(t.GetGenericArguments()[0], depth);
			if (t.Assembly == typeof(Object).Assembly) return t.IsValueType;
			// Serializable classes are copied here only to a nesting depth of 7; Unity's
			// serializer goes to a depth of 10.
			return depth < 7 && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsGenericType && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t);
		}
		static bool Element(Type t) { return !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)); }

		static object Remap(object value, Dictionary<Object, Object> map, int depth)
		{
			// A null in a serializable-class field stays null in the copy here; Unity's serializer
			// gives such a field a new default instance.
			if (value == null) return null;
			if (value is Object o) return map.TryGetValue(o, out Object to) ? to : o;
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string || t.Assembly == typeof(Object).Assembly && t.IsValueType) return value;
			if (value is Array a)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (value is IList list && t.IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in list) copy.Add(Remap(item, map, depth + 1));
				return copy;
			}
			if (depth >= 7 || t.Assembly == typeof(Object).Assembly) return value;
			object obj = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			for (Type b = t; b != null && b != typeof(object) && b != typeof(ValueType); b = b.BaseType)
				foreach (FieldInfo f in b.GetFields(Fields))
					if (!f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType, depth + 1))
						f.SetValue(obj, Remap(f.GetValue(value), map, depth + 1));
			return obj;
		}
	}
}
