/*
 * Draws the sprite of a SpriteRenderer on the same object as a single EVDAZO widget quad. Init
 * disables the renderer, and each LateUpdate copies the renderer's sprite and colour into the
 * widget. With an atlas set, the renderer's sprite name is looked up in that atlas, after an
 * optional substring rewrite picked from the replace/replaceType rules; hashReplace caches that
 * choice per name. The shader property swaps in a variant material from the atlas or from
 * EVDAZOUnity2D, and re-registers the widget with its panel when the material changes. Depth,
 * position and rect come from a linked EVDAZOUnity2D when one is set.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;


[ExecuteInEditMode]
public class EVDAZOLayerUnity2D : EVDAZOLayerWidget
{
	/// <summary>
	/// Total matches no shader; it is stored for a moment to force the shader setter to rebuild the
	/// material.
	/// </summary>
	public enum				E_SHADER { Normal = 0, Color, Mask, ColorMask, Additive, GrayScale, Total, }

	public struct			S_Replace
	{
		public string		strReplace;
		public string		strReplaceType;
	}

	#region Field Area 

	[SerializeField] private E_SHADER				m_eShader;

	private string[]								m_strReplace;
	private string[]								m_strReplaceType;

	/// <summary>
	/// Maps each renderer sprite name to its chosen rule pair, filled by _CheckSelReplace. A name
	/// with no matching rule is stored with null strings, so its rule scan runs only once.
	/// </summary>
	private Dictionary< string, S_Replace >			m_hashReplace	= new Dictionary<string, S_Replace>();

	private string									m_strSelReplace;
	private string									m_strSelReplaceType;

	/// <summary>
	/// Reused to build lookup names; Replace changes it in place.
	/// </summary>
	private StringBuilder							m_sbSpriteName	= new StringBuilder();

	private EVDAZOAtlas								m_atlas;
	private EVDAZOUnity2D							m_unity2D;
	
	private SpriteRenderer							m_spriteRenderer;
	private Sprite									m_sprite;

	private Sprite									m_spriteSR;
	/// <summary>
	/// Last renderer sprite that spriteSR resolved; setting this to null forces the next spriteSR
	/// read to resolve again.
	/// </summary>
	private Sprite									m_spriteSROld;

	private Color									m_colorSprite;

	private Rect									m_rcUV;
	/// <summary>
	/// m_rcUV is the sprite's pixel rect inside its texture, and m_rcUVTex is the same rect
	/// converted by ConvertToTexCoords.
	/// </summary>
	private Rect									m_rcUVTex;

	private Bounds									m_bounds;

	private Texture									m_texMask;

	private bool									m_IsFlip;
	#endregion

	#region Property Area 

	//	Unity2D에 해당 값을 요청한다.
	public override int depth 
	{
		set 
		{
			if( value != base.depth )
			{
				base.depth							= value;
				m_IsUpdateDepth						= true;

				if( null != m_Panel )
					m_Panel.sort					= true;
			}
		}
		get 
		{
			if( null != m_unity2D ) 
				return m_unity2D.depth;

			return base.depth;
		}
	}

	/// <summary>
	/// Clearing m_spriteSROld makes spriteSR resolve against the new atlas. Without an atlas, the
	/// material fallback reads sprite.texture, so a sprite must resolve.
	/// </summary>
	public EVDAZOAtlas atlas
	{
		set
		{
			if( value != m_atlas )
			{
				m_atlas					= value;
				m_spriteSROld			= null;

				if( null != m_atlas )
				{
					if( null != spriteRenderer.sprite )
						m_spriteSR		= m_atlas.GetSprite2D( spriteRenderer.sprite.name );

					sprite				= spriteSR;
				}
				else
				{
					sprite				= spriteSR;
				}

				material				= null != m_atlas ? m_atlas.material : EVDAZOUnity2D.GetMaterial( sprite.texture );
			}
		}
		get { return m_atlas; }
	}

	public EVDAZOUnity2D unity2D
	{
		set { m_unity2D = value; }
		get { return m_unity2D; }
	}

	/// <summary>
	/// Forces the rewritten lookup to run again on the next spriteSR read.
	/// </summary>
	public string[] replace
	{
		set
		{
			m_strReplace		= value;
			m_spriteSROld		= null;
			sprite				= spriteSR;
		}

		get { return m_strReplace; }
	}

	public string[] replaceType
	{
		set
		{
			m_strReplaceType	= value;
			m_spriteSROld		= null;
			sprite				= spriteSR;
		}

		get { return m_strReplaceType; }
	}

	public Dictionary< string, S_Replace > hashReplace
	{
		get { return m_hashReplace; }
	}

	public Rect uv
	{
		get { return m_rcUVTex; }
	}

	public Rect uvPixel
	{
		get { return m_rcUV; }
	}

	/// <summary>
	/// MakePixelPerfect applies the flip through a negative x scale.
	/// </summary>
	public bool flip
	{
		set 
		{
			if( m_IsFlip != value )
			{
				m_IsFlip			= value;
				m_IsChanged			= true;
				MakePixelPerfect();
			}
		}

		get { return m_IsFlip; }
	}

	private SpriteRenderer			spriteRenderer
	{
		get
		{
			if( null == m_spriteRenderer )
				m_spriteRenderer		= GetComponent<SpriteRenderer>();

			return m_spriteRenderer;
		}
	}

	/// <summary>
	/// Runs again only when the renderer's sprite differs from m_spriteSROld. For example, with
	/// renderer sprite "btn_red_on", replace ["red"] and replaceType ["blue"], the atlas is asked
	/// for "btn_blue_on". Without an atlas, the renderer's own sprite is used.
	/// </summary>
	public Sprite spriteSR
	{
		get
		{
			if( null != spriteRenderer )
			{
				if( m_spriteSROld != m_spriteRenderer.sprite )
				{
					if( null != m_atlas )
					{
						m_sbSpriteName.Length	= 0;
						m_sbSpriteName.Append( null != m_spriteRenderer.sprite ? m_spriteRenderer.sprite.name : string.Empty );
						_CheckSelReplace();

						if( false == string.IsNullOrEmpty( m_strSelReplace ) && false == string.IsNullOrEmpty( m_strSelReplaceType ) )
							m_spriteSR		= m_atlas.GetSprite2D( m_sbSpriteName.Replace( m_strSelReplace, m_strSelReplaceType ).ToString() );
						else
							m_spriteSR		= m_atlas.GetSprite2D( m_sbSpriteName.ToString() );
					}
					else
						m_spriteSR			= m_spriteRenderer.sprite;

					m_spriteSROld			= m_spriteRenderer.sprite;
				}

				return m_spriteSR;
			}

			return null;
		}
	}

	//	변경시 UV좌표를 다시 수정해 준다.
	public new Sprite sprite
	{
		set
		{
			if( m_sprite != value )
			{
				m_sprite		= value; 

				m_nSortingOrder	= null != spriteRenderer ? m_spriteRenderer.sortingOrder : 0;

				UpdateBounds();
				UpdateUVs();

				m_IsChanged		= true;
			}
		}

		get
		{
			if( null == m_sprite && null != spriteRenderer )
				sprite			= spriteSR;

			return m_sprite;
		}
	}

	/// <summary>
	/// The assigned value is not read; the renderer's current colour is compared and copied
	/// instead. Each channel is truncated after scaling, so 0.5 becomes 127.
	/// </summary>
	public Color colorSprite
	{
		set
		{
			if( null != spriteRenderer )
			{
				if( m_colorSprite != m_spriteRenderer.color )
				{
					m_colorSprite	= m_spriteRenderer.color;

					Color32		color32;

					color32.r		= (byte)(m_colorSprite.r * 255.0f);
					color32.g		= (byte)(m_colorSprite.g * 255.0f);
					color32.b		= (byte)(m_colorSprite.b * 255.0f);
					color32.a		= (byte)(m_colorSprite.a * 255.0f);

					color			= color32;
				}
			}
		}
	}

	public Vector2 realSize
	{
		get
		{
			Vector2		res			= Vector2.zero;

			if( null != sprite )
			{
				res.x				= sprite.textureRect.width;
				res.y				= sprite.textureRect.height;
			}
			
			return res;
		}
	}

	/// <summary>
	/// Under the Normal shader the mask is dropped. Otherwise the shader is set to Total and then
	/// back, so the setter sees a change and builds the material with the new mask.
	/// </summary>
	public virtual Texture texMask
	{
		set
		{
			if( E_SHADER.Normal == m_eShader )
				m_texMask	= null;
			else
			{
				E_SHADER		eShader		= shader;

				shader			= EVDAZOLayerUnity2D.E_SHADER.Total;

				m_texMask		= value;

				shader			= eShader;
			}
		}

		get { return m_texMask; }
	}

	/// <summary>
	/// Works only when the value changes. The Color variant gets no mask texture, and the other
	/// variants pass texMask. If the material ends up different, the widget leaves its panel and
	/// _CreatePanel attaches it again.
	/// </summary>
	public new E_SHADER				shader
	{
		set
		{		
			if( m_eShader != value )
			{
				Material		matSave		= m_matInst;
				string			strShader	= string.Empty;
				Shader			shader;

				bool			bColorOnly	= false;

				// Atlases using the Color+Alpha shader take the EVDAZO variants, which keep the
				// separate alpha.
				if( null != material && "EVDAZO/Transparent Color+Alpha" == material.shader.name )
					bColorOnly				= true;

				m_matInst		= null;

				m_eShader		= value;

				switch( m_eShader )
				{
				case E_SHADER.Normal		: break;
				case E_SHADER.Color			: strShader = bColorOnly ? "EVDAZO/Transparent ColorOnly" : "Unlit/Transparent Colored (Color)"; break;
				case E_SHADER.Mask			: strShader = bColorOnly ? "EVDAZO/Transparent Color+Mask" : "Unlit/Transparent Colored (Mask)"; break;
				case E_SHADER.ColorMask		: strShader = bColorOnly ? "EVDAZO/Transparent ColorMask" : "Unlit/Transparent Colored (ColorMask)"; break;	// 반드시 셰이더에 기본 색상 알파가 있어야한다.
				case E_SHADER.Additive		: strShader = "EVDAZO/Additive"; break;
				case E_SHADER.GrayScale		: strShader = "EVDAZO/GrayScale"; break;
				}

				if( null != sprite )
				{
					if( false == string.IsNullOrEmpty( strShader ) )
					{
						if( null != ( shader = Shader.Find( strShader ) ) )
							m_matInst		= null != m_atlas ? m_atlas.GetMaterial( shader, m_eShader != EVDAZOLayerUnity2D.E_SHADER.Color ? texMask : null ) :
																EVDAZOUnity2D.GetMaterial( material, shader, m_eShader != EVDAZOLayerUnity2D.E_SHADER.Color ? texMask : null );
					}

					if( matSave != m_matInst )
					{
						if( null != m_Panel )
						{
							// RemoveWidget runs while the old material is current, and the new
							// material is put back before _CreatePanel.
							Material	matInst			= m_matInst;
							m_matInst					= matSave;

							m_Panel.RemoveWidget( this );
							m_Panel						= null;

							m_matInst					= matInst;
						}

						_CreatePanel();
					}
				}
			}
		}

		get { return m_eShader; }
	}

	public override Vector3 position
	{
		get { return null != m_unity2D ? m_unity2D.position : cachedTransform.position; }
	}

	public override Vector2 relativeSize
	{
		get { return realSize; }
	}

	public override Rect rect
	{
		get
		{
			if( null != m_unity2D )
				return m_unity2D.rect;

			return GetRect();
		}
	}
	#endregion

	#region MonoBehaviour Functions 

	/// <summary>
	/// Disables the renderer so only the widget's mesh shows the sprite.
	/// </summary>
	private void Init()
	{
		spriteRenderer.enabled		= false;

		if( null == material )
			material	= null != m_atlas ? m_atlas.material : EVDAZOUnity2D.GetMaterial( sprite.texture );
	}

	/// <summary>
	/// m_eShader is serialized, so it is set to Total and then assigned again; the setter then
	/// builds that shader's material at start.
	/// </summary>
	protected override void OnStart()
	{
		Init();

		if( m_eShader != E_SHADER.Total )
		{
			E_SHADER		eShader		= m_eShader;
			m_eShader					= EVDAZOLayerUnity2D.E_SHADER.Total;

			//  여기서 재 설정해 준다.
			shader						= eShader;
		}
	}

	public override bool OnUpdate()
	{
		return false;
	}

	/// <summary>
	/// Skipped while the widget time scale is zero or below; the sprite setter does nothing unless
	/// the sprite changed.
	/// </summary>
	void LateUpdate()
	{
		if( 0.0f < EVDAZOLayerWidget.TIME_SCALE )
		{
			sprite				= spriteSR;	
			colorSprite			= spriteRenderer.color;
		}
	}

	#endregion

	#region Public Functions 

	/// <summary>
	/// Cached world rect from the renderer's bounds, rebuilt only while m_IsGetRect is set.
	/// </summary>
	public Rect GetRect()
	{
		if( true == m_IsGetRect )
		{
			m_rc.x					= spriteRenderer.bounds.min.x;
			m_rc.y					= spriteRenderer.bounds.min.y;
			
			m_rc.width				= spriteRenderer.bounds.max.x - spriteRenderer.bounds.min.x;
			m_rc.height				= spriteRenderer.bounds.max.y - spriteRenderer.bounds.min.y;

			m_IsGetRect				= false;
		}

		return m_rc;
	}

	override public void MakePixelPerfect()
	{
		Vector3			v3			= Vector3.one;

		if( m_IsFlip )
			v3.x					= -1.0f;

		cachedTransform.localScale	= v3;
	}

	/// <summary>
	/// One quad from the origin to (width, -height) in pixels, with the same corner order as the
	/// tiling layer.
	/// </summary>
	override public void OnFill( List<Vector3> verts, List<Vector2> uvs, List<Color32> cols, List<Vector2> uvs2 )
	{
		if( null == sprite || null == mainTexture )
			return;

		Vector2		vMin			= new Vector2(m_rcUVTex.xMin, m_rcUVTex.yMin);
		Vector2		vMax			= new Vector2(m_rcUVTex.xMax, m_rcUVTex.yMax);

		verts.Add( new Vector3( 0.0f, 0.0f, 0.0f ) );
		verts.Add( new Vector3( m_rcUV.width, 0.0f, 0.0f ) );
		verts.Add( new Vector3( m_rcUV.width, -m_rcUV.height, 0.0f ) );
		verts.Add( new Vector3( 0.0f, -m_rcUV.height, 0.0f ) );

		uvs.Add( new Vector2( vMin.x, vMax.y ) );
		uvs.Add( vMax );
		uvs.Add( new Vector2( vMax.x, vMin.y ) );
		uvs.Add( vMin );

		cols.Add( color );
		cols.Add( color );
		cols.Add( color );
		cols.Add( color );
	}


	virtual public void UpdateUVs()
	{
		Init();

		if( null != sprite )
		{
			Texture2D	tex			= sprite.texture;

			if( null != tex )
			{
				m_rcUVTex			= EVDAZOMath.ConvertToTexCoords( sprite.textureRect, tex.width, tex.height );
				m_rcUV				= sprite.textureRect;

				m_IsChanged			= true;
			}
		}
	}

	/// <summary>
	/// Turns the sprite's bounds into a widget offset. For example, center (0,0) with size (2,2)
	/// gives (-0.5, 0.5), and center (1,-1) with size (2,2) gives (0, 0).
	/// </summary>
	public void UpdateBounds()
	{
		if( null != sprite )
		{
			if( m_bounds != sprite.bounds )
			{
				m_bounds			= sprite.bounds;

				Vector2			v2	= Vector2.zero;

				v2.x				= m_bounds.center.x / m_bounds.size.x - 0.5f;
				v2.y				= m_bounds.center.y / m_bounds.size.y + 0.5f;
				offset				= v2;
			}
		}
	}
	#endregion

	#region Private Functions 

	/// <summary>
	/// Sets m_strSelReplace and m_strSelReplaceType for the renderer's current sprite name. A
	/// cached pair is used when present; otherwise the rules are scanned and the result is cached.
	/// </summary>
	void _CheckSelReplace()
	{
		if( null == spriteRenderer || null == spriteRenderer.sprite )
			return;

		///< 초기화
		if( null == m_strReplace || null == m_strReplaceType ||
			0 == m_strReplace.Length || 0 == m_strReplaceType.Length )
		{
			m_strSelReplace			= null;
			m_strSelReplaceType		= null;

			return;
		}

		string						strSpriteName		= m_spriteRenderer.sprite.name;
		S_Replace					struData;

		if( m_hashReplace.TryGetValue( strSpriteName, out struData ) )
		{
			if( string.IsNullOrEmpty( m_strSelReplace ) || m_strSelReplace != struData.strReplace )
				m_strSelReplace				= struData.strReplace;

			if( string.IsNullOrEmpty( m_strSelReplaceType ) || m_strSelReplaceType != struData.strReplaceType )
				m_strSelReplaceType			= struData.strReplaceType;
		}
		else
		{
			m_strSelReplace					= null;
			m_strSelReplaceType				= null;

			for( int i = 0; i < m_strReplace.Length; ++i )
			{
				// A rule matches when the sprite name contains its replace text. The first match
				// wins, and replaceType must be at least as long as replace.
				if( false == string.IsNullOrEmpty( m_strReplace[i] ) && 0 <= strSpriteName.IndexOf( m_strReplace[i] ) )
				{
					m_strSelReplace			= m_strReplace[i];
					m_strSelReplaceType		= m_strReplaceType[i];
					break;
				}
			}

			// A pair is stored even when no rule matched, so later lookups of that name skip the
			// scan.
			struData.strReplace				= m_strSelReplace;
			struData.strReplaceType			= m_strSelReplaceType;

			m_hashReplace.Add( strSpriteName, struData );
		}
	}
	#endregion
}
