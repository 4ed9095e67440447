/*
 * Runs the interior edit mode's touch input: it picks placed furniture, floor and wall widgets, or
 * creates a temporary widget for an item taken from the store, the inventory or a plant pot, lets
 * the user drag it across the isometric tile grid, and then commits or rolls back the placement.
 * Select, Select2st and SelectPlant fill m_stItem and m_stPlace, and _Select builds the highlight
 * widgets in m_listSelect. OnPress, OnDrag and _OnMovement then move the candidate, and _UpdatePos
 * and _UpdateColor recompute its cell and collision state. PlacementComplete or PlacementCancel
 * ends the edit, and both go through ResetSelect to tear the highlights down. m_stSrcPlace keeps
 * the position from the moment of selection for rollback, and a non-null m_objSelectTemp marks an
 * item that is not placed yet.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PFInputEditMode : QUADELORSceneInputBase
{
	enum E_SEL_TYPE
	{
		OutLine,
		Move,
		RenderObj,
	}
	/// <summary>
	/// Kind of the current selection; it decides which highlight widgets _Select builds, which edit
	/// dialog opens and whether a drag moves a tile item, moves a plant or pans the camera.
	/// </summary>
	private enum E_SELECT_TYPE
	{
		None = 0,
		Furniture,
		Floor,
		Wall,
		Object2st,
		Plant,
		Total,
	}

	/// <summary>
	/// Neighbour offsets indexed 0 to 3: left (-1,0), right (+1,0), (0,-1) and (0,+1); nDirSelY
	/// holds the matching Y parts and nDirTbl the facing value for each index.
	/// </summary>
	readonly int[] nDirSelX = new int[]{ -1, +1, 0,  0 };
	readonly int[] nDirSelY = new int[]{ 0,  0, -1, +1 };
	/// <summary>
	/// Facing value for each neighbour index: a chair whose table sits at offset i gets nDirTbl[i],
	/// so a table at (x-1,y) is index 0 and makes the chair face 2; _UpdateAutoDir also looks up
	/// this table backwards to turn a chair's facing into an index.
	/// </summary>
	readonly int[] nDirTbl  = new int[]{ 2,  0,  1,  3 };

	EVDAZOCamera   m_camera;
	Camera        m_current;
	QUADELORCamera   m_uiCamera;
	/// <summary>
	/// Highlight widgets of the current selection, destroyed by ResetSelect; _UpdateColor tints
	/// entry 0 with the collision colour, and entry 1 is the copy that _OnMovement drags with the
	/// pointer.
	/// </summary>
	List<EVDAZOLayerWidget>  m_listSelect = new List<EVDAZOLayerWidget>();

	/// <summary>
	/// Widget being edited; a press only moves the item when m_widgetPress matches it.
	/// </summary>
	EVDAZOLayerWidget        m_widgetSrc;
	EVDAZOLayerWidget        m_widgetPress;
	/// <summary>
	/// Placed instance of an item limited to one copy; Select hides it and removes its collision
	/// during placement, and PlacementCancel re-enables both.
	/// </summary>
	EVDAZOLayerWidget        m_widgetLimit;

	/// <summary>
	/// Per-cell markers for a multi-cell candidate; m_listRectBatch holds the markers of the placed
	/// item it collides with.
	/// </summary>
	List<EVDAZOLayerWidget>  m_listRectFloor = new List<EVDAZOLayerWidget>();
	List<EVDAZOLayerWidget>  m_listRectBatch = new List<EVDAZOLayerWidget>();

	/// <summary>
	/// Last state applied by _EnableMapPanel2st, so that repeated calls with the same arguments do
	/// nothing.
	/// </summary>
	EVDAZOMap.E_PANEL        m_ePanel = EVDAZOMap.E_PANEL.User;
	bool                    m_IsEnablePanel2st = true; 
	/// <summary>
	/// Panels whose isStatic flag _Select cleared; ResetSelect sets them static again.
	/// </summary>
	List<EVDAZOLayerPanel>    m_listStaticPanel = new List<EVDAZOLayerPanel>();
	/// <summary>
	/// Temporary object for an item that is not placed yet (store, inventory or plant); while it is
	/// null, the selection is an existing placed item being moved.
	/// </summary>
	GameObject              m_objSelectTemp;
	PFObjectPlantUnit       m_objectPlantSel;

	E_SELECT_TYPE			m_eSelectType = E_SELECT_TYPE.None;
	/// <summary>
	/// Set by the public Select(widget) so that the click which follows is consumed instead of
	/// selecting again.
	/// </summary>
	bool                    m_IsSelect = false;
	bool                    m_IsTileMode = false;
	/// <summary>
	/// True when the candidate cell is not allowed; Update disables the dialog OK button with it.
	/// </summary>
	bool                    m_IsCollision = false;
	/// <summary>
	/// Keeps OnPress inert while BeginMove switches the scene input.
	/// </summary>
	bool                    m_IsBeginMove = false;
	/// <summary>
	/// Set by OnDrag when the dragged copy reaches a screen-edge band; Update then keeps feeding
	/// m_ptMoveCamera to _OnMovement.
	/// </summary>
	bool                    m_IsAutoScroll = false;
	bool                    m_IsCheckAutoScroll = false;
	/// <summary>
	/// Set after a successful placement so PlacementCancel does not bring back the functionality
	/// object it replaced; cleared on the next cancel.
	/// </summary>
	bool                    m_IsPlaceComplete = false;
	Vector2                 m_ptMoveCamera = Vector2.zero;

	S_ItemXML               m_stItem;
	/// <summary>
	/// Candidate placement being edited; m_stSrcPlace is its state when selected, used to tell
	/// whether it moved and to roll it back.
	/// </summary>
	S_Place                 m_stPlace;
	S_Place                 m_stSrcPlace;
	/// <summary>
	/// Index of the placed item the candidate last collided with, so batch markers are rebuilt only
	/// when that item changes.
	/// </summary>
	int                     m_nBatchIndex   = 0;
	/// <summary>
	/// Copies left in the inventory for the selected item; PlacementComplete decrements it,
	/// positive values take the inventory path, and SelectPlant sets -1.
	/// </summary>
	int                     m_nInvenItemAmount = 0;
	/// <summary>
	/// Passed to PlacementUpgrade and MoveToPlacement on the next inventory placement, then reset
	/// to 0.
	/// </summary>
	int                     m_nUpgradeMastery = 0;

	public S_Place place
	{
		get { return m_stPlace; }
	}
	public S_ItemXML itemxml
	{
		get { return m_stItem; }
	}
	public int upgradeMastery
	{
		get { return m_nUpgradeMastery; }
		set { m_nUpgradeMastery = value; }
	}

	/// <summary>
	/// Caches the current 2D camera. When the active camera changes, the culling mask is narrowed
	/// to the edit layers and the matching EVDAZOCamera is picked. That is the only place m_camera
	/// is assigned.
	/// </summary>
	public Camera camera
	{
		get
		{
			if( m_current != EVDAZOCamera.current )
			{
				m_current = EVDAZOCamera.current;
				if( m_current == PFData.Inst.cameraFunctionality )
				{
					// OnDisable widens these masks back out, so the narrow edit masks only apply
					// while this mode is enabled.
					m_current.cullingMask = (1 << LayerMask.NameToLayer( "Default" )) | (1 << LayerMask.NameToLayer( "Functionality" )) ;
					m_camera = PFData.Inst.camera2DFunctionality;
				}
				else
				{
					m_current.cullingMask = (1 << LayerMask.NameToLayer( "Default" )) | (1 << LayerMask.NameToLayer( "Interior" )) ;
					m_camera = PFData.Inst.camera2DInterior;
				}
			}
			return m_current;
		}
	}
	/// <summary>
	/// Reads camera first so that m_camera matches the current camera before it is returned.
	/// </summary>
	public EVDAZOCamera cam
	{
		get
		{
			if( null != camera )
				return m_camera;
			return null;
		}
	}
	/// <summary>
	/// Fetched lazily from the UI camera object on first use.
	/// </summary>
	public QUADELORCamera uiCamera
	{
		get
		{
			if( null == m_uiCamera )
				m_uiCamera = PFData.Inst.cameraUI.GetComponent<QUADELORCamera>();
			return m_uiCamera;
		}
	}

	/// <summary>
	/// Edit dialog of the current selection, picked per selection type; ResetSelect hides it and
	/// clears the reference.
	/// </summary>
	private PFDlgEdit m_DlgEdit;

	/// <summary>
	/// When not empty, PlacementComplete gives the item a fresh index from GetIndex and reports it
	/// through the period-item calls instead of taking an index from the inventory.
	/// </summary>
	string          m_strIndexPeriod;

	/// <summary>
	/// Runs each frame: toggling tile mode in the dialog drops the selection, the OK button follows
	/// the collision flag, and an active auto-scroll replays m_ptMoveCamera as a drag delta at
	/// m_vPos.
	/// </summary>
	public override void Update()
	{
		if( null == camera )
			return;

		if( m_IsTileMode != PFUIDataMgr.dlgEditMode.isTiileMode )
		{
			m_IsTileMode = PFUIDataMgr.dlgEditMode.isTiileMode;
			ResetSelect();
		}

		if( null != m_DlgEdit && null != m_DlgEdit.uiButtonOk )
		{
			m_DlgEdit.uiButtonOk.disable = m_IsCollision;
		}

		if( m_IsAutoScroll )
			_OnMovement( m_vPos, m_ptMoveCamera );
	}

	/// <summary>
	/// Cancelling on destroy removes the temporary object and re-enables a hidden limit widget.
	/// </summary>
	void OnDestroy()
	{
		PlacementCancel();
	}

	public override void OnEnable()
	{
		base.OnEnable();
		cam.ResetMoving();
	}
	/// <summary>
	/// Cancels any edit, restores the wider culling masks of both cameras and clears the camera
	/// cache, so the next camera access narrows the masks again.
	/// </summary>
	public override void OnDisable()
	{
		base.OnDisable();
		PlacementCancel();

		if( !PFData.IsValid()  )
			return;
		if( EVDAZOCamera.current == null )
			return;
		if( PFData.Inst.cameraFunctionality != null )
		{
			PFData.Inst.cameraFunctionality.camera.cullingMask = (1 << LayerMask.NameToLayer( "Default" )) | (1 << LayerMask.NameToLayer( "Functionality" )) | (1 << LayerMask.NameToLayer( "NPC2st" )) | (1 << LayerMask.NameToLayer( "People" ));
		}
		if( PFData.Inst.cameraInterior != null )
		{
			PFData.Inst.cameraInterior.camera.cullingMask = (1 << LayerMask.NameToLayer( "Default" )) | (1 << LayerMask.NameToLayer( "Interior" )) | (1 << LayerMask.NameToLayer( "Food" )) | (1 << LayerMask.NameToLayer( "NPC" )) | (1 << LayerMask.NameToLayer( "People" ));
		}
		m_camera = null;
		m_current = null;
		m_eSelectType = E_SELECT_TYPE.None;

	}

	/// <summary>
	/// Chooses m_widgetPress, which _OnMovement compares with m_widgetSrc to decide between
	/// dragging the selection and panning the camera.
	/// </summary>
	public override void OnPress(Vector3 pos)
	{
		base.OnPress(pos);

		// 캐릭터가 메인음식 존으로 들어갈 때. 드래그앤드랍 중복 버그 대응
		if( m_IsBeginMove )
			return;
		cam.ResetMoving();

		Vector3 ptWorld = QUADELORSceneInput.GetScreen2WorldPos(this.camera, pos);
		// Plant mode counts only a press on the plant being placed; any other press leaves
		// m_widgetPress null, so the drag pans.
		if(m_eSelectType == E_SELECT_TYPE.Plant)
		{
			// 이미 있는 Plant는 충돌체크하지 않도록 수정. (측면에 Plant가 노출되있어 CCE 발생)
			m_widgetPress = null;
			if(m_widgetSrc != null)
			{
				EVDAZOLayerImage image = m_widgetSrc.GetComponent<EVDAZOLayerImage>();
				if(image.IsCollision(ptWorld, true))
				{
					m_widgetPress = m_widgetSrc;
				}
			}
		}
		else
		{
			// On the functionality camera a press only remembers the plant unit under the
			// Object2st panel, and only while the functionality buy dialog is hidden; OnClick
			// later acts on it.
			if( PFData.Inst.cameraFunctionality == EVDAZOCamera.current )
			{
				if( !PFUIDataMgr.dlgEdit2stBuy.gameObject.activeSelf )
				{
					m_objectPlantSel = null;
					m_eSelectType = E_SELECT_TYPE.None;
					if( null != (m_widgetPress = EVDAZOMap.Inst.FindPanel( EVDAZOMap.E_PANEL.Object2st ).IsCollision( ptWorld, true )) )
					{
						m_objectPlantSel = m_widgetPress.GetComponent<PFObjectPlantUnit>();
						if(m_objectPlantSel == null)
						{
							// The hit widget can be a child of the plant unit, so its parent is
							// tried next.
							m_objectPlantSel = m_widgetPress.cachedTransform.parent.GetComponent<PFObjectPlantUnit>();
						}
					}
				}
				return;
			}
			else
			{
				// A press on the current selection wins over anything stacked above it; otherwise
				// the hit test runs with IsPressed true so the selection type stays the same.
				if( null != m_widgetSrc )
				{
					EVDAZOLayerImage image = m_widgetSrc.GetComponent<EVDAZOLayerImage>();
					if( image.IsCollision( ptWorld, true ) )
					{
						m_widgetPress = m_widgetSrc;
						return;
					}
				}

				m_widgetPress = _IsCollision( ptWorld, true );
			}
		}
	}

	/// <summary>
	/// On release in the interior, tile mode swaps the dragged floor or wall with the one in the
	/// target cell, and furniture mode lets a dropped table turn nearby chairs; then the drag copy
	/// and dialog are restored and auto-scroll stops.
	/// </summary>
	public override void OnUnPress(Vector3 pos)
	{
		base.OnUnPress(pos);

		if( PFData.Inst.cameraInterior == EVDAZOCamera.current && null != m_widgetSrc )
		{
			if( m_IsTileMode )
			{
				if( null == m_objSelectTemp )
				{
					if( !m_IsCollision )
					{
						// A swap needs a changed cell and a place record behind the target widget.
						// Moving a floor from (2,3) to (5,1) leaves the moved record at (5,1),
						// writes (2,3) into the target record, sends both cells to the server and
						// makes (5,1) the new source.
						if( m_stPlace.nX != m_stSrcPlace.nX || m_stPlace.nY != m_stSrcPlace.nY )
						{
							S_Place stDstSrcPlace;
							EVDAZOLayerWidget widget = _GetItemIndex( m_stPlace.nX, m_stPlace.nY );
							int nTargetItemIdx = null != widget ? widget.index : -1;
							if( PFMgr.Inst.m_Interior.GetPlaceData( nTargetItemIdx, out stDstSrcPlace ) )
							{
								if( m_stItem.eType == E_ITEM_TYPE.Floor )
								{
									EVDAZOMap.Inst.SwapFloor( m_stPlace.nX, m_stPlace.nY, m_stSrcPlace.nX, m_stSrcPlace.nY );
								}
								else
								{
									EVDAZOMap.Inst.SwapWall( m_stPlace.nX, m_stPlace.nY, m_stSrcPlace.nX, m_stSrcPlace.nY );
								}
								stDstSrcPlace.nX = m_stSrcPlace.nX;
								stDstSrcPlace.nY = m_stSrcPlace.nY;

								PFMgr.Inst.m_Interior.ModifyPlaceData( m_stPlace.nItemIndex, m_stPlace );
								PFMgr.Inst.m_Interior.ModifyPlaceData( stDstSrcPlace.nItemIndex, stDstSrcPlace );

								m_stSrcPlace = m_stPlace;
								_UpdateColor();

								PFWebSendInterior.SwapItem( m_stPlace.eType, m_stPlace.nX, m_stPlace.nY, stDstSrcPlace.nX, stDstSrcPlace.nY );
							}
						}
					}
					else if( null != m_widgetSrc && null != m_widgetPress && m_widgetPress == m_widgetSrc )
					{
						// Clearing the source first makes _Select load the widget under the cell
						// as a fresh selection instead of treating the call as a deselect.
						m_widgetSrc = null;
						_Select( _GetItemIndex( m_stPlace.nX, m_stPlace.nY ) );
					}
				}
			}
			else
			{
				_UpdateAutoDir();
			}
		}

		// Snaps the drag copy back onto the source widget, since during the drag it follows the
		// finger rather than the cell.
		if( null != m_widgetSrc && 1 < m_listSelect.Count )
		{
			m_listSelect[1].transform.position = m_widgetSrc.cachedTransform.position;
		}

		if( null != m_DlgEdit )
		{
			m_DlgEdit.uiPanel.enabled = true;
		}

		m_IsAutoScroll = false;
		m_IsCheckAutoScroll = false;
	}

	/// <summary>
	/// On the functionality camera a click with no selection opens the plant unit found by OnPress.
	/// In the interior, a click selects what lies under the pointer, unless that object shows a
	/// progress bar. If a source was selected and the click left nothing selected, the move is
	/// committed.
	/// </summary>
	public override void OnClick(Vector3 pos)
	{
		if( PFData.Inst.cameraFunctionality == EVDAZOCamera.current )
		{
			if(m_eSelectType == E_SELECT_TYPE.None && m_objectPlantSel != null)
			{
				m_objectPlantSel.OnClickPlant();
			}
			return;
		}

		EVDAZOLayerWidget widget = m_widgetSrc;

		// Consumes the single click that follows a programmatic Select.
		if( m_IsSelect )
			m_IsSelect = false;
		else if( null == m_objSelectTemp )
		{
			Vector3 ptWorld = QUADELORSceneInput.GetScreen2WorldPos(this.camera, pos);
			EVDAZOLayerWidget widgetClick = _IsCollision( ptWorld, false );

			if( !PFData.Inst.sceneInterior.IsProgressBar(widgetClick != null ? widgetClick.gameObject : null) )
				_Select( widgetClick );
		}

		// _Select deselects whenever a source exists, so clicking anywhere after a move commits it
		// through PlacementComplete with the old source widget.
		if( null != widget && null == m_widgetSrc )
			PlacementComplete( widget, false );
	}

	/// <summary>
	/// Double click toggles between default zoom and maximum zoom: at default size 5 with maximum 8
	/// the delta is +3, and from any other size, such as 6.5, it zooms back by -1.5; it is ignored
	/// while the camera animates or a tutorial plays.
	/// </summary>
	public override void OnDbClick(Vector3 pos)
	{
		if(m_camera.IsAnimate())
		{
			return;
		}
		if(PFMgr.Inst.m_Tutorial.play == true)
		{
			return;
		}
		if(m_camera.m_fDefault == this.camera.orthographicSize)
		{
			m_camera.Zoom(pos, m_camera.m_fMaxZoom - this.camera.orthographicSize, false);
		}
		else
		{
			m_camera.Zoom(pos, m_camera.m_fDefault - this.camera.orthographicSize, false);
		}
	}

	public override void OnZoom( Vector3 center, float delta )
	{
		cam.Zoom( center, delta, false );
	}

	/// <summary>
	/// Moves the selection or the camera, and then, while an item is dragged, works out whether the
	/// drag copy sits in an edge band that should scroll the view.
	/// </summary>
	public override void OnDrag(Vector3 pos, Vector2 delta)
	{
		base.OnDrag(pos, delta);

		// Cleared before _OnMovement so that a real drag does not also apply the auto-scroll step
		// inside it.
		m_IsAutoScroll = false;
		_OnMovement( pos, delta );

		if( m_IsCheckAutoScroll && m_listSelect.Count > 1 )
		{
			Vector3 vScreenPos = cam.camera.WorldToScreenPoint( m_listSelect[1].transform.position );
			// The rect fields act as margins: x for the left band, width for the right, height for
			// the bottom and y for the top. With Screen.width 1280 and width 100, a copy beyond x
			// = 1180 scrolls by +3 each frame.
			if( PFConfig.m_rcAutoScroll.x > vScreenPos.x )
			{
				m_ptMoveCamera.x = -3;
			}
			else if( Screen.width - PFConfig.m_rcAutoScroll.width < vScreenPos.x )
			{
				m_ptMoveCamera.x = +3;
			}
			else
			{
				m_ptMoveCamera.x = 0;
			}

			if( PFConfig.m_rcAutoScroll.height > vScreenPos.y )
			{
				m_ptMoveCamera.y = -3;
			}
			else if( Screen.height - PFConfig.m_rcAutoScroll.y < vScreenPos.y )
			{
				m_ptMoveCamera.y = +3;
			}
			else
			{
				m_ptMoveCamera.y = 0;
			}
	
			if( 0 < m_ptMoveCamera.magnitude )
			{
				m_IsAutoScroll = true;
			}
			else
			{
				m_IsAutoScroll = false;
			}
		}
	}

	/// <summary>
	/// Hands the current selection to the drag: m_widgetPress is set to the source, and any OnPress
	/// reached while ChangeSceneInput runs returns early and cannot overwrite it.
	/// </summary>
	public void BeginMove()
	{
		m_IsBeginMove = true;
		m_widgetPress = m_widgetSrc;
		uiCamera.ChangeSceneInput();
		m_IsBeginMove = false;

		if( null != m_DlgEdit )
		{
			m_DlgEdit.uiPanel.enabled = false;
		}				
	}

	/// <summary>
	/// Steps to the next facing and wraps by the item's direction count: with 2 directions, facing
	/// 1 becomes (1 + 1) % 2 = 0.
	/// </summary>
	public void SetDirection()
	{
		int nDir = m_stPlace.nDir + 1;
		nDir %= m_stItem.nDir;
		SetDirection(nDir);
	}
	/// <summary>
	/// GetRotate rotates from the item's base layout, so nPosInfo is reset to the item default
	/// first and the previous value goes in as the source; GetRotate rewrites the cell, nPosInfo
	/// and the crash string, and _UpdatePos redraws everything with markers.
	/// </summary>
	public void SetDirection(int nDir)
	{
		int nSrcInfo = m_stPlace.nPosInfo;
		m_stPlace.nPosInfo = m_stItem.nPosInfo;

		m_stPlace.nDir = nDir;
		m_stPlace.strCrashPos = EVDAZOMath.GetRotate( ref m_stPlace.nX, ref m_stPlace.nY, ref m_stPlace.nPosInfo, nSrcInfo, nDir, m_stItem.nDir, m_stItem.szCrashPos, 4, m_stItem.nCrashSizeX, m_stItem.nCrashSizeY );

		_UpdatePos( true, false );
	}

	/// <summary>
	/// Selects a placed widget as furniture from outside this input, syncing tile mode and clearing
	/// the batch index first.
	/// </summary>
	public void Select( EVDAZOLayerWidget widget )
	{
		m_eSelectType = E_SELECT_TYPE.Furniture;
		m_IsTileMode = PFUIDataMgr.dlgEditMode.isTiileMode;

		m_IsSelect = true;
		m_nBatchIndex = 0;

		_Select( widget );
	}

	/// <summary>
	/// Starts placing a new store or inventory item: it loads the item definition, builds an
	/// unplaced record (index -1) at a start cell, and creates the temporary map object before
	/// selecting it and centring the camera 50 units below it. Wall-like and indoor or outdoor tile
	/// types start at (0,0) and other types at (3,3).
	/// </summary>
	public void Select( int nId, int nItemAmount, string strIndexPeriod )
	{
		m_strIndexPeriod = strIndexPeriod;
		if( !PFXmlMgr.Inst.m_xmlItem.GetItem( nId, out m_stItem ) )
			return;

		switch( m_stItem.eType )
		{
		case E_ITEM_TYPE.Wall:
		case E_ITEM_TYPE.Door:
		case E_ITEM_TYPE.WallDeco:
		case E_ITEM_TYPE.Roof:
			m_stPlace.nX = 0;
			m_stPlace.nY = 0;
			break;
		case E_ITEM_TYPE.OutdoorWall:
		case E_ITEM_TYPE.OutdoorFloor:
		case E_ITEM_TYPE.OutdoorPlantPot:
		case E_ITEM_TYPE.OutdoorDeco:
		case E_ITEM_TYPE.OutdoorFence:
		case E_ITEM_TYPE.IndoorWall:
		case E_ITEM_TYPE.IndoorFloor:
			m_stPlace.nX = 0;
			m_stPlace.nY = 0;
			break;
		default:
			m_stPlace.nX = 3;
			m_stPlace.nY = 3;
			break;
		}

		m_stPlace.eType = PFMgrInterior.GetFurnitureType( m_stItem.eType );
		m_stPlace.nId = nId;
		m_stPlace.nItemIndex = -1;
		m_stPlace.nDir = 0;
		m_stPlace.nPosInfo = m_stItem.nPosInfo;
		m_stPlace.strCrashPos = m_stItem.szCrashPos;

		m_nInvenItemAmount = nItemAmount;

		switch( m_stItem.eType )
		{
		case E_ITEM_TYPE.Floor:
			m_eSelectType = E_SELECT_TYPE.Floor;
			break;
		case E_ITEM_TYPE.Wall:
			m_eSelectType = E_SELECT_TYPE.Wall;
			break;
		default:
			m_eSelectType = E_SELECT_TYPE.Furniture;
			break;
		}
		S_Place stItem;
		// An item limited to one copy that is already placed starts on that copy's cell; the copy
		// is hidden and its collision cleared so the candidate can sit there, and PlacementCancel
		// undoes both.
		if( 1 == m_stItem.nLimitCnt && PFMgr.Inst.m_Interior.FindType(m_stItem.eType, m_stItem.eFoodType, out stItem) )
		{
			m_stPlace.nX = stItem.nX;
			m_stPlace.nY = stItem.nY;
			if( m_stItem.eType == E_ITEM_TYPE.Door )
			{
				// A door sits on a wall, so it is looked up by wall index; other limited items use
				// the furniture tile index.
				int nIndex = EVDAZOIsoMetric.GetSel2WallIdx(stItem.nX, stItem.nY, 16 );
				m_widgetLimit = EVDAZOMap.Inst.wallDeco[nIndex];
			}
			else
			{
				int nIndex = EVDAZOIsoMetric.GetSel2TileIdx( stItem.nX, stItem.nY, 16 );
				m_widgetLimit = EVDAZOMap.Inst.furniture[nIndex];
			}
			PFMgr.Inst.m_Interior.SetCollision( m_stItem.eType, m_widgetLimit.index, stItem.nX, stItem.nY, stItem.strCrashPos, false );
			m_widgetLimit.gameObject.SetActive( false );
		}
		m_IsTileMode = PFUIDataMgr.dlgEditMode.isTiileMode;
		m_objSelectTemp = PFMgr.Inst.m_Interior.AddMap( ref m_stPlace, ref m_stItem, false );
		_Select( m_objSelectTemp.GetComponent<EVDAZOLayerWidget>(), ref m_stItem );

		Vector2 center = m_widgetSrc.GetComponent<EVDAZOLayerImage>().rect.center;
		PFData.Inst.camera2DInterior.MovePos( new Vector3(center.x, center.y - 50, cam.transform.position.z) );
	}

	/// <summary>
	/// Starts placing a functionality object, which fills one slot per index type. An existing
	/// object in the slot with a different id is deleted and one with the same id is hidden;
	/// m_stSrcPlace keeps its record so PlacementCancel can rebuild or show it again.
	/// </summary>
	public void Select2st( int nId, int nItemAmount )
	{
		if( !PFXmlMgr.Inst.m_xmlItem.GetItem( nId, out m_stItem ) )
			return;

		m_IsTileMode = false;
		m_IsCollision = false;
		m_eSelectType = E_SELECT_TYPE.Object2st;

		m_stPlace.nId = nId;
		m_stPlace.nItemIndex = -1;
		m_stPlace.nX = 0;
		m_stPlace.nY = 0;
		m_stPlace.nDir = 0;
		m_stPlace.nPosInfo = m_stItem.nPosInfo;
		m_stPlace.strCrashPos = m_stItem.szCrashPos;

		m_nInvenItemAmount = nItemAmount;

		int nIndexType = PFMgrInterior.GetItemType2IndexType(m_stItem.eType);
		if( PFMgr.Inst.m_Interior.GetPlaceData( EVDAZOMap.Inst.object2stIndex[nIndexType], out m_stSrcPlace ) )
		{
			if( nId != m_stSrcPlace.nId )
			{
				EVDAZOMap.Inst.Delete2stObject( nIndexType );
			}
			else if( null != EVDAZOMap.Inst.object2st[nIndexType] )
			{
				EVDAZOMap.Inst.object2st[nIndexType].gameObject.SetActive( false );
			}
		}

		// Dims the other outdoor panels so that only the panel of this item type stays at full
		// colour.
		_EnableMapPanel2st( false, PFMgrInterior.GetItemType2PanelType( m_stItem.eType ), nIndexType );

		m_objSelectTemp = PFMgr.Inst.m_Interior.AddMap( ref m_stPlace, ref m_stItem, false );

		m_DlgEdit = PFUIDataMgr.dlgEdit2stBuy;

		m_DlgEdit.uiLabel2stName.text = m_stItem.szName;

		m_DlgEdit.uiPanel.enabled = true;
		m_DlgEdit.disableInven = false;
		m_DlgEdit.disableRotate = false;
		m_DlgEdit.gameObject.SetActive( true );

		m_DlgEdit.people = m_stItem.ePeople;
		m_DlgEdit.lp = m_stItem.nTastePoint;

		// Each type moves the functionality camera to a fixed view of its area at maximum zoom.
		switch( m_stItem.eType )
		{
		case E_ITEM_TYPE.OutdoorWall:
			PFData.Inst.camera2DFunctionality.SetMove( new Vector3(0f, -533f, cam.transform.position.z) );
			PFData.Inst.camera2DFunctionality.SetZoom(PFData.Inst.camera2DFunctionality.m_fMaxZoom);
			break;
		case E_ITEM_TYPE.IndoorFloor:
			PFData.Inst.camera2DFunctionality.SetMove( new Vector3(0f, 250f, cam.transform.position.z) );
			PFData.Inst.camera2DFunctionality.SetZoom(PFData.Inst.camera2DFunctionality.m_fMaxZoom);
			break;
		case E_ITEM_TYPE.IndoorWall:
			PFData.Inst.camera2DFunctionality.SetMove( new Vector3(0f, 370f, cam.transform.position.z) );
			PFData.Inst.camera2DFunctionality.SetZoom(PFData.Inst.camera2DFunctionality.m_fMaxZoom);
			break;
		default:
			PFData.Inst.camera2DFunctionality.SetMove( new Vector3(  0f, -82f, cam.transform.position.z) );
			PFData.Inst.camera2DFunctionality.SetZoom(PFData.Inst.camera2DFunctionality.m_fMaxZoom);
			break;
		}
	}

	/// <summary>
	/// Starts placing a plant into a pot: it resolves the plant's image id, instantiates that
	/// prefab on the Top2st panel at the selected pot, and builds two highlight widgets: entry 0,
	/// an outline tinted as free, and entry 1, a translucent copy that the drag moves.
	/// </summary>
	public void SelectPlant(int nId, PFObjectPlantUnit objectPlantSel)
	{
		if(!PFXmlMgr.Inst.m_xmlItem.GetItem(nId, out m_stItem))
		{
			return;
		}
		m_objectPlantSel = objectPlantSel;

		m_IsTileMode = false;
		m_IsCollision = false;
		m_eSelectType = E_SELECT_TYPE.Plant;

		m_stPlace.nId = nId;
		m_stPlace.nItemIndex = -1;
		m_stPlace.nX = 0;
		m_stPlace.nY = 0;
		m_stPlace.nDir = 0;
		m_stPlace.nPosInfo = m_stItem.nPosInfo;
		m_stPlace.strCrashPos = m_stItem.szCrashPos;

		// -1 marks a plant: PlacementComplete goes through the plant branch and never takes the
		// inventory path.
		m_nInvenItemAmount = -1;

		_EnableMapPanel2st(false, EVDAZOMap.E_PANEL.Object2st, 17);

		EVDAZOLayerPanel panelTop = EVDAZOMap.Inst.FindPanel( EVDAZOMap.E_PANEL.Top2st );

		int nPlantID = nId;
		S_PlantXml xmlData;
		// For plant items the prefab name comes from the plant data's image id; other item types
		// load by their own id.
		if(m_stItem.eType == E_ITEM_TYPE.Plant)
		{
			if(PFXmlMgr.Inst.m_xmlPlant.GetData(nId, out xmlData))
			{
				nPlantID = (int)xmlData.dwImageID;
			}
		}

		UnityEngine.Object obj = Resources.Load("Object/" + nPlantID.ToString(), typeof(GameObject));
		GameObject objSelPlant = Object.Instantiate( obj ) as GameObject;
		EVDAZOLayerImage image = objSelPlant.GetComponent<EVDAZOLayerImage>();
		obj = null;

		objSelPlant.hideFlags = HideFlags.DontSave;
		objSelPlant.transform.parent = panelTop.cachedTransform;
		objSelPlant.transform.localPosition = m_objectPlantSel.transform.position;
		image.MakePixelPerfect();
		image.depth = 0;
		m_widgetSrc = image;
		m_objSelectTemp = image.gameObject;

		m_listSelect.Add( EVDAZOLayerMaskImage.Create( image.name, image.gameObject.layer, -1, image.cachedTransform, panelTop.cachedTransform, image.atlas, image.atlas, image.spriteName, image.spriteName, 
			image.offset, PFConfig.m_colorEnable, image.flip, 2, EVDAZOLayerImage.E_SHADER.Color ) as EVDAZOLayerMaskImage );

		m_listSelect.Add( EVDAZOLayerImage.Create( image, PFConfig.m_colorTranslucency, panelTop.cachedTransform, 1, false ) );

		m_DlgEdit = PFUIDataMgr.dlgEditPlantBuy;
		if(m_DlgEdit != null)
		{
			m_DlgEdit.SetTarget(m_objSelectTemp, PFData.Inst.cameraFunctionality);
			m_DlgEdit.uiPanel.enabled = true;
			m_DlgEdit.disableInven = false;
			m_DlgEdit.disableRotate = false;
			m_DlgEdit.gameObject.SetActive( true );

			m_DlgEdit.people = E_People.Total;
			m_DlgEdit.lp = 0;
		}

		Vector2 center = m_widgetSrc.GetComponent<EVDAZOLayerImage>().rect.center;
		PFData.Inst.camera2DFunctionality.SetMove( new Vector3(center.x, center.y - 50, cam.transform.position.z) );
		PFData.Inst.camera2DFunctionality.SetZoom(PFData.Inst.camera2DFunctionality.m_fDefault);
	}
	/// <summary>
	/// Tears the selection down: panels become static again, an unplaced temporary item's textures
	/// go back to the pool, panel colours are restored, all highlight and marker widgets are
	/// destroyed, and the source widget's depth is reset. It does not destroy m_objSelectTemp;
	/// PlacementCancel does that.
	/// </summary>
	public void ResetSelect()
	{
		foreach( EVDAZOLayerPanel panel in m_listStaticPanel )
			panel.isStatic = true;
		m_listStaticPanel.Clear();

		// Only an unplaced record (index -1) owns pooled textures that must be released here.
		if( (m_eSelectType != E_SELECT_TYPE.Object2st && null != m_widgetSrc) || (m_eSelectType == E_SELECT_TYPE.Object2st && null != m_objSelectTemp) )
		{
			if( m_stPlace.nItemIndex == -1 )
				PFMgr.Inst.m_Interior.DeleteTexPool( m_objSelectTemp, m_stItem );
		}

		_EnableMapPanel2st( true, EVDAZOMap.E_PANEL.User, 19 );

		_ResetWidgetList( ref m_listSelect );

		_ResetWidgetList( ref m_listRectFloor );
		_ResetWidgetList( ref m_listRectBatch );

		if( null != m_widgetSrc )
		{
			// _Select raises the source to depth 4; doors and wall decorations go back to 1 and
			// everything else to 0.
			if( m_stItem.eType == E_ITEM_TYPE.Door || m_stItem.eType == E_ITEM_TYPE.WallDeco )
				m_widgetSrc.depth = 1;
			else
				m_widgetSrc.depth = 0;
			EVDAZOMap.UpdateChildDepth( m_widgetSrc.gameObject, m_widgetSrc.depth );
			m_widgetSrc = null;
		}

		if( null != m_DlgEdit )
		{
			m_DlgEdit.gameObject.SetActive(false);
			m_DlgEdit = null;
		}

		m_objectPlantSel = null;
	}

	/// <summary>
	/// Snaps the plant candidate and all its highlights onto the given pot and scrolls the camera
	/// if the pot is near a screen edge.
	/// </summary>
	public void updateSelPlantPos(PFObjectPlantUnit objSelPlant)
	{
		Vector3 pos = objSelPlant.transform.position;
		m_objectPlantSel = objSelPlant;
		m_widgetSrc.cachedTransform.position = pos;
		for( int i = 0; i < m_listSelect.Count; i++ )
		{
			m_listSelect[i].cachedTransform.position = pos;
		}

		_SetCameraScroll( pos );
	}

	/// <summary>
	/// Commits the current edit. Without a temporary object it finishes moving a placed item; in
	/// plant mode it hands the choice to the plant-change popup; otherwise it places a new item
	/// from the inventory or the store. IsAll marks calls from PlacementAllComplete, which skip the
	/// per-item checks, charges and requests.
	/// </summary>
	public void PlacementComplete( EVDAZOLayerWidget widgetSrc, bool IsAll )
	{
		// Receives the record of any item that the placement pushes back into the inventory.
		S_Place stItem = new S_Place();
		if( null == m_objSelectTemp )
		{
			// 이동 중
			if( !m_IsTileMode )
			{
				// A blocked move snaps back to m_stSrcPlace; m_widgetSrc is set only for the
				// _UpdatePos call, because the caller has usually cleared it by now.
				if( m_IsCollision )
				{
					m_stPlace = m_stSrcPlace;
					m_widgetSrc = widgetSrc;
					_UpdatePos( false, false );
					m_widgetSrc = null;
				}
				else if( m_stSrcPlace.nX != m_stPlace.nX || m_stSrcPlace.nY != m_stPlace.nY || m_stSrcPlace.nDir != m_stPlace.nDir )
				{
					PFMgr.Inst.m_Interior.ModifyPlaceData( m_stPlace.nItemIndex, m_stPlace );
					m_stSrcPlace = m_stPlace;

					PFWebSendInterior.PlacementUpdateIndex( m_stPlace.nItemIndex, m_stPlace.nX, m_stPlace.nY, m_stPlace.nDir );
				}

				m_stSrcPlace = m_stPlace;
				_UpdateWallMask( m_stPlace.nX, m_stPlace.nY, m_stItem.dwMaskID );
				PlacementCancel();
			}
		}
		else if( m_eSelectType == E_SELECT_TYPE.Plant )
		{
			// Plants are charged for one unit before anything else happens; if the user cannot
			// afford it, the popup from _IsBuyItem is shown and nothing changes.
			if( !_IsBuyItem( m_stItem.ePriceType, m_stItem.nPrice, 1 ) )
				return;

			PFUIDataMgr.dlgPopupPlantChange.itemID = m_stPlace.nId;
			PFUIDataMgr.dlgPopupPlantChange.selPlant = m_objectPlantSel;
			PFUIDataMgr.dlgPopupPlantChange.widget = m_widgetSrc;
			if(m_objectPlantSel == null)
			{
				PlacementCancel();
				return;
			}

			S_PlantUnit plantUnit = PFMgr.Inst.m_Plant.Find(m_objectPlantSel.plantPotID, m_objectPlantSel.pos);
			// A pot that already holds a plant needs confirmation in the change popup; an empty
			// pot goes straight to the popup's yes handler.
			if(plantUnit != null && plantUnit.nID != 0)
			{
				PFUIDataMgr.dlgPopupPlantChange.prevItemID = plantUnit.nID;
				PFUIDataMgr.dlgPopupPlantChange.uiLabelText.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_PLANT_CHANGE");
				PFUIDataMgr.dlgPopupPlantChange.uiShow.show = true;
			}
			else
			{
				PFUIDataMgr.dlgPopupPlantChange.OnClickYes(null);
			}
		}
		else
		{
			E_PLACEMENT_TYPE eFurnitureType = PFXmlItem.GetPlacementType(m_stItem.eType);

			int nFurnitureIndex = 0;
			bool IsCheckSame = false;
			stItem.nX = 0;
			stItem.nY = 0;
			// Works out which placed item this one replaces: the limited copy, the tile under the
			// candidate, or the functionality slot; only the limited and functionality cases are
			// checked for the same item id.
			if( null != m_widgetLimit )
			{
				nFurnitureIndex = m_widgetLimit.index;
				IsCheckSame = true;
			}
			else
			{
				switch( eFurnitureType )
				{
				case E_PLACEMENT_TYPE.Tile:
					nFurnitureIndex = _GetItemIndex( m_stPlace.nX, m_stPlace.nY ).index;
					break;
				case E_PLACEMENT_TYPE.Functionality:
					nFurnitureIndex = EVDAZOMap.Inst.object2stIndex[PFMgrInterior.GetItemType2IndexType(m_stItem.eType)];
					IsCheckSame = true;
					break;
				}
			}

			S_Place stFind;
			if( IsCheckSame && PFMgr.Inst.m_Interior.GetPlaceData( nFurnitureIndex, out stFind ) && stFind.nId == m_stItem.dwItemID )
			{
				PFUIDataMgr.dlgPopupSocialMsgOK.popType = (int)E_POPUP.PlacementSameID;
				PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;
				return;
			}

			// Inventory path. A period item gets a fresh index; otherwise any replaced item goes
			// back to the inventory and one copy is popped, which supplies the index. After the
			// move the record goes back to index -1 and the count drops by one.
			if( 0 < m_nInvenItemAmount )
			{
				bool IsInterior = false;
				if( !string.IsNullOrEmpty( m_strIndexPeriod ) )
				{
					m_stPlace.nItemIndex = PFMgr.Inst.m_Interior.GetIndex();
					IsInterior = true;
				}
				else
				{
					if( 0 != nFurnitureIndex )
					{
						PFMgr.Inst.m_Interior.GetPlaceData( nFurnitureIndex, out stItem );
						PFMgr.Inst.m_Interior.MovePlaceToInven( nFurnitureIndex, stItem.nId, IsAll );
					}

					m_stPlace.nItemIndex = PFMgr.Inst.m_Interior.PopInvenItem( m_stItem.dwItemID );
				}
				m_stPlace.nId = m_stItem.dwItemID;
				GameObject objResult = PFMgr.Inst.m_Interior.MoveInvenToPlace( m_stPlace.nItemIndex, m_stPlace, IsAll, IsInterior );
				// Server requests and the progress bar belong to single placements; batch
				// placement sends a single request from PlacementAllComplete.
				if( !IsAll )
				{
					if( 0 != nFurnitureIndex )
					{
						if ( E_PLACEMENT_TYPE.Tile == eFurnitureType )
							PFWebSendInterior.InvenMoveIndex( nFurnitureIndex, m_stPlace.nItemIndex, m_stPlace.nId, m_stPlace.nX, m_stPlace.nY, m_stPlace.nDir );
						else
							PFWebSendInterior.InvenMovePos( m_stPlace.eType, 0, m_stPlace.nId, m_stPlace.nX, m_stPlace.nY, m_stPlace.nDir );
					}
					else
					{
						if( IsInterior )
						{
							PFMgr.Inst.m_ItemPeirod.UpdateInterior( m_strIndexPeriod, m_stPlace.nItemIndex );
							PFWebSendInterior.MoveToPlacementPeriod( m_strIndexPeriod, m_stPlace.eType, m_stPlace.nItemIndex, m_stPlace.nId, m_stPlace.nX, m_stPlace.nY, m_stPlace.nDir );
						}
						else
						{
							PFMgr.Inst.m_MainFood.PlacementUpgrade( m_stPlace.nItemIndex, m_stPlace.nId, m_nUpgradeMastery );
							PFWebSendInterior.MoveToPlacement( m_stPlace.eType, m_stPlace.nItemIndex, m_stPlace.nId, m_stPlace.nX, m_stPlace.nY, m_stPlace.nDir
								, m_nUpgradeMastery );
							m_nUpgradeMastery = 0;
						}
					}

					PFDlgCommonProgress dlg = PFUIDataMgr.GetDlgCommonProgress( objResult.GetComponent<EVDAZOLayerImage>(), null, true, true, false );
					PFData.Inst.sceneInterior.AddProgressBar( dlg );
				}

				m_IsPlaceComplete = true;
				// Resetting the index keeps the candidate unplaced, so the next placement of the
				// same selection takes a new copy.
				m_stPlace.nItemIndex = -1;
				m_nInvenItemAmount--;
			}
			// 마켓 아이템 배치. 가변 가구도 배치가 되도록 수정
			else
			{
				if( !IsAll )
				{
					if( !PFMgrInterior.IsEnablePlacement( m_stItem.eType, m_stItem.eFoodType ) )
					{
						PFUIDataMgr.dlgPopupSocialMsgOK.popType = (int)E_POPUP.MaxInteriorItemCount;
						PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;
						return;
					}
					if( !_IsBuyItem( m_stItem.ePriceType, m_stItem.nPrice, 1) )
						return;
				}

				if( 0 != nFurnitureIndex )
				{
					PFMgr.Inst.m_Interior.GetPlaceData( nFurnitureIndex, out stItem );
					PFMgr.Inst.m_Interior.MovePlaceToInven( nFurnitureIndex, stItem.nId, IsAll );
				}

				int nItemIndex = PFMgr.Inst.m_Interior.GetIndex();
				GameObject objResult = PFMgr.Inst.m_Interior.AddPlace( nItemIndex, m_stPlace.nId, m_stPlace.nX, m_stPlace.nY, m_stPlace.nDir, m_stPlace.strCrashPos, m_stPlace.nPosInfo, m_stItem.nCrashSizeX, m_stItem.nCrashSizeY, false, true );

				if( !IsAll )
				{
					int nPrice = m_stItem.nPrice;
					int nEventInx = 0;

					if( PFMgr.Inst.m_Event.IsDateIn( PFMgrEvent.E_TYPE.Item, m_stItem.dwItemID, out nEventInx, PFTimeManager.Inst.dateTimeNow ) )
					{
						// Event discount in percent, rounded up: 150 with 30 gives 150 * 0.7 =
						// 105, and 99 with 15 gives 84.15, which rounds up to 85.
						nPrice = Mathf.CeilToInt( nPrice * (1 - nEventInx / 100f) );
					}

					UpdatePrice( m_stItem.ePriceType, nPrice, objResult );

					if( 0 != nFurnitureIndex )
					{
						if( E_PLACEMENT_TYPE.Tile == eFurnitureType )
						{
							// The price is reported in the slot of its currency only, with 0 in
							// the other two slots.
							PFWebSendInterior.BuyMoveIndex( nFurnitureIndex, nItemIndex, m_stPlace.nId, m_stPlace.nX, m_stPlace.nY, m_stPlace.nDir, PFMgr.Inst.m_User.money, PFMgr.Inst.m_User.cash, PFMgr.Inst.m_User.sp,
								m_stItem.ePriceType == E_Price.money ? nPrice : 0, m_stItem.ePriceType == E_Price.cash ? nPrice : 0, m_stItem.ePriceType == E_Price.social ? nPrice : 0 );
							PFDlgCommonProgress dlg = PFUIDataMgr.GetDlgCommonProgress( objResult.GetComponent<EVDAZOLayerImage>(), null, true, true, false );
							PFData.Inst.sceneInterior.AddProgressBar( dlg );
						}
						else
						{
							PFWebSendInterior.BuyMovePos( m_stPlace.eType, 0, m_stPlace.nId, m_stPlace.nX, m_stPlace.nY, m_stPlace.nDir, PFMgr.Inst.m_User.money, PFMgr.Inst.m_User.cash, PFMgr.Inst.m_User.sp,
								m_stItem.ePriceType == E_Price.money ? nPrice : 0, m_stItem.ePriceType == E_Price.cash ? nPrice : 0, m_stItem.ePriceType == E_Price.social ? nPrice : 0 );
						}
					}
					else
					{
						PFWebSendInterior.Buy( m_stPlace.eType, nItemIndex, m_stPlace.nId, m_stPlace.nX, m_stPlace.nY, m_stPlace.nDir, PFMgr.Inst.m_User.money, PFMgr.Inst.m_User.cash, PFMgr.Inst.m_User.sp,
							m_stItem.ePriceType == E_Price.money ? nPrice : 0, m_stItem.ePriceType == E_Price.cash ? nPrice : 0, m_stItem.ePriceType == E_Price.social ? nPrice : 0 );
						PFDlgCommonProgress dlg = PFUIDataMgr.GetDlgCommonProgress( objResult.GetComponent<EVDAZOLayerImage>(), null, true, true, false );
						PFData.Inst.sceneInterior.AddProgressBar( dlg );
					}
					m_IsPlaceComplete = true;

					PFMgr.Inst.m_Quest.Update( E_Log.BuyInterior, m_stPlace.nId, 1 );
					PFMgr.Inst.m_Quest.Update( E_Log.BuyInteriorType, (int)m_stItem.eType, 1 );
					if( E_FOOD_TYPE.None != m_stItem.eFoodType )
						PFMgr.Inst.m_Quest.Update( E_Log.BuyFoodTool, (int)m_stItem.eFoodType, 1 );
				}
			}

			// Items with nLimitCnt 0 can be placed again and again, so the candidate stays
			// selected and moves to a neighbouring cell; functionality items, limited items and an
			// inventory count that reaches 0 end the edit instead.
			if( 0 == m_stItem.nLimitCnt )
			{
				if( E_PLACEMENT_TYPE.Functionality == eFurnitureType )
				{
					m_widgetLimit = null;
					PlacementCancel();
				}
				else
				{
					if( IsAll || ( !IsAll && ( -1 == m_nInvenItemAmount || 0 < m_nInvenItemAmount ) ) )
					{
						if( !IsAll )
						{
							// Wall-like items step along the wall: down in Y while Y is above 0,
							// then up in X while X is at most the map width.
							if( m_stItem.eType == E_ITEM_TYPE.Wall || m_stItem.eType == E_ITEM_TYPE.WallDeco || m_stItem.eType == E_ITEM_TYPE.Door || m_stItem.eType == E_ITEM_TYPE.Roof )
							{
								if( 0 < m_stPlace.nY )
								{
									m_stPlace.nY--;
								}
								else if( EVDAZOMap.Inst.size.x >= m_stPlace.nX )
								{
									m_stPlace.nX++;
								}
							}
							else
							{
								// Floor items step down in Y; at the edge Y clamps to 0 and X
								// moves right, so (2,0) becomes (3,0) on a map wider than 3.
								m_stPlace.nY--;
								if( 0 > m_stPlace.nY )
								{
									m_stPlace.nY = 0;
									if( EVDAZOMap.Inst.size.x > m_stPlace.nX )
									{
										m_stPlace.nX++;
									}
								}
							}

							_UpdatePos( true, true );

							if( null != m_widgetSrc )
								_SetCameraScroll( m_widgetSrc.cachedTransform.position );
						}
					}
					else
					{
						m_widgetLimit = null;
						PlacementCancel();
					}
				}
			}
			else
			{
				m_widgetLimit = null;
				PlacementCancel();
			}
		}
	}

	/// <summary>
	/// Replaces every item listed by IsPlacementAll with the selected item. It copies each cell
	/// into m_stPlace and calls PlacementComplete with IsAll. Because each inventory placement
	/// decrements m_nInvenItemAmount, the first nItemAmount cells use inventory copies and the rest
	/// use the store path. The purchase is then charged in one sum and sent as a single request.
	/// </summary>
	public void PlacementAllComplete( ArrayList arrayAdd, int nItemAmount )
	{
		m_nInvenItemAmount = nItemAmount;

		S_Place stSrc;
		for( int i=0; i<arrayAdd.Count; ++i )
		{
			int nIndex = (int)arrayAdd[i];
			if( PFMgr.Inst.m_Interior.GetPlaceData( nIndex, out stSrc ) )
			{
				m_stPlace.nX = stSrc.nX;
				m_stPlace.nY = stSrc.nY;
				m_stPlace.nDir = stSrc.nDir;
				PlacementComplete( null, true );
			}
		}
		// Copies to buy are the cells beyond what the inventory covers: 20 cells with 8 in the
		// inventory buy 12, and with 25 in the inventory they buy 0.
		int nAmount = Mathf.Max( 0, arrayAdd.Count - (0 < nItemAmount ? nItemAmount : 0) );
		int nPrice = m_stItem.nPrice;
		int nEventInx = 0;

		if( PFMgr.Inst.m_Event.IsDateIn( PFMgrEvent.E_TYPE.Item, m_stItem.dwItemID, out nEventInx, PFTimeManager.Inst.dateTimeNow ) )
		{
			nPrice = Mathf.CeilToInt( nPrice * (1 - nEventInx / 100f) );
		}
		PFMgrInterior.GetBuyItem( m_stItem.ePriceType, nPrice, nAmount, true );

		Vector2 vSize = EVDAZOMap.Inst.size;
		// The request names the inventory when any copies came from it, and otherwise names the
		// store, with the total price nPrice * nAmount in the matching currency slot.
		if( 0 < nItemAmount )
			PFWebSendInterior.AllPlacementInven( m_stPlace.eType, (int)vSize.x, (int)vSize.y, m_stPlace.nId, PFMgr.Inst.m_User.money, PFMgr.Inst.m_User.cash, PFMgr.Inst.m_User.sp,
				m_stItem.ePriceType == E_Price.money ? nPrice * nAmount : 0, m_stItem.ePriceType == E_Price.cash ? nPrice * nAmount : 0, m_stItem.ePriceType == E_Price.social ? nPrice * nAmount : 0 );
		else
			PFWebSendInterior.AllPlacementStore( m_stPlace.eType, (int)vSize.x, (int)vSize.y, m_stPlace.nId, PFMgr.Inst.m_User.money, PFMgr.Inst.m_User.cash, PFMgr.Inst.m_User.sp,
				m_stItem.ePriceType == E_Price.money ? nPrice * nAmount : 0, m_stItem.ePriceType == E_Price.cash ? nPrice * nAmount : 0, m_stItem.ePriceType == E_Price.social ? nPrice * nAmount : 0 );
		PFMgr.Inst.m_Quest.Update( E_Log.BuyInterior, m_stPlace.nId, nAmount );
		PFMgr.Inst.m_Quest.Update( E_Log.BuyInteriorType, (int)m_stItem.eType, nAmount );

		PlacementCancel();
	}

	/// <summary>
	/// Ends the edit without committing. It destroys any temporary object and brings back a
	/// replaced functionality object unless a placement just finished. It shows the hidden limited
	/// copy again with its wall mask and collision. A moved placed item goes back to its source
	/// cell.
	/// </summary>
	public void PlacementCancel()
	{
		// Read before ResetSelect clears m_widgetSrc; it is needed for the rollback further down.
		EVDAZOLayerWidget widget = m_widgetSrc;

		ResetSelect();

		if( null != m_objSelectTemp )
		{
			Destroy( m_objSelectTemp );
			m_objSelectTemp = null;
			// A destroyed temporary object has no placed position to roll back, so the rollback
			// further down is skipped.
			widget = null;
		}

		if( !m_IsPlaceComplete && m_eSelectType == E_SELECT_TYPE.Object2st )
		{
			// The replaced slot object is rebuilt from its definition if Select2st deleted it
			// (different id), or just shown again if it was only hidden.
			if( m_stItem.dwItemID != m_stSrcPlace.nId )
			{
				S_ItemXML stItem;
				if( PFXmlMgr.Inst.m_xmlItem.GetItem( m_stSrcPlace.nId, out stItem ) )
				{
					PFMgr.Inst.m_Interior.AddMap( ref m_stSrcPlace, ref stItem, true );
				}
			}
			else
			{
				int nIndexType = PFMgrInterior.GetItemType2IndexType(m_stItem.eType);
				if( null != EVDAZOMap.Inst.object2st[nIndexType] )
					EVDAZOMap.Inst.object2st[nIndexType].gameObject.SetActive( true );
			}
		}
		else
			m_IsPlaceComplete = false;

		if( null != m_widgetLimit )
		{
			S_Place stTmp;
			if( PFMgr.Inst.m_Interior.GetPlaceData( m_widgetLimit.index, out stTmp ) )
			{
				_UpdateWallMask( stTmp.nX, stTmp.nY, m_stItem.dwMaskID );
				PFMgr.Inst.m_Interior.SetCollision( m_stItem.eType, m_widgetLimit.index, stTmp.nX, stTmp.nY, stTmp.strCrashPos, true );
			}
			m_widgetLimit.gameObject.SetActive( true );
			m_widgetLimit = null;
		}
		else if( null != widget )
		{
			if(m_stPlace.nX != m_stSrcPlace.nX || m_stPlace.nY != m_stSrcPlace.nY || m_stPlace.nDir != m_stSrcPlace.nDir)
			{
				m_widgetSrc = widget;
				m_stPlace = m_stSrcPlace;
				_UpdatePos( false, false );
				m_widgetSrc = null;
			}
			_UpdateWallMask( m_stPlace.nX, m_stPlace.nY, m_stItem.dwMaskID );
		}

		m_eSelectType = E_SELECT_TYPE.None;
	}

	/// <summary>
	/// Starts moving the selected placed item to the inventory: a progress bar carries the index
	/// and id in value1 and value2, and its callback OnMovePlaceToInvenComplete performs the move;
	/// the selection is cancelled first, and period items are not reported through MoveToInventory.
	/// </summary>
	public void PlacementToInven()
	{
		if( null != m_widgetSrc )
		{
			PFDlgCommonProgress dlg = PFUIDataMgr.GetDlgCommonProgress( m_widgetSrc as EVDAZOLayerImage, new PFDlgCommonProgress.func( OnMovePlaceToInvenComplete ), true, true, false );
			dlg.value1 = m_stPlace.nItemIndex;
			dlg.value2 = m_stPlace.nId;

			PFData.Inst.sceneInterior.AddProgressBar( dlg );
			PlacementCancel();

			if( !PFMgr.Inst.m_ItemPeirod.IsInterior( m_stPlace.nItemIndex ) )
			{
				PFWebSendInterior.MoveToInventory( m_stPlace.nItemIndex, m_stPlace.nId, m_stItem.eType, m_stItem.eFoodType );
			}
		}
	}

	public void OnMovePlaceToInvenComplete( PFDlgCommonProgress dlgCommonProgress )
	{
		PFMgr.Inst.m_Interior.MovePlaceToInven( dlgCommonProgress.value1, dlgCommonProgress.value2, false );
	}

	/// <summary>
	/// Lists the place indices whose floor, wall or roof cell holds a different item from the
	/// selected one, and returns how many copies must be bought: the count minus the inventory
	/// amount, never below 0. nInvenCnt stays -1 when the item is not in the inventory.
	/// </summary>
	public int IsPlacementAll( ref ArrayList arrayAdd, out E_Price ePriceType, out int nPrice, out int nInvenCnt )
	{
		Vector2 vSize = EVDAZOMap.Inst.size;

		int result = 0;

		arrayAdd.Clear();
		nPrice = m_stItem.nPrice;
		ePriceType = m_stItem.ePriceType;

		S_Place stItem;
		int nIndex;
		switch( m_eSelectType )
		{
		case E_SELECT_TYPE.Floor:
			// The floor grid runs from 0 to size inclusive on each axis, so a 3 by 2 map checks 4
			// * 3 = 12 cells.
			for( int y = 0; y < vSize.y + 1; y++ )
			{
				for( int x = 0; x < vSize.x + 1; x++ )
				{
					nIndex = EVDAZOIsoMetric.GetSel2TileIdx(x, y, 16);
					if( PFMgr.Inst.m_Interior.GetPlaceData( EVDAZOMap.Inst.floor[nIndex].index, out stItem ) )
					{
						if( m_stItem.dwItemID != stItem.nId )
							arrayAdd.Add( stItem.nItemIndex );
					}
				}
			}
			break;
		case E_SELECT_TYPE.Wall:
			// Walls run along two edges: the first size.x + 1 steps visit (x + 1, 0) and the rest
			// visit (0, x - size.x - 1). For size (3,2) the seven steps are (1,0) to (4,0), then
			// (0,0) to (0,2).
			for( int x = 0; x < vSize.y + 1 + vSize.x + 1; x++ )
			{
				int nX = vSize.x >= x ? x + 1 : 0;
				int nY = vSize.x <  x ? x - (int)(vSize.x + 1) : 0;
				nIndex = EVDAZOIsoMetric.GetSel2WallIdx(nX, nY, 16);
				if( PFMgr.Inst.m_Interior.GetPlaceData( EVDAZOMap.Inst.wall[nIndex].index, out stItem ) )
				{
					if( m_stItem.dwItemID != stItem.nId )
						arrayAdd.Add( stItem.nItemIndex );
				}
			}
			break;

		// Any other selection type scans the roof positions with the same two-edge walk.
		default:
			for( int x = 0; x < vSize.y + 1 + vSize.x + 1; x++ )
			{
				int nX = vSize.x >= x ? x + 1 : 0;
				int nY = vSize.x <  x ? x - (int)(vSize.x + 1) : 0;
				nIndex = EVDAZOIsoMetric.GetSel2WallIdx(nX, nY, 16);
				if( PFMgr.Inst.m_Interior.GetPlaceData( EVDAZOMap.Inst.roof[nIndex].index, out stItem ) )
				{
					if( m_stItem.dwItemID != stItem.nId )
						arrayAdd.Add( stItem.nItemIndex );
				}
			}
			break;
		}

		result = arrayAdd.Count;

		nInvenCnt = -1;
		S_Inven stFind = new S_Inven( m_stItem.dwItemID );

		// List.BinarySearch gives a valid result only while listInven is sorted in the order
		// CompInven defines; a negative result means the item is absent.
		int count = PFMgr.Inst.m_Interior.listInven.BinarySearch(stFind, new CompInven());

		if(0 <= count)
		{
			nInvenCnt = PFMgr.Inst.m_Interior.listInven[count].vcAmount.value;
			result -= nInvenCnt;
		}

		return Mathf.Max( 0, result );
	}

	/// <summary>
	/// When nothing is selected yet, loads the widget's place record and item definition into
	/// m_stPlace and m_stItem; if either lookup fails, the selection is dropped.
	/// </summary>
	void _Select( EVDAZOLayerWidget widget )
	{
		if( null == m_widgetSrc && null != widget )
		{
			if( !PFMgr.Inst.m_Interior.GetPlaceData( widget.index, out m_stPlace ) )
				return;

			if( !PFXmlMgr.Inst.m_xmlItem.GetItem( m_stPlace.nId, out m_stItem ) )
				return;
		}

		_Select( widget, ref m_stItem );
	}

	/// <summary>
	/// Toggles the selection: with a source already selected, or with no widget, it only clears.
	/// Otherwise it builds highlights for the widget. The current cell becomes m_stSrcPlace, the
	/// source is raised to depth 4, and the matching edit dialog opens. In tile mode the widget
	/// starts as colliding.
	/// </summary>
	void _Select( EVDAZOLayerWidget widget, ref S_ItemXML stItem )
	{
		EVDAZOLayerWidget widgetSrc = m_widgetSrc;
		ResetSelect();

		if( null != widgetSrc || null == widget )
			return;

		m_IsCollision = m_IsTileMode ? true : false;
		m_widgetSrc = widget;

		m_stSrcPlace = m_stPlace;

		EVDAZOLayerPanel panelTop = EVDAZOMap.Inst.FindPanel( EVDAZOMap.E_PANEL.Top );
		EVDAZOLayerPanel panelTarget = null;

		EVDAZOLayerImage image = widget.GetComponent<EVDAZOLayerImage>();
		switch( m_eSelectType )
		{
		case E_SELECT_TYPE.Furniture:
			switch( m_stItem.eType )
			{
			case E_ITEM_TYPE.Door:
			case E_ITEM_TYPE.WallDeco:
				panelTarget = EVDAZOMap.Inst.FindPanel( EVDAZOMap.E_PANEL.WallDeco );
				break;
			case E_ITEM_TYPE.Roof:
				panelTarget = EVDAZOMap.Inst.FindPanel( EVDAZOMap.E_PANEL.Roof );
				break;

			default:
				panelTarget = EVDAZOMap.Inst.FindPanel( EVDAZOMap.E_PANEL.Furniture );
				break;
			}

			// Furniture highlights: entry 0 is an outline on the item's own panel, tinted by
			// collision; entry 1 is a translucent copy on the top panel that follows the drag;
			// doors get a third image on the wall-decoration panel.
			EVDAZOLayerMaskImage widgetMask = EVDAZOLayerMaskImage.Create( image.name, image.gameObject.layer, 3, image.cachedTransform, panelTarget.cachedTransform, image.atlas, image.atlas, image.spriteName, image.spriteName, 
				image.offset, PFConfig.m_colorEnable, image.flip, 3, EVDAZOLayerImage.E_SHADER.Color );
			m_listSelect.Add( widgetMask );

			m_widgetSrc.depth = 4;
			EVDAZOMap.UpdateChildDepth( m_widgetSrc.gameObject, m_widgetSrc.depth );
			EVDAZOLayerImage widgetImage = EVDAZOLayerImage.Create( widget, PFConfig.m_colorTranslucency, panelTop.cachedTransform, 0, false );
			EVDAZOMap.UpdateChildDepth( widgetImage.gameObject, widgetImage.depth );
			m_listSelect.Add( widgetImage );

			if( m_stItem.eType == E_ITEM_TYPE.Door )
			{
				EVDAZOLayerImage mask = EVDAZOLayerImage.Create( widget, PFConfig.m_colorDefault, EVDAZOMap.Inst.FindPanel( EVDAZOMap.E_PANEL.WallDeco ).cachedTransform, 4, false );
				EVDAZOMap.UpdateChildDepth( mask.gameObject, mask.depth );
				m_listSelect.Add( mask );
			}

			// A temporary object means an unplaced item, so the buy dialog opens; placed items get
			// the plain edit dialog.
			if( null != m_objSelectTemp )
			{
				m_DlgEdit = PFUIDataMgr.dlgEditFurnitureBuy;
			}
			else
				m_DlgEdit = PFUIDataMgr.dlgEditFurniture;
			break;

		case E_SELECT_TYPE.Floor:
			// Floor and wall selections use an edit mask tinted by collision as entry 0, followed
			// by two plain mask overlays from the matching edit atlas.
			EVDAZOLayerMaskImage edit = EVDAZOLayerMaskImage.Create( image.name, image.gameObject.layer, 1, image.cachedTransform, panelTop.cachedTransform, image.atlas, EVDAZOTexturePool.Inst.FindAtlas("M_FloorEdit"), image.spriteName, "M_FloorEdit", 
				image.offset, PFConfig.m_colorEnable, image.flip, 2, EVDAZOLayerImage.E_SHADER.ColorMask );
			m_listSelect.Add( edit );

			EVDAZOLayerMaskImage RectT = EVDAZOLayerMaskImage.Create( image.name, image.gameObject.layer, 3, image.cachedTransform, panelTop.cachedTransform, image.atlas, EVDAZOTexturePool.Inst.FindAtlas("M_FloorEdit"), image.spriteName, "M_FloorEdit", 
				image.offset, PFConfig.m_colorDefault, image.flip, 0, EVDAZOLayerImage.E_SHADER.Mask );
			m_listSelect.Add( RectT );

			EVDAZOLayerMaskImage RectB = EVDAZOLayerMaskImage.Create( image.name, image.gameObject.layer, 2, image.cachedTransform, panelTop.cachedTransform, image.atlas, EVDAZOTexturePool.Inst.FindAtlas("M_FloorEdit"), image.spriteName, "M_FloorEdit", 
				image.offset, PFConfig.m_colorDefault, image.flip, 0, EVDAZOLayerImage.E_SHADER.Mask );
			m_listSelect.Add( RectB );

			if( null != m_objSelectTemp )
			{
				m_DlgEdit = PFUIDataMgr.dlgEditTileBuy;
			}
			else
				m_DlgEdit = PFUIDataMgr.dlgEditTile;
			break;
		case E_SELECT_TYPE.Wall:
			edit = EVDAZOLayerMaskImage.Create( image.name, image.gameObject.layer, 1, image.cachedTransform, panelTop.cachedTransform, image.atlas, EVDAZOTexturePool.Inst.FindAtlas("M_WallEdit"), image.spriteName, "M_WallEdit", 
				image.offset, PFConfig.m_colorEnable, image.flip, 2, EVDAZOLayerImage.E_SHADER.ColorMask );
			m_listSelect.Add( edit );

			RectT = EVDAZOLayerMaskImage.Create( image.name, image.gameObject.layer, 3, image.cachedTransform, panelTop.cachedTransform, image.atlas, EVDAZOTexturePool.Inst.FindAtlas("M_WallEdit"), image.spriteName, "M_WallEdit", 
				image.offset, PFConfig.m_colorDefault, image.flip, 0, EVDAZOLayerImage.E_SHADER.Mask );
			m_listSelect.Add( RectT );

			RectB = EVDAZOLayerMaskImage.Create( image.name, image.gameObject.layer, 2, image.cachedTransform, panelTop.cachedTransform, image.atlas, EVDAZOTexturePool.Inst.FindAtlas("M_WallEdit"), image.spriteName, "M_WallEdit", 
				image.offset, PFConfig.m_colorDefault, image.flip, 0, EVDAZOLayerImage.E_SHADER.Mask );
			m_listSelect.Add( RectB );

			if( null != m_objSelectTemp )
			{
				m_DlgEdit = PFUIDataMgr.dlgEditTileBuy;
			}
			else
				m_DlgEdit = PFUIDataMgr.dlgEditTile;
			break;
		}
		_UpdateColor();

		// Items bigger than one cell get per-cell markers; wall-like types lay them along the
		// wall.
		if( 1 < m_stItem.nCrashSizeX || 1 < m_stItem.nCrashSizeY )
		{
			Color32 color = !m_IsCollision ? PFConfig.m_colorEnable : PFConfig.m_colorDisable;
			bool IsWall = (m_stItem.eType == E_ITEM_TYPE.Roof || m_stItem.eType == E_ITEM_TYPE.WallDeco || E_ITEM_TYPE.Door == m_stItem.eType);
			_UpdateRect( IsWall, ref m_listRectFloor, m_stPlace.nX, m_stPlace.nY, m_stPlace.strCrashPos, m_stPlace.nDir, color );
		}

		if( m_stItem.eType == E_ITEM_TYPE.Door )
		{
			// A door being moved clears its wall mask; PlacementComplete or PlacementCancel sets
			// it again at the final cell.
			_UpdateWallMask( m_stPlace.nX, m_stPlace.nY, 0 );
		}

		if( null != m_DlgEdit )
		{
			m_DlgEdit.SetTarget( m_widgetSrc.gameObject, PFData.Inst.cameraInterior );
			m_DlgEdit.uiPanel.enabled = true;

			// Doors cannot go to the inventory, and wall-mounted types cannot be rotated.
			m_DlgEdit.disableInven = m_stItem.eType == E_ITEM_TYPE.Door ? true : false;
			m_DlgEdit.disableRotate = (m_stItem.eType == E_ITEM_TYPE.Door || m_stItem.eType == E_ITEM_TYPE.WallDeco || m_stItem.eType == E_ITEM_TYPE.Roof) ? true : false;
			m_DlgEdit.gameObject.SetActive( true );

			m_DlgEdit.people = m_stItem.ePeople;
			m_DlgEdit.lp = m_stItem.nTastePoint;
		}
		// The source panel and the top panel stop being static while they hold moving widgets;
		// ResetSelect restores them through m_listStaticPanel.
		m_widgetSrc.panel.isStatic = false;
		m_listStaticPanel.Add( m_widgetSrc.panel );
		panelTop.isStatic = false;
		m_listStaticPanel.Add( panelTop );
	}

	/// <summary>
	/// Destroys each live widget object in the list and empties the list; null entries are only
	/// dropped.
	/// </summary>
	void _ResetWidgetList( ref List<EVDAZOLayerWidget> list )
	{
		foreach( EVDAZOLayerWidget widget in list )
		{
			if( null != widget && null != widget.gameObject )
				Destroy( widget.gameObject );
		}
		list.Clear();
	}


	/// <summary>
	/// Finds the widget under a world point, testing floor and then wall in tile mode, then
	/// furniture, roof, door background and wall decoration in that order. A press leaves
	/// m_eSelectType unchanged; a click sets it to the kind that was hit, or None.
	/// </summary>
	EVDAZOLayerWidget _IsCollision( Vector3 pos, bool IsPressed )
	{
		EVDAZOLayerWidget result = null;
		E_SELECT_TYPE eSelectType = E_SELECT_TYPE.None; 

		if( PFUIDataMgr.dlgEditMode.isTiileMode )
		{
			if( null != (result = EVDAZOMap.Inst.FindPanel( EVDAZOMap.E_PANEL.Floor ).IsCollision( pos, true )) )
				eSelectType = E_SELECT_TYPE.Floor;
			else if( null != (result = EVDAZOMap.Inst.FindPanel( EVDAZOMap.E_PANEL.Wall ).IsCollision( pos, true )) )
				eSelectType = E_SELECT_TYPE.Wall;
		}
		if( E_SELECT_TYPE.None == eSelectType )
		{
			if( null != (result = EVDAZOMap.Inst.FindPanel( EVDAZOMap.E_PANEL.Furniture ).IsCollision( pos, true )) )
				eSelectType = E_SELECT_TYPE.Furniture;
			else if( null != (result = EVDAZOMap.Inst.FindPanel( EVDAZOMap.E_PANEL.Roof ).IsCollision( pos, true )) )
				eSelectType = E_SELECT_TYPE.Furniture;
			else if( null != (result = EVDAZOMap.Inst.FindPanel( EVDAZOMap.E_PANEL.DoorBG ).IsCollision( pos, true )) )
				eSelectType = E_SELECT_TYPE.Furniture;
			else if( null != (result = EVDAZOMap.Inst.FindPanel( EVDAZOMap.E_PANEL.WallDeco ).IsCollision( pos, true )) )
				eSelectType = E_SELECT_TYPE.Furniture;
		}

		if( !IsPressed )
			m_eSelectType = eSelectType;

		return result;
	}

	/// <summary>
	/// Moves the candidate's widgets to its current cell. The anchor cell adds the item's offset
	/// nPosInfo, read as column % 4 and row / 4, so nPosInfo 6 at (3,3) anchors at (5,4). Facing,
	/// collision tint and, when asked, the cell markers are refreshed as well.
	/// </summary>
	void _UpdatePos( bool IsCreateRect, bool IsSelMove )
	{
		if( null == m_widgetSrc )
			return;

		EVDAZOMap.funcMove func = null;
		EVDAZOMap.funcMove funcMask = null;

		int nUnitX = m_stPlace.nPosInfo % 4;
		int nUnitY = m_stPlace.nPosInfo / 4;
		Vector2 vPos = new Vector2( m_stPlace.nX + nUnitX, m_stPlace.nY + nUnitY );
		switch( m_stItem.eType )
		{
		// A placed floor or wall is not moved while dragging, since OnUnPress swaps it on release;
		// only an unplaced one and its highlights follow the cell.
		case E_ITEM_TYPE.Floor:
			if( null != m_objSelectTemp )
				func = EVDAZOMap.MoveFloor;
			funcMask = EVDAZOMap.MoveFloor;
			break;
		case E_ITEM_TYPE.Wall:
			if( null != m_objSelectTemp )
				func = EVDAZOMap.MoveWall;
			funcMask = EVDAZOMap.MoveWall;
			break;
		case E_ITEM_TYPE.Door:
		case E_ITEM_TYPE.WallDeco:
		case E_ITEM_TYPE.Roof:
			func = EVDAZOMap.MoveWallDeco;
			funcMask = EVDAZOMap.MoveWallDeco;
			break;
		default:
			func = EVDAZOMap.MoveFurniture;
			funcMask = EVDAZOMap.MoveFurniture;
			break;
		}		
		if( null != func )
			func( m_widgetSrc.GetComponent<EVDAZOLayerImage>(), (int)(vPos.x), (int)(vPos.y) );
		
		for( int i = 0 ; i < m_listSelect.Count ; ++i )
		{
			// 이동중일 때는 Select 1번은 갱신을 하지 않도록. 2015-08-21
			if( i == 1 && !IsSelMove )
				continue;

			funcMask( m_listSelect[i].GetComponent<EVDAZOLayerImage>(), (int)(vPos.x), (int)(vPos.y) );
		}

		if( m_stItem.eType != E_ITEM_TYPE.Floor )
		{
			_UpdateDirection();
		}

		_UpdateColor();

		if( IsCreateRect )
		{
			if( 1 < m_stItem.nCrashSizeX || 1 < m_stItem.nCrashSizeY )
			{
				bool IsWall = ( m_stItem.eType == E_ITEM_TYPE.Roof || m_stItem.eType == E_ITEM_TYPE.WallDeco || E_ITEM_TYPE.Door == m_stItem.eType);
				_UpdateRect( IsWall, ref m_listRectFloor, m_stPlace.nX, m_stPlace.nY, m_stPlace.strCrashPos, m_stPlace.nDir, !m_IsCollision ? PFConfig.m_colorEnable : PFConfig.m_colorDisable );
			}
		}
	}

	/// <summary>
	/// Applies the facing to the source and its highlights. Wall-like types take their facing from
	/// the wall side: X of 1 or more means facing 1, otherwise 0. Highlight sprites are then made
	/// to match the source sprite, and tile items update their blocked cells.
	/// </summary>
	void _UpdateDirection()
	{
		EVDAZOLayerSprite sprSource = m_widgetSrc.GetComponent<EVDAZOLayerSprite>();

		// 벽지 양면 붙이기
		if(m_stItem.eType == E_ITEM_TYPE.WallDeco || m_stItem.eType == E_ITEM_TYPE.Door || m_stItem.eType == E_ITEM_TYPE.Roof || m_stItem.eType == E_ITEM_TYPE.Wall)
		{
			if(m_stPlace.nX >= 1)
			{
				m_stPlace.nDir = 1;
			}
			else
			{
				m_stPlace.nDir = 0;
			}
		}
		// A wall keeps its own sprite; only its highlights are turned.
		if(m_stItem.eType != E_ITEM_TYPE.Wall)
			EVDAZOLayerImage.SetDirection( m_widgetSrc.gameObject, m_stPlace.nDir );

		foreach( EVDAZOLayerWidget widget in m_listSelect )
		{
			EVDAZOLayerImage.SetDirection( widget.gameObject, m_stPlace.nDir );
			if( null != sprSource )
			{
				EVDAZOLayerImage image = widget.GetComponent<EVDAZOLayerImage>();
				if( image.spriteName != sprSource.spriteName )
				{
					image.spriteName = sprSource.spriteName;
					image.MakePixelPerfect();
				}
			}
		}

		switch(PFXmlItem.GetPlacementType(m_stItem.eType))
		{
		case E_PLACEMENT_TYPE.Tile:
			m_widgetSrc.SetBlockPos(m_stPlace.strCrashPos);
			break;
		}
	}

	/// <summary>
	/// Once a non-colliding table is placed, turns each adjacent chair to face it unless the chair
	/// already faces another table. nDirSrc maps neighbour index 0,1,2,3 to 1,0,3,2, the opposite
	/// side, so a chair on the table's left (i = 0) gets facing nDirTbl[1] = 0. Each turned chair
	/// is stored, redrawn and sent to the server.
	/// </summary>
	bool _UpdateAutoDir()
	{
		bool bResult = false;

		if( m_stItem.eType == E_ITEM_TYPE.Table && !m_IsCollision )
		{
			int nIndex = -1;

			for( int i=0; i<4; ++i )
			{
				// 옆과 옆 테이블 검색
				int nItemIndex = PFMgr.Inst.m_Interior.SearchPlaceType( E_ITEM_TYPE.Chair, m_stPlace.nX + nDirSelX[i], m_stPlace.nY + nDirSelY[i] );
				nIndex = nItemIndex;
				S_Place stItem;
				if( -1 != nItemIndex && PFMgr.Inst.m_Interior.GetPlaceData( nIndex, out stItem ) )
				{
					int nDir = -1;
					// Converts the chair's facing back into a neighbour index, so the cell in
					// front of the chair can be checked for a table.
					for( int d=0; d<nDirTbl.Length; ++d )
					{
						if( nDirTbl[d] == stItem.nDir )
						{
							nDir = d;
							break;
						}
					}

					int nTableIdx = PFMgr.Inst.m_Interior.SearchPlaceType( E_ITEM_TYPE.Table, m_stPlace.nX + nDirSelX[i] + nDirSelX[nDir], m_stPlace.nY + nDirSelY[i] + nDirSelY[nDir] );
					if( -1 == nTableIdx || ( -1 != nTableIdx && stItem.nDir != nDirTbl[nDir] || nTableIdx != -1 && nTableIdx == m_stPlace.nItemIndex ) )
					{
						int nDirSrc = 1 - (i % 2) + (i / 2) * 2;
						if( stItem.nDir != nDirTbl[nDirSrc] )
						{
							stItem.nDir = nDirTbl[nDirSrc];

							PFMgr.Inst.m_Interior.ModifyPlaceData( nIndex, stItem );
							EVDAZOLayerImage.SetDirection( EVDAZOMap.Inst.furniture[EVDAZOIsoMetric.GetSel2TileIdx(stItem.nX, stItem.nY, 16)].gameObject, stItem.nDir );

							PFWebSendInterior.PlacementUpdateIndex( stItem.nItemIndex, stItem.nX, stItem.nY, stItem.nDir );
						}
						bResult = true;
					}
				}
			}
		}

		return bResult;
	}

	/// <summary>
	/// Recomputes the collision flag and tints. In tile mode, landing on a cell that already holds
	/// the same item counts as a collision. Otherwise IsAllocObject decides, and the blocking item,
	/// when it spans several cells, is outlined with disabled-colour markers. Entry 0 of the
	/// highlights shows the result.
	/// </summary>
	void _UpdateColor()
	{
		bool IsCollisionChairTable = false;
		if( m_IsTileMode )
		{
			S_Place stItem;
			EVDAZOLayerWidget widget = _GetItemIndex( m_stPlace.nX, m_stPlace.nY );
			int nDstItemIdx = null != widget ? widget.index : -1;
			m_IsCollision = false;
			if( PFMgr.Inst.m_Interior.GetPlaceData( nDstItemIdx, out stItem ) )
			{
				if( m_stItem.dwItemID == stItem.nId )
				{
					m_IsCollision = true;
				}
			}
		}
		else
		{
			int nDstItemIndex = 0;

			m_IsCollision = !PFMgr.Inst.m_Interior.IsAllocObject( m_stItem.eType, m_stPlace.nItemIndex, m_stPlace.nX, m_stPlace.nY, m_stPlace.strCrashPos, out nDstItemIndex, out IsCollisionChairTable );

			if( -1 != nDstItemIndex )
			{
				// Markers are rebuilt from scratch only when the blocking item changes; for the
				// same item, _UpdateRect recolours and reuses them.
				if( m_nBatchIndex != nDstItemIndex )
				{
					_ResetWidgetList( ref m_listRectBatch );
				}

				S_Place stPlace;
				S_ItemXML stItem;
				if( PFMgr.Inst.m_Interior.GetPlaceData( nDstItemIndex, out stPlace ) && PFXmlMgr.Inst.m_xmlItem.GetItem( stPlace.nId, out stItem ) )
				{
					if( 1 < stItem.nCrashSizeX || 1 < stItem.nCrashSizeY )
						_UpdateRect( IsCollisionChairTable, ref m_listRectBatch, stPlace.nX, stPlace.nY, stPlace.strCrashPos, stPlace.nDir, PFConfig.m_colorDisable );
				}
			}
			else
			{
				_ResetWidgetList( ref m_listRectBatch );
			}
			m_nBatchIndex = nDstItemIndex;

			// The source turns translucent when it collides and the anchor cell is not marked as
			// moving; wall-mounted types keep their colour.
			if( m_stItem.eType != E_ITEM_TYPE.WallDeco && m_stItem.eType != E_ITEM_TYPE.Door && m_stItem.eType != E_ITEM_TYPE.Roof )
			{
				bool IsMove = PFMgr.Inst.m_Interior.IsMoving( m_stPlace.nX + (m_stPlace.nPosInfo % 4), m_stPlace.nY + (m_stPlace.nPosInfo / 4) );
				if( m_IsCollision && !IsMove )
				{
					m_widgetSrc.color = PFConfig.m_colorTranslucency;
				}
				else
				{
					m_widgetSrc.color = PFConfig.m_colorDefault;
				}
			}
		}
		if( 0 < m_listSelect.Count )
		{
			m_listSelect[0].color = !m_IsCollision ? PFConfig.m_colorEnable : PFConfig.m_colorDisable;
		}
	}

	/// <summary>
	/// Places one marker per non-'0' character of the crash string, read as a 4-wide grid from (nX,
	/// nY); markers are created as needed and reused in order. For "1100" at (2,3) on the floor,
	/// markers land on (2,3) and (3,3).
	/// </summary>
	void _UpdateRect( bool IsWall, ref List<EVDAZOLayerWidget> list, int nX, int nY, string szCrashPos, int nDir, Color32 color )
	{
		int nListCnt = 0;

		for( int i = 0; i < szCrashPos.Length; i++ )
		{
			if( '0' == szCrashPos[i] )
				continue;

			int nUnitX = i % 4;
			int nUnitY = i / 4;
			int nResX = nX + nUnitX;
			int nResY = nY + nUnitY;

			EVDAZOLayerMaskImage widget = null;
			if( list.Count <= nListCnt  )
			{
				string szAtlasImage = string.Empty;
				Vector2 vPosition = Vector2.zero;
				if( IsWall )
				{
					szAtlasImage = "M_WallEdit";
					vPosition.x = -1.0f;
					vPosition.y = 0.8495935f;

				}
				else
				{
					szAtlasImage = "M_FloorEdit";
					vPosition.x = -0.5f;
					vPosition.y = 0.0f;
				}

				widget = EVDAZOLayerMaskImage.Create( "Crash_" + nResX.ToString() + "_" + nResY.ToString(), 
					m_widgetSrc.gameObject.layer, 1, m_widgetSrc.cachedTransform, EVDAZOMap.Inst.FindPanel(  EVDAZOMap.E_PANEL.Floor ).cachedTransform, 
					EVDAZOTexturePool.Inst.FindAtlas(szAtlasImage), EVDAZOTexturePool.Inst.FindAtlas(szAtlasImage), szAtlasImage, szAtlasImage, vPosition, 
					color, false, 0, EVDAZOLayerImage.E_SHADER.Color ) as EVDAZOLayerMaskImage;
				widget.MakePixelPerfect();
				list.Add( widget );
			}
			else
			{
				widget = list[nListCnt] as EVDAZOLayerMaskImage;
				widget.color = color;
			}

			// Wall markers follow the wall side: with nX above 0 they run along X at Y 0 and are
			// flipped; otherwise they run along Y at X 0, using the column offset.
			if( IsWall )
			{
				if( 0 < nX )
				{
					widget.flip = true;
					nResX = nX - 1 + nUnitX;
					nResY = 0;
				}
				else
				{
					widget.flip = false;
					nResX = 0;
					nResY = nY + nUnitX;
				}
			}
			widget.transform.position = EVDAZOIsoMetric.GetSel2Pixel( PFConfig.m_ptTileSize, nResX, nResY, false );
			nListCnt++;
		}
	}

	/// <summary>
	/// Returns the floor or wall widget of a cell when the selected item is a floor or a wall, and
	/// null for every other type.
	/// </summary>
	EVDAZOLayerWidget _GetItemIndex( int nX, int nY )
	{
		EVDAZOLayerWidget widget = null;
		switch( m_stItem.eType )
		{
		case E_ITEM_TYPE.Floor:
			int nIndex = EVDAZOIsoMetric.GetSel2TileIdx(nX, nY, 16);
			widget = EVDAZOMap.Inst.floor[nIndex];
			break;
		case E_ITEM_TYPE.Wall:
			nIndex = EVDAZOIsoMetric.GetSel2WallIdx(nX, nY, 16);
			widget = EVDAZOMap.Inst.wall[nIndex];
			break;
		default:
			break;
		}

		return widget;
	}

	/// <summary>
	/// Dims or restores the map's outdoor panels and background panels. The panel of the item being
	/// placed keeps its colour. For an Object2st placement, only the other slots' children on that
	/// panel are dimmed, not the chosen slot (nSel) and not any plants. Nothing runs when the
	/// requested state matches the last one applied.
	/// </summary>
	void _EnableMapPanel2st( bool IsEnable, EVDAZOMap.E_PANEL ePanel, int nSel )
	{
		if( !EVDAZOMap.IsValid() || !PFData.IsValid() )
			return;

		if( m_IsEnablePanel2st != IsEnable || m_ePanel != ePanel )
		{
			m_IsEnablePanel2st = IsEnable;
			m_ePanel = ePanel;

			// 옥외 타입들 다 가리기
			for( int i = (int)EVDAZOMap.E_PANEL.Object2st; i < (int)EVDAZOMap.E_PANEL.User; ++i )
			{
				EVDAZOLayerPanel panel = EVDAZOMap.Inst.FindPanel( (EVDAZOMap.E_PANEL)i );
				if( null == panel )
					continue;

				_EnableMapPanel2st( panel, IsEnable, ePanel == (EVDAZOMap.E_PANEL)i );
			}

			foreach (EVDAZOLayerPanel panel in EVDAZOMap.Inst.listBGPanel)
			{
				_EnableMapPanel2st( panel, IsEnable, false );
			}
			EVDAZOLayerPanel panelObject2st = EVDAZOMap.Inst.FindPanel( EVDAZOMap.E_PANEL.Object2st );
			if( ePanel == EVDAZOMap.E_PANEL.Object2st )
			{
				panelObject2st.SaveColor();

				for( int i = 0; i < panelObject2st.cachedTransform.childCount; ++ i )
				{
					Transform child = panelObject2st.cachedTransform.GetChild(i);
					if( null != EVDAZOMap.Inst.object2st[nSel] && EVDAZOMap.Inst.object2st[nSel].transform != child )
					{
						for( int j = 0; j < child.childCount; ++j )
						{
							Transform grandChild = child.GetChild(j);
							// Plant는 제외하고 설치가구만 회색으로 표시 되도록 수정.
							if(grandChild.GetComponent<PFObjectPlant>() == null)
							{
								EVDAZOLayerWidget widget = grandChild.GetComponent<EVDAZOLayerWidget>();

								if( null != widget )
								{
									Color32 color = widget.color;
									// Halving each channel darkens the widget, so 200 becomes 100;
									// alpha is left as it is.
									color.r /= 2;
									color.g /= 2;
									color.b /= 2;
									widget.color = color;
								}
							}
						}
					}
				}
			}
			else
				_EnableMapPanel2st( panelObject2st, IsEnable, false );
		}
	}

	/// <summary>
	/// Saves the panel colour before halving it, so that RestoreColor can bring it back; the panel
	/// of the placed type is left alone.
	/// </summary>
	void _EnableMapPanel2st( EVDAZOLayerPanel panel, bool IsEnable, bool IsSameType )
	{
		if( IsEnable )
		{
			panel.RestoreColor();
		}
		else
		{
			if( IsSameType )
				return;

			Color32 color = panel.color;
			color.r /= 2;
			color.g /= 2;
			color.b /= 2;
			panel.SaveColor();
			panel.color = color;
		}
	}

	/// <summary>
	/// Recentres the camera on a point that comes within 100 pixels of any screen edge; on a 1000
	/// pixel wide screen the horizontal margin is 0.1 of the viewport.
	/// </summary>
	void _SetCameraScroll( Vector3 vPos )
	{
		Vector3 xy = cam.camera.ScreenToViewportPoint(cam.camera.WorldToScreenPoint(vPos));
		float offsetX = 100f / Screen.width;
		float offsetY = 100f / Screen.height;
		if (xy.x < offsetX || xy.x > 1 - offsetX || xy.y < offsetY || xy.y > 1 - offsetY )
		{
			cam.MovePos(vPos);
		}
	}

	/// <summary>
	/// Turns a screen drag into world movement through two projections and then does one of three
	/// things: drag an interior selection cell by cell, drag a plant between pots, or pan the
	/// camera. The drag branches also enable the edge auto-scroll check and hide the dialog while
	/// the item moves.
	/// </summary>
	void _OnMovement( Vector3 pos, Vector2 delta)
	{
		Vector3 vDelta = (Vector3)delta;

		// 캐릭터 이동 때문에...
		Vector3 src = QUADELORSceneInput.GetScreen2WorldPos( m_camera.camera, pos );
		Vector3 dst = QUADELORSceneInput.GetScreen2WorldPos( m_camera.camera, pos + vDelta );
		Vector3 vDistance = src - dst;

	    // During auto-scroll the delta is m_ptMoveCamera, such as (+3,0) near the right edge, and
	    // the camera steps along it before the item follows.
	    if( m_IsAutoScroll )
			cam.Move( m_camera.GetCheckMove(dst - src) );

		if( PFData.Inst.cameraInterior == EVDAZOCamera.current && null != m_widgetPress && m_widgetPress == m_widgetSrc )
		{
			Vector3 vPos = m_listSelect[1].cachedTransform.position;
			vPos.x -= vDistance.x;
			vPos.y -= vDistance.y;
			m_listSelect[1].cachedTransform.position = vPos;

			int nSizeX = m_stItem.nCrashSizeX;
			int nSizeY = m_stItem.nCrashSizeY;
			Vector2 vResPos;
			Vector2 vTileMax = EVDAZOMap.Inst.size;
			int nUnitX = m_stPlace.nPosInfo % 4;
			int nUnitY = m_stPlace.nPosInfo / 4;

			vResPos = EVDAZOIsoMetric.GetPixel2Sel( PFConfig.m_ptTileSize, vPos );

			// Wall-like items snap to the wall segment under the pointer and are clamped so their
			// width fits along that wall; off the walls they stay where they are.
			if( m_stItem.eType == E_ITEM_TYPE.WallDeco || m_stItem.eType == E_ITEM_TYPE.Door || m_stItem.eType == E_ITEM_TYPE.Roof || m_stItem.eType == E_ITEM_TYPE.Wall )
			{
				EVDAZOLayerWidget widget = EVDAZOMap.Inst.FindPanel( EVDAZOMap.E_PANEL.Wall ).IsCollision(vPos, false);
				EVDAZOLayerWidget widgetDst = widget as EVDAZOLayerWidget;
				S_Place stItem;
				if( null != widget && PFMgr.Inst.m_Interior.GetPlaceData(widgetDst.index, out stItem) )
				{
					vResPos.x = stItem.nX;
					vResPos.y = stItem.nY;
					if( 0 < vResPos.y )
					{
						vResPos.y = Mathf.Min( vResPos.y, vTileMax.y + 1 - nSizeX );
					}
					else
					{
						vResPos.x = Mathf.Min( vResPos.x, vTileMax.x + 1 + 1 - nSizeX );
					}
				}
				else
				{
					vResPos.x = m_stPlace.nX;
					vResPos.y = m_stPlace.nY;
				}
			}
			else
			{
				// An odd facing turns the item a quarter, so its width and depth swap before
				// clamping.
				if( m_stPlace.nDir % 2 != 0 )
				{
					int nSrc = nSizeX;
					nSizeX = nSizeY;
					nSizeY = nSrc;
				}

				vResPos.x = (int)vResPos.x - nUnitX;
				vResPos.y = (int)vResPos.y - nUnitY;

				vResPos.x = Mathf.Max( 0, vResPos.x );
				vResPos.y = Mathf.Max( 0, vResPos.y );

				// The cell is clamped so the whole footprint fits: with map size.x 9 (cells 0 to
				// 9) and a 2-wide item, the largest X is 8.
				vResPos.x = Mathf.Min( vResPos.x, vTileMax.x + 1 - nSizeX );
				vResPos.y = Mathf.Min( vResPos.y, vTileMax.y + 1 - nSizeY );
			}

			if( m_stPlace.nX != (int)vResPos.x || m_stPlace.nY != (int)vResPos.y )
			{
				m_stPlace.nX = (int)vResPos.x;
				m_stPlace.nY = (int)vResPos.y;

				// A chair moved next to a table faces it at once; SetDirection already calls
				// _UpdatePos, so the method returns here.
				if( m_stItem.eType == E_ITEM_TYPE.Chair )
				{
					for( int i=0; i<4; ++i )
					{
						if( -1 != PFMgr.Inst.m_Interior.SearchPlaceType( E_ITEM_TYPE.Table, m_stPlace.nX + nDirSelX[i], m_stPlace.nY + nDirSelY[i] ) )
						{
							SetDirection( nDirTbl[i] );
							return;
						}
					}
				}
				_UpdatePos( true, false );
			}
			if( null != m_DlgEdit )
				m_DlgEdit.uiPanel.enabled = false;
			m_IsCheckAutoScroll = true;
		}
		else if( m_eSelectType == E_SELECT_TYPE.Plant && null != m_widgetPress && m_widgetPress == m_widgetSrc)
		{
			Vector3 vPos = m_listSelect[1].cachedTransform.position;
			vPos.x -= vDistance.x;
			vPos.y -= vDistance.y;
			m_listSelect[1].cachedTransform.position = vPos;

			// The plant copy follows the finger, but the candidate and its outline jump to the pot
			// under it.
			EVDAZOLayerWidget widget = EVDAZOMap.Inst.FindPanel( EVDAZOMap.E_PANEL.Object2st ).IsCollision( vPos, true );
			if(widget != null)
			{
				m_objectPlantSel = widget.GetComponent<PFObjectPlantUnit>();
				if(m_objectPlantSel == null)
				{
					m_objectPlantSel = widget.cachedTransform.parent.GetComponent<PFObjectPlantUnit>();
				}

				if(m_objectPlantSel != null)
				{
					vPos = m_objectPlantSel.transform.position;
					m_widgetSrc.transform.position = vPos;
					m_listSelect[0].cachedTransform.position = vPos;
				}
			}

			if( null != m_DlgEdit )
				m_DlgEdit.uiPanel.enabled = false;
			m_IsCheckAutoScroll = true;
		}
		else
		{
			// While pressed the camera follows the finger directly; otherwise the delta goes
			// through Move.
			vDistance = m_camera.GetCheckMove(vDistance);
			if( m_IsPressed )
				cam.SetMove( cam.cachedTransform.position + vDistance );
			else
				cam.Move(vDistance);
		}
	}
	/// <summary>
	/// Sets the wall opening under a door or window; a door with mask id 0 also hides the door mask
	/// object, and other types leave the walls alone.
	/// </summary>
	void   _UpdateWallMask( int nX, int nY, int dwMaskID )
	{
		switch( m_stItem.eType )
		{
		case E_ITEM_TYPE.Door:
			EVDAZOMap.Inst.SetWallMask( nX, nY, EVDAZOMap.E_MASK_WALLDECO.Door, dwMaskID );
			EVDAZOMap.Inst.maskDoor.gameObject.SetActive( 0 == dwMaskID ? false : true );
			break;
		case E_ITEM_TYPE.WallDeco:
			EVDAZOMap.Inst.SetWallMask( nX, nY, EVDAZOMap.E_MASK_WALLDECO.Window, dwMaskID );
			break;
		}
	}

	/// <summary>
	/// Asks GetBuyItem for the shortfall without charging; a positive shortfall opens the
	/// lack-of-currency popup with the amount in grouped digits, such as 12500 shown as "12,500",
	/// and returns false.
	/// </summary>
	bool _IsBuyItem( E_Price ePrice, int nPrice, int m_Amount )
	{
		int nInsufficientPrice = PFMgrInterior.GetBuyItem( ePrice, nPrice, m_Amount, false );
		if( 0 < nInsufficientPrice )
		{
			string szMsg = string.Format( "{0:n0}", nInsufficientPrice );
			PFUIDataMgr.dlgPopupSocialMsgOK.price = nInsufficientPrice;

			switch( m_stItem.ePriceType )
			{
			case E_Price.money:
				PFUIDataMgr.dlgPopupSocialMsgOK.popType = (int)E_POPUP.LackMoney1;
				szMsg += PFXmlMgr.Inst.m_xmlText.GetText("TEXT_NOT_ENOUGH_MONEY");
				break;
			case E_Price.cash:
				PFUIDataMgr.dlgPopupSocialMsgOK.popType = (int)E_POPUP.LackCash1;
				szMsg += PFXmlMgr.Inst.m_xmlText.GetText("TEXT_NOT_ENOUGH_CASH");
				break;
			case E_Price.social:
				PFUIDataMgr.dlgPopupSocialMsgOK.popType = (int)E_POPUP.LackSocial1;
				szMsg += PFXmlMgr.Inst.m_xmlText.GetText("TEXT_NOT_ENOUGH_SOCIAL");
				break;
			}
			PFUIDataMgr.dlgPopupSocialMsgOK.SetText( szMsg );
			PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;
			return false;
		}
		return true;
	}

	/// <summary>
	/// Charges the price by passing its negative to the matching currency update; during a tutorial
	/// the charge is 0.
	/// </summary>
	public static void UpdatePrice( E_Price ePrice, int nPrice, GameObject go )
	{
		switch( ePrice )
		{
		case E_Price.money:
			PFMgr.Inst.m_User.UpdateMoney( PFMgr.Inst.m_Tutorial.play ? 0 : -nPrice, (EVDAZOLayerWidget)null, go, EVDAZOCamera.current );
			break;
		case E_Price.cash:
			PFMgr.Inst.m_User.UpdateCash( PFMgr.Inst.m_Tutorial.play ? 0 : -nPrice, null, go, EVDAZOCamera.current );
			break;
		case E_Price.social:
			PFMgr.Inst.m_User.UpdateSP( PFMgr.Inst.m_Tutorial.play ? 0 : -nPrice, null, go, EVDAZOCamera.current );
			break;
		}
	}
}
