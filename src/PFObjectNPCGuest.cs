/*
 * Drives a customer NPC through one visit as a chain of coroutines: entering from the selected
 * door, finding a table or being guided to one, perhaps detouring to a vending machine or salad
 * place, then sitting, ordering, waiting, eating, standing and walking back out before being
 * reset. Each coroutine is named after an E_STATE value followed by State. Each ends by passing
 * the new state's name to _NextState, so m_eState is both the running loop's condition and the
 * choice of the next coroutine. A group leader (m_IsGroupMain) runs the timers, orders and
 * payment, while a follower mostly follows it through PFMgr.Inst.m_NPC group calls and
 * m_objectMain. Chair, table and path indices are shared between the states, and DeleteState
 * resets them before Release.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using P31RestKit;

public class PFObjectNPCGuest : PFObjectNPC
{
    #region enum
    /// <summary>
    /// Every value except Total has a coroutine below named after it plus State. Total marks a
    /// guest that is not running, which is the initial value and the value after Destroy. In
    /// m_eReserveState, Total means no restored state is pending.
    /// </summary>
    public enum E_STATE
    {
        Init = 0,
        DoorIn,
        DoorOut,
        Search,
        SeatGuide,
        Moving,
        MovingDrink,
        MovingSalad,
        Sit,
        Stand,
        Order,
        WaitFood,
        Wait,
        Eat,
        Talk,
        Delete,
        Release,
        Total,
    }
    #endregion

    #region private param
    /// <summary>
    /// The running coroutine polls this on every pass, so setting it from outside ends that
    /// coroutine's loop and picks the next coroutine.
    /// </summary>
    private E_STATE m_eState = E_STATE.Total;
    /// <summary>
    /// Set from outside for a guest restored part way through a visit. While it is set, Sit skips
    /// its animation, Order and Eat start their timers part-used, and Sit forces Eat when it holds
    /// Eat. Order, Eat and Release clear it back to Total.
    /// </summary>
    private E_STATE m_eReserveState = E_STATE.Total;

    /// <summary>
    /// The (-1, -1) start value makes the first _CheckDoor call compute the door positions, unless
    /// the selected door is itself (-1, -1).
    /// </summary>
    private Vector2 m_ptSelDoorInit = new Vector2(-1, -1);  // 이전에 선택 되었던 출입구.
    /// <summary>
    /// Also overwritten with the current waypoint while walking, so _RePositionChar re-seats the
    /// guest whenever it differs from the chair tile.
    /// </summary>
    private Vector2 m_ptSel = Vector2.zero;                 // 의자 좌표.

    /// <summary>
    /// Pixel position of the selected door tile itself; the guest appears here and disappears when
    /// it walks back to it.
    /// </summary>
    private Vector3 m_vDoorInitPos = Vector3.zero;
    /// <summary>
    /// Pixel position where the door meets the map edge: the door tile with its outside coordinate
    /// clamped to 0. DoorIn walks toward it and DoorOut walks away from it.
    /// </summary>
    private Vector3 m_vDoorPos = Vector3.zero;
    /// <summary>
    /// One tile outside the edge; comparing distances to it decides when the sprite moves between
    /// the Road and Furniture panels.
    /// </summary>
    private Vector3 m_vLayerPos = Vector3.zero;
    // -----------------------------------------------------------------------------------
    private int m_nChairIndex = -1;
    /// <summary>
    /// Index used to fetch the chair path. Kept apart from m_nChairIndex because Stand calls
    /// _ResetChair, which sets the chair index to -1 before the walk back, while the walk still
    /// needs this path.
    /// </summary>
    private int m_nPathIndex = -1;
    /// <summary>
    /// -1 means no preset food, in which case Order picks a random food from the food table.
    /// </summary>
    private int m_nFoodID = -1;
    private int m_nTableIndex = -1;
    /// <summary>
    /// Vending machine or salad place chosen by _GeneratePath for a detour; -1 when there is none.
    /// </summary>
    private int m_nSideIndex = -1;
    /// <summary>
    /// Chair path stashed while a detour path is in m_listPath; Stand moves it back into
    /// m_listPath.
    /// </summary>
    private List<Vector2> m_listChairPath = null;
    /// <summary>
    /// Last motion passed through selMotion; a change sets m_IsUpdateTalk.
    /// </summary>
    private int m_nSelMotion = -1;
    // -----------------------------------------------------------------------------------
    private E_People m_ePeople = E_People.Total;
    // -----------------------------------------------------------------------------------
    private S_Table m_stSitTable = null;
    /// <summary>
    /// InitState clears it, and _CheckChairLink fills it on its next call. A missing chair, or a
    /// chair linked to a different table, then deletes the guest.
    /// </summary>
    private S_Chair m_stSitChair = null;
    // -----------------------------------------------------------------------------------
    private int m_nGroupIndex = 0;
    /// <summary>
    /// A follower's leader. _SetPos keeps the follower at least 48 units from it, and EatState
    /// deletes the follower when it is null.
    /// </summary>
    private PFObjectNPCGuest m_objectMain = null;
    /// <summary>
    /// Paid through SetGuestPay in Stand, together with m_nFoodID and amount.
    /// </summary>
    private int m_nPrice = 0;
    /// <summary>
    /// When positive, _UpdateTalk pays it once after a motion change.
    /// </summary>
    private int m_nSkillPrice = 0;
    /// <summary>
    /// Chair record fetched in Sit. Order, WaitFood and Eat poll its eState and give up the seat
    /// when it is not Default.
    /// </summary>
    private S_Chair m_stChair = null;
    // -----------------------------------------------------------------------------------
    private EVDAZOLayerMaskImage m_MaskImage = null;
    // -----------------------------------------------------------------------------------
    private E_NPC m_eSelServing = E_NPC.Total;
    //--------------------------------------------------------------------------------
    private bool m_IsReturn = false;        // 되돌아감.
    private bool m_IsOrderFood = false;     // 음식 주문.
    private bool m_IsOrderCancel = false;   // 음식 주문 취소.
    /// <summary>
    /// While true, the Order, WaitFood and Eat timers stop and _UpdateTalk only applies the motion.
    /// </summary>
    private bool m_IsHold = false;          // Pause.
    private bool m_IsGroupMain = false;     // 그룹장.
    /// <summary>
    /// A group leader polls it in Order and holds its order timer until it becomes true.
    /// </summary>
    private bool m_IsSubOtherState = false; // 멤버.
    /// <summary>
    /// Set by selMotion when the motion changes and consumed by _UpdateTalk.
    /// </summary>
    private bool m_IsUpdateTalk = false;
    #endregion

    #region public property
    /// <summary>
    /// Replacing the mask deactivates the previous mask object first, so callers assign null to
    /// hide the current one.
    /// </summary>
    public EVDAZOLayerMaskImage maskImage { set { if ((null != m_MaskImage)) { m_MaskImage.gameObject.SetActive(false); } m_MaskImage = value; } }
    public PFObjectNPCGuest objectMain { get { return m_objectMain; } set { m_objectMain = value; } }
    public E_STATE state { get { return m_eState; } set { m_eState = value; } }
    public E_STATE reserveState { set { m_eReserveState = value; } }
    public int food { set { m_nFoodID = value; } }
    public E_People people { get { return m_ePeople; } set { m_ePeople = value; } }

    public bool orderFood { get { return m_IsOrderFood; } set { m_IsOrderFood = value; } }
    public bool hold { get { return m_IsHold; } set { m_IsHold = value; } }

    public int groupId { get { return m_nGroupIndex; } set { m_nGroupIndex = value; } }
    public bool groupMain { get { return m_IsGroupMain; } set { m_IsGroupMain = value; } }

    public bool orderCancel { get { return m_IsOrderCancel; } set { m_IsOrderCancel = value; } }

    public bool isreturn { get { return m_IsReturn; } set { m_IsReturn = value; } }

    public int tableindex
    {
        get { return m_nTableIndex; }
        set
        {
            m_nTableIndex = value;
            // Setting a table asks the interior for a group chair and its path, then assigns the
            // chair through chairIndex so the path index follows.
            chairIndex = PFMgr.Inst.m_Interior.SetGroupChair(m_nTableIndex, m_nIndex, out m_listPath);
        }
    }
    public int chairIndex
    {
        get { return m_nTableIndex; }
        set
        {
            // Chair and path index start out equal; only m_nChairIndex is later cleared by
            // _ResetChair.
            m_nChairIndex = value;
            m_nPathIndex = value;
        }
    }

    public bool subOtherState { get { return m_IsSubOtherState; } set { m_IsSubOtherState = value; } }

    /// <summary>
    /// 1 for a solo guest (group 0) and 2 for a group; used as the portion count for ordering and
    /// paying.
    /// </summary>
    public int amount { get { return m_nGroupIndex == 0 ? 1 : 2; } }

    public int price { get { return m_nPrice; } set { m_nPrice = value; } }

    public int skillPrice { get { return m_nSkillPrice; } set { m_nSkillPrice = value; } }

    public int selMotion
    {
        set
        {
            // Only a change raises the talk flag, so assigning the same motion again does nothing.
            if (m_nSelMotion != value)
            {
                m_nSelMotion = value;
                m_IsUpdateTalk = true;
            }
        }
    }

    /// <summary>
    /// Only true has an effect: it activates the object and restarts the visit from InitState.
    /// False is ignored.
    /// </summary>
    public bool show { set { if (value) { gameObject.SetActive(true); StartCoroutine(InitState()); } } }
    #endregion

    // Use this for initialization
    public override void Start()
    {
        // A state set before Start is kept; otherwise the guest begins at Init.
        if (m_eState == E_STATE.Total)
            m_eState = E_STATE.Init;

        // Walking speed in position units per second; every move scales it by
        // PFMgrOption.timeScale.
        m_fSpeed = 50.0f;

        base.Start();

        _NextState(m_eState.ToString());
    }
    //--------------------------------------------------------------------------------
    public override void Destroy()
    {
        base.Destroy();

        maskImage = null;
        // Setting Total here stops OnEnable from restarting the visit when the object is enabled
        // again.
        m_eState = E_STATE.Total;
    }
    //--------------------------------------------------------------------------------
    private void OnEnable()
    {
        if (m_eState != E_STATE.Total)
        {
            // Re-enabling a guest that was running restarts it from Init. A guest still at Total
            // waits for Start or show.
            m_eState = E_STATE.Init;
            _NextState(m_eState.ToString());
        }
    }
    //--------------------------------------------------------------------------------
    private void OnDisable ()
    {
		// Drops the bubble reference so it does not carry over into the guest's next visit.
		m_objectEmoticon = null;
	}
    //--------------------------------------------------------------------------------
    public override void OnClick()
    {

    }
    //--------------------------------------------------------------------------------
    private IEnumerator InitState()
    {
        // Without a sprite the guest cannot be shown, so it and its group go straight to Delete.
        if ((null == m_objSprite))
        {
            m_eState = E_STATE.Delete;
            PFMgr.Inst.m_NPC.SetGroupState(m_nGroupIndex, !m_IsGroupMain, (int)m_eState);    
        }
        else
        {
            // Door positions are computed before the sprite is placed on the door tile.
            _CheckDoor();

            EVDAZOLayerWidget.SetParent(EVDAZOMap.Inst.FindPanel(EVDAZOMap.E_PANEL.Road), m_objSprite);
            m_objSprite.selMotion = 0;
            m_objSprite.cachedTransform.position = m_vDoorInitPos;

            // Clears the cached table and chair so _CheckChairLink looks them up again for this
            // visit.
            m_stSitTable = null;
            m_stSitChair = null;

            yield return new WaitForEndOfFrame();

            // Only a leader whose people type matches the daily one can want the daily food.
            if (m_IsGroupMain && (PFMgr.Inst.m_User.daily.ePeople == m_ePeople))
            {
                // nRate runs from 0 to 9999, so 2400 >= nRate holds for 2401 of 10000 values,
                // about a 24% chance.
                int nRate = Random.Range(0, 100 * 100);

                if (24 * 100 >= nRate)
                {
                    m_nFoodID = PFMgr.Inst.m_User.daily.nFoodID;
                    emoticon.food = m_nFoodID;
                }
            }

            m_eState = E_STATE.DoorIn;

            yield return null;
        }

        _NextState(m_eState.ToString());
    }
    //--------------------------------------------------------------------------------
    private IEnumerator DoorInState()
    {
        // The sprite starts on the Road panel and moves to this panel once it crosses the layer
        // point.
        EVDAZOLayerPanel panel = EVDAZOMap.Inst.FindPanel(EVDAZOMap.E_PANEL.Furniture);

        m_objSprite.selMotion = 1;
        m_objSprite.selDirection = EVDAZOMath.GetDirection(m_objSprite.cachedTransform.position, m_vDoorPos);

        yield return new WaitForEndOfFrame();

        // Random start point from 0.0 to 0.9 in the walk cycle, so guests entering together do not
        // step in time.
        float fAniTime = Random.Range(0, 10) / 10.0f;
        _SetSpriteFrame("Guest-Walk-F", "Guest-Walk-B", fAniTime);

        while (true)
        {
            // Another object can send the guest to Delete or DoorOut while it walks in; the loop
            // then stops at once.
            if ((E_STATE.Delete == m_eState) || (E_STATE.DoorOut == m_eState))
                break;

            Vector3 vDoorInitPos = m_vDoorInitPos;

            // If the door moved, the distance already walked from the old door is kept and laid
            // along the new door line.
            if (_CheckDoor())
            {
                Vector3 vDirDoor = m_vDoorPos - m_vDoorInitPos;
                Vector3 vDist = m_objSprite.cachedTransform.position - vDoorInitPos;

                m_objSprite.cachedTransform.position = m_vDoorInitPos + (vDirDoor.normalized * vDist.magnitude);
                m_objSprite.selDirection = EVDAZOMath.GetDirection(m_objSprite.cachedTransform.position, m_vDoorPos);
            }

            Vector3 vDir = m_vDoorPos - m_objSprite.cachedTransform.position;
            // Step for this frame. For example, speed 50, deltaTime 0.02 and timeScale 1 give 1
            // unit. The step is then capped by the remaining distance, so the guest stops exactly
            // on m_vDoorPos.
            float fMove = m_fSpeed * Time.deltaTime * PFMgrOption.timeScale;

            // Depth is ignored for both the distance and the new position.
            vDir.z = 0.0f;
            fMove = Mathf.Min(fMove, vDir.magnitude);

            Vector3 vPos = m_objSprite.cachedTransform.position + (vDir.normalized * fMove);

            vPos.z = 0.0f;

            if (panel.cachedTransform != m_objSprite.cachedTransform.parent)
            {
                // Moves to the Furniture panel once the guest is closer to the door than the layer
                // point is.
                if (((m_vDoorPos - m_vLayerPos).magnitude > (m_vDoorPos - vPos).magnitude))
                    EVDAZOLayerWidget.SetParent(panel, m_objSprite);
            }

            _SetPos(vPos, true);

            // Arrival test: the uncapped step covers the remaining distance.
            if (m_fSpeed * Time.deltaTime * PFMgrOption.timeScale >= vDir.magnitude)
            {
                // Once the guide quest is complete the leader waits at the door for the player to
                // choose its seat.
                if (m_IsGroupMain)
                    m_eState = PFMgr.Inst.m_Quest.IsCompleteQuest(PFConfig.QUEST_ID_GUIDE) ? E_STATE.SeatGuide : E_STATE.Search;
                else
                {
                    // A follower moves on only if nothing else changed its state meanwhile.
                    if (E_STATE.DoorIn == m_eState)
                        m_eState = E_STATE.Moving;
                }

                break;
            }

            yield return new WaitForEndOfFrame();
        }

        _NextState(m_eState.ToString());
    }
    //--------------------------------------------------------------------------------
    private IEnumerator DoorOutState()
    {
        // Walking out is DoorIn in reverse: toward m_vDoorInitPos, ending on the Road panel.
        EVDAZOLayerPanel panel = EVDAZOMap.Inst.FindPanel(EVDAZOMap.E_PANEL.Road);

        m_objSprite.selMotion = 1;
        m_objSprite.selDirection = EVDAZOMath.GetDirection(m_objSprite.cachedTransform.position, m_vDoorInitPos);

        yield return new WaitForEndOfFrame();

        // The loop ends on arrival (state Delete) or when another object changes the state.
        while (m_eState == E_STATE.DoorOut)
        {
            Vector3 vDoorInitPos = m_vDoorInitPos;

            if (_CheckDoor())
            {
                Vector3 vDirDoor = m_vDoorPos - m_vDoorInitPos;
                Vector3 vDist = m_objSprite.cachedTransform.position - vDoorInitPos;

                m_objSprite.cachedTransform.position = m_vDoorInitPos + (vDirDoor.normalized * vDist.magnitude);
                m_objSprite.selDirection = EVDAZOMath.GetDirection(m_objSprite.cachedTransform.position, m_vDoorInitPos);
            }

            Vector3 vDir = m_vDoorInitPos - m_objSprite.cachedTransform.position;
            float fMove = m_fSpeed * Time.deltaTime * PFMgrOption.timeScale;

            vDir.z = 0.0f;
            fMove = Mathf.Min(fMove, vDir.magnitude);

            Vector3 vPos = m_objSprite.cachedTransform.position + (vDir.normalized * fMove);

            vPos.z = 0.0f;

            if (panel.cachedTransform != m_objSprite.cachedTransform.parent)
            {
                // The opposite test to DoorIn: the sprite moves back to Road once it is farther
                // from the door than the layer point.
                if (((m_vDoorPos - m_vLayerPos).magnitude < (m_vDoorPos - vPos).magnitude))
                    EVDAZOLayerWidget.SetParent(panel, m_objSprite);
            }

            // Position is set directly, so a leaving follower is not held back by the leader
            // distance check in _SetPos.
            m_objSprite.cachedTransform.position = vPos;

            // fMove was capped to the distance, so it reaching the distance means the door tile
            // has been reached.
            if (fMove >= vDir.magnitude)
                m_eState = E_STATE.Delete;

            yield return new WaitForEndOfFrame();
        }

        _NextState(m_eState.ToString());
    }
    //--------------------------------------------------------------------------------
    private IEnumerator SearchState()
    {
        // The food bubble is captured so it can be shown again after the irritation icon.
        int nFoodID = (null != m_objectEmoticon) ? m_objectEmoticon.food : -1;
        float fTime = 0.0f;
        float fSearchTime = 0.5f;

        m_objSprite.selMotion = 0;

        yield return new WaitForEndOfFrame();

        float fAniTime = Random.Range(0, 10) / 10.0f;
        _SetSpriteFrame("Guest-Stop-F", "Guest-Stop-B", fAniTime);

        // Only the leader searches and can time out; a follower idles here until its state is
        // changed from outside.
        while (m_eState == E_STATE.Search)
        {
            if (_CheckDoor())
            {
                m_objSprite.cachedTransform.position = m_vDoorPos;
                m_objSprite.selDirection = EVDAZOMath.GetDirection(m_vDoorInitPos, m_vDoorPos);
            }

            if (m_IsGroupMain)
            {
                // Each pass waits 0.1 s and adds deltaTime plus 0.1. At timeScale 1 and deltaTime
                // 0.016 that is 0.116 per pass, so the leader gives up after about 9 passes.
                fTime += (Time.deltaTime + 0.1f) * PFMgrOption.timeScale;

                if (1.0f <= fTime)
                {
                    m_eState = E_STATE.DoorOut;

                    emoticon.food = -1;
                    emoticon.icon = "Icon_Irritation";
                }
                else
                {
                    fSearchTime += (Time.deltaTime + 0.1f) * PFMgrOption.timeScale;

                    {
                        // Looks for a table free for the whole group, then a chair at it along
                        // with the path there.
                        m_nTableIndex = PFMgr.Inst.m_Interior.GetEnableTableIndex(m_nGroupIndex);

                        if (-1 != m_nTableIndex)
                        {
                            m_nChairIndex = PFMgr.Inst.m_Interior.GetEnableChair(m_nTableIndex, m_nIndex, m_nGroupIndex, m_IsGroupMain, out m_listPath);

                            chairIndex = m_nChairIndex;

                            if (-1 != m_nChairIndex)
                            {
                                // Seated: chooses a direct walk or a detour, with a 30% chance
                                // each for drink and salad.
                                m_eState = _GetRandomUse(30, 30);

                                // A detour state is also reported through SetGroupState;
                                // SetSubChairIndex reports the table in either case.
                                if (m_eState != E_STATE.Moving)
                                    PFMgr.Inst.m_NPC.SetGroupState(m_nGroupIndex, false, (int)m_eState);
                                PFMgr.Inst.m_NPC.SetSubChairIndex(m_nGroupIndex, m_nTableIndex);
                            }
                        }

                        // No chair for a group: the leader retries as a solo guest (group 0). On
                        // success the other member is also made a solo leader; on failure the
                        // group index is restored.
                        if ((-1 == m_nChairIndex) && (0 != m_nGroupIndex))
                        {
                            int nGroupIndex = m_nGroupIndex;
                            int nSubIndex = PFMgr.Inst.m_NPC.GetGuestIndex(m_nGroupIndex, false);
                            PFObjectNPCGuest objectSubGuest = PFMgr.Inst.m_NPC.FindGuest(nSubIndex);

                            m_nGroupIndex = 0;
                            m_IsGroupMain = true;

                            m_nTableIndex = PFMgr.Inst.m_Interior.GetEnableTableIndex(m_nGroupIndex);

                            if (-1 != m_nTableIndex)
                            {
                                m_nChairIndex = PFMgr.Inst.m_Interior.GetEnableChair(m_nTableIndex, m_nIndex, m_nGroupIndex, m_IsGroupMain, out m_listPath);
                                chairIndex = m_nChairIndex;

                                if (-1 != m_nChairIndex)
                                {
                                    m_eState = _GetRandomUse(30, 30);

                                    if (m_eState != E_STATE.Moving)
                                        PFMgr.Inst.m_NPC.SetGroupState(m_nGroupIndex, false, (int)m_eState);
                                    PFMgr.Inst.m_NPC.SetSubChairIndex(m_nGroupIndex, m_nTableIndex);

                                    if (null != objectSubGuest)
                                    {
                                        objectSubGuest.groupId = 0;
                                        objectSubGuest.groupMain = true;
                                    }
                                }
                            }

                            if (-1 == m_nChairIndex)
                            {
                                m_nGroupIndex = nGroupIndex;
                            }
                        }

                        fSearchTime = 0.0f;
                    }
                }
            }

            yield return new WaitForSeconds(0.1f);
        }

        // Both the timeout above and a DoorOut set from outside run this cleanup.
        if (m_eState == E_STATE.DoorOut)
        {
            // A food value of -1 means the bubble shows an icon: wait for it to hide, then show
            // the captured food again before leaving.
            if ((null != m_objectEmoticon) && (-1 == m_objectEmoticon.food))
            {
                while (m_objectEmoticon.gameObject.activeSelf)
                    yield return new WaitForSeconds(0.1f);

                m_objectEmoticon = null;

                if (-1 != nFoodID)
                    emoticon.food = nFoodID;
            }

            // Sends the rest of the group out as well.
            PFMgr.Inst.m_NPC.SetGroupDoorOut(m_nGroupIndex, (int)m_eState, false);
        }

        _NextState(m_eState.ToString());
    }
    //--------------------------------------------------------------------------------
    private IEnumerator SeatGuideState()
    {
        // The food bubble is removed while the seat dialog is open and restored at the end.
        int nFoodID = (null != m_objectEmoticon) ? m_objectEmoticon.food : -1;
        float fWaitTime = 0.0f;
        float fTableTime = 0.0f;

        if (-1 != nFoodID)
            emoticon = null;

        bool IsActive = false;

        // With quest 200031 complete the dialog opens in Begin. Otherwise it stays Total, which
        // the loop treats as dismissed, so the guest is seated automatically on the first pass.
        if (PFMgr.Inst.m_Quest.IsCompleteQuest(200031))
        {
            IsActive = true;
        }

        // The dialog gets the party size (same rule as amount), this object and its index.
        PFUIDataMgr.dlgSeatState.count = 0 == m_nGroupIndex ? 1 : 2;
        PFUIDataMgr.dlgSeatState.target = gameObject;
        PFUIDataMgr.dlgSeatState.guestIndex = m_nIndex;
        PFUIDataMgr.dlgSeatState.state = IsActive ? PFDlgSeatState.E_STATE.Begin : PFDlgSeatState.E_STATE.Total;

        yield return null;

        while (m_eState == E_STATE.SeatGuide)
        {
            fWaitTime += Time.deltaTime * PFMgrOption.timeScale;

            // While the dialog waits for a table pick, a separate 10 s timer runs. When it expires
            // the dialog is set to Total, and the next pass seats the guest automatically.
            if (PFDlgSeatState.E_STATE.WaitTable == PFUIDataMgr.dlgSeatState.state)
            {
                fTableTime += Time.deltaTime * PFMgrOption.timeScale;

                if (!m_IsPause && 10.0f < fTableTime)
                {
                    PFUIDataMgr.dlgSeatState.state = PFDlgSeatState.E_STATE.Total;
                }
            }
            else if ((!m_IsPause && 5.0f < fWaitTime) || (PFDlgSeatState.E_STATE.Total == PFUIDataMgr.dlgSeatState.state))
            {
                // Reached after 5 s without a choice or once the dialog is closed. A table already
                // set, for example through tableindex, is kept; otherwise a free one is searched
                // for.
                if (-1 == m_nTableIndex)
                {
                    m_nTableIndex = PFMgr.Inst.m_Interior.GetEnableTableIndex(m_nGroupIndex);

                    if (-1 != m_nTableIndex)
                        chairIndex = PFMgr.Inst.m_Interior.GetEnableChair(m_nTableIndex, m_nIndex, m_nGroupIndex, m_IsGroupMain, out m_listPath);
                }

                // A table without a free chair also sends the guest out irritated.
                if ((-1 != m_nTableIndex) && (-1 != m_nChairIndex))
                {
                    m_eState = _GetRandomUse(30, 30);

                    if (m_eState != E_STATE.Moving)
                        PFMgr.Inst.m_NPC.SetGroupState(m_nGroupIndex, false, (int)m_eState);
                    PFMgr.Inst.m_NPC.SetSubChairIndex(m_nGroupIndex, m_nTableIndex);
                }
                else
                {
                    m_eState = E_STATE.DoorOut;
                    emoticon.icon = "Icon_Irritation";
                }

                // The dialog is closed in every outcome.
                PFUIDataMgr.dlgSeatState.state = PFDlgSeatState.E_STATE.Total;
            }

            yield return null;
        }

        // When leaving, the icon must finish before the captured food bubble returns; when seated,
        // the food bubble returns at once.
        if (m_eState == E_STATE.DoorOut)
        {
            if ((null != m_objectEmoticon) && (-1 == m_objectEmoticon.food))
            {
                while (m_objectEmoticon.gameObject.activeSelf)
                    yield return new WaitForSeconds(0.1f);

                m_objectEmoticon = null;

                if (-1 != nFoodID)
                    emoticon.food = nFoodID;
            }

            PFMgr.Inst.m_NPC.SetGroupDoorOut(m_nGroupIndex, (int)m_eState, false);
        }
        else if (-1 != nFoodID)
            emoticon.food = nFoodID;

        _NextState(m_eState.ToString());
    }
    //--------------------------------------------------------------------------------
    private IEnumerator MovingState()
    {
        // A returning guest walks the path backwards, starting at the second-to-last point, the
        // tile in front of the chair; others start at the first point.
        m_nSelPath = (m_IsReturn && (null != m_listPath)) ? m_listPath.Count - 2 : 0;

        S_Place stSrcPlace;
        // Chair placement at the start, compared on each step to detect the chair being moved or
        // turned.
        PFMgr.Inst.m_Interior.GetPlaceData(m_nChairIndex, out stSrcPlace);

        yield return null;

        float fWaitTime = 0.0f;
        bool IsWait = false;

        while (m_eState == E_STATE.Moving)
        {
            // After a door change the chair path is fetched again and the guest is snapped to its
            // current waypoint.
            if (_CheckDoor())
            {
                m_listPath = PFMgr.Inst.m_Interior.GetChairPath(m_nPathIndex);

                if ((null != m_listPath) && (0 <= m_nSelPath) && (m_listPath.Count > m_nSelPath))
                {
                    m_nSelPath = Mathf.Min(m_nSelPath, m_listPath.Count - 1);

                    Vector2 ptSel = m_listPath[m_nSelPath];
                    Vector3 vDstPos = EVDAZOIsoMetric.GetSel2Pixel(PFConfig.m_ptTileSize, (int)ptSel.x, (int)ptSel.y, true);

                    m_objSprite.cachedTransform.position = vDstPos;
                }
            }

            // After stopping beside the chair, the guest waits 1 s of scaled time before sitting.
            if (IsWait)
            {
                if (1.0f <= fWaitTime)
                    m_eState = E_STATE.Sit;
                else
                    fWaitTime += Time.deltaTime * PFMgrOption.timeScale;
            }
            else if ((null == m_listPath) || (0 == m_listPath.Count))
            {
                // An empty path is tolerated while edit mode is active. Otherwise the path is
                // fetched again, and the guest is deleted if there is still none.
                if (!PFData.Inst.inputEditMode.gameObject.activeSelf)
                {
                    m_listPath = PFMgr.Inst.m_Interior.GetChairPath(m_nPathIndex);

                    if ((null == m_listPath) || (0 == m_listPath.Count))
                    {
                        m_eState = E_STATE.Delete;
                        PFMgr.Inst.m_NPC.SetGroupState(m_nGroupIndex, !m_IsGroupMain, (int)m_eState);
                    }
                }
            }
            else
            {
                if ((0 <= m_nSelPath) && (m_listPath.Count > m_nSelPath))
                {
                    Vector3 vSrcPos = m_objSprite.cachedTransform.position;
                    Vector2 ptSel = m_listPath[m_nSelPath];
                    Vector3 vDstPos = EVDAZOIsoMetric.GetSel2Pixel(PFConfig.m_ptTileSize, (int)ptSel.x, (int)ptSel.y, true);

                    bool IsCheck = false;

                    m_ptSel = ptSel;

                    // A one-point path counts as arrived at once. Otherwise Moving advances
                    // vSrcPos, and its true result is taken as arrival at the waypoint.
                    if ((1 >= m_listPath.Count) || EVDAZOMath.Moving(ref vSrcPos, vDstPos, m_fSpeed * Time.deltaTime * PFMgrOption.timeScale))
                    {
                        // The backwards walk ends at point 0, the start tile, and goes on to
                        // DoorOut.
                        if (m_IsReturn)
                        {
                            if (0 == m_nSelPath)
                                m_eState = E_STATE.DoorOut;
                            else
                            {
                                --m_nSelPath;

                                m_listPath = PFMgr.Inst.m_Interior.GetChairPath(m_nPathIndex);
                            }
                        }
                        else if (m_listPath.Count - 1 - 1 <= m_nSelPath)
                        {
                            // The forward walk stops at the second-to-last point and faces the
                            // last one, the chair. For example, with 5 points, arriving at index 3
                            // starts the wait facing point 4.
                            IsWait = true;

                            ptSel = m_listPath[m_listPath.Count - 1];
                            vDstPos = EVDAZOIsoMetric.GetSel2Pixel(PFConfig.m_ptTileSize, (int)ptSel.x, (int)ptSel.y, true);
                            
                            m_objSprite.selMotion = 0;
                            m_objSprite.selDirection = EVDAZOMath.GetDirection(m_objSprite.cachedTransform.position, vDstPos);
                        }
                        else
                        {
                            ++m_nSelPath;

                            S_Place stPlace;
                            PFMgr.Inst.m_Interior.GetPlaceData(m_nChairIndex, out stPlace);

                            // If the chair was moved or turned, a new path is built from the
                            // current position toward it.
                            if ((stSrcPlace.nX != stPlace.nX) || (stSrcPlace.nY != stPlace.nY) || (stSrcPlace.nDir != stPlace.nDir))
                            {
                                _GeneratePath(m_eState, true);
                                stSrcPlace = stPlace;
                            }
                        }
                    }
                    else
                    {
                        int nOldMotion = m_objSprite.selMotion;
                        int nOldDirection = m_objSprite.selDirection;

                        m_objSprite.selMotion = 1;
                        m_objSprite.selDirection = EVDAZOMath.GetDirection(m_objSprite.cachedTransform.position, vDstPos);

                        IsCheck = true;

                        // The walk animation restarts at a random frame only when motion or
                        // direction changes, so steady walking is not reset on every frame.
                        if ((nOldMotion != m_objSprite.selMotion) || (nOldDirection != m_objSprite.selDirection))
                        {
                            float fAniTime = Random.Range(0, 10) / 10.0f;
                            _SetSpriteFrame("Guest-Walk-F", "Guest-Walk-B", fAniTime);
                        }
                    }

                    // _SetPos applies the follower spacing and the walking motion.
                    _SetPos(vSrcPos, IsCheck);
                }

                _CheckPath();
            }

            yield return new WaitForEndOfFrame();
        }

        _NextState(m_eState.ToString());
    }
    //--------------------------------------------------------------------------------
    private IEnumerator MovingDrinkState()
    {
        // Captured so the food bubble can be restored after the reaction icon.
        int nFoodID = (null != m_objectEmoticon) ? m_objectEmoticon.food : -1;
        float fWaitTime = 0.0f;
        bool IsWait = false;
        bool IsUse = false;

        // Stashes the chair path and builds a path to a random vending machine.
        _GeneratePath(m_eState, false);

        S_Place stSrcPlace;
        PFMgr.Inst.m_Interior.GetPlaceData(m_nSideIndex, out stSrcPlace);

        yield return null;

        while (m_eState == E_STATE.MovingDrink)
        {
            // No detour path, because no machine was found or no path was built. Outside edit mode
            // the chair path is loaded; if that is also empty, the guest heads straight for its
            // chair.
            if ((null == m_listPath) || (0 == m_listPath.Count))
            {
                if (!PFData.Inst.inputEditMode.gameObject.activeSelf)
                {
                    m_listPath = PFMgr.Inst.m_Interior.GetChairPath(m_nPathIndex);

                    if ((null == m_listPath) || (0 == m_listPath.Count))
                    {
                        m_eState = E_STATE.Moving;
                        _GeneratePath(m_eState, false);
                    }
                }
            }
            else if (IsWait)
            {
                // After 2 s at the machine the guest heads for the chair, switching off the
                // machine effect if it used the machine.
                if (2.0f <= fWaitTime)
                {
                    m_eState = E_STATE.Moving;
                    _GeneratePath(m_eState, false);

                    if (IsUse)
                    {
                        S_VendingMachine stVM = PFMgr.Inst.m_VM.Find(m_nSideIndex);

                        if (null != stVM)
                            stVM.objectVM.showFX = false;
                    }
                }
                else
                {
                    // The reaction is decided once, on the first waiting pass.
                    if (0.0f == fWaitTime)
                    {
                        // With m_Friend.index other than "0", a theme friend only gets a heart and
                        // IsUse stays false. Otherwise a heart and IsUse need IsHaveMaterial to
                        // return something other than -1, and -1 gives the ban icon.
                        if ("0" != PFMgr.Inst.m_Friend.index)
                        {
                            if (PFMgr.Inst.m_Friend.IsThemeFriend(PFMgr.Inst.m_Friend.index))
                            {
                                if (-1 != nFoodID)
                                    emoticon.food = -1;
                                emoticon.icon = "Icon_Heart";                                
                            }
                            else
                            {
                                if (-1 != PFMgr.Inst.m_VM.IsHaveMaterial(m_nSideIndex))
                                {
                                    if (-1 != nFoodID)
                                        emoticon.food = -1;
                                    emoticon.icon = "Icon_Heart";                                    
                                    IsUse = true;
                                }
                                else
                                {
                                    if (-1 != nFoodID)
                                        emoticon.food = -1;
                                    emoticon.icon = "Icon_Ban";                                    
                                }
                            }
                        }
                        else
                        {
                            // With m_Friend.index equal to "0", the same material test alone
                            // decides between heart plus use and ban.
                            if (-1 == PFMgr.Inst.m_VM.IsHaveMaterial(m_nSideIndex))
                            {
                                if (-1 != nFoodID)
                                    emoticon.food = -1;
                                emoticon.icon = "Icon_Ban";
                            }
                            else
                            {
                                if (-1 != nFoodID)
                                    emoticon.food = -1;
                                emoticon.icon = "Icon_Heart";
                                IsUse = true;
                            }
                        }
                    }

                    fWaitTime += Time.deltaTime * PFMgrOption.timeScale;
                }
            }
            else
            {
                if (m_listPath.Count > m_nSelPath)
                {
                    Vector3 vSrcPos = m_objSprite.cachedTransform.position;
                    Vector2 ptSel = m_listPath[m_nSelPath];
                    // With a single point the destination is the current position, so Moving
                    // reports arrival at once.
                    Vector3 vDstPos = ((1 == m_listPath.Count)) ? vSrcPos : EVDAZOIsoMetric.GetSel2Pixel(PFConfig.m_ptTileSize, (int)ptSel.x, (int)ptSel.y, true);

                    bool IsCheck = false;

                    m_ptSel = ptSel;

                    if (EVDAZOMath.Moving(ref vSrcPos, vDstPos, m_fSpeed * Time.deltaTime * PFMgrOption.timeScale))
                    {
                        if (m_listPath.Count - 1 - 1 <= m_nSelPath)
                        {
                            IsWait = true;

                            ptSel = m_listPath[m_listPath.Count - 1];
                            vDstPos = EVDAZOIsoMetric.GetSel2Pixel(PFConfig.m_ptTileSize, (int)ptSel.x, (int)ptSel.y, true);

                            m_objSprite.selMotion = 0;
                            m_objSprite.selDirection = EVDAZOMath.GetDirection(m_objSprite.cachedTransform.position, vDstPos);
                        }
                        else
                        {
                            ++m_nSelPath;

                            S_Place stPlace;
                            PFMgr.Inst.m_Interior.GetPlaceData(m_nSideIndex, out stPlace);

                            if ((stSrcPlace.nX != stPlace.nX) || (stSrcPlace.nY != stPlace.nY) || (stSrcPlace.nDir != stPlace.nDir))
                            {
                                // Chair moved: the chair path goes back into m_listPath before the
                                // detour path is rebuilt toward the machine.
                                m_listPath = m_listChairPath;
                                _GeneratePath(m_eState, true);
                                stSrcPlace = stPlace;
                            }
                        }
                    }
                    else
                    {
                        m_objSprite.selMotion = 1;
                        m_objSprite.selDirection = EVDAZOMath.GetDirection(m_objSprite.cachedTransform.position, vDstPos);

                        IsCheck = true;
                    }

                    _SetPos(vSrcPos, IsCheck);
                }

                _CheckPath();
            }

            yield return new WaitForEndOfFrame();
        }

        // Waits for an icon to hide, then shows the captured food again.
        if ((null != m_objectEmoticon) && (-1 == m_objectEmoticon.food))
        {
            while (m_objectEmoticon.gameObject.activeSelf)
                yield return null;

            m_objectEmoticon = null;

            if (-1 != nFoodID)
                emoticon.food = nFoodID;
        }

        // A guest deleted during the detour never reached the 2 s timeout, so the machine effect
        // is switched off here.
        if ((E_STATE.Delete == m_eState) && IsUse)
        {
            S_VendingMachine stVM = PFMgr.Inst.m_VM.Find(m_nSideIndex);

            if (null != stVM)
                stVM.objectVM.showFX = false;
        }

        _NextState(m_eState.ToString());
    }
    //--------------------------------------------------------------------------------
    private IEnumerator MovingSaladState()
    {
        int nFoodID = (null != m_objectEmoticon) ? m_objectEmoticon.food : -1;
        float fWaitTime = 0.0f;
        bool IsWait = false;

        // Stashes the chair path and builds a path to a random salad place.
        _GeneratePath(m_eState, false);

        S_Place stSrcPlace;
        PFMgr.Inst.m_Interior.GetPlaceData(m_nSideIndex, out stSrcPlace);

        yield return null;

        while (m_eState == E_STATE.MovingSalad)
        {
            if ((null == m_listPath) || (0 == m_listPath.Count))
            {
                if (!PFData.Inst.inputEditMode.gameObject.activeSelf)
                {
                    m_listPath = PFMgr.Inst.m_Interior.GetChairPath(m_nPathIndex);

                    if ((null == m_listPath) || (0 == m_listPath.Count))
                    {
                        m_eState = E_STATE.Moving;
                        _GeneratePath(m_eState, false);
                    }
                }
            }
            else if (IsWait)
            {
                // Unlike the drink detour, the reaction is shown when the 2 s wait ends, just
                // before heading to the chair.
                if (2.0f <= fWaitTime)
                {
                    // With m_Friend.index other than "0", a theme friend always gets a heart.
                    // Otherwise the place must be enabled and hold at least 1 material for a
                    // heart, or the guest gets the ban icon.
                    if ("0" != PFMgr.Inst.m_Friend.index)
                    {
                        bool isTheme = PFMgr.Inst.m_Friend.IsThemeFriend(PFMgr.Inst.m_Friend.index);

                        if (isTheme == true)
                        {
                            if (-1 != nFoodID)
                                emoticon.food = -1;
                            emoticon.icon = "Icon_Heart";
                        }
                        else
                        {
                            if (!PFMgr.Inst.m_DailyFood.IsEnableDailyFood(m_nSideIndex) ||
                                !PFMgr.Inst.m_DailyFood.IsHaveMaterial(m_nSideIndex, 1))
                            {
                                if (-1 != nFoodID)
                                    emoticon.food = -1;
                                emoticon.icon = "Icon_Ban";
                            }
                            else
                            {
                                if (-1 != nFoodID)
                                    emoticon.food = -1;
                                emoticon.icon = "Icon_Heart";
                            }
                        }
                    }
                    else
                    {
                        // Same enable and material test for the "0" friend index.
                        if (!PFMgr.Inst.m_DailyFood.IsEnableDailyFood(m_nSideIndex) ||
                            !PFMgr.Inst.m_DailyFood.IsHaveMaterial(m_nSideIndex, 1))
                        {
                            if (-1 != nFoodID)
                                emoticon.food = -1;
                            emoticon.icon = "Icon_Ban";
                        }
                        else
                        {
                            if (-1 != nFoodID)
                                emoticon.food = -1;
                            emoticon.icon = "Icon_Heart";
                        }
                    }

                    m_eState = E_STATE.Moving;
                    _GeneratePath(m_eState, false);
                }
                else
                    fWaitTime += Time.deltaTime * PFMgrOption.timeScale;
            }
            else
            {
                if (m_listPath.Count > m_nSelPath)
                {
                    Vector3 vSrcPos = m_objSprite.cachedTransform.position;
                    Vector2 ptSel = m_listPath[m_nSelPath];
                    Vector3 vDstPos = ((1 == m_listPath.Count)) ? vSrcPos : EVDAZOIsoMetric.GetSel2Pixel(PFConfig.m_ptTileSize, (int)ptSel.x, (int)ptSel.y, true);

                    bool IsCheck = false;

                    m_ptSel = ptSel;

                    if (EVDAZOMath.Moving(ref vSrcPos, vDstPos, m_fSpeed * Time.deltaTime * PFMgrOption.timeScale))
                    {
                        if (m_listPath.Count - 1 - 1 <= m_nSelPath)
                        {
                            IsWait = true;

                            ptSel = m_listPath[m_listPath.Count - 1];
                            vDstPos = EVDAZOIsoMetric.GetSel2Pixel(PFConfig.m_ptTileSize, (int)ptSel.x, (int)ptSel.y, true);

                            m_objSprite.selMotion = 0;
                            m_objSprite.selDirection = EVDAZOMath.GetDirection(m_objSprite.cachedTransform.position, vDstPos);
                        }
                        else
                        {
                            ++m_nSelPath;

                            S_Place stPlace;
                            PFMgr.Inst.m_Interior.GetPlaceData(m_nSideIndex, out stPlace);

                            if ((stSrcPlace.nX != stPlace.nX) || (stSrcPlace.nY != stPlace.nY) || (stSrcPlace.nDir != stPlace.nDir))
                            {
                                m_listPath = m_listChairPath;
                                _GeneratePath(m_eState, true);
                                stSrcPlace = stPlace;
                            }
                        }
                    }
                    else
                    {
                        m_objSprite.selMotion = 1;
                        m_objSprite.selDirection = EVDAZOMath.GetDirection(m_objSprite.cachedTransform.position, vDstPos);

                        IsCheck = true;
                    }

                    _SetPos(vSrcPos, IsCheck);
                }

                _CheckPath();
            }

            yield return new WaitForEndOfFrame();
        }

        if ((null != m_objectEmoticon) && (-1 == m_objectEmoticon.food))
        {
            while (m_objectEmoticon.gameObject.activeSelf)
                yield return null;

            m_objectEmoticon = null;

            if (-1 != nFoodID)
                emoticon.food = nFoodID;
        }

        _NextState(m_eState.ToString());
    }
    //--------------------------------------------------------------------------------
    private IEnumerator SitState()
    {
        int nFoodID = (null != m_objectEmoticon) ? m_objectEmoticon.food : -1;
        S_Place stPlace;

        // Seats the guest on the last path point, the chair tile, facing the chair's direction,
        // with the shadow hidden.
        if (PFMgr.Inst.m_Interior.GetPlaceData(m_nChairIndex, out stPlace))
        {
            _ShowShadow(false);

            if ((null != m_listPath) && (0 < m_listPath.Count))
                _RePositionSitChar(m_listPath[m_listPath.Count - 1], stPlace.nDir);

            m_objSprite.selMotion = 2;

            m_stChair = PFMgr.Inst.m_Interior.FindChair(m_nChairIndex);

            // A restored guest jumps to the end of the sit animation instead of playing it.
            if (E_STATE.Total != m_eReserveState)
            {
                if (1 == m_objSprite.selAniDirection)
                    m_objSprite.animator.Play("Guest-Sit-B", 0, 1.0f);
                else
                    m_objSprite.animator.Play("Guest-Sit-F", 0, 1.0f);
            }
        }
        else
        {
            m_eState = E_STATE.Delete;
            PFMgr.Inst.m_NPC.SetGroupState(m_nGroupIndex, !m_IsGroupMain, (int)m_eState);
        }

        yield return new WaitForEndOfFrame();

        // Only a seated guest plays the transition and re-aligns; a deleted one falls through.
        if (m_eState == E_STATE.Sit)
        {
            yield return StartCoroutine(AnimationTransitionState());

            _RePositionChar();
        }

        if (E_STATE.Total == m_eReserveState)
        {
            if (m_eState == E_STATE.Sit)
            {
                S_ItemXML stItem;

                // A fresh guest shows a good icon when the chair item, or failing that the table
                // item, is marked for its people type. stPlace is overwritten with the table data
                // in the second test.
                if ((PFXmlMgr.Inst.m_xmlItem.GetItem(stPlace.nId, out stItem) && (m_ePeople == stItem.ePeople)) ||
                    (PFMgr.Inst.m_Interior.GetPlaceData(m_nTableIndex, out stPlace) &&
                    PFXmlMgr.Inst.m_xmlItem.GetItem(stPlace.nId, out stItem) && (m_ePeople == stItem.ePeople)))
                {
                    if (-1 != nFoodID)
                        emoticon.food = -1;
                    emoticon.icon = "Icon_Good";
                }
            }

            if ((null != m_objectEmoticon) && (-1 == m_objectEmoticon.food))
            {
                while (m_objectEmoticon.gameObject.activeSelf)
                    yield return null;

                m_objectEmoticon = null;

                if (-1 != nFoodID)
                    emoticon.food = nFoodID;
            }
        }

        if (E_STATE.Sit == m_eState)
        {
            // A seated follower calls SetSubOtherState for its group before ordering.
            if ((0 != m_nGroupIndex) && (!m_IsGroupMain))
                PFMgr.Inst.m_NPC.SetSubOtherState(m_nGroupIndex);

            m_eState = E_STATE.Order;
        }

        // A guest restored while eating goes straight to Eat.
        if (E_STATE.Eat == m_eReserveState)
            m_eState = E_STATE.Eat;

        _NextState(m_eState.ToString());
    }
    //--------------------------------------------------------------------------------
    private IEnumerator StandState()
    {
        float fTime = 0.0f;

        // A leader that did not cancel clears the table food and pays, but only when
        // m_Friend.index is "0". It then adds a worker order with state 4 for the table.
        if (m_IsGroupMain && (false == m_IsOrderCancel))
        {
            S_Table stTable = PFMgr.Inst.m_Interior.FindTable(m_nTableIndex);
            
            if ((null != stTable) && (null != stTable.m_objectFood))
                stTable.objectFood.id = 0;
            if ("0" == PFMgr.Inst.m_Friend.index)
                PFMgr.Inst.m_NPC.SetGuestPay(m_nFoodID, m_nPrice, amount, m_nIndex);
            
            S_WorkerOrder stData = new S_WorkerOrder();

            stData.nState = 4;
            stData.nTableIndex = m_nTableIndex;

            m_eSelServing = PFMgr.Inst.m_NPC.GetOrderServing();
            PFMgr.Inst.m_NPC.AddOrder(m_eSelServing, stData);
        }

        // Restores the chair path stashed by a detour, so the walk out follows it.
        if (null != m_listChairPath)
        {
            m_listPath = m_listChairPath;
            m_listChairPath = null;
        }
        // Plays the stand-up motion to its end before standing idle.
        m_objSprite.selMotion = 3;
        yield return new WaitForEndOfFrame();
        while (false == m_objSprite.isEndAnimation)
            yield return null;
        m_objSprite.selMotion = 0;

        yield return new WaitForEndOfFrame();

        _RePositionChar();
        _ShowShadow(true);

        if ((null == m_listPath) || (0 == m_listPath.Count))
            m_listPath = PFMgr.Inst.m_Interior.GetChairPath(m_nPathIndex);

        // Places the guest on the tile before the chair. Moving, walking backwards from Count - 2,
        // then starts from the guest's own position.
        if ((null != m_listPath) && (1 < m_listPath.Count))
        {
            Vector2 ptSel = m_listPath[m_listPath.Count - 2];
            Vector3 vPos = EVDAZOIsoMetric.GetSel2Pixel(PFConfig.m_ptTileSize, (int)ptSel.x, (int)ptSel.y, true);

            m_objSprite.cachedTransform.position = vPos;
            m_objSprite.selDirection = EVDAZOMath.GetDirection(m_objSprite.cachedTransform.position, vPos);
        }

        // With m_IsReturn set by the caller, Moving walks back to the door.
        m_eState = E_STATE.Moving;

        maskImage = null;

        // Frees the chair for other guests; m_nPathIndex still holds the path.
        _ResetChair();

        yield return null;

        // Short pause: about 0.116 per 0.1 s pass at timeScale 1, so 3 passes (0.116, 0.232,
        // 0.348).
        while (0.3f >= fTime)
        {
            fTime += (Time.deltaTime + 0.1f) * PFMgrOption.timeScale;
            yield return new WaitForSeconds(0.1f);
        }

        _NextState(m_eState.ToString());
    }
    //--------------------------------------------------------------------------------
    private IEnumerator OrderState()
    {
        int nFoodID = (null != m_objectEmoticon) ? m_objectEmoticon.food : -1;
        float fTime = 0.0f;

        // A leader with a follower waits, kept aligned to its chair, until m_IsSubOtherState is
        // set. Followers skip ordering and go to waiting for food.
        if (m_IsGroupMain)
        {
            if (0 != m_nGroupIndex)
            {
                while ((E_STATE.Order == m_eState) && (!m_IsSubOtherState))
                {
                    _RePositionChar();
                    yield return new WaitForSeconds(0.1f);
                }
            }
        }
        else
            m_eState = E_STATE.WaitFood;

        // Restored guests start with 0 to 36 of the 40 s window already used, in steps of 4.
        if (E_STATE.Total != m_eReserveState)
        {
            fTime = 4 * Random.Range(0, 10);
            m_eReserveState = E_STATE.Total;
        }

        int nItemIndex = 0;

        // Ordering must succeed within 40 s of scaled time. Here fTime grows by deltaTime alone,
        // not by the extra 0.1 used in other states.
        while ((E_STATE.Order == m_eState) && (40.0f >= fTime))
        {
            // A chair whose state is no longer Default is tolerated while edit mode is active and
            // deletes the guest otherwise.
            if (m_stChair.eState != E_CHAIR_STATE.Default)
            {
                if (!PFData.Inst.inputEditMode.gameObject.activeSelf)
                {
                    m_listPath = PFMgr.Inst.m_Interior.GetChairPath(m_nPathIndex);

                    if (m_stChair.eState != E_CHAIR_STATE.Default)
                    {
                        m_eState = E_STATE.Delete;
                        PFMgr.Inst.m_NPC.SetGroupState(m_nGroupIndex, !m_IsGroupMain, (int)m_eState);
                    }
                }
            }
            else
            {
                _RePositionChar();

                // Applying a held talk motion costs one extra frame.
                if (_UpdateTalk())
                    yield return new WaitForEndOfFrame();
                // Motion 5 plays for two loops, then the guest goes back to sitting motion 2 and
                // drops the emoticon reference.
                if ((5 == m_objSprite.selMotion) && (2 <= m_objSprite.loopCount))
                {
                    m_objSprite.selMotion = 2;
                    m_objectEmoticon = null;
                }

                if (!m_IsHold)
                {
                    fTime += Time.deltaTime * PFMgrOption.timeScale;
                    // A preset food waits until the food table has it for amount portions; without
                    // one, any random food the table can serve is chosen.
                    if (-1 != m_nFoodID)
                    {
                        if (PFMgr.Inst.m_FoodTable.IsHaveTableFood(m_nFoodID, out nItemIndex, amount))
                            m_eState = E_STATE.WaitFood;
                    }
                    else if (PFMgr.Inst.m_FoodTable.GetRandomFoodTable(out m_nFoodID, out nItemIndex, amount))
                        m_eState = E_STATE.WaitFood;
                }
            }

            yield return new WaitForEndOfFrame();
        }

        if (m_IsGroupMain)
        {
            // Ordered: a worker order with state 2 carries the guest, food, amount and table.
            if (E_STATE.WaitFood == m_eState)
            {
                S_WorkerOrder stData = new S_WorkerOrder();

                stData.nGuestIndex = m_nIndex;
                stData.nFoodID = m_nFoodID;
                stData.nAmount = amount;
                stData.nState = 2;
                stData.nTableIndex = m_nTableIndex;

                m_eSelServing = PFMgr.Inst.m_NPC.GetOrderServing();
                PFMgr.Inst.m_NPC.AddOrder(m_eSelServing, stData);
            }
            else
            {
                // Timed out: the guest shows irritation, sets its cancel and return flags, and the
                // group leaves through Stand.
                emoticon.food = -1;
                emoticon.icon = "Icon_Irritation";

                m_IsOrderCancel = true;
                m_IsReturn = true;

                m_eState = E_STATE.Stand;

                PFMgr.Inst.m_NPC.DeleteOrderGuestIndex(m_eSelServing, m_nIndex);
                PFMgr.Inst.m_NPC.SetGroupDoorOut(m_nGroupIndex, (int)m_eState, false);
            }

            // Keeps the guest aligned to its chair while the icon is visible, then restores the
            // food bubble.
            if ((null != m_objectEmoticon) && (-1 == m_objectEmoticon.food))
            {
                while (m_objectEmoticon.gameObject.activeSelf)
                {
                    _RePositionChar();
                    yield return new WaitForSeconds(0.1f);
                }

                m_objectEmoticon = null;

                if (-1 != nFoodID)
                    emoticon.food = nFoodID;
            }
        }

        _NextState(m_eState.ToString());
    }
    //--------------------------------------------------------------------------------
    private IEnumerator WaitFoodState()
    {
        float fTime = 0.0f;
        
        yield return null;

        while (m_eState == E_STATE.WaitFood)
        {
            if (m_stChair.eState != E_CHAIR_STATE.Default)
            {
                if (!PFData.Inst.inputEditMode.gameObject.activeSelf)
                {
                    m_listPath = PFMgr.Inst.m_Interior.GetChairPath(m_nPathIndex);

                    if (m_stChair.eState != E_CHAIR_STATE.Default)
                    {
                        m_eState = E_STATE.Delete;
                        PFMgr.Inst.m_NPC.SetGroupState(m_nGroupIndex, !m_IsGroupMain, (int)m_eState);
                    }
                }
            }
            else
            {
                _RePositionChar();
                // The guest also leaves if its chair or table link broke.
                _CheckChairLink();

                if (_UpdateTalk())
                    yield return new WaitForEndOfFrame();
                if ((5 == m_objSprite.selMotion) && (2 <= m_objSprite.loopCount))
                {
                    m_objSprite.selMotion = 2;
                    m_objectEmoticon = null;
                }

                // Only the leader times out, and only while it is not held and m_IsOrderFood is
                // false.
                if ((!m_IsHold) && m_IsGroupMain && (!m_IsOrderFood))
                {
                    // At timeScale 1 and deltaTime 0.016, each 0.1 s pass adds 0.116, so fTime
                    // passes 40 after about 345 passes, roughly 35 s.
                    fTime += (Time.deltaTime + 0.1f) * PFMgrOption.timeScale;

                    if (40.0f < fTime)
                    {
                        emoticon.food = -1;
                        emoticon.icon = "Icon_Irritation";
                        m_eState = E_STATE.Stand;
                    }
                }
            }

            yield return new WaitForSeconds(0.1f);
        }

        // Any exit other than Eat (timeout, delete or a change from outside) cancels the order and
        // sends the group out.
        if (m_IsGroupMain && (E_STATE.Eat != m_eState))
        {
            m_IsOrderCancel = true;
            m_IsReturn = true;

            PFMgr.Inst.m_NPC.DeleteOrderGuestIndex(m_eSelServing, m_nIndex);
            PFMgr.Inst.m_NPC.SetGroupDoorOut(m_nGroupIndex, (int)m_eState, false);

            // Waits for any emoticon to hide, not only icons, before leaving.
            if ((null != m_objectEmoticon))
            {
                while (m_objectEmoticon.gameObject.activeSelf)
                {
                    _RePositionChar();
                    yield return new WaitForSeconds(0.1f);
                }

                m_objectEmoticon = null;
            }
        }

        _NextState(m_eState.ToString());
    }
    //--------------------------------------------------------------------------------
    private IEnumerator EatState()
    {
        int nFoodID = (null != m_objectEmoticon) ? m_objectEmoticon.food : -1;        
        float fTime = 0f;
        S_Table stTable = null;

        // Restored guests start with 0 to 22.5 of the 25 limit already used, in steps of 2.5.
        if (E_STATE.Total != m_eReserveState)
        {
            fTime = 2.5f * Random.Range(0, 10);
            m_eReserveState = E_STATE.Total;
        }

        if (m_IsGroupMain)
        {
            stTable = PFMgr.Inst.m_Interior.FindTable(m_nTableIndex);

			// Table is null
			if (stTable == null)
			{
				emoticon.food = -1;
				emoticon.icon = "Icon_Irritation";
				
				m_eState = E_STATE.Stand;
				PFMgr.Inst.m_NPC.SetGroupDoorOut(m_nGroupIndex, (int)m_eState, false);
				
				// This starts the Stand coroutine and ends this one, so the remaining code does
				// not run.
				_NextState(m_eState.ToString());
				yield break;
			}
			else
			{
				S_Place stPlace;

				if (PFMgr.Inst.m_Interior.GetPlaceData(m_nTableIndex, out stPlace))
				{
					// The food object is parented under the furniture entry at the table's tile
					// index, then given m_nFoodID, the default colour and shown.
					Transform tmParent = EVDAZOMap.Inst.furniture[EVDAZOIsoMetric.GetSel2TileIdx(stPlace.nX, stPlace.nY, 16)].cachedTransform;

					stTable.objectFood.parent = tmParent;
					stTable.objectFood.id = m_nFoodID;
					stTable.objectFood.imageFood.color = PFConfig.m_colorDefault;
					stTable.IsShowFood = true;

					// A heart when the served food is the one the guest showed on arrival.
					if (m_nFoodID == nFoodID)
					{
						emoticon.food = -1;
						emoticon.icon = "Icon_Heart";
					}
				}
			}
        }

        // Motion 4 is eating; the talk check below returns to it.
        m_objSprite.selMotion = 4;

        yield return new WaitForEndOfFrame();

        while (m_eState == E_STATE.Eat)
        {
            if (m_stChair.eState != E_CHAIR_STATE.Default)
            {
                if (!PFData.Inst.inputEditMode.gameObject.activeSelf)
                {
                    m_listPath = PFMgr.Inst.m_Interior.GetChairPath(m_nPathIndex);

                    if (m_stChair.eState != E_CHAIR_STATE.Default)
                    {
                        // A leader losing its seat also hides the food it was served.
                        if (m_IsGroupMain && (null != stTable) && (null != stTable.m_objectFood))
                            stTable.IsShowFood = false;

                        m_eState = E_STATE.Delete;
                        PFMgr.Inst.m_NPC.SetGroupState(m_nGroupIndex, !m_IsGroupMain, (int)m_eState);
                    }
                }
            }
            else
            {
                // A follower without a leader is deleted. continue skips the wait, and the loop
                // exits because the state is no longer Eat.
                if (0 != m_nGroupIndex)
                {
                    if (!m_IsGroupMain)
                    {
                        if (null == m_objectMain)
                        {
                            m_eState = E_STATE.Delete;
                            continue;
                        }
						else if (m_objectMain.state != E_STATE.Eat)
                        {
                            // The follower leaves with the leader once the leader stops eating.
                            m_IsReturn = true;
                            m_eState = E_STATE.Stand;
                        }
                    }
                }

                _RePositionChar();
                _CheckChairLink();

                if (_UpdateTalk())
                    yield return new WaitForEndOfFrame();
                if ((5 == m_objSprite.selMotion) && (2 <= m_objSprite.loopCount))
                {
                    m_objSprite.selMotion = 4;
                    m_objectEmoticon = null;
                }

                // The leader eats until fTime passes 25: about 216 passes of 0.116, roughly 22 s
                // at timeScale 1.
                if (!m_IsHold && m_IsGroupMain)
                {
                    fTime += (Time.deltaTime + 0.1f) * PFMgrOption.timeScale;

                    if (25.0f < fTime)
                    {
                        m_IsReturn = true;

                        m_eState = E_STATE.Stand;
                    }
                }
            }

            yield return new WaitForSeconds(0.1f);
        }

        // Only a deleted guest hides the table food here; on a normal exit the leader's Stand
        // clears the food id instead.
        if ((E_STATE.Delete == m_eState) && (null != stTable) && (null != stTable.m_objectFood))
            stTable.IsShowFood = false;

        m_objectEmoticon = null;

        _NextState(m_eState.ToString());
    }
    //--------------------------------------------------------------------------------
    private IEnumerator DeleteState()
    {
        if (null != m_objSprite)
        {
            m_objSprite.selMotion = 0;

            yield return new WaitForEndOfFrame();
        }

        // A stashed chair path means a detour was in progress; the current list is emptied before
        // the stash is dropped.
        if (null != m_listChairPath)
        {
            if (null != m_listPath)
                m_listPath.Clear();

            m_listChairPath = null;
        }

        // Frees the chair before its index is reset below.
        _ResetChair();

        m_nIndex = 0;
        m_listPath = null;
        m_nGroupIndex = 0;
        m_objectMain = null;
        m_nChairIndex = -1;
        m_nPathIndex = -1;
        m_nFoodID = -1;
        m_nPrice = 0;
        m_nTableIndex = -1;
        m_nSideIndex = -1;
        m_nSelMotion = -1;
        m_eSelServing = E_NPC.Total;
        m_ePeople = E_People.Total;
        m_IsReturn = false;
        m_IsOrderFood = false;
        m_IsOrderCancel = false;
        m_IsHold = false;
        m_IsGroupMain = false;
        m_IsSubOtherState = false;
        m_IsUpdateTalk = false;

        emoticon = null;
        maskImage = null;

        // Delete always ends in Release, which starts no further state.
        m_eState = E_STATE.Release;

        yield return null;

        _NextState(m_eState.ToString());
    }
    //--------------------------------------------------------------------------------
    private IEnumerator ReleaseState()
    {
        // Release ends the chain: only the reserve state is cleared.
        m_eReserveState = E_STATE.Total;

        yield return null;
    }
    //--------------------------------------------------------------------------------
    private bool _CheckDoor()
    {
        // Recomputes the three door positions only when the selected door tile has changed, and
        // reports that with true. The walking states use the true result to snap to the new door.
        Vector2 ptSelDoor = PFMgr.Inst.m_Interior.GetSelDoor();

        if ((m_ptSelDoorInit.x != ptSelDoor.x) || (m_ptSelDoorInit.y != ptSelDoor.y))
        {
            Vector2 ptDoor = ptSelDoor;
            Vector2 ptLayer = ptSelDoor;

            m_vDoorInitPos = EVDAZOIsoMetric.GetSel2Pixel(PFConfig.m_ptTileSize, (int)ptDoor.x, (int)ptDoor.y, true);

            // A door with negative x lies off the x edge, so the door point is clamped to x 0 and
            // the layer point to x -1; otherwise y is treated that way. For example, door (-2, 5)
            // gives door (0, 5) and layer (-1, 5), and door (3, -2) gives door (3, 0) and layer
            // (3, -1).
            if (0 > ptDoor.x)
            {
                ptDoor.x = 0;
                ptLayer.x = -1;
            }
            else
            {
                ptDoor.y = 0;
                ptLayer.y = -1;
            }

            m_vDoorPos = EVDAZOIsoMetric.GetSel2Pixel(PFConfig.m_ptTileSize, (int)ptDoor.x, (int)ptDoor.y, true);
            m_vLayerPos = EVDAZOIsoMetric.GetSel2Pixel(PFConfig.m_ptTileSize, (int)ptLayer.x, (int)ptLayer.y, true);

            m_ptSelDoorInit = ptSelDoor;

            return true;
        }

        return false;
    }
    //--------------------------------------------------------------------------------
    private void _ResetChair()
    {
        // An index of -1 is skipped, so a second call does nothing.
        if (-1 != m_nChairIndex)
        {
            PFMgr.Inst.m_Interior.ResetEnableChair(m_nChairIndex);
            m_nChairIndex = -1;
        }
    }
    //--------------------------------------------------------------------------------
    private void _CreateChairMask(Vector3 vPos, int nDir)
    {
        S_Place stPlace;
        S_ItemXML stItem;

        // Builds a mask from the chair item's atlas and mask id, at the sprite's depth and the
        // chair tile's furniture offset. The field is set directly because _RePositionSitChar has
        // already hidden the previous mask.
        if (PFMgr.Inst.m_Interior.GetPlaceData(m_nChairIndex, out stPlace) &&
            PFXmlMgr.Inst.m_xmlItem.GetItem(stPlace.nId, out stItem))
        {
            int nMapIndex = EVDAZOIsoMetric.GetSel2TileIdx(stPlace.nX, stPlace.nY, 16);

            m_MaskImage = PFMgr.Inst.m_NPC.GetChairMask(stItem.szAtlas, stPlace.nId.ToString(), stItem.dwMaskID.ToString(), m_objSprite.depth, vPos, EVDAZOMap.Inst.furniture[nMapIndex].offset, nDir);
        }
    }
    //--------------------------------------------------------------------------------
    private void _SetPos(Vector3 vPos, bool IsCheck)
    {
        // A follower closer than 48 units to its leader stands still (motion 0) and does not move
        // this frame, which keeps the two apart.
        if (IsCheck && (null != m_objectMain))
        {
            Vector3 vPosGap = m_objectMain.objSprite.cachedTransform.position - m_objSprite.cachedTransform.position;

            if (48.0f > vPosGap.magnitude)
            {
                m_objSprite.selMotion = 0;

                return;
            }
        }

        // Switches to the walking motion only when the position actually changes.
        if (IsCheck && (m_objSprite.cachedTransform.position != vPos))
            m_objSprite.selMotion = 1;

        m_objSprite.cachedTransform.position = vPos;
    }
    //--------------------------------------------------------------------------------
    private void _RePositionChar()
    {
        S_Place stPlace;

        // Re-seats the guest when the chair tile differs from m_ptSel; a missing chair deletes the
        // guest and its group.
        if (PFMgr.Inst.m_Interior.GetPlaceData(m_nChairIndex, out stPlace))
        {
            if (((int)m_ptSel.x != stPlace.nX) || ((int)m_ptSel.y != stPlace.nY))
            {
                m_ptSel.x = stPlace.nX;
                m_ptSel.y = stPlace.nY;

                _RePositionSitChar(m_ptSel, stPlace.nDir);
            }
        }
        else
        {
            m_eState = E_STATE.Delete;
            PFMgr.Inst.m_NPC.SetGroupState(m_nGroupIndex, !m_IsGroupMain, (int)m_eState);
        }
    }
    //--------------------------------------------------------------------------------
    private void _RePositionSitChar(Vector2 ptSel, int nDir)
    {
        Vector3 vPos = EVDAZOIsoMetric.GetSel2Pixel(PFConfig.m_ptTileSize, (int)ptSel.x, (int)ptSel.y, true);
        Vector3 vDstPos = vPos;
        Vector3 vLocalPos = Vector3.zero;

        m_objSprite.selDirection = nDir;

        // The old mask is hidden; only the two up-facing directions create a new one.
        maskImage = null;

        // Down-facing seats only shift the world position, by 22 on x and -11 on y. Up-facing
        // seats set a local offset of ±29 and 13, add it to the world position as well, and create
        // a chair mask with direction 0 or 1.
        switch ((EVDAZOMath.E_DIR)nDir)
        {
            case EVDAZOMath.E_DIR.LeftDown:
                {
                    vDstPos.x -= 22.0f;
                    vDstPos.y -= 11.0f;
                }
                break;
            case EVDAZOMath.E_DIR.RightDown:
                {
                    vDstPos.x += 22.0f;
                    vDstPos.y -= 11.0f;
                }
                break;
            case EVDAZOMath.E_DIR.LeftUp:
                {
                    vLocalPos.x = -29.0f;
                    vLocalPos.y = 13.0f;

                    vDstPos.x += vLocalPos.x;
                    vDstPos.y += vLocalPos.y;

                    _CreateChairMask(vPos, 0);
                }
                break;
            case EVDAZOMath.E_DIR.RightUp:
                {
                    vLocalPos.x = 29.0f;
                    vLocalPos.y = 13.0f;

                    vDstPos.x += vLocalPos.x;
                    vDstPos.y += vLocalPos.y;

                    _CreateChairMask(vPos, 1);
                }
                break;
        }

        m_objSprite.localPos = vLocalPos;
        m_objSprite.cachedTransform.position = vDstPos;
    }
    //--------------------------------------------------------------------------------
    protected E_STATE _GetRandomUse(int nDrinkRate, int nSaladRate)
    {
        // nRate runs from 0 to 9999. With (30, 30), values above 7000 pick the drink detour and
        // 4001 to 7000 the salad detour, about 30% each. An unplaced vending machine or salad
        // place falls back to Moving, not to the other detour.
        int nRate = Random.Range(0, 100 * 100);
        int nPer = 100;
        E_STATE eState = E_STATE.Moving;

        if (nRate > ((nPer - nDrinkRate) * 100))
        {
            if (PFMgr.Inst.m_VM.IsPlacement())
                eState = E_STATE.MovingDrink;
        }
        else if (nRate > ((nPer - (nDrinkRate + nSaladRate)) * 100))
        {
            if (PFMgr.Inst.m_DailyFood.IsPlacement())
                eState = E_STATE.MovingSalad;
        }

        return eState;
    }
    //--------------------------------------------------------------------------------
    private void _CheckChairLink()
    {
        // Table and chair are looked up only while their caches are empty.
        if (null == m_stSitTable)
            m_stSitTable = PFMgr.Inst.m_Interior.FindTable(m_nTableIndex);

        if (null == m_stSitChair)
            m_stSitChair = PFMgr.Inst.m_Interior.FindChair(m_nChairIndex);

        // A missing chair, or one now linked to another table, hides the food and deletes the
        // guest. It also withdraws the guest's order if a worker was assigned and sends the group
        // out.
        if ((null == m_stSitChair) || ((null != m_stSitChair) && (m_nTableIndex != m_stSitChair.nTableIndex)))
        {
            if ((null != m_stSitTable) && (null != m_stSitTable.m_objectFood))
                m_stSitTable.IsShowFood = false;

            m_eState = E_STATE.Delete;
            PFMgr.Inst.m_NPC.SetGroupState(m_nGroupIndex, !m_IsGroupMain, (int)m_eState);

            if (E_NPC.Total != m_eSelServing)
                PFMgr.Inst.m_NPC.DeleteOrderGuestIndex(m_eSelServing, m_nIndex);

            PFMgr.Inst.m_NPC.SetGroupDoorOut(m_nGroupIndex, (int)m_eState, !m_IsGroupMain);
        }
    }
    //--------------------------------------------------------------------------------
	private void _GeneratePath(E_STATE eState, bool IsOnlyPath)
    {
        int nToIndex = -1;

        // The walk always restarts at the first point of the new path.
        m_nSelPath = 0;

        // A full generate for a detour stashes the chair path and chooses a random target; an
        // only-path regenerate reuses the stored target.
        if (!IsOnlyPath)
        {
            switch (eState)
            {
                case E_STATE.Moving:
                    nToIndex = m_nChairIndex;
                    break;
                case E_STATE.MovingDrink:
                    m_listChairPath = m_listPath;
                    m_listPath = null;
                    m_nSideIndex = nToIndex = PFMgr.Inst.m_VM.FindRandomIndex();
                    break;
                case E_STATE.MovingSalad:
                    m_listChairPath = m_listPath;
                    m_listPath = null;
                    m_nSideIndex = nToIndex = PFMgr.Inst.m_DailyFood.FindRandomIndex();
                    break;
            }
        }
        else
        {
            switch (eState)
            {
                case E_STATE.Moving:
                    nToIndex = m_nChairIndex;
                    break;
                case E_STATE.MovingDrink:
                    nToIndex = m_nSideIndex;
                    break;
                case E_STATE.MovingSalad:
                    nToIndex = m_nSideIndex;
                    break;
            }
        }

        // No target: fall back to Moving. For a detour m_listPath is already null at this point,
        // which the detour loops treat as an empty path.
        if (nToIndex == -1)
        {
            m_eState = E_STATE.Moving;
            return;
        }

        // An existing list is cleared in place rather than replaced.
        if (null == m_listPath)
            m_listPath = new List<Vector2>();
        else
            m_listPath.Clear();

        S_Place stPlace;

        if (PFMgr.Inst.m_Interior.GetPlaceData(nToIndex, out stPlace))
        {
            // nCrashIndex is a cell in a 4-wide footprint grid: x = index % 4 and y = index / 4.
            // For example, 6 gives (2, 1), which is added to the place origin to form the goal.
            int nCrashIndex = PFObjectNPC.FindObjectPosition(stPlace.strCrashPos, true, m_IsGroupMain);
            Vector2 ptGoal = Vector2.zero;
            Vector2 ptFront = Vector2.zero;
            int nX = 0;
            int nY = 0;

            ptGoal.x = stPlace.nX;
            ptGoal.y = stPlace.nY;

            ptFront = ptGoal;

            if (-1 != nCrashIndex)
            {
                nX = (nCrashIndex % 4);
                nY = (nCrashIndex / 4);

                // When m_nSideIndex is not 0, the front point is one tile before the goal on x for
                // direction 0, and on y otherwise. It becomes the last path point, which the
                // walking states face while waiting.
                if (m_nSideIndex != 0)
                {
                    if (0 == stPlace.nDir)
                    {
                        ptFront.x = stPlace.nX + nX - 1;
                        ptFront.y = stPlace.nY + nY;
                    }
                    else
                    {
                        ptFront.x = stPlace.nX + nX;
                        ptFront.y = stPlace.nY + nY - 1;
                    }
                }
            }

            Vector2 ptStart = EVDAZOIsoMetric.GetPixel2Sel(PFConfig.m_ptTileSize, m_objSprite.cachedTransform.position);

            // Searches from the guest's current tile to the goal, then puts the start tile first
            // when a path was found, or for a detour even when none was.
            _GeneratePath((int)ptStart.x, (int)ptStart.y, (int)ptGoal.x + nX, (int)ptGoal.y + nY);
            if (0 < m_listPath.Count || m_listPath.Count == 0 && (eState == E_STATE.MovingDrink || eState == E_STATE.MovingSalad))
                m_listPath.Insert(0, ptStart);
            if (-1 != nCrashIndex)
                m_listPath.Add(ptFront);
        }
    }
    //--------------------------------------------------------------------------------
    private bool _UpdateTalk()
    {
        // Runs only after a motion change. While held, it applies the motion and returns true on
        // every call without clearing the flag. Once not held, it pays any skill price once, logs
        // it for quests, sends the new totals and clears the flag.
        if (m_IsUpdateTalk)
        {
            if (m_IsHold)
            {
                m_objSprite.selMotion = m_nSelMotion;
                return true;
            }

			if (0 < m_nSkillPrice)
			{
				emoticon.icon = "Icon_Heart";
				PFMgr.Inst.m_User.UpdateMoney( m_nSkillPrice, m_objSprite, null, PFData.Inst.cameraInterior);

				PFMgr.Inst.m_Quest.Update(E_Log.GetMoney, 0, m_nSkillPrice);
				PFWebSendChar.UpdateMoney(PFMgr.Inst.m_User.money, PFMgr.Inst.m_User.cash, m_nSkillPrice, 0, 0, 0);
			}

            m_IsUpdateTalk = false;
        }

        return false;
    }
    //--------------------------------------------------------------------------------
    private void _SetSpriteFrame(string strMotionF, string strMotionB, float fAniTime)
    {
        // Direction 1 plays the back variant and any other direction the front variant, from the
        // given normalized time.
        if (1 == m_objSprite.selAniDirection)
            m_objSprite.animator.Play(strMotionB, 0, fAniTime);
        else
            m_objSprite.animator.Play(strMotionF, 0, fAniTime);
    }
}
