/*
 * Reports quest, daily-quest, reward and achievement changes to the server through the same
 * encrypt-and-queue path as the other send classes. The inner fields are URL-encoded,
 * AES-encrypted with the account key and sent as v next to the plain account id. Most sends are
 * queued under PFWebMgr.E_KEY.Quest, while the two achievement sends use the achievement id as
 * their key. The completion and reward sends also chain themselves: each passes the peer
 * GetLastPeer returns for the Quest key to AddSync, then registers itself with SetLastPeer. Array
 * parameters are read at fixed indexes with no length check.
 */
using UnityEngine;

public class PFWebSendQuest
{
	/// <summary>
	/// Builds exactly the request that Collect(nQuestID, 0, 0) builds: same fields, same
	/// questcollect endpoint, same key and no chaining.
	/// </summary>
	public static void Accept(int nQuestID)
	{
		if( !PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) 
			return;

		SIXWebPeer peer = SIXWebPeer.Create();

		WWWForm wForm = new WWWForm();

		wForm.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
		wForm.AddField("questid", nQuestID);
		wForm.AddField("collect1", 0);
		wForm.AddField("collect2", 0);

		string strData = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(wForm.data), PFMgr.Inst.m_Account.strKey );		


		peer.GetWForm().AddField( "id", PFMgr.Inst.m_Account.strID );
		peer.GetWForm().AddField( "v", strData );
		peer.url = PFWebMgr.strDomain + "/pizzaholic/questcollect";
		peer.SetCallback( PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed );
		
