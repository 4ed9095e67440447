/*
 * Manages six instant-cooking stations found in the map and the cooking cycle on each. Load binds
 * the station objects under map object 17 to slots, then LoadComplete fetches each slot's food
 * data and flags the objects to refresh. SetCooking takes materials and money, sets the finish
 * time and reports to the server. EndCooking and DecayFood report a harvest or drop and clear the
 * food, while SetReduceTime and RecycleFood move the finish time earlier. SetCooking and
 * EndCooking queue an Admin NPC order, and SetCooking and SetReduceTime schedule a push message.
 * Slots are addressed by object ID modulo 20.
 */
using UnityEngine;

public class PFMgrInstant
{
	bool m_IsLoaded = false;
	
	/// <summary>
	/// The six slots are indexed by object ID % 20. Children named 20 to 25 map to slots 0 to 5.
	/// </summary>
	S_Instant[] m_stInstants = new S_Instant[6];
	
	//===============================================================
	public bool loaded			{ get { return m_IsLoaded; } }
	public S_Instant[] instant	{ get { return m_stInstants; } }

	//===============================================================
	public PFMgrInstant()
	{
		for (int i=0; i<m_stInstants.Length; i++)
		{
			// Every slot is created up front, so the loops and Find can read entries directly.
			// objectInstant stays null until Init binds it.
			m_stInstants[i] = new S_Instant();
		}
	}
	
	~PFMgrInstant()
	{
		m_stInstants = null;
	}
	
	//===============================================================
	// 맵에서 object2st의 값이 정확해야한다.
	public void Load()
	{
		// Init must run before LoadComplete, which dereferences objectInstant on slots whose food
		// is found.
		Init();
		LoadComplete();
	}
	
	public void Init()
	{
		GameObject go = EVDAZOMap.Inst.object2st[17];
		Transform tr = go.transform;

		for (int i = 0; i < tr.childCount; i++)
		{
			Transform trChild = tr.GetChild(i);
			int nID = SIXCommon.TryToParserInt(trChild.name);
			// Child names are parsed as integers; integer division by 10 equals 2 for 20 to 29, so
			// "23" goes to slot 3.
			if (nID / 10 == 2)
			{
				S_OBJ_FOOD stObjFood;
				int nIndex = nID % 20;
				m_stInstants[nIndex].objectInstant = trChild.gameObject.GetComponent<PFObjectInstant>();
				// Object XML is looked up by the component's own id. The slot then starts idle:
				// food 0, friend "0", no help type.
				PFXmlMgr.Inst.m_xmlObjList.GetData(m_stInstants[nIndex].objectInstant.id, out stObjFood);
				m_stInstants[nIndex].objectInstant.objXml = stObjFood;
				
				m_stInstants[nIndex].nObjID = m_stInstants[nIndex].objectInstant.id;
				m_stInstants[nIndex].nFoodID = 0;
				m_stInstants[nIndex].strFriendIndex = "0";
				m_stInstants[nIndex].eHelpType = E_HELP_TYPE.None;
			}
		}
	}
	
	public void LoadComplete()
	{
		for (int i=0; i<m_stInstants.Length; i++)
		{
			// GetData writes straight into the slot's stFoodXml. Only slots whose food ID is found
			// get their object flagged for refresh.
			if (PFXmlMgr.Inst.m_xmlFoodList.GetData(m_stInstants[i].nFoodID, out m_stInstants[i].stFoodXml))
			{
				m_stInstants[i].objectInstant.update = true;
			}
		}
		m_IsLoaded = true;
	}
	
	public void Destroy()
	{
		m_IsLoaded = false;
	}
	
	public S_Instant Find(int nID)
	{
		// In C#, negative IDs give a negative remainder and return null, and so do remainders 6 to
		// 19; for example, 27 gives 7, which returns null.
		int nSel = nID % 20;
		if (0 > nSel || m_stInstants.Length <= nSel)
			return null;
		
		return m_stInstants[nSel];
	}
	
