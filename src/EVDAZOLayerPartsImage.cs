using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 파츠 이미지 위젯 클래스
/// </summary>
[AddComponentMenu( "SIX/2D/Layer/Parts Image" )]
[ExecuteInEditMode()]
public class EVDAZOLayerPartsImage : EVDAZOLayerWidget
{

	/// <summary>
	/// The m_atlas.
	/// </summary>
	[SerializeField]
	private EVDAZOAtlas m_atlas;

	/// <summary>
	/// The m_sprite cach.
	/// </summary>
	protected EVDAZOAtlas.Sprite m_spriteCach = null;
	
	/// <summary>
	/// The m_list image.
	/// </summary>
	[SerializeField]
	private List<string> m_listImage = new List<string>();
	
	/// <summary>
	/// The m_pt verts.
	/// </summary>
	protected Vector3[] m_ptVerts = new Vector3[4];
	
	/// <summary>
	/// The m_list atla sprite.
	/// </summary>
	protected List<S_Sprite> m_listAtlaSprite = new List<S_Sprite>();
	
	/// <summary>
	/// The m_list trans info.
	/// </summary>
	protected List<TransInfo> m_listTransInfo = new List<TransInfo>();
	
	/// <summary>
	/// The m_pt scale.
	/// </summary>
	protected Vector2 m_ptScale = Vector2.one;
	
	/// <summary>
	/// The m_pt local.
	/// </summary>
	protected Vector2 m_ptLocal = Vector2.zero;
	
	/// <summary>
	/// The m_is flip.
	/// </summary>
	protected bool m_IsFlip = false;
	
	
	
	/// <summary>
	/// Gets or sets the atlas.
	/// </summary>
	public EVDAZOAtlas atlas
	{
		get
		{
			return m_atlas;
		}
		set
		{
			if( value != m_atlas )
			{
				m_atlas = value;
				material = ( null == m_atlas ) ? null : m_atlas.material;
				ClearSprite();
				m_spriteCach = null;
				m_IsChanged = true;
			}
		}
	}
	
	/// <summary>
	/// Gets or sets the list image.
	/// </summary>
	public List<string> listImage
	{
		get
		{
			return m_listImage;
		}
		set
		{
			m_listImage = value;
		}
	}
	
	/// <summary>
	/// Gets the sprite.
	/// </summary>
	public EVDAZOAtlas.Sprite	sprite
	{
		get
		{
			// The cache is refreshed when the first piece's name no longer matches, so changing
			// listImage[0] alone is enough to pick up a new sprite.
			if( null == m_spriteCach || ( 0 < m_listImage.Count && m_spriteCach.strName != m_listImage[0] ) )
			{
				int nIndex = _GetSprite( 0 );
				if( 0 <= nIndex )
				{
					m_spriteCach = m_listAtlaSprite[nIndex].sprite;
					if( null != m_spriteCach )
					{
						MakePixelPerfect();
					}
				}
			}
			return m_spriteCach;
		}
	}
	
	/// <summary>
	/// Gets or sets the scale.
	/// </summary>
	public Vector2 scale
	{
		get
		{
			return m_ptScale;
		}
		set
		{
			if( m_ptScale != value )
			{
				m_ptScale = value;
				MakePixelPerfect();
			}
		}
	}
	
	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="EVDAZOLayerPartsImage"/> is flip.
	/// </summary>
	/// <value>
	/// <c>true</c> if flip; otherwise, <c>false</c>.
	/// </value>
	public bool flip
	{
		get
		{
			return m_IsFlip;
		}
		set
		{
			if( m_IsFlip != value )
			{
				m_IsFlip = value;
				MakePixelPerfect();
			}
		}
	}
	
	/// <summary>
	/// Gets or sets the local pos.
	/// </summary>
	public Vector2 localPos
	{
		get
		{
			return m_ptLocal;
		}
		set
		{
			if( m_ptLocal != value )
			{
				m_ptLocal = value;
				m_IsChanged = true;
			}
		}
	}
	
	/// <summary>
	/// Gets the rect.
	/// </summary>
	public override Rect rect
	{
		get
		{
			if( m_IsGetRect )
			{
				m_rc = GetRect( -1 );
				m_IsGetRect = false;
			}
			return m_rc;
		}
	}
	
