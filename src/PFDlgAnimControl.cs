/*
 * Drives one chosen kind of animation on a dialog element whose visuals can sit on five hosts: the
 * item image, the sub image, a sprite, slice image parts or a slice. Awake makes sure each host
 * carries its animation components. Setting type picks the host for that kind, caches its
 * components in the private fields, links the composite ones to their helpers, then _SetData
 * points every cached component at its visual. SetImageType loads the visuals and SetData turns on
 * only the components the kind needs, while play and reset forward to the selected component. So
 * Awake must run before type, and type must be set before the other calls.
 */
using UnityEngine;

[AddComponentMenu ("PizzaHolic/UI/AnimControl")]

public class PFDlgAnimControl : MonoBehaviour {

	/// <summary>
	/// Main visual. SetImageType loads the atlas and sprite into it for every image-based type and
	/// for None.
	/// </summary>
	public QUADELORImage	m_ImageItem;
	/// <summary>
	/// Secondary visual. For PressImage, SetImageType overwrites this field with the press image
	/// held by the press component.
	/// </summary>
	public QUADELORImage	m_ImageSub;
	public QUADELORSprite	m_sprite;
	public QUADELORSliceImageParts	m_ImageParts;
	public QUADELORAniSlice			m_aniSlice;

	/// <summary>
	/// Cache filled by the type setter from the host that type uses. Each branch nulls the entries
	/// it does not fetch, so SetData, which disables every non-null entry, touches only the current
	/// host.
	/// </summary>
	private	QUADELORAniAlpha			m_aniAlpha;
	private QUADELORAniColor			m_aniColor;
	private QUADELORAniObjectMove		m_aniMove;
 	private QUADELORAniObjectScale 	m_aniScale;
	private QUADELORAniObjectRotation	m_aniRotation;
	private QUADELORAniMoveRotation	m_aniMoveRotation;
	
	private QUADELORAniPressImage 		m_aniPressImage;
	private	QUADELORAniAlphaSprite			m_aniAlphaSprite;
	private	QUADELORAniSlicePartsMove		m_aniSlicePartsMove;

	private	E_AniType				m_eType;
	private bool					m_IsSub;
	private bool					m_IsEnableSub;

	//para
	public bool			enableSubimage
	{
		// Read only when type is set, and by SetImageType for SlicePartMove. Changing it after
		// type takes effect only once type is assigned again.
		get{ return  m_IsEnableSub; }
		set{ m_IsEnableSub = value; }
	}
	
