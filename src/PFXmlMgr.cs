/*
 * Owns one persistent instance of every XML table parser and feeds them their data one file at a
 * time. Awake builds the parsers and then two queues of S_Load entries. The default queue is
 * always read from Resources. The update queue is filled by InitLoadUpdate and may instead be read
 * from a package. Callers drive loading through LoadDefault and LoadUpdate; each consumes one
 * queued file per call and returns true once its queue is empty, while countDefault and
 * countUpdate report what is left. Other parsers call the static GetLanguage to pick a localized
 * field name.
 */
using System.Collections.Generic;
using UnityEngine;

public class PFXmlMgr : MonoBehaviour
{
	// Singleton
	private static PFXmlMgr g_Instance = null;
	/// <summary>
	/// Returns the existing instance, otherwise the first PFXmlMgr found in the scene, otherwise
	/// one added to a new GameObject. AddComponent runs Awake at once, so the parsers and queues
	/// are ready when this getter returns.
	/// </summary>
	public static PFXmlMgr Inst
	{
		get
		{
			// if null, find manager
			if (null == g_Instance)
			{
				// find XmlMgr object in scene, or create one
				if (null == (g_Instance = FindObjectOfType(typeof(PFXmlMgr)) as PFXmlMgr))
				{
					GameObject obj = new GameObject("[XmlMgr]");
					g_Instance = obj.AddComponent(typeof(PFXmlMgr)) as PFXmlMgr;	
				}
			}

			return g_Instance;
		}
	}
	
	/// <summary>
	/// Unlike Inst, this only checks the static field and never finds or creates a manager, so it
	/// tests for one without side effects.
	/// </summary>
	public static bool IsValid() { return (null != g_Instance); }
	
	/// <summary>
	/// One queued load: the parser that receives the text, the resource or package path of the
	/// file, and the tag path handed to that parser's LoadString.
	/// </summary>
	struct S_Load
	{
		public string						strFile;
		public string						strTag;
		public SIXXmlStreamParser			xml;
		
		public S_Load(SIXXmlStreamParser _xml, string _strFile, string _strTag)
		{
			xml = _xml;
			strFile = _strFile;
			strTag = _strTag;
		}
	}
	
	/// <summary>
	/// Both queues are consumed from the end by _Load, which removes each entry once it has been
	/// processed.
	/// </summary>
	List<S_Load> m_listLoadDefault;
	List<S_Load> m_listLoadUpdate;
	
	//Xml
	public PFXmlConfig					m_xmlConfig;
	public PFXmlText					m_xmlText;
	public PFXmlItem					m_xmlItem;
	public PFXmlItemUse				m_xmlItemUse;
	public PFXmlMaterial 				m_xmlMaterial;
	public PFXmlFoodList				m_xmlFoodList;
	public PFXmlShopList				m_xmlShopList;
	public PFXmlObjectList				m_xmlObjList;
	public PFXmlVendingMachine			m_xmlVMachine;
	public PFXmlPlant					m_xmlPlant;
	public PFXmlPartsFood				m_xmlPartsFood;
	public PFXmlFoodMastery             m_xmlFoodMastery;
	public PFXmlDailyFood				m_xmlDailyFood;
	public PFXmlQuest					m_xmlQuest;
	public PFXmlLvExp					m_xmlLvExp;
	public PFXmlReward					m_xmlReward;
	public PFXmlMainfoodUpgrade			m_xmlUpgrade;
	public PFXmlLvExp					m_xmlCookLvExp;
	public PFXmlTalk					m_xmlTalk;
	public PFXmlTutorial				m_xmlTutorial;
	public PFXmlQuestDaily				m_xmlQuestDaily;
	public PFXmlAchievement				m_xmlAchievement;
	public PFXmlMaxActionPoint			m_xmlMaxActionPoint;
	public PFXmlTip						m_xmlTip;
	public PFXmlNpcEmployeeRate			m_xmlNPCRate;
	public PFXmlRankingReward			m_xmlRankingReward;
	public PFXmlMiniGame				m_xmlMiniGame;
	public PFXmlMGCrazyHit				m_xmlMGCrazyHit;
	public PFXmlMGGasStove				m_xmlMGGasStove;
	public PFXmlMGDough					m_xmlMGDougt;
	public PFXmlMGMemory				m_xmlMGMemory;
	public PFXmlMGGetItem				m_xmlMGGetItem;
	public PFXmlItemPackage				m_xmlItemPackage;
	public PFXmlImagPopup				m_xmlImgPopup;
	public PFXmlAttend					m_xmlAttend;
	public PFXmlHelp					m_xmlHelp;
	public PFXmlHelpSimple				m_xmlHelpSimple;
	public PFXmlRewardWaterTank			m_xmlRewardWT;
	public PFXmlAniAlpha				m_xmlAniAlpha;
	public PFXmlAniColor				m_xmlAniColor;
	public PFXmlAniMove					m_xmlAniMove;
	public PFXmlAniMoveRotation			m_xmlAniMoveRotation;
	public PFXmlAniPressImage			m_xmlAniPressImage;
	public PFXmlAniRotation				m_xmlAniRotation;
	public PFXmlAniScale				m_xmlAniScale;
	public PFXmlAniSlice				m_xmlAniSlice;
	public PFXmlAniSlicePartsMove		m_xmlAniSlicePartsMove;
	public PFXmlAniSprite				m_xmlAniSprite;
	public PFXmlAniSpriteAlpha			m_xmlAniSpriteAlpha;
	
