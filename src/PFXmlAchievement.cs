/*
 * Loads achievement definitions from an XML stream into a dictionary keyed by nID, plus an ID list
 * kept in load order. The constructor registers OnCallback with the base parser. Each callback
 * reads the current record with GetItem_* calls and stores it, and GetData then looks entries up
 * by ID.
 */
using System.Collections.Generic;

public class PFXmlAchievement : SIXXmlStreamParser
{
    private  Dictionary<int, S_AchievementXml> m_hashList = null;
    private  List<int> m_listID = null;

    // Property
    // ---------------------------------------------------------------------------
    public int size { get { return m_hashList.Count; } }
    public List<int> listID { get { return m_listID; } }

    // Constructor
    // ---------------------------------------------------------------------------
    public PFXmlAchievement()
    {
        m_hashList = new Dictionary<int, S_AchievementXml>();
        m_listID = new List<int>();
        SetCallback(new SIXXmlStreamParser.FuncNode(OnCallback));
    }

    // Destroy
    // ---------------------------------------------------------------------------
    ~PFXmlAchievement()
    {
        m_hashList.Clear();
    }

    // Method
    // ---------------------------------------------------------------------------
    public bool GetData(int nID, out S_AchievementXml stData)
    {
        return m_hashList.TryGetValue(nID, out stData);
    }

    // Callback -------------------------------------------------------------------
    public void OnCallback(SIXXmlStreamParser xml)
    {
        S_AchievementXml stData;
        stData.nID = GetItem_Int("nID");
        // Text columns are chosen by appending PFXmlMgr.GetLanguage() to the column name.
        stData.strText = GetItem_Str("szText" + PFXmlMgr.GetLanguage());
        stData.strTargetText = GetItem_Str("szTargeText" + PFXmlMgr.GetLanguage());
        stData.eEvent = (E_Log)GetItem_Int("eEvent");
        stData.nTarget = GetItem_Int("nTarget");
        stData.nComplete = GetItem_Int("nComplete");
        stData.nCompleteIDs = new int[5];
        stData.nRewardID = GetItem_Int("nRewardID");
        stData.nQuestID = GetItem_Int("nQuestID");
        stData.IsAccum = GetItem_Int("bAccum") == 0 ? false : true;
        // Fills the five-slot array from columns nAchievementComplete1 to nAchievementComplete5.
        for (int i = 0; i < stData.nCompleteIDs.Length; ++i)
        {
            stData.nCompleteIDs[i] = GetItem_Int("nAchievementComplete" + (i + 1).ToString());
        }

        // A duplicate nID makes Dictionary.Add throw before the list is appended, so listID does
        // not gain an ID the dictionary rejected.
        m_hashList.Add(stData.nID, stData);
        m_listID.Add(stData.nID);
    }
}
