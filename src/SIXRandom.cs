using System.Collections.Generic;

/// <summary>
/// Draws without repeats from a table: value gives each slot index 0..count-1 once, in random
/// order, before any comes again, so an event with "value &lt; 1" on a table of 10 happens once in
/// every 10 draws. data gives the table entry of the next slot drawn.
/// </summary>
public class SIXRandom
{
	static System.Random	g_Random = new System.Random();

	List<int>				m_listData	= new List<int>();	// slot -> entry
	List<int>				m_listLeft	= new List<int>();	// slots not drawn yet in this round

	public SIXRandom()
	{
	}

	/// <summary>
	/// A table of nCount slots whose entries are their own indexes.
	/// </summary>
	public SIXRandom(int nCount)
	{
		for (int i = 0; i < nCount; ++i)
		{
			m_listData.Add(i);
		}
	}

	public void Reset()
	{
		m_listData.Clear();
		m_listLeft.Clear();
	}

	/// <summary>
	/// Puts nValue into slot nIndex, growing the table as needed; a new round starts.
	/// </summary>
	public void SetDataTable(int nIndex, int nValue)
	{
		while (m_listData.Count <= nIndex)
		{
			m_listData.Add(0);
		}
		m_listData[nIndex] = nValue;
		m_listLeft.Clear();
	}

	public int value
	{
		get
		{
			if (0 == m_listLeft.Count)
			{
				for (int i = 0; i < m_listData.Count; ++i)
				{
					m_listLeft.Add(i);
				}
			}

			int nSel	= g_Random.Next(m_listLeft.Count);
			int nIndex	= m_listLeft[nSel];
			m_listLeft[nSel] = m_listLeft[m_listLeft.Count - 1];
			m_listLeft.RemoveAt(m_listLeft.Count - 1);
			return nIndex;
		}
	}

	public int data
	{
		get { return m_listData[value]; }
	}
}
