/*
 * Popup announcing an unlocked menu item. Setting id fills the food name, grade text and grade bar
 * from the food list, then stacks the dish and part images from the parts data. Clicking OK hides
 * the popup and has the pizza dialog update that food.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/Popup/DlgPopupAchievementRewardMenu")]
public class PFDlgPopupAchievementRewardMenu : MonoBehaviour
{
	public QUADELORShow				uiShow;
	public QUADELORImage[]				uiImageFood;
	public QUADELORImage				uiImageGrade;
	public QUADELORLabel				uiLabelFoodName;
	public QUADELORLabel				uiLabelGrade;
	public QUADELORLabel				uiLabelMessage;
	public QUADELORLabel				uiLabelYes;

	int								m_nFoodID;

	public int id
	{
		set
		{
			m_nFoodID				= value;
			S_FOODLIST				foodlist;
			// If the food list has no entry, only the stored id changes and the widgets keep their
			// old content.
			if(PFXmlMgr.Inst.m_xmlFoodList.GetData(value, out foodlist))
			{
				uiLabelFoodName.text		= foodlist.szName;
				uiLabelGrade.text			= PFConfig.GetCookGrade(foodlist.nCookMastery);
				// Mastery values 0 to 4 pick a grade bar. Any other value leaves the previous
				// sprite in place.
				switch(foodlist.nCookMastery)
				{
				case 0:
					uiImageGrade.spriteName	= "Ui_NPCEmployment_ClassBar_Helper";
					break;
				case 1:
					uiImageGrade.spriteName	= "Ui_NPCEmployment_ClassBar_Common";
					break;
				case 2:
					uiImageGrade.spriteName	= "Ui_NPCEmployment_ClassBar_Middle";
					break;
				case 3:
					uiImageGrade.spriteName	= "Ui_NPCEmployment_ClassBar_HighRank";
					break;
				case 4:
					uiImageGrade.spriteName	= "Ui_NPCEmployment_ClassBar_TheBest";
					break;
				}

				S_PartsFoodXml				stPartsFoodXml;
				if(PFXmlMgr.Inst.m_xmlPartsFood.GetData(value, out stPartsFoodXml))
				{
					// Slot 0 always shows the dish. Slot i+1 takes part image i while i is below
					// nImageCnt, and the rest are cleared. For example, 4 slots with nImageCnt 2
					// fill slots 1 and 2 and clear slot 3.
					uiImageFood[0].spriteName	= stPartsFoodXml.strDish;
					for(int i = 0; i < uiImageFood.Length - 1; ++i)
					{
						if(i < stPartsFoodXml.nImageCnt)
						{
                            uiImageFood[i + 1].spriteName = stPartsFoodXml.strImage[i];
                            uiImageFood[i + 1].MakePixelPerfect();
						}
						else
						{
							uiImageFood[i + 1].spriteName	= null;
						}
					}
				}
			}
		}
	}

	// Use this for initialization
	void Start()
	{
		uiLabelYes.text				= PFXmlMgr.Inst.m_xmlText.GetText("TEXT_OK");
		uiLabelMessage.text			= PFXmlMgr.Inst.m_xmlText.GetText("TEXT_MENU_UNLOCK");
	}

	void OnEnable()
	{
		if(QUADELORMgr.Inst.load)
		{
			return;
		}
		PFUIDataMgr.dlgScreenEffect.Add(gameObject);
		PFSoundMgr.Inst.Play("12");
	}

	void OnClickOk(GameObject go)
	{
		uiShow.show					= false;
		PFSoundMgr.Inst.Play("7");
		PFUIDataMgr.dlgPizza.UpdateItem(m_nFoodID);
	}
}
