/*
 * Packs individual sprite images into shared atlas pages and hands out the atlas that holds each
 * sprite, counting references by sprite name. Add loads a source texture and finds room on a page,
 * opening a new page from a per-index pool of spare textures when none fits. It records the
 * sprite's UV rectangle in that page's atlas and copies the pixels either at once or through a
 * queue that Update drains with a coroutine. Delete only lowers the count; UpdateDeleteTexture
 * later returns the space to the page and releases any page left empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class EVDAZOTexturePool : MonoBehaviour 
{
	/// <summary>
	/// One atlas page: a pooled texture, its own material and atlas prefab instance, and lists of
	/// rectangles in use and still free, starting with one free rectangle covering the whole
	/// texture.
	/// </summary>
	private class S_Texture
	{
		public int					nIndex;
		public int					nSelTex;
		public EVDAZOAtlas			atlas;
		public Material				material;
		public Texture2D			texture;
		public List<Rect>			listAlloc;
		public List<Rect>			listFree;

		/// <summary>
		/// Orders rectangles by height, then width, both ascending; differences are truncated to
		/// int, so sizes less than one pixel apart compare equal.
		/// </summary>
		public class CompRect:IComparer<Rect>
		{
			public int Compare(Rect lhs, Rect rhs)
			{
				int nDiffHeight	= (int)(lhs.height - rhs.height);				

				if(	0 < nDiffHeight		)
				{
					return 1;
				}
				else
					if( 0 > nDiffHeight	)
				{
					return -1;
				}

				int nDiffWidth	= (int)(lhs.width - rhs.width);

				if(	0 < nDiffWidth		)
				{
					return 1;
				}
				else
					if( 0 > nDiffWidth	)
				{
					return -1;
				}

				return 0;
			}
		}
	
		public S_Texture(Texture2D texSrc, string strShader, int nSelTex, int _nIndex)
		{
			texture		= texSrc;
			nIndex		= _nIndex;
			this.nSelTex	= nSelTex;

			material			= new Material(Shader.Find(strShader));
			material.mainTexture= texSrc;

			// The atlas prefab is chosen by the lowest selection number no other page uses, so
			// each page needs its own prefab under TexturePool.
			atlas			= (Resources.Load("TexturePool/A_Pool" + nSelTex.ToString(), typeof(GameObject)) as GameObject).GetComponent<EVDAZOAtlas>();
			atlas.material	= material;

			// In low mode the page's atlas gets a texture scale of 2 on both axes, alongside the
			// halving of padding in Add.
			if( EVDAZOTexturePool.isLowMode)
			{
				atlas.ptTexScale.x	= 2.0f;
				atlas.ptTexScale.y	= 2.0f;
			}
			
			listAlloc	= new List<Rect>();
			listFree	= new List<Rect>();
			listFree.Add(new Rect(0, 0, texture.width, texture.height) );			
		}

		/// <summary>
		/// Used by Destroy: the texture goes back to the spare list for its index so a later page
		/// can reuse it; that list must already exist, or the indexer throws.
		/// </summary>
		public void Release(Dictionary<int,List<Texture2D>> hashTexPool)
		{
			listFree.Clear();
			listAlloc.Clear();

			if( null != material )
			{
				material.mainTexture	= null;
				DestroyImmediate(material);
			}
			
			atlas.DestroySprite();
			atlas.DestroyMaterial();

			if( null != texture )
			{
				hashTexPool[nIndex].Add(texture);
				texture	= null;
			}

			atlas = null;
		}

		/// <summary>
		/// Used when a page empties in UpdateDeleteTexture: the texture is destroyed outright
		/// instead of returning to the pool.
		/// </summary>
		public void Release()
		{
			listFree.Clear();
			listAlloc.Clear();

			if( null != material )
			{
				material.mainTexture	= null;
				DestroyImmediate(material);
			}
			
			atlas.DestroySprite();
			atlas.DestroyMaterial();

			if( null != texture )
			{
				DestroyImmediate(texture);
				texture	= null;
			}

			atlas = null;
		}
	}

	/// <summary>
	/// Bookkeeping for one sprite name: its page and atlas, its slot including the border (rc), the
	/// inner pixel area (rcTex) and how many Add calls are not yet matched by Delete.
	/// </summary>
	private class S_Atlas
	{
		public EVDAZOAtlas		atlas;
		public S_Texture		stTexture;
		public Rect				rc;
		public Rect				rcTex;
		public int				nRefCount;
	}

	/// <summary>
	/// One pixel copy queued by Add while update is on.
	/// </summary>
	private struct S_Rect
	{
		public Rect				rc;
		public Rect				rcPadding;
		public Texture2D		texSrc;
		public S_Texture		stTexture;
	}
	
	/// <summary>
	/// Width in pixels of the transparent border kept around each sprite on a page.
	/// </summary>
	private	const	int				m_nPadding	= 1;
	private			bool			m_IsCoroutine;
	private			Dictionary<int,List<Texture2D>>		m_hashTexPool	= new Dictionary<int,List<Texture2D>>();
	private			List<S_Texture>	m_listTexture	= new List<S_Texture>();
	/// <summary>
	/// Pages whose pixels changed and still need Apply to upload them.
	/// </summary>
	private			List<S_Texture>	m_listUpdate	= new List<S_Texture>();
	private			Queue<S_Rect>	m_queueTexture	= new Queue<S_Rect>();
	private			Dictionary<string,S_Atlas>	m_hashAtlas		= new Dictionary<string,S_Atlas>();
	/// <summary>
	/// Entries whose count reached zero; they stay in m_hashAtlas until UpdateDeleteTexture frees
	/// them, so an Add in between can revive them.
	/// </summary>
	private			Dictionary<string,S_Atlas>	m_hashDelete	= new Dictionary<string,S_Atlas>();
	/// <summary>
	/// When true, copies are queued and uploads run in Update; when false, Add copies at once, but
	/// the upload still waits until this is true again.
	/// </summary>
	private			bool			m_IsUpdate	= true;

	private Dictionary<int, Vector2> m_hashTexSize = new Dictionary<int, Vector2>();

	public static EVDAZOTexturePool			g_Instance	= null;

	public static bool						isLowMode	= false;

	public static	EVDAZOTextureInfo		m_textureInfo = new EVDAZOTextureInfo();

	/// <summary>
	/// Returns the existing component or creates one on a new GameObject; a created one starts
	/// disabled, so its Update, and with it queued copies, deletes and uploads, runs only once
	/// something enables it.
	/// </summary>
	public static EVDAZOTexturePool 	Inst
	{
		get
		{
			if( null == g_Instance )
			{
				if( null == (g_Instance = GameObject.FindObjectOfType(typeof(EVDAZOTexturePool)) as EVDAZOTexturePool))
				{
					GameObject go		= new GameObject("[TexturePool]");
					g_Instance = go.AddComponent<EVDAZOTexturePool>();
					g_Instance.enabled		= false;
				}

			}

			return (g_Instance);		
		}
	}

	public static	bool	IsValid()
	{
		return (null != g_Instance);
	}

	public bool update
	{
		get { return m_IsUpdate; }
		set { m_IsUpdate = value; }
	}

	public int 		poolSize
	{
		get	{ return m_hashTexPool.Count; }
	}

	void Awake()
	{
		DontDestroyOnLoad(this);
	}

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Only one OnTexture runs at a time; it copies the whole queue before its first yield, so
		// the Apply loop below uploads those copies in the same frame.
		if( false == m_IsCoroutine )
		{
			if( 0 < m_queueTexture.Count )
			{
				m_IsCoroutine	= true;
				StartCoroutine("OnTexture");
			}
		}

		UpdateDeleteTexture();

		if( m_IsUpdate )
		{
			if( 0 < m_listUpdate.Count )
			{
				foreach( S_Texture texture in m_listUpdate )
				{
					if( null != texture.texture )
					{
						texture.texture.Apply(false);	
					}
				}

				m_listUpdate.Clear();	
			}
		}
	}

	/// <summary>
	/// Frees each entry in m_hashDelete whose count is still zero; Add already takes revived
	/// entries out of m_hashDelete, so the count check is a second guard.
	/// </summary>
	public void UpdateDeleteTexture()
	{
		if( 0 < m_hashDelete.Count )
		{
			foreach( KeyValuePair<string, S_Atlas> keyValue in m_hashDelete )
			{
				S_Atlas			atlas	= keyValue.Value;
											
				if( 0 >= atlas.nRefCount )
				{
					// Entries whose source never loaded own no slot on a page, so only the name is
					// dropped.
					if( null == atlas.stTexture )
					{
						m_hashAtlas.Remove(keyValue.Key);
						continue;
					}

					// The slot goes back to the free list, which is kept sorted by height then
					// width; Remove on listAlloc drops the first equal Rect.
					atlas.stTexture.listFree.Add(atlas.rc);
					atlas.stTexture.listFree.Sort(new S_Texture.CompRect());

					atlas.stTexture.listAlloc.Remove(atlas.rc);
					atlas.atlas.DeleteSprite(keyValue.Key);

					m_hashAtlas.Remove(keyValue.Key);
																
					// When the last sprite leaves a page, the page's texture is destroyed and the
					// page is dropped.
					if( 0 == atlas.stTexture.listAlloc.Count )
					{
						atlas.stTexture.Release();

						m_listTexture.Remove(atlas.stTexture);
					}
				}
			}

			m_hashDelete.Clear();
		}
	}

	/// <summary>
	/// Pages are released first so their textures land in the pool, which DestroyTexture then
	/// destroys along with the other spares.
	/// </summary>
	void OnDestroy()
	{
		Destroy();
		DestroyTexture();
	}

	public void DestroyTexture()
	{
		foreach( KeyValuePair<int, List<Texture2D>> kv in m_hashTexPool )
		{
			foreach( Texture2D tex in kv.Value )
			{
				DestroyImmediate(tex);
			}

			kv.Value.Clear();
		}

		m_hashTexPool.Clear();
	}

	/// <summary>
	/// Copies the whole queue, then holds the flag for one more frame; anything enqueued in the
	/// meantime waits for a later Update.
	/// </summary>
	IEnumerator OnTexture()
	{
		while( 0 < m_queueTexture.Count )
		{
			S_Rect	stRect	= m_queueTexture.Dequeue();
			_CopyTexture(stRect.stTexture, stRect.texSrc, stRect.rc, stRect.rcPadding);
		}
		
		yield return null;

		m_IsCoroutine		= false;
	}

	/// <summary>
	/// Must be called for an index before Add or CreateTextureDefault use it: _CreateTexture reads
	/// this size and _FindTexture indexes the spare list without checking.
	/// </summary>
	public void SetTextureSize(int nIndex, Vector2 ptTexSize)
	{
		m_hashTexSize[nIndex] = ptTexSize;

		List<Texture2D> listTexture = null;
		if (!m_hashTexPool.TryGetValue(nIndex, out listTexture))
		{
			listTexture = new List<Texture2D>();
			m_hashTexPool.Add(nIndex, listTexture);
		}
	}

	/// <summary>
	/// Builds one spare page texture ahead of time for the index.
	/// </summary>
	public void CreateTextureDefault(int nIndex)
	{
		List<Texture2D> listTexture = null;
		if (!m_hashTexPool.TryGetValue(nIndex, out listTexture))
		{
			listTexture = new List<Texture2D>();
			m_hashTexPool.Add(nIndex, listTexture);
		}

		listTexture.Add(_CreateTexture(nIndex));
	}

	/// <summary>
	/// Makes an ARGB32 texture without mipmaps at the recorded size and clears every pixel to fully
	/// transparent black before uploading it.
	/// </summary>
	private Texture2D _CreateTexture(int nIndex)
	{
		Texture2D			texTarget	= new Texture2D((int)m_hashTexSize[nIndex].x, (int)m_hashTexSize[nIndex].y, TextureFormat.ARGB32, false, false);
		
		Color32[] colors = texTarget.GetPixels32();
		for(int j = 0; j < colors.Length; ++j)
		{
			colors[j].r = 0;
			colors[j].g = 0;
			colors[j].b = 0;
			colors[j].a = 0; 
		}
		texTarget.SetPixels32(colors);
		colors = null;
		
		texTarget.Apply(false);	

		return (texTarget);
	}

	/// <summary>
	/// Takes the last spare texture for the index. With no spare, it creates one and hands it out.
	/// </summary>
	private Texture2D _FindTexture(int nIndex)
	{
		// Spares are reused last in, first out.
		if( 0 < m_hashTexPool[nIndex].Count )
		{
			int			lastIndex	= m_hashTexPool[nIndex].Count - 1;
			Texture2D	tex			= m_hashTexPool[nIndex][lastIndex];
			
			m_hashTexPool[nIndex].RemoveAt(lastIndex);
			return (tex);
		}

		return (_CreateTexture(nIndex));
	}

	/// <summary>
	/// Returns the smallest non-negative selection number that no live page uses; with pages on 0,
	/// 1 and 3 it returns 2.
	/// </summary>
	private int _FindSelTex()
	{
		for( int nSel = 0; ; nSel++ )
		{
			bool IsUsed = false;
			foreach( S_Texture texture in m_listTexture )
			{
				if( texture.nSelTex == nSel )
				{
					IsUsed = true;
					break;
				}
			}

			if( false == IsUsed )
			{
				return (nSel);
			}
		}
	}

	/// <summary>
	/// Stops any running copy, returns every page texture to the pool and forgets all sprites,
	/// queued copies and pending uploads.
	/// </summary>
	public void Destroy()
	{
		StopAllCoroutines();
		m_IsCoroutine	= false;

		if( 0 < m_listTexture.Count )
		{
			foreach( S_Texture texture in m_listTexture )
			{
				texture.Release(m_hashTexPool);
			}
				
			m_listTexture.Clear();
		}
		
		m_queueTexture.Clear();
		m_hashAtlas.Clear();
		m_hashDelete.Clear();
		m_listUpdate.Clear();
	}
	
	/// <summary>
	/// Registers every frame of each layer sprite under go, and only when there are none, the
	/// sprite names of its layer images. Each name adds one reference, so Delete(go) must walk the
	/// same names to balance it.
	/// </summary>
	public void Add(string strPackage, string strPath, GameObject go, int nIndex = 0)
	{
		if( null == go )
		{
			return;
		}

		// All Texture
		EVDAZOLayerSprite[]	listSprite	= go.GetComponentsInChildren<EVDAZOLayerSprite>();
		
		if( 0 < listSprite.Length )
		{
			foreach( EVDAZOLayerSprite sprite in listSprite )
			{
				for( int i = 0; i < sprite.motions.Length; i++ )
				{
					for( int nDirectIndex = 0; nDirectIndex < sprite.directCount; nDirectIndex++  )
					{
						// Frames run from beginFrame to endFrame inclusive; the layer sprite's
						// atlas is overwritten each time, so the atlas of its last frame remains.
						for( int j = sprite.motions[i].beginFrame; j <= sprite.motions[i].endFrame; j++ )
						{
							// atlas
							sprite.atlas				= Add(strPackage, strPath, sprite.GetStrSprite(nDirectIndex, j), nIndex, TextureFormat.ARGB32);
						}							
					}			
				}
			}	
		}
		else
		{
			EVDAZOLayerImage[]	listImage	= go.GetComponentsInChildren<EVDAZOLayerImage>();
			
			foreach( EVDAZOLayerImage image in listImage )
			{
				EVDAZOAtlas		atlas		= Add(strPackage, strPath, image.spriteName, nIndex, TextureFormat.ARGB32);
				image.atlas					= atlas;
			}			
		}
	}
	
	public EVDAZOAtlas Add(string strPackage, string strPath, string strSpriteName, int nIndex, TextureFormat format)
	{
		return Add(strPackage, strPath, strSpriteName, nIndex, format, false);
	}

	/// <summary>
	/// Entries are keyed by sprite name alone, so a later Add with the same name but another
	/// package or path reuses the first entry and only adds a reference.
	/// </summary>
	public EVDAZOAtlas Add(string strPackage, string strPath, string strSpriteName, int nIndex, TextureFormat format, bool IsInBytes)
	{
		if( null == strSpriteName )
		{
			return (null);
		}
		
		S_Atlas		atlas;
		if( false == m_hashAtlas.TryGetValue(strSpriteName, out atlas))
		{
			// file name
			string				strFilename	= strPath + "/" + strSpriteName;
			
			Texture2D			texSrc		= EVDAZOTextureMgr.Inst.Load(strPackage, strFilename, format, IsInBytes);
			S_Texture			texture		= null;			
			Rect				rc;
			Rect				rcTex;
			
			if( null != texSrc )
			{
				EVDAZOAtlas.Sprite		sprite	= new EVDAZOAtlas.Sprite();
				EVDAZOTextureInfo.S_Sprite stSprite;			
				Rect				rcPadding	= new Rect();

				// Known sprites carry padding to trim from the source; in low mode each value is
				// halved and floored, so 5 becomes 2, while the sprite keeps the full-size values.
				if( m_textureInfo.Find(strSpriteName, out stSprite) )
				{
					if( true == isLowMode )
					{
						rcPadding.x			= Mathf.Floor(stSprite.rcPadding.x / 2.0f);
						rcPadding.y			= Mathf.Floor(stSprite.rcPadding.y / 2.0f);
						rcPadding.width		= Mathf.Floor(stSprite.rcPadding.width / 2.0f);
						rcPadding.height	= Mathf.Floor(stSprite.rcPadding.height / 2.0f);
					}
					else
					{	// hd
						rcPadding			= stSprite.rcPadding;
					}

					sprite.rcPadding		= stSprite.rcPadding;
					sprite.ptCollMapSize	= stSprite.ptCollMapSize;
					sprite.nCollMap			= stSprite.szCollMap;
				}				

				// If no page has room, a new page is opened from a spare or a new texture and the
				// search runs again.
				if( null == ( texture = _FindRect(out rc, texSrc, rcPadding, nIndex)))
				{
					m_listTexture.Add(new S_Texture(_FindTexture(nIndex), "Unlit/Transparent Colored", _FindSelTex(), nIndex));
					texture			= _FindRect(out rc, texSrc, rcPadding, nIndex);
				}
				
				// The slot includes a one-pixel border on each side: a slot at (10,20) sized 34x18
				// gives pixels at (11,21) sized 32x16, and the UVs come from that inner area.
				rcTex				= new Rect(rc.x + 1, rc.y + 1, rc.width - (m_nPadding * 2), rc.height - (m_nPadding * 2));
				
				sprite.strName		= strSpriteName;		
				if( null == texture.texture )
				{
					sprite.rcUV.x		= 0;
					sprite.rcUV.y		= 0;
					sprite.rcUV.width	= 0;
					sprite.rcUV.height	= 0;
				}
				else
				{
					sprite.rcUV			= EVDAZOMath.ConvertToTexCoords(rcTex, texture.texture.width, texture.texture.height);
				}				
				
				texture.atlas.listSprite.Add(sprite);
				texture.atlas.Sort(strSpriteName, sprite);
				
				if( true == m_IsUpdate )
				{
					S_Rect	stSrcRect;
					stSrcRect.texSrc			= texSrc;
					stSrcRect.stTexture			= texture;
					stSrcRect.rc				= rcTex;
					stSrcRect.rcPadding			= rcPadding;

					m_queueTexture.Enqueue(stSrcRect);
					texSrc				 = null;
				}
				else
				{
					_CopyTexture(texture, texSrc, rcTex, rcPadding);
				}
			}
			else
			{
				// A source that fails to load still gets an entry, with empty rectangles and a
				// null atlas, counted like any other so Delete can balance it.
				rc					= new Rect(0.0f, 0.0f, 0.0f, 0.0f);
				rcTex				= new Rect(0.0f, 0.0f, 0.0f, 0.0f);
			}

			atlas					= new S_Atlas();
			atlas.atlas				= texture == null ? null : texture.atlas;
			atlas.stTexture			= texture;
			atlas.rc				= rc;
			atlas.rcTex				= rcTex;
			atlas.nRefCount			= 1;
			m_hashAtlas.Add(strSpriteName, atlas);

		}else
		{
			atlas.nRefCount++;
			
			// Going from 0 to 1 revives an entry that was waiting for release.
			if( 1 == atlas.nRefCount )
			{
				m_hashDelete.Remove(strSpriteName);
			}
		}
											
		return (atlas.atlas);
	}
	
	/// <summary>
	/// Points a sprite name at an atlas supplied from outside. A new entry has no page and a count
	/// of zero, so Delete ignores it until Add raises the count; an existing entry keeps its page
	/// and count and only swaps the atlas.
	/// </summary>
	public void AddAtlas(string strSpriteName, EVDAZOAtlas altas)
	{
		S_Atlas		atlas = null;
		if( false == m_hashAtlas.TryGetValue(strSpriteName, out atlas))
		{
			atlas		= new S_Atlas();
			atlas.atlas = altas;
			
			m_hashAtlas.Add(strSpriteName, atlas);
		}
		else
		{
			atlas.atlas = altas;
		}
	}
	
	/// <summary>
	/// At zero the entry is only queued in m_hashDelete; unknown names and entries already at zero
	/// are ignored.
	/// </summary>
	public void Delete(string strSpriteName)
	{
		S_Atlas		atlas = null;
		if( m_hashAtlas.TryGetValue(strSpriteName, out atlas ) && ( 1 <= atlas.nRefCount) )
		{
			atlas.nRefCount--;
			
			if( 0 == atlas.nRefCount )
			{				
				m_hashDelete[strSpriteName] = atlas;
			}
		}
	}
	
	public void Delete(GameObject go)
	{
		Delete(go, false);
	}

	public void Delete(GameObject go, bool IsUpdate)
	{
		if( null == go )
		{
			return;
		}

		// All Texture
		EVDAZOLayerSprite[]	listSprite	= go.GetComponentsInChildren<EVDAZOLayerSprite>();
		
		if( 0 < listSprite.Length )
		{
			foreach( EVDAZOLayerSprite sprite in listSprite )
			{
				for( int i = 0; i < sprite.motions.Length; i++ )
				{
					for( int nDirectIndex = 0; nDirectIndex < sprite.directCount; nDirectIndex++  )
					{
						for( int j = sprite.motions[i].beginFrame; j <= sprite.motions[i].endFrame; j++ )
						{
							Delete(sprite.GetStrSprite(nDirectIndex, j));
						}							
					}			
				}
			}	
		}
		else
		{
			EVDAZOLayerImage[]	listImage	= go.GetComponentsInChildren<EVDAZOLayerImage>();
			
			foreach( EVDAZOLayerImage image in listImage )
			{
				Delete(image.spriteName);
			}			
		}

		// True reclaims space now instead of waiting for the next Update.
		if( true == IsUpdate )
		{
			UpdateDeleteTexture();
		}
	}
	
	public EVDAZOAtlas FindAtlas(string strSpriteName)
	{		
		S_Atlas		atlas = null;
		if (m_hashAtlas.TryGetValue(strSpriteName, out atlas))
		{
			return atlas.atlas; 
		}
		
		return null;
	}
	
	/// <summary>
	/// nSel is a position in the live page list, which can differ from a page's selection number
	/// once pages have been removed.
	/// </summary>
	public EVDAZOAtlas FindAtlas(int nSel)
	{
		if( nSel >= m_listTexture.Count )
		{
			return (null);
		}

		return m_listTexture[nSel].atlas;
	}
	
	/// <summary>
	/// With update off, uploads stay pending, so this stays false after a direct copy until update
	/// is turned on again.
	/// </summary>
	public bool IsComplete()
	{
		return ( ( false == m_IsCoroutine ) && ( 0 == m_queueTexture.Count ) && ( 0 == m_listUpdate.Count ) );
	}
	
	public int GetAtlasCount()
	{
		return m_listTexture.Count;
	}
	
	/// <summary>
	/// Copies the source minus its padding into rc and rings it with transparent pixels. Padding x
	/// trims the left, height the bottom, width the right and y the top: a 64x64 source with
	/// padding (2,5,4,3) gives a 58x56 block read from (2,3), and rc must be that size.
	/// </summary>
	private	void _CopyTexture(S_Texture stTexture, Texture2D texSrc, Rect rc, Rect rcPadding)
	{
		Color[] colors	= texSrc.GetPixels( (int)rcPadding.x, (int)rcPadding.height, (int)(texSrc.width - rcPadding.width - rcPadding.x), (int)(texSrc.height - rcPadding.height - rcPadding.y));
		stTexture.texture.SetPixels((int)rc.x, (int)rc.y, (int)rc.width, (int)rc.height, colors);
		
		// A default Color is (0,0,0,0), so the border is transparent; one array as long as the
		// longest strip serves all four sides.
		Color[] fillColor = new Color[(int)(Mathf.Max(rc.height + 2, rc.width + 2)) * m_nPadding];
		stTexture.texture.SetPixels((int)rc.x - 1, (int)rc.y - 1, (int)rc.width + 2, 1, fillColor);										// my
		stTexture.texture.SetPixels((int)rc.x - 1, (int)(rc.y + rc.height), (int)rc.width + 2, 1, fillColor);							// py
		stTexture.texture.SetPixels((int)rc.x - 1, (int)rc.y, 1, (int)rc.height, fillColor);					// mx
		stTexture.texture.SetPixels((int)(rc.x + rc.width), (int)rc.y, 1, (int)rc.height, fillColor);	// px
		
		fillColor		= null;
		colors			= null;
		
		if( false == m_listUpdate.Contains(stTexture) )
		{
			m_listUpdate.Add(stTexture);
		}					
		
		// The source goes back to the texture manager once its pixels are copied.
		EVDAZOTextureMgr.Inst.Remove(texSrc);
		texSrc				= null;
	}
	
    /// <summary>
    /// Captures the screen into a temporary texture and writes it as a timestamped PNG in the
    /// documents folder; ReadPixels reads the active render target, so what it captures depends on
    /// when in the frame this runs.
    /// </summary>
    public static void SaveScreenshot()
    {
        //control to capture entire screen into 2d texture     
        Texture2D screenTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false, false);

        screenTexture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, false);
        screenTexture.Apply(false);

        byte[] PngForScreen = screenTexture.EncodeToPNG();

        string dt = "ToppingTopping_" +  System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + ".png";
        System.IO.File.WriteAllBytes(EVDAZOPackage.pathForDocumentsFile(dt), PngForScreen);

        DestroyImmediate(screenTexture);
    }

}
