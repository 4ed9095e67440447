/*
 * Routes the game's login, logout, payment, exit and sharing calls to one of several platform
 * SDKs, choosing the branch from PFConfig.m_eLogin on every call. A single MonoBehaviour, reached
 * through Inst, holds the logged-in id and session id plus the pending item, money and cash
 * amounts of a purchase. Pay records those amounts and opens the SDK payment. The static
 * UCInAppPurchase and PPSInAppPurchase later read them back through Inst to build an encrypted
 * server request. LogoutGame tears down web, texture and UI state before returning to the login
 * scene.
 */
using UnityEngine;
using System.Text;

public class ChinaSDKManager : MonoBehaviour
{
    /// <summary>
    /// Start sets this to true for every login mode except Normal, after it has initialised
    /// UMSocialSdk.
    /// </summary>
    public static bool EMABLE_WECHAT = false;

    public static ChinaSDKManager g_Instance = null;
    /// <summary>
    /// Reuses a component already in the scene if one exists, otherwise creates a GameObject named
    /// "[ChinaSDKManager]" carrying this component. Only this getter assigns g_Instance, so reading
    /// Inst can create the object while IsValid never does.
    /// </summary>
    public static ChinaSDKManager Inst
    {
        get
        {
            if (null == g_Instance)
            {
                var comp = FindObjectOfType(typeof(ChinaSDKManager)) as ChinaSDKManager;
                if (null == (g_Instance = comp))
                {
                    GameObject go = new GameObject("[ChinaSDKManager]");
                    g_Instance = (ChinaSDKManager)go.AddComponent(typeof(ChinaSDKManager));
                    g_Instance.enabled = true;
                }
            }

            return g_Instance;
        }
    }

    /// <summary>
    /// Callback components added to this GameObject. Awake adds the UC or PPS one, Init adds
    /// whichever is still missing, and only Init adds the DownJoy one.
    /// </summary>
    UCCallbackMessage m_uc;
    PPSCallbackMessage m_pps;
    DownJoyCallbackMessage m_downjoy;

    string m_strID = string.Empty;
    string m_strSID = string.Empty;
    /// <summary>
    /// Purchase values live in SIXValueCrypt holders that the properties below create lazily with
    /// 0, so code should reach them through itemID, incMoney and incCash rather than the fields.
    /// </summary>
    SIXValueCrypt m_vcItemID;
    SIXValueCrypt m_vcIncMoney;
    SIXValueCrypt m_vcIncCash;
    /// <summary>
    /// m_IsPay is set by Pay in the SDK branches and m_IsReqPay when a server purchase request is
    /// queued; Login clears both.
    /// </summary>
    bool m_IsPay = false;
    bool m_IsReqPay = false;

    PFXmlWebRecv m_xmlRecv = new PFXmlWebRecv();

    public static bool IsValid()
    {
        return null != g_Instance;
    }

    void Awake()
    {
        // Keeps the manager and its callback components alive across scene changes, such as
        // LogoutGame's switch to SceneLogin.
        DontDestroyOnLoad(this);

        switch (PFConfig.m_eLogin)
        {
            case E_LOGIN.UC:
                m_uc = gameObject.AddComponent<UCCallbackMessage>();
                break;

            case E_LOGIN.PPS:
                m_pps = gameObject.AddComponent<PPSCallbackMessage>();
                break;
        }
    }

    public string URL
    {
        get
        {
            switch (PFConfig.m_eLogin)
            {
                case E_LOGIN.Normal:
                    return "https://www.facebook.com/examplegamepage";

                case E_LOGIN.UC:
                    return "http://a.9game.cn/qpsdr/";

                case E_LOGIN.PPS:
                    return "http://m.g.pps.tv/news_detail/gameid-202453220.html?qq-pf-to=pcqq.group";
            }

            return string.Empty;
        }
    }

