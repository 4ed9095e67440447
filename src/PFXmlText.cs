/*
 * Loads localized strings keyed by text ID and builds display strings from them. OnCallback maps
 * the id column to the column for the current language, GetText reads that map, and GetSelGrade
 * and GetHideString build on GetText.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 텍스트 XML.
/// </summary>
public class PFXmlText : SIXXmlStreamParser
{
	public enum	E_HIDE_TEXT
	{
		Name		= 0,
		Exp,
		Amount,
		Price,
		Time,
		Material,

		Total
	}

	/// <summary>
	/// 리스트.
	/// </summary>
	Dictionary<string,string> m_hashList;

	string[] m_strGrades;

	public PFXmlText()
	{
		m_hashList = new Dictionary<string, string>();

		SetCallback( OnCallback );
	}

	~PFXmlText()
	{
		if( null != m_hashList )
		{
			m_hashList.Clear();
			m_hashList = null;
		}

		m_strGrades = null;
	}
	
	/// <summary>
	/// 텍스트 얻기.
	/// </summary>
	/// 
	/// <param name="strID">텍스트 ID</param>
	/// <returns>텍스트</returns>
	public string GetText( string strID )
	{
		string strText = string.Empty;
		if( true == m_hashList.TryGetValue( strID, out strText ) )
			return strText;

		return string.Empty;
	}

	/// <summary>
	/// The five grade names are cached on the first call and never refreshed, so that call must
	/// come after the texts are loaded. An index outside 0..4 gives an empty string.
	/// </summary>
	public string GetSelGrade( int nSel )
	{
		if( null == m_strGrades )
		{
			m_strGrades = new string[5];
			m_strGrades[ 0 ]	= GetText( "TEXT_GRADE_NORMAL");
			m_strGrades[ 1 ]	= GetText( "TEXT_GRADE_MAGIC");
			m_strGrades[ 2 ]	= GetText( "TEXT_GRADE_RAIR");
			m_strGrades[ 3 ]	= GetText( "TEXT_GRADE_UNIQUE");
			m_strGrades[ 4 ]	= GetText( "TEXT_GRADE_LEGNED");
		}

		if( 0 > nSel || m_strGrades.Length <= nSel )
			return string.Empty;

		return m_strGrades[ nSel ];
	}

	/// <summary>
	/// Repeats one placeholder a set number of times: Name gives TEXT_HIDE3 five times, Material
	/// gives TEXT_HIDE2 three times, Amount gives TEXT_HIDE1 twice, and Exp, Price and Time give
	/// "--". Total leaves the count at 0 and returns an empty string.
	/// </summary>
	public string GetHideString( E_HIDE_TEXT eText )
	{
		string strTarget = string.Empty;
		string strOne = null;
		int nCount = 0;
		switch( eText )
		{
			case E_HIDE_TEXT.Name:
				{
					nCount = 5;
					strOne = GetText( "TEXT_HIDE3" );
				}
				break;
			case E_HIDE_TEXT.Exp:
				{
					nCount = 2;
					strOne = "-";
				}
				break;
			case E_HIDE_TEXT.Amount:
				{
					nCount = 2;
					strOne = GetText( "TEXT_HIDE1" );
				}
				break;
			case E_HIDE_TEXT.Price:
				{
					nCount = 2;
					strOne = "-";
				}
				break;
			case E_HIDE_TEXT.Time:
				{
					nCount = 2;
					strOne = "-";
				}
				break;
			case E_HIDE_TEXT.Material:
				{
					nCount = 3;
					strOne = GetText( "TEXT_HIDE2" );
				}
				break;
		}

		for( int i = 0 ; i < nCount ; i++ )
			strTarget += strOne;

		return strTarget;
	}
	#region 콜백.
	/// <summary>
	/// 콜백.
	/// </summary>
	public void OnCallback( SIXXmlStreamParser xml )
	{
		string strID = GetItem_AStr( "id" );
		string strMscID = GetItem_Str( "Text" + PFXmlMgr.GetLanguage() );

		// A repeated id makes Dictionary.Add throw.
		m_hashList.Add( strID, strMscID );
	}
	#endregion 콜백끝.
}
