/*
 * Manages three delivery counters. Each counter is a delivery object paired with a floor image,
 * and both are created under the map's delivery panel. Load fills the two parallel arrays and
 * gives the objects ids 81 to 83. It enables only the first counter, shifts every piece by the
 * map's expansion and then shows the floor of counter 81. After that, callers move each counter
 * through SetWait, SetReady and SetIng by id, using FindSel to find the slot. SetIng sells food
 * from the food table: it pays money, spends AP, updates quests, takes the stock out of inventory,
 * restarts the counter's timer and sends a log.
 */
using UnityEngine;

public class PFMgrDelivery
{
	/// <summary>
	/// Slot n here and slot n in m_arrayFloor belong to the same counter, and after Load slot n
	/// holds the object with id 81+n.
	/// </summary>
	S_Delivery[] m_arrayDelivery = new S_Delivery[3];
	EVDAZOLayerImage[] m_arrayFloor = new EVDAZOLayerImage[3];

	public PFMgrDelivery()
	{
		
	}

	/// <summary>
	/// Write-only. Pausing stops the option timer and unpausing restarts it, because the timer gets
	/// the inverse of the flag.
	/// </summary>
	public bool pause
	{
		set
		{
			foreach(S_Delivery stDelivery in m_arrayDelivery)
			{
				stDelivery.objDelivery.pause = value;
			}
			PFMgr.Inst.m_Option.PlayTimer(!value);
		}
	}

	~PFMgrDelivery()
	{
		m_arrayDelivery = null;
		m_arrayFloor = null;
	}

	/// <summary>
	/// Destroys the game objects in both arrays and sets each slot to null, so Load can fill them
	/// again; slots that are already null are skipped.
	/// </summary>
	public void Destroy()
	{
		for(int nIndex = 0; nIndex < m_arrayDelivery.Length; ++nIndex)
		{
			if(m_arrayDelivery[nIndex] != null)
			{
				if(null != m_arrayDelivery[nIndex].objDelivery)
				{
					GameObject.Destroy(m_arrayDelivery[nIndex].objDelivery.gameObject);
				}
				m_arrayDelivery[nIndex] = null;
			}
		}

		for(int nIndex = 0; nIndex < m_arrayFloor.Length; ++nIndex)
		{
			if(null != m_arrayFloor[nIndex])
			{
				GameObject.Destroy(m_arrayFloor[nIndex].gameObject);
				m_arrayFloor[nIndex] = null;
			}
		}
	}

	public void Load()
	{
		// Without the delivery panel nothing can be parented, so Load returns and leaves the
		// arrays as they were.
		EVDAZOLayerPanel layerPanel = EVDAZOMap.Inst.FindPanel(EVDAZOMap.E_PANEL.Delivery);
		if(null == layerPanel)
		{
			return;
		}

		Object objPrefabObject = Resources.Load("Object/ObjectDelivery", typeof(GameObject));
		Object objPrefabFloor = Resources.Load("Object/ObjectDeliveryFloor", typeof(GameObject));

		// One loop fills both arrays at the same index, bounded by m_arrayFloor's length, so the
		// two arrays must stay the same size.
		for(int nIndex = 0; nIndex < m_arrayFloor.Length; ++nIndex)
		{
			// 바닥

			GameObject objMake = GameObject.Instantiate(objPrefabFloor) as GameObject;
			if(null != objMake)
			{
				objMake.hideFlags = HideFlags.DontSave;
				objMake.name = "Floor" + nIndex;
				objMake.transform.parent = layerPanel.cachedTransform;
				Vector2 pos = PFConfig.GetDeliveryFloorPos(nIndex);
				objMake.transform.localPosition = new Vector3(pos.x, pos.y, 0f);

				EVDAZOLayerImage layerImage = objMake.GetComponent<EVDAZOLayerImage>();
				if(null != layerImage)
				{
					m_arrayFloor[nIndex] = layerImage;
				}

				// Floors start hidden; EnableDelivery shows them.
				objMake.SetActive(false);
			}

			// 배달객체

			objMake = GameObject.Instantiate(objPrefabObject) as GameObject;
			if(null != objMake)
			{
				objMake.hideFlags = HideFlags.DontSave;
				// The name and the id both use 81+nIndex, so slots 0, 1 and 2 become 81, 82 and
				// 83, and every other method addresses counters by these ids.
				objMake.name = (81 + nIndex).ToString();
				objMake.transform.parent = layerPanel.cachedTransform;
				Vector2 pos = PFConfig.GetDeliveryPos(nIndex);
				objMake.transform.localPosition = new Vector3(pos.x, pos.y, 0f);

				PFObjectDelivery component = objMake.GetComponent<PFObjectDelivery>();
				if(null != component)
				{
					S_Delivery stDelivery = new S_Delivery();
					stDelivery.objDelivery = component;
					stDelivery.objDelivery.id = 81 + nIndex;
					stDelivery.objDelivery.state = E_DeliveryState.None;
					S_OBJ_FOOD objfood;
					// The XML food entry is looked up with the id assigned just above.
					PFXmlMgr.Inst.m_xmlObjList.GetData(component.id, out objfood);
					stDelivery.objDelivery.objXml = objfood;
					m_arrayDelivery[nIndex] = stDelivery;

					// Only slot 0 (id 81) starts enabled, and SetReady ignores counters whose
					// isEnable is false.
					stDelivery.objDelivery.isEnable = (0 == nIndex) ? true : false;
				}

				objMake.SetActive(true);
			}
		}

		objPrefabObject = null;
		objPrefabFloor = null;

		// 확장후 같이 보정

		Vector2 vecSize = EVDAZOMap.Inst.size;
		// Offsets everything by the map size minus 5 on each axis. For example, a 7x6 map gives
		// SetExpandLand(2,1), which moves x by +129 and y by -35.
		SetExpandLand((int)vecSize.x - 5, (int)vecSize.y - 5);

		EnableDelivery(81, true);
	}

