/*
 * Tracks timed items and timed interior decorations for the player, expires them as the current
 * time passes their end time, and mirrors each change to the server and the UI dialogs. Timed
 * items sit in a list searched by use type. UpdateItem extends an existing entry or builds a new
 * one from item XML data, and Login feeds offline minutes through it. Interiors are matched by
 * string index and carry a place index, where 0 means kept in storage; AddInterior, UpdateInterior
 * and RemoveInterior keep the interior inventory dialog in step with that value. Update compares
 * end times with PFTimeManager's current time and returns early unless PFMgr.Inst.m_Friend.index
 * is "0".
 */
using UnityEngine;
using System.Collections.Generic;

public class PFMgrItemPeriod
{
	/// <summary>
	/// Water tank component found lazily by objWaterTank; it stays null until a match is found, so
	/// the child search runs again on each access until then.
	/// </summary>
	PFObjectWaterTank				m_ObjectWaterTank;
	List<S_ItemPeriod>				m_listItemPeriod = new List<S_ItemPeriod>();
	List<S_Interior>				m_listInterior = new List<S_Interior>();
	/// <summary>
	/// A timed interior; nPlaceIndex 0 means in storage, any other value is the slot it is placed
	/// in, and only placed entries are checked for expiry in Update.
	/// </summary>
	public class S_Interior
	{
		public string				strIndex;
		public int					nPlaceIndex;
		public int					nItemID;
		public System.DateTime		dateTimeEnd;
	}
	
	
	public PFMgrItemPeriod()
	{
	}
	
	public List<S_ItemPeriod> listItemPeriod
	{
		get { return m_listItemPeriod; }
	}

	public List<S_Interior> listInterior
	{
		get { return m_listInterior; }
	}

	/// <summary>
	/// Runs only when the garbage collector finalizes the object, not at a known moment; Destroy is
	/// the explicit cleanup.
	/// </summary>
	~PFMgrItemPeriod()
	{
		m_listItemPeriod.Clear();
	}
	
	public PFObjectWaterTank objWaterTank
	{
		get
		{
			// 정수기 가져오기
			if (null == m_ObjectWaterTank)
			{
				// Walks the children of object2st[17] and takes the PFObjectWaterTank of the first
				// child whose name parses to 90; with no match, null is returned and every caller
				// here checks for it.
				GameObject	gameObjectFarm		= EVDAZOMap.Inst.object2st[17];
				Transform	transformFarm		= gameObjectFarm.transform;
				for (int i = 0; i < transformFarm.childCount; ++i)
				{
					Transform transformChild = transformFarm.GetChild(i);
					int nObjectID = SIXCommon.TryToParserInt(transformChild.name);
					if (nObjectID == 90)
					{
						m_ObjectWaterTank = transformChild.gameObject.GetComponent<PFObjectWaterTank>();
						break;
					}
				}
			}
			return m_ObjectWaterTank;
		}
	}
	
	public void Destroy()
	{
		// Only stored entries (place 0) have rows in the interior inventory dialog, so only those
		// rows are removed before both lists are cleared.
		for (int i = 0; i < m_listInterior.Count; ++i)
		{
			if (0 != m_listInterior[i].nPlaceIndex) continue;
			PFUIDataMgr.dlgInteriorInventory.DeletePeriod(m_listInterior[i].strIndex);
		}
		
		m_listItemPeriod.Clear();
		m_listInterior.Clear();
	}
	
	public void Login(double min, bool IsPlay = false)
	{
		// Settles offline time: each SpringCooler entry gets the elapsed minutes added to its
		// second value through UpdateItem with no time change, then the tank is refreshed. The
		// cast truncates, so 12.9 minutes adds 12; IsPlay is not read.
		for (int i = 0; i < m_listItemPeriod.Count; ++i)
		{
			// 로그린 정산 
			E_ITEM_USE nType = (E_ITEM_USE)m_listItemPeriod[i].nUseType;
			switch (nType)
			{
			case E_ITEM_USE.SpringCooler:
				UpdateItem(E_ITEM_USE.SpringCooler, 0, 0, (int)min, false);
				// 정수기 업데이트
				if (null != objWaterTank) objWaterTank.UpdateUnit();
				break;
			}
		}
	}
	
