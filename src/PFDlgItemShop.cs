/*
 * Runs a shop dialog with three floors of tabbed item grids: floor 1 has main tabs with sub-tab
 * rows, and floors 0 and 2 have a single tab row. _GetSelGrid turns the floor and tab into a grid
 * ID, which indexes the name tables, the saved scroll positions and the item table's shop lists.
 * Every selection change calls _ChangeGrid(false) to save the outgoing grid's scroll position,
 * updates the floor or tab, then calls _ChangeGrid(true) to refill a pooled list of item widgets.
 * ShowWindow applies any pending link tab, rechecks item levels and may start a tutorial
 * coroutine. Update keeps the currency labels in sync every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PFDlgItemShop : MonoBehaviour
{
	public QUADELORGrid uiGrid1F;
	public QUADELORGrid uiGrid2F;
	public QUADELORLabel uiLabelMoney;
	public QUADELORLabel uiLabelCash;
	public QUADELORLabel uiLabelSocial;

	public QUADELORRadioButton uiRadioMenu;

	public QUADELORRadioButton uiRadioTap1F;
	public QUADELORRadioButton[] uiRadioTap1FSub;
	public QUADELORPopupMenuEx[] uiPopupMenuExSub;
	public QUADELORRadioButton uiRadioTap2F;
	public QUADELORRadioButton uiRadioTapItem;

	public GameObject goLock;
	public QUADELORLabel uiLabelLockCook;
	public QUADELORImage uiImageLockCook;
	public QUADELORImage uiImageLockCookBG;
	public QUADELORLabel uiLabelLockComment;

	public QUADELORLabel uiLabelMainName;
	public QUADELORLabel uiLabelSubName;

	public GameObject goSubTitle;

	public GameObject goDivisionLine;

	public BoxCollider uiBoxCollider;

	public QUADELORDragable uiDrageable1F;
	public QUADELORDragable uiDrageable2F;

	public QUADELORPanel uiPanel1F;
	public QUADELORPanel uiPanel2F;

	public QUADELORPanel uiPanelTutorial;
	public QUADELORLabel uiLabelTutorialLeft;
	public QUADELORLabel uiLabelTutorialRight;
	
	public GameObject goTutorialLeft;
	public GameObject goTutorialRight;
	public QUADELORSliceImage uiSliceImageRectLeft;
	public QUADELORSliceImage uiSliceImageRectRight;

	private PFObjectPlantUnit m_ObjectPlantUnit;
	/// <summary>
	/// Pools of item widgets filled by LoadItem1F (index 0) and LoadItem2F (index 1). Floor 0 draws
	/// from index 1, and floors 1 and 2 both draw from index 0.
	/// </summary>
	private List<PFDlgItemShopItem>[] m_listItems = new List<PFDlgItemShopItem>[2];
	private GameObject m_goSelect;

	/// <summary>
	/// Indexed by floor number as set in Awake: 0 is the 2F tab row, 1 the 1F main tab row and 2
	/// the item tab row. OnChangeFloor keeps only the current floor's row active.
	/// </summary>
	private QUADELORRadioButton[] m_uiRadioButtons = new QUADELORRadioButton[3];

	private int m_nSelFloor;
	/// <summary>
	/// Selected tab per floor. For floor 1 it holds the full grid ID (offset plus sub-tab); for
	/// floors 0 and 2 it holds the raw tab index, which _GetSelGrid offsets.
	/// </summary>
	private int[] m_nSelTab = new int[3];
	private int m_nSelMainTab;

	/// <summary>
	/// First grid ID of each 1F main tab's range. Main tab i covers IDs from entry i up to, but not
	/// including, entry i plus its sub-tab count; for example, main tab 3 starts at 8.
	/// </summary>
	private readonly int[] m_n1FTabOffset = new int[5] { 0, 2, 4, 8, 13 };

	private string[] m_strTypeName;
	private string[] m_strItemName;

	private struct S_DragPos
	{
		public Vector3 vPos;
		public Vector4 vClip;
	}
	/// <summary>
	/// Saved scroll position and clip per grid ID, with 25 entries to match m_strItemName.
	/// m_stDragPosInit keeps the startup value of each of the two draggables so that Reset can
	/// restore them.
	/// </summary>
	private S_DragPos[] m_stDragPos;
	private S_DragPos[] m_stDragPosInit = new S_DragPos[2];

	private float m_fTime;
	private int m_nSelTexture;

	private int m_nSelLinkTab;
	private bool m_IsLink;

	private bool m_IsOnMenuComment;
	private bool m_IsNext;

	/// <summary>
	/// Setting a grid ID here only records it. The next ShowWindow(true) maps it to a floor and
	/// tabs, then clears m_IsLink.
	/// </summary>
	public int selTabLink
	{
		set
		{
			m_nSelLinkTab = value;
			m_IsLink = true;
		}
	}

	public PFObjectPlantUnit objectPlantUnit
	{
		get
		{
			return m_ObjectPlantUnit;
		}
		set
		{
			m_ObjectPlantUnit = value;
		}
	}

	public GameObject selectItem
	{
		get
		{
			return m_goSelect;
		}
		// Only one selection marker is active at a time: the previous one is hidden before the new
		// one is shown, and assigning null hides it without showing another.
		set
		{
			if (m_goSelect != value)
			{
				if (null != m_goSelect)
				{
					m_goSelect.SetActive(false);
				}

				m_goSelect = value;

				if (null != m_goSelect)
				{
					m_goSelect.SetActive(true);			
				}
			}
		}
	}

	public int selTexture
	{
		get
		{
			return m_nSelTexture;
		}
	}

	public bool isOnMenuComment
	{
		get
		{
			return m_IsOnMenuComment;
		}
	}

	public bool isNext
	{
		set
		{
			m_IsNext = value;
		}
	}

	void Start()
	{
		// Only the popup of the current main tab starts open.
		for (int i = 0; i < uiPopupMenuExSub.Length; ++i)
		{
			uiPopupMenuExSub[i].showImmediately = (i == m_nSelMainTab);
		}

		_SetMainTypeName();
		_UpdateLock();
		_ChangeGrid(true);
	}
	
	void Update()
	{
		// Dragging the grids is blocked while a tutorial is running.
		uiDrageable1F.enabled = !PFMgr.Inst.m_Tutorial.play;
		uiDrageable2F.enabled = !PFMgr.Inst.m_Tutorial.play;

		// Labels are written only when the user value differs. The social label is compared by
		// parsing its text back to a number.
		if (uiLabelCash.number != PFMgr.Inst.m_User.cash)
		{
			uiLabelCash.number = PFMgr.Inst.m_User.cash;
		}
		if (uiLabelMoney.number != PFMgr.Inst.m_User.money)
		{
			uiLabelMoney.number = PFMgr.Inst.m_User.money;
		}
		if (PFMgr.Inst.m_User.sp != SIXCommon.TryToParserInt(uiLabelSocial.text))
		{
			uiLabelSocial.text = PFMgr.Inst.m_User.sp.ToString();
		}

		// When a sub-tab popup is active but closed and disabled, its radio row is hidden as well.
		for (int i = 0; i < uiPopupMenuExSub.Length; ++i)
		{
			if (uiPopupMenuExSub[i].gameObject.activeSelf &&
				!uiPopupMenuExSub[i].show &&
				!uiPopupMenuExSub[i].enabled)
			{
				uiRadioTap1FSub[i].gameObject.SetActive(false);
			}
		}

		// While the shop group object is inactive, m_nSelTexture advances by one each second;
		// ShowWindow(true) restarts it at 0.
		if (!PFUIDataMgr.dlgItemShopGroup.gameObject.activeSelf)
		{
			m_fTime += Time.deltaTime;

			if (m_fTime >= 1)
			{
				m_fTime = 0.0f;
				++m_nSelTexture;
			}
		}
	}

	void Awake()
	{
		// Repositions the dialog from an 800 by 480 reference layout to the configured camera
		// width.
		transform.position = EVDAZOMath.GetPosition2Camera(800f, 480f, transform.position, PFConfig.m_fSrcCameraWidth);

		for (int i = 0; i < m_listItems.Length; ++i)
		{
			m_listItems[i] = new List<PFDlgItemShopItem>();
		}

		m_uiRadioButtons[0] = uiRadioTap2F;
		m_uiRadioButtons[1] = uiRadioTap1F;
		m_uiRadioButtons[2] = uiRadioTapItem;

		// The starting floor comes from the menu radio's current selection.
		m_nSelFloor = uiRadioMenu.sel;

		uiLabelTutorialLeft.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_HELP_INFO_5_0_0");
		uiLabelTutorialRight.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_HELP_INFO_5_0_1");

		m_strTypeName = new string[5];
		m_strTypeName[0] = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ITEM_CHAIRTABLE");
		m_strTypeName[1] = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ITEM_WALLFLOOR");
		m_strTypeName[2] = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ITEM_DECO");
		m_strTypeName[3] = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ITEM_TOOL");
		m_strTypeName[4] = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ITEM_EXPANDLAND");

		m_strItemName = new string[25];
		m_strItemName[0] = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ITEM_CHAIR");
		m_strItemName[1] = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ITEM_TABLE");
		m_strItemName[2] = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ITEM_WALL");
		m_strItemName[3] = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ITEM_FLOOR");
		m_strItemName[4] = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ITEM_FLOORDECO");
		m_strItemName[5] = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ITEM_WALLDECO");
		m_strItemName[6] = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ITEM_DOOR");
		m_strItemName[7] = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ITEM_ROOF");
		m_strItemName[8] = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ITEM_FOODTABLE");
		m_strItemName[9] = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ITEM_OVEN");
		m_strItemName[10] = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ITEM_GASSTOVE");
		m_strItemName[11] = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ITEM_VM");
		m_strItemName[12] = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ITEM_SALADBAR");
		m_strItemName[13] = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ITEM_EXPAND");
		m_strItemName[14] = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ITEM_OUTDOORWALL");
		m_strItemName[15] = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ITEM_OUTDOORFLOOR");
		m_strItemName[16] = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ITEM_PLANTPOT");
		m_strItemName[17] = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ITEM_PLANT");
		m_strItemName[18] = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ITEM_OUTDOORDECO");
		m_strItemName[19] = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ITEM_OUTDOORFENCE");
		m_strItemName[20] = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ITEM_INDOORWALL");
		m_strItemName[21] = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ITEM_INDOORFLOOR");
		m_strItemName[22] = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ITEM_GOLD");
		m_strItemName[23] = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ITEM_CASH");
		m_strItemName[24] = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ITEM_CONSUME");

		// Every grid ID starts from its draggable's initial position: the listed enum cases use
		// the 2F draggable and all others use the 1F one.
		m_stDragPos = new S_DragPos[25];
		for (int i = 0; i < m_stDragPos.Length; ++i)
		{
			switch ((E_SHOP_TYPE)i)
			{
			case E_SHOP_TYPE.OutdoorWall:
			case E_SHOP_TYPE.OutdoorFloor:
			case E_SHOP_TYPE.OutdoorPlantPot:
			case E_SHOP_TYPE.Plant:
			case E_SHOP_TYPE.OutdoorDeco:
			case E_SHOP_TYPE.OutdoorFence:
			case E_SHOP_TYPE.IndoorWall:
			case E_SHOP_TYPE.IndoorFloor:
				uiDrageable2F.GetPos(out m_stDragPos[i].vPos, out m_stDragPos[i].vClip);
				m_stDragPosInit[1] = m_stDragPos[i];
				break;

			default:
				uiDrageable1F.GetPos(out m_stDragPos[i].vPos, out m_stDragPos[i].vClip);
				m_stDragPosInit[0] = m_stDragPos[i];
				break;
			}
		}
	}
	
	void OnEnable()
	{
		// Skipped while the UI manager is loading, so no screen effect or main UI change happens
		// then.
		if (QUADELORMgr.Inst.load)
		{
			return;
		}

		PFUIDataMgr.dlgScreenEffect.Add(gameObject);

		PFDlgMainUI.ShowWindowUI(false, true, true);
		PFMgr.Inst.m_Option.PlayTimer(false);
	}

	void OnDisable()
	{
		if (!QUADELORMgr.IsValid())
		{
			return;
		}

		// The plant unit reference is dropped on every disable that passes the validity check,
		// even during loading.
		m_ObjectPlantUnit = null;

		if (QUADELORMgr.Inst.load)
		{
			return;
		}

		// The main window UI is restored only when no edit mode dialog exists or it is inactive.
		// The timer restarts and the help info is hidden in either case.
		if (null == PFUIDataMgr.m_dlgEditMode || (null != PFUIDataMgr.m_dlgEditMode && !PFUIDataMgr.dlgEditMode.gameObject.activeSelf))
		{
			PFDlgMainUI.ShowWindowUI(true, true, true);
		}
		PFMgr.Inst.m_Option.PlayTimer(true);

		PFMgr.Inst.m_Help.ShowHelpInfo(E_Help_Info.InteriorShop, false);
	}

	public void OnChangeFloor(GameObject go)
	{
		QUADELORToggle toggle = go.GetComponent<QUADELORToggle>();
		if (null != toggle)
		{
			if (m_nSelFloor != toggle.radioindex)
			{
				// The old grid's position must be saved while the old floor is still selected,
				// because _ChangeGrid(false) reads m_nSelFloor to pick both the draggable and the
				// grid ID.
				m_uiRadioButtons[m_nSelFloor].gameObject.SetActive(false);

				_ChangeGrid(false);

				m_nSelFloor = toggle.radioindex;

				_ChangeGrid(true);

				m_uiRadioButtons[m_nSelFloor].gameObject.SetActive(true);

				// The 1F sub-tab rows are shown only on floor 1, and only for the current main
				// tab.
				for (int i = 0; i < uiRadioTap1FSub.Length; ++i)
				{
					uiRadioTap1FSub[i].gameObject.SetActive(((1 == m_nSelFloor) && m_nSelMainTab == i));
				}

				if (1 == m_nSelFloor)
				{
					uiLabelSubName.text = m_strItemName[_GetSelGrid()];
					goSubTitle.SetActive(true);
					PFUIDataMgr.dlgMainUI.SetChangeView(true);
				}
				else
				{
					goSubTitle.SetActive(false);
					// Floor 2 leaves the main UI view unchanged.
					if (m_nSelFloor == 0)
						PFUIDataMgr.dlgMainUI.SetChangeView(false);
				}

				_UpdateLock();

				// On floor 1 this replaces the type name with the selected grid's item name.
				uiLabelMainName.text = m_strItemName[_GetSelGrid()];

				PFSoundMgr.Inst.Play((m_nSelFloor == 2) ? "9" : ((m_nSelFloor == 0) ? "2-1" : "2"));
			}
		}
	}

	public void OnClickChangeTab(GameObject go)
	{
		QUADELORToggle toggle = go.GetComponent<QUADELORToggle>();
		if (null != toggle)
		{
			// On floor 1 the toggle is a main tab; on the other floors it is a plain tab and is
			// handled as a sub-tab.
			if (1 == m_nSelFloor)
			{
				if (m_nSelMainTab != toggle.radioindex)
				{
					int nOld = m_nSelMainTab;
					m_nSelMainTab = toggle.radioindex;

					// A pending link opens popups through showImmediately, while a user click
					// opens them through show.
					if (m_IsLink)
					{
						if (nOld != m_nSelMainTab)
						{
							uiPopupMenuExSub[nOld].showImmediately = false;
						}

						uiPopupMenuExSub[m_nSelMainTab].showImmediately = true;
					}
					else
					{
						if (nOld != m_nSelMainTab)
						{
							uiPopupMenuExSub[nOld].show = false;
						}

						uiPopupMenuExSub[m_nSelMainTab].show = true;
					}

					uiRadioTap1FSub[m_nSelMainTab].gameObject.SetActive(true);
					// On floor 1, OnClickChangeSubTab ignores the object it is given and reads the
					// sub radio's current selection, so the grid follows whatever that row already
					// has selected.
					OnClickChangeSubTab(uiRadioTap1FSub[m_nSelMainTab].listToggle[0].gameObject);

					uiLabelMainName.text = m_strTypeName[m_nSelMainTab];
				}
			}
			else
			{
				OnClickChangeSubTab(go);
			}
		}
	}

	public void OnClickHelp(GameObject go)
	{
		PFMgr.Inst.m_Help.ShowHelpInfo(E_Help_Info.InteriorShop, true);
	}

	public void OnClickChangeSubTab(GameObject go)
	{
		if (1 == m_nSelFloor)
		{
			// Combines the main tab and sub-tab into one grid ID; for example, main tab 2 with
			// sub-tab 3 gives 4 + 3 = 7.
			int nIndex = m_n1FTabOffset[m_nSelMainTab] + uiRadioTap1FSub[m_nSelMainTab].sel;

			// Reselecting the same grid does nothing, and no sound plays.
			if (m_nSelTab[m_nSelFloor] != nIndex)
			{
				PFSoundMgr.Inst.Play("9");

				_ChangeGrid(false);

				m_nSelTab[m_nSelFloor] = nIndex;

				_ChangeGrid(true);

				_UpdateLock();

				uiLabelSubName.text = m_strItemName[_GetSelGrid()];
			}
		}
		else
		{
			QUADELORToggle toggle = go.GetComponent<QUADELORToggle>();
			if (null != toggle && m_nSelTab[m_nSelFloor] != toggle.radioindex)
			{
				PFSoundMgr.Inst.Play("9");

				_ChangeGrid(false);

				m_nSelTab[m_nSelFloor] = toggle.radioindex;

				_ChangeGrid(true);

				uiLabelMainName.text = m_strItemName[_GetSelGrid()];

				_UpdateLock();
			}
		}
	}

	public void OnClickClose(GameObject go)
	{
		// Ignored when the dialog is already hidden, so no close sound plays for a hidden dialog.
		if (!gameObject.activeSelf)
		{
			return;
		}

		PFSoundMgr.Inst.Play("6");

		ShowWindow(false);
	}

	/// <summary>
	/// Restores every grid's scroll position to its draggable's startup value. Assigning selTabLink
	/// also sets m_IsLink, so the next ShowWindow(true) opens at grid ID 0.
	/// </summary>
	public void Reset()
	{
		for (int i = 0; i < m_stDragPos.Length; ++i)
		{
			switch ((E_SHOP_TYPE)i)
			{
			case E_SHOP_TYPE.OutdoorWall:
			case E_SHOP_TYPE.OutdoorFloor:
			case E_SHOP_TYPE.OutdoorPlantPot:
			case E_SHOP_TYPE.Plant:
			case E_SHOP_TYPE.OutdoorDeco:
			case E_SHOP_TYPE.OutdoorFence:
			case E_SHOP_TYPE.IndoorWall:
			case E_SHOP_TYPE.IndoorFloor:
				m_stDragPos[i] = m_stDragPosInit[1];
				break;

			default:
				m_stDragPos[i] = m_stDragPosInit[0];
				break;
			}
		}

		selTabLink = 0;
	}

	public void ShowWindow(bool IsShow)
	{
		// Any selection marker is hidden before the dialog changes state.
		selectItem = null;
		gameObject.SetActive(IsShow);

		if (IsShow)
		{
			// 매뉴얼 리셋
			m_nSelTexture = 0;
			m_fTime = 0.0f;

			if (m_IsLink)
			{
				// Link grid IDs 0 to 13 belong to floor 1, 14 to 21 to floor 0 and all others to
				// floor 2, matching the offsets in _GetSelGrid.
				if (0 <= m_nSelLinkTab && 13 >= m_nSelLinkTab)
				{
					uiRadioMenu.sel = 1;
				}
				else if (14 <= m_nSelLinkTab && 21 >= m_nSelLinkTab)
				{
					uiRadioMenu.sel = 0;
				}
				else
				{
					uiRadioMenu.sel = 2;
				}

				switch (m_nSelFloor)
				{
				case 0:
					m_uiRadioButtons[m_nSelFloor].sel = m_nSelLinkTab - 14;
					break;
				case 1:
					// Finds the first main tab whose range contains the link ID. For example, ID
					// 10 lands in main tab 3, sub-tab 10 - 8 = 2, provided the earlier rows end
					// before 10 and row 3 has at least three toggles.
					for (int i = 0; i < m_n1FTabOffset.Length; ++i)
					{
						if (m_n1FTabOffset[i] <= m_nSelLinkTab && (m_n1FTabOffset[i] + uiRadioTap1FSub[i].listToggle.Count) > m_nSelLinkTab)
						{
							m_uiRadioButtons[m_nSelFloor].sel = i;
							uiRadioTap1FSub[i].sel = (m_nSelLinkTab - m_n1FTabOffset[i]);

							break;
						}
					}
					break;
				case 2:
					m_uiRadioButtons[m_nSelFloor].sel = m_nSelLinkTab - 22;
					break;
				}
				m_IsLink = false;
			}
			else
			{
				// Without a link, the floor follows the main UI: interior view opens floor 1 and
				// any other view opens floor 0.
				uiRadioMenu.sel = PFUIDataMgr.dlgMainUI.interiorView ? 1 : 0;
			}

			_UpdateLock();

			// Uses the same pool choice as _ChangeGrid: floor 0 uses the 2F pool.
			int nIndex = (0 == m_nSelFloor) ? 1 : 0;
			bool IsChangeGrid = false;

			// After _ChangeGrid, active widgets sit at the front of the pool, so the first
			// inactive one ends the scan. The grid is rebuilt only if CheckLevel changed some
			// item's hidden state.
			for (int i = 0; i < m_listItems[nIndex].Count; ++i)
			{
				if (!m_listItems[nIndex][i].gameObject.activeSelf)
				{
					break;
				}

				bool IsOldHide = m_listItems[nIndex][i].isHideItem;

				m_listItems[nIndex][i].CheckLevel();

				if (IsOldHide != m_listItems[nIndex][i].isHideItem)
				{
					IsChangeGrid = true;
				}
			}

			if (IsChangeGrid)
			{
				_ChangeGrid(true);
			}

			if (0 == m_nSelFloor)
			{
				if (!uiPanel2F.gameObject.activeSelf)
				{
					uiPanel2F.gameObject.SetActive(true);
				}
			}
			else
			{
				if (!uiPanel1F.gameObject.activeSelf)
				{
					uiPanel1F.gameObject.SetActive(true);
				}
			}

			_SetMainTypeName();
			if (1 == m_nSelFloor)
			{
				uiLabelSubName.text = m_strItemName[_GetSelGrid()];
			}

			// The tutorial overlay appears only on floor 1 during a tutorial, and isOnMenuComment
			// stays true until the coroutine finishes.
			if (PFMgr.Inst.m_Tutorial.play && 1 == m_nSelFloor)
			{
				m_IsOnMenuComment = true;
				StartCoroutine("OnMenuComment");
				uiPanelTutorial.gameObject.SetActive(true);
			}
			else
			{
				uiPanelTutorial.gameObject.SetActive(false);
			}
		}
	}

	public void LoadItem1F()
	{
		// Each call adds one pooled widget, and the pool size caps how many shop entries a grid
		// can show.
		m_listItems[0].Add(_LoadItem("DlgItemShopItem", uiGrid1F.transform));
	}

	public void LoadItem2F()
	{
		m_listItems[1].Add(_LoadItem("DlgItemShopItem2F", uiGrid2F.transform));
	}

	private PFDlgItemShopItem _LoadItem(string strResID, Transform tmParent)
	{
		GameObject goDlgShopItem = QUADELORMgr.Inst.AddDlgItem(PFResource.FindUI(strResID));
		goDlgShopItem.name = "Item";
		// DontSave keeps the runtime widgets out of saved scenes.
		goDlgShopItem.hideFlags = HideFlags.DontSave;
		goDlgShopItem.transform.parent = tmParent;

		return goDlgShopItem.GetComponent<PFDlgItemShopItem>();
	}

	private void _SetMainTypeName()
	{
		// Floor 1 shows the main tab's type name; the other floors show the selected grid's item
		// name.
		if (1 == m_nSelFloor)
		{
			uiLabelMainName.text = m_strTypeName[m_nSelMainTab];
		}
		else
		{
			uiLabelMainName.text = m_strItemName[_GetSelGrid()];
		}
	}

	private void _UpdateLock()
	{
		// Only grid IDs 9 to 12 can show the lock overlay; every other grid hides it.
		int nSelGridID = _GetSelGrid();
		int nReqLevel = 0;

		switch (nSelGridID)
		{
		case 9:
			// Grids 9 and 10 lock once the current size reaches the limit that PFConfig derives
			// from totalsizeup. If that call reports a required level of 0, the cook icon is
			// hidden; otherwise the label shows the level.
			if (PFMgr.Inst.m_MainFood.ovenSize >= PFConfig.GetOvenLimitCount(PFMgr.Inst.m_FoodMastery.totalsizeup, out nReqLevel))
			{
				if (0 == nReqLevel)
				{
					uiImageLockCook.gameObject.SetActive(false);
					uiImageLockCookBG.gameObject.SetActive(false);
				}
				else
				{
					uiLabelLockCook.text = nReqLevel.ToString();
				}
				uiLabelLockComment.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_SHOP_LIMITCOUNT");
				goLock.SetActive(true);
			}
			else
			{
				goLock.SetActive(false);
			}
			break;
		case 10:
			if (PFMgr.Inst.m_MainFood.gasstoveSize >= PFConfig.GetGasStoveLimitCount(PFMgr.Inst.m_FoodMastery.totalsizeup, out nReqLevel))
			{
				if (0 == nReqLevel)
				{
					uiImageLockCook.gameObject.SetActive(false);
					uiImageLockCookBG.gameObject.SetActive(false);
				}
				else
				{
					uiLabelLockCook.text = nReqLevel.ToString();
				}
				uiLabelLockComment.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_SHOP_LIMITCOUNT");
				goLock.SetActive(true);
			}
			else
			{
				goLock.SetActive(false);
			}
			break;
		case 11:
			// Grids 11 and 12 stay locked until totalsizeup reaches a fixed threshold, 3 and 20
			// respectively, which the label shows.
			if (PFMgr.Inst.m_FoodMastery.totalsizeup >= 3)
			{
				goLock.SetActive(false);
			}
			else
			{
				uiLabelLockCook.text = 3.ToString();
				uiLabelLockComment.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_SHOP_REQCOOKPOINT");
				goLock.SetActive(true);
			}
			break;
		case 12:
			if (PFMgr.Inst.m_FoodMastery.totalsizeup >= 20)
			{
				goLock.SetActive(false);
			}
			else
			{
				uiLabelLockCook.text = 20.ToString();
				uiLabelLockComment.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_SHOP_REQCOOKPOINT");
				goLock.SetActive(true);
			}
			break;

		default:
			goLock.SetActive(false);
			break;
		}
	}

	/// <summary>
	/// Maps the floor and tab to the index shared by m_strItemName, m_stDragPos and the shop table.
	/// Floor 0 adds 14, floor 1 uses the tab as is and floor 2 adds 22; for example, floor 2 with
	/// tab 1 gives 23. Any other floor returns 0.
	/// </summary>
	private int _GetSelGrid()
	{
		switch (m_nSelFloor)
		{
		case 0:
			return 14 + m_nSelTab[m_nSelFloor];

		case 1:
			return 0 + m_nSelTab[m_nSelFloor];

		case 2:
			return 22 + m_nSelTab[m_nSelFloor];
		}

		return 0;
	}

	private void _ChangeGrid(bool IsActive)
	{
		QUADELORGrid uiGrid = null;
		QUADELORDragable uiDragable = null;

		int nSelGridID = _GetSelGrid();

		int nListIndex = 0;

		// Deselects before the grid changes, so no marker stays on a widget that is about to be
		// reused.
		selectItem = null;

		// Floor 0 uses the 2F grid, draggable and pool; floors 1 and 2 share the 1F ones.
		if (0 == m_nSelFloor)
		{
			uiGrid2F.gameObject.SetActive(IsActive);

			uiGrid = uiGrid2F;
			uiDragable = uiDrageable2F;
			nListIndex = 1;
		}
		else
		{
			uiGrid1F.gameObject.SetActive(IsActive);

			uiGrid = uiGrid1F;
			uiDragable = uiDrageable1F;
			nListIndex = 0;
		}

		if (IsActive)
		{
			// hashShop must contain the selected grid ID, because indexing a missing key throws.
			Dictionary<E_SHOP_TYPE, List<int>> hashShop = PFXmlMgr.Inst.m_xmlItem.hashShop;
			Vector2 vSize = Vector2.zero;

			if (1 == m_nSelFloor)
			{
				goDivisionLine.SetActive(true);
			}
			else
			{
				goDivisionLine.SetActive(false);
			}

			// Grid IDs 14 to 21 get the inner image size; all others get the outer one.
			if (14 <= nSelGridID && 21 >= nSelGridID)
			{
				vSize = PFConfig.m_ptImageSizeInteriorItemIn;
			}
			else
			{
				vSize = PFConfig.m_ptImageSizeInteriorItemOut;
			}

			S_ItemXML xml;
			List<PFDlgItemShopItem> list = m_listItems[nListIndex];
			int nIndex = 0;
			// Hidden entries use up widgets from the end of the pool, counting down from the last
			// one.
			int nHideIndex = list.Count - 1;

			// nIndex advances only for shown or surplus slots, so a hidden entry's slot is reused
			// by the next entry. For example, with 10 widgets and 3 entries where the second is
			// hidden, slot 0 takes entry 0, slot 1 takes entry 1 and then entry 2, slot 9 is
			// deactivated, and slots 2 to 8 are deactivated as surplus.
			for (int i = 0; i < list.Count; ++i)
			{
				PFDlgItemShopItem dlgItem = list[nIndex];

				if (i < hashShop[(E_SHOP_TYPE)nSelGridID].Count)
				{
					int nItemID = hashShop[(E_SHOP_TYPE)nSelGridID][i];

					List<int> listGroup = null;
					// A grouped item is shown using the first ID in its group.
					if (PFXmlMgr.Inst.m_xmlItem.hashGroup.TryGetValue(nItemID, out listGroup))
					{
						nItemID = listGroup[0];
					}

					if (PFXmlMgr.Inst.m_xmlItem.GetItem(nItemID, out xml))
					{
						dlgItem.imageSize = vSize;
						dlgItem.itemXml = xml;

						// isHideItem is read after itemXml has been assigned to this widget.
						if (dlgItem.isHideItem)
						{
							dlgItem = list[nHideIndex--];
							if (dlgItem.gameObject.activeSelf)
							{
								dlgItem.gameObject.SetActive(false);
							}

							continue;
						}

						// The widget's drag handle is pointed at the draggable of the grid it is
						// filling.
						QUADELORDragableItem uiDragItem = dlgItem.uiImageBG.gameObject.GetComponent<QUADELORDragableItem>();
						uiDragItem.m_uiDragable = uiDragable;

						dlgItem.gameObject.SetActive(true);
						dlgItem.uiButton.gameObject.SetActive(false);
					}
				}
				else if (dlgItem.gameObject.activeSelf)
				{
					dlgItem.gameObject.SetActive(false);
				}

				++nIndex;
			}

			// After refilling, the layout is rebuilt, the scroll bounds are refreshed and this
			// grid's saved position is restored.
			uiGrid.Reposition();
			uiDragable.updateBound = true;
			uiDragable.SetPos(m_stDragPos[nSelGridID].vPos, m_stDragPos[nSelGridID].vClip);
		}
		else
		{
			// Deactivating stores the grid's current position, so returning to the same grid ID
			// restores it.
			uiDragable.GetPos(out m_stDragPos[nSelGridID].vPos, out m_stDragPos[nSelGridID].vClip);
		}
	}

	/// <summary>
	/// Shows two tutorial highlights in turn, left then right. Each lasts up to 30 steps of 0.1
	/// seconds (about 3 seconds) or ends early when isNext is set, and isNext is then cleared.
	/// </summary>
	IEnumerator OnMenuComment()
	{
		goTutorialLeft.SetActive(false);
		goTutorialRight.SetActive(false);
		// The highlight rect is cleared and one frame passes before the left rect is read, so the
		// overlay first opens with no highlight.
		PFUIDataMgr.dlgTutorialScreen.rcEmpty = new Rect();
		PFUIDataMgr.dlgTutorialScreen.gameObject.SetActive(true);

		yield return null;

		PFUIDataMgr.dlgTutorialScreen.rcEmpty = uiSliceImageRectLeft.rect;
		goTutorialLeft.SetActive(true);

		for (int i = 0; i < 30; ++i )
		{
			if (m_IsNext)
			{
				m_IsNext = false;
				break;
			}
			yield return new WaitForSeconds(0.1f);
		}

		goTutorialLeft.SetActive(false);

		PFUIDataMgr.dlgTutorialScreen.rcEmpty = uiSliceImageRectRight.rect;
		PFUIDataMgr.dlgTutorialScreen.gameObject.SetActive(true);
		goTutorialRight.SetActive(true);

		for (int i = 0; i < 30; ++i)
		{
			if (m_IsNext)
			{
				m_IsNext = false;
				break;
			}

			yield return new WaitForSeconds(0.1f);
		}

		// Closing the overlay and clearing m_IsOnMenuComment marks the tutorial comment as
		// finished.
		PFUIDataMgr.dlgTutorialScreen.gameObject.SetActive(false);
		uiPanelTutorial.gameObject.SetActive(false);
		m_IsOnMenuComment = false;
	}
}
