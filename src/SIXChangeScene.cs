using System.Collections;

/// <summary>
/// @file SIXChangeScene.cs
/// @brief 씬을 변경한다
/// @data 2013.06.17
/// @ref Scene 변경에 따른 메모리 자원 해제 시간 필요시 사용
/// </summary>
public class SIXChangeScene : UnityEngine.MonoBehaviour {
	/// <summary>
	/// Runs on a temporary hidden object: it frees memory, waits one frame, loads the scene, then
	/// destroys itself.
	/// </summary>
	public delegate void func() ;
	public static SIXChangeScene g_Instance = null ;

	private bool   m_IsWaitUI    = false ;
	private bool   m_IsASync     = false ;
	private bool   m_IsAdd       = false ;
	private string m_strSceneName= string.Empty ;
	
	/// <summary> 시작 </summary>
	private IEnumerator Start() {
		/// 씬 변경 전 캐시 해제
		PFGCMgr.gc();
		// One frame passes between the release and the load.
		yield return null ;
		
		/// 씬 변경
		if ( m_IsASync ) {
			UnityEngine.AsyncOperation async = (m_IsAdd) ? UnityEngine.Application.LoadLevelAdditiveAsync(m_strSceneName) : UnityEngine.Application.LoadLevelAsync(m_strSceneName) ;
			// Waits for the load to finish. The additive form keeps the current scene's objects.
			yield return async ;
		}
		else {
			UnityEngine.Application.LoadLevel(m_strSceneName) ;
		}
		  Destroy(gameObject);
	}
	
	/// <summary> Scene 변경 </summary>
	/// <param name="strScene"> 변경경할 Scene 명</param>
	public static void Run(string strScene) {
		UnityEngine.GameObject go = new UnityEngine.GameObject("[ChangeScene]") ;
		// DontSave objects are not destroyed by a scene load, so this coroutine survives LoadLevel
		// and reaches Destroy.
		go.hideFlags = UnityEngine.HideFlags.DontSave;
		g_Instance                = go.AddComponent<SIXChangeScene>() ;
		g_Instance.m_strSceneName = strScene ;
		g_Instance.m_IsWaitUI     = false ;
		g_Instance.m_IsASync      = false ;
		g_Instance.m_IsAdd        = false ;
		// Start runs on the next frame.
		go.SetActive(true);
	}

	/// <summary> Scene 변경, Async </summary>
	/// <param name="strScene"> 변경경할 Scene 명</param>
	public static void RunAsync(string strScene) {
		// Only one change runs at a time. Once the object is destroyed, Unity's null check treats
		// g_Instance as null again, so new requests are accepted.
		if ( null != g_Instance )
			return ;
		UnityEngine.GameObject go = new UnityEngine.GameObject("[ChangeScene]") ;
		go.hideFlags = UnityEngine.HideFlags.DontSave;
		g_Instance                = go.AddComponent<SIXChangeScene>() ;
		g_Instance.m_strSceneName = strScene ;
		g_Instance.m_IsWaitUI     = false ;
		g_Instance.m_IsASync      = true ;
		g_Instance.m_IsAdd        = false ;
		go.SetActive(true);
	}

	/// <summary> Scene 변경, Async, 대기 화면 </summary>
	/// <param name="strScene"> 변경경할 Scene 명</param>
	public static void Run(string strScene, bool IsWaitUI) {
		if ( null != g_Instance )
			return ;
		UnityEngine.GameObject go = new UnityEngine.GameObject("[ChangeScene]") ;
		go.hideFlags = UnityEngine.HideFlags.DontSave;
		g_Instance                = go.AddComponent<SIXChangeScene>() ;
		g_Instance.m_strSceneName = strScene ;
		g_Instance.m_IsWaitUI     = IsWaitUI ;
		g_Instance.m_IsASync      = true ;
		g_Instance.m_IsAdd        = false ;
		go.SetActive(true);
	}

	/// <summary> Scene 추가</summary>
	/// <param name="strScene"> 추가하려는 Scene 명</param>
	public static void RunAdd(string strScene, bool IsWaitUI) {
		if ( null != g_Instance )
			return ;
		UnityEngine.GameObject go = new UnityEngine.GameObject("[ChangeScene]") ;
		go.hideFlags = UnityEngine.HideFlags.DontSave;
		g_Instance                = go.AddComponent<SIXChangeScene>() ;
		g_Instance.m_strSceneName = strScene ;
		g_Instance.m_IsWaitUI     = IsWaitUI ;
		g_Instance.m_IsASync      = true ;
		g_Instance.m_IsAdd        = true ;
		go.SetActive(true);
	}
}
