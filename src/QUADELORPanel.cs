using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("SIX/UI/Panel")]
[ExecuteInEditMode]

public class QUADELORPanel : MonoBehaviour
{
	static float[] m_fTemp = new float[4];
	[SerializeField] QUADELORDrawCall.E_CLIPPING m_eClipping;					// Clipping
	[SerializeField] E_DEBUG m_eDebug = E_DEBUG.Gizmos;						// overlap image border

	[SerializeField] Vector4 m_vClipRange = Vector4.zero;					//xy: center, zw: size
	[SerializeField] Vector2 m_ptClipSoft = new Vector2(40.0f, 40.0f);			// clip soft
	[SerializeField] bool m_IsStatic;
	[SerializeField] bool m_IsZOrder;

	Transform m_tmCach;

	Dictionary<Transform, QUADELORNode> m_hashChild = new Dictionary<Transform, QUADELORNode>();
	List<QUADELORWidget>				m_listWidget = new List<QUADELORWidget>();
	List<QUADELORWidget>				m_listRemoveWidget = new List<QUADELORWidget>();
	List<Material> m_listChanged = new List<Material>();
	List<QUADELORDrawCall> m_listDrawCall = new List<QUADELORDrawCall>();
	Dictionary<Material, List<float>> m_hashZOrder = new Dictionary<Material, List<float>>();

	// xyz position

	SIXList<Vector3> m_listVerts = new SIXList<Vector3>();
	SIXList<Vector2> m_listUvs = new SIXList<Vector2>();
	SIXList<Color32> m_listCols = new SIXList<Color32>();

	List<Material> m_listDelMaterial = new List<Material>();

	SIXList<Vector3> m_listDivVerts = new SIXList<Vector3>();
	SIXList<Vector2> m_listDivUvs = new SIXList<Vector2>();
	SIXList<Color32> m_listDivCols = new SIXList<Color32>();

	float m_fAlphaRate = 1;

	Matrix4x4 m_matWorldToLocal = Matrix4x4.identity;
	Vector2 m_ptMin = Vector2.zero;
	Vector2 m_ptMax = Vector2.zero;



	public bool isStatic
	{
		get { return m_IsStatic; }
		set { if( m_IsStatic != value ) { m_IsStatic = value; m_IsRebuildAll = true; } }
	}

	public bool isZOrder
	{
		get { return m_IsZOrder; }
		set { if( m_IsZOrder != value ) { m_IsZOrder = value; m_IsRebuildAll = true; } }
	}
	
	public bool isRebildAll
	{
		get { return m_IsRebuildAll; }
		set { m_IsRebuildAll = true; }
	}


	public Transform cachedTransform
	{
		get { if( null == m_tmCach ) m_tmCach = transform; return m_tmCach; }
	}

	public enum E_DEBUG
	{
		None=0,
		Gizmos=1,
		Geometry=2,
	}

	public E_DEBUG debugInfo
	{
		get { return m_eDebug; }
		set
		{
			if( value != m_eDebug )
			{
				List<QUADELORDrawCall> list = drawCalls;
				HideFlags flags = (value == E_DEBUG.Geometry) ? HideFlags.DontSave : HideFlags.HideAndDontSave;

				m_eDebug = value;

				for( int i = 0; i < list.Count; ++i )
				{
					QUADELORDrawCall dc = list[ i ];
					GameObject go = dc.gameObject;
					go.SetActive( false ); go.hideFlags = flags; go.SetActive( true );
				}
			}
		}
	}

	public QUADELORDrawCall.E_CLIPPING clipping
	{
		get { return m_eClipping; }
		set { m_eClipping = value; }
	}
	
	public Vector4 clipRange
	{
		get { return m_vClipRange; }
		set { m_vClipRange = value; }
	}
	
	public Vector2 clipSoftness
	{
		get { return m_ptClipSoft; }
		set { m_ptClipSoft = value; }
	}

	public List<QUADELORWidget> widgets
	{
		get { return m_listWidget; }
	}

