/*
 * Holds rotation animation entries by nAnimationID. OnCallback, registered in the constructor,
 * turns each record into source and destination rotation vectors plus speed and count. GetData
 * looks them up, returning false when the ID is unknown.
 */
using System.Collections.Generic;
using UnityEngine;


public class PFXmlAniRotation : SIXXmlStreamParser
{
    private Dictionary<int, S_AniRotation> m_hashList = null;

    public PFXmlAniRotation()
    {
        m_hashList = new Dictionary<int, S_AniRotation>();
        SetCallback(new SIXXmlStreamParser.FuncNode(OnCallback));
    }

    ~PFXmlAniRotation()
    {
        m_hashList.Clear();
    }

    public bool GetData(int nID, out S_AniRotation stData)
    {
        return m_hashList.TryGetValue(nID, out stData);
    }

    public void OnCallback(SIXXmlStreamParser xml)
    {
        S_AniRotation stData;
        stData.nAnimationID = GetItem_Int("nAnimationID");
        // Angles are read as floats, so fractions are kept. The axes are remapped to (X, Z, -Y).
        stData.vSrcRotation = new Vector3(GetItem_Float("fSrcRotationX"), GetItem_Float("fSrcRotationZ"), -GetItem_Float("fSrcRotationY"));
        // The destination uses the same remap as the source; for example, columns X 10, Y 20, Z 30
        // give (10, 30, -20).
        stData.vDstRotation = new Vector3(GetItem_Float("fDstRotationX"), GetItem_Float("fDstRotationZ"), -GetItem_Float("fDstRotationY"));
        stData.fSpeed = GetItem_Float("fSpeed");
        stData.nCount = GetItem_Int("nCount");

        m_hashList.Add(stData.nAnimationID, stData);
    }
}
