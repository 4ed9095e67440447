/*
 * Scrolls a texture endlessly inside the widget's quad. Update accumulates a float position from
 * movement per second and keeps its rounded-up whole value. OnFill wraps that value by the
 * transform's world size along the scroll axis and emits up to two strips, each showing one slice
 * of the texture. This moves a seam across the quad while the two slices always add up to the
 * whole texture.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// EVDAZOLayerTextureScroll class.
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("SIX/2D/Layer/TextureScroll")]
public class EVDAZOLayerTextureScroll : EVDAZOLayerWidget
{
	#region enum

	// 스크롤 방향
	public enum E_DIR_SCROLL
	{
		/// <summary>
		/// Order matters: OnFill divides the value by 2, so the first two entries select vertical
		/// scrolling and the next two horizontal.
		/// </summary>
		Top2Bottom = 0,
		Bottom2Top,
		Left2Right,
		Right2Left,
		Total,
	}

#endregion

	//스크롤 할 방향 설정
	[SerializeField]
	private E_DIR_SCROLL m_eDirScroll;

	// 스크롤 이동할 위치
	private float m_fPos;
	/// <summary>
	/// Whole-unit form of m_fPos, refreshed only in Update; setting pos changes m_fPos but leaves
	/// this value as it is until the next Update.
	/// </summary>
	private int m_nPos;

	// 스크롤 될 속력
	[SerializeField]
	private int m_nMovement = 320;

	// 플레이시킬것인가?
	private bool m_IsPlay = true;

	/// <summary>
	/// Gets or sets the e dir scroll.
	/// </summary>
	/// <value>The e dir scroll.</value>
    public E_DIR_SCROLL eDirScroll
	{
		get { return m_eDirScroll; }
		set { if(value != m_eDirScroll) { m_eDirScroll = value; m_IsChanged = true; } }
	}

	/// <summary>
	/// Gets or sets the movement.
	/// </summary>
	/// <value>The movement.</value>
	public int movement
	{
		get { return m_nMovement; }
		set { m_nMovement = value; }
	}

	/// <summary>
	/// Gets or sets the pos.
	/// </summary>
	/// <value>The pos.</value>
	public float pos
	{
		get { return m_fPos; }
		set { if(value != m_fPos) { m_fPos = value; m_IsChanged = true;} }
	}

	/// <summary>
	/// Gets the pos int.
	/// </summary>
	/// <value>The pos int.</value>
	public int posInt
	{
		get { return m_nPos; }
	}

	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="EVDAZOLayerTextureScroll"/> play.
	/// </summary>
	/// <value><c>true</c> if play; otherwise, <c>false</c>.</value>
	public bool play
	{
		get { return m_IsPlay; }
		set { m_IsPlay = value; }
	}

	/// <summary>
	/// Raises the re start event.
	/// </summary>
    protected override void OnStart() {}

	/// <summary>
	/// Update this instance.
	/// </summary>
	public override void Update()
	{
		// When paused, the base Update is skipped as well, not just the position advance.
		if(m_IsPlay == false) return;

		float f = m_nMovement * Time.deltaTime;
		int nOldPos = m_nPos;
		m_fPos += f;
		// Example: movement 320 over a 0.016 s frame adds 5.12, so m_fPos 5.12 gives m_nPos 6; the
		// changed flag is raised only when this whole value moves.
		m_nPos = Mathf.CeilToInt(m_fPos);
		if (nOldPos != m_nPos) m_IsChanged = true;
		
		base.Update();
	}

	/// <summary>
	/// Raises the fill event.
	/// </summary>
    /// <param name="verts">Verts.</param>
    /// <param name="uvs">Uvs.</param>
    /// <param name="cols">Cols.</param>
	public override void OnFill(List<Vector3> verts, List<Vector2> uvs, List<Color32> cols, List<Vector2> uvs2)
	{
		int nWidth = mainTexture.width;
		int nHeight = mainTexture.height;

		Vector3 vScale = cachedTransform.lossyScale;
		// The reciprocal of the world scale turns world units into the quad's local range; x takes
		// the absolute value so strip widths stay positive on a mirrored transform.
		Vector2 vrScale = new Vector2(Mathf.Abs(1.0f / vScale.x), 1.0f / vScale.y);
		
		int nDirection = (int)m_eDirScroll / 2;
		if(0 == nDirection)
		{
			int nMaxScaleY = Mathf.CeilToInt(vScale.y);
			// A world height that rounds up to 0 draws nothing, and this also keeps the integer
			// modulo below from dividing by zero.
			if(0 == nMaxScaleY) return;
			int nDelta1 = m_nPos % nMaxScaleY;
			
			// Example: height 200 and m_nPos 250 give nDelta1 50; Top2Bottom uses 50 and
			// Bottom2Top uses 150, so the seam runs the other way. With nDelta1 0, one strip gets
			// zero size and is skipped.
			int nDelta = (m_eDirScroll == E_DIR_SCROLL.Bottom2Top) ? nMaxScaleY - nDelta1 : nDelta1;
		
			float nDeltaDiv = nMaxScaleY - nDelta;

			// Texture pixels per world unit; since nDelta plus nDeltaDiv equals nMaxScaleY, the
			// two UV slices together span nHeight pixels.
			float scaler = (float)nHeight / (float)nMaxScaleY;
			
			if(0 < nDelta)
			{
				verts.Add(new Vector3(0.0f, 0.0f, 0.0f));
				verts.Add(new Vector3(1.0f, 0.0f, 0.0f));
				verts.Add(new Vector3(1.0f, -vrScale.y * nDelta, 0.0f));
				verts.Add(new Vector3(0.0f, -vrScale.y * nDelta, 0.0f));
				
				Rect objUVRect;

				/// Set UV
				{
					Rect src = new Rect();
					src.x = 0;
					src.y = nHeight;
					src.width = nWidth;
					// The top strip samples nDelta * scaler pixels measured from y = nHeight; with
					// a 100-pixel texture and the numbers above, that is 25 pixels.
					src.height = nDelta * scaler;
					objUVRect = EVDAZOMath.ConvertToTexCoords(src, nWidth, nHeight);
					Vector2 min = new Vector2(objUVRect.x, objUVRect.y);
					Vector2 max = new Vector2(objUVRect.x + objUVRect.width, objUVRect.y + objUVRect.height);
	
					uvs.Add(new Vector2(min.x, max.y));
					uvs.Add(new Vector2(max.x, max.y));
					uvs.Add(new Vector2(max.x, min.y));
					uvs.Add(new Vector2(min.x, min.y));
				}

				cols.Add(color);
				cols.Add(color);
				cols.Add(color);
				cols.Add(color);
			}
			
			if(0.0f < nDeltaDiv)
			{
				verts.Add(new Vector3(0.0f, -vrScale.y * nDelta, 0.0f));
				verts.Add(new Vector3(1.0f, -vrScale.y * nDelta, 0.0f));
				verts.Add(new Vector3(1.0f, -vrScale.y * vScale.y, 0.0f));
				verts.Add(new Vector3(0.0f, -vrScale.y * vScale.y, 0.0f));
				
				Rect objUVRect;

				/// Set UV
				{
					Rect src = new Rect();
					src.x = 0;
					// The lower strip takes the remaining 75 pixels in that example, starting at y
					// = 25.
					src.y = nHeight - nDeltaDiv * scaler;
					src.width = nWidth;
					src.height = nDeltaDiv * scaler;
					objUVRect = EVDAZOMath.ConvertToTexCoords(src, nWidth, nHeight);
					Vector2 min = new Vector2(objUVRect.x, objUVRect.y);
					Vector2 max = new Vector2(objUVRect.x + objUVRect.width, objUVRect.y + objUVRect.height);
	
					uvs.Add(new Vector2(min.x, max.y));
					uvs.Add(new Vector2(max.x, max.y));
					uvs.Add(new Vector2(max.x, min.y));
					uvs.Add(new Vector2(min.x, min.y));
				}

				cols.Add(color);
				cols.Add(color);
				cols.Add(color);
				cols.Add(color);					
			}
		}
		else	// left, right
		{
			int nMaxScaleX = Mathf.CeilToInt(Mathf.Abs(vScale.x));
			if(0 == nMaxScaleX) return;
			int nDelta1 = m_nPos % nMaxScaleX;
			
			int nDelta = (m_eDirScroll == E_DIR_SCROLL.Right2Left) ? nMaxScaleX - nDelta1 : nDelta1;
		
			float nDeltaDiv = nMaxScaleX - nDelta;

			float scaler = (float)nWidth / (float)nMaxScaleX;

			if(0 < nDelta)
			{
				verts.Add(new Vector3(0.0f, 0.0f, 0.0f));
				verts.Add(new Vector3(vrScale.x * nDelta, 0.0f, 0.0f));
				verts.Add(new Vector3(vrScale.x * nDelta, -1.0f, 0.0f));
				verts.Add(new Vector3(0.0f, -1.0f, 0.0f));

				Rect objUVRect;

				/// Set UV
				{
					Rect src = new Rect();
					// The left strip shows the texture's right-hand part, from x = nDeltaDiv *
					// scaler onward, and the right strip shows the part from x 0, so the image
					// appears shifted right by nDelta.
					src.x = nDeltaDiv * scaler;
					src.y = 0;
					src.width = nDelta * scaler;
					src.height = nHeight;
					objUVRect = EVDAZOMath.ConvertToTexCoords(src, nWidth, nHeight);
					Vector2 min = new Vector2(objUVRect.x, objUVRect.y);
					Vector2 max = new Vector2(objUVRect.x + objUVRect.width, objUVRect.y + objUVRect.height);
	
					uvs.Add(new Vector2(min.x, max.y));
					uvs.Add(new Vector2(max.x, max.y));
					uvs.Add(new Vector2(max.x, min.y));
					uvs.Add(new Vector2(min.x, min.y));
				}
				
				cols.Add(color);
				cols.Add(color);
				cols.Add(color);
				cols.Add(color);
			}
			
			if(0.0f < nDeltaDiv)
			{
				verts.Add(new Vector3(vrScale.x * nDelta, 0.0f, 0.0f));
				verts.Add(new Vector3(vrScale.x * Mathf.Abs(vScale.x), 0.0f, 0.0f));
				verts.Add(new Vector3(vrScale.x * Mathf.Abs(vScale.x), -1.0f, 0.0f));
				verts.Add(new Vector3(vrScale.x * nDelta, -1.0f, 0.0f));

				Rect objUVRect;

				/// Set UV
				{
					Rect src = new Rect();
					src.x = 0;
					src.y = 0;
					src.width = nDeltaDiv * scaler;
					src.height = nHeight;
					objUVRect = EVDAZOMath.ConvertToTexCoords(src, nWidth, nHeight);
					Vector2 min = new Vector2(objUVRect.x, objUVRect.y);
					Vector2 max = new Vector2(objUVRect.x + objUVRect.width, objUVRect.y + objUVRect.height);
	
					uvs.Add(new Vector2(min.x, max.y));
					uvs.Add(new Vector2(max.x, max.y));
					uvs.Add(new Vector2(max.x, min.y));
					uvs.Add(new Vector2(min.x, min.y));
				}

				cols.Add(color);
				cols.Add(color);
				cols.Add(color);
				cols.Add(color);
			}
		}
	}
}
