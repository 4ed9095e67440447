/*
 * Drives a cooking station: once a second while enabled, Update re-reads the station's record by
 * id, compares its finish time with the current time and sets state to Ready, Cooking, End or
 * Decay. The state setter turns that into a sprite motion and into icon, alpha and flag values on
 * a lazily created progress dialog, with separate rules under a friend index. A cooking sprite
 * with at least four motions sometimes plays an alternate motion. OnDestroy removes the dialog,
 * and clicks go to an unlock popup or the dialog.
 */
using UnityEngine;

/// <summary>
/// 조리 오브젝트 스크립트
/// </summary>
[AddComponentMenu("PizzaHolic/Object/Instant")]
public class PFObjectInstant : PFObjectBase 
{
    private EVDAZOLayerSprite    m_sprite      = null;             // 이미지

    private EVDAZOLayerSprite    m_spriteEff   = null;           // Effect 이미지
    
    /// <summary>
    /// Starts at Total so the first real state assigned always differs and is applied.
    /// </summary>
    private E_INSTANT_STATE     m_eState      = E_INSTANT_STATE.Total;  // 상태
    
    private S_Instant           m_stInstant   = null;

    private PFDlgInstantState   m_dlgInstantState = null;
                                            
    /// <summary>
    /// Starts at one second so the first enabled frame refreshes at once.
    /// </summary>
    private float               m_fUpdateTime = 1.0f;

    private float               m_fTimeMotionEx = 0.0f;

    /// <summary>
    /// While set, a finished food is kept at End instead of decaying.
    /// </summary>
    private bool                m_IsPause     = false;

    #region Property
    /// <summary>
    /// 활성화 여부
    /// </summary>
    public override bool isEnable
    {
        set
        {
            int nEnable = value ? 1 : 0;

            // Acts only when the sprite exists and the value changes; reading effect below creates
            // the sparkle object if missing before hiding it.
            if( null != sprite && m_nEnable != nEnable )
            {
                m_nEnable = nEnable;

                if( true == value )
                {
                    m_sprite.selMotion = (int)E_INSTANT_MOTION.Idle;
                }
                else
                {
                    m_sprite.selMotion = (int)E_INSTANT_MOTION.Locked;
                }

                if( null != effect )
                {
                    effect.gameObject.SetActive( false );
                }
            }
        }
        get
        {
            return ( m_nEnable == 1 ) ? true : false;
        }
    }

    /// <summary>
    /// 일시 정지
    /// </summary>
    public bool pause
    {
        set
        {
            m_IsPause = value;
        }
    }

