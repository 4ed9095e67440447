/*
 * Moves a transform between a hidden and a shown local position at constant speed, ending with a
 * few shrinking rebounds. Reposition takes the current local position as the shown position and
 * puts the hidden one size units away along dir. Setting show picks the target, stores the
 * direction back toward where the move starts, and restores full speed. Update then moves toward
 * the target plus a rebound offset. Each arrival either adds a smaller rebound at reduced speed or
 * clears the current one.
 */
using UnityEngine;

[AddComponentMenu("SIX/UI/PopupMenuEx")]
public class QUADELORPopupMenuEx : MonoBehaviour
{
    public enum E_DIR
    {
        Left,
        Right,
        Top,
        Bottom
    };

    public E_DIR dir;
    public float speed = 1000.0f;
    public float decSpeed = 0.2f;
    public float decDistance = 0.06f;
    public float size;

    QUADELORPanel m_uiPanel;
    Transform m_tmCach;
    Vector3 m_vBeginPos = Vector3.zero;
    Vector3 m_vEndPos = Vector3.zero;
    Vector3 m_vTargetPos = Vector3.zero;
    Vector3 m_vInverseDir;
    Vector3 m_vInverse = Vector3.zero;
    float m_fSpeed;
    
    bool m_IsShow;
    
    public Transform cachedTransform
    {
        get
        {
            if (null == m_tmCach)
            {
                m_tmCach = transform; 
                Reposition();
            }
            return m_tmCach;
        }
    }

    public bool show
    {
        get { return m_IsShow; }
        set
        {
            if (null == cachedTransform)
                return;

            if (value)
            {
                m_vTargetPos = m_vEndPos;                
            }
            else
            {
                m_vTargetPos = m_vBeginPos;                
            }

            // Measured from the current position, so reversing show mid-move rebounds back toward
            // where this move began.
            m_vInverseDir = m_tmCach.localPosition - m_vTargetPos;
            m_vInverse = Vector3.zero;
            m_fSpeed = speed;
            m_IsShow = value; 
            enabled = true;
        }
    }
    
    public bool showImmediately
    {
        set
        {
            if (value)
            {
                cachedTransform.localPosition = m_vEndPos;
            }
            else
            {
                cachedTransform.localPosition = m_vBeginPos;
            }

            m_IsShow = value;
            // Disabling stops Update, so no slide or rebound runs after an immediate jump.
            enabled = false;
        }
    }

    void Start()
    {
        m_uiPanel = QUADELORPanel.Find(cachedTransform, false);
    }
    
    void Update()
    {
		// With no rebound pending, the aim is the target itself; with one pending, it is a point
		// short of the target on the side it came from.
		Vector3 span = m_vTargetPos + m_vInverse - m_tmCach.localPosition;

        // A constant speed in local units per second, capped so the move never passes the aim
        // point.
        float fDis = Mathf.Min(span.magnitude, m_fSpeed * Time.deltaTime);

        Vector3 pos = m_tmCach.localPosition + span.normalized * fDis;

        m_tmCach.localPosition = pos;

        // An arrival is seen on the frame after the aim is reached, when the remaining step is
        // near zero.
        if (0.001f >= fDis)
        {
			// At the target itself, speed drops and a rebound of decDistance times the new speed
			// is set. With the defaults, 1000 becomes 200 with a 12-unit rebound, then 40 with
			// 2.4, then 8 with 0.48.
			if (0 == m_vInverse.magnitude) {
				m_fSpeed *= decSpeed;
                m_vInverse = m_vInverseDir.normalized * (decDistance * m_fSpeed);

				// The 0.48 rebound is under 1, so movement stops there with the transform resting
				// on the target.
				if(1.0f > m_vInverse.magnitude) // 역행한 Mag가 1 이하가 되면 중지 
                {
					enabled = false;
				}
				
            }
			else{ 
				// Reaching the rebound point clears it, so the next frames head back to the
				// target.
				m_vInverse = Vector3.zero;
			}
        }

        if (null != m_uiPanel && m_uiPanel.isStatic)
        {
            m_uiPanel.GetNode(m_tmCach);
            m_uiPanel.isRebildAll = true;
        }
    }
    
    void Awake()
    {
        // Awake reads cachedTransform first, which calls Reposition, so the position placed in the
        // editor becomes the shown position before the menu jumps to hidden.
        if (false == m_IsShow)
            showImmediately = false;
    }

    public void Reposition()
    {
        // Must be called while the menu sits at its shown position; calling it while hidden would
        // make the hidden spot the shown one.
        m_vEndPos = cachedTransform.localPosition;
        m_vBeginPos = _GetTargetPos();
    }

    Vector3 _GetTargetPos()
    {
        Vector3 pos = m_vEndPos;
        // The hidden spot lies opposite the named direction: Left adds size to x, so showing
        // slides the menu left.
        switch (dir)
        {
            case E_DIR.Left:
                pos.x = m_vEndPos.x + size;
                break;

            case E_DIR.Right:
                pos.x = m_vEndPos.x - size;
                break;

            case E_DIR.Top:
                pos.y = m_vEndPos.y - size;
                break;

            case E_DIR.Bottom:
                pos.y = m_vEndPos.y + size;
                break;
        }

        return pos;
    }
}
