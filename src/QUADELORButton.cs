/*
 * Drives button visuals on a QUADELORImage. It swaps between the normal, press and disable sprite
 * names, and while disabled it switches off a QUADELORButtonMessage on the same object. With
 * isPressScale on, a press darkens the color by pressColor and sets a scale target of the initial
 * scale times (1 + pressScale); release restores both, and Update eases the scale toward the
 * current target. m_eType records the last press state applied, so repeated press or release calls
 * do not compound. OnDisable snaps everything back to rest.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("SIX/UI/Button/Button")]
public class QUADELORButton : MonoBehaviour
{
	public bool disable {
		get{ return m_nDisable == 1 ? true: false; }
		set{ 
			int n = value ? 1:0;
			// m_nDisable starts at -1, so the first assignment always applies a sprite and message
			// state.
			if ( m_nDisable != n )
			{
				m_nDisable = n;
				if ( value )
				{
					if ( !string.IsNullOrEmpty(m_strDisable) )
					{
						m_image.spriteName = m_strDisable;
					}
					if ( null != m_uiButtonMsg )
					{
						m_uiButtonMsg.enabled = false;
					}
				}
				else
				{
					// The normal sprite is restored only when a disable sprite exists, because
					// otherwise the sprite was never swapped.
					if ( !string.IsNullOrEmpty(m_strDisable) )
					{
						m_image.spriteName = m_strNormal;
					}
					if ( null != m_uiButtonMsg )
					{
						m_uiButtonMsg.enabled = true;
					}
				}
			}
		}
	}

	public QUADELORImage image{
		get{
			return m_image;
		}
		set{
			if ( m_image != value )
			{
				m_image = value;
			}
		}
	}

	public string normalSprite
	{
		get{ return m_strNormal; }
		set{ 
			if ( m_strNormal != value )
			{
				m_strNormal = value;
				if ( null != m_image )
				{
					m_image.spriteName = value;
				}
			}
		}
	}
	
	public string pressSprite
	{
		get{ return m_strPress; }
		set{ if ( m_strPress != value ) { m_strPress = value; } }
	}

	public string disableSprite
	{
		get{ return m_strDisable; }
		set{ if ( m_strDisable != value ) { m_strDisable = value; } }
	}


	public BoxCollider uiBoxCollider
	{
		get{
			if ( null == m_uiBoxCollider )
			{
				m_uiBoxCollider = GetComponent<BoxCollider>();
			}
			return m_uiBoxCollider;
		}
	}

	public int pressColor
	{
		get{ return m_nPressColor; }
		set{ m_nPressColor = value; }
	}

	public float pressScale
	{
		get{ return m_fPressScale; }
		set{ m_fPressScale = value; }
	}

	public float pressScaleSpeed
	{
		get{ return m_fPressScaleSpeed; }
		set{ m_fPressScaleSpeed = value; }
	}

	public bool isPressScale
	{
		get{ return m_IsPressScale; }
		set{ m_IsPressScale = value; }
	}

	public bool isAutoMakePixelPerfect
	{
		get{ return m_IsAutoMakePixelPerfect; }
		set{ m_IsAutoMakePixelPerfect = value; }
	}

	private enum E_TYPE
	{
		Press,
		UnPress,
		Total,
	}

	void Start()
	{
		if ( null == m_image )
		{
			// When no image is assigned, the first QUADELORImage in the children is used.
			m_image = GetComponentInChildren<QUADELORImage>();
		}
	}
	
	void Update()
	{
		if ( !m_IsPressScale || !m_IsPlayScale ) { return; }
		
		if ( null != m_image )
		{
			Vector3 v = m_vScaleTarget - m_image.cachedTransform.localScale;
			// The step is proportional to the remaining distance, then clamped to at least 0.1 and
			// at most the remaining distance, so it never overshoots. Example: remaining 0.2,
			// deltaTime 0.016, speed 10 gives 0.0032, which is raised to 0.1; the next frame's
			// remaining 0.1 is reached exactly.
			float f = v.magnitude/10.0f * Time.deltaTime * m_fPressScaleSpeed;
			float f2 = Mathf.Max(0.1f,f);
			float f3 = Mathf.Min(v.magnitude,f2);
			Vector3 v2 = m_image.cachedTransform.localScale + (v.normalized*f3);
			// changedFlag is set before every scale write here and in OnDisable.
			m_image.changedFlag = true;
			m_image.cachedTransform.localScale = v2;
			// The animation ends once the scale is within 1e-7 of the target.
			if ( 0.0000001f >= (m_image.cachedTransform.localScale-m_vScaleTarget).magnitude )
			{
				m_IsPlayScale = false;
			}
		}
	}
	void OnDisable()
	{
		if ( m_IsPressed )
		{
			if ( m_IsPressScale && null != m_image )
			{
				m_image.color = m_colorSrc;
			}
			m_IsPressed = false;
		}
		// If the object is disabled while pressed, the image snaps back to its captured initial
		// scale, and m_eType is cleared so the next press recaptures its baseline.
		if ( m_eType == E_TYPE.Press && null != m_image )
		{
			m_vScaleTarget = m_vScaleInit;
			m_image.changedFlag = true;
			m_image.cachedTransform.localScale = m_vScaleInit;
		}
		if ( m_IsPlayScale )
		{
			if ( null != m_image )
			{
				m_image.cachedTransform.localScale = m_vScaleTarget;
			}
			m_IsPlayScale = false;
		}
		
		m_eType = E_TYPE.Total;
	}

	void Awake()
	{
		m_uiButtonMsg = GetComponent<QUADELORButtonMessage>();
	}
	void OnHover(bool IsOver) { 
	
	}
	void OnPress(bool IsPressed)
	{
		m_IsPressed = IsPressed;
		// m_IsPressed is recorded even when disabled or when there is no image, because OnDisable
		// uses it to decide whether to restore color.
		if ( m_nDisable == 1 || null == m_image ) { return; }
		
		m_image.spriteName = IsPressed ? m_strPress : m_strNormal;
		
		if ( m_IsPressScale )
		{
			if ( IsPressed )
			{
				if ( m_eType != E_TYPE.Press )
				{
					// The baseline scale and color are captured only when no animation is running;
					// capturing mid-animation would make a partly scaled value the new baseline
					// and let presses drift.
					if ( !m_IsPlayScale )
					{
						m_vScaleInit = m_image.cachedTransform.localScale;
						m_vScaleTarget.z = m_vScaleInit.z;
						m_colorSrc = m_image.color;
					}
					// Example: initial scale 1 and pressScale 0.1 give a target of 1.1.
					m_vScaleTarget.x = m_vScaleInit.x + (m_vScaleInit.x*m_fPressScale);
					m_vScaleTarget.y = m_vScaleInit.y + (m_vScaleInit.y*m_fPressScale);

					// pressColor is subtracted from each color channel and clamped at 0, while
					// alpha is kept; for example, red 200 with pressColor 50 becomes 150, and red
					// 30 becomes 0.
					int nR = m_colorSrc.r - m_nPressColor;
					int nG = m_colorSrc.g - m_nPressColor;
					int nB = m_colorSrc.b - m_nPressColor;
					
					m_image.color = new Color32((byte)Mathf.Max(0,nR),(byte)Mathf.Max(0,nG),(byte)Mathf.Max(0,nB),m_colorSrc.a);
					m_eType = E_TYPE.Press;
				}
			}
			else
			{
				if ( m_eType != E_TYPE.UnPress )
				{
					m_vScaleTarget.x = m_vScaleInit.x;
					m_vScaleTarget.y = m_vScaleInit.y;
					m_vScaleTarget.z = m_vScaleInit.z;
					m_image.color = m_colorSrc;
					m_eType = E_TYPE.UnPress;
				}
			}
			// m_IsPlayScale is set on both press and release so Update moves toward whichever
			// target was just set.
			m_IsPlayScale = true;
		}
		else if ( m_IsAutoMakePixelPerfect )
		{
			// Pixel-perfect resizing happens only when press scaling is off, so it never fights
			// the scale animation.
			m_image.MakePixelPerfect();
		}
	}
	void OnDrag(Vector2 delta) { }
	void OnClick() {

		// Clearing the recorded state lets the next press or release be applied again, even if it
		// repeats the last one.
		m_eType = E_TYPE.Total;
	}
	
	[SerializeField]
	private QUADELORImage m_image;
	[SerializeField]
	private string m_strNormal;
	
	[SerializeField]
	private string m_strPress;
	[SerializeField]
	private string m_strDisable;		
	[SerializeField]
	private int m_nPressColor;
	[SerializeField]
	private float m_fPressScaleSpeed;
	[SerializeField]
	private float m_fPressScale;
	[SerializeField]
	private bool m_IsPressScale;
	[SerializeField]
	private bool m_IsAutoMakePixelPerfect;
	
	private BoxCollider m_uiBoxCollider;
	private QUADELORButtonMessage m_uiButtonMsg;
	
	private Color32 m_colorSrc;	
	private Vector3 m_vScaleInit;
	private Vector3 m_vScaleTarget;
	private bool m_IsPlayScale;	
	private bool m_IsPressed;
	private int m_nDisable = -1;
	private E_TYPE m_eType = E_TYPE.Total;
}
