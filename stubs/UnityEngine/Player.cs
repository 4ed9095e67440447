// Stands in for the Unity engine: the player loop (lifecycle messages, coroutines, Invoke, destroys, scenes).
// Player is not Unity API: it is the handle the host and the tests drive the stand-in with.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Each Frame call runs one pass in this order: Start for enabled behaviours not yet started,
	/// FixedUpdate, Update, due Invokes, coroutines, LateUpdate, end-of-frame coroutines, queued
	/// destroys, and last any scene load that was requested. Messages are looked up by reflection
	/// and cached by type, name and parameter count.
	/// </summary>
	public sealed class WaitForEndOfFrame { }
	public sealed class WaitForSeconds { internal float m_seconds; public WaitForSeconds(float seconds) { m_seconds = seconds; } }
	public sealed class AsyncOperation { public bool isDone { get; internal set; } }
	public sealed class Coroutine
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		internal string m_name;
		internal object m_wait;
		internal float m_until;
		internal int m_frame;
		internal bool m_bDone;
	}

	public static class Player
	{
		public static string ResourcesPath = FindResources();
		public static string DataPath = Path.Combine(Path.GetTempPath(), "UnityPlayerData");
		/// <summary>Exceptions the game's code threw inside messages and coroutines (logged, as Unity does, and kept here).</summary>
		public static readonly List<Exception> Errors = new List<Exception>();
		public static bool HasQuit { get; internal set; }

		internal class Invocation { public MonoBehaviour owner; public string name; public float time, repeat; }
		internal static readonly List<GameObject> s_objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		internal static readonly List<Object> s_destroyQueue = new List<Object>();
		internal static readonly List<Invocation> s_invokes = new List<Invocation>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<string, Action>> s_scenes = new List<KeyValuePair<string, Action>>();
		static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();
		internal static string s_levelName = "";
		static string s_pendingLevel;
		static bool s_pendingAdditive;
		static AsyncOperation s_pendingOp;
		static List<MonoBehaviour> s_deferred;	// components to wake once the scene being built is complete

		static string FindResources()
		{
			for (DirectoryInfo d = new DirectoryInfo(Directory.GetCurrentDirectory()); d != null; d = d.Parent)
				if (File.Exists(Path.Combine(d.FullName, "Game.sln"))) return Path.Combine(d.FullName, "Resources");
			return Path.Combine(Directory.GetCurrentDirectory(), "Resources");
		}

		public static void AddScene(string name, Action build) { s_scenes.Add(new KeyValuePair<string, Action>(name, build)); }
		public static void LoadScene(string name) { LoadNow(name, false); }
		internal static void RequestLoad(string name, bool additive, AsyncOperation op) { s_pendingLevel = name; s_pendingAdditive = additive; s_pendingOp = op; }

		static void LoadNow(string name, bool additive)
		{
			int index = s_scenes.FindIndex(s => s.Key == name);
			if (index < 0) { Debug.LogError("Level '" + name + "' (-1) couldn't be loaded"); return; }
			if (!additive)
			{
				foreach (GameObject go in s_objects.ToArray())
					if (!go.m_bDestroyed && go.transform.m_parent == null && !go.m_bDontDestroy) DestroyNow(go);
				s_levelName = name;
			}
			Build(s_scenes[index].Value);
			if (!additive)
				foreach (MonoBehaviour mb in s_behaviours.ToArray())
					if (mb.m_bOnEnabled && FindMethod(mb.GetType(), "OnLevelWasLoaded", 1) is MethodInfo m) Call(mb, m, new object[] { index });
		}

		/// <summary>Runs the code that creates a scene's objects, then wakes them (Awake, OnEnable) once all exist, as Unity wakes a scene.</summary>
		static void Build(Action build)
		{
			s_deferred = new List<MonoBehaviour>();
			try { build(); }
			finally
			{
				List<MonoBehaviour> list = s_deferred;
				s_deferred = null;
				foreach (MonoBehaviour mb in list) if (!mb.m_bDestroyed && mb.gameObject.activeInHierarchy) ActivateComponent(mb);
			}
		}

		public static void Frame(float dt = 1f / 60f)
		{
			Time.Advance(dt);
			Input.NextFrame();
			s_objects.RemoveAll(o => o.m_bDestroyed);
			s_behaviours.RemoveAll(b => b.m_bDestroyed);
			MonoBehaviour[] all = s_behaviours.ToArray();
			foreach (MonoBehaviour mb in all)
			{
				if (!mb.m_bOnEnabled || mb.m_bStarted || mb.m_bDestroyed) continue;
				mb.m_bStarted = true;
				if (Message(mb, "Start") is IEnumerator e) StartCoroutine(mb, e, null);
			}
			// FixedUpdate runs exactly once a frame here, whatever dt is, unlike Unity, which runs
			// it zero or more times a frame to keep to its fixed timestep.
			Each(all, "FixedUpdate");
			Each(all, "Update");
			foreach (Invocation inv in s_invokes.ToArray())
			{
				if (inv.owner.m_bDestroyed) { s_invokes.Remove(inv); continue; }
				if (Time.time < inv.time) continue;
				if (inv.repeat < 0f) s_invokes.Remove(inv);
				else inv.time += Math.Max(inv.repeat, 1e-4f);
				Message(inv.owner, inv.name);
			}
			RunCoroutines(false);
			Each(all, "LateUpdate");
			RunCoroutines(true);
			while (s_destroyQueue.Count > 0)
			{
				Object[] dead = s_destroyQueue.ToArray();
				s_destroyQueue.Clear();
				foreach (Object o in dead) DestroyNow(o);
			}
			if (s_pendingLevel != null)
			{
				string name = s_pendingLevel;
				AsyncOperation op = s_pendingOp;
				s_pendingLevel = null;
				LoadNow(name, s_pendingAdditive);
				if (op != null) op.isDone = true;
			}
		}

		static void Each(MonoBehaviour[] all, string message)
		{
			foreach (MonoBehaviour mb in all)
				if (mb.m_bOnEnabled && mb.m_bStarted && !mb.m_bDestroyed) Message(mb, message);
		}

		/// <summary>Destroys every object and clears the stand-in's state, for a fresh game in the same process.</summary>
		public static void Reset()
		{
			// OnDisable/OnDestroy may make new objects (a singleton asked for again): destroy until none is left
			while (s_objects.Exists(o => !o.m_bDestroyed && o.transform.m_parent == null))
				foreach (GameObject go in s_objects.ToArray()) if (!go.m_bDestroyed && go.transform.m_parent == null) DestroyNow(go);
			s_objects.Clear(); s_behaviours.Clear(); s_destroyQueue.Clear(); s_invokes.Clear(); s_coroutines.Clear(); s_scenes.Clear();
			s_levelName = ""; s_pendingLevel = null; s_deferred = null;
			Errors.Clear();
			HasQuit = false;
			Time.Reset();
			Input.Reset();
			Resources.Reset();
			PlayerPrefs.Reset();
		}

		/// <summary>The app goes to the background (true) or comes back (false): OnApplicationPause(bool) on every enabled behaviour, as Unity sends it.</summary>
		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
			{
				MethodInfo m = FindMethod(mb.GetType(), "OnApplicationPause", 1);
				if (m != null && mb.m_bOnEnabled && !mb.m_bDestroyed) Call(mb, m, new object[] { paused });
			}
		}

		internal static void Broadcast(string message)
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (!mb.m_bDestroyed) Message(mb, message);
		}

		// ---- lifecycle ----
		internal static void Activate(GameObject go)
		{
			foreach (Component c in go.m_components.ToArray())
				if (c is MonoBehaviour mb && !mb.m_bDestroyed && go.activeInHierarchy) ActivateComponent(mb);
			foreach (Transform t in go.transform.m_children.ToArray())
				if (t.gameObject.activeInHierarchy) Activate(t.gameObject);
		}

		internal static void ActivateComponent(MonoBehaviour mb)
		{
			if (s_deferred != null) { s_deferred.Add(mb); return; }
			if (!mb.m_bAwoken) { mb.m_bAwoken = true; Message(mb, "Awake"); }
			if (mb.m_bEnabled && !mb.m_bOnEnabled && !mb.m_bDestroyed && mb.gameObject.activeInHierarchy) { mb.m_bOnEnabled = true; Message(mb, "OnEnable"); }
		}

		internal static void Deactivate(GameObject go, bool root)
		{
			if (!root && !go.m_bActiveSelf) return;
			foreach (Component c in go.m_components.ToArray())
				if (c is MonoBehaviour mb) { DisableComponent(mb); StopCoroutines(mb, null); }
			foreach (Transform t in go.transform.m_children.ToArray()) Deactivate(t.gameObject, false);
		}

		internal static void DisableComponent(MonoBehaviour mb)
		{
			if (mb.m_bOnEnabled) { mb.m_bOnEnabled = false; Message(mb, "OnDisable"); }
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_bDestroyed) return;
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy) Deactivate(go, true);
				DestroyTree(go);
				go.transform.m_parent?.m_children.Remove(go.transform);
			}
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb) { DisableComponent(mb); DestroyComponent(mb); }
				c.m_gameObject.m_components.Remove(c);
				c.m_bDestroyed = true;
			}
			else obj.m_bDestroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.m_components.ToArray())
			{
				if (c is MonoBehaviour mb) DestroyComponent(mb);
				c.m_bDestroyed = true;
			}
			go.m_bDestroyed = true;
			foreach (Transform t in go.transform.m_children.ToArray()) DestroyTree(t.gameObject);
		}

		static void DestroyComponent(MonoBehaviour mb)
		{
			StopCoroutines(mb, null);
			s_invokes.RemoveAll(i => i.owner == (object)mb);
			if (mb.m_bAwoken && !mb.m_bDestroyed) Message(mb, "OnDestroy");
		}

		// ---- messages by reflection, as Unity finds them (private or public, declared here or in a base class) ----
		internal static MethodInfo FindMethod(Type type, string name, int nParams)
		{
			if (s_methods.TryGetValue((type, name, nParams), out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (m.Name == name && m.GetParameters().Length == nParams && !m.IsGenericMethodDefinition) { found = m; break; }
			return s_methods[(type, name, nParams)] = found;
		}

		static object Message(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, 0);
			return m == null ? null : Call(mb, m, null);
		}

		internal static object Call(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try { return m.Invoke(mb, args); }
			catch (TargetInvocationException e) { Fail(e.InnerException); }
			return null;
		}

		static void Fail(Exception e)
		{
			Errors.Add(e);
			Debug.LogError(e);
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { m_owner = owner, m_routine = routine, m_name = name };
			s_coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			foreach (Coroutine co in s_coroutines.ToArray())
				if (co.m_owner == (object)owner && (name == null || co.m_name == name)) { co.m_bDone = true; s_coroutines.Remove(co); }
		}

		static void Step(Coroutine co)
		{
			bool more = false;
			try { more = co.m_routine.MoveNext(); }
			catch (Exception e) { Fail(e); }
			if (!more || co.m_bDone)
			{
				co.m_bDone = true;
				s_coroutines.Remove(co);
				foreach (Coroutine waiting in s_coroutines.ToArray()) if (waiting.m_wait == co && !waiting.m_bDone) Step(waiting);	// yield return StartCoroutine(..) goes on at once
				return;
			}
			co.m_wait = co.m_routine.Current;
			co.m_frame = Time.frameCount;
			if (co.m_wait is WaitForSeconds w) co.m_until = Time.time + w.m_seconds;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in s_coroutines.ToArray())
			{
				if (co.m_bDone) continue;
				object w = co.m_wait;
				bool ready;
				if (endOfFrame) ready = w is WaitForEndOfFrame;
				else if (w is WaitForEndOfFrame) ready = false;
				else if (w is Coroutine child) ready = child.m_bDone;
				else if (w is WWW www) ready = www.isDone;
				else if (w is AsyncOperation op) ready = op.isDone;
				else if (w is WaitForSeconds) ready = Time.time >= co.m_until && co.m_frame < Time.frameCount;
				else ready = co.m_frame < Time.frameCount;
				if (ready) Step(co);
			}
		}
	}
}