	/// <summary>
	/// An nID of 0 acts as a wildcard and toggles every floor; any other id toggles only the floor
	/// in the slot whose object carries that id.
	/// </summary>
	public void EnableDelivery(int nID, bool IsShow)
	{
		// 판매대 활성화
		for(int nIndex = 0; nIndex < m_arrayDelivery.Length; ++nIndex)
		{
			if(nID == 0 || (m_arrayDelivery[nIndex] != null && nID == m_arrayDelivery[nIndex].objDelivery.id))
			{
				if(null != m_arrayFloor[nIndex])
				{
					m_arrayFloor[nIndex].gameObject.SetActive(IsShow);
				}
			}
		}
	}

	/// <summary>
	/// nIndex is an object id such as 81, not an array position; returns null when no slot carries
	/// it.
	/// </summary>
	public S_Delivery Find(int nIndex)
	{
		// 몇번째인지 먼저 찾고, 몇번째 하표든 찾기 쉽게 하기 위한 공통..
		int nSel = FindSel(nIndex);
		if(-1 != nSel)
		{
			return m_arrayDelivery[nSel];
		}
		return null;
	}

	/// <summary>
	/// Returns the first counter whose object and whose state dialog are both active, or null if
	/// there is none.
	/// </summary>
	public S_Delivery FindReady()
	{
		foreach(S_Delivery stDelivery in m_arrayDelivery)
		{
			if(stDelivery.objDelivery.gameObject.activeSelf && stDelivery.objDelivery.dlgState.gameObject.activeSelf)
			{
				return stDelivery;
			}
		}
		return null;
	}

	/// <summary>
	/// Linear search for the slot holding the given id; returns -1 when it is absent.
	/// </summary>
	public int FindSel(int nIndex)
	{
		for(int nIdx = 0; nIdx < m_arrayDelivery.Length; ++nIdx)
		{
			if(m_arrayDelivery[nIdx] != null && m_arrayDelivery[nIdx].objDelivery.id == nIndex)
			{
				return nIdx;
			}
		}
		return -1;
	}

	public void SetExpandLand()
	{
		SetExpandLand(1, 1);
	}

	/// <summary>
	/// Delivery objects are placed from their stored aniMove.srcpos, while floors are offset from
	/// their current localPosition. Each unit of width adds 64.5 to x and each unit of height
	/// subtracts 35 from y.
	/// </summary>
	public void SetExpandLand(int nWidth, int nHeight)
	{
		for(int nIndex = 0; nIndex < m_arrayDelivery.Length; ++nIndex)
		{
			Vector3 vecSrcPos = m_arrayDelivery[nIndex].objDelivery.aniMove.srcpos;
			vecSrcPos.x += 64.5f * nWidth;
			vecSrcPos.y -= 35.0f * nHeight;
			m_arrayDelivery[nIndex].objDelivery.transform.localPosition = vecSrcPos;

			m_arrayDelivery[nIndex].objDelivery.SetExpandPos();
		}

		for(int nIndex = 0; nIndex < m_arrayFloor.Length; ++nIndex)
		{
			Vector3 vecFloorPos = m_arrayFloor[nIndex].transform.localPosition;
			vecFloorPos.x += 64.5f * nWidth;
			vecFloorPos.y -= 35.0f * nHeight;
			m_arrayFloor[nIndex].transform.localPosition = vecFloorPos;
		}
	}

