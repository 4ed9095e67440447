/// \class PFXmlHelp
/// \brief Help xml file loader.
/// \date 2014-02-24
public class PFXmlHelp : SIXXmlStreamParser{
	System.Collections.Generic.Dictionary<int,S_HelpXml>		m_hashList;

	/// \brief Constructor
	public PFXmlHelp(){
		m_hashList = new System.Collections.Generic.Dictionary<int,S_HelpXml>();
		SetCallback( new SIXXmlStreamParser.FuncNode(OnCallback) );
	}
	public System.Collections.Generic.Dictionary<int,S_HelpXml> hash{ get{ return m_hashList; } }
	/// \brief Destructor
	~PFXmlHelp(){
		m_hashList.Clear();
	}

	/// \brief To get data from the list.
	public bool GetData( int nID, out S_HelpXml stData ){
		return m_hashList.TryGetValue( nID, out stData );
	}

	/// \brief Access to read data in the xml file.
	/// \param xml Data by parsing the xml file.
	public void OnCallback(SIXXmlStreamParser xml){
		S_HelpXml	TempData;

		TempData				= new S_HelpXml();
		TempData.eType			= (E_Help_Option)GetItem_Int("eType");
		TempData.szName		= GetItem_Str("szName" + PFXmlMgr.GetLanguage());
		TempData.nPageCount	= GetItem_Int("nPageCount");

		// Add Data
		m_hashList.Add( ( (int)TempData.eType ), TempData );
	}
}
