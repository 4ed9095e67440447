/*
 * A Unity component that ties parsed bitmap-font data (SIXBMFont) to a sprite in an EVDAZOAtlas,
 * or to its own material when no atlas is set. The sprite is looked up lazily by the font's sprite
 * name, and each lookup pushes the sprite's rect into uv, which converts it to pixel space and,
 * when the rect changed, calls Refresh. Refresh drops the cached sprite and re-assigns this font
 * on every QUADELORLabel that uses it. When Awake found the application not playing, Update
 * repeats the sprite-to-uv copy every frame.
 */
using UnityEngine;

[AddComponentMenu("SIX/2D/Font")]
public class EVDAZOFont : MonoBehaviour {
	// 변수
	[SerializeField]
	private Material			m_material;			// Material (for dynamic fonts only)
	[SerializeField]
	private EVDAZOAtlas			m_atlas;			// Atlas containing the glyphs
	[SerializeField]
	private Rect				m_rcUV				= new Rect(0f, 0f, 1f, 1f);
	[SerializeField]
	private Rect				m_rcUVTex			= new Rect(0f, 0f, 1f, 1f);

	[SerializeField]
	private SIXBMFont			m_Font;
	
	private EVDAZOAtlas.Sprite	m_sprite;
	private bool				m_IsSetSprite			= false;
	private bool				m_IsPlayMode			= false;

	// 프로퍼티
	public Material			material { 
		get { 
			// An atlas, when set, takes precedence; m_material is only the fallback for the
			// no-atlas case, which is why the setter ignores assignments while an atlas is
			// present.
			return (null != m_atlas ? m_atlas.material : m_material); 
		} 
		set { 
			if(null == m_atlas && m_material != value) {
				m_material = value; 
				Refresh(); 
			}
		} 
	}
	
	public Texture2D		texture { 
		get { 
			Material mat = material;
			return (null != mat ? mat.mainTexture as Texture2D : null);
		} 
	}

	public EVDAZOAtlas		atlas { 
		get { 
			return m_atlas; 
		} 
		set { 
			if(value != m_atlas) { 
				if(null == value) { 
					if(null != m_atlas) { 
						// Copying the atlas material before the atlas is dropped lets the material
						// getter keep returning the same material afterwards.
						m_material = m_atlas.material; 
					} 

					// Reset content, but keep UC
					if(sprite != null) { 
						// Reading sprite here can trigger a lookup that rewrites uv, so the pixel
						// rect stays in m_rcUV after the atlas is gone.
						m_rcUV = uv; 
					} 
				} 
				m_atlas = value; 
				Refresh(); 
			} 
		} 
	}

	public string	spritename {
		get {
			return m_Font.spritename;
		}
		set {
			if(m_Font.spritename != value) {
				m_Font.spritename = value;
				// Clearing the cached sprite forces the getter to look up the new name; Refresh
				// runs only if that lookup finds a sprite.
				m_sprite = null;
				if(sprite != null) {
					Refresh();
				}
			}
		}
	}

	public EVDAZOAtlas.Sprite	sprite {
		get {
			// m_IsSetSprite stays false until the first lookup, so until then any cached sprite is
			// discarded; after it the cache is kept until Refresh clears it.
			if(false == m_IsSetSprite) {
                m_sprite = null;
			}
			
			if(null == m_sprite && null != m_atlas && !string.IsNullOrEmpty(m_Font.spritename)) {
				m_sprite = m_atlas.GetSprite(m_Font.spritename);
				m_IsSetSprite = true;

				if(null != m_sprite) {
					// Assigning through uv rather than the field converts the rect to pixels; when
					// the rect changed, the setter's Refresh also clears m_sprite again.
					uv = m_sprite.rcUV;
				}
			}

			return m_sprite;
		}
	}

	public	SIXBMFont		font {
		get { return m_Font; }
	}

	public Rect		uv {
		get {
			return m_rcUV;
		}
		set {
			// m_rcUVTex keeps the rect as given and m_rcUV the pixel rect shifted by the sprite's
			// padding; comparing against m_rcUVTex means an unchanged rect does no work. texture
			// must be non-null here, since its width and height scale the rect.
			if(null != sprite && m_rcUVTex != value) {
				m_rcUVTex = value;
				m_rcUV = EVDAZOMath.ConvertToPixels(m_rcUVTex, texture.width, texture.height);
				m_rcUV.x -= m_sprite.rcPadding.x;
				m_rcUV.y -= m_sprite.rcPadding.height;
				Refresh();
			}
		}
	}

	public	Rect	uvTex {
		get {
			return m_rcUVTex;
		}
	}

	public float	size { 
		get { 
			return m_Font.height; 
		} 
	}

	void	Start() {
		if(null != sprite) {
			uv = m_sprite.rcUV;
		}
	}

	void	Update() {    
		// m_IsPlayMode is set in Awake, so this branch runs only when the application was not
		// playing at that time.
		if(false == m_IsPlayMode) {
			if(null != sprite) {
				uv = m_sprite.rcUV;
			}
		}
	}
	
	void	Awake() {
		m_IsPlayMode = Application.isPlaying;
	}

	// method
	public	void	Refresh() {
		// HACK - Clearing the sprite will force it to be refreshed
		m_sprite = null;

		// Find all widgets referencing this font and repositions them
		QUADELORLabel[] labels = (QUADELORLabel[])FindObjectsOfType(typeof(QUADELORLabel));

		foreach (QUADELORLabel lbl in labels) {
			// Setting null first makes the second assignment a real change of font for the label.
			if ((this == lbl.font)) {
				lbl.font = null;
				lbl.font = this;
			}
		}
	}

	public	int		GetPages()
	{
		if(null != m_Font) {
			return m_Font.pages;
		}
		return 0;
	}

	public	bool	IsValid() {
		return (null == m_Font) == false;
	}
}