	public void Update(float fDeltaTime)
	{
		// 패밀리농장의 기간제이면 업데이트 하지마라
		if ("0" != PFMgr.Inst.m_Friend.index) return;
		
		// user
		for (int i = 0; i < m_listItemPeriod.Count; ++i)
		{
			// vcTime holds the encoded end time; a remaining span of zero seconds or less means
			// the item has expired.
			System.DateTime timeEnd = PFConfig.GetValue2Time(m_listItemPeriod[i].vcTime);
			System.TimeSpan time = timeEnd.Subtract(PFTimeManager.Inst.dateTimeNow);
			if (0 >= time.TotalSeconds)
			{
				// 기간종료 
				PFWebSendItem.DeleteItemPeriod(m_listItemPeriod[i].nUseType);

				// 팝업 
				PFUIDataMgr.dlgPopupItemPeriodMsg.popType = 202;
				PFUIDataMgr.dlgPopupItemPeriodMsg.uiLabelName.text = GetItemTypeName(m_listItemPeriod[i].nUseType);
				PFUIDataMgr.dlgPopupItemPeriodMsg.uiShow.show = true;
				
				PFUIDataMgr.dlgItemPeriod.DeleteItem(m_listItemPeriod[i].nUseType);
				
				// Returning right after RemoveAt keeps the loop index valid, so at most one timed
				// item expires per call and the others are handled on later calls.
				m_listItemPeriod.RemoveAt(i);
				return;
			}
		}
		
		// interior
		for (int i = 0; i < m_listInterior.Count; ++i)
		{
			// 보관중이면 무시 
			if (0 == m_listInterior[i].nPlaceIndex) continue;
			
			// Only placed interiors reach here; once expired, the server is told to move it and
			// the interior manager takes it off its place, while the list entry itself is left
			// unchanged by this loop.
			System.TimeSpan time = m_listInterior[i].dateTimeEnd.Subtract(PFTimeManager.Inst.dateTimeNow);
			if (0 >= time.TotalSeconds)
			{
				// 기간종료  
				int nPlaceIndex = m_listInterior[i].nPlaceIndex;
				PFWebSendItem.MovePeriodInterior(m_listInterior[i].strIndex, m_listInterior[i].nPlaceIndex);	// 보관에서 뺸다 
				PFMgr.Inst.m_Interior.MovePlaceToInven(nPlaceIndex, m_listInterior[i].nItemID, false);			// 인테리어의 무늬만 뺸다 
				continue;
			}
			
		}
	}
	
	/// <summary>
	/// Appends without checking for a duplicate index; a stored entry (place 0) also gets an
	/// inventory dialog row showing its end time.
	/// </summary>
	public void AddInterior(string strIndex, int nPlaceIndex, int nItemID, System.DateTime dateTimeEnd)
	{
		S_Interior interior = new S_Interior();
		interior.strIndex = strIndex;
		interior.nPlaceIndex = nPlaceIndex;
		interior.nItemID = nItemID;
		interior.dateTimeEnd = dateTimeEnd;
		m_listInterior.Add(interior);
		
		if (0 == interior.nPlaceIndex)
		{
			PFUIDataMgr.dlgInteriorInventory.AddPeriod(strIndex, nItemID, dateTimeEnd);
		}
	}
	
	/// <summary>
	/// Removes the first entry with a matching index and leaves the dialog alone; an unknown index
	/// does nothing.
	/// </summary>
	public void DeleteInterior(string strIndex)
	{
		for (int i = 0; i < m_listInterior.Count; ++i)
		{
			if (m_listInterior[i].strIndex == strIndex)
			{
				m_listInterior.RemoveAt(i);
				return;
			}
		}
	}

	/// <summary>
	/// Moves the first matching entry to the given place and syncs the dialog: moving to place 0
	/// adds its row, any other place removes it. An unknown index does nothing.
	/// </summary>
	public void UpdateInterior(string strIndex, int nPlaceIndex)
	{
		for (int i = 0; i < m_listInterior.Count; ++i)
		{
			if (m_listInterior[i].strIndex == strIndex)
			{
				m_listInterior[i].nPlaceIndex = nPlaceIndex;
				if (0 == nPlaceIndex)
				{
					PFUIDataMgr.dlgInteriorInventory.AddPeriod(strIndex, m_listInterior[i].nItemID, m_listInterior[i].dateTimeEnd);
				}
				else
				{
					PFUIDataMgr.dlgInteriorInventory.DeletePeriod(strIndex);
				}
				return;
			}
		}
	}
	
