// The start, as the host runs it: first scene -> SceneLogin -> a tap on the login button -> SceneWebLoading
// -> SceneInterior, against the server stand-in on a free loopback port.
using UnityEngine;
using Xunit;

/// <summary>
/// The "Player" collection is defined in UnityTests.cs with parallel runs off, so these tests never
/// overlap others that drive the same shared player and server.
/// </summary>
[Collection("Player")]
public class StartTests
{
	[Fact]
	public void OwnAccountIsCreatedThenLogsIn()
	{
		// The finally puts the login mode back to UC even when an assertion fails, so later tests
		// are not left on the Normal login that StartToLogin selected here.
		try
		{
			Play.StartToLogin(E_LOGIN.Normal);
			HostCommands.Run("tap [UI]/DlgLogin/Normal/BtnLogin");
			// The first tap comes with both fields empty, so the empty-ID message must be closed
			// before typing.
			Play.CloseMessage("TEXT_EMPTY_ID");
			HostCommands.Run("type [UI]/DlgLogin/Normal/EditID nobody" + Play.Port + "@shop.test");
			HostCommands.Run("type [UI]/DlgLogin/Normal/EditPassword pizza");
			HostCommands.Run("tap [UI]/DlgLogin/Normal/BtnLogin");
			Play.CloseMessage("TEXT_NOT_MATCH_LOGIN");

			HostCommands.Run("tap [UI]/DlgLogin/Normal/BtnJoin");
			Assert.True(Play.Frames(() => Play.Active("[UI]/DlgCreateAccount")));
			// The condition is never true, so this only lets frames run for one second.
			Play.Frames(() => false, 1f);
			HostCommands.Run("type [UI]/DlgCreateAccount/EditID cook" + Play.Port + "@shop.test");
			HostCommands.Run("tap [UI]/DlgCreateAccount/BtnIDDup");
			// The duplicate check reports the new ID as free before the passwords are entered.
			Play.CloseMessage("TEXT_ENABLE_ID");
			HostCommands.Run("type [UI]/DlgCreateAccount/EditPassword pizza");
			HostCommands.Run("type [UI]/DlgCreateAccount/EditPasswordRe pizza");
			HostCommands.Run("tap [UI]/DlgCreateAccount/BtnOK");
			Assert.True(Play.Frames(() => Application.loadedLevelName == "SceneWebLoading"));
			Assert.Equal("cook" + Play.Port + "@shop.test", PFMgr.Inst.m_Account.strID);
		}
		finally { PFConfig.m_eLogin = E_LOGIN.UC; }
	}

	[Fact]
	public void SignInLoadsTheCharacterIntoTheShop()
	{
		// The UC sign-in takes its user from this variable, and the assertions below compare the
		// shop against the server's starter values.
		System.Environment.SetEnvironmentVariable("SDK_USER_ID", "starter");
		Play.StartToLogin(E_LOGIN.UC);
		HostCommands.Run("tap [UI]/DlgLogin/UC/BtnLogin");
		Assert.True(Play.Frames(() => Application.loadedLevelName == "SceneWebLoading"), "web loading");
		Assert.False(string.IsNullOrEmpty(PFWebMgr.strDomain));
		// Up to 60 seconds are allowed because the web loading scene goes through several requests
		// before the shop is entered.
		Assert.True(Play.Frames(() => Application.loadedLevelName == "SceneInterior" && PFMgr.Inst.enabled, 60f), "shop");
		Assert.Equal(Play.Server.starter.nMoney, PFMgr.Inst.m_User.money);
		Assert.Equal(Play.Server.starter.nCash, PFMgr.Inst.m_User.cash);
		Assert.Equal(Play.Server.starter.nAP, PFMgr.Inst.m_User.ap);
		Assert.Empty(Player.Errors);
	}
}
