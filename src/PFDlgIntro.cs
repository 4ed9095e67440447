using UnityEngine;
using System.Collections;
using System.Reflection;


/// <summary>
/// Logo sequence is ChangeStep, FadeIn, Wait, FadeOut, then ChangeStep again for each logo, ending
/// in SceneLogin.
/// </summary>
public class PFDlgIntro : MonoBehaviour
{
	private enum E_STATE
	{
		Init = 0,
		FadeIn,
		FadeOut,
		Wait,
		ChangeView,
		ChangeStep,
		Total,
	};

	public float fadeTime = 0.5f;	// 페이드 인,아웃 시간을 초단위로 적어준다.
	public float waitTime = 2.0f;	// 대기시간을 초단위로 적어준다.
	public GameObject goUI;
    public QUADELORWidget[] uiImageLogo;
	public GameObject m_goLoading;

	// Use this for initialization
	void Start ()
	{
		// [주의] UIPanel을 비활성화 시킴
		Transform tm = transform;
		// Every child starts hidden, and the states turn each logo on as its turn comes.
		for (int i=0; i<tm.childCount; i++)
		{
			Transform child = tm.GetChild(i);
			child.gameObject.SetActive(false);
		}
		StartCoroutine(InitState());
	}

	private Camera cam;
	void Awake()
	{
		cam = GameObject.Find( "Main Camera" ).GetComponent<Camera>();
		cam.orthographicSize = EVDAZOMath.GetScreenCamera(PFConfig.m_fSrcCameraWidth);
	}

	void OnDisable()
	{
		if(false == QUADELORMgr.IsValid())
		{
			return;
		}
		// Stops the state chain so no coroutine keeps running while disabled.
		StopAllCoroutines();
	}

	/// <summary>
	/// 데이터 삭제해야 되니까 
	/// </summary>
	void OnDestroy()
	{
		if(null != goUI)
		{
			Destroy(goUI);
			goUI = null;
		}
	}

	/// <summary>
	/// 신구조 바뀜
	/// </summary>
	protected void _NextState( string strState )
	{
		// Calls the private instance method named after the state plus "State". Renaming a state
		// method leaves method null, and Invoke then throws.
		string str = strState + "State";
		MethodInfo method = GetType().GetMethod( str,
			BindingFlags.NonPublic | BindingFlags.Instance );
		StartCoroutine((IEnumerator)method.Invoke(this, null));
	}

	/// <summary>
	/// 초기화
	/// </summary>
	IEnumerator InitState()
	{
		// 1. 전부 비활성
		for(int i=0; i<uiImageLogo.Length; i++)
        {
            uiImageLogo[i].gameObject.SetActive(false);
        }

		yield return null;

		// Starts at -1 so the first step shows logo 0 and has nothing to hide.
		m_nSel = -1;

		_NextState("ChangeStep");

		// 3. Loading 추가
		m_goLoading = new GameObject( "[Loading]" );
		m_goLoading.hideFlags = HideFlags.DontSave;
		m_goLoading.AddComponent<PFLoading>();
	}

	/// <summary>
	/// 서서히 나타나기
	/// </summary>
	IEnumerator FadeInState()
	{
		float fTime = 0.0f;
		while( fTime < fadeTime )
		{
			fTime += Time.deltaTime;
            uiImageLogo[m_nSel].alphaRate = fTime/fadeTime;
			yield return null;
		}
		_NextState("Wait");
	}

	/// <summary>
	/// 서서히 사라지기
	/// </summary>
	IEnumerator FadeOutState()
	{
		float fTime = 0.0f;
		while( fTime < fadeTime )
		{
			fTime += Time.deltaTime;
            uiImageLogo[m_nSel].alphaRate = 1.0f-(fTime/fadeTime);
			yield return null;
		}
		_NextState("ChangeStep");
	}

	/// <summary>
	/// 대기상태
	/// </summary>
	IEnumerator WaitState()
	{
		float fTime = 0.0f;
		while( fTime < waitTime )
		{
			fTime += Time.deltaTime;
			yield return null;
		}
		_NextState("FadeOut");
	}

	private int m_nSel = 0;
	IEnumerator ChangeStepState()
	{
		int nOldSel = m_nSel;
		m_nSel++;

		// 이전거 사라지기
		if(0 <= nOldSel)
		{
            uiImageLogo[nOldSel].alphaRate = 0.0f;
            uiImageLogo[nOldSel].gameObject.SetActive(false);
		}

		// 다음거 나타나기
        if( uiImageLogo.Length > m_nSel )
		{
            uiImageLogo[m_nSel].alphaRate = 0.0f;
            uiImageLogo[m_nSel].gameObject.SetActive(true);
        }
		yield return null;
		
		// 리소스 다 불러왔는지 체크!
		if( uiImageLogo.Length <= m_nSel )
		{
			// Unity's null check also passes once the loading object has been destroyed.
			while(null != m_goLoading)
			{
				yield return new WaitForSeconds(0.1f);
			}
			// 인트로 씬으로 넘어가도 되는지 체크
			Object.Destroy( gameObject );
			PFChangeScene.Run( "SceneLogin", false );
			// Master/Idle 에서 인트로 잔존객체를 다 날리기 때문에 
            // 날리고 나서 Scene을 로딩 해야된다.
		}
		else
		{
			_NextState("FadeIn");
		}
	}
}
