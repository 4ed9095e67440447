/*
 * Applies the replies to the game's web requests to client state. Most handlers follow one path.
 * They load the response text into the shared m_xmlRecv parser under the GameInfo root and copy
 * the latency and the server timestamp into PFTimeManager. They then classify m_xmlRecv.result,
 * either through _IsSuccess (which also raises the standard error popups) or by switching on it
 * directly. Finally they write values into PFMgr managers, drive PFUIDataMgr dialogs, send a
 * follow-up request, or hand the value list to PFWebMgr.Inst.m_recvQueue with a matching callback.
 * Because the parser is shared, handlers read values by index and then call Destroy on it. A false
 * return comes from an unparsed reply, the Request outcome, or a result the handler's switch
 * leaves unhandled.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Prime31;

/// <summary>
/// Each public callback receives the finished WWW and, except for the two image callbacks (which
/// receive an image key instead), the latency measured for that request. The returned bool goes
/// back to whoever registered the callback.
/// </summary>
public class PFWebRecv
{
    /// <summary>
    /// Outcome produced by _IsSuccess. Success mirrors a server success. Request is returned only
    /// for a DB result. Unknown means the server result equalled the value the caller chose to
    /// handle itself. Failed covers every other result, and a popup may already be showing for it.
    /// Total is never returned.
    /// </summary>
    public enum E_RESULT
    {
        Failed,
        Success,
        Request,
        Unknown,
        Total,
    };

    /// <summary>
    /// One parser instance serves every XML reply. LoadString fills result, strDateTime, amount and
    /// the positional values list, so each handler must read what it needs before the next reply is
    /// loaded into it.
    /// </summary>
    public PFXmlWebRecv m_xmlRecv = new PFXmlWebRecv();

	public PFWebRecv() {}

    /// <summary>
    /// Handler for requests whose reply carries no data. A Failed outcome disables PFWebMgr.Inst
    /// and returns true, and Request returns false. Success, Unknown and a reply that LoadString
    /// rejects all return true. Unlike most handlers, it does not call m_xmlRecv.Destroy.
    /// </summary>
    public bool Success(WWW www, double fLatency)
    {
        if (m_xmlRecv.LoadString(www.text, "GameInfo")) {
            // The timestamp is applied before the result is examined, so even a rejected reply
            // updates PFTimeManager's clock and latency. An empty strDateTime leaves both
            // unchanged. Every handler below that parses XML repeats this step, except
            // PushListSuccess.
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime)) {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            // With All as the exception, the early Unknown return in _IsSuccess fires only if the
            // parsed result itself equals All, so ordinary server errors take the popup path.
            switch (_IsSuccess(E_NETWORK_RESULT.All))
            {
                case E_RESULT.Failed:
                    // _IsSuccess has already shown whatever popup matches the failing result.
                    // Disabling the web manager component is the extra step this handler adds.
                    PFWebMgr.Inst.enabled = false;
                    return true;
                case E_RESULT.Request:
                    // A DB result maps to Request, and this is the only route by which this method
                    // returns false.
                    return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Transport-level failure callback. The error text is handed to _Failed, which ignores it and
    /// only raises PFWebMgr.Inst.m_IsFailed, and the method reports true.
    /// </summary>
    public bool Failed(WWW www, double fLatency)
    {
        _Failed(www.error);
        return true;
    }

    /// <summary>
    /// Reply to account creation. On Success it stores the new account index and switches straight
    /// into logging in with the same credentials. A server Unknown result shows TEXT_DISABLE_ID. A
    /// Failed outcome is not a case in the switch, so the method returns false after the generic
    /// popup.
    /// </summary>
    public bool CreateAccountSuccess(WWW www, double fLatency)
    {
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo")) {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime)) {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            // Passing Unknown as the exception turns a server Unknown into E_RESULT.Unknown. This
            // skips the generic disconnect popup so the branch below can show its own message.
            switch (_IsSuccess(E_NETWORK_RESULT.Unknown)) {
                case E_RESULT.Success:
                    // The account index comes from values[1]; values[0] is not read by this
                    // handler.
                    PFMgr.Inst.m_Account.strAccountIndex = m_xmlRecv.values[1];
                    // The create dialog is closed through its cancel handler, and the login
                    // dialog's fields are filled from m_Account (strID and the typed password,
                    // strPasswordInput). OnClickLogin is then invoked with null, the same way a
                    // button click would.
                    PFUIDataMgr.dlgCreateAccount.OnClickCancel(null);
                    PFUIDataMgr.dlgLogin.uiEditID.text = PFMgr.Inst.m_Account.strID;
                    PFUIDataMgr.dlgLogin.uiEditPassword.text = PFMgr.Inst.m_Account.strPasswordInput;
                    PFUIDataMgr.dlgLogin.OnClickLogin(null);
                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
                case E_RESULT.Unknown:
                    PFUIDataMgr.dlgWaitState.gameObject.SetActive(false);
                    PFUIDataMgr.dlgPopupOK.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_DISABLE_ID");
                    PFUIDataMgr.dlgPopupOK.uiShow.show = true;
                    bResult = true;
                    break;
            }

            // Releases the parsed reply once the branch has finished with it. It runs for every
            // outcome, including Request, but is skipped when LoadString fails.
            m_xmlRecv.Destroy();
        }
        // Stays false when the reply did not parse, on Request, and on a Failed outcome.
        return bResult;
    }

    /// <summary>
    /// Reply to the duplicate-ID check. Success shows TEXT_ENABLE_ID and a server Unknown shows
    /// TEXT_DISABLE_ID. Both branches hide the wait dialog and return true, so the user sees a
    /// verdict either way.
    /// </summary>
    public bool CheckDupIDSuccess(WWW www, double fLatency)
    {
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo")) {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime)) {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            switch (_IsSuccess(E_NETWORK_RESULT.Unknown)) {
                case E_RESULT.Success:
                    PFUIDataMgr.dlgPopupOK.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ENABLE_ID");
                    PFUIDataMgr.dlgPopupOK.uiShow.show = true;
                    bResult = true;
                    PFUIDataMgr.dlgWaitState.gameObject.SetActive(false);
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
                case E_RESULT.Unknown:
                    PFUIDataMgr.dlgPopupOK.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_DISABLE_ID");
                    PFUIDataMgr.dlgPopupOK.uiShow.show = true;
                    bResult = true;
                    PFUIDataMgr.dlgWaitState.gameObject.SetActive(false);
                    break;
            }

            m_xmlRecv.Destroy();
        }
        return bResult;
    }

    /// <summary>
    /// The only reply here decoded as JSON rather than XML. It needs an object holding both ip and
    /// port. It then rewrites PFWebMgr.strDomain and loads SceneWebLoading with the second argument
    /// true. A missing key, an empty ip or an ip of "0" returns false and leaves the domain
    /// untouched.
    /// </summary>
    public bool SelectServerSuccess(WWW www, double fLatency)
    {
        bool bResult = false;
        // The decoded value is cast straight to JsonObject. Below, ip is cast to string and port
        // to Int64, so the body must be an object with those types.
        JsonObject jObject = (JsonObject)Json.decode(www.text);

        object jValue1 = null;
        object jValue2 = null;
        if (jObject.TryGetValue("ip", out jValue1) && jObject.TryGetValue("port", out jValue2)) {
            string strIP = (string)jValue1;
            // "0" is handled like an empty ip, so the method falls through with bResult still
            // false and no scene change.
            if (!string.IsNullOrEmpty(strIP) && "0" != strIP) {
                PFWebMgr.strDomain = "http://" + strIP + ":" + ((Int64)jValue2).ToString();
                PFChangeScene.Run("SceneWebLoading", true);
                bResult = true;
            }
        }
        else {
            bResult = false;
        }

        return bResult;
    }
    
    /// <summary>
    /// Reply to login. values[0] is the account index and values[1] the character index. On Success
    /// both are stored, the SDK UI is initialised and a SelectServer request is sent. A server
    /// Unknown shows TEXT_NOT_MATCH_LOGIN in place of the generic disconnect popup.
    /// </summary>
    public bool LoginSuccess(WWW www, double fLatency)
    {
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo")) {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime)) {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            switch (_IsSuccess(E_NETWORK_RESULT.Unknown)) {
                case E_RESULT.Success:
                    PFMgr.Inst.m_Account.strAccountIndex = m_xmlRecv.values[0];
                    PFMgr.Inst.m_Account.strIndex = m_xmlRecv.values[1];
                    
                    // SDK
                    ChinaSDKManager.Inst.InitUI();
                    PFWebSendAuth.SelectServer();
                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
                case E_RESULT.Unknown:
                    PFUIDataMgr.dlgWaitState.gameObject.SetActive(false);
                    PFUIDataMgr.dlgPopupOK.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_NOT_MATCH_LOGIN");
                    PFUIDataMgr.dlgPopupOK.uiShow.show = true;
                    bResult = true;
                    break;
            }

            m_xmlRecv.Destroy();
        }
        return bResult;
    }

    /// <summary>
    /// Does not parse the reply. It records INIT_PLAY as 1 in PlayerPrefs and reports true.
    /// </summary>
    public bool CheckPatchSuccess(WWW www, double fLatency)
    {
        PlayerPrefs.SetInt("INIT_PLAY", 1);
        return true;
    }

    /// <summary>
    /// A failed patch check is not flagged: unlike Failed, m_IsFailed stays as it was and true is
    /// returned.
    /// </summary>
    public bool CheckPatchFailed(WWW www, double fLatency)
    {
        return true;
    }

    /// <summary>
    /// Reply to character creation. On Success it tells the SDK a role was created, sets
    /// IsCreateChar and sends PFWebSendLogin.CharInfo again, which closes the loop that
    /// CharInfoSuccess opens by calling CreateChar. Failed outcomes fall outside the switch and
    /// return false.
    /// </summary>
    public bool CreateCharSuccess(WWW www, double fLatency)
    {
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo")) {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime)) {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            switch (_IsSuccess(E_NETWORK_RESULT.All)) {
                case E_RESULT.Success:
                    ChinaSDKManager.Inst.CreateRole();
                    PFMgr.Inst.m_Account.IsCreateChar = true;
                    PFWebSendLogin.CharInfo();
                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
            }

            m_xmlRecv.Destroy();
        }
        return bResult;
    }

    /// <summary>
    /// Version check. values[0] is the server version as dot-separated numbers, values[1] a notice
    /// flag, values[2] the notice text, values[3] the patch URL and values[4] the event URL.
    /// Exactly one of three paths runs: the new-version popup, the notice popup, or storing the
    /// notice and possibly opening patch loading.
    /// </summary>
    public bool VersionSuccess(WWW www, double fLatency)
    {
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo")) {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime)) {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            switch (_IsSuccess(E_NETWORK_RESULT.All)) {
                case E_RESULT.Success:
                    string strNewVerion = m_xmlRecv.values[0];
                    string[] strArrayNungning = strNewVerion.Split(new char[] { '.' });
                    string[] strArrayOrigin = PFConfig.m_strVersion.Split(new char[] { '.' });

                    int emYesNo = SIXCommon.TryToParserInt(m_xmlRecv.values[1]);
                    string strNotice = m_xmlRecv.values[2];

                    // The patch and event URLs are stored on every Success, before any of the
                    // three paths is chosen.
                    PFMgr.Inst.m_Account.strPatchURL = m_xmlRecv.values[3];
                    PFMgr.Inst.m_Account.strEventURL = m_xmlRecv.values[4];

                    // Only the first two parts are compared as integers, and the minor part is
                    // read only when the majors are equal. For example, server 2.0 against local
                    // 1.9 triggers the popup, server 1.3 against 1.2 triggers it, and 1.2.7
                    // against 1.2.0 does not, because later parts are ignored.
                    if (SIXCommon.TryToParserInt(strArrayNungning[0]) > SIXCommon.TryToParserInt(strArrayOrigin[0]) ||
                        (SIXCommon.TryToParserInt(strArrayNungning[0]) == SIXCommon.TryToParserInt(strArrayOrigin[0]) && SIXCommon.TryToParserInt(strArrayNungning[1]) > SIXCommon.TryToParserInt(strArrayOrigin[1]))) {
                        PFUIDataMgr.dlgPopupNotice.uiMessage.functionName = "OnClickVersion";
                        PFUIDataMgr.dlgPopupNotice.uiLabelText.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_NEW_VERSION");
                        PFUIDataMgr.dlgPopupNotice.uiDragable.updateBound = true;
                        PFUIDataMgr.dlgPopupNotice.uiShow.show = true;
                    }
                    else if (1 == emYesNo) {
                        PFUIDataMgr.dlgPopupNotice.uiMessage.functionName = "OnClickCheck";
                        PFUIDataMgr.dlgPopupNotice.uiLabelText.text = strNotice;
                        PFUIDataMgr.dlgPopupNotice.uiDragable.updateBound = true;
                        PFUIDataMgr.dlgPopupNotice.uiShow.show = true;
                    }
                    else {
                        // Otherwise the notice text is kept on the account, and the patch loading
                        // dialog opens only for packaged builds (PFResource.m_IsPackage).
                        PFMgr.Inst.m_Account.strNotice = strNotice;

                        if (PFResource.m_IsPackage)
                            PFUIDataMgr.dlgPatchLoading.uiShow.show = true;
                    }

                    // The wait dialog is hidden on every Success path, whichever popup was chosen.
                    PFUIDataMgr.dlgWaitState.gameObject.SetActive(false);
                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
            }

            m_xmlRecv.Destroy();
        }
        return bResult;
    }

    /// <summary>
    /// Rebuilds scheduled event alarms from the reply. Unlike the other XML handlers, it never
    /// updates PFTimeManager. It walks values in groups of four (a time field, begin date, end date
    /// and message), which the loop assumes without checking the count.
    /// </summary>
    public bool PushListSuccess(WWW www, double fLatency)
    {
        bool bResult = false;
        
        if (m_xmlRecv.LoadString(www.text, "GameInfo")) {
            switch (_IsSuccess(E_NETWORK_RESULT.All)) {
                case E_RESULT.Success:
                    // Pending pushes under the EVENT id are cancelled before the list is scheduled
                    // again.
                    SIXPluginA.CancelPushMessage((int)PFDefine.ePUSH_ID.EVENT);
                    for (int i = 0; i < m_xmlRecv.values.Count; i += 4) {
                        int nTime = SIXCommon.TryToParserInt(m_xmlRecv.values[i]);
                        // A time field of 0 expands to 21 days (today plus the next 20); any other
                        // value checks only today.
                        int nCount = (0 == nTime)? 21 : 1;

                        // Begin and end are converted to local time, because the alarm takes
                        // begin's local hour, minute and second.
                        DateTime dateBegin = SIXCommon.TryToParserDate(m_xmlRecv.values[i + 1]).ToLocalTime();
                        DateTime dateEnd = SIXCommon.TryToParserDate(m_xmlRecv.values[i + 2]).ToLocalTime();
                        string strMessage = m_xmlRecv.values[i + 3];

                        DateTime dateNow = DateTime.Now;
                        // dateNowMidNight starts at the current time of day, not midnight, and
                        // moves forward one day per pass. Its full value is tested against the
                        // range, but only its date parts feed dateAlarm.
                        DateTime dateNowMidNight = dateNow;
                        for (int j = 0; j < nCount; ++j) {
                            if (EVDAZOMath.IsDateIn(dateNowMidNight, dateBegin, dateEnd)) {
                                // The alarm is that day's date combined with the time of day of
                                // the event's begin.
                                DateTime dateAlarm = new DateTime(dateNowMidNight.Year, dateNowMidNight.Month, dateNowMidNight.Day, dateBegin.Hour, dateBegin.Minute, dateBegin.Second);
                                // Alarms whose time has already passed today are skipped, so only
                                // future moments are sent.
                                if (0 < dateAlarm.Subtract(dateNow).TotalSeconds) {
                                    // Packs the alarm as decimal digits YYMMDDhhmm, using the
                                    // year's last two digits. For example, year digits 12, month
                                    // 7, day 9 and time 18:05 give 12*100000000 + 7*1000000 +
                                    // 9*10000 + 18*100 + 5 = 1207091805.
                                    int nDate = (dateAlarm.Year - Mathf.FloorToInt(dateAlarm.Year / 100) * 100) * 100000000
                                        + dateAlarm.Month * 1000000
                                        + dateAlarm.Day * 10000
                                        + dateAlarm.Hour * 100
                                        + dateAlarm.Minute;
                                    // Each accepted day produces its own push request carrying the
                                    // packed id, the character index, the message and the alarm
                                    // time.
                                    PFWebSendChar.PushMessage((int)PFDefine.ePUSH_ID.EVENT, nDate, PFMgr.Inst.m_Account.strIndex, strMessage, dateAlarm, "Event", 0);
                                }
                            }

                            dateNowMidNight = dateNowMidNight.AddDays(1);
                        }
                    }
                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
            }

            m_xmlRecv.Destroy();
        }
        return bResult;
    }

    /// <summary>
    /// Reply to the token request before login. values[0] is decrypted with the fixed key passed
    /// here and stored as m_Account.strKey. The running platform is then mapped to a store id and
    /// sent with Login.
    /// </summary>
    public bool TokenLoginSuccess(WWW www, double fLatency)
    {
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo")) {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime)) {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            switch (_IsSuccess(E_NETWORK_RESULT.All)) {
                case E_RESULT.Success:
                    PFMgr.Inst.m_Account.strKey = SIXCrypt.AES_decrypt(m_xmlRecv.values[0], "YOUR_GLOBAL_AES_KEY");

                    int nStore = 0;
                    
                    // iPhone maps to APPLE, Android to GOOGLE, and either web player to WINDOWS.
                    // Every other platform, the editor included, falls to EDITOR.
                    if (RuntimePlatform.IPhonePlayer == Application.platform)
                        nStore = (int)PFDefine.E_STORE.APPLE;
                    else if (RuntimePlatform.Android == Application.platform)
                        nStore = (int)PFDefine.E_STORE.GOOGLE;
                    else if (RuntimePlatform.OSXWebPlayer == Application.platform || RuntimePlatform.WindowsWebPlayer == Application.platform)
                        nStore = (int)PFDefine.E_STORE.WINDOWS;
                    else
                        nStore = (int)PFDefine.E_STORE.EDITOR; 

                    PFWebSendAuth.Login(nStore);
                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
            }

            m_xmlRecv.Destroy();
        }
        return bResult;
    }

    /// <summary>
    /// Same as TokenLoginSuccess, including the key decryption and the platform-to-store mapping,
    /// but it continues with LoginChina instead of Login.
    /// </summary>
    public bool TokenLoginChinaSuccess(WWW www, double fLatency)
    {
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo")) {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime)) {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            switch (_IsSuccess(E_NETWORK_RESULT.All)) {
                case E_RESULT.Success:
                    PFMgr.Inst.m_Account.strKey = SIXCrypt.AES_decrypt(m_xmlRecv.values[0], "YOUR_GLOBAL_AES_KEY");

                    int nStore = 0;
                    if (RuntimePlatform.IPhonePlayer == Application.platform)
                        nStore = (int)PFDefine.E_STORE.APPLE;
                    else if (RuntimePlatform.Android == Application.platform)
                        nStore = (int)PFDefine.E_STORE.GOOGLE;
                    else if (RuntimePlatform.OSXWebPlayer == Application.platform || RuntimePlatform.WindowsWebPlayer == Application.platform)
                        nStore = (int)PFDefine.E_STORE.WINDOWS;
                    else
                        nStore = (int)PFDefine.E_STORE.EDITOR;

                    PFWebSendAuth.LoginChina(nStore);
                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
            }

            m_xmlRecv.Destroy();
        }
        return bResult;
    }

    /// <summary>
    /// Token reply before account creation. The decrypted key is stored first, then CreateAccount
    /// is sent with the ID and the stored password (strPassword, not the typed strPasswordInput
    /// that CreateAccountSuccess reuses).
    /// </summary>
    public bool TokenCreateAccountSuccess(WWW www, double fLatency)
    {
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo")) {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime)) {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            switch (_IsSuccess(E_NETWORK_RESULT.All)) {
                case E_RESULT.Success:
                    PFMgr.Inst.m_Account.strKey = SIXCrypt.AES_decrypt(m_xmlRecv.values[0], "YOUR_GLOBAL_AES_KEY");
                    PFWebSendAuth.CreateAccount(PFMgr.Inst.m_Account.strID, PFMgr.Inst.m_Account.strPassword);
                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
            }

            m_xmlRecv.Destroy();
        }
        return bResult;
    }

    /// <summary>
    /// SDK authentication reply. values[0] becomes ChinaSDKManager.Inst.id, then the token request
    /// for the China login is sent, whose path continues through TokenLoginChinaSuccess.
    /// </summary>
    public bool UCAuthSuccess(WWW www, double fLatency)
    {
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo")) {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime)) {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            switch (_IsSuccess(E_NETWORK_RESULT.All)) {
                case E_RESULT.Success:
                    ChinaSDKManager.Inst.id = m_xmlRecv.values[0];
                    PFWebSendAuth.TokenLoginChina();
                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
            }

            m_xmlRecv.Destroy();
        }
        return bResult;
    }

    /// <summary>
    /// Switches on m_xmlRecv.result directly, so no generic error popup appears. Success continues
    /// to the token login. CreateAccountCBT opens the security popup and stores the id, so the flow
    /// waits for ChinaCreateAccountCBTSuccess. Any other result returns false silently.
    /// </summary>
    public bool UCAuthCBTSuccess(WWW www, double fLatency)
    {
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo"))
        {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime))
            {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            // Reading result directly bypasses _IsSuccess. That means no connect popup, and DB is
            // not turned into Request; it lands in default with the other results.
            switch (m_xmlRecv.result)
            {
                case E_NETWORK_RESULT.Success:
                    ChinaSDKManager.Inst.id = m_xmlRecv.values[0];
                    PFWebSendAuth.TokenLoginChina();
                    bResult = true;
                    break;
                case E_NETWORK_RESULT.CreateAccountCBT:
                    PFUIDataMgr.dlgWaitState.gameObject.SetActive(false);
                    PFUIDataMgr.dlgPopupSecurity.uiShow.show = true;
                    ChinaSDKManager.Inst.id = m_xmlRecv.values[0];
                    bResult = true;
                    break;
                default:
                    bResult = false;
                    break;
            }

            m_xmlRecv.Destroy();
        }
        return bResult;
    }

    /// <summary>
    /// Like UCAuthSuccess, but nothing from the reply is stored before the token login request is
    /// sent.
    /// </summary>
    public bool PPSAuthSuccess(WWW www, double fLatency)
    {
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo")) {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime)) {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            switch (_IsSuccess(E_NETWORK_RESULT.All)) {
                case E_RESULT.Success:
                    PFWebSendAuth.TokenLoginChina();
                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
            }

            m_xmlRecv.Destroy();
        }
        return bResult;
    }

    /// <summary>
    /// Direct-result variant of PPSAuthSuccess. Its CreateAccountCBT branch still stores values[0]
    /// as the SDK id, which PPSAuthSuccess never does.
    /// </summary>
    public bool PPSAuthCBTSuccess(WWW www, double fLatency)
    {
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo"))
        {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime))
            {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            switch (m_xmlRecv.result)
            {
                case E_NETWORK_RESULT.Success:
                    PFWebSendAuth.TokenLoginChina();
                    bResult = true;
                    break;
                case E_NETWORK_RESULT.CreateAccountCBT:
                    PFUIDataMgr.dlgWaitState.gameObject.SetActive(false);
                    PFUIDataMgr.dlgPopupSecurity.uiShow.show = true;
                    ChinaSDKManager.Inst.id = m_xmlRecv.values[0];
                    bResult = true;
                    break;
                default:
                    bResult = false;
                    break;
            }

            m_xmlRecv.Destroy();
        }
        return bResult;
    }

    /// <summary>
    /// Answer to the security number sent from the security popup. Once the reply parses, the
    /// method returns true. Success closes that popup and continues to the token login. Any other
    /// result shows TEXT_SECURITY_NUMBER_FAIL and leaves the security popup open for another try.
    /// </summary>
    public bool ChinaCreateAccountCBTSuccess(WWW www, double fLatency)
    {
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo"))
        {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime))
            {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            bResult = true;

            if(m_xmlRecv.result == E_NETWORK_RESULT.Success)
            {
                PFUIDataMgr.dlgPopupSecurity.uiShow.show = false;
                PFWebSendAuth.TokenLoginChina();
            }
            else
            {
                PFUIDataMgr.dlgWaitState.gameObject.SetActive(false);
                PFUIDataMgr.dlgPopupOK.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_SECURITY_NUMBER_FAIL");
                PFUIDataMgr.dlgPopupOK.uiShow.show = true;
            }

            m_xmlRecv.Destroy();
        }

        return bResult;
    }

    /// <summary>
    /// Reply to logout. Only Success acts, by loading SceneLogin with the second argument true.
    /// </summary>
    public bool LogoutSuccess(WWW www, double fLatency)
    {
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo")) {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime)) {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            switch (_IsSuccess(E_NETWORK_RESULT.All)) {
                case E_RESULT.Success:
                    PFChangeScene.Run("SceneLogin", true);
                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
            }

            m_xmlRecv.Destroy();
        }
        return bResult;
    }

    /// <summary>
    /// Reply to a nickname change. The new nickname is taken from the profile edit field rather
    /// than the reply, so that field must still hold the submitted text. The quest system is then
    /// told of a ChangeNickName event.
    /// </summary>
    public bool UpdateNickNameSuccess(WWW www, double fLatency)
    {
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo")) {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime)) {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            switch (_IsSuccess(E_NETWORK_RESULT.Unknown)) {
                case E_RESULT.Success:
                    PFMgr.Inst.m_Account.strNickName = PFUIDataMgr.dlgProfile.uiEditNickName.text;
                    PFUIDataMgr.dlgPopupOK.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_NICK_CHANGE_RESULT");
                    PFUIDataMgr.dlgPopupOK.uiShow.show = true;
                    PFUIDataMgr.dlgWaitState.gameObject.SetActive(false);
                    PFMgr.Inst.m_Quest.Update(E_Log.ChangeNickName);
                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
                case E_RESULT.Unknown:
                    // A server Unknown puts the old stored nickname back into the edit field
                    // before showing TEXT_DISABLE_NICKNAME.
                    PFUIDataMgr.dlgProfile.uiEditNickName.text = PFMgr.Inst.m_Account.strNickName;
                    PFUIDataMgr.dlgPopupOK.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_DISABLE_NICKNAME");
                    PFUIDataMgr.dlgPopupOK.uiShow.show = true;
                    PFUIDataMgr.dlgWaitState.gameObject.SetActive(false);
                    bResult = true;
                    break;
            }

            m_xmlRecv.Destroy();
        }
        return bResult;
    }

    /// <summary>
    /// Same logic and return values as Success, and it likewise leaves m_xmlRecv without a Destroy
    /// call.
    /// </summary>
    public bool SendAttendSuccess(WWW www, double fLatency)
    {
        if (m_xmlRecv.LoadString(www.text, "GameInfo")) {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime)) {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            switch (_IsSuccess(E_NETWORK_RESULT.All)) {
                case E_RESULT.Failed:
                    PFWebMgr.Inst.enabled = false;
                    return true;
                case E_RESULT.Request:
                    return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Loads the character after login. A server Unknown is read as "no character" and sends
    /// CreateChar, whose reply goes to CreateCharSuccess. On Success, values holds at least 22
    /// fields at fixed positions, each mapped onto m_Account, m_User, m_NPC, m_FoodInven and
    /// m_Attend, and a daily record is assembled on the side.
    /// </summary>
    public bool CharInfoSuccess(WWW www, double fLatency)
    {
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo")) {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime)) {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            switch (_IsSuccess(E_NETWORK_RESULT.Unknown)) {
                case E_RESULT.Success:
                    S_Daily daily = new S_Daily();

                    // Field positions: 0 character index, 1 total exp, 2 people type, 3 ap, 4 sp,
                    // 5 money, 6 cash, 7 food id, 8 daily time, 9 employment time, 10 hp, 11
                    // active slot, 12 nickname, 13 last login, 14 attend count, 15 review flag, 16
                    // to 19 in-app counts and rates, 20 incAmount, 21 rp.
                    PFMgr.Inst.m_Account.strIndex = m_xmlRecv.values[0];

                    daily.ePeople = (E_People)SIXCommon.TryToParserInt(m_xmlRecv.values[2]);
                    PFMgr.Inst.m_User.ap = SIXCommon.TryToParserInt(m_xmlRecv.values[3]);
                    PFMgr.Inst.m_User.sp = SIXCommon.TryToParserInt(m_xmlRecv.values[4]);
                    PFMgr.Inst.m_User.money = SIXCommon.TryToParserInt(m_xmlRecv.values[5]);
                    PFMgr.Inst.m_User.cash = SIXCommon.TryToParserInt(m_xmlRecv.values[6]);
                    daily.nFoodID = SIXCommon.TryToParserInt(m_xmlRecv.values[7]);
                    // The literal "null" stands for no date and becomes DateTime(0). Fields 8 and
                    // 13 are converted to local time; field 9 is stored as parsed.
                    daily.dateTime = ("null" == m_xmlRecv.values[8])? new DateTime(0): SIXCommon.TryToParserDate(m_xmlRecv.values[8]).ToLocalTime();
                    PFMgr.Inst.m_NPC.dateTimeEmployment = "null" == m_xmlRecv.values[9]? new DateTime(0) : SIXCommon.TryToParserDate(m_xmlRecv.values[9]);
                    PFMgr.Inst.m_User.hp = SIXCommon.TryToParserInt(m_xmlRecv.values[10]);
                    PFMgr.Inst.m_FoodInven.activeslot = SIXCommon.TryToParserInt(m_xmlRecv.values[11]);
                    // The daily struct is assigned only after its three fields are filled.
                    PFMgr.Inst.m_User.daily = daily;
                    PFMgr.Inst.m_Account.strNickName = m_xmlRecv.values[12];
                    PFMgr.Inst.m_Attend.lastLogin = ("null" == m_xmlRecv.values[13]) ? new DateTime(0) : SIXCommon.TryToParserDate(m_xmlRecv.values[13]).ToLocalTime();
                    PFMgr.Inst.m_Attend.attendCount = SIXCommon.TryToParserInt(m_xmlRecv.values[14]);
                    PFMgr.Inst.m_User.writeReview = SIXCommon.TryToParserInt(m_xmlRecv.values[15]);
                    // The exp total from values[1] is applied after the other user fields, even
                    // though it sits second in the layout.
                    PFMgr.Inst.m_User.SetExpTotal(SIXCommon.TryToParserInt(m_xmlRecv.values[1]));

                    // InAppPurchase Log
                    PFMgr.Inst.m_Account.nInAppGoldCount = SIXCommon.TryToParserInt(m_xmlRecv.values[16]);
                    PFMgr.Inst.m_Account.nInAppGoldRate = SIXCommon.TryToParserInt(m_xmlRecv.values[17]);
                    PFMgr.Inst.m_Account.nInAppCashCount = SIXCommon.TryToParserInt(m_xmlRecv.values[18]);
                    PFMgr.Inst.m_Account.nInAppCashRate = SIXCommon.TryToParserInt(m_xmlRecv.values[19]);
                    PFMgr.Inst.m_FoodInven.incAmount = SIXCommon.TryToParserInt(m_xmlRecv.values[20]);
                    // Rp
                    PFMgr.Inst.m_User.rp = SIXCommon.TryToParserInt(m_xmlRecv.values[21]);

                    // LoadComplete runs last, after every field, including rp, has been written.
                    PFMgr.Inst.m_User.LoadComplete();
                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
                case E_RESULT.Unknown:
                    PFWebSendAuth.CreateChar();
                    bResult = true;
                    break;
            }

            m_xmlRecv.Destroy();
        }
        return bResult;
    }

    /// <summary>
    /// Queue pattern used by the handlers below. On Success nothing is applied here. Instead the DB
    /// type, the row count (amount), the values list and the queue's own handler for that type go
    /// to PFWebMgr.Inst.m_recvQueue, which does the row parsing.
    /// </summary>
    public bool FoodMasteryInfoSuccess(WWW www, double fLatency)
    {
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo")) {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime)) {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }
            switch (_IsSuccess(E_NETWORK_RESULT.All)) {
                case E_RESULT.Success:
                    PFWebMgr.Inst.m_recvQueue.AddQueue((int)E_DB_Type.FoodMastery, m_xmlRecv.amount, m_xmlRecv.values, new PFWebRecvQueue.OnFunc(PFWebMgr.Inst.m_recvQueue.FoodMasteryInfoSuccess));
                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
            }
            m_xmlRecv.Destroy();
        }
        return bResult;

    }

    /// <summary>
    /// values[0] is itself a JSON document listing active events. The event manager is emptied
    /// first, so the reply replaces rather than adds to the previous list. The keys item, exp,
    /// reducetime, gold and material are each optional.
    /// </summary>
    public bool EventListSuccess(WWW www, double fLatency)
    {
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo")) {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime)) {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            switch (_IsSuccess(E_NETWORK_RESULT.All)) {
                case E_RESULT.Success:
                    PFMgr.Inst.m_Event.Destroy();

                    // The cast requires the decoded JSON to be an object.
                    Dictionary<string, object> JObject = (Dictionary<string, object>)Json.decode(m_xmlRecv.values[0]);

                    Dictionary<string, object> JObjectType = null;
                    List<object> JObjectItem = null;
                    object jItem = null;

                    // item must decode as a list, and each entry is a list of strings ordered
                    // type, rate, begin, end. Add takes them as type, begin, end, rate, which is
                    // why indexes 2 and 3 come before 1.
                    if (JObject.TryGetValue("item", out jItem) && jItem.GetType() == typeof(List<object>)) {
                        JObjectItem = (List<object>)jItem;
                        foreach (object JObjectEvent in JObjectItem) {
                            List<object> jArrayType = (List<object>)JObjectEvent;

                            PFMgr.Inst.m_Event.Add(SIXCommon.TryToParserInt((string)jArrayType[0]), SIXCommon.TryToParserDate((string)jArrayType[2]), SIXCommon.TryToParserDate((string)jArrayType[3]), SIXCommon.TryToParserInt((string)jArrayType[1]));
                        }
                    }

                    // Each rate event is an object with string fields begin, end and rate. An
                    // empty object adds nothing. exp maps to GetExp, reducetime to CookTime, gold
                    // to SellPrice and material to Material.
                    if (JObject.TryGetValue("exp", out jItem)) {
                        JObjectType = (Dictionary<string, object>)jItem;
                        if (0 < JObjectType.Count) {
                            PFMgr.Inst.m_Event.Add(PFMgrEvent.E_TYPE.GetExp, SIXCommon.TryToParserDate((string)JObjectType["begin"]), SIXCommon.TryToParserDate((string)JObjectType["end"]), SIXCommon.TryToParserInt((string)JObjectType["rate"]));
                        }
                    }

                    if (JObject.TryGetValue("reducetime", out jItem)) {
                        JObjectType = (Dictionary<string, object>)jItem;
                        if (0 < JObjectType.Count) {
                            PFMgr.Inst.m_Event.Add(PFMgrEvent.E_TYPE.CookTime, SIXCommon.TryToParserDate((string)JObjectType["begin"]), SIXCommon.TryToParserDate((string)JObjectType["end"]), SIXCommon.TryToParserInt((string)JObjectType["rate"]));
                        }
                    }
                
                    if (JObject.TryGetValue("gold", out jItem)) {
                        JObjectType = (Dictionary<string, object>)jItem;
                        if (0 < JObjectType.Count) {
                            PFMgr.Inst.m_Event.Add(PFMgrEvent.E_TYPE.SellPrice, SIXCommon.TryToParserDate((string)JObjectType["begin"]), SIXCommon.TryToParserDate((string)JObjectType["end"]), SIXCommon.TryToParserInt((string)JObjectType["rate"]));
                        }
                    }

                    if (JObject.TryGetValue("material", out jItem)) {
                        JObjectType = (Dictionary<string, object>)jItem;
                        if (0 < JObjectType.Count) {
                            PFMgr.Inst.m_Event.Add(PFMgrEvent.E_TYPE.Material, SIXCommon.TryToParserDate((string)JObjectType["begin"]), SIXCommon.TryToParserDate((string)JObjectType["end"]), SIXCommon.TryToParserInt((string)JObjectType["rate"]));
                        }
                    }
                    
                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
            }

            m_xmlRecv.Destroy();
        }
        return bResult;

    }

    /// <summary>
    /// Queues the interior rows for m_recvQueue.InteriorSuccess; the structure matches
    /// FoodMasteryInfoSuccess.
    /// </summary>
    public bool InteriorSuccess(WWW www, double fLatency)
    {
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo")) {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime)) {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            switch (_IsSuccess(E_NETWORK_RESULT.All)) {
                case E_RESULT.Success:
                    PFWebMgr.Inst.m_recvQueue.AddQueue((int)E_DB_Type.Interior, m_xmlRecv.amount, m_xmlRecv.values, new PFWebRecvQueue.OnFunc(PFWebMgr.Inst.m_recvQueue.InteriorSuccess));
                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
            }
            m_xmlRecv.Destroy();
        }
        return bResult;
    }

    /// <summary>
    /// Queues the interior inventory rows under the InteriorInventory type for the queue's matching
    /// handler.
    /// </summary>
    public bool InteriorInventorySuccess(WWW www, double fLatency)
    {
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo")) {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime)) {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            switch (_IsSuccess(E_NETWORK_RESULT.All)) {
                case E_RESULT.Success:
                    PFWebMgr.Inst.m_recvQueue.AddQueue((int)E_DB_Type.InteriorInventory, m_xmlRecv.amount, m_xmlRecv.values, new PFWebRecvQueue.OnFunc(PFWebMgr.Inst.m_recvQueue.InteriorInventorySuccess));
                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
            }
            m_xmlRecv.Destroy();
        }
        return bResult;
    }

    /// <summary>
    /// Queues the food store rows under FoodStore for m_recvQueue.FoodStoreSuccess.
    /// </summary>
    public bool FoodStoreSuccess(WWW www, double fLatency)
    {
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo")) {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime)) {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            switch (_IsSuccess(E_NETWORK_RESULT.All)) {
                case E_RESULT.Success:
                    PFWebMgr.Inst.m_recvQueue.AddQueue((int)E_DB_Type.FoodStore, m_xmlRecv.amount, m_xmlRecv.values, new PFWebRecvQueue.OnFunc(PFWebMgr.Inst.m_recvQueue.FoodStoreSuccess));
                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
            }
            m_xmlRecv.Destroy();
        }
        return bResult;
    }

    /// <summary>
    /// Queues the food table rows under FoodTable for m_recvQueue.FoodTableSuccess.
    /// </summary>
    public bool FoodTableSuccess(WWW www, double fLatency)
    {
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo")) {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime)) {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            switch (_IsSuccess(E_NETWORK_RESULT.All)) {
                case E_RESULT.Success:
                    PFWebMgr.Inst.m_recvQueue.AddQueue((int)E_DB_Type.FoodTable, m_xmlRecv.amount, m_xmlRecv.values, new PFWebRecvQueue.OnFunc(PFWebMgr.Inst.m_recvQueue.FoodTableSuccess));
                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
            }
            m_xmlRecv.Destroy();
        }
        return bResult;
    }

    /// <summary>
    /// Queues the food inventory rows under FoodInventory for the queue's matching handler.
    /// </summary>
    public bool FoodInventorySuccess(WWW www, double fLatency)
    {
        bool bResult = false;
        // The inventory is cleared on every call, before the reply is parsed. A reply that fails
        // to load or isn't a success therefore still leaves it empty.
        PFMgr.Inst.m_FoodInven.foodinven.Clear();
        
        if (m_xmlRecv.LoadString(www.text, "GameInfo")) {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime)) {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }
            switch (_IsSuccess(E_NETWORK_RESULT.All)) {
                case E_RESULT.Success:
                    PFWebMgr.Inst.m_recvQueue.AddQueue((int)E_DB_Type.FoodInventory, m_xmlRecv.amount, m_xmlRecv.values, new PFWebRecvQueue.OnFunc(PFWebMgr.Inst.m_recvQueue.FoodInventorySuccess));
                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
            }

            m_xmlRecv.Destroy();
        }
        return bResult;
    }

    /// <summary>
    /// Queues the main food tool rows under MainFoodTool for the queue's matching handler.
    /// </summary>
    public bool MainFoodToolSuccess(WWW www, double fLatency)
    {
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo")) {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime)) {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            switch (_IsSuccess(E_NETWORK_RESULT.All)) {
                case E_RESULT.Success:
                    PFWebMgr.Inst.m_recvQueue.AddQueue((int)E_DB_Type.MainFoodTool, m_xmlRecv.amount, m_xmlRecv.values, new PFWebRecvQueue.OnFunc(PFWebMgr.Inst.m_recvQueue.MainFoodToolSuccess));
                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
            }
            m_xmlRecv.Destroy();
        }
        return bResult;
    }

    /// <summary>
    /// Queues the tool upgrade rows under MainFoodToolUpgrade for the queue's matching handler.
    /// </summary>
    public bool MainFoodToolUpgradeSuccess(WWW www, double fLatency)
    {
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo")) {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime)) {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            switch (_IsSuccess(E_NETWORK_RESULT.All)) {
                case E_RESULT.Success:
                    PFWebMgr.Inst.m_recvQueue.AddQueue((int)E_DB_Type.MainFoodToolUpgrade, m_xmlRecv.amount, m_xmlRecv.values, new PFWebRecvQueue.OnFunc(PFWebMgr.Inst.m_recvQueue.MainFoodToolUpgradeSuccess));
                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
            }
            m_xmlRecv.Destroy();
        }
        return bResult;
    }

    /// <summary>
    /// Queues the instant food tool rows under InstantFoodTool for the queue's matching handler.
    /// </summary>
    public bool InstantFoodToolSuccess(WWW www, double fLatency)
    {
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo")) {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime)) {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            switch (_IsSuccess(E_NETWORK_RESULT.All)) {
                case E_RESULT.Success:
                    PFWebMgr.Inst.m_recvQueue.AddQueue((int)E_DB_Type.InstantFoodTool, m_xmlRecv.amount, m_xmlRecv.values, new PFWebRecvQueue.OnFunc(PFWebMgr.Inst.m_recvQueue.InstantFoodToolSuccess));
                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
            }
            m_xmlRecv.Destroy();
        }
        return bResult;
    }

    /// <summary>
    /// Queues the vending machine rows under VendingMachine for the queue's matching handler.
    /// </summary>
    public bool VendingMachineSuccess(WWW www, double fLatency)
    {
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo")) {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime)) {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            switch (_IsSuccess(E_NETWORK_RESULT.All)) {
                case E_RESULT.Success:
                    PFWebMgr.Inst.m_recvQueue.AddQueue((int)E_DB_Type.VendingMachine, m_xmlRecv.amount, m_xmlRecv.values, new PFWebRecvQueue.OnFunc(PFWebMgr.Inst.m_recvQueue.VendingMachineSuccess));
                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
            }
            m_xmlRecv.Destroy();
        }
        return bResult;
    }

    /// <summary>
    /// Queues the salad bar rows under SaladBar for the queue's matching handler.
    /// </summary>
    public bool SaladBarSuccess(WWW www, double fLatency)
    {
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo")) {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime)) {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            switch (_IsSuccess(E_NETWORK_RESULT.All)) {
                case E_RESULT.Success:
                    PFWebMgr.Inst.m_recvQueue.AddQueue((int)E_DB_Type.SaladBar, m_xmlRecv.amount, m_xmlRecv.values, new PFWebRecvQueue.OnFunc(PFWebMgr.Inst.m_recvQueue.SaladBarSuccess));
                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
            }
            m_xmlRecv.Destroy();
        }
        return bResult;
    }

    /// <summary>
    /// Queues the plant rows under Plant for the queue's matching handler.
    /// </summary>
    public bool PlantSuccess(WWW www, double fLatency)
    {
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo")) {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime)) {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            switch (_IsSuccess(E_NETWORK_RESULT.All)) {
                case E_RESULT.Success:
                    PFWebMgr.Inst.m_recvQueue.AddQueue((int)E_DB_Type.Plant, m_xmlRecv.amount, m_xmlRecv.values, new PFWebRecvQueue.OnFunc(PFWebMgr.Inst.m_recvQueue.PlantSuccess));
                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
            }
            m_xmlRecv.Destroy();
        }
        return bResult;
    }

    /// <summary>
    /// Queues the NPC rows under NPC for the queue's matching handler.
    /// </summary>
    public bool NPCSuccess(WWW www, double fLatency)
    {
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo")) {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime)) {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            switch (_IsSuccess(E_NETWORK_RESULT.All)) {
                case E_RESULT.Success:
                    PFWebMgr.Inst.m_recvQueue.AddQueue((int)E_DB_Type.NPC, m_xmlRecv.amount, m_xmlRecv.values, new PFWebRecvQueue.OnFunc(PFWebMgr.Inst.m_recvQueue.NPCSuccess));
                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
            }

            m_xmlRecv.Destroy();
        }
        return bResult;
    }

    /// <summary>
    /// Queues the completed quest rows under CompleteQuest for the queue's matching handler.
    /// </summary>
    public bool CompleteQuestSuccess(WWW www, double fLatency)
    {
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo")) {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime)) {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            switch (_IsSuccess(E_NETWORK_RESULT.All)) {
                case E_RESULT.Success:
                    PFWebMgr.Inst.m_recvQueue.AddQueue((int)E_DB_Type.CompleteQuest, m_xmlRecv.amount, m_xmlRecv.values, new PFWebRecvQueue.OnFunc(PFWebMgr.Inst.m_recvQueue.CompleteQuestSuccess));
                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
            }
            m_xmlRecv.Destroy();
        }
        return bResult;
    }

    /// <summary>
    /// Queues the visit-quest completion rows for m_recvQueue.CompleteQuestVisitSuccess.
    /// </summary>
    public bool CompleteQuestVisitSuccess(WWW www, double fLatency)
    {
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo")) {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime)) {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            switch (_IsSuccess(E_NETWORK_RESULT.All)) {
                case E_RESULT.Success:
                    // The type id passed here is E_DB_Type.InteriorInventory, the same id
                    // InteriorInventorySuccess uses, while the callback is
                    // CompleteQuestVisitSuccess.
                    PFWebMgr.Inst.m_recvQueue.AddQueue((int)E_DB_Type.InteriorInventory, m_xmlRecv.amount, m_xmlRecv.values, new PFWebRecvQueue.OnFunc(PFWebMgr.Inst.m_recvQueue.CompleteQuestVisitSuccess));
                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
            }
            m_xmlRecv.Destroy();
        }
        return bResult;
    }
    
    /// <summary>
    /// Queues the accepted quest rows under AcceptQuest for the queue's matching handler.
    /// </summary>
    public bool AcceptQuestSuccess(WWW www, double fLatency)
    {
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo")) {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime)) {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            switch (_IsSuccess(E_NETWORK_RESULT.All)) {
                case E_RESULT.Success:
                    PFWebMgr.Inst.m_recvQueue.AddQueue((int)E_DB_Type.AcceptQuest, m_xmlRecv.amount, m_xmlRecv.values, new PFWebRecvQueue.OnFunc(PFWebMgr.Inst.m_recvQueue.AcceptQuestSuccess));
                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
            }
            m_xmlRecv.Destroy();
        }
        return bResult;
    }

    /// <summary>
    /// Queues the social market rows under SocialMarket for m_recvQueue.SocialMarketInfoSuccess.
    /// </summary>
    public bool SocialMarketInfoSuccess(WWW www, double fLatency)
    {
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo")) {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime)) {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            switch (_IsSuccess(E_NETWORK_RESULT.All)) {
                case E_RESULT.Success:
                    PFWebMgr.Inst.m_recvQueue.AddQueue((int)E_DB_Type.SocialMarket, m_xmlRecv.amount, m_xmlRecv.values, new PFWebRecvQueue.OnFunc(PFWebMgr.Inst.m_recvQueue.SocialMarketInfoSuccess));
                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
            }
            m_xmlRecv.Destroy();
        }
        return bResult;
    }

    /// <summary>
    /// Queues the achievement rows under AchievementInfo for the queue's matching handler.
    /// </summary>
    public bool AchievementInfoSuccess(WWW www, double fLatency)
    {
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo")) {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime)) {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }
            switch (_IsSuccess(E_NETWORK_RESULT.All)) {
                case E_RESULT.Success:
                    PFWebMgr.Inst.m_recvQueue.AddQueue((int)E_DB_Type.AchievementInfo, m_xmlRecv.amount, m_xmlRecv.values, new PFWebRecvQueue.OnFunc(PFWebMgr.Inst.m_recvQueue.AchievementInfoSuccess));
                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
            }

            m_xmlRecv.Destroy();
        }
        return bResult;
    }

    /// <summary>
    /// Queues the daily quest rows under DailyQuestInfo for the queue's matching handler.
    /// </summary>
    public bool DailyQuestInfoSuccess(WWW www, double fLatency)
    {
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo")) {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime)) {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            switch (_IsSuccess(E_NETWORK_RESULT.All)) {
                case E_RESULT.Success:
                    PFWebMgr.Inst.m_recvQueue.AddQueue((int)E_DB_Type.DailyQuestInfo, m_xmlRecv.amount, m_xmlRecv.values, new PFWebRecvQueue.OnFunc(PFWebMgr.Inst.m_recvQueue.DailyQuestInfoSuccess));
                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
            }
            m_xmlRecv.Destroy();
        }
        return bResult;
    }

    /// <summary>
    /// Queues the theme friend rows under ThemeFriendInfo for the queue's matching handler.
    /// </summary>
    public bool ThemeFriendInfoSuccess(WWW www, double fLatency)
    {
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo")) {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime)) {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            switch (_IsSuccess(E_NETWORK_RESULT.All)) {
                case E_RESULT.Success:
                    PFWebMgr.Inst.m_recvQueue.AddQueue((int)E_DB_Type.ThemeFriendInfo, m_xmlRecv.amount, m_xmlRecv.values, new PFWebRecvQueue.OnFunc(PFWebMgr.Inst.m_recvQueue.ThemeFriendInfoSuccess));
                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
            }
            m_xmlRecv.Destroy();
        }
        return bResult;
    }

    /// <summary>
    /// On Success it sets m_Account.IsLoadComplete. Nothing else is read from the reply.
    /// </summary>
    public bool LoadCompleteSuccess(WWW www, double fLatency)
    {
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo")) {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime)) {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            switch (_IsSuccess(E_NETWORK_RESULT.All)) {
                case E_RESULT.Success:
                    PFMgr.Inst.m_Account.IsLoadComplete = true;
                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
            }

            m_xmlRecv.Destroy();
        }
        return bResult;
    }

    /// <summary>
    /// Purchase state check for the social market. Success returns true. A server Unknown produces
    /// no popup and, because its case leaves bResult untouched, returns false, as do Request and
    /// Failed.
    /// </summary>
    public bool SocialMarketBuyState(WWW www, double fLatency)
    {
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo")) {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime)) {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            switch (_IsSuccess(E_NETWORK_RESULT.Unknown)) {
                case E_RESULT.Success:
                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
                case E_RESULT.Unknown:
                    break;
            }
            m_xmlRecv.Destroy();
        }
        return bResult;
    }

    /// <summary>
    /// Nickname search. Success carries four values (index, nickname, sp, level), which update the
    /// helper-friend cache and show the result in the friend dialog. A server Unknown passes an
    /// empty string to SearchResult. Both branches hide the wait dialog.
    /// </summary>
    public bool SearchNickNameSuccess(WWW www, double fLatency)
    {
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo")) {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime)) {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            switch (_IsSuccess(E_NETWORK_RESULT.Unknown)) {
                case E_RESULT.Success:
                    // nIndex advances after each read, so the four fields are taken in order from
                    // position 0.
                    int nIndex = 0;
                    string strIndex = m_xmlRecv.values[nIndex++];
                    string strNickName = m_xmlRecv.values[nIndex++];
                    int nSP = SIXCommon.TryToParserInt(m_xmlRecv.values[nIndex++]);
                    int nLevel = SIXCommon.TryToParserInt(m_xmlRecv.values[nIndex++]);

                    PFMgr.Inst.m_Friend.UpdateHelpFriend(strIndex, strNickName, nSP, nLevel);
                    PFUIDataMgr.dlgFriend.SearchResult(strIndex, strNickName, nSP, nLevel);
                    PFUIDataMgr.dlgWaitState.gameObject.SetActive(false);
                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
                case E_RESULT.Unknown:
                    PFUIDataMgr.dlgFriend.SearchResult(string.Empty);
                    PFUIDataMgr.dlgWaitState.gameObject.SetActive(false);
                    bResult = true;
                    break;
            }
            m_xmlRecv.Destroy();
        }
        return bResult;
    }

    /// <summary>
    /// Index lookup that only refreshes the helper-friend cache, without touching any dialog. A
    /// server Unknown is accepted quietly and returns true.
    /// </summary>
    public bool SearchIndexSuccess(WWW www, double fLatency)
    {
        bool bResult = false;
        // Every & in the raw text becomes _ before parsing, because XML rejects a bare ampersand.
        // Any & inside the values, nickname included, therefore arrives as _.
        String strEncodeRecv = www.text.Replace("&", "_");
        if (m_xmlRecv.LoadString(strEncodeRecv, "GameInfo")) {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime)) {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            switch (_IsSuccess(E_NETWORK_RESULT.Unknown)) {
                case E_RESULT.Success:
                    String strIndex = m_xmlRecv.values[0];
                    String strNickName = m_xmlRecv.values[1];
                    int nSP = SIXCommon.TryToParserInt(m_xmlRecv.values[2]);
                    int nLevel = SIXCommon.TryToParserInt(m_xmlRecv.values[3]);

                    PFMgr.Inst.m_Friend.UpdateHelpFriend(strIndex, strNickName, nSP, nLevel);
                    
                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
                case E_RESULT.Unknown:
                    bResult = true;
                    break;
            }
            m_xmlRecv.Destroy();
        }
        return bResult;
    }

    /// <summary>
    /// Rebuilds the recommended-friend list. Success clears it and then reads groups of four
    /// (index, nickname, sp, level) until values runs out, and each group also updates the
    /// helper-friend cache.
    /// </summary>
    public bool SearchRecommendSuccess(WWW www, double fLatency)
    {
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo")) {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime)) {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }
            
            switch (_IsSuccess(E_NETWORK_RESULT.All)) {
                case E_RESULT.Success:
                    PFUIDataMgr.dlgFriend.listRecommendFriend.Clear();
                    // When amount is 0 no rows are read, but UpdateRecommendItem still runs, so an
                    // empty reply empties the list on screen.
                    if (0 < m_xmlRecv.amount) {
                        int nIndex = 0;
                        // The loop reads four values per pass without checking that four remain,
                        // so values must come in whole groups.
                        while (nIndex < m_xmlRecv.values.Count) {
                            string strIndex = m_xmlRecv.values[nIndex++];
                            string strNickName = m_xmlRecv.values[nIndex++];
                            int nSP = SIXCommon.TryToParserInt(m_xmlRecv.values[nIndex++]);
                            int nLevel = SIXCommon.TryToParserInt(m_xmlRecv.values[nIndex++]);
                            
                            PFMgr.Inst.m_Friend.UpdateHelpFriend(strIndex, strNickName, nSP, nLevel);
                            PFUIDataMgr.dlgFriend.AddRecommendItem(strIndex, strNickName, nSP, nLevel);
                        }
                    }

                    PFUIDataMgr.dlgFriend.UpdateRecommendItem();
                    PFUIDataMgr.dlgWaitState.gameObject.SetActive(false);

                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
            }

            m_xmlRecv.Destroy();
        }
        return bResult;
    }

    /// <summary>
    /// Lookup by an external social id. A first value of "undefined" means no match, and the method
    /// still returns true. Otherwise five values follow (index, nickname, sp, level, external id),
    /// used to fill one friend dialog item.
    /// </summary>
    public bool SearchFacebookIDSuccess(WWW www, double fLatency)
    {
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo"))
        {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime))
            {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            switch (_IsSuccess(E_NETWORK_RESULT.All))
            {
                case E_RESULT.Success:
                    if (!m_xmlRecv.values[0].Equals("undefined")) {
                        string strIndex = m_xmlRecv.values[0];
                        string strNickName = m_xmlRecv.values[1];
                        int nSP = SIXCommon.TryToParserInt(m_xmlRecv.values[2]);
                        int nLevel = SIXCommon.TryToParserInt(m_xmlRecv.values[3]);
                        string strFacebookID = m_xmlRecv.values[4];

                        PFMgr.Inst.m_Friend.UpdateHelpFriend(strIndex, strNickName, nSP, nLevel);
                        PFUIDataMgr.dlgFriend.SetDlgItem(strFacebookID, strIndex, strNickName, nSP, nLevel);
                    }
                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
            }

            m_xmlRecv.Destroy();
        }
        return bResult;
    }

    /// <summary>
    /// Fills the friend list. totalFriend takes amount, and each four-value group is appended
    /// through AddListItem. Unlike SearchRecommendSuccess, this handler does not clear the dialog's
    /// list first.
    /// </summary>
    public bool FriendListSuccess(WWW www, double fLatency)
    {
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo"))
        {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime))
            {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            switch (_IsSuccess(E_NETWORK_RESULT.All))
            {
                case E_RESULT.Success:

                    // totalFriend is set from amount even when amount is 0 and no rows follow.
                    PFUIDataMgr.dlgFriend.totalFriend = m_xmlRecv.amount;

                    if (0 < m_xmlRecv.amount)
                    {
                        int nIndex = 0;
                        while (nIndex < m_xmlRecv.values.Count)
                        {
                            string strIndex = m_xmlRecv.values[nIndex++];
                            string strNickName = m_xmlRecv.values[nIndex++];
                            int nSP = SIXCommon.TryToParserInt(m_xmlRecv.values[nIndex++]);
                            int nLevel = SIXCommon.TryToParserInt(m_xmlRecv.values[nIndex++]);

                            PFMgr.Inst.m_Friend.UpdateHelpFriend(strIndex, strNickName, nSP, nLevel);
                            PFUIDataMgr.dlgFriend.AddListItem(strIndex, strNickName, nSP, nLevel);
                        }
                    }

                    PFUIDataMgr.dlgFriend.UpdateFriendItem();
                    PFUIDataMgr.dlgWaitState.gameObject.SetActive(false);
                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
            }

            m_xmlRecv.Destroy();
        }
        return bResult;
    }

    /// <summary>
    /// Reply to adding a friend. A server Unknown is treated like Success and returns true with no
    /// popup, since passing Unknown suppresses the generic one.
    /// </summary>
    public bool AddFriendSuccess(WWW www, double fLatency)
    {
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo")) {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime)) {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            switch (_IsSuccess(E_NETWORK_RESULT.Unknown))
            {
                case E_RESULT.Success:
                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
                case E_RESULT.Unknown:
                    bResult = true;
                    break;
            }

            m_xmlRecv.Destroy();
        }
        return bResult;
    }

    /// <summary>
    /// On Success it only hides the wait dialog; the reply carries nothing else used here.
    /// </summary>
    public bool UploadImageSuccess(WWW www, double fLatency)
    {
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo")) {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime)) {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            switch (_IsSuccess(E_NETWORK_RESULT.All))
            {
                case E_RESULT.Success:
                    PFUIDataMgr.dlgWaitState.gameObject.SetActive(false);
                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
            }
            m_xmlRecv.Destroy();
        }
        return bResult;
    }

    /// <summary>
    /// Attendance reply read without _IsSuccess, so no error popup appears and true is returned
    /// once the reply parses. Only Success sets the attend value from values[0] and reinitialises
    /// the daily data.
    /// </summary>
    public bool AttendSuccess(WWW www, double fLatency)
    {
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo"))
        {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime))
            {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }
            bResult = true;

            if(m_xmlRecv.result == E_NETWORK_RESULT.Success)
            {
                PFMgr.Inst.m_Attend.SetAttend(SIXCommon.TryToParserInt(m_xmlRecv.values[0]));
                PFMgr.Inst.m_User.InitDailyData();
            }
            m_xmlRecv.Destroy();
        }

        return bResult;
    }

    /// <summary>
    /// Sharing reward. Once parsed, it returns true. Success asks the mail manager to refresh and
    /// shows the reward popup with two lines of text; other results show nothing.
    /// </summary>
    public bool ShareSuccess(WWW www, double fLatency)
    {
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo"))
        {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime))
            {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }
            bResult = true;

            if(m_xmlRecv.result == E_NETWORK_RESULT.Success)
            {
                PFMgr.Inst.m_Mail.MailInfoRefresh();

                PFUIDataMgr.dlgPopupOK.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_SHARE_REWARD");
                PFUIDataMgr.dlgPopupOK.text2 = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_SHARE_REWARD_COMMENT");
                PFUIDataMgr.dlgPopupOK.uiShow.show = true;
            }
            m_xmlRecv.Destroy();
        }

        return bResult;
    }

    /// <summary>
    /// Reply that only triggers a mail refresh on Success; any parsed reply returns true.
    /// </summary>
    public bool PushEventSuccess(WWW www, double fLatency)
    {
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo"))
        {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime))
            {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }
            bResult = true;

            if (m_xmlRecv.result == E_NETWORK_RESULT.Success)
            {
                PFMgr.Inst.m_Mail.MailInfoRefresh();
            }
            m_xmlRecv.Destroy();
        }

        return bResult;
    }

    /// <summary>
    /// Transport failure for image upload. It hides the wait dialog so the UI is not left blocked,
    /// does not set m_IsFailed, and returns true.
    /// </summary>
    public bool UploadImageFailed(WWW www, double fLatency)
    {
        PFUIDataMgr.dlgWaitState.gameObject.SetActive(false);
        return true;
    }

    /// <summary>
    /// Image download callback keyed by strIndex instead of latency. The reservation for the key is
    /// removed first, then the texture is stored.
    /// </summary>
    public bool GetImageSuccess(WWW www, string strIndex)
    {
        PFMgr.Inst.m_Texture.PopReserve(strIndex);
        // An empty body or a texture 8 pixels wide or narrower is stored as null. For example, a
        // 64-pixel-wide image is kept, and an 8-wide one becomes null.
        PFMgr.Inst.m_Texture.SetImage(strIndex, (0 == www.bytes.Length || 8 >= www.texture.width)? null : www.texture);
        return true;
    }

    /// <summary>
    /// On a failed download only the reservation is dropped; no image is set, and false is
    /// returned.
    /// </summary>
    public bool GetImageFailed(WWW www, string strIndex)
    {
        PFMgr.Inst.m_Texture.PopReserve(strIndex);
        return false;
    }

    /// <summary>
    /// Queues the item period rows under ItemPeriod for the queue's matching handler.
    /// </summary>
    public bool ItemPeriodSuccess(WWW www, double fLatency)
    {
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo")) {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime)) {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }
            switch (_IsSuccess(E_NETWORK_RESULT.All)) {
                case E_RESULT.Success:
                    PFWebMgr.Inst.m_recvQueue.AddQueue((int)E_DB_Type.ItemPeriod, m_xmlRecv.amount, m_xmlRecv.values, new PFWebRecvQueue.OnFunc(PFWebMgr.Inst.m_recvQueue.ItemPeriodSuccess));
                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
            }
            m_xmlRecv.Destroy();
        }
        return bResult;
    }

    // Mail
    public bool MailInfoSuccess(WWW www, double fLatency)
    {
        // Queues the mail rows under MailInfo for m_recvQueue.MailInfoSuccess;
        // MailInfoRefreshSuccess below parses mail itself instead.
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo")) {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime)) {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            switch (_IsSuccess(E_NETWORK_RESULT.All)) {
                case E_RESULT.Success:
                    PFWebMgr.Inst.m_recvQueue.AddQueue((int)E_DB_Type.MailInfo, m_xmlRecv.amount, m_xmlRecv.values, new PFWebRecvQueue.OnFunc(PFWebMgr.Inst.m_recvQueue.MailInfoSuccess));
                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
            }
            m_xmlRecv.Destroy();
        }
        return bResult;
    }

    /// <summary>
    /// Queues timed interior rows under PeriodInterior for the queue's matching handler.
    /// </summary>
    public bool PeriodInteriorInfoSuccess(WWW www, double fLatency)
    {
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo"))
        {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime))
            {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            switch (_IsSuccess(E_NETWORK_RESULT.All))
            {
                case E_RESULT.Success:
                    PFWebMgr.Inst.m_recvQueue.AddQueue((int)E_DB_Type.PeriodInterior, m_xmlRecv.amount, m_xmlRecv.values, new PFWebRecvQueue.OnFunc(PFWebMgr.Inst.m_recvQueue.PeriodInteriorInfoSuccess));
                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
            }
            m_xmlRecv.Destroy();
        }
        return bResult;
    }

    // InApp Purchase
    public bool InAppListSuccess(WWW www, double fLatency)
    {
        // Queues the in-app product rows under InAppList for the queue's matching handler.
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo"))
        {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime))
            {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            switch (_IsSuccess(E_NETWORK_RESULT.All))
            {
                case E_RESULT.Success:
                    PFWebMgr.Inst.m_recvQueue.AddQueue((int)E_DB_Type.InAppList, m_xmlRecv.amount, m_xmlRecv.values, new PFWebRecvQueue.OnFunc(PFWebMgr.Inst.m_recvQueue.InAppListSuccess));
                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
            }
            m_xmlRecv.Destroy();
        }
        return bResult;
    }

    /// <summary>
    /// Replaces the mail list directly. On Success the wait dialog is hidden and the manager
    /// emptied. Then values is read in groups of six: two strings, two integers, a date where
    /// "null" means DateTime(0), and a PFMgrMail.E_TYPE code.
    /// </summary>
    public bool MailInfoRefreshSuccess(WWW www, double fLatency)
    {
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo")) {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime)) {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            switch (_IsSuccess(E_NETWORK_RESULT.All)) {
                case E_RESULT.Success:
                    PFUIDataMgr.dlgWaitState.gameObject.SetActive(false);
                    // The list is emptied before rows are added, so a reply with amount 0 leaves
                    // no mail.
                    PFMgr.Inst.m_Mail.Destroy();
                    if (0 < m_xmlRecv.amount) {
                        // Stepping by six means values must hold whole groups; 12 values give two
                        // mails, read from positions 0 and 6.
                        for(int nIndex = 0; nIndex < m_xmlRecv.values.Count; nIndex += 6) {
                            PFMgr.Inst.m_Mail.Add(m_xmlRecv.values[nIndex],
                                  m_xmlRecv.values[nIndex + 1],
                                  SIXCommon.TryToParserInt(m_xmlRecv.values[nIndex + 2]),
                                      SIXCommon.TryToParserInt(m_xmlRecv.values[nIndex + 3]),
                                  ("null" == m_xmlRecv.values[nIndex + 4])? new DateTime(0) : SIXCommon.TryToParserDate(m_xmlRecv.values[nIndex + 4]),
                                (PFMgrMail.E_TYPE)SIXCommon.TryToParserInt(m_xmlRecv.values[nIndex + 5]));
                        }
                    }

                    // The mail dialog is redrawn only while it is active; otherwise the new list
                    // is shown the next time it opens.
                    if(PFUIDataMgr.dlgMail.gameObject.activeSelf) {
                        PFUIDataMgr.dlgMail.UpdateList();
                    }

                    // The new-mail icon is set when at least one item exists, but it is never
                    // cleared here.
                    if(0 < PFMgr.Inst.m_Mail.hashItem.Count) {
                        PFUIDataMgr.dlgMainUI.SetNewIcon(PFDlgMainUI.E_NEW.Mail);
                    }

                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
            }
            m_xmlRecv.Destroy();
        }
        return bResult;
    }

    // UC Review
    public bool ReviewSuccess(WWW www, double fLatency)
    {
        // Reply to the review request. On Success the wait dialog is hidden. If openReview is 1,
        // the market page for the package id written in the call opens and the review reward
        // dialog shows with TEXT_REIVEW_REWARD.
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo"))
        {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime))
            {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            switch (_IsSuccess(E_NETWORK_RESULT.All))
            {
                case E_RESULT.Success:
                    PFUIDataMgr.dlgWaitState.gameObject.SetActive(false);

                    if (1 == PFMgr.Inst.m_User.openReview)
                    {
                        SIXPluginA.OpenMarket("com.drararex.toppingtopping.uc");
                        // openReview drops to 0 right after the market opens, so a later review
                        // reply does not reopen it.
                        PFMgr.Inst.m_User.openReview = 0;

                        PFUIDataMgr.dlgReviewReward.review = true;
                        PFUIDataMgr.dlgReviewReward.uiLabelTitle.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_REIVEW_REWARD");
                        PFUIDataMgr.dlgReviewReward.uiShow.show = true;
                    }
                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
            }
            m_xmlRecv.Destroy();
        }
        return bResult;
    }

    /// <summary>
    /// On Success it only hides the wait dialog.
    /// </summary>
    public bool SendMailSuccess(WWW www, double fLatency)
    {
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo")) {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime)) {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            switch (_IsSuccess(E_NETWORK_RESULT.All)) {
                case E_RESULT.Success:
                    PFUIDataMgr.dlgWaitState.gameObject.SetActive(false);
                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
            }
            m_xmlRecv.Destroy();
        }
        return bResult;
    }

    /// <summary>
    /// Reply to collecting one mail. When the mail dialog is in collect-all mode (isAllGet), the
    /// wait dialog and item popup are left alone and GetAllMailSuccess hides the wait dialog
    /// instead.
    /// </summary>
    public bool GetMailSuccess(WWW www, double fLatency)
    {
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo")) {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime)) {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            switch (_IsSuccess(E_NETWORK_RESULT.All)) {
                case E_RESULT.Success:
                    if (!PFUIDataMgr.dlgMail.isAllGet)
                    {
                        PFUIDataMgr.dlgWaitState.gameObject.SetActive(false);
                        PFUIDataMgr.dlgPopupGetItem.gameObject.SetActive(true);
                    }
                    
                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
            }
            m_xmlRecv.Destroy();
        }
        return bResult;
    }

    /// <summary>
    /// Finishes a collect-all request by hiding the wait dialog on Success.
    /// </summary>
    public bool GetAllMailSuccess(WWW www, double fLatency)
    {
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo"))
        {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime))
            {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            switch (_IsSuccess(E_NETWORK_RESULT.All))
            {
                case E_RESULT.Success:
                    PFUIDataMgr.dlgWaitState.gameObject.SetActive(false);
                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
            }
            m_xmlRecv.Destroy();
        }
        return bResult;
    }

    // Rank Interior
    public bool RankInteriorSuccess(WWW www, double fLatency)
    {
        // Interior ranking. values[0] is my rank, values[1] my score (UInt64) and values[2] the
        // total. Rows follow from index 3 in triples: a string, a UInt64 score and an integer.
        // Nine values therefore give the header plus rows at 3 and 6.
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo")) {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime)) {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            switch (_IsSuccess(E_NETWORK_RESULT.All)) {
                case E_RESULT.Success:
                    // isReset is cleared and listData emptied before the rows are added, so the
                    // list mirrors this reply only.
                    PFMgr.Inst.m_rankInterior.isReset = false;
                    PFMgr.Inst.m_rankInterior.myRank = SIXCommon.TryToParserInt(m_xmlRecv.values[0]);
                    PFMgr.Inst.m_rankInterior.myScore = SIXCommon.TryToParserUInt64(m_xmlRecv.values[1]);
                    PFMgr.Inst.m_rankInterior.total = SIXCommon.TryToParserInt(m_xmlRecv.values[2]);

                    PFMgr.Inst.m_rankInterior.listData.Clear();

                    for (int nIndex = 3; nIndex < m_xmlRecv.values.Count; nIndex += 3) {
                        PFMgr.Inst.m_rankInterior.Add(m_xmlRecv.values[nIndex], SIXCommon.TryToParserUInt64(m_xmlRecv.values[nIndex + 1]), SIXCommon.TryToParserInt(m_xmlRecv.values[nIndex + 2]));
                    }

                    PFUIDataMgr.dlgWaitState.gameObject.SetActive(false);
                    PFUIDataMgr.dlgRanking.UpdateList();

                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
            }

            m_xmlRecv.Destroy();
        }
        return bResult;
    }

    // Rank Recommand
    public bool RankRecommandSuccess(WWW www, double fLatency)
    {
        // Recommendation ranking with the same layout as RankInteriorSuccess: three header values,
        // then triples from index 3, stored in m_rankRecommand.
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo")) {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime)) {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            switch (_IsSuccess(E_NETWORK_RESULT.All)) {
                case E_RESULT.Success:
                    PFMgr.Inst.m_rankRecommand.isReset = false;
                    PFMgr.Inst.m_rankRecommand.myRank = SIXCommon.TryToParserInt(m_xmlRecv.values[0]);
                    PFMgr.Inst.m_rankRecommand.myScore = SIXCommon.TryToParserUInt64(m_xmlRecv.values[1]);
                    PFMgr.Inst.m_rankRecommand.total = SIXCommon.TryToParserInt(m_xmlRecv.values[2]);

                    PFMgr.Inst.m_rankRecommand.listData.Clear();

                    for (int nIndex = 3; nIndex < m_xmlRecv.values.Count; nIndex += 3) {
                        PFMgr.Inst.m_rankRecommand.Add(m_xmlRecv.values[nIndex], SIXCommon.TryToParserUInt64(m_xmlRecv.values[nIndex + 1]), SIXCommon.TryToParserInt(m_xmlRecv.values[nIndex + 2]));
                    }

                    PFUIDataMgr.dlgWaitState.gameObject.SetActive(false);
                    PFUIDataMgr.dlgRanking.UpdateList();

                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
            }

            m_xmlRecv.Destroy();
        }
        return bResult;
    }

    // Rank Sales
    public bool RankSalesSuccess(WWW www, double fLatency)
    {
        // Sales ranking with the same layout as RankInteriorSuccess, stored in m_rankSales.
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo")) {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime)) {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            switch (_IsSuccess(E_NETWORK_RESULT.All)) {
                case E_RESULT.Success:
                    PFMgr.Inst.m_rankSales.isReset = false;
                    PFMgr.Inst.m_rankSales.myRank = SIXCommon.TryToParserInt(m_xmlRecv.values[0]);
                    PFMgr.Inst.m_rankSales.myScore = SIXCommon.TryToParserUInt64(m_xmlRecv.values[1]);
                    PFMgr.Inst.m_rankSales.total = SIXCommon.TryToParserInt(m_xmlRecv.values[2]);

                    PFMgr.Inst.m_rankSales.listData.Clear();

                    for (int nIndex = 3; nIndex < m_xmlRecv.values.Count; nIndex += 3) {
                        PFMgr.Inst.m_rankSales.Add(m_xmlRecv.values[nIndex], SIXCommon.TryToParserUInt64(m_xmlRecv.values[nIndex + 1]), SIXCommon.TryToParserInt(m_xmlRecv.values[nIndex + 2]));
                    }

                    PFUIDataMgr.dlgWaitState.gameObject.SetActive(false);
                    PFUIDataMgr.dlgRanking.UpdateList();

                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
            }

            m_xmlRecv.Destroy();
        }
        return bResult;
    }

    // Rank Sales Week
    public bool RankSalesWeekSuccess(WWW www, double fLatency)
    {
        // Weekly sales ranking. values[3] is an extra flag, so rows start at index 4 rather than
        // 3. Eleven values give the header plus rows at 4 and 7.
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo")) {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime)) {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            switch (_IsSuccess(E_NETWORK_RESULT.All)) {
                case E_RESULT.Success:
                    PFMgr.Inst.m_rankWeek.isReset = false;
                    PFMgr.Inst.m_rankWeek.myRank = SIXCommon.TryToParserInt(m_xmlRecv.values[0]);
                    PFMgr.Inst.m_rankWeek.myScore = SIXCommon.TryToParserUInt64(m_xmlRecv.values[1]);
                    PFMgr.Inst.m_rankWeek.total = SIXCommon.TryToParserInt(m_xmlRecv.values[2]);
                    // A flag of 0 means a reward is available; any other value means none.
                    PFMgr.Inst.m_rankWeek.isReward = (0 == SIXCommon.TryToParserInt(m_xmlRecv.values[3]))? true : false;

                    if (PFMgr.Inst.m_rankWeek.isReward) {
                        SIXValueCrypt vcMoney = new SIXValueCrypt(0);
                        SIXValueCrypt vcCash = new SIXValueCrypt(0);
                        // The reward table is consulted only to check that a reward exists for
                        // this rank and total. The money and cash holders are discarded, and a
                        // failed lookup clears isReward.
                        if (!PFXmlMgr.Inst.m_xmlRankingReward.GetRewardValue(PFMgr.Inst.m_rankWeek.myRank, PFMgr.Inst.m_rankWeek.total, vcMoney, vcCash)) {
                            PFMgr.Inst.m_rankWeek.isReward = false;
                        }
                    }
                    
                    PFMgr.Inst.m_rankWeek.listData.Clear();

                    for (int nIndex = 4; nIndex < m_xmlRecv.values.Count; nIndex += 3) {
                        PFMgr.Inst.m_rankWeek.Add(m_xmlRecv.values[nIndex], SIXCommon.TryToParserUInt64(m_xmlRecv.values[nIndex + 1]), SIXCommon.TryToParserInt(m_xmlRecv.values[nIndex + 2]));
                    }

                    PFUIDataMgr.dlgWaitState.gameObject.SetActive(false);
                    PFUIDataMgr.dlgRanking.UpdateList();

                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
            }

            m_xmlRecv.Destroy();
        }
        return bResult;
    }

    // Rank Reward
    public bool RankRewardSuccess(WWW www, double fLatency)
    {
        // Reply to claiming the ranking reward. On Success it hides the wait dialog and shows the
        // item popup.
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo"))
        {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime))
            {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            switch (_IsSuccess(E_NETWORK_RESULT.All))
            {
                case E_RESULT.Success:
                    PFUIDataMgr.dlgWaitState.gameObject.SetActive(false);
                    PFUIDataMgr.dlgPopupGetItem.gameObject.SetActive(true);
                    bResult = true;
                    break;
                case E_RESULT.Request:
                    bResult = false;
                    break;
            }

            m_xmlRecv.Destroy();
        }
        return bResult;
    }

	////////////////////////////// China SDK //////////////////////////////////
	public bool ChinaSDKInAppPurchaseSucceeded(WWW www, double fLatency)
	{
        // Reply to the SDK payment check, switching on the raw result. Success credits the
        // purchase locally and on the server. The generic failure codes and PayError set
        // m_IsFailed and return true with no popup. UCPayCancel clears isReqPay and the wait
        // dialog. PayWait returns false. Results not listed also return false.
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo")) {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime)) {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }
			
            switch (m_xmlRecv.result)
			{
            case E_NETWORK_RESULT.Success:
				ChinaSDKManager.Inst.isReqPay = false;
				
				// The per-item purchase count drives a mail refresh only for the first purchase,
				// when the stored count is still 0. The incremented count is then saved back.
				int nCount = PFMgr.Inst.m_Event.GetInAppCount(ChinaSDKManager.Inst.itemID);
				if(nCount == 0) {
					PFMgr.Inst.m_Mail.MailInfoRefresh();
				}
				PFMgr.Inst.m_Event.SetInAppCount(ChinaSDKManager.Inst.itemID, ++nCount);
				
				// g_eItemUse picks cash or gold. Cash increments the cash counter and applies
				// incCash through UpdateCash; gold increments the gold counter and applies
				// incMoney through UpdateMoney.
				if(PFDlgItemShopItem.g_eItemUse == E_ITEM_USE.Cach)
				{
					PFMgr.Inst.m_Account.nInAppCashCount++;
                    PFUIDataMgr.dlgPopupOK.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_CHARGE_CASH");
					PFMgr.Inst.m_User.UpdateCash(ChinaSDKManager.Inst.incCash, null, null, null);
				}
				else
				{
					PFMgr.Inst.m_Account.nInAppGoldCount++;
                    PFUIDataMgr.dlgPopupOK.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_CHARGE_GOLD");
					PFMgr.Inst.m_User.UpdateMoney(ChinaSDKManager.Inst.incMoney);
				}
				
				// The server gets the new totals and both increments before they are zeroed, so
				// this call must stay ahead of the resets.
				PFWebSendChar.UpdateMoney(PFMgr.Inst.m_User.money, PFMgr.Inst.m_User.cash, ChinaSDKManager.Inst.incMoney, ChinaSDKManager.Inst.incCash);
				ChinaSDKManager.Inst.incMoney = 0;
				ChinaSDKManager.Inst.incCash = 0;
				PFUIDataMgr.dlgPopupOK.uiShow.show = true;
				
				PFUIDataMgr.dlgWaitState.gameObject.SetActive(false);
                bResult = true;
                break;
				
			// These results leave isReqPay and the wait dialog as they were and only flag the web
			// manager as failed.
			case E_NETWORK_RESULT.Unknown:
			case E_NETWORK_RESULT.DB:
			case E_NETWORK_RESULT.Duplication:
			case E_NETWORK_RESULT.Version:
			case E_NETWORK_RESULT.Failed:
			case E_NETWORK_RESULT.DB_Duplication:
                PFWebMgr.Inst.m_IsFailed = true;
                bResult = true;
				break;
				
			case E_NETWORK_RESULT.UCPayCancel:
				ChinaSDKManager.Inst.isReqPay = false;
				PFUIDataMgr.dlgWaitState.gameObject.SetActive(false);
                bResult = true;
				break;
			
			// Returning false is this handler's response to a pending payment; no state changes.
			case E_NETWORK_RESULT.PayWait:
				// 결제 대기
				bResult = false;
				break;
			case E_NETWORK_RESULT.PayError:
                PFWebMgr.Inst.m_IsFailed = true;
                bResult = true;
				break;
			}

            m_xmlRecv.Destroy();
        }
		
		return bResult;
	}
	
	/// <summary>
	/// Transport failure for the payment check. It sets m_IsFailed through _Failed and returns
	/// true, the same as Failed.
	/// </summary>
	public bool ChinaSDKInAppPurchaseFailed(WWW www, double fLatency)
	{
		_Failed(www.error);
		return true;
	}

	////////////////////////////// Google IAB //////////////////////////////////
    public bool InAppConsumePurchaseSuccess(WWW www, double fLatency)
	{
        // Reply to consuming a store purchase. On Success it updates the purchase counters and
        // shows the charge popup only when GoogleIABEventListener.Inst.isInit is false, then
        // resets the listener. No money is changed locally here.
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo")) {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime)) {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

            switch (_IsSuccess(E_NETWORK_RESULT.All)) {
                case E_RESULT.Success:
					if(!GoogleIABEventListener.Inst.isInit)
					{
						// The count is keyed by ChinaSDKManager.Inst.itemID, as in the SDK
						// purchase handler; a count of 0 triggers one mail refresh.
						int nCount = PFMgr.Inst.m_Event.GetInAppCount(ChinaSDKManager.Inst.itemID);
						if(nCount == 0) {
							PFMgr.Inst.m_Mail.MailInfoRefresh();
						}
						PFMgr.Inst.m_Event.SetInAppCount(ChinaSDKManager.Inst.itemID, ++nCount);

						// The listener's itemUse chooses between the cash and gold counters and
						// their popup texts.
						if(GoogleIABEventListener.Inst.itemUse == E_ITEM_USE.Cach)
						{
							PFMgr.Inst.m_Account.nInAppCashCount++;
		                    PFUIDataMgr.dlgPopupOK.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_CHARGE_CASH");
						}
						else
						{
							PFMgr.Inst.m_Account.nInAppGoldCount++;
		                    PFUIDataMgr.dlgPopupOK.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_CHARGE_GOLD");
						}
						
		                PFUIDataMgr.dlgPopupOK.uiShow.show = true;

						GoogleIABEventListener.Inst.Reset();
					}
					
                    bResult = true;
                    break;
                
				case E_RESULT.Request:
                    bResult = false;
                    break;
            }
            m_xmlRecv.Destroy();
        }
        return bResult;
	}
	
	/// <summary>
	/// Coupon redemption. The wait dialog is hidden as soon as the reply parses, whatever the
	/// result. Success refreshes mail, shows TEXT_COUPON_REWARD_SUCCESS and closes the coupon
	/// popup. Any other result shows TEXT_COUPON_NUMBER_FAIL with the coupon popup still open.
	/// </summary>
	public bool CouponRewardSuccess(WWW www, double fLatency)
	{
        bool bResult = false;
        if (m_xmlRecv.LoadString(www.text, "GameInfo"))
        {
            if (!string.IsNullOrEmpty(m_xmlRecv.strDateTime))
            {
                PFTimeManager.Inst.fLatency = fLatency;
                PFTimeManager.Inst.dateTimeNow = SIXCommon.TryToParserDate(m_xmlRecv.strDateTime);
            }

			PFUIDataMgr.dlgWaitState.gameObject.SetActive(false);
            bResult = true;
			
            if(m_xmlRecv.result == E_NETWORK_RESULT.Success)
            {
				PFMgr.Inst.m_Mail.MailInfoRefresh();

                PFUIDataMgr.dlgPopupOK.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_COUPON_REWARD_SUCCESS");
                PFUIDataMgr.dlgPopupOK.uiShow.show = true;
                PFUIDataMgr.dlgPopupCoupon.uiShow.show = false;
			}
			else
			{
                PFUIDataMgr.dlgPopupOK.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_COUPON_NUMBER_FAIL");
                PFUIDataMgr.dlgPopupOK.uiShow.show = true;
			}

            m_xmlRecv.Destroy();
        }

        return bResult;
	}

    /// <summary>
    /// Maps m_xmlRecv.result to E_RESULT and shows the standard popup for most errors. eExcept
    /// names the one result a caller wants to handle itself; it comes back as Unknown with no
    /// popup. For example, a server Unknown yields E_RESULT.Unknown when eExcept is Unknown, but
    /// yields the disconnect popup and Failed when eExcept is All.
    /// </summary>
    public E_RESULT _IsSuccess(E_NETWORK_RESULT eExcept)
    {
        // The exception test runs before the switch, so an excepted result never reaches the
        // popups.
        if (eExcept == m_xmlRecv.result) {
            return E_RESULT.Unknown;
        }
        
        switch (m_xmlRecv.result) {
            case E_NETWORK_RESULT.Success:
                return E_RESULT.Success;
            // Duplication uses its own button handler, OnClickDuplicationOk, and its own text.
            // Version, Unknown and Failed all use OnClickDisconnectOk.
            case E_NETWORK_RESULT.Duplication:
                PFUIDataMgr.dlgPopupConnect.uiMessage.functionName = "OnClickDuplicationOk";
                PFUIDataMgr.dlgPopupConnect.uiLabelText.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_WEB_DUPLICATION");
                PFUIDataMgr.dlgPopupConnect.uiShow.show = true;
                break;
            // Version and Unknown share the same disconnect text; Failed differs only in showing
            // TEXT_BLOCK_USER.
            case E_NETWORK_RESULT.Version:
                PFUIDataMgr.dlgPopupConnect.uiMessage.functionName = "OnClickDisconnectOk";
                PFUIDataMgr.dlgPopupConnect.uiLabelText.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_WEB_DISCONNECT");
                PFUIDataMgr.dlgPopupConnect.uiShow.show = true;
                break;
            case E_NETWORK_RESULT.Unknown:
                PFUIDataMgr.dlgPopupConnect.uiMessage.functionName = "OnClickDisconnectOk";
                PFUIDataMgr.dlgPopupConnect.uiLabelText.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_WEB_DISCONNECT");
                PFUIDataMgr.dlgPopupConnect.uiShow.show = true;
                break;
            // DB is the only result that yields Request, and it shows no popup.
            case E_NETWORK_RESULT.DB:
                return E_RESULT.Request;
            case E_NETWORK_RESULT.Failed:
                PFUIDataMgr.dlgPopupConnect.uiMessage.functionName = "OnClickDisconnectOk";
                PFUIDataMgr.dlgPopupConnect.uiLabelText.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_BLOCK_USER");
                PFUIDataMgr.dlgPopupConnect.uiShow.show = true;
                break;
			// DB_Duplication uses the social message popup with the Sorry type and empty text
			// instead of the connect popup.
			case E_NETWORK_RESULT.DB_Duplication:
                PFUIDataMgr.dlgPopupSocialMsgOK.popType = (int)PFDlgPopupSocialShopMsgOK.E_POPUP_SOCIALMSGOK.Sorry;
                PFUIDataMgr.dlgPopupSocialMsgOK.SetText(string.Empty);
                PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;
				break;
        }
        // Every shown error falls through to Failed, as does any result not listed (such as
        // CreateAccountCBT or a payment code), which gets no popup.
        return E_RESULT.Failed;
    }

    /// <summary>
    /// Shared transport-failure step. The message argument is not used; only
    /// PFWebMgr.Inst.m_IsFailed is set.
    /// </summary>
    private void _Failed(string str)
    {
        PFWebMgr.Inst.m_IsFailed = true;
    }
}
