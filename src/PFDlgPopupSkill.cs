/*
 * A skill guide popup that shows an NPC skill's icon and whether the skill is good or bad. The
 * option timer is paused while the popup is enabled and resumed when it is disabled. A check
 * toggle, whose state is the check image's active flag and which starts off in Awake, decides two
 * things on close: whether a follow-up OK popup appears, and whether the option's m_nHelpSkill
 * value is saved.
 */
using UnityEngine;


public class PFDlgPopupSkill : UnityEngine.MonoBehaviour
{
    public QUADELORShow uiShow;
    public QUADELORImage uiImageIcon;
    public QUADELORImage uiImageIconBG;
    public QUADELORLabel uiLabelType;
    public QUADELORLabel uiLabelText;
    public QUADELORLabel uiLabelTitle;
    public QUADELORLabel uiLabelCheck;
    public QUADELORImage uiImageCheck;

    /// <summary>
    /// Compared with the toggle's state on close. Nothing here changes it from false, so a save
    /// happens whenever the toggle is on at close.
    /// </summary>
    bool m_IsCheck = false;
    
    public E_NPC_SKILL skill
    {
        set
        {
            uiImageIcon.spriteName = PFSkillMgr.GetSkillIcon( value );
        }
    }

    public bool isGood
    {
        set
        {
            // True selects the good-skill background and text key; false selects the bad-skill
            // ones.
            uiImageIconBG.spriteName = ( value == true ) ?  "Ui_NPCEmployment_GoodSkil" : "Ui_NPCEmployment_BadSkil";
            if( value == true )
            {
                uiLabelType.text = PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_SKILL_GOOD" );
            }
            else
            {
                uiLabelType.text = PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_SKILL_BAD" );
            }
        }
    }

    void OnEnable()
    {
        if( QUADELORMgr.Inst.load )   //Frame 지연 처리
            return;

        PFUIDataMgr.dlgScreenEffect.Add( gameObject );
        // Paired with PlayTimer(true) in OnDisable, so the option timer stays paused only while
        // the popup is enabled.
        PFMgr.Inst.m_Option.PlayTimer( false );
    }
    void OnDisable()
    {
        // Returns before touching QUADELORMgr.Inst when the manager is not valid.
        if( !QUADELORMgr.IsValid() ) return;

        if( QUADELORMgr.Inst.load )   //Frame 지연 처리
            return;

        PFMgr.Inst.m_Option.PlayTimer( true );
    }

    void Awake()
    {
        uiLabelCheck.text = PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_SKILLGUIDE_CHECK" );
        uiLabelTitle.text = PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_SKILLGUIDE_TITLE" );
        uiImageCheck.gameObject.SetActive( false );
    }

    public void OnClickClose( GameObject go ) {
        if( !uiShow.show ) return;

        PFSoundMgr.Inst.Play( "6" );

        uiShow.show = false;

        // With the toggle off, closing opens the OK popup with the close-guide text.
        if( !uiImageCheck.gameObject.activeSelf )
        {
            PFUIDataMgr.dlgPopupOK.text = PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_SKILLGUIDE_CLOSE" );
            PFUIDataMgr.dlgPopupOK.uiShow.show = true;
        }

        if( m_IsCheck != uiImageCheck.gameObject.activeSelf )
        {
            // Stores 0 when the toggle is on and 1 when it is off, then persists the options.
            PFMgr.Inst.m_Option.m_nHelpSkill = !uiImageCheck.gameObject.activeSelf ? 1 : 0;
            PFMgr.Inst.m_Option.Save();
        }
    }

    void OnClickShow( GameObject go ) {
        PFSoundMgr.Inst.Play( "12" );

        // The check image's activeSelf is the toggle state itself, so flipping it is the whole
        // toggle.
        uiImageCheck.gameObject.SetActive( !uiImageCheck.gameObject.activeSelf );

        if( uiImageCheck.gameObject.activeSelf )
        {
            PFUIDataMgr.dlgPopupOK.text = PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_SKILLGUIDE_CHECK_DESC" );
            PFUIDataMgr.dlgPopupOK.uiShow.show = true;
        }
    }
}
