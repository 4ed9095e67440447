/*
 * Keeps one persistent map object that builds and tracks an isometric room from prefabs. Floors
 * and furniture sit on a MAX_WIDTH × MAX_HEIGHT tile grid. Walls, wall decorations and roofs sit
 * on the two wall lines (x = 0 and y = 0), packed into arrays of MAX_WIDTH + MAX_HEIGHT slots.
 * Each Add method loads a prefab through _LoadObject into the panel registered for its E_PANEL
 * slot. When registration is requested, it also stores the object in the matching array, replacing
 * and destroying any earlier occupant. Walls get alpha masks from _UpdateMask, based on each
 * cell's wall mask ID, decoration mask ID, decoration type and slice number; panels, mask info and
 * grid sizes have to be set up before objects are added, and Reset tears everything down.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A MonoBehaviour, so it can own child objects, call Destroy and survive scene loads; other code
/// reaches it through Inst.
/// </summary>
public class EVDAZOMap : MonoBehaviour {

	#region constant
	//--------------------------------------------------
	// constant
	//--------------------------------------------------
	public static readonly Color32 m_colorDefault = new Color32(255, 255, 255, 255);				// 기본 컬러 값			
	
	/// <summary>
	/// Decoration kind stored per wall cell. Door makes every mask write and refresh span
	/// m_nDoorMaskSize consecutive cells; any other value, Window included, covers a single cell.
	/// </summary>
	public enum E_MASK_WALLDECO {
		None,
		Door,
		Window,
	}
	
	/// <summary>
	/// Slot numbers for m_listPanel: each value cast to int is the list index that AddPanel fills
	/// and the Add methods read. The value of User (19) also sets the length of the object2st
	/// arrays, so a valid nSel there runs from 0 to 18.
	/// </summary>
	public enum E_PANEL {
		DoorBG,
		Road,
		Floor,
		Wall,
		WallDeco,
		Furniture,
		Roof,
		Delivery,
		Top,
		Emoticon,
		IndoorFloor,
		IndoorWall,
		OutdoorFloor,
		OutdoorWall,
		OutdoorFence,
		PlantPot,
		OutdoorDeco,
		Object2st,
		Top2st,
		User,
	}
	#endregion

	#region data members
	//--------------------------------------------------
	// data
	//--------------------------------------------------
	private Vector2 m_ptSize = Vector2.zero;
	
	/// <summary>
	/// Tile-grid array indexed by GetSel2TileIdx; GetSelFloor reads that index back as x = i %
	/// MAX_WIDTH, y = i / MAX_WIDTH. It is allocated lazily through the floor property.
	/// </summary>
	private EVDAZOLayerImage	[]	m_Floors		= null;
	/// <summary>
	/// Wall-line array with one slot per wall cell, indexed by GetSel2WallIdx; the decoration, roof
	/// and mask arrays share the same index, so one cell's data lines up across all of them.
	/// </summary>
	private EVDAZOLayerMaskImage	[]	m_Walls			= null;
	private EVDAZOLayerImage	[]	m_Furnitures	= null;
	private EVDAZOLayerImage	[]	m_WallDecos		= null;
	private EVDAZOLayerImage	[]	m_Roofs			= null;
	/// <summary>
	/// Objects from AddObject2st, keyed by the caller's nSel, with the caller's index kept at the
	/// same slot of m_nObject2stIndex.
	/// </summary>
	private GameObject[] m_Objects2st			= null;
	private int [] m_nObject2stIndex			= null;

	/// <summary>
	/// Set by SetWallCorner and destroyed in Reset.
	/// </summary>
	private	GameObject			m_objCorner	= null;							// 벽 코너 부분
	private GameObject			m_objBG		= null;							// BG 부분
	
	/// <summary>
	/// Indexed by (int)E_PANEL; gaps stay null until AddPanel fills them.
	/// </summary>
	private List<EVDAZOLayerPanel>	m_listPanel		= new List<EVDAZOLayerPanel>();	// Panel List
	/// <summary>
	/// Panels found directly under the background prefab by SetBG.
	/// </summary>
	private List<EVDAZOLayerPanel>	m_listBGPanel	= new List<EVDAZOLayerPanel>();	// Panel List
																					
	/// <summary>
	/// Per wall cell: the wall mask ID from AddWall (0 means none), the decoration mask ID (0 means
	/// no decoration mask), and the 1-based slice number (0 means unset) that tells _UpdateMask
	/// which piece of a multi-cell mask the cell shows.
	/// </summary>
	private int	[]	m_nWallMaskID		= null;
	private	int	[]	m_nWallDecoMaskID	= null;
	private	int	[]	m_nWallMaskSel		= null;

	private E_MASK_WALLDECO [] m_eWallDecos	= null;							// 벽 장식품 타입
	
	/// <summary>
	/// Grid size in tiles. The arrays are sized from these on first access and keep that size until
	/// Reset drops them, so these values have to be set before any array property is read.
	/// </summary>
	public	int			MAX_WIDTH 	= 0; 
	public	int			MAX_HEIGHT	= 0;
	public	Vector2		m_ptTileSize;									// tile 크기
	


	
	/// <summary>
	/// A single mask image shared by doors: the first registered door creates it, and later doors
	/// move and reuse it.
	/// </summary>
	private EVDAZOLayerMaskImage	m_maskDoor	= null;						// 문밖 뷰의 마스크 영역

	/// <summary>
	/// Taken from the background root in SetBG; null until then.
	/// </summary>
	private BoxCollider2D	m_boxCollider			= null;
	
	/// <summary>
	/// Number of wall cells a door spans, set by SetMaskInfo; while it is 0, the door loops write
	/// nothing.
	/// </summary>
	private int	m_nDoorMaskSize			= 0;
	
	/// <summary>
	/// Package, path and names that _UpdateMask uses to build, load or find mask textures; all are
	/// set by SetMaskInfo.
	/// </summary>
	private	string				m_strMaskPackage;
	
	private string				m_strWallMask	= string.Empty;
	private string				m_strDoorMask	= string.Empty;
	private	string				m_strMaskPath	= string.Empty;
	
	//--------------------------------------------------
	// static var func
	//--------------------------------------------------
	// single-ton
	public static EVDAZOMap	g_Instance = null;							// instance
	/// <summary>
	/// Returns the cached instance; otherwise it finds one in the scene; otherwise it creates a
	/// "[Map]" GameObject carrying a new component.
	/// </summary>
	public static EVDAZOMap Inst
	{
		get
		{
			// validate
			if(null == g_Instance) 
			{
				// find
				if(null == (g_Instance = FindObjectOfType( typeof(EVDAZOMap) ) as EVDAZOMap))
				{
					// auto init
					GameObject	gameObject	= new GameObject( "[Map]" );
					g_Instance				= gameObject.AddComponent( typeof( EVDAZOMap ) ) as EVDAZOMap;
					
					// auto enable
					g_Instance.enabled	= true;
				}
			}
			
			// result
			return	g_Instance;
		}
	}
	
	/// <summary>
	/// Reports only an instance that Inst has already cached; it never searches the scene or
	/// creates one.
	/// </summary>
	public static bool IsValid()
	{
		return	( ( null != g_Instance ) ? true : false );
	}
	#endregion
	
	#region property
	//--------------------------------------------------
	// property
	//--------------------------------------------------
	public Vector2	size
	{
		get
		{
			return	m_ptSize;
		}
	}
	
	public BoxCollider2D boxCollider
	{
		get
		{
			return	m_boxCollider;
		}
	}
	
	public List<EVDAZOLayerPanel> listBGPanel
	{
		get
		{
			return	m_listBGPanel;
		}
	}
	
	public EVDAZOLayerMaskImage maskDoor
	{
		get
		{
			return	m_maskDoor;
		}
	}
	#endregion
	
	#region delegate
	//--------------------------------------------------
	// delegate
	//--------------------------------------------------
	public delegate void funcMove( EVDAZOLayerImage widget, int nX, int nY );
	#endregion
	
	#region public func
	//--------------------------------------------------
	// public func
	//--------------------------------------------------
	public void AddPanel( E_PANEL eSel, EVDAZOLayerPanel panel ) 
	{
		int nSel = (int)eSel;
		// Pads the list with nulls so that index nSel exists. For example, adding Wall (3) to an
		// empty list adds four slots and leaves 0 to 2 null.
		while( m_listPanel.Count <= nSel )
		{
			// 비어있는 자리 채워주기
			m_listPanel.Add( null );	
		}
		
		panel.enabled			= false;// false시킴으로써 이벤트 처리 검사를 하지 않는다.
		m_listPanel[ nSel ]	= panel;
	}
	
	/// <summary>
	/// When the slot lies past the end of the list, a default Top-layer panel is created and
	/// appended, so it lands at index nSel only if the list held exactly nSel entries. A slot that
	/// AddPanel padded with null is returned as null.
	/// </summary>
	public EVDAZOLayerPanel FindPanel( E_PANEL eSel )
	{
		int nSel = (int)eSel;
		if( m_listPanel.Count <= nSel ) 
		{
			EVDAZOLayerPanel panel = EVDAZOLayerPanel.CreatePanel
			(
				"Untitle", 
				transform, 
				EVDAZOLayer.E_LAYER.Top, 
				
				true, 
				true, 
				false, 
				
				"default", 
				true
			);
			m_listPanel.Add( panel );	// 비어있는 자리 채워주기
			
			return	panel;
		}
		
		return	m_listPanel[ nSel ];
	}
	
	/// <summary>
	/// Allocated lazily with MAX_WIDTH * MAX_HEIGHT slots; for example, 10 × 8 gives 80.
	/// </summary>
	public EVDAZOLayerImage[] floor
	{
		get
		{
			if( null == m_Floors ) m_Floors = new EVDAZOLayerImage[ MAX_WIDTH * MAX_HEIGHT ];
			return	m_Floors;
		}
	}
	
	/// <summary>
	/// Allocated lazily with MAX_WIDTH + MAX_HEIGHT slots, one per cell on the two wall lines; for
	/// example, 10 + 8 gives 18.
	/// </summary>
	public EVDAZOLayerMaskImage[] wall
	{
		get
		{
			if( null == m_Walls ) m_Walls = new EVDAZOLayerMaskImage[ MAX_WIDTH + MAX_HEIGHT ];
			return	m_Walls;
		}
	}

	public EVDAZOLayerImage[] furniture
	{
		get
		{
			if( null == m_Furnitures ) m_Furnitures = new EVDAZOLayerImage[ MAX_WIDTH * MAX_HEIGHT ];
			return	m_Furnitures;
		}
	}
	
	public EVDAZOLayerImage[] wallDeco
	{
		get
		{
			// Uses the same wall-line sizing as wall, so a decoration shares its wall's index.
			if( null == m_WallDecos ) m_WallDecos = new EVDAZOLayerImage[ MAX_WIDTH + MAX_HEIGHT ];
			return	m_WallDecos;
		}
	}
	
	public EVDAZOLayerImage[] roof
	{
		get
		{
			if( null == m_Roofs ) m_Roofs = new EVDAZOLayerImage[ MAX_WIDTH + MAX_HEIGHT ];
			return	m_Roofs;
		}
	}
	
	public E_MASK_WALLDECO[] wallDecoMask
	{
		get
		{
			if( null == m_eWallDecos ) m_eWallDecos = new E_MASK_WALLDECO[ MAX_WIDTH + MAX_HEIGHT ];
			return	m_eWallDecos;
		}
	}
	
	public GameObject[] object2st
	{
		get
		{
			// Sized by the numeric value of E_PANEL.User, not by the grid.
			if( null == m_Objects2st ) m_Objects2st = new GameObject[ (int)E_PANEL.User ];
			return	m_Objects2st;
		}
	}	
	
	
	public int[] object2stIndex
	{
		get
		{
			if( null == m_nObject2stIndex ) m_nObject2stIndex = new int[ (int)E_PANEL.User ];
			return	m_nObject2stIndex;
		}
	}

	public int[] wallMaskID
	{
		get
		{
			if( null == m_nWallMaskID ) m_nWallMaskID = new int[ MAX_WIDTH + MAX_HEIGHT  ];
			return	m_nWallMaskID;
		}
	}
	
	public int[] wallDecoMaskID
	{
		get
		{
			if( null == m_nWallDecoMaskID ) m_nWallDecoMaskID = new int[ MAX_WIDTH + MAX_HEIGHT ];
			return	m_nWallDecoMaskID;
		}
	}
	
	public int [] wallMaskSel
	{
		get
		{
			if ( null == m_nWallMaskSel ) m_nWallMaskSel = new int [ MAX_WIDTH + MAX_HEIGHT ];
			return m_nWallMaskSel;
		}
	}

	#endregion

	#region default funcs
	//--------------------------------------------------
	// default funcs
	//--------------------------------------------------
	void Start()  {}
	
	void Awake()
	{			
		// Keeps the map and all its child objects alive across scene loads.
		DontDestroyOnLoad( this );
	}

	void OnDestroy()
	{
		// Destroys every tracked object when the map itself goes away.
		Reset();
	}
	#endregion

	#region public func
	//--------------------------------------------------
	// public func
	//--------------------------------------------------
	public void Reset()
	{
		// Background panels are only forgotten here; they are destroyed together with m_objBG
		// further down.
		if( null != m_listBGPanel )
			m_listBGPanel.Clear();
		
		// Unity's Destroy takes effect at the end of the frame, so these objects remain in the
		// scene until then even though the references are cleared now. Nulling each array makes
		// its property reallocate it at the current MAX_WIDTH and MAX_HEIGHT.
		if( null != m_Floors )
		{
			// floor 제거
			for( int nIndex = 0; nIndex < m_Floors.Length; ++nIndex )
			{
				if( null != m_Floors[nIndex] )
				{
					Destroy( m_Floors[nIndex].gameObject );
				}
			}
			m_Floors	= null;
		}

		if( null != m_Walls )
		{
			// wall 제거
			for( int nIndex = 0; nIndex < m_Walls.Length; ++nIndex )
			{
				if( null != m_Walls[nIndex] )
				{
					Destroy( m_Walls[nIndex].gameObject );
				}
			}
			m_Walls	= null;
		}
		
		
		if( null != m_Furnitures )
		{
			// 가구 제거
			for( int nIndex = 0; nIndex < m_Furnitures.Length; ++nIndex )
			{
				if( null != m_Furnitures[nIndex] )
				{
					Destroy( m_Furnitures[nIndex].gameObject );
				}
			}
			m_Furnitures	= null;
		}
		
		if( null != m_WallDecos )
		{
			// 벽 장식품
			for( int nIndex = 0; nIndex < m_WallDecos.Length; ++nIndex )
			{
				if( null != m_WallDecos[nIndex] )
				{
					Destroy( m_WallDecos[nIndex].gameObject );
				}
			}
			m_WallDecos	= null;
		}
		
		if( null != m_Roofs )
		{
			// 지붕
			for( int nIndex = 0; nIndex < m_Roofs.Length; ++nIndex )
			{
				if( null != m_Roofs[nIndex] )
				{
					Destroy( m_Roofs[nIndex].gameObject );
				}
			}
			m_Roofs	= null;
		}
				
		if( null != m_objCorner ) 
		{
			Destroy( m_objCorner );
			m_objCorner	= null;
		}
		
		if( null != m_objBG ) 
		{
			Destroy( m_objBG );
			m_objBG	= null;
		}

		if( null != m_Objects2st ) 
		{
			for( int nIndex = 0,nEnd = m_Objects2st.Length;nIndex < nEnd; ++nIndex )
			{
				if( null != m_Objects2st[ nIndex ] )
				{
					Destroy( m_Objects2st[ nIndex ] );
				}
			}
			m_Objects2st = null;
		}
		
	
		// 패널 제거
		if( 0 < m_listPanel.Count )
		{
			foreach ( EVDAZOLayerPanel panel in m_listPanel )
			{
				if( null != panel )
				{
					Destroy( panel.gameObject );
				}
			}
			// The list is emptied, so AddPanel has to run again before any Add method can index a
			// panel.
			m_listPanel.Clear();
		}
		
		// 벽 마스크 제거
		m_nWallMaskID		= null;
		// Dropping the mask arrays means every cell reads as no mask, no decoration and slice 0
		// once they are reallocated.
		m_nWallDecoMaskID	= null;
		m_nWallMaskSel		= null;
		m_eWallDecos		= null;
		
		// 크기 제거
		m_ptSize.x = m_ptSize.y = 0.0f;
	}
	
	// 바닥 추가하기
	public GameObject AddFloor( string strPackage, int nIndex, string strPath, string strFile, int nX, int nY, bool IsReg )
	{
		// 인덱스 구하기
		int nTileIdx = EVDAZOIsoMetric.GetSel2TileIdx( nX, nY, MAX_WIDTH );
		
		// 타일에 해당하는 데이터 얻기
		EVDAZOLayerImage widget = null;
		// For a registered call on an occupied cell, the existing widget is reused and only its
		// sprite changes; nothing is loaded and m_ptSize is left alone. Any other call loads a new
		// prefab under the Floor panel.
		if( true == IsReg && null != floor[ nTileIdx ] ) 
		{
			// 이미 저장된 데이터가 존재하면 재사용
			widget					= floor[ nTileIdx ];
			floor[ nTileIdx ].spriteName	= strFile;
		}
		else
		{	// 타일에 해당하는 데이터 얻기			
			// Needs the Floor panel from AddPanel; a list shorter than the index, or a null slot,
			// throws here.
			GameObject objItem = _LoadObject( strPackage, strPath, strFile, nX, nY, m_listPanel[ (int)E_PANEL.Floor ].cachedTransform, false );
			if( null == objItem)
			{
				return null;
			}
			
			widget	= objItem.GetComponent< EVDAZOLayerImage >();
			// An unregistered floor is loaded and placed but kept in no array, so DeleteFloor and
			// GetSelFloor can't find it.
			if( true == IsReg ) 
			{
				if( null != floor[ nTileIdx ] ) 
				{
					Destroy( floor[ nTileIdx ].gameObject );
					floor[ nTileIdx ] = null;
				}
				
				floor[ nTileIdx ] = widget;
			}

			// m_ptSize tracks the largest x and y of newly loaded floors; floors up to (4,3) give
			// (4,3). _UpdateMask treats (0, size.y) and (size.x + 1, 0) as the wall line ends.
			m_ptSize.x = Mathf.Max( nX, m_ptSize.x );			
			m_ptSize.y = Mathf.Max( nY, m_ptSize.y );			
		}
		
		// In both branches the atlas is looked up in the texture pool by the sprite file name.
		widget.atlas	= EVDAZOTexturePool.Inst.FindAtlas( strFile );
		widget.index	= nIndex;
		
		return	widget.gameObject;
	}
	
	// 벽 추가하기
	public GameObject AddWall( string strPackage, int nIndex, int nMaskID, string strPath, string strFile, int nX, int nY, bool IsReg )
	{
		/// 반전처리
		bool IsX = 1 <= nX ? true : false;
		
		// 인덱스 구하기
		int nWallIdx = EVDAZOIsoMetric.GetSel2WallIdx( nX, nY, MAX_HEIGHT );
		
		// 타일에 해당하는 데이터 얻기
		EVDAZOLayerMaskImage widget = null;
		if( true == IsReg && null != wall[ nWallIdx ] ) 
		{
			// 이미 저장된 데이터가 존재하면 재사용
			widget					= wall[ nWallIdx ];
			
			// Sprite and mask start on the same atlas; _UpdateMask later swaps in a mask atlas
			// when the cell needs one.
			widget.atlas			= EVDAZOTexturePool.Inst.FindAtlas( strFile );
			widget.atlasMask		= EVDAZOTexturePool.Inst.FindAtlas( strFile );
			wall[ nWallIdx ].spriteName 	= strFile;
		}
		else
		{
			// Cells with x ≥ 1 lie on the y = 0 line. They are drawn one tile to the left and
			// flipped, so a wall at (3,0) is placed at (2,0) with flip set. Cells with x = 0 stay
			// where they are, unflipped.
			GameObject objItem = _LoadObject( strPackage, strPath, strFile, ( IsX ? nX - 1 : nX ), nY, m_listPanel[ (int)E_PANEL.Wall ].cachedTransform, false );
			if( null == objItem ) return null;
			
			widget				= objItem.GetComponent< EVDAZOLayerMaskImage >();
			widget.atlas		= EVDAZOTexturePool.Inst.FindAtlas( strFile );
			widget.atlasMask	= EVDAZOTexturePool.Inst.FindAtlas( strFile );
			
			if( true == IsX ) widget.flip = IsX;
			
			if( true == IsReg ) 
			{
				if( null != wall[ nWallIdx ] ) 
				{
					Destroy( wall[ nWallIdx ].gameObject );
					wall[ nWallIdx ] = null;
				}
				
				wall[ nWallIdx ]	= widget;
			}
		}

		widget.index	= nIndex;

		
		// Mask data is stored and refreshed only for registered walls. The neighbour refresh
		// covers the line ends: with m_ptSize (4,3), a wall at (0,3) also refreshes (0,2), and a
		// wall at (5,0) also refreshes (4,0).
		if( true == IsReg )
		{
			// 마스크 정보 보관하기
			wallMaskID[ nWallIdx ]	= nMaskID;
			
			// 마스크 정보 업데이트하기
			if( 0 == nX && m_ptSize.y == nY ) _UpdateMask( nX,		nY - 1,	1 );
			if( m_ptSize.x + 1.0f == nX &&	 0 == nY ) _UpdateMask( nX - 1,	nY,		1 );
			// The cell's own mask is refreshed after its mask ID has been stored, so the new ID is
			// used.
			_UpdateMask( nX, nY,	1 );
		}
		
		return	widget.gameObject;
	}
	
	// 가구 추가하기
	public GameObject AddFurniture( string strPackage, int nIndex, string strPath, string strFile, int nX, int nY, int nDir, bool IsReg )
	{
		// Furniture always loads a fresh prefab centred on its tile (IsCenter true); it never
		// reuses a widget the way floors can.
		GameObject objItem = _LoadObject( strPackage, strPath, strFile, nX, nY, m_listPanel[ (int)E_PANEL.Furniture ].cachedTransform, true );
		if( null == objItem ) return null;
		
		EVDAZOLayerImage widget = objItem.GetComponent< EVDAZOLayerImage >();
		widget.index			= nIndex;
		widget.atlas			= EVDAZOTexturePool.Inst.FindAtlas( strFile );
		// The file name becomes the sprite name only when the prefab has no EVDAZOLayerSprite.
		if( null == objItem.GetComponent< EVDAZOLayerSprite >() ) widget.spriteName = strFile;
		
		EVDAZOLayerImage.SetDirection( objItem, nDir );
		
		// A registered piece replaces, and destroys, any earlier piece on the same tile.
		if( true == IsReg )
		{
			// 인덱스 구하기
			int nTileIdx = EVDAZOIsoMetric.GetSel2TileIdx( nX, nY, MAX_WIDTH );
		
			// 타일에 해당하는 데이터 얻기
			if( null != furniture[ nTileIdx ] )
			{
				Destroy( furniture[ nTileIdx ].gameObject );
				furniture[ nTileIdx ] = null;
			}
			
			furniture[ nTileIdx ] = widget;
		}
		
		// Lifts every child widget above the root's depth; see UpdateChildDepth.
		UpdateChildDepth( objItem, widget.depth );
		return	objItem;
	}
	
	public GameObject AddWallDeco( string strPackage, int nIndex, int nMaskID, string strPath, string strFile, string strDoorMask, int nX, int nY, E_MASK_WALLDECO eMask, string strMaskSprite, bool IsReg )
	{
		// Doors go on the DoorBG panel and everything else on WallDeco. Placement and flip follow
		// the wall rule: x ≥ 1 is drawn at nX - 1 and flipped.
		int nPanelSel			= ( E_MASK_WALLDECO.Door == eMask ) ? (int)E_PANEL.DoorBG : (int)E_PANEL.WallDeco;
		bool IsX = 1 <= nX ? true : false;
		
		GameObject objItem = _LoadObject( strPackage, strPath, strFile, IsX ? nX - 1 : nX, nY, m_listPanel[ nPanelSel ].cachedTransform, false );
		if( null == objItem ) return null;
		
		EVDAZOLayerImage widget	= objItem.GetComponent< EVDAZOLayerImage >();
		widget.index			= nIndex;
		widget.atlas			= EVDAZOTexturePool.Inst.FindAtlas( strFile );
		widget.spriteName		= strFile;
		widget.flip				= IsX;
		widget.depth			= 1;
		
		if( true == IsReg )
		{
			// 문일 경우
			if( E_MASK_WALLDECO.Door == eMask )
			{
				// Only one door mask exists. The first registered door creates it on the WallDeco
				// panel with the mask shader and collision turned off. Later doors re-sprite,
				// move, flip and reactivate that same mask.
				if( null == m_maskDoor ) 
				{
					m_maskDoor = EVDAZOLayerMaskImage.Create
					(
						"DoorMask", widget.gameObject.layer, 0, widget.cachedTransform, m_listPanel[ (int)E_PANEL.WallDeco ].cachedTransform,
						
						widget.atlas, EVDAZOTexturePool.Inst.FindAtlas( strDoorMask ),
						
						widget.spriteName, strDoorMask, widget.offset,
						m_colorDefault, 
						
						IsX, 0, EVDAZOLayerImage.E_SHADER.Mask
				
					);
					
					m_maskDoor.collision			= false;
				}
				else
				{
					m_maskDoor.spriteName 			= widget.spriteName;
					m_maskDoor.spriteMaskName		= strDoorMask;
					
					m_maskDoor.cachedTransform.position = widget.cachedTransform.position;
					m_maskDoor.offset				= widget.offset;
					
					m_maskDoor.flip					= IsX;
					m_maskDoor.MakePixelPerfect();
					
					m_maskDoor.gameObject.SetActive(true);
				}
			}
			
			// 인덱스 구하기
			int nWallIdx = EVDAZOIsoMetric.GetSel2WallIdx( nX, nY, MAX_HEIGHT );
		
			// Any decoration already in the slot is destroyed and replaced.
			if( null != wallDeco[ nWallIdx ] )
			{
				Destroy( wallDeco[ nWallIdx ].gameObject );
				wallDeco[ nWallIdx ] = null;
			}
			
			wallDeco[ nWallIdx ] = widget;
			
			// With nMaskID 0, the decoration is stored but the wall masks are neither written nor
			// refreshed.
			if( 0 != nMaskID )
			{
				int nLoop			= 1;
				
				if( E_MASK_WALLDECO.Door == eMask )
				{
					// A door writes m_nDoorMaskSize cells starting at (nX,nY), stepping y on the x
					// = 0 line and x otherwise (y is forced to 0), with slices 1 to n. For
					// example, size 3 at (0,2) marks (0,2), (0,3) and (0,4) with slices 1, 2 and
					// 3.
					for( int i = 0; i < m_nDoorMaskSize; ++i )
					{
						int nTmpX		= 0 == nX ? 0 : nX + i;
						int nTmpY		= 0 == nX ? nY + i : 0;
						int nTmpWallIdx	= EVDAZOIsoMetric.GetSel2WallIdx( nTmpX, nTmpY, MAX_HEIGHT );
						
						wallDecoMaskID[ nTmpWallIdx ]	= nMaskID;
						wallDecoMask[ nTmpWallIdx ]		= eMask;
						
						wallMaskSel[ nTmpWallIdx ] = i + 1;
					}
					
					nLoop		= m_nDoorMaskSize;
				}
				else
				{
					// A window marks one cell with slice 0, so _UpdateMask falls back to its loop
					// index, which is 0 here.
					wallDecoMaskID[ nWallIdx ]		= nMaskID;		
					wallDecoMask[ nWallIdx ]		= eMask;
					wallMaskSel[ nWallIdx ]			= 0;
				}
				
				_UpdateMask( nX, nY, nLoop );
			}
		}
		
		UpdateChildDepth( objItem, widget.depth );		
		return	objItem;
	}
	
	public GameObject AddRoof( string strPackage, int nIndex, string strPath, string strFile, int nX, int nY, bool IsReg )
	{
		/// 반전처리
		bool IsX = 1 <= nX ? true : false;
					
		// Roofs follow the wall flip rule and use wall-line indexes.
		GameObject objItem = _LoadObject( strPackage, strPath, strFile, ( IsX ? nX - 1 : nX ), nY, m_listPanel[ (int)E_PANEL.Roof ].gameObject.transform, false );
		if( null == objItem ) return null;
		
		EVDAZOLayerImage widget	= objItem.GetComponent< EVDAZOLayerImage >();
		widget.index			= nIndex;
		widget.atlas			= EVDAZOTexturePool.Inst.FindAtlas( strFile );
		widget.spriteName		= strFile;
		widget.flip				= IsX;
		widget.depth			= 1;

		// Registering replaces and destroys any roof already in the slot.
		if( true == IsReg )
		{
			// 인덱스 구하기
			int nRoofIdx = EVDAZOIsoMetric.GetSel2WallIdx( nX, nY, MAX_HEIGHT );
		
			if( null != roof[ nRoofIdx ] )
			{
				Destroy( roof[ nRoofIdx ].gameObject );
				roof[ nRoofIdx ] = null;
			}
			
			roof[ nRoofIdx ] = widget;
		}
		
		UpdateChildDepth( objItem, widget.depth );		
		return  objItem;
	}
	
	public GameObject AddObject2st( string strPackage, int nIndex, E_PANEL eSel, int nSel, string strPath, string strFile, bool IsReg = true )
	{
		// Loads the object into the panel for eSel with no grid placement. nSel is a slot in
		// object2st, not a panel index.
		GameObject objItem = _LoadObject( strPackage, strPath, strFile, m_listPanel[ (int)eSel ].gameObject.transform );
		if ( null == objItem ) return null;
		
		if ( true == IsReg )
		{
			// A registered object replaces and destroys the slot's previous object, and its index
			// is recorded beside it.
			if ( null != object2st[ nSel ] )
			{
				Destroy( object2st[ nSel ] );
				object2st[ nSel ] = null;
			}
			
			object2st[ nSel ] = objItem;
			object2stIndex[ nSel ] = nIndex;
		}
		return objItem;
	}
	
	public static void MoveFloor( EVDAZOLayerImage widget, int nX, int nY ) 
	{
		// The static Move methods only set a widget's world position from Inst.m_ptTileSize, and
		// their signatures match funcMove. Array slots are updated separately by the instance Move
		// and Swap methods.
		widget.cachedTransform.position = EVDAZOIsoMetric.GetSel2Pixel( Inst.m_ptTileSize, nX, nY, false );
	}

	public static void MoveWall( EVDAZOLayerImage widget, int nX, int nY ) 
	{
		/// 반전처리
		bool IsX = 1 <= nX ? true : false;
		
		// Flip is recomputed along with position, because moving between the two lines changes
		// which way the wall faces.
		widget.flip = IsX;
		widget.cachedTransform.position = EVDAZOIsoMetric.GetSel2Pixel( Inst.m_ptTileSize, IsX ? nX - 1 : nX, nY, false );
	}
	
	public static void MoveFurniture( EVDAZOLayerImage widget, int nX, int nY )
	{
		// Furniture is placed at the tile centre, unlike floors and walls.
		widget.cachedTransform.position = EVDAZOIsoMetric.GetSel2Pixel( Inst.m_ptTileSize, nX, nY, true );
	}
	
	public static void MoveWallDeco( EVDAZOLayerImage widget, int nX, int nY ) 
	{
		/// 반전처리
		bool IsX = 1 <= nX ? true : false;
		widget.flip = IsX;
		
		// Decorations follow the same line-dependent flip and offset as walls.
		widget.cachedTransform.position = EVDAZOIsoMetric.GetSel2Pixel( Inst.m_ptTileSize, IsX ? nX - 1 : nX, nY, false );
	}
	
	public bool DeleteFloor( int nX, int nY )
	{		
		// 인덱스 구하기
		int nTileIdx = EVDAZOIsoMetric.GetSel2TileIdx( nX, nY, MAX_WIDTH );
		
		// Only a registered floor can be removed; an empty cell returns false.
		if( null != floor[ nTileIdx ] ) 
		{
			Destroy( floor[ nTileIdx ].gameObject );
			floor[ nTileIdx ]	= null;
			
			return true;
		}
		
		return false;
	}
	
	public bool DeleteWall( int nX, int nY )
	{
		// 인덱스 구하기
		int nWallIdx = EVDAZOIsoMetric.GetSel2WallIdx( nX, nY, MAX_HEIGHT );
		
		// Removes the widget only; the cell's wall mask ID stays as it was.
		if( null != wall[ nWallIdx ] ) 
		{
			Destroy( wall[ nWallIdx ].gameObject );
			wall[ nWallIdx ] = null;
			return	true;
		}
		
		return	false;
	}
	
	public bool DeleteFurniture( int nX, int nY )
	{
		// 인덱스 구하기
		int nTileIdx = EVDAZOIsoMetric.GetSel2TileIdx( nX, nY, MAX_WIDTH );
		
		if( null != furniture[ nTileIdx ] ) 
		{
			Destroy( furniture[ nTileIdx ].gameObject );
			furniture[ nTileIdx ] = null;
			return	true;
		}
		
		return	false;
	}
	
	public bool DeleteWallDeco( int nX, int nY )
	{
		// 인덱스 구하기
		int nWallIdx = EVDAZOIsoMetric.GetSel2WallIdx( nX, nY, MAX_HEIGHT );
			
		bool bRes = false;
			
		// The result reports only whether a widget was destroyed.
		if( null != wallDeco[ nWallIdx ] ) 
		{
			Destroy( wallDeco[ nWallIdx ].gameObject );
			wallDeco[ nWallIdx ] = null;
			bRes = true;
		}
		
		// Mask data is cleared whenever the cell holds a decoration mask ID, even without a
		// widget. The door span is taken from the stored type of this cell, so the same start cell
		// used when adding the door has to be passed.
		if( 0 != wallDecoMaskID[ nWallIdx ] )
		{
			int nLoop				= 1;
			
			if( E_MASK_WALLDECO.Door == wallDecoMask[ nWallIdx ] )
			{
				for( int i = 0; i < m_nDoorMaskSize; ++i )
				{
					int nTmpX		= 0 == nX ? 0 : nX + i;
					int nTmpY		= 0 == nX ? nY + i : 0;
					int nTmpWallIdx	= EVDAZOIsoMetric.GetSel2WallIdx( nTmpX, nTmpY, MAX_HEIGHT );
					
					wallDecoMaskID[ nTmpWallIdx ]	= 0;
					wallDecoMask[ nTmpWallIdx ]		= E_MASK_WALLDECO.None;
					
					wallMaskSel[ nTmpWallIdx ]		= 0;
				}
				
				nLoop = m_nDoorMaskSize;
			}
			else
			{		
				wallDecoMaskID[ nWallIdx ]		= 0;
				wallDecoMask[ nWallIdx ]		= E_MASK_WALLDECO.None;
				
				wallMaskSel[ nWallIdx ]			= 0;
			}
			
			_UpdateMask( nX,	nY, nLoop );
		}
		
		return	bRes;
	}
	
	public bool DeleteRoof( int nX, int nY )
	{
		// 인덱스 구하기
		int nIndex = EVDAZOIsoMetric.GetSel2WallIdx( nX, nY, MAX_HEIGHT );
		
		if( null != roof[ nIndex ] ) 
		{
			Destroy( roof[ nIndex ].gameObject );
			roof[ nIndex ] = null;
			return	true;
		}
		
		return	false;
	}
	
	public void Delete2stObject( int nSel )
	{
		if ( null != object2st[ nSel ] )
		{
			// The object is released from the texture pool before it is destroyed.
			EVDAZOTexturePool.Inst.Delete( object2st[ nSel ], true );
			Destroy( object2st[ nSel ] );
			object2st[ nSel ] = null;
		}
	}
	
	/// <summary>
	/// Writes mask data for one cell or a whole door span without adding a widget, then refreshes
	/// it. A non-door gets slice 1 here, which _UpdateMask turns into piece 0, the same piece that
	/// slice 0 from AddWallDeco gives.
	/// </summary>
	public void SetWallMask( int nX, int nY, E_MASK_WALLDECO eMask, int nMaskID )
	{
		int nLoop = ( E_MASK_WALLDECO.Door == eMask ) ? m_nDoorMaskSize : 1;
		
		for( int i = 0; i < nLoop; ++i )
		{
			int nTmpX				= 0 == nX ? 0 : nX + i;
			int nTmpY				= 0 == nX ? nY + i : 0;
			int nTmpWallIdx			= EVDAZOIsoMetric.GetSel2WallIdx( nTmpX, nTmpY, MAX_HEIGHT );
			
			wallDecoMaskID[ nTmpWallIdx ]	= nMaskID;
			wallDecoMask[ nTmpWallIdx ]		= eMask;
			
			wallMaskSel[ nTmpWallIdx ]		= i + 1;
		}
		
		_UpdateMask( nX,	nY,	nLoop );
	}
	
	// BG 셋팅
	public void SetBG( string strPackage, string strPath, string strFile )
	{
		// The background is loaded straight under the map with no grid position.
		m_objBG = _LoadObject( strPackage, strPath, strFile, gameObject.transform );
		if( null != m_objBG )
		{
			Transform tmBG	= m_objBG.transform;
			// Only direct children carrying a panel are collected; deeper panels are not.
			for( int i = 0; i < tmBG.childCount; ++i )
			{
				Transform tmItem		= tmBG.GetChild( i );
				EVDAZOLayerPanel panel	= tmItem.GetComponent<EVDAZOLayerPanel>();
				
				if( null != panel ) 
				{
					m_listBGPanel.Add ( panel );
				}
			}
			
			EVDAZOLayerWidget [] listWidget = m_objBG.GetComponentsInChildren< EVDAZOLayerWidget >();
			// Collision is switched off on every widget beneath the background, and the root's
			// BoxCollider2D becomes boxCollider.
			foreach( EVDAZOLayerWidget widget in listWidget ) widget.collision = false;
			
			m_boxCollider = m_objBG.GetComponent< BoxCollider2D >();
		}
	}
	
	// Wall 코너 셋팅
	public void SetWallCorner( string strPackage, string strPath, string strTexPath, string strFile )
	{
		// The corner texture is registered as ARGB32 from strTexPath first, so its atlas exists
		// before the corner is loaded at tile (0,0) on the Wall panel.
		EVDAZOAtlas atlas = EVDAZOTexturePool.Inst.Add( strPackage, strTexPath, strFile, 0, TextureFormat.ARGB32 );
		m_objCorner = _LoadObject( strPackage, strPath, strFile, 0, 0, m_listPanel[ (int)E_PANEL.Wall ].cachedTransform, false );
		if( null != m_objCorner )
		{
			EVDAZOLayerMaskImage widget = m_objCorner.GetComponent< EVDAZOLayerMaskImage >();
			if( null != widget ) 
			{
				// The same atlas serves as both sprite and mask, so the corner is never cut.
				widget.atlas		= atlas;
				widget.atlasMask	= atlas;
			}
		}
	}
	
	/// <summary>
	/// Has to run before walls or decorations are added, because _UpdateMask builds mask names from
	/// these fields and finds door masks by name among the textures loaded here.
	/// </summary>
	public void SetMaskInfo( string strPackage, string strPath, int nDoorMaskSize, string strWallMask, string strDoorMask )
	{
		m_strMaskPackage	= strPackage;
		
		m_nDoorMaskSize		= nDoorMaskSize;
		
		m_strWallMask		= strWallMask;
		m_strDoorMask		= strDoorMask;
		m_strMaskPath		= strPath;
		
		EVDAZOTexturePool.Inst.Add( strPackage, strPath, m_strWallMask,						0, TextureFormat.Alpha8 );
		// Loads nDoorMaskSize + 2 door mask textures, suffixed 0 to nDoorMaskSize + 1; size 3
		// gives 0 to 4. Door slices use 0 to size - 1, and line ends use suffix size.
		for( int i = 0; i <= nDoorMaskSize + 1; ++i ) EVDAZOTexturePool.Inst.Add( strPackage, strPath, m_strDoorMask + i.ToString(), 0, TextureFormat.Alpha8 );
	}
	
	/// <summary>
	/// Both cells have to hold a registered floor. Positions and slots are exchanged, so each
	/// widget ends up at the other's place and index.
	/// </summary>
	public void SwapFloor( int nDstX, int nDstY, int nSrcX, int nSrcY )
	{
		int nSrcTileIdx = EVDAZOIsoMetric.GetSel2TileIdx( nSrcX, nSrcY, MAX_WIDTH );
		int nDstTileIdx = EVDAZOIsoMetric.GetSel2TileIdx( nDstX, nDstY, MAX_WIDTH );
		
		Vector3 ptPos	= floor[ nDstTileIdx ].cachedTransform.position;
		
		floor[ nDstTileIdx ].cachedTransform.position	= floor[ nSrcTileIdx ].cachedTransform.position;
		floor[ nSrcTileIdx ].cachedTransform.position	= ptPos;
		
		EVDAZOLayerImage objTmp			= null;
		
		objTmp							= floor[ nDstTileIdx ];
		
		floor[ nDstTileIdx ]			= floor[ nSrcTileIdx ];
		floor[ nSrcTileIdx ]			= objTmp;
	}
	
	public void SwapWall( int nDstX, int nDstY, int nSrcX, int nSrcY )
	{
		int nSrcWallIdx = EVDAZOIsoMetric.GetSel2WallIdx( nSrcX, nSrcY, MAX_HEIGHT );
		int nDstWallIdx = EVDAZOIsoMetric.GetSel2WallIdx( nDstX, nDstY, MAX_HEIGHT );
		
		Vector3 ptPos	= wall[ nDstWallIdx ].cachedTransform.position;
		
		wall[ nDstWallIdx ].cachedTransform.position	= wall[ nSrcWallIdx ].cachedTransform.position;
		wall[ nSrcWallIdx ].cachedTransform.position	= ptPos;
		
		// Flip is swapped as well, since it belongs to the line each cell is on.
		bool bFlip						= wall[ nDstWallIdx ].flip;
		
		wall[ nDstWallIdx ].flip		= wall[ nSrcWallIdx ].flip;
		wall[ nSrcWallIdx ].flip		= bFlip;
		
		EVDAZOLayerMaskImage objTmp		= null;
		
		objTmp							= wall[ nDstWallIdx ];
		
		wall[ nDstWallIdx ]				= wall[ nSrcWallIdx ];
		wall[ nSrcWallIdx ]				= objTmp;
		
		// Mask IDs travel with their walls; both cells are then refreshed so their masks match the
		// new IDs.
		int nMaskID						= wallMaskID[ nDstWallIdx ];
		
		wallMaskID[ nDstWallIdx ]	= wallMaskID[ nSrcWallIdx ];
		wallMaskID[ nSrcWallIdx ]	= nMaskID;
		
		_UpdateMask( nDstX, nDstY,	1 );
		_UpdateMask( nSrcX, nSrcY,	1 );
	}
	
	/// <summary>
	/// Only moves the array entry; the widget itself is repositioned through the static
	/// MoveFurniture.
	/// </summary>
	public void MoveFurniture( int nDstX, int nDstY, int nSrcX, int nSrcY )
	{
		int nSrcTileIdx = EVDAZOIsoMetric.GetSel2TileIdx( nSrcX, nSrcY, MAX_WIDTH );
		int nDstTileIdx = EVDAZOIsoMetric.GetSel2TileIdx( nDstX, nDstY, MAX_WIDTH );
		
		// When both indexes are equal the slot is left alone, which keeps the source clear from
		// wiping the piece.
		if( nSrcTileIdx != nDstTileIdx )
		{
			furniture[ nDstTileIdx ]			= furniture[ nSrcTileIdx ];
			furniture[ nSrcTileIdx ]			= null;
		}
	}
	
	public void MoveWallDeco( int nDstX, int nDstY, int nSrcX, int nSrcY, bool IsDoor )
	{
		int nSrcWallIdx = EVDAZOIsoMetric.GetSel2WallIdx( nSrcX, nSrcY, MAX_HEIGHT );
		int nDstWallIdx = EVDAZOIsoMetric.GetSel2WallIdx( nDstX, nDstY, MAX_HEIGHT );
		
		// A same-index move returns here so that the clear below can't drop the decoration.
		if( nSrcWallIdx == nDstWallIdx ) return;
		
		wallDeco[ nDstWallIdx ] = wallDeco[ nSrcWallIdx ];
		wallDeco[ nSrcWallIdx ] = null;
			
		// The shared door mask takes the moved door's position and flip, so IsDoor requires
		// m_maskDoor to have been created by a registered door.
		if( true == IsDoor )
		{
			m_maskDoor.cachedTransform.position	= wallDeco[ nDstWallIdx ].cachedTransform.position;
			m_maskDoor.flip						= wallDeco[ nDstWallIdx ].flip;
		}
	}
	
	public void MoveRoof( int nDstX, int nDstY, int nSrcX, int nSrcY )
	{
		int nSrcWallIdx = EVDAZOIsoMetric.GetSel2WallIdx( nSrcX, nSrcY, MAX_HEIGHT );
		int nDstWallIdx = EVDAZOIsoMetric.GetSel2WallIdx( nDstX, nDstY, MAX_HEIGHT );
		
		// A same-index move is skipped for the same reason as in MoveFurniture.
		if( nSrcWallIdx != nDstWallIdx )
		{
			roof[ nDstWallIdx ]			= roof[ nSrcWallIdx ];
			roof[ nSrcWallIdx ]			= null;
		}
	}
	
	/// <summary>
	/// Linear search for the widget's registered tile; when it is absent, the result is false with
	/// (0,0). It reads m_Floors directly, so floors have to have been allocated first.
	/// </summary>
	public bool GetSelFloor( EVDAZOLayerWidget widget, out Vector2 ptOut )
	{
		Vector2 ptRes	= Vector2.zero;
		bool bFind		= false;
		
		for( int i = 0; i < m_Floors.Length; ++i )
		{
			if( m_Floors[i] == widget )
			{
				// This maps the index back to a tile by dividing by MAX_WIDTH, the width used to
				// build the index.
				ptRes.x = i % MAX_WIDTH;
				// For example, MAX_WIDTH 10 and i = 23 give (3,2).
				ptRes.y = i / MAX_WIDTH;
				
				bFind	= true;
				break;
			}
		}
		
		ptOut = ptRes;
		return	bFind;
	}
	
	public bool GetSelWall( EVDAZOLayerWidget widget, out Vector2 ptOut )
	{
		Vector2 ptRes	= Vector2.zero;
		bool bFind		= false;
		
		for( int i = 0; i < m_Walls.Length; ++i )
		{
			if( m_Walls[i] == widget )
			{
				// Wall indexes at or above MAX_HEIGHT are the y = 0 line with x = i - MAX_HEIGHT + 1.
				// Lower indexes are the x = 0 line counted from the top, so i = 0 gives y =
				// MAX_HEIGHT - 1.
				if( MAX_HEIGHT <= i )
				{
					ptRes.x	= i - MAX_HEIGHT + 1;
					ptRes.y	= 0;
				}
				else
				{
					ptRes.x	= 0;
					// For example, with MAX_HEIGHT 5: i = 0 gives (0,4), i = 4 gives (0,0), and i
					// = 5 gives (1,0).
					ptRes.y	= MAX_HEIGHT - 1.0f - i;
				}
				
				bFind		= true;
				break;
			}
		}
		
		ptOut = ptRes;
		return	bFind;
	}
	
	/// <summary>
	/// Same grid search as GetSelFloor, over the furniture array.
	/// </summary>
	public bool GetSelFurniture( EVDAZOLayerWidget widget, out Vector2 ptOut )
	{
		Vector2 ptRes	= Vector2.zero;
		bool bFind		= false;
		
		for( int i = 0; i < m_Furnitures.Length; ++i )
		{
			if( m_Furnitures[i] == widget )
			{
				ptRes.x = i % MAX_WIDTH;
				ptRes.y = i / MAX_WIDTH;
				
				bFind	= true;
				break;
			}
		}
		
		ptOut = ptRes;
		return	bFind;
	}
	
	/// <summary>
	/// Same wall-line decoding as GetSelWall, over the decoration array.
	/// </summary>
	public bool GetSelWallDeco( EVDAZOLayerWidget widget, out Vector2 ptOut )
	{
		Vector2 ptRes	= Vector2.zero;
		bool bFind		= false;
		
		for( int i = 0; i < m_WallDecos.Length; ++i )
		{
			if( m_WallDecos[i] == widget )
			{
				if( MAX_HEIGHT <= i )
				{
					ptRes.x	= i - MAX_HEIGHT + 1;
					ptRes.y	= 0;
				}
				else
				{
					ptRes.x	= 0;
					ptRes.y	= MAX_HEIGHT - 1.0f - i;
				}
				
				bFind		= true;
				break;
			}
		}
		
		ptOut = ptRes;
		return	bFind;
	}
	
	/// <summary>
	/// Raises every descendant widget (the root is skipped) to at least nDepth + 1 and leaves
	/// deeper ones alone. With nDepth 1, a child at depth 0 becomes 2 and a child at depth 5 stays
	/// 5.
	/// </summary>
	public static void UpdateChildDepth( GameObject go, int nDepth )
	{
		if( null == go ) return;
		
		EVDAZOLayerWidget[] listWidget = go.GetComponentsInChildren<EVDAZOLayerWidget>();
		int nDepthTmp	= 0;
		
		foreach( EVDAZOLayerWidget layer in listWidget)
		{
			if( layer.gameObject == go ) continue;
			
			// 크기체크해서 넣어준다.
			nDepthTmp	= layer.depth;
			
			if(nDepth >= nDepthTmp) nDepthTmp	= nDepth+1;
			
			layer.depth = nDepthTmp;
		}
	}
	#endregion

	#region private func
	//--------------------------------------------------
	// private func
	//--------------------------------------------------
	private GameObject _LoadObject( string strPackage, string strPath, string strFile, Transform tmParent )
	{
		GameObject prefab = null;
		// A non-empty package name loads the prefab bytes from the downloaded package; otherwise
		// the prefab comes from a Resources folder and is instantiated. Either way, a missing
		// asset returns null.
		if( false == string.IsNullOrEmpty( strPackage ) )
		{
			// 패키지 : 로컬 다운로드
			byte [] data = EVDAZOPackageMgr.Inst.Find( strPackage ).Find( strPath + "/" + strFile );
			if( null == data) return null;
		
			prefab = EVDAZOPrefab2Package.Data2GameObject( data );
		}
		else
		{
			// 리소스 : 인게임 리소스 폴더
			UnityEngine.Object obj = Resources.Load( strPath + "/" + strFile, typeof( GameObject ) );
			if( null == obj )
			{
				return null;
			}
			
			prefab = Instantiate( obj ) as GameObject;
			obj = null;
		}
		
		// Every loaded object gets the file name, the given parent, the DontSave flag (so it isn't
		// saved with the scene) and, under a parent, the parent's layer.
		prefab.name				= strFile;
		
		prefab.transform.parent	= tmParent;
		
		prefab.hideFlags		= HideFlags.DontSave;
		
		if( null != tmParent )
		{
			prefab.layer = tmParent.gameObject.layer;
			// Inside a panel, the prefab's own panel component is removed immediately, before the
			// method returns, so the loaded object does not act as a second panel.
			if( null != tmParent.GetComponent< EVDAZOLayerPanel >() ) DestroyImmediate( prefab.GetComponent< EVDAZOLayerPanel >() );
		}
		
		return	prefab;
	}
			
	private GameObject _LoadObject( string strPackage, string strPath, string strFile, int nX, int nY, Transform tmParent, bool IsCenter )
	{
		GameObject prefab = _LoadObject( strPackage, strPath, strFile, tmParent );
		if( null == prefab ) 
		{
			return null;
		}
		
		// The name records the tile, as in "floor_3_2".
		prefab.name						= strFile + "_" + nX + "_" + nY;
		
		// Local position inside the parent, taken from the tile size; IsCenter chooses the tile
		// centre, which furniture uses.
		prefab.transform.localPosition	= EVDAZOIsoMetric.GetSel2Pixel( m_ptTileSize, nX, nY, IsCenter );
		
		return	prefab;
	}

	/// <summary>
	/// Refreshes the mask of nLoop wall cells starting at (nX,nY), stepping y on the x = 0 line and
	/// x on the y = 0 line. Cells without a wall are skipped.
	/// </summary>
	private void _UpdateMask( int nX, int nY, int nLoop )
	{
		for( int i = 0; i < nLoop; ++i )
		{
			int nTmpX				= 0 == nX ? 0 : nX + i;
			int nTmpY				= 0 == nX ? nY + i : 0;
			int nTmpWallIdx			= EVDAZOIsoMetric.GetSel2WallIdx( nTmpX, nTmpY, MAX_HEIGHT );
			
			EVDAZOLayerMaskImage layer	= wall[ nTmpWallIdx ];
			string				strName	= string.Empty;		// ex : "M_2_1"
			
			if( null == layer ) continue;
				
			// Line-end cells at (0, size.y) and (size.x + 1, 0) use end masks. With decoration and
			// wall mask ID n, the name is M_n_(doorSize + 1); with decoration only, it is the door
			// mask suffixed doorSize; without decoration, the wall's own sprite is the mask, so
			// nothing is cut.
			if( ( 0 == nTmpX && m_ptSize.y == nTmpY ) || ( 0 == nTmpY && ( m_ptSize.x + 1.0f ) == nTmpX ) )
			{
				// wall의 양 끝의 벽장식품일 경우
				if( 0 != wallDecoMaskID[ nTmpWallIdx ] )
				{
					if( 0 != wallMaskID[ nTmpWallIdx ] )
					{	// 벽장식품 있고 마스크 있을 경우
						strName						= "M_" + wallMaskID[ nTmpWallIdx ] + "_" + (m_nDoorMaskSize+1);
						layer.atlasMask				= EVDAZOTexturePool.Inst.Add( m_strMaskPackage, m_strMaskPath, strName, 0, TextureFormat.Alpha8 );
						layer.spriteMaskName		= strName;
					}
					else
					{	// 벽장식품 있고 마스크 없을 경우(대문)
						strName						= m_strDoorMask + ( m_nDoorMaskSize );
						layer.atlasMask				= EVDAZOTexturePool.Inst.FindAtlas( strName );
						layer.spriteMaskName		= strName;
					}
				}
				else
				{	// 벽장식품 없을 경우
					layer.atlasMask				= layer.atlas;
					layer.spriteMaskName 		= layer.spriteName;
				}
			}
			else
			{
				int nTmpMaskSel						= wallMaskSel[ nTmpWallIdx ];
				
				// Mask 
				int nMaskSel						= ( 0 != nTmpMaskSel ) ? nTmpMaskSel - 1 : i;
				
				if( 0 != wallDecoMaskID[ nTmpWallIdx ] )
				{
					if( 0 != wallMaskID[ nTmpWallIdx ] )
					{
						// 벽장식품 있고 마스크 있을 경우
						strName						= "M_" + wallMaskID[ nTmpWallIdx ] + "_" + (nMaskSel+1);
						layer.atlasMask				= EVDAZOTexturePool.Inst.Add( m_strMaskPackage, m_strMaskPath, strName, 0, TextureFormat.Alpha8 );
						layer.spriteMaskName		= strName;
					}
					else
					{
						// 벽장식품 있고 마스크 없을 경우(대문)
						strName						= m_strDoorMask + nMaskSel;
						layer.atlasMask				= EVDAZOTexturePool.Inst.FindAtlas( strName );
						layer.spriteMaskName		= strName;
					}
				}
				else
				{
					EVDAZOAtlas atlash				= null;
					
					// With no decoration, the cell uses the default m_strWallMask, or piece 0 of
					// its own numbered wall mask when it has one.
					if( 0 == wallMaskID[ nTmpWallIdx ] )
					{
						// 벽장식품 없고 마스크 없을 경우(기본 - 전체 Text)
						strName						= m_strWallMask;
						atlash						=  EVDAZOTexturePool.Inst.FindAtlas( strName );
					}
					else
					{
						// 벽장식품 없고 마스크 있을 경우(기본-특정벽피스)
						strName						= "M_" + wallMaskID[ nTmpWallIdx ] + "_0";
						atlash						= EVDAZOTexturePool.Inst.Add( m_strMaskPackage, m_strMaskPath, strName, 0, TextureFormat.Alpha8 );
					}
					
					layer.atlasMask					= atlash;
					layer.spriteMaskName			= strName;
				}
			}
		}
	}
	#endregion
}
