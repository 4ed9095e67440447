/*
 * Switches a UI element between an On and an Off look on press or click, and glides its transform
 * toward the position of the current state. Awake takes the starting local position as Off,
 * chooses press or click input from an attached button-message component, and snaps its position
 * to the authored state. Input runs through OnClick or OnPress to _OnEvent, which flips the state
 * and calls _SwapToggle to apply sprite, image scale, text colour, outline, text scale and text,
 * and to set the target position. Update then moves the transform toward that target each frame,
 * and a radio group is told when a member turns On.
 */
using UnityEngine;

[AddComponentMenu("SIX/UI/Button/Toggle")]
public class QUADELORToggle : MonoBehaviour
{
    [SerializeField]
    QUADELORRadioButton m_Radio = null;                    // 单选组合
    [SerializeField]
    QUADELORLabel m_uiLabelText = null;                    // 文本
    [SerializeField]
    QUADELORImage m_image = null;                          // Image
    [SerializeField]
    string m_strOn = null;
    [SerializeField]
    string m_strOff = null;
    [SerializeField]
    Vector3 m_vOnPos = Vector3.zero;                    // Toggle后相对位置
	[SerializeField]
	float m_fSpeed = 0.0f;								// 运动速度
	[SerializeField]
	int m_nOutLineWidthOn = 0;
	[SerializeField]
	int m_nOutLineWidthOff = 0;
	[SerializeField]
    Vector3 m_vImageSizeOn = Vector3.zero;				// On状态下Image的缩放
    [SerializeField]
    Vector3 m_vImageSizeOff = Vector3.zero;             // Off装态下Image的缩放
    [SerializeField]
    Vector2 m_ptTextSizeOn = Vector2.zero;              // On状态下Text的缩放
    [SerializeField]
    Vector2 m_ptTextSizeOff = Vector2.zero;             // Off状态下Text的缩放
    [SerializeField]
    string m_strOnText = null;                          // On状态下的文本
    [SerializeField]
    string m_strOffText = null;                         // Off状态下的文本
    [SerializeField]
    Color32 m_colorTextOn = new Color32();              // On状态下文本的颜色
    [SerializeField]
    Color32 m_colorTextOff = new Color32();             // Off状态下文本的颜色
    [SerializeField]
    Color32 m_colorTextOutlineOn = new Color32();       // On状态下文本描边的颜色
    [SerializeField]
    Color32 m_colorTextOutlineOff = new Color32();      // Off状态下文本描边的颜色
    [SerializeField]
    bool m_IsToggle = false;                            // 是否On
    [SerializeField]
    bool m_IsChangeColor = false;                       // 是否切换了文本颜色
    [SerializeField]
    bool m_IsTextOutLine = false;                       // 是否有文字描边
    [SerializeField]
    bool m_IsChangeText = false;                        // 是否切换文字
    [SerializeField]
    bool m_IsChangeTextSize = false;                    // 是否切换文字尺寸
    [SerializeField]
    bool m_IsChangeImageSize = false;                   // 是否切换Image的尺寸
    /// <summary>
    /// Passed to the radio group when this toggle turns On; -1 until assigned.
    /// </summary>
    [SerializeField]
    int m_nIndex = -1;                                  // 单选组合用的索引

    /// <summary>
    /// Filled on first use by cachedTransform; Update and Awake read it through that getter.
    /// </summary>
    Transform m_tmCach = null;
    /// <summary>
    /// Read only in Awake, to decide between press and click handling.
    /// </summary>
    QUADELORButtonMessage m_uiButtonMsg = null;
    /// <summary>
    /// Local position captured in Awake; both state positions are measured from it, so moving the
    /// object later does not shift this base.
    /// </summary>
    Vector3 m_vOffPos = Vector3.zero;
    /// <summary>
    /// The position Update walks toward; set in Awake and recomputed by every _SwapToggle.
    /// </summary>
    Vector3 m_vTargetPos = Vector3.zero;
    /// <summary>
    /// Stays true unless Awake finds a button-message component whose message is OnClick; decides
    /// whether OnPress or OnClick drives the toggle.
    /// </summary>
    bool m_IsPressType = true;
    /// <summary>
    /// When true, _OnEvent ignores input, though setting isChecked still changes the state.
    /// </summary>
    bool m_Islock = false;

    //==================================================================================================================
    // 引擎相关

    /// <summary>缓存的Transform</summary>
    public Transform cachedTransform
    {
        get
        {
            // Fetch the transform once and reuse it afterwards.
            if (null == m_tmCach)
            {
                m_tmCach = transform;
            }

            return m_tmCach;
        }
    }

    /// <summary>Image</summary>
    public QUADELORImage image
    {
        get
        {
            return m_image;
        }
        set
        {
            if (m_image != value)
            {
                m_image = value;
            }
        }
    }

