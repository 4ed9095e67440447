/*
 * Base listener for QUADELORSceneInput: OnEnable registers with the nearest one up the hierarchy,
 * OnDisable unregisters, and subclasses override the virtual event methods. OnPress and OnDrag
 * record the position and delta, and OnUnPress turns the last drag into one release drag.
 */
using UnityEngine;

public class QUADELORSceneInputBase : MonoBehaviour
{
    protected QUADELORSceneInput m_SceneInput;
    protected float m_fPressedTime;
    protected bool m_IsPressed;
    protected float m_fUnPressSmooth = 10f;
    protected Vector3 m_vPos         = Vector3.zero;
    protected Vector2 m_ptDrag       = Vector2.zero;

    //-----------------------
    public virtual void Start() { }
    public virtual void Update() { }
    public virtual void Awake() { }
    public virtual void OnEnable()
    {
        if (null == m_SceneInput)
        {
            m_SceneInput = QUADELORSceneInput.Find(transform);
        }

        if (null != m_SceneInput)
        {
            m_SceneInput.Add(this);
        }
    }
    public virtual void OnDisable()
    {
        if (null != m_SceneInput)
        {
            m_SceneInput.Remove(this);
            // Clearing the reference makes the next OnEnable search the hierarchy again.
            m_SceneInput = null;
        }
    }

    //-----------------------
    public virtual void OnPress(Vector3 vPos)
    {
        m_vPos = vPos;
        m_ptDrag.x = 0f;
        m_ptDrag.y = 0f;
        m_IsPressed = true;
    }
    public virtual void OnPressMulti(Vector3 vPos, int nCount) { }
    public virtual void OnUnPress(Vector3 vPos)
    {
        m_IsPressed = false;
        // Runs only if a drag happened since the last release. The delta is divided by the seconds
        // since that drag, at least one frame, times m_fUnPressSmooth. Example: a delta of (30,0)
        // after 0.5 s with smooth 10 becomes (6,0).
        if (0.00001f < m_fPressedTime)
        {
            float fGap = Time.time - m_fPressedTime;
            Vector2 ptDelta = m_ptDrag;
            fGap = Mathf.Max(Time.deltaTime, fGap);
            float fAverage = (fGap * m_fUnPressSmooth);

            ptDelta.x = ptDelta.x / fAverage;
            ptDelta.y = ptDelta.y / fAverage;
            OnDrag(m_vPos, ptDelta);
            m_fPressedTime = 0f;
        }
    }
    public virtual void OnClick(Vector3 vPos) { }
    public virtual void OnDbClick(Vector3 vPos) { }
    //2개 이상 되면 OnZoom(delta)를 호출한다.
    public virtual void OnZoom(Vector3 vCenter, float fDelta) { }

    public virtual void OnDrag(Vector3 vPos, Vector2 ptDelta)
    {
        m_fPressedTime = Time.time;                 //마우스나 손가락 움직이면 m_fPressedTime 갱신
        m_vPos = vPos;
        m_ptDrag = ptDelta;
    }
}
