// Stands in for the game server's serving side: the food on the serving tables (foodinfo) and what
// cooking, sales, quick sales, clearing and the delivery truck change, and the money and AP they carry.
using System.Collections.Generic;
using System.Linq;

public partial class GameServer
{
	public class TableFood { public int nFoodId, nAmount; }
	public partial class Character
	{
		public Dictionary<int, TableFood> hashTable = new Dictionary<int, TableFood>();	// by the table's item index
	}

	void _AddServeHandlers()
	{
		// Three values per table: item index, food id, amount.
		m_hashHandler["foodinfo"] = f =>
		{
			Dictionary<int, TableFood> hash = _Char(f).hashTable;
			return Reply(101, hash.Count, hash.SelectMany(p => new object[] { p.Key, p.Value.nFoodId, p.Value.nAmount }).ToArray());
		};
		// A sale sends what stays on the table; a quick sale and clearing empty it.
		m_hashHandler["foodsale"] = f => _Action(f, c => c.hashTable[int.Parse(f["itemidx"])].nAmount = int.Parse(f["amount"]));
		m_hashHandler["foodwholesale"] = m_hashHandler["fooddrop"] = f => _Action(f, c => c.hashTable.Remove(int.Parse(f["itemidx"])));
		// The truck takes up to nine from a table for an action point.
		m_hashHandler["delivery"] = f => _Action(f, c =>
		{
			c.nAP = int.Parse(f["action"]);
			c.hashTable[int.Parse(f["itemidx"])].nAmount = int.Parse(f["amount"]);
		});
	}
}
