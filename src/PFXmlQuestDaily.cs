/*
 * Loads daily quest definitions and picks random quests from them. OnCallback, registered with
 * SetCallback in the constructor, fills three indexes for each entry: quests by ID, quest IDs
 * grouped by required size point and then by previous-quest ID, and a sorted list of
 * previous-quest IDs per size point. GetRandomQuest picks a reached size point through
 * _GetRandomKey, then a previous-quest ID, then a quest ID, and looks that quest up with GetData.
 * Either random pick can exclude one value through _GetNumberException.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 퀘스트 XML.
/// </summary>
public class PFXmlQuestDaily : SIXXmlStreamParser
{
	/// <summary>
	/// 퀘스트 정보.
	/// </summary>
	/// key : ID
	Dictionary<int, S_QuestXml>	m_hashList;

	/// <summary>
	/// 퀘스트 정보.
	/// </summary>
	/// key : nSizePt 
	/// value : Dictionary<int, List<int>>
	/// key : PrevID
	Dictionary<int, Dictionary<int, List<int>>>	m_hashInfo;

	/// <summary>
	/// Key is nReqSizePt; the value holds the distinct nPrevID values under that size point, kept
	/// sorted so OnCallback can test membership with BinarySearch.
	/// </summary>
	Dictionary<int, List<int>>	m_hashType;

	#region 생성,
	public PFXmlQuestDaily()
	{
		m_hashList = new Dictionary<int, S_QuestXml>();
		m_hashInfo = new Dictionary<int, Dictionary<int, List<int>>>();
		m_hashType = new Dictionary<int, List<int>>();

		SetCallback( OnCallback );
	}

	~PFXmlQuestDaily()
	{
		m_hashList.Clear();
		m_hashInfo.Clear();
		m_hashType.Clear();
	}
	#endregion

	/// <summary>
	/// 퀘스트 정보를 얻어낸다.
	/// </summary>
	/// 
	/// <param name="nID">아이디</param>
	/// <param name="stData">퀘스트 리턴 정보</param>
	/// <returns>성공여부</returns>
	public bool GetData( int nID, out S_QuestXml stData )
	{
		return m_hashList.TryGetValue( nID, out stData );
	}

	/// <summary>
	/// 랜덤 퀘스트 추출.
	/// </summary>
	/// 
	/// <param name="stXml">퀘스트 리턴</param>
	/// <returns>성공여부</returns>
	public bool GetRandomQuest( out S_QuestXml stXml )
	{
		// Zeros mean no type filter and no exclusions: any reached size point, any previous-quest
		// ID and any quest under it.
		return GetRandomQuest( 0, 0, 0, out stXml );
	}

	/// <summary>
	/// 랜덤 퀘스트 추출.
	/// </summary>
	public bool GetRandomQuest( int nType, int nExceptionType, int nExceptionQuestID, out S_QuestXml stXml )
	{
		// A negative key means no size point qualifies.
		int nKey = _GetRandomKey( nType );
		int nSubKey = -1;

		if( 0 > nKey )
		{
			stXml = new S_QuestXml();
			return false;
		}


		{
			List<int> listSubKey = null;
			if( m_hashType.TryGetValue( nKey, out listSubKey ) )
			{
				// A positive nType is used directly as the previous-quest ID; _GetRandomKey has
				// already kept only size points whose groups contain it.
				if( 0 < nType )
					nSubKey = nType;
				else
				{
					// The helper returns -1 when nothing but the excluded ID is left, which fails
					// the check below.
					if( 0 < nExceptionType )
						nSubKey = _GetNumberException( listSubKey, nExceptionType );
					else
						nSubKey = listSubKey[ Random.Range( 0, listSubKey.Count ) ];
				}
			}
		}

		if( 0 <= nSubKey )
		{
			Dictionary<int, List<int>> DicSubKey = null;
			List<int> listQuestId = null;
			if( m_hashInfo.TryGetValue( nKey, out DicSubKey ) )
			{
				if( DicSubKey.TryGetValue( nSubKey ,out listQuestId ) )
				{
					if( null == listQuestId || 0 == listQuestId.Count )
					{
						stXml = new S_QuestXml();
						return false;
					}

					int nRandomVal = 0;
					// Example: IDs {101, 102} with exclusion 101 give 102; {101} alone gives -1,
					// and GetData is then asked for -1.
					if( 0 < nExceptionQuestID )
					{
						nRandomVal = _GetNumberException( listQuestId, nExceptionQuestID );
					}
					else
					{
						nRandomVal = listQuestId[ Random.Range( 0, listQuestId.Count ) ];
					}

					return GetData( nRandomVal, out stXml );
				}
			}
		}
		
		stXml = new S_QuestXml();
		return false;
	}

	/// <summary>
	/// 콜백.
	/// </summary>
	/// <param name="xml">대상</param>
	public void OnCallback( SIXXmlStreamParser xml )
	{
		S_QuestXml stData = new S_QuestXml();

		// Localized columns append the code from PFXmlMgr.GetLanguage to the column name.
		stData.nQuestID				= GetItem_Int( "nQuestID" );
		stData.nPrevID				= GetItem_Int( "nPrevID" );
		stData.nTalkID				= GetItem_Int( "nTalkID" );
		stData.nReqLv				= GetItem_Int( "nReqLv" );
		stData.nReqCookLv			= GetItem_Int( "nReqCookLv" );
		stData.nReqSizePt			= GetItem_Int( "nReqSizePt" );
		stData.nQuickPrice			= GetItem_Int( "nQuickPrice" );
		stData.szName				= GetItem_Str( "szName" + PFXmlMgr.GetLanguage() );
		stData.szDesc				= GetItem_Str( "szDesc" );
		stData.szAtlas				= GetItem_Str( "szAtlas" );
		stData.szImage				= GetItem_Str( "szImage" );
		stData.nRewardID			= GetItem_Int( "nRewardID" );
		stData.nQualifyCnt			= GetItem_Int( "nQualifyCnt" );

		// Arrays are sized by nQualifyCnt and filled from 1-based columns such as eType1 and
		// eType2; a count of 0 gives empty arrays.
		stData.eType				= new E_Quest[ stData.nQualifyCnt ];
		stData.eEvent				= new E_Log[ stData.nQualifyCnt ];
		stData.szText				= new string[ stData.nQualifyCnt ];
		stData.nTarget				= new int[ stData.nQualifyCnt ];
		stData.nComplete			= new int[ stData.nQualifyCnt ];
		stData.eLink				= new E_Link[ stData.nQualifyCnt ];
		for( int nCount = 0; nCount < stData.nQualifyCnt; nCount++ )
		{
			stData.eType[ nCount ]		= (E_Quest)GetItem_Int( "eType" + (nCount+1).ToString() );
			stData.eEvent[nCount]		= (E_Log)GetItem_Int( "eEvent" + (nCount+1).ToString() );
			stData.szText[ nCount ]		= GetItem_Str( "szText" + PFXmlMgr.GetLanguage() + (nCount+1).ToString() );
			stData.nTarget[ nCount ]	= GetItem_Int( "nTarget" + (nCount+1).ToString() );
			stData.nComplete[ nCount ]	= GetItem_Int( "nComplete" + (nCount+1).ToString() );
			stData.eLink[ nCount ]	= (E_Link)GetItem_Int( "eLinkID" + (nCount+1).ToString() );
		}
		stData.IsAuto				= 1 == GetItem_Int( "bAuto" ) ? true : false;

		stData.eTypeEx				= E_QuestEx.None;
		
		// A duplicate nQuestID makes Dictionary.Add throw before the grouping indexes are touched.
		m_hashList.Add( stData.nQuestID, stData );

		Dictionary<int, List<int>> hashSubKey = null;
		if( false == m_hashInfo.TryGetValue( stData.nReqSizePt, out hashSubKey ) )
		{
			hashSubKey = new Dictionary<int, List<int>>();
			m_hashInfo.Add( stData.nReqSizePt, hashSubKey );
		}

		List<int> listKey = null;
		if( false == hashSubKey.TryGetValue( stData.nPrevID, out listKey ) )
		{
			listKey = new List<int>();
			hashSubKey.Add( stData.nPrevID, listKey );
		}

		listKey.Add( stData.nQuestID );

		List<int> listSubKey = null;
		if( false == m_hashType.TryGetValue( stData.nReqSizePt, out listSubKey ) )
		{
			listSubKey = new List<int>();
			m_hashType.Add( stData.nReqSizePt, listSubKey );
		}

		// BinarySearch works here because the list is sorted again after every insert.
		if( 0 > listSubKey.BinarySearch( stData.nPrevID ) )
		{
			listSubKey.Add( stData.nPrevID );
			listSubKey.Sort();
		}
	}

	/// <summary>
	/// Keeps the size-point keys that PFMgr.Inst.m_FoodMastery.totalsizeup has reached. With a
	/// positive nType, it keeps only keys whose group holds that previous-quest ID, then returns
	/// one of them at random, or -1 if none is left. Example: totalsizeup 3 and keys {0, 2, 5} give
	/// candidates {0, 2}.
	/// </summary>
	int _GetRandomKey( int nType )
	{
		List<int> listSortKey = new List<int>();

		foreach( KeyValuePair<int, List<int>> valuePair in m_hashType )
		{
			if( PFMgr.Inst.m_FoodMastery.totalsizeup >= valuePair.Key && 
				0 > listSortKey.BinarySearch( valuePair.Key ) )
			{
				bool isAdd = true;

				if( 0 < nType )
				{
					Dictionary<int, List<int>> hashSubKey = null;
					bool isContainKey = m_hashInfo.TryGetValue(valuePair.Key, out hashSubKey);

					if( false == isContainKey || ( isContainKey && false == hashSubKey.ContainsKey( nType ) ) )
						isAdd = false;
				}

				if( isAdd )
				{
					listSortKey.Add( valuePair.Key );
					listSortKey.Sort();
				}
			}
		}

		return ( 0 < listSortKey.Count ) ? listSortKey[ Random.Range(0, listSortKey.Count ) ] : -1;
	}

	/// <summary>
	/// exception에 해당 하는 숫자를 제외하고 숫자 추출.
	/// </summary>
	/// <param name="listNum"></param>
	/// <param name="nNum"></param>
	int _GetNumberException( List<int> listNum, int nNum )
	{
		// Takes nNum out of the shared list, draws from what remains, then adds nNum back at the
		// end of that same list object, so the list's order may change. Returns -1 when nNum was
		// the only value.
		int nResult = -1;
		bool isFound = false;

		for( int i = 0; i < listNum.Count; i++ )
		{
			if( nNum == listNum[ i ] )
			{
				nResult = listNum[ i ];
				isFound = true;
				listNum.RemoveAt( i );
			}
		}

		if( 0 >= listNum.Count )
		{
			if( isFound )
				listNum.Add( nResult );
			return -1;
		}

		int nRandomVal = listNum[ Random.Range( 0, listNum.Count ) ];

		if( isFound )
			listNum.Add( nResult );

		return nRandomVal;
	}
}
