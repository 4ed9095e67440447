/*
 * Confirmation popup for upgrading a main food slot. SetData must run first: it stores the owner
 * dialog and its index and fills the before and after grade sprites and labels, the price and the
 * duration from the place's item and its upgrade record. OnClickConfirm closes the popup, checks
 * money, maximum grade and required cook level for the stored index, and either starts the upgrade
 * and closes the owner window or shows the OK popup for the failed check. _SetTime formats the
 * upgrade duration in seconds into hour, minute and second parts.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/Popup/DlgPopupUpgrade")]
public class PFDlgPopupUpgrade : MonoBehaviour
{
    // UI
    public QUADELORLabel m_labelBefore = null;
    public QUADELORLabel m_labelAfter = null;
    public QUADELORLabel m_labelPrice = null;
    public QUADELORLabel m_labelTime = null;
    public QUADELORLabel m_labelText = null;
    public QUADELORLabel uiLabelYes;
    public QUADELORLabel uiLabelNo;
    public QUADELORImage m_imageBefore = null;
    public QUADELORImage m_imageAfter = null;

    // Private member data
    QUADELORShow m_uiShow = null;
    PFDlgMainFood m_dlg = null;
    /// <summary>
    /// Set only in SetData when an upgrade record was found for the owner's index.
    /// </summary>
    int m_nIndex = 0;

    // Properties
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
        uiLabelYes.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_YES");
        uiLabelNo.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_NO");
    }

    public void OnClickConfirm(GameObject go)
    {
        PFSoundMgr.Inst.Play("7");

        // The popup closes before the checks, so a failure popup appears with this one already
        // hidden.
        uiShow.show = false;

        S_Upgrade pData = PFMgr.Inst.m_MainFood.FindUpgrade(m_nIndex);

        // With no upgrade record nothing else happens beyond the sound and closing.
        if (null != pData)
        {
            // Total stands for "no failure". Each later failing check overwrites the earlier one,
            // so required level wins over max grade, which wins over money: short of money and
            // below the required level shows UpgradeReqLv.
            E_POPUP ePopup = E_POPUP.Total;

            if (PFMgr.Inst.m_User.money < pData.stXml.nPrice)
            {
                ePopup = E_POPUP.LackMoney1;
            }

            // The effective grade is the upgrade level plus added mastery; reaching the configured
            // maximum blocks the upgrade.
            if (PFXmlMgr.Inst.m_xmlConfig.m_nMaxGrade <= (pData.nLv + pData.nAddMastery))
            {
                ePopup = E_POPUP.UpgradeMaxLv;
            }

            if (pData.stXml.nReqLv > PFMgr.Inst.m_FoodMastery.cooklv)
            {
                ePopup = E_POPUP.UpgradeReqLv;
            }

            if (ePopup == E_POPUP.Total)
            {
                // Starts the upgrade for the owner dialog's index and hides the owner window.
                PFMgr.Inst.m_MainFood.SetStartUpgrade(m_dlg.index);
                m_dlg.ShowWindow(false);
            }
            else
            {
                PFUIDataMgr.dlgPopupSocialMsgOK.popType = (int)ePopup;
                PFUIDataMgr.dlgPopupSocialMsgOK.SetText(string.Empty);
                PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;
            }
        }
    }

    public void OnClickClose(GameObject go)
    {
        if (true != uiShow.show)
        {
            return;
        }

        PFSoundMgr.Inst.Play("6");
        uiShow.show = false;
    }

    public void SetData(PFDlgMainFood pObject)
    {
        m_dlg = pObject;

        S_Place stPlace;

        // Place, item and upgrade record must all be found; if any lookup fails the labels and the
        // stored index keep their earlier values.
        if (PFMgr.Inst.m_Interior.GetPlaceData(pObject.index, out stPlace))
        {
            S_ItemXML stItem;

            if (PFXmlMgr.Inst.m_xmlItem.GetItem(stPlace.nId, out stItem))
            {
                S_Upgrade pData = PFMgr.Inst.m_MainFood.FindUpgrade(pObject.index);

                if (null != pData)
                {
                    m_nIndex = pObject.index;

                    // The current grade is the item's required cook level plus added mastery. With
                    // required level 1 and mastery 1, nNow is 2: sprites use Lv3 and Lv4 and grade
                    // names use m_strClass[2] and [3], so m_strClass needs at least nNow + 2
                    // entries.
                    int nNow = (stItem.nReqCookLv + pData.nAddMastery);

                    m_imageBefore.spriteName = "Ui_MainFood_Tab_BtnLv" + (nNow + 1) + "_01";
                    m_imageAfter.spriteName = "Ui_MainFood_Tab_BtnLv" + (nNow + 2) + "_01";

                    m_labelBefore.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_GRADE_" + PFConfig.m_strClass[nNow]);
                    m_labelAfter.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_GRADE_" + PFConfig.m_strClass[nNow + 1]);

                    m_labelPrice.text = pData.stXml.nPrice.ToString();
                    m_labelText.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_SIZEUP_MSG");

                    _SetTime(pData.stXml.nTime);
                }
            }
        }
    }

    /// <summary>
    /// Zero parts are omitted: 3725 gives 1 hour, 2 minutes and 5 seconds, 3600 gives only the hour
    /// part followed by a space, and 0 gives an empty label.
    /// </summary>
    void _SetTime(int nTime)
    {
        string szText = string.Empty;

        int nHour = (nTime / 3600);

        if (nHour > 0)
        {
            szText += nHour.ToString() + PFXmlMgr.Inst.m_xmlText.GetText("TEXT_HOUR") + " ";
        }

        // Minutes within the hour: 3725 / 60 is 62, and 62 % 60 is 2.
        int nMin = ((nTime / 60) % 60);

        if (nMin > 0)
        {
            szText += nMin.ToString() + PFXmlMgr.Inst.m_xmlText.GetText("TEXT_MIN") + " ";
        }

        int nSec = (nTime % 60);

        if (nSec > 0)
        {
            szText += nSec.ToString() + PFXmlMgr.Inst.m_xmlText.GetText("TEXT_SEC");
        }

        m_labelTime.text = szText;
    }
}
