/*
 * Tells the player that a mastery grade needs a higher NPC level, showing the current and the next
 * grade with a label and a badge image. The caller sets grade, npcLv and dlg. The employee button
 * opens the NPC employment dialog and hides both this popup and the PFDlgMainFood dialog passed
 * in; close only hides this popup.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/Popup/DlgPopupMasteryLock")]
public class PFDlgPopupMasteryLock : MonoBehaviour {

    public QUADELORLabel               labelText1;
    public QUADELORLabel               labelText2;
    public QUADELORLabel               labelText3;
    public QUADELORLabel               labelBtn1;
    public QUADELORLabel               labelBtn2;
    
    public QUADELORLabel               labelPreGrade;
    public QUADELORLabel               labelNextGrade;

    public QUADELORImage               imagePreGrade;
    public QUADELORImage               imageNextGrade;

    private QUADELORShow               m_uiShow;
    private PFDlgMainFood           m_dlg;

    //--------------------------------------
    public QUADELORShow uiShow {
        get {
            if (m_uiShow == null) {
                m_uiShow = this.gameObject.GetComponent<QUADELORShow>();
            }
            return m_uiShow;
        }
    }

    //--------------------------------------
    public int grade {
        // Fills the next-grade slot; npcLv fills the previous-grade slot with the same helper.
        set { _SetGrade(value, labelNextGrade, imageNextGrade); }
    }

    //--------------------------------------
    public int npcLv {
        set { _SetGrade(value, labelPreGrade, imagePreGrade); }
    }

    //--------------------------------------
    public PFDlgMainFood dlg {
        set {
            m_dlg = value;
        }
    }
    
	//--------------------------------------
	void Start () {
        labelText1.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_REQLV_TEXT1");
        labelText2.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_REQLV_TEXT2");
        labelText3.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_REQLV_TEXT3");
        labelBtn1.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_REQLV_TEXT4");
        labelBtn2.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_CLOSE");
	}

    //--------------------------------------
    void OnEnable() {
        if (QUADELORMgr.Inst.load) {
            return;
        }

        PFSoundMgr.Inst.Play("12");
        PFUIDataMgr.dlgScreenEffect.Add(gameObject);
    }

    //--------------------------------------
    public void OnClickEmployee(GameObject go) {
        PFSoundMgr.Inst.Play("7");
        if (uiShow.show == false) {
            return;
        }

        PFUIDataMgr.dlgNPCEmployment.show = true;
        uiShow.show = false;

        // m_dlg must have been set through dlg before this button is used.
        m_dlg.ShowWindow(false);        
    }

    //--------------------------------------
    public void OnClickClose(GameObject go) {
        // Unlike the employee button, the sound plays only after the show check passes.
        if (uiShow.show == false) {
            return;
        }
        PFSoundMgr.Inst.Play("6");
        uiShow.show = false;
    }

    //--------------------------------------
    private void _SetGrade(int nGrade, QUADELORLabel pLabel, QUADELORImage pImage) {
        pLabel.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_GRADE_" + PFConfig.m_strClass[nGrade]);
        pImage.spriteName = @"Ui_State_Lv_MasteryInfo_Grade" + (nGrade + 1).ToString();
    }
}
