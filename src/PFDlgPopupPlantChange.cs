/*
 * Confirms replacing the plant in a pot slot: prevItemID and itemID fill the before and after
 * images, and selPlant names the slot. Yes records quest progress, updates the shown price, sets
 * the new plant while charging money or cash, then moves the selection to the next empty slot.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/Popup/DlgPopupPlantChange")]
public class PFDlgPopupPlantChange : MonoBehaviour {
	
	public QUADELORLabel uiLabelText;
	public QUADELORLabel uiLabelYes;
	public QUADELORLabel uiLabelNo;
	
	public QUADELORShow uiShow;
	
	public QUADELORImage uiImageBefore;
	public QUADELORImage uiImageAfter;
	
	public QUADELORLabel uiLabelBefore;
	public QUADELORLabel uiLabelAfter;
	
	private int m_nItemID;
	
	private PFObjectPlantUnit m_selPlant;
	private EVDAZOLayerWidget m_widgetSrc;
	
	public int itemID
	{
		get { return m_nItemID; }
		set 
		{ 
			m_nItemID = value;
			_SetImage(uiImageAfter, uiLabelAfter, m_nItemID);
		}
	}
	
	public int prevItemID
	{
		set { _SetImage(uiImageBefore, uiLabelBefore, value); }
	}
	
	public PFObjectPlantUnit selPlant
	{
		get { return m_selPlant; }
		set { m_selPlant = value; }
	}
	
	public EVDAZOLayerWidget widget
	{
		get { return m_widgetSrc; }
		set { m_widgetSrc = value; }
	}
	
	
	
	void Start()
	{
		uiLabelYes.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_YES");
		uiLabelNo.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_NO");
	}
	
	void OnEnable()
	{
		if(QUADELORMgr.Inst.load)
			return;
		PFUIDataMgr.dlgScreenEffect.Add(this.gameObject);
		PFSoundMgr.Inst.Play("12");
	}
	
	
	public void OnClickYes(GameObject go)
	{		
		// A null go marks a direct call from code, so the click sound plays only for button
		// presses.
		if(null != go)
			PFSoundMgr.Inst.Play("7");
		
		// An active but hidden window ignores the call, while an inactive object still lets a
		// direct call go through.
		if(gameObject.activeSelf && !uiShow.show)
			return;
		
		// The unit is looked up before SetPlant, so the price update is attached to the plant
		// object currently in the slot.
		S_PlantUnit plantUnit = PFMgr.Inst.m_Plant.Find(m_selPlant.plantPotID, m_selPlant.pos);
		
		//퀘스트
		S_ItemXML plantItem;
		if(PFXmlMgr.Inst.m_xmlItem.GetItem(m_nItemID, out plantItem))
		{
			PFMgr.Inst.m_Quest.Update(E_Log.BuyInteriorType, (int)plantItem.eType, 1);
		}
		
		if(null != plantUnit && null != plantUnit.objectPlantUnit)
		{
			PFInputEditMode.UpdatePrice(plantItem.ePriceType, plantItem.nPrice, 
					plantUnit.objectPlantUnit.gameObject);
		}
		
		// Only the cost that matches the item's price type carries the price. For example, a money
		// item priced 500 passes 500 as the money cost and 0 as the cash cost.
		PFMgr.Inst.m_Plant.SetPlant(m_selPlant.plantPotID, m_selPlant.pos, m_nItemID, PFMgr.Inst.m_User.money, (E_Price.money == plantItem.ePriceType ? plantItem.nPrice : 0),
									PFMgr.Inst.m_User.cash, (E_Price.cash == plantItem.ePriceType ? plantItem.nPrice : 0));
		
		// The selection moves to the slot that FindEmpty returns, and the edit mode is told the
		// new position.
		m_selPlant = PFMgr.Inst.m_Plant.FindEmpty(m_selPlant);
		PFData.Inst.inputEditMode.updateSelPlantPos(m_selPlant);
		
		S_PlantXml plantXml;
		if(PFXmlMgr.Inst.m_xmlPlant.GetData(m_nItemID, out plantXml))
		{
			PFMgr.Inst.m_Quest.Update(E_Log.BuyInterior, plantXml.dwImageID, 1);
		}

		uiShow.show = false;
	}
	
	public void OnClickNo(GameObject go)
	{
		PFSoundMgr.Inst.Play("6");
		if(!uiShow.show)
			return;
		
		uiShow.show = false;
	}
	
	void _SetImage(QUADELORImage uiImage, QUADELORLabel uiLabel, int nItemID)
	{
		S_ItemXML stXml;
		
		// An unknown item ID leaves the label and the image unchanged.
		if(PFXmlMgr.Inst.m_xmlItem.GetItem(nItemID, out stXml))
		{
			uiLabel.text = stXml.szName;
			uiImage.atlas = PFResource.FindAtlas(stXml.szAtlas);
			uiImage.spriteName = stXml.szImage;
			QUADELORWidget.ReSizeImage(uiImage, PFConfig.m_ptImageSizeChangePlant);
		}
	}
}
