// Stands in for the DownJoy (Dangle) SDK: DownJoyConfig (the game's registration with DownJoy,
// placeholders here) and DlBillingAndroid, the Android bridge. Like the real SDK it answers through
// UnitySendMessage to the object and the methods the game names. Sign-in signs in the user named by
// the setting SDK_USER_ID (default "user1") as {"mid", "token"}; with no DownJoy session server
// behind it, the token is the user id. Logout is granted; pay answers cancelled (the fail method).
using UnityEngine;

public static class DownJoyConfig
{
	public static string merchantId = "YOUR_DOWNJOY_MERCHANT_ID";
	public static string appId = "YOUR_DOWNJOY_APP_ID";
	public static string serverSeqNum = "1";
	public static string appKey = "YOUR_DOWNJOY_APP_KEY";

	public static bool logined = false;
}

public class DlBillingAndroid
{
	public static readonly DlBillingAndroid Instance = new DlBillingAndroid();

	string m_strObject;

	public void InitDownjoy(string strObject, string merchantId, string appId, string serverSeqNum, string appKey)
	{
		m_strObject = strObject;
		Debug.Log("DlBillingAndroid.InitDownjoy app " + appId + ", callbacks to " + strObject);
	}

	public void doLogin(string strSuccess, string strFail, string strSystemFail)
	{
		string strID = Device.UserID;
		Device.UnitySendMessage(m_strObject, strSuccess, "{\"mid\":\"" + strID + "\",\"token\":\"" + strID + "\"}");
	}

	public void doLogout(string strSuccess, string strFail, string strSystemFail)
	{
		Device.UnitySendMessage(m_strObject, strSuccess, string.Empty);
	}

	public void hideFloatingButtonForU3d()
	{
		Debug.Log("DlBillingAndroid.hideFloatingButtonForU3d");
	}

	public void doPaymentDialogMin(string strSuccess, string strFail, string strSystemFail, string money, string productName, string extInfo)
	{
		Debug.Log("DlBillingAndroid.doPaymentDialogMin " + money + " for " + productName + ": cancelled");
		Device.UnitySendMessage(m_strObject, strFail, "cancelled");
	}
}
