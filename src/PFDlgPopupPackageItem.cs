/*
 * One package row: id fills the name and icon from the item record, and the accept flag decides,
 * through CheckAccept, whether the accepted mark or the Accept button is visible.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/Popup/DlgPopupPackageItem")]
public class PFDlgPopupPackageItem : MonoBehaviour
{
	public QUADELORLabel uiLabelName;
	public QUADELORLabel uiLabelAccept;
	
	public QUADELORImage uiImageItem;
	public QUADELORImage uiImageAccept;
	
	public QUADELORButton uiBtnAccept;
	
	private int m_nItemID;
	private bool m_IsAccept = false;
	
	public int id
	{
		set 
		{ 
			m_nItemID = value;
			
			S_ItemXML stXml;
			if(PFXmlMgr.Inst.m_xmlItem.GetItem(m_nItemID, out stXml))
			{
				uiLabelName.text = stXml.szName;
				uiImageItem.atlas = PFResource.FindAtlas(stXml.szAtlas);
				uiImageItem.spriteName = stXml.szImage;
			}
		}
	}
	
	public bool accept
	{
		get { return m_IsAccept; }
		set { m_IsAccept = value; }
	}
		
	public void CheckAccept()
	{
		uiImageAccept.gameObject.SetActive(m_IsAccept);
		uiBtnAccept.gameObject.SetActive(!m_IsAccept);
	}
	
	
	public void OnClickAccept(GameObject go)
	{
		// Only hides the button; the accept flag and the mark stay as they were.
		uiBtnAccept.gameObject.SetActive(false);
	}
}
