/*
 * Draws the image as a stack of horizontal strips with gaps between them, each strip sampling the
 * matching band of the texture rect so the gaps skip texture rather than squeeze it. Changing
 * slice count or spacing marks the image for refilling.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("SIX/2D/Layer/SliceImage")]
[ExecuteInEditMode]
public class EVDAZOLayerSliceImage : EVDAZOLayerImage
{
    [SerializeField]
    private int         m_nSliceCount       = 0;
    
    [SerializeField]
    private float       m_fSliceSpace       = 0f;
    
    public int sliceCount
    {
        get { return m_nSliceCount; }
        set
        {
            if (m_nSliceCount != value) {
                m_nSliceCount   = value;
                // Only a different value flags a refill.
                m_IsChanged     = true;
            }
        }
    }
    
    public float sliceSpace
    {
        get { return m_fSliceSpace; }
        set
        {
            if (m_fSliceSpace != value) {
                m_fSliceSpace   = value;
                m_IsChanged     = true;
            }
        }
    }

    public override void OnFill (List<Vector3> verts, List<Vector2> uvs, List<Color32> cols, List<Vector2> uvs2)
    {
        Rect rUV = uv;
        Vector2 v2Scale = new Vector2 (Mathf.Abs(1f/cachedTransform.lossyScale.x), 1f/cachedTransform.lossyScale.y);
        // Spacing divided by the lossy y scale becomes local units, and the strips share the rest
        // of the unit height. Example: 3 slices, spacing 10 and y scale 100 give a gap of 0.1 and
        // strip height (1-0.2)/3, about 0.267.
        float fSlicePixel    = v2Scale.y * m_fSliceSpace;
        float h              = (1f - (fSlicePixel*(m_nSliceCount-1))) / (float)m_nSliceCount;
        
        float y = 0f;
        
        // Zero slices add no vertices; strips run downward from y 0 within a unit square.
        for (int i=0; i<m_nSliceCount; ++i) {
            verts.Add (new Vector3(0, -y, 0f));
            verts.Add (new Vector3(1, -y, 0f));
            verts.Add (new Vector3(1, -y-h, 0f));
            verts.Add (new Vector3(0, -y-h, 0f));

            // Strip band y..y+h maps to the same fraction down from the rect's top; the second
            // strip above samples 0.367 to 0.633 of the height.
            Vector2 min = new Vector2(rUV.xMin, rUV.yMax-(rUV.height*(y+h)));
            Vector2 max = new Vector2(rUV.xMax, rUV.yMax-(rUV.height*y));
			
            uvs.Add (new Vector2(min.x, max.y));
            uvs.Add (max);
            uvs.Add (new Vector2(max.x, min.y));
            uvs.Add (min);
            
            cols.Add (color);
            cols.Add (color);
            cols.Add (color);
            cols.Add (color);

            y += (h + fSlicePixel);
        }
    }
}