	/// <summary>
	/// Sets the image.
	/// </summary>
	/// <param name='nSel'>
	/// N sel.
	/// </param>
	/// <param name='strFileName'>
	/// String file name.
	/// </param>
	public bool SetImage( int nSel, string strFileName )
	{
		// Grows the list with null entries so any index can be set directly; a new null entry
		// always counts as a change.
		while( m_listImage.Count <= nSel )
		{
			m_listImage.Add( null );
		}
		// Only a real name change marks the widget dirty, so setting the same name every frame
		// causes no rebuild; the return value tells callers whether anything changed.
		if( null == m_listImage[nSel] || !m_listImage[nSel].Equals( strFileName ) )
		{
			m_listImage[nSel] = strFileName;
			m_IsChanged = true;
			return  true;
		}
		return false;
	}
	
	/// <summary>
	/// Sets the flip.
	/// </summary>
	/// <param name='nSelParts'>
	/// N sel parts.
	/// </param>
	/// <param name='IsFlip'>
	/// Is flip.
	/// </param>
	public void SetFlip( int nSelParts, bool IsFlip )
	{
		// Per-part transform slots are created on demand, so a part with no entry draws unmoved,
		// unmirrored and unturned.
		while( m_listTransInfo.Count <= nSelParts )
		{
			m_listTransInfo.Add( new TransInfo() );
		}
		m_listTransInfo[nSelParts].IsFlip = IsFlip;
		
		m_IsChanged = true;
	}
	
	/// <summary>
	/// Sets the rotate.
	/// </summary>
	/// <param name='nSelParts'>
	/// N sel parts.
	/// </param>
	/// <param name='fAngle'>
	/// F angle.
	/// </param>
	public void SetRotate( int nSelParts, float fAngle )
	{
		while( m_listTransInfo.Count <= nSelParts )
		{
			m_listTransInfo.Add( new TransInfo() );
			
		}
		m_listTransInfo[nSelParts].fAngle = fAngle;
		
		m_IsChanged = true;
	}
	
	/// <summary>
	/// Sets the position.
	/// </summary>
	/// <param name='nSelParts'>
	/// N sel parts.
	/// </param>
	/// <param name='vPos'>
	/// V position.
	/// </param>
	public void SetPos( int nSelParts, Vector3 vPos )
	{
		while( m_listTransInfo.Count <= nSelParts )
		{
			m_listTransInfo.Add( new TransInfo() );
		}
		m_listTransInfo[nSelParts].vLocal = vPos;
		
		m_IsChanged = true;
	}
	
	/// <summary>
	/// Init this instance.
	/// </summary>
	protected void Init()
	{
		if( null != m_atlas && null == material )
		{
			material = m_atlas.material;
		}
	}
	
	/// <summary>
	/// Raises the start event.
	/// </summary>
	protected override void OnStart()
	{
		for( int i = 0 ; i < m_ptVerts.Length ; ++i )
		{
			m_ptVerts[i] = Vector3.zero;
		}
		
		Init();
	}
	
	/// <summary>
	/// Raises the update event.
	/// </summary>
	public override bool OnUpdate()
	{
		if( null == sprite )
		{
			return  false;
		}
		
		return  false;
	}
	
	/// <summary>
	/// Makes the pixel perfect.
	/// </summary>
	public override void MakePixelPerfect()
	{
		if( null != sprite )
		{
			// The parent's world scale is divided out below, so the final on-screen size stays in
			// sheet pixels whatever the parent scale is.
			Vector3	trsScale = ( null != cachedTransform.parent ) ? cachedTransform.parent.lossyScale : Vector3.one;
			int nIndex = _GetSprite( 0 );
			if( 0 <= nIndex )
			{
				S_Sprite aSprite = m_listAtlaSprite[nIndex];
				// Width is padding left + pixel width + padding right, times scale, negated when
				// flipped; e.g. 2 + 60 + 2 with scale 1 under a parent of x scale 2 gives 32, or
				// -32 when flipped.
				trsScale.x = ( m_ptScale.x * ( m_spriteCach.rcPadding.x + aSprite.rc.width + m_spriteCach.rcPadding.width ) * ( m_IsFlip ? -1f : 1f ) ) / Mathf.Abs( trsScale.x );
				// Unlike x, the parent's y scale is not taken as an absolute value, so a negative
				// parent y scale carries into the local scale.
				trsScale.y = ( m_ptScale.y * ( m_spriteCach.rcPadding.y + aSprite.rc.height + m_spriteCach.rcPadding.height ) ) / trsScale.y;
				trsScale.z = 1.0f ;
				cachedTransform.localScale = trsScale;
			}
		}
		base.MakePixelPerfect();
	}
	
