/*
 * Final confirmation for selling interior inventory items. The sell-amount popup fills popType,
 * type, itemID, itemName, amount, price and mastery in that order and then shows it, because the
 * price setter depends on type and amount already being set. Confirming removes the items, credits
 * the money and reports the sale to the server. For a nonzero mastery it also calls
 * DeleteUpgradeFree.
 */
using UnityEngine;

//------------------------------------------------------------------------------
// Desc		: DlgPopupInvenItemSellAmount 확인 창
//------------------------------------------------------------------------------
[AddComponentMenu("PizzaHolic/Popup/DlgPopupInvenItemSellAmountMsg")]
public class PFDlgPopupInvenItemSellAmountMsg : MonoBehaviour
{
    public QUADELORLabel uiLabelConfirm;
    public QUADELORLabel uiLabelClose;
    public QUADELORLabel uiLabelCashNotice;
    public QUADELORLabel uiLabelName;
    public QUADELORLabel uiLabelAmount;
    public QUADELORLabel uiLabelPrice;

    QUADELORShow m_uiShow;
    int m_nAmount;
    int m_nPrice;
    int m_nItemID;
    int m_nMastery;
    E_Price m_eType = E_Price.Total;

    public QUADELORImage uiImageNPC;
    S_ImgPopupXml stPopupXml;

    public int popType
    {
        set
        {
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
            if(null == m_uiShow)
            {
                m_uiShow = gameObject.GetComponent<QUADELORShow>();
            }
            return m_uiShow;
        }
    }
    public int amount
    {
        set
        {
            m_nAmount = value;
            uiLabelAmount.text = m_nAmount.ToString() + " " + PFXmlMgr.Inst.m_xmlText.GetText("TEXT_COUNT");
        }

    }
    /// <summary>
    /// Money prices go through GetSellItemPrice, and other types are used as given. The result is
    /// then multiplied by the amount, e.g. a unit value of 100 with amount 3 gives 300.
    /// </summary>
    public int price 
    {
        set
        {
            m_nPrice = value;

            if (E_Price.money == m_eType)
            {
                m_nPrice = PFConfig.GetSellItemPrice(value);
            }

            m_nPrice *= m_nAmount;

            uiLabelPrice.text = "[FF1E1EFF]" + m_nPrice.ToString() + PFXmlMgr.Inst.m_xmlText.GetText("TEXT_GOLD") + "[-] " + PFXmlMgr.Inst.m_xmlText.GetText("TEXT_SELL_TEXT");
        }
    }
    public int mastery { set{ m_nMastery = value; } }
    public string itemName
    { set { uiLabelName.text = PFUIDataMgr.CheckMultiLine(value); } }
    public E_Price type { set { m_eType = value; } }
    public int itemID { set { m_nItemID = value; } }

    void Start()
    {
        uiLabelConfirm.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_SALE");
        uiLabelClose.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_CANCEL");
        uiLabelCashNotice.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_SELL_CASH_NOITICE");
    }

    void OnEnable()
    {
        if (QUADELORMgr.Inst.load)
            return;

        PFUIDataMgr.dlgScreenEffect.Add(this.gameObject);
        PFSoundMgr.Inst.Play("12");

        // The cash notice appears only for cash-priced items.
        uiLabelCashNotice.gameObject.SetActive(E_Price.cash == m_eType);
    }

    void OnDisable()
    {
        if (QUADELORMgr.IsValid() == false)
            return;

        // Mastery is reset when the popup closes, so each showing starts at 0 unless it is set
        // again.
        m_nMastery = 0;
    }

    #region UICallbackEvents
    public void OnClickConfirm(GameObject go)
    {
        if (!uiShow.show) return;

        PFSoundMgr.Inst.Play("7");
		 
        // Remaining count after the sale: with 5 held and 2 sold it is 3. With 2 held and 2 sold
        // it is 0, and the inventory dialog's selection is cleared.
        int nArrInven = PFMgr.Inst.m_Interior.FindInvenItemAmount(m_nItemID);
        nArrInven -= m_nAmount;

        if (0 >= nArrInven)
        {
            PFUIDataMgr.dlgInteriorInventory.selectItem = null;
        }

        PFMgr.Inst.m_Interior.DeleteInven(m_nItemID, m_nAmount);
        // Money is updated before the web call so the request carries the new total.
        PFMgr.Inst.m_User.UpdateMoney(m_nPrice); // 최종 판매 금액으로 Money 증가
        PFWebSendInterior.InteriorInvenSell(m_nItemID, nArrInven, PFMgr.Inst.m_User.money, m_nMastery, m_nPrice);

        if (0 < m_nMastery)
        {
            PFMgr.Inst.m_MainFood.DeleteUpgradeFree(m_nItemID, m_nMastery);
        }

        uiShow.show = false;
    }

    public void OnClickCancel(GameObject go)
    {
        if (!uiShow.show) return;

        PFSoundMgr.Inst.Play("6");

        uiShow.show = false;
    }
    #endregion
}
