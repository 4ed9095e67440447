/*
 * Keeps the runtime state of the map's shop objects. Init finds shop children under one scene
 * object list, attaches their object XML, and builds one item slot per material listed in the shop
 * XML; every item starts in normal state. Purchase, order and time-reduction calls look items up
 * through Find and FindItem, change state and finish times locally, and report each change through
 * PFWebSendStore. Ordering and time reduction also schedule a completion push message whose text
 * depends on whether the finish time is still ahead. Slots stay null until Init fills them.
 */
using System;
using UnityEngine;

public class PFMgrObjectShop
{
    bool m_IsLoaded = false;
    /// <summary>
    /// Shop slots are indexed by nID % 30, so IDs 30 and 31 fill slots 0 and 1.
    /// </summary>
    S_Shop[] m_stShop = new S_Shop[2];

    public bool loaded { get { return m_IsLoaded; } }
    public S_Shop[] shops { get { return m_stShop; } }

    ~PFMgrObjectShop() { m_stShop = null; }

    public void Load()
    {
        Init();
        LoadComplete();
    }

    public void Init()
    {
        GameObject objParent = EVDAZOMap.Inst.object2st[17];
        Transform transParent = objParent.transform;
        for (int i = 0; i < transParent.childCount; i++)
        {
            Transform trans = transParent.GetChild(i);
            int nID = SIXCommon.TryToParserInt(trans.name);
            // Child names are parsed as numeric IDs and the tens digit picks the kind; a child
            // named 31 gives 31 / 10 = 3 and lands in slot 31 % 30 = 1.
            if (3 == nID / 10)  // shop
            {
                int nPos = nID % 30;
                S_Shop stShop = new S_Shop();
                stShop.objShop = trans.gameObject.GetComponent<PFObjectShop>();
                stShop.objShop.id = nID;
                m_stShop[nPos] = stShop;

                // The object XML is looked up by the ID just written onto the component, so that
                // ID must be set first.
                S_OBJ_FOOD stXmlObj;
                PFXmlMgr.Inst.m_xmlObjList.GetData(m_stShop[nPos].objShop.id, out stXmlObj);
                m_stShop[nPos].objShop.objXml = stXmlObj;

                S_ShopXML stShopXml;
                // A shop with no shop XML entry keeps stItem null, and FindItem treats that as a
                // shop with no items.
                if (PFXmlMgr.Inst.m_xmlShopList.GetData(nID, out stShopXml))
                {
                    m_stShop[nPos].stItem = new S_ShopItem[stShopXml.nMaterialCnt];
                    for (int j = 0; j < stShopXml.nMaterialCnt; j++)
                    {
                        S_ShopItem stItem = new S_ShopItem();
                        stItem.nItemID = stShopXml.nMaterialID[j];
                        stItem.eState = E_SHOP_STATE.normal;
                        stItem.dateTime = PFTimeManager.Inst.dateTimeNow;
                        PFXmlMgr.Inst.m_xmlMaterial.GetData(stShopXml.nMaterialID[j], out stItem.stXml);
                        m_stShop[nPos].stItem[j] = stItem;
                    }
                }
            }
        }
    }

    public void LoadComplete() { m_IsLoaded = true; }

    public void Destroy()
    {
        for (int i = 0; i < m_stShop.Length; i++)
        {
            if (null != m_stShop[i])
            {
                m_stShop[i].stItem = null;
                m_stShop[i] = null;
            }
        }
        m_IsLoaded = false;
    }

    public void Save() { }
    
    /// <summary>
    /// Uses the same % 30 rule as Init. A negative ID gives a negative remainder and returns null,
    /// as does a remainder past the array.
    /// </summary>
    public S_Shop Find(int nID)
    {
        int nPos = nID % 30;
        if (0 > nPos || m_stShop.Length <= nPos)
            return null;
        return m_stShop[nPos];
    }

    public S_ShopItem FindItem(int nID, int nItemID)
    {
        S_Shop stShop = Find(nID);
        return FindItem(stShop, nItemID);
    }

