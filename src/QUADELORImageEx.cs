using UnityEngine;
using System;
using System.Collections.Generic;


/// <summary>
/// Widget that draws one atlas sprite as a mesh in one of four layouts. The sprite is found by name
/// in the atlas. UpdateUVs caches its UV rect in normalized and in pixel form. OnFill then
/// dispatches to the fill method chosen by type. Each fill method writes quads in local units of a
/// transform whose scale holds the widget's size in pixels. Setters that alter the output set
/// changed.
/// </summary>
[AddComponentMenu("SIX/UI/Image/ImageEx") ]
[ExecuteInEditMode]
public class QUADELORImageEx : QUADELORWidget
{
    /// <summary>
    /// Blend modes. Each value except Normal maps to a shader name in the shader setter. Total is a
    /// sentinel that OnStart uses to force that setter to run.
    /// </summary>
    public enum E_SHADER
    {
        Normal,
        Additive,
        SoftLight,
        Overlay,
        GrayScale,

        Total
    }

    /// <summary>
    /// Mesh layouts. Each value except Total indexes m_func. Total sizes that table, and as a type
    /// it makes OnFill draw nothing.
    /// </summary>
    public enum E_TYPE
    {
        Normal,
        Slice,
        Pattern,
        Center,

        Total
    }

    [SerializeField] EVDAZOAtlas m_atlas;
    [SerializeField] String m_strSpriteName;
    /// <summary>
    /// Sprite UV rect in pixels. UpdateUVs derives it from m_rcUVTex and the atlas texture size
    /// scaled by ptTexScale. MakePixelPerfect and the slice fills read it.
    /// </summary>
    [SerializeField] Rect m_rcUV;
    /// <summary>
    /// Sprite UV rect in normalized texture coordinates, copied from the sprite's rcUV. UpdateUVs
    /// compares against it to skip work when the sprite's rect is unchanged.
    /// </summary>
    [SerializeField] Rect m_rcUVTex;
    /// <summary>
    /// Layout of the Center fill in pixels: x and y are the left and top sizes, width and height
    /// the middle size.
    /// </summary>
    [SerializeField] Rect m_rcCenter;
    /// <summary>
    /// Only width and height are read, as the Pattern layout's total area in pixels.
    /// </summary>
    [SerializeField] Rect m_rcPattern;
    /// <summary>
    /// Extra pixels added between neighbouring tiles of the Pattern layout.
    /// </summary>
    [SerializeField] Vector2 m_ptGapPattern = Vector2.zero;
    /// <summary>
    /// Cached sprite. m_IsSetSprite is true only when the sprite getter found this sprite in the
    /// atlas itself.
    /// </summary>
    EVDAZOAtlas.Sprite m_sprite;
    Boolean m_IsSetSprite;
    [SerializeField] E_SHADER m_eShader;
    [SerializeField] E_TYPE m_eType;

    /// <summary>
    /// User scale that MakePixelPerfect multiplies onto the pixel size.
    /// </summary>
    Vector2 m_ptScale = Vector2.one;

    /// <summary>
    /// When set, MakePixelPerfect makes the x scale negative and rect mirrors the x position.
    /// </summary>
    [SerializeField] Boolean m_IsFlip;

    Vector3 m_vScale = Vector2.zero;

    
    /// <summary>
    /// Signature shared by the four fill methods. Each appends four vertices, four UVs and four
    /// colors per quad.
    /// </summary>
    delegate void OnFillFunc( List<Vector3> verts, List<Vector2> uvs, List<Color32> cols  );
    /// <summary>
    /// Dispatch table indexed by E_TYPE. Awake fills it, and OnUpdate fills it again on each
    /// edit-mode update. OnFill draws nothing while a slot is null.
    /// </summary>
    OnFillFunc[] m_func = new OnFillFunc[ (int)E_TYPE.Total ];


    //===============================================================================================================
    // properties
    //===============================================================================================================

    public EVDAZOAtlas atlas
    {
        get { return m_atlas; }
        set
        {
            // Only a different atlas does any work; reassigning the same atlas leaves material and
            // sprite untouched.
            if( value != m_atlas )
            {
                m_atlas = value;
                // A null atlas also clears the material.
                material = ( null == m_atlas ) ? null : m_atlas.material;

                // With no sprite name yet, the first sprite of the new atlas is taken. The sprite
                // setter stores it in m_sprite, so its name can be read back on the next line.
                if( String.IsNullOrEmpty( m_strSpriteName )
                    && null != m_atlas && 0 < m_atlas.listSprite.Count )
                {
                    sprite = m_atlas.listSprite[ 0 ];
                    m_strSpriteName = m_sprite.strName;
                }

                if( !String.IsNullOrEmpty( m_strSpriteName ) )
                {
                    // The name is cleared before being reassigned because spriteName ignores a
                    // value equal to the current name. This forces a lookup in the new atlas and a
                    // UV update.
                    String strTemp = m_strSpriteName;
                    m_strSpriteName = String.Empty;
                    spriteName = strTemp;
                }
            }
        }
    }

