// The start: typed lines stand in for the touch screen (tap, type, wait, pause, show, quit).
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
		case "type": Type(parts[1], parts.Length > 2 ? parts[2] : ""); break;
		case "wait": Wait(float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture)); break;
		case "pause": Pause(float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture)); break;
		case "show": Console.Write(Show()); break;
		case "quit": return false;
		default: Console.WriteLine("? tap <path> | type <path> <text> | wait <seconds> | pause <seconds> | show | quit"); break;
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
	public static void Pause(float seconds)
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
		GameObject go = GameObject.Find(path);
		Camera cam = (null != go) ? FindCamera(go.layer) : null;
		if (null == cam)
		{
			Console.WriteLine("tap: nothing to tap at " + path);
			return;
		}
		Collider col = go.GetComponent<Collider>();
		Vector3 pos = cam.WorldToScreenPoint(null != col ? col.bounds.center : go.transform.position);
		Press(pos, true);
		Player.Frame();
		Press(pos, false);
		Player.Frame();
	}

	/// <summary>The mouse's left button, or on an Android player a finger on the touch screen.</summary>
	static void Press(Vector3 pos, bool down)
	{
		if (RuntimePlatform.Android == Application.platform)
			Input.SetTouch(pos, down ? TouchPhase.Began : TouchPhase.Ended);
		else
			Input.SetMouse(pos, down);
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
