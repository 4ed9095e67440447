/*
 * Lists every decayed plant that has no help type set, so several can be recycled or removed at
 * once. OnEnable walks every pot and slot of the plant manager, fills a pooled row for each
 * decayed plant and hides the leftover rows. The active state of each row's check image is the
 * selection: _GetSelectCount counts it, UpdatePrice shows it times 1, and SetRecycle and
 * OnClickRemove act only on checked rows. The select-all toggle's state is stored in PlayerPrefs
 * and restored in Awake.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 식물 중 썩은 것들 제거 팝업 클래스
/// </summary>
public class PFDlgPopupRecycleList : MonoBehaviour
{
	// 마지막 체크 상태 저장
	const string PLAYER_PREFS = "PLANT_RECYLE_ALL";

    public QUADELORLabel			uiLabelText;
    public QUADELORLabel			uiLabelSelectAll;
    public QUADELORLabel			uiLabelRecycle;
	public QUADELORLabel			uiLabelPrice;
    public QUADELORDragable        uiDragable;
    public QUADELORGrid			uiGrid;
    public QUADELORImage           uiImageCheck;

	/// <summary>
	/// Plant the popup was opened for; it must be set before the popup is enabled, because OnEnable
	/// reads its data.
	/// </summary>
	private PFObjectPlantUnit	m_objectPlantUnit;
	private QUADELORShow			m_uiShow;
	/// <summary>
	/// Number of rows in use for this opening; rows at or past it stay pooled and hidden, and every
	/// loop over m_listItem stops here.
	/// </summary>
	private int					m_nCount;
	/// <summary>
	/// Row pool that grows as needed and is reused on every opening.
	/// </summary>
	private List<PFDlgPopupRecycleListItem> m_listItem = new List<PFDlgPopupRecycleListItem>();

	public PFObjectPlantUnit	objectPlantUnit{set{m_objectPlantUnit = value;}}
	public QUADELORShow			uiShow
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
	void Start()
	{

	}
	
	// Update is called once per frame
	void Update()
	{

	}

	void Awake()
    {
        uiLabelRecycle.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_RECYCLE_TEXT");
        uiLabelText.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_RECYCLE_LABEL");
        uiLabelSelectAll.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ALL_SELECT");

		// 이전 상태
		bool isChecked = (PlayerPrefs.GetInt(PLAYER_PREFS, 0) == 1) ? true : false;
		uiImageCheck.gameObject.SetActive(isChecked);
    }

	void OnEnable()
	{
		if(QUADELORMgr.Inst.load) return;

		PFUIDataMgr.dlgScreenEffect.Add(gameObject);

		PFSoundMgr.Inst.Play("12");

		m_nCount = 0;

		for(int i = 0; i < PFMgr.Inst.m_Plant.plants.Length; ++i)
		{
			for(int j = 0; j < PFMgr.Inst.m_Plant.plants[i].stUnit.Length; ++j)
			{
				// Skips empty slots (nID 0) and slots that have a help type set.
				if(0 == PFMgr.Inst.m_Plant.plants[i].stUnit[j].nID || PFMgr.Inst.m_Plant.plants[i].stUnit[j].eHelpType != E_HELP_TYPE.None)
					continue;

				if(PFMgr.Inst.m_Plant.plants[i].stUnit[j].objectPlantUnit.state == E_PLANT_STATE.Decay)
				{
					//리스트 갱신
					PFDlgPopupRecycleListItem item = _GetItem(m_nCount);
					int id = PFMgr.Inst.m_Plant.plants[i].stUnit[j].stMaterialXml.dwItemID;
					// Setting id reloads the row's icon and name and unchecks it, so the check
					// state must be set after this line.
					item.id = id;
					item.objID = PFMgr.Inst.m_Plant.plants[i].stUnit[j].objectPlantUnit.plantPotID;
					item.objIndex = PFMgr.Inst.m_Plant.plants[i].stUnit[j].objectPlantUnit.pos;

					//동일한 아이템이면
					if(m_objectPlantUnit.data.stMaterialXml.dwItemID == id)
					{
						//대상 아이템이면
						if(m_objectPlantUnit == PFMgr.Inst.m_Plant.plants[i].stUnit[j].objectPlantUnit)
						{
							item.name = "0";
							item.uiImageCheck.gameObject.SetActive(true);
						}
						else
						{
							item.name = "1";
							item.uiImageCheck.gameObject.SetActive(false);
						}
					}
					else
					{
						item.name = m_nCount.ToString();
						item.uiImageCheck.gameObject.SetActive(false);
					}
					item.gameObject.SetActive(true);

					m_nCount += 1;
				}
			}
		}

		// Hides pooled rows left over from a longer earlier list.
		for(int i = m_nCount; i < m_listItem.Count; ++i) m_listItem[i].gameObject.SetActive(false);
		
		// Repositions the grid after rows were shown or hidden, and flags the drag area to update
		// its bounds.
		uiGrid.Reposition();
		uiDragable.updateBound = true;

		// With select-all on, every listed row starts checked, which overrides the single target
		// check.
		if(uiImageCheck.gameObject.activeSelf)
		{
			for(int i = 0; i < m_nCount; ++i)
			{
				m_listItem[i].uiImageCheck.gameObject.SetActive(true);
			}
		}
		UpdatePrice();
    }

	void OnDisable()
	{
		if(false == QUADELORMgr.IsValid())
		   return;
	}

   /// <summary>
    /// 창을 보이게 할 것인지 감추게 할 것인지 결정하는 함수
    /// </summary>
    /// <param name="IsShow">창을 보이면 true가 된다.</param>
	public void ShowWindow(bool IsShow)
	{
		uiShow.show = IsShow;
	}

	public void OnClickClose(GameObject go)
	{
		if(false == uiShow.show) return;

		PFSoundMgr.Inst.Play("6");
		ShowWindow(false);
	}

	void OnClickRecycle(GameObject go)
	{
		// Ignored while the recycle message popup is open.
		if(PFUIDataMgr.dlgPopupRecycleMsg.uiShow.show)
			return;

		PFSoundMgr.Inst.Play("7");
		
		int _nCount = _GetSelectCount();
		// When nothing is selected, the window closes with no charge.
		if(0 == _nCount)
		{
			ShowWindow(false);
			return;
		}
		//돈이 충분한 지 확인한다.
		if (PFMgr.Inst.m_User.cash < _nCount * 1)
		{
			PFUIDataMgr.dlgPopupSocialMsgOK.price = _nCount * 1 - PFMgr.Inst.m_User.cash;
			PFUIDataMgr.dlgPopupSocialMsgOK.popType = 7;
			PFUIDataMgr.dlgPopupSocialMsgOK.SetText(string.Empty);
			PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;
			return;
		}
		
		SetRecycle();
	}

	void OnClickRemove(GameObject go)
	{
		if(false == uiShow.show)
		   return;
		
		PFSoundMgr.Inst.Play("26");

		// The JSON is reset once, and all decays are sent together in the single web call after
		// the loop.
		PFMgr.Inst.m_Plant.ResetJSON();

		for(int i = 0; i < m_nCount; ++i)
		{
			if(m_listItem[i].uiImageCheck.gameObject.activeSelf)
			{
				// Rows whose plant Find does not return are skipped.
				S_PlantUnit data = PFMgr.Inst.m_Plant.Find(m_listItem[i].objID , m_listItem[i].objIndex );
				if(null != data)
				{
					PFMgr.Inst.m_Plant.DecayPlant(m_listItem[i].objID , m_listItem[i].objIndex );
					data.objectPlantUnit.dlgState.ShowProgress(null , 0 , false);
				}
			}
		}
		
		PFWebSendPlant.Decay(PFMgr.Inst.m_Plant.GetJSON_Pos(), E_PLANT_STATE.Sprout, PFTimeManager.Inst.dateTimeNow);
		ShowWindow(false);
	}

	void OnClickSelectAll(GameObject go)
	{
		PFSoundMgr.Inst.Play("12");
		
		// Flips the master tick and copies it to every row in use.
		uiImageCheck.gameObject.SetActive(!uiImageCheck.gameObject.activeSelf);
		
		for(int i = 0; i < m_nCount; ++i)
		{
			m_listItem[i].uiImageCheck.gameObject.SetActive(uiImageCheck.gameObject.activeSelf);
		}
		
		UpdatePrice();

		// 체크 상태 저장
		PlayerPrefs.SetInt(PLAYER_PREFS, uiImageCheck.gameObject.activeSelf ? 1 : 0);
	}
	
	public void SetRecycle()
	{
		// Counts only the plants that were found and charged 1 each; this total goes with the web
		// request.
		int count = 0;

		PFMgr.Inst.m_Plant.ResetJSON();

		for(int i = 0; i < m_nCount; ++i)
		{
			if(m_listItem[i].uiImageCheck.gameObject.activeSelf)
			{
				S_PlantUnit data = PFMgr.Inst.m_Plant.Find(m_listItem[i].objID , m_listItem[i].objIndex );
				if(null != data)
				{
                    PFMgr.Inst.m_User.UpdateCash(-1, data.objectPlantUnit.imagePlant, data.objectPlantUnit.imagePlant.gameObject, PFData.Inst.cameraFunctionality);
					count++;
					PFMgr.Inst.m_Plant.RecycleFood(m_listItem[i].objID , m_listItem[i].objIndex );
					data.objectPlantUnit.dlgState.ShowProgress(null , 0 , false);
				}
			}
		}
		
		PFWebSendPlant.Recycle(PFMgr.Inst.m_Plant.GetJSON_Pos(),
            PFTimeManager.Inst.dateTimeNow, PFMgr.Inst.m_User.cash, count); 
		
		ShowWindow(false);
	}

	public void UpdatePrice()
	{
		uiLabelPrice.text = (1 * _GetSelectCount()).ToString();
	}

	PFDlgPopupRecycleListItem _GetItem(int nSel)
	{
		// Reuses a pooled row if there is one; otherwise it creates a row, parents it under the
		// grid and keeps it inactive until the caller shows it.
		if(m_listItem.Count > nSel) return m_listItem[nSel];

		GameObject uiItem = QUADELORMgr.Inst.AddDlgItem(PFResource.FindUI("DlgPopupRecycleListItem"));
		if(null != uiItem)
		{
			PFDlgPopupRecycleListItem item = uiItem.GetComponent<PFDlgPopupRecycleListItem>();
			uiItem.SetActive(false);
			// DontSave keeps the runtime row out of saved scenes.
			uiItem.hideFlags = HideFlags.DontSave;
            uiItem.transform.parent = uiGrid.transform;
			uiItem.transform.localPosition = Vector3.zero;

			m_listItem.Add(item);

			return item;
		}

		return null;
	}

	int _GetSelectCount()
	{
		int _nCount = 0;
		
		for(int i = 0; i < m_nCount; ++i)
		{
			if(m_listItem[i].uiImageCheck.gameObject.activeSelf)
				_nCount++;
		}

		return _nCount;
	}
}
