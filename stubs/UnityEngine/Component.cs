// Stands in for the Unity engine: Component, Behaviour and MonoBehaviour (coroutines, Invoke, messages).
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_gameObject;
		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(); }
		public void SendMessage(string methodName, SendMessageOptions options) { m_gameObject.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_gameObject.SendMessage(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		internal bool m_bEnabled = true;
		public bool enabled
		{
			get { return m_bEnabled; }
			set
			{
				if (value == m_bEnabled) return;
				m_bEnabled = value;
				if (this is MonoBehaviour mb && m_gameObject.activeInHierarchy)
				{
					if (value) Player.ActivateComponent(mb);
					else Player.DisableComponent(mb);
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_bAwoken, m_bOnEnabled, m_bStarted;

		public Coroutine StartCoroutine(IEnumerator routine) { return Player.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName)
		{
			// The method is looked up with no parameters and called without an argument; Unity
			// also has StartCoroutine(methodName, value) for a method with one parameter, which
			// this stub lacks.
			System.Reflection.MethodInfo m = Player.FindMethod(GetType(), methodName, 0);
			return Player.StartCoroutine(this, (IEnumerator)m.Invoke(this, null), methodName);
		}
		public void StopCoroutine(string methodName) { Player.StopCoroutines(this, methodName); }
		public void StopAllCoroutines() { Player.StopCoroutines(this, null); }

		public void Invoke(string methodName, float time) { Player.s_invokes.Add(new Player.Invocation { owner = this, name = methodName, time = Time.time + time, repeat = -1 }); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Player.s_invokes.Add(new Player.Invocation { owner = this, name = methodName, time = Time.time + time, repeat = repeatRate }); }
		public void CancelInvoke() { Player.s_invokes.RemoveAll(i => i.owner == (object)this); }
		public void CancelInvoke(string methodName) { Player.s_invokes.RemoveAll(i => i.owner == (object)this && i.name == methodName); }

		public static void print(object message) { Debug.Log(message); }
	}
}
