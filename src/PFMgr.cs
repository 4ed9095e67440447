/*
 * Acts as the persistent hub that owns the game's sub-managers, creating them in Awake, ticking a
 * subset each frame and tearing them down in Destroy. Inst finds or creates a single instance,
 * which starts disabled until PFData.Start enables it. ChangeView disables it again, clears
 * manager state and hands off to PFChangeScene. The IsVisit flag passed through keeps tutorial
 * state and the ranking dialog when switching to a visit.
 */
using UnityEngine;

public class PFMgr : MonoBehaviour
{
    public static PFMgr g_Instance = null;
    /// <summary>
    /// With no PFMgr in the scene, one is built on a new [Mgr] object. AddComponent runs Awake at
    /// once, so the managers exist when Inst returns, but the component stays disabled and Update
    /// does not run yet.
    /// </summary>
    public static PFMgr Inst
    {
        get
        {
            if (null == g_Instance)
            {
                if (null == (g_Instance = FindObjectOfType(typeof(PFMgr)) as PFMgr))
                {
                    GameObject go = new GameObject("[Mgr]");
                    g_Instance = go.AddComponent(typeof(PFMgr)) as PFMgr;
                    g_Instance.enabled = false;
                }
            }
            return g_Instance;
        }
    }
    public static bool IsValid()
    {
        return (null != g_Instance);
    }

    public PFMgrAccount m_Account;
    public PFMgrUser m_User;
    public PFMgrQuest m_Quest;
    public PFMgrNPC m_NPC;
    public PFMgrFoodInven m_FoodInven;
    public PFMgrInterior m_Interior;
    public PFMgrPlant m_Plant;
    public PFMgrFoodTable m_FoodTable;
    public PFMgrInstant m_Instant;
    public PFMgrMainFood m_MainFood;
    public PFMgrVendingMachine m_VM;
    public PFMgrDailyFood m_DailyFood;
    public PFMgrObjectShop m_Shop;
    public PFMgrFoodMastery m_FoodMastery;
    public PFMgrReward m_Reward;
    public PFMgrTutorial m_Tutorial;
    public PFMgrCommon m_Common;
    public PFMgrSocialMarket m_SocialShop;
    public PFMgrFriend m_Friend;
    public PFMgrAchievement m_Achievement;
    public PFMgrDelivery m_Delivery;
    public PFMgrMiniGame m_MiniGame;
    public PFMgrTexture m_Texture;
    public PFMgrTexture m_TextureFB;
    public PFMgrAttend m_Attend;
    public PFMgrHelp m_Help;
    public PFMgrOption m_Option;
    public PFMgrItemPeriod m_ItemPeirod;
    public PFMgrEvent m_Event;
    public PFMgrRandom m_Random;
    public PFMgrMail m_Mail;

	public PFMgrRank m_rankInterior;
	public PFMgrRank m_rankRecommand;
	public PFMgrRank m_rankSales;
	public PFMgrRank m_rankWeek;

    void Start()
    {
    }

    void Update()
    {
        // Ticks are skipped until a PFData has registered itself.
        if (false == PFData.IsValid())
            return;

        // Game time is frame time scaled by PFMgrOption.timeScale; for example, 0.016 s at
        // timeScale 2 advances the managers by 0.032 s. Reward, vending machine, daily food,
        // mastery and mail update without it.
        float fDeltaTime = Time.deltaTime * PFMgrOption.timeScale;

        m_User.Update(fDeltaTime);
        m_NPC.Update(fDeltaTime);
        m_Quest.Update(fDeltaTime);
        m_Reward.Update();
        m_Tutorial.Update(fDeltaTime);
        m_Interior.Update(fDeltaTime);
        m_Help.Update(fDeltaTime);
        m_VM.Update();
        m_DailyFood.Update();
        m_ItemPeirod.Update(fDeltaTime);
        m_FoodMastery.Update();
        m_Mail.Update();
    }

    void Awake()
    {
        // Persists across scene loads, so the managers created below keep any state that Destroy
        // does not clear.
        DontDestroyOnLoad(this);

        m_Account = new PFMgrAccount();
        m_User = new PFMgrUser();
        m_Quest = new PFMgrQuest();
        m_NPC = new PFMgrNPC();
        m_FoodInven = new PFMgrFoodInven();
        m_Interior = new PFMgrInterior();
        m_FoodTable = new PFMgrFoodTable();
        m_Plant = new PFMgrPlant();
        m_Instant = new PFMgrInstant();
        m_MainFood = new PFMgrMainFood();
        m_VM = new PFMgrVendingMachine();
        m_DailyFood = new PFMgrDailyFood();
        m_Shop = new PFMgrObjectShop();
        m_FoodMastery = new PFMgrFoodMastery();
        m_Reward = new PFMgrReward();
        m_Tutorial = new PFMgrTutorial();
        m_Common = new PFMgrCommon();
        m_SocialShop = new PFMgrSocialMarket();
        m_Friend = new PFMgrFriend();
        m_Achievement = new PFMgrAchievement();
        m_Delivery = new PFMgrDelivery();
        m_MiniGame = new PFMgrMiniGame();
        m_Texture = new PFMgrTexture();
        m_TextureFB = new PFMgrTexture();
        m_Attend = new PFMgrAttend();
        m_Help = new PFMgrHelp();
        m_Option = new PFMgrOption();
        m_ItemPeirod = new PFMgrItemPeriod();
        m_Event = new PFMgrEvent();
        m_Random = new PFMgrRandom();
        m_Mail = new PFMgrMail();

		m_rankInterior = new PFMgrRank();
		m_rankRecommand = new PFMgrRank();
		m_rankSales = new PFMgrRank();
		m_rankWeek = new PFMgrRank();
    }

