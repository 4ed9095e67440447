/*
 * Shows an NPC message with one OK button. popType looks up an image-popup record, sets the NPC
 * portrait and remembers whether the lookup worked; each later enable then shows that record's
 * text.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/Popup/DlgPopupQuestReward")]
public class PFDlgPopupQuestReward : MonoBehaviour	
{

	public QUADELORLabel m_labelText;
	public QUADELORLabel m_labelOK;

	private QUADELORShow m_uiShow;
	
	public QUADELORImage uiImageNPC;
	
	private S_ImgPopupXml stPopupXml;
	private bool m_IsLoadXML = false;
	
	public int popType
	{
		set
		{
			// The assignment stores the lookup result, so OnEnable knows whether stPopupXml holds
			// data.
			if(m_IsLoadXML = PFXmlMgr.Inst.m_xmlImgPopup.GetData(value, out stPopupXml))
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

	void Start ()
	{	
		m_labelOK.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_OK");
	}

	void OnEnable()
	{
		if(QUADELORMgr.Inst.load)
			return;
		PFUIDataMgr.dlgScreenEffect.Add(this.gameObject);
		PFSoundMgr.Inst.Play("12");
		
		// Without a loaded record, the label keeps whatever text it had.
		if(m_IsLoadXML)
		m_labelText.text = PFXmlMgr.Inst.m_xmlText.GetText(stPopupXml.szText);
	}

	public void OnClickConfirm(GameObject go)
	{
		// The sound plays even when the click is then ignored.
		PFSoundMgr.Inst.Play("7");
		
		if(!uiShow.show)
			return;
		
		uiShow.show = false;
	}
	
}
