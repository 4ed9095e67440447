/*
 * Shows an emoticon over an NPC sprite: a background image plus an animated sprite, a UI image, a
 * scaled material image or a composite food image, each built as a child object the first time its
 * property is read. The icon, iconUI, iconMaterial and food setters fill in the matching child and
 * call _SetLocalPos, which moves this object to the top-center of m_objSprite's rect. Update
 * repeats that placement every frame and deactivates the object once m_objSprite is null or the
 * animated sprite has finished. Deactivation runs Reset, which clears m_objSprite and the food id,
 * so callers must set m_objSprite again before each new showing.
 */
using UnityEngine;

public class PFObjectNPCEmoticon : PFObjectBase
{
	public EVDAZOLayerSpriteRenderer m_objSprite;
	
	/// <summary>
	/// Filled by _SetLocalPos and then assigned to transform.position, which is a world position,
	/// not localPosition.
	/// </summary>
	private Vector3 m_vLocalPos = Vector3.zero;
	
	private Transform	m_tmCach		= null;
	public Transform cachedTransform
	{
		get
		{
			if ( null == m_tmCach )
			{
				m_tmCach = transform;
			}
			
			return m_tmCach;
		}
	}
	
	private EVDAZOLayerImage	m_imgBG	= null;
	private EVDAZOLayerImage m_imgIcon = null;
	private EVDAZOLayerSprite m_sprIcon = null;
	private EVDAZOLayerPartsImage m_partsIcon = null;
	
	public EVDAZOLayerSprite sprIcon
	{
		get
		{
			if ( null == m_sprIcon )
			{
				// The child is created on first read at this object's position and on its layer.
				// Every read also reactivates it, so even a null check on this property makes the
				// child visible.
				GameObject _Obj		= new GameObject( "Icon_Spr" );
				_Obj.hideFlags				= HideFlags.DontSave;
				_Obj.transform.parent		= gameObject.transform;
				_Obj.transform.position		= gameObject.transform.position;
				_Obj.layer					= gameObject.layer;
				
				m_sprIcon	= _Obj.AddComponent<EVDAZOLayerSprite>();
				m_sprIcon.atlas					= PFResource.FindAtlas("A_UI");
				m_sprIcon.depth					= 1;
			}
			
			m_sprIcon.gameObject.SetActive(true);
			return m_sprIcon;
		}
		set
		{
			// Setting icon to null takes its empty branch, which hides the background, sprite and
			// image children that exist before the reference is replaced.
			icon	= null;
			m_sprIcon	= value;
		}
	}
	
	public EVDAZOLayerImage imgIcon
	{
		get
		{
			if ( null == m_imgIcon )
			{
				GameObject _Obj		= new GameObject( "Icon_Img" );
				_Obj.hideFlags				= HideFlags.DontSave;
				_Obj.transform.parent		= gameObject.transform;
				_Obj.transform.position		= gameObject.transform.position;
				_Obj.layer					= gameObject.layer;
				
				m_imgIcon	= _Obj.AddComponent<EVDAZOLayerImage>();
				m_imgIcon.atlas					= PFResource.FindAtlas("A_UI");
				m_imgIcon.depth					= 1;
			}
			
			m_imgIcon.gameObject.SetActive(true);
			return m_imgIcon;
		}
		set
		{
			iconUI	= null;
			m_imgIcon	= value;
		}
	}
	
	public EVDAZOLayerPartsImage partsIcon
	{
		get
		{
			if ( null == m_partsIcon )
			{
				GameObject _Obj		= new GameObject( "Icon_Parts" );
				_Obj.hideFlags				= HideFlags.DontSave;
				_Obj.transform.parent		= gameObject.transform;
				_Obj.transform.position		= gameObject.transform.position;
				_Obj.layer					= gameObject.layer;
				
				m_partsIcon	= _Obj.AddComponent<EVDAZOLayerPartsImage>();
				m_partsIcon.depth					= 1;
			}
			
			m_partsIcon.gameObject.SetActive(true);
			return m_partsIcon;
		}
		set
		{
			// Because -1 differs from any positive food id, this runs the food setter's hide
			// branch; if the id is already -1 nothing is hidden.
			food	= -1;
			m_partsIcon	= value;
		}
	}
	
