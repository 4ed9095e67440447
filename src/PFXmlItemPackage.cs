/// \class PFXmlItemPackage
/// \brief ItemPackage xml file loader.
/// \date 2014-02-24
public class PFXmlItemPackage : SIXXmlStreamParser{
	System.Collections.Generic.Dictionary<int,S_ItemPackage>	m_hashList;

	/// \brief Constructor
	public PFXmlItemPackage(){
		m_hashList = new System.Collections.Generic.Dictionary<int,S_ItemPackage>();
		SetCallback( new SIXXmlStreamParser.FuncNode(OnCallback) );
	}

	/// \brief Destructor
	~PFXmlItemPackage(){
		m_hashList.Clear();
	}

	/// \brief To get data from the list.
	public bool GetData( int nID, out S_ItemPackage stData ){
		return m_hashList.TryGetValue( nID, out stData );
	}

	/// \brief Access to read data in the xml file.
	/// \param xml Data by parsing the xml file.
	public void OnCallback(SIXXmlStreamParser xml){
		S_ItemPackage	TempData = new S_ItemPackage();

		TempData.nPackageID	= GetItem_Int("nPackageID");
		TempData.nVarCount		= GetItem_Int("nVarCount");
		TempData.nVarID			= new int[TempData.nVarCount];
		// Both arrays have nVarCount entries, filled from keys numbered from 1.
		TempData.nVarAmount		= new int[TempData.nVarCount];

		for(int i=0;i<TempData.nVarCount;i++){
			TempData.nVarID[i]		= GetItem_Int("nVarID" + ( i + 1 ));
			TempData.nVarAmount[i]	= GetItem_Int("nVarAmount" + ( i + 1 ));
		}

		// Throws on a repeated nPackageID.
		m_hashList.Add( TempData.nPackageID, TempData );
	}
}
