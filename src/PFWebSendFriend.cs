/*
 * Sends the friend and social requests from the client to the game server. Every method returns
 * early if the web manager is missing or disabled. Otherwise it builds a small form that starts
 * with the player's charidx, encrypts that form's encoded body with the account key, and wraps the
 * result in an outer form with the plain account id as "id" and the ciphertext as "v". It then
 * points a new SIXWebPeer at an endpoint under PFWebMgr.strDomain, attaches a result handler from
 * PFWebMgr.Inst.m_recv and queues the peer. Lookups queue with AddASync, and changes such as add,
 * delete, recovery and recommend queue with Add.
 */
using UnityEngine;
using System;
using System.Text;
using System.Security.Cryptography;

/// <summary>
/// All members are static and keep no state of their own; they read the logged-in account from
/// PFMgr.Inst.m_Account and hand every request to the PFWebMgr.Inst singleton, so both must be set
/// up before any call.
/// </summary>
public class PFWebSendFriend
{
    // 자사 친구 찾기
    static public void SearchNickName(string szNickName)
    {
        // When this guard fails the method simply returns, so neither the success handler nor
        // Failed is ever called and callers get no signal that nothing was sent.
        if (PFWebMgr.IsValid() == false || PFWebMgr.Inst.enabled == false) 
            return; 

        // A fresh peer is made per call, so two quick calls produce two independent requests
        // rather than one overwriting the other.
        SIXWebPeer webSemd = SIXWebPeer.Create();
        // This inner form is never sent itself; it only serves to produce the url-encoded text
        // that gets encrypted below.
        WWWForm webForm_value = new WWWForm();

        // Create Msg
        webForm_value.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
        // With only text fields, WWWForm.data is the url-encoded body, e.g. charidx 7 and nickname
        // "kim" give "charidx=7&nickname=kim", with the fields in the order they were added.
        webForm_value.AddField("nickname", szNickName);

        // WWWForm url-encodes its fields, so the bytes are ASCII text that Encoding.Default turns
        // back into the same string; that string is encrypted with the account's strKey, so the
        // server must hold the same key to read any field but "id".
        string valuesString  = SIXCrypt.AES_encrypt(Encoding.Default.GetString(webForm_value.data), PFMgr.Inst.m_Account.strKey);

        // The account id travels unencrypted beside the ciphertext, which is what lets the
        // receiver pick the right key before decrypting "v".
        webSemd.GetWForm().AddField( "id", PFMgr.Inst.m_Account.strID);
        // Everything specific to the request, including charidx, lives only inside this encrypted
        // value.
        webSemd.GetWForm().AddField( "v", valuesString );

        // The endpoint is the shared domain plus a fixed path, so changing PFWebMgr.strDomain
        // redirects every request in this file at once.
        webSemd.url                     = PFWebMgr.strDomain + "/pizzaholic/nicknamesearch"; 
        // The success handler is chosen per endpoint so the reply is parsed by the matching
        // receiver, while every request here shares the same Failed handler.
        webSemd.SetCallback(new SIXWebPeer.func(PFWebMgr.Inst.m_recv.SearchNickNameSuccess), new SIXWebPeer.func(PFWebMgr.Inst.m_recv.Failed));

        // Queued asynchronously; the reply arrives later through the callbacks set above, never as
        // a return value.
        PFWebMgr.Inst.AddASync( webSemd );

        // Dropping the reference has no effect on the request, because only the encrypted string
        // taken from this form was handed to the peer.
        webForm_value = null;
    }

    // 자사 친구 찾기
    static public void SearchIndex(string strIndex)
    {
        // Same guard as the other methods: a disabled manager means a silent no-op.
        if (PFWebMgr.IsValid() == false || PFWebMgr.Inst.enabled == false) 
            return; 

        SIXWebPeer webSemd = SIXWebPeer.Create();
        WWWForm webForm_value = new WWWForm();

        // Create Msg
        webForm_value.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
        // The looked-up player's index is sent as friendidx, the same field name the add, delete
        // and visit requests use for the other player.
        webForm_value.AddField("friendidx", strIndex);

        string valuesString  = SIXCrypt.AES_encrypt(Encoding.Default.GetString(webForm_value.data), PFMgr.Inst.m_Account.strKey);

        webSemd.GetWForm().AddField( "id", PFMgr.Inst.m_Account.strID);
        webSemd.GetWForm().AddField( "v", valuesString );

        webSemd.url                     = PFWebMgr.strDomain + "/pizzaholic/friendidxsearch"; 
        // Replies go to SearchIndexSuccess, so index lookups and nickname lookups are handled
        // separately on receipt.
        webSemd.SetCallback(new SIXWebPeer.func(PFWebMgr.Inst.m_recv.SearchIndexSuccess), new SIXWebPeer.func(PFWebMgr.Inst.m_recv.Failed));

        PFWebMgr.Inst.AddASync( webSemd );

        webForm_value = null;
    }

