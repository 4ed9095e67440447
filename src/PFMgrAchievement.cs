using UnityEngine;
using System;
using System.Collections.Generic;

public class PFMgrAchievement {
	/// <summary>
	/// Set true only at the end of LoadComplete and false again by Destroy; Init does not touch it.
	/// </summary>
	private bool						m_IsLoaded = false;

	public bool loaded { get { return m_IsLoaded; } }

	#region 업적 리스트
	/// <summary>
	/// Achievement state by ID. Add can create entries before LoadComplete runs, and LoadComplete
	/// then reuses them, so progress and reward flags sent by the server survive the load.
	/// </summary>
	private Dictionary<int, S_Achievement>	m_hashList = new Dictionary<int, S_Achievement>();
	#endregion

	#region 로그 리스트

	/// <summary>
	/// Maps each log event to the achievement IDs that listen for it. Update reads only the list
	/// for the incoming event, and it scans the E_Log.None list for achievements whose nCompleteIDs
	/// name other achievements.
	/// </summary>
	private Dictionary<E_Log, List<int>>	m_hashLog = new Dictionary<E_Log, List<int>>();
	#endregion

	#region 다이렉트 체크 리스트
	/// <summary>
	/// Scratch list of achievements that reached their goal during one Update call. It is sorted
	/// before BinarySearch and cleared before Update returns.
	/// </summary>
	private List<int>						m_listCheck = new List<int>();
	#endregion

	// 완료한 업적
	private List<int> m_listComplete = new List<int>();
	/// <summary>
	/// Counts distinct IDs, because AddComplete skips any ID that is already in the list.
	/// </summary>
	public int completeCount { get { return m_listComplete.Count; } }

	// 퀘스트로 등록되어 있는 업적
	private List<int> m_listQuest = new List<int>();

	/// <summary>
	/// 로드 완료
	/// </summary>
	public void LoadComplete() {
		// Runs once per ID in the achievement XML table. An entry already made by Add keeps its
		// progress and reward flag, while a new entry starts at zero with no reward.
		foreach (int nID in PFXmlMgr.Inst.m_xmlAchievement.listID) {
			S_Achievement stData = null;
			if (false == m_hashList.TryGetValue(nID, out stData)) {
				stData = new S_Achievement();
				stData.nID = nID;
				stData.vcTarget.value = 0;
				stData.IsReward = false;
				m_hashList.Add(nID, stData);
			}
			
			// XML and reward data are fetched again for every entry, including reused ones, so
			// stXml is filled before the accumulate and completion checks below read it.
			PFXmlMgr.Inst.m_xmlAchievement.GetData(nID, out stData.stXml);
			PFXmlMgr.Inst.m_xmlReward.GetData(stData.stXml.nRewardID, out stData.stRewardXml);

			// For accumulative achievements this replaces the progress with the current user stat,
			// capped at nComplete. Other achievements keep their stored value.
			_UpdateAccumulate(stData);		// 업적 누적치로 달성 여부 확인( 유저레벨업, 좋아요 등 )...

			List<int> listAchiev = null;
			if (false == m_hashLog.TryGetValue(stData.stXml.eEvent, out listAchiev)) {
				listAchiev = new List<int>();
				m_hashLog.Add(stData.stXml.eEvent, listAchiev);
			}

			// Event lists are appended to, not rebuilt, so Init has to clear them before a fresh
			// load or IDs would be listed twice.
			listAchiev.Add(nID);

			// Achievements already met at load time go into the sorted complete list.
			if (true == stData.IsComplete(false)) {		// 달성한 업적
				AddComplete(nID);
			}
		}

		m_IsLoaded = true;
	}

	/// <summary>
	/// The finalizer only drops references to the collections.
	/// </summary>
	~PFMgrAchievement() {
		m_hashList = null;
		m_hashLog = null;
		m_listComplete = null;
		m_listQuest = null;
	}

	public void Destroy() {
		m_IsLoaded = false;
	}

	/// <summary>
	/// Empties every collection. Add calls made after this and before Load keep their values,
	/// because LoadComplete reuses existing entries.
	/// </summary>
	public void Init() {
		m_hashList.Clear();
		m_hashLog.Clear();
		m_listCheck.Clear();
		m_listComplete.Clear();
		m_listQuest.Clear();
	}

	public void Load() {
		LoadComplete();
	}

	public void Save() {


	}

	/// <summary>
	/// Applies one server row: nTarget becomes the progress, and nReward 1 marks the reward as
	/// taken. A taken reward also registers the achievement's quest and forces the progress to the
	/// goal.
	/// </summary>
	public void Add(int nID, int nTarget, int nReward) {
		S_Achievement stData = null;
		if (false == m_hashList.TryGetValue(nID, out stData)) {
			stData = new S_Achievement();
			stData.nID = nID;
			m_hashList.Add(nID, stData);
		}

		stData.vcTarget.value = nTarget;
		stData.IsReward = (nReward == 1) ? true : false;

		if (nReward == 1) {		// 유저가 받아 간 보상 => 퀘스트에 반영.
			S_AchievementXml stXml;
			if (PFXmlMgr.Inst.m_xmlAchievement.GetData(nID, out stXml)) {
				// Quest ID 0 means no quest. A negative BinarySearch result means the ID is
				// absent, and adding then re-sorting keeps m_listQuest ascending and free of
				// duplicates.
				if (0 != stXml.nQuestID && 0 > m_listQuest.BinarySearch(stXml.nQuestID)) {
					m_listQuest.Add(stXml.nQuestID);
					m_listQuest.Sort();
				}
			}
			// Example: nComplete 10, server progress 7 and nReward 1 give a stored progress of 10.
			stData.vcTarget.value = stXml.nComplete;
		}
	}

	public void AddComplete(int nID) {
		// The list stays ascending because every insert is followed by Sort, which is what the
		// BinarySearch calls here and in IsComplete depend on.
		if (0 > m_listComplete.BinarySearch(nID)) {
			m_listComplete.Add(nID);
			m_listComplete.Sort();
		}
	}

