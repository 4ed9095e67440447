/*
 * Offers to raise the food inventory capacity by 50 for 50 cash. The texts and price are built
 * once in Awake from that fixed 50. Yes checks cash, then updates local capacity and cash, the
 * food inventory dialog and the server, and shows a completion message.
 */
using UnityEngine;

public class PFDlgPopupFoodInvenIncAmount : MonoBehaviour
{
		public QUADELORLabel	uiLabelText;
		public QUADELORLabel	uiLabelPrice;
		public QUADELORLabel	uiLabelNo;
		public QUADELORShow	uiShow;
		
		void Awake ()
		{
				uiLabelText.text		= string.Format( PFXmlMgr.Inst.m_xmlText.GetText ("TEXT_FOODINVEN_INCAMOUNT"), 50);
				uiLabelPrice.text	    = 50.ToString();
				uiLabelNo.text		      = PFXmlMgr.Inst.m_xmlText.GetText ("TEXT_NO");
		}
		
		void OnEnable ()
		{
				if (QUADELORMgr.Inst.load)
						return;

				PFUIDataMgr.dlgScreenEffect.Add (gameObject);
		}
		
		public void OnClickNo (GameObject go)
		{
				// Clicks after show was set false are ignored, so one press cannot close or buy
				// twice.
				if(!uiShow.show)
					return;
					
				uiShow.show = false;
				PFSoundMgr.Inst.Play ("6");
		}
		
		public void OnClickYes (GameObject go)
		{
				if(!uiShow.show)
					return;

				PFSoundMgr.Inst.Play ("7");
		
				// Example: with 30 cash the shortfall dialog shows price 20 under popType 6, and
				// nothing is bought.
				if (PFMgr.Inst.m_User.cash < 50) {
						PFUIDataMgr.dlgPopupSocialMsgOK.price = 50 - PFMgr.Inst.m_User.cash;
						PFUIDataMgr.dlgPopupSocialMsgOK.popType = 6;
						PFUIDataMgr.dlgPopupSocialMsgOK.SetText (string.Empty);
						PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;
						return;
				}

				// Local capacity and cash change before the web request. The request carries the
				// cash left after the deduction, so 120 cash sends 70.
				PFMgr.Inst.m_FoodInven.incAmount	= 50;
				PFMgr.Inst.m_User.UpdateCash (-50, null, null, null);
				PFUIDataMgr.dlgFoodInven.UpdateMaxAmount ();
		
				PFWebSendFoodInven.IncAmount (PFMgr.Inst.m_FoodInven.incAmount, PFMgr.Inst.m_User.cash, 50);
				
				uiShow.show = false;
				
				PFUIDataMgr.dlgPopupOK.text = string.Format(PFXmlMgr.Inst.m_xmlText.GetText ("TEXT_FOODINVEN_INCAMOUNT_C"), 50);
				PFUIDataMgr.dlgPopupOK.uiShow.show = true;
		}
}
