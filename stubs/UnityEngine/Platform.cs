// Stands in for the Unity engine: Application, Screen, Time, Input (fed by the host), the touch keyboard, Debug and the Android bridge.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum RuntimePlatform { WindowsPlayer = 2, OSXWebPlayer = 3, WindowsWebPlayer = 5, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

	public static class Application
	{
		/// <summary>A desktop player, or an Android one when the device setting DEVICE_PLATFORM is "Android".</summary>
		public static RuntimePlatform platform
		{
			get { return "Android" == Environment.GetEnvironmentVariable("DEVICE_PLATFORM") ? RuntimePlatform.Android : RuntimePlatform.WindowsPlayer; }
		}
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>Player.DataPath on a desktop player; on Android its folder "files", as an app's files lie inside the app's own folder.</summary>
		public static string persistentDataPath
		{
			get { string p = RuntimePlatform.Android == platform ? Path.Combine(Player.DataPath, "files") : Player.DataPath; Directory.CreateDirectory(p); return p; }
		}
		/// <summary>The player's own data folder, inside Player.DataPath (so that its parent is Player.DataPath, as a desktop player's is its game folder).</summary>
		public static string dataPath { get { string p = Path.Combine(Player.DataPath, "Data"); Directory.CreateDirectory(p); return p; } }
		public static string loadedLevelName { get { return Player.s_levelName; } }

		public static void LoadLevel(string name) { Player.RequestLoad(name, false, null); }
		public static AsyncOperation LoadLevelAsync(string name) { AsyncOperation op = new AsyncOperation(); Player.RequestLoad(name, false, op); return op; }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { AsyncOperation op = new AsyncOperation(); Player.RequestLoad(name, true, op); return op; }
		public static void Quit()
		{
			if (Player.HasQuit) return;
			Player.HasQuit = true;
			Player.Broadcast("OnApplicationQuit");
		}
	}

	public static class Screen
	{
		public static int width { get; } = 800;
		public static int height { get; } = 480;
		public static bool fullScreen { get; set; }
	}

	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float time { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale { get; } = 1f;	// nothing changes it
		public static float fixedDeltaTime { get; } = 0.02f;
		internal static void Advance(float dt)
		{
			deltaTime = dt;
			time += deltaTime;
			frameCount++;
		}
		internal static void Reset() { deltaTime = time = 0f; frameCount = 0; }
	}

	public enum KeyCode { Delete = 127, Escape = 27, F1 = 282, F2 = 283, LeftAlt = 308 }
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
	public enum IMECompositionMode { On = 1, Off = 2 }

	public struct Touch
	{
		public int fingerId { get; }
		public Vector2 position { get; }
		public TouchPhase phase { get; }
		internal Touch(Vector2 position, TouchPhase phase) { fingerId = 0; this.position = position; this.phase = phase; }
	}

	/// <summary>Input as the host sets it: each Set* call takes effect at the start of the next Player.Frame.</summary>
	public static class Input
	{
		static Vector3 s_mouse, s_nextMouse;
		static bool s_held, s_wasHeld, s_nextHeld;
		static HashSet<KeyCode> s_keys = new HashSet<KeyCode>(), s_prevKeys = new HashSet<KeyCode>(), s_nextKeys = new HashSet<KeyCode>();
		static string s_input = "", s_nextInput = "";
		static Touch[] s_touches = new Touch[0], s_nextTouches = new Touch[0];
		static string s_nextKeyboard;

		/// <summary>Moves the mouse to a screen position (pixels, origin bottom left) and holds or releases the left button.</summary>
		public static void SetMouse(Vector3 position, bool down) { s_nextMouse = position; s_nextHeld = down; }
		public static void SetKey(KeyCode key, bool down) { if (down) s_nextKeys.Add(key); else s_nextKeys.Remove(key); }
		/// <summary>Text typed on the keyboard during the next frame (Input.inputString).</summary>
		public static void SetInputString(string text) { s_nextInput += text; }
		/// <summary>One finger on the touch screen at a screen position during the next frame, in this phase.</summary>
		public static void SetTouch(Vector2 position, TouchPhase phase) { s_nextTouches = new[] { new Touch(position, phase) }; }
		/// <summary>Text entered on the open touch screen keyboard, which then closes done at the next frame.</summary>
		public static void SetKeyboardText(string text) { s_nextKeyboard = text; }

		internal static void NextFrame()
		{
			s_wasHeld = s_held; s_held = s_nextHeld; s_mouse = s_nextMouse;
			s_prevKeys = s_keys; s_keys = new HashSet<KeyCode>(s_nextKeys);
			s_input = s_nextInput; s_nextInput = "";
			s_touches = s_nextTouches; s_nextTouches = new Touch[0];
			TouchScreenKeyboard kb = TouchScreenKeyboard.s_open;
			if (null != s_nextKeyboard && null != kb && kb.active)
			{
				kb.text = s_nextKeyboard;
				kb.done = true;
				kb.active = false;
			}
			s_nextKeyboard = null;
		}
		internal static void Reset()
		{
			s_mouse = s_nextMouse = Vector3.zero; s_held = s_wasHeld = s_nextHeld = false;
			s_keys.Clear(); s_prevKeys.Clear(); s_nextKeys.Clear(); s_input = s_nextInput = "";
			s_touches = s_nextTouches = new Touch[0]; s_nextKeyboard = null; TouchScreenKeyboard.s_open = null;
		}

		public static Vector3 mousePosition { get { return s_mouse; } }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_held && !s_wasHeld; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !s_held && s_wasHeld; }
		public static bool GetKeyDown(KeyCode key) { return s_keys.Contains(key) && !s_prevKeys.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !s_keys.Contains(key) && s_prevKeys.Contains(key); }
		public static string inputString { get { return s_input; } }
		/// <summary>The host's touches: none on a desktop player.</summary>
		public static int touchCount { get { return s_touches.Length; } }
		public static Touch[] touches { get { return s_touches; } }
		public static IMECompositionMode imeCompositionMode { get; set; }
		public static Vector2 compositionCursorPos { get; set; }
		public static string compositionString { get { return ""; } }
	}

	public enum TouchScreenKeyboardType { }	// the game only passes its field through

	/// <summary>The phone's keyboard: the last one opened takes the text the host enters (Input.SetKeyboardText).</summary>
	public sealed class TouchScreenKeyboard
	{
		internal static TouchScreenKeyboard s_open;
		public string text { get; set; }
		public bool active { get; set; }
		public bool done { get; internal set; }
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure)
		{
			return s_open = new TouchScreenKeyboard { text = text, active = true };
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
	}

	/// <summary>
	/// The Java bridge: a Java class the player holds is the C# class of the same full name in a loaded
	/// assembly (the SDK stand-ins); a call to any other class or method logs and does nothing.
	/// </summary>
	public sealed class AndroidJavaClass : IDisposable
	{
		readonly string m_className;
		public AndroidJavaClass(string className) { m_className = className; }
		public void CallStatic(string methodName, params object[] args) { Call(methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { object o = Call(methodName, args); return null == o ? default(T) : (T)o; }
		public void Dispose() { }

		object Call(string methodName, object[] args)
		{
			Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(m_className)).FirstOrDefault(t => null != t);
			MethodInfo method = null == type ? null : type.GetMethod(methodName, BindingFlags.Public | BindingFlags.Static);
			if (null == method)
			{
				Debug.Log("AndroidJavaClass " + m_className + "." + methodName + ": no Java here");
				return null;
			}
			return method.Invoke(null, args);
		}
	}

	public sealed class GUIUtility { }
}
