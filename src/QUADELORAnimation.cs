////////////////////////////////////////////////////////
// widgetとobjectのアニメーションを管理するクラスです。
// Editorモードで使用可能です。
////////////////////////////////////////////////////////

using UnityEngine;

/// <summary>
/// Ping-pongs a GameObject's local position between a source and a destination point, one leg per
/// pass, with separate speeds for the forward and backward legs. Each finished leg counts down the
/// remaining count unless looping, and every moving frame flags either its own widget or a static
/// panel node.
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("QUADELOR/Animation/ObjectMove")]
public class QUADELORAniObjectMove : MonoBehaviour
{
    [SerializeField] private GameObject m_objGO;

    [SerializeField] private Vector3 m_vSrcPos;
    [SerializeField] private Vector3 m_vDstPos;

    private QUADELORPanel m_uiPanel;
    private QUADELORWidget m_uiWidget;

    private float m_fSpeed;
    /// <summary>
    /// m_fSpeedR drives the leg from the destination back to the source; the speed setter makes
    /// both speeds equal, while SetData can load different values.
    /// </summary>
    private float m_fSpeedR;
    private float m_fMove;

    /// <summary>
    /// m_nSrcCount is the configured number of legs and m_nNowCount the legs left in the current
    /// run; reset and the end of a run copy the first into the second.
    /// </summary>
    private int m_nSrcCount;
    private int m_nNowCount;

    private bool m_IsReverse;
    private bool m_IsPlay;
    private bool m_IsLoop;

    public GameObject go
    {
        get
        {
            return m_objGO;
        }

        set
        {
            m_objGO = value;
        }
    }

    public Vector3 srcpos
    {
        get
        {
            return m_vSrcPos;
        }

        set
        {
            m_vSrcPos = value;
        }
    }

    public Vector3 dstpos
    {
        get
        {
            return m_vDstPos;
        }

        set
        {
            m_vDstPos = value;
        }
    }

    public float speed
    {
        get
        {
            return m_fSpeed;
        }

        set
        {
            m_fSpeed = value;
            m_fSpeedR = m_fSpeed;
        }
    }

    public int SrcCount
    {
        get
        {
            return m_nSrcCount;
        }

        set
        {
            m_nSrcCount = value;
            m_nNowCount = m_nSrcCount;
        }
    }

    public bool play
    {
        get
        {
            return m_IsPlay;
        }

        set
        {
            m_IsPlay = value;
        }
    }

    public bool loop
    {
        get
        {
            return m_IsLoop;
        }

        set
        {
            m_IsLoop = value;
        }
    }

    public bool reset
    {
        set
        {
            if (value)
            {
                m_IsPlay = false;
                m_IsReverse = false;
                m_fMove = 0f;
                m_nNowCount = m_nSrcCount;

                if (null != m_objGO)
                {
                    m_objGO.transform.localPosition = m_vSrcPos;
                }
            }
        }
    }

    public QUADELORPanel uiPanel
    {
        get
        {
            if (null == m_uiPanel)
            {
                // The panel lookup repeats on each access until it finds one, and after that the
                // result is cached.
                m_uiPanel = QUADELORPanel.Find(transform, false);
            }
            return m_uiPanel;
        }
    }

    // Use this for initialization
    private void Start()
    {
    }

    private void OnEnable()
    {
    }

    private void Awake()
    {
        // Cached in Awake so Update can choose between flagging this widget and flagging a static
        // panel node.
        m_uiWidget = GetComponent<QUADELORWidget>();
    }

    // Update is called once per frame
    private void Update()
    {
        if (m_IsPlay && null != m_objGO)
        {
            Vector3 srcPos = !m_IsReverse ? m_vSrcPos : m_vDstPos;
            Vector3 dstPos = !m_IsReverse ? m_vDstPos : m_vSrcPos;

            // Example: speed 0.5 at 0.1 s per frame adds 0.05, so t passes 1 on about frame 21;
            // Vector3.Lerp clamps t, so that frame places the object exactly on the end point.
            m_fMove += ((!m_IsReverse ? m_fSpeed : m_fSpeedR) * Time.deltaTime);

            var pos = Vector3.Lerp(srcPos, dstPos, m_fMove);
            m_objGO.transform.localPosition = pos;

            if (1f < m_fMove)
            {
                // Each leg counts as one: a count of 2 goes out and back, and a count of 0 or 1
                // stops after one leg. The direction flag is kept on stop, so after an odd count
                // the next play runs from the destination back to the source.
                m_IsReverse = !m_IsReverse;
                m_fMove = 0f;
                
                if (false == m_IsLoop)
                {
                    m_nNowCount--;
                    if (0 >= m_nNowCount)
                    {
                        m_IsPlay = false;
                        m_nNowCount = m_nSrcCount;
                    }
                }
            }

            // Only one thing is flagged: this object's own widget when it has one, otherwise the
            // static panel's node for this transform, or that node's widget if it has one.
            if (null != m_uiWidget)
            {
                m_uiWidget.changedFlag = true;
            }
            else if (null != uiPanel && uiPanel.isStatic)
            {
                var node = uiPanel.GetNode(transform);
                if(null != node)
                {
                    if (null != node.widget)
                    {
                        node.widget.changedFlag = true;
                    }
                    else
                    {
                        node.changeFlag = 1;
                    }
                }
            }
        }
    }

