/*
 * One entry in the item shop group list. Assigning itemXml does all the binding: it fills the
 * image from an atlas sprite or a loaded texture, sets the price, the taste-point badge, the lock
 * overlays, the button title and the hide flag. While enabled, the price is refreshed every second
 * so event discounts show up as they start and end. Set imageSize before itemXml, because the
 * setter resizes the image with the stored size. A texture loaded here is handed back to the
 * texture manager on disable, and the lazily built material is released on destroy.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class PFDlgItemShopGroupItem : MonoBehaviour
{
    public QUADELORTexture uiImageTexture;             // 이미지(Texture)
    public QUADELORImage   uiImageItem;                // 이미지(Atlas)
    public QUADELORImage   uiImagePrice;               // 화폐 이미지
    public QUADELORImage   uiImageBG;                  // 백그라운드 이미지
    public QUADELORImage   uiImageLVLock;              // Lock 이미지(가로)
    public QUADELORImage   uiImageLike;                // 선호도 이미지
    public QUADELORLabel   uiLablePrice;               // 화폐 라벨
    public QUADELORLabel   uiLableLV;                  // 레벨 라벨
    public QUADELORLabel   uiLableLike;                // 선호도 라벨
    public QUADELORButton  uiButton;                   // 선택 버튼

    public QUADELORImage   uiImageCookLock;            // Lock 이미지(세로)
    public QUADELORLabel   uiLabelCookLv;              // 쿡 레벨
    public QUADELORLabel   uiLabelBtnTitle;            // 버튼 타이틀
    public QUADELORLabel   uiLabelEvent;               // 이벤트 Label

    /// <summary>
    /// An item ID of 0 means nothing is bound yet; OnUpdatePrice checks for this and does nothing.
    /// </summary>
    private S_ItemXML m_stItemXml;                  // Xml basic 정보
    /// <summary>
    /// Looked up by item ID whenever itemXml is set; CheckLevel reads nData3/nData4 from it, and it
    /// is passed to the level check and to placement.
    /// </summary>
    private S_ItemUseXml m_stItemUse;               // Xml item 정보
    /// <summary>
    /// Created on first read of material and released in OnDestroy, either right away or through
    /// the panel.
    /// </summary>
    private Material m_material;
    /// <summary>
    /// Written only by CheckLevel for Plant items, and passed to IsEnableLV as the plant's required
    /// level.
    /// </summary>
    private int m_nPlantReqLv;
    /// <summary>
    /// Recomputed by every CheckLevel call; the group dialog skips entries where this is set.
    /// </summary>
    private bool m_IsHideItem;
    
    /// <summary>
    /// Target size for both the sprite path and the texture path; stays zero until imageSize is
    /// assigned.
    /// </summary>
    private Vector2 m_ptImageSize = Vector2.zero;
    private string m_strImage = string.Empty;


    public S_ItemXML itemXml
    {
        get
        {
            return m_stItemXml;
        }
        set
        {
            // Names the GameObject after the item ID, so each entry in the grid can be identified
            // by its item.
            gameObject.name = value.dwItemID.ToString();
            this.m_stItemXml = value;
            // Must run before CheckLevel below, which reads m_stItemUse.
            PFXmlMgr.Inst.m_xmlItemUse.GetData(this.m_stItemXml.dwItemID, out m_stItemUse);
            // An empty atlas name selects the texture path, where the path is "Texture/" + type
            // folder + "/" + image name.
            if (string.IsNullOrEmpty(m_stItemXml.szAtlas))
            {
                uiImageTexture.material = this.material;
                this.m_strImage = "Texture/" + PFXmlItem.GetPath(m_stItemXml.eType) + "/" + m_stItemXml.szImage;
                // The texture comes from the manager using the item's package; OnDisable gives it
                // back through Remove.
                this._UpdateTexture(EVDAZOTextureMgr.Inst.Load(m_stItemXml.strPackage, this.m_strImage, TextureFormat.ARGB32));
                uiImageItem.gameObject.SetActive(false);
                uiImageTexture.gameObject.SetActive(true);
            }
            else
            {
                uiImageItem.atlas = PFResource.FindAtlas(m_stItemXml.szAtlas);                
                uiImageItem.spriteName = m_stItemXml.szImage;
                uiImageItem.gameObject.SetActive(true);
                // Scales the sprite to m_ptImageSize, so an imageSize set later would not apply
                // until itemXml is set again.
                QUADELORWidget.ReSizeImage(uiImageItem, m_ptImageSize);
                uiImageTexture.gameObject.SetActive(false);
            }

            // price
            this.OnUpdatePrice();

            // 선호도
            if (m_stItemXml.nTastePoint == 0)
            {
                uiLableLike.gameObject.SetActive(false);
                uiImageLike.gameObject.SetActive(false);
            }
            else
            {
                // People values not listed here leave the sprite as it already was.
                switch(m_stItemXml.ePeople)
                {
                    case E_People.Old:
                        uiImageLike.spriteName = "Ui_InteriorShop_Box_Like_Old";
                        break;
                    case E_People.Adult:
                        uiImageLike.spriteName = "Ui_InteriorShop_Box_Like_Adult";
                        break;
                    case E_People.Young:
                        uiImageLike.spriteName = "Ui_InteriorShop_Box_Like_Student";
                        break;
                    case E_People.Baby:
                        uiImageLike.spriteName = "Ui_InteriorShop_Box_Like_Kid";
                        break;
                }

                uiImageLike.MakePixelPerfect();
                uiLableLike.text = "+" + m_stItemXml.nTastePoint.ToString();
                uiLableLike.gameObject.SetActive(true);
                uiImageLike.gameObject.SetActive(true);
            }

            // Updates the lock overlays and m_IsHideItem for the new item.
            CheckLevel();

            // 버튼 타이틀
            if(m_stItemXml.eItemUse != E_ITEM_USE.None)
            {
                // Items with any use type get the buy title; all other items get the put
                // (placement) title.
                uiLabelBtnTitle.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_DO_BUY");
            }
            else
            {
                uiLabelBtnTitle.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_DO_PUT");
            }
        }
    }

    public bool isHideItem
    {
        get
        {
            return m_IsHideItem;
        }
    }

    public Material material
    {
        get
        {
            if (null == m_material)
            {
                m_material = new Material(Shader.Find("Unlit/Transparent Colored"));
            }
            return m_material;
        }
    }

    public Vector2 imageSize
    {
        get
        {
            return this.m_ptImageSize;
        }
        set
        {
            this.m_ptImageSize = value;
        }
    }


    void Start()
    {
        
    }

    void OnDestroy()
    {
        if (null != this.uiImageTexture)
        {
            // If the texture widget sits in a panel, the panel is given the material to delete;
            // otherwise it is destroyed at once.
            QUADELORPanel pnl = this.uiImageTexture.panel;
            if (null == pnl)
            {
                DestroyImmediate(m_material);
            }
            else
            {
                pnl.AddDeleteMaterial(m_material);
            }
        }
    }

    void OnEnable()
    {
        if (QUADELORMgr.Inst.load)
        {
            return;
        }
        // Refreshes the price immediately, then every second, so the event label and discount
        // follow the current time.
        InvokeRepeating("OnUpdatePrice", 0f, 1f);
    }

    void OnDisable()
    {
        // Does nothing while the UI manager is invalid or still loading.
        if (!QUADELORMgr.IsValid())
        {
            return;
        }

        if (QUADELORMgr.Inst.load)
        {
            return;
        }

        // Only the texture path holds a loaded texture; the widget reference is cleared first, and
        // then the texture is handed back.
        if (string.IsNullOrEmpty(m_stItemXml.szAtlas))
        {
            if (null != this.uiImageTexture.mainTexture)
            {
                Texture2D tex = this.uiImageTexture.mainTexture;
                this.uiImageTexture.mainTexture = null;
                EVDAZOTextureMgr.Inst.Remove(tex);
            }
        }
    }

    void OnUpdatePrice()
    {
        // Skips entries that have not been bound yet, since this also runs from InvokeRepeating.
        if(m_stItemXml.dwItemID == 0)
        {
            return;
        }

        int nPrice = m_stItemXml.nPrice;
        int nEventDC = 0;

        if (PFMgr.Inst.m_Event.IsDateIn(PFMgrEvent.E_TYPE.Item, m_stItemXml.dwItemID, out nEventDC, PFTimeManager.Inst.dateTimeNow))
        {
            // Discount is a percentage rounded up, e.g. 999 at 15% gives 999 × 0.85 = 849.15,
            // which becomes 850.
            nPrice = Mathf.CeilToInt(nPrice * (1f - (nEventDC / 100f)));
            if(null != this.uiLabelEvent)
            {
                this.uiLabelEvent.gameObject.SetActive(true);
            }
        }
        else
        {
            if (null != this.uiLabelEvent)
            {
                this.uiLabelEvent.gameObject.SetActive(false);
            }
        }
        switch (m_stItemXml.ePriceType)
        {
            case E_Price.money:
                this.uiImagePrice.spriteName = "Ui_InteriorShop_Box_Money";
                // "n0" prints group separators and no decimals, e.g. 12,500.
                this.uiLablePrice.text = nPrice.ToString("n0");
                break;
            case E_Price.cash:
                this.uiImagePrice.spriteName = "Ui_InteriorShop_Box_Cash00";
                this.uiLablePrice.text = nPrice.ToString("n0");
                break;
            case E_Price.social:
                this.uiImagePrice.spriteName = "Ui_InteriorShop_Box_Social";
                this.uiLablePrice.text = nPrice.ToString("n0");
                break;
            case E_Price.Dollar:
                this.uiImagePrice.spriteName = string.Empty;
                // The Dollar case formats the raw nPrice, so an event discount does not change
                // this label.
                this.uiLablePrice.text = string.Format(PFXmlMgr.Inst.m_xmlText.GetText("TEXT_CASH_UNIT"), ChinaSDKManager.Cash2UnitStr(PFResource.m_eLanguage, m_stItemXml.nPrice));
                break;
        }

    }

    void OnClickSelectItem(GameObject go)
    {
        // Clicks on a locked entry are ignored.
        if (this._IsEnableLv())
        {

            // Plays the select sound only when a different button becomes the selection.
            if (PFUIDataMgr.dlgItemShop.selectItem != uiButton.gameObject)
            {
                PFSoundMgr.Inst.Play("10");
            }
            PFUIDataMgr.dlgItemShop.selectItem = uiButton.gameObject;

            // Pizza and pasta with a cook-level requirement open help 10, and salad and drink with
            // a size increase open help 11; the value goes in through etc.
            if (m_stItemXml.eFoodType == E_FOOD_TYPE.E_FOOD_PIZZA || m_stItemXml.eFoodType == E_FOOD_TYPE.E_FOOD_PASTA)
            {
                if (0 < m_stItemXml.nReqCookLv)
                {
                    PFMgr.Inst.m_Help.etc = m_stItemXml.nReqCookLv;
                    PFMgr.Inst.m_Help.ShowHelpSimple(10);
                }
            }
            else if (m_stItemXml.eFoodType == E_FOOD_TYPE.E_FOOD_SALAD || m_stItemXml.eFoodType == E_FOOD_TYPE.E_FOOD_DRINK)
            {
                if (0 < m_stItemXml.nAddChargeCount)
                {
                    PFMgr.Inst.m_Help.etc = m_stItemXml.nAddChargeCount;
                    PFMgr.Inst.m_Help.ShowHelpSimple(11);
                }
                else
                {
                    // Salad or drink with no size increase closes any simple help that is open.
                    PFMgr.Inst.m_Help.CloseHelpSimple();
                }
            }
        }
    }

    void OnClickPlacement(GameObject go)
    {
        // Cleared before the shared selection call, which gets the item, its use data, -1 and two
        // true flags; then the group dialog is closed.
        PFUIDataMgr.dlgPopupItemBuy.dlgInteriorShopItem = null;
        PFDlgItemShopItem.ClickSelectItem(m_stItemXml, m_stItemUse, -1, true, true, null);

        PFUIDataMgr.dlgItemShopGroup.ShowWindow(false);
    }

    public void CheckLevel()
    {


        switch (m_stItemXml.eType)
        {
            case E_ITEM_TYPE.Tool:                
                // Tool items of other food types leave every lock overlay unchanged.
                switch (m_stItemXml.eFoodType)
                {
                    case E_FOOD_TYPE.E_FOOD_PIZZA:
                    case E_FOOD_TYPE.E_FOOD_PASTA:
                    case E_FOOD_TYPE.E_FOOD_SALAD:
                    case E_FOOD_TYPE.E_FOOD_DRINK:

                        // The requirement text is written only while total size-up mastery is
                        // below it; otherwise the label keeps its earlier text.
                        if (PFMgr.Inst.m_FoodMastery.totalsizeup < m_stItemXml.nReqSizePt)
                        {
                            uiLabelCookLv.text = m_stItemXml.nReqSizePt.ToString();
                        }                   

                        // Visibility follows the shared level check, not the comparison above, and
                        // the horizontal level lock is always hidden for these items.
                        if (this._IsEnableLv())
                        {
                            this.uiLabelCookLv.gameObject.SetActive(false);
                            this.uiImageCookLock.gameObject.SetActive(false);
                        }
                        else
                        {
                            this.uiLabelCookLv.gameObject.SetActive(true);
                            this.uiImageCookLock.gameObject.SetActive(true);
                        }

                        this.uiLableLV.gameObject.SetActive(false);
                        this.uiImageLVLock.gameObject.SetActive(false);

                        break;
                }                
                break;
            case E_ITEM_TYPE.Plant:
                // The plant's required level comes from plant data; if the lookup fails,
                // m_nPlantReqLv keeps its previous value.
                S_PlantXml stPlant;
                if(PFXmlMgr.Inst.m_xmlPlant.GetData(m_stItemXml.dwItemID, out stPlant))
                {
                    this.m_nPlantReqLv = stPlant.nReqCookLv;
                    if (PFMgr.Inst.m_FoodMastery.totalsizeup < m_nPlantReqLv)
                    {
                        uiLabelCookLv.text = m_nPlantReqLv.ToString();
                    }
                }
                

                if (this._IsEnableLv())
                {
                    this.uiLabelCookLv.gameObject.SetActive(false);
                    this.uiImageCookLock.gameObject.SetActive(false);                    
                }
                else
                {
                    this.uiLabelCookLv.gameObject.SetActive(true);
                    this.uiImageCookLock.gameObject.SetActive(true);                    
                }

                this.uiLableLV.gameObject.SetActive(false);
                this.uiImageLVLock.gameObject.SetActive(false);
                break;
            default:
                // Other item types show the account-level requirement with the horizontal lock and
                // hide the vertical cook lock.
                if (null != this.uiLableLV)
                {
                    this.uiLableLV.text = m_stItemXml.nReqLv.ToString();
                }

                if (_IsEnableLv())
                {
                    this.uiLableLV.gameObject.SetActive(false);
                    this.uiImageLVLock.gameObject.SetActive(false);
                }
                else
                {
                    this.uiLableLV.gameObject.SetActive(true);
                    this.uiImageLVLock.gameObject.SetActive(true);
                }

                this.uiLabelCookLv.gameObject.SetActive(false);
                this.uiImageCookLock.gameObject.SetActive(false);
                break;
        }

        // Reset on every call, so rebinding an entry to a different item clears an earlier hide.
        m_IsHideItem = false;

        if (m_stItemXml.eType == E_ITEM_TYPE.ExpandLand)
        {
            // Land expansion is hidden when both target sizes fit the current map, e.g. on a 20×20
            // map, nData3 = 20 and nData4 = 20 give 20 < 21 twice, so hidden; nData3 = 21 stays
            // visible.
            Vector2 ptSize = EVDAZOMap.Inst.size;
            if (m_stItemUse.nData3 < (int)ptSize.x + 1 && m_stItemUse.nData4 < (int)ptSize.y + 1)
            {
                m_IsHideItem = true;
            }
        }
    }

    private bool _IsEnableLv()
    {
        // Uses the shared shop level rule, so this entry agrees with the main shop list.
        return PFDlgItemShopItem.IsEnableLV(ref m_stItemXml, ref m_stItemUse, m_nPlantReqLv);
    }

    private void _UpdateTexture(Texture2D tex)
    {
        uiImageTexture.mainTexture = tex;
        // Resizes to m_ptImageSize, passing the manager's low-mode flag.
        QUADELORWidget.ReSizeImage(uiImageTexture, m_ptImageSize, EVDAZOTextureMgr.isLowMode);   
    }
}
