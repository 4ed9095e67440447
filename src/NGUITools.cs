/// <summary>
/// Game-wide enumerations with no logic of their own. Many of them end in a Total member one past
/// the last real value, which counts the members only when numbering starts at 0. E_FOOD_TYPE
/// groups its kinds by tens, and each group is closed by an E_FOOD_TOTAL_* member. For example,
/// E_FOOD_MATERIAL_1 to _6 are 60 to 65, and E_FOOD_TOTAL_COLLECT minus E_FOOD_MATERIAL_1 is 6.
/// E_INDEX_INTERIOR and E_MATERIAL_TYPE take their values from other enums, and several enums
/// declare aliases that share a number.
/// </summary>
public enum E_FOOD_TYPE
{
	None,

	E_FOOD_PIZZA			= 10,
	E_FOOD_PASTA			= 11,
	E_FOOD_TOTAL_MAINFOOD	= 12,

	E_FOOD_DOUGH			= 20,
	E_FOOD_SOURCE			= 21,
	E_FOOD_MEAT				= 22,
	E_FOOD_CHEESE			= 23,
	E_FOOD_TOTAL_INSTANT	= 24,

	E_FOOD_SHOP_FOOD		= 30,
	E_FOOD_SHOP_MEAT		= 31,
	E_FOOD_TOTAL_SHOP		= 32,

	E_FOOD_SALAD			= 40,
	E_FOOD_TOTAL_DAILY		= 41,

	E_FOOD_DRINK			= 50,
	E_FOOD_TOTAL_MACHINE	= 51,

	E_FOOD_MATERIAL_1		= 60,
	E_FOOD_MATERIAL_2		= 61,
	E_FOOD_MATERIAL_3		= 62,
	E_FOOD_MATERIAL_4		= 63,
	E_FOOD_MATERIAL_5		= 64,
	E_FOOD_MATERIAL_6		= 65,
	E_FOOD_TOTAL_COLLECT	= 66,

	E_FOOD_TABLE_FOOD		= 70,
	E_FOOD_TOTAL_TABLE_FOOD	= 71,

	E_FOOD_SOCIALMARKET		= 80,
    E_FOOD_DELIVERY_1       = 81,
    E_FOOD_DELIVERY_2       = 82,
    E_FOOD_DELIVERY_3       = 83,

	/// <summary>
	/// E_FOOD_TOTAL is 84, one past E_FOOD_DELIVERY_3, so it bounds every code above but does not
	/// count them.
	/// </summary>
	E_FOOD_TOTAL			= 84,
}

public enum E_FURNITURE_TYPE
{
	Default = 0,
	Floor = 1,
	Wall = 2,
	Roof = 3,
	Total = 4,
}

public enum E_FoodState
{
	Remove,
	Quick,
	UseItem,

	Total,
}

public enum E_GUEST_MOTION
{
	Stop,
	Walk,
	Sit,
	Stand,
	Eat,
	Talk,
	Total,
}

public enum E_HELP_TYPE
{
	None = 0,
	Help = 1,
	Recovery = 2,
	Total = 3,
}

public enum E_Help_Info
{
	Employee,
	Salad,
	Vending,
	Cook,
	Friend,
    InteriorShop,
    Acieve,
    Mastery,
    InteriorInfo,

	Total,
}


public enum E_Help_Option
{
	MainUI,
	Cook,
	Mastery,
	NPC,
    ChargeTools,
    InteriorInfo,
	Achieve,
	Social,
	GDC,
    MiniGame_Touch,
    MiniGame_Dough,
    MiniGame_GetItem,
    MiniGame_Memory,
    MiniGame_Gas,

	Total,
}

public enum E_Help_Simple
{
	/// <summary>
	/// Groups start at multiples of ten, and unnumbered members count on from their group's start,
	/// so Shop1FSelectFoodTools is 11, SocialOpenFriendUIRec is 33 and ObjFood2FAlarm is 54. A
	/// group that grows past ten entries would share values with the next group. Total is fixed at
	/// 111, one past FoodSizeUpBonus, and is not a count.
	/// </summary>
	EmployeeOpenUI,
	EmployeeSelectChef,
	EmployeeSelectServe,
	
