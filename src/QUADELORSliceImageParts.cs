/*
 * Splits one image's sprite into nine child clip objects arranged as a 3x3 grid. Assigning image
 * creates the nine children on first use. It then either lays them out through SetImage or clears
 * their sprite names when the image is null. SetImage derives per-column and per-row offsets and
 * sizes from the sprite's padding, size and border. It gives every part the same atlas and sprite
 * with its own uvOffset. alphaRate forwards one value to every part.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("SIX/UI/Image/SliceImageParts")]
[ExecuteInEditMode]
public class QUADELORSliceImageParts : MonoBehaviour
{
	private QUADELORImage m_image = null;

	private List<QUADELORImageClip> m_imageParts = new List<QUADELORImageClip>();
	
	public QUADELORImage image
	{
		get { return m_image; }
		set 
		{
			m_image = value;
			if (0 == m_imageParts.Count)
			{
				for (int i = 0; i < 9; ++i)
				{
					GameObject newObj = new GameObject("Parts_" + i.ToString());
					// Because this runs in edit mode, DontSave keeps the generated parts out of
					// saved scenes.
					newObj.hideFlags = HideFlags.DontSave;
					newObj.transform.parent = transform;
					newObj.transform.localPosition = Vector3.zero;
					QUADELORImageClip imageClip = newObj.AddComponent<QUADELORImageClip>();
					m_imageParts.Add(imageClip);
				}
			}
			
			if (null != m_image)
			{
				SetImage();
			}
			else
			{
				for (int i = 0; i < m_imageParts.Count; ++i)
				{
					m_imageParts[i].spriteName = string.Empty;
				}
			}
		}
	}

	public List<QUADELORImageClip> parts { get { return m_imageParts; } }

	public float alphaRate
	{
		set
		{
			for (int i = 0; i < m_imageParts.Count; ++i)
			{
				m_imageParts[i].alphaRate = value;
			}
		}
	}

	// Use this for initialization
	void Start()
	{

	}

	void Enable()
	{
		m_image.gameObject.SetActive(false);
	}
	
	public void SetImage()
	{
		if( null != m_image && null != m_image.sprite )
		{
			for (int i = 0; i < m_imageParts.Count; ++i)
			{
				// Names are cleared first, so every part is reassigned from scratch.
				m_imageParts[i].spriteName = string.Empty;
			}

			Texture2D tex = m_image.mainTexture;
			Vector2 vSize = m_image.sprite.GetSize(tex.width, tex.height);
			
			Rect rPadding = m_image.sprite.rcPadding;
			// The border is converted to pixels against the atlas texture size.
			Rect rBoder = EVDAZOMath.ConvertToPixels(m_image.sprite.rcBorder, m_image.atlas.texture.width, m_image.atlas.texture.height);
			
			Vector2 vPadding = Vector2.zero;
			// Full padded extent: left plus right padding plus the sprite size on each axis.
			vPadding.x = rPadding.x + rPadding.width + vSize.x;
			vPadding.y = rPadding.y + rPadding.height + vSize.y;
			
			float[] aOffsetsX = {rPadding.x, rPadding.x + rBoder.x, rPadding.x + vSize.x - rBoder.width};
			float[] aWidth = {vPadding.x - rPadding.x - rBoder.x, rPadding.width + rBoder.width, rPadding.width};
			
			float[] aOffsetsY = {rPadding.y, rPadding.y + rBoder.height, rPadding.y + vSize.y - rBoder.y};
			float[] aHeight = {vPadding.y - rPadding.y - rBoder.height, rPadding.height + rBoder.y, rPadding.height};
			
			for (int i = 0; i < m_imageParts.Count; ++i)
			{
				m_imageParts[i].atlas = m_image.atlas;
				m_imageParts[i].spriteName = m_image.spriteName;
				m_imageParts[i].MakePixelPerfect();
				// Part i takes column i % 3 and row i / 3, so part 5 uses column 2, row 1; the
				// case for 0 yields 0 and 0, matching the formula.
				int nOffsetIndex = (0 == i) ? 0 : i % 3;
				int nWideIndex = (0 == i) ? 0 : i / 3;
				m_imageParts[i].uvOffset = new Rect(aOffsetsX[nOffsetIndex], aOffsetsY[nWideIndex],
				                                    aWidth[nOffsetIndex], aHeight[nWideIndex]);
				m_imageParts[i].changed = true;
			}
		}
	}
}