    /// <summary>文本</summary>
    public QUADELORLabel uiLabelText
    {
        get
        {
            return m_uiLabelText;
        }
        set
        {
            if (m_uiLabelText != value)
            {
                m_uiLabelText = value;
            }
        }
    }

    //==================================================================================================================
    // 功能相关

    /// <summary>是点击/按下型</summary>
    public bool pressType
    {
        get
        {
            return m_IsPressType;
        }
    }

    /// <summary>Off状态下的图片</summary>
    public string offsprite
    {
        get
        {
            return m_strOff;
        }

        set
        {
            if (m_strOff != value)
            {
                m_strOff = value;

                // The new Off sprite is pushed to the image straight away, whatever the current
                // state; a null value is stored but not applied.
                if (m_strOff != null)
                {
                    m_image.spriteName = value;
                }
            }
        }
    }

    /// <summary>On状态下的图片</summary>
    public string onsprite
    {
        get
        {
            return m_strOn;
        }

        set
        {
            if (m_strOn != value)
            {
                m_strOn = value;
            }
        }
    }

    /// <summary>On状态下的文本</summary>
    public string onText
    {
        get { return m_strOnText;}
        set
        {
            // Stored only; the label shows it on the next swap, and only when text switching is
            // on. offText behaves the same way.
            if (m_strOnText != value)
            {
                m_strOnText = value;
            }
        }
    }

    /// <summary>Off状态下的文本</summary>
    public string offText
    {
        get { return m_strOffText; }
        set
        {
            if (m_strOffText != value)
            {
                m_strOffText = value;
            }
        }
    }

	/// <summary>On状态下的描边宽度</summary>
	public int outLineWidthOn
	{
		get { return m_nOutLineWidthOn; }
		set
		{
			// Not applied until _SwapToggle runs with text-size switching on.
			m_nOutLineWidthOn = value;
		}
	}

	/// <summary>Off状态下的描边宽度</summary>
	public int outLineWidthOff
	{
		get { return m_nOutLineWidthOff; }
		set
		{
			m_nOutLineWidthOff = value;
		}
	}

    /// <summary>On状态下的图片大小</summary>
    public Vector3 imageSizeOn
    {
        get
        {
            return m_vImageSizeOn;
        }

        set
        {
            if (m_vImageSizeOn != value)
            {
                m_vImageSizeOn = value;
                // Reapplies the whole current state, so the new scale shows at once if it belongs
                // to the active state and size switching is on.
                _SwapToggle();
            }
        }
    }

    /// <summary>Off状态下的图片大小</summary>
    public Vector3 imageSizeOff
    {
        get
        {
            return m_vImageSizeOff;
        }

        set
        {
            if (m_vImageSizeOff != value)
            {
                m_vImageSizeOff = value;
                _SwapToggle();
            }
        }
    }

    /// <summary>On状态下的文字大小</summary>
    public Vector2 textSizeOn
    {
        get { return m_ptTextSizeOn; }
        set
        {
            // Unlike the image sizes, no swap is triggered here; the new text scale waits for the
            // next state change. textSizeOff behaves the same way.
            m_ptTextSizeOn = value;
        }
    }

    /// <summary>Off状态下的文字大小</summary>
    public Vector2 textSizeOff
    {
        get { return m_ptTextSizeOff; }
        set
        {
            m_ptTextSizeOff = value;
        }
    }

    /// <summary>On状态下的文本颜色</summary>
    public Color32 colorTextOn
    {
        get
        {
            return m_colorTextOn;
        }

        set
        {
            // Compared channel by channel, so assigning an identical colour does not re-run
            // _SwapToggle.
            if (m_colorTextOn.r != value.r ||
                m_colorTextOn.g != value.g ||
                m_colorTextOn.b != value.b ||
                m_colorTextOn.a != value.a)
            {
                m_colorTextOn = value;
                _SwapToggle();
            }
        }
    }

    /// <summary>Off状态下的文本颜色</summary>
    public Color32 colorTextOff
    {
        get
        {
            return m_colorTextOff;
        }

        set
        {
            if (m_colorTextOff.r != value.r ||
                m_colorTextOff.g != value.g ||
                m_colorTextOff.b != value.b ||
                m_colorTextOff.a != value.a)
            {
                m_colorTextOff = value;
                _SwapToggle();
            }
        }
    }

    /// <summary>On状态下文本描边的颜色</summary>
    public Color32 colorTextOutlineOn
    {
        get
        {
            return m_colorTextOutlineOn;
        }

        set
        {
            if (m_colorTextOutlineOn.r != value.r ||
                m_colorTextOutlineOn.g != value.g ||
                m_colorTextOutlineOn.b != value.b ||
                m_colorTextOutlineOn.a != value.a)
            {
                m_colorTextOutlineOn = value;
                _SwapToggle();
            }
        }
    }

