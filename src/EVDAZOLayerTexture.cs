/*
 * Draws the main texture as a single quad. OnFill emits a unit quad from (0,0) to (1,-1) with full
 * UVs and the widget color, and MakePixelPerfect scales the transform so that quad covers the
 * texture's pixel size in world space.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Texture class.
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("SIX/2D/Layer/Texture")]
public class EVDAZOLayerTexture : EVDAZOLayerWidget
{
	/// <summary>
	/// Raises the update event.
	/// </summary>
    public override bool OnUpdate() { return false; }

	/// <summary>
	/// Makes the pixel perfect.
	/// </summary>
	public override void MakePixelPerfect()
	{
		Texture2D tex = this.mainTexture;
		
		if (null != tex)
		{
			Vector3 vScale = cachedTransform.localScale;
			Vector3 vScaleParent = (null == cachedTransform.parent) ? Vector3.one : cachedTransform.parent.lossyScale;

			// A parent scale near zero on an axis is replaced by 1, which keeps the division below
			// finite.
			vScaleParent.x = (0.00001f < Mathf.Abs(vScaleParent.x)) ? vScaleParent.x : 1.0f;
			vScaleParent.y = (0.00001f < Mathf.Abs(vScaleParent.y)) ? vScaleParent.y : 1.0f;
			
			// Example: with a 256-pixel-wide texture and a parent world x scale of 2, local x
			// becomes 128, so the world width is 256.
			vScale.x = tex.width / vScaleParent.x;
			vScale.y = tex.height / vScaleParent.y;
			vScale.z = 1.0f;
			
			cachedTransform.localScale = vScale;
		}
	}

	/// <summary>
	/// Raises the fill event.
	/// </summary>
    /// <param name="verts">Verts.</param>
    /// <param name="uvs">Uvs.</param>
    /// <param name="cols">Cols.</param>
	public override void OnFill(List<Vector3> verts, List<Vector2> uvs, List<Color32> cols, List<Vector2> uvs2)
	{
		verts.Add(new Vector3(0.0f, 0.0f, 0.0f));
		verts.Add(new Vector3(1.0f, 0.0f, 0.0f));
		verts.Add(new Vector3(1.0f, -1.0f, 0.0f));
		verts.Add(new Vector3(0.0f, -1.0f, 0.0f));
		
		// The quad extends downward from its origin, so the top vertices take v = 1 and the
		// texture stays upright.
		uvs.Add(new Vector2(0.0f, 1.0f));
		uvs.Add(new Vector2(1.0f, 1.0f));
		uvs.Add(new Vector2(1.0f, 0.0f));
		uvs.Add(new Vector2(0.0f, 0.0f));
		
		cols.Add(color);
		cols.Add(color);
		cols.Add(color);
		cols.Add(color);
	}
}
