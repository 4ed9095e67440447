/*
 * Represents one row of the friend dialog: it holds a character or Facebook index, shows photo,
 * level, mastery grade and name, and turns clicks into select, visit, add-friend or delete actions
 * on PFUIDataMgr.dlgFriend. Both the index and visit setters read m_IsFacebook, so facebook has to
 * be set before them, which is the order PFDlgFriend uses. Photos load lazily: a row flagged by
 * m_IsReqImage fetches its image in Update only while its collider overlaps the dialog's collider,
 * and Facebook rows release theirs when out of view.
 */
using UnityEngine;
#region Game.P31
/// <summary>
/// 친구 목록의 아이템
/// </summary>

public class PFDlgFriendItem : MonoBehaviour 
{    
    public QUADELORDragableItem uiDragableItem;
    public QUADELORTexture uiTexturePhoto;          // 얼굴 사진
    public QUADELORImage uiImageMastery;
    public QUADELORImage uiImageIconMastery;
    public QUADELORLabel uiLabelLevelTitle;
    public QUADELORLabel uiLabelLevel;
    public QUADELORLabel uiLabelMastery;
    public QUADELORLabel uiLabelName;      // 닉내임
    public QUADELORLabel uiLabelTitle;
    public QUADELORLabel uiLabelVisit;
    public QUADELORLabel uiLabelDelete;
    public GameObject goButtonVisit;
    public GameObject goButtonMyVisit;
    public QUADELORLabel uiLabelButton;    // 방문, 추가, 친구 초대 버튼


    public BoxCollider uiBoxCollider;
    /// <summary>
    /// Holds a character index, or a Facebook index when facebook is set.
    /// </summary>
    string m_strIndex = string.Empty;   // 검색용 인덱스
    /// <summary>
    /// Filled only by SetDlgItem; the Facebook branch of OnClickVisit sends it to the server.
    /// </summary>
    string m_strCharIndex = string.Empty;
    int m_nExp;

    bool m_IsVisit;
    bool m_IsFacebook;
    bool m_IsSearch; // 페이스북 검색용

    /// <summary>
    /// True when the photo still has to be fetched in Update.
    /// </summary>
    bool m_IsReqImage;
    /// <summary>
    /// Cook grade from SetSizeUpPoint, passed on when visiting.
    /// </summary>
    int m_nGrade;

    public string index
    {
        get { return m_strIndex; }
        set
        {
            // Assigning the current value does nothing, so a reused row given the same index keeps
            // its photo and skips the lookup.
            if ( m_strIndex != value )
            {
                m_strIndex = value;
                if (m_IsFacebook)
                {
                    // Uses a cached Facebook picture when there is one; otherwise it shows what
                    // SetImage returns and flags the photo for loading.
                    Material mtrl = PFMgr.Inst.m_TextureFB.Find(m_strIndex);
                    if (null != mtrl)
                    {
                        uiTexturePhoto.material = mtrl;
                        m_IsReqImage = false;
                    }
                    else
                    {
                        uiTexturePhoto.material = PFMgr.Inst.m_TextureFB.SetImage(m_strIndex, null);
                        m_IsReqImage = true;
                    }

                    // A cache hit fills the row at once and leaves search mode; a miss calls the
                    // dialog's SetDlgItem with empty values, which stores an empty cache entry and
                    // updates no row.
                    if (m_IsSearch)
                    {
                        S_Friend friend;
                        if ( PFUIDataMgr.dlgFriend.hashFBCach.TryGetValue(m_strIndex, out friend) )
                        {
                            SetDlgItem(friend.strCharIndex, friend.strNickName, friend.nLevel, friend.nExp, friend.nMastery);
                            m_IsSearch = false;
                        }
                        else
                        {
                            PFUIDataMgr.dlgFriend.SetDlgItem(m_strIndex, string.Empty, string.Empty, 0, 0);
                        }
                    }
                }
                else
                {
                    // Non-Facebook rows either use a cached texture sized pixel-perfect or show no
                    // material until Update fetches one.
                    Material mtrl = PFMgr.Inst.m_Texture.Find(m_strIndex);                    
                    if (null != mtrl)
                    {
                        uiTexturePhoto.material = mtrl;
                        m_IsReqImage = false;
                        uiTexturePhoto.MakePixelPerfect();
                    }
                    else
                    {
                        uiTexturePhoto.material = null;
                        m_IsReqImage = true;
                    }
                }
            }
        }
    }

