// The second-floor garden, the water tank and the freezer, played through the host's taps against the server stand-in.
extern alias server;
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using GameServer = server::GameServer;

[Collection("Player")]
public class GardenTests
{
	const int TOMATO_SEED = 15000, TOMATO = 101;

	/// <summary>A crop as the server keeps it: pot, unit, state, and its time this many seconds from now.</summary>
	static void Crop(int nPot, int nPos, E_PLANT_STATE eState, int nSeconds)
	{
		Play.Kept.listCrop.Add(new GameServer.Crop { nPot = nPot, nPos = nPos, nPlantID = TOMATO_SEED, nState = (int)eState, strDate = DateTime.UtcNow.AddSeconds(nSeconds).ToString("yyyy-MM-dd HH:mm:ss") });
	}

	static GameServer.Crop ServerCrop(int nPot, int nPos)
	{
		return Play.Kept.listCrop.Find(c => c.nPot == nPot && c.nPos == nPos);
	}

	/// <summary>Leaves the shop and loads it again from the server (the game's own way home), then shows the garden.</summary>
	static void Reenter()
	{
		PFMgr.Inst.ChangeView("SceneWebLoading", false);
		Assert.True(Play.Frames(() => Application.loadedLevelName == "SceneInterior" && PFMgr.Inst.enabled && !SIX.QUADELORMgr.Inst.load, 60f), "shop again");
		Play.Run("tap [UI]/DlgMainUI/BtnChange");
		Play.Frames(() => false, 1.5f);
	}

