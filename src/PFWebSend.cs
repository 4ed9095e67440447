/*
 * Builds and queues server requests for interior furniture placement, purchases, inventory moves
 * and timed items. Every method follows one pattern. It returns without sending when PFWebMgr is
 * not valid or not enabled. Otherwise it packs its arguments and the character index into a
 * WWWForm and encrypts that form's text with the account key. The result goes in as field v, next
 * to the account ID in field id, on the peer's own form. Each peer gets an endpoint under
 * PFWebMgr.strDomain and the shared callbacks of PFWebMgr.Inst.m_recv, then goes to PFWebMgr.Inst.
 * The two period-interior calls at the end use AddASync instead of Add.
 */
using System;
using System.Text;
using UnityEngine;

/// <summary>
/// Static request builders for buying, placing, moving, extending and selling interior items. They
/// hold no state of their own and read account and tutorial data from PFMgr.Inst at the moment of
/// each call.
/// </summary>
public class PFWebSendInterior
{
    /// <summary>
    /// Sends a purchase of one furniture item placed at cell (nX, nY) facing nDir. The money, cash
    /// and social values are sent as given. The three dec values become 0 whenever
    /// PFMgr.Inst.m_Tutorial.play is true; for example, nDecCash 50 during the tutorial is sent as
    /// deccash 0.
    /// </summary>
    public static void Buy(E_FURNITURE_TYPE eType, int nItemIndex, int nItemID, int nX, int nY, int nDir, int nMoney,
                            int nCash, int nSocial, int nDecMoney, int nDecCash, int nDecSocial)
    {
        // Without a valid, enabled web manager the call is dropped silently. No request is queued
        // and neither callback runs, so the caller gets no failure signal.
        if (!PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled)
            return;

        SIXWebPeer w = SIXWebPeer.Create();
        WWWForm p = new WWWForm();
        // charidx travels only inside the encrypted payload; the account ID is the only plain
        // identifier in the outer form.
        p.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
        p.AddField("type", (int)eType);
        p.AddField("itemidx", nItemIndex);
        p.AddField("itemid", nItemID);
        p.AddField("x", nX);
        p.AddField("y", nY);
        p.AddField("dir", nDir);
        p.AddField("money", nMoney);
        p.AddField("cash", nCash);
        p.AddField("social", nSocial);
        // The tutorial check is made per field at send time, so the flag's value when this line
        // runs decides what the server receives.
        p.AddField("decmoney", PFMgr.Inst.m_Tutorial.play ? 0 : nDecMoney);
        p.AddField("deccash", PFMgr.Inst.m_Tutorial.play ? 0 : nDecCash);
        p.AddField("decsocial", PFMgr.Inst.m_Tutorial.play ? 0 : nDecSocial);

        // p.data holds the form's encoded bytes, which are turned into a string with the platform
        // default encoding and encrypted with m_Account.strKey. The key is read at each call, so
        // it has to be set in the account before any send.
        string b64 = SIXCrypt.AES_encrypt(Encoding.Default.GetString(p.data), PFMgr.Inst.m_Account.strKey);

        // The peer's own form carries just two fields: the plain account ID and the encrypted
        // payload as v.
        w.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        w.GetWForm().AddField("v", b64);

        w.url = PFWebMgr.strDomain + "/pizzaholic/buyinterior";
        // All requests in this file share the same success and failure handlers, so any response
        // handling lives in m_recv and not here.
        w.SetCallback(PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed);
        // url and callbacks are set before the peer is handed over, so the manager receives a
        // fully built request.
        PFWebMgr.Inst.Add(w);

        p = null;
    }

