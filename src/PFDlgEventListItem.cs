/*
 * Shows one event thumbnail in the list and opens the event popup at its own index when clicked.
 * Setting url to a new value starts a download. An image that fails, is empty or is no wider than
 * 8 pixels hides the item and re-lays out the list grid, so no gap is left.
 */
using UnityEngine;
using System.Collections;

public class PFDlgEventListItem : MonoBehaviour 
{
    public QUADELORTexture uiTexture;

	private Material m_material;
	
	private string m_strUrl = string.Empty;
	private int m_nIndex = -1;
		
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

	public int index {
		set { m_nIndex = value; }
		get { return m_nIndex; }
	}	
	
	// Use this for initialization
	void Start () 
	{
		m_material = new Material (Shader.Find ("Unlit/Transparent Colored"));
		uiTexture.material = m_material;
	}
	
	void OnEnable()
	{
		if(true == QUADELORMgr.Inst.load)
			return;
	}

	void OnClickIcon(GameObject go)
	{
		PFSoundMgr.Inst.Play ("7");
		PFUIDataMgr.dlgPopupEvent.sel = m_nIndex;
		PFUIDataMgr.dlgPopupEvent.gameObject.SetActive (true);
	}
	
	IEnumerator OnGetImage(string url)
	{
		WWW www = new WWW(url);
		yield return www;
		
		Texture2D tex = null;
		if(string.IsNullOrEmpty(www.error)) {
			tex = www.bytes.Length == 0 || 8 >= www.texture.width ? null : www.texture;
		}

		if( null != tex) {
			// The previous texture is destroyed before the new one is set, so each item holds one
			// downloaded texture.
			DestroyImmediate(m_material.mainTexture);
			m_material.mainTexture = tex;
			uiTexture.MakePixelPerfect ();
		} else {
			gameObject.SetActive(false);
			PFUIDataMgr.dlgEventList.uiGrid.Reposition ();
		}
	}
}
