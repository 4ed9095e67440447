/*
 * Settings for five minigames, one struct each, holding a level, a time, game-specific goals and
 * reward amounts. Every amount and rate is kept in a SIXValueCrypt and read back through a
 * matching int property such as nMoney or nCashRate, so callers get plain ints while the stored
 * values stay wrapped. S_MGGetItem differs from the rest by having no nRewardID and adding a regen
 * time and an atlas name.
 */
using UnityEngine;


#region S_MGCrazyHit
/* 미니게임 - 광란의 망치*/
public struct S_MGCrazyHit
{
	/// <summary>
	/// All five structs open with nLv and fTime; the other fields after them differ by game.
	/// </summary>
	public int			nLv;
	public float 		fTime;
	public int			nRewardID;
	
	public int			nGoalCount;	// 골까지 들어가야할 두더지 숫자
	public int[]		nGoal;		// 두더지 최대 출생횟수 : [0] - 기본 [1~4] - 아이템 착용
	/// <summary>
	/// Must equal the sum of nGoal[0] to nGoal[4], so nGoal needs five entries; e.g. goals 10, 2,
	/// 2, 2, 2 give 18. Nothing in the struct computes it, so it has to be filled in alongside
	/// nGoal.
	/// </summary>
	public int 			nMaxGoal ;	// nGoal[0]+nGoal[1]+nGoal[2]+nGoal[3]+nGoal[4]
	/// <summary>
	/// Flat reward amounts; the vcRate fields below hold the matching rates, each paired with an
	/// accessor in the same order.
	/// </summary>
	public SIXValueCrypt vcMoney;
	public SIXValueCrypt vcAP;
	public SIXValueCrypt vcSocial;
	public SIXValueCrypt vcCash;
	public SIXValueCrypt vcRateMoney;
	public SIXValueCrypt vcRateAP;
	public SIXValueCrypt vcRateSocial;
	public SIXValueCrypt vcRateCash;
    /// <summary>
    /// These accessors are read-only, so changing an amount means assigning a new SIXValueCrypt to
    /// the matching vc field.
    /// </summary>
    public int nMoney { get { return vcMoney.value; } }
    public int nAP { get { return vcAP.value; } }
    public int nSocial { get { return vcSocial.value; } }
    public int nCash { get { return vcCash.value; } }
    public int nMoneyRate { get { return vcRateMoney.value; } }
    public int nAPRate { get { return vcRateAP.value; } }
    public int nSocialRate { get { return vcRateSocial.value; } }
    public int nCashRate { get { return vcRateCash.value; } }
}
#endregion

#region S_MGGasStove
/* 미니게임 - 가스레인지*/
public struct S_MGGasStove
{
	public int 			nLv;
	public float 		fTime;
	public int			nRewardID;
	public int			nAnswerCount;	// 을 완료하기 위해 맞춰야하는 갯수
	public int 			nTouchCount;	// 버튼을 누르는 검증 갯수
	public float		fSpeed;		// 줄어드는 Gauge 량
	/// <summary>
	/// Same eight wrapped amounts and rates as S_MGCrazyHit, with the same read-only int accessors
	/// below.
	/// </summary>
	public SIXValueCrypt vcMoney;
	public SIXValueCrypt vcAP;
	public SIXValueCrypt vcSocial;
	public SIXValueCrypt vcCash;
	public SIXValueCrypt vcRateMoney;
	public SIXValueCrypt vcRateAP;
	public SIXValueCrypt vcRateSocial;
	public SIXValueCrypt vcRateCash;
    public int nMoney { get { return vcMoney.value; } }
    public int nAP { get { return vcAP.value; } }
    public int nSocial { get { return vcSocial.value; } }
    public int nCash { get { return vcCash.value; } }
    public int nMoneyRate { get { return vcRateMoney.value; } }
    public int nAPRate { get { return vcRateAP.value; } }
    public int nSocialRate { get { return vcRateSocial.value; } }
    public int nCashRate { get { return vcRateCash.value; } }
}
#endregion

