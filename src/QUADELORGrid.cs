/*
 * Positions this object's children on a grid of cells, then shifts the whole block so the chosen
 * pivot sits at the parent's origin. Setters that change the layout raise m_IsReposition so Update
 * lays the grid out again on the next frame. The sort and pivot setters and Awake lay it out at
 * once. Reposition walks the children in name order or in index order. It keeps its cursor (m_nX,
 * m_nY, m_nCheckCount, m_ptSize, m_ptExtent) in fields, so an index-order call with a nonzero
 * start continues where the last call stopped. Cells are fixed size or, with unknownSize, measured
 * per child, and a static owning panel is flagged to rebuild afterwards.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[AddComponentMenu("SIX/UI/Grid")]
/// <summary>
/// 格子排列方式
/// 常規排序
/// UnknownSize未知大小
/// </summary>
[ExecuteInEditMode]
public class QUADELORGrid : MonoBehaviour
{
    /// <summary>
    /// [Public]列舉型態	格子排列枚舉
    /// </summary>
    public enum E_ARRANGEMENT
    {
        /// <summary>
        /// Fills each column top to bottom with count cells, then starts the next column to the
        /// right; with count 3 the fourth child lands at (cellWidth, 0).
        /// </summary>
        Horizontal,
        /// <summary>
        /// Fills each row left to right with count cells, then starts the next row below it.
        /// </summary>
        Vertical,
    }

    /// <summary>
    /// [Public]列舉型態	格子對齊枚舉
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
        /// <summary>
        /// Matches no case in Reposition's switch, so it leaves the children unshifted, the same as
        /// TopLeft; it is also the default pivot.
        /// </summary>
        Total,
    }

	// Direction along which the cells will be automatically positioned
    [SerializeField]
    private E_ARRANGEMENT m_eArrangement;        // 排列模式
    // 格子總數 (each row or column holds at most this many cells)
    [SerializeField]
    private int m_nCount = 1;                    // 限制值
    // Width of all the cells
    [SerializeField]
    private float m_fCellWidth = 200f;           // 格子寬
    // Height of all the cells
    [SerializeField]
    private float m_fCellHeight = 200f;          // 格子高
    // Should the cells be repositioned alphabetically on Awake()?
    [SerializeField]
    private bool m_IsSort = false;               // 排序
	// Some widgets may have unknown sizes. Turn this option on to make the grid recalculate grid size and reposition as they change.
    [SerializeField]
    private bool m_IsUnknownSize = false;        // 未知大小
    // Whether children will be hidden or just disabled
    [SerializeField]
    private bool m_IsHideInactive = true;        // 隱藏物件
    // Where children will be positioned to
    [SerializeField]
    private E_PIVOT m_ePivot = E_PIVOT.Total;    // 對齊方式
	/// <summary>
	/// [Private]私有欄位	是否做重排設定
	/// </summary>
    private bool m_IsReposition = false;		// 是否做重新排序
	/// <summary>
	/// [Private]私有欄位	目前子物件數量紀錄用
	/// </summary>
    private int m_nChildCount = 0;				// 物件計數
	/// <summary>
	/// [Private]私有欄位	內部資料交換用
	/// </summary>
    private Vector2 m_ptSize = Vector2.zero;    // 座標大小
    private Vector2 m_ptExtent = Vector2.zero;  // the furthest m_ptSize reached, with unknown sizes
	/// <summary>
	/// [Private]私有欄位	UI面板
	/// </summary>
    private QUADELORPanel m_uiPanel = null;

    /// <summary>
    /// [Private]私有欄位	內部操作用
    /// </summary>
    private int m_nX = 0;
    /// <summary>
    /// m_nX counts completed lines and m_nY the cell within the current line; they survive between
    /// calls so a Reposition whose start is not zero appends to the cells already placed.
    /// </summary>
    private int m_nY = 0;
    /// <summary>
    /// Cells placed in the current line; when it reaches m_nCount the line wraps and this returns
    /// to zero.
    /// </summary>
    private int m_nCheckCount = 0;

    // --------------------------------------------
    // 屬性
    // --------------------------------------------
    public E_ARRANGEMENT arrangement
    {
        get { return m_eArrangement; }
        set
        {
            // Only a real change requests a new layout, and Update carries it out on the next
            // frame rather than at once.
            if (m_eArrangement != value)
            {
                m_eArrangement = value;
                m_IsReposition = true;
            }
        }
    }

    /// <summary>
    /// [Public]屬性內容	總大小(唯讀)
    /// </summary>
    public Vector2 size
    {
        get
        {
            // With unknown sizes the extent is the furthest the last Reposition reached, so it is
            // only current after a reposition.
            if (m_IsUnknownSize)
            {
                return m_ptExtent;
            }

            Vector2 pt = Vector2.zero;
            // The fixed-size extent counts whole lines and rounds a partial last line up: 7
            // children, count 3 and 200-unit cells give 600 by 600 in Horizontal. count must be
            // positive, because the integer division throws when it is zero.
            if (arrangement == E_ARRANGEMENT.Horizontal)
            {
                pt.x = m_fCellWidth * (m_nChildCount / m_nCount +
                    (m_nChildCount % m_nCount != 0 ? 1 : 0));
                pt.y = m_fCellHeight * m_nCount;
            }
            else
            {
                pt.x = m_fCellWidth * m_nCount;
                pt.y = m_fCellHeight * (m_nChildCount / m_nCount +
                    ((m_nChildCount % m_nCount) != 0 ? 1 : 0));
            }

            return pt;
        }
    }

    /// <summary>
    /// [Public]屬性內容  格子X或Y最大數量限制
    /// </summary>
    public int count
    {
        get { return m_nCount; }
        set
        {
            // count is the number of cells per line; the size getter divides by it.
            if (m_nCount != value)
            {
                m_nCount = value;
                m_IsReposition = true;
            }
        }
    }

    /// <summary>
    /// [Public]屬性內容	目前子物件數量紀錄用
    /// </summary>
    public int childCount
    {
        get { return m_nChildCount; }
        // Outside code may overwrite this; QUADELORGridRecycle stores its full item count here so
        // size covers items that have no pooled object. The next Reposition starting at zero
        // recounts it from the placed children.
        set { m_nChildCount = value; }
    }

    /// <summary>
    /// [Public]屬性內容	格子寬
    /// </summary>
    public float cellWidth
    {
        get { return m_fCellWidth; }
        set
        {
            if (m_fCellWidth != value)
            {
                m_fCellWidth = value;
                m_IsReposition = true;
            }
        }
    }

    /// <summary>
    /// [Public]屬性內容	格子高
    /// </summary>
    public float cellHeight
    {
        get { return m_fCellHeight; }
        set
        {
            if (m_fCellHeight != value)
            {
                m_fCellHeight = value;
                m_IsReposition = true;
            }
        }
    }

    /// <summary>
    /// [Public]屬性內容	是否排序
    /// </summary>
    public bool sort
    {
        get { return m_IsSort; }
        set
        {
            if (m_IsSort != value)
            {
                m_IsSort = value;
                // Unlike most setters this lays the grid out immediately instead of waiting for
                // Update.
                Reposition();
            }
        }
    }

    /// <summary>
    /// [Public]屬性內容	是否重排設定
    /// </summary>
    public bool reposition
    {
        get { return m_IsReposition; }
        set { m_IsReposition = value; }
    }

    /// <summary>
    /// [Public]屬性內容	是否隱藏物件
    /// </summary>
    public bool hideInActive
    {
        get
        {
            return m_IsHideInactive;
        }
        set
        {
            if (m_IsHideInactive != value)
            {
                m_IsHideInactive = value;
                m_IsReposition = true;
            }
        }
    }

    /// <summary>
    /// [Public]屬性內容	是否未知大小
    /// </summary>
    public bool unknownSize
    {
        get { return m_IsUnknownSize; }
        set
        {
            if (m_IsUnknownSize != value)
            {
                m_IsUnknownSize = value;
                m_IsReposition = true;
            }
        }
    }

    /// <summary>
    /// [Public]屬性內容	對齊方式
    /// </summary>
    public E_PIVOT pivot
    {
        get { return m_ePivot; }
        set
        {
            if (m_ePivot != value)
            {
                m_ePivot = value;
                // Applies the new alignment at once; the switch in Reposition turns it into an
                // offset.
                Reposition();
            }
        }
    }

    /// <summary>
    /// [Public]屬性內容	UI面板(唯讀)
    /// </summary>
    public QUADELORPanel uiPanel
    {
        get
        {
            if (null == m_uiPanel)
            {
                // Looked up once and cached; the lookup is tried again on each read while it
                // yields null.
                m_uiPanel = QUADELORPanel.Find(transform, false);
            }
            return m_uiPanel;
        }
    }

    // --------------------------------------------
    // unity 事件
    // --------------------------------------------
    void Start()
    {
    }

	void Update()
	{
        if (m_IsReposition)
        {
            // Carries out the layout requested by setters; Reposition clears the flag when it
            // finishes.
            Reposition();
        }
	}

    void Awake()
    {
        // Lays out the children as soon as the component loads.
        Reposition();
    }

    /// <summary>
    /// [System]是否相同名稱
    /// </summary>
    public static int SortByName(Transform a, Transform b)
    {
        // Uses culture-aware string.Compare rather than natural order, so "Item10" sorts before
        // "Item2".
        return string.Compare(a.name, b.name);
    }

    /// <summary>
    /// [Public]執行方法	物件重排
    /// </summary>
    public void Reposition()
    {
        // Lays out all children from the first, with the cursor and count reset.
        Reposition(0, -1);
    }
    /// <summary>
    /// [Public]執行方法	物件重排
    /// </summary>
    public void Reposition(int nBegin, int nEnd)
	{
		Transform t = transform;

        // A start of zero begins a fresh count of placed children; any other start adds to the
        // count left by the previous call.
        if (nBegin == 0)
        {
            m_nChildCount = 0;
        }

		// 是否排序
		if (sort)
		{
			// The sorted pass always covers every child and resets the cursor itself. nBegin only
			// decides whether the child count restarts, and nEnd only bounds the alignment loop
			// below.
			List<Transform> list = new List<Transform>();

			for (int i = 0; i < t.childCount; ++i)
			{
				list.Add(t.GetChild(i));
			}
			list.Sort(SortByName);

            m_ptSize.x = 0;
            m_ptSize.y = 0;
            m_ptExtent = Vector2.zero;
            m_nX = 0;
            m_nY = 0;
            m_nCheckCount = 0;

            foreach (Transform child in list)
            {
                // Inactive children are skipped only when hideInActive is set; otherwise they take
                // a cell like the rest.
                if (!child.gameObject.activeSelf && m_IsHideInactive) continue;
                m_nChildCount++;

                if (m_IsUnknownSize)
                {
                    // The measured bounds are written into the cell size fields, so after this
                    // pass cellWidth and cellHeight hold the size of the last child placed.
                    Bounds b = EVDAZOMath.CalculateRelativeWidgetBounds(child);
                    m_fCellWidth = b.size.x;
                    m_fCellHeight = b.size.y;

                    // Each child goes at the cursor, and the cursor then advances by the measured
                    // size, returning to the line start after count cells.
                    child.localPosition = new Vector3(m_ptSize.x, -m_ptSize.y, 0);
                    m_nCheckCount++;

                    if (arrangement == E_ARRANGEMENT.Horizontal)
                    {
                        if (m_nCount <= m_nCheckCount)
                        {
                            m_nCheckCount = 0;
                            m_ptSize.x += m_fCellWidth;
                            m_ptSize.y = 0;
                        }
                        else
                        {
                            m_ptSize.y += m_fCellHeight;
                        }
                    }
                    else
                    {
                        if (m_nCount <= m_nCheckCount)
                        {
                            m_nCheckCount = 0;
                            m_ptSize.y += m_fCellHeight;
                            m_ptSize.x = 0;
                        }
                        else
                        {
                            m_ptSize.x += m_fCellWidth;
                        }
                    }
                    // The cursor drops back to zero on each wrap, so this running maximum is what
                    // size and the alignment read in this mode.
                    m_ptExtent.x = Mathf.Max(m_ptExtent.x, m_ptSize.x);
                    m_ptExtent.y = Mathf.Max(m_ptExtent.y, m_ptSize.y);
                }
                else
                {
                    // Horizontal maps the line index m_nX to x and the in-line index m_nY to y,
                    // and Vertical swaps them. With count 2, Vertical and 100-unit cells, the
                    // children land at (0,0), (100,0) and (0,-100).
                    child.localPosition = arrangement == E_ARRANGEMENT.Horizontal ? 
                        new Vector3(m_fCellWidth * m_nX, -m_fCellHeight * m_nY, 0) : 
                        new Vector3(m_fCellWidth * m_nY, -m_fCellHeight * m_nX, 0);

                    // m_ptSize keeps the largest cell origin, not the far edge of the last cell:
                    // three Horizontal cells with count 1 and width 200 leave x at 400.
                    m_ptSize.x = Mathf.Max(m_ptSize.x, arrangement == E_ARRANGEMENT.Horizontal ? 
                        m_fCellWidth * m_nX : m_fCellWidth * m_nY);
                    m_ptSize.y = Mathf.Max(m_ptSize.y, arrangement == E_ARRANGEMENT.Horizontal ? 
                        m_fCellHeight * m_nY : m_fCellHeight * m_nX);

                    m_nCheckCount++;
                    if (m_nCount <= m_nCheckCount)
                    {
                        m_nY = 0;
                        m_nCheckCount = 0;
                        m_nX++;
                    }
                    else
                    {
                        m_nY++;
                    }
                }
            }
        }
        else
        { 
            // The cursor resets only for a start of zero, so a later call for a range can append
            // to the cells already placed.
            if (nBegin == 0)
            {
                m_ptSize.x = 0;
                m_ptSize.y = 0;
                m_ptExtent = Vector2.zero;
                m_nX = 0;
                m_nY = 0;
                m_nCheckCount = 0;
            }
            // -1 means through the last child; an end past the child count is also clipped by the
            // loop condition.
            if (nEnd == -1) nEnd = t.childCount;

            for (int k = nBegin; k < nEnd && k < t.childCount; ++k)
            {
                Transform child = t.GetChild(k);
                if (!child.gameObject.activeSelf && m_IsHideInactive) continue;
                m_nChildCount++;

                if (m_IsUnknownSize)
                {
                    // The measured size stays local, and the cell size fields act as a gap added
                    // after each child: a 50-high child with cellHeight 10 moves the Horizontal
                    // cursor down by 60.
                    Bounds b = EVDAZOMath.CalculateRelativeWidgetBounds(child);
                    float width = b.size.x;
                    float height = b.size.y;

                    child.localPosition = new Vector3(m_ptSize.x, -m_ptSize.y, 0);
                    m_nCheckCount++;

                    if (arrangement == E_ARRANGEMENT.Horizontal)
                    {
                        if (m_nCount <= m_nCheckCount)
                        {
                            m_nCheckCount = 0;
                            m_ptSize.x += width + m_fCellWidth;
                            m_ptSize.y = 0;
                        }
                        else
                        {
                            m_ptSize.y += height + m_fCellHeight;
                        }
                    }
                    else
                    {
                        if (m_nCount <= m_nCheckCount)
                        {
                            m_nCheckCount = 0;
                            m_ptSize.y += height + m_fCellHeight;
                            m_ptSize.x = 0;
                        }
                        else
                        {
                            m_ptSize.x += width + m_fCellWidth;
                        }
                    }
                    m_ptExtent.x = Mathf.Max(m_ptExtent.x, m_ptSize.x);
                    m_ptExtent.y = Mathf.Max(m_ptExtent.y, m_ptSize.y);
                }
                else
                {
                    child.localPosition = arrangement == E_ARRANGEMENT.Horizontal ? 
                        new Vector3(m_fCellWidth * m_nX, -m_fCellHeight * m_nY, 0) : 
                        new Vector3(m_fCellWidth * m_nY, -m_fCellHeight * m_nX, 0);

                    m_ptSize.x = Mathf.Max(m_ptSize.x, arrangement == E_ARRANGEMENT.Horizontal ? 
                        m_fCellWidth * m_nX : m_fCellWidth * m_nY);
                    m_ptSize.y = Mathf.Max(m_ptSize.y, arrangement == E_ARRANGEMENT.Horizontal ? 
                        m_fCellHeight * m_nY : m_fCellHeight * m_nX);

                    m_nCheckCount++;
                    if (m_nCount <= m_nCheckCount)
                    {
                        m_nY = 0;
                        m_nCheckCount = 0;
                        m_nX++;
                    }
                    else
                    {
                        m_nY++;
                    }
                }
            }
        }

        // align
        Vector2 align = Vector2.zero;
        // Each pivot becomes a fraction of the laid-out extent. x from 0 to -1 moves the block
        // left, and y from 0 to 1 moves it up, since cells grow downward from 0.
        switch (m_ePivot)
        {
            case E_PIVOT.TopLeft: align.x = 0; align.y = 0;
                break;

            case E_PIVOT.Top: align.x = -0.5f; align.y = 0;
                break;

            case E_PIVOT.TopRight: align.x = -1; align.y = 0;
                break;

            case E_PIVOT.Left: align.x = 0; align.y = 0.5f;
                break;

            case E_PIVOT.Center: align.x = -0.5f; align.y = 0.5f;
                break;

            case E_PIVOT.Right: align.x = -1; align.y = 0.5f;
                break;

            case E_PIVOT.BottomLeft: align.x = 0; align.y = 1;
                break;

            case E_PIVOT.Bottom: align.x = -0.5f; align.y = 1;
                break;

            case E_PIVOT.BottomRight: align.x = -1; align.y = 1;
                break;
        }

        // align offset
        if (align.x != 0 || align.y != 0)
        {
            // With Center and three 200-wide Horizontal cells at count 1, the extent x of 400
            // times -0.5 shifts them by -200, to -200, 0 and 200.
            Vector2 ptSize = m_IsUnknownSize ? m_ptExtent : m_ptSize;
            Vector2 pt = new Vector2(ptSize.x * align.x, ptSize.y * align.y);

            // The sorted pass leaves nEnd at -1, so it is resolved here as well.
            if (nEnd == -1) nEnd = t.childCount;

            // The shift covers the same index range in child order, including children that were
            // skipped during layout as inactive.
            for (int k = nBegin; k < nEnd && k < t.childCount; ++k)
            {
                Transform child = t.GetChild(k);

                Vector3 v = child.localPosition;
                v.x += pt.x;
                v.y += pt.y;
                child.localPosition = v;
            }
        }

        // Clearing the request here stops Update from repeating the layout on the next frame.
        m_IsReposition = false;

        // A panel that reports isStatic is flagged with isRebildAll after its children move.
        if (null != uiPanel && uiPanel.isStatic)
        {
            uiPanel.isRebildAll = true;
        }
    }
}
