/*
 * Scales a target object up while its button is held and back down on release. Awake adds two
 * QUADELORButtonMessage components that call OnScalePress and OnScaleUnPress on this object; those
 * set a goal scale, and Update moves the target toward it a step each frame. Disabling during an
 * animation snaps the target back to the scale saved at press.
 */
using UnityEngine;

[AddComponentMenu("SIX/UI/Button/ClickScale")]
public class QUADELORClickScale : MonoBehaviour
{
    public GameObject target;	// 缩放目标
    public Vector3 scale = new Vector3(1.2f, 1.2f, 1f);	// 缩放值
    public float speed = 10f;	// 缩放速度
    private QUADELORWidget[]   m_widgets;      // 所有挂在根目录上的SIXUIWidget
    private QUADELORButtonMessage m_uiMsgPress;
    private QUADELORButtonMessage m_uiMsgUnPress;
    private Transform   m_tmCach;
    private Vector3     m_vTarget;      // 目标缩放值
    private Vector3     m_vInit;        // 原生缩放值
    private bool        m_IsPlay;       // 是否需要播放
    private E_TYPE      m_eType = E_TYPE.Total;     // 状态类型


    enum E_TYPE
    {
        Press = 0,  // 按下
        UnPress,    // 放开

        Total
    }

    // Use this for initialization
    void Start()
    {
        m_widgets = GetComponentsInChildren<QUADELORWidget>();
    }

    // Update is called once per frame
    void Update()
    {
        if (null == m_tmCach || !m_IsPlay)
            return;

        // Each frame steps at most speed units per second along the straight line to the goal;
        // e.g. from (1,1,1) to (1.2,1.2,1) the distance is about 0.28, so with speed 10 and a
        // 0.016 s frame the first step is 0.16 and the second lands on the goal.
        Vector3 vNeed = m_vTarget - m_tmCach.localScale;
        float fMove = speed * Time.deltaTime;
        float fDis = Mathf.Min(vNeed.magnitude, fMove);

        Vector3 vRet = m_tmCach.localScale + vNeed.normalized * fDis;
        m_tmCach.localScale = vRet;

        // Only the first widget's panel is checked; when it is static, every widget is flagged
        // changed so the new scale gets redrawn.
        if (null != m_widgets && 0 < m_widgets.Length && null != m_widgets[0].panel && (m_widgets[0].panel.isStatic))
        {
            foreach (QUADELORWidget uiWidget in m_widgets)
            {
                uiWidget.changed = true;
            }
        }

        // Unity's Vector3 equality is approximate, so the final capped step ends playback.
        if (m_tmCach.localScale == m_vTarget)
        {
            m_IsPlay = false;
        }
    }

    void OnDisable()
    {
        if (m_IsPlay)
        {
            m_IsPlay = false;
            m_tmCach.localScale = m_vInit;
        }

        m_eType = E_TYPE.Total;
    }

    void Awake()
    {
        m_uiMsgPress = gameObject.AddComponent<QUADELORButtonMessage>();
        m_uiMsgPress.target = gameObject;
        m_uiMsgPress.eMsg = QUADELORButtonMessage.E_MSG.OnPress;
        m_uiMsgPress.functionName = "OnScalePress";

        m_uiMsgUnPress = gameObject.AddComponent<QUADELORButtonMessage>();
        m_uiMsgUnPress.target = gameObject;
        m_uiMsgUnPress.eMsg = QUADELORButtonMessage.E_MSG.OnRelease;
        m_uiMsgUnPress.functionName = "OnScaleUnPress";

        m_tmCach = target.transform;
    }

    public void OnScalePress(GameObject go)
    {
        if (null == m_tmCach || E_TYPE.Press == m_eType)
            return;

        // A press while the release animation still runs keeps the earlier saved scale instead of
        // capturing a partly shrunk one.
        if (!m_IsPlay)
        {
            m_vInit = m_tmCach.localScale;
            m_vTarget = scale;
            m_IsPlay = true;
        }
        m_eType = E_TYPE.Press;
    }

    public void OnScaleUnPress(GameObject go)
    {
        if (null == m_tmCach || E_TYPE.UnPress == m_eType)
            return;

        m_vTarget = m_vInit;
        m_IsPlay = true;
        m_eType = E_TYPE.UnPress;
    }
}
