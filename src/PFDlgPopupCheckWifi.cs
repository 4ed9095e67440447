/*
 * Notice popup whose OK button closes it and activates the wait-state dialog.
 */
using UnityEngine;

public class PFDlgPopupCheckWifi : MonoBehaviour
{	
	public QUADELORLabel uiLabelText;
	public QUADELORLabel uiLabelYes;	
	public QUADELORShow uiShow;
	
	// Use this for initialization
	void Start () 
	{
		uiLabelYes.text	= PFXmlMgr.Inst.m_xmlText.GetText("TEXT_OK");
		uiLabelText.text= PFXmlMgr.Inst.m_xmlText.GetText("TEXT_CHECK_WIFI");
	}
	
	void OnEnable ()
	{
		if( QUADELORMgr.Inst.load )
			return;
		
		PFUIDataMgr.dlgScreenEffect.Add( gameObject );
		
		PFSoundMgr.Inst.Play("12");
	}

	public void OnClickOk( GameObject go )
	{
		// Clicks while hidden are ignored, so the wait dialog is activated once per showing.
		if( uiShow.show == false )
			return;
		
		PFSoundMgr.Inst.Play("7");
		
		uiShow.show = false;
		PFUIDataMgr.dlgWaitState.gameObject.SetActive( true );
	}
}
