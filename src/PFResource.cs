/*
 * Keeps static, process-wide registries of game assets: sprite atlases, UI prefabs, motion prefabs
 * and audio clips, each keyed by a resource name and loaded through Unity's Resources API. For
 * each kind, a BeginLoad method fills the dictionary with fixed entries and queues every key in a
 * pending list. The matching Load method then handles one key per call, taken from the end of that
 * list. It returns false while work remains and true once the list is empty, so callers can spread
 * loading over frames or drain it with the LoadAll loops. Find methods read the cached results,
 * and the UI lookups also load on first use. Init should run before atlas textures load, because
 * it sets the texture-size and low-graphics flags from device memory; Destroy drops every
 * registry.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// All state is static and shared by every caller; the class is never instantiated in the shown
/// code.
/// </summary>
public class PFResource
{
	/// <summary>
	/// One atlas entry: the prefab's EVDAZOAtlas plus the textures loaded into its material.
	/// strColor and strMask stay empty until LoadAtlas has read the shader, and LoadTexture needs
	/// them set first.
	/// </summary>
	private class AtlasData
	{
		/// <summary>
		/// Folder under Resources used for both the atlas prefab (strPath/key) and its textures
		/// (strPath/strColor).
		/// </summary>
		public string strPath;

		public EVDAZOAtlas atlas;
		public Texture2D tex;
		public Texture2D texAlpha;

		public int nRefCount;

		/// <summary>
		/// When false, LoadTexture still sets ptTexScale but loads and assigns no textures.
		/// </summary>
		public bool IsTexLoad;
		/// <summary>
		/// Together with texture option 0, selects the "_S" texture files and a ptTexScale of 2.
		/// </summary>
		public bool IsTexLow;

		/// <summary>
		/// When true, LoadAtlas releases textures instead of loading them, so they load only
		/// through a later LoadTexture(string) call.
		/// </summary>
		public bool IsRefCount;

		public string strColor = string.Empty;
		public string strMask = string.Empty;

		/// <summary>
		/// The textures and names start empty; LoadAtlas fills in atlas, strColor and strMask
		/// later.
		/// </summary>
		public AtlasData(string _strPath, bool _IsTexLoad, bool _IsTexLow, bool _IsRefCount)
		{
			strPath = _strPath;

			atlas = null;
			tex = null;
			texAlpha = null;

			strColor = string.Empty;
			strMask = string.Empty;

			nRefCount = 0;

			IsTexLoad = _IsTexLoad;
			IsTexLow = _IsTexLow;

			IsRefCount = _IsRefCount;
		}

		/// <summary>
		/// Builds each file name as strPath + "/" + name + suffix. Example: A_UI has path "Atlas",
		/// IsTexLow true and a non-alpha shader. Option 0 loads "Atlas/T_A_UI_S" with scale (2,2);
		/// any other option loads "Atlas/T_A_UI" with scale (1,1).
		/// </summary>
		public void LoadTexture(int nTextureType)
		{
			// Returns before touching the scale when the atlas prefab was never loaded.
			if(null == atlas) {
				return;
			}

			string strHD = (IsTexLow) && (0 == nTextureType) ? "_S" : string.Empty;

			// The scale is set before the IsTexLoad check, so it changes even for atlases that
			// load no textures.
			if (IsTexLow && 0 == nTextureType)
			{
				atlas.ptTexScale = new Vector2(2f, 2f);
			}
			else
			{
				atlas.ptTexScale = new Vector2(1.0f, 1.0f);
			}

			if (IsTexLoad)
			{
				// Resources.Load yields null for a missing file, and that null is still assigned
				// to the material.
				tex = Resources.Load(strPath + "/" + strColor + strHD, typeof(Texture2D)) as Texture2D;
				atlas.material.SetTexture("_MainTex", tex);
				
				// Only atlases whose shader LoadAtlas recognised as color+alpha have a mask name.
				if(!string.IsNullOrEmpty(strMask)) {
					texAlpha = Resources.Load(strPath + "/" + strMask + strHD, typeof(Texture2D)) as Texture2D;
					atlas.material.SetTexture("_MaskTex", texAlpha);
				}
			}

		}

		/// <summary>
		/// Works in two stages. First it clears and unloads any texture still on the material that
		/// differs from the cached one. Then it unloads the cached tex and texAlpha and nulls them,
		/// so a following LoadTexture starts from empty.
		/// </summary>
		public void ReleaseTexture()
		{
			if (null != atlas)
			{
				Texture2D texClear = atlas.material.GetTexture("_MainTex") as Texture2D;
				// A texture that equals the cached tex is skipped here, because the block below
				// unloads it.
				if (texClear != tex && null != texClear)
				{
					atlas.material.SetTexture("_MainTex", null);
					Resources.UnloadAsset(texClear);
					texClear = null;
				}
				
				// The mask slot is checked only for the same shader that LoadAtlas gives a mask
				// name.
				if("EVDAZO/Transparent Color+Alpha" == atlas.material.shader.name) {
					Texture2D texAlphaClear = atlas.material.GetTexture("_MaskTex") as Texture2D;
					if( texAlphaClear != texAlpha && null != texAlphaClear )
					{
						atlas.material.SetTexture("_MaskTex", null);
						Resources.UnloadAsset(texAlphaClear);
						texAlphaClear = null;
					}
				}
			}

			// Runs even when atlas is null, so cached textures are dropped in every case.
			if (null != tex)
			{
				Resources.UnloadAsset(tex);
				tex = null;
			}
			if (null != texAlpha)
			{
				Resources.UnloadAsset(texAlpha);
				texAlpha = null;
			}

		}

	}

	/// <summary>
	/// obj stays null until a load; IsRegMgr marks prefabs that are passed to
	/// QUADELORMgr.Inst.AddDlgItem when loaded.
	/// </summary>
	private class UIData
	{
		public string strPath;
		public GameObject obj;
		public bool IsRegMgr;
		public UIData(string _strPath, bool _IsRegMgr)
		{
			strPath = _strPath;
			obj = null;
			IsRegMgr = _IsRegMgr;
		}
	}

	/// <summary>
	/// motion stays null until LoadMotion finds the prefab.
	/// </summary>
	private class MotionData
	{
		public string strPath;
		public EVDAZOMotion motion;
		public MotionData(string _strPath)
		{
			strPath = _strPath;
			motion = null;
		}
	}

	/// <summary>
	/// clip stays null until LoadSound finds the file.
	/// </summary>
	private class SoundData
	{
		public string strPath;
		public AudioClip clip;
		public SoundData(string _strPath)
		{
			strPath = _strPath;
			clip = null;
		}
	}

	/// <summary>
	/// Each key is also the asset's file name under its entry's strPath, so a key must match the
	/// file exactly.
	/// </summary>
	private static Dictionary<string, AtlasData> m_hashAtlas = new Dictionary<string, AtlasData>();
	private static Dictionary<string, UIData> m_hashUI = new Dictionary<string, UIData>();
	private static Dictionary<string, MotionData> m_hashMotion = new Dictionary<string, MotionData>();
	private static Dictionary<string, SoundData> m_hashSound = new Dictionary<string, SoundData>();

	/// <summary>
	/// Pending keys filled by the BeginLoad methods and removed from the end by the matching Load
	/// methods.
	/// </summary>
	private static List<string> m_listLoadAtlas = new List<string>();
	private static List<string> m_listLoadUI = new List<string>();
	private static List<string> m_listLoadMotion = new List<string>();
	private static List<string> m_listLoadSound = new List<string>();

	public static E_LANGUAGE m_eLanguage = E_LANGUAGE.Kor;
	/// <summary>
	/// Starts at 4096; Init lowers it to 2048 on low-memory devices or devices with a smaller
	/// texture limit.
	/// </summary>
	public static int m_nMaxTextureSize = 4096;
	/// <summary>
	/// ReloadTexutre does nothing unless this is set, and clears it after one reload.
	/// </summary>
	public static bool m_IsReloadTexture = false;
	public static bool m_IsPackage = false;

	// Resource 초기화
	public static void Init()
	{
		// Stays false unless memory is at or below the second threshold; copied into both texture
		// managers at the end.
		bool bLowGraphics = false;

		// The options are loaded first, so later texture loads can read m_Option.m_nTexture.
		PFMgr.Inst.m_Option.Load();

		double dMaxMemory = SIXPluginA.GetMaxMemory();
		double dLimit = 20;

		Debug.Log("maxmem:"+dMaxMemory);

		// The branches are tested in ascending order and the first match wins. A value of 300
		// fails 256+20=276 but passes 384+20=404, so it gets size 2048, no divide and low
		// graphics. A value of 450 only reaches the 532 branch, which keeps low graphics off.
		if (256 + dLimit >= dMaxMemory)
		{
			bLowGraphics = true;
			m_nMaxTextureSize = 2048;
			PFPatchManager.isDivide = false;
		}
		else if (384 + dLimit >= dMaxMemory)
		{
			m_nMaxTextureSize = 2048;
			PFPatchManager.isDivide = false;
			bLowGraphics = true;
		}
		else if (512 + dLimit >= dMaxMemory)
		{
			m_nMaxTextureSize = 2048;
			PFPatchManager.isDivide = false;
		}
		else if (4096 > SIXPluginA.GetMaxTextureSize())
		{
			m_nMaxTextureSize = 2048;
		}

		m_eLanguage = (E_LANGUAGE)SIXPluginA.GetLanguage();

		m_eLanguage = E_LANGUAGE.Chi;

		// 텍스처 관련 정책을 저사양 여부로 판단하도록 변경
		EVDAZOTextureMgr.isLowMode = bLowGraphics;
		EVDAZOTexturePool.isLowMode = bLowGraphics;
	}

	// Resource 들 Release
	public static void Destroy()
	{
		// Only the cached references are dropped; no asset is unloaded through Resources here.
		if (null != m_hashAtlas)
		{
			m_hashAtlas.Clear();
			m_hashAtlas = null;
		}

		if (null != m_hashUI)
		{
			m_hashUI.Clear();
			m_hashUI = null;
		}

		if (null != m_hashMotion)
		{
			m_hashMotion.Clear();
			m_hashMotion = null;
		}

		if (null != m_hashSound)
		{
			m_hashSound.Clear();
			m_hashSound = null;
		}

		if (null!= m_listLoadAtlas)
		{
			m_listLoadAtlas.Clear();
			m_listLoadAtlas = null;
		}

		if (null != m_listLoadUI)
		{
			m_listLoadUI.Clear();
			m_listLoadUI = null;
		}

		if (null != m_listLoadMotion)
		{
			m_listLoadMotion.Clear();
			m_listLoadMotion = null;
		}

		if (null != m_listLoadSound)
		{
			m_listLoadSound.Clear();
			m_listLoadSound = null;
		}
	}

	///////////////////////////////////////////// Image Resource /////////////////////////////////////////////
	public static bool BeginLoadAtlas()
	{
		// A second call returns false without adding anything, since Dictionary.Add would throw on
		// a key that already exists.
		if (0 < m_hashAtlas.Count)
		{
			return false;
		}

		// The arguments are folder, IsTexLoad, IsTexLow and IsRefCount. All seven entries have
		// IsRefCount false, so LoadAtlas loads every atlas texture right away.
		m_hashAtlas.Add("A_NPC", new AtlasData("AtlasSprite", true, false, false));
		m_hashAtlas.Add("A_UI", new AtlasData("Atlas", true, true, false));

		m_hashAtlas.Add("A_Ui01", new AtlasData("Atlas", true, true, false));
		m_hashAtlas.Add("A_MiniGame", new AtlasData("Atlas", true, true, false));
		m_hashAtlas.Add("A_Food", new AtlasData("Atlas", true, true, false));
		m_hashAtlas.Add("A_Object", new AtlasData("Atlas", true, false, false));
		m_hashAtlas.Add("A_UIFX", new AtlasData("Atlas", true, false, false));

		// The queue follows dictionary enumeration order, and LoadAtlas consumes it from the last
		// key.
		foreach (string strKey in m_hashAtlas.Keys)
		{
			m_listLoadAtlas.Add(strKey);
		}

		return true;
	}

	// AtlasTexture 를 다시 로드한다.
	public static void ReloadTexutre()
	{
		// For each loaded atlas this destroys the material, releases the textures and loads them
		// again. The reload reads the current m_nTexture, so a changed texture option takes
		// effect.
		if (m_IsReloadTexture)
		{
			foreach (KeyValuePair<string, AtlasData> kvPair in m_hashAtlas)
			{
				if (null == kvPair.Value.atlas)
				{
					continue;
				}

				kvPair.Value.atlas.DestroyMaterial();
				kvPair.Value.ReleaseTexture();
				kvPair.Value.LoadTexture(PFMgr.Inst.m_Option.m_nTexture);
			}

			PFGCMgr.gc();

			// Cleared after the pass, so each request causes one reload.
			m_IsReloadTexture = false;
		}
	}
	
	public static bool LoadAtlas()
	{
		// Handles one key per call and returns false even when that key failed. With 7 queued
		// keys, the first 7 calls return false and the 8th returns true.
		if (0 < m_listLoadAtlas.Count)
		{
			int nIdx = m_listLoadAtlas.Count - 1;

			string strKey = m_listLoadAtlas[nIdx];

			AtlasData atlasData = null;
			if (m_hashAtlas.TryGetValue(strKey, out atlasData))
			{
				// For example, key A_UI with path "Atlas" loads the prefab "Atlas/A_UI".
				GameObject obj = Resources.Load(atlasData.strPath + "/" + strKey, typeof(GameObject)) as GameObject;
				if (null != obj)
				{
					atlasData.atlas = obj.GetComponent<EVDAZOAtlas>();
					// The shader name decides the texture names. A_UI with the color+alpha shader
					// uses T_A_UI_C and T_A_UI_A; any other shader gives T_A_UI and no mask.
					if ("EVDAZO/Transparent Color+Alpha" == atlasData.atlas.material.shader.name)
					{
						atlasData.strColor = "T_" + strKey + "_C";
						atlasData.strMask = "T_" + strKey + "_A";
					}
					else
					{
						atlasData.strColor = "T_" + strKey;
						atlasData.strMask = string.Empty;
					}

					// MakeList is called on the atlas before any of its textures are loaded or
					// released.
					atlasData.atlas.MakeList();

					if(false == atlasData.IsRefCount) {
						atlasData.LoadTexture(PFMgr.Inst.m_Option.m_nTexture);
					}
					else {
						atlasData.ReleaseTexture();
					}
				}
			}

			// The key is removed whether or not the prefab loaded, so a missing prefab is not
			// retried.
			m_listLoadAtlas.RemoveAt(nIdx);

			return false;
		}

		return true;
	}

	/// <summary>
	/// Unknown names are ignored; the texture option is read at call time.
	/// </summary>
	public static void LoadTexture(string strName)
	{
		AtlasData atlasData = null;
		if (m_hashAtlas.TryGetValue(strName, out atlasData))
		{
			atlasData.LoadTexture(PFMgr.Inst.m_Option.m_nTexture);
		}
	}

	/// <summary>
	/// Unknown names are ignored; the atlas entry stays registered, so LoadTexture can bring the
	/// textures back.
	/// </summary>
	public static void ReleaseTexture(string strName)
	{
		AtlasData atlasData = null;
		if (m_hashAtlas.TryGetValue(strName, out atlasData))
		{
			atlasData.ReleaseTexture();
		}
	}

	/// <summary>
	/// Blocks until the whole queue is drained in one frame.
	/// </summary>
	public static void LoadAll()
	{
		while (!LoadAtlas()) {}
	}

	/// <summary>
	/// A null or empty name, an unknown name, or an atlas whose prefab did not load all give null.
	/// </summary>
	public static EVDAZOAtlas FindAtlas(string strFile)
	{
		if (!string.IsNullOrEmpty(strFile))
		{
			AtlasData atlasData = null;
			if (m_hashAtlas.TryGetValue(strFile, out atlasData))
			{
				return atlasData.atlas;
			}
		}
		return null;
	}

	///////////////////////////////////////////// UI /////////////////////////////////////////////
	public static bool BeginLoadUI()
	{
		// Same guard as BeginLoadAtlas against adding keys twice.
		if (0 < m_hashUI.Count)
		{
			return false;
		}
		
		// The second argument is IsRegMgr. Entries with false are loaded but never registered with
		// QUADELORMgr by this class.
		m_hashUI.Add("DlgToastMessage", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgEventList", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgEventListItem", new UIData("UI/Dialog", false));
		m_hashUI.Add("DlgPopupEvent", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgPopupSecurity", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgPopupCoupon", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgPrologue", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgTutorialScreen", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgDebug", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgEditFurniture", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgEditFurnitureBuy", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgEditMode", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgEdit2stBuy", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgEditPlantBuy", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgEditTile", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgEditTileBuy", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgItemShop", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgItemShopItem", new UIData("UI/Dialog", false));
		m_hashUI.Add("DlgItemShopItem2F", new UIData("UI/Dialog", false));
		m_hashUI.Add("DlgItemShopGroup", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgItemShopGroupItem", new UIData("UI/Dialog", false));
		m_hashUI.Add("DlgInteriorInventory", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgInteriorInventoryItem", new UIData("UI/Dialog", false));
		m_hashUI.Add("DlgInteriorInventoryItem2F", new UIData("UI/Dialog", false));
		m_hashUI.Add("DlgNPCEmployment", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgInventory", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgMainUI", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgFriendMainUI", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgProfile", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgAttendance", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgAttendReward", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgRewardUnlockItem", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgReviewReward", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgQuestList", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgQuestListItem", new UIData("UI/Dialog", false));
		m_hashUI.Add("DlgState", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgShop_Material", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgShopItem_Material", new UIData("UI/Dialog", false));
		m_hashUI.Add("DlgShop_Meat", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgShopItem_Meat", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgMain_Pizza", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgMainItem_Pizza", new UIData("UI/Dialog", false));
		m_hashUI.Add("DlgMain_Pasta", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgMainItem_Pasta", new UIData("UI/Dialog", false));
		m_hashUI.Add("DlgInstant_Cheese", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgInstant_Dough", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgInstant_Meat", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgInstant_Source", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgInstantItem_Cheese", new UIData("UI/Dialog", false));
		m_hashUI.Add("DlgInstantItem_Dough", new UIData("UI/Dialog", false));
		m_hashUI.Add("DlgInstantItem_Meat", new UIData("UI/Dialog", false));
		m_hashUI.Add("DlgInstantItem_Source", new UIData("UI/Dialog", false));
		m_hashUI.Add("DlgVendingMachine_Drink", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgDaily_Salad", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgDailyItem_Salad", new UIData("UI/Dialog", false));
		m_hashUI.Add("DlgDailyitemMtrl_Salad", new UIData("UI/Dialog", false));
		m_hashUI.Add("DlgQuest", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgReward", new UIData("UI/Dialog", true));
        m_hashUI.Add("DlgRewardItem", new UIData("UI/Dialog", false));
		m_hashUI.Add("DlgSocialShop", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgSocialShop_MyItem", new UIData("UI/Dialog", false));
		m_hashUI.Add("DlgRecipeBook", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgRecipeBook_InstantItem", new UIData("UI/Dialog", false));
		m_hashUI.Add("DlgRecipeBook_PizzaItem", new UIData("UI/Dialog", false));
		m_hashUI.Add("DlgAchievement", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgAchievementItem", new UIData("UI/Dialog", false));
		m_hashUI.Add("DlgAchievementItemTarget", new UIData("UI/Dialog", false));
		m_hashUI.Add("DlgCommonProgress", new UIData("UI/Dialog", false));
		m_hashUI.Add("DlgCommonProgressWater", new UIData("UI/Dialog", false));
		m_hashUI.Add("DlgCommonProgressUI", new UIData("UI/Dialog", false));
		m_hashUI.Add("DlgCommonProgressWaterUI", new UIData("UI/Dialog", false));
		m_hashUI.Add("DlgCommonDelay", new UIData("UI/Dialog", false));
		m_hashUI.Add("DlgVMState", new UIData("UI/Dialog", false));
		m_hashUI.Add("DlgInstantState", new UIData("UI/Dialog", false));
		m_hashUI.Add("DlgMainFoodState", new UIData("UI/Dialog", false));
		m_hashUI.Add("DlgPlantState", new UIData("UI/Dialog", false));
		m_hashUI.Add("DlgPlantProgress", new UIData("UI/Dialog", false));
		m_hashUI.Add("DlgPlantLock", new UIData("UI/Dialog", false));
		m_hashUI.Add("DlgMainFoodProgress", new UIData("UI/Dialog", false));
		m_hashUI.Add("DlgClearState", new UIData("UI/Dialog", false));
		m_hashUI.Add("DlgClearProgress", new UIData("UI/Dialog", false));
		m_hashUI.Add("DlgPointAction", new UIData("UI/Dialog", false));
		m_hashUI.Add("DlgPointCash", new UIData("UI/Dialog", false));
		m_hashUI.Add("DlgPointMoney", new UIData("UI/Dialog", false));
		m_hashUI.Add("DlgPointSocial", new UIData("UI/Dialog", false));
		m_hashUI.Add("DlgPointExp", new UIData("UI/Dialog", false));
		m_hashUI.Add("DlgPointHelp", new UIData("UI/Dialog", false));
		m_hashUI.Add("DlgSpellState", new UIData("UI/Dialog", false));
		m_hashUI.Add("DlgSkillState", new UIData("UI/Dialog", false));
		m_hashUI.Add("DlgDeliveryState", new UIData("UI/Dialog", false));
		m_hashUI.Add("DlgSeatState", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgDropIcon", new UIData("UI/Dialog", false));
		m_hashUI.Add("DlgDailyState", new UIData("UI/Dialog", false));
		m_hashUI.Add("DlgShopState", new UIData("UI/Dialog", false));

		m_hashUI.Add("DlgPopupPeriodItemDelete", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgPopupMiniGame", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgPopupRecommend", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgPopupSkill", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgPopupFoodInvenIncAmount", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgPopupBuyMaterial", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgPopupFoodState", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgPopupFoodStateMsg", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgPopupInvenItem", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgPopupTableState", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgPopupTableStateMsg", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgPopupOK", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgPopupItemBuy", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgPopupItemBuyExtend", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgPopupUseItem", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgPopupMoveInven", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgPopupAllPlacement", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgPopupInteriorInventory", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgPopupInteriorInventory2F", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgPopupEmployment", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgPopupEmploymentUseItem", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgPopupUpgrade", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgPopupQuestReward", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgPopupPlantChange", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgPopupPlantHarvest", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgPopupSocialShopMsg", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgPopupSocialShopMsgOK", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgPopupSizeUpMtrl", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgPopupSizeUpMsg", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgPopupAchievement", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgPopupAchievement_Reward_Basic", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgPopupAchievement_Reward_Lift_Menu", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgPopupNoTableMsg", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgPopupAddInven", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgPopupAddInvenMsg", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgPopupNoInvenMsg", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgPopupMGTutorial", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgPopupMasteryLock", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgPopupLogout", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgPopupYesNoLink", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgPopupNeedMastery", new UIData("UI/Dialog", true));
        m_hashUI.Add("DlgPopupChangeNick", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgPopupFriendDelete", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgPopupTradeMaterial", new UIData("UI/Dialog", true));

		m_hashUI.Add("DlgMiniGameReady", new UIData("UI/MiniGame", true));
		m_hashUI.Add("DlgMiniGameGetItem", new UIData("UI/MiniGame", true));
		m_hashUI.Add("DlgMiniGameMemory", new UIData("UI/MiniGame", true));
		m_hashUI.Add("DlgMiniGameSlice", new UIData("UI/MiniGame", true));
		m_hashUI.Add("DlgMiniGameTiming", new UIData("UI/MiniGame", true));
		m_hashUI.Add("DlgMiniGameTouch", new UIData("UI/MiniGame", true));
		m_hashUI.Add("DlgMiniGameFailed", new UIData("UI/MiniGame", true));
		m_hashUI.Add("DlgMiniGameSuccess", new UIData("UI/MiniGame", true));
        m_hashUI.Add("DlgMiniGameNone", new UIData("UI/MiniGame", true));
		m_hashUI.Add("DlgPopupMGTutorial_Dough", new UIData("UI/MiniGame", true));
		m_hashUI.Add("DlgPopupMGTutorial_Gas", new UIData("UI/MiniGame", true));
		m_hashUI.Add("DlgPopupMGTutorial_GetItem", new UIData("UI/MiniGame", true));
		m_hashUI.Add("DlgPopupMGTutorial_Memory", new UIData("UI/MiniGame", true));
		m_hashUI.Add("DlgPopupMGTutorial_Touch", new UIData("UI/MiniGame", true));

		m_hashUI.Add("DlgWaitSelectUI", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgTalk", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgSocialFriend", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgSocialFriend_Item", new UIData("UI/Dialog", false));
		m_hashUI.Add("DlgRanking", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgRankingItem", new UIData("UI/Dialog", false));
		m_hashUI.Add("DlgPopupRankingReward", new UIData("UI/Dialog", true));
        m_hashUI.Add("DlgOption", new UIData("UI/Dialog", true));
        m_hashUI.Add("DlgPopupInstantOverFlow", new UIData("UI/Dialog", true));
        m_hashUI.Add("DlgPopupRecycle", new UIData("UI/Dialog", true));
        m_hashUI.Add("DlgPopupRecycleList", new UIData("UI/Dialog", true));
        m_hashUI.Add("DlgPopupRecycleListItem", new UIData("UI/Dialog", false));
        m_hashUI.Add("DlgPopupRecycleMsg", new UIData("UI/Dialog", true));
        m_hashUI.Add("DlgPopupEmploymentSelect", new UIData("UI/Dialog", true));
        m_hashUI.Add("DlgPopupEmploymentItemMsg", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgPopupInvenBuy", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgPopupCashNotice", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgInvenBuyItem", new UIData("UI/Dialog", false));
        m_hashUI.Add("DlgPopUpToolSelect", new UIData("UI/Dialog", true));
        m_hashUI.Add("DlgPopupRewardUnlock", new UIData("UI/Dialog", true));
        m_hashUI.Add("DlgHelpSimple", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgPopupNotSizeUpMsg", new UIData("UI/Dialog", true));
        m_hashUI.Add("DlgPopupPackage", new UIData("UI/Dialog", true));
        m_hashUI.Add("DlgPopupPackageItem", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgPopupShopBuyMsg", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgPopupItemPeriodMsg", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgHelpBtnList", new UIData("UI/Dialog", false));

		m_hashUI.Add("DlgPointFoodAmount", new UIData("UI/Dialog", false));
		m_hashUI.Add("DlgPointItem", new UIData("UI/Dialog", false));
		m_hashUI.Add("DlgPointPrice", new UIData("UI/Dialog", false));
		m_hashUI.Add("DlgPointTime", new UIData("UI/Dialog", false));
		m_hashUI.Add("DlgHelpOption", new UIData("UI/Help", true));
		m_hashUI.Add("DlgHelpInfo", new UIData("UI/Help", true));
		m_hashUI.Add("DlgItemPeriod", new UIData("UI/Dialog", true));
        m_hashUI.Add("DlgItemPeriodItem", new UIData("UI/Dialog", false));

		m_hashUI.Add("DlgItemPeriodState", new UIData("UI/Dialog", false));
        m_hashUI.Add("DlgWaterTankState", new UIData("UI/Dialog", false));
        m_hashUI.Add("DlgWaterTankProgress", new UIData("UI/Dialog", false));
		m_hashUI.Add("DlgPointActionUI", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgPointCashUI", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgPointMoneyUI", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgPointSocialUI", new UIData("UI/Dialog", true));
		m_hashUI.Add("DlgSpriteRainbow", new UIData("UI/Dialog", true));
        m_hashUI.Add("DlgMail", new UIData("UI/Dialog", true));
        m_hashUI.Add("DlgMailItem", new UIData("UI/Dialog", false));
        m_hashUI.Add("DlgPopupGetItem", new UIData("UI/Dialog", true));
        m_hashUI.Add("DlgPopupGetItemItem", new UIData("UI/Dialog", false));
        m_hashUI.Add("DlgScreenEffect", new UIData("UI/Dialog", true));

		// As with atlases, LoadUI consumes this queue from the end.
		foreach (string strKey in m_hashUI.Keys)
		{
			m_listLoadUI.Add(strKey);
		}

		return true;
	}

	public static bool LoadUI()
	{
		// Same one-key-per-call contract as LoadAtlas.
		if (0 < m_listLoadUI.Count)
		{
			int nIdx = m_listLoadUI.Count - 1;

			string strKey = m_listLoadUI[nIdx];

			UIData uiData = null;
			// Entries already loaded by FindUI or LoadUI(string) are skipped, so they are not
			// registered again here.
			if (m_hashUI.TryGetValue(strKey, out uiData) && null == uiData.obj)
			{
				// Loaded without a type filter; a missing prefab leaves obj null, and that null is
				// still passed to AddDlgItem when IsRegMgr is set.
				uiData.obj = Resources.Load(uiData.strPath + "/" + strKey) as GameObject;
				if (uiData.IsRegMgr)
				{
					QUADELORMgr.Inst.AddDlgItem(uiData.obj);
				}
			}

			m_listLoadUI.RemoveAt(nIdx);

			return false;
		}

		return true;
	}
	
	/// <summary>
	/// Loads the prefab on first use. Every call that finds the key registers the prefab with
	/// QUADELORMgr again when IsRegMgr is set.
	/// </summary>
	public static bool LoadUI(string strKey)
	{
		UIData uiData = null;
		if (m_hashUI.TryGetValue(strKey, out uiData))
		{
			if (null == uiData.obj)
			{
				uiData.obj = Resources.Load(uiData.strPath + "/" + strKey, typeof(GameObject)) as GameObject;
			}

			if (uiData.IsRegMgr)
			{
				QUADELORMgr.Inst.AddDlgItem(uiData.obj);
			}
		}
		// Returns false in every case, including unknown keys.
		return false;
	}

	public static void LoadAllUI()
	{
		// 로딩시에 모든 UI 들을 로드한다.
		// 추가된 후 사용되어지는 UI 들은 첫 로드시 로드된다.
		while (!LoadUI()) {}
	}

	/// <summary>
	/// Registers the prefab with QUADELORMgr by default.
	/// </summary>
	public static GameObject FindUI(string strFile)
	{
		return FindUI(strFile, true);
	}

	/// <summary>
	/// With IsReg false, a caller can get or lazily load the prefab without calling AddDlgItem.
	/// Unknown names return null.
	/// </summary>
	public static GameObject FindUI(string strFile, bool IsReg)
	{
		UIData uiData = null;
		if (m_hashUI.TryGetValue(strFile, out uiData))
		{
			if (null == uiData.obj)
			{
				uiData.obj = Resources.Load(uiData.strPath + "/" + strFile, typeof(GameObject)) as GameObject;
			}

			if (IsReg && uiData.IsRegMgr)
			{
				QUADELORMgr.Inst.AddDlgItem(uiData.obj);
			}

			return uiData.obj as GameObject;
		}
		return null;
	}

	/// <summary>
	/// Asks the manager first. On a miss, FindUI loads and registers the prefab, and the manager is
	/// asked again. The result is null for unknown names, or when the entry has IsRegMgr false and
	/// nothing else registered it.
	/// </summary>
	public static QUADELORBase GetDlgItem(string strResID)
	{
		QUADELORBase ui = QUADELORMgr.Inst.GetDlgItem(strResID);
		if (null == ui)
		{
			if (null != FindUI(strResID))
			{
				return QUADELORMgr.Inst.GetDlgItem(strResID);
			}
			return null;
		}
		return ui;
	}

	///////////////////////////////////////////// MOTION /////////////////////////////////////////////	
	public static bool BeginLoadMotion()
	{
		// Same duplicate-key guard as the other BeginLoad methods.
		if (0 < m_hashMotion.Count)
		{
			return false;
		}
		
		// The argument is the folder, so this entry loads "Emoticon/Icon_Ban".
		m_hashMotion.Add("Icon_Ban", new MotionData("Emoticon"));
		m_hashMotion.Add("Icon_Good", new MotionData("Emoticon"));
		m_hashMotion.Add("Icon_Heart", new MotionData("Emoticon"));
		m_hashMotion.Add("Icon_Irritation", new MotionData("Emoticon"));
		m_hashMotion.Add("Icon_Spell_Bad", new MotionData("Emoticon"));
		m_hashMotion.Add("Icon_Spell_Good", new MotionData("Emoticon"));
		m_hashMotion.Add("Motion2FShopTruck", new MotionData("UI/Motion"));
		m_hashMotion.Add("MotionMeatFire", new MotionData("UI/Motion"));
		m_hashMotion.Add("MotionMilk", new MotionData("UI/Motion"));
		m_hashMotion.Add("MotionSaveEff", new MotionData("Object"));

		foreach (string strKey in m_hashMotion.Keys)
		{
			m_listLoadMotion.Add(strKey);
		}

		return true;
	}

	/// <summary>
	/// Same one-per-call pattern as LoadAtlas. Only the EVDAZOMotion component is kept. A missing
	/// prefab leaves motion null, so FindMotion then returns null.
	/// </summary>
	public static bool LoadMotion()
	{
		if (0 < m_listLoadMotion.Count)
		{
			int nIdx = m_listLoadMotion.Count - 1;

			string strKey = m_listLoadMotion[nIdx];

			MotionData motionData = null;
			if(m_hashMotion.TryGetValue(strKey, out motionData)) {
				GameObject obj = Resources.Load(motionData.strPath + "/" + strKey, typeof(GameObject)) as GameObject;
				if (null != obj) {
					motionData.motion = obj.GetComponent<EVDAZOMotion>();
				}

				obj = null;
			}

			m_listLoadMotion.RemoveAt(nIdx);

			return false;
		}

		return true;
	}
	

	public static void LoadAllMotion()
	{
		while (!LoadMotion()) {}
	}

	public static EVDAZOMotion FindMotion(string strFile)
	{
		// Unlike FindAtlas there is no empty check, and a null name makes TryGetValue throw
		// ArgumentNullException.
		MotionData motionData = null;
		if(m_hashMotion.TryGetValue(strFile, out motionData)) {
			return motionData.motion;
		}
		return null;
	}

	///////////////////////////////////////////// SOUND /////////////////////////////////////////////	
	public static bool BeginLoadSound()
	{
		// Same duplicate-key guard as the other BeginLoad methods.
		if (0 < m_hashSound.Count)
		{
			return false;
		}
		// Keys are file names under "Sound", so "2-1" loads "Sound/2-1".
		m_hashSound.Add("1", new SoundData("Sound"));
		m_hashSound.Add("2", new SoundData("Sound"));
		m_hashSound.Add("2-1", new SoundData("Sound"));
		m_hashSound.Add("3", new SoundData("Sound"));
		m_hashSound.Add("3-1", new SoundData("Sound"));
		m_hashSound.Add("4", new SoundData("Sound"));
		m_hashSound.Add("5", new SoundData("Sound"));
		m_hashSound.Add("6", new SoundData("Sound"));
		m_hashSound.Add("7", new SoundData("Sound"));
		m_hashSound.Add("8", new SoundData("Sound"));
		m_hashSound.Add("9", new SoundData("Sound"));
		m_hashSound.Add("10", new SoundData("Sound"));
		m_hashSound.Add("11", new SoundData("Sound"));
		m_hashSound.Add("12", new SoundData("Sound"));
		m_hashSound.Add("13", new SoundData("Sound"));
		m_hashSound.Add("14", new SoundData("Sound"));
		m_hashSound.Add("15", new SoundData("Sound"));
		m_hashSound.Add("16", new SoundData("Sound"));
		m_hashSound.Add("17", new SoundData("Sound"));
		m_hashSound.Add("18", new SoundData("Sound"));
		m_hashSound.Add("16-1", new SoundData("Sound"));
		m_hashSound.Add("17-1", new SoundData("Sound"));
		m_hashSound.Add("18-1", new SoundData("Sound"));

		m_hashSound.Add("19", new SoundData("Sound"));
		m_hashSound.Add("20", new SoundData("Sound"));
		m_hashSound.Add("21", new SoundData("Sound"));
		m_hashSound.Add("22", new SoundData("Sound"));
		m_hashSound.Add("23", new SoundData("Sound"));
		m_hashSound.Add("24", new SoundData("Sound"));
		m_hashSound.Add("25", new SoundData("Sound"));
		m_hashSound.Add("26", new SoundData("Sound"));
		m_hashSound.Add("27", new SoundData("Sound"));
		m_hashSound.Add("28", new SoundData("Sound"));
		m_hashSound.Add("29", new SoundData("Sound"));
		m_hashSound.Add("30", new SoundData("Sound"));
		m_hashSound.Add("31", new SoundData("Sound"));
		m_hashSound.Add("32", new SoundData("Sound"));
		m_hashSound.Add("33", new SoundData("Sound"));
		m_hashSound.Add("34", new SoundData("Sound"));
		m_hashSound.Add("35", new SoundData("Sound"));
		m_hashSound.Add("36", new SoundData("Sound"));
		m_hashSound.Add("37", new SoundData("Sound"));
		m_hashSound.Add("38", new SoundData("Sound"));
		m_hashSound.Add("39", new SoundData("Sound"));
		m_hashSound.Add("40", new SoundData("Sound"));
		m_hashSound.Add("41", new SoundData("Sound"));
		m_hashSound.Add("42", new SoundData("Sound"));
		m_hashSound.Add("43", new SoundData("Sound"));
		m_hashSound.Add("44", new SoundData("Sound"));
		m_hashSound.Add("45", new SoundData("Sound"));
		m_hashSound.Add("46", new SoundData("Sound"));
		m_hashSound.Add("47", new SoundData("Sound"));
		m_hashSound.Add("48", new SoundData("Sound"));
		m_hashSound.Add("49", new SoundData("Sound"));
		m_hashSound.Add("50", new SoundData("Sound"));
		m_hashSound.Add("51", new SoundData("Sound"));
		m_hashSound.Add("52", new SoundData("Sound"));
		m_hashSound.Add("53", new SoundData("Sound"));
		m_hashSound.Add("54", new SoundData("Sound"));
		m_hashSound.Add("55", new SoundData("Sound"));
		m_hashSound.Add("56", new SoundData("Sound"));
		m_hashSound.Add("57", new SoundData("Sound"));
		m_hashSound.Add("58", new SoundData("Sound"));
		m_hashSound.Add("59", new SoundData("Sound"));
		m_hashSound.Add("60", new SoundData("Sound"));
		m_hashSound.Add("61", new SoundData("Sound"));
		m_hashSound.Add("62", new SoundData("Sound"));

		m_hashSound.Add("BGM1", new SoundData("Sound"));
		m_hashSound.Add("BGM2", new SoundData("Sound"));

		foreach (string strKey in m_hashSound.Keys)
		{
			m_listLoadSound.Add(strKey);
		}

		return true;
	}

	/// <summary>
	/// Same one-key-per-call contract as LoadAtlas, working on the sound queue.
	/// </summary>
	public static bool LoadSound()
	{
		if (0 < m_listLoadSound.Count)
		{
			int nIdx = m_listLoadSound.Count - 1;

			string strKey = m_listLoadSound[nIdx];

			SoundData soundData = null;
			if(m_hashSound.TryGetValue(strKey, out soundData)) {
				AudioClip clip = Resources.Load(soundData.strPath + "/" + strKey, typeof(AudioClip)) as AudioClip;
				// A missing file leaves clip at its earlier value, which is null on the first
				// pass.
				if (null != clip)
				{
					soundData.clip = clip;
				}

				Resources.UnloadAsset(clip);
				clip = null;
			}

			m_listLoadSound.RemoveAt(nIdx);

			return false;
		}

		return true;
	}

	public static void LoadAllSound()
	{
		while (!LoadSound()) {}
	}

	/// <summary>
	/// Returns whatever LoadSound stored, or null for unknown names; a null name makes TryGetValue
	/// throw.
	/// </summary>
	public static AudioClip FindSound(string strFile)
	{
		SoundData soundData = null;
		if(m_hashSound.TryGetValue(strFile, out soundData)) {
			return soundData.clip;
		}
		return null;
	}
}
