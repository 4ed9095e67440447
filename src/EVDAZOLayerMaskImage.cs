/*
 * Draws a sprite together with a mask sprite from a second atlas; when the shader is not Normal,
 * the mask's UV rect goes into the second UV channel. The mask material, texture and sprite are
 * resolved lazily from m_atlasMask and m_strMaskName. Assigning atlasMask or spriteMaskName
 * reloads the sprite, UVs and pixel-perfect scale. With a positive outline width, OnFill instead
 * emits eight copies of the sprite offset by that many pixels around the centre. The static Create
 * methods build an inactive object, configure it in a set order and only then activate it.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
[AddComponentMenu("SIX/2D/Layer/Mask Image")]
public class EVDAZOLayerMaskImage : EVDAZOLayerImage
{
	[SerializeField]
	private EVDAZOAtlas		m_atlasMask;
	[SerializeField]
	private string			m_strMaskName;
	[SerializeField]
	private int				m_nOutlineWidth;
	
	private Material				m_materialMask;
	private EVDAZOAtlas.Sprite		m_spriteMask;
	
	private Rect	m_rcUVTex2;		// 마스크의 스프라이트 UV 좌표
	
	public EVDAZOAtlas atlasMask
	{
		get
		{
			return m_atlasMask;
		}
		set
		{
			if ( value != m_atlasMask )
			{
				m_atlasMask = value;
				m_materialMask = ( null == m_atlasMask ) ? null : m_atlasMask.material;
				// With no mask name yet, the atlas's first sprite becomes the mask.
				if ( string.IsNullOrEmpty( m_strMaskName ) && null != m_atlasMask && 0 < m_atlasMask.listSprite.Count )
				{
					spriteMask = m_atlasMask.listSprite[0];
					m_strMaskName = m_spriteMask.strName;
				}
				if ( !string.IsNullOrEmpty( m_strMaskName ) )
				{
					string strMask = m_strMaskName;
					// The name is cleared so that the spriteMaskName setter, which ignores an
					// unchanged name, reloads the sprite and UVs.
					m_strMaskName = string.Empty;
					if ( null != m_atlasMask )
					{
						// An atlas using this shader keeps the mask in its _MaskTex texture; any
						// other atlas supplies its main texture.
						if ( "EVDAZO/Transparent Color+Alpha" == m_atlasMask.material.shader.name )
						{
							m_texMask = m_atlasMask.material.GetTexture("_MaskTex");
						}
						else
						{
							m_texMask = m_atlasMask.texture;
						}
					}
					spriteMaskName = strMask;
				}
				E_SHADER eShader = shader;
				// Assigns Normal and then the previous shader again, so the shader setter sees a
				// different value before the original is restored.
				shader = E_SHADER.Normal;
				shader = eShader;
			}
		}
	}
	
	public Material materialMask
	{
		get
		{
			if ( null == m_materialMask && null != m_atlasMask )
			{
				m_materialMask = m_atlasMask.material;
			}
			return m_materialMask;
		}
	}
	
	public override Texture texMask
	{
		get
		{
			if ( null == m_texMask && null != materialMask )
			{
				if ( "EVDAZO/Transparent Color+Alpha" == m_atlasMask.material.shader.name )
				{
					m_texMask = m_atlasMask.material.GetTexture("_MaskTex");
				}
				else
				{
					m_texMask = m_atlasMask.texture;
				}
			}
			return m_texMask;
		}
		set
		{
			base.texMask = value;
		}
	}
	
	public string	spriteMaskName
	{
		get
		{
			return m_strMaskName;
		}
		set
		{
			if ( string.IsNullOrEmpty( value ) )
			{
				if ( string.IsNullOrEmpty( m_strMaskName ) ) return;
				m_strMaskName = string.Empty;
				spriteMask = null;
			}
			else if ( m_strMaskName == null || !m_strMaskName.Equals( value ) )
			{
				m_strMaskName = value;
				spriteMask = ( null != m_atlasMask ) ? m_atlasMask.GetSprite( m_strMaskName ) : null;
				m_IsChanged = true;
				
				// Only the cached m_texMask is checked here, so UVs and scale are not refreshed
				// until the mask texture has been resolved.
				if ( null != m_texMask )
				{
					UpdateUVs();
					MakePixelPerfect();
				}
			}
		}
	}
	
	public EVDAZOAtlas.Sprite spriteMask
	{
	    get
		{
			// A sprite assigned through the setter clears m_IsSetSprite. Unless that flag is set
			// again, the sprite is dropped on the next read and looked up by m_strMaskName
			// instead; an empty name then yields null.
			if ( !m_IsSetSprite )
			{
				m_spriteMask = null;
			}
			if ( null == m_spriteMask && null != m_atlasMask && !string.IsNullOrEmpty( m_strMaskName ) )
			{
				m_spriteMask = m_atlasMask.GetSprite( m_strMaskName );
				m_IsSetSprite = true;
			}
			return m_spriteMask;
		}
		set
		{
			m_spriteMask = value;
			m_IsSetSprite = false;
			m_IsChanged = true;
		}
	}
	
	public int outLineWidth
	{
		get
		{
			return m_nOutlineWidth;
		}
		set
		{
			if ( m_nOutlineWidth != value )
			{
				m_nOutlineWidth = value;
				m_IsChanged = true;
			}
		}
	}
	
	protected override void OnStart()
	{
		if ( null != m_atlasMask )
		{
			if ( null == m_materialMask )
			{
				// If the material exists but no mask texture can be found, the method returns
				// before base.OnStart.
				if ( null != ( m_materialMask = m_atlasMask.material ) )
				{
					if ( null == texMask ) return;
				}
			}
			if ( null == spriteMask )
			{
				spriteMask = string.IsNullOrEmpty( m_strMaskName ) ? null : m_atlasMask.GetSprite(m_strMaskName);
			}
		}
		
		base.OnStart();
		
		// Same shader reassignment as in atlasMask, using Total as the different value; it is
		// skipped for Normal.
		if ( E_SHADER.Normal != shader )
		{
			E_SHADER eShader = shader;
			shader = E_SHADER.Total;
			shader = eShader;
		}
	}
	
	public override void MakePixelPerfect()
	{
		if ( null != sprite )
		{
			// Sizes the object so one sprite pixel spans one world unit times m_ptScale. A
			// 64-pixel-wide rect under a parent x scale of 2 with m_ptScale.x 1 gives local x 32,
			// negated when flipped.
			Vector3 scale = ( null != this.cachedTransform.parent ) ? this.cachedTransform.parent.lossyScale : Vector3.one;
			Rect uv = this.uvPixel;
			scale.x = uv.width * m_ptScale.x * ( flip ? -1 : 1 ) / Mathf.Abs( scale.x );
			scale.y = uv.height * m_ptScale.y / scale.y;
			scale.z = 1;
			this.cachedTransform.localScale = scale;
		}
		base.MakePixelPerfect();
	}

	/** 실제 렌더링 내용 갱신에 쓰이는 함수이다.
	*/
	public override void OnFill( List<Vector3> verts, List<Vector2> uvs, List<Color32> cols, List<Vector2> uvs2 )
	{
		if ( null == m_texMask ) return;
		if ( 0 < m_nOutlineWidth )
		{
			// Converts pixels to local units. The loops step by the outline width over -w, 0 and w
			// on both axes and skip the centre. Width 2 therefore emits eight full-size quads, 32
			// vertices, offset by 2 pixels each way, without the centred sprite itself.
			Vector2 vScale = new Vector2( 1.0f / Mathf.Abs( cachedTransform.localScale.x ), 1.0f / cachedTransform.localScale.y );
			for ( int i = -m_nOutlineWidth ; i <= m_nOutlineWidth ; i += m_nOutlineWidth )
			{
				for ( int j = -m_nOutlineWidth ; j <= m_nOutlineWidth ; j += m_nOutlineWidth )
				{
					if ( j == 0 && i == 0 )
						continue;
	
					Rect	rcTexCoord = uv;
					Rect	rcTexPixel = uvPixel;
					
					Vector2	ptMin = new Vector2( rcTexCoord.xMin, rcTexCoord.yMin );
					Vector2	ptMax = new Vector2( rcTexCoord.xMax, rcTexCoord.yMax );
					
					verts.Add( new Vector3(     vScale.x * j,                        vScale.y * i ) );
					verts.Add( new Vector3( vScale.x * ( j + rcTexPixel.width ),         vScale.y * i ) );
					verts.Add( new Vector3( vScale.x * ( j + rcTexPixel.width ), vScale.y * ( i - rcTexPixel.height ) ) );
					verts.Add( new Vector3(     vScale.x * j,         vScale.y * ( i - rcTexPixel.height ) ) );
					
					uvs.Add( new Vector2( ptMin.x, ptMax.y ) );
					uvs.Add( ptMax );
					uvs.Add( new Vector2( ptMax.x, ptMin.y ) );
					uvs.Add( ptMin );
	
					cols.Add( color );
					cols.Add( color );
					cols.Add( color );
					cols.Add( color );
					
					// Mask UVs are added per quad only for non-Normal shaders, keeping uvs2 in
					// step with verts.
					if ( E_SHADER.Normal != shader )
					{
						Vector2	ptMinTex2 = new Vector2( m_rcUVTex2.xMin, m_rcUVTex2.yMin );
						Vector2	ptMaxTex2 = new Vector2( m_rcUVTex2.xMax, m_rcUVTex2.yMax );
						uvs2.Add( new Vector2( ptMinTex2.x, ptMaxTex2.y ) );
						uvs2.Add( ptMaxTex2 );
						uvs2.Add( new Vector2( ptMaxTex2.x, ptMinTex2.y ) );
						uvs2.Add( ptMinTex2 );
					}
				}
			}
		}
		else
		{
			base.OnFill( verts, uvs, cols, uvs2 );
			if ( E_SHADER.Normal != shader )
			{
				Vector2	ptMinTex2 = new Vector2( m_rcUVTex2.xMin, m_rcUVTex2.yMin );
				Vector2	ptMaxTex2 = new Vector2( m_rcUVTex2.xMax, m_rcUVTex2.yMax );
				uvs2.Add( new Vector2( ptMinTex2.x, ptMaxTex2.y ) );
				uvs2.Add( ptMaxTex2 );
				uvs2.Add( new Vector2( ptMaxTex2.x, ptMinTex2.y ) );
				uvs2.Add( ptMinTex2 );
			}
		}
	}
	
	public override void	UpdateUVs()
	{
		if ( null != texMask )
		{
			base.UpdateUVs();
			// Converts the mask sprite's rect into texture coordinates using the mask texture's
			// size.
			if ( null != spriteMask && m_rcUVTex2 != spriteMask.rcUV )
			{
				m_rcUVTex2 = EVDAZOMath.GetUV( m_spriteMask.rcUV, m_texMask.width, m_texMask.height );
				m_IsChanged = true;
			}
		}
	}
	
	public static EVDAZOLayerMaskImage Create( string		name,
						  					  int			nLayer,
						  					  int			nDepth,
						  					  Transform		tm,
						  					  Transform		tmParent,
						  					  EVDAZOAtlas	atlasImage,
						  					  EVDAZOAtlas	atlasMask,
						  					  string 		strImageName,
						  					  string 		strMaskName,
						  					  Vector2		ptOffset,
						  					  Color32		color,
						  					  bool 			IsFlip,
											  int			nOutlineWidth,
											  EVDAZOLayerImage.E_SHADER	eShader
											 )
	{
		GameObject 	object2d = new GameObject( name );
		// The object stays inactive until every property is set, so its components do not start
		// with a partial setup; DontSave keeps it out of saved scenes.
		object2d.hideFlags = HideFlags.DontSave;
		object2d.SetActive( false );
		object2d.layer = nLayer;
		object2d.transform.position = tm.position;
		object2d.transform.localRotation = tm.localRotation;
		object2d.transform.localScale = tm.localScale;
		object2d.transform.parent = tmParent;
		
		EVDAZOLayerMaskImage image = object2d.AddComponent<EVDAZOLayerMaskImage>();
		
		image.atlas = atlasImage;
		image.atlasMask = atlasMask;
		// Shader is Total while atlases and sprites are assigned, and is only set to eShader after
		// them.
		image.shader = E_SHADER.Total;
		image.spriteName = strImageName;
		image.spriteMaskName = strMaskName;
		image.pivot = E_PIVOT.Custom;
		image.pivotOffset = ptOffset;
		image.depth = nDepth;
		image.color = color;
		image.outLineWidth = nOutlineWidth;
		image.shader = eShader;
		image.flip = IsFlip;
		
		object2d.SetActive( true );
		
		return image;
	}
	
	public static EVDAZOLayerMaskImage Create( string		name,
						  					  int			nLayer,
						  					  int			nDepth,
						  					  Vector3		vPos,
						  					  Transform		tmParent,
						  					  EVDAZOAtlas	atlasImage,
						  					  EVDAZOAtlas	atlasMask,
						  					  string 		strImageName,
						  					  string 		strMaskName,
						  					  Vector2		ptOffset,
						  					  Color32		color,
						  					  bool 			IsFlip,
											  int			nOutlineWidth,
											  EVDAZOLayerImage.E_SHADER	eShader
											 )
	{
		GameObject 	object2d = new GameObject( name );
		object2d.hideFlags = HideFlags.DontSave;
		object2d.SetActive( false );
		object2d.layer = nLayer;
		// Only a world position is copied here; assigning the parent afterwards keeps that world
		// position.
		object2d.transform.position = vPos;
		object2d.transform.parent = tmParent;
		
		EVDAZOLayerMaskImage image = object2d.AddComponent<EVDAZOLayerMaskImage>();
		
		image.atlas = atlasImage;
		image.atlasMask = atlasMask;
		image.shader = E_SHADER.Total;
		image.spriteName = strImageName;
		image.spriteMaskName = strMaskName;
		image.pivot = E_PIVOT.Custom;
		image.pivotOffset = ptOffset;
		image.depth = nDepth;
		image.color = color;
		image.outLineWidth = nOutlineWidth;
		image.shader = eShader;
		image.flip = IsFlip;
		
		object2d.SetActive( true );
		
		return image;
	}}
