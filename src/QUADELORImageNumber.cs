/*
 * Draws a non-negative integer, optionally with a leading plus sign, as a row of atlas sprites
 * with one quad per character. The number setter builds the layout: it stores each character's UV
 * rect and pixel rect in two parallel lists and sets the transform's local scale to the total
 * pixel size. OnFill multiplies by the inverse of that scale, so quads are placed in pixels.
 * Update can count the shown value toward a target, one step every 0.05 seconds.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("SIX/UI/Image/ImageNumber")]
[ExecuteInEditMode]
public class QUADELORImageNumber : QUADELORWidget
{
	[SerializeField] private EVDAZOAtlas			m_atlas;
	[SerializeField] private string				m_strSpriteFormat;
	[SerializeField] private Vector2			m_ptGap;
	[SerializeField] private int				m_nNumber;
	[SerializeField] private float				m_fFirstScale;

	private int 				m_nOldNumber;
	private int 				m_nAniNumber;

	private float				m_fTime;

	private bool 				m_IsPlus;
	private bool 				m_IsAnimate;

	private List<Rect> 			m_listNumber = new List<Rect>();
	private List<Rect>			m_listUVPixel = new List<Rect>();

	/// <summary>
	/// Changing the atlas also switches the material to the atlas material, or to null when the
	/// atlas is cleared.
	/// </summary>
	public EVDAZOAtlas atlas { get { return m_atlas; } set { if(value != m_atlas) { m_atlas = value; material = (null == m_atlas) ? null : m_atlas.material; } } }
	/// <summary>
	/// Resetting the stored number to -1 forces the number setter to rebuild, since it skips a
	/// value equal to the current one; the number is stashed first and set back so the layout is
	/// rebuilt with the new sprites.
	/// </summary>
	public string spriteFormat { get { return m_strSpriteFormat; } set { if(string.IsNullOrEmpty(m_strSpriteFormat) || m_strSpriteFormat != value) { int nNum = m_nNumber; m_strSpriteFormat = value; m_nNumber = -1; number = nNum; } } }
	public Vector2 gap { get { return m_ptGap; } set { if(m_ptGap != value) { int nNum = m_nNumber; m_nNumber = -1; m_ptGap = value; number = nNum; } } }
	public float firstScale { get { return m_fFirstScale; } set { if(m_fFirstScale != value) { int nNum = m_nNumber; m_nNumber = -1; m_fFirstScale = value; number = nNum; } } }

	public bool isPlus { get { return m_IsPlus; } set { m_IsPlus = value;  } }

	/// <summary>
	/// Starts a count from 0: the shown number is set to 0, and Update then steps m_nOldNumber
	/// toward m_nAniNumber.
	/// </summary>
	public int numberAni { get { return m_nOldNumber; } set { if(m_nOldNumber != value) { m_nOldNumber = 0; m_nAniNumber = value; m_IsAnimate = true; number = 0;} } }
	public int number 
	{ 
		get 
		{ 
			return m_nNumber; 
		} 
		set 
		{ 
			// Negative values are ignored, and so is the current value, which is why callers set
			// m_nNumber to -1 first.
			if(0 <= value && m_nNumber != value) 
			{ 
				string strNumber = ((m_IsPlus)? "+" : string.Empty) + value.ToString(); 
				Texture2D texture = mainTexture;
				Vector3 ptScale = Vector3.zero;

				m_nNumber = value; 
				m_listNumber.Clear();
				m_listUVPixel.Clear();

				for(int n = 0; n < strNumber.Length; ++n) 
				{ 
					// The character is put into the sprite format. A character with no sprite is
					// skipped, but the gap still depends on its position n.
					EVDAZOAtlas.Sprite spriteInfo = m_atlas.GetSprite(string.Format(m_strSpriteFormat, strNumber[n])); 
					if(null == spriteInfo) 
						continue;

					Rect rcPixels = EVDAZOMath.ConvertToPixels(spriteInfo.rcUV, (int)(texture.width * m_atlas.ptTexScale.x), (int)(texture.height * m_atlas.ptTexScale.y)); 

					// Example: "105" with 10x16 sprites and a gap of (2, 3) gives a width of
					// 10+2+10+2+10 = 34 and a height of 16+3 = 19.
					ptScale.x += rcPixels.width;
					if(0 < n)
						ptScale.x += m_ptGap.x;

					ptScale.y = Mathf.Max(ptScale.y, rcPixels.height + Mathf.Abs(m_ptGap.y));

					m_listNumber.Add(spriteInfo.rcUV);
					m_listUVPixel.Add(rcPixels);
				} 

				cachedTransform.localScale = ptScale;
				changed = true;
			} 
		} 
	}

	protected override void OnStart() 
	{ 
		int nOldNum = m_nNumber;
		m_nNumber = -1;
		number = nOldNum;
	}

	public override bool OnUpdate() 
	{ 
		return false;
	}

	public override void Update() 
	{ 
		base.Update();  
		if(m_IsAnimate)
		{
			if(m_nAniNumber != m_nOldNumber)
			{
				m_fTime += Time.deltaTime;
				if(0.05f <= m_fTime) 
				{ 
					// The step is never larger than the remaining difference, so the count stops
					// exactly on the target.
					int nNumVariable = _GetVariableNum(m_nAniNumber - m_nOldNumber);
					m_nOldNumber += nNumVariable;
					number = m_nOldNumber;

					m_fTime = 0f; 
				}  
			}
		}
	}

	public override void OnFill(List<Vector3> verts, List<Vector2> uvs, List<Color32> cols) 
	{ 
		Vector2 ptInvScale = new Vector2(1f / cachedTransform.localScale.x, 1f / cachedTransform.localScale.y);
		Vector2 pt = Vector2.zero;
		Color32 c = colorResult;

		for(int n = 0; n < m_listNumber.Count; ++n)
		{  
			Vector2 ptLT = new Vector2(m_listNumber[n].xMin, m_listNumber[n].yMin); 
			Vector2 ptRB = new Vector2(m_listNumber[n].xMax, m_listNumber[n].yMax);  

			// The first digit (index 1 after a plus sign) is enlarged when there is more than one
			// character. For example, a factor of 0.4 widens a 10-pixel digit by 2 on each side.
			float fFirstScale = (((m_IsPlus)? 1 : 0) == n && 1 < m_listNumber.Count)? m_fFirstScale / 2f : 0f;
			verts.Add(new Vector3((pt.x - m_listUVPixel[n].width * fFirstScale) * ptInvScale.x, (pt.y + m_listUVPixel[n].width * fFirstScale) * ptInvScale.y, 0f));
			verts.Add(new Vector3((pt.x + m_listUVPixel[n].width * (1 + fFirstScale)) * ptInvScale.x, (pt.y + m_listUVPixel[n].width * fFirstScale) * ptInvScale.y, 0f));
			verts.Add(new Vector3((pt.x + m_listUVPixel[n].width * (1 + fFirstScale)) * ptInvScale.x, (pt.y - m_listUVPixel[n].height * (1 + fFirstScale)) * ptInvScale.y, 0f));
			verts.Add(new Vector3((pt.x - m_listUVPixel[n].width * fFirstScale) * ptInvScale.x, (pt.y - m_listUVPixel[n].height * (1 + fFirstScale)) * ptInvScale.y, 0f));

			pt.x += m_listUVPixel[n].width + m_ptGap.x;
			// The vertical gap zigzags: the pen moves down by gap.y after even positions and back
			// up after odd ones. A plus sign causes no shift.
			if(!m_IsPlus || (m_IsPlus && 0 < n))
			{
				if(0 == (n + 1) % 2)
					pt.y += m_ptGap.y;
				else 
					pt.y -= m_ptGap.y;
			}
			  
			uvs.Add(new Vector2(ptLT.x, ptRB.y));  
			uvs.Add(ptRB); 
			uvs.Add(new Vector2(ptRB.x, ptLT.y)); 
			uvs.Add(ptLT); 

			cols.Add(c); 
			cols.Add(c); 
			cols.Add(c); 
			cols.Add(c);
		} 
	}

	private int _GetVariableNum(int nNum) 
	{ 
		// The step is a fifth of the difference, at least 1, plus one more once it exceeds 10. A
		// difference of 100 gives 20, raised to 21, and -7 gives -1.
		int nResult = Mathf.Abs(nNum);

		int nDiv = nResult / 5; 
		nDiv = Mathf.Max(1, nDiv);

		if(10 < nDiv)
		{
			if(nResult > (nDiv + 1)) 
				++nDiv; 
		} 

		return (0 < nNum)? nDiv : -nDiv; 
	} 
}
