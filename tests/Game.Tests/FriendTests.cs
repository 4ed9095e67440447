// Friends, visits and help, the social shop and rankings, played as the host does: two characters on
// the server stand-in, one visiting the other, and what the owner finds when signing in again.
extern alias server;
using System;
using UnityEngine;
using Xunit;
using GameServer = server::GameServer;

[Collection("Player")]
public class FriendTests
{
	const int CHEESE = 302011, PIZZA_OVEN = 4, TOMATO = 101;

	[Fact]
	public void FriendFoundAddedAndVisitedHelpsLikesAndBuysWhatTheOwnerThenCollects()
	{
		string strOwner = "owner" + DateTime.Now.Ticks;
		EnterWithCheese(strOwner);
		string strOwnerIndex = PFMgr.Inst.m_Account.strIndex;
		Play.Run("tap [Map]/Furniture/6000_6_1");
		Play.Run("tap [UI]/DlgMain_Pizza/Info/List/Grid0/1001");
		Play.Run("tap [UI]/DlgMain_Pizza/Info/List/Grid0/1001/BtnStart");
		Assert.True(Play.Frames(() => !Play.Active("[UI]/DlgMain_Pizza"), 15f), "baking");
		Play.Server.Char(strOwnerIndex).listCrop.Add(new GameServer.Crop { nPot = 60, nPlantID = 15000, nState = (int)E_PLANT_STATE.Decay, strDate = "2000-01-01 00:00:00" });
		OpenSocialShop("[UI]/DlgMainUI/BtnChange");
		Register();
		Assert.Equal(5, PFMgr.Inst.m_FoodInven.FindItemAmount(CHEESE));

		string strVisitor = "visitor" + DateTime.Now.Ticks;
		Play.EnterShop(strVisitor);
		string strVisitorIndex = PFMgr.Inst.m_Account.strIndex;
		int nMoney = PFMgr.Inst.m_User.money;
		Social("BtnFriend");
		AddFriend(strOwner);
		Visit();
		Assert.Contains("LabelNickName: " + strOwner, HostCommands.Show());
		Play.Run("tap [Map]/Furniture/6500_2_6");
		Play.Run("tap [Map]/Furniture/6000_6_1");
		Play.Run("tap [UI]/DlgFriendMainUI/Bottom/Recommend");
		Play.Run("tap [UI]/DlgPopupRecommend/BtnYes");
		// Upstairs the spoiled tomato (the only crop a visit shows) gives its helper half a harvest.
		Play.Run("tap [UI]/DlgFriendMainUI/Bottom/BtnChange");
		Assert.True(Play.Frames(() => Play.Active("[UI]/DlgPlantState_60_0"), 3f), "spoiled crop");
		Play.Run("tap [UI]/DlgPlantState_60_0");
		Play.Run("tap [Map]/Object2st/Object2st/80");
		Play.Run("tap [UI]/DlgSocialShop/Slot0");
		Play.Run("tap [UI]/DlgSocialShop/Slot0/OverLap/BtnBuy");
		Play.Run("tap [UI]/DlgPopupSocialShopMsg/BtnYes");
		Assert.Equal(new[] { nMoney + 20 + 30 + 10 - 5, 0, 4, 1, 6 }, new[] { PFMgr.Inst.m_User.money, PFMgr.Inst.m_User.hp, PFMgr.Inst.m_User.rp, PFMgr.Inst.m_FoodInven.FindItemAmount(CHEESE), Play.Server.Char(strVisitorIndex).hashFood[TOMATO] });
		Play.Run("tap [UI]/DlgSocialShop/BtnClose");
		Play.Run("tap [UI]/DlgFriendMainUI/Bottom/BtnReturn");
		Assert.True(Play.Frames(() => Application.loadedLevelName == "SceneInterior" && "0" == PFMgr.Inst.m_Friend.index && PFMgr.Inst.enabled, 60f), "home");
		Assert.Equal(nMoney + 55, PFMgr.Inst.m_User.money);

		// The owner finds the helper at the machine, the oven (whose help adds a tenth of the pizza's
		// 4, rounded up) and the crop, the buyer at the sold slot, and the like.
		Play.LoadShop(strOwner);
		nMoney = PFMgr.Inst.m_User.money;
		Assert.Equal(strVisitorIndex, PFMgr.Inst.m_VM.Find(6).strFriendIndex);
		Assert.Equal(strVisitorIndex, PFMgr.Inst.m_MainFood.Find(PIZZA_OVEN).strFriendIndex);
		int nAmount = PFMgr.Inst.m_MainFood.Find(PIZZA_OVEN).nAmount;
		Play.Run("tap [Map]/Furniture/6000_6_1");
		Assert.True(Play.Frames(() => "0" == Play.Server.Char(strOwnerIndex).hashMainCook[PIZZA_OVEN].strFriend, 5f), "help taken");
		Assert.Equal(nAmount + 1, Play.Server.Char(strOwnerIndex).hashMainCook[PIZZA_OVEN].nAmount);
		OpenSocialShop("[UI]/DlgMainUI/BtnChange");
		Assert.Contains("LabelFriendNick: " + strVisitor, HostCommands.Show());
		Play.Run("tap [UI]/DlgSocialShop/Slot0/SoldOut/BtnGet");
		Assert.Equal(new[] { nMoney + 5, 2 }, new[] { PFMgr.Inst.m_User.money, PFMgr.Inst.m_User.sp });
		Assert.Equal(0, PFMgr.Inst.m_SocialShop.list[0].nID);
		Play.Run("tap [UI]/DlgSocialShop/BtnClose");
		Assert.Equal(strVisitorIndex, PFMgr.Inst.m_Plant.Find(60, 0).strFriendIndex);
		Play.Run("tap [UI]/DlgPlantState_60_0");
		Assert.True(Play.Frames(() => "0" == Play.Server.Char(strOwnerIndex).listCrop[0].strFriend, 5f), "crop's help taken");
		OpenRanking(1);
		Assert.Equal(new ulong[] { 1, 1 }, new ulong[] { (ulong)PFMgr.Inst.m_rankRecommand.myRank, PFMgr.Inst.m_rankRecommand.myScore });
		Assert.Equal(strOwnerIndex, PFMgr.Inst.m_rankRecommand.listData[0].strIndex);
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void SlotsKeepTheirPlaceAndFullSlotsFullStockNoMatchAndNoLikesGiveTheGamesMessages()
	{
		string strOwner = "shop" + DateTime.Now.Ticks;
		EnterWithCheese(strOwner);
		OpenSocialShop("[UI]/DlgMainUI/BtnChange");
		for (int i = 0; i < 5; ++i)
			Register();
		Play.Run("tap [UI]/DlgSocialShop/List/Grid/" + CHEESE);
		Play.Run("tap [UI]/DlgSocialShop/List/Grid/" + CHEESE + "/OverLap/BtnReg");
		Play.CloseSocialMessage("TEXT_POPUP_SOCIAL_FULL");

		// The buyer's stock of 6 takes two of the owner's 1 before it is full (8).
		EnterWithCheese("buyer" + DateTime.Now.Ticks);
		Social("BtnFriend");
		Play.Run("type [UI]/DlgSocialFriend/Search nobody" + DateTime.Now.Ticks);
		Play.Run("tap [UI]/DlgSocialFriend/BtnSearch");
		Play.CloseSocialMessage("TEXT_POPUP_NO_FRIEND");
		Play.Run("tap [UI]/DlgSocialFriend/BtnClose");
		Social("BtnFriend");
		AddFriend(strOwner);
		Visit();
		for (int i = 0; i < 5; ++i)
		{
			Play.Run("tap [UI]/DlgFriendMainUI/Bottom/Recommend");
			Play.Run("tap [UI]/DlgPopupRecommend/BtnYes");
		}
		Play.Run("tap [UI]/DlgFriendMainUI/Bottom/Recommend");
		Play.CloseMessage("TEXT_RECOMMEND_FAILED");
		OpenSocialShop("[UI]/DlgFriendMainUI/Bottom/BtnChange");
		for (int i = 0; i < 3; ++i)
		{
			Play.Run("tap [UI]/DlgSocialShop/Slot" + i);
			Play.Run("tap [UI]/DlgSocialShop/Slot" + i + "/OverLap/BtnBuy");
			if (i < 2)
				Play.Run("tap [UI]/DlgPopupSocialShopMsg/BtnYes");
		}
		Play.CloseSocialMessage("TEXT_POPUP_STOCK_FULL");
		Assert.Equal(8, PFMgr.Inst.m_FoodInven.FindItemAmount(CHEESE));

		// Collecting the second slot by a tap leaves every slot at its own place.
		Play.LoadShop(strOwner);
		OpenSocialShop("[UI]/DlgMainUI/BtnChange");
		Play.Run("tap [UI]/DlgSocialShop/Slot1");
		Assert.Equal(new[] { 0, 1, 2, 3, 4 }, PFMgr.Inst.m_SocialShop.list.ConvertAll(m => m.nSlot));
		Assert.Equal(new[] { CHEESE, 0, CHEESE, CHEESE, CHEESE }, PFMgr.Inst.m_SocialShop.list.ConvertAll(m => m.nID));
		Play.Run("tap [UI]/DlgSocialShop/Slot0");
		Play.Run("tap [UI]/DlgSocialShop/Slot2");
		Play.Run("tap [UI]/DlgSocialShop/Slot2/OverLap/BtnBuy");
		Play.Run("tap [UI]/DlgPopupSocialShopMsg/BtnYes");
		Play.LoadShop(strOwner);
		Assert.Equal(new[] { 0, 0, 0, CHEESE, CHEESE }, PFMgr.Inst.m_SocialShop.list.ConvertAll(m => m.nID));
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void FriendDeletedIsGoneAndLastWeeksSalesRewardIsPaidOnce()
	{
		string strFriend = "gone" + DateTime.Now.Ticks;
		Play.EnterShop(strFriend);
		string strUser = "seller" + DateTime.Now.Ticks;
		Play.EnterShop(strUser);
		Social("BtnFriend");
		AddFriend(strFriend);
		Play.Run("tap [UI]/DlgSocialFriend/List/Grid/0/MyVisit/BtnDelete");
		Play.Run("tap [UI]/DlgPopupFriendDelete/BtnYes");
		Assert.False(Play.Active("[UI]/DlgSocialFriend/List/Grid/0"));
		Play.Run("tap [UI]/DlgSocialFriend/BtnClose");

		// A week's sales (as a seat guide pays them), then the week is over.
		PFWebSendChar.SeatGuideMoney(PFMgr.Inst.m_User.money, 1000000);
		Assert.True(Play.Frames(() => 0 < Play.Kept.nSales, 5f));
		OpenRanking(2);
		Assert.Equal(1000000ul, PFMgr.Inst.m_rankSales.myScore);
		Play.Kept.dateWeek -= TimeSpan.FromDays(7);
		Play.LoadShop(strUser);
		Social("BtnFriend");
		Assert.False(Play.Active("[UI]/DlgSocialFriend/List/Grid/0"));
		Play.Run("tap [UI]/DlgSocialFriend/BtnClose");
		int nCash = PFMgr.Inst.m_User.cash;
		OpenRanking(3);
		Assert.Equal(1, PFMgr.Inst.m_rankWeek.myRank);
		Play.Run("tap [UI]/DlgRanking/BtnReward");
		Assert.True(Play.Active("[UI]/DlgPopupGetItem"));
		Assert.Equal(nCash + 5, PFMgr.Inst.m_User.cash);
		Play.LoadShop(strUser);
		OpenRanking(3);
		Assert.False(PFMgr.Inst.m_rankWeek.isReward);
		Assert.Equal(nCash + 5, PFMgr.Inst.m_User.cash);
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void ThemeTabListsTheThemeShop()
	{
		Play.EnterShop("fan" + DateTime.Now.Ticks);
		Social("BtnFriend");
		Play.Run("tap [UI]/DlgSocialFriend/Tab/2");
		Assert.Contains("LabelName: " + THEME, HostCommands.Show());
		Assert.Empty(Player.Errors);
	}

	/// <summary>The theme shop of the server's themes.xml.</summary>
	internal const string THEME = "theme1";

	/// <summary>The shop on the upper floor, reached by the view change button of this screen.</summary>
	static void OpenSocialShop(string strChange)
	{
		Play.Run("tap " + strChange);
		Play.Run("tap [Map]/Object2st/Object2st/80");
		Assert.True(Play.Active("[UI]/DlgSocialShop"));
	}

	/// <summary>A new character whose stock, as the server keeps it, holds six cheeses to sell.</summary>
	static void EnterWithCheese(string strUser)
	{
		Play.EnterShop(strUser);
		Play.Kept.hashFood[CHEESE] = 6;
		Play.LoadShop(strUser);
	}

	/// <summary>Puts up the owner's cheese in the next free slot.</summary>
	static void Register()
	{
		Play.Run("tap [UI]/DlgSocialShop/List/Grid/" + CHEESE);
		Play.Run("tap [UI]/DlgSocialShop/List/Grid/" + CHEESE + "/OverLap/BtnReg");
		Play.Run("tap [UI]/DlgPopupSocialShopMsg/BtnYes");
	}

	/// <summary>A button of the main UI's social menu, opening the menu first where it is closed.</summary>
	static void Social(string strButton)
	{
		if (!PFUIDataMgr.dlgMainUI.uiPopupSocial.show)
			Play.Run("tap [UI]/DlgMainUI/BtnSocial");
		Play.Run("tap [UI]/DlgMainUI/Social/" + strButton);
	}

	/// <summary>Finds this nickname in the friend dialog and adds it; the dialog then lists it first.</summary>
	static void AddFriend(string strNick)
	{
		Play.Run("type [UI]/DlgSocialFriend/Search " + strNick);
		Play.Run("tap [UI]/DlgSocialFriend/BtnSearch");
		Play.Run("tap [UI]/DlgSocialFriend/List/Grid/DlgSocialFriend_Item");
		Play.Run("tap [UI]/DlgSocialFriend/List/Grid/DlgSocialFriend_Item/Visit/BtnVisit");
		Play.Run("tap [UI]/DlgSocialFriend/List/Grid/0");
	}

	/// <summary>Visits the first friend of the list: the friend's shop through SceneVisitLoading.</summary>
	static void Visit()
	{
		Play.Run("tap [UI]/DlgSocialFriend/List/Grid/0/MyVisit/BtnVisit");
		Assert.True(Play.Frames(() => Application.loadedLevelName == "SceneInterior" && "0" != PFMgr.Inst.m_Friend.index && PFMgr.Inst.enabled && Play.Active("[UI]/DlgFriendMainUI"), 60f), "visit");
	}

	static void OpenRanking(int nTab)
	{
		Social("BtnRanking");
		Play.Run("tap [UI]/DlgRanking/Tab/" + nTab);
		Assert.True(Play.Frames(() => !Play.Active("[UI]/DlgWaitState"), 5f));
	}
}
