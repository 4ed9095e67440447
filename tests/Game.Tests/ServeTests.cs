// Serving guests, the food tables and the delivery truck, played through the host's commands against
// the server stand-in. The food is put on the serving counter (itemidx 5) in the server's own state,
// as a later foodinfo load gives it, and the shop is entered again to load it.
extern alias server;
using UnityEngine;
using Xunit;
using TableFood = server::GameServer.TableFood;

[Collection("Player")]
public class ServeTests
{
	const string COUNTER = "[Map]/Furniture/9000_4_1";

	static System.Collections.Generic.Dictionary<int, TableFood> _Tables()
	{
		return Play.Kept.hashTable;
	}

	static void _EnterWithFood(string strUser, int nAmount)
	{
		Play.EnterShop(strUser);
		_Tables()[5] = new TableFood { nFoodId = 1001, nAmount = nAmount };
		Play.ReEnterShop();
		Assert.Equal(1001, PFMgr.Inst.m_FoodTable.Find(5).nFoodID);
	}

	/// <summary>
	/// The starter quests skipped; the cook tutorial's arrow then leads through a pizza (100071), which
	/// opens the truck's bubble, and the delivery tutorial's to the truck (200031), a first delivery for
	/// no action point, which opens seat choice.
	/// </summary>
	static void _CookAndTruckTutorials(int nAP)
	{
		Play.SkipStarterQuests();
		Assert.Equal("Tap the pizza oven.", Play.TutorialMessage());
		Play.Run("tap [Map]/Furniture/6000_6_1");
		Assert.Equal("Choose the Tomato Pizza and start it.", Play.TutorialMessage());
		Play.Run("tap [UI]/DlgMain_Pizza/Info/List/Grid0/1001");
		Play.Run("tap [UI]/DlgMain_Pizza/Info/List/Grid0/1001/BtnStart");
		Assert.True(Play.Frames(() => "Tap the oven to see the pizza." == Play.TutorialMessage(), 15f), "pizza started");
		Play.TapUntil("tap [Map]/Furniture/6000_6_1", () => Play.Active("[UI]/DlgPopupFoodState"));
		Assert.Equal("Finish it now: free this time.", Play.TutorialMessage());
		Play.Run("tap [UI]/DlgPopupFoodState/BtnQuick");
		Assert.True(Play.Frames(() => "Take the pizza out of the oven." == Play.TutorialMessage(), 5f), "pizza done");
		Play.TapUntil("tap [Map]/Furniture/6000_6_1", () => 0 == PFMgr.Inst.m_MainFood.Find(4).nFoodID);	// the pizza out of oven 4
		Play.TutorialEnds();
		Assert.True(PFMgr.Inst.m_Quest.IsCompleteQuest(100071));
		Assert.Equal(nAP, PFMgr.Inst.m_User.ap);
		int nAmount = _Tables()[5].nAmount;
		Play.TutorialBegins(40f);
		Assert.Equal("Tap the truck: it takes food off your counter.", Play.TutorialMessage());
		Play.Run("tap [UI]/DlgDeliveryState_81");
		Assert.True(Play.Frames(() => _Tables()[5].nAmount < nAmount, 5f), "delivery");
		Assert.Equal(nAP, PFMgr.Inst.m_User.ap);
		Play.TutorialEnds();
		Assert.True(PFMgr.Inst.m_Quest.IsCompleteQuest(200031));
	}