    public string id
    {
        get
        {
            // Normal reads the account's id, while UC and PPS return the id stored through the
            // setter. DownJoy and any other mode fall through to an empty string, even though the
            // setter stores a value in every mode.
            switch (PFConfig.m_eLogin)
            {
                case E_LOGIN.Normal:
                    return PFMgr.Inst.m_Account.strID;

                case E_LOGIN.UC:
                    return m_strID;

                case E_LOGIN.PPS:
                    return m_strID;
            }

            return string.Empty;
        }

        set
        {
            m_strID = value;
        }
    }

    public string sid
    {
        get
        {
            return m_strSID;
        }

        set
        {
            m_strSID = value;
        }
    }

    /// <summary>
    /// On first access, get or set creates the holder with 0, so the field is never read while
    /// null; incMoney and incCash below follow the same pattern.
    /// </summary>
    public int itemID
    {
        get
        {
            if (null == m_vcItemID)
                m_vcItemID = new SIXValueCrypt(0);

            return m_vcItemID.value;
        }
        set
        {
            if (null == m_vcItemID)
                m_vcItemID = new SIXValueCrypt(0);

            m_vcItemID.value = value;
        }
    }

    public int incMoney
    {
        get
        {
            if (null == m_vcIncMoney)
                m_vcIncMoney = new SIXValueCrypt(0);

            return m_vcIncMoney.value;
        }
        set
        {
            if (null == m_vcIncMoney)
                m_vcIncMoney = new SIXValueCrypt(0);

            m_vcIncMoney.value = value;
        }
    }

    public int incCash
    {
        get
        {
            if (null == m_vcIncCash)
                m_vcIncCash = new SIXValueCrypt(0);

            return m_vcIncCash.value;
        }
        set
        {
            if (null == m_vcIncCash)
                m_vcIncCash = new SIXValueCrypt(0);

            m_vcIncCash.value = value;
        }
    }

    /// <summary>
    /// Reports whether the current mode's callback component exists. DownJoy has no case here, so
    /// it reports false.
    /// </summary>
    public bool init
    {
        get
        {
            switch (PFConfig.m_eLogin)
            {
                case E_LOGIN.Normal:
                    return true;

                case E_LOGIN.UC:
                    return null != m_uc;

                case E_LOGIN.PPS:
                    return null != m_pps;

                default:
                    break;
            }

            return false;
        }
    }

    public bool isPay
    {
        get
        {
            return m_IsPay;
        }
        set
        {
            m_IsPay = value;
        }
    }

    public bool isReqPay
    {
        get
        {
            return m_IsReqPay;
        }
        set
        {
            m_IsReqPay = value;
        }
    }


    // Use this for initialization
    void Start()
    {
        // For each mode other than Normal, enables sharing and initialises UMSocialSdk with that
        // mode's app id and secret. A mode without a case below passes empty strings.
        if (E_LOGIN.Normal != PFConfig.m_eLogin)
        {
            EMABLE_WECHAT = true;

            // 初始化微信
            string strAppID = string.Empty;
            string strSecret = string.Empty;
            switch (PFConfig.m_eLogin)
            {
                case E_LOGIN.UC:
                    strAppID = "YOUR_UC_WECHAT_APP_ID";
                    strSecret = "YOUR_UC_WECHAT_APP_SECRET";
                    break;

                case E_LOGIN.PPS:
                    strAppID = "YOUR_PPS_WECHAT_APP_ID";
                    strSecret = "YOUR_PPS_WECHAT_APP_SECRET";
                    break;
            }

            UMSocialSdk.Init(strAppID, strSecret);
        }
    }