    public void SetData(int nItemID)
    {
        S_AniMove item;
        if (PFXmlMgr.Inst.m_xmlAniMove.GetData(nItemID, out item))
        {
            m_fSpeed = item.fSpeed;
            m_fSpeedR = item.fSpeedR;

            // Only x and y come from the table; the z of both points keeps its current value.
            m_vSrcPos.x = item.ptSrcPos.x;
            m_vSrcPos.y = item.ptSrcPos.y;

            m_vDstPos.x = item.ptDstPos.x;
            m_vDstPos.y = item.ptDstPos.y;
            m_nSrcCount = item.nCount;
            m_nNowCount = m_nSrcCount;
        }
    }
}


/// <summary>
/// Rotates a GameObject between two Euler angles and, once SetData has captured a nonzero scale,
/// blends its scale as well, ping-ponging one leg per pass with every leg counting down the count.
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("QUADELOR/Animation/ObjectRotation")]
public class QUADELORAniObjectRotation : MonoBehaviour
{
    [SerializeField] private GameObject m_objGO;

    private Vector3 m_vSrcRotation;
    private Vector3 m_vDstRotation;
    private Vector3 m_vSrcScale;
    private Vector3 m_vDstScale;

    private float m_fSpeed;
    private float m_fIng;
    private int m_nSrcCount;
    private int m_nNowCount;

    private bool m_IsReverse;
    private bool m_IsPlay;

    public GameObject go
    {
        get
        {
            return m_objGO;
        }

        set
        {
            m_objGO = value;
        }
    }

    public Vector3 srcRotation
    {
        get
        {
            return m_vSrcRotation;
        }

        set
        {
            m_vSrcRotation = value;
        }
    }

    public Vector3 dstRotation
    {
        get
        {
            return m_vDstRotation;
        }

        set
        {
            m_vDstRotation = value;
        }
    }

    public float speed
    {
        get
        {
            return m_fSpeed;
        }

        set
        {
            m_fSpeed = value;
        }
    }

    public int count
    {
        get
        {
            return m_nSrcCount;
        }

        set
        {
            m_nSrcCount = value;
        }
    }

    public bool play
    {
        get
        {
            return m_IsPlay;
        }

        set
        {
            m_IsPlay = value;
            // Any assignment reloads the leg count, so the count restarts even when play is set to
            // false.
            m_nNowCount = m_nSrcCount;
        }
    }

    public bool reset
    {
        set
        {
            // This runs whatever the value and writes go's transform, so go must be set first.
            m_nNowCount = m_nSrcCount;
            m_IsPlay = false;
            m_IsReverse = false;
            m_fIng = 0f;
            m_objGO.transform.localRotation = Quaternion.Euler(m_vSrcRotation);
            // A source scale of zero, as before SetData runs, leaves the scale untouched.
            if (m_vSrcScale != Vector3.zero)
            {
                m_objGO.transform.localScale = m_vSrcScale;
            }
        }
    }

    // Use this for initialization
    private void Start()
    {
    }

    private void OnEnable()
    {
    }

    // Update is called once per frame
    private void Update()
    {
        if (m_IsPlay)
        {
            Vector3 srcRotation = !m_IsReverse ? m_vSrcRotation : m_vDstRotation;
            Vector3 dstRotation = !m_IsReverse ? m_vDstRotation : m_vSrcRotation;

            Vector3 srcScale = !m_IsReverse ? m_vSrcScale : m_vDstScale;
            Vector3 dstScale = !m_IsReverse ? m_vDstScale : m_vSrcScale;

            m_fIng += m_fSpeed * Time.deltaTime; ;

            // Angles are blended per component and then converted, so a leg from 0 to 270 degrees
            // passes through 135 rather than turning the short way.
            var vRotation = Vector3.Lerp(srcRotation, dstRotation, m_fIng);
            m_objGO.transform.localRotation = Quaternion.Euler(vRotation);

            // When a scale axis flips sign, the blend passes through zero halfway, so the object
            // flattens and comes back mirrored; from 1 to -1 the value at t 0.5 is 0.
            var vScale = Vector3.Lerp(srcScale, dstScale, m_fIng);
            if (m_vSrcScale != Vector3.zero)
            {
                m_objGO.transform.localScale = vScale;
            }

            if (1f < m_fIng)
            {
                m_fIng = 0f;
                m_IsReverse = !m_IsReverse;

                m_nNowCount--;
                if (0 >= m_nNowCount)
                {
                    m_IsPlay = false;
                    // Clearing the direction on stop makes the next play run from the source
                    // again, though the object stays at the pose where the run ended.
                    m_IsReverse = false;
                }
            }
        }
    }

