/*
 * Drives one item slot in a food shop window. Setting `id` resolves the slot's shop data from
 * `m_nObjID` and the item id, fills the name, amount, price and level labels, picks the price icon
 * and prepares the move and scale animations, so `objid` has to be set before `id`. Selecting the
 * slot shows the buy button, and `OnClickBuy` checks limits, `ap` and inventory, charges the price
 * and records the purchase. It then starts a one-second progress bar that `LateUpdate` advances
 * into a cooldown counted down to `data.dateTime`. Every state change is ignored until
 * `CheckUnlock` clears `m_IsLock`.
 */
using UnityEngine;

using System.Text;



//---------------------------------------------------
[AddComponentMenu("PizzaHolic/UI/DlgShopItem")]
public class PFDlgShopItem : MonoBehaviour {
	//##################################################### 변수 선언
	public QUADELORImage m_imageBG;
	public QUADELORImage m_imageItem;
	public QUADELORImage m_imageName;
	public QUADELORImage m_imagePrice;
	public QUADELORImage uiImageDailyMark;
	public QUADELORSprite m_imageCoolTime;
	public QUADELORImage m_imageOverLap;
	public GameObject m_goLock;
	
	public QUADELORLabel m_labelLvText;
	public QUADELORButton m_btnBuy;
	public QUADELORProgressBar m_progressBuy;
	
	public QUADELORLabel m_labelName;
	public QUADELORLabel m_labelTime;
	public QUADELORLabel m_labelAmount;
	
	public QUADELORLabel m_labelPrice;
	public QUADELORLabel m_labelBuy;
	
	/// <summary>
	/// Filled once in Awake with every widget under this object, including inactive-free children
	/// found then; RemovePanel walks this array.
	/// </summary>
	private QUADELORWidget[] m_widgets;
	
	private StringBuilder m_sb = new StringBuilder();
	private S_ShopItem m_stShopItem;
	private int m_nObjID;
	private int m_nItemID;
	// 재고 상태
	private E_FOODINVEN_STATE m_eInvenState;
	/// <summary>
	/// Starts at Total so the first assignment of a real price type always counts as a change and
	/// sets the icon.
	/// </summary>
	private E_SHOP_STATE m_eState = E_SHOP_STATE.Total;
	private E_Price m_ePrice = E_Price.Total;
	
	private QUADELORAniObjectMove m_aniMove;
	private QUADELORAniObjectScale m_aniScale;
	private float m_fMovePosZ;
	
	private System.TimeSpan m_timeSpan;
	private System.DateTime m_dateTimeBuy;
	private bool m_IsProgress = false;
	/// <summary>
	/// Starts locked; while true the state setter returns at once, so the slot stays in its initial
	/// visuals until CheckUnlock unlocks it.
	/// </summary>
	private bool m_IsLock = true;
	
	//##################################################### 함수 선언
	public QUADELORImage imgBG
	{
		get { return m_imageBG; }
	}
	
	public string imgName
	{
		set {
			m_imageItem.spriteName = value;
			// Resizes the item image to the shop's configured size after each sprite change.
			QUADELORWidget.ReSizeImage(m_imageItem, PFConfig.m_ptImageSizeShop2F);
		}
	}
	
	public EVDAZOAtlas atlas
	{
		set { m_imageItem.atlas = value; }
	}
	
	public int objid
	{
		set {
			if( m_nObjID != value ) {
				m_nObjID = value;
			}
		}
		get { return m_nObjID; }
	}
	
	public int id
	{
		set {
			// Only a changed id refreshes the labels, so reassigning the same id does nothing.
			if( m_nItemID != value ) {
				m_nItemID = value;
				// Reading data here resolves and caches the shop entry from the current objid and
				// the new id when none is cached yet.
				m_labelName.text = data.stXml.szName;
				m_labelAmount.text = "x" + data.stXml.nAmount.ToString();
				m_labelPrice.number = data.stXml.nPrice;
				
				m_labelLvText.text = data.stXml.nReqLv.ToString();
				
				// Goes through the priceType setter so the price icon follows the item's price
				// type.
				priceType = data.stXml.ePrice;
				
				_SetAnimation();
			}
		}
		get { return m_nItemID; }
	}
	
	public S_ShopItem data
	{
		set { m_stShopItem = value; }
		get {
			// Looked up once and then cached; OnClickBuy replaces it with the entry returned by
			// SetOrderItem.
			if( null == m_stShopItem ) {
				m_stShopItem = PFMgr.Inst.m_Shop.FindItem(m_nObjID, m_nItemID);
			}
			return m_stShopItem;
		}
	}
	
	public float posZ
	{
		set {
			m_fMovePosZ = value;
			// The value goes into the y component of the move destination, whose x is the screen
			// width.
			aniMove.dstpos = new Vector3(Screen.width, m_fMovePosZ, 0);
		}
	}
	
