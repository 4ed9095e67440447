/*
 * Shows a notice for an unlocked reward. The caller must set type before id, because the id setter
 * branches on the stored type to fill the image, item name and message. Materials use item data,
 * and the second floor uses the object-list name with an image built from the id. Food inventory
 * and plant pot use fixed UI sprites and texts. OnClickConfirm only hides the popup.
 */
using UnityEngine;

/// <summary>
/// 보상 언락 알림 팝업 클래스
/// </summary>
[AddComponentMenu("PizzaHolic/Popup/DlgPopupRewardUnlock")]
public class PFDlgPopupRewardUnlock : MonoBehaviour
{
    public QUADELORLabel uiLabelText;
	public QUADELORLabel uiLabelItemName;
	public QUADELORLabel uiLabelBtnYes;

	public QUADELORImage uiImageItem;

	private E_Reward		m_eRewardType;
	private QUADELORShow		m_uiShow;

	public QUADELORShow uiShow
	{
		get
		{
			if(null == m_uiShow)
			{
				m_uiShow = gameObject.GetComponent<QUADELORShow>();
			}

			return m_uiShow;
		}
	}
	
	public E_Reward type
	{
		set{m_eRewardType = value;}
	}
	
	public int id
	{
		set
		{	
			// A type that matches none of the cases leaves all widgets as they were.
			switch(m_eRewardType)
			{
			case E_Reward.UnlockMaterial:
           		    S_ItemXML itemXML;
				if(PFXmlMgr.Inst.m_xmlItem.GetItem(value , out itemXML))
				{
					uiLabelItemName.text = itemXML.szName;
					
					uiImageItem.atlas = PFResource.FindAtlas(itemXML.szAtlas);
					uiImageItem.spriteName	= itemXML.szImage;
					uiLabelText.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_UNLOCK_REWARD");
					QUADELORWidget.ReSizeImage(uiImageItem , PFConfig.m_ptImageSizeRewardUnlock);
				}
				break;
			case E_Reward.Unlock2F:
				// The name is set only when the object is found, but the image and message are
				// always set; for example, id 5 uses sprite "5_0_001" in the A_Object atlas.
				S_OBJ_FOOD objectFood;
				if (PFXmlMgr.Inst.m_xmlObjList.GetData(value, out objectFood))
				{
					uiLabelItemName.text = objectFood.szName;
				}
                uiImageItem.atlas = PFResource.FindAtlas("A_Object");
				uiImageItem.spriteName = value.ToString() + "_0_001";
                uiLabelText.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_UNLOCK_REWARD");
                QUADELORWidget.ReSizeImage(uiImageItem, PFConfig.m_ptImageSizeRewardUnlock);
				break;
			// The fixed sprites here and for the plant pot are sized pixel-perfect instead of with
			// the configured reward size.
			case E_Reward.IncreaseFoodInven:
				uiImageItem.atlas = PFResource.FindAtlas("A_Ui01");
				uiImageItem.spriteName = "Ui_RewardUnlock_Inven";
				uiImageItem.MakePixelPerfect();
				uiLabelItemName.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_FOODINVEN");

				uiLabelText.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_UNLOCK_REWARD_FOODINVEN");
				break;
			case E_Reward.UnlockPlantPot:
				uiLabelItemName.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ITEM_PLANTPOT");
				uiImageItem.atlas = PFResource.FindAtlas("A_Ui01");
				uiImageItem.spriteName = "Ui_RewardUnlock_Farm";
				uiImageItem.MakePixelPerfect();
				uiLabelText.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_UNLOCK_REWARD_PLANTPOT");
				break;
			}
		}
	}
    
    void OnEnable()
    {
		if(QUADELORMgr.Inst.load) return;

        PFSoundMgr.Inst.Play("12");
		PFUIDataMgr.dlgScreenEffect.Add(gameObject);
    }

    void Start()
    {
		uiLabelBtnYes.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_OK");
    }

    public void OnClickConfirm(GameObject go)
    {
        PFSoundMgr.Inst.Play("7");
        uiShow.show = false;
    }
}
