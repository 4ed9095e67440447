/*
 * Message popup with a close button and a shop link button. The caller sets popType, which loads
 * the NPC image and message text key, sets id, and calls SetText to build the message. The link
 * button jumps to the interior item link for the stored id, closes the food state, NPC employment,
 * meat shop and material shop dialogs when they exist and are active, and then hides itself.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/Popup/DlgPopupYesNoLink")]
public class PFDlgPopupYesNoLink : MonoBehaviour
{
    // Label
    public QUADELORLabel m_labelText = null;
    public QUADELORLabel uiLabelConfirm;
    public QUADELORLabel uiLabelLink;

    // Private member data
    QUADELORShow m_uiShow = null;

    int m_nID = 0;

    public QUADELORImage uiImageNPC;
    S_ImgPopupXml stPopupXml;
    bool m_IsLoadXML = false;

    public int popType
    {
        set
        {
            // If the lookup fails, m_IsLoadXML stays false and SetText leaves the label as it was.
            m_IsLoadXML = PFXmlMgr.Inst.m_xmlImgPopup.GetData(value, out stPopupXml);
            if (m_IsLoadXML == true)
            {
                uiImageNPC.spriteName = PFUIDataMgr.FindNpcTalkImage(stPopupXml.eNpc);
                QUADELORWidget.ReSizeImageGreat(uiImageNPC, PFConfig.m_ptImageSizePopupNPC);
            }
        }
    }
    public QUADELORShow uiShow
    {
        get
        {
            if (null == m_uiShow)
            {
                m_uiShow = GetComponent<QUADELORShow>();
            }

            return m_uiShow;
        }
    }

    public int id
    {
        set { m_nID = value; }
    }

    void OnEnable()
    {
        if (QUADELORMgr.Inst.load)
        {
            return;
        }

        PFUIDataMgr.dlgScreenEffect.Add(gameObject);

        PFSoundMgr.Inst.Play("12");
    }

    void Start()
    {
        uiLabelConfirm.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_CLOSE");
        uiLabelLink.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_GOSHOP");
    }

    public void OnClickLink(GameObject go)
    {
        // The sound plays before the show check, so it sounds even when the popup is hidden.
        PFSoundMgr.Inst.Play("7");

        if (true != uiShow.show)
        {
            return;
        }

        PFUIDataMgr.Move2Link(E_Link.InteriorItem, m_nID);

        // Each check reads the stored field first, so a dialog that was never assigned is skipped
        // before its property and active state are read.
        if (null != PFUIDataMgr.m_dlgFoodState &&
            PFUIDataMgr.dlgFoodState.gameObject.activeSelf == true)
        {
            PFUIDataMgr.dlgFoodState.ShowWindow(false);
        }

        if (null != PFUIDataMgr.m_dlgNPCEmployment &&
            PFUIDataMgr.dlgNPCEmployment.gameObject.activeSelf == true)
        {
            PFUIDataMgr.dlgNPCEmployment.gameObject.SetActive(false);
        }

        if (null != PFUIDataMgr.m_dlgMeatShop &&
            PFUIDataMgr.dlgMeatShop.gameObject.activeSelf == true)
        {
            PFUIDataMgr.dlgMeatShop.gameObject.SetActive(false);
        }

        if (null != PFUIDataMgr.m_dlgMaterialShop &&
            PFUIDataMgr.dlgMtrlShop.gameObject.activeSelf == true)
        {
            PFUIDataMgr.dlgMtrlShop.gameObject.SetActive(false);
        }


        uiShow.show = false;
    }

    public void OnClickConfirm(GameObject go)
    {
        PFSoundMgr.Inst.Play("7");

        if (true != uiShow.show)
        {
            return;
        }

        uiShow.show = false;
    }

    public void SetText(string szMsg)
    {
        if (m_IsLoadXML == true)
        {
            // The caller's text goes in front of the XML message with its own colour tag: "Oven"
            // becomes "[FF5050FF]Oven [721D1DFF]" followed by the looked-up text.
            m_labelText.text = "[FF5050FF]" + szMsg + " [721D1DFF]" + PFXmlMgr.Inst.m_xmlText.GetText(stPopupXml.szText);
        }
    }
}
