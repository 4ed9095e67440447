// Stands in for the game server's friends, visits and help, social shop and rankings: friend lists
// kept by character (every character created in this run can be found), a friend's shop answered
// from what the server holds for that character, help on a friend's vending machine, ovens, stations
// and plants, the theme shops (themes.xml), the five social shop slots, likes, and the rankings computed from the characters
// (interior worth, likes received, this week's and last week's sales, weeks ending on Wednesday as the
// client counts them).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

public partial class GameServer
{
	// A friend's help on an oven, station or plant: help type, helping friend ("0" none).
	public class Helped { public int nHelp; public string strFriend = "0"; }

	public partial class Character
	{
		public int nHelp, nRecommend, nLiked, nSales, nSalesLast;
		public bool IsRankRewarded;
		public DateTime dateWeek;		// the week nSales belongs to
		public List<string> listFriend = new List<string>();
		// One record per sale slot: item id, amount (0 once sold), the buyer (0 none), slot.
		public Dictionary<string, object[]> hashMarket = new Dictionary<string, object[]>();
	}

	// Item id -> price (Item.xml), for the interior ranking.
	Dictionary<int, int> m_hashPrice = new Dictionary<int, int>();

	void _LoadPrices(string strItemXml)
	{
		if (File.Exists(strItemXml))
			m_hashPrice = XElement.Load(strItemXml).Elements("Item").ToDictionary(x => (int)x.Element("dwItemID"), x => (int)x.Element("nPrice"));
	}

	void _AddFriendHandlers()
	{
		// Four values per character: index, nickname, exp, food mastery (not kept: 0).
		m_hashHandler["nicknamesearch"] = f =>
		{
			string strIndex = m_hashChar.FirstOrDefault(p => p.Value.strNick == f["nickname"] && p.Key != f["charidx"]).Key;
			return null == strIndex ? Reply(301) : _Chars(1, new[] { strIndex });
		};
		m_hashHandler["friendidxsearch"] = f => m_hashChar.ContainsKey(f["friendidx"]) ? _Chars(1, new[] { f["friendidx"] }) : Reply(301);
		m_hashHandler["recommendsearch"] = f =>
		{
			// Every other character: the client's exp range (from the totals of ten levels below and
			// above) starts at level 1's whole exp, which a new character has not reached.
			List<string> list = m_hashChar.Keys.Where(s => s != f["charidx"]).ToList();
			return _Chars(list.Count, list);
		};
		// The friends of one page; nAmount is the whole count, so the client knows when to stop.
		m_hashHandler["friendlist"] = f =>
		{
			List<string> list = _Char(f).listFriend;
			return _Chars(list.Count, list.Skip(int.Parse(f["page"]) * FRIEND_PAGE).Take(FRIEND_PAGE));
		};
		m_hashHandler["friendadd"] = f => m_hashChar.ContainsKey(f["friendidx"]) ? _Action(f, c =>
		{
			if (!c.listFriend.Contains(f["friendidx"]))
				c.listFriend.Add(f["friendidx"]);
		}) : Reply(301);
		m_hashHandler["frienddel"] = f => _Action(f, c => c.listFriend.Remove(f["friendidx"]));
		// The theme shops: the characters of themes.xml's accounts, made at start as createchar makes
		// them, with their food mastery (all foods').
		List<string> listTheme = new List<string>();
		foreach (XElement x in XElement.Load(Path.Combine(AppContext.BaseDirectory, "themes.xml")).Elements("Theme"))
		{
			string strIndex = _Account((string)x.Attribute("account"), null).strCharIndex;
			m_hashChar[strIndex] = _Starter();
			m_hashChar[strIndex].strNick = (string)x.Attribute("account");
			listTheme.Add(strIndex);
		}
		m_hashHandler["themefriendinfo"] = f => Reply(101, listTheme.Count, listTheme.SelectMany(s => new object[] { s, m_hashChar[s].strNick, m_hashChar[s].nExp, m_hashChar[s].hashMastery.Values.Sum() }).ToArray());

		// A friend's shop: each load answers what the owner's own load gives.
		foreach ((string strOther, string strOwn) in new[] { ("otherinteriorinfo", "interiorinfo"), ("othermaintoolinfo", "maintoolinfo"),
			("othersubtoolinfo", "cooktoolinfo"), ("otherfoodinfo", "foodinfo"), ("othersaladbarinfo", "saladbarinfo"), ("otherautomatinfo", "automatinfo"),
			("othercropsinfo", "cropsinfo"), ("othernpcinfo", "npcinfo"), ("othersocialmarketinfo", "socialmarketinfo"), ("othercompletequestinfo", "completequestinfo") })
			m_hashHandler[strOther] = f => m_hashHandler[strOwn](new Dictionary<string, string>(f) { ["charidx"] = f["friendidx"] });
		m_hashHandler["likeit"] = f => _Action(f, c => m_hashChar[f["friendidx"]].nLiked++);
		// Help on a friend's vending machine, oven, station or plant: it shows its helper until the owner
		// takes the help (the init request, with the new amount, time or the food the help gave).
		m_hashHandler["automatrecovery"] = f => _Action(f, c =>
		{
			object[] vm = _VM(m_hashChar[f["friendidx"]], f);
			vm[6] = f["helptype"];
			vm[7] = f["charidx"];
		});
		m_hashHandler["automatrecoveryinit"] = f => _Action(f, c =>
		{
			object[] vm = _VM(c, f);
			vm[1] = f["amount"];
			vm[7] = "0";
		});
		m_hashHandler["mainfoodrecovery"] = f => _Action(f, c => _Help(m_hashChar[f["friendidx"]].hashMainCook[int.Parse(f["itemidx"])], f));
		m_hashHandler["mainfoodrecoveryinit"] = f => _Action(f, c =>
		{
			Cook cook = _Help(c.hashMainCook[int.Parse(f["itemidx"])], null);
			cook.nAmount = int.Parse(f["amount"]);
			cook.strDate = f["datetime"];
		});
		m_hashHandler["instantrecovery"] = f => _Action(f, c => _Help(m_hashChar[f["friendidx"]].hashSubCook[int.Parse(f["objid"])], f));
		m_hashHandler["instantrecoveryinit"] = f => _Action(f, c =>
		{
			_Help(c.hashSubCook[int.Parse(f["objid"])], null).strDate = f["datetime"];
			c.hashFood[int.Parse(f["foodid"])] = int.Parse(f["amount"]);
		});
		// The helper's share of the harvest: the food's total in the helper's stock.
		m_hashHandler["plantrecovery"] = f => _Action(f, c =>
		{
			_Help(_Crop(m_hashChar[f["friendidx"]], int.Parse(f["potid"]), int.Parse(f["pos"])), f);
			c.hashFood[int.Parse(f["foodid"])] = int.Parse(f["amount"]);
		});
		m_hashHandler["plantrecoveryinit"] = f => _Action(f, c =>
		{
			_Help(_Crop(c, int.Parse(f["potid"]), int.Parse(f["pos"])), null).strDate = f["datetime"];
			c.hashFood[int.Parse(f["foodid"])] = int.Parse(f["amount"]);
		});

		// The social shop: a registered item leaves the owner's stock, a bought one goes to the
		// buyer's, and the slot shows its buyer until the owner collects or removes it.
		m_hashHandler["socialmarketinfo"] = f => _Records(_Char(f).hashMarket);
		m_hashHandler["marketitemregister"] = f => _Action(f, c =>
		{
			c.hashMarket[f["slot"]] = new object[] { f["itemid"], f["amount"], "0", f["slot"] };
			c.hashFood[int.Parse(f["itemid"])] = int.Parse(f["decamount"]);
		});
		m_hashHandler["marketitembuy"] = f => _Action(f, c =>
		{
			object[] item = m_hashChar[f["friendidx"]].hashMarket[f["slot"]];
			item[1] = 0;
			item[2] = f["charidx"];
			c.hashFood[int.Parse(f["itemid"])] = int.Parse(f["amount"]);
		});
		m_hashHandler["marketitemget"] = m_hashHandler["marketitemdel"] = f => _Action(f, c => c.hashMarket.Remove(f["slot"]));

		// Sales (guests, seat guide, mini games) count for this week's ranking.
		foreach (string s in new[] { "foodsalesvolume", "sitesalesvolume", "gamesalesvolume" })
			m_hashHandler[s] = f => _Action(f, c => { _Week(c); c.nSales += int.Parse(f["incmoney"]); });
		m_hashHandler["interiorranking"] = f => _Ranking(f, c => c.listPlace.Sum(p => m_hashPrice.GetValueOrDefault(p.nId)));
		m_hashHandler["likeitranking"] = f => _Ranking(f, c => c.nLiked);
		m_hashHandler["salesvolumeranking"] = f => _Ranking(f, c => c.nSales);
		// Last week's: the fourth value is 0 while its reward is not taken.
		m_hashHandler["salesvolumerankingbackup"] = f =>
		{
			_Week(_Char(f));
			return _Ranking(f, c => c.nSalesLast, _Char(f).IsRankRewarded ? 1 : 0);
		};
		m_hashHandler["salesvolumerankreward"] = f => _Action(f, c => c.IsRankRewarded = true);
	}