	public EVDAZOLayerImage imgBG
	{
		get
		{
			if ( null == m_imgBG )
			{
				GameObject _Obj		= new GameObject( "Icon_BG" );
				_Obj.hideFlags				= HideFlags.DontSave;
				_Obj.transform.parent		= gameObject.transform;
				_Obj.transform.position		= gameObject.transform.position;
				_Obj.layer					= gameObject.layer;
				
				m_imgBG	= _Obj.AddComponent<EVDAZOLayerImage>();
				m_imgBG.atlas					= PFResource.FindAtlas("A_UI");
				// The background uses depth 0 so the icons, all at depth 1, draw over it.
				m_imgBG.spriteName				= "Icon_BG";
				
				m_imgBG.pivot					= EVDAZOLayerWidget.E_PIVOT.Bottom;
				m_imgBG.depth					= 0;
				m_imgBG.MakePixelPerfect();
			}
			
			m_imgBG.gameObject.SetActive(true);
			return m_imgBG;
		}
		set
		{
			icon	= null;
			m_imgBG	= value;
		}
	}
	
	public string icon
	{
		set
		{
			if ( false == string.IsNullOrEmpty(value) )
			{
				// These reads create the sprite and background if needed and activate both, so the
				// background appears together with the icon.
				if ( null == sprIcon || null == imgBG )
					return;
				
				m_sprIcon.formatName			= value;
				// The motions array gets a single slot only when it is missing; the motion found
				// by the icon name goes in slot 0 and is selected.
				if ( null == m_sprIcon.motions )
				{
					m_sprIcon.motions			= new EVDAZOMotion[1];
				}
				m_sprIcon.motions[0]			= PFResource.FindMotion( value );
				m_sprIcon.selMotion				= 0;
				m_sprIcon.ResetMotion();
				
				m_sprIcon.pivot					= EVDAZOLayerWidget.E_PIVOT.Bottom;
				
				_SetLocalPos();
			}
			else
			{
				// A null or empty name hides the background, sprite and image but leaves the food
				// parts icon as it is.
				if ( null != m_imgBG )
				{
					m_imgBG.gameObject.SetActive(false);
				}
				if ( null != m_sprIcon )
				{
					m_sprIcon.gameObject.SetActive(false);
				}
				if ( null != m_imgIcon )
				{
					m_imgIcon.gameObject.SetActive(false);
				}
			}
		}
	}
	
	public string iconUI
	{
		set
		{
			if ( false == string.IsNullOrEmpty(value) )
			{
				if ( null == imgIcon || null == imgBG )
					return;
		
				m_imgIcon.spriteName				= value;
				m_imgIcon.pivot						= EVDAZOLayerWidget.E_PIVOT.Custom;
				m_imgIcon.offset					= new Vector2( -0.5f, 1.8f );
				m_imgIcon.MakePixelPerfect();
				
				_SetLocalPos();
			}
			else
			{
				if ( null != m_imgBG )
				{
					m_imgBG.gameObject.SetActive(false);
				}
				if ( null != m_sprIcon )
				{
					m_sprIcon.gameObject.SetActive(false);
				}
				if ( null != m_imgIcon )
				{
					m_imgIcon.gameObject.SetActive(false);
				}
			}
		}
	}
	
	public string iconMaterial
	{
		set
		{
			if ( false == string.IsNullOrEmpty(value) )
			{
				if ( null == imgIcon || null == imgBG )
					return;
		
				m_imgIcon.spriteName				= value;
				Texture2D texIcon					= m_imgIcon.mainTexture;
				// The texture size, scaled by the atlas factor, gives the sprite's size, and
				// GetScaleRate turns it into a scale that fits
				// PFConfig.m_ptTradeMaterialEmoticonSize.
				Vector2 ptSize			= m_imgIcon.sprite.GetSize( (int)(texIcon.width*m_imgIcon.atlas.ptTexScale.x), (int)(texIcon.height*m_imgIcon.atlas.ptTexScale.y) );
				m_imgIcon.MakePixelPerfect();
				
				m_imgIcon.cachedTransform.localScale	= EVDAZOMath.GetScaleRate(ptSize, PFConfig.m_ptTradeMaterialEmoticonSize );
				
				float fBGScaleY			= m_imgBG.cachedTransform.localScale.y;
				float fIconScaleY		= m_imgIcon.cachedTransform.localScale.y;
				
				m_imgIcon.pivot						= EVDAZOLayerWidget.E_PIVOT.Custom;
				// The y offset is measured in icon heights. For example, with a background scale y
				// of 100 and an icon scale y of 64, it is 0.5 + (50 - 32 + 28) / 64 = 1.21875.
				m_imgIcon.offset					= new Vector2( -0.5f, 0.5f + ( fBGScaleY/2.0f - fIconScaleY/2.0f + 28.0f )/fIconScaleY );
				
				_SetLocalPos();
			}
			else
			{
				if ( null != m_imgBG )
				{
					m_imgBG.gameObject.SetActive(false);
				}
				if ( null != m_sprIcon )
				{
					m_sprIcon.gameObject.SetActive(false);
				}
				if ( null != m_imgIcon )
				{
					m_imgIcon.gameObject.SetActive(false);
				}
			}
		}
	}
	