    public void SetData(int nItemID)
    {
        S_AniRotation item;
        if (PFXmlMgr.Inst.m_xmlAniRotation.GetData(nItemID, out item))
        {
            m_fSpeed = item.fSpeed;
            m_nSrcCount = item.nCount;

            m_vSrcRotation = item.vSrcRotation;
            m_vDstRotation = item.vDstRotation;

            // SetData reads go's current scale, so go must be assigned before it; that scale
            // becomes the source for every later run.
            m_vSrcScale = m_objGO.transform.localScale;
            m_vDstScale = m_vSrcScale;

            // A nonzero x or y in the destination rotation becomes a sign flip of that scale axis
            // and is removed from the rotation. Example: destination (180, 0, 30) with scale (1,
            // 1, 1) becomes rotation (0, 0, 30) and scale (-1, 1, 1).
            if (0f != m_vDstRotation.x)
            {
                m_vDstScale.x *= -1f;
                m_vDstRotation.x = 0f;
            }

            if (0f != m_vDstRotation.y)
            {
                m_vDstScale.y *= -1f;
                m_vDstRotation.y = 0f;
            }
        }
    }
}


/// <summary>
/// Ping-pongs a GameObject's local scale between the scale it had at SetData and a destination
/// scale. With roof off, each leg counts down the count and a delay separates the legs; with roof
/// on, it repeats without delays or counting.
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("QUADELOR/Animation/ObjectScale")]
public class QUADELORAniObjectScale : MonoBehaviour
{
    /// <summary>
    /// go is not serialized, so it has to be assigned in code before SetData or play.
    /// </summary>
    private GameObject m_objGO;

    private Vector3 m_vSrcScale;
    private Vector3 m_vDstScale;

    private float m_fSpeed;
    private float m_fIng;
    private float m_fTime;
    private float m_fDelay;

    private int m_nSrcCount;
    private int m_nNowCount;

    private bool m_IsReverse;
    private bool m_IsPlay;
    private bool m_IsRoof;
    private bool m_IsCheckDelay;

    public GameObject go
    {
        get
        {
            return m_objGO;
        }

        set
        {
            m_objGO = value;
        }
    }

    public Vector3 srcScale
    {
        get
        {
            return m_vSrcScale;
        }

        set
        {
            m_vSrcScale = value;
        }
    }

    public Vector3 dstScale
    {
        get
        {
            return m_vDstScale;
        }

        set
        {
            m_vDstScale = value;
        }
    }

    public float speed
    {
        get
        {
            return m_fSpeed;
        }

        set
        {
            m_fSpeed = value;
        }
    }

    public int count
    {
        get
        {
            return m_nSrcCount;
        }

        set
        {
            m_nSrcCount = value;
            m_nNowCount = m_nSrcCount;
        }
    }

    public bool play
    {
        get
        {
            return m_IsPlay;
        }

        set
        {
            m_IsPlay = value;
        }
    }

    public bool roof
    {
        get
        {
            return m_IsRoof;
        }

        set
        {
            m_IsRoof = value;
        }
    }

    public bool reset
    {
        set
        {
            if (value)
            {
                m_IsPlay = false;
                m_nNowCount = m_nSrcCount;
                m_IsReverse = false;
                m_fIng = 0f;

                if (null != m_objGO)
                {
                    m_objGO.transform.localScale = m_vSrcScale;
                }
            }
        }
    }

    // Use this for initialization
    private void Start()
    {
    }

    private void OnEnable()
    {
        m_fTime = 0f;
        m_IsCheckDelay = false;
    }

    // Update is called once per frame
    private void Update()
    {
        if (m_IsPlay)
        {
            // The delay is entered only between legs of a counted run, never before the first leg.
            if (m_IsCheckDelay)
            {
                m_fTime += Time.deltaTime;
                if (m_fDelay < m_fTime)
                {
                    m_fTime = 0f;
                    m_IsCheckDelay = false;
                }
            }
            else
            {
                var srcScale = m_IsReverse ? m_vDstScale : m_vSrcScale;
                var dstScale = m_IsReverse ? m_vSrcScale : m_vDstScale;

                // Example: speed 4 makes each leg take about a quarter second, so a count of 2
                // grows, waits the delay, shrinks back and stops.
                m_fIng += m_fSpeed * Time.deltaTime;

                var vec = Vector3.Lerp(srcScale, dstScale, m_fIng);

                m_objGO.transform.localScale = vec;

                if (1f < m_fIng)
                {
                    m_IsReverse = !m_IsReverse;
                    m_fIng = 0f;

                    if (false == m_IsRoof)
                    {
                        m_nNowCount--;
                        if (0 >= m_nNowCount)
                        {
                            m_IsPlay = false;
                            m_IsReverse = false;
                            m_IsCheckDelay = false;
                            // Ending a run clears the pending delay and reloads the count, so the
                            // next play starts a fresh run from the source scale.
                            m_nNowCount = m_nSrcCount;
                        }
                        else
                        {
                            m_IsCheckDelay = true;
                        }
                    }
                }
            }
        }
    }

