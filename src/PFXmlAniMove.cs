/*
 * Holds move animation entries keyed by nAnimationID. OnCallback, registered in the constructor,
 * builds one entry per record, and GetData looks it up, returning false for unknown IDs.
 */
using System.Collections.Generic;
using UnityEngine;

public class PFXmlAniMove : SIXXmlStreamParser
{
    private Dictionary<int, S_AniMove> m_hashList = null;

    public PFXmlAniMove()
    {
        m_hashList = new Dictionary<int, S_AniMove>();
        SetCallback(new SIXXmlStreamParser.FuncNode(OnCallback));
    }

    ~PFXmlAniMove()
    {
        m_hashList.Clear();
    }

    public bool GetData(int nID, out S_AniMove stData)
    {
        return m_hashList.TryGetValue(nID, out stData);
    }

    public void OnCallback(SIXXmlStreamParser xml)
    {
        S_AniMove stData;
        stData.nAnimationID = GetItem_Int("nAnimationID");
        // Positions are 2D, built from the X and Z columns; no Y column is read.
        stData.ptSrcPos = new Vector2(GetItem_Float("fSrcPosX"), GetItem_Float("fSrcPosZ"));
        stData.ptDstPos = new Vector2(GetItem_Float("fDstPosX"), GetItem_Float("fDstPosZ"));
        stData.fSpeed = GetItem_Float("fSpeed");
        stData.fSpeedR = GetItem_Float("fSpeedR");
        stData.nCount = GetItem_Int("nCount");

        // A repeated nAnimationID makes Dictionary.Add throw instead of replacing the earlier
        // entry.
        m_hashList.Add(stData.nAnimationID, stData);
    }
}
