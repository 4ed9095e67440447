/*
 * Runs garbage collection and unused-asset unloading on request, from a persistent singleton
 * object. The static gc and gcRes only set flags, and only when an instance already exists. The
 * next Update acts on those flags, so several requests within one frame merge into a single pass.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PFGCMgr : MonoBehaviour
{
	static PFGCMgr g_Instance = null;
	public static PFGCMgr Inst {
		get {
			if (null == g_Instance) {
				if (null == (g_Instance = FindObjectOfType( typeof(PFGCMgr)) as PFGCMgr)) {
					GameObject go = new GameObject("[GCMgr]");
					g_Instance = go.AddComponent( typeof(PFGCMgr)) as PFGCMgr;
					g_Instance.enabled = true;
				}
			}
			return g_Instance;
		}
	}
	
	public static bool IsValid()
	{
		return null != g_Instance;
	}	
	
	private bool update;
	private bool updateRes;
	
	public static void gc()
	{
		if(true == IsValid()) {
			Inst.update = true;
			gcRes();
		}
	}
	
	public static void gcRes()
	{
		if(true == IsValid()) {
			Inst.updateRes = true;
		}		
	}
	
	// Use this for initialization
	void Start () 
	{
	}
	
	private bool m_IsCoroutine;
	// Update is called once per frame
	void Update () 
	{
		if(true == update) {
			System.GC.Collect();
			update = false;
		}
		
		if(true == updateRes) {
			// A request that arrives while an unload is still running is dropped, because the flag
			// is cleared either way.
			if(false == m_IsCoroutine) {
				m_IsCoroutine = true;
				StartCoroutine("OnUnloadUnusedAssets");
			}
			updateRes = false;
		}
	}

	void Awake()
    {
        DontDestroyOnLoad(this);
    }
	void OnDestroy()
	{
		PFResource.Destroy();
	}
	
	IEnumerator OnUnloadUnusedAssets()
	{
		yield return Resources.UnloadUnusedAssets();
		m_IsCoroutine = false;
	}
}
