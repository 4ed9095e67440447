/*
 * Maps each nID to its nRewardID. OnCallback, registered in the constructor, adds one entry per
 * record, and GetData returns false for an nID that was not loaded.
 */
using System.Collections.Generic;

public class PFXmlAttend : SIXXmlStreamParser
{
    private Dictionary<int, S_Attend> m_hashList = null;

    public PFXmlAttend()
    {
        m_hashList = new Dictionary<int, S_Attend>();
        SetCallback(new SIXXmlStreamParser.FuncNode(OnCallback));
    }

    ~PFXmlAttend()
    {
        m_hashList.Clear();
    }

    public bool GetData(int nID, out S_Attend stData)
    {
        return m_hashList.TryGetValue(nID, out stData);
    }

    public void OnCallback(SIXXmlStreamParser xml)
    {
        S_Attend stData;

        stData.nID = GetItem_Int("nID");
        stData.nRewardID = GetItem_Int("nRewardID");

        m_hashList.Add(stData.nID, stData);
    }
}