	Shop1FSelectMainfood = 10,
	Shop1FSelectFoodTools,
	
	SaladOpenUI = 20,
	SaladDailyEnd,
	SaladSelectMenu,
	SaladStart,
	
	SocialVisitFriend = 30,
	SocialHelpFriend,
    SocialOpenFriendUI,
    SocialOpenFriendUIRec,
	
	AcvComplete = 40,
	AcvEnableReward,
    AcvOpenUI,
	
	ObjFoodNotEnoughMtrl = 50,
	ObjFoodSelectHidden,
	ObjFoodEnableUpgrade,
	ObjFoodRestTool,
    ObjFood2FAlarm,
	
	DrinkNotEnoughWater = 60,
	DrinkNotEnoughMtrl,
	
	EditOpenUIInterior = 70,
	EditOpenUITile,
	EditOpenUIBuy,
	EditOpenUIPlacement,
	
	UserNotEnoughAP = 80,
	
	SMarketOpenUI = 90,
    SMarketVisitFriend,

	Shop2FOpenUI = 100,
	Shop2FBuyItem,

    FoodSizeUpBonus = 110,

	Total = 111,
}

/// <summary>
/// Slot in EVDAZOMap.object2st/object2stIndex for each placed item kind
/// (PFMgrInterior.GetItemType2IndexType): the index of the kind's panel, as the literals 15 (plant
/// pots), 17 (the farm layer Object/Object2st) and 19 (none) in PFMgrPlant and PFInputEditMode.
/// </summary>
public enum E_INDEX_INTERIOR
{
	Furniture = (int)EVDAZOMap.E_PANEL.Furniture,
	Roof = (int)EVDAZOMap.E_PANEL.Roof,
	Floor = (int)EVDAZOMap.E_PANEL.Floor,
	Wall = (int)EVDAZOMap.E_PANEL.Wall,
	WallDeco = (int)EVDAZOMap.E_PANEL.WallDeco,
	OutWall = (int)EVDAZOMap.E_PANEL.OutdoorWall,
	OutFloor = (int)EVDAZOMap.E_PANEL.OutdoorFloor,
	PlantPot = (int)EVDAZOMap.E_PANEL.PlantPot,
	Plant = (int)EVDAZOMap.E_PANEL.Object2st,
	OutDeco = (int)EVDAZOMap.E_PANEL.OutdoorDeco,
	Fence = (int)EVDAZOMap.E_PANEL.OutdoorFence,
	InWall = (int)EVDAZOMap.E_PANEL.IndoorWall,
	InFloor = (int)EVDAZOMap.E_PANEL.IndoorFloor,
	/// <summary>
	/// Total takes E_PANEL.User's value rather than counting the members above.
	/// </summary>
	Total = (int)EVDAZOMap.E_PANEL.User,
}

public enum E_INSTANT_MOTION
{
	Lock,
	Stop,
	Work,
	WorkEx,
	Total,

	/// <summary>
	/// These aliases are declared after Total and reuse existing values: Locked 0, Idle 1, Cooking
	/// 2 and Cooking01 3. Total therefore stays 4, and each alias compares equal to its base
	/// member.
	/// </summary>
	Locked = Lock,
	Idle = Stop,
	Cooking = Work,
	Cooking01 = WorkEx,
}

public enum E_INSTANT_STATE
{
	Ready,
	Cooking,
	End,
	Decay,
	Total,
}

public enum E_INVEN_TYPE
{
	First,
	Second,
	Item,
	Total,
}

