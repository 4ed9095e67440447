// Edit mode and the interior inventory, played through the host's commands against the server stand-in.
using System;
using UnityEngine;
using Xunit;

[Collection("Player")]
public class InteriorTests
{
	const string SHOP = "[UI]/DlgItemShop/List1F/Grid/";

	static void Run(params string[] lines)
	{
		foreach (string line in lines)
			Play.Run(line);
	}

	static S_Place Place(int nItemIndex)
	{
		S_Place stPlace;
		Assert.True(PFMgr.Inst.m_Interior.GetPlaceData(nItemIndex, out stPlace), "piece " + nItemIndex);
		return stPlace;
	}

	static int Inven(int nItemID)
	{
		return PFMgr.Inst.m_Interior.FindInvenItemAmount(nItemID);
	}

	/// <summary>
	/// The job: a hold on the table opens edit mode with it selected; it is moved, the chair turned, a
	/// second table bought and stored, the shop extended from the item shop (the level too low: for
	/// cash), another door bought in place of the placed one; after leaving and signing in again the
	/// server's loads show each change.
	/// </summary>
	[Fact]
	public void EditedShopStandsAfterReentry()
	{
		Play.EnterShop("interior" + DateTime.Now.Ticks);
		int nMoney = PFMgr.Inst.m_User.money, nCash = PFMgr.Inst.m_User.cash;
		Play.Run("hold [Map]/Furniture/2000_4_4 1.5");
		Assert.True(Play.Active("[UI]/DlgEditMode") && Play.Active("[UI]/DlgEditFurniture"), "edit mode");
		Run("drag [Map]/Furniture/2000_4_4 [Map]/Floor/3000_5_5", "tap [UI]/DlgEditFurniture/BtnOk",
			"tap [Map]/Furniture/1000_3_4", "tap [UI]/DlgEditFurniture/BtnRotate", "tap [UI]/DlgEditFurniture/BtnOk",
			"tap [Map]/Furniture/2000_4_4", "tap [UI]/DlgEditFurniture/BtnBuy", "tap [UI]/DlgEditFurnitureBuy/BtnOk", "tap [UI]/DlgEditFurnitureBuy/BtnCancel");
		Assert.Equal(nMoney - 150, PFMgr.Inst.m_User.money);
		Run("tap [Map]/Furniture/2000_3_3", "tap [UI]/DlgEditFurniture/BtnStore");
		Assert.True(Play.Frames(() => 1 == Inven(2000), 5f), "stored");

		S_ItemXML stItem;
		PFXmlMgr.Inst.m_xmlItem.GetItem(110000, out stItem);
		Run("tap [UI]/DlgEditMode/BtnShop", "tap [UI]/DlgItemShop/Tab1F/4", "tap " + SHOP + "110000/BG", "tap " + SHOP + "110000/BtnBuy", "tap [UI]/DlgPopupItemBuyExtend/BtnYes");
		Assert.Equal(8f, EVDAZOMap.Inst.size.x);
		// A door of another kind bought from the shop takes the placed door's place, which is stored.
		Run("tap [UI]/DlgEditMode/BtnShop", "tap [UI]/DlgItemShop/Tab1F/2", "tap [UI]/DlgItemShop/Sub2/2", "tap " + SHOP + "5010/BG", "tap " + SHOP + "5010/BtnBuy", "tap [UI]/DlgEditFurnitureBuy/BtnOk");

		Assert.Empty(Player.Errors);

		Play.ReEnterShop();
		Assert.True(5 == Place(2).nX && 5 == Place(2).nY, "table moved");
		Assert.Equal(1, Place(3).nDir);
		Assert.Equal(1, Inven(2000));
		Assert.Equal(5010, Place(1).nId);
		Assert.Equal(1, Inven(5000));
		Assert.Equal(nMoney - 150 - 300, PFMgr.Inst.m_User.money);
		Assert.Equal(nCash - PFConfig.GetBuyMoney2Cash(stItem.nPrice), PFMgr.Inst.m_User.cash);
		Assert.True(8f == EVDAZOMap.Inst.size.x && 8f == EVDAZOMap.Inst.size.y, "extended");
		Assert.Empty(Player.Errors);
	}

