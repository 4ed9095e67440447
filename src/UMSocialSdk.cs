/*
 * Static wrappers that forward each call, by the same method name and with unchanged arguments, to
 * a static method of one Java class through AndroidJavaClass. Every call is logged first at debug
 * level; on other platforms nothing else happens.
 */
using UnityEngine;

public class UMSocialSdk : MonoBehaviour {

	#region public static function

	public static void Init(string strAccessKey, string strSecretKey){
		callSdkApi("Init", strAccessKey, strSecretKey);
	}

	public static void SetTextSuccess(string strSuccess) {
		callSdkApi("SetTextSuccess", strSuccess);
	}

	public static void OpenShare() {
		callSdkApi("OpenShare");
	}

	public static void OpenShareEx(string strTitle, string strContent, string url) {
		callSdkApi("OpenShareEx", strTitle, strContent, url);
	}

	public static void PostShare(string strContent) {
		callSdkApi("PostShare", strContent);
	}
	
	public static void SetShareFriendData(string strTitle, string strContent, string url) {
		callSdkApi("SetShareFriendData",strTitle, strContent, url);
	}

	public static void SetShareMomentData(string strTitle, string strContent, string url) {
		callSdkApi("SetShareMomentData",strTitle, strContent, url);
	}

	public static void SetShareData(string strTitle, string strContent, string url) {
		callSdkApi("SetShareData",strTitle, strContent, url);
	}

	public static void ShareFriend(string strTitle, string strContent, string url) {
		callSdkApi("ShareFriend",strTitle, strContent, url);
	}

	public static void ShareMoment(string strTitle, string strContent, string url) {
		callSdkApi("ShareMoment",strTitle, strContent, url);
	}

	#endregion

	#region private function
	private const string SDK_JAVA_CLASS = "cn.umsocial.gamesdk.unity3d.UMSGameSdk";

	/// <summary>
	/// apiName and args must match a static Java method's name and parameters exactly, since
	/// CallStatic resolves them at run time.
	/// </summary>
	private static void callSdkApi(string apiName, params object[] args) {
		log("Unity3D " + apiName + " calling...");
		
		if (Application.platform != RuntimePlatform.Android) return;

		// The using block releases the Java class reference after each call, so a new one is made
		// per call.
		using (AndroidJavaClass jo = new AndroidJavaClass(SDK_JAVA_CLASS))
		{
			jo.CallStatic(apiName, args);
		}
	}
	
	private static void log(string msg)	{
		// Only LOGLEVEL_DEBUG prints; any other value, including LOGLEVEL_ERROR, suppresses these
		// messages.
		if (UCConfig.logLevel == UMSocialConstants.LOGLEVEL_DEBUG)
			print(msg);
	}
#endregion
}