	public void SetCooking(int nObjID, int nFoodID)	
	{
		int nSel = nObjID % 20;
		// Nothing happens unless the food exists in the food list. Its data is written into the
		// slot first and used for everything below.
		if (PFXmlMgr.Inst.m_xmlFoodList.GetData(nFoodID, out m_stInstants[nSel].stFoodXml))	
		{
			m_stInstants[nSel].nObjID = nObjID;
			m_stInstants[nSel].nFoodID = nFoodID;
			// The finish time is now plus the cook time, so a 120 s cook started at 10:00:00 ends
			// at 10:02:00.
			m_stInstants[nSel].dateTime = PFTimeManager.Inst.dateTimeNow.AddSeconds(m_stInstants[nSel].stFoodXml.nCookTime);		
			m_stInstants[nSel].objectInstant.update = true;	
			
			int[] ID_NEED = new int[5];
			int[] AMOUNT_NEED = new int[5];
			
			// Five ID/amount pairs go to the server. Amounts are the inventory left after the
			// deduction, and entries with material ID 0 stay 0.
			for (int i=0; i<m_stInstants[nSel].stFoodXml.nReqMaterialID.Length; i++)
			{
				if (0 != m_stInstants[nSel].stFoodXml.nReqMaterialID[i])
				{
					int nReqAmount = m_stInstants[nSel].stFoodXml.nReqMaterialAmount[i];
					// During the InstantCook tutorial, materials and price are not deducted, but
					// remaining amounts are still sent.
					if (!PFMgr.Inst.m_Tutorial.play || PFMgr.Inst.m_Tutorial.type != E_TUTORIAL_TYPE.InstantCook)
					{
						PFMgr.Inst.m_FoodInven.UpdateItem(m_stInstants[nSel].stFoodXml.nReqMaterialID[i], -nReqAmount);	
					}
					ID_NEED[i]			= m_stInstants[nSel].stFoodXml.nReqMaterialID[i];
					AMOUNT_NEED[i]	= PFMgr.Inst.m_FoodInven.FindItemAmount(ID_NEED[i]);				
				}
			}
			
			int nPrice = 0;
			if (!PFMgr.Inst.m_Tutorial.play || PFMgr.Inst.m_Tutorial.type != E_TUTORIAL_TYPE.InstantCook)
			{
				nPrice = m_stInstants[nSel].stFoodXml.nPrice;								
			}
			// Runs with 0 during the tutorial. The money after the charge is sent together with
			// the price.
			PFMgr.Inst.m_User.UpdateMoney(-nPrice);
			
			PFWebSendCook.InstantFood(	nObjID, nFoodID, 
				m_stInstants[nSel].dateTime,
				ID_NEED[0], AMOUNT_NEED[0],
				ID_NEED[1], AMOUNT_NEED[1],
				ID_NEED[2], AMOUNT_NEED[2],	
				ID_NEED[3], AMOUNT_NEED[3],
				ID_NEED[4], AMOUNT_NEED[4],
				PFMgr.Inst.m_User.money,
				nPrice	);
			
			// NPC	
			S_WorkerOrder	stOrder = new S_WorkerOrder();
			stOrder.nObjIndex = nObjID;
			stOrder.nState = 2;
			PFMgr.Inst.m_NPC.AddOrder(E_NPC.Admin, stOrder);
			
			// PUSHMESSAGE
			_SendPushMessage(nObjID, nSel, m_stInstants[nSel].dateTime);
			
			ID_NEED = null;
			AMOUNT_NEED = null;
		}		
	}
	
	public void EndCooking(int nObjID)
	{
		int nSel = nObjID % 20;
		S_MATERIAL	stMaterial;
		// Finished food goes into the inventory, by its nAmount, only if the food ID also exists
		// in the material table.
		if (PFXmlMgr.Inst.m_xmlMaterial.GetData(m_stInstants[nSel].nFoodID, out stMaterial))
		{
			PFMgr.Inst.m_FoodInven.UpdateItem(m_stInstants[nSel].nFoodID, m_stInstants[nSel].stFoodXml.nAmount);
		}
		
		// Quest logging runs before the food ID is cleared below, because _Log reads it.
		_Log(nSel);
		// A harvest costs one action point outside the tutorial. The server receives the new
		// inventory count and the action points.
		PFMgr.Inst.m_User.UpdateAP(PFMgr.Inst.m_Tutorial.play ? 0 : -1, m_stInstants[nSel].objectInstant.sprite, null, PFData.Inst.cameraFunctionality);
		PFWebSendCook.InstantFoodHarvest(	nObjID, 																			// objIndex
		                                 	m_stInstants[nSel].nFoodID, 													// cookIndex,
		                                	PFMgr.Inst.m_FoodInven.FindItemAmount(m_stInstants[nSel].nFoodID), 		// cookCount,
		                                 	PFMgr.Inst.m_User.ap			 																// actionPoint
		);
		
		//----------------------------------------------------------------------------		
		m_stInstants[nSel].nObjID = nObjID;
		// Food 0 marks the slot idle, which SendPushMessageAll uses to skip it.
		m_stInstants[nSel].nFoodID = 0;
		m_stInstants[nSel].objectInstant.state = E_INSTANT_STATE.Ready;
		m_stInstants[nSel].objectInstant.update = true;
		
		//----------------------------------------------------------------------------		
		// NPC	
		S_WorkerOrder	stOrder = new S_WorkerOrder();
		stOrder.nObjIndex = nObjID;
		stOrder.nState = 2;
		PFMgr.Inst.m_NPC.AddOrder(E_NPC.Admin, stOrder);
	}
	
