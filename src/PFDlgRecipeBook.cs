/*
 * Runs the recipe book window, where three tabs (pizza, pasta and instant ingredients) each have a
 * row of toggles that fill a shared scrolled grid with pooled item widgets. m_nSelType holds the
 * tab and m_nSelMastery the toggle chosen per tab. Each change saves the scroll position of the
 * old tab and toggle pair, restores the new pair's position and rebuilds the grid through
 * _UpdateGrid. Start seeds every saved scroll position and selects the first tab. Opening hides
 * the main UI and pauses the option timer, and closing restores both.
 */
using UnityEngine;
using System.Collections.Generic;

public class PFDlgRecipeBook : MonoBehaviour
{
	public QUADELORGrid[]				uiGrids;
	public QUADELORDragable			uiDragable;
	public QUADELORToggle[]			uiToggelMasterys;
	public QUADELORRadioButton			uiRadioMastery;
	public QUADELORLabel[]				uiLabelGrade;
	
	/// <summary>
	/// Tab index as _UpdateGrid reads it: 0 pizza, 1 pasta, 2 instant.
	/// </summary>
	int								m_nSelType;
	
	/// <summary>
	/// Chosen toggle per tab, kept so switching back to a tab restores its toggle.
	/// </summary>
	int[]							m_nSelMastery = new int[3];

	List<PFDlgRecipeBookItem>		m_listItem = new List<PFDlgRecipeBookItem>();
	List<PFDlgRecipeBookItemInstant> m_listItemInstant = new List<PFDlgRecipeBookItemInstant>();
	List<E_FOOD_TYPE>				m_listFoodType = new List<E_FOOD_TYPE>();


	struct S_DragPos{
		public Vector3 vPos;
		public Vector4 vClip;
	}
	/// <summary>
	/// One saved scroll position per tab and toggle, indexed tab*5 + toggle, giving 3 tabs × 5
	/// toggles.
	/// </summary>
	S_DragPos[] m_stDragPos = new S_DragPos[3 * 5];

	public bool show {
		set {
			// Only a real change is applied. On opening, only the current tab's grid is shown,
			// pasta hides toggles 0 and 1 and instant hides toggle 4, and then the grid is
			// rebuilt.
			if (value != gameObject.activeSelf)
			{
				gameObject.SetActive(value);
				if (value)
				{
					for(int i = 0; i < uiGrids.Length; ++i)
					{
						uiGrids[i].gameObject.SetActive(i == m_nSelType ? true : false);
					}
					switch( m_nSelType )
					{
					case 0:
						break;
					case 1:
						uiToggelMasterys[0].gameObject.SetActive(false);
						uiToggelMasterys[1].gameObject.SetActive(false);
						break;
					case 2:
						uiToggelMasterys[4].gameObject.SetActive(false);
						break;
					}

					_UpdateGrid();
				}
			}
		}
	}

	void Start ()
	{
		// Every slot starts from the dragable's initial position, so each tab and toggle first
		// opens at the same scroll.
		for(int i = 0; i < m_stDragPos.Length; ++i)
		{
			uiDragable.GetPos(out m_stDragPos[i].vPos, out m_stDragPos[i].vClip);
		}
		
		// -1 makes the first tab switch count as a change, and it tells _GetDragPos and the grid
		// hiding step that no tab was shown before.
		m_nSelType = -1;
		OnClickChangeTabType( uiToggelMasterys[0].gameObject );
	}

	void Awake ()
	{
		// Rescales the position from an 800x480 layout to the current camera width.
		transform.position = EVDAZOMath.GetPosition2Camera(800.0f, 480.0f, transform.position, PFConfig.m_fSrcCameraWidth);
		
		m_nSelMastery[0] = 0;
		// Pasta starts at toggle 2 because its toggles 0 and 1 are hidden.
		m_nSelMastery[1] = 2;
		m_nSelMastery[2] = 0;	
	}
	void OnEnable()
	{
		if( QUADELORMgr.Inst.load )
			return;

		// Registers the window for screen effects, hides the main UI and pauses the option timer
		// while the book is open.
		PFUIDataMgr.dlgScreenEffect.Add( gameObject );
		PFDlgMainUI.ShowWindowUI(false, true, true);
		PFMgr.Inst.m_Option.PlayTimer(false);
	}
	void OnDisable()
	{
		// The restore is skipped during shutdown or loading, so the main UI and timer come back
		// only on an ordinary close.
		if( !QUADELORMgr.IsValid() )
			return;

		if( QUADELORMgr.Inst.load )
			return;

		PFDlgMainUI.ShowWindowUI(true, true, true);
		PFMgr.Inst.m_Option.PlayTimer(true);
	}
	void OnClickClose(GameObject go)
	{
		if( false == gameObject.activeSelf )
			return;

		PFSoundMgr.Inst.Play( "6" );
		gameObject.SetActive(false);
	}
	void OnClickChangeTab(GameObject go)
	{
		QUADELORToggle toggle = go.GetComponent<QUADELORToggle>();
		if(null != toggle){
			// On pizza and pasta, a grade above the configured maximum shows popup 76 and leaves
			// the selection unchanged.
			if(m_nSelType < 2){
				if(toggle.radioindex > PFXmlMgr.Inst.m_xmlConfig.m_nMaxGrade){
					PFUIDataMgr.dlgPopupSocialMsgOK.popType	= 76;
					PFUIDataMgr.dlgPopupSocialMsgOK.SetText(string.Empty);
					PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;
					return;
				}
			}
			if( m_nSelMastery[m_nSelType] != toggle.radioindex )
			{
				PFSoundMgr.Inst.Play( "10" );

				// The old pair's scroll is saved before the selection changes, then the new pair's
				// is restored; pasta with toggle 3 uses slot 1*5+3 = 8.
				_GetDragPos();

				m_nSelMastery[m_nSelType] = toggle.radioindex;
	
				int nDragPos = m_nSelType * 5 + m_nSelMastery[m_nSelType];
				uiDragable.SetPos(m_stDragPos[nDragPos].vPos, m_stDragPos[nDragPos].vClip);
				_UpdateGrid();
			}
		}
	}

