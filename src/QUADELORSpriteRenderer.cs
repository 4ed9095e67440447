/*
 * Draws one sprite taken from an EVDAZOAtlas as a single quad whose size comes from the transform
 * scale. Setting atlas or spriteName looks the sprite up by name. UpdateUVs then stores its
 * texture coordinates for OnFill and its pixel rectangle for MakePixelPerfect, which turns pixel
 * size, scale factor and flip into localScale. The sprite getter re-resolves the name against the
 * atlas, so the name, not an assigned Sprite, is what persists. Outside play mode OnUpdate
 * refreshes the UVs every call.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("SIX/UI/Image/SpriteRenderer"), ExecuteInEditMode]
public class QUADELORSpriteRenderer : QUADELORWidget
{
    [SerializeField] private EVDAZOAtlas m_atlas = null;
    [SerializeField] private string m_strSpriteName = null;
    /// <summary>
    /// Sprite rectangle in texture pixels, used for sizing; m_rcUVTex holds the coordinates emitted
    /// by OnFill.
    /// </summary>
    [SerializeField] private Rect m_rcUV = new Rect();
    [SerializeField] private Rect m_rcUVTex = new Rect();
    [SerializeField] private bool m_IsFlip = false;

    protected Sprite m_sprite = null;
    /// <summary>
    /// True only after the getter found the sprite in the atlas. The setter clears it, so an
    /// assigned Sprite is dropped on the next get and replaced by the atlas lookup.
    /// </summary>
    protected bool m_IsSetSprite = false;
    protected Vector2 m_ptScale = Vector2.one;

    public EVDAZOAtlas atlas
    {
        get { return m_atlas; }
        set
        {
            if (value != m_atlas)
            {
                m_atlas = value;
                this.material = (null == m_atlas) ? null : m_atlas.material;

                // With no name yet, the atlas's first sprite is adopted.
                if(true == string.IsNullOrEmpty(m_strSpriteName))
                {
                    if (null != m_atlas && 0 < m_atlas.listSprite.Count)
                    {
                        this.sprite = m_atlas.listSprite[0].sprite;
                        m_strSpriteName = m_atlas.listSprite[0].strName;
                    }
                }

                if (false == string.IsNullOrEmpty(m_strSpriteName))
                {
                    // The name is cleared first so that the spriteName setter's equality check
                    // does not skip the lookup in the new atlas.
                    string spriteName = m_strSpriteName;
                    m_strSpriteName = string.Empty;
                    this.spriteName = spriteName;
                }
            }
        }
    }

    public string spriteName
    {
        get { return m_strSpriteName; }
        set
        {
            // An empty value clears the sprite only once; a repeated clear returns early without
            // marking the widget changed.
            if (true == string.IsNullOrEmpty(value))
            {
                if (true == string.IsNullOrEmpty(m_strSpriteName))
                    return;

                m_strSpriteName = string.Empty;
                this.sprite = null;
                this.changed = true;
            }
            else if (true == string.IsNullOrEmpty(m_strSpriteName) || false == m_strSpriteName.Equals(value))
            {
                m_strSpriteName = value;
                // An unknown name leaves the sprite null and the UVs untouched, but the name is
                // still kept.
                this.sprite = (null != m_atlas) ? m_atlas.GetSprite2D(m_strSpriteName) : null;
                this.changed = true;

                if (null != m_sprite)
                {
                    this.UpdateUVs();
                }
            }
        }
    }

    public Sprite sprite
    {
        get
        {
            if (false == m_IsSetSprite) m_sprite = null;

            if (null == m_sprite && null != m_atlas && false == string.IsNullOrEmpty(m_strSpriteName))
            {
                if (null != (m_sprite = m_atlas.GetSprite2D(m_strSpriteName)))
                {
                    // The flag is set before UpdateUVs, whose Init reads this getter again;
                    // because m_sprite is already set, that nested read returns at once instead of
                    // looking the sprite up again.
                    m_IsSetSprite = true;
                    this.changed = true;
                    this.UpdateUVs();
                    this.MakePixelPerfect();
                }
            }
            
            return m_sprite; 
        }
        set
        {
            m_sprite = value;
            m_IsSetSprite = false;
        }
    }

    public Rect uv
    {
        get { return m_rcUVTex; }
        set { m_rcUVTex = value; }
    }

    public Rect uvPixel
    {
        get { return m_rcUV; }
        set { m_rcUV = value; }
    }

    public bool flip
    {
        get { return m_IsFlip; }
        set
        {
            if (m_IsFlip != value)
            {
                m_IsFlip = value;
                this.MakePixelPerfect();
            }
        }
    }

    public override Rect rect
    {
        get
        {
            Vector2 size = this.relativeSize;
            Vector2 offset = this.offset;

            // Width uses the absolute scale because a flipped sprite carries a negative x scale.
            m_rcWidget.width = size.x * Mathf.Abs(cachedTransform.lossyScale.x);
            m_rcWidget.height = size.y * cachedTransform.lossyScale.y;

            // Example: width 100, position x 50, offset x -0.5 gives 0 unflipped (50 - 50) and 0
            // flipped (50 - 100 × 0.5), so a centered pivot keeps the same rectangle.
            if (m_IsFlip)
                m_rcWidget.x = cachedTransform.position.x - m_rcWidget.width * (1f + offset.x);
            else
                m_rcWidget.x = cachedTransform.position.x + m_rcWidget.width * offset.x;

            m_rcWidget.y = cachedTransform.position.y - m_rcWidget.height * (1f - offset.y);

            // Results are rounded to whole units; the shared m_rcWidget is returned as a copy
            // because Rect is a struct.
            m_rcWidget.x = Mathf.Round(m_rcWidget.x);
            m_rcWidget.y = Mathf.Round(m_rcWidget.y);
            m_rcWidget.width = Mathf.Round(m_rcWidget.width);
            m_rcWidget.height = Mathf.Round(m_rcWidget.height);

            return m_rcWidget;
        }
    }

    public override Rect rectLocal
    {
        get
        {
            Vector2 size = this.relativeSize;
            Vector2 offset = this.offset;

            m_rcWidget.width = size.x * Mathf.Abs(cachedTransform.localScale.x);
            m_rcWidget.height = size.y * cachedTransform.localScale.y;

            if (m_IsFlip)
                m_rcWidget.x = cachedTransform.position.x - m_rcWidget.width * (1f + offset.x);
            else
                m_rcWidget.x = cachedTransform.position.x + m_rcWidget.width * offset.x;

            m_rcWidget.y = cachedTransform.position.y - m_rcWidget.height * (1f - offset.y);

            m_rcWidget.x = Mathf.Round(m_rcWidget.x);
            m_rcWidget.y = Mathf.Round(m_rcWidget.y);
            m_rcWidget.width = Mathf.Round(m_rcWidget.width);
            m_rcWidget.height = Mathf.Round(m_rcWidget.height);

            return m_rcWidget;
        }
    }

    protected void Init()
    {
        if (null != m_atlas)
        {
            if (null == this.material)
                this.material = m_atlas.material;

            if (null == this.sprite)
            {
                this.sprite = string.IsNullOrEmpty(m_strSpriteName) ? null : m_atlas.GetSprite2D(m_strSpriteName);
            }
        }
    }

    protected override void OnStart()
    {
        if (null != m_atlas)
        {
            this.UpdateUVs();
        }
    }

    public override bool OnUpdate()
    {
        if(false == m_IsPlayMode)
            this.UpdateUVs();

        return false;
    }

    public override void MakePixelPerfect()
    {
        if(null != m_sprite)
        {
            Vector3 pos = cachedTransform.localScale;
            Vector3 parentScale = cachedTransform.parent.localScale;
            parentScale.x = (0.00001f < Mathf.Abs(parentScale.x)) ? parentScale.x : 1.0f;
            parentScale.y = (0.00001f < Mathf.Abs(parentScale.y)) ? parentScale.y : 1.0f;

            // Example: a 64 × 32 pixel sprite at scale one, flipped, gives localScale (-64, 32,
            // 1).
            pos.x = m_rcUV.width * m_ptScale.x * ((true == m_IsFlip) ? -1f : 1f);
            pos.y = m_rcUV.height * m_ptScale.y;
            pos.z = 1.0f;

            cachedTransform.localScale = pos;
        }
    }

    /// <summary>
    /// Like MakePixelPerfect, but it divides by the parent scale so the sprite keeps its pixel size
    /// in the parent's space. A parent scale within 0.00001 of zero counts as one, and a parent
    /// scale of 2 turns 64 into 32.
    /// </summary>
    public void MakePixelPerfectParent()
    {
        if (null != m_sprite)
        {
            Vector3 pos = cachedTransform.localScale;
            Vector3 parentScale = cachedTransform.parent.localScale;
            parentScale.x = (0.00001f < Mathf.Abs(parentScale.x)) ? parentScale.x : 1.0f;
            parentScale.y = (0.00001f < Mathf.Abs(parentScale.y)) ? parentScale.y : 1.0f;

            pos.x = m_rcUV.width / parentScale.x * m_ptScale.x * ((true == m_IsFlip) ? -1f : 1f);
            pos.y = m_rcUV.height / parentScale.y * m_ptScale.y;
            pos.z = 1.0f;

            cachedTransform.localScale = pos;
        }
    }

    public override void OnFill(List<Vector3> verts, List<Vector2> uvs, List<Color32> cols)
    {
        if (null == this.sprite)
            return;

        Vector2 uvTL = new Vector2(m_rcUVTex.xMin, m_rcUVTex.yMin);
        Vector2 uvBR = new Vector2(m_rcUVTex.xMax, m_rcUVTex.yMax);

        // Unit quad with its origin at the top-left and y running down; the transform scale gives
        // it size. The vertex order is top-left, top-right, bottom-right, bottom-left.
        verts.Add(new Vector3(0f, 0f, 0f));
        verts.Add(new Vector3(1f, 0f, 0f));
        verts.Add(new Vector3(1f, -1f, 0f));
        verts.Add(new Vector3(0f, -1f, 0f));

        // V is flipped against the vertices: the top edge takes yMax because texture coordinates
        // rise upward.
        uvs.Add(new Vector2(uvTL.x, uvBR.y));
        uvs.Add(uvBR);
        uvs.Add(new Vector2(uvBR.x, uvTL.y));
        uvs.Add(uvTL);

        Color32 colNormal = colorResult;
        cols.Add(colNormal);
        cols.Add(colNormal);
        cols.Add(colNormal);
        cols.Add(colNormal);
    }

    public virtual void UpdateUVs()
    {
        this.Init();

        // Init runs first so the material and sprite exist before the rectangles are compared;
        // nothing changes while the main texture is missing.
        if (null != this.sprite && m_rcUVTex != this.sprite.textureRect)
        {
            Texture2D mainTexture = this.mainTexture;

            if (null != mainTexture)
            {
                this.UpdateBounds();
                m_rcUVTex = EVDAZOMath.ConvertToTexCoords(this.sprite.textureRect, mainTexture.width, mainTexture.height);
                m_rcUV = this.sprite.textureRect;
                this.changed = true;
            }
        }
    }

    public void UpdateBounds()
    {
        if(null != this.sprite)
        {
            Vector2 pos = Vector2.zero;
            // The offset places the quad relative to the sprite's pivot. A centered pivot gives
            // bounds center (0, 0) and offset (-0.5, 0.5); a bottom-left pivot gives offset (0,
            // 1).
            pos.x = this.sprite.bounds.center.x / this.sprite.bounds.size.x - 0.5f;
            pos.y = this.sprite.bounds.center.y / this.sprite.bounds.size.y + 0.5f;

            this.offset = pos;
        }
    }
}
