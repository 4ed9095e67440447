/*
 * Sets up the login scene. Awake sizes the camera and turns off immediate showing for the login
 * and account dialogs. Start enables the web and event listeners, makes sure the login background
 * is shown and the loading dialog hidden, shows the wait dialog, and sends the version and
 * push-list requests. OnDisable drops the two dialog references.
 */
using UnityEngine;

public class PFSceneLogin : MonoBehaviour
{
	public Camera	cam;

	// Use this for initialization
	void Start()
	{
		// Init
		if (E_LOGIN.Normal == PFConfig.m_eLogin)
		{
			GoogleIABEventListener.Inst.enabled = true;
		}

		PFWebMgr.Inst.enabled = true;
		EtceteraEventListener.Inst.enabled = true;

		if (PFUIDataMgr.dlgLoginBG.gameObject.activeSelf == false)
		{
			PFUIDataMgr.dlgLoginBG.gameObject.SetActive(true);
		}

		if (PFUIDataMgr.dlgLoading.gameObject.activeSelf)
		{
			PFUIDataMgr.dlgLoading.gameObject.SetActive(false);
		}

		PFUIDataMgr.dlgWaitState.gameObject.SetActive(true);

		PFWebSendAuth.Version();
		PFWebSendAuth.PushList();
	}

	void Awake()
	{
		QUADELORMgr.Inst.m_camera					= cam.GetComponent<Camera>();
		cam.orthographicSize					= EVDAZOMath.GetScreenCamera(PFConfig.m_fSrcCameraWidth);

		PFUIDataMgr.dlgLogin.uiShow.showImmediately = false;
		PFUIDataMgr.dlgCreateAccount.uiShow.showImmediately = false;
	}

	void OnDisable()
	{
		if (false == QUADELORMgr.IsValid())
			return;

		PFUIDataMgr.dlgLogin = null;
		PFUIDataMgr.dlgCreateAccount = null;	// IsValid에서 확인하지 않을 수 있으니까 놔둠
	}
}
