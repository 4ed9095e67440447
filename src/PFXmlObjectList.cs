/*
 * Keeps object records keyed by dwID, filled by OnCallback, with lookup by ID and a scan for
 * records tied to a quest.
 */
using UnityEngine;
using System.Collections.Generic;

public class PFXmlObjectList : SIXXmlStreamParser
{
	Dictionary<int, S_OBJ_FOOD> m_hashList;
	
	public PFXmlObjectList()
	{	
		m_hashList = new Dictionary<int, S_OBJ_FOOD>();
		SetCallback(new FuncNode(OnCallback));
	}
	
	~PFXmlObjectList()
	{
		m_hashList.Clear();
	}
	
	public bool GetData(int nID, out S_OBJ_FOOD stData)
	{
		return m_hashList.TryGetValue(nID, out stData);
	}
	
	/// <summary>
	/// Returns true if any record has this dwQuestID. It needs a full scan, since records are keyed
	/// by dwID.
	/// </summary>
	public bool IsUnlockQuest(int nQuestID)
	{
		foreach(KeyValuePair<int, S_OBJ_FOOD> pair in m_hashList)
		{
			if(pair.Value.dwQuestID == nQuestID)
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Returns the stored dictionary itself, so changes made by a caller affect GetData.
	/// </summary>
	public  Dictionary<int,S_OBJ_FOOD> GetAllData()
	{
		return m_hashList ;	
	}
	
	public void OnCallback(SIXXmlStreamParser xml)
	{
		S_OBJ_FOOD data;
		
		data.dwID			= GetItem_Int("dwID");	
		// The name field is localized, e.g. "szNameEng" when GetLanguage returns "Eng".
		data.szName			= GetItem_Str("szName" + PFXmlMgr.GetLanguage());
		data.nReqUserLv		= GetItem_Int("nReqUserLv"); 
		data.nFoodLv		= GetItem_Int("nFoodLv");
		data.dwQuestID		= GetItem_Int("dwQuestID");
		data.dwItemID		= GetItem_Int("dwItemID");
		
		m_hashList.Add(data.dwID, data);
	}
}
