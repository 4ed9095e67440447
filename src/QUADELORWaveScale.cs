/*
 * Plays a shrinking bounce on this object's x and y scale in FixedUpdate, starting from init and
 * swinging around target. Setting play true copies the public settings into working fields,
 * applies the starting scale and activates the object; play ends by setting it false, on disable,
 * or once the swing falls below 0.1, and each of these disables the component.
 */
using UnityEngine;

/// <summary>
/// 振动缩放
/// </summary>
[AddComponentMenu("SIX/UI/WaveScale")]
public class QUADELORWaveScale : MonoBehaviour
{
	public float target = 1.0f;
	public float power = 1.0f;
	public float speed = 0.8f;
	public float wave = 0.4f;
	public float init = 1.0f;
    public float reduceSpeed = 0.16f;
    public float reduceSpeedMin = 0.05f;

	private Transform m_tmCach = null;
    private QUADELORWidget m_widget = null;
	private float m_fPos = 1.0f;
	float m_fPower;
	float m_fWave;
	float m_fDecSpeed;
    bool m_IsPlay = false;
	private Vector3 m_vScale = Vector3.one;

	/// <summary>Play的换算</summary>
	public bool play
	{
		get { return m_IsPlay; }

		set
		{
			if (m_IsPlay != value)
			{
				if(value)
				{
					m_fPos = init;
					m_fPower = power;
					m_fWave = wave;
					m_fDecSpeed = speed;

					m_vScale.x = m_fPos;
					m_vScale.y = m_fPos;
					cachedTransform.localScale = m_vScale;

                    if (!gameObject.activeSelf)
                    {
                        gameObject.SetActive(true);
                    }
				}

				m_IsPlay = value;
			}

			enabled = value;
		}
	}

	/// <summary>Transform缓存</summary>
	public Transform cachedTransform
	{
		get
		{
			if (null == m_tmCach)
			{
				m_tmCach = transform;
			}

			return m_tmCach;
		}
	}

    void Start()
    {
    }

    void Awake()
    {
		m_widget = GetComponentInChildren<QUADELORWidget>();
    }

    void OnDisable()
    {
        play = false;
    }

	void FixedUpdate()
	{
		if (!m_IsPlay)
		{
			return;
		}

		// Each fixed step moves m_fPos toward target plus the current peak by m_fDecSpeed without
		// overshooting; e.g. pos 1.0, target 1.0, power 1.0, step 0.8 gives 1.8.
		float fPost = target + m_fPower - m_fPos;
		float fValue = (0.0f < fPost) ? m_fDecSpeed : -m_fDecSpeed;
        fValue = (0.0f < fValue) ? Mathf.Min(fPost, fValue) : Mathf.Max(fPost, fValue);
		m_fPos += fValue;

		if (0.0f < m_fPower)
		{
			if (0.00001f > Mathf.Abs(m_fPos - (target + m_fPower)))
			{
				m_fPower = 0.0f;
			}
		}
		else
		{
			if (0.00001f > Mathf.Abs(m_fPos - target))
			{
				// On reaching target the swing halves, e.g. 0.4 to 0.2, 0.1 then 0.05, which ends
				// play; the halved value is the next peak.
				m_fWave *= 0.5f;

				if (0.1f > m_fWave)
				{
					play = false;
				}
				
				m_fPower = m_fWave;
			}
		}

        // The step shrinks by reduceSpeed each fixed step, but never below reduceSpeedMin.
        m_fDecSpeed -= reduceSpeed;
        m_fDecSpeed = Mathf.Max(reduceSpeedMin, m_fDecSpeed);

		m_vScale.x = m_fPos;
		m_vScale.y = m_fPos;
		// m_tmCach is filled when play is set true, which happens before this line can run.
		m_tmCach.localScale = m_vScale;

        if (null != m_widget && null != m_widget.panel && m_widget.panel.isStatic)
        {
            m_widget.changed = true;
        }
	}
}