	/// <summary>
	/// Assigning runs the whole fetch, link and target pass even if the value is unchanged. A type
	/// not listed, such as None, keeps the previous cache, and _SetData then does nothing for it.
	/// </summary>
	public	E_AniType	type
	{
		get{ return m_eType; }
		set
		{
			m_eType = value;
			switch( m_eType )
			{
			case	E_AniType.Move:
			case	E_AniType.Rotation:			
			case	E_AniType.Scale:						
			case	E_AniType.Alpha:
			case	E_AniType.Color:
			case 	E_AniType.PressImage:
			case	E_AniType.MoveRotation:
			{
				// The sub image replaces the item as host only when enableSubimage was set
				// beforehand.
				QUADELORImage	target = m_IsEnableSub ? m_ImageSub: m_ImageItem;
				
				m_aniAlpha = target.gameObject.GetComponent<QUADELORAniAlpha>();
				m_aniColor = target.gameObject.GetComponent<QUADELORAniColor>();
				m_aniMove = target.gameObject.GetComponent<QUADELORAniObjectMove>();
				m_aniScale = target.gameObject.GetComponent<QUADELORAniObjectScale>();
				m_aniRotation = target.gameObject.GetComponent<QUADELORAniObjectRotation>();
				m_aniMoveRotation = target.gameObject.GetComponent<QUADELORAniMoveRotation>();
				m_aniPressImage = target.gameObject.GetComponent<QUADELORAniPressImage>();

				// These belong to other hosts or types, so they are cleared rather than left
				// pointing at components from an earlier type.
				m_aniAlphaSprite = null;
				m_aniSlicePartsMove = null;

				// Every object that hosts these components gets a QUADELORAniMoveRotation in Awake,
				// so the link can be made unconditionally here. It throws if Awake has not run or
				// the slot is unassigned.
				m_aniMoveRotation.anirot = m_aniRotation;
				m_aniMoveRotation.animove = m_aniMove;

				// These press links point at the host's own alpha, move and scale components.
				// _SetData later points pressalpha and pressmove at the sub image's components.
				if( m_eType == E_AniType.PressImage )
				{
					m_aniPressImage.pressalpha = m_aniAlpha;
					m_aniPressImage.pressmove = m_aniMove;
					m_aniPressImage.targetscale = m_aniScale;
				}
			}
			break;
			// This type drives only the parts component, so every other cache is cleared and
			// SetData, play and reset reach nothing else.
			case	E_AniType.SlicePartMove:
			{
				m_aniSlicePartsMove = m_ImageParts.gameObject.GetComponent<QUADELORAniSlicePartsMove>();

				m_aniAlpha = null;
				m_aniColor = null;
				m_aniMove = null;
				m_aniScale = null;
				m_aniRotation = null;
				m_aniMoveRotation = null;
				m_aniAlphaSprite = null;
				m_aniPressImage = null;
			}
			break;
			case	E_AniType.Sprite:
			case	E_AniType.SpriteAlpha:
			{
				// Sprite and SpriteAlpha share one host. The alpha-sprite component is linked to
				// the alpha component on the same object.
				m_aniAlpha = m_sprite.gameObject.GetComponent<QUADELORAniAlpha>();
				m_aniColor = m_sprite.gameObject.GetComponent<QUADELORAniColor>();
				m_aniMove = m_sprite.gameObject.GetComponent<QUADELORAniObjectMove>();
				m_aniScale = m_sprite.gameObject.GetComponent<QUADELORAniObjectScale>();
				m_aniRotation = m_sprite.gameObject.GetComponent<QUADELORAniObjectRotation>();
				m_aniMoveRotation = m_sprite.gameObject.GetComponent<QUADELORAniMoveRotation>();
				m_aniAlphaSprite = m_sprite.gameObject.GetComponent<QUADELORAniAlphaSprite>();
				m_aniPressImage = null;
				m_aniSlicePartsMove = null;

				m_aniMoveRotation.anirot = m_aniRotation;
				m_aniMoveRotation.animove = m_aniMove;
				m_aniAlphaSprite.anialpha = m_aniAlpha;
			}
			break;
			case	E_AniType.Slice:
			{			
				m_aniAlpha = m_aniSlice.gameObject.GetComponent<QUADELORAniAlpha>();
				m_aniColor = m_aniSlice.gameObject.GetComponent<QUADELORAniColor>();
				m_aniMove = m_aniSlice.gameObject.GetComponent<QUADELORAniObjectMove>();
				m_aniScale = m_aniSlice.gameObject.GetComponent<QUADELORAniObjectScale>();
				m_aniRotation = m_aniSlice.gameObject.GetComponent<QUADELORAniObjectRotation>();
				m_aniMoveRotation = m_aniSlice.gameObject.GetComponent<QUADELORAniMoveRotation>();
				m_aniPressImage = null;
				m_aniSlicePartsMove = null;
				m_aniAlphaSprite = null;

				// The move-rotation target is set here because the Slice branch of _SetData does
				// not set it.
				m_aniMoveRotation.go = m_aniSlice.gameObject;
				m_aniMoveRotation.anirot = m_aniRotation;
				m_aniMoveRotation.animove = m_aniMove;
			}
			break;
			}
			// Runs after the fetch above, so it sees the components just cached for the new type.
			_SetData();
		}
	}