    /// <summary>
    /// Works like Buy, but identifies the item by both its old and new item index and sends no
    /// furniture type. The request goes to buyexchangeinteriorindex.
    /// </summary>
    public static void BuyMoveIndex(int nOldItemIndex, int nItemIndex, int nItemID, int nX, int nY
                                    , int nDir, int nMoney, int nCash, int nSocial, int nDecMoney, int nDecCash, int nDecSocial)
    {
        if (!PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled)
            return;

        SIXWebPeer w = SIXWebPeer.Create();
        WWWForm p = new WWWForm();
        p.AddField("charidx", PFMgr.Inst.m_Account.strIndex);

        // olditemidx appears only in the index-based exchange calls, BuyMoveIndex and
        // InvenMoveIndex.
        p.AddField("olditemidx", nOldItemIndex);
        p.AddField("itemidx", nItemIndex);
        p.AddField("itemid", nItemID);
        p.AddField("x", nX);
        p.AddField("y", nY);
        p.AddField("dir", nDir);
        p.AddField("money", nMoney);
        p.AddField("cash", nCash);
        p.AddField("social", nSocial);
        p.AddField("decmoney", PFMgr.Inst.m_Tutorial.play ? 0 : nDecMoney);
        p.AddField("deccash", PFMgr.Inst.m_Tutorial.play ? 0 : nDecCash);
        p.AddField("decsocial", PFMgr.Inst.m_Tutorial.play ? 0 : nDecSocial);

        string b64 = SIXCrypt.AES_encrypt(Encoding.Default.GetString(p.data), PFMgr.Inst.m_Account.strKey);

        w.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        w.GetWForm().AddField("v", b64);

        w.url = PFWebMgr.strDomain + "/pizzaholic/buyexchangeinteriorindex";
        w.SetCallback(PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed);
        PFWebMgr.Inst.Add(w);

        p = null;
    }

    /// <summary>
    /// Sends the same fields as Buy in the same order and differs only in the endpoint,
    /// buyexchangeinteriorpos. The tutorial zeroing of the dec values applies the same way.
    /// </summary>
    public static void BuyMovePos(E_FURNITURE_TYPE eType, int nItemIndex, int nItemID, int nX, int nY, int nDir
                                ,int nMoney, int nCash, int nSocial, int nDecMoney, int nDecCash, int nDecSocial)
    {
        if (!PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled)
            return;

        SIXWebPeer w = SIXWebPeer.Create();
        WWWForm p = new WWWForm();
        p.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
        p.AddField("type", (int)eType);
        p.AddField("itemidx", nItemIndex);
        p.AddField("itemid", nItemID);
        p.AddField("x", nX);
        p.AddField("y", nY);
        p.AddField("dir", nDir);
        p.AddField("money", nMoney);
        p.AddField("cash", nCash);
        p.AddField("social", nSocial);
        p.AddField("decmoney", PFMgr.Inst.m_Tutorial.play ? 0 : nDecMoney);
        p.AddField("deccash", PFMgr.Inst.m_Tutorial.play ? 0 : nDecCash);
        p.AddField("decsocial", PFMgr.Inst.m_Tutorial.play ? 0 : nDecSocial);

        string b64 = SIXCrypt.AES_encrypt(Encoding.Default.GetString(p.data), PFMgr.Inst.m_Account.strKey);

        w.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        w.GetWForm().AddField("v", b64);

        w.url = PFWebMgr.strDomain + "/pizzaholic/buyexchangeinteriorpos";
        w.SetCallback(PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed);
        PFWebMgr.Inst.Add(w);

        p = null;
    }

