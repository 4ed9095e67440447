/*
 * Timer dialog for one cooking, growing or shop-cooldown object, chosen by id cast to E_FOOD_TYPE
 * plus index. OnEnable fetches the matching record from PFMgr: main food and its upgrade, instant
 * food, plant or shop item. Every frame, Update reads that record's remaining seconds, redraws
 * hours, minutes, seconds and the GetTime2Cash price, and hides the window once the record is
 * missing or leaves its timed state. Buy, remove and the four reduction-item buttons fill
 * PFUIDataMgr.dlgFoodStateMsg and either show it or call its OnClickConfirm at once. ShowWindow
 * keeps that dialog's visibility tied to this one.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/Popup/DlgPopupFoodState")]
public class PFDlgPopupFoodState : MonoBehaviour
{
		/// <summary>
		/// Layered part images. SetImage fills the first nImageCnt of them from the parts-food
		/// table and blanks the rest.
		/// </summary>
		public QUADELORImage[]		m_imageFood;
		public QUADELORImage		m_imageFoodBG;
		public QUADELORLabel 		uiLabel15;
		public QUADELORLabel 		uiLabel30;
		public QUADELORLabel 		uiLabel60;
		public QUADELORLabel 		uiLabel240;
		public QUADELORButton		m_btnCancel;
		public QUADELORLabel		m_labelH;
		public QUADELORLabel		m_labelM;
		public QUADELORLabel		m_labelS;		
		public QUADELORLabel		m_labelName;
		public QUADELORLabel		m_labelPrice;
		public QUADELORLabel		m_labelAmount;
		public QUADELORLabel		m_labelQuick;
		public QUADELORImage		m_imageItem;
		/// <summary>
		/// Indexed in step with uiSpriteBtnEff and the item order in SetAmount, so both need at
		/// least four entries.
		/// </summary>
		public QUADELORLabel[]		m_labelItemAmount;
		public QUADELORSprite[] uiSpriteBtnEff;

		private PFDlgMainFoodState				m_dlgMainFoodState = null;					
		private PFDlgInstantState				m_dlgInstantState = null;					
		private PFDlgPlantState					m_dlgPlantState = null;								
		private QUADELORShow						m_uiShow = null;
		/// <summary>
		/// Holds an E_FOOD_TYPE value as an int, which selects the lookup and timer branch.
		/// m_nObjectIndex picks the instance within that kind.
		/// </summary>
		private int								m_nObjectID = 0;
		private int								m_nObjectIndex = 0;
		/// <summary>
		/// Reset to -1 on each enable so the first shown Update redraws even when the remaining
		/// time is 0.
		/// </summary>
		private int								m_nTotalSec = -1;
		/// <summary>
		/// Stays -1 until Update has computed a price, and OnClickBuy does nothing while it is -1.
		/// It is not reset on enable.
		/// </summary>
		private int								m_nCash = -1;
		/// <summary>
		/// Applied to the cancel button each time ShowWindow(true) runs.
		/// </summary>
		private bool							m_IsShowCancelBtn = false;
		/// <summary>
		/// Lets Update fall back to the upgrade timer for pizza and pasta when the food itself is
		/// not cooking.
		/// </summary>
		private bool							m_IsUpgrade = false;
		private S_MainFood						m_stMainFood;
		private S_Instant						m_stInstant;
		private S_PlantUnit						m_stPlant;
		private S_Upgrade						m_stUpgrade;
		private S_ShopItem						m_stShopItem;
		
		public QUADELORShow uiShow {
				get {
						if (null == m_uiShow) {
								m_uiShow = GetComponent<QUADELORShow> ();
						}
			
						return m_uiShow;
				}
		}
		
		public PFDlgMainFoodState dlgMainFoodState {
				set {
						m_dlgMainFoodState = value;
				}
		}
		
		public PFDlgInstantState dlgInstantState {
				set {
						m_dlgInstantState = value;
				}
		}
		public PFDlgPlantState dlgPlantState {
				set {
						m_dlgPlantState = value;
				}
		}
		
		public int index {
				set {
						m_nObjectIndex = value;
				}
		}
		
		public int id {
				get {
						return m_nObjectID;
				}

				set {
						m_nObjectID = value;
				}
		}
		
		/// <summary>
		/// Values of 0 or less hide the label instead of showing x0.
		/// </summary>
		public int amount {
				set {
						if (0 < value) {
								m_labelAmount.text = "x" + value.ToString ();
								m_labelAmount.gameObject.SetActive (true);
						} else {
								m_labelAmount.gameObject.SetActive (false);
						}
				}
		}
		
		public string itemname {
				set {
						m_labelName.text = value;
				}
		}
		
		/// <summary>
		/// Parses the label text back rather than reading m_nCash, so it returns whichever value
		/// this setter or Update wrote last.
		/// </summary>
		public int price {
				get {
						return SIXCommon.TryToParserInt (m_labelPrice.text);
				}
		
				set {
						m_labelPrice.text = value.ToString ();
				}
		}


		public EVDAZOAtlas atlas{
				set
				{
						m_imageItem.atlas = value;
				}
		}
		
		public string image {
				set {
						m_imageItem.spriteName = value;
						// The sprite is resized to the material-info size each time it is set.
						QUADELORWidget.ReSizeImage (m_imageItem, PFConfig.m_ptImageSizeMaterialInfo);
				}
		}
		
		public bool enableRemove {
				set {
						m_IsShowCancelBtn = value;
				}
		}
		
		public bool upgrade {
				set {
						m_IsUpgrade = value;
				}
		}
		
		void Start ()
		{
				m_labelQuick.text		= PFXmlMgr.Inst.m_xmlText.GetText ("TEXT_QUICK_CLEAR");
				uiLabel15.text			= "-15" + PFXmlMgr.Inst.m_xmlText.GetText ("TEXT_MIN");
				uiLabel30.text			= "-30" + PFXmlMgr.Inst.m_xmlText.GetText ("TEXT_MIN");
				uiLabel60.text			= "-1"  + PFXmlMgr.Inst.m_xmlText.GetText ("TEXT_HOUR");
				uiLabel240.text			= "-4"  + PFXmlMgr.Inst.m_xmlText.GetText ("TEXT_HOUR");
		}
		
		void OnEnable ()
		{
				if (QUADELORMgr.Inst.load)
						return;

				PFUIDataMgr.dlgScreenEffect.Add (gameObject);
				PFSoundMgr.Inst.Play ("12");
				// All records are cleared first. A kind whose lookup finds nothing leaves its
				// record null, and Update then hides the window.
				m_stMainFood		= null;
				m_stInstant			= null;
				m_stPlant			= null;
				m_stUpgrade			= null;
				m_stShopItem		= null;
				m_nTotalSec			= -1;
				// Instant foods are looked up by type alone, main food by index alone, and plants
				// and shop items by both.
				E_FOOD_TYPE	eFood	= (E_FOOD_TYPE)m_nObjectID;
				switch (eFood) {
				case E_FOOD_TYPE.E_FOOD_PIZZA:
				case E_FOOD_TYPE.E_FOOD_PASTA:
						m_stMainFood = PFMgr.Inst.m_MainFood.Find (m_nObjectIndex);
						m_stUpgrade = PFMgr.Inst.m_MainFood.FindUpgrade (m_nObjectIndex);								
						break;				
				case E_FOOD_TYPE.E_FOOD_DOUGH:
				case E_FOOD_TYPE.E_FOOD_SOURCE:
				case E_FOOD_TYPE.E_FOOD_MEAT:
				case E_FOOD_TYPE.E_FOOD_CHEESE:
						m_stInstant = PFMgr.Inst.m_Instant.Find (m_nObjectID);
						break;
				case E_FOOD_TYPE.E_FOOD_MATERIAL_1:
				case E_FOOD_TYPE.E_FOOD_MATERIAL_2:
				case E_FOOD_TYPE.E_FOOD_MATERIAL_3:
				case E_FOOD_TYPE.E_FOOD_MATERIAL_4:
				case E_FOOD_TYPE.E_FOOD_MATERIAL_5:
				case E_FOOD_TYPE.E_FOOD_MATERIAL_6:
						m_stPlant = PFMgr.Inst.m_Plant.Find (m_nObjectID, m_nObjectIndex);
						break; 	
				case E_FOOD_TYPE.E_FOOD_SHOP_FOOD:
				case E_FOOD_TYPE.E_FOOD_SHOP_MEAT:
						m_stShopItem = PFMgr.Inst.m_Shop.FindItem (m_nObjectID, m_nObjectIndex);	
						break;
				}
		}
		
		void OnDisable ()
		{
				// Nothing is cleared when QUADELORMgr.IsValid() is false.
				if (!QUADELORMgr.IsValid ())
						return;

				// Once these links are dropped, ShowProgress does nothing until a setter links a
				// dialog again.
				m_dlgMainFoodState		= null;
				m_dlgInstantState		= null;
				m_dlgPlantState			= null;	
		}
		
		void Update ()
		{
				E_FOOD_TYPE	eFood	= (E_FOOD_TYPE)m_nObjectID;
				// Stays 0 in every branch that hides the window.
				int nTotalSec		= 0;
				switch (eFood) {
				case E_FOOD_TYPE.E_FOOD_PIZZA:
				case E_FOOD_TYPE.E_FOOD_PASTA:
						// Cooking takes priority. The upgrade timer is used only when upgrade was
						// set true and the main food is not cooking.
						if (null != m_stMainFood && m_stMainFood.objectMainFood.state == E_MAINFOOD_STATE.Cooking) {
								nTotalSec = m_stMainFood.objectMainFood.totalSec;
						} else if (m_IsUpgrade && null != m_stUpgrade && m_stUpgrade.objectMainFood.state == E_MAINFOOD_STATE.Upgrade) {
								nTotalSec = m_stUpgrade.objectMainFood.totalSec;
						} else {
								ShowWindow (false);
						}	
						break;
				case E_FOOD_TYPE.E_FOOD_DOUGH:
				case E_FOOD_TYPE.E_FOOD_SOURCE:
				case E_FOOD_TYPE.E_FOOD_MEAT:
				case E_FOOD_TYPE.E_FOOD_CHEESE:
						if (null != m_stInstant && m_stInstant.objectInstant.state == E_INSTANT_STATE.Cooking) {
								nTotalSec = m_stInstant.objectInstant.totalSec;
						} else {
								ShowWindow (false);
						}
						break;
				case E_FOOD_TYPE.E_FOOD_MATERIAL_1:
				case E_FOOD_TYPE.E_FOOD_MATERIAL_2:
				case E_FOOD_TYPE.E_FOOD_MATERIAL_3:
				case E_FOOD_TYPE.E_FOOD_MATERIAL_4:
				case E_FOOD_TYPE.E_FOOD_MATERIAL_5:
				case E_FOOD_TYPE.E_FOOD_MATERIAL_6:
						if (null != m_stPlant) {
								// Plants are timed only while in Sprout or Grow. Any other state
								// hides the window.
								if (m_stPlant.objectPlantUnit.state == E_PLANT_STATE.Sprout ||
										m_stPlant.objectPlantUnit.state == E_PLANT_STATE.Grow)
										nTotalSec = m_stPlant.objectPlantUnit.totalSec;
								else
										ShowWindow (false);
						} else {
								ShowWindow (false);
						}	
						break;
				case E_FOOD_TYPE.E_FOOD_SHOP_FOOD:
				case E_FOOD_TYPE.E_FOOD_SHOP_MEAT:
						if (null != m_stShopItem && m_stShopItem.eState == E_SHOP_STATE.cooltime) {
								// Shop items store an end time, so the remaining seconds are that
								// time minus now. An end time already past gives a negative count,
								// which is clamped to 0 below.
								System.TimeSpan span = m_stShopItem.dateTime.Subtract (PFTimeManager.Inst.dateTimeNow);
								nTotalSec = (int)span.TotalSeconds;	
						} else {
								ShowWindow (false);
						}
						break;
	
				}
		
				// The new unclamped count is compared with the stored clamped one, and nothing is
				// redrawn while the window is hidden.
				if (uiShow.show && m_nTotalSec != nTotalSec) {
						m_nTotalSec = nTotalSec;
						m_nTotalSec	= Mathf.Max (0, m_nTotalSec);
						// Example: 3725 seconds gives 01 hours, 02 minutes and 05 seconds. Hours
						// do not wrap, so 90000 seconds shows 25.
						m_labelH.text = ((int)(m_nTotalSec / 3600)).ToString ("00.##");
						m_labelM.text = ((int)(m_nTotalSec / 60) % 60).ToString ("00.##");
						m_labelS.text = ((int)(m_nTotalSec % 60)).ToString ("00.##");

                        // The price label is written only when the price changes, and m_nCash
                        // keeps the value for OnClickBuy.
                        int nCash = PFConfig.GetTime2Cash(m_nTotalSec);
						if (m_nCash != nCash) {
								m_labelPrice.text = nCash.ToString ();
								m_nCash = nCash;
						}
				}
		}
		
		public void ShowWindow (bool IsShow)
		{
				// Hiding also hides dlgFoodStateMsg, so the confirmation never outlives this
				// timer. Showing passes it the current id and index, refreshes counts and sets the
				// cancel button.
				uiShow.show = IsShow;
				if (IsShow) {					
						PFSoundMgr.Inst.Play ("12");
						PFUIDataMgr.dlgFoodStateMsg.id = m_nObjectID;
						PFUIDataMgr.dlgFoodStateMsg.index = m_nObjectIndex;
						SetAmount ();
						m_btnCancel.gameObject.SetActive (m_IsShowCancelBtn);
				} else {
						PFUIDataMgr.dlgFoodStateMsg.uiShow.show = false;
				}
		}
		
		public void OnClickClose (GameObject go)
		{
                if (!uiShow.show)
                    return;

				PFSoundMgr.Inst.Play ("6");
				ShowWindow (false);
		}
		
		public void OnClickRemove (GameObject go)
		{
				// With 0 or fewer ap, removal is refused: help 80 and a shortfall dialog with
				// price 1 are shown instead.
				if (0 >= PFMgr.Inst.m_User.ap) {
						PFMgr.Inst.m_Help.ShowHelpSimple (80);
						PFUIDataMgr.dlgPopupSocialMsgOK.price = 1;
						PFUIDataMgr.dlgPopupSocialMsgOK.popType = 17;
						PFUIDataMgr.dlgPopupSocialMsgOK.SetText (string.Empty);
						PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;
						return;
				}
				
				PFUIDataMgr.dlgFoodStateMsg.popType = 51;
				PFUIDataMgr.dlgFoodStateMsg.type = E_FoodState.Remove;
				PFUIDataMgr.dlgFoodStateMsg.uiShow.show = true;
		}
		
		public void OnClickBuy (GameObject go)
		{
				// The click is ignored until Update has priced this object.
				if (-1 == m_nCash)
						return;
				// During the tutorial the cash check is skipped, and the cost sent below is 0.
				if (!PFMgr.Inst.m_Tutorial.play && PFMgr.Inst.m_User.cash < m_nCash) {
						PFUIDataMgr.dlgPopupSocialMsgOK.price = m_nCash - PFMgr.Inst.m_User.cash;
						PFUIDataMgr.dlgPopupSocialMsgOK.popType = 7;
						PFUIDataMgr.dlgPopupSocialMsgOK.SetText (string.Empty);
						PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;
						return;
				}
		
				// No confirmation is shown. OnClickConfirm is called directly with the Quick type
				// and the cost.
				PFUIDataMgr.dlgFoodStateMsg.popType = 52;
				PFUIDataMgr.dlgFoodStateMsg.type = E_FoodState.Quick;
				PFUIDataMgr.dlgFoodStateMsg.cash = PFMgr.Inst.m_Tutorial.play ? 0 : m_nCash;
				PFUIDataMgr.dlgFoodStateMsg.OnClickConfirm (null);
		}

		public void OnClickFuncBtn1 (GameObject go)
		{
				// Like the cash button, each item button calls OnClickConfirm at once. Only the
				// item ID differs among the four.
				PFUIDataMgr.dlgFoodStateMsg.popType = 50;
				PFUIDataMgr.dlgFoodStateMsg.itemID = PFXmlMgr.Inst.m_xmlConfig.m_nItemIDReduceTime15;
				PFUIDataMgr.dlgFoodStateMsg.type = E_FoodState.UseItem;
				PFUIDataMgr.dlgFoodStateMsg.OnClickConfirm (null);				
		}
		
		public void OnClickFuncBtn2 (GameObject go)
		{
				PFUIDataMgr.dlgFoodStateMsg.popType = 50;
				PFUIDataMgr.dlgFoodStateMsg.itemID = PFXmlMgr.Inst.m_xmlConfig.m_nItemIDReduceTime30;
				PFUIDataMgr.dlgFoodStateMsg.type = E_FoodState.UseItem;
				PFUIDataMgr.dlgFoodStateMsg.OnClickConfirm (null);
		}
		
		public void OnClickFuncBtn3 (GameObject go)
		{
				PFUIDataMgr.dlgFoodStateMsg.popType = 50;
				PFUIDataMgr.dlgFoodStateMsg.itemID = PFXmlMgr.Inst.m_xmlConfig.m_nItemIDReduceTime60;
				PFUIDataMgr.dlgFoodStateMsg.type = E_FoodState.UseItem;
				PFUIDataMgr.dlgFoodStateMsg.OnClickConfirm (null);
		}
		
		public void OnClickFuncBtn4 (GameObject go)
		{
				PFUIDataMgr.dlgFoodStateMsg.popType = 50;
				PFUIDataMgr.dlgFoodStateMsg.itemID = PFXmlMgr.Inst.m_xmlConfig.m_nItemIDReduceTime240;
				PFUIDataMgr.dlgFoodStateMsg.type = E_FoodState.UseItem;
				PFUIDataMgr.dlgFoodStateMsg.OnClickConfirm (null);
		}
		
		public void SetImage (int nFoodID)
		{
				// nFoodID 0 shows the single item image and hides the dish and part layers. Any
				// other ID hides the item image and builds the dish from the parts-food table.
				if (nFoodID == 0) {
						if (null != m_imageItem)
								m_imageItem.gameObject.SetActive (true);
						if (null != m_imageFoodBG)
								m_imageFoodBG.gameObject.SetActive (false);
						for (int i = 0; i < m_imageFood.Length; i++) {
								if (null != m_imageFood [i])
										m_imageFood [i].gameObject.SetActive (false);
						}
				} else {
						if (null != m_imageItem)
								m_imageItem.gameObject.SetActive (false);						
						
									S_PartsFoodXml partsfoodXml;
									bool IsLoadXMLComplete = false;
									IsLoadXMLComplete = PFXmlMgr.Inst.m_xmlPartsFood.GetData (nFoodID, out partsfoodXml);								
									if (null != m_imageFoodBG) {
												if (IsLoadXMLComplete) {
														m_imageFoodBG.atlas = PFResource.FindAtlas (partsfoodXml.strAtlas);
														_SetImage (m_imageFoodBG, partsfoodXml.strDish);
												}
										// The dish background is shown only if the table lookup
										// succeeded.
										m_imageFoodBG.gameObject.SetActive (IsLoadXMLComplete);
									}									
					for (int i = 0; i < m_imageFood.Length; i++) {
											if (null == m_imageFood [i])
													continue;
											// If the lookup fails, every part layer is blanked.
											// Layers past nImageCnt are blanked too. Blanking
											// clears the atlas and sprite name but does not change
											// SetActive.
											if (i < partsfoodXml.nImageCnt && IsLoadXMLComplete) {
														m_imageFood [i].atlas = PFResource.FindAtlas (partsfoodXml.strAtlas);
														_SetImage (m_imageFood [i], partsfoodXml.strImage[i]);
														m_imageFood [i].gameObject.SetActive (true);
										} else {
												m_imageFood [i].atlas = null;
												m_imageFood [i].spriteName = string.Empty;
										}
					}
				}
		}
		
		public void SetAmount ()
		{
				// Same fixed item order as the function buttons: 15, 30, 60, 240.
				int[] nAmount = new int[] { PFMgr.Inst.m_Interior.FindInvenItemAmount (PFXmlMgr.Inst.m_xmlConfig.m_nItemIDReduceTime15),
				PFMgr.Inst.m_Interior.FindInvenItemAmount (PFXmlMgr.Inst.m_xmlConfig.m_nItemIDReduceTime30),
				PFMgr.Inst.m_Interior.FindInvenItemAmount (PFXmlMgr.Inst.m_xmlConfig.m_nItemIDReduceTime60),
				PFMgr.Inst.m_Interior.FindInvenItemAmount (PFXmlMgr.Inst.m_xmlConfig.m_nItemIDReduceTime240) };
				for (int i = 0; i < nAmount.Length; i ++) {					
						m_labelItemAmount [i].text = "(" + nAmount [i].ToString () + ")";
						uiSpriteBtnEff [i].gameObject.SetActive (nAmount [i] == 0 ? false : true);				
				}
		}
		
		/// <summary>
		/// Deducts one ap, or none during the tutorial, showing the image of the record OnEnable
		/// found. The main and instant branches read m_stMainFood and m_stInstant, so OnEnable must
		/// have found them. Shop kinds and unlisted kinds change nothing.
		/// </summary>
		public void UpdateAP (E_FOOD_TYPE eFood)
		{			
				switch (eFood) {
				case E_FOOD_TYPE.E_FOOD_PIZZA:
				case E_FOOD_TYPE.E_FOOD_PASTA:
						PFMgr.Inst.m_User.UpdateAP (PFMgr.Inst.m_Tutorial.play ? 0 : -1, m_stMainFood.objectMainFood.image, null, PFData.Inst.cameraInterior, false);
						break;
				case E_FOOD_TYPE.E_FOOD_DOUGH:
				case E_FOOD_TYPE.E_FOOD_SOURCE:
				case E_FOOD_TYPE.E_FOOD_MEAT:
				case E_FOOD_TYPE.E_FOOD_CHEESE:				
						PFMgr.Inst.m_User.UpdateAP (PFMgr.Inst.m_Tutorial.play ? 0 : -1, m_stInstant.objectInstant.sprite, null, PFData.Inst.cameraFunctionality, false);
						break;
				case E_FOOD_TYPE.E_FOOD_SHOP_FOOD:				
				case E_FOOD_TYPE.E_FOOD_SHOP_MEAT:					
						break;
				
				default:
						return;		
				}
		}

		public void ShowProgress ()
		{
				// Each linked state dialog gets ShowProgress once and is then forgotten, so a
				// second call reaches none of them.
				if (null != m_dlgMainFoodState) {
						m_dlgMainFoodState.ShowProgress (null, 0);
						m_dlgMainFoodState = null;
				}
		
				if (null != m_dlgInstantState) {
						m_dlgInstantState.ShowProgress (null, 0, 0);
						m_dlgInstantState = null;
				}
		
				if (null != m_dlgPlantState) {
						m_dlgPlantState.ShowProgress (null, 0, false);
						m_dlgPlantState = null;
				}
		}
		
		void _SetImage (QUADELORImage image, string strSpriteName)
		{
				if (null == image)
						return;
		
				image.spriteName = strSpriteName;
				image.MakePixelPerfect ();
				// The image is set to its pixel-perfect size and then scaled to 0.3 of it.
				image.cachedTransform.localScale *= 0.3f;
		}						
}
