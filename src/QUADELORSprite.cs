/*
 * Plays frame animations on an image by building a sprite name from the format name, the direction
 * and the frame number, and passing it to the base spriteName before resizing through
 * MakePixelPerfect. selMotion, selDir and formatName all feed into the selFrame setter, which is
 * the only place the name is rebuilt. OnUpdate advances time and lets the selected EVDAZOMotion
 * move the frame through ref arguments, then sends the result back through selFrame. Animation
 * runs only while lockanimation is true and either play mode or playTest is on.
 */
using UnityEngine;
using System.Text;

[AddComponentMenu("SIX/UI/Image/Sprite"), ExecuteInEditMode]
public class QUADELORSprite : QUADELORImage
{
    [SerializeField] private string m_strFormatName = null;
    [SerializeField] private EVDAZOMotion[] m_objMotion = null;
    [SerializeField] private int m_nDirCount = 1;

    private StringBuilder m_sb = new StringBuilder();
    private int m_nSelFrame = 0;
    /// <summary>
    /// Last frame a name was built for. selFrame compares against this rather than m_nSelFrame
    /// because Animate writes m_nSelFrame directly by ref, and the setter must still see the
    /// change; -1 forces a rebuild.
    /// </summary>
    private int m_nOldFrame = 0;
    private int m_nLoopCount = 0;
    private int m_nSelDir = 0;
    private int m_nSelMotion = 0;
    private float m_fAniTime = 0f;
    private float m_fSpeed = 1.0f;
    private bool m_IsLock = true;
    private bool m_IsEndAnimate = false;
    private bool m_IsPlayTest = false;

    public bool playTest
    {
        get { return m_IsPlayTest; }
        set { m_IsPlayTest = value; }
    }

    public bool lockanimation
    {
        get { return m_IsLock; }
        set { m_IsLock = value; }
    }
    public EVDAZOMotion[] motions
    {
        get { return m_objMotion; }
        set { m_objMotion = value; }
    }
    public int motionCount
    {
        get { return (null != m_objMotion) ? m_objMotion.Length : 0; }
    }
    public int directCount
    {
        get { return m_nDirCount; } 
        set { m_nDirCount = value; }
    }

    public int selMotion
    {
        get { return m_nSelMotion; }
        set
        {
            if (m_nSelMotion != value)
            {
                m_nSelMotion = value;
                m_nLoopCount = 0;
                m_fAniTime = 0f;

                // An out-of-range index keeps the current frame but still resets the loop count
                // and time.
                if (null != m_objMotion && 0 <= m_nSelMotion && m_objMotion.Length > m_nSelMotion)
                    this.selFrame = m_objMotion[m_nSelMotion].beginFrame;
            }
        }
    }

    public int selFrame
    {
        get { return m_nSelFrame; }
        set
        {
            if (m_nOldFrame != value)
            {
                m_nSelFrame = value;
                m_nOldFrame = value;

                m_sb.Length = 0;
                m_sb.Append(m_strFormatName);
                m_sb.Append("_");
                m_sb.Append(m_nSelDir);
                m_sb.Append("_");
                // Example: format "run", direction 2, frame 7 give "run_2_007"; frames above 999
                // print all their digits.
                m_sb.Append(m_nSelFrame.ToString("000.###"));

                this.spriteName = m_sb.ToString();

                this.MakePixelPerfect();
            }
        }
    }

    public int selDir
    {
        get { return m_nSelDir; }
        set 
        {
            // Only the upper bound is clamped: with 4 directions, 9 becomes 3.
            value = Mathf.Min(m_nDirCount - 1, value);
            if (m_nSelDir != value)
            {
                m_nSelDir = value;
                m_nOldFrame = -1;
                this.selFrame = m_nSelFrame;
            }
        }
    }

    public string formatName
    {
        get { return m_strFormatName; }
        set
        {
            // An empty current name always takes the new value, even when that value is also
            // empty.
            if (true == string.IsNullOrEmpty(m_strFormatName) || false == m_strFormatName.Equals(value))
            {
                m_strFormatName = value;
                m_nOldFrame = -1;
                this.selFrame = m_nSelFrame;
            }
        }
    }

    public bool endAnimate
    {
        get { return m_IsEndAnimate; }
    }

    public override bool OnUpdate() 
    {
        base.OnUpdate();

        if (null == m_objMotion || 0 > m_nSelMotion || m_objMotion.Length <= m_nSelMotion || null == m_objMotion[m_nSelMotion])
            return false;

        if (false == m_IsPlayTest && false == m_IsPlayMode)
            return false;

        if (false == m_IsLock)
            return false;

        // Time accumulates from the last frame change; playTest uses the fixed step.
        m_fAniTime += (m_IsPlayTest) ? Time.fixedDeltaTime : Time.deltaTime;
        // Returns true only when Animate reports a frame change, after which time restarts from
        // zero.
        if (true == m_objMotion[m_nSelMotion].Animate(ref m_IsEndAnimate, ref m_nSelFrame, ref m_nLoopCount, m_fAniTime, m_fSpeed))
        {
            this.selFrame = m_nSelFrame;
            m_fAniTime = 0f;
            return true;
        }

        return false;
    }

    public void ResetMotion()
    {
        // If the last built frame was already 0, the name is not rebuilt.
        this.selFrame = 0;
        m_nLoopCount = 0;
        m_IsEndAnimate = false;
        m_fAniTime = 0f;
    }
}