    /// <summary>
    /// Index-based inventory exchange with position and direction but no currency fields, so the
    /// tutorial flag plays no part.
    /// </summary>
    public static void InvenMoveIndex(int nOldItemIndex, int nItemIndex, int nItemID, int nX, int nY
                                    , int nDir)
    {
        if (!PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled)
            return;

        SIXWebPeer w = SIXWebPeer.Create();
        WWWForm p = new WWWForm();
        p.AddField("charidx", PFMgr.Inst.m_Account.strIndex);

        p.AddField("olditemidx", nOldItemIndex);
        p.AddField("itemidx", nItemIndex);
        p.AddField("itemid", nItemID);
        p.AddField("x", nX);
        p.AddField("y", nY);
        p.AddField("dir", nDir);

        string b64 = SIXCrypt.AES_encrypt(Encoding.Default.GetString(p.data), PFMgr.Inst.m_Account.strKey);

        w.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        w.GetWForm().AddField("v", b64);

        w.url = PFWebMgr.strDomain + "/pizzaholic/invenexchangeinteriorindex";
        w.SetCallback(PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed);
        PFWebMgr.Inst.Add(w);

        p = null;
    }

    /// <summary>
    /// Position-based counterpart of InvenMoveIndex: it sends the furniture type and the single
    /// item index, with no currency fields.
    /// </summary>
    public static void InvenMovePos(E_FURNITURE_TYPE eType, int nItemIndex, int nItemID, int nX, int nY, int nDir)
    {
        if (!PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled)
            return;

        SIXWebPeer w = SIXWebPeer.Create();
        WWWForm p = new WWWForm();
        p.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
        p.AddField("type", (int)eType);
        p.AddField("itemidx", nItemIndex);
        p.AddField("itemid", nItemID);
        p.AddField("x", nX);
        p.AddField("y", nY);
        p.AddField("dir", nDir);

        string b64 = SIXCrypt.AES_encrypt(Encoding.Default.GetString(p.data), PFMgr.Inst.m_Account.strKey);

        w.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        w.GetWForm().AddField("v", b64);

        w.url = PFWebMgr.strDomain + "/pizzaholic/invenexchangeinteriorpos";
        w.SetCallback(PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed);
        PFWebMgr.Inst.Add(w);

        p = null;
    }

    /// <summary>
    /// Moves an item to storage and sends a small category code derived from the item and food
    /// types instead of a furniture type.
    /// </summary>
    public static void MoveToInventory(int nItemIndex, int nItemID, E_ITEM_TYPE eItem, E_FOOD_TYPE eFood)
    {
        if (!PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled)
            return;

        // 4 is the fallback code for every item type other than FoodTable and Tool, and for a Tool
        // whose food type is none of the four listed below.
        int nWhat = 4;
        switch (eItem)
        {
            case E_ITEM_TYPE.FoodTable: nWhat = 0; break;
            case E_ITEM_TYPE.Tool:
                // Pizza and pasta share code 1. For example, a Tool with E_FOOD_PASTA sends type
                // 1, and a Tool with E_FOOD_SALAD sends 2.
                switch (eFood)
                {
                    case E_FOOD_TYPE.E_FOOD_PIZZA:
                    case E_FOOD_TYPE.E_FOOD_PASTA: nWhat = 1; break;
                    case E_FOOD_TYPE.E_FOOD_SALAD: nWhat = 2; break;
                    case E_FOOD_TYPE.E_FOOD_DRINK: nWhat = 3; break;
                }
                break;
        }

        SIXWebPeer w = SIXWebPeer.Create();
        WWWForm p = new WWWForm();
        p.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
        p.AddField("itemidx", nItemIndex);
        p.AddField("itemid", nItemID);
        // Unlike the other interior calls, type here is the computed code nWhat, not an
        // E_FURNITURE_TYPE value.
        p.AddField("type", nWhat);

        string b64 = SIXCrypt.AES_encrypt(Encoding.Default.GetString(p.data), PFMgr.Inst.m_Account.strKey);

        w.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        w.GetWForm().AddField("v", b64);

        w.url = PFWebMgr.strDomain + "/pizzaholic/movetodeposit";
        w.SetCallback(PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed);
        PFWebMgr.Inst.Add(w);

        p = null;
    }

