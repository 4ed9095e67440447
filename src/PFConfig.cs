/*
 * Holds the game's tuning values as constants and static readonly tables, plus static formulas
 * that turn those values into prices, counts, speeds, screen positions and random picks. Callers
 * read the fields directly or pass a grade, level, item count or elapsed time to a helper, which
 * either does arithmetic or indexes one of the private tables. Random helpers draw an integer from
 * UnityEngine.Random, usually in 0..9999, and compare it against fixed thresholds. The NPC skill
 * helpers first look up the current worker through PFMgr.Inst.m_NPC and then index a per-grade
 * table, while GetCookGrade reads localized text from PFXmlMgr.Inst. Besides the tables, a few
 * public static fields such as the version, login type, camera width and people path can be
 * reassigned at runtime.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using P31RestKit;

public class PFConfig
{
    //////////////Configuration////////////////////
    public const bool   CBT                             = false;
    /// <summary>
    /// Like the other flags in this block, this is const, so any branch on it is fixed when the
    /// code is compiled; changing it needs a rebuild, not a runtime switch.
    /// </summary>
    public const bool   SECURITY_CODE                   = false;
    public const bool   ENABLE_REQLV                    = true;
    public const bool   CONSUME_PRICE                   = true;
    public const bool   SERVER_PATH_TEST                = false;
    public const bool   SERVER_TEST                     = false;

    public const bool   AWS_UPLOAD                      = false;
    ///////////////////////////////////////////////
    public static string m_strVersion;

    /// <summary>
    /// Static and not readonly, so this default can be overwritten at runtime; every reader sees
    /// the latest assignment.
    /// </summary>
    public static E_LOGIN m_eLogin                      = E_LOGIN.UC;

    public const string INDEX_TOPPIING                  = "0";
    public const string INDEX_TOPPIING_PAY              = "1000";

    /// <summary>
    /// Stays 0 until something assigns it, so code comparing version codes sees 0 before that
    /// happens.
    /// </summary>
    public static int    m_nVersionCode                 = 0;

    public const float  m_fSrcScreenWidth               = 800.0f;
    public const float  m_fSrcScreenHeight              = 480.0f;
    /// <summary>
    /// Starts equal to the const source width of 800, but unlike that constant it is a mutable
    /// static that can be changed later.
    /// </summary>
    public static float m_fSrcCameraWidth               = m_fSrcScreenWidth;

    public const string m_strAppID                      = "com.drararex.toppingtopping.uc";

    public const DayOfWeek RANKING_RESET_DAYOFWEEK      = DayOfWeek.Wednesday;
    public const double RANKING_REFRESH_TIME            = 10.0;

    public const int QUEST_ID_GUIDE                     = 200031;
    public const int QUEST_ID_DELIVERY                  = 100071;
    public const int QUEST_ID_TABLE_CLEAR               = 100123;
    public const int QUEST_ID_SKILL                     = 100126;

    /// <summary>
    /// Bracketed hex color codes kept as text for embedding in strings; the default one, 721D1D, is
    /// the same RGB as m_colorInvenItem (114, 29, 29), and the highlight one is 255, 80, 80.
    /// </summary>
    public const string m_szColorHighLight              = "[FF5050FF]";
    public const string m_szColorDefault                = "[721D1DFF]";

    public const string m_strFBLink                     = "https://www.facebook.com/example.page";
    public const string m_strFBLinkImageLU              = "http://cdn.example/Image/lu.png";
    public const string m_strFBLinkImageAC              = "http://cdn.example/Image/ac.png";
    public const string m_strFBLinkImageMU              = "http://cdn.example/Image/mu.png";
    public const string m_strFBLinkImageInvite          = "http://cdn.example/Image/icon.png";

    public const int m_nReviewCash                      = 10;

    /// <summary>
    /// Five labels indexed 0 to 4; GetCookGrade uses text keys with the same spellings, so they are
    /// kept as they stand.
    /// </summary>
    public static readonly string[]  m_strClass         = {"NORMAL", "MAGIC", "RAIR", "UNIQUE","LEGNED"}; 

    public static readonly Color32 m_colorBlack         = new Color32(0, 0, 0, 255);
    public static readonly Color32 m_colorDefault       = new Color32(255, 255, 255, 255);
    /// <summary>
    /// Alpha 128 draws at about half opacity, while m_colorHide below uses alpha 0 to make white
    /// fully transparent.
    /// </summary>
    public static readonly Color32 m_colorTranslucency  = new Color32(255, 255, 255, 128);
    public static readonly Color32 m_colorBlackTrans    = new Color32(0, 0, 0, 128);
    public static readonly Color32 m_colorHide          = new Color32(255, 255, 255, 0);

    public static readonly Color32 m_colorIn            = new Color32(50, 255, 50, 255);
    public static readonly Color32 m_colorOut           = new Color32(255, 50, 50, 255);
    public static readonly Color32 m_colorInvenItem     = new Color32(114, 29, 29, 255);
    public static readonly Color32 m_colorInvenMaxItem  = new Color32(255, 29, 29, 255);
    /// <summary>
    /// Same value as m_colorInvenItem, and the sell color matches the inventory max color; changing
    /// one pair does not change the other.
    /// </summary>
    public static readonly Color32 m_colorShopItem      = new Color32(114, 29, 29, 255);
    public static readonly Color32 m_colorShopSellItem  = new Color32(255, 29, 29, 255);
    public static readonly Color32 m_colorPopupTable    = new Color32(41, 41, 41, 255);
    
	// 타일에서 사용되는 상수
	public static readonly Vector2 m_ptTileSize       	= new Vector2(128.0f, 64.0f);

    /// <summary>
    /// Green and red tints with alpha 60, so they show only faintly over what lies beneath.
    /// </summary>
    public static readonly Color32 m_colorEnable        = new Color32( 0, 255, 0, 60);
    public static readonly Color32 m_colorDisable       = new Color32( 255, 0, 0, 60);

    public static readonly Rect m_rcAutoScroll          = new Rect(80, 80, 80, 120);

    public const int MAX_MAP_WIDTH                      = 16;
    public const int MAX_MAP_HEIGHT                     = 16;
    /// <summary>
    /// Aliases of the MAX constants, so the map is 16 by 16 whichever name a caller uses.
    /// </summary>
    public const int m_nMapWidthSize                    = MAX_MAP_WIDTH;
    public const int m_nMapHeightSize                   = MAX_MAP_HEIGHT;
    // PFObjectPlantUnit: 6 sprout depths per pot, 60 depths in all.
    public const int MAX_PLANTPOT_VIEW                  = 10;

    /// <summary>
    /// Texture pool group (nIndex of EVDAZOTexturePool.Add) of the placed interior sprites.
    /// </summary>
    public enum E_ANIMATOR_STATE
    {
        DEFAULT,
        UV_STATE1,
        UV_STATE2,
    }

    public const int MAX_COLLISION_SIZE                 = 4;

    public const int m_nPosXFloor                       = 3;
    public const int m_nPosYFloor                       = 3;

    public const int m_nPosXWall                        = 0;
    public const int m_nPosYWall                        = 0;

    public const float m_fAutoScrollWidth               = 100.0f;
    public const float m_fAutoScrollHeight              = 100.0f;

    public const float m_fOrthoSize1st                  = 240.0f;
    public const float m_fOrthoSize2st                  = 480.0f;
    /// <summary>
    /// The delivery position tables below are built from this point, taking the absolute value of
    /// its x (-165 gives 165) and subtracting from its y of 110.
    /// </summary>
    public static readonly Vector3 m_vFocusObject2F     = new Vector3(-165, 110, -1000);

    public static readonly Vector3 m_vCameraPos1st      = new Vector3(0, -128, -1000);
    public static readonly Vector3 m_vCameraPos2st      = new Vector3(0, 0, -1000);
    /// <summary>
    /// Declared next to the two camera presets; the presets differ by 128 in y and by 240 in
    /// orthographic size.
    /// </summary>
    public const float m_fCameraChangeHeight            = 190.0f;

    public const float m_fMaterialDelay                 = 1.0f;
    public const int m_nFoodInvenMaxSlot                = 12;
    public const int FOODINVEN_INCAMOUNT_RATE           = 50;
    public const int FOODINVEN_INCAMOUNT_PRICE          = 50;

    ////////// ACHIEVEMENT /////////////
    public const float m_fAchievementShowTime           = 3.0f;

    ////////// EMPLOYMENT /////////////
    public const int m_nEmploymentRefreshTime           = 7200;
    public const int m_nEmploymentReqLVPizza            = 0;
    public const int m_nEmploymentReqLVPasta            = 19;

    public const int m_nEmploymentReqLVServing2         = 23;
    public const int m_nEmploymentReqLVServing3         = 45;

    public const int m_nEmploymentReqLVServing1         = 0;


    public const int m_nReqCookPointVM                  = 3;
    public const int m_nReqCookPointSalad               = 20;

    //////// RESOURCE ///////////
    private static readonly float[] m_fAniMaterialPosX1 = {45.0f};
    /// <summary>
    /// The X tables give centered offsets for 1 to 5 items, picked by GetFoodAnimationPosX; spacing
    /// is 160 for two items, 120 for three and 100 for four or five.
    /// </summary>
    private static readonly float[] m_fAniMaterialPosX2 = {-35.0f, 125.0f};
    private static readonly float[] m_fAniMaterialPosX3 = {-75.0f, 45.0f, 165.0f};
    private static readonly float[] m_fAniMaterialPosX4 = {-115.0f, -15.0f, 85.0f, 185.0f};
    private static readonly float[] m_fAniMaterialPosX5 = {-155.0f, -55.0f, 45.0f, 145.0f, 245.0f};
    public const int DAY_PERIOD_INTERIOR                = 3;
    /// <summary>
    /// Shared y for every item laid out by the X tables above.
    /// </summary>
    public const float m_fAniMaterialPosY               = -71.0f;

    public const float m_fFoodTablePopupImgScale        = 0.3f;
    public const float m_fFoodTablePopupImgScalePopup   = 0.4f;

    public static readonly Vector3 m_vFoodTablePopupImgPosPizza = new Vector3(0.0f, 0.0f, -0.1f);
    public static readonly Vector3 m_vFoodTablePopupImgPosPasta = new Vector3(0.0f, 0.0f, -0.1f);

    ////////// NPC ////////////////
    public const int m_nPeopleInitCount                 = 10;
    public const float m_fPeopleCheckTime               = 3.0f;
    public const int m_nPeopleRate                      = 50;

    public const float m_fRunPeopleCheckTime            = 90.0f;
    public const float m_fRunPeopleTouchTime            = 0.2f;
    public const float m_fRunPeopleAccTime              = 6.0f;
    /// <summary>
    /// Despite the m_n prefix this is a float, so integer arithmetic on it would need a cast.
    /// </summary>
    public const float m_nRunPeopleRate                 = 50.0f;

    public const float m_fTimeEat                       = 25.0f;
    public const float m_fTimeOrder                     = 40.0f;

    // employee action
    public const int m_nUseDrinkRate                    = 30;
    public const int m_nUseSaladRate                    = 30;

    /// <summary>
    /// Starts null and is assigned from outside this class, so readers must cope with null until
    /// then.
    /// </summary>
    public static Vector3[] m_vPeoplePath               = null;

    public const int m_nPreferenceFoodRate              = 25;
    public const int m_nVisitGuestRate                  = 50;
    public const int m_nVisitGuestFoodRate              = 70;

    public const float m_fTimeCleaning                  = 1.0f;
    public const float m_fSpeedCook                     = 80.0f;
    public const float m_fSpeedGuest                    = 50.0f;
    public const float m_fSpeedAdmin                    = 50.0f;

    public const float m_fSpellEmoticon                 = 10.0f;
    public const int m_nSpellTimeMin                    = 9;
    public const int m_nSpellTimeMax                    = 18;

    public const float m_fMGReadyTime                   = 1.5f;
    public const float m_fMGGoTime                      = 1.0f;

    public const int m_nMinigameShowRate                = 1;
    public const int m_nSeatGuideRate                   = 10;

    public const float m_fSeatGuideBeginTime            = 5.0f;
    public const float m_fSeatGuideSelectTime           = 10.0f;

    public const float m_fHelpSimpleShowTime            = 5.0f;

    public static readonly Vector2 m_ptTradeMaterialEmoticonSize = new Vector2(38, 38);
    public static readonly Vector2 m_ptTradeMaterialSize = new Vector2(64, 64);

    public static readonly Vector2 m_ptImageSizeQuestReward = new Vector2(80, 50);

    public static readonly Vector2 m_ptImageSizeInteriorItemIn = new Vector2(127, 96);
    public static readonly Vector2 m_ptImageSizeInteriorItemOut = new Vector2(272, 113);
    public static readonly Vector2 m_ptImageSizeInstantFood = new Vector2(127, 100);
    public static readonly Vector2 m_ptImageSizeDailyFood = new Vector2(127, 100);
    public static readonly Vector2 m_ptImageSizeShop2F = new Vector2(127, 100);
    public static readonly Vector2 m_ptImageSizeSocialShop = new Vector2(127, 100);

    public static readonly Vector2 m_ptImageSizeFoodInvenInfo = new Vector2(48, 33);
    public static readonly Vector2 m_ptImageSizeChangePlant = new Vector2(60, 80);
    public static readonly Vector2 m_ptImageSizeMaterialInfo = new Vector2(70, 70);
    public static readonly Vector2 m_ptImageSizeSizeUpMtrl = new Vector2(40, 40);
    public static readonly Vector2 m_ptImageSizeDlgState = new Vector2(50, 50);
    public static readonly Vector2 m_ptImageSizeFoodMtrl = new Vector2(60, 60);
    public static readonly Vector2 m_ptImageSizeQuestListItem = new Vector2(83, 77);
    public static readonly Vector2 m_ptImageSizeSellInterior = new Vector2(90, 90);
    public static readonly Vector2 m_ptImageSizeRewardUnlock = new Vector2(127, 100);
    public static readonly Vector2 m_ptImageSizeRecipeMatl = new Vector2(28, 28);
    public static readonly Vector2 m_ptImageSizePopupNPC = new Vector2(97, 153);
    public static readonly Vector2 m_ptImageSizeFloorAlarm = new Vector2(60, 60);

    //////// COOKING //////////
    public const float m_fTimeCheese                    = 5.0f;
    public const float m_fTimeDough                     = 5.0f;
    public const float m_fTimeMeat                      = 5.0f;
    public const float m_fTimeSource                    = 3.0f;

    // NPC가 손님을 불러왔을 때 들어올 수 있는 손님 방문 비율
    public static int GetNPCVisitCount(int nLikePoint, int nInitCount)
    {
        // Starts from the caller's base count and adds a bonus chosen by like points against the
        // three grade thresholds at m_nVisitGrade1..3 (10, 35, 70).
        int nVisit = nInitCount;

        // The highest threshold is tested first, so the first match wins; for example 40 points
        // fails 70, passes 35 and adds 3, turning a base of 10 into 13.
        if (nLikePoint >= m_nVisitGrade3)
        {
            nVisit += 4;
        }
        else if (nLikePoint >= m_nVisitGrade2)
        {
            nVisit += 3;
        }
        else if (nLikePoint >= m_nVisitGrade1)
        {   nVisit += 2;
        }
        else
        {
            // Below 10 points the bonus is still 1, so the result is always at least one more than
            // nInitCount.
            ++nVisit;
        }

        return nVisit;
    }

    // 앱을 껏을 경우 충전해 줄 AP 공식
    public static int CalculationAPCharge(double dMin)
    {
        // One AP per three minutes, with the cast truncating toward zero; 10 minutes gives 3 and
        // 2.9 minutes gives 0.
        int nAP = (int)(dMin / 3);

        // Clamps negative elapsed times to 0; for example -9 minutes gives -3 before the clamp.
        return Mathf.Max(0, nAP);
    }

    // 음식 판매 수익 계산 공식
    public static int CalculationFoodSale(double dMin, int nVisitCount, int nTableCount)
    {
        // Only as many visits as there are tables earn money, and each counts once per minute,
        // rounded up; 2.2 minutes with 7 visits and 3 tables gives 6.6, which rounds up to 7.
        int nMoney = Mathf.CeilToInt((float)dMin * Mathf.Min(nVisitCount, nTableCount));

        return Mathf.Max(0, nMoney);
    }

    // 음료 판매 수익 계산 공식
    public static int CalculationVMSale(double dMin, int nVisitCount, bool IsPlay)
    {
        // One unit per whole minute, truncated, so 7.9 minutes earns 7.
        int nMoney = (int)(dMin * 1.0f);

        return Mathf.Max(0, nMoney);
    }

    // 샐러드 판매 수익 계산 공식
    public static int CalculationSaladSale(double dMin, int nVisitCount, bool IsPlay)
    {
        // Same rule as the drink formula: 7.9 minutes earns 7.
        int nMoney = (int)(dMin * 1.0f);

        return Mathf.Max(0, nMoney);
    }

    // 테이블 설거지 공식
    public static int CalculationTableDish(double dMin)
    {
        // One dish per full two minutes, floored, so 5 minutes gives 2.
        int nCount = Mathf.FloorToInt((float)dMin / 2.0f);

        return Mathf.Max(0, nCount);
    }

    // NPC의 일꾼 이동속도 퍼센트 공식
    public static float CalculationNPCSpeed(E_NPC_GRADE eGrade)
    {
        // Base speed is m_fSpeedCook (80); Magic gets 85, Rare 90, and every other grade,
        // including Normal's higher tiers, falls through to 95.
        switch(eGrade)
        {
        case E_NPC_GRADE.Normal:    return PFConfig.m_fSpeedCook;
        case E_NPC_GRADE.Magic:     return PFConfig.m_fSpeedCook + 5;
        case E_NPC_GRADE.Rare:     return PFConfig.m_fSpeedCook + 10;
        }

        return PFConfig.m_fSpeedCook + 15;
    }

    // NPC의 등급 계산
    public static E_NPC_GRADE CalculationNPCGrade(S_NPCEmplyessRateXml stRate)
    {
        // Draws 0..9999 and walks the rate table as cumulative buckets, returning the index of the
        // first bucket whose range holds the draw, cast to a grade.
        int nGrade = UnityEngine.Random.Range( 0, 10000 );

        int nTotal  = 0;
        E_NPC_GRADE eGrade = E_NPC_GRADE.Total;

        // Example with rates 6000, 3000, 1000 and a draw of 7500: index 0 covers 0..6000 and
        // misses, the total becomes 6000, and index 1 covers 6000..9000 and matches, giving the
        // grade with value 1.
        for( int i=0 ; i<stRate.nRate.Length ; i++ )
        {
            if( nTotal <= nGrade && 
                nTotal + stRate.nRate[i] >= nGrade  )
            {
                eGrade = (E_NPC_GRADE)i;
                break;
            }

            nTotal += stRate.nRate[i];
        }

        // Stays E_NPC_GRADE.Total when no bucket holds the draw, for example when the rates add up
        // to less than the draw, so callers may receive Total.
        return eGrade;
    }

    // NPC의 숙련도 계산
    public static int CalculationNPCMastery(int nLV)
    { 
        // Integer Random.Range excludes its upper bound, so the mastery is 0 to 4.
        return UnityEngine.Random.Range( 0 , 5 );
    }

    // NPC의 스킬 보유 개수 계산
    public static int CalculationNPCSkillCount(E_NPC_GRADE eGrade)
    {
        switch(eGrade)
        {
        case E_NPC_GRADE.Normal:    return 1;
        // Integer Range excludes the upper bound, so Magic gets 1 or 2 skills and Unique gets 2 or
        // 3.
        case E_NPC_GRADE.Magic:     return UnityEngine.Random.Range( 1, 3 );
        case E_NPC_GRADE.Rare:      return 2;
        case E_NPC_GRADE.Unique:    return UnityEngine.Random.Range( 2, 4 );
        case E_NPC_GRADE.Legend:    return 3;
        }

        // Grades outside the listed cases get 3 skills, the same as Legend.
        return 3;
    }

    public static int CalculationNPCSkillCount(int nLV)
    {
        switch(nLV)
        {
        case 0:
        case 1:
        case 2:
        case 3:
            break;
        }

        // Every level receives 1 to 3 skills, because the upper bound 4 is excluded.
        return UnityEngine.Random.Range( 1, 4 );
    }

    public static E_NPC_SKILL[] GetRandomNPCSkill(E_NPC eNPC, int nCount)
    {
        E_NPC_SKILL[] eSkills   = new E_NPC_SKILL[nCount];
        List<E_NPC_SKILL> tSkills = new List<E_NPC_SKILL>();

        // The pool holds every skill from value 1 up to just below Total, so value 0 can never be
        // drawn.
        for(int i=1; i<(int)E_NPC_SKILL.Total; i++)
            tSkills.Add((E_NPC_SKILL)i);


        // Each pick is removed from the pool, so the result holds no duplicates; nCount must not
        // exceed the pool size, or the index into an emptied list fails.
        for(int i=0; i<eSkills.Length; i++)
        {
            int nRand = UnityEngine.Random.Range(0, tSkills.Count);

            eSkills[i] = tSkills[nRand];

            tSkills.RemoveAt(nRand);
        }

        tSkills.Clear();
        tSkills = null;        

        return eSkills;
    }

    // 일행이 찾아오는가?
    public static bool IsCreateGroupNPC()
    {
        // True when the group draw from PFMgr.Inst.m_Random is below m_nVisitGuestRate (50).
        return PFMgr.Inst.m_Random.m_randomGroupNPC.value < m_nVisitGuestRate ? true : false;
    }

    // 손님 외모 정하기
    public static void GetNPCVisitGuestName(E_NPC_AGE eAge, out E_NPC_COLOR eColor, out E_NPC_GENDER eGender)
    {
        // Color and gender come from two independent draws in the helpers below.
        eColor  = PFConfig.GetRandomNPCColor();
        eGender = PFConfig.GetRandomNPCGender();
    }

    // 손님 외모 정하기
    public static void GetNPCVisitGuestName(out E_NPC_AGE eAge, out E_NPC_COLOR eColor, out E_NPC_GENDER eGender)
    {
        // Draws the age first and then reuses the overload above for color and gender.
        eAge    = GetRandomNPCAge();
        GetNPCVisitGuestName(eAge, out eColor, out eGender);
    }

    public static void GetNPCVisitGuestName(int nVisitTotal, SIXValueCrypt[] nVisitCounts, 
        out E_NPC_AGE eAge, out E_NPC_COLOR eColor, out E_NPC_GENDER eGender)
    {
        eAge        = E_NPC_AGE.Total;
        // Without visit history every age value from 1 to 4 is equally likely, since Range(1, 5)
        // excludes 5.
        if( nVisitTotal == 0 )
        {
            eAge    = (E_NPC_AGE)UnityEngine.Random.Range(1, 5);
        }
        else
        {
            // With history, the age is weighted by past visits: the share that remains after
            // subtracting each count, scaled to 10000, is compared with the draw.
            int nTotal      = nVisitTotal;
            int nRand       = UnityEngine.Random.Range(0, 10000);
       
            for(int i=0; i<nVisitCounts.Length; i++)
            {
                // Example with a total of 100, counts 50, 30, 20 and a draw of 3000: after the
                // first count, 50 of 100 gives 5000, which is not at most 3000; after the second,
                // 20 gives 2000, which is, so the age value is 2.
                nTotal      -= nVisitCounts[i].value;
       
                if
                (
                    (nTotal * 10000 / nVisitTotal) <= nRand
                )
                {
                    // The age value is offset by one from the count index, matching the 1..4 range
                    // used when there is no history.
                    eAge    = (E_NPC_AGE)(i+1);
                    break;
                }            
            }
        }


        // If no count satisfies the test, the age is left as E_NPC_AGE.Total.
        eColor  = PFConfig.GetRandomNPCColor();
        eGender = PFConfig.GetRandomNPCGender();
    }

    public static E_NPC_COLOR GetRandomNPCColor()
    {
        int nColor  = UnityEngine.Random.Range(0, 10000);

        // Of the 10000 possible draws, 6001..9999 give Black (3999), 3001..6000 give Yellow (3000)
        // and 0..3000 give White (3001).
        if(nColor > 6000)
            return E_NPC_COLOR.Black;
        else if(nColor > 3000)
            return E_NPC_COLOR.Yellow;

        return  E_NPC_COLOR.White;
    }

    public static E_NPC_GENDER GetRandomNPCGender()
    {
        int nGender = UnityEngine.Random.Range(0, 10000);

        // Draws 5001..9999 give Man (4999 values), so Woman gets the remaining 5001.
        if(nGender > 5000)
            return E_NPC_GENDER.Man;

        return E_NPC_GENDER.Woman;
    }

    public static E_NPC_AGE GetRandomNPCAge()
    {
        int nAge    = UnityEngine.Random.Range(0, 10000);

        // Draws are split at 2500, 5000 and 7500 into quarters, with Baby getting the one extra
        // value at 2500.
        if(nAge > 7500)
            return E_NPC_AGE.Old;
        else if(nAge > 5000)
            return E_NPC_AGE.Adult;
        else if(nAge > 2500)
            return E_NPC_AGE.Young;

        return E_NPC_AGE.Baby;
    }

    // 음식 애니메이션의 자신이 가질 X 포지션 결정
    public static float[] GetFoodAnimationPosX(int nNum)
    {
        // Returns the shared static array itself, so writing into the result would change it for
        // every later caller; counts outside 1 to 5 return null.
        switch(nNum)
        {
        case 1:  return PFConfig.m_fAniMaterialPosX1;
        case 2:  return PFConfig.m_fAniMaterialPosX2;
        case 3:  return PFConfig.m_fAniMaterialPosX3;
        case 4:  return PFConfig.m_fAniMaterialPosX4;
        case 5:  return PFConfig.m_fAniMaterialPosX5;
        }

        return null;
    }

    public static float GetInstantAniTime(int nType)
    {
        // The raw int is compared against E_FOOD_TYPE values; any type not listed gets 0 seconds.
        switch(nType)
        {
        case (int)E_FOOD_TYPE.E_FOOD_CHEESE: //치즈
            return m_fTimeCheese;
        case (int)E_FOOD_TYPE.E_FOOD_SOURCE: //소스
            return m_fTimeSource;
        case (int)E_FOOD_TYPE.E_FOOD_MEAT: //고기
            return m_fTimeMeat;
        case (int)E_FOOD_TYPE.E_FOOD_DOUGH: //도우
            return m_fTimeDough;
        }

        return 0;
    }

    // DAILY QUEST
    private static readonly int[] m_nDailyQuestType    = 
    {
          1
    };
    /// <summary>
    /// The type table above has a single entry, so GetRandomDailyQuestType always returns 1.
    /// </summary>
    public const int m_nMinDailyQuestSizeUpPoint        = 5;

    private static readonly E_Log[] m_eEnableDailyQuestType = 
    {
          E_Log.MakePizza
        , E_Log.MakePasta
        , E_Log.MakeCheese
        , E_Log.MakeNoodleDough
        , E_Log.MakeMeat
        , E_Log.MakeSource
        , E_Log.MakePizzatype
        , E_Log.MakePastatype
        , E_Log.BuyMaterial
        , E_Log.ChargeVending
        , E_Log.ChargeVendingtype
        , E_Log.HarvestPlant
        , E_Log.CleanDish
        , E_Log.UseSkill
        , E_Log.GetMoney
    };


    public static int GetRandomDailyQuestType()
    {
        return m_nDailyQuestType[ UnityEngine.Random.Range(0, m_nDailyQuestType.Length) ];
    }

    public static E_Log GetRandomDailyQuestTypeDetail()
    {
        // Uniform pick among the 15 listed log types.
        return m_eEnableDailyQuestType[UnityEngine.Random.Range(0, m_eEnableDailyQuestType.Length)];

    }

    public static string GetCookGrade(int nCookLevel)
    {
        // Levels 0 to 3 map to their own text keys, and any other value, negative or above 3,
        // returns the legend key's text.
        switch(nCookLevel)
        {
        case 0: return PFXmlMgr.Inst.m_xmlText.GetText("TEXT_GRADE_NORMAL");
        case 1: return PFXmlMgr.Inst.m_xmlText.GetText("TEXT_GRADE_MAGIC");
        case 2: return PFXmlMgr.Inst.m_xmlText.GetText("TEXT_GRADE_RAIR");
        case 3: return PFXmlMgr.Inst.m_xmlText.GetText("TEXT_GRADE_UNIQUE");
        default: return PFXmlMgr.Inst.m_xmlText.GetText("TEXT_GRADE_LEGNED");
        }
    }
    //////////////////////

    // 재료 툴팁의 X 포지션 결정
    private static readonly float[] m_fBonusMtrlPosX1  = {12.0f};
    private static readonly float[] m_fBonusMtrlPosX2  = {-27.0f, 51.0f};
    private static readonly float[] m_fBonusMtrlPosX3  = {-54.0f, 12.0f, 78.0f};
    private static readonly float[] m_fBonusMtrlPosX4  = {-84.0f, -18.0f, 48.0f, 114.0f};
    private static readonly float[] m_fBonusMtrlPosX5  = {-92.0f, -37.0f, 12.0f, 64.0f, 116.0f};
    /// <summary>
    /// Same pattern as GetFoodAnimationPosX: it returns the shared table for 1 to 5 tooltips and
    /// null otherwise; the y comes from m_fBonusMtrlPosY.
    /// </summary>
    static public float[] GetBonusMtrlToolTipPosX(int nNum)
    {
        switch(nNum)
        {
        case 1:  return PFConfig.m_fBonusMtrlPosX1;
        case 2:  return PFConfig.m_fBonusMtrlPosX2;
        case 3:  return PFConfig.m_fBonusMtrlPosX3;
        case 4:  return PFConfig.m_fBonusMtrlPosX4;
        case 5:  return PFConfig.m_fBonusMtrlPosX5;
        }

        return null;
    }

    /////////// DELIVERY ///////////////
    public const float m_fBonusMtrlPosY                  = -3.0f;
    public const int m_nDeliveryWaitMinTime             = 5;
    public const int m_nDeliveryWaitMaxTime             = 20;
    public const int m_nDeliveryIngTime                 = 30;

    /// <summary>
    /// Static initializers run in text order, so m_vFocusObject2F must stay declared above this
    /// table; slot 0 works out to (165 + 292, 110 - 347) = (457, -237).
    /// </summary>
    private static readonly Vector2[] m_ptDeliverPos    = 
    {
          new Vector2( Mathf.Abs(m_vFocusObject2F.x) + 292.0f, m_vFocusObject2F.y - 347.0f ) // 0
        , new Vector2( Mathf.Abs(m_vFocusObject2F.x) + 196.0f, m_vFocusObject2F.y - 394.0f ) // 1
        , new Vector2( Mathf.Abs(m_vFocusObject2F.x) + 102.0f, m_vFocusObject2F.y - 442.0f ) // 2
    };

    /// <summary>
    /// The same idea with floor offsets: slot 0 is (353, -219) and slot 2 is (163, -314).
    /// </summary>
    private static readonly Vector2[] m_ptDeliverFloorPos= 
    {
          new Vector2( Mathf.Abs(m_vFocusObject2F.x) + 188.0f, m_vFocusObject2F.y - 329.0f ) // 0
        , new Vector2( Mathf.Abs(m_vFocusObject2F.x) +  93.0f, m_vFocusObject2F.y - 377.0f ) // 1
        , new Vector2( Mathf.Abs(m_vFocusObject2F.x) -   2.0f, m_vFocusObject2F.y - 424.0f ) // 2
    };
    static public Vector2 GetDeliveryPos(int nNum)
    {
        // Slots at or past the table length of 3 return Vector2.zero.
        if( m_ptDeliverPos.Length > nNum )
            return m_ptDeliverPos[nNum];

        return Vector2.zero;
    }

    /// <summary>
    /// Mirrors GetDeliveryPos, with the same slot count and the same zero result.
    /// </summary>
    static public Vector2 GetDeliveryFloorPos(int nNum)
    {
        if( m_ptDeliverFloorPos.Length > nNum )
            return m_ptDeliverFloorPos[nNum];

        return Vector2.zero;
    }
    ////////////////////////////////////

    ////////////// INVENTORY //////////////
    public const int m_nIncreaseInvenSlot               = 3;
    public const int m_nEnableDailyQuestSizeUpPt        = 5;
    /// <summary>
    /// Food mastery levels at which the food inventory grows; the table is searched in both
    /// directions by the two helpers below.
    /// </summary>
    private static readonly int[] m_nIncFoodInven       = {7, 9, 15, 19, 21, 25};

    /// <summary>
    /// Needs an exact match: mastery 15 gives index 2 and true, while 16 gives false with the index
    /// left at -1.
    /// </summary>
    static public bool CheckIncreaseFoodInven(int nFoodMastery, out int nIndex)
    {
        nIndex = -1;

        for(int i=0; i< m_nIncFoodInven.Length; ++i)
        {
            if(m_nIncFoodInven[i] == nFoodMastery)
            {
                nIndex = i;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Reverse of the check above: index 2 returns 15, and -1 or any index of 6 or more returns -1.
    /// </summary>
    static public int GetIncreaseFoodInvenLv(int nNum)
    {
        if(nNum == -1 || nNum >= m_nIncFoodInven.Length )
            return -1;

        return m_nIncFoodInven[nNum];
    }

    public const int m_nIncFoodInvenLvCash               = 5;
    public const int m_nIncFoodInvenCash                 = 30;
    ///////////////////////////////////////

    /////// UI BTN POS /////////////
    private static readonly Vector2[] m_ptUICloseButton = 
    {
          new Vector2(-30, 200)
        , new Vector2(-30, 300)
    };

    private static readonly Vector2[] m_ptUIHelpButton = 
    {
          new Vector2(-90, 200)
        , new Vector2(-90, 300)
    };
    
    // MINIGAME
    public const int m_nMGGetItemAPRate                  = 3;
    public const float m_fMGResultWait                   = 1.0f;
    public const float m_fMGResultClose                  = 2.0f;

    public const float m_fChangeBGMTime                  = 60.0f;

    //////// MARKET ///////////
    public const float m_fMinMarketAmountRate           = 0.1f;
    public const int m_nMaxMarketRegItem                = 5;
    public const int m_nRecyclePrice                    = 1;
    public const int m_nDefaultDaily                    = 25;
    public const int m_nDefaultVMItems                  = 25;
    public const int m_nDefaultVMWater                  = 100;

    public const int m_nCleaningGetAPRate               = 10;

    static public int CleaningGetAPRate(int nTableCount)
    {
        // 10 plus 100 split across the tables, truncated: 1 table gives 110, 3 tables give 10 + 33
        // = 43, and 4 give 35.
        return m_nCleaningGetAPRate + (int)(1.0f / nTableCount * 100.0f);
    }

    private static readonly float[] m_fQuestBtnPos      = {0.0f, -42.0f};
    static public float GetQuestBtnPos(bool IsQuick)
    {
        // Quick mode uses offset 0 and the normal mode uses -42.
        return m_fQuestBtnPos[ IsQuick ? 0 : 1 ];
    }

    static public int GetTime2Cash(int nTotalSec)
    {
        // One cash per started 1200 seconds: 1200 gives 1, 1201 gives 2, and 0 gives 0.
        return Mathf.CeilToInt(nTotalSec / 1200.0f);
    }

    static public int GetFoodTable2Cash(int nAmount)
    {
        // Ceiling division by m_nTable2Cash (80): 160 gives 2 and 161 gives 3.
        return (nAmount / m_nTable2Cash) + ((nAmount % m_nTable2Cash) == 0 ? 0 : 1);
    }
    /// <summary>
    /// A const, so using it above its declaration is fine; it is fixed at compile time and is not
    /// subject to the order of static initializers.
    /// </summary>
    public const int m_nTable2Cash                      = 80;

    static public int GetAddInvenPrice()
    {
        // The price depends on how many slots are already active: 6, 9, 12, 15, 18 and 21 give 10,
        // 12, 14, 16, 20 and 24, and any other count returns -1.
        switch(PFMgr.Inst.m_FoodInven.activeslot)
        {
        case 6: return 10;
        case 9: return m_nFoodInvenMaxSlot;
        case 12: return m_nMaxAttendDay;
        case 15: return 16;
        case 18: return 20;
        case 21: return 24;
        }

        return -1;
    }

    static public int GetOvenLimitCount(int nCookPoint, out int nNextPoint)
    {
        // Thresholds run from high to low and pair with the oven counts by position; the first
        // threshold at or below the cook point wins.
        int[] nCookList     = {   58,  30,  6,  0 };
        int[] nOvenCount    = {   5 ,  4 ,  3,  2 };

        nNextPoint          = 0;

        for(int i=0 ; i<nCookList.Length ; i++)
        {
            if( nCookList[i] <= nCookPoint )
                return nOvenCount[i];

            // Each threshold passed over is recorded, so nNextPoint ends up as the next higher
            // threshold; 20 points gives 3 ovens with 30 as the next point, and 60 points gives 5
            // with 0.
            nNextPoint      = nCookList[i];
        }

        // Reached only when the cook point is below the final threshold of 0, that is, negative.
        return 0;
    }

    static public int GetGasStoveLimitCount(int nCookPoint, out int nNextPoint)
    {
        // The third threshold is m_nEmploymentReqLVPasta (19), so changing that requirement also
        // moves this threshold; 19 points gives 1 stove with 38 as the next point, and 10 points
        // gives 0 with 19.
        int[] nCookList     = { 58, 38, m_nEmploymentReqLVPasta, 0 };
        int[] nOvenCount    = { 3 , 2 , 1                      , 0 };

        nNextPoint          = 0;

        for(int i=0 ; i<nCookList.Length ; i++)
        {
            if( nCookList[i] <= nCookPoint )
                return nOvenCount[i];

            nNextPoint      = nCookList[i];
        }

        return 0;
    }

    static public int GetBuyMoney2Cash( int nMoney )
    {
        // 496 money per cash, rounded up: 500 gives 2, which GetBuyCash2Money turns back into 992,
        // so a round trip can gain money.
        return Mathf.CeilToInt( nMoney / 496.0f );
    }

    static public int GetBuyCash2Money( int nCash )
    {
        return nCash * 496;
    }

    static public int GetCash2Money( int nCash )
    {
        // Multiplies by m_nDefaultVMWater (100), so 3 cash gives 300.
        return Mathf.RoundToInt( nCash * m_nDefaultVMWater );
    }

    static public int GetSP2Money( int nSp )
    {
        return Mathf.RoundToInt( nSp * 3 );
    }

    public const float m_fDropStateTime                 = 2.0f;

    public const float m_fQuestAlarmTime                = 5.0f;

    public const int m_nNotDecayCookLv                  = 7;

    static public int GetPlantHarvestPrice( int nMaterialPrice )
    {
        // Takes 2 percent, then adds 0.5 before the truncating cast to round to the nearest whole
        // number: 300 gives 6.5, which becomes 6, and 330 gives 7.1, which becomes 7.
        return (int)( nMaterialPrice * 0.02f + 0.5f );
    }

    static public int GetSellItemPrice( int nPrice )
    {
        // 5 percent rounded by Mathf.RoundToInt, so 118 gives 5.9, which becomes 6.
        return Mathf.RoundToInt( nPrice * 0.05f );
    }

    // 방문곰 별 상태
    public const int m_nVisitGrade1 = 10;
    public const int m_nVisitGrade2 = 35;
    public const int m_nVisitGrade3 = 70;

    public static readonly float[] m_fWaterTankSectionTime      = {0.07f, 0.14f, 0.3f};
    public const float m_fWaterTankRewardTime                   = 3.0f;

    public const int m_nSEValueMainfood                 = 2;
    public const int m_nSEValueInstantfood              = 2;
    public const int m_nSEValueVending                  = 2;
    public const int m_nSEValuePlant                    = 1;
    public const int m_nSEValueMarket                   = 3;

    public const int m_nSERewardMainfood                = 30;
    public const int m_nSERewardInstant                 = 30;
    public const int m_nSERewardVending                 = 20;
    public const int m_nSERewardPlant                   = 10;

    public const int m_nSERewardSPMainfood              = 2;
    public const int m_nSERewardSPInstant               = 2;
    public const int m_nSERewardSPVending               = 2;
    public const int m_nSERewardSPPlant                 = 1;

    public const int m_nMaxAttendDay                    = 14;

    public const int m_nMiniGameSuccessCount            = 5;

    public const int m_nFriendLvSection                 = 10;
    public const int INIT_RECOMMEND_POINT               = 5;

    public const float m_fFMBonusTime                   = 0.2f;
    public const float m_fFMBonusMtrl                   = 0.2f;
    public const float m_fFMBonusPrice                  = 0.2f;

    public const float m_fAutoSaleVMTime                = 120.0f;
    public const float m_fAutoSaleSaladTime             = 90.0f;

    public const int m_nGetHelpVMMin                    = 10;
    public const int m_nGetHelpVMMax                    = 20;

    // EMPLOYEE COST
    private static readonly int[] m_fNPCEmployeePrice   = {50, 200, 350, 550, 800};
    /// <summary>
    /// Cook levels 0 to 4 cost 50 to 800, and level 5 or higher returns 0.
    /// </summary>
    static public int GetEmployeePrice(int nCookLv)
    {
        if( nCookLv >= m_fNPCEmployeePrice.Length )
            return 0;

        return m_fNPCEmployeePrice[nCookLv];
    }

    static public SIXValueCrypt[] SetTime2Value(System.DateTime time)
    {
        // Stores year, month, day, hour, minute and second in that order; GetValue2Time reads the
        // same order back, so the two must change together. Sub-second parts are not kept.
        SIXValueCrypt[] nDate              = new SIXValueCrypt[6];
        nDate[0]    = new SIXValueCrypt(time.Year);
        nDate[1]    = new SIXValueCrypt(time.Month);
        nDate[2]    = new SIXValueCrypt(time.Day);
        nDate[3]    = new SIXValueCrypt(time.Hour);
        nDate[4]    = new SIXValueCrypt(time.Minute);
        nDate[5]    = new SIXValueCrypt(time.Second);

        return nDate;
    }

    static public System.DateTime GetValue2Time(SIXValueCrypt[] vcTime)
    {
        // Needs at least six entries whose values form a valid date; the DateTime constructor
        // throws ArgumentOutOfRangeException otherwise, and the result has Unspecified kind.
        System.DateTime time            = new System.DateTime(vcTime[0].value, vcTime[1].value, vcTime[2].value,
                                                            vcTime[3].value, vcTime[4].value, vcTime[5].value);

        return time;
    }

    /// <summary>
    /// The GetNpcSkill helpers share one pattern: find the worker for the NPC type, index a
    /// five-entry table by its grade, and return 0 when no worker is found. A grade value of 3
    /// gives -60 here.
    /// </summary>
    private static readonly float[] m_fNPCSkillHandleCookAmount = {   -10.0f,    -15.0f,    -30.0f,    -60.0f,    -120.0f};
	static public float GetNpcSkillHandleCook(E_NPC eType)
    {
        S_Worker worker = PFMgr.Inst.m_NPC.FindWorker(eType);

        if(worker != null)
            return m_fNPCSkillHandleCookAmount[(int)worker.eGrade];

        return 0;
    }

    /// <summary>
    /// Every grade gets the same value of 10, so the grade changes nothing for this skill.
    /// </summary>
    private static readonly float[] m_fNPCSkillHandleServeAmount = {   10.0f,    10.0f,    10.0f,    10.0f,      10.0f };
    static public float GetNpcSkillHandleServer(E_NPC eType)
    {
        S_Worker worker = PFMgr.Inst.m_NPC.FindWorker(eType);

        if(worker != null)
            return m_fNPCSkillHandleServeAmount[(int)worker.eGrade];

        return 0;
    }

    /// <summary>
    /// An int table, unlike its neighbours; grade value 2 gives -50.
    /// </summary>
    private static readonly int[] m_nNPCSkillRunCook    = {     -5,     -10,     -50,  -100,    -150 };
    static public int GetNpcSkillRunCook(E_NPC eType)
    {
        S_Worker worker = PFMgr.Inst.m_NPC.FindWorker(eType);

        if(worker != null)
            return m_nNPCSkillRunCook[(int)worker.eGrade];

        return 0;
    }

    /// <summary>
    /// Flat 2.0 for every grade.
    /// </summary>
    private static readonly float[] m_nNPCSkillRunServe = {    2.0f,     2.0f,     2.0f,    2.0f,      2.0f};
    static public float GetNpcSkillRunServe(E_NPC eType)
    {
        S_Worker worker = PFMgr.Inst.m_NPC.FindWorker(eType);

        if(worker != null)
            return m_nNPCSkillRunServe[(int)worker.eGrade];

        return 0;
    }

    /// <summary>
    /// Grows by -1 per grade step, from -1 to -5.
    /// </summary>
    private static readonly float[] m_nNPCSkillStrengthCook = {    -1.0f,     -2.0f,      -3.0f,   -4.0f,     -5.0f};
    static public float GetNpcSkillStrengthCook(E_NPC eType)
    {
        S_Worker worker = PFMgr.Inst.m_NPC.FindWorker(eType);

        if(worker != null)
            return m_nNPCSkillStrengthCook[(int)worker.eGrade];

        return 0;
    }

    /// <summary>
    /// Grade value 4 gives -20, twice the -10 of grade value 3.
    /// </summary>
    private static readonly float[] m_nNPCSkillTalkCook     = {    -1.0f,     -3.0f,     -5.0f,  -10.0f,   -20.0f};
    static public float GetNpcSkillTalkCook(E_NPC eType)
    {
        S_Worker worker = PFMgr.Inst.m_NPC.FindWorker(eType);

        if(worker != null)
            return m_nNPCSkillTalkCook[(int)worker.eGrade];

        return 0;
    }

    /// <summary>
    /// Flat 20 for every grade.
    /// </summary>
    private static readonly float[] m_nNPCSkillTalkServe    = {    20.0f,     20.0f,    20.0f,    20.0f,    20.0f};
    static public float GetNpcSkillTalkServe(E_NPC eType)
    {
        S_Worker worker = PFMgr.Inst.m_NPC.FindWorker(eType);

        if(worker != null)
            return m_nNPCSkillTalkServe[(int)worker.eGrade];

        return 0;
    }

    /// <summary>
    /// The cook and serve taste tables hold the same values, 3 to 15.
    /// </summary>
    private static readonly float[] m_nNPCSkillTasteCook    = {     3.0f,      5.0f,     7.0f,  10.0f,    15.0f};
    static public float GetNpcSkillTasteCook(E_NPC eType)
    {
        S_Worker worker = PFMgr.Inst.m_NPC.FindWorker(eType);

        if(worker != null)
            return m_nNPCSkillTasteCook[(int)worker.eGrade];

        return 0;
    }

    private static readonly float[] m_nNPCSkillTasteServe   = {     3.0f,      5.0f,     7.0f,   10.0f,   15.0f};
    static public float GetNpcSkillTasteServe(E_NPC eType)
    {
        S_Worker worker = PFMgr.Inst.m_NPC.FindWorker(eType);

        if(worker != null)
            return m_nNPCSkillTasteServe[(int)worker.eGrade];

        return 0;
    }

    private static readonly Vector2 m_ptDeadZone         = new Vector2(3,3);
    static public Vector2 GetTouchDeadZone()
    {
        // Vector2 is a struct, so callers receive a copy and cannot change the stored dead zone.
        return m_ptDeadZone;
    }

    public const float   m_fNPCSkillBrainCookAmount    = 0.8f;
    public const float   m_fNPCSkillBrainServeAmount   = 0.7f;	

    // UI POSITION
    static public Vector2 GetCloseButtonPos(bool IsMiniGameShow)
    {
        // Index 1 is picked while the minigame is shown, matching the order of the help button
        // table.
        return m_ptUICloseButton[IsMiniGameShow ? 1 : 0];
    }

    static public Vector2 GetHelpButtonPos(bool IsMiniGameShow)
    {
        return m_ptUIHelpButton[IsMiniGameShow ? 1 : 0];
    }

    static public float GetMaxZoom(float m_fInitOrthSize)
    {
        // The initial size cancels out, giving (520 + (map height + 1) * 64) / 2; a map height of
        // 16 gives (520 + 1088) / 2 = 804.
        return m_fInitOrthSize * ( (520.0f + (EVDAZOMap.Inst.size.y+1.0f) * PFConfig.m_ptTileSize.y) / (m_fInitOrthSize*2.0f) );
    }
}
