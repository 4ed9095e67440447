/*
 * Reports salad bar and vending machine actions to the game server as queued web requests. Each
 * static method follows the same sequence: it returns silently when the web manager is invalid or
 * disabled, fills an inner WWWForm with the character index and the action's fields, AES-encrypts
 * that form's encoded body with the account key, and wraps the ciphertext in an outer form beside
 * the plain account ID. The request then targets a path under PFWebMgr.strDomain, routes replies
 * to the shared receiver's Success or Failed handlers, and is handed to PFWebMgr.Inst.Add. The
 * class keeps no state of its own; account data comes from PFMgr.Inst.m_Account.
 */
using System;
using UnityEngine;
using System.Text;

// 머신
public class PFWebSendMachine
{
	/// <summary>
	/// 샐러드바 요리를 시작하다.
	/// </summary>
	public static void SaladBegin( int nItemIndex, int nFoodID, DateTime dateTime )
	{
		// The check short-circuits, so Inst.enabled is read only after IsValid succeeds; when
		// either test fails the call does nothing, nothing is queued and the caller is not told.
		if( false == PFWebMgr.IsValid() || false == PFWebMgr.Inst.enabled )
			return;

		SIXWebPeer peer = SIXWebPeer.Create();
		
		WWWForm form = new WWWForm();
		form.AddField("charidx",	PFMgr.Inst.m_Account.strIndex);
		form.AddField("itemidx",	nItemIndex);
		form.AddField("foodid",		nFoodID);
		// The time is converted to UTC and formatted on a 24-hour clock, so a local 14:30:00 on a
		// UTC+9 device goes out as 05:30:00; a DateTime whose Kind is Utc passes through
		// unchanged, and an Unspecified one is treated as local.
		form.AddField("datetime",	dateTime.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss"));
		
		// form.data is the URL-encoded body of the inner form. It is turned into a string with the
		// platform default encoding and encrypted with the account key, so no field added above
		// reaches the server in readable form.
		string data = SIXCrypt.AES_encrypt( Encoding.Default.GetString(form.data), PFMgr.Inst.m_Account.strKey );
		
		// Only these two fields make up the posted body: the account ID in clear text and every
		// action field inside "v".
		peer.GetWForm().AddField( "id",	PFMgr.Inst.m_Account.strID );
		peer.GetWForm().AddField( "v", data );
		
		peer.url = PFWebMgr.strDomain + "/pizzaholic/saladbarbegin";
		peer.SetCallback(PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed );

		// Handing the peer to the web manager is the last step, so the URL, callbacks and outer
		// fields must all be set before this call.
		PFWebMgr.Inst.Add(peer);

		form = null;
	}

	/// <summary>
	/// 샐러드바 재료 업데이트
	/// </summary>
	public static void SaladUpdateMaterial( int nItemIndex, SIXValueCrypt[] nMatAmount, int nInvenItemID, int nInvenItemAmount )
	{
		if( false == PFWebMgr.IsValid() || false == PFWebMgr.Inst.enabled )
			return;

		SIXWebPeer peer = SIXWebPeer.Create();
		
		WWWForm form = new WWWForm();
		form.AddField("charidx",	PFMgr.Inst.m_Account.strIndex);
		form.AddField("itemidx",	nItemIndex);
		// Exactly indexes 0 through 4 are read, so nMatAmount needs at least five entries. A
		// shorter array throws IndexOutOfRangeException after the peer was already created, and
		// entries past the fifth are ignored. Each value is read from its SIXValueCrypt wrapper at
		// send time.
		form.AddField("amount1",	nMatAmount[0].value);
		form.AddField("amount2",	nMatAmount[1].value);
		form.AddField("amount3",	nMatAmount[2].value);
		form.AddField("amount4",	nMatAmount[3].value);
		form.AddField("amount5",	nMatAmount[4].value);
		form.AddField("invenitemid",	nInvenItemID);
		form.AddField("invenamount",	nInvenItemAmount);

		string data = SIXCrypt.AES_encrypt( Encoding.Default.GetString(form.data), PFMgr.Inst.m_Account.strKey );
		
		peer.GetWForm().AddField( "id",	PFMgr.Inst.m_Account.strID );
		peer.GetWForm().AddField( "v", data );
		
		peer.url = PFWebMgr.strDomain + "/pizzaholic/saladbarfillup";
		peer.SetCallback(PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed );
		
		PFWebMgr.Inst.Add(peer);

		form = null;
	}

	/// <summary>
	/// 샐러드바 판매
	/// </summary>
	public static void SaladSale( int nItemIndex, int nAmount, SIXValueCrypt[] nMatAmount, int nMoney, int nIncMoney )
	{
		if( false == PFWebMgr.IsValid() || false == PFWebMgr.Inst.enabled )
			return;

		SIXWebPeer peer = SIXWebPeer.Create();
		
		WWWForm form = new WWWForm();
		form.AddField("charidx",	PFMgr.Inst.m_Account.strIndex);
		form.AddField("itemidx",	nItemIndex);
		form.AddField("amount",		nAmount);
		// The same five-entry requirement applies here, but the names are materialamount1..5
		// rather than amount1..5, and they must match what the saladbarsale endpoint reads.
		form.AddField("materialamount1",	nMatAmount[0].value);
		form.AddField("materialamount2",	nMatAmount[1].value);
		form.AddField("materialamount3",	nMatAmount[2].value);
		form.AddField("materialamount4",	nMatAmount[3].value);
		form.AddField("materialamount5",	nMatAmount[4].value);
		form.AddField("money",		nMoney);
		form.AddField("incmoney",	nIncMoney);
		
		string data = SIXCrypt.AES_encrypt( Encoding.Default.GetString(form.data), PFMgr.Inst.m_Account.strKey );
		
		peer.GetWForm().AddField( "id",	PFMgr.Inst.m_Account.strID );
		peer.GetWForm().AddField( "v", data );
		
		peer.url = PFWebMgr.strDomain + "/pizzaholic/saladbarsale";
		peer.SetCallback(PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed );
		
		PFWebMgr.Inst.Add(peer);

		form = null;
	}

	/// <summary>
	/// 샐러드바 보상
	/// </summary>
	public static void SaladReward( int nItemIndex, bool IsReward, int nMoney, int nCash, int nSocial, int nExp, int nIncMoney, int nIncCash, int nIncSocial, int nIncExp )
	{
		if( false == PFWebMgr.IsValid() || false == PFWebMgr.Inst.enabled )
			return;

		SIXWebPeer peer = SIXWebPeer.Create();
		
		WWWForm form = new WWWForm();
		form.AddField("charidx",	PFMgr.Inst.m_Account.strIndex);
		form.AddField("itemidx",	nItemIndex);
		// The bool is sent as the integer 1 or 0.
		form.AddField("reward",		IsReward ? 1 : 0 );
		form.AddField("money",		nMoney);
		form.AddField("cash",		nCash);
		form.AddField("social",		nSocial);
		form.AddField("exp",		nExp);
		form.AddField("incmoney",	nIncMoney);
		form.AddField("inccash",	nIncCash);
		form.AddField("incsocial",	nIncSocial);
		form.AddField("incexp",		nIncExp);
		
		string data = SIXCrypt.AES_encrypt( Encoding.Default.GetString(form.data), PFMgr.Inst.m_Account.strKey );
		
		peer.GetWForm().AddField( "id",	PFMgr.Inst.m_Account.strID );
		peer.GetWForm().AddField( "v", data );
		
		peer.url = PFWebMgr.strDomain + "/pizzaholic/saladbarreward";
		peer.SetCallback(PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed );
		
		PFWebMgr.Inst.Add(peer);

		form = null;
	}

	/// <summary>
	/// 샐러드바 초기화
	/// </summary>
	public static void SaladInit( int nItemIndex, int nFoodID, bool IsReward )
	{
		if( false == PFWebMgr.IsValid() || false == PFWebMgr.Inst.enabled )
			return;

		SIXWebPeer peer = SIXWebPeer.Create();
		
		WWWForm form = new WWWForm();
		form.AddField("charidx",	PFMgr.Inst.m_Account.strIndex);
		form.AddField("itemidx",	nItemIndex);
		form.AddField("foodid",		nFoodID);
		form.AddField("reward",		IsReward ? 1 : 0 );
		
		string data = SIXCrypt.AES_encrypt( Encoding.Default.GetString(form.data), PFMgr.Inst.m_Account.strKey );
		
		peer.GetWForm().AddField( "id",	PFMgr.Inst.m_Account.strID );
		peer.GetWForm().AddField( "v", data );
		
		peer.url = PFWebMgr.strDomain + "/pizzaholic/saladbarinit";
		peer.SetCallback( PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed );
		
		PFWebMgr.Inst.Add(peer);

		form = null;
	}

	/// <summary>
	/// 자판기 재료 업데이트
	/// </summary>
	public static void VMUpdateMaterial( int nItemIndex, SIXValueCrypt[] nMatAmount, int nInvenItemID, int nInvenItemAmount )
	{
		if( false == PFWebMgr.IsValid() || false == PFWebMgr.Inst.enabled )
			return;

		SIXWebPeer peer = SIXWebPeer.Create();
		
		WWWForm form = new WWWForm();
		form.AddField("charidx",	PFMgr.Inst.m_Account.strIndex);
		form.AddField("itemidx",	nItemIndex);
		// The fields are the same as in SaladUpdateMaterial and only the endpoint path differs, so
		// a change to the field set belongs in both methods.
		form.AddField("amount1",	nMatAmount[0].value);
		form.AddField("amount2",	nMatAmount[1].value);
		form.AddField("amount3",	nMatAmount[2].value);
		form.AddField("amount4",	nMatAmount[3].value);
		form.AddField("amount5",	nMatAmount[4].value);
		form.AddField("invenitemid",	nInvenItemID);
		form.AddField("invenamount",	nInvenItemAmount);

		string data = SIXCrypt.AES_encrypt( Encoding.Default.GetString(form.data), PFMgr.Inst.m_Account.strKey );
		
		peer.GetWForm().AddField( "id",	PFMgr.Inst.m_Account.strID );
		peer.GetWForm().AddField( "v", data );
		
		peer.url = PFWebMgr.strDomain + "/pizzaholic/automatfillup";
		peer.SetCallback(PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed );
		
		PFWebMgr.Inst.Add(peer);

		form = null;
	}

	/// <summary>
	/// 자판기 판매
	/// </summary>
	public static void VMSale( int nItemIndex, SIXValueCrypt[] nMatAmount, int nMoney, int nIncMoney )
	{
		if( false == PFWebMgr.IsValid() || false == PFWebMgr.Inst.enabled )
			return;

		SIXWebPeer peer = SIXWebPeer.Create();
		
		WWWForm form = new WWWForm();
		form.AddField("charidx",	PFMgr.Inst.m_Account.strIndex);
		form.AddField("itemidx",	nItemIndex);
		// Vending sales send the materials as amount1..5 and no sold count, whereas SaladSale adds
		// an amount field and uses the materialamount names.
		form.AddField("amount1",	nMatAmount[0].value);
		form.AddField("amount2",	nMatAmount[1].value);
		form.AddField("amount3",	nMatAmount[2].value);
		form.AddField("amount4",	nMatAmount[3].value);
		form.AddField("amount5",	nMatAmount[4].value);
		form.AddField("money",		nMoney);
		form.AddField("incmoney",	nIncMoney);
		
		string data = SIXCrypt.AES_encrypt( Encoding.Default.GetString(form.data), PFMgr.Inst.m_Account.strKey );
		
		peer.GetWForm().AddField( "id",	PFMgr.Inst.m_Account.strID );
		peer.GetWForm().AddField( "v", data );
		
		peer.url = PFWebMgr.strDomain + "/pizzaholic/automatsale";
		peer.SetCallback(PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed );
		
		PFWebMgr.Inst.Add(peer);

		form = null;
	}
}