public enum E_ITEM_TYPE
{
	/// <summary>
	/// Numbering starts at Chair = 1, so Total 24 is one past Delivery and not the count of 23
	/// members. E_SHOP_TYPE lists similar kinds from 0 in a different order, so a cast between the
	/// two does not match names; for example, E_SHOP_TYPE.Chair is 0.
	/// </summary>
	Chair = 1,
	Table = 2,
	Floor = 3,
	Wall = 4,
	Door = 5,
	Tool = 6,
	FloorDeco = 7,
	WallDeco = 8,
	FoodTable = 9,
	Roof = 10,
	ExpandLand = 11,
    OutdoorWall = 12,
    OutdoorFloor = 13,
    OutdoorPlantPot = 14,
    Plant = 15,
    OutdoorDeco = 16,
    OutdoorFence = 17,
    IndoorWall = 18,
    IndoorFloor = 19,
	Cash = 20,
	Money = 21,
    Gift = 22,
    Delivery = 23,
	Total = 24,
}

public enum E_ITEM_TYPE_EX
{
	None,
	Hidden,
	Event,
	Total,
}

public enum E_ITEM_USE
{
	None,
	Extend,
	Money,
	Cach,
	ActionPoint,
	ReduceTime,
	EmploymentResetTime,
	InvenSlotExtend,
	Package,
	SaveDecayFood,
	SaveDecayPlant,
    SpringCooler,
	Total,
}

public enum E_ItemPeriod_State
{
    NoItem,
    HaveItem,
    LvPass,
    Total,
}

public enum E_LANGUAGE
{
	Kor,
	Eng,
	Jpn,
	Chi,
	Total,
}

public enum E_LOGIN
{
	Normal,
	UC,
	PPS,
	DownJoy,
	Total,
}

public enum E_Link
{
	/// <summary>
	/// This is the element type of S_QuestXml.eLink. None is 0, the value each element of a newly
	/// allocated array starts with.
	/// </summary>
	None,
	InteriorItem,
	MaterialItem,
	Object1F,
	Object2F,
	Plant,
	Employee,
	FoodTool1F,
	Total,
}

public enum E_Log
{
	/// <summary>
	/// Only None is numbered explicitly, so each member's value is its position, from MakePizza 1
	/// up to EditMode 65 with Total 66. Inserting or reordering a member shifts every later value
	/// and leaves the trailing comments wrong.
	/// </summary>
	None,

	MakePizza,
	MakePasta,					//	2
	MakeCheese,					//	3
	MakeNoodleDough,			//	4
	MakeMeat,					//	5
	MakeSource,					//	6

	MakePizzatype,
	MakePastatype,
	MakeCheesetype,
	MakeNoodleDoughtype,
	MakeMeattype,
	MakeSourcetype,

	GetFoodItem,
	BuyMaterial,				//	14
	BuyInterior,				//	15
	BuyInteriorType,

	StartDaily,					//	17
	EndDaily,					//	18
	ChargeDaily,				//	19
	ChargeDailytype,

	ChargeVending,				//	21
	ChargeVendingtype,

	HarvestPlant,				//	23

	UserLvUp,					//	24
	CookLvUp,					//	25

	MasteryCount,				//	26

	EmployeePizza,				//	27
	EmployeePasta,				//	28
	EmployeeServe,				//	29
	EmployeeGradePizza,         //  30
	EmployeeGradePasta,         //  31
	EmployeeGradeServe,         //  32
	EmployeeLvPizza,            //  33
	EmployeeLvPasta,            //  34
	EmployeeLvServe,            //  35

	CleanDish,					//	36

	UseSkill,					//	37
	FurnitureLink,				//	38

	GetMoney,					//	39

	FoodMastery,				//	40

	VMUse,						//	41
	VMGetMoney,					//	42
	
	MainFoodUpgrade,			//	43

    MiniGameSuccess,            //  44
    MiniGameFailed,             //  45

    FloorExtend,                //  46

    BuySocialItem,              //  47
    GetSocialPoint,             //  48

	HelpFriend,					//	49

    LikePointTotal,             //  50
    LikePointOver,              //  51

    MinigamePlayCount,          //  52

