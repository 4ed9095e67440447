/*
 * Runs the social shop window. Showing it fills a pooled grid with the inventory foods that hold
 * enough stock and refreshes the fixed sale slots in `m_Item` from `m_SocialShop.list`. When the
 * friend index is not "0", the texts change and the grid keeps only foods that are already listed
 * in a sale slot. A sale slot's purchase goes from `ShowBuyProgress` through `ShowProgress`, which
 * attaches a progress UI to the slot photo, and comes back through `OnProgressBuy` into
 * `ShowState`, which pops a point effect at that slot.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("PizzaHolic/UI/SocialShop")]
public class PFDlgSocialShop : MonoBehaviour {
	//##################################################### 변수 선언
	public QUADELORGrid m_gridList;
	public PFDlgSocialShopItem[] m_Item;
	
	public QUADELORLabel	uiLabelEnable;
	public QUADELORLabel	uiLabelSale;
	public QUADELORTextNotice	uiNotice;
	
	public QUADELORDragable uiDragable;
	
	/// <summary>
	/// Pool of grid entries; entries are hidden rather than destroyed and then reused by _GetItem.
	/// </summary>
	private List<PFDlgSocialShopEnableItem> m_listEnableItem = new List<PFDlgSocialShopEnableItem>();
	private PFDlgSocialShopEnableItem m_dlgSelect;
	private PFDlgCommonProgressUI m_dlgProgress;
	
	//##################################################### 함수 선언
	public PFDlgSocialShopEnableItem select 
	{
		get { return m_dlgSelect; }
		set {
			// Moves the overlap highlight from the old selection to the new one, and null clears
			// it.
			if( m_dlgSelect != value ) {
				if( null != m_dlgSelect ) {
					m_dlgSelect.m_imageOverLap.gameObject.SetActive(false);
				}
				
				m_dlgSelect = value;
				
				if( null != m_dlgSelect ) {
					m_dlgSelect.m_imageOverLap.gameObject.SetActive(true);	
				}
			}
		}
	}
	
	//---------------------------------------------------
	void Start()
	{
		uiLabelSale.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ING_SALE");
	}
	
	// 640 x 960인 상태에서 480 x 800 해상도에서 위치 변경
	void Awake()
	{
		transform.position = EVDAZOMath.GetPosition2Camera(800.0f, 480.0f,
			 transform.position, PFConfig.m_fSrcCameraWidth);
	}
	
	//---------------------------------------------------
	void OnEnable()
	{
		if( QUADELORMgr.Inst.load )
			return;
		
		// Hides the main UI and pauses the option timer while the window is open; OnDisable undoes
		// both.
		PFUIDataMgr.dlgScreenEffect.Add(gameObject);
		
		PFDlgMainUI.ShowWindowUI(false, true, true);
		PFMgr.Inst.m_Option.PlayTimer(false);
		
		PFSoundMgr.Inst.Play("12");
		
		// A friend index other than "0" gets a different notice.
		if( "0" != PFMgr.Inst.m_Friend.index ) {
			uiNotice.AddText(PFXmlMgr.Inst.m_xmlText.GetText("TEXT_SOCIAL_NOTICE2"));
		} else {
			uiNotice.AddText(PFXmlMgr.Inst.m_xmlText.GetText("TEXT_SOCIAL_NOTICE1"));
			uiNotice.AddText(PFXmlMgr.Inst.m_xmlText.GetText("TEXT_SOCIAL_NOTICE1_1"));
		}
	}
	
	//---------------------------------------------------
	void OnDisable()
	{
		if( !QUADELORMgr.IsValid() )
			return;
		if( QUADELORMgr.Inst.load )
			return;
		
		PFDlgMainUI.ShowWindowUI(true, true, true);
		PFMgr.Inst.m_Option.PlayTimer(true);
	}
	
	//---------------------------------------------------
	public void OnClickClose( GameObject go )
	{
		PFSoundMgr.Inst.Play("6");
		ShowWindow(false);
	}
	
	//---------------------------------------------------
	public void OnClickSelectSaleItem( GameObject go )
	{
		int nSaleID = 0;
		int nSaleSlot = -1;
		
		if( null != go ) {
			PFDlgSocialShopItem dlgSelect = go.GetComponent<PFDlgSocialShopItem>();
			nSaleID = dlgSelect.data.nID;
			nSaleSlot = dlgSelect.data.nSlot;
		}
		
		for( int i = 0; i < m_Item.Length; i++ ) {
			// Only the slot that matches both the clicked ID and the slot number is selected; a
			// null go leaves ID 0, so every slot is deselected, which UpdateRegItem relies on.
			m_Item[i].SeletctItem( 
				(0 == nSaleID ||
				 -1 == nSaleSlot ||
				nSaleID != m_Item[i].data.nID ||
				nSaleSlot != m_Item[i].data.nSlot) ? false : true
			);
		}
	}
	
	//---------------------------------------------------
	public void ShowWindow(bool IsShow)
	{
		// Clears the highlight before toggling, so reopening never shows a stale selection.
		select = null;
		gameObject.SetActive(IsShow);
		if( IsShow ) {
			PFMgr.Inst.m_Help.ShowHelpSimple(( "0" == PFMgr.Inst.m_Friend.index ) ? 90 : 91);
			uiLabelEnable.text = PFXmlMgr.Inst.m_xmlText.GetText(( "0" == PFMgr.Inst.m_Friend.index ) ? "TEXT_ENABLE_SALE" : "TEXT_STOCK_AMOUNT");
			// Run after SetActive(true), because UpdateList returns early while the window is
			// inactive.
			UpdateList();
			UpdateRegItem();
		} else {
			PFMgr.Inst.m_Help.CloseHelpSimple();
		}
	}
	
	//---------------------------------------------------
	public void UpdateSaleInfo( int nSlot )
	{
		// Only the upper bound is checked; slots beyond m_Item are ignored.
		if( nSlot < m_Item.Length ) {
			m_Item[nSlot].UpdateInfo(PFMgr.Inst.m_SocialShop.list[nSlot]);
		}
	}
	
	//---------------------------------------------------
	public void UpdateList()
	{
		if( false == gameObject.activeSelf )
			return;
		
		// Every pooled entry is hidden first, and the loop below re-activates entries only for the
		// foods that qualify.
		foreach( PFDlgSocialShopEnableItem item in m_listEnableItem ) {
			if( null != item.gameObject ) {
				item.gameObject.SetActive(false);
			}
		}
		
		List<S_COOKINVEN> listInven = PFMgr.Inst.m_FoodInven.foodinven;
		foreach( S_COOKINVEN item in listInven ) {
			S_MATERIAL stMt;
			// Foods missing from either the material or the food list table are skipped.
			if( false == PFXmlMgr.Inst.m_xmlMaterial.GetData(item.nID, out stMt) )
				continue;
			
			S_FOODLIST stFL;
			if( false == PFXmlMgr.Inst.m_xmlFoodList.GetData(item.nID, out stFL) )
				continue;
			
			// A food needs at least a tenth of its scaled stock limit; a limit of 50 at rate 1.0
			// gives ceil 50, then 5, so a stack of 4 is skipped.
			if( Mathf.RoundToInt(0.1f * (float)Mathf.CeilToInt(stMt.nLimitInven * PFMgr.Inst.m_FoodInven.incAmountRate))
				> item.vcAmount.value ) {
				continue;
			}
			
			if( "0" != PFMgr.Inst.m_Friend.index ) {
				if( false == _CheckSaleItem(item.nID) ) {
					continue;
				}
			}
			
			// Reuses a pooled entry or creates one, then sets its name, id and amount.
			_AddEnableList(item);
		}
		
		m_gridList.Reposition();
		// Flags the drag area to recompute its bounds after the grid reposition.
		uiDragable.updateBound = true;
	}
	
	//---------------------------------------------------
	public void UpdateRegItem()
	{
		List<S_SocialShop> listSale = PFMgr.Inst.m_SocialShop.list;
		
		// listSale must not hold more entries than m_Item, since the loop indexes m_Item with the
		// same counter.
		for( int i = 0; i < listSale.Count; i++ ) {
			m_Item[i].UpdateInfo( listSale[i] );
		}
		
		OnClickSelectSaleItem(null);
	}
	
	//---------------------------------------------------
	public void DeleteSaleItem( int nSlot )
	{
		if( m_Item.Length <= nSlot )
			return;
		
		// Only the slot's display is disabled.
		m_Item[nSlot].IsEnable = false;
	}
	
	//---------------------------------------------------
	public void ShowState( PFUIDataMgr.E_DLGPOINT eType, int nSlot, int nPrice )
	{
		// Slots are matched by data.nSlot, not by array index, and only the first match gets the
		// effect.
		for( int i = 0; i < m_Item.Length; i++ ) {
			if( m_Item[i].data.nSlot == nSlot ) {
				PFDlgPointStateUI dlgPoint = PFUIDataMgr.GetDlgPointUI(
				eType, m_Item[i].m_imagePhoto.gameObject, nPrice);
				if( null != dlgPoint ) {
					dlgPoint.gameObject.SetActive(true);
				}
				return ;
			}
		}
	}
	
	//---------------------------------------------------
	public void ShowBuyProgress( int nSlot )
	{
		if( null != m_Item[nSlot] ) {
			// value3 is the sale price times a tenth of the scaled limit, negated; a quantity of 5
			// at a sell price of 20 gives -100.
			ShowProgress(
				new PFDlgCommonProgressUI.func(OnProgressBuy), nSlot, 2, 
				-(Mathf.RoundToInt(0.1f * (float)Mathf.CeilToInt(m_Item[nSlot].data.stXml.nLimitInven * PFMgr.Inst.m_FoodInven.incAmountRate)) * m_Item[nSlot].data.stXml.nSellPrice),
				false);
		}
	}
	//---------------------------------------------------
	public void ShowProgress( PFDlgCommonProgressUI.func func, int nValue1, int nValue2, int nValue3, bool IsWater )
	{
		// An out-of-range or empty slot shows no progress.
		if( nValue1 >= m_Item.Length || null == m_Item[nValue1] )
			return;
		
		m_dlgProgress = PFUIDataMgr.GetDlgCommonProgressUI(
			m_Item[nValue1].m_imagePhoto.gameObject, func, IsWater);
		if( null == m_dlgProgress )
			return;
		
		// Stored values are read back by the callback when the progress finishes.
		m_dlgProgress.offset = new Vector3(0, 16.5f, 0);
		m_dlgProgress.value1 = nValue1;
		m_dlgProgress.value2 = nValue2;
		m_dlgProgress.value3 = nValue3;
	}
	
	//---------------------------------------------------
	public void OnProgressBuy( PFDlgCommonProgressUI dlgCommonProgress )
	{
		// value2 becomes the effect type, value1 the slot and value3 the amount shown.
		ShowState((PFUIDataMgr.E_DLGPOINT)dlgCommonProgress.value2, 
			dlgCommonProgress.value1, dlgCommonProgress.value3);
	}
	
	//---------------------------------------------------
	private void _AddEnableList( S_COOKINVEN stInven )
	{
		PFDlgSocialShopEnableItem dlgItem = _GetItem();
		
		dlgItem.gameObject.name = stInven.nID.ToString();
		dlgItem.id = stInven.nID;
		dlgItem.amount = stInven.vcAmount.value;
	}
	
	//---------------------------------------------------
	private PFDlgSocialShopEnableItem _GetItem()
	{
		foreach( PFDlgSocialShopEnableItem item in m_listEnableItem ) {
			// An inactive entry is free; it is reactivated and handed out before any new one is
			// created.
			if( false == item.gameObject.activeSelf ) {
				item.gameObject.SetActive(true);
				return item;
			}	
		}
		
		GameObject goItem = QUADELORMgr.Inst.AddDlgItem(PFResource.FindUI("DlgSocialShop_MyItem"));
		if( null != goItem ) {
			PFDlgSocialShopEnableItem itemEnable = goItem.GetComponent<PFDlgSocialShopEnableItem>();
			goItem.hideFlags = HideFlags.DontSave;
			
			// New entries go under the grid so Reposition lays them out, and they are wired to the
			// shared drag area.
			goItem.transform.parent = m_gridList.transform;
			
			goItem.SetActive(true);
			
			itemEnable.uiDragableItem.m_uiDragable = uiDragable;
			
			m_listEnableItem.Add(itemEnable);
			
			return itemEnable;
		}
		
		// Returns null when the dialog item could not be created.
		return null;
	}
	
	//---------------------------------------------------
	private bool _CheckSaleItem( int nItemID )
	{
		for( int i = 0; i < m_Item.Length; i++ ) {
			// Slots without data are skipped; any slot whose data has this ID counts as listed.
			if( null != m_Item[i].data ) {
				if( nItemID == m_Item[i].data.nID ) {
					return true;
				}
			}
		}
		
		return false;
	}
}