	public E_Price priceType
	{
		set {
			if( m_ePrice != value ) {
				string imageKey = string.Empty;
				m_ePrice = value;
				switch( m_ePrice ) {
				// objid 30 selects the goods shop sprites and any other objid the meat shop ones;
				// price types without a case leave imageKey as string.Empty.
				case E_Price.money: imageKey = (m_nObjID == 30)?"Ui_GoodsShop_Item_Money":"Ui_MeatShop_Item_Money"; break;
				case E_Price.social: imageKey = (m_nObjID == 30)?"Ui_GoodsShop_Item_Social":"Ui_MeatShop_Item_Social"; break;
				}
				m_imagePrice.spriteName = imageKey;
			}
		}
	}
	
	public E_SHOP_STATE state
	{
		set {
			if( m_IsLock )
				return;
			
			m_eState = value;
			switch( m_eState ) {
			case E_SHOP_STATE.normal:
				// Rewinds the fly-out animations and restores the image size, since the scale
				// animation shrinks the item image toward zero.
				aniMove.reset = true;
				aniScale.reset = true;
				
				QUADELORWidget.ReSizeImage(m_imageItem, PFConfig.m_ptImageSizeShop2F);
				
				m_btnBuy.gameObject.SetActive(false);
				m_imageCoolTime.gameObject.SetActive(false);
				m_imageItem.gameObject.SetActive(true);
				break;
			case E_SHOP_STATE.buy:
				m_btnBuy.gameObject.SetActive(true);
				m_imageCoolTime.gameObject.SetActive(false);
				m_imageItem.gameObject.SetActive(true);
				break;
			case E_SHOP_STATE.cooltime:
				// While the one-second buy progress runs, the state is recorded as cooltime but
				// the visuals stay put; LateUpdate sets cooltime again after progress ends, and
				// only then are the button and item hidden and the cooldown sprite shown.
				if( false == m_IsProgress ){
					m_btnBuy.gameObject.SetActive(false);
					m_imageCoolTime.gameObject.SetActive(true);
					m_imageItem.gameObject.SetActive(false);
				}
				break;
			}
		}
		get { return m_eState; }
	}
	
	public QUADELORAniObjectMove aniMove
	{
		get {
			if( null == m_aniMove ) {
				m_aniMove = m_imageItem.gameObject.GetComponent<QUADELORAniObjectMove>();
			}
			return m_aniMove;
		}
	}
	
	public QUADELORAniObjectScale aniScale
	{
		get {
			if( null == m_aniScale ) {
				m_aniScale = m_imageItem.gameObject.GetComponent<QUADELORAniObjectScale>();
			}
			return m_aniScale;
		}
	}
	
	//---------------------------------------------------
	void Awake()
	{
		m_widgets = GetComponentsInChildren<QUADELORWidget>();
	}
	
	//---------------------------------------------------
	void Start()
	{
		//TEXT_DO_BUY = 구매하기
		m_labelBuy.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_DO_BUY");
	}
	
	//---------------------------------------------------
	void OnEnable()
	{
		// Load 종료하면 Widget이 풀리지 않아 Crash Error 발생
		if( QUADELORMgr.Inst.load )
			return;
		
		// Refreshes the progress bar at once instead of waiting for the next frame.
		if( m_IsProgress ) {
			LateUpdate();
		}
	}
	
	//---------------------------------------------------
	void LateUpdate()
	{
		if( PFTimeManager.Inst.isWait ) {
			return;
		}
		
		_CheckDailyMark();
		
		if( m_IsProgress ) {
			// Progress is measured in seconds since the purchase and capped at 1, so the bar fills
			// in one second; 0.4 s after buying it sits at 0.4.
			float fProgressPos = (float)PFTimeManager.Inst.dateTimeNow.Subtract(m_dateTimeBuy).TotalSeconds;
			fProgressPos = Mathf.Min(fProgressPos, 1);
			
			m_progressBuy.pos = fProgressPos;
			if( 0.999f <= fProgressPos ) {	// 앵커 anim이 초기화 되지 않는 문제로 다 돌아가기 전에 체크
				m_IsProgress = false;
				state = E_SHOP_STATE.cooltime;
			}
		}
		
		// m_eState is already cooltime during the progress, so the countdown label also updates
		// then.
		if( m_eState == E_SHOP_STATE.cooltime ) {
			m_timeSpan = data.dateTime.Subtract(PFTimeManager.Inst.dateTimeNow);
			int nTotalSec = (int)m_timeSpan.TotalSeconds;
			// Negative remaining time is clamped so the label never shows a negative value.
			nTotalSec = Mathf.Max(0, nTotalSec);
			
			m_sb.Length = 0;
			// Minutes and seconds are padded to two digits; 125 s left shows as 02:05.
			m_sb.Append((nTotalSec/60).ToString("00.##"));
			m_sb.Append(":");
			m_sb.Append((nTotalSec%60).ToString("00.##"));
			
			m_labelTime.text = m_sb.ToString();
			
			// Once the cooldown reaches zero the slot returns to normal, which resets the
			// animations.
			if( 0 >= nTotalSec ) {
				state = E_SHOP_STATE.normal;
			}
		}
	}
	