	// 업적에 따른 버프가 현재 유효한지 확인
	public bool IsComplete(int nID) {
		if (0 <= m_listComplete.BinarySearch(nID)) {
			return true;
		}

		return false;
	}

	public S_Achievement Find(int nID) {
		// ID 0 is treated as no achievement and returns null without a lookup.
		if (nID == 0) {
			return null;
		}

		S_Achievement stData = null;

		if (m_hashList.TryGetValue(nID, out stData)) {
			return stData;
		}

		return null;
	}

	// 업적별 완수에 따라 새로 열린 임무 확인 함수
	public bool IsEnableAchieve2Quest(int nQuestID) {
		// True only for quest IDs registered by Add with a taken reward or by
		// SetCompleteAddQuestList.
		int nIndex = m_listQuest.BinarySearch(nQuestID);

		if (0 <= nIndex) {
			return true;
		}

		return false;
	}

	public void SetCompleteAddQuestList(int nAchieveID) {
		S_AchievementXml stXml;
			
		// Does nothing when the achievement is not in the XML table or has no quest; otherwise it
		// does the same sorted, unique insert as Add.
		if (PFXmlMgr.Inst.m_xmlAchievement.GetData(nAchieveID, out stXml)) {
			if( stXml.nQuestID == 0 )
				return;

			if (0 > m_listQuest.BinarySearch(stXml.nQuestID)) {
				m_listQuest.Add(stXml.nQuestID);
				m_listQuest.Sort();
			}
		}

	}


	/// <summary>
	/// Advances every achievement listening to eEvent whose XML nTarget equals nTarget by nValue.
	/// Each change is reported to the server, and achievements that reach their goal in this call
	/// are handed to the reward manager.
	/// </summary>
	public void Update(E_Log eEvent, int nTarget, int nValue) {
		List<int> listAchiev = null;
		if (false == m_hashLog.TryGetValue(eEvent, out listAchiev)) {
			return;
		}

		foreach (int nAchiev in listAchiev) {
			S_Achievement stData = m_hashList[nAchiev];

			if (null == stData) {
				continue;
			}

			// Only achievements with no reward taken, a matching target and unmet progress move.
			// Example: nComplete 5, progress 4 and nValue 3 give 7, which is capped to 5 and then
			// queued.
			if (false == stData.IsReward && nTarget == stData.stXml.nTarget && stData.vcTarget.value < stData.stXml.nComplete) {
				// Accumulative achievements take the absolute user stat instead of adding nValue.
				if (false == _UpdateAccumulate(stData)) {
					stData.vcTarget.value += nValue;
					stData.vcTarget.value = Mathf.Min(stData.vcTarget.value, stData.stXml.nComplete);
				}

				// Because unmet progress is required above, an achievement is queued only in the
				// call where it crosses its goal.
				if (stData.vcTarget.value >= stData.stXml.nComplete) {
					m_listCheck.Add(nAchiev);
				}

				if (null != stData.dlgItem) {		// 업적의 달성도가 변했기 때문에... 갱신...
					stData.dlgItem.update = true;
				}

				// Sends the current value and reward flag for each achievement that passed the
				// check above.
				PFWebSendQuest.UpdateAchievement(nAchiev, stData.vcTarget.value, stData.IsReward);
			}
		}

		if (0 < m_listCheck.Count) {
			m_listCheck.Sort();
			// Sorting lets BinarySearch test whether each nCompleteIDs entry of an unrewarded
			// E_Log.None achievement just finished. If it did, the finished child's dialog item,
			// not the parent's, is flagged for redraw.
			foreach (int nAchiev in m_hashLog[E_Log.None]) {
				S_Achievement stData = m_hashList[nAchiev];
				if (false == stData.IsReward) {
					for (int nIndex = 0; nIndex < stData.stXml.nCompleteIDs.Length; nIndex++) {
						if (0 <= m_listCheck.BinarySearch(stData.stXml.nCompleteIDs[nIndex])) {
							S_Achievement stData2 = m_hashList[stData.stXml.nCompleteIDs[nIndex]];

							if (null != stData2.dlgItem) {
								stData2.dlgItem.update = true;
							}
						}
					}
				}
			}

			// Queued achievements reach the reward manager in ascending ID order, with their XML
			// ID and text.
			for (int nIndex = 0; nIndex < m_listCheck.Count; nIndex++) {
				int nID = m_listCheck[nIndex];
				PFMgr.Inst.m_Reward.AddAchieve(m_hashList[nID].stXml.nID, m_hashList[nID].stXml.strText);
			}

			m_listCheck.Clear();
		}
	}

	/// <summary>
	/// Returns true only for IsAccum achievements, whose value is overwritten rather than added to.
	/// Accumulative events other than the three listed keep their value, but are still capped.
	/// </summary>
	private bool _UpdateAccumulate(S_Achievement stData) {		// 누적 업적 업데이트 ( 달성시 true )
		if (stData.stXml.IsAccum) {		// 처음 부터 스탯 반영.
			switch (stData.stXml.eEvent) {
			case E_Log.UserLvUp:	// stData.stXml.nTarget	: 1
				stData.vcTarget.value = PFMgr.Inst.m_User.lv;
				break;
			case E_Log.LikePointTotal:	// stData.stXml.nTarget	: 2
				stData.vcTarget.value = PFMgr.Inst.m_User.totalLp;
				break;
			case E_Log.GetMoney:	// stData.stXml.nTarget	: 2
				stData.vcTarget.value = PFMgr.Inst.m_User.money;
				break;
			}
			// Example: user level 12 with nComplete 10 is stored as 10.
			stData.vcTarget.value = Mathf.Min(stData.vcTarget.value, stData.stXml.nComplete);
			return true;
		}
		return false;
	}
}

public class PFMgrAttend {

	private DateTime			m_dateLast;
	/// <summary>
	/// Created on first use by attendCount, so the first read returns 0.
	/// </summary>
	private SIXValueCrypt		m_vcAttendCount = null;

