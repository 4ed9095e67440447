// The start: typed lines stand in for the touch screen (tap, drag, type, wait, show, quit).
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
		case "drag": Drag(parts[1], parts[2]); break;
		case "type": Tap(parts[1]); Input.SetInputString(parts.Length > 2 ? parts[2] : ""); Player.Frame(); break;
		case "wait": Wait(float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture)); break;
		case "show": Console.Write(Show()); break;
		case "quit": return false;
		default: Console.WriteLine("? tap <path> | drag <path> <path> | type <path> <text> | wait <seconds> | show | quit"); break;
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

	/// <summary>
	/// A press and release on the object's collider, or on a map object's position (the map picks its
	/// objects by their images), through the game's own input code.
	/// </summary>
	public static void Tap(string path)
	{
		Vector3? pos = ScreenPoint(path);
		if (null == pos)
			return;
		Input.SetMouse(pos.Value, true);
		Player.Frame();
		Input.SetMouse(pos.Value, false);
		Player.Frame();
	}

	/// <summary>A press on the first object, moved over ten frames onto the second, and a release there.</summary>
	public static void Drag(string from, string to)
	{
		Vector3? a = ScreenPoint(from), b = ScreenPoint(to);
		if (null == a || null == b)
			return;
		for (int i = 0; i <= 10; ++i)
		{
			Input.SetMouse(Vector3.Lerp(a.Value, b.Value, i / 10f), true);
			Player.Frame();
		}
		Input.SetMouse(b.Value, false);
		Player.Frame();
	}

	/// <summary>Where the object's collider, or else the object, lies on the screen.</summary>
	static Vector3? ScreenPoint(string path)
	{
		GameObject go = GameObject.Find(path);
		Camera cam = (null != go) ? FindCamera(go.layer) : null;
		if (null == cam)
		{
			Console.WriteLine("nothing at " + path);
			return null;
		}
		Collider col = go.GetComponent<Collider>();
		return cam.WorldToScreenPoint(null != col ? col.bounds.center : go.transform.position);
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
