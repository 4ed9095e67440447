/*
 * Runs the account-creation dialog. Start fills the labels with localized text, and OnEnable
 * clears the three edit boxes unless QUADELORMgr.Inst.load is set. The create button checks its
 * input in a fixed order: ID not empty, password not empty, both passwords equal, then an ID
 * containing both "@" and ".". If that last check fails, it opens the check-ID popup, whose Yes
 * button calls Join anyway. Join copies the ID and password into PFMgr.Inst.m_Account, shows the
 * wait state and sends the account request. The duplicate-ID button remembers the last ID it sent
 * in m_strID.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/UI/DlgCreateAccount")]
public class PFDlgCreateAccount : MonoBehaviour {
	
	public QUADELORShow uiShow;
	public QUADELOREditBox uiEditID;
	public QUADELOREditBox uiEditPassword;
	public QUADELOREditBox uiEditPasswordRe;
	
	public QUADELORLabel uiLabelID;
	public QUADELORLabel uiLabelPassword;
	public QUADELORLabel uiLabelRePassword;
	public QUADELORLabel uiLabelClose;
	public QUADELORLabel uiLabelConfirm;
	
	/// <summary>
	/// Set to the typed ID as soon as a duplicate check is sent, whatever the reply, and compared
	/// on the next check; it stays empty until the first check.
	/// </summary>
	private string m_strID = string.Empty;
	
	//---------------------------------------------------------------------
	void Start()
	{
		uiLabelID.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ID") + ":";	// 아이디:
		uiLabelPassword.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_PASSWARD") + ":"; // 비밀번호:
		uiLabelRePassword.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_REPASSWARD") + ":"; // 비밀번호 확인:
		uiLabelClose.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_CANCEL");
		uiLabelConfirm.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_OK");
	}
	//---------------------------------------------------------------------
	void Awake()
	{
		transform.position = EVDAZOMath.GetPosition2Camera(800f, 480f, transform.position , PFConfig.m_fSrcCameraWidth);
	}
	//---------------------------------------------------------------------
	void OnEnable()
	{
		// While QUADELORMgr.Inst.load is set, the fields keep whatever they held instead of being
		// cleared.
		if(QUADELORMgr.Inst.load)
			return;
		
		uiEditID.text = string.Empty;
		uiEditPassword.text = string.Empty;
		uiEditPasswordRe.text = string.Empty;
	}
	//---------------------------------------------------------------------
	void OnDisable()
	{
		// Clears the shared reference to the check-ID popup whenever this dialog is disabled;
		// OnClickCreate reads that reference when the ID has no "@" or ".".
		PFUIDataMgr.dlgPopupCheckCreateID = null;
	}
	//---------------------------------------------------------------------
	void OnClickCreate(GameObject go)
	{
		PFSoundMgr.Inst.Play("7");
		
		// The checks run in order and each failure returns after setting one popup, so only the
		// first problem found is reported.
		if(!_IsCheckID())
			return;
		
		if(string.IsNullOrEmpty(uiEditPassword.text))
        {
			PFUIDataMgr.dlgPopupOK.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_EMPTY_PASSWORD");	// 비밀번호가 입력되지 않았습니다
			PFUIDataMgr.dlgPopupOK.uiShow.show = true;
            return;
        }
		if(uiEditPassword.text != uiEditPasswordRe.text)
		{
			PFUIDataMgr.dlgPopupOK.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_NOT_MATCH_PASSWORD");	// 비밀번호가 일치하지 않습니다
			PFUIDataMgr.dlgPopupOK.uiShow.show = true;
            return;
		}
		
		// Both characters only need to appear somewhere in the ID: "a.b@c" passes, while "a@b" has
		// no "." and opens the check-ID popup, where the user can still confirm.
		if(!uiEditID.text.Contains("@") || !uiEditID.text.Contains("."))
		{
			PFUIDataMgr.dlgPopupCheckCreateID.uiShow.show = true;
			return;
		}
		
		Join();
	}
	//---------------------------------------------------------------------
	public void OnClickCancel(GameObject go)
	{
		PFSoundMgr.Inst.Play("6");
		
		PFUIDataMgr.dlgLogin.uiShow.show = true;
		PFUIDataMgr.dlgCreateAccount.uiShow.show = false;
	}
	//---------------------------------------------------------------------
	public void OnClickIDDup(GameObject go)
	{
		PFSoundMgr.Inst.Play("7");
		
		if(!_IsCheckID())
			return;
		
		// Asking again for the ID that was last sent shows the TEXT_ENABLE_ID message locally and
		// sends no new request.
		if(!string.IsNullOrEmpty(m_strID))
		{
			if(m_strID == uiEditID.text)
			{
				PFUIDataMgr.dlgPopupOK.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ENABLE_ID");
                PFUIDataMgr.dlgPopupOK.uiShow.show = true;
				return;
			}
		}
		
		m_strID = uiEditID.text;
		PFWebSendAuth.CheckDupID(m_strID);
		PFUIDataMgr.dlgWaitState.gameObject.SetActive(true);
	}
	//---------------------------------------------------------------------
	public void OnClickNickNameDup(GameObject go)
	{
		
	}
	//---------------------------------------------------------------------
	public void Join()
	{
		// The account keeps the plain text in strPasswordInput and the MD5 hash in strPassword;
		// both are set before the request goes out.
		PFMgr.Inst.m_Account.strID = uiEditID.text;
		PFMgr.Inst.m_Account.strPasswordInput = uiEditPassword.text;
		PFMgr.Inst.m_Account.strPassword = SIXPluginA.GetMD5Hash(uiEditPassword.text);

		PFUIDataMgr.dlgWaitState.gameObject.SetActive(true);
		PFWebSendAuth.TokenCreateAccount();
	}
	//---------------------------------------------------------------------
	private bool _IsCheckID()
	{
		// Only emptiness is checked here; the format check on "@" and "." happens in OnClickCreate
		// alone, so the duplicate check accepts any non-empty ID.
		if(string.IsNullOrEmpty(uiEditID.text))
		{
			PFUIDataMgr.dlgPopupOK.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_EMPTY_ID");	// 아이디가 입력되지 않았습니다
			PFUIDataMgr.dlgPopupOK.uiShow.show = true;
			return false;
		}
		return true;
	}
}
