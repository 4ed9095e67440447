// Cooking as the player does it, through the host's taps, against the server stand-in: main food on the
// ovens, the cooking state's drop, item and quick finish, the oven's tool upgrade, and the kitchen's side
// ingredients; after each, the shop is entered again to see what the server kept.
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("Player")]
public class CookTests
{
	const int PIZZA_OVEN = 4, PASTA_OVEN = 8, TOMATO = 101;

	/// <summary>Signs in again as the same SDK user: a fresh game that loads the character from the server.</summary>
	static void EnterAgain()
	{
		Play.ReEnterShop();
		Play.Frames(() => false, 1f);
	}

	/// <summary>Picks a recipe in an open cooking dialog and starts it; the dialog closes after its animation.</summary>
	static void Cook(string strDialog, int nFoodID)
	{
		Assert.True(Play.Active("[UI]/" + strDialog), strDialog);
		Play.Run("tap [UI]/" + strDialog + "/Info/List/Grid" + (strDialog.StartsWith("DlgMain_") ? "0/" : "/") + nFoodID);
		Play.Run("tap [UI]/" + strDialog + "/Info/List/Grid" + (strDialog.StartsWith("DlgMain_") ? "0/" : "/") + nFoodID + "/BtnStart");
		Assert.True(Play.Frames(() => !Play.Active("[UI]/" + strDialog), 15f), strDialog + " closes");
	}

	static S_MainFood Oven(int nItemIndex)
	{
		return PFMgr.Inst.m_MainFood.Find(nItemIndex);
	}