	public int attendCount {
		get {
			if (null == m_vcAttendCount) {
				m_vcAttendCount = new SIXValueCrypt(0);
			}
			return m_vcAttendCount.value;
		}
		set {
			if (null == m_vcAttendCount) {
				m_vcAttendCount = new SIXValueCrypt(0);
			}
			m_vcAttendCount.value = value;
		}
	}

	public DateTime lastLogin {
		set { m_dateLast = value; }
		get { return m_dateLast; }
	}

	~PFMgrAttend () 
	{
	}

	public void Destroy() {

	}

	/// <summary>
	/// The stored count is clamped to 1..14, so 0 becomes 1 and 20 becomes 14. The XML lookup below
	/// uses the value raised to at least 1 but not capped, so 20 looks up entry 20.
	/// </summary>
	public void SetAttend(int nAttendCount) {
		nAttendCount = Mathf.Max(1, nAttendCount);
		attendCount = Mathf.Min(14, nAttendCount);

		S_Attend					stAttend;
		S_RewardAmount				stReward;

		// Exp and social points are captured before GetReward applies the reward, so the gains can
		// be computed as differences. Example: sp 100 before and 130 after gives nSocial 30.
		int _exp = PFMgr.Inst.m_User.expTotal;
		int _sp = PFMgr.Inst.m_User.sp;

		stReward.nAmounts = new int[5];
		stReward.nItemIDs = new int[5];

		stReward.nPAmounts = new int[5];
		stReward.nPItemIDs = new int[5];
		// The server call happens only when both the attend entry and the reward are found. The
		// dialog opens in either case.
		if (PFXmlMgr.Inst.m_xmlAttend.GetData(nAttendCount, out stAttend) && true == PFMgr.Inst.m_Reward.GetReward(stAttend.nRewardID, ref stReward)) {
			int nActiveSlot = 0;
			int nInvenOpenCount = 0;

			int nSocial = PFMgr.Inst.m_User.sp - _sp;
			int nAddExp = PFMgr.Inst.m_User.expTotal - _exp;

			// Fills the active slot and inventory open counts that the reward grants, both
			// starting from 0.
			PFMgr.Inst.m_Reward.GetRewardValue(stAttend.nRewardID, ref nActiveSlot, ref nInvenOpenCount);

			PFWebSendQuest.RewandItem(
				PFMgr.Inst.m_User.expTotal, 
				PFMgr.Inst.m_User.ap, 
				PFMgr.Inst.m_User.money, 
				PFMgr.Inst.m_User.cash, 
				PFMgr.Inst.m_User.sp, 
				stReward.nItemIDs, 
				stReward.nAmounts, 
				PFMgr.Inst.m_FoodInven.activeslot, 
				nActiveSlot, 
				nInvenOpenCount, 
				nSocial, 
				nAddExp,
				PFMgrReward.GetJSON_PeriodItem(stAttend.nRewardID, stReward)
				);
		}

		// Only the two regular arrays are cleared; the period-item arrays are left as they are.
		stReward.nAmounts = null;
		stReward.nItemIDs = null;

		PFUIDataMgr.dlgAttend.gameObject.SetActive(true);
	}
}

/// <summary>
/// 미니게임이 몇 개 인지 서버의 유저 데이터에 있다.
/// 그런데 클라에서 미니게임 여부에 따른 사용 체크만 이루어지고 있다...
/// 거기다 상점에서도 아이템이 존재하지 않는다.
/// </summary>
public class PFMgrCommon {
	private bool				m_IsLoaded = false;

	public List<bool> minigame {
		set { m_listMiniGame = value; }
		get { return m_listMiniGame; }
	}

	/// <summary>
	/// Indexed by minigame type; true marks an unlocked type.
	/// </summary>
	private List<bool> m_listMiniGame = new List<bool>();			// 서버에서 넣어주는 미니게임 플레이 여부 리스트.
	
	/// <summary>
	/// Indices of unlocked types, used as the pool for GetRandomMiniGame.
	/// </summary>
	private List<int> m_listEnableMG = new List<int>();


	public bool loaded { get { return m_IsLoaded; } }

	~PFMgrCommon()
	{
		m_listMiniGame = null;
		m_listEnableMG = null;
	}

	public void Load() {
		LoadComplete();
	}

	/// <summary>
	/// Appends without clearing, so Destroy must run before another load to avoid listing types
	/// twice.
	/// </summary>
	public void LoadComplete() {
		for( int i = 0; i < m_listMiniGame.Count; i++){
			if(m_listMiniGame[i] == true){
				m_listEnableMG.Add(i);
			}
		}

		m_IsLoaded = true;
	}

	public void Destroy() {

		m_listEnableMG.Clear();
		m_IsLoaded = false;
	}

	public void SetUnlockMiniGame(int nType) {
		// Types past the end of the server list are ignored. Unlocking a type that is already
		// unlocked adds its index again, which raises its share in GetRandomMiniGame.
		if (nType >= m_listMiniGame.Count) {
			return;
		}
		
		m_listMiniGame[nType] = true;
		m_listEnableMG.Add(nType);
	}

	public bool IsEnableMiniGame(int nType) {
		if (nType >= m_listMiniGame.Count) {
			return false;
		}
		return m_listMiniGame[nType];
	}

	public E_MiniGame GetRandomMiniGame() {
		if (0 >= m_listEnableMG.Count) {
			// Total is the result when nothing is unlocked. Otherwise Random.Range with an int
			// maximum is exclusive, so each listed entry is equally likely.
			return E_MiniGame.Total;
		}

		return (E_MiniGame)m_listEnableMG[UnityEngine.Random.Range(0, m_listEnableMG.Count)];
	}
}

/// <summary>
/// 데일리푸드 = 샐러드 바...
/// </summary>
public class PFMgrDailyFood {
	private bool				m_IsLoaded = false;

