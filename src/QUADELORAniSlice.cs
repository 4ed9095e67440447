/*
 * Draws a sprite as five vertical strips side by side and animates them spreading apart one after
 * another. UpdateUVs cuts the sprite's pixel rectangle into five equal-width slices. OnFill emits
 * one quad per strip, using that slice's texture coordinates and the widget color. Update grows
 * the gap of the selected strip until it passes the maximum gap, then moves on to the next. After
 * the last strip it either stops or, with roof on and count left, clears all gaps and repeats.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("QUADELOR/Animation/Slice")]
public class QUADELORAniSlice : QUADELORImage
{
    private float m_fMaxGap;
    private float m_fSpeed;
   
    private int m_nSel;
    private int m_nCount;
    /// <summary>
    /// Both arrays hold one entry per strip; their length of five matches the divisor in UpdateUVs
    /// and the 0.2 strip width in OnFill.
    /// </summary>
    private Rect[] m_rcSlices = new Rect[5];
    private float[] m_fGab = new float[5];
    
    private bool m_IsPlay;

    private bool m_IsRoof = true;
    public bool roof
    {
        get
        {
            return m_IsRoof;
        }

        set
        {
            m_IsRoof = value;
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
                // Starting play clears every gap and selects the first slot, so the strips snap
                // back together.
                m_nSel = 0;
                for (int i = 0; i < m_fGab.Length; ++i)
                    m_fGab[i] = 0f;
            }
        }
    }

    public bool end {
        get
        {
            return !m_IsPlay;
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


    public float gap
    {
        get
        {
            return m_fMaxGap;
        }

        set
        {
            m_fMaxGap = value;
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

    public bool reset
    {
        set
        {
            if(value)
            {
                m_IsPlay = false;
                m_nSel = 0;
                for (int i = 0; i < m_fGab.Length; ++i)
                    m_fGab[i] = 0f;
            }
        }
    }

    public override void Update()
    {
        base.Update();

        if (m_IsPlay)
        {
            if (m_fGab.Length > m_nSel)
            {
                // Slot 0's gap never moves a strip in OnFill, so its growth only delays the first
                // visible spread by about gap divided by speed seconds.
                if (m_fGab[m_nSel] > m_fMaxGap)
                {
                    m_nSel++;

                    if (m_nSel >=  m_fGab.Length)
                    {
                        m_nCount--;
                        // The sweep stops when the count, after decrementing, is zero or
                        // less. With roof on, a starting count of 2 stops after the second pass,
                        // and a count of 0 or below stops after the first pass.
                        if (false == m_IsRoof || 0 >= m_nCount)
                        {
                            m_IsPlay = false;
                            // Returning here keeps the index, now equal to the array length, from
                            // being used below.
                            return;
                        }
                        else
                        {
                            m_nSel = 0;
                            for (int i = 0; i < m_fGab.Length; ++i)
                                m_fGab[i] = 0f;
                        }
                    }
                }
                m_fGab[m_nSel] += Time.deltaTime * m_fSpeed;
                changed = true;
            }
        }
    }

    public override void OnFill(List<Vector3> verts, List<Vector2> uvs, List<Color32> cols)
    {
        if (m_sprite == null)
        {
            return;
        }

        float flAddX = 0f;

        for(int i = 0; i < m_rcSlices.Length;++i )
        {
            // Each strip is offset by its own gap plus all earlier gaps. Example: gaps 0, 0.1 and
            // 0.05 place strips 1 and 2 at x 0.3 and 0.55 instead of 0.2 and 0.4.
            var flGap = i > 0 ? m_fGab[i] : 0f;
        
            verts.Add(new Vector3(i * 0.2f + flGap + flAddX, 0f, 0f));
            verts.Add(new Vector3(i * 0.2f + flGap + flAddX + 0.2f, 0f, 0f));
            verts.Add(new Vector3(i * 0.2f + flGap + flAddX + 0.2f, -1f, 0f));
            verts.Add(new Vector3(i * 0.2f + flGap + flAddX, -1f, 0f));

            flAddX += flGap;

            _SetUV(i, uvs);
            _SetColor(cols);
        }
    }

    public override void UpdateUVs()
    {
        if (sprite == null)
        {
            return;
        }

        base.UpdateUVs();

        for(int i = 0; i < m_rcSlices.Length;++i )
        {
            m_rcSlices[i].x = uvPixel.x + i*uvPixel.width/5f;
            m_rcSlices[i].width = uvPixel.width/5f;

            m_rcSlices[i].y = uvPixel.y;
            m_rcSlices[i].height = uvPixel.height;
        }
    }

    void _SetUV(int nNum, List<Vector2> uvs)
    {
        if (m_rcSlices.Length <= nNum)
        {
            return;
        }

        Rect outer = EVDAZOMath.ConvertToTexCoords(m_rcSlices[nNum], (int)(mainTexture.width* atlas.ptTexScale.x), (int)(mainTexture.height* atlas.ptTexScale.y));

        Vector2 min2 = new Vector2(outer.xMin, outer.yMin);
        Vector2 max2 = new Vector2(outer.xMax, outer.yMax);

        // The UV corners follow the vertex order used in OnFill: top-left, top-right,
        // bottom-right, bottom-left.
        uvs.Add(new Vector2(min2.x, max2.y));
        uvs.Add(max2);
        uvs.Add(new Vector2(max2.x, min2.y));
        uvs.Add(min2);
    }

    void _SetColor(List<Color32> cols)
    {
        cols.Add(color);
        cols.Add(color);
        cols.Add(color);
        cols.Add(color);
    }

    /// <summary>
    /// UI용 세팅
    /// </summary>
    public void SetData(int nItemID)
    {
        S_AniSlice item;
        if (PFXmlMgr.Inst.m_xmlAniSlice.GetData(nItemID, out item))
        {
            m_fMaxGap = item.fGap;
            m_fSpeed = item.fSpeed;
            m_nCount = item.nCount;
            
            // Loading data clears progress but neither starts nor stops playback.
            m_nSel = 0;
            for (int i = 0; i < m_fGab.Length; ++i)
                m_fGab[i] = 0f;
        }
    }
}
