/*
 * Queues reward, achievement and unlock notices and shows at most one of each kind per Update
 * call, and only while that kind's dialog is closed. GetReward looks up a reward definition in the
 * XML tables and checks that every material entry fits the food inventory. It then applies each
 * entry to the user, the inventories or the period items, and records item ids and resulting
 * totals in the caller's S_RewardAmount. GetJSON_PeriodItem lists the same period items with the
 * same index scheme, reward id times 100 plus a running counter, and an expiry three days after
 * the current game time.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class PFMgrReward
{
	/// <summary>
	/// First-in, first-out queue of reward dialogs; index 0 is always the next one shown.
	/// </summary>
	private List<S_RewardItem>	m_listReward	= new List<S_RewardItem>();
	private List<S_Achieve_Complete> m_listAchieve = new List<S_Achieve_Complete>();
	private List<S_Reward_Unlock> m_listRewardUnlock = new List<S_Reward_Unlock>();

	/// <summary>
	/// Gates only the reward queue; achievement and unlock popups are still shown when this is
	/// false.
	/// </summary>
	private bool				m_IsEnable		= true;

	public List<S_RewardItem> listReward		{ get { return m_listReward; } }
	public bool enable							{ get { return m_IsEnable; } set { m_IsEnable = value; } }

	//---------------------------------------------------------------------------------------------------
	// public 
	//---------------------------------------------------------------------------------------------------
	~PFMgrReward()
	{
		m_listReward	= null;
		m_listAchieve	= null;
	}

	public void Destroy()
	{
		m_listReward.Clear();
	}

	public void Update()
	{
		// While the friend index is anything but "0", nothing is shown or dequeued, so every queue
		// keeps its entries until the index returns to "0".
		if ("0" != PFMgr.Inst.m_Friend.index)
		{
			return;
		}

		// The queue waits while any of the three reward dialogs is showing, so they never overlap
		// and one entry is consumed per call.
		if (0 < m_listReward.Count && m_IsEnable && false == PFUIDataMgr.dlgQuest.uiShow.show && false == PFUIDataMgr.dlgReward.uiShow.show && false == PFUIDataMgr.dlgRewardUnlockItem.uiShow.show)
		{
			if(m_listReward[0].eType == E_RewardDlg.QuestComplete)
			{
				// The quest dialog object can be active while its uiShow flag is off; it is
				// deactivated before its fields are set and ShowWindow is called.
				if(PFUIDataMgr.dlgQuest.gameObject.activeSelf)
				{
					PFUIDataMgr.dlgQuest.gameObject.SetActive(false);
				}

				PFUIDataMgr.dlgQuest.complete = true;
				PFUIDataMgr.dlgQuest.questid = m_listReward[0].nQuestID;
				PFUIDataMgr.dlgQuest.ShowWindow(true);
				m_listReward.RemoveAt(0);
			}
			else if(m_listReward[0].eType == E_RewardDlg.CookLevelup || m_listReward[0].eType == E_RewardDlg.Levelup || m_listReward[0].eType == E_RewardDlg.Sizeup)
			{
				PFUIDataMgr.dlgReward.type = m_listReward[0].eType;
				PFUIDataMgr.dlgReward.rewardid = m_listReward[0].nRewardID;
				PFUIDataMgr.dlgReward.questid = m_listReward[0].nQuestID;
				PFUIDataMgr.dlgReward.foodid = m_listReward[0].nItemID;
				PFUIDataMgr.dlgReward.ShowWindow(true);
				m_listReward.RemoveAt(0);
			}
			else{
				// The entry is removed even when SetType returns false, so a type it rejects is
				// dropped without being shown.
				if(PFUIDataMgr.dlgRewardUnlockItem.SetType(m_listReward[0].eType))
				{
					PFUIDataMgr.dlgRewardUnlockItem.uiShow.show = true;
				}
				m_listReward.RemoveAt(0); 

			}
		}
		// Runs independently of the reward queue: one achievement is shown per call, and only
		// while the popup object is inactive.
		if (0 < m_listAchieve.Count && false == PFUIDataMgr.dlgPopupAchievement.gameObject.activeSelf)
		{
			PFMgr.Inst.m_Help.ShowHelpSimple(40);
			PFUIDataMgr.dlgPopupAchievement.uiLabelName.text = m_listAchieve[0].szTitle;
			PFUIDataMgr.dlgPopupAchievement.uiShow.show = true;
			m_listAchieve.RemoveAt(0);
			PFUIDataMgr.dlgMainUI.SetNewIcon(PFDlgMainUI.E_NEW.Achievement, true);
		}

		// Unlock popups are likewise consumed one per call, whenever that popup is not showing.
		if (0 < m_listRewardUnlock.Count && false == PFUIDataMgr.dlgPopupRewardUnlock.uiShow.show)
		{
			PFUIDataMgr.dlgPopupRewardUnlock.type = m_listRewardUnlock[0].eType;
			PFUIDataMgr.dlgPopupRewardUnlock.id = m_listRewardUnlock[0].nItemID;
			PFUIDataMgr.dlgPopupRewardUnlock.uiShow.show = true;
			m_listRewardUnlock.RemoveAt(0);
		}
	}

	public void AddReward(S_RewardItem stItem)
	{
		m_listReward.Add(stItem);
	}
	

	/// <summary>
	/// Returns true for id 0 and for an id missing from the XML, with nothing granted in either
	/// case; it returns false only when IsEnableGetReward rejects the reward, and then nothing is
	/// applied.
	/// </summary>
	public bool GetReward(int m_nRewardID, ref S_RewardAmount stAmount)
	{
		// Clears the output first; the other three arrays must be at least as long as nItemIDs.
		for(int i=0; i<stAmount.nItemIDs.Length; ++i)
		{
			stAmount.nItemIDs[i]	= 0;
			stAmount.nAmounts[i]	= 0;
			stAmount.nPItemIDs[i]	= 0;
			stAmount.nPAmounts[i]	= 0;
		}
		if(0 == m_nRewardID)
		{
			return true;
		}

		S_Reward	stReward;
		// Counts period items across all entries of this reward, in entry order. Example: reward
		// 12 with period entries of amount 2 and 1 gives indices 1200, 1201, 1202, matching the
		// idx list built by GetJSON_PeriodItem.
		int			nPeriodItemSel	= 0;
		if(PFXmlMgr.Inst.m_xmlReward.GetData(m_nRewardID, out stReward))
		{
			// The all-or-nothing check comes first, so a partly granted reward cannot occur.
			if(IsEnableGetReward(stReward))
			{
				for(int i=0; i<stReward.nRewardCnt; ++i)
				{
					switch(stReward.eType[i])
					{
						case E_Reward.Cash:
						{
							PFMgr.Inst.m_User.UpdateCash(stReward.vcValue[i].value);
						} break;
						case E_Reward.Exp:
						{
							PFMgr.Inst.m_User.UpdateExp(stReward.vcValue[i].value);
						} break;
						case E_Reward.Money:
						{
							PFMgr.Inst.m_User.UpdateMoney(stReward.vcValue[i].value);
						} break;
						case E_Reward.Social:
						{
							PFMgr.Inst.m_User.UpdateSP(stReward.vcValue[i].value);
						} break;
						case E_Reward.ItemInterior:
						{
							S_ItemXML stItemXML;
							if(PFXmlMgr.Inst.m_xmlItem.GetItem(stReward.nReward[i], out stItemXML))
							{
								S_ItemPackage stIP;
								if(PFXmlMgr.Inst.m_xmlItemPackage.GetData(stItemXML.dwItemID, out stIP))
								{
									// Slot i is overwritten for each variant, so only the last
									// variant's id and total remain at index i.
									for(int j=0; j<stIP.nVarCount; ++j)
									{
										PFMgr.Inst.m_Interior.AddInven(stIP.nVarID[j], stIP.nVarAmount[j], true);
										stAmount.nItemIDs[i]	= stIP.nVarID[j];
										// Stores the inventory total after adding, not the amount
										// granted.
										stAmount.nAmounts[i]	= PFMgr.Inst.m_Interior.FindInvenItemAmount(stIP.nVarID[j]);
									}
								}
								else
								{
									PFMgr.Inst.m_Interior.AddInven(stReward.nReward[i], stReward.vcValue[i].value, true);
									stAmount.nItemIDs[i]	= stReward.nReward[i];
									stAmount.nAmounts[i]	= PFMgr.Inst.m_Interior.FindInvenItemAmount(stAmount.nItemIDs[i]);
								}

								// The inventory new-icon is set only when the item exists in the
								// item table.
								PFUIDataMgr.dlgMainUI.SetNewIcon(PFDlgMainUI.E_NEW.Inventory, true);
							}
						} break;
						case E_Reward.ItemPeriod:
						{
							S_ItemXML stItemXML;
							if(PFXmlMgr.Inst.m_xmlItem.GetItem(stReward.nReward[i], out stItemXML))
							{
								stAmount.nPItemIDs[i] = stReward.nReward[i];
								stAmount.nPAmounts[i] = stReward.vcValue[i].value;
								// This break leaves the switch case, so a zero id grants no period
								// items.
								if(0 == stAmount.nPItemIDs[i])
								{
									break;
								}

								for(int j=0; j<stAmount.nPAmounts[i]; ++j)
								{
									// Each unit becomes a separate period item with its own index
									// and an expiry three days from now.
									PFMgr.Inst.m_ItemPeirod.AddInterior(GetPeriodItemIndex(m_nRewardID, nPeriodItemSel).ToString(), 0, stAmount.nPItemIDs[i], GetPeriodItemDateTime());
									++nPeriodItemSel;
								}
							}
						} break;
						case E_Reward.ItemMaterial:
						{
							PFMgr.Inst.m_FoodInven.UpdateItem(stReward.nReward[i], stReward.vcValue[i].value);
							stAmount.nItemIDs[i]	= stReward.nReward[i];
							stAmount.nAmounts[i]	= PFMgr.Inst.m_FoodInven.FindItemAmount(stAmount.nItemIDs[i]);
						} break;
						case E_Reward.UnlockMiniGame:
							break;
						case E_Reward.MaxAP:
						{
							PFMgr.Inst.m_User.UpdateMaxAP(stReward.vcValue[i].value);
						} break;
						case E_Reward.IncreaseFoodInven:
						{
							// Ignores the entry's value and passes the mastery size-up total
							// instead.
							PFMgr.Inst.m_FoodInven.CheckIncInven(PFMgr.Inst.m_FoodMastery.totalsizeup);
						} break;
					}
				}

				return true;
			}
			return false;
		}
		return true;
	}
	/// <summary>
	/// Checks only material entries with a non-zero id; the first entry that does not fit makes the
	/// whole reward fail.
	/// </summary>
	private bool IsEnableGetReward(S_Reward stData)
	{
		bool bResult = true;
		for(int i=0; i<stData.nRewardCnt; ++i)
		{
			if(E_Reward.ItemMaterial == stData.eType[i] && 0 != stData.nReward[i] && false == PFMgr.Inst.m_FoodInven.IsEnableAddItem(stData.nReward[i], stData.vcValue[i].value))
			{
				bResult = false;
				break;
			}
		}
		return bResult;
	}

	/// <summary>
	/// Deduplicates only against achievements still queued; once an achievement has been shown and
	/// dequeued, the same id can be queued again.
	/// </summary>
	public void AddAchieve(int nAchieveID, string szTitle)
	{
		foreach(S_Achieve_Complete stAchieveData in m_listAchieve)
		{
			if(nAchieveID == stAchieveData.nAchieveID)
			{
				return;
			}
		}

		S_Achieve_Complete stAchieve = new S_Achieve_Complete();
		stAchieve.nAchieveID = nAchieveID;
		stAchieve.szTitle = szTitle;
		m_listAchieve.Add(stAchieve);
	}

	public void AddRewardUnlock(S_Reward_Unlock stData)
	{
		m_listRewardUnlock.Add(stData);
	}

	/// <summary>
	/// Does nothing if a reward for this quest is already queued, or if the quest is not in the
	/// XML.
	/// </summary>
	public void CheckClear(int nQuestID)
	{
		for(int i=0; i<m_listReward.Count; ++i)
		{
			if(nQuestID == m_listReward[i].nQuestID)
			{
				return;
			}
		}

		S_QuestXml	stData;
		if(PFXmlMgr.Inst.m_xmlQuest.GetData(nQuestID, out stData))
		{
			S_RewardItem	stReward;
			stReward.eType		= E_RewardDlg.QuestComplete;
			stReward.nRewardID	= stData.nRewardID;
			stReward.nQuestID	= nQuestID;
			stReward.nItemID	= 0;
			AddReward(stReward);
		}
	}

	/// <summary>
	/// Only reads the definition and grants nothing; Cash and Money entries are summed, every other
	/// type is ignored, and both outputs stay 0 when it returns false.
	/// </summary>
	public bool GetRewardValue(int nRewardID, ref int nIncMoney, ref int nIncCash)
	{
		nIncCash = 0;
		nIncMoney = 0;
		S_Reward	stReward;
		if(0 != nRewardID && PFXmlMgr.Inst.m_xmlReward.GetData(nRewardID, out stReward))
		{
			for(int i=0; i<stReward.nRewardCnt; ++i)
			{
				switch(stReward.eType[i])
				{
				case E_Reward.Cash:
					{
						nIncCash = nIncCash + stReward.vcValue[i].value;
					} break;
				case E_Reward.Money:
					{
						nIncMoney = nIncMoney + stReward.vcValue[i].value;
					} break;
					
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Emits parallel id and idx arrays with one element per unit. Example: reward 7, nPItemIDs
	/// {0,501}, nPAmounts {0,2} gives "id":[501,501] and "idx":[700,701], and datetimeend is
	/// written in UTC.
	/// </summary>
	public static string GetJSON_PeriodItem(int nRewardID, S_RewardAmount stRewardAmount)
	{
		string strResult = "{";

		DateTime dtEnd = GetPeriodItemDateTime();

		int nCTCnt = 0;
		nCTCnt = 0;
		strResult += "\"id\":[";
		for(int i=0; i<stRewardAmount.nPItemIDs.Length; ++i)
		{
			if(0 == stRewardAmount.nPItemIDs[i])	continue;
			for(int j=0; j<stRewardAmount.nPAmounts[i]; ++j)
			{
				if(0 < nCTCnt)	strResult += ",";
				strResult += stRewardAmount.nPItemIDs[i].ToString();
				nCTCnt++;
			}
		}
		strResult += "],";

		// idx
		nCTCnt = 0;
		strResult += "\"idx\":[";
		for(int i=0; i<stRewardAmount.nPItemIDs.Length; ++i)
		{
			if(0 == stRewardAmount.nPItemIDs[i])	continue;
			for(int j=0; j<stRewardAmount.nPAmounts[i]; ++j)
			{
				if(0 < nCTCnt)	strResult += ",";
				strResult += GetPeriodItemIndex(nRewardID, nCTCnt).ToString();
				nCTCnt++;
			}
		}
		strResult += "],";

		// datetimeend
		strResult += "\"datetimeend\":\"" + GetPeriodItemDateTime().ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss") + "\"";

		strResult += "}";

		return strResult;
	}

	private static int GetPeriodItemIndex(int nRewardID, int nSel)
	{
		// Example: reward 12 and nSel 3 give 1203; indices stay inside the reward's own block only
		// while nSel is below 100.
		return nRewardID*100 + nSel;
	}
	private static DateTime GetPeriodItemDateTime()
	{
		// Three days after PFTimeManager's current time.
		return PFTimeManager.Inst.dateTimeNow.AddDays(3);
	}
}
