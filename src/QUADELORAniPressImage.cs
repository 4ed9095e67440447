/*
 * Chains three animations on a pair of images: a press overlay moves, then the target image
 * scales, then the overlay fades through the alpha animation. SetData loads all three from their
 * table IDs and wires the overlay to use the target's atlas and sit one depth above it. The
 * overlay is the object that is moved and faded, and the target's object is the one scaled.
 * Setting play starts the move, and Update polls the children, advancing the chain each time both
 * the move and the scale are idle.
 */
using UnityEngine;

[AddComponentMenu("QUADELOR/Animation/PressScale")]
public class QUADELORAniPressImage : MonoBehaviour
{
    public QUADELORImage m_imagePress;
    public QUADELORImage m_imageScale;

    public QUADELORAniObjectMove m_aniMove;
    public QUADELORAniObjectScale m_aniScale;
    public QUADELORAniAlpha m_aniAlpha;

    private bool m_IsEnd;
    private bool m_IsPlay;

    public QUADELORImage press
    {
        get
        {
            return m_imagePress;
        }

        set
        {
            m_imagePress = value;
        }
    }

    public QUADELORImage target
    {
        get
        {
            return m_imageScale;
        }

        set
        {
            m_imageScale = value;
        }
    }

    public QUADELORAniObjectMove pressmove
    {
        get
        {
            return m_aniMove;
        }

        set
        {
            m_aniMove = value;
        }
    }

    public QUADELORAniAlpha pressalpha
    {
        get
        {
            return m_aniAlpha;
        }

        set
        {
            m_aniAlpha = value;
        }
    }

    public QUADELORAniObjectScale targetscale
    {
        get
        {
            return m_aniScale;
        }

        set
        {
            m_aniScale = value;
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
            m_IsPlay = value;
            if (m_IsPlay)
            {
                m_aniMove.play = true;
            }
        }
    }

    public bool reset
    {
        set
        {
            if (value)
            {
                m_aniMove.reset = true;
                m_aniScale.reset = true;
                m_aniAlpha.reset = true;
                // Reset leaves the end flag set, so the first toggle in Update clears it and
                // starts the scale; if no reset has run, the flag starts false and the chain goes
                // from the move straight to the fade.
                m_IsEnd = true;
                m_aniAlpha.srccolor = 255;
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
        if (m_IsPlay)
        {
            if (false == m_aniMove.play)
            {
                if (false == m_aniScale.play)
                {
                    // The flag alternates: the first idle check starts the scale, and the next
                    // one, after the scale ends, stops the chain and starts the fade.
                    m_IsEnd = !m_IsEnd;

                    if (m_IsEnd)
                    {
                        m_IsPlay = false;
                        m_aniAlpha.play = true;
                    }
                    else
                    {
                        m_aniScale.play = true;
                    }
                }
            }
        }
    }

    public void SetData(int nItemID)
    {
        S_AniPressImage item;
        if (PFXmlMgr.Inst.m_xmlAniPressImage.GetData(nItemID, out item))
        {
            m_aniMove.SetData(item.nMoveID);
            m_aniScale.SetData(item.nScaleID);
            m_aniAlpha.SetData(item.nAlphaID);

            m_imagePress.atlas = m_imageScale.atlas;
            m_imagePress.spriteName = item.szSubImage;

            m_imagePress.depth = m_imageScale.depth+1;
            m_imagePress.MakePixelPerfect();

            m_aniAlpha.image = m_imagePress;

            m_aniMove.go = m_imagePress.gameObject;
            m_aniScale.go = m_imageScale.gameObject;
        }
    }
}