	[Fact]
	public void GuestsBuyFromTheCounterAndAQuickSaleEmptiesIt()
	{
		_EnterWithFood("serve-sale", 40);
		// A guest orders, the waiter takes a pizza off the counter (foodsale) and serves it, the guest
		// eats, pays (foodsalesvolume) and leaves, and the waiter clears the table.
		int nMoney = PFMgr.Inst.m_User.money, nAmount = PFMgr.Inst.m_FoodTable.Find(5).vcAmount.value;
		S_Table table = PFMgr.Inst.m_Interior.FindTable(2);
		Assert.True(Play.Frames(() => table.IsShowFood, 60f), "a guest eats");
		Assert.True(Play.Frames(() => !table.IsShowFood, 60f), "the table cleared");
		Assert.True(_Tables()[5].nAmount < nAmount && PFMgr.Inst.m_User.money > nMoney, "a guest bought");

		Play.Run("tap " + COUNTER);
		Assert.Equal(PFMgr.Inst.m_FoodTable.Find(5).vcViewAmount.value.ToString(), GameObject.Find("[UI]/DlgPopupTableState/LabelAmount").GetComponent<QUADELORLabel>().text);
		Assert.Contains("Tomato Pizza", HostCommands.Show());
		nMoney = PFMgr.Inst.m_User.money;
		Play.Run("tap [UI]/DlgPopupTableState/BtnBuy");
		Assert.True(Play.Frames(() => !_Tables().ContainsKey(5), 5f), "foodwholesale");
		Assert.True(PFMgr.Inst.m_User.money > nMoney);
		Assert.Equal(Play.Server.starter.nCash - 1, PFMgr.Inst.m_User.cash);

		nMoney = PFMgr.Inst.m_User.money;
		Play.ReEnterShop();
		Assert.Equal(0, PFMgr.Inst.m_FoodTable.Find(5).nFoodID);
		Assert.Equal(nMoney, PFMgr.Inst.m_User.money);
		Assert.Equal(Play.Server.starter.nCash - 1, PFMgr.Inst.m_User.cash);
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void QuickSaleNeedsCashTheTruckNeedsItsQuestAndRemoveClearsTheCounter()
	{
		_EnterWithFood("serve-rules", 900);	// a quick sale of 900 costs 12 cash, the player has 10

		Play.Run("tap " + COUNTER);
		Play.Run("tap [UI]/DlgPopupTableState/BtnBuy");
		Assert.Contains(PFXmlMgr.Inst.m_xmlText.GetText("TEXT_POPUP_LACK_CASH"), HostCommands.Show());
		Play.Run("tap [UI]/DlgPopupSocialShopMsgOK/OK/BtnOK");
		Assert.True(_Tables().ContainsKey(5));

		// The truck's bubble takes no tap until quest 100071 is done.
		int nAP = PFMgr.Inst.m_User.ap;
		Assert.True(Play.Frames(() => Play.Active("[UI]/DlgDeliveryState_81"), 40f), "truck ready");
		Play.Run("tap [UI]/DlgDeliveryState_81");
		Assert.Equal(nAP, PFMgr.Inst.m_User.ap);

		_CookAndTruckTutorials(nAP);
		// The next truck costs an action point.
		int nAmount = _Tables()[5].nAmount;
		Assert.True(Play.Frames(() => null != PFMgr.Inst.m_Delivery.FindReady(), 40f), "truck ready");
		Play.Run("tap [UI]/" + PFMgr.Inst.m_Delivery.FindReady().objDelivery.dlgState.name);
		Assert.Equal(nAP - 1, PFMgr.Inst.m_User.ap);
		Assert.True(Play.Frames(() => _Tables()[5].nAmount <= nAmount - 9, 5f), "delivery");

		Play.Run("tap " + COUNTER);
		Play.Run("tap [UI]/DlgPopupTableState/BtnRemove");
		Play.Run("tap [UI]/DlgPopupTableStateMsg/BtnYes");
		Assert.True(Play.Frames(() => !_Tables().ContainsKey(5), 5f), "fooddrop");
		Assert.Equal(0, PFMgr.Inst.m_FoodTable.Find(5).vcAmount.value);
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void TutorialsAfterTheTruckSeatGuestsClearTablesAndVisitAThemeShop()
	{
		_EnterWithFood("serve-seat", 40);
		_CookAndTruckTutorials(PFMgr.Inst.m_User.ap);

		// A guest at the door waits for the player: the tutorial's arrow to the guest, then to the table.
		Play.TutorialBegins(60f);
		Assert.Equal("Tap the waiting guest.", Play.TutorialMessage());
		Play.Run("tap [UI]/DlgSeatState/Btn");
		Assert.Equal("Tap the table the guest should sit at.", Play.TutorialMessage());
		int nMoney = PFMgr.Inst.m_User.money;
		Play.Run("tap [UI]/DlgSeatState_0/Btn");
		Assert.True(PFMgr.Inst.m_User.money > nMoney, "the guide's coins");
		Play.TutorialEnds();
		Assert.True(PFMgr.Inst.m_Quest.IsCompleteQuest(100123));

		// The guest eats and leaves; the table-clear tutorial keeps the waiter off the table for the player.
		S_Table table = PFMgr.Inst.m_Interior.FindTable(2);
		Assert.True(Play.Frames(() => table.IsShowFood, 60f), "the guest eats");
		Play.TutorialBegins(60f);
		Assert.Equal("Tap the table to clear it.", Play.TutorialMessage());
		Play.Run("tap [UI]/DlgClearState_0");
		Play.TutorialEnds();
		Assert.True(PFMgr.Inst.m_Quest.IsCompleteQuest(100124));
		Assert.True(Play.Frames(() => !table.IsShowFood, 10f), "the table cleared");

		// The friend help tutorial: its arrows to the friend dialog's theme tab, whose shop, visited, completes it.
		Play.TutorialBegins(10f);
		Assert.Equal("Open the social menu.", Play.TutorialMessage());
		Play.Run("tap [UI]/DlgMainUI/BtnSocial");
		Assert.Equal("Open your friends.", Play.TutorialMessage());
		Play.Run("tap [UI]/DlgMainUI/Social/BtnFriend");
		Assert.Equal("Visit a shop of the theme tab.", Play.TutorialMessage());
		Play.Run("tap [UI]/DlgSocialFriend/Tab/2");
		Play.Run("tap [UI]/DlgSocialFriend/List/Grid/0");
		Assert.Contains("LabelName: " + FriendTests.THEME, HostCommands.Show());
		Play.Run("tap [UI]/DlgSocialFriend/List/Grid/0/Visit/BtnVisit");
		Assert.True(Play.Frames(() => Play.Active("[UI]/DlgTalk"), 60f), "the tutorial's end");
		Assert.True(PFMgr.Inst.m_Friend.IsThemeFriend(PFMgr.Inst.m_Friend.index));
		Play.Talk();
		// Its reward waits for the player's own shop.
		Play.Run("tap [UI]/DlgFriendMainUI/Bottom/BtnReturn");
		Assert.True(Play.Frames(() => "0" == PFMgr.Inst.m_Friend.index && Play.Active("[UI]/DlgQuest"), 60f), "home");
		Play.Run("tap [UI]/DlgQuest/BtnConfirm");
		Assert.True(PFMgr.Inst.m_Quest.IsCompleteQuest(100278));

		// The social shop tutorial: back to the theme shop, whose social shop sells for free.
		Play.TutorialBegins(10f);
		Assert.Equal("Open your friends.", Play.TutorialMessage());	// the social menu is still open
		Play.Run("tap [UI]/DlgMainUI/Social/BtnFriend");
		Play.Run("tap [UI]/DlgSocialFriend/Tab/2");
		Play.Run("tap [UI]/DlgSocialFriend/List/Grid/0");
		Play.Run("tap [UI]/DlgSocialFriend/List/Grid/0/Visit/BtnVisit");
		Assert.True(Play.Frames(() => Application.loadedLevelName == "SceneInterior" && "0" != PFMgr.Inst.m_Friend.index && PFMgr.Inst.enabled && Play.Active("[UI]/DlgFriendMainUI"), 60f), "visit");
		Assert.Equal("Go upstairs.", Play.TutorialMessage());
		Play.Run("tap [UI]/DlgFriendMainUI/Bottom/BtnChange");
		Assert.Equal("Tap the theme shop's social shop.", Play.TutorialMessage());
		Play.Run("tap [Map]/Object2st/Object2st/80");
		Assert.Equal("Buy what it sells: free this time.", Play.TutorialMessage());
		nMoney = PFMgr.Inst.m_User.money;
		Play.Run("tap [UI]/DlgSocialShop/Slot0");
		Play.Run("tap [UI]/DlgSocialShop/Slot0/OverLap/BtnBuy");
		Play.Run("tap [UI]/DlgPopupSocialShopMsg/BtnYes");
		Assert.True(Play.Frames(() => Play.Active("[UI]/DlgTalk"), 10f), "the tutorial's end");
		Assert.Equal(nMoney, PFMgr.Inst.m_User.money);
		Assert.True(PFMgr.Inst.m_Quest.FindAccept(100279).IsPreComplete);
		Play.Talk();
		Play.Run("tap [UI]/DlgSocialShop/BtnClose");
		Play.Run("tap [UI]/DlgFriendMainUI/Bottom/BtnReturn");
		Assert.True(Play.Frames(() => "0" == PFMgr.Inst.m_Friend.index && Play.Active("[UI]/DlgQuest"), 60f), "home");
		Play.Run("tap [UI]/DlgQuest/BtnConfirm");

		// The instant cook tutorial: upstairs, the dough station, dough finished for free and collected.
		Play.TutorialBegins(10f);
		Assert.Equal("Go upstairs to the kitchen and garden.", Play.TutorialMessage());
		Play.Run("tap [UI]/DlgMainUI/BtnChange");
		Assert.Equal("Tap the dough station.", Play.TutorialMessage());
		Play.Run("tap [UI]/DlgInstantState_20");
		Assert.Equal("Choose the dough and start it.", Play.TutorialMessage());
		Play.Run("tap [UI]/DlgInstant_Dough/Info/List/Grid/201");
		Play.Run("tap [UI]/DlgInstant_Dough/Info/List/Grid/201/BtnStart");
		Assert.True(Play.Frames(() => "Tap the station to see the dough." == Play.TutorialMessage(), 15f), "dough started");
		Play.Run("tap [Map]/Object2st/Object2st/20");
		Assert.Equal("Finish it now: free this time.", Play.TutorialMessage());
		Play.Run("tap [UI]/DlgPopupFoodState/BtnQuick");
		Assert.True(Play.Frames(() => "Collect the dough." == Play.TutorialMessage(), 5f), "dough done");
		Play.Run("tap [UI]/DlgInstantState_20");
		Play.TutorialEnds();
		Assert.True(PFMgr.Inst.m_Quest.IsCompleteQuest(100271));

		// The plant tutorial: a tomato seed bought on the shop's garden tab goes into a pot.
		Play.TutorialBegins(10f);
		Assert.Equal("Open the shop.", Play.TutorialMessage());	// still upstairs
		Play.Run("tap [UI]/DlgMainUI/BtnShop");
		Assert.Equal("Open the garden tab.", Play.TutorialMessage());
		Play.Run("tap [UI]/DlgItemShop/Tab2F/3");
		Assert.Equal("Choose the tomato seed.", Play.TutorialMessage());
		Play.Run("tap [UI]/DlgItemShop/List2F/Grid/15000/BG");
		Assert.Equal("Buy it.", Play.TutorialMessage());
		Play.Run("tap [UI]/DlgItemShop/List2F/Grid/15000/BtnBuy");
		Assert.Equal("Plant it in a pot.", Play.TutorialMessage());
		Play.Run("tap [UI]/DlgEditPlantBuy/BtnOk");
		Play.TutorialEnds();
		Assert.True(PFMgr.Inst.m_Quest.IsCompleteQuest(100272));
		Assert.Equal(15000, PFMgr.Inst.m_Plant.Find(60, 0).nID);

		// The employment tutorial: the menu's staff button, a pizza chef's row, hired.
		Play.TutorialBegins(10f);
		Assert.Equal("Open the menu.", Play.TutorialMessage());
		Play.TapTo("[UI]/DlgMainUI/BtnMenu", "[UI]/DlgMainUI/Menu/BtnNPC");
		Assert.Equal("Open the staff list.", Play.TutorialMessage());
		Play.TapTo("[UI]/DlgMainUI/Menu/BtnNPC", "[UI]/DlgNPCEmployment");
		Assert.Equal("Choose a pizza chef.", Play.TutorialMessage());
		Play.TapTo("[UI]/DlgNPCEmployment/Items/Pizza/Btn", "[UI]/DlgNPCEmployment/Items/Pizza/Select");
		Assert.Equal("Hire them.", Play.TutorialMessage());
		Play.TapTo("[UI]/DlgNPCEmployment/Items/Pizza/Select/BtnSelect", "[UI]/DlgPopupEmployment");
		Assert.Equal("Welcome the new chef.", Play.TutorialMessage());
		Play.Run("tap [UI]/DlgPopupEmployment/BtnOK");
		// The same hire does the quest that lets a worker's skill bubble take taps (100126): both windows, in either order.
		for (int i = 0; i < 100 && !(PFMgr.Inst.m_Quest.IsCompleteQuest(100273) && PFMgr.Inst.m_Quest.IsCompleteQuest(100126)); ++i, Player.Frame(0.1f))
			if (Play.Active("[UI]/DlgTalk"))
				Play.Talk();
			else if (Play.Active("[UI]/DlgQuest"))
				Play.Run("tap [UI]/DlgQuest/BtnConfirm");
		Assert.True(PFMgr.Inst.m_Quest.IsCompleteQuest(100273) && PFMgr.Inst.m_Quest.IsCompleteQuest(100126));

		// The skill tutorial: a worker's turn at a skill comes in 80 to 160 seconds; its bubble, which the tutorial holds, tapped downstairs.
		// Frames short enough that the tutorial, which checks one of its rows a frame, sees the bubble's brief full size.
		for (int i = 0; i < 20000 && !Play.Active("[UI]/DlgTalk"); ++i)
			Player.Frame(0.02f);
		Play.TutorialBegins(1f);
		Assert.Equal("Go down to your shop.", Play.TutorialMessage());
		Play.Run("tap [UI]/DlgMainUI/BtnChange");
		Assert.Equal("Tap the worker's skill bubble.", Play.TutorialMessage());
		Play.TapUntil("tap [UI]/" + PFMgr.Inst.m_NPC.FindWorkerSpell().name + "/Btn", () => PFMgr.Inst.m_Quest.FindAccept(100274).IsPreComplete);
		Assert.True(Play.Frames(() => Play.Active("[UI]/DlgTalk"), 10f), "the tutorial's end");
		Player.Frame();
		if (Play.Active("[UI]/DlgPopupSkill"))		// a good skill's bubble, full at the tap: the skill starts
		{
			Play.Run("tap [UI]/DlgPopupSkill/BtnClose");
			Play.CloseMessage("TEXT_SKILLGUIDE_CLOSE");
		}
		Play.Talk();
		Play.Run("tap [UI]/DlgQuest/BtnConfirm");
		Assert.True(PFMgr.Inst.m_Quest.IsCompleteQuest(100274));

		// The salad bar tutorial: its arrow to the salad bar downstairs, a salad chosen and started.
		Play.TutorialBegins(10f);
		Assert.Equal("Tap the salad bar.", Play.TutorialMessage());
		Play.TapUntil("tap [Map]/Furniture/6400_7_7", () => Play.Active("[UI]/DlgDaily_Salad"));
		Assert.Equal("Choose the salad.", Play.TutorialMessage());
		Play.TapUntil("tap [UI]/DlgDaily_Salad/List/Drag/Grid/4001", () => Play.Active("[UI]/DlgDaily_Salad/List/Drag/Grid/4001/BtnStart"));
		Assert.Equal("Start it.", Play.TutorialMessage());
		Play.Run("tap [UI]/DlgDaily_Salad/List/Drag/Grid/4001/BtnStart");
		Play.TutorialEnds();
		Assert.True(PFMgr.Inst.m_Quest.IsCompleteQuest(100275));
		Assert.Contains("LabelName: Green Salad", HostCommands.Show());
		Play.Run("tap [UI]/DlgDaily_Salad/BtnClose");

		// The vending machine tutorial: carbonated water bought upstairs, the machine downstairs filled with it.
		Play.TutorialBegins(10f);
		Assert.Equal("Go upstairs to the shops.", Play.TutorialMessage());
		Play.Run("tap [UI]/DlgMainUI/BtnChange");
		Assert.Equal("Tap the ingredient shop.", Play.TutorialMessage());
		Play.TapTo("[UI]/DlgShopState_30", "[UI]/DlgShop_Material");
		Assert.Equal("Choose the carbonated water.", Play.TutorialMessage());
		Play.Run("tap [UI]/DlgShop_Material/ListBottom/Grid/1/BG");
		Assert.Equal("Buy it: free this time.", Play.TutorialMessage());
		nMoney = PFMgr.Inst.m_User.money;
		Play.Run("tap [UI]/DlgShop_Material/ListBottom/Grid/1/BtnBuy");
		Assert.True(Play.Frames(() => "Close the shop." == Play.TutorialMessage(), 5f), "water bought");
		Assert.Equal(nMoney, PFMgr.Inst.m_User.money);
		Play.Run("tap [UI]/DlgShop_Material/BtnClose");
		Assert.Equal("Go down to your shop.", Play.TutorialMessage());
		Play.Run("tap [UI]/DlgMainUI/BtnChange");
		Assert.Equal("Tap the vending machine.", Play.TutorialMessage());
		Play.TapUntil("tap [Map]/Furniture/6500_2_6", () => Play.Active("[UI]/DlgVendingMachine_Drink"));
		Assert.Equal("Tap its water tank.", Play.TutorialMessage());
		Play.Run("tap [UI]/DlgVendingMachine_Drink/Water");
		Assert.Equal("Fill it with the water.", Play.TutorialMessage());
		Play.Run("tap [UI]/DlgVendingMachine_Drink/Water/BtnCharge");
		Play.TutorialEnds();
		Assert.True(PFMgr.Inst.m_Quest.IsCompleteQuest(100276));
		Assert.Contains("LabelNow: 10", HostCommands.Show());
		Play.Run("tap [UI]/DlgVendingMachine_Drink/BtnClose");

		// The edit mode tutorial: a hold on the table it points at opens edit mode.
		Play.TutorialBegins(10f);
		Assert.Equal("Hold the table to edit your shop.", Play.TutorialMessage());
		Play.TapUntil("hold [Map]/Furniture/2000_4_4 1.5", () => Play.Active("[UI]/DlgEditMode"));
		Play.TutorialEnds();
		Assert.True(PFMgr.Inst.m_Quest.IsCompleteQuest(100277));
		Assert.True(Play.Active("[UI]/DlgEditMode"));
		Assert.Empty(Player.Errors);
	}
}
