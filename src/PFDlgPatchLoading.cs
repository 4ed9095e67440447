/*
 * Creates a patch manager object when the dialog starts, and on any frame when that manager
 * reference compares equal to null (Unity also treats a destroyed component as null), hides this
 * dialog, initializes the China SDK manager and hides the wait-state dialog. Awake runs before
 * Start and rescales the dialog position from an 800x480 layout to the configured camera width.
 */
using UnityEngine;

public class PFDlgPatchLoading : MonoBehaviour
{
	public QUADELORShow		uiShow = null;
	public QUADELORProgressBar	uiProgressBar = null;
	public QUADELORLabel		uiLabelFiles = null;

	public GameObject		goFileSize = null;			// uiLabelFiles, uiLabelSizeNow, uiLabelSizeTotal
	public QUADELORLabel		uiLabelSizeNow = null;		// 실제 표시되고 있는 Count
	public QUADELORLabel		uiLabelSizeTotal = null;	// 패치 할 총 Count


	// * Private field
	private PFPatchManager m_patchManager = null;

	void Start()
	{
		// Start runs before the first Update, so the reference is normally set by the time Update
		// checks it.
		GameObject go = new GameObject( "[PatchManager]" );
		m_patchManager = go.AddComponent<PFPatchManager>();
	}

	void Update()
	{
		if ( null == m_patchManager ) {
			PFUIDataMgr.dlgPatchLoading.uiShow.show = false;
			ChinaSDKManager.Inst.Init();
			PFUIDataMgr.dlgWaitState.gameObject.SetActive( false ); // 웹서버 응답 대기
		}
	}

	void Awake()
	{
		transform.position = EVDAZOMath.GetPosition2Camera( 800, 480, transform.position, PFConfig.m_fSrcCameraWidth );
	}
}
