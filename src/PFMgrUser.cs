/*
 * Holds the player's saved stats (level, exp, four like-point slots, action, social, help,
 * recommend and good points, money, cash, review counters and the daily record), each kept in a
 * SIXValueCrypt and read or written through its value. The int properties wrap these, and most
 * setters floor at zero. Load and LoadComplete prepare the values and set the loaded flag, and
 * Destroy clears it again. Update is polled with a frame delta: it checks the daily reset,
 * registers saved daily quests with PFMgr.Inst.m_Quest, completes finished ones, and sends the
 * daily timestamp once a minute. The Update* methods change a value, call PFWebSend* on level up
 * or login, and show UI: a flying drop icon for a gain or a floating label for a loss. The
 * ShowPointState* methods only show labels.
 */
using UnityEngine;

//============================================================================
//=                           PF Manager User                                =
//============================================================================
public class PFMgrUser
{
    //저장되는 데이터//
    private SIXValueCrypt m_vcLv = new SIXValueCrypt(1);
    private SIXValueCrypt m_vcExp = new SIXValueCrypt(0);
    private SIXValueCrypt m_vcExpTotal = new SIXValueCrypt(0);
    /// <summary>
    /// Four like-point slots. totalLp sums them, so changing one needs updateLikePoint set to true
    /// first.
    /// </summary>
    private SIXValueCrypt[] m_vcLikePoint = { new SIXValueCrypt(0), new SIXValueCrypt(0), new SIXValueCrypt(0), new SIXValueCrypt(0) };
    /// <summary>
    /// Action points start at 10 of 10 until LoadComplete replaces the max from config.
    /// </summary>
    private SIXValueCrypt m_vcActionPoint = new SIXValueCrypt(10);
    private SIXValueCrypt m_vcActionPointMax = new SIXValueCrypt(10);
    private SIXValueCrypt m_vcSocialPoint = new SIXValueCrypt(100);
    private SIXValueCrypt m_vcMoney = new SIXValueCrypt(10000);
    private SIXValueCrypt m_vcCash = new SIXValueCrypt(1000);
    //일일//
    private S_Daily m_stDaily;
    /// <summary>
    /// These are defaults for a fresh instance; InitDailyData later sets hp and gp from config and
    /// rp to 5.
    /// </summary>
    private SIXValueCrypt m_vcHelpPoint = new SIXValueCrypt(30);
    private SIXValueCrypt m_vcRecommendPoint = new SIXValueCrypt(5);
    //기타//
    private SIXValueCrypt m_vcWriteReview = new SIXValueCrypt(0);
    private SIXValueCrypt m_vcOpenReview = new SIXValueCrypt(0);
    private SIXValueCrypt m_vcGoodPoint = new SIXValueCrypt(5);

    /// <summary>
    /// Cached sum of m_vcLikePoint, valid only while m_IsUpdateLikePoint is false.
    /// </summary>
    private int m_nTotalLikePoint = 0;
    /// <summary>
    /// Dirty flag for the cache above. It starts true so the first totalLp read computes the sum;
    /// it is set true again by Destroy and the updateLikePoint setter.
    /// </summary>
    private bool m_IsUpdateLikePoint = true;

    /// <summary>
    /// Set by LoadComplete and cleared by Destroy; read through the loaded property.
    /// </summary>
    private bool m_IsLoaded = false;

    public PFMgrUser() { }
    public bool loaded { get { return m_IsLoaded; } }

    ~PFMgrUser() { }


    //===============================================================================
    //=                              P U B L I C                                    =
    //===============================================================================
    public int lv
    {
        // The lv setter stores the level as given, with no clamp to the max level and no change to
        // exp.
        get { return m_vcLv.value; }
        set { m_vcLv.value = value; }
    }

    public int exp
    {
        get { return m_vcExp.value; }
        set { m_vcExp.value = value; }
    }

    /// <summary>
    /// Read-only; only UpdateExp and SetExpTotal change the running total.
    /// </summary>
    public int expTotal { get { return m_vcExpTotal.value; } }

    /// <summary>
    /// Write-only; callers set this to true after changing lp entries so the next totalLp read
    /// recomputes.
    /// </summary>
    public bool updateLikePoint { set { m_IsUpdateLikePoint = value; } }
    /// <summary>
    /// The getter hands out the array itself, so edits to its entries skip the dirty flag. The
    /// setter swaps the array without marking the cache dirty either.
    /// </summary>
    public SIXValueCrypt[] lp
    {
        get { return m_vcLikePoint; }
        set { m_vcLikePoint = value; }
    }
    public int totalLp
    {
        get
        {
            // Recomputes only when dirty; otherwise the cached sum is returned untouched, even if
            // lp entries changed since.
            if (m_IsUpdateLikePoint)
            {
                m_nTotalLikePoint = 0;
                for (int i = 0; i < m_vcLikePoint.Length; i++)
                {
                    m_nTotalLikePoint += m_vcLikePoint[i].value;
                }
                m_IsUpdateLikePoint = false;
                // A read that recomputes also refreshes the state dialog's like-point display, so
                // this getter has a UI side effect once per recompute.
                PFUIDataMgr.dlgState.SetLPInfo();
            }
            return m_nTotalLikePoint;
        }
    }

