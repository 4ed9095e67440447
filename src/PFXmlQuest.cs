/*
 * Parses quest records keyed by nQuestID. Each quest has nQualifyCnt completion conditions stored
 * as six parallel arrays indexed alike, so condition i is read from eType[i], eEvent[i],
 * szText[i], nTarget[i], nComplete[i] and eLink[i].
 */
using UnityEngine;
using System.Collections.Generic;

public class PFXmlQuest : SIXXmlStreamParser
{
	Dictionary<int, S_QuestXml>	m_hashList;
	
	public PFXmlQuest()
	{
		m_hashList = new Dictionary<int, S_QuestXml>();
		SetCallback(new FuncNode(OnCallback));
	}
	
	~PFXmlQuest()
	{
		m_hashList.Clear();
	}
	
	public bool GetData(int nID, out S_QuestXml stData)
	{
		return m_hashList.TryGetValue(nID, out stData);
	}
	
	/// <summary>
	/// Returns the stored dictionary itself, not a copy.
	/// </summary>
	public Dictionary<int, S_QuestXml> GetAllData()
	{
		return m_hashList;
	}
	
	public void OnCallback(SIXXmlStreamParser xml)
	{
		S_QuestXml data = new S_QuestXml(); 
		data.nQuestID = GetItem_Int("nQuestID");
		data.nPrevID = GetItem_Int ("nPrevID");
		data.nTalkID = GetItem_Int("nTalkID");
		data.nReqLv = GetItem_Int("nReqLv");
		data.nReqCookLv = GetItem_Int("nReqCookLv");
		data.nReqSizePt = GetItem_Int("nReqSizePt");
		data.nQuickPrice = GetItem_Int("nQuickPrice");
		// The name is localized by GetLanguage; szDesc below is read without a suffix.
		data.szName = GetItem_Str("szName" + PFXmlMgr.GetLanguage());
		data.szDesc = GetItem_Str("szDesc");
		data.szAtlas = GetItem_Str("szAtlas");
		data.szImage = GetItem_Str("szImage");
		data.nRewardID = GetItem_Int("nRewardID");
		data.nQualifyCnt = GetItem_Int("nQualifyCnt");
        data.eTypeEx = (E_QuestEx)GetItem_Int("eTypeEx");

		// All six arrays share the length nQualifyCnt; a count of 0 leaves them empty and skips
		// the loop.
		data.eType = new E_Quest[data.nQualifyCnt];
		data.eEvent = new E_Log[data.nQualifyCnt];
		data.szText = new string[data.nQualifyCnt];
		data.nTarget = new int[data.nQualifyCnt];
		data.nComplete = new int[data.nQualifyCnt];
		data.eLink = new E_Link[data.nQualifyCnt];

		for(int i=0; i<data.nQualifyCnt; ++i)
		{
			data.eType[i] = (E_Quest)GetItem_Int("eType" + (i+1));
			data.eEvent[i] = (E_Log)GetItem_Int("eEvent" + (i + 1));
			// The language suffix goes before the one-based index, e.g. "szTextEng1" for the first
			// condition.
			data.szText[i] = GetItem_Str("szText" + PFXmlMgr.GetLanguage() + (i+1));
			data.nTarget[i] = GetItem_Int("nTarget" + (i+1));
			data.nComplete[i] = GetItem_Int("nComplete" + (i+1));
			// The array is eLink, but its field name is "eLinkID" plus the index.
			data.eLink[i] = (E_Link)GetItem_Int("eLinkID" + (i+1));
		}

		// Only the value 1 counts as true.
		data.IsAuto = GetItem_Int("bAuto") == 1 ? true : false;
		// A repeated nQuestID makes Dictionary.Add throw.
		m_hashList.Add(data.nQuestID, data);
	}
}
