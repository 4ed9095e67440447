/*
 * Draws the sprite as a clockwise radial fill driven by pos, a fraction of a full turn. OnFill
 * turns pos into an angle and emits the visible wedge as quads in a unit square (x from 0 to 1, y
 * from 0 to −1, centre at (0.5, −0.5)), starting at the top centre. It then maps each corner into
 * the sprite's UV rectangle. A pos of exactly 1 uses the base image fill instead.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
[AddComponentMenu("SIX/UI/Image/FillImage")]
public class QUADELORFillImage : QUADELORImage
{
    #region Fields

    [SerializeField]
    float m_fPos;
    /// <summary>
    /// Scratch list holding one fill's corner positions; it is cleared at the end of OnFill.
    /// </summary>
    List<Vector3> m_listVerts = new List<Vector3>();

    #endregion

    #region Property

	public float pos
	{
		set
		{
			if (m_fPos != value)
			{
				m_fPos = value;
				// Only a real change flags a rebuild.
				changed = true;
			}
		}
		get { return m_fPos; }
	}
	#endregion

    #region Implementation

    public override void OnFill(List<Vector3> verts, List<Vector2> uvs, List<Color32> cols)
    {
        if (null == sprite)
            return;

        if(m_fPos == 1.0f)
        {
            base.OnFill(verts, uvs, cols);
            return;
        }

        Rect uv = base.uv;
        // pos scales to degrees, and the branches below cover bands starting from the top centre.
        // E.g. pos 0.25 gives 90°, the 45–135 band, whose third corner is (1, −(90 − 45)/90) = (1,
        // −0.5), the middle of the right edge.
        float fPos = 360 * m_fPos;
        Color32 color = colorResult;
        if (315.0f < fPos)
        {
            // Past 315°, three quads are emitted: the right half, the lower-left quarter, and a
            // top-left quad whose top corner moves along the top edge toward the centre.
            m_listVerts.Add(new Vector3(0.5f, 0.0f, 0.0f));
            m_listVerts.Add(new Vector3(1.0f, 0.0f, 0.0f));
            m_listVerts.Add(new Vector3(1.0f, -1.0f, 0.0f));
            m_listVerts.Add(new Vector3(0.5f, -1.0f, 0.0f));
            m_listVerts.Add(new Vector3(0.0f, -0.5f, 0.0f));
            m_listVerts.Add(new Vector3(0.5f, -0.5f, 0.0f));
            m_listVerts.Add(new Vector3(0.5f, -1.0f, 0.0f));
            m_listVerts.Add(new Vector3(0.0f, -1.0f, 0.0f));
            m_listVerts.Add(new Vector3(0.0f, 0.0f, 0.0f));
            m_listVerts.Add(new Vector3(0.5f * (fPos - 314.0f) / 45.0f, 0.0f, 0.0f));
            m_listVerts.Add(new Vector3(0.5f, -0.5f, 0.0f));
            m_listVerts.Add(new Vector3(0.0f, -0.5f, 0.0f));
        }
        else if (225.0f < fPos)
        {
            // Between 225° and 315°: the right half plus a lower-left quad whose left corner
            // climbs the left edge, reaching (0, −0.5) at 270°.
            m_listVerts.Add(new Vector3(0.5f, 0.0f, 0.0f));
            m_listVerts.Add(new Vector3(1.0f, 0.0f, 0.0f));
            m_listVerts.Add(new Vector3(1.0f, -1.0f, 0.0f));
            m_listVerts.Add(new Vector3(0.5f, -1.0f, 0.0f));
            m_listVerts.Add(new Vector3(0.0f, -1.0f + 0.5f * (fPos - 225.0f) / 45.0f, 0.0f));
            m_listVerts.Add(new Vector3(0.5f, -0.5f, 0.0f));
            m_listVerts.Add(new Vector3(0.5f, -1.0f, 0.0f));
            m_listVerts.Add(new Vector3(0.0f, -1.0f, 0.0f));
        }
        else if (135.0f < fPos)
        {
            // Between 135° and 225°: the top-right region plus a triangle (its last corner
            // repeated) whose corner runs left along the bottom edge, e.g. 180° gives x = 0.5.
            m_listVerts.Add(new Vector3(0.5f, 0.0f, 0.0f));
            m_listVerts.Add(new Vector3(1.0f, 0.0f, 0.0f));
            m_listVerts.Add(new Vector3(1.0f, -1.0f, 0.0f));
            m_listVerts.Add(new Vector3(0.5f, -0.5f, 0.0f));
            m_listVerts.Add(new Vector3(0.5f, -0.5f, 0.0f));
            m_listVerts.Add(new Vector3(1.0f, -1.0f, 0.0f));
            m_listVerts.Add(new Vector3(1.0f - 0.5f * (fPos - 135.0f) / 45.0f, -1.0f, 0.0f));
            m_listVerts.Add(new Vector3(1.0f - 0.5f * (fPos - 135.0f) / 45.0f, -1.0f, 0.0f));
        }
        else if (45.0f < fPos)
        {
            m_listVerts.Add(new Vector3(0.5f, 0.0f, 0.0f));
            m_listVerts.Add(new Vector3(1.0f, 0.0f, 0.0f));
            m_listVerts.Add(new Vector3(1.0f, -1.0f * (fPos - 45.0f) / 90.0f, 0.0f));
            m_listVerts.Add(new Vector3(0.5f, -0.5f, 0.0f));
        }
        else
        {
            // Up to 45°: one triangle, its edge corner doubled, moving along the top edge; e.g.
            // 36° gives x = 0.5 + 0.5 × 36/45 = 0.9.
            m_listVerts.Add(new Vector3(0.5f, 0.0f, 0.0f));
            m_listVerts.Add(new Vector3(0.5f + 0.5f*fPos/45.0f, 0.0f, 0.0f));
            m_listVerts.Add(new Vector3(0.5f + 0.5f * fPos/45.0f, 0.0f, 0.0f));
            m_listVerts.Add(new Vector3(0.5f, -0.5f, 0.0f));
        }
            
        for(int i=0; i<m_listVerts.Count; ++i)
        {
            verts.Add(m_listVerts[i]);                                                           // @ pos
            // v = yMin + (1 + y) × height, so y = 0 maps to the top of the UV rect and y = −1 to
            // yMin; e.g. y = −0.5 lands halfway.
            uvs.Add(new Vector2(uv.x + m_listVerts[i].x * uv.width, uv.yMin - (-1.0f - m_listVerts[i].y) * uv.height));     // @ uv
            cols.Add(color);                                                                     // @ color
        }

        m_listVerts.Clear();
    }
    #endregion
}
