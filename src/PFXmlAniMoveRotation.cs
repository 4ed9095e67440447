/*
 * Maps each nAnimationID to a pair of IDs, nMoveID and nRotationID. OnCallback reads them from
 * each record and GetData returns them. The constructor registers the callback, and an ID absent
 * from the data makes GetData return false.
 */
using System.Collections.Generic;

public class PFXmlAniMoveRotation : SIXXmlStreamParser
{
    private Dictionary<int, S_AniMoveRotation> m_hashList = null;

    public PFXmlAniMoveRotation()
    {
        m_hashList = new Dictionary<int, S_AniMoveRotation>();
        SetCallback(new SIXXmlStreamParser.FuncNode(OnCallback));
    }

    ~PFXmlAniMoveRotation()
    {
        m_hashList.Clear();
    }

    public bool GetData(int nID, out S_AniMoveRotation stData)
    {
        return m_hashList.TryGetValue(nID, out stData);
    }

    public void OnCallback(SIXXmlStreamParser xml)
    {
        S_AniMoveRotation stData;
        stData.nAnimationID = GetItem_Int("nAnimationID");
        stData.nMoveID = GetItem_Int("nMoveID");
        stData.nRotationID = GetItem_Int("nRotationID");

        m_hashList.Add(stData.nAnimationID, stData);
    }
}