	// 샐러드바 상품 리스트
	private List<S_DailyFood>	m_listDailyFood = new List<S_DailyFood>();
	/// <summary>
	/// Unique item indices of placed machines; AddPlacement checks Contains before adding.
	/// </summary>
	private List<int>			m_listPlacement = new List<int>();				// 배치 되어 있는 아이템들만 리스트에 담는다...

	/// <summary>
	/// Exposed through enableFood; SetFoodID clears it.
	/// </summary>
	private bool				m_IsEnable = true;
	/// <summary>
	/// Passed to the sale calculation by Update and set back to true after each tick.
	/// </summary>
	private bool				m_IsPlay = true;
	/// <summary>
	/// Time of the last periodic sale tick. Update and the isPlay setter both measure from it.
	/// </summary>
	private DateTime			m_dateTime;

	public bool loaded { get { return m_IsLoaded; } }

	public bool isPlay {
		set {
			// The assigned value is ignored unless at least 120 minutes have passed since
			// m_dateTime.
			double dTime = PFTimeManager.Inst.dateTimeNow.Subtract(m_dateTime).TotalMinutes;
            if (dTime >= 120) m_IsPlay = value;	// 2시간이 넘었으면 만원
		}
	}

	public List<S_DailyFood> listDailyFood {
		get { return m_listDailyFood; }
	}

	public bool enableFood {
		set { m_IsEnable = value; }
		get { return m_IsEnable; }
	}

	public DateTime dateTime {
		set { m_dateTime = value; }
	}

	~PFMgrDailyFood()
	{
		if (null != m_listDailyFood) {
			m_listDailyFood.Clear();
			m_listDailyFood = null;
		}

		if (null != m_listPlacement) {
			m_listPlacement.Clear();
			m_listPlacement = null;
		}
	}

	public void Load() {
		LoadComplete();
	}

	public void LoadComplete() {
		// For each slot received from the server, the food and daily XML and the scene object are
		// resolved before CheckState sets the state.
		for (int nIndex = 0; nIndex < m_listDailyFood.Count; nIndex++) {
			PFXmlMgr.Inst.m_xmlFoodList.GetData(m_listDailyFood[nIndex].nFoodID, out m_listDailyFood[nIndex].stFoodXml);
			PFXmlMgr.Inst.m_xmlDailyFood.GetData(m_listDailyFood[nIndex].nFoodID, out m_listDailyFood[nIndex].stDailyXml);

			m_listDailyFood[nIndex].objectDailyFood = _GetObject(m_listDailyFood[nIndex].nItemIndex);

			CheckState(m_listDailyFood[nIndex].nItemIndex);
		}

		m_IsLoaded = true;
		m_IsPlay = true;

	}

	public void Destroy() {
		m_IsLoaded = false;
		m_listDailyFood.Clear();
		m_listPlacement.Clear();
	}

	// 갱신... 90초 마다 갱신...
	public void Update() {
		// Skipped unless m_Friend.index is "0", the same check IsDailySale uses.
		if ("0" != PFMgr.Inst.m_Friend.index) return;

		double dTime = PFTimeManager.Inst.dateTimeNow.Subtract(m_dateTime).TotalSeconds;
		// Runs at most once per 90 seconds and not while isReqPay is set. The elapsed time goes to
		// Login in minutes, so 135 seconds becomes 2.25.
		if (!ChinaSDKManager.Inst.isReqPay && dTime >= 90) {
			m_dateTime = PFTimeManager.Inst.dateTimeNow;
			Login(dTime / 60, m_IsPlay);
			m_IsPlay = true;
		}
	}

	// 갱신...
	public void Login(double min, bool IsPlay = false) {
		if(PFMgr.Inst.m_Friend.IsThemeFriend(PFMgr.Inst.m_Account.strIndex)) return;
		
		// Cap on portions for this tick, computed from elapsed minutes, NPC visit count and the
		// play flag.
		int nSales = PFConfig.CalculationSaladSale(min, PFMgr.Inst.m_NPC.GetVisitCount(),IsPlay);

		foreach (S_DailyFood stDaily in m_listDailyFood) {
			int nSale = int.MaxValue;

			if (null == stDaily.objectDailyFood) {
				stDaily.objectDailyFood = _GetObject(stDaily.nItemIndex);
			}


			// Only a slot with food, a Success path, Ing state, materials and a scene object can
			// sell; any other slot gets 0.
			if (0 != stDaily.nFoodID && stDaily.ePathState == E_PATH_STATE.Success && stDaily.eState == E_DailyState.Ing && stDaily.vcMaterials != null && null != stDaily.objectDailyFood) {
				for (int nIndex = 0; nIndex < stDaily.stFoodXml.nReqMaterialCnt; nIndex++) {
					if (0 == stDaily.stFoodXml.nReqMaterialAmount[nIndex]) {
						continue;
					}

					// Integer division per material, keeping the minimum. Example: materials 7 and
					// 9 needing 2 and 3 give 3 and 3, so 3 portions; a requirement of 0 is skipped
					// so it never divides.
					int nMaterialToSale = stDaily.vcMaterials[nIndex].value / stDaily.stFoodXml.nReqMaterialAmount[nIndex];		// 배치되어 있는 재료들로 판매 가능한 양....
					if (nSale > nMaterialToSale) {
						nSale = Mathf.Min(nSale, nMaterialToSale);
					}
				}
			} else {
				nSale = 0;
			}

			// The result is also limited by the time-based cap nSales.
			nSale = Math.Min(nSale, nSales);		// 상품의 개당 판매당시간에 따른 판매 가능 개수와 계산을 통한 판매 개수 중 작은 값으로 판매개수를 책정한다...

			// Checks that no material would go below zero before anything is deducted. If one
			// would, the method returns and this slot and all later slots sell nothing in this
			// call.
			for (int nMat = 0; nMat < stDaily.stFoodXml.nReqMaterialCnt; ++nMat)
			{
				int matCnt = stDaily.vcMaterials[nMat].value - stDaily.stFoodXml.nReqMaterialAmount[nMat]*nSale;

				if (matCnt<0)
				{
					//이상상황
					return;
				}
			}


			// int.MaxValue remains only when no material limited the count, and that value is
			// excluded from selling.
			if (nSale != int.MaxValue && 0 < nSale) {
				for (int nIndex = 0; nIndex < stDaily.stFoodXml.nReqMaterialCnt; nIndex++) {
					stDaily.vcMaterials[nIndex].value -= stDaily.stFoodXml.nReqMaterialAmount[nIndex] * nSale;
				}
				stDaily.vcAmount.value += nSale;
				CheckState(stDaily.nItemIndex);

				// Money is price times portions, for example 50 × 3 = 150, and the same sum feeds
				// the GetMoney quest and the server call.
				PFMgr.Inst.m_User.UpdateMoney(stDaily.stFoodXml.nPrice * nSale, stDaily.objectDailyFood.image, null, PFData.Inst.cameraInterior);
				PFMgr.Inst.m_Quest.Update(E_Log.GetMoney, 0, stDaily.stFoodXml.nPrice * nSale);	// 퀘스트 돈 벌기

				PFWebSendMachine.SaladSale(stDaily.nItemIndex, stDaily.vcAmount.value, stDaily.vcMaterials, PFMgr.Inst.m_User.money, stDaily.stFoodXml.nPrice * nSale);

				// Every sale reschedules the material reminder pushes.
				SendPushMessage();					// 판매되었으니 타이머로 인한 재료 소진 푸쉬 다시 설정...
			}
		}
	}