    void OnDestroy()
    {
        // Teardown runs as for a non-visit change before the references are dropped.
        Destroy(false);
        m_Account = null;
        m_User = null;
        m_Quest = null;
        m_NPC = null;
        m_FoodInven = null;
        m_Interior = null;
        m_Plant = null;
        m_FoodTable = null;
        m_Instant = null;
        m_MainFood = null;
        m_VM = null;
        m_DailyFood = null;
        m_Shop = null;
        m_FoodMastery = null;
        m_Reward = null;
        m_Tutorial = null;
        m_Common = null;
        m_SocialShop = null;
        m_Friend = null;
        m_Achievement = null;
        m_Delivery = null;
        m_MiniGame = null;
        m_Texture = null;
        m_TextureFB = null;
        m_Attend = null;
        m_Help = null;
        m_Option = null;
        m_ItemPeirod = null;
        m_Event = null;
        m_Random = null;
        m_Mail = null;

		m_rankInterior = null;
		m_rankRecommand = null;
		m_rankSales = null;
		m_rankWeek = null;
    }

    /// <summary>
    /// Each manager is null-checked, so a call after OnDestroy has cleared the fields skips them.
    /// m_Friend, m_Texture, m_TextureFB, m_Option and m_Random are not destroyed here, and a visit
    /// also keeps the tutorial and ranking dialog. Sound, map and texture pool are reset only when
    /// their singletons are valid.
    /// </summary>
    public void Destroy(bool IsVisit)
    {
        if (null != m_Account) m_Account.Destroy();
        if (null != m_User) m_User.Destroy();
        if (null != m_Quest) m_Quest.Destroy();
        if (null != m_NPC) m_NPC.Destroy();
        if (null != m_FoodInven) m_FoodInven.Destroy();
        if (null != m_Interior) m_Interior.Destroy();
        if (null != m_Plant) m_Plant.Destroy();
        if (null != m_FoodTable) m_FoodTable.Destroy();
        if (null != m_Instant) m_Instant.Destroy();
        if (null != m_MainFood) m_MainFood.Destroy();
        if (null != m_VM) m_VM.Destroy();
        if (null != m_DailyFood) m_DailyFood.Destroy();
        if (null != m_Shop) m_Shop.Destroy();
        if (null != m_FoodMastery) m_FoodMastery.Destroy();
        if (null != m_Reward) m_Reward.Destroy();
        if (false == IsVisit && null != m_Tutorial) m_Tutorial.Destroy();
        if (null != m_Common) m_Common.Destroy();
        if (null != m_Achievement) m_Achievement.Destroy();
        if (null != m_Delivery) m_Delivery.Destroy();
        if (null != m_MiniGame) m_MiniGame.Destroy();
        if (null != m_SocialShop) m_SocialShop.Destroy();
        if (null != m_Attend) m_Attend.Destroy();
        if (null != m_Help) m_Help.Destroy();
        if (null != m_ItemPeirod) m_ItemPeirod.Destroy();
        if (null != m_Event) m_Event.Destroy();
        if (null != m_Mail) m_Mail.Destroy();

		if (null != m_rankInterior) m_rankInterior.Destroy();
		if (null != m_rankRecommand) m_rankRecommand.Destroy();
		if (null != m_rankSales) m_rankSales.Destroy();
		if (null != m_rankWeek) m_rankWeek.Destroy();

        if (PFSoundMgr.IsValid())
        {
            PFSoundMgr.Inst.Destroy();
        }

        if (true == EVDAZOMap.IsValid())
        {
            EVDAZOMap.Inst.Reset();
        }

        if (true == EVDAZOTexturePool.IsValid())
        {
            EVDAZOTexturePool.Inst.Destroy();
        }

        if (false == IsVisit && null != PFUIDataMgr.m_dlgRanking) PFUIDataMgr.dlgRanking = null;
        PFUIDataMgr.ResetCommonProgress();

        PFGCMgr.gc();
    }

    public void ChangeView(string strScene, bool IsVisit)
    {
        // Disabling first stops Update from ticking managers that are about to be torn down;
        // PFData.Start in the next scene re-enables it.
        enabled = false;
        QUADELORMgr.Inst.show = false;

        if (true == IsVisit)
        {
            PFUIDataMgr.dlgVisitBG.gameObject.SetActive(true);
        }
        else
        {
            PFUIDataMgr.dlgLoginBG.gameObject.SetActive(true);

            // Friend state is reset only when returning to the login view.
            m_Friend.Reset();
        }
        Destroy(IsVisit);

        PFUIDataMgr.dlgScreenEffect.Destroy();

        PFChangeScene.Run(strScene, false);
    }
}