    /// <summary>Off状态下文本描边的颜色</summary>
    public Color32 colorTextOutlineOff
    {
        get
        {
            return m_colorTextOutlineOff;
        }

        set
        {
            if (m_colorTextOutlineOff.r != value.r ||
                m_colorTextOutlineOff.g != value.g ||
                m_colorTextOutlineOff.b != value.b ||
                m_colorTextOutlineOff.a != value.a)
            {
                m_colorTextOutlineOff = value;
                _SwapToggle();
            }
        }
    }

    /// <summary>是否切换了文本颜色</summary>
    public bool isChangeColor
    {
        get
        {
            return m_IsChangeColor;
        }

        set
        {
            if (m_IsChangeColor != value)
            {
                m_IsChangeColor = value;
                _SwapToggle();
            }
        }
    }

    /// <summary>是否有文字描边</summary>
    public bool isTextOutLine
    {
        get
        {
            return m_IsTextOutLine;
        }

        set
        {
            if (m_IsTextOutLine != value)
            {
                m_IsTextOutLine = value;

                // The label effect follows the flag directly; the outline colour is then reapplied
                // by the swap only when colour switching is also on.
                if (null != m_uiLabelText)
                {
                    if (m_IsTextOutLine)
                    {
                        m_uiLabelText.effect = QUADELORLabel.E_EFFECT.Outline;
                    }
                    else
                    {
                        m_uiLabelText.effect = QUADELORLabel.E_EFFECT.None;
                    }
                }

                _SwapToggle();
            }
        }
    }

    /// <summary>是否切换文本</summary>
    public bool isChangeText
    {
        get
        {
            return m_IsChangeText;
        }

        set
        {
            if (m_IsChangeText != value)
            {
                m_IsChangeText = value;
                _SwapToggle();
            }
        }
    }

    /// <summary>是否切换文本尺寸</summary>
    public bool isChangeTextSize
    {
        get
        {
            return m_IsChangeTextSize;
        }

        set
        {
            if (m_IsChangeTextSize != value)
            {
                m_IsChangeTextSize = value;
                _SwapToggle();
            }
        }
    }

    /// <summary>是否切换图像尺寸</summary>
    public bool isChangeImageSize
    {
        get
        {
            return m_IsChangeImageSize;
        }

        set
        {
            if (m_IsChangeImageSize != value)
            {
                m_IsChangeImageSize = value;
                _SwapToggle();
            }
        }
    }

    /// <summary>是否为On</summary>
    public bool isChecked
    {
        get
        {
            return m_IsToggle;
        }

        set
        {
            // Setting the state this way ignores the lock and does not notify the radio group,
            // unlike _OnEvent.
            if (m_IsToggle != value)
            {
                m_IsToggle = value;
                _SwapToggle();
            }
        }
    }

    /// <summary>所属的单选组合</summary>
    public QUADELORRadioButton radio
    {
        get
        {
            return m_Radio;
        }

        set
        {
            if (m_Radio != value)
            {
                m_Radio = value;
            }
        }
    }

    /// <summary>单选组合用的索引</summary>
    public int radioindex
    {
        get { return m_nIndex; }
        set
        { 
            m_nIndex = value; 
        }
    }

    /// <summary>是否锁定操作</summary>
    public bool islock
    {
        get { return m_Islock; }
        set { m_Islock = value; }
    }

    /// <summary>On状态时的位置偏移</summary>
    public Vector3 onPos
    {
        get { return m_vOnPos; }
        // Changing the offset does not move the toggle until the next _SwapToggle recomputes the
        // target.
        set { m_vOnPos = value; }
    }

	/// <summary>运动速度</summary>
	public float speed
	{
		get { return m_fSpeed; }
		// Read every frame, so a new value takes effect on the next Update.
		set { m_fSpeed = value; }
	}

    void Start()
    {

    }

    void Update()
    {
        // Each frame moves at most m_fSpeed times deltaTime along the line to the target, clamped
        // to the remaining distance so it lands exactly; e.g. 3 units away at speed 60 with
        // deltaTime 0.016 moves 0.96.
        Vector3 vNowPoint = cachedTransform.localPosition;
        Vector3 vDiff = m_vTargetPos - vNowPoint;
        float fDiffLength = vDiff.magnitude;

        // Distances at or below 0.00001 count as arrived, so a settled toggle does no work.
        if (0.00001f < fDiffLength)
        {
            float fMoveValue = m_fSpeed * Time.deltaTime;
            fMoveValue = Mathf.Min(fDiffLength, fMoveValue);

            cachedTransform.localPosition = vNowPoint + (vDiff.normalized * fMoveValue);

            // While moving on a static panel, the image and label are marked changed every frame;
            // the label is marked only when an image exists.
            if (null != m_image && m_image.panel.isStatic)
            {
                m_image.changed = true;

                if (null != m_uiLabelText)
                {
                    m_uiLabelText.changed = true;
                }
            }
        }
    }

