/*
 * Draws part of an atlas sprite as a trimmed quad. uvOffset holds pixel trims for the left (x),
 * right (width), top (y) and bottom (height) edges. The sprite is found by name and UV rects are
 * cached through UpdateUVs in the same way as QUADELORImage. MakePixelPerfect sets the scale to
 * the pixel size and snaps the position to pixels. OnFill turns the trimmed pixel rect into vertex
 * positions inside the unit quad and the matching texture coordinates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <remarks>
/// 이미지 UI
/// </remarks>
[AddComponentMenu("SIX/UI/Image/ImageClip")]
[ExecuteInEditMode]
public class QUADELORImageClip : QUADELORWidget
{
    [SerializeField]
    private EVDAZOAtlas m_atlas;

    [SerializeField]
    private string m_strSpriteName;

    [SerializeField]
    private Rect m_rcUV;

    [SerializeField]
    private Rect m_rcUVTex;

    /// <summary>
    /// Pixel trims read by OnFill. The uvOffset remarks describe how its fields map to edges.
    /// </summary>
    [SerializeField]
    private Rect m_rcUVClip;

    [SerializeField]
    private bool m_IsFlip;

    protected EVDAZOAtlas.Sprite m_sprite;
    protected bool m_IsSetSprite;
    protected Vector2 m_ptScale = Vector2.one;

    /// <summary>
    /// Scratch rect filled by OnFill. x and y hold the left and bottom pixel edges, and width and
    /// height hold the right and top edges, all inside the unpadded sprite area.
    /// </summary>
    protected Rect m_rcVert = new Rect();
    /// <summary>
    /// Clipped texture coordinates filled by OnFill. Here too, width and height hold the right and
    /// top edges rather than extents.
    /// </summary>
    protected Rect m_rcClipUV = new Rect();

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
                    sprite = m_atlas.listSprite[0];
                    m_strSpriteName = m_sprite.strName;
                }

                if ( !string.IsNullOrEmpty( m_strSpriteName ) )
                {
                    string strSpriteName = m_strSpriteName;
                    // The name is cleared so that spriteName sees a change and looks the sprite up
                    // in the new atlas.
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
            // An empty value raises changed only when a name was set before.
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
            if ( !m_IsSetSprite )
            {
                m_sprite = null;
            }

            if ( null == m_sprite &&
                 null != m_atlas &&
                 !string.IsNullOrEmpty( m_strSpriteName ) )
            {
                // Unlike QUADELORImage, the lookup is marked as cached even when no sprite is found,
                // so a null result is kept until the next assignment.
                m_sprite = m_atlas.GetSprite( m_strSpriteName );
                m_IsSetSprite = true;
                changed = true;
            }
            return m_sprite;
        }
        set
        {
            // The assigned value is dropped on the next get, which looks the sprite up again by
            // name.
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

    /// <remarks>
    /// 이미지에 적용되는 UV(0~1)
    /// </remarks>
    public Rect uv
    {
        get { return m_rcUVTex; }
    }

    /// <remarks>
    /// 이미지에 적용되는 UV(픽셀)
    /// </remarks>
    public Rect uvPixel
    {
        get { return m_rcUV; }
    }

    /// <remarks>
    /// 이미지에 적용되는 오프셋
    /// </remarks>
    public Rect uvOffset
    {
        get { return m_rcUVClip; }
        set
        {
            // Only a real change marks the widget for a rebuild.
            if ( m_rcUVClip != value )
            {
                m_rcUVClip = value;
                changed = true;
            }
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
                ptSize.x = m_sprite.rcPadding.x + uvPixel.width + m_sprite.rcPadding.width;
                ptSize.y = m_sprite.rcPadding.y + uvPixel.height + m_sprite.rcPadding.height;

                // Padding and the padded size are turned into quad units by dividing by the
                // unpadded pixel size.
                ptOffset.x = ( m_sprite.rcPadding.x - ( ptSize.x * -offset.x ) ) / uvPixel.width;
                ptOffset.y = -( m_sprite.rcPadding.y - ( ptSize.y * offset.y ) ) / uvPixel.height;
            }

            return ptOffset;
        }
    }

    protected override void OnStart()
    {
        if ( null != m_atlas )
        {
            UpdateUVs();
        }
    }

    public override bool OnUpdate()
    {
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

            vecScale.x = m_rcUV.width * m_ptScale.x * ( m_IsFlip ? -1f : 1f );
            vecScale.y = m_rcUV.height * m_ptScale.y;
            vecScale.z = 1f;

            cachedTransform.localScale = vecScale;

            // An odd pixel size gets a half-pixel shift so the quad edges fall on whole pixels. A
            // 33 by 20 sprite at local position (10.4, 7) ends up at (10.5, 7).
            int iX = Mathf.RoundToInt( vecScale.x );
            int iY = Mathf.RoundToInt( vecScale.y );

            Vector3 vecPos = cachedTransform.localPosition;
            vecPos.x = Mathf.RoundToInt( vecPos.x );
            vecPos.y = Mathf.RoundToInt( vecPos.y );

            if ( 1 == iX % 2 )
            {
                vecPos.x += 0.5f;
            }

            if ( 1 == iY % 2 )
            {
                // y moves down because the quad hangs below its origin.
                vecPos.y -= 0.5f;
            }

            cachedTransform.localPosition = vecPos;
        }
    }

    public override void OnFill( List<Vector3> verts, List<Vector2> uvs, List<Color32> cols )
    {
        if ( null==sprite )
        {
            return;
        }

        // Padded pixel size. Subtracting both paddings from it gives back uvPixel.
        Vector2 ptSize = Vector2.zero;
        ptSize.x = m_sprite.rcPadding.x + uvPixel.width + m_sprite.rcPadding.width;
        ptSize.y = m_sprite.rcPadding.y + uvPixel.height + m_sprite.rcPadding.height;

        // Trims are measured from the padded outline, so padding absorbs them first and the result
        // is clamped at 0. With padding x 3 and uvOffset.x 5, the left edge sits 2 pixels into the
        // visible sprite.
        m_rcVert.x = m_rcUVClip.x - m_sprite.rcPadding.x;
        m_rcVert.y = m_rcUVClip.height - m_sprite.rcPadding.height;
        m_rcVert.x = Mathf.Max( 0f, m_rcVert.x );
        m_rcVert.y = Mathf.Max( 0f, m_rcVert.y );
        // The right edge is the padded width minus the left padding and the right trim, capped at
        // the unpadded width. With uvPixel.width 100, no padding and uvOffset.width 20, it is 80.
        m_rcVert.width = ptSize.x - m_sprite.rcPadding.x - m_rcUVClip.width;
        m_rcVert.width = Mathf.Min( m_rcVert.width, ptSize.x - m_sprite.rcPadding.x - m_sprite.rcPadding.width );
        // The top edge is found the same way from uvOffset.y and is capped at the unpadded height.
        m_rcVert.height = ptSize.y - m_sprite.rcPadding.height - m_rcUVClip.y;
        m_rcVert.height = Mathf.Min( m_rcVert.height, ptSize.y - m_sprite.rcPadding.y - m_sprite.rcPadding.height );

        // 클리핑된 UV 계산
        Rect rcClipUV = EVDAZOMath.ConvertToTexCoords( m_rcVert, (int)( mainTexture.width * atlas.ptTexScale.x ), (int)( mainTexture.height * atlas.ptTexScale.y ) );
        // Clipped coordinates are shifted by the sprite's UV origin. width and height get the same
        // shift because they hold edges.
        m_rcClipUV.x = m_rcUVTex.x + rcClipUV.x;
        m_rcClipUV.y = m_rcUVTex.y + rcClipUV.y;
        m_rcClipUV.width = m_rcUVTex.x + rcClipUV.width;
        m_rcClipUV.height = m_rcUVTex.y + rcClipUV.height;

        // When MakePixelPerfect set the scale, this equals 1 / uvPixel size, which turns pixels
        // into fractions of the unit quad. Abs undoes the negative x scale that flip produces.
        Vector2 ptScreen = new Vector2( Mathf.Abs( 1f / cachedTransform.localScale.x * m_ptScale.x ), 1f / cachedTransform.localScale.y * m_ptScale.y );

        // v2Clip0 pairs the left edge with the top edge, and v2Clip1 pairs the right edge with the
        // bottom edge.
        Vector2 v2Clip0 = new Vector2( m_rcClipUV.x, m_rcClipUV.height );
        Vector2 v2Clip1 = new Vector2( m_rcClipUV.width, m_rcClipUV.y );

        // Vertices start from the bottom, at -1, and grow upward by the trimmed pixel amounts,
        // matching the 0..-1 quad that QUADELORImage uses.
        verts.Add( new Vector3( ptScreen.x * m_rcVert.x, -1f + ptScreen.y * m_rcVert.y, 0f ) );
        verts.Add( new Vector3( ptScreen.x * m_rcVert.width, -1f + ptScreen.y * m_rcVert.y, 0f ) );
        verts.Add( new Vector3( ptScreen.x * m_rcVert.width, -1f + ptScreen.y * m_rcVert.height, 0f ) );
        verts.Add( new Vector3( ptScreen.x * m_rcVert.x, -1f + ptScreen.y * m_rcVert.height, 0f ) );

        // UVs follow the vertex order above: bottom-left, bottom-right, top-right, top-left.
        uvs.Add( new Vector2( v2Clip0.x, v2Clip1.y ) );
        uvs.Add( v2Clip1 );
        uvs.Add( new Vector2( v2Clip1.x, v2Clip0.y ) );
        uvs.Add( v2Clip0 );

        Color32 col32 = colorResult;

        // All four corners share colorResult.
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

        // The pixel rect is rebuilt only when the sprite's UV rect changes and a main texture
        // exists. Without a texture, nothing is cached and the next call tries again.
        if ( null!=sprite &&
             m_rcUVTex != sprite.rcUV )
        {
            Texture2D tex = mainTexture;
            if ( null != tex )
            {
                m_rcUVTex = m_sprite.rcUV;
                m_rcUV = EVDAZOMath.ConvertToPixels( m_rcUVTex, (int)( tex.width * m_atlas.ptTexScale.x ), (int)( tex.height * m_atlas.ptTexScale.y ) );
                changed = true;
            }
        }
    }
}
