/*
 * Loads tutorial steps into a master list and a working list. Init rebuilds the working list from
 * the master list, and RemoveAll drops working entries tied to an accepted quest, so the full set
 * can be restored after entries are removed.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 튜토리얼 XML.
/// </summary>
public class PFXmlTutorial : SIXXmlStreamParser
{
	/// <summary>
	/// 데이터 리스트.
	/// </summary>
	List<S_TutorialXML>		m_listData;
	public List<S_TutorialXML> list{ get{ return m_listData; } }

	/// <summary>
	/// Holds every loaded step and is never trimmed; the list property exposes the working list
	/// instead.
	/// </summary>
	List<S_TutorialXML>		m_listSrcData;
	
	/// <summary>
	/// Number of slots per step for UI names, commands, effects and messages.
	/// </summary>
	public const int nSize = 10;

	/// <summary>
	/// 생성자.
	/// </summary>
	public PFXmlTutorial()
	{
		m_listData = new List<S_TutorialXML>();
		m_listSrcData = new List<S_TutorialXML>();

		SetCallback( OnCallback );
	}

	/// <summary>
	/// 소멸자.
	/// </summary>
	~PFXmlTutorial()
	{
		if( null != m_listData )
		{
			m_listData.Clear();
			m_listData = null;
		}
	}
	#region 튜토리얼 초기화.
	/// <summary>
	/// 튜토리얼 초기화.
	/// </summary>
	public void Init()
	{
		m_listData.Clear();

		foreach( S_TutorialXML stValue in m_listSrcData )
		{
			m_listData.Add( stValue );
		}
	}
	#endregion 튜토리얼 초기화 끝.

	#region 튜토리얼 등록 리스트 지우기.
	/// <summary>
	/// 튜토리얼 등록 리스트 지우기.
	/// </summary>
	public void RemoveAll( int nAcceptQuestID )
	{
		// This local hides the constant; counting down lets RemoveAt run without skipping the next
		// entry.
		int nSize = m_listData.Count;

		while( 0 < nSize )
		{
			int nNum = --nSize;

			if( nAcceptQuestID == m_listData[ nNum ].nAcceptQuestID)
			{
				m_listData.RemoveAt( nNum );
			}
		}
	}
	#endregion 튜토리얼 등록 리스트 지우기 끝.

	/// <summary>
	/// 콜백.
	/// </summary>
	public void OnCallback( SIXXmlStreamParser xml )
	{
		S_TutorialXML stData;

		stData.nID = GetItem_Int( "nID" );
		stData.eType = (E_TUTORIAL_TYPE)GetItem_Int( "eType" );
		stData.nAcceptQuestID = GetItem_Int( "nAcceptQuestID" );
		stData.nTalkAccept = GetItem_Int( "nTalkAccept" );
		stData.nTalkComplete = GetItem_Int( "nTalkComplete" );

		// Slots are read from 1-based columns, and blank or single-space cells become null.
		stData.strShowUIs = new string[ nSize ];
		stData.strTakeCmds = new string[ nSize ];
		stData.strEffect = new string[ nSize ];
		stData.strMsg = new string[ nSize ];
		stData.IsMsgBottom = new bool[nSize];

		for( int i = 0 ; i < stData.strShowUIs.Length ; i++ )
		{
			stData.strShowUIs[i] = GetItem_Str( "szShowUI" + (i+1).ToString() );
			
			if( " " == stData.strShowUIs[i] || string.IsNullOrEmpty( stData.strShowUIs[i] ) )
				stData.strShowUIs[i] = null;

		}
		for( int i = 0 ; i < stData.strTakeCmds.Length ; i++ )
		{
			stData.strTakeCmds[i] = GetItem_Str( "szTakeCmd" + (i+1).ToString() );
			
			if( " " == stData.strTakeCmds[i] || string.IsNullOrEmpty( stData.strTakeCmds[i] ) )
				stData.strTakeCmds[i] = null;

		}
		for( int i = 0 ; i < stData.strEffect.Length ; i++ )
		{
			stData.strEffect[i] = GetItem_Str( "szEffect" + (i+1).ToString() );

			if( " " == stData.strEffect[i] || string.IsNullOrEmpty( stData.strEffect[i] ) )
				stData.strEffect[i] = null;

		}
		for( int i = 0 ; i < stData.strMsg.Length ; i++ )
		{
			stData.strMsg[i] = GetItem_Str( "szMsg" + PFXmlMgr.GetLanguage() + (i+1).ToString() );
			
			if( " " == stData.strMsg[i] || string.IsNullOrEmpty( stData.strMsg[i] ) )
				stData.strMsg[i] = null;
			else if(stData.strMsg[i][0] == '&')
			{
				// A leading '&' marks a message shown at the bottom. Its first five characters are
				// removed, so such a message must be at least five characters long.
				stData.IsMsgBottom[i] = true;
				stData.strMsg[i] = stData.strMsg[i].Remove(0,5);
			}
			else
				stData.IsMsgBottom[i] = false;
		}

		// Both lists receive the same struct value, so they share its arrays by reference.
		m_listData.Add( stData );
		m_listSrcData.Add( stData );
	}
}