	/// <summary>
	/// Raises the fill event.
	/// </summary>
	/// <param name='verts'>
	/// Verts.
	/// </param>
	/// <param name='uvs'>
	/// UVS.
	/// </param>
	/// <param name='cols'>
	/// Cols.
	/// </param>
	/// <param name='uvs2'>
	/// UVS2.
	/// </param>
	public override void OnFill( List<Vector3> verts, List<Vector2> uvs, List<Color32> cols, List<Vector2> uvs2 )
	{
		if( null == this.sprite )
		{
			return ;
		}
		
		Vector3 vLossyScale = cachedTransform.lossyScale;
		
		// The transform already scales the mesh by its lossy scale, so vertices are given in sheet
		// pixels times this ratio to cancel it; x uses an absolute value so the mirror from a
		// negative x scale is kept.
		Vector2 v2Ratio = new Vector2( Mathf.Abs( 1f / vLossyScale.x * m_ptScale.x ), 1f / vLossyScale.y * m_ptScale.y );
		Vector2 v2TopLeft = Vector2.zero;
		Vector2 v2BottomRight = Vector2.zero;
		
		
		for( int i = 0 ; i < m_listImage.Count ; ++i )
		{
			int nSel = _GetSprite( i );
			if( 0 > nSel )
			{
				continue;
			}
			// The part is read by i rather than nSel; _GetSprite returns i whenever it succeeds,
			// so the two are the same here.
			S_Sprite sptAtlas = m_listAtlaSprite[i];
			if( null == sptAtlas.sprite )
				continue;
			
			v2TopLeft.x = sptAtlas.rcUV.xMin;
			v2TopLeft.y = sptAtlas.rcUV.yMin;
			v2BottomRight.x = sptAtlas.rcUV.xMax;
			v2BottomRight.y = sptAtlas.rcUV.yMax;
			
			Vector3 vParts = ( i < m_listTransInfo.Count ) ? m_listTransInfo[i].vLocal : Vector3.zero;
			
			// A mirrored part is offset by the right padding instead of the left, and its UVs are
			// laid out in reversed horizontal order.
			if( i < m_listTransInfo.Count && m_listTransInfo[i].IsFlip == true )
			{
				m_ptVerts[0].x = v2Ratio.x * ( m_ptLocal.x + sptAtlas.sprite.rcPadding.width + vParts.x );
				m_ptVerts[0].y = v2Ratio.y * ( m_ptLocal.y - sptAtlas.sprite.rcPadding.y + vParts.y );
				
				m_ptVerts[1].x = v2Ratio.x * ( m_ptLocal.x + sptAtlas.sprite.rcPadding.width + sptAtlas.rc.width + vParts.x );
				m_ptVerts[1].y = v2Ratio.y * ( m_ptLocal.y - sptAtlas.sprite.rcPadding.y + vParts.y );
				
				m_ptVerts[2].x = v2Ratio.x * ( m_ptLocal.x + sptAtlas.sprite.rcPadding.width + sptAtlas.rc.width + vParts.x );
				m_ptVerts[2].y = v2Ratio.y * ( m_ptLocal.y - sptAtlas.sprite.rcPadding.y - sptAtlas.rc.height + vParts.y );
				
				m_ptVerts[3].x = v2Ratio.x * ( m_ptLocal.x + sptAtlas.sprite.rcPadding.width + vParts.x );
				m_ptVerts[3].y = v2Ratio.y * ( m_ptLocal.y - sptAtlas.sprite.rcPadding.y - sptAtlas.rc.height + vParts.y );
				
				
				// UV order must match the vertex order m_ptVerts[0..3]; each part adds exactly
				// four UVs, four vertices and four colours so the lists stay aligned.
				uvs.Add( new Vector2( v2BottomRight.x, v2BottomRight.y ) );
				uvs.Add( new Vector2( v2TopLeft.x, v2BottomRight.y ) );
				uvs.Add( new Vector2( v2TopLeft.x, v2TopLeft.y ) );
				uvs.Add( new Vector2( v2BottomRight.x, v2TopLeft.y ) );
				
			}
			else
			{
				m_ptVerts[0].x = v2Ratio.x * ( m_ptLocal.x + sptAtlas.sprite.rcPadding.x + vParts.x );
				m_ptVerts[0].y = v2Ratio.y * ( m_ptLocal.y - sptAtlas.sprite.rcPadding.y + vParts.y );
				
				m_ptVerts[1].x = v2Ratio.x * ( m_ptLocal.x + sptAtlas.sprite.rcPadding.x + sptAtlas.rc.width + vParts.x );
				m_ptVerts[1].y = v2Ratio.y * ( m_ptLocal.y - sptAtlas.sprite.rcPadding.y + vParts.y );
				
				m_ptVerts[2].x = v2Ratio.x * ( m_ptLocal.x + sptAtlas.sprite.rcPadding.x + sptAtlas.rc.width + vParts.x );
				m_ptVerts[2].y = v2Ratio.y * ( m_ptLocal.y - sptAtlas.sprite.rcPadding.y - sptAtlas.rc.height + vParts.y );
				
				m_ptVerts[3].x = v2Ratio.x * ( m_ptLocal.x + sptAtlas.sprite.rcPadding.x + vParts.x );
				m_ptVerts[3].y = v2Ratio.y * ( m_ptLocal.y - sptAtlas.sprite.rcPadding.y - sptAtlas.rc.height + vParts.y );
				
				uvs.Add( new Vector2( v2TopLeft.x, v2BottomRight.y ) );
				uvs.Add( v2BottomRight );
				uvs.Add( new Vector2( v2BottomRight.x, v2TopLeft.y ) );
				uvs.Add( v2TopLeft );
			}
			
			if( i < m_listTransInfo.Count && m_listTransInfo[i].fAngle != 0f )
			{
				// Turning is about the centre of the quad, the midpoint of corners 0 and 2.
				Vector3 vCenterPos = new Vector3( m_ptVerts[0].x + ( m_ptVerts[2].x - m_ptVerts[0].x ) / 2f, m_ptVerts[0].y + ( m_ptVerts[2].y - m_ptVerts[0].y ) / 2f, 0 );
				Vector3 vNewPos = Vector3.zero;
				float fAngle = EVDAZOMath.ATOR( m_listTransInfo[i].fAngle );
				
				for( int j = 0 ; j < m_ptVerts.Length ; ++j )
				{
					Vector3 vTarget = vCenterPos - m_ptVerts[j];
					// The angle from centre to corner is measured with x reversed and then shifted
					// by -90 degrees, so that the Sin/Cos pair below rebuilds the corner and then
					// adds the part's angle.
					float fRadian = Mathf.Atan2( m_ptVerts[j].y - vCenterPos.y, vCenterPos.x - m_ptVerts[j].x ) + EVDAZOMath.ATOR( -90f );
					
					vNewPos.x = vCenterPos.x + Mathf.Sin( fRadian + fAngle ) * vTarget.magnitude;
					vNewPos.y = vCenterPos.y + Mathf.Cos( fRadian + fAngle ) * vTarget.magnitude;
					
					verts.Add( vNewPos );
				}
			}
			else
			{
				for( int j = 0 ; j < m_ptVerts.Length ; ++j )
				{
					verts.Add( m_ptVerts[j] );
				}
			}
			cols.Add( color );
			cols.Add( color );
			cols.Add( color );
			cols.Add( color );
		}
	}
	