    /// <summary>
    /// 상태
    /// </summary>
    public E_INSTANT_STATE state
    {
        set
        {
            if( m_eState != value )
            {
                m_eState = value;

                // A friend index other than "0" takes the friend branch: a theme friend's station
                // always shows the cooking motion with no icon; for other friends Cooking, End and
                // Decay show the food icon, Ready leaves sprite and icon as they were, and no
                // sparkle or alarm is touched.
                if( "0" != PFMgr.Inst.m_Friend.index )
                {
                    if( true == PFMgr.Inst.m_Friend.IsThemeFriend( PFMgr.Inst.m_Friend.index ) )
                    {
                        m_sprite.selMotion              = (int)E_INSTANT_MOTION.Cooking;
                        dlgInstantState.icon            = null;
                        dlgInstantState.decay           = false;
                        dlgInstantState.ready           = false;

                    }
                    else
                    {
                        switch( value )
                        {
                            case E_INSTANT_STATE.Cooking:
                            {
                                m_sprite.selMotion              = (int)E_INSTANT_MOTION.Cooking;
                                dlgInstantState.icon            = m_stInstant.nFoodID.ToString();
                                dlgInstantState.decay           = false;
                                dlgInstantState.ready           = false;

                                break;
                            }
                            case E_INSTANT_STATE.End:
                            {
                                m_sprite.selMotion              = (int)E_INSTANT_MOTION.Idle;
                                dlgInstantState.icon            = m_stInstant.nFoodID.ToString();
                                dlgInstantState.decay           = false;
                                dlgInstantState.ready           = false;

                                break;
                            }
                            case E_INSTANT_STATE.Decay:
                            {
                                m_sprite.selMotion              = (int)E_INSTANT_MOTION.Idle;
                                dlgInstantState.icon            = m_stInstant.nFoodID.ToString();
                                dlgInstantState.iconAlpha       = 128;
                                dlgInstantState.decay           = true;
                                dlgInstantState.ready           = false;

                                break;
                            }
                        }
                    }
                }
                else
                {
                    // With friend index "0" the sparkle is hidden first and only End may turn it
                    // back on.
                    if( null != effect )
                    {
                        effect.gameObject.SetActive( false );
                    }

                    switch( value )
                    {
                        case E_INSTANT_STATE.Ready:
                        {
                            m_sprite.selMotion              = (int)E_INSTANT_MOTION.Idle;
                            dlgInstantState.icon            = null;
                            dlgInstantState.decay           = false;
                            dlgInstantState.ready           = true;

                            break;
                        }
                        case E_INSTANT_STATE.Cooking:
                        {
                            m_sprite.selMotion              = (int)E_INSTANT_MOTION.Cooking;
                            dlgInstantState.decay           = false;
                            dlgInstantState.ready           = false;
                            dlgInstantState.gameObject.SetActive( false );

                            break;
                        }
                        case E_INSTANT_STATE.End:
                        {
                            m_sprite.selMotion              = (int)E_INSTANT_MOTION.Idle;
                            dlgInstantState.icon            = m_stInstant.nFoodID.ToString();
                            // End shows the icon fully opaque and passes the food image to the
                            // main UI alarm; the sparkle shows only while the SaveDecayFood item
                            // is held.
                            dlgInstantState.iconAlpha       = 255;
                            dlgInstantState.decay           = false;
                            dlgInstantState.ready           = false;
                            PFUIDataMgr.dlgMainUI.alarmimgname = m_stInstant.stFoodXml.szImage;
                       
                            if( null != effect )
                            {
                                effect.gameObject.SetActive( ( E_ItemPeriod_State.HaveItem == PFMgr.Inst.m_ItemPeirod.IsHaveItem( E_ITEM_USE.SaveDecayFood ) ) ? true : false );
                            }

                            break;
                        }
                        case E_INSTANT_STATE.Decay:
                        {
                            m_sprite.selMotion              = (int)E_INSTANT_MOTION.Idle;
                            dlgInstantState.icon            = m_stInstant.nFoodID.ToString();
                            // Decay shows the icon at half alpha, 128 of 255, and sets the decay
                            // flag.
                            dlgInstantState.iconAlpha       = 128;
                            dlgInstantState.decay           = true;
                            dlgInstantState.ready           = false;

                            break;
                        }
                    }
                }

                // Set after the switch in every case, falling back to "0" when there is no record.
                dlgInstantState.friendIndex = ( null != m_stInstant ) ? m_stInstant.strFriendIndex : "0";
            }
        }
        get
        {
            return m_eState;
        }
    }

    public S_Instant data
    {
        get
        {
            return m_stInstant;
        }
    }

    /// <summary>
    /// 스프라이트
    /// </summary>
    public EVDAZOLayerSprite sprite
    {
        get
        {
            if( null == m_sprite )
            {
                // Taken from the object's own component; dlgInstantState reads m_sprite directly,
                // so this getter must have run first.
                m_sprite = base.gameObject.GetComponent< EVDAZOLayerSprite >();
            }

            return m_sprite;
        }
    }
    
