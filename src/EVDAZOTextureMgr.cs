/*
 * Caches Texture2D objects by name with reference counts, so repeated loads share one texture and
 * the last matching Remove releases it. Textures come from a package's bytes, from PNG bytes
 * stored as a TextAsset, or straight from Resources; IsBytes records which, and that choice
 * decides between DestroyImmediate and Resources.UnloadAsset on release. m_hashList maps names to
 * entries and m_hashTex maps texture objects back to names, so callers can release either by name
 * or by object. Inst finds or creates a single component that survives scene loads.
 * OnTextureDelete works through m_listFree one name per call.
 */
using UnityEngine;
using System.Collections.Generic;

//! 텍스쳐 관리자.
public class EVDAZOTextureMgr : MonoBehaviour 
{
	/// <summary>
	/// When true, every texture decoded from bytes is replaced by a copy at half its width and
	/// height.
	/// </summary>
	public static bool isLowMode = false; // 510MB 이하의 메모리를 가진 저메모리 기기 신호
	/// <summary>
	/// Set when the last pending name referred to a Resources texture, so the next OnTextureDelete
	/// call runs UnloadUnusedAssets instead of taking another name.
	/// </summary>
	bool m_IsUnloadAssets = false;
	
    public static EVDAZOTextureMgr g_Instance = null;
    public static EVDAZOTextureMgr Inst { 
        get { 
            // Lookup order is the cached field, then a scene search, then a new "[TextureMgr]"
            // object whose component starts disabled.
            if (g_Instance == null && (g_Instance = GameObject.FindObjectOfType<EVDAZOTextureMgr>()) == null)
            {
                GameObject go = new GameObject("[TextureMgr]");
                g_Instance = go.AddComponent<EVDAZOTextureMgr>();
                g_Instance.enabled = false;
            }
            return g_Instance;
        }
    }
    /// <summary>
    /// Unlike Inst, this never creates an instance.
    /// </summary>
    public static bool IsValid() { return g_Instance != null; }

	private Dictionary<string, S_Texture> m_hashList = new Dictionary<string, S_Texture> ();	//!< 텍스쳐 객체 해시.
	private Dictionary<Texture2D, string> m_hashTex = new Dictionary<Texture2D, string>();		//!< 텍스쳐 포인터 해시.
	private List<string> m_listFree = new List<string> ();	//!<사용하지 않는 텍스쳐 리스트.

	//! 텍스쳐 구조체.
	class S_Texture
	{
		public Texture2D texture;	//!< 텍스쳐 포인터.
		/// <summary>
		/// Reused by UpdateTexture when it rebuilds the texture from downloaded bytes.
		/// </summary>
		public TextureFormat format;//!< 텍스쳐 포맷(암호화로 인한 bytes 저장시.)
		public int nRefCount;		//!< 참조 갯수.
        public bool IsBytes;        //!< 바이트 형식으로 저장됨.
	}

	public bool allfree						{ get { return m_listFree.Count == 0; } }

	void Start()
    {

	}

	void Awake()
    {
		DontDestroyOnLoad (this);
	}

	//! 텍스쳐 삭제 콜백함수.
	void OnTextureDelete()
    {
		if( m_IsUnloadAssets )
        {
			Resources.UnloadUnusedAssets ();
			m_IsUnloadAssets = false;
		}
        else
        {
			// Takes the last name first. For example, with [a, b] where b is a byte texture at
			// count 0: b is destroyed and dropped, the next call takes a, and if a came from
			// Resources the flag is set so a third call unloads unused assets. Names whose count
			// is not zero are only removed from the list.
			int nOffset = m_listFree.Count - 1;
			if( 0 <= nOffset)
            {
				S_Texture texture = null;
				if( m_hashList.TryGetValue (m_listFree[nOffset], out texture))
                {
					if( texture.nRefCount == 0 )
                    {
                        if (texture.IsBytes)
                        {
						    DestroyImmediate(texture.texture);
						    texture.texture = null;
                        }
                        else
                        {
                            texture.texture = null;
                            if (nOffset == 0)
                                m_IsUnloadAssets = true;
                        }
						m_hashList.Remove(m_listFree[nOffset]);
					}
				}
				m_listFree.RemoveAt (nOffset);
			}
        }
	}
	
	//! 파괴자.
	void OnDestroy()
    {
		m_hashTex.Clear ();
		// Only byte-built textures are destroyed here; Resources textures are simply dropped from
		// the entries.
		foreach (KeyValuePair<string, S_Texture> pair in m_hashList)
        {
            if (pair.Value.texture != null)
            {
                if (pair.Value.IsBytes)
                {
                    DestroyImmediate(pair.Value.texture);
                }
                pair.Value.texture = null;
            }
		}
		m_hashList.Clear ();
	}
	
	//! 텍스쳐 로딩.
	/* 텍스쳐 이름(확장자 제외), 텍스쳐 포맷(ARGB32..)을 입력하면 텍스쳐 객체를 반환.
	 * strPackage에는 패키지 이름을 입력하면된다. Resources 폴더의 텍스쳐를 리턴하려면 null입력. */
	public Texture2D Load(string strPackage, string strName, TextureFormat format)
    {
		return Load(strPackage, strName, format, false);
	}
	public Texture2D Load(string strPackage, string strName, TextureFormat format, bool IsInBytes)
    {
		// A non-empty package name selects the package path; otherwise the texture comes from
		// Resources, and IsInBytes chooses the form.
		if( strPackage != null && strPackage.Length > 0 )
            return _Load(strPackage, strName, format);
		else
            return _Load(strName, format, IsInBytes);
    }

