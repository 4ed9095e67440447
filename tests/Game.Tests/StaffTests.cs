// The staff job as the host runs it: hire and its refresh time, a trade with a passer-by and a mini
// game, each through the game's dialogs and the server stand-in, then what still stands on re-entering;
// after the chef quest a worker's spell bubble starts one of its skills.
using UnityEngine;
using Xunit;

[Collection("Player")]
public class StaffTests
{
	const string NPC = "[UI]/DlgNPCEmployment/";
	const string WALKER = "[Map]/BG/Street/People";

	/// <summary>Taps until the tap has taken effect (a tap in the frame a dialog opens may be lost).</summary>
	static void Tap(string path, System.Func<bool> done)
	{
		for (int i = 0; i < 10 && !done(); ++i)
			Play.Run("tap " + path);
		Assert.True(done(), path);
	}

	static void OpenStaff()
	{
		Tap("[UI]/DlgMainUI/BtnMenu", () => Play.Active("[UI]/DlgMainUI/Menu/BtnNPC"));
		Tap("[UI]/DlgMainUI/Menu/BtnNPC", () => Play.Active(NPC.TrimEnd('/')));
	}

	/// <summary>Hires the row's candidate: select the row, pay, then take the one the popup rolls.</summary>
	static S_Worker Hire(string strRow)
	{
		Tap(NPC + "Items/" + strRow + "/Btn", () => Play.Active(NPC + "Items/" + strRow + "/Select"));
		Tap(NPC + "Items/" + strRow + "/Select/BtnSelect", () => Play.Active("[UI]/DlgPopupEmployment"));
		Tap("[UI]/DlgPopupEmployment/BtnOK", () => !Play.Active("[UI]/DlgPopupEmployment"));
		return PFMgr.Inst.m_NPC.FindWorker(E_NPC.PizzaChef);
	}

	/// <summary>Cuts the refresh time with cash, or asks for the cash that is short.</summary>
	static void QuickRefresh()
	{
		Tap(NPC + "BtnRefresh", () => Play.Active("[UI]/DlgPopupEmploymentSelect"));
		Tap("[UI]/DlgPopupEmploymentSelect/BtnBuy", () => Play.Active("[UI]/DlgPopupEmploymentItemMsg") || Play.Active("[UI]/DlgPopupSocialShopMsgOK"));
		if (Play.Active("[UI]/DlgPopupEmploymentItemMsg"))
			Tap("[UI]/DlgPopupEmploymentItemMsg/BtnYes", () => !Play.Active("[UI]/DlgPopupEmploymentItemMsg"));
	}

	/// <summary>Taps a passer-by in the middle of the street (clear of the shop's dialogs) until it offers a trade, then accepts.</summary>
	static void Trade()
	{
		Assert.True(Play.Frames(() =>
		{
			GameObject go = GameObject.Find(WALKER);
			if (null != go && -350f < go.transform.position.x && go.transform.position.x < -50f)
				HostCommands.Run("tap " + WALKER);
			return Play.Active("[UI]/DlgPopupTradeMaterial");
		}), "trade popup");
		Tap("[UI]/DlgPopupTradeMaterial/BtnYes", () => !Play.Active("[UI]/DlgPopupTradeMaterial"));
	}

	/// <summary>The crazy-hit game as the reward of the achievement that unlocks it (hiring a pizza chef) starts its tutorial.</summary>
	static void CrazyHit(int nTaps)
	{
		Tap("[UI]/DlgMainUI/BtnMenu", () => Play.Active("[UI]/DlgMainUI/Menu/BtnAchieve"));
		Tap("[UI]/DlgMainUI/Menu/BtnAchieve", () => Play.Active("[UI]/DlgAchievement"));
		Tap("[UI]/DlgAchievement/List/Grid/C_502/BtnReward", () => Play.Active("[UI]/DlgPopupAchievement_Reward_Basic"));
		Tap("[UI]/DlgPopupAchievement_Reward_Basic/BtnOK", () => Play.Active("[UI]/DlgPopupMGTutorial_Touch"));
		Tap("[UI]/DlgPopupMGTutorial_Touch/BtnClose", () => !Play.Active("[UI]/DlgPopupMGTutorial_Touch"));
		Assert.True(Play.Frames(() => PFUIDataMgr.dlgMGTouch.play), "game on");
		for (int i = 0; i < nTaps; ++i)
			HostCommands.Run("tap [UI]/DlgMiniGameTouch/BtnGame");
		Assert.True(Play.Frames(() => !PFMgr.Inst.m_MiniGame.play), "game over");
	}

