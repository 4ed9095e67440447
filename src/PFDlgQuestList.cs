/*
 * Keeps the scrollable list of quest entries, one per quest ID, for both accepted and daily
 * quests. Adds and removes set m_IsUpdate, so the next Update repositions the grid and refreshes
 * the drag bounds once, however many changes came in that frame. A newly added quest is scrolled
 * into view the same way. Clicking an entry works out whether it is accepted or daily and opens
 * the quest dialog with its ID and completion state.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("PizzaHolic/UI/DlgQuestList")]
public class PFDlgQuestList : MonoBehaviour 
{

	public QUADELORGrid	uiGrid;
	public QUADELORDragable uiDragable;

	private QUADELORShow	m_uiShow;
	private PFDlgQuestListItem m_dlgItemScroll;
	/// <summary>
	/// Keyed by quest ID. _AddQuest reuses an existing entry, so adding a quest again updates it
	/// instead of duplicating it.
	/// </summary>
	private Dictionary<int, PFDlgQuestListItem>	m_hashItem = new Dictionary<int, PFDlgQuestListItem>();
	private bool 		m_IsUpdate;

	public QUADELORShow uiShow { get { if ( null == m_uiShow ) m_uiShow = GetComponent<QUADELORShow>(); return m_uiShow; } } 
	public PFDlgQuestListItem dlgItemScroll { 
		set { m_dlgItemScroll = value; } 
	}

	void Awake()
	{
		// The position is computed once from the current position and PFConfig's source camera
		// width.
		transform.position = EVDAZOMath.GetPosition2Camera( 800, 480, transform.position, PFConfig.m_fSrcCameraWidth );
	}

	void Update()
	{
		if ( m_IsUpdate ) {
			uiGrid.Reposition();
			uiDragable.updateBound = true;
			m_IsUpdate = false;
		}
		// The scroll runs once and is then cleared.
		if ( null != m_dlgItemScroll ) {
			uiDragable.SetPos( m_dlgItemScroll.gameObject, uiGrid.cellHeight );
			m_dlgItemScroll = null;
		}
	}

	public void ShowWindow( bool IsShow ) {
		uiShow.show = IsShow;
		if ( IsShow ) {
			// Opening the list refreshes every entry's marks.
			foreach( KeyValuePair<int, PFDlgQuestListItem> it in m_hashItem ) {
				it.Value.SetMark();
			}
		}
	}

	public void DeleteAll() {
		// m_IsUpdate is set only when something was removed.
		if ( 0 < m_hashItem.Count ) {
			foreach( KeyValuePair<int, PFDlgQuestListItem> it in m_hashItem ) {
				DestroyImmediate(it.Value.gameObject);
			}
			m_hashItem.Clear();
			m_IsUpdate = true;
		}
	}

	public void AddQuest( int nQuestID, bool IsNew ) {
		S_Quest stQuest = PFMgr.Inst.m_Quest.FindAccept( nQuestID );
		if ( null != stQuest ) {
			_AddQuest( nQuestID, stQuest.stXml, stQuest.IsPreComplete, IsNew, false );
		}
	}

	public void AddQuestDaily( int nQuestID, bool IsNew ) {
		for ( int i=0; i<PFMgr.Inst.m_Quest.questdaily.Length; i++ ) {
			if ( null != PFMgr.Inst.m_Quest.questdaily[i] && PFMgr.Inst.m_Quest.questdaily[i].nQuestID == nQuestID ) {
				_AddQuest( nQuestID, PFMgr.Inst.m_Quest.questdaily[i].stXml, PFMgr.Inst.m_Quest.questdaily[i].IsPreComplete, IsNew, true );
				break;
			}
		}
	}

	/// <summary>
	/// Stops the entry's automatic CheckClear.
	/// </summary>
	public void SetNotClear( int nQuestID ) {
		PFDlgQuestListItem dlgItem = FindItem( nQuestID );
		if ( null != dlgItem ) {
			dlgItem.notClear = true;
		}
	}

	/// <summary>
	/// Creates an entry if the ID has none, then applies the quest data either way. A new widget's
	/// drag handling goes to uiDragable and its click messages come back to this object's
	/// OnClickSelectQuest.
	/// </summary>
	void _AddQuest( int nQuestID, S_QuestXml stXml, bool IsComplete, bool IsNew, bool IsDaily ) {
		PFDlgQuestListItem dlg = null;
		if ( false == m_hashItem.TryGetValue( nQuestID, out dlg ) ) {
			GameObject goItem = QUADELORMgr.Inst.AddDlgItem( PFResource.FindUI("DlgQuestListItem") );
			if ( null != goItem ) {
				goItem.hideFlags = HideFlags.DontSave;
				goItem.name = nQuestID.ToString();
				goItem.transform.parent = uiGrid.transform;
				dlg = goItem.GetComponent<PFDlgQuestListItem>();
				dlg.notClear = false;
				QUADELORDragableItem dragableItem = goItem.GetComponent<QUADELORDragableItem>();
				dragableItem.m_uiDragable = uiDragable;
				QUADELORButtonMessage btnMessage = goItem.GetComponent<QUADELORButtonMessage>();
				btnMessage.target = this.gameObject;
				m_IsUpdate = true;
				m_hashItem.Add( nQuestID, dlg );
				if ( IsNew ) {
					m_dlgItemScroll = dlg;
				}
				goItem.SetActive(true);
			}
		}
		dlg.id = nQuestID;
		dlg.icon.atlas = PFResource.FindAtlas( stXml.szAtlas );
		dlg.quest = stXml.szImage;
		dlg.dailyQuest = IsDaily;
		// The new flag is applied only to non-daily quests.
		if ( false == IsDaily )
		{
			dlg.newQuest = IsNew;
		}
		dlg.completeQuest = IsComplete;
		dlg.UpdateProgress( PFMgr.Inst.m_Quest.GetProgerssPos(nQuestID) );
	}

	public void DelQuest( int nQuestID ) {
		PFDlgQuestListItem dlg;
		if ( m_hashItem.TryGetValue( nQuestID, out dlg ) ) {
			DestroyImmediate(dlg.gameObject);
			m_hashItem.Remove( nQuestID );
			m_IsUpdate = true;
		}
	}

	public void CompleteQuest( int nQuestID ) {
		PFDlgQuestListItem dlg = FindItem( nQuestID );
		if ( null != dlg ) {
			dlg.newQuest = false;
			dlg.completeQuest = true;
		}
	}

	public void OnClickSelectQuest( GameObject go ) {
		// An open inventory item popup is closed first.
		if ( null != PFUIDataMgr.m_dlgInvenInfo ) {
			PFUIDataMgr.dlgPopupInvenItem.ShowWindow( false );
		}
		PFSoundMgr.Inst.Play("5");
		PFDlgQuestListItem dlg = go.GetComponent<PFDlgQuestListItem>();
		ClickSelectQuest( dlg.id );
	}

	public void ClickSelectQuest( int nQuestID ) {
		S_Quest stQuest = PFMgr.Inst.m_Quest.FindAccept( nQuestID );
		if ( null != stQuest ) {
			_SelectQuest( nQuestID, stQuest.IsPreComplete );
		}
		else {
			for ( int i=0; i<PFMgr.Inst.m_Quest.questdaily.Length; i++ ) {
				if ( null != PFMgr.Inst.m_Quest.questdaily[i] && PFMgr.Inst.m_Quest.questdaily[i].nQuestID == nQuestID ) {
					_SelectQuest( nQuestID, PFMgr.Inst.m_Quest.questdaily[i].IsPreComplete );
					break;
				}
			}
		}
	}

	void _SelectQuest( int nQuestID, bool IsComplete ) {
		PFDlgQuestListItem dlg = FindItem( nQuestID );
		if ( null != dlg ) {
			dlg.newQuest = false;
			// The order matters: ShowWindow reads the quest ID and completion flag set on the
			// lines before it.
			PFUIDataMgr.dlgQuest.questid = dlg.id;
			PFUIDataMgr.dlgQuest.complete = IsComplete;
			PFUIDataMgr.dlgQuest.ShowWindow( true );
		}
	}

	public PFDlgQuestListItem FindItem( int nQuestID ) {
		PFDlgQuestListItem dlg;
		if ( m_hashItem.TryGetValue( nQuestID, out dlg ) ) {
			return dlg;
		}
		return null;
	}

	/// <summary>
	/// Progress is read from the quest manager by ID.
	/// </summary>
	public void UpdateProgress( int nQuestID ) {
		PFDlgQuestListItem dlg = FindItem( nQuestID );
		if ( null != dlg ) {
			dlg.UpdateProgress( PFMgr.Inst.m_Quest.GetProgerssPos(nQuestID) );
		}
	}
}