    /// <summary>
    /// Places a stored item on the field at (nX, nY) with direction nDir and also sends
    /// nUpgradeMastery. It sends no currency fields.
    /// </summary>
    public static void MoveToPlacement(E_FURNITURE_TYPE eType, int nItemIndex, int nItemID, int nX, int nY, int nDir, int nUpgradeMastery)
    {
        if (!PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled)
            return;

        SIXWebPeer w = SIXWebPeer.Create();
        WWWForm p = new WWWForm();
        p.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
        p.AddField("type", (int)eType);
        p.AddField("itemidx", nItemIndex);
        p.AddField("itemid", nItemID);
        p.AddField("x", nX);
        p.AddField("y", nY);
        p.AddField("dir", nDir);
        p.AddField("upgrademastery", nUpgradeMastery);

        string b64 = SIXCrypt.AES_encrypt(Encoding.Default.GetString(p.data), PFMgr.Inst.m_Account.strKey);

        w.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        w.GetWForm().AddField("v", b64);

        w.url = PFWebMgr.strDomain + "/pizzaholic/movetofield";
        w.SetCallback(PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed);
        PFWebMgr.Inst.Add(w);

        p = null;
    }

    /// <summary>
    /// Places a timed item. Besides charidx it sends strIndex as a text field named index,
    /// alongside the type, item index, item ID and position.
    /// </summary>
    public static void MoveToPlacementPeriod(string strIndex, E_FURNITURE_TYPE eType, int nItemIndex, int nItemID, int nX, int nY, int nDir)
    {
        if (!PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled)
            return;

        SIXWebPeer w = SIXWebPeer.Create();
        WWWForm p = new WWWForm();
        p.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
        p.AddField("index", strIndex);
        p.AddField("type", (int)eType);
        p.AddField("itemidx", nItemIndex);
        p.AddField("itemid", nItemID);
        p.AddField("x", nX);
        p.AddField("y", nY);
        p.AddField("dir", nDir);

        string b64 = SIXCrypt.AES_encrypt(Encoding.Default.GetString(p.data), PFMgr.Inst.m_Account.strKey);

        w.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        w.GetWForm().AddField("v", b64);

        w.url = PFWebMgr.strDomain + "/pizzaholic/movetofieldperiod";
        w.SetCallback(PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed);
        PFWebMgr.Inst.Add(w);

        p = null;
    }

    /// <summary>
    /// Sends a grid size (sizex, sizey) and an item ID with currency fields, but no cell
    /// coordinates or item index. The dec values are zeroed during the tutorial.
    /// </summary>
    public static void AllPlacementStore(E_FURNITURE_TYPE eType, int nSizeX, int nSizeY, int nItemID, int nMoney, int nCash, int nSocial, int nDecMoney, int nDecCash, int nDecSocial)
    {
        if (!PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled)
            return;

        SIXWebPeer w = SIXWebPeer.Create();
        WWWForm p = new WWWForm();
        p.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
        p.AddField("type", (int)eType);
        p.AddField("itemid", nItemID);
        p.AddField("sizex", nSizeX);
        p.AddField("sizey", nSizeY);
        p.AddField("money", nMoney);
        p.AddField("cash", nCash);
        p.AddField("social", nSocial);
        p.AddField("decmoney", PFMgr.Inst.m_Tutorial.play ? 0 : nDecMoney);
        p.AddField("deccash", PFMgr.Inst.m_Tutorial.play ? 0 : nDecCash);
        p.AddField("decsocial", PFMgr.Inst.m_Tutorial.play ? 0 : nDecSocial);

        string b64 = SIXCrypt.AES_encrypt(Encoding.Default.GetString(p.data), PFMgr.Inst.m_Account.strKey);

        w.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        w.GetWForm().AddField("v", b64);

        w.url = PFWebMgr.strDomain + "/pizzaholic/allplacementinstore";
        w.SetCallback(PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed);
        PFWebMgr.Inst.Add(w);

        p = null;
    }

