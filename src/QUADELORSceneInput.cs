/*
 * Collects the pointer messages OnPress, OnUnPress, OnClick and OnDrag sent to this object and
 * tracks each active pointer by QUADELORCamera.lastTouchID in m_listInfo. Events go to every
 * registered QUADELORSceneInputBase whose GameObject is active; listeners join through Add and
 * Remove, as QUADELORSceneInputBase does in OnEnable and OnDisable. Direct children that carry
 * such a component are also indexed by name in Awake for Find. OnDrag only accumulates deltas, and
 * LateUpdate sends them once per frame. With one tracked pointer they go out as a drag; with two
 * or more tracked pointers they go out as a zoom around the midpoint of the first two presses. On
 * touch platforms the tracked list is pruned against Input.touches.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("SIX/UI/Input/SceneInput")]
public class QUADELORSceneInput : MonoBehaviour
{
	//-----------------------
	//OutClass
	public enum E_DEBUG
	{
		None,
		Collider,
	}

    /// <summary>
    /// Per-pointer record: vPos is the press position and is not moved by drags. ptDrag is the drag
    /// sum since the last LateUpdate, and IsDrag marks that it changed.
    /// </summary>
    class InputInfo
    {
        public int nInputID;
        public Vector3 vPos;
        public Vector2 ptDrag;
        public bool IsDrag;
    }

	//-----------------------
	//변수 정의
	[SerializeField] Camera m_camera;

    Transform m_tmCach;

    /// <summary>
    /// Time and position of the last single click; a zero time means no first click is pending.
    /// </summary>
    float m_fDbClickTime;
    Vector3 m_vDbClickPos = Vector3.zero;

    bool m_IsUseMouseInput; 

    Dictionary<string, QUADELORSceneInputBase> m_hashChild = new Dictionary<string, QUADELORSceneInputBase>();
    List<QUADELORSceneInputBase> m_listInput = new List<QUADELORSceneInputBase>();
    List<InputInfo> m_listInfo = new List<InputInfo>();

    /// <summary>
    /// Refilled each LateUpdate with the indices into m_listInfo of pointers that dragged this
    /// frame.
    /// </summary>
    List<int> m_listDrag = new List<int>();
    /// <summary>
    /// Midpoint of the first two pointers, set when the second one is pressed and passed to OnZoom.
    /// </summary>
    Vector3 m_vCenter = Vector3.zero;

    //-----------------------
    //속성
    public Camera camera
    {
        get
        {
            return m_camera;
        }
        set
        {
            if (m_camera != value)
            {
                m_camera = value;
                m_tmCach = m_camera.transform;
            }
        }
    }

    public Transform cachedTransform
    {
        get
        {
            // Falls back to this object's own transform when no camera is set; the cache is kept
            // until the camera setter replaces it.
            if (null == m_tmCach)
            {
                if (null != camera)
                {
                    m_tmCach = m_camera.transform;
                }
                else
                {
                    m_tmCach = transform;
                }
            }
            return m_tmCach;
        }
    }

    //-----------------------
    //
    // Use this for initialization
    void Start()
    {
    }

    void Awake()
    {
        // Mouse rules apply on every platform except iPhone and Android. They select the
        // double-click radius and turn off touch pruning.
        m_IsUseMouseInput = (Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android);

        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform item = transform.GetChild(i);
            if (null != item)
            {
                QUADELORSceneInputBase sceneInput = item.GetComponent<QUADELORSceneInputBase>();
                if (null != sceneInput)
                {
                    // Dictionary.Add throws if two direct children share a name.
                    m_hashChild.Add(item.name, sceneInput);
                }
            }
        }
    }

    void LateUpdate()
    {
        // Drag flags are consumed here, so each accumulated drag is sent at most once.
        m_listDrag.Clear();

        for (int i = 0; i < m_listInfo.Count; ++i)
        {
            if (m_listInfo[i].IsDrag == true)
            {
                m_listDrag.Add(i);
                m_listInfo[i].IsDrag = false;
            }
        }

        //--
        if (0 < m_listDrag.Count)
        {
            // Zoom is chosen by how many pointers are tracked, not how many moved; a single
            // tracked pointer gives a plain drag.
            if (2 <= m_listInfo.Count)
            {
                int nStartIndex = 0;
                int nEndIndex = 1;
                if (2 <= m_listDrag.Count)
                {
                    nStartIndex = m_listDrag[0];
                    nEndIndex = m_listDrag[1];
                }
                else
                {
                    // When only one pointer moved, the pair is index 0 and 1 with the moved one
                    // included; index 0 moved gives 0 and 1, otherwise 0 and the moved index.
                    nEndIndex = (nStartIndex == m_listDrag[0]) ? nEndIndex : m_listDrag[0];
                }

                InputInfo iiStart = m_listInfo[nStartIndex];
                InputInfo iiEnd = m_listInfo[nEndIndex];
                //start pos to end pos직전
                var vOldLength = iiEnd.vPos - iiStart.vPos;
                //drag pos to end pos
                var vNewLength = iiEnd.vPos + (Vector3)iiEnd.ptDrag - (iiStart.vPos + (Vector3)iiStart.ptDrag);

                //neg -> zoomin, pos : zoomout
                float fZoom = vOldLength.magnitude - vNewLength.magnitude;
                // Example: presses at (0,0) and (100,0), with the second dragged by (20,0), give
                // an old length of 100, a new length of 120 and fZoom -20. The new length adds
                // only this frame's drag to the press positions, so each frame is measured against
                // the press spacing.
                foreach (QUADELORSceneInputBase item in m_listInput)
                {
                    if (true == item.gameObject.activeSelf)
                    {
                        item.OnZoom(m_vCenter, fZoom);
                    }
                }

                // Drag sums are cleared after sending, so the next frame starts from zero.
                iiStart.ptDrag = Vector2.zero;
                iiEnd.ptDrag = Vector2.zero;
            }
            else
            {
                //1개
                InputInfo  ii =  m_listInfo[m_listDrag[0]];
                // With one tracked pointer, its press position and this frame's drag go to OnDrag.
                foreach (QUADELORSceneInputBase item in m_listInput)
                {
                    if (true == item.gameObject.activeSelf)
                    {
                        item.OnDrag(ii.vPos, ii.ptDrag);
                    }
                }

                ii.ptDrag = Vector2.zero;
            }
        }
    }

    //필요하면 [SceneInputBase]에서 사용
    public void Add(QUADELORSceneInputBase inputBase)
    {
        if (m_listInput.Contains(inputBase) == false)
        {
            m_listInput.Add(inputBase);
        }
    }

    public void Remove(QUADELORSceneInputBase inputBase)
    {
        m_listInput.Remove(inputBase);
    }

    public QUADELORSceneInputBase Find(string strName)
    {
        QUADELORSceneInputBase item = null;
        if (m_hashChild.TryGetValue(strName, out item))
        {
            return item;
        }
        return null;
    }

    //-----------------------
    //QUADELORCamera.cs
    void OnPress(Vector3 vPos)
    {
        // The pointer id comes from QUADELORCamera.lastTouchID, set before these messages are sent.
        InputInfo ii = _Find(QUADELORCamera.lastTouchID);
        // The count taken before this press lets the centre be set only when a second pointer is
        // newly added, not when a known pointer presses again.
        int nCount = m_listInfo.Count;
        if (null == ii)
        {
            ii = new InputInfo();
            ii.nInputID = QUADELORCamera.lastTouchID;
            m_listInfo.Add(ii);
        }

        // A repeated press by a known pointer resets its position and drag instead of adding a
        // second record.
        ii.vPos = vPos;
        ii.ptDrag = Vector2.zero;
        ii.IsDrag = false;

        // Pruning runs before the count test, so stale touches do not turn a fresh single press
        // into a multi-press.
        _CheckInput();

        if (m_listInfo.Count == 1)
        {
            foreach(QUADELORSceneInputBase item in m_listInput)
            {
                if (true == item.gameObject.activeSelf)
                {
                    item.OnPress(vPos);
                }
            }
        }
        else
        {
            if (m_listInfo.Count == 2 && nCount != m_listInfo.Count)
            {
                Vector3 vLength = m_listInfo[1].vPos - m_listInfo[0].vPos;
                // Example: presses at (0,0) and (100,50) give a centre of (50,25).
                m_vCenter = m_listInfo[0].vPos + (vLength / 2);
            }

            foreach (QUADELORSceneInputBase item in m_listInput)
            {
                if (true == item.gameObject.activeSelf)
                {
                    // The second and later pointers trigger OnPressMulti with the new count
                    // instead of OnPress.
                    item.OnPressMulti(vPos, m_listInfo.Count);
                }
            }
        }
    }

    void OnUnPress(Vector3 vPos)
    {
        int nSize = m_listInfo.Count;
        // Searches from the end and removes only the last record with this id. Listeners get
        // OnUnPress even if no record matched.
        while (0 < nSize)
        {
            if (QUADELORCamera.lastTouchID == m_listInfo[--nSize].nInputID)
            {
                m_listInfo.RemoveAt(nSize);
                break;
            }
        }
        
        foreach (QUADELORSceneInputBase item in m_listInput)
        {
            if (true == item.gameObject.activeSelf)
            {
                item.OnUnPress(vPos);
            }
        }
        _CheckInput();
    }

    void OnClick(Vector3 vPos)
    {
        // Double-click radius in screen units: 20 for touch, 5 for mouse.
        float fAverage = 20f;
        if (true == m_IsUseMouseInput)
        {
            fAverage = 5f;
        }

        //두 번 클릭
        if (0.00001f < m_fDbClickTime && 0.5f >= (Time.time - m_fDbClickTime))
        {
            var vMagnitude = vPos - m_vDbClickPos;
            if (fAverage >= vMagnitude.magnitude)
            {
                foreach (QUADELORSceneInputBase item in m_listInput)
                {
                    if (true == item.gameObject.activeSelf)
                    {
                        item.OnDbClick(vPos);
                    }
                }
                // Clearing the time makes a third quick click count as a new first click. A double
                // click sends only OnDbClick, not OnClick.
                m_fDbClickTime = 0f;
                return;
            }
        }

        // A click outside the 0.5 s window or the radius becomes the new first click and is sent
        // as OnClick.
        m_fDbClickTime = Time.time;
        m_vDbClickPos = vPos;

        foreach (QUADELORSceneInputBase item in m_listInput)
        {
            if (true == item.gameObject.activeSelf)
            {
                item.OnClick(vPos);
            }
        }
    }

    void OnDrag(Vector2 ptDelta)
    {
        int nSize = m_listInfo.Count;

        // Only the last record with the current id accumulates the delta; drags from untracked ids
        // are dropped.
        while (0 < nSize)
        {
            var ii = m_listInfo[--nSize];
            if (QUADELORCamera.lastTouchID == ii.nInputID)
            {
                ii.ptDrag += ptDelta;
                ii.IsDrag = true;
                break;
            }
        }
    }

    //-----------------------
    InputInfo _Find(int nID)
    {
        foreach (InputInfo item in m_listInfo)
        {
            if (item.nInputID == nID)
            {
                return item;
            }
        }
        return null;
    }

    bool _FindTouchID(int nID)
    {
        for (int i = 0; i < Input.touches.Length; ++i)
        {
            if (nID == Input.touches[i].fingerId)
            {
                return true;
            }
        }
        return false;
    }

    void _CheckInput()
    {
        if (m_IsUseMouseInput == false)
        {
            // Runs only when the counts differ. It removes records whose id no longer appears in
            // Input.touches, walking backward so RemoveAt keeps the remaining indices valid.
            if (m_listInfo.Count != Input.touchCount)
            {
                for (int i = m_listInfo.Count - 1; i >= 0; --i)
                {
                    if (false == _FindTouchID(m_listInfo[i].nInputID))
                    {
                        m_listInfo.RemoveAt(i);
                    }
                }
            }
        }
    }

    //-----------------------
    // 静的メンバ関数(Static member function).
    //-----------------------
    public static QUADELORSceneInput Find(Transform trans)
    {
        // Walks up from trans through its parents and returns the first QUADELORSceneInput found,
        // or null once the root is passed.
        QUADELORSceneInput script = null;
        while (null == script && null != trans)
        {
            if (null != (script = trans.GetComponent<QUADELORSceneInput>()) || null == trans.parent)
            {
                break;
            }
            trans = trans.parent;
        }
        return script;
    }

    public static Vector3 GetScreen2WorldPos(Camera cam, Vector3 vMouse)
    {
        if (null == cam)
        {
            return Vector3.zero;
        }

        // Takes the ray origin on the z = 0 plane and steps along the ray direction by
        // orthographicSize; a null camera gives Vector3.zero.
        Ray ray = cam.ScreenPointToRay(vMouse);
        Vector3 vClick = ray.origin;
        vClick.z = 0; // Consider 2D plane.
        return vClick + (ray.direction * cam.orthographicSize);
    }
}
