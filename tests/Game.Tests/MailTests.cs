// Mail, coupons, options, help, profile and events, played through the host's taps against the server
// stand-in: a coupon's gift comes by mail and lands where it belongs, a wrong coupon gives the game's
// message, a nickname or photo is kept and a taken name refused, options stand at the next start, and
// the server's event list, the help table and the recipe book show.
using System;
using System.IO;
using System.Net.Http;
using UnityEngine;
using Xunit;

[Collection("Player")]
public class MailTests
{
	const string CODE = "GIFTCHAIR0000001";		// events.xml's coupon; the game adds the dashes

	static void OpenOptions()
	{
		Play.Run("tap [UI]/DlgMainUI/BtnMenu");
		Play.Run("tap [UI]/DlgMainUI/Menu/BtnSetup");
	}

	/// <summary>The coupon popup opened afresh from the options, the code typed and sent.</summary>
	static void Coupon(string strCode)
	{
		if (Play.Active("[UI]/DlgPopupCoupon"))
			Play.Run("tap [UI]/DlgPopupCoupon/BtnClose");
		Play.Run("tap [UI]/DlgOption/Setting/BtnCoupon");
		Play.Run("type [UI]/DlgPopupCoupon/EditCode " + strCode);
		Play.Run("tap [UI]/DlgPopupCoupon/BtnOK");
	}

	/// <summary>The nickname field with this typed after what it holds, then the change confirmed.</summary>
	static void ChangeNick(string strTyped)
	{
		Play.Run("tap [UI]/DlgMainUI/BtnSocial");
		Play.Run("tap [UI]/DlgMainUI/Social/BtnProfile");
		Play.Run("type [UI]/DlgProfile/EditNick " + strTyped);
		Play.Run("tap [UI]/DlgProfile/BtnNick");
		Play.Run("tap [UI]/DlgPopupChangeNick/BtnYes");
	}

	[Fact]
	public void ACouponsGiftComesByMailAndLandsInTheInventory()
	{
		Play.EnterShop("mail" + DateTime.Now.Ticks);
		OpenOptions();
		Coupon(CODE);
		Play.CloseMessage("TEXT_COUPON_REWARD_SUCCESS");
		Assert.True(Play.Frames(() => 1 == PFMgr.Inst.m_Mail.hashItem.Count, 5f), "mailinfo");
		Play.Run("tap [UI]/DlgOption/BtnClose");
		Play.Run("tap [UI]/DlgMainUI/BtnSocial");
		Play.Run("tap [UI]/DlgMainUI/Social/BtnMail");
		Assert.Contains("sent you Red Chair.", HostCommands.Show());

		Play.Run("tap [UI]/DlgMail/List/Grid/DlgMailItem/BtnGet");
		Assert.True(Play.Frames(() => Play.Active("[UI]/DlgPopupGetItem"), 5f), "get item");
		Assert.Contains("LabelEmpty: No mail.", HostCommands.Show());
		Assert.Equal(1, PFMgr.Inst.m_Interior.FindInvenItemAmount(1001));
		Assert.True(Play.Frames(() => 0 == Play.Kept.listMail.Count, 5f), "getmail");
		Assert.Equal(1, Play.Kept.hashInven[1001]);
	}