	public void SetWait(int nIndex)
	{
		int nSel = FindSel(nIndex);
		if(-1 != nSel)
		{
			// Random.Range with ints excludes the upper bound, so the wait is 5 to 19, counted
			// from the current time.
			m_arrayDelivery[nSel].nTime = Random.Range(5, 20);
			m_arrayDelivery[nSel].dateTime = PFTimeManager.Inst.dateTimeNow;
			m_arrayDelivery[nSel].objDelivery.dlgState.ShowWindow(false);
		}
	}

	public void SetReady(int nIndex)
	{
		int nSel = FindSel(nIndex);
		// A counter only becomes ready if it exists and is enabled.
		if(-1 != nSel && m_arrayDelivery[nSel].objDelivery.isEnable)
		{
			PFSoundMgr.Inst.Play("32");

			m_arrayDelivery[nSel].objDelivery.dlgState.foodimage = false;
			m_arrayDelivery[nSel].objDelivery.dlgState.ShowWindow(true);
		}
	}

	public void SetIng(int nIndex, int nFoodID, int nItemIndex)
	{
		int nSel = FindSel(nIndex);
		if(-1 != nSel)
		{
			PFSoundMgr.Inst.Play("33");

			S_FoodTable stFoodTable = PFMgr.Inst.m_FoodTable.Find(nItemIndex);
			// A sale needs a table entry with a food id and positive stock; otherwise the counter
			// falls back to the Wait state.
			if(null != stFoodTable && stFoodTable.nFoodID != 0 && 0 < stFoodTable.vcAmount.value)
			{
				// 팔 수 있는 양은 0이상 9이하.. 그 이상은 9로 고정으로 갱신

				int nAmount = (9 <= stFoodTable.vcAmount.value) ? 9 : stFoodTable.vcAmount.value;
				int nPrice = PFMgr.Inst.m_FoodTable.GetFoodPrice(nItemIndex, true);

				m_arrayDelivery[nSel].objDelivery.dlgState.food = stFoodTable.nFoodID;
				m_arrayDelivery[nSel].objDelivery.dlgState.amount = "x" + nAmount;

				// The AP change is 0 during the tutorial and -1 otherwise.
				PFMgr.Inst.m_User.UpdateAP((PFMgr.Inst.m_Tutorial.play)?0:-1, m_arrayDelivery[nSel].objDelivery.image, null, PFData.Inst.cameraInterior, false);
				// Money earned is price times amount; for example, price 15 with 9 units gives
				// 135, and the same total goes to the GetMoney quest.
				PFMgr.Inst.m_User.UpdateMoney(nPrice * nAmount, (EVDAZOLayerWidget)m_arrayDelivery[nSel].objDelivery.image, null, PFData.Inst.cameraInterior);
				PFMgr.Inst.m_Quest.Update(E_Log.DeliverCount, 0, 1);
				PFMgr.Inst.m_Quest.Update(E_Log.GetMoney, 0, nPrice * nAmount);

				// Both the real table and the view table drop by the sold amount; the returned
				// count goes into the log.
				int nInvamount = PFMgr.Inst.m_FoodTable.UpdateFoodTable(nItemIndex, stFoodTable.nFoodID, -nAmount);
				PFMgr.Inst.m_FoodTable.UpdatenViewFoodTable(nItemIndex, stFoodTable.nFoodID, -nAmount);

				// 재활용...

				m_arrayDelivery[nSel].nTime = 30;
				m_arrayDelivery[nSel].dateTime = PFTimeManager.Inst.dateTimeNow;

				// 로그
				PFWebSendCook.Delivery(PFMgr.Inst.m_User.expTotal, PFMgr.Inst.m_User.ap, PFMgr.Inst.m_User.money,
				nItemIndex, nInvamount, nPrice*nAmount, 0,
				(PFMgr.Inst.m_Tutorial.play)?0:1);
			}
			else
			{
				m_arrayDelivery[nSel].objDelivery.state = E_DeliveryState.Wait;
			}
		}
	}
}
