/*
 * Bounces an object's uniform x/y scale like a spring. Starting from init, it moves toward target
 * plus power, then back to target, and each return to target halves the wave and uses it as the
 * next overshoot. Motion happens in FixedUpdate only while play is true, and setting play to false
 * also disables the component.
 */
using UnityEngine;

[AddComponentMenu("QUADELOR/SquirmScale")]
public class QUADELORSquirmScale : MonoBehaviour
{
    private Transform m_tmCach = null;
    private float m_fPower = 0f;
    private float m_fWave = 0f;
    private float m_fDecSpeed = 1f;

    private bool m_IsPlay = false;
    private float m_fPos = 1f;
    private Vector3 m_vScale = Vector3.one;

    public float target = 1f;
    public float power = 1f;
    public float speed = 0.8f;
    public float wave = 0.4f;
    public float init = 1f;
    public float reduceSpeed = 0.16f;
    public float reduceSpeedMin = 0.05f;

    public bool play 
    {
        get
        {
            return m_IsPlay;
        }
        set
        {
            if(m_IsPlay != value)
            {
                if (true == value)
                {
                    // Starting values are copied so the public fields stay as configured for the
                    // next play.
                    m_fPos = this.init;
                    m_fPower = this.power;
                    m_fWave = this.wave;
                    m_fDecSpeed = this.speed;

                    m_vScale.x = m_fPos;
                    m_vScale.y = m_fPos;
                    this.cachedTransform.localScale = m_vScale;

                    if (false == this.gameObject.activeSelf)
                        this.gameObject.SetActive(true);
                }

                m_IsPlay = value;
            }

            this.enabled = value;
        }
    }

    public Transform cachedTransform
    {
        get
        {
            if (null == m_tmCach) m_tmCach = transform;
            return m_tmCach;
        }
    }

    void Start()
    {

    }

    void OnDisable()
    {
        this.play = false;
    }

	void FixedUpdate ()
	{
        if (false == m_IsPlay)
            return;

        float deltaDist = (target + m_fPower) - m_fPos;
        float deltaSpeed = (0f < deltaDist) ? m_fDecSpeed : -m_fDecSpeed;
        // Each step moves at most m_fDecSpeed without passing the goal: from 1 toward 2 at speed
        // 0.8 gives 1.8, then min(0.2, 0.64) lands exactly on 2.
        deltaSpeed = (0f < deltaSpeed) ? Mathf.Min(deltaDist, deltaSpeed) : Mathf.Max(deltaDist, deltaSpeed);
        m_fPos += deltaSpeed;

        if (0f < m_fPower)
        {
            if (0.000001f > Mathf.Abs(m_fPos - (target + m_fPower)))
                m_fPower = 0;
        }
        else
        {
            if (0.000001f > Mathf.Abs(m_fPos - target))
            {
                // With wave 0.4 the overshoots are 1 (power), then 0.2, then 0.1; halving to 0.05
                // ends play.
                m_fWave *= 0.5f;

                if (0.1f > m_fWave)
                    this.play = false;

                m_fPower = m_fWave;
            }
        }

        m_fDecSpeed -= this.reduceSpeed;
        // Speed shrinks by reduceSpeed on each fixed step but never drops below reduceSpeedMin.
        m_fDecSpeed = Mathf.Max(this.reduceSpeedMin, m_fDecSpeed);

        m_vScale.x = m_fPos;
        m_vScale.y = m_fPos;
        m_tmCach.localScale = m_vScale;
    }
}