    /// <summary>
    /// Ensures the callback component for the current mode exists, adding it only once, and turns
    /// on the login background logo in every listed mode. The DownJoy branch also initialises the
    /// billing plugin with "[ChinaSDKManager]", the same name Inst gives a GameObject it creates.
    /// </summary>
    public void Init()
    {
        switch (PFConfig.m_eLogin)
        {
            case E_LOGIN.Normal:
                PFUIDataMgr.dlgLoginBG.isLogo = true;
                break;

            case E_LOGIN.UC:
                if (null != m_uc)
                {
                    PFUIDataMgr.dlgLoginBG.isLogo = true;
                    break;
                }

                m_uc = gameObject.AddComponent<UCCallbackMessage>();
                PFUIDataMgr.dlgLoginBG.isLogo = true;
                break;

            case E_LOGIN.PPS:
                if (null != m_pps)
                {
                    PFUIDataMgr.dlgLoginBG.isLogo = true;
                    break;
                }

                m_pps = gameObject.AddComponent<PPSCallbackMessage>();
                PFUIDataMgr.dlgLoginBG.isLogo = true;
                break;
			case E_LOGIN.DownJoy:
                if (null != m_downjoy)
                {
                    PFUIDataMgr.dlgLoginBG.isLogo = true;
                    break;
                }

                m_downjoy = gameObject.AddComponent<DownJoyCallbackMessage>();
                PFUIDataMgr.dlgLoginBG.isLogo = true;
                DlBillingAndroid.Instance.InitDownjoy("[ChinaSDKManager]", DownJoyConfig.merchantId, DownJoyConfig.appId, DownJoyConfig.serverSeqNum, DownJoyConfig.appKey);
                break;
        }
    }

    public void Login()
    {
        // Both payment flags are cleared before every login, so a previous session's purchase
        // state does not carry over.
        m_IsReqPay = false;
        m_IsPay = false;

        switch (PFConfig.m_eLogin)
        {
            case E_LOGIN.Normal:
                PFUIDataMgr.dlgLogin.Login();
                break;

            case E_LOGIN.UC:
                UCGameSdk.login(false, string.Empty);
                break;

            case E_LOGIN.PPS:
                PPSGameSdk.login();
                break;

            case E_LOGIN.DownJoy:
                // The plugin receives the names of this object's result methods as strings rather
                // than delegates.
                DlBillingAndroid.Instance.doLogin("OnLoginSuccess", "OnLoginFail", "OnLoginSystemFail");
                break;
        }
    }

    public void InitUI()
    {
        switch (PFConfig.m_eLogin)
        {
            case E_LOGIN.Normal:
                break;

            case E_LOGIN.UC:
                UCGameSdk.showFloatButton(100, 20, true);
                break;

            case E_LOGIN.PPS:
                PPSGameSdk.initSliderBar();
                break;
        }
    }

    public void Logout()
    {
        // Normal and PPS clear game state here at once, and PPS also clears its logged-in flag. UC
        // and DownJoy only ask their SDK to log out.
        switch (PFConfig.m_eLogin)
        {
            case E_LOGIN.Normal:
                LogoutGame();
                break;

            case E_LOGIN.UC:
                UCGameSdk.logout();
                break;

            case E_LOGIN.PPS:
                LogoutGame();
                LogoutState();
                break;
			case E_LOGIN.DownJoy:
				DlBillingAndroid.Instance.doLogout("OnLogoutSuccess", "OnLoginFail", "OnLogoutSystemFail");
                break;
        }
    }

    /// <summary>
    /// Clears the mode's logged-in flag only if it is set. For UC and DownJoy it also hides the SDK
    /// floating button.
    /// </summary>
    public void LogoutState()
    {
        switch (PFConfig.m_eLogin)
        {
            case E_LOGIN.Normal:
                break;

            case E_LOGIN.UC:
                if (UCConfig.logined)
                {
                    UCConfig.logined = false;
                    UCGameSdk.showFloatButton(100, 20, false);
                }
                break;

            case E_LOGIN.PPS:
                if (PPSConfig.logined)
                {
                    PPSConfig.logined = false;
                }
                break;
			case E_LOGIN.DownJoy:
                if(DownJoyConfig.logined)
                {
                    DownJoyConfig.logined = false;
                    DlBillingAndroid.Instance.hideFloatingButtonForU3d();
                }
                break;
        }
    }

