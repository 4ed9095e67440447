/*
 * Yes/no popup with an NPC image chosen by popType and a message built by SetText; opening it
 * registers the screen effect, and the No handler only hides it.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/Popup/DlgPopupAllPlacement")]
public class PFDlgPopupAllPlacement : MonoBehaviour 
{
	public QUADELORLabel uiLabelMsg;
	public QUADELORLabel uiLabelYes;
	public QUADELORLabel uiLabelNo;
	public QUADELORButtonMessage uiButtonMsgYes;
	
	private QUADELORShow					m_uiShow;
	public QUADELORImage					uiImageNPC;
	private S_ImgPopupXml				stPopupXml;
	
	public int popType
	{
		set
		{
			// The NPC image changes only when the lookup succeeds.
			if( PFXmlMgr.Inst.m_xmlImgPopup.GetData( value , out stPopupXml ) )
			{
				uiImageNPC.spriteName = PFUIDataMgr.FindNpcTalkImage( stPopupXml.eNpc );
				QUADELORWidget.ReSizeImageGreat( uiImageNPC, PFConfig.m_ptImageSizePopupNPC );
			}
		}
	}
	public QUADELORShow uiShow
	{
		get
		{
			if( null == m_uiShow )
				m_uiShow = GetComponent<QUADELORShow>();
			return m_uiShow;
		}
	}

	void OnEnable()
	{
		if( QUADELORMgr.Inst.load )
			return;
		
		PFUIDataMgr.dlgScreenEffect.Add( gameObject );
		
		PFSoundMgr.Inst.Play("12");
	}

	// Use this for initialization
	void Start () 
	{
		uiLabelYes.text	= PFXmlMgr.Inst.m_xmlText.GetText("TEXT_YES");	
		uiLabelNo.text	= PFXmlMgr.Inst.m_xmlText.GetText("TEXT_NO");
	}
	
	private void OnClickNo( GameObject go )
	{
		if( uiShow.show == false )
			return;
		
		uiShow.show = false;

		PFSoundMgr.Inst.Play("7");
	}
	
	/// <summary>
	/// Concatenates the caller's text, the popup's localized text, a literal backslash and the
	/// TEXT_BUY text; call it after popType so stPopupXml holds the intended entry.
	/// </summary>
	public void SetText( string szMsg )
	{
		uiLabelMsg.text = szMsg
						+ PFXmlMgr.Inst.m_xmlText.GetText(stPopupXml.szText)
						+ @"\"
						+ PFXmlMgr.Inst.m_xmlText.GetText("TEXT_BUY");
	}
}
