/*
 * Stores per-animation entries that link a move ID with a delay and a reverse flag, keyed by
 * nAnimationID. OnCallback, registered in the constructor, fills them and GetData reads them.
 */
using System.Collections.Generic;

public class PFXmlAniSlicePartsMove : SIXXmlStreamParser
{
    private Dictionary<int, S_AniSlicePartsMove> m_hashList = null;

    public PFXmlAniSlicePartsMove()
    {
        m_hashList = new Dictionary<int, S_AniSlicePartsMove>();
        SetCallback(new SIXXmlStreamParser.FuncNode(OnCallback));
    }

    ~PFXmlAniSlicePartsMove()
    {
        m_hashList.Clear();
    }

    public bool GetData(int nID, out S_AniSlicePartsMove stData)
    {
        return m_hashList.TryGetValue(nID, out stData);
    }

    public void OnCallback(SIXXmlStreamParser xml)
    {
        S_AniSlicePartsMove stData;
        stData.nAnimationID = GetItem_Int("nAnimationID");
        stData.nMoveID = GetItem_Int("nMoveID");
        stData.fDelay = GetItem_Float("fDelay");
        // Any nonzero IsReverse value counts as true.
        stData.IsReverse = GetItem_Int("IsReverse") == 0 ? false : true;

        m_hashList.Add(stData.nAnimationID, stData);
    }
}
