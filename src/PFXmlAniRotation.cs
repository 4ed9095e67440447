using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Rotation animation table keyed by nAnimationID.
/// </summary>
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
        // Angles are read as integers, so fractions are lost. The axes are remapped to (X, Z, -Y).
        stData.vSrcRotation = new Vector3(GetItem_Int("fSrcRotationX"), GetItem_Int("fSrcRotationZ"), -GetItem_Int("fSrcRotationY"));
        stData.vDstRotation = new Vector3(GetItem_Int("fDstRotationX"), GetItem_Int("fDstRotationZ"), -GetItem_Int("fDstRotationY"));
        stData.fSpeed = GetItem_Float("fSpeed");
        stData.nCount = GetItem_Int("nCount");

        // A duplicate nAnimationID throws.
        m_hashList.Add(stData.nAnimationID, stData);
    }
}