	/// <summary>
	/// Write-only. It forwards to the component selected by the current type, so set type first.
	/// E_AniType.None is ignored. For Sprite, true unlocks the frame animation so that it runs,
	/// and false locks it.
	/// </summary>
	public	bool	play
	{
		set 
		{
			switch( m_eType )
			{
			case	E_AniType.Alpha:	m_aniAlpha.play = value;			break;
			case	E_AniType.Color:	m_aniColor.play = value;			break;
			case	E_AniType.Move:		m_aniMove.play = value;				break;
			case	E_AniType.MoveRotation:	m_aniMoveRotation.play = value;	break;
			case	E_AniType.PressImage:	m_aniPressImage.play = value;	break;
			case	E_AniType.Rotation:	m_aniRotation.play = value;			break;
			case	E_AniType.Scale:	m_aniScale.play = value;			break;
			// Slice calls the slice object itself, not a cached component.
			case	E_AniType.SlicePartMove: m_aniSlicePartsMove.play = value;  break;
			case	E_AniType.Sprite:	m_sprite.lockanimation = !value;				break;
			case	E_AniType.SpriteAlpha:	m_aniAlphaSprite.play = value;			break;
			case	E_AniType.Slice:	m_aniSlice.play = value;			break;		
			}
		}
	}
	
	public	bool	reset
	{
		set
		{
			// Only false zeroes the local positions of all five hosts, whatever the type. True
			// leaves positions as they are.
			if( false == value )
			{
				m_ImageItem.transform.localPosition = Vector3.zero;
				m_ImageSub.transform.localPosition = Vector3.zero;
				m_sprite.transform.localPosition = Vector3.zero;
				m_ImageParts.transform.localPosition = Vector3.zero;
				m_aniSlice.transform.localPosition = Vector3.zero;
			}
			switch( m_eType )
			{
			case	E_AniType.Alpha:	m_aniAlpha.reset = value;			break;
			case	E_AniType.Color:	m_aniColor.reset = value;			break;
			case	E_AniType.Move:		m_aniMove.reset = value;			break;
			case	E_AniType.MoveRotation:	m_aniMoveRotation.reset = value;	break;
			case	E_AniType.PressImage:	m_aniPressImage.reset = value;		break;
			case	E_AniType.Rotation:	m_aniRotation.reset = value;			break;
			case	E_AniType.Scale:	m_aniScale.reset = value;			break;
			case	E_AniType.SlicePartMove: m_aniSlicePartsMove.reset = value;  break;
			// For Sprite, true locks the frame animation and false unlocks it. This is the reverse
			// of the play mapping.
			case	E_AniType.Sprite:	m_sprite.lockanimation = value;				break;
			case	E_AniType.SpriteAlpha:	m_aniAlphaSprite.reset = value;			break;
			case	E_AniType.Slice: 	m_aniSlice.reset = value;			break;
			}
		}
	}

	/// <summary>
	/// Any assignment, true or false, blanks the sprite names. Nothing is cleared at all when
	/// m_ImageItem is null.
	/// </summary>
	public	bool	init
	{
		set
		{
			if( null != m_ImageItem )
			{
				m_ImageItem.spriteName = string.Empty;

				if( null!=m_ImageSub )
				{
					m_ImageSub.spriteName = string.Empty;
				}
				if( null!=m_ImageParts.image )
				{
					m_ImageParts.image.spriteName = string.Empty;
				}			
				if( null!=m_sprite )
				{
					m_sprite.spriteName = string.Empty;
				}

				if( null!=m_aniSlice )
				{
					m_aniSlice.spriteName = string.Empty;
				}

				// The cached parts component is non-null only while type is SlicePartMove, so this
				// image reference is dropped only in that case.
				if( null != m_aniSlicePartsMove
					&& null != m_aniSlicePartsMove.image
					&& null != m_aniSlicePartsMove.image.image )
				{
					m_aniSlicePartsMove.image.image = null;
				}
			}
		}
	}

