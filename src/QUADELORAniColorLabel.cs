/*
 * Fades a QUADELORLabel's color back and forth between a source and a destination color, one leg
 * per pass, with an optional pause after each leg. SetData loads the count, speed, pause and both
 * colors from the XML table, and a table count of zero turns on endless looping. Assigning label
 * records the label's current color as the source. Setting play first runs reset, which restores
 * that source color and clears the counter and progress. Update then advances the blend each
 * frame, flipping direction and entering the pause whenever a leg completes.
 */
using UnityEngine;


[AddComponentMenu("QUADELOR/Animation/Color_Label")]
public class QUADELORAniColorLabel : MonoBehaviour
{
    private QUADELORLabel m_uiLabel;

    private Vector4 m_vSrcColor;
    private Vector4 m_vDstColor;

    private float m_fWaitTime;
    private float m_fSpeed;
    private float m_fMove;
    private float m_fTime;
    
    private int m_nCount;
    private bool m_IsReverse;
    private bool m_IsWait;
    private bool m_IsPlay;
    private bool m_IsLoop;


    public QUADELORLabel label
    {
        get
        {
            return m_uiLabel;
        }

        set
        {
            m_uiLabel = value;

            // The label must be assigned before play or reset, since reset writes the source color
            // back into it.
            m_vSrcColor = (Color)m_uiLabel.color;
        }
    }

    public Vector4 srcColor
    {
        get
        {
            return m_vSrcColor;
        }

        set
        {
            m_vSrcColor = value;
        }
    }

    public Vector4 dstColor
    {
        get
        {
            return m_vDstColor;
        }

        set
        {
            m_vDstColor = value;
        }
    }

    public float waittime
    {
        get
        {
            return m_fWaitTime;
        }

        set
        {
            m_fWaitTime = value;
        }
    }

    public float speed
    {
        get
        {
            return m_fSpeed;
        }

        set
        {
            m_fSpeed = value;
        }
    }

    public int count
    {
        get
        {
            return m_nCount;
        }

        set
        {
            m_nCount = value;
        }
    }

    public bool play
    {
        get
        {
            return m_IsPlay;
        }

        set
        {
            reset = true;
            m_IsPlay = value;
        }
    }

    public bool reset
    {
        set
        {
            if(value)
            {
                m_nCount = 0;
                m_IsPlay = false;
                m_IsWait = false;
                m_IsReverse = false;

                m_fTime = 0f;
                m_fMove = 0f;

                m_uiLabel.color = (Color)m_vSrcColor;
            }
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // While pausing, only the timer advances and the color holds; the blend resumes once the
        // timer passes the wait time.
        if(m_IsWait)
        {
            m_fTime += Time.deltaTime;
            if(m_fWaitTime < m_fTime)
            {
                m_fTime = 0f;
                m_IsWait = false;
            }
        }
        else if (m_IsPlay)
        {
            var srcColor = !m_IsReverse ? m_vSrcColor : m_vDstColor;
            var dstColor = !m_IsReverse ? m_vDstColor : m_vSrcColor;
            
            // Example: speed 2 at 0.02 s per frame adds 0.04, so a leg passes 1 after about 26
            // frames; Vector4.Lerp clamps t, so that last frame shows exactly the end color.
            m_fMove += m_fSpeed * Time.deltaTime; ;

            var color = Vector4.Lerp(srcColor, dstColor, m_fMove);
            
            m_uiLabel.color = (Color)color;

            if (1f < m_fMove)
            {
                m_fMove = 0f;
                m_IsReverse = !m_IsReverse;
                m_IsWait = true;

                // With looping on, the count never changes and legs repeat forever; otherwise a
                // count at or below zero after decrementing ends playback and cancels the pause
                // just requested.
                if (false == m_IsLoop)
                {
                    m_nCount--;

                    if (0 >= m_nCount)
                    {
                        m_nCount = 0;
                        m_IsPlay = false;
                        m_IsWait = false;
                    }
                }
            }
        }
    }

    public void SetData(int nItemID)
    {
        S_AniColor item;
        if (PFXmlMgr.Inst.m_xmlAniColor.GetData(nItemID, out item))
        {
            m_nCount = item.nCount;
            m_fSpeed = item.fSpeed;
            m_fWaitTime = item.fWaitTime;

            m_vSrcColor = item.cSrcColor;
            m_vDstColor = item.cDstColor;

            // Only SetData sets the loop flag.
            m_IsLoop = m_nCount == 0 ? true : false;
        }
    }
}
