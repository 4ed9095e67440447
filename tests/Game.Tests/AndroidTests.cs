// The game as an Android player (DEVICE_PLATFORM): taps go through touches, the PPS SDK's sign-in and
// the share SDK are reached through AndroidJavaClass; the share SDK reports a share back.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("Player")]
public class AndroidTests
{
	[Fact]
	public void PPSSignInReachesTheShopAndTheLevelUpIsShared()
	{
		string strUser = "pps" + Play.Port;
		Environment.SetEnvironmentVariable("DEVICE_PLATFORM", "Android");
		try
		{
			Play.EnterShop(strUser, E_LOGIN.PPS);
			Assert.Equal(strUser, PFMgr.Inst.m_Account.strID);

			// The first quest skipped and its reward taken level the player up; the reward dialog shares it.
			Play.Run("tap [UI]/DlgQuestList/List/Grid/100001");
			Play.Run("tap [UI]/DlgQuest/BtnQuick");
			Play.Talk();
			Play.Run("tap [UI]/DlgQuest/BtnConfirm");
			Play.Run("tap [UI]/DlgQuest/BtnConfirm");
			Assert.True(Play.Frames(() => Play.Active("[UI]/DlgReward/BtnShare"), 5f), "share");
			TextWriter stdout = Console.Out;
			StringWriter log = new StringWriter();
			Console.SetOut(log);
			try { Play.Run("tap [UI]/DlgReward/BtnShare"); }
			finally { Console.SetOut(stdout); }
			Assert.Contains(string.Format(PFXmlMgr.Inst.m_xmlText.GetText("TEXT_SNS_MSG_LEVELUP"), strUser, 2), log.ToString());
			Assert.Contains(strUser, log.ToString());
			// The SDK reports the share; its gift (events.xml: 5 cash) comes by mail.
			Play.CloseMessage("TEXT_SHARE_REWARD");
			Assert.True(Play.Frames(() => 1 == PFMgr.Inst.m_Mail.hashItem.Count, 5f), "mailinfo");
			PFMgrMail.S_Data mail = System.Linq.Enumerable.First(PFMgr.Inst.m_Mail.hashItem.Values);
			Assert.Equal(new[] { 2, 5 }, new[] { mail.nItemID, mail.nAmount });
			Assert.Empty(Player.Errors);
		}
		finally
		{
			Environment.SetEnvironmentVariable("DEVICE_PLATFORM", null);
			PFConfig.m_eLogin = E_LOGIN.UC;
			PPSConfig.logined = false;
		}
	}

	[Fact]
	public void TypingGoesThroughTheTouchScreenKeyboard()
	{
		Environment.SetEnvironmentVariable("DEVICE_PLATFORM", "Android");
		try
		{
			Play.StartToLogin(E_LOGIN.Normal);
			HostCommands.Run("type [UI]/DlgLogin/Normal/EditID cook@shop.test");
			Play.Frames(() => false, 0.3f);
			// The keyboard's done submits the text and deselects the box.
			Assert.False(PFUIDataMgr.dlgLogin.uiEditID.selected);
			Assert.Equal("cook@shop.test", PFUIDataMgr.dlgLogin.uiEditID.text);
		}
		finally
		{
			Environment.SetEnvironmentVariable("DEVICE_PLATFORM", null);
			PFConfig.m_eLogin = E_LOGIN.UC;
		}
	}
}
