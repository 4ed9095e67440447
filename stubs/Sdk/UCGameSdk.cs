// Stands in for the UC (9game) game SDK's Unity bridge, UCGameSdk. Like the real SDK it answers
// through UnitySendMessage: UCCallbackMessage.OnUCGameSdkCallback on the object the game puts it
// on, with {"callbackType", "code", "data"}. Sign-in signs in the user named by the setting
// SDK_USER_ID (default "user1"); with no UC session server behind it, that id is the session id
// (sid) the game sends to its server. Pay places an order as UC's platform does: it reports the
// order's result to the game server's notify URL (server to server), then answers the order placed
// and the pay screen left; the game then asks its server whether the order was paid. Nobody pays:
// the order is reported failed, unless a test has set paid. Logout and exit are granted.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using UnityEngine;

public static class UCGameSdk
{
	// ChinaSDKManager adds UCCallbackMessage to its own object, "[ChinaSDKManager]".
	const string CALLBACK_OBJECT = "[ChinaSDKManager]";
	const string CALLBACK_METHOD = "OnUCGameSdkCallback";

	public const int SUCCESS = 0;
	const int PAY_USER_EXIT = -500;

	// Only a test sets this, to show the paid path; nothing else pays.
	public static bool paid = false;

	public static void login(bool enableGuestLogin, string loginUISwitch)
	{
		Callback("Login", SUCCESS, "\"" + Device.UserID + "\"");
	}

	public static void logout()
	{
		Callback("Logout", SUCCESS, "\"\"");
	}

	public static void exitSDK()
	{
		Callback("ExitSDK", SUCCESS, "\"\"");
	}

	public static void showFloatButton(int x, int y, bool visible)
	{
		Debug.Log(string.Format("UCGameSdk.showFloatButton {0},{1} {2}", x, y, visible));
	}

	public static void pay(bool allowContinuousPay, float amount, int serverId, string roleId, string roleName, string grade, string customInfo, string notifyUrl)
	{
		string strOrder = Guid.NewGuid().ToString("N");
		string strAmount = amount.ToString("0.00", CultureInfo.InvariantCulture);
		Debug.Log(string.Format("UCGameSdk.pay {0} for role {1}: order {2} {3}", strAmount, roleId, strOrder, paid ? "paid" : "not paid"));
		new HttpClient().PostAsync(notifyUrl, new FormUrlEncodedContent(new Dictionary<string, string>
			{ { "orderId", strOrder }, { "amount", strAmount }, { "orderStatus", paid ? "S" : "F" }, { "callbackInfo", customInfo } })).Result.Dispose();
		Callback("Pay", SUCCESS, "{\"orderId\":\"" + strOrder + "\",\"orderAmount\":\"" + strAmount + "\",\"payWayId\":1}");
		Callback("Pay", PAY_USER_EXIT, "\"\"");
	}

	static void Callback(string type, int code, string data)
	{
		Device.UnitySendMessage(CALLBACK_OBJECT, CALLBACK_METHOD, "{\"callbackType\":\"" + type + "\",\"code\":" + code + ",\"data\":" + data + "}");
	}
}