	/// <summary>
	/// Reals the size.
	/// </summary>
	/// <returns>
	/// The size.
	/// </returns>
	/// <param name='spr'>
	/// Spr.
	/// </param>
	public Vector2 realSize( EVDAZOAtlas.Sprite spr )
	{
		Vector2 ptSize = Vector2.zero;
		
		if( null != spr )
		{
			Rect rc = EVDAZOMath.ConvertToPixels( spr.rcUV, mainTexture.width, mainTexture.height );
			ptSize.x = spr.rcPadding.x + rc.width + spr.rcPadding.width;
			ptSize.y = spr.rcPadding.y + rc.height + spr.rcPadding.height;
		}
		return  ptSize;
	}
	
	/// <summary>
	/// Gets the rect.
	/// </summary>
	/// <returns>
	/// The rect.
	/// </returns>
	/// <param name='nSel'>
	/// N sel.
	/// </param>
	public Rect GetRect( int nSel )
	{
		Rect rc = new Rect();
		
		Vector2 v2Size = relativeSize;
		Vector2 v2Pivot = offset;
		
		// Width takes the absolute x scale because a flip is stored as a negative x scale.
		rc.width = v2Size.x * Mathf.Abs( cachedTransform.lossyScale.x );
		rc.height = v2Size.y * cachedTransform.lossyScale.y;
		
		if( !m_IsFlip )
		{
			rc.x = cachedTransform.position.x + rc.width * v2Pivot.x;
		}
		else
		{
			// When flipped the quad extends to the left of the pivot, so the left edge moves by a
			// whole width as well as the pivot offset.
			rc.x = cachedTransform.position.x - rc.width * ( 1f + v2Pivot.x );
		}
		rc.y = cachedTransform.position.y - rc.height * ( 1f - v2Pivot.y );
		
		
		if( null != m_listAtlaSprite )
		{
			Vector2 v2Ratio = Vector2.zero;
			// float.MaxValue means no part was measured; the edges below are only adjusted when at
			// least one visible part was found.
			float fLeft = float.MaxValue;
			float fTop = float.MaxValue;
			float fRight = float.MaxValue;
			float fBottom = float.MaxValue;
			// nSel -1 measures all parts; any other value measures only that part.
			int nStart = ( nSel == -1 ) ? 0 : nSel;
			int nEnd = ( nSel == -1 ) ? m_listImage.Count : nSel + 1;
			for( int i = nStart ; i < nEnd ; ++i )
			{
				int nIndex = _GetSprite( i );
				if( 0 > nIndex )
				{
					continue;
				}
				S_Sprite sptAtlas = m_listAtlaSprite[nIndex];
				
				if( null != sptAtlas.sprite )
				{
					Vector2 ptSize = realSize( sptAtlas.sprite );
					bool IsFlip = m_IsFlip;
					Vector3 vParts = ( i < m_listTransInfo.Count ) ? m_listTransInfo[i].vLocal : Vector3.zero;
					if( i < m_listTransInfo.Count && m_listTransInfo[i].IsFlip == true )
					{
						IsFlip = !IsFlip;
					}
					// Converts sheet pixels into world units using this part's full padded size.
					v2Ratio.x = Mathf.Abs( rc.width / ptSize.x );
					v2Ratio.y = Mathf.Abs( rc.height / ptSize.y );
					
					// Each edge keeps the smallest margin over all parts, so the result bounds
					// every visible part; a flip swaps which padding lies on the left and which on
					// the right.
					fLeft = Mathf.Min( fLeft, ( vParts.x + ( ( IsFlip ) ? ( sptAtlas.sprite.rcPadding.width - m_ptLocal.x ) : ( sptAtlas.sprite.rcPadding.x + m_ptLocal.x ) ) ) * v2Ratio.x );
					fTop = Mathf.Min( fTop, ( sptAtlas.sprite.rcPadding.height - vParts.y - m_ptLocal.y ) * v2Ratio.y );
					
					fRight = Mathf.Min( fRight, ( vParts.x + ( ( IsFlip ) ? ( sptAtlas.sprite.rcPadding.x + m_ptLocal.x ) : ( sptAtlas.sprite.rcPadding.width - m_ptLocal.x ) ) ) * v2Ratio.x );
					fBottom = Mathf.Min( fBottom, ( sptAtlas.sprite.rcPadding.y - vParts.y - m_ptLocal.y ) * v2Ratio.y );
					
					
				}
			}
			if( fLeft != float.MaxValue )
			{
				rc.x += fLeft;
			}
			if( fTop != float.MaxValue )
			{
				rc.y += fTop;
			}
			if( fRight != float.MaxValue )
			{
				rc.width = rc.width - fLeft - fRight;
			}
			if( fBottom != float.MaxValue )
			{
				rc.height = rc.height - fBottom - fTop;
			}
		}
		return  rc;
	}
	
