/*
 * Lists the player's timed items as rows under a grid, one row per use type taken from
 * PFMgr.Inst.m_ItemPeirod.listItemPeriod. On enable it rebuilds the rows when the update flag is
 * set or the row count differs from the list length, then clears any selection. _UpdateItem
 * creates a row only for types not yet present. It relies on _IsHaveItem both to detect existing
 * rows and to make them reload their record. Each new row sends its button messages back to this
 * component, so OnClickSelectItem can show the select button on the clicked row's type alone.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("PizzaHolic/UI/DlgItemPeriod")]
public class PFDlgItemPeriod : MonoBehaviour 
{
    public QUADELORGrid uiGrid;
    public QUADELORLabel uiLabelText;
    public QUADELORLabel uiLabelNotItem;
    public GameObject goNotItem;
    public QUADELORDragable uiDragable;
    
    private bool m_IsUpdate = false;
	// Use this for initialization
	void Start () 
	{
        uiLabelText.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ITEMPERIOD_UILABEL");
        uiLabelNotItem.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ITEMPERIOD_UILABEL_NOT");
	}
	
	void OnEnable()
	{
        PFUIDataMgr.dlgScreenEffect.Add(gameObject);

        // For example, three entries in the list and two rows triggers a rebuild; _UpdateItem then
        // only adds rows for types that are missing.
        if (m_IsUpdate || PFMgr.Inst.m_ItemPeirod.listItemPeriod.Count != uiGrid.transform.childCount)
        {
            _UpdateItem();
        }
		
        // Passing null keeps type at -1, so every row whose type is not -1 hides its select
        // button.
        OnClickSelectItem(null);
	}
	
	public void OnClickClose(GameObject go)
	{
		gameObject.SetActive(false);
	}
	
	public void OnClickSelectItem(GameObject go)
	{
		Transform trItemList = uiGrid.transform;
		// -1 stands for no selection and is kept when the sender carries no row component.
		int type = -1;
		if (null != go && null != go.GetComponent<PFDlgItemPeriodItem>())
		{
			type = (int)go.GetComponent<PFDlgItemPeriodItem>().type; 
		}
		for (int i = 0; i < trItemList.childCount; i++)
		{
			PFDlgItemPeriodItem xdlg = trItemList.GetChild(i).GetComponent<PFDlgItemPeriodItem>();
			xdlg.SetSelectItem(type == (int)xdlg.type ? true : false);
		}
	}
    
    public void DeleteAllItem()
    {
        Transform trItemList = uiGrid.transform;
		// DestroyImmediate removes the child at once, so childCount falls on each pass; with the
		// deferred Destroy the count would not change inside this loop and it would never end.
		while (0 < trItemList.childCount)
        {
            Transform tr = trItemList.GetChild(0);
            if (null != tr)
            {
                GameObject.DestroyImmediate(tr.gameObject);
            }
        }
        
        uiGrid.Reposition();
    }
    
    public void DeleteItem(int nType)
    {
        Transform trItemList = uiGrid.transform;
		for (int i = 0; i < trItemList.childCount; i++)
        {
            PFDlgItemPeriodItem xdlg = trItemList.GetChild(i).GetComponent<PFDlgItemPeriodItem>();
            if (null != xdlg && nType == (int)xdlg.type)
            {
                GameObject.DestroyImmediate(xdlg.gameObject);
                // Stop at the first match, since _UpdateItem never adds a second row for a type
                // already present.
                break;
            }
        }
        
        uiGrid.Reposition();
        // The content size changed, so the drag area is flagged to update its bounds.
        uiDragable.updateBound = true;
    }
    
    /// <summary>
    /// Write-only; setting it true makes the next OnEnable rebuild the rows even when the counts
    /// match.
    /// </summary>
    public bool update
    {
        set
        {
            m_IsUpdate = value;
        }
    }
    
    private void _UpdateItem()
    {
        List<S_ItemPeriod> list = PFMgr.Inst.m_ItemPeirod.listItemPeriod;
        
        // The empty-list notice shows only when there are no timed items.
        goNotItem.SetActive(list.Count == 0 ? true : false);
        
        foreach (S_ItemPeriod data in list)
        {
            if (!_IsHaveItem(data.nUseType))
            {
                GameObject go = Instantiate(PFResource.FindUI("DlgItemPeriodItem")) as GameObject;
                if (null != go)
                {
                    go.name = ((E_ITEM_USE)data.nUseType).ToString();
                    // Parenting under the grid is what makes the row count in OnEnable,
                    // _IsHaveItem and Reposition.
                    go.transform.parent = uiGrid.transform; 
                    PFDlgItemPeriodItem item = go.GetComponent<PFDlgItemPeriodItem>();
                    if (null != item)
                    {
                        // Assigning type makes the row load its record, name label and sprite, so
                        // it must come after the parent and prefab are in place.
                        item.type = (E_ITEM_USE)data.nUseType;
                        
                        QUADELORDragableItem uiDragableItem = go.GetComponent<QUADELORDragableItem>();
                        if (null != uiDragableItem)
                        {
                            uiDragableItem.m_uiDragable = uiDragable;
                        }
                        
                        QUADELORButtonMessage msg = go.GetComponent<QUADELORButtonMessage>();
                        if (null != msg)
                        {
                            // Row clicks are delivered to this dialog, for example to
                            // OnClickSelectItem.
                            msg.target = gameObject;
                        }
                        
                    }                    
                }
            }
        }
        uiGrid.Reposition();
        uiDragable.updateBound = true;
    }
    
    private bool _IsHaveItem(int nType)
    {
        for (int i = 0; i < uiGrid.transform.childCount; i++)
        {
            PFDlgItemPeriodItem dlg = uiGrid.transform.GetChild(i).GetComponent<PFDlgItemPeriodItem>();
            if (null != dlg && nType == (int)dlg.type)
            {
                // Side effect: an existing row re-fetches its record, so a rebuild also refreshes
                // the countdown data of rows kept.
                dlg.refresh = true;
                return true;
            }
        }
        return false;
    }

}
