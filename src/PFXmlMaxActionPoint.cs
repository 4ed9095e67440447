/*
 * Loads max action point rows and files each one by what unlocks it: a level, a quest or an
 * achievement. OnCallback stores each classified row by nID and appends that nID to the matching
 * list. The overridden _Process sorts the three lists after the base parse, so they are read in
 * ascending ID order. Find looks up any stored row by nID.
 */
using UnityEngine;
using System.Collections.Generic;


public class PFXmlMaxActionPoint : SIXXmlStreamParser
{
    public struct S_MaxAPXml
    {
        public int          nID;
        public int          nLevel;
        public int          nQuestID;
        public int          nAchievementID;
        public int          nValue;
    };

    Dictionary<int, S_MaxAPXml> m_hashList;

    List<int> m_listLevel;
    List<int> m_listQuest;
    List<int> m_listAchievement;

    public PFXmlMaxActionPoint() {
        m_hashList = new Dictionary<int, S_MaxAPXml>();
        m_listLevel = new List<int>();
        m_listQuest = new List<int>();
        m_listAchievement = new List<int>();

        SetCallback(OnCallback);
    }

    /// <summary>
    /// These properties return the live lists, so any change a caller makes is seen by this parser.
    /// </summary>
    public List<int> listLevel
    {
        get { return m_listLevel; }
    }

    public List<int> listQuest
    {
        get { return m_listQuest; }
    }

    public List<int> listAchievement
    {
        get { return m_listAchievement; }
    }

    ~PFXmlMaxActionPoint()
    {
        m_hashList.Clear();

        m_listLevel.Clear();
        m_listQuest.Clear();
        m_listAchievement.Clear();
    }

    protected override void _Process(ref string strXML) {
        base._Process(ref strXML);

        // Sorting comes after base._Process, so entries added by the callback during that parse
        // end up ordered by nID rather than by file order.
        m_listLevel.Sort();
        m_listQuest.Sort();
        m_listAchievement.Sort();
    }

    public void OnCallback(SIXXmlStreamParser xml)
    {
        S_MaxAPXml stData;

        stData.nID = GetItem_Int("nID");
        stData.nLevel = GetItem_Int("nLevel");
        stData.nQuestID = GetItem_Int("nQuestID");
        stData.nAchievementID = GetItem_Int("nAchievementID");
        stData.nValue = GetItem_Int("nValue");

        // Only the first nonzero condition counts. A row with nLevel 10 and nQuestID 3 goes only
        // into the level list.
        if( 0 != stData.nLevel )
        {
            m_listLevel.Add(stData.nID);
        }
        else if( 0 != stData.nQuestID)
        {
            m_listQuest.Add(stData.nID);
        }
        else if( 0 != stData.nAchievementID)
        {
            m_listAchievement.Add(stData.nID);
        }
        else  {
            // A row with no level, quest or achievement is dropped, so it appears in no list and
            // Find cannot return it.
            return;
        }

        m_hashList.Add(stData.nID, stData);
    }

    public bool Find(int nID, out S_MaxAPXml stData)
    {
        return m_hashList.TryGetValue(nID, out stData);
    }

};