		// Queued under the Quest key but not chained: neither AddSync nor SetLastPeer is called,
		// so later chained sends do not link to this peer.
		PFWebMgr.Inst.Add( peer, PFWebMgr.E_KEY.Quest );
	}
	
	/// <summary>
	/// nItemIDs and nAmounts must each hold at least five entries; indexes 0 to 4 become itemid1 to
	/// itemid5 and amount1 to amount5. A shorter array throws IndexOutOfRangeException before
	/// anything is queued. Every value, including the inc* fields, is sent as given, with no
	/// tutorial zeroing.
	/// </summary>
	public static void Complete(int nQuestID, int nExp, int nAction,
	                            int nMoney, int nCash, int nSocial,
	                            int[] nItemIDs, int[] nAmounts,
	                            int nType,
	                            int nIncMoney, int nIncCash, int nIncSocial, int nIncExp)
	{
		if( !PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) 
			return;

		SIXWebPeer peer = SIXWebPeer.Create();

		WWWForm wForm = new WWWForm();
               
        wForm.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
        wForm.AddField("questid", nQuestID);
        wForm.AddField("exp", nExp);
        wForm.AddField("action", nAction);
        wForm.AddField("money", nMoney);
        wForm.AddField("cash", nCash);
        wForm.AddField("social", nSocial);
        wForm.AddField("itemid1", nItemIDs[0]);
        wForm.AddField("amount1", nAmounts[0]);
        wForm.AddField("itemid2", nItemIDs[1]);
        wForm.AddField("amount2", nAmounts[1]);
        wForm.AddField("itemid3", nItemIDs[2]);
        wForm.AddField("amount3", nAmounts[2]);
        wForm.AddField("itemid4", nItemIDs[3]);
        wForm.AddField("amount4", nAmounts[3]);
        wForm.AddField("itemid5", nItemIDs[4]);
        wForm.AddField("amount5", nAmounts[4]);
		wForm.AddField("type", nType);
		wForm.AddField("incmoney", nIncMoney);
		wForm.AddField("inccash", nIncCash);
		wForm.AddField("incsocial", nIncSocial);
		wForm.AddField("incexp", nIncExp);
             
		string strData = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(wForm.data), PFMgr.Inst.m_Account.strKey );		
		
		peer.GetWForm().AddField( "id", PFMgr.Inst.m_Account.strID );
		peer.GetWForm().AddField( "v", strData );
		peer.url = PFWebMgr.strDomain + "/pizzaholic/questcomplete";
		peer.SetCallback( PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed );
		// The peer is given whatever GetLastPeer returns for the Quest key before being passed to
		// SetLastPeer; fetching first means it receives the earlier peer rather than itself.
		peer.AddSync( PFWebMgr.Inst.GetLastPeer((int)PFWebMgr.E_KEY.Quest) );
		PFWebMgr.Inst.SetLastPeer( peer );
		PFWebMgr.Inst.Add( peer, PFWebMgr.E_KEY.Quest );
	}
	
	/// <summary>
	/// IsQuestComplete needs at least three entries, each sent as 1 or 0: {true, false, true} gives
	/// firstdailyquestcomplete=1, seconddailyquestcomplete=0 and thirddailyquestcomplete=1. The
	/// item arrays need five entries, as in Complete. Callers should note that nIncExp comes before
	/// nIncSocial here, the reverse of Complete's parameter order.
	/// </summary>
	public static void CompleteDaily(bool[] IsQuestComplete, int nExp, int nAction,
	                                 int nMoney, int nCash, int nSocial,
	                                 int[] nItemIDs, int[] nAmounts,
									 int nIncMoney, int nIncCash, int nIncExp, int nIncSocial)
	{
		if( !PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) 
			return;

		
		SIXWebPeer peer = SIXWebPeer.Create();

		WWWForm wForm = new WWWForm();
               
        wForm.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
		wForm.AddField("firstdailyquestcomplete", IsQuestComplete[0] == true ? 1 : 0);
		wForm.AddField("seconddailyquestcomplete", IsQuestComplete[1] == true ? 1 : 0);
		wForm.AddField("thirddailyquestcomplete", IsQuestComplete[2] == true ? 1 : 0);        
		wForm.AddField("exp", nExp);
        wForm.AddField("action", nAction);
        wForm.AddField("money", nMoney);
        wForm.AddField("cash", nCash);
        wForm.AddField("social", nSocial);
        wForm.AddField("itemid1", nItemIDs[0]);
        wForm.AddField("amount1", nAmounts[0]);
        wForm.AddField("itemid2", nItemIDs[1]);
        wForm.AddField("amount2", nAmounts[1]);
        wForm.AddField("itemid3", nItemIDs[2]);
        wForm.AddField("amount3", nAmounts[2]);
        wForm.AddField("itemid4", nItemIDs[3]);
        wForm.AddField("amount4", nAmounts[3]);
        wForm.AddField("itemid5", nItemIDs[4]);
        wForm.AddField("amount5", nAmounts[4]);
		wForm.AddField("incmoney", nIncMoney);
		wForm.AddField("inccash", nIncCash);
		wForm.AddField("incexp", nIncExp);
		wForm.AddField("incsocial", nIncSocial);

             
		string strData = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(wForm.data), PFMgr.Inst.m_Account.strKey );		
		
		peer.GetWForm().AddField( "id", PFMgr.Inst.m_Account.strID );
		peer.GetWForm().AddField( "v", strData );
		// Chained and keyed exactly like Complete, only the endpoint differs.
		peer.url = PFWebMgr.strDomain + "/pizzaholic/dailyquestcomplete";
		peer.SetCallback( PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed );
		peer.AddSync( PFWebMgr.Inst.GetLastPeer((int)PFWebMgr.E_KEY.Quest) );
		PFWebMgr.Inst.SetLastPeer( peer );
		PFWebMgr.Inst.Add( peer, PFWebMgr.E_KEY.Quest );
	}
	
	/// <summary>
	/// Sends the two collection counters for one quest; queued under the Quest key without
	/// chaining, like Accept.
	/// </summary>
	public static void Collect(int nQuestID, int nCollect1, int nCollect2)
	{
		if( !PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) 
			return;

		SIXWebPeer peer = SIXWebPeer.Create();

		WWWForm wForm = new WWWForm();

		wForm.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
		wForm.AddField("questid", nQuestID);
		wForm.AddField("collect1", nCollect1);
		wForm.AddField("collect2", nCollect2);
                
		string strData = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(wForm.data), PFMgr.Inst.m_Account.strKey );		
		
		peer.GetWForm().AddField( "id", PFMgr.Inst.m_Account.strID );
		peer.GetWForm().AddField( "v", strData );
		peer.url = PFWebMgr.strDomain + "/pizzaholic/questcollect";
		peer.SetCallback( PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed );
		
		PFWebMgr.Inst.Add( peer, PFWebMgr.E_KEY.Quest );
	}
	
	/// <summary>
	/// Sends the collect counters, the cash value and deccash to questcompletecash. deccash is
	/// zeroed while the tutorial is playing, and the request chains like Complete.
	/// </summary>
	public static void CompleteCash(int nQuestID, int nCollect1, int nCollect2, int nCash, int nDecCash)
	{
		if( !PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) 
			return;

		SIXWebPeer peer = SIXWebPeer.Create();

		WWWForm wForm = new WWWForm();

		wForm.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
		wForm.AddField("questid", nQuestID);
		wForm.AddField("collect1", nCollect1);
		wForm.AddField("collect2", nCollect2);
		wForm.AddField("cash", nCash);
		wForm.AddField("deccash", PFMgr.Inst.m_Tutorial.play ? 0 : nDecCash);
                
		string strData = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(wForm.data), PFMgr.Inst.m_Account.strKey );		
		
		peer.GetWForm().AddField( "id", PFMgr.Inst.m_Account.strID );
		peer.GetWForm().AddField( "v", strData );
		peer.url = PFWebMgr.strDomain + "/pizzaholic/questcompletecash";
		peer.SetCallback( PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed );
		peer.AddSync( PFWebMgr.Inst.GetLastPeer((int)PFWebMgr.E_KEY.Quest) );
		PFWebMgr.Inst.SetLastPeer( peer );
		PFWebMgr.Inst.Add( peer, PFWebMgr.E_KEY.Quest );
	}
	
	/// <summary>
	/// nCollect is read as [quest, counter] and must be at least 3 by 2. Row 0 feeds firstcollect1
	/// and firstfcollect2, row 1 feeds the second pair and row 2 feeds the third pair. A smaller
	/// array throws before anything is queued.
	/// </summary>
	public static void CompleteDailyCash(int[,] nCollect, int nCash, int nDecCash)
	{
		if( !PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) 
			return;

		
		SIXWebPeer peer = SIXWebPeer.Create();

		WWWForm wForm = new WWWForm();
               
        wForm.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
		wForm.AddField("firstcollect1", nCollect[0,0]);
		wForm.AddField("firstfcollect2", nCollect[0,1]);
        wForm.AddField("secondcollect1", nCollect[1,0]);
        wForm.AddField("secondcollect2", nCollect[1,1]);
        wForm.AddField("thirdcollect1", nCollect[2,0]);
        wForm.AddField("thirdcollect2", nCollect[2,1]);
        wForm.AddField("cash", nCash);
		// Same tutorial rule as CompleteCash: deccash goes out as 0 while the tutorial plays.
		wForm.AddField("deccash", PFMgr.Inst.m_Tutorial.play ? 0 : nDecCash);
             
		string strData = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(wForm.data), PFMgr.Inst.m_Account.strKey );		
		
		peer.GetWForm().AddField( "id", PFMgr.Inst.m_Account.strID );
		peer.GetWForm().AddField( "v", strData );
		peer.url = PFWebMgr.strDomain + "/pizzaholic/dailyquestcompletecash";
		peer.SetCallback( PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed );
		peer.AddSync( PFWebMgr.Inst.GetLastPeer((int)PFWebMgr.E_KEY.Quest) );
		PFWebMgr.Inst.SetLastPeer( peer );
		PFWebMgr.Inst.Add( peer, PFWebMgr.E_KEY.Quest );
	}
	
	/// <summary>
	/// Uses the same five-slot item arrays as Complete, plus a food inventory slot and a
	/// caller-supplied JSON string in data; it posts to rewarditem2 and chains under the Quest key.
	/// </summary>
	public static void RewandItem(int nExp, int nAction, int nMoney, int nCash, int nSocial, int[] nItemIDs, int[] nAmounts, int nFoodInvenSlot, int nIncMoney, int nIncCash, int nIncExp, int nIncSocial, string strJSON)
	{
		if( !PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) 
			return;
		
		SIXWebPeer peer = SIXWebPeer.Create();
		
		WWWForm wForm = new WWWForm();
		
		wForm.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
		wForm.AddField("exp", nExp);
		wForm.AddField("action", nAction);
		wForm.AddField("money", nMoney);
		wForm.AddField("cash", nCash);
		wForm.AddField("social", nSocial);
		wForm.AddField("itemid1", nItemIDs[0]);
		wForm.AddField("amount1", nAmounts[0]);
		wForm.AddField("itemid2", nItemIDs[1]);
		wForm.AddField("amount2", nAmounts[1]);
		wForm.AddField("itemid3", nItemIDs[2]);
		wForm.AddField("amount3", nAmounts[2]);
		wForm.AddField("itemid4", nItemIDs[3]);
		wForm.AddField("amount4", nAmounts[3]);
		wForm.AddField("itemid5", nItemIDs[4]);
		wForm.AddField("amount5", nAmounts[4]);
		wForm.AddField("foodinventoryslot", nFoodInvenSlot);		
		wForm.AddField("incmoney", nIncMoney);
		wForm.AddField("inccash", nIncCash);
		wForm.AddField("incexp", nIncExp);
		wForm.AddField("incsocial", nIncSocial);
		wForm.AddField("data", strJSON);

		string strData = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(wForm.data), PFMgr.Inst.m_Account.strKey );		
		
		peer.GetWForm().AddField( "id", PFMgr.Inst.m_Account.strID );
		peer.GetWForm().AddField( "v", strData );
		peer.url = PFWebMgr.strDomain + "/pizzaholic/rewarditem2";
		peer.SetCallback( PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed );
		peer.AddSync( PFWebMgr.Inst.GetLastPeer((int)PFWebMgr.E_KEY.Quest) );
		PFWebMgr.Inst.SetLastPeer( peer );
		PFWebMgr.Inst.Add( peer, PFWebMgr.E_KEY.Quest );
	}

	
	/// <summary>
	/// Uses the same 3 by 2 nCollect layout and field names as CompleteDailyCash but sends no
	/// currency and does not chain.
	/// </summary>
	public static void UpdateDailyQuest(int[,] nCollect)
	{
		if( !PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) 
			return;
		
		
		SIXWebPeer peer = SIXWebPeer.Create();
		
		WWWForm wForm = new WWWForm();
		
		wForm.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
		wForm.AddField("firstcollect1", nCollect[0,0]);
		wForm.AddField("firstfcollect2", nCollect[0,1]);
		wForm.AddField("secondcollect1", nCollect[1,0]);
		wForm.AddField("secondcollect2", nCollect[1,1]);
		wForm.AddField("thirdcollect1", nCollect[2,0]);
		wForm.AddField("thirdcollect2", nCollect[2,1]);
		
		string strData = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(wForm.data), PFMgr.Inst.m_Account.strKey );		
		
		peer.GetWForm().AddField( "id", PFMgr.Inst.m_Account.strID );
		peer.GetWForm().AddField( "v", strData );
		peer.url = PFWebMgr.strDomain + "/pizzaholic/dailyquestupdate";
		peer.SetCallback( PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed );
		
		PFWebMgr.Inst.Add( peer, PFWebMgr.E_KEY.Quest );
	}
	
	/// <summary>
	/// IsReward becomes 1 or 0, and nTarget is sent under the field name value.
	/// </summary>
	public static void UpdateAchievement(int nID, int nTarget, bool IsReward)
	{
		if( !PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) 
			return;
		
		SIXWebPeer peer = SIXWebPeer.Create();
		
		WWWForm wForm = new WWWForm();
               
        wForm.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
        wForm.AddField("achieveid", nID);
        wForm.AddField("value", nTarget);
        wForm.AddField("reward", IsReward ? 1 : 0);
             
		string strData = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(wForm.data), PFMgr.Inst.m_Account.strKey );		
		
		peer.GetWForm().AddField( "id", PFMgr.Inst.m_Account.strID );
		peer.GetWForm().AddField( "v", strData );
		peer.url = PFWebMgr.strDomain + "/pizzaholic/achievementupdate";
		peer.SetCallback( PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed );
		
		// Queued under nID itself rather than an E_KEY value, so each achievement id gets its own
		// key.
		PFWebMgr.Inst.Add( peer, nID );
	}
	
	
	/// <summary>
	/// Sends one interior item and one material item, each with an amount, instead of the five-slot
	/// arrays.
	/// </summary>
	public static void RewandItemAchievement(int nAchievementID, int nExp, int nAction,
	                            			int nMoney, int nCash,  int nSocial,
	                            			int nItemInterior, int nItemInteriorAmount,
											int nItemMaterial, int nItemMaterialAmount,
											int nIncMoney, int nIncCash)
	{
		if( !PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) 
			return;
		
		SIXWebPeer peer = SIXWebPeer.Create();
		
		WWWForm wForm = new WWWForm();
               
        wForm.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
        wForm.AddField("achieveid", nAchievementID);
        wForm.AddField("exp", nExp);
        wForm.AddField("action", nAction);
        wForm.AddField("money", nMoney);
        wForm.AddField("cash", nCash);
        wForm.AddField("social", nSocial);
        wForm.AddField("iteminterior", nItemInterior);
        wForm.AddField("iteminterioramount", nItemInteriorAmount);
        wForm.AddField("itemmaterial", nItemMaterial);
        wForm.AddField("itemmaterialamount", nItemMaterialAmount);
		wForm.AddField("incmoney", nIncMoney);
		wForm.AddField("inccash", nIncCash);
             
		string strData = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(wForm.data), PFMgr.Inst.m_Account.strKey );		
		
		peer.GetWForm().AddField( "id", PFMgr.Inst.m_Account.strID );
		peer.GetWForm().AddField( "v", strData );
		peer.url = PFWebMgr.strDomain + "/pizzaholic/rewarditemachievement";
		peer.SetCallback( PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed );
		// Joins the GetLastPeer/SetLastPeer chain of the quest reward sends yet is queued under
		// nAchievementID, so the chain and the queue key differ here.
		peer.AddSync( PFWebMgr.Inst.GetLastPeer((int)PFWebMgr.E_KEY.Quest) );
		PFWebMgr.Inst.SetLastPeer( peer );
		PFWebMgr.Inst.Add( peer, nAchievementID );
	}
}
