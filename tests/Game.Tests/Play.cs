// Test helper: plays the game as the host does, against one server stand-in on a free loopback port.
extern alias server;
using System;
using UnityEngine;
using Xunit;
using GameServer = server::GameServer;

internal static class Play
{
	public static readonly int Port = ServerTests._FreePort();
	public static readonly GameServer Server = GameServer.Start(Port, Player.ResourcesPath);

	/// <summary>The signed-in character as the server keeps it.</summary>
	public static GameServer.Character Kept
	{
		get { return Server.Char(PFMgr.Inst.m_Account.strIndex); }
	}

	/// <summary>Runs frames until done or the seconds have passed; a millisecond a frame, since requests time out in game time.</summary>
	public static bool Frames(Func<bool> done, float seconds = 30f)
	{
		DateTime end = DateTime.Now.AddSeconds(seconds);
		while (!done() && DateTime.Now < end)
		{
			Player.Frame();
			System.Threading.Thread.Sleep(1);
		}
		return done();
	}

	public static bool Active(string path)
	{
		GameObject go = GameObject.Find(path);
		return null != go && go.activeInHierarchy;
	}

	/// <summary>A host command, then a few frames for it to take effect.</summary>
	public static void Run(string line)
	{
		HostCommands.Run(line);
		Frames(() => false, 0.3f);
	}