	/// <summary>
	/// DontDestroyOnLoad keeps the manager and its parsed tables alive across scene loads.
	/// </summary>
	void Awake()
	{
		DontDestroyOnLoad(this);
		
		m_listLoadDefault = new List<S_Load>();
		m_listLoadUpdate = new List<S_Load>();
		
		// The parsers must exist before the queues are filled, because each S_Load stores the
		// parser reference at the moment it is added; a parser created later would leave a null in
		// its entry.
		m_xmlConfig = new PFXmlConfig();
		m_xmlText = new PFXmlText();
		m_xmlItem = new PFXmlItem();
		m_xmlItemUse = new PFXmlItemUse();
		m_xmlMaterial = new PFXmlMaterial();
		m_xmlFoodList = new PFXmlFoodList();
		m_xmlShopList = new PFXmlShopList();
		m_xmlObjList = new PFXmlObjectList();
		m_xmlVMachine = new PFXmlVendingMachine();
		m_xmlPlant = new PFXmlPlant();
		m_xmlPartsFood = new PFXmlPartsFood();
		m_xmlFoodMastery = new PFXmlFoodMastery();
		m_xmlDailyFood = new PFXmlDailyFood();
		m_xmlQuest = new PFXmlQuest();
		m_xmlLvExp = new PFXmlLvExp();
		m_xmlReward = new PFXmlReward();
		m_xmlUpgrade = new PFXmlMainfoodUpgrade();
		m_xmlCookLvExp = new PFXmlLvExp();
		m_xmlTalk = new PFXmlTalk();
		m_xmlTutorial = new PFXmlTutorial();
		m_xmlQuestDaily = new PFXmlQuestDaily();
		m_xmlAchievement = new PFXmlAchievement();
		m_xmlMaxActionPoint = new PFXmlMaxActionPoint();
		m_xmlTip = new PFXmlTip();
		m_xmlNPCRate = new PFXmlNpcEmployeeRate();
		m_xmlRankingReward = new PFXmlRankingReward();
		m_xmlMiniGame = new PFXmlMiniGame();
		m_xmlMGCrazyHit = new PFXmlMGCrazyHit();
		m_xmlMGGasStove = new PFXmlMGGasStove();
		m_xmlMGDougt = new PFXmlMGDough();
		m_xmlMGMemory = new PFXmlMGMemory();
		m_xmlMGGetItem = new PFXmlMGGetItem();
		m_xmlItemPackage = new PFXmlItemPackage();
		m_xmlImgPopup = new PFXmlImagPopup();
		m_xmlAttend = new PFXmlAttend();
		m_xmlHelp = new PFXmlHelp();
		m_xmlHelpSimple = new PFXmlHelpSimple();
		m_xmlRewardWT = new PFXmlRewardWaterTank();
		m_xmlAniAlpha = new PFXmlAniAlpha();
		m_xmlAniColor = new PFXmlAniColor();
		m_xmlAniMove = new PFXmlAniMove();
		m_xmlAniMoveRotation = new PFXmlAniMoveRotation();
		m_xmlAniPressImage = new PFXmlAniPressImage();
		m_xmlAniRotation = new PFXmlAniRotation();
		m_xmlAniScale = new PFXmlAniScale();
		m_xmlAniSlice = new PFXmlAniSlice();
		m_xmlAniSlicePartsMove = new PFXmlAniSlicePartsMove();
		m_xmlAniSprite = new PFXmlAniSprite();
		m_xmlAniSpriteAlpha = new PFXmlAniSpriteAlpha();
		
		// The update queue is filled first and the default queue follows. Since _Load works from
		// the end, the last default entry added (VendingMachine) is the first default file read.
		InitLoadUpdate();
		
		// Each entry pairs a file path under Resources with a parent/child tag path; the default
		// queue holds 26 entries.
		m_listLoadDefault.Add(new S_Load(m_xmlAniAlpha, "Xml/Default/Ani_Alpha", "AniAlphas/AniAlpha"));
		m_listLoadDefault.Add(new S_Load(m_xmlAniColor, "Xml/Default/Ani_Color", "AniColors/AniColor"));
		m_listLoadDefault.Add(new S_Load(m_xmlAniMove, "Xml/Default/Ani_Move", "AniMoves/AniMove"));
		m_listLoadDefault.Add(new S_Load(m_xmlAniMoveRotation, "Xml/Default/Ani_MoveRotation", "AniMRs/AniMR"));
		m_listLoadDefault.Add(new S_Load(m_xmlAniPressImage, "Xml/Default/Ani_PressImage", "AniPresss/AniPress"));
		m_listLoadDefault.Add(new S_Load(m_xmlAniRotation, "Xml/Default/Ani_Rotation", "AniRotations/AniRotation"));
		m_listLoadDefault.Add(new S_Load(m_xmlAniScale, "Xml/Default/Ani_Scale", "AniScales/AniScale"));
		m_listLoadDefault.Add(new S_Load(m_xmlAniSlice, "Xml/Default/Ani_Slice", "AniSlices/AniSlice"));
		m_listLoadDefault.Add(new S_Load(m_xmlAniSlicePartsMove, "Xml/Default/Ani_SlicePartsMove", "AniSParts/AniSPart"));
		m_listLoadDefault.Add(new S_Load(m_xmlAniSprite, "Xml/Default/Ani_Sprite", "AniSprites/AniSprite"));
		m_listLoadDefault.Add(new S_Load(m_xmlAniSpriteAlpha, "Xml/Default/Ani_SpriteAlpha", "AniSAlphas/AniSAlpha"));
		m_listLoadDefault.Add(new S_Load(m_xmlHelp, "Xml/Default/Help", "Helps/Help"));
		m_listLoadDefault.Add(new S_Load(m_xmlHelpSimple, "Xml/Default/HelpSimple", "HSimples/HSimple"));
		m_listLoadDefault.Add(new S_Load(m_xmlImgPopup, "Xml/Default/ImagePopup", "ImgPopups/ImgPopup"));
		m_listLoadDefault.Add(new S_Load(m_xmlMGCrazyHit, "Xml/Default/MG_CrazyHit", "MGCHs/MGCH"));
		m_listLoadDefault.Add(new S_Load(m_xmlMGGasStove, "Xml/Default/MG_GasStove", "MGGSs/MGGS"));
		m_listLoadDefault.Add(new S_Load(m_xmlMGDougt, "Xml/Default/MG_Dough", "MGDs/MGD"));
		m_listLoadDefault.Add(new S_Load(m_xmlMGMemory, "Xml/Default/MG_Memory", "MGMemorys/MGMemory"));
		m_listLoadDefault.Add(new S_Load(m_xmlMGGetItem, "Xml/Default/MG_GetItem", "MGGIs/MGGI"));
		m_listLoadDefault.Add(new S_Load(m_xmlMiniGame, "Xml/Default/MiniGame", "MGs/MG"));
		m_listLoadDefault.Add(new S_Load(m_xmlObjList, "Xml/Default/ObjectList", "Objs/Obj"));
		m_listLoadDefault.Add(new S_Load(m_xmlPartsFood, "Xml/Default/PartsFood", "PartsFoods/PartsFood"));
		m_listLoadDefault.Add(new S_Load(m_xmlText, "Xml/Default/Text", "Texts/Msg"));
		m_listLoadDefault.Add(new S_Load(m_xmlTip, "Xml/Default/Tip", "Tips/Tip"));
		m_listLoadDefault.Add(new S_Load(m_xmlShopList, "Xml/Default/ShopList", "Shops/Shop"));
		m_listLoadDefault.Add(new S_Load(m_xmlVMachine, "Xml/Default/VendingMachine", "VMs/VM"));
	}
	
