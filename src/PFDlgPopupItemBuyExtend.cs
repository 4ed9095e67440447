/*
 * Confirms a map extension paid in cash, converted from the item's listed price. OnEnable fills
 * the required-level, message and cash labels from itemXml, so itemXml and itemUseXml must be set
 * before enabling. OnClickYes either opens the message popup with the returned value, or applies
 * SetExtend, closes the shop and sends the extension request.
 */
using UnityEngine;
using LitJson;

public class PFDlgPopupItemBuyExtend : MonoBehaviour {

    public QUADELORShow        uiShow;
    public QUADELORLabel       uiLabelNo;
    public QUADELORLabel       uiLabelLevel;
    public QUADELORLabel       uiLabelText;
    public QUADELORLabel       uiLabelCash;

    public S_ItemXML        itemXml;
    public S_ItemUseXml     itemUseXml;

	void Start () {	
	}

    void Awake() {
        uiLabelNo.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_NO");
    }

    void OnEnable() {
        if (QUADELORMgr.Inst.load) {
            return;
        }

        PFUIDataMgr.dlgScreenEffect.Add(gameObject);
        PFSoundMgr.Inst.Play("12");

        uiLabelLevel.text = itemXml.nReqLv.ToString();
        uiLabelText.text = string.Format(PFXmlMgr.Inst.m_xmlText.GetText("TEXT_CASH_EXTEND"), itemXml.nReqLv, itemXml.nPrice.ToString("n0"));
        uiLabelCash.text = PFConfig.GetBuyMoney2Cash(itemXml.nPrice).ToString("n0");
    }

    void OnClickNo(GameObject go) {
        if (uiShow.show == false) {
            return;
        }
        PFSoundMgr.Inst.Play("6");
        uiShow.show = false;
    }

    void OnClickYes(GameObject go) {
        if (uiShow.show == false) {
            return;
        }
        PFSoundMgr.Inst.Play("7");

        // The price is converted with GetBuyMoney2Cash both for this check and for the request, so
        // both use the same cash value.
        int Money = PFMgrInterior.GetBuyItem(E_Price.cash, PFConfig.GetBuyMoney2Cash(itemXml.nPrice), 1, true);
        if (0 < Money) {
            PFUIDataMgr.dlgPopupSocialMsgOK.price = Money;
            PFUIDataMgr.dlgPopupSocialMsgOK.popType = 7;
            PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;
        } else {
            // The map size is read before SetExtend, and that earlier size is what gets sent.
            Vector2 area = EVDAZOMap.Inst.size;
            PFMgr.Inst.m_Interior.SetExtend(itemUseXml.nData1, itemUseXml.nData2);
            PFUIDataMgr.dlgItemShop.ShowWindow(false);
            PFMgr.Inst.m_Quest.Update(E_Log.ExpandMap, itemXml.dwItemID, 1);
            PFWebSendInterior.Extend((int)area.x,
                                     (int)area.y,
                                     itemUseXml.nData1,
                                     itemUseXml.nData2,
                                     PFMgr.Inst.m_User.money,
                                     PFMgr.Inst.m_User.cash,
                                     0,
                                     PFConfig.GetBuyMoney2Cash(itemXml.nPrice));
            // The dialog closes only on this path; after a positive check it stays open.
            uiShow.show = false;
        }
    }
}
