/*
 * Runs the top and bottom bars shown while visiting a friend. Awake moves both bars from an
 * 800x480 layout to the current camera. OnEnable fills level, mastery, nickname, grade, portrait
 * and grade badge from the Friend manager's visitData record, opens the simple help and shows or
 * hides the recommend group. Update keeps the help-point and recommend-point labels in step with
 * the user's values. The button handlers toggle the interior view, open the friend dialog, leave
 * through the loading scene or open the recommend popup. m_IsInteriorView links OnClickChange and
 * OnDisable.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/UI/DlgFriendMainUI")]
public class PFDlgFriendMainUI : MonoBehaviour
{
	public GameObject goTop;
	public GameObject goBottom;
    public QUADELORLabel uiLabelLevel;					/** 레벨 */
    public QUADELORLabel uiLabelCookLevel;				/** 요리니스 레벨 */
    public QUADELORLabel uiLabelNickName;				/** 닉네임 */
    public QUADELORLabel uiLabelGrade = null;
    public QUADELORLabel uiLabelHelpPoint;				/** HP(Help Point) */
    public QUADELORLabel uiLabelFixedCount = null;
    public QUADELORTexture uiTexture;
    public QUADELORImage uiImageTextFriend = null;
    public QUADELORImage uiImageMasteryGrade = null;
    public QUADELORLabel uiLabelRecommend;
    public QUADELORLabel uiLabelRecommendTitle;
    public GameObject goRecommend;

    /// <summary>
    /// Holds the view that OnClickChange last requested. OnDisable sets it back to true only when
    /// the UI manager is valid. After the dialog is hidden and shown again, the next click
    /// therefore asks for the non-interior view.
    /// </summary>
    bool m_IsInteriorView = true;
    
	// Use this for initialization
	void Start ()
    {
        // Start runs once, so these captions stay in the language that was active when the
        // component first ran.
        uiLabelFixedCount.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_REMAIN_POINT");
        uiLabelRecommendTitle.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_RECOMMEND_TITLE");
        // Korean has its own title sprite, and Eng, Jpn and Chi share the English one. Any other
        // language value leaves the sprite set in the scene unchanged.
        switch (PFResource.m_eLanguage)
        {
            case E_LANGUAGE.Kor:
                {
                    uiImageTextFriend.spriteName = "Ui_Social_Friend_Font";
                } break;

            case E_LANGUAGE.Eng:
                {
                    uiImageTextFriend.spriteName = "Ui_Social_Friend_Font_Eng";
                } break;

            case E_LANGUAGE.Jpn:
                {
                    uiImageTextFriend.spriteName = "Ui_Social_Friend_Font_Eng";
                } break;

            case E_LANGUAGE.Chi:
                {
                    uiImageTextFriend.spriteName = "Ui_Social_Friend_Font_Eng";
                } break;
        } // switch
        // Resizes the widget to the chosen sprite's native size, because the Korean and English
        // sprites can differ in size.
        uiImageTextFriend.MakePixelPerfect();
    }
	
	// Update is called once per frame
	void Update()
    {
        // Uses the label's own text as the cached value and rewrites it only when the parsed
        // number differs. For example, a label showing "12" with hp 13 becomes "13", and a
        // matching value costs no string assignment.
        if (PFMgr.Inst.m_User.hp != SIXCommon.TryToParserInt(uiLabelHelpPoint.text))
        {
            uiLabelHelpPoint.text = PFMgr.Inst.m_User.hp.ToString();
        }
        
        if (PFMgr.Inst.m_User.rp != SIXCommon.TryToParserInt(uiLabelRecommend.text))
        {
            uiLabelRecommend.text = PFMgr.Inst.m_User.rp.ToString();
        } // if
	}

	void Awake()
	{
		// Converts the scene position, authored for an 800x480 screen, into the current camera's
		// space using PFConfig.m_fSrcCameraWidth. Awake runs once per component, so the move is
		// not applied twice.
		goTop.transform.position = EVDAZOMath.GetPosition2Camera(800f, 480f, goTop.transform.position, PFConfig.m_fSrcCameraWidth);
		goBottom.transform.position = EVDAZOMath.GetPosition2Camera(800f, 480f, goBottom.transform.position, PFConfig.m_fSrcCameraWidth);
	}

    void OnEnable()
    {
        // Skips filling while the UI manager is loading. OnDisable makes the same check before
        // closing the help, so opening and closing stay paired.
        if (QUADELORMgr.Inst.load)
        {
            return;
        } // if
        
        S_Friend stFriend = PFMgr.Inst.m_Friend.visitData;
        // A char index of "0" means there is no visit target. Returning here keeps whatever values
        // the labels had before.
        if ("0" == stFriend.strCharIndex)
        {
            return;
        } // if

        uiLabelLevel.text = stFriend.nLevel.ToString();
        uiLabelCookLevel.text = stFriend.nMastery.ToString();
        uiLabelNickName.text = stFriend.strNickName;
        uiLabelGrade.text = PFConfig.GetCookGrade(stFriend.nGrade);
        uiTexture.material = PFWebSendChar.GetImage(stFriend.strCharIndex);
        uiTexture.MakePixelPerfect();

        // The sprite suffix is nGrade plus one, so nGrade 0 selects
        // "Ui_State_Lv_MasteryInfo_Grade1".
        uiImageMasteryGrade.spriteName = "Ui_State_Lv_MasteryInfo_Grade" + (stFriend.nGrade+1).ToString();

        // The help opened here is closed in OnDisable, unless the manager is loading or invalid.
        PFMgr.Inst.m_Help.ShowHelpSimple(30);

        // Friends for which IsThemeFriend returns true get no recommend group. All others show it.
        if (PFMgr.Inst.m_Friend.IsThemeFriend(stFriend.strCharIndex))
        {
            goRecommend.SetActive(false);
        } // if
        else
        {
            goRecommend.SetActive(true);
        } // else
    }
    
    void OnDisable()
    {
        // If the UI manager is not valid, nothing is reset, not even the view flag.
        if (!QUADELORMgr.IsValid())
        {
            return;
        } // if
        
        m_IsInteriorView = true;
        
        if (QUADELORMgr.Inst.load)
        {
            return;
        } // if
        
        PFMgr.Inst.m_Help.CloseHelpSimple();
    }

    void OnClickChange(GameObject go)
    {
    	// The sound is picked from the state before the toggle. The flipped flag is then what
    	// ChangeView receives, so the first click after enabling requests false.
    	PFSoundMgr.Inst.Play(m_IsInteriorView == false ? "2" : "2-1");
    	m_IsInteriorView = !m_IsInteriorView;
        PFData.Inst.sceneInterior.ChangeView(m_IsInteriorView, false);
    }

	void OnClickFriend(GameObject go)
	{
		PFSoundMgr.Inst.Play("4");
		
        // Activating the friend dialog's object runs that dialog's own OnEnable.
        PFUIDataMgr.dlgFriend.gameObject.SetActive(true);
	}

    void OnClickReturn(GameObject go)
    {
    	PFSoundMgr.Inst.Play("7");
        // Leaves by changing to "SceneWebLoading" rather than by deactivating this dialog.
        PFMgr.Inst.ChangeView("SceneWebLoading", false);
    }

    void OnClickRecommnd(GameObject go)
    {
        // Ignores clicks while the recommend popup is already up, before any sound plays.
        if (PFUIDataMgr.dlgPopupRecommend.uiShow.show)
        {
            return;
        } // if
        
    	PFSoundMgr.Inst.Play("7");
        
        // A recommend-point value of zero or less shows the failure popup. Otherwise the message
        // is formatted with the nickname label that OnEnable filled.
        if (0 >= PFMgr.Inst.m_User.rp)
        {
            PFUIDataMgr.dlgPopupOK.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_RECOMMEND_FAILED");
            PFUIDataMgr.dlgPopupOK.text2 = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_RECOMMEND_FAILED_COMMENT");
            
            PFUIDataMgr.dlgPopupOK.uiShow.show = true;
        } // if
        else
        {
            PFUIDataMgr.dlgPopupRecommend.uiLabelText.text = string.Format(PFXmlMgr.Inst.m_xmlText.GetText("TEXT_RECOMMEND_MSG"), uiLabelNickName.text);
            PFUIDataMgr.dlgPopupRecommend.uiShow.show = true;
        } // else
    } // function 'OnClickRecommnd'
}
