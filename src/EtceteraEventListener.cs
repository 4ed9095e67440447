/*
 * Bridges the Android plugin's alert and image-chooser callbacks into game state through a
 * singleton that subscribes in OnEnable and unsubscribes in OnDisable. An instance created by Inst
 * starts disabled, so its handlers are not subscribed until something enables it. When isReview is
 * set before an alert, the clicked label is matched against localized texts to record the choice
 * and send it to the server. Load_Album shows the wait dialog and opens the album chooser. A
 * cancel hides the dialog, and a pick shrinks the image, loads it and applies it as the profile
 * texture.
 */
using UnityEngine;
using System;


public class EtceteraEventListener : MonoBehaviour
{
	public static EtceteraEventListener g_Instance = null;
	public static EtceteraEventListener 	Inst 	{
	    get{
	        if(null == g_Instance){
	            // A new GameObject is created only if no instance exists in the loaded scenes.
	            if(null == (g_Instance = FindObjectOfType(typeof(EtceteraEventListener)) as EtceteraEventListener)){
	                GameObject obj = new GameObject("[EtceteraEventListener]");
	                g_Instance = obj.AddComponent(typeof(EtceteraEventListener)) as EtceteraEventListener;
					g_Instance.enabled = false;
	            }
	        }
	        return g_Instance;
	    }
	}
	
	public bool isReview=false;
	
	void Awake()
	{
		// Keeps the listener, and so its subscriptions, alive across scene loads.
		DontDestroyOnLoad( this );
		EtceteraAndroid.initTTS();
	}
	
	
	void Start ()
	{

	}
	
	
	void Update () {}
	
	void OnEnable(){
		EtceteraAndroidManager.alertButtonClickedEvent += alertButtonClickedEvent;
		
		EtceteraAndroidManager.albumChooserCancelledEvent += imagePickerCancelled;
		EtceteraAndroidManager.photoChooserCancelledEvent += imagePickerCancelled;
		EtceteraAndroidManager.albumChooserSucceededEvent += textureLoaded;
		EtceteraAndroidManager.photoChooserSucceededEvent += textureLoaded;
		
	}
	
	
	void OnDisable(){
		EtceteraAndroidManager.alertButtonClickedEvent -= alertButtonClickedEvent;
		
		EtceteraAndroidManager.albumChooserCancelledEvent -= imagePickerCancelled;
		EtceteraAndroidManager.photoChooserCancelledEvent -= imagePickerCancelled;
		EtceteraAndroidManager.albumChooserSucceededEvent -= textureLoaded;
		EtceteraAndroidManager.photoChooserSucceededEvent -= textureLoaded;
	}
	#region Alert
	
	/// <summary>
	/// The argument is the clicked button's label, so matching relies on the same localized texts
	/// used to build the alert. An unmatched label changes nothing but the flag.
	/// </summary>
	void alertButtonClickedEvent( string positiveButton )
	{	
		if( isReview == true )
		{
			if( true == positiveButton.Equals( PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_NO" )) )
			{
				PFUIDataMgr.dlgWaitState.gameObject.SetActive(true);
				PFMgr.Inst.m_User.openReview = 0;
				PFMgr.Inst.m_User.writeReview = 1;
				PFWebSendChar.UpdateReview( PFMgr.Inst.m_User.cash, 0 );
			}
			else if( true == positiveButton.Equals( PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_LATER" ) ) )
			{
				
			}
			else if( true == positiveButton.Equals( PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_OK" ) ) )
			{
				PFUIDataMgr.dlgWaitState.gameObject.SetActive(true);
				PFMgr.Inst.m_User.openReview = 1;
				PFMgr.Inst.m_User.writeReview = 1;
				// Cash is raised locally first so the value sent below already includes the 10
				// granted.
				PFMgr.Inst.m_User.UpdateCash(10);
				PFWebSendChar.UpdateReview( PFMgr.Inst.m_User.cash, 10 );
			}
		}
		// Cleared after every click, whether or not a branch matched.
		isReview = false;
		
	}
	
	#endregion
	void imagePickerCancelled()
	{
		PFUIDataMgr.dlgWaitState.gameObject.SetActive(false);
	}
	
	//텍스쳐 할당
	public void textureLoaded( string imagePath )
	{
		Texture2D _tex = null;
		
		Vector2   _imageSize = EtceteraAndroid.getImageSizeAtPath( imagePath );
		float     _newX      = 256f / _imageSize.x;
		float     _newY      = 256f / _imageSize.y;
		// For a 1024x512 image the ratios are 0.25 and 0.5, so the smaller one scales it to
		// 256x128. For 128x64 the factor is 4, clamped to 1 below, so images are never enlarged.
		float     _downSample = Mathf.Min(_newX, _newY);
		
		EtceteraAndroid.scaleImageAtPath(imagePath, Mathf.Min(1f, _downSample));
		_tex = EtceteraAndroid.textureFromFileAtPath( imagePath );
		
		// A zero-sized texture is logged and dropped before the profile is touched.
		if( null != _tex && ( _tex.width == 0 || _tex.height == 0 ) )
		{
			Debug.Log("Load_Album:  width=" + _tex.width +
			          			   " height=" + _tex.height );
			return;
		}
		
		PFGCMgr.gc();
		
		if( null == _tex )
		{
			Debug.Log("textureLoaded texture == null");
			return;
		}
		
		PFUIDataMgr.dlgProfile.uiTexture.material.mainTexture = null;
		PFUIDataMgr.dlgProfile.uiTexture.material.mainTexture = _tex;
		
		// The same texture is kept for upload, and quest progress for a picture change is
		// recorded.
		SIXPluginManager.Inst.texUpload = _tex;
		PFMgr.Inst.m_Quest.Update(E_Log.ChangePicture, 0, 1);
	}
	
	public void Load_Album()
	{
		PFUIDataMgr.dlgWaitState.gameObject.SetActive(true);
		try
		{
			EtceteraAndroid.promptForPictureFromAlbum("albumImage.jpg");
		}
		catch(System.Exception)
		{
		}
	}
}
