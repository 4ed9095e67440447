/*
 * Plain data records for the restaurant game: daily cooking slots, material, food and item
 * definitions, cooked-food stock, social shop slots, per-food mastery, counter tables, instant
 * dishes, timed item effects, inventory entries and placements. Every class that declares a
 * constructor gives each of its SIXValueCrypt fields a starting value of 0, so counts can be read
 * on a freshly made object. Several records embed S_FOODLIST, S_ItemXML or S_MATERIAL by value, so
 * assigning one copies its fields, while any array members stay shared between the copies.
 */
using UnityEngine;
using System;

#region		▲ サーバー定数

///////////////////////////////////////////////////////////////////////////////////////////////////
// デイリー毎日調理状態
///////////////////////////////////////////////////////////////////////////////////////////////////
public class S_DailyFood
{
	public PFObjectDailyFood 	objectDailyFood;				// オブジェクト
	public S_FOODLIST 			stFoodXml;						// フードXml
	public S_DailyFoodXML		stDailyXml;						// デイリー食材Xml
	public S_ItemXML 			stItemXml;						// フードのアイテムXml
	public E_PATH_STATE 		ePathState;						// 経路状態
	public int 					nFoodID;			 			// 食材ID（食材ごとに毎日デフォルト受け取りかどうか受け取った）
	public DateTime 			dateTime;			 			// 調理開始時間
	public int 					nItemIndex;						// アイテム連番
	public SIXValueCrypt 		vcAmount;			 			// フードのアイテム数
	public SIXValueCrypt[] 		vcMaterials;		 			// 必要食材
	public E_DailyState 		eState;							// 調理状態
	public bool 				IsGetReward;					// 完成報酬受け取ったかどうか
	
	/// <summary>
	/// Sets the food id to 0 and the reward flag to false, and wraps a zero count in vcAmount; the
	/// other fields keep their defaults, so objectDailyFood is null, dateTime is DateTime.MinValue
	/// and eState is the enum's zero value until the caller fills them.
	/// </summary>
	public S_DailyFood()
	{
		nFoodID 	= 0;
		IsGetReward = false;
		vcAmount 	= new SIXValueCrypt(0);
		// There are always five material slots, each holding a zero SIXValueCrypt, so
		// vcMaterials[0] through vcMaterials[4] can be read without a null check; index 5 or
		// higher throws IndexOutOfRangeException.
		vcMaterials = new SIXValueCrypt[5];
		for( int i = 0; i < vcMaterials.Length; i ++ )
			vcMaterials[i] = new SIXValueCrypt(0);
	}
}
#endregion
	
	
///////////////////////////////////////////////////////////////////////////////////////////////////
// 素材 Xml
///////////////////////////////////////////////////////////////////////////////////////////////////
public struct S_MATERIAL
{
	public Int32		dwItemID;					// 素材固有ID
	public string		szName;						// アイテム名
	public int			nReqLv;						// 必要キャラレベル（買える状態になるか）
	public SIXValueCrypt vcAmount;					// 素材の価値Point
	public int 			nRegenTime;					// 補充時間
	public int 			nDecayTime;					// 腐敗時間
	public int 			nLimitInven;				// インベントリ保持数
	public int 			nDailyLimitInven;			// インベントリ保持数
	public E_Price 		ePrice;						// お金の種類
	public SIXValueCrypt vcPrice;					// 素材の価値ポイント
	public E_People		ePeople;					// 住人（ピザかパスタどちらかに使うか）
	public E_AniType	eAnimation;					// 素材に使用するアニメーション
	public int			nAnimationID;				// 素材のアニメーション受け渡し用ID
	public string		szImage;					// 素材のImage
	public string		szAtlas;					// 素材のImageAtlas
	public int			nLinkID;					// 連動して動く素材
	public int			nSp;						// スペシャル素材
	public string		szSound;					// 効果音
	public int			nQuestID;					// 素材発生オファー
	public int			nSellPrice;					// 売却価格
	
