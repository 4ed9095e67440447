//-----------------------------------------------------------------------------
//! @file	: PFDlgReward.cs
//! @brief	: 보상 UI.
//-----------------------------------------------------------------------------

using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("PizzaHolic/UI/DlgReward")]
public class PFDlgReward : MonoBehaviour
{
	public QUADELORGrid					m_gridReward;
	public QUADELORImage					m_imageLevelup;
	public QUADELORImage					m_imageSizeup;
	public QUADELORImage					m_imageComplete;
	public QUADELORImage					m_imageSizeupDeco;
	public QUADELORImage					m_imageCompleteDeco;
	public QUADELORImage					m_imageDeco;
	public QUADELORLabel					m_labelTitle;
	public QUADELORImage[]					m_imageLv;
	public QUADELORImage[]					m_imageFood;
	public QUADELORImage					m_imageDish;
	public QUADELORLabel					m_labelFoodName;
	public GameObject					m_objBonus;
	public QUADELORButton					m_btnConfirm;
	public QUADELORLabel					m_labelDesc;
	public QUADELORLabel					m_labelBtnReward;
	public QUADELORSprite[]				m_sprFx;
	public QUADELORImage					m_imageBg;
	public QUADELORSprite[]				m_sprFontFx;

	public QUADELORButton	uiButtonShare;
	public QUADELORLabel	uiLabelShare;
	public QUADELORLabel	uiLabelShareNotice;

	QUADELORShow							m_uiShow;

	int									m_nRewardID = 0;
	int									m_nQuestID = 0;
	E_RewardDlg							m_eShowType;
	float								m_fTime	= 0f;
	int									m_nAniCount	= 0;
	bool								m_IsEnd = false;
	bool								m_IsFx = false;
	float								m_fFxTime = 0f;
	int									m_nFxSel = 0;

	QUADELORAniObjectScale					m_aniScale;

	List<PFDlgRewardItem>				m_listItem	= new List<PFDlgRewardItem>();
	S_RewardAmount						m_stRewardAmount = new S_RewardAmount();

	bool								m_IsLv = false;

	public QUADELORRadioButton				m_radioBonus;
	public QUADELORImage[]					m_imageBonusOver;
	int									m_nFoodID;

	/// <summary>
	/// UIShow 컴포넌트. UIShow 컴포넌트가 있어야만 한다.
	/// </summary>
	public QUADELORShow uiShow
	{
		get
		{
			if (null == m_uiShow) {
				m_uiShow = GetComponent<QUADELORShow>();
			}
			return m_uiShow;
		}
	}

	public int rewardid
	{
		get { return m_nRewardID; }
		set
		{
			if (m_nRewardID != value) {
				m_nRewardID = value;
			}
		}
	}

	public int questid
	{
		get { return m_nQuestID; }
		set { m_nQuestID = value; }
	}

	public string title
	{
		set
		{
			m_labelTitle.text = value;
		}
	}

	public E_RewardDlg type
	{
		get { return m_eShowType; }
		set { m_eShowType = value; }
	}

	public int foodid
	{
		get { return m_nFoodID; }
		set { m_nFoodID = value; }
	}

	void Start()
	{
		// Localised captions are read from the text table once, when the component first starts.
		// Later language changes are not picked up.
		m_labelDesc.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_CHOICE_UPGRADE");
		m_labelBtnReward.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_DLG_QUEST_REWARD");
		uiLabelShare.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_SHARE");
		uiLabelShareNotice.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_SHARE_NOTICE");
	}

	void Awake()
	{
		// A selection of -1 means no mastery bonus is picked. OnClickConfirm refuses to claim a
		// Sizeup reward while the selection is still -1.
		m_radioBonus.sel = -1;

		// Four five-slot buffers are allocated once and reused on every claim. GetReward fills
		// them by ref, and their item IDs and amounts are then forwarded to the server call.
		m_stRewardAmount.nItemIDs = new int[5];
		m_stRewardAmount.nAmounts = new int[5];
		m_stRewardAmount.nPItemIDs = new int[5];
		m_stRewardAmount.nPAmounts = new int[5];

		// The share button and its notice start hidden. Only _SetShowType turns them on, and only
		// when WeChat sharing is enabled.
		uiButtonShare.gameObject.SetActive(false);
		uiLabelShareNotice.gameObject.SetActive(false);
	}