    public int exp
    {
        get { return m_nExp; }
        set
        {
            m_nExp = value;
        }
    }

    public bool visit
    {
        get { return m_IsVisit; }
        set
        {
            // Button text: a non-Facebook row shows visit when true and add when false; a Facebook
            // row shows add when true and invite when false.
            m_IsVisit = value;
            if ( false == m_IsFacebook)
            {
                if (value)
                {
                    uiLabelButton.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_DO_VISIT");
                }
                else
                {
                    uiLabelButton.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ADD");
                }
            }
            else
            {
                if (value)
                {
                    uiLabelButton.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ADD");
                }
                else
                {
                    uiLabelButton.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_INVITE");
                }
            }
        }
    }

    public bool facebook
    {
        get { return m_IsFacebook; }
        set
        {
            // Facebook rows hide all level and mastery widgets and also switch on the cache lookup
            // in the index setter.
            bool IsVisible = !value;
            m_IsFacebook = value;
            m_IsSearch = value;
            uiImageIconMastery.gameObject.SetActive(IsVisible);
            uiLabelLevelTitle.gameObject.SetActive(IsVisible);
            uiImageMastery.gameObject.SetActive(IsVisible);
            uiLabelLevel.gameObject.SetActive(IsVisible);
            uiLabelMastery.gameObject.SetActive(IsVisible);
            uiLabelTitle.gameObject.SetActive(IsVisible);
        }
    }

    void Start()
    {
        uiLabelVisit.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_VISIT");
        uiLabelDelete.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_REMOVE_0");
    }

    void Update()
    {
        // Out of view, Facebook rows release their picture and flag it to be fetched again; other
        // rows keep their state.
        if (false == PFUIDataMgr.dlgFriend.uiBoxCollider.bounds.Intersects(uiBoxCollider.bounds))
        {
            if (m_IsFacebook)
            {
                PFMgr.Inst.m_TextureFB.ResetImage(m_strIndex);
                m_IsReqImage = true;
            }
            return;
        }

        // Loads the photo once when the row is in view, then clears the flag.
        if (m_IsReqImage)
        {
            uiTexturePhoto.material = PFWebSendChar.GetImage(m_strIndex);
            uiTexturePhoto.MakePixelPerfect();
            m_IsReqImage = false;
        }
    }

    void OnEnable()
    {
        if (QUADELORMgr.Inst.load)
        {
            return;
        }
        // Reused rows start with both visit buttons hidden, so no old selection shows.
        goButtonVisit.gameObject.SetActive(false);
        goButtonMyVisit.gameObject.SetActive(false);

    }
    void OnClickSelect(GameObject go)
    {
        // On the first tab outside search, selection uses selectMyItem; every other case uses
        // selectItem.
        if (0 == PFUIDataMgr.dlgFriend.selTab && false == PFUIDataMgr.dlgFriend.IsSearch)
        {
            if (PFUIDataMgr.dlgFriend.selectMyItem == this)
            {
                return;
            }

            PFSoundMgr.Inst.Play("10");
            PFUIDataMgr.dlgFriend.selectMyItem = this;
        }
        else
        {
            if (PFUIDataMgr.dlgFriend.selectItem == this)
            {
                return;
            }

            PFSoundMgr.Inst.Play("10");
            PFUIDataMgr.dlgFriend.selectItem = this;
        }
       
    }

