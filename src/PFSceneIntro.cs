/*
 * Boots the app from the intro scene. Awake, which Unity runs before Start, gives the scene camera
 * to QUADELORMgr and sizes it from the configured source width. Start enables the SDK, plugin and
 * texture singletons, sets tile and block sizes, reads the version, sets the frame rate, spawns
 * the intro dialog under QUADELORMgr and reads the web service addresses.
 */
using UnityEngine;

public class PFSceneIntro : MonoBehaviour
{
	public Camera	cam;

	// Use this for initialization
	void Start()
	{
		//////////////////////////////////////////////////////////////////////////
		// Init
		ChinaSDKManager.Inst.enabled = true;
		SIXPluginManager.Inst.enabled = true;
		EVDAZOLayerWidget.tileSize = PFConfig.m_ptTileSize;
		EVDAZOLayerWidget.blockSize = 4;

		//////////////////////////////////////////////////////////////////////////
		// Instantiate
		PFResource.Init();

		EVDAZOTexturePool.Inst.enabled = true;
		EVDAZOTextureMgr.Inst.enabled = true;


		//////////////////////////////////////////////////////////////////////////
		// Config
		PFConfig.m_strVersion = SIXPluginA.GetVersion();
		PFConfig.m_nVersionCode = SIXPluginA.GetVersionCode();

		// Mobile builds run full screen at 60 fps, while other platforms request 1000.
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			Screen.fullScreen = true;
			Application.targetFrameRate = 60;
		}
		else
		{
			Application.targetFrameRate = 1000;
		}

		//////////////////////////////////////////////////////////////////////////
		// Dlg
		Object obj					= Resources.Load("UI/Dialog/DlgIntro", typeof(GameObject));
		GameObject go				= Instantiate(obj) as GameObject;
		// DontSaveInEditor keeps the spawned dialog out of saved scenes in the editor.
		go.hideFlags				= HideFlags.DontSaveInEditor;
		go.transform.parent			= QUADELORMgr.Inst.cachedTransform;
		go.name						= "DlgIntro";
		obj = null;


		//////////////////////////////////////////////////////////////////////////
		// Temp
		PFResource.m_IsPackage = true;

		// Web Setting
		PFWebMgr.strDomain = string.Empty;
		// Each service has its own host and port; profile upload and download share one host.
		// The PlayerPrefs key beside each address can point it elsewhere.
		PFWebMgr.strCommDomain = PlayerPrefs.GetString("SERVER_COMM", @"http://203.0.113.10:8925");
		PFWebMgr.strMgrDomain = PlayerPrefs.GetString("SERVER_MGR", @"http://203.0.113.11:8931");
		PFWebMgr.strProfileDownload = PlayerPrefs.GetString("SERVER_PROFILE_DOWNLOAD", @"http://203.0.113.12:8888/Profile/");
		PFWebMgr.strProfileUpload = PlayerPrefs.GetString("SERVER_PROFILE_UPLOAD", @"http://203.0.113.12:8888/upload");

		SIXFontParse.szEnter = '\\';
	}

	void Awake()
	{
		QUADELORMgr.Inst.m_camera					= cam.GetComponent<Camera>();
		// The same orthographic size is also handed to SIXScreen.
		cam.orthographicSize					= EVDAZOMath.GetScreenCamera(PFConfig.m_fSrcCameraWidth);

		SIXScreen.SetScreenInfo( cam.orthographicSize );
	}
}
