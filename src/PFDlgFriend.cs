/*
 * Runs the friend dialog: a scrolling grid of pooled PFDlgFriendItem rows that shows, one set at a
 * time, the player's friends, recommended players, theme players or a single search result. Friend
 * data arrives in pages: OnDragEnd asks PFWebSendFriend for the next page, and the public methods
 * AddListItem, AddRecommendItem, SearchResult and SetDlgItem fill m_listFriend,
 * m_listRecommendFriend and m_hashFBCach. Each rebuild hides every row with ResetItems, takes rows
 * from _GetItem and ends with UpdateItem so the grid layout and drag bounds match the visible
 * rows. The selected tab index and m_IsSearch decide what fills the grid and how rows react to
 * clicks, and one m_dlgSelect field backs both selection properties.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
#region Game.P31

/// <summary>
/// 친구 목록 
/// </summary>
public class PFDlgFriend : MonoBehaviour
{
    /// <summary>
    /// Used in place of an empty nickname by AddListItem, AddRecommendItem and UpdateRecommendItem.
    /// </summary>
    const string strDefaultNickName = "Guest";
    public QUADELOREditBox uiEditSearch;
    public QUADELORGrid uiGridItemList;
    public QUADELORDragable uiDragable;
    public QUADELORLabel uiLabelEnergyPoint;
    public QUADELORLabel uiLabelEnergy;
    public QUADELORLabel uiLabelSearch;
    public QUADELORLabel uiLabelTabName;
    public QUADELORToggle uiToggleMy;
    public QUADELORRadioButton uiRadioState;

    /// <summary>
    /// Each row's Update tests its own collider against this one to decide whether it is in view
    /// and should load or release its photo.
    /// </summary>
    public BoxCollider uiBoxCollider;
 
    /// <summary>
    /// OnDragEnd compares this with m_listFriend.Count to stop asking for more pages.
    /// </summary>
    int m_nTotalFriend;      // 서버에서 받은 전체 친구 수
    /// <summary>
    /// Level at the time the last recommend request was sent; a different current level forces a
    /// new request.
    /// </summary>
    int m_nLevel;            // 현재 레벨
    /// <summary>
    /// Awake sets this to the current time, so opening the recommend tab only asks the server again
    /// when the level differs from m_nLevel (0 at first) or five minutes have passed.
    /// </summary>
    DateTime m_dateTimeRecommend; // 추천 정보를 한번 받으면 정보는 그대로 유지.
    /// <summary>
    /// True while the grid shows a single search result; AddListItem and each row's OnClickSelect
    /// check it.
    /// </summary>
    bool m_IsSearch;

    /// <summary>
    /// Rows are never destroyed here: hidden rows stay in this list and _GetItem reuses them.
    /// </summary>
    List<PFDlgFriendItem> m_listItem = new List<PFDlgFriendItem>();                  // 그리드에 있는 아이템 리스트
    /// <summary>
    /// Keyed by Facebook index; SetDlgItem writes entries and Facebook rows read them in their
    /// index setter.
    /// </summary>
    Dictionary<string, S_Friend> m_hashFBCach = new Dictionary<string, S_Friend>();  // 페이스북 정보 케쉬
    /// <summary>
    /// Friends received from the server, kept ordered by CompFoodMastery after every insert.
    /// </summary>
    List<S_Friend> m_listFriend = new List<S_Friend>();
    /// <summary>
    /// -1 means no page has been requested yet; OnDragEnd increments before sending, so the first
    /// request is page 0.
    /// </summary>
    int m_nPage = -1;

    public int totalFriend
    {
        get { return m_nTotalFriend; }
        set { m_nTotalFriend = value; }
    }

    public bool IsSearch
    {
        get { return m_IsSearch; }
    }

    public Dictionary<string, S_Friend> hashFBCach
    {
        get { return m_hashFBCach; }
    }

    /// <summary>
    /// Shared by selectItem and selectMyItem; ResetItems clears it directly without touching any
    /// button.
    /// </summary>
    PFDlgFriendItem m_dlgSelect;
    public PFDlgFriendItem selectItem
    {
        get { return m_dlgSelect; }
        set
        {
            // Choosing the row that is already selected does nothing; otherwise the old row's
            // visit button is hidden before the new row's is shown, so only one is visible.
            if ( m_dlgSelect != value )
            {
                if ( null != m_dlgSelect )
                {
                    m_dlgSelect.goButtonVisit.SetActive(false);
                }

                m_dlgSelect = value;
                m_dlgSelect.goButtonVisit.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Same as selectItem but toggles goButtonMyVisit; rows use it on tab 0 when no search result
    /// is shown.
    /// </summary>
    public PFDlgFriendItem selectMyItem
    {
        get { return m_dlgSelect; }
        set
        {
            if (m_dlgSelect != value)
            {
                if (null != m_dlgSelect)
                {
                    m_dlgSelect.goButtonMyVisit.SetActive(false);
                }

                m_dlgSelect = value;
                m_dlgSelect.goButtonMyVisit.SetActive(true);
            }
        }
    }

    int m_nSelTab = 0;
    public int selTab
    {
        get { return m_nSelTab; }
    }

    void Start()
    {
        uiLabelEnergy.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_SOCIAL_ENERGY") + ":";
        uiLabelSearch.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_SEARCH");
        uiLabelTabName.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_MY_FRIEND");

        // Asks for a friend page if tab 0 is current, following the paging rules in OnDragEnd.
        OnDragEnd(false);
    }

    void Update()
    {
        // Parses the label every frame and rewrites it only when the user's hp differs from the
        // shown number.
        if (PFMgr.Inst.m_User.hp != SIXCommon.TryToParserInt(uiLabelEnergyPoint.text))
        {
            uiLabelEnergyPoint.text = PFMgr.Inst.m_User.hp.ToString();
        }
    }

    void Awake()
    {
        m_dateTimeRecommend = PFTimeManager.Inst.dateTimeNow;
        transform.position = EVDAZOMath.GetPosition2Camera(800.0f, 480.0f, transform.position, PFConfig.m_fSrcCameraWidth);        
    }

    void OnEnable() 
    {
        // While QUADELORMgr is loading, enabling skips all setup; OnDisable has the same guard.
        if (QUADELORMgr.Inst.load)
        {
            return;
        }

        PFUIDataMgr.dlgScreenEffect.Add(gameObject);
        PFDlgMainUI.ShowWindowUI(false, false, true);
        PFMgr.Inst.m_Option.PlayTimer(false);
        // Setting -1 makes sure OnClickChangeTab's same-tab check cannot skip rebuilding the first
        // tab.
        m_nSelTab = -1;

        uiRadioState.SwapToggle(0);
        OnClickChangeTab(uiToggleMy.gameObject);
		// The search box starts empty on each opening.
		uiEditSearch.text = string.Empty;
                
        if (null != uiRadioState)
        {
            // Shows a help message chosen by the selected radio entry (32 for entry 0, 33 for
            // entry 1).
            if (0 == uiRadioState.sel)
            {
                PFMgr.Inst.m_Help.ShowHelpSimple(32);
            }
            else if (1 == uiRadioState.sel)
            {
                PFMgr.Inst.m_Help.ShowHelpSimple(33);
            }
        }
    }

    void OnDisable()
    {
        // OnDisable나 OnDestory같은 경우 Unity가 종료되는 상황일 때, QUADELORMgr.Instance 를 호출하면 없으므로, 새로 생성이 된다.
        // 그래서 프로그램을 먼저 종료해버리면, Unity가 종료되지 않고, 다시 로딩하지 않으면, 계속 백그라운드에 남아있게 되는 것이었다.
        if (!QUADELORMgr.IsValid())
        {
            return;
        }

		if (QUADELORMgr.Inst.load)
		{
			return;
		}

        // Undoes OnEnable: shows the main window UI again, resumes the timer and closes the help
        // shown on opening.
        PFDlgMainUI.ShowWindowUI(true, false, true);
        PFMgr.Inst.m_Option.PlayTimer(true);
        PFMgr.Inst.m_Help.CloseHelpSimple();
        PFMgr.Inst.m_Help.ShowHelpInfo(E_Help_Info.Friend, false);
    }

    void OnClickClose(GameObject go)
    {
		// A second close on an already hidden dialog plays no sound and does nothing.
		if (!gameObject.activeSelf)
		{
			return ;
		}
        PFSoundMgr.Inst.Play("6");
        gameObject.SetActive(false);
    }

    void OnClickHelp(GameObject go)
    {
        PFMgr.Inst.m_Help.ShowHelpInfo(E_Help_Info.Friend, true);
    }

    void OnClickSearch(GameObject go)
    {
        string strSearch = uiEditSearch.text;
        // An empty search box sends nothing; the answer arrives later through SearchResult.
        if (string.IsNullOrEmpty(strSearch))
        {
            return;
        }

        // The wait overlay is shown only when the web manager exists, but the request is sent
        // either way.
        if (PFWebMgr.IsValid())
        {
            PFUIDataMgr.dlgWaitState.gameObject.SetActive(true);
        }
        PFWebSendFriend.SearchNickName(strSearch);
    }

    void OnClickChangeTab(GameObject go)
    {
        QUADELORToggle toggle = go.GetComponent<QUADELORToggle>();
        // Clicking the current tab again does nothing; any real tab change leaves search mode.
        if ( null != toggle && m_nSelTab != toggle.radioindex)
        {
            PFSoundMgr.Inst.Play("9");

            int i = 0;
            m_IsSearch = false;
            m_nSelTab = toggle.radioindex;
            switch ( m_nSelTab )
            {
                case 0:
                    // If no friend page has been requested yet, this requests page 0; otherwise
                    // the grid is rebuilt from the cached m_listFriend without a new request.
                    if (-1 == m_nPage)
                    {
                        OnDragEnd(false);
                    }
                    else
                    {
                        uiLabelTabName.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_MY_FRIEND");                        
                        ResetItems();
                        foreach (S_Friend friend in m_listFriend)
                        {
                            PFDlgFriendItem dlgItem = _GetItem();
                            // Rows are named "0", "1", "2" in list order.
                            dlgItem.name = (i++).ToString();
                            dlgItem.facebook = false;
                            dlgItem.exp = friend.nExp;
                            dlgItem.uiLabelLevel.text = friend.nLevel.ToString();
                            dlgItem.SetSizeUpPoint(friend.nMastery);
                            dlgItem.uiLabelName.text = friend.strNickName;
                            dlgItem.visit = true;
                            dlgItem.index = friend.strCharIndex;
                        }
                        UpdateItem(true);
                    }
                    break;
                case 1:  // 추천
                    uiLabelTabName.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_RECOMMEND_FRIEND");
                    // Refetch rule: if the last request was at level 12 and the player is now 13,
                    // a new request goes out; at the same level after 3 minutes the stored list is
                    // shown again.
                    if (m_nLevel != PFMgr.Inst.m_User.lv || PFTimeManager.Inst.dateTimeNow.Subtract(m_dateTimeRecommend).TotalMinutes >= 5.0)
                    {
                        if (PFWebMgr.IsValid())
                        {
                            PFUIDataMgr.dlgWaitState.gameObject.SetActive(true);
                        }
                        // Asks for players whose total exp lies between that of level-10 and
                        // level+10, e.g. at level 25 the range is GetExpTotal(15) to
                        // GetExpTotal(35).
                        PFWebSendFriend.SearchRecommend(PFXmlMgr.Inst.m_xmlLvExp.GetExpTotal(PFMgr.Inst.m_User.lv - 10, false), PFXmlMgr.Inst.m_xmlLvExp.GetExpTotal(PFMgr.Inst.m_User.lv + 10, false));
                        // Time and level are recorded when the request is sent, not when the
                        // answer arrives.
                        m_dateTimeRecommend = PFTimeManager.Inst.dateTimeNow;
                        m_nLevel = PFMgr.Inst.m_User.lv;
                    }
                    else
                    {
                        UpdateRecommendItem();                                                
                    }
                    break;                 
                case 2: // 테마
                    uiLabelTabName.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_THEME_FRIEND");
                    ResetItems();
                    // Theme rows are rebuilt from PFMgr.Inst.m_Friend.listTheme each time this tab
                    // is chosen.
                    foreach (S_Friend friend in PFMgr.Inst.m_Friend.listTheme)
                    {
                        PFDlgFriendItem dlgItem = _GetItem();
                        dlgItem.name = (i++).ToString();
                        dlgItem.facebook = false;
                        dlgItem.exp = friend.nExp;
                        dlgItem.uiLabelLevel.text = friend.nLevel.ToString();
                        dlgItem.SetSizeUpPoint(friend.nMastery);
                        dlgItem.uiLabelName.text = friend.strNickName;
                        dlgItem.visit = true;
                        dlgItem.index = friend.strCharIndex;
                    }
                    UpdateItem(true);
                    break;
                case 3: // 페이스북 
                    // The Facebook tab only changes the title; the grid is not rebuilt here.
                    uiLabelTabName.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_FACEBOOK_FRIEND");
                    break;
            }
        }
    }
  
    void OnDragEnd(bool IsStart)
    {
		// Only the end of a drag loads more; the start call is ignored.
		if (IsStart)
		{
			return;
		}

        if (0 == m_nSelTab)
        {
            // -1이면 최초 통신
            if (-1 != m_nPage && m_listFriend.Count >= m_nTotalFriend)
            {
                return;
            }

            if (PFWebMgr.IsValid())
            {
                PFUIDataMgr.dlgWaitState.gameObject.SetActive(true);
            }
            // Incremented before sending so the request carries the new page number.
            m_nPage++;
            PFWebSendFriend.FriendList(m_nPage);
        }
    }

    // 검색 결과 얻었음...
    public void SearchResult(string strIndex, string strNickName = null, int nExp = 0, int nFoodMastery = 0)
    {
        // An empty index means no player was found: a popup shows the searched text and search
        // mode stays off.
        ResetItems();
        if (string.IsNullOrEmpty(strIndex))
        {
            PFUIDataMgr.dlgPopupSocialMsgOK.popType = 73;
            PFUIDataMgr.dlgPopupSocialMsgOK.SetText("[" + uiEditSearch.text + "] ");
            PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;
            m_IsSearch = false;
        }
        else
        {
            PFDlgFriendItem dlgItem = _GetItem();
            // Only exp is received, so the level is derived from the exp table.
            int nLevel = PFXmlMgr.Inst.m_xmlLvExp.GetLevel(nExp);
            dlgItem.facebook = false;
            dlgItem.index = strIndex;
            dlgItem.exp = nExp;
            dlgItem.uiLabelLevel.text = nLevel.ToString();
            dlgItem.SetSizeUpPoint(nFoodMastery);
            dlgItem.uiLabelName.text = strNickName;
            // visit false gives the row an add button instead of a visit button.
            dlgItem.visit = false;
            m_IsSearch = true;
        }
        UpdateItem(true);
    }

    public void DeleteItem(string strIndex)
    {
        // Removes the first matching friend; the break is needed because changing the list while
        // enumerating it would throw on the next step.
        foreach (S_Friend v in m_listFriend)
        {
            if (v.strCharIndex == strIndex)
            {
                m_listFriend.Remove(v);
                break;
            }
        }
        // Hides the first row with that index, then repositions without resetting the drag so the
        // scroll position stays.
        foreach (PFDlgFriendItem v in m_listItem)
        {
            if (v.index == strIndex)
            {
                v.gameObject.SetActive(false);
                break;
            }
        }
        uiGridItemList.Reposition();
        uiDragable.updateBound = true;
    }

    public void AddListItem(string strIndex, string strNickName, int nExp, int nFoodMastery, bool IsUpdate = false)
    {
        // 친구의 검색의 경우 친구 리스트에 추가 하지 않음.
        if (false == _Find(strIndex))
        {
            S_Friend friend;
            friend.strCharIndex = strIndex;
            friend.strNickName = (string.IsNullOrEmpty(strNickName)) ? strDefaultNickName : strNickName;
            friend.nLevel = PFXmlMgr.Inst.m_xmlLvExp.GetLevel(nExp);
            friend.nExp = nExp;
            friend.nMastery = nFoodMastery;
            friend.nGrade = 0;
            m_listFriend.Add(friend);
            // Resorting after each add keeps the list in CompFoodMastery order.
            m_listFriend.Sort(new CompFoodMastery());

            // 내가 친구 추가래를 하면 추천 리스트에서 지움.
            foreach ( S_Friend v in m_listRecommendFriend )
            {
                if ( v.strCharIndex == strIndex )
                {
                    m_listRecommendFriend.Remove(v);
                    break;
                }
            }
        }

        // After adding from a search result, m_nSelTab is set to -1 and the radio selection is
        // moved to -1 and back to 0, so the first tab can be rebuilt without the same-tab check
        // skipping it.
        if (m_IsSearch)
        {
            m_nSelTab = -1;
            uiRadioState.sel = -1;
            uiRadioState.sel = 0;
            m_IsSearch = false;
        }
        else if (IsUpdate)
        {
            uiGridItemList.Reposition();
            uiDragable.updateBound = true;
        }
    }

    /// <summary>
    /// Rebuilds friend rows from m_listFriend and passes false to UpdateItem, so the drag position
    /// is kept.
    /// </summary>
    public void UpdateFriendItem()
    {
        ResetItems();
        foreach (S_Friend friend in m_listFriend)
        {
            PFDlgFriendItem dlgItem = _GetItem();
            dlgItem.facebook = false;
            dlgItem.exp = friend.nExp;
            dlgItem.uiLabelLevel.text = friend.nLevel.ToString();
            dlgItem.SetSizeUpPoint(friend.nMastery);
            dlgItem.uiLabelName.text = friend.strNickName;
            dlgItem.visit = true;
            dlgItem.index = friend.strCharIndex;
        }
        UpdateItem(false);
    }

    /// <summary>
    /// Rebuilds recommend rows with add buttons (visit false) and resets the drag position.
    /// </summary>
    public void UpdateRecommendItem()
    {
        ResetItems();
        foreach (S_Friend friend in m_listRecommendFriend)
        {
            PFDlgFriendItem dlgItem = _GetItem();
            dlgItem.facebook = false;
            dlgItem.exp = friend.nExp;
            dlgItem.uiLabelLevel.text = friend.nLevel.ToString();
            dlgItem.SetSizeUpPoint(friend.nMastery);
            dlgItem.uiLabelName.text = (string.IsNullOrEmpty(friend.strNickName)) ? strDefaultNickName : friend.strNickName;
            dlgItem.visit = false;
            dlgItem.index = friend.strCharIndex;
        }
        UpdateItem(true);
    }

    /// <summary>
    /// Repositions the grid, optionally resets the drag, and always marks the drag bounds for
    /// recomputation.
    /// </summary>
    public void UpdateItem(bool IsResetDrag)
    {
        uiGridItemList.Reposition();
        if ( IsResetDrag )
        {
            uiDragable.Reset();
        }
        uiDragable.updateBound = true;
    }

    // 추천 리스트에 추가.
    public List<S_Friend> listRecommendFriend
    {
        get { return m_listRecommendFriend; }
    }
    /// <summary>
    /// Recommended players, ordered by CompFoodMastery and pruned by AddListItem when one becomes a
    /// friend.
    /// </summary>
    List<S_Friend> m_listRecommendFriend = new List<S_Friend>();
    public void AddRecommendItem(string strIndex, string strNickName, int nExp, int nFoodMastery)
    {
        // 자기 자신은 패스
        if( strIndex == PFMgr.Inst.m_Account.strIndex )
        {
            return;
        }

        // 테마인경우는 패스
        foreach ( S_Friend f in PFMgr.Inst.m_Friend.listTheme )
        {
            if ( f.strCharIndex == strIndex )
            {
                return;
            }
        }

        // _Find checks only m_listFriend, so existing friends are left out.
        if ( false == _Find(strIndex) )
        {
            S_Friend friend;
            friend.strCharIndex = strIndex;
            friend.strNickName = ( string.IsNullOrEmpty(strNickName) ) ? strDefaultNickName : strNickName;
            friend.nLevel = PFXmlMgr.Inst.m_xmlLvExp.GetLevel(nExp);
            friend.nExp = nExp;
            friend.nMastery = nFoodMastery;
            friend.nGrade = 0;
            m_listRecommendFriend.Add(friend);
            m_listRecommendFriend.Sort(new CompFoodMastery());
        }        
    }

    /// <summary>
    /// Hides every pooled row and clears the selection field directly, so no selection setter runs.
    /// </summary>
    public void ResetItems()
    {
        m_dlgSelect = null;
        foreach (PFDlgFriendItem v in m_listItem)
        {
            v.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Always stores the entry under the Facebook index, even when strCharIndex is empty; only a
    /// non-empty character index updates the first active row showing that Facebook index.
    /// </summary>
    public void SetDlgItem(string strFBIndex, string strCharIndex, string strName, int nExp, int nMastery)
    {
        S_Friend friend;
        friend.strCharIndex = strCharIndex;
        friend.strNickName = strName;
        friend.nLevel = PFXmlMgr.Inst.m_xmlLvExp.GetLevel(nExp);
        friend.nExp = nExp;
        friend.nMastery = nMastery;
        friend.nGrade = 0;
        m_hashFBCach[strFBIndex] = friend;

        if (!string.IsNullOrEmpty(strCharIndex))
        {
            // UI갱신
            foreach (PFDlgFriendItem v in m_listItem)
            {
                if (v.gameObject.activeSelf && strFBIndex == v.index)
                {
                    v.SetDlgItem(strCharIndex, strName, friend.nLevel, nExp, nMastery);
                    break;
                }
            }
        }
    }

    #region FriendSort

    /// <summary>
    /// Orders by mastery descending, then exp descending: mastery 5 comes before 3; with equal
    /// mastery 4, exp 900 comes before 700; equal mastery and exp give 0.
    /// </summary>
    public class CompFoodMastery : IComparer<S_Friend>
    {
        public int Compare(S_Friend lhs, S_Friend rhs)
        {
            if (lhs.nMastery < rhs.nMastery)
            {
                return 1;
            }
            else if (lhs.nMastery > rhs.nMastery)
            {
                return -1;
            }
            else
            {
                if (lhs.nExp < rhs.nExp)
                {
                    return 1;
                }
                else if (lhs.nExp > rhs.nExp)
                {
                    return -1;
                }                                
            }
            return 0;
        }
    }
    #endregion

    #region Function
    /// <summary>
    /// Returns the first hidden pooled row after activating it; if all are in use, creates a new
    /// one.
    /// </summary>
    PFDlgFriendItem _GetItem()
    {
        foreach (PFDlgFriendItem v in m_listItem)
        {
            if (!v.gameObject.activeSelf)
            {
                v.gameObject.SetActive(true);
                return v;
            }
        }

        // A new row is parented to the grid, placed at its origin, linked to the shared drag
        // control and added to the pool; if creation fails, null is returned.
        GameObject objResource = PFResource.FindUI("DlgSocialFriend_Item");
        GameObject obj = QUADELORMgr.Inst.AddDlgItem(objResource);
        if (null != obj)
        {
            PFDlgFriendItem dlg = obj.GetComponent<PFDlgFriendItem>();
            obj.hideFlags = HideFlags.DontSaveInEditor;
            obj.transform.parent = uiGridItemList.transform;
            obj.transform.localPosition = Vector3.zero;
            obj.SetActive(true);

            dlg.uiDragableItem.m_uiDragable = uiDragable;
            m_listItem.Add(dlg);
            return dlg;
        }

        return null;
    }    

    /// <summary>
    /// Linear search of m_listFriend by character index.
    /// </summary>
    bool _Find(string strIndex)
    {
        foreach (S_Friend v in m_listFriend)
        {
            if (v.strCharIndex == strIndex)
            {
                return true;
            }
        }
        return false;
    }        

    #endregion
}

#endregion
