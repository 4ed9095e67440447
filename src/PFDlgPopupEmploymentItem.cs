/*
 * Shows the buttons for shortening an NPC employment timer: four item buttons and a cash button
 * whose price comes from the seconds still left of 7200 since PFMgr.Inst.m_NPC.dateTimeEmployment.
 * No button does the work itself. Each loads popType, type and either itemID or price into the
 * dialog at PFUIDataMgr.dlgPopupNPCTimeMsg and shows it, and that dialog acts on confirm. On
 * enable the price and the four inventory counts are refreshed, and SetAmount is public so other
 * code can refresh the counts again after items are spent.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/Popup/DlgPopupEmploymentItem")]
public class PFDlgPopupEmploymentItem : MonoBehaviour
{
		/// <summary>
		/// Captions for the four reduction buttons, written once in Start from a fixed amount plus
		/// a localized unit.
		/// </summary>
		public QUADELORLabel uiLabel15;
		public QUADELORLabel uiLabel30;
		public QUADELORLabel uiLabel60;
		public QUADELORLabel uiLabel240;
		public QUADELORLabel uiLabelCash;
		public QUADELORLabel uiLabelPrice;
		/// <summary>
		/// Indexed in step with uiSpriteBtnEff and with the item order in SetAmount (15, 30, 60,
		/// 240), so both arrays need at least four entries.
		/// </summary>
		public QUADELORLabel[] m_labelItemAmount;
		public QUADELORLabel uiLabelClose;
		public QUADELORLabel uiLabelText;
		public QUADELORSprite[] uiSpriteBtnEff;
		QUADELORShow m_uiShow;
		/// <summary>
		/// Resolved from this GameObject on first access and cached. If no QUADELORShow is attached
		/// the lookup repeats on every access.
		/// </summary>
		public QUADELORShow uiShow {
				get {
						if (null == m_uiShow) {
								m_uiShow = GetComponent<QUADELORShow> ();
						}

						return m_uiShow;
				}
		}

		void Start ()
		{
				uiLabel15.text = "-15" + PFXmlMgr.Inst.m_xmlText.GetText ("TEXT_MIN");
				uiLabel30.text = "-30" + PFXmlMgr.Inst.m_xmlText.GetText ("TEXT_MIN");
				// The 60 and 240 buttons are shown as -1 and -4 with the hour text instead of
				// minutes.
				uiLabel60.text = "-1" + PFXmlMgr.Inst.m_xmlText.GetText ("TEXT_HOUR");
				uiLabel240.text = "-4" + PFXmlMgr.Inst.m_xmlText.GetText ("TEXT_HOUR");
				uiLabelCash.text = PFXmlMgr.Inst.m_xmlText.GetText ("TEXT_QUICK_CLEAR");
				uiLabelClose.text = PFXmlMgr.Inst.m_xmlText.GetText ("TEXT_CLOSE");
				uiLabelText.text = PFXmlMgr.Inst.m_xmlText.GetText ("TEXT_NPC_EMPLOYEE_ITEM");
		}

		void OnEnable ()
		{
				// While QUADELORMgr.Inst.load is true the method returns at once, so neither the
				// screen effect registration nor the price and counts are updated for that enable.
				if (QUADELORMgr.Inst.load)
						return;

				PFUIDataMgr.dlgScreenEffect.Add (gameObject);

                // Elapsed whole seconds since employment, with the cast dropping fractions.
                // Example: 1800.7 seconds ago gives 1800, and GetTime2Cash receives 7200 - 1800 =
                // 5400.
                int time = (int)PFTimeManager.Inst.dateTimeNow.Subtract(PFMgr.Inst.m_NPC.dateTimeEmployment).TotalSeconds;
                // The price is computed once per enable and does not count down while the dialog
                // stays open.
                uiLabelPrice.text = PFConfig.GetTime2Cash(7200 - time ).ToString();
				SetAmount ();
		}

		public void OnClickBuy (GameObject go)
		{
				// The elapsed time is recomputed at click time, so the cost checked and sent can
				// differ from the label set in OnEnable.
				int time = (int)PFTimeManager.Inst.dateTimeNow.Subtract (PFMgr.Inst.m_NPC.dateTimeEmployment).TotalSeconds;

                // With too little cash, the shortfall dialog gets the missing amount and the
                // confirmation is not opened. Example: a cost of 12 with 5 cash gives price 7.
                if (PFMgr.Inst.m_User.cash < PFConfig.GetTime2Cash(7200 - time))
                {
                    PFUIDataMgr.dlgPopupSocialMsgOK.price = PFConfig.GetTime2Cash(7200 - time) - PFMgr.Inst.m_User.cash;
						PFUIDataMgr.dlgPopupSocialMsgOK.popType = 7;
						PFUIDataMgr.dlgPopupSocialMsgOK.SetText (string.Empty);
						PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;
						return;
				}
		
				// With enough cash nothing is spent here. The confirmation gets popType 52, the
				// Quick type and the cost, and acts only when the player confirms.
				PFUIDataMgr.dlgPopupNPCTimeMsg.popType = 52;
				PFUIDataMgr.dlgPopupNPCTimeMsg.type = E_FoodState.Quick;
                PFUIDataMgr.dlgPopupNPCTimeMsg.price = PFConfig.GetTime2Cash(7200 - time);
				PFUIDataMgr.dlgPopupNPCTimeMsg.uiShow.show = true;
		}

		public void OnClickFuncBtn1 (GameObject go)
		{
				// The four item buttons differ only in the item ID they pass. Each asks the
				// confirmation to spend one item (UseItem) under popType 50.
				PFUIDataMgr.dlgPopupNPCTimeMsg.popType = 50;
				PFUIDataMgr.dlgPopupNPCTimeMsg.itemID = PFXmlMgr.Inst.m_xmlConfig.m_nItemIDReduceTime15;
				PFUIDataMgr.dlgPopupNPCTimeMsg.type = E_FoodState.UseItem;
				PFUIDataMgr.dlgPopupNPCTimeMsg.uiShow.show = true;
		}

		public void OnClickFuncBtn2 (GameObject go)
		{
				PFUIDataMgr.dlgPopupNPCTimeMsg.popType = 50;
				PFUIDataMgr.dlgPopupNPCTimeMsg.itemID = PFXmlMgr.Inst.m_xmlConfig.m_nItemIDReduceTime30;
				PFUIDataMgr.dlgPopupNPCTimeMsg.type = E_FoodState.UseItem;
				PFUIDataMgr.dlgPopupNPCTimeMsg.uiShow.show = true;
		}

		public void OnClickFuncBtn3 (GameObject go)
		{
				PFUIDataMgr.dlgPopupNPCTimeMsg.popType = 50;
				PFUIDataMgr.dlgPopupNPCTimeMsg.itemID = PFXmlMgr.Inst.m_xmlConfig.m_nItemIDReduceTime60;
				PFUIDataMgr.dlgPopupNPCTimeMsg.type = E_FoodState.UseItem;
				PFUIDataMgr.dlgPopupNPCTimeMsg.uiShow.show = true;
		}

		public void OnClickFuncBtn4 (GameObject go)
		{
				PFUIDataMgr.dlgPopupNPCTimeMsg.popType = 50;
				PFUIDataMgr.dlgPopupNPCTimeMsg.itemID = PFXmlMgr.Inst.m_xmlConfig.m_nItemIDReduceTime240;
				PFUIDataMgr.dlgPopupNPCTimeMsg.type = E_FoodState.UseItem;
				PFUIDataMgr.dlgPopupNPCTimeMsg.uiShow.show = true;
		}

		public void OnClickClose (GameObject go)
		{
				uiShow.show = false;
				PFSoundMgr.Inst.Play ("6");		
		}
		
		public void SetAmount ()
		{
				// Counts are read in the fixed order 15, 30, 60, 240, matching the label and
				// highlight arrays.
				int[] nAmount = new int[] { PFMgr.Inst.m_Interior.FindInvenItemAmount (PFXmlMgr.Inst.m_xmlConfig.m_nItemIDReduceTime15),
				PFMgr.Inst.m_Interior.FindInvenItemAmount (PFXmlMgr.Inst.m_xmlConfig.m_nItemIDReduceTime30),
				PFMgr.Inst.m_Interior.FindInvenItemAmount (PFXmlMgr.Inst.m_xmlConfig.m_nItemIDReduceTime60),
				PFMgr.Inst.m_Interior.FindInvenItemAmount (PFXmlMgr.Inst.m_xmlConfig.m_nItemIDReduceTime240) };
				for (int i = 0; i < nAmount.Length; i ++) {					
						m_labelItemAmount [i].text = "(" + nAmount [i].ToString () + ")";
						// A button's highlight sprite is active only while at least one of that
						// item is held.
						uiSpriteBtnEff [i].gameObject.SetActive (nAmount [i] == 0 ? false : true);				
				}
		}
}