	static int[] Points()
	{
		PFMgrUser u = PFMgr.Inst.m_User;
		return new[] { u.money, u.ap, u.sp, u.cash };
	}

	[Fact]
	public void HireTradeAndMiniGameStandAfterReentering()
	{
		string strUser = "staff" + Play.Port;
		Play.EnterShop(strUser);
		int nMoney = PFMgr.Inst.m_User.money, nCash = PFMgr.Inst.m_User.cash;
		OpenStaff();
		S_Worker chef = Hire("Pizza");
		Assert.NotEmpty(chef.eSkillType);
		Assert.Equal(nMoney - PFConfig.GetEmployeePrice(PFMgr.Inst.m_FoodMastery.cooklv), PFMgr.Inst.m_User.money);
		Assert.False(PFMgr.Inst.m_NPC.IsEnableEmployment());
		QuickRefresh();
		// the clock re-syncs to the server's whole seconds, so the refresh may show a moment later
		Assert.True(Play.Frames(() => PFMgr.Inst.m_NPC.IsEnableEmployment(), 2f), "refreshed");
		Assert.Equal(nCash - 6, PFMgr.Inst.m_User.cash);
		Tap(NPC + "BtnClose", () => !Play.Active(NPC.TrimEnd('/')));

		int nTomato = PFMgr.Inst.m_FoodInven.FindItemAmount(101);
		nMoney = PFMgr.Inst.m_User.money;
		Trade();
		Assert.Equal(nTomato - 3, PFMgr.Inst.m_FoodInven.FindItemAmount(101));
		Assert.Equal(nMoney + 20, PFMgr.Inst.m_User.money);
		Assert.Equal(19, PFMgr.Inst.m_User.ap);

		// One reward of MG_CrazyHit level 1 lands: 30 money, 2 AP (stopping at the maximum, one above 19), 5 social points or 1 cash.
		int[] before = Points();
		CrazyHit(20);
		int[] after = Points(), reward = { 30, 1, 5, 1 };
		Assert.Single(System.Linq.Enumerable.Range(0, 4), i => after[i] == before[i] + reward[i]);
		Assert.Empty(Player.Errors);
		Assert.True(Play.Frames(() => PFWebMgr.Inst.isEmptyPeer), "all sent");

		Play.ReEnterShop();
		Assert.Equal(after, Points());
		Assert.Equal(nTomato - 3, PFMgr.Inst.m_FoodInven.FindItemAmount(101));
		Assert.True(PFMgr.Inst.m_NPC.IsEnableEmployment());
		S_Worker again = PFMgr.Inst.m_NPC.FindWorker(E_NPC.PizzaChef);
		Assert.Equal(chef.eGrade, again.eGrade);
		Assert.Equal(chef.eSkillType, again.eSkillType);
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void CooldownShortCashShortMaterialAndTimeOverGiveNoGain()
	{
		Play.EnterShop("staffrules" + Play.Port);
		OpenStaff();
		Hire("Pizza");
		// While the refresh time runs, a row offers the refresh instead of a hire.
		Tap(NPC + "Items/Serving1/Btn", () => Play.Active("[UI]/DlgPopupEmploymentSelect"));
		Assert.False(Play.Active(NPC + "Items/Serving1/Select"));
		Tap("[UI]/DlgPopupEmploymentSelect/BtnClose", () => !Play.Active("[UI]/DlgPopupEmploymentSelect"));
		QuickRefresh();
		Hire("Pizza");
		QuickRefresh();		// 4 cash left of the 6 it costs
		Assert.Contains("2" + PFXmlMgr.Inst.m_xmlText.GetText("TEXT_POPUP_LACK_CASH"), HostCommands.Show());
		Assert.Equal(4, PFMgr.Inst.m_User.cash);
		Assert.False(PFMgr.Inst.m_NPC.IsEnableEmployment());
		Tap("[UI]/DlgPopupSocialShopMsgOK/OK/BtnOK", () => !Play.Active("[UI]/DlgPopupSocialShopMsgOK"));
		Tap("[UI]/DlgPopupEmploymentSelect/BtnClose", () => !Play.Active("[UI]/DlgPopupEmploymentSelect"));
		Tap(NPC + "BtnClose", () => !Play.Active(NPC.TrimEnd('/')));

		Trade();
		int[] before = Points();
		Trade();		// 2 tomatoes left of the 3 a trade takes
		Assert.Contains(string.Format(PFXmlMgr.Inst.m_xmlText.GetText("TEXT_MATERIAL_TRADE_NEED_MAT"), "Tomato", 1), HostCommands.Show());
		Assert.Equal(2, PFMgr.Inst.m_FoodInven.FindItemAmount(101));
		Tap("[UI]/DlgPopupOK/BtnOK", () => !Play.Active("[UI]/DlgPopupOK"));

		CrazyHit(0);
		Assert.False(PFUIDataMgr.dlgMGTouch.result);
		Assert.Equal(before, Points());
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void SpellBubbleAfterTheChefQuestStartsAWorkersSkill()
	{
		Play.EnterShop("spell" + Play.Port);
		// Level 2 (the first quest skipped with cash, its reward taken) completes 100002, which opens 100126.
		Play.Run("tap [UI]/DlgQuestList/List/Grid/100001");
		Play.Run("tap [UI]/DlgQuest/BtnQuick");
		Play.Talk();
		Tap("[UI]/DlgQuest/BtnConfirm", () => Play.Active("[UI]/DlgReward"));
		Tap("[UI]/DlgReward/BtnConfirm", () => Play.Active("[UI]/DlgQuest"));
		Tap("[UI]/DlgQuest/BtnConfirm", () => Play.Active("[UI]/DlgTalk"));
		Play.Talk();
		Play.Run("tap [UI]/DlgQuest/BtnClose");
		OpenStaff();
		Hire("Pizza");
		Tap("[UI]/DlgQuest/BtnConfirm", () => PFMgr.Inst.m_Quest.IsCompleteQuest(100126));

		// A worker's turn comes after 80 to 160 seconds: a bubble over it that shrinks on a good skill
		// (taps grow it to full, which starts the skill) and grows on a bad one (full, it starts by itself).
		for (int i = 0; i < 800 && null == PFMgr.Inst.m_NPC.FindWorkerSpell(); ++i)
			Player.Frame(0.25f);
		PFDlgSpellState spell = PFMgr.Inst.m_NPC.FindWorkerSpell();
		float fScale = spell.transform.localScale.x;
		Player.Frame();
		bool IsGood = spell.transform.localScale.x < fScale;
		for (int i = 0; i < 600 && spell.play; ++i, Player.Frame())
			if (IsGood && 0 == i % 12)
				HostCommands.Run("tap [UI]/" + spell.name + "/Btn");
		Assert.True(Play.Frames(() => Play.Active("[UI]/DlgPopupSkill"), 2f), "skill");
		Assert.Contains(PFXmlMgr.Inst.m_xmlText.GetText(IsGood ? "TEXT_SKILL_GOOD" : "TEXT_SKILL_BAD"), HostCommands.Show());
		Play.Run("tap [UI]/DlgPopupSkill/BtnClose");
		Play.CloseMessage("TEXT_SKILLGUIDE_CLOSE");
		Assert.Empty(Player.Errors);
	}
}
