/*
 * Shows four leaderboards (interior, recommendation, sales and weekly) in one dialog, with
 * radio-button tabs to switch between them. _ChangeTab saves the outgoing tab's scroll and
 * recycler state. UpdateList then binds the selected tab's rows from PFMgr into a pool of 20 row
 * items, UpdateMyRanking fills in the player's own rank and score, and _UpdateReward sets up the
 * reward button. _SendRanking asks the server for fresh data when that tab's ranking reports it
 * needs an update. On the Sales tab a once-per-second repeating call keeps a countdown in the
 * description label.
 */
using UnityEngine;
using System.Collections.Generic;

public class PFDlgRanking : MonoBehaviour 
{
	/// <summary>
	/// The values are compared with the toggles' radioindex and used as indexes into the per-tab
	/// arrays; Total gives those arrays their length of 4.
	/// </summary>
	private enum E_SEL
	{
		Interior,
		Recommand,
		Sales,
		Week,
		Total
	}
	
	/// <summary>
	/// Size of the row item pool built in Awake. Lists up to this length are shown directly, and
	/// longer ones go through uiGridRecycle.
	/// </summary>
	private const int MAX_ITEMS = 20;
	
	public QUADELORGrid uiGrid;
	public QUADELORDragable uiDragable;
	public QUADELORLabel uiLabelRank;
	public QUADELORLabel uiLabelName;
	public QUADELORLabel uiLabelScore;
	public QUADELORLabel uiLabelMastery;
	public QUADELORLabel uiLabelLevel;
	public QUADELORTexture uiTexturePhoto;
	public QUADELORLabel uiLabelInterior;
	public QUADELORLabel uiLabelLike;
	public QUADELORLabel uiLabelSales;
	public QUADELORLabel uiLabelWeek;
	public QUADELORRadioButton uiRadioButton;
	public QUADELORGridRecycle uiGridRecycle;
	public QUADELORLabel uiLabelReward;
	public QUADELORLabel uiLabelDesc;
	public QUADELORButton uiButtonReward;
	
	/// <summary>
	/// Number of pool items bound or activated by the last UpdateList.
	/// </summary>
	int m_nItemCount = 0;
	/// <summary>
	/// Refers to the selected tab's list inside PFMgr, which OnGridRecycleSet and _UpdateItem index
	/// into.
	/// </summary>
	List<PFMgrRank.S_Data> m_listData = null;
	int m_nSelTab = (int)E_SEL.Interior;
	
	List<PFDlgRankingItem> m_listItems = new List<PFDlgRankingItem>();
	
	/// <summary>
	/// Saved scroll position and clip for each tab, so returning to a tab restores where it was
	/// scrolled.
	/// </summary>
	Vector3[] m_vDragPos = new Vector3[(int)E_SEL.Total];
	Vector4[] m_vDragClip = new Vector4[(int)E_SEL.Total];
	
	void Start()
	{
		_ChangeTab( m_nSelTab );
	}
	
	void Awake()
	{
		// Every tab starts from the same initial scroll position.
		for( int i = 0; i < m_vDragPos.Length; i++ )
		{
			uiDragable.GetPos( out m_vDragPos[i], out m_vDragClip[i] );
		}
		
		uiLabelInterior.text 	= PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_RANKING_INTERIOR" );
		uiLabelLike.text 		= PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_RANKING_LIKE" );
		uiLabelSales.text 		= PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_RANKING_SALES" );
		uiLabelWeek.text 		= PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_RANKING_WEEK" );
		
		// The pool is built inactive; UpdateList activates as many items as it needs.
		for( int i = 0; i < MAX_ITEMS; i++ )
		{
			GameObject go = QUADELORMgr.Inst.AddDlgItem( PFResource.FindUI( "DlgRankingItem" ) );
			go.SetActive( false );
			go.hideFlags = HideFlags.DontSave;
			go.transform.parent = uiGrid.transform;
			
			PFDlgRankingItem item = go.GetComponent<PFDlgRankingItem>();
			m_listItems.Add( item );
			uiGridRecycle.AddGameObject( item.gameObject );
		}
		
		// From now on the recycler calls OnGridRecycleSet to bind a list index to a pooled item as
		// rows scroll.
		uiGridRecycle.func = OnGridRecycleSet;
	}
	
