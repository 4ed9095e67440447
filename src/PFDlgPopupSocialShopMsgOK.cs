/*
 * A message popup whose popType setter builds the text and chooses between a plain OK button
 * (goOK) and a buy offer (goBuy). For the lack-money, lack-cash and lack-action popup types,
 * _FindID looks for an item to offer. When one is found, the price label and icon are set from
 * that item's price type and a purchase line is appended to the text. A price set before popType
 * is put in front of the text and also limits which items _FindID accepts. Confirm and buy both
 * hide the popup and run _LateProcess; buy then passes the found item to the item shop.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/Popup/PopupSocialMarketMsgOK")]
public class PFDlgPopupSocialShopMsgOK : MonoBehaviour {

    public enum E_POPUP_SOCIALMSGOK {
        Sorry,
    }

    public GameObject goOK;
    public GameObject goBuy;
    public QUADELORLabel m_labelText;
    public QUADELORLabel uiLabelYes;
    public QUADELORLabel uiLabelClose;

    public QUADELORLabel uiLabelPrice;
    public QUADELORImage uiImagePrice;

    QUADELORShow m_uiShow;


    public QUADELORImage uiImageNPC;
    S_ImgPopupXml stPopupXml;
    /// <summary>
    /// Reset to 0 in OnDisable, so each showing starts without a price unless price is set again
    /// before popType.
    /// </summary>
    int m_nPrice;
    public int price {
        set { m_nPrice = value; }
    }
    public int popType {
        set { 
            // If the record is missing, szText stays null and the label is left untouched, unless
            // the buy branch appends to it.
            string szText = null;
            if( PFXmlMgr.Inst.m_xmlImgPopup.GetData( value, out stPopupXml ) ) {
                // The NPC image is optional here, so its absence only skips the picture.
                if( null != uiImageNPC ) {
                    uiImageNPC.spriteName = PFUIDataMgr.FindNpcTalkImage( stPopupXml.eNpc );
                    QUADELORWidget.ReSizeImageGreat( uiImageNPC, PFConfig.m_ptImageSizePopupNPC );
                }
                szText = PFXmlMgr.Inst.m_xmlText.GetText( stPopupXml.szText );
            }

            bool IsMoney = false;
            // The int popType is read as an E_POPUP value. Types not listed here leave IsMoney
            // false and show the plain OK button.
            switch( ( E_POPUP )value ) {
                case E_POPUP.LackMoney0:
                case E_POPUP.LackMoney1:
                case E_POPUP.LackMoney2:
                case E_POPUP.LackMoney3:
                case E_POPUP.LackMoney4:
                    IsMoney = _FindID( E_ITEM_TYPE.Money );
                    break;
                case E_POPUP.LackCash0:
                case E_POPUP.LackCash1:
                case E_POPUP.LackCash2:
                case E_POPUP.LackCash3:
                case E_POPUP.LackCash4:
                    IsMoney = _FindID( E_ITEM_TYPE.Cash );
                    break;
                case E_POPUP.LackAction0:
                case E_POPUP.LackAction1:
                case E_POPUP.LackAction2:
                case E_POPUP.LackAction3:
                case E_POPUP.LackAction4:
                    // An action shortage offers a gift item; for that type _FindID always reports
                    // success.
                    IsMoney = _FindID( E_ITEM_TYPE.Gift );
                    break;
            }
            if( !IsMoney ) {
                goOK.SetActive( true );
                goBuy.SetActive( false );
            } else {
                // m_stItemXml was filled by the _FindID call above. Dollar prices show centred
                // currency text with no icon. Money, cash and social prices show an icon and the
                // number with group separators. Any other price type leaves the price widgets as
                // they were.
                switch( m_stItemXml.ePriceType ) {
                    case E_Price.money:
                        uiImagePrice.spriteName = "Ui_InteriorShop_Box_Money";
                        uiLabelPrice.pivot = QUADELORWidget.E_PIVOT.Left;
                        uiLabelPrice.text = m_stItemXml.nPrice.ToString( "n0" );
                        uiImagePrice.gameObject.SetActive( true );
                        break;
                    case E_Price.cash:
                        uiImagePrice.spriteName = "Ui_InteriorShop_Box_Cash00";
                        uiLabelPrice.pivot = QUADELORWidget.E_PIVOT.Left;
                        uiLabelPrice.text = m_stItemXml.nPrice.ToString( "n0" );
                        uiImagePrice.gameObject.SetActive( true );
                        break;
                    case E_Price.social:
                        uiImagePrice.spriteName = "Ui_InteriorShop_Box_Social";
                        uiLabelPrice.pivot = QUADELORWidget.E_PIVOT.Left;
                        uiLabelPrice.text = m_stItemXml.nPrice.ToString( "n0" );
                        uiImagePrice.gameObject.SetActive( true );
                        break;
                    case E_Price.Dollar:
                        uiLabelPrice.pivot = QUADELORWidget.E_PIVOT.Center;
                        uiLabelPrice.text = string.Format( PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_CASH_UNIT" ), ChinaSDKManager.Cash2UnitStr( PFResource.m_eLanguage, m_stItemXml.nPrice ) );
                        uiImagePrice.gameObject.SetActive( false );
                        break;
                }
                // The verbatim string @"\" is one literal backslash, placed between the record
                // text and the need-to-buy line.
                szText = szText + @"\" + string.Format( PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_NEED_BUY_ITEM" ), m_stItemXml.szName );
                goOK.SetActive( false );
                goBuy.SetActive( true );
            }

            if( !string.IsNullOrEmpty( szText ) ) {
                // A positive price goes in front of the text, formatted with the current culture's
                // group separators; for example, 12345 becomes 12,345 in an English culture.
                if( 0 < m_nPrice ) {
                    szText = m_nPrice.ToString( "n0" ) + szText;
                }
                m_labelText.text = szText;
            }
        }
    }

    public QUADELORShow uiShow {
        get {
            if( null == m_uiShow ) {
                m_uiShow = GetComponent<QUADELORShow>();
            }
            return m_uiShow;
        }
    }

    void OnEnable() {
        if( QUADELORMgr.Inst.load )   //Frame 지연 처리
            return;

        PFUIDataMgr.dlgScreenEffect.Add( gameObject );      PFSoundMgr.Inst.Play( "12" );
    }

    void OnDisable() {
        m_nPrice = 0;
    }

    void Start() {
        uiLabelYes.text = PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_OK" );
        uiLabelClose.text = PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_CLOSE" );
    }

    public void SetText( string szText ) {
    }

    public void OnClickConfirm( GameObject go ) {
        if( !m_uiShow.show ) return;

        PFSoundMgr.Inst.Play( "7" );
        uiShow.show = false;

        _LateProcess();
    }

    public void OnClickBuy( GameObject go ) {
        if( !m_uiShow.show ) return;

        PFSoundMgr.Inst.Play( "7" );
        uiShow.show = false;

        _LateProcess();

        // Hands the shop the item and use records from the last successful _FindID search.
        PFDlgItemShopItem.ClickSelectItem( m_stItemXml, m_stItemUseXml );
    }

    public void OnClickClose( GameObject go ) {
        if( !m_uiShow.show ) return;

        PFSoundMgr.Inst.Play( "6" );
        uiShow.show = false;
    }

    void _LateProcess() {
        // Only the LackMaterial type has a follow-up, which opens help page 50.
        S_ImgPopupXml stXml = stPopupXml;

        switch( stXml.eType ) {
            case E_POPUP.LackMaterial:
                PFMgr.Inst.m_Help.ShowHelpSimple( 50 );
                break;
        }
    }

    S_ItemXML m_stItemXml;
    S_ItemUseXml m_stItemUseXml;
    /// <summary>
    /// For Gift, it loads one fixed item and returns true without checking the lookup. Otherwise it
    /// scans the configured in-app IDs, parsing the text after the last dot as the item id; an ID
    /// such as x.y.1234 yields 1234, and an ID with no dot is parsed whole. It returns true for the
    /// first item whose type matches, whose use data exists, and whose nData1 exceeds m_nPrice. If
    /// none qualifies, the item fields keep the values from the last attempt and it returns false.
    /// </summary>
    bool _FindID( E_ITEM_TYPE eType ) {
        if( eType == E_ITEM_TYPE.Gift ) {
            PFXmlMgr.Inst.m_xmlItem.GetItem( 400500, out m_stItemXml );
            return true;
        }

        for( int i = 0; i < PFXmlMgr.Inst.m_xmlConfig.m_strInAppItemID.Length; i++ ) {
            string[] aszID = PFXmlMgr.Inst.m_xmlConfig.m_strInAppItemID[i].Split( '.' );
            int nID = SIXCommon.TryToParserInt( aszID[aszID.Length - 1] );
            if( PFXmlMgr.Inst.m_xmlItem.GetItem( nID, out m_stItemXml ) && m_stItemXml.eType == eType &&
                PFXmlMgr.Inst.m_xmlItemUse.GetData( nID, out m_stItemUseXml ) &&
                m_nPrice < m_stItemUseXml.nData1 ) {
                return true;
            }
        }
        return false;
    }
}
