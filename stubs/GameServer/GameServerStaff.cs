// Stands in for the game server: staff (hire and its refresh time), trades with passers-by, and the
// food a chef's skill takes from an oven.
using System.Collections.Generic;

public partial class GameServer
{
	public partial class Character
	{
		public string strEmployDate = "null";	// when the staff list may next be refreshed, less two hours
	}

	void _AddStaffHandlers()
	{
		// A hire takes the place of the worker of that type, or joins the staff.
		m_hashHandler["npcemployment"] = f => _Action(f, c =>
		{
			Worker w = new Worker { nType = int.Parse(f["type"]), nGrade = int.Parse(f["grade"]), nColor = int.Parse(f["color"]), nGender = int.Parse(f["gender"]), nMastery = int.Parse(f["mastery"]) };
			for (int i = 0; i < w.nSkills.Length; ++i)
				w.nSkills[i] = int.Parse(f["skill" + (i + 1)]);
			int nSel = c.listWorker.FindIndex(x => x.nType == w.nType);
			if (0 > nSel)
				c.listWorker.Add(w);
			else
				c.listWorker[nSel] = w;
		});
		m_hashHandler["npcemploymentupdatetime"] = f => _Action(f, c => c.strEmployDate = f["datetime"]);
		// The time is cut with a reduce-time item (amount is what is left of it) or with cash.
		m_hashHandler["npcemploymentreducetime"] = f => _Action(f, c =>
		{
			c.strEmployDate = f["datetime"];
			if ("0" != f["itemid"])
				c.hashInven[int.Parse(f["itemid"])] = int.Parse(f["amount"]);
		});
		// The player gives amount1 of material 1 for amount2 of material 2, or for money.
		m_hashHandler["npctradematerial"] = f => _Action(f, c =>
		{
			int nID1 = int.Parse(f["materialid1"]), nID2 = int.Parse(f["materialid2"]);
			c.hashFood[nID1] = c.hashFood.GetValueOrDefault(nID1) - int.Parse(f["amount1"]);
			if (0 != nID2)
				c.hashFood[nID2] = c.hashFood.GetValueOrDefault(nID2) + int.Parse(f["amount2"]);
			c.nAP = int.Parse(f["actionpoint"]);
		});
		// A chef's skill hands food of the other oven to a guest: what that oven holds now.
		m_hashHandler["maincookamount"] = f => _Action(f, c => c.hashMainCook[int.Parse(f["itemidx"])].nAmount = int.Parse(f["amount"]));
	}
}
