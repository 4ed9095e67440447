/*
 * Sends mail actions to the server: sending an item, claiming one mail, claiming all mail and
 * refreshing mail info. The methods use the same guarded, encrypted request pattern as the machine
 * sender: the inner form is AES-encrypted with the account key and posted as "v" beside the plain
 * account ID. Unlike most senders, each method routes success to its own receiver handler, and
 * MailInfoRefresh queues through AddASync rather than Add.
 */
using UnityEngine;
using System.Text;

public class PFWebSendMail
{
	/// <summary>
	/// 메일 보내기
	/// </summary>
	public static void SendMail( string strSendIndex, string strRecvIndex, int nItemID, int nAmount )
	{
		if( false == PFWebMgr.IsValid() || false == PFWebMgr.Inst.enabled )
			return;

		SIXWebPeer peer = SIXWebPeer.Create();
		
		WWWForm form = new WWWForm();
		// The sender index comes from the caller rather than from PFMgr.Inst.m_Account. The
		// payload is still encrypted with the current account's key and posted under its ID.
		form.AddField("charidx",		strSendIndex );
		form.AddField("recvcharidx",	strRecvIndex );
		form.AddField("itemid",			nItemID);
		form.AddField("amount",			nAmount);
		
		string data = SIXCrypt.AES_encrypt( Encoding.Default.GetString(form.data), PFMgr.Inst.m_Account.strKey );
		
		peer.GetWForm().AddField( "id",	PFMgr.Inst.m_Account.strID );
		peer.GetWForm().AddField( "v", data );
		
		peer.url = PFWebMgr.strDomain + "/pizzaholic/sendmail";
		peer.SetCallback( PFWebMgr.Inst.m_recv.SendMailSuccess, PFWebMgr.Inst.m_recv.Failed );
		
		PFWebMgr.Inst.Add(peer);

		form = null;
	}

	/// <summary>
	/// 메일 받기
	/// </summary>
	public static void GetMail( string strMailIdx, int nMaterialID, int nItemID, int nAmount, int nMoney, int nCash, int nSocial, int nIncMoney, int nIncCash )
	{
		if( false == PFWebMgr.IsValid() || false == PFWebMgr.Inst.enabled )
			return;

		SIXWebPeer peer = SIXWebPeer.Create();
		
		WWWForm form = new WWWForm();
		form.AddField("charidx",	PFMgr.Inst.m_Account.strIndex );
		// All nine arguments are forwarded unchanged with no checks, so zero or negative counts
		// reach the server as given.
		form.AddField("mailidx",	strMailIdx);
		form.AddField("materialid",	nMaterialID);
		form.AddField("itemid",		nItemID);
		form.AddField("amount",		nAmount);
		form.AddField("money",		nMoney);
		form.AddField("cash",		nCash);
		form.AddField("social",		nSocial);
		form.AddField("incmoney",	nIncMoney);
		form.AddField("inccash",	nIncCash);
		
		string data = SIXCrypt.AES_encrypt( Encoding.Default.GetString(form.data), PFMgr.Inst.m_Account.strKey );
		
		peer.GetWForm().AddField( "id",	PFMgr.Inst.m_Account.strID );
		peer.GetWForm().AddField( "v", data );
		
		peer.url = PFWebMgr.strDomain + "/pizzaholic/getmail";
		peer.SetCallback( PFWebMgr.Inst.m_recv.GetMailSuccess, PFWebMgr.Inst.m_recv.Failed );
		
		PFWebMgr.Inst.Add(peer);

		form = null;
	}

	/// <summary>
	/// 메일 모두 받기
	/// </summary>
	public static void GetAllMail()
	{
		if( false == PFWebMgr.IsValid() || false == PFWebMgr.Inst.enabled )
			return;

		SIXWebPeer peer = SIXWebPeer.Create();
		
		WWWForm form = new WWWForm();
		// The request names no individual mail; only the character index is encrypted and sent.
		form.AddField("charidx",	PFMgr.Inst.m_Account.strIndex );
		
		string data = SIXCrypt.AES_encrypt( Encoding.Default.GetString(form.data), PFMgr.Inst.m_Account.strKey );
		
		peer.GetWForm().AddField( "id",	PFMgr.Inst.m_Account.strID );
		peer.GetWForm().AddField( "v", data );
		
		peer.url = PFWebMgr.strDomain + "/pizzaholic/getmailall";
		peer.SetCallback( PFWebMgr.Inst.m_recv.GetAllMailSuccess, PFWebMgr.Inst.m_recv.Failed );
		
		PFWebMgr.Inst.Add(peer);

		form = null;
	}

	/// <summary>
	/// 메일 정보 갱신
	/// </summary>
	public static void MailInfoRefresh()
	{
		if( false == PFWebMgr.IsValid() || false == PFWebMgr.Inst.enabled )
			return;

		SIXWebPeer peer = SIXWebPeer.Create();
		
		WWWForm form = new WWWForm();
		form.AddField("charidx",	PFMgr.Inst.m_Account.strIndex );
		
		string data = SIXCrypt.AES_encrypt( Encoding.Default.GetString(form.data), PFMgr.Inst.m_Account.strKey );
		
		peer.GetWForm().AddField( "id",	PFMgr.Inst.m_Account.strID );
		peer.GetWForm().AddField( "v", data );
		
		peer.url = PFWebMgr.strDomain + "/pizzaholic/mailinfo";
		peer.SetCallback( PFWebMgr.Inst.m_recv.MailInfoRefreshSuccess, PFWebMgr.Inst.m_recv.Failed );
		
		// This is the only request in the file queued with AddASync instead of Add, and its result
		// is delivered to MailInfoRefreshSuccess.
		PFWebMgr.Inst.AddASync(peer);
		
		form = null;
	}
}
