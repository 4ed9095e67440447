// Stands in for the game server's quests, rewards, achievements, daily quests, level and action
// points: what the client sends is kept on the character, and the login loads answer from it.
using System.Collections.Generic;
using System.Linq;

public partial class GameServer
{
	public partial class Character
	{
		public int nExp, nSP;
		public Dictionary<int, int[]> hashQuest = new Dictionary<int, int[]>();			// accepted quest: its two counts
		public List<int> listQuestComplete = new List<int>();
		public int[][] arrayDaily = { new int[4], new int[4], new int[4] };				// quest id, two counts, complete
		public Dictionary<int, int[]> hashAchieve = new Dictionary<int, int[]>();		// achievement: value, reward taken
	}

	static readonly string[] g_strDaily = { "first", "second", "third" };

	void _AddQuestHandlers()
	{
		// Three values per accepted quest: id and its two counts; one per completed quest.
		m_hashHandler["progressquestinfo"] = f =>
		{
			Dictionary<int, int[]> hash = _Char(f).hashQuest;
			return Reply(101, hash.Count, hash.SelectMany(p => new object[] { p.Key, p.Value[0], p.Value[1] }).ToArray());
		};
		m_hashHandler["completequestinfo"] = f =>
		{
			List<int> list = _Char(f).listQuestComplete;
			return Reply(101, list.Count, list.Cast<object>().ToArray());
		};
		// Accepting sends the counts 0, 0; a count that moves sends them again.
		m_hashHandler["questcollect"] = f => _Action(f, c => c.hashQuest[_Int(f, "questid")] = new[] { _Int(f, "collect1"), _Int(f, "collect2") });
		m_hashHandler["questcompletecash"] = m_hashHandler["questcollect"];		// the counts as reached, and the cash left
		m_hashHandler["questcomplete"] = f => _Action(f, c =>
		{
			c.hashQuest.Remove(_Int(f, "questid"));
			c.listQuestComplete.Add(_Int(f, "questid"));
			_Reward(c, f);
		});
		m_hashHandler["rewarditem2"] = f => _Action(f, c => _Reward(c, f));

		// Always three daily quests of four values (PFWebRecvQueue.DailyQuestInfoSuccess).
		m_hashHandler["dailyquestinfo"] = f => Reply(101, 0, _Char(f).arrayDaily.SelectMany(a => a.Cast<object>()).ToArray());
		m_hashHandler["dailyquestupdate"] = m_hashHandler["dailyquestcompletecash"] = f => _Action(f, c => _DailyCounts(c, f));
		m_hashHandler["dailyquestcomplete"] = f => _Action(f, c =>
		{
			for (int i = 0; i < 3; ++i)
				c.arrayDaily[i][3] = _Int(f, g_strDaily[i] + "dailyquestcomplete");
			_Reward(c, f);
		});

		// Three values per achievement: id, value, reward taken.
		m_hashHandler["achievementinfo"] = f =>
		{
			Dictionary<int, int[]> hash = _Char(f).hashAchieve;
			return Reply(101, hash.Count, hash.SelectMany(p => new object[] { p.Key, p.Value[0], p.Value[1] }).ToArray());
		};
		m_hashHandler["achievementupdate"] = f => _Action(f, c => c.hashAchieve[_Int(f, "achieveid")] = new[] { _Int(f, "value"), _Int(f, "reward") });
		// Item rewards send the new amount held.
		m_hashHandler["rewarditemachievement"] = f => _Action(f, c =>
		{
			c.hashAchieve[_Int(f, "achieveid")][1] = 1;
			_Reward(c, f);
			if (0 != _Int(f, "iteminterior"))
				c.hashInven[_Int(f, "iteminterior")] = _Int(f, "iteminterioramount");
			if (0 != _Int(f, "itemmaterial"))
				c.hashFood[_Int(f, "itemmaterial")] = _Int(f, "itemmaterialamount");
		});

		m_hashHandler["levelup"] = f => _Action(f, c =>
		{
			c.nExp = _Int(f, "exp");
			c.nAP = _Int(f, "action");
		});
	}

	static int _Int(Dictionary<string, string> form, string strKey)
	{
		return int.Parse(form[strKey]);
	}

	/// <summary>A reward sends the totals after it: exp and action points (money, cash and social points go through _Action).</summary>
	static void _Reward(Character c, Dictionary<string, string> form)
	{
		c.nExp = _Int(form, "exp");
		c.nAP = _Int(form, "action");
	}

	/// <summary>The daily quests' counts; the name of the first quest's second count is as the client spells it.</summary>
	static void _DailyCounts(Character c, Dictionary<string, string> form)
	{
		for (int i = 0; i < 3; ++i)
		{
			c.arrayDaily[i][1] = _Int(form, g_strDaily[i] + "collect1");
			c.arrayDaily[i][2] = _Int(form, 0 == i ? "firstfcollect2" : g_strDaily[i] + "collect2");
		}
	}
}
