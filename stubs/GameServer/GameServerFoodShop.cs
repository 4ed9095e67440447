// Stands in for the game server's ingredient shops, link-buy, vending machines and salad bars:
// what the loads foodstoreinfo, automatinfo and saladbarinfo answer, kept from the actions.
using System.Collections.Generic;
using System.Linq;

public partial class GameServer
{
	public partial class Character
	{
		// One record per shop item (objectid, itemid, state, date), vending machine (itemidx, five
		// amounts, help type, helping friend) and salad bar (itemidx, food, sold, start date, five
		// amounts, reward taken), in the order the loads answer them.
		public Dictionary<string, object[]> hashStore = new Dictionary<string, object[]>();
		public Dictionary<string, object[]> hashVM = new Dictionary<string, object[]>();
		public Dictionary<string, object[]> hashSalad = new Dictionary<string, object[]>();
	}

	void _AddFoodShopHandlers()
	{
		m_hashHandler["foodstoreinfo"] = f => _Records(_Char(f).hashStore);
		m_hashHandler["foodstoreitembuy"] = f => _Action(f, c =>
		{
			c.hashFood[int.Parse(f["itemid"])] = int.Parse(f["amount"]);
			_Store(c, f)[2] = f["state"];
		});
		m_hashHandler["foodstoreitemorder"] = f => _Action(f, c =>
		{
			object[] item = _Store(c, f);
			item[2] = f["state"];
			item[3] = f["datetime"];
			c.nAP = int.Parse(f["action"]);
		});
		m_hashHandler["foodstorereducetime"] = f => _Action(f, c =>
		{
			_Store(c, f)[3] = f["datetime"];
			if ("0" != f["invenitemid"])
				c.hashInven[int.Parse(f["invenitemid"])] = int.Parse(f["amount"]);
		});
		m_hashHandler["linkbuymaterial"] = f => _Action(f, c => c.hashFood[int.Parse(f["foodid"])] = int.Parse(f["amount"]));

		m_hashHandler["automatinfo"] = f => _Records(_Char(f).hashVM);
		m_hashHandler["automatfillup"] = f => _Action(f, c => _FillUp(c, _VM(c, f), 1, f));
		m_hashHandler["automatsale"] = f => _Action(f, c => _Set(_VM(c, f), 1, f, "amount"));

		m_hashHandler["saladbarinfo"] = f => _Records(_Char(f).hashSalad);
		m_hashHandler["saladbarbegin"] = f => _Action(f, c =>
		{
			object[] salad = _Salad(c, f);
			salad[1] = f["foodid"];
			salad[3] = f["datetime"];
		});
		m_hashHandler["saladbarfillup"] = f => _Action(f, c => _FillUp(c, _Salad(c, f), 4, f));
		m_hashHandler["saladbarsale"] = f => _Action(f, c =>
		{
			object[] salad = _Salad(c, f);
			salad[2] = f["amount"];
			_Set(salad, 4, f, "materialamount");
		});
		m_hashHandler["saladbarreward"] = f => _Action(f, c => _Salad(c, f)[9] = f["reward"]);
		m_hashHandler["saladbarinit"] = f => _Action(f, c =>
		{
			object[] salad = _Salad(c, f);
			salad[1] = f["foodid"];
			salad[2] = 0;
			_Set(salad, 4, null, null);
			salad[9] = f["reward"];
		});
	}

	static string _Records(Dictionary<string, object[]> hash)
	{
		return Reply(101, hash.Count, hash.Values.SelectMany(v => v).ToArray());
	}

	static object[] _Store(Character c, Dictionary<string, string> form)
	{
		string strKey = form["objectid"] + "/" + form["itemid"];
		return c.hashStore.TryGetValue(strKey, out object[] item) ? item : c.hashStore[strKey] = new object[] { form["objectid"], form["itemid"], 0, "null" };
	}

	static object[] _VM(Character c, Dictionary<string, string> form)
	{
		string strKey = form["itemidx"];
		return c.hashVM.TryGetValue(strKey, out object[] vm) ? vm : c.hashVM[strKey] = new object[] { strKey, 0, 0, 0, 0, 0, 0, "0" };
	}

	static object[] _Salad(Character c, Dictionary<string, string> form)
	{
		string strKey = form["itemidx"];
		return c.hashSalad.TryGetValue(strKey, out object[] salad) ? salad : c.hashSalad[strKey] = new object[] { strKey, 0, 0, "null", 0, 0, 0, 0, 0, 0 };
	}

	/// <summary>The five amounts from the form fields strName1..5 (all 0 without a form), from nFirst on.</summary>
	static void _Set(object[] record, int nFirst, Dictionary<string, string> form, string strName)
	{
		for (int i = 0; i < 5; ++i)
			record[nFirst + i] = null == form ? "0" : form[strName + (i + 1)];
	}

	/// <summary>A fill-up: the machine's five amounts, and what is left of the material in stock.</summary>
	static void _FillUp(Character c, object[] record, int nFirst, Dictionary<string, string> form)
	{
		_Set(record, nFirst, form, "amount");
		c.hashFood[int.Parse(form["invenitemid"])] = int.Parse(form["invenamount"]);
	}
}