    void Awake()
    {
        // Falls back to the first image on this object or its children when none was assigned.
        if (null == m_image)
        {
            m_image = GetComponentInChildren<QUADELORImage>();
        }

        // 按键的消息机制确认
        m_uiButtonMsg = GetComponent<QUADELORButtonMessage>();

        // Without a button-message component, or with one not set to OnClick, the toggle stays
        // press-driven.
        if (null != m_uiButtonMsg)
        {
            if (m_uiButtonMsg.eMsg == QUADELORButtonMessage.E_MSG.OnClick)
            {
                m_IsPressType = false;
            }
        }

        // 位置处理
        m_vOffPos = cachedTransform.localPosition;

        // The position at Awake is taken as Off, so a toggle authored as On jumps by m_vOnPos at
        // once instead of animating.
        if (m_IsToggle)
        {
            cachedTransform.localPosition = m_vOffPos + m_vOnPos;
        }
        else
        {
            cachedTransform.localPosition = m_vOffPos;
        }

        // Target equals the current position, so Update starts at rest.
        m_vTargetPos = cachedTransform.localPosition;

        // 文本处理
        if (m_IsChangeText)
        {
            // Only position and text are set here; sprite, colours and scales keep their authored
            // values until the first swap.
            m_uiLabelText.text = (m_IsToggle) ? m_strOnText : m_strOffText;
        }
    }

    void OnEnable()
    {
    }

    /// <summary>
    /// 点击（按键）事件
    /// </summary>
    public void OnClick()
    {
        // Click events act only when Awake switched the toggle to click mode.
        if (m_IsPressType)
        {
            // 不是点击型，而是按下型
            return;
        }

        _OnEvent();
    }

    /// <summary>
    /// 点击（按键）事件
    /// </summary>
    public void OnPress(bool IsPress)
    {
        // Only the press-down edge counts, so one press and release flips the state once.
        if (!IsPress || !m_IsPressType)
        {
            // 点击型
            return;
        }

        _OnEvent();
    }

    /// <summary>
    /// 事件处理
    /// </summary>
    void _OnEvent()
    {
        if (m_Islock)
        {
            return;
        }

        // Without a group, each event flips the state; in a group, only a toggle that is Off
        // reacts, so pressing an already-On member does nothing.
        if (null == m_Radio || !m_IsToggle)
        {
            m_IsToggle = !m_IsToggle;
            _SwapToggle();

            // The group is told only when this toggle has just turned On, with its index.
            if (null != m_Radio && m_IsToggle)
            {
                m_Radio.SwapToggle(m_nIndex);
            }
        }
    }

    /// <summary>
    /// 切换效果
    /// </summary>
    void _SwapToggle()
    {
        // Image处理
        if (null != m_image)
        {
            m_image.spriteName = (m_IsToggle) ? m_strOn : m_strOff;
            // MakePixelPerfect runs before the state scale, so with image-size switching on the
            // configured scale replaces whatever it set.
            m_image.MakePixelPerfect();

            if (m_IsChangeImageSize)
            {
                m_image.cachedTransform.localScale = (m_IsToggle) ? m_vImageSizeOn : m_vImageSizeOff;
            }
        }

        // 位移处理
        m_vTargetPos = (m_IsToggle) ? m_vOffPos + m_vOnPos : m_vOffPos;

        // Text处理
        if (null != m_uiLabelText)
        {
            // Text colour, outline colour, scale and text each change only under their own switch,
            // and only when a label exists.
            if (m_IsChangeColor)
            {
                m_uiLabelText.color = (m_IsToggle) ? m_colorTextOn : m_colorTextOff;
                
                // Outline colour changes only when colour switching and outline are both on.
                if(m_IsTextOutLine)
				m_uiLabelText.colorOutline = (m_IsToggle) ? m_colorTextOutlineOn : m_colorTextOutlineOff;
            }

            if (m_IsChangeTextSize)
            {
                // The Vector2 scale widens to a Vector3 with z 0; the outline width switches under
                // the same flag as the text scale.
                m_uiLabelText.cachedTransform.localScale = (m_IsToggle) ? m_ptTextSizeOn : m_ptTextSizeOff;
				m_uiLabelText.fxWidth = m_IsToggle ? m_nOutLineWidthOn : m_nOutLineWidthOff;
            }

            if (m_IsChangeText)
            {
                // Same choice Awake makes, so text and state agree after every swap.
                m_uiLabelText.text = (m_IsToggle) ? m_strOnText : m_strOffText;
            }
        }
    }
}