    DeliverCount,               //  53

    GuidePlace,                 //  54

    BuyFoodTool,                //  55

    PlacementItemType,          //  56
    PlacementItemTool,          //  57
    
    RegSocialItem,              //  58
	
	ExpandMap,					//	59

    EmployeeServeCount,         //  60
    
    AddFriend,                  //  61
    ChangePicture,              //  62
    ChangeNickName,             //  63
    
    VisitTheme,                 //  64

    EditMode,                   //  65

    Total,
}

public enum E_MAINFOOD_STATE
{
	Ready,
	Cooking,
	End,
	Decay,
	/// <summary>
	/// The first four members match E_INSTANT_STATE at 0 to 3. Upgrade adds a fifth, so Total is 5
	/// here and 4 there.
	/// </summary>
	Upgrade,
	Total,
}

/// <summary>
/// S_MATERIAL.nLinkID: where a material is made, 1 for the plants, else the station's object id.
/// </summary>
public enum E_MATERIAL_TYPE
{
	plant		= 1,
	/// <summary>
	/// These resolve to tree_food 20, sea_food 21, pig_food 22, amy_food 23, chocooking 30 and
	/// library 31. plant is the literal 1, below every E_FOOD_TYPE group start, so it cannot
	/// collide with them.
	/// </summary>
	tree_food	= (int)E_FOOD_TYPE.E_FOOD_DOUGH,
	sea_food	= (int)E_FOOD_TYPE.E_FOOD_SOURCE,
	pig_food	= (int)E_FOOD_TYPE.E_FOOD_MEAT,
	amy_food	= (int)E_FOOD_TYPE.E_FOOD_CHEESE,
	chocooking	= (int)E_FOOD_TYPE.E_FOOD_SHOP_FOOD,
	library		= (int)E_FOOD_TYPE.E_FOOD_SHOP_MEAT,
}

public enum E_MasteryBonus
{
	None,
	/// <summary>
	/// The sequential values line up with bit combinations. DecMtrl is 1, DecTime is 2 and IncPrice
	/// is 4, so MtrlTime 3 = 1|2, MtrlPrice 5 = 1|4, TimePrice 6 = 2|4 and MtrlTimePrice 7 = 1|2|4.
	/// The enum carries no Flags attribute, and Total 8 ends the range.
	/// </summary>
	DecMtrl,
	DecTime,
	MtrlTime,
	IncPrice,
	MtrlPrice,
	TimePrice,
	MtrlTimePrice,
	Total,
}

public enum E_MiniGame
{
    GasStove,
    CrazyHit,
    Dough,
    Memory,
    GetItem,
    
    Total,
}

public enum E_NETWORK_RESULT
{
	/// <summary>
	/// All is 0, and the rest are sparse codes grouped by hundreds, with 999 to 1002 at the end.
	/// Total 1003 is one past PayWait, a bound rather than a count.
	/// </summary>
	All,
	Success = 101,
	Duplication = 201,
	Version = 211,
	Unknown = 301,
	DB	= 302,
	Failed = 401,
	DB_Duplication = 501,
	UCPayCancel = 999,
	PayError = 1000,
	CreateAccountCBT = 1001,
	PayWait = 1002,
	Total = 1003,
}

public enum E_NPC
{
	PizzaChef,
	PastaChef,
	Serving1,
	Serving2,
	Serving3,
	Admin,
	
	Guest,
	GroupGuest,
	Total,
}

public enum E_NPC_AGE
{
	Common = 0,
	Baby = 1,
	Young = 2,
	Adult = 3,
	Old = 4,
	Total = 5,
}

public enum E_NPC_COLOR
{
	Common = 0,
	Black = 1,
	Yellow = 2,
	White = 3,
	Total = 4,
}

public enum E_NPC_GENDER
{
	Common,

	Man,
	Woman,
	Total,

