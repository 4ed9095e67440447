/*
 * Draws the sprite as one quad: the bottom edge spans the full width and the top edge is pulled in
 * from both sides by topSize. The UVs come from the uv rect, inset by the sprite's border.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("SIX/UI/Image/Trapezoid")]
[ExecuteInEditMode]
public class QUADELORImageTrapezoid : QUADELORImage
{
    [SerializeField] private float    m_fTopSize;

    public float topSize { get { return m_fTopSize; } set { if(m_fTopSize != value) { m_fTopSize = value; changed = true; } } }
    
    public override void OnFill(List<Vector3> verts, List<Vector2> uvs, List<Color32> cols) 
    { 
        if(null == sprite) 
            return; 

        Rect rcBorder = uv; 
        Vector2 ptLT = new Vector2(rcBorder.xMin + sprite.rcBorder.x, rcBorder.yMin + sprite.rcBorder.y); 
        Vector2 ptRB = new Vector2(rcBorder.xMax - sprite.rcBorder.width, rcBorder.yMax - sprite.rcBorder.height);

        // Dividing by the local x scale turns topSize into a fraction of the quad's width. For
        // example, 20 with a scale of 200 puts the top corners at 0.1 and 0.9.
        float fTL_Move = m_fTopSize * (1f / cachedTransform.localScale.x);

        verts.Add(new Vector3(0f + fTL_Move, 0f, 0f));
        verts.Add(new Vector3(1f - fTL_Move, 0f, 0f));
        verts.Add(new Vector3(1, -1, 0f));
        verts.Add(new Vector3(0f, -1, 0f));

        uvs.Add(new Vector2(ptLT.x, ptRB.y));
        uvs.Add(ptRB);
        uvs.Add(new Vector2(ptRB.x, ptLT.y));
        uvs.Add(ptLT);

	    Color32 c = colorResult;
        cols.Add(c);
        cols.Add(c);
        cols.Add(c);
        cols.Add(c);
    }
}
