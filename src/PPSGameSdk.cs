/*
 * Static wrappers forward each SDK operation by name to static methods of the Java class
 * SDK_JAVA_CLASS through AndroidJavaClass. On any platform other than Android the calls do
 * nothing, and isLogin returns false. pay also saves userData in PPSConfig so that the pay
 * callback can reuse it.
 */
using UnityEngine;

public class PPSGameSdk : MonoBehaviour {
	
	private const string SDK_JAVA_CLASS = "cn.pps.gamesdk.unity3d.PPSGameSdk"; 
	
	public static void initSDK(string gameId)
	{
		Debug.Log("call initSDK....");
		callSdkApi("initSDK", gameId);
	}
	
	public static void initSliderBar()
	{
		Debug.Log("call initSliderBar....");
		callSdkApi("initSliderBar");
	}
	
	public static void createRole(string serverId)
	{
		Debug.Log("call createRole....");
		callSdkApi("createRole", serverId);
	}
	
	public static void enterGame(string serverId)
	{
		Debug.Log("call enterGame....");
		callSdkApi("enterGame", serverId);
	}
	
	public static void login()
	{
		Debug.Log("call login....");
		callSdkApi("login");
	}
	
	public static void logout()
	{
		Debug.Log("call logout....");
		callSdkApi("logout");
	}
	
	public static bool isLogin()
	{
		Debug.Log("call isLogin....");
		if (Application.platform != RuntimePlatform.Android)
			return false;
		using (AndroidJavaClass jc = new AndroidJavaClass(SDK_JAVA_CLASS)) 
		{
			return jc.CallStatic<bool>("isLogin");
		}
	}
	
	public static void pay(int money, string roldId, string serverId, string userData)
	{
		Debug.Log("call pay....");
		// Saved before the native call, so the value is already in place when the pay callback
		// reads it.
		PPSConfig.userData = userData;
		callSdkApi("pay", money, roldId, serverId, userData);
	}
	
	/// <summary>
	/// apiName must match a static Java method name, and args are passed in order; each call
	/// creates and disposes its own AndroidJavaClass.
	/// </summary>
	private static void callSdkApi(string apiName, params object[] args)
	{
		log("Unity3D " + apiName + " calling...");
		if (Application.platform != RuntimePlatform.Android)
			return;
		using (AndroidJavaClass jc = new AndroidJavaClass(SDK_JAVA_CLASS)) 
		{
			jc.CallStatic(apiName, args);
		}
	}
	
	/// <summary>
	/// This gate reads UCConfig.logLevel, not PPSConfig.logLevel; the Debug.Log calls in the
	/// wrappers print regardless of it.
	/// </summary>
	private static void log(string msg)
	{
		if (UCConfig.logLevel != 1)
			return;
		print(msg);
	}
}
