/*
 * Confirms and carries out the purchase of one shop item or item package. The caller fills itemXml
 * and itemUseXml, then sets package, which loads the package contents by the item's ID. It then
 * sets popType, which loads the NPC image and text key, and finally show. OnClickYes either routes
 * to a price message popup or applies each item through _CheckItem, which changes local state and
 * sends the matching web request. A confirmation popup follows only when those checks report
 * success.
 */
using UnityEngine;
using LitJson;

[AddComponentMenu("PizzaHolic/Popup/DlgPopupItemBuy")]
public class PFDlgPopupItemBuy : MonoBehaviour {

    public QUADELORLabel               uiLabelText;
    public QUADELORShow                uiShow;

    public QUADELORLabel               uiLabelYes;
    public QUADELORLabel               uiLabelNo;
    public QUADELORLabel               uiLabelName;
    public QUADELORImage               uiImageItem;

    public S_ItemXML                itemXml;
    public S_ItemUseXml             itemUseXml;
    public S_ItemPackage            itemPackage;
    public PFDlgItemShopItem        dlgInteriorShopItem;

    bool        m_IsPackage;


    public QUADELORImage               uiImageNPC      = null;

    /// <summary>
    /// Loaded by the popType setter and read by the show setter, so popType must be set first.
    /// </summary>
    private S_ImgPopupXml           stPopupXml;

    public int popType {
        set {
            if (PFXmlMgr.Inst.m_xmlImgPopup.GetData(value, out stPopupXml)) {
                uiImageNPC.spriteName = PFUIDataMgr.FindNpcTalkImage(stPopupXml.eNpc);
                QUADELORWidget.ReSizeImageGreat(uiImageNPC, PFConfig.m_ptImageSizePopupNPC);
            }
        }
    }

    public bool show {
        set {
            // The text comes from the record that popType loaded; on false only the show state
            // changes.
            if( value )
            {
                uiLabelText.text = PFXmlMgr.Inst.m_xmlText.GetText( stPopupXml.szText );
            }
            uiShow.show = value;
        }
    }

    public bool package {
        set {
            m_IsPackage = value;
            // Reads itemXml.dwItemID, so itemXml must be assigned before this setter. A
            // non-package purchase gets an empty package with no elements.
            if (m_IsPackage == true) {
                PFXmlMgr.Inst.m_xmlItemPackage.GetData(itemXml.dwItemID, out itemPackage);
            } else {
                itemPackage = new S_ItemPackage();
            }
        }
    }

	void Start () {
        uiLabelYes.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_YES");
        uiLabelNo.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_NO");
	}

    void OnEnable() {
        if (QUADELORMgr.Inst.load) {
            return;
        }

        PFUIDataMgr.dlgScreenEffect.Add(gameObject);
        PFSoundMgr.Inst.Play("12");

        uiLabelName.text = itemXml.szName;
        uiImageItem.atlas = PFResource.FindAtlas(itemXml.szAtlas);
        uiImageItem.spriteName = itemXml.szImage;
        QUADELORWidget.ReSizeImageGreat(uiImageItem, PFConfig.m_ptImageSizeFoodMtrl);
    }

    void OnDisable() {
        if (QUADELORMgr.IsValid() == false) {
            return;
        }

        dlgInteriorShopItem = null;        
    }

    public void OnClickYes(GameObject go) {
        PFSoundMgr.Inst.Play("7");
        if (uiShow.show == false) {
            return;
        }

        bool IsBuyEnable = true;

        // A positive result skips the purchase and opens the social message popup instead, with a
        // popType per price type. For money and cash the returned value is passed as the price;
        // the social price type sets no price.
        int Money = PFMgrInterior.GetBuyItem(itemXml.ePriceType, itemXml.nPrice, 1, true);
        if (0 < Money) {
            switch (itemXml.ePriceType) {
                case E_Price.money:
                    PFUIDataMgr.dlgPopupSocialMsgOK.price = Money;
                    PFUIDataMgr.dlgPopupSocialMsgOK.popType = 2;
                    PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;
                    break;
                case E_Price.cash:
                    PFUIDataMgr.dlgPopupSocialMsgOK.price = Money;
                    PFUIDataMgr.dlgPopupSocialMsgOK.popType = 7;
                    PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;
                    break;
                case E_Price.social:
                    PFUIDataMgr.dlgPopupSocialMsgOK.popType = 12;
                    PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;
                    break;
            }
            IsBuyEnable = false;
        } else {
            // Package path: IsBuyEnable stays true only if every element is found in both tables
            // and _CheckItem accepts it.
            if (itemXml.eItemUse == E_ITEM_USE.Package) {
                // A cash-priced package sends its full price with the first element that is found
                // and zero with the rest: a 30-cash package of three items sends 30, 0, 0.
                int nPackageCash = (itemXml.ePriceType == E_Price.cash) ? itemXml.nPrice : 0;
                for (int i = 0; i < itemPackage.nVarCount; ++i) {
                    S_ItemXML    stItemXml;
                    S_ItemUseXml stItemUseXml;
                    if (PFXmlMgr.Inst.m_xmlItem.GetItem(itemPackage.nVarID[i], out stItemXml)
                        && PFXmlMgr.Inst.m_xmlItemUse.GetData(itemPackage.nVarID[i], out stItemUseXml) ) {
                        if( false == _CheckItem(stItemXml, stItemUseXml, i) ) {
                            IsBuyEnable = false;
                        }
                        
                        // Sent for each found element whatever _CheckItem returned. _CheckItem
                        // sends this request itself only for non-package calls, where nNum is -1.
                        PFWebSendInterior.BuyInvenItem(itemPackage.nVarID[i],
                                                       PFMgr.Inst.m_Interior.FindInvenItemAmount(itemPackage.nVarID[i]),
                                                       PFMgr.Inst.m_User.cash, 
                                                       nPackageCash);
                        nPackageCash = 0;
                    }
                    else {
                        IsBuyEnable = false;
                    }
                }
            } else {
                IsBuyEnable = _CheckItem(itemXml, itemUseXml, -1);
            }

            // The quest log is updated once per confirmed purchase, on both the package and the
            // single-item path.
            PFMgr.Inst.m_Quest.Update(E_Log.BuyInterior, itemXml.dwItemID, 1);
        }

        // Closes this dialog before the follow-up confirmation popup is shown.
        uiShow.show = false;

        if (IsBuyEnable == true) {
            PFUIDataMgr.dlgPopupShopBuyMsg.popType = 78;
            PFUIDataMgr.dlgPopupShopBuyMsg.value1 = itemXml.dwItemID;
            PFUIDataMgr.dlgPopupShopBuyMsg.uiShow.show = true;
        }
    }