	/// <summary>
	/// These are read-only views over vcAmount and vcPrice with no setters, so a material's value
	/// can only change through those fields.
	/// </summary>
	public int			nAmount 					{ get { return vcAmount.value; } }	// 素材の価値Point
	public int			nPrice 						{ get { return vcPrice.value; } }	// 素材の価値ポイント
}

///////////////////////////////////////////////////////////////////////////////////////////////////
// フード Xml
///////////////////////////////////////////////////////////////////////////////////////////////////
public struct S_FOODLIST
{
	public int			dwFoodID;					// フード固有ID
	public string		szName;						// フード名
	public int			nAmount;					// フード数ポイント
	public int			nCookTime;					// 調理時間
	public int			nDecayTime;					// 腐敗時間
	public int			nPrice;						// 料理の値段
	public E_FOOD_TYPE	eType;						// 料理の種類
	public E_People 	ePeople;					// 人種
	public int			nCookMastery;				// 調理熟練度
	public SIXValueCrypt vcExp;						// 上昇XP
	public int			nReqMaterialCnt;			// 調理素材の数
	/// <summary>
	/// Arrays are references, so copying an S_FOODLIST (for example into S_DailyFood.stFoodXml or
	/// S_FoodTable.stFoodXml) shares the same nReqMaterialID and nReqMaterialAmount arrays, and
	/// writing an element through one copy is seen by every copy.
	/// </summary>
	public int[]		nReqMaterialID;				// 素材ID
	public int[]		nReqMaterialAmount;			// 素材必要量
	public string		szImage;					// 料理のImage
	public string		szAtlas;					// 料理のImageAtlas
	public int			nAchievementID;				// 達成かん度
	public int			nReqSizePt;					// 必要所持SizePt
	
	public int			nExp 										{ get { return vcExp.value; } }		// 上昇XP
}

///////////////////////////////////////////////////////////////////////////////////////////////////
// フード在庫
///////////////////////////////////////////////////////////////////////////////////////////////////
public class S_COOKINVEN
{
	public int 			nID;							// データ番号
	public SIXValueCrypt vcAmount;						// フード数
	public bool 		IsLock;							// ロック機能

	/// <summary>
	/// A new stock entry starts at id 0, with a zero count and unlocked.
	/// </summary>
	public S_COOKINVEN()
	{
		nID 	= 0;
		vcAmount = new SIXValueCrypt(0);
		IsLock 	= false;		
	}
}

///////////////////////////////////////////////////////////////////////////////////////////////////
// ショップソーシャル情報
///////////////////////////////////////////////////////////////////////////////////////////////////
public class S_SocialShop
{
	/// <summary>
	/// S_SocialShop has no constructor, so slot, id and count start at 0 and stXml is a default
	/// S_MATERIAL whose string fields are null.
	/// </summary>
	public int 		nSlot;							// 商品位置
	public int 		nID;							// 素材アイテムのID
	public int 		nAmount;						// 素材数
	public S_MATERIAL 	stXml;							// 素材Xmlのデータ
	/// <summary>
	/// Defaults to the string "0", the same literal that PFSkillMgr.Update compares
	/// PFMgr.Inst.m_Friend.index against before running NPC skills.
	/// </summary>
	public string  strFriendIndex = "0";  // フレンドインデックス
}

///////////////////////////////////////////////////////////////////////////////////////////////////
// 料理ごとの広報部レベル
///////////////////////////////////////////////////////////////////////////////////////////////////
public class S_FoodMastery
{
	public int 			nFoodID;						// フード固有番号
	public SIXValueCrypt vcLv;							// 広報部のレベル
	public SIXValueCrypt vcExp;							// 広報部のExp
	public SIXValueCrypt vcExpTotal;					// 広報部の総合Exp(Server用)
	public SIXValueCrypt vcBonus;						// 連続作成ボーナス
	
