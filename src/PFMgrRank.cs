/*
 * Holds a ranking list kept in ascending rank order, plus the player's own rank, score and total.
 * It throttles refreshes so that IsUpdate reports true at most once every ten minutes. Destroy
 * resets the list, flags, own rank, score and timestamp, but leaves total unchanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PFMgrRank
{
	public class CompareRank : IComparer<S_Data>
	{
		/// <summary>
		/// Orders entries by ascending nRank; equal ranks compare as 0.
		/// </summary>
		public int Compare(S_Data lhs, S_Data rhs)
		{
			if (lhs.nRank > rhs.nRank) return 1;
			if (lhs.nRank < rhs.nRank) return -1;

			return 0;
		}
	};

	public class S_Data
	{
		public string		strIndex		= null;
		public ulong		nScore			= 0;
		public int			nRank			= 0;
	}

	private	int					m_nMyRank							= 0;
	private ulong				m_nMyScore							= 0;
	private int					m_nTotal							= 0;
	private	List<S_Data>		m_listData							= new List<S_Data>();
	private DateTime			m_dateTime							= new DateTime(1900, 1, 1);
	private bool				m_IsReset							= true;
	private bool				m_IsReward							= false;

	public int myRank { get { return m_nMyRank; } set { m_nMyRank = value; } }
	public ulong myScore { get { return m_nMyScore; } set { m_nMyScore = value; } }
	public int total	{ get { return m_nTotal; } set { m_nTotal = value; } }
	public List<S_Data> listData { get { return m_listData; } }
	public bool isReset { get { return m_IsReset;		} set { m_IsReset = value;	} }
	public bool isReward { get { return m_IsReward; } set { m_IsReward = value;	} }

	public void Destroy()
	{
		m_IsReset				= true;
		m_IsReward				= false;
		m_nMyRank				= 0;
		m_nMyScore				= 0;
		m_listData.Clear();
		m_dateTime				= new DateTime(1900, 1, 1);
	}

	public void Add(string strIndex, ulong nScore, int nRank)
	{
		S_Data stData		= new S_Data();
		stData.strIndex		= strIndex;
		stData.nScore		= nScore;
		stData.nRank		= nRank;
		
		m_listData.Add(stData);
		// Re-sorts the whole list after every insert; duplicate entries are kept.
		m_listData.Sort(new CompareRank());
	}

	public bool IsUpdate()
	{
		// m_dateTime starts at a fixed early date, and returns to it after Destroy, so the first
		// call returns true. Each true result restamps it with the current time.
		if (10.0f <= PFTimeManager.Inst.dateTimeNow.Subtract(m_dateTime).TotalMinutes)
		{
			m_dateTime = PFTimeManager.Inst.dateTimeNow;
			
			return true;
		}
		return false;
	}
}