	/// <summary>
	/// Fills the update queue with 23 entries unless it still holds some. Because _Load removes
	/// entries, a fully consumed queue is empty, and calling this again queues every update file
	/// once more. A partly consumed queue is left as it is, so no file is queued twice.
	/// </summary>
	public void InitLoadUpdate()
	{
		if(0 < m_listLoadUpdate.Count)
		{
			return;
		}
		
		m_listLoadUpdate.Add(new S_Load(m_xmlItem, "Xml/Update/Item", "Items/Item"));
		m_listLoadUpdate.Add(new S_Load(m_xmlItemUse, "Xml/Update/ItemUse", "ItemUse/Item"));
		m_listLoadUpdate.Add(new S_Load(m_xmlItemPackage, "Xml/Update/Package", "Packages/Package"));
		m_listLoadUpdate.Add(new S_Load(m_xmlAttend, "Xml/Update/Attend", "Attends/Attend"));
		m_listLoadUpdate.Add(new S_Load(m_xmlFoodList, "Xml/Update/FoodList", "Foods/Food"));
		m_listLoadUpdate.Add(new S_Load(m_xmlMaterial, "Xml/Update/Material", "Materials/Material"));
		m_listLoadUpdate.Add(new S_Load(m_xmlQuest, "Xml/Update/Quest", "Quests/Quest"));
		m_listLoadUpdate.Add(new S_Load(m_xmlQuestDaily, "Xml/Update/QuestDaily", "Qds/Qd"));
		m_listLoadUpdate.Add(new S_Load(m_xmlTalk, "Xml/Update/Talk", "Talks/Talk"));
		m_listLoadUpdate.Add(new S_Load(m_xmlAchievement, "Xml/Update/Achievement", "Achievements/Achievement"));
		m_listLoadUpdate.Add(new S_Load(m_xmlTutorial, "Xml/Update/Tutorial", "Tutorials/Tutorial"));
		m_listLoadUpdate.Add(new S_Load(m_xmlPlant, "Xml/Update/Plant", "Plants/Plant"));
		m_listLoadUpdate.Add(new S_Load(m_xmlFoodMastery, "Xml/Update/FoodMastery", "Masterys/Mastery"));
		m_listLoadUpdate.Add(new S_Load(m_xmlDailyFood, "Xml/Update/DailyFood", "Dailys/Daily"));
		m_listLoadUpdate.Add(new S_Load(m_xmlLvExp, "Xml/Update/LevelExp", "LevelExp/Lv"));
		m_listLoadUpdate.Add(new S_Load(m_xmlReward, "Xml/Update/Reward", "Rewards/Reward"));
		m_listLoadUpdate.Add(new S_Load(m_xmlUpgrade, "Xml/Update/MainfoodUpgrade", "MfUpgrades/MfUpgrade"));
		m_listLoadUpdate.Add(new S_Load(m_xmlCookLvExp, "Xml/Update/CookLvExp", "CookLvs/CookLv"));
		m_listLoadUpdate.Add(new S_Load(m_xmlMaxActionPoint, "Xml/Update/MaxActionPoint", "MaxActionPoints/MaxActionPoint"));
		m_listLoadUpdate.Add(new S_Load(m_xmlNPCRate, "Xml/Update/NPCEmployee", "NEs/NE"));
		m_listLoadUpdate.Add(new S_Load(m_xmlRankingReward, "Xml/Update/RankingReward", "RankingRewards/RankingReward"));
		m_listLoadUpdate.Add(new S_Load(m_xmlRewardWT, "Xml/Update/RewardWaterTank", "WTs/WT"));
		// Config is added last, so it is the first update file _Load reads.
		m_listLoadUpdate.Add(new S_Load(m_xmlConfig, "Xml/Update/Config", "Config/Data"));
	}
	
