using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("SIX/2D/Atlas")]
public class EVDAZOAtlas : MonoBehaviour
{
	public List<Sprite> listSprite							= new List<Sprite>();		// 스프라이트 리스트
	/// <summary>
	/// Lazy name cache in front of listSprite. Not serialized by Unity, so it starts empty after
	/// load and is filled by GetSprite or MakeList.
	/// </summary>
	public Dictionary<string, Sprite> hashSprite			= new Dictionary<string, Sprite>();		// 스프라이트 해시
	public Vector2 ptTexScale								= Vector2.one;			// 텍스쳐 스케일

	public const int nBlockSize								= 4;
	public Material m_material;
	private List<Material> m_listMaterial					= new List<Material>();	// 머티리얼 리스트
	/// <summary>
	/// Reused probe for BinarySearch, so lookups allocate no Sprite. Not safe for concurrent
	/// searches.
	/// </summary>
	private Sprite m_sprSearch								= new Sprite();			// sprite 검색용

	[System.Serializable]
	public class Sprite
	{
		public Sprite() { }
		public Sprite(string _strName)
		{
			strName = _strName;
		}

		public string strName														= string.Empty;			// 스프라이트 명
        public byte [] nCollMap = null;
		public UnityEngine.Sprite sprite     = null;          // Sprite 되살림
        public Rect rcUV														= new Rect(0.0f, 0.0f, 0.0f, 0.0f);				// rect
		public Rect rcPadding													= new Rect(0.0f, 0.0f, 0.0f, 0.0f);					// padding - 라이브러리에서 0 0 0 0 으로 줌(y축 잘못줌 - 계산이 필요없어서 그대로 둠)
		public Rect rcBorder													= new Rect(0.0f, 0.0f, 0.0f, 0.0f);			// border
		public Vector2 ptCollMapSize											= Vector2.zero;			// 충돌맵 가로세로 크기
		public Vector2 ptPivot													= Vector2.zero;			// 피봇


		/// <summary>	보더 사이즈를 뺀 스프라이트의 UV값을 구한다.	</summary>
		/// <returns>스프라이트 UV, 보더영역을 뺀</returns>
		public Rect GetBorderRect()
		{
            // rcBorder holds left and bottom insets in x and y, and right and top insets in width
            // and height, all in UV units.
            Rect rc = new Rect(rcUV.x + rcBorder.x, rcUV.y + rcBorder.y, rcUV.width - (rcBorder.x + rcBorder.width), rcUV.height - (rcBorder.y + rcBorder.height));
			return rc;
		}


		/// <summary>	스프라이트의 사이즈를 반환한다.	</summary>
		/// <param name="nTexWidth">텍스쳐의 가로 사이즈</param>
		/// <param name="nTexHeight">텍스쳐의 세로 사이즈</param>
		/// <returns>Sprite Size</returns>
		public Vector2 GetSize(int nTexWidth, int nTexHeight)
		{
			return new Vector2(rcUV.width * nTexWidth, rcUV.height * nTexHeight);
		}


		/// <summary>	충돌맵 데이터를 반환한다.	</summary>
		/// <param name="nX">x 인덱스</param>
		/// <param name="nY">y 인덱스</param>
		/// <value>IsFlip Flip상태</value>
		public bool	GetCollMapData(int nX, int nY, bool IsFlip)
		{
			if ((0 > nX) || ((int)ptCollMapSize.x <= nX) || (0 > nY) || ((int)ptCollMapSize.y <= nY))
			{
				return false;
			}

			// Mirrors the column for flipped sprites. Example: width 10, nX 2 gives 7.
			nX			= (IsFlip) ? (int)(ptCollMapSize.x - 1.0f - nX) : nX;

			byte [] nMask = { 
				0x01,
				0x02,
				0x04,
				0x08,
				0x10,
				0x20,
				0x40,
				0x80
			};

			// Row-major bit index packed 8 per byte, least significant bit first. Example: width
			// 10, (3,1) gives index 13, byte 1, bit 0x20.
			int nIndex	= nX + nY * (int)ptCollMapSize.x;
			int nii		= nIndex / 8;
			int mm		= nIndex % 8;

			// nCollMap must hold at least ceil(width*height/8) bytes.
			return (0 != (nCollMap[nii] & nMask[mm])) ? true : false;
		}
	}