	private int m_nFoodID = -1;
	public int food
	{
		get
		{
			return m_nFoodID;
		}
		set
		{
			// Only a changed id does any work. Reset writes m_nFoodID directly, so the first food
			// set after a disable is treated as new.
			if ( m_nFoodID != value )
			{
				m_nFoodID		= value;
				S_PartsFoodXml	sParts;
				// The id must be positive and present in the parts-food XML; any other id takes
				// the hide branch.
				if ( 0 < m_nFoodID && PFXmlMgr.Inst.m_xmlPartsFood.GetData(m_nFoodID, out sParts) )
				{
					if ( null == partsIcon || null == imgBG )
						return;
					
					// Slot 0 holds the dish. Slots 1 to 5 take the first nImageCnt images, and the
					// remaining slots are cleared so no images from the previous food stay behind.
					m_partsIcon.atlas			= EVDAZOTexturePool.Inst.FindAtlas(0);
					m_partsIcon.SetImage(0, sParts.strDish);
					for ( int i = 0; i < 5; ++ i )
					{
						if ( i < sParts.nImageCnt )
						{
							m_partsIcon.SetImage(i+1, sParts.strImage[i]);
						}
						else
						{
							m_partsIcon.SetImage(i+1, string.Empty);
						}
					}
					m_partsIcon.MakePixelPerfect();
					
					m_partsIcon.scale			= new Vector2(0.64f, 0.64f);
					m_partsIcon.pivot			= EVDAZOLayerWidget.E_PIVOT.Custom;
					m_partsIcon.offset			= new Vector2( -0.5f, 1.8f );
					
					_SetLocalPos();
				}
				else
				{
					// The background stays visible whenever an animated sprite child has been
					// created.
					if ( null == m_sprIcon && null != m_imgBG )
					{
						m_imgBG.gameObject.SetActive(false);
					}
					if ( null != m_partsIcon )
					{
						m_partsIcon.gameObject.SetActive(false);
					}
					if ( null != m_imgIcon )
					{
						m_imgIcon.gameObject.SetActive(false);
					}
				}
			}
		}
	}

    // Use this for initialization
    public override void Start()
	{
		base.Start();
    }

    // Update is called once per frame
    void Update()
	{
		// Losing the target hides the emoticon, and OnDisable then resets it.
		if ( null == m_objSprite )
		{
			gameObject.SetActive(false);
			return;
		}
		if ( null != m_sprIcon && m_sprIcon.gameObject.activeSelf )
		{
			// An active animated icon with no sprite, or whose animation has ended, hides the
			// whole emoticon, so each animated emoticon plays only once.
			if ( null == m_sprIcon.sprite || m_sprIcon.endAnimate )
			{
				gameObject.SetActive(false);
				return;
			}
		}
		
		// Placing the emoticon again every frame keeps it on the NPC sprite's rect as that rect
		// moves.
		_SetLocalPos();
    }
	
	void OnDisable()
	{
		Reset();
	}
	
	public void Reset()
	{
		m_vLocalPos.x				= 0.0f;
		m_vLocalPos.y				= 0.0f;
		m_vLocalPos.z				= 0.0f;
		
		m_objSprite		= null;
		m_nFoodID		= -1;
		if ( null != m_imgIcon )
		{
			m_imgIcon.gameObject.SetActive(false);
		}
		if ( null != m_sprIcon )
		{
			// The motion is reset before hiding so the animation starts from the beginning the
			// next time it is shown.
			m_sprIcon.ResetMotion();
			m_sprIcon.gameObject.SetActive(false);
		}
		if ( null != m_partsIcon )
		{
			m_partsIcon.gameObject.SetActive(false);
		}
		if ( null != m_imgBG )
		{
			m_imgBG.gameObject.SetActive(false);
		}
	}
	
	void _SetLocalPos()
	{
		if ( null == m_objSprite )
			return;
		
		// For example, a rect with x 10, y 20, width 40 and height 60 gives the position (30, 80,
		// 0): the horizontal center at y plus height.
		Rect rcSprite			= m_objSprite.rect;
		
		m_vLocalPos.x				= rcSprite.x + rcSprite.width/2.0f;
		m_vLocalPos.y				= rcSprite.y + rcSprite.height;
		m_vLocalPos.z				= 0.0f;
		cachedTransform.position	= m_vLocalPos;
	}
}
