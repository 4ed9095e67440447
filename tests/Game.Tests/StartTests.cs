// The start, as the host runs it: first scene -> SceneLogin -> a tap on the login button -> SceneWebLoading
// -> SceneInterior, against the server stand-in on a free loopback port.
extern alias server;
using System;
using UnityEngine;
using Xunit;
using GameServer = server::GameServer;

[Collection("Player")]
public class StartTests
{
	static readonly int g_nPort = ServerTests._FreePort();
	static readonly GameServer g_server = GameServer.Start(g_nPort, Player.ResourcesPath);

	static bool _Frames(Func<bool> done, float seconds = 30f)
	{
		DateTime end = DateTime.Now.AddSeconds(seconds);
		while (!done() && DateTime.Now < end)
		{
			Player.Frame();
			System.Threading.Thread.Sleep(1);	// requests time out in game time: let the replies keep up
		}
		return done();
	}

	static bool _Active(string path)
	{
		GameObject go = GameObject.Find(path);
		return null != go && go.activeInHierarchy;
	}

	/// <summary>A fresh game on the host's scene table, up to the login dialog.</summary>
	static void _StartToLogin(E_LOGIN eLogin)
	{
		Player.Reset();
		UCConfig.logined = false;	// a fresh game: the SDK's sign-in of an earlier test is gone
		Player.DataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "StartTests" + g_nPort);
		PFConfig.m_eLogin = eLogin;
		Program.Start("http://127.0.0.1:" + g_nPort);
		Assert.True(_Frames(() => _Active("[UI]/DlgLogin")), "login dialog");
		_Frames(() => false, 1f);
	}

	/// <summary>The game's message popup shows this text; its OK closes it.</summary>
	static void _CloseMessage(string strTextID)
	{
		Assert.True(_Frames(() => _Active("[UI]/DlgPopupOK")));
		Assert.Contains(PFXmlMgr.Inst.m_xmlText.GetText(strTextID), HostCommands.Show());
		HostCommands.Run("tap [UI]/DlgPopupOK/BtnOK");
		_Frames(() => !_Active("[UI]/DlgPopupOK"), 2f);
	}

	[Fact]
	public void OwnAccountIsCreatedThenLogsIn()
	{
		try
		{
			_StartToLogin(E_LOGIN.Normal);
			HostCommands.Run("tap [UI]/DlgLogin/Normal/BtnLogin");
			_CloseMessage("TEXT_EMPTY_ID");
			HostCommands.Run("type [UI]/DlgLogin/Normal/EditID nobody" + g_nPort + "@shop.test");
			HostCommands.Run("type [UI]/DlgLogin/Normal/EditPassword pizza");
			HostCommands.Run("tap [UI]/DlgLogin/Normal/BtnLogin");
			_CloseMessage("TEXT_NOT_MATCH_LOGIN");

			HostCommands.Run("tap [UI]/DlgLogin/Normal/BtnJoin");
			Assert.True(_Frames(() => _Active("[UI]/DlgCreateAccount")));
			_Frames(() => false, 1f);
			HostCommands.Run("type [UI]/DlgCreateAccount/EditID cook" + g_nPort + "@shop.test");
			HostCommands.Run("tap [UI]/DlgCreateAccount/BtnIDDup");
			_CloseMessage("TEXT_ENABLE_ID");
			HostCommands.Run("type [UI]/DlgCreateAccount/EditPassword pizza");
			HostCommands.Run("type [UI]/DlgCreateAccount/EditPasswordRe pizza");
			HostCommands.Run("tap [UI]/DlgCreateAccount/BtnOK");
			Assert.True(_Frames(() => Application.loadedLevelName == "SceneWebLoading"));
			Assert.Equal("cook" + g_nPort + "@shop.test", PFMgr.Inst.m_Account.strID);
		}
		finally { PFConfig.m_eLogin = E_LOGIN.UC; }
	}

	[Fact]
	public void SignInLoadsTheCharacterIntoTheShop()
	{
		_StartToLogin(E_LOGIN.UC);
		HostCommands.Run("tap [UI]/DlgLogin/UC/BtnLogin");
		Assert.True(_Frames(() => Application.loadedLevelName == "SceneWebLoading"), "web loading");
		Assert.False(string.IsNullOrEmpty(PFWebMgr.strDomain));
		Assert.True(_Frames(() => Application.loadedLevelName == "SceneInterior" && PFMgr.Inst.enabled, 60f), "shop");
		Assert.Equal(g_server.starter.nMoney, PFMgr.Inst.m_User.money);
		Assert.Equal(g_server.starter.nCash, PFMgr.Inst.m_User.cash);
		Assert.Equal(g_server.starter.nAP, PFMgr.Inst.m_User.ap);
		Assert.Empty(Player.Errors);
	}
}
