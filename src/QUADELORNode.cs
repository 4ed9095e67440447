using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A transform a QUADELORPanel keeps track of, and the geometry of its widget if it has one. The
/// geometry is built in widget space by Rebuild, moved into panel space by TransformVerts and
/// appended to the panel's buffers by Fill (as EVDAZOLayerWidget does for layers).
/// </summary>
public class QUADELORNode
{
	public Transform		trans;
	public QUADELORWidget	widget;

	/// <summary>
	/// Set by the panel each frame: 1 changed, 0 unchanged, -1 not known yet (taken from the
	/// parents).
	/// </summary>
	public int				changeFlag	= -1;
	/// <summary>
	/// 1 visible, 0 hidden, -1 not checked yet.
	/// </summary>
	public int				visibleFlag	= -1;
	/// <summary>
	/// 1 when the last Rebuild gave no vertices, so the panel does not rebuild it every frame.
	/// </summary>
	public int				emptyVertex	= 0;

	bool					m_IsActive	= false;
	Vector3					m_vPos;
	Quaternion				m_qRot;
	Vector3					m_vScale;

	List<Vector3>			m_listVerts		= null;
	List<Vector2>			m_listUVs		= null;
	List<Color32>			m_listColors	= null;
	List<Vector3>			m_listRtpVerts	= null;

	public List<Vector3> verts		{ get { return m_listVerts; } }
	public List<Vector3> rtpVerts	{ get { return m_listRtpVerts; } }

	public QUADELORNode(Transform t)
	{
		trans		= t;
		m_vPos		= t.localPosition;
		m_qRot		= t.localRotation;
		m_vScale	= t.localScale;
	}

	/// <summary>
	/// True when the active state or the local position, rotation or scale changed since the last
	/// call; a parent's move reaches the children through the panel's change flags.
	/// </summary>
	public bool HasChanged()
	{
		bool bActive = trans.gameObject.activeInHierarchy && (null == widget || widget.enabled);

		if (m_IsActive != bActive || (bActive && (m_vPos != trans.localPosition || m_qRot != trans.localRotation || m_vScale != trans.localScale)))
		{
			m_IsActive	= bActive;
			m_vPos		= trans.localPosition;
			m_qRot		= trans.localRotation;
			m_vScale	= trans.localScale;
			return true;
		}
		return false;
	}

	public void Rebuild(Vector3 pivotOffset)
	{
		if (null == m_listVerts)
		{
			m_listVerts		= new List<Vector3>();
			m_listUVs		= new List<Vector2>();
			m_listColors	= new List<Color32>();
		}
		else
		{
			m_listVerts.Clear();
			m_listUVs.Clear();
			m_listColors.Clear();
		}

		// Cleared so Fill emits nothing until TransformVerts runs again.
		if (null != m_listRtpVerts)
		{
			m_listRtpVerts.Clear();
		}

		widget.OnFill(m_listVerts, m_listUVs, m_listColors);
		for (int i = 0; i < m_listVerts.Count; ++i)
		{
			m_listVerts[i] += pivotOffset;
		}

		emptyVertex = (0 == m_listVerts.Count) ? 1 : 0;
	}

	public void TransformVerts(Matrix4x4 widgetToPanel)
	{
		if (null == m_listRtpVerts)
		{
			m_listRtpVerts = new List<Vector3>();
		}
		else
		{
			m_listRtpVerts.Clear();
		}

		for (int i = 0; i < m_listVerts.Count; ++i)
		{
			Vector3 vVertex		= m_listVerts[i];
			Vector3 vTransPos	= widgetToPanel.MultiplyPoint3x4(vVertex);
			// The geometry's own z is kept instead of the transformed z.
			vTransPos.z			= vVertex.z;
			m_listRtpVerts.Add(vTransPos);
		}
	}

	public void Fill(SIXList<Vector3> verts, SIXList<Vector2> uvs, SIXList<Color32> cols)
	{
		if (null != m_listRtpVerts)
		{
			for (int i = 0; i < m_listRtpVerts.Count; ++i)
			{
				verts.Add(m_listRtpVerts[i]);
				uvs.Add(m_listUVs[i]);
				cols.Add(m_listColors[i]);
			}
		}
	}
}
