/*
 * Tiles one sprite across a rectangle by writing one quad per tile into the vertex, UV and color
 * lists, row by row going down. Tiles step by gap plus local scale minus half a unit. The last row
 * and column are cut to the leftover length, and their UVs are shortened to match.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]

[AddComponentMenu("SIX/UI/Image/PatternImage")]

public class QUADELORPatternImage : QUADELORImage
{
	[SerializeField] Rect m_rc;
	[SerializeField] Vector2 m_ptGap = Vector2.zero;
	
	/// <summary>
	/// Divides the rect size by local scale, so the scaled transform covers the rect: width 100
	/// with scale.x 20 gives 5.
	/// </summary>
	public override Vector2 relativeSize
	{
		get
		{
			Vector2 size = Vector2.zero;
			size.x = m_rc.width / cachedTransform.localScale.x; 
			size.y = m_rc.height / cachedTransform.localScale.y;
			return size;
		}
	}

	public Vector2 area
	{
		get { return new Vector2( m_rc.width, m_rc.height ); }
		set { if( m_rc.width != value.x || m_rc.height != value.y ) { m_rc.width = value.x; m_rc.height = value.y; changed = true; } }
	}

	public Vector2 gap
	{
		get { return m_ptGap; }
		set { if( m_ptGap != value ) { m_ptGap = value; changed = true; } }
	}

	public Rect rcArea
	{
		get { return m_rc; }
		set { if( m_rc != value ) { m_rc = value; changed = true; } }
	}

	public override void OnFill( List<Vector3> verts, List<Vector2> uvs, List<Color32> cols )
	{
		if( sprite == null ) return;
		
		Color32 color = colorResult;
		// The step is the gap plus the tile size minus 0.5, so with no gap, tiles 20 wide step
		// 19.5 and overlap by half a unit.
		Vector2 grap = new Vector2( m_ptGap.x + cachedTransform.localScale.x - 0.5f, 
		                            m_ptGap.y + cachedTransform.localScale.y - 0.5f );
		// With width 100 and step 19.5, this gives 5 whole tiles, and the 2.5 left over adds a
		// sixth, partial tile below.
		int nCountX = (int)(m_rc.width  / grap.x);
        int nCountY = (int)(m_rc.height / grap.y);
		Vector2 rest = new Vector2( m_rc.width  - nCountX * grap.x,
		                            m_rc.height - nCountY * grap.y );	
		Vector2 localScaleVert = new Vector2( 1.0f / cachedTransform.localScale.x, 
		                                      1.0f / cachedTransform.localScale.y );
		Vector2 localScaleUV = new Vector2(cachedTransform.localScale.x, cachedTransform.localScale.y);

		Vector2 size;
		Rect rect = uv;
		// Pulls the UVs in by half a texel on the left and one texel on the right.
		Vector2 a = new Vector2( rect.xMin + 0.5f / mainTexture.width, rect.yMin );
		Vector2 b = new Vector2( rect.xMax - 1.0f / mainTexture.width, rect.yMax );
		Vector2 last = Vector2.zero;

		nCountX += (1e-5f < rest.x) ? 1 : 0; nCountY += (1e-5f < rest.y) ? 1 : 0;
		
		// A 2.5-wide partial tile out of 20 uses 2.5/20 of the UV width from the left; rows
		// measure from the top.
		last.x = rect.xMin + Mathf.Min(localScaleUV.x, rest.x) * uv.width / localScaleUV.x;
		last.y = rect.yMax - Mathf.Min(localScaleUV.y, rest.y) * uv.height / localScaleUV.y;

		for( int y = 0; y < nCountY; ++y )
		{
			if( y + 1 == nCountY && 1e-5f < rest.y )
			{
				size.y = Mathf.Min( localScaleUV.y, rest.y );
				a.y = last.y;
			}
			else
			{
				size.y = localScaleUV.y;
				a.y = rect.yMin;
			}

			for( int x = 0; x < nCountX; ++x )
			{
				if( x + 1 == nCountX && 1e-5f < rest.x )
				{
					size.x = Mathf.Min( localScaleUV.x, rest.x );
					b.x = last.x;
				}
				else
				{
					size.x = localScaleUV.x;
					b.x = rect.xMax;
				}

				// Positions are divided by local scale, which cancels the transform's scale.
				verts.Add( new Vector3((x * grap.x) * localScaleVert.x,         -y * grap.y * localScaleVert.y,            0) );
				verts.Add( new Vector3((x * grap.x + size.x) * localScaleVert.x,   -y * grap.y * localScaleVert.y,            0) );
				verts.Add( new Vector3((x * grap.x + size.x) * localScaleVert.x, -(y * grap.y + size.y) * localScaleVert.y,   0) );
				verts.Add( new Vector3((x * grap.x) * localScaleVert.x,         -(y * grap.y + size.y) * localScaleVert.y,  0) );
				
				uvs.Add( new Vector2(a.x,b.y) ); uvs.Add( b ); uvs.Add( new Vector2(b.x,a.y) ); uvs.Add( a );
				cols.Add( color ); cols.Add( color ); cols.Add( color ); cols.Add( color ); 
			}
		}
	}
}
