// Quests, rewards, level-up and achievements as a new player meets them, against the server stand-in:
// the tutorial's talk offers the first quest; skipping it with cash and taking its reward levels the
// player up, which counts up the level quest and completes the level achievement, and the next talk
// offers the next quest; what the server keeps is still there after entering the shop again.
extern alias server;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Player")]
public class QuestTests
{
	[Fact]
	public void FirstQuestRewardLevelsUpAndAllStaysAfterReentering()
	{
		string strUser = "quest" + Play.Port;
		Play.EnterShop(strUser);
		int nMoney = PFMgr.Inst.m_User.money;
		Assert.True(PFMgr.Inst.m_Quest.IsAcceptQuest(100001) && PFMgr.Inst.m_Quest.IsAcceptQuest(100002));

		// Skipped for 5 cash, with the tutorial's talk on it; the quest comes back complete with its
		// reward (100 money, 20 exp).
		Play.TapTo("[UI]/DlgQuestList/List/Grid/100001", "[UI]/DlgQuest");
		Play.TapTo("[UI]/DlgQuest/BtnQuick", "[UI]/DlgTalk");
		Play.Talk();
		Play.Run("tap [UI]/DlgQuest/BtnConfirm");
		Play.TapTo("[UI]/DlgQuest/BtnConfirm", "[UI]/DlgReward");
		Assert.Equal(2, PFMgr.Inst.m_User.lv);
		// The level's reward (5 cash), then the level quest, counted up by the level-up (50 money).
		Play.TapTo("[UI]/DlgReward/BtnConfirm", "[UI]/DlgQuest");
		// Then the talk offers the next quest.
		Play.TapTo("[UI]/DlgQuest/BtnConfirm", "[UI]/DlgTalk");
		Play.Talk();
		Assert.True(PFMgr.Inst.m_Quest.IsAcceptQuest(100003));
		Play.Run("tap [UI]/DlgQuest/BtnClose");
		// The level achievement's reward (200 money).
		Play.Run("tap [UI]/DlgMainUI/BtnMenu");
		Play.TapTo("[UI]/DlgMainUI/Menu/BtnAchieve", "[UI]/DlgAchievement");
		Play.TapTo("[UI]/DlgAchievement/List/Grid/C_1/BtnReward", "[UI]/DlgPopupAchievement_Reward_Basic");
		Play.Run("tap [UI]/DlgPopupAchievement_Reward_Basic/BtnOK");
		Assert.Equal(nMoney + 350, PFMgr.Inst.m_User.money);
		Assert.Equal(10, PFMgr.Inst.m_User.cash);
		Assert.Empty(Player.Errors);

		Play.LoadShop(strUser);
		Assert.Equal(2, PFMgr.Inst.m_User.lv);
		Assert.Equal(nMoney + 350, PFMgr.Inst.m_User.money);
		Assert.Equal(10, PFMgr.Inst.m_User.cash);
		Assert.True(PFMgr.Inst.m_Quest.IsCompleteQuest(100001) && PFMgr.Inst.m_Quest.IsCompleteQuest(100002));
		Assert.True(PFMgr.Inst.m_Achievement.Find(1).IsReward);
		// Level 2 raises the action points' cap by 2 (MaxActionPoint): one point refills per charge
		// time of play (300 s, here in half-second frames).
		Assert.Equal(22, PFMgr.Inst.m_User.maxap);
		int nAP = PFMgr.Inst.m_User.ap;
		for (int i = 0; i < 700 && nAP == PFMgr.Inst.m_User.ap; ++i)
			Player.Frame(0.5f);
		Assert.Equal(nAP + 1, PFMgr.Inst.m_User.ap);
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void ReentryAndResumeKeepQuestsAndSkippingNeedsCash()
	{
		string strUser = "skip" + Play.Port;
		Play.EnterShop(strUser);
		// Entering again: the quests come back from the server, and the talk does not offer the first again.
		Play.LoadShop(strUser);
		Play.Frames(() => false, 1f);
		Assert.False(Play.Active("[UI]/DlgTalk"));
		Assert.True(PFMgr.Inst.m_Quest.IsAcceptQuest(100001) && PFMgr.Inst.m_Quest.IsAcceptQuest(100002));

		// Back from the background, the shop waits for the server's clock (gettime) before it goes on.
		HostCommands.Run("pause 1");
		Assert.True(Play.Active("[UI]/DlgWaitState") && PFTimeManager.Inst.isWait);
		Assert.True(Play.Frames(() => !Play.Active("[UI]/DlgWaitState") && !PFTimeManager.Inst.isWait, 5f), "clock");

		// The level quest's skip costs 20 cash; with 10 the game says how much more is needed.
		Play.TapTo("[UI]/DlgQuestList/List/Grid/100002", "[UI]/DlgQuest");
		Play.TapTo("[UI]/DlgQuest/BtnQuick", "[UI]/DlgPopupSocialShopMsgOK");
		Assert.Contains("10" + PFXmlMgr.Inst.m_xmlText.GetText("TEXT_POPUP_LACK_CASH"), HostCommands.Show());
		Assert.Equal(10, PFMgr.Inst.m_User.cash);
		Assert.False(PFMgr.Inst.m_Quest.FindAccept(100002).IsPreComplete);
		Assert.Empty(Player.Errors);
	}

	/// <summary>Bakes a tomato pizza, finished at once for a cash, and takes it from the oven.</summary>
	static void Pizza()
	{
		Play.Run("tap [Map]/Furniture/6000_6_1");
		Play.Run("tap [UI]/DlgMain_Pizza/Info/List/Grid0/1001");
		Play.Run("tap [UI]/DlgMain_Pizza/Info/List/Grid0/1001/BtnStart");
		Assert.True(Play.Frames(() => !Play.Active("[UI]/DlgMain_Pizza"), 15f), "pizza started");
		Play.Run("tap [Map]/Furniture/6000_6_1");
		Play.Run("tap [UI]/DlgPopupFoodState/BtnQuick");
		Play.Frames(() => false, 1f);
		Play.Run("tap [Map]/Furniture/6000_6_1");
	}

	/// <summary>
	/// The fifth dish size-up, by a pizza, hands out the three daily quests, and its bonus is chosen (the
	/// price, the one left); the next pizza counts for the pizza quest, and the server keeps both.
	/// </summary>
	[Fact]
	public void FifthSizeUpHandsOutDailyQuestsThatCountUp()
	{
		Play.EnterShop("daily" + Play.Port);
		server::GameServer.Character c = Play.Kept;
		c.hashMastery[1001] = 69;		// pizza and pasta at size 2 with both their bonuses, the pizza one exp short of size 3
		c.hashMastery[1101] = 30;
		c.hashBonus[1001] = c.hashBonus[1101] = (int)E_MasteryBonus.MtrlTime;
		Play.ReEnterShop();
		Assert.Equal(4, PFMgr.Inst.m_FoodMastery.totalsizeup);
		Pizza();
		Assert.Equal(new[] { 300001, 300002, 300003 }, PFMgr.Inst.m_Quest.questdaily.Select(q => q.nQuestID).OrderBy(n => n));

		// The cook level's reward, then the size-up's bonus with its price popup.
		Play.TapTo("[UI]/DlgReward/BtnConfirm", "[UI]/DlgReward/Bonus");
		Play.TapTo("[UI]/DlgReward/Bonus/2", "[UI]/DlgPopupSizeUpMsg");
		Play.Run("tap [UI]/DlgPopupSizeUpMsg/BtnYes");
		Assert.True(PFMgr.Inst.m_FoodMastery.IsBonus(1001, E_MasteryBonus.IncPrice));
		// The freezer's new slots, the review's reward (its alert answered OK), then the first quest done by the pizza, its level-up, and the next quest's talk.
		Assert.True(Play.Frames(() => Play.Active("[UI]/DlgReviewReward"), 5f), "review reward");
		foreach (string strPath in new[] { "DlgRewardUnlockItem/BtnConfirm", "DlgReviewReward/BtnConfirm", "DlgPopupRewardUnlock/BtnYes", "DlgQuest/BtnConfirm", "DlgReward/BtnConfirm", "DlgQuest/BtnConfirm" })
			Play.Run("tap [UI]/" + strPath);
		Play.Talk();
		Play.Run("tap [UI]/DlgQuest/BtnClose");

		Pizza();
		Assert.True(Play.Frames(() => 2 == c.arrayDaily[0][1], 5f), "dailyquestupdate");
		Assert.Empty(Player.Errors);
		Play.ReEnterShop();
		Assert.True(Play.Frames(() => null != PFMgr.Inst.m_Quest.questdaily[0], 5f), "daily quests again");
		Assert.Equal(300001, PFMgr.Inst.m_Quest.questdaily[0].nQuestID);
		Assert.Equal(2, PFMgr.Inst.m_Quest.questdaily[0].objQuest[0].value);
		Assert.True(PFMgr.Inst.m_FoodMastery.IsBonus(1001, E_MasteryBonus.IncPrice));
		Assert.Empty(Player.Errors);
	}

	/// <summary>
	/// The third size-up's reward taken asks for a review; the Etcetera stand-in answers OK, which
	/// pays 10 cash with the review reward dialog, and the server keeps the review written.
	/// </summary>
	[Fact]
	public void ThirdSizeUpAsksForAReviewWhoseOKPaysAndIsKept()
	{
		Play.EnterShop("review" + Play.Port);
		server::GameServer.Character c = Play.Kept;
		c.hashMastery[1001] = 69;		// pizza at size 2 with both its bonuses, one exp short of size 3
		c.hashBonus[1001] = (int)E_MasteryBonus.MtrlTime;
		Play.ReEnterShop();
		Assert.Equal(2, PFMgr.Inst.m_FoodMastery.totalsizeup);
		Pizza();
		Play.TapTo("[UI]/DlgReward/Bonus/2", "[UI]/DlgPopupSizeUpMsg");
		int nCash = PFMgr.Inst.m_User.cash;
		Assert.False(Play.Active("[UI]/DlgReviewReward"));
		Play.Run("tap [UI]/DlgPopupSizeUpMsg/BtnYes");
		Assert.True(Play.Frames(() => Play.Active("[UI]/DlgReviewReward"), 5f), "review reward");
		Assert.Contains(PFXmlMgr.Inst.m_xmlText.GetText("TEXT_REIVEW_REWARD"), HostCommands.Show());
		Assert.Equal(nCash + 10, PFMgr.Inst.m_User.cash);
		Assert.Equal(new[] { 1, nCash + 10 }, new[] { c.nReview, c.nCash });
		Play.Run("tap [UI]/DlgReviewReward/BtnConfirm");
		Assert.False(Play.Active("[UI]/DlgReviewReward"));
		Play.ReEnterShop();
		Assert.Equal(1, PFMgr.Inst.m_User.writeReview);
		Assert.Empty(Player.Errors);
	}
}
