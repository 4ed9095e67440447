/*
 * A list entry that shows one interior item from the inventory, either for sale or for choosing,
 * and acts on it when clicked. SetData looks the item up by ID, then fills the name, image, price,
 * like-point and level tab widgets. The sale property switches modes and toggles the price widgets
 * through _CheckType. Because SetData fills the price only in sale mode, sale must be set before
 * SetData for the price to show. The entry owns its material and its loaded texture, and it
 * releases both on disable and destroy.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu( "PizzaHolic/UI/DlgInteriorInventorySellItem" )]
public class PFDlgInteriorInventorySellItem : MonoBehaviour
{
    public QUADELORLabel uiLabelName;
    public QUADELORLabel uiLabelPrice;
    public QUADELORLabel uiLabelLP;
    public QUADELORLabel uiLabelBtnText;
    public QUADELORLabel uiLabelTabText;
    public QUADELORTexture uiImageItem;
    public QUADELORImage uiImageLP;
    public QUADELORImage uiImageIcon;
    public QUADELORImage uiImageTab;
    public QUADELORImage uiImagePriceBG;
    public QUADELORButton uiBtnEvent;
    public QUADELORDragableItem uiDragableItem;
    
    /// <summary>
    /// Mastery passed to SetData; it raises the shown level and is forwarded to the sell popup or
    /// to placement on click.
    /// </summary>
    int m_nMastery;

    S_ItemXML m_stXml;
    /// <summary>
    /// Created once on the first successful SetData and reused by later calls; OnDestroy frees it.
    /// </summary>
    Material m_material;

    bool m_IsSale;

    public bool sale
    {
        get { return m_IsSale; }
        // The setter also updates visibility, so the widgets follow the mode as soon as it is
        // assigned.
        set {
            m_IsSale = value;
            _CheckType();
        }
    }

    private void OnDisable()
    {
        if ( !QUADELORMgr.IsValid() ) return;
        // The texture is kept while the manager is loading.
        if ( QUADELORMgr.Inst.load == true ) return;
        if ( null != uiImageItem.mainTexture ) {
            Texture2D tex = uiImageItem.mainTexture;
            // The widget reference is cleared before the texture goes back to the manager. The
            // entry then shows no image until SetData runs again.
            uiImageItem.mainTexture = null;
            EVDAZOTextureMgr.Inst.Remove( tex );
        }
    }

    private void OnDestroy()
    {
        // A material on a widget in a panel is handed to that panel for deletion; otherwise it is
        // destroyed at once.
        if ( null != uiImageItem ) {
            QUADELORPanel panel = uiImageItem.panel;
            if ( null == panel ) {
                DestroyImmediate( m_material );
            } else
            {
                panel.AddDeleteMaterial( m_material );
            }
        }
    }

    public void SetData( int nItemID, int nMastery )
    {
        m_nMastery = nMastery;
        // An unknown ID returns early, so the entry keeps its previous display while m_nMastery is
        // already updated.
        if ( PFXmlMgr.Inst.m_xmlItem.GetItem( nItemID, out m_stXml ) == false ) {
            return;
        }
        if ( null == m_material ) {
            m_material = new Material( Shader.Find( "Unlit/Transparent Colored" ) );
            uiImageItem.material = m_material;
        }

        uiLabelName.text = m_stXml.szName;
        // The path is "Texture/", then the type folder from PFXmlItem.GetPath, then "/", then the
        // image name.
        _UpdateTexture( EVDAZOTextureMgr.Inst.Load( m_stXml.strPackage, 
            "Texture/" + PFXmlItem.GetPath( m_stXml.eType ) + "/" + m_stXml.szImage, TextureFormat.ARGB32 ) );

        if ( m_IsSale ) {
            uiLabelPrice.number = m_stXml.nPrice;
            switch ( m_stXml.ePriceType ) {
                case E_Price.money:
                    uiImageIcon.spriteName = "Ui_InteriorShop_Box_Money"; break;
                case E_Price.cash:
                    uiImageIcon.spriteName = "Ui_InteriorShop_Box_Cash00"; break;
                case E_Price.social:
                    uiImageIcon.spriteName = "Ui_InteriorShop_Box_Social"; break;
                case E_Price.Dollar:
                    // Dollar prices show no currency icon.
                    uiImageIcon.spriteName = string.Empty; break;
            }
        }
        // With zero taste points, the like widgets are not changed here; _CheckType hides them by
        // parsing the label.
        if ( m_stXml.nTastePoint != 0 ) {
            uiLabelLP.text = m_stXml.nTastePoint.ToString();
            uiLabelLP.gameObject.SetActive( true );
            uiImageLP.gameObject.SetActive( true );
            switch ( m_stXml.ePeople ) {
                case E_People.Old:
                    uiImageLP.spriteName = "Ui_InteriorShop_Box_Like_Old"; break;
                case E_People.Adult:
                    uiImageLP.spriteName = "Ui_InteriorShop_Box_Like_Adult"; break;
                case E_People.Young:
                    uiImageLP.spriteName = "Ui_InteriorShop_Box_Like_Student"; break;
                case E_People.Baby:
                    uiImageLP.spriteName = "Ui_InteriorShop_Box_Like_Kid"; break;
            }
        }
        // Example: required cook level 2 plus mastery 1 gives nLv 3. That selects sprite
        // "Ui_MainFood_Tab_BtnLv4_01" and grade text GetCookGrade(3).
        int nLv = m_stXml.nReqCookLv + nMastery;
        uiImageTab.spriteName = "Ui_MainFood_Tab_BtnLv" + ( nLv + 1 ).ToString() + "_01";
        uiLabelTabText.text = PFConfig.GetCookGrade( nLv );
    }

    public void OnClickSelectItem( GameObject go )
    {
        // Registers this entry as the current selection in the tool-sell popup.
        PFUIDataMgr.dlgPopupInvenToolSell.selectItem = this;
    }

    public void OnClickEvent( GameObject go )
    {
        if ( true == m_IsSale )
        {
            // Fills the sell message popup for one unit at the item's price and currency, then
            // hides the tool-sell window.
            PFUIDataMgr.dlgPopupInvenSellMsg.popType = (int)E_POPUP.SellItemInInven;
            PFUIDataMgr.dlgPopupInvenSellMsg.type = m_stXml.ePriceType;
            PFUIDataMgr.dlgPopupInvenSellMsg.itemID = m_stXml.dwItemID;
            PFUIDataMgr.dlgPopupInvenSellMsg.itemName = m_stXml.szName;
            PFUIDataMgr.dlgPopupInvenSellMsg.amount = 1;
            PFUIDataMgr.dlgPopupInvenSellMsg.price = m_stXml.nPrice;
            PFUIDataMgr.dlgPopupInvenSellMsg.mastery = m_nMastery;
            PFUIDataMgr.dlgPopupInvenSellMsg.uiShow.show = true;
            PFUIDataMgr.dlgPopupInvenToolSell.ShowWindow( false, true );
        }
        else
        {
            // The mastery is handed to edit mode before the item is selected for placement. The
            // inventory windows are then hidden.
            PFData.Inst.inputEditMode.upgradeMastery = m_nMastery;
            PFDlgItemShopItem.ClickSelectItem( m_stXml, new S_ItemUseXml(), 1, false, true, null );
            PFUIDataMgr.dlgPopupInvenToolSell.ShowWindow( false, false );
            PFUIDataMgr.dlgInteriorInventory.gameObject.SetActive( false );
        }
    }

    void _CheckType()
    {
        uiImagePriceBG.gameObject.SetActive( m_IsSale );
        uiLabelPrice.gameObject.SetActive( m_IsSale );
        uiImageIcon.gameObject.SetActive( m_IsSale );
        uiLabelBtnText.text = PFXmlMgr.Inst.m_xmlText.GetText( m_IsSale ? "TEXT_SALE" : "TEXT_CHOICE" );
        // The event button is always hidden, in both modes.
        uiBtnEvent.gameObject.SetActive( false );
        // Shows the like label and icon only when the label parses to a nonzero number.
        bool IsLP = SIXCommon.TryToParserInt( uiLabelLP.text ) != 0;
        uiLabelLP.gameObject.SetActive( IsLP );
        uiImageLP.gameObject.SetActive( IsLP );
    }

    void _UpdateTexture( Texture2D tex )
    {
        uiImageItem.mainTexture = tex;
        // Scales the image to the configured interior item size, taking the texture manager's low
        // mode into account.
        QUADELORWidget.ReSizeImage( uiImageItem, PFConfig.m_ptImageSizeInteriorItemIn, EVDAZOTextureMgr.isLowMode );
    }
}