    /// <summary>
    /// Normal shows a quit dialog built from localized texts, while UC and PPS hand the exit to
    /// their SDKs.
    /// </summary>
    public void Exit()
    {
        switch (PFConfig.m_eLogin)
        {
            case E_LOGIN.Normal:
                SIXPluginA.MessageQuitBox(PFXmlMgr.Inst.m_xmlText.GetText("TEXT_QUIT"), PFXmlMgr.Inst.m_xmlText.GetText("TEXT_OK"), PFXmlMgr.Inst.m_xmlText.GetText("TEXT_CANCEL"));
                break;

            case E_LOGIN.UC:
                UCGameSdk.exitSDK();
                break;

            case E_LOGIN.PPS:
                PPSGameSdk.logout();
                break;
        }
    }

    /// <summary>
    /// Stores the item id in every mode. The SDK branches also store the money and cash increments
    /// and set m_IsPay, which the later server request reads back. The price goes through Cash2Unit
    /// with E_LANGUAGE.Chi, so it reaches the SDK unchanged.
    /// </summary>
    public void Pay(int nItemID, int nPrice, string strName, int nIncMoney, int nIncCash)
    {
        int nOferPrice = 0;
        string strNotice = "100";
        int nType = 0;
        string strExit = string.Empty;

        // Type is 0 when money is granted, otherwise 1 when cash is granted, otherwise 2. Money
        // wins when both are positive: money 10 with cash 50 gives type 0, and money 0 with cash
        // 50 gives type 1.
        if (0 < nIncMoney)
            nType = 0;
        else if (0 < nIncCash)
            nType = 1;
        else
            nType = 2;

        itemID = nItemID;

        switch (PFConfig.m_eLogin)
        {
            case E_LOGIN.Normal:
                GoogleIABEventListener.Inst.Buy(nItemID);
                break;

            case E_LOGIN.UC:
                {
                    incMoney = nIncMoney;
                    incCash = nIncCash;
                    m_IsPay = true;

                    // The UC extra data is a JSON object with the account index, increments and
                    // type. It is AES-encrypted before being handed to the SDK along with the
                    // server callback URL.
                    strExit = "{" + string.Format("\"useridx\":\"{0}\", \"money\":{1}, \"cash\":{2}, \"type\":{3}", PFMgr.Inst.m_Account.strIndex, nIncMoney, nIncCash, nType) + "}";

                    UCGameSdk.pay(true, Cash2Unit(E_LANGUAGE.Chi, nPrice), nOferPrice, nItemID.ToString(), strName, strNotice, SIXCrypt.AES_encrypt(strExit, "YOUR_UC_PAY_AES_KEY"), PFWebMgr.strCommDomain + "/pizzaholic/ucinappcb");
                    break;
                }
            case E_LOGIN.PPS:
                {
                    incMoney = nIncMoney;
                    incCash = nIncCash;
                    m_IsPay = true;

                    // PPS and DownJoy use an underscore-joined string instead, so account index
                    // "123" with money 0 and cash 50 becomes "123_0_50_1".
                    strExit = PFMgr.Inst.m_Account.strIndex + "_" + nIncMoney.ToString() + "_" + nIncCash.ToString() + "_" + nType.ToString();
                    PPSGameSdk.pay((int)Cash2Unit(E_LANGUAGE.Chi, nPrice), nItemID.ToString(), PPSConfig.serverid, strExit);
                    break;
                }
            case E_LOGIN.DownJoy:
                {
                    incMoney = nIncMoney;
                    incCash = nIncCash;
                    m_IsPay = true;

                    strExit = PFMgr.Inst.m_Account.strIndex + "_" + nIncMoney.ToString() + "_" + nIncCash.ToString() + "_" + nType.ToString();
                    DlBillingAndroid.Instance.doPaymentDialogMin("OnPaySuccess", "OnPayFail", "OnPaySystemFail", ((int)Cash2Unit(E_LANGUAGE.Chi, nPrice)).ToString(), nItemID.ToString(), strExit);
                    break;
                }
        }
    }