	void OnEnable()
	{
		if( QUADELORMgr.Inst.load )
		{
			return;
		}
		
		PFUIDataMgr.dlgScreenEffect.Add( gameObject );
		
		// PlayTimer(false) here pairs with PlayTimer(true) in OnDisable; both are skipped while
		// QUADELORMgr is loading.
		PFMgr.Inst.m_Option.PlayTimer( false );
		uiLabelMastery.text = PFMgr.Inst.m_FoodMastery.totalsizeup.ToString();
		uiLabelLevel.text = string.Format( PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_RANKING_LEVEL" ), PFMgr.Inst.m_User.lv.ToString() );
		uiLabelName.text = PFMgr.Inst.m_Account.strNickName;
		uiTexturePhoto.material = PFMgr.Inst.m_Texture.Find( PFMgr.Inst.m_Account.strIndex );
		
		// Restarts the Sales countdown that OnDisable stopped.
		if( m_nSelTab == (int)E_SEL.Sales )
		{
			OnUpdateDescSales();
			InvokeRepeating( "OnUpdateDescSales" , 1f, 1f );
		}
	}
	
	void OnDisable()
	{
		if( false == QUADELORMgr.IsValid() )
		{
			return;
		}
		
		if( QUADELORMgr.Inst.load )
		{
			return;
		}
		
		PFMgr.Inst.m_Option.PlayTimer( true );
		CancelInvoke( "OnUpdateDescSales" );
	}
	
	void OnClickClose( GameObject go )
	{
		PFSoundMgr.Inst.Play( "7" );
		
		gameObject.SetActive( false );
	}
	
	void OnClickChangeTab( GameObject go )
	{
		QUADELORToggle uiToggle = go.GetComponent<QUADELORToggle>();
		// Clicking the tab already shown is ignored, so it plays no sound and triggers no reload.
		if( null != uiToggle && m_nSelTab != uiToggle.radioindex )
		{
			PFSoundMgr.Inst.Play( "10" );
			_ChangeTab( uiToggle.radioindex );
		}
	}
	
	void OnClickReward( GameObject go )
	{
		// _UpdateReward shows this button only on the Sales and Week tabs. The Week tab grants the
		// weekly reward, and the other branch therefore serves Sales by opening the reward table
		// popup.
		if( m_nSelTab == (int)E_SEL.Week )
		{
			if( true == PFMgr.Inst.m_rankWeek.isReward )
			{
				PFSoundMgr.Inst.Play( "7" );
				
				SIXValueCrypt cash 	= new SIXValueCrypt(0);
				SIXValueCrypt money = new SIXValueCrypt(0);
				// Fills money and cash with the amounts the reward table gives for the player's
				// weekly rank out of the total number of entries.
				PFXmlMgr.Inst.m_xmlRankingReward.GetRewardValue( PFMgr.Inst.m_rankWeek.myRank, PFMgr.Inst.m_rankWeek.total, money, cash );
				
				PFUIDataMgr.dlgPopupGetItem.Reset();
				
				// The flag is cleared before granting, and _UpdateReward at the end then disables
				// the button, so a second click grants nothing.
				PFMgr.Inst.m_rankWeek.isReward = false;
				
				if( 0 < money.value )
				{
					PFMgr.Inst.m_User.UpdateMoney( money.value );
					PFUIDataMgr.dlgPopupGetItem.Add( string.Empty, "A_UI", "Ui_InteriorShop_Box_Money", money.value );
				}
				
				if( 0 < cash.value )
				{
					PFMgr.Inst.m_User.UpdateCash( cash.value );
					PFUIDataMgr.dlgPopupGetItem.Add( string.Empty, "A_UI", "Ui_InteriorShop_Box_Cash00", cash.value );
				}
				
				// Sends the user's totals after both grants, along with the amounts just granted.
				PFWebSendRank.RankReward( PFMgr.Inst.m_User.money, PFMgr.Inst.m_User.cash, money.value, cash.value );
				
				_UpdateReward();
			}
		}
		else
		{
			// Ignored while the reward table popup is already showing.
			if( PFUIDataMgr.dlgPopupRankingReward.uiShow.show )
			{
				return;
			}
			
			PFSoundMgr.Inst.Play( "7" );
			PFUIDataMgr.dlgPopupRankingReward.uiShow.show = true;
		}
	}
	
	/// <summary>
	/// Recycler callback: nSel is the index in m_listData that the recycler wants shown in go.
	/// </summary>
	void OnGridRecycleSet( int nSel, GameObject go )
	{
		PFDlgRankingItem item = go.GetComponent<PFDlgRankingItem>();
		
		item.data = m_listData[nSel];
	}
	
	public void UpdateList()
	{
		// Nothing is rebuilt while the dialog is inactive.
		if( false == gameObject.activeSelf )
		{
			return;
		}
		
		switch( m_nSelTab )
		{
		case (int)E_SEL.Interior:
			m_listData = PFMgr.Inst.m_rankInterior.listData;
			break;
			
		case (int)E_SEL.Recommand:
			m_listData = PFMgr.Inst.m_rankRecommand.listData;
			break;
			
		case (int)E_SEL.Sales:
			m_listData = PFMgr.Inst.m_rankSales.listData;
			break;
			
		case (int)E_SEL.Week:
			m_listData = PFMgr.Inst.m_rankWeek.listData;
			break;
		}
		
		m_nItemCount = 0;
		
		// With a null list the pooled items keep whatever they showed before; only the scroll
		// position, the player's rank line and the reward button are updated.
		if( null != m_listData )
		{
			uiGridRecycle.listItemCount = m_listData.Count;
			
			// With 12 rows the pool of 20 binds items 0 to 11 directly and hides 12 to 19. With 35
			// rows the recycler is switched on, all 20 items are active, and indexes are bound as
			// the user scrolls.
			if( m_listData.Count <= m_listItems.Count )
			{
				uiGridRecycle.enabled = false;
				foreach( PFMgrRank.S_Data data in m_listData )
				{
					PFDlgRankingItem item = m_listItems[m_nItemCount++];
					item.data = data;
					item.gameObject.SetActive( true );
				}
				
				for( int i = m_nItemCount; i < m_listItems.Count; i++ )
				{
					m_listItems[i].gameObject.SetActive( false );
				}
				
				_UpdateItem();
			}
			else
			{
				uiGridRecycle.enabled = true;
				
				m_nItemCount = m_listItems.Count;
				
				for( int i = 0; i < m_listItems.Count; i++ )
				{
					m_listItems[i].gameObject.SetActive( true );
				}
				
				_UpdateItem();
				
				// Restores the recycler state that _ChangeTab stored for this tab with Storage.
				uiGridRecycle.Restore( m_nSelTab );
			}
		}
		
		// Restores this tab's scroll position, which _ChangeTab saved before the tab was last
		// left.
		uiDragable.SetPos( m_vDragPos[m_nSelTab], m_vDragClip[m_nSelTab] );
		
		UpdateMyRanking();
		
		_UpdateReward();
	}
	
	void _ChangeTab( int nSelTab )
	{
		// Skipped at Start, where the requested tab equals the current one, so no recycler state
		// is stored then.
		if( m_nSelTab != nSelTab )
		{
			uiGridRecycle.Storage( m_nSelTab );
		}
		
		// Saves the outgoing tab's scroll position before m_nSelTab changes. The order matters
		// because UpdateList reads the arrays by the new index.
		uiDragable.GetPos( out m_vDragPos[m_nSelTab], out m_vDragClip[m_nSelTab] );
		
		m_nSelTab = nSelTab;
		
		UpdateList();
		
		// The list is drawn from cached data first, and any server request follows.
		_SendRanking();
		
		switch( m_nSelTab )
		{
		case (int)E_SEL.Interior:
			CancelInvoke( "OnUpdateDescSales" );
			uiLabelDesc.text = PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_RANKING_DESC_INTERIOR" );
			break;
			
		case (int)E_SEL.Recommand:
			CancelInvoke( "OnUpdateDescSales" );
			uiLabelDesc.text = PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_RANKING_DESC_LIKEIT" );
			break;
			
		// Sales shows a live countdown instead of fixed text. The other tabs cancel the repeating
		// call so it cannot overwrite their description.
		case (int)E_SEL.Sales:
			OnUpdateDescSales();
			InvokeRepeating( "OnUpdateDescSales" , 1f, 1f );
			break;
		
		case (int)E_SEL.Week:
			CancelInvoke( "OnUpdateDescSales" );
			uiLabelDesc.text = PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_RANKING_DESC_WEEK" );
			break;
		}
	}
	
	/// <summary>
	/// Time remaining until the next Wednesday boundary, as computed by EVDAZOMath.
	/// </summary>
	public System.TimeSpan GetLeftDateTime()
	{
		System.DateTime dt = PFTimeManager.Inst.dateTimeNow;
		System.DateTime dtLeft = EVDAZOMath.GetLeftDateTime( System.DayOfWeek.Wednesday, dt );
		System.TimeSpan span = dtLeft.Subtract( dt );
		
		return span;
	}
	
	void OnUpdateDescSales()
	{
		string strLeft = string.Empty;
		
		System.TimeSpan span = GetLeftDateTime();
		
		// Shows at most two units, starting from the largest nonzero one. For example, 2 days 5
		// hours 30 minutes shows days and hours, and 3 hours 10 minutes shows hours and minutes.
		// Under one minute only seconds are shown.
		if( 0 < span.Days )
		{
			strLeft += span.Days.ToString() + PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_DAY" );
			strLeft += " " + span.Hours.ToString() + PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_HOUR" );
		}
		else if( 0 < span.Hours )
		{
			strLeft += span.Hours.ToString() + PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_HOUR" );
			strLeft += " " + span.Minutes.ToString() + PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_MIN" );
		}
		else if( 0 < span.Minutes )
		{
			strLeft += span.Minutes.ToString() + PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_MIN" );
		}
		else
		{
			strLeft += span.Seconds.ToString() + PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_SEC" );
		}
		
		uiLabelDesc.text = string.Format( PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_RANKING_DESC_SALES" ), strLeft );
	}
	
	public void UpdateMyRanking()
	{
		switch( m_nSelTab )
		{
		case (int)E_SEL.Interior:
			// Each tab below follows the same rule: a reset ranking or a rank of 0 shows a dashed
			// score and the hidden-rank text instead of numbers.
			if( PFMgr.Inst.m_rankInterior.isReset || 0 == PFMgr.Inst.m_rankInterior.myRank )
			{
				uiLabelScore.text = "---,---,---";
				uiLabelRank.text = string.Format( PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_RANKING_MY" ), PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_HIDE1" ) );
			}
			else
			{
				UpdateScore( uiLabelScore, PFMgr.Inst.m_rankInterior.myScore );
				uiLabelRank.text = string.Format( PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_RANKING_MY" ), PFMgr.Inst.m_rankInterior.myRank );
			}
			break;
			
		case (int)E_SEL.Recommand:
			if( PFMgr.Inst.m_rankRecommand.isReset || 0 == PFMgr.Inst.m_rankRecommand.myRank )
			{
				uiLabelScore.text = "---,---,---";
				uiLabelRank.text = string.Format( PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_RANKING_MY" ), PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_HIDE1" ) );
			}
			else
			{
				UpdateScore( uiLabelScore, PFMgr.Inst.m_rankRecommand.myScore );
				uiLabelRank.text = string.Format( PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_RANKING_MY" ), PFMgr.Inst.m_rankRecommand.myRank );
			}
			break;
			
		case (int)E_SEL.Sales:
			if( PFMgr.Inst.m_rankSales.isReset || 0 == PFMgr.Inst.m_rankSales.myRank )
			{
				uiLabelScore.text = "---,---,---";
				uiLabelRank.text = string.Format( PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_RANKING_MY" ), PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_HIDE1" ) );
			}
			else
			{
				UpdateScore( uiLabelScore, PFMgr.Inst.m_rankSales.myScore );
				uiLabelRank.text = string.Format( PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_RANKING_MY" ), PFMgr.Inst.m_rankSales.myRank );
			}
			break;
			
		case (int)E_SEL.Week:
			if( PFMgr.Inst.m_rankWeek.isReset || 0 == PFMgr.Inst.m_rankWeek.myRank )
			{
				uiLabelScore.text = "---,---,---";
				uiLabelRank.text = string.Format( PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_RANKING_MY" ), PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_HIDE1" ) );
			}
			else
			{
				UpdateScore( uiLabelScore, PFMgr.Inst.m_rankWeek.myScore );
				uiLabelRank.text = string.Format( PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_RANKING_MY" ), PFMgr.Inst.m_rankWeek.myRank );
			}
			break;
		}
	}
	
	void _UpdateItem()
	{
		uiGrid.Reposition();
		// childCount is set to the full list length, even when that exceeds the 20 pooled items.
		uiGrid.childCount = m_listData.Count;
		uiDragable.updateBound = true;
	}
	
	void _UpdateReward()
	{
		switch( m_nSelTab )
		{
		// The Interior and Recommand tabs have no reward button.
		case (int)E_SEL.Interior:
		case (int)E_SEL.Recommand:
			uiButtonReward.gameObject.SetActive( false );
			break;
			
		case (int)E_SEL.Sales:
			uiLabelReward.text = PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_RANKING_REWARD_VIEW" );
			uiButtonReward.disable = false;
			uiButtonReward.gameObject.SetActive( true );
			break;	
			
		case (int)E_SEL.Week:
			uiLabelReward.text = PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_DLG_QUEST_REWARD" );
			// The Week button stays visible but is disabled until a weekly reward is pending.
			if( true == PFMgr.Inst.m_rankWeek.isReward )
			{
				uiButtonReward.disable = false;
			}
			else
			{
				uiButtonReward.disable = true;
			}
			uiButtonReward.gameObject.SetActive( true );
			break;
		}
	}

	/// <summary>
	/// Returns true when IsUpdate asked for a refresh, the request was sent and the wait dialog was
	/// shown; otherwise returns false.
	/// </summary>
	bool _SendRanking()
	{
		switch( m_nSelTab )
		{
		case (int)E_SEL.Interior:
			if( PFMgr.Inst.m_rankInterior.IsUpdate() )
			{
				PFWebSendRank.RankInterior();
				PFUIDataMgr.dlgWaitState.gameObject.SetActive( true );
				return true;
			}
			break;
			
		case (int)E_SEL.Recommand:
			if( PFMgr.Inst.m_rankRecommand.IsUpdate() )
			{
				PFWebSendRank.RankRecommand();
				PFUIDataMgr.dlgWaitState.gameObject.SetActive( true );
				return true;
			}
			break;
			
		case (int)E_SEL.Sales:
			if( PFMgr.Inst.m_rankSales.IsUpdate() )
			{
				PFWebSendRank.RankSales();
				PFUIDataMgr.dlgWaitState.gameObject.SetActive( true );
				return true;
			}
			break;
			
		case (int)E_SEL.Week:
			if( PFMgr.Inst.m_rankWeek.IsUpdate() )
			{
				PFWebSendRank.RankSalesWeek();
				PFUIDataMgr.dlgWaitState.gameObject.SetActive( true );
				return true;
			}
			break;
		}
		
		return false;
	}
	
	public static void UpdateScore( QUADELORLabel uiLabel, ulong nScore )
	{
		// Both thresholds are strict, so exactly 1,000,000,000,000 falls into the k branch and
		// prints 1,000,000,000k. A score of 2,500,000,000,000 is divided by a million to give
		// 2,500,000m, and 5,000,000,000 is divided by a thousand to give 5,000,000k. Integer
		// division drops the remainder, and smaller scores print whole with digit grouping.
		if( 1000000000000 < nScore )
		{
			nScore /= 1000;
			nScore /= 1000;
			
			uiLabel.text = nScore.ToString( "n0" ) + "m";
		}
		else if( 1000000000 < nScore )
		{
			nScore /= 1000;
			uiLabel.text = nScore.ToString( "n0" ) + "k";
		}
		else
		{
			uiLabel.text = nScore.ToString( "n0" );
		}
	}
}
