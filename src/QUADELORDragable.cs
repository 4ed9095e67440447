/*
 * Turns a clipped panel into a list scrolled by dragging along one axis. The first Update after
 * Awake, or after updateBound is set, measures the content, fits the BoxCollider and derives the
 * scroll range m_vSize; later Updates clamp and apply the pending offset m_ptMove. OnDrag adds
 * drag deltas to m_ptMove, with resistance past either edge, and OnPress turns the last drag into
 * a fling on release. Update pairs each move of the transform with the opposite shift of the
 * panel's clipRange, so the visible window stays put while content slides beneath it.
 */
using UnityEngine;
//线性拖攥脚本
//步骤:
//1. 在场景上挂一个已用于做遮罩的空节点
//2. 添加一个BoxCollider在这个空节点上，并大小调整为与遮罩一样大或稍大一些
//3. 创建Item节点添加到空节点下，并添加上Item脚本
[AddComponentMenu("SIX/UI/Dragable")]
[RequireComponent(typeof(BoxCollider))]
public class QUADELORDragable : MonoBehaviour
{
    [SerializeField]
    QUADELORScrollBar  m_ScrollBar = null;                     // 拨动条
    [SerializeField]
    GameObject      m_goTarget = null;                      // 滚屏视图，记录这个值，在这个值上进行发送滚动的消息
    [SerializeField]
    string          m_strFunction;                          // 发送滚动的消息
    [SerializeField]
    QUADELORGrid.E_ARRANGEMENT m_eArrange;                     // 列表方向
    [SerializeField]
    bool            m_IsLimit = false;                      // 是否是限位触发，触发时有回弹效果
    [SerializeField]
    bool            m_IsBoundView = false;                  // true:会将范围框限在数值内, false会将clip范围扩大至限位内
    [SerializeField]
    bool            m_IsChildPanel = false;                 // 是否是子面板
    [SerializeField]
    float           m_fScrollPosRate = 1f;                  // 滚动条的位置换算

    private QUADELORGrid[]     m_uiGrid;
    private Transform       m_tmCach;
    private QUADELORPanel      m_panel;
    private BoxCollider     m_box;                      // 包围盒
    /// <summary>
    /// Time of the latest OnDrag; zero means no drag since the last press or fling, which disables
    /// the fling in OnPress.
    /// </summary>
    private float           m_fPressedTime = 0f;
    private Vector3         m_vInitPos = Vector3.zero;  // 初始位置
    private Vector4         m_vInitClip = Vector3.zero; // 初始截切值
    /// <summary>
    /// Scroll range left after subtracting the visible clip; the transform may travel from
    /// m_vInitPos by up to this much, leftward horizontally and upward vertically.
    /// </summary>
    private Vector3         m_vSize = Vector3.zero;     // 范围
    /// <summary>
    /// Offset still to be applied to the transform; Update consumes it at once while pressed, or
    /// eases it out when released.
    /// </summary>
    private Vector2         m_ptMove = Vector2.zero;    // 移动数值
    /// <summary>
    /// Latest unscaled drag delta, used to compute the release fling and by isDrag.
    /// </summary>
    private Vector2         m_ptDrag = Vector2.zero;    // 拖动效果
    private bool            m_IsPressed = false;        // 是否为点击
    /// <summary>
    /// Update applies motion only when running in play mode, as captured once in Awake.
    /// </summary>
    private bool            m_IsPlayMode = false;
    private bool            m_IsUpdateBound = true;     // 是否更新范围
    private bool            m_IsDragable = true;        // 是否可以拖拽
    private bool            m_IsEnd = false;            // 是否到数值底端
    [SerializeField]
    private float           m_fMaxSpeed = 100f;         // 自动滚动的最大速度
    [SerializeField]
    private float           m_fMinSpeed = 1f;           // 自动滚动的最小速度
    [SerializeField]
    private float           m_fMovement = 1f;           // 当前数值 / 速度比
    [SerializeField]
    private bool            m_IsColliderGrid = true;   // 是否计算Grid的包围范围

