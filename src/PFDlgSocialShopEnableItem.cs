/*
 * Shows one inventory material that can be registered into the social shop, filled in through the
 * id and amount setters. Clicks feed shared dialog objects in PFUIDataMgr. Selecting sets the
 * social shop dialog's select to this item. Registering either sets up and shows the social
 * message popup in the Reg state, or shows an OK popup when no slot is free. Both click paths act
 * only when the friend index is "0".
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/UI/SocialShopEnableItem")]
public class PFDlgSocialShopEnableItem : MonoBehaviour
{
	public QUADELORImage m_imageItem;
	public QUADELORImage m_imageOverLap;

	public QUADELORLabel m_labelPoint;
	public QUADELORLabel m_labelAmount;
	public QUADELORLabel m_labelReg;

	public QUADELORDragableItem uiDragableItem;

	private int m_nItemID = 0;
	private int m_nAmount = 0;

	public int id
	{
		get { return m_nItemID; }
		// Stores the id first, then fills the image and point label from the material table,
		// resizing the image to the social shop size. If the lookup fails, the widgets keep their
		// previous content.
		set
		{
			m_nItemID = value;
			S_MATERIAL stMaterial;
			if( PFXmlMgr.Inst.m_xmlMaterial.GetData( m_nItemID, out stMaterial ) == false ) return;

			m_imageItem.atlas = PFResource.FindAtlas(stMaterial.szAtlas);
			m_imageItem.spriteName = stMaterial.szImage;
			QUADELORWidget.ReSizeImage(m_imageItem, PFConfig.m_ptImageSizeSocialShop);
			m_labelPoint.text = stMaterial.nSp.ToString();
		}
	}

	public int amount
	{
		get { return m_nAmount; }
		set
		{
			m_nAmount = value;
			m_labelAmount.text = "x " + m_nAmount.ToString();
		}
	}

	void Start()
	{
		m_labelReg.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_REGISTER");
	}

	/// <summary>
	/// Each frame, when the inventory holds this id and its count differs from the set amount, the
	/// amount label shows the inventory count.
	/// </summary>
	void Update()
	{
		S_COOKINVEN stInven = PFMgr.Inst.m_FoodInven.Find(m_nItemID);
		if( stInven != null && m_nAmount != stInven.vcAmount.value )
		{
			m_labelAmount.text = stInven.vcAmount.value.ToString();
		}
	}

	void OnEnable()
	{
		// The overlap highlight is cleared on enable, except while the QUADELOR load flag is set.
		if (QUADELORMgr.Inst.load == true)
			return;
		m_imageOverLap.gameObject.SetActive(false);
	}

	public void OnClickSelectItem(GameObject go)
	{
		if (PFMgr.Inst.m_Friend.index == "0")
		{
			// Tapping the item that is already selected returns early, so select is not reassigned
			// and the sound does not replay.
			if( PFUIDataMgr.dlgSocialShop.select == this )
				return;

			PFUIDataMgr.dlgSocialShop.select = this;
			PFSoundMgr.Inst.Play("10");
		}
	}

	public void OnClickReg(GameObject go)
	{
		if (PFMgr.Inst.m_Friend.index != "0")
			return;

		int nSlot = -1;
		// Needs a free slot, an inventory entry for the id and a food list entry for the id; the
		// whole inventory count is offered as the amount. With a slot free but either lookup
		// failing, no popup appears.
		if( PFMgr.Inst.m_SocialShop.GetEmptySlot(out nSlot) == true )
		{
			S_COOKINVEN stInven = PFMgr.Inst.m_FoodInven.Find(m_nItemID);
			S_FOODLIST foodData;
			if( stInven != null && PFXmlMgr.Inst.m_xmlFoodList.GetData(m_nItemID, out foodData) == true )
			{
				PFUIDataMgr.dlgPopupSocialMsg.popType = 107;
				PFUIDataMgr.dlgPopupSocialMsg.id = m_nItemID;
				PFUIDataMgr.dlgPopupSocialMsg.amount = stInven.vcAmount.value;
				PFUIDataMgr.dlgPopupSocialMsg.slot = nSlot;
				PFUIDataMgr.dlgPopupSocialMsg.state = PFDlgPopupSocialShopMsg.E_State.Reg;
				PFUIDataMgr.dlgPopupSocialMsg.SetText();
				PFUIDataMgr.dlgPopupSocialMsg.uiShow.show = true;
			}
		}
		else
		{
			PFUIDataMgr.dlgPopupSocialMsgOK.popType = 111;
			PFUIDataMgr.dlgPopupSocialMsgOK.SetText(string.Empty);
			PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;
		}
	}
}
