/*
 * Shows one achievement as a list row, with a reward button and one target row per goal, each with
 * a check mark. SetDlgItem builds the target rows from the achievement data and sizes the
 * background to fit them. Update redraws the check marks, the counter and the button only while
 * the update flag is set, and OnEnable and the update setter set it. OnClickReward marks the
 * achievement rewarded, grants and announces the reward for its first reward type, then reports
 * the user's new totals through PFWebSendQuest. The row object's name gets a "C_" or "N_" prefix
 * and the dialog's sort flag is raised each time that prefix changes.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("PizzaHolic/UI/DlgAchievementItem")]
public class PFDlgAchievementItem : MonoBehaviour	
{
	public QUADELORImage uiImageButtonBG;
	public QUADELORImage uiImageButtonIcon;
	public QUADELORImage uiImageComplete;
	public QUADELORImage uiImageClear;
	public QUADELORSliceImage uiImageBG;
	public QUADELORLabel uiLabelTitle;
	public QUADELORGrid uiGrid;
	public Collider collierButton;

	/// <summary>
	/// SetDlgItem stores the achievement here and points its dlgItem back at this row, so code
	/// holding the achievement can set update on this row.
	/// </summary>
	private S_Achievement m_stData;
	
    /// <summary>
    /// Kept so OnEnable can fetch the achievement again from the manager by ID; 0 means SetDlgItem
    /// has not run or was given null.
    /// </summary>
    private int m_nID;

	/// <summary>
	/// Target rows in the order Update indexes them: the event counter row first when eEvent is not
	/// None, then one row per nonzero entry of nCompleteIDs.
	/// </summary>
	private List<PFDlgAchievementItemTarget> m_listItem = new List<PFDlgAchievementItemTarget>();
	
	/// <summary>
	/// Starts true; Update redraws only while this is set and clears it when done.
	/// </summary>
	private bool m_IsUpdate = true;

	#region "Init"
	/// <summary>
	/// Write-only; setting it to true makes the next Update redraw the row.
	/// </summary>
	public bool update
	{
		set
		{
			if (m_IsUpdate != value)
				m_IsUpdate = value;
		}
	}

	public S_Achievement data
	{
		set {m_stData = value;}
		get {return m_stData;}
	}
    #endregion

	#region MonoBehaviour Functions
	void Start()
	{
	}

    void OnEnable()
    {
		// Does nothing while QUADELORMgr reports load, so data is not fetched mid-load.
		if (QUADELORMgr.Inst.load)
			return;

        if (m_nID != 0)
            m_stData = PFMgr.Inst.m_Achievement.Find(m_nID);
        
		m_IsUpdate = true;
		// Calls Update directly so the row is correct on the first visible frame.
		Update();
    }
	
	void Update()
	{
		if (m_stData == null)
			return;
		
		if (m_IsUpdate)
		{
			int nIndex = 0;
			bool bComplete = true;
			if (m_stData.stXml.eEvent != E_Log.None)
			{
				// Once the reward is claimed, the counter is forced to full, so the row stays
				// complete.
				if (m_stData.IsReward == true)
				{
					m_stData.vcTarget.value = m_stData.stXml.nComplete;
				}
				// Caps the shown count, e.g. value 7 with nComplete 5 shows "5/5" and the check;
				// value 3 shows "3/5", hides the check and marks the row incomplete.
				int nTargetValue = Mathf.Min(m_stData.vcTarget.value, m_stData.stXml.nComplete); 
				m_listItem[nIndex].uiLabelAmount.text = nTargetValue.ToString() + "/" + m_stData.stXml.nComplete.ToString();
				if (nTargetValue >= m_stData.stXml.nComplete)
				{
					m_listItem[nIndex].uiImageCheck.gameObject.SetActive(true);
				}
				else
				{
					m_listItem[nIndex].uiImageCheck.gameObject.SetActive(false);
					bComplete = false;
				}
				++nIndex;
			}
			for (int i = 0; i < m_stData.stXml.nCompleteIDs.Length; ++i)
			{
				// Zero IDs are skipped just as in SetDlgItem, which keeps nIndex in step with the
				// rows that were created.
				if (m_stData.stXml.nCompleteIDs[i] == 0)
					continue;
				// A child goal counts as met when that child's own value reaches its nComplete;
				// its amount label is hidden because only the check is shown.
				if (m_listItem[nIndex].stData.vcTarget.value >= m_listItem[nIndex].stData.stXml.nComplete)
				{
					m_listItem[nIndex].uiImageCheck.gameObject.SetActive(true);
				}
				else
				{
					m_listItem[nIndex].uiImageCheck.gameObject.SetActive(false);
					bComplete = false;
				}
				m_listItem[nIndex].uiLabelAmount.gameObject.SetActive(false);

				++nIndex;
			}
			
			// All targets are met. A rewarded row gets a disabled button and the clear mark. An
			// unrewarded row enables the button, shows a help hint, takes the "C_" prefix and asks
			// the dialog to sort.
			if (bComplete)
			{
				if (m_stData.IsReward == true)
				{
					uiImageButtonBG.spriteName = "Ui_Achievement_List_Reward_Btn01";
					collierButton.enabled = false;
					uiImageClear.gameObject.SetActive(true);
				}
				else
				{
					PFMgr.Inst.m_Help.ShowHelpSimple((int)E_Help_Simple.AcvOpenUI);
					uiImageButtonBG.spriteName = "Ui_Achievement_List_Reward_Btn00";
					collierButton.enabled = true;
					uiImageClear.gameObject.SetActive(false);

					gameObject.name = "C_" + m_stData.nID.ToString();	
					PFUIDataMgr.dlgAchievement.sort = true;		
				}

                // Runs on every redraw that finds all targets met, whether or not the reward was
                // claimed.
                PFMgr.Inst.m_Achievement.AddComplete(m_stData.nID);
			}
			else
			{
				// Something is unmet: the button is disabled and both marks are hidden.
				uiImageButtonBG.spriteName = "Ui_Achievement_List_Reward_Btn01";
				collierButton.enabled = false;
				uiImageComplete.gameObject.SetActive(false);
				uiImageClear.gameObject.SetActive(false);
			}
			m_IsUpdate = false;
		}
	}
	#endregion

	/// <summary>
	/// Acts only on index 0 of the reward arrays. id and nItemMaterialID stay 0 unless an interior
	/// or material reward sets them, and the web report below sends them as they are.
	/// </summary>
	void OnClickReward(GameObject go)
	{
		int id = 0;
		int nItemMaterialID = 0;
        string szString = string.Empty;
		S_ItemXML pstItem;
		S_MATERIAL pstData;
		
        // Only the Money and Cash cases set these; they go to the web report as amounts added.
        int nAddMoney = 0;
		int nAddCash = 0;
		
		gameObject.name = "N_" + m_stData.nID.ToString();
		PFUIDataMgr.dlgAchievement.sort = true;

		m_stData.IsReward = true;
		// dlgItem is normally this row, through SetDlgItem; setting update makes Update show the
		// rewarded state.
		if (null != m_stData.dlgItem)
		{
			m_stData.dlgItem.update = true;
		}
		
		switch(m_stData.stRewardXml.eType[0])
		{
			case E_Reward.Money:
				PFMgr.Inst.m_User.UpdateMoney(m_stData.stRewardXml.vcValue[0].value);
                // "n0" adds group separators, e.g. 12000 becomes "12,000" in an en-US culture.
                szString = string.Format(PFXmlMgr.Inst.m_xmlText.GetText("TEXT_GET_GOLD"), m_stData.stRewardXml.vcValue[0].value.ToString("n0"));
				PFUIDataMgr.dlgPopupAchievementRewardBasic.uiLabelMessage.text = szString;
				PFUIDataMgr.dlgPopupAchievementRewardBasic.uiImageIcon.spriteName = "Ui_Achievement_List_RewardIcon_Money";
				PFUIDataMgr.dlgPopupAchievementRewardBasic.uiImageIcon.MakePixelPerfect();
				PFUIDataMgr.dlgPopupAchievementRewardBasic.type = E_Reward.Money;
				PFUIDataMgr.dlgPopupAchievementRewardBasic.uiShow.show = true;
				
                nAddMoney += m_stData.stRewardXml.vcValue[0].value;
				
				break;
			case E_Reward.Social:
				PFMgr.Inst.m_User.UpdateSP(m_stData.stRewardXml.vcValue[0].value);
                szString = string.Format(PFXmlMgr.Inst.m_xmlText.GetText("TEXT_GET_SP"), m_stData.stRewardXml.vcValue[0].value.ToString("n0"));
				PFUIDataMgr.dlgPopupAchievementRewardBasic.uiLabelMessage.text = szString;
				PFUIDataMgr.dlgPopupAchievementRewardBasic.uiImageIcon.spriteName = "Ui_Achievement_List_RewardIcon_Social";
				PFUIDataMgr.dlgPopupAchievementRewardBasic.uiImageIcon.MakePixelPerfect();
				PFUIDataMgr.dlgPopupAchievementRewardBasic.type = E_Reward.Social;
				PFUIDataMgr.dlgPopupAchievementRewardBasic.uiShow.show = true;
				
				break;
			case E_Reward.Cash:
				PFMgr.Inst.m_User.UpdateCash(m_stData.stRewardXml.vcValue[0].value);
                szString = string.Format(PFXmlMgr.Inst.m_xmlText.GetText("TEXT_GET_CASH"), m_stData.stRewardXml.vcValue[0].value.ToString("n0"));
				PFUIDataMgr.dlgPopupAchievementRewardBasic.uiLabelMessage.text = szString;
				PFUIDataMgr.dlgPopupAchievementRewardBasic.uiImageIcon.spriteName = "Ui_Achievement_List_RewardIcon_Cash";
				PFUIDataMgr.dlgPopupAchievementRewardBasic.uiImageIcon.MakePixelPerfect();
				PFUIDataMgr.dlgPopupAchievementRewardBasic.type = E_Reward.Cash;
				PFUIDataMgr.dlgPopupAchievementRewardBasic.uiShow.show = true;
				
                nAddCash += m_stData.stRewardXml.vcValue[0].value;
				break;
			case E_Reward.Exp:
				                
                PFMgr.Inst.m_User.UpdateExp(m_stData.stRewardXml.vcValue[0].value);
				
                szString = string.Format(PFXmlMgr.Inst.m_xmlText.GetText("TEXT_GET_EXP"), m_stData.stRewardXml.vcValue[0].value.ToString("n0"));
				PFUIDataMgr.dlgPopupAchievementRewardBasic.uiLabelMessage.text = szString;
				PFUIDataMgr.dlgPopupAchievementRewardBasic.uiImageIcon.spriteName = "";
				PFUIDataMgr.dlgPopupAchievementRewardBasic.uiImageIcon.MakePixelPerfect();
				PFUIDataMgr.dlgPopupAchievementRewardBasic.type = E_Reward.Exp;
				PFUIDataMgr.dlgPopupAchievementRewardBasic.uiShow.show = true;
                break;
			case E_Reward.ItemInterior:
                PFMgr.Inst.m_Interior.AddInven(m_stData.stRewardXml.vcValue[0].value, 1, true);
                
				id = m_stData.stRewardXml.vcValue[0].value;
				// The message is the item's name followed by the TEXT_GET text.
				PFXmlMgr.Inst.m_xmlItem.GetItem(id, out pstItem);
				szString += pstItem.szName;
				szString += PFXmlMgr.Inst.m_xmlText.GetText("TEXT_GET");
				PFUIDataMgr.dlgPopupAchievementRewardBasic.uiLabelMessage.text = szString;
				PFUIDataMgr.dlgPopupAchievementRewardBasic.uiImageIcon.spriteName = "Ui_Achievement_List_RewardIcon_MiniGame";
				PFUIDataMgr.dlgPopupAchievementRewardBasic.uiImageIcon.MakePixelPerfect();
				PFUIDataMgr.dlgPopupAchievementRewardBasic.type = E_Reward.ItemInterior;
				PFUIDataMgr.dlgPopupAchievementRewardBasic.uiShow.show = true;
				
				break;
			case E_Reward.ItemMaterial:
				
                // If the food inventory cannot take the amount, this shows the inventory-full
                // popup, undoes IsReward and the "N_" name, and returns before the completion and
                // web calls.
                if (false == PFMgr.Inst.m_FoodInven.IsEnableAddItem(m_stData.stRewardXml.nReward[0], m_stData.stRewardXml.vcValue[0].value))
                {
                    PFUIDataMgr.dlgPopupSocialMsgOK.popType = (int)E_POPUP.FoodInvenFull0;
                    PFUIDataMgr.dlgPopupSocialMsgOK.SetText(string.Empty);
                    PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;
			
                    m_stData.IsReward = false;
                    gameObject.name = "C_" + m_stData.nID.ToString();
                    return;
                }

                PFMgr.Inst.m_FoodInven.AddItem(m_stData.stRewardXml.nReward[0], m_stData.stRewardXml.vcValue[0].value);
				
				nItemMaterialID = m_stData.stRewardXml.nReward[0];
				PFXmlMgr.Inst.m_xmlMaterial.GetData(nItemMaterialID, out pstData);
				szString += pstData.szName;
				szString += PFXmlMgr.Inst.m_xmlText.GetText("TEXT_GET");
				PFUIDataMgr.dlgPopupAchievementRewardBasic.uiLabelMessage.text = szString;
				PFUIDataMgr.dlgPopupAchievementRewardBasic.uiImageIcon.spriteName = "Ui_Achievement_List_RewardIcon_MiniGame";
				PFUIDataMgr.dlgPopupAchievementRewardBasic.uiImageIcon.MakePixelPerfect();
				PFUIDataMgr.dlgPopupAchievementRewardBasic.type = E_Reward.ItemMaterial;
				PFUIDataMgr.dlgPopupAchievementRewardBasic.uiShow.show = true;				
				
				break;
			// These types grant nothing and show no popup here, but they still reach the
			// completion and web calls below.
			case E_Reward.UnlockInterior:
				break;
			case E_Reward.UnlockMaterial:
				break;
			case E_Reward.Unlock2F:
				break;
			case E_Reward.UnlockMiniGame:	
				// Nothing is granted here; the popup receives the achievement's ID.
				szString += PFXmlMgr.Inst.m_xmlText.GetText("TEXT_MINIGAME_UNLOCK");
				PFUIDataMgr.dlgPopupAchievementRewardBasic.uiLabelMessage.text = szString;
				PFUIDataMgr.dlgPopupAchievementRewardBasic.uiImageIcon.spriteName = "Ui_Achievement_List_RewardIcon_MiniGame";
				PFUIDataMgr.dlgPopupAchievementRewardBasic.uiImageIcon.MakePixelPerfect();
				PFUIDataMgr.dlgPopupAchievementRewardBasic.id = m_stData.nID;
				PFUIDataMgr.dlgPopupAchievementRewardBasic.type = E_Reward.UnlockMiniGame;
				PFUIDataMgr.dlgPopupAchievementRewardBasic.uiShow.show = true;
				
				break;
			case E_Reward.MaxAP:
				
                PFMgr.Inst.m_User.UpdateMaxAP(m_stData.stRewardXml.nReward[0]);

				// The message is the max action point text, a space, vcValue[0], a space, then the
				// increase text.
				szString += PFXmlMgr.Inst.m_xmlText.GetText("TEXT_MAXACTIONPOINT");
                szString = szString + " " + m_stData.stRewardXml.vcValue[0].value.ToString() + " ";
                szString += PFXmlMgr.Inst.m_xmlText.GetText("TEXT_INCREASE");
				
				PFUIDataMgr.dlgPopupAchievementRewardBasic.uiLabelMessage.text = szString;
				PFUIDataMgr.dlgPopupAchievementRewardBasic.uiImageIcon.spriteName = "";
				PFUIDataMgr.dlgPopupAchievementRewardBasic.uiImageIcon.MakePixelPerfect();
				PFUIDataMgr.dlgPopupAchievementRewardBasic.type = E_Reward.MaxAP;
				PFUIDataMgr.dlgPopupAchievementRewardBasic.uiShow.show = true;
				break;
			case E_Reward.FoodMenu:
				// This type uses the menu popup, which is given the menu ID from nReward[0].
				szString += PFXmlMgr.Inst.m_xmlText.GetText("TEXT_MENU_UNLOCK");
				PFUIDataMgr.dlgPopupAchievementRewardMenu.uiLabelMessage.text = szString;
				PFUIDataMgr.dlgPopupAchievementRewardMenu.id = m_stData.stRewardXml.nReward[0];
				PFUIDataMgr.dlgPopupAchievementRewardMenu.uiShow.show = true;
					
				break;
            
		}

        // Reached for every reward type except the inventory-full return.
        PFMgr.Inst.m_Achievement.SetCompleteAddQuestList(m_stData.nID);
        
        // Sent after the update calls above, so the totals it reports include this reward.
        PFWebSendQuest.RewandItemAchievement(m_stData.nID, PFMgr.Inst.m_User.expTotal, PFMgr.Inst.m_User.ap, PFMgr.Inst.m_User.money, PFMgr.Inst.m_User.cash, PFMgr.Inst.m_User.sp, id,
            PFMgr.Inst.m_Interior.FindInvenItemAmount(id),
            nItemMaterialID, PFMgr.Inst.m_FoodInven.FindItemAmount(nItemMaterialID), nAddMoney, nAddCash);
	}

	/// <summary>
	/// Call this once when the row is created, before Update has data to work with. It creates the
	/// target rows in the same order and with the same skip rule that Update uses to index them.
	/// </summary>
	public void SetDlgItem(S_Achievement stData)
	{
        m_stData = stData;
		m_stData.dlgItem = this;

        m_nID = (stData != null) ? stData.nID : 0;

		
		if (m_stData.stXml.eEvent != E_Log.None)
		{
			// The event row keeps stData null; Update fills its counter from the parent
			// achievement.
			PFDlgAchievementItemTarget pstTarget = PFDlgAchievementItemTarget.Create((PFResource.FindUI("DlgAchievementItemTarget") as GameObject), uiGrid.transform);
			pstTarget.uiLabelTitle.text = stData.stXml.strTargetText;
			m_listItem.Add(pstTarget);	
		}
		
		for (int i = 0; i < m_stData.stXml.nCompleteIDs.Length; ++i)
		{
			if (m_stData.stXml.nCompleteIDs[i] == 0)
				continue;

			PFDlgAchievementItemTarget pstTarget = PFDlgAchievementItemTarget.Create((PFResource.FindUI("DlgAchievementItemTarget") as GameObject), uiGrid.transform);
			// The child row keeps the child achievement so that Update can read that child's
			// progress.
			S_Achievement pstChildData = PFMgr.Inst.m_Achievement.Find(m_stData.stXml.nCompleteIDs[i]);
			pstTarget.stData = pstChildData;
			pstTarget.uiLabelTitle.text = pstChildData.stXml.strText;
			
			m_listItem.Add(pstTarget);	
		}		

		// Only Money, Social, Cash and UnlockMiniGame set an icon here; other types keep the
		// sprite the row already has.
		switch(m_stData.stRewardXml.eType[0])
		{
			case E_Reward.Money:
				uiImageButtonIcon.spriteName = "Ui_Achievement_List_RewardIcon_Money";
				break;
			case E_Reward.Social:
				uiImageButtonIcon.spriteName = "Ui_Achievement_List_RewardIcon_Social";
				break;
			case E_Reward.Cash:
				uiImageButtonIcon.spriteName = "Ui_Achievement_List_RewardIcon_Cash";
				break;
			case E_Reward.Exp:
				break;
			case E_Reward.ItemInterior:
				break;
			case E_Reward.ItemMaterial:
				break;
			case E_Reward.UnlockInterior:
				break;
			case E_Reward.UnlockMaterial:
				break;
			case E_Reward.Unlock2F:
				break;
			case E_Reward.UnlockMiniGame:
				uiImageButtonIcon.spriteName = "Ui_Achievement_List_RewardIcon_MiniGame";
				break;
			case E_Reward.MaxAP:
				break;
		}
		uiImageButtonIcon.MakePixelPerfect();

        Vector3 vecScale = uiImageBG.vscale;
		// The height grows with the number of targets, e.g. 3 targets give 55 + 3 × 50 = 205.
		vecScale.y = 55f + m_listItem.Count * 50f;
		uiImageBG.vscale = vecScale;
		// Repositions only after all target rows exist, so the grid lays them all out.
		uiGrid.Reposition();
	}
}