    /// <summary>
    /// Sends the same fields as AllPlacementStore, including the tutorial zeroing, and differs only
    /// in the endpoint, allplacementininven.
    /// </summary>
    public static void AllPlacementInven(E_FURNITURE_TYPE eType, int nSizeX, int nSizeY, int nItemID, int nMoney, int nCash, int nSocial, int nDecMoney, int nDecCash, int nDecSocial)
    {
        if (!PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled)
            return;

        SIXWebPeer w = SIXWebPeer.Create();
        WWWForm p = new WWWForm();
        p.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
        p.AddField("type", (int)eType);
        p.AddField("itemid", nItemID);
        p.AddField("sizex", nSizeX);
        p.AddField("sizey", nSizeY);
        p.AddField("money", nMoney);
        p.AddField("cash", nCash);
        p.AddField("social", nSocial);
        p.AddField("decmoney", PFMgr.Inst.m_Tutorial.play ? 0 : nDecMoney);
        p.AddField("deccash", PFMgr.Inst.m_Tutorial.play ? 0 : nDecCash);
        p.AddField("decsocial", PFMgr.Inst.m_Tutorial.play ? 0 : nDecSocial);

        string b64 = SIXCrypt.AES_encrypt(Encoding.Default.GetString(p.data), PFMgr.Inst.m_Account.strKey);

        w.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        w.GetWForm().AddField("v", b64);

        w.url = PFWebMgr.strDomain + "/pizzaholic/allplacementininven";
        w.SetCallback(PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed);
        PFWebMgr.Inst.Add(w);

        p = null;
    }

    /// <summary>
    /// Updates the position and direction of an item known only by its item index. It sends no item
    /// ID or type.
    /// </summary>
    public static void PlacementUpdateIndex(int nItemIndex, int nX, int nY, int nDir)
    {
        if (!PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled)
            return;

        SIXWebPeer w = SIXWebPeer.Create();
        WWWForm p = new WWWForm();
        p.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
        p.AddField("itemidx", nItemIndex);
        p.AddField("x", nX);
        p.AddField("y", nY);
        p.AddField("dir", nDir);

        string b64 = SIXCrypt.AES_encrypt(Encoding.Default.GetString(p.data), PFMgr.Inst.m_Account.strKey);

        w.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        w.GetWForm().AddField("v", b64);

        w.url = PFWebMgr.strDomain + "/pizzaholic/interiorupdateindex";
        w.SetCallback(PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed);
        PFWebMgr.Inst.Add(w);

        p = null;
    }

    /// <summary>
    /// Identifies the two items only by their source and destination cells plus the furniture type;
    /// no item index or ID is sent.
    /// </summary>
    public static void SwapItem(E_FURNITURE_TYPE eType, int nSrcX, int nSrcY, int nDstX, int nDstY)
    {
        if (!PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled)
            return;

        SIXWebPeer w = SIXWebPeer.Create();
        WWWForm p = new WWWForm();
        p.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
        p.AddField("type", (int)eType);
        p.AddField("srcx", nSrcX);
        p.AddField("srcy", nSrcY);
        p.AddField("dstx", nDstX);
        p.AddField("dsty", nDstY);

        string b64 = SIXCrypt.AES_encrypt(Encoding.Default.GetString(p.data), PFMgr.Inst.m_Account.strKey);

        w.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        w.GetWForm().AddField("v", b64);

        w.url = PFWebMgr.strDomain + "/pizzaholic/swapinterior";
        w.SetCallback(PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed);
        PFWebMgr.Inst.Add(w);

        p = null;
    }