	/// <summary>
	/// Level, experience, total and bonus all start as zero SIXValueCrypt values, so a fresh entry
	/// can be read before it is filled.
	/// </summary>
	public S_FoodMastery()
	{
		nFoodID 	= 0;
		vcLv 		= new SIXValueCrypt(0);
		vcExp 		= new SIXValueCrypt(0);
		vcExpTotal	= new SIXValueCrypt(0);
		vcBonus 	= new SIXValueCrypt(0);
	}
}

///////////////////////////////////////////////////////////////////////////////////////////////////
// フード台情報
///////////////////////////////////////////////////////////////////////////////////////////////////
public class S_FoodTable
{
	public PFObjectFoodTable 	objectFoodTable;		// オブジェクト
	public S_FOODLIST 			stFoodXml;				// フードXml
	public E_PATH_STATE 		ePathState;				// 経路状態
	public SIXValueCrypt 		vcViewAmount;			// 表示用のアイテム数
	public float 				fPriceRate;				// 金額減額（ユーザー要求）
	public Int32 				nFoodID;				// フード番号
	public int 					nItemIndex;				// 保存連番
	public SIXValueCrypt 		vcAmount;				// フードのアイテム数
	public bool 				IsPlacement;			// 配置状態
	
	/// <summary>
	/// Only the two counts and the price rate are set; nFoodID and nItemIndex stay 0, IsPlacement
	/// stays false and objectFoodTable stays null until assigned. PFSkillTasteCook and
	/// PFSkillTasteServing read stFoodXml.nPrice and objectFoodTable.image from entries found
	/// through PFMgr.Inst.m_FoodTable, so those fields must be filled first.
	/// </summary>
	public S_FoodTable()
	{
		vcViewAmount	= new SIXValueCrypt(0);
		vcAmount 		= new SIXValueCrypt(0);
		fPriceRate 		= 1;
	}
}

///////////////////////////////////////////////////////////////////////////////////////////////////
// インスタント情報
///////////////////////////////////////////////////////////////////////////////////////////////////
public class S_Instant
{
	/// <summary>
	/// S_Instant has no constructor, so objectInstant is null, the ids are 0 and dateTime is
	/// DateTime.MinValue until set; only strFriendIndex has an initial value.
	/// </summary>
	public PFObjectInstant 	objectInstant;					// オブジェクト
	public S_FOODLIST 			stFoodXml;						// フードXml
	public int 					nObjID;							// 配置連番
	public int 					nFoodID;						// フード番号
	public DateTime 			dateTime;			 			// 調理開始時間
	public E_HELP_TYPE			eHelpType;						// ヘルプタイプ(観光者)
	public string  strFriendIndex = "0";  // フレンドインデックス
}

///////////////////////////////////////////////////////////////////////////////////////////////////
// アイテム Xml
///////////////////////////////////////////////////////////////////////////////////////////////////
public struct S_ItemXML
{
	public int 			nGroupID;						// ショップグループ
	public int 			dwItemID;						// アイテム固有ID
	public string  		szName;							// アイテム名
	public SIXValueCrypt 	vcPrice;						// 値段
	public int 			nReqLv;							// 必要キャラレベル（購入できる状態になるか）
	public int 			nReqCookLv;						// 必要熟練度LV（調理ができる状態になるか）
	public E_People 	ePeople;						// 人種
	public int 			nTastePoint;					// 味覚保持用point（限界を超えれば客が帰る）
	public int 			nAddXP;							// XPを得る訳で無く上昇限界のみ（調理アイテムのみ）
	public E_ITEM_TYPE 	eType;							// アイテム種類
	public string 		szCrashPos;						// 配置領域
	public int 			nPosInfo;						// 配置ポジション情報
	public int 			nCrashSizeX;					// 横の配置領域
	public int 			nCrashSizeY; 					// 縦の配置領域
	public int 			nDir;							// 配置可能方向数（0:正面 1:横 2:斜め 可:2進数で調整）
	public E_FOOD_TYPE 	eFoodType;						// ピザ・パスタの辞典に必要
	public int 			dwMaskID;						// 必要素材ID（マイルーム用）
	public E_Price 		ePriceType;						// お金のタイプ
	public string 		szImage;						// 素材のImage
	public string 		szAtlas;						// 素材のImageAtlas
	public string		strPackage;						// 一元管理依存パッケージ名
	public E_ITEM_USE 	eItemUse;						// 利用方法
	public E_INVEN_TYPE eInvenType;						// インベントリタイプ
	public int			nLimitCnt;						// インベントリタイプが回数制の場合の制限回数
	public int			nReqSizePt;						// 必要所持SizePt
	public int			nAddChargeCount;				// 追加チャージ回数(USE : 1)
	public E_ITEM_TYPE_EX eTypeEx;						// アイテム種類（拡張）
	public bool			IsEnableSell;					// 出品可能か(データはあくまで保持のみ、反映はSellScene側で行う)
	
