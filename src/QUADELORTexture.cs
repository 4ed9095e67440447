/*
 * Draws a widget's main texture as a quad sized by the transform scale, with optional cropping,
 * mirroring and cut corners. MakePixelPerfect turns the texture's pixel size, the scale factor,
 * flip and the chosen clip mode into localScale. OnFill emits matching vertices and UVs for the
 * same mode. Setters mark the widget changed and resize where the mode affects scale, and OnUpdate
 * adopts the material's texture when it differs.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode, AddComponentMenu("SIX/UI/Image/Texture")]
public class QUADELORTexture : QUADELORWidget
{
    [SerializeField] private float m_fRoundCutSize = 0f;
    [SerializeField] private Rect m_rcUVClip = new Rect();
    [SerializeField] private bool m_IsUVClip = false;
    [SerializeField] private bool m_IsUVClipFixed = false;
    [SerializeField] private bool m_IsAutoClip = false;
    [SerializeField] private bool m_IsAutoScale = false;
    [SerializeField] private bool m_IsFlip = false;
    [SerializeField] private bool m_IsClipSize = false;
    [SerializeField] private bool m_IsRoundCut = false;
    /// <summary>
    /// Factor applied to texture pixels; autoScale overwrites it from the clip size.
    /// </summary>
    [SerializeField] private Vector2 m_ptScale = Vector2.one;
    /// <summary>
    /// Visible area in pixels, used by autoClip and autoScale.
    /// </summary>
    [SerializeField] private Vector2 m_ptClipSize = Vector2.zero;
    /// <summary>
    /// Top-left pixel of the visible window when uvClip is on without uvClipFixed.
    /// </summary>
    [SerializeField] private Vector2 m_ptClipOffset = Vector2.zero;

    public Vector2 scale
    {
        get { return m_ptScale; }
        set
        {
            if (m_ptScale != value)
            {
                m_ptScale = value;
                this.MakePixelPerfect();
                this.changed = true;
            }
        }
    }

    public bool flip
    {
        get { return m_IsFlip; }
        set 
        {
            if (m_IsFlip != value)
            {
                m_IsFlip = value;
                this.MakePixelPerfect();
            }
        }
    }

    public Vector2 clipSize
    {
        get { return m_ptClipSize; }
        set
        {
            if (m_ptClipSize != value)
            {
                m_ptClipSize = value;
                this.changed = true;
            }
        }
    }

    public Vector2 clipOffset
    {
        get { return m_ptClipOffset; }
        set
        {
            if (m_ptClipOffset != value)
            {
                m_ptClipOffset = value;
                this.changed = true;
            }
        }
    }

    public float roundCutSize
    {
        get { return m_fRoundCutSize; }
        set
        {
            if (m_fRoundCutSize != value)
            {
                m_fRoundCutSize = value;
                this.changed = true;
            }
        }
    }

    public Rect rcClip
    {
        get { return m_rcUVClip; }
        set
        {
            if (m_rcUVClip != value)
            {
                m_rcUVClip = value;
                this.changed = true;

                // rcClip affects scale only in the isClipSize branch of MakePixelPerfect.
                if (true == m_IsClipSize)
                    this.MakePixelPerfect();
            }
        }
    }

    public bool uvClip
    {
        get { return m_IsUVClip; }
        set
        {
            if (m_IsUVClip != value)
            {
                m_IsUVClip = value;
                this.changed = true;
            }
        }
    }

    public bool uvClipFixed
    {
        get { return m_IsUVClipFixed; }
        set
        {
            if (m_IsUVClipFixed != value)
            {
                m_IsUVClipFixed = value;
                this.changed = true;
            }
        }
    }

    public bool autoClip
    {
        get { return m_IsAutoClip; }
        set
        {
            if (m_IsAutoClip != value)
            {
                m_IsAutoClip = value;
                // autoClip implies uvClip, and a clip size of zero defaults to the texture's pixel
                // size.
                m_IsUVClip = value;
                this.changed = true;

                if (m_IsAutoClip)
                {
                    if (0.00001f > m_ptClipSize.x)
                        m_ptClipSize.x = this.mainTexture.width;

                    if (0.00001f > m_ptClipSize.y)
                        m_ptClipSize.y = this.mainTexture.height;
                }

                this.MakePixelPerfect();
            }
        }
    }

    public bool autoScale
    {
        get { return m_IsAutoScale; }
        set
        {
            if (m_IsAutoScale != value)
            {
                m_IsAutoScale = value;
                // autoScale drives autoClip; turning it off restores a scale of one.
                this.autoClip = value;

                if (false == value)
                {
                    m_ptScale = Vector2.one;
                    this.MakePixelPerfect();
                    this.changed = true;
                }
            }
        }
    }

    public bool isClipSize
    {
        get { return m_IsClipSize; }
        set
        {
            if (m_IsClipSize != value)
            {
                m_IsClipSize = value;
                this.MakePixelPerfect();
            }
        }
    }

    public bool isRoundCut
    {
        get { return m_IsRoundCut; }
        set
        {
            if (m_IsRoundCut != value)
            {
                m_IsRoundCut = value;
                this.changed = true;
            }
        }
    }

    public override bool OnUpdate()
    {
        // Returns true only when the texture was swapped.
        if (null != material && this.mainTexture != material.mainTexture)
        {
            this.mainTexture = material.mainTexture as Texture2D;
            this.MakePixelPerfect();
            return true;
        }

        return false;
    }

    public override void MakePixelPerfect()
    {
        Texture2D tex = mainTexture;

        if (null != tex)
        {
            Vector3 pos = cachedTransform.localScale;

            // In the free-window mode the x/y scale is left alone: the quad keeps whatever size it
            // has, and OnFill derives the visible window from that size.
            if (true == m_IsUVClip && false == m_IsUVClipFixed)
            {
                pos.z = 1f;
            }
            else if (true == m_IsClipSize)
            {
                // The clip edges are trimmed from the size: a texture 256 wide with clip x 16 and
                // width 32 at scale one gives 256 - 48 = 208.
                pos.x = m_ptScale.x * (tex.width - m_rcUVClip.xMax) * ((true == m_IsFlip) ? -1f : 1f);
                pos.y = m_ptScale.y * (tex.height - m_rcUVClip.yMax);
                pos.z = 1f;
            }
            else
            {
                if(true == m_IsAutoScale)
                {
                    // Example: a 200 × 100 texture with clip size 50 × 50 gives a scale of 0.5
                    // each way and a 100 × 50 quad.
                    float nMin = Mathf.Min(tex.width, tex.height);
                    m_ptScale.x = m_ptClipSize.x / nMin;
                    m_ptScale.y = m_ptClipSize.y / nMin;
                }

                pos.x = m_ptScale.x * tex.width * ((true == m_IsFlip) ? -1f : 1f);
                pos.y = m_ptScale.y * tex.height;
                pos.z = 1f;
            }

            cachedTransform.localScale = pos;
        }
    }

    public override void OnFill(List<Vector3> verts, List<Vector2> uvs, List<Color32> cols)
    {
        Texture2D tex = mainTexture;
        if (null == tex)
            return;

        Rect rc = new Rect();

        if (true == m_IsUVClip && false == m_IsUVClipFixed)
        {
            float wid = tex.width;
            float hei = tex.height;
            Vector3 ts = cachedTransform.localScale;

            verts.Add(new Vector3(0f, 0f, 0f));
            verts.Add(new Vector3(1f, 0f, 0f));
            verts.Add(new Vector3(1f, -1f, 0f));
            verts.Add(new Vector3(0f, -1f, 0f));

            // Example: 256 × 256 texture, scale one, quad 64 × 64, offset (32, 16) gives u from
            // 0.125 spanning 0.25 and v from (256 - 16 - 64) / 256 = 0.6875 spanning 0.25. The
            // offset y counts down from the top while v counts up.
            rc.x = m_ptClipOffset.x / wid;
            rc.y = (hei - m_ptClipOffset.y - ts.y / m_ptScale.y) / hei;
            rc.width = ts.x / m_ptScale.x / wid;
            rc.height = ts.y / m_ptScale.y / hei;

            uvs.Add(new Vector2(rc.x, rc.yMax));
            uvs.Add(new Vector2(rc.xMax, rc.yMax));
            uvs.Add(new Vector2(rc.xMax, rc.y));
            uvs.Add(new Vector2(rc.x, rc.y));

            Color32 colNormal = colorResult;
            cols.Add(colNormal);
            cols.Add(colNormal);
            cols.Add(colNormal);
            cols.Add(colNormal);
        }
        else
        {
            // Here rc holds trim fractions, not a rectangle: x is the left trim, width the right,
            // y the top and height the bottom, each as a share of the scaled texture size.
            if (true == m_IsUVClip)
            {
                float nWid = tex.width * m_ptScale.x;
                float nHei = tex.height * m_ptScale.y;

                if (true == m_IsAutoClip)
                {
                    Vector2 og = offset;
                    // The pivot decides where the clip sits. With offset x -0.5 and a 200-wide
                    // image clipped to 100, both trims are 50; with offset x 0, the left trim is 0
                    // and the right is 100.
                    og.x = 1f + og.x;

                    if (m_ptClipSize.x < nWid)
                    {
                        m_rcUVClip.x = nWid - (nWid * og.x + m_ptClipSize.x * (1f - og.x));
                        m_rcUVClip.width = nWid - (nWid * (1f - og.x) + m_ptClipSize.x * og.x);
                    }
                    else
                    {
                        // When the image already fits within the clip size, nothing is trimmed on
                        // that axis.
                        m_rcUVClip.x = 0f;
                        m_rcUVClip.width = 0f;
                    }

                    // Vertically, offset y is used as is: 0 keeps the top edge and trims the
                    // bottom, 1 keeps the bottom edge and trims the top.
                    if (m_ptClipSize.y < nHei)
                    {
                        m_rcUVClip.y = nHei - (nHei * (1f - og.y) + m_ptClipSize.y * og.y);
                        m_rcUVClip.height = nHei - (nHei * og.y + m_ptClipSize.y * (1f - og.y));
                    }
                    else
                    {
                        m_rcUVClip.y = 0f;
                        m_rcUVClip.height = 0f;
                    }
                }

                rc.x = m_rcUVClip.x / nWid;
                rc.y = m_rcUVClip.y / nHei;
                rc.width = m_rcUVClip.width / nWid;
                rc.height = m_rcUVClip.height / nHei;
            }
            else
            {
                rc.x = 0f;
                rc.y = 0f;
                rc.width = 0f;
                rc.height = 0f;
            }

            Rect rcPos = new Rect();
            // With isClipSize the scale was already shrunk by MakePixelPerfect, so the vertices
            // span the full unit quad and only the UVs are trimmed.
            if (true == m_IsClipSize)
            {
                rcPos.x = 0f;
                rcPos.y = 0f;
                rcPos.width = 1f;
                rcPos.height = -1f;
            }
            else
            {
                // Otherwise the vertices are trimmed by the same fractions as the UVs, so the
                // visible part keeps its place inside an unchanged scale.
                rcPos.x = 0f + rc.x;
                rcPos.y = 0f - rc.y;
                rcPos.width = 1f - rc.width;
                rcPos.height = -1f + rc.height;
            }

            Color32 colVert = colorResult;

            if(true == m_IsRoundCut)
            {
                // The corner cut in pixels becomes a share of the quad width: 4 pixels on a
                // 100-wide quad gives 0.04, applied on both axes and to the UVs.
                float nSize = m_fRoundCutSize / cachedTransform.localScale.x;

                // Three quads stacked from top to bottom: a top band with its upper corners cut, a
                // full-width middle band, and a bottom band with its lower corners cut.
                verts.Add(new Vector3(rcPos.x + nSize, rcPos.y, 0f));
                verts.Add(new Vector3(rcPos.width - nSize, rcPos.y, 0f));
                verts.Add(new Vector3(rcPos.width, rcPos.y - nSize, 0f));
                verts.Add(new Vector3(rcPos.x, rcPos.y - nSize, 0f));

                verts.Add(new Vector3(rcPos.x, rcPos.y - nSize, 0f));
                verts.Add(new Vector3(rcPos.width, rcPos.y - nSize, 0f));
                verts.Add(new Vector3(rcPos.width, rcPos.height + nSize, 0f));
                verts.Add(new Vector3(rcPos.x, rcPos.height + nSize, 0f));

                verts.Add(new Vector3(rcPos.x, rcPos.height + nSize, 0f));
                verts.Add(new Vector3(rcPos.width, rcPos.height + nSize, 0f));
                verts.Add(new Vector3(rcPos.width - nSize, rcPos.height, 0f));
                verts.Add(new Vector3(rcPos.x + nSize, rcPos.height, 0f));

                // UVs follow the same three bands so the texture lines up with the cut vertices.
                uvs.Add(new Vector2(0f + rc.x + nSize, 1f - rc.y));
                uvs.Add(new Vector2(1f - rc.width - nSize, 1f - rc.y));
                uvs.Add(new Vector2(1f - rc.width, 1f - rc.y - nSize));
                uvs.Add(new Vector2(0f + rc.x, 1f - rc.y - nSize));

                uvs.Add(new Vector2(0f + rc.x, 1f - rc.y - nSize));
                uvs.Add(new Vector2(1f - rc.width, 1f - rc.y - nSize));
                uvs.Add(new Vector2(1f - rc.width, 0f + rc.height + nSize));
                uvs.Add(new Vector2(0f + rc.x, 0f + rc.height + nSize));

                uvs.Add(new Vector2(0f + rc.x, 0f + rc.height + nSize));
                uvs.Add(new Vector2(1f - rc.width, 0f + rc.height + nSize));
                uvs.Add(new Vector2(1f - rc.width - nSize, 0f + rc.height));
                uvs.Add(new Vector2(0f + rc.x, 0f + rc.height));

                cols.Add(colVert);
                cols.Add(colVert);
                cols.Add(colVert);
                cols.Add(colVert);

                cols.Add(colVert);
                cols.Add(colVert);
                cols.Add(colVert);
                cols.Add(colVert);

                cols.Add(colVert);
                cols.Add(colVert);
                cols.Add(colVert);
                cols.Add(colVert);
            }
            else
            {
                verts.Add(new Vector3(rcPos.x, rcPos.y, 0f));
                verts.Add(new Vector3(rcPos.width, rcPos.y, 0f));
                verts.Add(new Vector3(rcPos.width, rcPos.height, 0f));
                verts.Add(new Vector3(rcPos.x, rcPos.height, 0f));

                uvs.Add(new Vector2(0f + rc.x, 1f - rc.y));
                uvs.Add(new Vector2(1f - rc.width, 1f - rc.y));
                uvs.Add(new Vector2(1f - rc.width, 0f + rc.height));
                uvs.Add(new Vector2(0f + rc.x, 0f + rc.height));

                cols.Add(colVert);
                cols.Add(colVert);
                cols.Add(colVert);
                cols.Add(colVert);
            }
        }
    }

}
