/*
 * Popup for choosing how many units of one interior inventory item to sell. The caller assigns
 * xml, and material for the picture, then shows it; OnEnable resets the amount to 1 and shows how
 * many are held. The plus and minus buttons cycle the amount within the held count. Sell hands the
 * chosen amount and a money-equivalent unit price to the sell confirmation popup, then hides this
 * one.
 */
using UnityEngine;

//------------------------------------------------------------------------------
// Desc		: 인벤토리 장식 선택 후 1개 수량 판매
//------------------------------------------------------------------------------
[AddComponentMenu("PizzaHolic/Popup/DlgPopupInvenItemSellAmount")]
public class PFDlgPopupInvenItemSellAmount : MonoBehaviour
{
    // UI components.
    public QUADELORLabel uiLabelName;
    public QUADELORLabel uiLabelHaveItem;
    public QUADELORLabel uiLabelSellAmount;
    public QUADELORLabel uiLabelHaveText;
    public QUADELORLabel uiLabelSellText;
    public QUADELORLabel uiLabelSell;
    public QUADELORLabel uiLabelClose;
    public QUADELORLabel uiLabelPrice;
    public QUADELORTexture uiImageItem;
    public QUADELORImage uiImageIcon;

    QUADELORShow m_uiShow;
    int m_nSellAmount = 0;
    S_ItemXML m_stXml;

    public QUADELORShow uiShow
    {
        get
        {
            if(null == m_uiShow)
            {
                m_uiShow = GetComponent<QUADELORShow>();
            }

            return m_uiShow;
        }
    }
    public S_ItemXML xml
    {
        set
        {
            m_stXml = value;
            uiLabelName.text = m_stXml.szName;
            uiLabelPrice.number = m_stXml.nPrice;

            // Picks the price icon by price type. Dollar clears the sprite name, and any other
            // type keeps whatever sprite was set before.
            switch (m_stXml.ePriceType)
            {
                case E_Price.money:
                    {
                        uiImageIcon.spriteName = "Ui_InteriorShop_Box_Money";
                    } break;
                case E_Price.cash:
                    {
                        uiImageIcon.spriteName = "Ui_InteriorShop_Box_Cash00";
                    } break;
                case E_Price.social:
                    {
                        uiImageIcon.spriteName = "Ui_InteriorShop_Box_Social";
                    } break;
                case E_Price.Dollar:
                    {
                        uiImageIcon.spriteName = "";
                    } break;
            }
        }
    }
    public Material material
    {
        set
        {
            uiImageItem.material = value;
            QUADELORWidget.ReSizeImage(uiImageItem, PFConfig.m_ptImageSizeSellInterior, EVDAZOTextureMgr.isLowMode);
        }
    }

    void OnEnable()
    {
        if (QUADELORMgr.Inst.load)
            return;

        PFUIDataMgr.dlgScreenEffect.Add(this.gameObject);
        PFSoundMgr.Inst.Play("12");

        // Since the amount and held count are refreshed here, xml has to be set before the popup
        // becomes active.
        m_nSellAmount = 1;
        uiLabelSellAmount.text = m_nSellAmount.ToString();
        uiLabelHaveItem.text = PFMgr.Inst.m_Interior.FindInvenItemAmount(m_stXml.dwItemID).ToString();
    }

    void Start()
    {
        uiLabelHaveText.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_HAVE_AMOUNT");
        uiLabelSellText.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_SELL_AMOUNT");
        uiLabelSell.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_SALE");
        uiLabelClose.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_CLOSE");
    }

    #region UICallbackEvents
    public void OnClickSell(GameObject go)
    {
        if (!uiShow.show) return;

        int nInvenCnt = PFMgr.Inst.m_Interior.FindInvenItemAmount(m_stXml.dwItemID);

        PFSoundMgr.Inst.Play("7");

        // The held count is read again at click time and the amount is clamped to it, e.g. an
        // amount of 4 with 2 held sends 2.
        m_nSellAmount = Mathf.Min(m_nSellAmount, nInvenCnt); //수량과 판매 아이템 수량 비교

        PFUIDataMgr.dlgPopupInvenSellMsg.popType = 75;

        // type and amount are set before price because the confirmation popup's price setter reads
        // both.
        PFUIDataMgr.dlgPopupInvenSellMsg.type = m_stXml.ePriceType;
        PFUIDataMgr.dlgPopupInvenSellMsg.itemID = m_stXml.dwItemID;
        PFUIDataMgr.dlgPopupInvenSellMsg.itemName = m_stXml.szName;
        PFUIDataMgr.dlgPopupInvenSellMsg.amount = m_nSellAmount;

        // Cash and social prices are turned into a money value here. Money prices pass through
        // unchanged and are converted by the confirmation popup itself.
        int nPrice = m_stXml.nPrice;
        if (E_Price.cash == m_stXml.ePriceType)
        {
            nPrice = PFConfig.GetCash2Money(m_stXml.nPrice);
        }
        else if (E_Price.social == m_stXml.ePriceType)
        {
            nPrice = PFConfig.GetSP2Money(m_stXml.nPrice);
        }
        
        PFUIDataMgr.dlgPopupInvenSellMsg.price = nPrice;
        PFUIDataMgr.dlgPopupInvenSellMsg.mastery = 0;
        PFUIDataMgr.dlgPopupInvenSellMsg.uiShow.show = true;
        uiShow.show = false;
    }

    public void OnClickClose(GameObject go)
    {
        if (!uiShow.show) return;

        PFSoundMgr.Inst.Play("6");
        uiShow.show = false;
    }

    public void OnClickIncrese(GameObject go)
    {
        // Going past the held count wraps to 1: with 3 held, 3 goes to 4 and is reset to 1.
        m_nSellAmount++;
        if (m_nSellAmount > PFMgr.Inst.m_Interior.FindInvenItemAmount(m_stXml.dwItemID))
        {
            m_nSellAmount = 1;
        }
        uiLabelSellAmount.text = m_nSellAmount.ToString();
    }

    public void OnClickDecrese(GameObject go)
    {
        // Dropping to 0 wraps to the held count: with 3 held, 1 becomes 3, and with none held the
        // amount stays 0.
        m_nSellAmount--;
        if (m_nSellAmount <= 0)
        {
            m_nSellAmount = PFMgr.Inst.m_Interior.FindInvenItemAmount(m_stXml.dwItemID);
        }
        uiLabelSellAmount.text = m_nSellAmount.ToString();
    }
    #endregion
}
