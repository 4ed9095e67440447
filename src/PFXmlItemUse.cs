/// \class PFXmlItemUse
/// \brief ItemUse xml file loader.
/// \date 2014-02-24
public class PFXmlItemUse : SIXXmlStreamParser{
	System.Collections.Generic.Dictionary<int,S_ItemUseXml>	m_hashList;

	/// \brief Constructor
	public PFXmlItemUse(){
		m_hashList = new System.Collections.Generic.Dictionary<int,S_ItemUseXml>();
		SetCallback( new SIXXmlStreamParser.FuncNode(OnCallback) );
	}

	/// \brief Destructor
	~PFXmlItemUse(){
		m_hashList.Clear();
	}

	/// \brief To get data from the list.
	public bool GetData( int nID, out S_ItemUseXml stData ){
		return m_hashList.TryGetValue( nID, out stData );
	}

	/// \brief Access to read data in the xml file.
	/// \param xml Data by parsing the xml file.
	public void OnCallback(SIXXmlStreamParser xml){
		S_ItemUseXml	TempData;

		TempData.dwItemID	= GetItem_Int("dwItemID");
		TempData.nData1		= GetItem_Int("nData1");
		TempData.nData2		= GetItem_Int("nData2");
		TempData.nData3		= GetItem_Int("nData3");
		TempData.nData4		= GetItem_Int("nData4");
		TempData.nData5		= GetItem_Int("nData5");

		// Throws on a repeated dwItemID.
		m_hashList.Add( TempData.dwItemID, TempData );
	}
}
