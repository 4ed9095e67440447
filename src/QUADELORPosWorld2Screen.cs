/*
 * Keeps a list of objects placed on screen relative to a tracked world target. Update needs both
 * mainCamera and target. Changing target or rect forces a pass. Otherwise the target is projected
 * through mainCamera and rounded, and work continues only when that screen position has changed.
 * Each Control is then placed from either the rect or the target plus an optional camera
 * conversion, or from its objLocal, plus ptLocalPos, with x and y rounded and z kept.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("SIX/UI/PosWorld2Screen")]
public class QUADELORPosWorld2Screen : MonoBehaviour
{
    [System.Serializable]
    public class Control
    {
        public GameObject objSrc;       // 변경 될 오브젝트
        public GameObject objLocal;     // 기준 오브젝트
        public bool isOffset;
        public Vector2 ptTargetOffset = Vector2.zero; // 오프셋 위치
        public Vector2 ptLocalPos = Vector2.zero;
    }
    
    Camera m_uiCamera;  
    GameObject m_objTarget;
    Transform m_tmTarget;
    Vector3 m_vPosTarget;
    Camera m_mainCamera;
    Rect m_rect;
    public List<Control> listControl = new List<Control>();
    public bool IsUIScreen = true;
    public bool IsRect = true;

    /// <summary>
    /// Starts true so the first Update with a camera and target places every control at once.
    /// </summary>
    bool m_IsUpdate = true;

    public GameObject target
    {
        get { return m_objTarget; }
        set
        {
            if (m_objTarget != value)
            {
                // Assigns and tests the new target in one step; a null target only clears the
                // cached transform, and Update then returns early.
                if (null != (m_objTarget = value))
                {
                    m_tmTarget = value.transform;
                    // Stores a world position while Update compares screen positions, but the flag
                    // set below forces the next pass whatever the comparison gives.
                    m_vPosTarget = m_tmTarget.position;
                }
                else
                {
                    m_tmTarget = null;
                }

                m_IsUpdate = true;
            }
        }
    }

    /// UIToWorld는 필요할 때만 세팅
    public Camera mainCamera
    {
        get { return m_mainCamera; }
        set { m_mainCamera = value; }
    }
    
    public Camera uiCamera
    {
        get
        {
            // Fetched lazily from QUADELORMgr.Inst the first time it is needed and kept
            // afterwards.
            if (null == m_uiCamera)
                m_uiCamera = QUADELORMgr.Inst.m_camera;
            return m_uiCamera;
        }
    }
     
    public Rect rect
    {
        get { return m_rect; }
        set 
        {
            if(m_rect != value)
            {
                m_rect = value;
                m_IsUpdate = true;
            }
        }
    }
    
    void Start()
    {
       
    }

    public void Update()
    {
        if (null == m_mainCamera || null == m_tmTarget)
            return;

        if (false == m_IsUpdate)
        {
            // Rounding to whole screen units means sub-pixel drift does not trigger a pass; a
            // depth change of half a unit or more does.
            Vector3 vPos = m_mainCamera.WorldToScreenPoint(m_tmTarget.position);
            vPos.x = Mathf.Round(vPos.x);
            vPos.y = Mathf.Round(vPos.y);
            vPos.z = Mathf.Round(vPos.z);

            if (m_vPosTarget != vPos)
            {
                m_vPosTarget = vPos;
                m_IsUpdate = true;
            }
            else
            {
                return;
            }
        }

        foreach(Control control in listControl)
        {
            Transform tmSrc = control.objSrc.transform;
            Vector3 pos = Vector3.zero;
            if (null != tmSrc && control.isOffset)
            {
                Vector3 posTarget = Vector3.zero;
                if (IsRect)
                {
                    // Offsets are fractions of the rect, with y counted from the top; rect (100,
                    // 50, 200, 80) and offset (0.5, 0.25) give x 200 and y 50 + 80 × 0.75 = 110.
                    posTarget.x = rect.x + rect.width * control.ptTargetOffset.x;
                    posTarget.y = rect.y + rect.height * (1.0f - control.ptTargetOffset.y);
                }
                else
                {
                    posTarget = m_tmTarget.position;
                }
                
                // The point is treated as a world position for mainCamera, and the resulting
                // screen point, with its depth, is turned back into a world point by the UI
                // camera.
                if (IsUIScreen)
                {
                    pos = m_mainCamera.WorldToScreenPoint(posTarget);
                    pos = uiCamera.ScreenToWorldPoint(pos);
                }
                else
                {
                    pos = posTarget;
                }

                pos.x += control.ptLocalPos.x;
                pos.y += control.ptLocalPos.y;
            }
            else
            {
               // Without isOffset the control follows objLocal's world position and ignores the
               // target and rect.
               pos.x = control.objLocal.transform.position.x + control.ptLocalPos.x;
               pos.y = control.objLocal.transform.position.y + control.ptLocalPos.y;
            }

			 pos.x = Mathf.Round(pos.x);
			 pos.y = Mathf.Round(pos.y);

			 // Only x and y are driven; the object's own z is kept so its draw order is unchanged.
			 pos.z = tmSrc.position.z;
            tmSrc.position = pos;
        }

        // Until the next forced change, later frames rerun only when the target's rounded screen
        // position moves.
        m_IsUpdate = false;
    }
}
