/*
 * Runs the startup load as a coroutine, one stage per frame. The stages are texture info and XML
 * tables, fixed textures, map panels, manager setup, dialog setup and food textures. Each stage
 * moves the loading dialog's progress bar and records itself in m_eState, so that value names the
 * last finished stage. The object survives scene loads while working and destroys its own
 * GameObject after the final stage.
 */
using UnityEngine;
using System.Collections;
 
public class PFLoadingWeb : MonoBehaviour
{
    public enum E_STATE
    {
        None,
        LoadXml,
        LoadImage,
        LoadMapPanel,
        InitMgr,
        LoadUI,
        LoadFoodImage,
        Total,
    }

    public E_STATE m_eState = E_STATE.None;

    void Awake()
    {
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Returning the iterator makes Unity run Start as a coroutine, so DoLoading's yields spread
    /// the stages across frames.
    /// </summary>
    IEnumerator Start()
    {
        return DoLoading();
    }

    IEnumerator DoLoading()
    {
        yield return null;

        // Packaged builds read from the Item.tt.bytes package and others pass a null source;
        // _LoadImage and _LoadMapPanel repeat the same choice.
        if (true == PFResource.m_IsPackage)
        {
            EVDAZOTexturePool.m_textureInfo.Load("Item.tt.bytes", "Texture", "TextureInfo");
        }
        else
        {
            EVDAZOTexturePool.m_textureInfo.Load(null, "Texture", "TextureInfo");
        }

        // XML loading fills the first tenth of the bar over countUpdate frames; for example,
        // countUpdate 20 gives 0.005 per frame. LoadUpdate is called once per frame until it
        // returns true.
        float fStep = 0.1f / PFXmlMgr.Inst.countUpdate;

        while (false == PFXmlMgr.Inst.LoadUpdate())
        {
            PFUIDataMgr.dlgLoading.uiProgressBar.posAni += fStep;
            yield return null;
        }        
        m_eState = E_STATE.LoadXml;
        yield return null;

        _LoadImage();
        m_eState = E_STATE.LoadImage;
        // From here the bar jumps to fixed marks from 0.1 to 0.4, overwriting whatever the
        // per-frame steps reached; the manager stage leaves it unchanged.
        PFUIDataMgr.dlgLoading.uiProgressBar.posAni = 0.1f;
        yield return null;

        _LoadMapPanel();
        m_eState = E_STATE.LoadMapPanel;
        PFUIDataMgr.dlgLoading.uiProgressBar.posAni = 0.2f;
        yield return null;

        _InitMgr();
        m_eState = E_STATE.InitMgr;
        yield return null;

        _LoadUI();
        m_eState = E_STATE.LoadUI;
        PFUIDataMgr.dlgLoading.uiProgressBar.posAni = 0.3f;
        yield return null;

        _LoadFoodImage();
        m_eState = E_STATE.LoadFoodImage;
        PFUIDataMgr.dlgLoading.uiProgressBar.posAni = 0.4f;
        // Collection runs once, after the last textures are queued and before the loader removes
        // itself.
        PFGCMgr.gc();
        yield return null;

        // Destroying the GameObject ends the lifetime that DontDestroyOnLoad extended in Awake.
        GameObject.Destroy(this.gameObject);

        yield break;
    }

    /// <summary>
    /// Initialises seven PFMgr sub-managers in a fixed order, achievements and quests first, and
    /// only after the XML loop has completed.
    /// </summary>
    void _InitMgr()
    {
        PFMgr.Inst.m_Achievement.Init();
        PFMgr.Inst.m_Quest.Init();

        PFMgr.Inst.m_FoodMastery.Init();
        PFMgr.Inst.m_Instant.Init();
        PFMgr.Inst.m_Shop.Init();
        PFMgr.Inst.m_Plant.Init();
        PFMgr.Inst.m_SocialShop.Init();
    }

    void _LoadImage()
    {
        // The chair texture loads as full-colour ARGB32, while the floor and wall edit masks load
        // as single-channel Alpha8.
        EVDAZOTexturePool.Inst.Add((true == PFResource.m_IsPackage) ? "Item.tt.bytes" : null, "Texture/Item/Chair", "x", 0, TextureFormat.ARGB32);
        EVDAZOTexturePool.Inst.Add((true == PFResource.m_IsPackage) ? "Item.tt.bytes" : null, "Texture/Mask", "M_FloorEdit", 0, TextureFormat.Alpha8);
        EVDAZOTexturePool.Inst.Add((true == PFResource.m_IsPackage) ? "Item.tt.bytes" : null, "Texture/Mask", "M_WallEdit", 0, TextureFormat.Alpha8);
    }

    void _LoadMapPanel()
    {
        // The map size is fixed at 16 by 16 before any panel is created.
        EVDAZOMap.Inst.MAX_WIDTH = 16;
        EVDAZOMap.Inst.MAX_HEIGHT = 16;
        EVDAZOMap.Inst.m_ptTileSize = PFConfig.m_ptTileSize;

        EVDAZOMap.Inst.SetMaskInfo((true == PFResource.m_IsPackage) ? "Item.tt.bytes" : null, "Texture/Mask", 3, "M_WallDefault", "M_Door");

        // ** : 순서도 중요하고, 지우고 안만드는 것 중요.

        Transform root = EVDAZOMap.Inst.transform;
        // The first ten panels belong to the Interior group and the last seven to Functionality;
        // Furniture is the only one whose sixth argument is true. Some functionality panels share
        // a layer: OutdoorWall, PlantPot and Object2st all use Object.
        EVDAZOMap.Inst.AddPanel(EVDAZOMap.E_PANEL.Road,       EVDAZOLayerPanel.CreatePanel("Road",			root, EVDAZOLayer.E_LAYER.Road,		true, true, false, "Interior",      true));
        EVDAZOMap.Inst.AddPanel(EVDAZOMap.E_PANEL.DoorBG,     EVDAZOLayerPanel.CreatePanel("DoorBG",		root, EVDAZOLayer.E_LAYER.DoorBG,	true, true, false, "Interior",      true));
        EVDAZOMap.Inst.AddPanel(EVDAZOMap.E_PANEL.Floor,      EVDAZOLayerPanel.CreatePanel("Floor",		root, EVDAZOLayer.E_LAYER.Floor,		true, true, false, "Interior",      true));
        EVDAZOMap.Inst.AddPanel(EVDAZOMap.E_PANEL.Wall,       EVDAZOLayerPanel.CreatePanel("Wall",			root, EVDAZOLayer.E_LAYER.Wall,		true, true, false, "Interior",      true));
        EVDAZOMap.Inst.AddPanel(EVDAZOMap.E_PANEL.WallDeco,   EVDAZOLayerPanel.CreatePanel("WallDeco",		root, EVDAZOLayer.E_LAYER.WallDeco,	true, true, false, "Interior",      true));
        EVDAZOMap.Inst.AddPanel(EVDAZOMap.E_PANEL.Roof,       EVDAZOLayerPanel.CreatePanel("Roof",			root, EVDAZOLayer.E_LAYER.Roof,		true, true, false, "Interior",      true));
        EVDAZOMap.Inst.AddPanel(EVDAZOMap.E_PANEL.Furniture,  EVDAZOLayerPanel.CreatePanel("Furniture",	root, EVDAZOLayer.E_LAYER.Object,	true, true, true,  "Interior",      true));
        EVDAZOMap.Inst.AddPanel(EVDAZOMap.E_PANEL.Top,        EVDAZOLayerPanel.CreatePanel("Top",			root, EVDAZOLayer.E_LAYER.Top,		true, true, false, "Interior",      true));
        EVDAZOMap.Inst.AddPanel(EVDAZOMap.E_PANEL.Emoticon,   EVDAZOLayerPanel.CreatePanel("Emoticon",		root, EVDAZOLayer.E_LAYER.Emoticon,	true, true, false, "Interior",		true));
        EVDAZOMap.Inst.AddPanel(EVDAZOMap.E_PANEL.Delivery,   EVDAZOLayerPanel.CreatePanel("Object1stDelivery",   root, EVDAZOLayer.E_LAYER.Delivery,	true, true, false, "Interior",      true));

        EVDAZOMap.Inst.AddPanel(EVDAZOMap.E_PANEL.IndoorFloor,    EVDAZOLayerPanel.CreatePanel("IndoorFloor",      root, EVDAZOLayer.E_LAYER.Floor,	        true, true, false, "Functionality", true));
        EVDAZOMap.Inst.AddPanel(EVDAZOMap.E_PANEL.IndoorWall,     EVDAZOLayerPanel.CreatePanel("IndoorWall",       root, EVDAZOLayer.E_LAYER.Wall,	        true, true, false, "Functionality", true));
        EVDAZOMap.Inst.AddPanel(EVDAZOMap.E_PANEL.OutdoorFloor,   EVDAZOLayerPanel.CreatePanel("OutdoorFloor",     root, EVDAZOLayer.E_LAYER.WallDeco,	    true, true, false, "Functionality", true));
        EVDAZOMap.Inst.AddPanel(EVDAZOMap.E_PANEL.OutdoorWall,    EVDAZOLayerPanel.CreatePanel("OutdoorWall",      root, EVDAZOLayer.E_LAYER.Object,	    true, true, false, "Functionality", true));
        EVDAZOMap.Inst.AddPanel(EVDAZOMap.E_PANEL.PlantPot,       EVDAZOLayerPanel.CreatePanel("PlantPot",         root, EVDAZOLayer.E_LAYER.Object,        true, true, false, "Functionality", true));
        EVDAZOMap.Inst.AddPanel(EVDAZOMap.E_PANEL.Object2st,      EVDAZOLayerPanel.CreatePanel("Object2st",        root, EVDAZOLayer.E_LAYER.Object,	    true, true, false, "Functionality", true));
        EVDAZOMap.Inst.AddPanel(EVDAZOMap.E_PANEL.Top2st,         EVDAZOLayerPanel.CreatePanel("Top2st",           root, EVDAZOLayer.E_LAYER.Top,	        true, true, false, "Functionality", true));       

        EVDAZOMap.Inst.SetBG(null, "Map", "BG");
        EVDAZOMap.Inst.SetWallCorner((true == PFResource.m_IsPackage) ? "Item.tt.bytes" : null, "Item/Wall", "Texture/Item/Wall", "WallCorner");
        // Objects are added only after the Object2st panel they name as their target exists.
        EVDAZOMap.Inst.AddObject2st(null, 0, EVDAZOMap.E_PANEL.Object2st, 17, "Object", "Object2st");

        // The static path is filled only once per run, from the scene nodes [Map]/BG/Path/0 to /2.
        // A missing node makes GameObject.Find return null, and the transform access then throws.
        if (null == PFConfig.m_vPeoplePath)
        {
            PFConfig.m_vPeoplePath = new Vector3[3];
            for(int i = 0; i < PFConfig.m_vPeoplePath.Length; i++)
            {
                PFConfig.m_vPeoplePath[i] = GameObject.Find("[Map]/BG/Path/" + i.ToString()).transform.position;
            }
        }

        // Both counts are set last, because FindPanel and listBGPanel[1] must already resolve.
        EVDAZOMap.Inst.FindPanel(EVDAZOMap.E_PANEL.Furniture).nUpdateSRCount = 5;
        EVDAZOMap.Inst.listBGPanel[1].nUpdateSRCount = 2;
    }

    void _LoadUI()
    {
        PFUIDataMgr.dlgScreenEffect.gameObject.SetActive(false);

        PFUIDataMgr.dlgMainUI.uiShow.showImmediately = false;
        PFUIDataMgr.dlgState.uiShow.showImmediately = false;
        PFUIDataMgr.dlgState.Init();
        PFUIDataMgr.dlgFoodInven.uiShow.showImmediately = false;
        PFUIDataMgr.dlgQuestList.uiShow.showImmediately = false;

        PFUIDataMgr.dlgPizza.gameObject.SetActive(false);
        PFUIDataMgr.dlgPasta.gameObject.SetActive(false);
        PFUIDataMgr.dlgSource.gameObject.SetActive(false);
        PFUIDataMgr.dlgCheese.gameObject.SetActive(false);
        PFUIDataMgr.dlgDough.gameObject.SetActive(false);
        PFUIDataMgr.dlgMeat.gameObject.SetActive(false);
        PFUIDataMgr.dlgMGNone.gameObject.SetActive(false);

        PFUIDataMgr.dlgItemShop.gameObject.SetActive(false);
        // Each item-shop grid gets one row per XML item count only while it is empty, so a
        // repeated run does not duplicate rows. Reposition runs either way.
        if (0 == PFUIDataMgr.dlgItemShop.uiGrid1F.transform.childCount)
        {
            for (int i = 0; i < PFXmlMgr.Inst.m_xmlItem.max1FItem; i++)
            {
                PFUIDataMgr.dlgItemShop.LoadItem1F();
            }
        }
        PFUIDataMgr.dlgItemShop.uiGrid1F.Reposition();
        if (0 == PFUIDataMgr.dlgItemShop.uiGrid2F.transform.childCount)
        {
            for (int i = 0; i < PFXmlMgr.Inst.m_xmlItem.max2FItem; i++)
            {
                PFUIDataMgr.dlgItemShop.LoadItem2F();
            }
        }
        PFUIDataMgr.dlgItemShop.uiGrid2F.Reposition();

        PFUIDataMgr.dlgAchievement.gameObject.SetActive(false);
        // The achievement grid follows the same empty-only rule, with one entry per XML
        // achievement, but is not repositioned.
        if (0 == PFUIDataMgr.dlgAchievement.uiGrid.transform.childCount)
        {
            for (int i = 0; i < PFXmlMgr.Inst.m_xmlAchievement.size; i++)
            {
                PFUIDataMgr.dlgAchievement.LoadItem();
            }
        }
    }

    void _LoadFoodImage()
    {
        // Every image-name key is queued from Texture/Food as ARGB32; the integer values are not
        // used.
        if (0 < PFXmlMgr.Inst.m_xmlPartsFood.hashImage.Count)
        {
            foreach (System.Collections.Generic.KeyValuePair<string, int> image in PFXmlMgr.Inst.m_xmlPartsFood.hashImage)
            {
                EVDAZOTexturePool.Inst.Add(null, "Texture/Food", image.Key, 0, TextureFormat.ARGB32, true);
            }
        }
    }
}
