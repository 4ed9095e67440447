// Buying ingredients, the vending machine and the salad bar, played as the host does: taps on the
// shop stalls' bubbles, the dialogs and the machines, the server stand-in keeping what a later load shows.
extern alias server;
using System;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Player")]
public class FoodShopTests
{
	[Fact]
	public void BoughtDrinksFillTheVendingMachineWhichSellsAndKeepsItsStock()
	{
		string strUser = "vm" + DateTime.Now.Ticks;
		Play.EnterShop(strUser);
		Play.Run("tap [UI]/DlgMainUI/BtnChange");
		Play.Run("tap [UI]/DlgShopState_30");
		Buy("DlgShop_Material", "Carbonated Water");
		Buy("DlgShop_Material", "Cola Syrup");
		// Water costs 10 and syrup 20, taken from 1050, and the two buys bring the action points
		// down to 18.
		Assert.Equal(1050 - 10 - 20, PFMgr.Inst.m_User.money);
		Assert.Equal(18, PFMgr.Inst.m_User.ap);
		Play.Run("tap [UI]/DlgShop_Material/BtnClose");
		Play.Run("tap [UI]/DlgMainUI/BtnChange");

		Play.Run("tap [Map]/Furniture/6500_2_6");
		Play.Run("tap [UI]/DlgVendingMachine_Drink/Water");
		Play.Run("tap [UI]/DlgVendingMachine_Drink/Water/BtnCharge");
		Play.Run("tap [UI]/DlgVendingMachine_Drink/Grid/Item0");
		Play.Run("tap [UI]/DlgVendingMachine_Drink/Grid/Item0/BtnCharge");
		// Charging moves the whole stock of drink 211 into the machine: the label reads 10 here
		// and the inventory check after closing reads 0.
		Assert.Contains("LabelNow: 10", HostCommands.Show());
		Play.Run("tap [UI]/DlgVendingMachine_Drink/BtnClose");
		Assert.Equal(0, PFMgr.Inst.m_FoodInven.FindItemAmount(211));

		// Guests buy a cola a minute, each for a water and a syrup.
		PFMgr.Inst.m_VM.dateTime = PFTimeManager.Inst.dateTimeNow.AddMinutes(-3);
		// With the machine's clock set three minutes back, a second of frames lets it sell three
		// colas at 10 each: 1020 + 30.
		Play.Frames(() => false, 1f);
		Assert.Equal(1020 + 30, PFMgr.Inst.m_User.money);
		// The "u" format keeps only whole seconds, so the compare after the reload matches to the
		// second.
		string strReady = PFMgr.Inst.m_Shop.FindItem(30, 211).dateTime.ToString("u");

		Play.LoadShop(strUser);
		Assert.Equal(new[] { 7, 2, 0, 0, 0 }, PFMgr.Inst.m_VM.Find(6).vcMaterials.Select(v => v.value));
		Assert.Equal(1050, PFMgr.Inst.m_User.money);
		Assert.Equal(strReady, PFMgr.Inst.m_Shop.FindItem(30, 211).dateTime.ToString("u"));
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void SaladBarSellsTheDailyFoodUpToItsGoalAndPaysTheRewardOnce()
	{
		string strUser = "salad" + DateTime.Now.Ticks;
		Play.EnterShop(strUser);
		Play.Run("tap [UI]/DlgMainUI/BtnChange");
		Play.Run("tap [UI]/DlgShopState_30");
		Buy("DlgShop_Material", "Lettuce");
		Play.Run("tap [UI]/DlgShop_Material/BtnClose");
		Play.Run("tap [UI]/DlgMainUI/BtnChange");

		Play.Run("tap [Map]/Furniture/6400_7_7");
		Play.Run("tap [UI]/DlgDaily_Salad/List/Drag/Grid/4001");
		// Recipe 4001 is started, then its first material slot is charged with the lettuce, which
		// empties item 301 from the stock.
		Play.Run("tap [UI]/DlgDaily_Salad/List/Drag/Grid/4001/BtnStart");
		Play.Run("tap [UI]/DlgDaily_Salad/Material/Mtrl0");
		Play.Run("tap [UI]/DlgDaily_Salad/Material/Mtrl0/BtnCharge");
		Play.Run("tap [UI]/DlgDaily_Salad/BtnClose");
		Assert.Equal(0, PFMgr.Inst.m_FoodInven.FindItemAmount(301));

		// A salad a minute while the lettuce lasts: three minutes reach the goal of three.
		PFMgr.Inst.m_DailyFood.dateTime = PFTimeManager.Inst.dateTimeNow.AddMinutes(-3);
		Play.Frames(() => false, 1f);
		S_DailyFood salad = PFMgr.Inst.m_DailyFood.Find(7);
		Assert.Equal(E_DailyState.Success, salad.eState);
		// Three minutes at one salad a minute reach the goal of three, each sold for 8: 1040 + 24.
		Assert.Equal(1040 + 3 * 8, PFMgr.Inst.m_User.money);
		// The bar's bubble pays the goal reward of 40 and hides: 1064 + 40.
		Play.Run("tap [UI]/DlgDailyState_40");
		Assert.Equal(1064 + 40, PFMgr.Inst.m_User.money);
		Assert.False(Play.Active("[UI]/DlgDailyState_40"));

		Play.LoadShop(strUser);
		salad = PFMgr.Inst.m_DailyFood.Find(7);
		Assert.Equal(new[] { 4001, 3, 2 }, new[] { salad.nFoodID, salad.vcAmount.value, salad.vcMaterials[0].value });
		Assert.True(salad.IsGetReward);
		Assert.Equal(1104, PFMgr.Inst.m_User.money);
		// After the reload a second of frames passes and the bubble stays hidden, so the kept
		// reward flag stops a second payment.
		Play.Frames(() => false, 1f);
		Assert.False(Play.Active("[UI]/DlgDailyState_40"));
		Assert.Empty(Player.Errors);

		// A new day clears the collected bar alone: a second bar's salad, not collected, stays.
		Play.Kept.listPlace.Add(new server::GameServer.Place { nItemIndex = 50, nId = 6400, nX = 5, nY = 7 });
		Play.Kept.hashSalad["50"] = new object[] { "50", 4001, 1, DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss"), 5, 0, 0, 0, 0, 0 };
		// The attend date set long in the past makes the next sign-in count as a new day.
		Play.Kept.strAttendDate = "2000-01-01 00:00:00";
		Play.ReEnterShop();
		// New-day handling can take up to 10 seconds after sign-in; bar 7, collected, is cleared,
		// while bar 50, uncollected, keeps its salad.
		Assert.True(Play.Frames(() => 0 == PFMgr.Inst.m_DailyFood.Find(7).nFoodID, 10f), "new day");
		Assert.Equal(4001, PFMgr.Inst.m_DailyFood.Find(50).nFoodID);
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void OrderWaitsUnlessFinishedWithCashAndStopsAtTheStockLimit()
	{
		Play.EnterShop("meat" + DateTime.Now.Ticks);
		// An empty machine sends the player to the shop that sells its water.
		Play.Run("tap [Map]/Furniture/6500_2_6");
		Play.Run("tap [UI]/DlgVendingMachine_Drink/Water");
		Play.Run("tap [UI]/DlgVendingMachine_Drink/Water/BtnCharge");
		// With no water in stock, charging opens the material shop instead, and its move button
		// switches to the meat shop.
		Assert.True(Play.Active("[UI]/DlgShop_Material"));
		Play.Run("tap [UI]/DlgShop_Material/BtnShopMove");

		string strHam = Buy("DlgShop_Meat", "Ham");
		Play.Run("tap " + strHam + "/BG");
		Assert.True(Play.Active("[UI]/DlgPopupFoodState"));
		// Tapping the ham during its cooltime shows the food state popup; the quick finish spends
		// one cash and puts the item back to normal.
		Play.Run("tap [UI]/DlgPopupFoodState/BtnQuick");
		Assert.Equal(9, PFMgr.Inst.m_User.cash);
		Assert.True(Play.Frames(() => E_SHOP_STATE.normal == PFMgr.Inst.m_Shop.FindItem(31, 401).eState, 3f));

		Play.Run("tap " + strHam + "/BG");
		Play.Run("tap " + strHam + "/BtnBuy");
		// The second buy is refused at the stock limit: ham stays at 2, and only the first 30 is
		// spent.
		Assert.Contains(PFXmlMgr.Inst.m_xmlText.GetText("TEXT_POPUP_STOCK_FULL"), HostCommands.Show());
		Assert.Equal(2, PFMgr.Inst.m_FoodInven.FindItemAmount(401));
		Assert.Equal(1050 - 30, PFMgr.Inst.m_User.money);
		Play.Run("tap [UI]/DlgPopupSocialShopMsgOK/OK/BtnOK");
		Assert.False(Play.Active("[UI]/DlgPopupSocialShopMsgOK"));
		Assert.Empty(Player.Errors);
	}

	/// <summary>Selects the shop's item of this name and buys it; returns the item's path.</summary>
	static string Buy(string strShop, string strName)
	{
		// First throws when no item's label has this name, so the test fails here.
		PFDlgShopItem item = GameObject.Find("[UI]/" + strShop).GetComponentsInChildren<PFDlgShopItem>().First(i => strName == i.m_labelName.text);
		Transform grid = item.transform.parent;
		// The path is rebuilt from the item's grid and list object names, so callers can tap the
		// same item again without knowing which list holds it.
		string strPath = "[UI]/" + strShop + "/" + grid.parent.name + "/" + grid.name + "/" + item.name;
		Play.Run("tap " + strPath + "/BG");
		Play.Run("tap " + strPath + "/BtnBuy");
		// Waits up to 5 seconds for the bought item to enter cooltime and its buy button to hide;
		// either missing fails with the item's name.
		Assert.True(Play.Frames(() => E_SHOP_STATE.cooltime == item.state && !Play.Active(strPath + "/BtnBuy"), 5f), strName);
		return strPath;
	}
}
