// Stands in for the DownJoy SDK's Unity-side callback script, DownJoyCallbackMessage (compiled into
// the game, as it calls the game's classes). DlBillingAndroid answers here by UnitySendMessage with
// the method names ChinaSDKManager gives it; it sets DownJoyConfig and ChinaSDKManager.
using UnityEngine;
using LitJson;

public class DownJoyCallbackMessage : MonoBehaviour
{
	public void OnLoginSuccess(string msg)
	{
		JsonData json = JsonMapper.ToObject(msg);
		DownJoyConfig.logined = true;
		ChinaSDKManager.Inst.id = (string)json["mid"];
		ChinaSDKManager.Inst.sid = (string)json["token"];
		ChinaSDKManager.Inst.LoginGame();
	}

	public void OnLogoutSuccess(string msg)
	{
		ChinaSDKManager.Inst.LogoutGame();
		ChinaSDKManager.Inst.LogoutState();
	}

	public void OnPayFail(string msg)
	{
		ChinaSDKManager.Inst.isPay = false;
	}
}
