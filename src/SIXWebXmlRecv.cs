/*
 * Parses a server XML reply through SIXXmlStreamParser. The callback registered in the constructor
 * stores the result code, login fields and item count, and gathers the numbered value nodes.
 */
using UnityEngine;
using System.Collections.Generic;

public class SIXWebXmlRecv : SIXXmlStreamParser
{
	int 		m_nResult;
	string		m_strLoginID;
	int			m_nPermission;
	int			m_nValidFlag;

	int			m_nItemAmount;
	List<string>	m_listValues = new List<string>();

	System.Text.StringBuilder	m_sb = new System.Text.StringBuilder();

	public E_NETWORK_RESULT result
	{
		get
		{
			return (E_NETWORK_RESULT)m_nResult;
		}
	}

	public string loginID
	{
		get
		{
			return m_strLoginID;
		}
	}

	public int permission
	{
		get
		{
			return m_nPermission;
		}
	}

	public int validFlag
	{
		get
		{
			return m_nValidFlag;
		}
	}

	public int amount
	{
		get
		{
			return m_nItemAmount;
		}
	}

	public List<string> values
	{
		get
		{
			return m_listValues;
		}
	}

	public SIXWebXmlRecv()
	{
		SetCallback( new FuncNode(OnCallback) );
	}

	~SIXWebXmlRecv()
	{
		Destroy();

		m_listValues	= null;
	}

	public void Destroy()
	{
		m_strLoginID		= null;
		m_listValues.Clear();
	}

	public void OnCallback(SIXXmlStreamParser xml)
	{
		int i = 0;
		m_nResult		= GetItem_Int("result");
		m_strLoginID	= GetItem_Str("LoginID");
		m_nPermission	= GetItem_Int("Permission");
		m_nValidFlag	= GetItem_Int("ValidFlag");

		m_nItemAmount	= GetItem_Int("nAmount");

		m_listValues.Clear();
		// Reads v1, v2 and so on until a name is missing, so a gap ends the list. With v1, v2 and
		// v4 present, values holds two strings. The StringBuilder is reused to build each name.
		for (;;)
		{
			m_sb.Length = 0;
			m_sb.Append("v");
			m_sb.Append(++i);
			string strFormat = m_sb.ToString();
			if (false == IsValidNode(strFormat))
			{
				break;
			}

			m_listValues.Add( GetItem_Str(strFormat) );
		}
	}
};
