/*
 * Tracks six plant pots with six growth units each, binding them to scene objects under two map
 * object lists and to plant and material XML. Load runs Init to attach pot components.
 * LoadComplete then binds units through UpdatePlantPot and refreshes XML for units whose ID has a
 * plant entry. Planting, caring, harvesting, decay, recycling and time reduction change a unit's
 * state or finish time and flag its scene object for refresh; some of them also send the change
 * and schedule a harvest push. Harvest, decay and recycle append to pending lists that the JSON
 * getters serialize until ResetJSON clears them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PFMgrPlant
{
    bool m_IsLoaded = false;
    /// <summary>
    /// Pots are indexed by nID % 60, so pot IDs 60 to 65 map to slots 0 to 5.
    /// </summary>
    S_Plant[] m_stPlants = new S_Plant[6];
    /// <summary>
    /// m_listID and m_listPos are parallel, and each harvest, decay or recycle adds one pair.
    /// m_listFood and m_listAmount are also parallel; only harvests fill them, with one entry per
    /// harvest ID.
    /// </summary>
    List<int> m_listID = new List<int>();
    List<int> m_listPos = new List<int>();
    List<int> m_listFood = new List<int>();
    List<int> m_listAmount = new List<int>();
    string m_strJSON = string.Empty;

    /// <summary>
    /// Every pot gets its six unit objects up front, so later code indexes units without checking
    /// the unit itself for null.
    /// </summary>
    public PFMgrPlant()
    {
        for (int i = 0; i < m_stPlants.Length; i++)
        {
            m_stPlants[i].stUnit = new S_PlantUnit[6];
            for (int j = 0; j < m_stPlants[i].stUnit.Length; j++)
                m_stPlants[i].stUnit[j] = new S_PlantUnit();
            m_stPlants[i].IsEnable = false;
        }
    }

    public bool loaded { get { return m_IsLoaded; } }
    public S_Plant[] plants { get { return m_stPlants; } }

    ~PFMgrPlant() { m_stPlants = null; }

    public void Load()
    {
        Init();
        LoadComplete();
    }

    public void Init()
    {
        GameObject objParent = EVDAZOMap.Inst.object2st[17];
        Transform transParent = objParent.transform;
        for (int i = 0; i < transParent.childCount; i++)
        {
            Transform trans = transParent.GetChild(i);
            int nID = SIXCommon.TryToParserInt(trans.name);
            // Only children whose parsed ID has tens digit 6 are pots; a child named 62 goes to
            // slot 2.
            if (nID / 10 == 6)
            {
                S_OBJ_FOOD stXmlObj;
                int nPos = nID % 60;
                m_stPlants[nPos].objectPlant = trans.gameObject.GetComponent<PFObjectPlant>();
                PFXmlMgr.Inst.m_xmlObjList.GetData(m_stPlants[nPos].objectPlant.id, out stXmlObj);
                m_stPlants[nPos].objectPlant.objXml = stXmlObj;
            }
        }
    }

    public void LoadComplete()
    {
        // Units must be bound to scene objects before the loop reads objectPlant and
        // objectPlantUnit, and the pots must already be set by Init.
        UpdatePlantPot();
        for (int i = 0; i < m_stPlants.Length; i++)
        {
            m_stPlants[i].IsEnable = m_stPlants[i].objectPlant.isEnable;
            for (int j = 0; j < m_stPlants[i].stUnit.Length; j++)
            {
                // A unit whose nID has no plant entry keeps its previous XML and gets no refresh.
                if (PFXmlMgr.Inst.m_xmlPlant.GetData(m_stPlants[i].stUnit[j].nID, out m_stPlants[i].stUnit[j].stPlantXml))
                {
                    PFXmlMgr.Inst.m_xmlMaterial.GetData(m_stPlants[i].stUnit[j].stPlantXml.dwHarvestID, out m_stPlants[i].stUnit[j].stMaterialXml);
                    if (null != m_stPlants[i].stUnit[j].objectPlantUnit)
                        m_stPlants[i].stUnit[j].objectPlantUnit.update = true;
                }
            }
        }
        m_IsLoaded = true;
    }

    /// <summary>
    /// Clears unit IDs, states and sprout images but keeps the XML data and the bindings.
    /// </summary>
    public void Destroy()
    {
        for (int i = 0; i < m_stPlants.Length; i++)
        {
            for (int j = 0; j < m_stPlants[i].stUnit.Length; j++)
            {
                if (null != m_stPlants[i].stUnit[j].objectPlantUnit)
                    m_stPlants[i].stUnit[j].objectPlantUnit.imageSprout = null;
                m_stPlants[i].stUnit[j].nID = 0;
                m_stPlants[i].stUnit[j].eState = E_PLANT_STATE.None;
            }
        }
        m_IsLoaded = false;
    }

    public void UpdatePlantPot()
    {
        GameObject objParent = EVDAZOMap.Inst.object2st[15];
        if (null != objParent)
        {
            Transform transParent = objParent.transform;
            for (int i = 0; i < transParent.childCount; i++)
            {
                Transform trans = transParent.GetChild(i);
                // Each child name holds a grid position that GetName2Sel turns into a pot slot.
                // Pots that Init did not set are skipped.
                int nSel = GetName2Sel(trans.name);
                if (null != m_stPlants[nSel].objectPlant)
                {
                    m_stPlants[nSel].objectPlant.image = trans.gameObject.GetComponent<EVDAZOLayerImage>();
                    m_stPlants[nSel].objectPlant.itemID = SIXCommon.TryToParserInt(objParent.name);
                    for (int j = 0; j < m_stPlants[nSel].stUnit.Length; j++)
                        m_stPlants[nSel].stUnit[j].objectPlantUnit = m_stPlants[nSel].objectPlant.unit[j];
                }
            }
        }
    }

    /// <summary>
    /// Picks the pot by nID % 60 and the unit by nPos, checking both ranges. Any out-of-range value
    /// returns null.
    /// </summary>
    public S_PlantUnit Find(int nID, int nPos)
    {
        int nSel = nID % 60;
        if (0 > nSel || m_stPlants.Length <= nSel)
            return null;
        if (0 > nPos || m_stPlants[nSel].stUnit.Length <= nPos)
            return null;
        return m_stPlants[nSel].stUnit[nPos];
    }

    /// <summary>
    /// Every unit holding plant nID, in any pot, gets its time set to now and its scene object
    /// paused.
    /// </summary>
    public void SetEndDecay2End(int nID)
    {
        foreach (S_Plant plant in m_stPlants)
        {
            for (int i = 0; i < plant.stUnit.Length; i++)
            {
                if (plant.stUnit[i].nID == nID)
                {
                    TimeSpan deltaTime = new TimeSpan(0, 0, plant.stUnit[i].stMaterialXml.nRegenTime);
                    plant.stUnit[i].dateTime = PFTimeManager.Inst.dateTimeNow;
                    if (null != plant.stUnit[i].objectPlantUnit)
                        plant.stUnit[i].objectPlantUnit.pause = true;
                }
            }
        }
    }

    public void ResetPause()
    {
        foreach (S_Plant plant in m_stPlants)
        {
            for (int i = 0; i < plant.stUnit.Length; i++)
            {
                if (null != plant.stUnit[i].objectPlantUnit)
                    plant.stUnit[i].objectPlantUnit.pause = false;
            }
        }
    }

    public S_PlantUnit FindHarvest(int nItemID)
    {
        for (int i = 0; i < m_stPlants.Length; i++)
        {
            for (int j = 0; j < m_stPlants[i].stUnit.Length; j++)
            {
                // During the friend-help tutorial on a theme friend's map, a unit matches on plant
                // ID alone. Otherwise its scene object must also be in Harvest state. The first
                // match in pot-then-unit order is returned.
                if (PFMgr.Inst.m_Tutorial.play
                    && E_TUTORIAL_TYPE.FriendHelp == PFMgr.Inst.m_Tutorial.type
                    && PFMgr.Inst.m_Friend.IsThemeFriend(PFMgr.Inst.m_Friend.index))
                {
                    if (nItemID == m_stPlants[i].stUnit[j].nID)
                        return m_stPlants[i].stUnit[j];
                }
                else
                {
                    if (E_PLANT_STATE.Harvest == m_stPlants[i].stUnit[j].objectPlantUnit.state
                        && nItemID == m_stPlants[i].stUnit[j].nID)
                        return m_stPlants[i].stUnit[j];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Searches only the units after objectPlant in pot-then-unit order, or all units when it is
    /// null, and never wraps around. The first pass wants an active unit with no plant and the
    /// second takes any active unit. If both fail, the first unit of pot 0 is returned, as happens
    /// when objectPlant is the last unit of the last pot.
    /// </summary>
    public PFObjectPlantUnit FindEmpty(PFObjectPlantUnit objectPlant)
    {
        bool IsFind = (null == objectPlant) ? true : false;
        for (int i = 0; i < m_stPlants.Length; i++)
        {
            for (int j = 0; j < m_stPlants[i].stUnit.Length; j++)
            {
                // Units up to and including the given one are skipped. The match sets IsFind, so
                // the next unit becomes the first candidate.
                if (false == IsFind)
                {
                    if (objectPlant == m_stPlants[i].stUnit[j].objectPlantUnit)
                    {
                        IsFind = true;
                    }
                    continue;
                }

                if (E_PLANT_STATE.None == m_stPlants[i].stUnit[j].eState 
                    && m_stPlants[i].stUnit[j].objectPlantUnit.gameObject.activeSelf)
                    return m_stPlants[i].stUnit[j].objectPlantUnit;
            }
        }

        IsFind = (null == objectPlant) ? true : false;
        for (int i = 0; i < m_stPlants.Length; i++)
        {
            for (int j = 0; j < m_stPlants[i].stUnit.Length; j++)
            {
                if (false == IsFind)
                {
                    if (objectPlant == m_stPlants[i].stUnit[j].objectPlantUnit)
                    {
                        IsFind = true;
                    }
                    continue;
                }

                if (m_stPlants[i].stUnit[j].objectPlantUnit.gameObject.activeSelf)
                    return m_stPlants[i].stUnit[j].objectPlantUnit;
            }
        }

        return m_stPlants[0].stUnit[0].objectPlantUnit;
    }

    public void HarvestPlant(int nID, int nPos)
    {
        int nSel = nID % 60;
        m_stPlants[nSel].stUnit[nPos].eState = E_PLANT_STATE.Sprout;
        m_stPlants[nSel].stUnit[nPos].objectPlantUnit.update = true;
        // The time is backdated by the sprout time, so the new sprout phase counts as already
        // elapsed.
        m_stPlants[nSel].stUnit[nPos].dateTime = PFTimeManager.Inst.dateTimeNow.AddSeconds(-m_stPlants[nSel].stUnit[nPos].stPlantXml.nSproutTime);
        PFMgr.Inst.m_FoodInven.UpdateItem(m_stPlants[nSel].stUnit[nPos].stPlantXml.dwHarvestID, m_stPlants[nSel].stUnit[nPos].stPlantXml.nAmount);
        m_listID.Add(nID);
        m_listPos.Add(nPos);
        // Food entries stay unique by harvest ID and hold the inventory total after this harvest.
        // Harvesting food 500 twice leaves one entry whose amount is the latest total.
        int nFind = _FindFoodJSON(m_stPlants[nSel].stUnit[nPos].stPlantXml.dwHarvestID);
        if (-1 == nFind)
        {
            m_listFood.Add(m_stPlants[nSel].stUnit[nPos].stPlantXml.dwHarvestID);
            m_listAmount.Add(PFMgr.Inst.m_FoodInven.FindItemAmount(m_stPlants[nSel].stUnit[nPos].stPlantXml.dwHarvestID));
        }
        else
            m_listAmount[nFind] = PFMgr.Inst.m_FoodInven.FindItemAmount(m_stPlants[nSel].stUnit[nPos].stPlantXml.dwHarvestID);

        PFMgr.Inst.m_Quest.Update(E_Log.HarvestPlant, m_stPlants[nSel].stUnit[nPos].nID, 1);
    }

    public void DecayPlant(int nID, int nPos)
    {
        int nSel = nID % 60;
        m_stPlants[nSel].stUnit[nPos].eState = E_PLANT_STATE.Sprout;
        m_stPlants[nSel].stUnit[nPos].objectPlantUnit.update = true;
        // Unlike HarvestPlant, the sprout phase starts now and nothing is added to the inventory.
        m_stPlants[nSel].stUnit[nPos].dateTime = PFTimeManager.Inst.dateTimeNow;
        m_listID.Add(nID);
        m_listPos.Add(nPos);
    }

    public void RecycleFood(int nID, int nPos)
    {
        int nSel = nID % 60;
        // Only the time is reset and the pot and unit are recorded; the state stays as it was.
        m_stPlants[nSel].stUnit[nPos].dateTime = PFTimeManager.Inst.dateTimeNow;
        m_listID.Add(nID);
        m_listPos.Add(nPos);
    }

    public void SetReduceTime(int nID, int nPos, int nItemID, int nCash)
    {
        int nSel = nID % 60;
        S_ItemUseXml stItemXml;
        // With a usable item, that item is consumed and the time is cut by nData1 seconds, clamped
        // to the time left. A unit with 90 s left and nData1 of 600 therefore finishes now.
        // Without one, the unit finishes now and nCash is deducted.
        if (0 != nItemID && PFXmlMgr.Inst.m_xmlItemUse.GetData(nItemID, out stItemXml))
        {
            PFMgr.Inst.m_Interior.DeleteInven(nItemID);
            TimeSpan gapTimeSpan = m_stPlants[nSel].stUnit[nPos].dateTime.Subtract(PFTimeManager.Inst.dateTimeNow);
            int nGap = (int)gapTimeSpan.TotalSeconds;
            int nReduceTime = nGap < stItemXml.nData1 ? nGap : stItemXml.nData1;
            m_stPlants[nSel].stUnit[nPos].dateTime = m_stPlants[nSel].stUnit[nPos].dateTime.AddSeconds(-nReduceTime);
        }
        else
        {
            m_stPlants[nSel].stUnit[nPos].dateTime = PFTimeManager.Inst.dateTimeNow;
            PFMgr.Inst.m_User.UpdateCash(-nCash);
        }
        if (null != m_stPlants[nSel].stUnit[nPos].objectPlantUnit)
        {
            m_stPlants[nSel].stUnit[nPos].objectPlantUnit.pause = false;
            m_stPlants[nSel].stUnit[nPos].objectPlantUnit.update = true;
        }
        
        PFWebSendPlant.ReduceTime(nID, nPos, m_stPlants[nSel].stUnit[nPos].dateTime,
            nItemID, PFMgr.Inst.m_Interior.FindInvenItemAmount(nItemID), PFMgr.Inst.m_User.cash, nCash);

        // A harvest push is rescheduled only while the unit is growing.
        if (E_PLANT_STATE.Grow == m_stPlants[nSel].stUnit[nPos].eState)
        {
            _SendPushMessage(nID, nPos, m_stPlants[nSel].stUnit[nPos].stMaterialXml.szName,
                m_stPlants[nSel].stUnit[nPos].stPlantXml.dwHarvestID, m_stPlants[nSel].stUnit[nPos].dateTime);
        }
    }

    public void SetPlant(int nID, int nPos, E_PLANT_STATE eState)
    {
        int nSel = nID % 60;
        m_stPlants[nSel].stUnit[nPos].eState = eState;
        m_stPlants[nSel].stUnit[nPos].objectPlantUnit.update = true;
        if (E_PLANT_STATE.Grow == eState)
        {
            // Care sets the finish time to now plus the regen time and sends it with the user's
            // AP. Other states only update locally.
            m_stPlants[nSel].stUnit[nPos].dateTime = PFTimeManager.Inst.dateTimeNow.AddSeconds(m_stPlants[nSel].stUnit[nPos].stPlantXml.nRegenTime);
            PFWebSendPlant.Care(nID, nPos, m_stPlants[nSel].stUnit[nPos].eState, m_stPlants[nSel].stUnit[nPos].dateTime,
                PFMgr.Inst.m_User.ap);
            _SendPushMessage(nID, nPos, m_stPlants[nSel].stUnit[nPos].stMaterialXml.szName,
                m_stPlants[nSel].stUnit[nPos].stPlantXml.dwHarvestID, m_stPlants[nSel].stUnit[nPos].dateTime);
        }
    }

    public void SetPlant(int nID, int nPos, int nPlantID, int nMoney, int nDecMoney, int nCash, int nDecCash)
    {
        int nSel = nID % 60;
        // The plant XML is read straight into the unit. For an unknown ID, the unit's ID, state
        // and time stay as they were and nothing is sent.
        if (PFXmlMgr.Inst.m_xmlPlant.GetData(nPlantID, out m_stPlants[nSel].stUnit[nPos].stPlantXml))
        {
            PFXmlMgr.Inst.m_xmlMaterial.GetData(m_stPlants[nSel].stUnit[nPos].stPlantXml.dwHarvestID, out m_stPlants[nSel].stUnit[nPos].stMaterialXml);
            m_stPlants[nSel].stUnit[nPos].nID = nPlantID;
            // A new plant starts as a sprout that finishes its sprout time from now, with its
            // scene state reset to None and its friend index set to "0".
            m_stPlants[nSel].stUnit[nPos].dateTime = PFTimeManager.Inst.dateTimeNow.AddSeconds(m_stPlants[nSel].stUnit[nPos].stPlantXml.nSproutTime);
            m_stPlants[nSel].stUnit[nPos].eState = E_PLANT_STATE.Sprout;
            m_stPlants[nSel].stUnit[nPos].objectPlantUnit.state = E_PLANT_STATE.None;
            m_stPlants[nSel].stUnit[nPos].strFriendIndex = "0";
            m_stPlants[nSel].stUnit[nPos].objectPlantUnit.update = true;
            PFWebSendPlant.Set(nID, nPos, nPlantID, m_stPlants[nSel].stUnit[nPos].eState, m_stPlants[nSel].stUnit[nPos].dateTime,
                nMoney, nDecMoney, nCash, nDecCash);
        }
    }

    /// <summary>
    /// True when any pot's object XML has a food level equal to nFoodMastery.
    /// </summary>
    public bool CheckExpandPlantPot(int nFoodMastery)
    {
        int nExpand = -1;
        for (int i = 0; i < m_stPlants.Length; i++)
        {
            if (nFoodMastery == m_stPlants[i].objectPlant.objXml.nFoodLv)
            {
                nExpand = i;
            }
        }

        return nExpand == -1 ? false : true;
    }

    public void EnablePlantPot(int nID, bool IsEnable)
    {
        int nSel = nID % 60;
        // IDs whose remainder is at least the pot count are ignored.
        if (nSel < m_stPlants.Length)
        {
            m_stPlants[nSel].IsEnable = IsEnable;
        }
    }

    public void SendPushMessageAll()
    {
        for (int i = 0; i < m_stPlants.Length; i++)
        {
            for (int j = 0; j < m_stPlants[i].stUnit.Length; j++)
            {
                // Tests the scene object's state rather than eState, and rebuilds pot IDs as 60
                // plus the slot.
                if (E_PLANT_STATE.Grow == m_stPlants[i].stUnit[j].objectPlantUnit.state)
                {
                    int nID = 60 + i;
                    _SendPushMessage(nID, j, m_stPlants[i].stUnit[j].stMaterialXml.szName, m_stPlants[i].stUnit[j].stPlantXml.dwHarvestID, m_stPlants[i].stUnit[j].dateTime);
                }
            }
        }
    }

    public int GetDecayCount()
    {
        int nCount = 0;
        for (int i = 0; i < m_stPlants.Length; i++)
        {
            for (int j = 0; j < m_stPlants[i].stUnit.Length; j++)
            {
                // Empty units and units with a help type set are not counted; the rest count when
                // their scene object is in Decay.
                if (0 == m_stPlants[i].stUnit[j].nID
                    || E_HELP_TYPE.None != m_stPlants[i].stUnit[j].eHelpType)
                    continue;
                if (E_PLANT_STATE.Decay == m_stPlants[i].stUnit[j].objectPlantUnit.state)
                    nCount++;
            }
        }
        return nCount;
    }

    public void ResetJSON()
    {
        m_strJSON = string.Empty;
        m_listID.Clear();
        m_listPos.Clear();
        m_listFood.Clear();
        m_listAmount.Clear();
    }

    /// <summary>
    /// Appends "tag":[a,b,...] to m_strJSON, so callers must first start the string with "{".
    /// </summary>
    void _GetJSON_List(string strTag, List<int> list)
    {
        m_strJSON += string.Format("\"{0}\"", strTag);
        m_strJSON += ":[";
        for (int i = 0; i < list.Count; i++)
        {
            if (0 < i) m_strJSON += ",";
            m_strJSON += list[i].ToString();
        }
        m_strJSON += "]";
    }

    /// <summary>
    /// Two harvests of food 500 at pot 61, units 0 and 3, with 7 held in total give
    /// {"id":[61,61],"pos":[0,3],"food":[500],"amount":[7]}. The lists are not cleared here;
    /// ResetJSON does that.
    /// </summary>
    public string GetJSON_PosFood()
    {
        m_strJSON = "{";
        _GetJSON_List("id", m_listID);
        m_strJSON += ",";
        _GetJSON_List("pos", m_listPos);
        m_strJSON += ",";
        _GetJSON_List("food", m_listFood);
        m_strJSON += ",";
        _GetJSON_List("amount", m_listAmount);
        m_strJSON += "}";
        return m_strJSON;
    }

    public string GetJSON_Pos()
    {
        m_strJSON = "{";
        _GetJSON_List("id", m_listID);
        m_strJSON += ",";
        _GetJSON_List("pos", m_listPos);
        m_strJSON += "}";
        return m_strJSON;
    }

    int _FindFoodJSON(int nID)
    {
        for (int i = 0; i < m_listFood.Count; i++)
        {
            if (nID == m_listFood[i]) return i;
        }
        return -1;
    }

    void _SendPushMessage(int nID, int nPos, string strName, int dwHarvestID, DateTime dateTime)
    {
        // A finish time at or before now gives the literal text "null", which is sent even with
        // the harvest toggle off. A real message needs the toggle checked.
        string strMsg = dateTime.Subtract(PFTimeManager.Inst.dateTimeNow).TotalSeconds <= 0 ? "null" : string.Format(PFXmlMgr.Inst.m_xmlText.GetText("TEXT_PUSHMSG_HARVEST"), strName);

        if (false == strMsg.Equals("null") && false == PFUIDataMgr.dlgOption.toggle[(int)PFMgrOption.E_PUSH.EnablePlantsHarvest].isChecked)
            return;

        // The push key is nID * 100 + nPos, so pot 61 unit 3 gives 6103, with the tag Plant_61_3.
        PFWebSendChar.PushMessage((int)PFMgrOption.E_PUSH.EnablePlantsHarvest,
            nID * 100 + nPos, PFMgr.Inst.m_Account.strIndex, strMsg, dateTime, "Plant_" + nID.ToString() + "_" + nPos.ToString(), dwHarvestID);
    }

    /// <summary>
    /// Reads the second and third underscore-separated parts as column and row of a three-wide
    /// grid, so "pot_1_1" gives 1 + 1 * 3 = 4.
    /// </summary>
    public static int GetName2Sel(string strName)
    {
        string[] arrNmae = strName.Split('_');
        int sx = SIXCommon.TryToParserInt(arrNmae[1]);
        int sy = SIXCommon.TryToParserInt(arrNmae[2]);
        return sx + (sy * 3);
    }

    /// <summary>
    /// The inverse of GetName2Sel: 4 gives x 1, y 1, and 5 gives x 2, y 1.
    /// </summary>
    public static void GetPos2Sel(int nPos, out Vector2 ptSel)
    {
        ptSel.x = nPos % 3;
        ptSel.y = nPos / 3;
    }
}
