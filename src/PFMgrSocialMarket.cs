/*
 * Manages five market slots, where each slot's list position equals its slot number, plus the shop
 * object found under a scene root. Load runs Init, which locates the shop object and resets the
 * slots, then LoadComplete. During the tutorial with a theme friend, LoadComplete seeds slot 0
 * with a fixed material. SetRegItem fills a slot, SetBuyItem moves a slot's stock into the food
 * inventory, and GetResult pays out and clears the slot; each updates quest logs.
 */
using UnityEngine;
using System.Collections.Generic;

public class PFMgrSocialMarket
{
	/// <summary>
	/// Stays null if no child of the root is named 80.
	/// </summary>
	private PFObjectSocialShop			m_object;

	private bool						m_IsLoaded;
	private List<S_SocialShop>			m_listMarket	= new List<S_SocialShop>();
	//---------------------------------------------------------------------------------------------------
	// public 
	//---------------------------------------------------------------------------------------------------
	public List<S_SocialShop> list		{ get{ return m_listMarket; } }
	public bool loaded					{ get{ return m_IsLoaded; } }

	public PFObjectSocialShop obj{ get{ return m_object; } }

	~PFMgrSocialMarket()
	{
		m_listMarket	= null;
	}

	public void Init()
	{
		GameObject obj = EVDAZOMap.Inst.object2st[17] as GameObject;
		Transform tr = obj.transform;

		for(int i=0; i<tr.childCount; i++)
		{
			Transform childTr = tr.GetChild(i);
			int nID = SIXCommon.TryToParserInt(childTr.name);

			// Child names are parsed as integers, and only the child whose name is 80 becomes the
			// shop object.
			if(nID == 80)
			{
				m_object = childTr.gameObject.GetComponent<PFObjectSocialShop>();
				m_object.id = 80;

				S_OBJ_FOOD stObj;
				PFXmlMgr.Inst.m_xmlObjList.GetData(m_object.id, out stObj);
				m_object.objXml = stObj;
			}
		}

		m_listMarket.Clear();
		// Setting nSlot = i keeps list index equal to slot number, which SetRegItem and DeleteItem
		// rely on when they index by nSlot directly.
		for(int i=0; i<5; i++)
		{
			S_SocialShop market = new S_SocialShop();
			market.nID	= 0;
			market.nAmount = 0;
			market.nSlot = i;
			market.strFriendIndex = "0";
			m_listMarket.Add(market);
		}
	}

	public void	Load()
	{
		Init();
		LoadComplete();
	}

	public void LoadComplete()
	{
		// Slots are objects held in the list, so these assignments modify slot 0 in place.
		if(PFMgr.Inst.m_Friend.IsThemeFriend(PFMgr.Inst.m_Friend.index) && PFMgr.Inst.m_Tutorial.play == true)
		{
			m_listMarket[0].nID	= 302011;
			m_listMarket[0].nAmount = 5;
			m_listMarket[0].nSlot = 0;
			m_listMarket[0].strFriendIndex = "0";
			PFXmlMgr.Inst.m_xmlMaterial.GetData(m_listMarket[0].nID, out m_listMarket[0].stXml);
		}
		m_IsLoaded	= true;
	}

	public void Destroy()
	{
		m_listMarket.Clear();

		m_IsLoaded	= false;
	}

	/// <summary>
	/// Returns false when the item is not in that slot or money falls short. It returns true, with
	/// nothing changed, when the material is missing from the XML.
	/// </summary>
	public bool	SetBuyItem(int nItemID, int nSlot, string strFriendIndex)
	{
		int nSel = FindSel(nItemID, nSlot);
		if(-1 == nSel)
		{
			return false;
		}

		S_MATERIAL	stItem;
		if(PFXmlMgr.Inst.m_xmlMaterial.GetData(nItemID, out stItem))	
		{
			// Example: sell price 20 with 5 units in the slot costs 100.
			int	nPrice	= stItem.nSellPrice * m_listMarket[nSel].nAmount;
			if(false == PFMgr.Inst.m_Tutorial.play && PFMgr.Inst.m_User.money < nPrice)
			{
				// The popup shows the shortfall; with 60 money and a price of 100 it shows 40.
				PFUIDataMgr.dlgPopupSocialMsgOK.price = nPrice - PFMgr.Inst.m_User.money;
				PFUIDataMgr.dlgPopupSocialMsgOK.popType = 1;
				PFUIDataMgr.dlgPopupSocialMsgOK.SetText(string.Empty);
				PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;
				return false;
			}

			int			nInvAmount	= m_listMarket[nSel].nAmount;
			// Only the amount is zeroed and nID is kept, so GetEmptySlot does not treat a bought
			// slot as empty.
			m_listMarket[nSel].nAmount	= 0;
			m_listMarket[nSel].strFriendIndex = strFriendIndex;

			if(false == PFMgr.Inst.m_Tutorial.play)
			{
				// Outside the tutorial a purchase costs 3 HP as well as the money.
				PFMgr.Inst.m_User.UpdateHP(-3);
				PFMgr.Inst.m_User.UpdateMoney(-nPrice);
			}
			PFMgr.Inst.m_FoodInven.UpdateItem(nItemID, nInvAmount);
			int nAmount	= PFMgr.Inst.m_FoodInven.FindItemAmount(nItemID);
			PFUIDataMgr.dlgSocialShop.UpdateList();
			PFUIDataMgr.dlgSocialShop.UpdateSaleInfo(nSlot);
			if(false == PFMgr.Inst.m_Tutorial.play)
			{
				// Sends the values after the update, including the new inventory total.
				PFWebSendMarket.Buy(PFMgr.Inst.m_User.hp, PFMgr.Inst.m_User.money, PFMgr.Inst.m_Friend.index, nItemID, nSlot, nAmount, nPrice);
			}
			PFMgr.Inst.m_Quest.Update(E_Log.BuySocialItem, 0, 1);
		}
		return true;
	}

