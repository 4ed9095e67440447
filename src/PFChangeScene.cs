/*
 * Runs one scene change at a time by spawning a short-lived object that loads the target scene
 * from its Start coroutine and then destroys itself. Run without a flag loads synchronously. Run
 * with a flag loads asynchronously, and RunAdd loads asynchronously and additively; both can show
 * the wait dialog. g_Instance acts as the busy guard, so a request made while it is set is logged
 * and dropped. OnDestroy hides the wait dialog only if this instance was told to show it.
 */
using UnityEngine;
using System.Collections;


public class PFChangeScene : MonoBehaviour {
	
	
	#region Properties
    public static PFChangeScene g_Instance = null;
	#endregion
	
	#region MonoBehaviour
	/// <summary>
	/// The fields are already set when Start runs, because Run assigns them right after
	/// AddComponent in the same frame.
	/// </summary>
	IEnumerator Start()
	{
		yield return null;
		
		// 대기상태 표시
		if( true == m_IsWaitUI )
		{
			PFUIDataMgr.dlgWaitState.gameObject.SetActive(true);
		}
		
		if( true == m_IsASync )
		{
			AsyncOperation async = null;
			if( true == m_IsAdd )
			{
				async = Application.LoadLevelAdditiveAsync( m_strSceneName );
			}
			else
			{
				async = Application.LoadLevelAsync( m_strSceneName );
			}
			// Resumes when loading has finished. Clearing g_Instance then lets the next Run be
			// accepted.
			yield return async;
			g_Instance = null;
		}
		else
		{
			Application.LoadLevel( m_strSceneName );
		}
		
		Destroy( gameObject );
		
	}
	
	void OnDestroy()
	{
		// 대기상태 종료
		if( true == m_IsWaitUI )
		{
			PFUIDataMgr.dlgWaitState.gameObject.SetActive(false);
		}
	}
	#endregion
	
	#region 씬 관리
    public static void Run( string strScene )
    {
        if (null != g_Instance)
        {
            Debug.LogError("PFChangeScene Run() : null != g_Instance");
            return;
        }
        
        GameObject go = new GameObject("[ChangeScene]");
        // Unity keeps DontSave objects alive through a scene load, so this coroutine survives the
        // load and can reach its own Destroy.
        go.hideFlags = HideFlags.DontSave;
        g_Instance = go.AddComponent<PFChangeScene>();
		g_Instance.m_strSceneName = strScene;
		
		g_Instance.m_IsWaitUI = false;
		g_Instance.m_IsASync = false;
		g_Instance.m_IsAdd = false;
        go.SetActive(true);
		PFGCMgr.gc();
    }
	
	public static void Run( string strScene, bool IsWaitUI )
	{
        if (null != g_Instance)
        {
            Debug.LogError("PFChangeScene Run() : null != g_Instance");
            return;
        }
        
        GameObject go = new GameObject("[ChangeScene]");
        go.hideFlags = HideFlags.DontSave;
        g_Instance = go.AddComponent<PFChangeScene>();
		g_Instance.m_strSceneName = strScene;
		
		g_Instance.m_IsWaitUI = IsWaitUI;
		g_Instance.m_IsASync = true;
		g_Instance.m_IsAdd = false;
        go.SetActive(true);
		PFGCMgr.gc();
	}
	
	public static void RunAdd( string strScene, bool IsWaitUI )
	{
        if (null != g_Instance)
        {
            Debug.LogError("PFChangeScene Run() : null != g_Instance");
            return;
        }
        
        GameObject go = new GameObject("[ChangeScene]");
        go.hideFlags = HideFlags.DontSave;
        g_Instance = go.AddComponent<PFChangeScene>();
		g_Instance.m_strSceneName = strScene;
		
		g_Instance.m_IsWaitUI = IsWaitUI;
		g_Instance.m_IsASync = true;
		g_Instance.m_IsAdd = true;
        go.SetActive(true);
		PFGCMgr.gc();
	}
	#endregion
	
	#region Private Var
	bool m_IsWaitUI = false;
	bool m_IsASync = false;
	bool m_IsAdd = false;
	
	string m_strSceneName = string.Empty;
	#endregion
}
