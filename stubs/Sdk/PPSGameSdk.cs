// Stands in for the PPS game SDK's Java class, cn.pps.gamesdk.unity3d.PPSGameSdk, which the game's
// PPSGameSdk calls through AndroidJavaClass on an Android player. Like the real SDK it answers
// through UnitySendMessage: PPSCallbackMessage.OnPPSGameSdkCallback on the object the game puts it
// on, with {"callbackType", "code", "data"}. Sign-in signs in the user named by the setting
// SDK_USER_ID (default "user1") as {"id"}; with no PPS session server behind it, that id is what the
// game sends to its server (ppsauth). Logout is granted (the game then quits); the slider bar, role
// and entry reports only log; nobody pays: pay ends with the pay screen left.
using UnityEngine;

namespace cn.pps.gamesdk.unity3d
{
	public static class PPSGameSdk
	{
		// ChinaSDKManager adds PPSCallbackMessage to its own object, "[ChinaSDKManager]".
		const string CALLBACK_OBJECT = "[ChinaSDKManager]";
		const string CALLBACK_METHOD = "OnPPSGameSdkCallback";

		// The codes of the game's PPSStatusCode.
		const int SUCCESS = 10;
		const int SUCCESSLOGIN = 1;
		const int SDK_EXIT = -500;

		static bool s_logined;

		public static void initSDK(string gameId)
		{
			Callback("InitSDK", SUCCESS, "\"\"");
		}

		public static void login()
		{
			s_logined = true;
			Callback("Login", SUCCESSLOGIN, "{\"id\":\"" + Device.UserID + "\"}");
		}

		public static bool isLogin()
		{
			return s_logined;
		}

		public static void logout()
		{
			s_logined = false;
			Callback("Logout", SUCCESS, "\"\"");
		}

		public static void initSliderBar()
		{
			Debug.Log("PPSGameSdk.initSliderBar");
		}

		public static void createRole(string serverId)
		{
			Debug.Log("PPSGameSdk.createRole on " + serverId);
		}

		public static void enterGame(string serverId)
		{
			Debug.Log("PPSGameSdk.enterGame on " + serverId);
		}

		public static void pay(int money, string roleId, string serverId, string userData)
		{
			Debug.Log(string.Format("PPSGameSdk.pay {0} for {1} on {2}: not paid", money, roleId, serverId));
			Callback("Pay", SDK_EXIT, "\"\"");
		}

		static void Callback(string type, int code, string data)
		{
			Device.UnitySendMessage(CALLBACK_OBJECT, CALLBACK_METHOD, "{\"callbackType\":\"" + type + "\",\"code\":" + code + ",\"data\":" + data + "}");
		}
	}
}