	public class CompSprite : IComparer<Sprite>
	{
		public int Compare(Sprite lhs, Sprite rhs)
		{
			return lhs.strName.CompareTo(rhs.strName);
		}
	}

	#region	// ---------------------- Property

	/// <summary>	텍스쳐	</summary>
	public Texture texture
	{
		get { return (null != material) ? material.mainTexture : null; }
	}


	/// <summary>	재질	</summary>
	public Material material
	{
		get { return m_material; }
		set
		{
			if (m_material != value)
			{
				m_material = value;
			}
		}
	}


	/// <summary>	머티리얼 리스트	</summary>
	public List<Material> listMaterial
	{
		get
		{
			int nCount = m_listMaterial.Count;
			while (0 < nCount)
			{
				if (null == m_listMaterial[--nCount]) m_listMaterial.RemoveAt(nCount);
			}
			return m_listMaterial;
		}
	}
	#endregion
	
	#region	// ---------------------- function

	/// <summary>	셰이더에 맞는 Material 반환, 없다면 기존의 Material을 복사하여 새로만든다.	</summary>
	/// <param name="shader">셰이더</param>
	/// <param name="texMask">Mask texture </param>
	/// <returns>중복되지 않은 머티리얼</returns>
	public Material GetMaterial(Shader shader, Texture texMask)
	{
		foreach (Material mat in listMaterial)
		{
			if (mat.shader == shader)
			{
				if (null == texMask)	return mat;
				else if ((null != texMask) && (mat.GetTexture("_MaskTex") == texMask))	return mat;
			}
		}

		Material ret	= new Material(m_material);		// 기존의 Material을 복사하여 새로만든다.
		ret.shader		= shader;

		if (null != texMask)
		{
			ret.SetTexture("_MaskTex", texMask);
		}

		m_listMaterial.Add(ret);
		
		return ret;
	}

	/// <summary>	리스트의 스프라이트를 찾는다.	</summary>
	/// <param name="name">스프라이트 명</param>
	/// <returns>스프라이트</returns>
	public Sprite GetSprite(string name)
	{
		if (!string.IsNullOrEmpty(name))
		{
			Sprite ret = null;
			if (!hashSprite.TryGetValue(name, out ret) || (null == ret))
			{
				m_sprSearch.strName = name;
				// BinarySearch is only valid while listSprite is sorted by name; call Sort after
				// adding sprites. A hit is cached in hashSprite.
				int nFind = listSprite.BinarySearch(m_sprSearch, new CompSprite());
				
				if (0 <= nFind)
				{
					hashSprite[name] = listSprite[nFind];
					return listSprite[nFind];
				}
			}
			return ret;
		}
		return null;
	}


	/// <summary>	스프라이트 삭제	</summary>
	/// <param name="name">삭제할 스프라이트명</param>
	public void DeleteSprite(string name)
	{
		Sprite ret = null;
		// Removes the sprite from both the list and the hash.
		if (hashSprite.TryGetValue(name, out ret))
		{
			listSprite.Remove(ret);
			hashSprite.Remove(name);
		}
	}


