/*
 * Stores press-image animation entries by nAnimationID, each combining a move, an alpha and a
 * scale ID with a sub-image name. The constructor registers OnCallback, which fills the dictionary
 * record by record, and GetData reads from it.
 */
using System.Collections.Generic;

public class PFXmlAniPressImage : SIXXmlStreamParser
{
    private Dictionary<int, S_AniPressImage> m_hashList = null;

    public PFXmlAniPressImage()
    {
        m_hashList = new Dictionary<int, S_AniPressImage>();
        SetCallback(new SIXXmlStreamParser.FuncNode(OnCallback));
    }

    ~PFXmlAniPressImage()
    {
        m_hashList.Clear();
    }

    public bool GetData(int nID, out S_AniPressImage stData)
    {
        return m_hashList.TryGetValue(nID, out stData);
    }

    public void OnCallback(SIXXmlStreamParser xml)
    {
        S_AniPressImage stData;
        stData.nAnimationID = GetItem_Int("nAnimationID");
        stData.nMoveID = GetItem_Int("nMoveID");
        stData.nAlphaID = GetItem_Int("nAlphaID");
        stData.nScaleID = GetItem_Int("nScaleID");
        stData.szSubImage = GetItem_Str("szSubImage");

        m_hashList.Add(stData.nAnimationID, stData);
    }
}
