/*
 * Draws one region of an atlas texture as a single quad. The sprite is looked up lazily by name
 * through the atlas, so the atlas and spriteName setters mostly store the name and let the sprite
 * getter look it up again. UpdateUVs caches the sprite's normalized UV rect and its pixel size.
 * MakePixelPerfect turns that pixel size into the transform's local scale, and OnFill emits a unit
 * quad spanning 0..1 in x and 0..-1 in y, which that scale stretches to pixels. The shader setter
 * swaps the material instance and takes the widget out of its panel when the material changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <remarks>
/// 이미지 UI
/// </remarks>
[AddComponentMenu("SIX/UI/Image/Image")]
[ExecuteInEditMode]
public class QUADELORImage : QUADELORWidget
{
    /// <summary>
    /// 픽셀 쉐이더
    /// </summary>
    public enum E_SHADER
    {
        Normal,
        Additive,
        SoftLight,
        Overlay,
        GrayScale,
        /// <summary>
        /// Total is not a shader. OnStart stores it briefly so that the next assignment always
        /// counts as a change and runs the shader setter.
        /// </summary>
        Total,
    }

    [SerializeField]
    private EVDAZOAtlas m_atlas;

    [SerializeField]
    private string m_strSpriteName;

    /// <summary>
    /// Sprite rectangle in pixels, derived from m_rcUVTex and the scaled texture size. Its width
    /// and height set the local scale in MakePixelPerfect.
    /// </summary>
    [SerializeField]
    private Rect m_rcUV;

    /// <summary>
    /// Sprite rectangle in 0..1 texture space, copied from the sprite's rcUV. UpdateUVs compares
    /// against it to decide whether a refresh is needed.
    /// </summary>
    [SerializeField]
    private Rect m_rcUVTex;

    [SerializeField]
    private bool m_IsFlip;

    [SerializeField]
    private E_SHADER m_eShader;

    protected EVDAZOAtlas.Sprite m_sprite;
    /// <summary>
    /// False means m_sprite holds only a pending value: the next sprite get throws it away and
    /// looks the sprite up by name again.
    /// </summary>
    protected bool m_IsSetSprite;
    protected Vector2 m_ptScale = Vector2.one;

    public EVDAZOAtlas atlas
    {
        get { return m_atlas; }
        set
        {
            if ( value != m_atlas )
            {
                m_atlas = value;
                // Clearing the atlas also clears the material.
                material = ( null==m_atlas ) ? null : m_atlas.material;

                if( string.IsNullOrEmpty( m_strSpriteName ) &&
                    null!=m_atlas &&
                    0<m_atlas.listSprite.Count )
                {
                    // With no name yet, the first sprite of the new atlas is used. m_sprite still
                    // holds it right after the assignment, so its name can be read from the field.
                    sprite = m_atlas.listSprite[0];
                    m_strSpriteName = m_sprite.strName;
                }

                if ( !string.IsNullOrEmpty( m_strSpriteName ) )
                {
                    // The name is cleared before it is set again so that the spriteName setter
                    // sees a change and looks the sprite up in the new atlas.
                    string strSpriteName = m_strSpriteName;
                    m_strSpriteName = string.Empty;
                    spriteName = strSpriteName;
                }
            }
        }
    }

    public string spriteName
    {
        get { return m_strSpriteName; }
        set
        {
            // An empty value raises changed only when a name was set before. Clearing an already
            // empty name does nothing.
            if ( string.IsNullOrEmpty( value ) )
            {
                if ( string.IsNullOrEmpty( m_strSpriteName ) )
                {
                    return;
                }

                m_strSpriteName = string.Empty;
                sprite = null;
                changed = true;
            }
            else if ( string.IsNullOrEmpty( m_strSpriteName ) || !m_strSpriteName.Equals( value ) )
            {
                // UVs are refreshed only when the atlas has a sprite with this name. Otherwise the
                // old UV rects stay until a later lookup succeeds.
                m_strSpriteName = value;
                sprite = ( null != m_atlas ) ? m_atlas.GetSprite( m_strSpriteName ) : null;
                changed = true;

                if ( null != m_sprite )
                {
                    UpdateUVs();
                }
            }
        }
    }

    public EVDAZOAtlas.Sprite sprite
    {
        get
        {
            // A sprite given to the setter is not kept. The getter looks the sprite up by name
            // until a lookup succeeds, then caches that result and raises changed.
            if ( !m_IsSetSprite )
            {
                m_sprite = null;
            }

            if ( null == m_sprite &&
                 null != m_atlas &&
                 !string.IsNullOrEmpty( m_strSpriteName ) )
            {
                if ( ( m_sprite = m_atlas.GetSprite( m_strSpriteName ) ) != null )
                {
                    m_IsSetSprite = true;
                    changed = true;
                }
            }
            return m_sprite;
        }
        set
        {
            // The assigned value stays readable in m_sprite until the next get. spriteName and
            // atlas rely on this to read back the result of their own assignment.
            m_sprite = value;
            m_IsSetSprite = false;
        }
    }

    public Vector2 scale
    {
        get { return m_ptScale; }
        set
        {
            if ( m_ptScale != value )
            {
                m_ptScale = value;
                // Changing scale rewrites the transform's local scale at once.
                MakePixelPerfect();
            }
        }
    }

    public bool flip
    {
        get { return m_IsFlip; }
        set
        {
            if ( m_IsFlip != value )
            {
                m_IsFlip = value;
                MakePixelPerfect();
            }
        }
    }

    public E_SHADER shader
    {
        get { return m_eShader; }
        set
        {
            if ( m_eShader != value )
            {
                Material matOld = m_matInst;

                // m_matInst is reset first, so Normal, a shader that Shader.Find cannot locate, or
                // a missing atlas all leave it null.
                string strShader = string.Empty;
                m_matInst = null;
                m_eShader = value;

                switch ( m_eShader )
                {
                    case E_SHADER.Normal: break;
                    case E_SHADER.Additive: strShader = "EVDAZO/Additive"; break;
                    case E_SHADER.SoftLight: strShader = "EVDAZO/SoftLight"; break;
                    case E_SHADER.Overlay: strShader = "EVDAZO/Overlay"; break;
                    case E_SHADER.GrayScale: strShader = "EVDAZO/GrayScale"; break;
                }

                // Without an atlas the enum value is stored, but no material is built and the
                // panel is not touched.
                if ( null != m_atlas )
                {
                    if ( !string.IsNullOrEmpty( strShader ) )
                    {
                        Shader shader;
                        if ( null!=(shader = Shader.Find( strShader )) )
                        {
                            m_matInst = m_atlas.GetMaterial( shader, null );
                        }
                    }

                    if ( matOld != m_matInst &&
                         null != m_uiPanel )
                    {
                        // RemoveWidget runs while the widget still reports its old material
                        // instance. The new instance is put back afterwards and m_uiPanel is
                        // cleared, so the widget is left outside any panel.
                        Material matTemp = m_matInst;
                        m_matInst = matOld;
                        
                        panel.RemoveWidget( this );
                        m_uiPanel = null;
                        m_matInst = matTemp;
                    }
                }
            }
        }
    }

    /// <remarks>
    /// UV(0~1)
    /// </remarks>
    public Rect uv
    {
        get { return m_rcUVTex; }
        set { m_rcUVTex = value; }
    }

    /// <remarks>
    /// UV(픽셀)
    /// </remarks>
    public Rect uvPixel
    {
        get { return m_rcUV; }
        set { m_rcUV = value; }
    }

    public override Rect rect
    {
        get
        {
            Vector2 size = relativeSize;
            Vector2 offset = this.offset;

            // Width uses the absolute x scale because flip makes that scale negative.
            m_rcWidget.width = size.x * Mathf.Abs( cachedTransform.lossyScale.x );
            m_rcWidget.height = size.y * cachedTransform.lossyScale.y;

            // A negative x scale mirrors the quad to the left of the position, so the left edge
            // moves back by the full width. With width 100 and offset.x 0, the rect starts at
            // position.x - 100 when flipped and at position.x otherwise.
            if ( m_IsFlip )
            {
                m_rcWidget.x = ( this.cachedTransform.position.x ) - m_rcWidget.width * ( 1f + offset.x );
            }
            else
            {
                m_rcWidget.x = ( this.cachedTransform.position.x ) + ( m_rcWidget.width * offset.x );
            }
            // The quad hangs below the position, so with offset.y 0 and height 50 the bottom edge
            // is at position.y - 50.
            m_rcWidget.y = ( this.cachedTransform.position.y ) - ( m_rcWidget.height * ( 1f - offset.y ) );

            // All four values are rounded to whole pixels.
            m_rcWidget.x = Mathf.Round( m_rcWidget.x );
            m_rcWidget.y = Mathf.Round( m_rcWidget.y );
            m_rcWidget.width = Mathf.Round( m_rcWidget.width );
            m_rcWidget.height = Mathf.Round( m_rcWidget.height );

            return m_rcWidget;
        }
    }

    public override Rect rectLocal
    {
        get
        {
            Vector2 size = relativeSize;
            Vector2 offset = this.offset;

            // Same layout as rect, but the size comes from the local scale rather than the lossy
            // scale.
            m_rcWidget.width = size.x * Mathf.Abs( cachedTransform.localScale.x );
            m_rcWidget.height = size.y * cachedTransform.localScale.y;

            if ( m_IsFlip )
            {
                m_rcWidget.x = ( this.cachedTransform.position.x ) - m_rcWidget.width * ( 1f + offset.x );
            }
            else
            {
                m_rcWidget.x = ( this.cachedTransform.position.x ) + ( m_rcWidget.width * offset.x );
            }
            m_rcWidget.y = ( this.cachedTransform.position.y ) - ( m_rcWidget.height * ( 1f - offset.y ) );

            m_rcWidget.x = Mathf.Round( m_rcWidget.x );
            m_rcWidget.y = Mathf.Round( m_rcWidget.y );
            m_rcWidget.width = Mathf.Round( m_rcWidget.width );
            m_rcWidget.height = Mathf.Round( m_rcWidget.height );

            return m_rcWidget;
        }
    }

    public override Vector2 pivotOffset
    {
        get
        {
            if ( null == sprite &&
                 null != m_atlas &&
                !string.IsNullOrEmpty( m_strSpriteName ) )
            {
                sprite = m_atlas.GetSprite( m_strSpriteName );
            }
            Vector2 ptOffset = Vector2.zero;
            if ( null != m_sprite )
            {
                Vector2 ptSize = Vector2.zero;

                // Both pixel dimensions must be positive, which keeps the divisions below from
                // dividing by zero. Otherwise the offset stays zero.
                if ( 0f < uvPixel.width )
                {
                    if ( 0f < uvPixel.height )
                    {
                        ptSize.x = m_sprite.rcPadding.x + uvPixel.width + m_sprite.rcPadding.width;
                        ptSize.y = m_sprite.rcPadding.y + uvPixel.height + m_sprite.rcPadding.height;

                        // Padding and the padded size are turned into quad units by dividing by
                        // the unpadded pixel size. With padding x 2, padding width 4,
                        // uvPixel.width 10 and offset.x -0.5, ptSize.x is 16 and the x offset is
                        // (2 - 8) / 10 = -0.6.
                        ptOffset.x = ( m_sprite.rcPadding.x - ( ptSize.x * -offset.x ) ) / uvPixel.width;
                        ptOffset.y = -( m_sprite.rcPadding.y - ( ptSize.y * offset.y ) ) / uvPixel.height;
                    }
                }
            }
            return ptOffset;
        }
    }

    protected void Init()
    {
        if ( null != m_atlas )
        {
            // An existing material is kept. Only an empty slot is filled from the atlas.
            if ( null == material )
            {
                material = m_atlas.material;
            }

            if ( null == sprite )
            {
                sprite = ( string.IsNullOrEmpty( m_strSpriteName ) ) ? null : m_atlas.GetSprite( m_strSpriteName );
            }
        }
    }

    protected override void OnStart()
    {
        if ( null != m_atlas )
        {

            UpdateUVs();

            // 기본 쉐이더 셋팅
            if ( m_eShader != E_SHADER.Total )
            {
                // Storing Total first makes the saved value differ from m_eShader, so the setter
                // builds the material for the serialized shader.
                E_SHADER eShader = m_eShader;
                m_eShader = E_SHADER.Total;
                shader = eShader;
            }
        }
    }

    public override bool OnUpdate()
    {
        // Outside play mode, UVs are checked on every update so that atlas edits show up in the
        // editor.
        if ( !m_IsPlayMode )
        {
            UpdateUVs();
        }
        return false;
    }

    public override void MakePixelPerfect()
    {
        if ( null != m_sprite )
        {
            Vector3 vecScale = cachedTransform.localScale;

            // The quad is one unit wide, so the local scale equals the pixel size. A 64 by 32
            // sprite with scale (2, 1) and flip set gives (-128, 32, 1).
            vecScale.x = m_rcUV.width * m_ptScale.x * ( m_IsFlip ? -1f : 1f );
            vecScale.y = m_rcUV.height * m_ptScale.y;
            vecScale.z = 1f;

            cachedTransform.localScale = vecScale;

        }
    }

    public void MakePixelPerfectParent()
    {
        if ( null != m_sprite )
        {
            Vector3 vecScale = cachedTransform.localScale;

            Vector3 vecParentScale = cachedTransform.parent.localScale;
            // A parent scale whose magnitude is 0.00001 or less counts as 1, so the division below
            // stays finite. This method requires a parent transform.
            vecParentScale.x = ( 0.00001f < Mathf.Abs( vecParentScale.x ) ) ? vecParentScale.x : 1f;
            vecParentScale.y = ( 0.00001f < Mathf.Abs( vecParentScale.y ) ) ? vecParentScale.y : 1f;

            // Dividing by the parent scale keeps the pixel size once the parent's scale is
            // applied. With width 64 and a parent x scale of 2, the local x scale is 32.
            vecScale.x = ( m_rcUV.width / vecParentScale.x ) * m_ptScale.x * ( m_IsFlip ? -1f : 1f );
            vecScale.y = ( m_rcUV.height / vecParentScale.y ) * m_ptScale.y;
            vecScale.z = 1f;

            cachedTransform.localScale = vecScale;
        }
    }

    public override void OnFill( List<Vector3> verts, List<Vector2> uvs, List<Color32> cols )
    {
        if ( null==sprite )
        {
            return;
        }

        // A sprite with zero UV width or height produces no geometry.
        if (sprite.rcUV.width == 0 || sprite.rcUV.height == 0 )
        {
            return;
        }

        Vector2 v2Min = new Vector2( m_rcUVTex.xMin, m_rcUVTex.yMin );
        Vector2 v2Max = new Vector2( m_rcUVTex.xMax, m_rcUVTex.yMax );

        // Vertices run clockwise from the top-left corner of a unit quad that hangs below the
        // transform origin.
        verts.Add( new Vector3( 0f, 0f, 0f ) );
        verts.Add( new Vector3( 1f, 0f, 0f ) );
        verts.Add( new Vector3( 1f, -1f, 0f ) );
        verts.Add( new Vector3( 0f, -1f, 0f ) );

        // Texture v grows upward, so the top vertices take yMax and the bottom ones take yMin.
        uvs.Add( new Vector2( v2Min.x, v2Max.y ) );
        uvs.Add( v2Max );
        uvs.Add( new Vector2( v2Max.x, v2Min.y ) );
        uvs.Add( v2Min );

        // All four corners share colorResult, so the tint is uniform.
        Color32 col32 = colorResult;

        cols.Add( col32 );
        cols.Add( col32 );
        cols.Add( col32 );
        cols.Add( col32 );
    }

    /// <summary>
    /// UV 업데이트
    /// </summary>
    public virtual void UpdateUVs()
    {
        Init();

        if ( null!=sprite )
        {
             // The pixel rect is rebuilt only when the sprite's UV rect differs from the cached
             // one.
             if ( m_rcUVTex != sprite.rcUV )
             {
                 // Without a main texture nothing is cached and the rects stay unequal, so the
                 // next call tries again.
                 Texture2D tex = mainTexture;
                 if ( null != tex )
                 {
                     m_rcUVTex = m_sprite.rcUV;
                     // Pixel size is measured against the texture size multiplied by the atlas's
                     // ptTexScale and truncated to int.
                     m_rcUV = EVDAZOMath.ConvertToPixels( m_rcUVTex, (int)( tex.width * m_atlas.ptTexScale.x ), (int)( tex.height * m_atlas.ptTexScale.y ) );
                     changed = true;
                 }
             }
        }
    }
}
