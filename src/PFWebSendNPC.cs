/*
 * Sends employee actions to the server: hiring, recording a training timer, shortening that timer
 * and trading materials. Each method checks the web manager and builds an inner form that starts
 * with the account's character index. It AES-encrypts that form with the account key, posts it as
 * "v" with the plain account ID, and queues it with the generic Success and Failed handlers.
 * Timestamps are converted to UTC text before sending, and one cost field is zeroed while the
 * tutorial plays.
 */
using System;
using UnityEngine;
using System.Text;

// NPC종업원
public class PFWebSendNPC
{
	/// <summary>
	/// 종업원 고용
	/// </summary>
	public static void Employment( E_NPC eType, E_NPC_GRADE eGrade, E_NPC_COLOR eColor, E_NPC_GENDER eGender, int nMastery, E_NPC_SKILL[] eSkillType )
	{
		if( false == PFWebMgr.IsValid() || false == PFWebMgr.Inst.enabled )
			return;

		SIXWebPeer peer = SIXWebPeer.Create();
		
		WWWForm form = new WWWForm();
		form.AddField("charidx",	PFMgr.Inst.m_Account.strIndex );
		// Enums are sent as their underlying integer values, so renumbering E_NPC, E_NPC_GRADE,
		// E_NPC_COLOR or E_NPC_GENDER changes what the server receives.
		form.AddField("type",	(int)eType );
		form.AddField("grade",	(int)eGrade );
		form.AddField("color",	(int)eColor );
		form.AddField("gender",	(int)eGender );
		form.AddField("mastery", nMastery );
		// Each of the five skill slots is read only when the array is long enough, and 0 is sent
		// otherwise. A two-entry array sends skill1 and skill2 and zeros for skill3 to skill5.
		// Entries past the fifth are dropped, and a null array throws before anything is queued.
		form.AddField("skill1",	0 < eSkillType.Length ? (int)eSkillType[0] : 0 );
		form.AddField("skill2",	1 < eSkillType.Length ? (int)eSkillType[1] : 0 );
		form.AddField("skill3",	2 < eSkillType.Length ? (int)eSkillType[2] : 0 );
		form.AddField("skill4",	3 < eSkillType.Length ? (int)eSkillType[3] : 0 );
		form.AddField("skill5",	4 < eSkillType.Length ? (int)eSkillType[4] : 0 );
		
		string data = SIXCrypt.AES_encrypt( Encoding.Default.GetString(form.data), PFMgr.Inst.m_Account.strKey );
		
		peer.GetWForm().AddField( "id",	PFMgr.Inst.m_Account.strID );
		peer.GetWForm().AddField( "v", data );
		
		peer.url = PFWebMgr.strDomain + "/pizzaholic/npcemployment";
		peer.SetCallback( PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed );
		
		PFWebMgr.Inst.Add(peer);

		form = null;
	}

	/// <summary>
	/// 종업원 훈련 요청
	/// </summary>
	public static void EmploymentUpdateTime( DateTime dateTime )
	{
		if( false == PFWebMgr.IsValid() || false == PFWebMgr.Inst.enabled )
			return;

		SIXWebPeer peer = SIXWebPeer.Create();
		
		WWWForm form = new WWWForm();
		form.AddField("charidx",	PFMgr.Inst.m_Account.strIndex );
		// This uses the same UTC conversion and 24-hour "yyyy-MM-dd HH:mm:ss" format as the salad
		// bar start time.
		form.AddField("datetime", dateTime.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss"));
		
		string data = SIXCrypt.AES_encrypt( Encoding.Default.GetString(form.data), PFMgr.Inst.m_Account.strKey );
		
		peer.GetWForm().AddField( "id",	PFMgr.Inst.m_Account.strID );
		peer.GetWForm().AddField( "v", data );
		
		peer.url = PFWebMgr.strDomain + "/pizzaholic/npcemploymentupdatetime";
		peer.SetCallback( PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed );
		
		PFWebMgr.Inst.Add(peer);

		form = null;
	}

	/// <summary>
	/// 종업원 훈련 소비요청 (아이템 사용 혹은 캐쉬로 사용)
	/// </summary>
	public static void EmploymentReduceTime( DateTime dateTime, int nItemID, int nAmount, int nCash, int nDecCash )
	{
		if( false == PFWebMgr.IsValid() || false == PFWebMgr.Inst.enabled )
			return;

		SIXWebPeer peer = SIXWebPeer.Create();
		
		WWWForm form = new WWWForm();
		form.AddField("charidx",	PFMgr.Inst.m_Account.strIndex );
		form.AddField("datetime", dateTime.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss"));
		form.AddField("itemid",		nItemID);
		form.AddField("amount",		nAmount);
		form.AddField("cash",		nCash);
		// tuto
		form.AddField("deccash",	PFMgr.Inst.m_Tutorial.play ? 0 : nDecCash );
		
		string data = SIXCrypt.AES_encrypt( Encoding.Default.GetString(form.data), PFMgr.Inst.m_Account.strKey );
		
		peer.GetWForm().AddField( "id",	PFMgr.Inst.m_Account.strID );
		peer.GetWForm().AddField( "v", data );
		
		peer.url = PFWebMgr.strDomain + "/pizzaholic/npcemploymentreducetime";
		peer.SetCallback( PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed );
		
		PFWebMgr.Inst.Add(peer);

		form = null;
	}

	/// <summary>
	/// 재료 교환
	/// </summary>
	public static void TradeMaterial( int nMaterialID1, int nAmount1, int nMaterialID2, int nAmount2, int nMoney, int nActionPoint )
	{
		if( false == PFWebMgr.IsValid() || false == PFWebMgr.Inst.enabled )
			return;

		SIXWebPeer peer = SIXWebPeer.Create();
		
		WWWForm form = new WWWForm();
		form.AddField("charidx",	PFMgr.Inst.m_Account.strIndex );
		// Two material ID and amount pairs are sent in order, followed by money and action points,
		// all forwarded without checks.
		form.AddField("materialid1", nMaterialID1 );
		form.AddField("amount1",	 nAmount1 );
		form.AddField("materialid2", nMaterialID2 );
		form.AddField("amount2",	 nAmount2 );
		form.AddField("money",		 nMoney );
		form.AddField("actionpoint", nActionPoint );
		
		string data = SIXCrypt.AES_encrypt( Encoding.Default.GetString(form.data), PFMgr.Inst.m_Account.strKey );
		
		peer.GetWForm().AddField( "id",	PFMgr.Inst.m_Account.strID );
		peer.GetWForm().AddField( "v", data );
		
		peer.url = PFWebMgr.strDomain + "/pizzaholic/npctradematerial";
		peer.SetCallback( PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed );
		
		PFWebMgr.Inst.Add(peer);

		form = null;
	}
}