	void	Awake()
	{
		// 이미지 애니.
		if( null == m_ImageItem.gameObject.GetComponent<QUADELORAniAlpha>() )
		{
			m_ImageItem.gameObject.AddComponent<QUADELORAniAlpha>();
		}
		if( null == m_ImageItem.gameObject.GetComponent<QUADELORAniColor>() )
		{
			m_ImageItem.gameObject.AddComponent<QUADELORAniColor>();
		}
		if( null == m_ImageItem.gameObject.GetComponent<QUADELORAniObjectMove>() )
		{
			m_ImageItem.gameObject.AddComponent<QUADELORAniObjectMove>();
		}
		if( null == m_ImageItem.gameObject.GetComponent<QUADELORAniObjectScale>() )
		{
			m_ImageItem.gameObject.AddComponent<QUADELORAniObjectScale>();
		}
		if( null == m_ImageItem.gameObject.GetComponent<QUADELORAniObjectRotation>() )
		{
			m_ImageItem.gameObject.AddComponent<QUADELORAniObjectRotation>();
		}
		if( null == m_ImageItem.gameObject.GetComponent<QUADELORAniMoveRotation>() )
		{
			m_ImageItem.gameObject.AddComponent<QUADELORAniMoveRotation>();
		}
		if( null == m_ImageItem.gameObject.GetComponent<QUADELORAniPressImage>() )
		{
			m_ImageItem.gameObject.AddComponent<QUADELORAniPressImage>();
		}
		
		// The sub image gets the same seven components as the item, press image included, so
		// either can host the image-based types.
		if( null == m_ImageSub.gameObject.GetComponent<QUADELORAniAlpha>() )
		{
			m_ImageSub.gameObject.AddComponent<QUADELORAniAlpha>();
		}
		if( null == m_ImageSub.gameObject.GetComponent<QUADELORAniColor>() )
		{
			m_ImageSub.gameObject.AddComponent<QUADELORAniColor>();
		}
		if( null == m_ImageSub.gameObject.GetComponent<QUADELORAniObjectMove>() )
		{
			m_ImageSub.gameObject.AddComponent<QUADELORAniObjectMove>();
		}
		if( null == m_ImageSub.gameObject.GetComponent<QUADELORAniObjectScale>() )
		{
			m_ImageSub.gameObject.AddComponent<QUADELORAniObjectScale>();
		}
		if( null == m_ImageSub.gameObject.GetComponent<QUADELORAniObjectRotation>() )
		{
			m_ImageSub.gameObject.AddComponent<QUADELORAniObjectRotation>();
		}
		if( null == m_ImageSub.gameObject.GetComponent<QUADELORAniMoveRotation>() )
		{
			m_ImageSub.gameObject.AddComponent<QUADELORAniMoveRotation>();
		}
		if( null == m_ImageSub.gameObject.GetComponent<QUADELORAniPressImage>() )
		{
			m_ImageSub.gameObject.AddComponent<QUADELORAniPressImage>();
		}
		
		// The sprite host gets the alpha-sprite component but no press image.
		if( null == m_sprite.gameObject.GetComponent<QUADELORAniAlphaSprite>() )
		{
			m_sprite.gameObject.AddComponent<QUADELORAniAlphaSprite>();
		}
		if( null == m_sprite.gameObject.GetComponent<QUADELORAniAlpha>() )
		{
			m_sprite.gameObject.AddComponent<QUADELORAniAlpha>();
		}
		if( null == m_sprite.gameObject.GetComponent<QUADELORAniColor>() )
		{
			m_sprite.gameObject.AddComponent<QUADELORAniColor>();
		}
		if( null == m_sprite.gameObject.GetComponent<QUADELORAniObjectMove>() )
		{
			m_sprite.gameObject.AddComponent<QUADELORAniObjectMove>();
		}
		if( null == m_sprite.gameObject.GetComponent<QUADELORAniObjectScale>() )
		{
			m_sprite.gameObject.AddComponent<QUADELORAniObjectScale>();
		}
		if( null == m_sprite.gameObject.GetComponent<QUADELORAniObjectRotation>() )
		{
			m_sprite.gameObject.AddComponent<QUADELORAniObjectRotation>();
		}
		if( null == m_sprite.gameObject.GetComponent<QUADELORAniMoveRotation>() )
		{
			m_sprite.gameObject.AddComponent<QUADELORAniMoveRotation>();
		}
		
		// The parts host also gets the general set, although the type setter fetches only this
		// component from it.
		if( null == m_ImageParts.gameObject.GetComponent<QUADELORAniSlicePartsMove>() )
		{	
			m_ImageParts.gameObject.AddComponent<QUADELORAniSlicePartsMove>();
		}

		if( null == m_ImageParts.gameObject.GetComponent<QUADELORAniAlphaSprite>() )
		{
			m_ImageParts.gameObject.AddComponent<QUADELORAniAlphaSprite>();
		}
		if( null == m_ImageParts.gameObject.GetComponent<QUADELORAniAlpha>() )
		{
			m_ImageParts.gameObject.AddComponent<QUADELORAniAlpha>();
		}
		if( null == m_ImageParts.gameObject.GetComponent<QUADELORAniColor>() )
		{
			m_ImageParts.gameObject.AddComponent<QUADELORAniColor>();
		}
		if( null == m_ImageParts.gameObject.GetComponent<QUADELORAniObjectMove>() )
		{
			m_ImageParts.gameObject.AddComponent<QUADELORAniObjectMove>();
		}
		if( null == m_ImageParts.gameObject.GetComponent<QUADELORAniObjectScale>() )
		{
			m_ImageParts.gameObject.AddComponent<QUADELORAniObjectScale>();
		}
		if( null == m_ImageParts.gameObject.GetComponent<QUADELORAniObjectRotation>() )
		{
			m_ImageParts.gameObject.AddComponent<QUADELORAniObjectRotation>();
		}
		if( null == m_ImageParts.gameObject.GetComponent<QUADELORAniMoveRotation>() )
		{
			m_ImageParts.gameObject.AddComponent<QUADELORAniMoveRotation>();
		}
		
		// Slice		
		if( null == m_aniSlice.gameObject.GetComponent<QUADELORAniAlphaSprite>() )
		{
			m_aniSlice.gameObject.AddComponent<QUADELORAniAlphaSprite>();
		}
		if( null == m_aniSlice.gameObject.GetComponent<QUADELORAniAlpha>() )
		{
			m_aniSlice.gameObject.AddComponent<QUADELORAniAlpha>();
		}
		if( null == m_aniSlice.gameObject.GetComponent<QUADELORAniColor>() )
		{
			m_aniSlice.gameObject.AddComponent<QUADELORAniColor>();
		}
		if( null == m_aniSlice.gameObject.GetComponent<QUADELORAniObjectMove>() )
		{
			m_aniSlice.gameObject.AddComponent<QUADELORAniObjectMove>();
		}
		if( null == m_aniSlice.gameObject.GetComponent<QUADELORAniObjectScale>() )
		{
			m_aniSlice.gameObject.AddComponent<QUADELORAniObjectScale>();
		}
		if( null == m_aniSlice.gameObject.GetComponent<QUADELORAniObjectRotation>() )
		{
			m_aniSlice.gameObject.AddComponent<QUADELORAniObjectRotation>();
		}
		if( null == m_aniSlice.gameObject.GetComponent<QUADELORAniMoveRotation>() )
		{
			m_aniSlice.gameObject.AddComponent<QUADELORAniMoveRotation>();
		}
	}