	void Update()
	{
		// Staggered reveal of the effect sprites. Every time more than 0.2 s has built up, the
		// next sprite is switched on. With four sprites, all are visible after roughly 0.8 s, and
		// then m_IsFx stops the loop until ShowWindow resets it.
		if (!m_IsFx) {
			m_fFxTime += Time.deltaTime;
			if (0.2f < m_fFxTime) {
				m_fFxTime = 0f;
				// m_sprFx needs at least one entry, because index 0 is used before the length
				// check runs.
				m_sprFx[m_nFxSel].gameObject.SetActive(true);
				m_nFxSel++;
				if (m_sprFx.Length <= m_nFxSel) {
					m_IsFx = true;
				}
			}
		}
		// For Sizeup only, the star scale animation starts once, 0.5 s after the dialog opens.
		// This relies on _SetData having assigned m_aniScale, and m_IsEnd blocks replays until
		// ShowWindow(false) clears it.
		if (!m_IsEnd && m_eShowType == E_RewardDlg.Sizeup) {
			m_fTime += Time.deltaTime;
			if (0.5f < m_fTime) {
				m_fTime = 0f;
				m_aniScale.play = true;
				m_IsEnd = true;
			}
		}
	}

	void OnEnable()
	{
		// Nothing is registered while the UI manager reports it is loading. Otherwise the dialog
		// joins the screen-effect list each time it is enabled.
		if (QUADELORMgr.Inst.load) {
			return;
		}

		PFUIDataMgr.dlgScreenEffect.Add(gameObject);
	}

	public void OnClickClose(GameObject go)
	{
		PFSoundMgr.Inst.Play("6");
		ShowWindow(false);
	}

	public void OnClickShare(GameObject go)
	{
		string status = string.Empty;

		PFSoundMgr.Inst.Play("6");

		// Only Levelup and Sizeup build a status message. Any other type shares with an empty
		// status string.
		switch (m_eShowType) {
		case E_RewardDlg.Levelup:		status = string.Format( PFXmlMgr.Inst.m_xmlText.GetText("TEXT_SNS_MSG_LEVELUP"), PFMgr.Inst.m_Account.strNickName, PFMgr.Inst.m_User.lv );		break;
		case E_RewardDlg.Sizeup:		status = string.Format( PFXmlMgr.Inst.m_xmlText.GetText("TEXT_SNS_MSG_FOODMASTERYUP"), PFMgr.Inst.m_Account.strNickName, PFMgr.Inst.m_FoodMastery.totalsizeup ); break;
		}

		ChinaSDKManager.Inst.SNSShare( PFXmlMgr.Inst.m_xmlText.GetText("TEXT_APP_NAME"), status );
	}