    public void SetData(int nItemID)
    {
        S_AniScale item;
        if (PFXmlMgr.Inst.m_xmlAniScale.GetData(nItemID, out item))
        {
            m_fSpeed = item.fSpeed;
            m_nSrcCount = item.nCount;
            m_nNowCount = m_nSrcCount;
            m_fDelay = item.fDelay;
            m_vDstScale.x = item.ptDstScale.x;
            m_vDstScale.y = item.ptDstScale.y;
            // The table gives only x and y; z is fixed at 1, while the source keeps the object's
            // own z.
            m_vDstScale.z = 1f;     //default…
            // The current scale becomes the source, so SetData must come after go is assigned.
            m_vSrcScale = m_objGO.transform.localScale;
        }
    }
}


/// <summary>
/// Runs a move, then a rotation, then the move again, using a QUADELORAniObjectMove and a
/// QUADELORAniObjectRotation that must both be assigned. Update advances a small state machine that
/// waits for each child to go idle before starting the next.
/// </summary>
[AddComponentMenu("QUADELOR/Animation/MoveRotation")]
public class QUADELORAniMoveRotation : MonoBehaviour
{
    public enum E_State
    {
        None,
        Move,
        Roation,
        ReverseMove,
        Total,
    }

    [SerializeField] private GameObject objTarget;

    [SerializeField] private QUADELORAniObjectMove m_aniMove;
    [SerializeField] private QUADELORAniObjectRotation m_aniRotation;

    /// <summary>
    /// Each state names the step due next: Move starts the move, Roation waits for it and starts
    /// the rotation, and ReverseMove waits for the rotation and starts the final move.
    /// </summary>
    private E_State m_eState;
    private bool m_IsPlay;

    public GameObject go
    {
        get
        {
            return objTarget;
        }

        set
        {
            objTarget = value;
        }
    }

    public QUADELORAniObjectMove animove
    {
        get
        {
            return m_aniMove;
        }

        set
        {
            m_aniMove = value;
        }
    }

    public QUADELORAniObjectRotation anirot
    {
        get
        {
            return m_aniRotation;
        }

        set
        {
            m_aniRotation = value;
        }
    }

    public bool play
    {
        get
        {
            return m_IsPlay;
        }

        set
        {
            m_IsPlay = value;
            if (m_IsPlay)
            {
                m_eState = E_State.Move;
            }
        }
    }

    public bool reset
    {
        set
        {
            // Reset leaves the play flag as it is; state None matches no case, so Update idles
            // until play is set again.
            if(value)
            {
                m_eState = E_State.None;
                m_aniMove.reset = true;
                m_aniRotation.reset = true;
            }
        }
    }

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
        if (m_IsPlay)
        {
            switch (m_eState)
            {
                case E_State.Move:
                    {
                        // If the move is already running when play is set, this waits for it to
                        // finish before starting it again.
                        if(false == m_aniMove.play)
                        {
                            m_eState = E_State.Roation;
                            m_aniMove.play = true;
                        }
                    }
                    break;

                case E_State.Roation:
                    {
                        if(false == m_aniMove.play)
                        {
                            m_eState = E_State.ReverseMove;
                            m_aniRotation.play = true;
                        }
                    }
                    break;

                case E_State.ReverseMove:
                    {
                        if(false == m_aniRotation.play)
                        {
                            m_eState = E_State.None;
                            // The final move is started but not awaited, so play reads false while
                            // it still runs. Because a move keeps its direction after an odd
                            // count, a count of 1 makes the object go out, rotate and then come
                            // back.
                            m_aniMove.play = true;
                            m_IsPlay = false;
                        }
                    }
                    break;
            }
        }
    }

    public void SetData(int nItemID)
    {
        S_AniMoveRotation item;
        if (PFXmlMgr.Inst.m_xmlAniMoveRotation.GetData(nItemID, out item))
        {
            // The rotation's SetData reads its own target's scale, so that child's go must be set
            // first.
            m_aniMove.SetData(item.nMoveID);
            m_aniRotation.SetData(item.nRotationID);
        }
    }
}
