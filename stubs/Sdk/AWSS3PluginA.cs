// Stands in for AWSS3PluginA, the game's bridge to a native Amazon S3 upload/download library. The
// game only hands it keys and callback names; it never starts an upload or download through it, so
// the callbacks are never called. Each call logs.
using UnityEngine;

public static class AWSS3PluginA
{
	public static void SetKeyInfo(string strAccessKey, string strSecretKey)
	{
		Debug.Log("AWSS3PluginA.SetKeyInfo");
	}

	public static void SetCallbackUpload(string strObject, string strSuccess, string strProgress, string strFailed)
	{
		Debug.Log(string.Format("AWSS3PluginA.SetCallbackUpload {0}: {1} {2} {3}", strObject, strSuccess, strProgress, strFailed));
	}

	public static void SetCallbackDownload(string strObject, string strSuccess, string strProgress, string strFailed)
	{
		Debug.Log(string.Format("AWSS3PluginA.SetCallbackDownload {0}: {1} {2} {3}", strObject, strSuccess, strProgress, strFailed));
	}
}
