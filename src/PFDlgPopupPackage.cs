/*
 * Lists a package's items. Setting packageID to a different value destroys the current grid rows
 * and builds one item row per entry in the package record, each tied to the grid's dragable. Every
 * enable outside loading then asks each row to refresh its accept display.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/Popup/DlgPopupPackage")]
public class PFDlgPopupPackage : MonoBehaviour
{
	public QUADELORLabel uiLabelText;
	public QUADELORGrid uiGrid;
	
	private QUADELORShow m_uiShow;
	private int m_nPackageID;
	private S_ItemPackage stXml;
	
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
	
	public int packageID
	{
		get { return m_nPackageID; }
		set
		{
			// Setting the same ID again keeps the existing rows.
			if(m_nPackageID != value)
			{
				m_nPackageID = value;
				
				// Destroy takes effect at the end of the frame, so childCount and the child order
				// stay fixed during this loop.
				for(int i = 0; i < uiGrid.transform.childCount; ++i)
				{
					Transform child = uiGrid.transform.GetChild(i);
					Destroy(child.gameObject);
				}
				
				if(PFXmlMgr.Inst.m_xmlItemPackage.GetData(m_nPackageID, out stXml))
				{
					QUADELORDragable dragable = uiGrid.gameObject.GetComponent<QUADELORDragable>();
					for(int i = 0; i < stXml.nVarCount; i++)
					{
						GameObject objItem = QUADELORMgr.Inst.AddDlgItem(PFResource.FindUI("DlgPopupPackageItem"));
						if(null != objItem)
						{
							objItem.hideFlags = HideFlags.DontSave;
							// Rows are named 1, 2, 3 and so on, in record order.
							objItem.name = (i + 1).ToString();
							objItem.transform.parent = uiGrid.transform;
							PFDlgPopupPackageItem item = objItem.GetComponent<PFDlgPopupPackageItem>();
							item.id = stXml.nVarID[i];
							item.accept = false;
							
							QUADELORDragableItem dragableItem = objItem.GetComponent<QUADELORDragableItem>();
							dragableItem.m_uiDragable = dragable;
							
							// Rows are shown as soon as they are created.
							objItem.SetActive(true);
						}
					}
					
					uiGrid.Reposition();
					// Asks the dragable to recompute its bounds for the new rows.
					dragable.updateBound = true;
				}
			}
		}
	}
	
	void OnEnable()
	{
		if(QUADELORMgr.Inst.load)
			return;
		PFUIDataMgr.dlgScreenEffect.Add(this.gameObject);
		PFSoundMgr.Inst.Play("12");
		
		
		for(int i = 0; i < uiGrid.transform.childCount; ++i)
		{
			Transform child = uiGrid.transform.GetChild(i);
			PFDlgPopupPackageItem item = child.GetComponent<PFDlgPopupPackageItem>();
			if(null != item)
			{
				item.CheckAccept();
			}
		}
	}
	
	public void OnClickClose(GameObject go)
	{
		PFSoundMgr.Inst.Play("6");
		uiShow.show = false;
	}
}
