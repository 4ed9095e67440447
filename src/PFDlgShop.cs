/*
 * Runs a shop window for one shop object id. Setting id builds one hidden item object per shop
 * entry, using a prefab chosen by the id. It drops entries whose required level exceeds the
 * configured maximum mastery and routes clicks on the rest to OnClickItem. ShowWindow(true) sorts
 * the items that pass the unlock check into two alternating grids, refreshes their state from shop
 * data, and then activates the window. Clicking a normal item selects it, and clicking an item in
 * cooltime opens the food state dialog. Enabling and disabling hide and restore the main UI and
 * pause and resume the option timer, and OnDestroy destroys the item objects.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("PizzaHolic/UI/DlgShop")]
public class PFDlgShop : MonoBehaviour 
{
    public int m_nObjectID;
    public QUADELORGrid       m_GridTop;
    public QUADELORGrid       m_GridBottom;
    private List<PFDlgShopItem> m_ListItem = new List<PFDlgShopItem>();
    private List<PFDlgShopItem> m_listSort = new List<PFDlgShopItem>();
    
    public int id
    {
        get { return m_nObjectID; }
        set
        {
            // Only a changed id builds items, so assigning the same id twice creates nothing new.
            if (m_nObjectID != value)
            {
                m_nObjectID = value;

                S_Shop data = PFMgr.Inst.m_Shop.Find(m_nObjectID);
                // An unknown id still stores the new value but builds no items.
                if (data == null) return;
                for (int i = 0; i < data.stItem.Length; i++)
                {
                    // FindItemObject returns null for ids other than the food and meat shops,
                    // which the null check below handles.
                    GameObject obj = QUADELORMgr.Inst.AddDlgItem(FindItemObject());

                    if (null != obj)
                    {
                        obj.hideFlags = HideFlags.DontSave;
                        obj.name = data.stItem[i].nItemID.ToString();
                        // The items live under the UI manager's transform, not this dialog, which
                        // is why OnDestroy destroys them explicitly.
                        obj.transform.parent = QUADELORMgr.Inst.cachedTransform;
                        S_MATERIAL xml = data.stItem[i].stXml;
                        // Entries needing a level above the configured maximum mastery are
                        // destroyed at once and never enter m_ListItem.
                        if (PFXmlMgr.Inst.m_xmlConfig.m_nMaxMastery < xml.nReqLv)
                        {
                            GameObject.DestroyImmediate(obj);
                        }
                        else
                        {
                            PFDlgShopItem shopItem = obj.GetComponent<PFDlgShopItem>();
                            shopItem.objid = m_nObjectID;
                            shopItem.id = xml.dwItemID;
                            shopItem.atlas  = PFResource.FindAtlas(xml.szAtlas);
                            shopItem.imgName = xml.szImage;
                            shopItem.state = E_SHOP_STATE.normal;
                            
                            QUADELORButtonMessage msg = shopItem.imgBG.gameObject.GetComponent<QUADELORButtonMessage>();
                            // Clicks on the item's background image call OnClickItem on this
                            // dialog.
                            msg.target = gameObject;
                            msg.eMsg = QUADELORButtonMessage.E_MSG.OnClick;
                            msg.functionName = "OnClickItem";
                            
                            m_ListItem.Add(shopItem);
                            // Items stay hidden until SetItemSort places and activates them.
                            obj.SetActive(false);
                        }
                    }
                }
            }
        }
    }
    
	// Use this for initialization
	void Awake () 
	{
        // Converts the position, given for an 800 by 480 layout, using the configured source
        // camera width.
        transform.position = EVDAZOMath.GetPosition2Camera(800, 480, transform.position, PFConfig.m_fSrcCameraWidth);
	}
    
    void OnEnable()
    {
        if (QUADELORMgr.Inst.load) return;
		PFUIDataMgr.dlgScreenEffect.Add(gameObject);
		// Hides main UI windows and pauses the option timer while the shop is open; OnDisable
		// reverses both.
		PFDlgMainUI.ShowWindowUI(false, false, true);
		PFMgr.Inst.m_Option.PlayTimer(false);
    }
    
    void OnDisable()
    {
        // Nothing is restored while the UI manager is gone or loading.
        if (!QUADELORMgr.IsValid()) return;
        if (QUADELORMgr.Inst.load) return;
		PFDlgMainUI.ShowWindowUI(true, false, true);
		PFMgr.Inst.m_Option.PlayTimer(true);
    }
    
    void OnDestroy()
    {
        if (0 < m_ListItem.Count)
        {
            foreach (PFDlgShopItem item in m_ListItem)
            {
                if (null != item)
                {
                    // Destroy is needed because these objects are not children of this dialog.
                    GameObject.Destroy(item.gameObject);
                }
            }
            m_ListItem.Clear();
        }
        
        m_listSort.Clear();
    }
    
    public void ShowWindow(bool IsShow)
    {
        if (IsShow)
        {
            PFSoundMgr.Inst.Play("37");
            PFMgr.Inst.m_Help.ShowHelpSimple(100);
            
            // Only items placed in m_listSort by the sort get their state refreshed below.
            SetItemSort();
            for (int i = 0; i < m_listSort.Count; i++)
            {
                PFDlgShopItem item = m_listSort[i];
                S_ShopItem shopItem = PFMgr.Inst.m_Shop.FindItem(m_nObjectID, item.id);
                item.CheckUnlock();
                item.state = E_SHOP_STATE.Total;
                item.data = null;
                if (shopItem != null)
                {
                    // The state comes from shop data when the item has an entry, and falls back to
                    // normal otherwise.
                    item.state = shopItem.eState;
                }
                else
                {
                    item.state = E_SHOP_STATE.normal;
                }                
                
                item.CheckEnableCtrl();
            } 
        }
        else
        {            
            PFSoundMgr.Inst.Play("6");
            PFMgr.Inst.m_Help.CloseHelpSimple();
        }

        // Activation comes last, so OnEnable runs after the items are already refreshed.
        gameObject.SetActive(IsShow);
    }
    
    // 선택
    public void OnClickItem(GameObject go)
    {
        // The sender is the background image wired in id; its parent carries the PFDlgShopItem.
        PFDlgShopItem dlgSelItem = go.transform.parent.gameObject.GetComponent<PFDlgShopItem>();
        if (dlgSelItem.state == E_SHOP_STATE.normal)
        {
            for (int i = 0; i < m_ListItem.Count; i++)
            {
                // Exactly the items sharing the clicked id are selected; all others are
                // deselected.
                m_ListItem[i].SetSelectItem((dlgSelItem.id == m_ListItem[i].id) ? true : false); 
            }
        }
        else if (dlgSelItem.state == E_SHOP_STATE.cooltime)
        {
            S_ShopItem shopItem = PFMgr.Inst.m_Shop.FindItem(m_nObjectID, dlgSelItem.id);
            if (shopItem != null)
            {
                PFUIDataMgr.dlgFoodState.upgrade = false;
                PFUIDataMgr.dlgFoodState.index = dlgSelItem.id;
                PFUIDataMgr.dlgFoodState.id = m_nObjectID;
                PFUIDataMgr.dlgFoodState.atlas = PFResource.FindAtlas(shopItem.stXml.szAtlas);
                PFUIDataMgr.dlgFoodState.image = shopItem.stXml.szImage;
                PFUIDataMgr.dlgFoodState.itemname = shopItem.stXml.szName;
                PFUIDataMgr.dlgFoodState.enableRemove = false;
                PFUIDataMgr.dlgFoodState.ShowWindow(true);
                // Amount and image are applied after the food state window is shown.
                PFUIDataMgr.dlgFoodState.amount = shopItem.stXml.nAmount;
                PFUIDataMgr.dlgFoodState.SetImage(0);
                
                for (int i = 0; i < m_ListItem.Count; i++)
                {
                    // Items in the buy state lose their selection when the food state dialog
                    // opens.
                    if (m_ListItem[i].state == E_SHOP_STATE.buy)
                    {
                        m_ListItem[i].SetSelectItem(false);
                    }
                }
            }
        }
    }
    
    // 창 닫기
    public void OnClose(GameObject go)
    {
        ShowWindow(false);
    }
    
    public void OnClickShopMove(GameObject go)
    {
        ShowWindow(false);
        int nID = m_nObjectID;
        // The food and meat shops redirect to ids 31 and 30; any other id keeps its own value, and
        // that shop object's OnClick is then invoked.
        switch ((E_FOOD_TYPE)m_nObjectID)
        {
            case E_FOOD_TYPE.E_FOOD_SHOP_FOOD: nID = 31; break;
            case E_FOOD_TYPE.E_FOOD_SHOP_MEAT: nID = 30; break;
        }
        S_Shop data = PFMgr.Inst.m_Shop.Find(nID);
        if (data != null)
        {
            data.objShop.OnClick();
        }
    }
    
    // 정렬
    public void SetItemSort()
    {
            // Rebuilds and sorts m_listSort from m_ListItem before layout.
            _GetEnableList();
        
        Transform trTop = m_GridTop.gameObject.transform;
        Transform trBottom = m_GridBottom.gameObject.transform;
        QUADELORDragable[] arrSort = new QUADELORDragable[2] { m_GridTop.transform.parent.gameObject.GetComponent<QUADELORDragable>(), m_GridBottom.transform.parent.gameObject.GetComponent<QUADELORDragable>() };
        for (int i = 0; i < m_listSort.Count; i++)
        {
            PFDlgShopItem item = m_listSort[i];
            item.RemovePanel();
            // Objects are renamed to their sorted index.
            item.gameObject.name = i.ToString();
            
            
            QUADELORDragableItem shopItemDrag = item.imgBG.gameObject.GetComponent<QUADELORDragableItem>();
            // Items alternate: i = 0, 2, 4 (i + 1 odd) go to the top grid with posZ -90, and i =
            // 1, 3, 5 go to the bottom grid with posZ 90.
            shopItemDrag.m_uiDragable = arrSort[((i + 1) % 2) == 1 ? 0 : 1];
            item.transform.parent = ((i + 1) % 2) == 1 ? trTop : trBottom;
            
            item.posZ = (((i + 1) % 2) == 1 ? -90.0f : 90.0f);
            item.gameObject.SetActive(true);
            
            
            
        }
        m_GridTop.Reposition();
        m_GridBottom.Reposition();
        
        // Both drag areas are flagged because both grids may have changed.
        arrSort[0].updateBound = true;
        arrSort[1].updateBound = true;        
    }
    
    /// <summary>
    /// Orders items by required level, lowest first; equal levels return 0, and List.Sort is not
    /// stable, so their order may vary.
    /// </summary>
    public static int CompItem(PFDlgShopItem left, PFDlgShopItem right)
    {
        S_MATERIAL material_left;
        PFXmlMgr.Inst.m_xmlMaterial.GetData(left.id, out material_left);
        S_MATERIAL material_right;
        PFXmlMgr.Inst.m_xmlMaterial.GetData(right.id, out material_right);
        if      (material_left.nReqLv > material_right.nReqLv)   return 1;
        else if (material_left.nReqLv < material_right.nReqLv)   return -1;

        return 0;
    }
    
    private GameObject FindItemObject()
    {
        E_FOOD_TYPE eType = (E_FOOD_TYPE)m_nObjectID;
        switch (eType)
        {
            case E_FOOD_TYPE.E_FOOD_SHOP_FOOD:        return PFResource.FindUI("DlgShopItem_Material");
            case E_FOOD_TYPE.E_FOOD_SHOP_MEAT:        return PFResource.FindUI("DlgShopItem_Meat");
        }
        return null;
    }
    
    private void _GetEnableList()
    {
        m_listSort.Clear();
        foreach (PFDlgShopItem item in m_ListItem)
        {
            // Only items for which CheckUnlock returns false are listed and shown.
            if (!item.CheckUnlock())
            {
                m_listSort.Add(item);
            }
        }
        
        m_listSort.Sort(CompItem);
    }
}