    /// <summary>
    /// Returns the first item whose nItemID matches. A null shop, a null item list or no match
    /// gives null.
    /// </summary>
    public S_ShopItem FindItem(S_Shop stShop, int nItemID)
    {
        if (null != stShop && null != stShop.stItem)
        {
            for (int i = 0; i < stShop.stItem.Length; i++)
            {
                if (null != stShop.stItem[i]
                    && stShop.stItem[i].nItemID == nItemID)
                    return stShop.stItem[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Marks the item as cooling down and adds nAmount to the food inventory. It then sends the
    /// purchase with the inventory total after the update, the user's money, cash and social
    /// points, and the three decrements passed in. Returns false with no changes when the shop or
    /// item is not found.
    /// </summary>
    public bool SetBuyItem(int nID, int nItemID, int nAmount, int nDecMoney, int nDecCash, int nDecSocial)
    {
        S_ShopItem stItem = FindItem(nID, nItemID);
        if (null != stItem)
        {
            stItem.eState = E_SHOP_STATE.cooltime;
            PFMgr.Inst.m_FoodInven.UpdateItem(nItemID, nAmount);
            PFWebSendStore.Buy(nID, nItemID, PFMgr.Inst.m_FoodInven.FindItemAmount(nItemID), stItem.eState,
                PFMgr.Inst.m_User.money, PFMgr.Inst.m_User.cash, PFMgr.Inst.m_User.sp,
                nDecMoney, nDecCash, nDecSocial);

            return true;
        }
        return false;
    }

    public S_ShopItem SetOrderItem(int nID, int nItemID)
    {
        S_ShopItem stItem = FindItem(nID, nItemID);
        if (null != stItem)
        {
            stItem.eState = E_SHOP_STATE.cooltime;
            // The finish time is now plus the material's regen time. AP drops by 1 except while
            // the tutorial is playing.
            stItem.dateTime = PFTimeManager.Inst.dateTimeNow.AddSeconds(stItem.stXml.nRegenTime);
            PFMgr.Inst.m_User.UpdateAP(PFMgr.Inst.m_Tutorial.play ? 0 : -1);
            
            PFWebSendStore.Order(nID, nItemID, stItem.eState, stItem.dateTime, PFMgr.Inst.m_User.ap);
            _SendPushMessage(nID, nItemID, stItem.dateTime);

            return stItem;
        }
        return null;
    }

    public void SetReduceTime(int nID, int nSelItemID, int nItemID, int nCash)
    {
        S_ShopItem stItem = FindItem(nID, nSelItemID);
        if (null != stItem)
        {
            S_ItemUseXml stItemXml;
            int nRegenTime = stItem.stXml.nRegenTime;
            int nData1 = 0;
            // With a usable item ID, one such item is consumed and its nData1 seconds are taken
            // off. Otherwise the reduction is the full regen time and nCash is deducted.
            if (0 != nItemID && PFXmlMgr.Inst.m_xmlItemUse.GetData(nItemID, out stItemXml))
            {
                PFMgr.Inst.m_Interior.DeleteInven(nItemID);
                nData1 = stItemXml.nData1;
            }
            else
            {
                nData1 = stItem.stXml.nRegenTime;
                PFMgr.Inst.m_User.UpdateCash(-nCash);
            }

            // The cut is clamped to the time left. With 120 s left and nData1 of 300, 120 s are
            // removed and the finish lands on now. If the time has already passed, the gap is
            // negative and the finish also moves to now.
            TimeSpan gapTimeSpan = stItem.dateTime.Subtract(PFTimeManager.Inst.dateTimeNow);
            int nGap = (int)gapTimeSpan.TotalSeconds;
            int nReduceTime = nGap < nData1 ? nGap : nData1;
            stItem.dateTime = stItem.dateTime.AddSeconds(-nReduceTime);
            PFWebSendStore.ReduceTime(nID, nSelItemID, stItem.dateTime,
                nItemID, PFMgr.Inst.m_Interior.FindInvenItemAmount(nItemID), PFMgr.Inst.m_User.cash, nCash);

            _SendPushMessage(nID, nSelItemID, stItem.dateTime);
        }
    }

    /// <summary>
    /// Returns how much of the chosen currency is missing: price 500 with 320 held gives 180, and
    /// zero or less means enough. An unlisted price type counts as holding 0, and an unknown item
    /// returns 0.
    /// </summary>
    public int GetBuyItem(E_Price ePrice, int nObjID, int nItemID)
    {
        S_ShopItem stItem = FindItem(nObjID, nItemID);
        int nHave = 0;
        if (null != stItem)
        {
            switch (ePrice)
            {
                case E_Price.cash: nHave = PFMgr.Inst.m_User.cash; break;
                case E_Price.money: nHave = PFMgr.Inst.m_User.money; break;
                case E_Price.social: nHave = PFMgr.Inst.m_User.sp; break;
            }
            return stItem.stXml.nPrice - nHave;
        }
        return 0;
    }

    public void SendPushMessageAll()
    {
        for (int i = 0; i < m_stShop.Length; i++)
        {
            // Shop IDs are rebuilt as 30 plus the slot, the inverse of the % 30 rule.
            int nID = 30 + i;
            for (int j = 0; j < m_stShop[i].stItem.Length; j++)
            {
                if (E_SHOP_STATE.cooltime == m_stShop[i].stItem[j].eState)
                {
                    _SendPushMessage(nID, m_stShop[i].stItem[j].nItemID, m_stShop[i].stItem[j].dateTime);
                }
            }
        }
    }

    void _SendPushMessage(int nID, int nSelItemID, DateTime dateTime)
    {
        S_ShopItem stItem = FindItem(nID, nSelItemID);
        // A finish time at or before now yields the literal text "null"; otherwise the localized
        // delivery text is formatted with the item name.
        string strMsg = (0 >= dateTime.Subtract(PFTimeManager.Inst.dateTimeNow).TotalSeconds)
            ? "null"
            : string.Format(PFXmlMgr.Inst.m_xmlText.GetText("TEXT_PUSHMSG_ENDDELIVERY"), stItem.stXml.szName);
        // The "null" text is always sent. A real message is dropped when the shop-order push
        // toggle is unchecked.
        if (false == strMsg.Equals("null") && false == PFUIDataMgr.dlgOption.toggle[(int)PFMgrOption.E_PUSH.CompleteShopOrder].isChecked)
            return;

        PFWebSendChar.PushMessage((int)PFMgrOption.E_PUSH.CompleteShopOrder,
            nSelItemID, PFMgr.Inst.m_Account.strIndex, strMsg, dateTime, "Shop", nSelItemID);
    }
}
