/*
 * Builds and queues the game's server updates for the current character. Each request method first
 * checks that PFWebMgr exists and is enabled. It then packs its values with the character index
 * into a WWWForm, AES-encrypts that form's encoded text with the account key, and posts the result
 * as field "v" beside the plain account id. A SIXWebPeer carries the endpoint URL and a callback
 * pair from PFWebMgr.Inst.m_recv (PFTimeManager for GetTime) and is handed to PFWebMgr through Add
 * or AddASync. PushMessage schedules a device notification instead, GetImage returns a cached or
 * reserved material, and UploadImage posts raw image bytes.
 */
using UnityEngine;
using System;
using System.Text;

/// <summary>
/// Holds only static methods and no fields, so calls share no state here beyond the PFMgr and
/// PFWebMgr singletons they read.
/// </summary>
public class PFWebSendChar
{
	/// <summary>
	/// Reports balances together with the amounts just added. The caller's time is converted to UTC
	/// before formatting, so a local 09:00 at UTC+9 is sent as "00:00:00" on the same or previous
	/// day.
	/// </summary>
	public static void Login( DateTime dateTime, int nMoney, int nActionPoint, int nIncMoney, int nIncAction )
	{
		// Without a live, enabled web manager the update is dropped silently; nothing is queued or
		// retried by this method.
		if ( ! PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) return;

		SIXWebPeer _peer = SIXWebPeer.Create();
		WWWForm _form = new WWWForm();
		_form.AddField( "charidx"	, PFMgr.Inst.m_Account.strIndex );
		_form.AddField( "datetime"	, dateTime.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss") );
		_form.AddField( "money"		, nMoney );
		_form.AddField( "action"	, nActionPoint );
		_form.AddField( "incmoney"	, nIncMoney );
		_form.AddField( "incaction"	, nIncAction );

		// _form.data holds the URL-encoded bytes of every field added above, so it must be read
		// only after the last AddField. Those bytes are turned into text with Encoding.Default and
		// encrypted with the account's strKey.
		string strSend = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(_form.data), PFMgr.Inst.m_Account.strKey );
		// The peer's own form is what is actually posted. Only the id travels in the clear, while
		// the character values are inside "v".
		_peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID );
		_peer.GetWForm().AddField("v", strSend );
		_peer.url = PFWebMgr.strDomain + "/pizzaholic/charupdate";
		_peer.SetCallback( PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed );

