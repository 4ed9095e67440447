/*
 * Harvests several plants at once. Each enable scans every plant slot and lists, as checkable
 * rows, the slots with a nonzero ID, friend index "0" and a plant in the Harvest state, checking
 * only the plant that opened the popup. Rows come from a pool in m_listItem, and its first
 * m_nCount entries are in use. The Select All box, kept in PlayerPrefs, checks every row.
 * UpdatePrice sums the checked rows' harvest price. Harvest charges for each plant outside the
 * tutorial, harvests it and sends one combined request.
 */
using UnityEngine;
using System.Collections.Generic;

public class PFDlgPopupPlantHarvest : MonoBehaviour {

	const string PLAYER_PREFS = "PLANT_HARVEST_ALL";
	
	public QUADELORLabel uiLabelText;
	public QUADELORLabel uiLabelSelectAll;
	public QUADELORLabel uiLabelPrice;
	
	public QUADELORDragable uiDragable;
	public QUADELORGrid uiGrid;
	
	public QUADELORImage uiImageCheck;
	public QUADELORImage uiImagePrice;
	
	/// <summary>
	/// The plant that opened the popup. It must be set before the window is enabled, because
	/// OnEnable reads its material item ID.
	/// </summary>
	private PFObjectPlantUnit m_objectPlantUnit;
	private QUADELORShow m_uiShow;
	
	private int m_nCount = 0;
	List<PFDlgPopupRecycleListItem> m_listItem = new List<PFDlgPopupRecycleListItem>();
	
	private SIXValueCrypt m_vcPrice;
	