	public void DecayFood(int  nObjID, bool IsUseAP)
	{
		// With no action points left, this shows help 80 and an OK popup and stops, even when
		// IsUseAP is false.
		if( PFMgr.Inst.m_User.ap <= 0)
		{
			PFMgr.Inst.m_Help.ShowHelpSimple(80);
			PFUIDataMgr.dlgPopupOK.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_NOT_ENOUGH_ACTIONPOINT");
			PFUIDataMgr.dlgPopupOK.uiShow.show = true;
			return;
		}
		
		int nSel = nObjID % 20;

		if (IsUseAP)
		{
			PFMgr.Inst.m_User.UpdateAP(PFMgr.Inst.m_Tutorial.play ? 0 : -1, m_stInstants[nSel].objectInstant.sprite, null, PFData.Inst.cameraFunctionality);
		}
		PFWebSendCook.InstantFoodDrop(nObjID, PFMgr.Inst.m_User.ap	);
		
		m_stInstants[nSel].nObjID = nObjID;
		m_stInstants[nSel].nFoodID = 0;
		m_stInstants[nSel].objectInstant.state = E_INSTANT_STATE.Ready;
		m_stInstants[nSel].objectInstant.update = true;
	}
	
	public void RecycleFood(int nObjID)
	{
		S_Instant stInstant = Find(nObjID);
		if (null != stInstant)
		{
			// Setting the finish time to now completes the food at once, at one cash outside the
			// tutorial. The last server argument is the cash spent, which is 0 in the tutorial.
			stInstant.dateTime = PFTimeManager.Inst.dateTimeNow;
			if (null != stInstant.objectInstant)
			{
				stInstant.objectInstant.update = true;
			}
			
			PFMgr.Inst.m_User.UpdateCash(PFMgr.Inst.m_Tutorial.play ? 0 : -1);
			PFWebSendCook.InstantFoodReduceTime(nObjID, stInstant.dateTime, 0, 0, PFMgr.Inst.m_User.cash, PFMgr.Inst.m_Tutorial.play ? 0 : 1);
		}
	}
	
	public void SetReduceTime(int nObjID, int nItemID, int nCash)
	{
		// With a usable item, the item is consumed and the finish time moves earlier by nData1
		// seconds, capped at the time left. With 300 s left and nData1 600 it becomes now; with
		// 900 s left it ends 600 s earlier. Otherwise the food finishes now at a cost of nCash.
		int nSel = nObjID % 20;
		S_ItemUseXml stItemUse;
		if (0 != nItemID &&  PFXmlMgr.Inst.m_xmlItemUse.GetData(nItemID, out stItemUse))
		{
			PFMgr.Inst.m_Interior.DeleteInven(nItemID);
			System.TimeSpan	timeSpan = m_stInstants[nSel].dateTime.Subtract(PFTimeManager.Inst.dateTimeNow);
			int nTime = (int)timeSpan.TotalSeconds;

			int ReduceTime = nTime < stItemUse.nData1 ? nTime : stItemUse.nData1;
			m_stInstants[nSel].dateTime = m_stInstants[nSel].dateTime.AddSeconds(-ReduceTime);
		}
		else
		{
			m_stInstants[nSel].dateTime = PFTimeManager.Inst.dateTimeNow;
			PFMgr.Inst.m_User.UpdateCash(-nCash);
		}
		
		if (null != m_stInstants[nSel].objectInstant)
		{
			m_stInstants[nSel].objectInstant.update = true;
		}

		PFWebSendCook.InstantFoodReduceTime(nObjID, m_stInstants[nSel].dateTime, nItemID, PFMgr.Inst.m_Interior.FindInvenItemAmount(nItemID), PFMgr.Inst.m_User.cash, nCash);

		// PUSHMESSAGE
		_SendPushMessage(nObjID, nSel, m_stInstants[nSel].dateTime);
	}
	
