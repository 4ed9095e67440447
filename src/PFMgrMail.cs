/*
 * Keeps the player's mail gifts in a dictionary keyed by mail index, with item ID and amount held
 * in SIXValueCrypt. Add ignores an index already present, and RewardItem zeroes an entry's item
 * and amount without removing it. listItemSort rebuilds a sorted list from the dictionary on each
 * read. Update shows an arrival toast when the count rises past the last seen count, and requests
 * a server refresh once ten minutes have passed since the time MailInfoRefresh last recorded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PFMgrMail
{
	public	enum E_TYPE
	{
		Normal	= 0,		// 우편 
		CreateAccountEvent,	// SNS 계정연동 이벤트 
		InApp,				// 인앱상품 구매 보상 
		InAppEvent,			// 인앱상품 구매 보상 이벤트
		Total,				// 전체 
	};
	
	public class S_Data
	{
		public	E_TYPE			eType;
		public	string			strIndex;
		public	string			strSendIndex;
		private	SIXValueCrypt	vcItemID;
		private	SIXValueCrypt	vcAmount;
		public	System.DateTime	dataTimeDestroy;
		
		public S_Data()
		{
		}
		
		/// <summary>
		/// The crypt holder is created on first use, so reading before any set gives 0.
		/// </summary>
		public int nItemID
		{
			get
			{
				if (null == vcItemID) vcItemID = new SIXValueCrypt(0);
				return vcItemID.value;
			}
			set
			{
				if (null == vcItemID) vcItemID = new SIXValueCrypt(value);
				else vcItemID.value = value;
			}
		}
		public int nAmount
		{
			get
			{
				if (null == vcAmount) vcAmount = new SIXValueCrypt(0);
				return vcAmount.value;
			}
			set
			{
				if (null == vcAmount) vcAmount = new SIXValueCrypt(value);
				else vcAmount.value = value;
			}
		}
	};
	
	System.DateTime				m_dateTimeRefresh;
	Dictionary<string, S_Data>	m_hashItem			= new Dictionary<string, S_Data>();
	List<S_Data>				m_listItemSort		= new List<S_Data>();
	List<string>				m_listDelete		= new List<string>();
	
	// gift
	int							m_nCount;
	
	private class CompDateTime : IComparer<S_Data>
	{
		public CompDateTime()
		{
		}
		
		public int Compare(S_Data lhs, S_Data rhs)
		{
			// A later dataTimeDestroy compares as smaller, so Sort puts the latest destroy time
			// first; e.g. lhs 5 days out and rhs 3 days out returns -1.
			double nCompare = lhs.dataTimeDestroy.Subtract(rhs.dataTimeDestroy).TotalSeconds;
			if (0 < nCompare) return -1;
			else if (0 > nCompare) return 1;
			return 0;
		}
	};
	
	public PFMgrMail()
	{
	}
	
	public Dictionary<string, S_Data> hashItem
	{
		get { return m_hashItem; }
	}
	
	public List<S_Data> listItemSort
	{
		get
		{
			// The same list instance is cleared and refilled on each read, so a reference kept
			// from an earlier read changes too.
			m_listItemSort.Clear();
			foreach (var Item in m_hashItem)
			{
				m_listItemSort.Add(Item.Value);
			}
			
			// 유효기간이 얼마 남지 않는 순서로 정렬 
			m_listItemSort.Sort(new CompDateTime());
			return m_listItemSort;
		}
	}
	
	public void Update()
	{
		// gift 갯수가 차이가 있으면 도착 팝업 띄워줌 
		if (m_nCount < m_hashItem.Count)
		{
			PFUIDataMgr.dlgToastMessage.ShowWindow(string.Empty, 
				PFXmlMgr.Inst.m_xmlText.GetText("TEXT_MAIL_ARRIVE"),			// 선물이 도착했습니다.
				5.0f );
			m_nCount = m_hashItem.Count;
		}
		
		// 10분마다 새로 고침 
		System.TimeSpan time = PFTimeManager.Inst.dateTimeNow.Subtract(m_dateTimeRefresh);
		if (10.0 <= time.TotalMinutes)
		{
			MailInfoRefresh();
		}
	}
	
	public void MailInfoRefresh()
	{
		PFWebSendMail.MailInfoRefresh();
		m_dateTimeRefresh = PFTimeManager.Inst.dateTimeNow;
	}
	
	public void Destroy()
	{
		m_nCount = 0;
		m_hashItem.Clear();
		m_listItemSort.Clear();
		m_listDelete.Clear();
		
		// PFTimeManager.Inst is read only when IsValid reports it available.
		if (true == PFTimeManager.IsValid())
		{
			m_dateTimeRefresh = PFTimeManager.Inst.dateTimeNow;
		}
	}
	
	public void Add(string strIndex, string strSendIndex, int nItemID, int nAmount, System.DateTime dataTimeDestroy, E_TYPE eType)
	{
		S_Data Data;
		
		// hash
		if (false == m_hashItem.TryGetValue(strIndex, out Data))
		{
			Data = new S_Data();
		
			Data.strIndex = strIndex;
			Data.strSendIndex = strSendIndex;
			Data.nItemID = nItemID;
			Data.nAmount = nAmount;
			Data.dataTimeDestroy = dataTimeDestroy;
			Data.eType = eType;
			
			m_hashItem.Add(strIndex, Data);
		}
	}
	
	public void Remove(string strIndex)
	{
		m_hashItem.Remove(strIndex);
	}
	
	public void RewardItem(string strIndex)
	{
		S_Data Data;
		if (m_hashItem.TryGetValue(strIndex, out Data))
		{
			Data.nItemID = 0;
			Data.nAmount = 0;
		}
	}
}
