/*
 * Shows and hides a UI object using one of several transitions chosen by m_eShow: fading the alpha
 * of child panels or widgets, scaling, sliding horizontally or vertically, or a horizontal cut-in.
 * Setting show records the target in m_IsShow and sets the start state. It also sets m_IsAniShow,
 * either to the opposite value (Alpha, Scale) or to true (slide types). LateUpdate then steps the
 * transition each frame and deactivates the object once a hide finishes. showImmediately skips the
 * animation. Awake collects child panels or widgets through UpdateChildPanel before forcing the
 * hidden state.
 */
using UnityEngine;

[AddComponentMenu("SIX/UI/Show")]
public class QUADELORShow : MonoBehaviour
{
	/// <summary>
	/// Transition kinds read by show, showImmediately and LateUpdate; none of those switches has a
	/// case for Total.
	/// </summary>
	public enum E_SHOW_TYPE
	{
		None 	= 0,
		Alpha,
		Scale,
		SlideH,
		SlideV,
		CutInH,
		Total,
	};
	
	[SerializeField]
	private E_SHOW_TYPE m_eShow = E_SHOW_TYPE.None;
	[SerializeField]
	private float		m_fSpeed = 0.0f;
	[SerializeField]
	private float		m_fStartDstPosX = 0.0f;
	[SerializeField]
	private float		m_fEndDstPosX = 0.0f;
	[SerializeField]
	private float		m_fStartDstPosZ = 0.0f;
	[SerializeField]
	private float		m_fEndDstPosZ = 0.0f;
	[SerializeField]
	private float 		m_fDefaultX = 0.0f;
	/// <summary>
	/// Overshoot added to the target scale in Scale mode before it settles; 0 means no overshoot
	/// phase.
	/// </summary>
	[SerializeField]
	private float		m_fUpScale = 0.0f;

	private QUADELORPanel[] 		m_uiPanels;
	private QUADELORWidget[]		m_uiWidgets;
	private Transform       m_tmCach;

	/// <summary>
	/// Current alpha in 0..1, pushed to widgets or panels by _UpdateAlpha.
	/// </summary>
	private float		m_fAlphaRate = 1.0f;
	/// <summary>
	/// Current animated scale; z is replaced by 1 whenever it is written to the transform.
	/// </summary>
	private Vector3		m_vScale = Vector3.one;
	private bool		m_IsShow = false;
	/// <summary>
	/// For Alpha and Scale this equals m_IsShow once the transition is finished; for the slide
	/// types it is true while the object is still moving.
	/// </summary>
	private bool		m_IsAniShow = false;
	/// <summary>
	/// Overshoot vector for the current Scale transition; LateUpdate clears it once the overshoot
	/// phase is reached.
	/// </summary>
	private Vector3		m_vUpScale = Vector3.zero;
	/// <summary>
	/// True when any child panel was static at the last UpdateChildPanel call.
	/// </summary>
	private bool		m_IsPanelStatic = false;

	public Transform cachedTransform
	{
		get
		{
			if ( null == m_tmCach )
			{
				m_tmCach = transform;
			}
			return m_tmCach;
		}
	}
	public bool endAnimate
	{
		get
		{
			return ( m_IsAniShow == m_IsShow );
		}
	}

	public float startposx
	{
		get { return m_fStartDstPosX; }
		set { m_fStartDstPosX = value; }
	}
	
	public float endposx
	{
		get { return m_fEndDstPosX; }
		set { m_fEndDstPosX = value; }
	}
	
	public float startposz
	{
		get { return m_fStartDstPosZ; }
		set { m_fStartDstPosZ = value; }
	}
	
	public float endposz
	{
		get { return m_fEndDstPosZ; }
		set { m_fEndDstPosZ = value; }
	}
	public float defaultx
	{
		get { return m_fDefaultX; }
		set { m_fDefaultX = value; }
	}
	public float upScale
	{
		get { return m_fUpScale; }
		set { m_fUpScale = value; }
	}
	public float speed
	{
		get { return m_fSpeed; }
		set { m_fSpeed = value; }
	}

	public E_SHOW_TYPE showType
	{
		get { return m_eShow; }
		set { m_eShow = value; }
	}
			                                   
