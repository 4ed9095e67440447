// The start: typed lines stand in for the touch screen (tap, hold, drag, type, wait, pause, show, quit).
using System;
using System.Text;
using UnityEngine;

public static class HostCommands
{
	/// <summary>Runs one typed line; returns false on quit.</summary>
	public static bool Run(string line)
	{
		string[] parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0)
			return true;
		switch (parts[0])
		{
		case "tap": Tap(parts[1]); break;
		case "hold": Hold(parts[1], float.Parse(parts.Length > 2 ? parts[2] : "1.5", System.Globalization.CultureInfo.InvariantCulture)); break;
		case "drag": Drag(parts[1], parts[2]); break;
		case "type": Type(parts[1], parts.Length > 2 ? parts[2] : ""); break;
		case "wait": Wait(float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture)); break;
		case "pause": Pause(float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture)); break;
		case "show": Console.Write(Show()); break;
		case "quit": return false;
		default: Console.WriteLine("? tap <path> | hold <path> [seconds] | drag <path> <path> | type <path> <text> | wait <seconds> | pause <seconds> | show | quit"); break;
		}
		return true;
	}

	/// <summary>Runs frames for this many seconds of game time, paced to the clock so replies can arrive.</summary>
	public static void Wait(float seconds)
	{
		DateTime end = DateTime.UtcNow.AddSeconds(seconds);
		while (DateTime.UtcNow < end && !Player.HasQuit)
		{
			Player.Frame();
			System.Threading.Thread.Sleep(16);
		}
	}

	/// <summary>The app in the background for this many seconds: no frames run, the clock goes on.</summary>
	static void Pause(float seconds)
	{
		Player.Pause(true);
		System.Threading.Thread.Sleep(TimeSpan.FromSeconds(seconds));
		Player.Pause(false);
	}

	/// <summary>
	/// A press and release on the object's collider, or on a map object's position (the map picks its
	/// objects by their images), through the game's own input code.
	/// </summary>
	public static void Tap(string path)
	{
		if (!Press(path, out Vector3 pos))
			return;
		Player.Frame();
		Pointer(pos, TouchPhase.Ended);
		Player.Frame();
	}

	/// <summary>The mouse's left button, or on an Android player a finger on the touch screen, in the next frame.</summary>
	static void Pointer(Vector3 pos, TouchPhase phase)
	{
		if (RuntimePlatform.Android == Application.platform)
			Input.SetTouch(pos, phase);
		else
			Input.SetMouse(pos, TouchPhase.Ended != phase);
	}

	/// <summary>A tap on an edit box, then the text on the keyboard: on an Android player the touch screen keyboard it opened.</summary>
	static void Type(string path, string text)
	{
		Tap(path);
		if (RuntimePlatform.Android == Application.platform)
			Input.SetKeyboardText(text);
		else
			Input.SetInputString(text);
		Player.Frame();
	}

	/// <summary>A press held for this many seconds of game time, then released.</summary>
	static void Hold(string path, float seconds)
	{
		if (!Press(path, out Vector3 pos))
			return;
		Player.Frame();
		Release(pos, seconds);
	}

	/// <summary>Keeps the press still for this many seconds of game time, then releases it.</summary>
	static void Release(Vector3 pos, float seconds)
	{
		for (float end = Time.time + seconds; Time.time < end; System.Threading.Thread.Sleep(16))
		{
			Pointer(pos, TouchPhase.Stationary);
			Player.Frame();
		}
		Pointer(pos, TouchPhase.Ended);
		Player.Frame();
	}

	/// <summary>
	/// A press on the first object, moved in steps onto the second and held there for half a second
	/// (a finger that stops before it lifts gives no flick), then released.
	/// </summary>
	static void Drag(string path, string to)
	{
		if (!ScreenPos(to, out Vector3 pos) || !Press(path, out Vector3 from))
			return;
		Player.Frame();
		for (int i = 1; i <= 10; ++i)
		{
			Pointer(Vector3.Lerp(from, pos, i / 10f), TouchPhase.Moved);
			Player.Frame();
		}
		Release(pos, 0.5f);
	}

	static bool Press(string path, out Vector3 pos)
	{
		if (!ScreenPos(path, out pos))
			return false;
		// The mouse comes over the object a frame before it presses (a press without that hover is
		// sent to the object twice); a finger just touches it.
		if (RuntimePlatform.Android != Application.platform)
		{
			Input.SetMouse(pos, false);
			Player.Frame();
		}
		Pointer(pos, TouchPhase.Began);
		return true;
	}

	static bool ScreenPos(string path, out Vector3 pos)
	{
		GameObject go = GameObject.Find(path);
		Camera cam = (null != go) ? FindCamera(go.layer) : null;
		pos = Vector3.zero;
		if (null == cam)
		{
			Console.WriteLine("nothing to tap at " + path);
			return false;
		}
		Collider col = go.GetComponent<Collider>();
		pos = cam.WorldToScreenPoint(null != col ? col.bounds.center : go.transform.position);
		return true;
	}

	static Camera FindCamera(int layer)
	{
		foreach (Camera cam in (Camera[])UnityEngine.Object.FindObjectsOfType(typeof(Camera)))
			if (cam.enabled && cam.gameObject.activeInHierarchy && (cam.cullingMask & (1 << layer)) != 0)
				return cam;
		return null;
	}

	/// <summary>The active dialogs and the texts of their active labels.</summary>
	public static string Show()
	{
		StringBuilder sb = new StringBuilder();
		GameObject ui = GameObject.Find("[UI]");
		if (null == ui)
			return "(no UI)\n";
		foreach (Transform dlg in ui.transform)
		{
			if (!dlg.gameObject.activeSelf)
				continue;
			sb.Append(dlg.name).Append('\n');
			foreach (QUADELORLabel label in dlg.GetComponentsInChildren<QUADELORLabel>())
				if (label.gameObject.activeInHierarchy && !string.IsNullOrEmpty(label.text))
					sb.Append("  ").Append(label.name).Append(": ").Append(label.text).Append('\n');
		}
		return sb.ToString();
	}
}