	void OnClickChangeTabType(GameObject go)
	{
		QUADELORToggle toggle = go.GetComponent<QUADELORToggle>();
		if( null != toggle && m_nSelType != toggle.radioindex)
		{
			int nPrevSelType = m_nSelType;
			
			PFSoundMgr.Inst.Play( "10" );
			
			_GetDragPos();
			
			m_nSelType = toggle.radioindex;
			
			
			switch( m_nSelType )
			{
			case 0:
				{
					uiRadioMastery.sel = m_nSelMastery[m_nSelType];
				
					for( int i=0; i<uiLabelGrade.Length; i++ )
					{
						uiToggelMasterys[i].gameObject.SetActive(true);
						uiLabelGrade[i].text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_GRADE_" +  PFConfig.m_strClass[i] );
					}
					uiRadioMastery.reposition = true;
				}
				break;
			case 1:
				{
					uiRadioMastery.sel = m_nSelMastery[m_nSelType];
					
					for( int i=0; i<uiLabelGrade.Length; i++ )
					{
						if(i < 2){
							uiToggelMasterys[i].gameObject.SetActive(false);
						}else{
							uiToggelMasterys[i].gameObject.SetActive(true);
							uiLabelGrade[i].text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_GRADE_" +  PFConfig.m_strClass[i] );
						}
					}
					uiRadioMastery.reposition = true;
				}
				break;
			case 2:
				{
					S_OBJ_FOOD xmlFoodData;
					for( int i = 0; i < uiLabelGrade.Length; i++ )
					{
						// The instant tab labels up to four toggles from object-list entries at
						// ids E_FOOD_DOUGH + i; toggles with no entry, and any past index 3, are
						// hidden.
						if( i < 4 && PFXmlMgr.Inst.m_xmlObjList.GetData((int)E_FOOD_TYPE.E_FOOD_DOUGH + i, out xmlFoodData) )
						{
							uiToggelMasterys[i].gameObject.SetActive(true);
							uiLabelGrade[i].text = xmlFoodData.szName;
						}
						else
						{
							uiToggelMasterys[i].gameObject.SetActive(false);
						}
					}
					uiRadioMastery.reposition = true;
				}
				break;
			}
			
			if( -1 != nPrevSelType )
			{
				uiGrids[nPrevSelType].gameObject.SetActive(false);
			}
			uiGrids[m_nSelType].gameObject.SetActive(true);
			
			// 강제로 초기화해줌.. 자동으로 GridUpdate 해줌.
			int nPrevSelMastery = m_nSelMastery[m_nSelType];
			// With the stored toggle at -1, a later comparison in OnClickChangeTab treats the
			// restored toggle as new, and _GetDragPos skips saving a position for the cleared
			// selection.
			m_nSelMastery[m_nSelType] = -1;
			uiRadioMastery.sel = -1;
			uiRadioMastery.sel = nPrevSelMastery;
		}
	}
	
