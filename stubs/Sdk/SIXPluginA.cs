// Stands in for SIXPluginA, the game's bridge to its Android plugin. The device's facts come from
// settings (environment variables) with plain defaults; GetMD5Hash is a real MD5; the free space is
// the real free space of the disk the game runs from; pushes, the market, toasts and the quit box
// only log. Nothing the game calls here opens the album, so the image-select callback it names is
// never called.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class SIXPluginA
{
	public static string GetVersion()
	{
		return Device.Setting("DEVICE_VERSION", "1.0");
	}

	public static int GetVersionCode()
	{
		return int.Parse(Device.Setting("DEVICE_VERSION_CODE", "1"));
	}

	// The game casts this to E_LANGUAGE {Kor, Eng, Jpn, Chi}; 1 is English.
	public static int GetLanguage()
	{
		return int.Parse(Device.Setting("DEVICE_LANGUAGE", "1"));
	}

	public static string GetCountry()
	{
		return Device.Setting("DEVICE_COUNTRY", "US");
	}

	public static string GetDeviceID()
	{
		return Device.Setting("DEVICE_ID", "device1");
	}

	// Megabytes the game may use.
	public static double GetMaxMemory()
	{
		return double.Parse(Device.Setting("DEVICE_MAX_MEMORY", "1024"));
	}

	public static int GetMaxTextureSize()
	{
		return int.Parse(Device.Setting("DEVICE_MAX_TEXTURE_SIZE", "4096"));
	}

	public static bool IsWifiAvailable()
	{
		return "0" != Device.Setting("DEVICE_WIFI", "1");
	}

	// Free bytes on the disk the game runs from.
	public static long GetAvailableInternalMemorySize()
	{
		return new DriveInfo(Path.GetPathRoot(Path.GetFullPath(Environment.CurrentDirectory))).AvailableFreeSpace;
	}

	public static string GetMD5Hash(string str)
	{
		byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(str));
		return Convert.ToHexString(hash).ToLowerInvariant();
	}

	public static void SendPushMessage(int nType, int nIndex, int nNotifyID, string strMsg, string strDateTime)
	{
		Debug.Log(string.Format("SIXPluginA.SendPushMessage type={0} index={1} id={2} at {3}: {4}", nType, nIndex, nNotifyID, strDateTime, strMsg));
	}

	public static void CancelPushMessage(int nNotifyID)
	{
		Debug.Log("SIXPluginA.CancelPushMessage id=" + nNotifyID);
	}

	public static void RegistGCM(string strSenderID, string strAPIKey)
	{
		Debug.Log("SIXPluginA.RegistGCM: no push service on this device");
	}

	public static void SetCallbackSelectImage(string strObject, string strMethod)
	{
		Debug.Log("SIXPluginA.SetCallbackSelectImage " + strObject + "." + strMethod);
	}

	public static void Toast(string str)
	{
		Debug.Log("Toast: " + str);
	}

	public static void MessageQuitBox(string strMsg, string strOK, string strCancel)
	{
		Debug.Log(string.Format("SIXPluginA.MessageQuitBox: {0} [{1}] [{2}]", strMsg, strOK, strCancel));
	}

	public static void OpenMarket(string strPackage)
	{
		Debug.Log("SIXPluginA.OpenMarket " + strPackage);
	}
}