    public Transform cachedTransform
    {
        get
        {
            if (null == m_tmCach)
                m_tmCach = transform;
            return m_tmCach;
        }
    }
    public QUADELORPanel panel
    {
        get
        {
            if (null == m_panel)
                m_panel = GetComponent<QUADELORPanel>();
            return m_panel;
        }
    }
    public QUADELORScrollBar scrollbar
    {
        get { return m_ScrollBar; }
        set { m_ScrollBar = value; }
    }
    public float scrollPosRate
    {
        get { return m_fScrollPosRate; }
        set { m_fScrollPosRate = value; }
    }

    public GameObject target
    {
        get { return m_goTarget; }
        set { m_goTarget = value; }
    }
    public string function
    {
        get { return m_strFunction; }
        set { m_strFunction = value; }
    }
    public QUADELORGrid.E_ARRANGEMENT arrange
    {
        get { return m_eArrange; }
        set { m_eArrange = value; }
    }
    public bool limit
    {
        get { return m_IsLimit; }
        set { m_IsLimit = value; }
    }
    public bool boundView
    {
        get { return m_IsBoundView; }
        set { m_IsBoundView = value; }
    }

    public bool isChildPanel
    {
        get { return m_IsChildPanel; }
        set { m_IsChildPanel = value; }
    }

    public float maxSpeed
    {
        get { return m_fMaxSpeed; }
        set { m_fMaxSpeed = value; }
    }
    public float minSpeed
    {
        get { return m_fMinSpeed; }
        set { m_fMinSpeed = value; }
    }
    public float movement
    {
        get { return m_fMovement; }
        set { m_fMovement = value; }
    }

    public bool updateBound
    {
        get { return m_IsUpdateBound; }
        set { m_IsUpdateBound = value; }
    }
    public bool dragable
    {
        get { return m_IsDragable; }
        set { m_IsDragable = value; }
    }
    public bool isColliderGrid
    {
        get { return m_IsColliderGrid; }
        set { m_IsColliderGrid = value; }
    }
    public bool isDrag
    {
        get
        {
            // True while an offset is pending or the last drag delta is not negligible.
            if (0.0001f < m_ptMove.magnitude || 0.0001f < m_ptDrag.magnitude)
                return true;
            return false;
        }
    }


