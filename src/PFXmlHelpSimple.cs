using UnityEngine;


/// \class PFXmlHelpSimple
/// \brief HelpSimple xml file loader.
/// \date 2014-02-24
public class PFXmlHelpSimple : SIXXmlStreamParser{
	System.Collections.Generic.Dictionary<int,S_HelpSimpleXml>		m_hashList;

	/// \brief Constructor
	public PFXmlHelpSimple(){
		m_hashList = new System.Collections.Generic.Dictionary<int,S_HelpSimpleXml>();
		SetCallback( new SIXXmlStreamParser.FuncNode(OnCallback) );
	}

	/// \brief Destructor
	~PFXmlHelpSimple(){
		m_hashList.Clear();
	}

	/// \brief To get data from the list.
	public bool GetData( int nID, out S_HelpSimpleXml stData ){
		return m_hashList.TryGetValue( nID, out stData );
	}

	/// \brief Access to read data in the xml file.
	/// \param xml Data by parsing the xml file.
	public void OnCallback(SIXXmlStreamParser xml){
		S_HelpSimpleXml	TempData;

		TempData				= new S_HelpSimpleXml();
		TempData.eType			= (E_Help_Simple)GetItem_Int("eType");
		TempData.nSizePt		= GetItem_Int("nSizePt");
		TempData.nShowLimitCount = GetItem_Int("nShowLimitCount");
		TempData.nTextCount	= GetItem_Int("nTextCount");
		// Only the value 1 turns the effect on; any other value turns it off.
		TempData.IsEffect		= ( GetItem_Int("bEffect") == 1 ? true : false);
		// The Z key fills the vector's y component.
		TempData.ptEffectPos	= new Vector2(GetItem_Float("fEffPosX"), GetItem_Float("fEffPosZ"));

		// Text keys join the language suffix and a 1-based index, for example szText plus the
		// language plus 1.
		TempData.szText		= new string[ TempData.nTextCount ];
		for( int i = 0; i < TempData.nTextCount; i++ ){
			TempData.szText[ i ] = GetItem_Str("szText" + PFXmlMgr.GetLanguage() + ( i + 1 ));
		}

		// Add Data
		m_hashList.Add( ( (int)TempData.eType ), TempData );
	}
}
