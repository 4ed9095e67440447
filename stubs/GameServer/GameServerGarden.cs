// Stands in for the game server's garden, water tank and freezer: the crops of the second-floor plant
// pots, the social point (a water tank reward) and the food inventory's dropped items and amount
// raise, kept in memory with the character. The period items (the water tank's gauge) are the item
// shop's (GameServerItemShop.cs).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

public partial class GameServer
{
	// Where the pots stand (as Resources/Object/Object2st.prefab has them).
	const float POT_X = -190, POT_Y = -120, POT_STEP_X = 250, POT_STEP_Y = 170;

	public class Crop : Helped { public int nPot, nPos, nPlantID, nState; public string strDate; }

	public partial class Character
	{
		public int nIncAmount;
		public List<Crop> listCrop = new List<Crop>();
	}

	void _AddGardenHandlers()
	{
		// Seven values per crop: pot, pos, plant id, state, date, help type, helping friend.
		m_hashHandler["cropsinfo"] = f =>
		{
			List<Crop> list = _Char(f).listCrop;
			return Reply(101, list.Count, list.SelectMany(p => new object[] { p.nPot, p.nPos, p.nPlantID, p.nState, p.strDate, p.nHelp, p.strFriend }).ToArray());
		};
		m_hashHandler["cropplant"] = f => _Action(f, c =>
		{
			Crop crop = _Crop(c, int.Parse(f["plantpotid"]), int.Parse(f["pos"]));
			crop.nPlantID = int.Parse(f["plantid"]);
			crop.nState = int.Parse(f["state"]);
			crop.strDate = f["datetime"];
		});
		m_hashHandler["cropcare"] = f => _Action(f, c =>
		{
			Crop crop = _Crop(c, int.Parse(f["plantpotid"]), int.Parse(f["pos"]));
			crop.nState = int.Parse(f["state"]);
			crop.strDate = f["datetime"];
			c.nAP = int.Parse(f["actionpoint"]);
		});
		m_hashHandler["cropreducetime"] = f => _Action(f, c =>
		{
			_Crop(c, int.Parse(f["plantpotid"]), int.Parse(f["pos"])).strDate = f["datetime"];
			if ("0" != f["itemid"])
				c.hashInven[int.Parse(f["itemid"])] = int.Parse(f["amount"]);
		});
		// data: {"id":[pot..],"pos":[pos..]} and for a harvest also "food"/"amount", the totals in stock.
		m_hashHandler["cropharvest"] = m_hashHandler["cropdrop"] = f => _Action(f, c => _Crops(c, f, true));
		m_hashHandler["croprecycle"] = f => _Action(f, c => _Crops(c, f, false));

		m_hashHandler["socialpointupdate"] = f => _Action(f, c => { });		// the total social points: _Action keeps them

		// The freezer: a dropped material leaves the stock; the amount raise is kept for charinfo.
		m_hashHandler["foodinvenitemdrop"] = f => _Action(f, c => c.hashFood.Remove(int.Parse(f["itemid"])));
		m_hashHandler["foodinvenincamount"] = f => _Action(f, c => c.nIncAmount = int.Parse(f["incamount"]));
	}

	static Crop _Crop(Character c, int nPot, int nPos)
	{
		Crop crop = c.listCrop.FirstOrDefault(p => p.nPot == nPot && p.nPos == nPos);
		if (null == crop)
			c.listCrop.Add(crop = new Crop { nPot = nPot, nPos = nPos });
		return crop;
	}

	/// <summary>The crops a harvest, drop or recycle names get its date (and state); harvested food gets its new total.</summary>
	static void _Crops(Character c, Dictionary<string, string> form, bool IsState)
	{
		JsonElement data = JsonDocument.Parse(form["data"]).RootElement;
		int[] ids = data.GetProperty("id").EnumerateArray().Select(e => e.GetInt32()).ToArray();
		int[] pos = data.GetProperty("pos").EnumerateArray().Select(e => e.GetInt32()).ToArray();
		for (int i = 0; i < ids.Length; ++i)
		{
			Crop crop = _Crop(c, ids[i], pos[i]);
			crop.strDate = form["datetime"];
			if (IsState)
				crop.nState = int.Parse(form["state"]);
		}
		if (data.TryGetProperty("food", out JsonElement food))
		{
			int[] amounts = data.GetProperty("amount").EnumerateArray().Select(e => e.GetInt32()).ToArray();
			int n = 0;
			foreach (JsonElement e in food.EnumerateArray())
				c.hashFood[e.GetInt32()] = amounts[n++];
		}
	}

	/// <summary>
	/// The garden's plant pots (an item of type 14): six pot images named by column and row (x_0_0 ..
	/// x_2_1, PFMgrPlant.GetName2Sel) where Object/Object2st has the pots' crop units.
	/// </summary>
	static byte[] _PotsPrefab(int nId)
	{
		// The root holds no image (E_TYPE.GameObject), so the pots keep their own scale.
		MemoryStream ms = new MemoryStream();
		BinaryWriter bw = new BinaryWriter(ms);
		bw.Write(-1);
		bw.Write(Encoding.UTF8.GetByteCount(nId.ToString()));
		bw.Write(Encoding.UTF8.GetBytes(nId.ToString()));
		bw.Write(0);
		foreach (float f in new float[] { 0, 0, 0, 0, 0, 0, 1, 1, 1 })
			bw.Write(f);
		bw.Write(4);
		bw.Write(6);
		IEnumerable<byte> data = ms.ToArray();
		for (int i = 0; i < 6; ++i)
			data = data.Concat(_Prefab("Pot_" + i % 3 + "_" + i / 3, 3, nId + "_0_0", "", 0, POT_X + i % 3 * POT_STEP_X, POT_Y - i / 3 * POT_STEP_Y));
		return data.ToArray();
	}
}
