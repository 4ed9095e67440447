/// \class PFXmlConfig
/// \brief Configuration xml file loader.
/// \date 2014-02-24
public class PFXmlConfig : SIXXmlStreamParser{
	public		string	m_strInAppPackageID;
	public		string	m_strInAppID;
	public		string[] m_strInAppItemID;
	public		int		m_nExtendFloorID;
	public		int 	m_nExtendWallID;
	public		int		m_nMaxLv;
	public		int		m_nMaxMastery;
	public		int		m_nMaxGrade;
	public		int		m_nMaxSizeupPoint;
	public		int		m_nMaxSP;
	public		int		m_nMaxAP;
	public		int		m_nInitHelpPoint;
	public		int		m_nInitGoodPoint;
	public		float	m_fDailyResetHour;
	public		float	m_fChargeActionTime;
	public		int		m_nItemIDReduceTime15;
	public		int		m_nItemIDReduceTime30;
	public		int		m_nItemIDReduceTime60;
	public		int		m_nItemIDReduceTime240;
	
	public		int		m_nTradeMaterialID;
	/// <summary>
	/// OnCallback assigns this field and the next two from the file, so these initial values only
	/// last until the callback runs.
	/// </summary>
	public		int		m_nTradeMaterialRate = -1;
	public		float	m_fTradeMaterialAmount = 0.3f;
	public		float	m_fTradeMaterialMoney = 0.01f;

	/// \brief Access to read data in the xml file.
	/// \param xml Data by parsing the xml file.
	public void OnCallback(SIXXmlStreamParser xml){
		m_strInAppPackageID = GetItem_Str("strInAppPackageID");
		m_strInAppID = GetItem_Str("strInAppID");
		// The array length comes from strInAppItemIDCount, so a count of 0 gives an empty array
		// and a negative count makes the allocation throw.
		m_strInAppItemID = new string[GetItem_Int("strInAppItemIDCount")];
		for(int i=0;i< m_strInAppItemID.Length;i++)
		{
			// Keys are numbered from 1, and m_strInAppID must be read first because it prefixes
			// every entry. For example, with a count of 2, strInAppItemID1 and strInAppItemID2 are
			// read, and each is stored as m_strInAppID, a dot, then the value.
			m_strInAppItemID[i] = m_strInAppID + "." + GetItem_Str("strInAppItemID" + (i + 1).ToString());
		}
		m_nExtendFloorID = GetItem_Int("nExtendFloorID");
		m_nExtendWallID = GetItem_Int("nExtendWallID");
		// The key is spelled nMaxLV, with a capital V, unlike the field name.
		m_nMaxLv = GetItem_Int("nMaxLV");
		m_nMaxMastery = GetItem_Int("nMaxMastery");
		m_nMaxGrade = GetItem_Int("nMaxGrade");
		m_nMaxSizeupPoint = GetItem_Int("nMaxSizeupPoint");
		m_nMaxSP = GetItem_Int("nMaxSP");
		m_nMaxAP = GetItem_Int("nMaxAP");
		m_nInitHelpPoint = GetItem_Int("nInitHelpPoint");
		m_nInitGoodPoint = GetItem_Int("nInitGoodPoint");
		m_fDailyResetHour = GetItem_Float("fDailyResetHour");
		m_fChargeActionTime = GetItem_Float("fChargeActionTime");
		// These keys put ReduceTime before ItemID, the reverse of the field names.
		m_nItemIDReduceTime15 = GetItem_Int("nReduceTimeItemID15");
		m_nItemIDReduceTime30 = GetItem_Int("nReduceTimeItemID30");
		m_nItemIDReduceTime60 = GetItem_Int("nReduceTimeItemID60");	
		m_nItemIDReduceTime240 = GetItem_Int("nReduceTimeItemID240");

		m_nTradeMaterialRate = GetItem_Int("nTradeMaterialRate");
		m_fTradeMaterialAmount = GetItem_Float("fTradeMaterialAmount");
		m_fTradeMaterialMoney = GetItem_Float("fTradeMaterialMoney");
		m_nTradeMaterialID = GetItem_Int("nTradeMaterialID");
	}

	/// \brief Constructor
	public PFXmlConfig(){
		// Registering OnCallback lets the base parser hand it each parsed node; until then every
		// field keeps its default.
		SetCallback( new SIXXmlStreamParser.FuncNode(OnCallback) );
	}

	/// \brief Destructor
	~PFXmlConfig(){
	}
}
