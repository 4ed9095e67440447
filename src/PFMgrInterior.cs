/*
 * Keeps the layout of a tiled room. It holds an inventory of unplaced items, a sorted list of
 * placed entries, chair and table records, and integer occupancy grids for floor, wall and roof
 * cells. Placing an item adds a place entry, builds its map object through AddMap, stamps its 4x4
 * footprint string into the grids with SetCollision, and links chairs to adjacent tables. Chair
 * paths come from an A* search that starts at the door cell and reads m_nMapCollision through
 * IsMoving. _CheckPath refreshes these paths after changes, and _UpdatePathState turns chair,
 * table and food station results into shared status records. New item indices come from GetIndex,
 * which reuses freed numbers before raising the counter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PFMgrInterior {
    /// <summary>
    /// Highest item index handed out so far; GetIndex increments it when no freed index is waiting,
    /// and the index setter can raise it.
    /// </summary>
    int                 m_nIndex;
    /// <summary>
    /// Unplaced items with stack counts, kept sorted by CompInven so that AddInven, DeleteInven and
    /// the lookups can BinarySearch by item id.
    /// </summary>
    List<S_Inven>       m_listInven = new List<S_Inven>();

    /// <summary>
    /// Placed items as boxed S_Place entries, re-sorted with CompPlace after every insert or edit;
    /// DeletePlace, GetPlaceData and ModifyPlaceData BinarySearch it by item index and depend on
    /// that order.
    /// </summary>
    System.Collections.ArrayList   m_arrayPlace = new System.Collections.ArrayList();

    /// <summary>
    /// Chair records sorted by CompChair; each holds its linked table index, the reserving NPC
    /// index (-1 when free), its state and the cached path from the door.
    /// </summary>
    List<S_Chair>       m_listChair = new List<S_Chair>();
    /// <summary>
    /// Table records sorted by CompTable; arrayChair lists the item indices of linked chairs and is
    /// null when no chair was ever linked or after _DeleteLinkFurniture.
    /// </summary>
    List<S_Table>       m_listTable = new List<S_Table>();

    /// <summary>
    /// Door cell used as the start of chair paths; (-1,-1) means no door has been seen, which
    /// _GetDoorPos uses to skip a full path rebuild when the first door arrives.
    /// </summary>
    Vector2             m_ptSelDoor = new Vector2(-1, -1);

    /// <summary>
    /// Status records per item index, sorted by CompPathState, each carrying the blocked icon shown
    /// over a piece of furniture.
    /// </summary>
    List<S_PathState>   m_listPathState = new List<S_PathState>();

    /// <summary>
    /// Path finder built in the constructor; its walkability test is IsMoving, so each search sees
    /// whatever m_nMapCollision holds at that moment.
    /// </summary>
    SIXAStar            m_AStar;

    /// <summary>
    /// Item indices freed by MovePlaceToInven or skipped by the index setter; GetIndex hands them
    /// out again from the end of the list.
    /// </summary>
    List<int>			m_listIndexFree = new List<int>();

    /// <summary>
    /// Floor occupancy: each cell holds the item index covering it, 0 when never used and -1 after
    /// release; a cell is addressed as x + y * map width.
    /// </summary>
    int[]               m_nMapFloor = new int[256];
    /// <summary>
    /// Walkability grid read by IsMoving; it follows m_nMapFloor, except that footprint cells
    /// marked '2' are stored as -1 so they stay passable.
    /// </summary>
    int[]               m_nMapCollision = new int[256];
    /// <summary>
    /// Wall and roof slots are indexed by EVDAZOIsoMetric.GetSel2WallIdx, not by tile, so they are
    /// much smaller than the floor maps.
    /// </summary>
    int[]               m_nMapWall = new int[32];
    int[]               m_nMapRoof = new int[32];

    /// <summary>
    /// Item index of the door at m_ptSelDoor; IsAllocObject reports it as the blocker when
    /// furniture would cover the door cell.
    /// </summary>
    int                 m_nDoorIndex;

    /// <summary>
    /// Set by LoadComplete and cleared by Destroy.
    /// </summary>
    bool				m_IsLoaded;
    bool				m_IsLoadedInven;

	public PFMgrInterior() {
        // The rows are sized by the configured map width, the same stride used to index the grids.
        m_AStar = new SIXAStar(IsMoving);
        m_AStar.SetRows((int)PFConfig.m_nMapWidthSize, false);
    }

    public bool loaded {
        get { return m_IsLoaded; }
    }

	public bool loadedInven {
		get { return m_IsLoadedInven; }
	}
	
	public int index {
        get { return m_nIndex; }
        // Raising the index past the counter queues the skipped numbers as free: m_nIndex 3 set to
        // 7 frees 4, 5 and 6 and stores 7. A value at or below the counter is taken out of the
        // free list instead, so GetIndex will not hand it out twice.
        set {
            if (m_nIndex < value)
            {
                int nStart = m_nIndex + 1;
                if (nStart < value)
                {
                    for (int i = nStart; i < value; ++i)
                    {
                        m_listIndexFree.Add(i);
                    }

                    // Sorted because the else branch finds entries with BinarySearch.
                    m_listIndexFree.Sort();
                }

                m_nIndex = value;
            }
            else
            {
                // A value that is not in the free list leaves both the list and the counter
                // unchanged.
                int search = m_listIndexFree.BinarySearch(value);
                if (0 <= search)
                {
                    m_listIndexFree.RemoveAt(search);
                }
            }
        }
    }

    public Vector2 doorSel {
        get { return m_ptSelDoor; }
    }

    public List<S_Table> listTable {
        get { return m_listTable; }
    }

    public System.Collections.ArrayList arrayPlace {
        get { return m_arrayPlace; }
    }
	
	public List<S_Inven> listInven {
        get { return m_listInven; }
    }
	
	// destructor
    ~PFMgrInterior() {
        m_listInven = null;
        m_arrayPlace = null;
        m_listChair = null;
        m_listTable = null;
        m_listPathState = null;
        m_listIndexFree = null;
        m_AStar = null;
        m_nMapFloor = null;
        m_nMapCollision = null;
        m_nMapWall = null;
        m_nMapRoof = null;
    }

    /// <summary>
    /// Each frame, a table's food object is shown only when the table wants food shown and the
    /// edit-mode input object is inactive; SetActive is called only when the visibility actually
    /// differs.
    /// </summary>
    public void Update(float fDeltaTime) {
        foreach (S_Table each in m_listTable) {
            bool IsShow = each.IsShowFood && !PFData.Inst.inputEditMode.gameObject.activeSelf;
            if (null != each.m_objectFood && each.m_objectFood.gameObject.activeSelf != IsShow) {
                each.m_objectFood.gameObject.SetActive(IsShow);
            }
        }
    }

    /// <summary>
    /// Sets all four grids to 0, the never-used value; cells released later by SetCollision hold -1
    /// instead, and IsMoving and IsAllocObject treat both as free.
    /// </summary>
    public void ResetCollisionMap() {
		for (int i = 0; i < m_nMapFloor.Length; ++i)
		{
			m_nMapFloor[i] = 0;
		}
		
		for (int i = 0; i < m_nMapWall.Length; ++i)
        {
            m_nMapWall[i] = 0;
        }
        
        for (int i = 0; i < m_nMapRoof.Length; ++i)
        {
            m_nMapRoof[i] = 0;
        }
        
        for (int i = 0; i < m_nMapCollision.Length; ++i)
		{
			m_nMapCollision[i] = 0;
		}
    }

    /// <summary>
    /// Marks both the layout and the inventory as loaded through the two completion methods; no
    /// data is read here.
    /// </summary>
    public bool Load()
    {
        bool bResult = false;

        LoadComplete();
        LoadCompleteInven();

        return bResult;
    }

	public void LoadComplete()
	{
		m_IsLoaded = true;
	}

	public void LoadCompleteInven()
	{
		m_IsLoadedInven = true;
	}

	/// <summary>
	/// Returns the manager to its empty state: it clears the inventory dialog if one exists, resets
	/// the counter, lists, free indices and grids, and drops both loaded flags.
	/// </summary>
	public void Destroy()
	{	
		if (null != PFUIDataMgr.m_dlgInteriorInventory)
		{
			PFUIDataMgr.dlgInteriorInventory.DeleteAllItem();
		}

		m_nIndex = 0;

		m_listInven.Clear();

		m_arrayPlace.Clear();

		m_listChair.Clear();

		// Each table's food reference is released before the table list is cleared.
		foreach (S_Table data in m_listTable)
		{
			data.objectFood = null;
		}
        m_listTable.Clear();

		m_listPathState.Clear();

        m_listIndexFree.Clear();

		ResetCollisionMap();

		m_IsLoaded = false;
		m_IsLoadedInven = false;
	}

    /// <summary>
    /// Grows the room by adding extend floor tiles and wall pieces. Nothing happens when the new
    /// width or height would reach the configured map limit. For example, size (5,5) with nAmountX
    /// 1 and nAmountY 0 adds floor at x 6 for y 0 to 5 and a wall piece at (7,0). Tiles go through
    /// the AddPlace overload with IsSave false, so paths are refreshed once at the end rather than
    /// per tile.
    /// </summary>
    public void SetExtend(int nAmountX, int nAmountY) {
        Vector2 v2Size = EVDAZOMap.Inst.size;
        if (PFConfig.m_nMapWidthSize <= v2Size.x + nAmountX || PFConfig.m_nMapHeightSize <= v2Size.y + nAmountY) {
            return;
        }

        // Each new column gets floor from y 0 to the old height inclusive, then one wall piece on
        // the y = 0 edge just beyond it.
        for (int x = 0; x < nAmountX; ++x)
        {
            for (int y = 0; y < v2Size.y + 1; ++y)
            {
                AddPlace(PFXmlMgr.Inst.m_xmlConfig.m_nExtendFloorID, (int)v2Size.x + 1 + x, y, 0, null, 0, 0, 0, false, false);
            }
            AddPlace(PFXmlMgr.Inst.m_xmlConfig.m_nExtendWallID, (int)v2Size.x + 2 + x, 0, 0, null, 0, 0, 0, false, false);
        }

        // New rows span the already widened width, v2Size.x + 1 + nAmountX cells, so this pass
        // also floors the corner where new columns meet new rows.
        for (int y = 0; y < nAmountY; ++y)
        {
            for (int x = 0; x < v2Size.x + 1 + nAmountX; ++x)
            {
                AddPlace(PFXmlMgr.Inst.m_xmlConfig.m_nExtendFloorID, x, (int)v2Size.y + 1 + y, 0, null, 0, 0, 0, false, false);
            }
            // Each new row ends with one wall piece on the x = 0 edge.
            AddPlace(PFXmlMgr.Inst.m_xmlConfig.m_nExtendWallID, 0, (int)v2Size.y + 1 + y, 0, null, 0, 0, 0, false, false);
        }

        // The delivery manager is told about the larger room, and the interior camera zoom limit
        // is recalculated from its default zoom.
        PFMgr.Inst.m_Delivery.SetExpandLand();

            PFData.Inst.camera2DInterior.SetMaxZoom(PFConfig.GetMaxZoom(PFData.Inst.camera2DInterior.m_fDefault), true);
        // Status records are rebuilt once, after all new tiles are in place.
        _UpdatePathState();

        _Log(nAmountX, nAmountY);
    }

    /// <summary>
    /// Places an item taken from the inventory and consumes one unit unless IsPeriod is set;
    /// returns the map object, or null when the item id is unknown. Only Default furniture types
    /// (anything but wall, floor and roof) are registered as chairs or tables. For those, a door
    /// moves the door cell and any other item runs a path check. Taste points follow the same rules
    /// as AddPlace, and IsAll suppresses the placement quest events.
    /// </summary>
    public GameObject MoveInvenToPlace(int nItemIndex, S_Place stData, bool IsAll, bool IsPeriod) {
        S_ItemXML stItem;
        GameObject objectResult = null;
        if (PFXmlMgr.Inst.m_xmlItem.GetItem(stData.nId, out stItem)) {
            if (false == IsPeriod)
            {
                DeleteInven(stData.nId);
            }

            stData.eType = GetFurnitureType(stItem.eType);
            m_arrayPlace.Add(stData);
            m_arrayPlace.Sort(new CompPlace());
            // _AddMap removes any object already mapped for this entry before it creates the new
            // one.
            objectResult = _AddMap(ref stData);
            if (E_FURNITURE_TYPE.Default == stData.eType) {
                _AddFurniture(stData.nItemIndex, stData.nId);

                if (false == _GetDoorPos(stData, true)) {
                    _CheckPath(stData);
                }
            }

            if (E_People.Total != stItem.ePeople && 0 < stItem.nTastePoint)
            {
                // Adds the item's taste points to the lp entry selected by 3 minus its people
                // type; DeletePlace subtracts the same amount.
                PFMgr.Inst.m_User.lp[3 - (int)stItem.ePeople].value += stItem.nTastePoint;
                PFMgr.Inst.m_User.updateLikePoint = true;

                // Quest counters are updated only while the friend index is the string "0".
                if ("0" == PFMgr.Inst.m_Friend.index)
                {
                    PFMgr.Inst.m_Quest.Update(E_Log.LikePointOver, 0, 1);
                    PFMgr.Inst.m_Quest.Update(E_Log.LikePointTotal, 0, 1);
                }
            }

            if ("0" == PFMgr.Inst.m_Friend.index && false == IsAll)
            {
                if (E_ITEM_TYPE.Tool != stItem.eType)
                {
                    PFMgr.Inst.m_Quest.Update(E_Log.PlacementItemType, (int)stItem.eType, 1);
                }
                else
				{
					PFMgr.Inst.m_Quest.Update(E_Log.PlacementItemTool, (int)stItem.eFoodType, 1);
				}
            }
        }

        return objectResult;
    }

    /// <summary>
    /// Removes a placed item and frees its index for reuse; index 0 is not recycled. The item goes
    /// back to the inventory only when m_ItemPeirod.RemoveInterior returns false. The final
    /// _CheckPath gets an entry with index -1, which skips linking and the crossing test and only
    /// retries chairs left in WayNo, since the freed cells may have opened a route.
    /// </summary>
    public void MovePlaceToInven(int nItemIndex, int nId, bool IsAll) {
        if (nItemIndex != 0)
            m_listIndexFree.Add(nItemIndex);

        if (false == PFMgr.Inst.m_ItemPeirod.RemoveInterior(nItemIndex)) {
            AddInven(nId, 1, false);
            PFUIDataMgr.dlgMainUI.SetNewIcon(PFDlgMainUI.E_NEW.Inventory, true);
        }
        DeletePlace(nItemIndex, IsAll);

        _CheckPath(new S_Place(-1, nId));
    }

    /// <summary>
    /// Looks the id up in the sorted inventory. A new id gets an entry holding nAmount, and the
    /// list is re-sorted; an existing entry is increased. The dialog receives the resulting stack
    /// count, so adding 3 to a stack of 2 reports 5. IsLog also raises the buy quest events.
    /// </summary>
    public void AddInven(int nId, int nAmount, bool IsLog) {
        int search = m_listInven.BinarySearch(new S_Inven(nId), new CompInven()); 

        if (0 > search) { // 신규
            S_Inven data = new S_Inven();
            data.nId = nId;
            data.vcAmount.value = nAmount;

            m_listInven.Add(data);
            m_listInven.Sort(new CompInven());
        } else { // 업데이트
            m_listInven[search].vcAmount.value += nAmount;

            nAmount = m_listInven[search].vcAmount.value;
        }

        PFUIDataMgr.dlgInteriorInventory.UpdateItem(nId, nAmount);

        if (IsLog) {
            _Log(nId);
        }
    }

    public void DeleteAllInven() {
        m_listInven.Clear();

        PFUIDataMgr.dlgInteriorInventory.DeleteAllItem();
    }

    /// <summary>
    /// Takes a single unit, the amount used when an item is placed.
    /// </summary>
    public bool DeleteInven(int nId) {
        return DeleteInven(nId, 1);
    }

    /// <summary>
    /// Takes nSellAmount from a stack and reports the remainder to the dialog. When the request
    /// covers the whole stack or more, the entry is removed and 0 is reported: a stack of 3 with
    /// nSellAmount 3 is removed, and with 2 it leaves 1. Returns false only for an id not in the
    /// inventory.
    /// </summary>
    public bool DeleteInven(int nId, int nSellAmount) {
        int nAmount = 0;
        int search = m_listInven.BinarySearch(new S_Inven(nId), new CompInven()); 
        if (0 > search) {
            return false;
        }

        if (nSellAmount < m_listInven[search].vcAmount.value) {
            m_listInven[search].vcAmount.value -= nSellAmount;
            nAmount = m_listInven[search].vcAmount.value;
        } else {
            m_listInven.RemoveAt(search);
        }

        PFUIDataMgr.dlgInteriorInventory.UpdateItem(nId, nAmount);

        return true;
    }

    /// <summary>
    /// Builds a place entry and maps it; when the item id is unknown it returns null and changes
    /// nothing. With IsRotate set, EVDAZOMath.GetRotate rewrites the footprint and nPosInfo for
    /// direction nDir against the item's base direction. Every entry is passed to _AddFurniture,
    /// which acts only on chairs and tables. A door updates the door cell; other items run a path
    /// check only when IsSave is set, so bulk loads can defer it to GeneratePath.
    /// </summary>
    public GameObject AddPlace(int nItemIndex, int nId, int nX, int nY, int nDir, string strCrashPos, int nPosInfo, int nCrashSizeX, int nCrashSizeY, bool IsRotate, bool IsSave) {
        S_Place stData = new S_Place();
        GameObject objectResult = null;

        stData.nItemIndex = nItemIndex;
        stData.nId  = nId;
        stData.nX   = nX;
        stData.nY   = nY;
        stData.nDir = nDir;
        stData.nPosInfo = nPosInfo;

        S_ItemXML stItem;
        if (false == PFXmlMgr.Inst.m_xmlItem.GetItem(nId, out stItem)) {
            return objectResult;
        }

        if (stItem.ePeople != E_People.Total && 0 < stItem.nTastePoint)
        {
            PFMgr.Inst.m_User.lp[3 - (int)stItem.ePeople].value += stItem.nTastePoint;
            PFMgr.Inst.m_User.updateLikePoint = true;

            if ("0" == PFMgr.Inst.m_Friend.index)
            {
                PFMgr.Inst.m_Quest.Update(E_Log.LikePointOver, 0, 1);
                PFMgr.Inst.m_Quest.Update(E_Log.LikePointTotal, 0, 1);
            }
        }

        // A null footprint means the catalogue footprint of the item is used.
        if (null == strCrashPos) {
            strCrashPos = stItem.szCrashPos;
        }

        stData.eType = GetFurnitureType(stItem.eType);
        int nTmpX = 0;
        int nTmpY = 0;
        if (true == IsRotate) {
            stData.strCrashPos = EVDAZOMath.GetRotate(ref nTmpX, ref nTmpY, ref stData.nPosInfo, stData.nPosInfo, nDir, stItem.nDir, strCrashPos, 4, nCrashSizeX, nCrashSizeY);
        } else {
            stData.strCrashPos = strCrashPos;
        }

        m_arrayPlace.Add(stData);
        m_arrayPlace.Sort(new CompPlace());
        objectResult = _AddMap(ref stData);
        _AddFurniture(stData.nItemIndex, stData.nId);

        if ("0" == PFMgr.Inst.m_Friend.index)
        {
            if (E_ITEM_TYPE.Tool != stItem.eType)
            {
                PFMgr.Inst.m_Quest.Update(E_Log.PlacementItemType, (int)stItem.eType, 1);
            }
            else
            {
                PFMgr.Inst.m_Quest.Update(E_Log.PlacementItemTool, (int)stItem.eFoodType, 1);
            }
        }

        bool IsDoor = _GetDoorPos(stData, IsSave);
        if (true == IsSave && false == IsDoor) {
            _CheckPath(stData);
        }

        return objectResult;
    }

    /// <summary>
    /// Same as the full overload, but a new item index is drawn from GetIndex, which may reuse a
    /// freed one.
    /// </summary>
    public GameObject AddPlace(int nId, int nX, int nY, int nDir, string strCrashPos, int nPosInfo, int nCrashSizeX, int nCrashSizeY, bool IsRotate, bool IsSave) {
        return AddPlace(GetIndex(), nId, nX, nY, nDir, strCrashPos, nPosInfo, nCrashSizeX, nCrashSizeY, IsRotate, IsSave);
    }

    /// <summary>
    /// Removes a placed entry by item index. It returns false and changes nothing when the entry is
    /// not placed or its item id is unknown. Links are undone first, so neighbouring chairs fall
    /// back to TableNo. A chair with a seated guest marks that guest for deletion. A table hides
    /// its clear dialogs and drops its food object. _RemoveMap releases the map object, textures
    /// and grid cells before the entry leaves the place list.
    /// </summary>
    public bool DeletePlace(int nItemIndex, bool IsAll) {
        S_Place stData;
        S_ItemXML stItem;
        int search = m_arrayPlace.BinarySearch(new S_Place(nItemIndex), new CompPlace());

        if (0 > search) {
            return false;
        }

        stData = (S_Place)m_arrayPlace[search];
        if (!PFXmlMgr.Inst.m_xmlItem.GetItem(stData.nId, out stItem)) {
            return false;
        }

        if (E_People.Total != stItem.ePeople && 0 < stItem.nTastePoint)
        {
            // Reverses the taste points added at placement.
            PFMgr.Inst.m_User.lp[3 - (int)stItem.ePeople].value -= stItem.nTastePoint;
            PFMgr.Inst.m_User.updateLikePoint = true;
        }

        int nExtFind = 0;
        _DeleteLinkFurniture(stData);
        switch (PFXmlMgr.Inst.m_xmlItem.GetType(stData.nId)) {
            case E_ITEM_TYPE.Chair:
                nExtFind = m_listChair.BinarySearch(new S_Chair(nItemIndex), new CompChair());
                if (0 <= nExtFind) {
                    if (m_listChair[nExtFind].nNPCIndex != -1) {
                        PFObjectNPCGuest objectNPC = PFMgr.Inst.m_NPC.FindGuest(m_listChair[nExtFind].nNPCIndex);
                        if (null != objectNPC) {
                            objectNPC.state = PFObjectNPCGuest.E_STATE.Delete;
                        }
                    }

                    m_listChair.RemoveAt(nExtFind);
                }
                break;
            case E_ITEM_TYPE.Table:
                nExtFind = m_listTable.BinarySearch(new S_Table(nItemIndex), new CompTable());
                if (0 <= nExtFind) {
                    PFDlgClearState dlgState = PFUIDataMgr.FindDlgClearState(nItemIndex);
                    if (null != dlgState) {
                        dlgState.gameObject.SetActive(false);
                    }

                    PFDlgClearProgress dlgProgress = PFUIDataMgr.FindDlgClearProgress(nItemIndex);
                    if (null != dlgProgress) {
                        dlgProgress.gameObject.SetActive(false);
                    }

                    S_Table data = m_listTable[nExtFind];
                    data.objectFood = null;

                    m_listTable.RemoveAt(nExtFind);
                }
                break;
        }
        _RemoveMap(stData);

        m_arrayPlace.RemoveAt(search);

        // Raises the same placement quest events as placing does, unless IsAll is set.
        if ("0" == PFMgr.Inst.m_Friend.index && false == IsAll)
        {
            if (E_ITEM_TYPE.Tool != stItem.eType)
            {
                PFMgr.Inst.m_Quest.Update(E_Log.PlacementItemType, (int)stItem.eType, 1);
            }
            else
            {
                PFMgr.Inst.m_Quest.Update(E_Log.PlacementItemTool, (int)stItem.eFoodType, 1);
            }
        }

        return true;
    }

    /// <summary>
    /// Returns the live list itself; anything added through it bypasses the CompPlace sorting that
    /// the binary searches rely on.
    /// </summary>
    public System.Collections.ArrayList GetPlaceList() {
        return m_arrayPlace;
    }

    /// <summary>
    /// Builds a new list of the places whose catalogue type maps to eType through
    /// PFXmlItem.GetPlacementType; places with unknown item ids are skipped.
    /// </summary>
    public System.Collections.ArrayList GetPlaceList(E_PLACEMENT_TYPE eType) {
        System.Collections.ArrayList aResult = new System.Collections.ArrayList();

        S_Place stPlace;
        S_ItemXML stItem;
        for (int i = 0; i < m_arrayPlace.Count; ++i) {
            stPlace = (S_Place)m_arrayPlace[i];
            if (!PFXmlMgr.Inst.m_xmlItem.GetItem(stPlace.nId, out stItem)) {
                continue;
            }

            if (eType == PFXmlItem.GetPlacementType(stItem.eType)) {
                aResult.Add(m_arrayPlace[i]);
            }
        }

        return aResult;
    }

    /// <summary>
    /// Returns a point two cells beyond the door. A door with x above 0 steps back in y, otherwise
    /// it steps back in x: door (5,0) gives (5,-2) and door (0,3) gives (-2,3).
    /// </summary>
    public Vector2 GetSelDoor() {
        Vector2 v2SelDoor = m_ptSelDoor;
        if (0 < m_ptSelDoor.x) {
            v2SelDoor.y -= 2;
        } else {
            v2SelDoor.x -= 2;
        }

        return v2SelDoor;
    }

    /// <summary>
    /// Returns 0 both for an empty inventory and for an id that is not held.
    /// </summary>
    public int FindInvenItemAmount(int nItemID)
    {
        if (0 < m_listInven.Count)
        {
            int search = m_listInven.BinarySearch(new S_Inven(nItemID), new CompInven());

            if (0 <= search)
            {
                return(m_listInven[search].vcAmount.value);
            }
        }

        return(0);
    }

    public int FindRandomTableIndex() {
        if (m_listTable.Count == 0) {
            return -1;
        }

        // Random.Range with integer bounds excludes the upper bound, so every table index in the
        // list can be drawn.
        int nTableIdx = Random.Range(0, m_listTable.Count);
        S_Table stTable = m_listTable[nTableIdx];

        return stTable.nItemIndex;
    }

    public S_Table FindTable(int nItemIndex) {
        int nFind = m_listTable.BinarySearch(new S_Table(nItemIndex), new CompTable());
        if (0 <= nFind) {
            return m_listTable[nFind];
        }

        return null;
    }

	public S_Chair FindChair(int nItemIndex)
	{
		int nFind = m_listChair.BinarySearch(new S_Chair(nItemIndex), new CompChair());
		if (0 <= nFind)
		{
			return m_listChair[nFind];
		}

		return null;
	}

    /// <summary>
    /// Collects the tables where at least one linked chair holds a guest in Order, WaitFood or Eat
    /// state, then picks one at random. nGuestIndex is set to the first chair on that table that
    /// has any NPC reserved, which need not be the guest that qualified the table. When no table
    /// qualifies, it returns -1 and nGuestIndex stays -1.
    /// </summary>
    public int FindRandomGuestTable(out int nGuestIndex) {
        List<int> listTable = new List<int>();
        nGuestIndex = -1;
        
        for (int i = 0; i < m_listTable.Count; ++i) {
            if (null == m_listTable[i].arrayChair) {
                continue;
            }

            foreach (int ni in m_listTable[i].arrayChair) {
                int nFind = m_listChair.BinarySearch(new S_Chair(ni), new CompChair());
                if (0 <= nFind) {
                    S_Chair sChair = m_listChair[nFind];
                    if (sChair.nNPCIndex != -1) {
                        PFObjectNPCGuest objectGuest = PFMgr.Inst.m_NPC.FindGuest(sChair.nNPCIndex);
                        if (null != objectGuest) {
                            if (objectGuest.state == PFObjectNPCGuest.E_STATE.Order ||
                                objectGuest.state == PFObjectNPCGuest.E_STATE.WaitFood ||
                                objectGuest.state == PFObjectNPCGuest.E_STATE.Eat) {
                                listTable.Add(i);
                                // Stops at the first qualifying chair so each table is listed
                                // once.
                                break;
                            }
                        }
                    }
                }
            }

        }

        int nTableIndex = -1;
        if (0 < listTable.Count) {
            int nFindIndex = Random.Range(0, listTable.Count);
            foreach (int ni in m_listTable[listTable[nFindIndex]].arrayChair) {
                int nFind = m_listChair.BinarySearch(new S_Chair(ni), new CompChair());
                if (0 <= nFind) {
                    S_Chair sChair = m_listChair[nFind];
                    if (sChair.nNPCIndex != -1) {
                        nGuestIndex = sChair.nNPCIndex;
                        break;
                    }
                }
            }

            nTableIndex = m_listTable[listTable[nFindIndex]].nItemIndex;
        }

        listTable.Clear();
        listTable = null;

        return nTableIndex;
    }

    /// <summary>
    /// Linear scan that returns the first placed entry with item id nID, in item index order;
    /// otherwise a default entry and false.
    /// </summary>
    public bool FindID(int nID, out S_Place stPlace) {
        foreach (S_Place each in m_arrayPlace) {
            if (each.nId == nID) {
                stPlace = each;
                return true;
            }
        }

        stPlace = new S_Place();
        return false;
    }

	/// <summary>
	/// Returns the first placed entry whose catalogue item matches both the item type and the food
	/// type.
	/// </summary>
	public bool FindType(E_ITEM_TYPE eItem, E_FOOD_TYPE eFood, out S_Place stPlace)
	{
		S_ItemXML stItem;
        foreach (S_Place each in m_arrayPlace) {
            if (PFXmlMgr.Inst.m_xmlItem.GetItem(each.nId, out stItem) && stItem.eType == eItem && stItem.eFoodType == eFood) {
                stPlace = each;
                return true;
            }
        }

        stPlace = new S_Place();
        return false;
	}

    /// <summary>
    /// Returns a map object to focus on, trying in order: the furniture at the anchor cell of the
    /// first listed table that has a place entry, then the first non-null furniture slot, then the
    /// first wall decoration, else null. The anchor cell is the position plus nPosInfo split into x
    /// = nPosInfo % 4 and y = nPosInfo / 4, so nPosInfo 6 gives offset (2,1).
    /// </summary>
    public GameObject FindGameObject() {
        foreach (S_Table each in m_listTable) {
            int search = m_arrayPlace.BinarySearch(new S_Place(each.nItemIndex), new CompPlace());
            if (0 <= search) {
                S_Place stData = (S_Place)m_arrayPlace[search];
                int nTmpX = stData.nPosInfo % 4;
                int nTmpY = stData.nPosInfo / 4;
                int nIndex = EVDAZOIsoMetric.GetSel2TileIdx(stData.nX + nTmpX, stData.nY + nTmpY, PFConfig.m_nMapWidthSize);
                if (0 <= nIndex && EVDAZOMap.Inst.furniture.Length > nIndex) {
                    return EVDAZOMap.Inst.furniture[nIndex].gameObject;
                }
            }
        }

        for (int i = 0; i < EVDAZOMap.Inst.furniture.Length; ++i) {
            if (null != EVDAZOMap.Inst.furniture[i]) {
                return EVDAZOMap.Inst.furniture[i].gameObject;
            }
        }

        for (int i = 0; i < EVDAZOMap.Inst.wallDeco.Length; ++i) {
            if (null != EVDAZOMap.Inst.wallDeco[i]) {
                return EVDAZOMap.Inst.wallDeco[i].gameObject;
            }
        }

        return null;
    }

    /// <summary>
    /// Reserves a seat at the given table by writing nNPCIndex into the first chair that is in
    /// Default state and unreserved, and returns that chair's index with its path. Returns -1 when
    /// the table is unknown, shows food, has no chairs, is too small for a group (nGroupIndex other
    /// than 0 needs at least two chairs), or has no free chair. A linked index missing from
    /// m_listChair also ends the search with -1.
    /// </summary>
    public int GetEnableChair(int nTableIndex, int nNPCIndex, int nGroupIndex, bool IsMain, out List<Vector2> listPath) {
        listPath = null;

        if (null == m_listChair) {
            return -1;
        }

        int nFind = m_listTable.BinarySearch(new S_Table(nTableIndex), new CompTable());
        if (0 > nFind) {
            return -1;
        }

        S_Table stData = m_listTable[nFind];
        if (null != stData.m_objectFood && stData.m_objectFood.gameObject.activeSelf) {
            return -1;
        }

        if (null == stData.arrayChair || stData.arrayChair.Count == 0) {
            return -1;
        }

        if (nGroupIndex != 0 && 2 > stData.arrayChair.Count) {
            return -1;
        }

        foreach (int nIndex in stData.arrayChair) {
            nFind = m_listChair.BinarySearch(new S_Chair(nIndex), new CompChair());
            if (0 > nFind) {
                return - 1;
            }

            S_Chair stChair = m_listChair[nFind];
            if (stChair.eState == E_CHAIR_STATE.Default && stChair.nNPCIndex == -1) {
                stChair.nNPCIndex = nNPCIndex;
                listPath = stChair.listPath;
                return stChair.nItemIndex;
            }
        }

        return -1;
    }

    /// <summary>
    /// Returns the first table, in item index order, that fits. A group needs at least two chairs,
    /// no food may be showing, and every linked chair must be unreserved and not WayNo. Tables with
    /// a null chair list are skipped.
    /// </summary>
    public int GetEnableTableIndex(int nGroupIndex) {
        if (null == m_listTable) {
            return -1;
        }

        foreach (S_Table data in m_listTable) {
            if (null == data.arrayChair) {
                continue;
            }

            if (nGroupIndex != 0 && 2 > data.arrayChair.Count) {
                continue;
            }

            if (null != data.m_objectFood && data.m_objectFood.gameObject.activeSelf) {
                continue;
            }

            bool IsEnable = true;
            foreach (int nIndex in data.arrayChair) {
                int nFind = m_listChair.BinarySearch(new S_Chair(nIndex), new CompChair());
                if (nFind < 0) {
                    return -1;
                }
                S_Chair stChair = m_listChair[nFind];
                if (stChair.nNPCIndex != -1 || stChair.eState == E_CHAIR_STATE.WayNo) {
                    IsEnable = false;
                }
            }

            if (true == IsEnable) {
                return data.nItemIndex;
            }
        }

        return -1;
    }

    /// <summary>
    /// Counts the tables with at least one linked chair, whether free or taken.
    /// </summary>
    public int GetEnableTableCount() {
        int nEnableCount = 0;
        foreach (S_Table data in m_listTable) {
            if (null != data.arrayChair && 0 < data.arrayChair.Count) {
                ++nEnableCount;
            }
        }

        return nEnableCount;
    }

    /// <summary>
    /// Reserves the first free Default chair at the table for nNPCIndex and returns it with its
    /// path, without the food and chair count checks of GetEnableChair.
    /// </summary>
    public int SetGroupChair(int nTableIndex, int nNPCIndex, out List<Vector2> listPath) {
        listPath = null;

        int nFind = m_listTable.BinarySearch(new S_Table(nTableIndex), new CompTable());
        if (0 > nFind) {
            return -1;
        }

        S_Table stData = m_listTable[nFind];
        foreach (int nIndex in stData.arrayChair) {
            nFind = m_listChair.BinarySearch(new S_Chair(nIndex), new CompChair());
            if (0 > nFind) {
                return - 1;
            }

            S_Chair stChair = m_listChair[nFind];
            if (stChair.eState == E_CHAIR_STATE.Default && stChair.nNPCIndex == -1) {
                stChair.nNPCIndex = nNPCIndex;
                listPath = stChair.listPath;
                return stChair.nItemIndex;
            }
        }

        return -1;
    }

    /// <summary>
    /// Returns the cached door-to-chair path, or null when the chair is unknown or no route was
    /// found; the list is the one held by the chair record.
    /// </summary>
    public List<Vector2> GetChairPath(int nItemIndex) {
        if (null == m_listChair) {
            return null;
        }

        int nFind = m_listChair.BinarySearch(new S_Chair(nItemIndex), new CompChair());
        if (0 <= nFind) {
            S_Chair stData = m_listChair[nFind];
            return stData.listPath;
        }
        return null;
    }

    /// <summary>
    /// Clears only the reservation so the chair counts as free again; the chair state is not
    /// touched.
    /// </summary>
    public void ResetEnableChair(int nItemIndex) {
        if (null == m_listChair) {
            return;
        }

        int nFind = m_listChair.BinarySearch(new S_Chair(nItemIndex), new CompChair());
        if (0 <= nFind) {
            S_Chair stData = m_listChair[nFind];
            stData.nNPCIndex = -1;
        }
    }

    /// <summary>
    /// When at least one unit of nId is held, it allocates and returns a new item index through
    /// GetIndex, otherwise -1. The inventory count is not changed here; MoveInvenToPlace takes the
    /// unit off when the item is placed.
    /// </summary>
    public int PopInvenItem(int nId) {
        int nIndex = m_listInven.BinarySearch(new S_Inven(nId), new CompInven());
        if (0 <= nIndex) {
            if (1 <= m_listInven[nIndex].vcAmount.value) {
                return GetIndex();
            }
        }

        return -1;
    }

    /// <summary>
    /// Returns the item index of the first place of type eType whose anchor cell (position plus
    /// nPosInfo offset) equals (nX,nY), or -1; negative coordinates never match.
    /// </summary>
    public int SearchPlaceType(E_ITEM_TYPE eType, int nX, int nY) {
        S_ItemXML stItem;
        foreach (S_Place stData in m_arrayPlace) {
            int nTmpX = stData.nPosInfo % 4;
            int nTmpY = stData.nPosInfo / 4;
            if (0 <= nX && 0 <= nY && stData.nX + nTmpX == nX && stData.nY + nTmpY == nY) {
                if (PFXmlMgr.Inst.m_xmlItem.GetItem(stData.nId, out stItem) && eType == stItem.eType) {
                    return stData.nItemIndex;
                }
            }
        }

        return -1;
    }

    /// <summary>
    /// Copies out the entry for nItemIndex; on a miss stOut is a default S_Place and the result is
    /// false.
    /// </summary>
    public bool GetPlaceData(int nItemIndex, out S_Place stOut) {
        S_Place stResult;

        int nIndex = m_arrayPlace.BinarySearch(new S_Place(nItemIndex), new CompPlace());
        if (0 <= nIndex) {
            stResult = (S_Place)m_arrayPlace[nIndex];
        } else {
            stResult = new S_Place();
        }

        stOut = stResult;
        return 0 <= nIndex;
    }

    /// <summary>
    /// Applies a moved or rotated entry; nothing happens when nItemIndex is not placed or when
    /// position and direction are unchanged. For known items the old footprint is cleared before
    /// the new one is stamped, so cells shared by both still end up holding the item. The map
    /// object is then moved from the old anchor cell to the new one. Floor and wall entries only
    /// change the stored data. Afterwards the list is re-sorted, a door updates the door cell,
    /// other items re-run the path check, and the link quest is logged.
    /// </summary>
    public void ModifyPlaceData(int nItemIndex, S_Place stData) {
        int nIndex = m_arrayPlace.BinarySearch(new S_Place(nItemIndex), new CompPlace());
        if (0 <= nIndex) {
            S_Place stMap = (S_Place)m_arrayPlace[nIndex];
            if (stMap.nX != stData.nX || stMap.nY != stData.nY || stMap.nDir != stData.nDir) {
                S_ItemXML stItem;
                if (PFXmlMgr.Inst.m_xmlItem.GetItem(stMap.nId, out stItem)) {
                    int nTmpX = stMap.nPosInfo % 4;
                    int nTmpY = stMap.nPosInfo / 4;
                    int nCalX = stData.nPosInfo % 4;
                    int nCalY = stData.nPosInfo / 4;
                    switch (stItem.eType) {
                        case E_ITEM_TYPE.Floor:
                        case E_ITEM_TYPE.Wall:
                            break;
                        case E_ITEM_TYPE.Door:
                        case E_ITEM_TYPE.WallDeco:
                            SetCollision(stItem.eType, stMap.nItemIndex, stMap.nX, stMap.nY, stMap.strCrashPos, false);
                            SetCollision(stItem.eType, stData.nItemIndex, stData.nX, stData.nY, stData.strCrashPos, true);
                            // MoveWallDeco is told whether the moved object is a door.
                            EVDAZOMap.Inst.MoveWallDeco(stData.nX + nCalX, stData.nY + nCalY, stMap.nX + nTmpX, stMap.nY + nTmpY, E_ITEM_TYPE.Door == stItem.eType ? true : false);
                            break;
                        case E_ITEM_TYPE.Roof:
                            SetCollision(stItem.eType, stMap.nItemIndex, stMap.nX, stMap.nY, stMap.strCrashPos, false);
                            SetCollision(stItem.eType, stData.nItemIndex, stData.nX, stData.nY, stData.strCrashPos, true);
                            EVDAZOMap.Inst.MoveRoof(stData.nX + nCalX, stData.nY + nCalY, stMap.nX + nTmpX, stMap.nY + nTmpY);
                            break;
                        default:
                            SetCollision(stItem.eType, stMap.nItemIndex, stMap.nX, stMap.nY, stMap.strCrashPos, false);
                            SetCollision(stItem.eType, stData.nItemIndex, stData.nX, stData.nY, stData.strCrashPos, true);
                            EVDAZOMap.Inst.MoveFurniture(stData.nX + nCalX, stData.nY + nCalY, stMap.nX + nTmpX, stMap.nY + nTmpY);
                            break;
                    }
                }

                m_arrayPlace[nIndex] = stData;
                m_arrayPlace.Sort(new CompPlace());
                if (false == _GetDoorPos(stData, true)) {
                    _CheckPath(stData);
                }

                _Log(stData);
            }
        }
    }

    /// <summary>
    /// Relinks every placed chair to an adjacent table, which recomputes that chair's path from the
    /// current door, then rebuilds all status records. Chairs that face no table end in TableNo
    /// with an emptied path.
    /// </summary>
    public void GeneratePath() {
        if (null != m_listChair) {
            S_Place stData;
            for (int i = 0; i < m_listChair.Count; ++i) {
                if (GetPlaceData(m_listChair[i].nItemIndex, out stData)) {
                    _LinkFurniture(stData);
                }
            }
        }

        _UpdatePathState();
    }

	/// <summary>
	/// Reuses the last freed index when there is one, otherwise advances the counter. With m_nIndex
	/// 7 and free list [4,5,6], successive calls return 6, 5, 4 and then 8.
	/// </summary>
	public int GetIndex()
	{
        if (0 < m_listIndexFree.Count)
        {
            int i = m_listIndexFree.Count - 1;
            int nIndex = m_listIndexFree[i];
            m_listIndexFree.RemoveAt(i);
            return nIndex;
        }

        return ++m_nIndex;
    }

	/// <summary>
	/// Item id 0 counts as held without a lookup; any other id needs an inventory entry, whatever
	/// its count.
	/// </summary>
	public bool IsHaveItem(int nItemID)
	{
		if (0 == nItemID) {
			return true;
		}

		int search = m_listInven.BinarySearch(new S_Inven(nItemID), new CompInven());
		if (0 <= search) {
			return true;
		}

		return false;
	}

    /// <summary>
    /// True when nItemIndex is already used by a placed entry.
    /// </summary>
    public bool IsDuplicationIndex(int nItemIndex) {
        int search = m_arrayPlace.BinarySearch(new S_Place(nItemIndex), new CompPlace());
        if (0 <= search) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the number of linked chairs, or -1 for an unknown table.
    /// </summary>
    public int GetTableChairCnt(int nTableIndex)
    {
        int nIndex = m_listTable.BinarySearch(new S_Table(nTableIndex), new CompTable());

        if (0 <= nIndex)
        {
            S_Table stMap = m_listTable[nIndex];
            return stMap.arrayChair.Count;
        }

        return -1;
    }

    // 가구 매핑
    public GameObject AddMap(ref S_Place stPlace, ref S_ItemXML stItem, bool IsReg) {
        string strFilePath = PFXmlItem.GetPath(stItem.eType);

        int nTmpX = stPlace.nPosInfo % 4;
        int nTmpY = stPlace.nPosInfo / 4;
        GameObject objectAlloc = null;

        string strPath = @"Texture/" + strFilePath;
        switch (stItem.eType) {
            case E_ITEM_TYPE.Floor:
                EVDAZOTexturePool.Inst.Add(stItem.strPackage, strPath, stPlace.nId.ToString(), 0, TextureFormat.ARGB32);

                objectAlloc = EVDAZOMap.Inst.AddFloor(stItem.strPackage, stPlace.nItemIndex, strFilePath, stPlace.nId.ToString(), stPlace.nX, stPlace.nY, IsReg);
                break;
            case E_ITEM_TYPE.Wall:
                EVDAZOTexturePool.Inst.Add(stItem.strPackage, strPath, stPlace.nId.ToString(), 0, TextureFormat.ARGB32);
                if (0 != stItem.dwMaskID) {
                    EVDAZOTexturePool.Inst.Add(stItem.strPackage, strPath, stItem.dwMaskID.ToString(), 0, TextureFormat.Alpha8);
                }

                objectAlloc = EVDAZOMap.Inst.AddWall(stItem.strPackage, stPlace.nItemIndex, stItem.dwMaskID, strFilePath, stPlace.nId.ToString(), stPlace.nX, stPlace.nY, IsReg);
                break;
            case E_ITEM_TYPE.Door:
                // The door mask name rounds the id down to a multiple of ten, so ids 1230 to 1239
                // share "M_1230".
                string strMaskID = "M_" + (stPlace.nId / 10 * 10).ToString();
                EVDAZOTexturePool.Inst.Add(stItem.strPackage, strPath, stPlace.nId.ToString(), 0, TextureFormat.ARGB32);
                EVDAZOTexturePool.Inst.Add(stItem.strPackage, @"Texture/Mask", strMaskID, 0, TextureFormat.Alpha8);

                objectAlloc = EVDAZOMap.Inst.AddWallDeco(stItem.strPackage,
                                                        stPlace.nItemIndex,
                                                        stItem.dwMaskID,
                                                        strFilePath,
                                                        stPlace.nId.ToString(),
                                                        strMaskID,
                                                        stPlace.nX + nTmpX,
                                                        stPlace.nY + nTmpY,
                                                        EVDAZOMap.E_MASK_WALLDECO.Door,
                                                        (0 == stItem.dwMaskID) ? null : stItem.dwMaskID.ToString(),
                                                        IsReg);
                break;
            case E_ITEM_TYPE.WallDeco:
                EVDAZOTexturePool.Inst.Add(stItem.strPackage, strPath, stPlace.nId.ToString(), 0, TextureFormat.ARGB32);

                objectAlloc = EVDAZOMap.Inst.AddWallDeco(stItem.strPackage,
                                                        stPlace.nItemIndex,
                                                        stItem.dwMaskID,
                                                        strFilePath,
                                                        stPlace.nId.ToString(),
                                                        string.Empty,
                                                        stPlace.nX + nTmpX,
                                                        stPlace.nY + nTmpY,
                                                        EVDAZOMap.E_MASK_WALLDECO.Window,
                                                        (0 == stItem.dwMaskID) ? null : stItem.dwMaskID.ToString(),
                                                        IsReg);
                // Wall decorations and roofs also register their created object with the pool;
                // DeleteTexPool releases it through the same object.
                EVDAZOTexturePool.Inst.Add(stItem.strPackage, strPath, objectAlloc, 0);
                break;
            case E_ITEM_TYPE.Roof:
                EVDAZOTexturePool.Inst.Add(stItem.strPackage, strPath, stPlace.nId.ToString(), 0, TextureFormat.ARGB32);

                objectAlloc = EVDAZOMap.Inst.AddRoof(stItem.strPackage, stPlace.nItemIndex, strFilePath, stPlace.nId.ToString(), stPlace.nX + nTmpX, stPlace.nY + nTmpY, IsReg);
                EVDAZOTexturePool.Inst.Add(stItem.strPackage, strPath, objectAlloc, 0);
                break;
            
            case E_ITEM_TYPE.OutdoorWall:
            case E_ITEM_TYPE.OutdoorFloor:
            case E_ITEM_TYPE.OutdoorPlantPot:
            case E_ITEM_TYPE.OutdoorDeco:
            case E_ITEM_TYPE.OutdoorFence:
            case E_ITEM_TYPE.IndoorWall:
            case E_ITEM_TYPE.IndoorFloor:
                objectAlloc = EVDAZOMap.Inst.AddObject2st(stItem.strPackage,
                                                         stPlace.nItemIndex,
                                                         GetItemType2PanelType(stItem.eType),
                                                         GetItemType2IndexType(stItem.eType),
                                                         strFilePath,
                                                         stPlace.nId.ToString(),
                                                         IsReg);

                if (E_ITEM_TYPE.OutdoorPlantPot == stItem.eType) {
                    // Plant pots load two extra frame textures and then ask the plant manager to
                    // refresh its pots.
                    EVDAZOTexturePool.Inst.Add(stItem.strPackage, strPath, stPlace.nId.ToString() + "_0_0", (int)PFConfig.E_ANIMATOR_STATE.UV_STATE1, TextureFormat.ARGB32);
                    EVDAZOTexturePool.Inst.Add(stItem.strPackage, strPath, stPlace.nId.ToString() + "_1_0", (int)PFConfig.E_ANIMATOR_STATE.UV_STATE1, TextureFormat.ARGB32);
                    PFMgr.Inst.m_Plant.UpdatePlantPot();
                }
                else {
     
					// Every other panel object has collision switched off on each layer widget
					// beneath it.
					EVDAZOLayerWidget[] layers = objectAlloc.GetComponentsInChildren<EVDAZOLayerWidget>();
					foreach(EVDAZOLayerWidget layer in layers)
					{
						layer.collision = false;
					}
                }
                // OutdoorWall objects are registered under UV_STATE2 and the other panel types
                // under UV_STATE1.
                EVDAZOTexturePool.Inst.Add(stItem.strPackage, strPath, objectAlloc, E_ITEM_TYPE.OutdoorWall == stItem.eType ? (int)PFConfig.E_ANIMATOR_STATE.UV_STATE2 : (int)PFConfig.E_ANIMATOR_STATE.UV_STATE1);
                break;
            
            case E_ITEM_TYPE.Plant:
                break;
            default:
                if (E_ITEM_TYPE.Chair == stItem.eType) {
                    EVDAZOAtlas objectAtlas = null;
                    // Chairs load two frame textures and an optional mask, then register the atlas
                    // of the first frame under the item id.
                    objectAtlas = EVDAZOTexturePool.Inst.Add(stItem.strPackage, strPath, stPlace.nId.ToString() + "_0_000", (int)PFConfig.E_ANIMATOR_STATE.DEFAULT, TextureFormat.ARGB32);
                    EVDAZOTexturePool.Inst.Add(stItem.strPackage, strPath, stPlace.nId.ToString() + "_1_000", (int)PFConfig.E_ANIMATOR_STATE.DEFAULT, TextureFormat.ARGB32);
                    if (0 != stItem.dwMaskID) {
                        EVDAZOTexturePool.Inst.Add(stItem.strPackage, strPath, stItem.dwMaskID.ToString(), (int)PFConfig.E_ANIMATOR_STATE.DEFAULT, TextureFormat.Alpha8);
                    }
                    EVDAZOTexturePool.Inst.AddAtlas(stPlace.nId.ToString(), objectAtlas);
                } else {
                    EVDAZOTexturePool.Inst.Add(stItem.strPackage, strPath, stPlace.nId.ToString(), (int)PFConfig.E_ANIMATOR_STATE.DEFAULT, TextureFormat.ARGB32);
                }

                objectAlloc = EVDAZOMap.Inst.AddFurniture(stItem.strPackage, stPlace.nItemIndex, strFilePath, stPlace.nId.ToString(), stPlace.nX + nTmpX, stPlace.nY + nTmpY, stPlace.nDir, IsReg);
                // Floor decorations and tools also register their created object with the pool.
                if (E_ITEM_TYPE.FloorDeco == stItem.eType || E_ITEM_TYPE.Tool == stItem.eType) {
                    EVDAZOTexturePool.Inst.Add(stItem.strPackage, strPath, objectAlloc, (int)PFConfig.E_ANIMATOR_STATE.DEFAULT);
                }
                break;
        }

        if (E_PLACEMENT_TYPE.Object == PFXmlItem.GetPlacementType(stItem.eType) && null != objectAlloc) {
            EVDAZOLayerWidget controlLayerWidget = objectAlloc.GetComponent<EVDAZOLayerWidget>();
            if (null != controlLayerWidget) {
                controlLayerWidget.SetBlockPos(stPlace.strCrashPos);
            }
        }

        return objectAlloc;
    }

    /// <summary>
    /// Releases what AddMap loaded for the same item type, keyed by the catalogue id. go is passed
    /// to the pool for wall decorations, roofs, floor decorations and the outdoor and indoor panel
    /// types; Plant releases nothing.
    /// </summary>
    public void DeleteTexPool(GameObject go, S_ItemXML stItem) {
        switch (stItem.eType) {
            case E_ITEM_TYPE.Floor:
                EVDAZOTexturePool.Inst.Delete(stItem.dwItemID.ToString());
                break;
            case E_ITEM_TYPE.Wall:
                EVDAZOTexturePool.Inst.Delete(stItem.dwItemID.ToString());
                break;
            case E_ITEM_TYPE.Door:
            case E_ITEM_TYPE.WallDeco:
                EVDAZOTexturePool.Inst.Delete(stItem.dwItemID.ToString());
                if (E_ITEM_TYPE.WallDeco == stItem.eType) {
                    EVDAZOTexturePool.Inst.Delete(go);
                }
                break;
            case E_ITEM_TYPE.Roof:
                EVDAZOTexturePool.Inst.Delete(stItem.dwItemID.ToString());
                EVDAZOTexturePool.Inst.Delete(go);
                break;
            case E_ITEM_TYPE.OutdoorWall:
            case E_ITEM_TYPE.OutdoorFloor:
            case E_ITEM_TYPE.OutdoorPlantPot:
            case E_ITEM_TYPE.OutdoorDeco:
            case E_ITEM_TYPE.OutdoorFence:
            case E_ITEM_TYPE.IndoorWall:
            case E_ITEM_TYPE.IndoorFloor:
                if (E_ITEM_TYPE.OutdoorPlantPot == stItem.eType) {
                    EVDAZOTexturePool.Inst.Delete(stItem.dwItemID.ToString() + "_0_0");
                    EVDAZOTexturePool.Inst.Delete(stItem.dwItemID.ToString() + "_1_0");
                }
                EVDAZOTexturePool.Inst.Delete(go, true);
                break;
            case E_ITEM_TYPE.Plant:
                break;
            default:
                if (E_ITEM_TYPE.Chair == stItem.eType) {
                    EVDAZOTexturePool.Inst.Delete(stItem.dwItemID.ToString() + "_0_000");
                    EVDAZOTexturePool.Inst.Delete(stItem.dwItemID.ToString() + "_1_000");
                    if (0 != stItem.dwMaskID) {
                        EVDAZOTexturePool.Inst.Delete(stItem.dwMaskID.ToString());
                    }
                } else {
                    EVDAZOTexturePool.Inst.Delete(stItem.dwItemID.ToString());
                    if (E_ITEM_TYPE.FloorDeco == stItem.eType) {
                        EVDAZOTexturePool.Inst.Delete(go);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Maps an item type to its map panel. Chair, table, tool, floor decoration and food table
    /// share Furniture; Plant, OutdoorDeco and OutdoorFence share Object2st; any type not listed
    /// goes to User.
    /// </summary>
    public static EVDAZOMap.E_PANEL GetItemType2PanelType(E_ITEM_TYPE eItem) {
        switch (eItem) {
            case E_ITEM_TYPE.Chair:
            case E_ITEM_TYPE.Table:
			case E_ITEM_TYPE.Tool:
			case E_ITEM_TYPE.FloorDeco:
			case E_ITEM_TYPE.FoodTable:
                     return EVDAZOMap.E_PANEL.Furniture;
            
            case E_ITEM_TYPE.Roof:
                     return EVDAZOMap.E_PANEL.Roof;
            
            case E_ITEM_TYPE.Floor:
                     return EVDAZOMap.E_PANEL.Floor;
            
            case E_ITEM_TYPE.Wall:
                     return EVDAZOMap.E_PANEL.Wall;
            
            case E_ITEM_TYPE.Door:
            case E_ITEM_TYPE.WallDeco:
                     return EVDAZOMap.E_PANEL.WallDeco;
			
			case E_ITEM_TYPE.OutdoorWall:
                     return EVDAZOMap.E_PANEL.OutdoorWall;
            
            case E_ITEM_TYPE.OutdoorFloor:
                     return EVDAZOMap.E_PANEL.OutdoorFloor;
            
            case E_ITEM_TYPE.OutdoorPlantPot:
                     return EVDAZOMap.E_PANEL.PlantPot;
            
            case E_ITEM_TYPE.Plant:
                     return EVDAZOMap.E_PANEL.Object2st;
            
            case E_ITEM_TYPE.OutdoorDeco:
                     return EVDAZOMap.E_PANEL.Object2st;
            
            case E_ITEM_TYPE.OutdoorFence:
                     return EVDAZOMap.E_PANEL.Object2st;
            
            case E_ITEM_TYPE.IndoorWall:
				return EVDAZOMap.E_PANEL.IndoorWall;
            
            case E_ITEM_TYPE.IndoorFloor:
				return EVDAZOMap.E_PANEL.IndoorFloor;

			default:
				return EVDAZOMap.E_PANEL.User;
        }
    }

    /// <summary>
    /// Mapping to E_INDEX_INTERIOR slots that parallels the panel mapping, with Total for types not
    /// listed; AddMap passes both for panel objects, so the two switches must cover the same types.
    /// </summary>
    public static int GetItemType2IndexType(E_ITEM_TYPE eItem) {
        switch (eItem) {
            case E_ITEM_TYPE.Chair:
            case E_ITEM_TYPE.Table:
			case E_ITEM_TYPE.Tool:
			case E_ITEM_TYPE.FloorDeco:
			case E_ITEM_TYPE.FoodTable:
                     return (int)E_INDEX_INTERIOR.Furniture;
            
            case E_ITEM_TYPE.Roof:
                     return (int)E_INDEX_INTERIOR.Roof;
            
            case E_ITEM_TYPE.Floor:
                     return (int)E_INDEX_INTERIOR.Floor;
            
            case E_ITEM_TYPE.Wall:
                     return (int)E_INDEX_INTERIOR.Wall;
            
            case E_ITEM_TYPE.Door:
            case E_ITEM_TYPE.WallDeco:
                     return (int)E_INDEX_INTERIOR.WallDeco;
			
			case E_ITEM_TYPE.OutdoorWall:
                     return (int)E_INDEX_INTERIOR.OutWall;
            
            case E_ITEM_TYPE.OutdoorFloor:
                     return (int)E_INDEX_INTERIOR.OutFloor;
            
            case E_ITEM_TYPE.OutdoorPlantPot:
                     return (int)E_INDEX_INTERIOR.PlantPot;
            
            case E_ITEM_TYPE.Plant:
                     return (int)E_INDEX_INTERIOR.Plant;
            
            case E_ITEM_TYPE.OutdoorDeco:
                     return (int)E_INDEX_INTERIOR.OutDeco;
            
            case E_ITEM_TYPE.OutdoorFence:
                     return (int)E_INDEX_INTERIOR.Fence;
            
            case E_ITEM_TYPE.IndoorWall:
                     return (int)E_INDEX_INTERIOR.InWall;

            case E_ITEM_TYPE.IndoorFloor:
                     return (int)E_INDEX_INTERIOR.InFloor;

			default:
				return (int)E_INDEX_INTERIOR.Total;
        }
    }

    #region Private Function

    /// <summary>
    /// Maps one place entry. Any existing object for the entry is removed first, so mapping again
    /// at the same spot leaves no stale object or grid cells. Object placement types then stamp
    /// their footprint and may gain a tool component. Food tables and pizza, pasta, salad and drink
    /// tools are registered with their managers by item index. Returns null for unknown item ids.
    /// </summary>
    private GameObject _AddMap(ref S_Place stPlace) {
        S_ItemXML stItem;
        if (!PFXmlMgr.Inst.m_xmlItem.GetItem(stPlace.nId, out stItem)) {
            return null;
        }

        _RemoveMap(stPlace);

        GameObject objectAlloc = AddMap(ref stPlace, ref stItem, true);
        if (E_PLACEMENT_TYPE.Object == PFXmlItem.GetPlacementType(stItem.eType)) {
            SetCollision(stItem.eType, stPlace.nItemIndex, stPlace.nX, stPlace.nY, stPlace.strCrashPos, true);

            _SetTool(stItem.dwItemID, stPlace.nItemIndex, objectAlloc);
        }

        switch (stItem.eType) {
            case E_ITEM_TYPE.FoodTable:
                    PFMgr.Inst.m_FoodTable.AddPlacement(stPlace.nItemIndex);
                break;

            case E_ITEM_TYPE.Tool:
                    switch (stItem.eFoodType) {
                        case E_FOOD_TYPE.E_FOOD_PIZZA:
                        case E_FOOD_TYPE.E_FOOD_PASTA:
                            PFMgr.Inst.m_MainFood.AddPlacement(stItem.eFoodType, stPlace.nItemIndex);
                            break;
						case E_FOOD_TYPE.E_FOOD_SALAD:
							PFMgr.Inst.m_DailyFood.AddPlacement(stPlace.nItemIndex);
							break;
						case E_FOOD_TYPE.E_FOOD_DRINK:
							PFMgr.Inst.m_VM.AddPlacement(stPlace.nItemIndex);
							break;
                    }
                break;
        }

        return objectAlloc;
    }

    /// <summary>
    /// Undoes _AddMap for an entry. It removes the wall decoration, roof or furniture object at the
    /// anchor cell, unregisters food tables and tools, and clears the footprint for every type
    /// except floor and wall. Textures are released only when the map reports that an object was
    /// actually deleted, and no object is passed to DeleteTexPool then. Panel and plant types keep
    /// their objects here.
    /// </summary>
    private void _RemoveMap(S_Place stPlace) {
        S_ItemXML stItem;
        if (!PFXmlMgr.Inst.m_xmlItem.GetItem(stPlace.nId, out stItem)) {
            return;
        }

        int nTmpX = stPlace.nPosInfo % 4;
        int nTmpY = stPlace.nPosInfo / 4;

        bool IsDelete = false;
        switch(stItem.eType) {
            case E_ITEM_TYPE.Floor:
            case E_ITEM_TYPE.Wall:
                break;
            case E_ITEM_TYPE.Door:
            case E_ITEM_TYPE.WallDeco:
                IsDelete = EVDAZOMap.Inst.DeleteWallDeco(stPlace.nX + nTmpX, stPlace.nY + nTmpY);
                break;
            case E_ITEM_TYPE.Roof:
                IsDelete = EVDAZOMap.Inst.DeleteRoof(stPlace.nX + nTmpX, stPlace.nY + nTmpY);
                break;
            case E_ITEM_TYPE.OutdoorWall:
            case E_ITEM_TYPE.OutdoorFloor:
            case E_ITEM_TYPE.OutdoorPlantPot:
            case E_ITEM_TYPE.Plant:
            case E_ITEM_TYPE.OutdoorDeco:
            case E_ITEM_TYPE.OutdoorFence:
            case E_ITEM_TYPE.IndoorWall:
            case E_ITEM_TYPE.IndoorFloor:
                break;
            default:
                IsDelete = EVDAZOMap.Inst.DeleteFurniture(stPlace.nX + nTmpX, stPlace.nY + nTmpY);
                switch(stItem.eType) {
                    case E_ITEM_TYPE.FoodTable:
                            PFMgr.Inst.m_FoodTable.DeletePlacement(stPlace.nItemIndex);
                        break;

                    case E_ITEM_TYPE.Tool:
                            switch (stItem.eFoodType) {
                                case E_FOOD_TYPE.E_FOOD_PIZZA:
                                case E_FOOD_TYPE.E_FOOD_PASTA:
                                    PFMgr.Inst.m_MainFood.DeletePlacement(stItem.eFoodType, stPlace.nItemIndex);
                                    break;
								case E_FOOD_TYPE.E_FOOD_SALAD:
									PFMgr.Inst.m_DailyFood.DeletePlacement(stPlace.nItemIndex);
                                    break;
								case E_FOOD_TYPE.E_FOOD_DRINK:
									PFMgr.Inst.m_VM.DeletePlacement(stPlace.nItemIndex);
                                    break;
                            }
                        break;
                }
                break;
        }

        if (stItem.eType != E_ITEM_TYPE.Floor && stItem.eType != E_ITEM_TYPE.Wall) {
            SetCollision(stItem.eType, stPlace.nItemIndex, stPlace.nX, stPlace.nY, stPlace.strCrashPos, false);
        }

        if (IsDelete) {
            DeleteTexPool(null, stItem);
        }
    }

    /// <summary>
    /// Adds the component that matches a tool's food type, or a food table component, to the newly
    /// created object, each with a fixed id and the item index; a food table is also registered
    /// through AddFoodTable. Does nothing for a null object or an unknown id.
    /// </summary>
    private void _SetTool(int nId, int nItemIndex, GameObject obj) {
        if (null == obj) {
            return;
        }

        S_ItemXML stItem;
        if (PFXmlMgr.Inst.m_xmlItem.GetItem(nId, out stItem)) {
            if (E_ITEM_TYPE.Tool == stItem.eType) {
                switch (stItem.eFoodType) {
                    case E_FOOD_TYPE.E_FOOD_PIZZA:
                        PFObjectMainFood mainFood = obj.AddComponent<PFObjectMainFood>();
                        if (null != mainFood) {
                            mainFood.id = 10;
                            mainFood.index = nItemIndex;
                        }
                        break;

                    case E_FOOD_TYPE.E_FOOD_PASTA:
                        PFObjectMainFood mainFood2 = obj.AddComponent<PFObjectMainFood>();
                        if (null != mainFood2) {
                            mainFood2.id = 11;
                            mainFood2.index = nItemIndex;
                        }
                        break;

					case E_FOOD_TYPE.E_FOOD_SALAD:
						PFObjectDailyFood dailyFood = obj.AddComponent<PFObjectDailyFood>();
						if (null != dailyFood)
						{
							dailyFood.index = nItemIndex;
							dailyFood.id = 40;
						}
						break;

					case E_FOOD_TYPE.E_FOOD_DRINK:
						PFObjectVendingMachine vendingMachine = obj.AddComponent<PFObjectVendingMachine>();
						if (null != vendingMachine)
						{
							vendingMachine.id = 50;
							vendingMachine.index = nItemIndex;
						}
						break;
                }
            } else if (E_ITEM_TYPE.FoodTable == stItem.eType) {
                PFObjectFoodTable fTable = obj.AddComponent<PFObjectFoodTable>();
                if (null != fTable) {
                    fTable.id = 70;
                    fTable.index = nItemIndex;
                }

                PFMgr.Inst.m_FoodTable.AddFoodTable(nItemIndex);
            }
        }
    }

    /// <summary>
    /// Stamps or clears a 16-character footprint over the 4x4 block whose top-left cell is
    /// (nSelX,nSelY). Pattern character (j - nSelX) + (i - nSelY) * 4 covers map cell (j,i), so for
    /// origin (2,3) cell (3,4) reads character 5. Characters '1' and above mark occupied cells.
    /// Stamping writes nItemIndex; clearing writes -1 only where the cell still holds nItemIndex,
    /// so one item never erases another's cell.
    /// </summary>
    public void SetCollision(E_ITEM_TYPE eType, int nItemIndex, int nSelX, int nSelY, string strCollision, bool IsCollision) {
        if (string.IsNullOrEmpty(strCollision)) {
            return;
        }

        byte[] bCollision = System.Text.Encoding.Default.GetBytes(strCollision);

        // Rows and columns outside the configured map are skipped, so part of a footprint can hang
        // off the edge.
        for (int i = nSelY; i < nSelY + 4; ++i) {
            if (0 > i || PFConfig.m_nMapHeightSize <= i) {
                continue;
            }

            for (int j = nSelX; j < nSelX + 4; ++j) {
                if (0 > j || PFConfig.m_nMapWidthSize <= j) {
                    continue;
                }

                int nIndex = j - nSelX + (i - nSelY) * 4;

                switch (eType) {
                    case E_ITEM_TYPE.Door:
                    case E_ITEM_TYPE.WallDeco:
                        // When nSelX is 0 the column offset runs along y with x fixed at 0; when
                        // only nSelY is 0 it runs along x with y fixed at 0. Row i is not used, so
                        // all four pattern rows land on the same slots: origin (0,3) with column
                        // offset 1 maps to wall cell (0,4).
                        int nX = ((0 == nSelX) ? 0 : j);
                        int nY = ((0 != nSelX && 0 == nSelY) ? 0 : nSelY + (j - nSelX));
                        int nArrayIndex = EVDAZOIsoMetric.GetSel2WallIdx(nX, nY, PFConfig.m_nMapWidthSize);
                        if (0 <= nArrayIndex && m_nMapWall.Length > nArrayIndex) {
                            int nPrev = m_nMapWall[nArrayIndex];
                            int nValue = nPrev;
                            if ('1' <= bCollision[nIndex]) {
                                if (IsCollision) {
                                    nValue = nItemIndex;
                                } else if (nValue == nItemIndex) {
                                    nValue = -1;
                                }
                            }

                            if (nPrev != nValue) {
                                m_nMapWall[nArrayIndex] = nValue;
                            }
                        }
                        break;
                    case E_ITEM_TYPE.Roof:
                        // Roof slots are addressed exactly like the wall slots above.
                        int nRoofX = ((0 == nSelX) ? 0 : j);
                        int nRoofY = ((0 != nSelX && 0 == nSelY) ? 0 : nSelY + (j - nSelX));
                        int nRoofArrayIndex = EVDAZOIsoMetric.GetSel2WallIdx(nRoofX, nRoofY, PFConfig.m_nMapWidthSize);
                        if (0 <= nRoofArrayIndex && m_nMapRoof.Length > nRoofArrayIndex) {
                            int nPrev = m_nMapRoof[nRoofArrayIndex];
                            int nValue = nPrev;
                            if ('1' <= bCollision[nIndex]) {
                                if (IsCollision) {
                                    nValue = nItemIndex;
                                } else if (nValue == nItemIndex) {
                                    nValue = -1;
                                }
                            }

                            if (nPrev != nValue) {
                                m_nMapRoof[nRoofArrayIndex] = nValue;
                            }
                        }
                        break;
                    default:
                        int nFloor = m_nMapFloor[j + i * 16];
                        int nPrevFloor = nFloor;
                        if ('1' <= bCollision[nIndex])
                        {
                            if (IsCollision) {
                                nFloor = nItemIndex;
                            } else if (nFloor == nItemIndex) {
                                nFloor = -1;
                            }
                        }

                        if (nPrevFloor != nFloor) {
                            m_nMapFloor[j + i * PFConfig.m_nMapWidthSize] = nFloor;
                            // A '2' cell makes the floor grid record the owner but leaves the
                            // walkability cell at -1, so the item blocks other placements while
                            // paths can still cross it.
                            if ('2' == bCollision[nIndex]) {
                                m_nMapCollision[j + i * PFConfig.m_nMapWidthSize] = -1;
                            } else {
                                m_nMapCollision[j + i * PFConfig.m_nMapWidthSize] = nFloor;
                            }
                        }

                        break;
                }
            }
        }
    }

    /// <summary>
    /// Same test as the full overload, with the blocker details discarded.
    /// </summary>
    public bool IsAllocObject(E_ITEM_TYPE eType, int nItemIndex, int nSelX, int nSelY, string strCollision) {
        int nBatchIndex;
        bool IsWall;
        return IsAllocObject(eType, nItemIndex, nSelX, nSelY, strCollision, out nBatchIndex, out IsWall);
    }

    /// <summary>
    /// Tests whether a footprint at (nSelX,nSelY) can be placed for item nItemIndex. Only cells
    /// marked '1' or above are checked, and off-map cells are ignored. On failure nBatchIndex
    /// reports the grid value found or the door index, and IsWall tells whether a wall-side slot or
    /// the door caused it. Cells held by nItemIndex itself do not count, so an item can be
    /// re-tested at its own spot. A null footprint fails with no blocker.
    /// </summary>
    public bool IsAllocObject(E_ITEM_TYPE eType, int nItemIndex, int nSelX, int nSelY, string strCollision, out int nBatchIndex, out bool IsWall) {
        if (null == strCollision) {
            IsWall = false;
            nBatchIndex = -1;
            return false;
        }

        byte[] bCollision = System.Text.Encoding.Default.GetBytes(strCollision);
        int nIndex = 0;

        IsWall = false;
        nBatchIndex = -1;
        for (int i = nSelY; i < nSelY + 4; ++i) {
            if (0 > i || PFConfig.m_nMapHeightSize <= i) {
                continue;
            }

            for (int j = nSelX; j < nSelX + 4; ++j) {
                if (0 > j || PFConfig.m_nMapWidthSize <= j) {
                    continue;
                }

                nIndex = j - nSelX + (i - nSelY) * 4;
                if ('1' <= bCollision[nIndex]) {
                    Vector2 v2Size = EVDAZOMap.Inst.size;
                    switch (eType) {
                        case E_ITEM_TYPE.Door:
                        case E_ITEM_TYPE.WallDeco:
                            int nX = ((0 == nSelX) ? 0 : j);
                            int nY = ((0 != nSelX && 0 == nSelY) ? 0 : nSelY + (j - nSelX));
                            int nIndexWall = EVDAZOIsoMetric.GetSel2WallIdx(nX, nY, PFConfig.m_nMapWidthSize);
                            // A slot outside the wall array fails without naming a blocker.
                            if (0 > nIndexWall || m_nMapWall.Length <= nIndexWall) {
                                return false;
                            } else {
                                int nBatch = m_nMapWall[nIndexWall];

                                // Blocked when another positive index holds the slot, or when the
                                // slot lies past the room: beyond size.y along the x = 0 wall, or
                                // beyond size.x + 1 along the other wall.
                                if ((0 < nBatch && nItemIndex != nBatch) || (0 == nX ? v2Size.y < nY : (v2Size.x + 1) < nX)) {
                                    IsWall = true;
                                    nBatchIndex = nBatch;
                                    return false;
                                }
                            }
                            break;
                        case E_ITEM_TYPE.Roof:
                            int nRoofX = ((0 == nSelX) ? 0 : j);
                            int nRoofY = ((0 != nSelX && 0 == nSelY) ? 0 : nSelY + (j - nSelX));
                            int nRoofWall = EVDAZOIsoMetric.GetSel2WallIdx(nRoofX, nRoofY, PFConfig.m_nMapWidthSize);
                            if (0 > nRoofWall || m_nMapRoof.Length <= nRoofWall) {
                                return false;
                            } else {
                                int nBatch = m_nMapRoof[nRoofWall];

                                if ((0 < nBatch && nItemIndex != nBatch) || (0 == nRoofX ? v2Size.y < nRoofY : (v2Size.x + 1) < nRoofX)) {
                                    IsWall = true;
                                    nBatchIndex = nBatch;
                                    return false;
                                }
                            }
                            break;
                        default:
                            int nFloor = m_nMapFloor[j + i * PFConfig.m_nMapWidthSize];
                            // A floor cell fails when another item holds it or when it lies
                            // outside the room size, and the value the cell holds is reported.
                            if (0 < nFloor && nItemIndex != nFloor || (v2Size.x < j || v2Size.y < i)) {
                                IsWall = false;
                                nBatchIndex = nFloor;
                                return false;
                            }

                            // A '1' cell exactly on the door cell fails with the door as blocker;
                            // a '2' cell may sit on it.
                            if ((bCollision[nIndex] == '1') && (false == (m_ptSelDoor.x != j || m_ptSelDoor.y != i))) {
                                IsWall = true;
                                nBatchIndex = m_nDoorIndex;
                                return false;
                            }
                            break;
                    }
                }
            }
        }

        // 정문 충돌체크
        if (E_ITEM_TYPE.Door == eType) {
            // A door also needs its door cell, worked out as in _GetDoorPos, to be free of any
            // furniture object; that object's index is reported otherwise.
            int nX = nSelX;
            int nY = nSelY;
            if (0 == nSelX) {
                ++nY;
            }

            int search = EVDAZOIsoMetric.GetSel2TileIdx(nX, nY, PFConfig.m_nMapWidthSize);
            EVDAZOLayerWidget objectAlloc = EVDAZOMap.Inst.furniture[search];
            if (null != objectAlloc) {
                IsWall = false;
                nBatchIndex = objectAlloc.index;
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Walkability callback for the A* search. Cells outside 0..size inclusive are blocked. A cell
    /// is passable when its m_nMapCollision value is 0 or negative: never used, released, or
    /// covered by a '2' footprint cell.
    /// </summary>
    public bool IsMoving(int nX, int nY) {
        Vector2 v2Size = EVDAZOMap.Inst.size;
        if (0 > nX || v2Size.x < nX || 0 > nY || v2Size.y < nY) {
            return false;
        }

        return 0 >= m_nMapCollision[nX + nY * PFConfig.m_nMapWidthSize];
    }

    /// <summary>
    /// True when some table has a food object that is currently hidden and enough free chairs for
    /// nSize. Tables without a food object never qualify, and an nSize of 0 or less gives false.
    /// </summary>
    public bool IsEmptyChair(int nSize) {
        if (0 < nSize) {
            foreach (S_Table data in m_listTable) {
                if (null != data.m_objectFood && !data.m_objectFood.gameObject.activeSelf && _IsEmptyChair(data.arrayChair, nSize)) {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Counts linked chairs but fails at once on any chair that is reserved, not in Default state,
    /// or missing from m_listChair. A table passes only when all its chairs are free and there are
    /// at least nSize of them.
    /// </summary>
    private bool _IsEmptyChair(System.Collections.ArrayList arrayChair, int nSize) {
        int nCount = 0;
        foreach (int n in arrayChair) {
            int nFind = m_listChair.BinarySearch(new S_Chair(n), new CompChair());
            if (0 <= nFind) {
                if (m_listChair[nFind].eState != E_CHAIR_STATE.Default || m_listChair[nFind].nNPCIndex != -1) {
                    return false;
                }
            } else {
                return false;
            }

            ++nCount;
        }

        return (nCount >= nSize);
    }


    /// <summary>
    /// For a door entry, records its door cell and item index and returns true; any other type
    /// returns false with no side effects. The door cell is the position, with y advanced by one on
    /// the x = 0 wall. When the cell changes, IsSave is set and a door was known before, all chair
    /// paths are rebuilt from the new cell. The first door ever seen does not trigger that rebuild.
    /// </summary>
    private bool _GetDoorPos(S_Place stData, bool IsSave) {
        E_ITEM_TYPE eType = PFXmlMgr.Inst.m_xmlItem.GetType(stData.nId);
        if (E_ITEM_TYPE.Door == eType) {
            int nX = stData.nX;
            int nY = stData.nY;

            if (0 == nX) {
                ++nY;
            }

            if (m_ptSelDoor.x != nX || m_ptSelDoor.y != nY) {
                Vector2 v2SelDoor = m_ptSelDoor;

                m_ptSelDoor.x = nX;
                m_ptSelDoor.y = nY;
                m_nDoorIndex = stData.nItemIndex;

                if (true == IsSave && -1 != v2SelDoor.x && -1 != v2SelDoor.y) {
                    GeneratePath();
                }
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Refreshes chair paths after an item changed. Floor, wall, wall decoration and roof items
    /// return at once, while doors and furniture continue. For a real index the item is relinked,
    /// which recomputes paths for its own chairs. _IsGeneratePath then lists other chairs whose
    /// cached path crosses its '1' cells or that had no way, and these are recomputed. Every
    /// remaining WayNo chair is retried as well, and the status records are rebuilt.
    /// </summary>
    private void _CheckPath(S_Place stData) {
        S_ItemXML stItem;

        if (!PFXmlMgr.Inst.m_xmlItem.GetItem(stData.nId, out stItem)) {
            return;
        }

        switch (stItem.eType) {
            case E_ITEM_TYPE.Floor:
            case E_ITEM_TYPE.Wall:
            case E_ITEM_TYPE.WallDeco:
            case E_ITEM_TYPE.Roof:
                return;
        }


        // A negative index, as sent by MovePlaceToInven, skips both the relinking and the crossing
        // test.
        ArrayList arrayIndex = (0 > stData.nItemIndex) ? null : _IsGeneratePath(_LinkFurniture(stData), stData.nX, stData.nY, stData.strCrashPos);
        // Holds the list positions already refreshed, kept sorted for BinarySearch, so the retry
        // loop below does not compute those paths a second time.
        List<int> listCheckFind = new List<int>();

        if (null != arrayIndex) {
            for (int i = 0; i < arrayIndex.Count; ++i) {
                int nItemIndex = (int)arrayIndex[i];
                int nFind = m_listChair.BinarySearch(new S_Chair(nItemIndex), new CompChair());
                if (0 <= nFind) {
                    m_listChair[nFind].listPath = _GeneratePath(m_listChair[nFind].nItemIndex);
                    if (null != m_listChair[nFind].listPath) {
                        m_listChair[nFind].eState = E_CHAIR_STATE.Default;
                    } else {
                        m_listChair[nFind].eState = E_CHAIR_STATE.WayNo;
                    }

                    listCheckFind.Add(nFind);
                    listCheckFind.Sort();
                }
            }
        }

        for (int i = 0; i < m_listChair.Count; ++i) {
            if (0 <= listCheckFind.BinarySearch(i)) {
                continue;
            }

            if (E_CHAIR_STATE.WayNo == m_listChair[i].eState) {
                m_listChair[i].listPath = _GeneratePath(m_listChair[i].nItemIndex);
                if (null != m_listChair[i].listPath) {
                    m_listChair[i].eState = E_CHAIR_STATE.Default;
                } else {
                    m_listChair[i].eState = E_CHAIR_STATE.WayNo;
                }
            }
        }

        _UpdatePathState();
    }

    /// <summary>
    /// Returns the item indices of chairs outside arrayIndex whose cached path steps on a '1' cell
    /// of the footprint at (nX,nY), plus WayNo chairs without a cached path; null when there are
    /// none. arrayIndex is sorted in place so it can be binary searched.
    /// </summary>
    private ArrayList _IsGeneratePath(ArrayList arrayIndex, int nX, int nY, string strCrashPos) {
        ArrayList arrayResult = null;

        if (null != m_listChair) {
            arrayIndex.Sort();

            for (int i = 0; i < m_listChair.Count; ++i) {
                S_Chair stData = m_listChair[i];

                if (0 <= arrayIndex.BinarySearch(stData.nItemIndex)) {
                    continue;
                }

                if (null != stData.listPath && 0 < stData.listPath.Count) {
                    for (int j = 0; j < stData.listPath.Count; ++j) {
                        if (_IsCollision(stData.listPath[j], nX, nY, strCrashPos)) {
                            if (null == arrayResult) {
                                arrayResult = new ArrayList();
                            }
                            arrayResult.Add(stData.nItemIndex);
                            break;
                        }
                    }

                }
                else if (stData.eState == E_CHAIR_STATE.WayNo) {
                    if (null == arrayResult) {
                        arrayResult = new ArrayList();
                    }
                    arrayResult.Add(stData.nItemIndex);
                }
            }
        }

        return arrayResult;
    }

    /// <summary>
    /// True when ptPos equals one of the '1' cells of the 4x4 footprint at (nX,nY); strCrashPos
    /// must hold at least 16 characters. With '1' at character 5 and origin (2,3), the cell (3,4)
    /// is hit.
    /// </summary>
    private bool _IsCollision(Vector2 ptPos, int nX, int nY, string strCrashPos) {
        for (int i = 0; i < 4; ++i) {
            for (int j = 0; j < 4; ++j) {
                if ('1' == strCrashPos[j + (i * 4)] && ptPos.x == nX + j && ptPos.y == nY + i) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Recomputes the status of every table, chair and food station and writes it to the status
    /// records. Tables with no chairs get ChairNo and lose their food object; chairs take their
    /// state directly. Main food tools and placed food tables start at Total and are tested from
    /// each worker's tile, PizzaChef through Serving3. One failure leaves a station WayNo and
    /// skipped for the remaining workers, so Success means every found worker reached it.
    /// </summary>
    private void _UpdatePathState() {
        foreach (S_Table each in m_listTable) {
            if (null == each.arrayChair || each.arrayChair.Count == 0) {
                each.objectFood = null;
                _UpdatePathState(each.nItemIndex, E_PATH_STATE.ChairNo);
            }
            else {
                _UpdatePathState(each.nItemIndex, E_PATH_STATE.Success);
            }
        }

        foreach (S_Chair each in m_listChair) {
            switch (each.eState) {
                case E_CHAIR_STATE.Default:
                    _UpdatePathState(each.nItemIndex, E_PATH_STATE.Success);
                    break;
                case E_CHAIR_STATE.TableNo:
                    _UpdatePathState(each.nItemIndex, E_PATH_STATE.TableNo);
                    break;
                case E_CHAIR_STATE.WayNo:
                    _UpdatePathState(each.nItemIndex, E_PATH_STATE.WayNo);
                    break;
            }
        }

        S_Place stPlace;
        // Worker reachability is evaluated only when at least one worker exists; otherwise the
        // main food and food table states keep their earlier values.
        if (0 < PFMgr.Inst.m_NPC.listWorker.Count) {
            foreach (S_MainFood each in PFMgr.Inst.m_MainFood.listMainFood) {
                each.ePathState = E_PATH_STATE.Total;
            }

            foreach (S_FoodTable data in PFMgr.Inst.m_FoodTable.listFoodTable) {
                if (false == data.IsPlacement) {
                    continue;
                }

                data.ePathState = E_PATH_STATE.Total;
            }

            for (int j = (int)E_NPC.PizzaChef; j <= (int)E_NPC.Serving3; ++j) {
                S_Worker stWorker = PFMgr.Inst.m_NPC.FindWorker((E_NPC)j);
                if (null == stWorker) {
                    continue;
                }

                Vector2 v2Pos = EVDAZOIsoMetric.GetPixel2Sel(PFConfig.m_ptTileSize, stWorker.objectNPC.transform.position);

                foreach (S_MainFood each in PFMgr.Inst.m_MainFood.listMainFood) {
                    if (E_PATH_STATE.WayNo == each.ePathState) {
                        continue;
                    }

                    if (false == GetPlaceData(each.nItemIndex, out stPlace)) {
                        continue;
                    }

                    // The target is the place position plus the cell offset that
                    // FindObjectPosition finds in the footprint, or the position itself when it
                    // returns -1.
                    int nObjectPos = PFObjectNPC.FindObjectPosition(stPlace.strCrashPos, false, false);
                    int nPlaceTmpX = 0;
                    int nPlaceTmpY = 0;
                    if (-1 != nObjectPos) {
                        nPlaceTmpX = nObjectPos % 4;
                        nPlaceTmpY = nObjectPos / 4;
                    }

                    if (null != _GeneratePath((int)v2Pos.x, (int)v2Pos.y, stPlace.nX + nPlaceTmpX, stPlace.nY + nPlaceTmpY)) {
                        each.ePathState = E_PATH_STATE.Success;
                    } else {
                        each.ePathState = E_PATH_STATE.WayNo;
                    }

                    _UpdatePathState(each.nItemIndex, each.ePathState);
                }

                foreach (S_FoodTable each in PFMgr.Inst.m_FoodTable.listFoodTable) {
                    if (false == each.IsPlacement || E_PATH_STATE.WayNo == each.ePathState) {
                        continue;
                    }

                    if (false == GetPlaceData(each.nItemIndex, out stPlace)) {
                        continue;
                    }

                    int nObjectPos = PFObjectNPC.FindObjectPosition(stPlace.strCrashPos, false, false);
                    int nPlaceTmpX = 0;
                    int nPlaceTmpY = 0;
                    if (-1 != nObjectPos) {
                        nPlaceTmpX = nObjectPos % 4;
                        nPlaceTmpY = nObjectPos / 4;
                    }

                    if (null != _GeneratePath((int)v2Pos.x, (int)v2Pos.y, stPlace.nX + nPlaceTmpX, stPlace.nY + nPlaceTmpY)) {
                        each.ePathState = E_PATH_STATE.Success;
                    } else {
                        each.ePathState = E_PATH_STATE.WayNo;
                    }

                    _UpdatePathState(each.nItemIndex, each.ePathState);
                }
            }
        }

		// Vending machines and daily food are tested from the door cell instead of from worker
		// positions.
		foreach (S_VendingMachine each in PFMgr.Inst.m_VM.listVM)
		{
		    if (false == GetPlaceData(each.nItemIndex, out stPlace)) {
                continue;
            }

            int nObjectPos = PFObjectNPC.FindObjectPosition(stPlace.strCrashPos, false, false);
            int nPlaceTmpX = 0;
            int nPlaceTmpY = 0;
            if (-1 != nObjectPos) {
                nPlaceTmpX = nObjectPos % 4;
                nPlaceTmpY = nObjectPos / 4;
            }
			
			if (null != _GeneratePath((int)m_ptSelDoor.x, (int)m_ptSelDoor.y, stPlace.nX + nPlaceTmpX, stPlace.nY + nPlaceTmpY)) {
             	each.ePathState = E_PATH_STATE.Success;
			 } else {
				each.ePathState = E_PATH_STATE.WayNo;
			 }

			_UpdatePathState(each.nItemIndex, each.ePathState);
		}
    
        foreach (S_DailyFood each in PFMgr.Inst.m_DailyFood.listDailyFood) {
            if (false == GetPlaceData(each.nItemIndex, out stPlace)) {
                continue;
            }

            int nObjectPos = PFObjectNPC.FindObjectPosition(stPlace.strCrashPos, false, false);
            int nPlaceTmpX = 0;
            int nPlaceTmpY = 0;
            if (-1 != nObjectPos) {
                nPlaceTmpX = nObjectPos % 4;
                nPlaceTmpY = nObjectPos / 4;
            }
			
			if (null != _GeneratePath((int)m_ptSelDoor.x, (int)m_ptSelDoor.y, stPlace.nX + nPlaceTmpX, stPlace.nY + nPlaceTmpY)) {
             	each.ePathState = E_PATH_STATE.Success;
			 } else {
				each.ePathState = E_PATH_STATE.WayNo;
			 }

            _UpdatePathState(each.nItemIndex, each.ePathState);
        }
    }

    /// <summary>
    /// Finds or creates the sorted record for nItemIndex. Success clears the icon. Any other state
    /// attaches the record to the furniture object at the item's anchor cell and, while the friend
    /// index is "0", shows the "x" icon with a fixed offset. Items with no place entry or no
    /// furniture object there keep their earlier icon.
    /// </summary>
    private void _UpdatePathState(int nItemIndex, E_PATH_STATE ePath) {
        int nFind = m_listPathState.BinarySearch(new S_PathState(nItemIndex), new CompPathState());
        S_PathState stData = null;

        if (0 <= nFind) {
            stData = m_listPathState[nFind];
        } else {
            stData = new S_PathState(nItemIndex);
            m_listPathState.Add(stData);
            m_listPathState.Sort(new CompPathState());
        }

        if (E_PATH_STATE.Success == ePath) {
            stData.icon = null;
        } else {
            S_Place stPlace;
            if (GetPlaceData(nItemIndex, out stPlace)) {
                int nTmpX = stPlace.nPosInfo % 4;
                int nTmpY = stPlace.nPosInfo / 4;
                int nSearchIndex = EVDAZOIsoMetric.GetSel2TileIdx(stPlace.nX + nTmpX, stPlace.nY + nTmpY, PFConfig.m_nMapWidthSize);
                EVDAZOLayerWidget objectAlloc = EVDAZOMap.Inst.furniture[nSearchIndex];
                if (null != objectAlloc) {
                    stData.tmParent = objectAlloc.cachedTransform;
                    if ("0" == PFMgr.Inst.m_Friend.index) {
                        stData.icon = "x";
                        stData.imageIcon.offset = new Vector2(-0.5f, 1.31f);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Path from the door cell to the chair's raw position, without the nPosInfo offset; null when
    /// the chair is not placed or cannot be reached.
    /// </summary>
    private List<Vector2> _GeneratePath(int nItemIndex) {
        S_Place stData;
        List<Vector2> listPath = null;
        if (GetPlaceData(nItemIndex, out stData)) {
            listPath = _GeneratePath((int)m_ptSelDoor.x, (int)m_ptSelDoor.y, stData.nX, stData.nY);
        }

        return listPath;
    }

    /// <summary>
    /// Runs A* between the two cells. On success the list starts with m_ptSelDoor, whatever the
    /// source cell, and continues with the stack's points in pop order; it is null when A* finds no
    /// route.
    /// </summary>
    private List<Vector2> _GeneratePath(int nSrcX, int nSrcY, int nDstX, int nDstY) {
        if (m_AStar.GeneratePath(nSrcX, nSrcY, nDstX, nDstY)) {
            List<Vector2> listResult = new List<Vector2>();
            System.Collections.Generic.Stack<Vector2> stackPath = m_AStar.GetPath();

            listResult.Add(m_ptSelDoor);
            while (0 < stackPath.Count) {
                Vector2 pt = stackPath.Pop();
                listResult.Add(pt);
            }

            return listResult;
        }

        return null;
    }

    /// <summary>
    /// Unlinks the item, then relinks it and returns the chairs whose link was made. A chair links
    /// to each table placed one step away in its facing direction, taking that table's index and a
    /// fresh door path. A table looks at its up to four in-room neighbour cells and links each
    /// TableNo chair there that faces the opposite way of that side. Other types return an empty
    /// list.
    /// </summary>
    private ArrayList _LinkFurniture(S_Place stData) {
        E_ITEM_TYPE eType = PFXmlMgr.Inst.m_xmlItem.GetType(stData.nId);
        ArrayList arrayLink = new ArrayList();

        Vector2 v2Size = EVDAZOMap.Inst.size;
        _DeleteLinkFurniture(stData);
        if (E_ITEM_TYPE.Chair == eType) {
            Vector2 v2Dir = EVDAZOMath.GetSelDirection(stData.nDir);
            // A chair facing out of the room can have no table, so it stays unlinked in TableNo.
            if (0 > stData.nX + v2Dir.x || v2Size.x < stData.nX + v2Dir.x || 0 > stData.nY + v2Dir.y || v2Size.y < stData.nY + v2Dir.y) {
                return arrayLink;
            }

            for (int i = 0; i < m_listTable.Count; ++i) {
                S_Table stTable = m_listTable[i];

                S_Place stBinary;
                if (GetPlaceData(stTable.nItemIndex, out stBinary) && stData.nX + v2Dir.x == stBinary.nX && stData.nY + v2Dir.y == stBinary.nY) {
                    if (null == stTable.arrayChair) {
                        stTable.arrayChair = new ArrayList();
                    }
                    stTable.arrayChair.Add(stData.nItemIndex);

                    int nFind = m_listChair.BinarySearch(new S_Chair(stData.nItemIndex), new CompChair());
                    if (0 <= nFind) {
                        m_listChair[nFind].nTableIndex = stTable.nItemIndex;
                    }

                    nFind = m_listChair.BinarySearch(new S_Chair(stData.nItemIndex), new CompChair());
                    if (0 <= nFind) {
                        m_listChair[nFind].listPath = _GeneratePath(m_listChair[nFind].nItemIndex);
                        if (null != m_listChair[nFind].listPath) {
                            m_listChair[nFind].eState = E_CHAIR_STATE.Default;
                        } else {
                            m_listChair[nFind].eState = E_CHAIR_STATE.WayNo;
                        }
                        arrayLink.Add(stData.nItemIndex);
                    }
                }
            }
        } else if (E_ITEM_TYPE.Table == eType) {
            ArrayList arrayPos = new ArrayList();
            ArrayList arrayDir = new ArrayList();
            int nFind = m_listTable.BinarySearch(new S_Table(stData.nItemIndex), new CompTable());
            if (0 <= nFind) {
                S_Table stTable = m_listTable[nFind];
                for (int dir = 0; dir < 4; ++dir) {
                    Vector2 v2Dir = EVDAZOMath.GetSelDirection(dir);
                    // Sides outside the room are not considered; each kept side stores the chair
                    // direction that faces back toward the table.
                    if (0 > stData.nX + v2Dir.x || v2Size.x < stData.nX + v2Dir.x || 0 > stData.nY + v2Dir.y || v2Size.y < stData.nY + v2Dir.y) {
                        continue;
                    }

                    arrayPos.Add(new Vector2(stData.nX + v2Dir.x, stData.nY + v2Dir.y));
                    arrayDir.Add(EVDAZOMath.GetInvDirection(dir));
                }

                for (int i = 0; i < m_listChair.Count; ++i) {
                    S_Chair stChair = m_listChair[i];
                    if (E_CHAIR_STATE.TableNo != stChair.eState) {
                        continue;
                    }

                    S_Place stBinary;
                    if (GetPlaceData(stChair.nItemIndex, out stBinary)) {
                        for (int j = 0; j < arrayPos.Count; ++j) {
                            Vector2 v2Pos = (Vector2)arrayPos[j];
                            if (v2Pos.x == stBinary.nX && v2Pos.y == stBinary.nY) {
                                if (stBinary.nDir == (int)arrayDir[j]) {
                                    stChair.nTableIndex = stData.nItemIndex;
                                    m_listChair[i].listPath = _GeneratePath(m_listChair[i].nItemIndex);
                                    if (null != m_listChair[i].listPath) {
                                        m_listChair[i].eState = E_CHAIR_STATE.Default;
                                    } else {
                                        m_listChair[i].eState = E_CHAIR_STATE.WayNo;
                                    }

                                    if (null == stTable.arrayChair) {
                                        stTable.arrayChair = new ArrayList();
                                    }
                                    stTable.arrayChair.Add(stChair.nItemIndex);
                                    arrayLink.Add(stChair.nItemIndex);
                                }
                                // The matched side is removed even when the chair faces the wrong
                                // way; only a chair facing the table joins its list.
                                arrayPos.RemoveAt(j);
                                arrayDir.RemoveAt(j);

                                // Once every side has been matched, the outer loop ends by pushing
                                // i to the count.
                                if (0 == arrayPos.Count) {
                                    i = m_listChair.Count;
                                }
                                break;
                            }
                        }
                    }
                }
            }

            arrayPos = null;
            arrayDir = null;
        }

        return arrayLink;
    }

    /// <summary>
    /// Creates chair or table records for newly placed items and keeps both lists sorted for their
    /// binary searches; other types are ignored.
    /// </summary>
    private void _AddFurniture(int nItemIndex, int nId) {
        S_ItemXML stItem;
        if (!PFXmlMgr.Inst.m_xmlItem.GetItem(nId, out stItem)) {
            return;
        }

        switch (stItem.eType) {
            case E_ITEM_TYPE.Chair:
                    m_listChair.Add(new S_Chair(nItemIndex));
                    m_listChair.Sort(new CompChair());
                break;
            
            case E_ITEM_TYPE.Table:
                    m_listTable.Add(new S_Table(nItemIndex));
                    m_listTable.Sort(new CompTable());
                break;
        }
    }

    /// <summary>
    /// Breaks links for a chair or a table. A chair is taken off its table's chair list; a table
    /// releases all its chairs and sets arrayChair to null. Either way the chairs go to TableNo
    /// with no table. Their path list is cleared in place, so a caller still holding it from
    /// GetChairPath or GetEnableChair sees it empty.
    /// </summary>
    public void _DeleteLinkFurniture(S_Place stPlace) {
        int nFindTable = -1;
        int nFindChair = -1;
        S_ItemXML stItem;

        if (!PFXmlMgr.Inst.m_xmlItem.GetItem(stPlace.nId, out stItem)) {
            return;
        }

        switch (stItem.eType) {
            case E_ITEM_TYPE.Chair:
                nFindChair = m_listChair.BinarySearch(new S_Chair(stPlace.nItemIndex), new CompChair());
                if (0 <= nFindChair) {
                    S_Chair stChair = m_listChair[nFindChair];
                    if (-1 != stChair.nTableIndex) {
                        nFindTable = m_listTable.BinarySearch(new S_Table(stChair.nTableIndex), new CompTable());
                        if (0 <= nFindTable) {
                            S_Table stTable = m_listTable[nFindTable];
                            if (null != stTable.arrayChair) {
                                for (int j = 0; j < stTable.arrayChair.Count; ++j) {
                                    if (stChair.nItemIndex == (int)stTable.arrayChair[j]) {
                                        stTable.arrayChair.RemoveAt(j);
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    stChair.nTableIndex = -1;
                    stChair.eState = E_CHAIR_STATE.TableNo;
                    if (null != stChair.listPath) {
                        stChair.listPath.Clear();
                    }
                }
                break;

            case E_ITEM_TYPE.Table:
                nFindTable = m_listTable.BinarySearch(new S_Table(stPlace.nItemIndex), new CompTable());
                if (0 <= nFindTable) {
                    S_Table stTable = m_listTable[nFindTable];
                    if (null != stTable.arrayChair) {
                        for (int i = 0; i < stTable.arrayChair.Count; ++i) {
                            nFindChair = m_listChair.BinarySearch(new S_Chair((int)stTable.arrayChair[i]), new CompChair());
                            if (0 <= nFindChair) {
                                S_Chair stChair = m_listChair[nFindChair];
                                stChair.nTableIndex = -1;
                                stChair.eState = E_CHAIR_STATE.TableNo;
                                if (null != stChair.listPath) {
                                    stChair.listPath.Clear();
                                }
                            }
                        }

                        stTable.arrayChair.Clear();
                        stTable.arrayChair = null;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// After a move, and only while the friend index is "0", raises FurnitureLink when a moved
    /// chair is linked to a table or a moved table has chairs.
    /// </summary>
    private void _Log(S_Place stPlace) {
        if ("0" != PFMgr.Inst.m_Friend.index) {
            return;
        }

        S_ItemXML stItem;
        if (PFXmlMgr.Inst.m_xmlItem.GetItem(stPlace.nId, out stItem)) {
            int nIndex = -1;
            switch(stItem.eType) {
				case E_ITEM_TYPE.Chair:
						int nChairFirst = 0;
						int nChairLast = m_listChair.BinarySearch(new S_Chair(stPlace.nItemIndex), new CompChair());
						nIndex = nChairLast;
						if (nChairFirst <= nChairLast && -1 != m_listChair[nIndex].nTableIndex) {
								PFMgr.Inst.m_Quest.Update(E_Log.FurnitureLink, 0, 1);
						}
					break;
				case E_ITEM_TYPE.Table:
						int nTableFirst = 0;
						int nTableLast = m_listTable.BinarySearch(new S_Table(stPlace.nItemIndex), new CompTable());
						nIndex = nTableLast;
						if (nTableFirst <= nTableLast && null != m_listTable[nIndex].arrayChair && 0 < m_listTable[nIndex].arrayChair.Count) {
							PFMgr.Inst.m_Quest.Update(E_Log.FurnitureLink, 0, 1);
						}
					break;
			}
        }
    }

    /// <summary>
    /// Raises the buy quest events for the item id and its catalogue type, only while the friend
    /// index is "0".
    /// </summary>
    private void _Log(int nId) {
        if ("0" != PFMgr.Inst.m_Friend.index) {
            return;
        }

        PFMgr.Inst.m_Quest.Update(E_Log.BuyInterior, nId, 1);
        
        S_ItemXML stItem;
        if (PFXmlMgr.Inst.m_xmlItem.GetItem(nId, out stItem)) {
            PFMgr.Inst.m_Quest.Update(E_Log.BuyInteriorType, (int)stItem.eType, 1);
        }
    }

    /// <summary>
    /// The FloorExtend count is nX + nY, so extending by 1 column and 2 rows counts 3.
    /// </summary>
    private void _Log(int nX, int nY) {
        if ("0" != PFMgr.Inst.m_Friend.index) {
            return;
        }

        PFMgr.Inst.m_Quest.Update(E_Log.FloorExtend, 0, nX + nY);
    }

    #endregion

    #region Static Function

    /// <summary>
    /// Wall, floor and roof get their own types; everything else is Default, which MoveInvenToPlace
    /// treats as furniture.
    /// </summary>
    public static E_FURNITURE_TYPE GetFurnitureType(E_ITEM_TYPE eItemType) {
        switch (eItemType) {
            case E_ITEM_TYPE.Wall:
                return E_FURNITURE_TYPE.Wall;
            case E_ITEM_TYPE.Floor:
                return E_FURNITURE_TYPE.Floor;
            case E_ITEM_TYPE.Roof:
                return E_FURNITURE_TYPE.Roof;
        }

        return E_FURNITURE_TYPE.Default;
    }

    /// <summary>
    /// Returns how much of the chosen currency is missing for nAmount items at nPrice, or 0 when
    /// the purchase is affordable. The balance is deducted only when IsUpdate is set and the
    /// purchase is affordable. A price of 100 times 3 against 250 money returns 50 and takes
    /// nothing. Cash and social costs are deducted as 0 while the tutorial plays, and a price type
    /// not listed returns 0.
    /// </summary>
    public static int  GetBuyItem(E_Price ePrice, int nPrice, int nAmount, bool IsUpdate) {
        int nTotalPrice = nPrice * nAmount;

        int nCashMinus = 0;
        switch (ePrice) {
            case E_Price.money:
                    if (nTotalPrice <= PFMgr.Inst.m_User.money) {
                        if(IsUpdate)
                            PFMgr.Inst.m_User.UpdateMoney(-nTotalPrice);
                    } else {
                        nCashMinus = (nTotalPrice - PFMgr.Inst.m_User.money);
                    }
                break;

            case E_Price.cash:
                    if (nTotalPrice <= PFMgr.Inst.m_User.cash) {
                        if(IsUpdate)
                            PFMgr.Inst.m_User.UpdateCash(PFMgr.Inst.m_Tutorial.play ? 0 : -nTotalPrice);
                    } else {
                        nCashMinus = (nTotalPrice - PFMgr.Inst.m_User.cash);
                    }
                break;

            case E_Price.social:
                    if (nTotalPrice <= PFMgr.Inst.m_User.sp) {
                        if (IsUpdate)
                            PFMgr.Inst.m_User.UpdateSP(PFMgr.Inst.m_Tutorial.play ? 0 : -nTotalPrice);
                    } else {
                        nCashMinus = (nTotalPrice - PFMgr.Inst.m_User.sp);
                    }
                break;
        }

        return (nCashMinus);
    }

    /// <summary>
    /// An nAmount of 0 checks the current count alone.
    /// </summary>
    public static bool IsEnablePlacement(E_ITEM_TYPE eType, E_FOOD_TYPE eFood) {
        return IsEnablePlacement(eType, eFood, 0);
    }

    /// <summary>
    /// Only pizza and pasta tools are limited. Placement is refused when the current oven or gas
    /// stove count plus nAmount reaches the limit PFConfig gives for the mastery size-up total.
    /// With 2 ovens, nAmount 0 and a limit of 3 it is allowed; with 3 ovens it is refused. Every
    /// other type is allowed.
    /// </summary>
    public static bool IsEnablePlacement(E_ITEM_TYPE eType, E_FOOD_TYPE eFood, int nAmount) {
        if (E_ITEM_TYPE.Tool == eType) {
            int nCount = 0;
            switch(eFood) {
                case E_FOOD_TYPE.E_FOOD_PIZZA:
                        if (PFMgr.Inst.m_MainFood.ovenSize + nAmount >= PFConfig.GetOvenLimitCount((int)PFMgr.Inst.m_FoodMastery.totalsizeup, out nCount)) {
                            return false;
                        }
                    break;
                case E_FOOD_TYPE.E_FOOD_PASTA:
                        if (PFMgr.Inst.m_MainFood.gasstoveSize + nAmount >= PFConfig.GetGasStoveLimitCount((int)PFMgr.Inst.m_FoodMastery.totalsizeup, out nCount)) {
                            return false;
                        }
                    break;
            }            
        }

        return(true);
    }

    /// <summary>
    /// Counts placed entries by catalogue item type, skipping unknown ids.
    /// </summary>
    public int GetPlacementItemTypeCount(E_ITEM_TYPE eType) {
        int nResult = 0;
        S_ItemXML stItem;

        foreach (S_Place stData in m_arrayPlace) {
            if (!PFXmlMgr.Inst.m_xmlItem.GetItem(stData.nId, out stItem)) {
                continue;
            }

            if (eType == stItem.eType) {
                ++nResult;
            }
        }

        return nResult;
    }

    /// <summary>
    /// Counts placed entries by catalogue food type, skipping unknown ids.
    /// </summary>
    public int GetPlacementFoodTypeCount(E_FOOD_TYPE eType) {
        int nResult = 0;
        S_ItemXML stItem;
        
        foreach (S_Place stData in m_arrayPlace) {
            if (!PFXmlMgr.Inst.m_xmlItem.GetItem(stData.nId, out stItem)) {
                continue;
            }

            if (eType == stItem.eFoodType) {
                ++nResult;
            }
        }

        return nResult;
    }
    #endregion
}
