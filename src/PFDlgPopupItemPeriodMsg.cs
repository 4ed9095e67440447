/*
 * Shows a one-button NPC message whose text key and NPC image come from the popup table entry
 * chosen by popType. The text is formatted with the name label's current text, so the caller sets
 * uiLabelName and popType before enabling. The confirm button only plays a sound and hides the
 * window.
 */
using UnityEngine;
using LitJson;

[AddComponentMenu("PizzaHolic/Popup/DlgPopupItemPeriodMsg")]
public class PFDlgPopupItemPeriodMsg : MonoBehaviour {

    public QUADELORLabel               uiLabelConfirm;
    public QUADELORLabel               uiLabelName;
    public QUADELORLabel               uiLabelText;    

    QUADELORShow                       m_uiShow        = null;
    public QUADELORImage               uiImageNPC      = null;

    private S_ImgPopupXml           stPopupXml;

    bool                            m_IsLoadXML = false;
    //------------------------------------------------
    public int popType {
        set {
            // The assignment records whether the lookup succeeded, so OnEnable leaves the text
            // unchanged when it failed.
            if (m_IsLoadXML = PFXmlMgr.Inst.m_xmlImgPopup.GetData(value, out stPopupXml)) {
                uiImageNPC.spriteName = PFUIDataMgr.FindNpcTalkImage(stPopupXml.eNpc);
                QUADELORWidget.ReSizeImageGreat(uiImageNPC, PFConfig.m_ptImageSizePopupNPC);
            }
        }
    }

    //------------------------------------------------
    public QUADELORShow uiShow {
        // Fetched from this object the first time it is read, then cached.
        get {
            if (null == m_uiShow) {
                m_uiShow = GetComponent<QUADELORShow>();
            }
            return m_uiShow;
        }
    }
    //------------------------------------------------
    void OnEnable() {
        if (QUADELORMgr.Inst.load) {
            return;
        }

        PFUIDataMgr.dlgScreenEffect.Add(gameObject);
        PFSoundMgr.Inst.Play( "12" );
        if (m_IsLoadXML) {
            // The name label's text fills the format's first placeholder.
            uiLabelText.text = string.Format(PFXmlMgr.Inst.m_xmlText.GetText(stPopupXml.szText), uiLabelName.text);
        }
    }

    //------------------------------------------------
    void Start () {
        uiLabelConfirm.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_OK");
    }

    //------------------------------------------------
    void Update () {
	}

    //------------------------------------------------
    //------------------------------------------------
    public void OnClickConfirm(GameObject go) {
        PFSoundMgr.Inst.Play( "7" );
        uiShow.show = false;
    }    
}
