/*
 * Collects the Image value of each node the stream parser reports into listData, in order and
 * keeping duplicates; Destroy, which the finalizer also runs, empties the list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

public class PFXmlEvent : SIXXmlStreamParser
{
	private List<string> m_listData;
	
	public List<string> listData {
		get { return m_listData; }
	}
	
	public PFXmlEvent ()
	{
		m_listData = new List<string>();
		SetCallback(new SIXXmlStreamParser.FuncNode(OnCallback));
	}
    
	~PFXmlEvent()
	{
		Destroy ();
	}
	
	public void Destroy()
	{		
		m_listData.Clear();
	}
	
	public void OnCallback(SIXXmlStreamParser xml)
	{		
		m_listData.Add( GetItem_Str("Image") );
	}
}
