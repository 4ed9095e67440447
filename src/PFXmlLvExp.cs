using UnityEngine;

/// \class PFXmlLvExp
/// \brief Level-exp-reward xml file loader.
/// \date 2014-02-24
public class PFXmlLvExp : SIXXmlStreamParser{
	private	System.Collections.Generic.Dictionary<int,S_Lv>		m_hashList;
	private int m_nMaxLevel;

	/// \brief Constructor
	public PFXmlLvExp(){
		m_hashList				= new System.Collections.Generic.Dictionary<int,S_Lv>();
		SetCallback( new SIXXmlStreamParser.FuncNode( OnCallback ) );
	}

	/// \brief Destructor
	~PFXmlLvExp(){
		m_hashList.Clear();
	}

	/// \brief To get data from the list.
	public bool GetData(int nLV, out S_Lv stData){
		return m_hashList.TryGetValue( nLV, out stData );
	}

	//-----------------------------------------------------------------------------------------------------
	/// \brief Get the exp of the level.
	/// \date 2014-09-19 14:02
	public int GetExp( int nLevel, bool IsCookLv )
	{
		// The level is clamped to the range from 0 for cook levels, or 1 otherwise, up to the
		// highest level loaded. An unlisted level gives 0.
		nLevel			= Mathf.Max(nLevel, ( (true == IsCookLv) ? 0 : 1 ));
		nLevel			= Mathf.Min(nLevel, m_nMaxLevel);
		S_Lv	stLv;
		if( m_hashList.TryGetValue( nLevel, out stLv ) )
		{
			return stLv.nExp;
		}

		return 0;
	}

	public int GetExpTotal(int nLevel, bool IsCookLv)
	{
		S_Lv	stLv;
		int nTotalExp = 0;
		nLevel			= Mathf.Max(nLevel, ( (true == IsCookLv) ? 0 : 1 ));
		nLevel			= Mathf.Min(nLevel, m_nMaxLevel);
		// Adds the exp of every level from the start up to nLevel inclusive; levels missing from
		// the table add nothing.
		for( int i = ( (true == IsCookLv) ? 0 : 1 ); i <= nLevel; ++i )
		{
			if( m_hashList.TryGetValue( i, out stLv ) )
			{
				nTotalExp = nTotalExp + stLv.nExp;
			}
		}

		return nTotalExp;
	}



	public int GetCookLevel( int nExp ){
		return _GetLevel(nExp, 0);
	}

	public int GetLevel( int nExp ){
		return _GetLevel(nExp, 1);
	}

	/// \brief Access to read data in the xml file.
	/// \param xml Data by parsing the xml file.
	public void OnCallback(SIXXmlStreamParser xml){
		S_Lv	TempData;
		TempData.nLv	= GetItem_Int("nLv");
		TempData.nExp	= GetItem_Int("nExp");
		TempData.nRewardID	= GetItem_Int("nRewardID");

		// m_nMaxLevel starts at 0 and tracks the highest nLv seen, so GetExp clamps to the loaded
		// table.
		m_nMaxLevel		= Mathf.Max( m_nMaxLevel, TempData.nLv );
		m_hashList.Add(TempData.nLv, TempData);
	}

	/// <summary>
	/// Each entry's nExp is the cost of that level step; it is subtracted as levels are passed. For
	/// example, costs of 10 and 20 with nExp 25 give the start level plus 1.
	/// </summary>
	private int _GetLevel( int nExp, int nStartLevel){
		S_Lv	TempData;
		int	nLv = nStartLevel;
		while(GetData( nLv, out TempData ) ){
			if( TempData.nExp <= nExp ){
				nLv++;
				// The result is capped at the config max level, and the leftover exp is zeroed
				// there.
				if( nLv > PFXmlMgr.Inst.m_xmlConfig.m_nMaxLv ){
					nLv = PFXmlMgr.Inst.m_xmlConfig.m_nMaxLv;
					nExp = 0;
					break;
				}else{
					nExp -= TempData.nExp;
				}
			}else{
				break;
			}
		}
		return nLv;

	}
}
