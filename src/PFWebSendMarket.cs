/*
 * Sends player-market actions to the server: listing an item in a slot, buying, collecting and
 * cancelling a listing. Each method returns early when the web manager is invalid or disabled. It
 * then encrypts its inner form with the account key, posts it as "v" beside the plain account ID,
 * and queues it with the generic Success and Failed handlers. Buy is the only method here whose
 * payload depends on other client state, namely the tutorial flag.
 */
using UnityEngine;
using System.Text;

// MyMarket
public class PFWebSendMarket
{
	/// <summary>
	/// 마켓에 아이템 등록하기
	/// </summary>
	public static void Register( int nItemID, int nAmount, int nSlot, int nInvenAmount )
	{
		if( false == PFWebMgr.IsValid() || false == PFWebMgr.Inst.enabled )
			return;

		SIXWebPeer peer = SIXWebPeer.Create();
		
		WWWForm form = new WWWForm();
		form.AddField("charidx",	PFMgr.Inst.m_Account.strIndex );
		form.AddField("itemid",		nItemID);
		form.AddField("amount",		nAmount);
		form.AddField("slot",		nSlot);
		// The nInvenAmount parameter is posted under the name decamount, separately from the
		// listed amount.
		form.AddField("decamount",	nInvenAmount);
		
		string data = SIXCrypt.AES_encrypt( Encoding.Default.GetString(form.data), PFMgr.Inst.m_Account.strKey );
		
		peer.GetWForm().AddField( "id",	PFMgr.Inst.m_Account.strID );
		peer.GetWForm().AddField( "v", data );
		
		peer.url = PFWebMgr.strDomain + "/pizzaholic/marketitemregister";
		peer.SetCallback( PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed );
		
		PFWebMgr.Inst.Add(peer);

		form = null;
	}

	/// <summary>
	/// Buy
	/// </summary>
	public static void Buy( int nHelpPoint, int nMoney, string strFriendIndex, int nItemID, int nSlot, int nAmount, int nDecMoney )
	{
		if( false == PFWebMgr.IsValid() || false == PFWebMgr.Inst.enabled )
			return;

		SIXWebPeer peer = SIXWebPeer.Create();
		
		WWWForm form = new WWWForm();
		form.AddField("charidx",	PFMgr.Inst.m_Account.strIndex );
		form.AddField("helppoint",	nHelpPoint);
		form.AddField("money",		nMoney);
		// A friend's character index travels alongside the buyer's own charidx, so the request
		// names both characters.
		form.AddField("friendidx",	strFriendIndex);
		form.AddField("itemid",		nItemID);
		form.AddField("slot",		nSlot);
		form.AddField("amount",		nAmount);
		// tuto
		form.AddField("decmoney",	PFMgr.Inst.m_Tutorial.play ? 0 : nDecMoney );
		
		string data = SIXCrypt.AES_encrypt( Encoding.Default.GetString(form.data), PFMgr.Inst.m_Account.strKey );
		
		peer.GetWForm().AddField( "id",	PFMgr.Inst.m_Account.strID );
		peer.GetWForm().AddField( "v", data );
		
		peer.url = PFWebMgr.strDomain + "/pizzaholic/marketitembuy";
		peer.SetCallback( PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed );
		
		PFWebMgr.Inst.Add(peer);

		form = null;
	}

	/// <summary>
	/// 마켓에 있는 아이템 획득하기
	/// </summary>
	public static void Get( int nSocialPoint, int nItemID, int nSlot, int nIncSocial, int nMoney, int nIncMoney )
	{
		if( false == PFWebMgr.IsValid() || false == PFWebMgr.Inst.enabled )
			return;

		SIXWebPeer peer = SIXWebPeer.Create();
		
		WWWForm form = new WWWForm();
		form.AddField("charidx",	PFMgr.Inst.m_Account.strIndex );
		// Social points and money are each sent as a pair: the socialpoint and incsocial fields,
		// then the money and incmoney fields. The values are forwarded unchanged.
		form.AddField("socialpoint",nSocialPoint);
		form.AddField("itemid",		nItemID);
		form.AddField("slot",		nSlot);
		form.AddField("incsocial",	nIncSocial);
		form.AddField("money",		nMoney);
		form.AddField("incmoney",	nIncMoney);
		
		string data = SIXCrypt.AES_encrypt( Encoding.Default.GetString(form.data), PFMgr.Inst.m_Account.strKey );
		
		peer.GetWForm().AddField( "id",	PFMgr.Inst.m_Account.strID );
		peer.GetWForm().AddField( "v", data );
		
		peer.url = PFWebMgr.strDomain + "/pizzaholic/marketitemget";
		peer.SetCallback( PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed );
		
		PFWebMgr.Inst.Add(peer);

		form = null;
	}

	/// <summary>
	/// 마켓에 등록된 아이템 취소하기
	/// </summary>
	public static void Del( int nSlot, int nItemID )
	{
		if( false == PFWebMgr.IsValid() || false == PFWebMgr.Inst.enabled )
			return;

		SIXWebPeer peer = SIXWebPeer.Create();
		
		WWWForm form = new WWWForm();
		form.AddField("charidx",	PFMgr.Inst.m_Account.strIndex );
		// The listing to cancel is identified only by its slot and item ID.
		form.AddField("slot",		nSlot);
		form.AddField("itemid",		nItemID);
		
		string data = SIXCrypt.AES_encrypt( Encoding.Default.GetString(form.data), PFMgr.Inst.m_Account.strKey );
		
		peer.GetWForm().AddField( "id",	PFMgr.Inst.m_Account.strID );
		peer.GetWForm().AddField( "v", data );
		
		peer.url = PFWebMgr.strDomain + "/pizzaholic/marketitemdel";
		peer.SetCallback( PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed );
		
		PFWebMgr.Inst.Add(peer);

		form = null;
	}
}