	public void OnClickTooltip(GameObject go)
	{
		if (null != go) {
            QUADELORToggle toggle = go.GetComponent<QUADELORToggle>();

			S_FOODLIST food;
			// The tooltip opens only for foods found in the food list. The toggle's radio index
			// picks the popup, and index 0 opens the material popup for the current food.
			if (PFXmlMgr.Inst.m_xmlFoodList.GetData(m_nFoodID, out food)) {
				switch (toggle.radioindex) {
				case 0:
					PFUIDataMgr.dlgPopupSizeUpMtrl.uiShow.show = true;
					PFUIDataMgr.dlgPopupSizeUpMtrl.SetMtrl(m_nFoodID);
					break;

				case 1:
					PFUIDataMgr.dlgPopupSizeUpMsg.type = PFDlgPopupSizeUpMsg.E_Bonus.Time;
					// The popup is given the cook time raised by 20% and rounded up, next to the
					// base time. For example, nCookTime 7 gives 7 * 1.2 = 8.4, which is passed as
					// 9 alongside 7.
					PFUIDataMgr.dlgPopupSizeUpMsg.SetText( PFXmlMgr.Inst.m_xmlText.GetText("TEXT_SIZEUP_TIME"), 
					                                   Mathf.CeilToInt((float)food.nCookTime * 1.2f), food.nCookTime);
					PFUIDataMgr.dlgPopupSizeUpMsg.ShowWindow(true);
					break;

				case 2:
					PFUIDataMgr.dlgPopupSizeUpMsg.type = PFDlgPopupSizeUpMsg.E_Bonus.Price;
					// The popup is given the price cut by 20% and rounded down, next to the base
					// price. For example, nPrice 7 gives 5.6, which is passed as 5 alongside 7.
					PFUIDataMgr.dlgPopupSizeUpMsg.SetText( PFXmlMgr.Inst.m_xmlText.GetText("TEXT_SIZEUP_MONEY"), 
					                                   Mathf.FloorToInt((float)food.nPrice * 0.8f), food.nPrice);
					PFUIDataMgr.dlgPopupSizeUpMsg.ShowWindow(true);
					break;
				}
			}
		}
	}

	public void OnClickConfirm(GameObject go)
	{
		PFSoundMgr.Inst.Play("7");

		// 마스터리에서 선택된 것이 없으면 보상받기를 누르지 못함.
		if (m_eShowType == E_RewardDlg.Sizeup && m_radioBonus.sel == -1) {
			return;
		}

		// Experience and social points are snapshotted before the claim so the deltas can be
		// computed afterwards. The claim itself changes the user's totals.
		int prevExpTotal = PFMgr.Inst.m_User.expTotal;
		int prevSp = PFMgr.Inst.m_User.sp;
		if (false == PFMgr.Inst.m_Reward.GetReward(m_nRewardID, ref m_stRewardAmount) ) {
			// If the claim fails, the inventory-full popup is shown. Execution still falls through
			// to the mastery step and closes the dialog.
			PFUIDataMgr.dlgPopupQuestRewardMsg.popType = (int)E_POPUP.FoodInvenFull0;
			PFUIDataMgr.dlgPopupQuestRewardMsg.uiShow.show = true;
		}
		else {
			int cash = 0;
			int money = 0;
			int deltaSp = PFMgr.Inst.m_User.sp - prevSp;
			int deltaExpTotal = PFMgr.Inst.m_User.expTotal - prevExpTotal;

			PFMgr.Inst.m_Reward.GetRewardValue(m_nRewardID, ref cash, ref money);

			// The server receives the user's new totals, the reward item buffers and the active
			// slot. It also gets the cash and money values, the exp and social deltas, and the
			// JSON for any period items.
			PFWebSendQuest.RewandItem( PFMgr.Inst.m_User.expTotal, PFMgr.Inst.m_User.ap, PFMgr.Inst.m_User.money, PFMgr.Inst.m_User.cash, PFMgr.Inst.m_User.sp,
			                          m_stRewardAmount.nItemIDs, m_stRewardAmount.nAmounts, PFMgr.Inst.m_FoodInven.activeslot, 
			                          cash, money, deltaExpTotal, deltaSp,
			                          PFMgrReward.GetJSON_PeriodItem(m_nRewardID, m_stRewardAmount));
		}

		// Maps the radio index to a bonus value: -1 gives 0, 0 gives 1 and 1 gives 2. Index 2 is
		// forced to IncPrice instead of 3, which matches the index-2 case in _SetData.
		E_MasteryBonus mastery = (E_MasteryBonus)(m_radioBonus.sel + 1);
		if (m_radioBonus.sel == 2) {
			mastery = E_MasteryBonus.IncPrice;
		}

		PFMgr.Inst.m_FoodMastery.EnableBonus(m_nFoodID, mastery, false);
		if (m_eShowType == E_RewardDlg.Sizeup) {
			// The review prompt is requested only after a mastery (Sizeup) reward.
			PFMgr.Inst.m_FoodMastery.ShowReview();
		}

		ShowWindow(false);
	}

