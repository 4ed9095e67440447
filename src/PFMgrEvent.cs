/*
 * Stores timed game events, each with a begin time, an end time and a value. Events of a general
 * type (sell price, experience, cook time, material) go in lists keyed by type. Item events go in
 * a separate map keyed by item id, so each id has one window. Queries take the current time and
 * return the first entry whose window contains it, using EVDAZOMath.IsDateTimeIn. The class also
 * holds two counters stored through SIXValueCrypt wrappers that are created on first use, plus
 * purchase counts per in-app item id.
 */
using System;
using System.Collections.Generic;

public class PFMgrEvent
{
	// Rate...

	public const float RATE = 100f;

	// Class...
	
	public class S_Data
	{
		public E_TYPE eType;
		public DateTime dateTimeBegin;
		public DateTime dateTimeEnd;
		public int nValue;
	}

	public enum E_TYPE
	{
		SellPrice = 0,
		GetExp = 1,
		CookTime = 2,
		Material = 3,
		Item = 4,
		Total = 5,
	}

	// Member...

	Dictionary<E_TYPE, List<S_Data>> m_hashData;
	Dictionary<int, S_Data> m_hashItem; // Type.Item 은 List 로 처리가 안되므로 전용 Hash 사용

	/// <summary>
	/// Both stay null until the matching property is first read or written.
	/// </summary>
	SIXValueCrypt m_vcMoneyCount;
	SIXValueCrypt m_vcCashCount;

	PFXmlEvent m_xmlEvent = new PFXmlEvent();
	
	// SKU 별 구매 개수를 체크
	Dictionary<int,int> m_hashInApp;

	// Construct...

	public PFMgrEvent()
	{
		m_hashData = new Dictionary<E_TYPE, List<S_Data>>();
		m_hashItem = new Dictionary<int, S_Data>();

		m_hashInApp = new Dictionary<int, int>();

		m_vcMoneyCount = null;
		m_vcCashCount = null;
	}

	// etc member functions...

	public Dictionary<E_TYPE, List<S_Data>> hashData
	{
		get
		{
			return m_hashData;
		}
	}

	public Dictionary<int, S_Data> hashItem
	{
		get
		{
			return m_hashItem;
		}
	}

	/// <summary>
	/// Reading creates a wrapper holding 0, and writing creates one holding the new value, so
	/// neither accessor needs the wrapper to exist beforehand.
	/// </summary>
	public int nMoneyCount
	{
		get
		{
			if(null == m_vcMoneyCount)
			{
				m_vcMoneyCount = new SIXValueCrypt(0);
			}
			return m_vcMoneyCount.value;
		}
		set
		{
			if(null == m_vcMoneyCount)
			{
				m_vcMoneyCount = new SIXValueCrypt(value);
			}
			else
			{
				m_vcMoneyCount.value = value;
			}
		}
	}

	public int nCashCount
	{
		get
		{
			if(null == m_vcCashCount)
			{
				m_vcCashCount = new SIXValueCrypt(0);
			}
			return m_vcCashCount.value;
		}
		set
		{
			if(null == m_vcCashCount)
			{
				m_vcCashCount = new SIXValueCrypt(value);
			}
			else
			{
				m_vcCashCount.value = value;
			}
		}
	}

	public PFXmlEvent xmlEvent
	{
		get
		{
			return m_xmlEvent;
		}
	}

	/// <summary>
	/// Empties every list and the item map but keeps the type keys in m_hashData; in-app counts are
	/// left alone.
	/// </summary>
	public void Destroy()
	{
		foreach(KeyValuePair<E_TYPE, List<S_Data>> pair in m_hashData)
		{
			pair.Value.Clear();
		}
		m_hashItem.Clear();
	}

	public void ResetInAppCount()
	{
		// In App
		m_hashInApp.Clear();
	}

	public void SetInAppCount(int nID, int nCount)
	{
		// In App
		m_hashInApp[nID] = nCount;
	}

	/// <summary>
	/// Returns 0 for an id that has never been set.
	/// </summary>
	public int GetInAppCount(int nItemID)
	{
		int count = 0;
		if(m_hashInApp.TryGetValue(nItemID, out count))
		{
			return count;
		}
		return count;
	}