	// Use this for initialization
	void Start ()
	{
		
	}

	/// <summary>
	/// Releases the queues and table references and clears the static instance, so a later Inst
	/// access searches for or creates a manager again.
	/// </summary>
	void OnApplicationQuit()
	{
		if(null!=m_listLoadUpdate)
		{
			m_listLoadUpdate.Clear();
			m_listLoadUpdate = null;
		}
		
		if(null!=m_listLoadDefault)
		{
			m_listLoadDefault.Clear();
			m_listLoadDefault = null;
		}
		
		m_xmlText = null;
		m_xmlItem = null;
		m_xmlMaterial = null;
		m_xmlFoodList = null;
		m_xmlShopList = null;
		m_xmlObjList = null;
		m_xmlVMachine = null;
		m_xmlPlant = null;	
		m_xmlFoodMastery = null;
		m_xmlDailyFood = null;
		m_xmlQuest = null;
		m_xmlLvExp = null;
		m_xmlReward = null;
		m_xmlUpgrade = null;
		m_xmlCookLvExp = null;
		m_xmlTalk = null;
		m_xmlTutorial = null;
		m_xmlQuestDaily = null;
		m_xmlAchievement = null;
		m_xmlMaxActionPoint = null;
		m_xmlTip = null;
		m_xmlNPCRate = null;
		m_xmlRankingReward = null;
		m_xmlMGCrazyHit = null;
		m_xmlMGGasStove = null;
		m_xmlMGDougt = null;
		m_xmlMGMemory = null;
		m_xmlMGGetItem = null;
		m_xmlItemPackage = null;
		m_xmlImgPopup = null;
		m_xmlAttend = null;
		m_xmlHelp = null;
		m_xmlHelpSimple = null;
		m_xmlRewardWT = null;
		m_xmlAniAlpha = null;
		m_xmlAniColor = null;
		m_xmlAniMove = null;
		m_xmlAniMoveRotation = null;
		m_xmlAniPressImage = null;
		m_xmlAniRotation = null;
		m_xmlAniScale = null;
		m_xmlAniSlice = null;
		m_xmlAniSlicePartsMove = null;
		m_xmlAniSprite = null;
		m_xmlAniSpriteAlpha = null;
		
		g_Instance = null;
	}
	