	/// <summary>
	/// For slots holding this food that are finished or decayed, resets their time to now and
	/// pauses the object. ResetPause clears the pause on every bound slot.
	/// </summary>
	public void SetEndDecay2End(int nID)
	{
		foreach (S_Instant stInstant in m_stInstants)
		{
			if (  nID == stInstant.nFoodID)
			{
				if (null != stInstant.objectInstant && (stInstant.objectInstant.state == E_INSTANT_STATE.End || stInstant.objectInstant.state == E_INSTANT_STATE.Decay))
				{
					stInstant.dateTime = PFTimeManager.Inst.dateTimeNow;
					stInstant.objectInstant.pause = true;
				}
			}
		}
	}
	
	public void ResetPause()
	{
		foreach (S_Instant stInstant in m_stInstants)
		{
			if (null != stInstant.objectInstant)
			{
				stInstant.objectInstant.pause = false;
			}
		}
	}
	
	public S_Instant FindCooking(int nID)
	{
		foreach (S_Instant stInstant in m_stInstants)
		{
			if (null != stInstant.objectInstant)
			{
				if (   stInstant.objectInstant.state == E_INSTANT_STATE.Cooking
				    && nID == stInstant.nFoodID)
				{
					return stInstant;
				}
			}
		}
		return null;
	}
	
	public S_Instant FindCookingComplete(int nID)
	{
		foreach (S_Instant stInstant in m_stInstants)
		{
			if (null != stInstant.objectInstant)
			{
				if (   nID == stInstant.nFoodID)
				{
					if (stInstant.objectInstant.state == E_INSTANT_STATE.End || stInstant.objectInstant.state == E_INSTANT_STATE.Decay)
					{
						return stInstant;
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Re-sends push messages for every slot that holds food.
	/// </summary>
	public void SendPushMessageAll()
	{
		for (int i = 0; i < m_stInstants.Length; i++)
		{
			if (m_stInstants[i].nFoodID != 0)
			{
				_SendPushMessage(m_stInstants[i].nObjID, i, m_stInstants[i].dateTime);
			}
		}
	}

	//=============================================================================================
	void _Log(int nSel)
	{
		// Casts the station object's id to a food type to choose which quest logs to update.
		E_FOOD_TYPE	FoodType = (E_FOOD_TYPE)m_stInstants[nSel].objectInstant.id;
		switch (FoodType)
		{
		case E_FOOD_TYPE.E_FOOD_CHEESE:
			PFMgr.Inst.m_Quest.Update(E_Log.MakeCheese, m_stInstants[nSel].nFoodID, 1);
			PFMgr.Inst.m_Quest.Update(E_Log.MakeCheesetype, 23, 1);
			break;
			
		case E_FOOD_TYPE.E_FOOD_DOUGH:
			PFMgr.Inst.m_Quest.Update(E_Log.MakeNoodleDough, m_stInstants[nSel].nFoodID, 1);
			PFMgr.Inst.m_Quest.Update(E_Log.MakeNoodleDoughtype, 20, 1);
			break;
			
		case E_FOOD_TYPE.E_FOOD_MEAT:
			PFMgr.Inst.m_Quest.Update(E_Log.MakeMeat, m_stInstants[nSel].nFoodID, 1);
			PFMgr.Inst.m_Quest.Update(E_Log.MakeMeattype, 22, 1);
			break;
			
		case E_FOOD_TYPE.E_FOOD_SOURCE:
			PFMgr.Inst.m_Quest.Update(E_Log.MakeSource, m_stInstants[nSel].nFoodID, 1);
			PFMgr.Inst.m_Quest.Update(E_Log.MakeSourcetype, 21, 1);
			break;
		}
	}

	void _SendPushMessage(int nObjID, int nSel, System.DateTime dateTime)
	{
		// A future finish time gives the formatted message, otherwise the literal "null". A real
		// message is sent only when the first option toggle is checked, while "null" is always
		// sent. The key "InstantCook_" plus the object ID identifies the station.
		string szText = 0 < dateTime.Subtract(PFTimeManager.Inst.dateTimeNow).TotalSeconds ?
			string.Format(PFXmlMgr.Inst.m_xmlText.GetText("TEXT_PUSHMSG_ENDCOOK"), m_stInstants[nSel].stFoodXml.szName) : "null";

		if (!szText.Equals("null") && !PFUIDataMgr.dlgOption.toggle[0].isChecked)
			return;
		PFWebSendChar.PushMessage(0, nObjID, PFMgr.Inst.m_Account.strIndex,
		                          szText, dateTime, "InstantCook_" + nObjID.ToString(), m_stInstants[nSel].stFoodXml.dwFoodID);
	}
}
