using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Xunit;

public class OwnClassesTests
{
	// Every request's v field and the session key go through SIXCrypt; only the same key opens
	// them, and a password never saved (empty) opens as empty.
	[Fact]
	public void AesRoundTripsAndAnotherKeyFails()
	{
		string plain = "charidx=5001&itemidx=3&datetime=2024-05-01+12%3a00%3a00";
		string cipher = SIXCrypt.AES_encrypt(plain, "REPLACE_WITH_32_CHAR_DEFAULT_KEY");
		Assert.Equal(plain, SIXCrypt.AES_decrypt(cipher, "REPLACE_WITH_32_CHAR_DEFAULT_KEY"));

		string wrong;
		try { wrong = SIXCrypt.AES_decrypt(cipher, "YOUR_GLOBAL_AES_KEY"); }
		catch (CryptographicException) { wrong = null; }
		Assert.NotEqual(plain, wrong);
		Assert.Equal(string.Empty, SIXCrypt.AES_decrypt(string.Empty, "REPLACE_WITH_32_CHAR_AES_KEY_000"));
	}

	// The load replies arrive in any order; PFWebRecvQueue applies them by E_DB_Type, and each
	// handler finds what it reads already loaded.
	[Fact]
	public void LoadRepliesApplyAfterWhatTheyRead()
	{
		PFWebRecvQueue queue = new PFWebRecvQueue();
		List<E_DB_Type> applied = new List<E_DB_Type>();
		foreach (E_DB_Type e in Enum.GetValues<E_DB_Type>().Reverse())
			queue.AddQueue((int)e, 0, new List<string>(), s => applied.Add((E_DB_Type)s.nSeq));
		while (!queue.OnProcess()) { }

		var rules = new (E_DB_Type before, E_DB_Type after)[] {
			(E_DB_Type.ThemeFriendInfo, E_DB_Type.Plant), (E_DB_Type.ThemeFriendInfo, E_DB_Type.SocialMarket),
			(E_DB_Type.NPC, E_DB_Type.Interior), (E_DB_Type.FoodMastery, E_DB_Type.FoodInventory),
			(E_DB_Type.Interior, E_DB_Type.FoodTable), (E_DB_Type.Interior, E_DB_Type.MainFoodToolUpgrade),
			(E_DB_Type.Interior, E_DB_Type.VendingMachine), (E_DB_Type.Interior, E_DB_Type.SaladBar),
			(E_DB_Type.Interior, E_DB_Type.Plant), (E_DB_Type.Interior, E_DB_Type.PeriodInterior),
			(E_DB_Type.Interior, E_DB_Type.AcceptQuest), (E_DB_Type.Interior, E_DB_Type.DailyQuestInfo),
			(E_DB_Type.Interior, E_DB_Type.AchievementInfo), (E_DB_Type.CompleteQuest, E_DB_Type.AcceptQuest) };
		Assert.Equal(Enum.GetValues<E_DB_Type>().Length, applied.Count);
		foreach (var rule in rules)
			Assert.True(applied.IndexOf(rule.before) < applied.IndexOf(rule.after), rule.before + " before " + rule.after);
	}

	// A package written with SIXFile as the patch code writes it (header and table with Save, the
	// data appended as a split download is) reads back through EVDAZOPackage.
	[Fact]
	public void PackageWrittenWithSIXFileReadsBack()
	{
		string path = Path.Combine(Path.GetTempPath(), "own-" + Guid.NewGuid().ToString("N") + ".tt.bytes");
		byte[] xml = Encoding.UTF8.GetBytes("<Item><Data nID=\"101\"/></Item>");
		byte[] stored = GCompress.Save(xml);
		byte[] name = new byte[256];
		Encoding.UTF8.GetBytes("Xml/Item.xml").CopyTo(name, 0);
		for (int i = 0; i < name.Length; ++i) name[i] ^= EVDAZOPackage.nXORKey;

		SIXFile file = new SIXFile();
		Assert.True(file.Save(path, Encoding.Default));
		file.GetWrite().Write(3);
		file.GetWrite().Write((int)GCompress.E_COMPRESS.zlib);
		file.GetWrite().Write(1);
		file.GetWrite().Write(name);
		file.GetWrite().Write(12 + 256 + 8);
		file.GetWrite().Write(stored.Length);
		file.EndSave();
		file.SaveAppend(path, Encoding.Default);
		file.GetWrite().Write(stored);
		file.EndSave();

		EVDAZOPackage package = new EVDAZOPackage();
		Assert.True(package.Load(path, 3));
		Assert.Equal(xml, package.Find("Xml/Item"));
		File.Delete(path);
	}
}