	public PFObjectPlantUnit objectPlantUnit
	{
		set { m_objectPlantUnit = value; }
	}
	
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
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

	}
	
	void Awake()
	{
		uiLabelText.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_PLANT_HARVEST");
		uiLabelSelectAll.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ALL_SELECT");
		
		m_vcPrice = new SIXValueCrypt(0);
		// Select All starts from the saved preference, where 1 means checked.
		bool IsCheck = (1 == PlayerPrefs.GetInt(PLAYER_PREFS, 0) ? true : false);
		uiImageCheck.gameObject.SetActive(IsCheck);
	}
	
	void OnEnable()
	{
		if(QUADELORMgr.Inst.load)
			return;
		PFUIDataMgr.dlgScreenEffect.Add(this.gameObject);
		PFSoundMgr.Inst.Play("12");
		
		m_nCount = 0;
		for(int i = 0; i < PFMgr.Inst.m_Plant.plants.Length; i++)
		{
			for(int j = 0; j < PFMgr.Inst.m_Plant.plants[i].stUnit.Length; j++)
			{
				if(0 == PFMgr.Inst.m_Plant.plants[i].stUnit[j].nID || 
					"0" != PFMgr.Inst.m_Plant.plants[i].stUnit[j].strFriendIndex)
					continue;
				
				if(PFMgr.Inst.m_Plant.plants[i].stUnit[j].objectPlantUnit.state == E_PLANT_STATE.Harvest)
				{
					PFDlgPopupRecycleListItem uiItem = _GetItem(m_nCount);
					int nItemID = PFMgr.Inst.m_Plant.plants[i].stUnit[j].stMaterialXml.dwItemID;
					uiItem.id = nItemID;
					uiItem.objID = PFMgr.Inst.m_Plant.plants[i].stUnit[j].objectPlantUnit.plantPotID;
					uiItem.objIndex = PFMgr.Inst.m_Plant.plants[i].stUnit[j].objectPlantUnit.pos;
					// Rows are named "0" for the opening plant, "1" for other plants of the same
					// item, and the item ID for the rest.
					if(m_objectPlantUnit.data.stMaterialXml.dwItemID == nItemID)
					{
						if(m_objectPlantUnit == PFMgr.Inst.m_Plant.plants[i].stUnit[j].objectPlantUnit)
						{
							uiItem.name = "0";
							uiItem.uiImageCheck.gameObject.SetActive(true);
						}
						else
						{
							uiItem.name = "1";
							uiItem.uiImageCheck.gameObject.SetActive(false);
						}
					}
					else
					{
						uiItem.name = nItemID.ToString();
						uiItem.uiImageCheck.gameObject.SetActive(false);
					}
					
					uiItem.gameObject.SetActive(true);
					m_nCount++;
				}
			}
		}
		
		// Pool rows beyond this scan's count are hidden rather than destroyed.
		for(int i = m_nCount; i < m_listItem.Count; i++)
		{
			m_listItem[i].gameObject.SetActive(false);		
		}
		
		uiGrid.Reposition();
		uiDragable.updateBound = true;
		
		// A checked Select All overrides the per-row marks set above.
		if(uiImageCheck.gameObject.activeSelf)
		{
			for(int i = 0; i < m_nCount; i++)
			{
				m_listItem[i].uiImageCheck.gameObject.SetActive(true);
			}
		}
		
		UpdatePrice();
	}
	
	void OnDisable()
	{
		if(!QUADELORMgr.IsValid())
			return;
	}
	
	public void ShowWindow(bool IsShow)
	{
		uiShow.show = IsShow;
	}
	
	public void OnClickClose(GameObject go)
	{
		PFSoundMgr.Inst.Play("6");
		ShowWindow(false);
	}
	
	void OnClickHarvest(GameObject go)
	{
		PFSoundMgr.Inst.Play("7");
		
		int selCount = _GetSelectCount();
		// With nothing checked, the window closes without charging or sending anything.
		if(0 == selCount)
		{
			ShowWindow(false);
			return;
		}
		else if(PFMgr.Inst.m_User.money < m_vcPrice.value)
		{	
			PFUIDataMgr.dlgPopupSocialMsgOK.price = m_vcPrice.value - PFMgr.Inst.m_User.money;
			PFUIDataMgr.dlgPopupSocialMsgOK.popType = 2;
			PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;	
	
			return;
		}
		
		int nSumPrice = 0;
		// The JSON is reset first, so the request built after the loop holds only this batch.
		PFMgr.Inst.m_Plant.ResetJSON();
		for(int i = 0; i < m_nCount; i++)
		{
			
			if(m_listItem[i].uiImageCheck.gameObject.activeSelf)
			{
				S_PlantUnit plantUnit = PFMgr.Inst.m_Plant.Find(m_listItem[i].objID, m_listItem[i].objIndex);
				if(null != plantUnit)
				{
					// During the tutorial no money is taken, and the sum that is sent stays 0.
					if(!PFMgr.Inst.m_Tutorial.play)
					{
						int price = PFConfig.GetPlantHarvestPrice(plantUnit.stMaterialXml.nPrice);
						
						PFMgr.Inst.m_User.UpdateMoney(-price,
							(EVDAZOLayerWidget)plantUnit.objectPlantUnit.imagePlant,
							plantUnit.objectPlantUnit.imagePlant.gameObject,
							PFData.Inst.cameraFunctionality);
							
						nSumPrice+=price;
					}
					
					PFMgr.Inst.m_Plant.HarvestPlant(m_listItem[i].objID, m_listItem[i].objIndex);	
					plantUnit.objectPlantUnit.dlgState.ShowProgress(plantUnit.objectPlantUnit.dlgState.OnProgressHaverst, 0, false);
				}
			}
		}

		// One request carries all harvested positions, the Sprout state, the current time, the
		// remaining money and the total charged.
		PFWebSendPlant.Harvest(PFMgr.Inst.m_Plant.GetJSON_PosFood(), E_PLANT_STATE.Sprout, PFTimeManager.Inst.dateTimeNow, PFMgr.Inst.m_User.money, nSumPrice);
		
		ShowWindow(false);
	}
	
	void OnClickSelectAll(GameObject go)
	{
		PFSoundMgr.Inst.Play("12");
		
		uiImageCheck.gameObject.SetActive(!uiImageCheck.gameObject.activeSelf);
	
		for(int i = 0; i < m_nCount; i++)
		{
			m_listItem[i].uiImageCheck.gameObject.SetActive(uiImageCheck.gameObject.activeSelf);
		}

		UpdatePrice();
		
		PlayerPrefs.SetInt(PLAYER_PREFS, (true == uiImageCheck.gameObject.activeSelf ? 1 : 0));
	}
	
	public void UpdatePrice()
	{
		m_vcPrice.value = 0;
		for(int i = 0; i < m_nCount; i++)
		{
			if(m_listItem[i].uiImageCheck.gameObject.activeSelf)
			{
				S_PlantUnit plantUnit = PFMgr.Inst.m_Plant.Find(m_listItem[i].objID, m_listItem[i].objIndex);
				if(null != plantUnit)
				{
					m_vcPrice.value += PFConfig.GetPlantHarvestPrice(plantUnit.stMaterialXml.nPrice);
				}
			}
		}
		
		// A positive total gets a minus sign and thousands grouping, so 1500 shows as "-1,500",
		// while 0 shows as "0".
		uiLabelPrice.text = ((0 < m_vcPrice.value) ? "-" : string.Empty) + m_vcPrice.value.ToString("n0");
		
		Vector3 newPos = Vector3.zero;
		// The label sits at half the icon's x scale, and the icon sits to the left of the label's
		// centre. For example, a scale of 30 puts the label at 15, and a label 41 wide puts the
		// icon at 15 - 20 - 2 = -7.
		newPos.x = Mathf.Floor(uiImagePrice.cachedTransform.localScale.x / 2.0f);
		uiLabelPrice.cachedTransform.localPosition = newPos;
		
		newPos.x = newPos.x - Mathf.Floor(uiLabelPrice.rect.width / 2.0f) - 2.0f;
		uiImagePrice.cachedTransform.localPosition = newPos;
	}
	
	private PFDlgPopupRecycleListItem _GetItem(int nSel)
	{
		// OnEnable asks for indices in order from 0, so the pool grows by one row for each call
		// past its current size.
		if(m_listItem.Count > nSel)
			return m_listItem[nSel];
			
		GameObject obj = QUADELORMgr.Inst.AddDlgItem(PFResource.FindUI("DlgPopupRecycleListItem"));
		if(null != obj)
		{
			PFDlgPopupRecycleListItem item = obj.GetComponent<PFDlgPopupRecycleListItem>();
			obj.SetActive(false);
			obj.hideFlags = HideFlags.DontSave;
			obj.transform.parent = uiGrid.transform;
			obj.transform.localPosition = Vector3.zero;
			// New rows start hidden and parented to the grid, and the caller activates the ones it
			// fills. The method returns null when the row cannot be created.
			item.isRecycle = false;
			
			m_listItem.Add(item);
			return item;
		}
		
		return null;
	}
	
	int _GetSelectCount()
	{
		int selCount = 0;
		for(int i = 0; i < m_nCount; i++)
		{
			if(m_listItem[i].uiImageCheck.gameObject.activeSelf)
			{
				selCount++;
			}
		}
		return selCount;
	}	
}
