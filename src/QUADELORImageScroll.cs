/*
 * Scrolls the sprite endlessly inside the widget by cutting it at a moving seam and drawing the
 * two pieces swapped. Update advances a float position, and the widget is marked changed only when
 * the position's ceiling changes. OnFill treats the lossy scale as the widget size in pixels and
 * takes the seam as the position modulo that size. It then emits up to two quads: one from the top
 * or left edge to the seam, and one from the seam to the far edge. The texture strips are sized so
 * that together they cover the whole uvPixel rect.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("SIX/UI/Image/ImageScroll")]
[ExecuteInEditMode]
public class QUADELORImageScroll : QUADELORImage 
{ 
    public enum E_DIR_SCROLL 
    { 
        Top2Bottom, 
        Bottom2Top, 
        Left2Right, 
        Right2Left, 
         
        Total 
    } 

    [SerializeField] private E_DIR_SCROLL   m_eDirScroll;

    private float   m_fPos;
    private int     m_nPos;

    [SerializeField] private int    m_nMovement = 320;

    private bool    m_IsPlay = true;

    public E_DIR_SCROLL eDirScroll { get { return m_eDirScroll; } set { if(m_eDirScroll != value) { m_eDirScroll = value; changed = true; } } }
    public int movement { get { return m_nMovement; } set { m_nMovement = value; } }
    /// <summary>
    /// Setting the position directly also updates the integer copy that OnFill reads.
    /// </summary>
    public float pos { get { return m_fPos; } set { if(m_fPos != value) { m_fPos = value; m_nPos = Mathf.CeilToInt(m_fPos); changed = true; } } }
    public int posInt { get { return m_nPos; } }
    public bool play { get { return m_IsPlay; } set { m_IsPlay = value; } }

    public override void Update() 
    { 
        base.Update(); 
        if(!m_IsPlay)
            return;

        // For example, a movement of 320 with a 0.016-second frame and a TIME_SCALE of 1 advances
        // the position by 5.12.
        float fTimeScale = Time.deltaTime * EVDAZOLayerWidget.TIME_SCALE; 
        float fPos = m_nMovement * fTimeScale;  
        int nPos = m_nPos;
        m_fPos += fPos; 
        m_nPos = Mathf.CeilToInt(m_fPos);

        // Sub-pixel movement does not mark a change until the ceiling moves, so most frames need
        // no rebuild.
        if(m_nPos != nPos) 
            changed = true;  
    }

    public override void OnFill(List<Vector3> verts, List<Vector2> uvs, List<Color32> cols) 
    { 
        Rect rcTexture = uvPixel; 
        int nTexW = (int)rcTexture.width; 
        int nTexH = (int)rcTexture.height;    

        Vector3 ptScale = cachedTransform.lossyScale; 
        // The inverse scale turns pixel counts into local units. Only the x component is made
        // positive.
        Vector2 ptInvScale = new Vector2(Mathf.Abs(1f / ptScale.x), 1f / ptScale.y);  

        // Integer division by 2 puts Top2Bottom and Bottom2Top (0 and 1) in the vertical branch,
        // and every other value in the horizontal branch.
        int nDir = (int)m_eDirScroll / 2; 
        Rect rcPixel = new Rect(); 

        // if top2bottom or bottom2top 
        if(0 == nDir) 
        { 
            int nHeight = Mathf.CeilToInt(ptScale.y); 
            // A zero size would divide by zero in the modulo and in fScale, so nothing is drawn.
            if(0 == nHeight) 
                return; 
            int nHeightPos = m_nPos % nHeight; 
            // Example: a height of 100 and a position of 130 give a seam at 30. Top2Bottom draws
            // 30 pixels then 70, and Bottom2Top draws 70 then 30.
            int nH1 = (m_eDirScroll == E_DIR_SCROLL.Bottom2Top)? nHeight - nHeightPos : nHeightPos; 
            float nH2 = nHeight - nH1; 
             
            // fScale maps widget pixels to texture pixels. For example, a texture strip 200 high
            // in a widget 100 high gives 2.
            float fScale = (float)nTexH / (float)nHeight; 
            if(0 < nH1) 
            { 
                verts.Add(new Vector3(0f, 0f, 0f));
                verts.Add(new Vector3(1, 0f, 0f));
                // The first quad extends half a pixel past the seam, so it overlaps the second
                // quad.
                verts.Add(new Vector3(1, -ptInvScale.y * (nH1 + 0.5f), 0f));
                verts.Add(new Vector3(0f, -ptInvScale.y * (nH1 + 0.5f), 0f));

                rcPixel.x = rcTexture.x; 
                rcPixel.y = rcTexture.y; 
                rcPixel.width = rcTexture.width; 
                rcPixel.height = nH1 * fScale; 

                Rect rcTexCoord = EVDAZOMath.ConvertToTexCoords(rcPixel, mainTexture.width, mainTexture.height); 
                Vector2 ptLT = new Vector2(rcTexCoord.x, rcTexCoord.y);  
                Vector2 ptRB = new Vector2(rcTexCoord.x + rcTexCoord.width, rcTexCoord.y + rcTexCoord.height); 
                 
                uvs.Add(new Vector2(ptLT.x, ptRB.y));
                uvs.Add(ptRB);
                uvs.Add(new Vector2(ptRB.x, ptLT.y));
                uvs.Add(ptLT);

	            cols.Add(color);
                cols.Add(color);
                cols.Add(color);
                cols.Add(color);
            } 
            if(0 < nH2) 
            { 
	            verts.Add(new Vector3(0f, -ptInvScale.y * nH1, 0f));
                verts.Add(new Vector3(1f, -ptInvScale.y * nH1, 0f));
                verts.Add(new Vector3(1f, -ptInvScale.y * ptScale.y, 0f));
                verts.Add(new Vector3(0f, -ptInvScale.y * ptScale.y, 0f));

                rcPixel.x = rcTexture.x; 
                // The second strip is the last nH2 * fScale pixels of the rect, and the first
                // strip starts at rcTexture.y. Their lengths add up to the full texture height.
                rcPixel.y = rcTexture.y + rcTexture.height - nH2 * fScale; 
                rcPixel.width = rcTexture.width; 
                rcPixel.height = nH2 * fScale; 

                Rect rcTexCoord = EVDAZOMath.ConvertToTexCoords(rcPixel, mainTexture.width, mainTexture.height); 
                Vector2 ptLT = new Vector2(rcTexCoord.x, rcTexCoord.y); 
                Vector2 ptRB = new Vector2(rcTexCoord.x + rcTexCoord.width, rcTexCoord.y + rcTexCoord.height); 

                uvs.Add(new Vector2(ptLT.x, ptRB.y)); 
                uvs.Add(ptRB); 
                uvs.Add(new Vector2(ptRB.x, ptLT.y)); 
                uvs.Add(ptLT); 

	            cols.Add(color);
                cols.Add(color);
                cols.Add(color);
                cols.Add(color);
            } 
        } 
        // if left2right or right2left 
        else 
        { 
            int nWidth = Mathf.CeilToInt(ptScale.x); 
            if(0 == nWidth) 
                return; 

            int nWidthPos = m_nPos % nWidth; 
            // Right2Left counts the seam from the opposite side, so the same position scrolls the
            // other way.
            int nW1 = (m_eDirScroll == E_DIR_SCROLL.Right2Left)? nWidth - nWidthPos : nWidthPos; 
            float nW2 = nWidth - nW1; 
             
            float fScale = (float)nTexW / (float)nWidth; 
            if(0 < nW1) 
            { 
                verts.Add(new Vector3(0f, 0f, 0f));
                verts.Add(new Vector3(ptInvScale.x * (nW1 + 0.5f), 0f, 0f));
                verts.Add(new Vector3(ptInvScale.x * (nW1 + 0.5f), -1f, 0f));
                verts.Add(new Vector3(0f, -1f, 0f));
                 
                // The left quad samples the last nW1 * fScale pixels of the rect, and the right
                // quad samples the first nW2 * fScale pixels.
                rcPixel.x = rcTexture.x + nW2 * fScale; 
                rcPixel.y = rcTexture.y; 
                rcPixel.width = nW1 * fScale; 
                rcPixel.height = rcTexture.height; 

                Rect rcTexCoord = EVDAZOMath.ConvertToTexCoords(rcPixel, mainTexture.width, mainTexture.height); 
                Vector2 ptLT = new Vector2(rcTexCoord.x, rcTexCoord.y); 
                Vector2 ptRB = new Vector2(rcTexCoord.x + rcTexCoord.width, rcTexCoord.y + rcTexCoord.height); 

                uvs.Add(new Vector2(ptLT.x, ptRB.y));  
                uvs.Add(ptRB); 
                uvs.Add(new Vector2(ptRB.x, ptLT.y)); 
                uvs.Add(ptLT); 

	            cols.Add(color);
                cols.Add(color);
                cols.Add(color);
                cols.Add(color);
            } 
            if(0 < nW2) 
            { 
                verts.Add(new Vector3(ptInvScale.x * nW1, 0f, 0f));
                verts.Add(new Vector3(ptInvScale.x * ptScale.x, 0f, 0f));
                verts.Add(new Vector3(ptInvScale.x * ptScale.x, -1f, 0f));
                verts.Add(new Vector3(ptInvScale.x * nW1, -1f, 0f));

                rcPixel.x = rcTexture.x; 
                rcPixel.y = rcTexture.y; 
                rcPixel.width = nW2 * fScale; 
                rcPixel.height = nTexH;

                Rect rcTexCoord = EVDAZOMath.ConvertToTexCoords(rcPixel, mainTexture.width, mainTexture.height); 
                Vector2 ptLT = new Vector2(rcTexCoord.x, rcTexCoord.y); 
                Vector2 ptRB = new Vector2(rcTexCoord.x + rcTexCoord.width, rcTexCoord.y + rcTexCoord.height);

                uvs.Add(new Vector2(ptLT.x, ptRB.y)); 
                uvs.Add(ptRB); 
                uvs.Add(new Vector2(ptRB.x, ptLT.y)); 
                uvs.Add(ptLT);

	            cols.Add(color);
                cols.Add(color);
                cols.Add(color);
                cols.Add(color);
            } 
        } 
    } 
}
