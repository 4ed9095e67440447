/*
 * Tracks quest progress: a pool of not-yet-accepted quests built from quest XML, a list of
 * accepted quests, a sorted list of completed IDs, and up to three daily quest slots. Init builds
 * the pool, and LoadComplete and LoadCompleteAccept prune it against completed and accepted IDs.
 * After that, the per-frame Update moves eligible pool quests into the accepted list one at a
 * time. Game events reach the event Update, which advances matching objectives and reports
 * progress to the server and the achievement manager. Completion takes two calls: CompleteQuest
 * with IsDelete false queues a reward, and a later call with IsDelete true moves the ID to the
 * completed list.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class PFMgrQuest
{
	/// <summary>
	/// Round-robin cursors. Each per-frame Update advances each by one, so only one pool quest and
	/// one accepted quest are checked per frame.
	/// </summary>
	private int m_nSelGetCheck;
	private int m_nSelAcceptCheck;

	private bool m_IsLoaded;
	private bool m_IsLoadedVisit;
	private bool m_IsLoadedAccept;
	private bool m_IsCompleteDaily;

	private List<int>				m_listComplete			= new List<int>();
	private List<int>				m_listCompleteVisit		= new List<int>();
	private List<S_Quest>			m_listQuest				= new List<S_Quest>();
	private List<S_Quest>			m_listAccept			= new List<S_Quest>();
	/// <summary>
	/// Indices into m_listAccept whose objectives changed during one event Update; the list is
	/// emptied before that call returns.
	/// </summary>
	private List<int>				m_listUpdate			= new List<int>();
	/// <summary>
	/// Three daily quest slots. A null entry is an empty slot, and every loop over them skips
	/// nulls.
	/// </summary>
	private	S_QuestDaily[]			m_stDaily				= new S_QuestDaily[3];
	
	/// <summary>
	/// Scratch buffer for the two objective values sent with PFWebSendQuest.Collect; a quest with
	/// one objective leaves the second at zero.
	/// </summary>
	private int[]					m_nCheckCollect			= new int[2];
	
	public bool loaded			{ get { return m_IsLoaded; } }
	public bool loadedVisit		{ get { return m_IsLoadedVisit; } }
	public bool loadedAccept	{ get { return m_IsLoadedAccept; } }
	/// <summary>
	/// Returned by reference. IsCompleteQuest binary-searches this list, so it must be sorted
	/// before lookups; LoadComplete and CompleteQuest sort it.
	/// </summary>
	public List<int> complete { get { return m_listComplete; } }
	public List<int> completeVisit { get { return m_listCompleteVisit; } }

	public List<S_Quest> quest
	{
		get { return m_listQuest;}
	}

	public List<S_Quest> accept
	{
		get { return m_listAccept; }
	}

	public S_QuestDaily[] questdaily
	{
		get { return m_stDaily; }
		set { m_stDaily = value; }
	}

	public bool completeDaily
	{
		get { return m_IsCompleteDaily; }
		set { m_IsCompleteDaily = value; }
	}

	~PFMgrQuest()
	{
		m_listComplete = null;
		m_listQuest = null;
		m_listAccept = null;
		m_stDaily = null;
	}

	// 초기화
	public void Init()
	{
		// Rebuilds the pool with one S_Quest per quest XML entry, each holding one objective
		// object per qualifying condition. Objectives of a type other than TargetCount or
		// AccumCount stay null. The accepted and completed lists are emptied too, so anything
		// already in them is lost.
		PFUIDataMgr.dlgQuestList.DeleteAll();

		m_listComplete.Clear();
		m_listQuest.Clear();
		m_listAccept.Clear();

		Dictionary<int, S_QuestXml> listQuest = PFXmlMgr.Inst.m_xmlQuest.GetAllData();
		if (null != listQuest)
		{
			foreach (KeyValuePair<int, S_QuestXml> stQuest in listQuest)
			{
				S_Quest stQuestData		= new S_Quest();
				stQuestData.nQuestID	= stQuest.Key;
				stQuestData.stXml		= stQuest.Value;	
				stQuestData.IsPreComplete = false;
				stQuestData.objQuest	= new PFQuestBase[stQuest.Value.nQualifyCnt];

				for (int i = 0; i < stQuestData.objQuest.Length; i++)
				{
					switch (stQuest.Value.eType[i])
					{
						case E_Quest.TargetCount:	stQuestData.objQuest[i] = _GetTargetCount(stQuest.Value, i);	break;
						case E_Quest.AccumCount:	stQuestData.objQuest[i] = _GetAccumCount(stQuest.Value, i);		break;
					}
				}

				m_listQuest.Add(stQuestData);
			}
		}
	}

	public void Load()
	{
		Init();

		LoadComplete();
		LoadCompleteAccept();
	}

	public void LoadComplete()
	{
		// Sorts first so that later BinarySearch lookups work, then drops every completed ID from
		// the pool so the per-frame Update never offers it again.
		m_listComplete.Sort();
		foreach (int nComplete in m_listComplete)
		{
			_RemoveQuest(nComplete);
		}

		m_IsLoaded = true;
	}

	public void LoadCompleteVisit()
	{
		// The sort is needed because IsCompleteQuestVisit uses BinarySearch on this list.
		m_listCompleteVisit.Sort();

		m_IsLoadedVisit = true;
	}
	
	// 진행중인 퀘스트 로드
	public void LoadCompleteAccept()
	{
		// Walks backwards so that RemoveAt(nIndex) only shifts entries that were already visited.
		int nIndex = m_listAccept.Count;
		while (nIndex > 0)
		{
			S_Quest query = m_listAccept[--nIndex];

			// 최대 설치 갯수가 있는 퀘스트 보정 ---------------------------------------------
			List<int> listMaxPlacement = IsMaxPlacement(query.stXml, false);
			// For each objective whose placement can no longer be reached (see IsMaxPlacement),
			// the event Update is fed that objective's full completion count as the value.
			if (0 < listMaxPlacement.Count)
			{
				foreach (int nMax in listMaxPlacement)
				{
					Update(query.stXml.eEvent[nMax], query.stXml.nTarget[nMax], query.stXml.nComplete[nMax]);
				}
			}
			//---------------------------------------------------------------------------------

			if (IsCompleteQuest(query.nQuestID))
			{
				// An already completed quest is removed from both the pool and the accepted list.
				_RemoveQuest(query.nQuestID);
				m_listAccept.RemoveAt(nIndex);
			}
			else
			{
				// A quest still in progress gets an Update with value 0 on each AccumCount
				// objective. It is then re-added to the quest list dialog and removed from the
				// pool, so it cannot be accepted twice.
				for (int i = 0; i < query.stXml.nQualifyCnt; i++)
				{
					if (query.stXml.eType[i] == E_Quest.AccumCount)
					{
						query.objQuest[i].Update(query.stXml.nTarget[i], 0);
					}
				}

				PFUIDataMgr.dlgQuestList.AddQuest(query.nQuestID, false);

				_RemoveQuest(query.nQuestID);
			}
		}

		m_IsLoadedAccept = true;		
	}	

	// 제거
	public void Destroy()
	{
		// Resets only the visit list, the daily slots and the flags. The pool, accepted and
		// completed lists are left for the next Init.
		m_listCompleteVisit.Clear();

		for (int i = 0; i < m_stDaily.Length; i++)
			m_stDaily[i] = null;

		m_IsLoadedVisit		= false;
		m_IsLoaded			= false;
		m_IsLoadedAccept	= false;
		m_IsCompleteDaily	= false;
	}

	// 최대 설치 갯수를 넘어서는 퀘스트가 있는지 채크 (복구를 위해)
	public List<int> IsMaxPlacement(S_QuestXml stQuestXml, bool IsTutorial)
	{
		// Returns the indices of objectives that placing more items cannot satisfy. These are
		// TargetCount BuyInterior items, or pizza or pasta tools, for which
		// PFMgrInterior.IsEnablePlacement with 0 as its last argument returns false. An
		// EmployeePizza objective is also returned, but only when IsTutorial is true and a pizza
		// chef worker already exists. Other events are never returned.
		List<int> listRet = new List<int>();
		for (int i = 0; i < stQuestXml.eEvent.Length; i++)
		{
			switch (stQuestXml.eEvent[i])
			{
				case E_Log.BuyInterior:
				{
					S_ItemXML stXml;
					if (stQuestXml.eType[i] == E_Quest.TargetCount && PFXmlMgr.Inst.m_xmlItem.GetItem(stQuestXml.nTarget[i], out stXml))
					{
						if (!PFMgrInterior.IsEnablePlacement(stXml.eType, stXml.eFoodType, 0))
							listRet.Add(i);
					}
				}
				break;

				case E_Log.PlacementItemTool:
				{
					if (stQuestXml.eType[i] == E_Quest.TargetCount)
					{
						switch ((E_FOOD_TYPE)stQuestXml.nTarget[i])
						{
							case E_FOOD_TYPE.E_FOOD_PIZZA:
							case E_FOOD_TYPE.E_FOOD_PASTA:
							{
								if (!PFMgrInterior.IsEnablePlacement(E_ITEM_TYPE.Tool, (E_FOOD_TYPE)stQuestXml.nTarget[i], 0))
									listRet.Add(i);
							}
							break;
						}
					}
				}
				break;

				case E_Log.EmployeePizza:
				{
					if (IsTutorial)
					{
						if (null != PFMgr.Inst.m_NPC.FindWorker(E_NPC.PizzaChef))
							listRet.Add(i);
					}
				}
				break;
			}
		}

		return listRet;
	}

	// 업데이트
	public void Update(float fDeltaTime)
	{
		// Quest offering runs only when m_Friend.index is the string "0"; the completion check
		// below runs regardless.
		if ("0" == PFMgr.Inst.m_Friend.index)
		{
			if (0 < m_listQuest.Count)
			{
				// Pre-increment then modulo keeps the cursor inside the current count even after
				// the pool shrinks. For example, with 3 quests and the cursor at 2, the next index
				// is 3 % 3 = 0.
				m_nSelGetCheck = ++m_nSelGetCheck % m_listQuest.Count;

				S_QuestXml stXml;
				if (PFXmlMgr.Inst.m_xmlQuest.GetData(m_listQuest[m_nSelGetCheck].nQuestID, out stXml))
				{
					// Passing IsCheckAuto as true means quests flagged IsAuto are never accepted
					// here.
					if (IsEnableAddQuest(m_listQuest[m_nSelGetCheck].nQuestID, true))
					{
						AddQuest(m_listQuest[m_nSelGetCheck].nQuestID);
					}
				}
			}
		}

		if (0 < m_listAccept.Count)
		{
			m_nSelAcceptCheck = ++m_nSelAcceptCheck % m_listAccept.Count;
			// IsPreComplete stops a quest whose reward is already queued from being completed
			// again on later passes.
			if (!m_listAccept[m_nSelAcceptCheck].IsPreComplete && _IsQuestComplete(m_listAccept[m_nSelAcceptCheck]))
			{
				CompleteQuest(m_listAccept[m_nSelAcceptCheck].nQuestID, false);
			}
		}			
	}

	// 업데이트
	public bool Update(E_Log eEvent, int nTarget = 0, int nValue = 1)
	{
		bool IsColect = false;
		for (int i = 0; i < m_listAccept.Count; i++)
		{
			for (int k = 0; k < m_listAccept[i].objQuest.Length; k++)
			{
				// An objective matches only when both the event type and the target match, so an
				// event with the default target 0 only advances objectives whose target is 0.
				if (eEvent == m_listAccept[i].objQuest[k].eventtype && nTarget == m_listAccept[i].objQuest[k].target)
				{
					if (m_listAccept[i].objQuest[k].Update(nTarget, nValue))
					{
						// Duplicates are skipped, so a quest with two matching objectives still
						// sends a single Collect.
						if (!m_listUpdate.Contains(i))
							m_listUpdate.Add(i);
					}
				}
			}
		}

		if (null != m_stDaily)
		{
			bool IsUpdate = false;
			for (int i = 0; i < m_stDaily.Length; i++)
			{
				if (null == m_stDaily[i])
					continue;

				for (int k = 0; k < m_stDaily[i].objQuest.Length; k++)
				{
					if (eEvent == m_stDaily[i].objQuest[k].eventtype && nTarget == m_stDaily[i].objQuest[k].target)
					{
						if (m_stDaily[i].objQuest[k].Update(nTarget, nValue))
						{
							// Each changed daily objective value is mirrored into the user's daily
							// table at [slot, objective], and the whole table is sent once after
							// the loop.
							PFMgr.Inst.m_User.daily.nQuestTarget[i, k] = m_stDaily[i].objQuest[k].value;
							IsUpdate = true;
						}
					}
				}
			}

			if (IsUpdate)
				PFWebSendQuest.UpdateDailyQuest(PFMgr.Inst.m_User.daily.nQuestTarget);
		}

		// Sends one Collect per changed accepted quest with its first two objective values. The
		// return value is true only in this case, not for daily-only progress.
		if (0 < m_listUpdate.Count)
		{
			foreach (int nSel in m_listUpdate)
			{
				m_nCheckCollect[0] = 0;
				m_nCheckCollect[1] = 0;
				for (int i = 0; i < m_listAccept[nSel].objQuest.Length; i++)
				{
					m_nCheckCollect[i] = m_listAccept[nSel].objQuest[i].value;
				}

				PFWebSendQuest.Collect(m_listAccept[nSel].nQuestID, m_nCheckCollect[0], m_nCheckCollect[1]);
			}
			
			m_listUpdate.Clear();

			IsColect = true;
		}

		// Every event is forwarded to the achievement manager, whether or not any quest matched.
		PFMgr.Inst.m_Achievement.Update(eEvent, nTarget, nValue);

		return IsColect;
	}

	// 특정 퀘스트 추가(전체 퀘스트 리스트에서 추가)
	public bool AddQuest(int nQuestID)
	{
		// Succeeds only for a quest that is still in the pool, not completed and not yet accepted.
		// The dialog and server are notified only after _AddQuest has moved it.
		if (-1 == FindQuest(nQuestID))
			return false;

		int nSel = FindAcceptSel(nQuestID);
		if (!IsCompleteQuest(nQuestID) && -1 == nSel)
		{
			if (_AddQuest(nQuestID))
			{
				PFUIDataMgr.dlgQuestList.AddQuest(nQuestID, true);
				PFWebSendQuest.Accept(nQuestID);
			
				return true;
			}
		}

		return false;
	}

	// 퀘스트 완료(진행중인 퀘스트)
	public bool CompleteQuest(int nQuestID, bool IsDelete)
	{
		// Returns false when the quest is not in the accepted list.
		int nSel = FindAcceptSel(nQuestID);
		if (-1 == nSel)
			return false;

		if (IsDelete)
		{
			// Final step: the ID joins the completed list, which is re-sorted for BinarySearch.
			// The quest's minimap marks are then cleared, and it leaves the accepted list, the
			// dialog and the tutorial data.
			m_listComplete.Add(nQuestID);
			m_listComplete.Sort();

			SetQuestMark(m_listAccept[nSel].stXml, false);

			m_listAccept.RemoveAt(nSel);
			PFUIDataMgr.dlgQuestList.DelQuest(nQuestID);

			PFXmlMgr.Inst.m_xmlTutorial.RemoveAll(nQuestID);

			return true;
		}

		// First step: outside an edit-mode tutorial, an open edit mode is closed before the reward
		// is queued.
		if (!(PFMgr.Inst.m_Tutorial.play && PFMgr.Inst.m_Tutorial.type == E_TUTORIAL_TYPE.EditMode))
		{
			if (PFData.Inst.inputEditMode.gameObject.activeSelf)
			{
				PFUIDataMgr.dlgEditMode.OnClickPrev(null);
			}
		}

		// Marks the quest so the per-frame Update skips it; it stays in m_listAccept until this
		// method is called again with IsDelete true.
		m_listAccept[nSel].IsPreComplete = true;

		S_RewardItem stItem;
		stItem.eType	=  E_RewardDlg.QuestComplete;
		stItem.nRewardID = m_listAccept[nSel].stXml.nRewardID;
		stItem.nQuestID = nQuestID;
		stItem.nItemID = 0;
		PFMgr.Inst.m_Reward.AddReward(stItem);

		PFUIDataMgr.dlgQuestList.CompleteQuest(nQuestID);
		
		return true;
	}

	public bool CompleteQuestDaily(int nQuestID, bool IsDelete)
	{
		// Follows the same two-step flow as CompleteQuest for daily slots, matched by quest ID.
		// Returns false when no slot holds the quest.
		if (null == m_stDaily)
			return false;

		for (int i = 0; i < m_stDaily.Length; i++)
		{
			if (null == m_stDaily[i])
				continue;

			if (m_stDaily[i].nQuestID != nQuestID)
				continue;

			// The final step empties the slot and sets completeDaily; AddDailyQuest clears that
			// flag again when it fills a slot.
			if (IsDelete)
			{
				SetQuestMark(m_stDaily[i].stXml, false);

				PFUIDataMgr.dlgQuestList.DelQuest(m_stDaily[i].nQuestID);

				m_IsCompleteDaily = true;

				m_stDaily[i] = null;

				PFMgr.Inst.m_User.CompleteDailyQuest(nQuestID);
				
				return true;
			}

			// Unlike CompleteQuest, edit mode is closed here even during a tutorial.
			if (PFData.Inst.inputEditMode.gameObject.activeSelf)
				PFUIDataMgr.dlgEditMode.OnClickPrev(null);

			m_stDaily[i].IsPreComplete = true;

			S_RewardItem stItem;
			stItem.eType = E_RewardDlg.QuestComplete;
			stItem.nRewardID = m_stDaily[i].stXml.nRewardID;
			stItem.nQuestID = m_stDaily[i].nQuestID;
			stItem.nItemID = 0;
			PFMgr.Inst.m_Reward.AddReward(stItem);

			PFUIDataMgr.dlgQuestList.CompleteQuest(m_stDaily[i].nQuestID);
			
			return true;
		}

		return false;
	}

	// 진행여부
	public bool IsCompleteQuest(int nQuestID)	
	{
		// ID 0 counts as completed, so a quest whose nPrevID is 0 passes the previous-quest check.
		// The lookup needs m_listComplete to be sorted.
		if (0 == nQuestID || 0 <= m_listComplete.BinarySearch(nQuestID))
			return true;
		
		return false;
	}

	public bool IsCompleteQuestVisit(int nQuestID)
	{
		if (0 == nQuestID || 0 <= m_listCompleteVisit.BinarySearch(nQuestID))
			return true;

		return false;
	}

	// 퀘스트가 완료되었는지 채크
	public bool IsTargetComplete(int nQuestID, int nTarget)
	{
		// nTarget is an objective index. A quest that is not accepted reports true.
		S_Quest stQuest = FindAccept(nQuestID);
		if (null != stQuest)
		{
			return stQuest.objQuest[nTarget].complete;
		}

		return true;
	}

	// 이 퀘스트가 진행중인 퀘스트인지
	public bool IsAcceptQuest(int nQuestID)
	{
		foreach (S_Quest stData in m_listAccept)
		{
			if (nQuestID == stData.nQuestID)
				return true;
		}

		return false;
	}



	// 특정 퀘스트 정보 반환
	public S_Quest FindAccept(int nQuestID)
	{
		// Returns the S_Quest object held in m_listAccept itself, or null when the ID is not
		// accepted.
		int nSel = FindAcceptSel(nQuestID);
		if (-1 != nSel)
			return m_listAccept[nSel];

		return null;
	}

	// 진행중인 퀘스트들 중 인덱스 반환
	public int FindAcceptSel(int nQuestID)
	{
		for (int i = 0; i < m_listAccept.Count; i++)
		{
			if (m_listAccept[i].nQuestID == nQuestID)
				return i;
		}

		return -1;
	}

	// 등록된 퀘스트들 중 인덱스 반환
	public int FindQuest(int nQuestID)
	{
		for (int i = 0; i < m_listQuest.Count; i++)
		{
			if (m_listQuest[i].nQuestID == nQuestID)
				return i;
		}

		return -1;
	}

	// 가능한 퀘스트인지 채크
	public bool IsEnableAddQuest(int nQuestID, bool IsCheckAuto)
	{
		// Checks, in order: the quest is in the pool, it is not IsAuto when IsCheckAuto is set,
		// and Achieve-type quests pass the achievement gate. Then the previous quest must be
		// completed, and user level, cook level and total size-up points must each reach the XML
		// minimum.
		int nSel = FindQuest(nQuestID);
		if (-1 == nSel)
			return false;

		if (IsCheckAuto && m_listQuest[nSel].stXml.IsAuto)
			return false;

		// 업적이 완료되어야 진행이 가능한지 체크
		if (m_listQuest[nSel].stXml.eTypeEx == E_QuestEx.Achieve && !PFMgr.Inst.m_Achievement.IsEnableAchieve2Quest(nQuestID))
			return false;

		if (0 == m_listQuest[nSel].stXml.nPrevID || IsCompleteQuest(m_listQuest[nSel].stXml.nPrevID))
		{
			if (PFMgr.Inst.m_User.lv >= m_listQuest[nSel].stXml.nReqLv
				&& PFMgr.Inst.m_FoodMastery.cooklv >= m_listQuest[nSel].stXml.nReqCookLv
				&& PFMgr.Inst.m_FoodMastery.totalsizeup >= m_listQuest[nSel].stXml.nReqSizePt)
			{
				return true;
			}
		}

		return false;
	}

	// Make accum count.
	public PFQuestBase _GetAccumCount(S_QuestXml stXml, int nIndex)
	{
		// Builds an objective from entry nIndex of the XML's parallel eEvent, nTarget and
		// nComplete arrays, starting at value 0.
		PFQuestAccumCount stTarget = new PFQuestAccumCount();
		if (null != stTarget)
		{
			stTarget.id				= stXml.nQuestID;		
			stTarget.index			= nIndex;				
			stTarget.type			= E_Quest.AccumCount;
			stTarget.xml			= stXml;
			stTarget.eventtype		= stXml.eEvent[nIndex];
			stTarget.target			= stXml.nTarget[nIndex];
			stTarget.completecount	= stXml.nComplete[nIndex];
			stTarget.value			= 0;			

			return stTarget;
		}

		return null;
	}

	// Make target count.
	public PFQuestBase _GetTargetCount(S_QuestXml stXml, int nIndex)
	{
		// Works like _GetAccumCount but sets the type to TargetCount.
		PFQuestTargetCount stTarget = new PFQuestTargetCount();
		if (null != stTarget)
		{
			stTarget.id				= stXml.nQuestID;
			stTarget.index			= nIndex;
			stTarget.type			= E_Quest.TargetCount;
			stTarget.xml			= stXml;
			stTarget.eventtype		= stXml.eEvent[nIndex];
			stTarget.target			= stXml.nTarget[nIndex];
			stTarget.completecount	= stXml.nComplete[nIndex];
			stTarget.value			= 0;
			return stTarget;
		}

		return null;
	}

	// Daily quest att complete.
	public bool IsQuestDailyComplete(int nQuestID)
	{
		// A pre-completed slot with this ID is skipped rather than reported. The result is true
		// only for a slot that is not yet pre-completed and whose objectives are all complete.
		if (null != m_stDaily)
		{
			for (int i = 0; i < m_stDaily.Length; i++)
			{
				if (null != m_stDaily[i])
				{
					if (m_stDaily[i].nQuestID == nQuestID)
					{
						if (m_stDaily[i].IsPreComplete)
							continue;

						for (int k = 0; k < m_stDaily[i].objQuest.Length; k++)
						{
							if (m_stDaily[i].objQuest[k].complete == false)
								return false;
						}

						return true;
					}
				}
			}
		}

		return false;
	}

	// 퀘스트 등록
	private bool _AddQuest(int nQuestID)
	{
		int nSel = FindQuest(nQuestID);
		if (-1 == nSel || true == IsAcceptQuest(nQuestID))
			return false;

		// The same S_Quest object moves from the pool to the end of m_listAccept.
		m_listAccept.Add(m_listQuest[nSel]);
		m_listQuest.RemoveAt(nSel);

		// i holds the new count, so i - 1 is the quest just appended; each of its objectives gets
		// an Update with value 0.
		for (int i = m_listAccept.Count, k = 0; k < m_listAccept[i - 1].stXml.nQualifyCnt; k++)
		{
			m_listAccept[i - 1].objQuest[k].Update(m_listAccept[i - 1].stXml.nTarget[k], 0);
		} 

		SetQuestMark(m_listAccept[m_listAccept.Count - 1].stXml, true);

		return true;
	}


	// 퀘스트 제거
	private bool _RemoveQuest(int nQuestID)
	{
		// Removes the quest from the pool only; m_listAccept is not touched.
		int nSel = FindQuest(nQuestID);
		if (-1 != nSel)
		{
			m_listQuest.RemoveAt(nSel);
			
			return true;
		}

		return false;
	}

	// 퀘스트 완료되었는지 체크
	private bool _IsQuestComplete(S_Quest stQueust)
	{
		// A quest with no objectives counts as complete.
		for (int i = 0; i < stQueust.objQuest.Length; i++)
		{
			if (!stQueust.objQuest[i].complete)
				return false;
		}

		return true;
	}

	//Daily Quest
	public int AddDailyQuest(int nSel, int nQuestID)
	{
		// Returns 0 without filling any slot until total size-up points reach 5.
		if (5 > PFMgr.Inst.m_FoodMastery.totalsizeup)
			return 0;

		bool IsGet = false;
		S_QuestXml stQuestXml = new S_QuestXml();

		// With no quest ID, slots 0 and 1 get random quests using different first arguments, and
		// any later in-range slot also passes the previous slot's quest ID. A positive ID loads
		// that quest's XML instead.
		if (0 >= nQuestID)
		{
			switch (nSel)
			{
				case 0: IsGet = PFXmlMgr.Inst.m_xmlQuestDaily.GetRandomQuest(1, 0, 0, out stQuestXml); break;
				case 1: IsGet = PFXmlMgr.Inst.m_xmlQuestDaily.GetRandomQuest(0, 1, 0, out stQuestXml); break;
				default:
				{
					if (m_stDaily.Length > nSel)
					{
						// Passes the quest ID of the previous slot to GetRandomQuest, or 0 when
						// that slot is empty.
						IsGet = PFXmlMgr.Inst.m_xmlQuestDaily.GetRandomQuest(0, 1, (m_stDaily.Length <= (nSel - 1) || null == m_stDaily[nSel - 1]) ? 0 : m_stDaily[nSel - 1].nQuestID, out stQuestXml);
					}
				}
				break;
			}
		}
		else
			IsGet = PFXmlMgr.Inst.m_xmlQuestDaily.GetData(nQuestID, out stQuestXml);

		// Fills slot nSel, replacing any quest already there, and returns the new quest ID; a
		// return of 0 means nothing was added.
		if (IsGet)
		{
			m_stDaily[nSel] = new S_QuestDaily();
			m_stDaily[nSel].nQuestID = stQuestXml.nQuestID;
			m_stDaily[nSel].stXml = stQuestXml;
			m_stDaily[nSel].IsPreComplete = false;
			m_stDaily[nSel].objQuest = new PFQuestBase[stQuestXml.nQualifyCnt];
			for (int i = 0; i < m_stDaily[nSel].objQuest.Length; i++)
			{
				switch (stQuestXml.eType[i])
				{
					case E_Quest.TargetCount: m_stDaily[nSel].objQuest[i] = _GetTargetCount(stQuestXml, i); break;
					case E_Quest.AccumCount: m_stDaily[nSel].objQuest[i] = _GetAccumCount(stQuestXml, i); break;
				}
			}

			m_IsCompleteDaily = false;

			PFUIDataMgr.dlgQuestList.AddQuestDaily(m_stDaily[nSel].nQuestID, true);
			return stQuestXml.nQuestID;
		}

		return 0;
	}

	// 미니맵 퀘스트 마크 아이템 설정
	public void SetQuestMark(bool IsAccept)
	{
		// Accepted quests use IsAccept, but occupied daily slots are always marked on.
		foreach (S_Quest stData in m_listAccept)
		{
			SetQuestMark(stData.stXml, IsAccept);
		}

		for (int i = 0; i < m_stDaily.Length; i++)
		{
			if (null != m_stDaily[i])
				SetQuestMark(m_stDaily[i].stXml, true);
		}
	}

	// 미니맵 퀘스트 마크 아이템 설정
	public void SetQuestMark(S_QuestXml stXml, bool IsAccept)
	{
		// For each objective, a mark being turned on is turned off instead when that objective of
		// an accepted quest is already complete. Each mapped event looks up a fixed food dialog
		// ID, a missing dialog is skipped, and other events set no mark.
		for (int i = 0; i < stXml.nQualifyCnt; i++)
		{
			bool IsSetAccept	= IsAccept;

			int nSel = FindAcceptSel(stXml.nQuestID);
			if (-1 != nSel)
			{
				if (IsAccept && m_listAccept[nSel].objQuest[i].complete)
					IsSetAccept = false;
			}

			E_Log eModify = _GetModifyLog(stXml, i);
			switch (eModify)
			{
				case E_Log.MakePizza:
				{
					PFDlgMainFood stFoodDlg = PFUIDataMgr.FindDlgMainFood(10);
					if (null != stFoodDlg)
						stFoodDlg.SetQuestItem(stXml.nTarget[i], IsSetAccept);
				}
				break;

				case E_Log.MakePasta:
				{
					PFDlgMainFood stFoodDlg = PFUIDataMgr.FindDlgMainFood(11);
					if (null != stFoodDlg)
						stFoodDlg.SetQuestItem(stXml.nTarget[i], IsSetAccept);
				}
				break;

				case E_Log.MakeCheese:
				{
					PFDlgInstantFood stFoodDlg = PFUIDataMgr.FindDlgInstantFood(23);
					if (null != stFoodDlg)
						stFoodDlg.SetQuestItem(stXml.nTarget[i], IsSetAccept);
				}
				break;

				case E_Log.MakeMeat:
				{
					PFDlgInstantFood stFoodDlg = PFUIDataMgr.FindDlgInstantFood(22);
					if (null != stFoodDlg)
						stFoodDlg.SetQuestItem(stXml.nTarget[i], IsSetAccept);
				}
				break;

				case E_Log.MakeSource:
				{
					PFDlgInstantFood stFoodDlg = PFUIDataMgr.FindDlgInstantFood(21);
					if (null != stFoodDlg)
						stFoodDlg.SetQuestItem(stXml.nTarget[i], IsSetAccept);
				}
				break;

				case E_Log.MakeNoodleDough:
				{
					PFDlgInstantFood stFoodDlg = PFUIDataMgr.FindDlgInstantFood(20);
					if (null != stFoodDlg)
						stFoodDlg.SetQuestItem(stXml.nTarget[i], IsSetAccept);
				}
				break;
			}
		}
	}

	// Progress position.
	public float GetProgerssPos(int nQuestID)
	{
		// Sums completion targets and current values over all objectives. Daily slots are checked
		// first, and accepted quests only when no daily slot matched. For example, targets 10 and
		// 5 with values 4 and 5 give 9 / 15 = 0.6. Returns 0 when the quest is in neither.
		int nCnt = 0, nCur = 0;

		if (null != m_stDaily)
		{
			for (int i = 0; i < m_stDaily.Length; i++)
			{
				if (null != m_stDaily[i])
				{
					if (m_stDaily[i].nQuestID == nQuestID)
					{
						for (int k = 0; k < m_stDaily[i].stXml.nQualifyCnt; k++)
						{
							nCnt += m_stDaily[i].stXml.nComplete[k];
							nCur += m_stDaily[i].objQuest[k].value;
						}

						break;
					}
				}
			}
		}

		if (0 == nCnt)
		{
			int nSel = FindAcceptSel(nQuestID);
			if (-1 == nSel)
				return 0f;

			for (int k = 0; k < m_listAccept[nSel].stXml.nQualifyCnt; k++)
			{
				nCnt += m_listAccept[nSel].stXml.nComplete[k];
				nCur += m_listAccept[nSel].objQuest[k].value;
			}
		}

		return (float)nCur / (float)nCnt;
	}

	// 인스턴트 푸드관련 퀘스트 나가기 버튼 활성화 파악용 함수
	private E_Log _GetModifyLog(S_QuestXml stXml, int nNum)
	{
		S_FOODLIST stList;
		// Only FoodMastery objectives are remapped, to the Make event of the target food's type.
		// Otherwise, or when the food lookup fails or its type is not listed, the objective's own
		// event is returned.
		if (E_Log.FoodMastery == stXml.eEvent[nNum])
		{
			if (PFXmlMgr.Inst.m_xmlFoodList.GetData(stXml.nTarget[nNum], out stList))
			{
				switch ((E_FOOD_TYPE)stList.eType)
				{
					case E_FOOD_TYPE.E_FOOD_PIZZA:	return E_Log.MakePizza;
					case E_FOOD_TYPE.E_FOOD_PASTA:	return E_Log.MakePasta;
					case E_FOOD_TYPE.E_FOOD_CHEESE:	return E_Log.MakeCheese;
					case E_FOOD_TYPE.E_FOOD_MEAT:	return E_Log.MakeMeat;
					case E_FOOD_TYPE.E_FOOD_SOURCE:	return E_Log.MakeSource;
					case E_FOOD_TYPE.E_FOOD_DOUGH:	return E_Log.MakeNoodleDough;					
				}
			}
		}

		return stXml.eEvent[nNum];
	}
}