	void	OnEnable()
	{
		if(QUADELORMgr.Inst.load)
		{
			return;
		}
	}
	
	/// <summary>
	/// Resizes the item, sprite and slice to (fX, fY), each only when it has a sprite assigned. The
	/// sub image and the parts are not resized.
	/// </summary>
	public	void	SetModifyScale( float fX, float fY )
	{
		if( null != m_ImageItem && m_ImageItem.sprite != null)
		{
			QUADELORWidget.ReSizeImage(m_ImageItem, new Vector2(fX, fY));		
		}		
				
		if( null != m_sprite && m_sprite.sprite != null)
		{
			QUADELORWidget.ReSizeImage((QUADELORImage)m_sprite, new Vector2(fX, fY));
		}		
		
		if( null != m_aniSlice && m_aniSlice.sprite != null)
		{
			QUADELORWidget.ReSizeImage((QUADELORImage)m_aniSlice, new Vector2(fX, fY));
		}
	}
	
	/// <summary>
	/// An nDepth of -1 keeps each visual's current depth. Which visual is loaded depends on the
	/// current type.
	/// </summary>
	public	void	SetImageType( int nAnimationID, string szAtlas, string szImage, int nDepth, Color32 color )
	{
		switch( m_eType )
		{
		case	E_AniType.None:
		case	E_AniType.Move:
		case	E_AniType.Rotation:
		case	E_AniType.Scale:
		case	E_AniType.Alpha:
		case	E_AniType.Color:
		case	E_AniType.SlicePartMove:
		case	E_AniType.PressImage:
		case	E_AniType.MoveRotation:
			{				
				m_ImageItem.atlas = PFResource.FindAtlas(szAtlas);
				m_ImageItem.spriteName = szImage;
				if(nDepth != -1)
					m_ImageItem.depth = nDepth;
				m_ImageItem.color = color;
				
				m_ImageItem.MakePixelPerfect();
				
				// Needs the parts component cached by setting type to SlicePartMove first. The
				// parts source follows enableSubimage, just as in _SetData.
				if( m_eType == E_AniType.SlicePartMove )
				{
					m_ImageParts.image = m_IsEnableSub ? m_ImageSub: m_ImageItem;
					m_ImageParts.image.color = color;
					m_aniSlicePartsMove.image = m_ImageParts;
				}
				// Needs the press component cached by setting type to PressImage. Its press image,
				// assigned from m_ImageSub in _SetData, becomes the sub image and takes the same
				// color.
				if( m_eType == E_AniType.PressImage )
				{
					m_ImageSub = m_aniPressImage.press;				
					m_ImageSub.color = color;
				}
			}
			break;
		case	E_AniType.Sprite:
			{
				_SetSprite( nAnimationID, szAtlas, szImage, nDepth, color );
			}
			break;
		// The animation ID is mapped to a sprite ID through the alpha-sprite table. If no record
		// is found, the sprite is left untouched.
		case	E_AniType.SpriteAlpha:
			{
				S_AniSpriteAlpha	data;
				
				if( PFXmlMgr.Inst.m_xmlAniSpriteAlpha.GetData( nAnimationID, out data ) )
				{
					_SetSprite( data.nSpriteID, szAtlas, szImage, nDepth, color );
				}
			}
			break;
		case	E_AniType.Slice:
			{
				m_aniSlice.atlas = PFResource.FindAtlas(szAtlas);
				m_aniSlice.spriteName = szImage;	
				m_aniSlice.color = color;
				if(nDepth != -1)
					m_aniSlice.depth = nDepth;
				
				m_aniSlice.MakePixelPerfect();
			
			}
			break;
		}
	}
	
	
	public	void	SetData( int nAnimationID )
	{
		// Everything cached is switched off first, so afterwards only the components enabled below
		// for the current type run.
		if( null != m_aniAlpha )	m_aniAlpha.enabled = false;
		if( null != m_aniColor )	m_aniColor.enabled = false;
		if( null != m_aniMove )		m_aniMove.enabled = false;
		if( null != m_aniScale )	m_aniScale.enabled = false;
		if( null != m_aniRotation )	m_aniRotation.enabled = false;
		if( null != m_aniMoveRotation )	m_aniMoveRotation.enabled = false;
		if( null != m_aniPressImage )	m_aniPressImage.enabled = false;
		if( null != m_aniAlphaSprite )	m_aniAlphaSprite.enabled = false;
		if( null != m_aniSlicePartsMove )	m_aniSlicePartsMove.enabled = false;		
		
		switch( m_eType )
		{
		case	E_AniType.Alpha:
			{
				if( null != m_aniAlpha )
				{
					m_aniAlpha.enabled = true;
					m_aniAlpha.SetData( nAnimationID );
				}
			}
			break;
		case	E_AniType.Color:
			{
				if( null != m_aniColor )
				{
					m_aniColor.enabled = true;
					m_aniColor.SetData( nAnimationID );
				}				
			}
			break;
		case	E_AniType.Move:
			{
				if( null != m_aniMove )
				{
					m_aniMove.enabled = true;
					m_aniMove.SetData( nAnimationID );
				}
			}
			break;
		case	E_AniType.MoveRotation:
			{
				// The composite kinds need their helper components as well. If any of them is
				// missing, nothing is enabled and no data is loaded.
				if( null != m_aniMoveRotation && null != m_aniMove && null != m_aniRotation )
				{
					m_aniMove.enabled = true;
					m_aniRotation.enabled = true;
					m_aniMoveRotation.enabled = true;
					m_aniMoveRotation.SetData( nAnimationID );
				}
			}
			break;
		case	E_AniType.PressImage:
			{
				if( null != m_aniPressImage && null != m_aniMove && null != m_aniAlpha	&& null != m_aniScale )
				{
					m_aniMove.enabled = true;
					m_aniAlpha.enabled = true;
					m_aniScale.enabled = true;
					m_aniPressImage.enabled = true;
					m_aniPressImage.SetData( nAnimationID );
				}				
			}
			break;
		case	E_AniType.Rotation:
			{
				if( null != m_aniRotation )
				{
					m_aniRotation.enabled = true;
					m_aniRotation.SetData( nAnimationID );
				}
			}
			break;
		case	E_AniType.Scale:
			{
				if( null != m_aniScale )
				{
					m_aniScale.enabled = true;
					m_aniScale.SetData( nAnimationID );
				}				
			}
			break;
		case	E_AniType.SlicePartMove:
			{
				if( null != m_aniSlicePartsMove )
				{
					m_aniSlicePartsMove.enabled = true;
					
					// Every part copies the item's depth and goes to the layer named "UI" before
					// the parts animation loads its data.
					for( int i=0; i<m_ImageParts.parts.Count; ++i )
					{
						m_ImageParts.parts[ i ].depth = m_ImageItem.depth;
						m_ImageParts.parts[ i ].gameObject.layer = LayerMask.NameToLayer("UI");
					}				
					
									
					m_aniSlicePartsMove.SetData( nAnimationID );
				}
			}
			break;
		// Sprite has no per-ID data here. It only unlocks the frame animation.
		case	E_AniType.Sprite:
			{
				if( null != m_sprite )
				{
					m_sprite.lockanimation = false;
				}
			}
			break;
		case	E_AniType.SpriteAlpha:
			{
				if( null != m_sprite && null != m_aniAlpha && null != m_aniAlphaSprite )
				{
					m_sprite.lockanimation = false;
					m_aniAlpha.enabled = true;
					m_aniAlphaSprite.enabled = true;				
					m_aniAlphaSprite.SetData( nAnimationID );
				}				
			}
			break;
		case	E_AniType.Slice:
			{
				if(null != m_aniSlice)
				{
					// Slice loads its data straight on the slice object without changing any
					// enabled flag.
					m_aniSlice.SetData(nAnimationID);
				}
			}
			break;
		}
	}
	