		// The peer is fully built before it is queued. Setting _form to null afterwards only drops
		// this local reference.
		PFWebMgr.Inst.Add(_peer);
		_form = null;
	}
	/// <summary>
	/// The decrement and increment are optional and default to 0, so ActionPoint(10) sends
	/// point=10, decpoint=0, incpoint=0.
	/// </summary>
	public static void ActionPoint( int nActionPoint, int nDecPoint = 0, int nIncPoint = 0 )
	{
		if ( ! PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) return;

		SIXWebPeer _peer = SIXWebPeer.Create();
		WWWForm _form = new WWWForm();
		_form.AddField( "charidx"	, PFMgr.Inst.m_Account.strIndex );
		_form.AddField( "point"		, nActionPoint );
		_form.AddField( "decpoint"	, nDecPoint );
		_form.AddField( "incpoint"	, nIncPoint );

		string strSend = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(_form.data), PFMgr.Inst.m_Account.strKey );
		_peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID );
		_peer.GetWForm().AddField("v", strSend );
		_peer.url = PFWebMgr.strDomain + "/pizzaholic/actionpoint";
		_peer.SetCallback( PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed );

		PFWebMgr.Inst.Add(_peer);
		_form = null;
	}

	/// <summary>
	/// Sends the new social point total and the amount it rose by, following the same
	/// encrypt-and-queue steps as the other updates.
	/// </summary>
	public static void SocialPoint( int nSocialPoint, int nIncSocial )
	{
		if ( ! PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) 
			return;

		SIXWebPeer _peer = SIXWebPeer.Create();
		WWWForm _form = new WWWForm ();
		_form.AddField ("charidx", PFMgr.Inst.m_Account.strIndex);
		_form.AddField ("socialpoint", nSocialPoint);
		_form.AddField ("incsocial", nIncSocial);

		string strSend = SIXCrypt.AES_encrypt (System.Text.Encoding.Default.GetString (_form.data), PFMgr.Inst.m_Account.strKey);

		_peer.GetWForm ().AddField ("id", PFMgr.Inst.m_Account.strID);
		_peer.GetWForm ().AddField ("v", strSend);
		_peer.url = PFWebMgr.strDomain + "/pizzaholic/socialpointupdate";
		_peer.SetCallback (PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed);

		PFWebMgr.Inst.Add (_peer);
		_form = null;
	}
	public static void ActionPointCash( int nActionPoint, int nCash, int nDecCash, int nIncPoint )
	{
		if ( ! PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) return;

		SIXWebPeer _peer = SIXWebPeer.Create();
		WWWForm _form = new WWWForm();
		_form.AddField( "charidx"	, PFMgr.Inst.m_Account.strIndex );
		_form.AddField( "point"		, nActionPoint );
		_form.AddField( "cash"		, nCash );
		// During the tutorial the spent cash is reported as 0. A call with nDecCash 5 while
		// m_Tutorial.play is true sends deccash=0, but point, cash and incpoint pass unchanged.
		_form.AddField( "deccash"	, PFMgr.Inst.m_Tutorial.play ? 0 : nDecCash );
		_form.AddField( "incpoint"	, nIncPoint );

		string strSend = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(_form.data), PFMgr.Inst.m_Account.strKey );
		_peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID );
		_peer.GetWForm().AddField("v", strSend );
		_peer.url = PFWebMgr.strDomain + "/pizzaholic/actionpointcash";
		_peer.SetCallback( PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed );

		PFWebMgr.Inst.Add(_peer);
		_form = null;
	}
	public static void LevelUp( int nExp, int nActionPoint, int nIncAction )
	{
		if ( ! PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) return;

		SIXWebPeer _peer = SIXWebPeer.Create();
		WWWForm _form = new WWWForm();
		// The callback is set before the fields here rather than last. This gives the same
		// request, because the peer is only passed to PFWebMgr at the end.
		_peer.SetCallback( PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed );
		
		_form.AddField( "charidx"	, PFMgr.Inst.m_Account.strIndex );
		_form.AddField( "exp"		, nExp );
		_form.AddField( "action"	, nActionPoint );
		_form.AddField( "incaction"	, nIncAction );
		
		string strSend = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(_form.data), PFMgr.Inst.m_Account.strKey );
		_peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID );
		_peer.GetWForm().AddField("v", strSend );
		_peer.url = PFWebMgr.strDomain + "/pizzaholic/levelup";

		PFWebMgr.Inst.Add( _peer );
		_form = null;
	}
	/// <summary>
	/// Both decrements default to 0. Under the tutorial they are forced to 0 as well, while the
	/// totals and increments are sent as given.
	/// </summary>
	public static void UpdateMoney( int nMoney, int nCash, int nIncMoney, int nIncCash, int nDecMoney = 0, int nDecCash = 0 )
	{
		if ( ! PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) return;

		SIXWebPeer _peer = SIXWebPeer.Create();
		WWWForm _form = new WWWForm();
		_form.AddField( "charidx"	, PFMgr.Inst.m_Account.strIndex );
		_form.AddField( "money"		, nMoney );
		_form.AddField( "cash"		, nCash );
		_form.AddField( "incmoney"	, nIncMoney );
		_form.AddField( "inccash"	, nIncCash );
		// For example, UpdateMoney(100, 20, 0, 0, 30, 5) during the tutorial sends money=100,
		// cash=20, decmoney=0, deccash=0.
		_form.AddField( "decmoney"	, PFMgr.Inst.m_Tutorial.play ? 0 : nDecMoney );
		_form.AddField( "deccash"	, PFMgr.Inst.m_Tutorial.play ? 0 : nDecCash  );

		string strSend = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(_form.data), PFMgr.Inst.m_Account.strKey );
		_peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID );
		_peer.GetWForm().AddField("v", strSend );
		_peer.url = PFWebMgr.strDomain + "/pizzaholic/moneyupdate";
		_peer.SetCallback(PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed );

		PFWebMgr.Inst.Add(_peer);
		_form = null;
	}

	
	/// <summary>
	/// Sends only the new mastery value, with no increment field, to the mastery endpoint.
	/// </summary>
	public static void UpdateCookMastery(int nMastery)
	{
		if ( ! PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) return;
		
		SIXWebPeer _peer = SIXWebPeer.Create();
		WWWForm _form = new WWWForm();
		_form.AddField( "charidx"	, PFMgr.Inst.m_Account.strIndex );
		_form.AddField( "mastery"		, nMastery );
		
		string strSend = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(_form.data), PFMgr.Inst.m_Account.strKey );
		_peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID );
		_peer.GetWForm().AddField("v", strSend );
		_peer.url = PFWebMgr.strDomain + "/pizzaholic/masteryupdate";
		_peer.SetCallback(PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed );
		
		PFWebMgr.Inst.Add(_peer);
		_form = null;
	}

	/// <summary>
	/// Schedules a device push notification through SIXPluginA rather than calling the server, so
	/// it has no web-manager guard.
	/// </summary>
	public static void PushMessage( int nType, int nIndex, string strFriendIndex, string strMessage, DateTime dateTime, string strKey, int nNotifyID )
	{
		// The method stops only when the message has real text and the player's push option for
		// nType is 0. nType indexes m_nPushMsg, so it must lie within that array.
		if ( strMessage != null && strMessage != "" && strMessage != "null" && PFMgr.Inst.m_Option.m_nPushMsg[nType] == 0 ) return;

		string strMsg = string.Empty;
		// For the Chinese language setting, backslashes are removed outright. Otherwise each one
		// becomes a space, so "a\b" turns into "ab" or "a b".
		if ( "Chinese" == PFXmlMgr.GetLanguage() )
		{
			strMsg = strMessage.Replace("\\", string.Empty);
		}
		else
		{
			strMsg = strMessage.Replace('\\', ' ');
		}

        // The method shifts the time by how far the device clock is from PFTimeManager's current
        // time. If DateTime.Now is 30 seconds ahead of dateTimeNow, the notification time moves 30
        // seconds later.
        dateTime = dateTime.AddSeconds(System.DateTime.Now.Subtract(PFTimeManager.Inst.dateTimeNow).TotalSeconds);   // Server Time

        // The time string is formatted without a UTC conversion, unlike the timestamps the server
        // requests send.
        SIXPluginA.SendPushMessage( nType, nIndex, nNotifyID, strMsg, dateTime.ToString("yyyy-MM-dd HH:mm:ss") );
	}

	/// <summary>
	/// The nickname is sent as plain form text inside the encrypted payload. A successful reply
	/// goes to UpdateNickNameSuccess instead of the shared Success handler.
	/// </summary>
	public static void UpdateNickName( string strNickName )
	{
		if ( ! PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) return;

		SIXWebPeer _peer = SIXWebPeer.Create();
		WWWForm _form = new WWWForm();
		_form.AddField( "charidx"	, PFMgr.Inst.m_Account.strIndex );
		_form.AddField( "nickname"	, strNickName );

		string strSend = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(_form.data), PFMgr.Inst.m_Account.strKey );
		_peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID );
		_peer.GetWForm().AddField("v", strSend );
		_peer.url = PFWebMgr.strDomain + "/pizzaholic/nickupdate";
		_peer.SetCallback( PFWebMgr.Inst.m_recv.UpdateNickNameSuccess, PFWebMgr.Inst.m_recv.Failed );

		PFWebMgr.Inst.AddASync(_peer);
		_form = null;
	}

	/// <summary>
	/// Returns a material for a texture index. A cached one is returned at once; otherwise a
	/// reserved material is created and a download is requested.
	/// </summary>
	public static Material GetImage( string strIndex )
	{
		Material mat = null;

		if ( ( mat = PFMgr.Inst.m_Texture.Find ( strIndex ) ) != null ) return mat;

		// The reserved material is returned even when no download can be queued, so callers always
		// get the value of AddReserve on a cache miss.
		mat = PFMgr.Inst.m_Texture.AddReserve( strIndex ); 

		// Only the manager's existence is checked here, not its enabled flag, unlike the server
		// updates.
		if ( ! PFWebMgr.IsValid() ) return mat;

		PFWebMgr.Inst.AddImage( strIndex );

		return mat;
	}

	/// <summary>
	/// The timestamp comes from PFTimeManager.Inst.dateTimeNow converted to UTC, not from the
	/// caller, so it follows that manager's notion of now.
	/// </summary>
	public static void SendAttend( int nAttend )
	{
		if ( ! PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) return;

		SIXWebPeer _peer = SIXWebPeer.Create();
		WWWForm _form = new WWWForm();
		_form.AddField( "charidx"		, PFMgr.Inst.m_Account.strIndex );
		_form.AddField( "attendamount"	, nAttend );
        _form.AddField("datetime", PFTimeManager.Inst.dateTimeNow.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss"));	// datetime

		string strSend = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(_form.data), PFMgr.Inst.m_Account.strKey );
		_peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID );
		_peer.GetWForm().AddField("v", strSend );
		_peer.url = PFWebMgr.strDomain + "/pizzaholic/attendupdate";
		_peer.SetCallback( PFWebMgr.Inst.m_recv.SendAttendSuccess, PFWebMgr.Inst.m_recv.Failed );

		PFWebMgr.Inst.Add(_peer);
		_form = null;
	}

	/// <summary>
	/// Links the character to the given fbid value using the standard encrypted update.
	/// </summary>
	public static void UpdateFacebookID( string strFBIndex )
	{
		if ( ! PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) return;
		
		SIXWebPeer _peer = SIXWebPeer.Create();
		WWWForm _form = new WWWForm();
		_form.AddField( "charidx"	, PFMgr.Inst.m_Account.strIndex );
		_form.AddField( "fbid"	, strFBIndex );
		
		string strSend = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(_form.data), PFMgr.Inst.m_Account.strKey );
		_peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID );
		_peer.GetWForm().AddField("v", strSend );
		_peer.url = PFWebMgr.strDomain + "/pizzaholic/updatefbid";
		_peer.SetCallback( PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed );
		
		PFWebMgr.Inst.Add(_peer);
		_form = null;
	}

	/// <summary>
	/// Reports the cash total and the reward added for a review. The reply is handled by
	/// ReviewSuccess.
	/// </summary>
	public static void UpdateReview( int nCash, int nIncCash )
	{
		if ( ! PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) return;
		
		SIXWebPeer _peer = SIXWebPeer.Create();
		WWWForm _form = new WWWForm();
		_form.AddField( "charidx" , PFMgr.Inst.m_Account.strIndex );
		_form.AddField( "cash" , nCash );
		_form.AddField( "inccash" , nIncCash );
		
		string strSend = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(_form.data), PFMgr.Inst.m_Account.strKey );
		_peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID );
		_peer.GetWForm().AddField("v", strSend );
		_peer.url = PFWebMgr.strDomain + "/pizzaholic/updatereview";
		_peer.SetCallback( PFWebMgr.Inst.m_recv.ReviewSuccess, PFWebMgr.Inst.m_recv.Failed );
		
		PFWebMgr.Inst.Add(_peer);
		_form = null;
	}

	/// <summary>
	/// Sends only the character index. The reply goes to PFTimeManager.Inst.UTCSuccess instead of
	/// the shared receiver, so the time manager handles the result.
	/// </summary>
	public static void GetTime()
	{
		if ( ! PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) return;
		
		SIXWebPeer _peer = SIXWebPeer.Create();
		WWWForm _form = new WWWForm();
		_form.AddField( "charidx", PFMgr.Inst.m_Account.strIndex );
		
		string strSend = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(_form.data), PFMgr.Inst.m_Account.strKey );
		_peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID );
		_peer.GetWForm().AddField("v", strSend );
		_peer.url = PFWebMgr.strDomain + "/pizzaholic/gettime";
		_peer.SetCallback( PFTimeManager.Inst.UTCSuccess, PFWebMgr.Inst.m_recv.Failed );
		
		PFWebMgr.Inst.AddASync(_peer);
		_form = null;
	}


	// 음식판매량
	public static void FoodSaleMoney (int nMoney, int nIncMoney)
	{
		// FoodSaleMoney, MiniGameMoney and SeatGuideMoney send the same money and incmoney fields.
		// Only the endpoint differs, so calling the wrong one records the amount under another
		// category.
		if ( ! PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) return;

		SIXWebPeer _peer = SIXWebPeer.Create();
		WWWForm _form = new WWWForm();
		_form.AddField( "charidx"	, PFMgr.Inst.m_Account.strIndex );
        _form.AddField("money", nMoney);
        _form.AddField("incmoney", nIncMoney);

		string strSend = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(_form.data), PFMgr.Inst.m_Account.strKey );
		_peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID );
		_peer.GetWForm().AddField("v", strSend );
		_peer.url = PFWebMgr.strDomain + "/pizzaholic/foodsalesvolume";
		_peer.SetCallback( PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed );

		PFWebMgr.Inst.Add(_peer);
		_form = null;
	}

	// 게임판매량
	public static void MiniGameMoney(int nMoney, int nIncMoney)
	{
		if ( ! PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) return;
		
		SIXWebPeer _peer = SIXWebPeer.Create();
		WWWForm _form = new WWWForm();
		_form.AddField( "charidx"	, PFMgr.Inst.m_Account.strIndex );
		_form.AddField( "money"		, nMoney );
		_form.AddField( "incmoney"	, nIncMoney );

		string strSend = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(_form.data), PFMgr.Inst.m_Account.strKey );
		_peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID );
		_peer.GetWForm().AddField("v", strSend );
		// The mini-game amounts go to a separate endpoint from the food sales figures.
		_peer.url = PFWebMgr.strDomain + "/pizzaholic/gamesalesvolume";
		_peer.SetCallback( PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed );

		PFWebMgr.Inst.Add(_peer);
		_form = null;
	}

	// 좌석안내판매량
	public static void SeatGuideMoney(int nMoney, int nIncMoney)
	{
		if ( ! PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) return;
		
		SIXWebPeer _peer = SIXWebPeer.Create();
		WWWForm _form = new WWWForm();
		_form.AddField( "charidx"	, PFMgr.Inst.m_Account.strIndex );
		_form.AddField( "money"		, nMoney );
		_form.AddField( "incmoney"	, nIncMoney);
		
		string strSend = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(_form.data), PFMgr.Inst.m_Account.strKey );
		_peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID );
		_peer.GetWForm().AddField("v", strSend );
		// The seat-guide amounts go to their own endpoint as well.
		_peer.url = PFWebMgr.strDomain + "/pizzaholic/sitesalesvolume";
		_peer.SetCallback( PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed );

		PFWebMgr.Inst.Add(_peer);
		_form = null;
	}

	/// <summary>
	/// Uploads a profile picture as raw bytes. It uses no inner form, no encryption and no id
	/// field, and posts to strProfileUpload instead of strDomain.
	/// </summary>
	public static void UploadImage( byte[] szData )
	{
		if ( ! PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) return;

		// The wait dialog is shown before the request is queued, and this method never hides it.
		PFUIDataMgr.dlgWaitState.gameObject.SetActive(true);

		SIXWebPeer _peer = SIXWebPeer.Create();
		// The current frame count is added as its own field, with a new value on each call.
		_peer.GetWForm().AddField("frameCount" , Time.frameCount.ToString());
		// The file name is the character index plus ".jpg", so character "123" uploads "123.jpg"
		// as image/jpg.
		_peer.GetWForm().AddBinaryData( "imgs", szData, PFMgr.Inst.m_Account.strIndex + ".jpg", "image/jpg" );
		_peer.url = PFWebMgr.strProfileUpload ;
		_peer.SetCallback (PFWebMgr.Inst.m_recv.UploadImageSuccess, PFWebMgr.Inst.m_recv.UploadImageFailed);

		PFWebMgr.Inst.AddASync(_peer);
	}


	// Attend
	public static void Attend()
	{
		if ( ! PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) return;
		
		SIXWebPeer _peer = SIXWebPeer.Create();
		WWWForm _form = new WWWForm();
		_form.AddField( "charidx", PFMgr.Inst.m_Account.strIndex );
		
		string strSend = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(_form.data), PFMgr.Inst.m_Account.strKey );
		_peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID );
		_peer.GetWForm().AddField("v", strSend );
		_peer.url = PFWebMgr.strDomain + "/pizzaholic/attend";
		_peer.SetCallback( PFWebMgr.Inst.m_recv.AttendSuccess, PFWebMgr.Inst.m_recv.Failed );
		
		PFWebMgr.Inst.AddASync(_peer);
		_form = null;
	}

	// Share
	public static void Share()
	{
		if ( ! PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) return;
		
		SIXWebPeer _peer = SIXWebPeer.Create();
		WWWForm _form = new WWWForm();
		_form.AddField( "charidx", PFMgr.Inst.m_Account.strIndex );

		string strSend = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(_form.data), PFMgr.Inst.m_Account.strKey );
		_peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID );
		_peer.GetWForm().AddField("v", strSend );
		_peer.url = PFWebMgr.strCommDomain + "/pizzaholic/share";
		_peer.SetCallback( PFWebMgr.Inst.m_recv.ShareSuccess, PFWebMgr.Inst.m_recv.Failed );
		
		PFWebMgr.Inst.AddASync(_peer);
		_form = null;
	}

	// Push Event
	public static void PushEvent()
	{
		if ( ! PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) return;
		
		// PushEvent also returns when the character index is null or empty, a check the other
		// requests do not make.
		if ( string.IsNullOrEmpty( PFMgr.Inst.m_Account.strIndex ) ) return;

		SIXWebPeer _peer = SIXWebPeer.Create();
		WWWForm _form = new WWWForm();
		_form.AddField( "charidx", PFMgr.Inst.m_Account.strIndex );
		
		string strSend = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(_form.data), PFMgr.Inst.m_Account.strKey );
		_peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID );
		_peer.GetWForm().AddField("v", strSend );
		_peer.url = PFWebMgr.strCommDomain + "/pizzaholic/pushevent";
		_peer.SetCallback( PFWebMgr.Inst.m_recv.PushEventSuccess, PFWebMgr.Inst.m_recv.Failed );
		
		PFWebMgr.Inst.AddASync(_peer);
		_form = null;
	}
}
