using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 보상 정보 Xml.
/// </summary>
public class PFXmlRewardWaterTank : SIXXmlStreamParser
{
	/// <summary>
	/// 보상 정보.
	/// </summary>
	Dictionary< int, S_RewardWT >						m_hashList;

	/// <summary>
	/// 생성자.
	/// </summary>
	public PFXmlRewardWaterTank()
	{
		m_hashList = new Dictionary<int, S_RewardWT>();

		SetCallback( OnCallback );
	}

	/// <summary>
	/// 소멸자.
	/// </summary>
	~PFXmlRewardWaterTank()
	{
		m_hashList.Clear();
	}

	/// <summary>
	/// 보상 정보를 얻어낸다.
	/// </summary>
	/// 
	/// <param name="nID">아이디</param>
	/// <param name="stData">보상 정보 리턴</param>
	/// <returns>성공여부</returns>
	public bool GetData( int nID, out S_RewardWT stData )
	{
		return m_hashList.TryGetValue( nID, out stData );
	}

	/// <summary>
	/// Treats each nRate as a cumulative upper bound on a roll from 1 to 9999, with bands taken in
	/// dictionary order. For example, rates of 3000 and 10000 give a first band of 1 to 2999 and a
	/// second of 3000 to 9999. When no band matches, it returns 0.
	/// </summary>
	public int GetRandomType()
	{
		int nInputRate = Random.Range(1, 10000);
		int nTemp = 0;
		foreach( KeyValuePair< int, S_RewardWT > keyPair in m_hashList )
		{
			if(nTemp <= nInputRate && nInputRate < keyPair.Value.nRate)
				return keyPair.Key;
			nTemp = keyPair.Value.nRate;
		}
		return 0;
	}
	/// <summary>
	/// 콜백.
	/// </summary>
	/// <param name="xml">대상</param>
	public void OnCallback( SIXXmlStreamParser xml )
	{
		S_RewardWT stData;

		stData.nType							= GetItem_Int( "nType" );
		stData.nMin								= GetItem_Int( "nMin" );
		stData.nMax								= GetItem_Int( "nMax" );
		stData.nRate							= GetItem_Int( "nRate" );

		// The row's nType is the key, so types must be unique.
		m_hashList.Add( stData.nType, stData );
	}
}
