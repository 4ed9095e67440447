// Stands in for the game server's cooking: the main food on the ovens and stoves, their tool upgrades,
// the side ingredients of the kitchen stations, and what cooking changes (materials, food mastery,
// experience, action points, money and cash), kept in memory for the loads that show them again.
using System.Collections.Generic;
using System.Linq;

public partial class GameServer
{
	public class Cook : Helped { public int nFoodID, nAmount; public string strDate; }
	public class Upgrade { public int nMastery, nItemID; public bool IsUpgrade; public string strDate = "null"; }
	public partial class Character
	{
		public Dictionary<int, Cook> hashMainCook = new Dictionary<int, Cook>();		// item index -> what it cooks
		public Dictionary<int, Upgrade> hashUpgrade = new Dictionary<int, Upgrade>();	// item index -> its tool upgrade
		public Dictionary<int, Cook> hashSubCook = new Dictionary<int, Cook>();		// station id -> what it cooks
		public Dictionary<int, int> hashMastery = new Dictionary<int, int>();			// food id -> mastery exp
		public Dictionary<int, int> hashBonus = new Dictionary<int, int>();			// food id -> the size-up bonuses chosen
	}

	void _AddCookHandlers()
	{
		// Six values per cooking oven: item index, food, amount, finish time, help type, helping friend.
		m_hashHandler["maintoolinfo"] = f =>
		{
			Dictionary<int, Cook> hash = _Char(f).hashMainCook;
			return Reply(101, hash.Count, hash.SelectMany(p => new object[] { p.Key, p.Value.nFoodID, p.Value.nAmount, p.Value.strDate, p.Value.nHelp, p.Value.strFriend }).ToArray());
		};
		// Six values per upgraded tool: item index, added mastery, upgrading, finish time, item id, free (no).
		m_hashHandler["maintoolupgrade"] = f =>
		{
			Dictionary<int, Upgrade> hash = _Char(f).hashUpgrade;
			return Reply(101, hash.Count, hash.SelectMany(p => new object[] { p.Key, p.Value.nMastery, p.Value.IsUpgrade ? 1 : 0, p.Value.strDate, p.Value.nItemID, 0 }).ToArray());
		};
		// Five values per cooking station: station id, food, finish time, helping friend, help type.
		m_hashHandler["cooktoolinfo"] = f =>
		{
			Dictionary<int, Cook> hash = _Char(f).hashSubCook;
			return Reply(101, hash.Count, hash.SelectMany(p => new object[] { p.Key, p.Value.nFoodID, p.Value.strDate, p.Value.strFriend, p.Value.nHelp }).ToArray());
		};
		// Three values per food: food id, mastery exp, bonus.
		m_hashHandler["foodmasteryinfo"] = f =>
		{
			Character c = _Char(f);
			return Reply(101, c.hashMastery.Count, c.hashMastery.SelectMany(p => new object[] { p.Key, p.Value, c.hashBonus.GetValueOrDefault(p.Key) }).ToArray());
		};
		m_hashHandler["foodmasterybonus"] = f => _Action(f, c => c.hashBonus[int.Parse(f["foodid"])] = int.Parse(f["bonus"]));

		// The client sends what is left of each material it used.
		m_hashHandler["maincooking"] = f => _Action(f, c =>
		{
			c.hashMainCook[int.Parse(f["itemidx"])] = new Cook { nFoodID = int.Parse(f["foodid"]), nAmount = int.Parse(f["amount"]), strDate = f["datetime"] };
			_Stuff(f, c);
		});
		m_hashHandler["maincookcomplete"] = f => _Action(f, c =>
		{
			c.hashMainCook.Remove(int.Parse(f["itemidx"]));
			// the cooked food goes onto its table: the table's amount after it
			c.hashTable[int.Parse(f["completeitemidx"])] = new TableFood { nFoodId = int.Parse(f["completeid"]), nAmount = int.Parse(f["completeamount"]) };
			c.hashMastery[int.Parse(f["foodid"])] = int.Parse(f["foodexp"]);
			c.nExp = int.Parse(f["charexp"]);
			c.nAP = int.Parse(f["action"]);
		});
		m_hashHandler["maincookdrop"] = f => _Action(f, c =>
		{
			c.hashMainCook.Remove(int.Parse(f["itemidx"]));
			c.nAP = int.Parse(f["action"]);
		});
		m_hashHandler["maincookreducetime"] = f => _Action(f, c => _ReduceTime(f, c, c.hashMainCook[int.Parse(f["itemidx"])]));

		m_hashHandler["maincooktoolupgrade"] = f => _Action(f, c =>
		{
			Upgrade upgrade = _Upgrade(c, f);
			upgrade.IsUpgrade = 1 == int.Parse(f["isupgrade"]);
			upgrade.strDate = f["datetime"];
			upgrade.nItemID = int.Parse(f["itemid"]);
		});
		m_hashHandler["maincooktoolupgradedone"] = f => _Action(f, c =>
		{
			Upgrade upgrade = _Upgrade(c, f);
			upgrade.IsUpgrade = 1 == int.Parse(f["isupgrade"]);
			upgrade.nMastery = int.Parse(f["mastery"]);
		});
		m_hashHandler["maincooktoolupgradereducetime"] = f => _Action(f, c =>
		{
			_Upgrade(c, f).strDate = f["datetime"];
			_ReduceTime(f, c, null);
		});

		m_hashHandler["subcooking"] = f => _Action(f, c =>
		{
			c.hashSubCook[int.Parse(f["objectid"])] = new Cook { nFoodID = int.Parse(f["foodid"]), strDate = f["datetime"] };
			_Stuff(f, c);
		});
		// The finished ingredient: the client sends how many it now holds.
		m_hashHandler["subcookcomplete"] = f => _Action(f, c =>
		{
			c.hashSubCook.Remove(int.Parse(f["objectid"]));
			c.hashFood[int.Parse(f["foodid"])] = int.Parse(f["amount"]);
			c.nAP = int.Parse(f["action"]);
		});
		m_hashHandler["subcookdrop"] = f => _Action(f, c =>
		{
			c.hashSubCook.Remove(int.Parse(f["objectid"]));
			c.nAP = int.Parse(f["action"]);
		});
		m_hashHandler["subcookreducetime"] = f => _Action(f, c => _ReduceTime(f, c, c.hashSubCook[int.Parse(f["objectid"])]));
	}

	static void _Stuff(Dictionary<string, string> form, Character c)
	{
		for (int i = 1; i <= 5; ++i)
		{
			if (0 != int.Parse(form["stuffid" + i]))
				c.hashFood[int.Parse(form["stuffid" + i])] = int.Parse(form["stuffcnt" + i]);
		}
	}

	/// <summary>The new finish time, and what is left of the item used for it (the cash comes with the action).</summary>
	static void _ReduceTime(Dictionary<string, string> form, Character c, Cook cook)
	{
		if (null != cook)
			cook.strDate = form["datetime"];
		if (0 != int.Parse(form["itemid"]))
			c.hashInven[int.Parse(form["itemid"])] = int.Parse(form["amount"]);
	}

	static Upgrade _Upgrade(Character c, Dictionary<string, string> form)
	{
		int nItemIndex = int.Parse(form["itemidx"]);
		if (!c.hashUpgrade.ContainsKey(nItemIndex))
			c.hashUpgrade[nItemIndex] = new Upgrade();
		return c.hashUpgrade[nItemIndex];
	}
}
