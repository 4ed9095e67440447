/*
 * Loads ranking reward rows and works out the cash and gold that a final rank earns. OnCallback
 * puts each entry in the rank table when its nType column is 0 and in the rate table otherwise.
 * GetRewardValue adds one matching row from each table into the caller's crypt values.
 */
using UnityEngine;
using System.Collections.Generic;

public class PFXmlRankingReward : SIXXmlStreamParser
{
	public enum E_TYPE
	{
		Rank,
		Rate,

		Total
	}

	/// <summary>
	/// Each number lives in a SIXValueCrypt that is created on the first get or set, so an
	/// untouched field reads as 0.
	/// </summary>
	public struct S_Data
	{
		public E_TYPE	eType;

		SIXValueCrypt	vcID;
		SIXValueCrypt	vcMin;
		SIXValueCrypt	vcMax;
		SIXValueCrypt	vcCash;
		SIXValueCrypt	vcGold;

		public int	nID
		{
			get
			{
				if( null == vcID )
					vcID = new SIXValueCrypt( 0 );

				return vcID.value;
			}
			set
			{
				if( null == vcID )
					vcID = new SIXValueCrypt( value );
				else
					vcID.value = value;
			}
		}

		public int	nMin
		{
			get
			{
				if( null == vcMin )
					vcMin = new SIXValueCrypt( 0 );

				return vcMin.value;
			}
			set
			{
				if( null == vcMin )
					vcMin = new SIXValueCrypt( value );
				else
					vcMin.value = value;
			}
		}

		public int	nMax
		{
			get
			{
				if( null == vcMax )
					vcMax = new SIXValueCrypt( 0 );

				return vcMax.value;
			}
			set
			{
				if( null == vcMax )
					vcMax = new SIXValueCrypt( value );
				else
					vcMax.value = value;
			}
		}
		public int	nCash
		{
			get
			{
				if( null == vcCash )
					vcCash = new SIXValueCrypt( 0 );

				return vcCash.value;
			}
			set
			{
				if( null == vcCash )
					vcCash = new SIXValueCrypt( value );
				else
					vcCash.value = value;
			}
		}
		public int	nGold
		{
			get
			{
				if( null == vcGold )
					vcGold = new SIXValueCrypt( 0 );

				return vcGold.value;
			}
			set
			{
				if( null == vcGold )
					vcGold = new SIXValueCrypt( value );
				else
					vcGold.value = value;
			}
		}
	}

	/// <summary>
	/// RankReward.
	/// </summary>
	Dictionary<int,S_Data> m_hashListRank;
	public Dictionary<int, S_Data>	hashListRank	{ get { return  m_hashListRank; } }

	/// <summary>
	/// Roulette.
	/// </summary>
	Dictionary<int, S_Data> m_hashListRate;
	public Dictionary<int, S_Data> hashListRate			{ get { return m_hashListRate; } }

	#region 생성,
	public PFXmlRankingReward()
	{
		m_hashListRank = new Dictionary<int, S_Data>();
		m_hashListRate = new Dictionary<int, S_Data>();

		SetCallback( OnCallback );
	}

	~PFXmlRankingReward()
	{
		m_hashListRank.Clear();
		m_hashListRate.Clear();

		m_hashListRank = null;
		m_hashListRate = null;
	}

	public void OnCallback( SIXXmlStreamParser xml )
	{
		// Any nType other than 0 counts as a rate row, and a duplicate nID within either table
		// makes Dictionary.Add throw.
		if( 0 == GetItem_Int( "nType" ) )
		{
			S_Data stData	= new S_Data();

			int nID			= GetItem_Int( "nID" );
			stData.nID					= nID;
			stData.nMin					= GetItem_Int( "nMin" );
			stData.nMax					= GetItem_Int( "nMax" );
			stData.nCash				= GetItem_Int( "nRewardCash" );
			stData.nGold				= GetItem_Int( "nRewardGold" );

			m_hashListRank.Add( nID, stData );
		}
		else
		{
			S_Data stData	= new S_Data();

			int nID			= GetItem_Int( "nID" );
			stData.nID					= nID;
			stData.nMin					= GetItem_Int( "nMin" );
			stData.nMax					= GetItem_Int( "nMax" );
			stData.nCash				= GetItem_Int( "nRewardCash" );
			stData.nGold				= GetItem_Int( "nRewardGold" );

			m_hashListRate.Add( nID, stData );
		}
	}
	#endregion 생성끝.

	#region 데이터 얻기.
	public bool GetRankData( int nID, out S_Data stData)
	{
		if( true == m_hashListRank.TryGetValue( nID, out stData ) )
			return true;

		return false;
	}

	public bool GetRateData( int nID, out S_Data stData )
	{
		if( true == m_hashListRate.TryGetValue( nID, out stData ) )
			return true;

		return false;
	}
	#endregion 데이터 얻기 끝.

	/// <summary>
	/// Adds to the caller's values instead of replacing them. It returns true when either value is
	/// positive afterwards, which also counts any amount they held before the call.
	/// </summary>
	public bool GetRewardValue( int nMyRank, int nTotal,
								SIXValueCrypt vcMoney, SIXValueCrypt vcCash )
	{
		// The first row in enumeration order whose inclusive nMin..nMax range contains the rank
		// wins; if no row matches, nothing is added.
		foreach( KeyValuePair<int, S_Data> valPair in m_hashListRank )
		{
			if( valPair.Value.nMin <= nMyRank )
			{
				if( valPair.Value.nMax >= nMyRank )
				{
					vcCash.value += valPair.Value.nCash;
					vcMoney.value += valPair.Value.nGold;
					break;
				}
			}
		}

		foreach( KeyValuePair<int, S_Data> valPair in m_hashListRate )
		{
			// The rate is the rank as an integer percentage of nTotal: rank 37 of 500 gives 3700 /
			// 500 = 7, so a row with nMin 6 and nMax 10 matches. An nTotal of 0 throws
			// DivideByZeroException once the rate table has any row.
			int nRate = ( nMyRank * 100 )/ nTotal;
			if( valPair.Value.nMin <= nRate )
			{
				if( valPair.Value.nMax >= nRate )
				{
					vcCash.value += valPair.Value.nCash;
					vcMoney.value += valPair.Value.nGold;
					break;
				}
			}
		}

		if( 0 < vcCash.value || 0 < vcMoney.value )
			return true;

		return false;
	}
}