    public String spriteName
    {
        get { return m_strSpriteName; }
        set
        {
            // An empty value clears name and sprite only if a name was set, so repeated clears do
            // not mark the widget changed.
            if( String.IsNullOrEmpty( value ) )
            {
                if( String.IsNullOrEmpty( m_strSpriteName ) ) return;
                    
                m_strSpriteName = String.Empty;
                sprite = null;
                changed = true;
            }
            else if( String.IsNullOrEmpty( m_strSpriteName ) || !m_strSpriteName.Equals( value ) )
            {
                // A new name is looked up at once. Without an atlas the sprite stays null, but the
                // name is kept, and the atlas setter looks it up later.
                m_strSpriteName = value;
                sprite = null != m_atlas ? m_atlas.GetSprite( m_strSpriteName ) : null;
                changed = true;

                // UVs are refreshed only when the lookup succeeded, so an unknown name leaves the
                // old UV rects in place.
                if( null != m_sprite ) UpdateUVs();
            }
        }
    }


    public EVDAZOAtlas.Sprite sprite
    {
        get
        {
            // A sprite that was assigned rather than found is dropped here. So the getter returns
            // only a sprite looked up by name, or null when the atlas or name is missing. Code
            // reading m_sprite directly still sees an assigned value until the next get.
            if( !m_IsSetSprite ) m_sprite = null;
            if( null == m_sprite && null != m_atlas && !String.IsNullOrEmpty( m_strSpriteName ) )
            {
                m_sprite = m_atlas.GetSprite( m_strSpriteName );
                // A successful lookup marks the widget changed and keeps the sprite cached until
                // the setter runs again.
                if( null != m_sprite )
                {
                    m_IsSetSprite = true;
                    changed = true;
                }
            }
            return m_sprite;
        }
        set
        {
            m_sprite = value;
            // Clearing the flag makes the next get redo the lookup by name.
            m_IsSetSprite = false;
        }
    }


    //----------------------------------------------------------------------------
    //
    // @brief   스케일 프로퍼티
    //
    //----------------------------------------------------------------------------

    public Vector2 scale
    {
        get { return m_ptScale; }
        set 
        { 
            if( m_ptScale != value )
            {
                m_ptScale = value;
                MakePixelPerfect();
            }
        }
    }

    //----------------------------------------------------------------------------
    //
    // @brief   플립 프로퍼티
    //
    //----------------------------------------------------------------------------

    public Boolean flip
    {
        get { return m_IsFlip; }
        set 
        { 
            if( m_IsFlip != value )
            {
                m_IsFlip = value;
                MakePixelPerfect();
            }
        }
    }

    //----------------------------------------------------------------------------
    //
    // @biref   쉐이더 프로퍼티
    //
    //----------------------------------------------------------------------------