	/// <summary>
	/// From the interior inventory: a floor tile laid in place of another, swapped by a drag in tile
	/// mode, then laid on every tile (the inventory first, the rest bought); an item used (action
	/// points) and one sold. The server keeps the tiles, the inventory and the points.
	/// </summary>
	[Fact]
	public void InventoryTilesAndItemsStandAfterReentry()
	{
		Play.EnterShop("inventory" + DateTime.Now.Ticks);
		int nMoney = PFMgr.Inst.m_User.money, nAP = PFMgr.Inst.m_User.ap;
		Run("tap [UI]/DlgMainUI/BtnMenu", "tap [UI]/DlgMainUI/Menu/BtnInven",
			"tap [UI]/DlgInteriorInventory/List/Grid1F/3010/BG", "tap [UI]/DlgInteriorInventory/List/Grid1F/3010/DlgPopupInteriorInventory/BtnPut");
		Assert.True(Play.Active("[UI]/DlgEditTileBuy"), "tile placement");
		// The new tile starts on cell 3,3; dropped on the chair's cell, it takes that tile's place.
		Run("drag [Map]/Floor/3000_3_3 [Map]/Furniture/1000_3_4", "tap [UI]/DlgEditTileBuy/BtnOk", "tap [UI]/DlgEditTileBuy/BtnCancel");
		Assert.Equal(3, Inven(3010));
		Run("tap [Map]/Floor/3000_7_7", "drag [Map]/Floor/3000_7_7 [Map]/Furniture/1000_3_4");
		S_Place stSwap;
		Assert.True(PFMgr.Inst.m_Interior.GetPlaceData(EVDAZOMap.Inst.floor[EVDAZOIsoMetric.GetSel2TileIdx(7, 7, PFConfig.MAX_MAP_WIDTH)].index, out stSwap) && 3010 == stSwap.nId, "swapped");

		Run("tap [UI]/DlgEditMode/BtnInven", "tap [UI]/DlgInteriorInventory/List/Grid1F/3010/BG",
			"tap [UI]/DlgInteriorInventory/List/Grid1F/3010/DlgPopupInteriorInventory/BtnPut", "tap [UI]/DlgEditTileBuy/BtnAll");
		Assert.Contains("600", HostCommands.Show());
		Run("tap [UI]/DlgPopupAllPlacement/BtnYes");
		Assert.Equal(nMoney - 600, PFMgr.Inst.m_User.money);

		Run("tap [UI]/DlgEditMode/BtnInven", "tap [UI]/DlgInteriorInventory/Tabs/TabItem",
			"tap [UI]/DlgInteriorInventory/List/GridItem/400100/BG", "tap [UI]/DlgInteriorInventory/List/GridItem/400100/DlgPopupInteriorInventory/BtnPut",
			"tap [UI]/DlgPopupUseItem/BtnYes", "tap [UI]/DlgInteriorInventory/List/GridItem/400100/DlgPopupInteriorInventory/BtnSell",
			"tap [UI]/DlgPopupInvenBuy/BtnSell", "tap [UI]/DlgPopupCashNotice/BtnConfirm");
		Assert.Equal(nAP + 10, PFMgr.Inst.m_User.ap);
		Assert.Empty(Player.Errors);

		Play.ReEnterShop();
		foreach (S_Place stPlace in PFMgr.Inst.m_Interior.GetPlaceList(E_PLACEMENT_TYPE.Tile))
			if (E_FURNITURE_TYPE.Floor == stPlace.eType)
				Assert.Equal(3010, stPlace.nId);
		Assert.Equal(64, Inven(3000));
		Assert.Equal(0, Inven(400100));
		Assert.Equal(nMoney - 600 + PFConfig.GetSellItemPrice(100), PFMgr.Inst.m_User.money);
		Assert.Equal(nAP + 10, PFMgr.Inst.m_User.ap);
	}

	/// <summary>
	/// What the code refuses, with the game's own message: a piece dropped on another keeps its place
	/// (OK disabled), a second one-of-a-kind door like the placed one, a purchase beyond the money, an
	/// item that cannot be sold.
	/// </summary>
	[Fact]
	public void RefusedEditsKeepTheShop()
	{
		Play.EnterShop("refused" + DateTime.Now.Ticks);
		Run("hold [Map]/Furniture/2000_4_4 1.5", "drag [Map]/Furniture/2000_4_4 [Map]/Furniture/1000_3_4");
		Assert.True(GameObject.Find("[UI]/DlgEditFurniture/BtnOk").GetComponent<QUADELORButton>().disable, "OK disabled");
		Run("tap [UI]/DlgEditFurniture/BtnOk", "tap [UI]/DlgEditFurniture/BtnCancel");
		Assert.True(4 == Place(2).nX && 4 == Place(2).nY, "table kept");

		Run("tap [UI]/DlgEditMode/BtnInven", "tap [UI]/DlgInteriorInventory/List/Grid1F/5010/BG",
			"tap [UI]/DlgInteriorInventory/List/Grid1F/5010/DlgPopupInteriorInventory/BtnPut", "tap [UI]/DlgEditFurnitureBuy/BtnOk",
			"tap [Map]/DoorBG/5010_0_2", "tap [UI]/DlgEditFurniture/BtnBuy", "tap [UI]/DlgEditFurnitureBuy/BtnOk");
		Play.CloseSocialMessage("TEXT_POPUP_PLACEMENT_SAME");
		Run("tap [UI]/DlgEditFurnitureBuy/BtnCancel");
		Assert.Equal(5010, Place(1).nId);

		Run("tap [UI]/DlgEditMode/BtnInven", "tap [UI]/DlgInteriorInventory/List/Grid1F/5000/BG",
			"tap [UI]/DlgInteriorInventory/List/Grid1F/5000/DlgPopupInteriorInventory/BtnSell");
		Play.CloseMessage("TEXT_NOT_ENABLE_SELL");
		Assert.Equal(1, Inven(5000));

		// Tables of 150 bought one after another until the money runs out.
		Run("tap [UI]/DlgInteriorInventory/BtnClose", "tap [Map]/Furniture/2000_4_4", "tap [UI]/DlgEditFurniture/BtnBuy");
		int nBought = PFMgr.Inst.m_User.money / 150, nObjects = PFMgr.Inst.m_Interior.GetPlaceList(E_PLACEMENT_TYPE.Object).Count;
		for (int i = 0; i <= nBought; ++i)
			Play.Run("tap [UI]/DlgEditFurnitureBuy/BtnOk");
		Assert.Contains((150 - PFMgr.Inst.m_User.money) + PFXmlMgr.Inst.m_xmlText.GetText("TEXT_POPUP_LACK_MONEY"), HostCommands.Show());
		Assert.Equal(nObjects + nBought, PFMgr.Inst.m_Interior.GetPlaceList(E_PLACEMENT_TYPE.Object).Count);
		Assert.Empty(Player.Errors);
	}
}