	[Fact]
	public void AnEmptyUnknownOrUsedCouponIsInvalid()
	{
		Play.EnterShop("coupon" + DateTime.Now.Ticks);
		OpenOptions();
		Play.Run("tap [UI]/DlgOption/Setting/BtnCoupon");
		Play.Run("tap [UI]/DlgPopupCoupon/BtnOK");
		Play.CloseMessage("TEXT_COUPON_NUMBER_FAIL");
		Coupon("ABCDEFGHIJKLMNOP");
		Play.CloseMessage("TEXT_COUPON_NUMBER_FAIL");
		Coupon(CODE);
		Play.CloseMessage("TEXT_COUPON_REWARD_SUCCESS");
		Coupon(CODE);
		Play.CloseMessage("TEXT_COUPON_NUMBER_FAIL");
		Assert.Single(Play.Kept.listMail);
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void ANicknameAndPhotoAreKeptAndAnotherPlayerCannotTakeTheName()
	{
		string strUser = "nick" + DateTime.Now.Ticks;
		string strPhoto = Path.Combine(Path.GetTempPath(), "album" + Play.Port + ".png");
		File.WriteAllBytes(strPhoto, new Texture2D(16, 16).EncodeToPNG());
		Environment.SetEnvironmentVariable("ALBUM_IMAGE", strPhoto);
		Play.EnterShop(strUser);
		ChangeNick("2X");
		Play.CloseMessage("TEXT_NICK_CHANGE_RESULT");
		Assert.Equal(strUser + "2X", Play.Kept.strNick);

		Play.Run("tap [UI]/DlgProfile/BtnEdit");
		string strURL = "http://127.0.0.1:" + Play.Port + "/Profile/" + PFMgr.Inst.m_Account.strIndex + ".jpg";
		Assert.True(Play.Frames(() => !PFUIDataMgr.dlgWaitState.gameObject.activeSelf, 5f), "upload");
		Assert.Equal(File.ReadAllBytes(strPhoto), new HttpClient().GetByteArrayAsync(strURL).Result);

		Play.Run("tap [UI]/DlgProfile/BtnLogout");
		Play.Run("tap [UI]/DlgPopupLogout/BtnYes");
		Assert.True(Play.Frames(() => Play.Active("[UI]/DlgLogin"), 10f), "logged out");

		// The next player's own name, with the X typed after it, is the name the first one took.
		Play.EnterShop(strUser + "2");
		ChangeNick("X");
		Play.CloseMessage("TEXT_DISABLE_NICKNAME");
		Assert.Equal(strUser + "2", Play.Kept.strNick);
		Assert.Contains("Label: " + strUser + "2\n", HostCommands.Show());
	}

	[Fact]
	public void OptionsStandAtTheNextStart()
	{
		Play.EnterShop("option" + DateTime.Now.Ticks);
		OpenOptions();
		Play.Run("tap [UI]/DlgOption/Setting/Msg1");
		Play.Run("tap [UI]/DlgOption/Setting/Skill");
		Play.Run("drag [UI]/DlgOption/Setting/BGM/Bar [UI]/DlgOption/Setting/BGM/Label");
		Play.Run("tap [UI]/DlgOption/BtnClose");

		Play.EnterShop("option" + DateTime.Now.Ticks);
		OpenOptions();
		Assert.False(PFUIDataMgr.dlgOption.toggleMsg[1].isChecked);
		Assert.True(PFUIDataMgr.dlgOption.toggleMsg[0].isChecked);
		Assert.False(PFUIDataMgr.dlgOption.toggleSkill.isChecked);
		Assert.Equal(0, PFUIDataMgr.dlgOption.bgm);
		Assert.True(Play.Active("[UI]/DlgOption/Setting/BGM/Mute"));
		Play.Run("tap [UI]/DlgOption/Setting/Msg1");
		Play.Run("tap [UI]/DlgOption/Setting/Skill");
		Play.Run("tap [UI]/DlgOption/BtnClose");
		Assert.Equal(1, PlayerPrefs.GetInt("PushMsg1", 0));
	}

	[Fact]
	public void TheServersEventsHelpPagesAndTheRecipeBookShow()
	{
		Play.EnterShop("event" + DateTime.Now.Ticks);
		Assert.True(Play.Frames(() => Play.Active("[UI]/DlgState/Event/0"), 5f), "sale icon");
		Play.Run("tap [UI]/DlgState/Event/0/Btn");
		Assert.Contains("food sells for 20% more", HostCommands.Show());
		Play.Run("tap [UI]/DlgState/BtnPopupEvent");
		Assert.True(Play.Frames(() => Play.Active("[UI]/DlgPopupEvent/UI/Picture"), 5f), "event picture");
		Play.Run("tap [UI]/DlgPopupEvent/UI/BtnNext");
		Assert.True(Play.Frames(() => 1 == PFUIDataMgr.dlgPopupEvent.sel && null != PFUIDataMgr.dlgPopupEvent.uiTexture.material.mainTexture, 5f), "second picture");
		Play.Run("tap [UI]/DlgPopupEvent/UI/BtnClose");

		// The oven's help topic has no page: the help opens with none shown.
		Play.Run("tap [Map]/Furniture/6000_6_1");
		Play.Run("tap [UI]/DlgMain_Pizza/BtnHelp");
		Assert.True(Play.Active("[UI]/DlgHelpInfo") && !Play.Active("[UI]/DlgHelpInfo/Page6_0"), "help without a page");
		Play.Run("tap [UI]/DlgHelpInfo/BtnClose");
		Play.Run("tap [UI]/DlgMain_Pizza/BtnClose");

		OpenOptions();
		Play.Run("tap [UI]/DlgOption/Tabs/Tab_1");
		Play.Run("tap [UI]/DlgOption/Help/List/Grid/1");
		Assert.Contains("Title: Cooking", HostCommands.Show());
		Assert.False(Play.Active("[UI]/DlgHelpOption/BtnNext"), "the last page has no next");
		Play.Run("tap [UI]/DlgHelpOption/BtnClose");
		Play.Run("tap [UI]/DlgOption/Help/List/Grid/0");
		Play.Run("tap [UI]/DlgHelpOption/BtnNext");
		Assert.Contains("Tap Social for", HostCommands.Show());
		Play.Run("tap [UI]/DlgHelpOption/BtnClose");
		Play.Run("tap [UI]/DlgOption/BtnClose");
		Play.Run("tap [UI]/DlgMainUI/Menu/BtnAchieve");
		Play.Run("tap [UI]/DlgAchievement/BtnHelp");
		Assert.Contains("Text: Reach a goal", HostCommands.Show());
		Play.Run("tap [UI]/DlgHelpInfo/BtnClose");
		Play.Run("tap [UI]/DlgAchievement/BtnClose");

		// The recipe book lists the pizzas of the first grade; pasta has no first two grades.
		Play.Run("tap [UI]/DlgMainUI/Menu/BtnBook");
		Assert.Contains("LabelName: Tomato Pizza", HostCommands.Show());
		Play.Run("tap [UI]/DlgRecipeBook/Types/1");
		Assert.False(Play.Active("[UI]/DlgRecipeBook/Grades/1"));
		Assert.DoesNotContain("Tomato Pizza", HostCommands.Show());
		Assert.Empty(Player.Errors);
	}
}