	/// <summary>
	/// Clears the sprite.
	/// </summary>
	public void ClearSprite()
	{
		for( int nCnt = 0 ; nCnt < m_listAtlaSprite.Count ; ++nCnt )
		{
			// S_Sprite is a struct, so the changed copy has to be written back into the list.
			S_Sprite sprite = m_listAtlaSprite[nCnt];
			sprite.sprite = null;
			m_listAtlaSprite[nCnt]	= sprite;
		}
	}
	
	/// <summary>
	/// Gets the sprite.
	/// </summary>
	/// <returns>
	/// The sprite.
	/// </returns>
	/// <param name='nSel'>
	/// N sel.
	/// </param>
	protected int _GetSprite( int nSel )
	{
		// -1 means no atlas or no images; every caller skips the part in that case.
		if( null == m_atlas || 0 >= m_listImage.Count )
		{
			return  -1;
		}
		
		
		// Fills the cache up to nSel. An entry is only looked up when the name list is no longer
		// than the cache, so otherwise placeholder entries are added and the check below fills
		// them.
		while( m_listAtlaSprite.Count <= nSel )
		{
			Texture2D objTex = mainTexture;
			S_Sprite sptNew = new S_Sprite();
			sptNew.sprite = m_listImage.Count <= m_listAtlaSprite.Count ? m_atlas.GetSprite( m_listImage[m_listAtlaSprite.Count] ) : null;
			if( null != sptNew.sprite )
			{
				// The texture size is multiplied by the atlas texture scale and cut to int before
				// pixel and UV rects are worked out.
				sptNew.rc = EVDAZOMath.ConvertToPixels( sptNew.sprite.rcUV, (int)(objTex.width * m_atlas.ptTexScale.x), (int)(objTex.height * m_atlas.ptTexScale.y) );
				sptNew.rcUV = EVDAZOMath.GetUV( sptNew.sprite.rcUV, (int)(objTex.width * m_atlas.ptTexScale.x), (int)(objTex.height * m_atlas.ptTexScale.y) );
			}
			else
			{
				sptNew.rc = new Rect();
				sptNew.rcUV = new Rect();
			}
			m_listAtlaSprite.Add( sptNew );
		}
		
		// The entry is looked up again when the name is empty, the sprite is missing or its name
		// differs, so renaming a part refreshes it on the next call.
		if( string.IsNullOrEmpty( m_listImage[nSel] ) || null == m_listAtlaSprite[nSel].sprite || !m_listAtlaSprite[nSel].sprite.strName.Equals( m_listImage[nSel] ) )
		{
			Texture2D objTex = mainTexture;
			S_Sprite sptNew = new S_Sprite();
			sptNew.sprite = m_atlas.GetSprite( m_listImage[nSel] );
			if( null != sptNew.sprite )
			{
				sptNew.rc = EVDAZOMath.ConvertToPixels( sptNew.sprite.rcUV, (int)(objTex.width * m_atlas.ptTexScale.x), (int)(objTex.height * m_atlas.ptTexScale.y) );
				sptNew.rcUV = EVDAZOMath.GetUV( sptNew.sprite.rcUV, (int)(objTex.width * m_atlas.ptTexScale.x), (int)(objTex.height * m_atlas.ptTexScale.y) );
			}
			else
			{
				sptNew.rc = new Rect();
				sptNew.rcUV = new Rect();
			}
			m_listAtlaSprite[nSel] = sptNew;
		}
		return  nSel;
	}
	
