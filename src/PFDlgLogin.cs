/*
 * Shows the login dialog in one of two layouts chosen by PFConfig.m_eLogin. Normal shows ID and
 * password fields, filled from PlayerPrefs with the password AES-decrypted. UC and PPS show a
 * single SDK login label instead. Start also clears the account's IsLogout flag. The login button
 * only plays a sound and calls ChinaSDKManager.Inst.Login. The public Login method validates the
 * fields, writes the ID and MD5 password into PFMgr.Inst.m_Account, calls
 * ChinaSDKManager.Inst.LoginGame, then stores or blanks the saved credentials. The create button
 * swaps this dialog for the account-creation dialog.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/UI/DlgLogin")]
public class PFDlgLogin : MonoBehaviour {
	
	public QUADELORShow uiShow;
	public QUADELOREditBox uiEditID;
	public QUADELOREditBox uiEditPassword;
	public QUADELORToggle uiToggleCheck;
	
	public QUADELORLabel m_uilabelId;
	public QUADELORLabel m_uilabelPass;
	public QUADELORLabel m_uilabelLogin;
	public QUADELORLabel m_uilabelJoin;
	public QUADELORLabel m_uilabelFind;
	public QUADELORLabel m_uiLabelSaveID;

	public GameObject goNormal;
	public GameObject goUC;

	public QUADELORLabel uiLabelSDKLogin;

	private Texture2D tex;

	//---------------------------------------------------------------------
	void Start()
	{
		// There is no default branch, so any other login type leaves goNormal and goUC active or
		// inactive as they already were.
		switch(PFConfig.m_eLogin)
		{
		case E_LOGIN.Normal:
			goNormal.SetActive(true);
			goUC.SetActive(false);
			
			m_uilabelId.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ID"); 				// 아이디
			m_uilabelPass.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_PASSWARD");		// 패스워드
			m_uilabelLogin.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_LOGIN");		// 로그인
			m_uilabelJoin.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_JOIN");			// 회원가입
			m_uilabelFind.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_FIND_PASSWORD");	// 비밀번호 변경
			m_uiLabelSaveID.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_LOGIN_CHECK_SAVE"); // 입력한 ID/PW 저장하기
			
			// PlayerPrefs.GetString returns an empty string for a missing key, so on first run the
			// ID field starts blank.
			uiEditID.text = PlayerPrefs.GetString("ID");
			// "Pass" is written by Login, which encrypts with the same key string; changing the
			// key in one place and not the other breaks the round trip.
			uiEditPassword.text = SIXCrypt.AES_decrypt(PlayerPrefs.GetString("Pass"), "REPLACE_WITH_32_CHAR_AES_KEY_000");
			// The save toggle always starts checked, whether or not anything was stored before.
			uiToggleCheck.isChecked = true;
			break;
		case E_LOGIN.UC:
			goNormal.SetActive(false);
			goUC.SetActive(true);
			// UC 로 로그인
			uiLabelSDKLogin.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_LOGIN");			// 로그인
			break;
		case E_LOGIN.PPS:
			goNormal.SetActive(false);
			goUC.SetActive(true);
			
			uiLabelSDKLogin.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_LOGIN");			// 로그인
			break;
		}

		if(PFMgr.Inst.m_Account.IsLogout)
			PFMgr.Inst.m_Account.IsLogout = false;
    }
	//---------------------------------------------------------------------
	void Awake()
	{
		transform.position = EVDAZOMath.GetPosition2Camera(800f, 480f, transform.position , PFConfig.m_fSrcCameraWidth);
	}
	//---------------------------------------------------------------------
	public void Login()
	{
		// A null or empty device token is replaced by "0" before any login data is set.
		if(string.IsNullOrEmpty(PFMgr.Inst.m_Account.strDeviceToken))
			PFMgr.Inst.m_Account.strDeviceToken = "0";

		if(string.IsNullOrEmpty(uiEditID.text))
		{
			PFUIDataMgr.dlgPopupOK.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_EMPTY_ID");	// 아이디가 입력되지 않았습니다
			PFUIDataMgr.dlgPopupOK.uiShow.show = true;
			return;
		}
		
		if(string.IsNullOrEmpty(uiEditPassword.text))
		{
			PFUIDataMgr.dlgPopupOK.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_EMPTY_PASSWORD");	// 비밀번호가 입력되지 않았습니다
            PFUIDataMgr.dlgPopupOK.uiShow.show = true;
			return;
		}
		
		// Only the MD5 hash of the password goes into the account here, unlike Join in the
		// account-creation dialog, which also keeps the plain text.
		PFMgr.Inst.m_Account.strID = uiEditID.text;
		PFMgr.Inst.m_Account.strPassword = SIXPluginA.GetMD5Hash(uiEditPassword.text);

		// LoginGame is called before the PlayerPrefs writes and is not awaited, so the credentials
		// are saved or blanked whatever the login outcome.
		ChinaSDKManager.Inst.LoginGame();
		
		// With the toggle unchecked, empty strings overwrite both keys, so the next Start shows an
		// empty ID field.
		PlayerPrefs.SetString("ID", uiToggleCheck.isChecked ? uiEditID.text : string.Empty);
		PlayerPrefs.SetString("Pass", SIXCrypt.AES_encrypt(uiToggleCheck.isChecked ? uiEditPassword.text : string.Empty, "REPLACE_WITH_32_CHAR_AES_KEY_000"));
		PlayerPrefs.Save();
	}
	//---------------------------------------------------------------------
	public void OnClickLogin(GameObject go)
	{
		PFSoundMgr.Inst.Play("7");
		
		ChinaSDKManager.Inst.Login();
	}
	//---------------------------------------------------------------------
	void OnClickTest1(GameObject go)
	{
		ChinaSDKManager.Inst.ShareFriend("Title", "Test");
	}
	//---------------------------------------------------------------------
	void OnClickTest2(GameObject go)
	{
		ChinaSDKManager.Inst.ShareFriend("Title", "Test");
	}
	//---------------------------------------------------------------------
	void OnClickTest3(GameObject go)
	{
		ChinaSDKManager.Inst.SNSShare("Title", "Test");
	}
	//---------------------------------------------------------------------
	void OnClickCreate(GameObject go)
	{
		// Ignores the click while the login dialog is hidden, so the swap to account creation only
		// happens from a visible login dialog.
		if(!PFUIDataMgr.dlgLogin.uiShow.show)
			return;

		PFSoundMgr.Inst.Play("7");
		
		PFUIDataMgr.dlgLogin.uiShow.show = false;
		PFUIDataMgr.dlgCreateAccount.uiShow.show = true;
	}
	//---------------------------------------------------------------------
	void OnClickSearch(GameObject go)
	{
		PFSoundMgr.Inst.Play("7");
	}
}
