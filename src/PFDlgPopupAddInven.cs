/*
 * Popup that offers to expand the food inventory for cash. Callers set popType, cash and cashTab
 * before showing it, and OnEnable picks the cash or food image from cashTab. OnClickOpen checks
 * the user's cash, then opens either a confirm popup holding a reference back here or a failure
 * message. AddInven is the purchase itself: it charges cash (nothing during the tutorial), adds
 * three slots, records the unlock and reports to the server.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/Popup/DlgPopupAddInven")]
public class PFDlgPopupAddInven : MonoBehaviour
{

    public QUADELORLabel labelText;
    public QUADELORLabel labelCash;
    public QUADELORLabel labelQuick;
    public QUADELORLabel labelClose;
    public QUADELORLabel labelFoodMastery;

    int m_nCash;
    QUADELORShow m_uiShow;
    bool m_IsCashTab;

    public QUADELORImage   uiImageNPC;
    public QUADELORImage   uiImageCash;
    public QUADELORImage   uiImageFood;

    private S_ImgPopupXml stPopupXml;

    public int popType
    {
        set
        {
            // If no popup data is found, stPopupXml keeps its previous value, and SetText then
            // uses that value.
            if (PFXmlMgr.Inst.m_xmlImgPopup.GetData(value, out stPopupXml))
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

    public int cash
    {
        set
        {
            // This cost is also used for the shortage check and the charge in AddInven.
            m_nCash = value;
            labelCash.text = m_nCash.ToString();
        }
    }

    public bool cashTab
    {
        get { return m_IsCashTab; }
        set
        {
            m_IsCashTab = value;
            // Changing the tab relabels both buttons right away.
            _SetButtonText();
        }
    }

    private void OnEnable()
    {
        if (QUADELORMgr.Inst.load)
        {
            return;
        }

        PFUIDataMgr.dlgScreenEffect.Add(gameObject);
        PFSoundMgr.Inst.Play("12"); //!< T.O 팝업 사운드

        // The image is chosen only at enable time, so cashTab must be set before the popup is
        // shown.
        uiImageCash.gameObject.SetActive(m_IsCashTab);
        uiImageFood.gameObject.SetActive(false == m_IsCashTab);
    }

    public void OnClickClose(GameObject go)
    {
        if (false == uiShow.show)
        {
            return;
        }

        uiShow.show = false;
        PFSoundMgr.Inst.Play("6");
    }

    public void OnClickOpen(GameObject go)
    {
        PFSoundMgr.Inst.Play("7");
        if (PFMgr.Inst.m_User.cash < m_nCash)
        {
            // The shortage message gets the missing amount; for example, a cost of 50 with 30 cash
            // gives 20.
            PFUIDataMgr.dlgPopupSocialMsgOK.price = m_nCash - PFMgr.Inst.m_User.cash;
            PFUIDataMgr.dlgPopupSocialMsgOK.popType = (int)E_POPUP.LackCash0;
            PFUIDataMgr.dlgPopupSocialMsgOK.SetText(string.Empty);
            PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;
            return;
        }

        if(PFMgr.Inst.m_FoodInven.IsEnableIncreaseInven())
        {
            //!< TIP: 우선 다이얼로그를 띄워주기로 했다
            PFUIDataMgr.dlgPopupAddInvenMsg.dlg         = this;
            PFUIDataMgr.dlgPopupAddInvenMsg.popType     = (int)E_POPUP.UnlockFoodInven;
            PFUIDataMgr.dlgPopupAddInvenMsg.uiShow.show = true;
        }
        else
        {
            //!< TIP: 불가능 다이어로그를 띄운다
            PFUIDataMgr.dlgPopupSocialMsgOK.popType = (int)E_POPUP.ExpandFoodInvenFailed;
            PFUIDataMgr.dlgPopupSocialMsgOK.SetText(string.Empty);
            PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;
        }

        // Both paths that pass the cash check close this popup. The shortage path returns earlier
        // and leaves it open.
        gameObject.SetActive(false);
    }

    void _SetButtonText()
    {
        if (m_IsCashTab)
        {
            labelQuick.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ADDINVEN_CASH");
            labelClose.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_CLOSE");
        }
        else
        {
            labelQuick.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_QUICK_OPEN");
            labelClose.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_NO");
        }
    }

    public void AddInven()
    {
        // During the tutorial nothing is charged and 0 is reported as paid.
        PFMgr.Inst.m_User.UpdateCash(PFMgr.Inst.m_Tutorial.play ? 0 : -m_nCash);
        PFMgr.Inst.m_FoodInven.IncreseInventory(3);

        //!< 서버 전송
        S_Reward_Unlock stUnlock;
        stUnlock.eType      = E_Reward.IncreaseFoodInven;
        stUnlock.nItemID    = 0;
        PFMgr.Inst.m_Reward.AddRewardUnlock(stUnlock);
        PFWebSendFoodInven.SlotExtend(PFMgr.Inst.m_FoodInven.activeslot, PFMgr.Inst.m_User.cash, PFMgr.Inst.m_Tutorial.play ? 0 : m_nCash);
    }

    public void SetText(string szMsg)
    {
        // The caller's text comes first, followed by the text named by the popup data, so popType
        // must be set before this call.
        labelText.text = szMsg + PFXmlMgr.Inst.m_xmlText.GetText(stPopupXml.szText);
    }
}