	[Fact]
	public void MainFoodIsCookedOntoATableAndTheOvenIsFreeAgain()
	{
		Play.EnterShop("cook" + DateTime.Now.Ticks);
		Play.Run("tap [Map]/Furniture/6000_6_1");
		Cook("DlgMain_Pizza", 1001);
		Assert.Equal(1001, Oven(PIZZA_OVEN).nFoodID);
		Assert.Equal(3, PFMgr.Inst.m_FoodInven.FindItemAmount(TOMATO));		// one tomato, 20% more without the mastery bonus
		Assert.Equal(E_MAINFOOD_STATE.Cooking, Oven(PIZZA_OVEN).objectMainFood.state);

		// The cooking state with its time left, finished now for a cash.
		Play.Run("tap [Map]/Furniture/6000_6_1");
		Assert.Contains("LabelS: ", HostCommands.Show());
		Play.Run("tap [UI]/DlgPopupFoodState/BtnQuick");
		Assert.Equal(9, PFMgr.Inst.m_User.cash);
		Assert.True(Play.Frames(() => E_MAINFOOD_STATE.End == Oven(PIZZA_OVEN).objectMainFood.state, 3f), "done");

		Play.Run("tap [Map]/Furniture/6000_6_1");
		Assert.Contains(PFMgr.Inst.m_FoodTable.listFoodTable, t => 1001 == t.nFoodID && 4 == t.vcAmount.value);
		Assert.Equal(0, Oven(PIZZA_OVEN).nFoodID);
		Assert.Equal(19, PFMgr.Inst.m_User.ap);
		Assert.Equal(5, PFMgr.Inst.m_User.expTotal);

		// The first pizza completes the starter quest: its talk, then its reward (100 money, 20 exp).
		Assert.True(Play.Frames(() => Play.Active("[UI]/DlgTalk"), 3f), "quest talk");
		Play.Talk();
		Play.Run("tap [UI]/DlgQuest/BtnConfirm");
		Assert.Equal(1150, PFMgr.Inst.m_User.money);

		EnterAgain();
		Assert.Equal(0, Oven(PIZZA_OVEN).nFoodID);
		Assert.Equal(3, PFMgr.Inst.m_FoodInven.FindItemAmount(TOMATO));
		Assert.Equal(9, PFMgr.Inst.m_User.cash);
		Assert.Equal(25, PFMgr.Inst.m_User.expTotal);
		Assert.Equal(1, PFMgr.Inst.m_FoodMastery.Find(1001).vcExpTotal.value);
		Assert.True(PFMgr.Inst.m_Quest.IsCompleteQuest(100001));
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void DropMissingTimeItemsAndMaterialsKeepTheirRules()
	{
		Play.EnterShop("drop" + DateTime.Now.Ticks);
		Play.Run("tap [Map]/Furniture/6000_6_1");
		Cook("DlgMain_Pizza", 1001);

		// No time item in the inventory: the game's link opens the shop on the items' tab, where it is bought.
		Play.Run("tap [Map]/Furniture/6000_6_1");
		Play.Run("tap [UI]/DlgPopupFoodState/Btn15");
		Play.Run("tap [UI]/DlgPopupYesNoLink/BtnLink");
		foreach (string strPath in new[] { "BG", "BtnBuy" })
			Play.Run("tap [UI]/DlgItemShop/List1F/Grid/400101/" + strPath);
		Play.Run("tap [UI]/DlgPopupItemBuy/BtnYes");
		Play.Run("tap [UI]/DlgItemShop/BtnClose");
		Assert.True(Play.Frames(() => 1 == Play.Kept.hashInven.GetValueOrDefault(400101) && 9 == Play.Kept.nCash, 5f), "interiorinvenItembuy");

		// Dropping asks first and costs an action point.
		Play.Run("tap [Map]/Furniture/6000_6_1");
		Play.Run("tap [UI]/DlgPopupFoodState/BtnRemove");
		Assert.Contains(PFXmlMgr.Inst.m_xmlText.GetText("TEXT_POPUP_CANCEL_COOKING"), HostCommands.Show());
		Play.Run("tap [UI]/DlgPopupFoodStateMsg/BtnYes");
		Assert.Equal(0, Oven(PIZZA_OVEN).nFoodID);
		Assert.Equal(19, PFMgr.Inst.m_User.ap);

		// The pasta cooks on; one tomato is left, the pizza needs two: the game's message, and nothing is cooked.
		Play.Run("tap [Map]/Furniture/6100_7_4");
		Cook("DlgMain_Pasta", 1101);
		Play.Run("tap [Map]/Furniture/6000_6_1");
		Play.Run("tap [UI]/DlgMain_Pizza/Info/List/Grid0/1001");
		Play.Run("tap [UI]/DlgMain_Pizza/Info/List/Grid0/1001/BtnStart");
		Play.CloseSocialMessage("TEXT_POPUP_LACK_MATERIAL");
		Assert.Equal(0, Oven(PIZZA_OVEN).nFoodID);
		Assert.Equal(1, PFMgr.Inst.m_FoodInven.FindItemAmount(TOMATO));
		Play.Run("tap [UI]/DlgMain_Pizza/BtnClose");

		// The bought timer takes its 15 minutes off the pasta's time: done, and so it stands after entering again.
		Play.Run("tap [Map]/Furniture/6100_7_4");
		Assert.Contains("(1)", HostCommands.Show());
		Play.Run("tap [UI]/DlgPopupFoodState/Btn15");
		Assert.True(Play.Frames(() => E_MAINFOOD_STATE.End == Oven(PASTA_OVEN).objectMainFood.state, 3f), "done");
		Assert.True(Play.Frames(() => 0 == Play.Kept.hashInven[400101], 5f), "the timer used");

		EnterAgain();
		Assert.Equal(0, Oven(PIZZA_OVEN).nFoodID);
		Assert.Equal(1101, Oven(PASTA_OVEN).nFoodID);
		Assert.True(Play.Frames(() => E_MAINFOOD_STATE.End == Oven(PASTA_OVEN).objectMainFood.state, 3f), "still done");
		Assert.Equal(9, PFMgr.Inst.m_User.cash);
		Assert.Equal(1, PFMgr.Inst.m_FoodInven.FindItemAmount(TOMATO));
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void ToolUpgradeUnlocksTheNextGradeUpToTheCookLevel()
	{
		Play.EnterShop("upgrade" + DateTime.Now.Ticks);
		Play.Run("tap [Map]/Furniture/6000_6_1");
		Play.Run("tap [UI]/DlgMain_Pizza/Info/BtnUpgrade");
		Play.Run("tap [UI]/DlgPopupUpgrade/BtnYes");
		Assert.Equal(550, PFMgr.Inst.m_User.money);
		Assert.True(Play.Frames(() => E_MAINFOOD_STATE.Upgrade == Oven(PIZZA_OVEN).objectMainFood.state, 3f), "upgrading");

		// Upgrading shows its time left like cooking; finished now for a cash.
		Play.Run("tap [Map]/Furniture/6000_6_1");
		Play.Run("tap [UI]/DlgPopupFoodState/BtnQuick");
		Assert.True(Play.Frames(() => 1 == PFMgr.Inst.m_MainFood.FindUpgrade(PIZZA_OVEN).nAddMastery, 3f), "upgraded");
		Assert.Equal(9, PFMgr.Inst.m_User.cash);

		// A grade's tab shows only when a pizza has that grade (all are grade 0); the upgrade after
		// it needs a cook level the new cook lacks.
		Play.Run("tap [Map]/Furniture/6000_6_1");
		Assert.True(PFUIDataMgr.dlgPizza.m_RadioTab.listToggle[0].gameObject.activeSelf);
		Assert.False(PFUIDataMgr.dlgPizza.m_RadioTab.listToggle[1].gameObject.activeSelf);
		Play.Run("tap [UI]/DlgMain_Pizza/Info/BtnUpgrade");
		Play.Run("tap [UI]/DlgPopupUpgrade/BtnYes");
		Play.CloseSocialMessage("TEXT_POPUP_UPGRADE_REQ_LV");
		Assert.Equal(550, PFMgr.Inst.m_User.money);
		Play.Run("tap [UI]/DlgMain_Pizza/BtnClose");

		EnterAgain();
		Assert.Equal(1, PFMgr.Inst.m_MainFood.FindUpgrade(PIZZA_OVEN).nAddMastery);
		Assert.False(PFMgr.Inst.m_MainFood.IsUpgrade(PIZZA_OVEN));
		Assert.Equal(550, PFMgr.Inst.m_User.money);
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void KitchenStationsCookSideIngredientsIntoStock()
	{
		const int FLOUR = 102, MILK = 104, DOUGH = 201;
		Play.EnterShop("kitchen" + DateTime.Now.Ticks);
		Play.Run("tap [UI]/DlgMainUI/BtnChange");
		Play.Run("tap [UI]/DlgInstantState_20");
		Cook("DlgInstant_Dough", DOUGH);
		Assert.Equal(1040, PFMgr.Inst.m_User.money);
		Assert.Equal(4, PFMgr.Inst.m_FoodInven.FindItemAmount(FLOUR));

		// The station's state shows the amount the recipe makes (FoodList.xml), which the quick finish adds.
		Play.Run("tap [Map]/Object2st/Object2st/20");
		Assert.Contains("LabelAmount: x2", HostCommands.Show());
		Play.Run("tap [UI]/DlgPopupFoodState/BtnQuick");
		Assert.True(Play.Frames(() => E_INSTANT_STATE.End == PFMgr.Inst.m_Instant.Find(20).objectInstant.state, 3f), "done");
		Play.Run("tap [UI]/DlgInstantState_20");
		Assert.Equal(2, PFMgr.Inst.m_FoodInven.FindItemAmount(DOUGH));
		Assert.Equal(0, PFMgr.Inst.m_Instant.Find(20).nFoodID);

		// A drop frees the station; what cooks on is still cooking after entering again.
		Play.Run("tap [UI]/DlgInstantState_21");
		Cook("DlgInstant_Source", 202);
		Play.Run("tap [Map]/Object2st/Object2st/21");
		Play.Run("tap [UI]/DlgPopupFoodState/BtnRemove");
		Play.Run("tap [UI]/DlgPopupFoodStateMsg/BtnYes");
		Assert.Equal(0, PFMgr.Inst.m_Instant.Find(21).nFoodID);
		Play.Run("tap [UI]/DlgInstantState_23");
		Cook("DlgInstant_Cheese", 204);

		EnterAgain();
		Assert.Equal(2, PFMgr.Inst.m_FoodInven.FindItemAmount(DOUGH));
		Assert.Equal(4, PFMgr.Inst.m_FoodInven.FindItemAmount(MILK));
		Assert.Equal(1020, PFMgr.Inst.m_User.money);
		Assert.Equal(0, PFMgr.Inst.m_Instant.Find(21).nFoodID);
		Assert.Equal(204, PFMgr.Inst.m_Instant.Find(23).nFoodID);
		Assert.True(Play.Frames(() => E_INSTANT_STATE.Cooking == PFMgr.Inst.m_Instant.Find(23).objectInstant.state, 3f), "cooking");
		Assert.Empty(Player.Errors);
	}

	/// <summary>
	/// The game's messages where collecting or storing cannot go on: the finished pizza while the only
	/// counter holds pasta, the kitchen station's dough while every stock slot holds another kind, and
	/// the salad bar put away in edit mode.
	/// </summary>
	[Fact]
	public void NoCounterNoStockSlotAndStoringTheSaladBarGiveTheGameMessages()
	{
		Play.EnterShop("nospace" + DateTime.Now.Ticks);
		// Pasta on the only counter, then a pizza has nowhere to go.
		Play.Run("tap [Map]/Furniture/6100_7_4");
		Cook("DlgMain_Pasta", 1101);
		Play.Run("tap [Map]/Furniture/6100_7_4");
		Play.Run("tap [UI]/DlgPopupFoodState/BtnQuick");
		Assert.True(Play.Frames(() => E_MAINFOOD_STATE.End == Oven(PASTA_OVEN).objectMainFood.state, 3f), "pasta done");
		Play.Run("tap [Map]/Furniture/6100_7_4");
		// The pasta on the counter brings guests: a tap on the oven behind one is tried again.
		Play.TapUntil("tap [Map]/Furniture/6000_6_1", () => Play.Active("[UI]/DlgMain_Pizza"));
		Cook("DlgMain_Pizza", 1001);
		Play.TapUntil("tap [Map]/Furniture/6000_6_1", () => Play.Active("[UI]/DlgPopupFoodState"));
		Play.Run("tap [UI]/DlgPopupFoodState/BtnQuick");
		Assert.True(Play.Frames(() => E_MAINFOOD_STATE.End == Oven(PIZZA_OVEN).objectMainFood.state, 3f), "pizza done");
		Play.TapUntil("tap [Map]/Furniture/6000_6_1", () => Play.Active("[UI]/DlgPopupNoTableMsg"));
		Assert.Contains(PFXmlMgr.Inst.m_xmlText.GetText("TEXT_MAINFOOD_FOOTABLE_FAILED"), HostCommands.Show());
		Play.Run("tap [UI]/DlgPopupNoTableMsg/BtnClose");
		Assert.Equal(1001, Oven(PIZZA_OVEN).nFoodID);

		// Water and syrup take the last two of the six stock slots: the dough has none.
		Play.Run("tap [UI]/DlgMainUI/BtnChange");
		Play.Run("tap [UI]/DlgShopState_30");
		Play.Run("tap [UI]/DlgShop_Material/ListBottom/Grid/1/BG");
		Play.Run("tap [UI]/DlgShop_Material/ListBottom/Grid/1/BtnBuy");
		Play.Run("tap [UI]/DlgShop_Material/ListTop/Grid/2/BG");
		Play.Run("tap [UI]/DlgShop_Material/ListTop/Grid/2/BtnBuy");
		Play.Run("tap [UI]/DlgShop_Material/BtnClose");
		Play.Run("tap [UI]/DlgInstantState_20");
		Cook("DlgInstant_Dough", 201);
		Play.Run("tap [Map]/Object2st/Object2st/20");
		Play.Run("tap [UI]/DlgPopupFoodState/BtnQuick");
		Assert.True(Play.Frames(() => E_INSTANT_STATE.End == PFMgr.Inst.m_Instant.Find(20).objectInstant.state, 3f), "dough done");
		Play.Run("tap [UI]/DlgInstantState_20");
		Assert.True(Play.Active("[UI]/DlgPopupNoInvenMsg"), "no stock slot");
		Assert.Contains(PFXmlMgr.Inst.m_xmlText.GetText("TEXT_FOOD_INVENTORY_FULL"), HostCommands.Show());
		Play.Run("tap [UI]/DlgPopupNoInvenMsg/BtnClose");
		Assert.Equal(0, PFMgr.Inst.m_FoodInven.FindItemAmount(201));

		// Back in the shop, the salad bar put away from edit mode: the game asks first.
		Play.Run("tap [UI]/DlgMainUI/BtnChange");
		Play.Run("hold [Map]/Furniture/6400_7_7 1.5");
		Play.Run("tap [UI]/DlgEditFurniture/BtnStore");
		Assert.True(Play.Active("[UI]/DlgPopupMoveInven"), "store asks");
		Assert.Contains(PFXmlMgr.Inst.m_xmlText.GetText("TEXT_POPUP_MOVETOINVEN_SALAD"), HostCommands.Show());
		Play.Run("tap [UI]/DlgPopupMoveInven/BtnNo");
		Assert.False(Play.Active("[UI]/DlgPopupMoveInven"));
		Assert.Empty(Player.Errors);
	}
}
