/*
 * Stores slice animation settings (count, speed, gap) per nAnimationID. OnCallback, registered by
 * the constructor, adds one entry per record. GetData returns false and a default struct for an ID
 * that was never loaded.
 */
using System.Collections.Generic;

public class PFXmlAniSlice : SIXXmlStreamParser
{
    private Dictionary<int, S_AniSlice> m_hashList = null;

    public PFXmlAniSlice()
    {
        m_hashList = new Dictionary<int, S_AniSlice>();
        SetCallback(new SIXXmlStreamParser.FuncNode(OnCallback));
    }

    ~PFXmlAniSlice()
    {
        m_hashList.Clear();
    }

    public bool GetData(int nID, out S_AniSlice stData)
    {
        return m_hashList.TryGetValue(nID, out stData);
    }

    public void OnCallback(SIXXmlStreamParser xml)
    {
        S_AniSlice stData;
        stData.nAnimationID = GetItem_Int("nAnimationID");
        stData.nCount = GetItem_Int("nCount");
        stData.fSpeed = GetItem_Float("fSpeed");
        stData.fGap = GetItem_Float("fGap");

        m_hashList.Add(stData.nAnimationID, stData);
    }
}
