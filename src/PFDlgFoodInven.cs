/*
 * Shows the food inventory as tabs of 12 slots over the manager's foodinven list, with slot
 * widgets taken from the grid's children. Awake collects and sorts those widgets once; after that,
 * UpdateInven and _SetInventory map the current tab's index range onto them. m_nTab is the state
 * every handler shares: slot indices from clicks are offset by m_nTab * 12. Clicks on slots, tabs
 * and the background drive one shared item popup held by PFUIDataMgr, opening, refilling or
 * closing it.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("PizzaHolic/UI/DlgFoodInven")]
public class PFDlgFoodInven : MonoBehaviour
{
	public QUADELORRadioButton m_RadioTab;
	public QUADELORGrid m_GridInven;
	public QUADELORShow uiShow;
	public QUADELORPopupMenuEx uiPopupMenuEx;
	public GameObject [] objOverlap;

	private int m_nTab;
	private List<PFDlgFoodInvenItem> m_dlgItem = new List<PFDlgFoodInvenItem>();

	void Awake()
	{
		// Rescales the position from an 800x480 layout to the current camera width before anything
		// else reads it.
		transform.position = EVDAZOMath.GetPosition2Camera(800.0f, 480.0f, transform.position, PFConfig.m_fSrcCameraWidth);

		for (int i = 0; i < m_GridInven.transform.childCount; i++)
		{
			m_dlgItem.Add(m_GridInven.transform.GetChild(i).GetComponent<PFDlgFoodInvenItem>());
		}
        // Sorts the widgets by GameObject name with string.Compare, so list order follows child
        // names rather than hierarchy order; _SetInventory indexes this sorted list by nNum % 12.
        m_dlgItem.Sort(CompItem);
	}

	void OnEnable()
	{
		// Skips the refresh while the UI manager reports loading, since inventory data may not be
		// ready.
		if (QUADELORMgr.Inst.load)
			return;

		UpdateInven();
		if (null != PFUIDataMgr.m_dlgInvenInfo)
		{
			PFUIDataMgr.dlgPopupInvenItem.uiShow.showImmediately = false;
		}
	}

	public void UpdateInven()
	{
		if (null == objOverlap) return;

		// First inventory index of the current tab, e.g. tab 2 starts at 24.
		int nTabNum = m_nTab * 12;

		ShowCashTab();
		// Each of the 4 overlap objects covers a group of 3 slots and is shown when that group's
		// first slot is at or past activeslot; e.g. tab 1, i = 2 checks index 18, so it is blocked
		// when activeslot is 18.
		for (int i = 0; i < 4; ++i)
		{
			bool blocked = true;
			if (nTabNum + i * 3 < PFMgr.Inst.m_FoodInven.activeslot)
				blocked = false;

			if (null != objOverlap[i])
				objOverlap[i].SetActive(blocked);
		}

		for (int nNum = nTabNum; nNum < nTabNum+12; ++nNum)
			_SetInventory(nNum);
	}

	public void OnChangeTab(GameObject go)
	{
		// Tab index comes from the clicked object's name, e.g. "Tab_1" gives 1.
		int nTab = _GetIndex(go.name, "Tab_");
		if(m_nTab != nTab)
		{
			PFSoundMgr.Inst.Play("10");
			m_nTab = nTab;
			UpdateInven();
		}

		if (null != PFUIDataMgr.m_dlgInvenInfo)
			PFUIDataMgr.dlgPopupInvenItem.ShowWindow(false);
	}

	public void OnClickItem(GameObject go)
	{
		int nNum = _GetIndex(go.name, "Slot_") + (m_nTab * 12);

		// Clicking past the end of the list only closes the popup if it is open.
		if (nNum >= PFMgr.Inst.m_FoodInven.foodinven.Count)
		{
			if(PFUIDataMgr.dlgPopupInvenItem.gameObject.activeSelf)
				PFUIDataMgr.dlgPopupInvenItem.ShowWindow(false);

			return;
		}

		S_COOKINVEN invenInfo = PFMgr.Inst.m_FoodInven.foodinven[nNum];
		S_MATERIAL mat;
		if (null != invenInfo && PFXmlMgr.Inst.m_xmlMaterial.GetData(invenInfo.nID, out mat))
		{
			// Clicking the item whose popup is already open closes it; any other item refills and
			// reopens the popup.
			if (null != PFUIDataMgr.m_dlgInvenInfo &&
				PFUIDataMgr.dlgPopupInvenItem.gameObject.activeSelf &&
				PFUIDataMgr.dlgPopupInvenItem.id == invenInfo.nID)
			{
				PFUIDataMgr.dlgPopupInvenItem.ShowWindow(false);
			}
			else
			{
				if (null != PFUIDataMgr.m_dlgInvenInfo)
					PFUIDataMgr.dlgPopupInvenItem.uiShow.showImmediately = false;

				PFUIDataMgr.dlgPopupInvenItem.atlas = PFResource.FindAtlas(mat.szAtlas);
				PFUIDataMgr.dlgPopupInvenItem.spriteName = mat.szImage;
				PFUIDataMgr.dlgPopupInvenItem.itemname = mat.szName;
				// Capacity is the material's limit scaled by the inventory rate and rounded up,
				// e.g. 30 * 1.5 gives 45.
				PFUIDataMgr.dlgPopupInvenItem.max = Mathf.CeilToInt(mat.nLimitInven * PFMgr.Inst.m_FoodInven.incAmountRate);
				PFUIDataMgr.dlgPopupInvenItem.now = invenInfo.vcAmount.value;
				PFUIDataMgr.dlgPopupInvenItem.id = invenInfo.nID;
				PFUIDataMgr.dlgPopupInvenItem.ShowWindow(true);

				Vector3 vPos = go.transform.position;
				// Places the popup 130 units left of the clicked slot, keeping its own depth.
				PFUIDataMgr.dlgPopupInvenItem.transform.position = new Vector3(vPos.x - 130.0f, vPos.y, PFUIDataMgr.dlgPopupInvenItem.transform.position.z);
			}
		}
	}

	public void OnClickLock(GameObject go)
	{
		PFSoundMgr.Inst.Play("7");
		PFMgr.Inst.m_FoodInven.CheckAddInvenInfo(m_nTab);
	}

	void OnClickIncAmount(GameObject go)
	{
		if (PFUIDataMgr.dlgPopupFoodInvenIncAmount.uiShow.show)
			return;

		PFSoundMgr.Inst.Play("7");

		// The capacity increase is capped at 50 steps; at the cap, an OK popup shows the formatted
		// limit text instead.
		if (50 <= PFMgr.Inst.m_FoodInven.incAmount)
		{
			PFUIDataMgr.dlgPopupOK.text = string.Format(PFXmlMgr.Inst.m_xmlText.GetText("TEXT_FOODINVEN_INCAMOUNT_FULL"), 50);
			PFUIDataMgr.dlgPopupOK.uiShow.show = true;
			return;
		}

		PFUIDataMgr.dlgPopupFoodInvenIncAmount.uiShow.show = true;
		// Hides the item popup so it does not stay open behind the capacity dialog.
		PFUIDataMgr.dlgPopupInvenItem.uiShow.show = false;
	}

	void OnPressBG(GameObject go)
	{
		PFSoundMgr.Inst.Play(uiPopupMenuEx.show ? "3" : "3-1");

		// InvenInfo창이 Open상태에서 다른  Item을 선택했을때 해당 Item에 대한 Window창 갱신 오류로 인해 처리
		if (null != PFUIDataMgr.m_dlgInvenInfo && PFUIDataMgr.dlgPopupInvenItem.gameObject.activeSelf)
		{
			PFUIDataMgr.dlgPopupInvenItem.ShowWindow(false);
		}
		else
		{
			uiPopupMenuEx.show = !uiPopupMenuEx.show;
		}
	}

	public void UpdateItem(int nItemID)
	{
		int nSlot = PFMgr.Inst.m_FoodInven.FindItem(nItemID);
		if (nSlot != -1)
		{
			int nTabNum = m_nTab * 12;
			// Redraws only when the item's slot lies in the visible tab; e.g. tab 1 covers indices
			// 12 through 23.
			if (nTabNum <= nSlot && (nTabNum + 12) > nSlot)
			{
				_SetInventory(nSlot);
			}
		}
	}

	public void ShowCashTab()
	{
		if (null == m_RadioTab) return;

		// The third tab appears only once 24 slots are active, which is enough to fill the first
		// two tabs.
		if( PFMgr.Inst.m_FoodInven.activeslot >= 24 )
			m_RadioTab.listToggle[2].gameObject.SetActive(true);
		else
			m_RadioTab.listToggle[2].gameObject.SetActive(false);
	}

	public void UpdateMaxAmount()
	{
		foreach (PFDlgFoodInvenItem dlgItem in m_dlgItem)
		{
			// Empty slots are skipped because their item id and amount are stale.
			if (dlgItem.empty) continue;

			dlgItem.UpdateColor();
		}
	}

	void _SetInventory(int nNum)
	{
		int nSlot = nNum % 12;

		// A slot shows an item only if it is below activeslot and the list has an entry there;
		// otherwise it is hidden as empty.
		if (nNum < PFMgr.Inst.m_FoodInven.activeslot && null != m_dlgItem[nSlot])
		{
			if (PFMgr.Inst.m_FoodInven.foodinven.Count > nNum)
			{
				S_COOKINVEN invenInfo = PFMgr.Inst.m_FoodInven.foodinven[nNum];

				m_dlgItem[nSlot].empty = false;
				m_dlgItem[nSlot].id = invenInfo.nID;
				m_dlgItem[nSlot].nAmount = invenInfo.vcAmount.value;
			}
			else
			{
				m_dlgItem[nSlot].empty = true;
			}
		}
		else
		{
			m_dlgItem[nSlot].empty = true;
		}
	}

	int _GetIndex(string name, string szText)
	{
		int _nNameIndex = szText.Length;
		// Strips the prefix by length only, without checking that the name starts with it, e.g.
		// "Slot_5" yields "5".
		string _num = name.Substring(_nNameIndex);
		
		return SIXCommon.TryToParserInt(_num);
	}

    public static int CompItem(PFDlgFoodInvenItem left, PFDlgFoodInvenItem right)
    {
        return string.Compare(left.name, right.name);
    }
};
