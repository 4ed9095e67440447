using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("SIX/UI/Image/SliceImage")]
[ExecuteInEditMode]
public class QUADELORSliceImage : QUADELORImage
{
	private Rect[] m_rcSlices = new Rect[9];
	private Vector3 m_vScale = Vector3.one;

	public Rect[] rcSlices { get { return m_rcSlices; } }

	public Vector3 vscale
	{
		get
		{
			return cachedTransform.localScale;
		}
		set
		{
			if( value != cachedTransform.localScale )
			{
				cachedTransform.localScale = value;
				changed = true;
			}
		}
	}

	protected override void OnStart()
	{
		base.OnStart();
		m_vScale = cachedTransform.lossyScale;
	}
	
	public override bool OnUpdate ()
	{
		bool flag = base.OnUpdate();

#if UNITY_EDITOR
		if(	false == Mathf.Approximately(cachedTransform.lossyScale.x , m_vScale.x) || 
			false == Mathf.Approximately(cachedTransform.lossyScale.y , m_vScale.y) )
		{
			m_vScale = base.cachedTransform.lossyScale;
			changed = true;
		}
#endif
		
		return flag;
	}

	public override void MakePixelPerfect ()
	{
		Vector3 vscale = this.cachedTransform.localScale;
		vscale.x = Mathf.Abs(vscale.x) * (this.flip ? -1.0f : 1.0f);
		vscale.z = 1;
		this.cachedTransform.localScale = vscale;
	}

	public override void OnFill(List<Vector3> verts, List<Vector2> uvs, List<Color32> cols)
	{
		if( sprite == null )
		{
			return;
		}
		float fOffsetx = 0.0f;
		float fOffsety = 0.0f;
		Vector2 vSrcScale = new Vector2(1.0f / uvPixel.width, 1.0f / uvPixel.height);
		Vector2 vLocalScale = new Vector2(1.0f / Mathf.Abs(cachedTransform.localScale.x), 1.0f / cachedTransform.localScale.y);
		Color32 col = colorResult;
		for (int i = 0; i < m_rcSlices.Length; ++i )
		{
			Vector2 vAni = _CheckScale(i, vSrcScale, vLocalScale);
			verts.Add(new Vector3(vSrcScale.x * fOffsetx, vSrcScale.y * fOffsety, 0.0f));
			verts.Add(new Vector3(vSrcScale.x * (fOffsetx + vAni.x), vSrcScale.y * fOffsety, 0.0f));
			verts.Add(new Vector3(vSrcScale.x * (fOffsetx + vAni.x), vSrcScale.y * (fOffsety - vAni.y), 0.0f));
			verts.Add(new Vector3(vSrcScale.x * fOffsetx, vSrcScale.y * (fOffsety - vAni.y), 0.0f));
			fOffsetx += vAni.x;
			if( 2 == i % 3 )
			{
				fOffsetx = 0.0f;
				fOffsety -= vAni.y;
			}
			_SetUV(i, uvs);
			cols.Add(col); cols.Add(col); cols.Add(col); cols.Add(col);
		}
	}
	public override void UpdateUVs()
	{
		if( null == sprite)
		{
			return;
		}
		base.UpdateUVs();
		Rect rBorder = EVDAZOMath.ConvertToPixels(sprite.rcBorder, (int)(mainTexture.width * atlas.ptTexScale.x), (int)(mainTexture.height * atlas.ptTexScale.y));
		Rect rcParent = uvPixel;
		float[] aWidth = {rBorder.x, rcParent.width - rBorder.x - rBorder.width, rBorder.width};
		float[] aOffsetX = {rcParent.x, rcParent.x + aWidth[0], rcParent.x + rcParent.width - rBorder.width};
		float[] aOffsetY = {rcParent.y + rcParent.height - rBorder.height, rcParent.y + rBorder.y,rcParent.y };
		float[] aHeight = {rBorder.height, rcParent.height - rBorder.height - rBorder.y, rBorder.y };
		
		for( int j = 0; j < 3; ++j )
		{
			for (int i = 0; i < 3; ++i)
			{
				m_rcSlices[i + j * 3] = new Rect(aOffsetX[i], aOffsetY[j], aWidth[i], aHeight[j]);
			}
		}
	}
	private void _SetUV(int nNum, List<Vector2> uvs)
	{
		Rect rSlice = EVDAZOMath.ConvertToTexCoords(m_rcSlices[nNum], (int)(mainTexture.width * atlas.ptTexScale.x), (int)(mainTexture.height * atlas.ptTexScale.y));
		Vector2 min = new Vector2( rSlice.xMin, rSlice.yMin );
		Vector2 max = new Vector2( rSlice.xMax, rSlice.yMax );
		
		uvs.Add(new Vector2(min.x, max.y)); uvs.Add(max);
		uvs.Add(new Vector2(max.x, min.y)); uvs.Add(min);
	}
	private Vector2 _CheckScale(int i, Vector2 vSrcScale, Vector2 vLocalScale)
	{
		Vector2 vAni = new Vector2(m_rcSlices[i].width, m_rcSlices[i].height);
		if (i % 3 == 0 || i % 3 == 2)
		{
			vAni.x = vAni.x / vSrcScale.x * vLocalScale.x;
		}
		else
		{
			float fMinBorder = m_rcSlices[i - 1].width / vSrcScale.x * vLocalScale.x;
			float fMaxBorder = m_rcSlices[i + 1].width / vSrcScale.x * vLocalScale.x;
			vAni.x = uvPixel.width - fMinBorder - fMaxBorder;
		}
		if (i / 3 == 0 || i / 3 == 2)
		{
			vAni.y = vAni.y / vSrcScale.y * vLocalScale.y;
		}
		else
		{
			float fMinBorder = m_rcSlices[0].height / vSrcScale.y * vLocalScale.y;
			float fMaxBorder = m_rcSlices[6].height / vSrcScale.y * vLocalScale.y;
			vAni.y = uvPixel.height - fMinBorder - fMaxBorder;
		}
		return vAni;
	}
}
