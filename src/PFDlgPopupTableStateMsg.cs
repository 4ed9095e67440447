/*
 * Confirmation popup for a food table action. Before it is shown the caller sets the table index,
 * the action type, the cash cost, the parent table state dialog and popType, which loads an image
 * popup XML entry for the NPC picture and message text. On confirm it removes the table item or
 * completes it quickly, then hides both this popup and the parent. When the action is refused it
 * opens the shared OK popup with a matching popup type and skips the parent reset.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/Popup/DlgPopupTableStateMsg")]
public class PFDlgPopupTableStateMsg : MonoBehaviour
{
    // Label
    public QUADELORLabel m_labelMsg = null;
    public QUADELORLabel uiLabelYes;
    public QUADELORLabel uiLabelNo;

    // Private member data
    QUADELORShow m_uiShow = null;

    int m_nObjectIndex = 0;
    int m_nCash = 0;

    /// <summary>
    /// Only Remove and Quick are acted on; any other value just closes the popups on confirm.
    /// </summary>
    E_FoodState m_eType = E_FoodState.Remove;
    PFDlgPopupTableState m_dlgTableState = null;

    public QUADELORImage uiImageNPC;
    S_ImgPopupXml stPopupXml;
    bool m_IsLoadXML = false;

    public int popType
    {
        set
        {
            // The lookup result is kept because OnEnable only sets the message text when it
            // succeeded, so popType must be set before the popup is enabled for its text to
            // appear.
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
            // Looked up once and cached on first access.
            if (null == m_uiShow)
            {
                m_uiShow = GetComponent<QUADELORShow>();
            }

            return m_uiShow;
        }
    }

    public int index
    {
        set { m_nObjectIndex = value; }
    }

    public E_FoodState type
    {
        set { m_eType = value; }
    }

    public PFDlgPopupTableState dlg
    {
        set { m_dlgTableState = value; }
    }

    public int cash
    {
        get { return m_nCash; }
        set { m_nCash = value; }
    }

    // Use this for initialization
    void Start()
    {
        uiLabelYes.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_YES");
        uiLabelNo.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_NO");
    }

    void OnEnable()
    {
        if (QUADELORMgr.Inst.load)
        {
            return;
        }

        PFUIDataMgr.dlgScreenEffect.Add(gameObject);

        PFSoundMgr.Inst.Play("12");

        if (m_IsLoadXML == true)
        {
            m_labelMsg.text = PFXmlMgr.Inst.m_xmlText.GetText(stPopupXml.szText);
        }
    }

    public void OnClickConfirm(GameObject go)
    {
        // Confirm depends on the parent dialog being shown, not this popup's own flag, which is
        // what cancel checks.
        if (true != m_dlgTableState.uiShow.show)
        {
            return;
        }

        switch (m_eType)
        {
            case E_FoodState.Remove:
                {
                    _RemoveItem();
                }
                break;

            case E_FoodState.Quick:
                {
                    _QuickComplete();
                }
                break;
        }

        // The confirm sound plays only when a GameObject is passed, so a call with null confirms
        // silently.
        if (null != go)
        {
            PFSoundMgr.Inst.Play("7");
        }

        uiShow.show = false;
        // Both dialogs close even when the action was refused and the OK popup was opened.
        m_dlgTableState.uiShow.show = false;
    }

    public void OnClickCancel(GameObject go)
    {
        if (true != uiShow.show)
        {
            return;
        }

        PFSoundMgr.Inst.Play("6");
        uiShow.show = false;
    }

    void _RemoveItem()
    {
        // On a failed delete it plays a sound, shows the FoodTableDeleteFailed popup and returns
        // before resetting the parent.
        if (PFMgr.Inst.m_FoodTable.DeleteFoodTable(m_nObjectIndex) == false)
        {
            PFSoundMgr.Inst.Play("26");
            PFUIDataMgr.dlgPopupSocialMsgOK.popType = (int)E_POPUP.FoodTableDeleteFailed;
            PFUIDataMgr.dlgPopupSocialMsgOK.SetText(string.Empty);
            PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;
            return;
        }

        // On success the parent is reset and, when it has a food table object, that table's
        // progress display is refreshed.
        m_dlgTableState.Reset();

        if (null != m_dlgTableState.objFoodTable)
        {
            m_dlgTableState.objFoodTable.ShowProgress();
        }
    }

    void _QuickComplete()
    {
        // When cash is short the OK popup shows the shortfall: with 30 cash and a cost of 50 the
        // price is 20 with LackCash1.
        if (PFMgr.Inst.m_User.cash < m_nCash)
        {
            PFUIDataMgr.dlgPopupSocialMsgOK.price = (m_nCash - PFMgr.Inst.m_User.cash);
            PFUIDataMgr.dlgPopupSocialMsgOK.popType = (int)E_POPUP.LackCash1;
            PFUIDataMgr.dlgPopupSocialMsgOK.SetText(string.Empty);
            PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;
            return;
        }

        // Spends the stored cash cost to finish the table at the stored index.
        PFMgr.Inst.m_FoodTable.AllSell(m_nObjectIndex, m_nCash);

        m_dlgTableState.Reset();

        if (null != m_dlgTableState.objFoodTable)
        {
            m_dlgTableState.objFoodTable.ShowProgress();
        }
    }
}
