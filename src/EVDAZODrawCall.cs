/*
 * Builds a mesh of quads from caller-supplied vertex, UV and color lists and renders it, switching
 * to a clipping variant of the material's shader when clipping is set. MakeMesh creates or reuses
 * the MeshFilter, MeshRenderer and Mesh, and OnWillRenderObject relies on it having run, since
 * only MakeMesh stores the renderer. A dirty flag, raised by a clipping change, makes
 * OnWillRenderObject pick a shader once per change: it either copies the base material into a
 * private instance using the clip shader, or falls back to the shared material and destroys the
 * instance. While an instance exists, clip range, sharpness and main texture are pushed into it
 * before each render.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
[AddComponentMenu("EVDAZO/Draw Call")]
public class EVDAZODrawCall : MonoBehaviour
{
	public enum E_CLIPPING
	{
		None			= 0,
		HardClip		= 1,
		AlphaClip		= 2,
		SoftClip		= 3
	}

	private enum E_WIDGET_TYPE
	{
		Default			= 0,
		Font			= 1,
		Layer			= 2,
		Total			= 3
	}

	private Transform			m_tmCach				= null;
	private Material			m_material				= null;
	private Mesh				m_mesh					= null;
	private MeshFilter			m_meshFilter			= null;
	private MeshRenderer		m_meshRender			= null;
	/// <summary>
	/// Dirty flag: true at start and after clipping changes, cleared once OnWillRenderObject has
	/// picked the material.
	/// </summary>
	private bool				m_IsRest				= true;
	private E_CLIPPING			m_eClipping				= E_CLIPPING.None;
	private Vector4				m_vClipRange;
	private Vector2				m_ptClipSoft;
	private Material			m_matInst				= null;

	/// <summary>	캐쉬된 Transform	</summary>
	public Transform cachedTransform
	{
		get
		{
			if (null == m_tmCach)
			{
				m_tmCach	= transform;
			}
			return m_tmCach;
		}
	}

	/// <summary>	재질	</summary>
	public Material material
	{
		get { return m_material; }
		set { m_material = value; }
	}

	/// <summary>	삼각형 개수	</summary>
	public int triangles
	{
		// Each quad is 4 vertices and 2 triangles, so this is half the vertex count; e.g. 8
		// vertices give 4.
		get { return m_mesh.vertexCount >> 1; }
	}


	/// <summary>	Clipping	</summary>
	public E_CLIPPING clipping
	{
		get { return m_eClipping; }
		set
		{
			if (value != m_eClipping)
			{
				m_eClipping	= value;
				m_IsRest	= true;
			}
		}
	}


	/// <summary>	Clip Range	</summary>
	public Vector4 clipRange
	{
		get { return m_vClipRange; }
		set { m_vClipRange = value; }
	}


	/// <summary>	Clip Softness	</summary>
	public Vector2 clipSoftness
	{
		get { return m_ptClipSoft; }
		set { m_ptClipSoft = value; }
	}


	/// <summary>	커스텀 머티리얼	</summary>
	private Material customMaterial
	{
		get
		{
			// Created on first use as a copy of the base material and put on the renderer, so clip
			// values are never written to the shared material.
			if (null == m_matInst)
			{
				m_matInst				= new Material(m_material);
				m_meshRender.sharedMaterial = m_matInst;
			}
			return m_matInst;
		}
	}

	
	/// <summary>	렌더링되기 전 호출	</summary>
	private void OnWillRenderObject()
	{
		if (m_IsRest && (null != m_material) && (null != m_material.shader))
		{
			bool bSetMat		= (clipping != E_CLIPPING.None);

			if (bSetMat)
			{
				string strShader		= string.Empty;
				Shader shader			= null;
				E_WIDGET_TYPE eWT		= E_WIDGET_TYPE.Total;

				// The base shader's name picks the widget family; any unlisted shader counts as
				// Default.
				if (m_material.shader.name.Equals("EVDAZO/Transparent Color+Alpha"))				eWT		= E_WIDGET_TYPE.Layer;
				else if (m_material.shader.name.Equals("SIXFont/Transparent Colored") ||
						 m_material.shader.name.Equals("GUI/Text Shader"))						eWT		= E_WIDGET_TYPE.Font;
				else																			eWT		= E_WIDGET_TYPE.Default;

				switch (m_eClipping)
				{
					case E_CLIPPING.HardClip:
						switch (eWT)
						{
							case E_WIDGET_TYPE.Default:			strShader	= "Unlit/Transparent Colored (HardClip)";			break;
							case E_WIDGET_TYPE.Font:			strShader	= "SIXFont/Transparent Colored (HardClip)";			break;
							case E_WIDGET_TYPE.Layer:			strShader	= "EVDAZO/Transparent Colored (HardClip)";			break;
						}
						break;

					case E_CLIPPING.AlphaClip:
						switch (eWT)
						{
							case E_WIDGET_TYPE.Default:			strShader	= "Unlit/Transparent Colored (AlphaClip)";			break;
							case E_WIDGET_TYPE.Font:			strShader	= "SIXFont/Transparent Colored (AlphaClip)";			break;
							case E_WIDGET_TYPE.Layer:			strShader	= "EVDAZO/Transparent Colored (AlphaClip)";			break;
						}
						break;

					case E_CLIPPING.SoftClip:
						switch (eWT)
						{
							case E_WIDGET_TYPE.Default:			strShader	= "Unlit/Transparent Colored (SoftClip)";			break;
							case E_WIDGET_TYPE.Font:			strShader	= "SIXFont/Transparent Colored (SoftClip)";			break;
							case E_WIDGET_TYPE.Layer:			strShader	= "EVDAZO/Transparent Colored (SoftClip)";				break;
						}
						break;
				}

				// If no case matched, the name stays empty; if no shader is found, bSetMat turns
				// false and the shared-material path below runs.
				shader					= Shader.Find(strShader);

				if (null != shader)
				{
					customMaterial.shader = shader;

					if (eWT == E_WIDGET_TYPE.Layer)
					{
						// Layer shaders need the mask texture copied from the base material into
						// the instance.
						customMaterial.SetTexture("_MaskTex", m_material.GetTexture("_MaskTex"));
					}
				}
				else														bSetMat		= false;
			}

			// Reached when clipping is None or its shader is missing: the renderer goes back to
			// the shared material and any instance is destroyed.
			if (!bSetMat)
			{
				m_meshRender.sharedMaterial	= m_material;
				if (null != m_matInst)
				{
					DestroyImmediate(m_matInst);
					m_matInst				= null;
				}
			}
			m_IsRest						= false;
		}

		if (null != m_matInst)
		{
			m_matInst.SetVector("_ClipRange", m_vClipRange);

			// 1000 stands for no softness on an axis; otherwise sharpness is range over softness,
			// e.g. clipRange.z 200 with softness.x 10 gives 20.
			Vector2 vClipSoft	= new Vector2(1000.0f, 1000.0f);

			if (0.0 < m_ptClipSoft.x)	vClipSoft.x		= m_vClipRange.z / m_ptClipSoft.x;
			if (0.0 < m_ptClipSoft.y)	vClipSoft.y		= m_vClipRange.w / m_ptClipSoft.y;

			m_matInst.SetVector("_ClipSharpness", vClipSoft);
			// Keeps the instance showing the base material's current texture if that changes after
			// the copy was made.
			if (null != m_material && m_matInst.mainTexture != m_material.mainTexture)
			{
				m_matInst.mainTexture			= m_material.mainTexture;
			}
		}
	}

	/// <summary>	파괴됐을 때	</summary>
	private	void OnDestroy()
	{
		// The mesh and the instance are created by this component, so it destroys them here.
		if (null != m_mesh)
		{
			m_mesh.Clear();
			DestroyImmediate(m_mesh);
			m_mesh	= null;
		}

		if (null != m_matInst)
		{
			DestroyImmediate(m_matInst);
			m_matInst			= null;
		}
	}


	/// <summary>	메쉬 생성	</summary>
	/// <param name="verts">버텍스</param>
	/// <param name="uvs">UV</param>
	/// <param name="cols">칼라</param>
	public void MakeMesh(List<Vector3> verts, List<Vector2> uvs, List<Color32> cols)
	{
		MakeMesh(verts, uvs, cols, null);
	}


	/// <summary>	메쉬 생성	</summary>
	/// <param name="verts">버텍스 V3 리스트</param>
	/// <param name="uvs">UV 리스트</param>
	/// <param name="cols">칼라 리스트</param>
	/// <param name="uvs2">2번째 UV 리스트</param>
	public void MakeMesh(List<Vector3> verts, List<Vector2> uvs, List<Color32> cols, List<Vector2> uvs2)
	{
		int nCount			= verts.Count;

		// Builds only when the lists are non-empty, equal in length and a multiple of 4; otherwise
		// any existing mesh is emptied.
		if (0 < nCount && (nCount == uvs.Count) && (nCount == cols.Count) && (nCount % 4 == 0))
		{
			int				nIndex			= 0;
			// Six indices per quad: 8 vertices give (8>>1)*3 = 12, and the quad at ii splits into
			// (ii, ii+1, ii+2) and (ii, ii+2, ii+3).
			int[]			pTri			= new int[(nCount >> 1) * 3];

			for (int ii = 0; ii < nCount; ii += 4)
			{
				pTri[nIndex++]	= ii;
				pTri[nIndex++]	= ii + 1;
				pTri[nIndex++]	= ii + 2;
				pTri[nIndex++]	= ii;
				pTri[nIndex++]	= ii + 2;
				pTri[nIndex++]	= ii + 3;
			}

			if (null == m_meshFilter)
			{
				if (null == (m_meshFilter = GetComponent<MeshFilter>()))
				{
					m_meshFilter = gameObject.AddComponent<MeshFilter>();
				}
			}

			if (null == m_meshRender)
			{
				if (null == (m_meshRender = GetComponent<MeshRenderer>()))
				{
					// The base material and the no-shadow settings are applied only to a renderer
					// this component adds; an existing one keeps its settings.
					m_meshRender				= gameObject.AddComponent<MeshRenderer>();
					m_meshRender.sharedMaterial	= m_material;
					m_meshRender.castShadows	= false;
					m_meshRender.receiveShadows	= false;
				}
			}

			// The mesh is reused across calls and cleared before new arrays are assigned.
			if (null == m_mesh)					m_mesh	= new Mesh();
			else								m_mesh.Clear();

			m_mesh.vertices				= verts.ToArray();
			m_mesh.colors32				= cols.ToArray();
			m_mesh.triangles			= pTri;
			m_mesh.uv					= uvs.ToArray();
			// The second UV set is written only when supplied and non-empty.
			if (null != uvs2 && 0 < uvs2.Count)	m_mesh.uv1			= uvs2.ToArray();
			
			pTri						= null;

			m_meshFilter.mesh			= m_mesh;
		}
		else
		{
			if (null != m_mesh)					m_mesh.Clear();
		}
	}
}
