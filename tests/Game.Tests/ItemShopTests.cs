// The item shop, played through the host's taps against the server stand-in: a group's tile opens the
// group, an item bought with cash lands where its use says, too little cash gives the game's own
// message, a real-money charge is granted only for an order the UC platform reports paid, and period
// items and period interiors run out by the game's clock.
extern alias server;
using System;
using UnityEngine;
using Xunit;

[Collection("Player")]
public class ItemShopTests
{
	const string GRID = "[UI]/DlgItemShop/List1F/Grid/";

	/// <summary>A shop tile, its buy button, then Yes on the buy popup.</summary>
	static void Buy(int nItemID)
	{
		Play.Run("tap " + GRID + nItemID + "/BG");
		Play.Run("tap " + GRID + nItemID + "/BtnBuy");
		Play.Run("tap [UI]/DlgPopupItemBuy/BtnYes");
	}

	/// <summary>Runs frames with the game's clock (the server's time it keeps) moved this far on, until done.</summary>
	static bool Later(double dSeconds, Func<bool> done)
	{
		DateTime end = PFTimeManager.Inst.dateTimeNow.AddSeconds(dSeconds);
		return Play.Frames(() =>
		{
			if (PFTimeManager.Inst.dateTimeNow < end)
				PFTimeManager.Inst.dateTimeNow = end;	// a server reply sets it back
			return done();
		}, 5f);
	}

