/*
 * Steps an image through a list of sprite names, setting spriteName each time more than delay
 * seconds have passed while play is set. OnEnable restarts from the first name. After the last
 * name the index wraps to 0, and play is turned off unless loop is set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <remarks>
/// 이미지 시간에 따라 변경
/// </remarks>
[AddComponentMenu("SIX/UI/Image/ImageChange")]
public class QUADELORImageChange : QUADELORImage
{
    private List<string> m_listImage = new List<string>();
    private float m_fDelay;
    private bool m_IsPlay;
    private bool m_IsLoop;
    private Vector2 m_ptSize;

    private int m_nSel;
    private float m_fTime;

    public List<string> list
    {
        get { return m_listImage; }
        set { m_listImage = value; }
    }

    public float delay
    {
        get { return m_fDelay; }
        set { m_fDelay = value; }
    }

    public bool play
    {
        get { return m_IsPlay; }
        set { m_IsPlay = value; }
    }

    public bool loop
    {
        get { return m_IsLoop; }
        set { m_IsLoop = value; }
    }

    public Vector2 resize
    {
        get { return m_ptSize; }
        set { m_ptSize = value; }
    }
    


    void Start()
    {
    }

    public override void OnEnable()
    {
        base.OnEnable();

        // The first name appears only after the delay has passed, not immediately.
        m_fTime = 0;
        m_nSel = 0;
    }

    // Update is called once per frame
    public override void Update()
    {
        if ( m_IsPlay &&
             0 != m_listImage.Count )
        {
            m_fTime += Time.deltaTime;

            // The test is strict and the timer resets on each switch, so the image changes at most
            // once per frame.
            if ( m_fTime > m_fDelay )
            {
                if ( m_nSel < m_listImage.Count )
                {
                    spriteName = m_listImage[m_nSel];

                    m_fTime = 0;
                    m_nSel++;

                    if ( m_nSel >= m_listImage.Count )
                    {
                        if ( !m_IsLoop )
                        {
                            m_IsPlay = false;
                        }
                        m_nSel = 0;
                    }
                }
            }
        }
    }
}