    /// <summary>
    /// Effect 스프라이트
    /// </summary>
    public EVDAZOLayerSprite effect
    {
        get
        {
            if( null == m_spriteEff )
            {
                // Builds the sparkle child on first use with one save-effect motion, the sprite's
                // pivot offset and one depth above it so it draws on top.
                GameObject goEff        = new GameObject();
                goEff.name = m_dwID.ToString() + "_Effect";
                goEff.transform.parent  = this.transform;
                    
                m_spriteEff = goEff.AddComponent< EVDAZOLayerSprite >();
                m_spriteEff.motions     = new EVDAZOMotion[1];
                m_spriteEff.motions[0]  = PFResource.FindMotion( "MotionSaveEff" );
                m_spriteEff.atlas       = PFResource.FindAtlas( "A_Object" );
                m_spriteEff.formatName  = "Sparkle00";
                m_spriteEff.directCount = 1;
                m_spriteEff.pivot       = EVDAZOLayerWidget.E_PIVOT.Custom;
                m_spriteEff.pivotOffset = sprite.pivotOffset;
                m_spriteEff.depth       = sprite.depth + 1;

                goEff.transform.localPosition = Vector3.zero;
            }

            return m_spriteEff;
        }
    }

    /// <summary>
    /// Progress 다이얼로그
    /// </summary>
    public PFDlgInstantState dlgInstantState
    {
        get
        {
            if( null == m_dlgInstantState )
            {
                // If the UI manager returns no object the getter returns null and tries again on
                // the next read.
                GameObject go = QUADELORMgr.Inst.AddDlgItem( PFResource.FindUI( "DlgInstantState" ), "DlgInstantState_" + m_dwID.ToString() );

                if( null != go )
                {
                    m_dlgInstantState           = go.GetComponent<PFDlgInstantState>();
                    m_dlgInstantState.target    = m_sprite.gameObject;

                    QUADELORBase dlgBase           = go.GetComponent<QUADELORBase>();
                    Vector2 vTilePos            = EVDAZOIsoMetric.GetPixel2Sel( PFConfig.m_ptTileSize, m_sprite.cachedTransform.position );

                    // Depth is the sprite's isometric tile x plus y, so tile (3, 5) gives depth 8.
                    dlgBase.depth = (int)( vTilePos.x + vTilePos.y );
                }
            }

            return m_dlgInstantState;
        }
    }

    public bool update
    {
        set
        {
            if( false != value )
            {
                m_fUpdateTime = 1.0f;
            }
        }
    }

    public int totalSec
    {
        get
        {
            // Seconds left until the finish time from the last refresh, truncated toward zero,
            // e.g. 90.7 gives 90, and negative once cooking is over.
            return (int)m_timeSpan.TotalSeconds;
        }
    }
    #endregion

