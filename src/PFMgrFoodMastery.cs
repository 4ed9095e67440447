/*
 * Tracks a mastery level, leftover exp and chosen bonus for every pizza and pasta food, and
 * derives two values from them: the size-up total, which is the sum of all mastery levels, and a
 * cook level reached by spending size-up points against the cook level table. Init builds zeroed
 * entries from the food list, SetMasteryTotal and EnableBonus can fill them, and LoadComplete then
 * computes the total and cook level without queuing rewards. During play UpdateMastery adds exp,
 * levels a food up, raises the total and passes each change on to inventory, plant pots, quests,
 * rewards, the server and the cook level. ShowReview later consumes the review flag that
 * UpdateMastery may set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

public class PFMgrFoodMastery
{
    private bool m_IsLoaded = false;

    /// <summary>
    /// Set by UpdateMastery once the review conditions hold, and cleared both when ShowReview
    /// consumes it and by LoadComplete.
    /// </summary>
    private bool m_IsReviewActive = false;

    /// <summary>
    /// Current cook level; Destroy zeroes it, and UpdateCookLv climbs from whatever value it holds.
    /// </summary>
    private SIXValueCrypt m_vcCookLv = new SIXValueCrypt(0);
    /// <summary>
    /// Size-up points not yet spent on a cook level; each cook level-up subtracts its cost from
    /// here.
    /// </summary>
    private SIXValueCrypt m_vcSizeUpPoint = new SIXValueCrypt(0);
    /// <summary>
    /// Sum of all food mastery levels, rebuilt in LoadComplete and raised by one per mastery
    /// level-up.
    /// </summary>
    private SIXValueCrypt m_vcSizeUpPointTotal = new SIXValueCrypt(0);

    /// <summary>
    /// One entry per pizza ID followed by one per pasta ID, in food list order.
    /// </summary>
    private List<S_FoodMastery> m_ListMastery = new List<S_FoodMastery>();

    //-----------------------------------------------------------------------
    public PFMgrFoodMastery()
    {
    }
    
    //-----------------------------------------------------------------------
    ~PFMgrFoodMastery()
    {
        m_ListMastery = null;
    }
    
    //-----------------------------------------------------------------------
    public bool loaded
    {
        get { return m_IsLoaded; }
    }
    
    //-----------------------------------------------------------------------
    public List<S_FoodMastery> mastery
    {
        get { return m_ListMastery; }
    }
    
    //-----------------------------------------------------------------------
    public int cooklv
    {
        get { return m_vcCookLv.value; }
        set { m_vcCookLv.value = value; }
    }

    //-----------------------------------------------------------------------
    public int totalsizeup
    {
        get { return m_vcSizeUpPointTotal.value; }
    }

    //-----------------------------------------------------------------------
    public void Load()
    {
        // Init zeroes every level before LoadComplete sums them, so levels set by SetMasteryTotal
        // only count when it runs between separate Init and LoadComplete calls.
        Init();
        LoadComplete();
    }

    //-----------------------------------------------------------------------
    public void Init()
    {
        // Clearing first means the list is always rebuilt from the food list, so foods added or
        // removed there appear or vanish here.
        m_ListMastery.Clear();
        if (0 == m_ListMastery.Count)
        {
            PFXmlFoodList.S_Type stFoodType;

            // A missing food type is skipped, so that group gets no entries and Find returns null
            // for its IDs.
            stFoodType = PFXmlMgr.Inst.m_xmlFoodList.GetFoodType(E_FOOD_TYPE.E_FOOD_PIZZA);
            if (null != stFoodType)
            {
                foreach (int nID in stFoodType.listID)
                {
                    S_FoodMastery stFoodMastery = new S_FoodMastery();

                    stFoodMastery.nFoodID = nID;
                    stFoodMastery.vcLv.value = 0;
                    stFoodMastery.vcExp.value = 0;
                    stFoodMastery.vcBonus.value = 0;

                    m_ListMastery.Add(stFoodMastery);
                }
            }

            stFoodType = PFXmlMgr.Inst.m_xmlFoodList.GetFoodType(E_FOOD_TYPE.E_FOOD_PASTA);
            if (null != stFoodType)
            {
                foreach (int nID in stFoodType.listID)
                {
                    S_FoodMastery stFoodMastery = new S_FoodMastery();

                    stFoodMastery.nFoodID = nID;
                    stFoodMastery.vcLv.value = 0;
                    stFoodMastery.vcExp.value = 0;
                    stFoodMastery.vcBonus.value = 0;

                    m_ListMastery.Add(stFoodMastery);
                }
            }
        }
        else
        {
            for (int i = 0; i < m_ListMastery.Count; i++)
            {
                m_ListMastery[i].vcLv.value = 0;
                m_ListMastery[i].vcExp.value = 0;
                m_ListMastery[i].vcBonus.value = 0;
            }
        }
    }

    //-----------------------------------------------------------------------
    public void LoadComplete()
    {
        // Running total; CheckIncInven is given every partial sum, one food at a time, so an
        // inventory threshold crossed anywhere between zero and the final total is offered.
        m_vcSizeUpPointTotal.value = 0;
        foreach (S_FoodMastery mastery in m_ListMastery)
        {
            m_vcSizeUpPointTotal.value += mastery.vcLv.value;

            PFMgr.Inst.m_FoodInven.CheckIncInven(m_vcSizeUpPointTotal.value);
        }

        // All size-up points are handed to UpdateCookLv at once; for example a total of 5 with
        // cook costs of 2 then 4 gives cook level 1 and 3 leftover points when the cook level
        // starts at 0. IsLoad true suppresses the level-up reward dialogs.
        m_vcSizeUpPoint.value = m_vcSizeUpPointTotal.value;
        UpdateCookLv(0, true);

        m_IsLoaded = true;
        m_IsReviewActive = false;
    }

    //-----------------------------------------------------------------------
    public void Destroy()
    {
        // Only the cook level and the loaded flag are reset; the mastery list, totals and review
        // flag stay until the next Init and LoadComplete.
        m_vcCookLv.value = 0;

        m_IsLoaded = false;
    }
    
    //-----------------------------------------------------------------------
    public void Update()
    {
    }

    //-----------------------------------------------------------------------
    public void SetMasteryTotal(int nFoodID, int nExp, int nBonus)
    {
        S_FoodMastery stFoodMastery = Find(nFoodID);
        if (null != stFoodMastery)
        {
            // The level is rebuilt from the given total exp: it restarts at 0 and the loop below
            // spends exp against each level's cost. The size-up total and cook level are not
            // touched here.
            stFoodMastery.vcLv.value = 0;
            stFoodMastery.vcExp.value = nExp;
            stFoodMastery.vcExpTotal.value = nExp;
            stFoodMastery.vcBonus.value = nBonus;

            S_MasteryXML stLvXml;
            if (true == PFXmlMgr.Inst.m_xmlFoodMastery.GetData(stFoodMastery.nFoodID, out stLvXml))
            {
                // Example: 35 exp with costs 10, 20 and 30 gives level 1 with 25 left, then level
                // 2 with 5 left, which is below 30. nExp needs an entry for each level reached.
                while (stLvXml.nExp[stFoodMastery.vcLv.value] <= stFoodMastery.vcExp.value)
                {
                    // A food never passes its own limit level or the global size-up maximum, and
                    // leftover exp at the cap stays in vcExp.
                    if (stLvXml.nLimitLv <= stFoodMastery.vcLv.value)
                        break;

                    stFoodMastery.vcExp.value -= stLvXml.nExp[stFoodMastery.vcLv.value];
                    stFoodMastery.vcLv.value++;

                    if (PFXmlMgr.Inst.m_xmlConfig.m_nMaxSizeupPoint <= stFoodMastery.vcLv.value)
                        break;
                }
            }
        }
    }

    //-----------------------------------------------------------------------
    public bool UpdateMastery(int nFoodID, int nExp)
    {
        S_FoodMastery stFoodMastery = Find(nFoodID);
        if (null != stFoodMastery)
        {
            // A food already at the global maximum ignores new exp entirely.
            if (PFXmlMgr.Inst.m_xmlConfig.m_nMaxSizeupPoint <= stFoodMastery.vcLv.value)
                return false;

            stFoodMastery.vcExpTotal.value += nExp;

            S_MasteryXML stLvXml;
            if (true == PFXmlMgr.Inst.m_xmlFoodMastery.GetData(stFoodMastery.nFoodID, out stLvXml))
            {
                stFoodMastery.vcExp.value += nExp;

                // One gain can level several times: 35 exp from level 0 with costs 10, 20 and 30
                // reaches level 2 with 5 kept.
                while (stLvXml.nExp[stFoodMastery.vcLv.value] <= stFoodMastery.vcExp.value)
                {
                    // At the food's limit level exp is clamped to that level's cost and false is
                    // returned; if it overshot by at least 1, the whole gain is taken back out of
                    // the running total. Example: cost 50, stored 45, gain 10 gives 55, so exp
                    // becomes 50 and the total drops by 10.
                    if (stLvXml.nLimitLv <= stFoodMastery.vcLv.value)
                    {
                        if (1 <= (stFoodMastery.vcExp.value - stLvXml.nExp[stFoodMastery.vcLv.value]))
                            stFoodMastery.vcExpTotal.value -= nExp;

                        stFoodMastery.vcExp.value = stLvXml.nExp[stFoodMastery.vcLv.value];
                        return false;
                    }

                    // A bonus value of 7 halts level-ups here with false, while the added exp
                    // stays stored in vcExp.
                    if (7 == stFoodMastery.vcBonus.value)
                        return false;

                    stFoodMastery.vcExp.value -= stLvXml.nExp[stFoodMastery.vcLv.value];
                    stFoodMastery.vcLv.value++;

                    // The total must change before the inventory, pot, daily quest and server
                    // calls below, since each of them reads the new total.
                    m_vcSizeUpPointTotal.value++;

                    _CheckExpandFoodInven();
                    _CheckExpandPlantPot();

                    _EnableDailyQuest();
                    PFWebSendChar.UpdateCookMastery(m_vcSizeUpPointTotal.value);
                    PFMgr.Inst.m_Quest.Update(E_Log.MasteryCount, 0, 0);
                    PFMgr.Inst.m_Quest.Update(E_Log.FoodMastery, nFoodID, 1);

                    // One size-up point goes to the cook level, which may queue its own level-up
                    // reward.
                    UpdateCookLv(1, false);

                    // Two dialogs are queued per level-up: the size-up for this food, then the
                    // unlock notice.
                    S_RewardItem stRewardItem;
                    stRewardItem.eType = E_RewardDlg.Sizeup;
                    stRewardItem.nRewardID = 0;
                    stRewardItem.nQuestID = 0;
                    stRewardItem.nItemID = nFoodID;
                    PFMgr.Inst.m_Reward.AddReward(stRewardItem);

                    stRewardItem.eType = E_RewardDlg.UnlockSizeLv;
                    stRewardItem.nRewardID = 0;
                    stRewardItem.nQuestID = 0;
                    stRewardItem.nItemID = 0;
                    PFMgr.Inst.m_Reward.AddReward(stRewardItem);

                    // The review prompt is armed only when no review was written, the package flag
                    // is set and the total is at least 3; it is shown later through ShowReview.
                    if ((0 == PFMgr.Inst.m_User.writeReview) && (true == PFResource.m_IsPackage) && (3 <= m_vcSizeUpPointTotal.value))
                        m_IsReviewActive = true;

                    if (PFXmlMgr.Inst.m_xmlConfig.m_nMaxSizeupPoint <= stFoodMastery.vcLv.value)
                        break;
                }

                // True means the exp was applied, whether or not a level was gained.
                return true;
            }
        }

        return false;
    }
    
    //-----------------------------------------------------------------------
    public void ShowReview()
    {
        if (false == m_IsReviewActive)
            return;

        // Clearing the flag before showing means the alert appears once per arming even if
        // ShowReview is called again.
        m_IsReviewActive = false;
        EtceteraEventListener.Inst.isReview = true;
        EtceteraAndroid.showAlert(PFXmlMgr.Inst.m_xmlText.GetText("TEXT_APP_NAME"), PFXmlMgr.Inst.m_xmlText.GetText("TEXT_REVIEW"), PFXmlMgr.Inst.m_xmlText.GetText("TEXT_OK"), PFXmlMgr.Inst.m_xmlText.GetText("TEXT_LATER"), PFXmlMgr.Inst.m_xmlText.GetText("TEXT_NO"));
    }

    //-----------------------------------------------------------------------
    public void UpdateCookLv(int nAddSizeup, bool IsLoad)
    {
        // Remembered so that outside load the class name is refreshed only when the level actually
        // changes.
        int nBeforeLv = m_vcCookLv.value;

        m_vcSizeUpPoint.value += nAddSizeup;

        S_Lv stLvXml;
        // Climbs from the current cook level while the table has a row for it and enough points
        // remain; the first missing row or unaffordable cost ends the loop.
        while (true == PFXmlMgr.Inst.m_xmlCookLvExp.GetData(m_vcCookLv.value, out stLvXml))
        {
            if (stLvXml.nExp <= m_vcSizeUpPoint.value)
            {
                m_vcCookLv.value++;

                // Passing m_nMaxGrade clamps the level back to it and discards all remaining
                // points, with no reward for that step.
                if (PFXmlMgr.Inst.m_xmlConfig.m_nMaxGrade < m_vcCookLv.value)
                {
                    m_vcCookLv.value = PFXmlMgr.Inst.m_xmlConfig.m_nMaxGrade;
                    m_vcSizeUpPoint.value = 0;
                }
                else
                {
                    // Example: 7 points with costs 3 then 5 gives one level with 4 left, then 4 <
                    // 5 stops.
                    m_vcSizeUpPoint.value -= stLvXml.nExp;

                    // Load-time level-ups add no dialog; during play each level gained queues one
                    // with that row's reward ID.
                    if (false == IsLoad)
                    {
                        S_RewardItem stRewardItem;
                        stRewardItem.eType = E_RewardDlg.CookLevelup;
                        stRewardItem.nRewardID = stLvXml.nRewardID;
                        stRewardItem.nQuestID = 0;
                        stRewardItem.nItemID = 0;
                        PFMgr.Inst.m_Reward.AddReward(stRewardItem);
                    }
                }
            }
            else
                break;
        }

        // On load the name is always set, so the UI matches the loaded level even when it did not
        // change.
        if ((true == IsLoad) || (nBeforeLv != m_vcCookLv.value))
            _SetClassName();
    }

    //-----------------------------------------------------------------------
    public S_FoodMastery Find(int nFoodID)
    {
        // Linear scan; the first entry with the ID wins and null means the food has no mastery
        // entry.
        foreach (S_FoodMastery mastery in m_ListMastery)
        {
            if (nFoodID == mastery.nFoodID)
                return mastery;
        }

        return null;
    }

    //-----------------------------------------------------------------------

    public void EnableBonus(int nFoodID, E_MasteryBonus eType, bool IsLoad)
    {
        S_FoodMastery stFoodMastery = Find(nFoodID);
        if (null != stFoodMastery)
        {
            // The bonus is stored as a running sum of enum values, so each bonus type should be
            // enabled once; IsEnableBonus gates how many picks a level allows.
            stFoodMastery.vcBonus.value += (int)eType;

            // During load the value is only restored locally; otherwise the new sum is sent to the
            // server.
            if (false == IsLoad)
                PFWebSendCook.FoodMasteryBonus(nFoodID, stFoodMastery.vcBonus.value);
        }
    }
    
    //-----------------------------------------------------------------------
    public bool IsBonus(int nFoodID, E_MasteryBonus eType)
    {
        S_FoodMastery stFoodMastery = Find(nFoodID);
        if (null != stFoodMastery)
        {
            // The stored sum is compared against exact combined values, so a bonus is reported for
            // its own value and for each combination containing it. Example: a stored MtrlPrice
            // answers true for DecMtrl and IncPrice and false for DecTime.
            E_MasteryBonus eMB = (E_MasteryBonus)stFoodMastery.vcBonus.value;
            switch (eType)
            {
                case E_MasteryBonus.DecMtrl: return (E_MasteryBonus.DecMtrl == eMB || E_MasteryBonus.MtrlTime == eMB || E_MasteryBonus.MtrlPrice == eMB || E_MasteryBonus.MtrlTimePrice == eMB);
                case E_MasteryBonus.DecTime: return (E_MasteryBonus.DecTime == eMB || E_MasteryBonus.MtrlTime == eMB || E_MasteryBonus.TimePrice == eMB || E_MasteryBonus.MtrlTimePrice == eMB);
                case E_MasteryBonus.IncPrice: return (E_MasteryBonus.IncPrice == eMB || E_MasteryBonus.TimePrice == eMB || E_MasteryBonus.MtrlPrice == eMB || E_MasteryBonus.MtrlTimePrice == eMB);
            }
        }

        // Unknown foods and any other requested type report false.
        return false;
    }
    
    //-----------------------------------------------------------------------
    public bool IsEnableBonus(int nFoodID)
    {
        S_FoodMastery stFoodMastery = Find(nFoodID);
        if (null != stFoodMastery)
        {
            S_MasteryXML stLvXml;
            if (true == PFXmlMgr.Inst.m_xmlFoodMastery.GetData(nFoodID, out stLvXml))
            {
                // Availability depends on the mastery level: at level 1 only with no bonus yet and
                // a limit above 1, at level 2 with a bonus value of 0, 1, 2 or 4 and a limit of at
                // least 2, and at level 3 unless the value is 7; other levels never allow a pick.
                switch (stFoodMastery.vcLv.value)
                {
                    case 1: 
                        if (0 == stFoodMastery.vcBonus.value && 1 < stLvXml.nLimitLv)
                            return true;
                        break;
                    case 2: 
                        if ((1 == stFoodMastery.vcBonus.value) || (2 == stFoodMastery.vcBonus.value) || (4 == stFoodMastery.vcBonus.value) || (0 == stFoodMastery.vcBonus.value))
                        {
                            if (2 <= stLvXml.nLimitLv)
                                return true;
                        }
                        break;
                    case 3: 
                        if (7 != stFoodMastery.vcBonus.value)
                            return true;
                        break;
                }
            }
        }

        return false;
    }
    
    //-----------------------------------------------------------------------
    public int GetSelMakeFoodRandom(int nCookLV, int nTotalSizeUp, bool IsAchievement)
    {
        // Below cook level 3 only pizza is chosen; from 3 on, Random.Range(0, 10000) excludes
        // 10000, so 5001 to 9999 pick pizza and 0 to 5000 pick pasta, a near even split.
        E_FOOD_TYPE eType = (true == (3 <= nCookLV)) ? ((5000 < UnityEngine.Random.Range(0, 10000)) ? E_FOOD_TYPE.E_FOOD_PIZZA : E_FOOD_TYPE.E_FOOD_PASTA) : E_FOOD_TYPE.E_FOOD_PIZZA;
        PFXmlFoodList.S_Type stFoodType = PFXmlMgr.Inst.m_xmlFoodList.GetFoodType(eType);
        int nFood = 0;
        if (stFoodType != null)
        {
            List<int> listRdm = new List<int>();
            S_FOODLIST stXml;
            for (int n = 0; n < stFoodType.listID.Count; ++n)
            {
                if (true == PFXmlMgr.Inst.m_xmlFoodList.GetData(stFoodType.listID[n], out stXml))
                {
                    // A food qualifies once the given size-up total reaches its required points; a
                    // food whose achievement is found but not yet rewarded is skipped unless
                    // IsAchievement is set, and a food with no found achievement is kept.
                    if (nTotalSizeUp >= stXml.nReqSizePt)
                    {
                        S_Achievement stAch = PFMgr.Inst.m_Achievement.Find(stXml.nAchievementID);
                        bool Ccontinue = (stAch == null) ? false : (!stAch.IsReward && !IsAchievement);
                        if (Ccontinue == true)
                            continue;
                        listRdm.Add(stXml.dwFoodID);
                    }
                }
            }

            // Uniform pick among candidates; 0 is returned when the type is missing or nothing
            // qualifies.
            if (0 < listRdm.Count)
                nFood = listRdm[UnityEngine.Random.Range(0, listRdm.Count)];
            listRdm.Clear();
            listRdm = null;
        }

        return nFood;
    }

    //-----------------------------------------------------------------------
    private void _SetClassName()
    {
        // The grade text key comes from the class table entry at the cook level index, and the
        // background name is 1-based, so cook level 0 uses Grade1.
        PFUIDataMgr.dlgState.cookClass = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_GRADE_" + PFConfig.m_strClass[m_vcCookLv.value]);
        if (0 <= m_vcCookLv.value)
            PFUIDataMgr.dlgState.gradeBG = "Ui_State_Lv_MasteryInfo_Grade" + (m_vcCookLv.value + 1).ToString();
    }

    //-----------------------------------------------------------------------
    private void _EnableDailyQuest()
    {
        // Checked after each single increment of the total, so this fires as the total reaches
        // exactly 5 during UpdateMastery; LoadComplete does not call it.
        if (m_vcSizeUpPointTotal.value == 5)
            PFMgr.Inst.m_User.AddDailyQuest(true);
    }

    //-----------------------------------------------------------------------
    private void _CheckExpandFoodInven()
    {
        // The inventory manager decides from the new total whether an expansion happened, and only
        // then is an unlock reward queued.
        if (true == PFMgr.Inst.m_FoodInven.CheckIncInven(m_vcSizeUpPointTotal.value))
        {
            S_Reward_Unlock stRewardItem;
            stRewardItem.eType = E_Reward.IncreaseFoodInven;
            stRewardItem.nItemID = 0;

            PFMgr.Inst.m_Reward.AddRewardUnlock(stRewardItem);
        }
    }

    //-----------------------------------------------------------------------
    private void _CheckExpandPlantPot()
    {
        // Same pattern as the inventory check, for plant pots.
        if (true == PFMgr.Inst.m_Plant.CheckExpandPlantPot(m_vcSizeUpPointTotal.value))
        {
            S_Reward_Unlock stRewardItem;
            stRewardItem.eType = E_Reward.UnlockPlantPot;
            stRewardItem.nItemID = 0;

            PFMgr.Inst.m_Reward.AddRewardUnlock(stRewardItem);
        }
    }
}
