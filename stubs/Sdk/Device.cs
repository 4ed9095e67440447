// Stands in for what the phone gives the SDKs: the device's settings, read from environment
// variables with plain defaults, and Android's UnityPlayer.UnitySendMessage, by which native code
// calls a method on a GameObject named by the game.
using System;
using UnityEngine;

internal static class Device
{
	public static string Setting(string name, string def)
	{
		string value = Environment.GetEnvironmentVariable(name);
		return string.IsNullOrEmpty(value) ? def : value;
	}

	// The user the sign-in SDKs (UC, DownJoy) sign in.
	public static string UserID
	{
		get { return Setting("SDK_USER_ID", "user1"); }
	}

	public static void UnitySendMessage(string goName, string method, string message)
	{
		GameObject go = GameObject.Find(goName);
		if (null == go)
		{
			Debug.Log("UnitySendMessage: no GameObject " + goName + " for " + method);
			return;
		}
		go.SendMessage(method, message, SendMessageOptions.DontRequireReceiver);
	}
}
