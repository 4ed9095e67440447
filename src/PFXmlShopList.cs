using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 상점 Xml.
/// </summary>
public class PFXmlShopList : SIXXmlStreamParser
{
	/// <summary>
	/// 상점 정보.
	/// </summary>
	Dictionary< int, S_ShopXML > m_hashList;

	/// <summary>
	/// 생성자.
	/// </summary>
	public PFXmlShopList()
	{
		m_hashList = new Dictionary< int, S_ShopXML >();

		SetCallback( OnCallback );
	}

	/// <summary>
	/// 소멸자.
	/// </summary>
	~PFXmlShopList()
	{
		m_hashList.Clear();
	}

	/// <summary>
	/// 상점 정보를 얻어낸다.
	/// </summary>
	/// 
	/// <param name="nID">아이디</param>
	/// <param name="stData">상점 정보 리턴</param>
	/// <returns>성공여부</returns>
	public bool GetData( int nID, out S_ShopXML stData )
	{
		return m_hashList.TryGetValue( nID, out stData );
	}

	/// <summary>
	/// 콜백.
	/// </summary>
	/// <param name="xml">대상</param>
	public void OnCallback( SIXXmlStreamParser xml )
	{
		S_ShopXML stData = new S_ShopXML();

		stData.dwID = GetItem_Int( "dwID" );

		// The array length comes from nMaterialCnt, and a negative count throws.
		stData.nMaterialCnt = GetItem_Int( "nMaterialCnt" );
		stData.nMaterialID = new int[ stData.nMaterialCnt ];
		for( int nCount = 0; nCount < stData.nMaterialCnt; nCount++ )
		{
			stData.nMaterialID[ nCount ] = GetItem_Int( "nMaterialID" + (nCount+1).ToString() );
		}

		// Dictionary.Add throws on a duplicate dwID.
		m_hashList.Add( stData.dwID, stData );
	}
}