    public int ap
    {
        get { return m_vcActionPoint.value; }
        // The setters floor at zero but do not cap at maxap; for example ap = -3 stores 0, and ap
        // = 15 with max 10 stores 15.
        set { m_vcActionPoint.value = Mathf.Max(0, value); }
    }

    public int maxap
    {
        get { return m_vcActionPointMax.value; }
        set { m_vcActionPointMax.value = Mathf.Max(0, value); }
    }

    public int sp
    {
        get { return m_vcSocialPoint.value; }
        set { m_vcSocialPoint.value = Mathf.Max(0, value); }
    }

    public int money
    {
        get { return m_vcMoney.value; }
        set { m_vcMoney.value = Mathf.Max(0, value); }
    }

    public int cash
    {
        get { return m_vcCash.value; }
        set { m_vcCash.value = Mathf.Max(0, value); }
    }

    public S_Daily daily
    {
        get { return m_stDaily; }
        set { m_stDaily = value; }
    }

    public int hp
    {
        get { return m_vcHelpPoint.value; }
        set { m_vcHelpPoint.value = Mathf.Max(0, value); }
    }

    public int rp
    {
        get { return m_vcRecommendPoint.value; }
        set { m_vcRecommendPoint.value = Mathf.Max(0, value); }
    }

    public int gp
    {
        get { return m_vcGoodPoint.value; }
        set { m_vcGoodPoint.value = Mathf.Max(0, value); }
    }

    public int writeReview
    {
        get { return m_vcWriteReview.value; }
        set { m_vcWriteReview.value = value; }
    }

    public int openReview
    {
        get { return m_vcOpenReview.value; }
        set { m_vcOpenReview.value = value; }
    }


    //===============================================================================
    //=                              C O M M A N D                                  =
    //===============================================================================
    public void Load()
    {
        // AP is filled to the max as it stands before LoadComplete reads the config. On a fresh
        // instance with config max 20, this gives ap 10 and maxap 20.
        m_vcActionPoint.value = m_vcActionPointMax.value;

        LoadComplete();
    }

    public void LoadComplete()
    {
        // Writes the backing field directly, so a negative config value is not floored here.
        m_vcActionPointMax.value = PFXmlMgr.Inst.m_xmlConfig.m_nMaxAP;
        m_IsLoaded = true;
    }

    public void Destroy()
    {
        // Only the like points and the two flags are reset; level, exp, currencies and daily data
        // keep their values.
        for (int i = 0; i < m_vcLikePoint.Length; i++)
        {
            m_vcLikePoint[i].value = 0;
        }
        // Marks the cache dirty so the next totalLp read recomputes the sum to 0.
        m_IsUpdateLikePoint = true;
        m_IsLoaded = false;
    }

    /// <summary>
    /// The min argument is passed to PFConfig.CalculationAPCharge to get the AP to add before the
    /// login is sent.
    /// </summary>
    public void Login(double min)
    {
        // Keeps the AP before charging, so the last argument sent is the real gain after clamping.
        // Example: ap 7, max 10 and a charge of 5 give 12, clamped to 10, so 3 is sent.
        int nCurAP = m_vcActionPoint.value;
        m_stDaily.dateTime = PFTimeManager.Inst.dateTimeNow;
        // Charging happens only below the max, so AP already above the max from items is left as
        // it is.
        if (m_vcActionPoint.value < m_vcActionPointMax.value)
        {
            m_vcActionPoint.value = m_vcActionPoint.value + PFConfig.CalculationAPCharge(min);

            m_vcActionPoint.value = Mathf.Min(m_vcActionPoint.value, m_vcActionPointMax.value);
        }

        PFWebSendChar.Login(m_stDaily.dateTime, m_vcMoney.value, m_vcActionPoint.value, 0, m_vcActionPoint.value - nCurAP);
    }

