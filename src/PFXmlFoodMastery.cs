/// \class PFXmlFoodMastery
/// \brief FoodMastery xml file loader.
/// \date 2014-02-24
public class PFXmlFoodMastery : SIXXmlStreamParser{
	System.Collections.Generic.Dictionary<int,S_MasteryXML>	m_hashList;

	/// \brief Constructor
	public PFXmlFoodMastery(){
		m_hashList = new System.Collections.Generic.Dictionary<int,S_MasteryXML>();
		SetCallback( new SIXXmlStreamParser.FuncNode(OnCallback) );
	}
	public System.Collections.Generic.Dictionary<int,S_MasteryXML> data{ get{ return m_hashList; } }
	/// \brief Destructor
	~PFXmlFoodMastery(){
		m_hashList.Clear();
	}

	/// \brief To get data from the list.
	public bool GetData( int nID, out S_MasteryXML stData ){
		return m_hashList.TryGetValue( nID, out stData );
	}

	/// \brief Access to read data in the xml file.
	/// \param xml Data by parsing the xml file.
	public void OnCallback(SIXXmlStreamParser xml){
		S_MasteryXML	TempData;

		TempData.nFoodID		= GetItem_Int("nFoodID");
		TempData.nLimitLv		= GetItem_Int("nLimitLv");
		// Always three exp steps, read from nExp1 to nExp3.
		TempData.nExp			= new int[ 3 ];

		for(int i=0;i<TempData.nExp.Length;++i){
			TempData.nExp[i]	= GetItem_Int("nExp" + (i + 1));
		}

		// Throws on a repeated nFoodID.
		m_hashList.Add( TempData.nFoodID, TempData );
	}
}
