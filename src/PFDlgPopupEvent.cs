/*
 * Shows event images one at a time in a popup whose previous and next buttons wrap around the
 * event list. Setting sel only records the chosen URL; Update passes it to url once no download
 * spinner is visible, so one download runs at a time. url starts OnGetImage, which reuses a
 * texture cached by URL or downloads a new one. The option timer is paused while the popup is
 * open, and closing it frees every cached texture except the current one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PFDlgPopupEvent : MonoBehaviour 
{
    public QUADELORTexture uiTexture;
	
    public QUADELORButton uiButtonPrev;
    public QUADELORButton uiButtonNext;
	
    public QUADELORTexture uiTextureWait;
	
    public GameObject goWait;
    public GameObject goUI;
	
	private Material m_material;
	private string m_strLoad;
	
	private string m_strUrl = string.Empty;
	/// <summary>
	/// Starts at int.MaxValue so the first OnEnable always finds it past the list end and selects
	/// entry 0.
	/// </summary>
	private int m_nSel = int.MaxValue;
	
	private Dictionary<string, Texture2D> m_hashTexture = new Dictionary<string, Texture2D>();
	
	public string url {
		set { 
			if(m_strUrl != value) {
				
				StopCoroutine("OnGetImage");
				
				m_strUrl = value;					
				StartCoroutine(OnGetImage(m_strUrl));
			}
		}
		get { return m_strUrl; }
	}
	
	public int sel {
		get { return m_nSel; }
		set { 
			// Assigning the current value does nothing, so the same entry is not reloaded.
			if(m_nSel != value) {		
				m_nSel = value;
				m_strLoad = PFMgr.Inst.m_Event.xmlEvent.listData[m_nSel];
				
				_UpdateButton ();
			}
		}
	}

	// Use this for initialization
	void Start () 
	{
		// Texture
		m_material = new Material (Shader.Find ("Unlit/Transparent Colored"));
		uiTexture.material = m_material;
	}
	
	// Update is called once per frame
	void Update () 
	{	
		if(true == goWait.activeSelf) {
			// Spins the waiting image 500 degrees per second around its z axis while a download
			// runs.
			uiTextureWait.cachedTransform.Rotate (new Vector3(0, 0, -500.0f * Time.deltaTime));
		} else {
			if(false == string.IsNullOrEmpty(m_strLoad)) {
				url = m_strLoad;			
				m_strLoad = null;
			}
		}
	}
	
	void Awake()
	{
		goWait.SetActive (false);
	}
	
	void OnEnable()
	{
		if(true == QUADELORMgr.Inst.load)
			return;

		PFUIDataMgr.dlgScreenEffect.Add(gameObject);
		
		PFMgr.Inst.m_Option.PlayTimer(false);
		
		if(PFMgr.Inst.m_Event.xmlEvent.listData.Count <= m_nSel) {
			sel = 0;
		}
		
		// goUI stays hidden until a texture has been set; OnGetImage reveals it when the first
		// entry is cached.
		if(null == m_material || null == m_material.mainTexture) {
			goUI.SetActive(false);
		} else {
			goUI.SetActive(true);
		}
    }
	
	void OnDisable()
	{
		if(false == QUADELORMgr.IsValid())
			return;

		if(true == QUADELORMgr.Inst.load)
			return;

		PFMgr.Inst.m_Option.PlayTimer(true);
    }
	
	void OnClickPrev(GameObject go)
	{
		if(true == goWait.activeSelf)
			return;
		
		PFSoundMgr.Inst.Play ("7");
		
		// Wraps around: with three entries, Prev from 0 selects 2, and Next from 2 selects 0.
		if(0 >= m_nSel) {
			sel = PFMgr.Inst.m_Event.xmlEvent.listData.Count - 1;
		} else {
			--sel;
		}
		_UpdateButton ();
	}
	
	void OnClickNext(GameObject go)
	{
		if(true == goWait.activeSelf)
			return;
		
		PFSoundMgr.Inst.Play ("7");
		
		if(PFMgr.Inst.m_Event.xmlEvent.listData.Count - 1 <= m_nSel) {
			sel = 0;
		} else {
			++sel;
		}		
	}
	
	void OnClickClose(GameObject go)
	{
		PFSoundMgr.Inst.Play ("6");
		
		gameObject.SetActive (false);
		
		int i;
		for(i = 0; i < PFMgr.Inst.m_Event.xmlEvent.listData.Count; i++) {
			// The current selection's texture is kept, so reopening the popup on it needs no
			// download.
			if(i != m_nSel) {
				Texture2D texture = null;
				string url = PFMgr.Inst.m_Event.xmlEvent.listData[i];
				if(true == m_hashTexture.TryGetValue(url, out texture)) {
					DestroyImmediate(texture);
					m_hashTexture.Remove(url);
				}
			}
		}
	}
	
	void _UpdateButton()
	{
		if(1 == PFMgr.Inst.m_Event.xmlEvent.listData.Count) {
			uiButtonPrev.gameObject.SetActive(false);
			uiButtonNext.gameObject.SetActive(false);
		} else {
			uiButtonPrev.gameObject.SetActive(true);
			uiButtonNext.gameObject.SetActive(true);
		}	
	}
		
	IEnumerator OnGetImage(string url)
	{		
		Texture2D tex = null;
		
		if(false == m_hashTexture.TryGetValue(url, out tex)) {
			
			goWait.SetActive (true);
			
			WWW www = new WWW(url);
			yield return www;
			
			goWait.SetActive (false);
			
			if(string.IsNullOrEmpty(www.error)) {
				tex = www.bytes.Length == 0 || 8 >= www.texture.width ? null : www.texture;
			}
			
			if(null != tex) {
				tex.Compress(false);
			}
			
			// Failed downloads are cached as null, so that URL is not fetched again while its
			// entry stays in the cache.
			m_hashTexture.Add(url, tex);
		}
		
		m_material.mainTexture = tex;
		uiTexture.MakePixelPerfect ();
		
		if(1 == m_hashTexture.Count) {
			
			if(false == goUI.activeSelf) {
				
				goUI.SetActive(true);				
			}
			
			// 텍스쳐 갱신해주지 않으면 사라지는 버그가 있음.
			uiTexture.changed = true;
		}
	}
}
