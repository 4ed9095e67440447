// Stands in for Prime31's Etcetera plugin for Android (EtceteraAndroid, EtceteraAndroidManager;
// global namespace). An alert is logged and answered with its first (positive) button: the one
// button of a notice, the review alert's OK (TEXT_OK, before TEXT_LATER and TEXT_NO); the web view is logged;
// the album holds the one picture the setting ALBUM_IMAGE names (a PNG or JPEG file): choosing a
// picture gives its path to albumChooserSucceededEvent, and with no such setting ends in
// albumChooserCancelledEvent. The image calls read the file with the Unity stand-in's Texture2D;
// scaling leaves the file as it is.
using System;
using System.IO;
using UnityEngine;

public static class EtceteraAndroid
{
	public static void initTTS()
	{
	}

	public static void showAlert(string title, string message, string positiveButton)
	{
		Debug.Log(string.Format("Alert [{0}] {1} ({2})", title, message, positiveButton));
		EtceteraAndroidManager.alertButtonClicked(positiveButton);
	}

	public static void showAlert(string title, string message, string positiveButton, string neutralButton, string negativeButton)
	{
		Debug.Log(string.Format("Alert [{0}] {1} ({2}, {3}, {4})", title, message, positiveButton, neutralButton, negativeButton));
		EtceteraAndroidManager.alertButtonClicked(positiveButton);
	}

	public static void showWebView(string url)
	{
		Debug.Log("EtceteraAndroid.showWebView " + url);
	}

	public static void promptForPictureFromAlbum(string name)
	{
		string strImage = Device.Setting("ALBUM_IMAGE", "");
		Debug.Log("EtceteraAndroid.promptForPictureFromAlbum: " + ("" == strImage ? "no picture in the album" : strImage));
		if ("" == strImage)
			EtceteraAndroidManager.albumChooserCancelled();
		else
			EtceteraAndroidManager.albumChooserSucceeded(strImage);
	}

	public static Vector2 getImageSizeAtPath(string filePath)
	{
		Texture2D tex = textureFromFileAtPath(filePath);
		return new Vector2(tex.width, tex.height);
	}

	public static void scaleImageAtPath(string filePath, float scale)
	{
		Debug.Log("EtceteraAndroid.scaleImageAtPath " + filePath + " x" + scale + " (left as it is)");
	}

	public static Texture2D textureFromFileAtPath(string filePath)
	{
		Texture2D tex = new Texture2D(1, 1, TextureFormat.ARGB32, false);
		tex.LoadImage(File.ReadAllBytes(filePath));
		return tex;
	}
}

public static class EtceteraAndroidManager
{
	public static event Action<string> alertButtonClickedEvent;
	public static event Action albumChooserCancelledEvent;
	public static event Action photoChooserCancelledEvent;
	public static event Action<string> albumChooserSucceededEvent;
	public static event Action<string> photoChooserSucceededEvent;

	internal static void alertButtonClicked(string positiveButton) { alertButtonClickedEvent?.Invoke(positiveButton); }
	internal static void albumChooserCancelled() { albumChooserCancelledEvent?.Invoke(); }
	internal static void albumChooserSucceeded(string imagePath) { albumChooserSucceededEvent?.Invoke(imagePath); }
}