	public List<QUADELORDrawCall> drawCalls
	{
		get
		{
			for( int i = m_listDrawCall.Count; 0 < i; )
			{
				QUADELORDrawCall dc = m_listDrawCall[ --i ];
				if( null==dc ) m_listDrawCall.RemoveAt( i );
			}

			return m_listDrawCall;
		}
	}
	
	public bool isAlphaRateWidget
	{
		get { return m_IsAlphaRateWidget; }
		set { m_IsAlphaRateWidget = value; }
	}

	public void AddDeleteMaterial( Material mat )
	{
		if( null == mat ) return;
		if( !m_listDelMaterial.Contains( mat ) ) m_listDelMaterial.Add( mat );
	}

	public void RemoveDeleteMaterial()
	{
		if( 0 < m_listDelMaterial.Count )
		{
			for( int i = 0; i < m_listDelMaterial.Count; ++i )
			{
				Material mat = m_listDelMaterial[ i ];
				DestroyImmediate( mat );
			}
			m_listDelMaterial.Clear();
		}
	}

	public QUADELORNode GetNode( Transform tm )
	{
		QUADELORNode node = null;
		if( null != tm ) m_hashChild.TryGetValue( tm, out node );
		return node;
	}

	public float alphaRate
	{
		get { return m_fAlphaRate; }
		set {
				if( m_fAlphaRate != value )
				{
					for( int i = 0; i < m_listWidget.Count; ++i )
					{
						QUADELORWidget widget = m_listWidget[ i ];
						widget.alphaRate = value;
					}
					m_fAlphaRate = value;
				}
			}
	}


	void Start()
	{
		m_IsRebuildAll = true;
	}

	void OnEnable()
	{
		m_IsRebuildAll = true;
	}

	void OnDisable()
	{
		for( int i = m_listDrawCall.Count; 0 < i; )
		{
			QUADELORDrawCall dc = m_listDrawCall[ --i ];
			if( null != dc ) DestroyImmediate( dc.gameObject );
		}
		
		m_listDrawCall.Clear();
		m_listChanged.Clear();

		m_hashZOrder.Clear();
	}
	
	public void LateUpdate()
	{
		UpdateTransformMatrix();
		
		if( !m_IsStatic || m_IsRebuildAll ) UpdateTransforms();

		UpdateWidgets();

		if( m_IsDepthChanged || m_IsRebuildAll )
		{
			m_IsDepthChanged = false;
			m_listWidget.Sort( QUADELORWidget.CompareFunc );
		}

		if( 0 < m_listChanged.Count )
		{
			for( int i = 0; i < m_listChanged.Count; ++i )
			{
				Material mat = m_listChanged[ i ];
				Fill( mat );
			}
			m_listChanged.Clear();
		}

		RemoveDeleteMaterial();

		UpdateDrawcalls();

		m_IsRebuildAll = false;
	}

	void OnDrawGizmos()
	{
		if( m_eDebug == E_DEBUG.Gizmos && m_eClipping != QUADELORDrawCall.E_CLIPPING.None )
		{
			Vector3 size = new Vector3( m_vClipRange.z, m_vClipRange.w, 0.0f );
			
			if( size.x == 0 ) size.x = Screen.width;
			if( size.y == 0 ) size.y = Screen.height;

			Gizmos.matrix = transform.localToWorldMatrix;
			Gizmos.color = Color.magenta;
			Gizmos.DrawWireCube( new Vector3( m_vClipRange.x, m_vClipRange.y, 0.0f ), size );
		}
	}



	QUADELORNode AddTransform( Transform t )
	{
		QUADELORNode node = null;
		QUADELORNode retNode = null;

		for( ; (null != t) && (t != cachedTransform); t = t.parent )
		{
			if( m_hashChild.TryGetValue( t, out node ) )
			{
				if( retNode == null ) retNode = node; break;
			}
			
			node = new QUADELORNode( t );
			if( retNode == null ) retNode = node;
			m_hashChild.Add( t, node );
		}

		return retNode;
	}

	void RemoveTransform( Transform t )
	{
		if( null != t )
		{
			while( m_hashChild.Remove(t) )
			{
				t = t.parent;
				if( (null == t) || (t == cachedTransform) || (null != t.GetComponentInChildren<QUADELORWidget>()) ) break;
			}
		}
	}