	// 자사 친구 찾기
	static public void SearchRecommend(int nExpMin, int nExpMax)
	{
		if (PFWebMgr.IsValid() == false || PFWebMgr.Inst.enabled == false) 
			return; 
		
		SIXWebPeer webSemd = SIXWebPeer.Create();
		WWWForm webForm_value = new WWWForm();
		
		// Create Msg
		webForm_value.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
		// AddField with an int sends its decimal text, so expmin 10 and expmax 20 become
		// "expmin=10&expmax=20" inside the encrypted body; the two bounds are sent exactly as
		// passed in.
		webForm_value.AddField("expmin", nExpMin);
		webForm_value.AddField("expmax", nExpMax);
		
		string valuesString  = SIXCrypt.AES_encrypt(Encoding.Default.GetString(webForm_value.data), PFMgr.Inst.m_Account.strKey);

		webSemd.GetWForm().AddField( "id", PFMgr.Inst.m_Account.strID);
		webSemd.GetWForm().AddField( "v", valuesString );
		
		// Uses the same envelope and key as the other searches; only the path and the reply
		// handler differ.
		webSemd.url = PFWebMgr.strDomain + "/pizzaholic/recommendsearch";
		webSemd.SetCallback(new SIXWebPeer.func(PFWebMgr.Inst.m_recv.SearchRecommendSuccess), new SIXWebPeer.func(PFWebMgr.Inst.m_recv.Failed));
		
		PFWebMgr.Inst.AddASync( webSemd );
		
		webForm_value = null;
	}
    
    static public void SearchFacebookID(string strIndex)
    {
        if (PFWebMgr.IsValid() == false || PFWebMgr.Inst.enabled == false) 
            return; 

        SIXWebPeer webSemd = SIXWebPeer.Create();
        WWWForm webForm_value = new WWWForm();

        // Create Msg
        webForm_value.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
        // The Facebook id is sent under fbid, and the search takes no other criteria besides the
        // caller's own charidx.
        webForm_value.AddField("fbid", strIndex);

        string valuesString  = SIXCrypt.AES_encrypt(Encoding.Default.GetString(webForm_value.data), PFMgr.Inst.m_Account.strKey);

        webSemd.GetWForm().AddField( "id", PFMgr.Inst.m_Account.strID);
        webSemd.GetWForm().AddField( "v", valuesString );

        webSemd.url                     = PFWebMgr.strDomain + "/pizzaholic/fbsearch"; 
        webSemd.SetCallback(new SIXWebPeer.func(PFWebMgr.Inst.m_recv.SearchFacebookIDSuccess), new SIXWebPeer.func(PFWebMgr.Inst.m_recv.Failed));

        PFWebMgr.Inst.AddASync( webSemd );

        webForm_value = null;
    }

    // 친구 리스트
    static public void FriendList(int nPage)
    {
        if (PFWebMgr.IsValid() == false || PFWebMgr.Inst.enabled == false) 
            return; 

        SIXWebPeer webSemd = SIXWebPeer.Create();
        WWWForm webForm_value = new WWWForm();

        // Create Msg
        webForm_value.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
        // The page number goes out as given; which page is first and how many friends a page holds
        // are up to the server and FriendListSuccess.
        webForm_value.AddField("page", nPage);

        string valuesString  = SIXCrypt.AES_encrypt(Encoding.Default.GetString(webForm_value.data), PFMgr.Inst.m_Account.strKey);

        webSemd.GetWForm().AddField( "id", PFMgr.Inst.m_Account.strID);
        webSemd.GetWForm().AddField( "v", valuesString );

        webSemd.url                     = PFWebMgr.strDomain + "/pizzaholic/friendlist"; 
        // FriendListSuccess receives the page reply, so a caller that shows the list needs to wait
        // for that callback rather than read data right after this call.
        webSemd.SetCallback(new SIXWebPeer.func(PFWebMgr.Inst.m_recv.FriendListSuccess), new SIXWebPeer.func(PFWebMgr.Inst.m_recv.Failed));

        PFWebMgr.Inst.AddASync( webSemd );

        webForm_value = null;
    }

    // 친구 추가
    static public void AddFriend(string strCharIndex, string strFriendIndex)
    {
        if (PFWebMgr.IsValid() == false || PFWebMgr.Inst.enabled == false) 
            return; 

        SIXWebPeer webSemd = SIXWebPeer.Create();
        WWWForm webForm_value = new WWWForm();

        // Create Msg
        webForm_value.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
        // charidx always comes from the logged-in account; only strFriendIndex, sent as friendidx,
        // identifies the player being added.
        webForm_value.AddField("friendidx", strFriendIndex);

        string valuesString  = SIXCrypt.AES_encrypt(Encoding.Default.GetString(webForm_value.data), PFMgr.Inst.m_Account.strKey);

        webSemd.GetWForm().AddField( "id", PFMgr.Inst.m_Account.strID);
        webSemd.GetWForm().AddField( "v", valuesString );
        webSemd.url = PFWebMgr.strDomain + "/pizzaholic/friendadd"; 

        // AddFriend has its own success handler, unlike delete, which reports through the generic
        // Success.
        webSemd.SetCallback(new SIXWebPeer.func(PFWebMgr.Inst.m_recv.AddFriendSuccess), new SIXWebPeer.func(PFWebMgr.Inst.m_recv.Failed));
        // Changing requests go through Add instead of AddASync, so how they are scheduled is
        // PFWebMgr's choice for that queue.
        PFWebMgr.Inst.Add( webSemd );

        webForm_value = null;
    }

