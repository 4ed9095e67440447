/*
 * Drives one slot of the employment window: SetDlgItem shows either an empty slot, locked below a
 * required totalsizeup level, or a worker with body sprites, grade labels and skill icons. A click
 * selects the slot only after the window's countdown has run out or during the tutorial, recording
 * it in the window's dlgSelItem and showing the price for the current cook level; otherwise it
 * forwards to the window's refresh handler. The select button charges that price, hands the
 * selection and worker to the employment popup, then clears the selection. _GetReqLV supplies the
 * level gate for each npcType.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/UI/DlgNPCEmploymentItem")]
public class PFDlgNPCEmploymentItem : MonoBehaviour
{
    public GameObject                   goSelect;
    public GameObject                   goEnable;
    public GameObject                   goDisable;
    public GameObject                   goLock;
    public GameObject                   goChef;
    public GameObject                   goServer;
    public QUADELORLabel                   uiLabelSelect;
    public QUADELORLabel                   uiLabelLockLV;
    public QUADELORImage                   uiImageGrade;
    public QUADELORImage[]                 uiImageSkills;
    public QUADELORImage[]                 uiImageGoodBad;
    public QUADELORLabel[]                 uiLabelGrades;
	public QUADELORImage				    uiImageScroll;
	public QUADELORImage				    uiImageIcon;
	public QUADELORImage				    uiImageTitle;
    public QUADELORSquirmScale             uiSquirmHire;
	public QUADELORImage				    uiImageState;
	public QUADELORLabel				    uiLabelPrice;
    public QUADELORSpriteRenderer[]        uiSpriteRendererChef;
    public QUADELORSpriteRenderer[]        uiSpriteRendererServe;

    /// <summary>
    /// Overwritten by the window's Awake with this slot's index cast to E_NPC.
    /// </summary>
    public E_NPC                        npcType = E_NPC.PizzaChef;
	/// <summary>
	/// npc정보
	/// </summary>
	private S_Worker m_stWorker;

    private void Start()
    {
        if(null != uiLabelSelect)
        {
            uiLabelSelect.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_CHOICE");
        }
    }

    private void OnDisable()
    {
        if(!QUADELORMgr.IsValid())
        {
            return;
        }

        // Cleared on every disable once the manager is valid, so the slot shows no worker data
        // until SetDlgItem runs again, which the window's show setter does on each reopen.
        m_stWorker = null;

        if(QUADELORMgr.Inst.load)
        {
            return;
        }
    }

    private void OnClick(GameObject go)
    {
        PFSoundMgr.Inst.Play("10");
        
        // totalSec is 0 or below once the window's countdown has expired.
        if(0 >= PFUIDataMgr.dlgNPCEmployment.totalSec || PFMgr.Inst.m_Tutorial.play)
        {
            // The previous highlight goes off before the lock check, so on a locked slot
            // dlgSelItem still names the old item though it no longer looks selected.
            if(null != PFUIDataMgr.dlgNPCEmployment.dlgSelItem)
            {
                PFUIDataMgr.dlgNPCEmployment.dlgSelItem.goSelect.SetActive(false);
            }
            
            int reqLV = _GetReqLV();
            // A positive required level means the slot is still locked, and the click ends here.
            if(0 < reqLV)
            {
                return;
            }
            
            if(null != goSelect)
            {
                goSelect.SetActive(true);
            }
            
            PFUIDataMgr.dlgNPCEmployment.dlgSelItem = this;
            
            if(null != uiLabelPrice)
            {
                // The price depends only on the cook level, not on which slot was clicked.
                uiLabelPrice.text = PFConfig.GetEmployeePrice(PFMgr.Inst.m_FoodMastery.cooklv).ToString();
            }
            
            // Chef slots and the three serving slots get different selection help; any other
            // npcType gets none.
            if(npcType == E_NPC.PastaChef || npcType == E_NPC.PizzaChef)
            {
                PFMgr.Inst.m_Help.ShowHelpSimple((int)E_Help_Simple.EmployeeSelectChef);
            }
            else if(npcType == E_NPC.Serving1 || npcType == E_NPC.Serving2 || npcType == E_NPC.Serving3)
            {
                PFMgr.Inst.m_Help.ShowHelpSimple((int)E_Help_Simple.EmployeeSelectServe);
            }
        }
        else
        {
            // 리프레쉬
            PFUIDataMgr.dlgNPCEmployment.OnClickRefresh(null);
        }
    }
	
	/// <summary>
	/// 클릭시
	/// </summary>
	/// <param name='go'>
	/// Go.
	/// </param>
	private void OnClickSelect(GameObject go)
    {
        int nPrice = PFConfig.GetEmployeePrice(PFMgr.Inst.m_FoodMastery.cooklv);

        // In the tutorial no money is taken, though the web call below still receives nPrice.
        PFMgr.Inst.m_User.UpdateMoney(PFMgr.Inst.m_Tutorial.play ? 0 : -nPrice, null, null, null);
        // Money and cash are sent as they stand after the update above.
        PFWebSendChar.UpdateMoney(PFMgr.Inst.m_User.money, PFMgr.Inst.m_User.cash, 0, 0, nPrice, 0);
        // The popup receives the selected item before the selection is cleared below.
        PFUIDataMgr.dlgPopupEmployment.dlgSelItem = PFUIDataMgr.dlgNPCEmployment.dlgSelItem;
        PFUIDataMgr.dlgPopupEmployment.uiShow.show = true;
        PFUIDataMgr.dlgPopupEmployment.SetDlgItem(npcType, m_stWorker);

        if (null != PFUIDataMgr.dlgNPCEmployment.dlgSelItem)
        {
            PFUIDataMgr.dlgNPCEmployment.dlgSelItem.goSelect.SetActive(false);
            PFUIDataMgr.dlgNPCEmployment.dlgSelItem = null;
        }
    }

	/// <summary>
	/// 스킬 숙련도 참고도움말
	/// </summary>
	/// <param name='go'>
	/// Go.
	/// </param>
	void OnClickedSkill(GameObject go)
    {
        PFMgr.Inst.m_Help.ShowHelpInfo(E_Help_Info.Employee, true);
    }

	/// <summary>
	/// npc정보설정
	/// </summary>
	/// <param name='stWorker'>
	/// 워커 정보
	/// </param>
	public void SetDlgItem(S_Worker stWorker)
	{
		// Stored even when null, which marks an empty slot.
		m_stWorker = stWorker;
        if(null != uiSquirmHire)
        {
            uiSquirmHire.gameObject.SetActive(false);
        }

        // An empty slot hides the select and enable groups and shows the disabled group.
        if(null == stWorker)
        {
            // 선택
            if(null != goSelect && goSelect.activeSelf)
            {
                goSelect.SetActive(false);
            }
            
            if(null != goEnable && goEnable.activeSelf)
            {
                goEnable.SetActive(false);
            }

            if(null != goDisable && !goDisable.activeSelf)
            {
                goDisable.SetActive(true);
            }

            if(null != goLock)
            {
                // With reqLV 0 the lock is hidden; otherwise only the level label changes and
                // goLock keeps its current active state.
                int reqLV = _GetReqLV();
                if(0 == reqLV)
                {
                    goLock.SetActive(false);
                }
                else
                {
                    uiLabelLockLV.text = reqLV.ToString();
                }
            }
        }
        else
        {
            // 잠금
            if(null != goLock && goLock.activeSelf)
            {
                goLock.SetActive(false);
            }

            // 선택
            if(null != goSelect && goSelect.activeSelf)
            {
                goSelect.SetActive(false);
            }
            
            if(null != goDisable && goDisable.activeSelf)
            {
                goDisable.SetActive(false);
            }
            
            if(null != goEnable && !goEnable.activeSelf)
            {
                goEnable.SetActive(true);
            }

            if(stWorker.eType == E_NPC.PizzaChef || stWorker.eType == E_NPC.PastaChef)
            {
                if(null != goChef)
                {
                    goChef.SetActive(true);
                }

                if(null != goServer)
                {
                    goServer.SetActive(false);
                }

                // GetChefReplaceType fills this 12-entry array; six entries are copied to the chef
                // renderers in a fixed order, so uiSpriteRendererChef needs at least six elements.
                string[] WaiterReplaceType = new string[12];
                PFMgr.Inst.m_NPC.GetChefReplaceType(ref WaiterReplaceType, stWorker.eGender, stWorker.eGrade);
                
                uiSpriteRendererChef[0].spriteName = WaiterReplaceType[1];
                uiSpriteRendererChef[1].spriteName = WaiterReplaceType[9];
                uiSpriteRendererChef[2].spriteName = WaiterReplaceType[7];
                uiSpriteRendererChef[3].spriteName = WaiterReplaceType[10];
                uiSpriteRendererChef[4].spriteName = WaiterReplaceType[3];
                uiSpriteRendererChef[5].spriteName = WaiterReplaceType[5];
            }
            else
            {
                if(null != goChef)
                {
                    goChef.SetActive(false);
                }

                if(null != goServer)
                {
                    goServer.SetActive(true);
                }

                // Serving uses a 21-entry array but only entries 1 and 2, so uiSpriteRendererServe
                // needs at least two elements.
                string[] WaiterReplaceType = new string[21];
                PFMgr.Inst.m_NPC.GetServeReplaceType(ref WaiterReplaceType, stWorker.eGender);
                
                uiSpriteRendererServe[0].spriteName = WaiterReplaceType[1];
                uiSpriteRendererServe[1].spriteName = WaiterReplaceType[2];
            }

            // 스텟
            int nGrade = (int)stWorker.eGrade - 1;
            // nGrade is one below the numeric eGrade, so label i shows GetSelGrade(eGrade - 1 +
            // i); e.g. eGrade 3 gives GetSelGrade(2), GetSelGrade(3) and so on.
            for(int i = 0; i < uiLabelGrades.Length; ++i)
            {
                uiLabelGrades[i].text = PFXmlMgr.Inst.m_xmlText.GetSelGrade(nGrade + i);
            }

            // nGrade + 1 is the numeric eGrade: 0 to 4 pick a class bar sprite, e.g. 3 picks
            // HighRank, and any other value leaves the previous sprite in place.
            switch(nGrade + 1)
            {
                case 0:
                    uiImageGrade.spriteName = "Ui_NPCEmployment_ClassBar_Helper";
                    break;
                case 1:
                    uiImageGrade.spriteName = "Ui_NPCEmployment_ClassBar_Common";
                    break;
                case 2:
                    uiImageGrade.spriteName = "Ui_NPCEmployment_ClassBar_Middle";
                    break;
                case 3:
                    uiImageGrade.spriteName = "Ui_NPCEmployment_ClassBar_HighRank";
                    break;
                case 4:
                    uiImageGrade.spriteName = "Ui_NPCEmployment_ClassBar_TheBest";
                    break;
            }

            // 스킬
            for(int i = 0; i < uiImageSkills.Length; ++i)
            {
                // A slot with a skill shows its icon and, where a marker exists, a good or bad
                // marker from GetSkillState for this worker type; extra slots are hidden, and
                // skills beyond uiImageSkills.Length are not shown.
                if(i < stWorker.eSkillType.Length)
                {
                    uiImageSkills[i].spriteName = PFSkillMgr.GetSkillIcon(stWorker.eSkillType[i]);
                    uiImageSkills[i].gameObject.SetActive(true);

                    if(i < uiImageGoodBad.Length && null != uiImageGoodBad[i])
                    {
                        bool IsGood = PFSkillMgr.GetSkillState(stWorker.eType, stWorker.eSkillType[i]);
                        uiImageGoodBad[i].spriteName = IsGood ? "Ui_NPCEmployment_GoodSkil" : "Ui_NPCEmployment_BadSkil";
                        uiImageGoodBad[i].gameObject.SetActive(true);
                    }
                }
                else
                {
                    uiImageSkills[i].gameObject.SetActive(false);

                    if(i < uiImageGoodBad.Length && null != uiImageGoodBad[i])
                    {
                        uiImageGoodBad[i].gameObject.SetActive(false);
                    }
                }
            }
        }
	}
	
	/// <summary>
	/// 선택 여부를 표시한다.
	/// </summary>
	/// <param name='IsShow'>
	/// 참조 여부
	/// </param>
	public void ShowState(bool IsShow)
	{
		// SetActive is called only when the state actually changes.
		if(uiImageState.gameObject.activeSelf != IsShow)
		{
			uiImageState.gameObject.SetActive(IsShow);
		}
	}

    private int _GetReqLV()
    {
        // Each case returns its threshold while totalsizeup is below it and 0 once it is reached;
        // e.g. at totalsizeup 20, PastaChef (19) gives 0 and Serving2 gives 23.
        switch(npcType)
        {
            // With a threshold of 0, PizzaChef and Serving1 give 0 either way, so those slots are
            // never locked.
            case E_NPC.PizzaChef:
                if(0 > PFMgr.Inst.m_FoodMastery.totalsizeup)
                {
                    return 0;
                }
                break;
            case E_NPC.PastaChef:
                if(19 > PFMgr.Inst.m_FoodMastery.totalsizeup)
                {
                    return 19;
                }
                break;
            case E_NPC.Serving1:
                if(0 > PFMgr.Inst.m_FoodMastery.totalsizeup)
                {
                    return 0;
                }
                break;
            case E_NPC.Serving2:
                if(23 > PFMgr.Inst.m_FoodMastery.totalsizeup)
                {
                    return 23;
                }
                break;
            case E_NPC.Serving3:
                if(45 > PFMgr.Inst.m_FoodMastery.totalsizeup)
                {
                    return 45;
                }
                break;
        }

        // Also the result for any npcType not listed above.
        return 0;
    }
}