    //! 텍스처 다운로드 데이터로 덮어씌우기.
    /** 텍스처 이름과 바이트 값으로 덮어씌울수 있음 */
    public void UpdateTexture(string strName, byte[] szImage)
    {
        S_Texture texture;
        // Does nothing when the name is not loaded or szImage is null; the reference count stays
        // unchanged.
        if( m_hashList.TryGetValue( strName, out texture ) && szImage != null )
        {
            if (texture.texture != null)
            {
                m_hashTex.Remove(texture.texture);
                DestroyImmediate(texture.texture);
            }

            // LoadImage resizes this 1x1 placeholder to the decoded image's size.
            texture.texture = new Texture2D(1, 1, texture.format, false, false);
            texture.texture.LoadImage(szImage);
            texture.IsBytes = true;

            // For example, a 512x256 image is requested again at 256x128, and the returned texture
            // replaces the entry's texture.
            if (isLowMode)
                texture.texture = EVDAZOMath.ResizeTexture(texture.texture, texture.texture.width / 2, texture.texture.height / 2);
        
            // Registered after any resize, so the reverse map points from the texture object
            // callers actually hold.
            if (texture.texture != null)
                m_hashTex[texture.texture] = strName;
        }
    }

	//! 텍스쳐 해제.
	/* 텍스쳐 이름을 입력. */
	public void Remove(string strName)
    {
		if (strName == null)
			return;

		S_Texture texture = null;
		if (m_hashList.TryGetValue (strName, out texture)) {
			// Each Remove undoes one Load; only when the count reaches zero is the texture
			// released and the entry deleted from both maps.
			texture.nRefCount--;
			if( texture.nRefCount == 0 )
            {
                if (texture.texture != null)
                    m_hashTex.Remove(texture.texture);

                if (texture.IsBytes)
                {
                    DestroyImmediate(texture.texture);
                    texture.texture = null;
                }
                else
                {
                    Resources.UnloadAsset(texture.texture);
                    texture.texture = null;
                }

				m_hashList.Remove(strName);
			}
		}
	}
	//! 텍스쳐 해제.
	/* 텍스쳐 객체를 입력. */
	public void Remove(Texture2D texture)
    {
		if (texture == null)
			return;

		string strName = null;
		// Textures this manager did not hand out are ignored.
		if (m_hashTex.TryGetValue (texture, out strName))
        {
			Remove (strName);
		}
	}
	
	//! 텍스쳐 찾기.
	/* 텍스쳐 이름을 입력하면 텍스쳐 객체를 반환. */
	public Texture2D Find(string strName)
    {
		S_Texture texture = null;
		// Lookup only; the reference count is not changed.
		if( m_hashList.TryGetValue(strName, out texture) )
        {
			return texture.texture;
		}
		
		return null;
	}

	//! 텍스쳐 로딩.
	/*! 텍스쳐 이름으로 텍스쳐 객체 반환. */
	Texture2D _Load(string strPackage, string strName, TextureFormat format)
    {
		S_Texture texture = null;
		if( !m_hashList.TryGetValue(strName, out texture) )
        {
			EVDAZOPackage package = EVDAZOPackageMgr.Inst.Find(strPackage);
			// If the package or the data is missing, the entry is still cached with a null texture
			// and a count of 1, so later loads return null until it is removed.
			byte[] szData = package == null ? null : package.Find(strName);

			texture = new S_Texture();
			texture.nRefCount = 1;
			texture.format = format;

			if (szData != null)
            {
				texture.texture = new Texture2D(1, 1, format, false, false);
				if(szData != null) texture.texture.LoadImage(szData);
				szData = null;
                texture.IsBytes = true;

                // 메모리 저용량 기기의 경우 해상도 출력을 최대 1/2로 낮춤
                if (isLowMode)
                    texture.texture = EVDAZOMath.ResizeTexture(texture.texture, texture.texture.width / 2, texture.texture.height / 2);
			}

			m_hashList.Add(strName, texture);
			if( texture.texture != null )
				m_hashTex.Add(texture.texture, strName);
        }
		else {
			// On a cache hit only the count grows; the format argument is ignored.
			texture.nRefCount ++;
		}


		return texture.texture;
	}
	//! 텍스쳐 로딩.
	/*! 텍스쳐 이름으로 텍스쳐 객체 반환. */
    Texture2D _Load(string strName, TextureFormat format, bool IsInBytes)
    {
		S_Texture texture = null;
		if( !m_hashList.TryGetValue(strName, out texture) )
        {
			texture = new S_Texture();

			texture.nRefCount = 1;
			texture.format = format;
            if (IsInBytes)
            {
                // The name with ".png" appended is loaded as raw bytes; if no such asset exists,
                // the texture stays null.
                TextAsset textAsset = Resources.Load(strName + ".png", typeof(TextAsset)) as TextAsset;
                if (textAsset != null)
                {
                    texture.texture = new Texture2D(1, 1, format, false, false);
                    texture.texture.LoadImage(textAsset.bytes);
                    texture.IsBytes = true;
                    textAsset = null;

                    // 메모리 저용량 기기의 경우 해상도 출력을 최대 1/2로 낮춤
                    if (isLowMode)
                        texture.texture = EVDAZOMath.ResizeTexture(texture.texture, texture.texture.width / 2, texture.texture.height / 2);
                }
            }
            else
            {
			    // Loaded as an imported Texture2D, so it is released through Resources.UnloadAsset
			    // rather than destroyed.
			    texture.texture = (Resources.Load(strName, typeof(Texture2D)) as Texture2D);
			    texture.IsBytes = false;
            }

			m_hashList.Add(strName, texture);
			if(texture.texture != null)
				m_hashTex.Add(texture.texture, strName);
        }
		else {
			texture.nRefCount ++;
		}

		return texture.texture;
	}
}