	/// <summary>	알파 높이의 여백 리턴	</summary>
	/// <param name="tex">텍스쳐</param>
	/// <param name="nAlpha">알파</param>
	/// <returns>여백값</returns>
	public static Rect CheckAlphaSpace(	Texture2D	tex,
													int			nAlpha)
	{
		// The 2048 start values cap the result, so textures wider or taller than 2048 give wrong
		// margins. If no pixel is above nAlpha, the result is (2048, 2048, -2048, -2048).
		Rect		rc			= new Rect(2048.0f, 2048.0f, 0.0f, 0.0f);
		Color32[]	pCol		= tex.GetPixels32();

		for (int yy = 0; yy < tex.height; ++yy)
		{
			// Starts at 1 and reports xx-1, which keeps one transparent pixel of margin on the
			// left; the same is done for y below.
			for (int xx = 1; xx < tex.width; ++xx)
			{
				if (nAlpha < pCol[xx + yy * tex.width].a)
				{
					rc.x		= Mathf.Min(rc.x, xx - 1.0f);
					break;
				}
			}

			for (int xx = tex.width - 1; 0 <= xx; --xx)
			{
				if (nAlpha < pCol[xx + yy * tex.width].a)
				{
					// Holds the exclusive right edge until line 785 turns it into a width.
					rc.width	= Mathf.Max(rc.width, xx + 1.0f);
					break;
				}
			}
		}

		for (int xx = 0; xx < tex.width; ++xx)
		{
			for (int yy = 1; yy < tex.height; ++yy)
			{
				if (nAlpha < pCol[xx + yy * tex.width].a)
				{
					rc.y		= Mathf.Min(rc.y, yy - 1.0f);
					break;
				}
			}

			for (int yy = tex.height - 1; 0 <= yy; --yy)
			{
				if (nAlpha < pCol[xx + yy * tex.width].a)
				{
					rc.height	= Mathf.Max(rc.height, yy + 1.0f);
					break;
				}
			}
		}

		rc.width	-= rc.x;
		rc.height	-= rc.y;

		return rc;
	}


	/// <summary>	스프라이트 리스트 정렬	</summary>
	public void Sort()
	{
		hashSprite.Clear();
		listSprite.Sort(new CompSprite());
		MakeList();
	}


	public void Sort(string strSprite, Sprite sprite)
	{
		listSprite.Sort(new CompSprite());
		hashSprite[ strSprite ] = sprite;
	}


	/// <summary>	정렬된 스프라이트명 리스트	</summary>
	/// <returns>스프라이트명 리스트</returns>
	public List<string> GetSortList()
	{
		List<string> listStr = new List<string>();

		foreach (Sprite sprite in listSprite)
		{
			if ((null != sprite) && !string.IsNullOrEmpty(sprite.strName))
			{
				listStr.Add(sprite.strName);
			}
		}

		listStr.Sort();
		return listStr;
	}


	/// <summary>	Atlas clear	</summary>
	private void OnDestroy()
	{
		DestroyMaterial();
	}


	/// <summary>	스프라이트들 삭제	</summary>
	public void DestroySprite()
	{
		listSprite.Clear();
		hashSprite.Clear();
	}


	/// <summary>	머티리얼 삭제	</summary>
	public void DestroyMaterial()
	{
		foreach (Material mat in m_listMaterial)
		{
			DestroyImmediate(mat);
		}
		m_listMaterial.Clear();
	}


	/// <summary>	리스트 갱신	</summary>
	public bool MakeList()
	{
		// Refills only when the counts differ. Duplicate names make the hash smaller, so the
		// refill then runs on every call.
		if (listSprite.Count != hashSprite.Count)
		{
			foreach (Sprite sprite in listSprite)
			{
				hashSprite[sprite.strName] = sprite;
			}
			return true;
		}
		return false;
	}
	#endregion

	/// <summary>	스프라이트명에 해당하는 Unity Sprite를 리턴한다.	</summary>
	/// <param name="strName">스프라이트 명</param>
	/// <returns>Unity Sprite</returns>
	public UnityEngine.Sprite GetSprite2D(string strName)
	{
		EVDAZOAtlas.Sprite sprite	= GetSprite(strName);				// 스프라이트를 찾는다.
		
		if (null != sprite)
		{
            return sprite.sprite;
		}
        return null;
    }
}