	/// <summary>
	/// Each call loads at most one file and returns true only when nothing remains in that queue,
	/// so callers repeat until it returns true.
	/// </summary>
	public bool LoadDefault() { return _Load(m_listLoadDefault); }
	public bool LoadUpdate() { return _Load(m_listLoadUpdate); }
	/// <summary>
	/// Remaining entry counts, e.g. 23 before the first LoadUpdate call and 22 after it.
	/// </summary>
	public int countUpdate { get { return m_listLoadUpdate.Count; } }
	public int countDefault { get { return m_listLoadDefault.Count; } }
	
	/// <summary>
	/// Takes the last entry, reads its text, passes it to the entry's parser and removes the entry.
	/// An empty list gives i = -1, which skips the body and returns true.
	/// </summary>
	bool _Load(List<S_Load> listLoad)
	{
		int i = listLoad.Count - 1;

		if (0 <= i)
		{
			S_Load stLoad = listLoad[i];
			string strLoadData = null;	
			
			// A reference comparison picks the branch. Only the update queue, and only when
			// PFResource.m_IsPackage is set, reads from the package; the default queue always
			// reads from Resources.
			if (this.m_listLoadUpdate == listLoad && PFResource.m_IsPackage)
			{
				EVDAZOPackage resPack = EVDAZOPackageMgr.Inst.Find("Data.tt.bytes");
				// The entry's path is the lookup key inside the package, and the returned bytes
				// are decoded as UTF-8 text.
				byte[] resBytes = resPack.Find(stLoad.strFile);
				if(null != resBytes)
				{
					strLoadData = System.Text.Encoding.UTF8.GetString(resBytes);
				}
			}
			else
			{
				// The text is copied into strLoadData before the asset is unloaded, so the parse
				// below does not depend on the asset.
				TextAsset xmlFile = Resources.Load(stLoad.strFile, typeof(TextAsset)) as TextAsset;
				if( null != xmlFile ) 
				{
					strLoadData = xmlFile.text;
				}
				
				Resources.UnloadAsset(xmlFile);
				xmlFile = null;
			}
			
			// A missing or empty file is skipped without an error. Its entry is still removed
			// below, so that parser simply receives no data.
			if(!string.IsNullOrEmpty(strLoadData))
				stLoad.xml.LoadString(strLoadData, stLoad.strTag);
						
			// Removing the processed entry is what advances the queue; without it the same file
			// would be parsed on every call.
			listLoad.RemoveAt(i);
		}
		
		return 0 == listLoad.Count;
	}

	/// <summary>
	/// Returns a suffix appended to localized field names. Kor, and any language not listed, give
	/// the empty string, so "szName" is read as is. Eng and Jpn both give "Eng" ("szNameEng"), and
	/// Chi gives "Chinese" ("szNameChinese").
	/// </summary>
	public static string GetLanguage()
	{
		switch(PFResource.m_eLanguage)
		{
		case E_LANGUAGE.Kor:
			return string.Empty;
		case E_LANGUAGE.Eng:
			return "Eng";
		case E_LANGUAGE.Jpn:
			return "Eng";
		case E_LANGUAGE.Chi:
			return "Chinese";
		}
		
		return string.Empty;
	}
}
