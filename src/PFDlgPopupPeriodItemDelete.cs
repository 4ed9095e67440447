/*
 * Confirms deleting a period interior item, which is identified by a string index. Yes removes it
 * from the item manager, then from the interior inventory dialog, then through the web request,
 * and finally hides the window.
 */
using UnityEngine;

public class PFDlgPopupPeriodItemDelete : MonoBehaviour 
{
	public QUADELORLabel uiLabelText;
	public QUADELORLabel uiLabelYes;
	public QUADELORLabel uiLabelNo;
	
	public QUADELORShow uiShow;
	
	private string m_strIndex;
	
	public string index
	{
		get { return m_strIndex; }
		set { m_strIndex = value; }
	}
	
	public string itemName
	{
		set
		{
			// The looked-up text is used as a format string, with the item name as argument {0}.
			uiLabelText.text = string.Format(PFXmlMgr.Inst.m_xmlText.GetText("TEXT_PERIODITEM_DELETE"), value);		
		}
	}
	
	void OnEnable()
	{
		if(QUADELORMgr.Inst.load)
			return;
		PFUIDataMgr.dlgScreenEffect.Add(this.gameObject);
		PFSoundMgr.Inst.Play("12");
	}
	
	void Start()
	{
		uiLabelYes.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_YES");
		uiLabelNo.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_NO");
	}
	
	public void OnClickYes(GameObject go)
	{
		// Both buttons ignore clicks unless the window is marked shown.
		if(!uiShow.show)
			return;
		
		PFSoundMgr.Inst.Play("7");
		
		PFMgr.Inst.m_ItemPeirod.DeleteInterior(m_strIndex);
		PFUIDataMgr.dlgInteriorInventory.DeletePeriod(m_strIndex);
		PFWebSendItem.DeletePeriodInterior(m_strIndex);
		
		uiShow.show = false;
	}
	
	public void OnClickNo(GameObject go)
	{
		if(!uiShow.show)
			return;
		
		PFSoundMgr.Inst.Play("6");
		
		uiShow.show = false;
	}
}
