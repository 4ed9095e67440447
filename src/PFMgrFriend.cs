/*
 * Keeps the friend currently being visited and a cache of helper friends' nickname, experience and
 * mastery, keyed by index string. Visit fills the single visit record, looks up its level from
 * experience, then switches to the visit-loading view. Reset puts the index back to "0", which
 * PFMgrHelp compares against to tell whether a visit is active. FindHelpFriend reads the cache
 * and, on a miss, stores a placeholder entry so that later lookups hit.
 */
using UnityEngine;
using System.Collections.Generic;

public class PFMgrFriend
{
	//===============================================================
	public class S_Data
	{
		public string strNickName;
		public int nExp;
		public int nMastery;
	}
	//===============================================================
	S_Friend	m_stFriend = new S_Friend();
	List<S_Friend> m_listTheme = new List<S_Friend>();
	/// <summary>
	/// Helper-friend cache keyed by index string. Entries are created only by UpdateHelpFriend, and
	/// this class never removes them.
	/// </summary>
	Dictionary<string, S_Data> m_hashFriend = new Dictionary<string, S_Data>();
	//===============================================================
	public string index			{ get { return m_stFriend.strCharIndex; } }
	
	public int level			{ get { return m_stFriend.nLevel; } }
	
	public int cookLevel		{ get { return m_stFriend.nGrade; } }
	
	public int mastery			{ get { return m_stFriend.nMastery; } }

	public S_Friend visitData	{ get { return m_stFriend; } }
	
	public List<S_Friend> listTheme { get { return m_listTheme; } }

	//===============================================================
	public PFMgrFriend()
	{
		m_stFriend.strCharIndex = "0";
	}
	
	~PFMgrFriend()
	{
		m_listTheme = null;
	}
	
	public void Destroy()
	{
		
	}
	
	public void Reset()
	{
		m_stFriend.strCharIndex = "0";
	}
	public void Visit(string strIndex, string strNickName, int nGrade, int nLevel, int nExp, int nFoodMastery)
	{
		m_stFriend.strCharIndex = strIndex;
		m_stFriend.strNickName = strNickName;
		// Level is looked up from nExp in the level/experience table.
		m_stFriend.nLevel = PFXmlMgr.Inst.m_xmlLvExp.GetLevel(nExp);
		m_stFriend.nExp = nExp;
		m_stFriend.nMastery = nFoodMastery;
		m_stFriend.nGrade = nGrade;

		PFMgr.Inst.ChangeView("SceneVisitLoading", true);
	}

	public void UpdateHelpFriend(string strIndex, string strNickName, int nExp, int nMastery)
	{
		S_Data stData = null;
		if (!m_hashFriend.TryGetValue(strIndex, out stData))
		{
			stData = new S_Data();
			m_hashFriend.Add(strIndex, stData);
		}
		stData.strNickName = strNickName;
		stData.nExp = nExp;
		stData.nMastery = nMastery;
	}

	public S_Data FindHelpFriendData(string strIndex)
	{
		S_Data stData = null;
		m_hashFriend.TryGetValue(strIndex, out stData);

		return stData;
	}

	public string FindHelpFriend(string strIndex)
	{
		S_Data stData = null;
		string strName = string.Empty;
		if (!m_hashFriend.TryGetValue(strIndex, out stData))
		{
			// A miss on "0" or "1000" resolves to the app's name text. Any other index gets an
			// empty name and a server search. The placeholder added below makes later calls return
			// the cached name, which stays empty until UpdateHelpFriend stores another, instead of
			// searching again.
			if ("0" == strIndex || "1000" == strIndex)
				strName = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_APP_NAME");
			else
			{
				strName = string.Empty;
				PFWebSendFriend.SearchIndex(strIndex);
			}
			UpdateHelpFriend(strIndex, strName, 0, 0);
		}
		else
		{
			strName = stData.strNickName;
		}
		
		return strName;
	}

	public bool IsThemeFriend(string strIndex)
	{
		foreach (S_Friend stFriend in m_listTheme)
		{
			if (stFriend.strCharIndex == strIndex)
				return true;
		}

		return false;
	}
}
