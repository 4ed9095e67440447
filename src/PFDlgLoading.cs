/*
 * Loading screen that animates a row of dots after the localized loading text. Each time it is
 * enabled outside the intro and outside a load, it picks a new tip, hides the wait dialog and
 * empties the progress bar.
 */
using UnityEngine;

/// <summary>
/// 로딩중...
/// </summary>
public class PFDlgLoading : MonoBehaviour
{
	public QUADELORProgressBar uiProgressBar;
	public QUADELORLabel uiLabelLoading;
	public QUADELORLabel uiLabelTip;

	private float m_fTime;
	private string m_strLoading;
	private string m_strState = string.Empty;
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		m_fTime += Time.deltaTime;
		// A dot is added every 0.3 seconds. When a sixth would appear the string resets, so the
		// label cycles through zero to five dots.
		if(0.3f <= m_fTime)
		{
			m_fTime = 0.0f;
			m_strState += ".";
			if(5 < m_strState.Length)
			{
				m_strState = string.Empty;
			}
		}
		uiLabelLoading.text = m_strLoading + m_strState;
	}
	
	void Awake()
	{
		transform.position = EVDAZOMath.GetPosition2Camera(800.0f, 480.0f, transform.position, PFConfig.m_fSrcCameraWidth );

		// The loading text is read once at Awake; only the dot suffix changes per frame.
		m_strLoading = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_LOADING");
	}
	
	void OnEnable()
	{
		if(false == QUADELORMgr.IsValid())
		{	// SceneIntro
			return;
		}
		if(QUADELORMgr.Inst.load)
		{
			return;
		}
		uiLabelTip.text = PFXmlMgr.Inst.m_xmlTip.GetText();
		PFUIDataMgr.dlgWaitState.gameObject.SetActive(false);
		uiProgressBar.pos = 0.0f;
	}
}