    public void SNSShare(string strTitle, string strContent)
    {
        // Sets the friend and moment share content, both pointing at the mode's URL, before
        // opening the share panel.
        UMSocialSdk.SetShareFriendData(string.Empty, strContent, URL);
        UMSocialSdk.SetShareMomentData(strContent, strContent, URL);
        UMSocialSdk.OpenShare();
    }

    public void ShareFriend(string strTitle, string strContent)
    {
        UMSocialSdk.ShareFriend(strTitle, strContent, URL);
    }

    public void ShareMoment(string strTitle, string strContent)
    {
        UMSocialSdk.ShareMoment(strTitle, strContent, URL);
    }

    /// <summary>
    /// Chi returns the price unchanged. Any other language divides by 6 and multiplies by 0.99, so
    /// 600 becomes 99.
    /// </summary>
    public static float Cash2Unit(E_LANGUAGE eLan, int nPrice)
    {
        if (eLan == E_LANGUAGE.Chi)
            return nPrice;

        return (float)(nPrice / 6f * 0.99f);
    }

    public static string Cash2UnitStr(E_LANGUAGE eLan, int nPrice)
    {
        float fUnitPrice = Cash2Unit(eLan, nPrice);

        // Chi truncates to a whole number, and other languages format with two decimals, so 600
        // prints as "99.00".
        if (eLan == E_LANGUAGE.Chi)
            return ((int)fUnitPrice).ToString();

        return fUnitPrice.ToString("0.00");
    }

    /// <summary>
    /// Only PPS reports role creation, and game entry below, to its SDK with the configured server
    /// id; the other modes do nothing.
    /// </summary>
    public void CreateRole()
    {
        switch (PFConfig.m_eLogin)
        {
            case E_LOGIN.Normal:
                break;

            case E_LOGIN.UC:
                break;

            case E_LOGIN.PPS:
                PPSGameSdk.createRole(PPSConfig.serverid);
                break;
        }
    }

    public void EnterGame()
    {
        switch (PFConfig.m_eLogin)
        {
            case E_LOGIN.Normal:
                break;

            case E_LOGIN.UC:
                break;

            case E_LOGIN.PPS:
                PPSGameSdk.enterGame(PPSConfig.serverid);
                break;
        }
    }