    public E_SHADER shader
    {
        get { return m_eShader; }
        set
        {
            if( m_eShader != value )
            {
                // The old instance is kept for the panel check below. m_matInst starts null, which
                // is also what Normal ends with.
                Material matOld = m_matInst;
                String strShader = String.Empty;
                m_matInst = null;
                m_eShader = value;
                switch( m_eShader )
                {
                case E_SHADER.Normal:
                    break;
                case E_SHADER.Additive:
                    strShader = "EVDAZO/Additive";
                    break;
                case E_SHADER.SoftLight:
                    strShader = "EVDAZO/SoftLight";
                    break;
                case E_SHADER.Overlay:
                    strShader = "EVDAZO/Overlay";
                    break;
                case E_SHADER.GrayScale:
                    strShader = "EVDAZO/GrayScale";
                    break;
                }

                // Without an atlas no instance is made and the panel is not touched, so m_matInst
                // stays null.
                if( null != m_atlas )
                {
                    if( !String.IsNullOrEmpty( strShader ) )
                    {
                        Shader shader;
                        // If the shader cannot be found, m_matInst stays null, as for Normal.
                        if( null != ( shader = Shader.Find( strShader ) ) )
                        {
                            m_matInst = m_atlas.GetMaterial( shader, null );
                        }
                    }

                    // This runs when the instance actually changed and the widget is on a panel.
                    // The widget is removed while m_matInst briefly holds the old instance, so
                    // RemoveWidget sees the material the widget had before. Then the new instance
                    // is put back and m_uiPanel is cleared.
                    if( matOld != m_matInst && null != m_uiPanel )
                    {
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

    //----------------------------------------------------------------------------
    //
    // @brief   출력 타입 프로퍼티
    //
    //----------------------------------------------------------------------------

    public E_TYPE type
    {
        get { return m_eType; }
        set
        {
            if( m_eType != value )
            {
                m_eType = value;
                changed = true;
            }
        }
    }


    //----------------------------------------------------------------------------
    //
    // @brief   uv 프로퍼티
    //
    //----------------------------------------------------------------------------

    public Rect uv 
    {
        get { return m_rcUVTex; }
        set { m_rcUVTex = value; }
    }

    //----------------------------------------------------------------------------
    //
    // @brief   픽셀단위 uv 프로퍼티
    //
    //----------------------------------------------------------------------------

    public Rect uvPixel
    {
        get { return m_rcUV; }
        set { m_rcUV = value; }
    }

    //----------------------------------------------------------------------------
    //
    // @brief   9분할 center 프로퍼티
    //
    //----------------------------------------------------------------------------

    public Rect rcCenter 
    {
        get { return m_rcCenter; }
        set
        { 
            if( m_rcCenter != value )
            {
                m_rcCenter = value;
                changed = true;
            }
        }
    }

    //----------------------------------------------------------------------------
    //
    // @brief   rect 프로퍼티
    //
    //----------------------------------------------------------------------------

    public override Rect rect 
    { 
        get 
        {
            // Size is relativeSize times lossy scale. The x scale is taken as absolute because
            // flip makes it negative.
            Vector2 ptRelativeSize = relativeSize;
            Vector2 ptOffset = offset;
            m_rcWidget.width = ptRelativeSize.x * Mathf.Abs( cachedTransform.lossyScale.x );
            m_rcWidget.height = ptRelativeSize.y * cachedTransform.lossyScale.y;

            // Flip mirrors the rect about the transform's x. Example: width 100 and offset.x 0
            // give x = position unflipped and position - 100 flipped; with offset.x -0.5 both give
            // position - 50.
            if( m_IsFlip )
            {
                m_rcWidget.x = cachedTransform.position.x - m_rcWidget.width * ( 1.0f + ptOffset.x );
            }
            else
            {
                m_rcWidget.x = cachedTransform.position.x + m_rcWidget.width * ptOffset.x;
            }
            // offset.y 0 gives y = position.y - height, placing the rect fully below the
            // transform.
            m_rcWidget.y = cachedTransform.position.y - m_rcWidget.height * ( 1.0f - ptOffset.y );

            // All four values are rounded to whole units.
            m_rcWidget.x = Mathf.Round( m_rcWidget.x );
            m_rcWidget.y = Mathf.Round( m_rcWidget.y );
            m_rcWidget.width = Mathf.Round( m_rcWidget.width );
            m_rcWidget.height = Mathf.Round( m_rcWidget.height );

            return m_rcWidget;
        }
    }

    //----------------------------------------------------------------------------
    //
    // @brief   pattern 사이즈 프로퍼티
    //
    //----------------------------------------------------------------------------

    public Vector2 areaPattern 
    {
        get { return new Vector2( m_rcPattern.width, m_rcPattern.height ); }
        set 
        {
            // Only the size is compared and set; x and y of the pattern rect are kept.
            if( m_rcPattern.width == value.x && m_rcPattern.height == value.y ) return;
            m_rcPattern.width = value.x;
            m_rcPattern.height = value.y;
            changed = true;
        }
    }

    //----------------------------------------------------------------------------
    //
    // @brief   pattern 간격 프로퍼티
    //
    //----------------------------------------------------------------------------

    public Vector2 gapPattern 
    {
        get { return m_ptGapPattern; }
        set
        {
            if( m_ptGapPattern != value )
            {
                m_ptGapPattern = value;
                changed = true;
            }
        }
    }

    //----------------------------------------------------------------------------
    //
    // @brief   pattern rect 프로퍼티
    //
    //----------------------------------------------------------------------------

    public Rect rcAreaPattern
    {
        get { return m_rcPattern; }
        set 
        {
            if( m_rcPattern != value )
            {
                m_rcPattern = value;
                changed = true;
            }
        }            
    }

    //----------------------------------------------------------------------------
    //
    // @brief   상대 사이즈 프로퍼티
    //
    //----------------------------------------------------------------------------

    public override Vector2 relativeSize
    {
        get
        {
            // In Pattern mode the size comes from the pattern area, divided by local scale because
            // rect multiplies relativeSize by the scale again. Example: an area 300 wide with
            // local scale 50 gives 6.
            if( E_TYPE.Pattern == m_eType )
            {
                Vector2 ptRelativeSize = Vector2.zero;
                ptRelativeSize.x = m_rcPattern.width / cachedTransform.localScale.x;
                ptRelativeSize.y = m_rcPattern.height / cachedTransform.localScale.y;
                return ptRelativeSize;
            }
            return base.relativeSize; 
        }
    }

    //===============================================================================================================
    // override / implements
    //===============================================================================================================


    //----------------------------------------------------------------------------
    //
    // @brief   Awake 함수
    //
    //----------------------------------------------------------------------------

    public override void Awake() 
    {
        base.Awake();
        // Binds each E_TYPE slot to its fill method; Total has no slot.
        m_func[(int)E_TYPE.Normal] = new OnFillFunc( OnFillNormal );
        m_func[(int)E_TYPE.Slice] = new OnFillFunc( OnFillSlice );
        m_func[(int)E_TYPE.Pattern] = new OnFillFunc( OnFillPattern );
        m_func[(int)E_TYPE.Center] = new OnFillFunc( OnFillCenter );
    }


    /// <summary>
    /// Fills in a missing material and sprite from the atlas, and does nothing without one.
    /// UpdateUVs calls it first.
    /// </summary>
    protected void Init()
    {
        if( null != m_atlas )
        {
            if( null == material )
            {
                material = m_atlas.material;
            }

            // The getter has already tried the name lookup, so this branch runs only when that
            // lookup found nothing.
            if( null == sprite )
            {
                sprite = string.IsNullOrEmpty( m_strSpriteName ) ? null : m_atlas.GetSprite( m_strSpriteName );
            }
        }
    }

    //----------------------------------------------------------------------------
    //
    // @brief   pivot offset 프로퍼티
    //
    //----------------------------------------------------------------------------

    public override Vector2 pivotOffset 
    {
        get 
        {
            // Forces the lookup so m_sprite is current before it is read directly below.
            if( null == sprite && null != m_atlas && !String.IsNullOrEmpty( m_strSpriteName ) )
            {
                sprite = m_atlas.GetSprite( m_strSpriteName );
            }
            
            Vector2 ptPivotOffset = Vector2.zero;
            if( null != m_sprite )
            {
                // Full sprite size includes the trimmed padding on both sides. Example: left
                // padding 2, right padding 2 and pixel width 10 give 14. With offset.x -0.5 the x
                // pivot is (2 - 14 * 0.5) / 10 = -0.5, in units of the pixel width.
                Vector2 ptSize = Vector2.zero;
                ptSize.x = m_sprite.rcPadding.x + uvPixel.width + m_sprite.rcPadding.width;
                ptSize.y = m_sprite.rcPadding.y + uvPixel.height + m_sprite.rcPadding.height;

                ptPivotOffset.x = ( m_sprite.rcPadding.x - ptSize.x * -offset.x ) / uvPixel.width;
                // y uses top padding and offset.y, and the result is negated because the fill
                // methods place quads below the origin.
                ptPivotOffset.y = -( m_sprite.rcPadding.y - ptSize.y * offset.y ) / uvPixel.height;
            }
            return ptPivotOffset;
        }
    }

    //----------------------------------------------------------------------------
    //
    // @brief   Start 함수
    //
    //----------------------------------------------------------------------------

    protected override void OnStart()
    {
        m_vScale = cachedTransform.lossyScale;

        // Without an atlas, neither the UVs nor the shader material are set up here.
        if( null != m_atlas )
        {

            UpdateUVs();

            if( m_eShader != E_SHADER.Total )
            {
                // Setting m_eShader to Total first makes the shader setter see a different value.
                // The setter then runs and builds the instance for the serialized shader.
                E_SHADER eShader = m_eShader;
                m_eShader = E_SHADER.Total;
                shader = eShader;
            }
        }
    }

    //----------------------------------------------------------------------------
    //
    // @brief   Update 함수
    //
    //----------------------------------------------------------------------------

    public override bool OnUpdate() 
    {
        Boolean IsChange = false;
        // Outside play mode, UVs are recomputed and the dispatch table rebuilt on every update, so
        // edits made in the editor are picked up.
        if( !m_IsPlayMode )
        {
            UpdateUVs();
            m_func[(int)E_TYPE.Normal] = new OnFillFunc( OnFillNormal );
            m_func[(int)E_TYPE.Slice] = new OnFillFunc( OnFillSlice );
            m_func[(int)E_TYPE.Pattern] = new OnFillFunc( OnFillPattern );
            m_func[(int)E_TYPE.Center] = new OnFillFunc( OnFillCenter );
        }
        // Always returns false.
        return IsChange;
    }

    //----------------------------------------------------------------------------
    //
    // @brief   make pixel perfect
    //
    //----------------------------------------------------------------------------

    public override void MakePixelPerfect()
    {
        // Does nothing until m_sprite is set.
        if( null != m_sprite )
        {
            // Sets local scale to the sprite's pixel size times scale, negating x for flip.
            // Example: pixel UV 64 by 32, scale (2, 1) and flip give (-128, 32, 1). The transform
            // must have a parent, since its scale is read.
            Vector3 ptScale = cachedTransform.localScale;
            Vector3 ptParentScale = cachedTransform.parent.localScale;
            ptParentScale.x = ( 0.00001f < Mathf.Abs( ptParentScale.x ) ) ? ptParentScale.x : 1.0f;
            ptParentScale.y = ( 0.00001f < Mathf.Abs( ptParentScale.y ) ) ? ptParentScale.y : 1.0f;

            ptScale.x = m_rcUV.width * m_ptScale.x * ( m_IsFlip ? -1.0f : 1.0f );
            ptScale.y = m_rcUV.height * m_ptScale.y;
            ptScale.z = 1.0f;
            cachedTransform.localScale = ptScale;
        }
    }

    //----------------------------------------------------------------------------
    //
    // @brief   make pixel perfect parent
    //
    //----------------------------------------------------------------------------

    public void MakePixelPerfectParent()
    {
        // Like MakePixelPerfect, but divides by the parent's scale so the size is the pixel size
        // once the parent's scale is applied. A parent scale within 0.00001 of zero counts as 1.
        // Example: width 64 with parent x scale 2 gives local x 32.
        if( null != m_sprite )
        {
            Vector3 ptScale = cachedTransform.localScale;
            Vector3 ptParentScale = cachedTransform.parent.localScale;
            ptParentScale.x = ( 0.00001f < Mathf.Abs( ptParentScale.x ) ) ? ptParentScale.x : 1.0f;
            ptParentScale.y = ( 0.00001f < Mathf.Abs( ptParentScale.y ) ) ? ptParentScale.y : 1.0f;

            ptScale.x = m_rcUV.width / ptParentScale.x * m_ptScale.x * ( m_IsFlip ? -1.0f : 1.0f );
            ptScale.y = m_rcUV.height / ptParentScale.y * m_ptScale.y;
            ptScale.z = 1.0f;
            cachedTransform.localScale = ptScale;
        }        
    }

    //----------------------------------------------------------------------------
    //
    // @brief   on fill
    //
    //----------------------------------------------------------------------------

    public override void OnFill( List<Vector3> verts, List<Vector2> uvs, List<Color32> cols )
    {
        // Nothing is drawn without a sprite, with type Total, or before Awake has filled the
        // table. Reading sprite here also runs the name lookup.
        if( null == sprite || E_TYPE.Total == m_eType || null == m_func[(int)m_eType] ) return;
        m_func[(int)m_eType]( verts, uvs, cols );
    }


    public virtual void UpdateUVs() 
    {
        Init();

        if( null != sprite )
        {
            // Work is skipped while the cached rect equals the sprite's, so repeated calls are
            // cheap; a changed rect marks the widget changed.
            if( m_rcUVTex != sprite.rcUV )
            {
                Texture2D texMain = mainTexture;
                // Without a main texture nothing is cached, so the comparison differs again and
                // the next call retries.
                if ( null != texMain )
                {
                    m_rcUVTex = m_sprite.rcUV;
                    // The pixel rect uses the texture size scaled by the atlas's ptTexScale,
                    // truncated to whole pixels.
                    m_rcUV = EVDAZOMath.ConvertToPixels( m_rcUVTex, (int)( texMain.width * atlas.ptTexScale.x ), (int)( texMain.height * atlas.ptTexScale.y ) );
                    changed = true;
                }
            }
        }
    }

    //===============================================================================================================
    // private function
    //===============================================================================================================

    //----------------------------------------------------------------------------
    //
    // @brief   normal, unit size * scale, draw image
    //
    //----------------------------------------------------------------------------

    void OnFillNormal( List<Vector3> verts, List<Vector2> uvs, List<Color32> cols )
    {
        Vector2 ptHalfTexelMin = new Vector2( m_rcUVTex.xMin, m_rcUVTex.yMin );
        Vector2 ptHalfTexelMax = new Vector2( m_rcUVTex.xMax, m_rcUVTex.yMax );

        // One quad from (0,0) to (1,-1), which the transform's scale turns into pixel size.
        // Vertices run top left, top right, bottom right, bottom left.
        verts.Add( new Vector3( 0.0f, 0.0f, 0.0f ) );
        verts.Add( new Vector3( 1.0f, 0.0f, 0.0f ) );
        verts.Add( new Vector3( 1.0f, -1.0f, 0.0f ) );
        verts.Add( new Vector3( 0.0f, -1.0f, 0.0f ) );

        // Top vertices take yMax because texture v grows upward while the quad grows downward.
        uvs.Add( new Vector2( ptHalfTexelMin.x, ptHalfTexelMax.y ) );
        uvs.Add( ptHalfTexelMax );
        uvs.Add( new Vector2( ptHalfTexelMax.x, ptHalfTexelMin.y ) );
        uvs.Add( ptHalfTexelMin );

        Color32 col = colorResult;
        cols.Add( col );
        cols.Add( col );
        cols.Add( col );
        cols.Add( col );
    }

    //----------------------------------------------------------------------------
    //
    // @brief   slice
    //
    //----------------------------------------------------------------------------

    void OnFillSlice( List<Vector3> verts, List<Vector2> uvs, List<Color32> cols )
    {
        // Local scale holds the widget size in pixels, so multiplying by ptUnitSize turns a pixel
        // distance into the quad's local 0 to 1 range.
        Vector3 ptWidgetSize = cachedTransform.localScale;
        Vector2 ptUnitSize = new Vector2( 1.0f / ptWidgetSize.x, 1.0f / ptWidgetSize.y );
        Rect rcSpriteBorder = sprite.rcBorder;
        // The border in pixels is used as: x left, y top, width right, height bottom.
        Rect rcBorder = EVDAZOMath.ConvertToPixels(
            rcSpriteBorder,
            (int)( mainTexture.width * atlas.ptTexScale.x ),
            (int)( mainTexture.height * atlas.ptTexScale.y ) );

        Rect rcPos = new Rect();
        Rect rcUV = new Rect();

        // rcWorld holds the left and top border sizes plus the center size that remains. Example:
        // width 100 with borders 10 and 10 gives a center 80 wide.
        Rect rcWorld = new Rect();
        rcWorld.x = rcBorder.x;
        rcWorld.y = rcBorder.y;
        rcWorld.width = ptWidgetSize.x - ( rcBorder.x + rcBorder.width );
        rcWorld.height = ptWidgetSize.y - ( rcBorder.y + rcBorder.height );

        Vector3 ptLeftTop = Vector3.zero;
        Vector3 ptSize = Vector3.zero;
        Vector3 ptUVLeftTop = Vector3.zero;
        Vector3 ptUVSize = Vector3.zero;
        Color32 col = colorResult;

        ptLeftTop.y = 0.0f;
        // The UV walk starts half a pixel in.
        ptUVLeftTop.y = 0.5f;

        // Three rows by three columns give nine quads, 36 vertices in all.
        for( int y = 0; y < 3; y++ )
        {
            switch( y )
            {
                case 0:
                    ptSize.y = rcWorld.y;
                    ptUVSize.y = rcBorder.y;
                    break;

                case 1:
                    ptSize.y = rcWorld.height;
                    // UV sizes add up to the pixel height minus half a pixel, keeping samples half
                    // a pixel inside each edge. Example: height 32 with borders 8 and 8 gives rows
                    // 0.5 to 8.5, 8.5 to 24, and 24 to 31.5.
                    ptUVSize.y = m_rcUV.height - ( rcBorder.y + rcBorder.height + 0.5f );
                    break;

                case 2:
                    // The remainder equals the bottom border, computed so the three rows sum
                    // exactly to the widget height.
                    ptSize.y = ptWidgetSize.y - rcWorld.height - rcWorld.y;
                    ptUVSize.y = rcBorder.height - 0.5f;
                    break;
            }

            ptLeftTop.x = 0.0f;
            ptUVLeftTop.x = 0.5f;

            for( int x = 0; x < 3; x++ )
            {
                switch( x )
                {
                    case 0:
                        ptSize.x = rcWorld.x;
                        ptUVSize.x = rcBorder.x;
                        break;

                    case 1:
                        ptSize.x = rcWorld.width;
                        ptUVSize.x = m_rcUV.width - ( rcBorder.x + rcBorder.width + 0.5f );
                        break;

                    case 2:
                        ptSize.x = ptWidgetSize.x - rcWorld.width - rcWorld.x;
                        ptUVSize.x = rcBorder.width - 0.5f;
                        break;
                }

                // rcPos.width and rcPos.height hold the right and bottom edges, not sizes.
                // Example: with width 100 and borders 10, the x edges are 0, 0.1, 0.9 and 1.
                rcPos.x = ptLeftTop.x * ptUnitSize.x;
                rcPos.y = ptLeftTop.y * ptUnitSize.y;
                rcPos.width = ( ptLeftTop.x + ptSize.x ) * ptUnitSize.x;
                rcPos.height = ( ptLeftTop.y + ptSize.y ) * ptUnitSize.y;

                verts.Add( new Vector3( rcPos.x, -rcPos.y, 0.0f ) );
                verts.Add( new Vector3( rcPos.width, -rcPos.y, 0.0f ) );
                verts.Add( new Vector3( rcPos.width, -rcPos.height, 0.0f ) );
                verts.Add( new Vector3( rcPos.x, -rcPos.height, 0.0f ) );

                // rcUV likewise holds start and end fractions of the pixel UV rect.
                rcUV.x = ( ptUVLeftTop.x / m_rcUV.width );
                rcUV.y = ( ptUVLeftTop.y / m_rcUV.height );
                rcUV.width = ( ( ptUVLeftTop.x + ptUVSize.x ) / m_rcUV.width );
                rcUV.height = ( ( ptUVLeftTop.y + ptUVSize.y ) / m_rcUV.height );

                // Min takes the bottom fraction and max the top one because v runs opposite to the
                // row order. The fractions are then mapped into the sprite's normalized UV rect.
                Vector2 ptHalfTexelMin = new Vector2( m_rcUVTex.x + m_rcUVTex.width * rcUV.x, m_rcUVTex.y + m_rcUVTex.height * rcUV.height );
                Vector2 ptHalfTexelMax = new Vector2( m_rcUVTex.x + m_rcUVTex.width * rcUV.width, m_rcUVTex.y + m_rcUVTex.height * rcUV.y );

                uvs.Add( new Vector2( ptHalfTexelMin.x, ptHalfTexelMax.y ) );
                uvs.Add( ptHalfTexelMax );
                uvs.Add( new Vector2( ptHalfTexelMax.x, ptHalfTexelMin.y ) );
                uvs.Add( ptHalfTexelMin );

                cols.Add( col );
                cols.Add( col );
                cols.Add( col );
                cols.Add( col );

                // Both cursors advance together, so cells stay adjacent in position and in
                // texture.
                ptLeftTop.x += ptSize.x;
                ptUVLeftTop.x += ptUVSize.x;
            }

            ptLeftTop.y += ptSize.y;
            ptUVLeftTop.y += ptUVSize.y;
        }
    }

    //----------------------------------------------------------------------------
    //
    // @brief   pattern
    //
    //----------------------------------------------------------------------------

    void OnFillPattern( List<Vector3> verts, List<Vector2> uvs, List<Color32> cols )
    {
        Color32 col = colorResult;

        // The tile step in pixels is gap plus tile size (local scale) minus half a pixel, so with
        // zero gap neighbouring tiles overlap by half a pixel.
        Vector2 ptBlank = new Vector2( ( m_ptGapPattern.x + cachedTransform.localScale.x - 0.5f ), ( m_ptGapPattern.y + cachedTransform.localScale.y - 0.5f ) );
        // Counts whole tiles that fit, then the leftover. Example: area 100, tile 30 and gap 0
        // give step 29.5, 3 whole tiles and 11.5 left over.
        int XCnt = (int)( m_rcPattern.width / ptBlank.x );
        int YCnt = (int)( m_rcPattern.height / ptBlank.y );
        Vector2 ptRes = new Vector2( m_rcPattern.width - XCnt * ptBlank.x, m_rcPattern.height - YCnt * ptBlank.y );
        Vector2 ptUnit = new Vector2( 1.0f / cachedTransform.localScale.x, 1.0f / cachedTransform.localScale.y );
        Vector2 ptImgSize = new Vector2( cachedTransform.localScale.x, cachedTransform.localScale.y );

        Vector2 ptSize;
        Rect rcUV = uv;
        Vector2 uvMin = new Vector2( rcUV.xMin + 0.5f / mainTexture.width, rcUV.yMin );
        Vector2 uvMax = new Vector2( rcUV.xMax - 1.0f / mainTexture.width, rcUV.yMax );

        Vector2 ptResUV = Vector2.zero;

        // A leftover above 0.00001 adds a partial tile in that direction, so the example above
        // draws four columns.
        XCnt += ( 0.00001f < ptRes.x ) ? 1 : 0;
        YCnt += ( 0.00001f < ptRes.y ) ? 1 : 0;

        // A partial tile keeps the left and top part of the image, scaled by the covered fraction.
        // Example: 11.5 of 30 ends 11.5 / 30 of the UV width after xMin.
        ptResUV.x = rcUV.xMin + Mathf.Min( ptImgSize.x, ptRes.x ) * uv.width / ptImgSize.x;
        ptResUV.y = rcUV.yMax - Mathf.Min( ptImgSize.y, ptRes.y ) * uv.height / ptImgSize.y;

        for( int y = 0; y < YCnt; y++ )
        {
            // Only the last row may be partial; its bottom UV is raised to cut the tile.
            if( ( ( y + 1 ) == YCnt ) && 0.0f < ptRes.y )
            {
                ptSize.y = Mathf.Min( ptImgSize.y, ptRes.y );
                uvMin.y = ptResUV.y;
            }
            else
            {
                ptSize.y = ptImgSize.y;
                uvMin.y = rcUV.yMin;
            }

            for( int x = 0; x < XCnt; x++ )
            {
                // Likewise only the last column may be partial, with its right UV pulled in.
                if( ( ( x + 1 ) == XCnt ) && 0.00001f < ptRes.x )
                {
                    ptSize.x = Mathf.Min( ptImgSize.x, ptRes.x );
                    uvMax.x = ptResUV.x;
                }
                else
                {
                    ptSize.x = ptImgSize.x;
                    uvMax.x = rcUV.xMax;
                }


                // Each tile starts at its index times the step and spans its own size. ptUnit
                // converts this to local units, with y going downward.
                verts.Add( new Vector3( x * ptBlank.x * ptUnit.x, -y * ptBlank.y * ptUnit.y, 0.0f ) );
                verts.Add( new Vector3( ( x * ptBlank.x + ptSize.x ) * ptUnit.x, -y * ptBlank.y *ptUnit.y, 0.0f ) );
                verts.Add( new Vector3( ( x * ptBlank.x + ptSize.x ) * ptUnit.x, -( y * ptBlank.y + ptSize.y ) *ptUnit.y, 0.0f ) );
                verts.Add( new Vector3( x * ptBlank.x * ptUnit.x, -( y * ptBlank.y + ptSize.y ) *ptUnit.y, 0.0f ) );

                uvs.Add( new Vector2( uvMin.x, uvMax.y ) );
                uvs.Add( uvMax );
                uvs.Add( new Vector2( uvMax.x, uvMin.y ) );
                uvs.Add( uvMin );

                cols.Add( col );
                cols.Add( col );
                cols.Add( col );
                cols.Add( col );
            }
        }
    }

    //----------------------------------------------------------------------------
    //
    // @brief   on fill center
    //
    //----------------------------------------------------------------------------

    void OnFillCenter( List<Vector3> verts, List<Vector2> uvs, List<Color32> cols )
    {
        Vector3 ptWidgetSize = cachedTransform.localScale;
        Vector2 ptUnitSize = new Vector2( 1.0f / ptWidgetSize.x, 1.0f / ptWidgetSize.y );
        Rect rcSpriteBorder = sprite.rcBorder;
        Rect rcBorder = EVDAZOMath.ConvertToPixels(
            rcSpriteBorder,
            (int)( mainTexture.width * atlas.ptTexScale.x ),
            (int)( mainTexture.height * atlas.ptTexScale.y ) );

        Rect rcPos = new Rect();
        Rect rcUV = new Rect();

        // Unlike the slice fill, cell sizes come from m_rcCenter rather than the sprite border;
        // the border still sets the UV split.
        Rect rcWorld = m_rcCenter;

        Vector3 ptLeftTop = Vector3.zero;
        Vector3 ptSize = Vector3.zero;
        Vector3 ptUVLeftTop = Vector3.zero;
        Vector3 ptUVSize = Vector3.zero;
        Color32 col = colorResult;

        // x and y are clamped to at least zero; width and height are capped at the offset plus the
        // widget size.
        rcWorld.x = Mathf.Max( 0.0f, rcWorld.x );
        rcWorld.y = Mathf.Max( 0.0f, rcWorld.y );
        rcWorld.width = Mathf.Min( ( rcWorld.x + ptWidgetSize.x ), rcWorld.width );
        rcWorld.height = Mathf.Min( ( rcWorld.y + ptWidgetSize.y ), rcWorld.height );

        ptLeftTop.y = 0.0f;
        ptUVLeftTop.y = 0.5f;

        for( int y = 0; y < 3; y++ )
        {
            switch( y )
            {
                case 0:
                    ptSize.y = rcWorld.y;
                    ptUVSize.y = rcBorder.y;
                    break;

                case 1:
                    ptSize.y = rcWorld.height;
                    ptUVSize.y = m_rcUV.height - ( rcBorder.y + rcBorder.height + 0.5f );
                    break;

                case 2:
                    ptSize.y = ptWidgetSize.y - rcWorld.height - rcWorld.y;
                    ptUVSize.y = rcBorder.height - 0.5f;
                    break;
            }

            ptLeftTop.x = 0.0f;
            ptUVLeftTop.x = 0.5f;

            for( int x = 0; x < 3; x++ )
            {
                switch( x )
                {
                    case 0:
                        ptSize.x = rcWorld.x;
                        ptUVSize.x = rcBorder.x;
                        break;

                    case 1:
                        ptSize.x = rcWorld.width;
                        ptUVSize.x = m_rcUV.width - ( rcBorder.x + rcBorder.width + 0.5f );
                        break;

                    case 2:
                        ptSize.x = ptWidgetSize.x - rcWorld.width - rcWorld.x;
                        ptUVSize.x = rcBorder.width - 0.5f;
                        break;
                }

                rcPos.x = ptLeftTop.x * ptUnitSize.x;
                rcPos.y = ptLeftTop.y * ptUnitSize.y;
                rcPos.width = ( ptLeftTop.x + ptSize.x ) * ptUnitSize.x;
                rcPos.height = ( ptLeftTop.y + ptSize.y ) * ptUnitSize.y;

                rcUV.x = ( ptUVLeftTop.x / m_rcUV.width );
                rcUV.y = ( ptUVLeftTop.y / m_rcUV.height );
                rcUV.width = ( ( ptUVLeftTop.x + ptUVSize.x ) / m_rcUV.width );
                rcUV.height = ( ( ptUVLeftTop.y + ptUVSize.y ) / m_rcUV.height );

                Vector2 ptHalfTexelMin = new Vector2( m_rcUVTex.x + m_rcUVTex.width * rcUV.x, m_rcUVTex.y + m_rcUVTex.height * rcUV.height );
                Vector2 ptHalfTexelMax = new Vector2( m_rcUVTex.x + m_rcUVTex.width * rcUV.width, m_rcUVTex.y + m_rcUVTex.height * rcUV.y );

                // The center cell is skipped, leaving eight quads around an open middle. The
                // cursors still advance past it, so the outer cells keep their places.
                if( 1 != x || 1 != y )
                {
                    verts.Add( new Vector3( rcPos.x, -rcPos.y, 0.0f ) );
                    verts.Add( new Vector3( rcPos.width, -rcPos.y, 0.0f ) );
                    verts.Add( new Vector3( rcPos.width, -rcPos.height, 0.0f ) );
                    verts.Add( new Vector3( rcPos.x, -rcPos.height, 0.0f ) );

                    uvs.Add( new Vector2( ptHalfTexelMin.x, ptHalfTexelMax.y ) );
                    uvs.Add( ptHalfTexelMax );
                    uvs.Add( new Vector2( ptHalfTexelMax.x, ptHalfTexelMin.y ) );
                    uvs.Add( ptHalfTexelMin );

                    cols.Add( col );
                    cols.Add( col );
                    cols.Add( col );
                    cols.Add( col );
                }

                ptLeftTop.x += ptSize.x;
                ptUVLeftTop.x += ptUVSize.x;
            }

            ptLeftTop.y += ptSize.y;
            ptUVLeftTop.y += ptUVSize.y;
        }
    }
}
