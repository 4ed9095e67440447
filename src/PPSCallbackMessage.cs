/*
 * Handles a JSON callback string passed to OnPPSGameSdkCallback: LitJson parses it, and the
 * "callbackType" field picks an init, login, logout or pay handler, which gets the integer "code"
 * and the "data" field. A successful login stores the id in ChinaSDKManager and starts the game
 * login once, guarded by PPSConfig.logined. Any logout quits the application. A successful payment
 * hands PPSConfig.userData, saved earlier by PPSGameSdk.pay, to ChinaSDKManager.PPSInAppPurchase.
 */
using UnityEngine;
using LitJson;
public class PPSCallbackMessage : MonoBehaviour
{

    private void log(string msg)
    {
        // Prints only when logLevel is exactly 1; the static field starts at 0, so logging stays
        // off until something sets it.
        if (PPSConfig.logLevel != 1)
            return;
        print(msg);
    }

    public void OnPPSGameSdkCallback(string jsonstr)
    {
        log("PPSCallbackMessage - OnPPSGameSdkCallback message: jsonstr=" + jsonstr);
        JsonData json = JsonMapper.ToObject (jsonstr);
        string callbackType = (string)json["callbackType"];
        int code = (int)json["code"];
        // "data" is kept as JsonData because login reads fields from it, while the other handlers
        // cast it straight to a string.
        JsonData jsonOrder = json["data"];
        switch (callbackType)
        {
            case "InitSDK":
                OnInitResult(code, (string)jsonOrder);
                break;
            
            case "Login":
                OnLoginResult(code, jsonOrder);
                break;
            
            case "Logout":
                OnLogout(code, (string)jsonOrder);
                break;
            case "Pay":
                OnPayCallback(code, (string)jsonOrder);
                break;
            
            // Unrecognised callback types are ignored without logging.
            default:
                break;
        }
    }
    
    private void OnInitResult(int code, string msg)
    {
        log(string.Format("PPSCallbackMessage - OnInitResult: code={0}, msg={1}", code, msg));
        
        if (code == PPSStatusCode.SUCCESS)
        {
            log("init succeeded");
        }
        else
        {
            log(string.Format("Failed initing PPS game sdk, code={0}, msg={1}", code, msg));
            
        }
    }
    
    private void OnLoginResult(int code, JsonData jsonOrder)
    {
        log(string.Format("PPSCallbackMessage - OnLoginResult: code={0}", code));
        // Login success is SUCCESSLOGIN (1), not SUCCESS (10), which only init checks.
        if (code == PPSStatusCode.SUCCESSLOGIN)
        {
            // The flag stops repeated success callbacks from calling LoginGame again; the id is
            // stored before LoginGame runs.
            if(!PPSConfig.logined)
            {
                string id = (string)jsonOrder["id"];
                log("login succeeded: id=" + id);
                PPSConfig.logined = true;
                ChinaSDKManager.Inst.id = id;
                ChinaSDKManager.Inst.LoginGame();
            }
        }
        else if (code == PPSStatusCode.SDK_EXIT)
        {
            // SDK_EXIT (-500) is only logged and changes no state.
            log(string.Format("login UI exit, back to game UI"));
        }
        else
        {
            log(string.Format("Failed login, code={0}, msg={1}", code, jsonOrder.ToString()));
        }
    }

    private void OnLogout(int code, string msg)
    {
        // The application quits whatever the code is.
        log(string.Format("PPSCallbackMessage - OnLogout: code={0}, msg={1}", code, msg));
        //退出程序
        Application.Quit();
    }

    private void OnPayCallback(int code, string msg)
    {
        log(string.Format("PPSCallbackMessage - OnPayCallback: code={0}", code));
        // Only SUCCESSPAYMENT (2) completes the purchase; every other code clears isPay.
        if (code == PPSStatusCode.SUCCESSPAYMENT)
        {
            ChinaSDKManager.PPSInAppPurchase(PPSConfig.userData,ChinaSDKManager.Inst.itemID);
        }
        else {
            ChinaSDKManager.Inst.isPay = false;
        }
    }


}