	/// <summary>
	/// Cook1 restarts at Man's value, so Cook1 to Cook6 are 1 to 6. Cook2 equals Woman (2) and
	/// Cook3 equals Total (3), so those numbers are ambiguous when converted back to a name.
	/// TotalCook is 7.
	/// </summary>
	Cook1 = Man,
	Cook2,
	Cook3,
	Cook4,
	Cook5,
	Cook6,

	TotalCook,
}

public enum E_NPC_GRADE
{
	Normal = 0,
	Magic = 1,
	Rare = 2,
	Unique = 3,
	Legend = 4,
	Total = 5,
}

public enum E_NPC_JOB
{
	/// <summary>
	/// Numbering starts at Cook = 1, so 0 names no job and Total 5 is one more than the four jobs.
	/// </summary>
	Cook = 1,
	Serving = 2,
	Guest = 3,
	Admin = 4,
	Total = 5,
}

public enum E_NPC_PARTS
{
	Shadow,

	Lower,
	Upper,
	Head,
	Total,
}

public enum E_NPC_PHYSICAL
{
	Common = 0,
	/// <summary>
	/// Head 1, Upper 2 and Lower 3 run in the reverse order of E_NPC_PARTS, where Lower is 1 and
	/// Head is 3. Both enums keep 0 for a non-body entry, so a cast between them swaps head and
	/// lower.
	/// </summary>
	Head = 1,
	Upper = 2,
	Lower = 3,
	Total = 4,
}

public enum E_NPC_SKILL
{
	Brain = 1,
	Strength = 2,
	Handle = 3,
	Talk = 4,
	Taste = 5,
	Run = 6,
	Total = 7,
}

public enum E_PATH_STATE
{
	/// <summary>
	/// Success is 0, so a default E_PATH_STATE reads as success.
	/// </summary>
	Success,
	TableNo,
	ChairNo,
	WayNo,
	Total,
}

public enum E_PLACEMENT_TYPE
{
	Object,
	Tile,
	Functionality,
	Total,
}

public enum E_PLANT_STATE
{
    None,
    Sprout,
    Grow,
    NeedWater,
    Harvest,
    Decay,
    Total,
}

public enum E_POPUP
{
    /// <summary>
    /// The Lack groups each run five levels starting from 1. LackMoney0 to 4 are 1 to 5, LackCash 6
    /// to 10, LackSocial 11 to 15 and LackAction 16 to 20, so LackCashN is 6 + N. Later groups
    /// restart at 50, 100 and 200, and Total is 203.
    /// </summary>
    None = 0,
    LackMoney0,
    LackMoney1,
    LackMoney2,
    LackMoney3,
    LackMoney4,
    LackCash0,
    LackCash1,
    LackCash2,
    LackCash3,
    LackCash4,
    LackSocial0,
    LackSocial1,
    LackSocial2,
    LackSocial3,
    LackSocial4,
    LackAction0,
    LackAction1,
    LackAction2,
    LackAction3,
    LackAction4,
    LackMaterial,
    LackItem,
    LackHelpPoint,

    ReduceTime = 50,
    CancelCooking,
    QuickComplete,
    AllPlacement,
    BuyUseItem,
    MovetoInvenCooking,
    MovetoInvenFoodTable,
    MovetoInvenSalad,
    MovetoInvenVending,
    RecycleFood,
    FoodTableDeleteFood,
    FoodTableSellFood,
    UpgradeMaxLv,
    UpgradeReqLv,
    UpgradeNotAction,
    NotQuickComplete,
    AllPlacementInvenMoney,
    AllPlacementInvenCash,
    AllPlacementInvenSocial,
    MaxInteriorItemCount,
    PathFindFail,
    NotEmployeePizzaChef,
    NotEmployeePastaChef,
    FreindSearchNoResult,
    FoodTableDeleteFailed,
    SellItemInInven,
    LimitContents,
    PlacementSameID,
    BuyUseItemReConfirm,
    NotUseInInventory,