	[Fact]
	public void PlantCareHarvestAndReduceTimeStandAfterReentering()
	{
		Play.EnterShop("garden" + DateTime.Now.Ticks);
		Crop(60, 0, E_PLANT_STATE.Sprout, -40);		// sprouted: needs water
		Crop(60, 1, E_PLANT_STATE.Grow, -10);		// grown: ready to harvest
		Crop(61, 0, E_PLANT_STATE.Sprout, 25);		// still sprouting
		Reenter();
		Assert.Contains("LabelLevel: 5", HostCommands.Show().Split("DlgPlantLock_62")[1]);		// a pot above the cooking level is locked

		Play.Run("tap [UI]/DlgPlantState_60_0");
		Assert.True(Play.Frames(() => (int)E_PLANT_STATE.Grow == ServerCrop(60, 0).nState, 5f), "cropcare");

		Play.Run("tap [UI]/DlgPlantState_60_1");
		Assert.True(Play.Active("[UI]/DlgPopupPlantHarvest"));
		Play.Run("tap [UI]/DlgPopupPlantHarvest/BtnHarvest");
		Assert.True(Play.Frames(() => 8 == Play.Kept.hashFood.GetValueOrDefault(TOMATO), 5f), "cropharvest puts the harvest into stock");
		Assert.Equal((int)E_PLANT_STATE.Sprout, ServerCrop(60, 1).nState);

		Play.Run("tap [UI]/DlgPlantProgress_61_0");
		Play.Run("tap [UI]/DlgPopupFoodState/BtnQuick");
		Assert.True(Play.Frames(() => 9 == Play.Kept.nCash, 5f), "cropreducetime pays cash");

		// A seed bought on the shop's plant tab goes into the next empty unit through the plant edit view.
		int nMoney = Play.Kept.nMoney;
		foreach (string strPath in new[] { "DlgMainUI/BtnShop", "DlgItemShop/Tab2F/3", "DlgItemShop/List2F/Grid/15000/BG", "DlgItemShop/List2F/Grid/15000/BtnBuy", "DlgEditPlantBuy/BtnOk" })
			Play.Run("tap [UI]/" + strPath);
		Assert.True(Play.Frames(() => TOMATO_SEED == ServerCrop(60, 2)?.nPlantID && nMoney - 10 == Play.Kept.nMoney, 5f), "cropplant");

		Reenter();
		Assert.Equal(8, PFMgr.Inst.m_FoodInven.FindItemAmount(TOMATO));
		Assert.Equal(E_PLANT_STATE.Grow, PFMgr.Inst.m_Plant.Find(60, 0).eState);
		Assert.Equal(E_PLANT_STATE.NeedWater, PFMgr.Inst.m_Plant.Find(61, 0).objectPlantUnit.state);
		Assert.Equal(TOMATO_SEED, PFMgr.Inst.m_Plant.Find(60, 2).nID);
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void FreezerDropExtendAndRaiseWantCash()
	{
		Play.EnterShop("freezer" + DateTime.Now.Ticks);
		Play.Run("tap [UI]/DlgInventory/Popup/BtnBG");

		// Too little cash for the amount raise: the game's message, nothing sent.
		Play.Run("tap [UI]/DlgInventory/Popup/BtnIncAmount");
		Play.Run("tap [UI]/DlgPopupFoodInvenIncAmount/BtnYes");
		Assert.Contains("40" + PFXmlMgr.Inst.m_xmlText.GetText("TEXT_POPUP_LACK_CASH"), HostCommands.Show());
		Play.Run("tap [UI]/DlgPopupSocialShopMsgOK/OK/BtnOK");
		Play.Run("tap [UI]/DlgPopupFoodInvenIncAmount/BtnNo");
		Assert.Equal(0, Play.Kept.nIncAmount);

		// Three more slots for the starter's cash.
		Play.Run("tap [UI]/DlgInventory/Popup/Overlap2");
		Play.Run("tap [UI]/DlgPopupAddInven/BtnOpen");
		Play.Run("tap [UI]/DlgPopupAddInvenMsg/BtnYes");
		Assert.True(Play.Frames(() => 9 == Play.Kept.nSlots, 5f), "foodinvenslotextend");
		Play.Run("tap [UI]/DlgPopupRewardUnlock/BtnYes");

		// The tomatoes go.
		Play.Run("tap [UI]/DlgInventory/Popup/Grid/Slot_00");
		Play.Run("tap [UI]/DlgPopupInvenItem/BtnRemove");
		Play.Run("tap [UI]/DlgPopupInvenItem/BtnYes");
		Assert.True(Play.Frames(() => !Play.Kept.hashFood.ContainsKey(TOMATO), 5f), "foodinvenitemdrop");

		// With cash the amounts rise, and all of it stands after coming back.
		Play.Kept.nCash = 60;
		Reenter();
		Play.Run("tap [UI]/DlgInventory/Popup/BtnBG");
		Play.Run("tap [UI]/DlgInventory/Popup/BtnIncAmount");
		Play.Run("tap [UI]/DlgPopupFoodInvenIncAmount/BtnYes");
		Assert.True(Play.Frames(() => 50 == Play.Kept.nIncAmount && 10 == Play.Kept.nCash, 5f), "foodinvenincamount");
		Reenter();
		Assert.Equal(9, PFMgr.Inst.m_FoodInven.activeslot);
		Assert.Equal(50, PFMgr.Inst.m_FoodInven.incAmount);
		Assert.Equal(0, PFMgr.Inst.m_FoodInven.FindItemAmount(TOMATO));
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void WaterTankWatersAndRewards()
	{
		Play.EnterShop("tank" + DateTime.Now.Ticks);
		Crop(60, 0, E_PLANT_STATE.Sprout, -40);		// a crop that needs water
		Play.Kept.nAP = 10;		// room for an action point reward
		int nAP = Play.Kept.nAP, nMoney = Play.Kept.nMoney, nSP = Play.Kept.nSP;
		Reenter();

		// A water cooler bought on the shop's item tab (the last tile: the list is dragged to it) and used
		// at once: it runs a day (ItemUse nData1), its time already run (value2 at nData3).
		Play.Run("tap [UI]/DlgState/AP");
		Play.Run("drag [UI]/DlgItemShop/List1F/Grid/400101/BG [UI]/DlgItemShop/List1F/Grid/400500/BG");
		Play.Run("drag [UI]/DlgItemShop/List1F/Grid/400104/BG [UI]/DlgItemShop/List1F/Grid/403000/BG");
		foreach (string strPath in new[] { "DlgItemShop/List1F/Grid/403200/BG", "DlgItemShop/List1F/Grid/403200/BtnBuy", "DlgPopupItemBuy/BtnYes", "DlgPopupShopBuyMsg/BtnUse" })
			Play.Run("tap [UI]/" + strPath);
		Assert.Contains("Water Cooler is on.", HostCommands.Show());
		Play.Run("tap [UI]/DlgPopupItemPeriodMsg/BtnConfirm");
		Play.Run("tap [UI]/DlgItemShop/BtnClose");
		Assert.Equal(5, Play.Kept.nCash);

		// The cooler waters the crop by itself and fills the tank.
		Assert.True(Play.Frames(() => (int)E_PLANT_STATE.Grow == ServerCrop(60, 0).nState && 1 == Play.Kept.listPeriod[0].nValue1, 5f), "watered by the cooler");
		Assert.True(Play.Frames(() => Play.Active("[UI]/DlgWaterTankState_90"), 3f), "full tank");
		Play.Run("tap [UI]/DlgWaterTankState_90");
		// The roll runs for three seconds; then the reward is paid (or the rainbow goes over a pot) and the tank starts again.
		Assert.True(Play.Frames(() => 0 == Play.Kept.listPeriod[0].nValue1, 8f), "tank emptied");
		Assert.True(Play.Frames(() => Play.Kept.nAP > nAP || Play.Kept.nMoney > nMoney || Play.Kept.nSP > nSP || PFUIDataMgr.dlgRainbow.gameObject.activeSelf, 2.5f), "one reward");
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void SpoiledCropsRecycleForCashOrGo()
	{
		Play.EnterShop("spoiled" + DateTime.Now.Ticks);
		Crop(60, 0, E_PLANT_STATE.Decay, -4000);
		Crop(60, 1, E_PLANT_STATE.Decay, -4000);
		Reenter();

		// Two spoiled crops open the list with the tapped one picked: recycling it costs one cash.
		Play.Run("tap [UI]/DlgPlantState_60_0");
		Play.Run("tap [UI]/DlgPopupRecycleList/BtnRecycle");
		Assert.True(Play.Frames(() => 9 == Play.Kept.nCash, 5f), "croprecycle");
		Assert.Equal((int)E_PLANT_STATE.Decay, ServerCrop(60, 1).nState);

		// The other goes and starts again as a sprout.
		Play.Run("tap [UI]/DlgPlantState_60_1");
		Play.Run("tap [UI]/DlgPopupRecycleList/BtnRemove");
		Assert.True(Play.Frames(() => (int)E_PLANT_STATE.Sprout == ServerCrop(60, 1).nState, 5f), "cropdrop");
		Assert.Equal(9, Play.Kept.nCash);
		Assert.Empty(Player.Errors);
	}
}
