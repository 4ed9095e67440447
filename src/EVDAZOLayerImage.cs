/*
 * Draws one atlas sprite as a textured quad whose transform scale is set to the sprite's pixel
 * size, with optional horizontal mirroring and a choice of shader variant. Assigning the atlas or
 * sprite name looks the sprite up, converts its atlas rectangle into normalized and pixel UV
 * rectangles in UpdateUVs, and resizes the transform in MakePixelPerfect; OnFill then emits the
 * quad from those cached UVs. The shader property swaps in a material from the atlas and
 * re-registers the widget with a panel whenever that material changes. Static helpers build or
 * clone images, map direction codes onto flip and selected-direction state, and test points
 * against the sprite's collision map.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[AddComponentMenu("SIX/2D/Layer/Image")]
[ExecuteInEditMode]
public class EVDAZOLayerImage : EVDAZOLayerWidget {
	/// <summary>
	/// Total is not a real variant: it has no case in the shader setter, so it yields no material.
	/// OnStart and texMask assign it first so that the following assignment of the real value
	/// counts as a change.
	/// </summary>
	public enum E_SHADER{
		Normal = 0,
		Color,
		Mask,
		ColorMask,
		Additive,
		GrayScale,
		
		Total,
	}

    [SerializeField] EVDAZOAtlas m_atlas;
    [SerializeField] string m_strSpriteName;
    /// <summary>
    /// Pixel rectangle of the sprite within the atlas texture, scaled by the atlas ptTexScale; its
    /// width and height drive the transform scale and the pivot math.
    /// </summary>
    [SerializeField] Rect m_rcUV;
    /// <summary>
    /// The same rectangle normalized to the texture size, used as the quad UVs by OnFill.
    /// </summary>
    [SerializeField] Rect m_rcUVTex;
    [SerializeField] bool m_IsFlip;
	[SerializeField] E_SHADER m_eShader;

    protected EVDAZOAtlas.Sprite m_sprite;
    protected Texture m_texMask;
    /// <summary>
    /// True only once the sprite getter has fetched m_sprite by name; the sprite setter clears it,
    /// so an assigned sprite is replaced by a fresh lookup on the next get.
    /// </summary>
    protected bool m_IsSetSprite;
    /// <summary>
    /// Extra multiplier on the pixel size, applied by MakePixelPerfect.
    /// </summary>
    protected Vector2 m_ptScale = Vector2.one;

	public EVDAZOAtlas atlas {
		get { return m_atlas; }
		set {
			if ( value != m_atlas ) {
				m_atlas = value;
                // The atlas's shared material becomes the widget material; clearing the atlas
                // clears it.
                material = ( null == m_atlas ) ? null : m_atlas.material;
                // With no sprite name yet, the atlas's first sprite is adopted and its name
                // stored.
                if ( string.IsNullOrEmpty( m_strSpriteName ) && null != m_atlas && 0 < m_atlas.listSprite.Count ) {
                    sprite = m_atlas.listSprite[ 0 ];
                    m_strSpriteName = m_sprite.strName;
                }
                if ( !string.IsNullOrEmpty( m_strSpriteName ) ) {
                    // The name is cleared before it is reassigned because the spriteName setter
                    // ignores a value equal to the current one; this forces the lookup, UV update
                    // and resize against the new atlas.
                    string strTemp = m_strSpriteName;
                    m_strSpriteName = string.Empty;
                    spriteName = strTemp;
                }
             }
		}
	}

    public string spriteName {
        get { return m_strSpriteName; }
		set {
			// An empty value clears the sprite only if a name was set, so repeated clears do not
			// mark the widget changed.
			if ( string.IsNullOrEmpty( value ) ) {
                if ( string.IsNullOrEmpty( m_strSpriteName ) ) {
					return;
                }
                m_strSpriteName = string.Empty;
                sprite = null;
                m_IsChanged = true;
			} else if ( m_strSpriteName == null || !m_strSpriteName.Equals( value ) ) {
                m_strSpriteName = value;
                sprite = ( null != m_atlas ) ? m_atlas.GetSprite( m_strSpriteName ) : null;
                m_IsChanged = true;
				// UVs and scale are refreshed only when the atlas holds a sprite by that name; an
				// unknown name leaves the previous UV rectangles in place.
				if ( m_sprite != null ) {
					UpdateUVs();
					MakePixelPerfect();
				}
			}
		}
    }

	public EVDAZOAtlas.Sprite sprite {
		get {
            // A sprite stored through the setter is not kept: it is discarded here, fetched again
            // by name, then cached with m_IsSetSprite set.
            if ( !m_IsSetSprite ) {
                m_sprite = null;
            }
            if ( m_sprite == null && null != m_atlas && !string.IsNullOrEmpty( m_strSpriteName ) ) {
                m_sprite = m_atlas.GetSprite( m_strSpriteName );
                m_IsSetSprite = true;
                m_IsChanged = true;
            }
            return m_sprite;
		}
		set {
			m_sprite = value;
            m_IsSetSprite = false;
		}
	}

    public virtual Texture texMask {
        get { return m_texMask; }
    	set { 
            // Normal uses no material instance, so no mask is kept for it.
            if ( E_SHADER.Normal == m_eShader ) {
                m_texMask = null;
            } else {
        		// Switching to Total and back forces the shader setter, which ignores an unchanged
        		// value, to request a new material from the atlas carrying the new mask.
        		E_SHADER eShader = shader;
                shader = E_SHADER.Total;
                m_texMask = value;
                shader = eShader;
            } 
        }
    }
	
	public Vector2 scale {
		get { return m_ptScale; }
		set {
            if ( m_ptScale != value ) {
                m_ptScale = value;
                MakePixelPerfect();
            }
		}
	}

    public bool flip {
        get { return m_IsFlip; }
        set {
            if ( m_IsFlip != value ) {
                m_IsFlip = value;
                MakePixelPerfect();
            }
        }
    }

	/// <summary>
	/// Each variant has a lit form, used when the atlas material uses the EVDAZO Color+Alpha shader,
	/// and an unlit form. Normal leaves m_matInst null.
	/// </summary>
	public E_SHADER shader {
		get { return m_eShader; }
		set {
            if ( m_eShader != value ) {
                string strShader = string.Empty;
                Shader shd;
                bool IsLighting = false;
                // Lighting is decided from the current base material's shader before m_matInst is
                // replaced.
                if ( null != material && "EVDAZO/Transparent Color+Alpha" == material.shader.name ) {
                    IsLighting = true;
                }
                Material oldMat = m_matInst;
                m_matInst = null;
                m_eShader = value;
                switch ( m_eShader ) {
                case E_SHADER.Normal:
                    break;
                case E_SHADER.Color:
                    if ( IsLighting ) {
                        strShader = "EVDAZO/Transparent ColorOnly";
                    } else {
                        strShader = "Unlit/Transparent Colored (Color)";
                    }
                    break;
                case E_SHADER.Mask:
                    if ( IsLighting ) {
                        strShader = "EVDAZO/Transparent Color+Mask";
                    } else {
                        strShader = "Unlit/Transparent Colored (Mask)";
                    }
                    break;
                case E_SHADER.ColorMask:
                    if ( IsLighting ) {
                        strShader = "EVDAZO/Transparent ColorMask";
                    } else {
                        strShader = "Unlit/Transparent Colored (ColorMask)";
                    }
                    break;
                case E_SHADER.Additive:
                    strShader = "EVDAZO/Additive";
                    break;
                case E_SHADER.GrayScale:
                    strShader = "EVDAZO/GrayScale";
                    break;
                }
                // Without an atlas no material is built and the panel is left as it is, though the
                // new variant is still recorded.
                if ( null != m_atlas ) {
                    if ( !string.IsNullOrEmpty( strShader ) ) {
                        if ( null != ( shd = Shader.Find( strShader ) ) ) {
                            // All variants except Color pass the current mask texture.
                            m_matInst = m_atlas.GetMaterial( shd, ( m_eShader == E_SHADER.Color ) ? null : texMask );
                        }
                    }
                    if ( oldMat != m_matInst ) {
                        if ( null != m_Panel ) {
                            // The panel removal runs while m_matInst again holds the old instance;
                            // the new one is put back before _CreatePanel registers the widget
                            // anew.
                            Material matCur = m_matInst;
                            m_matInst = oldMat;
                            m_Panel.RemoveWidget( this );
                            m_Panel = null;
                            m_matInst = matCur;
                        }
                        _CreatePanel();
                    }
                }
            }
		}
	}
	
	public Rect uv {
		get { return m_rcUVTex; }
	}
	
	public Rect uvPixel {
		get { return m_rcUV; }
	}

    /// <summary>
    /// Fills in the atlas material and looks up the sprite by name when either is missing; does
    /// nothing without an atlas.
    /// </summary>
    protected void Init() {
        if ( null != m_atlas ) {
            if ( null == material ) {
                material = m_atlas.material;
            }
            if ( null == sprite ) {
                sprite = ( string.IsNullOrEmpty( m_strSpriteName ) ) ? null : m_atlas.GetSprite( m_strSpriteName );
            }
        }
    }

	/// <summary>
	/// Expresses the sprite's padding plus the base offset as a fraction of the unpadded pixel
	/// size. Example: padding.x 2, width 10 and right padding 3 give a real width of 15; with
	/// offset.x -0.5 the x result is (2 - 7.5) / 10 = -0.55. The y result is negated because the
	/// quad grows downward from its origin. Without a sprite the result is zero.
	/// </summary>
	public override Vector2 pivotOffset {
		get	{
            if ( null == sprite && null != m_atlas && !string.IsNullOrEmpty( m_strSpriteName ) ) {
	            sprite = m_atlas.GetSprite( m_strSpriteName );
            }
			Vector2 v = realSize;
			Vector2 ptOffset = Vector2.zero;

            if ( null != m_sprite ) {
                ptOffset.x = ( m_sprite.rcPadding.x - v.x * -offset.x ) / m_rcUV.width;
                ptOffset.y = -( m_sprite.rcPadding.y - v.y * offset.y ) / m_rcUV.height;
            }
			return ptOffset;
		}
	}

	/// <summary>
	/// Pixel size including the padding on both sides, or zero without a sprite. It reads m_sprite
	/// directly, so it relies on an earlier lookup such as the one in pivotOffset.
	/// </summary>
	public Vector2 realSize {
		get	{
			Vector2 v = Vector2.zero;
            if ( null != m_sprite ) {
                v.x = m_sprite.rcPadding.x + m_rcUV.width + m_sprite.rcPadding.width;
                v.y = m_sprite.rcPadding.y + m_rcUV.height + m_sprite.rcPadding.height;
            }
			return v;
		}
	}
	
	public override Rect rect {
		get {
			// The world-space bounds are computed once and cached in m_rc until m_IsGetRect is set
			// again.
			if ( m_IsGetRect ) {
				Vector2 v = relativeSize;
                Vector2 ptOffset = pivotOffset;

				m_rc.width = v.x * Mathf.Abs( cachedTransform.lossyScale.x );
				m_rc.height = v.y * cachedTransform.lossyScale.y;
				
                // When flipped, the negative x scale mirrors the quad about the pivot, so the left
                // edge is measured the other way. Example: position 100, width 20 and ptOffset.x 0
                // give x 100 unflipped and 80 flipped.
                if ( m_IsFlip ) {
                    m_rc.x = cachedTransform.position.x - ( 1f + ptOffset.x ) * m_rc.width;
                } else {
				    m_rc.x = cachedTransform.position.x + ptOffset.x * m_rc.width;
                }
				// The quad spans 0 to -1 in local y, so y is its bottom edge: ptOffset.y 0 and
				// height 20 at y 50 give 30.
				m_rc.y = cachedTransform.position.y + ( ptOffset.y - 1f ) * m_rc.height;

                m_IsGetRect = false;
			}
			return m_rc;
		}
	}

    /// <summary>
    /// Reapplies the serialized shader variant by first storing Total, since the setter builds a
    /// material only when the value changes; a stored Total is left alone.
    /// </summary>
    protected override void OnStart() {
        if ( null != m_atlas ) {
            UpdateUVs();
            if ( m_eShader != E_SHADER.Total ) {
                E_SHADER eShader = m_eShader;
                m_eShader = E_SHADER.Total;
                shader = eShader;
            }
        }
    }

    public override bool OnUpdate() {
		// UVs are refreshed on every update only outside play mode, so atlas edits show up in the
		// editor.
		if ( !m_IsPlayMode ) {
			UpdateUVs();
		}
		return false;
	}

	/// <summary>
	/// Sets the local scale so that the world size equals the pixel size times scale, dividing out
	/// the parent's world scale. Example: width 64, scale.x 1 and parent scale 2 give a local x of
	/// 32, or -32 when flipped.
	/// </summary>
	public override void MakePixelPerfect () {
        if ( null != sprite ) {
            Vector3 vScale = ( null != cachedTransform.parent ) ? cachedTransform.parent.lossyScale : Vector3.one;
            // A parent scale near zero is treated as 1 so it is never divided by.
            if ( 0.00001f >= Mathf.Abs( vScale.x ) ) vScale.x = 1;
            if ( 0.00001f >= Mathf.Abs( vScale.y ) ) vScale.y = 1;
            vScale.x = m_rcUV.width * m_ptScale.x * ( m_IsFlip ? -1 : 1 ) / Mathf.Abs(vScale.x);
		    vScale.y = m_rcUV.height * m_ptScale.y / vScale.y;
		    vScale.z = 1;
		    cachedTransform.localScale = vScale;
        }
        base.MakePixelPerfect();
    }

	/// <summary>
	/// Emits one quad with its origin at the top-left corner, spanning 1 right and 1 down in local
	/// units; the local scale from MakePixelPerfect turns it into pixels. Texture v grows upward,
	/// so the top vertices take yMax.
	/// </summary>
	public override void OnFill( List<Vector3> verts, List<Vector2> uvs, List<Color32> cols, List<Vector2> uvs2 ) {
        Vector2 uvMin = new Vector2( m_rcUVTex.xMin, m_rcUVTex.yMin );
        Vector2 uvMax = new Vector2( m_rcUVTex.xMax, m_rcUVTex.yMax );
		
		verts.Add( new Vector3( 0, 0, 0 ) );
		verts.Add( new Vector3( 1, 0, 0 ) );
		verts.Add( new Vector3( 1, -1, 0 ) );
		verts.Add( new Vector3( 0, -1, 0 ) );
		
		uvs.Add( new Vector2( uvMin.x, uvMax.y ) );
		uvs.Add( new Vector2( uvMax.x, uvMax.y ) );
		uvs.Add( new Vector2( uvMax.x, uvMin.y ) );
		uvs.Add( new Vector2( uvMin.x, uvMin.y ) );
		
		cols.Add( color );
		cols.Add( color );
		cols.Add( color );
		cols.Add( color );
	}

    /// <summary>
    /// Recomputes both UV rectangles only when a sprite and the main texture exist; the pixel
    /// rectangle uses the texture size scaled by the atlas ptTexScale, and m_IsChanged asks for a
    /// rebuild.
    /// </summary>
    public virtual void UpdateUVs() {
        Init();
        if ( null != sprite && sprite.rcUV != m_rcUVTex ) {
            Texture2D texTemp = mainTexture;
            if ( null != texTemp ) {
                m_rcUVTex = EVDAZOMath.GetUV( m_sprite.rcUV, texTemp.width, texTemp.height );
                m_rcUV = EVDAZOMath.ConvertToPixels( m_sprite.rcUV, (int)(texTemp.width * m_atlas.ptTexScale.x ), (int)(texTemp.height * m_atlas.ptTexScale.y ) );
                m_IsChanged = true;
            }
        }
    }

    /// <summary>
    /// Collision map cells cover 4 by 4 pixels, counted from the rect's left edge and, for the
    /// height check, down from its top. Example: rect xMin 100 and a point at x 110 give column 2.
    /// Without the height check, a point inside the horizontal span hits when any row of its column
    /// is set. The flip flag is passed to each lookup.
    /// </summary>
    public bool IsCollision( Vector3 vPos, bool IsCheckHeight ) {
        if ( null != sprite ) {
            Rect rc = rect;
            if ( !IsCheckHeight ) {
                if ( rc.x <= vPos.x && rc.x + rc.width > vPos.x ) {
                    for ( int ii = 0; ii < sprite.ptCollMapSize.y; ++ii ) {
                        if ( sprite.GetCollMapData( (int)(vPos.x - rc.xMin) / 4, ii, m_IsFlip ) ) {
                            return true;
                        }
                    }
                }
            } else {
                if ( sprite.GetCollMapData( (int)(vPos.x - rc.xMin) / 4, (int)(rc.yMax - vPos.y) / 4, m_IsFlip ) ) {
                    return true;
                }
            }
        }
        return false;
    }

    public static void SetDirection( EVDAZOLayerImage img, int nDir ) {
        // nDir -1 means no direction and leaves the image untouched; other values are taken modulo
        // 2 and matched against RightDown and RightUp.
        if ( null == img || -1 == nDir ) return;

        switch ( (EVDAZOMath.E_DIR)(nDir % 2) ) {
        case EVDAZOMath.E_DIR.RightDown:
            img.flip = false;
            break;
        case EVDAZOMath.E_DIR.RightUp:
            img.flip = true;
            break;
        }
    }

    public static void SetDirection( EVDAZOLayerSprite spr, int nDir ) {
        if ( null == spr || -1 == nDir ) return;

        // Directions wrap modulo twice the sprite's directCount. Each of the four matched
        // directions becomes a selDir row, 0 for the down pair and 1 for the up pair, combined
        // with flip.
        int nCnt = spr.directCount * 2;
        switch ( (EVDAZOMath.E_DIR)(nDir % nCnt) ) {
        case EVDAZOMath.E_DIR.RightDown:
            spr.selDir = 0;
            spr.flip = false;
            break;
        case EVDAZOMath.E_DIR.RightUp:
            spr.selDir = 1;
            spr.flip = true;
            break;
        case EVDAZOMath.E_DIR.LeftUp:
            spr.selDir = 1;
            spr.flip = false;
            break;
        case EVDAZOMath.E_DIR.LeftDown:
            spr.selDir = 0;
            spr.flip = true;
            break;
        }
    }

    /// <summary>
    /// Inverts the mapping of the sprite overload of SetDirection; a null sprite yields 0.
    /// </summary>
    public static int GetDirection( EVDAZOLayerSprite spr ) {
        if ( null == spr ) return 0;
        if ( 0 == spr.selDir ) {
            if ( spr.flip ) return (int)EVDAZOMath.E_DIR.LeftDown;
            return (int)EVDAZOMath.E_DIR.RightDown;
        }
        if ( spr.flip ) return (int)EVDAZOMath.E_DIR.RightUp;
        return (int)EVDAZOMath.E_DIR.LeftUp;
    }

    public static void SetDirection( GameObject obj, int nDir ) {
        if ( null == obj || -1 == nDir ) return;

        // A sprite component takes priority over an image component on the same object.
        EVDAZOLayerSprite spr = obj.GetComponent<EVDAZOLayerSprite>();
        if ( null == spr ) {
            EVDAZOLayerImage img = obj.GetComponent<EVDAZOLayerImage>();
            SetDirection( img, nDir );
        } else {
            SetDirection( spr, nDir );
        }
    }
    
    public static EVDAZOLayerImage Create( string name, int nLayer, Vector3 vPos, Transform tmParent, EVDAZOAtlas atlasImage, string strImageName, Vector2 ptOffset, Color32 color, bool IsFlip ) {
        // The object stays inactive while it is set up and is activated only at the end. Its world
        // position is computed first; assigning the parent afterwards keeps that world position.
        GameObject obj = new GameObject( name );
        obj.hideFlags = HideFlags.DontSave;
        obj.SetActive( false );
		obj.layer = nLayer;
        obj.transform.position = ( null == tmParent ? Vector3.zero : tmParent.position ) + vPos;
		obj.transform.parent = tmParent;
        EVDAZOLayerImage img = obj.AddComponent<EVDAZOLayerImage>();
        // The atlas is set before the sprite name so the name is looked up in this atlas.
        img.atlas = atlasImage;
        img.spriteName = strImageName;
        img.pivot = EVDAZOLayerWidget.E_PIVOT.Custom;
        img.pivotOffset = ptOffset;
        img.depth = 0;
        img.color = color;
        img.flip = IsFlip;
        // The explicit call sizes the transform even when flip did not change and so did not
        // resize it.
        img.MakePixelPerfect();
        obj.SetActive( true );
        return img;
    }

    /// <summary>
    /// Clones the widget's object. The image component comes from the copy, so this assumes the
    /// source carries a EVDAZOLayerImage.
    /// </summary>
    public static EVDAZOLayerImage Create( EVDAZOLayerWidget widget, Color32 color, Transform tmParent, int nDepth, bool IsCreateChild ) {
        GameObject obj = UnityEngine.Object.Instantiate( widget.gameObject ) as GameObject;
        EVDAZOLayerImage img = obj.GetComponent<EVDAZOLayerImage>();
        if ( !IsCreateChild ) {
            Transform tmTemp = obj.transform;
            // Destroy takes effect later in the frame, so childCount stays stable while this loop
            // runs.
            for ( int i = 0; i < tmTemp.childCount; ++i ) {
                Transform child = tmTemp.GetChild( i );
                UnityEngine.Object.Destroy( child.gameObject );
            }
        }
        obj.SetActive( false );
        // The source name is copied back, since instantiating changes the clone's name.
        obj.name = widget.name;
        obj.transform.position = widget.cachedTransform.position;
        obj.transform.parent = tmParent;
        obj.hideFlags = HideFlags.DontSave | HideFlags.NotEditable;
        img.color = color;
        img.depth = nDepth;
        obj.SetActive( true );
        return img;
    }
}
