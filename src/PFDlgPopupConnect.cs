/*
 * Popup for a failed connection, a duplicate login or a disconnect. On enable it tears down the
 * web manager, disables the main manager and hides the waiting UI. Each of the three OK handlers
 * closes the popup and calls _CheckScreen, which resets the SDK login state and, unless a login or
 * account-creation dialog is present, destroys the web and UI data and loads SceneLogin.
 */
using UnityEngine;

public class PFDlgPopupConnect : MonoBehaviour
{
	public QUADELORLabel			uiLabelText;
	public QUADELORLabel			uiLabelYes;
    public QUADELORShow			uiShow;

    public QUADELORButtonMessage	uiMessage;

	
	// Use this for initialization
	void Start()
    {
		uiLabelYes.text	= PFXmlMgr.Inst.m_xmlText.GetText("TEXT_OK");
	}

	void OnEnable()
	{
		if(false == QUADELORMgr.IsValid())
		{
			return;
		}
		if(true == QUADELORMgr.Inst.load)
		{
			return;
		}
		PFWebMgr.Inst.Destroy();
		PFUIDataMgr.dlgScreenEffect.Add(gameObject);

        PFUIDataMgr.dlgWaitState.gameObject.SetActive(false);
		PFMgr.Inst.enabled		= false;

        PFUIDataMgr.dlgWaitSelectUI.ShowWindow(false);
	}

    public void OnClickConnectFaileOk(GameObject go)
    {
		// Ignores clicks once the popup is hidden, so _CheckScreen runs once for each showing.
		if(false == uiShow.show)
        {
			return;
		}
        PFSoundMgr.Inst.Play("7");
        uiShow.show             = false;

		_CheckScreen();
	}
	public void OnClickDuplicationOk(GameObject go)
	{
		if(false == uiShow.show)
		{
			return;
		}
		PFSoundMgr.Inst.Play("7");
		uiShow.show				= false;

		_CheckScreen();
	}
	public void OnClickDisconnectOk(GameObject go)
	{
		if(false == uiShow.show)
		{
			return;
		}
		PFSoundMgr.Inst.Play("7");
		uiShow.show				= false;

		_CheckScreen();
	}

	void _CheckScreen()
	{
		ChinaSDKManager.Inst.LogoutState();

		// If either login dialog already exists, only the SDK logout state is reset and the scene
		// stays.
		if(null == GameObject.Find("[UI]/DlgLogin") && null == GameObject.Find("[UI]/DlgCreateAccount"))
		{
			PFWebMgr.Inst.Destroy();
			PFUIDataMgr.Destroy();
			PFUIDataMgr.dlgMainUI.ResetMenu();

			PFMgr.Inst.ChangeView("SceneLogin", false);
		}
	}
}
