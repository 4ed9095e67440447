/*
 * Stores NPC employee rate records keyed by nID and answers lookups by NPC type and user level.
 */
using UnityEngine;
using System.Collections.Generic;

public class PFXmlNpcEmployeeRate : SIXXmlStreamParser
{
	private Dictionary<int, S_NPCEmplyessRateXml> m_hashList;
	
	public PFXmlNpcEmployeeRate()
	{
		m_hashList = new Dictionary<int, S_NPCEmplyessRateXml>();
		SetCallback (new FuncNode (OnCallback));
	}
	
	~PFXmlNpcEmployeeRate()
	{
		m_hashList.Clear();
	}
	
	/// <summary>
	/// A linear scan that returns the first record of the given type whose level range includes nLv
	/// at both ends; e.g. with min 1 and max 10, level 10 matches and 11 does not. On no match,
	/// stData is a default struct and the result is false.
	/// </summary>
	public bool GetData(int nType, int nLv, out S_NPCEmplyessRateXml stData)
	{
		foreach(KeyValuePair<int, S_NPCEmplyessRateXml> pair in m_hashList)
		{
			if(pair.Value.eType != (E_NPC)nType)
			{
				continue;
			}
			
			if(pair.Value.nUserMinLv > nLv)
			{
				continue;
			}
			
			if(pair.Value.nUserMaxLv < nLv)
			{
				continue;
			}
			
			stData = pair.Value;
			return true;
		}
		
		stData = new S_NPCEmplyessRateXml();
		return false;
	}
	
	public void OnCallback(SIXXmlStreamParser xml)
	{
		S_NPCEmplyessRateXml data;
		data.nID		= GetItem_Int("nID");
		data.nUserMinLv	= GetItem_Int("nUserMinLv");
		data.nUserMaxLv	= GetItem_Int("nUserMaxLv");		
		data.eType		= (E_NPC)GetItem_Int("eType");
		
		// There are always five rates, read from fields nRate0 to nRate4.
		data.nRate = new int[5];
		
		for(int i=0; i<data.nRate.Length; ++i)
		{
			data.nRate[i] = GetItem_Int("nRate" + i.ToString());
		}
		
		// Dictionary.Add throws on a repeated nID.
		m_hashList.Add(data.nID, data);
	}
}