    /// <summary>
    /// Sends the current size and the requested extended size with money and cash only, and no
    /// social field. decmoney and deccash are zeroed during the tutorial.
    /// </summary>
    public static void Extend(int nNowX, int nNowY, int nX, int nY, int nMoney, int nCash, int nDecMoney, int nDecCash)
    {
        if (!PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled)
            return;

        SIXWebPeer w = SIXWebPeer.Create();
        WWWForm p = new WWWForm();
        p.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
        p.AddField("presizex", nNowX);
        p.AddField("presizey", nNowY);
        p.AddField("extendsizex", nX);
        p.AddField("extendsizey", nY);
        p.AddField("money", nMoney);
        p.AddField("cash", nCash);
        p.AddField("decmoney", PFMgr.Inst.m_Tutorial.play ? 0 : nDecMoney);
        p.AddField("deccash", PFMgr.Inst.m_Tutorial.play ? 0 : nDecCash);

        string b64 = SIXCrypt.AES_encrypt(Encoding.Default.GetString(p.data), PFMgr.Inst.m_Account.strKey);

        w.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        w.GetWForm().AddField("v", b64);

        w.url = PFWebMgr.strDomain + "/pizzaholic/interiorextend";
        w.SetCallback(PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed);
        PFWebMgr.Inst.Add(w);

        p = null;
    }

    /// <summary>
    /// Sends an item ID and amount with no currency fields. The amount is passed through unchanged,
    /// including zero or negative values.
    /// </summary>
    public static void UpdateInven(int nItemID, int nAmount)
    {
        if (!PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled)
            return;

        SIXWebPeer w = SIXWebPeer.Create();
        WWWForm p = new WWWForm();
        p.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
        p.AddField("itemid", nItemID);
        p.AddField("amount", nAmount);

        string b64 = SIXCrypt.AES_encrypt(Encoding.Default.GetString(p.data), PFMgr.Inst.m_Account.strKey);

        w.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        w.GetWForm().AddField("v", b64);

        w.url = PFWebMgr.strDomain + "/pizzaholic/interiorinvenupdate";
        w.SetCallback(PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed);
        PFWebMgr.Inst.Add(w);

        p = null;
    }

    /// <summary>
    /// Only cash is involved. deccash is zeroed during the tutorial, while cash is always sent as
    /// given.
    /// </summary>
    public static void BuyInvenItem(int nItemID, int nAmount, int nCash, int nDecCash)
    {
        if (!PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled)
            return;

        SIXWebPeer w = SIXWebPeer.Create();
        WWWForm p = new WWWForm();
        p.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
        p.AddField("itemid", nItemID);
        p.AddField("amount", nAmount);
        p.AddField("cash", nCash);
        p.AddField("deccash", PFMgr.Inst.m_Tutorial.play ? 0 : nDecCash);

        string b64 = SIXCrypt.AES_encrypt(Encoding.Default.GetString(p.data), PFMgr.Inst.m_Account.strKey);

        w.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        w.GetWForm().AddField("v", b64);

        w.url = PFWebMgr.strDomain + "/pizzaholic/interiorinvenItembuy";
        w.SetCallback(PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed);
        PFWebMgr.Inst.Add(w);

        p = null;
    }

    /// <summary>
    /// incmoney and upgrademastery are sent unchanged even during the tutorial. Only the dec fields
    /// of other calls get the tutorial treatment.
    /// </summary>
    public static void InteriorInvenSell(int nItemID, int nAmount, int nMoney, int nMastery, int nIncMoney)
    {
        if (!PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled)
            return;

        SIXWebPeer w = SIXWebPeer.Create();
        WWWForm p = new WWWForm();
        p.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
        p.AddField("itemid", nItemID);
        p.AddField("amount", nAmount);
        p.AddField("money", nMoney);
        p.AddField("upgrademastery", nMastery);
        p.AddField("incmoney", nIncMoney);

        string b64 = SIXCrypt.AES_encrypt(Encoding.Default.GetString(p.data), PFMgr.Inst.m_Account.strKey);

        w.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        w.GetWForm().AddField("v", b64);

        w.url = PFWebMgr.strDomain + "/pizzaholic/interiorinvensell";
        w.SetCallback(PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed);
        PFWebMgr.Inst.Add(w);

        p = null;
    }
}

