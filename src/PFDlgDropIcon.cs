/*
 * Reward icon that arcs out from a spawn point, waits to be collected, then flies into a UI
 * element or fades away. Setting initPos or initPosRandom builds Bezier source, control and
 * destination points and starts the Drop state. Update then steps through Drop, Wait, and In or
 * InAlpha, and each frame maps the world position through the main camera into the UI camera.
 * SetTotal fills shared static counters so that icons dropped in one batch spread evenly instead
 * of at random. Clicking the icon ends the wait at once.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/UI/DlgDropIcon")]
public class PFDlgDropIcon : MonoBehaviour
{
	public QUADELORPanel uiPanel;
	public QUADELORImage uiImageIcon;
	public GameObject goUIIn = null;
	public float dstHeight = 0.0f;
	public float waitTime = 5.0f;	// 클릭 못할 경우 대비해서 초기화 해주자
	public float speedIn = 5.0f;
	public float disappearRate = 0.3f;	// 알파사라지는 구간

	private QUADELORBase m_uiBase;
	private Transform m_tmCach;
	private Camera m_mainCamera;
	private Camera m_uiCamera;
	private float m_fTime;
	private float m_fWaitTime;

	public float maxHeight = 50.0f;
	public float maxWidth = 100.0f;
	public float segRate = 0.3f;
	public float speed = 2.0f;

	/// <summary>
	/// Static, so every icon shares them; m_nCount counts down the evenly spaced slots that
	/// SetTotal prepared.
	/// </summary>
	private static int m_nRandomStep = 10;
	private static int m_nCount;
	private static int m_nSelBegin;
	private static int m_nSelAdd;

	private Vector3 m_vSrcPos = Vector3.zero;
	private Vector3 m_vDstPos = Vector3.zero;
	private Vector3 m_vSegPos = Vector3.zero;
	private Vector3 m_vPosTarget = Vector3.zero;

	private int m_nValue;
	private PFUIDataMgr.E_DLGPOINT m_eValue = PFUIDataMgr.E_DLGPOINT.Total;

	private float m_fAlphaRate = 1.0f;

	public enum E_STATE
	{
		None,
		Drop,
		Wait,
		In,
		InAlpha,
		Total,
	};
	private E_STATE m_eState;

	public int depth
	{
		set
		{
			if( null == m_uiBase )
			{
				m_uiBase = GetComponent<QUADELORBase>();
			}
			m_uiBase.depth = value;
		}
	}

	public string icon
	{
		set
		{
			uiImageIcon.spriteName = value;
			QUADELORWidget.ReSizeImage( uiImageIcon, PFConfig.m_ptImageSizeDlgState );
		}
	}

	public Vector3 initPos
	{
		set
		{
			// Setting the same position again is ignored, so repeating the value does not restart
			// a drop.
			if(m_vSrcPos != value)
			{
				m_vSrcPos = value;
				m_vSrcPos.z = cachedTransform.position.z;
				// Lands maxWidth to the right and dstHeight lower, with the control point raised
				// by maxHeight at segRate of the way across.
				m_vDstPos.x = m_vSrcPos.x + maxWidth;
				m_vDstPos.y = m_vSrcPos.y-dstHeight;
				m_vDstPos.z = m_vSrcPos.z;
				m_vSegPos.x = m_vSrcPos.x + maxWidth*segRate;
				m_vSegPos.y = m_vSrcPos.y + maxHeight;
				m_vSegPos.z = m_vSrcPos.z;

				m_fTime = 0.0f;
				m_vPosTarget = Vector3.zero;
				m_eState = E_STATE.Drop;
				m_fWaitTime = 0.0f;
				uiImageIcon.alphaRate = 1.0f;
				Update();
			}
		}
	}

	public Vector3 initPosRandom
	{
		set
		{
			if(m_vSrcPos != value)
			{
				int nRandomCnt = m_nRandomStep/2;
				// With the default step 10 and maxWidth 100, nRandomCnt is 5 and nRandom is 20, so
				// offsets are multiples of 20.
				int nRandom = (int)maxWidth/nRandomCnt;

				int nPosTarget = 0;
				// Post-decrement: a batch slot is used while the count was still above zero. After
				// that, Unity's integer Random.Range gives -5 to 4, which is -100 to 80 units.
				if(0 < m_nCount--)
				{
					nPosTarget = m_nSelBegin;
					m_nSelBegin += m_nSelAdd;
				}
				else
				{
					nPosTarget = Random.Range( -nRandomCnt, nRandomCnt );
				}
				float fPosTarget = nRandom*nPosTarget;

				m_vSrcPos = value;
				m_vSrcPos.z = cachedTransform.position.z;
				m_vDstPos.x = m_vSrcPos.x+fPosTarget;
				m_vDstPos.y = m_vSrcPos.y-dstHeight;
				m_vDstPos.z = m_vSrcPos.z;
				m_vSegPos.x = m_vSrcPos.x+fPosTarget*segRate;
				m_vSegPos.y = m_vSrcPos.y+maxHeight;
				m_vSegPos.z = m_vSrcPos.z;

				m_fTime = 0.0f;
				m_vPosTarget = Vector3.zero;
				m_eState = E_STATE.Drop;
				m_fWaitTime = 0.0f;
				uiImageIcon.alphaRate = 1.0f;
				Update();
			}
		}
	}

	public Camera mainCamera
	{
		get { return m_mainCamera; }
		set { m_mainCamera = value; }
	}

	public Camera uiCamera
	{
		get
		{
			if(null == m_uiCamera)
			{
				m_uiCamera = QUADELORMgr.Inst.m_camera;
			}
			return m_uiCamera;
		}
	}

	public Transform cachedTransform
	{
		get
		{
			if(null == m_tmCach)
			{
				m_tmCach = transform;
			}
			return m_tmCach;
		}
	}

	public int value
	{
		get { return m_nValue; }
		set { m_nValue = value; }
	}


	public PFUIDataMgr.E_DLGPOINT valueType
	{
		get { return m_eValue; }
		set { m_eValue = value; }
	}

	// 이동
	void Update()
	{
		if(null == uiCamera || null == m_mainCamera)
			return;

		// Visible only while the main camera is current and edit-mode input is inactive.
		uiPanel.enabled = (m_mainCamera == EVDAZOCamera.current
			&& false == PFData.Inst.inputEditMode.gameObject.activeSelf ) ?  true : false;

		switch( m_eState )
		{
		case E_STATE.Drop:
			m_fTime += speed * Time.deltaTime;
			// m_fTime goes from 0 to 1, so at speed 2 the drop takes about half a second.
			if(1.0f < m_fTime)
			{
				m_fTime = 1.0f;
				m_eState = E_STATE.Wait;
			}
			m_vPosTarget = EVDAZOMath.GetBezier(m_vSrcPos, m_vDstPos, m_vSegPos, m_fTime);
			break;
		case E_STATE.Wait:
			m_fWaitTime += Time.deltaTime;
			if(waitTime <= m_fWaitTime)
			{
				m_fWaitTime = 0.0f;
				m_fTime = 0.0f;
				m_eState = (null != goUIIn ? E_STATE.In : E_STATE.InAlpha); // 보상 획득
				m_vSrcPos = m_vDstPos;
				// A UI target is taken to screen space through the UI camera, then into
				// main-camera world space, so the return curve ends on it.
				if(null != goUIIn)
				{
					m_vDstPos = uiCamera.WorldToScreenPoint(goUIIn.transform.position);
				}
				m_vDstPos = m_mainCamera.ScreenToWorldPoint(m_vDstPos);
				m_vSegPos.x = m_vSrcPos.x + (m_vDstPos.x - m_vSrcPos.x)*segRate;
				m_vSegPos.y = m_vSrcPos.y - maxHeight;
				m_vSegPos.z = m_vSrcPos.z;

				// Only a positive value spawns the "+value" point label at the icon.
				if(0 < m_nValue)
				{
					PFDlgPointState dlgPoint = PFUIDataMgr.GetDlgPoint(m_eValue, uiImageIcon.gameObject, mainCamera);
					if(null != dlgPoint)
					{
						dlgPoint.uiLabelText.color = PFConfig.m_colorIn;
						dlgPoint.uiLabelText.text = "+"+m_nValue.ToString();
						dlgPoint.gameObject.SetActive(true);
					}
				}
			}
			break;
		case E_STATE.In:
			m_fTime += speedIn * Time.deltaTime;
			if(1.0f < m_fTime)
			{
				m_fTime = 1.0f;
				m_eState = E_STATE.None;
				gameObject.SetActive(false);
			}
			float fAlpha = 1.0f - m_fTime;
			m_vPosTarget = EVDAZOMath.GetBezier(m_vSrcPos, m_vDstPos, m_vSegPos, m_fTime);
			// Alpha stays 1 until the last disappearRate of the flight, then falls linearly. With
			// 0.3, at m_fTime 0.85 fAlpha is 0.15 and alphaRate is 0.5.
			uiImageIcon.alphaRate = (disappearRate >= fAlpha) ? fAlpha/disappearRate : 1.0f;
			break;
		case E_STATE.InAlpha:
			// Fades the whole panel out in about half a second.
			m_fAlphaRate -= 2.0f * Time.deltaTime;
			uiPanel.alphaRate = m_fAlphaRate;
			if(0.0f >= m_fAlphaRate)
			{
				m_fAlphaRate = 1.0f;
				gameObject.SetActive(false);
			}
			break;
		}

		Vector3 screen = m_mainCamera.WorldToScreenPoint(m_vPosTarget);
		Vector3 posUI = uiCamera.ScreenToWorldPoint(screen);
		// Rounded to whole units, keeping the existing local z.
		posUI.x = Mathf.Round(posUI.x);
		posUI.y = Mathf.Round(posUI.y);
		posUI.z = m_tmCach.localPosition.z;
		m_tmCach.localPosition = posUI;
	}

	void OnEnable()
	{
		uiPanel.alphaRate = 1.0f;
	}

	void OnDisable()
	{
		if(false == QUADELORMgr.IsValid())
		{	// SceneIntro
			return;
		}
		m_nValue = 0;
	}

	// 반복문에서 한번에 쓰고 정리 해줌
	public static void SetTotal( int nTotal )
	{
		// Totals of one or less return early and leave the counters as they were.
		if( 1 >= nTotal )
			return;
		int nRandomCnt = m_nRandomStep/2; // 기본 랜덤 간격
		m_nCount = nTotal;
		// For nTotal 4: begin is -5+1 = -4 and add is 10/4 = 2, giving slots -4, -2, 0, 2, or -80,
		// -40, 0, 40 units with maxWidth 100.
		m_nSelBegin = (-nRandomCnt)+(nRandomCnt/nTotal);
		m_nSelAdd = (m_nRandomStep/nTotal);
	}

	void OnClickIcon(GameObject go)
	{
		// Pushes the wait to its limit, so the next Update leaves Wait.
		m_fWaitTime = waitTime;
	}

}
