/*
 * Loads reward definitions, each a list of typed reward items, and indexes reward IDs by reward
 * type. OnCallback collects an entry's items in three reusable lists, drops the empty ones, and
 * stores the rest as arrays in the S_Reward.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 보상 정보 Xml.
/// </summary>
public class PFXmlReward : SIXXmlStreamParser
{
	/// <summary>
	/// 보상 정보.
	/// </summary>
	Dictionary< int, S_Reward >						m_hashList;
	/// <summary>
	/// For each reward type, holds the sorted, distinct reward IDs that keep at least one item of
	/// that type.
	/// </summary>
	Dictionary< E_Reward, List<int> >				m_hashReward;

	List<E_Reward>									m_listType;
	List<int>										m_listReward;
	List<SIXValueCrypt>								m_listValue;

	/// <summary>
	/// 생성자.
	/// </summary>
	public PFXmlReward()
	{
		m_hashList = new Dictionary<int, S_Reward>();
		m_hashReward = new Dictionary<E_Reward, List<int>>();

		m_listType = new List<E_Reward>();
		m_listReward = new List<int>();
		m_listValue = new List<SIXValueCrypt>();

		SetCallback( OnCallback );
	}

	/// <summary>
	/// 소멸자.
	/// </summary>
	~PFXmlReward()
	{
		m_hashList.Clear();
	}

	/// <summary>
	/// Returns the live list, not a copy, or null when no reward has that type.
	/// </summary>
	public List<int> GetTypeList( E_Reward eReward )
	{
		List<int> list = null;
		if( m_hashReward.TryGetValue( eReward, out list ) )
			return list;

		return null;
	}
	/// <summary>
	/// 보상 정보를 얻어낸다.
	/// </summary>
	/// 
	/// <param name="nID">아이디</param>
	/// <param name="stData">보상 정보 리턴</param>
	/// <returns>성공여부</returns>
	public bool GetData( int nID, out S_Reward stData )
	{
		return m_hashList.TryGetValue( nID, out stData );
	}

	/// <summary>
	/// 콜백.
	/// </summary>
	/// <param name="xml">대상</param>
	public void OnCallback( SIXXmlStreamParser xml )
	{
		S_Reward stData = new S_Reward();

		stData.nRewardID						= GetItem_Int( "nRewardID" );
		stData.nRewardCnt						= GetItem_Int( "nRewardCnt" );

		for( int nCount = 0; nCount < stData.nRewardCnt; nCount++ )
		{
			m_listType.Add( (E_Reward)GetItem_Int( "eType" + (nCount+1).ToString() ) );
			m_listReward.Add( GetItem_Int( "nReward" + (nCount+1).ToString() ) );
			m_listValue.Add( new SIXValueCrypt( GetItem_Int( "nValue" + (nCount+1).ToString() ) ) );

		}

		// NULL Data Rejection
		for(int i = m_listType.Count - 1; i >= 0 ; i--)
		{
			// The loop walks backward so that RemoveAt does not shift items it has not visited
			// yet. Example: Money 0, Cash 50 and ItemMaterial with id 0 leave only Cash.
			if(	( m_listValue[i].value == 0 &&
				( m_listType[i] == E_Reward.Money ||
				  m_listType[i] == E_Reward.Cash ||
				  m_listType[i] == E_Reward.Social ||
				  m_listType[i] == E_Reward.Exp ) ) || 
				( m_listType[i] == E_Reward.ItemMaterial && m_listReward[i] == 0 ) )
			{
				m_listType.RemoveAt(i);
				m_listReward.RemoveAt(i);
				m_listValue.RemoveAt(i);
			}
			else
			{
				List<int> list = null;
				if( false == m_hashReward.TryGetValue( m_listType[i], out list ) )
				{
					list = new List<int>();
					m_hashReward.Add( m_listType[i], list );
				}

				if( 0 > list.BinarySearch( stData.nRewardID ) )
				{
					list.Add( stData.nRewardID );
					list.Sort();
				}
			}
		}
		// The count is rewritten to the number of kept items so it matches the arrays.
		stData.nRewardCnt = m_listType.Count;
		stData.eType							= m_listType.ToArray();
		stData.nReward							= m_listReward.ToArray();
		stData.vcValue							= m_listValue.ToArray();
		
		m_hashList.Add( stData.nRewardID, stData );

		// These lists are fields reused by every call, so they must be emptied for the next entry.
		m_listType.Clear();
		m_listReward.Clear();
		m_listValue.Clear();
	}
}