	public int			nPrice 							{ get { return vcPrice.value; } }	// 値段
}

///////////////////////////////////////////////////////////////////////////////////////////////////
// アイテム期間処理データ
///////////////////////////////////////////////////////////////////////////////////////////////////
public class S_ItemPeriod
{
	/// <summary>
	/// S_ItemPeriod has no constructor, so vcTime is a null array until something allocates it.
	/// </summary>
	public int nUseType;						// 処理内容
	public SIXValueCrypt[] vcTime;					// 必要時間
	public SIXValueCrypt vcValue1;						// 拡張値（SAMPLE : 開始時間）
	public SIXValueCrypt vcValue2;						// 拡張値（SAMPLE : 慣性サイクル）
	public S_ItemXML 		stXml;						// アイテムXml
	public S_ItemUseXml	stUseXml;						// アイテム期限XML
}

///////////////////////////////////////////////////////////////////////////////////////////////////
// インベントリ アイテム情報
///////////////////////////////////////////////////////////////////////////////////////////////////
public class S_Inven
{
	public int 			nId;							// アイテム番号
	public SIXValueCrypt 	vcAmount;						// アイテム数
	
	/// <summary>
	/// The default entry has id 0 and a zero count.
	/// </summary>
	public S_Inven()
	{
		nId 	= 0;
		vcAmount = new SIXValueCrypt(0);
	}
	
	/// <summary>
	/// Works like the default constructor but keeps the given id; the count still starts at zero.
	/// </summary>
	public S_Inven(int _nId)
	{
		nId 	= _nId;
		vcAmount = new SIXValueCrypt(0);
	}
}

///////////////////////////////////////////////////////////////////////////////////////////////////
// 配置された情報（内部用）
///////////////////////////////////////////////////////////////////////////////////////////////////
public struct S_Place
{
	public E_FURNITURE_TYPE 	eType;							// 配置物の種類
	public int 					nItemIndex;
	public int					nId;
	public int					nX;
	public int					nY;
	public int					nDir;
	public string				strCrashPos;
	public int					nPosInfo;
	
	/// <summary>
	/// A struct constructor has to assign every field, so all eight are set here: eType starts at
	/// E_FURNITURE_TYPE.Total, position and direction at 0 and strCrashPos at null, and only
	/// nItemIndex carries caller data. A default(S_Place) would leave eType at the enum's zero
	/// value instead.
	/// </summary>
	public S_Place(int _nItemIndex)
	{
		this.eType          = E_FURNITURE_TYPE.Total;
		this.nItemIndex     = _nItemIndex;
		this.nId            = 0;
		this.nX				= 0;
		this.nY				= 0;
		this.nDir			= 0;
		this.strCrashPos	= null;
		this.nPosInfo		= 0;
	}

	/// <summary>
	/// Gives the same initial state as the one-argument overload, except that nId takes nItemID, so
	/// the placement knows its item while nX and nY are still 0.
	/// </summary>
	public S_Place(int _nItemIndex, int nItemID)
	{
		this.eType          = E_FURNITURE_TYPE.Total;
		this.nItemIndex     = _nItemIndex;
		this.nId            = nItemID;
		this.nX				= 0;
		this.nY				= 0;
		this.nDir			= 0;
		this.strCrashPos	= null;
		this.nPosInfo		= 0;
	}
}
