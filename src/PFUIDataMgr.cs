/*
 * Keeps a static, lazily filled reference to most of the game's dialogs and hands each one out
 * through a property. On first access a dialog is either added under "UI/Dialog" with
 * QUADELORMgr.Inst.AddDlgItem or looked up by name with PFResource.GetDlgItem. Short-lived
 * overlays such as progress bars, point pop-ups, seat markers and drop icons come from per-kind
 * lists; an idle entry is reused before a new one is created, and the new one is named with the
 * list's current count. Destroy and the property setters drop several cached dialogs so the next
 * access loads them again. The Find and Move2 helpers turn food, shop and link IDs into the
 * matching dialog, camera move or shop tab. All state is static, so every caller shares the same
 * cached instances and pools.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PFUIDataMgr
{
    /// <summary>
    /// Each field below caches one dialog component. Null means the dialog has not been loaded yet
    /// or has been released; the matching property further down fills it on its next access. Code
    /// in this class that must not create a dialog, such as Destroy, reads these fields directly
    /// instead of going through the properties.
    /// </summary>
    private static PFDlgToastMessage m_dlgToastMessage;
    private static PFDlgDebug m_dlgDebug;
    private static PFDlgScreenEffect m_dlgScreenEffect;
    /// <summary>
    /// Public fields such as this one, m_dlgMainUI, m_dlgEditMode, m_dlgState and the food, shop
    /// and mini-game fields can be read or overwritten from outside the class. Doing so bypasses
    /// the lazy load in their properties. Any code that writes them directly must leave either null
    /// or a valid component, because the properties only reload when the field is null.
    /// </summary>
    public static PFDlgPrologue m_dlgPrologue;
    private static PFDlgTutorialScreen m_dlgTutorialScreen;
    private static PFDlgPopupSecurity m_dlgPopupSecurity;
    private static PFDlgPopupCoupon m_dlgPopupCoupon;
    private static PFDlgEventList m_dlgEventList;
    private static PFDlgPopupEvent m_dlgPopupEvent;
    private static PFDlgWaitSelectUI m_dlgWaitSelectUI;
    private static PFDlgTalk m_dlgTalk;
    public static PFDlgMainUI m_dlgMainUI;
    private static PFDlgFriendMainUI m_dlgFriendMainUI;
    public static PFDlgEditMode m_dlgEditMode;
    public static PFDlgState m_dlgState;
    public static PFDlgQuestList m_dlgQuestList;
    public static PFDlgFoodInven m_dlgFoodInven;
    private static PFDlgItemShop m_dlgItemShop;
    private static PFDlgItemShopGroup m_dlgItemShopGroup;
    public static PFDlgInteriorInventory m_dlgInteriorInventory;
    public static PFDlgNPCEmployment m_dlgNPCEmployment;
    /// <summary>
    /// Pizza and pasta share the PFDlgMainFood type. They are told apart only by the id their
    /// properties stamp on them after loading, and FindDlgMainFood relies on that id.
    /// </summary>
    public static PFDlgMainFood m_dlgPizza;
    public static PFDlgMainFood m_dlgPasta;
    /// <summary>
    /// The four instant-food dialogs share one component type. Each is loaded from its own resource
    /// name and gets its E_FOOD_TYPE value written into id by its property.
    /// </summary>
    public static PFDlgInstantFood m_dlgCheese;
    public static PFDlgInstantFood m_dlgMeat;
    public static PFDlgInstantFood m_dlgDough;
    public static PFDlgInstantFood m_dlgSource;
    /// <summary>
    /// Both shops share PFDlgShop and differ by resource name and id. Destroy releases the material
    /// shop through RemoveDlgItem but destroys the meat shop's GameObject directly.
    /// </summary>
    public static PFDlgShop m_dlgMaterialShop;
    public static PFDlgShop m_dlgMeatShop;
    private static PFDlgVendingMachine m_dlgDrink;
    private static PFDlgDailyFood m_dlgSalad;
    private static PFDlgQuest m_dlgSQuest;
    private static PFDlgReward m_dlgReward;
    private static PFDlgSocialShop m_dlgSocialShop;
    private static PFDlgRecipeBook m_dlgRecipeBook;
    public static PFDlgAchievement m_dlgAchievement;
    public static PFDlgProfile m_dlgProfile;
    private static PFDlgAttend m_dlgAttend;
    private static PFDlgAttendReward m_dlgAttendReward;
    /// <summary>
    /// Uses the same component type as m_dlgAttendReward, but dlgReviewReward fills it from the
    /// "DlgReviewReward" resource, so the two fields always hold separate instances.
    /// </summary>
    private static PFDlgAttendReward m_dlgReviewReward;
    private static PFDlgRewardUnlockItem m_dlgRewardUnlockItem;
    public static PFDlgHelpSimple m_dlgHelpSimple;
    public static PFDlgItemPeriod m_dlgItemPeriod;
    private static PFDlgMail m_dlgMail;
    private static PFDlgPopupGetItem m_dlgPopupGetItem;
    public static PFDlgPopupFoodState m_dlgFoodState;
    private static PFDlgPopupFoodStateMsg m_dlgFoodStateMsg;
    private static PFDlgPopupTableState m_dlgTableState;
    private static PFDlgPopupTableStateMsg m_dlgTableStateMsg;
    public static PFDlgPopupInvenItem m_dlgInvenInfo;
    private static PFDlgPopupQuestReward m_dlgQuestRewardMsg;
    private static PFDlgPopupUpgrade m_dlgPopupUpgrade;
    private static PFDlgPopupYesNoLink m_dlgPopupYesNoLink;
    private static PFDlgPopupNotSizeUpMsg m_dlgPopupNotSizeUp;
    private static PFDlgPopupAchievement m_dlgPopupAchievement;
    private static PFDlgPopupAchievementRewardBasic m_dlgPopupAchievementRewardBasic;
    private static PFDlgPopupAchievementRewardMenu m_dlgPopupAchievementRewardMenu;
    /// <summary>
    /// Six edit dialogs share PFDlgEdit. Each property fetches a different resource name, so they
    /// are independent instances despite the common type.
    /// </summary>
    private static PFDlgEdit m_dlgEdit2stBuy;
    private static PFDlgEdit m_dlgEditPlantBuy;
    private static PFDlgEdit m_dlgEditFurniture;
    private static PFDlgEdit m_dlgEditFurnitureBuy;
    private static PFDlgEdit m_dlgEditTile;
    private static PFDlgEdit m_dlgEditTileBuy;
    private static PFDlgPopupPeriodItemDelete m_dlgPopupPeriodItemDelete;
    private static PFDlgPopupMiniGame m_dlgPopupMiniGame;
    private static PFDlgPopupRecommend m_dlgPopupRecommend;
    private static PFDlgPopupSkill m_dlgPopupSkill;
    private static PFDlgPopupFoodInvenIncAmount m_dlgPopupFoodInvenIncAmount;
    private static PFDlgPopupBuyMaterial m_dlgPopupBuyMaterial;
    private static PFDlgPopupMoveInven m_dlgPopupMoveInven;
    private static PFDlgPopupAllPlacement m_dlgPopupAllPlacement;
    private static PFDlgPopupInteriorInventory m_dlgPopupInteriorInventory;
    /// <summary>
    /// Same component type as m_dlgPopupInteriorInventory, loaded from the
    /// "DlgPopupInteriorInventory2F" resource. Destroy re-parents both popups before it removes the
    /// interior inventory.
    /// </summary>
    private static PFDlgPopupInteriorInventory m_dlgPopupInteriorInventory2F;
    private static PFDlgPopupEmployment m_dlgPopupEmployment;
    private static PFDlgPopupOK m_dlgPopupOK;
    private static PFDlgPopupItemBuy m_dlgPopupItemBuy;
    private static PFDlgPopupItemBuyExtend m_dlgPopupItemBuyExtend;
    private static PFDlgPopupUseItem m_dlgPopupUseItem;
    private static PFDlgPopupPlantChange m_dlgPopupPlantChange;
    private static PFDlgPopupPlantHarvest m_dlgPopupPlantHarvest;
    private static PFDlgPopupSocialShopMsg m_dlgPopupSocialMsg;
    private static PFDlgPopupSocialShopMsgOK m_dlgPopupSocialMsgOK;
    private static PFDlgPopupSizeupMtrl m_dlgPopupSizeUpMtrl;
    private static PFDlgPopupSizeUpMsg m_dlgPopupSizeUpMsg;
    private static PFDlgPopupNoTableMsg m_dlgPopupNoTable;
    private static PFDlgPopupNoInvenMsg m_dlgPopupNoInven;
    private static PFDlgPopupAddInven m_dlgPopupAddInven;
    private static PFDlgPopupAddInvenMsg m_dlgPopupAddInvenMsg;
    private static PFDlgPopupInstantOverFlow m_dlgPopupOverFlow;
    private static PFDlgPopupRecycle m_dlgPopupRecycle;
    private static PFDlgPopupRecycleList m_dlgPopupRecycleList;
    private static PFDlgPopupRecycleMsg m_dlgPopupRecycleMsg;
    private static PFDlgPopupMasteryLock m_dlgPopupMasteryLock;
    private static PFDlgPopupLogout m_dlgPopupLogout;
    private static PFDlgPopupEmploymentItem m_dlgPopupNPCTime;
    private static PFDlgPopupEmploymentItemMsg m_dlgPopupNPCTimeMsg;
    private static PFDlgPopupInvenItemSellAmount m_dlgPopupInvenSell;
    private static PFDlgPopupInvenItemSellAmountMsg m_dlgPopupInvenSellMsg;
    private static PFDlgPopupInvenToolSell m_dlgPopupInvenToolSell;
    private static PFDlgPopupRewardUnlock m_dlgPopupRewardUnlock;
    private static PFDlgPopupNeedMastery m_dlgPopupNeedMastery;
    private static PFDlgPopupChangeNick m_dlgPopupChangeNick;
    private static PFDlgPopupShopBuyMsg m_dlgPopupShopBuyMsg;
    private static PFDlgPopupItemPeriodMsg m_dlgPopupItemPeriodMsg;
    private static PFDlgPopupTradeMaterial m_dlgPopupTradeMaterial;
    private static PFDlgPopupFriendDelete m_dlgPopupFriendDelete;
    public static PFDlgMiniGameReady m_dlgMGReady;
    public static PFDlgMiniGameNone m_dlgMGNone;
    public static PFDlgMiniGameGetItem m_dlgMGGetItem;
    public static PFDlgMiniGameMemory m_dlgMGMemory;
    public static PFDlgMiniGameSlice m_dlgMGSlice;
    public static PFDlgMiniGameTiming m_dlgMGTiming;
    public static PFDlgMiniGameTouch m_dlgMGTouch;
    /// <summary>
    /// Success and failure results share PFDlgMiniGameResult and are loaded from the
    /// "DlgMiniGameSuccess" and "DlgMiniGameFailed" resources respectively.
    /// </summary>
    public static PFDlgMiniGameResult m_dlgMGSuccess;
    public static PFDlgMiniGameResult m_dlgMGFailed;
    /// <summary>
    /// A single seat-state dialog fetched by name through dlgSeatState. It is separate from the
    /// pooled seat markers in m_listDlgSeatState, and DestroySeatState does not touch it.
    /// </summary>
    public static PFDlgSeatState m_dlgSeatState;
    /// <summary>
    /// Five mini-game tutorial popups share one type. Each is loaded from a "DlgPopupMGTutorial_"
    /// resource with its own suffix.
    /// </summary>
    public static PFDlgPopupMGTutorial m_dlgMGTutorialGas;
    public static PFDlgPopupMGTutorial m_dlgMGTutorialDough;
    public static PFDlgPopupMGTutorial m_dlgMGTutorialTouch;
    public static PFDlgPopupMGTutorial m_dlgMGTutorialGetItem;
    public static PFDlgPopupMGTutorial m_dlgMGTutorialMemory;
    private static PFDlgFriend m_dlgFriend;
    public static PFDlgRanking m_dlgRanking;
    private static PFDlgPopupRankingReward m_dlgPopupRankingReward;
    private static PFDlgLoginBG m_dlgLoginBG;
    /// <summary>
    /// The visit background reuses the login background's component type, loaded from "DlgVisitBG",
    /// and has its own setter that removes it by that name.
    /// </summary>
    private static PFDlgLoginBG m_dlgVisitBG;
    private static PFDlgLogin m_dlgLogin;
    private static PFDlgCreateAccount m_dlgCreateAccount;
    private static PFDlgPopupCheckCreateID m_dlgPopupCheckCreateID;
    private static PFDlgPopupNotice m_dlgPopupNotice;
    private static PFDlgPopupConnect m_dlgPopupConnect;
    public static PFDlgWaitState m_dlgWaitState;
    private static PFDlgOption m_dlgOption;
    private static PFDlgPopupPackage m_dlgPopupPackage;
    private static PFDlgHelpOption m_dlgHelpOption;
    public static PFDlgHelpInfo m_dlgHelpInfo;
    private static PFDlgLoading m_dlgLoading;
    private static PFDlgPatchLoading m_dlgPatchLoading;
    private static PFDlgPopupCheckWifi m_dlgPopupCheckWifi;
    private static PFDlgPointStateUI m_dlgPopupPointStateUI;
    private static PFDlgRainbowState m_DlgRainbow;

    /// <summary>
    /// Pools for repeated overlays. Each list only grows: the Get methods below reuse an entry
    /// whose GameObject is inactive and append a new one only when none is free, so a list's Count
    /// is also the suffix given to the next created instance.
    /// </summary>
    private static List<PFDlgCommonProgress> m_listDlgCommonProgress = new List<PFDlgCommonProgress>();
    private static List<PFDlgCommonProgressUI> m_listDlgCommonProgressUI = new List<PFDlgCommonProgressUI>();
    private static List<PFDlgCommonDelay> m_listDlgCommonDelay = new List<PFDlgCommonDelay>();
    private static List<PFDlgClearState> m_listDlgClearState = new List<PFDlgClearState>();
    private static List<PFDlgClearProgress> m_listDlgClearProgress = new List<PFDlgClearProgress>();
    private static List<PFDlgSpellState> m_listDlgSpellState = new List<PFDlgSpellState>();
    private static List<PFDlgSkillState> m_listDlgSkillState = new List<PFDlgSkillState>();

    /// <summary>
    /// Releases a chosen set of cached dialogs. The fields are read directly so nothing is created
    /// during teardown. Most dialogs are removed by GameObject name through QUADELORMgr and have
    /// their field nulled, so their property loads a fresh instance on the next access; a few are
    /// only reset or emptied and stay cached.
    /// </summary>
    public static void Destroy()
    {
        // Removal is by the component's GameObject name, so the name must still match the one the
        // manager registered. Nulling the field afterwards makes dlgPizza fetch "DlgMain_Pizza"
        // again and re-stamp its id.
        if (null != m_dlgPizza)
        {
            QUADELORMgr.Inst.RemoveDlgItem(m_dlgPizza.name);
            m_dlgPizza = null;
        }
        if (null != m_dlgPasta)
        {
            QUADELORMgr.Inst.RemoveDlgItem(m_dlgPasta.name);
            m_dlgPasta = null;
        }
        if (null != m_dlgCheese)
        {
            QUADELORMgr.Inst.RemoveDlgItem(m_dlgCheese.name);
            m_dlgCheese = null;
        }
        if (null != m_dlgMeat)
        {
            QUADELORMgr.Inst.RemoveDlgItem(m_dlgMeat.name);
            m_dlgMeat = null;
        }
        if (null != m_dlgDough)
        {
            QUADELORMgr.Inst.RemoveDlgItem(m_dlgDough.name);
            m_dlgDough = null;
        }
        if (null != m_dlgSource)
        {
            QUADELORMgr.Inst.RemoveDlgItem(m_dlgSource.name);
            m_dlgSource = null;
        }
        if (null != m_dlgMaterialShop)
        {
            QUADELORMgr.Inst.RemoveDlgItem(m_dlgMaterialShop.name);
            m_dlgMaterialShop = null;
        }
        // The meat shop is destroyed with Unity's GameObject.Destroy instead of the manager's
        // RemoveDlgItem. Unity completes that destruction at the end of the frame, and the field
        // is cleared at once so dlgMeatShop reloads on next use.
        if (null != m_dlgMeatShop)
        {
            GameObject.Destroy(m_dlgMeatShop.gameObject);
            m_dlgMeatShop = null;
        }
        
        // The item shop keeps its cached instance; only its Reset is called, so m_dlgItemShop
        // still points at the same component afterwards.
        if (null != m_dlgItemShop)
        {
            m_dlgItemShop.Reset();
        }

        // The two interior-inventory popups are moved under the QUADELORMgr transform before the
        // inventory itself is removed. If they sit under the inventory's hierarchy, this keeps
        // them from being taken down with it. Their fields are not cleared, so they stay usable.
        if (null != m_dlgInteriorInventory)
        {
            if (null != m_dlgPopupInteriorInventory)
            {
                m_dlgPopupInteriorInventory.transform.parent = QUADELORMgr.Inst.transform;
            }
            if (null != m_dlgPopupInteriorInventory2F)
            {
                m_dlgPopupInteriorInventory2F.transform.parent = QUADELORMgr.Inst.transform;
            }
            QUADELORMgr.Inst.RemoveDlgItem(m_dlgInteriorInventory.name);
            m_dlgInteriorInventory = null;
        }
        if (null != m_dlgNPCEmployment)
        {
            QUADELORMgr.Inst.RemoveDlgItem(m_dlgNPCEmployment.name);
            m_dlgNPCEmployment = null;
        }
        if (null != m_dlgFriend)
        {
            QUADELORMgr.Inst.RemoveDlgItem(m_dlgFriend.name);
            m_dlgFriend = null;
        }
        if (null != m_dlgSocialShop)
        {
            QUADELORMgr.Inst.RemoveDlgItem(m_dlgSocialShop.name);
            m_dlgSocialShop = null;
        }
        if (null != m_dlgFriendMainUI)
        {
            QUADELORMgr.Inst.RemoveDlgItem(m_dlgFriendMainUI.name);
            m_dlgFriendMainUI = null;
        }
        // The screen effect's own Destroy is called but the field is kept. The next
        // dlgScreenEffect access therefore returns the same component and re-activates its
        // GameObject if it was switched off.
        if (null != m_dlgScreenEffect)
        {
            m_dlgScreenEffect.Destroy();
        }
        if (null != m_dlgAchievement)
        {
            QUADELORMgr.Inst.RemoveDlgItem(m_dlgAchievement.name);
            m_dlgAchievement = null;
        }

        // Only the period dialog's items are cleared. The dialog instance stays cached in
        // m_dlgItemPeriod.
        if (null != m_dlgItemPeriod)
        {
            m_dlgItemPeriod.DeleteAllItem();
        }
        
    }

    /// <summary>
    /// Removes every pooled seat marker from the manager by name, then empties the list. Because
    /// the names are built from the list count, clearing it means the next GetDlgSeatState creates
    /// "DlgSeatState_0" again. The removals must run before Clear, while the names are still
    /// available.
    /// </summary>
    public static void DestroySeatState()
    {
        foreach (PFDlgSeatState dlgSeat in m_listDlgSeatState)
        {
            QUADELORMgr.Inst.RemoveDlgItem(dlgSeat.name);
        }
        m_listDlgSeatState.Clear();
    }

    /// <summary>
    /// Casts the object ID to E_FOOD_TYPE and returns the pizza or pasta dialog through its
    /// property, which may load it on this call. Any other value returns null. For example, passing
    /// (int)E_FOOD_TYPE.E_FOOD_PASTA yields dlgPasta.
    /// </summary>
    public static PFDlgMainFood FindDlgMainFood(int nObjectID)
    {
        E_FOOD_TYPE eID = (E_FOOD_TYPE)nObjectID;
        switch (eID)
        {
            case E_FOOD_TYPE.E_FOOD_PIZZA: return dlgPizza;
            case E_FOOD_TYPE.E_FOOD_PASTA: return dlgPasta;
            default: break;
        }
        return null;
    }

    /// <summary>
    /// Same lookup for the four instant-food stations. Cheese, dough, meat and source map to their
    /// dialogs, loading on demand; any other ID returns null.
    /// </summary>
    public static PFDlgInstantFood FindDlgInstantFood(int nObjectID)
    {
        E_FOOD_TYPE eID = (E_FOOD_TYPE)nObjectID;
        switch (eID)
        {
            case E_FOOD_TYPE.E_FOOD_CHEESE: return dlgCheese;
            case E_FOOD_TYPE.E_FOOD_DOUGH: return dlgDough;
            case E_FOOD_TYPE.E_FOOD_MEAT: return dlgMeat;
            case E_FOOD_TYPE.E_FOOD_SOURCE: return dlgSource;
            default: break;
        }
        return null;
    }

    /// <summary>
    /// Maps the shop food types to the material or meat shop dialog, loading them on demand; other
    /// IDs give null.
    /// </summary>
    public static PFDlgShop FindDlgShop(int nObjectID)
    {
        E_FOOD_TYPE eID = (E_FOOD_TYPE)nObjectID;
        switch (eID)
        {
            case E_FOOD_TYPE.E_FOOD_SHOP_FOOD: return dlgMtrlShop;
            case E_FOOD_TYPE.E_FOOD_SHOP_MEAT: return dlgMeatShop;
            default: break;
        }
        return null;
    }
    /// <summary>
    /// Only E_FOOD_SALAD resolves to a daily-food dialog; any other ID returns null.
    /// </summary>
    public static PFDlgDailyFood FindDlgDaily(int nObjectID)
    {
        E_FOOD_TYPE eID = (E_FOOD_TYPE)nObjectID;

        switch (eID)        
        {
            case E_FOOD_TYPE.E_FOOD_SALAD: return dlgSalad;
            default: break;
        }
        return null;
    }    

	/// <summary>
	/// Only E_FOOD_DRINK resolves to the vending machine dialog; every other ID returns null.
	/// </summary>
	public static PFDlgVendingMachine FindDlgVendingMachine(int nObjectID )
	{
		E_FOOD_TYPE eID = (E_FOOD_TYPE)nObjectID;
		
		switch( eID )		
		{
		case E_FOOD_TYPE.E_FOOD_DRINK: return dlgDrink;
		default: break;
		}
		return null;
	}

    /// <summary>
    /// Carries out a UI link, for example from a quest or help entry. Depending on eLink it opens a
    /// shop tab, forwards to Move2Shop, shows the employment dialog or moves a 2D camera and
    /// switches the main UI view. nTarget is read as an item ID, a material ID or a food type,
    /// depending on the case.
    /// </summary>
    public static void Move2Link(E_Link eLink, int nTarget)  
    {
        switch (eLink)
        {
            case E_Link.InteriorItem:
                // When nTarget is a known item, the item shop opens on the tab for that item's
                // shop type, through _LinkInteriorShop.
                S_ItemXML stItem = default(S_ItemXML);
                if (PFXmlMgr.Inst.m_xmlItem.GetItem(nTarget, out stItem))
                {
                    _LinkInteriorShop(stItem, stItem.eInvenType == E_INVEN_TYPE.Item ? true : false);
                }
                else
                {
                    // When no item has ID nTarget, the value is read instead as both an item type
                    // and a food type to pick a shop type. The link then opens on the first item
                    // of that shop's first group.
                    Dictionary<E_SHOP_TYPE, List<int>> hashShop = PFXmlMgr.Inst.m_xmlItem.hashShop;
                    E_SHOP_TYPE eShopType = PFXmlMgr.Inst.m_xmlItem.GetShopType((E_ITEM_TYPE)nTarget, (E_FOOD_TYPE)nTarget);
                    // E_SHOP_TYPE.Total is treated as "no shop found", and the link does nothing
                    // in that case.
                    if (eShopType != E_SHOP_TYPE.Total)
                    {
                        // Example: if hashShop maps the shop type to groups [5, 7], group 5 is
                        // looked up in hashGroup. The first item listed there decides the tab. An
                        // empty group list skips the jump.
                        List<int> listGroup = hashShop[eShopType];
                        if (null != listGroup && 0 < listGroup.Count)
                        {
                            List<int> listItems = null;
                            if (PFXmlMgr.Inst.m_xmlItem.hashGroup.TryGetValue(listGroup[0], out listItems))
                            {
                                if (PFXmlMgr.Inst.m_xmlItem.GetItem(listItems[0], out stItem))
                                {
                                    _LinkInteriorShop(stItem, stItem.eInvenType == E_INVEN_TYPE.Item ? true : false);
                                }
                            }
                        }
                    }
                }
                break;
            // Looks up the material by nTarget and opens the shop given by its nLinkID. An unknown
            // material does nothing, and a link ID of 0 returns early inside Move2Shop.
            case E_Link.MaterialItem:
                S_MATERIAL sMtrl = default(S_MATERIAL);
                if (PFXmlMgr.Inst.m_xmlMaterial.GetData(nTarget, out sMtrl))
                {
                    Move2Shop(sMtrl.nLinkID);
                }
                break;
            // Plays a sound cue and shows the NPC employment dialog, loading it first if it is not
            // cached.
            case E_Link.Employee:
                PFSoundMgr.Inst.Play("4");
                dlgNPCEmployment.show = true;
                break;
            // Centres the interior camera on the configured first-floor position, resets its zoom
            // to its default, then switches the main UI to the first view with
            // SetChangeView(true).
            case E_Link.Object1F://Main UI
                PFData.Inst.camera2DInterior.SetMove(PFConfig.m_vCameraPos1st);
                PFData.Inst.camera2DInterior.SetZoom(PFData.Inst.camera2DInterior.m_fDefault);

                dlgMainUI.SetChangeView(true);
                break;
            // The opposite of Object1F: switches the main UI view off first, then moves the
            // functionality camera to the second-floor focus point at default zoom.
            case E_Link.Object2F://Main UI
                dlgMainUI.SetChangeView(false);
                PFData.Inst.camera2DFunctionality.SetMove(PFConfig.m_vFocusObject2F);
                PFData.Inst.camera2DFunctionality.SetZoom(PFData.Inst.camera2DFunctionality.m_fDefault);
                break;
            // Moves the functionality camera to a fixed x/y and keeps its current z, so only the
            // 2D position changes. Move2Shop uses the same point when nShopID is 1.
            case E_Link.Plant:
                dlgMainUI.SetChangeView(false);
                PFData.Inst.camera2DFunctionality.SetMove(new Vector3(-311, -82, PFData.Inst.camera2DFunctionality.transform.position.z));
                PFData.Inst.camera2DFunctionality.SetZoom(PFData.Inst.camera2DFunctionality.m_fDefault);
                break;
            // Only pizza, pasta, drink and salad food types lead anywhere here; _LinkTools ignores
            // every other value.
            case E_Link.FoodTool1F:
                _LinkTools(nTarget);
                break;
        }
    }

    /// <summary>
    /// Routes a shop or station ID to its in-world object or dialog. Instant-food stations are
    /// clicked when ready, shops are clicked, and the social market opens its window. Every nonzero
    /// ID, matched or not, ends with the main UI switched to the second view.
    /// </summary>
    public static void Move2Shop(int nShopID)
    {
        // 0 means "no link", so nothing happens, not even the final view change.
        if(nShopID == 0)
        {
            return;
        }

        // ID 1 also pans the functionality camera to the fixed spot used by the Plant link before
        // the switch runs. The camera's z is kept.
        if (nShopID == 1)
        {
            PFData.Inst.camera2DFunctionality.SetMove(new Vector3(-311, -82, PFData.Inst.camera2DFunctionality.transform.position.z));
            PFData.Inst.camera2DFunctionality.SetZoom(PFData.Inst.camera2DFunctionality.m_fDefault);
        }

        E_FOOD_TYPE eShopID = (E_FOOD_TYPE)nShopID;
        switch (eShopID)
        {
            case E_FOOD_TYPE.E_FOOD_DOUGH:
            case E_FOOD_TYPE.E_FOOD_SOURCE:
            case E_FOOD_TYPE.E_FOOD_MEAT:
            case E_FOOD_TYPE.E_FOOD_CHEESE:
                // Finds the live instant-food station for this ID. If none exists, nothing is
                // clicked and only the final view switch applies.
                S_Instant instant = PFMgr.Inst.m_Instant.Find(nShopID);
                if (null != instant)
                {
                    // A station in the Ready state receives a simulated click, so it behaves
                    // exactly as if the player had tapped it.
                    if (E_INSTANT_STATE.Ready == instant.objectInstant.state)
                    {
                        instant.objectInstant.OnClick();
                    }
                    else
                    {
                        // A station that is not ready is shown instead: the view switches and the
                        // camera focuses on the second-floor objects at default zoom.
                        // SetChangeView(false) is then called a second time after the switch.
                        dlgMainUI.SetChangeView(false);
                        PFData.Inst.camera2DFunctionality.SetMove(PFConfig.m_vFocusObject2F);
                        PFData.Inst.camera2DFunctionality.SetZoom(PFData.Inst.camera2DFunctionality.m_fDefault);
                    }
                }
                break;
            // Both shop IDs resolve through PFMgr's shop registry. A found shop object gets the
            // same OnClick a tap would trigger.
            case E_FOOD_TYPE.E_FOOD_SHOP_FOOD:
            case E_FOOD_TYPE.E_FOOD_SHOP_MEAT:
                S_Shop shop = PFMgr.Inst.m_Shop.Find(nShopID);
                if (null != shop)
                {
                    shop.objShop.OnClick();
                }
                break;

            // The social market has no world object here; its dialog window is opened directly,
            // loading it if needed.
            case E_FOOD_TYPE.E_FOOD_SOCIALMARKET:
                dlgSocialShop.ShowWindow(true);
                break;
        }

        dlgMainUI.SetChangeView(false);
    }

    /// <summary>
    /// Created under "UI/Dialog" on first access. Unlike most getters, this one also re-activates
    /// the GameObject on every access, so callers always get an active effect even after Destroy
    /// switched it off.
    /// </summary>
    public static PFDlgScreenEffect dlgScreenEffect
    {
        get
        {
            if (null == m_dlgScreenEffect)
            {
                GameObject effect = QUADELORMgr.Inst.AddDlgItem("UI/Dialog", "DlgScreenEffect");
                m_dlgScreenEffect = effect.GetComponent<PFDlgScreenEffect>();
            }

            if (!m_dlgScreenEffect.gameObject.activeSelf)
            {
                m_dlgScreenEffect.gameObject.SetActive(true);
            }
            
            return m_dlgScreenEffect;
        }
    }

    /// <summary>
    /// Lazily added from "UI/Dialog". The setter below is how callers release it.
    /// </summary>
    public static PFDlgPrologue dlgPrologue
    {
        get
        {
            if (null == m_dlgPrologue)
            {
                GameObject goUI = QUADELORMgr.Inst.AddDlgItem("UI/Dialog", "DlgPrologue");
                m_dlgPrologue = goUI.GetComponent<PFDlgPrologue>();
            }
			
            return m_dlgPrologue;
        }
        // Assigning any value, null or not, removes "DlgPrologue" from the manager and clears the
        // field when one is cached. The next get builds a new instance.
        set
        {
            if (null != m_dlgPrologue)
            {
                QUADELORMgr.Inst.RemoveDlgItem("DlgPrologue");
                m_dlgPrologue = null;
            }
        }
    }

    /// <summary>
    /// Added under "UI/Dialog" on first use and kept for the rest of the session. No setter or
    /// Destroy path releases it.
    /// </summary>
    public static PFDlgToastMessage dlgToastMessage
    {
        get
        {
            if (null == m_dlgToastMessage)
            {
                GameObject toastMessage = QUADELORMgr.Inst.AddDlgItem("UI/Dialog", "DlgToastMessage");
                m_dlgToastMessage = toastMessage.GetComponent<PFDlgToastMessage>();
            }

            return m_dlgToastMessage;
        }
    }

    /// <summary>
    /// The debug dialog is activated once, right after it is created. Later accesses return it in
    /// whatever active state other code has left it.
    /// </summary>
    public static PFDlgDebug dlgDebug
    {
        get
        {
            if (null == m_dlgDebug)
            {
                GameObject goDlgDebug = QUADELORMgr.Inst.AddDlgItem("UI/Dialog", "DlgDebug");
                m_dlgDebug = goDlgDebug.GetComponent<PFDlgDebug>();
                m_dlgDebug.gameObject.SetActive(true);
            }
            return m_dlgDebug;
        }
    }

    /// <summary>
    /// Like the debug dialog, this and the next few dialogs are created under "UI/Dialog" and
    /// switched on only at creation time. Nothing in this class removes them.
    /// </summary>
    public static PFDlgTutorialScreen dlgTutorialScreen
    {
        get
        {
            if (null == m_dlgTutorialScreen)
            {
                GameObject goDlgTutorialScreen = QUADELORMgr.Inst.AddDlgItem("UI/Dialog", "DlgTutorialScreen");
                m_dlgTutorialScreen = goDlgTutorialScreen.GetComponent<PFDlgTutorialScreen>();
                m_dlgTutorialScreen.gameObject.SetActive(true);
            }
            return m_dlgTutorialScreen;
        }
    }

    public static PFDlgPopupSecurity dlgPopupSecurity
    {
        get
        {
            if (null == m_dlgPopupSecurity)
            {
                GameObject goDlgPopupSecurity = QUADELORMgr.Inst.AddDlgItem("UI/Dialog", "DlgPopupSecurity");
                m_dlgPopupSecurity = goDlgPopupSecurity.GetComponent<PFDlgPopupSecurity>();
                m_dlgPopupSecurity.gameObject.SetActive(true);
            }
            return m_dlgPopupSecurity;
        }
    }
    
    public static PFDlgPopupCoupon dlgPopupCoupon
    {
        get
        {
            if (null == m_dlgPopupCoupon)
            {
                GameObject goDlgPopupCoupon = QUADELORMgr.Inst.AddDlgItem("UI/Dialog", "DlgPopupCoupon");
                m_dlgPopupCoupon = goDlgPopupCoupon.GetComponent<PFDlgPopupCoupon>();
                m_dlgPopupCoupon.gameObject.SetActive(true);
            }
            return m_dlgPopupCoupon;
        }
    }

    public static PFDlgEventList dlgEventList
    {
        get
        {
            if (null == m_dlgEventList)
            {
                GameObject goDlgEventList = QUADELORMgr.Inst.AddDlgItem("UI/Dialog", "DlgEventList");
                m_dlgEventList = goDlgEventList.GetComponent<PFDlgEventList>();
                m_dlgEventList.gameObject.SetActive(true);
            }
            return m_dlgEventList;
        }
    }

    public static PFDlgPopupEvent dlgPopupEvent
    {
        get
        {
            if (null == m_dlgPopupEvent)
            {
                GameObject goDlgPopupEvent = QUADELORMgr.Inst.AddDlgItem("UI/Dialog", "DlgPopupEvent");
                m_dlgPopupEvent = goDlgPopupEvent.GetComponent<PFDlgPopupEvent>();
                m_dlgPopupEvent.gameObject.SetActive(true);
            }
            return m_dlgPopupEvent;
        }
    }

    /// <summary>
    /// From here on, most getters fetch an existing dialog by name through PFResource.GetDlgItem
    /// rather than creating one. If that lookup returns null, the field stays null, the getter
    /// returns null and the lookup is retried on the next access.
    /// </summary>
    public static PFDlgWaitSelectUI dlgWaitSelectUI
    {
        get
        {
            if (null == m_dlgWaitSelectUI)
            {
                QUADELORBase uiWaitSelectUI = PFResource.GetDlgItem("DlgWaitSelectUI");
                if (null != uiWaitSelectUI)
                {
                    m_dlgWaitSelectUI = uiWaitSelectUI.GetComponent<PFDlgWaitSelectUI>();
                }
            }
            return m_dlgWaitSelectUI;
        }
    }

    public static PFDlgTalk dlgTalk
    {
        get
        {
            if (null == m_dlgTalk)
            {
                QUADELORBase uiTalk = PFResource.GetDlgItem("DlgTalk");
                if (null != uiTalk)
                {
                    m_dlgTalk = uiTalk.GetComponent<PFDlgTalk>();
                }
            }
            return m_dlgTalk;
        }
    }

    /// <summary>
    /// The main UI is reached by many helpers here, including Move2Link, Move2Shop and CloseUI's
    /// neighbours. They call it without a null check, so the "DlgMainUI" resource lookup has to
    /// succeed before those paths run.
    /// </summary>
    public static PFDlgMainUI dlgMainUI
    {
        get
        {
            if (null == m_dlgMainUI)
            {
                QUADELORBase uiMainUI = PFResource.GetDlgItem("DlgMainUI");
                if (null != uiMainUI)
                {
                    m_dlgMainUI = uiMainUI.GetComponent<PFDlgMainUI>();
                }
            }
            return m_dlgMainUI;
        }
    }    

    /// <summary>
    /// Destroy clears this field, so after Destroy the next access looks "DlgFriendMainUI" up
    /// again.
    /// </summary>
    public static PFDlgFriendMainUI dlgFriendMainUI
    {
        get
        {
            if (null == m_dlgFriendMainUI)
            {                
                QUADELORBase uiFriendMainUI = PFResource.GetDlgItem("DlgFriendMainUI");
                if (null != uiFriendMainUI)
                {
                    m_dlgFriendMainUI = uiFriendMainUI.GetComponent<PFDlgFriendMainUI>();
                }                
            }
            return m_dlgFriendMainUI;
        }
    }

    public static PFDlgEditMode dlgEditMode
    {
        get
        {
            if (null == m_dlgEditMode)
            {
                QUADELORBase uiEditMode = PFResource.GetDlgItem("DlgEditMode");
                if (null != uiEditMode)
                {
                    m_dlgEditMode = uiEditMode.GetComponent<PFDlgEditMode>();
                }
            }
            return m_dlgEditMode;
        }
    }

    /// <summary>
    /// CloseUI goes through this property, so calling CloseUI before the state dialog exists
    /// triggers its lookup.
    /// </summary>
    public static PFDlgState dlgState
    {
        get
        {
            if (null == m_dlgState)
            {
                QUADELORBase uiState = PFResource.GetDlgItem("DlgState");
                if (null != uiState)
                {
                    m_dlgState = uiState.GetComponent<PFDlgState>();
                }
            }
            return m_dlgState;
        }
    }

    public static PFDlgQuestList dlgQuestList
    {
        get
        {
            if (null == m_dlgQuestList)
            {
                QUADELORBase uiQuestList = PFResource.GetDlgItem("DlgQuestList");
                if (null != uiQuestList)
                {
                    m_dlgQuestList = uiQuestList.GetComponent<PFDlgQuestList>();
                }
            }
            return m_dlgQuestList;
        }
    }

    /// <summary>
    /// The food inventory is looked up under the resource name "DlgInventory", not a name matching
    /// the property.
    /// </summary>
    public static PFDlgFoodInven dlgFoodInven
    {
        get
        {
            if (null == m_dlgFoodInven)
            {
                QUADELORBase uiFoodInven = PFResource.GetDlgItem("DlgInventory");
                if (null != uiFoodInven)
                {
                    m_dlgFoodInven = uiFoodInven.GetComponent<PFDlgFoodInven>();
                }
            }
            return m_dlgFoodInven;
        }
    }

    /// <summary>
    /// Destroy keeps this instance and only resets it. _LinkInteriorShop and _LinkTools write
    /// selTabLink here before showing the window.
    /// </summary>
    public static PFDlgItemShop dlgItemShop
    {
        get
        {
            if (null == m_dlgItemShop)
            {
                QUADELORBase uiItemShop = PFResource.GetDlgItem("DlgItemShop");
                if (null != uiItemShop)
                {
                    m_dlgItemShop = uiItemShop.GetComponent<PFDlgItemShop>();
                }
            }
            return m_dlgItemShop;
        }
    }

    public static PFDlgItemShopGroup dlgItemShopGroup
    {
        get
        {
            if (null == m_dlgItemShopGroup)
            {
                QUADELORBase uiItemShopGroup = PFResource.GetDlgItem("DlgItemShopGroup");
                if (null != uiItemShopGroup)
                {
                    m_dlgItemShopGroup = uiItemShopGroup.GetComponent<PFDlgItemShopGroup>();
                }
            }
            return m_dlgItemShopGroup;
        }
    }

    /// <summary>
    /// Destroy removes this dialog after re-parenting the two interior-inventory popups. The next
    /// access then looks it up again by name.
    /// </summary>
    public static PFDlgInteriorInventory dlgInteriorInventory
    {
        get
        {
            if (null == m_dlgInteriorInventory)
            {
                QUADELORBase uiInteriorInventory = PFResource.GetDlgItem("DlgInteriorInventory");
                if (null != uiInteriorInventory)
                {
                    m_dlgInteriorInventory = uiInteriorInventory.GetComponent<PFDlgInteriorInventory>();
                }
            }
            return m_dlgInteriorInventory;
        }
    }

    public static PFDlgNPCEmployment dlgNPCEmployment
    {
        get
        {
            if (null == m_dlgNPCEmployment)
            {
                QUADELORBase uiNPCEmployment = PFResource.GetDlgItem("DlgNPCEmployment");
                if (null != uiNPCEmployment)
                {
                    m_dlgNPCEmployment = uiNPCEmployment.GetComponent<PFDlgNPCEmployment>();
                }
            }
            return m_dlgNPCEmployment;
        }
    }
#region Food
    /// <summary>
    /// After each successful lookup, including a reload after Destroy nulled the field, the getter
    /// writes E_FOOD_PIZZA into id. That keeps the dialog's identity in step with FindDlgMainFood.
    /// </summary>
    public static PFDlgMainFood dlgPizza
    {
        get
        {
            if (null == m_dlgPizza)
            {
                QUADELORBase uiPizza = PFResource.GetDlgItem("DlgMain_Pizza");
                if (null != uiPizza)
                {
                    m_dlgPizza = uiPizza.GetComponent<PFDlgMainFood>();
                    m_dlgPizza.id = (int)E_FOOD_TYPE.E_FOOD_PIZZA;
                }
            }
            return m_dlgPizza;
        }
    }
    /// <summary>
    /// Same as the pizza getter, but with the "DlgMain_Pasta" resource and E_FOOD_PASTA as id.
    /// </summary>
    public static PFDlgMainFood dlgPasta
    {
        get
        {
            if (null == m_dlgPasta)
            {
                QUADELORBase uiPasta = PFResource.GetDlgItem("DlgMain_Pasta");
                if (null != uiPasta)
                {
                    m_dlgPasta = uiPasta.GetComponent<PFDlgMainFood>();
                    m_dlgPasta.id = (int)E_FOOD_TYPE.E_FOOD_PASTA;
                }
            }
            return m_dlgPasta;
        }
    }
    /// <summary>
    /// The instant-food getters follow one pattern: look up "DlgInstant_&lt;name&gt;" and stamp the
    /// matching E_FOOD_TYPE into id. The id is written only when the lookup succeeds.
    /// </summary>
    public static PFDlgInstantFood dlgCheese
    {
        get
        {
            if (null == m_dlgCheese)
            {
                QUADELORBase uiCheese = PFResource.GetDlgItem("DlgInstant_Cheese");
                if (null != uiCheese)
                {
                    m_dlgCheese = uiCheese.GetComponent<PFDlgInstantFood>();
                    m_dlgCheese.id = (int)E_FOOD_TYPE.E_FOOD_CHEESE;
                }
            }
            return m_dlgCheese;
        }
    }
    public static PFDlgInstantFood dlgMeat
    {
        get
        {
            if (null == m_dlgMeat)
            {
                QUADELORBase uiMeat = PFResource.GetDlgItem("DlgInstant_Meat");
                if (null != uiMeat)
                {
                    m_dlgMeat = uiMeat.GetComponent<PFDlgInstantFood>();
                    m_dlgMeat.id = (int)E_FOOD_TYPE.E_FOOD_MEAT;
                }
            }
            return m_dlgMeat;
        }
    }
    public static PFDlgInstantFood dlgDough
    {
        get
        {
            if (null == m_dlgDough)
            {
                QUADELORBase uiDough = PFResource.GetDlgItem("DlgInstant_Dough");
                if (null != uiDough)
                {
                    m_dlgDough = uiDough.GetComponent<PFDlgInstantFood>();
                    m_dlgDough.id = (int)E_FOOD_TYPE.E_FOOD_DOUGH;
                }
            }
            return m_dlgDough;
        }
    }
    public static PFDlgInstantFood dlgSource
    {
        get
        {
            if (null == m_dlgSource)
            {
                QUADELORBase uiSource = PFResource.GetDlgItem("DlgInstant_Source");
                if (null != uiSource)
                {
                    m_dlgSource = uiSource.GetComponent<PFDlgInstantFood>();
                    m_dlgSource.id = (int)E_FOOD_TYPE.E_FOOD_SOURCE;
                }
            }
            return m_dlgSource;
        }
    }
#endregion
    /// <summary>
    /// The property name differs from its backing field m_dlgMaterialShop. It loads
    /// "DlgShop_Material" and tags it with E_FOOD_SHOP_FOOD, which is the value FindDlgShop and
    /// Move2Shop switch on.
    /// </summary>
    public static PFDlgShop dlgMtrlShop
    {
        get
        {
            if (null == m_dlgMaterialShop)
            {
                QUADELORBase uiMtrlShop = PFResource.GetDlgItem("DlgShop_Material");
                if (null != uiMtrlShop)
                {
                    m_dlgMaterialShop = uiMtrlShop.GetComponent<PFDlgShop>();
                    m_dlgMaterialShop.id = (int)E_FOOD_TYPE.E_FOOD_SHOP_FOOD;
                }
            }
            return m_dlgMaterialShop;
        }
    }
    /// <summary>
    /// Loads "DlgShop_Meat" and tags it E_FOOD_SHOP_MEAT. Because Destroy destroys this GameObject
    /// directly, a later access must find a fresh "DlgShop_Meat" through the lookup.
    /// </summary>
    public static PFDlgShop dlgMeatShop
    {
        get
        {
            if (null == m_dlgMeatShop)
            {
                QUADELORBase uiMeatShop = PFResource.GetDlgItem("DlgShop_Meat");
                if (null != uiMeatShop)
                {
                    m_dlgMeatShop = uiMeatShop.GetComponent<PFDlgShop>();
                    m_dlgMeatShop.id = (int)E_FOOD_TYPE.E_FOOD_SHOP_MEAT;
                }
            }
            return m_dlgMeatShop;
        }
    }

    /// <summary>
    /// The drink vending machine is tagged with E_FOOD_DRINK, matching the only case
    /// FindDlgVendingMachine accepts.
    /// </summary>
    public static PFDlgVendingMachine dlgDrink
    {
        get
        {
            if (null == m_dlgDrink)
            {
                QUADELORBase uiDrink = PFResource.GetDlgItem("DlgVendingMachine_Drink");
                if (null != uiDrink)
                {
                    m_dlgDrink = uiDrink.GetComponent<PFDlgVendingMachine>();
                    m_dlgDrink.id = (int)E_FOOD_TYPE.E_FOOD_DRINK;
                }
            }
            return m_dlgDrink;
        }
    }

    /// <summary>
    /// Tagged E_FOOD_SALAD, the only ID FindDlgDaily maps to a dialog.
    /// </summary>
    public static PFDlgDailyFood dlgSalad
    {
        get
        {
            if (null == m_dlgSalad)
            {
                QUADELORBase uiSalad = PFResource.GetDlgItem("DlgDaily_Salad");
                if (null != uiSalad)
                {
                    m_dlgSalad = uiSalad.GetComponent<PFDlgDailyFood>();
                    m_dlgSalad.id = (int)E_FOOD_TYPE.E_FOOD_SALAD;
                }
            }
            return m_dlgSalad;
        }
    }

    /// <summary>
    /// The edit dialogs all resolve to PFDlgEdit. The resource name passed to GetDlgItem is what
    /// decides which placement panel the caller gets.
    /// </summary>
    public static PFDlgEdit dlgEdit2stBuy
    {
        get
        {
            if (null == m_dlgEdit2stBuy)
            {
                QUADELORBase uiEdit2stBuy = PFResource.GetDlgItem("DlgEdit2stBuy");
                if (null != uiEdit2stBuy)
                {
                    m_dlgEdit2stBuy = uiEdit2stBuy.GetComponent<PFDlgEdit>();
                }
            }
            return m_dlgEdit2stBuy;
        }
    }

    public static PFDlgEdit dlgEditPlantBuy
    {
        get
        {
            if (null == m_dlgEditPlantBuy)
            {
                QUADELORBase uiEditPlantBuy = PFResource.GetDlgItem("DlgEditPlantBuy");
                if (null != uiEditPlantBuy)
                {
                    m_dlgEditPlantBuy = uiEditPlantBuy.GetComponent<PFDlgEdit>();
                }
            }
            return m_dlgEditPlantBuy;
        }
    }

    public static PFDlgEdit dlgEditFurniture
    {
        get
        {
            if (null == m_dlgEditFurniture)
            {
                QUADELORBase uiEditFurniture = PFResource.GetDlgItem("DlgEditFurniture");
                if (null != uiEditFurniture)
                {
                    m_dlgEditFurniture = uiEditFurniture.GetComponent<PFDlgEdit>();
                }
            }
            return m_dlgEditFurniture;
        }
    }

    public static PFDlgEdit dlgEditFurnitureBuy
    {
        get
        {
            if (null == m_dlgEditFurnitureBuy)
            {
                QUADELORBase uiEditFurnitureBuy = PFResource.GetDlgItem("DlgEditFurnitureBuy");
                if (null != uiEditFurnitureBuy)
                {
                    m_dlgEditFurnitureBuy = uiEditFurnitureBuy.GetComponent<PFDlgEdit>();
                }
            }
            return m_dlgEditFurnitureBuy;
        }
    }

    public static PFDlgEdit dlgEditTile
    {
        get
        {
            if (null == m_dlgEditTile)
            {
                QUADELORBase uiEditTile = PFResource.GetDlgItem("DlgEditTile");
                if (null != uiEditTile)
                {
                    m_dlgEditTile = uiEditTile.GetComponent<PFDlgEdit>();
                }
            }
            return m_dlgEditTile;
        }
    }

    public static PFDlgEdit dlgEditTileBuy
    {
        get
        {
            if (null == m_dlgEditTileBuy)
            {
                QUADELORBase uiEditTileBuy = PFResource.GetDlgItem("DlgEditTileBuy");
                if (null != uiEditTileBuy)
                {
                    m_dlgEditTileBuy = uiEditTileBuy.GetComponent<PFDlgEdit>();
                }
            }
            return m_dlgEditTileBuy;
        }
    }

    /// <summary>
    /// The popup getters from here on follow the same lookup-by-name pattern. Nothing in this class
    /// ever releases these popups, so once found they stay cached.
    /// </summary>
    public static PFDlgPopupPeriodItemDelete dlgPopupPeriodItemDelete
    {
        get
        {
            if (null == m_dlgPopupPeriodItemDelete)
            {
                QUADELORBase uiPopupPeriodItemDelete = PFResource.GetDlgItem("DlgPopupPeriodItemDelete");
                if (null != uiPopupPeriodItemDelete)
                {
                    m_dlgPopupPeriodItemDelete = uiPopupPeriodItemDelete.GetComponent<PFDlgPopupPeriodItemDelete>();
                }
            }
            return m_dlgPopupPeriodItemDelete;
        }
    }

    public static PFDlgPopupMiniGame dlgPopupMiniGame
    {
        get
        {
            if (null == m_dlgPopupMiniGame)
            {
                QUADELORBase uiPopupMiniGame = PFResource.GetDlgItem("DlgPopupMiniGame");
                if (null != uiPopupMiniGame)
                {
                    m_dlgPopupMiniGame = uiPopupMiniGame.GetComponent<PFDlgPopupMiniGame>();
                }
            }
            return m_dlgPopupMiniGame;
        }
    }

    public static PFDlgPopupRecommend dlgPopupRecommend
    {
        get
        {
            if (null == m_dlgPopupRecommend)
            {
                QUADELORBase uiPopupRecommend = PFResource.GetDlgItem("DlgPopupRecommend");
                if (null != uiPopupRecommend)
                {
                    m_dlgPopupRecommend = uiPopupRecommend.GetComponent<PFDlgPopupRecommend>();
                }
            }
            return m_dlgPopupRecommend;
        }
    }

    public static PFDlgPopupSkill dlgPopupSkill
    {
        get
        {
            if (null == m_dlgPopupSkill)
            {
                QUADELORBase uiPopupSkill = PFResource.GetDlgItem("DlgPopupSkill");
                if (null != uiPopupSkill)
                {
                    m_dlgPopupSkill = uiPopupSkill.GetComponent<PFDlgPopupSkill>();
                }
            }
            return m_dlgPopupSkill;
        }
    }

    public static PFDlgPopupFoodInvenIncAmount dlgPopupFoodInvenIncAmount
    {
        get
        {
            if (null == m_dlgPopupFoodInvenIncAmount)
            {
                QUADELORBase uiPopupFoodInvenIncAmount = PFResource.GetDlgItem("DlgPopupFoodInvenIncAmount");
                if (null != uiPopupFoodInvenIncAmount)
                {
                    m_dlgPopupFoodInvenIncAmount = uiPopupFoodInvenIncAmount.GetComponent<PFDlgPopupFoodInvenIncAmount>();
                }
            }
            return m_dlgPopupFoodInvenIncAmount;
        }
    }

    public static PFDlgPopupBuyMaterial dlgPopupBuyMaterial
    {
        get
        {
            if (null == m_dlgPopupBuyMaterial)
            {
                QUADELORBase uiPopupBuyMaterial = PFResource.GetDlgItem("DlgPopupBuyMaterial");
                if (null != uiPopupBuyMaterial)
                {
                    m_dlgPopupBuyMaterial = uiPopupBuyMaterial.GetComponent<PFDlgPopupBuyMaterial>();
                }
            }
            return m_dlgPopupBuyMaterial;
        }
    }

    public static PFDlgPopupMoveInven dlgPopupMoveInven
    {
        get
        {
            if (null == m_dlgPopupMoveInven)
            {
                QUADELORBase uiPopupMoveInven = PFResource.GetDlgItem("DlgPopupMoveInven");
                if (null != uiPopupMoveInven)
                {
                    m_dlgPopupMoveInven = uiPopupMoveInven.GetComponent<PFDlgPopupMoveInven>();
                }
            }
            return m_dlgPopupMoveInven;
        }
    }

    public static PFDlgPopupAllPlacement dlgPopupAllPlacement
    {
        get
        {
            if (null == m_dlgPopupAllPlacement)
            {
                QUADELORBase uiPopupAllPlacement = PFResource.GetDlgItem("DlgPopupAllPlacement");
                if (null != uiPopupAllPlacement)
                {
                    m_dlgPopupAllPlacement = uiPopupAllPlacement.GetComponent<PFDlgPopupAllPlacement>();
                }
            }
            return m_dlgPopupAllPlacement;
        }
    }

    /// <summary>
    /// Destroy re-parents this popup under QUADELORMgr before removing the interior inventory, and
    /// keeps this field unchanged.
    /// </summary>
    public static PFDlgPopupInteriorInventory dlgPopupInteriorInventory
    {
        get
        {
            if (null == m_dlgPopupInteriorInventory)
            {
                QUADELORBase uiPopupInteriorInventory = PFResource.GetDlgItem("DlgPopupInteriorInventory");
                if (null != uiPopupInteriorInventory)
                {
                    m_dlgPopupInteriorInventory = uiPopupInteriorInventory.GetComponent<PFDlgPopupInteriorInventory>();
                }
            }
            return m_dlgPopupInteriorInventory;
        }
    }

    /// <summary>
    /// Shares its type with the first-floor popup and gets the same re-parenting in Destroy.
    /// </summary>
    public static PFDlgPopupInteriorInventory dlgPopupInteriorInventory2F
    {
        get
        {
            if (null == m_dlgPopupInteriorInventory2F)
            {
                QUADELORBase uiPopupInteriorInventory2F = PFResource.GetDlgItem("DlgPopupInteriorInventory2F");
                if (null != uiPopupInteriorInventory2F)
                {
                    m_dlgPopupInteriorInventory2F = uiPopupInteriorInventory2F.GetComponent<PFDlgPopupInteriorInventory>();
                }
            }
            return m_dlgPopupInteriorInventory2F;
        }
    }

    public static PFDlgPopupEmployment dlgPopupEmployment
    {
        get
        {
            if (null == m_dlgPopupEmployment)
            {
                QUADELORBase uiPopupEmployment = PFResource.GetDlgItem("DlgPopupEmployment");
                if (null != uiPopupEmployment)
                {
                    m_dlgPopupEmployment = uiPopupEmployment.GetComponent<PFDlgPopupEmployment>();
                }
            }
            return m_dlgPopupEmployment;
        }
    }

    /// <summary>
    /// Backed by the public field m_dlgFoodState, so other code can also reach it without
    /// triggering the lookup.
    /// </summary>
    public static PFDlgPopupFoodState dlgFoodState
    {
        get
        {
            if (null == m_dlgFoodState)
            {
                QUADELORBase uiFoodState = PFResource.GetDlgItem("DlgPopupFoodState");
                if (null != uiFoodState)
                {
                    m_dlgFoodState = uiFoodState.GetComponent<PFDlgPopupFoodState>();
                }
            }
            return m_dlgFoodState;
        }
    }

    /// <summary>
    /// Backed by m_dlgInvenInfo, a public field whose name differs from the property's.
    /// </summary>
    public static PFDlgPopupInvenItem dlgPopupInvenItem
    {
        get
        {
            if (null == m_dlgInvenInfo)
            {
                QUADELORBase uiInvenInfo = PFResource.GetDlgItem("DlgPopupInvenItem");
                if (null != uiInvenInfo)
                {
                    m_dlgInvenInfo = uiInvenInfo.GetComponent<PFDlgPopupInvenItem>();
                }
            }
            return m_dlgInvenInfo;
        }
    }

    public static PFDlgPopupTableState dlgTableState
    {
        get
        {
            if (null == m_dlgTableState)
            {
                QUADELORBase uiTablestate = PFResource.GetDlgItem("DlgPopupTableState");
                if (null != uiTablestate)
                {
                    m_dlgTableState = uiTablestate.GetComponent<PFDlgPopupTableState>();
                }
            }
            return m_dlgTableState;
        }
    }

    public static PFDlgPopupFoodStateMsg dlgFoodStateMsg
    {
        get
        {
            if (null == m_dlgFoodStateMsg)
            {
                QUADELORBase uiFoodStateMsg = PFResource.GetDlgItem("DlgPopupFoodStateMsg");
                if (null != uiFoodStateMsg)
                {
                    m_dlgFoodStateMsg = uiFoodStateMsg.GetComponent<PFDlgPopupFoodStateMsg>();
                }
            }
            return m_dlgFoodStateMsg;
        }
    }

    public static PFDlgPopupTableStateMsg dlgTableStateMsg   
    {
        get
        {
            if (null == m_dlgTableStateMsg)
            {
                QUADELORBase uiTableStateMsg = PFResource.GetDlgItem("DlgPopupTableStateMsg");
                if (null != uiTableStateMsg)
                {
                    m_dlgTableStateMsg = uiTableStateMsg.GetComponent<PFDlgPopupTableStateMsg>();
                }
            }

            return m_dlgTableStateMsg;
        }
    }

    public static PFDlgPopupOK dlgPopupOK
    {
        get
        {
            if (null == m_dlgPopupOK)
            {
                QUADELORBase uiPopupOK = PFResource.GetDlgItem("DlgPopupOK");
                if (null != uiPopupOK)
                {
                    m_dlgPopupOK = uiPopupOK.GetComponent<PFDlgPopupOK>();
                }
            }
            return m_dlgPopupOK;
        }
    }

    public static PFDlgPopupItemBuy dlgPopupItemBuy
    {
        get
        {
            if (null == m_dlgPopupItemBuy)
            {
                QUADELORBase uiPopupItemBuy = PFResource.GetDlgItem("DlgPopupItemBuy");
                if (null != uiPopupItemBuy)
                {
                    m_dlgPopupItemBuy = uiPopupItemBuy.GetComponent<PFDlgPopupItemBuy>();
                }
            }
            return m_dlgPopupItemBuy;
        }
    }

    public static PFDlgPopupItemBuyExtend dlgPopupItemBuyExtend
    {
        get
        {
            if (null == m_dlgPopupItemBuyExtend)
            {
                QUADELORBase uiPopupItemBuyExtend = PFResource.GetDlgItem("DlgPopupItemBuyExtend");
                if (null != uiPopupItemBuyExtend)
                {
                    m_dlgPopupItemBuyExtend = uiPopupItemBuyExtend.GetComponent<PFDlgPopupItemBuyExtend>();
                }
            }
            return m_dlgPopupItemBuyExtend;
        }
    }

    public static PFDlgPopupUseItem dlgPopupUseItem
    {
        get
        {
            if (null == m_dlgPopupUseItem)
            {
                QUADELORBase uiPopupUseItem = PFResource.GetDlgItem("DlgPopupUseItem");
                if (null != uiPopupUseItem)
                {
                    m_dlgPopupUseItem = uiPopupUseItem.GetComponent<PFDlgPopupUseItem>();
                }
            }
            return m_dlgPopupUseItem;
        }
    }

    public static PFDlgPopupPlantChange dlgPopupPlantChange
    {
        get
        {
            if (null == m_dlgPopupPlantChange)
            {
                QUADELORBase uiPopupPlantChange = PFResource.GetDlgItem("DlgPopupPlantChange");
                if (null != uiPopupPlantChange)
                {
                    m_dlgPopupPlantChange = uiPopupPlantChange.GetComponent<PFDlgPopupPlantChange>();
                }
            }
            return m_dlgPopupPlantChange;
        }
    }

    public static PFDlgPopupPlantHarvest dlgPopupPlantHarvest
    {
        get
        {
            if (null == m_dlgPopupPlantHarvest)
            {
                QUADELORBase uiPopupPlantHarvest = PFResource.GetDlgItem("DlgPopupPlantHarvest");
                if (null != uiPopupPlantHarvest)
                {
                    m_dlgPopupPlantHarvest = uiPopupPlantHarvest.GetComponent<PFDlgPopupPlantHarvest>();
                }
            }
            return m_dlgPopupPlantHarvest;
        }
    }
    
    /// <summary>
    /// Backed by m_dlgSQuest. The resource name is "DlgQuest".
    /// </summary>
    public static PFDlgQuest dlgQuest
    {
        get
        {
            if (null == m_dlgSQuest)
            {
                QUADELORBase uiQuest = PFResource.GetDlgItem("DlgQuest");
                if (null != uiQuest)
                {
                    m_dlgSQuest = uiQuest.GetComponent<PFDlgQuest>();
                }
            }
            return m_dlgSQuest;
        }
    }

    public static PFDlgReward dlgReward
    {
        get
        {
            if (null == m_dlgReward)
            {
                QUADELORBase uiReward = PFResource.GetDlgItem("DlgReward");                
                if (null != uiReward)
                {
                    m_dlgReward = uiReward.GetComponent<PFDlgReward>();
                }
            }
            return m_dlgReward;
        }
    }

    public static PFDlgPopupQuestReward dlgPopupQuestRewardMsg   
    {
        get
        {
            if (null == m_dlgQuestRewardMsg)
            {
                QUADELORBase uiQuestRewardMsg = PFResource.GetDlgItem("DlgPopupQuestReward");
                if (null != uiQuestRewardMsg)
                {
                    m_dlgQuestRewardMsg = uiQuestRewardMsg.GetComponent<PFDlgPopupQuestReward>();
                }
            }

            return m_dlgQuestRewardMsg;
        }
    }

	public static PFDlgPopupUpgrade dlgPopupUpgrade
	{
		get
		{
			if (null == m_dlgPopupUpgrade)
			{
				QUADELORBase uiPopupUpgrade = PFResource.GetDlgItem("DlgPopupUpgrade");
				if (null != uiPopupUpgrade)
				{
					m_dlgPopupUpgrade = uiPopupUpgrade.GetComponent<PFDlgPopupUpgrade>();
				}
			}
			return m_dlgPopupUpgrade;
		}
	}

    public static PFDlgPopupAchievement dlgPopupAchievement
    {
        get
        {
            if (null == m_dlgPopupAchievement)
            {
                QUADELORBase uiPopupAchievement = PFResource.GetDlgItem("DlgPopupAchievement");
                if (null != uiPopupAchievement)
                {
                    m_dlgPopupAchievement = uiPopupAchievement.GetComponent<PFDlgPopupAchievement>();
                }
            }
            return m_dlgPopupAchievement;
        }
    }

    public static PFDlgPopupAchievementRewardBasic dlgPopupAchievementRewardBasic
    {
        get
        {
            if (null == m_dlgPopupAchievementRewardBasic)
            {
                QUADELORBase uiPopupAchievementRewardBasic = PFResource.GetDlgItem("DlgPopupAchievement_Reward_Basic");
                if (null != uiPopupAchievementRewardBasic)
                {
                    m_dlgPopupAchievementRewardBasic = uiPopupAchievementRewardBasic.GetComponent<PFDlgPopupAchievementRewardBasic>();
                }
            }
            return m_dlgPopupAchievementRewardBasic;
        }
    }

    /// <summary>
    /// The resource name "DlgPopupAchievement_Reward_Lift_Menu" differs from the property name, so
    /// a search for the property name will not find the asset.
    /// </summary>
    public static PFDlgPopupAchievementRewardMenu dlgPopupAchievementRewardMenu
    {
        get
        {
            if (null == m_dlgPopupAchievementRewardMenu)
            {
                QUADELORBase uiPopupAchievementRewardMenu = PFResource.GetDlgItem("DlgPopupAchievement_Reward_Lift_Menu");
                if (null != uiPopupAchievementRewardMenu)
                {
                    m_dlgPopupAchievementRewardMenu = uiPopupAchievementRewardMenu.GetComponent<PFDlgPopupAchievementRewardMenu>();
                }
            }
            return m_dlgPopupAchievementRewardMenu;
        }
    }

    /// <summary>
    /// The mini-game dialogs are public fields filled by name lookup. Destroy releases none of
    /// them, so once found they persist.
    /// </summary>
    public static PFDlgMiniGameReady dlgMGReady
    {
        get
        {
            if (null == m_dlgMGReady)
            {
                QUADELORBase uiMGReady = PFResource.GetDlgItem("DlgMiniGameReady");
                if (null != uiMGReady)
                {
                    m_dlgMGReady = uiMGReady.GetComponent<PFDlgMiniGameReady>();
                }
            }
            return m_dlgMGReady;
        }
    }

    public static PFDlgMiniGameNone dlgMGNone
    {
        get
        {
            if (null == m_dlgMGNone)
            {
                QUADELORBase uiMGNone = PFResource.GetDlgItem("DlgMiniGameNone");
                if (null != uiMGNone)
                {
                    m_dlgMGNone = uiMGNone.GetComponent<PFDlgMiniGameNone>();
                }
            }
            return m_dlgMGNone;
        }
    }

    public static PFDlgMiniGameGetItem dlgMGGetItem
    {
        get
        {
            if (null == m_dlgMGGetItem)
            {
                QUADELORBase uiMGGetItem = PFResource.GetDlgItem("DlgMiniGameGetItem");
                if (null != uiMGGetItem)
                {
                    m_dlgMGGetItem = uiMGGetItem.GetComponent<PFDlgMiniGameGetItem>();
                }
            }
            return m_dlgMGGetItem;
        }
    }

    public static PFDlgMiniGameMemory dlgMGMemory
    {
        get
        {
            if (null == m_dlgMGMemory)
            {
                QUADELORBase uiMGMemory = PFResource.GetDlgItem("DlgMiniGameMemory");
                if (null != uiMGMemory)
                {
                    m_dlgMGMemory = uiMGMemory.GetComponent<PFDlgMiniGameMemory>();
                }
            }
            return m_dlgMGMemory;
        }
    }
    public static PFDlgMiniGameSlice dlgMGSlice
    {
        get
        {
            if (null == m_dlgMGSlice)
            {
                QUADELORBase uiMGSlice = PFResource.GetDlgItem("DlgMiniGameSlice");
                if (null != uiMGSlice)
                {
                    m_dlgMGSlice = uiMGSlice.GetComponent<PFDlgMiniGameSlice>();
                }
            }
            return m_dlgMGSlice;
        }
    }
    public static PFDlgMiniGameTiming dlgMGTiming
    {
        get
        {
            if (null == m_dlgMGTiming)
            {
                QUADELORBase uiMGTiming = PFResource.GetDlgItem("DlgMiniGameTiming");
                if (null != uiMGTiming)
                {
                    m_dlgMGTiming = uiMGTiming.GetComponent<PFDlgMiniGameTiming>();
                }
            }
            return m_dlgMGTiming;
        }
    }
    public static PFDlgMiniGameTouch dlgMGTouch
    {
        get
        {
            if (null == m_dlgMGTouch)
            {
                QUADELORBase uiMGTouch = PFResource.GetDlgItem("DlgMiniGameTouch");
                if (null != uiMGTouch)
                {
                    m_dlgMGTouch = uiMGTouch.GetComponent<PFDlgMiniGameTouch>();
                }
            }
            return m_dlgMGTouch;
        }
    }

    /// <summary>
    /// Returns the single named seat-state dialog. The pooled per-seat markers come from
    /// GetDlgSeatState instead.
    /// </summary>
    public static PFDlgSeatState dlgSeatState
    {
        get
        {
            if (null == m_dlgSeatState)
            {
                QUADELORBase uiSeatState = PFResource.GetDlgItem("DlgSeatState");
                if (null != uiSeatState)
                {
                    m_dlgSeatState = uiSeatState.GetComponent<PFDlgSeatState>();
                }
            }
            return m_dlgSeatState;
        }
    }

    /// <summary>
    /// Hands out a spell-state overlay. The first pooled one whose GameObject is inactive is
    /// returned unchanged; otherwise a new one is added. The method does not activate the instance
    /// it returns, so the caller is expected to show it.
    /// </summary>
    public static PFDlgSpellState GetDlgSpellState() 
    {
        foreach (PFDlgSpellState state in m_listDlgSpellState)
        {
            if (!state.gameObject.activeSelf)
            {
                return state;
            }
        }

        PFDlgSpellState spellState = null;
        // New instances are named from the pool size. With three entries already pooled, the new
        // one is "DlgSpellState_3". A null result from AddDlgItem leaves the pool unchanged and
        // returns null.
        GameObject goSpell = QUADELORMgr.Inst.AddDlgItem(PFResource.FindUI("DlgSpellState"), "DlgSpellState_" + m_listDlgSpellState.Count.ToString());
        if (null != goSpell)
        {            
            spellState = goSpell.GetComponent<PFDlgSpellState>();
            
            m_listDlgSpellState.Add(spellState);
        }
        return spellState;
    }

    /// <summary>
    /// Same pooling as the spell overlays, for skill overlays named "DlgSkillState_&lt;count&gt;".
    /// </summary>
    public static PFDlgSkillState GetDlgSkillState() 
    {
        foreach (PFDlgSkillState state in m_listDlgSkillState)
        {
            if (!state.gameObject.activeSelf)
            {
                return state;
            }
        }

        PFDlgSkillState skillState = null;
        GameObject goSkill = QUADELORMgr.Inst.AddDlgItem(PFResource.FindUI("DlgSkillState"), "DlgSkillState_" + m_listDlgSkillState.Count.ToString());
        if (null != goSkill)
        {
            skillState = goSkill.GetComponent<PFDlgSkillState>();

            m_listDlgSkillState.Add(skillState);
        }
        return skillState;
    }

    /// <summary>
    /// Pooled clear-progress overlays keyed by a table index. The index is written on both reuse
    /// and creation so that FindDlgClearProgress can later locate the active one for that index.
    /// </summary>
    public static PFDlgClearProgress GetDlgClearProgress(int nItemIndex)
    {
        foreach (PFDlgClearProgress progress in m_listDlgClearProgress)
        {
            if (!progress.gameObject.activeSelf)
            {
                // A reused overlay keeps its previous tableIndex until this assignment, so the
                // index must be set before it is returned.
                progress.tableIndex = nItemIndex;
                return progress;
            }
        }

        PFDlgClearProgress clearState = null;
        GameObject goClear = QUADELORMgr.Inst.AddDlgItem(PFResource.FindUI("DlgClearProgress"), "DlgClearProgress_" + m_listDlgClearProgress.Count.ToString());
        if (null != goClear)
        {            
            if (null != (clearState = goClear.GetComponent<PFDlgClearProgress>()))
            {
                clearState.tableIndex = nItemIndex;
            }

            m_listDlgClearProgress.Add(clearState);            
        }
        return clearState;
    }

    /// <summary>
    /// Pooled progress overlays for world targets. A reused instance gets its callback, target and
    /// flags replaced and is shown through uiShow. Normal and water variants live in the same list
    /// but are never swapped for each other.
    /// </summary>
    public static PFDlgCommonProgress GetDlgCommonProgress(EVDAZOLayerImage target, PFDlgCommonProgress.func func, bool IsInterior, bool IsShowEditMode, bool IsWater)
    {
        foreach (PFDlgCommonProgress progress in m_listDlgCommonProgress)
        {
            // Reuse needs both an inactive GameObject and a matching isWater flag. An idle normal
            // bar is skipped when a water bar is requested, and a new water bar is created
            // instead.
            if (!progress.gameObject.activeSelf && IsWater == progress.isWater)
            {
                progress.callback = func;
                progress.isInterior = IsInterior;
                progress.target = target;
                progress.showEditMode = IsShowEditMode;
                progress.uiShow.show = true;
                return progress;
            }
        }
        // The water flag picks the prefab. Because both kinds share one list, the suffix counts
        // both: with two normal bars pooled, a first water bar is named
        // "DlgCommonProgressWater_2".
        string strUI = !IsWater ? "DlgCommonProgress" : "DlgCommonProgressWater";
        PFDlgCommonProgress commProgress = null;
        GameObject goProgress = QUADELORMgr.Inst.AddDlgItem(PFResource.FindUI(strUI), 
            strUI + "_" + m_listDlgCommonProgress.Count.ToString());
        if (null != goProgress)
        {
            if (null != (commProgress = goProgress.GetComponent<PFDlgCommonProgress>()))
            {
                commProgress.callback = func;
                commProgress.isInterior = IsInterior;
                commProgress.target = target;
                commProgress.showEditMode = IsShowEditMode;
                commProgress.uiShow.show = true;
                // isWater is written only on creation. Reused entries already match by the check
                // above, so the flag never changes after an instance is made.
                commProgress.isWater = IsWater;
                m_listDlgCommonProgress.Add(commProgress);
            }
        }
        return commProgress;
    }

    /// <summary>
    /// Pooled progress bars for UI targets. Selection works as in GetDlgCommonProgress, including
    /// the shared list for water and normal kinds, but only the callback, target and visibility are
    /// set.
    /// </summary>
    public static PFDlgCommonProgressUI GetDlgCommonProgressUI(GameObject goTarget, PFDlgCommonProgressUI.func func, bool IsWater )
    {
        foreach (PFDlgCommonProgressUI progress in m_listDlgCommonProgressUI)
        {
            if (!progress.gameObject.activeSelf && IsWater == progress.isWater)
            {
                progress.callback = func;
                progress.target = goTarget;
                progress.uiShow.show = true;
                return progress;
            }
        }
        string strUI = !IsWater ? "DlgCommonProgressUI" : "DlgCommonProgressWaterUI";
        PFDlgCommonProgressUI commProgress = null;
        GameObject goProgress = QUADELORMgr.Inst.AddDlgItem(PFResource.FindUI(strUI),
            strUI + "_" + m_listDlgCommonProgressUI.Count.ToString());
        if (null != goProgress)
        {
            if (null != (commProgress = goProgress.GetComponent<PFDlgCommonProgressUI>()))
            {
                commProgress.callback = func;
                commProgress.target = goTarget;
                commProgress.uiShow.show = true;
                commProgress.isWater = IsWater;
                m_listDlgCommonProgressUI.Add(commProgress);
            }
        }
        return commProgress;
    }

    /// <summary>
    /// Pooled delay overlays. An inactive one is reused with the new callback and target and then
    /// shown; otherwise a new "DlgCommonDelay_&lt;count&gt;" is created and set up the same way.
    /// </summary>
    public static PFDlgCommonDelay GetDlgCommonDelay(GameObject goTarget, PFDlgCommonDelay.func func)
    {
        foreach (PFDlgCommonDelay delay in m_listDlgCommonDelay)
        {
            if (!delay.gameObject.activeSelf)
            {
                delay.callback = func;
                delay.target = goTarget;
                delay.uiShow.show = true;
                return delay;
            }
        }

        PFDlgCommonDelay commDelay = null;
        GameObject goDelay = QUADELORMgr.Inst.AddDlgItem(PFResource.FindUI("DlgCommonDelay"), "DlgCommonDelay_" + m_listDlgCommonDelay.Count.ToString());
        if (null != goDelay)
        {
            if (null != (commDelay = goDelay.GetComponent<PFDlgCommonDelay>()))
            {
                commDelay.callback = func;
                commDelay.target = goTarget;
                commDelay.uiShow.show = true;
                m_listDlgCommonDelay.Add(commDelay);
            }
        }
        return commDelay;
    }

    /// <summary>
    /// Pooled clear-state overlays keyed by table index. Reuse and creation both record nItemIndex
    /// so that FindDlgClearState(int) can match it later.
    /// </summary>
    public static PFDlgClearState GetDlgClearState(int nItemIndex)
    {
        foreach (PFDlgClearState state in m_listDlgClearState)
        {
            if (!state.gameObject.activeSelf)
            {
                state.tableIndex = nItemIndex;
                return state;
            }
        }

        PFDlgClearState clearState = null;
        GameObject goClear = QUADELORMgr.Inst.AddDlgItem(PFResource.FindUI("DlgClearState"), "DlgClearState_" + m_listDlgClearState.Count.ToString());
        if (null != goClear)
        {            
            if (null != (clearState = goClear.GetComponent<PFDlgClearState>()))
            {
                clearState.tableIndex = nItemIndex;
            }

            m_listDlgClearState.Add(clearState);            
        }
        return clearState;
    }

    /// <summary>
    /// Returns the first active clear state whose tableIndex equals nItemIndex, or null. Inactive
    /// ones are ignored even if their index matches, since they may be left over from earlier use.
    /// </summary>
    public static PFDlgClearState FindDlgClearState(int nItemIndex)
    {
        foreach (PFDlgClearState state in m_listDlgClearState)
        {
            if (state.gameObject.activeSelf && state.tableIndex == nItemIndex)
            {
                return state;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first active clear state that has no dlgProgress attached, or null when every
    /// active one already has a progress or none are active.
    /// </summary>
    public static PFDlgClearState FindDlgClearState()
    {
        foreach (PFDlgClearState state in m_listDlgClearState)
        {
            if (state.gameObject.activeSelf)
            {
                if (null == state.dlgProgress)
                {
                    return state;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Looks up the active clear-progress overlay for a table index. Only active entries count, for
    /// the same reason as in FindDlgClearState.
    /// </summary>
    public static PFDlgClearProgress FindDlgClearProgress(int nItemIndex)
    {
        foreach (PFDlgClearProgress state in m_listDlgClearProgress)
        {
            if (state.gameObject.activeSelf && state.tableIndex == nItemIndex)
            {
                return state;
            }
        }
        return null;
    }

    /// <summary>
    /// Kinds of floating point pop-ups. GetDlgPoint gives each kind its own pool and prefab, while
    /// GetDlgPointUI serves only Action, Cash, Money and Social. Total marks the end of the list.
    /// </summary>
    public enum E_DLGPOINT
    {
        Action,
        Cash,
        Money,
        Social,
        Exp,
        Help,
        Food,
        Item,
        Price,
        Time,

        Total,
    }

    /// <summary>
    /// One pool per E_DLGPOINT kind, so idle pop-ups of one kind are never handed out as another.
    /// </summary>
    private static List<PFDlgPointState> m_listDlgPointAction = new List<PFDlgPointState>();
    private static List<PFDlgPointState> m_listDlgPointCash = new List<PFDlgPointState>();
    private static List<PFDlgPointState> m_listDlgPointMoney = new List<PFDlgPointState>();
    private static List<PFDlgPointState> m_listDlgPointSocial = new List<PFDlgPointState>();
    private static List<PFDlgPointState> m_listDlgPointExp = new List<PFDlgPointState>();
    private static List<PFDlgPointState> m_listDlgPointHelp = new List<PFDlgPointState>();
    private static List<PFDlgPointState> m_listDlgPointFood = new List<PFDlgPointState>();
    private static List<PFDlgPointState> m_listDlgPointItem = new List<PFDlgPointState>();
    private static List<PFDlgPointState> m_listDlgPointPrice = new List<PFDlgPointState>();
    private static List<PFDlgPointState> m_listDlgPointTime = new List<PFDlgPointState>();
    
    /// <summary>
    /// Hands out a floating point pop-up for a world object. The switch picks the pool and prefab
    /// name. An inactive entry in that pool is re-aimed at goTarget and bound to mainCamera, which
    /// its world-to-screen positioning uses; otherwise a new one is created.
    /// </summary>
    public static PFDlgPointState GetDlgPoint(E_DLGPOINT ePoint, GameObject goTarget, Camera mainCamera)
    {
        List<PFDlgPointState> list = null;
        string strUI = null;
        switch (ePoint)
        {
            case E_DLGPOINT.Action:
                list = m_listDlgPointAction;
                strUI = "DlgPointAction";
                break;
            case E_DLGPOINT.Cash:
                list = m_listDlgPointCash;
                strUI = "DlgPointCash";
                break;
            case E_DLGPOINT.Money: 
                list = m_listDlgPointMoney;
                strUI = "DlgPointMoney";
                break;
            case E_DLGPOINT.Social:
                list = m_listDlgPointSocial;
                strUI = "DlgPointSocial";
                break;
            case E_DLGPOINT.Exp:
                list = m_listDlgPointExp;
                strUI = "DlgPointExp";
                break;
            case E_DLGPOINT.Help:
                list = m_listDlgPointHelp;
                strUI = "DlgPointHelp";
                break;
            // The Food kind uses the prefab "DlgPointFoodAmount", the one name that does not
            // follow the "DlgPoint" plus kind pattern.
            case E_DLGPOINT.Food:
                list = m_listDlgPointFood;
                strUI = "DlgPointFoodAmount";
                break;
            case E_DLGPOINT.Item:
                list = m_listDlgPointItem;
                strUI = "DlgPointItem";
                break;
            case E_DLGPOINT.Price:
                list = m_listDlgPointPrice;
                strUI = "DlgPointPrice";
                break;
            case E_DLGPOINT.Time:
                list = m_listDlgPointTime;
                strUI = "DlgPointTime";
                break;
            default: break;
        }

        foreach (PFDlgPointState state in list)
        {
            if (!state.gameObject.activeSelf)
            {
                state.uiPosWorld2Screen.mainCamera = mainCamera;
                state.target = goTarget;
                return state;
            }
        }

        PFDlgPointState pointState = null;
        // Example: with four cash pop-ups already pooled, a new one is added as "DlgPointCash_4".
        GameObject goPoint = QUADELORMgr.Inst.AddDlgItem(PFResource.FindUI(strUI), strUI + "_" + list.Count.ToString());
        if (null != goPoint)
        {
            if (null != (pointState = goPoint.GetComponent<PFDlgPointState>()))
            {
                pointState.uiPosWorld2Screen.mainCamera = mainCamera;
                pointState.target = goTarget;
            }
            // The new GameObject is added to the pool even if it lacks a PFDlgPointState. Only the
            // camera and target setup is skipped in that case.
            list.Add(pointState);
        }
        return pointState;
    }

    /// <summary>
    /// Pool of per-seat markers, emptied by DestroySeatState and hidden by ResetSeatState.
    /// </summary>
    private static List<PFDlgSeatState> m_listDlgSeatState = new List<PFDlgSeatState>();
    /// <summary>
    /// Reuse here does not depend on activeSelf. A seat marker counts as free when its state is
    /// E_STATE.Total, so one that is hidden but still holds a state is not handed out.
    /// </summary>
    public static PFDlgSeatState GetDlgSeatState()
    {
        foreach (PFDlgSeatState state in m_listDlgSeatState)
        {
            if (PFDlgSeatState.E_STATE.Total == state.state)
            {
                return state;
            }            
        }
        
        PFDlgSeatState seatState = null;
        // New markers are named "DlgSeatState_<count>". FindUI gets an extra false argument here
        // that the other pool methods do not pass.
        GameObject goSeat = QUADELORMgr.Inst.AddDlgItem(PFResource.FindUI("DlgSeatState", false), "DlgSeatState_" + m_listDlgSeatState.Count.ToString());
        if (null != goSeat)
        {
            seatState = goSeat.GetComponent<PFDlgSeatState>();

            m_listDlgSeatState.Add(seatState);
        }
        return seatState;
    }
    /// <summary>
    /// Hides every pooled seat marker. Markers whose panel is disabled are switched off with
    /// showImmediately(false); enabled ones go through the normal show = false path.
    /// </summary>
    public static void ResetSeatState()
    {
        foreach (PFDlgSeatState state in m_listDlgSeatState)
        {
            if (!state.uiPanel.enabled)
            {
                state.uiShow.showImmediately = false;
                continue;
            }

            state.uiShow.show = false;
        }
    }
    /// <summary>
    /// Resets every pooled common progress bar and hides it immediately, making all of them idle
    /// and available to GetDlgCommonProgress again.
    /// </summary>
    public static void ResetCommonProgress()
    {
        foreach (PFDlgCommonProgress progress in m_listDlgCommonProgress)
        {
            progress.Reset();
            progress.uiShow.showImmediately = false;
        }
    }

    /// <summary>
    /// Pool of drop icons. Unlike the other pools, this method activates the icon itself, both on
    /// reuse and on creation.
    /// </summary>
    private static List<PFDlgDropIcon> m_listDlgDropIcon = new List<PFDlgDropIcon>();
    public static PFDlgDropIcon GetDlgDropIcon()
    {
        foreach (PFDlgDropIcon icon in m_listDlgDropIcon)
        {
            if (!icon.gameObject.activeSelf)
            {
                icon.gameObject.SetActive(true);
                return icon;
            }
        }

        PFDlgDropIcon dropIcon = null;
        // The suffix has no underscore: the third icon created is named "DlgDropIcon2".
        GameObject go = QUADELORMgr.Inst.AddDlgItem(PFResource.FindUI("DlgDropIcon"), "DlgDropIcon" + m_listDlgDropIcon.Count.ToString());
        if (null != go)
        {
            dropIcon = go.GetComponent<PFDlgDropIcon>();

            m_listDlgDropIcon.Add(dropIcon);
            go.SetActive(true);
        }
        return dropIcon;
    }

    /// <summary>
    /// Created under "UI/Dialog" on first access. Assigning any value through the setter removes
    /// "DlgLoginBG" and clears the cache.
    /// </summary>
    public static PFDlgLoginBG dlgLoginBG
    {
        get
        {
            if (null == m_dlgLoginBG)
            {
                GameObject goBG = QUADELORMgr.Inst.AddDlgItem("UI/Dialog", "DlgLoginBG");
                m_dlgLoginBG = goBG.GetComponent<PFDlgLoginBG>();
            }
            return m_dlgLoginBG;
        }
        set
        {
            if (null != m_dlgLoginBG)
            {
                QUADELORMgr.Inst.RemoveDlgItem("DlgLoginBG");
                m_dlgLoginBG = null;
            }
        }
    }

    /// <summary>
    /// Same pattern as the login background, registered and removed as "DlgVisitBG".
    /// </summary>
    public static PFDlgLoginBG dlgVisitBG
    {
        get
        {
            if (null == m_dlgVisitBG)
            {
                GameObject goBG = QUADELORMgr.Inst.AddDlgItem("UI/Dialog", "DlgVisitBG");
                m_dlgVisitBG = goBG.GetComponent<PFDlgLoginBG>();
            }
            return m_dlgVisitBG;
        }
        set
        {
            if (null != m_dlgVisitBG)
            {
                QUADELORMgr.Inst.RemoveDlgItem("DlgVisitBG");
                m_dlgVisitBG = null;
            }
        }
    }

    /// <summary>
    /// The login dialogs follow the create-on-get, remove-on-set pattern. The setter ignores the
    /// value it is given, so assigning null is the usual way to release a dialog, and a later get
    /// rebuilds it.
    /// </summary>
    public static PFDlgLogin dlgLogin
    {
        get
        {
            if (null == m_dlgLogin)
            {
                GameObject goLogin = QUADELORMgr.Inst.AddDlgItem("UI/Dialog", "DlgLogin");
                m_dlgLogin = goLogin.GetComponent<PFDlgLogin>();
            }
            return m_dlgLogin;
        }
        set
        {
            if (null != m_dlgLogin)
            {
                QUADELORMgr.Inst.RemoveDlgItem("DlgLogin");
                m_dlgLogin = null;
            }
        }
    }

    /// <summary>
    /// The account creation dialog is released the same way, by name "DlgCreateAccount".
    /// </summary>
    public static PFDlgCreateAccount dlgCreateAccount
    {
        get
        {
            if (null == m_dlgCreateAccount)
            {
                GameObject goAccount = QUADELORMgr.Inst.AddDlgItem("UI/Dialog", "DlgCreateAccount");
                m_dlgCreateAccount = goAccount.GetComponent<PFDlgCreateAccount>();
            }
            return m_dlgCreateAccount;
        }
        set
        {
            if (null != m_dlgCreateAccount)
            {
                QUADELORMgr.Inst.RemoveDlgItem("DlgCreateAccount");
                m_dlgCreateAccount = null;
            }
        }
    }

    public static PFDlgPopupCheckCreateID dlgPopupCheckCreateID
    {
        get
        {
            if (null == m_dlgPopupCheckCreateID)
            {
                GameObject goPopup = QUADELORMgr.Inst.AddDlgItem("UI/Dialog", "DlgPopupCheckCreateID");
                m_dlgPopupCheckCreateID = goPopup.GetComponent<PFDlgPopupCheckCreateID>();
            }
            return m_dlgPopupCheckCreateID;
        }
        set
        {
            if (null != m_dlgPopupCheckCreateID)
            {
                QUADELORMgr.Inst.RemoveDlgItem("DlgPopupCheckCreateID");
                m_dlgPopupCheckCreateID = null;
            }
        }
    }

    public static PFDlgPopupNotice dlgPopupNotice
    {
        get
        {
            if (null == m_dlgPopupNotice)
            {
                GameObject goPopup = QUADELORMgr.Inst.AddDlgItem("UI/Dialog", "DlgPopupNotice");
                m_dlgPopupNotice = goPopup.GetComponent<PFDlgPopupNotice>();
            }
            return m_dlgPopupNotice;
        }
        set
        {
            if (null != m_dlgPopupNotice)
            {
                QUADELORMgr.Inst.RemoveDlgItem("DlgPopupNotice");
                m_dlgPopupNotice = null;
            }
        }
    }

    public static PFDlgPopupConnect dlgPopupConnect
    {
        get
        {
            if (null == m_dlgPopupConnect)
            {
                GameObject goPopup = QUADELORMgr.Inst.AddDlgItem("UI/Dialog", "DlgPopupConnect");
                m_dlgPopupConnect = goPopup.GetComponent<PFDlgPopupConnect>();
            }
            return m_dlgPopupConnect;
        }
        set
        {
            if (null != m_dlgPopupConnect)
            {
                QUADELORMgr.Inst.RemoveDlgItem("DlgPopupConnect");
                m_dlgPopupConnect = null;
            }
        }
    }

    /// <summary>
    /// The wait state has no setter, so once created under "UI/Dialog" it stays for the session.
    /// </summary>
    public static PFDlgWaitState dlgWaitState
    {
        get
        {
            if (null == m_dlgWaitState)
            {
                GameObject goWaitState = QUADELORMgr.Inst.AddDlgItem("UI/Dialog", "DlgWaitState");
                m_dlgWaitState = goWaitState.GetComponent<PFDlgWaitState>();
            }
            return m_dlgWaitState;
        }
    }

    /// <summary>
    /// Removed by name "DlgLoading" when assigned. dlgPatchLoading below follows the same pattern
    /// with its own name.
    /// </summary>
    public static PFDlgLoading dlgLoading
    {
        get
        {
            if (null == m_dlgLoading)
            {
                GameObject goLoading = QUADELORMgr.Inst.AddDlgItem("UI/Dialog", "DlgLoading");
                m_dlgLoading = goLoading.GetComponent<PFDlgLoading>();
            }
            return m_dlgLoading;
        }
        set
        {
            if (null != m_dlgLoading)
            {
                QUADELORMgr.Inst.RemoveDlgItem("DlgLoading");
                m_dlgLoading = null;
            }
        }
    }

    public static PFDlgPatchLoading dlgPatchLoading
    {
        get
        {
            if (null == m_dlgPatchLoading)
            {
                GameObject goLoading = QUADELORMgr.Inst.AddDlgItem("UI/Dialog", "DlgPatchLoading");
                m_dlgPatchLoading = goLoading.GetComponent<PFDlgPatchLoading>();
            }
            return m_dlgPatchLoading;
        }
        set
        {
            if (null != m_dlgPatchLoading)
            {
                QUADELORMgr.Inst.RemoveDlgItem("DlgPatchLoading");
                m_dlgPatchLoading = null;
            }
        }
    }

    public static PFDlgPopupCheckWifi dlgPopupCheckWifi
    {
        get
        {
            if (null == m_dlgPopupCheckWifi)
            {
                GameObject goPopup = QUADELORMgr.Inst.AddDlgItem("UI/Dialog", "DlgPopupCheckWifi");
                m_dlgPopupCheckWifi = goPopup.GetComponent<PFDlgPopupCheckWifi>();
            }
            return m_dlgPopupCheckWifi;
        }
        set
        {
            if (null != m_dlgPopupCheckWifi)
            {
                QUADELORMgr.Inst.RemoveDlgItem("DlgPopupCheckWifi");
                m_dlgPopupCheckWifi = null;
            }
        }
    }

    /// <summary>
    /// Looked up as "DlgSocialFriend". Destroy removes it by its GameObject name and clears this
    /// field.
    /// </summary>
    public static PFDlgFriend dlgFriend
    {
        get
        {
            if (null == m_dlgFriend)
            {
                QUADELORBase uiFriend = PFResource.GetDlgItem("DlgSocialFriend");
                if (null != uiFriend)
                {
                    m_dlgFriend = uiFriend.GetComponent<PFDlgFriend>();
                }
            }
            return m_dlgFriend;
        }
    }

    /// <summary>
    /// Loaded by lookup, but it has a setter that removes "DlgRanking" through the manager and
    /// clears the field. Any assignment releases it.
    /// </summary>
    public static PFDlgRanking dlgRanking
    {
        get
        {
            if (null == m_dlgRanking)
            {
                QUADELORBase uiRanking = PFResource.GetDlgItem("DlgRanking");
                if (null != uiRanking)
                {
                    m_dlgRanking = uiRanking.GetComponent<PFDlgRanking>();
                }
            }
            return m_dlgRanking;
        }
        set
        {
            if (null != m_dlgRanking)
            {
                QUADELORMgr.Inst.RemoveDlgItem("DlgRanking");
                m_dlgRanking = null;
            }
        }
    }

    public static PFDlgPopupRankingReward dlgPopupRankingReward
    {
        get
        {
            if (null == m_dlgPopupRankingReward)
            {
                QUADELORBase uiRankingReward = PFResource.GetDlgItem("DlgPopupRankingReward");
                if (null != uiRankingReward)
                {
                    m_dlgPopupRankingReward = uiRankingReward.GetComponent<PFDlgPopupRankingReward>();
                }
            }
            return m_dlgPopupRankingReward;
        }
    }

    public static PFDlgSocialShop dlgSocialShop
    {
        get
        {
            if (null == m_dlgSocialShop)
            {
                QUADELORBase uiSocialShop = PFResource.GetDlgItem("DlgSocialShop");
                if (null != uiSocialShop)
                {
                    m_dlgSocialShop = uiSocialShop.GetComponent<PFDlgSocialShop>();
                }
            }
            return m_dlgSocialShop;
        }
    }

    public static PFDlgRecipeBook dlgRecipeBook
    {
        get
        {
            if (null == m_dlgRecipeBook)
            {
                QUADELORBase uiRecipeBook = PFResource.GetDlgItem("DlgRecipeBook");
                if (null != uiRecipeBook)
                {
                    m_dlgRecipeBook = uiRecipeBook.GetComponent<PFDlgRecipeBook>();
                }
            }
            return m_dlgRecipeBook;
        }
    }

    public static PFDlgAchievement dlgAchievement
    {
        get
        {
            if (null == m_dlgAchievement)
            {
                QUADELORBase uiAchievement = PFResource.GetDlgItem("DlgAchievement");
                if (null != uiAchievement)
                {
                    m_dlgAchievement = uiAchievement.GetComponent<PFDlgAchievement>();
                }
            }
            return m_dlgAchievement;
        }
    }

    public static PFDlgProfile dlgProfile
    {
        get
        {
            if (null == m_dlgProfile)
            {
                QUADELORBase uiProfile = PFResource.GetDlgItem("DlgProfile");
                if (null != uiProfile)
                {
                    m_dlgProfile = uiProfile.GetComponent<PFDlgProfile>();
                }
            }
            return m_dlgProfile;
        }
    }

    public static PFDlgPopupSocialShopMsg dlgPopupSocialMsg
    {
        get
        {
            if (null == m_dlgPopupSocialMsg)
            {
                QUADELORBase uiPopupMsg = PFResource.GetDlgItem("DlgPopupSocialShopMsg");
                if (null != uiPopupMsg)
                {
                    m_dlgPopupSocialMsg = uiPopupMsg.GetComponent<PFDlgPopupSocialShopMsg>();
                }
            }
            return m_dlgPopupSocialMsg;
        }
    }

    public static PFDlgPopupSocialShopMsgOK dlgPopupSocialMsgOK
    {
        get
        {
            if (null == m_dlgPopupSocialMsgOK)
            {
                QUADELORBase uiPopupMsgOK = PFResource.GetDlgItem("DlgPopupSocialShopMsgOK");
                if (null != uiPopupMsgOK)
                {
                    m_dlgPopupSocialMsgOK = uiPopupMsgOK.GetComponent<PFDlgPopupSocialShopMsgOK>();
                }
            }
            return m_dlgPopupSocialMsgOK;
        }
    }

    public static PFDlgPopupSizeupMtrl dlgPopupSizeUpMtrl
    {
        get
        {
            if (null == m_dlgPopupSizeUpMtrl)
            {
                QUADELORBase uiPopupMag = PFResource.GetDlgItem("DlgPopupSizeUpMtrl");
                if (null != uiPopupMag)
                {
                    m_dlgPopupSizeUpMtrl = uiPopupMag.GetComponent<PFDlgPopupSizeupMtrl>();
                }
            }
            return m_dlgPopupSizeUpMtrl;
        }
    }

    public static PFDlgPopupSizeUpMsg dlgPopupSizeUpMsg
    {
        get
        {
            if (null == m_dlgPopupSizeUpMsg)
            {
                QUADELORBase uiPopupMag = PFResource.GetDlgItem("DlgPopupSizeUpMsg");
                if (null != uiPopupMag)
                {
                    m_dlgPopupSizeUpMsg = uiPopupMag.GetComponent<PFDlgPopupSizeUpMsg>();
                }
            }
            return m_dlgPopupSizeUpMsg;
        }
    }

    public static PFDlgPopupNoTableMsg dlgPopupNoTable
    {
        get
        {
            if (null == m_dlgPopupNoTable)
            {
                QUADELORBase uiPopupMag = PFResource.GetDlgItem("DlgPopupNoTableMsg");
                if (null != uiPopupMag)
                {
                    m_dlgPopupNoTable = uiPopupMag.GetComponent<PFDlgPopupNoTableMsg>();
                }
            }
            return m_dlgPopupNoTable;
        }
    }

    public static PFDlgPopupNoInvenMsg dlgPopupNoInven  
    {
        get
        {
            if (null == m_dlgPopupNoInven)
            {
                QUADELORBase uiPopupInven = PFResource.GetDlgItem("DlgPopupNoInvenMsg");
                if (null != uiPopupInven)
                {
                    m_dlgPopupNoInven = uiPopupInven.GetComponent<PFDlgPopupNoInvenMsg>();
                }
            }
            return m_dlgPopupNoInven;
        }
    }

    public static PFDlgPopupAddInven dlgPopupAddInven
    {
        get
        {
            if (null == m_dlgPopupAddInven)
            {
                QUADELORBase uiPopupAddInven = PFResource.GetDlgItem("DlgPopupAddInven");
                if (null != uiPopupAddInven)
                {
                    m_dlgPopupAddInven = uiPopupAddInven.GetComponent<PFDlgPopupAddInven>();
                }
            }
            return m_dlgPopupAddInven;
        }
    }
    public static PFDlgPopupAddInvenMsg dlgPopupAddInvenMsg
    {
        get
        {
            if (null == m_dlgPopupAddInvenMsg)
            {
                QUADELORBase uiPopupAddInven = PFResource.GetDlgItem("DlgPopupAddInvenMsg");
                if (null != uiPopupAddInven)
                {
                    m_dlgPopupAddInvenMsg = uiPopupAddInven.GetComponent<PFDlgPopupAddInvenMsg>();
                }
            }
            return m_dlgPopupAddInvenMsg;
        }
    }

    public static PFDlgMiniGameResult dlgMGSuccess
    {
        get
        {
            if (null == m_dlgMGSuccess)
            {
                QUADELORBase uiMGSuccess = PFResource.GetDlgItem("DlgMiniGameSuccess");
                if (null != uiMGSuccess)
                {
                    m_dlgMGSuccess = uiMGSuccess.GetComponent<PFDlgMiniGameResult>();
                }
            }
            return m_dlgMGSuccess;
        }
    }

    public static PFDlgMiniGameResult dlgMGFailed
    {
        get
        {
            if (null == m_dlgMGFailed)
            {
                QUADELORBase uiMGFailed = PFResource.GetDlgItem("DlgMiniGameFailed");
                if (null != uiMGFailed)
                {
                    m_dlgMGFailed = uiMGFailed.GetComponent<PFDlgMiniGameResult>();
                }
            }
            return m_dlgMGFailed;
        }
    }

    /// <summary>
    /// Closes the state dialog and hides the food inventory's popup menu when it is open. Both go
    /// through their properties, so either dialog may be looked up on this call.
    /// </summary>
    public static void CloseUI()
    {
        dlgState.CloseUI();
        if (dlgFoodInven.uiPopupMenuEx.show)
            dlgFoodInven.uiPopupMenuEx.show = false;
    }

    /// <summary>
    /// Returns the text with every backslash removed. For example, the characters a\nb become
    /// "anb". An empty string returns empty, and a null argument throws on Length.
    /// </summary>
    public static string CheckMultiLine(string szText) 
    {
        string strOrg = string.Empty;

        for (int i = 0; i < szText.Length; i++)
        {
            if (szText[i] == '\\') continue;

            strOrg += szText[i];
        }
        return strOrg;
    }

    public static PFDlgOption dlgOption
    {
        get
        {
            if( null == m_dlgOption )
            {
                QUADELORBase uiOption = PFResource.GetDlgItem("DlgOption");
                if( null != uiOption )
                {
                    m_dlgOption = uiOption.GetComponent<PFDlgOption>();
                }
            }
            return m_dlgOption;
        }
    }

    /// <summary>
    /// Looked up as "DlgPopupInstantOverFlow"; the property drops the "Instant" part of the name.
    /// </summary>
    public static PFDlgPopupInstantOverFlow dlgPopupOverFlow
    {
        get
        {
            if (null == m_dlgPopupOverFlow)
            {
                QUADELORBase OverFlow = PFResource.GetDlgItem("DlgPopupInstantOverFlow");
                if (null != OverFlow)
                {
                    m_dlgPopupOverFlow = OverFlow.GetComponent<PFDlgPopupInstantOverFlow>();
                }
            }
            return m_dlgPopupOverFlow;
        }
    }

    public static PFDlgPopupRecycle dlgPopupRecycle
    {
        get
        {
            if (null == m_dlgPopupRecycle)
            {
                QUADELORBase PopupRecycle = PFResource.GetDlgItem("DlgPopupRecycle");
                if (null != PopupRecycle)
                {
                    m_dlgPopupRecycle = PopupRecycle.GetComponent<PFDlgPopupRecycle>();
                }
            }
            return m_dlgPopupRecycle;
        }
    }

    public static PFDlgPopupRecycleList dlgPopupRecycleList
    {
        get
        {
            if (null == m_dlgPopupRecycleList)
            {
                QUADELORBase PopupRecycleList = PFResource.GetDlgItem("DlgPopupRecycleList");
                if (null != PopupRecycleList)
                {
                    m_dlgPopupRecycleList = PopupRecycleList.GetComponent<PFDlgPopupRecycleList>();
                }
            }
            return m_dlgPopupRecycleList;
        }
    }

    public static PFDlgPopupRecycleMsg dlgPopupRecycleMsg
    {
        get
        {
            if (null == m_dlgPopupRecycleMsg)
            {
                QUADELORBase PopupRecycleMsg = PFResource.GetDlgItem("DlgPopupRecycleMsg");
                if (null != PopupRecycleMsg)
                {
                    m_dlgPopupRecycleMsg = PopupRecycleMsg.GetComponent<PFDlgPopupRecycleMsg>();
                }
            }
            return m_dlgPopupRecycleMsg;
        }
    }

    public static PFDlgPopupMasteryLock dlgPopupMasteryLock
    {
        get
        {
            if (null == m_dlgPopupMasteryLock)
            {
                QUADELORBase PopupMasteryLock = PFResource.GetDlgItem("DlgPopupMasteryLock");
                if (null != PopupMasteryLock)
                {
                    m_dlgPopupMasteryLock = PopupMasteryLock.GetComponent<PFDlgPopupMasteryLock>();
                }
            }
            return m_dlgPopupMasteryLock;
        }
    }

    public static PFDlgPopupLogout dlgPopupLogout
    {
        get
        {
            if (null == m_dlgPopupLogout)
            {
                QUADELORBase popupLogout = PFResource.GetDlgItem("DlgPopupLogout");
                if (null != popupLogout)
                {
                    m_dlgPopupLogout = popupLogout.GetComponent<PFDlgPopupLogout>();
                }
            }
            return m_dlgPopupLogout;
        }
    }

    /// <summary>
    /// Opens the item shop on the tab for the item's shop type, taken from GetShopType with the
    /// item's type and food type. The enum value is cast to int and written into selTabLink before
    /// the window is shown.
    /// </summary>
    private static void _LinkInteriorShop(S_ItemXML stItem, bool IsItemTab)
    {
        dlgItemShop.selTabLink = (int)PFXmlMgr.Inst.m_xmlItem.GetShopType(stItem.eType, stItem.eFoodType);
        dlgItemShop.ShowWindow(true);
    }

    public static PFDlgPopupYesNoLink dlgPopupYesNoLink
    {
        get
        {
            if (null == m_dlgPopupYesNoLink)
            {
                QUADELORBase uiYes = PFResource.GetDlgItem("DlgPopupYesNoLink");
                if (null != uiYes)
                {
                    m_dlgPopupYesNoLink = uiYes.GetComponent<PFDlgPopupYesNoLink>();
                }
            }
            return m_dlgPopupYesNoLink;
        }
    }

    /// <summary>
    /// Looked up under "DlgPopupEmploymentSelect", which does not match the property name.
    /// </summary>
    public static PFDlgPopupEmploymentItem dlgPopupNPCTime
    {
        get
        {
            if (null == m_dlgPopupNPCTime)
            {
                QUADELORBase npcTime = PFResource.GetDlgItem("DlgPopupEmploymentSelect");
                if (null != npcTime)
                {
                    m_dlgPopupNPCTime = npcTime.GetComponent<PFDlgPopupEmploymentItem>();
                }
            }
            return m_dlgPopupNPCTime;
        }
    }
    public static PFDlgPopupEmploymentItemMsg dlgPopupNPCTimeMsg
    {
        get
        {
            if (null == m_dlgPopupNPCTimeMsg)
            {
                QUADELORBase npcTime = PFResource.GetDlgItem("DlgPopupEmploymentItemMsg");
                if (null != npcTime)
                {
                    m_dlgPopupNPCTimeMsg = npcTime.GetComponent<PFDlgPopupEmploymentItemMsg>();
                }
            }
            return m_dlgPopupNPCTimeMsg;
        }
    }

    /// <summary>
    /// Loaded from "DlgPopupInvenBuy", and the message popup below from "DlgPopupCashNotice",
    /// although both properties are named for selling.
    /// </summary>
    public static PFDlgPopupInvenItemSellAmount dlgPopupInvenSell
    {
        get
        {
            if (null == m_dlgPopupInvenSell)
            {
                QUADELORBase invenSell = PFResource.GetDlgItem("DlgPopupInvenBuy");
                if (null != invenSell)
                {
                    m_dlgPopupInvenSell = invenSell.GetComponent<PFDlgPopupInvenItemSellAmount>();
                }
            }
            return m_dlgPopupInvenSell;
        }
    }

    public static PFDlgPopupInvenItemSellAmountMsg dlgPopupInvenSellMsg
    {
        get
        {
            if (null == m_dlgPopupInvenSellMsg)
            {
                QUADELORBase invenSellMsg = PFResource.GetDlgItem("DlgPopupCashNotice");
                if (null != invenSellMsg)
                {
                    m_dlgPopupInvenSellMsg = invenSellMsg.GetComponent<PFDlgPopupInvenItemSellAmountMsg>();
                }
            }
            return m_dlgPopupInvenSellMsg;
        }
    }

    /// <summary>
    /// Looked up as "DlgPopUpToolSelect", with a capital U in the resource name.
    /// </summary>
    public static PFDlgPopupInvenToolSell dlgPopupInvenToolSell
    {
        get
        {
            if (null == m_dlgPopupInvenToolSell)
            {
                QUADELORBase invenToolSell = PFResource.GetDlgItem("DlgPopUpToolSelect");
                if (null != invenToolSell)
                {
                    m_dlgPopupInvenToolSell = invenToolSell.GetComponent<PFDlgPopupInvenToolSell>();
                }
            }
            return m_dlgPopupInvenToolSell;
        }
    }

    public static PFDlgPopupRewardUnlock dlgPopupRewardUnlock
    {
        get
        {
            if (null == m_dlgPopupRewardUnlock)
            {
                QUADELORBase rewardUnlock = PFResource.GetDlgItem("DlgPopupRewardUnlock");
                if (null != rewardUnlock)
                {
                    m_dlgPopupRewardUnlock = rewardUnlock.GetComponent<PFDlgPopupRewardUnlock>();
                }
            }
            return m_dlgPopupRewardUnlock;
        }
    }

    /// <summary>
    /// Maps the three NPC talk targets to their illustration sprite names. Any other target gets
    /// string.Empty, so callers should treat an empty name as "no image".
    /// </summary>
    public static string FindNpcTalkImage(E_TALK_TARGET eType)
    {
        switch (eType)
        {
            case E_TALK_TARGET.NPC1: return "Ui_illust_char_0";
            case E_TALK_TARGET.NPC2: return "Ui_illust_char_1";
            case E_TALK_TARGET.NPC3: return "Ui_illust_char_2";
            default: break;
        }
        return string.Empty;
    }

    /// <summary>
    /// Looked up as "DlgAttendance".
    /// </summary>
    public static PFDlgAttend dlgAttend
    {
        get
        {
            if (null == m_dlgAttend)
            {
                QUADELORBase attend = PFResource.GetDlgItem("DlgAttendance");
                if (null != attend)
                {
                    m_dlgAttend = attend.GetComponent<PFDlgAttend>();
                }
            }
            return m_dlgAttend;
        }
    }

    public static PFDlgAttendReward dlgAttendReward
    {
        get
        {
            if (null == m_dlgAttendReward)
            {
                QUADELORBase attendReward = PFResource.GetDlgItem("DlgAttendReward");
                if (null != attendReward)
                {
                    m_dlgAttendReward = attendReward.GetComponent<PFDlgAttendReward>();
                }
            }
            return m_dlgAttendReward;
        }
    }
    /// <summary>
    /// Uses the attendance reward component type, loaded from "DlgReviewReward" into its own field.
    /// </summary>
    public static PFDlgAttendReward dlgReviewReward
    {
        get
        {
            if (null == m_dlgReviewReward)
            {
                QUADELORBase attendReward = PFResource.GetDlgItem("DlgReviewReward");
                if (null != attendReward)
                {
                    m_dlgReviewReward = attendReward.GetComponent<PFDlgAttendReward>();
                }
            }
            return m_dlgReviewReward;
        }
    }


    /// <summary>
    /// The tutorial popups share one type; the suffix after "DlgPopupMGTutorial_" decides which one
    /// is fetched.
    /// </summary>
    public static PFDlgPopupMGTutorial dlgMGTutorialGas
    {
        get
        {
            if (null == m_dlgMGTutorialGas)
            {
                QUADELORBase MGTutorialGas = PFResource.GetDlgItem("DlgPopupMGTutorial_Gas");
                if (null != MGTutorialGas)
                {
                    m_dlgMGTutorialGas = MGTutorialGas.GetComponent<PFDlgPopupMGTutorial>();
                }
            }
            return m_dlgMGTutorialGas;
        }
    }

    public static PFDlgPopupMGTutorial dlgMGTutorialDough
    {
        get
        {
            if (null == m_dlgMGTutorialDough)
            {
                QUADELORBase MGTutorialDough = PFResource.GetDlgItem("DlgPopupMGTutorial_Dough");
                if (null != MGTutorialDough)
                {
                    m_dlgMGTutorialDough = MGTutorialDough.GetComponent<PFDlgPopupMGTutorial>();
                }
            }
            return m_dlgMGTutorialDough;
        }
    }

    public static PFDlgPopupMGTutorial dlgMGTutorialTouch
    {
        get
        {
            if (null == m_dlgMGTutorialTouch)
            {
                QUADELORBase MGTutorialTouch = PFResource.GetDlgItem("DlgPopupMGTutorial_Touch");
                if (null != MGTutorialTouch)
                {
                    m_dlgMGTutorialTouch = MGTutorialTouch.GetComponent<PFDlgPopupMGTutorial>();
                }
            }
            return m_dlgMGTutorialTouch;
        }
    }
    public static PFDlgPopupMGTutorial dlgMGTutorialGetItem
    {
        get
        {
            if (null == m_dlgMGTutorialGetItem)
            {
                QUADELORBase MGTutorialGetItem = PFResource.GetDlgItem("DlgPopupMGTutorial_GetItem");
                if (null != MGTutorialGetItem)
                {
                    m_dlgMGTutorialGetItem = MGTutorialGetItem.GetComponent<PFDlgPopupMGTutorial>();
                }
            }
            return m_dlgMGTutorialGetItem;
        }
    }
    public static PFDlgPopupMGTutorial dlgMGTutorialMemory
    {
        get
        {
            if (null == m_dlgMGTutorialMemory)
            {
                QUADELORBase MGTutorialMemory = PFResource.GetDlgItem("DlgPopupMGTutorial_Memory");
                if (null != MGTutorialMemory)
                {
                    m_dlgMGTutorialMemory = MGTutorialMemory.GetComponent<PFDlgPopupMGTutorial>();
                }
            }
            return m_dlgMGTutorialMemory;
        }
    }

    public static PFDlgHelpSimple dlgHelpSimple
    {
        get
        {
            if (null == m_dlgHelpSimple)
            {
                QUADELORBase uiHelp = PFResource.GetDlgItem("DlgHelpSimple");
                if (null != uiHelp)
                {
                    m_dlgHelpSimple = uiHelp.GetComponent<PFDlgHelpSimple>();
                }
            }
            return m_dlgHelpSimple;
        }
    }
    public static PFDlgPopupNotSizeUpMsg dlgPopupNotSizeUp
    {
        get
        {
            if (null == m_dlgPopupNotSizeUp)
            {
                QUADELORBase uiNot = PFResource.GetDlgItem("DlgPopupNotSizeUpMsg");
                if (null != uiNot)
                {
                    m_dlgPopupNotSizeUp = uiNot.GetComponent<PFDlgPopupNotSizeUpMsg>();
                }
            }
            return m_dlgPopupNotSizeUp;
        }
    }

    public static PFDlgPopupPackage dlgPopupPackage
    {
        get
        {
            if (null == m_dlgPopupPackage)
            {
                QUADELORBase uiPack = PFResource.GetDlgItem("DlgPopupPackage");
                if (null != uiPack)
                {
                    m_dlgPopupPackage = uiPack.GetComponent<PFDlgPopupPackage>();
                }
            }
            return m_dlgPopupPackage;
        }
    }
    
    public static PFDlgHelpOption dlgHelpOption
    {
        get
        {
            if (null == m_dlgHelpOption)
            {
                QUADELORBase uiOption = PFResource.GetDlgItem("DlgHelpOption");
                if (null != uiOption)
                {
                    m_dlgHelpOption = uiOption.GetComponent<PFDlgHelpOption>();
                }
            }
            return m_dlgHelpOption;
        }
    }

    public static PFDlgHelpInfo dlgHelpInfo
    {
        get
        {
            if (null == m_dlgHelpInfo)
            {
                QUADELORBase uiHelpInfo = PFResource.GetDlgItem("DlgHelpInfo");
                if (null != uiHelpInfo)
                {
                    m_dlgHelpInfo = uiHelpInfo.GetComponent<PFDlgHelpInfo>();
                }
            }
            return m_dlgHelpInfo;
        }
    }

    public static PFDlgPopupNeedMastery dlgPopupNeedMastery
    {
        get
        {
            if (null == m_dlgPopupNeedMastery)
            {
                QUADELORBase needMastery = PFResource.GetDlgItem("DlgPopupNeedMastery");
                if (null != needMastery)
                {
                    m_dlgPopupNeedMastery = needMastery.GetComponent<PFDlgPopupNeedMastery>();
                }
            }
            return m_dlgPopupNeedMastery;
        }
    }
    /// <summary>
    /// Converts a food type to an item-shop tab index and opens that tab. Pizza, pasta, drink and
    /// salad map to 9, 10, 11 and 12; every other type leaves -1 and returns without opening
    /// anything.
    /// </summary>
    private static void _LinkTools( int nType )
    {
        int nTabLink = -1;
        E_FOOD_TYPE eType = (E_FOOD_TYPE)nType;
        switch (eType)
        {
            case E_FOOD_TYPE.E_FOOD_PIZZA: nTabLink = 9; break;
            case E_FOOD_TYPE.E_FOOD_PASTA: nTabLink = 10; break;
			case E_FOOD_TYPE.E_FOOD_DRINK: nTabLink = 11; break;
            case E_FOOD_TYPE.E_FOOD_SALAD: nTabLink = 12; break;
        }
        // -1 is the "no mapping" marker, so unmatched food types never touch the item shop.
        if (nTabLink == -1)
        {
            return;
        }

        dlgItemShop.selTabLink = nTabLink;
        dlgItemShop.ShowWindow(true);
    }

    public static PFDlgPopupChangeNick dlgPopupChangeNick
    {
        get
        {
            if (null == m_dlgPopupChangeNick)
            {
                QUADELORBase uiChange = PFResource.GetDlgItem("DlgPopupChangeNick");
                if (null != uiChange)
                {
                    m_dlgPopupChangeNick = uiChange.GetComponent<PFDlgPopupChangeNick>();
                }
            }
            return m_dlgPopupChangeNick;
        }
    }

    /// <summary>
    /// Pools for the UI-space point pop-ups. Only four kinds have one.
    /// </summary>
    private static List<PFDlgPointStateUI> m_listDlgApUI = new List<PFDlgPointStateUI>();
    private static List<PFDlgPointStateUI> m_listDlgSpUI = new List<PFDlgPointStateUI>();
    private static List<PFDlgPointStateUI> m_listDlgMoneyUI = new List<PFDlgPointStateUI>();
    private static List<PFDlgPointStateUI> m_listDlgCashUI = new List<PFDlgPointStateUI>();

    /// <summary>
    /// Hands out a UI point pop-up for Action, Cash, Money or Social. It reuses an inactive one or
    /// creates "&lt;prefab&gt;_&lt;count&gt;". Each returned pop-up gets goTarget and nPoint
    /// assigned.
    /// </summary>
    public static PFDlgPointStateUI GetDlgPointUI(E_DLGPOINT ePoint, GameObject goTarget, int nPoint)
    {
        List<PFDlgPointStateUI> list = null;
        string strUI = null;
        switch (ePoint)
        {
            case E_DLGPOINT.Action:
                list = m_listDlgApUI;
                strUI = "DlgPointActionUI";
                break;
            case E_DLGPOINT.Cash:
                list = m_listDlgCashUI;
                strUI = "DlgPointCashUI";
                break;
            case E_DLGPOINT.Money:
                list = m_listDlgMoneyUI;
                strUI = "DlgPointMoneyUI";
                break;
            case E_DLGPOINT.Social:
                list = m_listDlgSpUI;
                strUI = "DlgPointSocialUI";
                break;
            default: break;
        }

        foreach (PFDlgPointStateUI state in list)
        {
            if (!state.gameObject.activeSelf)
            {
                state.target = goTarget;
                // The point value is overwritten on reuse, so a recycled pop-up never shows the
                // amount from its previous use.
                state.point = nPoint;
                return state;
            }
        }

        PFDlgPointStateUI pointState = null;
        GameObject goPoint = QUADELORMgr.Inst.AddDlgItem(PFResource.FindUI(strUI), strUI + "_" + list.Count.ToString());
        if (null != goPoint)
        {
            if (null != (pointState = goPoint.GetComponent<PFDlgPointStateUI>()))
            {
                pointState.target = goTarget;
                pointState.point = nPoint;
            }
            list.Add(pointState);
        }
        return pointState;
    }

    /// <summary>
    /// Looked up as "DlgSpriteRainbow" into m_DlgRainbow.
    /// </summary>
    public static PFDlgRainbowState dlgRainbow
    {
        get
        {
            if ( null == m_DlgRainbow)
            {
                QUADELORBase uiRainbow = PFResource.GetDlgItem("DlgSpriteRainbow");
                if ( null != uiRainbow)
                {
                     m_DlgRainbow = uiRainbow.GetComponent<PFDlgRainbowState>();
                }
            }
            return  m_DlgRainbow;
        }
    }

    public static PFDlgPopupShopBuyMsg dlgPopupShopBuyMsg
    {
        get
        {
            if ( null == m_dlgPopupShopBuyMsg)
            {
                QUADELORBase uiChange = PFResource.GetDlgItem("DlgPopupShopBuyMsg");
                if (null != uiChange)
                {
                     m_dlgPopupShopBuyMsg = uiChange.GetComponent<PFDlgPopupShopBuyMsg>();
                }
            }
            return m_dlgPopupShopBuyMsg;
        }
    }

    public static PFDlgPopupItemPeriodMsg dlgPopupItemPeriodMsg
    {
        get
        {
            if (null == m_dlgPopupItemPeriodMsg )
            {
                QUADELORBase uiMsg = PFResource.GetDlgItem("DlgPopupItemPeriodMsg");
                if (null != uiMsg)
                {
                    m_dlgPopupItemPeriodMsg = uiMsg.GetComponent<PFDlgPopupItemPeriodMsg>();
                }
            }
            return m_dlgPopupItemPeriodMsg;
        }
    }

    public static PFDlgPopupTradeMaterial dlgPopupTradeMaterial
    {
        get
        {
            if (null == m_dlgPopupTradeMaterial)
            {
                QUADELORBase uiMsg = PFResource.GetDlgItem("DlgPopupTradeMaterial");
                if (null != uiMsg)
                {
                    m_dlgPopupTradeMaterial = uiMsg.GetComponent<PFDlgPopupTradeMaterial>();
                }
            }
            return m_dlgPopupTradeMaterial;
        }
    }

    public static PFDlgPopupFriendDelete dlgPopupFriendDelete
    {
        get
        {
            if (null == m_dlgPopupFriendDelete)
            {
                QUADELORBase uifriendDelete = PFResource.GetDlgItem("DlgPopupFriendDelete");
		        if (null != uifriendDelete)
		        {
			        m_dlgPopupFriendDelete = uifriendDelete.GetComponent<PFDlgPopupFriendDelete>();
		        }
            }
            return m_dlgPopupFriendDelete;
        }
    }

    /// <summary>
    /// Destroy empties this dialog's items through DeleteAllItem but keeps the instance cached
    /// here.
    /// </summary>
    public static PFDlgItemPeriod dlgItemPeriod
    {
        get
        {
            if (null == m_dlgItemPeriod)
            {
                QUADELORBase uiItemPeriod = PFResource.GetDlgItem("DlgItemPeriod");
                if (null != uiItemPeriod)
                {
                    m_dlgItemPeriod = uiItemPeriod.GetComponent<PFDlgItemPeriod>();
                }
            }
            return m_dlgItemPeriod;
        }
    }

    public static PFDlgMail dlgMail
    {
        get
        {
            if (null == m_dlgMail)
            {
                QUADELORBase uiMail = PFResource.GetDlgItem("DlgMail");
                if (null != uiMail)
                {
                    m_dlgMail = uiMail.GetComponent<PFDlgMail>();
                }
            }
            return m_dlgMail;
        }
    }

    public static PFDlgPopupGetItem dlgPopupGetItem
    {
        get
        {
            if (null == m_dlgPopupGetItem)
            {
                QUADELORBase uiGetItem = PFResource.GetDlgItem("DlgPopupGetItem");
                if (null != uiGetItem)
                {
                    m_dlgPopupGetItem = uiGetItem.GetComponent<PFDlgPopupGetItem>();
                }
            }
            return m_dlgPopupGetItem;
        }
    }

    /// <summary>
    /// The last lookup-by-name getter. Like the others it returns null while "DlgRewardUnlockItem"
    /// cannot be found, and retries on each later access.
    /// </summary>
    public static PFDlgRewardUnlockItem dlgRewardUnlockItem
    {
        get
        {
            if (null == m_dlgRewardUnlockItem)
            {
                QUADELORBase ui = PFResource.GetDlgItem("DlgRewardUnlockItem");
                if (null != ui)
                {
                    m_dlgRewardUnlockItem = ui.GetComponent<PFDlgRewardUnlockItem>();
                }
            }
            return m_dlgRewardUnlockItem;
        }
    }
}
