/*
 * Requests ranking lists and claims the ranking reward. The four ranking queries send only the
 * character index, each with its own success handler on m_recv, and are handed to
 * PFWebMgr.AddASync instead of Add. The reward claim carries currency values, shows the wait
 * dialog and then goes through Add. Every request uses the same encrypted v plus plain id form as
 * the other send classes.
 */
using UnityEngine;

public class PFWebSendRank
{
	/// <summary>
	/// Only queues the request; reading the returned list is left entirely to RankInteriorSuccess.
	/// </summary>
	public static void RankInterior()
	{
		if( !PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) 
			return;
		
		SIXWebPeer peer = SIXWebPeer.Create();
		
		WWWForm wForm = new WWWForm();
               
        wForm.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
             
		string strData = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(wForm.data), PFMgr.Inst.m_Account.strKey );		
		
		peer.GetWForm().AddField( "id", PFMgr.Inst.m_Account.strID );
		peer.GetWForm().AddField( "v", strData );
		peer.url = PFWebMgr.strDomain + "/pizzaholic/interiorranking";
		peer.SetCallback( PFWebMgr.Inst.m_recv.RankInteriorSuccess, PFWebMgr.Inst.m_recv.Failed );
		
		// AddASync is used here, while the sends that change state go through Add or a keyed Add.
		PFWebMgr.Inst.AddASync( peer );
	}
	
	/// <summary>
	/// Same as RankInterior except for the likeitranking endpoint and the RankRecommandSuccess
	/// handler.
	/// </summary>
	public static void RankRecommand()
	{
		if( !PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) 
			return;
		
		SIXWebPeer peer = SIXWebPeer.Create();
		
		WWWForm wForm = new WWWForm();
               
        wForm.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
             
		string strData = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(wForm.data), PFMgr.Inst.m_Account.strKey );		
		
		peer.GetWForm().AddField( "id", PFMgr.Inst.m_Account.strID );
		peer.GetWForm().AddField( "v", strData );
		peer.url = PFWebMgr.strDomain + "/pizzaholic/likeitranking";
		peer.SetCallback( PFWebMgr.Inst.m_recv.RankRecommandSuccess, PFWebMgr.Inst.m_recv.Failed );
		
		PFWebMgr.Inst.AddASync( peer );
	}
	
	public static void RankSales()
	{
		if( !PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) 
			return;
		
		SIXWebPeer peer = SIXWebPeer.Create();
		
		WWWForm wForm = new WWWForm();
               
        wForm.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
             
		string strData = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(wForm.data), PFMgr.Inst.m_Account.strKey );		
		
		peer.GetWForm().AddField( "id", PFMgr.Inst.m_Account.strID );
		peer.GetWForm().AddField( "v", strData );
		peer.url = PFWebMgr.strDomain + "/pizzaholic/salesvolumeranking";
		peer.SetCallback( PFWebMgr.Inst.m_recv.RankSalesSuccess, PFWebMgr.Inst.m_recv.Failed );
		
		PFWebMgr.Inst.AddASync( peer );
	}
	
	/// <summary>
	/// Identical to RankSales except for the salesvolumerankingbackup endpoint and the
	/// RankSalesWeekSuccess handler.
	/// </summary>
	public static void RankSalesWeek()
	{
		if( !PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) 
			return;
		
		SIXWebPeer peer = SIXWebPeer.Create();
		
		WWWForm wForm = new WWWForm();
               
        wForm.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
             
		string strData = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(wForm.data), PFMgr.Inst.m_Account.strKey );		
		
		peer.GetWForm().AddField( "id", PFMgr.Inst.m_Account.strID );
		peer.GetWForm().AddField( "v", strData );
		peer.url = PFWebMgr.strDomain + "/pizzaholic/salesvolumerankingbackup";
		peer.SetCallback( PFWebMgr.Inst.m_recv.RankSalesWeekSuccess, PFWebMgr.Inst.m_recv.Failed );
		
		PFWebMgr.Inst.AddASync( peer );
	}
	
	
	/// <summary>
	/// money, cash, incmoney and inccash are sent as given; no tutorial zeroing applies here.
	/// </summary>
	public static void RankReward(int nMoney, int nCash, int nIncMoney, int nIncCash)
	{
		if( !PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) 
			return;
		
		SIXWebPeer peer = SIXWebPeer.Create();
		
		WWWForm wForm = new WWWForm();
               
		wForm.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
        wForm.AddField("money", nMoney);
        wForm.AddField("cash", nCash);
        wForm.AddField("incmoney", nIncMoney);
		wForm.AddField("inccash", nIncCash);
             
		string strData = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(wForm.data), PFMgr.Inst.m_Account.strKey );		
		
		peer.GetWForm().AddField( "id", PFMgr.Inst.m_Account.strID );
		peer.GetWForm().AddField( "v", strData );
		peer.url = PFWebMgr.strDomain + "/pizzaholic/salesvolumerankreward";
		peer.SetCallback( PFWebMgr.Inst.m_recv.RankRewardSuccess, PFWebMgr.Inst.m_recv.Failed );
		
		// The wait dialog is shown only after the guard has passed, so an early return never shows
		// it. Nothing in this method hides it again, so that is left to code outside it.
		PFUIDataMgr.dlgWaitState.gameObject.SetActive(true);
		
		PFWebMgr.Inst.Add( peer);
	}
}
