/*
 * Draws the sprite as an N by N grid of quads and shifts each row boundary sideways along a sine
 * wave to make a wave effect. Update advances the phase while speed and distance are both
 * positive. OnFill builds the vertices in m_listVerts, then copies them out with the colour and
 * clears the list.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("SIX/UI/Image/ImageVertex")]
[ExecuteInEditMode]
public class QUADELORImageVertex : QUADELORImage
{
    [SerializeField] private int m_nVertexRectCount = 1;

    [SerializeField] private float m_fSpeed;
    [SerializeField] private float m_fDistance;

    private float m_fSinAngle;

    private List<Vector3> m_listVerts = new List<Vector3>();

    public int vertexRectCount { get { return m_nVertexRectCount; } set { if(m_nVertexRectCount != value) { m_nVertexRectCount = value; changed = true; } } }

    public float speed { get { return m_fSpeed; } set { if(m_fSpeed != value) { m_fSpeed = value; changed = true; } } }
    public float distance { get { return m_fDistance; } set { if(m_fDistance != value) { m_fDistance = value; changed = true; } } }
    public float angle { get { return m_fSinAngle; } set { if(m_fSinAngle != value) { m_fSinAngle = value; changed = true; } } }

    public override void Update() 
    { 
        base.Update(); 

        if(0f < m_fSpeed && 0f < m_fDistance) 
        { 
            m_fSinAngle += m_fSpeed * QUADELORWidget.TIME_SCALE * Time.deltaTime; 
            changed = true; 
        } 
    }

    public override void OnFill(List<Vector3> verts, List<Vector2> uvs, List<Color32> cols) 
    { 
        if(null == sprite) 
            return;

        Rect rcBorder = uv; 

        float fIndex = 1f / m_nVertexRectCount;

        // Dividing by the local x scale turns the pixel distance into local units.
        float fDistance = m_fDistance * (1f / cachedTransform.localScale.x);
        float fDivAngle = 360f / m_nVertexRectCount;
        float fAngle = m_fSinAngle;
        // A boundary's sway weight falls from 1 at the top to 0 at the bottom, so the bottom edge
        // stays pinned.
        float fPreOffset = 1f;

        for(int n = 0; n < m_nVertexRectCount; ++n) 
        { 
            // Each row reuses the previous row's bottom weight and angle for its own top edge, so
            // adjacent rows share an edge.
            float fOffsetY = (m_nVertexRectCount - (n + 1)) / (float)m_nVertexRectCount; 

            for(int n0 = 0; n0 < m_nVertexRectCount; ++n0) 
            {  
                // 0.---.1 
                // | 0 | 
                // |3--|--. 
                // | 1 | 2| 
                // 0----- 

                float fLeftTop = n0 * fIndex; 
                float fRightTop = (n0 + 1) * fIndex; 
                float fTop = -n * fIndex; 
                float fBottom = -(n + 1) * fIndex; 

                float fMoveTop = Mathf.Sin(EVDAZOMath.ATOR(fAngle)); 
                // Example: N = 2 at angle 90 shifts the top edge by d, the middle edge by 0.5 * d
                // * sin(270) = -0.5d, and the bottom edge by 0.
                float fMoveBottom = Mathf.Sin(EVDAZOMath.ATOR(fAngle + fDivAngle)); 

                m_listVerts.Add(new Vector3(fLeftTop + fPreOffset * fDistance * fMoveTop, fTop)); 
                m_listVerts.Add(new Vector3(fRightTop + fPreOffset * fDistance * fMoveTop, fTop)); 
                m_listVerts.Add(new Vector3(fRightTop + fOffsetY * fDistance * fMoveBottom, fBottom)); 
                m_listVerts.Add(new Vector3(fLeftTop + fOffsetY * fDistance * fMoveBottom, fBottom)); 

                // Grid row 0 maps to the top of the uv rect (yMax), and each row moves down by
                // height / N.
                Vector2 ptLT = new Vector2(rcBorder.xMin + fLeftTop * rcBorder.width, rcBorder.yMax + fBottom * rcBorder.height); 
                Vector2 ptRB = new Vector2(rcBorder.xMin + fRightTop * rcBorder.width, rcBorder.yMax + fTop * rcBorder.height);
 
                uvs.Add(new Vector2(ptLT.x, ptRB.y)); 
                uvs.Add(ptRB); 
                uvs.Add(new Vector2(ptRB.x, ptLT.y)); 
                uvs.Add(ptLT); 
            } 

            fAngle += fDivAngle; 
            fPreOffset = fOffsetY; 
        } 

        if(0 < m_listVerts.Count) 
        { 
            Color32 color = colorResult; 
            for(int n = 0; n < m_listVerts.Count; ++n) 
            { 
                verts.Add(m_listVerts[n]); 
                cols.Add(color); 
            }

            m_listVerts.Clear(); 
        } 
    } 
}