	// 샐러드 바 푸쉬 메시지 전송...
	public void SendPushMessage() {
		// Portions sold per minute, with the play flag false.
		int nSales = PFConfig.CalculationSaladSale(1, PFMgr.Inst.m_NPC.GetVisitCount(), false);		// 1분에 몇 개가 팔리는가...

		if (0 < nSales) {
			foreach (S_DailyFood stDaily in m_listDailyFood) {
				// Takes the smallest raw material count, not divided by the amount each portion
				// needs.
				int nSale = int.MaxValue;		// 총 판매 가능한 개수

				if (null != stDaily.vcMaterials) {
					for (int nIndex = 0; nIndex < stDaily.stFoodXml.nReqMaterialCnt; nIndex++) {
						if (nSale > stDaily.vcMaterials[nIndex].value) {
							nSale = stDaily.vcMaterials[nIndex].value;		// 오해의 소지 방지위해 return 하지 않음...
						}
					}
				} else {
					nSale = 0;
				}

				nSale = Math.Min(nSale, nSales);		// 상품의 개당 판매당시간에 따른 판매 가능 개수와 계산을 통한 판매 개수 중 작은 값으로 판매개수를 책정한다...
				// Every slot first gets a push with message "null" at the current time under its
				// SaladBar key. A timed push under the same key follows only when portions remain.
				PFWebSendChar.PushMessage(1, stDaily.nItemIndex, PFMgr.Inst.m_Account.strIndex, "null", PFTimeManager.Inst.dateTimeNow, "SaladBar_" + stDaily.nItemIndex.ToString(), stDaily.nFoodID);
				if (nSale != int.MaxValue && 0 < nSale) {
					S_Daily stUserDaily = PFMgr.Inst.m_User.daily;
					// Delay is the remaining portions divided by the per-minute rate, rounded up.
					// Example: 7 portions at 3 per minute give ceil(2.33) = 3 minutes after the
					// user's daily dateTime.
					DateTime tmpDateTime = stUserDaily.dateTime.AddMinutes(Mathf.Ceil((float)nSale / nSales));
					string message = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_PUSHMSG_SALADBAR");
					PFWebSendChar.PushMessage(1, stDaily.nItemIndex, PFMgr.Inst.m_Account.strIndex, message, tmpDateTime, "SaladBar_" + stDaily.nItemIndex.ToString(), stDaily.nFoodID);
				}
			}
		}
	}

	// Resets the salad bar of this item index.
	public void ResetFood(int nItemIndex) {
		// Resets every slot with this item index; the loop does not stop at the first match.
		foreach (S_DailyFood stDaily in m_listDailyFood) {
			if (stDaily.nItemIndex != nItemIndex) {
				continue;
			}

			if (null == stDaily.objectDailyFood) {
				stDaily.objectDailyFood = _GetObject(stDaily.nItemIndex);
			}

			if (null == stDaily.objectDailyFood) {
				continue;
			}

			// The reminder is sent with the food ID as its key.
			if (stDaily.objectDailyFood.dlgState.gameObject.activeSelf) {
				stDaily.objectDailyFood.dlgState.gameObject.SetActive(false);
			}

			PFWebSendChar.PushMessage(1, stDaily.nItemIndex, PFMgr.Inst.m_Account.strIndex, "null", PFTimeManager.Inst.dateTimeNow, stDaily.nFoodID.ToString(), stDaily.nFoodID);

			// The food ID is cleared only after the push above has used it as its key.
			stDaily.eState = E_DailyState.None;
			stDaily.nFoodID = 0;
			stDaily.vcAmount.value = 0;
			stDaily.IsGetReward = false;

			// Slots that have never had food set still have a null array and are skipped here.
			for (int nIndex = 0; null != stDaily.vcMaterials && nIndex < stDaily.vcMaterials.Length; nIndex++) {
				stDaily.vcMaterials[nIndex].value = 0;
			}
			// Uses the scene object's index, so a slot with no resolvable object is skipped before
			// any reset.
			PFWebSendMachine.SaladInit(stDaily.objectDailyFood.index, 0, false);
		}
	}

	// 인테리어에 배치된 요리 기계 리스트 추가
	public void AddPlacement(int nItemIndex) {
		// Only the first placement of an index does anything. It creates a slot if none exists and
		// copies the placed item's XML into it.
		if (false == m_listPlacement.Contains(nItemIndex)) {
			m_listPlacement.Add(nItemIndex);

			// 아이템 인덱스로 판매에 필요한 정보를 등록한다...
			if (null == Find(nItemIndex)) {
				S_DailyFood stData = new S_DailyFood();
				stData.nItemIndex = nItemIndex;
				m_listDailyFood.Add(stData);
			}

			int nSel = FindSel(nItemIndex);
			S_Place stPlace;
			S_ItemXML stItemXML;
			if (-1 != nSel && PFMgr.Inst.m_Interior.GetPlaceData(nItemIndex, out stPlace) && PFXmlMgr.Inst.m_xmlItem.GetItem(stPlace.nId, out stItemXML)) {
				m_listDailyFood[nSel].stItemXml = stItemXML;
			}
		}
	}

