/*
 * Shows the help text for one mini game type and, when isPlay is set, starts that mini game once
 * the help is closed. While the help is shown for play, OnEnable hides the main UI and calls
 * PlayTimer(false). OnClickClose then asks the mini game manager to set up and show the game.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/Popup/DlgPopupMGTutorial")]
public class PFDlgPopupMGTutorial : MonoBehaviour {

    public E_MiniGame       m_eType;

    public QUADELORLabel       uiLabelText;

    bool                    m_IsPlay;

    QUADELORShow               m_uiShow = null;    

    public QUADELORShow uiShow {
        get {
            if (null == m_uiShow) {
                m_uiShow = GetComponent<QUADELORShow>();
            }
            return m_uiShow;
        }
    }

    public bool isPlay {
        set { m_IsPlay = value; }
    }

	// Use this for initialization
	void Start () {
        // Types without a case here leave the label text as it was set in the scene.
        switch (m_eType) {
            case E_MiniGame.Dough:
                uiLabelText.text = PFXmlMgr.Inst.m_xmlText.GetText(@"TEXT_HELP_MINIGAME_DOUGH");
                break;
            case E_MiniGame.GasStove:
                uiLabelText.text = PFXmlMgr.Inst.m_xmlText.GetText(@"TEXT_HELP_MINIGAME_GAS");
                break;
            case E_MiniGame.GetItem:
                uiLabelText.text = PFXmlMgr.Inst.m_xmlText.GetText(@"TEXT_HELP_MINIGAME_GETITEM");
                break;
            case E_MiniGame.Memory:
                uiLabelText.text = PFXmlMgr.Inst.m_xmlText.GetText(@"TEXT_HELP_MINIGAME_MEMORY");
                break;
            case E_MiniGame.CrazyHit:
                uiLabelText.text = PFXmlMgr.Inst.m_xmlText.GetText(@"TEXT_HELP_MINIGAME_TOUCH");
                break;
        }
	}

    void Awake() {
        // Repositions the dialog on Awake with GetPosition2Camera, using 800 by 480 and the source
        // camera width from PFConfig.
        transform.position = EVDAZOMath.GetPosition2Camera(800, 480, transform.position, PFConfig.m_fSrcCameraWidth);
    }

    void OnEnable() {
        if (QUADELORMgr.Inst.load) {
            return;
        }

        PFUIDataMgr.dlgScreenEffect.Add(gameObject);

        // isPlay must be set before the object is enabled, because it is read here and again on
        // close.
        if (m_IsPlay) {
            PFDlgMainUI.ShowWindowUI(false, false, true);
            PFMgr.Inst.m_Option.PlayTimer(false);
        }
        PFSoundMgr.Inst.Play("12");
    }    

    public void OnClickClose(GameObject go) {
        PFSoundMgr.Inst.Play("6");
        uiShow.show = false;

        if (m_IsPlay) {
            PFMgr.Inst.m_MiniGame.IsShowMiniGame(m_eType, E_FOOD_TYPE.E_FOOD_TOTAL, null, true);
            PFMgr.Inst.m_MiniGame.ShowMiniGame(true);
        }
    }
}