	public void RemovePanel()
	{
		foreach( QUADELORWidget item in m_widgets ) {
			if( null != item ) {
				item.RemovePanel();
			}
		}
	}
	
	public void SetSelectItem(bool IsSelect)
	{
		// When FoodMastery.totalsizeup is below the item's nReqLv, selecting and deselecting are
		// both ignored.
		if( PFMgr.Inst.m_FoodMastery.totalsizeup < data.stXml.nReqLv )
			return;
		
		if( IsSelect ) {
			// Clears the bar left over from an earlier purchase before the buy button appears.
			m_progressBuy.pos = 0;
			
			state = E_SHOP_STATE.buy;
			
			PFSoundMgr.Inst.Play("10");
		} else {
			// Deselection only collapses a slot that is showing the buy button with no progress
			// running; slots in cooldown keep their state.
			if( false == m_IsProgress && m_eState == E_SHOP_STATE.buy ) {
				state = E_SHOP_STATE.normal;
			}
		}
	}
	
	public void OnClickBuy( GameObject go )
	{
		// A second click during the progress or the cooldown does nothing.
		if( m_eState == E_SHOP_STATE.buy && false == m_IsProgress ) {
			
			// A positive result opens a popup chosen by the price type and shows that number, and
			// the purchase stops there; only zero or less continues.
			int nLimit = PFMgr.Inst.m_Shop.GetBuyItem(m_ePrice, m_nObjID, m_nItemID);
			if( 0 < nLimit ) {
				string strText = nLimit.ToString();
				switch( m_ePrice ) {
				case E_Price.money:
					PFUIDataMgr.dlgPopupSocialMsgOK.price = nLimit;
					PFUIDataMgr.dlgPopupSocialMsgOK.popType = 3;
					PFUIDataMgr.dlgPopupSocialMsgOK.SetText(strText);
					PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;
					break;
				case E_Price.cash:
					PFUIDataMgr.dlgPopupSocialMsgOK.price = nLimit;
					PFUIDataMgr.dlgPopupSocialMsgOK.popType = 8;		// 다이아 구매
					PFUIDataMgr.dlgPopupSocialMsgOK.SetText(strText);
					PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;
					break;	
				case E_Price.social:
					PFUIDataMgr.dlgPopupSocialMsgOK.popType = 13;
					PFUIDataMgr.dlgPopupSocialMsgOK.SetText(strText);
					PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;
					break;	
				}
			} else if( 0 >= PFMgr.Inst.m_User.ap ) {
				PFMgr.Inst.m_Help.ShowHelpSimple(80);
				
				PFUIDataMgr.dlgPopupSocialMsgOK.price = 1;
				PFUIDataMgr.dlgPopupSocialMsgOK.popType = 17;
				PFUIDataMgr.dlgPopupSocialMsgOK.SetText(string.Empty);
				PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;
			} else {
				state = E_SHOP_STATE.buy;
				
				m_eInvenState = PFMgr.Inst.m_FoodInven.GetUpdateItemState(m_nItemID, data.stXml.nAmount);
				// Stock is full when the held amount reaches ceil(nLimitInven × incAmountRate);
				// with a limit of 50 and a rate of 1.1, holding 55 or more blocks the purchase.
				if( Mathf.CeilToInt(data.stXml.nLimitInven * PFMgr.Inst.m_FoodInven.incAmountRate) <=
					PFMgr.Inst.m_FoodInven.FindItemAmount(m_nItemID) ) {
					PFUIDataMgr.dlgPopupSocialMsgOK.popType = 104;
					PFUIDataMgr.dlgPopupSocialMsgOK.SetText("[" + data.stXml.szName + "]");
					PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;
				} else if( E_FOODINVEN_STATE.Disable == m_eInvenState ) {
					PFUIDataMgr.dlgPopupSocialMsgOK.popType = 102;
					PFUIDataMgr.dlgPopupSocialMsgOK.SetText(string.Empty);
					PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;
				} else {
					PFSoundMgr.Inst.Play("35");
					
					// Any other inventory state skips the charge and the purchase record, but
					// still runs the progress and cooldown below.
					if( E_FOODINVEN_STATE.Enable == m_eInvenState ||
						E_FOODINVEN_STATE.Overflow == m_eInvenState ) {
						int nBuyPerMoney = 0;
						int nBuyPerCash = 0;
						int nBuyPerSoc = 0;
						switch( m_ePrice ) {
						case E_Price.money:
							// During the tutorial the item costs nothing, and the zero amount is
							// also what SetBuyItem records.
							nBuyPerMoney = PFMgr.Inst.m_Tutorial.play ? 0 : data.stXml.nPrice;
							PFMgr.Inst.m_User.UpdateMoney(-nBuyPerMoney, null, null, null);
							break;
						case E_Price.cash:
							nBuyPerCash = PFMgr.Inst.m_Tutorial.play ? 0 : data.stXml.nPrice;
							PFMgr.Inst.m_User.UpdateCash(-nBuyPerCash, null, gameObject, EVDAZOCamera.current);
							break;
						case E_Price.social:
							nBuyPerSoc = PFMgr.Inst.m_Tutorial.play ? 0 : data.stXml.nPrice ;
							PFMgr.Inst.m_User.UpdateSP(-nBuyPerSoc, null, gameObject, EVDAZOCamera.current);
							break;
						}
						


						PFDlgPointStateUI dlgPoint = PFUIDataMgr.GetDlgPointUI(PFUIDataMgr.E_DLGPOINT.Action, m_btnBuy.gameObject, -1);
						if (dlgPoint)
						{
							dlgPoint.gameObject.SetActive(true);
						}

						PFMgr.Inst.m_Shop.SetBuyItem(m_nObjID, m_nItemID, data.stXml.nAmount, nBuyPerMoney, nBuyPerCash, nBuyPerSoc);

						PFMgr.Inst.m_Quest.Update(E_Log.BuyMaterial, m_nItemID, 1);
						
					}
					

					// The purchase time is the starting point for the progress that LateUpdate
					// measures.
					m_dateTimeBuy = PFTimeManager.Inst.dateTimeNow;
					m_IsProgress = true;
					
					aniMove.play = true;
					aniScale.play = true;
					
					state = E_SHOP_STATE.cooltime;
					
					// The returned entry's dateTime is what the cooldown countdown in LateUpdate
					// runs toward.
					data = PFMgr.Inst.m_Shop.SetOrderItem(m_nObjID, m_nItemID);
					
					PFMgr.Inst.m_Help.ShowHelpSimple(101);
				}
			}
		}
	}
	
