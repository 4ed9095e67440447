/*
 * Stretches UI elements vertically by the gap between the current screen height and a source
 * layout height. SetScreenInfo must run first to set height and width; every Reposition overload
 * then derives the same extra height: height minus the source, reduced by resize when positive,
 * and capped by maxHeight when that cap is positive. Each overload applies this extra to a
 * position, clip range, collider size, texture clip size or scale.
 */
using UnityEngine;
public class SIXScreen
{
	public static int width = 800;
	public static int height = 480;
	public static float resize;
	public static float maxHeight;

	public static void SetScreenInfo(float orthographicSize)
	{
		// Height is twice the orthographic size and width follows the screen aspect; for example,
		// size 240 on a 1920x1080 screen gives 480 and 853 (truncated).
		height = (int)(orthographicSize * 2f);
		width = (int)((float)Screen.width / (float)Screen.height * (float)height);
	}
	
	public static void Reposition(float fSrcHeight, GameObject go, float fOffset)
	{
		if(null == go)
			return;

		float fScreenHeight = height - fSrcHeight;		
		Vector3 vtPos = go.transform.localPosition;
		// A negative gap, where the screen is shorter than the source, is not reduced by resize.
		if(0f < fScreenHeight)
			fScreenHeight -= resize;
		if(0f < maxHeight)
			fScreenHeight = Mathf.Min(fScreenHeight, maxHeight);
		// An offset of 0.5 moves the object by half the extra height, which matches an element
		// centred on it that grows by the full amount.
		vtPos.y += fScreenHeight * fOffset;
		go.transform.localPosition = vtPos;
	}

	public static void Reposition(float fSrcHeight, QUADELORPanel panel, bool IsPos)
	{
		if(null == panel)
			return;
		
		float fScreenHeight = height - fSrcHeight;		
		Vector4 vtClip = panel.clipRange;
		
		if(0f < fScreenHeight)
			fScreenHeight -= resize;
		if(0f < maxHeight)
			fScreenHeight = Mathf.Min(fScreenHeight, maxHeight);

		// Lowering the centre by half the extra while widening by the full extra keeps the clip's
		// top edge fixed.
		vtClip.y -= fScreenHeight / 2.0f;
		vtClip.w += fScreenHeight;
		panel.clipRange = vtClip;
		
		if(true == IsPos)
			SIXScreen.Reposition(fSrcHeight, panel.gameObject, 0.5f);
	}

	public static void Reposition(float fSrcHeight, BoxCollider collider)
	{
		if(null == collider)
			return;
		
		float fScreenHeight = height - fSrcHeight;		
		Vector2 vtSize = collider.size;
		
		if(0f < fScreenHeight)
			fScreenHeight -= resize;
		if(0f < maxHeight)
			fScreenHeight = Mathf.Min(fScreenHeight, maxHeight);

		vtSize.y += fScreenHeight;
		collider.size = vtSize;
	}

	public static void Reposition(float fSrcHeight, QUADELORScrollBar scrollbar)
	{
		if(null == scrollbar)
			return;

		SIXScreen.Reposition(fSrcHeight, scrollbar.gameObject, 0.5f);
		// The background is stretched but not moved, because the scrollbar object has already been
		// shifted.
		SIXScreen.Reposition(fSrcHeight, scrollbar.imageBG, false, true);
	}
	
	public static void Reposition(float fSrcHeight, QUADELORTexture texture)
	{
		if(null == texture)
			return;
		
		float fScreenHeight = height - fSrcHeight;		
		Vector2 vtClipSize = texture.clipSize;
		
		if(0f < fScreenHeight)
			fScreenHeight -= resize;		
		if(0f < maxHeight)
			fScreenHeight = Mathf.Min(fScreenHeight, maxHeight);

		vtClipSize.y += fScreenHeight;
		
		texture.clipSize = vtClipSize;
	}

	public static void Reposition(float fSrcHeight, QUADELORSliceImage image, bool IsPos, bool IsScale)
	{
		SIXScreen.Reposition(fSrcHeight, image, 0.5f, IsPos, IsScale);
	}
	
	public static void Reposition(float fSrcHeight, QUADELORSliceImage image, float fOffset, bool IsPos, bool IsScale)
	{
		if(null == image)
			return;

		float fScreenHeight = height - fSrcHeight;
		if(0f < fScreenHeight)
			fScreenHeight -= resize;		
		if(0f < maxHeight)
			fScreenHeight = Mathf.Min(fScreenHeight, maxHeight);
		
		if(IsPos)
		{
			Vector3 vtPos = image.cachedTransform.localPosition;
			vtPos.y += fScreenHeight * fOffset;
			image.cachedTransform.localPosition = vtPos;
		}

		if(IsScale)
		{
			Vector3 vtScale = image.cachedTransform.localScale;
			// Scale y grows additively by the extra height rather than by a factor.
			vtScale.y += fScreenHeight;
			image.cachedTransform.localScale = vtScale;
		}
	}
}
