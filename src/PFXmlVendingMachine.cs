using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 자판기 XML.
/// </summary>
public class PFXmlVendingMachine : SIXXmlStreamParser
{
	/// <summary>
	/// 자판기 정보.
	/// </summary>
	Dictionary< int, S_OBJ_VendingMachine > m_hashList;

	/// <summary>
	/// 생성자.
	/// </summary>
	public PFXmlVendingMachine()
	{
		m_hashList = new Dictionary< int, S_OBJ_VendingMachine >();

		SetCallback( OnCallback );
	}

	/// <summary>
	/// 소멸자.
	/// </summary>
	~PFXmlVendingMachine()
	{
		m_hashList.Clear();
	}

	/// <summary>
	/// 자판기 정보를 얻어낸다.
	/// </summary>
	/// 
	/// <param name="nID">아이디</param>
	/// <param name="stData">자판기 정보 리턴</param>
	/// <returns>성공여부</returns>
	public bool GetData( int nID, out S_OBJ_VendingMachine stData )
	{
		return m_hashList.TryGetValue( nID, out stData );
	}

	/// <summary>
	/// DIC 데이터 전체를 제공한다
	/// </summary>
	public Dictionary<int, S_OBJ_VendingMachine> GetAllData()
	{
		return m_hashList;
	}

	/// <summary>
	/// 콜백.
	/// </summary>
	/// <param name="xml">대상</param>
	public void OnCallback( SIXXmlStreamParser xml )
	{
		S_OBJ_VendingMachine stData = new S_OBJ_VendingMachine();

		stData.dwID = GetItem_Int( "dwID" );

		stData.nMaterialCnt = GetItem_Int( "nMaterialCnt" );
		stData.nFoodCnt = GetItem_Int("nFoodCnt");
		// Both arrays are sized from their count columns, and only those numbered columns are
		// read.
		stData.nMtrlList = new int[ stData.nMaterialCnt ];
		stData.nFoodID = new int[ stData.nFoodCnt ];

		for( int nCount = 0; nCount < stData.nMaterialCnt; nCount++ )
			stData.nMtrlList[ nCount ] = GetItem_Int( "nMaterialID" + (nCount+1).ToString() );
		
		for( int nCount = 0; nCount < stData.nFoodCnt; nCount++ )
			stData.nFoodID[ nCount ] = GetItem_Int( "nFoodID" + (nCount+1).ToString() );

		// Dictionary.Add throws on a duplicate dwID.
		m_hashList.Add( stData.dwID, stData );
	}
}
