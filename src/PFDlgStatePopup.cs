/*
 * Slides a row of child images out from a parent one at a time and back again. Awake records each
 * child's laid-out coordinate on the chosen axis (x for Dir_X, y for Dir_Z), moves the child to
 * the parent's parent coordinate and hides it. OnSpread flips the direction and starts the motion;
 * Update then calls _OpenPop or _ClosePop each frame to move the current child. When a child
 * arrives, _SetNextOpen or _SetNextClose snaps the later children onto it and steps m_nOrder until
 * the end of the row, which stops the motion. Since m_IsReverse starts true, the first OnSpread
 * opens the row.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/UI/DlgStatePopup")]
public class PFDlgStatePopup : MonoBehaviour 
{
    public QUADELORImage m_parent;
    public QUADELORImage[] m_child;
    public E_MOVE_STATE m_eType = new E_MOVE_STATE();

    /// <summary>
    /// Units moved per Update call, not scaled by frame time.
    /// </summary>
    public float m_fSpeed = 1.0f;

    /// <summary>
    /// Open-state target coordinate of each child, recorded in Awake.
    /// </summary>
    private float[] m_fPos;
    /// <summary>
    /// Index of the child in motion. It stays at the last child after opening, so closing starts
    /// there, and it ends at 0 after closing.
    /// </summary>
    private int m_nOrder = 0;
    private bool m_IsSpread = false;
    /// <summary>
    /// True means the row is closed or closing; the reverse property lets other code set the
    /// direction directly.
    /// </summary>
    private bool m_IsReverse = true;

    public bool reverse
    {
        get
        {
            return m_IsReverse;
        }
        set
        {
            m_IsReverse = value;
        }
    }

    public enum E_MOVE_STATE
    {
        Dir_X,
        Dir_Z
    }

    void Awake()
    {
        int nNum = m_child.Length;
        m_fPos = new float[ nNum ];

        for (int i = 0; i < nNum; ++i)
        {
            Vector3 vecLocalPos = m_child[i].cachedTransform.localPosition;

            switch (m_eType)
            {
                case E_MOVE_STATE.Dir_X:
                    m_fPos[i] = m_child[i].transform.localPosition.x;
                    // Each child starts on the parent's parent coordinate and is hidden until its
                    // turn.
                    m_child[i].cachedTransform.localPosition = new Vector3( m_parent.transform.parent.localPosition.x, vecLocalPos.y, vecLocalPos.z );
                    break;
                case E_MOVE_STATE.Dir_Z:
                    m_fPos[i] = m_child[i].transform.localPosition.y;
                    m_child[i].cachedTransform.localPosition = new Vector3(vecLocalPos.x, m_parent.transform.parent.localPosition.y, vecLocalPos.z );
                    break;
            }
            
            m_child[i].gameObject.SetActive(false); //초기화 하는 시점에 한번 꺼준다.
        }
    }
    void Update()
    {
        if (m_IsSpread)
        {
            if( false == m_IsReverse )
            {
                _OpenPop();
            }
            else
            {
                _ClosePop();
            }
        }
    }

    public void OnSpread(GameObject go)
    {
        // Clicks are ignored while an animation is running.
        if (false == m_IsSpread)
        {
            m_IsSpread = true;
            m_IsReverse = !m_IsReverse;
        }
    }

    void _OpenPop()
    {
        Vector3 vecLocalPos = m_child[m_nOrder].cachedTransform.localPosition;
        m_child[m_nOrder].gameObject.SetActive(true);
        Vector3 vecResultLocalPos = vecLocalPos;
        switch (m_eType)
        {
            case E_MOVE_STATE.Dir_X:
                // Opening moves toward smaller coordinates and snaps once it would pass the
                // target. For example, from x 3 toward 0 at speed 2, the child steps to 1, then -1
                // would overshoot, so it snaps to 0 and moves on.
                vecResultLocalPos.x = vecLocalPos.x - m_fSpeed;
                m_child[m_nOrder].cachedTransform.localPosition = vecResultLocalPos;

                if (vecLocalPos.x - m_fSpeed < m_fPos[m_nOrder])
                {
                    vecResultLocalPos.x = m_fPos[m_nOrder];
                    m_child[m_nOrder].cachedTransform.localPosition = vecResultLocalPos;
                    _SetNextOpen();
                }
                break;
            case E_MOVE_STATE.Dir_Z:
                vecResultLocalPos.y = vecLocalPos.y - m_fSpeed;
                m_child[m_nOrder].cachedTransform.localPosition = vecResultLocalPos;

                if (vecLocalPos.y - m_fSpeed < m_fPos[m_nOrder])
                {
                    vecResultLocalPos.y = m_fPos[m_nOrder];
                    m_child[m_nOrder].cachedTransform.localPosition = vecResultLocalPos;
                    _SetNextOpen();
                }
                break;
        }
    }

    void _ClosePop()
    {
        Vector3 vecLocalPos = m_child[m_nOrder].cachedTransform.localPosition;
        m_child[m_nOrder].gameObject.SetActive(true);

        float fPos;
        if( m_nOrder > 0 )
        { 
            // A closing child returns to the open spot of the child before it, and the first child
            // returns to the parent coordinate; closing moves toward larger coordinates.
            fPos = m_fPos[ m_nOrder - 1 ];   //리스트의 앞의 자식의 위치에다 이동 시킨다
        }
        else
        {
            // The first child closes onto the parent's local position on the axis it moves along.
            fPos = (E_MOVE_STATE.Dir_X == m_eType) ? m_parent.cachedTransform.localPosition.x : m_parent.cachedTransform.localPosition.y;   //부모 위치에 다가 있어야 한다.
        }

        Vector3 vecResultLocalPos = vecLocalPos;
        switch (m_eType)
        {
            case E_MOVE_STATE.Dir_X:
                vecResultLocalPos.x = vecLocalPos.x + m_fSpeed;
                m_child[m_nOrder].cachedTransform.localPosition = vecResultLocalPos;

                if (vecResultLocalPos.x > fPos)
                {
                    vecResultLocalPos.x = fPos;
                    m_child[m_nOrder].cachedTransform.localPosition = vecResultLocalPos;
                    _SetNextClose();
                }
                break;
            case E_MOVE_STATE.Dir_Z:
                vecResultLocalPos.y = vecLocalPos.y + m_fSpeed;
                m_child[m_nOrder].cachedTransform.localPosition = vecResultLocalPos;

                if (vecResultLocalPos.y > fPos)
                {
                    vecResultLocalPos.y = fPos;
                    m_child[m_nOrder].cachedTransform.localPosition = vecResultLocalPos;
                    _SetNextClose();
                }
                break;
        }
    }

    void _SetNextOpen()
    {
        // Later children are moved onto the child that just arrived, so each one sets out from
        // there.
        for (int i = m_nOrder + 1; i < m_child.Length; ++i )
        {
            m_child[i].cachedTransform.localPosition = m_child[m_nOrder].cachedTransform.localPosition;
        }

        m_nOrder++;

        // 오픈되는 맨마지막 정보
        if (m_fPos.Length <= m_nOrder)
        {
            m_nOrder = m_fPos.Length - 1;
            m_IsSpread = false;
        }

    }

    void _SetNextClose()
    {
        // The arrived child is hidden, and the ones after it are moved onto its spot before the
        // index steps back.
        m_child[m_nOrder].gameObject.SetActive( false );

        for (int i = m_nOrder + 1; i < m_child.Length; ++i)
        {
            m_child[i].cachedTransform.localPosition = m_child[m_nOrder].cachedTransform.localPosition;
        }

        m_nOrder--;

        // 리스트의 맨앞
        if (0 > m_nOrder)
        {
            m_nOrder = 0;
            m_IsSpread = false;

        }
    }

}
