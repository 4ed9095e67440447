/*
 * Parses the material table into S_MATERIAL rows keyed by dwItemID and answers lookups from them.
 * GetLvMaterial filters those rows against the player's food mastery value held in PFMgr.
 * OnCallback is registered in the constructor and reads each record, taking the name from a column
 * chosen by the current language.
 */
using UnityEngine;
using System.Collections.Generic;

public class PFXmlMaterial : SIXXmlStreamParser {
    Dictionary<int, S_MATERIAL> m_hashList;

    public PFXmlMaterial()
    {
        m_hashList = new Dictionary<int, S_MATERIAL>();
        SetCallback(OnCallback);
    }
    ~PFXmlMaterial()
    {
        m_hashList.Clear();
    }
    public bool GetData(int nID, out S_MATERIAL stData)
    {
        return m_hashList.TryGetValue(nID, out stData);
    }

    /// <summary>
    /// Builds a new list on each call of the item IDs whose nReqLv equals totalsizeup and whose
    /// nQuestID is 0. With totalsizeup 5, an item with nReqLv 5 and no quest is included. One with
    /// nReqLv 5 and nQuestID 30 is left out. The list is empty when nothing matches.
    /// </summary>
    public List<int> GetLvMaterial()
    {
        List<int> listMaterial = new List<int>();

        foreach (var material in m_hashList)
        {
            if (PFMgr.Inst.m_FoodMastery.totalsizeup == material.Value.nReqLv)
            {
                if (material.Value.nQuestID == 0)
                {
                    listMaterial.Add(material.Value.dwItemID);
                }
            }
        }
        return listMaterial;
    }

    public void OnCallback(SIXXmlStreamParser xml)
    {
        S_MATERIAL stData;
        stData.dwItemID = GetItem_Int("dwItemID");
        // The name column is picked by appending the language suffix to szName, so each language
        // needs its own column.
        stData.szName = GetItem_Str("szName" + PFXmlMgr.GetLanguage());
        stData.nReqLv = GetItem_Int("nReqLv");
        stData.vcAmount = new SIXValueCrypt(GetItem_Int("nAmount"));
        stData.nRegenTime = GetItem_Int("nRegenTime");
        stData.nDecayTime = GetItem_Int("nDecayTime");
        stData.nLimitInven = GetItem_Int("nLimitInven");
        stData.nDailyLimitInven = GetItem_Int("nDailyLimitInven");
        stData.ePrice = (E_Price)GetItem_Int("ePrice");
        stData.vcPrice = new SIXValueCrypt(GetItem_Int("nPrice"));
        stData.ePeople = (E_People)GetItem_Int("ePeople");
        stData.eAnimation = (E_AniType)GetItem_Int("eAnimation");
        stData.nAnimationID = GetItem_Int("nAnimaitonID");
        stData.szImage = GetItem_Str("szImage");
        stData.szAtlas = GetItem_Str("szAtlas");
        stData.nLinkID = GetItem_Int("nLinkID");
        stData.nSp = GetItem_Int("nSP");
        stData.szSound = GetItem_Str("szSound");
        stData.nQuestID = GetItem_Int("nQuestID");
        stData.nSellPrice = GetItem_Int("nSellPrice");

        // Item IDs must be unique, since Dictionary.Add throws on a duplicate.
        m_hashList.Add(stData.dwItemID, stData);
    }
}
