/*
 * Runs an inventory dialog whose three grids (2F, 1F and items) act as tabs, with only the grid at
 * m_nSelFloor active. Rows are built by _CreateItem from item XML records. Counted rows are kept
 * in m_hashInven by item ID through UpdateItem, and period rows in m_listPeriod by index string
 * through AddPeriod and DeletePeriod. Adding or removing a row raises per-type flags in m_IsUpdate
 * and m_IsReset, which Update consumes to reposition the visible grid and reset the single shared
 * dragable. Selecting a row moves one shared popup under it and points the popup's placement and
 * sell buttons at that row.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[UnityEngine.AddComponentMenu( "PizzaHolic/UI/DlgInteriorInventory" )]
public class PFDlgInteriorInventory : MonoBehaviour {
    public QUADELORGrid uiGridTap1F;
    public QUADELORGrid uiGridTap2F;
    public QUADELORGrid uiGridTapItem;
    public QUADELORLabel uiLabelMoney;
    public QUADELORLabel uiLabelCash;
    public QUADELORLabel uiLabelSocial;
    public BoxCollider uiBoxCollider;
    public QUADELORRadioButton uiRadioCategory;

    public int selFloor {
        set {
            // Negative or out-of-range indexes are ignored. This only changes the radio selection
            // and never assigns m_nSelFloor.
            if( uiRadioCategory != null && value >= 0 && uiRadioCategory.listToggle.Count > value )
                uiRadioCategory.sel = value;
        }
    }

    public PFDlgPopupInteriorInventory dlgPopup {get { return  m_dlgPopup; }}

    /// <summary>
    /// Assigning the current value does nothing. Otherwise the old popup is hidden and moved back
    /// under the QUADELORMgr root before the new row is taken. Because of this, a row can be
    /// destroyed after selection is cleared without taking the shared popup with it.
    /// </summary>
    public PFDlgInteriorInventoryItem selectItem {
        get {
            return m_dlgSelect;
        }

        set {
            if( m_dlgSelect != value ) {
                if( m_dlgSelect != null ) {
                    if( m_dlgPopup.gameObject.activeSelf ) m_dlgPopup.gameObject.SetActive( false );
                    m_dlgPopup.gameObject.transform.parent = QUADELORMgr.Inst.transform;   
                    m_dlgPopup.gameObject.transform.localPosition = Vector3.zero;
                }

                m_dlgSelect = value;

                if( m_dlgSelect != null ) {
                    // The 2F tab uses its own popup variant. Any other active tab uses the default
                    // popup.
                    if( uiGridTap2F.gameObject.activeSelf ) {
                        m_dlgPopup = PFUIDataMgr.dlgPopupInteriorInventory2F;
                    }
                    else {
                        m_dlgPopup = PFUIDataMgr.dlgPopupInteriorInventory;
                    }

                    m_dlgPopup.uiButtonMsgPlacement.target = m_dlgSelect.gameObject;
                    m_dlgPopup.uiButtonMsgSell.target = m_dlgSelect.gameObject;

                    m_dlgPopup.gameObject.transform.parent = m_dlgSelect.gameObject.transform;
                    m_dlgPopup.gameObject.transform.localPosition = Vector3.zero;
                    m_dlgPopup.gameObject.SetActive( true );
                }
            }
        }
    }

    private void Update() { 
        // Each label is written only when its value differs, so it is not rebuilt every frame. The
        // social label is compared by parsing its current text.
        if( uiLabelCash.number != PFMgr.Inst.m_User.cash ) 
            uiLabelCash.number = PFMgr.Inst.m_User.cash;

        if( uiLabelMoney.number != PFMgr.Inst.m_User.money ) 
            uiLabelMoney.number = PFMgr.Inst.m_User.money;

        if( PFMgr.Inst.m_User.sp != SIXCommon.TryToParserInt( uiLabelSocial.text ) )
            uiLabelSocial.text = PFMgr.Inst.m_User.sp.ToString();

        // The flag arrays are indexed by (int)E_INVEN_TYPE, not by tab order. A flag for a hidden
        // grid stays set until that grid becomes active.
        for( int i = 0; i < m_IsUpdate.Length; ++i ) {
            if( m_IsUpdate[i] == false )
                continue;

            QUADELORGrid uiGrid = _GetUIGrid( (E_INVEN_TYPE)i );
            if( uiGrid.gameObject.activeSelf == false )
                continue;

            uiGrid.Reposition();
            uiDragable.updateBound = true;
            m_IsUpdate[i] = false;

            if( m_IsReset[i] ) {
                // The scroll is reset only after a row was removed. A plain add just repositions
                // and refreshes the drag bounds.
                uiDragable.Reset();
                m_IsReset[i] = false;
            }
        }
    }

    private void Awake() {
        // Places the dialog from an 800x480 layout relative to the configured camera width.
        transform.position = EVDAZOMath.GetPosition2Camera( 800, 480, transform.position, PFConfig.m_fSrcCameraWidth );

        // Order matches the radio indexes, so tab 0 is 2F, 1 is 1F and 2 is items. The drag slots
        // and _ShowGrid rely on this order.
        m_uiGrids[0] = uiGridTap2F;
        m_uiGrids[1] = uiGridTap1F;
        m_uiGrids[2] = uiGridTapItem;

        // Every tab starts from the dragable's initial position and clip.
        for( int i = 0; i < m_vDragPos.Length; ++i )
            uiDragable.GetPos( out m_vDragPos[i], out m_vDragClip[i] );
    }

    private void OnEnable() {
        // Does nothing while QUADELORMgr is loading.
        if( QUADELORMgr.Inst.load )
            return;
        PFUIDataMgr.dlgScreenEffect.Add( gameObject );
        PFDlgMainUI.ShowWindowUI( false, true, true );
        // Pauses the option timer while the dialog is open. OnDisable resumes it.
        PFMgr.Inst.m_Option.PlayTimer( false );
        _ShowGrid();
        // Called right away so the currency labels and pending grid flags are current on the first
        // shown frame.
        Update();
    }

    private void OnDisable() {
        if( !QUADELORMgr.IsValid() )
           return;
        if( QUADELORMgr.Inst.load )
           return;

        // The main window UI is restored only when no edit-mode dialog exists or it is inactive.
        if( null == PFUIDataMgr.m_dlgEditMode 
            || ( null != PFUIDataMgr.m_dlgEditMode && !PFUIDataMgr.dlgEditMode.gameObject.activeSelf ) ) {

            PFDlgMainUI.ShowWindowUI( true, true, true );
        }
        PFMgr.Inst.m_Option.PlayTimer( true );
        // Clearing the selection hides the popup and moves it back to the QUADELORMgr root.
        selectItem = null;
    }

    public void OnChangeFloor( GameObject go ) {
        QUADELORToggle toggle = go.GetComponent<QUADELORToggle>();
        if( null != toggle && m_nSelFloor != toggle.radioindex ) {
            selectItem = null;
            // Saves the scroll state of the tab being left before m_nSelFloor changes. This lets
            // _ShowGrid restore it when the user comes back.
            uiDragable.GetPos( out m_vDragPos[m_nSelFloor], out m_vDragClip[m_nSelFloor] );
            m_nSelFloor = toggle.radioindex;
            _ShowGrid();

            string clip;
            if( m_nSelFloor == 2 ) clip = "9";
            else clip = ( m_nSelFloor == 0 )? "2-1" : "2";
            PFSoundMgr.Inst.Play( clip );
        }
    }

    public void OnClickClose( GameObject go )
    {
        PFSoundMgr.Inst.Play("6");
        gameObject.SetActive( false );
    }

    public void DeleteAllItem() {
        // Only the counted rows in m_hashInven are destroyed here.
        if( 0 < m_hashInven.Count ) {
            foreach( KeyValuePair<int, PFDlgInteriorInventoryItem> kvp in m_hashInven )
                if( kvp.Value != null )
                    GameObject.DestroyImmediate( kvp.Value.gameObject );
            m_hashInven.Clear();
        }
    }

    // 기간제 아이템 추가
    public void AddPeriod( string strIndex, int nItemID, DateTime dateTime ) {
        S_ItemXML stItemXml = new S_ItemXML();
        // Unknown item IDs are silently ignored.
        if( false == PFXmlMgr.Inst.m_xmlItem.GetItem( nItemID, out stItemXml ) )
            return;

        // Each call adds a new row, even for an index already present. The row always shows amount
        // 1 with its time label visible.
        PFDlgInteriorInventoryItem dlgInteriorInvenItem = _CreateItem( stItemXml );
        if( null != dlgInteriorInvenItem ) {
            dlgInteriorInvenItem.uiLabelTime.gameObject.SetActive( true );
            dlgInteriorInvenItem.index = strIndex;
            dlgInteriorInvenItem.amount = 1;
            dlgInteriorInvenItem.dateTimeEnd = dateTime;
            dlgInteriorInvenItem.gameObject.SetActive( true );
            m_listPeriod.Add( dlgInteriorInvenItem );

            PFUIDataMgr.dlgMainUI.SetNewIcon( PFDlgMainUI.E_NEW.Inventory , true );
        }
    }


    public void DeletePeriod( string strIndex ) {
        for( int i = 0; i < m_listPeriod.Count; ++i ) {
            // Only the first row with a matching index is removed. The selection is cleared before
            // the destroy so the popup survives.
            if( m_listPeriod[i].index == strIndex ) {
                if( m_dlgSelect == m_listPeriod[i] ) selectItem = null;
                GameObject.DestroyImmediate( m_listPeriod[i].gameObject );
                m_IsUpdate[ (int)m_listPeriod[i].itemXml.eInvenType ] = true;
                m_IsReset[ (int)m_listPeriod[i].itemXml.eInvenType ] = true;
                m_listPeriod.RemoveAt( i );
                break;
            }
        }
    }

    public void UpdateItem( int nItemID, int nAmount ) {
        S_ItemXML stItemXml = new S_ItemXML();
        if( false == PFXmlMgr.Inst.m_xmlItem.GetItem( nItemID, out stItemXml ) )
            return;

        PFDlgInteriorInventoryItem dlgInteriorInvenItem = null;
        // A missing row is created first. This means an update with amount 0 for an unknown ID
        // builds a row and then removes it at once.
        if( false == m_hashInven.TryGetValue( nItemID, out dlgInteriorInvenItem ) ) {
            dlgInteriorInvenItem = _CreateItem( stItemXml );
            dlgInteriorInvenItem.index = string.Empty;
            dlgInteriorInvenItem.gameObject.SetActive( true );
            m_hashInven.Add( stItemXml.dwItemID, dlgInteriorInvenItem );
        }

        // Amount 0 removes the row. For example, UpdateItem(id, 3) shows "x3", and a later
        // UpdateItem(id, 0) destroys the row and flags its grid for reposition and scroll reset.
        if( 0 == nAmount ) {
            if( m_dlgSelect == m_hashInven[nItemID] ) selectItem = null;
            GameObject.DestroyImmediate( m_hashInven[nItemID].gameObject );
            m_hashInven.Remove( nItemID );
            m_IsUpdate[ (int)stItemXml.eInvenType ] = true;
            m_IsReset[ (int)stItemXml.eInvenType ] = true;
        }
        else {
            m_hashInven[nItemID].amount = nAmount;
        }
    }

    private PFDlgInteriorInventoryItem _CreateItem( S_ItemXML stItem ) {
        PFDlgInteriorInventoryItem dlgInteriorInvenItem = null;

        Vector2 imageSize = Vector2.zero;
        string strUIPrefab = string.Empty;
        // 2F rows use a wider image and their own prefab. The 1F and item types share one prefab
        // and size.
        switch( stItem.eInvenType ) {
            case E_INVEN_TYPE.First: {
                imageSize.x = 127;
                imageSize.y = 96;
                strUIPrefab = "DlgInteriorInventoryItem";
            } break;
            case E_INVEN_TYPE.Second: {
                imageSize.x = 272;
                imageSize.y = 113;
                strUIPrefab = "DlgInteriorInventoryItem2F";
            } break;
            case E_INVEN_TYPE.Item: {
                imageSize.x = 127;
                imageSize.y = 96;
                strUIPrefab = "DlgInteriorInventoryItem";
            } break;
        }

        // The row is created inactive under its type's grid. Callers set index and amount and then
        // activate it, which matters because the row's OnEnable reads its index.
        GameObject go = QUADELORMgr.Inst.AddDlgItem( PFResource.FindUI( strUIPrefab ) );

        if( go != null ) {
            go.hideFlags = HideFlags.DontSave;

            go.name = stItem.dwItemID.ToString();
            go.transform.parent = _GetUIGrid( stItem.eInvenType ).transform;
            go.transform.localPosition = Vector3.zero;
            go.SetActive( false );

            dlgInteriorInvenItem = go.GetComponent<PFDlgInteriorInventoryItem>();
            dlgInteriorInvenItem.itemXml = stItem;
            dlgInteriorInvenItem.imageSize = imageSize;
            dlgInteriorInvenItem.imgName = stItem.szImage;
            dlgInteriorInvenItem.itemName = stItem.szName;
            dlgInteriorInvenItem.tastePoint = stItem.nTastePoint;

            if( null != dlgInteriorInvenItem.uiLabelTime )
                dlgInteriorInvenItem.uiLabelTime.gameObject.SetActive( false );

            // The "+N" like text and people icon are set only for a positive taste point. Rows
            // with zero have their like icon hidden later by CheckEnableCtrl.
            if( 0 < stItem.nTastePoint ) {
                dlgInteriorInvenItem.people = stItem.ePeople;
                dlgInteriorInvenItem.uiLableLike.text = "+" + stItem.nTastePoint.ToString();
            }

            QUADELORDragableItem quadeLorDragableItem = dlgInteriorInvenItem.uiImageBG.gameObject.GetComponent<QUADELORDragableItem>();
            // Connects the row's background drag handle to this dialog's shared dragable.
            quadeLorDragableItem.m_uiDragable = uiDragable;
        }

        // The grid is flagged even when no GameObject was created.
        m_IsUpdate[ (int)stItem.eInvenType ] = true;
        return dlgInteriorInvenItem;
    }

    private void _ShowGrid() {
        if( null == m_uiGrids )
            return;

        for( int i = 0; i < m_uiGrids.Length; ++i ) {
            // Only the selected tab's grid stays active.
            m_uiGrids[i].gameObject.SetActive( i == m_nSelFloor );

            if( i == m_nSelFloor ) {
                Transform trans = m_uiGrids[i].transform;
                for( int k = 0; k < trans.childCount; ++k ) {
                    // Lets each row hide controls that do not apply, such as the like icon for
                    // zero taste points.
                    trans.GetChild( k ).GetComponent<PFDlgInteriorInventoryItem>().CheckEnableCtrl();
                }

                // Restores the scroll position and clip saved for this tab.
                uiDragable.SetPos( m_vDragPos[i], m_vDragClip[i] );
                m_uiGrids[i].Reposition();
                uiDragable.updateBound = true;
            }
        }
    }

    private QUADELORGrid _GetUIGrid( E_INVEN_TYPE eType ) {
        switch( eType ) {
            case E_INVEN_TYPE.First: { return uiGridTap1F; } break;
            case E_INVEN_TYPE.Second: { return uiGridTap2F; } break;
            case E_INVEN_TYPE.Item: { return uiGridTapItem; } break;
        }
        // Any enum value besides the three listed gives null.
        return null;
    }


    public QUADELORDragable uiDragable;

    private PFDlgInteriorInventoryItem m_dlgSelect;
    private PFDlgPopupInteriorInventory m_dlgPopup;

    /// <summary>
    /// Indexed by tab (m_nSelFloor), not by item type.
    /// </summary>
    private Vector3[] m_vDragPos = new Vector3[3];
    private Vector4[] m_vDragClip = new Vector4[3];

    private QUADELORGrid[] m_uiGrids = new QUADELORGrid[3];

    private Dictionary<int, PFDlgInteriorInventoryItem> m_hashInven = new Dictionary<int, PFDlgInteriorInventoryItem>();
    private List<PFDlgInteriorInventoryItem> m_listPeriod = new List<PFDlgInteriorInventoryItem>();

    /// <summary>
    /// Starts on tab 1, the 1F grid.
    /// </summary>
    private int m_nSelFloor = 1;
    /// <summary>
    /// Indexed by (int)E_INVEN_TYPE. Set on add and remove, and cleared by Update once the grid is
    /// repositioned.
    /// </summary>
    private bool[] m_IsUpdate = new bool[3];
    private bool[] m_IsReset = new bool[3];
}
