/*
 * Runs the restaurant's NPCs: hired cooks and servers, one admin, visiting guests (single or in
 * pairs), passers-by, runners, emoticons and chair masks. LoadComplete builds scene objects for
 * the workers already in m_listWorker. Update runs once per frame with the frame's delta time: it
 * recomputes visit counts, spawns guests on a timer, recycles released guests into a free list,
 * may spawn a passer-by every 3 seconds, and gives the spell flag to one worker. Orders sit in
 * per-worker queues indexed by E_NPC value, and removing a queue's head order resets that worker
 * to Free. Pooled objects are deactivated and reused, and Destroy tears everything down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// NPC 스케줄 관리 클래스
/// </summary>
public class PFMgrNPC
{
	#region ServerVar

	// NPC의 현재 상태 얻어옴 
	private List<S_Worker>		m_listWorker = new List<S_Worker>();
	/// <summary>
	/// Start time of the 7200-second hiring cooldown used by IsEnableEmployment and SetReduceTime;
	/// zero ticks is far in the past, so hiring is enabled at start.
	/// </summary>
	private System.DateTime		m_dateTimeEmployment = new System.DateTime(0);
	/// <summary>
	/// Returns the list itself, not a copy, so callers that add to it change the workers
	/// LoadComplete will build.
	/// </summary>
	public List<S_Worker> listWorker
	{
		get { return m_listWorker; }
	}

	// 고용일자
	public System.DateTime dateTimeEmployment
	{
		get { return m_dateTimeEmployment; }
		set { m_dateTimeEmployment = value; }
	}

	#endregion

	#region Var

	private PFObjectNPCCook			m_objectPizzaCook = null;
	public PFObjectNPCCook objectPizzaCook
	{
		get { return m_objectPizzaCook; }
	}
	private PFObjectNPCCook			m_objectPastaCook = null;
	public PFObjectNPCCook objectPastaCook
	{
		get { return m_objectPastaCook; }
	}
	/// <summary>
	/// One slot per serving worker, indexed by eType minus E_NPC.Serving1, while m_listOrder is
	/// indexed by the raw E_NPC value.
	/// </summary>
	private PFObjectNPCServing[]	m_objectServing = new PFObjectNPCServing[3] {null, null, null};
	private PFObjectNPCAdmin		m_objectAdmin = null;
	public PFObjectNPCAdmin objectAdmin
	{
		get { return m_objectAdmin; }
	}

	// 일꾼의 대한 주문 개수
	private List<S_WorkerOrder>[]	m_listOrder = new List<S_WorkerOrder>[6];

	// NPC 손님
	private int						m_nGuestIndex = 0;
	/// <summary>
	/// Incremented before each group is built, so the first group id is 1 and groupId 0 can mean a
	/// single guest.
	/// </summary>
	private int						m_nGuestGroupIndex = 0;
	/// <summary>
	/// Guests currently in play; _LoadGuest pre-increments m_nGuestIndex, so guest indices start at
	/// 1 and FindGuest treats 0 or less as no guest.
	/// </summary>
	private List<PFObjectNPCGuest>	m_listGuest = new List<PFObjectNPCGuest>();
	/// <summary>
	/// Released guests are deactivated and parked here, then taken from the front by _LoadGuest
	/// before any new prefab is instantiated.
	/// </summary>
	private List<PFObjectNPCGuest>	m_listGuestFree = new List<PFObjectNPCGuest>();
	private List<PFObjectNPCEmoticon>	m_listEmoticon = new List<PFObjectNPCEmoticon>();
	private List<EVDAZOLayerMaskImage>	m_listChairMask = new List<EVDAZOLayerMaskImage>();

	private List<PFObjectNPCPeople>	m_listPeople = new List<PFObjectNPCPeople>();
	private List<PFObjectNPCRun>	m_listRun = new List<PFObjectNPCRun>();
	
	// NPC 손님 그룹
	private Dictionary<int, S_NPC_GROUP>	m_hashGroup = new Dictionary<int, S_NPC_GROUP>();

	/// <summary>
	/// Rotating cursor, so Update checks only one guest for release per frame.
	/// </summary>
	private	int						m_nSelCheck = 0;
	/// <summary>
	/// Seconds since the last guest spawn, compared against m_fVisitTime and reset to 0 on each
	/// spawn.
	/// </summary>
	private	float					m_fTime = 0f;
	/// <summary>
	/// Seconds between guest spawns, set to 60 divided by the visit total.
	/// </summary>
	private	float					m_fVisitTime = 0f;
	/// <summary>
	/// Passer-by timer; a spawn is tried every 3 seconds.
	/// </summary>
	private float					m_fPeopleTime = 0f;

	// 생성중인지
	private bool					m_IsCreateGroup = false;
	private bool					m_IsLoaded = false;
	private bool					m_IsPauseGuest = false;

	// 손님 방문 설정
	private List<E_NPC_AGE>			m_listVisitGuest = new List<E_NPC_AGE>();
	/// <summary>
	/// Visit counts per age slot; slot i produces guests of age i + 1 when the visit queue is
	/// rebuilt.
	/// </summary>
	private SIXValueCrypt[]			m_vcVisitCounts	= new SIXValueCrypt[4];
	private SIXValueCrypt			m_vcVisitTotal = new SIXValueCrypt(0);
	private int						m_nSelSpell = 0;
	/// <summary>
	/// Map width the visit bonus was last spread for; 0 forces GetVisitCount to spread it again.
	/// </summary>
	private int						m_nMapSize = 0;
	/// <summary>
	/// Bonus visits per lp slot, sized to the user's lp array in the constructor.
	/// </summary>
	private	int[]					m_nVisitAddCount = null;

	// 손님 일시정지
	public bool pauseGuest
	{
		// Only active guests receive the flag; while it is set _IsCreateGuest returns false, so no
		// new guest misses it.
		set
		{
			m_IsPauseGuest = value;
			foreach (PFObjectNPCGuest guest in m_listGuest)
			{
				if (false == guest.gameObject.activeSelf)
				{
					continue;
				}

				guest.pause = value;
			}
		}
	}

	public bool loaded
	{
		get { return m_IsLoaded; }
	}

	/// <summary>
	/// Returns the array itself, so callers see later updates made by GetVisitCount.
	/// </summary>
	public SIXValueCrypt[] visitCounts
	{
		get { return m_vcVisitCounts; }
	}

	public int selSpell
	{
		get { return m_nSelSpell; }
		set { m_nSelSpell = value; }
	}

	#endregion

	#region Construct And Destruct

	/// <summary>
	/// Reads PFMgr.Inst.m_User.lp, so the global manager and its user must exist before this object
	/// is built.
	/// </summary>
	public PFMgrNPC()
	{
		// Every queue is created up front, so the order methods never meet a null list.
		for (int i = 0; i < m_listOrder.Length ; ++i)
		{
			m_listOrder[i] = new List<S_WorkerOrder>();
		}

		for (int n = 0; n < m_vcVisitCounts.Length; ++n)
		{
			m_vcVisitCounts[n] = new SIXValueCrypt(0);
		}
		m_nVisitAddCount = new int[PFMgr.Inst.m_User.lp.Length];
	}

	/// <summary>
	/// Only drops references; the Unity objects are destroyed in Destroy, not here.
	/// </summary>
	~PFMgrNPC()
	{
		m_listWorker	= null;
		m_objectPizzaCook = null;
		m_objectPastaCook = null;
		m_objectAdmin = null;
		m_objectServing = null;
		m_listOrder		= null;
		m_listGuest		= null;
		m_listGuestFree = null;
		m_listEmoticon = null;
		m_listChairMask = null;
		m_listPeople	= null;
		m_listRun		= null;
		m_hashGroup		= null;
	}

	#endregion

	#region MainFunc

	//-------------------------------------------------------------------------------------------------------
	// 로드
	//-------------------------------------------------------------------------------------------------------
	public void Load()
	{
		LoadComplete();
	}

	/// <summary>
	/// Expects m_listWorker to be filled first; each entry gets a cook or serving object, and a new
	/// admin is instantiated on every call.
	/// </summary>
	public void LoadComplete()
	{
		// NPC 생성
		for (int i = 0; i < m_listWorker.Count; ++i)
		{
			_CreateWorker(i);
		}

		// 관리자 캐릭
		m_objectAdmin = _LoadAdmin();

		m_IsLoaded = true;

		// Random.Range with ints excludes the upper bound, so the pick is a valid worker index.
		m_nSelSpell = UnityEngine.Random.Range(0, m_listWorker.Count);
	}

	//-------------------------------------------------------------------------------------------------------
	// 제거
	//-------------------------------------------------------------------------------------------------------
	public void Destroy()
	{
		// Clearing the cached width makes the next GetVisitCount spread the width bonus again.
		m_nMapSize = 0;

		foreach (S_Worker stWorker in m_listWorker)
		{
			if (null != stWorker.objectNPC)
			{
				// The component's Destroy runs before its GameObject is destroyed, so it can still
				// reach its object.
				stWorker.objectNPC.Destroy();
				GameObject.Destroy(stWorker.objectNPC.gameObject);
				stWorker.objectNPC = null;
			}
		}

		m_listWorker.Clear();

		// 요리사
		m_objectPizzaCook = null;
		// The cook objects belong to worker entries and were destroyed in the loop above, so only
		// the references are dropped.
		m_objectPastaCook = null;

		// 관리자 캐릭
		if (null != m_objectAdmin)
		{
			m_objectAdmin.Destroy();
			GameObject.Destroy(m_objectAdmin.gameObject);
			m_objectAdmin = null;
		}

		// 주문서
		for (int i = 0; i < m_listOrder.Length ; ++i)
		{
			// The queues are emptied, not replaced, so the arrays built in the constructor stay in
			// use.
			m_listOrder[i].Clear();
		}

		// 손님
		if (0 < m_listGuest.Count)
		{
			// Active and pooled guests are both destroyed, so no recycled guest outlives a reload.
			for (int i = 0; i < m_listGuest.Count; ++i)
			{
				if (null != m_listGuest[i])
				{
					m_listGuest[i].Destroy();
					GameObject.Destroy(m_listGuest[i].gameObject);
					m_listGuest[i] = null;
				}
			}

			m_listGuest.Clear();
		}
		if (0 < m_listGuestFree.Count)
		{
			for (int i = 0; i < m_listGuestFree.Count; ++i)
			{
				if (null != m_listGuestFree[i])
				{
					m_listGuestFree[i].Destroy();
					GameObject.Destroy(m_listGuestFree[i].gameObject);
					m_listGuestFree[i] = null;
				}
			}

			m_listGuestFree.Clear();
		}

		// 이모티콘
		if (0 < m_listEmoticon.Count)
		{
			for (int i = 0; i < m_listEmoticon.Count; ++i)
			{
				if (null != m_listEmoticon[i])
				{
					// Emoticons are destroyed without a component-level Destroy call, unlike
					// guests.
					GameObject.Destroy(m_listEmoticon[i].gameObject);
					m_listEmoticon[i] = null;
				}
			}

			m_listEmoticon.Clear();
		}

		// 의자
		if (0 < m_listChairMask.Count)
		{
			foreach (EVDAZOLayerMaskImage image in m_listChairMask)
			{
				if (null != image)
				{
					GameObject.Destroy(image.gameObject);
				}
			}

			m_listChairMask.Clear();
		}

		// 행인
		if (0 < m_listPeople.Count)
		{
			foreach (PFObjectNPCPeople people in m_listPeople)
			{
				if (null != people)
				{
					GameObject.Destroy(people.gameObject);
				}
			}

			m_listPeople.Clear();
		}

		if (0 < m_listRun.Count)
		{
			foreach (PFObjectNPCRun run in m_listRun)
			{
				if (null != run)
				{
					GameObject.Destroy(run.gameObject);
				}
			}

			m_listRun.Clear();
		}

		// 그룹
		m_hashGroup.Clear();

		// An empty visit queue makes the next GetVisitCount rebuild it, and because it was empty
		// no push messages are sent.
		m_listVisitGuest.Clear();
		m_vcVisitTotal.value = 0;

		m_IsLoaded = false;
	}

	/// <summary>
	/// Returns the total guest visits per minute and refreshes the guest age queue when that total
	/// changes or the queue runs dry.
	/// </summary>
	public int GetVisitCount()
	{
		// The previous total is kept to detect a change after the recount below.
		int nVisitCount = m_vcVisitTotal.value;
		if (m_nMapSize != EVDAZOMap.Inst.size.x)
		{
			// The map width minus 5 is spread round-robin over the lp slots; a width of 5 or less
			// leaves every slot at zero.
			int nWidth = (int)EVDAZOMap.Inst.size.x - 5;
			int nCount = 0;

			for (int i = 0; i < m_nVisitAddCount.Length; ++i)
			{
				m_nVisitAddCount[i] = 0;
			}

			while(0 < nWidth)
			{
				// Example: width 12 with four lp slots gives 7 extra, spread as 2, 2, 2, 1.
				m_nVisitAddCount[(nCount++) % m_nVisitAddCount.Length]++;
				nWidth--;
			}
			m_nMapSize = (int)EVDAZOMap.Inst.size.x;
		}

		// The total is summed again from zero, so stale counts never carry over.
		m_vcVisitTotal.value = 0;
		for (int i = 0; i < PFMgr.Inst.m_User.lp.Length; ++i)
		{
			// Each slot's count comes from that lp value plus the slot's width bonus, as PFConfig
			// computes it.
			m_vcVisitCounts[i].value = PFConfig.GetNPCVisitCount(PFMgr.Inst.m_User.lp[i].value, m_nVisitAddCount[i]);
			m_vcVisitTotal.value += m_vcVisitCounts[i].value;
		}

		// 손님 리프레쉬
		if (nVisitCount != m_vcVisitTotal.value || 0 == m_listVisitGuest.Count)
		{
			// Remembers whether the queue had entries, so a first fill or a refill after draining
			// does not send push messages.
			bool bBefore = (0 != m_listVisitGuest.Count);
			m_listVisitGuest.Clear();
			for (int i = 0; i < m_vcVisitCounts.Length; ++i)
			{
				for (int j = 0; j < m_vcVisitCounts[i].value; ++j)
				{
					// Each slot adds its count of entries, so with counts 3 and 2 in slots 0 and 1
					// the queue holds three age-1 and two age-2 entries.
					m_listVisitGuest.Add((E_NPC_AGE)(i + 1));
				}
			}

			// 손님 오는 속도
			m_fVisitTime = (60f/* 1분 */ / m_vcVisitTotal.value);

			if (bBefore)
			{
				// Only a change while guests were already queued sends these messages.
				PFMgr.Inst.m_VM.SendPushMessage();
				PFMgr.Inst.m_DailyFood.SendPushMessage();
			}
		}

		return m_vcVisitTotal.value;
	}

	//-------------------------------------------------------------------------------------------------------
	// 업데이트 
	//-------------------------------------------------------------------------------------------------------
	public void Update(float fDeltaTime)
	{
		// 손님 방문 수
		GetVisitCount();

		// 손님 생성
		if (_IsCreateGuest())
		{
			// _IsCreateGuest has just rolled m_IsCreateGroup, which decides whether one guest or a
			// pair is built.
			_CreateGuest();
		}

		// 손님 이동종료시 다음 손님 처리
		if (0 < m_listGuest.Count)
		{
			// After a RemoveAt the cursor still advances, so the guest shifted into the freed slot
			// waits until the cursor wraps back.
			int nSel = (m_nSelCheck % m_listGuest.Count);
			if (m_listGuest[nSel].state == PFObjectNPCGuest.E_STATE.Release)
			{
				if (0 != m_listGuest[nSel].groupId)
				{
					// Both members of a pair share a groupId; the second member's Remove finds
					// nothing and does no harm.
					m_hashGroup.Remove(m_listGuest[nSel].groupId);
				}

				// The released guest is deactivated and moved to the free list for reuse by
				// _LoadGuest.
				m_listGuest[nSel].gameObject.SetActive(false);
				
				m_listGuestFree.Add(m_listGuest[nSel]);
				m_listGuest.RemoveAt(nSel);
			}

			m_nSelCheck++;
		}
		// Both timers count up from their last reset by the frame's delta time.
		m_fTime+= fDeltaTime;
		m_fPeopleTime+= fDeltaTime;

		// 사람 생성
		if (3f <= m_fPeopleTime)
		{
			// A passer-by is tried only when the shared random value is below 50.
			if (50 > PFMgr.Inst.m_Random.m_randomPeople.value)
			{
				// An inactive passer-by is reused first; AddPeople repeats this search, so
				// reaching it here means a new object is created.
				bool bAdd = true;
				foreach (PFObjectNPCPeople people in m_listPeople)
				{
					if (false == people.gameObject.activeSelf)
					{
						people.Init();
						people.gameObject.SetActive(true);

						bAdd = false;
						break;
					}
				}
				
				if (bAdd)
				{
					AddPeople(false, PFObjectNPCPeople.E_PEOPLE.People);
				}
			}

			// The timer resets whether or not anyone spawned, so tries stay 3 seconds apart.
			m_fPeopleTime = 0f;
		}
		
		// 스펠
		int nSpell = m_nSelSpell % m_listWorker.Count;
		// Only the worker at m_nSelSpell modulo the worker count gets the spell enabled; for
		// example 7 with three workers picks index 1.
		for (int i = 0; i < m_listWorker.Count; ++i)
		{
			bool bEnable = (i == nSpell) ? true : false;

			switch (m_listWorker[i].eType)
			{
			case E_NPC.PizzaChef:
				{
					if (null != m_objectPizzaCook)
					{
						m_objectPizzaCook.skill.enableSpell = bEnable;
					}
				}
				break;

			case E_NPC.PastaChef:
				{
					if (null != m_objectPastaCook)
					{
						m_objectPastaCook.skill.enableSpell = bEnable;
					}
				}
				break;

			case E_NPC.Serving1:
				{
					if (null != m_objectServing[0])
					{
						m_objectServing[0].skill.enableSpell = bEnable;
					}
				}
				break;
			case E_NPC.Serving2:
				{
					if (null != m_objectServing[1])
					{
						m_objectServing[1].skill.enableSpell = bEnable;
					}
				}
				break;
			case E_NPC.Serving3:
				{
					if (null != m_objectServing[2])
					{
						m_objectServing[2].skill.enableSpell = bEnable;
					}
				}
				break;
			}
		}
	}

	#endregion

	/// <summary>
	/// Reactivates an inactive passer-by or runner before instantiating; IsRandom is set only on
	/// new objects, so reused ones keep their earlier value.
	/// </summary>
	public void AddPeople(bool IsRandom, PFObjectNPCPeople.E_PEOPLE ePeople)
	{
		if (PFObjectNPCPeople.E_PEOPLE.People == ePeople)
		{
			// 손님
			foreach (PFObjectNPCPeople people in m_listPeople)
			{
				if (false == people.gameObject.activeSelf)
				{
					people.Init();
					people.gameObject.SetActive(true);
					return;
				}
			}

			// Passers-by use the guest prefab, and runners below use the chef prefab, both on the
			// People layer.
			GameObject goPeople = (GameObject)GameObject.Instantiate(Resources.Load("NPC/NPC_Guest"));
			PFObjectNPCPeople newPeople = goPeople.AddComponent<PFObjectNPCPeople>();
			goPeople.name = "People";
			newPeople.objSprite.index = m_listPeople.Count;
			newPeople.random = IsRandom;
			SIXCommon.ChangeLayersRecursively(goPeople.transform, "People");
			m_listPeople.Add(newPeople);
		}
		else
		{
			// 뛰는사람
			foreach (PFObjectNPCRun run in m_listRun)
			{
				if (false == run.gameObject.activeSelf)
				{
					run.Init();
					run.gameObject.SetActive(true);
					return;
				}
			}

			GameObject goRun = (GameObject)GameObject.Instantiate(Resources.Load("NPC/NPC_Chef"));
			PFObjectNPCRun newRun = goRun.AddComponent<PFObjectNPCRun>();
			goRun.name = "Run";
			// The runner's sprite index is taken from the passer-by list count, not from
			// m_listRun.
			newRun.objSprite.index = m_listPeople.Count;
			newRun.random = IsRandom;
			SIXCommon.ChangeLayersRecursively(goRun.transform, "People");
			m_listRun.Add(newRun);
		}
	}

	#region SubFunc

	/// <summary>
	/// Seats guests straight onto a table's chairs; more than one chair builds a pair, and only as
	/// many guests as there are both guests and chairs get seated.
	/// </summary>
	public void AddGuest(int nItemIndex, ArrayList arrayChair, PFObjectNPCGuest.E_STATE eState, int nFoodID)
	{
		if (null == arrayChair || 0 == arrayChair.Count)
		{
			return;
		}

		if (1 < arrayChair.Count)
		{
			// _CreateGuest reads this flag; the next _IsCreateGuest rolls it again.
			m_IsCreateGroup = true;
		}
		else
		{
			m_IsCreateGroup = false;
		}

		List<PFObjectNPCGuest> listGuest = _CreateGuest();
		for (int i = 0; i < listGuest.Count && i < arrayChair.Count; ++i)
		{
			PFObjectNPCGuest guest = listGuest[i];
			guest.reserveState = eState;
			guest.food = nFoodID;
			guest.tableindex = nItemIndex;
			guest.chairIndex = (int)arrayChair[i];

			// Guests go straight to Sit and are moved under the Furniture panel, skipping the
			// walk-in states.
			guest.state = PFObjectNPCGuest.E_STATE.Sit;
			EVDAZOLayerWidget.SetParent(EVDAZOMap.Inst.FindPanel(EVDAZOMap.E_PANEL.Furniture), guest.objSprite);

		}
	}
	#endregion

	//-------------------------------------------------------------------------
	// NPC 관련 함수
	//-------------------------------------------------------------------------
	public void SetEmployment(S_Worker stWorker)
	{
		// A worker of the same type is replaced in place; otherwise the new worker is appended.
		int nSel = _FindSelWorker(stWorker.eType);
		if (-1 == nSel)
		{
			nSel = m_listWorker.Count;
			m_listWorker.Add(stWorker);
		}
		else
		{
			// Handing over the old scene object lets _LoadCook or _LoadServing reuse it instead of
			// instantiating another.
			stWorker.objectNPC = m_listWorker[nSel].objectNPC;
			m_listWorker[nSel] = null;
			m_listWorker[nSel] = stWorker;
		}

		_CreateWorker(nSel);
		// A newly hired server with an empty queue takes a share of the other servers' orders.
		_DispersionOrder(stWorker.eType);

		// Web send
		PFWebSendNPC.Employment(stWorker.eType, stWorker.eGrade, stWorker.eColor, stWorker.eGender, stWorker.nMastery, stWorker.eSkillType);
	}

	/// <summary>
	/// Shortens the 7200-second hiring cooldown, either with an inventory item worth nData1 seconds
	/// or by paying cash for the full 7200.
	/// </summary>
	public void SetReduceTime(int nItemID, int nCash)
	{
		S_ItemUseXml xmlItem;
		int nTime		= 7200; // 2Hour
		int nReduce	= 0;

		// The item path wins when both an item id and cash are given; with neither, the reduction
		// is zero.
		if (0 != nItemID && PFXmlMgr.Inst.m_xmlItemUse.GetData(nItemID, out xmlItem))
		{
			PFMgr.Inst.m_Interior.DeleteInven(nItemID);
			nReduce		= xmlItem.nData1;
		}
		else if (0 != nCash)
		{
			nReduce		= 7200;
			// Tutorial play charges no cash.
			PFMgr.Inst.m_User.UpdateCash(PFMgr.Inst.m_Tutorial.play ? 0 : -nCash, null, null, null);
		}

		// Seconds left on the cooldown; example: hired 1800 seconds ago leaves 5400.
		int nTimeReduce = nTime - (int)(PFTimeManager.Inst.dateTimeNow.Subtract(m_dateTimeEmployment).TotalSeconds);
		// The reduction is capped at the time left; with 5400 left and an item worth 3600, the
		// hire time moves 3600 seconds earlier, leaving 1800.
		int nDeleteTime = (nTimeReduce < nReduce) ? nTimeReduce : nReduce;

		m_dateTimeEmployment = m_dateTimeEmployment.AddSeconds(-(double)nDeleteTime);

		// web send
		PFWebSendNPC.EmploymentReduceTime(m_dateTimeEmployment, nItemID, PFMgr.Inst.m_Interior.FindInvenItemAmount(nItemID), PFMgr.Inst.m_User.cash, PFMgr.Inst.m_Tutorial.play ? 0 : nCash);
	}

	/// <summary>
	/// Restarts the hiring cooldown from now and reports the new time to the server.
	/// </summary>
	public void SetEmploymentRefreshTime()
	{
		m_dateTimeEmployment = PFTimeManager.Inst.dateTimeNow;
		PFWebSendNPC.EmploymentUpdateTime(m_dateTimeEmployment);
	}

	public bool IsEnableEmployment()
	{
		// Hiring is enabled once 7200 seconds have passed, including exactly 7200.
		int nStoTime = 7200 - (int)(PFTimeManager.Inst.dateTimeNow.Subtract(m_dateTimeEmployment).TotalSeconds);
		return (0 < nStoTime) ? false : true;
	}

	/// <summary>
	/// Picks the present server with the fewest queued orders; ties go to the lowest type, and
	/// Serving1 is returned when no server exists.
	/// </summary>
	public E_NPC GetOrderServing()
	{
		int nType = (int)E_NPC.Serving1;
		int nCount = int.MaxValue;

		for (int i = (int)E_NPC.Serving1; i <= (int)E_NPC.Serving3; ++i)
		{
			if (null == m_objectServing[i - (int)E_NPC.Serving1])
			{
				continue;
			}
			
			if (nCount > m_listOrder[i].Count)
			{
				nCount	= m_listOrder[i].Count;
				nType	= i;
			}
		}

		return (E_NPC)nType;
	}

	public void AddOrder(E_NPC eType, S_WorkerOrder stData)
	{
		List<S_WorkerOrder> listData = m_listOrder[(int)eType];
		listData.Add(stData);
	}

	/// <summary>
	/// With fewer than two orders the index is ignored and the order is appended; otherwise it is
	/// inserted at nIndex, and List.Insert throws if nIndex is past the end.
	/// </summary>
	public void AddOrder(E_NPC eType, S_WorkerOrder stData, int nIndex)
	{
		List<S_WorkerOrder> listData = m_listOrder[(int)eType];
		if (2 > listData.Count)
		{
			listData.Add(stData);
		}
		else
		{
			listData.Insert(nIndex, stData);
			if (0 == nIndex)
			{
				// A new head order resets the worker to Free so it takes up the new head.
				_ResetState(eType);
			}
		}
	}

	public void DeleteOrder(E_NPC eType, int nSel)
	{
		List<S_WorkerOrder> listData = m_listOrder[(int)eType];
		// A selection at or past the end is ignored.
		if (listData.Count > nSel)
		{
			listData.RemoveAt(nSel);
			// Removing the head resets the worker to Free so it moves to the next order.
			if (0 == nSel)
			{
				_ResetState(eType);
			}
		}
	}

	/// <summary>
	/// Removes the first serving order in the given state; unlike the other removals it does not
	/// reset the worker's state.
	/// </summary>
	public void DeleteOrder(int nState)
	{
		for (int i = (int)E_NPC.Serving1; i <= (int)E_NPC.Serving3; ++i)
		{
			foreach(S_WorkerOrder stData in m_listOrder[i])
			{
				if (stData.nState == nState)
				{
					m_listOrder[i].Remove(stData);
					// Returning right after Remove keeps the foreach from advancing over a changed
					// list, which would throw.
					return;
				}
			}
		}
	}

	public void DeleteOrderGuestIndex(E_NPC eType, int nIndex)
	{
		// Guest indices start at 1 and E_NPC.Total has no queue, so both are ignored.
		if (0 >= nIndex || E_NPC.Total == eType)
		{
			return;
		}

		List<S_WorkerOrder> listData = m_listOrder[(int)eType];
		for (int i = 0; i < listData.Count; ++i)
		{
			if (nIndex == listData[i].nGuestIndex)
			{
				listData.RemoveAt(i);
				if (0 == i)
				{
					_ResetState(eType);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Removes the first serving order whose state is 4 and whose table matches, and resets that
	/// server if it was the head.
	/// </summary>
	public void DeleteOrderTableIndex(int nIndex)
	{
		if (0 >= nIndex)
		{
			return;
		}

		for (int i = (int)E_NPC.Serving1; i <= (int)E_NPC.Serving3; ++i)
		{
			List<S_WorkerOrder> listData = m_listOrder[i];
			for (int j = 0; j < listData.Count; ++j)
			{
				if (listData[j].nState == 4 && nIndex == listData[j].nTableIndex)
				{
					listData.RemoveAt(j);
					if (0 == j)
					{
						_ResetState((E_NPC)i);
					}
					return;
				}
			}
		}
	}

	/// <summary>
	/// Linear search of the active guests; indices of 0 or less never match.
	/// </summary>
	public PFObjectNPCGuest FindGuest(int nIndex)
	{
		if (0 >= nIndex)
		{
			return null;
		}

		for (int i = 0; i < m_listGuest.Count; ++i)
		{
			PFObjectNPCGuest guest = m_listGuest[i];
			if (null != guest && guest.index == nIndex)
			{
				return guest;
			}
		}

		return null;
	}

	public void SetGuestOrderFood(int nIndex)
	{
		PFObjectNPCGuest guest = FindGuest(nIndex);
		if (null != guest)
		{
			guest.orderFood = true;
		}
	}

	public void SetHoldNPC(int nIndex)
	{
		PFObjectNPCGuest guest = FindGuest(nIndex);
		if (null != guest)
		{
			guest.hold = true;
		}
	}

	/// <summary>
	/// Sets subOtherState on the member GetGuestIndex returns with IsMain true; an unknown group
	/// gives -1, which FindGuest ignores.
	/// </summary>
	public void SetSubOtherState(int nGroupIndex)
	{
		if (0 >= nGroupIndex)
		{
			return;
		}

		// sub
		int nIndex = GetGuestIndex(nGroupIndex, true);
		PFObjectNPCGuest guest = FindGuest(nIndex);
		if (null != guest)
		{
			guest.subOtherState = true;
		}
	}

	/// <summary>
	/// Moves the group's sub member to the given table index.
	/// </summary>
	public void SetSubChairIndex(int nGroupIndex, int nTableIndex)
	{
		if (0 >= nGroupIndex)
		{
			return;
		}

		// sub
		int nIndex = GetGuestIndex(nGroupIndex, false);
		PFObjectNPCGuest guest = FindGuest(nIndex);
		if (null != guest)
		{
			guest.tableindex = nTableIndex;
		}
	}

	public void SetGuestTalk(int nIndex, int nPrice, bool IsSetMotion)
	{
		// 말하기 애니메이션 설정
		if (IsSetMotion)
		{
			PFObjectNPCGuest guest = FindGuest(nIndex);
			if (null != guest)
			{
				guest.selMotion = 5;	// talking
				guest.skillPrice = nPrice;
			}
		}
		else
		{
			// Ending the talk clears the motion with -1 and releases the hold set by SetHoldNPC.
			PFObjectNPCGuest guest = FindGuest(nIndex);
			if (null != guest)
			{
				guest.selMotion = -1;
				guest.hold = false;
			}
		}
	}

	/// <summary>
	/// Starts eating only for a guest waiting for food, and then sets the group's sub member to Eat
	/// as well; returns false otherwise.
	/// </summary>
	public bool EnableEat(int nIndex, int nPrice)
	{
		PFObjectNPCGuest guest = FindGuest(nIndex);
		if (null != guest)
		{
			if (guest.state == PFObjectNPCGuest.E_STATE.WaitFood)
			{
				guest.state	= PFObjectNPCGuest.E_STATE.Eat;
				guest.price	= nPrice;

				if (0 != guest.groupId)
				{
					SetGroupState(guest.groupId, false, (int)PFObjectNPCGuest.E_STATE.Eat);
				}
				
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the main or sub guest index of a group, or -1 when the group is unknown or already
	/// removed.
	/// </summary>
	public int GetGuestIndex(int nKey, bool IsMain)
	{
		S_NPC_GROUP val;
		if (m_hashGroup.TryGetValue(nKey, out val))
		{
			return (IsMain) ? val.nMainIndex : val.nSubIndex;
		}
		return -1;
	}

	/// <summary>
	/// Pays the shop for a served guest; a food id of 0 or an unknown guest pays nothing.
	/// </summary>
	public void SetGuestPay(int nFoodID, int nPrice, int nCount, int nIndex)
	{
		if (0 == nFoodID)
		{
			return;
		}

		PFObjectNPCGuest guest = FindGuest(nIndex);
		if (null != guest)
		{
			// Example: a price of 300 for 2 items credits 600, which goes to the user, the server
			// report and the money quest.
			int nMoney = (nPrice*nCount);

			PFMgr.Inst.m_User.UpdateMoney(nMoney, guest.objSprite, null, PFData.Inst.cameraInterior);

			// web send : 음식판매에 의한 돈
			PFWebSendChar.FoodSaleMoney(PFMgr.Inst.m_User.money, nMoney);

			// Publisher Quest - 돈 획득
			PFMgr.Inst.m_Quest.Update(E_Log.GetMoney, 0, nMoney);
		}
	}

	public void SetGroupState(int nGroupIndex, bool IsMain, int nState)
	{
		if (0 >= nGroupIndex)
		{
			return;
		}

		int nIndex = GetGuestIndex(nGroupIndex, IsMain);
		PFObjectNPCGuest guest = FindGuest(nIndex);
		if (null != guest)
		{
			guest.state = (PFObjectNPCGuest.E_STATE)nState;
		}
	}

	/// <summary>
	/// Marks the guest as cancelled and returning before setting its state, so the flags are in
	/// place when the state changes.
	/// </summary>
	public void SetGroupDoorOut(int nGroupIndex, int nState, bool IsMain)
	{
		if (0 >= nGroupIndex)
		{
			return;
		}

		int nIndex = GetGuestIndex(nGroupIndex, IsMain);
		PFObjectNPCGuest guest = FindGuest(nIndex);
		if (null != guest)
		{
			guest.orderCancel = true;
			guest.isreturn = true;
			guest.state	= (PFObjectNPCGuest.E_STATE)nState;
		}
	}

	/// <summary>
	/// IsMain is not used; the table index of whichever group member comes first in m_listGuest is
	/// returned.
	/// </summary>
	public int GetGroupTableIndex(int nGroupIndex, bool IsMain)
	{
		if (0 >= nGroupIndex)
		{
			return -1;
		}
		
		for (int i = 0; i < m_listGuest.Count; ++i)
		{
			PFObjectNPCGuest guest = m_listGuest[i];
			if (null != guest && guest.groupId == nGroupIndex)
			{
				return guest.tableindex;
			}
		}
		return -1;
	}

	/// <summary>
	/// Returns the live queue, so changes by the caller affect the order flow and bypass
	/// _ResetState.
	/// </summary>
	public List<S_WorkerOrder> GetOrderList(E_NPC eType)
	{
		int nType = (int)eType;
		if (0 > nType || m_listOrder.Length <= nType)
		{
			return null;
		}
		return m_listOrder[nType];
	}

	public S_Worker FindWorker(E_NPC eType)
	{
		int nSel = _FindSelWorker(eType);
		if (0 > nSel || m_listWorker.Count <= nSel)
		{
			return null;
		}
		return m_listWorker[nSel];
	}

	/// <summary>
	/// Returns the first spell state found, in worker-list order.
	/// </summary>
	public PFDlgSpellState FindWorkerSpell()
	{
		PFDlgSpellState val = null;
		foreach (S_Worker stWorker in m_listWorker)
		{
			if (null == stWorker.objectNPC)
			{
				continue;
			}

			val = stWorker.objectNPC.skill.GetSpell();
			if (null != val)
			{
				return val;
			}
		}
		return null;
	}

	/// <summary>
	/// Looks at the first active main guest in SeatGuide: 2 seats for a group, 1 for a single, 0 if
	/// none is waiting.
	/// </summary>
	public int GetWaitSeatGuestSize()
	{
		foreach (PFObjectNPCGuest guest in m_listGuest)
		{
			if (false == guest.gameObject.activeSelf)
			{
				continue;
			}

			if (false == guest.groupMain)
			{
				continue;
			}

			if (PFObjectNPCGuest.E_STATE.SeatGuide == guest.state)
			{
				return (0 != guest.groupId) ? 2 : 1;
			}
		}
		return 0;
	}

	/// <summary>
	/// Reactivates an inactive emoticon, or creates one under the Emoticon panel that is kept out
	/// of saved scenes.
	/// </summary>
	public PFObjectNPCEmoticon GetEmoticon()
	{
		foreach(PFObjectNPCEmoticon emoticon in m_listEmoticon)
		{
			if (null != emoticon && false == emoticon.gameObject.activeSelf)
			{
				emoticon.gameObject.SetActive(true);
				return emoticon;
			}
		}

		GameObject obj = new GameObject("emoticon");
		PFObjectNPCEmoticon newEmoticon = null;
		obj.hideFlags = HideFlags.DontSave;
		obj.transform.parent = EVDAZOMap.Inst.FindPanel(EVDAZOMap.E_PANEL.Emoticon).cachedTransform;
		obj.layer = LayerMask.NameToLayer("NPC");
		newEmoticon = obj.AddComponent<PFObjectNPCEmoticon>();
		obj.SetActive(true);
		m_listEmoticon.Add(newEmoticon);

		return newEmoticon;
	}

	/// <summary>
	/// Reuses an inactive chair mask by resetting its sprite, mask, depth, position, flip and
	/// offset, or creates one under the Furniture panel.
	/// </summary>
	public EVDAZOLayerMaskImage GetChairMask(string strAtlas, string strSpriteName, string strMaskName, int nDepth, Vector3 vPos, Vector2 ptOffset, int nDir)
	{
		foreach (EVDAZOLayerMaskImage image in m_listChairMask)
		{
			if (null != image && false == image.gameObject.activeSelf)
			{
				if (null != image.atlas)
				{
					// A reused mask only renames its current atlas, while a new mask looks up
					// atlases by sprite and mask name.
					image.atlas.name = strAtlas;
				}
				image.spriteName	= strSpriteName + "_1_000";
				image.spriteMaskName= strMaskName;
				// Depth is one above the given depth so the chair draws over the seated guest.
				image.depth			= nDepth + 1;
				image.cachedTransform.position	= vPos;
				// Direction 1 flips the mask; any other value leaves it unflipped.
				image.flip			= (nDir == 1) ? true : false;
				image.offset		= ptOffset;
				image.MakePixelPerfect();
				image.gameObject.SetActive(true);

				return image;
			}
		}

		EVDAZOLayerMaskImage maskImage = EVDAZOLayerMaskImage.Create("Mask", LayerMask.NameToLayer("NPC")
			, nDepth + 1, vPos, EVDAZOMap.Inst.FindPanel(EVDAZOMap.E_PANEL.Furniture).cachedTransform
			, EVDAZOTexturePool.Inst.FindAtlas(strSpriteName), EVDAZOTexturePool.Inst.FindAtlas(strMaskName)
			, strSpriteName + "_1_000", strMaskName
			, ptOffset, PFConfig.m_colorDefault, (nDir == 1) ? true : false, 0, EVDAZOLayerImage.E_SHADER.Mask);

		maskImage.MakePixelPerfect();
		maskImage.collision = false;
		m_listChairMask.Add(maskImage);

		return maskImage;
	}

	#region PRIVATE: Create

	/// <summary>
	/// Builds or reuses the scene object for a cook or serving worker at this index and reloads its
	/// skills; S_Worker entries are objects, so setting objectNPC through the list changes the
	/// stored entry.
	/// </summary>
	private void _CreateWorker(int nSel)
	{
		switch (m_listWorker[nSel].eType)
		{
		case E_NPC.PizzaChef:
		case E_NPC.PastaChef:
			{
				m_listWorker[nSel].objectNPC = _LoadCook(m_listWorker[nSel]);
				if (E_NPC.PizzaChef == m_listWorker[nSel].eType)
				{
					m_objectPizzaCook = m_listWorker[nSel].objectNPC as PFObjectNPCCook;
				}
				else
				{
					m_objectPastaCook = m_listWorker[nSel].objectNPC as PFObjectNPCCook;
				}
			}
			break;
		case E_NPC.Serving1:
		case E_NPC.Serving2:
		case E_NPC.Serving3:
			{
				// Example: Serving3 gives slot 2.
				int nSub = (int)m_listWorker[nSel].eType - (int)E_NPC.Serving1;
				m_listWorker[nSel].objectNPC = _LoadServing(m_listWorker[nSel], nSub);
				m_objectServing[nSub] = m_listWorker[nSel].objectNPC as PFObjectNPCServing;
			}
			break;
		}

		// 스킬 설정
		m_listWorker[nSel].objectNPC.type = m_listWorker[nSel].eType;
		// Skills are cleared before re-adding, so re-hiring into the same object does not stack
		// old skills.
		m_listWorker[nSel].objectNPC.skill.DeleteAll();
		for (int i = 0; i < m_listWorker[nSel].eSkillType.Length; ++i)
		{
			m_listWorker[nSel].objectNPC.skill.AddSkill(m_listWorker[nSel].eType, m_listWorker[nSel].eSkillType[i]);
		}
	}

	/// <summary>
	/// Returns the index of the first non-null worker of that type, or -1.
	/// </summary>
	private int _FindSelWorker(E_NPC eType)
	{
		if (m_listWorker == null)
		{
			Debug.Log("null == m_listWorker");
			return -1;
		}

		for (int i = 0; i < m_listWorker.Count; ++i)
		{
			if (null != m_listWorker[i] && m_listWorker[i].eType == eType)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Reuses the worker's existing object or instantiates the chef prefab under the Furniture
	/// panel, then applies appearance, index, depth and a skill manager.
	/// </summary>
	private PFObjectNPCCook _LoadCook(S_Worker stWorker)
	{
		GameObject	objRoot	= null;
		PFObjectNPCCook	objScript	= null;

		if (null == stWorker.objectNPC)
		{
			objRoot	= (GameObject)GameObject.Instantiate(Resources.Load("NPC/NPC_Chef"));
			objRoot.layer = LayerMask.NameToLayer("NPC");
			objRoot.transform.parent = EVDAZOMap.Inst.FindPanel(EVDAZOMap.E_PANEL.Furniture).cachedTransform;

			objScript = objRoot.AddComponent<PFObjectNPCCook>();
		}
		else
		{
			objRoot = stWorker.objectNPC.gameObject;
			objScript = objRoot.GetComponent<PFObjectNPCCook>();
		}

		objRoot.name = ((int)stWorker.eType == (int)E_NPC.PizzaChef) ? "NPC_Pizza" : "NPC_Pasta";
		
		// 외모 설정
		string[] strReplaceType = new string[objScript.objSprite.replace.Length];
		objScript.objSprite.ResetReplace();
		// Fills slots 0 to 11, so the sprite's replace array needs at least 12 entries.
		GetChefReplaceType(ref strReplaceType, stWorker.eGender, stWorker.eGrade);
		objScript.objSprite.replaceType = strReplaceType;

		objScript.index = (int)stWorker.eType;
		objScript.child = false;
		// The worker type doubles as sprite depth.
		objScript.objSprite.depth = (int)stWorker.eType;

		PFSkillMgr skillMgr = objScript.GetComponent<PFSkillMgr>();
		if (null == skillMgr)
		{
			// A skill manager is added only when missing, so a reused object keeps a single one.
			skillMgr = objScript.gameObject.AddComponent<PFSkillMgr>();
		}
		skillMgr.type = stWorker.eType;

		return objScript;
	}

	/// <summary>
	/// Like _LoadCook but for servers, with speed taken from grade and the skill type derived from
	/// the slot.
	/// </summary>
	private PFObjectNPCServing _LoadServing(S_Worker stWorker, int nSel)
	{
		GameObject	objRoot	= null;
		PFObjectNPCServing	objScript	= null;

		if (null == stWorker.objectNPC)
		{
			objRoot	= (GameObject)GameObject.Instantiate(Resources.Load("NPC/NPC_Server"));
			objRoot.layer = LayerMask.NameToLayer("NPC");
			objRoot.transform.parent = EVDAZOMap.Inst.FindPanel(EVDAZOMap.E_PANEL.Furniture).cachedTransform;
			objRoot.name = "NPC_Serving";

			objScript = objRoot.AddComponent<PFObjectNPCServing>();
		}
		else
		{
			objRoot = stWorker.objectNPC.gameObject;
			objScript = objRoot.GetComponent<PFObjectNPCServing>();
		}

		// 외모 설정
		string[] strReplaceType = new string[objScript.objSprite.replace.Length];
		objScript.objSprite.ResetReplace();
		// Fills slots 0 to 20, so the replace array needs at least 21 entries.
		GetServeReplaceType(ref strReplaceType, stWorker.eGender);
		objScript.objSprite.replaceType = strReplaceType;

		objScript.objSprite.depth = (int)stWorker.eType;
		objScript.index = (int)E_NPC.Serving1 + nSel;
		objScript.child = false;
		objScript.speed = PFConfig.CalculationNPCSpeed(stWorker.eGrade);

		PFSkillMgr skillMgr = objScript.GetComponent<PFSkillMgr>();
		if (null == skillMgr)
		{
			skillMgr = objScript.gameObject.AddComponent<PFSkillMgr>();
		}
		skillMgr.type = (E_NPC)objScript.index;

		return objScript;
	}

	private PFObjectNPCAdmin _LoadAdmin()
	{
		// A new admin is instantiated on each call and placed on the second-floor layer and panel.
		GameObject	objRoot	= (GameObject)GameObject.Instantiate(Resources.Load("NPC/NPC_Admin"));
		PFObjectNPCAdmin	objScript	= objRoot.AddComponent<PFObjectNPCAdmin>();

		objRoot.name	= "NPC_Admin";
		objRoot.layer	= LayerMask.NameToLayer("NPC2st"); // 2 층에 존재
		objRoot.transform.parent = EVDAZOMap.Inst.FindPanel(EVDAZOMap.E_PANEL.Object2st).cachedTransform;
		objScript.index	= (int)E_NPC.Admin;
		objScript.type	= E_NPC.Admin;
		objScript.child	= false;
		objScript.objSprite.depth = 0;		

		return objScript;
	}

	/// <summary>
	/// Builds one guest, or a main and sub pair when m_IsCreateGroup is set, and returns them in
	/// that order.
	/// </summary>
	private List<PFObjectNPCGuest> _CreateGuest()
	{
		List<PFObjectNPCGuest> listGuest = new List<PFObjectNPCGuest>();
		
		E_NPC_AGE eAge;
		if (0 < m_listVisitGuest.Count)
		{
			// Ages are drawn from the visit queue without replacement, so visits match the per-age
			// counts until it drains.
			int nSel		= UnityEngine.Random.Range(0, m_listVisitGuest.Count);
			eAge			= m_listVisitGuest[nSel];
			m_listVisitGuest.RemoveAt(nSel);
		}
		else
		{
			// With an empty queue any age from Baby up to, but not including, Total is picked
			// evenly.
			eAge			= (E_NPC_AGE)UnityEngine.Random.Range((int)E_NPC_AGE.Baby, (int)E_NPC_AGE.Total);
		}

		E_NPC_COLOR		eColor;
		E_NPC_GENDER	eGender;
		if (false == m_IsCreateGroup)
		{
			// GuestColor, Gender
			PFConfig.GetNPCVisitGuestName(eAge, out eColor, out eGender);

			PFObjectNPCGuest guest	= _LoadGuest(eAge, eColor, eGender);
			// _LoadGuest has just pre-incremented m_nGuestIndex, so the number in the name equals
			// this guest's index.
			guest.name		= "Guest_" + m_nGuestIndex.ToString();
			guest.type		= E_NPC.Guest;
			guest.groupId	= 0;
			guest.groupMain	= true;
			guest.people	= _GetAge2People(eAge);
			guest.child		= false;
			guest.objSprite.index= m_nGuestIndex;
			listGuest.Add(guest);
		}
		else
		{
			S_NPC_GROUP group = new S_NPC_GROUP();
			PFObjectNPCGuest guestMain = null;
			m_nGuestGroupIndex++;

			for (int i = 0; i < 2; ++i)
			{
				if (0 == i)
				{
					// 각각의 GuestColor, Gender
					PFConfig.GetNPCVisitGuestName(eAge, out eColor, out eGender);
				}
				else
				{
					// 그룹이면 두번째는 나이를 새로 뽑음
					PFConfig.GetNPCVisitGuestName(m_vcVisitTotal.value, m_vcVisitCounts, out eAge, out eColor, out eGender);
				}

				PFObjectNPCGuest guest	= _LoadGuest(eAge, eColor, eGender);
				guest.name		= "Guest_Group" + ((0 == i) ? "_Main_" : "_Sub_") + m_nGuestIndex.ToString();

				if (0 == i)
				{
					// Stored indices match the index FindGuest searches for, because _LoadGuest
					// has just assigned it.
					group.nMainIndex = m_nGuestIndex;
					guest.groupMain = true;
					guestMain = guest;
				}
				else
				{
					group.nSubIndex = m_nGuestIndex;
					guest.groupMain = false;
					guest.objectMain= guestMain;
				}

				guest.type		= E_NPC.GroupGuest;
				guest.groupId	= m_nGuestGroupIndex;
				guest.people	= _GetAge2People(eAge);
				guest.child		= true;
				guest.objSprite.index= m_nGuestIndex;

				listGuest.Add(guest);
			}
			// Group ids only increase, so Add never meets a key that is still present.
			m_hashGroup.Add(m_nGuestGroupIndex, group);
		}

		return listGuest;
	}
	
	/// <summary>
	/// Takes the oldest pooled guest or instantiates one under the Road panel, then applies age,
	/// gender and color sprites and adds it to the active list.
	/// </summary>
	private PFObjectNPCGuest _LoadGuest(E_NPC_AGE eAge, E_NPC_COLOR eColor, E_NPC_GENDER eGender)
	{
		GameObject	objRoot	= null;
		PFObjectNPCGuest	objScript	= null;

		if (0 < m_listGuestFree.Count)
		{
			// Free 리스트를 포인팅
			objScript	= m_listGuestFree[0];

			objRoot	= objScript.gameObject;

			// List 삭제
			m_listGuestFree.RemoveAt(0);
		}

		if (null == objRoot)
		{
			objRoot	= (GameObject)GameObject.Instantiate(Resources.Load("NPC/NPC_Guest"));
			objRoot.name	= "NPC_Guest";
			objRoot.layer	= LayerMask.NameToLayer("NPC");
			objRoot.transform.parent = EVDAZOMap.Inst.FindPanel(EVDAZOMap.E_PANEL.Road).cachedTransform;

			objScript = objRoot.AddComponent<PFObjectNPCGuest>();
		}
		else
		{
			objScript = objRoot.GetComponent<PFObjectNPCGuest>();
		}

		// The current replace names are copied before ResetReplace, because GetGuestReplaceType
		// rewrites them by substituting inside each existing name.
		string[] strReplaceType = new string[objScript.objSprite.replace.Length];
		for (int i = 0; i < strReplaceType.Length; ++i)
		{
			strReplaceType[i] = objScript.objSprite.replace[i];
		}
		objScript.objSprite.ResetReplace();

		GetGuestReplaceType(ref strReplaceType, eGender, eAge, eColor);
		objScript.objSprite.replaceType = strReplaceType;
		objScript.objSprite.depth = (int)E_FLOOR_ANCHOR.Floor3;
		// Pre-increment means the first guest gets index 1.
		objScript.index	= ++m_nGuestIndex;

		m_listGuest.Add(objScript);
		objRoot.SetActive(true);

		return objScript;
	}
	#endregion

	/// <summary>
	/// Returns true when the spawn interval has elapsed and guests are not paused, rolling the
	/// group chance for that spawn.
	/// </summary>
	private bool _IsCreateGuest()
	{
		if (m_IsPauseGuest)
		{
			return false;
		}

		if (m_fVisitTime <= m_fTime)
		{
			m_IsCreateGroup = PFConfig.IsCreateGroupNPC();

			// The timer resets to zero, so any overshoot past the interval is dropped.
			m_fTime = 0f;
			return true;
		}
		return false;
	}


	#region SubFunc2
	private E_People _GetAge2People(E_NPC_AGE eAge)
	{
		switch (eAge)
		{
		case E_NPC_AGE.Baby: return E_People.Baby;
		case E_NPC_AGE.Young: return E_People.Young;
		case E_NPC_AGE.Adult: return E_People.Adult;
		case E_NPC_AGE.Old: return E_People.Old;
		default: return E_People.Total;
		}
	}

	/// <summary>
	/// Setting a worker Free lets it pick up its queue's new head; other types are ignored.
	/// </summary>
	private void _ResetState(E_NPC eType)
	{
		switch (eType)
		{
		case E_NPC.PizzaChef:
			if (null != m_objectPizzaCook)
			{
				m_objectPizzaCook.state = PFObjectNPCCook.E_STATE.Free;
			}
			break;
		case E_NPC.PastaChef:
			if (null != m_objectPastaCook)
			{
				m_objectPastaCook.state = PFObjectNPCCook.E_STATE.Free;
			}
			break;
		case E_NPC.Serving1:
			if (null != m_objectServing[0])
			{
				m_objectServing[0].state = PFObjectNPCServing.E_STATE.Free;
			}
			break;
		case E_NPC.Serving2:
			if (null != m_objectServing[1])
			{
				m_objectServing[1].state = PFObjectNPCServing.E_STATE.Free;
			}
			break;
		case E_NPC.Serving3:
			if (null != m_objectServing[2])
			{
				m_objectServing[2].state = PFObjectNPCServing.E_STATE.Free;
			}
			break;
		}
	}

	/// <summary>
	/// Gives a server with an empty queue a share of the other servers' orders by moving tail
	/// orders down to the average.
	/// </summary>
	private void _DispersionOrder(E_NPC eNPC)
	{
		int nSrc = (int)eNPC;
		// Runs only for serving types whose own queue is empty.
		if ((int)E_NPC.Serving1 <= nSrc && (int)E_NPC.Serving3 >= nSrc && 0 == m_listOrder[nSrc].Count)
		{
			int nSumNPC = 0;
			int nCount = 0;
			for (int i = (int)E_NPC.Serving1; i <= (int)E_NPC.Serving3; ++i)
			{
				if (null == m_objectServing[i-(int)E_NPC.Serving1])
				{
					continue;
				}
				if (i != nSrc)
				{
					nSumNPC += m_listOrder[i].Count;
				}
				nCount++;
			}

			if (0 < nCount)
			{
				// 평균값
				int nAvg = nSumNPC/nCount;
				for (int i = (int)E_NPC.Serving1; i <= (int)E_NPC.Serving3; ++i)
				{
					if (i == nSrc && null == m_objectServing[i-(int)E_NPC.Serving1])
					{
						continue;
					}

					int nGap = m_listOrder[i].Count - nAvg;
					// A gap of exactly 1 is left alone.
					if (1 < nGap)
					{
						for (int j = 0; j < nGap; ++j)
						{
							int nDstSel = m_listOrder[i].Count - 1;
							// Orders are taken from the tail, so they arrive in reverse order.
							m_listOrder[nSrc].Add(m_listOrder[i][nDstSel]);
							m_listOrder[i].RemoveAt(nDstSel);
						}
					}
				}
			}
		}
	}
	#endregion



	#region ReplaceTexture



	/// <summary>
	/// ChefAtInThema_33 (Chef01, Chef02, ...)
	/// </summary>
	public void GetChefReplaceType(ref string[] strReplaceType, E_NPC_GENDER eGender, E_NPC_GRADE eGrade)
	{
		// Odd gender values use the UpperL01 and UpperR01 variants and recolor by grade; even
		// values switch the Chef01 prefix to Chef02.
		int nIsWoman = (int)eGender % 2;

		// GenderSalse
		strReplaceType[0] = "Chef01-B-Body01";
		strReplaceType[1] = "Chef01-F-Body01";

		if (1 == nIsWoman)
		{
			// 치마 입은것 (m02, w02, w03)
			strReplaceType[2] = "Chef01-B-UpperL01";
			strReplaceType[3] = "Chef01-F-UpperL01";
			strReplaceType[4] = "Chef01-B-UpperR01";
			strReplaceType[5] = "Chef01-F-UpperR01";
		}
		else
		{
			// 바지 입은것 (m01, m03)
			strReplaceType[2] = "Chef01-B-UpperL";
			strReplaceType[3] = "Chef01-F-UpperL";
			strReplaceType[4] = "Chef01-B-UpperR";
			strReplaceType[5] = "Chef01-F-UpperR";
		}

		for (int i = 0; i < 6; ++i)
		{
			if (0 == nIsWoman)
			{
				strReplaceType[i] = strReplaceType[i].Replace("Chef01", "Chef02");
			}
			else
			{
				// 머리 색깔
				strReplaceType[i] = strReplaceType[i].Remove(strReplaceType[i].Length - 1);
				// Example: grade value 1 turns "Chef01-B-UpperL01" into "Chef01-B-UpperL02" by
				// dropping the last digit and appending grade plus 1.
				strReplaceType[i] = strReplaceType[i].Insert(strReplaceType[i].Length, ((int)eGrade + 1).ToString());
			}
		}

		// GenderDiff
		switch (eGender)
		{
		case E_NPC_GENDER.Man:
			strReplaceType[6] = "Chef01-B-Hat";
			strReplaceType[7] = "Chef01-F-Hat";
			strReplaceType[8] = "Chef01-B-Head";
			strReplaceType[9] = "Chef01-F-Head";
			// 표정
			strReplaceType[10] = "Chef01-F-Face1";		// 기본
			strReplaceType[11] = "Chef01-F-Face3";		// 좀 밝은 표정
			break;
		case E_NPC_GENDER.Woman:
			strReplaceType[6] = "Chef01-B-Hat";
			strReplaceType[7] = "Chef01-F-Hat";
			strReplaceType[8] = "Chef01-B-Head";
			strReplaceType[9] = "Chef01-F-Head";
			// 표정
			strReplaceType[10] = "Chef01-F-Face1";		// 기본
			strReplaceType[11] = "Chef01-F-Face3";		// 좀 밝은 표정
			break;
		case E_NPC_GENDER.Total:
			strReplaceType[6] = "Chef02-B-Hat";
			strReplaceType[7] = "Chef02-F-Hat";
			strReplaceType[8] = "Chef02-B-Head";
			strReplaceType[9] = "Chef02-F-Head";
			// 표정
			strReplaceType[10] = "Chef02-F-Face1";		// 기본
			strReplaceType[11] = "Chef02-F-Face3";		// 좀 밝은 표정
			break;
		case E_NPC_GENDER.Cook4:
			strReplaceType[6] = "Chef02-B-Hat";
			strReplaceType[7] = "Chef02-F-Hat";
			strReplaceType[8] = "Chef02-B-Head";
			strReplaceType[9] = "Chef02-F-Head";
			// 표정
			strReplaceType[10] = "Chef02-F-Face1";		// 기본
			strReplaceType[11] = "Chef02-F-Face3";		// 좀 밝은 표정
			break;
		case E_NPC_GENDER.Cook5:
			strReplaceType[6] = "Chef03-B-Hat";
			strReplaceType[7] = "Chef03-F-Hat";
			strReplaceType[8] = "Chef03-B-Head";
			strReplaceType[9] = "Chef03-F-Head";
			// 표정
			strReplaceType[10] = "Chef03-F-Face1";		// 기본
			strReplaceType[11] = "Chef03-F-Face3";		// 좀 밝은 표정
			break;
		case E_NPC_GENDER.Cook6:
			strReplaceType[6] = "Chef03-B-Hat";
			strReplaceType[7] = "Chef03-F-Hat";
			strReplaceType[8] = "Chef03-B-Head";
			strReplaceType[9] = "Chef03-F-Head";
			// 표정
			strReplaceType[10] = "Chef03-F-Face1";		// 기본
			strReplaceType[11] = "Chef03-F-Face3";		// 좀 밝은 표정
			break;
		}
	}

	/// <summary>
	/// ServerAtInThema_33 (Server01, Server02, ...)
	/// </summary>
	public void GetServeReplaceType(ref string[] strReplaceType, E_NPC_GENDER eGender)
	{
		strReplaceType[0]	= "Server01-B-Head";
		strReplaceType[1]	= "Server01-F-Head";
		strReplaceType[2]	= "Server01-F-Face1";
		strReplaceType[3]	= "Server01-F-Face3";
		strReplaceType[4]	= "Server01-F-FaceTalk01";
		strReplaceType[5]	= "Server01-F-FaceTalk02";
		strReplaceType[6]	= "Server01-F-FaceTalk03";
		strReplaceType[7]	= "Server01-B-Pelvis";
		strReplaceType[8]	= "Server01-F-Pelvis";
		strReplaceType[9]	= "Server01-B-PantsR";
		strReplaceType[10]	= "Server01-F-PantsR";
		strReplaceType[11]	= "Server01-B-PantsL";
		strReplaceType[12]	= "Server01-F-PantsL";
		strReplaceType[13]	= "Server01-B-LegR";
		strReplaceType[14]	= "Server01-F-LegR";
		strReplaceType[15]	= "Server01-B-LegL";
		strReplaceType[16]	= "Server01-F-LegL";
		strReplaceType[17]	= "Server01-B-FootR";
		strReplaceType[18]	= "Server01-F-FootR";
		strReplaceType[19]	= "Server01-B-FootL";
		strReplaceType[20]	= "Server01-F-FootL";

		// Every "01" is replaced for Woman, so "Server01-B-Head" becomes "Server02-B-Head".
		if (eGender == E_NPC_GENDER.Woman)
		{
			for (int i = 0; i < strReplaceType.Length; ++i)
			{
				strReplaceType[i] = strReplaceType[i].Replace("01", "02");
			}
		}
	}

	/// <summary>
	/// GuestAtInThema_33 (BKChild01, BKKid02, BKAdult03, ...)
	/// </summary>
	public void GetGuestReplaceType(ref string[] strReplaceType, E_NPC_GENDER eGender, E_NPC_AGE eAge, E_NPC_COLOR eColor)
	{
		// Each name must contain "BMChild"; it is replaced by a color letter, gender letter and
		// age word picked by enum value minus 1.
		string[] strColor = new string[3]{"B", "Y", "W"};
		string[] strGender = new string[2]{"M", "W"};
		string[] strAge = new string[4]{"Child", "Kid", "Adult", "Senior"};

		for (int i = 0; i < strReplaceType.Length; ++i)
		{
			string strHum = strAge[_GetGuestReplaceTypeAge(eGender, eAge, eColor, i)];

			// BKChild01 --> 02 Change!
			strReplaceType[i] = strReplaceType[i].Replace("BMChild", strColor[(int)eColor - 1] + strGender[(int)eGender - 1] + strHum);
		}
	}

	/// <summary>
	/// Returns the age word index for one sprite slot, normally the age value minus 1.
	/// </summary>
	private int _GetGuestReplaceTypeAge(E_NPC_GENDER eGender, E_NPC_AGE eAge, E_NPC_COLOR eColor, int nSel)
	{
		// 여자면서 치마를 입은 손님인지 확인
		if (eGender == E_NPC_GENDER.Woman && 18 <= nSel && 25 >= nSel)
		{
			switch (eColor)
			{
			case E_NPC_COLOR.Black:
				if (eAge == E_NPC_AGE.Adult || eAge == E_NPC_AGE.Old)
				{
					// Example: a Woman guest of this color and Adult age uses index 1, "Kid", for
					// those slots.
					return 1;
				}
				break;
			case E_NPC_COLOR.Yellow:
				if (eAge == E_NPC_AGE.Young || eAge == E_NPC_AGE.Old)
				{
					return 0; // 치마를 입고 있어도 BYKid01등의 이미지가 없기 때문이다.
				}
				break;
			case E_NPC_COLOR.White:
				if (eAge == E_NPC_AGE.Adult || eAge == E_NPC_AGE.Old)
				{
					return 1;
				}
				break;
			}
		}
		return (int)eAge - 1;
	}

	#endregion
}
