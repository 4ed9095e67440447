/*
 * Collects mini game records in the order OnCallback is invoked, reading type, name and
 * achievement ID for each. listData exposes the live list, which has no key, so repeated types are
 * all kept.
 */
using UnityEngine;
using System.Collections.Generic;

public class PFXmlMiniGame : SIXXmlStreamParser
{
	List<S_MiniGameXml> m_listData;
	public List<S_MiniGameXml> listData { get { return m_listData; } }
	
	public PFXmlMiniGame()
	{
		m_listData = new List<S_MiniGameXml>();
		SetCallback(new FuncNode(OnCallback));
	}
	
	~PFXmlMiniGame()
	{
		m_listData.Clear();
	}
	
	public void OnCallback(SIXXmlStreamParser xml)
	{	
		S_MiniGameXml data;
		data.eType = (E_MiniGame)GetItem_Int("nType");
		data.strName = GetItem_Str("szName");
		data.nAchievementID = GetItem_Int("nAchievementID");		
		
		m_listData.Add(data);
	}
}
