/*
 * Collects the widgets registered to it, keeps those that fall inside an optional orthographic
 * camera's view, and groups them by material into batches, each drawn by a hidden renderer object
 * whose mesh is rebuilt when something changes. LateUpdate drives everything in order: it steps a
 * few sprite renderers, refreshes the panel matrix and view bounds, updates all widgets or only
 * the queued ones, regroups them when depth is dirty, and refills the meshes of renderers marked
 * as changed. Several dirty flags (rebuild-all, depth, transform) and a sorted changed-renderer
 * list carry state between these steps. Most public setters only raise the rebuild-all flag, so
 * their effect shows in the next LateUpdate.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
[AddComponentMenu("SIX/2D/Layer/Panel")]
public class EVDAZOLayerPanel : MonoBehaviour
{
	public enum E_DEBUG
	{
		None = 0,
		Gizmos,
		Geometry,
	}

	/// <summary>
	/// The debugInfo setter uses this value to choose the hide flags of the renderer objects.
	/// </summary>
	[SerializeField]private E_DEBUG			m_eDebug = E_DEBUG.Gizmos;
	[SerializeField]private EVDAZOLayer.E_LAYER	m_eLayer = EVDAZOLayer.E_LAYER.Object;
	[SerializeField]private EVDAZOLayerRenderer.E_TYPE	m_eType;
	[SerializeField]private Camera		m_camera = null;
	[SerializeField]private float		m_fRate;
	[SerializeField]private bool		m_IsStatic		= false;
	[SerializeField]private bool		m_IsSort		= false;
	/// <summary>
	/// The number of sprite renderers LateUpdate steps each frame. It is capped by the list size,
	/// so a value of 5 with 3 renderers steps all 3.
	/// </summary>
	[SerializeField]private int			m_nUpdateSRCount= 5;
	
	private float						m_fMatrixTime = 0f;
	/// <summary>
	/// Set in Awake. A static panel still updates its widgets every frame when it runs outside play
	/// mode.
	/// </summary>
	private bool						m_IsPlayMode = true;
	/// <summary>
	/// The cached panel world-to-local matrix. When it changes, m_IsUpdateTransform is raised,
	/// which makes every visible widget transform its vertices again in that frame.
	/// </summary>
	private Matrix4x4					m_matWorldToLocal = Matrix4x4.identity;
	private bool						m_IsShow		= true;
	private int							m_nMaterialDataCnt = 0;
	/// <summary>
	/// The round-robin cursor over m_listUpdateSR. It grows without bound and is reduced modulo the
	/// list count at each use.
	/// </summary>
	private int							m_nSelUpdateSR = 0;
	/// <summary>
	/// Incremented for each new renderer to give it a distinct index, which orders m_listChanged.
	/// OnDisable resets it, so numbering restarts at 1.
	/// </summary>
	private int							m_nRendererIndex = 0;
	private Transform					m_tmCach		= null;
	private bool						m_IsRebuildAll	= false;
	private bool						m_IsUpdateTransform = false;
	private bool						m_IsUpdateDepth	= false;
	private bool						m_IsBlock		= false;
	private Color32						m_color			= new Color32( 255, 255, 255, 255 );
	private int							m_nAlpha		= 255;
	/// <summary>
	/// The camera view rectangle in x/y, computed in _UpdateTransformMatrix. Widget corners mapped
	/// through m_matWorldToLocal are tested against it.
	/// </summary>
	private Vector2						m_ptMin			= Vector2.zero;
	private Vector2						m_ptMax			= Vector2.zero;

	/// <summary>
	/// Indexed by render-queue slot: entry i draws the batch whose nRenderQueue is i.
	/// </summary>
	private List<EVDAZOLayerRenderer>	m_listDrawCall	= new List<EVDAZOLayerRenderer>();
	private List<EVDAZOLayerWidget>		m_listWidget	= new List<EVDAZOLayerWidget>();
	/// <summary>
	/// Holds the widgets deactivated by show = false so that show = true can reactivate the same
	/// set.
	/// </summary>
	private List<EVDAZOLayerWidget>  	m_listShow	    = new List<EVDAZOLayerWidget>();
	private List<EVDAZOLayerWidget>		m_listUpdate	= new List<EVDAZOLayerWidget>();
	/// <summary>
	/// A pooled list in which only the first m_nMaterialDataCnt entries are valid in the current
	/// frame. Later entries are reused, with their widget lists cleared.
	/// </summary>
	private List<MaterialData>			m_listMaterialData= new List<MaterialData>();
	/// <summary>
	/// Renderers whose meshes must be refilled. The list is kept sorted so BinarySearch can find
	/// entries.
	/// </summary>
	private List<EVDAZOLayerRenderer>	m_listChanged	= new List<EVDAZOLayerRenderer>();
	/// <summary>
	/// Shared scratch buffers. Each batch's widgets append to them, and they are cleared after each
	/// MakeMesh.
	/// </summary>
	private SIXList<Vector3>			m_listVerts		= new SIXList<Vector3>();
	private SIXList<Vector2>			m_listUVs		= new SIXList<Vector2>();
	private SIXList<Color32>			m_listColors	= new SIXList<Color32>();
	private SIXList<Vector2>			m_listUVs2	    = new SIXList<Vector2>();
	
	private struct S_Color
	{
		public EVDAZOLayerWidget	widget;
		public Color32			color;
		
		public S_Color( EVDAZOLayerWidget _widget, Color32 _color )
		{
			widget	= _widget;
			color	= _color;
		}
	}
	/// <summary>
	/// The snapshot that SaveColor fills and RestoreColor consumes.
	/// </summary>
	private List<S_Color>				m_listResotre	= new List<S_Color>();
	private List<EVDAZOLayerWidget>		m_listBlockCheck= new List<EVDAZOLayerWidget>();
	/// <summary>
	/// Maps blockDepth to widgets. Before a regroup the lists are emptied rather than removed, so
	/// their allocations are reused.
	/// </summary>
	private Dictionary<int,List<EVDAZOLayerWidget>> m_hashBlockWidget = new Dictionary<int,List<EVDAZOLayerWidget>>();
	private List<EVDAZOLayerSpriteRenderer> m_listUpdateSR = new List<EVDAZOLayerSpriteRenderer>();

	public class MaterialData
	{
		public Material						material;
		public int							nRenderQueue;
		public List<EVDAZOLayerWidget>		listWidget;
		public bool							IsUpdateDC;
	}

	/// <summary>
	/// Static scratch shared by every panel, used to take the min and max of four corner
	/// coordinates.
	/// </summary>
	private static float[]				m_fTemp = new float[4];

	public EVDAZOLayerRenderer.E_TYPE type
	{
		get { return m_eType; }
		set{ m_eType = value; }
	}

	public bool show
	{
		get	{ return m_IsShow; }
		// Hiding copies every widget into m_listShow and deactivates it. Showing reactivates only
		// that saved set, skipping destroyed entries, and then empties it.
		set
		{
			if( m_IsShow != value )
			{
				m_IsShow = value;
				if( value )
				{
					for( int i=0; i<m_listShow.Count; i++ )
					{
						EVDAZOLayerWidget aWD = m_listShow[i];
						if( null != aWD )
						{
							aWD.gameObject.SetActive( true );
						}
					}
					m_listShow.Clear();
				}
				else
				{
					for( int i=0; i<m_listWidget.Count; i++ )
					{
						EVDAZOLayerWidget aWD = m_listWidget[i];
						m_listShow.Add( aWD );
					}
					for( int i=0; i<m_listShow.Count; i++ )
					{
						EVDAZOLayerWidget aWD = m_listShow[i];
						aWD.gameObject.SetActive( false );
					}
				}
				m_IsRebuildAll = true;
			}
		}
	}

	public float rate
	{
		get{ return m_fRate; }
		set{ m_fRate = value; }
	}

	public bool isStatic
	{
		get{ return m_IsStatic; }
		set
		{ 
			if( m_IsStatic != value )
			{
				m_IsStatic = value;
				m_IsRebuildAll = true;
			}
		}
	}

	public bool isSort
	{
		get{ return m_IsSort; }
		set
		{
			if( m_IsSort != value )
			{
				m_IsSort = value;
				m_IsRebuildAll = true;
			}
		}
	}

	public int nUpdateSRCount
	{
		get{ return m_nUpdateSRCount; }
		set{ m_nUpdateSRCount = value; }
	}

	public bool rebuildAll
	{
		get { return m_IsRebuildAll; }
		set { m_IsRebuildAll = value; }
	}

	public bool isBlock
	{
		get{ return m_IsBlock; }
		set{ m_IsBlock = value; }
	}

	public Color32 color
	{
		get{ return m_color; }
		// Any channel difference pushes the new color to every widget, which overwrites each
		// widget's own color.
		set
		{
			if( m_color.r != value.r || m_color.g != value.g ||
				m_color.b != value.b || m_color.a != value.a )
			{
				for( int i=0; i<m_listWidget.Count; i++ )
				{
					EVDAZOLayerWidget aWD = m_listWidget[i];
					aWD.color = value;
				}
				m_color = value;
				m_IsRebuildAll = true;
			}
		}
	}

	public int alpha
	{
		get{ return m_nAlpha; }
		set
		{
			if( m_nAlpha != value )
			{
				for( int i=0; i<m_listWidget.Count; i++ )
				{
					EVDAZOLayerWidget aWD = m_listWidget[i];

					// Only widgets whose GameObject layer is in the camera culling mask change, or
					// all widgets when there is no camera. For example, layer 8 tests bit 256.
					if( null == m_camera || (null != m_camera && (m_camera.cullingMask & (1 << aWD.gameObject.layer)) != 0) )
					{
						Color32 aColor = aWD.color;
						aColor.a = (byte)value;
						aWD.color = aColor;
					}
				}
				m_nAlpha = value;
				m_IsRebuildAll = true;
			}
		}
	}

	public E_DEBUG debugInfo
	{
		get{ return m_eDebug; }
		set
		{ 
			if( value != m_eDebug )
			{
				// Geometry leaves the renderer objects visible in the hierarchy but not editable;
				// the other modes hide them fully. Only active renderer objects are toggled off
				// and on and given the new flags.
				HideFlags aHF = value == E_DEBUG.Geometry ? (HideFlags.DontSave | HideFlags.NotEditable) : HideFlags.HideAndDontSave;
				m_eDebug = value;
				for( int i=0; i<m_listDrawCall.Count; i++ )
				{
					EVDAZOLayerRenderer aDC = m_listDrawCall[i];
					GameObject aBJ = aDC.gameObject;
					if( aBJ.activeSelf )
					{
						aBJ.SetActive( false );
						aBJ.hideFlags = aHF;
						aBJ.SetActive( true );
					}
				}
			}
		}
	}

	public EVDAZOLayer.E_LAYER layer
	{
		get{ return m_eLayer; }
		set{ m_eLayer = value; }
	}

	public Camera camera
	{
		get{ return m_camera; }
		set{ m_camera = value; }
	}

	public bool sort
	{
		// This exposes the depth-dirty flag, not m_IsSort. Setting it to true makes the next
		// LateUpdate regroup all widgets.
		get{ return m_IsUpdateDepth; }
		set{ m_IsUpdateDepth = value; }
	}

	public List<EVDAZOLayerWidget> widgets
	{
		get{ return m_listWidget; }
	}

	public List<EVDAZOLayerRenderer> drawCalls
	{
		get
		{
			int nCnt = m_listDrawCall.Count;
			// Scans back to front so that RemoveAt on destroyed entries does not skip the next
			// element. Later slots shift down by one for each removal.
			while( nCnt > 0 )
			{
				EVDAZOLayerRenderer aDC = m_listDrawCall[--nCnt];
				if( null == aDC )
				{
					m_listDrawCall.RemoveAt( nCnt );
				}
			}
			return m_listDrawCall;
		}
	}

	public Transform cachedTransform
	{
		get{ if( null == m_tmCach ) m_tmCach = transform; return m_tmCach; }
	}

	void Start()
	{
		_UpdateTransformMatrix();
	}

	void Awake()
	{
		m_IsPlayMode = Application.isPlaying;
	}

	/// <summary>
	/// Re-registers stored widgets; AddWidget skips duplicates, so depth is marked dirty here.
	/// </summary>
	void OnEnable()
	{
		m_IsRebuildAll = true;
		m_IsUpdateDepth = true;
		for( int i=0; i<m_listWidget.Count; i++ )
		{
			EVDAZOLayerWidget aWD = m_listWidget[i];
			AddWidget( aWD );
		}
	}

	void OnDisable()
	{
		// Renderer objects are destroyed immediately, and the counters reset so the next regroup
		// refills slots from zero.
		if( 0 < drawCalls.Count )
		{
			int nCnt = m_listDrawCall.Count;
			while( nCnt > 0 )
			{
				EVDAZOLayerRenderer aDC = m_listDrawCall[--nCnt];
				if( null != aDC )
				{
					DestroyImmediate( aDC.gameObject );
				}
			}
			m_listDrawCall.Clear();
		}
		m_listUpdate.Clear();
		m_nMaterialDataCnt = 0;
		m_nRendererIndex = 0;
	}

	void LateUpdate()
	{
		// Steps sprite renderers round-robin only while the widget time scale is positive. With a
		// count of 5 and 12 renderers, the frames cover indices 0–4, then 5–9, then 10, 11, 0, 1,
		// 2.
		if( 0 < EVDAZOLayerWidget.TIME_SCALE && 0 < m_listUpdateSR.Count )
		{
			int nCnt = Mathf.Min( nUpdateSRCount, m_listUpdateSR.Count ); 
			for( int i=0; i<nCnt; i++ )
			{
				int nSel = m_nSelUpdateSR++ % m_listUpdateSR.Count;
				if( m_listUpdateSR[nSel].isUpdateNode )
				{
					m_listUpdateSR[nSel].UpdateNode();
				}
			}
		}
		_UpdateTransformMatrix();
		// Non-static panels update every widget each frame. Static panels do so only outside play
		// mode or when a full rebuild was requested.
		if( !m_IsStatic || (m_IsStatic && (!m_IsPlayMode || m_IsRebuildAll)) )
		{
			_UpdateAllWidget();
		}
		
		// Widgets queued through UpdateWidget are processed after the full pass, while
		// m_IsUpdateTransform still holds this frame's value.
		if( 0 < m_listUpdate.Count )
		{
			for( int i=0; i<m_listUpdate.Count; i++ )
			{
				_UpdateWidget( m_listUpdate[i] );
			}
			m_listUpdate.Clear();
		}
		m_IsUpdateTransform = false;
		
		if( m_IsUpdateDepth )
		{
			if( m_IsBlock && 0 < m_hashBlockWidget.Count )
			{
				foreach( KeyValuePair<int, List<EVDAZOLayerWidget>> Key in m_hashBlockWidget )
				{
					Key.Value.Clear();
				}
			}

			int	nCnt	= m_listWidget.Count;
			// Walks backwards so that removing destroyed widgets keeps the remaining indices
			// valid.
			while( nCnt > 0 )
			{
				if( null == m_listWidget[--nCnt] )
				{
					m_listWidget.RemoveAt( nCnt );
				}
				else if( m_IsBlock )
				{
					// Widgets for which SetBlockDepth returns true are checked only after the
					// whole depth map is built, because SetBlockDepthCheck reads that map.
					if( m_listWidget[nCnt].SetBlockDepth() ) m_listBlockCheck.Add( m_listWidget[nCnt] );
					List<EVDAZOLayerWidget> listWids = null;
					if( !m_hashBlockWidget.TryGetValue( m_listWidget[nCnt].blockDepth, out listWids ) )
					{
						listWids = new List<EVDAZOLayerWidget>();
						m_hashBlockWidget.Add( m_listWidget[nCnt].blockDepth, listWids );
					}
					listWids.Add( m_listWidget[nCnt] );
				}
			}
			if( 0 < m_listBlockCheck.Count )
			{
				for( int i=0; i<m_listBlockCheck.Count; i++ )
				{
					EVDAZOLayerWidget aWD = m_listBlockCheck[i];
					aWD.SetBlockDepthCheck( m_hashBlockWidget );
				}
				m_listBlockCheck.Clear();
			}

			// Block mode sorts by block order, and other sorted panels sort by position. Unsorted
			// panels fall back to widget depth.
			if( m_IsSort )
			{
				if( m_IsBlock ) m_listWidget.Sort( EVDAZOLayerWidget.CompareBlockFunc );
				else		 	m_listWidget.Sort( EVDAZOLayerWidget.ComparePosFunc );
			}
			else
			{
				m_listWidget.Sort( EVDAZOLayerWidget.CompareDepthFunc );
			}

			Material aMaterial	= null;
			int		nRenderQueue= 0;
			
			// Every renderer is switched off first; _GetDrawCall switches on again only those that
			// receive a batch.
			if( 0 < drawCalls.Count )
			{
				for( int i=0; i<m_listDrawCall.Count; i++ )
				{
					EVDAZOLayerRenderer aDC = m_listDrawCall[i];
					aDC.isActive = false;
				}
			}
			
			m_nMaterialDataCnt	= 0;
			for( int i=0; i<m_listWidget.Count; i++ )
			{
				EVDAZOLayerWidget aWD = m_listWidget[i];
				EVDAZOLayerRenderer aDC	= aWD.dc;
				
				// Widgets outside the culling mask, invisible, or without a material lose their
				// renderer, and their old one is marked changed below.
				if( null == m_camera || (null != m_camera && (m_camera.cullingMask & (1 << aWD.gameObject.layer)) != 0) )
				{
					if( 1 == aWD.visible && null != aWD.material )
					{
						// nRenderQueue and m_nMaterialDataCnt grow together from zero, so a batch
						// index equals its render-queue slot. This default index joins the most
						// recent batch.
						int nMaterialDataIndex = m_nMaterialDataCnt - 1;
						
						// A new batch starts for the first widget, or for a material unlike the
						// last batch's when no earlier batch of that material can take the widget
						// without overlap. Example: with batches A (slot 0) and B (slot 1), an A
						// widget joins slot 0 unless its rect overlaps a widget in B; on overlap
						// it gets slot 2.
						if( null == aMaterial || (aMaterial != aWD.material &&
                            -1 == (nMaterialDataIndex = _IsCollisionMaterial( nRenderQueue - 1, aWD ))) )
						{
							MaterialData aMaterialData = null;
							if( m_listMaterialData.Count <= m_nMaterialDataCnt  )
							{
								aMaterialData = new MaterialData();
								aMaterialData.listWidget = new List<EVDAZOLayerWidget>();
								m_listMaterialData.Add( aMaterialData );
							}
							else
							{
								aMaterialData = m_listMaterialData[ m_nMaterialDataCnt ];
								aMaterialData.listWidget.Clear();
							}
							
							aMaterialData.material		= aWD.material;
							aMaterialData.nRenderQueue	= nRenderQueue++;
							
							m_nMaterialDataCnt++;
							aMaterial		= aWD.material;
							nMaterialDataIndex	= m_nMaterialDataCnt - 1;
							
							// Moves the widget's previous renderer into this slot when possible,
							// so the same object keeps drawing similar content.
							_SearchDrawCall( aMaterialData.nRenderQueue, aWD.dc );
							aWD.dc  = _GetDrawCall( aMaterialData.nRenderQueue, aMaterial, aWD.gameObject.layer );
						}
						else
						{
							aWD.dc = m_listDrawCall[m_listMaterialData[nMaterialDataIndex].nRenderQueue];
						}
						
						m_listMaterialData[nMaterialDataIndex].listWidget.Add( aWD );
					}
					else
					{
						aWD.dc = null;
					}
				}
				else
				{
					aWD.dc = null;
				}
                
				// Both the new and the old renderer are marked changed, so one gains the widget's
				// geometry and the other loses it.
				if( m_IsRebuildAll || aWD.dc != aDC )
				{
					_AddChangedDC( aWD.dc );
					_AddChangedDC( aDC );
				}
			}

			// nRenderQueue now equals the number of batches. Renderers in higher slots are
			// destroyed and removed.
			for( int i=m_listDrawCall.Count-1; i>=nRenderQueue; i-- )
			{
				if( null != m_listDrawCall[i] )
				{
					GameObject.Destroy( m_listDrawCall[i].gameObject );
					m_listDrawCall[i] = null;
				}
				m_listDrawCall.RemoveAt( i );
			}
			
			m_IsUpdateDepth = false;
		}
		
		if( 0 < m_listChanged.Count )
		{
			// For each batch whose renderer is in the changed list, the geometry of all its
			// widgets is concatenated into one mesh. A batch with no vertices deactivates its
			// renderer instead.
			for( int i=0; i<m_nMaterialDataCnt; i++ )
			{
				MaterialData aMaterialData = m_listMaterialData[i];
				if( aMaterialData.nRenderQueue < m_listDrawCall.Count )
				{
					EVDAZOLayerRenderer aDC = m_listDrawCall[aMaterialData.nRenderQueue];
					int nPos = m_listChanged.BinarySearch( aDC, EVDAZOLayerRenderer.compIndex );
					if( 0 <= nPos )
					{
						for( int k=0; k<aMaterialData.listWidget.Count; k++ )
						{
							EVDAZOLayerWidget aWD = aMaterialData.listWidget[k];
							aWD.Fill( m_listVerts, m_listUVs, m_listColors, m_listUVs2 );
						}

						if( 0 < m_listVerts.size )
						{
							aDC.MakeMesh( m_listVerts, m_listUVs, m_listColors, m_listUVs2 );
						}
						else
						{
							aDC.isActive = false;
						}
						
						m_listVerts.Clear();
						m_listUVs.Clear();
						m_listUVs2.Clear();
						m_listColors.Clear();
						m_listChanged.RemoveAt( nPos );
					}
				}
			}
			// Drops entries that no longer belong to any batch, such as renderers trimmed above.
			m_listChanged.Clear();
		}

		// Pushes the panel type and rate to every renderer every frame.
		UpdateDrawcalls();
		m_IsRebuildAll = false;
	}

	public void AddWidget( EVDAZOLayerWidget widget )
	{
		// Duplicates are ignored. Only widgets whose exact type is EVDAZOLayerSpriteRenderer join
		// the stepping list; subclasses do not.
		if( !m_listWidget.Contains( widget ) )
		{
			m_listWidget.Add( widget );
			if( widget.GetType() == typeof(EVDAZOLayerSpriteRenderer) )
			{
				m_listUpdateSR.Add( (EVDAZOLayerSpriteRenderer)widget );
			}
			m_IsUpdateDepth = true;
		}
	}

	public void RemoveWidget( EVDAZOLayerWidget widget )
	{
		if( null == widget ) return;
		if( m_listWidget.Remove( widget ) )
        {
			if( widget.GetType() == typeof(EVDAZOLayerSpriteRenderer) )
			{
				m_listUpdateSR.Remove( (EVDAZOLayerSpriteRenderer)widget );
			}
			
			// Removes the widget from the batch drawn by its renderer and marks that renderer for
			// a refill and a regroup.
			if( null != widget.dc )
			{
				for( int i=0; i<m_nMaterialDataCnt; i++ )
				{
					MaterialData aMaterialData = m_listMaterialData[i];
					if( m_listDrawCall.Count > aMaterialData.nRenderQueue && m_listDrawCall[aMaterialData.nRenderQueue] == widget.dc )
					{
						aMaterialData.listWidget.Remove( widget );
						break;
					}
				}
				_AddChangedDC( widget.dc );
				m_IsUpdateDepth = true;
			}
		}
	}

	public EVDAZOLayerWidget IsCollision( Vector3 vPos, bool IsCheckHeight )
	{
		// Tests widgets from the end of the current sort order backwards and returns the first
		// hit.
		for( int i=m_listWidget.Count-1; i>=0; i-- )
		{
			EVDAZOLayerWidget aWD = m_listWidget[i];
			if( !aWD.collision )
			{
                continue;
			}
			EVDAZOLayerImage aImage = aWD.GetComponent<EVDAZOLayerImage>();
			if( null != aImage )
			{
				if( aImage.IsCollision( vPos, IsCheckHeight ) )
				{
					return aWD;
				}
			}
			else
			{
				Rect rc = aWD.rect;
				// Hit ranges are half-open: a rect with x = 10 and width = 5 hits at 10 but not at
				// 15. The height test runs only when requested.
				if( rc.x <= vPos.x && (rc.x+rc.width) > vPos.x )
				{
					if( !IsCheckHeight || (IsCheckHeight && rc.y <= vPos.y && (rc.y+rc.height) > vPos.y) )
					{
						return aWD;
					}
				}
			}
		}
		return null;
	}

	public void SaveColor()
	{
		m_listResotre.Clear();
		for( int i=0; i<m_listWidget.Count; i++ )
		{
			EVDAZOLayerWidget aWD = m_listWidget[i];
			m_listResotre.Add( new S_Color( aWD, aWD.color ) );
		}
		m_IsRebuildAll = true;
	}

	public void RestoreColor()
	{
		// Each saved entry restores one widget and is then removed; entries for widgets no longer
		// present stay in the list.
		for( int i=0; i<m_listWidget.Count; i++ )
		{
			EVDAZOLayerWidget aWD = m_listWidget[i];
			for( int k=0; k<m_listResotre.Count; k++ )
			{
				if( m_listResotre[k].widget == aWD )
				{
					aWD.color = m_listResotre[k].color;
					m_listResotre.RemoveAt( k );
					break;
				}
			}
		}

		// The panel color resets to opaque white without pushing that color to any widget.
		m_color.r = 255;
		m_color.g = 255;
		m_color.b = 255;
		m_color.a = 255;
		m_IsRebuildAll = true;
	}

	public void UpdateWidget( EVDAZOLayerWidget widget )
	{
		// Requests are ignored while the panel is inactive in the hierarchy, and a widget is
		// queued at most once.
		if( gameObject.activeInHierarchy && !m_listUpdate.Contains( widget ) )
		{
			m_listUpdate.Add( widget );
		}
	}
	
	public void UpdateDrawcalls()
	{
		if( 0 < drawCalls.Count )
		{
			for( int i=0; i<m_listDrawCall.Count; i++ )
			{
				EVDAZOLayerRenderer aDC = m_listDrawCall[i];
				aDC.type = m_eType;
				aDC.rate = m_fRate;
			}
		}
	}
    
    private void _UpdateWidget( EVDAZOLayerWidget widget )
	{
		int nVisible = _IsVisible( widget );
		
		// A visibility change forces a regroup. A widget that becomes hidden also marks its
		// renderer changed, so its geometry drops out.
		if( nVisible != widget.visible )
		{
			widget.visible	= nVisible;
			m_IsUpdateDepth = true;
			if( 0 == nVisible ) _AddChangedDC( widget.dc );
		}
		
		if( 1 == widget.visible && null != widget.material )
		{
			bool IsChanged = false;
			if( widget.IsPanelUpdate() || m_IsRebuildAll )
			{
				// The pivot offset is scaled by size: a pivot of (-0.5, 0.5) with size (100, 40)
				// gives (-50, 20).
				Vector2 pt = widget.pivotOffset;
				Vector2 sz = widget.relativeSize;
				pt.x *= sz.x;
				pt.y *= sz.y;

				widget.Rebuild( pt );
				IsChanged = true;
			}

			if( widget.IsChangedTransform() || m_IsUpdateTransform )
			{
				// Runs when the widget moved, or when the panel matrix changed in this frame.
				widget.TransformVerts( widget.cachedTransform.localToWorldMatrix );
				m_IsUpdateDepth		= true;
				IsChanged = true;
			}

			if( IsChanged )
			{
				_AddChangedDC( widget.dc );
			}
		}
	}

	private void _UpdateTransformMatrix()
	{
		float fTime = Time.time;
		// Recomputes at most once per distinct Time.time, except that a time of zero always
		// recomputes.
		if( 0 == fTime || m_fMatrixTime != fTime )
		{
			Matrix4x4 mat	= cachedTransform.worldToLocalMatrix;
			m_fMatrixTime	= fTime;
			
			if( m_matWorldToLocal != mat )
			{
				m_IsUpdateTransform = true;
				m_matWorldToLocal = mat;
			}
			
			if( null != m_camera )
			{
                // The half height equals orthographicSize, and the half width scales it by the
                // aspect ratio. Size 5 on 1920×1080 gives half extents of about 8.89 × 5.
                float fScale = m_camera.orthographicSize / (float)(Screen.height / 2f);
				float fHalfW = ( Screen.width / 2f ) * fScale;
				float fHalfH = ( Screen.height / 2f) * fScale;
				Transform aTR = m_camera.transform;
				m_ptMin.x = aTR.position.x - fHalfW;
				m_ptMin.y = aTR.position.y - fHalfH;
				m_ptMax.x = aTR.position.x + fHalfW;
				m_ptMax.y = aTR.position.y + fHalfH;
			}
		}
	}
	
	private void _UpdateAllWidget()
	{
		m_listUpdate.Clear();
		for( int i=0; i<m_listWidget.Count; i++ )
		{
			EVDAZOLayerWidget aSW = m_listWidget[i];
			if( null != aSW )
			{
				_UpdateWidget( aSW );
			}
		}
	}

	private int _IsVisible( Vector3 a, Vector3 b, Vector3 c, Vector3 d )
	{
		a = m_matWorldToLocal.MultiplyPoint3x4( a );
		b = m_matWorldToLocal.MultiplyPoint3x4( b );
		c = m_matWorldToLocal.MultiplyPoint3x4( c );
		d = m_matWorldToLocal.MultiplyPoint3x4( d );
		
		m_fTemp[0] = a.x;
		m_fTemp[1] = b.x;
		m_fTemp[2] = c.x;
		m_fTemp[3] = d.x;
		float fMinX = Mathf.Min( m_fTemp );
		float fMaxX = Mathf.Max( m_fTemp );

		m_fTemp[0] = a.y;
		m_fTemp[1] = b.y;
		m_fTemp[2] = c.y;
		m_fTemp[3] = d.y;
		float fMinY = Mathf.Min( m_fTemp );
		float fMaxY = Mathf.Max( m_fTemp );

		// A widget is rejected only when its corner bounds lie wholly beyond one side. Partial
		// overlap counts as visible.
		if( fMaxX < m_ptMin.x ) return 0;
		if( fMaxY < m_ptMin.y ) return 0;
		if( fMinX > m_ptMax.x ) return 0;
		if( fMinY > m_ptMax.y ) return 0;

		return 1;
	}

	private int _IsVisible( EVDAZOLayerWidget w )
	{
		// Disabled, inactive, textureless or fully transparent widgets are hidden. Under a full
		// rebuild, or with no camera, the rest count as visible.
		if( !w.enabled || !w.gameObject.activeInHierarchy ||
			null == w.mainTexture || (1 > w.color.a) )
		{
			return 0;
		}

		if( m_IsRebuildAll ) return 1;

		if( null == m_camera ) return 1;
		Vector2 size = w.relativeSize;
		Vector2 ptOffset = Vector2.Scale( w.pivotOffset, size );
		Vector3 ptMin = new Vector3( ptOffset.x, ptOffset.y, 0f );
		// With offset (-50, 20) and size (100, 40), ptMax stays at (-50, 20) and ptMin becomes
		// (50, -20). The four corners mix these x and y values.
		Vector3 ptMax = ptMin;
		ptMin.x += size.x;
		ptMin.y	-= size.y;
		
		Transform tm = w.cachedTransform;
		Vector3 pos1 = tm.TransformPoint( ptMin );
		Vector3 pos2 = tm.TransformPoint( new Vector3( ptMin.x, ptMax.y, 0f ) );
		Vector3 pos3 = tm.TransformPoint( new Vector3( ptMax.x, ptMin.y, 0f ) );
		Vector3 pos4 = tm.TransformPoint( ptMax );
		
		return _IsVisible( pos1, pos2, pos3, pos4 );
	}

	private EVDAZOLayerRenderer _GetDrawCall( int nRenderQueue, Material mat, int nLayer )
	{
		EVDAZOLayerRenderer	aDC = null;

		// Slots are filled in increasing order, so a missing slot equals Count and the new
		// renderer lands at that index.
		if( nRenderQueue >= m_listDrawCall.Count )
		{
			aDC = new GameObject( "_LPDrawCall ["+mat.name+"]" ){ hideFlags = HideFlags.HideAndDontSave }.AddComponent<EVDAZOLayerRenderer>();
			aDC.index = ++m_nRendererIndex;
			
			m_listDrawCall.Add( aDC );
		}
		else
		{
			aDC = m_listDrawCall[ nRenderQueue ];
		}
		
		Transform	aCache				= aDC.cachedTransform;
		aDC.material					= mat;
		aCache.gameObject.layer			= nLayer;
		// The z placement comes from the panel layer and the slot, so later batches sit at their
		// own positions.
		aCache.localPosition			= EVDAZOLayer.GetLayer( aCache.localPosition, m_eLayer, nRenderQueue );
		aDC.isActive					= true;

		return aDC;
	}

	private void _AddChangedDC( EVDAZOLayerRenderer dc )
	{
		if( null == dc ) return;

		// A renderer is added only if absent, and the list is sorted again after each insertion.
		if( 0 > m_listChanged.BinarySearch( dc, EVDAZOLayerRenderer.compIndex ) )
		{
			m_listChanged.Add( dc );
			m_listChanged.Sort( EVDAZOLayerRenderer.CompareIndex );
		}
	}

	private int _IsCollisionMaterial( int nRenderQueue, EVDAZOLayerWidget srcWidget )
	{
		// Searches batches from the given slot down to 0 for the widget's material. The first
		// match is usable only if no widget in a later batch overlaps the widget's rect.
		for( int i=nRenderQueue; i>=0; i-- )
		{
			if( m_listMaterialData[i].material == srcWidget.material )
			{
                Rect rc = srcWidget.rect;
				for( int k=i+1; k<=nRenderQueue; k++ )
				{
					if( _IsCollision( rc, m_listMaterialData[k].listWidget, srcWidget ) )
					{
						return -1;
					}
				}
				return i;
			}
		}
		return -1;
	}

	private bool _IsCollision( Rect rcSrc, List<EVDAZOLayerWidget> listWidget, EVDAZOLayerWidget srcWidget )
	{
        for( int i=listWidget.Count-1; i>=0; i-- )
        {
            EVDAZOLayerWidget aWD = listWidget[ i ];
            if( EVDAZOMath.IsCollision( aWD.rect, rcSrc ) )
            {
                return true;
            }
        }
		return false;
	}

	public static EVDAZOLayerPanel Find( Transform trans, bool IsCreate )
	{
		EVDAZOLayerPanel aPL = null;
		// Walks up from trans to the first ancestor that has a panel. When none is found, trans
		// ends at the topmost ancestor reached, and the new panel is added there.
		while( null == aPL && null != trans )
		{
			aPL = trans.GetComponent<EVDAZOLayerPanel>();
			if( null == aPL && null == trans.parent )
			{
				break;
			}
			trans = trans.parent;
		}
		
		if( null == aPL && IsCreate )
		{
			aPL = trans.gameObject.AddComponent<EVDAZOLayerPanel>();
		}
		return aPL;
	}

	public static EVDAZOLayerPanel Find( Transform trans )
	{
		return EVDAZOLayerPanel.Find( trans, true );
	}

	private void _SearchDrawCall( int nRenderQueue, EVDAZOLayerRenderer dc )
	{
		// If the old renderer sits later in the list, it is swapped into this slot. Otherwise the
		// slot's current renderer is swapped with the last entry.
		if( null != dc && m_listDrawCall.Count > nRenderQueue && m_listDrawCall[nRenderQueue] != dc )
		{
			EVDAZOLayerRenderer aDC = null;
			for( int i=nRenderQueue+1; i<m_listDrawCall.Count; i++ )
			{
				if( m_listDrawCall[i] == dc )
				{
					aDC = m_listDrawCall[nRenderQueue];
					m_listDrawCall[nRenderQueue] = m_listDrawCall[i];
					m_listDrawCall[i] = aDC;
					return;
				}
			}
			int nLastPos = m_listDrawCall.Count-1;
			aDC = m_listDrawCall[nRenderQueue];
			m_listDrawCall[nRenderQueue] = m_listDrawCall[nLastPos];
			m_listDrawCall[nLastPos] = aDC;
		}
	}

	public static EVDAZOLayerPanel CreatePanel( string strName, Transform tmParent, EVDAZOLayer.E_LAYER eLayer, bool IsSort, bool IsStatic, bool IsBlock, string strLayer, bool IsEnable )
	{
		GameObject aBJ	= new GameObject( strName );
		// The setters below raise the rebuild flag. debugInfo None keeps the renderer objects
		// hidden.
		aBJ.hideFlags	= HideFlags.DontSave;
		EVDAZOLayerPanel aPL = null;
		
		Transform aTR = aBJ.transform;
		aTR.parent = tmParent;
		aBJ.layer = LayerMask.NameToLayer( strLayer );
		aPL = aBJ.AddComponent<EVDAZOLayerPanel>();
		aPL.enabled = IsEnable;
		aPL.layer = eLayer;
		aPL.isSort = IsSort;
		aPL.isStatic = IsStatic;
		aPL.isBlock = IsBlock;
		aPL.debugInfo = E_DEBUG.None;
		
		return aPL;
	}
}