    // 친구 삭제
    static public void DeleteFriend(string strFriendIndex)
    {
        if (PFWebMgr.IsValid() == false || PFWebMgr.Inst.enabled == false)
            return;

        SIXWebPeer webSend = SIXWebPeer.Create();
        WWWForm webForm_value = new WWWForm();

        // Create Msg
        webForm_value.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
        // Only the friend index and the caller's charidx are sent; the server decides what removal
        // means for that pair.
        webForm_value.AddField("friendidx", strFriendIndex);

        string valuesString = SIXCrypt.AES_encrypt(Encoding.Default.GetString(webForm_value.data), PFMgr.Inst.m_Account.strKey);

        webSend.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        webSend.GetWForm().AddField("v", valuesString);
        webSend.url = PFWebMgr.strDomain + "/pizzaholic/frienddel";

        // The generic Success handler is shared by every changing request in this file except
        // AddFriend, so it cannot tell which action it is confirming from the handler alone.
        webSend.SetCallback(new SIXWebPeer.func(PFWebMgr.Inst.m_recv.Success), new SIXWebPeer.func(PFWebMgr.Inst.m_recv.Failed));
        PFWebMgr.Inst.Add(webSend);

        webForm_value = null;
    }

    // 친구 채소 수확
    static public void PlantRecovery(int nHelpPoint, string strFriendIndex, int nPlantPotID, int nPos, E_HELP_TYPE eHelp, int nSocialPoint, int nMoney, int nIncMoney, int nFoodID, int nAmount, int nIncSocial)
    {
        if (PFWebMgr.IsValid() == false || PFWebMgr.Inst.enabled == false) 
            return; 

        SIXWebPeer webSemd = SIXWebPeer.Create();
        WWWForm webForm_value = new WWWForm();

        // Create Msg
        webForm_value.AddField("charidx"    , PFMgr.Inst.m_Account.strIndex);
        // This request carries the most fields of any here; each int parameter maps one to one
        // onto a named field, and the server receives all of them inside the encrypted value.
        webForm_value.AddField("helppoint"  , nHelpPoint);
        webForm_value.AddField("friendidx"  , strFriendIndex);
        webForm_value.AddField("potid"      , nPlantPotID);
        webForm_value.AddField("pos"        , nPos);
        // The enum is sent as its numeric value, so reordering or renumbering E_HELP_TYPE changes
        // what the server receives for the same help type.
        webForm_value.AddField("helptype"   , (int)eHelp);
        webForm_value.AddField("socialpoint", nSocialPoint);
        // money and incmoney, like socialpoint and incsocial, are sent as separate fields, so
        // callers pass both numbers as they hold them.
        webForm_value.AddField("money"      , nMoney);
        webForm_value.AddField("incmoney"   , nIncMoney);
        webForm_value.AddField("foodid"     , nFoodID);
        webForm_value.AddField("amount"     , nAmount);
        webForm_value.AddField("incsocial"  , nIncSocial);
        
        // The longer body is encrypted the same way, so its ciphertext grows with the number and
        // length of fields.
        string valuesString  = SIXCrypt.AES_encrypt(Encoding.Default.GetString(webForm_value.data), PFMgr.Inst.m_Account.strKey);

        webSemd.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        webSemd.GetWForm().AddField("v", valuesString);
        webSemd.url = PFWebMgr.strDomain + "/pizzaholic/plantrecovery";

        webSemd.SetCallback(new SIXWebPeer.func(PFWebMgr.Inst.m_recv.Success), new SIXWebPeer.func(PFWebMgr.Inst.m_recv.Failed));
        // Queued with Add like the other changing requests; the result reaches m_recv.Success or
        // Failed.
        PFWebMgr.Inst.Add(webSemd);

        webForm_value = null;
    }