	// 인테리어에 배치된 요리 기계 리스트 제거
	public void DeletePlacement(int nItemIndex) {
		// Removes the index from the placement list only; the slot stays in m_listDailyFood until
		// Delete.
		m_listPlacement.Remove(nItemIndex);
	}	

	public int FindRandomIndex() {
		if (0 < m_listPlacement.Count) {
			return m_listPlacement[UnityEngine.Random.Range(0, m_listPlacement.Count)];
		}
		// Returns -1 when no machine is placed.
		return -1;
	}

	// 아이템 인덱스로 리스트 위치 검색
	public int FindSel(int nItemIndex) {
		// Linear search returning the first matching slot, or -1.
		for (int nIndex = 0; nIndex < m_listDailyFood.Count; nIndex++) {
			if (m_listDailyFood[nIndex].nItemIndex == nItemIndex) {
				return nIndex;
			}
		}
		return -1;
	}

	public S_DailyFood Find(int nItemIndex) {
		int nIndex = FindSel(nItemIndex);
		if (-1 != nIndex) {
			return m_listDailyFood[nIndex];
		}
		return null;
	}

	public S_DailyFood FindCooking(int nID) {
		foreach (S_DailyFood data in m_listDailyFood) {
			// Returns the first slot selling the given food, or null.
			if (data.eState == E_DailyState.Ing && nID == data.nFoodID) {
				return data;
			}
		}

		return null;
	}

	public S_DailyFood FindCooking() {
		foreach (S_DailyFood data in m_listDailyFood) {
			if (data.eState == E_DailyState.Ing ) {
				return data;
			}
		}

		return null;
	}

	// 샐러드 바에 푸드 세팅
	public void SetFoodID(int nItemIndex, int nFoodID) {
		int nIndex = FindSel(nItemIndex);
		
		// An unknown item index gets a new slot appended at the end.
		if (-1 == nIndex) {
			nIndex = m_listDailyFood.Count;
			m_listDailyFood.Add(new S_DailyFood());
		}

		if (m_listDailyFood[nIndex].nItemIndex != nItemIndex) {
			m_listDailyFood[nIndex].nItemIndex = nItemIndex;
		}
		m_listDailyFood[nIndex].objectDailyFood = _GetObject(m_listDailyFood[nIndex].nItemIndex);

		// Only a change of food reloads XML, zeroes amount and materials, restarts the timer and
		// sets Ing. Setting the same food keeps progress but still sends SaladBegin and the quest
		// update.
		if (m_listDailyFood[nIndex].nFoodID != nFoodID) {
			m_listDailyFood[nIndex].nFoodID = nFoodID;

			PFXmlMgr.Inst.m_xmlFoodList.GetData(m_listDailyFood[nIndex].nFoodID, out m_listDailyFood[nIndex].stFoodXml);
			PFXmlMgr.Inst.m_xmlDailyFood.GetData(m_listDailyFood[nIndex].nFoodID, out m_listDailyFood[nIndex].stDailyXml);

			m_listDailyFood[nIndex].vcAmount.value = 0;		// 현재 팔린양?
			if (null != m_listDailyFood[nIndex].vcMaterials) {
				for (int nIndex2 = 0; nIndex2 < m_listDailyFood[nIndex].vcMaterials.Length; nIndex2++) {
					m_listDailyFood[nIndex].vcMaterials[nIndex2].value = 0;	// 재료들...
				}
			}

			m_listDailyFood[nIndex].dateTime = PFTimeManager.Inst.dateTimeNow;
			m_listDailyFood[nIndex].eState = E_DailyState.Ing;
			m_listDailyFood[nIndex].IsGetReward = false;
			
			S_Place stPlace;
			if (PFMgr.Inst.m_Interior.GetPlaceData(nItemIndex, out stPlace)) {
				PFXmlMgr.Inst.m_xmlItem.GetItem(stPlace.nId, out m_listDailyFood[nIndex].stItemXml);
			}
		}

		// Five material counters are allocated the first time a non-zero food is set.
		if (null == m_listDailyFood[nIndex].vcMaterials && 0 != nFoodID) {
			m_listDailyFood[nIndex].vcMaterials = new SIXValueCrypt[5];
			for (int nValue = 0; nValue < m_listDailyFood[nIndex].vcMaterials.Length; nValue++) {
				m_listDailyFood[nIndex].vcMaterials[nValue] = new SIXValueCrypt();
			}
		}

		m_IsEnable = false;
		
		PFWebSendMachine.SaladBegin(nItemIndex, nFoodID, PFTimeManager.Inst.dateTimeNow);
		PFMgr.Inst.m_Quest.Update(E_Log.StartDaily, m_listDailyFood[nIndex].nFoodID, 1);		// 일일 음식 시작하기.
	}

	// 샐러드 목록 삭제
	public void Delete(int nItemIndex) {
		int nIndex = FindSel(nItemIndex);

		if (-1 == nIndex) {
			return;
		}

		// The materials array is dropped before the slot is removed from the list.
		m_listDailyFood[nIndex].vcMaterials = null;
		m_listDailyFood.RemoveAt(nIndex);

	}