	public void AddWidget( QUADELORWidget w )
	{
		if( (null != w) && w.gameObject.activeSelf )
		{
			QUADELORNode node = AddTransform( w.cachedTransform );

			if( node != null )
			{
				node.widget = w;
				node.widget.node = node;

				if( m_IsAlphaRateWidget ) w.alphaRate = m_fAlphaRate;

				if( !m_listWidget.Contains( w ) ) m_listWidget.Add( w );

				AddZOrder( w );
				MarkMaterialAsChanged( w.material );

				m_IsDepthChanged = true;
			}
		}

		return;
	}

	public void RemoveWidget( QUADELORWidget w )
	{
		if( null != w )
		{
			QUADELORNode node = GetNode( w.cachedTransform );

			if( node != null )
			{
				AddZOrder( w );
				MarkMaterialAsChanged( w.material );
				RemoveTransform( w.cachedTransform );
		
				w.node = null;
			}
		
			m_listWidget.Remove( w );
		}
	}

	public void MarkDepthAsChanged( Material mat )
	{
		m_IsDepthChanged = true;
		MarkMaterialAsChanged( mat );
	}
	
	public void MarkMaterialAsChanged( Material mat )
	{
		if( null != mat && !m_listChanged.Contains( mat ) )
		{
			m_listChanged.Add( mat );
		}
	}
	
	public void AddZOrder( QUADELORWidget widget )
	{
		if( !m_IsZOrder          || null == widget ||
		    null == widget.material ) return;

		Material material = widget.material;
		List< float > listZOrder = null;
		
		if( !m_hashZOrder.TryGetValue( material, out listZOrder ) )
		{
			listZOrder = new List< float >();

			m_hashZOrder.Add( material, listZOrder );
		}

		float fZOrder = widget.cachedTransform.position.z;

		if( !listZOrder.Contains( fZOrder ) ) listZOrder.Add( fZOrder );
	}
	
	static List< QUADELORNode > m_listHierarchy = new List< QUADELORNode >();

	int GetChangeFlag( QUADELORNode start )
	{
		int flag = start.changeFlag;

		if( flag == -1 )
		{
			Transform t = start.trans.parent;

			for( ; ; )
			{
				QUADELORNode node;

				if( m_hashChild.TryGetValue( t, out node ) )
				{
					flag = node.changeFlag;
					t = t.parent;
					
					if( flag == -1 )
					{
						m_listHierarchy.Add( node );
					}
					else
					{
						break;
					}
				}
				else
				{
					flag = 0;
					break;
				}
			}
			
			for( int i = 0; i < m_listHierarchy.Count; ++i )
			{
				QUADELORNode item = m_listHierarchy[ i ];
				item.changeFlag = flag;
			}
			
			m_listHierarchy.Clear();
		}
		
		return flag;
	}

	float m_fMatrixTime; bool m_IsDepthChanged; bool m_IsRebuildAll;
	bool m_IsAlphaRateWidget;

	void UpdateTransformMatrix()
	{
		float time = Time.time;
		
		if( time == 0 || m_fMatrixTime != time )
		{
			m_fMatrixTime = time;
			m_matWorldToLocal = cachedTransform.worldToLocalMatrix;

			if( m_eClipping != QUADELORDrawCall.E_CLIPPING.None )
			{
				Vector2 size = new Vector2( m_vClipRange.z, m_vClipRange.w );

				if( size.x == 0 ) size.x = Screen.width; if( size.y == 0 ) size.y = Screen.height;
		
				size *= 0.5f;
		
				m_ptMin.x = m_vClipRange.x  - size.x; m_ptMin.y = m_vClipRange.y - size.y;
				m_ptMax.x = m_vClipRange.x  + size.x; m_ptMax.y = m_vClipRange.y + size.y;
			}
		}
	}