    /// <summary>
    /// Picks today's food and random people, resets daily food, restores help, good and recommend
    /// points, then calls AddDailyQuest to request new quests and send today's data.
    /// </summary>
    public void InitDailyData()
    {
        //Daily
        m_stDaily.nFoodID = PFMgr.Inst.m_FoodMastery.GetSelMakeFoodRandom(PFMgr.Inst.m_FoodMastery.cooklv, PFMgr.Inst.m_FoodMastery.totalsizeup, true);
        // Random.Range with int bounds excludes the upper bound, so the cast value is 0 to 3.
        m_stDaily.ePeople = (E_People)Random.Range(0, 4);
        PFMgr.Inst.m_DailyFood.CheckReset();
        PFMgr.Inst.m_DailyFood.enableFood = true;
        // These writes go through PFMgr.Inst.m_User rather than this, so they land on the user
        // that PFMgr holds.
        PFMgr.Inst.m_User.hp = PFXmlMgr.Inst.m_xmlConfig.m_nInitHelpPoint;
        PFMgr.Inst.m_User.gp = PFXmlMgr.Inst.m_xmlConfig.m_nInitGoodPoint;
        PFMgr.Inst.m_User.rp = 5;
        AddDailyQuest(false);
    }

    public void Update(float fDeltaTime)
    {
        // Nothing runs while m_Friend.index is anything other than "0" or while the time manager
        // reports isWait.
        if ("0" != PFMgr.Inst.m_Friend.index || true == PFTimeManager.Inst.isWait) { return; }

        bool Test = false;

        // On a daily reset, lastLogin and the daily timestamp move to now and Attend is sent.
        // Daily quests are not regenerated here.
        if (_IsDailyResetTime(PFMgr.Inst.m_Attend.lastLogin))
        {
            PFMgr.Inst.m_Attend.lastLogin = PFTimeManager.Inst.dateTimeNow;
            m_stDaily.dateTime = PFTimeManager.Inst.dateTimeNow;
            PFWebSendChar.Attend();
        }

        // Each slot with a positive quest id that is not yet marked complete is checked. Ids of 0
        // or -1 from AddDailyQuest are skipped.
        for (int i = 0; i < m_stDaily.IsQuestComplete.Length; i++)
        {
            if (false == m_stDaily.IsQuestComplete[i] && 0 < m_stDaily.nQuestID[i])
            {
                // A saved quest is registered only when its slot in questdaily is empty and
                // AddDailyQuest does not return -1. This makes registration a one-time step per
                // slot.
                if (null == PFMgr.Inst.m_Quest.questdaily[i] && -1 != PFMgr.Inst.m_Quest.AddDailyQuest(i, m_stDaily.nQuestID[i]))
                {
                    //목표 횟수를 입력한다//
                    if (null != PFMgr.Inst.m_Quest.questdaily[i])
                    {
                        for (int j = 0; j < PFMgr.Inst.m_Quest.questdaily[i].objQuest.Length; j++)
                        {
                            // Restores each objective's saved count from nQuestTarget, so progress
                            // carries across sessions.
                            PFMgr.Inst.m_Quest.questdaily[i].objQuest[j].value = m_stDaily.nQuestTarget[i, j];
                        }
                        // Records whether the quest id was already complete, then refreshes its
                        // progress row in the quest list dialog.
                        PFMgr.Inst.m_Quest.questdaily[i].IsPreComplete = PFMgr.Inst.m_Quest.IsCompleteQuest(m_stDaily.nQuestID[i]);
                        PFUIDataMgr.dlgQuestList.UpdateProgress(m_stDaily.nQuestID[i]);
                    }
                }

                // Returns after the first completion, so at most one daily quest completes per
                // Update call; later slots and the timestamp send wait for the next call.
                if (PFMgr.Inst.m_Quest.IsQuestDailyComplete(m_stDaily.nQuestID[i]))
                {
                    PFMgr.Inst.m_Quest.CompleteQuestDaily(m_stDaily.nQuestID[i], false);
                    return;
                }
            }
        }

        if (false == Test)
        {
            //일일 체크//
            if (1 <= PFTimeManager.Inst.dateTimeNow.Subtract(m_stDaily.dateTime).TotalMinutes)
            {
                // Fires once at least one minute has passed since the daily timestamp. Resetting
                // the timestamp makes the next send wait another minute.
                m_stDaily.dateTime = PFTimeManager.Inst.dateTimeNow;
                PFWebSendCook.UpdateTodayDateTime(m_stDaily.dateTime);
            }
        }
    }

