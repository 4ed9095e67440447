/*
 * Warning popup shown from the instant cooking state dialog; confirming ends cooking for the
 * stored object ID at once. The caller sets popType, itemName, objectid and dlgInstantState before
 * showing it. OnEnable builds the message from the item name and the image-popup entry, and
 * OnDisable drops the dialog reference.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/Popup/DlgPopupInstantOverFlow")]
public class PFDlgPopupInstantOverFlow : MonoBehaviour
{
    public QUADELORLabel labelText;
    public QUADELORLabel labelConfirm;
    public QUADELORLabel labelNo;
    public QUADELORButton btnConfirm;
    public QUADELORButton btnNo;

    public QUADELORImage uiImageNPC;
    S_ImgPopupXml stPopupXml;

    QUADELORShow m_uiShow;
    string m_szItemName;
    int m_nObjectID;
    PFDlgInstantState m_dlgInstantState;

    bool m_IsLoadXML = false;

    public int popType
    { set 
        {
            // Remembers whether the entry was found; without it OnEnable leaves the message label
            // unchanged.
            if (m_IsLoadXML = PFXmlMgr.Inst.m_xmlImgPopup.GetData(value, out stPopupXml))
            {
                uiImageNPC.spriteName = PFUIDataMgr.FindNpcTalkImage(stPopupXml.eNpc);
                QUADELORWidget.ReSizeImageGreat(uiImageNPC, PFConfig.m_ptImageSizePopupNPC);
            }
        }
    }

    public PFDlgInstantState dlgInstantState { get { return m_dlgInstantState; } set { m_dlgInstantState = value; } }
    public QUADELORShow uiShow
    {
        get
        {
            if (null == m_uiShow)
            {
                m_uiShow = gameObject.GetComponent<QUADELORShow>();
            }

            return m_uiShow;
        }
    }
    public string itemName
    {
        set
        {
            m_szItemName = value;
        }
    }
    public int objectid { get { return m_nObjectID; } set { m_nObjectID = value; } }

    void Start()
    {
        labelConfirm.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_OK");
        labelNo.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_NO");
    }

    void OnEnable()
    {
        if (QUADELORMgr.Inst.load)
            return;

        PFUIDataMgr.dlgScreenEffect.Add(this.gameObject);
        PFSoundMgr.Inst.Play("12");

        if (m_IsLoadXML)
        {
            // The item name is wrapped in brackets and inline color markup ahead of the entry's
            // text.
            labelText.text = "[FF5050FF][" + m_szItemName + "][721D1DFF]" + PFXmlMgr.Inst.m_xmlText.GetText(stPopupXml.szText);
        }
    }

    void OnDisable()
    {
        // Skipped once QUADELORMgr is no longer valid; otherwise the reference is cleared, so each
        // showing must set dlgInstantState again.
        if (QUADELORMgr.IsValid() == false)
            return;

        m_dlgInstantState = null;
    }

    public void ShowWindow(bool IsShow)
    { uiShow.show = IsShow; }

    #region UICallbackEvents
    public void OnClickConfirm(GameObject go)
    {
        PFSoundMgr.Inst.Play("7");
        PFMgr.Inst.m_Instant.EndCooking(m_nObjectID);

        // The state dialog reference is null if none was set, in which case no progress refresh
        // happens.
        if (null != m_dlgInstantState)
        {
            m_dlgInstantState.ShowProgress();
        }

        ShowWindow(false);
    }

    public void OnClickNo(GameObject go)
    {
        PFSoundMgr.Inst.Play("6");

        ShowWindow(false);
    }
    #endregion
}
