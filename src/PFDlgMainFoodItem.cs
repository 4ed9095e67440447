/*
 * Shows one selectable food entry in the main food dialog (name, cook time, mastery exp, level
 * stars and ingredient images) and starts cooking from it. Assigning id loads the food, mastery
 * and parts data and fills every widget; UpdateItem and Update reuse that path, while OnEnable and
 * UpdateExp refresh only parts of it. An item counts as hidden while its linked achievement exists
 * but is not rewarded; its texts are then masked and its ingredient images made transparent.
 * Clicking start checks chef grade and materials, then either asks a popup about a mini game or
 * calls SetCooking.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/UI/DlgMainFoodItem")]
public class PFDlgMainFoodItem : MonoBehaviour
{
	public QUADELORLabel m_labelName;
	public QUADELORLabel m_labelTime;
	public QUADELORLabel m_labelNowExp;
	public QUADELORLabel m_labelMaxExp;
	public QUADELORLabel m_labelStart;
	public QUADELORImage[] m_imageItems;
	public QUADELORImage m_imageDish;
	public QUADELORImage m_imageHidden;
	public QUADELORImage m_imageSelect;
	public QUADELORImage[] m_imageLv;
	public QUADELORSprite uiSpriteQuestMark;
	public QUADELORProgressBar m_progressExp;
	public QUADELORButton m_btnStart;

	public PFDlgMainFood m_dlgMainFood;

	/// <summary>
	/// Food data from the last successful lookup; OnClickStart reads the cook type, required
	/// mastery and materials from it.
	/// </summary>
	S_FOODLIST m_stFoodXml;
	S_Achievement m_stAchievement;

	bool m_IsHidden = false;
	bool m_IsQuest = false;
	
	/// <summary>
	/// -1 marks no food loaded; the id setter only reloads when the new value differs, so callers
	/// reset this to -1 to force a refresh.
	/// </summary>
	int m_nFoodID = -1;

	public int id
	{
		get { return m_nFoodID; }
		set
		{
			if (m_nFoodID != value)
			{
				m_nFoodID = value;

				S_MasteryXML stMasteryXml;

				// Nothing is touched unless the food list, the mastery table and the player's
				// mastery record all contain this food.
				if (PFXmlMgr.Inst.m_xmlFoodList.GetData(value, out m_stFoodXml) == true && PFXmlMgr.Inst.m_xmlFoodMastery.GetData(m_nFoodID, out stMasteryXml) == true)
				{
					S_FoodMastery stFoodMastery;

					if ((stFoodMastery = PFMgr.Inst.m_FoodMastery.Find(m_nFoodID)) != null)
					{
						m_stAchievement = PFMgr.Inst.m_Achievement.Find(m_stFoodXml.nAchievementID);
						// No linked achievement means never hidden; an achievement that is not yet
						// rewarded hides the item.
						m_IsHidden = m_stAchievement == null ? false : !m_stAchievement.IsReward;

						m_labelName.text = m_IsHidden == true ? PFXmlMgr.Inst.m_xmlText.GetHideString(PFXmlText.E_HIDE_TEXT.Name) : PFUIDataMgr.CheckMultiLine(m_stFoodXml.szName);

						// Exp shows Max when the level reaches the configured cap or this food's
						// own limit; otherwise nExp indexed by the current level gives the exp for
						// that level.
						if (stFoodMastery.vcLv.value >= PFXmlMgr.Inst.m_xmlConfig.m_nMaxSizeupPoint || stFoodMastery.vcLv.value == stMasteryXml.nLimitLv)
						{
							m_labelMaxExp.text = "Max";
							m_labelNowExp.text = "Max";

							m_progressExp.pos = 0.999f;
						}
						else
						{
							m_labelMaxExp.text = m_IsHidden == true ? PFXmlMgr.Inst.m_xmlText.GetHideString(PFXmlText.E_HIDE_TEXT.Exp) : stMasteryXml.nExp[stFoodMastery.vcLv.value].ToString();
							m_labelNowExp.text = m_IsHidden == true ? PFXmlMgr.Inst.m_xmlText.GetHideString(PFXmlText.E_HIDE_TEXT.Exp) : stFoodMastery.vcExp.value.ToString();

							m_progressExp.max = stMasteryXml.nExp[stFoodMastery.vcLv.value];
							m_progressExp.min = stFoodMastery.vcExp.value;
						}

						// Cook time in seconds is raised by 20% without the DecTime bonus, then
						// lowered by an active CookTime event's percent; for example 100 becomes
						// 120, and an event value of 20 gives CeilToInt(120 * 0.8) = 96.
						int nTime = m_stFoodXml.nCookTime;

						if (PFMgr.Inst.m_FoodMastery.IsBonus(m_nFoodID, E_MasteryBonus.DecTime) == false)
							nTime = Mathf.CeilToInt(nTime * 1.2f);

						int n = 0;

						if (PFMgr.Inst.m_Event.IsDateIn(PFMgrEvent.E_TYPE.CookTime, out n, PFTimeManager.Inst.dateTimeNow) == true)
						{
							nTime = Mathf.CeilToInt(nTime * (1 - (float)n / 100f));
						}

						_SetTime(nTime);

						S_PartsFoodXml stPartsFoodXml;

						if (PFXmlMgr.Inst.m_xmlPartsFood.GetData(value, out stPartsFoodXml) == true)
						{
							m_imageDish.atlas = PFResource.FindAtlas("A_Food");
							m_imageDish.spriteName = stPartsFoodXml.strDish;
							m_imageDish.MakePixelPerfect();

							if (null != m_imageHidden)
							{
								if (m_IsHidden == true)
								{
									m_imageHidden.atlas = PFResource.FindAtlas("A_Food");
									m_imageHidden.spriteName = "Ui_HiddenMenuIcon";
									m_imageHidden.MakePixelPerfect();
								}
								else
								{
									// When the item is not hidden, the overlay object is destroyed
									// and the reference cleared, so later loads skip it.
									Destroy(m_imageHidden.gameObject);
									m_imageHidden = null;
								}
							}

							// Alpha 0 keeps hidden ingredient images in place but invisible.
							Color32 colorChoose = m_IsHidden == true ? new Color32(255, 255, 255, 0) : PFConfig.m_colorDefault;

							for (int i = 0; i < m_imageItems.Length; ++i)
							{
								if (null != m_imageItems[i])
								{
									if (i < stPartsFoodXml.nImageCnt)
									{
										m_imageItems[i].atlas = PFResource.FindAtlas("A_Food");
										m_imageItems[i].spriteName = stPartsFoodXml.strImage[i];
										m_imageItems[i].MakePixelPerfect();
										m_imageItems[i].color = colorChoose;
									}
									else
									{										
										// Slots beyond the food's image count are destroyed and
										// nulled, so the null check above skips them on later
										// loads.
										Destroy(m_imageItems[i].gameObject);
										m_imageItems[i] = null;
									}
								}
							}
						}

						SetLvImage();
					}
				}
			}
		}
	}

	public bool hidden
	{
		get { return m_IsHidden; }
	}

	public PFDlgMainFood parent
	{
		get { return m_dlgMainFood; }
		set { m_dlgMainFood = value; }
	}

	public bool quest
	{
		get { return m_IsQuest; }
		set
		{
			m_IsQuest = value;

			uiSpriteQuestMark.gameObject.SetActive(m_IsQuest);
		}
	}

	void Start()
	{
		m_labelStart.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_START_COOK");
	}

	void Update()
	{
		// Keeps the quest mark matching m_IsQuest, which also restores it after OnEnable turns it
		// off.
		if (m_IsQuest != uiSpriteQuestMark.gameObject.activeSelf)
			uiSpriteQuestMark.gameObject.SetActive(m_IsQuest);

		if (null != m_stAchievement)
		{
			bool hide = m_stAchievement == null ? false : !m_stAchievement.IsReward;

			// When the achievement's reward state flips, the id is reset to -1 and reassigned so
			// the whole item reloads with the new hidden state.
			if (m_IsHidden != hide)
			{
				int id = m_nFoodID;

				m_IsHidden = hide;

				m_nFoodID = -1;

				this.id = id;
			}
		}
	}
	
	void OnEnable()
	{
		if (QUADELORMgr.Inst.load == true)
			return ;

		// Recomputes only the cook time label, using the same bonus and event rules as the id
		// setter, because the event check depends on the current time.
		if (m_nFoodID != -1 && PFXmlMgr.Inst.m_xmlFoodList.GetData(m_nFoodID, out m_stFoodXml) == true)
		{
			int nTime = m_stFoodXml.nCookTime;

			if (PFMgr.Inst.m_FoodMastery.IsBonus(m_nFoodID, E_MasteryBonus.DecTime) == false)
				nTime = Mathf.CeilToInt(nTime * 1.2f);

			int n = 0;

			if (PFMgr.Inst.m_Event.IsDateIn(PFMgrEvent.E_TYPE.CookTime, out n, PFTimeManager.Inst.dateTimeNow) == true)
			{
				nTime = Mathf.CeilToInt(nTime * (1 - (float)n / 100f));
			}

			_SetTime(nTime);
		}

		uiSpriteQuestMark.gameObject.SetActive(false);

		CheckLimitLv();
	}

	// 외부호출 데이터설정
	public void UpdateItem(int nFoodID)
	{
		// Resetting to -1 makes the id setter reload even when the same food id is passed.
		m_nFoodID = -1;

		id = nFoodID;
	}
	
	// 레벨에 따라 이미지 설정
	public void SetLvImage()
	{
		string[] strImags = new string[]
		{
			"Ui_MainFood_Item_Progress_Star01",
			"Ui_MainFood_Item_Progress_Star00",
		};

		S_FoodMastery stFoodMastery = PFMgr.Inst.m_FoodMastery.Find(m_nFoodID);

		if (null != stFoodMastery)
		{
			for (int i = 0; i < m_imageLv.Length; ++i)
				m_imageLv[i].spriteName = strImags[i < stFoodMastery.vcLv.value ? 0 : 1];

			CheckLimitLv();
		}
	}

	// 아이템 선택여부 이미지 활성화
	public void SetSelectItem(bool IsSelect)
	{
		// Selecting is refused while the linked achievement is unrewarded; deselecting always goes
		// through.
		if(true == IsSelect)
		{
			if (null != m_stAchievement)
			{
				if (false == m_stAchievement.IsReward)
				{
					return ;
				}
			}
		}

		if (IsSelect != m_imageSelect.gameObject.activeSelf)
			m_imageSelect.gameObject.SetActive(IsSelect);
	}

	// 현재최고 레벨을 달성시 뒤에 별을 비활성
	public void CheckLimitLv()
	{
		S_MasteryXML stMasteryXml;

		if (PFXmlMgr.Inst.m_xmlFoodMastery.GetData(m_nFoodID, out stMasteryXml) == true)
		{
			// Stars are matched to nExp by position, so m_imageLv needs at least as many entries
			// as nExp; slots whose exp is zero are hidden.
			for (int i = 0; i < stMasteryXml.nExp.Length; ++i)
			{
				if (stMasteryXml.nExp[i] == 0)
				{
					m_imageLv[i].spriteName = "Icon_MasteryEmpty";
					m_imageLv[i].gameObject.SetActive(false);
				}
				else
				{
					m_imageLv[i].gameObject.SetActive(true);
				}
			}
		}
	}

	public void UpdateExp()
	{
		S_MasteryXML stMasteryXml;

		if (PFXmlMgr.Inst.m_xmlFoodMastery.GetData(m_nFoodID, out stMasteryXml) == true)
		{
			S_FoodMastery stFoodMastery;

			if ((stFoodMastery = PFMgr.Inst.m_FoodMastery.Find(m_nFoodID)) != null)
			{
				// Uses the same exp display rules as the id setter, without reloading the name,
				// time or images.
				if (stFoodMastery.vcLv.value >= PFXmlMgr.Inst.m_xmlConfig.m_nMaxSizeupPoint || stFoodMastery.vcLv.value == stMasteryXml.nLimitLv)
				{
					m_labelMaxExp.text = "Max";
					m_labelNowExp.text = "Max";

					m_progressExp.pos = 0.999f;
				}
				else
				{
					m_labelMaxExp.text = m_IsHidden == true ? PFXmlMgr.Inst.m_xmlText.GetHideString(PFXmlText.E_HIDE_TEXT.Exp) : stMasteryXml.nExp[stFoodMastery.vcLv.value].ToString();
					m_labelNowExp.text = m_IsHidden == true ? PFXmlMgr.Inst.m_xmlText.GetHideString(PFXmlText.E_HIDE_TEXT.Exp) : stFoodMastery.vcExp.value.ToString();

					m_progressExp.max = stMasteryXml.nExp[stFoodMastery.vcLv.value];
					m_progressExp.min = stFoodMastery.vcExp.value;
				}

				SetLvImage();
			}
		}
	}
	
	public void OnClickStart(GameObject go)
	{
		// Pizza foods need the pizza chef and all others the pasta chef; a chef whose grade is
		// below the food's required mastery opens the lock popup and stops here.
		E_NPC eNPC = m_stFoodXml.eType == E_FOOD_TYPE.E_FOOD_PIZZA ? E_NPC.PizzaChef : E_NPC.PastaChef;
		S_Worker stWorker = PFMgr.Inst.m_NPC.FindWorker(eNPC);

		if (stWorker != null && m_stFoodXml.nCookMastery > (int)stWorker.eGrade)
		{
			PFUIDataMgr.dlgPopupMasteryLock.grade = m_stFoodXml.nCookMastery;
			PFUIDataMgr.dlgPopupMasteryLock.npcLv = (int)stWorker.eGrade;

			PFUIDataMgr.dlgPopupMasteryLock.dlg = m_dlgMainFood;

			PFUIDataMgr.dlgPopupMasteryLock.uiShow.show = true;

			return;
		}
		// 재료체크
		else
		{
			// Each nonzero material id is checked; the first one the inventory lacks shows the
			// material flag and a popup with its name, and cooking stops.
			for (int i = 0; i < m_stFoodXml.nReqMaterialID.Length; i++)
			{
				if (0 != m_stFoodXml.nReqMaterialID[i])
				{
					// The required count is raised by 20% without the DecMtrl bonus and lowered by
					// a Material event's percent; if the chef's Brain skill is active, it is
					// multiplied by that factor, floored and kept at least 1. For example 5
					// becomes 6, and a factor of 0.5 gives 3.
					int nReqItemCnt = m_stFoodXml.nReqMaterialAmount[i];

					if (PFMgr.Inst.m_FoodMastery.IsBonus(m_nFoodID, E_MasteryBonus.DecMtrl) == false)
						nReqItemCnt = Mathf.CeilToInt(nReqItemCnt * 1.2f);

					int n = 0;

					if (PFMgr.Inst.m_Event.IsDateIn(PFMgrEvent.E_TYPE.Material, out n, PFTimeManager.Inst.dateTimeNow) == true)
					{
						nReqItemCnt = Mathf.CeilToInt(nReqItemCnt * (1 - (float)n / 100f));
					}

					float fSkill = 1.0f;

					bool IsSkill = eNPC == E_NPC.PizzaChef ? PFMgr.Inst.m_NPC.objectPizzaCook.skill.IsSpell(E_NPC_SKILL.Brain, out fSkill) : PFMgr.Inst.m_NPC.objectPastaCook.skill.IsSpell(E_NPC_SKILL.Brain, out fSkill);

					if (IsSkill == true)
					{
						nReqItemCnt = Mathf.FloorToInt((nReqItemCnt * fSkill));
						nReqItemCnt = Mathf.Max(1, nReqItemCnt);
					}

					if (!PFMgr.Inst.m_FoodInven.IsHaveItem(m_stFoodXml.nReqMaterialID[i], nReqItemCnt))
					{
						m_dlgMainFood.ShowMaterialFlag();

						S_MATERIAL stMtrlXml;

						if (PFXmlMgr.Inst.m_xmlMaterial.GetData(m_stFoodXml.nReqMaterialID[i], out stMtrlXml) == true)
						{
							PFUIDataMgr.dlgPopupSocialMsgOK.popType = 21;
							PFUIDataMgr.dlgPopupSocialMsgOK.SetText("[" + stMtrlXml.szName + "] ");
							PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;
						}

						return;
					}
				}
			}
		}
		{
			E_MiniGame eMiniGame = PFMgr.Inst.m_MiniGame.GetRandomMiniGame();

			S_MainFood stMainFood = PFMgr.Inst.m_MainFood.Find(m_dlgMainFood.index);

			bool IsMiniGame = false;

			// A mini game is offered only when the random mini game value is below 1, the dialog's
			// main food slot exists and the mini game manager allows this game for that slot.
			if (1 > PFMgr.Inst.m_Random.m_randomMiniGame.value &&  null != stMainFood && PFMgr.Inst.m_MiniGame.IsShowMiniGame(eMiniGame, (E_FOOD_TYPE)stMainFood.objectMainFood.id, stMainFood.objectMainFood.image, true) == true)
			{
				// 옵션 데이터 체크후
				if (PFMgr.Inst.m_Option.m_nMiniGameDiff == 1)
				{
					// 팝업윈도우에게 사용자가 미니게임에 대한 선택을 위임
					PFUIDataMgr.dlgPopupMiniGame.dlgMainFoodItem = this;
					// The popup keeps a reference to this item, and cooking is not started here.
					PFUIDataMgr.dlgPopupMiniGame.uiShow.show = true;

					return;
				}
				
				IsMiniGame = true;
			}

			// Without the popup, cooking starts at once, and the normal option picks the mini game
			// mode.
			SetCooking(IsMiniGame, PFMgr.Inst.m_Option.m_nMiniGameNormal == 1 ? true : false);
		}

	}

	public void SetCooking(bool IsMiniGame, bool IsNormal)
	{
		// The mini game is shown first; then the selection and info popup are hidden, the dialog
		// enters its cooking state and the manager records this food on the dialog's slot.
		if (true == IsMiniGame)
			PFMgr.Inst.m_MiniGame.ShowMiniGame(IsNormal);

		m_imageSelect.gameObject.SetActive(false);
		m_dlgMainFood.m_PopupInfo.show = false;
		m_dlgMainFood.StartMainFood(IsMiniGame, IsNormal);
		PFMgr.Inst.m_MainFood.SetCooking(m_dlgMainFood.index, m_nFoodID);		
	}

	void _SetTime(int nTime)
	{
		string strLabel = string.Empty;

		// Formats seconds as hours, minutes and seconds and skips zero parts; 3725 gives 1, 2 and
		// 5 with their unit texts, while 0 leaves the label empty, and hidden items mask each
		// number.
		if (nTime / 3600 > 0)
			strLabel += (m_IsHidden == true ? PFXmlMgr.Inst.m_xmlText.GetHideString(PFXmlText.E_HIDE_TEXT.Time) : (nTime / 3600).ToString()) + PFXmlMgr.Inst.m_xmlText.GetText("TEXT_HOUR") + " ";

		if (nTime / 60 % 60 > 0)
			strLabel += (m_IsHidden == true ? PFXmlMgr.Inst.m_xmlText.GetHideString(PFXmlText.E_HIDE_TEXT.Time) : (nTime / 60 % 60).ToString()) + PFXmlMgr.Inst.m_xmlText.GetText("TEXT_MIN") + " ";

		if (nTime % 60 > 0)
			strLabel += (m_IsHidden == true ? PFXmlMgr.Inst.m_xmlText.GetHideString(PFXmlText.E_HIDE_TEXT.Time) : (nTime % 60).ToString()) + PFXmlMgr.Inst.m_xmlText.GetText("TEXT_SEC");

		m_labelTime.text = strLabel;
	}
}
