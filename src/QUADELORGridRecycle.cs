/*
 * Recycles a fixed pool of item objects under a QUADELORGrid so a list longer than the pool can
 * scroll. m_nSelPos is the first line of the list that the pool shows, and each pooled object
 * stands for index m_nSelPos * count plus its slot. LateUpdate turns scrollbar movement from
 * QUADELORDragable into whole-cell steps. Each step rotates a line of objects from one end of the
 * pool to the other and hands each object its new index through func. Callers fill the pool with
 * AddGameObject and set listItemCount. Storage and Restore save and recall a scroll state per key,
 * and RePosition pulls the window back after the list shrinks.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[AddComponentMenu("SIX/UI/GridRecycle")]
public class QUADELORGridRecycle : MonoBehaviour
{
    /// <summary>
    /// Receives a list index and the pooled object that now shows it, so the callback can fill the
    /// object with that item.
    /// </summary>
    public delegate void OnFunc(int nSel, GameObject go);

	/// <summary>
	/// [Private]私有欄位	私有類別	儲存卷軸資料
	/// </summary>
    private class S_Storage
    {
        /// <summary>
        /// Snapshot for one key: the window's first line, the consumed scroll position, and each
        /// pooled object's position and active state in pool order.
        /// </summary>
        public int nSelPos = 0;
        public float fScrollPos = 0f;
        public List<Vector3> listPos = new List<Vector3>();
        public List<bool> listShow = new List<bool>();

        public E_SCROLL_DIR eScrollDir = E_SCROLL_DIR.Total;
    }

	/// <summary>
	/// [Private]私有欄位	私有列舉型態	卷軸方向枚舉
	/// </summary>
    private enum E_SCROLL_DIR
    {
        Down,
        Up,
        Total,
    }

	/// <summary>
	/// [Private]私有欄位	UI面板
	/// </summary>
    [SerializeField]
    private QUADELORPanel m_uiPanel = null;
	/// <summary>
	/// [Private]私有欄位	UI格子
	/// </summary>
    [SerializeField]
    private QUADELORGrid m_uiGrid = null;
	/// <summary>
	/// [Private]私有欄位	可拖動UI
	/// </summary>
    [SerializeField]
    private QUADELORDragable m_uiDragable = null;


	/// <summary>
	/// [Private]私有欄位	格子物件串
	/// </summary>
    private List<GameObject> m_listItem = new List<GameObject>();
	/// <summary>
	/// [Private]私有欄位	格子總數
	/// </summary>
    private int m_nListItemCount = 0;
	/// <summary>
	/// [Private]私有欄位	可視總數
	/// </summary>
    private int m_nViewCount = 0;
	/// <summary>
	/// [Private]私有欄位	捲動定位
	/// </summary>
    private float m_fScrollPos = 0f;
	/// <summary>
	/// [Private]私有欄位	挑選定位
	/// </summary>
    private int m_nSelPos = 0;
	/// <summary>
	/// [Private]私有欄位	格子狀態儲存
	/// </summary>
    private Dictionary<int, S_Storage> m_hashStorage = new Dictionary<int, S_Storage>();
	/// <summary>
	/// [Private]私有欄位	M_動作事件代理實現
	/// </summary>
    private OnFunc m_func = null;

    // --------------------------------------------
    // 屬性
    // --------------------------------------------
	/// <summary>
	/// [public]屬性內容	UI面板
	/// </summary>
    public QUADELORPanel uiPanel
    {
        get { return m_uiPanel; }
        set { m_uiPanel = value; }
    }

	/// <summary>
	/// [public]屬性內容	UI格子
	/// </summary>
    public QUADELORGrid uiGrid
    {
        get { return m_uiGrid; }
        set { m_uiGrid = value; }
    }

    /// <summary>
    /// [public]屬性內容	可拖動UI
    /// </summary>
    public QUADELORDragable uiDragable
    {
        get { return m_uiDragable; }
        set { m_uiDragable = value; }
    }

	/// <summary>
	/// [public]屬性內容	總物件數
	/// </summary>
    public int listItemCount
    {
        get { return m_nListItemCount; }
        set
        {
            if (m_nListItemCount != value)
            {
                // The grid's childCount takes the full list length, so its size and the drag
                // bounds refreshed through updateBound span every item rather than only the pool.
                // Re-enabling the component lets LateUpdate check again whether recycling is
                // needed. m_uiGrid and m_uiDragable must already be assigned.
                m_nListItemCount = value;

                // refresh grid and scroll
                m_uiGrid.childCount = m_nListItemCount;
                m_uiDragable.updateBound = true;
                enabled = true;
            }
        }
    }

    /// <summary>
    /// [public]屬性內容	可視總數
    /// </summary>
    public int viewCount
    {
        get { return m_nViewCount; }
    }

    /// <summary>
    /// [public]屬性內容	動作事件代理
    /// </summary>
    public OnFunc func
    {
        // Write-only; while it is null, indices and visibility still update but no item is filled.
        set { m_func = value; }
    }

    // --------------------------------------------
    // unity 事件
    // --------------------------------------------
    private void Start()
    {
        // Visible lines are the clip length along the scroll axis divided by the cell size, rounded
        // up; e.g. a clip height of 450 with 100 cells gives 5.
        m_nViewCount = Mathf.CeilToInt(m_uiGrid.arrangement == QUADELORGrid.E_ARRANGEMENT.Vertical ?
            m_uiPanel.clipRange.w / m_uiGrid.cellHeight : m_uiPanel.clipRange.z / m_uiGrid.cellWidth);
    }

    /// <summary>
    /// 動作是在Update結束後做
    /// </summary>
    private void LateUpdate()
    {
        // If the pool can hold the whole list no recycling is needed, so the component disables
        // itself; raising listItemCount enables it again.
        if (m_nListItemCount <= m_listItem.Count)
        {
            enabled = false;
            return;
        }

        // > 要正負判斷
        float fScrollPos = m_uiDragable.scrollbar.pos - m_fScrollPos;
        // A scrollbar at rest, or one that moved less than this tolerance, does no work.
        if (Mathf.Abs(fScrollPos) < 0.00001f) return;

        float fCellSize = m_uiGrid.arrangement == QUADELORGrid.E_ARRANGEMENT.Vertical ? 
            m_uiGrid.cellHeight : m_uiGrid.cellWidth;
        // fSize is the forward threshold: a pool of 8, a view of 5, count 1 and 100-unit cells
        // give (8-5)*100/1/2 = 150. The first line recycles once the consumed position passes 150.
        float fSize = (m_listItem.Count - m_nViewCount) * fCellSize / m_uiGrid.count / 2f;

        // Only whole cells are consumed: a delta of 250 with 100-unit cells gives 2 steps and
        // moves m_fScrollPos by 200, leaving 50 for a later frame.
        int nSteps = (int)Mathf.Abs(fScrollPos / fCellSize);
        if (0 < nSteps)
        {
            float fTemp = m_fScrollPos;
            for (int i = 0; i < nSteps; ++i)
            {
                if (0f < fScrollPos) fTemp += fCellSize;
                else fTemp -= fCellSize;

                if (0f < fScrollPos)
                {
                    // 拖動超出範圍做重置動作
                    int nTest = m_nListItemCount - m_listItem.Count;
                    // Recycles only while lines of the list remain below the pool. With 20 items,
                    // a pool of 12 and count 1, 8 remain, so m_nSelPos stops at 8 with the pool
                    // showing items 8 to 19.
                    if (nTest / m_uiGrid.count + (nTest % m_uiGrid.count != 0 ? 1 : 0) > m_nSelPos && fTemp > fSize)
                    {
                        for (int j = 0; j < m_uiGrid.count; ++j)
                        {
                            GameObject go = m_listItem[0];
                            // The object leaves the top line and takes slot j of the line just
                            // past the pool's end.
                            int nSelPos = m_nSelPos + m_listItem.Count / m_uiGrid.count;
                            int nSel = nSelPos * m_uiGrid.count + j;

                            // Moves the object from the front of the list to the back, so
                            // m_listItem stays in list order.
                            m_listItem.Insert(m_listItem.Count, go);
                            m_listItem.RemoveAt(0);

                            // When the last line runs past the list, its extra objects are hidden
                            // instead of filled.
                            if (m_nListItemCount <= nSel)
                            {
                                if(go.activeSelf)
                                {
                                    go.SetActive(false);
                                }
                            }
                            else
                            {
                                if(!go.activeSelf)
                                {
                                    go.SetActive(true);
                                }

                                if (null != m_func)
                                {
                                    m_func(nSel, go);
                                }
                            }

                            _SetPos(go, nSelPos, j);
                        }

                        m_nSelPos++;
                    }
                }
                else
                {
                    // 拖動超出範圍做重置動作
                    if (0 < m_nSelPos && fTemp < (m_nListItemCount / m_uiGrid.count - 2) * fCellSize - fSize)
                    {
                        // The window moves up a line before the slots are refilled, so the objects
                        // taken from the back become line m_nSelPos.
                        m_nSelPos--;

                        // Slots go from last to first because each is inserted at the front, which
                        // leaves the line in slot order; with count 2, slot 1 goes in before slot
                        // 0.
                        for (int j = m_uiGrid.count - 1; j >= 0; --j)
                        {
                            GameObject go = m_listItem[m_listItem.Count - 1];
                            int nSelPos = m_nSelPos;
                            int nSel = nSelPos * m_uiGrid.count + j;

                            m_listItem.Insert(0, go);
                            m_listItem.RemoveAt(m_listItem.Count - 1);

                            // Lines before the window are always within the list, so these objects
                            // are only ever shown, never hidden.
                            if(!go.activeSelf)
                            {
                                go.SetActive(true);
                            }

                            if (null != m_func)
                            {
                                m_func(nSel, go);
                            }

                            _SetPos(go, nSelPos, j);
                        }
                    }
                }
            }

            if (m_uiPanel.isStatic)
            {
                m_uiPanel.isRebildAll = true;
            }

            // Records only the whole cells consumed, whether or not a line was recycled.
            m_fScrollPos = fTemp;
        }
    }

    /// <summary>
    /// [public]執行方法	加入目標到串列內管理
    /// </summary>
    /// <param name="go">目標</param>
    public void AddGameObject(GameObject go)
    {
        // The pool's order is its slot order, so objects are expected in grid order; the pool's
        // size decides whether LateUpdate recycles at all.
        m_listItem.Add(go);
    }

    /// <summary>
    /// [public]執行方法	重新定位格子位置
    /// </summary>
    /// <param name="nIndex">格子編號</param>
    public void RePosition(int nIndex)
    {
        int nSelPos = m_nSelPos;
        int nSel = nSelPos * m_uiGrid.count;
        // nEndPos is the list index that the last pooled object stands for.
        int nEndPos = nSel + m_listItem.Count - 1;

        bool isDirtyGrid = false;

        // 是否超出索引值
        if (m_nListItemCount < nEndPos)
        {
            // Moves the window back one line for each line of indices it overruns, never above the
            // first line, so a shrunk list still fills the pool from its end.
            for (int i = nEndPos; i > m_nListItemCount && 0 < m_nSelPos; i -= m_uiGrid.count)
            {
                nSelPos--;
                m_nSelPos--;

                for (int j = m_uiGrid.count - 1; j >= 0; --j)
                {
                    GameObject go = m_listItem[m_listItem.Count - 1];

                    m_listItem.Insert(0, go);
                    m_listItem.RemoveAt(m_listItem.Count - 1);

                    if (!go.activeSelf)
                    {
                        go.SetActive(true);
                    }

                    _SetPos(go, nSelPos, j);
                }
            }

            isDirtyGrid = true;
        }

        // 發送行為給需要處理的地方
        SendEventAll();

        // Every slot is refreshed first; only a window that moved is saved under nIndex and
        // triggers a panel rebuild.
        if (isDirtyGrid)
        {
            Storage(nIndex);

            if (m_uiPanel.isStatic)
            {
                m_uiPanel.isRebildAll = true;
            }
        }
    }

    /// <summary>
    /// [public]執行方法	傳送行為給需要處理的地方(廣播思想)，同時只把目標找出來用
    /// </summary>
    public void SendEventAll()
    {
        int nSelPos = m_nSelPos;
        // Slot i stands for item m_nSelPos * count + i, so with m_nSelPos 3 and count 2 the first
        // slot shows item 6.
        int nSel = nSelPos * m_uiGrid.count;

        for (int i = 0; i < m_listItem.Count; ++i)
        {
            int nTest = nSel + i;

            // Out-of-range slots are hidden; every in-range slot is shown and refreshed.
            if (m_nListItemCount <= nTest)
            {
                if (m_listItem[i].gameObject.activeSelf)
                {
                    m_listItem[i].gameObject.SetActive(false);
                }
                continue;
            }
            else
            {
                if (!m_listItem[i].gameObject.activeSelf)
                {
                    m_listItem[i].gameObject.SetActive(true);
                }

                if (null != m_func)
                {
                    m_func(nTest, m_listItem[i]);
                }
            }
        }
    }

    /// <summary>
    /// [public]執行方法	儲存格子狀態
    /// </summary>
    /// <param name="nIndex">格子編號</param>
    public void Storage(int nIndex)
    {
        S_Storage storage = null;
        // An existing snapshot for this key is reused, and its lists are cleared before refilling.
        if (!m_hashStorage.TryGetValue(nIndex, out storage))
        {
            storage = new S_Storage();
            m_hashStorage.Add(nIndex, storage);
        }
        storage.listPos.Clear();
        storage.listShow.Clear();

        foreach (GameObject go in m_listItem)
        {
            storage.listPos.Add(go.transform.localPosition);
            storage.listShow.Add(go.gameObject.activeSelf);
        }
        storage.nSelPos = m_nSelPos;
        storage.fScrollPos = m_fScrollPos;
    }

    /// <summary>
    /// [public]執行方法	恢復格子狀態
    /// </summary>
    /// <param name="nIndex">格子編號</param>
    public void Restore(int nIndex)
    {
        S_Storage storage = null;
        // A saved snapshot is applied slot by slot, so the pool must hold at least as many objects
        // as when it was stored; an empty snapshot counts as none.
        if (m_hashStorage.TryGetValue(nIndex, out storage) && 0 < storage.listPos.Count)
        {
            for (int i = 0; i < storage.listPos.Count; ++i)
            {
                m_listItem[i].transform.localPosition = storage.listPos[i];
                m_listItem[i].gameObject.SetActive(storage.listShow[i]);
            }
            m_nSelPos = storage.nSelPos;
            m_fScrollPos = storage.fScrollPos;
        }
        else
        {
            for (int i = 0; i < m_listItem.Count; ++i)
            {
                // Without a snapshot, the pool is laid out from the top of the list with the
                // grid's fixed-size formula; Horizontal with count 3 puts slot 4 at column 1, row
                // 1.
                Vector3 pos = m_uiGrid.arrangement == QUADELORGrid.E_ARRANGEMENT.Horizontal ?
                    new Vector3(i / m_uiGrid.count * m_uiGrid.cellWidth, -(i % m_uiGrid.count) * m_uiGrid.cellHeight, 0) :
                    new Vector3(i % m_uiGrid.count * m_uiGrid.cellWidth, -(i / m_uiGrid.count) * m_uiGrid.cellHeight, 0);

                m_listItem[i].transform.localPosition = pos;
                m_listItem[i].gameObject.SetActive(true);
            }
            m_nSelPos = 0;
            m_fScrollPos = 0f;
        }
        // Active states are then recomputed from m_nSelPos, which overrides any stored visibility
        // and calls func for every slot in range.
        SendEventAll();

        if (m_uiPanel.isStatic)
        {
            m_uiPanel.isRebildAll = true;
        }
    }

    // set object position
    private void _SetPos(GameObject go, int nSelPos, int nX)
    {
        Vector3 pos = Vector3.zero;
        // Vertical puts the line on y and the slot on x, and Horizontal swaps them, matching
        // QUADELORGrid's fixed-size layout.
        if (m_uiGrid.arrangement == QUADELORGrid.E_ARRANGEMENT.Vertical)
        {
            pos.x = m_uiGrid.cellWidth * nX;
            pos.y = -nSelPos * m_uiGrid.cellHeight;
        }
        else
        {
            pos.x = nSelPos * m_uiGrid.cellWidth;
            pos.y = -m_uiGrid.cellHeight * nX;
        }
        go.transform.localPosition = pos;
    }
}
