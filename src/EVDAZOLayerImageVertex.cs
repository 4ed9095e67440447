/*
 * Bends a sprite into a travelling wave by splitting it into an n-by-n grid of quads whose
 * horizontal lines are shifted sideways by the sine of a per-line angle. Update advances the base
 * angle while speed and distance are both positive, raising m_IsChanged on each such frame. OnFill
 * rebuilds the grid from that angle.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
[AddComponentMenu("SIX/2D/Layer/ImageVertex")]
public class EVDAZOLayerImageVertex : EVDAZOLayerImage
{
	[SerializeField]
	int		m_nVertexRectCount = 1;		// 버텍스 사각형 개수
	[SerializeField]
	float	m_fSpeed;					// 진행 속도
	[SerializeField]
	float	m_fDistance;				// 움직일 최대 거리
	float	m_fSinAngle;				// Sin 각도
	
	List<Vector3>	m_listVertsTemp = new List<Vector3>();
	
	public int vertexRectCount
	{
		get
		{
			return m_nVertexRectCount;
		}
		set
		{
			if ( m_nVertexRectCount != value )
			{
				m_nVertexRectCount = value;
				m_IsChanged = true;
			}
		}
	}
	
	public float speed
	{
		get
		{
			return m_fSpeed;
		}
		set
		{
			if ( m_fSpeed != value )
			{
				m_fSpeed = value;
				m_IsChanged = true;
			}
		}
	}
	
	public float distance
	{
		get
		{
			return m_fDistance;
		}
		set
		{
			if ( m_fDistance != value )
			{
				m_fDistance = value;
				m_IsChanged = true;
			}
		}
	}
	
	public float angle
	{
		get
		{
			return m_fSinAngle;
		}
		set
		{
			if ( m_fSinAngle != value )
			{
				m_fSinAngle = value;
				m_IsChanged = true;
			}
		}
	}
	
	public override void Update()
	{
		base.Update();
		if ( 0 < m_fSpeed && 0 < m_fDistance )
		{
			m_fSinAngle += m_fSpeed * QUADELORWidget.TIME_SCALE * Time.deltaTime;
			m_IsChanged = true;
		}
	}

	/** 실제 렌더링 내용 갱신에 쓰이는 함수이다.
	*/
	public override void OnFill( List<Vector3> verts, List<Vector2> uvs, List<Color32> cols, List<Vector2> uvs2 )
	{
		if ( null == sprite ) return;
		Rect	rcUV = this.uv;
		// With m_nVertexRectCount 0, both loops are skipped and nothing is emitted.
		float fVertexRectSizeRate = 1.0f / m_nVertexRectCount;
		// The amplitude is divided by the local x scale to express it in local units.
		float fHeight = m_fDistance * ( 1 / this.cachedTransform.localScale.x );
		float fVertexPointSide = 360.0f / m_nVertexRectCount;
		float fAngle = m_fSinAngle;
		float fBackSin = 0.0f;
		for ( int i = 0 ; i < m_nVertexRectCount ; ++i )
		{
			// Sideways weight of the row's bottom edge. The top edge reuses the previous row's
			// weight and angle, so adjacent rows share edges. With 4 rows the edge weights run 0,
			// 0.75, 0.5, 0.25, 0, which pins the top and bottom edges.
			float fSin = (float)( m_nVertexRectCount - ( i + 1 ) ) / m_nVertexRectCount;
			for ( int j = 0 ; j < m_nVertexRectCount ; ++j )
			{
				float fX1Temp = j * fVertexRectSizeRate;
				float fX2Temp = ( j + 1 ) * fVertexRectSizeRate;
				float fY1Temp = -i * fVertexRectSizeRate;
				float fY2Temp = -( i + 1 ) * fVertexRectSizeRate;
				
				float fX1Sin = Mathf.Sin( EVDAZOMath.ATOR( fAngle ) );
				float fX2Sin = Mathf.Sin( EVDAZOMath.ATOR( fAngle + fVertexPointSide ) );
				m_listVertsTemp.Add( new Vector3( fX1Temp + fBackSin * fHeight * fX1Sin, fY1Temp, 0 ) );
				m_listVertsTemp.Add( new Vector3( fX2Temp + fBackSin * fHeight * fX1Sin, fY1Temp, 0 ) );
				m_listVertsTemp.Add( new Vector3( fX2Temp + fSin * fHeight * fX2Sin, fY2Temp, 0 ) );
				m_listVertsTemp.Add( new Vector3( fX1Temp + fSin * fHeight * fX2Sin, fY2Temp, 0 ) );
				
				// Maps the cell onto the sprite's UV rect from its top. With 2 cells, i 0 and j 1
				// give x from xMin + 0.5 width to xMax and y from yMax - 0.5 height to yMax.
				Vector2	ptMin = new Vector2( rcUV.xMin + fX1Temp * rcUV.width, rcUV.yMax + fY2Temp * rcUV.height );
				Vector2	ptMax = new Vector2( rcUV.xMin + fX2Temp * rcUV.width, rcUV.yMax + fY1Temp * rcUV.height );
				uvs.Add( new Vector2( ptMin.x, ptMax.y ) );
				uvs.Add( ptMax );
				uvs.Add( new Vector2( ptMax.x, ptMin.y ) );
				uvs.Add( ptMin );
			}
			fAngle += fVertexPointSide;
			fBackSin = fSin;
		}
		
		// Vertices go through the scratch list so one color is added per vertex; the list is
		// cleared so the next fill can reuse it.
		if ( 0 < m_listVertsTemp.Count )
		{
			for ( int i = 0 ; i < m_listVertsTemp.Count ; ++i )
			{
				verts.Add( m_listVertsTemp[i] );
				cols.Add( color );
			}
			
			m_listVertsTemp.Clear();
		}
	}
}