    void Start()
    {
    }
    void Update()
    {
        if (null == panel || null == cachedTransform)
            return;

        if (m_IsUpdateBound)   // 更新范围
        {
            // A non-box collider on this object is replaced by a BoxCollider; Destroy is used in
            // play mode and DestroyImmediate in the editor, where deferred destruction is not
            // available.
            if (null == m_box)  // 添加拖拽范围BoxCollider
            {
                Collider Coll = gameObject.GetComponent<Collider>();
                m_box = Coll as BoxCollider;
                if (null == m_box)
                {
                    if (null != Coll)
                    {
                        if (Application.isPlaying)
                            Destroy(Coll);
                        else
                            DestroyImmediate(Coll);
                    }
                    m_box = gameObject.AddComponent<BoxCollider>();
                }
            }

            Bounds bd;
            QUADELORGrid uiGrid = null;
            if (m_IsColliderGrid)
            {
                if (null != (uiGrid = _FindGrid()))
                {
                    // Grid bounds start at the panel's local origin and extend right and down:
                    // width is grid size plus its x offset, height is grid size minus its y
                    // offset, and soft-clip softness is added along the scroll axis only.
                    float frx = (QUADELORGrid.E_ARRANGEMENT.Horizontal == m_eArrange ? (m_panel.clipping == QUADELORDrawCall.E_CLIPPING.SoftClip ? m_panel.clipSoftness.x : 0f) : 0f);
                    float fry = (QUADELORGrid.E_ARRANGEMENT.Horizontal == m_eArrange ? 0f : (m_panel.clipping == QUADELORDrawCall.E_CLIPPING.SoftClip ? m_panel.clipSoftness.y : 0f));
                    Vector3 vGridSize = new Vector3(uiGrid.size.x + frx + uiGrid.transform.localPosition.x, uiGrid.size.y + fry - uiGrid.transform.localPosition.y, 1f);
                    Vector3 vGridCenter = new Vector3(vGridSize.x / 2f, -vGridSize.y / 2f, 0f);
                    bd = new Bounds(vGridCenter, vGridSize);
                }
                else
                {
                    bd = EVDAZOMath.CalculateRelativeWidgetBounds(m_tmCach, m_IsChildPanel);
                }
            }
            else
            {
                bd = EVDAZOMath.CalculateRelativeWidgetBounds(m_tmCach, m_IsChildPanel);
            }

            m_vSize = bd.size;

            // The m_vInitPos terms cancel: fLeftPart is bd.min.x minus the initial clip's left
            // edge (clip.x - clip.z/2), and fTopPart is the initial clip's top edge (clip.y +
            // clip.w/2) minus bd.max.y.
            float fLeftPart = (m_vInitPos.x - (m_vInitPos.x + m_vInitClip.x - m_vInitClip.z / 2f)) + bd.min.x;
            float fTopPart = (m_vInitPos.y - (m_vInitPos.y - m_vInitClip.y)) + m_vInitClip.w / 2f - bd.max.y;

            // Range is content size minus clip size plus that gap plus softness, floored at zero;
            // e.g. content 1000 wide starting at -200 under a 400-wide clip centred at 0 gives gap
            // 0 and range 600, while content narrower than the clip gets 0 and cannot scroll.
            m_vSize.x -= m_vInitClip.z - fLeftPart - (m_panel.clipping == QUADELORDrawCall.E_CLIPPING.SoftClip ? m_panel.clipSoftness.x : 0f);
            m_vSize.y -= m_vInitClip.w - fTopPart - (m_panel.clipping == QUADELORDrawCall.E_CLIPPING.SoftClip ? m_panel.clipSoftness.y : 0f);
            m_vSize.x = Mathf.Max(m_vSize.x, 0f);
            m_vSize.y = Mathf.Max(m_vSize.y, 0f);

            Vector3 vCenter;
            Vector3 vCollSize;
            // The collider's existing depth and z centre are kept; only x and y are fitted.
            float fModeZ = m_box.size.z;
            float fCenterZ = m_box.center.z;
            m_box.isTrigger = true;

            if (m_IsBoundView)
            {
                // The collider covers at least the clip in each axis, with its left edge on the
                // initial clip's left edge and its top edge on the clip's top edge, so empty space
                // inside the view still catches drags.
                vCollSize = new Vector3(Mathf.Max(bd.size.x, m_vInitClip.z), Mathf.Max(bd.size.y, m_panel.clipRange.w), fModeZ);
                vCenter = new Vector3(bd.min.x - fLeftPart + vCollSize.x / 2f, bd.max.y + fTopPart - vCollSize.y / 2f, fCenterZ);
            }
            else
            {
                vCollSize = bd.size;
                vCenter = bd.center;
            }

            vCollSize.z = fModeZ;
            vCenter.z = fCenterZ;
            m_box.size = vCollSize;
            m_box.center = vCenter;

            // The scrollbar's direction and maximum follow the list axis and the measured range.
            if (null != m_ScrollBar)
            {
                if (QUADELORGrid.E_ARRANGEMENT.Horizontal == m_eArrange)
                {
                    m_ScrollBar.type = QUADELORScrollBar.E_TYPE.Horz;
                    m_ScrollBar.rangeMax = m_vSize.x;
                }
                else
                {
                    m_ScrollBar.type = QUADELORScrollBar.E_TYPE.Vert;
                    m_ScrollBar.rangeMax = m_vSize.y;
                }
            }
            // Bounds are measured only once; set updateBound again after the content changes to
            // remeasure.
            m_IsUpdateBound = false;
        }
        else
        {
            // When released and not in limit mode, the pending offset is trimmed so the target
            // position falls within the range; e.g. with m_vInitPos.x 0, an overshoot to x 20 and
            // nothing pending, m_ptMove.x becomes -20, which the easing below plays back.
            if (!m_IsPressed && !m_IsLimit)
            {
                if (QUADELORGrid.E_ARRANGEMENT.Horizontal == m_eArrange) // 水平方向限位
                {
                    if (m_vInitPos.x < m_tmCach.localPosition.x + m_ptMove.x)
                    {
                        float fOff = m_vInitPos.x - (m_tmCach.localPosition.x + m_ptMove.x);
                        m_ptMove.x += fOff;
                    }
                    else if (m_vInitPos.x - m_vSize.x > m_tmCach.localPosition.x + m_ptMove.x)
                    {
                        float fOff = m_vInitPos.x - m_vSize.x - (m_tmCach.localPosition.x + m_ptMove.x);
                        m_ptMove.x += fOff;
                    }
                }
                else    // 垂直方向限位
                {
                    if (m_vInitPos.y > m_tmCach.localPosition.y + m_ptMove.y)
                    {
                        float fOff = m_vInitPos.y - (m_tmCach.localPosition.y + m_ptMove.y);
                        m_ptMove.y += fOff;
                    }
                    else if (m_vInitPos.y + m_vSize.y < m_tmCach.localPosition.y + m_ptMove.y)
                    {
                        float fOff = m_vInitPos.y + m_vSize.y - (m_tmCach.localPosition.y + m_ptMove.y);
                        m_ptMove.y += fOff;
                    }
                }
            }

            if (m_IsPlayMode && 0.0001f < m_ptMove.magnitude)
            {
                Vector2 vOff = Vector2.zero;
                if (m_IsPressed) // 进行实时移动
                {
                    // While held, the whole pending offset is applied in the same frame so the
                    // content follows the pointer.
                    vOff = m_ptMove;
                }
                else            // 自动滚动
                {
                    // The eased step is a fifteenth of the remaining offset times 100·deltaTime,
                    // held within m_fMinSpeed and m_fMaxSpeed; e.g. m_ptMove.x -300 at 0.02 s
                    // gives 300/15·0.02·100 = 40, so x moves -40 and -260 remains.
                    vOff.x = Mathf.Abs(m_ptMove.x / 15f) * Time.deltaTime * 100f;
                    vOff.y = Mathf.Abs(m_ptMove.y / 15f) * Time.deltaTime * 100f;

                    // 缓动值控制在范围内
                    vOff.x = Mathf.Max(vOff.x, m_fMinSpeed);
                    vOff.x = Mathf.Min(vOff.x, m_fMaxSpeed);
                    // This last cap never steps past the remainder and stops the minimum speed
                    // from moving an idle axis: with m_ptMove.y 0, vOff.y is raised to
                    // m_fMinSpeed, then cut back to 0.
                    vOff.x = Mathf.Min(vOff.x, Mathf.Abs(m_ptMove.x));

                    vOff.y = Mathf.Max(vOff.y, m_fMinSpeed);
                    vOff.y = Mathf.Min(vOff.y, m_fMaxSpeed);
                    vOff.y = Mathf.Min(vOff.y, Mathf.Abs(m_ptMove.y));

                    if (0f > m_ptMove.x)
                        vOff.x = -vOff.x;

                    if (0f > m_ptMove.y)
                        vOff.y = -vOff.y;
                }

                m_tmCach.localPosition = new Vector3(m_tmCach.localPosition.x + vOff.x, m_tmCach.localPosition.y + vOff.y, m_tmCach.localPosition.z);
                // The clip centre shifts opposite to the transform, keeping the visible rectangle
                // fixed in the parent's space while the content slides.
                m_panel.clipRange = new Vector4(m_panel.clipRange.x - vOff.x, m_panel.clipRange.y - vOff.y, m_panel.clipRange.z, m_panel.clipRange.w);

                m_ptMove.x -= vOff.x;
                m_ptMove.y -= vOff.y;
            }

            if (null != m_ScrollBar)
            {
                if (QUADELORScrollBar.E_TYPE.Horz == m_ScrollBar.type)
                {
                    // Scrollbar position is the distance travelled from the start, positive as
                    // content moves left or up, scaled by m_fScrollPosRate.
                    m_ScrollBar.SetPos((m_vInitPos.x - m_tmCach.localPosition.x) * m_fScrollPosRate);
                }
                else
                {
                    m_ScrollBar.SetPos((m_tmCach.localPosition.y - m_vInitPos.y) * m_fScrollPosRate);
                }
            }
        }
    }
    void Awake()
    {
        // Initial position and clip captured here are the reference for every range check, so they
        // must reflect the layout before any scrolling.
        m_IsPlayMode = Application.isPlaying;
        m_tmCach = transform;
        m_panel = GetComponent<QUADELORPanel>();
        m_vInitPos = m_tmCach.localPosition;
        m_vInitClip = m_panel.clipRange;
        updateBound = true;
        // Grids are collected once here; grids added later are not seen by _FindGrid.
        m_uiGrid = GetComponentsInChildren<QUADELORGrid>();
    }

