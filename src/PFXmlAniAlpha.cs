/*
 * Holds alpha animation entries loaded from an XML stream, keyed by nAnimationID. OnCallback,
 * registered in the constructor, reads one record's source alpha, destination alpha and time and
 * adds it. GetData returns false with a default struct for an unknown ID.
 */
using System.Collections.Generic;

public class PFXmlAniAlpha : SIXXmlStreamParser
{
    private Dictionary<int, S_AniAlpha> m_hashList = null;

    public PFXmlAniAlpha()
    {
        m_hashList = new Dictionary<int, S_AniAlpha>();
        SetCallback(new SIXXmlStreamParser.FuncNode(OnCallback));
    }

    ~PFXmlAniAlpha()
    {
        m_hashList.Clear();
    }

    public bool GetData(int nID, out S_AniAlpha stData)
    {
        return m_hashList.TryGetValue(nID, out stData);
    }

    public void OnCallback(SIXXmlStreamParser xml)
    {
        S_AniAlpha stData;
        stData.nAnimationID = GetItem_Int("nAnimationID");
        stData.nSrcAlpha = GetItem_Int("nSrcAlpha");
        stData.nDstAlpha = GetItem_Int("nDstAlpha");
        stData.fTime = GetItem_Float("fTime");

        m_hashList.Add(stData.nAnimationID, stData);
    }
}
