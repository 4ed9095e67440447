/*
 * Drives a seat-guide bubble that has two roles, chosen by m_nItemIndex. With m_nItemIndex at -1,
 * it is the master: entering WaitTable pulls one bubble per interior table from PFUIDataMgr and
 * gives each the table index, the guest and the master's count as m_nTotal. A bubble with an index
 * is tied to one table, and _UpdateState shows it only when that table can seat the group. While
 * the master waits, its Update rechecks one child per frame in rotation. Clicking a shown child
 * seats the guest there, pays coins, logs quest progress and reports to the server. The
 * SelectTable and Total states then hide the bubbles.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("PizzaHolic/State/DlgSeatState")]
public class PFDlgSeatState : MonoBehaviour 
{
	#region public enum
	public enum E_STATE
	{
		Begin,
		WaitTable,
		SelectTable,
		Total
	}
	#endregion
	
	//public value
	public QUADELORPanel uiPanel;
	public QUADELORShow uiShow;
	public QUADELORClickScale uiClickScale;
	public QUADELORImage uiImageIcon;
	public QUADELORImage uiImageBG;
	public Collider m_collider;
	
	//private value
	private QUADELORBase m_uiBase;
	private QUADELORPosWorld2Screen m_uiPosWorld2Screen;
	private EVDAZOLayerWidget m_imageTarget;
	private EVDAZOLayerSpriteRenderer m_imageTargetNPC;
	private int m_nItemIndex = -1;
	private int m_nGuestIndex = -1;
	private int m_nCount;
	private int m_nTotal;
	private E_STATE m_eState = E_STATE.Total;
	private S_Table m_stTable;
	private int m_nSelCheck;
	private List<PFDlgSeatState> m_listDlgItem = new List<PFDlgSeatState>();	
	
	public E_STATE state
	{
		get
		{
			return m_eState;
		}
		
		// Assigning the current value does nothing, so each branch runs only on a real change.
		set
		{
			if(m_eState == value)
			{
				return;
			}
				
			m_eState = value;
			switch(value)
			{
			case E_STATE.Begin:
				{
					uiShow.show = true;
				}
				break;
				
			case E_STATE.WaitTable:
				{
					//itemIndex가 없으면 총괄 다이얼로그			
					if(-1 == m_nItemIndex)
					{
						int nCountDlg = 0;
						m_listDlgItem.Clear();			
						foreach(S_Table table in PFMgr.Inst.m_Interior.listTable)
						{
							// Setting index before state matters: index fills m_nItemIndex, so the
							// child's own WaitTable branch takes the per-table path instead of
							// spawning more bubbles.
							PFDlgSeatState dlg = PFUIDataMgr.GetDlgSeatState();
							if(null != dlg)
							{
								dlg.index = table.nItemIndex;
								dlg.m_nTotal = m_nCount;
								dlg.guestIndex = m_nGuestIndex;
								dlg.state = E_STATE.WaitTable;
								if(dlg.gameObject.activeSelf)
								{
									++nCountDlg;
								}
								m_listDlgItem.Add(dlg);
							}
						}
						
						// When no child ended up active, the master closes itself straight away.
						if(0 == nCountDlg)
						{
							state = E_STATE.Total;
						}						
					}
					else
					{
						_UpdateState(this, true);
					}
				}				
				break;
			
			case E_STATE.SelectTable:
				{
					// Children not in SelectTable are set to Total, which hides them; the master
					// hides itself with no animation. Because this branch leaves m_eState at
					// Total, a later assignment of Total to the same bubble returns early and does
					// not replace its animated hide.
					if(-1 == m_nItemIndex)
					{
						foreach(PFDlgSeatState dlg in m_listDlgItem)
						{
							if(E_STATE.SelectTable != dlg.state)
							{
								dlg.state = E_STATE.Total;
							}
						}						
						uiShow.showImmediately = false;					
					}
					else
					{
						uiShow.show = false;
					}
					m_eState = E_STATE.Total;						
				}
				break;
			
			case E_STATE.Total:
				{	
					if(-1 == m_nItemIndex)
					{
						if(0 == m_listDlgItem.Count)
						{
							uiShow.show = false;
						}
						else
						{
							// Children are reset by writing m_eState directly, which bypasses the
							// setter so their own Total branch does not run again.
							foreach(PFDlgSeatState dlg in m_listDlgItem)
							{
								dlg.uiShow.show = false;
								dlg.m_eState = E_STATE.Total;
							}
							m_listDlgItem.Clear();
							uiShow.showImmediately = false;				
						}
					}
					else
					{
						uiShow.showImmediately = false;					
					}
				}
				break;
			}
		}
	}
	
	public QUADELORPosWorld2Screen uiPosWorld2Screen
	{
		get
		{
			if(null == m_uiPosWorld2Screen)
			{
				m_uiPosWorld2Screen = base.gameObject.GetComponent<QUADELORPosWorld2Screen>();
			}
			
			if(null == m_uiPosWorld2Screen.mainCamera)
			{
				m_uiPosWorld2Screen.mainCamera = PFData.Inst.cameraInterior;
			}
			
			return m_uiPosWorld2Screen;
		}
	}
	
	public QUADELORBase uiBase
	{
		get
		{
			if(null == m_uiBase)
			{
				m_uiBase = GetComponent<QUADELORBase>();
			}
			return m_uiBase;
		}
	}

	public GameObject target
	{
		get
		{
			return (null == m_imageTarget) ? null : m_imageTarget.gameObject;
		}
		set
		{
			uiPosWorld2Screen.target = value;
			if(null != value)
			{
				m_imageTarget = value.GetComponent<EVDAZOLayerWidget>();
				if(null == m_imageTarget)
				{
					m_imageTargetNPC = value.GetComponent<EVDAZOLayerSpriteRenderer>();
				}
			}
			else
			{
				m_imageTarget = null;
			}
		}
	}
	
	/// <summary>
	/// Looks up the table and its place, then anchors the bubble to the furniture image on that
	/// tile. Its depth is nX + nY, so a place at (3,5) gets depth 8. m_nItemIndex is stored even
	/// when the lookup fails.
	/// </summary>
	public int index
	{		
		set
		{
			m_stTable = PFMgr.Inst.m_Interior.FindTable(value);
			S_Place place;
			if(null != m_stTable && PFMgr.Inst.m_Interior.GetPlaceData(value, out place))
			{
				QUADELORBase uiBase = gameObject.GetComponent<QUADELORBase>();
				
				int nIndex = EVDAZOIsoMetric.GetSel2TileIdx(place.nX, place.nY, 16);
				EVDAZOLayerImage image = EVDAZOMap.Inst.furniture[nIndex];
				target = (null == image) ? null : image.gameObject;
				uiBase.depth = place.nX + place.nY;				
			}
			m_nItemIndex = value;
		}
	}	
	
	public int guestIndex
	{
		set
		{
			m_nGuestIndex = value;
		}
	}
	
	/// <summary>
	/// Picks the solo icon for a count of 1 and the couple icon for anything else. Because m_nCount
	/// starts at 0, a first assignment of 0 changes nothing.
	/// </summary>
	public int count
	{		
		set
		{
			if(m_nCount != value)
			{
				m_nCount = value;
				uiImageIcon.spriteName = ( 1 == m_nCount ) ? "Ui_SeatState_Icon_Solo" : "Ui_SeatState_Icon_Couple";
				uiImageIcon.MakePixelPerfect();
			}			
		}
	}
	
	public List<PFDlgSeatState> listDlgItem
	{
		get
		{
			return m_listDlgItem;
		}		
	}	
	
	void Update()
	{
		if(-1 == m_nItemIndex && E_STATE.WaitTable == m_eState)
		{
			// Rotates through the children, one per frame. With 3 children, m_nSelCheck 0,1,2,3
			// checks indices 0,1,2,0. The master's own panel stays disabled while it waits.
			if(0 < m_listDlgItem.Count)
			{
				int index = (m_nSelCheck++) % m_listDlgItem.Count;
				uiPanel.enabled = false;
				_UpdateState(m_listDlgItem[index], false);
			}
		}
		else
		{
			uiPanel.enabled = PFData.IsActiveUIPanel(true);
		}
		
		// The click collider is enabled only while the friend index is "0" and the panel is
		// enabled.
		if("0" == PFMgr.Inst.m_Friend.index)
		{
			m_collider.enabled = uiPanel.enabled;
		}
		else
		{
			m_collider.enabled = false;
		}		
		
		if(null != m_imageTarget || null != m_imageTargetNPC)
		{			
			if(uiPanel.enabled)
			{
				uiPosWorld2Screen.rect = ( null != m_imageTarget ) ? m_imageTarget.rect : m_imageTargetNPC.rect;
			}
		}
	}
	
	void OnEnable()
	{
		if(false == QUADELORMgr.IsValid())
		{
			return;
		}
		
		if(false == PFData.IsValid())
		{
			return;
		}
		
		if(QUADELORMgr.Inst.load)
		{
			return;
		}
		// Runs one Update and one positioning pass at once, so the bubble has its state and screen
		// position before its first rendered frame.
		Update();
		uiPosWorld2Screen.Update();			
		
	}
	
	void OnDisable()
	{
		if(false == QUADELORMgr.IsValid())
		{
			return;
		}
		
		if(null != m_uiPosWorld2Screen)
		{
			m_uiPosWorld2Screen.target = null;
			m_uiPosWorld2Screen = null;
		}
		
		// Resets the indices to -1, so a reused bubble acts as a master until index is assigned
		// again.
		m_nGuestIndex = -1;
		m_nItemIndex = -1;
		m_nCount = 0;
		m_eState = E_STATE.Total;
		m_nSelCheck = 0;
	}
	
	public void OnClick(GameObject go)
	{
		PFSoundMgr.Inst.Play("7");
		switch(m_eState)
		{
		case E_STATE.Begin:
			state = E_STATE.WaitTable;
			break;
			
		case E_STATE.WaitTable:
			{
				PFObjectNPCGuest guest = PFMgr.Inst.m_NPC.FindGuest(m_nGuestIndex);
				
				if(null != guest)
				{
					guest.tableindex = m_nItemIndex;
				}
				state = E_STATE.SelectTable;
				
				PFUIDataMgr.dlgSeatState.state = PFDlgSeatState.E_STATE.SelectTable;
				// The reward equals the group size copied from the master and is doubled when the
				// random seat-guide value is below 10. With m_nTotal 2, that gives 2 or 4 coins.
				int nCoin = m_nTotal;
				if(10 > PFMgr.Inst.m_Random.m_randomSeatGuide.value)
				{
					nCoin *= 2;
				}
				PFMgr.Inst.m_User.UpdateMoney( nCoin, ( null == guest ) ? null : guest.objSprite, null, PFData.Inst.cameraInterior );
				PFMgr.Inst.m_Quest.Update(E_Log.GuidePlace, 0, 1);
				PFMgr.Inst.m_Quest.Update(E_Log.GetMoney, 0, nCoin);
				PFWebSendChar.SeatGuideMoney(PFMgr.Inst.m_User.money, nCoin);
			}
			break;
		}	
	}
	
	/// <summary>
	/// A bubble is shown only when the table has no active food object, every chair is in the
	/// Default state with no NPC, and the chair count is at least m_nTotal. With 2 free chairs, a
	/// group of 1 shows the bubble and a group of 3 hides it. When food is present, nCount stays 0
	/// and the icon shows the couple sprite.
	/// </summary>
	private void _UpdateState(PFDlgSeatState dlg, bool IsInit)
	{
		int nCount = 0;
		
		// 여기는 테이블을 먼저 찾는 과정이다.
		if(null == dlg.m_stTable.m_objectFood
			|| ( null != dlg.m_stTable.m_objectFood && false == dlg.m_stTable.m_objectFood.gameObject.activeSelf ) )
		{
			if(null != dlg.m_stTable.arrayChair)
			{
				foreach(int chair in dlg.m_stTable.arrayChair)
				{
					S_Chair stChair = PFMgr.Inst.m_Interior.FindChair(chair);
					
					if(	E_CHAIR_STATE.Default == stChair.eState &&
						-1 == stChair.nNPCIndex)
					{
						++nCount;
					}				
				}
			}
		}
		
		dlg.count = nCount;
		
		if(null == dlg.m_stTable.arrayChair
			|| dlg.m_stTable.arrayChair.Count != nCount 
			|| dlg.m_nTotal > nCount)
		{		
			// During initialisation the hide skips the animation; on later checks the animated
			// hide starts only if the bubble is currently shown.
			if(IsInit)
			{
				dlg.uiShow.showImmediately = false;				
			}
			else
			{
				if(dlg.uiShow.show)
				{
					dlg.uiShow.show = false;
				}
			}
		}
		else
		{
			dlg.uiShow.show = true;
		}
	}
}
