/*
 * Turns a SpriteRenderer's sprite into one quad of four vertices, UVs and colors that Fill appends
 * to shared lists, optionally swapping it for an atlas sprite whose name has one substring
 * replaced. Setting the renderer or atlas resolves the sprite through spriteSR; a new sprite
 * refreshes bounds, pivot offset and UVs, and those steps and color changes set the owning layer's
 * changed flag. Update, called per frame, re-reads sprite and color, then asks HasChanged whether
 * that flag is set or the transform moved, recording the new transform when it is.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class EVDAZOLayerSRNode
{
    public bool     m_IsActive      = true;
    
    /// <summary>
    /// Owning layer whose changed flag is raised here when geometry, color or visibility differs;
    /// HasChanged reads it, so it must be set before Update runs.
    /// </summary>
    public EVDAZOLayerSpriteRenderer m_layerSR = null;
    /// <summary>
    /// Copied from the renderer each time the sprite changes, and 0 when no renderer is set.
    /// </summary>
    public int      m_nSortingOrder = 0;

    /// <summary>
    /// Pixel rectangle of the sprite in its texture; its size gives both the quad size and the
    /// scale of the pivot offset.
    /// </summary>
    Rect            m_rcUV      = Rect.zero;
    EVDAZOAtlas      m_atlas     = null;
    SpriteRenderer  m_spriteRenderer= null;
    Transform       m_tmCach    = null;
    
    /// <summary>
    /// Top-left corner of the quad in pixel units: the pivot offset times the rect size.
    /// </summary>
    Vector3         m_vRtpOffset= Vector3.zero;

    /// <summary>
    /// Parallel arrays: a sprite name containing m_strReplace[i] has that substring swapped for
    /// m_strReplaceType[i] before the atlas lookup, so the second array must be at least as long as
    /// the first.
    /// </summary>
    string[]        m_strReplace    = null;
    string[]        m_strReplaceType= null;

    string          m_strSelReplace     = null;
    string          m_strSelReplaceType = null;

    public struct S_Replace
    {
        public string   strReplace;
        public string   strReplaceType;
    }

    /// <summary>
    /// Chosen pair per original sprite name, misses included with null entries, so the array scan
    /// runs once per name.
    /// </summary>
    Dictionary<string, S_Replace> m_hashReplace = new Dictionary<string, S_Replace>();

    Sprite          m_sprite    = null;
    Sprite          m_spriteSR  = null;
    /// <summary>
    /// Renderer sprite that spriteSR last resolved; setting it to null forces the next read to look
    /// up again.
    /// </summary>
    Sprite          m_spriteSROld  = null;
    Vector2         m_ptOffset  = Vector2.zero;
    Color32         m_color     = new Color32(255, 255, 255, 255);

    /// <summary>
    /// Last renderer color seen, compared channel by channel to detect a change.
    /// </summary>
    Color           m_colorSprite;
    Bounds          m_bounds    = new Bounds();
    Rect            m_rcUVTex   = new Rect();
    Rect            m_rc        = Rect.zero;

    /// <summary>
    /// Transform snapshot from the last time HasChanged returned true.
    /// </summary>
    Vector3         m_vPos      = Vector3.zero;
    Quaternion      m_qRot;
    Vector3         m_vScale    = Vector3.zero;

    StringBuilder   m_sbSpriteName = new StringBuilder();

    public EVDAZOAtlas atlas
    {
        get { return m_atlas; }
        set
        {
            if (value != m_atlas) {
                m_atlas      = value;

                // Clearing the last resolved sprite makes spriteSR repeat the lookup in the new
                // atlas.
                m_spriteSROld = null;
                
                _ChangeSpriteRenderer ();
            }
        }
    }

    public Transform cachedTransform
    {
        get
        {
            if (null == m_tmCach && null != m_spriteRenderer) {
                m_tmCach = m_spriteRenderer.transform;
            }
            return m_tmCach;
        }
    }

    public SpriteRenderer spriteRenderer
    {
        set
        {
            if (m_spriteRenderer != value) {
                m_spriteRenderer = value;
                
                if (null != m_spriteRenderer) {
                    // The assigned renderer is switched off; this node still reads its sprite,
                    // color, sorting order and transform.
                    m_spriteRenderer.enabled = false;
                }
                
                _ChangeSpriteRenderer();
            }
        }
    }

    public string[] replace
    {
        get { return m_strReplace; }
        set
        {
            m_strReplace = value;
            
            // Forces spriteSR to resolve again with the new replacement list.
            m_spriteSROld   = null;
            sprite          = spriteSR;
        }
    }

    public string[] replaceType
    {
        get { return m_strReplaceType; }
        set
        {
            m_strReplaceType = value;

            m_spriteSROld   = null;
            sprite          = spriteSR;
        }
    }
    
    public Dictionary<string, S_Replace> hashReplace
    {
        get { return m_hashReplace; }
    }

    public Sprite spriteSR
    {
        get
        {
            if (null != m_spriteRenderer) {
                // Resolves only when the renderer's sprite differs from the last one resolved,
                // else returns the cached result. Example: sprite btn_red_on with the pair red to
                // blue looks up btn_blue_on; StringBuilder.Replace swaps every occurrence.
                if (m_spriteSROld != m_spriteRenderer.sprite) {
                    if (null != m_atlas) {
                        m_sbSpriteName.Length = 0;
                        m_sbSpriteName.Append((null != m_spriteRenderer.sprite) ? m_spriteRenderer.sprite.name : string.Empty);
                        _CheckSelReplace ();

                        if (!string.IsNullOrEmpty (m_strSelReplace) && !string.IsNullOrEmpty (m_strSelReplaceType)) {
                            m_spriteSR = m_atlas.GetSprite2D(m_sbSpriteName.Replace (m_strSelReplace, m_strSelReplaceType).ToString());
                        }
                        else {
                            m_spriteSR = m_atlas.GetSprite2D(m_sbSpriteName.ToString());
                        }
                    }
                    else {
                        // Without an atlas the renderer's own sprite is used and no replacement
                        // applies.
                        m_spriteSR = m_spriteRenderer.sprite;
                    }

                    m_spriteSROld = m_spriteRenderer.sprite;
                }

                return  m_spriteSR;
            }

            return null;
        }
    }

    public Sprite sprite
    {
        get
        {
            // The first read resolves lazily through the setter so bounds and UVs get computed.
            if (null == m_sprite && null != m_spriteRenderer) {
                sprite = spriteSR;
            }
            return m_sprite;
        }
        set
        {
            if (m_sprite != value) {
                m_sprite = value;
                m_nSortingOrder = (null != m_spriteRenderer) ? m_spriteRenderer.sortingOrder : 0;

                // Bounds run before UVs, and UpdateUVs recomputes the corner offset with the new
                // rect, so the final offset uses both new values.
                UpdateBounds();
                UpdateUVs();
            }
        }
    }

    public Color colorSprite
    {
        set
        {
            // Comparison and byte conversion use the renderer's current color; the cast truncates,
            // so 0.5 becomes 127.
            if (null != m_spriteRenderer) {
                if (m_colorSprite.r != m_spriteRenderer.color.r ||
                    m_colorSprite.g != m_spriteRenderer.color.g ||
                    m_colorSprite.b != m_spriteRenderer.color.b ||
                    m_colorSprite.a != m_spriteRenderer.color.a
                    ) {
                    m_colorSprite = m_spriteRenderer.color;

                    m_color.r = (byte)(m_colorSprite.r*255);
                    m_color.g = (byte)(m_colorSprite.g*255);
                    m_color.b = (byte)(m_colorSprite.b*255);
                    m_color.a = (byte)(m_colorSprite.a*255);

                    m_layerSR.changed = true;
                }
            }
        }
    }

	/// <summary>
	/// World-space rectangle of the renderer's bounds in x and y, built in a reused field; needs a
	/// renderer set.
	/// </summary>
	public Rect GetRect()
	{
		m_rc.x		= m_spriteRenderer.bounds.min.x;
		m_rc.y		= m_spriteRenderer.bounds.min.y;
		m_rc.width	= m_spriteRenderer.bounds.max.x - m_spriteRenderer.bounds.min.x;
		m_rc.height	= m_spriteRenderer.bounds.max.y - m_spriteRenderer.bounds.min.y;
		return m_rc;
	}

    public bool Update ()
    {
        // Reports no change while the widget time scale is zero or below; otherwise needs a
        // renderer, since its color is read.
        if (0f < EVDAZOLayerWidget.TIME_SCALE) {
            sprite = spriteSR;
            colorSprite = m_spriteRenderer.color;
        
            return HasChanged();
        }

        return false;
    }

    public void UpdateUVs ()
    {
        if (null != sprite) {
            Texture2D tex       = sprite.texture;
            if (null != tex) {
                // Normalized coordinates for Fill, while m_rcUV keeps the pixel rect that sizes
                // the quad.
                m_rcUVTex           = EVDAZOMath.ConvertToTexCoords(sprite.textureRect, tex.width, tex.height);
                m_rcUV              = sprite.textureRect;

                m_vRtpOffset.x      = m_ptOffset.x * m_rcUV.size.x;
                m_vRtpOffset.y      = m_ptOffset.y * m_rcUV.size.y;

                if (null != m_layerSR) {
                    m_layerSR.changed   = true;
                }
            }
        }
	}
	
	public void UpdateBounds ()
	{
		if (null != sprite && m_bounds != sprite.bounds) {
			m_bounds			= sprite.bounds;
			
			// Pivot as a fraction of the bounds, shifted to the top-left corner. Example: bounds
			// centered at (0,0) with size (2,2) give (-0.5, 0.5); a 100 by 100 rect then puts the
			// corner at (-50, 50), so the quad spans -50..50 in x and 50..-50 in y.
			m_ptOffset.x		= (m_bounds.center.x / m_bounds.size.x) - 0.5f;
			m_ptOffset.y		= (m_bounds.center.y / m_bounds.size.y) + 0.5f;

			m_vRtpOffset.x		= m_ptOffset.x * m_rcUV.size.x;
			m_vRtpOffset.y		= m_ptOffset.y * m_rcUV.size.y;

			if (null != m_layerSR) {
				m_layerSR.changed   = true;
			}
		}
	}
	
	public bool HasChanged ()
    {
        // Visible only when active in the hierarchy and, with a layer, the layer is enabled and
        // alpha is above zero; a flip in visibility marks the layer changed.
        bool bActive = (cachedTransform.gameObject.activeInHierarchy && (null == m_layerSR || (m_layerSR.enabled && 0 < m_color.a)));
        if (m_IsActive != bActive && null != m_layerSR) {
            m_layerSR.changed = true;
        }

        // The layer flag is not cleared here. A visible node also reports a change when position,
        // rotation or lossy scale differ from the snapshot; hidden nodes ignore transform moves.
        if (m_layerSR.changed || (bActive && (m_vPos != cachedTransform.position || m_qRot != cachedTransform.rotation || m_vScale != cachedTransform.lossyScale))) {
            m_IsActive = bActive;
            m_vPos = cachedTransform.position;
            m_qRot = cachedTransform.rotation;
            m_vScale = cachedTransform.lossyScale;
            return true;
        }
        return false;
    }

    public void Fill (List<Vector3> v, List<Vector2> u, List<Color32> c)
    {
        Vector2  min = new Vector2(m_rcUVTex.xMin, m_rcUVTex.yMin);
        Vector2  max = new Vector2(m_rcUVTex.xMax, m_rcUVTex.yMax);

        // Corners go top-left, top-right, bottom-right, bottom-left, with y decreasing by the rect
        // height.
        v.Add (new Vector3(m_vRtpOffset.x,              m_vRtpOffset.y,                 0f));
        v.Add (new Vector3(m_vRtpOffset.x+m_rcUV.width, m_vRtpOffset.y,                 0f));
        v.Add (new Vector3(m_vRtpOffset.x+m_rcUV.width, m_vRtpOffset.y-m_rcUV.height,   0f));
        v.Add (new Vector3(m_vRtpOffset.x,              m_vRtpOffset.y-m_rcUV.height,   0f));

        // UVs follow the same corner order, so the top edge samples yMax of the texture rect.
        u.Add (new Vector2(min.x, max.y));
        u.Add (max);
        u.Add (new Vector2(max.x, min.y));
        u.Add (min);

        c.Add (m_color);
        c.Add (m_color);
        c.Add (m_color);
        c.Add (m_color);
    }

    void _CheckSelReplace()
    {
        // With no sprite the previous selection is kept.
        if (null == m_spriteRenderer || null == m_spriteRenderer.sprite) {
            return;
        }

        // Empty replacement lists clear the selection without touching the cache.
        if (null == m_strReplace || null == m_strReplaceType || 0 == m_strReplace.Length || 0 == m_strReplaceType.Length) {
            m_strSelReplace         = null;
            m_strSelReplaceType     = null;

            return;
        }

        string strSpriteName = m_spriteRenderer.sprite.name;
        S_Replace sReplace;

        if (m_hashReplace.TryGetValue(strSpriteName, out sReplace)) {       
            if (string.IsNullOrEmpty(m_strSelReplace) || m_strSelReplace != sReplace.strReplace) {
                m_strSelReplace     = sReplace.strReplace;
            }
            
            if (string.IsNullOrEmpty(m_strSelReplaceType) || m_strSelReplaceType != sReplace.strReplaceType) {
                m_strSelReplaceType = sReplace.strReplaceType;
            }
        }
        else {
            m_strSelReplace         = null;
            m_strSelReplaceType     = null;
            
            // On a cache miss the first non-empty entry found inside the sprite name wins, and the
            // result, even no match, is stored under that name.
            int nCount              = m_strReplace.Length;
            for (int i=0; i<nCount; ++i) {
                // Matches when the sprite name contains the replace entry, not the other way
                // round.
                if (!string.IsNullOrEmpty(m_strReplace[i]) && -1 != strSpriteName.IndexOf (m_strReplace[i])) {
                    m_strSelReplace     = m_strReplace[i];
                    m_strSelReplaceType = m_strReplaceType[i];
                    break;
                }
            }

            sReplace.strReplace     = m_strSelReplace;
            sReplace.strReplaceType = m_strSelReplaceType;
            m_hashReplace.Add(strSpriteName, sReplace);
        }
    }

    void _ChangeSpriteRenderer ()
    {
        if (null != m_atlas) {
            if (null != m_spriteRenderer && null != m_spriteRenderer.sprite) {
                // The plain-name lookup here can be overwritten by the spriteSR read below when
                // the renderer's sprite differs from the last one resolved.
                m_spriteSR = m_atlas.GetSprite2D (m_spriteRenderer.sprite.name);
            }
            
            sprite = spriteSR;
        }
        else {
            sprite = spriteSR;
        }
    }
}