	void UpdateTransforms()
	{
		bool b_Change = false;

		foreach( KeyValuePair< Transform, QUADELORNode > pair in m_hashChild )
		{
			QUADELORNode node = pair.Value;

			if( null == node.trans ) m_listRemoved.Add( node.trans );
			else
			{
				if( node.HasChanged() )
				{
					node.changeFlag = 1; b_Change = true;
				}
				else
				{
					node.changeFlag = -1;
				}
			}
		}

		if( 0 < m_listRemoved.Count )
		{
			for( int i = 0; i < m_listRemoved.Count; ++i )
			{
				Transform t = m_listRemoved[ i ];
				m_hashChild.Remove( t );
			}
			m_listRemoved.Clear();
		}
 
		if( b_Change || m_IsRebuildAll )
		{
			foreach( KeyValuePair< Transform, QUADELORNode > pair in m_hashChild )
			{
				QUADELORNode node = pair.Value;
				
				if( null != node.widget )
				{
					// conditional update

					if( node.changeFlag == -1 ) node.changeFlag = GetChangeFlag( node );
					
					if( node.changeFlag == 1 )
					{
						int visible = IsVisible( node.widget ) ? 1 : 0;
						
						if( (visible == 1) || (node.visibleFlag != 0) )
						{
							Material mat = node.widget.material;
							
							node.visibleFlag = visible;
							
							AddZOrder( node.widget );
							MarkMaterialAsChanged( mat );
						}
					}
				}
			}
		}
	}
	
	void UpdateWidgets()
	{
		for(int i = m_listWidget.Count; 0 < i;)
		{
			QUADELORWidget widget = m_listWidget[ --i ];

			if( null == widget ) m_listWidget.RemoveAt( i );
			else
			{
				QUADELORNode node = widget.node;
				
				if( node != null && node.visibleFlag == 1 && null != node.widget )
				{

					if( node.widget.IsPanelUpdate() || node.emptyVertex != 1 && ( node.verts == null || node.verts.Count == 0 ) )
					{
						Vector3 vOffset = new Vector3( node.widget.pivotOffset.x, node.widget.pivotOffset.y, 0 );
						Vector2 vRelatyve = node.widget.relativeSize;

						vOffset.x *= vRelatyve.x;
						vOffset.y *= vRelatyve.y;

						node.Rebuild( vOffset );
						
						Material material = node.widget.material;
						
						AddZOrder( node.widget );
						MarkMaterialAsChanged( material );

					} else if( m_IsRebuildAll )
					{
						Material material = node.widget.material;
						
						AddZOrder( node.widget );
						MarkMaterialAsChanged( material );
					}

					if( node.verts != null && 0 < node.verts.Count )
					{
						if( node.changeFlag == 1 || ( node.rtpVerts == null || node.rtpVerts.Count != node.verts.Count ) )
						{
							node.TransformVerts( m_matWorldToLocal * node.trans.localToWorldMatrix );
						}
					}
				}
			}
		}
	}

	public void UpdateDrawcalls()
	{
		Vector4 vClip = Vector4.zero; Vector2 softSize = m_ptClipSoft;

		if( m_eClipping != QUADELORDrawCall.E_CLIPPING.None )
		{
			vClip = new Vector4( m_vClipRange.x, m_vClipRange.y, m_vClipRange.z * 0.5f, m_vClipRange.w * 0.5f );
			
			if( vClip.z == 0 ) vClip.z = Screen.width	* 0.5f;
			if( vClip.w == 0 ) vClip.w = Screen.height	* 0.5f;
			
#if UNITY_WP8 || UNITY_METRO || UNITY_FLASH
#else
			RuntimePlatform platform = Application.platform;

			if( platform == RuntimePlatform.WindowsPlayer || platform == RuntimePlatform.WindowsWebPlayer || platform == RuntimePlatform.WindowsEditor )
			{
			    vClip.x -= 0.5f;
			    vClip.y += 0.5f;
			}
#endif
			vClip.x *= cachedTransform.lossyScale.x;
			vClip.y	*= cachedTransform.lossyScale.y;
			vClip.z *= cachedTransform.lossyScale.x;
			vClip.w *= cachedTransform.lossyScale.y;
			softSize.x *= cachedTransform.lossyScale.x; 
			softSize.y *= cachedTransform.lossyScale.y; 
		}
		
		Transform tm = cachedTransform;
		
		if( 0 < drawCalls.Count )
		{
			for( int i = 0; i < m_listDrawCall.Count; ++i )
			{
				QUADELORDrawCall dc = m_listDrawCall[ i ];
				dc.UpdateTM(tm, m_eClipping, vClip, softSize, 0);		// note : fix 131222. 클리핑 설정때문 MaterialProperty 사용시 성능 하락 요인.
			}
		}
	}