	public void ShowWindow(bool IsShow)
	{
		// Every font effect and staggered effect sprite is hidden and rewound to motion 0, frame 0
		// on both show and hide. This lets the next reveal start from the beginning.
		uiShow.show = IsShow;

		foreach (QUADELORSprite spr in m_sprFontFx) {
			spr.gameObject.SetActive(false);
		}
		for (int i = 0; i < m_sprFx.Length; ++i) {
			m_sprFx[i].selMotion = 0;
			m_sprFx[i].selFrame = 0;
			m_sprFx[i].gameObject.SetActive(false);
		}

		// The reveal state is reset before the visuals are chosen. The type, food ID and reward ID
		// must already be set, because _SetShowType and SetRewardList read them here.
		if (IsShow) {
			m_IsFx = false;
			m_fFxTime = 0f;
			m_nFxSel = 0;
			_SetShowType();
			SetRewardList(m_nRewardID);
		}
		else {
			// Clears the one-shot scale-animation state and rewinds the star animation. This is
			// what lets the next Sizeup show animate again.
			m_IsEnd = false;
			m_fTime = 0;

			if (null != m_aniScale) {
				m_aniScale.reset = true;
				m_aniScale.play = false;
			}

			// Clears the bonus selection, so the next Sizeup starts with nothing chosen.
			m_radioBonus.SwapToggle(-1);

			// Pizza and pasta dialogs that are open refresh their size-up bonus display after this
			// dialog closes.
			if (PFUIDataMgr.dlgPizza.gameObject.activeSelf) {
				PFUIDataMgr.dlgPizza.EnableSizeUpBonus();
			}
			if (PFUIDataMgr.dlgPasta.gameObject.activeSelf) {
				PFUIDataMgr.dlgPasta.EnableSizeUpBonus();
			}
			PFMgr.Inst.m_Help.CloseHelpSimple();
		}
	}

	public void SetRewardList(int nRewardID)
	{
		QUADELORDragable drag = m_gridReward.GetComponent<QUADELORDragable>();

		// Pooled rows are hidden first, and _GetItem then reactivates only as many as the reward
		// has entries. For example, three entries after an earlier five leaves two rows hidden.
		foreach (PFDlgRewardItem item in m_listItem) {
			if (item.gameObject.activeSelf) {
				item.gameObject.SetActive(false);
			}
		}

		S_Reward reward;
		if (PFXmlMgr.Inst.m_xmlReward.GetData(nRewardID, out reward)) {
			for (int i = 0; i < reward.nRewardCnt; ++i) {
				PFDlgRewardItem item = _GetItem(drag);
				item.name = (i+1).ToString();
				item.type = reward.eType[i];
				// A reward ID of 0 is not written, so the row keeps whatever ID it held before.
				if (reward.nReward[i] != 0) {
					item.id = reward.nReward[i];
				}
				item.amount = reward.vcValue[i].value.ToString();
				item.SetItem();
			}
		}

		// The grid is re-laid out and the drag bounds are flagged for recalculation after the rows
		// change.
		m_gridReward.Reposition();
		drag.updateBound = true;
	}

