/*
 * Shows the details of one quest and handles what the player does with it: talk, close, claim the
 * reward, or finish it at once for cash. Callers set questid and complete first, then call
 * ShowWindow(true). ShowWindow looks the ID up in the accepted quests via FindAccept and falls
 * back to the questdaily array, then fills the goal rows and the reward list. While complete is
 * set, Update plays a single shrink-and-grow pulse on the window. Reward widgets are pooled in
 * m_listItem and handed out by _GetItem.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("PizzaHolic/UI/DlgQuest")]
public class PFDlgQuest : MonoBehaviour {
	public QUADELORButton	m_btnTalk;
	public QUADELORButton	m_btnQuick;
	public QUADELORButton	m_btnConfirm;
	public QUADELORGrid 	m_gridReward;
	public QUADELORDragable uiDragableReward;
	public QUADELORLabel	m_labelTitle;
	public QUADELORLabel	m_labelConfirm;
	public QUADELORLabel	uiLabelQuick;
	public QUADELORLabel	uiLabelPrice;
	public QUADELORSquirmScale m_squirmComplete;
	public GameObject	m_objQuest;
	public PFDlgQuestItem [] m_dlgItem;
	public QUADELORLabel uiLabelDoit;

	/// <summary>
	/// Cached on first use by the uiShow getter.
	/// </summary>
	private QUADELORShow	m_uiShow;
	private int			m_nQuestID;
	/// <summary>
	/// The reward ID currently listed. SetRewardList skips the rebuild when it matches, and
	/// OnClickConfirm and _CheckUnlockItem claim this ID, so the reward claimed is the one last
	/// shown.
	/// </summary>
	private int 		m_nRewardID;
	private bool 		m_IsComplete;
	private float		m_fTime;
	private List<PFDlgRewardItem> m_listItem = new List<PFDlgRewardItem>();
	/// <summary>
	/// Filled through ref by GetReward on confirm. Its arrays get five slots in Awake.
	/// </summary>
	private S_RewardAmount m_stRewardAmount = new S_RewardAmount();
	private Vector3		m_vSrcScale;
	private Vector3 	m_vDstScale;
	/// <summary>
	/// m_IsAniCheck arms the pulse once per ShowWindow. m_IsCompleteShow stays true while the pulse
	/// runs. m_IsScale is false while shrinking and true while growing.
	/// </summary>
	private bool 		m_IsCompleteShow;
	private bool		m_IsScale;
	private bool 		m_IsAniCheck;

	public QUADELORShow uiShow { get { if ( null == m_uiShow ) m_uiShow = GetComponent<QUADELORShow>(); return m_uiShow; } } 

	public bool complete {
		get { return m_IsComplete; }
		// Swaps the confirm label between the plain OK text and the reward-claim text, so
		// m_labelConfirm and PFXmlMgr must be ready before this is set.
		set { m_IsComplete = value; m_labelConfirm.text = PFXmlMgr.Inst.m_xmlText.GetText( !m_IsComplete ? "TEXT_OK" : "TEXT_DLG_QUEST_REWARD" ); }
	}
	public int questid
	{
		get { return m_nQuestID; }
		set {
			if ( m_nQuestID != value ) {
				m_nQuestID = value;
			}
		}
	}

    void Start()
    {
        uiLabelQuick.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_SKIP");
        uiLabelDoit.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_QUEST_DO_IT");
    }

	void OnEnable() {
		// Skips registering with the screen-effect list while QUADELORMgr is loading.
		if ( QUADELORMgr.Inst.load )
			return;
		PFUIDataMgr.dlgScreenEffect.Add(gameObject);
	}

	void Awake() {
		// The arrays must exist before GetReward writes into them, and they are sized five.
		m_stRewardAmount.nItemIDs = new int[5];
		m_stRewardAmount.nAmounts = new int[5];
		m_stRewardAmount.nPItemIDs = new int[5];
		m_stRewardAmount.nPAmounts = new int[5];
	}

	void Update()
	{
		if ( m_IsComplete ) {
			m_fTime += Time.deltaTime;
			// m_IsAniCheck is cleared here, so the pulse fires only once, the first time the timer
			// passes 0.5 s after ShowWindow.
			if ( 0.5f < m_fTime && m_IsAniCheck ) {
				m_fTime = 0.0f;
				m_IsCompleteShow = true;
				m_vSrcScale = transform.localScale;
				m_vDstScale = m_vSrcScale;
				m_IsScale = false;
				m_IsAniCheck = false;
				PFSoundMgr.Inst.Play( "8", 0.3f );
				m_squirmComplete.play = true;
			}
			if ( m_IsCompleteShow ) {
				if ( false == m_IsScale ) {
					// The scale changes by 0.01 per frame rather than per second. Starting from
					// 1.0 it takes about 11 frames to drop below 0.9, where it is clamped, then
					// about 11 more to pass 1.0, where it is clamped again and the pulse ends. z
					// is left alone.
					m_vDstScale = new Vector3 ( m_vDstScale.x - 0.01f, m_vDstScale.y - 0.01f, m_vDstScale.z );
					if ( m_vDstScale.x < 0.9f ) {
						m_vDstScale.x = 0.9f; m_vDstScale.y = 0.9f;
						m_IsScale = !m_IsScale;
					}
				}
				else {
					m_vDstScale = new Vector3 ( m_vDstScale.x + 0.01f, m_vDstScale.y + 0.01f, m_vDstScale.z );
					if ( m_vDstScale.x > 1.0f ) {
						m_vDstScale.x = 1.0f; m_vDstScale.y = 1.0f;
						m_IsScale = !m_IsScale;
						m_IsCompleteShow = false;
					}
				}
				transform.localScale = m_vDstScale;
			}
		}
	}

	public void OnClickTalk( GameObject go ) {
		PFSoundMgr.Inst.Play("7");
		// The talk ID comes from the accepted quest if there is one, otherwise from the matching
		// daily quest. Auto quests return with no talk, and an ID of 0 shows nothing.
		S_Quest stQuest = PFMgr.Inst.m_Quest.FindAccept(m_nQuestID);
		int nTalkID = 0;
		if ( null != stQuest ) {
			if ( stQuest.stXml.IsAuto )
				return;
			nTalkID = stQuest.stXml.nTalkID;
		}
		else {
			if ( null != PFMgr.Inst.m_Quest.questdaily ) {
				for ( int i=0; i<PFMgr.Inst.m_Quest.questdaily.Length; i++ ) {
					if ( null != PFMgr.Inst.m_Quest.questdaily[i] && m_nQuestID == PFMgr.Inst.m_Quest.questdaily[i].nQuestID ) {
						nTalkID = PFMgr.Inst.m_Quest.questdaily[i].stXml.nTalkID;
						break;
					}
				}
			}
		}
		S_TalkXML stTalk;
		if ( 0 != nTalkID ) {
			if ( PFXmlMgr.Inst.m_xmlTalk.GetData( nTalkID, out stTalk ) ) {
				PFUIDataMgr.dlgTalk.acceptQuest = 0;
				for ( int i=0; i<stTalk.strTexts.Length; i++ ) {
					// Empty text slots are skipped, so the talk holds only the lines that have
					// text, each with its own target and position.
					if ( false == string.IsNullOrEmpty( stTalk.strTexts[i] ) )
						PFUIDataMgr.dlgTalk.AddTalk( stTalk.eTargets[i], stTalk.nPos[i], stTalk.strTexts[i] );
				}
				PFUIDataMgr.dlgTalk.EnableReward( false );
				PFUIDataMgr.dlgTalk.show = true;
			}
		}
	}

	public void OnClickClose( GameObject go ) {
		PFSoundMgr.Inst.Play("6");
		S_Quest stQuest = PFMgr.Inst.m_Quest.FindAccept(m_nQuestID);  
		// An auto quest is confirmed on close instead of simply being hidden.
		if ( null != stQuest && stQuest.stXml.IsAuto )
			OnClickConfirm( go );
		else
			uiShow.show = false;
	}
	public void OnClickConfirm( GameObject go ) {
		// A click that arrives after the window is hidden does nothing.
		if ( false == uiShow.show ) 
		{
			return;
		}
		PFSoundMgr.Inst.Play("7");
		ShowWindow( false );
		if ( m_IsComplete ) {			
			// Exp and sp are read before GetReward so the differences give what the reward added.
			// For example, sp 100 before and 130 after gives nSp 30.
			int nExpTotalPre = PFMgr.Inst.m_User.expTotal;
			int nSpPre = PFMgr.Inst.m_User.sp;
			if ( PFMgr.Inst.m_Reward.GetReward( m_nRewardID, ref m_stRewardAmount ) ) {
				#region Coin,Money
				int nMoneyMax = 0;
				int nPieceMax = 0;
				int nSp = PFMgr.Inst.m_User.sp - nSpPre;
				int nExp = PFMgr.Inst.m_User.expTotal - nExpTotalPre;
				PFMgr.Inst.m_Reward.GetRewardValue( m_nRewardID, ref nMoneyMax, ref nPieceMax );
				#endregion
				// When CompleteQuest returns false, the ID is treated as a daily quest and
				// reported through the daily call instead.
				if ( false == PFMgr.Inst.m_Quest.CompleteQuest( m_nQuestID, true ) ) {
					PFMgr.Inst.m_Quest.CompleteQuestDaily( m_nQuestID, true );
					PFWebSendQuest.CompleteDaily( PFMgr.Inst.m_User.daily.IsQuestComplete, PFMgr.Inst.m_User.expTotal, PFMgr.Inst.m_User.ap, PFMgr.Inst.m_User.money, PFMgr.Inst.m_User.cash, PFMgr.Inst.m_User.sp, m_stRewardAmount.nItemIDs, m_stRewardAmount.nAmounts, nMoneyMax, nPieceMax, nExp, nSp );
				}
				else {				
					// Unlock rewards are queued before the completion is sent.
					_CheckUnlockItem();
					PFWebSendQuest.Complete( m_nQuestID, PFMgr.Inst.m_User.expTotal, PFMgr.Inst.m_User.ap, 
						PFMgr.Inst.m_User.money, PFMgr.Inst.m_User.cash, PFMgr.Inst.m_User.sp, 
						m_stRewardAmount.nItemIDs, m_stRewardAmount.nAmounts, 
						PFXmlMgr.Inst.m_xmlObjList.IsUnlockQuest( m_nQuestID ) ? 1 : 0, 
						nMoneyMax, nPieceMax, nSp , nExp);
				}
			}			
			else {
				// When GetReward fails, a popup is shown and the list entry is marked not clear,
				// which stops that entry's Update from calling CheckClear.
				PFUIDataMgr.dlgPopupQuestRewardMsg.popType = (int)E_POPUP.FoodInvenFull0;
				PFUIDataMgr.dlgPopupQuestRewardMsg.uiShow.show = true;
				PFUIDataMgr.dlgQuestList.SetNotClear( m_nQuestID );
			}
		}
	}

	public void OnClickQuick( GameObject go ) {
		bool IsDaily = false;
		int nCash = 0;
		S_QuestXml stDailyXml = new S_QuestXml();
		// The price comes from the accepted quest, or else from the matching daily quest, whose
		// XML is kept for the target values.
		S_Quest stQuest = PFMgr.Inst.m_Quest.FindAccept(m_nQuestID);
		if ( null != stQuest ) {
			nCash = stQuest.stXml.nQuickPrice;
		}
		else {
			for ( int i=0; i<PFMgr.Inst.m_Quest.questdaily.Length; i++ ) {
				if ( null != PFMgr.Inst.m_Quest.questdaily[i] && PFMgr.Inst.m_Quest.questdaily[i].nQuestID == m_nQuestID ) {
					IsDaily = true;
					nCash = PFMgr.Inst.m_Quest.questdaily[i].stXml.nQuickPrice;
					stDailyXml = PFMgr.Inst.m_Quest.questdaily[i].stXml;
					break;
				}
			}
		}
		if ( 0 < nCash ) {
			if ( PFMgr.Inst.m_User.cash < nCash ) {
				// The popup shows the shortfall. For example, a price of 50 with 20 cash shows 30.
				PFUIDataMgr.dlgPopupSocialMsgOK.price = ( nCash - PFMgr.Inst.m_User.cash );
				PFUIDataMgr.dlgPopupSocialMsgOK.popType = (int)E_POPUP.LackCash1;
				PFUIDataMgr.dlgPopupSocialMsgOK.SetText( string.Empty );
				PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;
				return;
			}
			// During the tutorial no cash is taken, and 0 is reported as spent.
			PFMgr.Inst.m_User.UpdateCash( PFMgr.Inst.m_Tutorial.play ? 0 : -nCash );
			if ( false == IsDaily ) {
				// Sends the first two completion targets as the reached values (0 for a missing second).
				PFWebSendQuest.CompleteCash(m_nQuestID, stQuest.stXml.nComplete[0], (1 < stQuest.stXml.nQualifyCnt) ? stQuest.stXml.nComplete[1] : 0, PFMgr.Inst.m_User.cash, (PFMgr.Inst.m_Tutorial.play ? 0 : nCash));
				PFMgr.Inst.m_Quest.CompleteQuest( m_nQuestID, false );
			}
			else {
			
				// The daily record's targets for this quest are set to its completion values and
				// written back through the daily property before the server call.
				S_Daily daily = PFMgr.Inst.m_User.daily;
				for ( int j=0; j<daily.nQuestID.Length; j++ ) {
					if ( m_nQuestID == daily.nQuestID[j] ) {
						daily.nQuestTarget[j,0] = stDailyXml.nComplete[0];
						daily.nQuestTarget[j,1] = (1 < stDailyXml.nQualifyCnt) ? stDailyXml.nComplete[1] : 0;
						PFMgr.Inst.m_User.daily = daily; 
						PFWebSendQuest.CompleteDailyCash(daily.nQuestTarget, PFMgr.Inst.m_User.cash, (PFMgr.Inst.m_Tutorial.play ? 0 : nCash));
						PFMgr.Inst.m_Quest.CompleteQuestDaily( m_nQuestID, false );
						break;
					}
				}
			}
		}
		else  {
			// A price of 0 means the quest cannot be finished for cash.
			PFUIDataMgr.dlgPopupQuestRewardMsg.popType = (int)E_POPUP.NotQuickComplete;
			PFUIDataMgr.dlgPopupQuestRewardMsg.uiShow.show = true;
		}
	}

	public void ShowWindow( bool IsShow ) {
		// The show flag is set before the lookup, so an ID found in neither list leaves the
		// earlier contents in place.
		uiShow.show = IsShow;
		if ( IsShow ) {
			PFSoundMgr.Inst.Play("1");
			S_QuestXml stXml = new S_QuestXml();
			S_Quest stQuest = PFMgr.Inst.m_Quest.FindAccept(m_nQuestID);
			S_QuestDaily stDaily = null;
			if ( null != stQuest ) {
				stXml = stQuest.stXml;
			}
			else {
				bool IsFind = false;
				for ( int i=0; i<PFMgr.Inst.m_Quest.questdaily.Length; i++ ) {
					if ( null == PFMgr.Inst.m_Quest.questdaily[i] ) {
						continue;
					}
					if ( m_nQuestID == PFMgr.Inst.m_Quest.questdaily[i].nQuestID ) {
						stXml = PFMgr.Inst.m_Quest.questdaily[i].stXml;
						IsFind = true;
						break;
					}
				}
				if ( false == IsFind ) {
					return;
				}
			}
			// Rearms the completion pulse so it can play again each time the window opens.
			m_fTime = 0;
			m_IsCompleteShow = false;
			m_IsScale = false;
			m_IsAniCheck = true;
			m_squirmComplete.play = false;
			m_squirmComplete.gameObject.SetActive(false);
			// The quick button is hidden when the price is 0 or the quest is already complete. The
			// confirm button's x position is then picked by PFConfig from whether a quick price
			// exists.
			m_btnQuick.gameObject.SetActive( 0 == stXml.nQuickPrice ? false : !m_IsComplete );

			Vector3 v3QuestBtnPosCh = m_btnConfirm.transform.localPosition;
			v3QuestBtnPosCh.x = PFConfig.GetQuestBtnPos(stXml.nQuickPrice == 0);
			m_btnConfirm.transform.localPosition = v3QuestBtnPosCh;


			m_labelTitle.text = stXml.szName;
			if ( null == stQuest ) {
				for ( int i=0; i<PFMgr.Inst.m_Quest.questdaily.Length; i++ ) {
					if ( null != PFMgr.Inst.m_Quest.questdaily[i] && PFMgr.Inst.m_Quest.questdaily[i].nQuestID == m_nQuestID ) {
						stDaily = PFMgr.Inst.m_Quest.questdaily[i];
						break;
					}
				}
			}
			for ( int i=0; i<m_dlgItem.Length; i++ ) {
				// Rows past nQualifyCnt are hidden.
				if ( i < stXml.nQualifyCnt ) {
					int nValue = ( null != stQuest ? stQuest.objQuest[i].value : stDaily.objQuest[i].value );
					m_dlgItem[i].gameObject.SetActive(true);
					m_dlgItem[i].target = stXml.nTarget[i];
					m_dlgItem[i].text = stXml.szText[i];
					m_dlgItem[i].link = stXml.eLink[i];
					m_dlgItem[i].max = stXml.nComplete[i].ToString();
					// The displayed count is capped at the target, so 7 of 5 shows "5".
					m_dlgItem[i].now = Mathf.Min( nValue, stXml.nComplete[i] ).ToString();
				}
				else {
					m_dlgItem[i].gameObject.SetActive(false);
				}
			}
			int nRewardID = 0;
			if ( null != stQuest ) {
				nRewardID = stQuest.stXml.nRewardID;
			}
			else {
				for ( int i=0; i<PFMgr.Inst.m_Quest.questdaily.Length; i++ ) {
					if ( null != PFMgr.Inst.m_Quest.questdaily[i] && PFMgr.Inst.m_Quest.questdaily[i].nQuestID == m_nQuestID ) {
						nRewardID = PFMgr.Inst.m_Quest.questdaily[i].stXml.nRewardID;
						break;
					}
				}
			}
			SetRewardList( nRewardID );
		}
	}

	public void SetRewardList( int nRewardID ) {
		// Reopening the same reward keeps the existing widgets as they are. A failed GetData still
		// records the ID and leaves the list empty.
		if ( m_nRewardID == nRewardID )
			return;
		m_nRewardID = nRewardID;
		// Every pooled widget is hidden first, and _GetItem then reactivates one per reward entry.
		foreach ( PFDlgRewardItem dlgItem in m_listItem ) {
			if ( dlgItem.gameObject.activeSelf )
				dlgItem.gameObject.SetActive(false);
		}
		S_Reward stReward;
		if ( PFXmlMgr.Inst.m_xmlReward.GetData( nRewardID, out stReward ) ) {
			for ( int i=0; i<stReward.nRewardCnt; i++ ) {
				PFDlgRewardItem dlgItem = _GetItem();
				dlgItem.gameObject.name = (i+1).ToString();
				dlgItem.type = stReward.eType[i];
				// id is assigned only for non-zero entries.
				if ( 0 != stReward.nReward[i] )
					dlgItem.id = stReward.nReward[i];
				dlgItem.amount = stReward.vcValue[i].value.ToString();
				dlgItem.SetItem();
			}
		}
		// Lays out the grid and refreshes the drag bounds after the contents change.
		m_gridReward.Reposition();
		uiDragableReward.updateBound = true;
	}

	/// <summary>
	/// Queues one unlock with PFMgr's reward manager for each Unlock2F entry of the current reward,
	/// carrying that entry's item ID.
	/// </summary>
	void _CheckUnlockItem() {
		S_Reward stReward;
		if ( PFXmlMgr.Inst.m_xmlReward.GetData( m_nRewardID, out stReward ) ) {
			for ( int i=0; i<stReward.nRewardCnt; i++ ) {
				if ( stReward.eType[i] == E_Reward.Unlock2F ) {
					S_Reward_Unlock stTempReward;
					stTempReward.eType = stReward.eType[i];
					stTempReward.nItemID = stReward.nReward[i];
					PFMgr.Inst.m_Reward.AddRewardUnlock( stTempReward );
				}
			}
		}
	}
	
	/// <summary>
	/// Returns the first inactive pooled widget. If there is none, it creates one under the reward
	/// grid, links it to the reward drag area, and adds it to the pool.
	/// </summary>
	PFDlgRewardItem _GetItem() {
		foreach ( PFDlgRewardItem dlgItem in m_listItem ) {
			if ( false == dlgItem.gameObject.activeSelf ) {
				dlgItem.gameObject.SetActive(true);
				return dlgItem;
			}
		}
		GameObject goItem = QUADELORMgr.Inst.AddDlgItem( PFResource.FindUI("DlgRewardItem") );
		goItem.SetActive(false);
		goItem.hideFlags = HideFlags.DontSave;
		goItem.transform.parent = m_gridReward.transform;
		goItem.SetActive(true);
		QUADELORDragableItem dragableItem = goItem.GetComponent<QUADELORDragableItem>();
		dragableItem.m_uiDragable = uiDragableReward;

		PFDlgRewardItem dlg = goItem.GetComponent<PFDlgRewardItem>();
		m_listItem.Add( dlg );
		return dlg;
	}
}
