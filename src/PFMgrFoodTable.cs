/*
 * Keeps one entry per food table furniture piece, keyed by its interior item index, holding the
 * food on it, a stock amount, a separately adjusted view amount, a price rate and whether it is
 * placed. AddFoodTable and AddPlacement create entries and link them to the scene object found
 * through the interior placement and furniture map; LoadComplete relinks objects and food XML for
 * entries already in the list. Login sells stock for time spent away by spreading a computed
 * number of sales over the stocked tables, while the other methods stock, clear, price and search
 * tables for callers. Sales, clears and full sells report to the server per table.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PFMgrFoodTable
{
    private bool m_IsLoaded = false;

    /// <summary>
    /// Entries keep their list position once added and only Destroy removes them, so indexes from
    /// FindSel stay valid until then.
    /// </summary>
    private List<S_FoodTable> m_listFoodTable = new List<S_FoodTable>();
    /// <summary>
    /// Scratch list shared by the three random pickers; each clears it first, so its contents only
    /// mean something within one call.
    /// </summary>
    private List<int> m_listRandom = new List<int>();

    //-----------------------------------------------------------------------
    public PFMgrFoodTable()
    {
    }

    //-----------------------------------------------------------------------
    ~PFMgrFoodTable()
    {
        m_listFoodTable = null;
        m_listRandom = null;
    }

    //-----------------------------------------------------------------------
    public bool loaded
    {
        get { return m_IsLoaded; }
    }

    //-----------------------------------------------------------------------
    public List<S_FoodTable> listFoodTable
    {
        get { return m_listFoodTable; }
    }

    //-----------------------------------------------------------------------
    public void Load()
    {
        LoadComplete();
    }

    //-----------------------------------------------------------------------
    public void LoadComplete()
    {
        // Every entry is relinked, so an entry whose table is no longer in the furniture map ends
        // with a null object and is ignored by sales and most searches.
        for (int i = 0; i < m_listFoodTable.Count; i++)
        {
            m_listFoodTable[i].objectFoodTable = _GetObject(m_listFoodTable[i].nItemIndex);
            PFXmlMgr.Inst.m_xmlFoodList.GetData(m_listFoodTable[i].nFoodID, out m_listFoodTable[i].stFoodXml);
        }

        m_IsLoaded = true;
    }

    //-----------------------------------------------------------------------
    public void Destroy()
    {
        // Clearing the list is the only removal; linked scene objects are not touched.
        m_listFoodTable.Clear();

        m_IsLoaded = false;
    }

    //-----------------------------------------------------------------------
    public void Login(double min)
    {
        // Nothing is sold when IsThemeFriend holds for the account's own index.
        if (true == PFMgr.Inst.m_Friend.IsThemeFriend(PFMgr.Inst.m_Account.strIndex))
            return;

        // nFaceCount is the number of single food sales to perform, computed from the elapsed
        // minutes, the NPC visit count and the number of placed food tables.
        int nFaceCount = PFConfig.CalculationFoodSale(min, PFMgr.Inst.m_NPC.GetVisitCount(), PFMgr.Inst.m_Interior.GetPlacementItemTypeCount(E_ITEM_TYPE.FoodTable));
        if (0 < nFaceCount)
        {
            if (0 < m_listFoodTable.Count)
            {
                // 판매 가능한지 확인
                List<int> listSelTable = new List<int>();
                for (int i = 0; i < m_listFoodTable.Count; i++)
                {
                    // Only tables with a scene object, a food and positive stock take part; their
                    // list indexes are collected so arySave[i] below matches listSelTable[i].
                    if (true == (null != m_listFoodTable[i].objectFoodTable && 0 != m_listFoodTable[i].nFoodID && 0 < m_listFoodTable[i].vcAmount.value))
                        listSelTable.Add(i);
                }

                if (0 < listSelTable.Count)
                {
                    // 일단 n/m 고르게 분배하여 판매.
                    int[] arySave = new int[listSelTable.Count];
                    
                    // Each table is first given the even share; a table holding less than the
                    // share sells all it has and its shortfall joins the remainder in nMod.
                    // Example: 10 sales over stocks 2, 10 and 10 give a share of 3 and remainder
                    // 1; the first table sells 2, raising nMod to 2.
                    int nMod = (nFaceCount % listSelTable.Count);  // 부족하게 나눠지는 수 (a mod b = 나머지)
                    int nEqualCount = 0;
                    for (int i = 0; i < listSelTable.Count; i++)
                    {
                        if (0 == m_listFoodTable[listSelTable[i]].nFoodID || 0 >= m_listFoodTable[listSelTable[i]].vcAmount.value)
                            continue;

                        int n = (nFaceCount / listSelTable.Count);
                        if (n <= m_listFoodTable[listSelTable[i]].vcAmount.value)
                        {
                            arySave[i] = n;
                        }
                        else
                        {
                            arySave[i] = m_listFoodTable[listSelTable[i]].vcAmount.value;
                            nMod += n - m_listFoodTable[listSelTable[i]].vcAmount.value;
                            nEqualCount++;
                        }
                    }

                    // The remainder is spread only when some table ran short, so 10 sales over
                    // three well-stocked tables sell 3 each and the tenth sale is not made.
                    if (0 < nEqualCount)
                    {
                        int nIndex = 0;
                        bool[] listFull = new bool[listSelTable.Count];
                        for (int i = 0; i < listFull.Length; i++)
                            listFull[i] = false;
                        // Round robin adds one sale at a time to any table with stock left; i
                        // counts tables newly found full, so the loop ends when nMod reaches 0 or
                        // every table is full. Continuing the example, the first table is full and
                        // the others get one each, giving 2, 4 and 4.
                        for (int i = 0; (i < listFull.Length) && (0 != nMod); )
                        {
                            if (0 != m_listFoodTable[listSelTable[nIndex]].nFoodID && arySave[nIndex] < m_listFoodTable[listSelTable[nIndex]].vcAmount.value)
                            {
                                nMod--;
                                arySave[nIndex]++;
                            }
                            else if (false == listFull[nIndex])
                            {
                                listFull[nIndex] = true;
                                i++;
                            }

                            nIndex++;
                            if (listSelTable.Count <= nIndex)
                                nIndex = 0;
                        }

                        listFull = null;
                    }

                    if (0 < listSelTable.Count)
                    {
                        int nTotalPrice = 0;
                        for (int i = 0; i < listSelTable.Count; i++)
                        {
                            // Each table with a share loses it from stock, and its view amount is
                            // reset to match the new stock.
                            if ((0 < arySave[i]) && (0 != m_listFoodTable[listSelTable[i]].nFoodID) && (arySave[i] <= m_listFoodTable[listSelTable[i]].vcAmount.value))
                            {
                                m_listFoodTable[listSelTable[i]].vcAmount.value -= arySave[i];
                                m_listFoodTable[listSelTable[i]].vcViewAmount.value = m_listFoodTable[listSelTable[i]].vcAmount.value;

                                int price = m_listFoodTable[listSelTable[i]].stFoodXml.nPrice;

                                // Same price steps as GetFoodPrice without the skill rate: without
                                // the IncPrice bonus the list price drops to 80 percent rounded
                                // down, and a running sell event raises it by its percent rounded
                                // up. Example: 100 becomes 80, and a 25 percent event makes it
                                // 100.
                                if (false == PFMgr.Inst.m_FoodMastery.IsBonus(m_listFoodTable[listSelTable[i]].nFoodID, E_MasteryBonus.IncPrice))
                                    price = (int)(Mathf.FloorToInt(price * 0.8f));

                                // 이벤트 체크
                                int nSellEventRate = 0;
                                if (true == PFMgr.Inst.m_Event.IsDateIn(PFMgrEvent.E_TYPE.SellPrice, out nSellEventRate, PFTimeManager.Inst.dateTimeNow))
                                    price = (int)(Mathf.CeilToInt(price * (1f + nSellEventRate / 100f)));

                                nTotalPrice += (price * arySave[i]);

                                // Money is credited per table with that table's image as the
                                // effect source, and each table's new stock is sent to the server.
                                PFMgr.Inst.m_User.UpdateMoney(price * arySave[i], (EVDAZOLayerWidget)m_listFoodTable[listSelTable[i]].objectFoodTable.image, null, PFData.Inst.cameraInterior);
                                PFMgr.Inst.m_Quest.Update(E_Log.GetMoney, 0, price * arySave[i]);

                                PFWebSendCook.FoodTableSale(m_listFoodTable[listSelTable[i]].nItemIndex, m_listFoodTable[listSelTable[i]].vcAmount.value);
                            }
                        }

                        // send. for server to sync sale money
                        PFWebSendChar.FoodSaleMoney(PFMgr.Inst.m_User.money, nTotalPrice);
                    }

                    arySave = null;
                }

                listSelTable = null;
            }
        }
    }

    //-----------------------------------------------------------------------
    public int FindSel(int nItemIndex)
    {
        // Linear search; -1 when the item index has no entry.
        for (int i = 0; i < m_listFoodTable.Count; i++)
        {
            if (m_listFoodTable[i].nItemIndex == nItemIndex)
                return i;
        }
        
        return -1;
    }
    
    //-----------------------------------------------------------------------
    public S_FoodTable Find(int nItemIndex)
    {
        int nSel = FindSel(nItemIndex);
        if (-1 == nSel)
            return null;
        
        return m_listFoodTable[nSel];
    }

    //-----------------------------------------------------------------------
    public int FindFoodTable(int nFoodID)
    {
        // An amount of 0 accepts any table with the food, whatever its view amount as long as it
        // is not negative.
        return FindFoodTable(nFoodID, 0);
    }
    
    //-----------------------------------------------------------------------
    public int FindFoodTable(int nFoodID, int nAmount)
    {
        if (0 < nFoodID)
        {
            foreach (S_FoodTable xFoodTable in m_listFoodTable)
            {
                // The first table with a scene object, this food and at least nAmount in view
                // wins; a food ID of 0 or below returns -1.
                if (null != xFoodTable.objectFoodTable && nFoodID == xFoodTable.nFoodID && nAmount <= xFoodTable.vcViewAmount.value)
                    return xFoodTable.nItemIndex;
            }
        }

        return -1;
    }

    //-----------------------------------------------------------------------
    public int FindUpdateFoodTable(int nFoodID)
    {
        if (0 < nFoodID)
        {
            // Chooses where stock of this food should go: a linked table already holding it with
            // stock is preferred, otherwise the first linked empty table. Example: with table A
            // empty and table B holding food 5, food 5 returns B and food 7 returns A.
            int nReturn = -1;

            foreach (S_FoodTable xFoodTable in m_listFoodTable)
            {
                if (null != xFoodTable.objectFoodTable)
                {
                    if (-1 == nReturn)
                    {
                        if (0 == xFoodTable.nFoodID || 0 == xFoodTable.vcAmount.value)
                        {
                            nReturn = xFoodTable.nItemIndex;
                            continue;
                        }
                    }

                    if (nFoodID == xFoodTable.nFoodID && 0 < xFoodTable.vcAmount.value)
                        return xFoodTable.nItemIndex;
                }
            }

            if (-1 != nReturn)
                return nReturn;
        }

        return -1;
    }

    //-----------------------------------------------------------------------
    public int AddFoodTable(int nItemIndex)
    {
        int nSel = FindSel(nItemIndex);
        // An existing entry is reused, so repeated calls with one item index never create
        // duplicates; new entries start unplaced with a price rate of 1.
        if (-1 == nSel)
        {
            S_FoodTable xFoodTable = new S_FoodTable();
            xFoodTable.nItemIndex = nItemIndex;
            xFoodTable.fPriceRate = 1f;

            xFoodTable.IsPlacement = false;

            m_listFoodTable.Add(xFoodTable);
            nSel = m_listFoodTable.Count - 1;
        }

        return nSel;
    }
    
    //-----------------------------------------------------------------------
    public int AddPlacement(int nItemIndex)
    {
        // Without a scene object nothing is added and -1 is returned; otherwise the entry is
        // created if needed, linked and marked placed.
        PFObjectFoodTable xObject = _GetObject(nItemIndex);
        if (null == xObject)
            return -1;

        int nSel = AddFoodTable(nItemIndex);
        if (0 > nSel)
            return -1;

        m_listFoodTable[nSel].objectFoodTable = xObject;
        m_listFoodTable[nSel].objectFoodTable.index = nItemIndex;
        m_listFoodTable[nSel].IsPlacement = true;

        return nSel;
    }
    
    //-----------------------------------------------------------------------
    public void DeletePlacement(int nItemIndex)
    {
        int nSel = FindSel(nItemIndex);
        if (-1 == nSel)
            return;

        // Only the placed flag is cleared; food, stock and object link stay, and placed-only
        // searches stop seeing the table.
        m_listFoodTable[nSel].IsPlacement = false;
    }

    //-----------------------------------------------------------------------
    public int FindRandomIndex()
    {
        // Uniform pick among placed tables; Random.Range with ints excludes the upper bound, so
        // the pick always stays inside the list.
        m_listRandom.Clear();

        for (int i = 0; i < m_listFoodTable.Count; i++)
        {
            if (true == m_listFoodTable[i].IsPlacement)
                m_listRandom.Add(m_listFoodTable[i].nItemIndex);
        }

        if (0 < m_listRandom.Count)
            return m_listRandom[UnityEngine.Random.Range(0, m_listRandom.Count)];

        return -1;
    }

    //-----------------------------------------------------------------------
    public int FindRandomIndex(int nAmount)
    {
        m_listRandom.Clear();

        for (int i = 0; i < m_listFoodTable.Count; i++)
        {
            // Unlike GetRandomFoodTable this compares stock rather than the view amount, and does
            // not require a scene object.
            if (true == (m_listFoodTable[i].IsPlacement && nAmount <= m_listFoodTable[i].vcAmount.value))
                m_listRandom.Add(m_listFoodTable[i].nItemIndex);
        }

        if (0 < m_listRandom.Count)
            return m_listRandom[UnityEngine.Random.Range(0, m_listRandom.Count)];

        return -1;
    }

    //-----------------------------------------------------------------------
    public bool GetRandomFoodTable(out int nFoodID, out int nItemIndex, int nAmount)
    {
        nFoodID = -1;
        nItemIndex = -1;

        m_listRandom.Clear();
        for (int i = 0; i < m_listFoodTable.Count; i++)
        {
            // Candidates need a scene object, placement, a food and at least nAmount in view; list
            // indexes are stored so both IDs can be read back, and both outs stay -1 when false.
            if (null != m_listFoodTable[i].objectFoodTable && true == (m_listFoodTable[i].IsPlacement && 0 != m_listFoodTable[i].nFoodID && nAmount <= m_listFoodTable[i].vcViewAmount.value))
                m_listRandom.Add(i);
        }
        
        if (0 < m_listRandom.Count)
        {
            int nRand = UnityEngine.Random.Range(0, m_listRandom.Count);
            nFoodID = m_listFoodTable[m_listRandom[nRand]].nFoodID;
            nItemIndex = m_listFoodTable[m_listRandom[nRand]].nItemIndex;
            return true;
        }

        return false;
    }
    
    //-----------------------------------------------------------------------
    public int UpdateFoodTable(int nItemIndex, int nFoodID, int nAmount)
    {
        // nItemIndex must already have an entry with a linked object, since both the index and the
        // object are used without checks.
        int nSel = FindSel(nItemIndex);
        // Putting a different food on the table drops the old stock to 0 before adding and reloads
        // the food XML; this switch stays even when the check below refuses the amount.
        if (m_listFoodTable[nSel].nFoodID != nFoodID)
        {
            m_listFoodTable[nSel].vcAmount.value = 0;
            m_listFoodTable[nSel].nFoodID = nFoodID;
            PFXmlMgr.Inst.m_xmlFoodList.GetData(m_listFoodTable[nSel].nFoodID, out m_listFoodTable[nSel].stFoodXml);
        }

        // A change that would leave negative stock is refused with -1; otherwise the new stock is
        // returned and the object refreshed, while the view amount is left as it was.
        if (0 > m_listFoodTable[nSel].vcAmount.value + nAmount)
            return -1;

        m_listFoodTable[nSel].vcAmount.value += nAmount;
        m_listFoodTable[nSel].objectFoodTable.UpdateData();

        return m_listFoodTable[nSel].vcAmount.value;
    }
    
    //-----------------------------------------------------------------------
    public int UpdatenViewFoodTable(int nItemIndex, int nFoodID, int nAmount)
    {
        int nSel = FindSel(nItemIndex);

        // Only the view amount moves; -1 is returned for an unknown table, a different food or a
        // result below 0.
        if ((-1 == nSel) || (m_listFoodTable[nSel].nFoodID != nFoodID))
            return -1;

        if (0 > m_listFoodTable[nSel].vcViewAmount.value + nAmount)
            return -1;

        m_listFoodTable[nSel].vcViewAmount.value += nAmount;
        
        return m_listFoodTable[nSel].vcViewAmount.value;
    }
    
    //-----------------------------------------------------------------------
    public void AllSell(int nItemIndex, int nCash)
    {
        int nSel = FindSel(nItemIndex);
        if ((-1 == nSel) || (0 == m_listFoodTable[nSel].nFoodID))
            return;

        // The whole stock is sold at the non-skill price, which already applies the mastery bonus
        // and event rules.
        int nPrice = GetFoodPrice(nItemIndex, false);
        int nTotal = (m_listFoodTable[nSel].vcAmount.value * nPrice);
        
        PFMgr.Inst.m_User.UpdateMoney(nTotal, (EVDAZOLayerWidget)m_listFoodTable[nSel].objectFoodTable.image, null, PFData.Inst.cameraInterior);


        // The table is emptied after the money is credited, and both amounts are zeroed so
        // searches on either stop finding it.
        m_listFoodTable[nSel].nFoodID = 0;
        m_listFoodTable[nSel].vcViewAmount.value = 0;
        m_listFoodTable[nSel].vcAmount.value = 0;
        m_listFoodTable[nSel].objectFoodTable.UpdateData();

        // No cash is taken while the tutorial plays, and the server is told the charge actually
        // made.
        PFMgr.Inst.m_User.UpdateCash(PFMgr.Inst.m_Tutorial.play ? 0 : -nCash);
        PFMgr.Inst.m_Quest.Update(E_Log.GetMoney, 0, nTotal);

        PFWebSendCook.FoodTableAllSale(nItemIndex, PFMgr.Inst.m_User.cash, PFMgr.Inst.m_User.money, nTotal, PFMgr.Inst.m_Tutorial.play ? 0 : nCash);
    }
    
    //-----------------------------------------------------------------------
    public bool DeleteFoodTable(int nItemIndex)
    {
        int nSel = FindSel(nItemIndex);
        if (-1 == nSel)
            return false;

        // Clears the table without paying for its stock; the entry and its placement remain.
        m_listFoodTable[nSel].nFoodID = 0;
        m_listFoodTable[nSel].vcViewAmount.value = 0;
        m_listFoodTable[nSel].vcAmount.value = 0;
        m_listFoodTable[nSel].objectFoodTable.UpdateData();

        PFWebSendCook.FoodTableDrop(nItemIndex);

        return true;
    }

    //-----------------------------------------------------------------------
    public void SetFoodPriceRate(int nItemIndex, float fRate)
    {
        int nSel = FindSel(nItemIndex);
        if (-1 == nSel)
            return;

        // Rates accumulate from the starting 1, so adding 0.25 twice gives 1.5; GetFoodPrice only
        // applies the rate when IsSkill is set.
        m_listFoodTable[nSel].fPriceRate += fRate;
    }

    //-----------------------------------------------------------------------
    public int GetFoodPrice(int nItemIndex, bool IsSkill)
    {
        int nSel = FindSel(nItemIndex);
        // An unknown table prices at 0.
        if (-1 == nSel)
            return 0;

        int price = m_listFoodTable[nSel].stFoodXml.nPrice;

        if (false == PFMgr.Inst.m_FoodMastery.IsBonus(m_listFoodTable[nSel].nFoodID, E_MasteryBonus.IncPrice))
            price = (int)(Mathf.FloorToInt(price * 0.8f));

        // 이벤트 체크
        int nSellEventRate = 0;
        if (true == PFMgr.Inst.m_Event.IsDateIn(PFMgrEvent.E_TYPE.SellPrice, out nSellEventRate, PFTimeManager.Inst.dateTimeNow))
            price = (int)(Mathf.CeilToInt(price * (1f + nSellEventRate / 100f)));

        // The skill adds price times (rate minus 1), rounded away from zero. Example: price 10 at
        // rate 1.25 adds 2.5, rounded to 3 for 13; at rate 0.75 it removes 3 for 7.
        if (IsSkill)
        {
            float fAdd = (price * (m_listFoodTable[nSel].fPriceRate - 1.0f));
            int nAddPrice = 0;
            if (0.0f < fAdd)
                nAddPrice = Mathf.CeilToInt(fAdd);
            else
                nAddPrice = -Mathf.CeilToInt(-fAdd);

            return (price + nAddPrice);
        }

        return price;
    }
    
    //-----------------------------------------------------------------------
    public bool IsHaveTableFood(int nFoodID, out int nItemIndex, int nAmount)
    {
        foreach (S_FoodTable xFoodTable in m_listFoodTable)
        {
            // A match needs a scene object, placement, the food and at least nAmount in view;
            // nItemIndex is -1 when nothing matches.
            if ((null != xFoodTable.objectFoodTable) && xFoodTable.IsPlacement && nFoodID == xFoodTable.nFoodID && nAmount <= xFoodTable.vcViewAmount.value)
            {
                nItemIndex = xFoodTable.nItemIndex;
                return true;
            }
        }

        nItemIndex = -1;
        return false;
    }

    //-----------------------------------------------------------------------
    public bool IsHaveTableFood()
    {
        foreach (S_FoodTable xFoodTable in m_listFoodTable)
        {
            if (null != xFoodTable.objectFoodTable)
            {
                // True if any linked, placed table has a food and positive stock.
                if (xFoodTable.IsPlacement && 0 != xFoodTable.nFoodID && 0 < xFoodTable.vcAmount.value)
                    return true;
            }
        }

        return false;
    }

    //-----------------------------------------------------------------------
    public bool IsHaveTableFood(int nFoodID)
    {
        foreach (S_FoodTable xFoodTable in m_listFoodTable)
        {
            if (null != xFoodTable.objectFoodTable)
            {
                // Same test as the no-argument overload, limited to one food ID.
                if (xFoodTable.IsPlacement && nFoodID == xFoodTable.nFoodID && 0 < xFoodTable.vcAmount.value)
                    return true;
            }
        }

        return false;
    }

    //-----------------------------------------------------------------------
    public bool IsHaveTableFoodView()
    {
        foreach (S_FoodTable xFoodTable in m_listFoodTable)
        {
            if (null != xFoodTable.objectFoodTable)
            {
                // Same test as the no-argument overload, using the view amount instead of stock.
                if (xFoodTable.IsPlacement && 0 != xFoodTable.nFoodID && 0 < xFoodTable.vcViewAmount.value)
                    return true;
            }
        }

        return false;
    }
    
    //-----------------------------------------------------------------------
    private PFObjectFoodTable _GetObject(int nItemIndex)
    {
        S_Place xPlace;
        if (true == PFMgr.Inst.m_Interior.GetPlaceData(nItemIndex, out xPlace))
        {
            // nPosInfo splits into a column offset (remainder by 4) and a row offset (division by
            // 4) added to the placement tile, so 6 gives 2 across and 1 down; the tile is then
            // turned into a furniture map index by GetSel2TileIdx with 16.
            int nLX = (xPlace.nPosInfo % 4);
            int nLY = (xPlace.nPosInfo / 4);
            int nIdx = EVDAZOIsoMetric.GetSel2TileIdx(xPlace.nX + nLX, xPlace.nY + nLY, 16);

            // A missing image or missing placement data yields null, leaving the caller's entry
            // unlinked.
            EVDAZOLayerImage image = EVDAZOMap.Inst.furniture[nIdx];
            if (null != image)
                return image.GetComponent<PFObjectFoodTable>();

        }
        
        return null;
    }
}
