using UnityEngine;
using System.Text;

/// <summary>
/// Each method encrypts its fields with the account key and queues one request on PFWebMgr.
/// </summary>
public class PFWebSendFoodInven
{
	// 재료삭제
	public static void ItemDrop( int nItemID )
	{
		// If the web manager is missing or disabled, nothing is queued and neither callback ever
		// fires.
		if ( PFWebMgr.IsValid() == false  ||  PFWebMgr.Inst.enabled == false )	return;

		// 셋팅
		SIXWebPeer webPeer		= SIXWebPeer.Create();

		// 보낼 데이터 조합.
		WWWForm form			= new WWWForm();
		form.AddField( "charidx", PFMgr.Inst.m_Account.strIndex );
		form.AddField( "itemid",  nItemID );

		// 데이터 암호화.
		string strKey			= SIXCrypt.AES_encrypt( Encoding.Default.GetString( form.data ) , PFMgr.Inst.m_Account.strKey );

		// 조합.
		webPeer.GetWForm().AddField( "id", PFMgr.Inst.m_Account.strID );
		// Only "id" goes unencrypted next to "v"; charidx and itemid reach the server only inside
		// "v".
		webPeer.GetWForm().AddField( "v", strKey  );

		// domain + 서비스 실제 url
		webPeer.url				= PFWebMgr.strDomain + "/pizzaholic/foodinvenitemdrop";

		// 응답받는 콜백 설정.
		webPeer.SetCallback( PFWebMgr.Inst.m_recv.Success , PFWebMgr.Inst.m_recv.Failed );

		// 준비된 packet Add
		PFWebMgr.Inst.Add( webPeer );
	}

	// 슬롯 확장 
	public static void SlotExtend( int nSlot, 
								   int nCash,
								   int nDecCash )
	{	
		if ( PFWebMgr.IsValid() == false  ||  PFWebMgr.Inst.enabled == false )	return;
		
		// 셋팅
		SIXWebPeer webPeer		= SIXWebPeer.Create();
		
		// 보낼 데이터 조합.
		WWWForm form			= new WWWForm();
		form.AddField( "charidx", PFMgr.Inst.m_Account.strIndex );
		form.AddField( "slot", nSlot );
		form.AddField( "cash", nCash );
		// While the tutorial is playing, deccash is sent as 0 so the server deducts nothing; cash
		// is still sent as passed in.
		form.AddField( "deccash", PFMgr.Inst.m_Tutorial.play == true ? ( 0 ) : ( nDecCash ) );

		// 데이터 암호화.
		string strKey			= SIXCrypt.AES_encrypt( Encoding.Default.GetString( form.data ) , PFMgr.Inst.m_Account.strKey );
		
		// 조합.
		webPeer.GetWForm().AddField( "id", PFMgr.Inst.m_Account.strID );
		webPeer.GetWForm().AddField( "v", strKey  );
		
		// domain + 서비스 실제 url
		webPeer.url				= PFWebMgr.strDomain + "/pizzaholic/foodinvenslotextend";
		
		// 응답받는 콜백 설정.
		webPeer.SetCallback( PFWebMgr.Inst.m_recv.Success , PFWebMgr.Inst.m_recv.Failed );
		
		// 준비된 packet Add
		PFWebMgr.Inst.Add( webPeer );
	}

	// 재료 증설
	public static void IncAmount(	int nIncAmount, 
									int nCash,
									int nDecCash )
	{
		if ( PFWebMgr.IsValid() == false  ||  PFWebMgr.Inst.enabled == false )	return;
		
		// 셋팅
		SIXWebPeer webPeer		= SIXWebPeer.Create();
		
		// 보낼 데이터 조합.
		WWWForm form			= new WWWForm();
		form.AddField( "charidx", PFMgr.Inst.m_Account.strIndex );
		form.AddField( "incamount", nIncAmount );
		form.AddField( "cash", nCash );
		// Same tutorial rule as SlotExtend: deccash becomes 0 whenever m_Tutorial.play is true.
		form.AddField( "deccash", PFMgr.Inst.m_Tutorial.play == true ? ( 0 ) : ( nDecCash ) );
		
		// 데이터 암호화.
		string strKey			= SIXCrypt.AES_encrypt( Encoding.Default.GetString( form.data ) , PFMgr.Inst.m_Account.strKey );
		
		// 조합.
		webPeer.GetWForm().AddField( "id", PFMgr.Inst.m_Account.strID );
		webPeer.GetWForm().AddField( "v", strKey  );
		
		// domain + 서비스 실제 url
		webPeer.url				= PFWebMgr.strDomain + "/pizzaholic/foodinvenincamount";
		
		// 응답받는 콜백 설정.
		webPeer.SetCallback( PFWebMgr.Inst.m_recv.Success , PFWebMgr.Inst.m_recv.Failed );
		
		// 준비된 packet Add
		PFWebMgr.Inst.Add( webPeer );
	}
}
