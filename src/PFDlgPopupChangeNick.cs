/*
 * Confirms a nickname change. nickname must be set before the popup is enabled, because OnEnable
 * shows it in brackets. Yes sends it through PFWebSendChar while the wait dialog is shown, and No
 * restores the profile edit box to the current account nickname.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/Popup/DlgPopupChangeNick")]
public class PFDlgPopupChangeNick : MonoBehaviour
{
	public QUADELORLabel uiLabalText;
	public QUADELORLabel uiLabelYes;
	public QUADELORLabel uiLabelNo;
	public QUADELORLabel uiLabelNick;
	
	private QUADELORShow 	m_uiShow;
	private string 		m_szNick;
	
	public string nickname {	set{	m_szNick = value;	}}
	
	public QUADELORShow uiShow
	{
		get
		{
			if( null == m_uiShow )
				m_uiShow = gameObject.GetComponent<QUADELORShow>();
			return m_uiShow;
		}
	}

	void Start ()
	{
		uiLabelYes.text		= PFXmlMgr.Inst.m_xmlText.GetText("TEXT_YES");
		uiLabelNo.text		= PFXmlMgr.Inst.m_xmlText.GetText("TEXT_NO");
		uiLabalText.text	= PFXmlMgr.Inst.m_xmlText.GetText("TEXT_NICK_CHANGE");
	}
	
	void OnEnable ()
	{
		if( QUADELORMgr.Inst.load )
			return;
		
		PFUIDataMgr.dlgScreenEffect.Add( gameObject );
		
		PFSoundMgr.Inst.Play("12");
		
		uiLabelNick.text = "[" + m_szNick + "]";
	}
	
	public void OnClickYes( GameObject go )
	{
		PFSoundMgr.Inst.Play("7");
		
		PFUIDataMgr.dlgWaitState.gameObject.SetActive( true );
		
        PFWebSendChar.UpdateNickName( m_szNick );
		
		uiShow.show = false;
	}
	
	public void OnClickNo( GameObject go )
	{
		PFSoundMgr.Inst.Play("6");
		
		// Undoes the edit in the profile box so it matches the nickname stored in the account.
		PFUIDataMgr.dlgProfile.uiEditNickName.text = PFMgr.Inst.m_Account.strNickName;
		
		uiShow.show = false;
	}
}
