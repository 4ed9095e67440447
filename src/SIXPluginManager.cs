/*
 * Bridges native plugins for push registration, image selection and S3 upload and download, on a
 * persistent singleton object. Start gives the plugins this object's name and the handler method
 * names as strings, so the plugins call the handlers below by name, and renaming either breaks
 * those calls. Assigning texUpload queues the texture, which Update encodes as JPG and sends on
 * the next frame.
 */
using UnityEngine;
using LitJson;

public class SIXPluginManager : MonoBehaviour
{
	public static SIXPluginManager g_Instance = null;
	public static SIXPluginManager Inst {
		get {
			if (null == g_Instance) {
				if (null == (g_Instance = FindObjectOfType( typeof(SIXPluginManager)) as SIXPluginManager)) {
					GameObject go = new GameObject("[SIXPluginManager]");
					g_Instance = go.AddComponent( typeof(SIXPluginManager)) as SIXPluginManager;
					// A component created here starts disabled, so Unity does not run its Start or
					// Update until something enables it.
					g_Instance.enabled = false;
				}
			}
			return g_Instance;
		}
	}
	
	void Awake()
    {
        DontDestroyOnLoad(this);
    }
	
	public const string strAccessKey = "YOUR_AWS_ACCESS_KEY";    
	public const string strSecretKey = "YOUR_AWS_SECRET_KEY";
	
	Texture2D m_texUpload;
	bool m_IsUpload;
	public Texture2D texUpload {
		set { 
			if(m_texUpload != value)
			{		
				// The previously assigned texture is destroyed when it is replaced; assigning null
				// clears it without queuing an upload.
				if(null != m_texUpload) {
					DestroyImmediate(m_texUpload);
				}
				
				m_texUpload = value;
				if(null != m_texUpload) {
					m_IsUpload = true;
				}
			}
		}
	}
	
	public string m_strSendID = "YOUR_GCM_SENDER_ID";
	public string m_strAPIKeyID = "YOUR_GCM_API_KEY";	
	
	// Use this for initialization
	void Start () 
	{
		if(E_LOGIN.Normal == PFConfig.m_eLogin) {
			SIXPluginA.RegistGCM(m_strSendID, m_strAPIKeyID);
		}
		
		SIXPluginA.SetCallbackSelectImage (name, "onSelectImage");
		
		AWSS3PluginA.SetKeyInfo(strAccessKey, strSecretKey);
        AWSS3PluginA.SetCallbackUpload(name, "OnAWSS3UploadSuccess", "OnAWSS3UploadProgress", "OnAWSS3UploadFailed");
        AWSS3PluginA.SetCallbackDownload(name, "OnAWSS3DownloadSuccess", "OnAWSS3DownloadProgress", "OnAWSS3DownloadFailed");

	}
	
	// Update is called once per frame
	void Update () 
	{            
		if( true == m_IsUpload) {								
			m_IsUpload = false;

			byte[] buf = m_texUpload.EncodeToJPG();
			PFWebSendChar.UploadImage(buf);
		}	

		if(Input.GetKeyDown(KeyCode.Escape)) {
			ChinaSDKManager.Inst.Exit();
		}
	}	
	
	void onRegisteredEvent(string regID)
	{			
		// Stores the push registration ID as the account's device token.
		PFMgr.Inst.m_Account.strDeviceToken = regID;
	}
	
	void onUnregisteredEvent(string regID)
	{	
		DebugLog("onUnregisteredEvent: " + regID);
	}
	
	void onMessage(string str)
	{	
		DebugLog("onMessage: " + str);
	}
	
	void onError(string str)
	{	
		DebugLog("onError: " + str);
	}
	
	void onRecoverableError(string str)
	{	
		DebugLog("onRecoverableError: " + str);
	}
	
	void Log(string str)
	{
		SIXPluginA.Toast (str);
	}
	
	/// <summary>
	/// DebugLog has an empty body, so the log calls produce no output.
	/// </summary>
	void DebugLog(string str)
	{
	}
	
	void OnAWSS3UploadSuccess(string progress)
    {
        PFUIDataMgr.dlgWaitState.gameObject.SetActive(false);
    }
    void OnAWSS3UploadProgress(string progress)
    {
    }
    void OnAWSS3UploadFailed(string error)
    {
        PFUIDataMgr.dlgWaitState.gameObject.SetActive(false);
    }

    void OnAWSS3DownloadProgress(string progress)
    {
    }
    void OnAWSS3DownloadSuccess(string strFileName)
    {
		SIXFile file = new SIXFile ();
		if(file.Open(strFileName)) {
			byte[] buf = file.GetReader().ReadBytes (file.Size());
			if(0 < buf.Length) {
				Texture2D tex = new Texture2D(1, 1, TextureFormat.ARGB32, false);
				tex.LoadImage(buf);
				// An image no wider than 8 pixels is stored as null for the account.
				PFMgr.Inst.m_Texture.SetImage(PFMgr.Inst.m_Account.strIndex, buf.Length == 0 || 8 >= tex.width ? null : tex);
			}
			file.EndOpen();
		}
		file = null;
    }
    void OnAWSS3DownloadFailed(string error)
    {
    }
	
    void OnPushMessageCallback(string jsonstr)
    {
        JsonData jsondata = JsonMapper.ToObject(jsonstr);

		// Only push messages whose type field is 4 trigger an event request; all others are
		// ignored.
		if((int)jsondata["type"] == 4) {
			PFWebSendChar.PushEvent ();
		}
    }
}