    /// <summary>
    /// Returns true only when the level changed. A zero gain returns false with no server call or
    /// icon; negative gains are processed like any other value.
    /// </summary>
    public bool UpdateExp(int nAddExp, EVDAZOLayerWidget widgetTarget = null, Camera mainCamera = null)
    {
        if (0 == nAddExp)
        {
            return false;
        }

        S_Lv data;

        // The starting level is kept to detect a level change after the loop.
        int nPreLv = m_vcLv.value;
        m_vcExpTotal.value = m_vcExpTotal.value + nAddExp;
        // The running total is capped at the total exp for the config max level. The per-level exp
        // below is not capped here; the loop handles that.
        m_vcExpTotal.value = Mathf.Min(m_vcExpTotal.value, PFXmlMgr.Inst.m_xmlLvExp.GetExpTotal(PFXmlMgr.Inst.m_xmlConfig.m_nMaxLv, false));
        m_vcExp.value = m_vcExp.value + nAddExp;
        // Each pass reads the exp needed for the current level. A large gain can climb several
        // levels in one call, with each level's cost subtracted in turn. For example, from lv 3
        // with 50 exp, adding 200 against costs of 100 and 120 gives lv 5 with 30 exp left. If
        // GetData fails for the current level, the loop stops.
        while (true)
        {
            if (true == PFXmlMgr.Inst.m_xmlLvExp.GetData(m_vcLv.value, out data))
            {
                if (data.nExp <= m_vcExp.value)
                {
                    m_vcLv.value = m_vcLv.value + 1;
                    // Going past the max level pins the level at max, clears exp and ends the loop.
                    if (m_vcLv.value > PFXmlMgr.Inst.m_xmlConfig.m_nMaxLv)
                    {
                        m_vcLv.value = PFXmlMgr.Inst.m_xmlConfig.m_nMaxLv;
                        m_vcExp.value = 0;
                        break;
                    }
                    else
                    {
                        // The leftover after paying this level's cost carries into the next pass.
                        m_vcExp.value = m_vcExp.value - data.nExp;

                        // Runs with the newly reached level, so the NPC mark checks that level.
                        _SetEmployeeMark();

                        //레벨업시 결과//
                        PFMgr.Inst.m_Quest.Update(E_Log.UserLvUp, 0, 1);

                        // Each level gained queues two rewards: a Levelup reward carrying that
                        // level row's nRewardID, then an UnlockLv entry.
                        S_RewardItem stReward;
                        stReward.eType = E_RewardDlg.Levelup;
                        stReward.nRewardID = data.nRewardID;
                        stReward.nQuestID = 0;
                        stReward.nItemID = 0;
                        PFMgr.Inst.m_Reward.AddReward(stReward);

                        stReward.eType = E_RewardDlg.UnlockLv;
                        stReward.nRewardID = 0;
                        stReward.nQuestID = 0;
                        stReward.nItemID = 0;
                        PFMgr.Inst.m_Reward.AddReward(stReward);
                    }
                }
                else
                {
                    break;
                }
            }
            else
            {
                break;
            }
        }

        // On any level change, AP is refilled to the max if below it, and LevelUp is sent with the
        // total exp and the AP gained. Example: ap 4 with max 10 sends a gain of 6.
        if (nPreLv != m_vcLv.value)
        {
            int nCurAP = m_vcActionPoint.value;
            if (m_vcActionPoint.value < m_vcActionPointMax.value)
            {
                m_vcActionPoint.value = m_vcActionPointMax.value;
            }

            PFWebSendChar.LevelUp(m_vcExpTotal.value, m_vcActionPoint.value, m_vcActionPoint.value - nCurAP);
        }
        // The exp icon is spawned whenever a widget is given, with or without a level up.
        if (null != widgetTarget)
        {
            Rect rect = widgetTarget.rect;
            // The start point is the top centre of the widget rect: x is the middle of its width
            // and y is yMax.
            Vector3 vPosTemp = new Vector3(rect.x + rect.width / 2.0f, rect.yMax, 0.0f);

            PFDlgDropIcon dlg = PFUIDataMgr.GetDlgDropIcon();
            dlg.waitTime = 1.0f;
            dlg.mainCamera = mainCamera;
            dlg.icon = "DlgQuest_RewardIcon_Xp";
            dlg.dstHeight = rect.height;
            dlg.initPosRandom = vPosTemp;
            dlg.goUIIn = PFUIDataMgr.dlgState.labelExpMin.gameObject;
            dlg.valueType = PFUIDataMgr.E_DLGPOINT.Exp;
            dlg.value = nAddExp;
        }

        return !(nPreLv == m_vcLv.value);
    }

    public void UpdateMoney(int nMoney, EVDAZOLayerWidget widgetTarget = null, GameObject goTarget = null, Camera mainCamera = null)
    {
        // This overload always applies the change by passing IsUpdate as true.
        UpdateMoney(nMoney, widgetTarget, goTarget, mainCamera, true);
    }