	/// <summary>
	/// Fails if that exact item is already in that slot; otherwise it replaces whatever the slot
	/// held. With IsLoad true the slot is restored without touching the inventory, sending or
	/// logging a quest.
	/// </summary>
	public bool	SetRegItem(int nItemID, int nAmount, string strFriendIndex, int nSlot, bool IsLoad = false)
	{
		int nSel	= FindSel(nItemID, nSlot);
		if(-1 != nSel)
		{
			return false;
		}

		S_SocialShop	item		= new S_SocialShop();
		item.nID					= nItemID;
		item.nAmount				= nAmount;
		item.nSlot					= nSlot;
		item.strFriendIndex			= strFriendIndex;
		PFXmlMgr.Inst.m_xmlMaterial.GetData(nItemID, out item.stXml);
		m_listMarket[nSlot]			= item;
		if(false == IsLoad)
		{
			PFMgr.Inst.m_FoodInven.UpdateItem(nItemID, -nAmount);
			PFWebSendMarket.Register(nItemID, nAmount, nSlot, PFMgr.Inst.m_FoodInven.FindItemAmount(nItemID));
			PFMgr.Inst.m_Quest.Update(E_Log.RegSocialItem, 0, 1);
		}

		PFUIDataMgr.dlgSocialShop.select		= null;
		PFUIDataMgr.dlgSocialShop.UpdateList();
		PFUIDataMgr.dlgSocialShop.UpdateRegItem();
		return true;
	}

	/// <summary>
	/// Returns false for a slot past the end of the list.
	/// </summary>
	public bool DeleteItem(int nSlot, bool IsSend = true)
	{
		if(nSlot >= m_listMarket.Count)
		{
			return false;
		}

		int nID							= m_listMarket[nSlot].nID;
		m_listMarket[nSlot].nID			= 0;
		m_listMarket[nSlot].nAmount 	= 0;
		m_listMarket[nSlot].strFriendIndex	= "0";
		// The material data is reset to its default so nothing from the old item remains.
		m_listMarket[nSlot].stXml		= new S_MATERIAL();

		PFUIDataMgr.dlgSocialShop.DeleteSaleItem(nSlot);

		if(IsSend)
		{
			PFWebSendMarket.Del(nSlot, nID);
		}
		return true;
	}

	public bool	GetResult(int nItemID, int nSlot)
	{
		int nSel	= FindSel(nItemID, nSlot);
		if(-1 == nSel)
		{
			return false;
		}

		// Example: price 50 and inventory limit 3 give round(50 * 0.3) = 15.
		int nMoney	= Mathf.RoundToInt(m_listMarket[nSel].stXml.nPrice * (0.1f*m_listMarket[nSel].stXml.nLimitInven));
		PFMgr.Inst.m_User.UpdateMoney(nMoney);
		PFMgr.Inst.m_User.UpdateSP(m_listMarket[nSel].stXml.nSp);
		// Sent before the slot is cleared, because the message reads the slot's data.
		PFWebSendMarket.Get(PFMgr.Inst.m_User.sp, nItemID, m_listMarket[nSel].nSlot, m_listMarket[nSel].stXml.nSp, PFMgr.Inst.m_User.money, nMoney);

		// The slot is cleared, not removed, so every slot keeps its own index.
		DeleteItem(m_listMarket[nSel].nSlot, false);

		PFMgr.Inst.m_Quest.Update(E_Log.GetSocialPoint, 0, 1);
		PFMgr.Inst.m_Quest.Update(E_Log.GetMoney, 0, nMoney);
		return true;
	}

	public S_SocialShop Find(int nItemID, int nSlot)
	{
		int nSel = FindSel(nItemID, nSlot);
		if(-1 != nSel)
		{
			return m_listMarket[nSel];
		}
		// Returns null when no slot holds that item.
		return null;
	}

	public int FindSel(int nItemID, int nSlot)
	{
		for(int i=0; i<m_listMarket.Count; ++i)
		{
			if(m_listMarket[i].nID == nItemID && m_listMarket[i].nSlot == nSlot)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Returns the first slot whose nID is 0, or -1 and false when all five are filled.
	/// </summary>
	public bool GetEmptySlot(out int nSlot)
	{
		nSlot = -1;
		for(int i = 0; i < m_listMarket.Count; i++)
		{
			if(m_listMarket[i].nID == 0)
			{
				nSlot = i;
				break;
			}
		}

		return nSlot == -1 ? false : true;
	}	
}
