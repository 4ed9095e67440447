/*
 * Loads talk entries by ID; each entry has five slots of text, target and position, read from
 * 1-based columns such as szText plus the language code plus 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class PFXmlTalk : SIXXmlStreamParser
{
	Dictionary<int, S_TalkXML> m_hashList;
	
	public PFXmlTalk()
	{
		m_hashList = new Dictionary<int, S_TalkXML>();
		
		SetCallback( OnCallback );
	}

	~PFXmlTalk()
	{
		if( null != m_hashList )
		{
			m_hashList.Clear();
			m_hashList = null;
		}
	}

	/// <summary>
	/// 토킹 정보 얻어내기.
	/// </summary>
	/// 
	/// <param name="nID">토킹ID</param>
	/// <param name="stData">데이터</param>
	/// <returns>성공여부</returns>
	public bool GetData( int nID, out S_TalkXML stData )
	{
		if( true == m_hashList.TryGetValue( nID, out stData ) )
			return true;

		// On a miss the caller gets an empty struct whose arrays are null.
		stData = new S_TalkXML();
		return false;
	}

	/// <summary>
	/// 콜백.
	/// </summary>
	/// <param name="xml">대상</param>
	public void OnCallback( SIXXmlStreamParser xml )
	{
		S_TalkXML stData;
		stData.nID							= GetItem_Int( "nID" );
		stData.strTexts						= new string[5];
		stData.eTargets						= new E_TALK_TARGET[5];
		stData.nPos							= new int[5];
		for( int nCount = 0; nCount < stData.strTexts.Length; nCount++ )
		{
			stData.strTexts[ nCount ]		= GetItem_Str( "szText" + PFXmlMgr.GetLanguage() + (nCount+1).ToString() );
			// A single space marks an unused text slot, which is stored as null.
			if( " " == stData.strTexts[ nCount ] )
				stData.strTexts[ nCount ] = null;

		}
		for( int nCount = 0; nCount < stData.eTargets.Length; nCount++ )
		{
			stData.eTargets[ nCount ]		= (E_TALK_TARGET)GetItem_Int( "eTarget" + (nCount+1).ToString() );

		}
		for( int nCount = 0; nCount < stData.nPos.Length; nCount++ )
		{
			stData.nPos[ nCount ]		= GetItem_Int( "nPos" + (nCount+1).ToString() );

		}
			
		// A duplicate nID makes Dictionary.Add throw.
		m_hashList.Add( stData.nID, stData );
	}
}
