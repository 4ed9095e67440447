// Stands in for the game server's interior requests beyond buying, placing, moving and storing (in
// GameServer.cs): exchanges, tile swaps, all placement, extending the shop, selling from the
// interior inventory. Each keeps in the character what a later interiorinfo or interiorinveninfo
// must show, from the request and the tables (Item.xml for item types, Config.xml for the tiles an
// extension lays).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

public partial class GameServer
{
	Dictionary<int, int> m_hashItemType;		// item id -> nType

	void _AddInteriorHandlers()
	{
		m_hashItemType = XElement.Load(Path.Combine(m_strUpdate, "Item.xml")).Elements("Item").ToDictionary(x => (int)x.Element("dwItemID"), x => (int)x.Element("nType"));
		XElement xConfig = XElement.Load(Path.Combine(m_strUpdate, "Config.xml")).Element("Data");
		int nFloorID = (int)xConfig.Element("nExtendFloorID"), nWallID = (int)xConfig.Element("nExtendWallID");

		// A tile bought or taken from the inventory onto another tile, whose old tile goes to the
		// inventory (floors and walls carry no index of the server's: they are known by their cell).
		m_hashHandler["buyexchangeinteriorindex"] = f => _Action(f, c => _Exchange(c, f, _Tile(c, _FurnitureType(int.Parse(f["itemid"])), f["x"], f["y"]), false));
		m_hashHandler["invenexchangeinteriorindex"] = f => _Action(f, c => _Exchange(c, f, _Tile(c, _FurnitureType(int.Parse(f["itemid"])), f["x"], f["y"]), true));
		// A piece there is one of (a door, one per item type) in place of the placed one of its type.
		m_hashHandler["buyexchangeinteriorpos"] = f => _Action(f, c => _Exchange(c, f, c.listPlace.First(p => m_hashItemType[p.nId] == m_hashItemType[int.Parse(f["itemid"])]), false));
		m_hashHandler["invenexchangeinteriorpos"] = f => _Action(f, c => _Exchange(c, f, c.listPlace.First(p => m_hashItemType[p.nId] == m_hashItemType[int.Parse(f["itemid"])]), true));
		m_hashHandler["swapinterior"] = f => _Action(f, c =>
		{
			int nType = int.Parse(f["type"]);
			Place src = _Tile(c, nType, f["srcx"], f["srcy"]), dst = _Tile(c, nType, f["dstx"], f["dsty"]);
			(src.nX, src.nY, dst.nX, dst.nY) = (dst.nX, dst.nY, src.nX, src.nY);
		});
		m_hashHandler["allplacementinstore"] = f => _Action(f, c => _AllPlacement(c, f, false));
		m_hashHandler["allplacementininven"] = f => _Action(f, c => _AllPlacement(c, f, true));
		// New columns, then new rows of floor, each ended by a wall tile (PFMgrInterior.SetExtend).
		m_hashHandler["interiorextend"] = f => _Action(f, c =>
		{
			int nSizeX = int.Parse(f["presizex"]), nSizeY = int.Parse(f["presizey"]), nAddX = int.Parse(f["extendsizex"]), nAddY = int.Parse(f["extendsizey"]);
			for (int x = 0; x < nAddX; ++x)
			{
				for (int y = 0; y <= nSizeY; ++y)
					c.listPlace.Add(new Place { nId = nFloorID, nX = nSizeX + 1 + x, nY = y });
				c.listPlace.Add(new Place { nId = nWallID, nX = nSizeX + 2 + x });
			}
			for (int y = 0; y < nAddY; ++y)
			{
				for (int x = 0; x <= nSizeX + nAddX; ++x)
					c.listPlace.Add(new Place { nId = nFloorID, nX = x, nY = nSizeY + 1 + y });
				c.listPlace.Add(new Place { nId = nWallID, nY = nSizeY + 1 + y });
			}
		});

		// An item sold from the interior inventory: the amount left (used and bought: GameServerItemShop.cs).
		m_hashHandler["interiorinvensell"] = f => _Action(f, c => c.hashInven[int.Parse(f["itemid"])] = int.Parse(f["amount"]));
	}

	/// <summary>E_FURNITURE_TYPE of an item (PFMgrInterior.GetFurnitureType): floor 1, wall 2, roof 3, else 0.</summary>
	int _FurnitureType(int nId)
	{
		switch (m_hashItemType[nId])
		{
		case 3: return 1;
		case 4: return 2;
		case 10: return 3;
		}
		return 0;
	}

	Place _Tile(Character c, int nFurnitureType, string strX, string strY)
	{
		return c.listPlace.First(p => p.nX == int.Parse(strX) && p.nY == int.Parse(strY) && _FurnitureType(p.nId) == nFurnitureType);
	}

	/// <summary>
	/// The old piece goes to the inventory and the new one, bought or from the inventory, takes its
	/// place; the requests by type send index 0, and the client gives the new piece the old one's index.
	/// </summary>
	void _Exchange(Character c, Dictionary<string, string> form, Place old, bool IsInven)
	{
		Place place = _Place(form);
		if (0 == place.nItemIndex)
			place.nItemIndex = old.nItemIndex;
		c.listPlace.Remove(old);
		c.listPlace.Add(place);
		_AddInven(c, old.nId, 1);
		if (IsInven)
			_AddInven(c, place.nId, -1);
	}

	/// <summary>Every floor, wall or roof tile of the request's type becomes the item; the old ones go to the inventory, the new ones come from it first.</summary>
	void _AllPlacement(Character c, Dictionary<string, string> form, bool IsInven)
	{
		int nId = int.Parse(form["itemid"]);
		List<Place> list = c.listPlace.Where(p => _FurnitureType(p.nId) == int.Parse(form["type"]) && p.nId != nId).ToList();
		int nFromInven = IsInven ? Math.Min(list.Count, c.hashInven.GetValueOrDefault(nId)) : 0;
		foreach (Place p in list)
		{
			_AddInven(c, p.nId, 1);
			p.nId = nId;
		}
		_AddInven(c, nId, -nFromInven);
	}

	static void _AddInven(Character c, int nId, int nAmount)
	{
		c.hashInven[nId] = c.hashInven.GetValueOrDefault(nId) + nAmount;
	}
}