	void _SetShowType()
	{
		// Every variant-specific widget is reset to its default first. The switch below then only
		// switches on what one dialog type needs.
		m_imageSizeup.gameObject.SetActive(false);
		m_imageLevelup.gameObject.SetActive(false);		
		m_imageComplete.gameObject.SetActive(false);
		m_imageSizeupDeco.gameObject.SetActive(false);
		m_imageCompleteDeco.gameObject.SetActive(false);
		m_objBonus.gameObject.SetActive(false);
		m_btnConfirm.gameObject.SetActive(true);
		m_imageBg.gameObject.SetActive(true);

		string strTitle = string.Empty;
		switch (m_eShowType) {
		case E_RewardDlg.Levelup:
			m_imageLevelup.gameObject.SetActive(true);
			strTitle = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_REWARD_LV");
			m_sprFontFx[0].ResetMotion();
			m_sprFontFx[0].gameObject.SetActive(true);

			if ( ChinaSDKManager.EMABLE_WECHAT ) {
				uiButtonShare.gameObject.SetActive(true);
				uiLabelShareNotice.gameObject.SetActive(true);
				// The share notice sits on the right (x +66) for Levelup and on the left (x -58)
				// for Sizeup.
				uiLabelShareNotice.cachedTransform.localPosition = new Vector3(+66.0f, -107.0f, -0.1f);
			}
			break;
		case E_RewardDlg.Sizeup:
			// In the Sizeup layout, the Confirm button is hidden and the bonus panel is shown. The
			// background image is also dropped. Help topic 110 is opened, and ShowWindow(false)
			// closes it again.
			m_imageBg.gameObject.SetActive(false);
			m_imageSizeup.gameObject.SetActive(true);
			m_imageSizeupDeco.gameObject.SetActive(true);
			m_objBonus.gameObject.SetActive(true);
			m_btnConfirm.gameObject.SetActive(false);
			strTitle = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_REWARD_FOOD");
			_SetData();
			PFMgr.Inst.m_Help.ShowHelpSimple(110);
			m_sprFontFx[1].ResetMotion();
			m_sprFontFx[1].gameObject.SetActive(true);

			if ( ChinaSDKManager.EMABLE_WECHAT ) {
				uiButtonShare.gameObject.SetActive(true);
				uiLabelShareNotice.gameObject.SetActive(true);
				uiLabelShareNotice.cachedTransform.localPosition = new Vector3(-58.0f, -107.0f, -0.1f);
			}
			break;
		case E_RewardDlg.CookLevelup:
			m_imageComplete.gameObject.SetActive(true);
			m_imageCompleteDeco.gameObject.SetActive(true);
			strTitle = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_REWARD_COOKLV");
			m_sprFontFx[2].ResetMotion();
			m_sprFontFx[2].gameObject.SetActive(true);

			// CookLevelup always hides the share controls. For the other types, the controls keep
			// their earlier state when WeChat is off.
			uiButtonShare.gameObject.SetActive(false);
			uiLabelShareNotice.gameObject.SetActive(false);
			break;
		}

		m_labelTitle.text = strTitle;
	}

