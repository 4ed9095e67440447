/*
 * Slides a popup menu into its resting local position whenever it is shown. The first read of
 * cachedTransform records the current local position as the rest position and the size of
 * objTarget's widget bounds, so objTarget must be set by then. Showing the menu jumps it one
 * bounds size away in the chosen direction, and Update then eases it back each frame and informs a
 * static panel of the move.
 */
using UnityEngine;

[AddComponentMenu("SIX/UI/PopupMenu")]
public class QUADELORPopupMenu : MonoBehaviour
{
  public enum E_DIR 
    {
       Left,
       Right,
       Top,
       Bottom
    };
    
    public GameObject objTarget;
    public QUADELORPopupMenu.E_DIR dir; 
    
    QUADELORPanel m_uiPanel;
    Transform m_tmCach;
    bool m_IsShow;
    Vector3 m_vInitPos = Vector3.zero;
    Vector3 m_vSize = Vector3.zero;

    public Transform cachedTransform
    {
        get 
        {
            // Runs once, so the rest position and size are whatever they were on first access;
            // moving the menu later does not update them.
            if(null == m_tmCach)
            {
                Bounds bBounds = EVDAZOMath.CalculateRelativeWidgetBounds(objTarget.transform);
                m_tmCach = transform;
                m_vInitPos = m_tmCach.localPosition;
                m_vSize = bBounds.size;
            }
            return m_tmCach;
        }
    }

    public bool show
    {
        get { return m_IsShow; }
        set
        {
            m_IsShow = value;
            // Enabling the component is what restarts the easing in Update; Update disables it
            // again on arrival.
            enabled = value;
            gameObject.SetActive(value);

            if (m_IsShow)
            {
                if (null == cachedTransform)
                    return;

                _ResetPosition();
            }
        }
    }

    void Start() 
    {
        m_uiPanel = QUADELORPanel.Find(cachedTransform, false);
         
        // Hides a menu left active in the scene unless show was already set to true before Start.
        if (false == m_IsShow)
            show = false;
    }

    void Update()
    {
        if (m_IsShow)
        {
            Vector3 span = m_vInitPos - m_tmCach.localPosition;

            // The step is ten times the remaining distance per second, capped at that distance;
            // 200 units left at a deltaTime of 0.02 gives a 40-unit step.
            float fDis = Mathf.Min(span.magnitude, (span.magnitude / 10.0f) * 100.0f * Time.deltaTime);

            Vector3 pos = m_tmCach.localPosition + span.normalized * fDis;

            m_tmCach.localPosition = pos;
              
            // Once a step is 0.001 or less the easing stops, but the panel below is still told
            // about this frame's move.
            if (0.001f >= fDis)
            {  
                enabled = false;
            }

            if (null != m_uiPanel && m_uiPanel.isStatic)
            {
                m_uiPanel.GetNode(m_tmCach);
                m_uiPanel.isRebildAll = true;
            }
        }
    }

    /// 포지션을 재 설정 한다
    void _ResetPosition()
    { 
        Vector3 pos = m_vInitPos;
        // The offset is opposite to the direction name, so the menu travels that way into place:
        // rest x 0 with width 300 and Left starts at x 300 and slides left to 0.
        switch (dir)
        {
            case E_DIR.Left:
                pos.x = m_vInitPos.x + m_vSize.x;
                break;

            case E_DIR.Right:
                pos.x = m_vInitPos.x - m_vSize.x;
                break;

            case E_DIR.Top:
                pos.y = m_vInitPos.y - m_vSize.y;
                break;

            case E_DIR.Bottom:
                pos.y = m_vInitPos.y + m_vSize.y;
                break;
        }
        m_tmCach.localPosition = pos;
    }
}
