/*
 * Runs one mini-game session at a time: it picks a random unlocked game, opens that game's dialog
 * behind a ready screen, records the outcome for quests and pays out one randomly chosen reward.
 * Callers go through IsShowMiniGame first, which caches the game, food type, target and interior
 * flag. ShowMiniGame then reads that cache, resets session state through _Init and sets m_IsPlay.
 * Outcomes arrive through SetResult and SetReward, after which CheckCloseMiniGame or ShowReward
 * pays the reward and CloseMiniGame hides every mini-game dialog plus the food dialog chosen by
 * m_eFoodType.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class PFMgrMiniGame
{
	// 수행되기전 전에 데이터.	
	private EVDAZOLayerImage				m_objTarget				= null;
	/// <summary>
	/// SetReward sets these eight values and ShowReward reads them; the first four are amounts, and
	/// the Rate ones are weights compared against a roll of 0 to 99.
	/// </summary>
	private SIXValueCrypt				m_vcMoney				= null;
	private SIXValueCrypt				m_vcAP					= null;
	private SIXValueCrypt				m_vcSocial				= null;
	private SIXValueCrypt				m_vcCash				= null;
	private SIXValueCrypt				m_vcRateMoney			= null;
	private SIXValueCrypt				m_vcRateAP				= null;
	private SIXValueCrypt				m_vcRateSocial			= null;
	private SIXValueCrypt				m_vcRateCash			= null;
	
    /// <summary>
    /// SetReward sets this and ShowReward clears it, so each SetReward pays out at most once.
    /// </summary>
    private bool                        m_IsSuccess             = false;
    private bool                        m_IsPlay                = false;
    /// <summary>
    /// Makes SetResult accept only the first outcome of a session; only _Init clears it.
    /// </summary>
    private bool                        m_IsResult              = false;
	/// <summary>
	/// True when the session started with E_FOOD_TOTAL; it suppresses quest updates and forces
	/// level 1.
	/// </summary>
	private bool						m_IsTutorial			= false;
	/// <summary>
	/// Both SetResult and CheckCloseMiniGame can report success, and this flag keeps the success
	/// quest counters from being bumped twice.
	/// </summary>
	private bool						m_IsEnd					= false;
    private List<E_MiniGame>            m_listMiniGame          = new List<E_MiniGame>();

    /// <summary>
    /// These four fields hold IsShowMiniGame's arguments for the following ShowMiniGame call; Total
    /// means no game.
    /// </summary>
    private E_MiniGame                  m_eOldType              = E_MiniGame.Total;
    private E_FOOD_TYPE                 m_eOldFoodType          = E_FOOD_TYPE.E_FOOD_TOTAL;
    private EVDAZOLayerImage             m_objOldTarget          = null;
    private bool                        m_IsOldInterior         = false;
	
	/// <summary>
	/// Decides which food dialog CloseMiniGame hides; _Init does not reset it.
	/// </summary>
	private E_FOOD_TYPE					m_eFoodType				= E_FOOD_TYPE.E_FOOD_TOTAL;
	
	/// <summary>
	/// Reused buffer for the three cumulative thresholds built in ShowReward.
	/// </summary>
	private int[]						m_nRateTemp				= new int[3];
	
	// ===========================================================================
	// Public
	// ===========================================================================
	
	public bool play { get { return m_IsPlay; } }
	
	public void Destroy()
	{
		m_listMiniGame.Clear();
	}
	
    /// <summary>
    /// Collects every mini-game whose achievement is found and rewarded, then picks one at random.
    /// </summary>
    public E_MiniGame GetRandomMiniGame()
    {
        m_listMiniGame.Clear();
        // While the tutorial plays, the list stays empty, so Total is returned.
        if( false == PFMgr.Inst.m_Tutorial.play )
        {
	        foreach( S_MiniGameXml xmlMiniGame in PFXmlMgr.Inst.m_xmlMiniGame.listData )
	        {
		        S_Achievement dataAch = PFMgr.Inst.m_Achievement.Find( xmlMiniGame.nAchievementID );
		        if ( null != dataAch && dataAch.IsReward )
		        {
			        m_listMiniGame.Add(xmlMiniGame.eType);
		        }
	        }
		}

        // Total is the "no game" value, and IsShowMiniGame answers false for it.
        if( 0 >= m_listMiniGame.Count )
        { 
            return E_MiniGame.Total; 
        }
        
        // The int Range excludes its upper bound, giving an index from 0 to Count-1; an eType
        // listed twice would be twice as likely.
        return m_listMiniGame[UnityEngine.Random.Range(0, m_listMiniGame.Count)];
    }
	
    /// <summary>
    /// The cache is written before any check, so even a false answer replaces what ShowMiniGame
    /// will use next; play is refused while a game is running or the option disables mini-games.
    /// </summary>
    public bool IsShowMiniGame( E_MiniGame eType, E_FOOD_TYPE eFoodType, EVDAZOLayerImage objTarget, bool IsInterior )
    {
        m_eOldType              = eType;
        m_eOldFoodType          = eFoodType;
        m_objOldTarget          = objTarget;
        m_IsOldInterior         = IsInterior;

        if( m_IsPlay || false == PFUIDataMgr.dlgOption.enableMinigame ) { return false; }
        if( E_MiniGame.Total != eType ) { return true; }

        return false;
    }

	public bool ShowMiniGame( bool IsNormal = true ) 
	{
        E_MiniGame          eType           = m_eOldType;
        E_FOOD_TYPE         eFoodType       = m_eOldFoodType;
        EVDAZOLayerImage     objTarget       = m_objOldTarget;
        bool                IsInterior      = m_IsOldInterior;
        // _Init nulls m_objTarget, so the target must be assigned after it.
        _Init();
        
		m_objTarget = objTarget;

   		if ( E_MiniGame.Total != eType )
		{
			m_eFoodType = eFoodType;
			m_IsTutorial = E_FOOD_TYPE.E_FOOD_TOTAL == m_eFoodType ? true : false;
			if ( m_IsTutorial )
			{
				IsNormal = true;
			}
			else
			{
				PFMgr.Inst.m_Quest.Update( E_Log.MinigamePlayCount, 0, 1 );
			}
			PFSoundMgr.Inst.Play("19");
			
			PFUIDataMgr.dlgMGReady.type = eType;
			// Each case sets the screen effect, shows the game dialog, initialises it at level 1
			// (normal) or 2, and makes the ready dialog target it; a type without a case still
			// marks play and returns true.
			switch( PFUIDataMgr.dlgMGReady.type )
			{
            case E_MiniGame.GetItem:
                PFUIDataMgr.dlgMGGetItem.screeneffect = m_IsTutorial;
                PFUIDataMgr.dlgMGGetItem.ShowWindow( true );
                PFUIDataMgr.dlgMGGetItem.Init( IsNormal ? 1 : 2 );
                PFUIDataMgr.dlgMGReady.target = PFUIDataMgr.dlgMGGetItem.gameObject;
                PFUIDataMgr.dlgMGReady.ShowWindow( true );
                break;
			case E_MiniGame.Memory:
                PFUIDataMgr.dlgMGMemory.screeneffect = m_IsTutorial;
                PFUIDataMgr.dlgMGMemory.ShowWindow( true );
                PFUIDataMgr.dlgMGMemory.Init( IsNormal ? 1 : 2 ); 
                PFUIDataMgr.dlgMGReady.target = PFUIDataMgr.dlgMGMemory.gameObject;
                PFUIDataMgr.dlgMGReady.ShowWindow( true );
				break;
            case E_MiniGame.Dough:
                PFUIDataMgr.dlgMGSlice.screeneffect = m_IsTutorial;
                PFUIDataMgr.dlgMGSlice.ShowWindow( true );
                PFUIDataMgr.dlgMGSlice.Init( IsNormal ? 1 : 2 ); 
                PFUIDataMgr.dlgMGReady.target = PFUIDataMgr.dlgMGSlice.gameObject;
                PFUIDataMgr.dlgMGReady.ShowWindow( true );
                break;
            case E_MiniGame.GasStove:
                PFUIDataMgr.dlgMGTiming.screeneffect = m_IsTutorial;
                PFUIDataMgr.dlgMGTiming.ShowWindow( true );
                PFUIDataMgr.dlgMGTiming.Init( IsNormal ? 1 : 2 );
                PFUIDataMgr.dlgMGReady.target = PFUIDataMgr.dlgMGTiming.gameObject;
                PFUIDataMgr.dlgMGReady.ShowWindow( true );
                break;
            case E_MiniGame.CrazyHit:
                PFUIDataMgr.dlgMGTouch.screeneffect = m_IsTutorial;
                PFUIDataMgr.dlgMGTouch.ShowWindow( true );
                PFUIDataMgr.dlgMGTouch.Init( IsNormal ? 1 : 2 );
                PFUIDataMgr.dlgMGReady.target = PFUIDataMgr.dlgMGTouch.gameObject;
                PFUIDataMgr.dlgMGReady.ShowWindow( true );
				break;
			}
			
			m_IsPlay = true;
			return true;
		}
		else
		{
			// Clearing the food type here means a later CloseMiniGame hides no food dialog from an
			// earlier session.
			m_eFoodType = E_FOOD_TYPE.E_FOOD_TOTAL;
		}
		return false;
	}
	
	public void CloseMiniGame()
	{
		m_IsPlay = false;

		PFSoundMgr.Inst.Stop("44");
	    // Each check tests the m_ field for null before reading activeSelf through the property,
	    // and only hides dialogs that are active.
	    if (null != PFUIDataMgr.m_dlgMGReady && PFUIDataMgr.dlgMGReady.gameObject.activeSelf) { PFUIDataMgr.dlgMGReady.ShowWindow(false); }
		if (null != PFUIDataMgr.m_dlgMGGetItem && PFUIDataMgr.dlgMGGetItem.gameObject.activeSelf) { PFUIDataMgr.dlgMGGetItem.ShowWindow(false); }
		if (null != PFUIDataMgr.m_dlgMGMemory && PFUIDataMgr.dlgMGMemory.gameObject.activeSelf) { PFUIDataMgr.dlgMGMemory.ShowWindow(false); }
		if (null != PFUIDataMgr.m_dlgMGSlice && PFUIDataMgr.dlgMGSlice.gameObject.activeSelf) { PFUIDataMgr.dlgMGSlice.ShowWindow(false); }
		if (null != PFUIDataMgr.m_dlgMGTiming && PFUIDataMgr.dlgMGTiming.gameObject.activeSelf) { PFUIDataMgr.dlgMGTiming.ShowWindow(false); }
        if (null != PFUIDataMgr.m_dlgMGTouch && PFUIDataMgr.dlgMGTouch.gameObject.activeSelf) { PFUIDataMgr.dlgMGTouch.ShowWindow(false); }
		if (null != PFUIDataMgr.m_dlgMGSuccess && PFUIDataMgr.dlgMGSuccess.gameObject.activeSelf) { PFUIDataMgr.dlgMGSuccess.ShowWindow(false); }
		if (null != PFUIDataMgr.m_dlgMGFailed && PFUIDataMgr.dlgMGFailed.gameObject.activeSelf) { PFUIDataMgr.dlgMGFailed.ShowWindow(false); }

		// E_FOOD_TOTAL and any unlisted type match no case, so no food dialog is closed.
		switch( m_eFoodType )
		{
		case E_FOOD_TYPE.E_FOOD_PIZZA:
		case E_FOOD_TYPE.E_FOOD_PASTA :
			PFUIDataMgr.FindDlgMainFood( (int)m_eFoodType ).ShowWindow( false );
			break;
		case E_FOOD_TYPE.E_FOOD_DOUGH :
		case E_FOOD_TYPE.E_FOOD_SOURCE :
		case E_FOOD_TYPE.E_FOOD_MEAT :
		case E_FOOD_TYPE.E_FOOD_CHEESE :
			PFUIDataMgr.FindDlgInstantFood( (int)m_eFoodType ).ShowWindow( false );
			break;
		}
	}
	
	/// <summary>
	/// Shows the success or failed dialog and updates quests; later calls in the same session are
	/// ignored.
	/// </summary>
	public void SetResult( E_MiniGame eType, bool IsSuccess )
	{
		if ( m_IsResult )
		{
			return;
		}
		if ( IsSuccess ) 
		{
			PFUIDataMgr.dlgMGSuccess.ShowWindow( true );
			if ( false == m_IsTutorial && false == m_IsEnd )
			{
				PFMgr.Inst.m_Quest.Update( E_Log.MiniGameSuccess, (int)eType, 1 );
				// Alongside the per-type update, a second MiniGameSuccess update is sent with the
				// fixed id 5.
				PFMgr.Inst.m_Quest.Update( E_Log.MiniGameSuccess, 5, 1 );
				m_IsEnd = true;
			}
		}
		else 
		{
			PFUIDataMgr.dlgMGFailed.ShowWindow( true );
			if ( false == m_IsTutorial )
			{
				PFMgr.Inst.m_Quest.Update( E_Log.MiniGameFailed, (int)eType, 1 );
			}
		}
		m_IsResult = true;
	}
	
	/// <summary>
	/// Stores the references for ShowReward and marks the session as rewardable.
	/// </summary>
	public void SetReward( SIXValueCrypt	vcMoney, 
   							 SIXValueCrypt 	vcAP, 
							 SIXValueCrypt 	vcSocial, 
							 SIXValueCrypt 	vcCash, 
							 SIXValueCrypt	vcRateMoney, 
							 SIXValueCrypt 	vcRateAP, 
							 SIXValueCrypt 	vcRateSocial,
							 SIXValueCrypt 	vcRateCash )
	{
		m_vcMoney 	 	= vcMoney;
		m_vcAP 			= vcAP;
		m_vcSocial 		= vcSocial;
		m_vcCash 		= vcCash;
		m_vcRateMoney 	= vcRateMoney;
		m_vcRateAP 		= vcRateAP;
		m_vcRateSocial 	= vcRateSocial;
		m_vcRateCash 	= vcRateCash;
		
		m_IsSuccess = true;
	}
	
	public void ShowReward()
	{
		if ( m_IsSuccess )
		{
			// If any value is null, nothing is granted, but the flag is still cleared and the game
			// closed.
			if ( null != m_vcMoney && null != m_vcAP && null != m_vcSocial && null != m_vcCash && 
				 null != m_vcRateMoney && null != m_vcRateAP && null != m_vcRateSocial && null != m_vcRateCash  )
			{
				int 	nRate		= UnityEngine.Random.Range(0, 100);
				int 	nRateIndex	= 0;
				
				// Thresholds are cumulative: with rates Money 40, AP 30 and Social 20 they are 40,
				// 70 and 90, and cash takes whatever remains up to 100.
				m_nRateTemp[0]			= m_vcRateMoney.value;
				m_nRateTemp[1]			= m_nRateTemp[0] + m_vcRateAP.value;
				m_nRateTemp[2]			= m_nRateTemp[1] + m_vcRateSocial.value;
				
				// The scan starts at the highest threshold: a roll of 75 meets 70 and gives index
				// 2 (social), a roll of 95 gives 3 (cash), and a roll of 10 meets none and stays 0
				// (money).
				for( int i = m_nRateTemp.Length - 1; 0 <= i; --i )
				{
					if ( nRate >= m_nRateTemp[i] )
					{
						nRateIndex			= i + 1;
						break;
					}
				}
				
				int nTotal = 0;
				switch( nRateIndex )
				{
				case 0:
					nTotal = m_vcMoney.value;
					while( 0 < nTotal )
					{
						// Money is granted in chunks of 10 with the remainder last, so 25 is paid
						// as 10, 10, 5.
						int nCalc = nTotal - 10;
						if( 0 > nCalc ) { nCalc = 10 + nCalc; }
						else { nCalc = 10; }
						PFMgr.Inst.m_User.UpdateMoney( nCalc, m_objTarget, null, EVDAZOCamera.current );
						nTotal -= nCalc;
					}
	                // The server is sent the new money total along with the amount granted.
	                PFWebSendChar.MiniGameMoney( PFMgr.Inst.m_User.money, m_vcMoney.value );
					break;
				case 1:
					for( int i = 0; i < m_vcAP.value; ++i ) 
					{ 
						// AP is granted one unit per call, m_vcAP.value times.
						PFMgr.Inst.m_User.UpdateAP( 1, m_objTarget, null, EVDAZOCamera.current, false ); 
					}
	                PFWebSendChar.ActionPoint( PFMgr.Inst.m_User.ap, 0, m_vcAP.value );
					break;
				case 2:
					nTotal = m_vcSocial.value;
					while( 0 < nTotal )
					{
						// Social points are granted in chunks of 2, so 5 is paid as 2, 2, 1.
						int nCalc = nTotal - 2;
						if( 0 > nCalc ) { nCalc = 2 + nCalc; }
						else { nCalc = 2; }
						PFMgr.Inst.m_User.UpdateSP( nCalc, m_objTarget, null, EVDAZOCamera.current  );
						nTotal -= nCalc;
					}
	                PFWebSendChar.SocialPoint( PFMgr.Inst.m_User.sp, m_vcSocial.value );
					break;
				case 3:
					for( int i = 0; i < m_vcCash.value; ++i ) 
					{ 
						// Cash is granted one unit per call, and afterwards both money and cash
						// totals are sent.
						PFMgr.Inst.m_User.UpdateCash( 1, m_objTarget, null, EVDAZOCamera.current  ); 
					}
	                PFWebSendChar.UpdateMoney( PFMgr.Inst.m_User.money, PFMgr.Inst.m_User.cash, 0, m_vcCash.value, 0, 0 );
					break;
				}
			}
			m_IsSuccess = false;
		}
		CloseMiniGame();
	}
	
	/// <summary>
	/// Hides the failed dialog; if the success dialog is showing, it pays the reward and counts
	/// success quests unless that was already done.
	/// </summary>
	public void CheckCloseMiniGame()
	{
		// 실패
		if ( null != PFUIDataMgr.m_dlgMGFailed && PFUIDataMgr.dlgMGFailed.gameObject.activeSelf )
		{
			PFUIDataMgr.dlgMGFailed.ShowWindow( false );
		}
		// 성공
		if ( null != PFUIDataMgr.m_dlgMGSuccess && PFUIDataMgr.dlgMGSuccess.gameObject.activeSelf )
		{
			PFUIDataMgr.dlgMGSuccess.ShowWindow( false );
			ShowReward();
			
			if ( false == m_IsTutorial && false == m_IsEnd )
			{
				// The same guard as in SetResult, so success is counted once whichever path
				// reports it first.
				PFMgr.Inst.m_Quest.Update( E_Log.MiniGameSuccess, (int)PFUIDataMgr.dlgMGReady.type, 1 );
				PFMgr.Inst.m_Quest.Update( E_Log.MiniGameSuccess, 5, 1 );
				m_IsEnd = true;
			}
		}
		
		CloseMiniGame();
	}
	
	/// <summary>
	/// Starts the tutorial panel for the given game by setting isPlay and showing its uiShow; any
	/// other type does nothing.
	/// </summary>
	public void ShowMGTutorial( E_MiniGame eType )
	{
		switch( eType )
		{
		case E_MiniGame.CrazyHit:
			PFUIDataMgr.dlgMGTutorialTouch.isPlay = true;
			PFUIDataMgr.dlgMGTutorialTouch.uiShow.show = true;
			break;
                    
        case E_MiniGame.Dough:
			PFUIDataMgr.dlgMGTutorialDough.isPlay = true;
			PFUIDataMgr.dlgMGTutorialDough.uiShow.show = true;
			break;
                    
        case E_MiniGame.GasStove:
			PFUIDataMgr.dlgMGTutorialGas.isPlay = true;
			PFUIDataMgr.dlgMGTutorialGas.uiShow.show = true;
			break;
                    
        case E_MiniGame.GetItem:
			PFUIDataMgr.dlgMGTutorialGetItem.isPlay = true;
			PFUIDataMgr.dlgMGTutorialGetItem.uiShow.show = true;
			break;
                    
        case E_MiniGame.Memory:
			PFUIDataMgr.dlgMGTutorialMemory.isPlay = true;
			PFUIDataMgr.dlgMGTutorialMemory.uiShow.show = true;
			break;
		}
	}
	
	// ===========================================================================
	private void _Init()
	{
		// Clears session flags, the target and reward values, but leaves the cached m_eOld fields,
		// m_eFoodType and the game list untouched.
		m_objTarget				= null;
		m_IsSuccess           	= false;
		m_IsPlay              	= false;
		m_IsResult            	= false;
		m_IsTutorial			= false;
		m_IsEnd					= false;
		m_vcMoney				= null;
		m_vcAP					= null;
		m_vcSocial				= null;
		m_vcCash				= null;
		m_vcRateMoney			= null;
		m_vcRateAP				= null;
		m_vcRateSocial			= null;
		m_vcRateCash			= null;
	}
}
