/*
 * Loads the visit scene over several frames. Each step runs in its own frame: register item and
 * mask textures, build the map panels, initialise four managers, load the friend main UI, and
 * queue food textures. After each step m_eState names the step just finished, and most steps move
 * the loading dialog's progress bar from 0.1 to 0.4. The loader survives scene loads and destroys
 * its object one frame after the last step.
 */
using System.Collections;
using UnityEngine;

public class PFLoadingVisit : MonoBehaviour
{
	/// <summary>
	/// The values follow the order of the steps in DoLoading. None is the state before any step,
	/// and Total is never assigned here.
	/// </summary>
	public enum E_STATE
	{
		None,
		LoadImage,
		LoadMapPanel,
		InitMgr,
		LoadUI,
		LoadFoodImage,
		Total
	}

	public E_STATE m_eState;

	private void Awake()
	{
		UnityEngine.Object.DontDestroyOnLoad(this);
	}

	private IEnumerator Start()
	{
		return DoLoading();
	}

	private IEnumerator DoLoading()
	{
		yield return null;
		_LoadImage();
		// The state is set after the step runs, so it names the last completed step and not the
		// one in progress.
		m_eState = E_STATE.LoadImage;
		PFUIDataMgr.dlgLoading.uiProgressBar.posAni = 0.1f;
		yield return null;
		_LoadMapPanel();
		m_eState = E_STATE.LoadMapPanel;
		PFUIDataMgr.dlgLoading.uiProgressBar.posAni = 0.2f;
		yield return null;
		_InitMgr();
		// The InitMgr step leaves the progress bar at 0.2.
		m_eState = E_STATE.InitMgr;
		yield return null;
		_LoadUI();
		m_eState = E_STATE.LoadUI;
		PFUIDataMgr.dlgLoading.uiProgressBar.posAni = 0.3f;
		yield return null;
		_LoadFoodImage();
		m_eState = E_STATE.LoadFoodImage;
		PFUIDataMgr.dlgLoading.uiProgressBar.posAni = 0.4f;
		PFGCMgr.gc();
		yield return null;
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private void _InitMgr()
	{
		PFMgr.Inst.m_Instant.Init();
		PFMgr.Inst.m_Shop.Init();
		PFMgr.Inst.m_Plant.Init();
		PFMgr.Inst.m_SocialShop.Init();
	}

	private void _LoadImage()
	{
		// Textures are read from "Item.tt.bytes" when PFResource.m_IsPackage is set; otherwise
		// null is passed as the source.
		EVDAZOTexturePool.Inst.Add(PFResource.m_IsPackage ? "Item.tt.bytes" : null, "Texture/Item/Chair", "x", 0, TextureFormat.ARGB32);
		EVDAZOTexturePool.Inst.Add(PFResource.m_IsPackage ? "Item.tt.bytes" : null, "Texture/Mask", "M_FloorEdit", 0, TextureFormat.Alpha8);
		EVDAZOTexturePool.Inst.Add(PFResource.m_IsPackage ? "Item.tt.bytes" : null, "Texture/Mask", "M_WallEdit", 0, TextureFormat.Alpha8);
	}

	private void _LoadMapPanel()
	{
		// Caps the map at 16 by 16.
		EVDAZOMap.Inst.MAX_WIDTH = 16;
		EVDAZOMap.Inst.MAX_HEIGHT = 16;
		EVDAZOMap.Inst.m_ptTileSize = PFConfig.m_ptTileSize;
		EVDAZOMap.Inst.SetMaskInfo(PFResource.m_IsPackage ? "Item.tt.bytes" : null, "Texture/Mask", 3, "M_WallDefault", "M_Door");
		Transform transform = EVDAZOMap.Inst.transform;
		// The first ten panels use the "Interior" layer name and the last seven use
		// "Functionality". PFInputPlayMode checks the "Interior" name to decide whether a held
		// press opens edit mode.
		EVDAZOMap.Inst.AddPanel(EVDAZOMap.E_PANEL.Road, EVDAZOLayerPanel.CreatePanel("Road", transform, EVDAZOLayer.E_LAYER.Road, true, true, false, "Interior", true));
		EVDAZOMap.Inst.AddPanel(EVDAZOMap.E_PANEL.DoorBG, EVDAZOLayerPanel.CreatePanel("DoorBG", transform, EVDAZOLayer.E_LAYER.DoorBG, true, true, false, "Interior", true));
		EVDAZOMap.Inst.AddPanel(EVDAZOMap.E_PANEL.Floor, EVDAZOLayerPanel.CreatePanel("Floor", transform, EVDAZOLayer.E_LAYER.Floor, true, true, false, "Interior", true));
		EVDAZOMap.Inst.AddPanel(EVDAZOMap.E_PANEL.Wall, EVDAZOLayerPanel.CreatePanel("Wall", transform, EVDAZOLayer.E_LAYER.Wall, true, true, false, "Interior", true));
		EVDAZOMap.Inst.AddPanel(EVDAZOMap.E_PANEL.WallDeco, EVDAZOLayerPanel.CreatePanel("WallDeco", transform, EVDAZOLayer.E_LAYER.WallDeco, true, true, false, "Interior", true));
		EVDAZOMap.Inst.AddPanel(EVDAZOMap.E_PANEL.Roof, EVDAZOLayerPanel.CreatePanel("Roof", transform, EVDAZOLayer.E_LAYER.Roof, true, true, false, "Interior", true));
		// Furniture is the only panel created with the sixth argument true. Several panels share
		// E_LAYER.Object, so the E_PANEL key, not the layer, identifies a panel.
		EVDAZOMap.Inst.AddPanel(EVDAZOMap.E_PANEL.Furniture, EVDAZOLayerPanel.CreatePanel("Furniture", transform, EVDAZOLayer.E_LAYER.Object, true, true, true, "Interior", true));
		EVDAZOMap.Inst.AddPanel(EVDAZOMap.E_PANEL.Top, EVDAZOLayerPanel.CreatePanel("Top", transform, EVDAZOLayer.E_LAYER.Top, true, true, false, "Interior", true));
		EVDAZOMap.Inst.AddPanel(EVDAZOMap.E_PANEL.Emoticon, EVDAZOLayerPanel.CreatePanel("Emoticon", transform, EVDAZOLayer.E_LAYER.Emoticon, true, true, false, "Interior", true));
		// The Delivery panel is named "Object1stDelivery". PFInputPlayMode hit-tests it, together
		// with Furniture, by its E_PANEL key.
		EVDAZOMap.Inst.AddPanel(EVDAZOMap.E_PANEL.Delivery, EVDAZOLayerPanel.CreatePanel("Object1stDelivery", transform, EVDAZOLayer.E_LAYER.Delivery, true, true, false, "Interior", true));
		EVDAZOMap.Inst.AddPanel(EVDAZOMap.E_PANEL.IndoorFloor, EVDAZOLayerPanel.CreatePanel("IndoorFloor", transform, EVDAZOLayer.E_LAYER.Floor, true, true, false, "Functionality", true));
		EVDAZOMap.Inst.AddPanel(EVDAZOMap.E_PANEL.IndoorWall, EVDAZOLayerPanel.CreatePanel("IndoorWall", transform, EVDAZOLayer.E_LAYER.Wall, true, true, false, "Functionality", true));
		EVDAZOMap.Inst.AddPanel(EVDAZOMap.E_PANEL.OutdoorFloor, EVDAZOLayerPanel.CreatePanel("OutdoorFloor", transform, EVDAZOLayer.E_LAYER.WallDeco, true, true, false, "Functionality", true));
		EVDAZOMap.Inst.AddPanel(EVDAZOMap.E_PANEL.OutdoorWall, EVDAZOLayerPanel.CreatePanel("OutdoorWall", transform, EVDAZOLayer.E_LAYER.Object, true, true, false, "Functionality", true));
		EVDAZOMap.Inst.AddPanel(EVDAZOMap.E_PANEL.PlantPot, EVDAZOLayerPanel.CreatePanel("PlantPot", transform, EVDAZOLayer.E_LAYER.Object, true, true, false, "Functionality", true));
		// PFInputFunctionality hit-tests this Object2st panel first on each press.
		EVDAZOMap.Inst.AddPanel(EVDAZOMap.E_PANEL.Object2st, EVDAZOLayerPanel.CreatePanel("Object2st", transform, EVDAZOLayer.E_LAYER.Object, true, true, false, "Functionality", true));
		EVDAZOMap.Inst.AddPanel(EVDAZOMap.E_PANEL.Top2st, EVDAZOLayerPanel.CreatePanel("Top2st", transform, EVDAZOLayer.E_LAYER.Top, true, true, false, "Functionality", true));
		EVDAZOMap.Inst.SetBG(null, "Map", "BG");
		EVDAZOMap.Inst.SetWallCorner(PFResource.m_IsPackage ? "Item.tt.bytes" : null, "Item/Wall", "Texture/Item/Wall", "WallCorner");
		EVDAZOMap.Inst.AddObject2st(null, 0, EVDAZOMap.E_PANEL.Object2st, 17, "Object", "Object2st", true);
		EVDAZOMap.Inst.FindPanel(EVDAZOMap.E_PANEL.Furniture).nUpdateSRCount = 5;
		// listBGPanel[1] is the same background panel both input classes hit-test when their first
		// panel misses.
		EVDAZOMap.Inst.listBGPanel[1].nUpdateSRCount = 2;
	}

	private void _LoadUI()
	{
		PFResource.LoadUI("DlgFriendMainUI");
	}

	private void _LoadFoodImage()
	{
		// With no food images registered, the step adds nothing and returns.
		if (0 >= PFXmlMgr.Inst.m_xmlPartsFood.hashImage.Count)
		{
			return;
		}
		foreach (string key in PFXmlMgr.Inst.m_xmlPartsFood.hashImage.Keys)
		{
			// Each key in hashImage is used as a texture name under Texture/Food.
			EVDAZOTexturePool.Inst.Add(null, "Texture/Food", key, 0, TextureFormat.ARGB32, true);
		}
	}
}
