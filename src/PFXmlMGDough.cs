/*
 * Parses the Dough mini-game table into S_MGDough rows keyed by level, through the OnCallback that
 * the constructor registers. GetData looks up a row by level. GetRandomLevel loads every stored
 * level into m_random by index and returns m_random.data.
 */
using UnityEngine;
using System.Collections.Generic;

public class PFXmlMGDough : SIXXmlStreamParser {
    Dictionary<int, S_MGDough> m_hashList;
    int[] m_nKey;
    SIXRandom m_random;

    public PFXmlMGDough() {
        m_hashList = new Dictionary<int, S_MGDough>();
        m_random = new SIXRandom();
        SetCallback(OnCallback);
    }
    ~PFXmlMGDough() {
        m_hashList.Clear();
    }
    public bool GetData(int nID, out S_MGDough stData) {
        return m_hashList.TryGetValue(nID, out stData);
    }
    public int GetRandomLevel() {
        // The cache is refilled only when the number of levels differs from m_nKey.Length. Rows
        // loaded before the first call are therefore all copied at that point.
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
        // Because this struct local starts unassigned, every field must be set below before Add
        // can take it.
        S_MGDough stData;

        stData.nLv = GetItem_Int("nLv");
        stData.fTime = GetItem_Float("fTime");
        stData.nRewardID = 0;   // 미니게임은 보상테이블을 참조하지 않기 때문에 '지문함정' 방지용.
        stData.fAcc = GetItem_Float("fAcc");
        stData.fSpeed = GetItem_Float("fSpeed");
        stData.nComplete = GetItem_Int("nComplete");
        stData.vcMoney = new SIXValueCrypt(GetItem_Int("nMoney"));
        stData.vcAP = new SIXValueCrypt(GetItem_Int("nAp"));
        stData.vcSocial = new SIXValueCrypt(GetItem_Int("nSocial"));
        stData.vcCash = new SIXValueCrypt(GetItem_Int("nCash"));

        stData.vcRateMoney = new SIXValueCrypt(GetItem_Int("nRateMoney"));
        stData.vcRateAP = new SIXValueCrypt(GetItem_Int("nRateAP"));
        stData.vcRateSocial = new SIXValueCrypt(GetItem_Int("nRateSocial"));
        stData.vcRateCash = new SIXValueCrypt(GetItem_Int("nRateCash"));

        // A second record with the same nLv makes Dictionary.Add throw.
        m_hashList.Add(stData.nLv, stData);
    }
}
