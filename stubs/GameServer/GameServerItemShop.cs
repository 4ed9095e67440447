// Stands in for the game server's item shop, purchases and time-limited items: what the shop's items
// add to the interior inventory, the money and cash totals after a purchase, the orders UC's platform
// reports paid or failed and the charge the game asks for with one, the period items (a use type's
// end time and values) and the period interiors (an interior item with an end time, stored or on a
// placed item), kept in memory with the character.
using System.Collections.Generic;
using System.Linq;

public partial class GameServer
{
	public class PeriodItem { public int nType, nValue1, nValue2; public string strDate; }
	public class PeriodInterior { public string strIndex, strDate; public int nItemID, nPlaceIndex; }

	// UC order id -> the status UC's platform reported for it ("S" paid, "F" failed).
	readonly Dictionary<string, string> m_hashOrder = new Dictionary<string, string>();

	public partial class Character
	{
		public List<PeriodItem> listPeriod = new List<PeriodItem>();
		public List<PeriodInterior> listPeriodInterior = new List<PeriodInterior>();
	}

	/// <summary>The character of this index, as the server holds it.</summary>
	public Character Char(string strCharIdx)
	{
		return m_hashChar[strCharIdx];
	}

	void _AddItemShopHandlers()
	{
		// An item bought into (or used from) the interior inventory: the new amount it holds.
		m_hashHandler["interiorinvenItembuy"] = f => _Action(f, c => c.hashInven[int.Parse(f["itemid"])] = int.Parse(f["amount"]));
		m_hashHandler["interiorinvenupdate"] = f => _Action(f, c => c.hashInven[int.Parse(f["itemid"])] = int.Parse(f["amount"]));
		m_hashHandler["actionpoint"] = f => _Action(f, c => c.nAP = int.Parse(f["point"]));
		m_hashHandler["foodinvenslotextend"] = f => _Action(f, c => c.nSlots = int.Parse(f["slot"]));
		m_hashHandler["moneyupdate"] = f => _Action(f, c => { });
		// UC's platform reports an order (server to server); the game's charge for it (ucinapp, with the
		// totals after it) is granted once for an order reported paid, else it is the pay-cancel answer.
		m_hashHandler["ucinappcb"] = f =>
		{
			m_hashOrder[f["orderId"]] = f["orderStatus"];
			return "SUCCESS";
		};
		m_hashHandler["ucinapp"] = f => m_hashOrder.Remove(f["orderid"], out string strStatus) && "S" == strStatus ? _Action(f, c => { }) : Reply(999);

		// Four values per period item: use type, end time, value1, value2.
		m_hashHandler["perioditeminfo"] = f =>
		{
			List<PeriodItem> list = _Char(f).listPeriod;
			return Reply(101, list.Count, list.SelectMany(p => new object[] { p.nType, p.strDate, p.nValue1, p.nValue2 }).ToArray());
		};
		m_hashHandler["perioditemupdate"] = f => _Action(f, c =>
		{
			PeriodItem item = c.listPeriod.FirstOrDefault(p => p.nType == int.Parse(f["type"]));
			if (null == item)
				c.listPeriod.Add(item = new PeriodItem { nType = int.Parse(f["type"]) });
			item.strDate = f["datetime"];
			item.nValue1 = int.Parse(f["value1"]);
			item.nValue2 = int.Parse(f["value2"]);
		});
		m_hashHandler["perioditemdelete"] = f => _Action(f, c => c.listPeriod.RemoveAll(p => p.nType == int.Parse(f["type"])));

		// Four values per period interior: index, item id, the placed item's index (0 stored), end time.
		m_hashHandler["periodinteriorinfo"] = f =>
		{
			List<PeriodInterior> list = _Char(f).listPeriodInterior;
			return Reply(101, list.Count, list.SelectMany(p => new object[] { p.strIndex, p.nItemID, p.nPlaceIndex, p.strDate }).ToArray());
		};
		// A stored period interior is placed, and a placed one goes back to storage and its place is cleared.
		m_hashHandler["movetofieldperiod"] = f => _Action(f, c =>
		{
			c.listPeriodInterior.First(p => p.strIndex == f["index"]).nPlaceIndex = int.Parse(f["itemidx"]);
			c.listPlace.Add(_Place(f));
		});
		m_hashHandler["moveperiodinterior"] = f => _Action(f, c =>
		{
			c.listPeriodInterior.First(p => p.strIndex == f["index"]).nPlaceIndex = 0;
			c.listPlace.RemoveAll(p => p.nItemIndex == int.Parse(f["itemidx"]));
		});
		m_hashHandler["deleteperiodinterior"] = f => _Action(f, c => c.listPeriodInterior.RemoveAll(p => p.strIndex == f["index"]));
	}
}
