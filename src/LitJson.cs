/*
 * Declares the contracts of a JSON layer and the plain value types that game data is held in.
 * ExporterFunc and ImporterFunc convert values, and the exporters write into a JsonWriter.
 * IJsonWrapper is a single node type that can act as a list, an ordered dictionary or a scalar,
 * and it can serialize itself. WrapperFactory creates such nodes. JsonToken, JsonType and
 * ParserToken label reader tokens, node kinds and grammar symbols. The S_ structs that follow are
 * field-only records with no methods, so any reading, checking or linking of their ids happens in
 * code that fills or consumes them.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Reflection;
using UnityEngine;
using LitJson;

        /// <summary>
        /// Because obj is typed object, one delegate type can stand for exporters of any value
        /// type. The public generic form below receives the value already typed as T, so adapting
        /// it to this shape needs a cast of obj.
        /// </summary>
        internal delegate void ExporterFunc (object obj, JsonWriter writer);
        public delegate void ExporterFunc<T> (T obj, JsonWriter writer);
    
        public interface IJsonWrapper : IList, ICollection, IDictionary,
                                        IEnumerable, IOrderedDictionary
        {
                bool IsArray   { get; }
                bool IsBoolean { get; }
                bool IsDouble  { get; }
                bool IsInt     { get; }
                bool IsLong    { get; }
                bool IsObject  { get; }
                bool IsString  { get; }
    
                bool   GetBoolean ();
                double GetDouble  ();
                int    GetInt     ();
                /// <summary>
                /// GetJsonType and SetJsonType read and change the node's kind as a JsonType.
                /// JsonType's seven members besides None match the seven Is* flags above one for
                /// one.
                /// </summary>
                JsonType GetJsonType ();
                long   GetLong    ();
                string GetString  ();
    
                void SetBoolean (bool val);
                void SetDouble  (double val);
                void SetInt     (int val);
                void SetJsonType (JsonType type);
                void SetLong    (long val);
                void SetString  (string val);
    
                /// <summary>
                /// The parameterless overload returns text, while the other writes into a
                /// JsonWriter the caller supplies, which lets a node be written as part of a larger
                /// output.
                /// </summary>
                string ToJson ();
                void   ToJson (JsonWriter writer);
        }
    
    
        /// <summary>
        /// The untyped importer maps an input object to a result object. The generic form below
        /// fixes both the JSON-side type TJson and the result type TValue.
        /// </summary>
        internal delegate object ImporterFunc (object input);
        public delegate TValue ImporterFunc<TJson, TValue> (TJson input);
        
	/// <summary>
	/// These are the token kinds a reader reports while walking JSON text. None comes first, so it
	/// is 0, the value of a default JsonToken. Numbers are reported as Int, Long or Double, and
	/// Null has its own token.
	/// </summary>
	public enum JsonToken
	{
		None,
	
		ObjectStart,
		PropertyName,
		ObjectEnd,
		ArrayStart,
		ArrayEnd,
		Int,
		Long,
		Double,
		String,
		Boolean,
		Null
	}
    
        /// <summary>
        /// This is the kind of value an IJsonWrapper holds. None is 0, so a default JsonType means
        /// no kind yet. Unlike JsonToken, there is no Null member and there are no members for
        /// property names or for the ends of objects and arrays.
        /// </summary>
        public enum JsonType {
                None,
            
        Object,
                Array,
                String,
                Int,
                Long,
                Double,
                Boolean
        }
    
    /// <summary>
    /// None is Char.MaxValue + 1 = 65536, so the members run from 65536 (None) through 65537
    /// (Number) up to 65554 (Epsilon). An int can therefore carry either a raw character or one of
    /// these symbols, and the two ranges never overlap.
    /// </summary>
    internal enum ParserToken {
                // Start after all char values
                None = System.Char.MaxValue + 1,
                Number,
                True,
                False,
                Null,
                CharSeq,
                Char,
                Text,
                Object,
                ObjectPrime,
                Pair,
                PairRest,
                Array,
                ArrayPrime,
                Value,
                ValueRest,
                String,
                End,
        Epsilon
        }
    
    
        /// <summary>
        /// Info is a MemberInfo, the shared base of FieldInfo and PropertyInfo. IsField and Type
        /// sit beside it, so a consumer can choose how to get or set the member without inspecting
        /// Info again.
        /// </summary>
        internal struct PropertyMetadata
        {
                public MemberInfo Info;
                public bool       IsField;
                public Type       Type;
        }
    
        /// <summary>
        /// Takes no arguments and returns a new IJsonWrapper, so code that builds nodes can be
        /// handed the concrete node type as a factory.
        /// </summary>
        public delegate IJsonWrapper WrapperFactory ();
    
        // Struct for describing achievement complete
        public struct S_Achieve_Complete
        {
            public int nAchieveID;
            public string szTitle;
        }

	/// <summary>
	/// eEvent is an E_Log, the same event enum as S_QuestXml.eEvent. nCompleteIDs is an array, and
	/// like every string and array field in these structs it is null in a default value until a
	/// loader assigns it.
	/// </summary>
	public struct S_AchievementXml
        {
            public int nID;
            public string strText;
            public string strTargetText;
            public E_Log eEvent;
            public int nTarget;
            public int nComplete;
            public int[] nCompleteIDs;
            public int nRewardID;
            public int nQuestID;
            public bool IsAccum;
        }
    
    
        // Structure to describe alpha animation
        public struct S_AniAlpha
        {
                public int nAnimationID;
                /// <summary>
                /// The alpha ends are ints, not floats like the channels of the Color fields in
                /// S_AniColor.
                /// </summary>
                public int nSrcAlpha;
                public int nDstAlpha;
                public float fTime;
        }
    
    
        // Structure to describe color animation
        public struct S_AniColor
        {
                public int nAnimationID;
                /// <summary>
                /// These are UnityEngine.Color values, so in a default S_AniColor both ends are
                /// (0,0,0,0).
                /// </summary>
                public Color cSrcColor;
                public Color cDstColor;
                public float fSpeed;
                public float fWaitTime;
                public int nCount;
        }


        // Structure to describe MOVE animation
        public struct S_AniMove
        {
                public int nAnimationID;
                /// <summary>
                /// Both ends are Vector2, so this move is two-dimensional, while S_AniRotation
                /// keeps its ends as Vector3.
                /// </summary>
                public Vector2 ptSrcPos;
                public Vector2 ptDstPos;
                public float fSpeed;
                public float fSpeedR;
                public int nCount;
        }
    
    
        // Structure to describe MOVE and ROTATION animation(bounce)
        public struct S_AniMoveRotation
        {
                /// <summary>
                /// Holds no motion values of its own, only three ints. nMoveID and nRotationID are
                /// plain ints, so nothing here checks that a matching S_AniMove or S_AniRotation
                /// record exists.
                /// </summary>
                public int nAnimationID;
                public int nMoveID;
                public int nRotationID;
        }
    
    
        // Structure to describe PRESS IMAGE animation
        public struct S_AniPressImage
        {
                /// <summary>
                /// Like S_AniMoveRotation, this combines other records by int id, and it adds a
                /// sprite name in szSubImage.
                /// </summary>
                public int nAnimationID;
                public int nMoveID;
                public int nAlphaID;
                public int nScaleID;
                public string szSubImage;
        }
    
    
        // Structure to describe ROTATION animation
        public struct S_AniRotation
        {
                public int nAnimationID;
                public Vector3 vSrcRotation;
                public Vector3 vDstRotation;
                public float fSpeed;
                public int nCount;
        }
    
    
        // Structure to describe scaling animation
        public struct S_AniScale
        {
                public int nAnimationID;
                /// <summary>
                /// Only a target scale is stored and no source scale, unlike S_AniMove and
                /// S_AniRotation, which keep both ends.
                /// </summary>
                public Vector2 ptDstScale;
                public float fDelay;
                public float fSpeed;
                public int nCount;
        }
    
    
        // Structure to describe slicing animation
        public struct S_AniSlice
        {
                public int nAnimationID;
                public int nCount;
                public float fSpeed;
                public float fGap;
        }
    
    
        // Structure to describe slicing parts animation
        public struct S_AniSlicePartsMove
        {
                public int nAnimationID;
                public int nMoveID;
                public float fDelay;
                public bool IsReverse;
        }
    
    
        // Structure to describe IMAGE ANIMATION
        public struct S_AniSprite
        {
                public int nAnimationID;
                public string szMotion;
        }
    
    
        // Sturcture to describe sprite, alpha ani
        public struct S_AniSpriteAlpha
        {
                public int nAnimationID;
                public int nSpriteID;
                public int nAlphaID;
        }
    
	// Struct for describing attend data
	public struct S_Attend
	{
		public int nID;
		public int nRewardID;
	}
    
    
        // Structure to describe information about daily
        public struct S_Daily
        {
                public int nFoodID;
                public E_People ePeople;
                /// <summary>
                /// DateTime is a struct, so a default S_Daily holds DateTime.MinValue here rather
                /// than null. nQuestTarget below is a rectangular int[,] whose two sizes are fixed
                /// when it is allocated.
                /// </summary>
                public DateTime dateTime;
                public int[] nQuestID;
                public int[,] nQuestTarget;
                public bool[] IsQuestComplete;
        }
    
    
        // Struct to describe daily food
        public struct S_DailyFoodXML
        {
                public int nFoodID;
                public int nTime;
                public int nAmount;
                public int nRewardID;
        }
    
    
        // Struct for describing friend data
        public struct S_Friend
        {
                public string strCharIndex;
                public string strNickName;
                public int nLevel;
                public int nExp;
                public int nMastery;
                public int nGrade;
        }    
    
    
        // Struct to describe functionality
        public struct S_Functionality
        {
                public int nItemIndex;
                /// <summary>
                /// GameObject is a reference type, so copying this struct copies the reference and
                /// both copies point to the same scene object.
                /// </summary>
                public GameObject objItem;
        }
    
    
        /// <summary>
        /// Neither field has an access modifier, so nScore and fSpeed are private, and only code
        /// inside this struct can read or set them.
        /// </summary>
        public struct S_GetItem
        {
            int nScore;
            float fSpeed;
        }
    
    
        // Strcut to describe help simple data
        public struct S_HelpSimpleXml
        {
                public E_Help_Simple eType;
                public int nSizePt;
                public int nShowLimitCount;
                public int nTextCount;
                /// <summary>
                /// nTextCount and szText are stored separately, and nothing in the struct keeps the
                /// count equal to the array length.
                /// </summary>
                public string[] szText;
                public bool IsEffect;
                public Vector2 ptEffectPos;
        }
    
    
        // Struct to describe help
        public struct S_HelpXml
        {
                public E_Help_Option eType;
                public string szName;
                public int nPageCount;
        }
    
    
        // Struct to describe image popup
        public struct S_ImgPopupXml
        {
                public E_POPUP eType;
                public E_TALK_TARGET eNpc;
                public string szText;
        }
    
    
	// Struct to describe item package
	public struct S_ItemPackage 
	{
		public int nPackageID;
		public int nVarCount;
		/// <summary>
		/// nVarID and nVarAmount are two independent arrays next to nVarCount, and nothing here
		/// requires either one to have nVarCount entries.
		/// </summary>
		public int[] nVarID;
		public int[] nVarAmount;
	}
    

	// Struct to describe item use              
	public struct S_ItemUseXml
        {
                /// <summary>
                /// An item id followed by five generic int slots, nData1 to nData5, whose meaning
                /// this struct does not fix.
                /// </summary>
                public int	dwItemID;
                public int	nData1;
                public int	nData2;
                public int	nData3;
                public int	nData4;
                public int	nData5;
        }
    
    
	// Structure describing lv up data
	public struct S_Lv
	{
                public int nLv;
                public int nExp;
                public int nRewardID;
	}
    
    
        // Strcut to describe mastery
        public struct S_MasteryXML
        {
                public int nFoodID;
                public int nLimitLv;
                public int[] nExp;
        }
    
    
        // Struct to describe mini game
        public struct S_MiniGameXml
        {
                public E_MiniGame eType;
                public string strName;
                public int nAchievementID;
        }
    
    
        // Struct to describe NPC employment rate
        public struct S_NPCEmplyessRateXml
        {
                public int nID;
                public int nUserMinLv;
                public int nUserMaxLv;
                public E_NPC eType;
                public int[] nRate;
        }


        // Struct to describe NPC Skill
        public struct S_NPCSkill
        {
                public int nSkillID;
                public string szImage;
                public int nChefMotion;
                public int nServeMotion;
        }
    
    
        // Struct to describe oven, gasstove
	public struct S_OBJ_FOOD
	{
                public int dwID;
                public string szName;
                public int nReqUserLv;
                public int nFoodLv;
                public int dwQuestID;
                public int dwItemID;
	}
    
    
        // Sturct to describe vending machine
        public struct S_OBJ_VendingMachine
        {
                public int dwID;
                public int nMaterialCnt;
                public int nFoodCnt;
                public int[] nMtrlList;
                public int[] nFoodID;
        }
    
    
        // Struct to describe parts food data
        public struct S_PartsFoodXml
        {
                public int dwFoodID;
                public int nImageCnt;
                public string strAtlas;
                public string[] strImage;
                /// <summary>
                /// strImage, eType and nAnimationID are separate arrays, and nImageCnt is stored on
                /// its own with nothing tying the lengths together.
                /// </summary>
                public E_AniType[] eType;
                public int[] nAnimationID;
                public string strDish;
                public string strCookFan;
        }
    
    
        // Struct to describe plant
        public struct S_Plant
        {
                public PFObjectPlant objectPlant;
                public S_PlantUnit[] stUnit;
                public bool IsEnable;
        }
    
    
        // Struct to describe herb info
        public struct S_PlantXml
        {
                public int dwItemID;
                public string strName;
                public int nReqCookLv;
                public int dwHarvestID;
                public int nAmount;
                public int nSproutTime;
                public int nRegenTime;
                public int nDecayTime;
                public int dwImageID;
        }
    
	// Struct to describe quest information
	public struct S_QuestXml
	{
                public int nQuestID;
                public int nPrevID;
                public int nTalkID;
                public int nReqLv;
                public int nReqCookLv;
                public int nReqSizePt;
                public int nQuickPrice;
                public string szName;
                public string szDesc;
                public string szAtlas;
                public string szImage;
                public int nRewardID;
                /// <summary>
                /// The six arrays that follow (eType, eEvent, szText, nTarget, nComplete and eLink)
                /// are independent. Nothing in the struct ties their lengths to nQualifyCnt or to
                /// each other.
                /// </summary>
                public int nQualifyCnt;
                public E_Quest[] eType;
                public E_Log[] eEvent;
                public string[] szText;
                public int[] nTarget;
                public int[] nComplete;
                public E_Link[] eLink;
                public bool IsAuto;
                public E_QuestEx eTypeEx;
	}
    
    
        // Struct to describe reward
        public struct S_RewardWT
        {
                public int nType;
                public int nMin;
                public int nMax;
                public int nRate;
        }
    
    
        // Struct to describe reward amount list
        public struct S_RewardAmount
        {
                /// <summary>
                /// nItemIDs and nAmounts make one id/amount list, and nPItemIDs with nPAmounts make
                /// a second; each list is kept as two arrays.
                /// </summary>
                public int[] nItemIDs;
                public int[] nAmounts;

                // 패키지용
                public int[] nPItemIDs;
	        public int[] nPAmounts;
        }
    
    
        // Struct to describe reward
        public struct S_Reward
        {
                public int nRewardID;
                public int nRewardCnt;
                /// <summary>
                /// eType, nReward and vcValue are separate arrays beside nRewardCnt. eType uses
                /// E_Reward, whose None is 0, the value every element of a newly allocated array
                /// starts with.
                /// </summary>
                public E_Reward[] eType;
                public int[] nReward;
                public SIXValueCrypt[] vcValue;
        }
    
    
        // Struct to descripbe reward item
        public struct S_RewardItem
        {
                public int nRewardID;
                public int nQuestID;
                public int nItemID;
                public E_RewardDlg eType;
        }
    
    
        // Struct to describe unlock
        public struct S_Reward_Unlock
        {
                public E_Reward eType;
                public int nItemID;
        }

        // Struct to describe shop item list
        public struct S_ShopXML
        {
                public int dwID;
                public int nMaterialCnt;
                public int[] nMaterialID;
        }
    
    
        // Struct to describe talk data
        public struct S_TalkXML
        {
                public int nID;
                /// <summary>
                /// strTexts, eTargets and nPos are separate arrays. eTargets uses E_TALK_TARGET,
                /// whose NPC1 to NPC5 are 0 to 4.
                /// </summary>
                public string[] strTexts;
                public E_TALK_TARGET[] eTargets;
                public int[] nPos;
        }
    
    
        // Struct to describe tutorial data
        public struct S_TutorialXML
        {
                public int nID;
                /// <summary>
                /// E_TUTORIAL_TYPE.None is 0, so a default record has no tutorial type.
                /// </summary>
                public E_TUTORIAL_TYPE eType;
                public int nAcceptQuestID;
                public int nTalkAccept;
                public int nTalkComplete;
                public string[] strShowUIs;         // Show ui list
                public string[] strTakeCmds;                
                public string[] strEffect;          // Effect list
                public string[] strMsg;             // Editor: 메시지 텍스트
                public bool[] IsMsgBottom;          // Editor: 메시지 하단 이미지 노출 여부
        }
    
    
        // Struct to describe upgrade
        public struct S_UpdgradeXML
        {
                public int nID;
                public int nReqLv;
                public int nPrice;
                public int nCash;
                public int nTime;
        }