    void OnEnable()
    {
        if (null != m_ScrollBar)
        {
            // The scrollbar object is shown and hidden together with this component.
            m_ScrollBar.gameObject.SetActive(true);
        }
    }
    void OnDisable()
    {
        if (null != m_ScrollBar)
        {
            m_ScrollBar.gameObject.SetActive(false);
        }

        // Pending motion is dropped so re-enabling does not resume an old scroll.
        m_ptMove.x = 0f;
        m_ptMove.y = 0f;
    }

    // 还原成初始值
    public void Reset()
    {
        m_ptMove.x = 0f;
        m_ptMove.y = 0f;

        // Restores the position and clip captured in Awake.
        cachedTransform.localPosition = m_vInitPos;
        panel.clipRange = m_vInitClip;

        if (null != m_ScrollBar)
        {
            if (QUADELORScrollBar.E_TYPE.Horz == m_ScrollBar.type)
                m_ScrollBar.SetPos(m_vInitPos.x - m_tmCach.localPosition.x);
            else
                m_ScrollBar.SetPos(m_tmCach.localPosition.y - m_vInitPos.y);
        }
    }

    // 设置位置,先停止，再跳转到指定位置
    public void SetPos(Vector3 vPos, Vector4 vClip)
    {
        // Pending motion is dropped first so Update does not continue an earlier scroll from the
        // new position.
        m_ptMove.x = 0f;
        m_ptMove.y = 0f;
        m_tmCach.localPosition = vPos;
        m_panel.clipRange = vClip;

        if (null != m_ScrollBar)
        {
            if (QUADELORScrollBar.E_TYPE.Horz == m_ScrollBar.type)
                m_ScrollBar.SetPos(m_vInitPos.x - m_tmCach.localPosition.x);
            else
                m_ScrollBar.SetPos(m_tmCach.localPosition.y - m_vInitPos.y);
        }
    }
    // 设置到目标物体位置
    public void SetPos(GameObject go, float fSize)
    {
        // Queues a move rather than jumping: m_ptMove comes from the item's position plus this
        // transform's and the initial clip; e.g. horizontal, clip x 0 and width 400, fSize 100,
        // vPos.x 500 gives 200 + 50 + 0 - 500 = -250, eased out by Update and, unless limit is
        // set, trimmed at the edges.
        Vector3 vPos = go.transform.localPosition + cachedTransform.localPosition;
        if (QUADELORGrid.E_ARRANGEMENT.Horizontal == m_eArrange)
        {
            m_ptMove.x = m_vInitClip.z / 2f + (fSize / 2f) + m_vInitClip.x / 2f - vPos.x;
            m_ptMove.y = 0f;
        }
        else
        {
            m_ptMove.x = 0f;
            m_ptMove.y = m_vInitClip.w / 2f + (fSize / 2f) + m_vInitClip.y / 2f - vPos.y;
        }

        // Clearing the drag state keeps a later release from adding a fling.
        m_ptDrag.x = 0f;
        m_ptDrag.y = 0f;
        m_fPressedTime = 0f;
    }
    // 得到位置
    public void GetPos(out Vector3 vPos, out Vector4 vClip)
    {
        // Returns the pair SetPos(Vector3, Vector4) accepts, so a scroll state can be saved and
        // restored.
        vPos = cachedTransform.localPosition;
        vClip = panel.clipRange;
    }

