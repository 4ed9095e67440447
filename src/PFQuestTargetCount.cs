/*
 * Tracks a quest whose progress is the running sum of event amounts for one target, gated by the
 * same checks as the accumulating quest type.
 */
using UnityEngine;

public class PFQuestTargetCount : PFQuestBase
{
    public override bool Update(int nTarget, int nValue)
    {
        if (true == _IsEnableCheck(nTarget))
        {
            if (true == _SetValue(nTarget, nValue))
            {
                if (m_nCompleteCount <= m_vcValue.value)
                    m_IsComplete = true;

                return true;
            }
        }

        return false;
    }

    private bool _IsEnableCheck(int nTarget)
    {
        if (m_eType != m_stXml.eType[m_nQuestIndex] ||
            m_eEvent != m_stXml.eEvent[m_nQuestIndex] ||
            m_nTarget != nTarget ||
            true == m_IsComplete)
        {
            return false;
        }

        return true;
    }
    private bool _SetValue(int nTarget, int nValue)
    {
        // A zero amount is ignored: there is no UI refresh, and Update returns false.
        if (0 != nValue)
        {
            m_vcValue.value = m_vcValue.value + nValue;
            if (0 > m_vcValue.value) m_vcValue.value = 0;

            PFUIDataMgr.dlgQuestList.UpdateProgress(m_nQuestID);

            return true;
        }

        return false;
    }
}
