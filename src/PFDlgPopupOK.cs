/*
 * Shows a message with an OK button and an optional second line. That line is hidden on Awake and
 * on each disable outside loading, and it is shown again only when text2 is set.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/Popup/DlgPopupOK")]
public class PFDlgPopupOK : MonoBehaviour
{
	public QUADELORLabel uiLabelText;
	public QUADELORLabel uiLabelText2;
	public QUADELORLabel uiLabelYes;
	
	public QUADELORShow uiShow;
	
	bool m_IsShow2 = false;
	
	public string text
	{
		set { uiLabelText.text = value; }
	}
	
	public string text2
	{
		set 
		{ 
			m_IsShow2 = true;
			uiLabelText2.text = value; 
			uiLabelText2.gameObject.SetActive(true);
		}
	}
	
	void Start()
	{
		// If text2 was set before the object first woke, Awake has hidden the label again, and
		// this flag lets Start show it. The flag is only ever set to true in this class.
		if(m_IsShow2 && !uiLabelText2.gameObject.activeSelf)
			uiLabelText2.gameObject.SetActive(true);
		
		uiLabelYes.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_OK");
	}
	
	void Awake()
	{
		uiLabelText2.gameObject.SetActive(false);
	}
	
	void OnEnable()
	{
		if(QUADELORMgr.Inst.load)
			return;
		PFUIDataMgr.dlgScreenEffect.Add(this.gameObject);
		PFSoundMgr.Inst.Play("12");
	}
	
	void OnDisable()
	{
		if(QUADELORMgr.Inst.load)
			return;
		uiLabelText2.gameObject.SetActive(false);
	}
	
	public void OnClickOk(GameObject go)
	{
		if(!uiShow.show)
			return;
		PFSoundMgr.Inst.Play("7");
		
		uiShow.show = false;
	}
}