	/// <summary>
	/// Sets the direction.
	/// </summary>
	/// <param name='img'>
	/// Image.
	/// </param>
	/// <param name='nDir'>
	/// N dir.
	/// </param>
	static public void SetDirection( EVDAZOLayerPartsImage img, int nDir )
	{
		if( null == img || -1 == nDir )
		{
			return ;
		}
		// Only the parity of nDir matters here: RightDown shows unmirrored and RightUp shows
		// mirrored.
		switch( (EVDAZOMath.E_DIR)( nDir % 2 ) )
		{
		case EVDAZOMath.E_DIR.RightDown:	img.flip = false;	break;
		case EVDAZOMath.E_DIR.RightUp:
			img.flip = true;
			break;
		}
	}
	
	/// <summary>
	/// Sets the direction.
	/// </summary>
	/// <param name='spr'>
	/// Spr.
	/// </param>
	/// <param name='nDir'>
	/// N dir.
	/// </param>
	static public void SetDirection( EVDAZOLayerPartsSprite spr, int nDir )
	{
		if( null == spr || -1 == nDir )
		{
			return ;
		}
		
		
		int nCount = spr.directCount * 2;
		// Directions wrap at twice directCount. The four-way mapping reuses the two drawn
		// directions (selDir 0 and 1), mirroring them for the other two; directCount 0 would make
		// this modulo divide by zero.
		switch( (EVDAZOMath.E_DIR)( nDir % nCount ) )
		{
		case EVDAZOMath.E_DIR.RightDown:	spr.selDir = 0;	spr.flip = false;	break;
		case EVDAZOMath.E_DIR.RightUp:	spr.selDir = 1;	spr.flip = true;	break;
		case EVDAZOMath.E_DIR.LeftUp:	spr.selDir = 1;	spr.flip = false;	break;
		case EVDAZOMath.E_DIR.LeftDown:	spr.selDir = 0;	spr.flip = true;	break;
		}
	}
	