	/// <summary>
	/// When the animation ID has no sprite record, nothing is changed. Otherwise a single direction
	/// is used, with the motion named by the record.
	/// </summary>
	private	void _SetSprite( int nAnimationID, string szAtlas, string szImage, int nDepth, Color32 color )
	{
		S_AniSprite	data;
		
		if( PFXmlMgr.Inst.m_xmlAniSprite.GetData( nAnimationID, out data ) )
		{
			m_sprite.atlas = PFResource.FindAtlas(szAtlas);
			
			m_sprite.spriteName = szImage;		
			m_sprite.directCount = 1;
			if( nDepth != -1)
				m_sprite.depth = nDepth;
			
			// A fresh one-element array is always installed and its motion is filled.
			m_sprite.motions = new EVDAZOMotion[ 1 ];
			m_sprite.motions[ 0 ] = PFResource.FindMotion( data.szMotion );
			
			// 스프라이트에 포멧이름이 있다면 포멧이름을 설정한다.
			int	nCount = 0;
            int nLength = szImage.Length;
			// The name is scanned from its end, and at the second underscore everything before it
			// becomes the format name. For example, "a_b_c" gives "a". With fewer than two
			// underscores, formatName keeps its previous value.
			while( 0 < nLength-- )
			{
				if( '_' == szImage[ nLength ] )
				{
					nCount ++;
					if( 2 == nCount )
					{
                        string szFormat = szImage.Remove(nLength);
						m_sprite.formatName = szFormat;
						break;
					}
				}
			}
			
			m_sprite.color = color;
			
			m_sprite.MakePixelPerfect();
		}
	}
	
