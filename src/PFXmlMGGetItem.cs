/*
 * Reads the GetItem mini-game table into S_MGGetItem rows keyed by level. The OnCallback
 * registered in the constructor builds each row, including the atlas name string. GetRandomLevel
 * fills m_random with the stored levels by index before returning m_random.data.
 */
using UnityEngine;
using System.Collections.Generic;

public class PFXmlMGGetItem : SIXXmlStreamParser {
    Dictionary<int, S_MGGetItem> m_hashList;

    int[] m_nKey;
    SIXRandom m_random;
    public PFXmlMGGetItem() {
        m_hashList = new Dictionary<int, S_MGGetItem>();
        m_random = new SIXRandom();
        SetCallback(OnCallback);
    }
    ~PFXmlMGGetItem() {
        m_hashList.Clear();
    }
    public bool GetData(int nID, out S_MGGetItem stData) {
        return m_hashList.TryGetValue(nID, out stData);
    }
    public int GetRandomLevel() {
        // A null cache, or a size that differs from the dictionary count, causes m_random to be
        // reset and reloaded with every level.
        if (m_nKey == null || m_nKey.Length != m_hashList.Keys.Count) {
            m_nKey = new int[m_hashList.Keys.Count];
            m_hashList.Keys.CopyTo(m_nKey, 0);
            m_random.Reset();
            for (int i = 0; i < m_hashList.Keys.Count; ++i) {
                m_random.SetDataTable(i, m_nKey[i]);
            }
        }
        return m_random.data;
    }

    public void OnCallback(SIXXmlStreamParser xml) {
        // With no new, this struct must have every field written before it is stored.
        S_MGGetItem stData;

        stData.nLv = GetItem_Int("nLv");
        stData.fTime = GetItem_Float("fTime");
        stData.fRegenTime = GetItem_Float("fRegenTime");
        stData.nComplete = GetItem_Int("nComplete");
        // The atlas name is kept as a plain string, while the reward amounts and rates below are
        // wrapped in SIXValueCrypt.
        stData.szAtlas = GetItem_Str("szAtlas");
        stData.fSpeed = GetItem_Float("fSpeed");
        stData.vcMoney = new SIXValueCrypt(GetItem_Int("nMoney"));
        stData.vcAP = new SIXValueCrypt(GetItem_Int("nAp"));
        stData.vcSocial = new SIXValueCrypt(GetItem_Int("nSocial"));
        stData.vcCash = new SIXValueCrypt(GetItem_Int("nCash"));

        stData.vcRateMoney = new SIXValueCrypt(GetItem_Int("nRateMoney"));
        stData.vcRateAP = new SIXValueCrypt(GetItem_Int("nRateAP"));
        stData.vcRateSocial = new SIXValueCrypt(GetItem_Int("nRateSocial"));
        stData.vcRateCash = new SIXValueCrypt(GetItem_Int("nRateCash"));

        // Dictionary.Add throws if two records share a level.
        m_hashList.Add(stData.nLv, stData);
    }
}