	/// <summary>
	/// Jumps straight to the final state. Both flags get the value, so LateUpdate has nothing left
	/// to animate. The object is activated or deactivated at once. Only Alpha and Scale have their
	/// visual state reset here; slide positions stay where they are.
	/// </summary>
	public bool showImmediately
	{
		set
		{
			// Unity's overloaded == reports a destroyed object as null, so this returns early on a
			// destroyed component.
			if (null == this || null == gameObject)
			{
				return;
			}
			m_IsShow = value;
			m_IsAniShow = value;

			gameObject.SetActive(value);

			switch (m_eShow)
			{
			case E_SHOW_TYPE.Alpha:
				if (m_IsShow)
				{
					m_fAlphaRate = 1.0f;
				}
				else
				{
					m_fAlphaRate = 0.0f;
				}
				_UpdateAlpha();
				break;
			case E_SHOW_TYPE.Scale:
				if (m_IsShow)
				{
					m_vScale = Vector3.one;
				}
				else
				{
					m_vScale = Vector3.zero;
				}
				Vector3 vScale = m_vScale;
				// z is kept at 1, so only x and y collapse to zero when hidden.
				vScale.z = 1.0f;
				cachedTransform.localScale = vScale;
				break;
			}
		}
	}

	/// <summary>
	/// Starts a transition toward value; assigning the current value again does nothing. None
	/// switches activity at once. Alpha and Scale activate the object only if it was hidden and
	/// leave deactivation to the end of the hide in LateUpdate. The slide types activate only when
	/// showing and place the object at the start of its path.
	/// </summary>
	public bool show
	{
		get { return m_IsShow; }
		set 
		{
			if( null == this || null == gameObject )
			{
				return;
			}
			if( m_IsShow == value )
			{
				return;
			}
			// Previous state, so the object is activated only on a hidden-to-shown change.
			bool IsShow = m_IsShow;
			switch( m_eShow )
			{
			case E_SHOW_TYPE.None:
				{
					m_IsShow = value;
					m_IsAniShow = value;
					
					gameObject.SetActive(value);
				}
				break;
			case E_SHOW_TYPE.Alpha:
				{
					m_IsShow = value;
					m_IsAniShow = !m_IsShow;

					if( false == IsShow )
					{
						gameObject.SetActive(true);
					}
				}
				break;
			case E_SHOW_TYPE.Scale:
				{
					m_IsShow = value;
					m_IsAniShow = !m_IsShow;
					// The overshoot goes onto all three axes, e.g. upScale 0.2 gives (0.2, 0.2,
					// 0.2).
					m_vUpScale.x = m_fUpScale;
					m_vUpScale.y = m_fUpScale;
					m_vUpScale.z = m_fUpScale;
					if ( false == IsShow )
					{
						gameObject.SetActive(true);
					}
				}
				break;
			case E_SHOW_TYPE.SlideH:
				{
					m_IsShow = value;
					m_IsAniShow = true;
					
					if( true == m_IsShow )
					{
						gameObject.SetActive(true);
					}
					// m_tmCach is read directly; it is filled by the first read of
					// cachedTransform, which Awake triggers through UpdateChildPanel.
					Vector3 vPosition = m_tmCach.localPosition;
					// Showing starts from m_fEndDstPosX and hiding from m_fStartDstPosX; y is set
					// from m_fStartDstPosZ in both cases.
					vPosition.x = m_IsShow ?  m_fEndDstPosX : m_fStartDstPosX;
					vPosition.y = m_fStartDstPosZ;
					m_tmCach.localPosition = vPosition;
				}
				break;
			case E_SHOW_TYPE.SlideV:
				{
					m_IsShow = value;
					m_IsAniShow = true;
					
					if( true == m_IsShow )
					{
						gameObject.SetActive(true);
					}
					Vector3 vPosition = m_tmCach.localPosition;
					// x is pinned to m_fStartDstPosX; showing starts y at m_fEndDstPosZ, and
					// hiding starts it at m_fStartDstPosZ.
					vPosition.x = m_fStartDstPosX;
					vPosition.y = m_IsShow ?  m_fEndDstPosZ : m_fStartDstPosZ;
					m_tmCach.localPosition = vPosition;
				}
				break;
				
			case E_SHOW_TYPE.CutInH:
				{
					m_IsShow = value;
					m_IsAniShow = true;
					
					if( true == m_IsShow )
					{
						gameObject.SetActive(true);
					}
					
					Vector3 vPosition = m_tmCach.localPosition;
					// Showing starts from m_fStartDstPosX, and hiding starts from the resting
					// m_fDefaultX; y and z are untouched.
					vPosition.x = ( m_IsShow ) ?  m_fStartDstPosX : m_fDefaultX;
					m_tmCach.localPosition = vPosition;
				}
				break;
			}
		}
		
	}

