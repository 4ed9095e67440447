/*
 * Drives the cooking dialog for one main-food station: it shows grade tabs, lazily fills each
 * tab's grid with food items, and lays out the required materials with amounts adjusted by
 * mastery, event and assistant bonuses. When an item is picked, it fills the info popup and places
 * material widgets. After StartMainFood, Update plays each material's animation one second apart
 * and then closes the window unless the mini game is running. The `id` and `index` setters must be
 * set before ShowWindow(true), because tab locks, upgrade checks and item lookups all read them.
 * Opening restores the last unlocked tab; closing resets animations, selection, help and the mini
 * game.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("PizzaHolic/UI/DlgMainFood")]
public class PFDlgMainFood : MonoBehaviour 
{
	//=============================================================================
	// inspector
	//=============================================================================
	public QUADELORRadioButton 	m_RadioTab;
	/// <summary>
	/// One grid per grade tab, indexed like the radio toggles and like m_imageLock and m_IsLoad.
	/// </summary>
	public QUADELORGrid[]			m_GridTab;
	public QUADELORPopupMenu 		m_PopupInfo;
	public QUADELORPopupMenu		m_PopupCook;
	public QUADELORLabel			m_LabelExp;
	public QUADELORLabel			m_LabelAmount;
	public QUADELORLabel			m_LabelPartPrice;
	public QUADELORImage			m_imageCookBG;
	public QUADELORButton 			m_btnClose;
	public QUADELORButton 			m_btnHelp;
	public QUADELORLabel			uiLabelPopupName;
	public GameObject			Objmaterial;
	/// <summary>
	/// Material slots reused for every food. Slots at or beyond the selected food's material count
	/// are hidden.
	/// </summary>
	public PFDlgAnimationMtrl[]	m_dlgAnimation;
	public PFDlgAnimationParts	m_dlgAnimationParts;
	/// <summary>
	/// Lock overlays, one per tab. _ShowGrid also uses this array's length as the number of tabs it
	/// evaluates.
	/// </summary>
	public QUADELORImage[]			m_imageLock;
	public GameObject			m_objInfo;
	
	/// <summary>
	/// Upgrade highlight objects indexed by tab; _CheckEnableUpgrade activates at most one of them.
	/// </summary>
	public GameObject[] 		OjbUpgradeEff;
		
	public QUADELORLabel[]			m_labelGrade;
	public QUADELORDragable		uiDragable;
	
	/// <summary>
	/// Grade offset between tab index and data grade: tab i shows grade i + m_nCompNum. It is 0 for
	/// most foods and 2 for cheese.
	/// </summary>
	int	m_nCompNum = 0;		// 완성품 Index = 0;
	//=============================================================================
	// member variable
	//=============================================================================
	
	QUADELORShow					m_uiShowInfo;
	/// <summary>
	/// Item picked most recently; its `hidden` flag turns material and popup texts into placeholder
	/// strings.
	/// </summary>
	PFDlgMainFoodItem			m_dlgItem;
	PFDlgAnimationMtrl			m_dlgSelectMtrl;
		
	#region Animation
	/// <summary>
	/// Next material slot to animate; Update advances it once per elapsed second while
	/// m_IsStartAnimation is set.
	/// </summary>
	int							m_nAniSel;
	float						m_fAniTime = 0.0f;
	bool						m_IsStartAnimation = false;	
	#endregion		
	
	/// <summary>
	/// -1 means no tab or item selected; ShowWindow(true) resets both before picking the default
	/// tab.
	/// </summary>
	int							m_nSelTab = -1;
	int							m_nSelItem = -1;
	/// <summary>
	/// Per-grid flag telling whether the grid's items were already created; sized in Awake to match
	/// m_GridTab.
	/// </summary>
	bool[]						m_IsLoad;
	
	int							m_nObjectID;
	int							m_nObjectIndex;
	/// <summary>
	/// Grade whose tab may be upgraded now, or -1; compared against radioindex + m_nCompNum when a
	/// locked tab is clicked.
	/// </summary>
	int							m_nEnableUpgradeTab = -1;
		
	//=============================================================================
	// member method
	//=============================================================================
	
	int m_nDefaultTab;

	/// <summary>
	/// Last unlocked tab the user opened; it survives closing, so the next opening starts on it.
	/// </summary>
	int m_nOldTab;
	
	/// <summary>
	/// Setting a new type recomputes the grade offset and relabels every grade label. For example,
	/// for cheese, label 0 reads class entry 2. Setting the same value again does nothing.
	/// </summary>
	public int id											// Main Food 종류 식별 ID
	{
		set
		{
			if (m_nObjectID != value)
			{
				m_nObjectID = value;
				
				m_nCompNum = 0;
				if (m_nObjectID== (int)E_FOOD_TYPE.E_FOOD_CHEESE)
					m_nCompNum = 2;
				
				for (int i=0; i < m_labelGrade.Length;i++ )
					m_labelGrade[i].text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_GRADE_" + PFConfig.m_strClass[i+m_nCompNum]);
				
				
			}
		}
		get
		{
			return m_nObjectID;	
		}
	}
	
	/// <summary>
	/// Station index used to look up this station's main-food, upgrade and placement records.
	/// </summary>
	public int index
	{
		set
		{
			if (m_nObjectIndex != value)
			{
				m_nObjectIndex = value;
			}
		}
		get
		{
			return m_nObjectIndex;	
		}
	}//																							index Main Food

	void Start () 
	{
		// The info popup starts hidden; _ShowPopup turns it on only once an item is selected.
		m_PopupInfo.gameObject.SetActive(false);
	}
	
	void Awake()
	{
		// Places the dialog relative to the camera, using an 800×480 reference layout and the
		// configured source camera width.
		transform.position = EVDAZOMath.GetPosition2Camera(800.0f, 480.0f, transform.position, PFConfig.m_fSrcCameraWidth);
		m_IsLoad = new bool[m_GridTab.Length];
		m_uiShowInfo = m_objInfo.GetComponent<QUADELORShow>();
	}	
	
	void Update()
	{
		// Timing trace: slot 0 starts on the first frame, because 0 < time. Slot k starts once
		// more than k seconds have elapsed. With 3 materials, the run ends after more than 3
		// seconds.
		if(m_IsStartAnimation == true)
		{
			m_fAniTime += Time.deltaTime;
			if( 1 * m_nAniSel < m_fAniTime)
			{
				// The station record gives the material count; if it is missing, the animation
				// stays pending and is retried on the next frame.
				S_MainFood tData = PFMgr.Inst.m_MainFood.Find(m_nObjectIndex);
				if ( tData == null ) 
					return;
				
				// The run ends when the selector reaches the material count. The window then closes
				// by itself, except while the mini game is playing, which keeps it open.
				if( m_nAniSel >= tData.stFoodXml.nReqMaterialCnt )
				{
					m_nAniSel = 0;
					m_fAniTime = 0.0f;
					m_IsStartAnimation = false;
					if ( PFMgr.Inst.m_MiniGame.play == false )
						ShowWindow(false);
				}
				else
				{					
					S_MATERIAL tMtrl;
					// The material's sound plays only if its XML entry is found, but the animation
					// starts in either case.
					if (PFXmlMgr.Inst.m_xmlMaterial.GetData(m_dlgAnimation[m_nAniSel].id, out tMtrl))
						PFSoundMgr.Inst.Play(tMtrl.szSound);
					
					m_dlgAnimation[m_nAniSel].ani.play = true;
					m_nAniSel ++;
				}
			}
		}
	}
	
	void OnEnable()
	{
		// While the UI manager is loading, enabling skips the screen-effect registration, the
		// main-UI hiding and the timer pause.
		if (QUADELORMgr.Inst.load == true)
			return;
		
		PFUIDataMgr.dlgScreenEffect.Add(gameObject);
		PFDlgMainUI.ShowWindowUI(false, false, true);
		PFMgr.Inst.m_Option.PlayTimer(false);
	}
	
	void OnDisable()
	{
		if (QUADELORMgr.IsValid() == false)
			return;
			
		// The selection is cleared before the load check, so even during loading a reopened dialog
		// starts with no item.
		m_nSelItem = -1;
		
		if (QUADELORMgr.Inst.load == true)
			return;
		
		PFDlgMainUI.ShowWindowUI(true, false, true);
		PFMgr.Inst.m_Option.PlayTimer(true);
		
		// Hides any open material buy panels, so they do not reappear when the dialog is shown
		// again.
		_ResetShowBuy();
	}	
	
	public void ShowWindow( bool IsShow )
	{
		// Restores the normal close and help button spots, which StartMainFood moves or hides for
		// the mini game.
		Vector2 vPos = PFConfig.GetCloseButtonPos(false);
		m_btnClose.gameObject.transform.localPosition = new Vector3(vPos.x, vPos.y, 0);
			
		vPos = PFConfig.GetHelpButtonPos(false);
		m_btnHelp.gameObject.transform.localPosition = new Vector3(vPos.x, vPos.y, 0);
		
		gameObject.SetActive( IsShow );
		m_uiShowInfo.show = IsShow;
		
		//=========================================================================
		// 팝업창을 활성화 할때 사용한다. 
		//=========================================================================
		if( IsShow == true )
		{
			PFSoundMgr.Inst.Play("1");
			//=====================================================================
			// member & component variable setting
			//=====================================================================
			m_nAniSel = 0;
			m_fAniTime = 0.0f;
			m_IsStartAnimation = false;
			m_nSelItem = -1;
			m_nSelTab = -1;
			
			_ShowGrid(true);
			
			// The default tab is the one remembered from the last opening. If that tab is the
			// upgradable one, the tab before it is used instead.
			m_nDefaultTab = m_nOldTab;
			
			// Must run before the default tab is chosen, because it sets m_nEnableUpgradeTab,
			// which is compared on the next line.
			_CheckEnableUpgrade();
			
			if (m_nEnableUpgradeTab == m_nDefaultTab)
				m_nDefaultTab--;
			
			m_RadioTab.sel = m_nDefaultTab;
			
			// Runs the same path as a user click, so the grid is created, shown and cleared of
			// selection. m_nSelTab was reset to -1 above, so the tab always counts as changed.
			OnClickChangeTab(m_RadioTab.listToggle[m_nDefaultTab].gameObject);
			
			OnClickSelectMtrl(null);
			
			// Hides every material slot until an item is chosen; SetAnimation shows the ones the
			// chosen food needs.
			for (int i=0; i < m_dlgAnimation.Length; i++)
			{
				m_dlgAnimation[i].ani.reset = false;
				m_dlgAnimation[i].ShowWindow(false);
			}
			
			for (int i=0; i < m_dlgAnimationParts.layers.Length; i++)
			{
				m_dlgAnimationParts.layers[i].reset = false;
			}
			
		}
		//=========================================================================
		// 팝업창을 닫을때 사용한다. 원본 리셋 
		//=========================================================================
		else
		{
			// Marks each material animation for reset when the window closes.
			for (int i=0; i < m_dlgAnimation.Length;i++ )
			{
				m_dlgAnimation[i].ani.reset = true;
			}

			_InitAnimationParts();
			
			// Removes the highlight from the last picked item and drops the reference, so the next
			// opening starts unselected.
			if (null != m_dlgItem)
			{
				m_dlgItem.m_imageSelect.gameObject.SetActive(false);
				m_dlgItem = null;
			}
						
			// Closing during the mini game goes through its own close check; otherwise the
			// non-mini-game cooking panel is hidden.
			if ( PFMgr.Inst.m_MiniGame.play == true )
				PFMgr.Inst.m_MiniGame.CheckCloseMiniGame();
			else
				PFUIDataMgr.dlgMGNone.ShowWindow(false);
			
			// 도움말 띄워졌을 수 있으니
			PFMgr.Inst.m_Help.CloseHelpSimple();
			PFMgr.Inst.m_Help.ShowHelpInfo(E_Help_Info.Cook, false);
			
		}
	}//										ShowWindow
	
	public void OnClickClose( GameObject go )
	{
		// Ignores clicks that arrive after the dialog is already inactive, so the close sound and
		// close logic do not run twice.
		if ( gameObject.activeSelf == false )
			return;
		
		PFSoundMgr.Inst.Play("6");
		ShowWindow(false);
		
	}//											OnClickClose
	
	public void OnClickHelp(GameObject go)
	{	
		//=========================================================================
		// Help
		//=========================================================================
		PFMgr.Inst.m_Help.ShowHelpInfo(E_Help_Info.Cook, true);
	}
	
	public void OnClickUpgrade(GameObject go)
	{
		// Upgrading is refused while the cooking animation runs; a message popup explains instead.
		if (m_IsStartAnimation)
		{
			PFUIDataMgr.dlgPopupSocialMsgOK.popType = (int)E_POPUP.UpgradeNotAction;
			PFUIDataMgr.dlgPopupSocialMsgOK.SetText(string.Empty);
			PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;
			
			return;
		}
		
		
		// The upgrade popup opens only when this station has an upgrade record, and it receives
		// this dialog for callbacks.
		S_Upgrade tData = PFMgr.Inst.m_MainFood.FindUpgrade(m_nObjectIndex);
		if (tData != null)
		{
			PFUIDataMgr.dlgPopupUpgrade.SetData(this);
			PFUIDataMgr.dlgPopupUpgrade.uiShow.show = true;
		}
		
	}
		//=========================================================================
	/// <summary>
	/// Clicks the select item.
	/// </summary>
	/// <param name='go'>
	/// Go.
	/// </param>
	public void OnClickSelectItem( GameObject go )
	{
		// Passed into SetData below, so the parts layer gets true exactly when the picked item is
		// hidden.
		bool IsBlank = true;
		
		if (m_IsStartAnimation)
			return;
		
		int nSelItemID = 0;
		
		// A null argument only refreshes the current grid: nSelItemID stays 0, so no item is
		// marked selected and no popup or animation is set up.
		if (go!=null)
		{
			m_dlgItem = go.GetComponent<PFDlgMainFoodItem>();
			nSelItemID = m_dlgItem.id;
			
			// Clicking the item that is already selected does nothing, so its popups and
			// animations are not rebuilt.
			if (m_nSelItem == nSelItemID)
				return;
			
			_ResetShowBuy();
			PFSoundMgr.Inst.Play("10");
			
			if (m_dlgItem.hidden)
				PFMgr.Inst.m_Help.ShowHelpSimple((int)E_Help_Simple.ObjFoodNotEnoughMtrl);
			
			// Material panel appears on the first real pick; OnClickChangeTab hides it again when
			// the tab changes.
			Objmaterial.gameObject.SetActive(true);
		}
			
		if ( m_nSelTab >= 0 && m_GridTab.Length > m_nSelTab)
		{
			Transform tTrans = m_GridTab[m_nSelTab].transform;
			for( int i=0 ; i < tTrans.childCount; i++ )
			{
				Transform tItem = tTrans.GetChild(i);
				PFDlgMainFoodItem dlgItem = tItem.GetComponent<PFDlgMainFoodItem>();
				
				// Every item in the active grid refreshes its experience display, not only the
				// picked one.
				dlgItem.UpdateExp();
				
				dlgItem.SetSelectItem(dlgItem.id == nSelItemID ? true : false);
	
				// 선택된것의 아이템만 사용
				if (dlgItem.id == nSelItemID)
				{
					// Hiding the info popup here makes _ShowPopup refill it for the new item,
					// because _ShowPopup only fills the popup while it is hidden.
					if ( (m_PopupInfo.show == true && m_PopupCook.show == true)
						|| m_nSelItem != dlgItem.id
						)
					{
						m_PopupInfo.show = false;
						m_PopupCook.show = false;
					}
					
					string tAtlasName, tSpriteName;
					// On success, the cook background switches to the food's atlas and sprite;
					// otherwise the previous background stays.
					bool IsSet = m_dlgAnimationParts.SetData(dlgItem.id, out tAtlasName, out tSpriteName, null != m_dlgItem && IsBlank == m_dlgItem.hidden);
					if (IsSet == true)
					{
						m_imageCookBG.atlas = PFResource.FindAtlas(tAtlasName);
						m_imageCookBG.spriteName = tSpriteName;
						m_imageCookBG.MakePixelPerfect();
					}
					
					m_nSelItem = dlgItem.id;
				}
			}
		}
		
		// 033684 수정 [pizza animation bug]
		// 특별 Pizza 선택은 주의할 필요 없는 거확인함 
		if (nSelItemID != 0)
		{
			_ShowPopup();
			SetAnimation();
		}
		
	}
	
	public void OnClickSelectMtrl(GameObject go)
	{
		// Material selection is blocked during cooking and for hidden items.
		if (m_IsStartAnimation || (null != m_dlgItem && m_dlgItem.hidden))
			return;
			
		PFDlgAnimationMtrl dlgSelectMtrl = null;
			
		if (null != go)
		{
			PFDlgAnimationMtrl dlg = go.GetComponent<PFDlgAnimationMtrl>();
			dlgSelectMtrl = dlg;

			// 033249 [material upgrade]
			// 033684 수정 [pizza animation bug]
			if (null != dlg && dlg.checkLv == false)
				return;
		}
		
		if (null != dlgSelectMtrl)
		{
			// Only slots without the active mark image take part: the chosen one shows its button,
			// and the others hide theirs.
			for (int i = 0; i < m_dlgAnimation.Length; i++)
			{
				if (m_dlgAnimation[i].m_imageMark.gameObject.activeSelf == false)
				{
					if (dlgSelectMtrl == m_dlgAnimation[i])
						m_dlgAnimation[i].ShowButton(true);
					else
						m_dlgAnimation[i].ShowButton(false);
				}
			}
		}
	}//													OnClickSelectMtrl
	
	private void OnClickBuy(GameObject go)
	{
		PFSoundMgr.Inst.Play("7");
		// The clicked button is a direct child of the material widget, so the widget is found on
		// its parent.
		PFDlgAnimationMtrl dlgItem = go.transform.parent.gameObject.GetComponent<PFDlgAnimationMtrl>();
		if (null != dlgItem)
		{
			// Materials showing the mark toggle their buy panel and are remembered as the current
			// choice. Others send the player to the shop.
			if (dlgItem.m_imageMark.gameObject.activeSelf == true)
			{
				m_dlgSelectMtrl = dlgItem;
				dlgItem.uiShowBuy.show = ! dlgItem.uiShowBuy.show;
			}
			else
			{
				// 서버와의 가격을 비교하는것은 아이템 구매에서 처리하고 링크샵은 ㄴㄴ
				_LinkShop(dlgItem);
			}
		}
	}	
	private void OnClickGoBuy(GameObject go)
	{
		// Buttons inside the buy panel sit two levels below the material widget. The purchase
		// popup gets both this dialog and that material.
		PFDlgAnimationMtrl dlgItem = go.transform.parent.transform.parent.gameObject.GetComponent<PFDlgAnimationMtrl>();
		if (null != dlgItem)
		{	
			PFUIDataMgr.dlgPopupBuyMaterial.dlgMainFood = this;
			PFUIDataMgr.dlgPopupBuyMaterial.dlgAniMtrl = dlgItem;
			PFUIDataMgr.dlgPopupBuyMaterial.uiShow.show = true;
		}
	}
	
	private void OnClickLinkShop(GameObject go)
	{
		PFDlgAnimationMtrl dlgItem = go.transform.parent.transform.parent.gameObject.GetComponent<PFDlgAnimationMtrl>();
		_LinkShop(dlgItem);	
	}
	
	private void _ResetShowBuy()
	{
		for (int i = 0; i < m_dlgAnimation.Length; i++)
		{
			// showImmediately skips the hide transition; inactive slots are left as they are.
			if (m_dlgAnimation[i].gameObject.activeSelf == true)
				m_dlgAnimation[i].uiShowBuy.showImmediately = false;
		}
	}
	
	private void _LinkShop(PFDlgAnimationMtrl pItem)
	{
		S_MATERIAL tData;
		// The shop link comes from the material's XML entry; if the lookup fails, the window stays
		// open and nothing moves.
		if (null != pItem && PFXmlMgr.Inst.m_xmlMaterial.GetData(pItem.id, out tData) == true)
		{
			PFUIDataMgr.Move2Shop(tData.nLinkID);
			ShowWindow(false);
		}
	}
	//=========================================================================
	// 02129 [묵어있는 유저 업그레이드 기능]
	/// <summary>
	/// Ons the click change tab.
	/// </summary>
	/// <param name='go'>
	/// Go.
	/// </param>
	public void OnClickChangeTab(GameObject go)
	{
		if ( m_IsStartAnimation == true )
			return;
		
		// Toggles without a QUADELORToggle component are ignored.
		QUADELORToggle toggle = go.GetComponent<QUADELORToggle>();
		
		if ( null != toggle )
		{	
			// 기본 Tab Click
			if (toggle.islock == false)
			{
				// Re-clicking the current tab skips the rebuild but still runs the size-up bonus
				// check.
				if ( m_nSelTab != toggle.radioindex )
				{
					m_nSelTab = toggle.radioindex;
					m_nSelItem = -1;
					
					m_nOldTab = toggle.radioindex;
							
					Objmaterial.gameObject.SetActive(false);
					
					_SetChangeTab();
				}
				EnableSizeUpBonus();
			}
			else
			{
				// 업그레이드 팝업
				if (m_nEnableUpgradeTab == (toggle.radioindex+m_nCompNum))
				{
					// 034217 [pizza upgrade]
					if (m_IsStartAnimation)
					{
						PFUIDataMgr.dlgPopupSocialMsgOK.popType = (int)E_POPUP.UpgradeNotAction;
						PFUIDataMgr.dlgPopupSocialMsgOK.SetText(string.Empty);
						PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;
						return;	
					}
					
					S_Upgrade tData = PFMgr.Inst.m_MainFood.FindUpgrade(m_nObjectIndex);
					if (tData != null)
					{
						PFUIDataMgr.dlgPopupUpgrade.SetData(this);
						PFUIDataMgr.dlgPopupUpgrade.uiShow.show = true;
					}
				}
				else
				{
					// Converts the tab to a data grade. For example, cheese tab 1 is grade 3. A
					// grade above the configured maximum gets the max-level message, and a lower
					// one gets the need-mastery popup.
					int nCheckNum = toggle.radioindex;
					
					if (m_nObjectID == (int)E_FOOD_TYPE.E_FOOD_CHEESE)
						nCheckNum += 2;
					
					if (nCheckNum > PFXmlMgr.Inst.m_xmlConfig.m_nMaxGrade)
					{
						// 완성품의 경우
						PFUIDataMgr.dlgPopupSocialMsgOK.popType = (int)E_POPUP.UpgradeMaxLv;
						PFUIDataMgr.dlgPopupSocialMsgOK.SetText(string.Empty);
						PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;
						return;
					}
					PFUIDataMgr.dlgPopupNeedMastery.uiShow.show = true;
				}
			}
		}
	}
	//=========================================================================
	/// <summary>
	/// Starts the main food.
	/// </summary>
	public void StartMainFood(bool IsMiniGame, bool IsNormal)
	{
		// Once set, this flag blocks tab, item, material and upgrade clicks until Update finishes
		// the material sequence.
		m_IsStartAnimation = true;
		m_dlgAnimationParts.play = true;
		
		m_uiShowInfo.show = false;
		
		// Mini game mode hides the material widgets and the help button and moves the close button
		// to its mini game spot. ShowWindow restores the spot, but help is re-enabled elsewhere.
		if (IsMiniGame)
		{
			for(int i=0; i< m_dlgAnimation.Length; i++)
				m_dlgAnimation[i].gameObject.SetActive(false);

			Vector2 vPos = PFConfig.GetCloseButtonPos(true);
			m_btnClose.gameObject.transform.localPosition = new Vector3(vPos.x, vPos.y, 0);
			m_btnHelp.gameObject.SetActive(false);
		}
		else
		{
			PFUIDataMgr.dlgMGNone.SetType((E_FOOD_TYPE)m_nObjectID);
			PFUIDataMgr.dlgMGNone.ShowWindow(true);
		}
			
		// Re-evaluates tab visibility and locks.
		_ShowGrid(false);
	}
	
	//=========================================================================
	/// <summary>
	/// 033969 [pizza tutorial modify]
	/// tutorial 이미지 처리를 보완한다. 
	/// </summary>
	/// <param name='nFoodID'>
	/// 식재료 ID
	/// </param>
	/// <param name='IsShow'>
	/// IsShow.
	/// </param>
	public void SetQuestItem(int nFoodID,bool IsShow)
	{
		for (int i=0; i < m_GridTab.Length; i++)
		{
			// Only grids already created are searched; items created later get quest = false from
			// _SetChangeTab.
			if (m_IsLoad[i] == true)
			{
				for (int j = 0; j < m_GridTab[i].transform.childCount; j++)
				{
					Transform tTrans = m_GridTab[i].transform.GetChild(j);
					PFDlgMainFoodItem dlgItem = tTrans.GetComponent<PFDlgMainFoodItem>();
					if (null != dlgItem && dlgItem.id == nFoodID)
					{
						dlgItem.quest = IsShow;
					}
				}
			}
		}
	}//				SetQuestItem( int nFoodID,bool IsShow)

	//=========================================================================
	/// <summary>
	/// Shows the material flag.
	/// </summary>
	public void ShowMaterialFlag()
	{
		// The enough-material marks appear only while that simple help is enabled.
		if ( PFMgr.Inst.m_Help.IsEnableHelpSimple(E_Help_Simple.ObjFoodNotEnoughMtrl) == true )
		{
			for (int i = 0; i < m_dlgAnimation.Length; i++)
			{
				// 033249 [material upgrade]
				if (m_dlgAnimation[i].checkLv == false)
					return;
			}
			
			for (int i = 0; i < m_dlgAnimation.Length; i++)
			{
				if (m_dlgAnimation[i].gameObject.activeSelf == true)
				{
					m_dlgAnimation[i].ShowEnoughMark();
				}
			}
		}
	}
	
	//=========================================================================
	/// <summary>
	/// Updates the item.
	/// </summary>
	/// <param name='nFoodID'>
	/// Food I.
	/// </param>
	public void UpdateItem( int nFoodID )
	{
		// Each grid is searched; the break ends only the inner loop, so one matching item per grid
		// is updated.
		for (int i=0; i < m_GridTab.Length; i++)
		{
			Transform trans = m_GridTab[i].transform;
			for (int j = 0; j < trans.childCount; j++)
			{
				
				Transform objItem = trans.GetChild(j);
				PFDlgMainFoodItem dlgItem = objItem.GetComponent<PFDlgMainFoodItem>();
				if (null != dlgItem && nFoodID == dlgItem.id)
				{
					dlgItem.UpdateItem(nFoodID);
					break;					
				}
			}
		}
	}
	//=========================================================================
	/// <summary>
	/// Sets the change tab.
	/// </summary>
	private void _SetChangeTab()
	{
		for (int i = 0; i < m_GridTab.Length; i++)
		{
			// Exactly one grid is active: the selected tab's grid.
			m_GridTab[i].gameObject.SetActive( i == m_nSelTab ? true : false);
		}
		
		// Items are created on the first visit to a tab, from the food list of grade m_nSelTab +
		// m_nCompNum.
		if (m_IsLoad[m_nSelTab] ==false)
		{
			PFXmlFoodList.S_Type xmlData = PFXmlMgr.Inst.m_xmlFoodList.GetFoodType((E_FOOD_TYPE)m_nObjectID);
			List<int> foodList = null;
			
			if (xmlData != null && xmlData.hashMastery.TryGetValue(m_nSelTab+m_nCompNum, out foodList))
			{
				S_FOODLIST itemData;
				foreach( int nFoodID in foodList )
				{
					if (PFXmlMgr.Inst.m_xmlFoodList.GetData(nFoodID, out itemData))
					{
						
						// The item prefab depends on the food type; see FindItemObject.
						GameObject objItem = QUADELORMgr.Inst.AddDlgItem(FindItemObject());
						if (null != objItem)
						{
							objItem.hideFlags = HideFlags.DontSave;
							objItem.name = nFoodID.ToString();
							// The parent grid comes from the food's own mastery grade minus the
							// offset, so an item always lands in its grade's grid.
							objItem.transform.parent = m_GridTab[itemData.nCookMastery-m_nCompNum].transform;
							
							PFDlgMainFoodItem dlgItem = objItem.GetComponent<PFDlgMainFoodItem>();
							dlgItem.id = nFoodID;
							dlgItem.parent = this;
							dlgItem.quest = false;
							
							QUADELORDragableItem uiDragableItem = objItem.GetComponent<QUADELORDragableItem>();	
							uiDragableItem.m_uiDragable = uiDragable;
							
							// Clicks on the item are sent by name to OnClickSelectItem on this
							// dialog.
							QUADELORButtonMessage msgSel = objItem.GetComponent<QUADELORButtonMessage>();
							msgSel.target = gameObject;
							msgSel.functionName = "OnClickSelectItem";
							
							objItem.SetActive(true);
						}
					}
				}
			}
				// Set even when no list exists for this grade, so the lookup is not repeated on
				// later visits.
				m_IsLoad[m_nSelTab] = true;
			
			m_GridTab[m_nSelTab].Reposition();
			
			// Quest marks are refreshed after new items exist, because SetQuestItem only touches
			// loaded grids.
			PFMgr.Inst.m_Quest.SetQuestMark(true);
		}
		
		uiDragable.updateBound = true;
		m_PopupInfo.show = false;
		m_PopupCook.show = true;
		
		// Clears any item highlight in the new grid and resets the cooking parts and background
		// for an empty selection.
		OnClickSelectItem(null);
		OnClickSelectMtrl(null);
		
		_InitAnimationParts();
	}
	//=========================================================================
	/// <summary>
	/// Sets the animation.
	/// </summary>
	public void SetAnimation()
	{
		// xml 데이타를 참조해서 처리하기 위해서
		S_FOODLIST tXmlData;
		if( PFXmlMgr.Inst.m_xmlFoodList.GetData( m_nSelItem, out tXmlData ))
		{
			// 현재 재료의 갯수에 따라서, 애니메이션의 X축 포지션을 조절
			// 현재 화면 비율에 따라서 Food Cooking 시 Material Position 조절 
			float[] fPlaceX = PFConfig.GetFoodAnimationPosX(tXmlData.nReqMaterialCnt);
			
			float fPlaceY = -71.0f;
			
			// Any food that is not pizza uses the pasta chef's skill.
			E_NPC eNPC = tXmlData.eType == E_FOOD_TYPE.E_FOOD_PIZZA ? E_NPC.PizzaChef : E_NPC.PastaChef;
			
			for (int i=0;  i < m_dlgAnimation.Length; i++)
			{
				if (i < tXmlData.nReqMaterialCnt)
				{
					S_MATERIAL tMaterialXML;
					if(PFXmlMgr.Inst.m_xmlMaterial.GetData(tXmlData.nReqMaterialID[i], out tMaterialXML))
					{
						m_dlgAnimation[i].ani.type = tMaterialXML.eAnimation;
						m_dlgAnimation[i].ShowWindow(true);
						m_dlgAnimation[i].transform.localPosition = new Vector3(fPlaceX[i], fPlaceY, 0);
						
						m_dlgAnimation[i].hidden = null != m_dlgItem && m_dlgItem.hidden ? true : false;
						m_dlgAnimation[i].color = null != m_dlgItem && m_dlgItem.hidden ? PFConfig.m_colorBlackTrans : PFConfig.m_colorDefault;

						m_dlgAnimation[i].id = tXmlData.nReqMaterialID[i];
						
						//=====================================================
						// 032496 [skill tree]
						int	nRequiredAmount = tXmlData.nReqMaterialAmount[i];
						
						if (PFMgr.Inst.m_FoodMastery.IsBonus(m_nSelItem, E_MasteryBonus.DecMtrl)== false)
						{
							nRequiredAmount = Mathf.CeilToInt(nRequiredAmount * 1.2f);
						}
						//=====================================================
						
						//=====================================================
						// 033096 이벤트 재료비 할인
						// 재료비는 기술트리 Mtrl를 우선 연산
						int nIncPrice;
						if (PFMgr.Inst.m_Event.IsDateIn(PFMgrEvent.E_TYPE.Material, out nIncPrice, PFTimeManager.Inst.dateTimeNow) == true)
						{
							nRequiredAmount = Mathf.CeilToInt(nRequiredAmount * (1 - (nIncPrice/100.0f)));
						}
						//=====================================================						
						
						//======================================================
						// 034324 정리 [어시스턴트 스킬]
						float		fSpell = 1.0f;
						
						// IsSpell reports whether the chef's Brain skill is active and outputs its
						// multiplier in fSpell.
						bool IsSpell = eNPC == E_NPC.PizzaChef ? PFMgr.Inst.m_NPC.objectPizzaCook.skill.IsSpell(E_NPC_SKILL.Brain, out fSpell) : PFMgr.Inst.m_NPC.objectPastaCook.skill.IsSpell(E_NPC_SKILL.Brain, out fSpell);

						if (IsSpell == true)
						{
							nRequiredAmount = Mathf.FloorToInt(nRequiredAmount * fSpell);
							nRequiredAmount = Mathf.Max(1, nRequiredAmount);							
						}
						
						//======================================================						
						
						S_COOKINVEN sInven = PFMgr.Inst.m_FoodInven.Find(tXmlData.nReqMaterialID[i]);
						
						// Hidden items show placeholder text and zero amounts instead of the real
						// requirement and stock.
						if (null != m_dlgItem && m_dlgItem.hidden)
						{
							m_dlgAnimation[i].maxAmount = PFXmlMgr.Inst.m_xmlText.GetHideString(PFXmlText.E_HIDE_TEXT.Amount);
							m_dlgAnimation[i].nMaxAmount = 0;
							m_dlgAnimation[i].nowAmount = PFXmlMgr.Inst.m_xmlText.GetHideString(PFXmlText.E_HIDE_TEXT.Amount);
							m_dlgAnimation[i].nNowAmount = 0;
						}
						else
						{
							m_dlgAnimation[i].maxAmount = nRequiredAmount.ToString();
							m_dlgAnimation[i].nMaxAmount = nRequiredAmount;
							// Stock counts as zero when the inventory has no entry for this
							// material.
							m_dlgAnimation[i].nowAmount = ( sInven == null ? 0 : sInven.vcAmount.value ).ToString();
							m_dlgAnimation[i].nNowAmount = sInven == null ? 0 : sInven.vcAmount.value;
						
						}
						
						m_dlgAnimation[i].ani.SetImageType(tMaterialXML.nAnimationID, 
															 tMaterialXML.szAtlas,
															 tMaterialXML.szImage,
						                                     -1,
						                                     null != m_dlgItem && m_dlgItem.hidden ? PFConfig.m_colorBlackTrans : PFConfig.m_colorDefault
						                                     );
						
						// Each material animation is scaled to 60×60 before its data is applied.
						m_dlgAnimation[i].ani.SetModifyScale(60.0f, 60.0f);
						
						m_dlgAnimation[i].ani.SetData( tMaterialXML.nAnimationID);
						
					}
				}// if(i < tXmlData.m_nReqMaterialCnt )
				else
				{
					m_dlgAnimation[i].ShowWindow(false);
				}
				
				m_dlgAnimation[i].ShowButton(false);
							
				// The buy panel shows only when the slot's no-image is off and its mark image is
				// on; the other slot classes set those images.
				if (false == m_dlgAnimation[i].m_imageNo.gameObject.activeSelf
					&& true == m_dlgAnimation[i].m_imageMark.gameObject.activeSelf)
				{
					m_dlgAnimation[i].uiShowBuy.show = true;
				}
				else
				{
					m_dlgAnimation[i].uiShowBuy.show = false;
				}
			}	// for (int i=0;  i < m_dlgAnimation.Length; i++)					
		}// if( PFXmlMgr.Inst.m_xmlFoodList.GetData( m_nSelItem, out tXmlData ))	
	}//												SetAnimation
	
	//=========================================================================
	/// <summary>
	/// Shows the grid.
	/// </summary>
	/// <param name='IsShow'>
	/// If set to <c>true</c> is show.
	/// </param>
	private void _ShowGrid(bool IsShow)
	{
		S_Place tPlace;
		S_ItemXML tMasteryData;
		
		// Tabs are evaluated only when placement, item XML, upgrade data and the food type are all
		// found; otherwise tab visibility stays as it was.
		if (PFMgr.Inst.m_Interior.GetPlaceData(m_nObjectIndex, out tPlace) &&
			PFXmlMgr.Inst.m_xmlItem.GetItem(tPlace.nId, out tMasteryData))
		{
			S_Upgrade tData = PFMgr.Inst.m_MainFood.FindUpgrade(m_nObjectIndex);
			
			if (null != tData)
			{
				PFXmlFoodList.S_Type xmlData = PFXmlMgr.Inst.m_xmlFoodList.GetFoodType((E_FOOD_TYPE)m_nObjectID);
				List<int> foodList = null;
				
				if (null != xmlData)
				{
					for (int i = 0; i < m_imageLock.Length; i++)
					{
		
						// A tab is shown only when the food type lists at least one food for the
						// tab's grade. Otherwise both the toggle and its grid are hidden.
						if (xmlData.hashMastery.TryGetValue(i + m_nCompNum, out foodList) && foodList.Count > 0)
						{
							m_RadioTab.listToggle[i].gameObject.SetActive(true);
							
							// Tab i is unlocked when i < nReqCookLv + nAddMastery + 1 - offset.
							// For example, 1 + 0 + 1 - 0 = 2 unlocks tabs 0 and 1.
							bool IsLock = i < tMasteryData.nReqCookLv + tData.nAddMastery + 1 - m_nCompNum? false : true;
							
							m_imageLock[i].gameObject.SetActive(IsLock);
							m_RadioTab.listToggle[i].islock = IsLock;
						}
						else
						{
							m_RadioTab.listToggle[i].gameObject.SetActive(false);
							m_GridTab[i].gameObject.SetActive(false);
						}
					}
				}
			}
		}
	}//												_ShowGrid	
	
	//=========================================================================
	/// <summary>
	/// Shows the popup.
	/// </summary>
	private void _ShowPopup()
	{
		S_FOODLIST tItem;
		S_MasteryXML tMastery;
		
		// The popup is rebuilt only while hidden and when both the food list and mastery XML
		// contain the item.
		if (m_PopupInfo.show == false && PFXmlMgr.Inst.m_xmlFoodList.GetData(m_nSelItem, out tItem) && PFXmlMgr.Inst.m_xmlFoodMastery.GetData(m_nSelItem, out tMastery ))
		{
			//=========================================================
			// 033096 이벤트 Price
			int		nPrice = tItem.nPrice;
			
			// Price trace: 100 without the IncPrice bonus gives floor(80.0)=80. A 10% sell-price
			// event then gives ceil(88.0)=88.
			if (PFMgr.Inst.m_FoodMastery.IsBonus(m_nSelItem, E_MasteryBonus.IncPrice) == false)
			{
				nPrice= Mathf.FloorToInt(nPrice * 0.8f);
			}
			
			int nIncPrice;
			if (PFMgr.Inst.m_Event.IsDateIn(PFMgrEvent.E_TYPE.SellPrice, out nIncPrice, PFTimeManager.Inst.dateTimeNow) == true)
			{
				nPrice = Mathf.CeilToInt(nPrice * (1 + (nIncPrice/100.0f)));
			}
			//=========================================================			
			
			//=========================================================
			// 033969 [pizza tuto] 이벤트 Exp
			int		nExp = tItem.nExp;
			
			// Experience gets the same event increase, rounded up, but no mastery cut.
			if (PFMgr.Inst.m_Event.IsDateIn(PFMgrEvent.E_TYPE.GetExp, out nIncPrice, PFTimeManager.Inst.dateTimeNow) == true)
			{
				nExp = Mathf.CeilToInt(nExp * (1 + (nIncPrice/100.0f)));
			}
			//=========================================================	
			
			uiLabelPopupName.text = m_dlgItem.hidden ? PFXmlMgr.Inst.m_xmlText.GetHideString(PFXmlText.E_HIDE_TEXT.Name) : PFUIDataMgr.CheckMultiLine(tItem.szName );
			m_LabelExp.text = m_dlgItem.hidden ? PFXmlMgr.Inst.m_xmlText.GetHideString(PFXmlText.E_HIDE_TEXT.Exp) : nExp.ToString();
			m_LabelAmount.text = "x " + (m_dlgItem.hidden ? PFXmlMgr.Inst.m_xmlText.GetHideString(PFXmlText.E_HIDE_TEXT.Amount) : tItem.nAmount.ToString());
			m_LabelPartPrice.text = m_dlgItem.hidden ? PFXmlMgr.Inst.m_xmlText.GetHideString(PFXmlText.E_HIDE_TEXT.Price) : nPrice.ToString();
			
			m_PopupInfo.show = true;
		}
		
		if (m_PopupCook.show == false)
		{
			m_PopupCook.show = true;	
		}
		
	}//												_ShowPopup
	
	/// <summary>
	/// Only pizza and pasta have an item prefab; every other type returns null.
	/// </summary>
	private GameObject FindItemObject()
	{
		E_FOOD_TYPE eType = (E_FOOD_TYPE)m_nObjectID;
		
		switch(eType)
		{
		case E_FOOD_TYPE.E_FOOD_PIZZA:
			return PFResource.FindUI("DlgMainItem_Pizza");
		case E_FOOD_TYPE.E_FOOD_PASTA:
			return PFResource.FindUI("DlgMainItem_Pasta");
		default:
			return null;
		}
	}
	
	//=========================================================================
	/// <summary>
	/// Enables the size up bonus.
	/// </summary>
	public void EnableSizeUpBonus()
	{
		// Tabs beyond the toggle count are skipped.
		if(m_nSelTab >= m_RadioTab.listToggle.Count)
			return;
			
			for (int i = 0; i < m_GridTab[m_nSelTab].transform.childCount; i++) {
				Transform objItem = m_GridTab[m_nSelTab].transform.GetChild(i);
				PFDlgMainFoodItem dlgItem = objItem.GetComponent<PFDlgMainFoodItem>();

				// At most one reward pair is queued per call, for the first item in the grid with
				// an enabled bonus and a mastery record.
				if (PFMgr.Inst.m_FoodMastery.IsEnableBonus(dlgItem.id)) {
					S_FoodMastery foodMastery = PFMgr.Inst.m_FoodMastery.Find(dlgItem.id);
					if (false == (null == foodMastery)) {
						S_RewardItem foodMasteryReward;
						foodMasteryReward.eType = E_RewardDlg.Sizeup;
						foodMasteryReward.nRewardID = 0;
						foodMasteryReward.nQuestID = 0;
						foodMasteryReward.nItemID = dlgItem.id;
						
						PFMgr.Inst.m_Reward.AddReward(foodMasteryReward);
						
						S_RewardItem foodSizeUnlock;
						foodSizeUnlock.eType = E_RewardDlg.UnlockSizeLv;
						foodSizeUnlock.nRewardID = 0;
						foodSizeUnlock.nQuestID = 0;
						foodSizeUnlock.nItemID = 0;
						
						PFMgr.Inst.m_Reward.AddReward(foodSizeUnlock);
						
						break;
					}
				}
			}
	}
	
	private void _CheckEnableUpgrade()
	{
		// Clears the previous result and hides all upgrade effects before testing again.
		m_nEnableUpgradeTab = -1 ;
		
		for(int i = 0 ;i < OjbUpgradeEff.Length ; i++ )
		{
			OjbUpgradeEff[i].SetActive(false);	
		}
		
		S_Upgrade tData = PFMgr.Inst.m_MainFood.FindUpgrade(m_nObjectIndex);
		// An upgrade is offered only below the maximum grade and once cook level reaches the
		// upgrade's required level. For example, nLv 1, nAddMastery 0, offset 0 lights effect 2
		// and sets tab grade 2.
		if (null != tData && tData.nLv+tData.nAddMastery < PFXmlMgr.Inst.m_xmlConfig.m_nMaxGrade)
		{
			
			// 217쪽 UI_기본덱질.xls 61p(오타가 있는 부분) 참조
			if (tData.stXml.nReqLv <= PFMgr.Inst.m_FoodMastery.cooklv)
			{
				OjbUpgradeEff[ (tData.nLv+tData.nAddMastery) - m_nCompNum +1].SetActive(true);
				m_nEnableUpgradeTab = tData.nLv+tData.nAddMastery+1;
				
				// Shows the simple help hint for an upgradable station.
				PFMgr.Inst.m_Help.ShowHelpSimple((int)E_Help_Simple.ObjFoodEnableUpgrade);
			}
		}
	}
	
	private void _InitAnimationParts()
	{
		// Layers are marked for init, and the cook background returns to its fixed default sprite
		// used for no selection.
		for (int i=0; i < m_dlgAnimationParts.layers.Length; i++)
		{
			m_dlgAnimationParts.layers[i].reset = false;
			m_dlgAnimationParts.layers[i].init = true;
		}
		
		m_imageCookBG.atlas = PFResource.FindAtlas("A_Food");
		m_imageCookBG.spriteName = "s_3020301";
		m_imageCookBG.MakePixelPerfect();		
	}
}
