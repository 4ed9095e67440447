/*
 * Scrolls a sprite endlessly inside its quad along one axis. Update adds m_nMovement per scaled
 * second to a float offset, and it raises m_IsChanged only when the ceiling of that offset
 * changes. OnFill wraps the whole-number offset by the rounded world size on the scroll axis. It
 * then emits up to two quads whose texture slices swap places, so the sprite appears to wrap
 * around. Setting pos or eDirScroll also raises m_IsChanged.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
[AddComponentMenu("SIX/2D/Layer/ImageScroll")]
public class EVDAZOLayerImageScroll : EVDAZOLayerImage
{
	/// <summary>
	/// Order matters: OnFill divides the value by 2, so the first two values pick the vertical
	/// branch and the rest pick the horizontal one.
	/// </summary>
	public enum E_DIR_SCROLL
	{
		Top2Bottom,
		Bottom2Top,
		Left2Right,
		Right2Left,
		
		Total,
	}
	
	[SerializeField]
	E_DIR_SCROLL			m_eDirScroll;		// 방향
	
	/// <summary>
	/// Fractional offset accumulated across frames; m_nPos holds its ceiling, and OnFill uses that
	/// whole number.
	/// </summary>
	float					m_fPos;				// 위치
	int						m_nPos;				// 위치
	/// <summary>
	/// Units added to the offset per second, scaled by EVDAZOLayerWidget.TIME_SCALE.
	/// </summary>
	[SerializeField]
	int						m_nMovement = 320;	// 초당 이동 수치
	
	bool					m_IsPlay = true;	// 동작 제어
	
	public E_DIR_SCROLL eDirScroll
	{
		get
		{
			return m_eDirScroll;
		}
		set
		{
			if ( m_eDirScroll != value )
			{
				m_eDirScroll = value;
				m_IsChanged = true;
			}
		}
	}
	
	public int movement
	{
		get
		{
			return m_nMovement;
		}
		set
		{
			m_nMovement = value;
		}
	}
	
	public float	pos
	{
		get
		{
			return m_fPos;
		}
		set
		{
			// Setting 2.1 stores 3 in m_nPos, because the ceiling is taken.
			if ( m_fPos != value )
			{
				m_fPos = value;
				m_nPos = Mathf.CeilToInt( m_fPos );
				m_IsChanged = true;
			}
		}
	}
	
	public int	posInt
	{
		get
		{
			return m_nPos;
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
		}
	}
	
	public override void Update()
	{
		base.Update();
		// When play is false only base.Update runs, and the offset holds.
		if ( !m_IsPlay ) return;
		float	deltaTime = Time.deltaTime * EVDAZOLayerWidget.TIME_SCALE;
		float	movement = m_nMovement * deltaTime;
		// Remembers the previous whole offset so a change is flagged only when a whole step is
		// crossed. At 30 units per second and 60 frames, that happens about every second frame.
		int		nPos = m_nPos;
		m_fPos += movement;
		m_nPos = Mathf.CeilToInt( m_fPos );
		if ( m_nPos != nPos )
		{
			m_IsChanged = true;
		}
	}
	
	public override void OnFill( List<Vector3> verts, List<Vector2> uvs, List<Color32> cols, List<Vector2> uvs2 )
	{
		Rect uv = this.uvPixel;
		int width = (int)uv.width;
		int height = (int)uv.height;
		Vector3 scale = this.cachedTransform.lossyScale;
		Vector2 adjust = new Vector2( Mathf.Abs( 1 / scale.x ), 1 / scale.y );
		int nDir = (int)m_eDirScroll / 2;
		Rect	rcTexCoordTemp = new Rect();
		if ( 0 == nDir )
		{
			// The world y scale, rounded up, is the scroll period. Example: scale.y 100, m_nPos
			// 230 and Top2Bottom give nOveredPos 30, nPos 30 and fBackPos 70. A sprite 50 pixels
			// high gives fOneRate 0.5, so the first quad shows 15 source pixels and the second
			// shows 35.
			int nHeight = Mathf.CeilToInt( scale.y );
			if ( 0 == nHeight ) return;
			int nOveredPos = m_nPos % nHeight;
			// Bottom2Top mirrors the offset. When the offset wraps to 0, this gives nPos equal to
			// nHeight and fBackPos 0, so only the first quad is drawn.
			int nPos = E_DIR_SCROLL.Bottom2Top == m_eDirScroll ? nHeight - nOveredPos : nOveredPos;
			float fBackPos = nHeight - nPos;
			float fOneRate = (float)height / (float)nHeight;
			if ( 0 < nPos )
			{
				verts.Add( new Vector3( 0, 0 ) );
				verts.Add( new Vector3( 1, 0 ) );
				// Dividing by the world scale turns pixel counts into local units; the extra half
				// pixel overlaps the seam with the second quad.
				verts.Add( new Vector3( 1, -adjust.y * ( nPos + 0.5f ) ) );
				verts.Add( new Vector3( 0, -adjust.y * ( nPos + 0.5f ) ) );
				
				rcTexCoordTemp.x = uv.x;
				rcTexCoordTemp.y = uv.y;
				rcTexCoordTemp.width = uv.width;
				rcTexCoordTemp.height = nPos * fOneRate;
				Rect	rcUVSel = EVDAZOMath.ConvertToTexCoords( rcTexCoordTemp, mainTexture.width, mainTexture.height );
				Vector2	ptMin = new Vector2( rcUVSel.x, rcUVSel.y );
				Vector2	ptMax = new Vector2( rcUVSel.x + rcUVSel.width, rcUVSel.y + rcUVSel.height );
				uvs.Add( new Vector2( ptMin.x, ptMax.y ) );
				uvs.Add( ptMax );
				uvs.Add( new Vector2( ptMax.x, ptMin.y ) );
				uvs.Add( ptMin );
				
				cols.Add( color );
				cols.Add( color );
				cols.Add( color );
				cols.Add( color );
			}
			if ( 0 < fBackPos )
			{
				verts.Add( new Vector3( 0, -adjust.y * nPos ) );
				verts.Add( new Vector3( 1, -adjust.y * nPos ) );
				verts.Add( new Vector3( 1, -adjust.y * scale.y ) );
				verts.Add( new Vector3( 0, -adjust.y * scale.y ) );
				
				rcTexCoordTemp.x = uv.x;
				// Takes the last fBackPos * fOneRate pixels of the sprite rect, while the first
				// quad takes the first nPos * fOneRate pixels.
				rcTexCoordTemp.y = uv.y + uv.height - fBackPos * fOneRate;
				rcTexCoordTemp.width = uv.width;
				rcTexCoordTemp.height = fBackPos * fOneRate;
				Rect	rcUVSel = EVDAZOMath.ConvertToTexCoords( rcTexCoordTemp, mainTexture.width, mainTexture.height );
				Vector2	ptMin = new Vector2( rcUVSel.x, rcUVSel.y );
				Vector2	ptMax = new Vector2( rcUVSel.x + rcUVSel.width, rcUVSel.y + rcUVSel.height );
				uvs.Add( new Vector2( ptMin.x, ptMax.y ) );
				uvs.Add( ptMax );
				uvs.Add( new Vector2( ptMax.x, ptMin.y ) );
				uvs.Add( ptMin );
				
				cols.Add( color );
				cols.Add( color );
				cols.Add( color );
				cols.Add( color );
			}
		}
		else
		{
			int nWidth = Mathf.CeilToInt( scale.x );
			if ( 0 == nWidth ) return;
			int nOveredPos = m_nPos % nWidth;
			int nPos = E_DIR_SCROLL.Right2Left == m_eDirScroll ? nWidth - nOveredPos : nOveredPos;
			float fBackPos = nWidth - nPos;
			float fOneRate = (float)width / (float)nWidth;
			if ( 0 < nPos )
			{
				verts.Add( new Vector3( 0, 0 ) );
				verts.Add( new Vector3( adjust.x * ( nPos + 0.5f ), 0 ) );
				verts.Add( new Vector3( adjust.x * ( nPos + 0.5f ), -1, 0 ) );
				verts.Add( new Vector3( 0, -1, 0 ) );
				
				// Horizontally the slices are reversed: the first quad shows the last nPos *
				// fOneRate pixels of the rect, and the second quad, further right, shows the first
				// fBackPos * fOneRate pixels.
				rcTexCoordTemp.x = uv.x + fBackPos * fOneRate;
				rcTexCoordTemp.y = uv.y;
				rcTexCoordTemp.width = nPos * fOneRate;
				rcTexCoordTemp.height = uv.height;
				Rect	rcUVSel = EVDAZOMath.ConvertToTexCoords( rcTexCoordTemp, mainTexture.width, mainTexture.height );
				Vector2	ptMin = new Vector2( rcUVSel.x, rcUVSel.y );
				Vector2	ptMax = new Vector2( rcUVSel.x + rcUVSel.width, rcUVSel.y + rcUVSel.height );
				uvs.Add( new Vector2( ptMin.x, ptMax.y ) );
				uvs.Add( ptMax );
				uvs.Add( new Vector2( ptMax.x, ptMin.y ) );
				uvs.Add( ptMin );
				
				cols.Add( color );
				cols.Add( color );
				cols.Add( color );
				cols.Add( color );
			}
			
			if ( 0 < fBackPos )
			{
				verts.Add( new Vector3( adjust.x * nPos, 0 ) );
				verts.Add( new Vector3( adjust.x * scale.x, 0 ) );
				verts.Add( new Vector3( adjust.x * scale.x, -1 ) );
				verts.Add( new Vector3( adjust.x * nPos, -1 ) );
				
				rcTexCoordTemp.x = uv.x;
				rcTexCoordTemp.y = uv.y;
				rcTexCoordTemp.width = fBackPos * fOneRate;
				rcTexCoordTemp.height = height;
				Rect	rcUVSel = EVDAZOMath.ConvertToTexCoords( rcTexCoordTemp, mainTexture.width, mainTexture.height );
				Vector2	ptMin = new Vector2( rcUVSel.x, rcUVSel.y );
				Vector2	ptMax = new Vector2( rcUVSel.x + rcUVSel.width, rcUVSel.y + rcUVSel.height );
				uvs.Add( new Vector2( ptMin.x, ptMax.y ) );
				uvs.Add( ptMax );
				uvs.Add( new Vector2( ptMax.x, ptMin.y ) );
				uvs.Add( ptMin );
				
				cols.Add( color );
				cols.Add( color );
				cols.Add( color );
				cols.Add( color );
			}
		}
	}
}
