/// <summary>
///  캐시 빈 필드 체크
/// </summary>
internal enum Condition
{
    InArray,
    InObject,
    NotAProperty,
    Property,
    Value
}

/// <summary>
/// NPC 모션.
/// </summary>
public enum E_ADMIN_MOTION
{
	Stop,					// 정지
	Walk,					// 걷기
	Run,					// 달리기
	
	Handle,					// Y 버튼 들어올리기
	/// <summary>
	/// Total follows the last real motion and acts as the count of motions.
	/// </summary>
	Total,
}

/// <summary>
/// 모션 상태.
/// </summary>
public enum E_AniType
{
	None,

	Move,
	Rotation,
	Scale,
	Alpha,
	Color,
	Sprite,
	SlicePartMove,
	
	PressImage,
	SpriteAlpha,
	Slice,
	MoveRotation,
	
	Total
}

/// <summary>
/// Page of EVDAZOTexturePool read by FindAtlas(int). Food images are added to group 0, whose first
/// page is page 0.
/// </summary>
public enum E_ATLAS
{
	A_FoodIcon,
}

public enum E_CHAIR_STATE
{
	Default	= 0,
	TableNo,	// 식탁의자 : 의자회전
	WayNo,	// 일반의자 : 홈시스 방향회전
	
	/// <summary>
	/// Total is the count of states and is not itself a state.
	/// </summary>
	Total,
}

/// <summary>
/// 쉐프 모션 종류.
/// </summary>
public enum E_CHEF_MOTION
{
	Stop,					// 정지
	Walk,					// 걷기
	Serve,					// 서빙
	PizzaCooking,			// 찌익찌익 조리
	PastaCooking,			// 국수
	GatherFood,				// 가루 털기
	Drop,					// 가루 비우기, 식사하기
	Talk,					// 말하기
	Run,					// 달리기
	Scatter,				// 쉐이커 가루뿌리기
	Handle,					// Y 버튼 들어올리기
	Fall,					// 넘어지기

	Total,
}
/// <summary>
/// 요리 상태.
/// </summary>
public enum E_COOK_STATE
{
	E_COOK_READY = 0,			// 조리 가능
	E_COOK_ING,					// 조리 중
	E_COOK_END,					// 조리 끝
	E_COOK_DECAY,				// 재료 부족
	E_COOK_WAIT,				// 순서 대기
	/// <summary>
	/// E_COOK_TOTAL is the count of states and is not itself a state.
	/// </summary>
	E_COOK_TOTAL
};

/// <summary>
/// Sequence of the load replies: PFWebRecvQueue applies them lowest first, so a reply comes after
/// the ones its handler reads.
/// </summary>
public enum E_DB_Type
{
	ThemeFriendInfo,		// Plant and SocialMarket ask IsThemeFriend
	NPC,					// main food placement reads the worker count
	FoodMastery,			// its LoadComplete widens the freezer before FoodInventory fills it
	Interior,				// placed before what sits on it, and before quests and achievements count placing
	InteriorInventory,
	FoodStore,
	FoodTable,
	FoodInventory,
	MainFoodTool,
	MainFoodToolUpgrade,	// needs the upgrade slots the placed tools made
	InstantFoodTool,
	VendingMachine,
	SaladBar,
	Plant,					// needs the placed pots
	CompleteQuest,
	AcceptQuest,			// IsCompleteQuest needs the sorted complete list
	SocialMarket,
	AchievementInfo,
	DailyQuestInfo,
	ItemPeriod,
	MailInfo,
	PeriodInterior,
	InAppList,
}

/// <summary>
/// 일일 상태.
/// </summary>
public enum E_DailyState
{
    None,
    Ing,
    Success,
    successEnd,
    Fail,
    FailEnd,
    NoMaterial,
    Total,
}

/// <summary>
/// 배달 상태.
/// </summary>
public enum E_DeliveryState
{
	None,
	Wait,
	Ready,
	IngInfo,
	Ing,
	End,
	Total,
}

public enum E_Delivery_MOTION
{
	Stop,
	Work,
	
	Total
}
public enum E_EDIT_MODE
{
	Furniture,	// 가구
	Floor,		// 바닥
	Shop,			// 상가
	Functionality,	//기능
	Total,
}
/// <summary>
/// Sprite depth of a guest NPC.
/// </summary>
public enum E_FLOOR_ANCHOR
{
	Floor3 = 3,
}

/// <summary>
/// 상점:보관 상태.
/// </summary>
public enum E_FOODINVEN_STATE
{
	Disable = 0,				// 상점, 보관 비활성화	
	Enable,						// 상점, 보관 활성화
	Overflow,					// 보관 오버플로우

	/// <summary>
	/// Total is the count of states and is not itself a state.
	/// </summary>
	Total
}
