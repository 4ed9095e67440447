/*
 * Abstract base for a quest condition. Its fields hold the quest's identity, the event kind it
 * listens for, the target, the progress value held in a SIXValueCrypt and the count needed for
 * completion, and subclasses implement Update to feed events into them.
 */
using UnityEngine;

public abstract class PFQuestBase
{
    public abstract bool Update(int nTarget, int nValue);

    protected int m_nQuestID;
    protected int m_nQuestIndex;
    protected E_Quest m_eType;
    protected E_Log m_eEvent;
    protected bool m_IsComplete;
    protected bool m_IsPreQuestComplete;
    protected int m_nTarget;
    protected SIXValueCrypt m_vcValue = new SIXValueCrypt(0);
    protected int m_nCompleteCount;
    protected S_QuestXml m_stXml;

    protected PFQuestBase()
    {
    }

    public int id { get { return m_nQuestID; } set { m_nQuestID = value; } }
    public int index { get { return m_nQuestIndex; } set { m_nQuestIndex = value; } }
    public E_Quest type { get { return m_eType; } set { m_eType = value; } }
    public E_Log eventtype { get { return m_eEvent; } set { m_eEvent = value; } }
    public bool complete { get { return m_IsComplete; } set { m_IsComplete = value; } }
    public bool prequestcomplete { get { return m_IsPreQuestComplete; } set { m_IsPreQuestComplete = value; } }
    public int target { get { return m_nTarget; } set { m_nTarget = value; } }
    public int value
    {
        get { return m_vcValue.value; }
        // Setting progress marks the quest complete once it reaches completecount, and never
        // resets that flag. With a completecount of 0, any set completes the quest.
        set
        {
            m_vcValue.value = value;

            if (m_vcValue.value >= m_nCompleteCount)
                m_IsComplete = true;
        }
    }
    public int completecount { get { return m_nCompleteCount; } set { m_nCompleteCount = value; } }
    public S_QuestXml xml { get { return m_stXml; } set { m_stXml = value; } }
}