#region S_MGDough
/* 미니게임 - 반죽상자*/
public struct S_MGDough
{
	public int			nLv;
	public float		fTime;
	public int			nRewardID;
	/// <summary>
	/// fAcc and fSpeed are plain floats, read directly without the unwrapping the reward fields
	/// need.
	/// </summary>
	public float 		fAcc;
	public float 		fSpeed;
	public int			nComplete;
	/// <summary>
	/// Reward amounts and rates follow the same layout as the other minigames, read through the
	/// accessors below.
	/// </summary>
	public SIXValueCrypt vcMoney;
	public SIXValueCrypt vcAP;
	public SIXValueCrypt vcSocial;
	public SIXValueCrypt vcCash;
	public SIXValueCrypt vcRateMoney;
	public SIXValueCrypt vcRateAP;
	public SIXValueCrypt vcRateSocial;
	public SIXValueCrypt vcRateCash;
    public int nMoney { get { return vcMoney.value; } }
    public int nAP { get { return vcAP.value; } }
    public int nSocial { get { return vcSocial.value; } }
    public int nCash { get { return vcCash.value; } }
    public int nMoneyRate { get { return vcRateMoney.value; } }
    public int nAPRate { get { return vcRateAP.value; } }
    public int nSocialRate { get { return vcRateSocial.value; } }
    public int nCashRate { get { return vcRateCash.value; } }
}
#endregion

#region S_MGMemory
/* 미니게임 - 냉장고*/
public struct S_MGMemory
{
	public int 			nLv;
	public float 		fTime;		// 제한시간
	public int			nRewardID;
	public int			nAnswerCount;	// 지워야 하는 Row의 갯수
	/// <summary>
	/// Same wrapped amounts and rates as the other minigames, paired with matching read-only
	/// accessors.
	/// </summary>
	public SIXValueCrypt vcMoney;
	public SIXValueCrypt vcAP;
	public SIXValueCrypt vcSocial;
	public SIXValueCrypt vcCash;
	public SIXValueCrypt vcRateMoney;
	public SIXValueCrypt vcRateAP;
	public SIXValueCrypt vcRateSocial;
	public SIXValueCrypt vcRateCash;
    public int nMoney { get { return vcMoney.value; } }
    public int nAP { get { return vcAP.value; } }
    public int nSocial { get { return vcSocial.value; } }
    public int nCash { get { return vcCash.value; } }
    public int nMoneyRate { get { return vcRateMoney.value; } }
    public int nAPRate { get { return vcRateAP.value; } }
    public int nSocialRate { get { return vcRateSocial.value; } }
    public int nCashRate { get { return vcRateCash.value; } }
}
#endregion

#region S_MGGetItem
/* 미니게임 - 분위기 */
public struct S_MGGetItem
{
	public int 			nLv;
	public float 		fTime;
	/// <summary>
	/// This struct has no nRewardID; fRegenTime and szAtlas sit where the others keep game-specific
	/// counts.
	/// </summary>
	public float		fRegenTime;
	public int			nComplete;		// 완료하기 위해 반짝이를 소모해서 구해야 할 갯수
	public string		szAtlas;
	public float 		fSpeed;
	/// <summary>
	/// Wrapped amounts and rates follow the shared layout, with the same read-only accessors.
	/// </summary>
	public SIXValueCrypt vcMoney;
	public SIXValueCrypt vcAP;
	public SIXValueCrypt vcSocial;
	public SIXValueCrypt vcCash;
	public SIXValueCrypt vcRateMoney;
	public SIXValueCrypt vcRateAP;
	public SIXValueCrypt vcRateSocial;
	public SIXValueCrypt vcRateCash;
    public int nMoney { get { return vcMoney.value; } }
    public int nAP { get { return vcAP.value; } }
    public int nSocial { get { return vcSocial.value; } }
    public int nCash { get { return vcCash.value; } }
    public int nMoneyRate { get { return vcRateMoney.value; } }
    public int nAPRate { get { return vcRateAP.value; } }
    public int nSocialRate { get { return vcRateSocial.value; } }
    public int nCashRate { get { return vcRateCash.value; } }
}
#endregion