    public void UpdateMoney(int nMoney, EVDAZOLayerWidget widgetTarget, GameObject goTarget, Camera mainCamera, bool IsUpdate)
    {
        // While ChinaSDKManager reports isReqPay, the change is dropped entirely, with no balance
        // change and no UI.
        if (ChinaSDKManager.Inst.isReqPay)
        {
            return;
        }

        if (nMoney == 0)
        {
            return;
        }

        // With IsUpdate false only the visuals run, and the balance is unchanged.
        if (IsUpdate)
        {
            money = Mathf.Max(0, m_vcMoney.value + nMoney);
        }

        // A given widget overrides goTarget, so the loss label attaches to the widget's object.
        if (null != widgetTarget)
        {
            goTarget = widgetTarget.gameObject;
        }

        // A gain shows a drop icon only when a widget is given; a gain with only goTarget shows
        // nothing. A loss shows a floating label at goTarget.
        if (0 < nMoney)
        {

            if (null != widgetTarget)
            {
                Rect rect = widgetTarget.rect;
                Vector3 vPosTemp = new Vector3(rect.x + rect.width / 2.0f, rect.yMax, 0.0f);

                PFDlgDropIcon dlg = PFUIDataMgr.GetDlgDropIcon();
                dlg.waitTime = 1.0f;
                dlg.mainCamera = mainCamera;
                dlg.icon = "Ui_Achievement_List_RewardIcon_Money";
                dlg.dstHeight = rect.height;
                dlg.initPosRandom = vPosTemp;
                dlg.goUIIn = PFUIDataMgr.dlgState.labelMoney.gameObject;
                dlg.valueType = PFUIDataMgr.E_DLGPOINT.Money;
                dlg.value = nMoney;
            }
        }
        else
        {
            if (null != goTarget)
            {
                PFDlgPointState dlg = PFUIDataMgr.GetDlgPoint(PFUIDataMgr.E_DLGPOINT.Money, goTarget, mainCamera);
                if (null != dlg)
                {
                    // nMoney is negative in this branch, so ToString already carries the minus
                    // sign, for example "-500".
                    dlg.uiLabelText.text = nMoney.ToString();
                    dlg.uiLabelText.color = PFConfig.m_colorOut;
                    dlg.foodid = 0;
                    dlg.gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Follows the UpdateMoney pattern: it is blocked while isReqPay is set, and the balance always
    /// changes.
    /// </summary>
    public void UpdateCash(int nCash, EVDAZOLayerWidget widgetTarget = null, GameObject goTarget = null, Camera mainCamera = null)
    {
        if (ChinaSDKManager.Inst.isReqPay)
        {
            return;
        }

        if (nCash == 0)
        {
            return;
        }

        // The cash setter floors the result at zero; there is no upper limit.
        cash = m_vcCash.value + nCash;

        if (null != widgetTarget)
        {
            goTarget = widgetTarget.gameObject;
        }

        if (0 < nCash)
        {

            if (null != widgetTarget)
            {
                Rect rect = widgetTarget.rect;
                Vector3 vPosTemp = new Vector3(rect.x + rect.width / 2.0f, rect.yMax, 0.0f);

                PFDlgDropIcon dlg = PFUIDataMgr.GetDlgDropIcon();
                dlg.waitTime = 1.0f;
                dlg.mainCamera = mainCamera;
                dlg.icon = "Ui_Achievement_List_RewardIcon_Cash";
                dlg.dstHeight = rect.height;
                dlg.initPosRandom = vPosTemp;
                dlg.goUIIn = PFUIDataMgr.dlgState.labelMoney.gameObject;
                dlg.valueType = PFUIDataMgr.E_DLGPOINT.Cash;
                dlg.value = nCash;
            }
        }
        else
        {
            if (null != goTarget)
            {
                PFDlgPointState dlg = PFUIDataMgr.GetDlgPoint(PFUIDataMgr.E_DLGPOINT.Cash, goTarget, mainCamera);
                if (null != dlg)
                {
                    dlg.uiLabelText.text = nCash.ToString();
                    dlg.uiLabelText.color = PFConfig.m_colorOut;
                    dlg.foodid = 0;
                    dlg.gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Social points are capped at the config max and floored at zero by the setter. Example: sp
    /// 95, max 100 and +10 gives 100. There is no isReqPay check here.
    /// </summary>
    public void UpdateSP(int nSP, EVDAZOLayerWidget widgetTarget = null, GameObject goTarget = null, Camera mainCamera = null)
    {
        if (nSP == 0)
        {
            return;
        }

        sp = System.Math.Min(m_vcSocialPoint.value + nSP, PFXmlMgr.Inst.m_xmlConfig.m_nMaxSP);

        if (null != widgetTarget)
        {
            goTarget = widgetTarget.gameObject;
        }

        if (0 < nSP)
        {

            if (null != widgetTarget)
            {
                Rect rect = widgetTarget.rect;
                Vector3 vPosTemp = new Vector3(rect.x + rect.width / 2.0f, rect.yMax, 0.0f);

                PFDlgDropIcon dlg = PFUIDataMgr.GetDlgDropIcon();
                dlg.waitTime = 1.0f;
                dlg.mainCamera = mainCamera;
                dlg.icon = "Ui_Achievement_List_RewardIcon_Social";
                dlg.dstHeight = rect.height;
                dlg.initPosRandom = vPosTemp;
                dlg.goUIIn = PFUIDataMgr.dlgState.labelSocial.gameObject;
                dlg.valueType = PFUIDataMgr.E_DLGPOINT.Social;
                dlg.value = nSP;
            }
        }
        else
        {
            if (null != goTarget)
            {
                PFDlgPointState dlg = PFUIDataMgr.GetDlgPoint(PFUIDataMgr.E_DLGPOINT.Social, goTarget, mainCamera);
                if (null != dlg)
                {
                    dlg.uiLabelText.text = nSP.ToString();
                    dlg.uiLabelText.color = PFConfig.m_colorOut;
                    dlg.foodid = 0;
                    dlg.gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Item gains and all losses add directly, floored at zero, so items can push AP past the max.
    /// Other gains apply only below the max and are capped at it. Example: ap 8, max 10 and +5 with
    /// IsItem false gives 10; at ap 10 nothing changes.
    /// </summary>
    public void UpdateAP(int nAP, EVDAZOLayerWidget widgetTarget = null, GameObject goTarget = null, Camera mainCamera = null, bool IsItem = true)
    {
        if (nAP == 0)
        {
            return;
        }

        if (IsItem || 0 > nAP)
        {
            ap = m_vcActionPoint.value + nAP;
        }

        else if (m_vcActionPointMax.value > m_vcActionPoint.value)
        {
            ap = Mathf.Min(m_vcActionPoint.value + nAP, maxap);
        }

        // The UI below still runs even when the non-item branch left AP unchanged.
        if (null != widgetTarget)
        {
            goTarget = widgetTarget.gameObject;
        }

        if (0 < nAP)
        {

            if (null != widgetTarget)
            {
                Rect rect = widgetTarget.rect;
                Vector3 vPosTemp = new Vector3(rect.x + rect.width / 2.0f, rect.yMax, 0.0f);

                PFDlgDropIcon dlg = PFUIDataMgr.GetDlgDropIcon();
                dlg.waitTime = 1.0f;
                dlg.mainCamera = mainCamera;
                dlg.icon = "Icon_Energy";
                dlg.dstHeight = rect.height;
                dlg.initPosRandom = vPosTemp;
                dlg.goUIIn = PFUIDataMgr.dlgState.labelSocial.gameObject;
                dlg.valueType = PFUIDataMgr.E_DLGPOINT.Action;
                dlg.value = nAP;
            }
        }
        else
        {
            if (null != goTarget)
            {
                PFDlgPointState dlg = PFUIDataMgr.GetDlgPoint(PFUIDataMgr.E_DLGPOINT.Action, goTarget, mainCamera);
                if (null != dlg)
                {
                    dlg.uiLabelText.text = nAP.ToString();
                    dlg.uiLabelText.color = PFConfig.m_colorOut;
                    dlg.foodid = 0;
                    dlg.gameObject.SetActive(true);
                }
            }
        }
    }

    public void UpdateHP(int nHP, EVDAZOLayerWidget widgetTarget = null, GameObject goTarget = null, Camera mainCamera = null)
    {
        if (nHP == 0)
        {
            return;
        }

        // Help points are floored at zero and have no upper cap.
        hp = Mathf.Max(0, m_vcHelpPoint.value + nHP);

        if (null != widgetTarget)
        {
            goTarget = widgetTarget.gameObject;
        }

        if (0 < nHP)
        {

            if (null != widgetTarget)
            {
                Rect rect = widgetTarget.rect;
                Vector3 vPosTemp = new Vector3(rect.x + rect.width / 2.0f, rect.yMax, 0.0f);

                PFDlgDropIcon dlg = PFUIDataMgr.GetDlgDropIcon();
                dlg.waitTime = 1.0f;
                dlg.mainCamera = mainCamera;
                dlg.icon = "Ui_InteriorShop_Box_Social";
                dlg.dstHeight = rect.height;
                dlg.initPosRandom = vPosTemp;
                dlg.goUIIn = PFUIDataMgr.dlgState.labelSocial.gameObject;
                dlg.valueType = PFUIDataMgr.E_DLGPOINT.Action;
                dlg.value = nHP;
            }
        }
        else
        {
            if (null != goTarget)
            {
                PFDlgPointState dlg = PFUIDataMgr.GetDlgPoint(PFUIDataMgr.E_DLGPOINT.Help, goTarget, mainCamera);
                if (null != dlg)
                {
                    dlg.uiLabelText.text = nHP.ToString();
                    dlg.uiLabelText.color = PFConfig.m_colorOut;
                    dlg.foodid = 0;
                    dlg.gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Adds to the backing field directly, skipping the maxap floor at zero. The current AP is not
    /// adjusted to match.
    /// </summary>
    public void UpdateMaxAP(int nAP)
    {
        m_vcActionPointMax.value = m_vcActionPointMax.value + nAP;
    }

    /// <summary>
    /// Rebuilds level and exp from a total, starting at level 1, with no rewards, server calls or
    /// UI. Example: with level costs 100 and 120, a total of 250 gives lv 3 and exp 30.
    /// </summary>
    public void SetExpTotal(int nExp)
    {
        S_Lv data;

        m_vcLv.value = 1;
        m_vcExpTotal.value = nExp;
        m_vcExp.value = nExp;
        // The loop ends on the first level with no data, on a cost greater than the remaining exp,
        // or on passing the max level.
        while (true == PFXmlMgr.Inst.m_xmlLvExp.GetData(m_vcLv.value, out data))
        {
            if (data.nExp <= m_vcExp.value)
            {
                m_vcLv.value = m_vcLv.value + 1;
                if (m_vcLv.value > PFXmlMgr.Inst.m_xmlConfig.m_nMaxLv)
                {
                    m_vcLv.value = PFXmlMgr.Inst.m_xmlConfig.m_nMaxLv;
                    m_vcExp.value = 0;
                    break;
                }
                else
                {
                    m_vcExp.value = m_vcExp.value - data.nExp;
                }
            }
            else
            {
                break;
            }
        }
    }

    public void AddDailyQuest(bool IsSave)
    {
        // Removes the previous day's non-zero quest ids from the quest list dialog before they are
        // replaced.
        for (int i = 0; i < m_stDaily.nQuestID.Length; i++)
        {
            if (0 != m_stDaily.nQuestID[i])
            {
                PFUIDataMgr.dlgQuestList.DelQuest(m_stDaily.nQuestID[i]);
            }
        }

        for (int i = 0; i < m_stDaily.nQuestID.Length; i++)
        {
            // Passing 0 requests a new quest for slot i. The returned id is stored as is, and
            // Update later skips ids that are not positive.
            m_stDaily.nQuestID[i] = PFMgr.Inst.m_Quest.AddDailyQuest(i, 0);
            for (int j = 0; j < m_stDaily.nQuestTarget.GetLength(1); j++)
            {
                // Clears every objective target in the slot's row of the 2D array, using dimension
                // 1 for the column count.
                m_stDaily.nQuestTarget[i, j] = 0;
            }
            m_stDaily.IsQuestComplete[i] = false;
        }
        // Sends the new daily state, including the fresh quest ids and the current help and
        // recommend points.
        PFWebSendCook.TodayFood(m_stDaily.ePeople, m_stDaily.nFoodID, m_stDaily.dateTime, m_stDaily.nQuestID, PFMgr.Inst.m_User.hp, PFMgr.Inst.m_User.rp);
    }

    /// <summary>
    /// Marks only the first slot whose id matches; an id not in the list changes nothing.
    /// </summary>
    public void CompleteDailyQuest(int nQuestID)
    {
        for (int i = 0; i < m_stDaily.IsQuestComplete.Length; i++)
        {
            if (m_stDaily.nQuestID[i] == nQuestID)
            {
                m_stDaily.IsQuestComplete[i] = true;
                break;
            }
        }
    }

    public void ShowPointStateFood(int nFoodID, int nAmount, bool IsPositive, PFUIDataMgr.E_DLGPOINT eType, GameObject goTarget, Camera mainCamera)
    {
        if (null != goTarget)
        {
            PFDlgPointState dlg = PFUIDataMgr.GetDlgPoint(eType, goTarget, mainCamera);
            if (null != dlg)
            {
                // The sign comes only from IsPositive. For example, -30 with IsPositive true shows
                // "+30" in m_colorIn.
                nAmount = Mathf.Abs(nAmount);

                dlg.foodid = nFoodID;
                dlg.uiLabelText.text = (IsPositive ? "+" : "-") + nAmount.ToString();
                dlg.uiLabelText.color = IsPositive ? PFConfig.m_colorIn : PFConfig.m_colorOut;
                dlg.gameObject.SetActive(true);
            }
        }
    }

    public void ShowPointStateItem(int nItemID, int nAmount, bool IsPositive, PFUIDataMgr.E_DLGPOINT eType, GameObject goTarget, Camera mainCamera)
    {
        if (null != goTarget)
        {
            PFDlgPointState dlg = PFUIDataMgr.GetDlgPoint(eType, goTarget, mainCamera);
            S_MATERIAL data;
            // The label appears only when both the dialog and the material row are found;
            // otherwise nothing is shown.
            if (null != dlg && PFXmlMgr.Inst.m_xmlMaterial.GetData(nItemID, out data))
            {
                nAmount = Mathf.Abs(nAmount);

                dlg.image.atlas = PFResource.FindAtlas(data.szAtlas);
                dlg.image.spriteName = data.szImage;
                // After its sprite is set, the image is resized against the configured size for
                // size-up materials.
                QUADELORWidget.ReSizeImageGreat(dlg.image, PFConfig.m_ptImageSizeSizeUpMtrl);
                dlg.uiLabelText.text = (IsPositive ? "+" : "-") + nAmount.ToString();
                dlg.uiLabelText.color = IsPositive ? PFConfig.m_colorIn : PFConfig.m_colorOut;
                dlg.foodid = 0;
                dlg.gameObject.SetActive(true);
            }
        }
    }

    public void ShowPointStatePrice(int nPrice, bool IsPositive, PFUIDataMgr.E_DLGPOINT eType, GameObject goTarget, Camera mainCamera)
    {
        if (null != goTarget)
        {
            PFDlgPointState dlg = PFUIDataMgr.GetDlgPoint(eType, goTarget, mainCamera);
            if (null != dlg)
            {
                nPrice = Mathf.Abs(nPrice);
                dlg.uiLabelText.text = (IsPositive ? "+" : "-") + nPrice.ToString();
                dlg.uiLabelText.color = IsPositive ? PFConfig.m_colorIn : PFConfig.m_colorOut;
                dlg.foodid = 0;
                dlg.gameObject.SetActive(true);
            }
        }
    }

    public void ShowPointStateTime(int nTime, bool IsPositive, PFUIDataMgr.E_DLGPOINT eType, GameObject goTarget, Camera mainCamera)
    {
        if (null != goTarget)
        {
            PFDlgPointState dlg = PFUIDataMgr.GetDlgPoint(eType, goTarget, mainCamera);
            if (null != dlg)
            {
                nTime = Mathf.Abs(nTime);
                // nTime is split into seconds, and hours are dropped by the %60. Example: 150
                // gives 2 min and 30 sec and shows "2" plus TEXT_MIN; 45 shows "45" plus TEXT_SEC;
                // 3725 also shows 2 min.
                int nMin = (nTime / 60) % 60;
                int nSec = (nTime % 60);
                if (nMin == 0)
                {
                    // The sign here is the reverse of the other Show methods: IsPositive prints
                    // "-", while the colour still follows IsPositive.
                    dlg.uiLabelText.text = (IsPositive ? "-" : "+") + nSec.ToString() + PFXmlMgr.Inst.m_xmlText.GetText("TEXT_SEC");
                }
                else
                {
                    dlg.uiLabelText.text = (IsPositive ? "-" : "+") + nMin.ToString() + PFXmlMgr.Inst.m_xmlText.GetText("TEXT_MIN");
                }
                dlg.uiLabelText.color = IsPositive ? PFConfig.m_colorIn : PFConfig.m_colorOut;
                dlg.foodid = 0;
                dlg.gameObject.SetActive(true);
            }
        }
    }
    //===============================================================================
    //=                              P R I V A T E                                  =
    //===============================================================================
    private bool _IsDailyResetTime(System.DateTime dateTime)
    {
        // On a different calendar day, this returns true once the current hour reaches the reset
        // hour. On the same day, it needs the last time to be before the reset hour and now at or
        // after it. Example with reset hour 5: last 03:00 and now 06:00 the same day gives true;
        // last 23:00 yesterday and now 04:00 gives false.
        System.DateTime dateTimeNow = PFTimeManager.Inst.dateTimeNow;

        if (dateTime.Year != dateTimeNow.Year || dateTime.Month != dateTimeNow.Month || dateTime.Day != dateTimeNow.Day)
        {
            if (PFXmlMgr.Inst.m_xmlConfig.m_fDailyResetHour <= dateTimeNow.Hour)
            {
                return true;
            }
        }
        else
        {
            if (PFXmlMgr.Inst.m_xmlConfig.m_fDailyResetHour > dateTime.Hour &&
                PFXmlMgr.Inst.m_xmlConfig.m_fDailyResetHour <= dateTimeNow.Hour)
            {
                return true;
            }
        }
        return false;
    }

    private void _SetEmployeeMark()
    {
        // Sets the main UI's NPC new icon when the new level is 19, 23 or 45; other levels leave
        // it unchanged.
        int nDisplayLv = m_vcLv.value;

        if (0 < nDisplayLv)
        {
            if (0 == nDisplayLv || 
                19 == nDisplayLv || 
                0 == nDisplayLv || 
                23 == nDisplayLv || 
                45 == nDisplayLv)
            {
                PFUIDataMgr.dlgMainUI.SetNewIcon(PFDlgMainUI.E_NEW.NPC, true);
            }
        }
    }
}
