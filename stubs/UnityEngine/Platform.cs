// Stands in for the Unity engine: Application, Screen, Time, Input (fed by the host), the touch keyboard, Debug and the Android bridge.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { WindowsPlayer = 2, OSXWebPlayer = 3, WindowsWebPlayer = 5, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

	public static class Application
	{
		/// <summary>A desktop player.</summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get; set; } = -1;
		public static string persistentDataPath { get { Directory.CreateDirectory(Player.DataPath); return Player.DataPath; } }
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
	public enum TouchPhase { Began = 0, Ended = 3, Canceled = 4 }
	public enum IMECompositionMode { On = 1, Off = 2 }

	public struct Touch
	{
		public int fingerId { get; }
		public Vector2 position { get; }
		public TouchPhase phase { get; }
	}

	/// <summary>Input as the host sets it: each Set* call takes effect at the start of the next Player.Frame.</summary>
	public static class Input
	{
		static Vector3 s_mouse, s_nextMouse;
		static bool s_held, s_wasHeld, s_nextHeld;
		static HashSet<KeyCode> s_keys = new HashSet<KeyCode>(), s_prevKeys = new HashSet<KeyCode>(), s_nextKeys = new HashSet<KeyCode>();
		static string s_input = "", s_nextInput = "";

		/// <summary>Moves the mouse to a screen position (pixels, origin bottom left) and holds or releases the left button.</summary>
		public static void SetMouse(Vector3 position, bool down) { s_nextMouse = position; s_nextHeld = down; }
		public static void SetKey(KeyCode key, bool down) { if (down) s_nextKeys.Add(key); else s_nextKeys.Remove(key); }
		/// <summary>Text typed on the keyboard during the next frame (Input.inputString).</summary>
		public static void SetInputString(string text) { s_nextInput += text; }

		internal static void NextFrame()
		{
			s_wasHeld = s_held; s_held = s_nextHeld; s_mouse = s_nextMouse;
			s_prevKeys = s_keys; s_keys = new HashSet<KeyCode>(s_nextKeys);
			s_input = s_nextInput; s_nextInput = "";
		}
		internal static void Reset()
		{
			s_mouse = s_nextMouse = Vector3.zero; s_held = s_wasHeld = s_nextHeld = false;
			s_keys.Clear(); s_prevKeys.Clear(); s_nextKeys.Clear(); s_input = s_nextInput = "";
		}

		public static Vector3 mousePosition { get { return s_mouse; } }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_held && !s_wasHeld; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !s_held && s_wasHeld; }
		public static bool GetKeyDown(KeyCode key) { return s_keys.Contains(key) && !s_prevKeys.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !s_keys.Contains(key) && s_prevKeys.Contains(key); }
		public static string inputString { get { return s_input; } }
		/// <summary>A desktop player has no touch screen.</summary>
		public static int touchCount { get { return 0; } }
		public static Touch[] touches { get { return new Touch[0]; } }
		public static IMECompositionMode imeCompositionMode { get; set; }
		public static Vector2 compositionCursorPos { get; set; }
		public static string compositionString { get { return ""; } }
	}

	public enum TouchScreenKeyboardType { }	// the game only passes its field through

	public sealed class TouchScreenKeyboard
	{
		public string text { get; set; }
		public bool active { get; set; }
		public bool done { get; }
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure)
		{
			return new TouchScreenKeyboard { text = text, active = true };
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
	}

	/// <summary>The Java bridge exists only on Android; this player is not Android, so calls log and do nothing.</summary>
	public sealed class AndroidJavaClass : IDisposable
	{
		readonly string m_className;
		public AndroidJavaClass(string className) { m_className = className; }
		public void CallStatic(string methodName, params object[] args) { Debug.Log("AndroidJavaClass " + m_className + "." + methodName + ": no Java here"); }
		public T CallStatic<T>(string methodName, params object[] args) { CallStatic(methodName, args); return default(T); }
		public void Dispose() { }
	}

	public sealed class GUIUtility { }
}