	private	void	_SetData()
	{
		switch( m_eType )
		{
		case	E_AniType.Move:
		case	E_AniType.Rotation:
		case	E_AniType.Scale:
		case	E_AniType.Alpha:
		case	E_AniType.Color:
		case	E_AniType.PressImage:
		case	E_AniType.MoveRotation:
			{
				// Whatever the type, the press component's m_imageScale follows this same target.
				QUADELORImage	target = m_IsEnableSub ? m_ImageSub : m_ImageItem;
				
				m_aniAlpha.image = target;
				m_aniColor.image = target;
				m_aniMove.go = target.gameObject;
				m_aniScale.go = target.gameObject;
				m_aniRotation.go = target.gameObject;
				m_aniMoveRotation.go = target.gameObject;
				m_aniPressImage.m_imageScale = target;
				
				if( m_eType == E_AniType.PressImage )
				{
					// The press roles are fixed: the item is always the target and the sub image
					// is always the press, whatever enableSubimage says.
					m_aniPressImage.target = m_ImageItem;
					m_aniPressImage.press = m_ImageSub;
					// The alpha and move components are re-fetched from the sub image, so for
					// PressImage they drive the press overlay, not the target. The press links
					// are pointed at these same components below.
					m_aniAlpha = m_ImageSub.gameObject.GetComponent<QUADELORAniAlpha>();
					m_aniMove = m_ImageSub.gameObject.GetComponent<QUADELORAniObjectMove>();
					m_aniAlpha.image = m_ImageSub;
					m_aniMove.go = m_ImageSub.gameObject;
					m_aniPressImage.pressalpha = m_aniAlpha;
					m_aniPressImage.pressmove = m_aniMove;
				}
			}
			break;
		case	E_AniType.SlicePartMove:
			{
				m_ImageParts.image = m_IsEnableSub ? m_ImageSub: m_ImageItem;
				m_aniSlicePartsMove.image = m_ImageParts;
			}
			break;
		case	E_AniType.Sprite:
		case	E_AniType.SpriteAlpha:
			{
				// The alpha and color components take the sprite as their image, and the
				// alpha-sprite component is handed the same sprite.
				m_aniAlpha.image = m_sprite;
				m_aniColor.image = m_sprite;
				m_aniMove.go = m_sprite.gameObject;
				m_aniScale.go = m_sprite.gameObject;
				m_aniRotation.go = m_sprite.gameObject;
				m_aniMoveRotation.go = m_sprite.gameObject;

				m_aniAlphaSprite.sprite = m_sprite;
			}
			break;
		case	E_AniType.Slice:	
            {
				// The move-rotation target is not set here because the type setter already pointed
				// it at the slice.
				m_aniAlpha.image = m_aniSlice;
				m_aniColor.image = m_aniSlice;
				m_aniMove.go = m_aniSlice.gameObject;
				m_aniScale.go = m_aniSlice.gameObject;
				m_aniRotation.go = m_aniSlice.gameObject;
            }
            break;
		}
	}
}