	/// <summary>
	/// Appends to the list for eType and creates the list if needed; several windows per type can
	/// coexist, and duplicates are not merged.
	/// </summary>
	public void Add(E_TYPE eType, DateTime dateTimeBegin, DateTime dateTimeEnd, int nValue)
	{
		List<S_Data> listTemp = null;
		if(!m_hashData.TryGetValue(eType, out listTemp))
		{
			listTemp = new List<S_Data>();
			m_hashData.Add(eType, listTemp);
		}

		S_Data stDataNew = new S_Data();
		stDataNew.eType = eType;
		stDataNew.dateTimeBegin = dateTimeBegin;
		stDataNew.dateTimeEnd = dateTimeEnd;
		stDataNew.nValue = nValue;
		listTemp.Add(stDataNew);
	}

	/// <summary>
	/// Keyed by item id, so a second Add for the same id replaces the earlier window.
	/// </summary>
	public void Add(int nID, DateTime dateTimeBegin, DateTime dateTimeEnd, int nValue)
	{
		S_Data stDataNew = new S_Data();
		stDataNew.eType = E_TYPE.Item;
		stDataNew.dateTimeBegin = dateTimeBegin;
		stDataNew.dateTimeEnd = dateTimeEnd;
		stDataNew.nValue = nValue;
		m_hashItem[nID] = stDataNew;
	}

	/// <summary>
	/// nID is used only for Item events; other types are removed by reference from their type's
	/// list.
	/// </summary>
	public void Delete(S_Data stData, int nID)
	{
		if(stData.eType == E_TYPE.Item)
		{
			m_hashItem.Remove(nID);
		}
		else
		{
			List<S_Data> listTemp = null;
			if(m_hashData.TryGetValue(stData.eType, out listTemp))
			{
				listTemp.Remove(stData);
			}
		}
	}

	/// <summary>
	/// Entries are checked in insertion order, so when windows overlap the earliest-added one wins;
	/// returns null when none match.
	/// </summary>
	public S_Data GetData(E_TYPE eType, DateTime dateTimeNow)
	{
		List<S_Data> listTemp = null;
		if(m_hashData.TryGetValue(eType, out listTemp))
		{
			foreach(S_Data stData in listTemp)
			{
				if(EVDAZOMath.IsDateTimeIn(dateTimeNow, stData.dateTimeBegin, stData.dateTimeEnd))
				{
					return stData;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// For Item, returns true if any item's window contains now; other types delegate to IsDateIn
	/// and discard the value.
	/// </summary>
	public bool IsValid(E_TYPE eType, DateTime dateTimeNow)
	{
		int n; // dummy
		if(eType == E_TYPE.Item)
		{
			foreach(KeyValuePair<int, S_Data> pair in m_hashItem)
			{
				if(EVDAZOMath.IsDateTimeIn(dateTimeNow, pair.Value.dateTimeBegin, pair.Value.dateTimeEnd))
				{
					return true;
				}
			}
			return false;
		}
		else
		{
			return IsDateIn(eType, out n, dateTimeNow);
		}
	}

	/// <summary>
	/// Gives the value of the first matching entry, and nValue stays 0 when the result is false.
	/// </summary>
	public bool IsDateIn(E_TYPE eType, out int nValue, DateTime dateTimeNow)
	{
		nValue = 0;

		List<S_Data> listTemp = null;
		if(m_hashData.TryGetValue(eType, out listTemp))
		{
			foreach(S_Data stData in listTemp)
			{
				if(EVDAZOMath.IsDateTimeIn(dateTimeNow, stData.dateTimeBegin, stData.dateTimeEnd))
				{
					nValue = stData.nValue;
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Checks only the item-map entry for nID; nValue is 0 when that id is missing or outside its
	/// window.
	/// </summary>
	public bool IsDateIn(E_TYPE eType, int nID, out int nValue, DateTime dateTimeNow)
	{
		nValue = 0;

		S_Data stData;
		if(m_hashItem.TryGetValue(nID, out stData))
		{
			if(EVDAZOMath.IsDateTimeIn(dateTimeNow, stData.dateTimeBegin, stData.dateTimeEnd))
			{
				nValue = stData.nValue;
				return true;
			}
		}
		return false;
	}
}
