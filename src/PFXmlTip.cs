using UnityEngine;
using System.Collections.Generic;


public class PFXmlTip : SIXXmlStreamParser
{
	/// <summary>
	/// 팁 리스트.
	/// </summary>
	List<string> m_listList;

	/// <summary>
	/// 랜덤.
	/// </summary>
	SIXRandom m_random;

	/// <summary>
	/// 생성자.
	/// </summary>
	public PFXmlTip()
	{
		m_listList = new List<string>();
		m_random = null;

		SetCallback( OnCallback );
	}

	/// <summary>
	/// 소멸자.
	/// </summary>
	~PFXmlTip()
	{
		m_listList.Clear();
	}

	/// <summary>
	/// 텍스트 얻어내기.
	/// </summary>
	/// <returns>텍스트</returns>
	public string GetText()
	{
		if( 0 >= m_listList.Count )
			return string.Empty;

		// SIXRandom is created with the count as it stands on first use, so tips added later are
		// outside its range.
		if( null == m_random )
			m_random = new SIXRandom( m_listList.Count );

		return m_listList[ m_random.value ];
	}

	public void OnCallback( SIXXmlStreamParser xml )
	{
		string strTxt = GetItem_Str( "Text" + PFXmlMgr.GetLanguage() );
		// Rows with no text in the current language are skipped.
		if( string.IsNullOrEmpty( strTxt ) )
			return ;

		m_listList.Add( strTxt );
	}
}
