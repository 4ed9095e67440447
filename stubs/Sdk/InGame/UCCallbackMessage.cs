// Stands in for the UC SDK's Unity-side callback script, UCCallbackMessage (compiled into the game,
// as it calls the game's classes). UCGameSdk answers here by UnitySendMessage with
// {"callbackType", "code", "data"}; it sets UCConfig and ChinaSDKManager as PPSCallbackMessage does
// for PPS.
using System.Globalization;
using UnityEngine;
using LitJson;

public class UCCallbackMessage : MonoBehaviour
{
	public void OnUCGameSdkCallback(string jsonstr)
	{
		JsonData json = JsonMapper.ToObject(jsonstr);
		string callbackType = (string)json["callbackType"];
		int code = (int)json["code"];
		JsonData data = json["data"];
		switch (callbackType)
		{
			case "Login":
				if (code == UCGameSdk.SUCCESS && !UCConfig.logined)
				{
					UCConfig.logined = true;
					ChinaSDKManager.Inst.sid = (string)data;
					ChinaSDKManager.Inst.LoginGame();
				}
				break;

			case "Logout":
				ChinaSDKManager.Inst.LogoutGame();
				ChinaSDKManager.Inst.LogoutState();
				break;

			case "ExitSDK":
				Application.Quit();
				break;

			case "Pay":		// an order placed: the game's server says whether it was paid
				if (code == UCGameSdk.SUCCESS)
					ChinaSDKManager.UCInAppPurchase((string)data["orderId"], (int)data["payWayId"], float.Parse((string)data["orderAmount"], CultureInfo.InvariantCulture), ChinaSDKManager.Inst.itemID);
				else
					ChinaSDKManager.Inst.isPay = false;
				break;
		}
	}
}
