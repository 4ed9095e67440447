/*
 * Builds and queues the game's account, login, token, patch, coupon and in-app purchase requests
 * to its web servers. Each static method returns at once unless PFWebMgr is valid and enabled.
 * Otherwise it fills a scratch WWWForm, decodes that form's url-encoded bytes with the platform
 * default encoding, AES-encrypts the text and posts the ciphertext as field "v" on a new
 * SIXWebPeer, often with some fields in clear beside it. The key is either the account's strKey or
 * a fixed literal. The peer then gets a URL from one of PFWebMgr's domain strings, a success and a
 * failure callback, and goes to PFWebMgr.Inst through Add or AddASync; calls that read
 * PFMgr.Inst.m_Account need its fields filled first.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.IO;

/// <summary>
/// Holds no fields, so the only state any request sees is what it reads from PFMgr.Inst.m_Account
/// at call time.
/// </summary>
public class PFWebSendAuth
{
	/// <summary>
	/// 계정 생성
	/// </summary>
	public static void CreateAccount( string strID, string strPassword)
	{
		// When the manager is missing or disabled nothing is queued and neither callback runs, so
		// the caller gets no signal that the request was dropped.
		if( !PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) 
			return;

		SIXWebPeer peer = SIXWebPeer.Create() ;
		// This form is never sent; it only serves to produce the url-encoded text that becomes the
		// encrypted "v" payload.
		WWWForm form = new WWWForm();
		form.AddField("id", strID );
		form.AddField("password", strPassword);

		// Uses the account's strKey, so that key must already be set even though no account exists
		// yet; with id "a" and password "b" the encrypted text is "id=a&password=b".
		string v = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(form.data), PFMgr.Inst.m_Account.strKey );
		peer.GetWForm().AddField("v", v) ;
		// A plain copy of the id is posted next to the ciphertext, outside the encryption.
		peer.GetWForm().AddField("id", strID) ;
		// Account creation, duplicate check and most login calls use strCommDomain, while
		// character, logout, decrypt and coupon calls use strDomain.
		peer.url = PFWebMgr.strCommDomain + "/pizzaholic/createaccount" ;
		// The reply goes to the receiver object held by PFWebMgr.Inst, which turns it into game
		// state.
		peer.SetCallback( PFWebMgr.Inst.m_recv.CreateAccountSuccess, PFWebMgr.Inst.m_recv.Failed);
		PFWebMgr.Inst.Add( peer );
	}

	/// <summary>
	/// ID 중복체크
	/// </summary>
	public static void CheckDupID( string strID)
	{
		if( !PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) 
			return;

		SIXWebPeer peer = SIXWebPeer.Create() ;
		WWWForm form = new WWWForm();
		form.AddField("id", strID );

		// Same encrypted layout as CreateAccount, but the payload carries only the id.
		string v = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(form.data), PFMgr.Inst.m_Account.strKey );
		peer.GetWForm().AddField("v", v) ;
		peer.GetWForm().AddField("id", strID) ;
		peer.url = PFWebMgr.strCommDomain + "/pizzaholic/iddupcheck" ;
		peer.SetCallback( PFWebMgr.Inst.m_recv.CheckDupIDSuccess, PFWebMgr.Inst.m_recv.Failed);
		PFWebMgr.Inst.Add( peer );
	}

	/// <summary>
	/// 캐릭터 생성
	/// </summary>
	public static void CreateChar()
	{
		if( !PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) 
			return;

		SIXWebPeer peer = SIXWebPeer.Create() ;
		WWWForm form = new WWWForm();
		// All three values come from the stored account, so the id and both indexes must be filled
		// before this call.
		form.AddField("id", PFMgr.Inst.m_Account.strID );
		form.AddField("accountidx", PFMgr.Inst.m_Account.strAccountIndex);
		form.AddField("charidx", PFMgr.Inst.m_Account.strIndex );

		string v = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(form.data), PFMgr.Inst.m_Account.strKey );
		peer.GetWForm().AddField("v", v) ;
		peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID) ;
		peer.url = PFWebMgr.strDomain + "/pizzaholic/createchar" ;
		peer.SetCallback( PFWebMgr.Inst.m_recv.CreateCharSuccess, PFWebMgr.Inst.m_recv.Failed);
		PFWebMgr.Inst.Add( peer );
	}

	/// <summary>
	/// 선택한 서버로 셀렉트한다.
	/// </summary>
	public static void SelectServer()
	{
		if( !PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) 
			return;

		SIXWebPeer peer = SIXWebPeer.Create() ;
		WWWForm form = new WWWForm();
		form.AddField("id", PFMgr.Inst.m_Account.strID );
		form.AddField("accountidx", PFMgr.Inst.m_Account.strAccountIndex);
		form.AddField("charidx", PFMgr.Inst.m_Account.strIndex );

		string v = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(form.data), PFMgr.Inst.m_Account.strKey );
		peer.GetWForm().AddField("v", v) ;
		peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID) ;
		// Identical payload to CreateChar; only the strMgrDomain host, the endpoint and the
		// success callback differ.
		peer.url = PFWebMgr.strMgrDomain + "/pizzaholic/selectsvr" ;
		peer.SetCallback( PFWebMgr.Inst.m_recv.SelectServerSuccess, PFWebMgr.Inst.m_recv.Failed);
		PFWebMgr.Inst.Add( peer );
	}

	/// <summary>
	/// 게임 로그인
	/// </summary>
	public static void Login(int nPlatform)
	{
		if( !PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) 
			return;

		// Writes "0" back into the account, so later requests such as Decrypt also send "0"
		// instead of an empty token.
		if(string.IsNullOrEmpty(PFMgr.Inst.m_Account.strDeviceToken))
			PFMgr.Inst.m_Account.strDeviceToken = "0";

		SIXWebPeer peer = SIXWebPeer.Create();
		WWWForm form = new WWWForm();
		string country = "null";
		// The "null" initial value is overwritten at once, so whatever GetCountry returns is sent.
		country = SIXPluginA.GetCountry();
		form.AddField("id", PFMgr.Inst.m_Account.strID );
		form.AddField("password", PFMgr.Inst.m_Account.strPassword );
		form.AddField("devicetoken", PFMgr.Inst.m_Account.strDeviceToken );
		// The int overload of AddField sends the platform number as its decimal text.
		form.AddField("platform", nPlatform );
		form.AddField("country", country);

		string v = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(form.data), PFMgr.Inst.m_Account.strKey );
		peer.GetWForm().AddField("v", v) ;
		peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID );
		peer.url = PFWebMgr.strCommDomain + "/pizzaholic/login" ;
		peer.SetCallback( PFWebMgr.Inst.m_recv.LoginSuccess, PFWebMgr.Inst.m_recv.Failed );
		PFWebMgr.Inst.Add( peer );
	}

	/// <summary>
	/// 게임 로그인
	/// </summary>
	public static void LoginChina(int nPlatform)
	{
		if( !PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) 
			return;

		if(string.IsNullOrEmpty(PFMgr.Inst.m_Account.strDeviceToken))
			PFMgr.Inst.m_Account.strDeviceToken = "0";

		SIXWebPeer peer = SIXWebPeer.Create();
		WWWForm form = new WWWForm();
		string country = "null";
		country = SIXPluginA.GetCountry();
		// Unlike Login, no password goes into the payload; the uclogin endpoint replies through
		// the same LoginSuccess handler.
		form.AddField("id", PFMgr.Inst.m_Account.strID );
		form.AddField("devicetoken", PFMgr.Inst.m_Account.strDeviceToken );
		form.AddField("platform", nPlatform );
		form.AddField("country", country);

		string v = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(form.data), PFMgr.Inst.m_Account.strKey );
		peer.GetWForm().AddField("v", v) ;
		peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID );
		peer.url = PFWebMgr.strCommDomain + "/pizzaholic/uclogin" ;
		peer.SetCallback( PFWebMgr.Inst.m_recv.LoginSuccess, PFWebMgr.Inst.m_recv.Failed );
		PFWebMgr.Inst.Add( peer );
	}

	/// <summary>
	/// 로그 아웃
	/// </summary>
	public static void Logout()
	{
		if( !PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) 
			return;

		SIXWebPeer peer = SIXWebPeer.Create();
		WWWForm form = new WWWForm();
		form.AddField("id", PFMgr.Inst.m_Account.strID );

		// Encrypts with the fixed key instead of the account's strKey, so this request does not
		// depend on the session key.
		string v = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(form.data), "REPLACE_WITH_32_CHAR_DEFAULT_KEY" );
		// Sends charidx in clear instead of the id field that most other requests add.
		peer.GetWForm().AddField("charidx", PFMgr.Inst.m_Account.strIndex );
		peer.GetWForm().AddField("v", v) ;
		peer.url = PFWebMgr.strDomain + "/pizzaholic/loginout" ;
		peer.SetCallback( PFWebMgr.Inst.m_recv.LogoutSuccess, PFWebMgr.Inst.m_recv.Failed);
		PFWebMgr.Inst.Add( peer );
	}

	/// <summary>
	/// 버전 체크
	/// </summary>
	public static void Version()
	{
		if( !PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) 
			return;

		SIXWebPeer peer = SIXWebPeer.Create();
		WWWForm form = new WWWForm();
		// A single space stands in as id because no account is needed to ask for the version.
		form.AddField("id", " " );

		string v = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(form.data), "REPLACE_WITH_32_CHAR_DEFAULT_KEY" );
		peer.GetWForm().AddField("v", v) ;
		peer.GetWForm().AddField("id", " ") ;
		peer.url = PFWebMgr.strCommDomain + "/pizzaholic/version" ;
		peer.SetCallback( PFWebMgr.Inst.m_recv.VersionSuccess, PFWebMgr.Inst.m_recv.Failed);
		// Queued with AddASync rather than Add, as are PushList, CheckPatch and CouponReward.
		PFWebMgr.Inst.AddASync( peer );
	}
	
	/// <summary>
	/// 푸쉬정보
	/// </summary>
	public static void PushList()
	{
		if( !PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) 
			return;

		SIXWebPeer peer = SIXWebPeer.Create();
		WWWForm form = new WWWForm();
		form.AddField("id", " " );

		// Body is the same as Version apart from the pushlist endpoint and its callback.
		string v = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(form.data), "REPLACE_WITH_32_CHAR_DEFAULT_KEY" );
		peer.GetWForm().AddField("v", v) ;
		peer.GetWForm().AddField("id", " ") ;
		peer.url = PFWebMgr.strCommDomain + "/pizzaholic/pushlist" ;
		peer.SetCallback( PFWebMgr.Inst.m_recv.PushListSuccess, PFWebMgr.Inst.m_recv.Failed);
		PFWebMgr.Inst.AddASync( peer );
	}

	/// <summary>
	/// 자동 로그인
	/// </summary>
	public static void TokenLogin()
	{
		if( !PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) 
			return;

		SIXWebPeer peer = SIXWebPeer.Create();
		WWWForm form = new WWWForm();
		form.AddField("id", PFMgr.Inst.m_Account.strID );

		// Fixed key here, so token login can run before any strKey is known.
		string v = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(form.data), "REPLACE_WITH_32_CHAR_DEFAULT_KEY" );
		peer.GetWForm().AddField("v", v) ;
		peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID) ;
		peer.url = PFWebMgr.strCommDomain + "/pizzaholic/token" ;
		peer.SetCallback( PFWebMgr.Inst.m_recv.TokenLoginSuccess, PFWebMgr.Inst.m_recv.Failed);
		PFWebMgr.Inst.Add( peer );
	}

	/// <summary>
	/// 자동 로그인
	/// </summary>
	public static void TokenLoginChina()
	{
		if( !PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) 
			return;

		SIXWebPeer peer = SIXWebPeer.Create();
		WWWForm form = new WWWForm();
		form.AddField("id", PFMgr.Inst.m_Account.strID );

		string v = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(form.data), "REPLACE_WITH_32_CHAR_DEFAULT_KEY" );
		peer.GetWForm().AddField("v", v) ;
		peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID) ;
		// Same request and endpoint as TokenLogin; only the success callback differs.
		peer.url = PFWebMgr.strCommDomain + "/pizzaholic/token" ;
		peer.SetCallback( PFWebMgr.Inst.m_recv.TokenLoginChinaSuccess, PFWebMgr.Inst.m_recv.Failed);
		PFWebMgr.Inst.Add( peer );
	}
	
	/// <summary>
	/// 자동 로그인
	/// </summary>
	public static void TokenLoginPPS()
	{
		if( !PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) 
			return;

		SIXWebPeer peer = SIXWebPeer.Create();
		WWWForm form = new WWWForm();
		form.AddField("id", PFMgr.Inst.m_Account.strID );

		// Identical to TokenLoginChina, including its success callback.
		string v = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(form.data), "REPLACE_WITH_32_CHAR_DEFAULT_KEY" );
		peer.GetWForm().AddField("v", v) ;
		peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID) ;
		peer.url = PFWebMgr.strCommDomain + "/pizzaholic/token" ;
		peer.SetCallback( PFWebMgr.Inst.m_recv.TokenLoginChinaSuccess, PFWebMgr.Inst.m_recv.Failed);
		PFWebMgr.Inst.Add( peer );
	}

	/// <summary>
	/// 자동 계정생성
	/// </summary>
	public static void TokenCreateAccount()
	{
		if( !PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) 
			return;

		SIXWebPeer peer = SIXWebPeer.Create();
		WWWForm form = new WWWForm();
		form.AddField("id", PFMgr.Inst.m_Account.strID );

		string v = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(form.data), "REPLACE_WITH_32_CHAR_DEFAULT_KEY" );
		peer.GetWForm().AddField("v", v) ;
		peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
		// Uses the same token endpoint as the login variants, so what the client does with the
		// reply depends only on the callback set below.
		peer.url = PFWebMgr.strCommDomain + "/pizzaholic/token";
		peer.SetCallback( PFWebMgr.Inst.m_recv.TokenCreateAccountSuccess, PFWebMgr.Inst.m_recv.Failed);
		PFWebMgr.Inst.Add( peer );
	}

	/// <summary>
	/// The sid argument is sent as the id field, both inside the encrypted payload and in clear.
	/// </summary>
	public static void UCAuth ( string sid )
	{
		if( !PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) 
			return;
		
		SIXWebPeer peer = SIXWebPeer.Create();
		WWWForm form = new WWWForm();
		form.AddField("id", sid );
		
		string v = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(form.data), "REPLACE_WITH_32_CHAR_DEFAULT_KEY" );
		peer.GetWForm().AddField("v", v) ;
		peer.GetWForm().AddField("id", sid) ;
		// UCAuthCBT, PPSAuth and PPSAuthCBT repeat this body with their own endpoint and success
		// callback.
		peer.url = PFWebMgr.strCommDomain + "/pizzaholic/ucauth" ;
		peer.SetCallback( PFWebMgr.Inst.m_recv.UCAuthSuccess, PFWebMgr.Inst.m_recv.Failed);
		PFWebMgr.Inst.Add( peer );
	}

	public static void UCAuthCBT ( string sid )
	{
		if( !PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) 
			return;
				
		SIXWebPeer peer = SIXWebPeer.Create();
		WWWForm form = new WWWForm();
		form.AddField("id", sid );
			
		string v = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(form.data), "REPLACE_WITH_32_CHAR_DEFAULT_KEY" );
		peer.GetWForm().AddField("v", v) ;
		peer.GetWForm().AddField("id", sid) ;
		peer.url = PFWebMgr.strCommDomain + "/pizzaholic/ucauthcbt" ;
		peer.SetCallback( PFWebMgr.Inst.m_recv.UCAuthCBTSuccess, PFWebMgr.Inst.m_recv.Failed);
		PFWebMgr.Inst.Add( peer );
	}

	public static void PPSAuth ( string sid )
	{
		if( !PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) 
			return;
		
		SIXWebPeer peer = SIXWebPeer.Create();
		WWWForm form = new WWWForm();
		form.AddField("id", sid );
		
		string v = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(form.data), "REPLACE_WITH_32_CHAR_DEFAULT_KEY" );
		peer.GetWForm().AddField("v", v) ;
		peer.GetWForm().AddField("id", sid) ;
		peer.url = PFWebMgr.strCommDomain + "/pizzaholic/ppsauth" ;
		peer.SetCallback( PFWebMgr.Inst.m_recv.PPSAuthSuccess, PFWebMgr.Inst.m_recv.Failed);
		PFWebMgr.Inst.Add( peer );
	}
	
	public static void PPSAuthCBT ( string sid )
	{
		if( !PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) 
			return;
				
		SIXWebPeer peer = SIXWebPeer.Create();
		WWWForm form = new WWWForm();
		form.AddField("id", sid );
			
		string v = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(form.data), "REPLACE_WITH_32_CHAR_DEFAULT_KEY" );
		peer.GetWForm().AddField("v", v) ;
		peer.GetWForm().AddField("id", sid) ;
		peer.url = PFWebMgr.strCommDomain + "/pizzaholic/ppsauthcbt" ;
		peer.SetCallback( PFWebMgr.Inst.m_recv.PPSAuthCBTSuccess, PFWebMgr.Inst.m_recv.Failed);
		PFWebMgr.Inst.Add( peer );
	}

	public static void ChinaCreateAccountCBT ( string sid, string strCode )
	{
		if( !PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) 
			return;
		
		SIXWebPeer peer = SIXWebPeer.Create();
		WWWForm form = new WWWForm();
		form.AddField("id", sid );
		// The code joins the sid inside the encrypted payload only; the clear fields carry just
		// the id.
		form.AddField("code", strCode);
		
		string v = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(form.data), "REPLACE_WITH_32_CHAR_DEFAULT_KEY" );
		peer.GetWForm().AddField("v", v) ;
		peer.GetWForm().AddField("id", sid) ;
		peer.url = PFWebMgr.strCommDomain + "/pizzaholic/uccreateaccountcbt" ;
		peer.SetCallback( PFWebMgr.Inst.m_recv.ChinaCreateAccountCBTSuccess, PFWebMgr.Inst.m_recv.Failed);
		// The wait dialog is shown before the request is queued, so it is visible while the
		// request is pending; this method does not hide it.
		PFUIDataMgr.dlgWaitState.gameObject.SetActive(true);
		PFWebMgr.Inst.Add( peer );			
	}

	/// <summary>
	/// 인앱 결제
	/// </summary>
	public static void InAppPurchase (	string packageName,
		string productId,
		string orderId)
	{
		if( !PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) 
			return;

		SIXWebPeer peer = SIXWebPeer.Create();
		WWWForm form = new WWWForm();
		// Payload order is charidx, orderid, packagename, productid, id, and the whole payload is
		// encrypted with the session key.
		form.AddField("charidx", PFMgr.Inst.m_Account.strIndex );
		form.AddField("orderid", orderId);
		form.AddField("packagename", packageName);
		form.AddField("productid", productId);
		form.AddField("id", PFMgr.Inst.m_Account.strID );

		string v = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(form.data), PFMgr.Inst.m_Account.strKey );
		peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID) ;
		peer.GetWForm().AddField("v", v) ;
		peer.url = PFWebMgr.strCommDomain + "/androidcharge";
		// Success goes to GoogleIABEventListener instead of the m_recv receiver, unlike the other
		// requests here.
		peer.SetCallback( GoogleIABEventListener.Inst.OnWebPurchaseSucceededEvent, PFWebMgr.Inst.m_recv.Failed);
		PFWebMgr.Inst.Add( peer );
	}

	/// <summary>
	/// 인앱 결제
	/// </summary>
	public static void InAppConsumePurchase (	string packageName,
		string productId,
		string orderId,
		string signature,
		string purchasedata,
		int nCash,
		int nMoney,
		int nIncMoney,
		int nIncCash)
	{
		if( !PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) 
			return;

		SIXWebPeer peer = SIXWebPeer.Create();
		WWWForm form = new WWWForm();
		form.AddField("charidx", PFMgr.Inst.m_Account.strIndex );
		form.AddField("orderid", orderId);
		form.AddField("packagename", packageName);
		form.AddField("productid", productId);
		form.AddField("signature", signature);
		form.AddField("purchasedata", purchasedata);
		form.AddField("id", PFMgr.Inst.m_Account.strID );
		// charidx is added a second time after id, so the encoded payload lists that field twice.
		form.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
		form.AddField("cash", nCash);
		form.AddField("money", nMoney);
		form.AddField("incmoney", nIncMoney);
		form.AddField("inccash", nIncCash);
		// Money is checked first, so nIncMoney 100 with nIncCash 50 sends type 0, nIncMoney 0 with
		// nIncCash 30 sends type 1, and both at zero or below send type 2.
		if ( 0 < nIncMoney )
		{
			form.AddField("type", 0);
		}
		else if ( 0 < nIncCash )
		{
			form.AddField("type", 1);
		}
		else
		{
			form.AddField("type", 2);
		}

		string v = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(form.data), PFMgr.Inst.m_Account.strKey );
		peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID) ;
		peer.GetWForm().AddField("v", v) ;
		peer.url = PFWebMgr.strCommDomain + "/androidchargedone";
		peer.SetCallback( PFWebMgr.Inst.m_recv.InAppConsumePurchaseSuccess, PFWebMgr.Inst.m_recv.Failed);
		// Only this request sets requestcount, to 1; every other peer keeps its default.
		peer.requestcount = 1;
		PFWebMgr.Inst.Add( peer );
	}

	/// <summary>
	/// 디크립션 모드로 들어간다
	/// </summary>
	public static void Decrypt()
	{
		if( !PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) 
			return;

		SIXWebPeer peer = SIXWebPeer.Create();
		WWWForm form = new WWWForm();
		form.AddField("id", PFMgr.Inst.m_Account.strID) ;
		form.AddField("password", PFMgr.Inst.m_Account.strPassword);
		form.AddField("devicetoken", PFMgr.Inst.m_Account.strDeviceToken);
		// Sends the stored password and device token; the token is "0" only if a Login call
		// already replaced an empty one.
		string v = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(form.data), PFMgr.Inst.m_Account.strKey );
		// The callback is set before the fields, which is fine because nothing reads the peer
		// until Add.
		peer.SetCallback( PFWebMgr.Inst.m_recv.LoginSuccess, PFWebMgr.Inst.m_recv.Failed);
		peer.GetWForm().AddField("charidx", PFMgr.Inst.m_Account.strIndex);
		peer.GetWForm().AddField("v", v) ;
		// The path has no pizzaholic prefix, and the reply reuses the LoginSuccess handler.
		peer.url = PFWebMgr.strDomain + "/decrypt";

		PFWebMgr.Inst.Add(peer);
	}

	// 웹 버젼 얻어오기
	public static void CheckPatch(string strToken)
	{
		if( !PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) 
			return;
		
		SIXWebPeer peer = SIXWebPeer.Create();
		WWWForm form = new WWWForm();
		// The token goes under the field name "unique", and no clear id is posted.
		form.AddField("unique", strToken );
		
		string v = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(form.data), "REPLACE_WITH_32_CHAR_DEFAULT_KEY" );
		peer.GetWForm().AddField("v", v) ;
		peer.url = PFWebMgr.strCommDomain + "/pizzaholic/chkpatch" ;
		// Has its own failure handler instead of the shared Failed callback.
		peer.SetCallback( PFWebMgr.Inst.m_recv.CheckPatchSuccess, PFWebMgr.Inst.m_recv.CheckPatchFailed );
		PFWebMgr.Inst.AddASync( peer );	
	}

	/// <summary>
	/// 쿠폰 입력
	/// </summary>
	public static void CouponReward(string strCode)
	{
		if( !PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) 
			return;
		
		SIXWebPeer peer = SIXWebPeer.Create();
		WWWForm form = new WWWForm();
		// The character index and coupon code travel only inside the encrypted payload; the id is
		// sent in clear.
		form.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
		form.AddField("coupon", strCode);
		
		string v = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(form.data), PFMgr.Inst.m_Account.strKey );
		peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID) ;
		peer.GetWForm().AddField("v", v) ;
		peer.url = PFWebMgr.strDomain + "/pizzaholic/couponreward" ;
		peer.SetCallback( PFWebMgr.Inst.m_recv.CouponRewardSuccess, PFWebMgr.Inst.m_recv.Failed);
		// Shows the same wait dialog as ChinaCreateAccountCBT before the request is queued.
		PFUIDataMgr.dlgWaitState.gameObject.SetActive(true);
		PFWebMgr.Inst.AddASync( peer );	
	}
};
