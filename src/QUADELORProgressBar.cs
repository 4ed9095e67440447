/*
 * Draws a nine-slice sprite in which only a fraction, pos, of the middle column or row is shown,
 * so the bar fills in one of four directions. UpdateUVs splits the sprite's pixel rect into nine
 * slices by its border, with row 0 at the top. OnFill emits one quad per visible slice, sized by
 * _CheckScale so borders keep their on-screen size while the middle stretches and is multiplied by
 * pos. pos and min set the shown value directly, while posAni sets a target that Update walks pos
 * toward. The mesh is flagged changed only when the rounded pixel length of the bar changes.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("SIX/UI/Progress/ProgressBar")]
[ExecuteInEditMode]
public class QUADELORProgressBar : QUADELORImage
{
    public enum E_IMG_SPREAD
    {
        toRight,
        toLeft,
        toTop,
        toBottom,
        Total
    };
    /// <summary>
    /// Caps posAni targets and values set through min just below full, so those paths never reach
    /// the full-bar layout that pos of 1 or more selects.
    /// </summary>
    public const float END_POS = 0.999f;
     
    [SerializeField] E_IMG_SPREAD m_eType;
    [SerializeField] float m_fSpeed;
    
    float m_fPos;
    float m_fAniPos;
    
    int m_nMin;
    int m_nMax = 1;
    
    Rect[] m_rcSlices = new Rect[9]; 

    public float pos
    {
        get { return m_fPos; } 
        set 
        {
            if (m_fPos != value)
            {
                // Taken before the new value is stored, so a rebuild is flagged only when the
                // rounded pixel length differs.
                int now = _GetPixelSize(m_fPos);
                 
                m_fPos = value;

                m_fAniPos = Mathf.Min(m_fPos, END_POS);
				// The animation target is set equal to the shown value, so assigning pos ends any
				// running animation.
				m_fAniPos = m_fPos;
				 
                // Keeps min in step with pos, for example max 200 and pos 0.25 give min 50.
                m_nMin = Mathf.RoundToInt(m_nMax * m_fPos);

                if (now != _GetPixelSize(m_fPos))
                    changed = true;
            }
        }
    }
    
    public float posAni
    {
        get { return m_fAniPos; }
        set
        {
            m_fAniPos = value;
            // Capped at END_POS, so an animation driven through posAni stops just short of full.
            m_fAniPos = Mathf.Min(m_fAniPos, END_POS);
        }
    }

    public E_IMG_SPREAD type
    {
        get { return m_eType; }
        set
        {
            if (m_eType != value)
            {
                m_eType = value;
                changed = true;
            }
        }
    }

    public float speed
    {
        get { return m_fSpeed; }
        set { m_fSpeed = value; }
    }

    public int min
    {
        get { return m_nMin; }
        set
        {
            if (m_nMin != value)
            {
				m_nMin = value;
                // min 10 with max 10 gives 1.0, capped to 0.999; the target is set to match, so no
                // animation runs. Changing max afterwards does not recompute pos.
                m_fPos = (float)m_nMin / (float)m_nMax;
                m_fPos = Mathf.Min(m_fPos, END_POS);

                m_fAniPos = m_fPos;

                changed = true;
            }
        }
    }
    
    public int max 
    {
        get { return m_nMax; }
        set
        {
            if (m_nMax != value)
            {
                m_nMax = value;
                changed = true;
            }
        }
    }

    public bool endAnimate
    {
        // True once the shown value is within 0.00001 of the target.
        get { return 0.00001f > Mathf.Abs(m_fAniPos - m_fPos); }
    }

    public override void Update()
    {
        base.Update();

        // Animation runs only while the shown value differs from the target and speed is positive;
        // a zero speed leaves the bar waiting.
        if (m_fAniPos != m_fPos && 0.00001f < m_fSpeed)
        {
            float gap = m_fAniPos - m_fPos;
            // Speed is in pos units per second, further scaled by TIME_SCALE.
            float move = m_fSpeed * Time.deltaTime * TIME_SCALE;

            int now = _GetPixelSize(m_fPos);
            // Snaps onto the target when it is closer than one step, so pos never overshoots.
            if (Mathf.Abs(gap) < move)
            {
                m_fPos = m_fAniPos;
            }
            else if (0.00001f < gap)
            {
                m_fPos += move;
            }
            else
            {
                m_fPos -= move;
            }

            if (now != _GetPixelSize(m_fPos))
                changed = true;
        }
    }

    /// UIWidget Update
     public override void OnFill(List<Vector3> verts, List<Vector2> uvs, List<Color32> cols)
    {
        if (null == m_sprite)
            return;

        float fStartX = 0.0f;
        float fX = 0.0f;
        float fY = 0.0f;

        // Vertex coordinates are built in rcUV units and multiplied by these inverses, so the
        // whole sprite spans 0 to 1 in x and 0 to -1 in y.
        Vector2 vSrcInver = new Vector2(1.0f / m_sprite.rcUV.width, 1.0f / m_sprite.rcUV.height);
        Vector2 vLocalScaleInver = new Vector2(1.0f / cachedTransform.localScale.x, 1.0f / cachedTransform.localScale.y);

        switch(m_eType)
        {
            case E_IMG_SPREAD.toRight:
            case E_IMG_SPREAD.toLeft:
                // For toLeft this works out to rcUV.width, the right edge; widths are negated
                // below so quads grow leftward from there.
                fStartX = m_eType == E_IMG_SPREAD.toLeft ? ((cachedTransform.localScale.x / vSrcInver.x) * vLocalScaleInver.x) : 0.0f;
                fX = fStartX;

                for (int i = 0; i < m_rcSlices.Length; i++)
                {
                    Vector2 vSize = _CheckScale(i, vSrcInver, vLocalScaleInver);

                    if (E_IMG_SPREAD.toLeft == m_eType)
                    {
                        vSize.x = -vSize.x;
                    }

                    verts.Add(new Vector3(vSrcInver.x * fX, vSrcInver.y * fY, 0f));
                    verts.Add(new Vector3(vSrcInver.x * (fX + vSize.x), vSrcInver.y * fY, 0f));
                    verts.Add(new Vector3(vSrcInver.x * (fX + vSize.x), vSrcInver.y * (fY - vSize.y), 0f));
                    verts.Add(new Vector3(vSrcInver.x * fX, vSrcInver.y * (fY - vSize.y), 0f));

                    // Slices go left to right, and after each third slice x returns to the start
                    // and y steps down one row.
                    fX += vSize.x;
                    if (i % 3 == 2)
                    {
                        fX = fStartX;
                        fY -= vSize.y;
                    }
                     
                    _SetUV(i, uvs);     
                    _SetColor(cols);

                    // When the next slice is hidden, it is skipped along with its row step. With a
                    // full bar this drops the right column, whose width the middle slice has
                    // already absorbed.
                    if (false == _IsShowImage(i + 1))
                    {
                        i++;
                        if (i % 3 == 2)
                        {
                            fX = fStartX;
                            fY -= vSize.y;
                        }
                    }
                }
                break;

            case E_IMG_SPREAD.toTop:
            case E_IMG_SPREAD.toBottom:
                fX = m_sprite.rcUV.width;
                fY = -m_sprite.rcUV.height;
                // For toBottom this works out to 0, the top edge, with heights negated so rows
                // grow downward; toTop starts at the bottom edge.
                fY = m_eType == E_IMG_SPREAD.toBottom ? (-(cachedTransform.localScale.y / vSrcInver.y) * vLocalScaleInver.y + m_sprite.rcUV.height) : -m_sprite.rcUV.height;

                // A full bar skips the top row, since the middle row already includes its height.
                int nStart = 1.0f <= m_fPos ? 3 : 0;
                for (int i = m_rcSlices.Length - 1; i >= nStart; i--)
                {
                    Vector2 vSize = _CheckScale(i, vSrcInver, vLocalScaleInver);
                    if (E_IMG_SPREAD.toBottom == m_eType)
                    {
                        vSize.y = -vSize.y;
                    }

                    // Slices are walked from the last one backward, laying each quad right to
                    // left.
                    fX -= vSize.x;
                    verts.Add(new Vector3(vSrcInver.x * fX, vSrcInver.y * (fY + vSize.y), 0f));
                    verts.Add(new Vector3(vSrcInver.x * (fX + vSize.x), vSrcInver.y * (fY + vSize.y), 0f));
                    verts.Add(new Vector3(vSrcInver.x * (fX + vSize.x), vSrcInver.y * fY, 0f));
                    verts.Add(new Vector3(vSrcInver.x * fX, vSrcInver.y * fY, 0f));

                    // After a row's first-column slice, x returns to the right edge and y moves up
                    // one row.
                    if (i % 3 == 0 && i != 0)
                    {
                        fX = m_sprite.rcUV.width;
                        fY += vSize.y;
                    }

                    _SetUV(i, uvs);
                    _SetColor(cols);
                }
                break;
        }
     }

    /// SpriteUpdateUVs
    public override void UpdateUVs()
    {
        if (sprite == null)
            return;

        base.UpdateUVs();

        // In pixels, border x is the left width, width the right width, y the bottom height and
        // height the top height.
        Rect rcBorder = EVDAZOMath.ConvertToPixels(sprite.rcBorder, mainTexture.width, mainTexture.height);
        Rect rcPixels = uvPixel;

        float[] afWidths = new float[3]{
            rcBorder.x,
            rcPixels.width - rcBorder.x - rcBorder.width,
            rcBorder.width
        };
        
        float[] afXStart = new float[3]{
            rcPixels.x,
            rcPixels.x + afWidths[0],
            rcPixels.x + rcPixels.width - rcBorder.width
        };

        // Row 0 is the top strip in pixel space. For example, pixels (0, 0, 64, 32) with border
        // (10, 6, 12, 8) give column widths 10, 42, 12 and row y starts 24, 6, 0 with heights 8,
        // 18, 6.
        float[] afYStart = new float[3]{
            rcPixels.y + rcPixels.height - rcBorder.height,
            rcPixels.y + rcBorder.y,
            rcPixels.y
        };

        float[] afHeights = new float[3]{
            rcBorder.height,
            rcPixels.height - rcBorder.height - rcBorder.y,
            rcBorder.y
        };

        for (int nY = 0; nY < 3; nY++)
        {
            for (int nX = 0; nX < 3; nX++)
            {
                m_rcSlices[nX + (nY * 3)] = new Rect(afXStart[nX], afYStart[nY], afWidths[nX], afHeights[nY]);
            }
        }
    }

    void _SetUV(int nNum, List<Vector2> uvs)
    {
        // Slices are converted against the texture size scaled by the atlas texture scale.
        Rect rc = EVDAZOMath.ConvertToTexCoords(m_rcSlices[nNum],
            (int)(mainTexture.width * atlas.ptTexScale.x), 
            (int)(mainTexture.height * atlas.ptTexScale.y));

        Vector2 vMin = new Vector2(rc.xMin, rc.yMin);
        Vector2 vMax = new Vector2(rc.xMax, rc.yMax);
        
        // Corners are added in the same order as the quad vertices in OnFill.
        uvs.Add(new Vector2(vMin.x, vMax.y));
        uvs.Add(vMax);
        uvs.Add(new Vector2(vMax.x, vMin.y));
        uvs.Add(vMin);
    }

    void _SetColor(List<Color32> cols)
    {
        // Each of the quad's four vertices gets the same colorResult.
        Color32 col32 = colorResult;
        cols.Add(col32);
        cols.Add(col32);
        cols.Add(col32);
        cols.Add(col32);
    }

    bool _IsShowImage(int nNum)
    {
        // An empty bar reports every slice as hidden.
        if (0.00001f > m_fPos)
            return false;

        switch (m_eType)
        {
            case E_IMG_SPREAD.toRight:
            case E_IMG_SPREAD.toLeft:
                // A full horizontal bar hides the right column, and a full vertical bar hides the
                // top row.
                if ((1.0f <= m_fPos) && ((nNum % 3) == 2))
                    return false;
                break;

            case E_IMG_SPREAD.toTop:
            case E_IMG_SPREAD.toBottom:
                if ((1.0f <= m_fPos) && ((nNum / 3) == 0))
                    return false;
                break;
        }
        return true;
    }

    /// 슬라이싱 시 이미지를 비율에 맞게 늘린다
    Vector2 _CheckScale(int i, Vector2 vSrcScale, Vector2 vLocalScale)
    {
        Vector2 vSize = new Vector2(m_rcSlices[i].width, m_rcSlices[i].height);

        if ((i % 3 == 0) || (i % 3 == 2))
        {
            // Converts a border's pixel size so its vertex size is its pixel size divided by the
            // transform scale: 10 pixels on a bar scaled to 200 ends at 0.05, which is 10 units
            // after scaling.
            vSize.x = (vSize.x / vSrcScale.x) * vLocalScale.x; 
        }
        else
        {
            float fExtendLeft = (m_rcSlices[i - 1].width / vSrcScale.x) * vLocalScale.x;
            float fExtendRight = (m_rcSlices[i + 1].width / vSrcScale.x) * vLocalScale.x; 
            // The middle fills what the borders leave. With 10-pixel borders on a 200-wide bar it
            // is 1 − 0.05 − 0.05 = 0.9 in vertex units, or 0.45 at pos 0.5.
            vSize.x = m_sprite.rcUV.width - fExtendLeft - fExtendRight;
            if (((i + 1) < m_rcSlices.Length) && false == _IsShowImage(i + 1))
            {
                vSize.x += fExtendRight;
            }
            if (E_IMG_SPREAD.toLeft == m_eType || E_IMG_SPREAD.toRight == m_eType)
            {
                vSize.x *= m_fPos;
            }
        }
    
        if ((i / 3 == 0) || (i / 3 == 2))
        {
            vSize.y = (vSize.y / vSrcScale.y) * vLocalScale.y;
        }
        else
        {
            // Middle rows take the top and bottom border heights from slices 0 and 6.
            float fExtendTop = (m_rcSlices[0].height / vSrcScale.y) * vLocalScale.y;
            float fExtendBottom = (m_rcSlices[6].height / vSrcScale.y) * vLocalScale.y;
            vSize.y = m_sprite.rcUV.height - fExtendTop - fExtendBottom;

            // When full the middle row absorbs the top border height, matching the top row
            // being skipped.
            if ((1.0f <= m_fPos) && (3 <= i && 5 >= i) && (E_IMG_SPREAD.toTop == m_eType || E_IMG_SPREAD.toBottom == m_eType))
            {
                vSize.y += fExtendTop;
            }
            if (E_IMG_SPREAD.toTop == m_eType || E_IMG_SPREAD.toBottom == m_eType)
            {
                vSize.y *= m_fPos;
            }
        } 

        return vSize;
    }

    /// 현재 자리에 튀어나가지 않는 최대값
    int _GetPixelSize(float fRate)
    {
        // The rounded length of pos times the lossy scale along the spread axis; pos 0.5 on a bar
        // with x scale 300 gives 150.
        float fValue = (E_IMG_SPREAD.toLeft == m_eType || E_IMG_SPREAD.toRight == m_eType) ? (m_fPos * cachedTransform.lossyScale.x) : (m_fPos * cachedTransform.lossyScale.y);
        return Mathf.RoundToInt(fValue);
    }
}
