/*
 * Base for UI elements that register with a panel found up the hierarchy and hand it geometry and
 * flags. CreatePanel, run from Update and the panel getter, joins a panel only once a material
 * exists, and re-registers when the panel's transform no longer matches the recorded one. Setters
 * raise the changed flag, which on a static panel sets the node's change and visibility flags and
 * reports the material and z-order; IsPanelUpdate returns and clears it. OnEnable leaves a pending
 * notice that Update delivers, while OnDisable reports at once and forgets the panel.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// UGUI: 基类
/// </summary>
public class QUADELORWidget : MonoBehaviour
{
    /// <summary>
    /// anchor positioning.
    /// 便利用的类型适用枚举值。
    /// </summary>
    public enum E_PIVOT
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight,
        Custom,
    }

    /// <summary>时间的缩放率</summary>
    public static float TIME_SCALE = 1.0f;

    [SerializeField]
    Material m_material = null;                      // UI上使用的材质
    [SerializeField]
    Color32 m_color32 = new Color32(255, 255, 255, 255); // 色。
    [SerializeField]
    int m_nDepth = 0;                                   // UI的深度值。
    [SerializeField]
    E_PIVOT m_ePivot = E_PIVOT.Center;                  // 基准点。
    /// <summary>
    /// Fraction of width and height added to the position to get the rect corner; the pivot setter
    /// fills it, e.g. Center gives (-0.5, 0.5).
    /// </summary>
    [SerializeField]
    Vector2 m_ptOffset = new Vector2(-0.5f, 0.5f);      // 基准点的偏移值。

    /// <summary>
    /// When set, the material getter returns it instead of m_material.
    /// </summary>
    protected Material m_matInst = null;				// Material的面板插入
    /// <summary>
    /// Node whose flags changedFlag writes on a static panel; assigned through the node property.
    /// </summary>
    protected QUADELORNode m_node = null;
    protected Transform m_tmCach = null;                // 缓存的Transform
    /// <summary>
    /// Panel transform recorded on registration; a later mismatch makes CreatePanel re-register.
    /// </summary>
    protected Transform m_tmParent = null;              // 所属面板的Transform
    /// <summary>
    /// Texture cached from the material; reset whenever material is set and refilled lazily by
    /// mainTexture.
    /// </summary>
    protected Texture2D m_Texture = null;
    protected QUADELORPanel m_uiPanel = null;

    /// <summary>
    /// Scales alpha only in colorResult; the stored colour keeps its own alpha.
    /// </summary>
    protected float m_fAlphaRate = 1.0f;               // α值反映率
    protected Rect m_rcWidget = new Rect();             // UI图形的矩形
    /// <summary>
    /// Captured in Awake; OnEnable runs Update immediately only in play mode.
    /// </summary>
    protected bool m_IsPlayMode = true;                // 是否为游戏动作模式
    /// <summary>
    /// Set by OnEnable, cleared by OnDisable or by the next Update once the panel has been
    /// notified.
    /// </summary>
    private bool m_IsEnable = false;
    /// <summary>
    /// Starts true, so the first IsPanelUpdate reports a change.
    /// </summary>
    private bool m_IsChanged = true;				    // 变更的标志

    /// <summary>
    /// 常用到的色。
    /// </summary>
    public Color32 color
    {
        get
        {
            return m_color32;
        }

        set
        {
            // Compared channel by channel, so an identical colour raises no change.
            if(value.r != m_color32.r ||
               value.g != m_color32.g ||
               value.b != m_color32.b ||
               value.a != m_color32.a)
            {
                m_color32 = value;
                changed = true;
            }
        }
    }

	/// <summary>最终的色</summary>
	public Color32 colorResult
	{
		get
		{
			// A rate of exactly 1 returns the colour untouched; otherwise it goes through float
			// Color, e.g. alpha 200 at rate 0.5 comes back as about 100.
			if (1.0f == m_fAlphaRate)
				return m_color32;

			Color color = m_color32;
			color.a *= m_fAlphaRate;

			return color;
		}
	}

    /// <summary>α值。</summary>
    public virtual byte alpha
    {
        set
        {
            byte alpha = value;

            if (alpha != m_color32.a)
            {
                m_color32.a = alpha;
                changed = true;
            }
        }
    }

    /// <summary>α值的反映率</summary>
    public virtual float alphaRate
	{
		get { return m_fAlphaRate; }
		set
		{
			if (m_fAlphaRate != value)
			{
				m_fAlphaRate = value;
				changed = true;
			}
		}
	}

    /// <summary>
    /// 基点值。
    /// </summary>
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
                changed = true;
                // Horizontally, middle columns give -0.5, right -1 and left 0; vertically, middle
                // rows give 0.5, bottom 1 and top 0, the factors rect multiplies width and height
                // by. Custom leaves the offset unchanged.
                if (m_ePivot == E_PIVOT.Top || m_ePivot == E_PIVOT.Center || m_ePivot == E_PIVOT.Bottom)
                {
                    m_ptOffset.x = -0.5f;
                }
                else if (m_ePivot == E_PIVOT.TopRight || m_ePivot == E_PIVOT.Right || m_ePivot == E_PIVOT.BottomRight)
                {
                    m_ptOffset.x = -1.0f;
                }
                else if (E_PIVOT.TopLeft == m_ePivot || m_ePivot == E_PIVOT.Left || m_ePivot == E_PIVOT.BottomLeft)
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
                else if (E_PIVOT.TopLeft == m_ePivot || m_ePivot == E_PIVOT.Top || m_ePivot == E_PIVOT.TopRight)
                {
                    m_ptOffset.y = 0.0f;
                }
            }
        }
    }

    /// <summary>
    /// 支点的偏移值。
    /// </summary>
    public Vector2 offset
    {
        get
        {
            return m_ptOffset;
        }
        set
        {
            if(m_ptOffset != value)
            {
                m_ptOffset = value;
                changed = true;
            }
        }
    }

    /// <summary>
    /// 基点的偏移值
    /// </summary>
    public virtual Vector2 pivotOffset
    {
        // Reads and writes the same field as offset; being virtual, a derived class may replace
        // it.
        get
        {
            return m_ptOffset;
        }
        set
        {
            if (m_ptOffset != value)
            {
                m_ptOffset = value;
                changed = true;
            }
        }
    }

    /// <summary>
    /// 确保UI的优先度。
    /// </summary>
    public int depth
    {
        get
        {
            return m_nDepth;
        }
        set
        {
            if(value != m_nDepth)
            {
                m_nDepth = value;

                // Depth changes reach the panel through MarkDepthAsChanged without raising
                // changed; reading panel here may itself register the widget.
                if (null != panel)
                {
                    panel.MarkDepthAsChanged(m_material);
                }
            }
        }
    }

    /// <summary>
    /// 该实例缓存了Transform。
    /// </summary>
    public Transform cachedTransform
    {
        get
        {
            if(null == m_tmCach)
            {
                m_tmCach = transform;
            }

            return m_tmCach;
        }
    }

    /// <summary>
    /// UI图形管理的Material。
    /// 变更Material会导致会导致无效的缓冲和重建。
    /// </summary>
    public Material material
    {
        get
        {
			return (null != m_matInst) ? m_matInst : m_material;
        }

        set
        {
            if(value != m_material)
            {
                // Before the swap, the outgoing material is reported to the panel, and on a static
                // z-ordered panel the widget is added to z-order; the new material reaches a
                // static panel later through changed.
                if(null != m_uiPanel && m_uiPanel.isStatic && m_uiPanel.isZOrder && null != m_material)
                {
                    m_uiPanel.AddZOrder(this);
                }

                if (null != m_uiPanel)
                {
                    m_uiPanel.MarkMaterialAsChanged(m_material);
                }

                m_material = value;

                // The cache becomes null when the new material is null or its main texture is not
                // a Texture2D.
                m_Texture = (null != m_material) ? m_material.mainTexture as Texture2D : null;

                // Scale and position are snapped to whole units, then a change is raised.
                MakePixelPerfect();
                changed = true;
            }
        }
    }

    /// <summary>
    /// 用于图形的纹理。
    /// </summary>
    public virtual Texture2D mainTexture
    {
        get
        {
            // Filled lazily from the material getter, so an instance material takes priority.
            if (null == m_Texture)
            {
                Material mat = material;

                if (null != mat)
                {
                    m_Texture = mat.mainTexture as Texture2D;
                }
            }

            return m_Texture;
        }

        set
        {
            if (m_Texture != value)
            {
                m_Texture = value;

                // Writing the texture changes the material object's mainTexture, which every
                // renderer using that same material object sees.
                if(null != material)
                {
                    material.mainTexture = m_Texture;
                }

                changed = true;
            }
        }
    }

    /// <summary>
    /// 参照Widget所属的Panel。
    /// </summary>
    public QUADELORPanel panel
    {
        get 
        {
            // Reading panel runs CreatePanel, so it can register the widget as a side effect.
            CreatePanel();
            return m_uiPanel;
        }
    }

    /// <summary>
    /// 可映入区域。
    /// 实际就是指Screen的大小。
    /// </summary>
    [System.Obsolete("Use 'relativeSize' instead")]
    public Vector2 visibleSize { get { return relativeSize; } }

    /// <summary>
    /// Table of original Widget sizes and maximum visible sizes of widgets.
    /// </summary>
    public virtual Vector2 relativeSize { get { return Vector2.one; } }

	/// <summary>
	/// 是否有变更和重构
	/// </summary>
	public bool changed
	{
        get { return m_IsChanged; }
        set
		{
            m_IsChanged = value;
            changedFlag = value;
		}
	}

    /// <summary>
    /// 是否有变更和重构的「标志」类型
    /// </summary>
    public bool changedFlag
	{
		set
        {
            if(null != m_uiPanel && m_uiPanel.isStatic && m_uiPanel.gameObject.activeInHierarchy && null != m_node)
            {
                int visiable = (m_uiPanel.IsVisible(this)) ? 1 : 0;
                m_node.changeFlag = 1;
                m_node.visibleFlag = visiable;

                if(null != m_material)
                {
                    m_uiPanel.AddZOrder(this);
                    m_uiPanel.MarkMaterialAsChanged(material);
                }
            }
        }
	}

    /// <summary>QUADELORNode</summary>
    public QUADELORNode node
    {
        get
        {
            return m_node;
        }

        set
        {
            m_node = value;
        }
    }

	/// <summary>
	/// 地图上的矩形。返回的是以锚点为中心的矩形。
	/// </summary>
	public virtual Rect rect { get {
		// Size is relativeSize times world scale, and the corner is the world position plus size
		// times offset; e.g. 100 by 40 with offset (-0.5, 0.5) at the origin gives x -50, y 20.
		Vector2 si = relativeSize;
		m_rcWidget.width  = si.x * cachedTransform.lossyScale.x;
		m_rcWidget.height = si.y * cachedTransform.lossyScale.y;
		m_rcWidget.x = cachedTransform.position.x + m_rcWidget.width * m_ptOffset.x;
		m_rcWidget.y = cachedTransform.position.y + m_rcWidget.height * m_ptOffset.y;
		return m_rcWidget;
		}}

	public virtual Rect rectLocal { get {
		// Same as rect but sized by local scale, while still placed at the world position.
		Vector2 si = relativeSize;
		m_rcWidget.width = si.x * cachedTransform.localScale.x;
		m_rcWidget.height = si.y * cachedTransform.localScale.y;
		m_rcWidget.x = cachedTransform.position.x + m_rcWidget.width * m_ptOffset.x;
		m_rcWidget.y = cachedTransform.position.y + m_rcWidget.height * m_ptOffset.y;
		return m_rcWidget;
		}
	}

	public static int CompareFunc (QUADELORWidget left, QUADELORWidget right)
	{
		// Fits Comparison of widgets, ordering by ascending depth; equal depths give 0.
		if (left.m_nDepth > right.m_nDepth) return 1;
		else if (left.m_nDepth < right.m_nDepth) return -1;
		return 0;
	}

    /// <summary>
	/// 要执行初始化，因此有必要修改它。
	/// </summary>
	void Start()
    {
        // OnStart runs for derived classes first, then one Update so the widget registers and
        // delivers any pending enable notice.
        OnStart();
        Update();
    }

    /// <summary>
    /// Update处理。
    /// </summary>
    public virtual void Update()
    {
        // CreatePanel runs every frame, so moving under another panel is noticed.
        CreatePanel();

        if (m_IsEnable)
        {
            if (null != m_uiPanel)
            {
                // A static panel goes through changed; a non-static one is told directly about
                // z-order and the material.
                if (m_uiPanel.isStatic)
                {
                    changed = true;
                }
                else if (null != m_material)
                {
                    m_uiPanel.AddZOrder(this);
                    m_uiPanel.MarkMaterialAsChanged(m_material);
                }
            }

            // The pending flag is cleared so the notice is sent once per enable.
            m_IsEnable = false;
        }
    }

    public virtual void Awake()
    {
        m_IsPlayMode = Application.isPlaying;
    }

    public virtual void OnEnable()
    {
        m_IsEnable = true;

        // With no valid manager, or while it is loading, the notice waits for the regular Update.
        if (!QUADELORMgr.IsValid() || QUADELORMgr.Inst.load)
        {
            return;
        }

        if (m_IsPlayMode)
        {
            Update();
        }
    }

    public virtual void OnDisable()
    {
        m_IsEnable = false;

        if (null == m_uiPanel)
        {
            // Look up the panel when none is cached, so the disable is still reported.
            m_uiPanel = QUADELORPanel.Find(cachedTransform, false);
        }

        if (null != m_uiPanel)
        {
            if (m_uiPanel.isStatic)
            {
                // The node is hidden before changed is raised; when the panel is active in the
                // hierarchy, changedFlag then rewrites visibility from the panel.
                if (null != node)
                {
                    node.visibleFlag = 0;
                }

                changed = true;

                if (m_uiPanel.isZOrder && null != m_material)
                {
                    m_uiPanel.AddZOrder(this);
                    m_uiPanel.MarkMaterialAsChanged(m_material);
                }
            }
            else if (null != m_material)
            {
                m_uiPanel.AddZOrder(this);
                m_uiPanel.MarkMaterialAsChanged(m_material);
            }

            // Forget the panel, so the next CreatePanel looks it up again.
            m_uiPanel = null;
        }
    }

    /// <summary>
    /// 在程序终止时消除这个对象时执行这个处理
    /// </summary>
    void OnDestroy()
    {
        RemovePanel();
    }

    /// <summary>
    /// 创建一个面板
    /// </summary>
    void CreatePanel()
    {
        // Inactive objects neither register nor re-check their panel.
        if (!gameObject.activeSelf)
        {
            return;
        }

        if (null != m_uiPanel)
        {
            Transform parent = m_uiPanel.cachedTransform;

            // A mismatch means the panel's transform differs from the one recorded at
            // registration, so the widget leaves it; any panel component on this object is
            // destroyed at once.
            if (parent != m_tmParent)
            {
                m_uiPanel.RemoveWidget(this);

                if(parent != m_tmParent)
                {
                    QUADELORPanel pPanel = GetComponent<QUADELORPanel>();

                    if (null != pPanel)
                    {
                        DestroyImmediate(pPanel);
                    }
                }

                m_uiPanel = null;
            }
        }

        // Registration needs a material; a widget without one stays without a panel.
        if(null == m_uiPanel && null != m_material)
        {
            m_uiPanel = QUADELORPanel.Find(cachedTransform);
            m_tmParent = (null != m_uiPanel) ? m_uiPanel.cachedTransform : null;
            m_uiPanel.AddWidget(this);
            changed = true;
        }
    }

    /// <summary>
    /// 用于面板的更新。
    /// </summary>
    public bool IsPanelUpdate()
    {
        if(null == material)
        {
            return false;
        }

        // The non-short-circuit or runs OnUpdate even when the flag is already set; the flag is
        // then cleared, so each change is reported once.
        bool bModify = OnUpdate() | m_IsChanged;

        m_IsChanged = false;

        return bModify;
    }

    /// <summary>
    /// 从面板中移除
    /// </summary>
    public void RemovePanel()
    {
        // Uses the cached panel, otherwise looks one up, so a widget that never cached a panel can
        // still be removed.
        QUADELORPanel pWork = m_uiPanel;

        if(null == pWork)
        {
            pWork = QUADELORPanel.Find(cachedTransform, false);
        }

        if(null != pWork)
        {
            pWork.RemoveWidget(this);
        }
    }

    /// <summary>
    /// 按照它的大小移动到像素配合的缩放。
    /// </summary>
    public virtual void MakePixelPerfect()
    {
        // Scale x and y are rounded to whole numbers and z set to 1, and the position is rounded
        // too.
        Vector3 scale = cachedTransform.localScale;
        int nX = Mathf.RoundToInt(scale.x);
        int nY = Mathf.RoundToInt(scale.y);
        scale.x = nX;
        scale.y = nY;
        scale.z = 1.0f;
        cachedTransform.localScale = scale;

        Vector3 pos = cachedTransform.localPosition;
        pos.x = Mathf.RoundToInt(pos.x);
        pos.y = Mathf.RoundToInt(pos.y);

        // Odd sizes get a half-unit shift, e.g. scale 3 at x 10.2 gives x 10.5; a negative odd
        // size leaves remainder -1 and gets no shift.
        if(1 == nX % 2) pos.x += 0.5f;
        if(1 == nY % 2) pos.y -= 0.5f;

        cachedTransform.localPosition = pos;
    }

    /// <summary>
	/// Allow inherited classes to perform modifications after OnStart is called.
	/// </summary>
	protected virtual void OnStart() { }

	/// <summary>
	/// Allow inherited classes to perform modifications. Returns whether something was changed.
	/// </summary>
	public virtual bool OnUpdate() { return false; }

	/// <summary>
	/// Fill the geometry.
	/// </summary>
	public virtual void OnFill (List<Vector3> verts, List<Vector2> uvs, List<Color32> cols) { }

    /// <summary>
    /// 使用图像调整的窗口大小式缩放玻璃
    /// </summary>
    public static void ReSizeImage(QUADELORImage uiImage, Vector2 ptSize)
    {
        // Sprite size is measured against the texture size times the atlas texture scale, and the
        // result of GetScaleRate with the target size replaces the scale set by MakePixelPerfect.
        if (null == uiImage.sprite)
        {
            return;
        }

        Texture2D tex2D = uiImage.mainTexture;
        uiImage.MakePixelPerfect();
        uiImage.cachedTransform.localScale = EVDAZOMath.GetScaleRate(uiImage.sprite.GetSize((int)(tex2D.width * uiImage.atlas.ptTexScale.x), (int)(tex2D.height * uiImage.atlas.ptTexScale.y)), ptSize);
    }

    /// <summary>
    /// 使用图像调整的窗口大小式缩放玻璃
    /// </summary>
    public static void ReSizeImageGreat(QUADELORImage uiImage, Vector2 ptSize)
    {
        if (null == uiImage.sprite)
        {
            return;
        }

        Texture2D tex2D = uiImage.mainTexture;
        uiImage.MakePixelPerfect();
        // Same steps as ReSizeImage, with GetScaleGreatRate in place of GetScaleRate.
        uiImage.cachedTransform.localScale = EVDAZOMath.GetScaleGreatRate(uiImage.sprite.GetSize((int)(tex2D.width * uiImage.atlas.ptTexScale.x), (int)(tex2D.height * uiImage.atlas.ptTexScale.y)), ptSize);
    }

    /// <summary>
    /// 使用图像调整的窗口大小式缩放玻璃
    /// </summary>
    public static void ReSizeImage(QUADELORTexture uiImage, Vector2 ptSize, bool IsLowMode)
    {
        Texture2D tex2D = uiImage.mainTexture;

        // Without a texture the scale is left unchanged.
        if (null == tex2D)
        {
            return;
        }

        uiImage.MakePixelPerfect();
        // Low mode doubles the texture's width and height before the scale is computed, e.g. 256
        // by 128 counts as 512 by 256.
        uiImage.cachedTransform.localScale = EVDAZOMath.GetScaleRate(new Vector2(tex2D.width * (IsLowMode ? 2.0f : 1.0f), tex2D.height * (IsLowMode ? 2.0f : 1.0f)), ptSize);
    }
}