	void _UpdateGrid()
	{
		// Pizza and pasta filter by the chosen grade. Instant uses -1 for no grade filter and
		// picks the food type from its toggle instead.
		int nSelectMastery = 0;
		m_listFoodType.Clear();
		ResetItems();
		switch( m_nSelType )
		{
		case 0:
			nSelectMastery = m_nSelMastery[m_nSelType];
			m_listFoodType.Add(E_FOOD_TYPE.E_FOOD_PIZZA);
			break;
		case 1:
			nSelectMastery = m_nSelMastery[m_nSelType];
			m_listFoodType.Add(E_FOOD_TYPE.E_FOOD_PASTA);
			break;
		case 2:
			nSelectMastery = -1;
			switch( m_nSelMastery[m_nSelType] )
			{
			case 0:m_listFoodType.Add(E_FOOD_TYPE.E_FOOD_DOUGH);	break;
			case 1:m_listFoodType.Add(E_FOOD_TYPE.E_FOOD_SOURCE);	break;
			case 2:m_listFoodType.Add(E_FOOD_TYPE.E_FOOD_MEAT);	break;
			case 3:m_listFoodType.Add(E_FOOD_TYPE.E_FOOD_CHEESE);	break;
			}
			break;
		}
		foreach( E_FOOD_TYPE eFoodType in m_listFoodType)
		{
			PFXmlFoodList.S_Type stFoodType = PFXmlMgr.Inst.m_xmlFoodList.GetFoodType(eFoodType);
			// ObjectIDList starts as the type's full id list, which is used as is when no grade
			// filter applies. With a grade, TryGetValue replaces it with that grade's list, and a
			// grade with no entry adds nothing.
			List<int> ObjectIDList = ( stFoodType == null ? null : stFoodType.listID );
			if( -1 == nSelectMastery || ( null != stFoodType && stFoodType.hashMastery.TryGetValue( nSelectMastery, out ObjectIDList ) ) )
			{
				if( null != ObjectIDList )
				{
					foreach( int nID in ObjectIDList )
					{
						// Instant items and recipe items come from separate pools and prefabs.
						if( m_nSelType == 2 )
						{
							PFDlgRecipeBookItemInstant instantItem = _GetItemInstant(m_nSelType);
							instantItem.id = nID;
						}
						else
						{
							PFDlgRecipeBookItem lastItem = _GetItem(m_nSelType);
							lastItem.id = nID;
							lastItem.CheckLimitedLv();
						}
					}
				}
			}
		}
		
		uiGrids[m_nSelType].Reposition();
		// Repositioning the grid and flagging the drag bounds lets the scroll area fit the new
		// item count.
		uiDragable.updateBound = true;
	}
	
	public void ResetItems()
	{
		// Items are only deactivated, not destroyed, so _GetItem and _GetItemInstant can reuse
		// them.
		foreach(PFDlgRecipeBookItem item in m_listItem)
		{
			item.gameObject.SetActive(false);
		}
		foreach(PFDlgRecipeBookItemInstant item in m_listItemInstant)
		{
			item.gameObject.SetActive(false);
		}
	}
	
	PFDlgRecipeBookItem _GetItem(int nGrid)
	{
		// 중복 검사
		foreach(PFDlgRecipeBookItem item in m_listItem)
		{
			// An inactive item bound to this dragable is reused and moved under the requested
			// grid. Otherwise a new one is created, marked DontSave, bound and added to the pool,
			// and null is returned if creation fails.
			if( false == item.gameObject.activeSelf && item.uiDragableItem.m_uiDragable == uiDragable )
			{
				item.transform.parent = uiGrids[nGrid].transform;
				item.gameObject.SetActive(true);
				return item;
			}
		}
		
		// 새로 만들기
		GameObject goItem = QUADELORMgr.Inst.AddDlgItem(PFResource.FindUI("DlgRecipeBook_PizzaItem"));
		if(null != goItem)
		{
			PFDlgRecipeBookItem item = goItem.GetComponent< PFDlgRecipeBookItem >();
			goItem.hideFlags = HideFlags.DontSave;
			item.transform.parent = uiGrids[nGrid].transform;
			item.transform.localPosition = Vector3.zero;
			item.uiDragableItem.m_uiDragable = uiDragable;
			
			item.gameObject.SetActive(true);
			m_listItem.Add(item);
			return item;
		}
		return null;
	}
	
	PFDlgRecipeBookItemInstant _GetItemInstant(int nGrid)
	{
		// 중복 검사
		foreach(PFDlgRecipeBookItemInstant item in m_listItemInstant)
		{
			// A reused instant item stays under the grid it was first created in.
			if( false == item.gameObject.activeSelf && item.uiDragableItem.m_uiDragable == uiDragable )
			{
				item.gameObject.SetActive(true);
				return item;
			}
		}
		
		// 새로 만들기
		GameObject goItem = QUADELORMgr.Inst.AddDlgItem(PFResource.FindUI("DlgRecipeBook_InstantItem"));
		if(null != goItem)
		{
			PFDlgRecipeBookItemInstant item = goItem.GetComponent< PFDlgRecipeBookItemInstant >();
			goItem.hideFlags = HideFlags.DontSave;
			item.transform.parent = uiGrids[nGrid].transform;
			item.transform.localPosition = Vector3.zero;
			item.uiDragableItem.m_uiDragable = uiDragable;
			
			item.gameObject.SetActive(true);
			m_listItemInstant.Add(item);
			return item;
		}
		return null;
	}
	
	void _GetDragPos()
	{
		// Nothing is saved before the first tab is chosen or while the selection is cleared to -1.
		if( -1 == m_nSelType || -1 == m_nSelMastery[m_nSelType] )
		{
			return;
		}
		int nDragPos = m_nSelType * 5 + m_nSelMastery[m_nSelType];
		uiDragable.GetPos(out m_stDragPos[nDragPos].vPos, out m_stDragPos[nDragPos].vClip);
	}
}