	void _SetData()
	{
		S_PartsFoodXml food;
		if (PFXmlMgr.Inst.m_xmlPartsFood.GetData(m_nFoodID, out food)) {
			m_imageDish.atlas = PFResource.FindAtlas(food.strAtlas);
			m_imageDish.spriteName = food.strDish;
			m_imageDish.MakePixelPerfect();

			// Only the first nImageCnt food slots are filled and shown, and the rest are hidden.
			// For example, nImageCnt 2 with four slots shows slots 0 and 1.
			for (int i = 0; i < m_imageFood.Length; i++) {
				if (i < food.nImageCnt) {
					m_imageFood[i].gameObject.SetActive(true);
					if (null != m_imageFood[i]) {
						m_imageFood[i].spriteName = food.strImage[i];
						m_imageFood[i].MakePixelPerfect();
					}
				}
				else {
					m_imageFood[i].gameObject.SetActive(false);
				}
			}
		}

		S_FoodMastery mastery = PFMgr.Inst.m_FoodMastery.Find(m_nFoodID);
		if (null != mastery) {
			// Each bonus button shows its "01" sprite when that bonus is already enabled for the
			// food, and "00" otherwise. The matching over-image is also switched on for enabled
			// bonuses.
			m_radioBonus.sel = -1;
			for (int i = 0; i < m_imageBonusOver.Length; ++i) {
				E_MasteryBonus b = (E_MasteryBonus)(i+1);
				// Button index 2 skips bonus value 3 and uses i + 2 = 4. This keeps it consistent
				// with the mapping in OnClickConfirm.
				if (i == 2) {
					b = (E_MasteryBonus)(i+2);
				}

				bool IsBonus = PFMgr.Inst.m_FoodMastery.IsBonus(m_nFoodID, b);
				m_imageBonusOver[i].gameObject.SetActive(IsBonus);

				string strImage = string.Empty;
				if (i == 0) {
					strImage = "DlgReward_MasteryUp_BtnIcon_MaterialUp";
				}
				else if (i == 1) {
					strImage = "DlgReward_MasteryUp_BtnIcon_TimeDown";
				}
				else {
					strImage = "DlgReward_MasteryUp_BtnIcon_MoneyUp";
				}
				strImage += IsBonus ? "01" : "00";
				m_radioBonus.listToggle[i].image.spriteName = strImage;
			}

			S_MasteryXML mastery_nXml;
			if (PFXmlMgr.Inst.m_xmlFoodMastery.GetData(m_nFoodID, out mastery_nXml)) {
				string[] starSprite = { "Ui_MainFood_Item_Progress_Star01", "Ui_MainFood_Item_Progress_Star00" };
				// m_imageLv 여기서 SetActive(false)하면 m_aniScale의 참조가 null이 되서 다른 위치로 처리함 ㅡㅡ
				for (int i = 0; i < m_imageLv.Length; ++i) {
					// A star slot whose level needs zero exp is drawn as empty. Otherwise, stars
					// below the current level are filled. For example, at level 3, slots 0-2 use
					// Star01 and later slots use Star00.
					if (mastery_nXml.nExp[i] == 0) {
						m_imageLv[i].spriteName = "Icon_MasteryEmpty";
					}
					else {
						m_imageLv[i].spriteName = starSprite[i < mastery.vcLv.value ? 0 : 1];
						// Only the star for the level just reached (index level - 1) gets the
						// scale animation. It is set to grow to three times its size, with count 8
						// and speed 4, and Update plays it.
						if (i == mastery.vcLv.value - 1) {
							m_aniScale = m_imageLv[i].gameObject.GetComponent<QUADELORAniObjectScale>();
							m_aniScale.go = m_imageLv[i].gameObject;
							Vector3 srcScale = m_imageLv[i].transform.localScale;
							m_aniScale.srcScale = srcScale;
							m_aniScale.dstScale = srcScale * 3.0f;
							m_aniScale.count = 8;
							m_aniScale.speed = 4.0f;
							m_aniScale.reset = true;
						}
					}
				}
			}
		}

		S_FOODLIST foodList;
		if (PFXmlMgr.Inst.m_xmlFoodList.GetData(m_nFoodID, out foodList)) {
			m_labelFoodName.text = foodList.szName;
		}
	}

	PFDlgRewardItem _GetItem(QUADELORDragable uiDragable)
	{
		// Reuses the first inactive pooled row when one exists. Otherwise it creates a new row
		// under the grid, links it to the grid's dragable and adds it to the pool. The pool only
		// grows and is never trimmed.
		foreach (PFDlgRewardItem item in m_listItem) {
			if (!item.gameObject.activeSelf) {
				item.gameObject.SetActive(true);
				return item;
			}
		}

		GameObject go = QUADELORMgr.Inst.AddDlgItem( PFResource.FindUI("DlgRewardItem") );
		go.hideFlags = HideFlags.DontSave;
		go.transform.parent = m_gridReward.transform;
		go.SetActive(true);

		PFDlgRewardItem item2 = go.GetComponent<PFDlgRewardItem>();
		QUADELORDragableItem dragItem = go.GetComponent<QUADELORDragableItem>();
		dragItem.m_uiDragable = uiDragable;

		m_listItem.Add(item2);
		return item2;
	}
}
