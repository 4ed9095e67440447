/*
 * Links each nAnimationID to a sprite ID and an alpha ID. The constructor registers OnCallback,
 * which adds one entry per record. GetData looks entries up and returns false when the ID is
 * missing.
 */
using System.Collections.Generic;

public class PFXmlAniSpriteAlpha : SIXXmlStreamParser
{
    private Dictionary<int, S_AniSpriteAlpha> m_hashList = null;

    public PFXmlAniSpriteAlpha()
    {
        m_hashList = new Dictionary<int, S_AniSpriteAlpha>();
        SetCallback(new SIXXmlStreamParser.FuncNode(OnCallback));
    }

    ~PFXmlAniSpriteAlpha()
    {
        m_hashList.Clear();
    }

    public bool GetData(int nID, out S_AniSpriteAlpha stData)
    {
        return m_hashList.TryGetValue(nID, out stData);
    }

    public void OnCallback(SIXXmlStreamParser xml)
    {
        S_AniSpriteAlpha stData;
        stData.nAnimationID = GetItem_Int("nAnimationID");
        stData.nSpriteID = GetItem_Int("nSpriteID");
        stData.nAlphaID = GetItem_Int("nAlphaID");

        m_hashList.Add(stData.nAnimationID, stData);
    }
}
