/// \class PFXmlDailyFood
/// \brief DailyFood xml file loader.
/// \date 2014-02-24
public class PFXmlDailyFood : SIXXmlStreamParser{
	System.Collections.Generic.Dictionary<int,S_DailyFoodXML>	m_hashList;

	/// \brief Constructor
	public PFXmlDailyFood(){
		m_hashList = new System.Collections.Generic.Dictionary<int,S_DailyFoodXML>();
		SetCallback( new SIXXmlStreamParser.FuncNode(OnCallback) );
	}

	/// \brief Destructor
	~PFXmlDailyFood(){
		m_hashList.Clear();
	}

	/// \brief To get data from the list.
	public bool GetData( int nID, out S_DailyFoodXML stData ){
		// Returns false and a default struct when the food id has no daily entry.
		return m_hashList.TryGetValue( nID, out stData );
	}

	/// \brief Access to read data in the xml file.
	/// \param xml Data by parsing the xml file.
	public void OnCallback(SIXXmlStreamParser xml){
		S_DailyFoodXML	TempData;
		TempData.nFoodID	= GetItem_Int("nFoodID");
		TempData.nTime	= GetItem_Int("nTime");
		TempData.nAmount	= GetItem_Int("nAmount");
		TempData.nRewardID	= GetItem_Int("nRewardID");

		// Dictionary.Add throws on a repeated nFoodID, so each food may appear once in the daily
		// table.
		m_hashList.Add( TempData.nFoodID, TempData );
	}
}