    // 친구 채소 초기 셋팅
    static public void PlantRecoveryReset(int nPlantPotID, int nPos, int nFoodID, int nAmount, System.DateTime dateTime)
    {
        if (PFWebMgr.IsValid() == false || PFWebMgr.Inst.enabled == false)
            return;

        SIXWebPeer webSend = SIXWebPeer.Create();
        WWWForm webForm_value = new WWWForm();

        // Create Msg
        webForm_value.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
        // The reset carries no friendidx, so it applies to the caller's own charidx together with
        // the pot, position, food and amount given.
        webForm_value.AddField("potid", nPlantPotID);
        webForm_value.AddField("pos", nPos);
        webForm_value.AddField("foodid", nFoodID);
        webForm_value.AddField("amount", nAmount);
        // The time is converted to UTC and written with a 24-hour clock, e.g. a local 14:30:00 in
        // a UTC+9 zone is sent as 05:30:00; a value whose Kind is Unspecified is treated as local
        // time by ToUniversalTime.
        webForm_value.AddField("datetime", dateTime.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss"));


        string valuesString = SIXCrypt.AES_encrypt(Encoding.Default.GetString(webForm_value.data), PFMgr.Inst.m_Account.strKey);

        webSend.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        webSend.GetWForm().AddField("v", valuesString);
        // Every recovery endpoint here has a matching "init" endpoint that its reset method calls.
        webSend.url = PFWebMgr.strDomain + "/pizzaholic/plantrecoveryinit";

        webSend.SetCallback(new SIXWebPeer.func(PFWebMgr.Inst.m_recv.Success), new SIXWebPeer.func(PFWebMgr.Inst.m_recv.Failed));
        PFWebMgr.Inst.Add(webSend);

        webForm_value = null;
    }

    // 친구 음식 수확
    static public void FoodRecovery(int nHelpPoint, string strFriendIndex, int nItemIndex, E_HELP_TYPE eHelp, int nSocialPoint, int nMoney, int nIncMoney, int nIncSocial)
    {
        if (PFWebMgr.IsValid() == false || PFWebMgr.Inst.enabled == false) 
            return; 

        SIXWebPeer webSemd = SIXWebPeer.Create();
        WWWForm webForm_value = new WWWForm();

        // Create Msg
        webForm_value.AddField("charidx"    , PFMgr.Inst.m_Account.strIndex);
        webForm_value.AddField("helppoint"  , nHelpPoint);
        // nItemIndex is sent as itemidx, which ties this harvest to one item, where the plant
        // harvest uses potid and pos.
        webForm_value.AddField("itemidx"    , nItemIndex);
        webForm_value.AddField("friendidx"  , strFriendIndex);
        webForm_value.AddField("helptype"   , (int)eHelp);
        webForm_value.AddField("socialpoint", nSocialPoint);
        webForm_value.AddField("money"      , nMoney);
        webForm_value.AddField("incmoney"   , nIncMoney);
        webForm_value.AddField("incsocial"  , nIncSocial);
        
        string valuesString  = SIXCrypt.AES_encrypt(Encoding.Default.GetString(webForm_value.data), PFMgr.Inst.m_Account.strKey);

        webSemd.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        webSemd.GetWForm().AddField("v", valuesString );
        // The food harvest posts to the main-food recovery path, paired with FoodRecoveryReset's
        // init path.
        webSemd.url = PFWebMgr.strDomain + "/pizzaholic/mainfoodrecovery";

        webSemd.SetCallback(new SIXWebPeer.func(PFWebMgr.Inst.m_recv.Success), new SIXWebPeer.func(PFWebMgr.Inst.m_recv.Failed));
        PFWebMgr.Inst.Add( webSemd );

        webForm_value = null;
    }

    // 요리기 음식 초기화
    static public void FoodRecoveryReset(int nItemIndex, int nAmount, System.DateTime dateTime)
    {
        if (PFWebMgr.IsValid() == false || PFWebMgr.Inst.enabled == false)
            return;

        SIXWebPeer webSend = SIXWebPeer.Create();
        WWWForm webForm_value = new WWWForm();

        // Create Msg
        webForm_value.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
        webForm_value.AddField("itemidx", nItemIndex);
        webForm_value.AddField("amount", nAmount);
        // Same UTC conversion and format as the plant reset, so both resets send their time in one
        // format.
        webForm_value.AddField("datetime", dateTime.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss"));

        string valuesString = SIXCrypt.AES_encrypt(Encoding.Default.GetString(webForm_value.data), PFMgr.Inst.m_Account.strKey);

        webSend.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        webSend.GetWForm().AddField("v", valuesString);
        webSend.url = PFWebMgr.strDomain + "/pizzaholic/mainfoodrecoveryinit";

        webSend.SetCallback(new SIXWebPeer.func(PFWebMgr.Inst.m_recv.Success), new SIXWebPeer.func(PFWebMgr.Inst.m_recv.Failed));
        PFWebMgr.Inst.Add(webSend);

        webForm_value = null;
    }

    // 친구 지연 수확
    static public void InstantRecovery(int nHelpPoint, string strFriendIndex, int nObjID, E_HELP_TYPE eHelp, int nSocialPoint, int nMoney, int nIncMoney, int nIncSocial)
    {
        if (PFWebMgr.IsValid() == false || PFWebMgr.Inst.enabled == false) 
            return; 

        SIXWebPeer webSemd = SIXWebPeer.Create();
        WWWForm webForm_value = new WWWForm();

        // Create Msg
        webForm_value.AddField("charidx"    , PFMgr.Inst.m_Account.strIndex);
        webForm_value.AddField("helppoint"  , nHelpPoint);
        // The instant harvest names its target by objid instead of an item index or a pot
        // position.
        webForm_value.AddField("objid"      , nObjID);
        webForm_value.AddField("friendidx"  , strFriendIndex);
        webForm_value.AddField("helptype"   , (int)eHelp);
        webForm_value.AddField("socialpoint", nSocialPoint);        
        webForm_value.AddField("money"      , nMoney);
        webForm_value.AddField("incmoney"   , nIncMoney);        
        webForm_value.AddField("incsocial"  , nIncSocial);
        
        string valuesString  = SIXCrypt.AES_encrypt(Encoding.Default.GetString(webForm_value.data), PFMgr.Inst.m_Account.strKey);

        webSemd.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        webSemd.GetWForm().AddField("v", valuesString );
        webSemd.url = PFWebMgr.strDomain + "/pizzaholic/instantrecovery";

        webSemd.SetCallback(new SIXWebPeer.func(PFWebMgr.Inst.m_recv.Success), new SIXWebPeer.func(PFWebMgr.Inst.m_recv.Failed));
        PFWebMgr.Inst.Add( webSemd );

        webForm_value = null;
    }

    // 요리기 음식 초기화
    static public void InstantRecoveryReset(int nObjID, System.DateTime dateTime, int nFoodID, int nAmount)
    {
        if (PFWebMgr.IsValid() == false || PFWebMgr.Inst.enabled == false)
            return;

        SIXWebPeer webSend = SIXWebPeer.Create();
        WWWForm webForm_value = new WWWForm();

        // Create Msg
        webForm_value.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
        webForm_value.AddField("objid", nObjID);
        // Here the time field comes before foodid and amount, which only changes the order of
        // fields in the encrypted body, not their names.
        webForm_value.AddField("datetime", dateTime.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss"));
        webForm_value.AddField("foodid", nFoodID);
        webForm_value.AddField("amount", nAmount);


        string valuesString = SIXCrypt.AES_encrypt(Encoding.Default.GetString(webForm_value.data), PFMgr.Inst.m_Account.strKey);

        webSend.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        webSend.GetWForm().AddField("v", valuesString);
        webSend.url = PFWebMgr.strDomain + "/pizzaholic/instantrecoveryinit";

        webSend.SetCallback(new SIXWebPeer.func(PFWebMgr.Inst.m_recv.Success), new SIXWebPeer.func(PFWebMgr.Inst.m_recv.Failed));
        // Queued with Add and confirmed through the generic Success handler, like the other
        // resets.
        PFWebMgr.Inst.Add(webSend);

        webForm_value = null;
    }

    // 친구 자판기 수확
    static public void VMRecovery(int nHelpPoint, string strFriendIndex, int nItemIndex, E_HELP_TYPE eHelp, int nSocialPoint, int nMoney, int nIncMoney, int nIncSocial)
    {
        if (PFWebMgr.IsValid() == false || PFWebMgr.Inst.enabled == false) 
            return; 

        SIXWebPeer webSemd = SIXWebPeer.Create();
        WWWForm webForm_value = new WWWForm();

        // Create Msg
        webForm_value.AddField("charidx"    , PFMgr.Inst.m_Account.strIndex);
        webForm_value.AddField("helppoint"  , nHelpPoint);
        webForm_value.AddField("itemidx"    , nItemIndex);
        webForm_value.AddField("friendidx"  , strFriendIndex);
        webForm_value.AddField("helptype"   , (int)eHelp);
        webForm_value.AddField("socialpoint", nSocialPoint);
        webForm_value.AddField("money"      , nMoney);
        webForm_value.AddField("incmoney"   , nIncMoney);
        webForm_value.AddField("incsocial"  , nIncSocial);
        
        string valuesString  = SIXCrypt.AES_encrypt(Encoding.Default.GetString(webForm_value.data), PFMgr.Inst.m_Account.strKey);

        webSemd.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        webSemd.GetWForm().AddField("v", valuesString );
        // The vending harvest sends the same field set as FoodRecovery and differs only in its
        // path.
        webSemd.url = PFWebMgr.strDomain + "/pizzaholic/automatrecovery";

        webSemd.SetCallback(new SIXWebPeer.func(PFWebMgr.Inst.m_recv.Success), new SIXWebPeer.func(PFWebMgr.Inst.m_recv.Failed));
        PFWebMgr.Inst.Add( webSemd );

        webForm_value = null;
    }

    // 자판기 음식 초기화
    static public void VMRecoveryReset(int nItemIndex, int nAmount)
    {
        if (PFWebMgr.IsValid() == false || PFWebMgr.Inst.enabled == false)
            return;

        SIXWebPeer webSend = SIXWebPeer.Create();
        WWWForm webForm_value = new WWWForm();

        // Create Msg
        webForm_value.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
        webForm_value.AddField("itemidx", nItemIndex);
        // Unlike the plant, food and instant resets, this one sends no time field, only the item
        // index and amount.
        webForm_value.AddField("amount", nAmount);

        string valuesString = SIXCrypt.AES_encrypt(Encoding.Default.GetString(webForm_value.data), PFMgr.Inst.m_Account.strKey);

        webSend.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        webSend.GetWForm().AddField("v", valuesString);
        webSend.url = PFWebMgr.strDomain + "/pizzaholic/automatrecoveryinit";

        webSend.SetCallback(new SIXWebPeer.func(PFWebMgr.Inst.m_recv.Success), new SIXWebPeer.func(PFWebMgr.Inst.m_recv.Failed));
        PFWebMgr.Inst.Add(webSend);

        webForm_value = null;
    }
    
    /// <summary>
    /// Loads one part of a friend's shop for a visit; this method and the nine after it send the
    /// same charidx and friendidx pair and differ only in path and reply handler.
    /// </summary>
    static public void Interior(string strFriendIndex)
    {
        if (PFWebMgr.IsValid() == false || PFWebMgr.Inst.enabled == false) 
            return; 

        SIXWebPeer webSemd = SIXWebPeer.Create();
        WWWForm webForm_value = new WWWForm();

        // Create Msg
        webForm_value.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
        webForm_value.AddField("friendidx", strFriendIndex);

        string valuesString  = SIXCrypt.AES_encrypt(Encoding.Default.GetString(webForm_value.data), PFMgr.Inst.m_Account.strKey);

        webSemd.GetWForm().AddField( "id", PFMgr.Inst.m_Account.strID);
        webSemd.GetWForm().AddField( "v", valuesString );

        webSemd.url                     = PFWebMgr.strDomain + "/pizzaholic/otherinteriorinfo";
        webSemd.SetCallback(new SIXWebPeer.func(PFWebMgr.Inst.m_recv.InteriorSuccess), new SIXWebPeer.func(PFWebMgr.Inst.m_recv.Failed));

        // Queued before the counter below is raised, and after the guard, so a call that returns
        // early leaves reqCount unchanged.
        PFWebMgr.Inst.AddASync( webSemd );
        // Each visit-info request adds one to the shared reqCount, so calling all ten of these
        // loaders raises it by ten, one per request actually queued.
        PFWebMgr.Inst.m_recvQueue.reqCount++;

        webForm_value = null;
    }

    static public void MainFoodTool(string strFriendIndex)
    {
        if (PFWebMgr.IsValid() == false || PFWebMgr.Inst.enabled == false) 
            return; 

        SIXWebPeer webSemd = SIXWebPeer.Create();
        WWWForm webForm_value = new WWWForm();

        // Create Msg
        webForm_value.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
        webForm_value.AddField("friendidx", strFriendIndex);

        string valuesString  = SIXCrypt.AES_encrypt(Encoding.Default.GetString(webForm_value.data), PFMgr.Inst.m_Account.strKey);

        webSemd.GetWForm().AddField( "id", PFMgr.Inst.m_Account.strID);
        webSemd.GetWForm().AddField( "v", valuesString );

        webSemd.url                     = PFWebMgr.strDomain + "/pizzaholic/othermaintoolinfo";
        // Replies go to MainFoodToolSuccess; the counter step that follows matches the interior
        // loader.
        webSemd.SetCallback(new SIXWebPeer.func(PFWebMgr.Inst.m_recv.MainFoodToolSuccess), new SIXWebPeer.func(PFWebMgr.Inst.m_recv.Failed));

        PFWebMgr.Inst.AddASync( webSemd );
        PFWebMgr.Inst.m_recvQueue.reqCount++;

        webForm_value = null;
    }

    static public void InstantFoodTool(string strFriendIndex)
    {
        if (PFWebMgr.IsValid() == false || PFWebMgr.Inst.enabled == false) 
            return; 

        SIXWebPeer webSemd = SIXWebPeer.Create();
        WWWForm webForm_value = new WWWForm();

        // Create Msg
        webForm_value.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
        webForm_value.AddField("friendidx", strFriendIndex);

        string valuesString  = SIXCrypt.AES_encrypt(Encoding.Default.GetString(webForm_value.data), PFMgr.Inst.m_Account.strKey);

        webSemd.GetWForm().AddField( "id", PFMgr.Inst.m_Account.strID);
        webSemd.GetWForm().AddField( "v", valuesString );

        webSemd.url                     = PFWebMgr.strDomain + "/pizzaholic/othersubtoolinfo";
        // InstantFoodToolSuccess handles the reply for the other player's sub tool info; the count
        // rises by one like every other visit loader.
        webSemd.SetCallback(new SIXWebPeer.func(PFWebMgr.Inst.m_recv.InstantFoodToolSuccess), new SIXWebPeer.func(PFWebMgr.Inst.m_recv.Failed));

        PFWebMgr.Inst.AddASync( webSemd );
        PFWebMgr.Inst.m_recvQueue.reqCount++;

        webForm_value = null;
    }

    static public void FoodTable(string strFriendIndex)
    {
        if (PFWebMgr.IsValid() == false || PFWebMgr.Inst.enabled == false) 
            return; 

        SIXWebPeer webSemd = SIXWebPeer.Create();
        WWWForm webForm_value = new WWWForm();

        // Create Msg
        webForm_value.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
        webForm_value.AddField("friendidx", strFriendIndex);

        string valuesString  = SIXCrypt.AES_encrypt(Encoding.Default.GetString(webForm_value.data), PFMgr.Inst.m_Account.strKey);

        webSemd.GetWForm().AddField( "id", PFMgr.Inst.m_Account.strID);
        webSemd.GetWForm().AddField( "v", valuesString );

        webSemd.url                     = PFWebMgr.strDomain + "/pizzaholic/otherfoodinfo";
        // FoodTableSuccess receives the friend's food info; the request is counted like the
        // others.
        webSemd.SetCallback(new SIXWebPeer.func(PFWebMgr.Inst.m_recv.FoodTableSuccess), new SIXWebPeer.func(PFWebMgr.Inst.m_recv.Failed));

        PFWebMgr.Inst.AddASync( webSemd );
        PFWebMgr.Inst.m_recvQueue.reqCount++;

        webForm_value = null;
    }

    static public void SaladBar(string strFriendIndex)
    {
        if (PFWebMgr.IsValid() == false || PFWebMgr.Inst.enabled == false) 
            return; 

        SIXWebPeer webSemd = SIXWebPeer.Create();
        WWWForm webForm_value = new WWWForm();

        // Create Msg
        webForm_value.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
        webForm_value.AddField("friendidx", strFriendIndex);

        string valuesString  = SIXCrypt.AES_encrypt(Encoding.Default.GetString(webForm_value.data), PFMgr.Inst.m_Account.strKey);

        webSemd.GetWForm().AddField( "id", PFMgr.Inst.m_Account.strID);
        webSemd.GetWForm().AddField( "v", valuesString );

        webSemd.url                     = PFWebMgr.strDomain + "/pizzaholic/othersaladbarinfo";
        // SaladBarSuccess receives the friend's salad bar info; the same pair of fields is sent.
        webSemd.SetCallback(new SIXWebPeer.func(PFWebMgr.Inst.m_recv.SaladBarSuccess), new SIXWebPeer.func(PFWebMgr.Inst.m_recv.Failed));

        PFWebMgr.Inst.AddASync( webSemd );
        PFWebMgr.Inst.m_recvQueue.reqCount++;

        webForm_value = null;
    }

    static public void VendingMachine(string strFriendIndex)
    {
        if (PFWebMgr.IsValid() == false || PFWebMgr.Inst.enabled == false) 
            return; 

        SIXWebPeer webSemd = SIXWebPeer.Create();
        WWWForm webForm_value = new WWWForm();

        // Create Msg
        webForm_value.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
        webForm_value.AddField("friendidx", strFriendIndex);

        string valuesString  = SIXCrypt.AES_encrypt(Encoding.Default.GetString(webForm_value.data), PFMgr.Inst.m_Account.strKey);

        webSemd.GetWForm().AddField( "id", PFMgr.Inst.m_Account.strID);
        webSemd.GetWForm().AddField( "v", valuesString );

        webSemd.url                     = PFWebMgr.strDomain + "/pizzaholic/otherautomatinfo";
        // The vending machine info loader is counted in reqCount the same way as its siblings.
        webSemd.SetCallback(new SIXWebPeer.func(PFWebMgr.Inst.m_recv.VendingMachineSuccess), new SIXWebPeer.func(PFWebMgr.Inst.m_recv.Failed));

        PFWebMgr.Inst.AddASync( webSemd );
        PFWebMgr.Inst.m_recvQueue.reqCount++;

        webForm_value = null;
    }

    static public void Plant(string strFriendIndex)
    {
        if (PFWebMgr.IsValid() == false || PFWebMgr.Inst.enabled == false) 
            return; 

        SIXWebPeer webSemd = SIXWebPeer.Create();
        WWWForm webForm_value = new WWWForm();

        // Create Msg
        webForm_value.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
        webForm_value.AddField("friendidx", strFriendIndex);

        string valuesString  = SIXCrypt.AES_encrypt(Encoding.Default.GetString(webForm_value.data), PFMgr.Inst.m_Account.strKey);

        webSemd.GetWForm().AddField( "id", PFMgr.Inst.m_Account.strID);
        webSemd.GetWForm().AddField( "v", valuesString );

        webSemd.url                     = PFWebMgr.strDomain + "/pizzaholic/othercropsinfo";
        // PlantSuccess receives the friend's crop info; the endpoint path and handler name differ
        // here.
        webSemd.SetCallback(new SIXWebPeer.func(PFWebMgr.Inst.m_recv.PlantSuccess), new SIXWebPeer.func(PFWebMgr.Inst.m_recv.Failed));

        PFWebMgr.Inst.AddASync( webSemd );
        PFWebMgr.Inst.m_recvQueue.reqCount++;

        webForm_value = null;
    }

    static public void NPC(string strFriendIndex)
    {
        if (PFWebMgr.IsValid() == false || PFWebMgr.Inst.enabled == false) 
            return; 

        SIXWebPeer webSemd = SIXWebPeer.Create();
        WWWForm webForm_value = new WWWForm();

        // Create Msg
        webForm_value.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
        webForm_value.AddField("friendidx", strFriendIndex);

        string valuesString  = SIXCrypt.AES_encrypt(Encoding.Default.GetString(webForm_value.data), PFMgr.Inst.m_Account.strKey);

        webSemd.GetWForm().AddField( "id", PFMgr.Inst.m_Account.strID);
        webSemd.GetWForm().AddField( "v", valuesString );

        webSemd.url                     = PFWebMgr.strDomain + "/pizzaholic/othernpcinfo";
        // NPCSuccess receives the friend's NPC info, and the call raises reqCount like the other
        // loaders.
        webSemd.SetCallback(new SIXWebPeer.func(PFWebMgr.Inst.m_recv.NPCSuccess), new SIXWebPeer.func(PFWebMgr.Inst.m_recv.Failed));

        PFWebMgr.Inst.AddASync( webSemd );
        PFWebMgr.Inst.m_recvQueue.reqCount++;

        webForm_value = null;
    }
    
    static public void SocialMarketInfo(string strFriendIndex)
    {
        if (PFWebMgr.IsValid() == false || PFWebMgr.Inst.enabled == false) 
            return; 

        SIXWebPeer webSemd = SIXWebPeer.Create();
        WWWForm webForm_value = new WWWForm();

        // Create Msg
        webForm_value.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
        webForm_value.AddField("friendidx", strFriendIndex);

        string valuesString  = SIXCrypt.AES_encrypt(Encoding.Default.GetString(webForm_value.data), PFMgr.Inst.m_Account.strKey);

        webSemd.GetWForm().AddField( "id", PFMgr.Inst.m_Account.strID);
        webSemd.GetWForm().AddField( "v", valuesString );

        webSemd.url                     = PFWebMgr.strDomain + "/pizzaholic/othersocialmarketinfo";
        // SocialMarketInfoSuccess receives the friend's social market info; it is counted like the
        // others.
        webSemd.SetCallback(new SIXWebPeer.func(PFWebMgr.Inst.m_recv.SocialMarketInfoSuccess), new SIXWebPeer.func(PFWebMgr.Inst.m_recv.Failed));

        PFWebMgr.Inst.AddASync( webSemd );
        PFWebMgr.Inst.m_recvQueue.reqCount++;

        webForm_value = null;
    }

    static public void CompleteQuest(string strFriendIndex)
    {
        if (PFWebMgr.IsValid() == false || PFWebMgr.Inst.enabled == false)
            return;

        SIXWebPeer webSemd = SIXWebPeer.Create();
        WWWForm webForm_value = new WWWForm();

        // Create Msg
        webForm_value.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
        webForm_value.AddField("friendidx", strFriendIndex);

        string valuesString = SIXCrypt.AES_encrypt(Encoding.Default.GetString(webForm_value.data), PFMgr.Inst.m_Account.strKey);

        webSemd.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        webSemd.GetWForm().AddField("v", valuesString);

        webSemd.url = PFWebMgr.strDomain + "/pizzaholic/othercompletequestinfo";
        // The handler name differs from the path, so a search for the path alone will not find
        // where this reply is handled.
        webSemd.SetCallback(new SIXWebPeer.func(PFWebMgr.Inst.m_recv.CompleteQuestVisitSuccess), new SIXWebPeer.func(PFWebMgr.Inst.m_recv.Failed));

        PFWebMgr.Inst.AddASync(webSemd);
        // The last of the ten counted visit loaders; its completed-quest reply adds to the same
        // reqCount as the others.
        PFWebMgr.Inst.m_recvQueue.reqCount++;

        webForm_value = null;
    }

    static public void RecommendShop(string strFriendIndex, int nRecommndPoint)
    {
        if (PFWebMgr.IsValid() == false || PFWebMgr.Inst.enabled == false) 
            return; 

        SIXWebPeer webSemd = SIXWebPeer.Create();
        WWWForm webForm_value = new WWWForm();

        // Create Msg
        webForm_value.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
        // The recommend point goes out as given next to friendidx; the field order is
        // recommendpoint first, which affects only the encrypted text.
        webForm_value.AddField("recommendpoint", nRecommndPoint);
        webForm_value.AddField("friendidx", strFriendIndex);
        
        string valuesString  = SIXCrypt.AES_encrypt(Encoding.Default.GetString(webForm_value.data), PFMgr.Inst.m_Account.strKey);

        webSemd.GetWForm().AddField( "id", PFMgr.Inst.m_Account.strID);
        webSemd.GetWForm().AddField( "v", valuesString );
        webSemd.url                     = PFWebMgr.strDomain + "/pizzaholic/likeit";

        webSemd.SetCallback(new SIXWebPeer.func(PFWebMgr.Inst.m_recv.Success), new SIXWebPeer.func(PFWebMgr.Inst.m_recv.Failed));
        // Queued with Add and reported through the generic Success handler, like the other
        // requests that change data.
        PFWebMgr.Inst.Add( webSemd );

        webForm_value = null;
    }
}
