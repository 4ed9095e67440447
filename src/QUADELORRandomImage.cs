/*
 * Cycles a QUADELORImage through a list of sprite names and stops on the accepted index. While
 * play is set, each Update moves to the next name once the current speed entry's delay has passed.
 * It moves to the next speed entry every time/speed.Length seconds and applies the sprite and
 * size. Once the select time has passed and the shown index equals accept, the image holds for one
 * second. Then every counter resets and play turns off. list, speed, time and accept should be set
 * before play.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("SIX/UI/Image/RandomImage")]
[ExecuteInEditMode]
public class QUADELORRandomImage : MonoBehaviour
{
    public QUADELORImage	uiImage;
    public Vector2		ptImageSize;

    int m_nIndex;

    int m_nAcceptIndex;

    int m_nCheckIndex;
    float m_fTime;

    float m_fImageDelay;
    float m_fSelectTime;
    float m_fGradeTime;

    float[] m_fSpeed;

    bool m_IsPlay;
    bool m_IsEnd;


    List<string> listImage = new List<string>();

    public List<string> list
    {
        get { return listImage; }
        set { listImage = value; }
    }

    public float[] speed
    {
        set { m_fSpeed = value; }
    }
    public float time
    {
        set { m_fSelectTime = value; }
    }
    public bool play
    {
        get { return m_IsPlay; }
        set { m_IsPlay = value; }
    }
    public int accept
    {
        set { m_nAcceptIndex = value; }
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // A reset leaves m_nIndex at -1, which passes this guard, so the next step lands on index
        // 0.
        if (null == listImage || 0 == listImage.Count || listImage.Count <= m_nIndex)
        {
            return;
        }

        if (m_IsPlay == true)
        {
            m_fTime += Time.deltaTime;

            if (m_IsEnd == false)
            {
                // The roll stops only when both conditions hold, so it keeps cycling past the
                // select time until the accepted index comes up.
                if (m_fTime > m_fSelectTime && m_nIndex == m_nAcceptIndex)
                {
                    m_fTime = 0f;
                    m_IsEnd = true;
                    return;
                }
            }
            else
            {
                if (1f < m_fTime)
                {
                    m_IsPlay = false;
                    m_IsEnd = false;
                    m_nCheckIndex = 0;
                    m_nIndex = -1;
                    m_fTime = 0f;
                    m_fImageDelay = 0f;
                    m_fGradeTime = 0f;
                }
                return;
            }

            m_fGradeTime  += Time.deltaTime;
            m_fImageDelay += Time.deltaTime;

            // Each speed entry is the delay in seconds between two image changes.
            if (m_fSpeed.Length > m_nCheckIndex && m_fSpeed[m_nCheckIndex] < m_fImageDelay)
            {
                ++m_nIndex;
                if (m_nIndex >= listImage.Count)
                {
                    m_nIndex = 0;
                }

                // Example: time 3 with four speed entries moves to the next entry after 0.75 s of
                // grade time, and the last entry is kept once reached. Grade time is only checked
                // when an image advances.
                if (m_fGradeTime > (m_fSelectTime / m_fSpeed.Length))
                {
                    m_fGradeTime = 0f;
                    ++m_nCheckIndex;
                    if (m_nCheckIndex >= m_fSpeed.Length)
                    {
                        m_nCheckIndex--;
                    }
                }

                m_fImageDelay = 0f;
                if (null != uiImage && listImage.Count > m_nIndex)
                {
                    uiImage.spriteName = listImage[m_nIndex];
                    QUADELORWidget.ReSizeImage(uiImage, ptImageSize);
                }
            }
        }
    }
}