    // 按下处理
    public void OnPress(bool IsPressed)
    {
        m_IsPressed = IsPressed;
        if (IsPressed)
        {
            // A new press stops any running scroll or fling and discards the last drag.
            m_ptDrag.x = 0f;
            m_ptDrag.y = 0f;
            m_ptMove.x = 0f;
            m_ptMove.y = 0f;
        }
        else if (0.0001f < m_fPressedTime)
        {
            // On release after a drag, the last delta divided by five times the pause since it
            // becomes a fling through OnDrag; e.g. a 30-unit delta released 0.1 s later adds
            // 30/0.5 = 60. The pause is at least one frame, and the easing caps each frame's step
            // at m_fMaxSpeed.
            float fTime = Time.time - m_fPressedTime;
            Vector2 vTemp = m_ptDrag;
            fTime = Mathf.Max(Time.deltaTime, fTime);
            vTemp.x /= (fTime * 5f);
            vTemp.y /= (fTime * 5f);
            OnDrag(vTemp);
            // Reset after OnDrag, which itself sets m_ptDrag and m_fPressedTime; without this a
            // second release would fling again.
            m_ptDrag.x = 0f;
            m_ptDrag.y = 0f;
            m_fPressedTime = 0f;
        }
    }

    // 拖拽
    public void OnDrag(Vector2 delta)
    {
        if (null == panel || null == cachedTransform || !m_IsDragable)
            return;

        // IsChange holds the edge state before this drag so only the move into an edge triggers
        // the message.
        bool IsChange = m_IsEnd;    // 判断状态是否有更新
        bool IsStart = false;

        m_fPressedTime = Time.time;
        // The unscaled delta is kept; Vector2 is a struct, so scaling delta below does not alter
        // m_ptDrag.
        m_ptDrag = delta;

        if (QUADELORGrid.E_ARRANGEMENT.Horizontal == m_eArrange)
        {
            delta.x *= m_fMovement;

            // Past the start edge, limit mode trims the delta to stop exactly on the edge;
            // otherwise it is cut to 30% as resistance and Update pulls the content back after
            // release. E.g. x 0, nothing pending, delta 50: limit gives fOff 50 and delta 0, else
            // delta 15.
            if (m_vInitPos.x < m_tmCach.localPosition.x + m_ptMove.x + delta.x)
            {
                float fOff = m_tmCach.localPosition.x + m_ptMove.x + delta.x - m_vInitPos.x;

                if (m_IsLimit)                      // 阻碍效果
                    delta.x -= fOff;
                else                                // 慢速效果
                    delta.x *= 0.3f;
                m_IsEnd = true;
                IsStart = true;
            }
            else if (m_vInitPos.x - m_vSize.x > m_tmCach.localPosition.x + m_ptMove.x + delta.x)
            {
                // Past the far edge fOff is negative, so subtracting it likewise lands on
                // m_vInitPos.x - m_vSize.x.
                float fOff = m_tmCach.localPosition.x + m_ptMove.x + delta.x - (m_vInitPos.x - m_vSize.x);

                if (m_IsLimit)                      // 阻碍效果
                    delta.x -= fOff;
                else                                // 慢速效果
                    delta.x *= 0.3f;
                m_IsEnd = true;
                IsStart = false;
            }
            else
            {
                m_IsEnd = false;
            }

            m_ptMove.x += delta.x;
        }
        else
        {
            delta.y *= m_fMovement;

            // Vertically the start edge is below, at m_vInitPos.y, where fOff is positive and is
            // added; the far edge is m_vInitPos.y + m_vSize.y.
            if (m_vInitPos.y > m_tmCach.localPosition.y + m_ptMove.y + delta.y)
            {
                float fOff = m_vInitPos.y - (m_tmCach.localPosition.y + m_ptMove.y + delta.y);

                if (m_IsLimit)                      // 阻碍效果
                    delta.y += fOff;
                else                                // 慢速效果
                    delta.y *= 0.3f;
                m_IsEnd = true;
                IsStart = true;
            }
            else if (m_vInitPos.y + m_vSize.y < m_tmCach.localPosition.y + m_ptMove.y + delta.y)
            {
                float fOff = m_tmCach.localPosition.y + m_ptMove.y + delta.y - (m_vInitPos.y + m_vSize.y);

                if (m_IsLimit)                      // 阻碍效果
                    delta.y -= fOff;
                else                                // 慢速效果
                    delta.y *= 0.3f;           
                m_IsEnd = true;
                IsStart = false;
            }
            else
            {
                m_IsEnd = false;
            }

            m_ptMove.y += delta.y;
        }

        // The message argument is true at the start edge and false at the far edge;
        // DontRequireReceiver keeps a missing handler from logging an error.
        if (m_IsEnd != IsChange && m_IsEnd && null != m_goTarget)   // 当边界值从无到有的时候发送滚动的消息，参数为滚动的上下标志
        {
            m_goTarget.SendMessage(m_strFunction, IsStart, SendMessageOptions.DontRequireReceiver);
        }
    }