    #region MonoBehaviour
    private void Update()
    {
        // Nothing runs, not even OnUpdate, until data is valid and the time manager is not
        // waiting.
        if( false == PFData.IsValid() || PFTimeManager.Inst.isWait )
        {
            return;
        }

        OnUpdate();

        if( m_nEnable == 1 )
        {
            m_fUpdateTime += Time.deltaTime;
            if( 1.0f <= m_fUpdateTime )
            {
                // Subtracting one second keeps the leftover so refreshes stay on a one-second
                // rhythm even with uneven frames.
                m_fUpdateTime = m_fUpdateTime - 1.0f;
                m_stInstant = PFMgr.Inst.m_Instant.Find( m_dwID );
                
                // A missing record or food id 0 means the station is empty; returning skips the
                // motion logic for this frame.
                if( null == m_stInstant || 0 == m_stInstant.nFoodID )
                {
                    state = E_INSTANT_STATE.Ready;
                    return;
                }
                else
                {
                    // Remaining time is finish minus now; zero or less means the food is done.
                    m_timeSpan = m_stInstant.dateTime.Subtract( PFTimeManager.Inst.dateTimeNow );
					
                    if( 0 >= m_timeSpan.TotalSeconds )
                    {
                        // Decay needs the overdue time to exceed the food's decay time, no pause
                        // and no SaveDecayFood item: with a decay time of 300, finishing 400
                        // seconds ago decays while 200 seconds stays at End.
                        if( false == m_IsPause && Mathf.Abs( (float)m_timeSpan.TotalSeconds ) > m_stInstant.stFoodXml.nDecayTime &&
                            E_ItemPeriod_State.NoItem == PFMgr.Inst.m_ItemPeirod.IsHaveItem( E_ITEM_USE.SaveDecayFood ) )
                        {
                            state = E_INSTANT_STATE.Decay;
                        }
                        else
                        {
                            state = E_INSTANT_STATE.End;
                        }
                    }
                    else
                    {
                        state = E_INSTANT_STATE.Cooking;
                    }
			
                }
            }

			// The alternate motions need at least four motions on the sprite.
			if( 4 <= m_sprite.motionCount )
            {
                if( E_INSTANT_MOTION.Cooking == (E_INSTANT_MOTION)m_sprite.selMotion )
                {
                    m_fTimeMotionEx += Time.deltaTime;

                    // Each full second in the cooking motion rolls Random.Range(0, 10000), whose
                    // upper bound is exclusive, so values 5001 to 9999 switch to Cooking01, just
                    // under even odds.
                    if( 1.0f <= m_fTimeMotionEx )
                    {
                        if( 5000 < Random.Range( 0, 10000 ) )
                        {
                            m_sprite.selMotion = (int)E_INSTANT_MOTION.Cooking01;
                        }
                        m_fTimeMotionEx = 0.0f;
                    }
                }
                else if( true == m_sprite.endAnimate )
                {
                    // Any other motion whose animation has ended is set back to Cooking, which
                    // returns from Cooking01.
                    m_sprite.selMotion = (int)E_INSTANT_MOTION.Cooking;
                }
            }
        }
	}

    private void OnDestroy()
    {
        // The dialog is a separate game object made by the UI manager, so it is destroyed with the
        // station.
        if( null != m_dlgInstantState )
        {
            GameObject.Destroy( m_dlgInstantState.gameObject );
            m_dlgInstantState = null;
        }
    }
    #endregion

    #region event
    /// <summary>
    /// Click 시
    /// </summary>
    public override void OnClick()
    {
        // Clicks on a theme friend's station do nothing.
        if( PFMgr.Inst.m_Friend.IsThemeFriend( PFMgr.Inst.m_Friend.index ) )
        {
            return;
        }

        // A locked station opens the unlock popup; its size-point and title labels are filled only
        // if the quest in this object's data is found, but the popup shows either way.
        if( m_nEnable != 1 )
        {
            PFUIDataMgr.dlgPopupNotSizeUp.popType = (int)E_POPUP.UnlockInstantObject;

            S_QuestXml  stQuestXml;

            if( PFXmlMgr.Inst.m_xmlQuest.GetData( objXml.dwQuestID, out stQuestXml ) )

            {
                PFUIDataMgr.dlgPopupNotSizeUp.uiLabelSizePt.text = stQuestXml.nReqSizePt.ToString();
                PFUIDataMgr.dlgPopupNotSizeUp.uiLabelTitle.text  = stQuestXml.szName;
            }

            PFUIDataMgr.dlgPopupNotSizeUp.uiShow.show = true;
        }
        else
        {
            // An enabled station hands the click to its dialog, creating the dialog if needed.
            dlgInstantState.OnClickInstant( null );
        }
    }

    public override void OnPress()
    {
        // Press scaling runs only with friend index "0" and only on a dialog that already exists,
        // since the field is read instead of the property.
        if( "0" != PFMgr.Inst.m_Friend.index )
        {
            return;
        }

        if( null != m_dlgInstantState )
        {
            m_dlgInstantState.uiClickScale.OnScalePress( m_dlgInstantState.gameObject );
        }
        
    }
    
    public override void OnUnPress()
    {
        if( "0" != PFMgr.Inst.m_Friend.index )
        {
            return;
        }

        if( null != m_dlgInstantState )
        {
            m_dlgInstantState.uiClickScale.OnScaleUnPress( m_dlgInstantState.gameObject );
        }
    }
    #endregion
}
