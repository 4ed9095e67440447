// Stands in for the share SDK's Java class, cn.umsocial.gamesdk.unity3d.UMSGameSdk, which the game's
// UMSocialSdk calls through AndroidJavaClass on an Android player. There is no one to share with
// here: the share panel logs what it shares to friends and to moments, and reports the share made as
// the SDK does, through UnitySendMessage with "200" to ChinaSDKManager.OnSNSCallback on the object
// "[ChinaSDKManager]".
using UnityEngine;

namespace cn.umsocial.gamesdk.unity3d
{
	public static class UMSGameSdk
	{
		static string s_strFriend, s_strMoment;

		public static void Init(string strAppID, string strSecret)
		{
			Debug.Log("UMSGameSdk.Init app " + strAppID);
		}

		public static void SetTextSuccess(string strSuccess)
		{
			Debug.Log("UMSGameSdk.SetTextSuccess " + strSuccess);
		}

		public static void SetShareFriendData(string strTitle, string strContent, string url)
		{
			s_strFriend = _Share(strTitle, strContent, url);
		}

		public static void SetShareMomentData(string strTitle, string strContent, string url)
		{
			s_strMoment = _Share(strTitle, strContent, url);
		}

		public static void OpenShare()
		{
			Debug.Log("UMSGameSdk.OpenShare: to friends " + s_strFriend + "; to moments " + s_strMoment);
			Device.UnitySendMessage("[ChinaSDKManager]", "OnSNSCallback", "200");
		}

		static string _Share(string strTitle, string strContent, string url)
		{
			return string.Format("title \"{0}\", text \"{1}\", link {2}", strTitle, strContent, url);
		}
	}
}