	/// <summary>
	/// Place 0 is refused because it means storage. The first interior at this place is reported to
	/// the server with its current place, then set to stored and given a dialog row; true means one
	/// was found.
	/// </summary>
	public bool RemoveInterior(int nPlaceIndex)
	{
		if (0 == nPlaceIndex) return false;
		
		for (int i = 0; i < m_listInterior.Count; ++i)
		{
			if (m_listInterior[i].nPlaceIndex == nPlaceIndex)
			{
				// 보관일경우 보관을 삭제해라 
				PFWebSendItem.MovePeriodInterior(m_listInterior[i].strIndex, m_listInterior[i].nPlaceIndex);

				m_listInterior[i].nPlaceIndex = 0;
				PFUIDataMgr.dlgInteriorInventory.AddPeriod(m_listInterior[i].strIndex, m_listInterior[i].nItemID, m_listInterior[i].dateTimeEnd);
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// True when any timed interior occupies the given place; place 0 always gives false.
	/// </summary>
	public bool IsInterior(int nPlaceIndex)
	{
		if (0 == nPlaceIndex) return false;
		
		for (int i = 0; i < m_listInterior.Count; ++i)
		{
			if (m_listInterior[i].nPlaceIndex == nPlaceIndex)
			{
				return true;
			}
		}
		return false;	
	}
	
	/// <summary>
	/// Gives false only when an entry with this index has passed its end time; a null or empty
	/// index, or no matching entry, gives true.
	/// </summary>
	public bool IsEnablePlacement(string strIndex)
	{
		if (!string.IsNullOrEmpty(strIndex))
		{
			for (int i = 0; i < m_listInterior.Count; ++i)
			{
				if (m_listInterior[i].strIndex == strIndex)
				{
					System.TimeSpan time = m_listInterior[i].dateTimeEnd.Subtract(PFTimeManager.Inst.dateTimeNow);
					if (0 >= time.TotalSeconds)
					{
						// 기간종료  
						return false;
					}
				}
			}
		}

		return true;
	}
	
	/// <summary>
	/// First entry with this use type, or null when none matches.
	/// </summary>
	public S_ItemPeriod Find(int nType)
	{
		for (int i = 0; i < m_listItemPeriod.Count; ++i)
		{
			if (nType == m_listItemPeriod[i].nUseType)
			{
				return m_listItemPeriod[i];
			}
		}
		return null;
	}
	
	/// <summary>
	/// For an existing entry, nTime seconds are added to its end time; IsInit resets a
	/// SpringCooler's values to 0, otherwise nValue1 and nValue2 are added. The clamp in
	/// _IsUpdateItem then decides whether the tank refresh and server send happen, a positive nTime
	/// shows popup type 201, and the dialog is flagged to redraw.
	/// </summary>
	public bool UpdateItem(E_ITEM_USE eType, int nTime, int nValue1, int nValue2, bool IsInit)
	{
		bool IsAdd = true;
		for (int i = 0; i < m_listItemPeriod.Count; ++i)
		{
			S_ItemPeriod Item = m_listItemPeriod[i];
			if ((int)eType == Item.nUseType)
			{
				// time	
				System.DateTime d = PFConfig.GetValue2Time(Item.vcTime);
				d = d.AddSeconds(nTime);
				Item.vcTime = PFConfig.SetTime2Value(d);	
				
				if (IsInit)
				{
					switch (eType)
					{
					case E_ITEM_USE.SpringCooler:
						// 초기화 
						Item.vcValue1.value = 0;
						Item.vcValue2.value = 0;
						break;
					}
				}
				else
				{
					Item.vcValue1.value += nValue1;
					Item.vcValue2.value += nValue2;
				}
				
				m_listItemPeriod[i] = Item;
				IsAdd = false;
				
				// server
				if (_IsUpdateItem(eType, i))
				{
					if (null != objWaterTank && E_ITEM_USE.SpringCooler == eType && false == IsInit) objWaterTank.UpdateUnit();
					PFWebSendItem.UpdateItemPeriod(m_listItemPeriod[i].nUseType, d, m_listItemPeriod[i].vcValue1.value, m_listItemPeriod[i].vcValue2.value);
				}
								
				if (0 < nTime)
				{
					// 팝업 
					PFUIDataMgr.dlgPopupItemPeriodMsg.popType = 201;
					PFUIDataMgr.dlgPopupItemPeriodMsg.uiLabelName.text = GetItemTypeName(m_listItemPeriod[i].nUseType);
					PFUIDataMgr.dlgPopupItemPeriodMsg.uiShow.show = true;
				}
				
				// update
				PFUIDataMgr.dlgItemPeriod.update = true;
				return true;
			}
		}
		
		if (true == IsAdd)
		{
			// xml	
			S_ItemPeriod Item = new S_ItemPeriod();
			// S_ItemPeriod is a reference type (Find returns null for it), so the fields set after
			// Add are seen through the list.
			m_listItemPeriod.Add(Item);
			if (true == GetXmlData(eType, ref Item.stXml, ref Item.stUseXml))
			{
				Item.nUseType = (int)eType;
				
				// time	
				System.DateTime d = PFTimeManager.Inst.dateTimeNow.AddSeconds(nTime);
				Item.vcTime = PFConfig.SetTime2Value(d);
				
				// value1	
				Item.vcValue1 = new SIXValueCrypt(0);
				
				// value2	
				Item.vcValue2 = new SIXValueCrypt(Item.stUseXml.nData3);
				
				// server
				if (null != objWaterTank && E_ITEM_USE.SpringCooler == eType) objWaterTank.UpdateUnit();
				PFWebSendItem.UpdateItemPeriod(Item.nUseType, d, Item.vcValue1.value, Item.vcValue2.value);
	
				// 팝업 
				PFUIDataMgr.dlgPopupItemPeriodMsg.popType = 200;
				PFUIDataMgr.dlgPopupItemPeriodMsg.uiLabelName.text = GetItemTypeName(Item.nUseType);
				PFUIDataMgr.dlgPopupItemPeriodMsg.uiShow.show = true;
				
				// update
				PFUIDataMgr.dlgItemPeriod.update = true;
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// HaveItem when any entry has this use type; otherwise the two SaveDecay types give LvPass
	/// while totalsizeup is 7 or less. E.g. no item and totalsizeup 5 gives LvPass, 8 gives NoItem.
	/// </summary>
	public E_ItemPeriod_State IsHaveItem(E_ITEM_USE eType)
	{
		// 보유여부 
		E_ItemPeriod_State eState = E_ItemPeriod_State.NoItem;
		foreach (S_ItemPeriod Item in m_listItemPeriod)
		{
			if ((int)eType == Item.nUseType)
			{
				eState = E_ItemPeriod_State.HaveItem;
			}
		}
		
		if (E_ItemPeriod_State.NoItem == eState)
		{
			// lv 패스 
			switch (eType)
			{
			case E_ITEM_USE.SaveDecayFood:
			case E_ITEM_USE.SaveDecayPlant:
				if (7 >= PFMgr.Inst.m_FoodMastery.totalsizeup) eState = E_ItemPeriod_State.LvPass;
				break;
			}
		}
		
		return eState;
	}

	// item 이름
	public string GetItemTypeName(int nType)
	{
		// Any other type gives an empty string, which the popups then show as the name.
		switch ((E_ITEM_USE)nType)
		{
		case E_ITEM_USE.SaveDecayFood:	return PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ITEM_SAVEDECAY_FOOD");
		case E_ITEM_USE.SaveDecayPlant:	return PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ITEM_SAVEDECAY_PLANT");
		case E_ITEM_USE.SpringCooler:	return PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ITEM_SPRINGCOOLER");
		}
		
		return string.Empty;
	}
	
	// item use xml
	public bool GetXmlData(E_ITEM_USE eType, ref S_ItemXML stXml, ref S_ItemUseXml stUseXml)
	{
		// Each of the three types maps to one ID used as the key in both the item table and the
		// item-use table; any other type keeps 0. Both lookups must succeed for true.
		int nIndex = 0;
		switch (eType)
		{
		case E_ITEM_USE.SaveDecayFood:	nIndex = 403000; break;
		case E_ITEM_USE.SaveDecayPlant:	nIndex = 403100; break;
		case E_ITEM_USE.SpringCooler:	nIndex = 403200; break;
		}
		if (PFXmlMgr.Inst.m_xmlItem.GetItem(nIndex, out stXml) && 
			PFXmlMgr.Inst.m_xmlItemUse.GetData(nIndex, out stUseXml))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Only SpringCooler is limited: value1 is capped at nData2, then value2 at nData3. The first
	/// clamp returns false at once; every other type gives true.
	/// </summary>
	private bool _IsUpdateItem(E_ITEM_USE eType, int nIndex)
	{
		switch (eType)
		{
		case E_ITEM_USE.SpringCooler:
			// 증가값을 넘어서지 않는다
			if (m_listItemPeriod[nIndex].vcValue1.value > m_listItemPeriod[nIndex].stUseXml.nData2) 
			{
				m_listItemPeriod[nIndex].vcValue1.value = m_listItemPeriod[nIndex].stUseXml.nData2; 
				return false;
			}
			// 최대값을 넘어서지 않는다
			if (m_listItemPeriod[nIndex].vcValue2.value > m_listItemPeriod[nIndex].stUseXml.nData3) 
			{
				m_listItemPeriod[nIndex].vcValue2.value = m_listItemPeriod[nIndex].stUseXml.nData3;
				return false;
			}
			break;
		}
		
		return true;
	}
}