	// 샐러드 재료 추가
	public void AddMaterial(int nItemIndex, int nMaterialID, int nAmount) {
		// Caller must pass an index that has a slot with materials allocated, because FindSel's
		// result and vcMaterials are used without a check.
		int nIndex = FindSel(nItemIndex);
		
		for (int nMat = 0; nMat < m_listDailyFood[nIndex].vcMaterials.Length; ++nMat)
		{
			// The first material position with this ID receives the whole amount, and the same
			// amount is taken from the food inventory.
			if (m_listDailyFood[nIndex].stFoodXml.nReqMaterialID[nMat] == nMaterialID) 
			{
				PFMgr.Inst.m_FoodInven.UpdateItem(nMaterialID, -nAmount);
				m_listDailyFood[nIndex].vcMaterials[nMat].value += nAmount;
				
				PFWebSendMachine.SaladUpdateMaterial(nItemIndex, m_listDailyFood[nIndex].vcMaterials, nMaterialID, PFMgr.Inst.m_FoodInven.FindItemAmount(nMaterialID));

				if (null == m_listDailyFood[nIndex].objectDailyFood) {
					m_listDailyFood[nIndex].objectDailyFood = _GetObject(m_listDailyFood[nIndex].nItemIndex);
				}
				
				PFMgr.Inst.m_Quest.Update(E_Log.ChargeDaily, nMaterialID, nAmount);	// 샐러드 바 재료 추가
				if (null != m_listDailyFood[nIndex].objectDailyFood) {
					PFMgr.Inst.m_Quest.Update(E_Log.ChargeDailytype, m_listDailyFood[nIndex].objectDailyFood.id, 1);
				}

				SendPushMessage();					// 재료가 충전된 만큼 다시 푸쉬 설정...

				break;
			}
		}

	}

	// 판매
	public void Sale(int nItemIndex, int nAmount) {
		int nIndex = FindSel(nItemIndex);

		// Materials and sold count scale with nAmount, while the money and quest updates below use
		// nPrice as given.
		for (int nMat = 0; nMat < m_listDailyFood[nIndex].stFoodXml.nReqMaterialCnt; nMat++) {
			m_listDailyFood[nIndex].vcMaterials[nMat].value -= (m_listDailyFood[nIndex].stFoodXml.nReqMaterialAmount[nMat] * nAmount);
		}
		m_listDailyFood[nIndex].vcAmount.value += nAmount;

		CheckState(nItemIndex);

		if (null == m_listDailyFood[nIndex].objectDailyFood) {
			m_listDailyFood[nIndex].objectDailyFood = _GetObject(m_listDailyFood[nIndex].nItemIndex);
		}

		PFMgr.Inst.m_User.UpdateMoney(m_listDailyFood[nIndex].stFoodXml.nPrice, null == m_listDailyFood[nIndex].objectDailyFood ? null : m_listDailyFood[nIndex].objectDailyFood.image, null, PFData.Inst.cameraInterior);
		PFMgr.Inst.m_Quest.Update(E_Log.GetMoney, 0, m_listDailyFood[nIndex].stFoodXml.nPrice);	// 퀘스트 돈 벌기

		PFWebSendMachine.SaladSale(nItemIndex, m_listDailyFood[nIndex].vcAmount.value, m_listDailyFood[nIndex].vcMaterials, PFMgr.Inst.m_User.money, m_listDailyFood[nIndex].stFoodXml.nPrice);
	}

	// 샐러드바 현재 판매 개수 갱신
	public void UpdateFoodAmount(int nItemIndex, int nAmount) {
		int nIndex = FindSel(nItemIndex);

		// Adds without a lower or upper bound.
		m_listDailyFood[nIndex].vcAmount.value += nAmount;
		if (0 >= m_listDailyFood[nIndex].vcAmount.value) {

		}
	}

	// 배치된 기계가 하나라도 존재하는지 확인
	public bool IsPlacement() {
		return 0 < m_listPlacement.Count;
	}

	// 재료수에 맞춰서 한개라도 만들 수 있는게 있는지 체크
	public bool IsHaveMaterial(int nItemIndex, int nAmount) {
		int nIndex = FindSel(nItemIndex);

		if (-1 == nIndex) {
			return false;
		}

		// Example: nAmount 2 with 3 needed per portion and 5 held gives 6 > 5, so the result is
		// false.
		for (int nMat = 0; nMat < m_listDailyFood[nIndex].stFoodXml.nReqMaterialCnt; nMat++) {
			// This compares nAmount times the amount needed per portion with each material count.
			if (nAmount * m_listDailyFood[nIndex].stFoodXml.nReqMaterialAmount[nMat] > m_listDailyFood[nIndex].vcMaterials[nMat].value) {
				return false;
			}
		}

		return true;
	}

	// 요리 중 목표 판매 갯수 달성 여부 또는 시간이 지나거나에 따른 요리 상태 변화 확인
	public void CheckState(int nItemIndex) {
		int nIndex = FindSel(nItemIndex);

		// Slots with no food, or already in FailEnd or successEnd, are left unchanged.
		if (-1 != nIndex && 0 != m_listDailyFood[nIndex].nFoodID) {
			if (m_listDailyFood[nIndex].eState == E_DailyState.FailEnd || m_listDailyFood[nIndex].eState == E_DailyState.successEnd) {
				return;
			}

			// 판매 개수 우선 체크
			if (m_listDailyFood[nIndex].vcAmount.value >= m_listDailyFood[nIndex].stDailyXml.nAmount) {
				m_listDailyFood[nIndex].eState = E_DailyState.Success;
			} else {
				// The deadline is the start time plus nTime seconds. Example: started 3600 seconds
				// ago with nTime 1800 gives term -1800, so the state becomes Fail.
				DateTime data = m_listDailyFood[nIndex].dateTime.AddSeconds(m_listDailyFood[nIndex].stDailyXml.nTime);
				TimeSpan term = data.Subtract(PFTimeManager.Inst.dateTimeNow);

				// 시간 초과...
				if (term.TotalSeconds <= 0) {
					m_listDailyFood[nIndex].eState = E_DailyState.Fail;
				} else {
					m_listDailyFood[nIndex].eState = E_DailyState.Ing;
				}
			}
		}
	}

