/*
 * Unity component that builds a batch of vertices for an EVDAZOLayerPanel and supplies the keys
 * that order it among the panel's other widgets. Property setters raise dirty flags. Update, which
 * also runs in the editor, compares a cached transform snapshot and passes the widget to the
 * panel's UpdateWidget. Geometry moves through parallel lists in three steps: Rebuild fills local
 * vertices through the OnFill hook, TransformVerts maps them into panel space, and Fill appends
 * them to the panel's buffers. For isometric ordering, SetBlockPos and SetBlockDepth turn a
 * footprint grid and a tile cell into a block depth, SetBlockDepthCheck adjusts overlapping
 * neighbours, and the static Compare functions sort by those keys.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text;

/// <summary>
/// Start, Update and the enable callbacks also run in the editor, where m_IsPlayMode is false, so
/// Update looks up the panel again every frame to follow hierarchy edits.
/// </summary>
[ExecuteInEditMode]
public class EVDAZOLayerWidget : MonoBehaviour
{
    #region customize

    /// <summary>
    /// The pivot setter maps each named value to a fixed m_ptOffset. Custom matches no branch, so
    /// it keeps whatever offset was set before.
    /// </summary>
    public enum E_PIVOT { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight, Custom }

    [SerializeField] Material m_material;
    [SerializeField] int m_nDepth = 0;
    [SerializeField] Color32 m_color32 = new Color32(255, 255, 255, 255);
    [SerializeField] E_PIVOT m_ePivot = E_PIVOT.Center;
    /// <summary>
    /// Fraction of the scaled size that is added to the position when rect is computed. Named
    /// pivots give x in [-1, 0] and y in [0, 1], and the default (-0.5, 0.5) is the Center pivot.
    /// </summary>
    [SerializeField] Vector2 m_ptOffset = new Vector2(-0.5f, 0.5f);

    /// <summary>
    /// Breaks ties in CompareDepthFunc when two widgets have the same depth.
    /// </summary>
    protected int m_nSortingOrder;
    protected Material m_matInst;
    /// <summary>
    /// m_vPos, m_qRot, m_vScale and m_IsActive hold the state last seen by IsChangedTransform,
    /// which compares them against the live transform.
    /// </summary>
    protected Vector3 m_vPos;
    protected Quaternion m_qRot;
    protected Vector3 m_vScale;
    protected bool m_IsActive;
    protected EVDAZOLayerRenderer m_dc;
    protected int m_nIndex;
    protected Transform m_tmCach;
    protected Transform m_tmParentPanel;
    protected Texture2D m_Texture;
    protected EVDAZOLayerPanel m_Panel;
    protected int m_nBlockDepth;
    /// <summary>
    /// Footprint grid of blockSize by blockSize bytes, read row by row at index x + y * blockSize.
    /// Cells hold '0', '1' or another character.
    /// </summary>
    protected byte[] m_szBlockRect;
    protected bool m_IsBlockRect;
    protected bool m_IsUpdateDepth;
    protected bool m_IsUpdatePanel;

    protected List<Vector3> m_listVerts = new List<Vector3>();
    protected List<Vector2> m_listUVs = new List<Vector2>();
    protected List<Vector2> m_listUVs2 = new List<Vector2>();
    protected List<Color32> m_listColors = new List<Color32>();
    /// <summary>
    /// Panel-space copies of m_listVerts written by TransformVerts. Fill reads index i of this list
    /// together with index i of m_listUVs and m_listColors, so all three must have the same length.
    /// </summary>
    protected List<Vector3> m_listRtpVerts = new List<Vector3>();
    protected Rect m_rc = default(Rect);
    /// <summary>
    /// Reset to -1 by OnDisable.
    /// </summary>
    protected int m_nVisibleFlag = -1;
    /// <summary>
    /// Tile cell of the widget's position, written by SetBlockDepth.
    /// </summary>
    protected Vector2 m_ptSelBlock = Vector2.zero;
    protected Vector2 m_ptBlockSize = Vector2.zero;
    protected Vector2 m_ptAllBlockSize = Vector2.zero;
    /// <summary>
    /// A value of -1 means SetBlockDepthCheck has not adjusted this widget since the last block
    /// recompute. After an adjustment it holds a secondary sort key for CompareBlockFunc.
    /// </summary>
    protected int m_nBlockDepthIn = -1;
    /// <summary>
    /// Set by OnEnable and by a detected transform change. It is consumed by SetBlockDepth, which
    /// recomputes the block depth only while this is set.
    /// </summary>
    protected bool m_IsBlockUpdate = true;
    protected bool m_IsChanged = true;
    protected bool m_IsPlayMode = true;
    protected bool m_IsCollision = true;
    protected bool m_IsSortRect = true;
    /// <summary>
    /// When set, the next read of rect recomputes the cached m_rc.
    /// </summary>
    protected bool m_IsGetRect = true;

    public static float TIME_SCALE = 1.0f;

    /// <summary>
    /// Pixel size of one isometric tile, which SetBlockDepth passes along with the position to get
    /// a tile cell.
    /// </summary>
    public static Vector2 tileSize = new Vector2(128.0f, 64.0f);
    /// <summary>
    /// Side length of the footprint grid, so SetBlockPos reads blockSize * blockSize bytes.
    /// </summary>
    public static int blockSize = 4;

    public int index
    {
        get
        {
            return m_nIndex;
        }
        set
        {
            m_nIndex = value;
        }
    }

    public bool collision
    {
        get
        {
            return m_IsCollision;
        }
        set
        {
            m_IsCollision = value;
        }
    }

    /// <summary>
    /// A real change raises m_IsUpdateDepth, so the next IsChangedTransform reports a change.
    /// </summary>
    public bool sortRect
    {
        get
        {
            return m_IsSortRect;
        }
        set
        {
            if (m_IsSortRect != value)
            {
                m_IsSortRect = value;
                m_IsUpdateDepth = true;
            }
        }
    }

    public int blockDepth
    {
        get
        {
            return m_nBlockDepth;
        }
    }

    /// <summary>
    /// World position, which is the input to block depth and to position sorting.
    /// </summary>
    public virtual Vector3 position { get { return cachedTransform.position; } }
    #endregion customize

    public EVDAZOLayerRenderer dc
    {
        get
        {
            return m_dc;
        }
        set
        {
            m_dc = value;
        }
    }
    /// <summary>
    /// Reading this property runs _CreatePanel, so a read can attach the widget to a panel found
    /// from its transform.
    /// </summary>
    public EVDAZOLayerPanel panel
    {
        get
        {
            _CreatePanel();
            return m_Panel;
        }
        set
        {
            // A non-null value only registers with the new panel and reparents under it. It does
            // not unregister from the old panel, which is why SetParent assigns null first.
            if (m_Panel != value)
            {
                if (null == value)
                {
                    if (null != m_Panel)
                    {
                        m_Panel.RemoveWidget(this);
                    }
                }
                else
                {
                    value.AddWidget(this);
                    cachedTransform.parent = value.cachedTransform;
                }
                m_Panel = value;
            }
        }
    }

    public Color32 color
    {
        get
        {
            return m_color32;
        }
        set
        {
            // Channels are compared one by one. Only a real change marks the geometry and depth
            // dirty.
            if (value.r != m_color32.r ||
                value.g != m_color32.g ||
                value.b != m_color32.b ||
                value.a != m_color32.a)
            {
                m_color32 = value;
                m_IsChanged = true;
                m_IsUpdateDepth = true;
            }
        }
    }
    public byte alpha
    {
        get
        {
            return m_color32.a;
        }
        set
        {
            byte fVal = (byte)value;
            if (fVal != m_color32.a)
            {
                m_color32.a = fVal;
                m_IsChanged = true;
                m_IsUpdateDepth = true;
            }
        }
    }

    public virtual int depth
    {
        get
        {
            return m_nDepth;
        }
        set
        {
            if (value != m_nDepth)
            {
                m_nDepth = value;
                m_IsUpdateDepth = true;
                // Besides flagging depth, this asks the owning panel to sort again.
                if (null != m_Panel)
                {
                    m_Panel.sort = true;
                }
            }
        }
    }

    public bool updateDepth
    {
        get
        {
            return m_IsUpdateDepth;
        }
        set
        {
            m_IsUpdateDepth = value;
        }
    }

    public E_PIVOT pivot
    {
        get
        {
            return m_ePivot;
        }
        set
        {
            if (value != m_ePivot)
            {
                m_ePivot = value;
                m_IsChanged = true;
                // Example: BottomRight sets x to -1 and y to 1, so the rect extends left and up
                // from the position. The collider is re-centred to match.
                if (m_ePivot == E_PIVOT.Top || m_ePivot == E_PIVOT.Center || m_ePivot == E_PIVOT.Bottom)
                {
                    m_ptOffset.x = -0.5f;
                }
                else if (m_ePivot == E_PIVOT.TopRight || m_ePivot == E_PIVOT.Right || m_ePivot == E_PIVOT.BottomRight)
                {
                    m_ptOffset.x = -1.0f;
                }
                else if (m_ePivot == E_PIVOT.TopLeft || m_ePivot == E_PIVOT.Left || m_ePivot == E_PIVOT.BottomLeft)
                {
                    m_ptOffset.x = 0.0f;
                }

                if (m_ePivot == E_PIVOT.Left || m_ePivot == E_PIVOT.Center || m_ePivot == E_PIVOT.Right)
                {
                    m_ptOffset.y = 0.5f;
                }
                else if (m_ePivot == E_PIVOT.BottomLeft || m_ePivot == E_PIVOT.Bottom || m_ePivot == E_PIVOT.BottomRight)
                {
                    m_ptOffset.y = 1.0f;
                }
                else if (m_ePivot == E_PIVOT.TopLeft || m_ePivot == E_PIVOT.Top || m_ePivot == E_PIVOT.TopRight)
                {
                    m_ptOffset.y = 0.0f;
                }
                _UpdateBoxCollider();
            }
        }
    }

    public Vector2 offset
    {
        get
        {
            return m_ptOffset;
        }
        // Unlike pivotOffset, this setter also moves the box collider.
        set
        {
            if(m_ptOffset != value)
            {
                m_ptOffset = value;
                m_IsChanged = true;
                _UpdateBoxCollider();
            }
        }
    }

    /// <summary>
    /// Virtual alias of the offset. _UpdateBoxCollider reads it through this property, so an
    /// override changes the collider centre as well.
    /// </summary>
    public virtual Vector2 pivotOffset
    {
        get
        {
            return m_ptOffset;
        }
        set
        {
            if (m_ptOffset != value)
            {
                m_ptOffset = value;
                m_IsChanged = true;
            }
        }
    }

    public virtual Rect rect
    {
        get
        {
            // The value is cached until m_IsGetRect is raised again, by OnEnable or by a transform
            // change in IsChangedTransform. It reads m_tmCach directly, so cachedTransform must
            // already have been read, which attaching to a panel does.
            if (m_IsGetRect)
            {
                Vector2 vSize = relativeSize;
                m_rc.width = vSize.x * m_tmCach.localScale.x;
                m_rc.height = vSize.y * m_tmCach.localScale.y;
                // Example: relativeSize (1,1), localScale (100,50), position (10,20) and the
                // Center offset (-0.5,0.5) give width 100, height 50, x = 10 - 50 = -40 and y = 20
                // + 50 * -0.5 = -5, which centres the rect on the position.
                m_rc.x = m_tmCach.position.x + m_rc.width * m_ptOffset.x;
                m_rc.y = m_tmCach.position.y + m_rc.height * (m_ptOffset.y - 1.0f);
                
                m_IsGetRect = false;
            }
            return m_rc;
        }
    }

    public Material material
    {
        get
        {
            // An instance material takes precedence over the serialized one.
            return null != m_matInst ? m_matInst : m_material;
        }

        set
        {
            if(value != m_material)
            {
                // The widget leaves its current panel before the material changes. _CreatePanel
                // then looks up and registers with a panel again. m_Panel is null by then, so the
                // panel-mismatch branch there is skipped.
                if (null != m_Panel)
                {
                    m_Panel.RemoveWidget(this);
                    m_Panel = null;
                }
                m_material = value;
                m_Texture = m_material != null ? m_material.mainTexture as Texture2D : null;
                _CreatePanel();
            }
        }
    }
    public Texture2D mainTexture
    {
        get
        {
            // Fetched lazily. If the main texture is not a Texture2D it stays null, and the lookup
            // is retried on every read.
            if (null == m_Texture)
            {
                Material material = this.material;
                if (null != material)
                {
                    m_Texture = material.mainTexture as Texture2D;
                }
            }
            return m_Texture;
        }
    }

    public int visible
    {
        get
        {
            return m_nVisibleFlag;
        }
        set
        {
            m_nVisibleFlag = value;
        }
    }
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

    public bool updatePanel
    {
        get
        {
            return m_IsUpdatePanel;
        }
        set
        {
            // The flag is kept only for a static, attached panel, since only that path in Update
            // consumes it.
            if (value && null != m_Panel && m_Panel.isStatic)
            {
                m_IsUpdatePanel = true;
            }
            else
            {
                m_IsUpdatePanel = false;
            }
        }
    }

    public int visibleFlag
    {
        set
        {
            m_nVisibleFlag = value;
        }
        get
        {
            return m_nVisibleFlag;
        }
    }

    [System.Obsolete("Use 'relativeSize' instead")]
    public Vector2 visibleSize { get { return relativeSize; } }

    public virtual Vector2 relativeSize
    {
        get
        {
            // Unscaled size of the widget. Subclasses override it, and rect multiplies it by
            // localScale.
            return Vector2.one;
        }
    }

    public bool changed { get { return m_IsChanged; } set { m_IsChanged = value; } }

    private void Start()
    {
        // The subclass hook runs before the widget looks for its panel.
        OnStart();
        _CreatePanel();
    }

    public virtual void Update()
    {
        // In play mode the lookup only happens while no panel is attached. In the editor it runs
        // every frame.
        if (!m_IsPlayMode || null == m_Panel)
        {
            _CreatePanel();
        }
        // The widget pushes its own updates only to a static panel. For other panels the change
        // check is IsPanelUpdate, which also consults OnUpdate.
        if (null != m_Panel && m_Panel.enabled && m_Panel.isStatic && m_Panel.gameObject.activeSelf)
        {
            // IsChangedTransform stays true while m_IsChanged is set. Only IsPanelUpdate and the
            // changed setter clear that flag, so this branch repeats every frame until one of them
            // does.
            if (IsChangedTransform())
            {
                m_IsUpdateDepth = true;
                m_IsUpdatePanel = false;
                m_Panel.UpdateWidget(this);
            }
            else
            {
                // Fully transparent or inactive widgets skip the push.
                bool isActive = gameObject.activeInHierarchy && enabled && color.a > 0;
                if (isActive)
                {
                    if (m_IsChanged || m_IsUpdatePanel)
                    {
                        m_Panel.UpdateWidget(this);
                        m_IsUpdatePanel = false;
                    }
                }
            }
        }
    }

    public virtual void Awake()
    {
        m_IsPlayMode = Application.isPlaying;
    }

    public virtual void OnEnable()
    {
        m_IsChanged = true;
        m_IsGetRect = true;
        m_IsBlockUpdate = true;
        // OnDisable unregistered the widget but kept the reference. Clearing it here makes Update
        // run _CreatePanel, which looks up and registers with the panel again.
        if (null != m_Panel)
        {
            m_Panel = null;
            Update();
        }
    }

    public virtual void OnDisable()
    {
        if (null != m_Panel)
        {
            m_Panel.RemoveWidget(this);
        }
        m_nVisibleFlag = -1;
    }

    public virtual void OnDestroy()
    {
        if (null != m_Panel)
        {
            m_Panel.RemoveWidget(this);
        }
        m_matInst = null;
    }

    public bool IsPanelUpdate()
    {
        // Without a material or panel the answer is false, and m_IsChanged is left set for later.
        if (null == material || null == m_Panel)
        {
            return false;
        }
        // Each call consumes m_IsChanged. For a non-static panel the subclass can also request an
        // update every call through OnUpdate.
        bool isUpdate = m_IsChanged;
        if (!m_Panel.isStatic)
        {
            isUpdate |= OnUpdate();
        }

        m_IsChanged = false;
        return isUpdate;
    }

    public bool IsChangedTransform()
    {
        if (null == m_Panel)
        {
            return false;
        }

        // m_tmCach is non-null here, because a panel can only be attached through code that reads
        // cachedTransform first.
        bool isActive = gameObject.activeInHierarchy && enabled && color.a > 0;
        
        Vector3 vPos = m_tmCach.position;
        // Turning on or off always counts as a change. Movement, rotation, scale and the depth
        // flag count only while active. A change refreshes the snapshot and invalidates the cached
        // rect and block depth.
        if(m_IsChanged || m_IsActive != isActive || 
            (isActive && (m_IsUpdateDepth || m_vPos != vPos || m_qRot != m_tmCach.rotation || m_vScale != m_tmCach.lossyScale)))
        {
            m_IsUpdateDepth = false;
            m_IsActive = isActive;
            m_vPos = vPos;
            m_qRot = m_tmCach.rotation;
            m_vScale = m_tmCach.lossyScale;
            m_IsGetRect = true;
            m_IsBlockUpdate = true;
            return true;
        }

        // Even without a change, missing panel-space vertices, or a count out of step with
        // m_listVerts, request an update so TransformVerts can run again.
        if(null == m_listRtpVerts || m_listRtpVerts.Count == 0 || m_listRtpVerts.Count != m_listVerts.Count)
        {
            return true;
        }

        return false;
    }
    public virtual void MakePixelPerfect()
    {
        // The world scale is rounded to whole numbers and then divided by the parent's world
        // scale, which gives an integer world scale.
        Vector3 vLocalScale = cachedTransform.lossyScale;
        int nLocalScaleX = Mathf.RoundToInt(vLocalScale.x);
        int nLocalScaleY = Mathf.RoundToInt(vLocalScale.y);

        vLocalScale = (null != cachedTransform.parent) ? cachedTransform.parent.lossyScale : Vector3.one;
        // A parent scale near zero is treated as 1 so the division below stays finite.
        if (0.00001f >= Mathf.Abs(vLocalScale.x))
        {
            vLocalScale.x = 1.0f;
        }

        if (0.00001f >= Mathf.Abs(vLocalScale.y))
        {
            vLocalScale.y = 1.0f;
        }

        // Example: a world scale of (99.6, 50.2) under a parent of (2,2) rounds to (100,50), so
        // the local scale becomes (50,25) and z is forced to 1.
        vLocalScale.x = (float)nLocalScaleX / vLocalScale.x;
        vLocalScale.y = (float)nLocalScaleY / vLocalScale.y;
        vLocalScale.z = 1.0f;
        
        cachedTransform.localScale = vLocalScale;

        Vector3 vPos = cachedTransform.localPosition;
        // Rounds the local position, which is in the parent's units rather than world pixels.
        vPos.x = Mathf.RoundToInt(vPos.x);
        vPos.y = Mathf.RoundToInt(vPos.y);
        cachedTransform.localPosition = vPos;
    }

    public void Rebuild(Vector3 pivotOffset)
    {
        if (null == m_listVerts)
        {
            m_listVerts = new List<Vector3>();
        }
        else
        {
            m_listVerts.Clear();
        }

        if (null == m_listUVs)
        {
            m_listUVs = new List<Vector2>();
        }
        else
        {
            m_listUVs.Clear();
        }

        if (null == m_listUVs2)
        {
            m_listUVs2 = new List<Vector2>();
        }
        else
        {
            m_listUVs2.Clear();
        }

        if (null == m_listColors)
        {
            m_listColors = new List<Color32>();
        }
        else
        {
            m_listColors.Clear();
        }

        // Clearing the panel-space list means Fill emits nothing until TransformVerts runs, and
        // IsChangedTransform keeps reporting a change meanwhile.
        if (null != m_listRtpVerts)
        {
            m_listRtpVerts.Clear();
        }

        // OnFill must add the same number of verts, uvs and cols. uvs2 must be empty or the same
        // length again, because Fill indexes all of them in parallel.
        OnFill(m_listVerts, m_listUVs, m_listColors, m_listUVs2);
        for (int i = 0, icnt = m_listVerts.Count; i < icnt; ++i)
        {
            // The pivotOffset argument, not the property, is added to every local vertex after
            // filling.
            m_listVerts[i] += pivotOffset;
        }
    }

    public void Fill(SIXList<Vector3> verts, SIXList<Vector2> uvs, SIXList<Color32> cols, SIXList<Vector2> uvs2)
    {
        // Emits only vertices that TransformVerts has produced. uvs2 entries are added only when
        // that list is non-empty, so uvs2 may stay empty.
        if (null != m_listRtpVerts && 0 < m_listRtpVerts.Count)
        {
            for (int i = 0, icnt = m_listRtpVerts.Count; i < icnt; ++i)
            {
                verts.Add(m_listRtpVerts[i]);
                uvs.Add(m_listUVs[i]);
                if (0 < m_listUVs2.Count)
                {
                    uvs2.Add(m_listUVs2[i]);
                }
                cols.Add(m_listColors[i]);
            }
        }
    }

    public virtual void TransformVerts(Matrix4x4 widgetToPanel)
    {
        if (null == m_listRtpVerts)
        {
            m_listRtpVerts = new List<Vector3>();
        }
        else
        {
            m_listRtpVerts.Clear();
        }

        if (null != m_listVerts && 0 < m_listVerts.Count)
        {
            for (int i = 0; i < m_listVerts.Count; ++i)
            {
                Vector3 vVertex = m_listVerts[i];
                // MultiplyPoint3x4 applies rotation, scale and translation but no projection. The
                // original z is kept, so the z of each vertex does not change under the matrix.
                Vector3 vTransPos = widgetToPanel.MultiplyPoint3x4(vVertex);
                vTransPos.z = vVertex.z;
                m_listRtpVerts.Add(vTransPos);
            }
        }
    }

    public void SetBlockPos(string strCollision)
    {
        // Encoding.Default turns each character into bytes. A string shorter than blockSize *
        // blockSize bytes makes the loop below index past the array and throw.
        byte[] szBlockSize = Encoding.Default.GetBytes(strCollision);

        m_IsBlockRect = true;
        m_szBlockRect = szBlockSize;
        m_ptBlockSize.x = (float)0.0f;
        m_ptBlockSize.y = (float)0.0f;
        m_ptAllBlockSize.x = (float)0.0f;
        m_ptAllBlockSize.y = (float)0.0f;
        for (int y = 0; y < blockSize; ++y)
        {
            for (int x = 0; x < blockSize; ++x)
            {
                // m_ptBlockSize is the bounding size of the '1' cells, and m_ptAllBlockSize is
                // that of every cell other than '0'. Example with blockSize 4: '1' at (0,0) and
                // (0,1) plus another character at (1,0) give (1,2) and (2,2).
                if (m_szBlockRect[x + y * blockSize] != '0')
                {
                    if (m_szBlockRect[x + y * blockSize] == '1')
                    {
                        m_ptBlockSize.x = Mathf.Max(m_ptBlockSize.x, x + 1);
                        m_ptBlockSize.y = Mathf.Max(m_ptBlockSize.y, y + 1);
                    }
                    m_ptAllBlockSize.x = Mathf.Max(m_ptAllBlockSize.x, x + 1);
                    m_ptAllBlockSize.y = Mathf.Max(m_ptAllBlockSize.y, y + 1);
                }
            }
        }
    }

    public bool SetBlockDepth()
    {
        if (m_IsBlockUpdate)
        {
            m_IsBlockUpdate = false;

            // Block depth is the sum of the cell coordinates, so cells on the same diagonal share
            // a depth. Example: cell (3,5) gives 8. The cast truncates toward zero.
            m_ptSelBlock = EVDAZOIsoMetric.GetPixel2Sel(tileSize, position);
            m_nBlockDepth = (int)(m_ptSelBlock.x + m_ptSelBlock.y);

            // Adjustments from SetBlockDepthCheck are reset only when the depth is recomputed.
            m_nBlockDepthIn = -1;

            // With no footprint given, the default is one '1' cell at the origin, with both sizes
            // 1 by 1.
            if (null == m_szBlockRect)
            {
                m_szBlockRect = new byte[blockSize * blockSize];
                for (int i = 1; i < m_szBlockRect.Length; ++i)
                {
                    m_szBlockRect[i] = (byte)'0';
                }
                m_szBlockRect[0] = (byte)'1';

                m_ptBlockSize.x = (float)1.0f;
                m_ptBlockSize.y = (float)1.0f;
                m_ptAllBlockSize.x = (float)1.0f;
                m_ptAllBlockSize.y = (float)1.0f;
            }
        }

        // True when the whole footprint covers more than two cells in area. Example: 2x2 gives 4,
        // which is true, while 1x2 gives 2, which is false.
        return 2.0f < (m_ptAllBlockSize.x * m_ptAllBlockSize.y);
    }
    /// <summary>
    /// This needs m_szBlockRect, so SetBlockDepth must have run first. Widgets are looked up by
    /// dictionary key, and the keys are treated as block depths.
    /// </summary>
    public void SetBlockDepthCheck(Dictionary<int, List<EVDAZOLayerWidget>> hashWidgets)
    {
        List<EVDAZOLayerWidget> listWidgets;
        for (int x, y = 0; y < m_ptBlockSize.y; ++y)
        {
            for (x = 0; x < m_ptBlockSize.x; ++x)
            {
                // The origin cell is the widget's own position and is never compared.
                if (0 == x && 0 == y)
                {
                    continue;
                }
                int nIndex = x + y * EVDAZOLayerWidget.blockSize;
                if (m_szBlockRect[nIndex] != (byte)'1')
                {
                    continue;
                }
                int nBlockPosX = (int)(m_ptSelBlock.x + x);
                int nBlockPosY = (int)(m_ptSelBlock.y + y);
                int nBlockDepth = nBlockPosX + nBlockPosY;
                // For each other '1' cell, the code looks for widgets one diagonal earlier that
                // sit directly behind that cell along x or along y.
                if (hashWidgets.TryGetValue(nBlockDepth - 1, out listWidgets))
                {
                    for (int i = 0; i < listWidgets.Count; ++i)
                    {
                        EVDAZOLayerWidget item = listWidgets[i];
                        // A widget is adjusted at most once per pass, because its m_nBlockDepthIn
                        // is no longer -1 afterwards.
                        if (this == item || 
                            -1 != item.m_nBlockDepthIn)
                        {
                            continue;
                        }

                        if (nBlockPosX == item.m_ptSelBlock.x && item.m_ptSelBlock.y == nBlockPosY - 1 ||
                            nBlockPosY == item.m_ptSelBlock.y && item.m_ptSelBlock.x == nBlockPosX - 1 )
                        {
                            // swap
                            item.m_nBlockDepthIn = item.m_nBlockDepth;
                            // Example: this widget at (2,2), depth 4, with cell (0,1) checks
                            // (2,3), depth 5. An item at (1,3), depth 4, matches. It gets In 4 and
                            // depth 4, and this widget gets In 5, so it sorts after the item.
                            item.m_nBlockDepth = this.m_nBlockDepth;
                            m_nBlockDepthIn = Mathf.Max(m_nBlockDepthIn, item.m_nBlockDepthIn + 1);
                        }
                    }
                }
            }
        }
    }

    protected void _CreatePanel()
    {
        // An inactive GameObject keeps whatever panel state it had.
        if (!gameObject.activeSelf)
        {
            return;
        }

        // m_tmParentPanel is written only below. A panel whose cached transform differs from the
        // one recorded at the last lookup, including one assigned through the panel setter, is
        // unregistered and replaced by a new lookup.
        if (null != m_Panel && m_Panel.cachedTransform != m_tmParentPanel)
        {
            m_Panel.RemoveWidget(this);
            if (m_Panel.cachedTransform != m_tmParentPanel)
            {
                // remove panel
                EVDAZOLayerPanel findPanel = GetComponent<EVDAZOLayerPanel>();
                // Removes an EVDAZOLayerPanel component on the widget's own GameObject, if there
                // is one, using DestroyImmediate.
                if (null != findPanel)
                {
                    DestroyImmediate(findPanel);
                }
            }
            m_Panel = null;
        }

        if (null == m_Panel)
        {
            m_Panel = EVDAZOLayerPanel.Find(cachedTransform);
            m_tmParentPanel = (null != m_Panel) ? m_Panel.transform : null;
            if (null != m_Panel)
            {
                m_Panel.AddWidget(this);
            }
            // The geometry is marked dirty even when no panel is found.
            m_IsChanged = true;
        }
    }

    protected void _UpdateBoxCollider()
    {
        Collider collider = GetComponent<Collider>();
        BoxCollider boxCollider = collider as BoxCollider;
        if (null != boxCollider)
        {
            Vector2 vPivotOffset = pivotOffset;
            // Centres a unit box on the rect that the pivot describes. Example: Center (-0.5,0.5)
            // gives (0,0), and TopLeft (0,0) gives (0.5,-0.5). Other collider types are left
            // alone.
            boxCollider.center = new Vector3(0.5f + vPivotOffset.x, vPivotOffset.y - 0.5f, 0.0f);
        }
    }

    Vector3 _GetPosRound(Vector3 vPos)
    {
        // Rounds x and y, leaving z unchanged.
        vPos.x = Mathf.Round(vPos.x);
        vPos.y = Mathf.Round(vPos.y);
        return vPos;
    }

    #region Sort
    /// <summary>
    /// Sorts ascending by block depth, then by the adjustment from SetBlockDepthCheck, then falls
    /// back to screen position.
    /// </summary>
    public static int CompareBlockFunc(EVDAZOLayerWidget left, EVDAZOLayerWidget right)
    {
        if (left == right) return 0;

        if (left.m_nBlockDepth > right.m_nBlockDepth) return 1;
        if (left.m_nBlockDepth < right.m_nBlockDepth) return -1;

        if (left.m_nBlockDepthIn > right.m_nBlockDepthIn) return 1;
        if (left.m_nBlockDepthIn < right.m_nBlockDepthIn) return -1;

        return EVDAZOLayerWidget.ComparePosFunc(left, right);
    }

    public static int ComparePosFunc(EVDAZOLayerWidget left, EVDAZOLayerWidget right)
    {
        if (left == right) return 0;

        int nCmp = 0;
        Vector3 v3LeftPos = left.position;
        Vector3 v3RightPos = right.position;
        // 레이어 낮을수록 아래
        if (v3LeftPos.y < v3RightPos.y) return 1;
        if (v3LeftPos.y > v3RightPos.y) return -1;

        nCmp = EVDAZOLayerWidget.CompareDepthFunc(left, right);
        if (0 == nCmp)
        {
            // At equal y and depth, higher x comes first, and m_nIndex ascending is the last
            // tie-breaker.
            if (v3LeftPos.x < v3RightPos.x) return 1;
            if (v3LeftPos.x > v3RightPos.x) return -1;

            if (left.m_nIndex == right.m_nIndex) return 0;
            return left.m_nIndex > right.m_nIndex ? 1 : -1;
        }

        return nCmp;
    }
    public static int CompareDepthFunc(EVDAZOLayerWidget left, EVDAZOLayerWidget right)
    {
        // Sorts ascending by depth, then by m_nSortingOrder.
        if (left.depth == right.depth)
        {
            if (left.m_nSortingOrder == right.m_nSortingOrder)
            {
                return 0;
            }

            return left.m_nSortingOrder > right.m_nSortingOrder ? 1 : -1;
        }
        return left.depth > right.depth ? 1 : -1;
    }

    public static void SetParent(EVDAZOLayerPanel panel, EVDAZOLayerWidget widget)
    {
        // Reading widget.panel runs _CreatePanel first. Assigning null before the new panel
        // unregisters the widget from its old panel, which the setter does not do for a non-null
        // value.
        if (null == widget || widget.panel == panel)
        {
            return;
        }
        widget.panel = null;
        widget.panel = panel;
    }
    #endregion // Sort


    protected virtual void OnStart()
    {
    }

    /// <summary>
    /// Called by IsPanelUpdate only for non-static panels. Return true to request an update on
    /// every such check.
    /// </summary>
    public virtual bool OnUpdate()
    {
        return false;
    }

    /// <summary>
    /// Add geometry in widget-local space. Rebuild adds the pivot offset afterwards, and the list
    /// lengths must match as Fill expects.
    /// </summary>
    public virtual void OnFill(List<Vector3> verts, List<Vector2> uvs, List<Color32> cols, List<Vector2> uvs2)
    {
    }
}