	bool IsVisible( Vector3 a, Vector3 b, Vector3 c, Vector3 d )
	{
		UpdateTransformMatrix();
		a = m_matWorldToLocal.MultiplyPoint3x4(a); b = m_matWorldToLocal.MultiplyPoint3x4(b);
		c = m_matWorldToLocal.MultiplyPoint3x4(c); d = m_matWorldToLocal.MultiplyPoint3x4(d);
		m_fTemp[ 0 ] = a.x; m_fTemp[ 1 ] = b.x; m_fTemp[ 2 ] = c.x; m_fTemp[ 3 ] = d.x;
		float minX = Mathf.Min( m_fTemp ); 
		float maxX = Mathf.Max( m_fTemp );
		
		m_fTemp[ 0 ] = a.y; m_fTemp[ 1 ] = b.y; m_fTemp[ 2 ] = c.y; m_fTemp[ 3 ] = d.y;
		
		float minY = Mathf.Min( m_fTemp ); 
		float maxY = Mathf.Max( m_fTemp );

		if( maxX < m_ptMin.x ) return false;
		if( maxY < m_ptMin.y ) return false;
		if( minX > m_ptMax.x ) return false;
		if( minY > m_ptMax.y ) return false;

		return true;
	}

	public bool IsVisible( QUADELORWidget w )
	{
		if( !w.enabled || !w.gameObject.activeInHierarchy || null == w.mainTexture || w.color.a < 1 )
		{
			return false;
		}

		if( m_IsStatic || m_eClipping == QUADELORDrawCall.E_CLIPPING.None ) return true;

		Vector2 size = w.relativeSize;
		Vector2 vOffset = Vector2.Scale( w.pivotOffset, size );
		Vector3 v = new Vector3( vOffset.x, vOffset.y, 0 );
		Vector3 v1 = v; v.x += size.x; v.y -= size.y;

		Transform trans = w.cachedTransform;
		Vector3 a = trans.TransformPoint( v );
		Vector3 b = trans.TransformPoint( new Vector3( v.x, v1.y, 0 ) );
		Vector3 c = trans.TransformPoint( new Vector3( v1.x, v.y, 0 ) );
		Vector3 d = trans.TransformPoint( v1 );

		return IsVisible(a, b, c, d);
	}
	
	QUADELORDrawCall GetDrawCall( Material mat, bool IsCreate, float fZOrder )
	{
		if( 0 < drawCalls.Count )
		{
			for( int i = 0; i < m_listDrawCall.Count; ++i )
			{
				QUADELORDrawCall dc = m_listDrawCall[ i ];
				if( (!m_IsZOrder                    && dc.material == mat) ||
				    (m_IsZOrder && (dc.material == mat && dc.zOrder == fZOrder) ) )
				{
					return dc;
				}
			}
		}

		QUADELORDrawCall newDC = null;
		
		if( IsCreate )
		{
			newDC = CreateDrawCall( mat, fZOrder );
			m_listDrawCall.Add( newDC );
		}

		return newDC;
	}

	QUADELORDrawCall CreateDrawCall( Material mat, float fZOrder )
	{
		QUADELORDrawCall newDC = null;

		GameObject go = new GameObject( "_UIDrawCall [" + mat.name + "]" );		
		go.hideFlags = HideFlags.HideAndDontSave;
		go.layer = gameObject.layer;
		
		newDC = go.AddComponent< QUADELORDrawCall >();
		
		newDC.material = mat;
		newDC.zOrder   = fZOrder;

		return newDC;
	}