	void Start()
	{

	}

	void LateUpdate()
	{
		float fTime = Time.deltaTime;
		switch (m_eShow)
		{
		case E_SHOW_TYPE.Alpha:
			// Speed 4 at 60 fps changes the rate by about 0.067 per frame, so a fade takes 15
			// frames. A fade-out deactivates the object when the rate reaches 0.
			if (m_IsAniShow != m_IsShow)
			{
				if (m_IsShow)
				{
					m_fAlphaRate += fTime * m_fSpeed;
					if (1.0f <= m_fAlphaRate)
					{
						m_fAlphaRate = 1.0f;
						m_IsAniShow = m_IsShow;
					}

					_UpdateAlpha();
				}
				else
				{
					m_fAlphaRate -= fTime * m_fSpeed;
					if (0.0f >= m_fAlphaRate)
					{
						m_fAlphaRate = 0.0f;
						m_IsAniShow = m_IsShow;
						
						gameObject.SetActive(false);
					}

					_UpdateAlpha();
				}
			}
			break;
		case E_SHOW_TYPE.Scale:
			if (m_IsAniShow != m_IsShow)
			{
				// Shown: a linear step toward 1+upScale, then an eased settle to 1. Hidden: an
				// eased push toward 1+upScale, then a linear shrink to 0. Without overshoot, a
				// show is purely eased and a hide purely linear.
				Vector3 vHide = m_IsShow ? Vector3.one : Vector3.zero;
				Vector3 vTarget = (false == m_IsShow && (0.0f != m_vUpScale.magnitude)) ? Vector3.one + m_vUpScale - m_vScale : vHide + m_vUpScale - m_vScale;
				// Eased steps move 50 times half the remaining distance per second, with a floor
				// of 0.005. E.g. scale 1.2 settling to 1 has distance 0.2*sqrt(3)≈0.346, giving
				// 8.66*deltaTime, about 0.144 at 60 fps.
				float fMagnitude = vTarget.magnitude / 2.0f;
				float fSpeed = (m_IsShow == (0.0f == m_vUpScale.magnitude)) ?  Mathf.Max(0.005f, fMagnitude) * 50.0f * fTime : fTime * m_fSpeed;
				// Capped at the remaining distance, so a step never passes the target.
				float fMag = Mathf.Min(vTarget.magnitude, fSpeed);
				m_vScale = m_vScale + vTarget.normalized * fMag;
				
				Vector3 vscale = m_vScale;
				vscale.z = 1.0f;
				m_tmCach.localScale = vscale;
				
				// A step of at most 1e-5 ends the current phase. A pending overshoot is cleared,
				// so the next frame heads for the final scale. Otherwise the animation ends and a
				// hide deactivates the object.
				if (0.00001f >= fMag )
				{
					if( 0.00001f >= m_vUpScale.magnitude )
					{
						m_IsAniShow = m_IsShow;
						if ( false == m_IsShow )
						{
							gameObject.SetActive(m_IsShow);
						}
					}
					else
					{
						m_vUpScale = Vector3.zero;
					}
				}
				//모든 child 의 isRebildAll 를 네 페널 순서에 맞게한방에 해줘야한다.
				if( m_IsPanelStatic && null != m_uiPanels )
				{
					// Runs on every animated Scale frame, marking each static child panel for a
					// full rebuild.
					foreach( var p in m_uiPanels  )
					{
						if( p.isStatic )
						{
							p.isRebildAll = true;
						}
					}
				}
			}
			break;
		case E_SHOW_TYPE.SlideH:
			// SlideH moves only in +x, by speed*100*deltaTime, toward m_fStartDstPosX when showing
			// or m_fEndDstPosX when hiding. It stops on the target on the frame it would pass it;
			// e.g. speed 3 at 60 fps moves 5 units per frame.
			if( true == m_IsAniShow )
			{
				Vector3 vPosition = transform.localPosition;
				float fMove = fTime * m_fSpeed * 100.0f;
				
				float fPosx = ( m_IsShow ) ?  m_fStartDstPosX : m_fEndDstPosX;
				
				m_tmCach.transform.localPosition = new Vector3(( vPosition.x + fMove > fPosx ) ? fPosx : vPosition.x + fMove, vPosition.y, vPosition.z);
				if( vPosition.x + fMove > fPosx )
				{
					m_IsAniShow = false;
					if( false == m_IsShow )
					{
						gameObject.SetActive(false);
					}
				}
			}
			break;	
		case E_SHOW_TYPE.SlideV:
			if( true == m_IsAniShow )
			{
				Vector3 vPosition = transform.localPosition;
				float fMove = fTime * m_fSpeed * 100.0f;
				
				// Showing moves y up toward m_fStartDstPosZ; hiding moves it down toward
				// m_fEndDstPosZ and then deactivates.
				if( m_IsShow )
				{
					m_tmCach.transform.localPosition = new Vector3(vPosition.x, ( vPosition.y + fMove > m_fStartDstPosZ ) ? m_fStartDstPosZ : vPosition.y + fMove, vPosition.z);
					
					if( vPosition.y + fMove > m_fStartDstPosZ )
					{
						m_IsAniShow = false;
					}
				}
				else
				{
					m_tmCach.transform.localPosition = new Vector3(vPosition.x, ( vPosition.y - fMove < m_fEndDstPosZ ) ?  m_fEndDstPosZ : vPosition.y - fMove, vPosition.z);
					
					if( vPosition.y - fMove < m_fEndDstPosZ )
					{
						m_IsAniShow = false;
						gameObject.SetActive(false);
					}
				}
			}
			break;
		case E_SHOW_TYPE.CutInH:
			if( true == m_IsAniShow )
			{
				Vector3 vPosition = transform.localPosition;
				float fMove = fTime * m_fSpeed * 100.0f;
				
				// Both directions move in +x: toward m_fDefaultX when showing, toward
				// m_fEndDstPosX when hiding.
				float fPosx = ( m_IsShow ) ?  m_fDefaultX : m_fEndDstPosX;				
				
				m_tmCach.transform.localPosition = new Vector3(( vPosition.x + fMove > fPosx ) ? fPosx : vPosition.x + fMove, vPosition.y, vPosition.z);
				if( vPosition.x + fMove > fPosx )
				{
					m_IsAniShow = false;
					if( false == m_IsShow )
					{
						gameObject.SetActive(false);
					}
				}
			}
			break;
		}
	}
	void Awake()
	{
		// Children are collected first so the forced hide below can push alpha 0 to them. With
		// m_IsShow still false, the object is hidden and deactivated here.
		UpdateChildPanel();
		if( false == m_IsShow  )
		{
			showImmediately = false;
		}
	}