	// 샐러드 바에 푸드강 저장되어 있는가...
	public bool IsEnableDailyFood(int nItemIndex) {
		int nIndex = FindSel(nItemIndex);

		if (-1 != nIndex) {
			// 이전 상품이 판매중일때만 리턴.
			if (E_DailyState.Ing == m_listDailyFood[nIndex].eState) {
				return true;
			}

			return false;
		}

		// An item index with no slot counts as enabled.
		return true;
	}

	// 샐러드 바에 비어 있는 곳이 존재하는가
	public bool IsDailyFoodStateNone() {
		foreach (S_DailyFood food in m_listDailyFood) {
			// True for a slot with no food whose path state is Success.
			if (food.eState == E_DailyState.None && food.ePathState == E_PATH_STATE.Success) {
				return true;
			}
		}
		return false;
	}

	// 타인의 샐러드 바에 재료를 배치할 수 있는가
	public bool IsEnableDailyFood() {
		foreach (S_DailyFood food in m_listDailyFood) {
			if (food.ePathState == E_PATH_STATE.Success) {
				return true;
			}
		}
		return false;
	}
	
	public int GetItemAmount(int nItemIndex, int nMaterialID) {
		S_FOODLIST stXml;
		int nIndex = FindSel(nItemIndex);

		// Returns -1 when there is no slot, the food is not in the XML table, or the material is
		// not part of the recipe.
		if (-1 != nIndex && PFXmlMgr.Inst.m_xmlFoodList.GetData(m_listDailyFood[nIndex].nFoodID, out stXml)) {
			for (int nMaterial = 0; nMaterial < stXml.nReqMaterialCnt; nMaterial++) {
				if (stXml.nReqMaterialID[nMaterial] == nMaterialID) {
					return m_listDailyFood[nIndex].vcMaterials[nMaterial].value;
				}
			}
		}

		return -1;
	}

	public bool IsGetItem(int nItemIndex) {
		int nIndex = FindSel(nItemIndex);

		if (-1 != nIndex) {
			return m_listDailyFood[nIndex].IsGetReward;
		}

		return false;
	}

	// 샐러드 바에 남은 돈? 음식? 아이템 얻어감?
	public void SetIsGetItem(int nItemIndex, bool IsGet, int nRewardID, int nIncMoney, int nIncCash, int nIncSocial, int nIncExp) {
		int nIndex = FindSel(nItemIndex);

		if (-1 == nIndex) {
			return;
		}

		// The flag is set first, but ResetFood below sets it back to false for finished slots.
		m_listDailyFood[nIndex].IsGetReward = IsGet;

		// A finished slot is cleared through ResetFood, and the reward is not sent to the server
		// from this path.
		if (m_listDailyFood[nIndex].eState == E_DailyState.FailEnd || m_listDailyFood[nIndex].eState == E_DailyState.successEnd) {
			ResetFood(nItemIndex);
		} else {
			PFWebSendMachine.SaladReward(nItemIndex, IsGet, PFMgr.Inst.m_User.money, PFMgr.Inst.m_User.cash, PFMgr.Inst.m_User.sp, PFMgr.Inst.m_User.expTotal, nIncMoney, nIncCash, nIncSocial, nIncExp);
		}
	}


	// Start에서 타이머 체크하면서 음식을 판매한다. 그렇기에 재료의 갯수를 보고 반드시 체크를 해주어야 함 ( 있으면 ). 스페셜 체크
	public void CheckReset() {
		for (int nIndex = 0; nIndex < m_listDailyFood.Count; nIndex++) {
			// 음식이 등록되어 있고 재료를 받지 않았다면 해당 음식을 배치...
			if (0 != m_listDailyFood[nIndex].nFoodID) {
				if (false == m_listDailyFood[nIndex].IsGetReward) {
					// Time is not considered here. An uncollected slot becomes Success or Fail by
					// sold amount against nAmount, and a collected slot is reset.
					m_listDailyFood[nIndex].eState = (m_listDailyFood[nIndex].vcAmount.value >= m_listDailyFood[nIndex].stDailyXml.nAmount ? E_DailyState.Success : E_DailyState.Fail);
				} else {
					ResetFood(m_listDailyFood[nIndex].nItemIndex);
				}
			}
		}
	}

	// 일일 음식 리스트 목록에 파라메타인 음식이 존재하는지 여부 판단.
	public bool IsDailySale(int nFoodID) {
		// Checks whether nFoodID is a required material of any food currently selling.
		if ("0" == PFMgr.Inst.m_Friend.index) {
			foreach (S_DailyFood food in m_listDailyFood) {
				if (0 < food.nFoodID && food.eState == E_DailyState.Ing) {	// 판매 중이라면...
					for (int nIndex = 0; nIndex < food.stFoodXml.nReqMaterialID.Length; nIndex++) {
						if (nFoodID == food.stFoodXml.nReqMaterialID[nIndex]) {
							return true;
						}
					}
				}
			}
		}
		return false;
	}

	private PFObjectDailyFood _GetObject(int nItemIndex) {
		S_Place stPlace;
		if (PFMgr.Inst.m_Interior.GetPlaceData(nItemIndex, out stPlace)) {
			// The position info is split into column and row offsets, four to a row. For example,
			// 6 gives nX 2 and nY 1, which are added to the placed item's tile coordinates.
			int nX = (stPlace.nPosInfo % 4);
			int nY = (int)(stPlace.nPosInfo / 4);
			int nSel = EVDAZOIsoMetric.GetSel2TileIdx(((int)stPlace.nX + nX), ((int)stPlace.nY + nY), 16);

			EVDAZOLayerImage image = EVDAZOMap.Inst.furniture[nSel];

			// Returns null when the item is not placed, the tile has no image, or the image lacks
			// the component.
			if (null != image) {
				return image.GetComponent<PFObjectDailyFood>();
			}
		}
		return null;
	}
}

/// <summary>
/// Plain data for one delivery: food, amount, time, start time and scene object. No behaviour is
/// shown.
/// </summary>
public class S_Delivery {
	public int nFoodID;
	public int nAmount;
	public int nTime;
	public DateTime dateTime;
	public PFObjectDelivery objDelivery;
}