    void OnClickVisit(GameObject go)
    {
        PFSoundMgr.Inst.Play("6");

        // Facebook rows act only when visit is true (add); the invite case does nothing here.
        if (m_IsFacebook)
        {
            if (m_IsVisit)
            {
                gameObject.SetActive(false);
                PFWebSendFriend.AddFriend(PFMgr.Inst.m_Account.strIndex, m_strCharIndex);
                // Mastery is read back from the label text, since the row keeps no separate
                // mastery field.
                PFUIDataMgr.dlgFriend.AddListItem(m_strCharIndex, uiLabelName.text, m_nExp, SIXCommon.TryToParserInt(uiLabelMastery.text), true);
                PFMgr.Inst.m_Quest.Update(E_Log.AddFriend, 0, 1);
            }
        }
        else
        {
            if (m_IsVisit)
            {
                // Visiting closes the whole dialog; a theme friend also advances the theme-visit
                // quest.
                PFUIDataMgr.dlgFriend.gameObject.SetActive(false);
                PFMgr.Inst.m_Friend.Visit(m_strIndex, uiLabelName.text, m_nGrade, SIXCommon.TryToParserInt(uiLabelLevel.text), m_nExp, SIXCommon.TryToParserInt(uiLabelMastery.text));
                if (PFMgr.Inst.m_Friend.IsThemeFriend(m_strIndex))
                {
                    PFMgr.Inst.m_Quest.Update(E_Log.VisitTheme, 0, 1);
                }
            }
            else
            {
                // Adding hides this row and tells the dialog to refresh layout only, through
                // IsUpdate true.
                gameObject.SetActive(false);
                PFWebSendFriend.AddFriend(PFMgr.Inst.m_Account.strIndex, m_strIndex);
                PFUIDataMgr.dlgFriend.AddListItem(m_strIndex, uiLabelName.text, m_nExp, SIXCommon.TryToParserInt(uiLabelMastery.text), true);
                PFMgr.Inst.m_Quest.Update(E_Log.AddFriend, 0, 1);
            }
        }
    }

    void OnClickDelete(GameObject go)
    {
        // While the delete popup is open, further delete clicks are ignored.
        if (PFUIDataMgr.dlgPopupFriendDelete.uiShow.show)
        {
            return;
        }

        PFSoundMgr.Inst.Play("6");
        PFUIDataMgr.dlgPopupFriendDelete.nickname = uiLabelName.text;
        PFUIDataMgr.dlgPopupFriendDelete.index = m_strIndex;
        PFUIDataMgr.dlgPopupFriendDelete.uiShow.show = true;
    }

    // 이 값은 friend 였다면 custom_food_mastery, theme였다면 custom_food_maestery_total 의 해당값.
    public void SetSizeUpPoint(int nSizeUpPoint)
    {
        // 요리마스터 갯수 ( 요리마스터 갯수가 0개=초심자, 1=일반, 2=중수, 3=상급자, 4=최고수 )
        m_nGrade = PFXmlMgr.Inst.m_xmlCookLvExp.GetCookLevel(nSizeUpPoint);
        // Grades 0 to 3 each have their own bar sprite; any other grade value uses the last one.
        switch (m_nGrade)
        {
            case 0: uiImageMastery.spriteName = "Ui_NPCEmployment_ClassBar_Helper"; break; // 초심자
            case 1: uiImageMastery.spriteName = "Ui_NPCEmployment_ClassBar_Common"; break;  // 일반
            case 2: uiImageMastery.spriteName = "Ui_NPCEmployment_ClassBar_Middle"; break;  // 중수
            case 3: uiImageMastery.spriteName = "Ui_NPCEmployment_ClassBar_HighRank"; break;  // 상급자
            default: uiImageMastery.spriteName = "Ui_NPCEmployment_ClassBar_TheBest"; break; // 최고수
        }
        
         uiLabelMastery.text = nSizeUpPoint.ToString();
         uiLabelTitle.text = PFConfig.GetCookGrade(m_nGrade);
    }

    // 검색 결과 정보를 UI에 설정함.    
    public void SetDlgItem(string strCharIndex, string strName, int nLevel, int nExp, int nMastery)
    {
        // An empty character index, as stored by a cache miss, leaves the row unchanged.
        if (string.IsNullOrEmpty(strCharIndex))
        {
            return;
        }
        m_strCharIndex = strCharIndex;
        exp = nExp;
        // Appends the name in parentheses to the current label, e.g. "A" becomes "A(B)".
        uiLabelName.text += "(" + strName + ")";
        uiLabelLevel.text = nLevel.ToString();
        SetSizeUpPoint(nMastery);
        // Shows the level and mastery widgets that the facebook setter hid.
        uiImageIconMastery.gameObject.SetActive(true);
        uiLabelLevelTitle.gameObject.SetActive(true);        
        uiImageMastery.gameObject.SetActive(true);
        uiLabelLevel.gameObject.SetActive(true);
        uiLabelMastery.gameObject.SetActive(true);
        uiLabelTitle.gameObject.SetActive(true);
        // On a Facebook row this makes the button read add.
        visit = true;
        
    }    
}       //PFDlgFriendItem
#endregion
