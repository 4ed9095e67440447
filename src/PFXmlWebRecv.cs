/*
 * Parses a web server reply into a result code, login and status fields, and a list of numbered
 * values v1, v2 and so on. Each OnCallback overwrites the fields and refills values, which is the
 * live list handed to callers.
 */
using System.Collections.Generic;

public class PFXmlWebRecv : SIXXmlStreamParser
{
	private int m_nResult;
	private string m_strLoginID;
	private string m_strDateTime;
	private int m_nPermission;
	private int m_nValidFlag;
	private int m_nItemAmount;
	private List<string> m_listValues = new List<string>();

	private System.Text.StringBuilder	m_sb = new System.Text.StringBuilder();

	public PFXmlWebRecv()
	{
		SetCallback( OnCallback );
	}

	public E_NETWORK_RESULT result { get { return (E_NETWORK_RESULT)m_nResult; } }
	public string loginID { get { return m_strLoginID; } }
	public int permission { get { return m_nPermission; } }
	public int validFlag { get { return m_nValidFlag; } }
	public int	amount { get { return m_nItemAmount; } }
	public List<string> values { get { return m_listValues; } }

	public string strDateTime { get { return m_strDateTime; } }

	~PFXmlWebRecv()
	{
		Destroy();
		m_listValues = null;
	}

	public void Destroy()
	{
		m_strLoginID = null;
		m_listValues.Clear();
	}

	public void OnCallback( SIXXmlStreamParser xml )
	{
		int nCount = 0;
		m_nResult		= GetItem_Int( "result" );
		m_strLoginID	= GetItem_Str( "LoginID" );
		m_nPermission	= GetItem_Int( "Permission" );
		m_nValidFlag	= GetItem_Int( "ValidFlag" );
		m_nItemAmount   = GetItem_Int("nAmount");

		m_strDateTime	= GetItem_Str( "date" );

		m_listValues.Clear();

		string strValue;
		// Stops at the first missing node: with v1 and v2 present and v3 absent, values holds two
		// strings. The StringBuilder is reused to build each node name.
		while( true )
		{
			m_sb.Length = 0;
			m_sb.Append( "v" );
			m_sb.Append( ++nCount );

			strValue = m_sb.ToString();
			if( false == IsValidNode( strValue ) )
			break;
			
			m_listValues.Add( GetItem_Str( strValue ) );
		}
	}
}