    public void OnClickNo(GameObject go) {
        PFSoundMgr.Inst.Play("6");
        if (uiShow.show == false) {
            return;
        }
        uiShow.show = false;
    }    

    /// <summary>
    /// Applies one item's effect locally and sends the matching web request; nNum is the element
    /// index inside the package, or -1 for a single item. Returns true only for the inventory-item
    /// uses other than ReduceTime. Every other case returns false, which suppresses the
    /// confirmation popup.
    /// </summary>
    bool _CheckItem(S_ItemXML stXml, S_ItemUseXml stUseXml, int nNum) {
        int nMoney = 0;
        int nCash = 0;
        // Only one of nMoney and nCash gets the price; a social price leaves both at zero.
        switch (stXml.ePriceType) {
            case E_Price.money:
                nMoney = stXml.nPrice;
                break;
            case E_Price.cash:
                nCash = stXml.nPrice;
                break;
        }
        switch (stXml.eItemUse) {
            case E_ITEM_USE.Extend:
                {
                    // The map size is read before SetExtend runs, and that earlier size is what
                    // the request sends. Extending also closes the item shop.
                    Vector2 area = EVDAZOMap.Inst.size;
                    PFMgr.Inst.m_Interior.SetExtend(stUseXml.nData1, stUseXml.nData2);
                    PFUIDataMgr.dlgItemShop.ShowWindow(false);
                    dlgInteriorShopItem = null;
                    PFMgr.Inst.m_Quest.Update(E_Log.ExpandMap, stXml.dwItemID, 1);
                    PFWebSendInterior.Extend((int)area.x,
                                             (int)area.y,
                                             stUseXml.nData1,
                                             stUseXml.nData2,
                                             PFMgr.Inst.m_User.money, 
                                             PFMgr.Inst.m_User.cash,
                                             nMoney,
                                             nCash);
                }
                break;
            case E_ITEM_USE.Money:
                {
                    PFMgr.Inst.m_User.UpdateMoney(stUseXml.nData1, null, null, null);
                    PFWebSendChar.UpdateMoney(PFMgr.Inst.m_User.money,
                                              PFMgr.Inst.m_User.cash,
                                              stUseXml.nData1,
                                              0,
                                              nMoney,
                                              nCash);
                }
                break;
            case E_ITEM_USE.ActionPoint:
            case E_ITEM_USE.ReduceTime:
            case E_ITEM_USE.EmploymentResetTime:
            case E_ITEM_USE.SaveDecayFood:
            case E_ITEM_USE.SaveDecayPlant:
            case E_ITEM_USE.SpringCooler:
                {
                    int nItemID = stXml.dwItemID;
                    int nAmount = 1;
                    // For a package element, the ID and amount come from the package arrays at
                    // index nNum. Otherwise one unit of the item itself is added.
                    if (m_IsPackage == true) {
                        if (nNum != -1 && itemPackage.nVarCount > nNum) {
                            nItemID = itemPackage.nVarID[nNum];
                            nAmount = itemPackage.nVarAmount[nNum];
                        }
                    }
                    PFMgr.Inst.m_Interior.AddInven(nItemID, nAmount, true);
                    if (nNum == -1) {
                        PFWebSendInterior.BuyInvenItem(nItemID,
                                                       PFMgr.Inst.m_Interior.FindInvenItemAmount(nItemID),
                                                       PFMgr.Inst.m_User.cash,
                                                       nCash);
                    }
                    if (stXml.eItemUse == E_ITEM_USE.ReduceTime) {
                        return false;
                    } else {
                        return true;
                    }
                }
            case E_ITEM_USE.InvenSlotExtend:
                {
                    // Adds nData1 slots locally, then sends the new total: 10 active slots and an
                    // nData1 of 5 send 15.
                    PFMgr.Inst.m_FoodInven.activeslot += stUseXml.nData1;
                    PFWebSendFoodInven.SlotExtend(PFMgr.Inst.m_FoodInven.activeslot,
                                                  PFMgr.Inst.m_User.cash, 
                                                  nCash);
                }
                break;
        }
        return false;
    }
}
