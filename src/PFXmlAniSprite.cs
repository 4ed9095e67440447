/*
 * Maps each nAnimationID to a motion name read from szMotion. OnCallback, registered in the
 * constructor, adds one entry per record, and GetData returns false for IDs that were not loaded.
 */
using System.Collections.Generic;

public class PFXmlAniSprite : SIXXmlStreamParser
{
    private Dictionary<int, S_AniSprite> m_hashList = null;

    public PFXmlAniSprite()
    {
        m_hashList = new Dictionary<int, S_AniSprite>();
        SetCallback(new SIXXmlStreamParser.FuncNode(OnCallback));
    }

    ~PFXmlAniSprite()
    {
        m_hashList.Clear();
    }

    public bool GetData(int nID, out S_AniSprite stData)
    {
        return m_hashList.TryGetValue(nID, out stData);
    }
   
    public void OnCallback(SIXXmlStreamParser xml)
    {
        S_AniSprite stData;
        stData.nAnimationID = GetItem_Int("nAnimationID");
        stData.szMotion = GetItem_Str("szMotion");

        m_hashList.Add(stData.nAnimationID, stData);
    }
}