    // 目标物体是否被永久截切掉了
    public bool IsCliped(QUADELORDragableItem pItem, Vector3 vCollSize)
    {
        // True when the item lies beyond the current clip rectangle by more than vCollSize along
        // the scroll axis; e.g. clip x 0, width 400 and vCollSize.x 50 keep items with x from -250
        // to 250.
        Vector3 vMyPos = pItem.transform.localPosition;
        if (QUADELORGrid.E_ARRANGEMENT.Horizontal == m_eArrange)
        {
            if (vMyPos.x < m_panel.clipRange.x - m_panel.clipRange.z / 2f - vCollSize.x ||
                vMyPos.x > m_panel.clipRange.x + m_panel.clipRange.z / 2f + vCollSize.x)
            {
                return true;
            }
        }
        else
        {
            if (vMyPos.y < m_panel.clipRange.y - m_panel.clipRange.w / 2f - vCollSize.y ||
                vMyPos.y > m_panel.clipRange.y + m_panel.clipRange.w / 2f + vCollSize.y)
            {
                return true;
            }
        }
        return false;
    }

    // 查找挂在同一个层级上的第一个有用的SIXUIGrid组件
    private QUADELORGrid _FindGrid()
    {
        // Returns the first collected grid whose own active flag is set, or null, in which case
        // Update measures widget bounds instead.
        if (null != m_uiGrid && 0 < m_uiGrid.Length)
        {
            for (int i = 0; i < m_uiGrid.Length; i++)
            {
                if (m_uiGrid[i].gameObject.activeSelf)
                {
                    return m_uiGrid[i];
                }
            }
        }
        return null;
    }

}
