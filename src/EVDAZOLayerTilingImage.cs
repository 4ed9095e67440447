/*
 * Builds one mesh of repeated quads that all show the layer's sprite, laid out in a grid of count
 * cells. The cells are either plain rows and columns (bg true) or a diamond layout in which each
 * cell moves by half of step along both axes. Each setter marks the layer changed and raises
 * m_IsIsProcess, so the cached total size m_ptSize is rebuilt on the next read of relativeSize.
 * OnFill divides by m_ptSize, so relativeSize must be read after a change and before filling.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
[AddComponentMenu("SIX/2D/Layer/Tiling Image")]
public class EVDAZOLayerTilingImage : EVDAZOLayerImage
{
	#region Field Area 

	/// <summary>
	/// Mirrors every tile by swapping its u bounds, and mirrors the x offset as 1 - offsetObj.x.
	/// </summary>
	[SerializeField] private bool				m_IsFlipObj;

	/// <summary>
	/// Cells per axis; the loops and the size formulas truncate each component to int.
	/// </summary>
	[SerializeField] private Vector2			m_ptCount	= Vector2.zero;
	/// <summary>
	/// Pixel spacing between diamond cells; used only when m_IsBG is false.
	/// </summary>
	[SerializeField] private Vector2			m_ptStep	= Vector2.zero;
	[SerializeField] private Vector2			m_ptOffsetObj	= Vector2.zero;

	/// <summary>
	/// Not serialized; true while m_ptSize is out of date with count, step, bg or the other tiling
	/// settings.
	/// </summary>
	private bool								m_IsIsProcess;

	[SerializeField] private Vector2			m_ptSize	= Vector2.zero;

	[SerializeField] private bool				m_IsBG	= true;

	#endregion

	#region Property Area 

	public Vector2 count
	{
		set 
		{
			if( m_ptCount != value )
			{
				m_ptCount			= value;

				m_IsChanged			= true;
				m_IsIsProcess		= true;
			}
		}
		get { return m_ptCount; }
	}

	public Vector2 step
	{
		set 
		{
			if( m_ptStep != value )
			{
				m_ptStep			= value;
				m_IsChanged			= true;
				m_IsIsProcess		= true;
			}
		}
		get { return m_ptStep; }
	}

	public Vector2 offsetObj
	{
		set
		{
			if( m_ptOffsetObj != value )
			{
				m_ptOffsetObj		= value;
				m_IsChanged			= true;
				m_IsIsProcess		= true;
			}
		}
		get { return m_ptOffsetObj; }
	}

	public bool bg
	{
		set 
		{
			if( m_IsBG != value )
			{
				m_IsBG				= value;
				m_IsChanged			= true;
				m_IsIsProcess		= true;
			}
		}
		get { return m_IsBG; }
	}

	public bool flipObj
	{
		set 
		{
			if( m_IsFlipObj != value )
			{
				m_IsFlipObj			= value;
				m_IsChanged			= true;
				m_IsIsProcess		= true;
			}
		}
		get { return m_IsFlipObj; }
	}

	/// <summary>
	/// Size in sprite units. For example, a 32 px wide sprite with count.x 4 in bg mode gives
	/// m_ptSize.x 128 and a result of 4.
	/// </summary>
	public override Vector2 relativeSize
	{
		get
		{
			Vector2						res			= Vector2.zero;

			if( m_sprite != null )
			{
				if( m_IsIsProcess )
				{
					if( m_IsBG )
					{
						m_ptSize.x		= uvPixel.width * m_ptCount.x;
						m_ptSize.y		= uvPixel.height * m_ptCount.y;
					}
					else
					{
						// In diamond mode the span reduces to step times count. For example, step
						// (64, 32) with count (3, 2) gives a size of (192, 64).
						m_ptSize.x		= _GetSel2PixelX( (int)m_ptCount.x, 0 ) * 2.0f; // 짝수를 기본으로 한다.
						m_ptSize.y		= -_GetSel2PixelY( 0, (int)m_ptCount.y ) * 2.0f; // 짝수를 기본으로 한다.
					}

					m_IsIsProcess		= false;
				}

				res.x			= m_ptSize.x / uvPixel.width;
				res.y			= m_ptSize.y / uvPixel.height;
			}

			return					res;
		}
	}
	#endregion

	#region MonoBehaviour Functions 


	#endregion

	#region Public Functions 

	public override void OnFill( List<Vector3> verts, List<Vector2> uvs, List<Color32> cols, List<Vector2> uvs2 )
	{
		if( null == atlas || sprite == null )
			return;

		Vector2						ptOffsetObj		= Vector2.zero;

		// Turns offsetObj into a fraction of the whole grid size; the diamond x form also
		// recentres around 0.5.
		if( m_IsBG )
		{
			ptOffsetObj.x		= uvPixel.width / m_ptSize.x * (m_IsFlipObj ? 1.0f - m_ptOffsetObj.x : m_ptOffsetObj.x);
			ptOffsetObj.y		= uvPixel.height / m_ptSize.y * (1.0f - m_ptOffsetObj.y);
		}
		else
		{
			ptOffsetObj.x		= -(0.5f + (uvPixel.width / m_ptSize.x * ((m_IsFlipObj ? 1.0f - m_ptOffsetObj.x : m_ptOffsetObj.x) - 0.5f)));
			ptOffsetObj.y		= uvPixel.height / m_ptSize.y * (1.0f - m_ptOffsetObj.y);
		}

		Rect					rc		= EVDAZOMath.GetUV( uv, mainTexture.width, mainTexture.height );
		Vector2					vMin	= new Vector2(rc.xMin, rc.yMin);
		Vector2					vMax	= new Vector2(rc.xMax, rc.yMax);

		// 이미지 사이즈를 키우게 되면 거리에 따른 깊이가 변경되니, 화소수를 보정해 주어야한다.
		Vector3					v3Scale		= cachedTransform.localScale;
		// Scales vertices by the inverse of the local scale, so tiles keep their pixel size on a
		// scaled transform.
		float					fValueX		= Mathf.Abs( 1.0f / v3Scale.x );
		float					fValueY		= Mathf.Abs( 1.0f / v3Scale.y );


		float					fOffX		= (m_IsFlipObj ? 1.0f - m_ptOffsetObj.x : m_ptOffsetObj.x);
		float					fOffY		= (1.0f - m_ptOffsetObj.y);

		// A flipped tile uses u from max to min, which mirrors the texture inside each quad.
		if( m_IsFlipObj )
		{
			float				fMin		= vMin.x;

			vMin.x				= vMax.x;
			vMax.x				= fMin;
		}
		
		for( int y = 0; y < (int)m_ptCount.y; ++y )
		{
			for( int x = 0; x < (int)m_ptCount.x; ++x )
			{
				Vector2			vPos	= _GetSel2Pixel( x, y );
	
				vPos.x			-= fOffX * uvPixel.width + m_ptSize.x * ptOffsetObj.x;
				vPos.y			+= fOffY * uvPixel.height + m_ptSize.y * ptOffsetObj.y;

				// Corners go top-left, top-right, bottom-right, bottom-left, with y growing
				// downward. The uvs and colours below follow the same order.
				verts.Add( new Vector3( fValueX * vPos.x, fValueY * vPos.y, 0.0f ) );
				verts.Add( new Vector3( fValueX * (vPos.x + uvPixel.width), fValueY * vPos.y, 0.0f ) );
				verts.Add( new Vector3( fValueX * (vPos.x + uvPixel.width), fValueY * (vPos.y - uvPixel.height), 0.0f ) );
				verts.Add( new Vector3( fValueX * vPos.x, fValueY * (vPos.y - uvPixel.height), 0.0f ) );

				uvs.Add( new Vector2( vMin.x, vMax.y ) );
				uvs.Add( vMax );
				uvs.Add( new Vector2( vMax.x, vMin.y ) );
				uvs.Add( vMin );

				cols.Add( color );
				cols.Add( color );
				cols.Add( color );
				cols.Add( color );
			}
		}
	}


	#endregion

	#region Inspector Function 
		
	#endregion

	#region Private Functions 

	private float					_GetSel2PixelX( int nSelX, int nSelY )
	{
		return -m_ptStep.x / 2.0f * (nSelY - nSelX);
	}

	private float					_GetSel2PixelY( int nSelX, int nSelY )
	{
		return -m_ptStep.y / 2.0f * (nSelY + nSelX);
	}

	/// <summary>
	/// In diamond mode, with step (64, 32), cell (1,0) lands at (32,-16) and cell (0,1) at
	/// (-32,-16).
	/// </summary>
	private Vector2					_GetSel2Pixel( int nSelX, int nSelY )
	{
		if( m_IsBG )
			return new Vector2( nSelX * uvPixel.width, -nSelY * uvPixel.height );

		return new Vector2( _GetSel2PixelX( nSelX, nSelY), _GetSel2PixelY( nSelX, nSelY) );
	}

	#endregion
}