/// <summary>
/// Static request builders for timed items and timed interior entries, using the same
/// encrypt-and-queue pattern as the interior class.
/// </summary>
public class PFWebSendItem
{
    /// <summary>
    /// Sends a timed item's type, its time and two integer values as given.
    /// </summary>
    public static void UpdateItemPeriod(int nType, DateTime dateTime, int nValue1, int nValue2)
    {
        if (!PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled)
            return;

        SIXWebPeer w = SIXWebPeer.Create();
        WWWForm p = new WWWForm();
        p.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
        p.AddField("type", nType);
        // The time is converted to UTC and written in 24-hour form with no zone suffix. For
        // example, a local 21:05:30 in a UTC+9 zone is sent as 12:05:30 on the matching day. A
        // DateTime whose Kind is Utc is not shifted.
        p.AddField("datetime",dateTime.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss"));
        p.AddField("value1", nValue1);
        p.AddField("value2", nValue2);

        string b64 = SIXCrypt.AES_encrypt(Encoding.Default.GetString(p.data), PFMgr.Inst.m_Account.strKey);

        w.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        w.GetWForm().AddField("v", b64);

        w.url = PFWebMgr.strDomain + "/pizzaholic/perioditemupdate";
        w.SetCallback(PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed);
        PFWebMgr.Inst.Add(w);

        p = null;
    }

    /// <summary>
    /// Sends only the character index and the type, so the type alone selects what is removed.
    /// </summary>
    public static void DeleteItemPeriod(int nType)
    {
        if (!PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled)
            return;

        SIXWebPeer w = SIXWebPeer.Create();
        WWWForm p = new WWWForm();
        p.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
        p.AddField("type", nType);

        string b64 = SIXCrypt.AES_encrypt(Encoding.Default.GetString(p.data), PFMgr.Inst.m_Account.strKey);

        w.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        w.GetWForm().AddField("v", b64);

        w.url = PFWebMgr.strDomain + "/pizzaholic/perioditemdelete";
        w.SetCallback(PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed);
        PFWebMgr.Inst.Add(w);

        p = null;
    }

    /// <summary>
    /// Identifies the timed interior entry only by its text index strIndex.
    /// </summary>
    public static void DeletePeriodInterior(string strIndex)
    {
        if (!PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled)
            return;

        SIXWebPeer w = SIXWebPeer.Create();
        WWWForm p = new WWWForm();
        p.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
        p.AddField("index", strIndex);

        string b64 = SIXCrypt.AES_encrypt(Encoding.Default.GetString(p.data), PFMgr.Inst.m_Account.strKey);

        w.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        w.GetWForm().AddField("v", b64);

        w.url = PFWebMgr.strDomain + "/pizzaholic/deleteperiodinterior";
        w.SetCallback(PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed);
        // AddASync is used here instead of Add; the two period-interior calls in this class are
        // the only ones queued this way.
        PFWebMgr.Inst.AddASync(w);

        p = null;
    }

    /// <summary>
    /// Sends the timed entry's text index with a target item index and is queued through AddASync
    /// like DeletePeriodInterior.
    /// </summary>
    public static void MovePeriodInterior(string strIndex, int nItemIndex)
    {
        if (!PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled)
            return;

        SIXWebPeer w = SIXWebPeer.Create();
        WWWForm p = new WWWForm();
        p.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
        p.AddField("index", strIndex);
        p.AddField("itemidx", nItemIndex);

        string b64 = SIXCrypt.AES_encrypt(Encoding.Default.GetString(p.data), PFMgr.Inst.m_Account.strKey);

        w.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        w.GetWForm().AddField("v", b64);

        w.url = PFWebMgr.strDomain + "/pizzaholic/moveperiodinterior";
        w.SetCallback(PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed);
        PFWebMgr.Inst.AddASync(w);

        p = null;
    }
}
