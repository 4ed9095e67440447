/*
 * Holds plant records keyed by dwItemID and answers two level-based queries: a random harvest ID
 * for a cook level, and the plants introduced at exactly one level.
 */
using UnityEngine;
using System.Collections.Generic;

public class PFXmlPlant : SIXXmlStreamParser
{
	Dictionary<int, S_PlantXml> m_hashList;
	List<int>					m_listID;
	
	/// <summary>
	/// The cook level the cached m_listID was built for; -1 forces a build on the first call.
	/// </summary>
	int							m_nCookLV = -1;
	
	public PFXmlPlant()
	{	
		m_hashList = new Dictionary<int, S_PlantXml>();
		m_listID = new List<int>();
		
		SetCallback(new FuncNode(OnCallback));
	}
	
	~PFXmlPlant()
	{
		m_hashList.Clear();
		m_listID.Clear();
	}
	
	public bool GetData(int nID, out S_PlantXml stData)
	{
		return m_hashList.TryGetValue(nID, out stData);
	}
	
	/// <summary>
	/// Rebuilds the candidate list only when the level differs from the last call. With plants
	/// requiring levels 1, 3 and 5 and nCookLV 3, the first two qualify. A harvest ID shared by
	/// several plants is added once per plant, which makes it more likely to be picked. Returns 0
	/// when none qualify.
	/// </summary>
	public int GetRandomData(int nCookLV)
	{
		if (m_nCookLV != nCookLV)
		{
			m_listID.Clear();
			
			foreach (KeyValuePair<int, S_PlantXml> pair in m_hashList)
			{
				if (nCookLV >= pair.Value.nReqCookLv)
					m_listID.Add(pair.Value.dwHarvestID);
			}
			
			m_nCookLV = nCookLV;
		}
		
		if (0 < m_listID.Count)
		{
			return m_listID[Random.Range(0, m_listID.Count)];
		}
		
		return 0;
	}
	
	/// <summary>
	/// Uses an exact match, unlike GetRandomData: for level 3 only plants requiring 3 are returned,
	/// as item IDs rather than harvest IDs, in a new list.
	/// </summary>
	public List<int> GetLvPlant(int nCookLV)
	{
		List<int> list = new List<int>();
		
		foreach (KeyValuePair<int, S_PlantXml> pair in m_hashList)
		{
			if (nCookLV == pair.Value.nReqCookLv)
				list.Add(pair.Value.dwItemID);
		}
		
		return list;
	}
	
	public void OnCallback(SIXXmlStreamParser xml)
	{
		S_PlantXml data;
		
		data.dwItemID			= GetItem_Int("dwItemID");	
		data.strName			= GetItem_Str("szName");
		data.nReqCookLv			= GetItem_Int("nReqCookLv"); 
		data.dwHarvestID		= GetItem_Int("dwHarvestID");
		data.nAmount			= GetItem_Int("nAmount");
		data.nSproutTime		= GetItem_Int("nSproutTime");
		data.nRegenTime			= GetItem_Int("nRegenTime");
		data.nDecayTime			= GetItem_Int("nDecayTime");
		data.dwImageID			= GetItem_Int("dwImageID");
		
		m_hashList.Add(data.dwItemID, data);
	}
}