    public void LoginGame()
    {
        // The web manager is enabled first. The purchase request methods below return early while
        // it is disabled. DownJoy only shows the wait dialog here and sends no auth request.
        PFWebMgr.Inst.enabled = true;

        switch (PFConfig.m_eLogin)
        {
            case E_LOGIN.Normal:
                PFUIDataMgr.dlgWaitState.gameObject.SetActive(true);
                PFWebSendAuth.TokenLogin();
                break;

            case E_LOGIN.UC:
                PFUIDataMgr.dlgWaitState.gameObject.SetActive(true);
                PFWebSendAuth.UCAuth(m_strSID);
                break;

            case E_LOGIN.PPS:
                PFUIDataMgr.dlgWaitState.gameObject.SetActive(true);
                PFWebSendAuth.PPSAuth(m_strID);
                break;
            case E_LOGIN.DownJoy:
                PFUIDataMgr.dlgWaitState.gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// The scene change comes last, after the web manager, friend cache, images and UI have been
    /// torn down.
    /// </summary>
    public void LogoutGame()
    {
        m_strID = string.Empty;

        PFMgr.Inst.m_Account.IsLogout = true;
        PFMgr.Inst.m_Account.strIndex = string.Empty;

        PFWebMgr.Inst.Destroy();
        PFUIDataMgr.dlgFriend.hashFBCach.Clear();
        PFMgr.Inst.m_TextureFB.DeleteAllImage();
        PFMgr.Inst.m_Texture.DeleteAllImage();
        PFUIDataMgr.Destroy();
        PFUIDataMgr.dlgMainUI.ResetMenu();

        PFMgr.Inst.ChangeView("SceneLogin", false);
    }

    /// <summary>
    /// Returns without doing anything when the web manager is missing or disabled. Otherwise it
    /// queues the purchase request, sets isReqPay and shows the wait dialog.
    /// </summary>
    public static void UCInAppPurchase(string orderId, int payWayId, float orderAmount, int nItemID)
    {
        if (!PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled) return;

        SIXWebPeer peer = SIXWebPeer.Create();
        WWWForm form = new WWWForm();
        form.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
        form.AddField("orderid", orderId);
        form.AddField("payway", payWayId);
        form.AddField("orderamount", orderAmount.ToString());
        // The cash and money fields carry the totals after the purchase, alongside the increments
        // themselves. For example, user cash 100 with incCash 50 sends 150.
        form.AddField("cash", PFMgr.Inst.m_User.cash + Inst.incCash);
        form.AddField("money", PFMgr.Inst.m_User.money + Inst.incMoney);
        form.AddField("inccash", Inst.incCash);
        form.AddField("incmoney", Inst.incMoney);
        form.AddField("itemid", nItemID);
        
        if (0 < Inst.incMoney)
            form.AddField("type", 0);
        else if (0 < Inst.incCash)
            form.AddField("type", 1);
        else
            form.AddField("type", 2);

        // The whole form body is encrypted with the account key and sent as the single field "v",
        // with only the account id in clear.
        string strValue = SIXCrypt.AES_encrypt(Encoding.Default.GetString(form.data), PFMgr.Inst.m_Account.strKey);

        peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        peer.GetWForm().AddField("v", strValue);
        peer.url = PFWebMgr.strCommDomain + "/pizzaholic/ucinapp";
        peer.SetCallback(PFWebMgr.Inst.m_recv.ChinaSDKInAppPurchaseSucceeded, PFWebMgr.Inst.m_recv.ChinaSDKInAppPurchaseFailed);

        Inst.isReqPay = true;

        PFUIDataMgr.dlgWaitState.gameObject.SetActive(true);

        PFWebMgr.Inst.Add(peer);

        form = null;
    }

    /// <summary>
    /// Builds the same request as UCInAppPurchase, but sends the SDK user data instead of the order
    /// id, pay way and amount, and posts to the ppsinapp endpoint.
    /// </summary>
    public static void PPSInAppPurchase(string strUserData, int nItemID)
    {
        if (!PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled) return;

        SIXWebPeer peer = SIXWebPeer.Create();
        WWWForm form = new WWWForm();
        form.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
        form.AddField("userdata", strUserData);
        form.AddField("cash", PFMgr.Inst.m_User.cash + Inst.incCash);
        form.AddField("money", PFMgr.Inst.m_User.money + Inst.incMoney);
        form.AddField("inccash", Inst.incCash);
        form.AddField("incmoney", Inst.incMoney);
        form.AddField("itemid", nItemID);
        
        if (0 < Inst.incMoney)
            form.AddField("type", 0);
        else if (0 < Inst.incCash)
            form.AddField("type", 1);
        else
            form.AddField("type", 2);

        string strValue = SIXCrypt.AES_encrypt(Encoding.Default.GetString(form.data), PFMgr.Inst.m_Account.strKey);

        peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        peer.GetWForm().AddField("v", strValue);
        peer.url = PFWebMgr.strCommDomain + "/pizzaholic/ppsinapp";
        peer.SetCallback(PFWebMgr.Inst.m_recv.ChinaSDKInAppPurchaseSucceeded, PFWebMgr.Inst.m_recv.ChinaSDKInAppPurchaseFailed);
        // Only this request sets delay 2 and requestcount 10 on the peer; the UC request does not
        // set them.
        peer.delay = 2;
        peer.requestcount = 10;

        Inst.isReqPay = true;

        PFUIDataMgr.dlgWaitState.gameObject.SetActive(true);

        PFWebMgr.Inst.Add(peer);

        form = null;
    }

    public void OnSNSCallback(string strCode)
    {
        // Only the result code "200" triggers the share report to the server.
        if ("200" == strCode)
            PFWebSendChar.Share();
    }
}