	const int FRIEND_PAGE = 10;

	/// <summary>Sets the help type and helper of the form's help, or clears them (no form).</summary>
	static T _Help<T>(T help, Dictionary<string, string> form) where T : Helped
	{
		help.nHelp = null == form ? 0 : int.Parse(form["helptype"]);
		help.strFriend = null == form ? "0" : form["charidx"];
		return help;
	}

	string _Chars(int nAmount, IEnumerable<string> indexes)
	{
		return Reply(101, nAmount, indexes.SelectMany(s => new object[] { s, m_hashChar[s].strNick, m_hashChar[s].nExp, 0 }).ToArray());
	}

	/// <summary>
	/// The characters with a score, highest first: own rank (0 without a score), own score, their
	/// count, the extra values, then index, score and rank of each.
	/// </summary>
	string _Ranking(Dictionary<string, string> form, Func<Character, int> score, params object[] extra)
	{
		foreach (Character c in m_hashChar.Values)
			_Week(c);
		List<KeyValuePair<string, Character>> list = m_hashChar.Where(p => 0 < score(p.Value)).OrderByDescending(p => score(p.Value)).ToList();
		int nMyRank = list.FindIndex(p => p.Key == form["charidx"]) + 1;
		IEnumerable<object> values = new object[] { nMyRank, score(_Char(form)), list.Count }.Concat(extra)
			.Concat(list.SelectMany((p, i) => new object[] { p.Key, score(p.Value), i + 1 }));
		return Reply(101, list.Count, values.ToArray());
	}

	/// <summary>Moves the sales to last week's once the week (to Wednesday 0:00) is over.</summary>
	static void _Week(Character c)
	{
		DateTime dateWeek = DateTime.UtcNow.Date.AddDays(-(((int)DateTime.UtcNow.DayOfWeek - (int)DayOfWeek.Wednesday + 7) % 7));
		if (c.dateWeek == dateWeek)
			return;
		c.nSalesLast = c.dateWeek == dateWeek.AddDays(-7) ? c.nSales : 0;
		c.nSales = 0;
		c.IsRankRewarded = false;
		c.dateWeek = dateWeek;
	}
}