	//---------------------------------------------------
	public bool CheckUnlock()
	{
		// Returns false at once for a slot that is already unlocked, so this can be called
		// repeatedly.
		if( false == m_IsLock )
			return false;
		
		// An item with quest id 0 has no unlock condition; it is unlocked here without touching
		// its z position.
		if( 0 == data.stXml.nQuestID ) {
			m_IsLock = false;
		}
		
		if( 0 != data.stXml.nQuestID && m_IsLock ) {
			if( false == PFMgr.Inst.m_Quest.IsCompleteQuest(data.stXml.nQuestID) ) {
				// A slot whose quest is not yet complete is hidden and stays locked.
				gameObject.SetActive(false);
			} else {
				m_IsLock = false;
			}
			
			if( false == m_IsLock ) {
				Vector3 pt = transform.localPosition;
				// Zeroes local z when a quest unlocks the slot.
				pt.z = 0;
				transform.localPosition = pt;
			}
		}
		
		// true means the slot is still locked.
		return m_IsLock;
	}
	
	//---------------------------------------------------
	public void CheckEnableCtrl()
	{
		if( PFMgr.Inst.m_FoodMastery.totalsizeup >= data.stXml.nReqLv ) {
			// Only hides the lock overlay and never shows it again.
			m_goLock.SetActive(false);
		}
	}
	
	//---------------------------------------------------
	private void 		_SetAnimation()
	{
		// Move
		aniMove.go = m_imageItem.gameObject;
		aniMove.srcpos = m_imageItem.transform.localPosition;
		// Uses the current m_fMovePosZ, so posZ set earlier is kept; posZ set later overwrites
		// dstpos directly.
		aniMove.dstpos = new Vector3(Screen.width, m_fMovePosZ, 0);
		
		aniMove.speed = 2.0f;
		aniMove.SrcCount = 1;
		
		// Scale
		aniScale.go = m_imageItem.gameObject;
		aniScale.srcScale = m_imageItem.transform.localScale;
		aniScale.dstScale = new Vector3(0, 0, 0);
		
		aniScale.speed = 1.0f;
		aniScale.count = 1;
	}
	
	//---------------------------------------------------
	private void	_CheckDailyMark()
	{
		bool IsActive = false;
		// Ids of zero or less never show the daily sale mark.
		if( 0 < m_nItemID ) {
			IsActive = PFMgr.Inst.m_DailyFood.IsDailySale(m_nItemID);
		}
		
		uiImageDailyMark.gameObject.SetActive(IsActive);
	}
}
