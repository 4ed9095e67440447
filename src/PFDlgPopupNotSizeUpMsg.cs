/*
 * Shows a one-button message with an NPC portrait. Setting popType looks up an image-popup record
 * and, if it is found, sets and resizes the portrait; the message text itself is fixed in Start.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/Popup/DlgPopupNotSizeUpMsg")]
public class PFDlgPopupNotSizeUpMsg : MonoBehaviour {
	
	public QUADELORLabel uiLabelSizePt;
	public QUADELORLabel uiLabelTitle;

	
	public QUADELORLabel m_labelText;
	public QUADELORLabel uiLabelYes;
	
	
	private QUADELORShow m_uiShow;
	
	public QUADELORImage uiImageNPC;
	
	private S_ImgPopupXml stPopupXml;
	
	public int popType
	{
		set
		{
			if(PFXmlMgr.Inst.m_xmlImgPopup.GetData(value, out stPopupXml))
			{
				uiImageNPC.spriteName = PFUIDataMgr.FindNpcTalkImage(stPopupXml.eNpc);
				QUADELORWidget.ReSizeImageGreat(uiImageNPC, PFConfig.m_ptImageSizePopupNPC);
			}
		}
	}
	
	public QUADELORShow uiShow
	{
		get 
		{ 
			if(null == m_uiShow)
			{
				m_uiShow = GetComponent<QUADELORShow>();
			}
			return m_uiShow;
		}
	}
	
	void OnEnable()
	{
		// During a UI manager load, the screen effect and open sound are skipped.
		if(QUADELORMgr.Inst.load)
			return;
		PFUIDataMgr.dlgScreenEffect.Add(this.gameObject);
		PFSoundMgr.Inst.Play("12");
	}
	
	// Use this for initialization
	void Start ()
	{	
		uiLabelYes.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_OK");
		m_labelText.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_UNLOCK_QUEST");
	}
	
	
	public void OnClickConfirm(GameObject go)
	{
		// Clicks are ignored unless the window is marked shown, so the sound and the hide happen
		// only while it is open.
		if(!m_uiShow.show)
			return;
		
		PFSoundMgr.Inst.Play("7");
		
		uiShow.show = false;
	}	
}
