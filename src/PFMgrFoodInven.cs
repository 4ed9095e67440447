/*
 * Tracks the ingredient inventory as a list with one slot per material id. The number of slots is
 * limited by activeslot, which starts at 6 and can grow to 36. Each slot's amount is capped by the
 * material's XML nLimitInven, scaled by incAmountRate. UpdateItem is the main entry point: it
 * either adds a new slot through AddItem or changes an existing amount. It then clamps to the cap,
 * removes the slot at zero, refreshes the inventory dialog and reports gains to quests.
 * GetUpdateItemState and IsEnableAddItem let callers check before changing anything, and slot
 * expansion happens in steps of three tied to food mastery.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PFMgrFoodInven
{
	// member...

	bool m_IsLoaded;
	List<S_COOKINVEN> m_listFoodInven = new List<S_COOKINVEN>();

	/// <summary>
	/// Starts with 6 active slots out of a maximum of 36.
	/// </summary>
	SIXValueCrypt m_vcActiveSlot = new SIXValueCrypt(6);
	SIXValueCrypt m_vcMaxSlot = new SIXValueCrypt(36);
	/// <summary>
	/// A percentage; 0 means no bonus to the per-slot cap.
	/// </summary>
	SIXValueCrypt m_vcIncAmount = new SIXValueCrypt(0); // 기본 인벤 제한 증가비율. 보관능력 향상 특성추가 항목에서 활용.

	// construct...

	public PFMgrFoodInven()
	{

	}

	// etc...

	public bool loaded
	{
		get
		{
			return m_IsLoaded;
		}
	}
	
	/// <summary>
	/// These accessors recreate a missing wrapper holding 0 before reading or writing it.
	/// </summary>
	public int activeslot
	{
		get
		{
			if(null == m_vcActiveSlot)
			{
				m_vcActiveSlot = new SIXValueCrypt(0);
			}
			return m_vcActiveSlot.value;
		}
		set
		{
			if(null == m_vcActiveSlot)
			{
				m_vcActiveSlot = new SIXValueCrypt(0);
			}
			m_vcActiveSlot.value = value;
		}
	}

	public int maxslot
	{
		get
		{
			if(null == m_vcMaxSlot)
			{
				m_vcMaxSlot = new SIXValueCrypt(0);
			}
			return m_vcMaxSlot.value;
		}
		set
		{
			if(null == m_vcMaxSlot)
			{
				m_vcMaxSlot = new SIXValueCrypt(0);
			}
			m_vcMaxSlot.value = value;
		}
	}

	public int incAmount
	{
		get
		{
			if(null == m_vcIncAmount)
			{
				m_vcIncAmount = new SIXValueCrypt(0);
			}
			return m_vcIncAmount.value;
		}
		set
		{
			if(null == m_vcIncAmount)
			{
				m_vcIncAmount = new SIXValueCrypt(0);
			}
			m_vcIncAmount.value = value;
		}
	}

	/// <summary>
	/// For example, incAmount 50 gives 1.5, so a material with nLimitInven 20 gets a cap of
	/// CeilToInt(30) = 30.
	/// </summary>
	public float incAmountRate
	{
		get
		{
			// 기본 100%로 포함이라... 퍼센티지 값을 100으로 나눠서 인벤 수량에 곱한다.
			return 1f + incAmount / 100f;
		}
	}

	public List<S_COOKINVEN> foodinven
	{
		get
		{
			return m_listFoodInven;
		}
	}

	~PFMgrFoodInven()
	{
		m_listFoodInven = null;
	}

	/// <summary>
	/// Nothing is read here; Load only marks the inventory as loaded and sets the dialog's popup
	/// flag.
	/// </summary>
	public void Load()
	{
		LoadComplete();
	}

	public void LoadComplete()
	{
		m_IsLoaded = true;
		PFUIDataMgr.dlgFoodInven.uiPopupMenuEx.showImmediately = false;
	}

	public void Destroy()
	{
		m_IsLoaded = false;
	}

	/// <summary>
	/// Rejects id 0 and amounts of zero or less, and clamps the amount to the cap, so a request of
	/// 45 with a cap of 30 stores 30. It returns true whenever the material exists, even if no free
	/// slot was available to add it.
	/// </summary>
	public bool AddItem(int nID, int nAmount)
	{
		if(0 == nID || 0 >= nAmount)
		{
			return false;
		}

		S_MATERIAL sting;
		if(PFXmlMgr.Inst.m_xmlMaterial.GetData(nID, out sting))
		{
			S_COOKINVEN stCookInven = new S_COOKINVEN();
			stCookInven.nID = nID;
			stCookInven.vcAmount.value = Mathf.Min(nAmount, Mathf.CeilToInt(sting.nLimitInven * incAmountRate));

			if(m_listFoodInven.Count + 1 <= activeslot)
			{
				m_listFoodInven.Add(stCookInven);
			}

			return true;
		}
		return false;
	}

	/// <summary>
	/// nAmount가 0> 이상으로 같이 처리할 수 있는데..
	/// 나중에 감소하는 UpdateItem(nID, -10) 감소는 감소처리실 처리 양의 음수로 만들어 처리하면.. 체크해서 벗어나면.. 업데이트 되도록..
	/// </summary>
	public bool UpdateItem(int nID, int nAmount)
	{
		if(0 == nID)
		{
			return false;
		}

		int nIndex = FindItem(nID);
		if(-1 == nIndex)
		{
			// AddItem can return true without adding anything, so FindItem confirms the slot
			// exists before the dialog and quest are updated.
			if(AddItem(nID, nAmount) && -1 != FindItem(nID))
			{
				PFUIDataMgr.dlgFoodInven.UpdateItem(nID);
				PFMgr.Inst.m_Quest.Update(E_Log.GetFoodItem, nID, nAmount);
				return true;
			}
		}
		else
		{
			// 업데이트, 잉방지
			S_MATERIAL sting;
			if(PFXmlMgr.Inst.m_xmlMaterial.GetData(nID, out sting))
			{
				// A negative nAmount lowers the count. The sum is clamped to the cap afterwards,
				// so 25 + 10 with a cap of 30 becomes 30.
				m_listFoodInven[nIndex].vcAmount.value = m_listFoodInven[nIndex].vcAmount.value + nAmount; // 추가, 감소
				m_listFoodInven[nIndex].vcAmount.value = Mathf.Min(m_listFoodInven[nIndex].vcAmount.value, Mathf.CeilToInt(sting.nLimitInven * incAmountRate));
				
				// Removing a slot shifts the later indexes, so the whole inventory view is rebuilt
				// instead of a single item.
				if(0 >= m_listFoodInven[nIndex].vcAmount.value)
				{
					m_listFoodInven.RemoveAt(nIndex);

					// 아이템이 0개 됐을때, erase 함으로 index 재구축..
					PFUIDataMgr.dlgFoodInven.UpdateInven();
				}
				else
				{
					PFUIDataMgr.dlgFoodInven.UpdateItem(nID);
				}

				// Only gains count toward the GetFoodItem quest.
				if(0 < nAmount)
				{
					PFMgr.Inst.m_Quest.Update(E_Log.GetFoodItem, nID, nAmount);
				}
				
				return true;
			}
		}

		// Reached when the material is unknown or a new item could not be placed.
		return false;
	}

	public S_COOKINVEN Find(int nID)
	{
		int nIndex = FindItem(nID);
		if(-1 != nIndex)
		{
			return m_listFoodInven[nIndex];
		}
		return null;
	}

	public int FindItem(int nID)
	{
		for(int nIndex = 0; nIndex < m_listFoodInven.Count; ++nIndex)
		{
			if(nID == m_listFoodInven[nIndex].nID)
			{
				return nIndex;
			}
		}
		return -1;
	}

	public int FindItemAmount(int nID)
	{
		for(int nIndex = 0; nIndex < m_listFoodInven.Count; ++nIndex)
		{
			if(nID == m_listFoodInven[nIndex].nID)
			{
				return m_listFoodInven[nIndex].vcAmount.value;
			}
		}
		return 0;
	}

	/// <summary>
	/// The integer Random.Range excludes its upper bound, giving an index in [0, Count). With an
	/// empty list it returns 0, and the Count check then yields -1.
	/// </summary>
	public int FindRandomItem()
	{
		// Frant 시작하자마자..인벤에 들어있는 아이템이 없을 때, 하나라도 선정해주기

		int nRand = UnityEngine.Random.Range(0, m_listFoodInven.Count);
		if(0 < m_listFoodInven.Count && m_listFoodInven.Count > nRand)
		{
			// 중간에 음식이 삭제되었을 경우에 관한 인덱싱 체크

			return m_listFoodInven[nRand].nID;
		}
		return -1;
	}
	
	/// <summary>
	/// Changes nothing. Returns Disable for an unknown material or a new item with no free slot.
	/// Returns Overflow when the amount, added to any existing amount, would exceed the scaled cap.
	/// </summary>
	public E_FOODINVEN_STATE GetUpdateItemState(int nID, int nAmount)
	{
		// 추가하기 전에 문제가 없는지 미리 체크.. 가능한지..

		S_MATERIAL stMaterial;
		if(PFXmlMgr.Inst.m_xmlMaterial.GetData(nID, out stMaterial))
		{
			S_COOKINVEN stCookInven = Find(nID);
			if(null == stCookInven)
			{
				if(activeslot <= m_listFoodInven.Count)
				{
					return E_FOODINVEN_STATE.Disable;
				}

				if(Mathf.CeilToInt(stMaterial.nLimitInven * incAmountRate) < nAmount) // 추가할려는 [수량] 이 하나의 슬롯에 들어갈 수 있는 능력보다 클때
				{
					return E_FOODINVEN_STATE.Overflow;
				}

				return E_FOODINVEN_STATE.Enable;
			}
			else
			{
				if(Mathf.CeilToInt(stMaterial.nLimitInven * incAmountRate) < (stCookInven.vcAmount.value + nAmount))
				{
					return E_FOODINVEN_STATE.Overflow;
				}

				return E_FOODINVEN_STATE.Enable;
			}
		}
		return E_FOODINVEN_STATE.Disable;
	}

	/// <summary>
	/// Refuses any increase that would pass maxslot; for example, 33 + 3 = 36 is allowed, but 36 +
	/// 3 is not.
	/// </summary>
	public bool IncreseInventory(int nIncrease)
	{
		if((activeslot + nIncrease) > maxslot)
		{
			return false;
		}
		else
		{
			activeslot += nIncrease;
			PFUIDataMgr.dlgFoodInven.UpdateInven(); // 갱신
			return true;
		}
	}

	public bool RemoveItem(int nID)
	{
		int nIndex = FindItem(nID);
		if(-1 != nIndex)
		{
			PFWebSendFoodInven.ItemDrop(nID);
			// Passing the negated current amount drives the slot to 0, so UpdateItem removes it;
			// the drop is sent to the server first.
			UpdateItem(nID, -1 * m_listFoodInven[nIndex].vcAmount.value); // 아이템 삭제시 0개로 업데이트, 0이되면 삭제됨.
			return true;
		}
		return false;
	}

	/// <summary>
	/// An item already held is always accepted; a new one needs a free slot. nAmount is not
	/// compared against the cap here.
	/// </summary>
	public bool IsEnableAddItem(int nID, int nAmount)
	{
		S_COOKINVEN stCookInven = Find(nID);
		if(null == stCookInven)
		{
			if(m_listFoodInven.Count + 1 <= activeslot)
			{
				return true;
			}
		}
		else
		{
			return true;
		}
		
		return false;
	}

	public bool IsHaveItem(int nID, int nAmount)
	{
		int nIndex = FindItem(nID);
		if(-1 != nIndex)
		{
			if(nAmount <= m_listFoodInven[nIndex].vcAmount.value)
			{
				return true;
			}
		}
		return false;
	}

	public bool IsEnableIncreaseInven()
	{
		return (activeslot < maxslot);
	}

	/// <summary>
	/// Index n matches only when activeslot equals 6+3n (6, 9, 12, 15, 18 or 21). Each mastery
	/// threshold therefore grants three slots once; for example, index 2 applies only at 12 slots.
	/// </summary>
	public bool CheckIncInven(int nFoodMastery)
	{
		// 냉동고 확장 체크
		
		int nIndex;
		if(PFConfig.CheckIncreaseFoodInven(nFoodMastery, out nIndex))
		{
			int nActiveslot = activeslot;
			if(((0 == nIndex) && (6 == nActiveslot)) ||
			   ((1 == nIndex) && (9 == nActiveslot)) ||
			   ((2 == nIndex) && (12 == nActiveslot)) ||
			   ((3 == nIndex) && (15 == nActiveslot)) ||
			   ((4 == nIndex) && (18 == nActiveslot)) ||
			   ((5 == nIndex) && (21 == nActiveslot)))
			{
				IncreseInventory(3);
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Active slots of 6 to 21 map to the level index the same way CheckIncInven does; any other
	/// slot count leaves nLv at 0.
	/// </summary>
	public void CheckAddInvenInfo(int nTab) // tab 1,2 1 = 요리등급, 2 = 현금
	{
		// 인벤토리 확장하기 정보 

		int nLv = 0;
		int nActiveslot = activeslot;
		if(6 == nActiveslot)
		{
			nLv = PFConfig.GetIncreaseFoodInvenLv(0);
		}
		else if(9 == nActiveslot)
		{
			nLv = PFConfig.GetIncreaseFoodInvenLv(1);
		}
		else if(12 == nActiveslot)
		{
			nLv = PFConfig.GetIncreaseFoodInvenLv(2);
		}
		else if(15 == nActiveslot)
		{
			nLv = PFConfig.GetIncreaseFoodInvenLv(3);
		}
		else if(18 == nActiveslot)
		{
			nLv = PFConfig.GetIncreaseFoodInvenLv(4);
		}
		else if(21 == nActiveslot)
		{
			nLv = PFConfig.GetIncreaseFoodInvenLv(5);
		}

		if(-1 != nLv)
		{
			int nCash = PFConfig.GetAddInvenPrice();
			bool bCashTab = false;
			string strWarning = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ADDINVEN_WARNING");
			// The cash tab, or a configured price of -1, switches to popup type 118 at a fixed 30.
			// Otherwise type 117 shows the warning and the required level.
			if(2 == nTab || -1 == nCash)
			{
				nCash = 30;
				bCashTab = true;
				strWarning = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ADDINVEN_CASH_MSG");
				PFUIDataMgr.dlgPopupAddInven.popType = 118;
				PFUIDataMgr.dlgPopupAddInven.SetText(string.Empty);
			}
			else
			{
				PFUIDataMgr.dlgPopupAddInven.popType = 117;
				PFUIDataMgr.dlgPopupAddInven.SetText(strWarning);
				PFUIDataMgr.dlgPopupAddInven.labelFoodMastery.text = nLv.ToString();
			}

			PFUIDataMgr.dlgPopupAddInven.cash = nCash;
			PFUIDataMgr.dlgPopupAddInven.cashTab = bCashTab;
			PFUIDataMgr.dlgPopupAddInven.uiShow.show = true;
		}
	}
}
