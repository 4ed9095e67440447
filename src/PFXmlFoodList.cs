/// \class PFXmlFoodList
/// \brief FoodList.
/// \date 2014-02-24
public class PFXmlFoodList : SIXXmlStreamParser{
	System.Collections.Generic.Dictionary<int,S_FOODLIST>			m_hashList;
	System.Collections.Generic.List<int>							m_listIDTemp = new System.Collections.Generic.List<int>();
	System.Collections.Generic.List<int>							m_listAmountTemp = new System.Collections.Generic.List<int>();
	System.Collections.Generic.Dictionary<E_FOOD_TYPE, S_Type>	m_hashFoodType;

	/// \class S_Type
	/// \brief Food ids of one food type, also grouped by cook mastery.
	/// \date 2015-08-19 14:36
	public class S_Type{
		public System.Collections.Generic.List<int> listID = new System.Collections.Generic.List<int>();
		public System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>>	hashMastery = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>>();
	}

	/// \brief Constructor
	public PFXmlFoodList(){
		m_hashList = new System.Collections.Generic.Dictionary<int,S_FOODLIST>();
		m_hashFoodType = new System.Collections.Generic.Dictionary<E_FOOD_TYPE, S_Type>();
		SetCallback( new SIXXmlStreamParser.FuncNode(OnCallback) );
	}

	/// \brief Destructor
	~PFXmlFoodList(){
		m_hashList.Clear();
		m_hashFoodType.Clear();
	}

	/// \brief To get data from the list.
	/// \param nID Data nID.
	/// \param stData Stores retrieved data from a variable.
	/// \return Returns true/false to determine whether to read the data.
	public bool GetData( int nID, out S_FOODLIST	stData ){
		return m_hashList.TryGetValue( nID, out stData );
	}

	/// \brief To get all food data.
	/// \return Food data dictionary
	public System.Collections.Generic.Dictionary<int, S_FOODLIST> GetAllData()
	{
		return m_hashList;
	}

	/// \brief Get the food ids of a food type.
	/// \date 2015-08-19 21:32
	public S_Type GetFoodType( E_FOOD_TYPE eType )
	{
		S_Type stData;
		if( m_hashFoodType.TryGetValue( eType, out stData ) )
			return stData;
		// Null when no food of this type was loaded; callers must check.
		return null;
	}

	/// \brief Access to read data in the xml file.
	/// \param xml Data by parsing the xml file.
	public void OnCallback(SIXXmlStreamParser xml){
		S_FOODLIST	TempData = new S_FOODLIST();
		TempData.dwFoodID		= GetItem_Int("dwFoodID");
		// The name key carries the current language suffix, so the language must be set before
		// loading.
		TempData.szName		= GetItem_Str("szName" + PFXmlMgr.GetLanguage());
		TempData.nAmount		= GetItem_Int("nAmount");
		TempData.nCookTime		= GetItem_Int("nCookTime");
		TempData.nDecayTime	= GetItem_Int("nDecayTime");
		TempData.nPrice		= GetItem_Int("nPrice");
		TempData.eType			= (E_FOOD_TYPE)GetItem_Int("eType");
		TempData.ePeople		= (E_People)GetItem_Int("ePeople");
		TempData.nCookMastery	= GetItem_Int("nCookMastery");

		TempData.vcExp			= new SIXValueCrypt(GetItem_Int("nExp"));
		TempData.nReqMaterialCnt	= GetItem_Int("nReqMaterialCnt");
		TempData.nReqSizePt		= GetItem_Int("nReqSizePt");

		// Materials whose amount is zero or less are dropped, so the stored arrays can be shorter
		// than the count in the xml.
		for(int i=0;i<TempData.nReqMaterialCnt;++i){
			int nTempAmount = GetItem_Int("nReqMaterialAmount" + ( i + 1 ));
			if( 0 < nTempAmount ){
				m_listIDTemp.Add(GetItem_Int("nReqMaterialID" + ( i + 1 )));
				m_listAmountTemp.Add(nTempAmount);
			}
		}

		// The count is reset to the kept entries so that it matches the array lengths, e.g. 3
		// listed with one amount of 0 gives 2.
		TempData.nReqMaterialCnt = m_listIDTemp.Count;

		TempData.nReqMaterialID	= m_listIDTemp.ToArray();
		TempData.nReqMaterialAmount= m_listAmountTemp.ToArray();
		// The temp lists are shared across records and must be cleared here, or the next food
		// would inherit these materials.
		m_listIDTemp.Clear();
		m_listAmountTemp.Clear();

		TempData.szImage			= GetItem_Str("szImage");
		TempData.szAtlas			= GetItem_Str("szAtlas");
		TempData.nAchievementID	= GetItem_Int("nAchievementID");
		
		// Throws on a repeated dwFoodID, and that happens before the type index is updated.
		m_hashList.Add( TempData.dwFoodID, TempData );

		S_Type stData;
		if( !m_hashFoodType.TryGetValue( TempData.eType, out stData ) )
		{
			stData = new S_Type();
			m_hashFoodType.Add( TempData.eType, stData );
		}
		stData.listID.Add( TempData.dwFoodID );

		System.Collections.Generic.List<int> listMastery;
		if( !stData.hashMastery.TryGetValue( TempData.nCookMastery, out listMastery ) )
		{
			listMastery = new System.Collections.Generic.List<int>();
			stData.hashMastery.Add( TempData.nCookMastery, listMastery );
		}
		listMastery.Add( TempData.dwFoodID );
	}
}
