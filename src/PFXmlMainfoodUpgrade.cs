/*
 * Parses upgrade rows of ID, required level, price, cash and time into a dictionary keyed by nID.
 * GetData fetches a row by that ID and returns false when it is absent.
 */
using UnityEngine;
using System.Collections.Generic;

public class PFXmlMainfoodUpgrade : SIXXmlStreamParser
{
    private Dictionary<int, S_UpdgradeXML> m_hashList;
    public PFXmlMainfoodUpgrade()
    {
        m_hashList = new Dictionary<int, S_UpdgradeXML>();


        SetCallback(OnCallback);
    }
    ~PFXmlMainfoodUpgrade()
    {
        m_hashList.Clear();
    }
    public bool GetData(int nID, out S_UpdgradeXML stData)
    {
        return m_hashList.TryGetValue(nID, out stData);
    }
    public void OnCallback(SIXXmlStreamParser xml)
    {
        S_UpdgradeXML stData;
        stData.nID = GetItem_Int("nID");
        stData.nReqLv = GetItem_Int("nReqLv");
        stData.nPrice = GetItem_Int("nPrice");
        stData.nCash = GetItem_Int("nCash");
        stData.nTime = GetItem_Int("nTime");
        // The nID values must be unique, because Dictionary.Add throws on a repeated key.
        m_hashList.Add(stData.nID, stData);
    }
}
