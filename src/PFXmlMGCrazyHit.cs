/*
 * Loads the mini-game level table into a dictionary keyed by nLv and returns rows either by exact
 * level or as a level picked through SIXRandom. The constructor registers OnCallback with the
 * parser base, and each call of OnCallback stores one S_MGCrazyHit. GetRandomLevel copies the
 * stored levels into m_random on first use, so it belongs after loading.
 */
using UnityEngine;
using System.Collections.Generic;

public class PFXmlMGCrazyHit : SIXXmlStreamParser {
    Dictionary<int, S_MGCrazyHit> m_hashList;

    int[] m_nKey;
    SIXRandom m_random;
    public PFXmlMGCrazyHit() {
        m_hashList = new Dictionary<int, S_MGCrazyHit>();
        m_random = new SIXRandom();
        SetCallback(OnCallback);
    }
    ~PFXmlMGCrazyHit() {
        m_hashList.Clear();
    }
    public bool GetData(int nID, out S_MGCrazyHit stData) {
        return m_hashList.TryGetValue(nID, out stData);
    }
    public int GetRandomLevel() {
        // The key table is rebuilt only when the level count no longer matches the cached array.
        // Each rebuild resets m_random and reloads it with slot i holding level m_nKey[i].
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
        S_MGCrazyHit stData = new S_MGCrazyHit();

        stData.nLv = GetItem_Int("nLv");
        stData.fTime = GetItem_Float("fTime");
        stData.nRewardID = 0;   // 미니게임은 보상테이블을 참조하지 않기 때문에 '지문함정' 방지용.
        stData.nGoalCount = GetItem_Int("nGoalCount");
        // The goal array is sized here so that the loop below can fill it once the remaining
        // columns are read.
        stData.nGoal = new int[stData.nGoalCount];
        stData.nMaxGoal = GetItem_Int("nMaxGoal");

        stData.vcMoney = new SIXValueCrypt(GetItem_Int("nMoney"));
        stData.vcAP = new SIXValueCrypt(GetItem_Int("nAp"));
        stData.vcSocial = new SIXValueCrypt(GetItem_Int("nSocial"));
        stData.vcCash = new SIXValueCrypt(GetItem_Int("nCash"));

        stData.vcRateMoney = new SIXValueCrypt(GetItem_Int("nRateMoney"));
        stData.vcRateAP = new SIXValueCrypt(GetItem_Int("nRateAP"));
        stData.vcRateSocial = new SIXValueCrypt(GetItem_Int("nRateSocial"));
        stData.vcRateCash = new SIXValueCrypt(GetItem_Int("nRateCash"));

        // Goal columns are numbered from 1: with nGoalCount 3, nGoal[0], nGoal[1] and nGoal[2]
        // come from nGoal1, nGoal2 and nGoal3.
        for (int i = 0; i < stData.nGoalCount; ++i) {
            stData.nGoal[i] = GetItem_Int("nGoal" + (i + 1));
        }

        // Levels must be unique, because Dictionary.Add throws on a repeated nLv.
        m_hashList.Add(stData.nLv, stData);
    }
}