	/// <summary>A fresh game on the host's scene table, up to the login dialog.</summary>
	public static void StartToLogin(E_LOGIN eLogin)
	{
		Player.Reset();
		UCConfig.logined = false;	// a fresh game: the SDK's sign-in of an earlier test is gone
		// and so are the assets and dialogs of the earlier game (Player.Reset drops them): the game's
		// records of loaded assets and its pools of dialogs start empty, as in a new process
		foreach (Type t in new[] { typeof(PFResource), typeof(PFUIDataMgr) })
			foreach (System.Reflection.FieldInfo f in t.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public))
				if (f.FieldType.IsGenericType && !f.IsInitOnly)
					f.SetValue(null, Activator.CreateInstance(f.FieldType));
		Player.DataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "GameTests" + Port);
		PFConfig.m_eLogin = eLogin;
		Program.Start("http://127.0.0.1:" + Port);
		Assert.True(Frames(() => Active("[UI]/DlgLogin")), "login dialog");
		Frames(() => false, 1f);
	}

	/// <summary>This SDK user signed in through the UC stand-in (or another sign-in SDK's), in the shop.</summary>
	public static void LoadShop(string strUser, E_LOGIN eLogin = E_LOGIN.UC)
	{
		Environment.SetEnvironmentVariable("SDK_USER_ID", strUser);
		StartToLogin(eLogin);
		HostCommands.Run("tap [UI]/DlgLogin/UC/BtnLogin");
		Assert.True(Frames(() => Application.loadedLevelName == "SceneInterior" && PFMgr.Inst.enabled && !SIX.QUADELORMgr.Inst.load, 60f), "shop");
	}

	/// <summary>A new character of this SDK user in the shop, with the start dialogs closed.</summary>
	public static void EnterShop(string strUser, E_LOGIN eLogin = E_LOGIN.UC)
	{
		LoadShop(strUser, eLogin);
		// The story intro lies over the rest: a tap ends each picture's hold, then it fades out.
		DateTime end = DateTime.Now.AddSeconds(20);
		while (Active("[UI]/DlgPrologue") && DateTime.Now < end)
			Run("tap [UI]/DlgPrologue");
		Assert.False(Active("[UI]/DlgPrologue"), "prologue");
		Assert.True(Frames(() => Active("[UI]/DlgAttendance"), 10f), "attendance");
		Run("tap [UI]/DlgAttendance/BtnClose");
		Run("tap [UI]/DlgAttendReward/BtnConfirm");
		Assert.False(Active("[UI]/DlgAttendReward"), "attendance reward");
		// The tutorial's talk offers the first quest, whose window then opens.
		Talk();
		Assert.True(Frames(() => Active("[UI]/DlgQuest"), 5f), "first quest");
		Run("tap [UI]/DlgQuest/BtnClose");
	}

	/// <summary>A tap, then frames until the dialog it leads to is up.</summary>
	public static void TapTo(string strPath, string strNext)
	{
		Run("tap " + strPath);
		Assert.True(Frames(() => Active(strNext), 5f), strNext + "\n" + HostCommands.Show());
	}

	/// <summary>A tap or hold tried again, as a player does, until it takes: one on what the tutorial's camera is still moving to, or behind a passing guest, misses.</summary>
	public static void TapUntil(string line, Func<bool> done)
	{
		for (int i = 0; i < 5 && !done(); ++i)
		{
			Frames(() => !EVDAZOCamera.current.GetComponent<EVDAZOCamera>().IsMoving(), 1f);
			Run(line);
			Frames(done, 2f);
		}
		Assert.True(done(), line);
	}

	/// <summary>
	/// The starter quests skipped with cash (5 and 3), their rewards and the level-up taken, up to the
	/// guided tutorials that follow them; then the talk of the first of those, and its quest window closed.
	/// </summary>
	public static void SkipStarterQuests()
	{
		TapTo("[UI]/DlgQuestList/List/Grid/100001", "[UI]/DlgQuest");
		Run("tap [UI]/DlgQuest/BtnQuick");
		Frames(() => Active("[UI]/DlgTalk"), 2f);	// its talk, unless the game was entered again
		Talk();
		Run("tap [UI]/DlgQuest/BtnConfirm");
		TapTo("[UI]/DlgQuest/BtnConfirm", "[UI]/DlgReward");
		TapTo("[UI]/DlgReward/BtnConfirm", "[UI]/DlgQuest");
		TapTo("[UI]/DlgQuest/BtnConfirm", "[UI]/DlgTalk");
		Talk();
		Run("tap [UI]/DlgQuest/BtnQuick");
		Run("tap [UI]/DlgQuest/BtnConfirm");
		TapTo("[UI]/DlgQuest/BtnConfirm", "[UI]/DlgTalk");
		Assert.True(PFMgr.Inst.m_Quest.IsCompleteQuest(100003), "100003");
		TutorialBegins(5f);
	}

	/// <summary>Within these seconds a guided tutorial's talk offers its quest, whose window is then closed.</summary>
	public static void TutorialBegins(float seconds)
	{
		Assert.True(Frames(() => Active("[UI]/DlgTalk"), seconds), "the tutorial's talk");
		Talk();
		Assert.True(Frames(() => Active("[UI]/DlgQuest"), 5f), "the tutorial's quest");
		Run("tap [UI]/DlgQuest/BtnClose");
	}

	/// <summary>The tutorial's quest done: its closing talk, then the quest's reward taken.</summary>
	public static void TutorialEnds()
	{
		Assert.True(Frames(() => Active("[UI]/DlgTalk"), 5f), "the tutorial's end");
		Talk();
		Run("tap [UI]/DlgQuest/BtnConfirm");
	}

	/// <summary>The guided tutorial's message; the step's arrow points at what it names.</summary>
	public static string TutorialMessage()
	{
		Assert.True(Frames(() => PFMgr.Inst.m_Tutorial.play && Active("[UI]/DlgWaitSelectUI/PopupMessage"), 10f), "tutorial step");
		return GameObject.Find("[UI]/DlgWaitSelectUI/PopupMessage/Label").GetComponent<QUADELORLabel>().text;
	}

	/// <summary>Taps through the tutorial's talk.</summary>
	public static void Talk()
	{
		DateTime end = DateTime.Now.AddSeconds(10);
		while (Active("[UI]/DlgTalk") && DateTime.Now < end)
			Run("tap [UI]/DlgTalk/Screen");
		Assert.False(Active("[UI]/DlgTalk"), "talk");
	}

	/// <summary>Leaves the game once the requests sent are answered, and signs in again as the same SDK user.</summary>
	public static void ReEnterShop()
	{
		Assert.True(Frames(() => PFWebMgr.Inst.isEmptyPeer, 10f), "requests answered");
		Assert.Empty(Player.Errors);
		LoadShop(Environment.GetEnvironmentVariable("SDK_USER_ID"));
	}

	/// <summary>The game's message popup shows this text; its OK closes it.</summary>
	public static void CloseMessage(string strTextID)
	{
		Assert.True(Frames(() => Active("[UI]/DlgPopupOK")));
		Assert.Contains(PFXmlMgr.Inst.m_xmlText.GetText(strTextID), HostCommands.Show());
		HostCommands.Run("tap [UI]/DlgPopupOK/BtnOK");
		Frames(() => !Active("[UI]/DlgPopupOK"), 2f);
	}

	/// <summary>The social shop's message popup, which the game also uses for its other notices, shows this text; its OK closes it.</summary>
	public static void CloseSocialMessage(string strTextID)
	{
		Assert.True(Frames(() => Active("[UI]/DlgPopupSocialShopMsgOK"), 5f));
		Assert.Contains(PFXmlMgr.Inst.m_xmlText.GetText(strTextID), HostCommands.Show());
		Run("tap [UI]/DlgPopupSocialShopMsgOK/OK/BtnOK");
		Assert.False(Active("[UI]/DlgPopupSocialShopMsgOK"));
	}
}
