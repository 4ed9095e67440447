/*
 * Confirmation dialog for shortening the NPC employment timer, configured by its caller through
 * write-only properties before it is shown. popType looks up an S_ImgPopupXml entry that supplies
 * the NPC portrait at once and the message text on each enable. type chooses between spending cash
 * (Quick, with price) and spending an inventory item (UseItem, with itemID). On confirm the choice
 * goes to PFMgr.Inst.m_NPC.SetReduceTime, then the item counts of PFUIDataMgr.dlgPopupNPCTime are
 * refreshed and both dialogs are hidden.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/Popup/DlgPopupEmploymentItemMsg")]
public class PFDlgPopupEmploymentItemMsg : MonoBehaviour
{
		public QUADELORLabel m_labelMsg;
		public QUADELORLabel uiLabelYes;
		public QUADELORLabel uiLabelNo;
		QUADELORShow m_uiShow;
		E_FoodState m_eType;
		int	m_nItemID;
		int m_nPrice;
		public QUADELORImage uiImageNPC;
		public int popType {
				set {
						// The assignment inside the condition records whether the lookup
						// succeeded. On failure the portrait is left unchanged and OnEnable will
						// not replace the message.
						if (m_IsLoadXML = PFXmlMgr.Inst.m_xmlImgPopup.GetData (value, out stPopupXml)) {
								uiImageNPC.spriteName = PFUIDataMgr.FindNpcTalkImage (stPopupXml.eNpc);
								QUADELORWidget.ReSizeImageGreat (uiImageNPC, PFConfig.m_ptImageSizePopupNPC);
						}
				}
		}
		S_ImgPopupXml stPopupXml;
		bool m_IsLoadXML;
		
		public QUADELORShow uiShow {
				get {
						if (null == m_uiShow) {
								m_uiShow = GetComponent<QUADELORShow> ();
						}
			
						return m_uiShow;
				}
		}

		public E_FoodState type {
				set { m_eType = value; }
		}
		
		public string text {
				set { m_labelMsg.text = value; }
		}
		
		public int price {
				set { m_nPrice = value; }
		}
		
		public int itemID {
				set { m_nItemID = value; }
		}

		void OnEnable ()
		{
				if (QUADELORMgr.Inst.load)
						return;
		
				PFUIDataMgr.dlgScreenEffect.Add (gameObject);

				PFSoundMgr.Inst.Play ("12");
				// popType must be set before the dialog is shown for its text to be used here.
				if (m_IsLoadXML) {
						m_labelMsg.text = PFXmlMgr.Inst.m_xmlText.GetText (stPopupXml.szText);
				}
		}

		void Start ()
		{
				uiLabelYes.text = PFXmlMgr.Inst.m_xmlText.GetText ("TEXT_YES");
				uiLabelNo.text = PFXmlMgr.Inst.m_xmlText.GetText ("TEXT_NO");				
		}
		
		public void OnClickConfirm (GameObject go)
		{
				PFSoundMgr.Inst.Play ("7");
				// Defaults to true so that Quick, or any unhandled type, hides this dialog
				// normally. Only a failed UseItem sets it false.
				bool nRet = true;
		
				switch (m_eType) {
				case E_FoodState.Quick:
						_QuickComplete ();				
						break;
				case E_FoodState.UseItem:
						nRet = _UseItem ();
						break;	
				}

				PFUIDataMgr.dlgPopupNPCTime.SetAmount ();				
				if (!nRet) {
						// After a failed item use this dialog is hidden through showImmediately
						// instead of show.
						uiShow.showImmediately = false;
				} else {
						uiShow.show = false;
				}

				// PFUIDataMgr.dlgPopupNPCTime is hidden whether or not the action succeeded.
				PFUIDataMgr.dlgPopupNPCTime.uiShow.show = false;
		}
		
		public void OnClickCancel (GameObject go)
		{
				PFSoundMgr.Inst.Play ("6");
				uiShow.show = false;
		}
		
		void _QuickComplete ()
		{
				// Item ID 0 with the price asks for a cash reduction. _UseItem uses the opposite
				// pairing, an item ID with price 0.
				PFMgr.Inst.m_NPC.SetReduceTime (0, m_nPrice);
		
		}
		
		bool _UseItem ()
		{
				// With none of the item held, this opens a yes/no link dialog (popType 22) naming
				// the item and hides this dialog. If the item is missing from the item table, no
				// dialog opens, but failure is still returned.
				if (PFMgr.Inst.m_Interior.FindInvenItemAmount (m_nItemID) == 0) {
						S_ItemXML xml;
						if (PFXmlMgr.Inst.m_xmlItem.GetItem (m_nItemID, out xml)) {
								PFUIDataMgr.dlgPopupYesNoLink.popType = 22;
								PFUIDataMgr.dlgPopupYesNoLink.id = m_nItemID;
								PFUIDataMgr.dlgPopupYesNoLink.SetText (xml.szName);
								PFUIDataMgr.dlgPopupYesNoLink.uiShow.show = true;
								uiShow.show = false;
						}
						return false;
				}
				
				PFMgr.Inst.m_NPC.SetReduceTime (m_nItemID, 0);
				return true;
		}
}
