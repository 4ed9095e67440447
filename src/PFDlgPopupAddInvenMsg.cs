/*
 * Confirmation popup for adding inventory. popType loads popup data and the NPC image, OnEnable
 * registers the screen effect and fills the message, and Yes hands off to the owning
 * PFDlgPopupAddInven. Set popType and dlg before showing, because OnEnable reads the loaded data
 * and Yes dereferences dlg.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/Popup/DlgPopupAddInvenMsg")]
public class PFDlgPopupAddInvenMsg : MonoBehaviour 
{
	public QUADELORLabel m_labelText;
	public QUADELORLabel uiLabelYes;
	public QUADELORLabel uiLabelNo;

	private QUADELORShow					m_uiShow;
	private PFDlgPopupAddInven			m_dlg;
	public QUADELORImage					uiImageNPC;
	private S_ImgPopupXml				stPopupXml;
	
	/// <summary>
	/// True only when the last popType lookup succeeded; OnEnable skips the message text otherwise.
	/// </summary>
	private bool 						m_IsLoadXML = false;
	
	public int popType
	{
		set
		{
			m_IsLoadXML = PFXmlMgr.Inst.m_xmlImgPopup.GetData( value , out stPopupXml );
			
			if( m_IsLoadXML )
			{
				uiImageNPC.spriteName = PFUIDataMgr.FindNpcTalkImage( stPopupXml.eNpc );
				QUADELORWidget.ReSizeImageGreat( uiImageNPC, PFConfig.m_ptImageSizePopupNPC );
			}
		}
	}
	/// <summary>
	/// Looks up the QUADELORShow on the same object on first use and caches it.
	/// </summary>
	public QUADELORShow uiShow
	{
		get
		{
			if( null == m_uiShow )
				m_uiShow = GetComponent<QUADELORShow>();
			return m_uiShow;
		}
	}
	public PFDlgPopupAddInven dlg
	{
		get	{	return m_dlg;	}
		set	{	m_dlg = value;	}
	}

	public string text
	{
		set	{	m_labelText.text = value;	}
	}
	
	void OnEnable()
	{
		if( QUADELORMgr.Inst.load )
			return;
		
		PFUIDataMgr.dlgScreenEffect.Add( gameObject );
		
		PFSoundMgr.Inst.Play("12");
		
		if( m_IsLoadXML )
			PFUIDataMgr.dlgPopupAddInvenMsg.text = PFXmlMgr.Inst.m_xmlText.GetText(stPopupXml.szText);
	}

	// Use this for initialization
	void Start () 
	{
		uiLabelYes.text	= PFXmlMgr.Inst.m_xmlText.GetText("TEXT_YES");	
		uiLabelNo.text	= PFXmlMgr.Inst.m_xmlText.GetText("TEXT_NO");

	}
	public void OnClickClose( GameObject go )
	{
		// A hidden popup ignores clicks, so a second click while it is closing does nothing.
		if( uiShow.show == false )
			return;
		
		uiShow.show = false;
		
		PFSoundMgr.Inst.Play("6");
	}
	
	public void OnClickYes( GameObject go )
	{
		if( uiShow.show == false )
			return;
		
		uiShow.show = false;
		dlg.AddInven();
		
		PFSoundMgr.Inst.Play("7");
	}
}
