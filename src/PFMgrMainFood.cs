/*
 * Manages cooking stations, the timed dishes on them and the upgrade state of each station.
 * AddPlacement files a station index into one of two placement lists, chosen by food type modulo
 * 10, and creates its upgrade record. SetCooking starts a timed dish: it spends materials, queues
 * a chef order and reports to the server. EndCooking moves the result onto a food table, grants
 * exp and mastery, and returns the station to Ready. Removing an upgraded station parks its record
 * in a free list, and PlacementUpgrade can reattach it to a new index. Records must already be
 * filled before LoadComplete runs, because it binds each record to its scene object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PFMgrMainFood
{
    bool m_IsLoaded;
    /// <summary>
    /// Holds one cooking record per station index; FindSel returns the first match, so each index
    /// is expected to appear at most once.
    /// </summary>
    List<S_MainFood> m_listMainFood = new List<S_MainFood>();
    List<S_Upgrade> m_listUpgrade = new List<S_Upgrade>();
    /// <summary>
    /// Holds upgrade records whose station was removed while it had at least one mastery level,
    /// kept sorted by CompUpgrade.
    /// </summary>
    List<S_Upgrade> m_listUpgradeFree = new List<S_Upgrade>();

    /// <summary>
    /// A scratch buffer that FindCooking clears and refills on each call, so its contents only hold
    /// until the next call.
    /// </summary>
    List<int> m_listCooking = new List<int>();
    /// <summary>
    /// Holds two lists of station indexes: slot 0 backs ovenSize and slot 1 backs gasstoveSize.
    /// </summary>
    List<int>[] m_listPlacement = new List<int>[2];

    public bool loaded { get { return m_IsLoaded; } }
    public List<S_MainFood> listMainFood { get { return m_listMainFood; } }
    public List<S_Upgrade> listUpgrade { get { return m_listUpgrade; } }
    public List<S_Upgrade> listUpgradeFree { get { return m_listUpgradeFree; } }
    public int ovenSize { get { return m_listPlacement[0].Count; } }
    public int gasstoveSize { get { return m_listPlacement[1].Count; } }

    /// <summary>
    /// The two placement lists are allocated up front so that AddPlacement, the size properties and
    /// Destroy can index them without null checks.
    /// </summary>
    public PFMgrMainFood()
    {
        for (int i = 0; i < 2; i++)
        {
            m_listPlacement[i] = new List<int>();
        }
    }
    ~PFMgrMainFood()
    {
        m_listMainFood = null;
        m_listUpgrade = null;
        m_listUpgradeFree = null;
        m_listCooking = null;
        m_listPlacement = null;
    }
    /// <summary>
    /// Adds no loading step of its own and goes straight to LoadComplete.
    /// </summary>
    public void Load()
    {
        LoadComplete();
    }
    /// <summary>
    /// For each existing record this re-reads the food definition for its nFoodID and rebinds the
    /// scene object from the station index. It also flags the object for a refresh. Only after
    /// every record is done does the loaded flag become true.
    /// </summary>
    public void LoadComplete()
    {
        for (int i = 0; i < m_listMainFood.Count; i++)
        {
            PFXmlMgr.Inst.m_xmlFoodList.GetData(m_listMainFood[i].nFoodID, out m_listMainFood[i].stFoodXml);
            m_listMainFood[i].objectMainFood = _GetObject(m_listMainFood[i].nItemIndex);
            if (null != m_listMainFood[i].objectMainFood)
            {
                m_listMainFood[i].objectMainFood.update = true;
            }
        }
        m_IsLoaded = true;
    }
    /// <summary>
    /// Empties every list in place but keeps the list objects, so the instance can be filled and
    /// loaded again afterwards.
    /// </summary>
    public void Destroy()
    {
        m_listMainFood.Clear();
        m_listUpgrade.Clear();
        m_listUpgradeFree.Clear();
        m_listCooking.Clear();
        for (int i = 0; i < 2; i++)
        {
            m_listPlacement[i].Clear();
        }
        m_IsLoaded = false;
    }
    /// <summary>
    /// The food type is mapped to a placement slot by its value modulo 10; for example, 10 maps to
    /// slot 0 and 11 to slot 1. Any other remainder would fall outside the two-element array. A
    /// repeat call for an index that is already placed does nothing.
    /// </summary>
    public void AddPlacement(E_FOOD_TYPE eFood, int nItemIndex)
    {
        int nSel = (int)eFood % 10;
        if (!m_listPlacement[nSel].Contains(nItemIndex))
        {
            m_listPlacement[nSel].Add(nItemIndex);
            // This finds the cooking record for the station or creates a new one. When there are
            // no workers, the path state is set to Success at once.
            S_MainFood temp = Find(nItemIndex, true);
            if (PFMgr.Inst.m_NPC.listWorker.Count == 0)
            {
                temp.ePathState = E_PATH_STATE.Success;
            }
            temp.objectMainFood = _GetObject(nItemIndex);

            // The new upgrade record starts with no mastery and with no upgrade running.
            S_Upgrade upgrade = new S_Upgrade();
            upgrade.nItemIndex = nItemIndex;
            upgrade.objectMainFood = temp.objectMainFood;
            upgrade.nAddMastery = 0;
            upgrade.IsUpgrade = false;

            S_Place stTemp;
            S_ItemXML stItemXml;
            // The upgrade table key is the added mastery plus the item's required cook level plus
            // 2; for example, level 3 with no mastery reads key 5. If any of the three lookups
            // fails, nItemID and nLv keep their defaults, but the record is still added.
            if (PFMgr.Inst.m_Interior.GetPlaceData(upgrade.nItemIndex, out stTemp) &&
                PFXmlMgr.Inst.m_xmlItem.GetItem(stTemp.nId, out stItemXml) &&
                PFXmlMgr.Inst.m_xmlUpgrade.GetData(upgrade.nAddMastery + stItemXml.nReqCookLv + 2 /*기본레벨이 1이니까 +1, 아이템의 레벨로 하려니까 +1(총+2)*/, out upgrade.stXml))
            {
                upgrade.nItemID = stItemXml.dwItemID;
                upgrade.nLv = stItemXml.nReqCookLv;
            }

            m_listUpgrade.Add(upgrade);
        }
    }
    /// <summary>
    /// Removes the index from its placement slot, using the same modulo-10 mapping as AddPlacement,
    /// and then handles the station's upgrade record.
    /// </summary>
    public void DeletePlacement(E_FOOD_TYPE eFood, int nItemIndex)
    {
        int nSel = (int)eFood % 10;
        m_listPlacement[nSel].Remove(nItemIndex);
        nSel = FindUpgradeSel(nItemIndex);
        if (-1 != nSel)
        {
            // Only a record with at least one mastery level is kept in the free list, marked
            // IsFree, so PlacementUpgrade can restore it later. A record with no mastery is simply
            // dropped.
            if (0 < m_listUpgrade[nSel].nAddMastery)
            {
                m_listUpgrade[nSel].IsFree = true;
                m_listUpgradeFree.Add(m_listUpgrade[nSel]);
                m_listUpgradeFree.Sort(CompUpgrade);
            }
            m_listUpgrade.RemoveAt(nSel);
        }
    }
    /// <summary>
    /// Returns a random station index from the slot for this food type, or -1 when the slot is
    /// empty. The int form of Random.Range excludes the upper bound, so every list position can be
    /// chosen.
    /// </summary>
    public int FindRandomIndex(E_FOOD_TYPE eFood)
    {
        int nSel = (int)eFood % 10;
        if (0 < m_listPlacement[nSel].Count)
        {
            return m_listPlacement[nSel][UnityEngine.Random.Range(0, m_listPlacement[nSel].Count)];
        }
        return -1;
    }
    /// <summary>
    /// Does a linear search that returns the position in the record list, not the station index; -1
    /// means there is no record.
    /// </summary>
    public int FindSel(int nItemIndex)
    {
        for (int i = 0; i < m_listMainFood.Count; i++)
        {
            if (m_listMainFood[i].nItemIndex == nItemIndex)
            {
                return i;
            }
        }
        return -1;
    }
    public S_MainFood Find(int nItemIndex)
    {
        int nSel = FindSel(nItemIndex);
        if (-1 != nSel)
        {
            return m_listMainFood[nSel];
        }
        return null;
    }
    /// <summary>
    /// With IsCreate set, a missing station gets a new record that is added to the list and
    /// returned, so the result is non-null in that case.
    /// </summary>
    public S_MainFood Find(int nItemIndex, bool IsCreate)
    {
        int nSel = FindSel(nItemIndex);
        if (-1 != nSel)
        {
            return m_listMainFood[nSel];
        }
        else if (IsCreate)
        {
            S_MainFood temp = new S_MainFood();
            temp.nItemIndex = nItemIndex;
            temp.objectMainFood = _GetObject(nItemIndex);
            m_listMainFood.Add(temp);
            return temp;
        }
        return null;
    }
    /// <summary>
    /// Picks uniformly at random among all records whose bound object is in the Cooking state, and
    /// returns that record's station index. It returns -1 when none is cooking.
    /// </summary>
    public int FindCooking(E_FOOD_TYPE eType)
    {
        m_listCooking.Clear();
        foreach (S_MainFood food in m_listMainFood)
        {
            if (null != food.objectMainFood && E_MAINFOOD_STATE.Cooking == food.objectMainFood.state)
            {
                m_listCooking.Add(food.nItemIndex);
            }
        }
        if (0 < m_listCooking.Count)
        {
            int nRand = UnityEngine.Random.Range(0, m_listCooking.Count);
            return m_listCooking[nRand];
        }
        return -1;
    }
    /// <summary>
    /// Returns the first record that is cooking the given food ID, or null if there is none.
    /// </summary>
    public S_MainFood FindCooking(int nID)
    {
        foreach (S_MainFood food in m_listMainFood)
        {
            if (null != food.objectMainFood && E_MAINFOOD_STATE.Cooking == food.objectMainFood.state
                && nID == food.nFoodID)
            {
                return food;
            }
        }
        return null;
    }
    public void SetEndDecay2End(int nID)
    {
        foreach (S_MainFood food in m_listMainFood)
        {
            // Records whose station has no scene object are skipped, since their state cannot be
            // read.
            if (nID == food.nFoodID && null != food.objectMainFood && (E_MAINFOOD_STATE.End == food.objectMainFood.state ||
                E_MAINFOOD_STATE.Decay == food.objectMainFood.state))
            {
                // Matching finished or decayed dishes get their time reset to now and their object
                // paused; ResetPause undoes the pause on every record.
                food.dateTime = PFTimeManager.Inst.dateTimeNow;
                food.objectMainFood.pause = true;
            }
        }
    }
    public void ResetPause()
    {
        foreach (S_MainFood food in m_listMainFood)
        {
            if (null != food.objectMainFood)
            {
                food.objectMainFood.pause = false;
            }
        }
    }
    /// <summary>
    /// Returns the first record of this food ID whose dish is finished or decayed, or null if there
    /// is none.
    /// </summary>
    public S_MainFood FindCookingComplete(int nID)
    {
        foreach (S_MainFood food in m_listMainFood)
        {
            if (null != food.objectMainFood && nID == food.nFoodID)
            {
                if (food.objectMainFood.state == E_MAINFOOD_STATE.End ||
                food.objectMainFood.state == E_MAINFOOD_STATE.Decay)
                {
                    return food;
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Returns the station index of the first record whose object is Ready, or -1 if no station is
    /// free.
    /// </summary>
    public int FindEmpty()
    {
        foreach (S_MainFood food in m_listMainFood)
        {
            if (null != food.objectMainFood && E_MAINFOOD_STATE.Ready == food.objectMainFood.state)
            {
                return food.nItemIndex;
            }
        }
        return -1;
    }
    /// <summary>
    /// If the station has no record yet, a blank one is added and filled in below. The food
    /// definition is read before anything else, since cook time, amount and materials all come from
    /// it.
    /// </summary>
    public void SetCooking(int nItemIndex, int nFoodID)
    {
        int nSel = FindSel(nItemIndex);
        if (-1 == nSel)
        {
            nSel = m_listMainFood.Count;
            m_listMainFood.Add(new S_MainFood());
        }
        PFXmlMgr.Inst.m_xmlFoodList.GetData(nFoodID, out m_listMainFood[nSel].stFoodXml);
        int nCookTime = m_listMainFood[nSel].stFoodXml.nCookTime;
        // Without the DecTime mastery bonus, the cook time is raised by 20% and rounded up. A
        // cook-time event then cuts it by its percentage, again rounded up. For example, 101 s
        // becomes ceil(121.2) = 122, and a 25% event gives ceil(91.5) = 92.
        if (!PFMgr.Inst.m_FoodMastery.IsBonus(nFoodID, E_MasteryBonus.DecTime))
        {
            nCookTime = Mathf.CeilToInt(nCookTime * 1.2f);
        }
        int nVal = 0;
        if (PFMgr.Inst.m_Event.IsDateIn(PFMgrEvent.E_TYPE.CookTime, out nVal, PFTimeManager.Inst.dateTimeNow))
        {
            nCookTime = Mathf.CeilToInt(nCookTime * (1 - (nVal / 100f)));
        }

        m_listMainFood[nSel].nItemIndex = nItemIndex;
        m_listMainFood[nSel].nFoodID = nFoodID;
        m_listMainFood[nSel].nAmount = m_listMainFood[nSel].stFoodXml.nAmount;
        // The finish time is now plus the adjusted seconds. This same value is sent to the server
        // and used for the push notice.
        m_listMainFood[nSel].dateTime = PFTimeManager.Inst.dateTimeNow.AddSeconds(nCookTime);
        m_listMainFood[nSel].objectMainFood = _GetObject(m_listMainFood[nSel].nItemIndex);
        if (m_listMainFood[nSel].objectMainFood)
        {
            m_listMainFood[nSel].objectMainFood.update = true;
        }

        // Pizza goes to the pizza chef and every other food type goes to the pasta chef, with an
        // order carrying the station index and state 2.
        S_WorkerOrder stWorderOrder = new S_WorkerOrder();
        E_NPC eNPC = E_NPC.PizzaChef;
        if (E_FOOD_TYPE.E_FOOD_PIZZA == m_listMainFood[nSel].stFoodXml.eType)
        {
            eNPC = E_NPC.PizzaChef;
        }
        else
        {
            eNPC = E_NPC.PastaChef;
        }
        stWorderOrder.nObjIndex = nItemIndex;
        stWorderOrder.nState = 2;
        PFMgr.Inst.m_NPC.AddOrder(eNPC, stWorderOrder);

        // The five slots match the five ID and amount pairs sent to the server. Slots for zero
        // material IDs stay 0, and the definition is expected to list at most five materials.
        int[] nMaterialID = new int[5];
        int[] nMaterialAmount = new int[5];
        for (int i = 0; i < m_listMainFood[nSel].stFoodXml.nReqMaterialID.Length; i++)
        {
            if (0 != m_listMainFood[nSel].stFoodXml.nReqMaterialID[i])
            {
                // Each material amount goes through three adjustments. It gets +20% (rounded up)
                // without the DecMtrl bonus, then the event discount (rounded up), then the chef's
                // Brain skill factor (rounded down, with a floor of 1). For example, 3 becomes 4,
                // a 50% event makes it 2, and a 0.3 factor gives 0, which is raised to 1.
                int nMtrl = m_listMainFood[nSel].stFoodXml.nReqMaterialAmount[i];
                if (!PFMgr.Inst.m_FoodMastery.IsBonus(nFoodID, E_MasteryBonus.DecMtrl))
                {
                    nMtrl = Mathf.CeilToInt(nMtrl * 1.2f);
                }
                nVal = 0;
                if (PFMgr.Inst.m_Event.IsDateIn(PFMgrEvent.E_TYPE.Material, out nVal, PFTimeManager.Inst.dateTimeNow))
                {
                    nMtrl = Mathf.CeilToInt(nMtrl * (1 - (nVal / 100f)));
                }

                float fVal = 1f;
                bool IsSpell = (E_NPC.PizzaChef == eNPC) ? PFMgr.Inst.m_NPC.objectPizzaCook.skill.IsSpell(E_NPC_SKILL.Brain, out fVal)
                    : PFMgr.Inst.m_NPC.objectPastaCook.skill.IsSpell(E_NPC_SKILL.Brain, out fVal);
                if (IsSpell)
                {
                    nMtrl = Mathf.FloorToInt((nMtrl * fVal));
                    nMtrl = Mathf.Max(1, nMtrl);
                }

                // The adjusted amount is taken from the inventory, and the amount left afterwards
                // is what gets reported.
                PFMgr.Inst.m_FoodInven.UpdateItem(m_listMainFood[nSel].stFoodXml.nReqMaterialID[i], -nMtrl);
                nMaterialID[i] = m_listMainFood[nSel].stFoodXml.nReqMaterialID[i];
                nMaterialAmount[i] = PFMgr.Inst.m_FoodInven.FindItemAmount(nMaterialID[i]);
            }
        }

        PFWebSendCook.MainFood(nItemIndex, nFoodID,
            m_listMainFood[nSel].nAmount, m_listMainFood[nSel].dateTime,
            nMaterialID[0], nMaterialAmount[0],
            nMaterialID[1], nMaterialAmount[1],
            nMaterialID[2], nMaterialAmount[2],
            nMaterialID[3], nMaterialAmount[3],
            nMaterialID[4], nMaterialAmount[4]);

        _SendPushMessage(nItemIndex, nSel, m_listMainFood[nSel].dateTime);
    }
    /// <summary>
    /// Does nothing unless the station has a record. Otherwise it queues a state-3 chef order that
    /// carries the table, the food and the amount, and puts the food on the table. The AP cost is
    /// 1, or 0 during the tutorial.
    /// </summary>
    public void EndCooking(int nItemIndex, int nFoodTableIndex)
    {
        int nSel = FindSel(nItemIndex);
        if (-1 != nSel)
        {
            S_WorkerOrder stWorderOrder = new S_WorkerOrder();
            E_NPC eNPC = E_NPC.PizzaChef;
            if (E_FOOD_TYPE.E_FOOD_PIZZA == m_listMainFood[nSel].stFoodXml.eType)
            {
                eNPC = E_NPC.PizzaChef;
            }
            else
            {
                eNPC = E_NPC.PastaChef;
            }
            stWorderOrder.nObjIndex = nItemIndex;
            stWorderOrder.nTableIndex = nFoodTableIndex;
            stWorderOrder.nFoodID = m_listMainFood[nSel].nFoodID;
            stWorderOrder.nState = 3;
            stWorderOrder.nAmount = m_listMainFood[nSel].stFoodXml.nAmount;
            PFMgr.Inst.m_NPC.AddOrder(eNPC, stWorderOrder);

            int nAmount = PFMgr.Inst.m_FoodTable.UpdateFoodTable(nFoodTableIndex, m_listMainFood[nSel].nFoodID, m_listMainFood[nSel].stFoodXml.nAmount);
            PFMgr.Inst.m_User.UpdateAP(PFMgr.Inst.m_Tutorial.play ? 0 : -1, m_listMainFood[nSel].objectMainFood.image, null, PFData.Inst.cameraInterior, false);

            // A GetExp event raises exp by its percentage, rounded up; for example, 40 exp with a
            // 25% event gives 50.
            int nExp = m_listMainFood[nSel].stFoodXml.nExp;
            int nVal = 0;
            if (PFMgr.Inst.m_Event.IsDateIn(PFMgrEvent.E_TYPE.GetExp, out nVal, PFTimeManager.Inst.dateTimeNow))
            {
                nExp = Mathf.CeilToInt(nExp * (1 + (nVal / 100f)));
            }
            // Total exp is captured before UpdateExp so the server is told the exp actually
            // gained, as the difference from the new total.
            int nExpOld = PFMgr.Inst.m_User.expTotal;

            PFMgr.Inst.m_FoodMastery.UpdateMastery(m_listMainFood[nSel].nFoodID, 1);
            PFMgr.Inst.m_User.UpdateExp(nExp, m_listMainFood[nSel].objectMainFood.image, PFData.Inst.cameraInterior);

            S_FoodMastery foodMastery = PFMgr.Inst.m_FoodMastery.Find(m_listMainFood[nSel].nFoodID);

            PFWebSendCook.MainFoodHarvest(nItemIndex, m_listMainFood[nSel].nFoodID, nFoodTableIndex, m_listMainFood[nSel].nFoodID, nAmount,
                foodMastery.vcExpTotal.value, PFMgr.Inst.m_User.expTotal,
                PFMgr.Inst.m_User.ap, (PFMgr.Inst.m_User.expTotal - nExpOld));

            // Quest progress is logged while nFoodID still holds the finished dish, because the
            // lines after this clear it.
            _Log(nSel);

            // Setting nFoodID to 0 marks the station idle, which SendPushMessage relies on to skip
            // it.
            m_listMainFood[nSel].nItemIndex = nItemIndex;
            m_listMainFood[nSel].nFoodID = 0;
            m_listMainFood[nSel].objectMainFood.state = E_MAINFOOD_STATE.Ready;
            if (null != m_listMainFood[nSel].objectMainFood)
            {
                m_listMainFood[nSel].objectMainFood.update = true;
            }
        }
    }
    /// <summary>
    /// When not in the tutorial and AP is at or below zero, this shows the AP help and a purchase
    /// popup and stops. No record is touched in that case.
    /// </summary>
    public void DecayFood(int nItemIndex, bool IsUseAP)
    {
        if (!PFMgr.Inst.m_Tutorial.play && 0 >= PFMgr.Inst.m_User.ap)
        {
            PFMgr.Inst.m_Help.ShowHelpSimple(80 /*AP 부족*/);
            PFUIDataMgr.dlgPopupSocialMsgOK.price = 1;
            PFUIDataMgr.dlgPopupSocialMsgOK.popType = 17;
            PFUIDataMgr.dlgPopupSocialMsgOK.SetText(string.Empty);
            PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;
            return;
        }

        int nSel = FindSel(nItemIndex);
        if (-1 != nSel)
        {
            // AP is charged only when the caller asks for it, and is free during the tutorial. The
            // station is then cleared to idle and Ready, as in EndCooking.
            if (IsUseAP)
            {
                PFMgr.Inst.m_User.UpdateAP(PFMgr.Inst.m_Tutorial.play? 0 : -1, m_listMainFood[nSel].objectMainFood.image, null, PFData.Inst.cameraInterior, false);
            }
            m_listMainFood[nSel].nItemIndex = nItemIndex;
            m_listMainFood[nSel].nFoodID = 0;
            m_listMainFood[nSel].objectMainFood.state = E_MAINFOOD_STATE.Ready;
            if (null != m_listMainFood[nSel].objectMainFood)
            {
                m_listMainFood[nSel].objectMainFood.update = true;
            }
            PFWebSendCook.MainFoodDrop(nItemIndex, PFMgr.Inst.m_User.ap);
        }
    }
    /// <summary>
    /// Makes the dish due at once by setting its time to now. It charges 1 cash (0 during the
    /// tutorial) and reports the new time along with a tutorial flag.
    /// </summary>
    public void RecycleFood(int nItemIndex)
    {
        int nSel = FindSel(nItemIndex);
        if (-1 != nSel)
        {
            m_listMainFood[nSel].dateTime = PFTimeManager.Inst.dateTimeNow;
            if (null != m_listMainFood[nSel].objectMainFood)
            {
                m_listMainFood[nSel].objectMainFood.update = true;
            }

            PFMgr.Inst.m_User.UpdateCash(PFMgr.Inst.m_Tutorial.play ? 0 : -1);

            PFWebSendCook.MainFoodReduceTime(nItemIndex, m_listMainFood[nSel].dateTime, 0 , 0,
                PFMgr.Inst.m_User.cash, PFMgr.Inst.m_Tutorial.play ? 0 : 1);
        }
    }
    /// <summary>
    /// A station with an upgrade running has its upgrade timer reduced; otherwise the cooking timer
    /// is reduced.
    /// </summary>
    public void SetReduceTime(int nItemIndex, int nItemID, int nCash)
    {
        S_Upgrade upgrade = FindUpgrade(nItemIndex);
        if (null != upgrade && upgrade.IsUpgrade)
        {
            S_ItemUseXml stXml;
            // A valid time item is consumed and moves the due time earlier by the smaller of the
            // remaining seconds and the item's nData1. For example, 300 s left with 120 gives 180
            // s left, and 60 s left finishes at now. Without a valid item, the time jumps to now
            // and nCash is charged.
            if (0 != nItemID && PFXmlMgr.Inst.m_xmlItemUse.GetData(nItemID, out stXml))
            {
                PFMgr.Inst.m_Interior.DeleteInven(nItemID);
                TimeSpan timeSpan = upgrade.dateTime.Subtract(PFTimeManager.Inst.dateTimeNow);
                int nTemp = (int)timeSpan.TotalSeconds;
                int nTemp2 = (nTemp < stXml.nData1) ? nTemp : stXml.nData1;
                upgrade.dateTime = upgrade.dateTime.AddSeconds(-nTemp2);
            }
            else
            {
                upgrade.dateTime = PFTimeManager.Inst.dateTimeNow;
                PFMgr.Inst.m_User.UpdateCash(-nCash);
            }
            PFWebSendCook.MainFoodUpgradeReduceTime(nItemIndex, upgrade.dateTime, nItemID, PFMgr.Inst.m_Interior.FindInvenItemAmount(nItemID),
                PFMgr.Inst.m_User.cash, nCash);

            // The upgrade notice is rescheduled for the new due time. In the cooking branch below,
            // nCash is charged whether or not an item was used.
            _SendPushMessageUpgrade(nItemIndex, FindUpgradeSel(nItemIndex), upgrade.dateTime, upgrade.stXml.nID);
        }
        else
        {
            int nSel = FindSel(nItemIndex);
            if (-1 != nSel)
            {
                S_ItemUseXml stXml;
                if (0 != nItemID && PFXmlMgr.Inst.m_xmlItemUse.GetData(nItemID, out stXml))
                {
                    PFMgr.Inst.m_Interior.DeleteInven(nItemID);
                    TimeSpan timeSpan = m_listMainFood[nSel].dateTime.Subtract(PFTimeManager.Inst.dateTimeNow);
                    int nTemp = (int)timeSpan.TotalSeconds;
                    int nTemp2 = (nTemp < stXml.nData1) ? nTemp : stXml.nData1;
                    m_listMainFood[nSel].dateTime = m_listMainFood[nSel].dateTime.AddSeconds(-nTemp2);
                }
                else
                {
                    m_listMainFood[nSel].dateTime = PFTimeManager.Inst.dateTimeNow;
                }
                if (null != m_listMainFood[nSel].objectMainFood)
                {
                    m_listMainFood[nSel].objectMainFood.update = true;
                }
                PFMgr.Inst.m_User.UpdateCash(-nCash);
                PFWebSendCook.MainFoodReduceTime(nItemIndex, m_listMainFood[nSel].dateTime, nItemID, PFMgr.Inst.m_Interior.FindInvenItemAmount(nItemID),
                    PFMgr.Inst.m_User.cash, nCash);

                _SendPushMessage(nItemIndex, nSel, m_listMainFood[nSel].dateTime);
            }
        }
    }
    /// <summary>
    /// A change that would take the amount below zero is ignored; for example, amount 2 with -3
    /// leaves 2 and sends nothing to the server.
    /// </summary>
    public void UpdateFoodAmount(int nItemIndex, int nAmount)
    {
        int nSel = FindSel(nItemIndex);
        if (-1 != nSel && 0 <= m_listMainFood[nSel].nAmount + nAmount)
        {
            m_listMainFood[nSel].nAmount += nAmount;

            PFWebSendCook.MainFoodAmount(nItemIndex, m_listMainFood[nSel].nAmount);
        }
    }
    /// <summary>
    /// The upgrade table key is nAddMastery + nLv + 2, the same formula AddPlacement uses, so the
    /// stored row matches the current level. If the row is missing, nothing starts and no money is
    /// spent.
    /// </summary>
    public void SetStartUpgrade(int nItemIndex)
    {
        int nSel = FindUpgradeSel(nItemIndex);
        if (-1 == nSel)
        {
            return;
        }
        if (PFXmlMgr.Inst.m_xmlUpgrade.GetData(m_listUpgrade[nSel].nAddMastery + m_listUpgrade[nSel].nLv + 2, out m_listUpgrade[nSel].stXml))
        {
            m_listUpgrade[nSel].dateTime = PFTimeManager.Inst.dateTimeNow.AddSeconds(m_listUpgrade[nSel].stXml.nTime);
            m_listUpgrade[nSel].IsUpgrade = true;
            m_listUpgrade[nSel].objectMainFood.update = true;
            PFMgr.Inst.m_User.UpdateMoney(-m_listUpgrade[nSel].stXml.nPrice);

            PFWebSendCook.MainToolUpgrade(nItemIndex, m_listUpgrade[nSel].IsUpgrade, m_listUpgrade[nSel].dateTime, PFMgr.Inst.m_User.money,
                m_listUpgrade[nSel].nItemID, m_listUpgrade[nSel].stXml.nPrice);

            // The upgrade notice is only scheduled here when the first message toggle in the
            // options dialog is on.
            if (PFUIDataMgr.dlgOption.toggleMsg[0])
            {
                _SendPushMessageUpgrade(nItemIndex, nSel, m_listUpgrade[nSel].dateTime, m_listUpgrade[nSel].stXml.nID);
            }
        }
    }
    /// <summary>
    /// A station already at the configured max grade is left as is; its upgrade flag is not
    /// cleared. Otherwise mastery rises by one, capped at the max. The flag is cleared, the table
    /// row is refreshed for the new level, and the station is set to Ready.
    /// </summary>
    public void EndUpgrade(int nItemIndex)
    {
        int nSel = FindUpgradeSel(nItemIndex);
        if (-1 != nSel)
        {
            if (m_listUpgrade[nSel].nAddMastery >= PFXmlMgr.Inst.m_xmlConfig.m_nMaxGrade)
            {
                return;
            }
            m_listUpgrade[nSel].nAddMastery++;

            if (m_listUpgrade[nSel].nAddMastery > PFXmlMgr.Inst.m_xmlConfig.m_nMaxGrade)
            {
                m_listUpgrade[nSel].nAddMastery = PFXmlMgr.Inst.m_xmlConfig.m_nMaxGrade;
            }

            m_listUpgrade[nSel].IsUpgrade = false;
            PFXmlMgr.Inst.m_xmlUpgrade.GetData(m_listUpgrade[nSel].nLv + m_listUpgrade[nSel].nAddMastery + 2, out m_listUpgrade[nSel].stXml);
            m_listUpgrade[nSel].objectMainFood.state = E_MAINFOOD_STATE.Ready;

            PFWebSendCook.MainToolUpgradeDone(nItemIndex, m_listUpgrade[nSel].IsUpgrade, m_listUpgrade[nSel].nAddMastery);
            PFMgr.Inst.m_Quest.Update(E_Log.MainFoodUpgrade, 0, 1);
        }
    }
    /// <summary>
    /// Looks for a free record with the same item ID and mastery. If the new station has no upgrade
    /// record, the free record is moved in. If it already has one, that record is overwritten with
    /// the level, index and mastery instead. Either way the free entry is removed. A mastery of
    /// zero or below does nothing.
    /// </summary>
    public void PlacementUpgrade(int nNewItemIndex, int nItemID, int nMastery)
    {
        if (0 >= nMastery)
        {
            return;
        }
        for (int i = 0; i < m_listUpgradeFree.Count; i++)
        {
            if (m_listUpgradeFree[i].nItemID == nItemID && m_listUpgradeFree[i].nAddMastery == nMastery)
            {
                int nSel = FindUpgradeSel(nNewItemIndex);
                if (-1 == nSel)
                {
                    m_listUpgrade.Add(m_listUpgradeFree[i]);
                    nSel = m_listUpgrade.Count - 1;
                }
                S_ItemXML stXml;
                if (PFXmlMgr.Inst.m_xmlItem.GetItem(m_listUpgrade[nSel].nItemID, out stXml))
                {
                    m_listUpgrade[nSel].nLv = stXml.nReqCookLv;
                    m_listUpgrade[nSel].nItemIndex = nNewItemIndex;
                    m_listUpgrade[nSel].nAddMastery = nMastery;
                    m_listUpgrade[nSel].objectMainFood = _GetObject(nNewItemIndex);
                    m_listUpgrade[nSel].IsFree = false;
                    PFXmlMgr.Inst.m_xmlUpgrade.GetData(m_listUpgrade[nSel].nLv + m_listUpgrade[nSel].nAddMastery + 2, out m_listUpgrade[nSel].stXml);
                }
                m_listUpgradeFree.RemoveAt(i);
                return;
            }
        }
    }
    /// <summary>
    /// Lists the mastery level of each free record for this item ID, with repeats kept, in the
    /// list's sorted order.
    /// </summary>
    public List<int> FindUpgradeID(int nItemID)
    {
        List<int> temp = new List<int>();
        foreach (S_Upgrade up in m_listUpgradeFree)
        {
            if (up.nItemID == nItemID)
            {
                temp.Add(up.nAddMastery);
            }
        }
        return temp;
    }
    public S_Upgrade FindUpgrade(int nItemIndex)
    {
        int nSel = FindUpgradeSel(nItemIndex);
        if (-1 != nSel)
        {
            return m_listUpgrade[nSel];
        }
        return null;
    }
    /// <summary>
    /// Does a linear search by station index that returns the position in the upgrade list, or -1.
    /// </summary>
    public int FindUpgradeSel(int nItemIndex)
    {
        for (int i = 0; i < m_listUpgrade.Count; i++)
        {
            if (m_listUpgrade[i].nItemIndex == nItemIndex)
            {
                return i;
            }
        }
        return -1;
    }
    public S_Upgrade FindUpgradeFree(int nItemID, int nMastery)
    {
        foreach (S_Upgrade up in m_listUpgradeFree)
        {
            if (up.nItemID == nItemID && up.nAddMastery == nMastery)
            {
                return up;
            }
        }
        return null;
    }
    /// <summary>
    /// Removes only the first matching free record. The loop returns right after Remove, so the
    /// list is not modified while it is still being walked.
    /// </summary>
    public void DeleteUpgradeFree(int nItemID, int nMastery)
    {
        foreach (S_Upgrade up in m_listUpgradeFree)
        {
            if (up.nItemID == nItemID && up.nAddMastery == nMastery)
            {
                m_listUpgradeFree.Remove(up);
                return;
            }
        }
    }
    public bool IsUpgrade(int nItemIndex)
    {
        int nSel = FindUpgradeSel(nItemIndex);
        if (-1 != nSel)
        {
            return m_listUpgrade[nSel].IsUpgrade;
        }
        return false;
    }
    /// <summary>
    /// Indexes outside the record list are ignored. A record with food ID 0 is idle and gets no
    /// notice.
    /// </summary>
    public void SendPushMessage(int nSel)
    {
        if ((0 > nSel) || (m_listMainFood.Count <= nSel))
        {
            return;
        }
        if (0 != m_listMainFood[nSel].nFoodID)
        {
            _SendPushMessage(m_listMainFood[nSel].nItemIndex, nSel, m_listMainFood[nSel].dateTime);
        }
    }
    /// <summary>
    /// Reschedules every cooking notice first, then the notice for each upgrade still in progress.
    /// </summary>
    public void SendPushMessageAll()
    {
        for (int i = 0; i < m_listMainFood.Count; i++)
        {
            SendPushMessage(i);
        }
        for (int i = 0; i < m_listUpgrade.Count; i++)
        {
            if (m_listUpgrade[i].IsUpgrade)
            {
                int nItemIndex = m_listUpgrade[i].nItemIndex;
                _SendPushMessageUpgrade(nItemIndex, FindUpgradeSel(nItemIndex), m_listUpgrade[i].dateTime, m_listUpgrade[i].stXml.nID);
            }
        }
    }

    /// <summary>
    /// The station's position code is split into a column offset (position mod 4) and a row offset
    /// (position div 4) from its base tile; for example, 6 gives +2 columns and +1 row. The
    /// resulting tile, with 16 passed as the width, picks the furniture layer. This returns null
    /// when the place data or the layer is missing.
    /// </summary>
    private PFObjectMainFood _GetObject(int nItemIndex)
    {
        S_Place stTemp;
        if (PFMgr.Inst.m_Interior.GetPlaceData(nItemIndex, out stTemp))
        {
            int nTempX = stTemp.nPosInfo % 4;
            int nTempY = stTemp.nPosInfo / 4;
            int nSel = EVDAZOIsoMetric.GetSel2TileIdx(stTemp.nX + nTempX, stTemp.nY + nTempY, 16);
            EVDAZOLayerImage object2Front = EVDAZOMap.Inst.furniture[nSel];
            if (null != object2Front)
            {
                return object2Front.GetComponent<PFObjectMainFood>();
            }
        }
        return null;
    }
    /// <summary>
    /// Quest counters are chosen by the bound object's id: 10 updates the pizza counters and 11 the
    /// pasta counters, with the food ID and the type number as keys.
    /// </summary>
    private void _Log(int nSel)
    {
        if (m_listMainFood[nSel].objectMainFood.id == 10)
        {
            PFMgr.Inst.m_Quest.Update(E_Log.MakePizza, m_listMainFood[nSel].nFoodID, 1);
            PFMgr.Inst.m_Quest.Update(E_Log.MakePizzatype, 10, 1);
        }
        else if (m_listMainFood[nSel].objectMainFood.id == 11)
        {
            PFMgr.Inst.m_Quest.Update(E_Log.MakePasta, m_listMainFood[nSel].nFoodID, 1);
            PFMgr.Inst.m_Quest.Update(E_Log.MakePastatype, 11, 1);
        }
    }
    /// <summary>
    /// Nothing is sent when the first options toggle is off. A due time at or before now sends the
    /// literal "null" as the message, and otherwise the cook-end text with the dish name is sent.
    /// The tag is keyed per station, as "MainCook_" plus the index.
    /// </summary>
    private void _SendPushMessage(int nItemIndex, int nSel, DateTime dateTime)
    {
        if (!PFUIDataMgr.dlgOption.toggle[0].isChecked)
        {
            return;
        }
        string message = (0 >= dateTime.Subtract(PFTimeManager.Inst.dateTimeNow).TotalSeconds) ? "null"
                : string.Format(PFXmlMgr.Inst.m_xmlText.GetText("TEXT_PUSHMSG_ENDCOOK"), m_listMainFood[nSel].stFoodXml.szName);
        PFWebSendChar.PushMessage(0, nItemIndex, PFMgr.Inst.m_Account.strIndex,
            message, dateTime, "MainCook_" + nItemIndex.ToString(), m_listMainFood[nSel].stFoodXml.dwFoodID);
    }
    /// <summary>
    /// The message rule matches the cooking one. Here, though, a "null" message is still sent when
    /// the toggle is off, and only a real notice is held back. Nothing is sent if the place data or
    /// the item definition is missing.
    /// </summary>
    private void _SendPushMessageUpgrade(int nItemIndex, int nSel, DateTime dateTime, int nNotifyID)
    {
        S_Place stPlace;
        S_ItemXML stItem;
        if (PFMgr.Inst.m_Interior.GetPlaceData(nItemIndex, out stPlace) && PFXmlMgr.Inst.m_xmlItem.GetItem(stPlace.nId, out stItem))
        {
            string message = (0.0 >= dateTime.Subtract(PFTimeManager.Inst.dateTimeNow).TotalSeconds) ? "null"
                    : string.Format(PFXmlMgr.Inst.m_xmlText.GetText("TEXT_PUSHMSG_UPGRADE"), stItem.szName);
            if (!message.Equals("null") && !PFUIDataMgr.dlgOption.toggle[0].isChecked)
            {
                return;
            }
            PFWebSendChar.PushMessage(0, nItemIndex, PFMgr.Inst.m_Account.strIndex,
                    message, dateTime, "Upgrade_" + nItemIndex.ToString(), nNotifyID);
        }
    }
    /// <summary>
    /// Sorts by nLv + nAddMastery in descending order; for example, totals 5 and 3 give -1, so the
    /// 5 comes first, and equal totals give 0.
    /// </summary>
    public static int CompUpgrade(S_Upgrade left, S_Upgrade right)
    {
        if (left.nLv + left.nAddMastery < right.nLv + right.nAddMastery)
        {
            return 1;
        }
        if (left.nLv + left.nAddMastery > right.nLv + right.nAddMastery)
        {
            return -1;
        }
        return 0;
    }
}
