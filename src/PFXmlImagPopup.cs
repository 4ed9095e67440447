/// \class PFXmlImagPopup
/// \brief ImagPopup xml file loader.
/// \date 2014-02-24
public class PFXmlImagPopup : SIXXmlStreamParser{
	System.Collections.Generic.Dictionary<int,S_ImgPopupXml>		m_hashList;

	/// \brief Constructor
	public PFXmlImagPopup(){
		m_hashList = new System.Collections.Generic.Dictionary<int,S_ImgPopupXml>();
		SetCallback( new SIXXmlStreamParser.FuncNode(OnCallback) );
	}

	/// \brief Destructor
	~PFXmlImagPopup(){
		m_hashList.Clear();
	}

	/// \brief To get data from the list.
	public bool GetData( int nID, out S_ImgPopupXml stData ){
		return m_hashList.TryGetValue( nID, out stData );
	}

	/// \brief Access to read data in the xml file.
	/// \param xml Data by parsing the xml file.
	public void OnCallback(SIXXmlStreamParser xml){
		S_ImgPopupXml	TempData;
		TempData.eType		= (E_POPUP)GetItem_Int("eType");
		TempData.eNpc		= (E_TALK_TARGET)GetItem_Int("eNPC");
		TempData.szText	= GetItem_Str("szText");

		// Keyed by the popup type; a repeated eType throws.
		m_hashList.Add( ( (int)TempData.eType ), TempData );
	}
}