	void OnDisable()
	{
		// Both flags take activeSelf, which ends any transition. After the object's own
		// deactivation both become false. Disabling only the component or a parent leaves
		// activeSelf true, so both become true.
		m_IsShow = gameObject.activeSelf;
		m_IsAniShow = gameObject.activeSelf;
	}

	public void UpdateChildPanel()
	{
		// GetComponentsInChildren without includeInactive finds components on this object and its
		// active descendants. Widgets are collected only when no panel is found.
		m_uiPanels = cachedTransform.GetComponentsInChildren<QUADELORPanel>();
		if (0 == m_uiPanels.Length)
		{
			m_uiWidgets = cachedTransform.GetComponentsInChildren<QUADELORWidget>();
		}
		else
		{
			m_IsPanelStatic = false;
			foreach (var p in m_uiPanels)
			{
				// Every panel is switched into alpha-rate mode, and m_IsPanelStatic records
				// whether any of them is static.
				p.isAlphaRateWidget = true;
				if (p.isStatic)
				{
					m_IsPanelStatic = true;
				}
			}
		}
	}
	private void _UpdateAlpha()
	{
		// Widgets are used when their array is set; panels get the alpha only otherwise.
		if( null != m_uiWidgets )
		{
			foreach ( var w in m_uiWidgets )
			{
				w.alphaRate = m_fAlphaRate;
			}
		}
		else if( null != m_uiPanels )
		{
			foreach (var p in m_uiPanels)
			{
				p.alphaRate = m_fAlphaRate;
			}
		}

	}
		
}
