/*
 * Holds scale animation entries by nAnimationID. The constructor registers OnCallback, which reads
 * a target scale, delay, speed and count per record, and GetData fetches them.
 */
using System.Collections.Generic;
using UnityEngine;

public class PFXmlAniScale : SIXXmlStreamParser
{
    private Dictionary<int, S_AniScale> m_hashList = null;

    public PFXmlAniScale()
    {
        m_hashList = new Dictionary<int, S_AniScale>();
        SetCallback(new SIXXmlStreamParser.FuncNode(OnCallback));
    }

    ~PFXmlAniScale()
    {
        m_hashList.Clear();
    }

    public bool GetData(int nID, out S_AniScale stData)
    {
        return m_hashList.TryGetValue(nID, out stData);
    }

    public void OnCallback(SIXXmlStreamParser xml)
    {
        S_AniScale stData;
        stData.nAnimationID = GetItem_Int("nAnimationID");
        // The X and Z columns are read as floats, so fractional scales like 1.5 are kept.
        stData.ptDstScale = new Vector2(GetItem_Float("fDstScaleX"), GetItem_Float("fDstScaleZ"));
        stData.fDelay = GetItem_Float("fDelay");
        stData.fSpeed = GetItem_Float("fSpeed");
        stData.nCount = GetItem_Int("nCount");

        // A second record with the same nAnimationID makes Dictionary.Add throw instead of
        // replacing the first.
        m_hashList.Add(stData.nAnimationID, stData);
    }
}
