/*
 * Shows one inventory row: the item image, name, amount, like icon, add-charge bonus and, for
 * period rows, a live remaining-time label. Its click handlers set up and open other dialogs for
 * selection, placement or use, and selling. The owning dialog sets itemXml, then imageSize, then
 * imgName. This order matters because imgName reads the atlas name and the stored size. Rows
 * without an atlas load their texture only while their collider overlaps the dialog's collider,
 * and release it when it leaves or the row is disabled. A non-empty m_strIndex marks a period row
 * and switches the countdown, popup labels, placement and sell paths.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[UnityEngine.AddComponentMenu( "PizzaHolic/UI/DlgInteriorInventoryItem" )]
public class PFDlgInteriorInventoryItem : MonoBehaviour {
    public QUADELORTexture uiImageTexture;
    public QUADELORImage uiImageItem;
    public QUADELORImage uiImageBG;
    public QUADELORImage uiImageLike;
    public QUADELORLabel uiLableName;
    public QUADELORLabel uiLableAmount;
    public QUADELORLabel uiLableLike;
    public QUADELORLabel uiLabelAddInven;
    public QUADELORImage uiImageAddInven;
    public QUADELORLabel uiLabelTime;
    public BoxCollider uiBoxCollider;

    public S_ItemXML itemXml {
        get {
            return m_stItemXml;
        }
        set {
            m_stItemXml = value;
            // Also fetches the item-use record, which the use popups receive later.
            PFXmlMgr.Inst.m_xmlItemUse.GetData( m_stItemXml.dwItemID, out m_stItemUse );
            // The add-charge widgets are kept only for drink or salad items with a nonzero
            // nAddChargeCount. For example, a salad with count 2 keeps them and shows "+2", while
            // a pizza loses them. Removal is permanent for this row.
            if( m_stItemXml.eFoodType != E_FOOD_TYPE.E_FOOD_DRINK
                && m_stItemXml.eFoodType != E_FOOD_TYPE.E_FOOD_SALAD ) {
                _DeleteAddInven();
            }
            else{
                if( 0 == m_stItemXml.nAddChargeCount ) {
                    _DeleteAddInven();
                }
            }

            if( m_stItemXml.eFoodType == E_FOOD_TYPE.E_FOOD_SALAD
                || m_stItemXml.eFoodType == E_FOOD_TYPE.E_FOOD_DRINK ) {
                if( 0 < m_stItemXml.nAddChargeCount && null != uiLabelAddInven )
                    uiLabelAddInven.text = "+" + m_stItemXml.nAddChargeCount.ToString();
            }
        }
    }

    public E_People people {
        set {
            // Total is ignored. Any value outside the switch leaves the sprite unchanged but still
            // resizes it.
            if( value == E_People.Total )
                return;

            switch( value ) {
                case E_People.Old: {
                    uiImageLike.spriteName = "Ui_InteriorShop_Box_Like_Old";
                } break;
                case E_People.Adult: {
                    uiImageLike.spriteName = "Ui_InteriorShop_Box_Like_Adult";
                } break;
                case E_People.Young: {
                    uiImageLike.spriteName = "Ui_InteriorShop_Box_Like_Student";
                } break;
                case E_People.Baby: {
                    uiImageLike.spriteName = "Ui_InteriorShop_Box_Like_Kid";
                } break;
            }
            uiImageLike.MakePixelPerfect();
        }
    }

    public S_ItemUseXml itemUseXml {
        get {
            return m_stItemUse;
        }
    }

    public int amount
    {
        get {
            return m_vcAmount.value;
        }
        set {
            // The value is stored in m_vcAmount, and the label shows it as "x" plus the value.
            m_vcAmount.value = value;
            uiLableAmount.text = "x" + value.ToString();
        }
    }

    public Vector2 imageSize {
        get {
            return m_ptImageSize;
        }
        set {
            m_ptImageSize = value;
        }
    }

    public string imgName {
        set {
            // Without an atlas, only the texture path is built and the sprite widget is hidden.
            // The image itself loads later in Update. With an atlas, the sprite is set and resized
            // to m_ptImageSize, and the texture widget is hidden.
            if( string.IsNullOrEmpty( m_stItemXml.szAtlas ) == true ) {
                uiImageTexture.material = material;
                m_strImage = "Texture/" + PFXmlItem.GetPath( m_stItemXml.eType ) + "/" + value;
                uiImageItem.gameObject.SetActive( false );
            }
            else {
                uiImageItem.atlas = PFResource.FindAtlas( m_stItemXml.szAtlas );
                uiImageItem.spriteName = value;
                QUADELORWidget.ReSizeImage( uiImageItem, m_ptImageSize );
                uiImageTexture.gameObject.SetActive( false );
            }
        }
    }

    public Material material {
        get {
            // Created on first access and released in OnDestroy.
            if( null == m_material ) {
                m_material = new Material( Shader.Find( "Unlit/Transparent Colored" ) );
            }
            return m_material;
        }
    }

    public string itemName {
        set {
            uiLableName.text = value;
        }
    }

    public int tastePoint {
        set {
            m_nTastePoint = value;
        }
    }

    public string index {
        get {
            return m_strIndex;
        }
        set {
            m_strIndex = value;
        }
    }

    public DateTime dateTimeEnd {
        get {
            return m_dateTimeEnd;
        }
        set {
            m_dateTimeEnd = value;
        }
    }

    private void Update() {
        // Only texture-based rows stream their image. Atlas rows do nothing here.
        if( string.IsNullOrEmpty( m_stItemXml.szAtlas ) == true ) {
            // A row scrolled outside the dialog's collider gives its texture back to
            // EVDAZOTextureMgr. A row inside it loads the texture once no texture is set and a
            // path exists.
            if( false == PFUIDataMgr.dlgInteriorInventory.uiBoxCollider.bounds.Intersects( uiBoxCollider.bounds ) ) {
                if( null != uiImageTexture.mainTexture ) {
                    Texture2D tex = uiImageTexture.mainTexture;
                    uiImageTexture.mainTexture = null;
                    EVDAZOTextureMgr.Inst.Remove( tex );
                }
            }
            else {
                if( false == m_IsLoadImage && null == uiImageTexture.mainTexture && string.IsNullOrEmpty( m_strImage ) == false )
                    _UpdateTexture( EVDAZOTextureMgr.Inst.Load( m_stItemXml.strPackage, m_strImage, TextureFormat.ARGB32 ) );
            }
        }
    }

    private void OnEnable() {
        if( !QUADELORMgr.IsValid() )
            return;
        if( QUADELORMgr.Inst.load )
            return;

        // The countdown runs only for period rows. It updates at once and then every second.
        if( false == string.IsNullOrEmpty( m_strIndex ) ) {
            OnUpdateTime();
            InvokeRepeating( "OnUpdateTime", 1.0f, 1.0f );
        }

    }

    private void OnDisable() {
        if( !QUADELORMgr.IsValid() )
            return;
        if( QUADELORMgr.Inst.load )
            return;

        // Releases a loaded texture and stops the countdown so a hidden row holds neither.
        if( null != uiImageTexture.mainTexture ) {
            Texture2D tex = uiImageTexture.mainTexture;
            uiImageTexture.mainTexture = null;
            EVDAZOTextureMgr.Inst.Remove( tex );
        }

        CancelInvoke( "OnUpdateTime" );
    }

    private void OnUpdateTime() {
        if( false == string.IsNullOrEmpty( m_strIndex ) ) {
            TimeSpan timeSpan = m_dateTimeEnd.Subtract( PFTimeManager.Inst.dateTimeNow );
            // Shows the largest unit with at least one whole unit left, rounded up, and passes the
            // count and unit text as format arguments. For example, 26 hours left gives TotalDays
            // of about 1.08, shown as 2 days, while 59.5 minutes gives 60 minutes. Under one
            // second, or past the end, shows the end text.
            if( 1 <= timeSpan.TotalDays ) {
                uiLabelTime.text = string.Format( PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_INVEN_PERIOD_LEFTTIME" ), Mathf.CeilToInt( (float)timeSpan.TotalDays), PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_DAY" ) );
            }
            else if( 1 <= timeSpan.TotalHours ) {
                uiLabelTime.text = string.Format( PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_INVEN_PERIOD_LEFTTIME" ), Mathf.CeilToInt( (float)timeSpan.TotalHours), PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_HOUR" ) );
            }
            else if( 1 <= timeSpan.TotalMinutes ) {
                uiLabelTime.text = string.Format( PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_INVEN_PERIOD_LEFTTIME" ), Mathf.CeilToInt( (float)timeSpan.TotalMinutes), PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_MIN" ) );
            }
            else if( 1 <= timeSpan.TotalSeconds ) {
                uiLabelTime.text = string.Format( PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_INVEN_PERIOD_LEFTTIME" ), Mathf.CeilToInt( (float)timeSpan.TotalSeconds), PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_SEC" ) );
            }
            else {
                uiLabelTime.text = PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_INVEN_PERIOD_ENDTIME" );
            }
        }

    }

    private void OnDestroy() {
        if( null != uiImageTexture ) {
            QUADELORPanel pPanel = uiImageTexture.panel;
            // With no panel the material is destroyed immediately. Otherwise the panel is given it
            // to delete.
            if( null == pPanel )
                GameObject.DestroyImmediate( m_material );
            else
                pPanel.AddDeleteMaterial( m_material );
        }
    }

    public void CheckEnableCtrl() {
        // Hides the like icon for rows with zero taste points. _ShowGrid calls this each time the
        // grid is shown.
        if( true == uiImageLike.gameObject.activeSelf
            && 0 == m_nTastePoint ) {
            uiImageLike.gameObject.SetActive( false );
        }
    }

    private void OnClickSelectItem( GameObject go ) {
        // The sound plays only when the selection actually changes.
        if( PFUIDataMgr.dlgInteriorInventory.selectItem != this )
            PFSoundMgr.Inst.Play( "10" );

        // This must come before the label writes, because the setter picks and attaches the popup
        // that dlgPopup returns.
        PFUIDataMgr.dlgInteriorInventory.selectItem = this;

        // Usable items get use and sell labels. Period rows get put or buy, depending on whether
        // their index is still placeable, plus delete. All other rows get put and sell.
        if( m_stItemXml.eItemUse != E_ITEM_USE.None ) {
            PFUIDataMgr.dlgInteriorInventory.dlgPopup.uiLabelPut.text = PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_USE" );
            PFUIDataMgr.dlgInteriorInventory.dlgPopup.uiLabelSale.text = PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_DO_SALE" );
        }
        else if( false == string.IsNullOrEmpty( m_strIndex ) ) {
            if( true == PFMgr.Inst.m_ItemPeirod.IsEnablePlacement( m_strIndex ) )
               PFUIDataMgr.dlgInteriorInventory.dlgPopup.uiLabelPut.text = PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_DO_PUT" );
            else
               PFUIDataMgr.dlgInteriorInventory.dlgPopup.uiLabelPut.text = PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_DO_BUY" );
            PFUIDataMgr.dlgInteriorInventory.dlgPopup.uiLabelSale.text = PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_DO_DELETE" );
        }
        else {
            PFUIDataMgr.dlgInteriorInventory.dlgPopup.uiLabelPut.text = PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_DO_PUT" );
            PFUIDataMgr.dlgInteriorInventory.dlgPopup.uiLabelSale.text = PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_DO_SALE" );
        }
    }

    private void OnClickPlacement( GameObject go ) {
        //! 아이템 사용하기
        switch( m_stItemXml.eItemUse ) {
            case E_ITEM_USE.Money: {
                PFUIDataMgr.dlgPopupUseItem.itemXml = m_stItemXml;
                PFUIDataMgr.dlgPopupUseItem.itemUseXml = m_stItemUse;
                PFUIDataMgr.dlgPopupUseItem.uiShow.show = true;
            } return;

            case E_ITEM_USE.Cach: {
                PFUIDataMgr.dlgPopupUseItem.itemXml = m_stItemXml;
                PFUIDataMgr.dlgPopupUseItem.itemUseXml = m_stItemUse;
                PFUIDataMgr.dlgPopupUseItem.uiShow.show = true;
            } return;

            case E_ITEM_USE.Extend:
            case E_ITEM_USE.ReduceTime:
            case E_ITEM_USE.EmploymentResetTime: {
                // These three use types show a fixed message popup instead of the use popup.
                PFUIDataMgr.dlgPopupSocialMsgOK.popType = 79;
                PFUIDataMgr.dlgPopupSocialMsgOK.SetText( string.Empty );
                PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;
            } return;

            case E_ITEM_USE.ActionPoint: {
                PFUIDataMgr.dlgPopupUseItem.itemXml = m_stItemXml;
                PFUIDataMgr.dlgPopupUseItem.itemUseXml = m_stItemUse;
                PFUIDataMgr.dlgPopupUseItem.uiShow.show = true;
            } return;

            case E_ITEM_USE.InvenSlotExtend: {
                PFUIDataMgr.dlgPopupUseItem.itemXml = m_stItemXml;
                PFUIDataMgr.dlgPopupUseItem.itemUseXml = m_stItemUse;
                PFUIDataMgr.dlgPopupUseItem.uiShow.show = true;
            } return;

            case E_ITEM_USE.SaveDecayFood: {
                PFUIDataMgr.dlgPopupUseItem.itemXml = m_stItemXml;
                PFUIDataMgr.dlgPopupUseItem.itemUseXml = m_stItemUse;
                PFUIDataMgr.dlgPopupUseItem.uiShow.show = true;
            } return;

            case E_ITEM_USE.SaveDecayPlant: {
                PFUIDataMgr.dlgPopupUseItem.itemXml = m_stItemXml;
                PFUIDataMgr.dlgPopupUseItem.itemUseXml = m_stItemUse;
                PFUIDataMgr.dlgPopupUseItem.uiShow.show = true;
            } return;

            case E_ITEM_USE.SpringCooler: {
                PFUIDataMgr.dlgPopupUseItem.itemXml = m_stItemXml;
                PFUIDataMgr.dlgPopupUseItem.itemUseXml = m_stItemUse;
                PFUIDataMgr.dlgPopupUseItem.uiShow.show = true;
            } return;

            default: {
                // Items that cannot be placed show a message popup and stop here.
                if( PFMgrInterior.IsEnablePlacement( m_stItemXml.eType, m_stItemXml.eFoodType ) == false ) {
                    PFUIDataMgr.dlgPopupSocialMsgOK.popType = 69;
                    PFUIDataMgr.dlgPopupSocialMsgOK.SetText( string.Empty );
                    PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;
                    return;
                }

                //! 성장 피자/파스타
                List<int> listMastery = null;
                if( m_stItemXml.eFoodType == E_FOOD_TYPE.E_FOOD_PIZZA 
                    || m_stItemXml.eFoodType == E_FOOD_TYPE.E_FOOD_PASTA ) {
                    listMastery = PFMgr.Inst.m_MainFood.FindUpgradeID( m_stItemXml.dwItemID );
                    // Pads the upgrade ID list with zeros up to the amount. For example, amount 3
                    // with upgrade IDs [5] gives [5,0,0]. With an amount of at least 1 the list is
                    // non-empty, so such rows open the tool popup below.
                    for( int i = listMastery.Count; i < m_vcAmount.value; ++i )
                        listMastery.Add( 0 );
                }

                if( null != listMastery && 0 < listMastery.Count ) {
                    // Opens the tool popup in placement mode (sale false) with the per-unit
                    // upgrade list.
                    PFUIDataMgr.dlgPopupInvenToolSell.sale = false;
                    PFUIDataMgr.dlgPopupInvenToolSell.itemID = m_stItemXml.dwItemID;
                    PFUIDataMgr.dlgPopupInvenToolSell.listMastery = listMastery;
                    PFUIDataMgr.dlgPopupInvenToolSell.ShowWindow( true, true );
                }
                else {
                    // Closes the inventory before placement starts.
                    PFUIDataMgr.dlgInteriorInventory.gameObject.SetActive( false );

                    if( false == string.IsNullOrEmpty( m_strIndex ) ) {
                        // A still-placeable period row passes its amount and index. Otherwise -1
                        // is passed with the first flag set and no index.
                        if( true == PFMgr.Inst.m_ItemPeirod.IsEnablePlacement( m_strIndex ) )
                            PFDlgItemShopItem.ClickSelectItem( m_stItemXml, m_stItemUse, m_vcAmount.value, false, true, m_strIndex );
                        else
                            PFDlgItemShopItem.ClickSelectItem( m_stItemXml, m_stItemUse, -1, true, true, null );
                    }
                    else {
                        PFDlgItemShopItem.ClickSelectItem( m_stItemXml, m_stItemUse, m_vcAmount.value, false, true, null );
                    }
                }
            } break;
        }
    }

    private void OnClickSell( GameObject go ) {
        // Each branch returns early if its popup is already shown, so an open popup is not
        // overwritten.
        if( false == string.IsNullOrEmpty( m_strIndex ) ) {
            if( PFUIDataMgr.dlgPopupPeriodItemDelete.uiShow.show )
                return;
            PFUIDataMgr.dlgPopupPeriodItemDelete.index = m_strIndex;
            // Backslashes in the name are shown as spaces.
            PFUIDataMgr.dlgPopupPeriodItemDelete.itemName = m_stItemXml.szName.Replace( "\\", " " );
            PFUIDataMgr.dlgPopupPeriodItemDelete.uiShow.show = true;
            return;
        }

        if( m_stItemXml.eFoodType == E_FOOD_TYPE.E_FOOD_PIZZA 
            || m_stItemXml.eFoodType == E_FOOD_TYPE.E_FOOD_PASTA ) {
            // The list is padded the same way as in placement, then sent to the tool popup in sale
            // mode.
            List<int> listMastery = PFMgr.Inst.m_MainFood.FindUpgradeID( m_stItemXml.dwItemID );
            for( int i = listMastery.Count; i < m_vcAmount.value; ++i )
                listMastery.Add( 0 );

            if( PFUIDataMgr.dlgPopupInvenToolSell.uiShow.show )
                return;

            PFUIDataMgr.dlgPopupInvenToolSell.sale = true;
            PFUIDataMgr.dlgPopupInvenToolSell.itemID = m_stItemXml.dwItemID;
            PFUIDataMgr.dlgPopupInvenToolSell.listMastery = listMastery;
            PFUIDataMgr.dlgPopupInvenToolSell.ShowWindow( true, true );
        }
        else if( m_stItemXml.IsEnableSell == true ) {
            if( PFUIDataMgr.dlgPopupInvenSell.uiShow.show )
                return;
            PFUIDataMgr.dlgPopupInvenSell.xml = m_stItemXml;
            // Passes this row's material to the sell popup. For atlas rows it may still be null.
            PFUIDataMgr.dlgPopupInvenSell.material = m_material;
            PFUIDataMgr.dlgPopupInvenSell.uiShow.show = true;
        }
        else {
            if( PFUIDataMgr.dlgPopupOK.uiShow.show )
                return;
            PFUIDataMgr.dlgPopupOK.text = PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_NOT_ENABLE_SELL" );
            PFUIDataMgr.dlgPopupOK.uiShow.show = true;
        }
    }

    private void _DeleteAddInven() {
        // The fields are set to null after destroying, so later calls and the null checks
        // elsewhere skip them.
        if( null != uiLabelAddInven ) {
            GameObject.DestroyImmediate( uiLabelAddInven.gameObject );
            uiLabelAddInven = null;
        }

        if( null != uiImageAddInven ) {
            GameObject.DestroyImmediate( uiImageAddInven.gameObject );
            uiImageAddInven = null;
        }
    }

    private void _UpdateTexture( Texture2D tex ) {
        uiImageTexture.mainTexture = tex;
        // Sizes the texture to m_ptImageSize and passes the texture manager's low-mode flag.
        QUADELORWidget.ReSizeImage( uiImageTexture, m_ptImageSize, EVDAZOTextureMgr.isLowMode );
    }

    private S_ItemXML m_stItemXml;
    private S_ItemUseXml m_stItemUse;

    private int m_nTastePoint;
    private Vector2 m_ptImageSize = Vector2.zero;
    private Material m_material;
    /// <summary>
    /// Counted rows keep their current amount here. Period rows stay at 1.
    /// </summary>
    private SIXValueCrypt m_vcAmount = new SIXValueCrypt( 0 );
  
    private string m_strImage = string.Empty;
    /// <summary>
    /// Empty for counted rows. Period rows hold their period index here.
    /// </summary>
    private string m_strIndex = string.Empty;
    private DateTime m_dateTimeEnd;
    private bool m_IsLoadImage;
}