	static List<Transform> m_listRemoved = new List<Transform>();

	/// Fill the draw call.

	void Fill( Material mat )
	{
		if( m_IsZOrder )
		{
			List<float> listZOrder = null;

			if( m_hashZOrder.TryGetValue( mat, out listZOrder ) )
			{
				foreach( float fZOrder in listZOrder )
				{
					_Fill( mat, fZOrder );
				}
				
				listZOrder.Clear();
			}
		}
		else
		{
			_Fill( mat, 0 );
		}
	}

	/// Fill the draw call.

	void _Fill( Material mat, float fZOrder )
	{
		if( null == mat ) return;
		
		// Find all widgets connected to this draw call
		for( int i = 0; i < m_listWidget.Count; ++i )
		{
			QUADELORWidget widget = m_listWidget[ i ];
			
			if( !m_IsZOrder && (widget.material != mat)      ) continue;
			if(  m_IsZOrder && (widget.material != mat ||
			   fZOrder != widget.cachedTransform.position.z) ) continue;
			
			// the widget to list
			QUADELORNode node = GetNode( widget.cachedTransform );

			if( node != null && node.visibleFlag == 1 ) node.Fill( m_listVerts, m_listUvs, m_listCols );
		}

		int vertexCount = m_listVerts.size;

		if( 0 < vertexCount )
		{
			QUADELORDrawCall dc = GetDrawCall( mat, true, fZOrder );

			int triangleCount = ((vertexCount >> 1) * 3);
			
			dc.DestroyChild();
			
			// 65535 * 3 = 196605
			if( 65535 < triangleCount )
			{
				List< QUADELORDrawCall > listChild = dc.listDC;

				// A UI that is 200,000 triangles or larger is a waste of resources
				int batch = 43690, offset = 0, index = 0; batch = (batch / 4) * 4;
				
				while( 0 < vertexCount )
				{
					int len = Mathf.Min( batch, vertexCount );
					
					for( int i = 0; i < len; ++i )
					{
						m_listDivVerts.Add( m_listVerts[ offset ] );
						m_listDivUvs.Add( m_listUvs[ offset ] );
						m_listDivCols.Add( m_listCols[ offset ] );
						++offset;
					}

					vertexCount -= len;

					dc.MakeMesh( m_listDivVerts, m_listDivUvs, m_listDivCols );
					m_listDivVerts.Clear(); m_listDivUvs.Clear(); m_listDivCols.Clear();

					if( 0 < vertexCount )
					{
						if( index < listChild.Count )
						{
							dc = listChild[ index ];
						}
						else
						{
							dc = CreateDrawCall( mat, fZOrder );
							listChild.Add( dc );
						}
						
						++index;
					}
				}
				
				// Remove the child draw calls that are no longer used
				for( int i = listChild.Count; index < i; )
				{
					QUADELORDrawCall child = listChild[ --i ];
					if( null != child ) DestroyImmediate( child.gameObject );
					listChild.RemoveAt( i );
				}

				m_listVerts.Clear(); m_listUvs.Clear(); m_listCols.Clear();
			}
			else
			{
				dc.MakeMesh( m_listVerts, m_listUvs, m_listCols );
			}
			
		}
		else
		{
			// Remove the unused draw call
			QUADELORDrawCall dc = GetDrawCall( mat, false, fZOrder );
			if( null != dc )
			{
				m_listDrawCall.Remove( dc );
				DestroyImmediate( dc.gameObject );
			}
		}

		m_listVerts.Clear(); m_listUvs.Clear(); m_listCols.Clear();
	}

	public static QUADELORPanel Find( Transform trans, bool IsCreate )
	{
		QUADELORPanel panel = null;
		
		for( ; (null == panel) && (null != trans); trans = trans.parent )
		{
			if( null != (panel = trans.GetComponent< QUADELORPanel >()) || (null == trans.parent) ) break;
		}
		
		if( null == panel && IsCreate ) panel = trans.gameObject.AddComponent< QUADELORPanel >();
	
		return panel;
	}

	public static QUADELORPanel Find( Transform trans )
	{
		return Find( trans, true );
	}
}
