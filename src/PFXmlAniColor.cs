/*
 * Holds colour animation entries keyed by nAnimationID, filled by OnCallback, which the
 * constructor registers, and read back through GetData. Each record becomes a source and
 * destination Color plus speed, wait time and count.
 */
using System.Collections.Generic;
using UnityEngine;

public class PFXmlAniColor : SIXXmlStreamParser
{
    private Dictionary<int, S_AniColor> m_hashList = null;

    public PFXmlAniColor()
    {
        m_hashList = new Dictionary<int, S_AniColor>();
        SetCallback(new SIXXmlStreamParser.FuncNode(OnCallback));
    }

    ~PFXmlAniColor()
    {
        m_hashList.Clear();
    }

    public bool GetData(int nID, out S_AniColor stData)
    {
        return m_hashList.TryGetValue(nID, out stData);
    }

    public void OnCallback(SIXXmlStreamParser xml)
    {
        S_AniColor stData;
        stData.nAnimationID = GetItem_Int("nAnimationID");
        // The columns named n* are read with GetItem_Float and passed straight into Color in R, G,
        // B, A order.
        stData.cSrcColor = new Color(GetItem_Float("nSrcColorR"), GetItem_Float("nSrcColorG"), GetItem_Float("nSrcColorB"), GetItem_Float("nSrcColorA"));
        stData.cDstColor = new Color(GetItem_Float("nDstColorR"), GetItem_Float("nDstColorG"), GetItem_Float("nDstColorB"), GetItem_Float("nDstColorA"));
        stData.fSpeed = GetItem_Float("fSpeed");
        stData.fWaitTime = GetItem_Float("fWaitTime");
        stData.nCount = GetItem_Int("nCount");
        m_hashList.Add(stData.nAnimationID, stData);
    }
}