    InstanttoInvenOverFlow = 100,
    UnlockFoodInven,
    FoodInvenFull0,
    FoodInvenFull1,
    FoodInvenFull2,
    FoodInvenFull3,
    FoodInvenFull4,
    SocialShopRegItem,
    SocialShopBuyItem,
    SocialShopDelItem,
    SocialShopSoldOut,
    SocialShopRegItemMax,
    SocialShopBuyInvenFull,
    UnlockInstantObject,
    UnlockShopObject,
    UnlockSocialShopObject,
    ExpandFoodInvenFailed,
    ExpandFoodInvenLv,
    ExpandFoodInvenCash,

    ItemPeriodAdd = 200,
    ItemPeriodUpdate,
    ItemPeriodDel,
    Total,
}

public enum E_People
{
	/// <summary>
	/// Ages run from Old 0 to Baby 3, the reverse of E_NPC_AGE, which also puts Common at 0. A
	/// plain cast therefore maps E_People.Baby (3) to E_NPC_AGE.Adult.
	/// </summary>
	Old = 0,
	Adult = 1,
	Young = 2,
	Baby = 3,
	Total = 4,
}

public enum E_Price
{
	money,
	cash,
	social,
	Dollar,
	Total,
}

public enum E_Quest
{
	None,
	TargetCount,
	AccumCount,

	Total,
}

public enum E_QuestEx
{
	None,
	Achieve,
	Event,
	Total,
}

public enum E_Reward
{
	/// <summary>
	/// This is the element type of S_Reward.eType and the type of S_Reward_Unlock.eType. It runs
	/// from None 0 to ItemPeriod 15, with Total 16.
	/// </summary>
	None,
	Money,
	Cash,
	Social,
	Exp,
	ItemInterior,
	ItemMaterial,
	UnlockInterior,
	UnlockMaterial,
	Unlock2F,
	UnlockMiniGame,
	MaxAP,
	FoodMenu,
	IncreaseFoodInven,
	UnlockPlantPot,
	ItemPeriod,
	Total,
}

public enum E_RewardDlg
{
	QuestComplete,
	Sizeup,
	Levelup,
	CookLevelup,
	UnlockLv,
	UnlockSizeLv,
	Total,
}

public enum E_SERVING_MOTION
{
	Stop,
	Walk,
	Serve,
	GatherFood,
	Clean,
	AllServe,
	Talk,
	Scatter,
	Handle,
	Slip,
	Total,
}

public enum E_SHOP_STATE
{
	none,
	normal,
	buy,
	cooltime,
	Total,
}

public enum E_SHOP_TYPE
{
	/// <summary>
	/// Zero-based, and it includes Oven, GasStove, VendingMachine and SaladBar, which E_ITEM_TYPE
	/// lacks, while it lacks that enum's Tool and Delivery.
	/// </summary>
	Chair,
	Table,
	Wall,
	Floor,
	FloorDeco,
	WallDeco,
	Door,
	Roof,
	FoodTable,
	Oven,
	GasStove,
	VendingMachine,
	SaladBar,
	ExpandLand,
    OutdoorWall,
    OutdoorFloor,
    OutdoorPlantPot,
    Plant,
    OutdoorDeco,
    OutdoorFence,
    IndoorWall,
    IndoorFloor,
	Money,
    Cash,
    Gift,

	Total,
}

public enum E_TALK_TARGET
{
	NPC1,
	NPC2,
	NPC3,
	NPC4,
	NPC5,
	Total,
}

public enum E_TUTORIAL_TYPE
{
	/// <summary>
	/// This is the type of S_TutorialXML.eType. It runs from None 0 to FriendHelp 14, so Total 15
	/// is one past the last value and includes None.
	/// </summary>
	None,
	Cook,
	Employment,
	Plant,
	InstantCook,
	Talk,
	Delivery,

    SeatGuide,
    TableClear,
    Skill,
    SaladBar,
    VM,
    SocialShop,
    
    EditMode,

    FriendHelp,

	Total,
}