	[Fact]
	public void FoodShieldBoughtAndUsedIsAPeriodItemThatRunsOut()
	{
		Play.EnterShop("itemshop" + DateTime.Now.Ticks);
		Play.Run("tap [UI]/DlgState/AP");
		Buy(403000);
		Play.Run("tap [UI]/DlgPopupShopBuyMsg/BtnUse");
		Assert.Contains("Food Shield is on.", HostCommands.Show());
		Assert.Equal(E_ItemPeriod_State.HaveItem, PFMgr.Inst.m_ItemPeirod.IsHaveItem(E_ITEM_USE.SaveDecayFood));
		Assert.True(Play.Frames(() => 1 == Play.Kept.listPeriod.Count, 5f), "perioditemupdate");
		Assert.Equal(9, Play.Kept.nCash);
		Play.Run("tap [UI]/DlgPopupItemPeriodMsg/BtnConfirm");
		// The smartphone on the farm: its bubble opens the list of the period items in use.
		Play.Run("tap [UI]/DlgItemShop/BtnClose");
		Play.Run("tap [UI]/DlgMainUI/BtnChange");
		Play.Run("tap [UI]/DlgItemPeriodState_91");
		Assert.True(Play.Active("[UI]/DlgItemPeriod"), "period list");
		Assert.Contains("LabelName: Food Shield", HostCommands.Show());

		Assert.True(Later(61, () => 0 == Play.Kept.listPeriod.Count), "perioditemdelete");
		Assert.Contains("Food Shield has run out.", HostCommands.Show());
		Assert.Null(PFMgr.Inst.m_ItemPeirod.Find((int)E_ITEM_USE.SaveDecayFood));
		Assert.Equal(0, PFUIDataMgr.dlgItemPeriod.uiGrid.transform.childCount);
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void EachItemLandsWhereItsUseSaysAndTooLittleCashGivesTheGameMessage()
	{
		Play.EnterShop("itemshop" + DateTime.Now.Ticks);
		int nSlots = PFMgr.Inst.m_FoodInven.activeslot, nMoney = PFMgr.Inst.m_User.money;
		Play.Run("tap [UI]/DlgMainUI/BtnShop");
		Play.Run("tap " + GRID + "1000/BG");		// the chairs 1000 and 1001 are one group's tile
		Assert.True(Play.Active("[UI]/DlgItemShopGroup/List/Grid/1001"));
		Play.Run("tap [UI]/DlgItemShopGroup/BtnClose");
		// Every tab opens on its items: the first floor's tabs with their sub tabs, then the upper floor's.
		int[] nSubs = { 2, 2, 4, 5, 1 };
		for (int i = 0; i < nSubs.Length; ++i)
			for (int j = 0; j < nSubs[i]; ++j)
				Play.Run("tap [UI]/DlgItemShop/" + (0 == j ? "Tab1F/" + i : "Sub" + i + "/" + j));
		Play.Run("tap [UI]/DlgItemShop/Menu/0");
		for (int i = 1; i < 8; ++i)
			Play.Run("tap [UI]/DlgItemShop/Tab2F/" + i);
		Assert.Empty(Player.Errors);
		Play.Run("tap [UI]/DlgItemShop/Menu/2");
		Play.Run("tap [UI]/DlgItemShop/TabItem/2");
		Buy(400500);		// energy drink, 1 cash: the interior inventory
		Play.Run("tap [UI]/DlgPopupShopBuyMsg/BtnClose");
		Buy(402000);		// freezer slot, 2 cash: a food inventory slot
		Buy(408000);		// package, 2 cash: two drinks and a food shield into the interior inventory
		Play.Run("tap [UI]/DlgPopupShopBuyMsg/BtnClose");
		Play.Run("tap [UI]/DlgItemShop/TabItem/0");
		Buy(400000);		// gold pack, 3 cash: 1000 gold
		Assert.Equal(3, PFMgr.Inst.m_Interior.FindInvenItemAmount(400500));
		Assert.Equal(1, PFMgr.Inst.m_Interior.FindInvenItemAmount(403000));
		Assert.Equal(nSlots + 1, PFMgr.Inst.m_FoodInven.activeslot);
		Assert.Equal(nMoney + 1000, PFMgr.Inst.m_User.money);
		Assert.Equal(2, PFMgr.Inst.m_User.cash);
		Assert.True(Play.Frames(() => nMoney + 1000 == Play.Kept.nMoney, 5f), "moneyupdate");
		Assert.Equal(3, Play.Kept.hashInven[400500]);
		Assert.Equal(1, Play.Kept.hashInven[403000]);
		Assert.Equal(nSlots + 1, Play.Kept.nSlots);
		Assert.Equal(2, Play.Kept.nCash);

		Buy(400000);
		Assert.Contains("1 cash short.", HostCommands.Show());
		Play.Run("tap [UI]/DlgPopupSocialShopMsgOK/OK/BtnOK");
		Assert.False(Play.Active("[UI]/DlgPopupSocialShopMsgOK"));
		Assert.Equal(nMoney + 1000, PFMgr.Inst.m_User.money);
		Assert.Equal(2, PFMgr.Inst.m_User.cash);
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void RealMoneyCashIsGrantedOnlyForAnOrderReportedPaid()
	{
		Play.EnterShop("itemshop" + DateTime.Now.Ticks);
		Play.Run("tap [UI]/DlgState/Cash");
		Play.Run("tap " + GRID + "401000/BG");
		Play.Run("tap " + GRID + "401000/BtnBuy");		// the order is reported failed: ucinapp answers pay-cancel
		Assert.True(Play.Frames(() => !ChinaSDKManager.Inst.isReqPay && !Play.Active("[UI]/DlgWaitState"), 5f));
		Assert.Equal(10, PFMgr.Inst.m_User.cash);
		Assert.False(Play.Active("[UI]/DlgPopupOK"));

		UCGameSdk.paid = true;
		try
		{
			Play.Run("tap " + GRID + "401000/BtnBuy");
		}
		finally
		{
			UCGameSdk.paid = false;
		}
		Play.CloseMessage("TEXT_CHARGE_CASH");
		Assert.Equal(70, PFMgr.Inst.m_User.cash);
		Assert.True(Play.Frames(() => 70 == Play.Kept.nCash, 5f), "moneyupdate");
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void PlacedPeriodInteriorThatRunsOutGoesBackToStorageAndIsThrownAway()
	{
		Play.EnterShop("itemshop" + DateTime.Now.Ticks);
		// The red chair that starter.xml grants for a day waits in storage; from the interior inventory it is placed.
		foreach (string strPath in new[] { "DlgMainUI/BtnMenu", "DlgMainUI/Menu/BtnInven", "DlgInteriorInventory/List/Grid1F/1001/BG", "DlgInteriorInventory/List/Grid1F/1001/DlgPopupInteriorInventory/BtnPut", "DlgEditFurnitureBuy/BtnOk" })
			Play.Run("tap [UI]/" + strPath);
		Assert.True(Play.Frames(() => 0 != Play.Kept.listPeriodInterior[0].nPlaceIndex, 5f), "movetofieldperiod");
		int nPlace = Play.Kept.listPeriodInterior[0].nPlaceIndex;
		Assert.True(PFMgr.Inst.m_ItemPeirod.IsInterior(nPlace));
		Assert.Contains(Play.Kept.listPlace, p => nPlace == p.nItemIndex && 1001 == p.nId);

		// A day on it runs out and goes back to storage.
		Assert.True(Later(86401, () => !Play.Kept.listPlace.Exists(p => nPlace == p.nItemIndex)), "moveperiodinterior");
		Assert.Equal(0, Play.Kept.listPeriodInterior[0].nPlaceIndex);
		Assert.False(PFMgr.Inst.m_ItemPeirod.IsInterior(nPlace));

		// Thrown away from storage through the interior inventory's delete (first the attendance that each change of day on the moved clock brings).
		Assert.True(Play.Frames(() => Play.Active("[UI]/DlgAttendance"), 10f), "attendance");
		for (int i = 0; i < 3 && Play.Active("[UI]/DlgAttendance"); ++i)
		{
			Play.Run("tap [UI]/DlgAttendance/BtnClose");
			Play.Run("tap [UI]/DlgAttendReward/BtnConfirm");
			Play.Frames(() => false, 1f);
		}
		Assert.False(Play.Active("[UI]/DlgAttendance"), "attendance closes");
		foreach (string strPath in new[] { "DlgEditMode/BtnInven", "DlgInteriorInventory/List/Grid1F/1001/BG", "DlgInteriorInventory/List/Grid1F/1001/DlgPopupInteriorInventory/BtnSell", "DlgPopupPeriodItemDelete/BtnYes" })
			Play.Run("tap [UI]/" + strPath);
		Assert.Empty(PFMgr.Inst.m_ItemPeirod.listInterior);
		Assert.True(Play.Frames(() => 0 == Play.Kept.listPeriodInterior.Count, 5f), "deleteperiodinterior");
		Assert.Empty(Player.Errors);
	}
}