	/// <summary>
	/// Gets the direction.
	/// </summary>
	/// <returns>
	/// The direction.
	/// </returns>
	/// <param name='spr'>
	/// Spr.
	/// </param>
	static public int GetDirection( EVDAZOLayerPartsSprite spr )
	{
		if( null == spr )
		{
			return  0;
		}
		
		// Inverse of SetDirection for sprites: selDir and flip together give back one of the four
		// directions.
		if( 0 == spr.selDir )
		{
			return  ( spr.flip ) ? ( (int)EVDAZOMath.E_DIR.LeftDown ) : ( (int)EVDAZOMath.E_DIR.RightDown );
		}
		return  ( spr.flip ) ? ( (int)EVDAZOMath.E_DIR.RightUp ) : ( (int)EVDAZOMath.E_DIR.LeftUp );
	}
	
	/// <summary>
	/// Sets the direction.
	/// </summary>
	/// <param name='obj'>
	/// Object.
	/// </param>
	/// <param name='nDir'>
	/// N dir.
	/// </param>
	static public void SetDirection( GameObject obj, int nDir )
	{
		if( null == obj || -1 == nDir )
		{
			return ;
		}
		// Prefers the animated subclass so its selDir is set too; it falls back to the plain
		// image, which only flips.
		EVDAZOLayerPartsSprite imgSprite = obj.GetComponent<EVDAZOLayerPartsSprite>();
		if( null == imgSprite )
		{
			EVDAZOLayerPartsImage img = obj.GetComponent<EVDAZOLayerPartsImage>();
			SetDirection( img, nDir );
		}
		else
		{
			SetDirection( imgSprite, nDir );
		}
	}
	
	/// <summary>
	/// Trans info.
	/// </summary>
	protected class TransInfo
	{
		/// <summary>
		/// The f angle.
		/// </summary>
		public float fAngle = 0f;
		/// <summary>
		/// The local.
		/// </summary>
		public Vector3 vLocal = Vector3.zero;
		/// <summary>
		/// The is flip.
		/// </summary>
		public bool IsFlip = false;
	}
	
	
	
	/// <summary>
	/// S_ sprite.
	/// </summary>
	protected struct S_Sprite
	{
		/// <summary>
		/// The sprite.
		/// </summary>
		public EVDAZOAtlas.Sprite	sprite;
		/// <summary>
		/// The rc.
		/// </summary>
		public Rect					rc;
		/// <summary>
		/// The rc UV.
		/// </summary>
		public Rect					rcUV;
	}
}
