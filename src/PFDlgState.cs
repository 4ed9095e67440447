/*
 * Keeps a status panel in step with player data: each frame Update compares every stored value
 * with what its label shows and rewrites only the labels that differ. Update also runs the
 * action-point recharge countdown. When the configured charge time has elapsed, it adds one point
 * and sends the new total through PFWebSendChar. OnEnable starts a once-a-minute OnCheckEvent that
 * shows or hides the event icons, and Update starts or stops a pulsing scale animation on the
 * event popup image depending on whether any event data is loaded. Click handlers open shops, help
 * and info panels, and CloseUI shuts the info panels again.
 */
using System;
using System.Text;
using UnityEngine;

[AddComponentMenu("PizzaHolic/UI/DlgState")]
public class PFDlgState : MonoBehaviour
{
    public QUADELORLabel labelLevel;
    public QUADELORLabel labelCookLv;
    public QUADELORProgressBar progressExp;
    public QUADELORLabel labelClass;   
    public QUADELORLabel labelAction;
    public QUADELORLabel labelActionMax;
    public QUADELORLabel labelSocial;
    public QUADELORLabel labelMoney;
    public QUADELORLabel labelCash;
    public QUADELORLabel labelAPChargeTime;
    public QUADELORLabel labelExpFlag;
    public QUADELORLabel labelExpMin;
    public QUADELORLabel labelExpMax;
    public QUADELORLabel labelTimeMax;
    public QUADELORToggle toggleLP;
    public QUADELORSprite uiSpriteSunLight;

    public QUADELORLabel labelLPInfo;
    public QUADELORLabel labelLPRate;
    public QUADELORShow uiShowGradeInfo;
    public QUADELORShow uiShowLPinfo;
    public QUADELORLabel[] labelLP;
    public QUADELORLabel[] labelLPCount;
    public QUADELORProgressBar[] uiProgressLP;

    public QUADELORLabel labelTotalLP;

    //===========================================
    public QUADELORImage imageGradeBG;
    public QUADELORImage imageGrade;
    public QUADELORLabel labelCookExp;
    public QUADELORLabel labelGrade;
    public QUADELORLabel labelNextGrade;

    public QUADELORGrid uiGridEvent;
    public GameObject[] goEventItems;

    public QUADELORImage uiImagePopupEvent;

    // AP
    float m_fTime = 0;
    /// <summary>
    /// Seconds gathered since the countdown label was last rewritten; the label is rebuilt once
    /// this reaches one second.
    /// </summary>
    float m_fCheckTime = 0;

    /// <summary>
    /// Last visit count written to the LP labels, so they are rebuilt only when the count changes;
    /// since it starts at 0, the first write happens once the count differs from 0.
    /// </summary>
    int m_nVisitCount = 0;
    /// <summary>
    /// Reused for the mm:ss countdown text; its Length is set to 0 before each build.
    /// </summary>
    StringBuilder m_sb = new StringBuilder();

    QUADELORShow m_uiShow;

    /// <summary>
    /// Looks up the QUADELORShow on the same GameObject on first access and caches it for later
    /// calls.
    /// </summary>
    public QUADELORShow uiShow
    {
        get
        {
            if (null == m_uiShow)
            {
                m_uiShow = GetComponent<QUADELORShow>();
            }

            return m_uiShow;
        }
    }

    /// <summary>
    /// Write-only; sets the elapsed recharge time. For example, with a charge time of 300 and a
    /// value of 100, the label shows 03:20 at its next refresh.
    /// </summary>
    public float time
    {
        set
        {
            m_fTime = value;
        }
    }

    public string cookClass
    {
        set
        {
            labelClass.text = value;
        }
    }

    public string gradeBG
    {
        set
        {
            // Besides changing the sprite, makes sure the background object is active.
            imageGradeBG.spriteName = value;
            if (!imageGradeBG.gameObject.activeSelf)
                imageGradeBG.gameObject.SetActive(true);
        }
    }

    //==========================================================================================
    // MonoBehaviour Functions
    //==========================================================================================
    void Start()
    {
        labelNextGrade.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_NEXT_GRADE");
		// Seeding the label with 0 makes the first Update see a mismatch for any level other than
		// 0, so it loads the experience maximum for the current level.
		labelLevel.text = "0";
    }

    void Awake()
    {
        // Passes an 800 by 480 reference size, the current position and PFConfig.m_fSrcCameraWidth
        // to EVDAZOMath.GetPosition2Camera and takes the result as the panel's position.
        transform.position = EVDAZOMath.GetPosition2Camera( 800, 480, transform.position, PFConfig.m_fSrcCameraWidth);
    }

    void OnEnable()
    {
        // While QUADELORMgr reports load, none of the enable-time setup runs.
        if(QUADELORMgr.Inst.load)
        return;

        // The grade background is shown only when cooklv is 0 or more.
        imageGradeBG.gameObject.SetActive( PFMgr.Inst.m_FoodMastery.cooklv < 0 ? false : true);

        // The sunlight sprite is shown only while the SaveDecayPlant item is held and the main UI
        // is not in interior view.
        bool bActive = (PFMgr.Inst.m_ItemPeirod.IsHaveItem(E_ITEM_USE.SaveDecayPlant) == E_ItemPeriod_State.HaveItem && PFUIDataMgr.dlgMainUI.interiorView == false) ? true : false;
        uiSpriteSunLight.gameObject.SetActive( bActive );

        // Cancelling first keeps repeated enables from stacking timers; the check runs at once and
        // then every 60 seconds.
        CancelInvoke("OnCheckEvent");
        InvokeRepeating("OnCheckEvent", 0.0f, 60.0f);

        // Starts hidden; Update shows it again and restarts its pulse if event data exists.
        uiImagePopupEvent.gameObject.SetActive( false );
    }

    void OnDisable()
    {
        if(QUADELORMgr.Inst.load)
        return;
        
        CancelInvoke("OnCheckEvent");
    }

    void Update()
    {
        // Level & Exp
        if ( PFMgr.Inst.m_User.lv < PFXmlMgr.Inst.m_xmlConfig.m_nMaxLv )
        {
            // Restores the separator, which the max-level branch replaces with MAX.
            if ("/" != labelExpFlag.text)
            {
                labelExpFlag.text = "/";
            }

            // Runs only when the level changes. The new level's experience requirement becomes the
            // bar maximum; if GetData finds no entry, the previous maximum stays.
            if (PFMgr.Inst.m_User.lv != SIXCommon.TryToParserInt(labelLevel.text))
            {
                int nLv = PFMgr.Inst.m_User.lv;
                labelLevel.text = nLv.ToString();

                S_Lv sData;
                if( PFXmlMgr.Inst.m_xmlLvExp.GetData( nLv, out sData ) )
                {
                    progressExp.max = sData.nExp;
                    labelExpMax.text = progressExp.max.ToString();
                }
            }

            if (PFMgr.Inst.m_User.exp != SIXCommon.TryToParserInt(labelExpMin.text))
            {
                // The current experience goes into the bar's min field and its label.
                progressExp.min = PFMgr.Inst.m_User.exp;
                labelExpMin.text = progressExp.min.ToString();
            }
        }
        else // End Level
        {
            // 어느 한 숫자라도 보이면 무조건 Level Up되어 출력한다.
            if ( labelExpMax.gameObject.activeSelf ||
                labelExpMin.gameObject.activeSelf ||
                0.999f <= progressExp.pos)
            {
                // At max level the numbers are hidden and MAX is shown. Because pos is pinned at
                // 0.999, the condition stays true, so this block repeats every frame while the
                // level is at max.
                labelExpMax.gameObject.SetActive( false );
                labelExpMin.gameObject.SetActive( false );
                labelLevel.text = PFMgr.Inst.m_User.lv.ToString();
                labelExpFlag.text = "MAX";
                progressExp.pos = 0.999f;
            }
        }

        // Cook Level
        if (PFMgr.Inst.m_FoodMastery.totalsizeup != SIXCommon.TryToParserInt(labelCookLv.text))
        {
            // The cook level label shows totalsizeup, not cooklv.
            labelCookLv.text = PFMgr.Inst.m_FoodMastery.totalsizeup.ToString();
        }

        // Action
        if (PFMgr.Inst.m_User.ap != SIXCommon.TryToParserInt(labelAction.text))
        {
            labelAction.text = PFMgr.Inst.m_User.ap.ToString();
        }
        if (PFMgr.Inst.m_User.maxap != SIXCommon.TryToParserInt(labelActionMax.text))
        {
            labelActionMax.text = PFMgr.Inst.m_User.maxap.ToString();
        }

        // Cash
        if (PFMgr.Inst.m_User.cash != labelCash.number)
        {
            // Cash and money are compared with the label's number rather than parsed text, and
            // they are assigned through numberAni.
            labelCash.numberAni = PFMgr.Inst.m_User.cash;
        }

        // Money
        if (PFMgr.Inst.m_User.money != labelMoney.number)
        {
            labelMoney.numberAni = PFMgr.Inst.m_User.money;
        }

        // Social
        if (PFMgr.Inst.m_User.sp != SIXCommon.TryToParserInt(labelSocial.text))
        {
            labelSocial.text = PFMgr.Inst.m_User.sp.ToString();
        }

        //LP - 이 등급의 방문횟수 표시영역
        int nVisitCount = PFMgr.Inst.m_NPC.GetVisitCount();
        // Both LP texts, including the total LP in brackets, are refreshed only when the visit
        // count changes.
        if (m_nVisitCount != nVisitCount)
        {
            labelLPRate.text = nVisitCount.ToString() + PFXmlMgr.Inst.m_xmlText.GetText("TEXT_LP_RATE");
            m_nVisitCount = nVisitCount;
            //총 얻은 LP표시
            labelLPInfo.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_LP_INFO") + string.Format("({0})", PFMgr.Inst.m_User.totalLp);
        }

        // AP
        if (PFMgr.Inst.m_User.ap < PFMgr.Inst.m_User.maxap)
        {
            // Below full AP, the countdown label replaces the max label.
            if (labelTimeMax.gameObject.activeSelf || !labelAPChargeTime.gameObject.activeSelf)
            {
                labelAPChargeTime.gameObject.SetActive(true);
                labelTimeMax.gameObject.SetActive(false);
            }

            m_fCheckTime += Time.deltaTime;
            if (1.0f <= m_fCheckTime)
            {
                // Remaining seconds is the charge time minus the elapsed time, truncated. For
                // example, 300 minus 125.7 gives 174, which shows as 02:54 because the "00.##"
                // format pads each integer to two digits.
                int sec = (int)(PFXmlMgr.Inst.m_xmlConfig.m_fChargeActionTime - m_fTime);

                int min = sec / 60;
                int finalsec = sec % 60;

                m_sb.Length = 0;
                m_sb.Append(min.ToString("00.##"));
                m_sb.Append(":");
                m_sb.Append(finalsec.ToString("00.##"));

                labelAPChargeTime.text = m_sb.ToString();

                m_fCheckTime = 0.0f;
            }

            // When the elapsed time reaches the charge time, one AP is added, the new total is
            // sent, and timing restarts from zero. Because the label updates only once per second,
            // it can lag behind this moment.
            if (PFXmlMgr.Inst.m_xmlConfig.m_fChargeActionTime <= m_fTime)
            {
                PFMgr.Inst.m_User.UpdateAP(1);
                PFWebSendChar.ActionPoint(PFMgr.Inst.m_User.ap);
                m_fTime = 0.0f;
            }
            else
            {
                m_fTime += Time.deltaTime;
            }
        }
        else
        {
            // At full AP the max label is shown and the elapsed time is reset, so the next
            // recharge starts from zero.
            if (false == labelTimeMax.gameObject.activeSelf || true == labelAPChargeTime.gameObject.activeSelf)
            {
                labelAPChargeTime.gameObject.SetActive(false);
                labelTimeMax.gameObject.SetActive(true);
                m_fTime = 0.0f;
            }
        }

        // event icon
        if (0 < PFMgr.Inst.m_Event.xmlEvent.listData.Count)
        {
            // The pulse is started only when the image goes from hidden to visible, so the
            // 0.025-second repeat is not restarted every frame.
            if( false == uiImagePopupEvent.gameObject.activeSelf )
            {
                CancelInvoke("OnUpdateEventIcon");
                InvokeRepeating("OnUpdateEventIcon", 0.025f, 0.025f);
                uiImagePopupEvent.gameObject.SetActive( true );
            }
        }
        else if( uiImagePopupEvent.gameObject.activeSelf )
        {
            // With no event data, the pulse stops and the image is hidden.
            CancelInvoke("OnUpdateEventIcon");
            uiImagePopupEvent.gameObject.SetActive( false );
        }
    }

    // 이벤트 ICON
    float m_fWaitTime = 0.0f;
    /// <summary>
    /// Current icon scale, which swings between 0.92 and 1.0; m_IsScaleDown gives the direction of
    /// travel.
    /// </summary>
    Vector2 m_ptScale = new Vector2(1.0f, 1.0f);
    bool m_IsScaleDown = true;
    void OnUpdateEventIcon()
    {
        // Step per tick is timeScale × 0.005, and a zero time scale freezes the pulse. At
        // timeScale 1, going from 1.0 to 0.92 takes 16 ticks of 0.025 s, about 0.4 s.
        float fTimeScale = PFMgrOption.timeScale * 0.005f;
        if(fTimeScale == 0.0f)
        {
        return;
        }

        // A pause of 0.08 drops by 0.02 per tick, so it holds the scale for about four ticks at
        // each end.
        if( 0 < m_fWaitTime )
        {
            m_fWaitTime -= 0.02f;
            return;
        }

        if (m_IsScaleDown)
        {
            m_ptScale.x -= fTimeScale;
            m_ptScale.y -= fTimeScale;

            // Clamps at the lower bound, reverses direction and starts a pause.
            if (0.92f >= m_ptScale.x)
            {
                m_ptScale.x = 0.92f;
                m_ptScale.y = 0.92f;
                m_IsScaleDown = !m_IsScaleDown;
                m_fWaitTime = 0.08f;
            }
        }
        else 
        {
            m_ptScale.x += fTimeScale;
            m_ptScale.y += fTimeScale;

            if (1.0f <= m_ptScale.x)
            {
                m_ptScale.x = 1.0f;
                m_ptScale.y = 1.0f;
                m_IsScaleDown = !m_IsScaleDown;
                m_fWaitTime = 0.08f;
            }
        }

        uiImagePopupEvent.scale = m_ptScale;
        uiImagePopupEvent.changed = true;
    }

    void OnCheckEvent()
    {
        bool bReposition = false;
        // Checks event types 0 through 4 by index, so goEventItems needs at least five entries
        // ordered like PFMgrEvent.E_TYPE. The grid is repositioned only if an icon was toggled.
        for( int i=0; i<5; ++i )
        {
            if( PFMgr.Inst.m_Event.IsValid( (PFMgrEvent.E_TYPE)i, PFTimeManager.Inst.dateTimeNow ) )
            {
                if( false == goEventItems[i].activeSelf )
                {
                    bReposition = true;
                    goEventItems[i].SetActive( true );
                }
            }
            else if( goEventItems[i].activeSelf )
            {
                bReposition = true;
                goEventItems[i].SetActive( false );
            }
        }

        if( bReposition )
        {
            uiGridEvent.Reposition();
        }
    }

    void OnClickPopupEvent(GameObject go)
    {
        // Opens the event popup unless it is already showing.
        if( PFUIDataMgr.dlgPopupEvent.gameObject.activeSelf )
            return;
        
        PFUIDataMgr.dlgPopupEvent.gameObject.SetActive( true );
    }

    void OnClickInfo(GameObject go)
    {
        int nLv = PFMgr.Inst.m_FoodMastery.cooklv;
        // Has no effect once cooklv reaches the configured maximum grade.
        if (nLv < PFXmlMgr.Inst.m_xmlConfig.m_nMaxGrade)
        {
            if (false == uiShowGradeInfo.show)
            {
                // 요리경험치 계산
                int nExp = 0;
                // Sums the cook experience for levels 0 through nLv and labels the next grade
                // (class index nLv+1, sprite suffix nLv+2). For example, nLv 1 sums levels 0 and 1
                // and uses class 2 with sprite 3; nLv -1 gives 0 experience and class 0.
                for (int i = 0; i < (nLv + 1); ++i)
                {
                    nExp += PFXmlMgr.Inst.m_xmlCookLvExp.GetExp(i, true);
                }
                labelCookExp.text = nExp.ToString();
                labelGrade.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_GRADE_" + PFConfig.m_strClass[(nLv + 1)]);
                imageGrade.spriteName = "Ui_State_Lv_MasteryInfo_Grade" + (nLv + 2).ToString();//수치표현
                PFSoundMgr.Inst.Play("4");
            }
            else
            {
                // Closing plays sound 6 and hides the mastery help.
                PFSoundMgr.Inst.Play("6");
                PFMgr.Inst.m_Help.ShowHelpInfo( E_Help_Info.Mastery, false );
            }

            uiShowGradeInfo.show = !uiShowGradeInfo.show;
        }
    }

    void OnClickLike(GameObject go)
    {
        // The LP figures are refreshed only when the panel is being opened.
        if (false == uiShowLPinfo.show)
        {
            PFSoundMgr.Inst.Play("4");
            SetLPInfo();
        }
        else
        {
            PFSoundMgr.Inst.Play("6");
            PFMgr.Inst.m_Help.ShowHelpInfo(E_Help_Info.InteriorInfo, false);
        }

        uiShowLPinfo.show = !uiShowLPinfo.show;
    }

    void OnClickLvHelp(GameObject go)
    {
        PFMgr.Inst.m_Help.ShowHelpInfo(E_Help_Info.Mastery);
    }

    void OnClickInteriorHelp(GameObject go)
    {
        PFMgr.Inst.m_Help.ShowHelpInfo(E_Help_Info.InteriorInfo);
    }

    void OnClickMoney(GameObject go)
    {
        // The money, cash and action-point handlers differ only in the shop tab (22, 23, 24). Each
        // does nothing while the shop is open, closes the inventory popup if m_dlgInvenInfo
        // exists, then opens the shop.
        if( PFUIDataMgr.dlgItemShop.gameObject.activeSelf )
            return;

        if (null != PFUIDataMgr.m_dlgInvenInfo)
        {
            PFUIDataMgr.dlgPopupInvenItem.ShowWindow(false);
        }
        PFUIDataMgr.dlgItemShop.selTabLink = 22;
        PFUIDataMgr.dlgItemShop.ShowWindow(true);
        PFSoundMgr.Inst.Play("4");
    }

    void OnClickCash(GameObject go)
    {
        if( PFUIDataMgr.dlgItemShop.gameObject.activeSelf )
            return;

        if (null != PFUIDataMgr.m_dlgInvenInfo)
        {
            PFUIDataMgr.dlgPopupInvenItem.ShowWindow(false);
        }
        PFUIDataMgr.dlgItemShop.selTabLink = 23;
        PFUIDataMgr.dlgItemShop.ShowWindow(true);
        PFSoundMgr.Inst.Play("4");
    }

    void OnClickActionPoint(GameObject go)
    {
        if( PFUIDataMgr.dlgItemShop.gameObject.activeSelf )
            return;

        if (null != PFUIDataMgr.m_dlgInvenInfo)
        {
            PFUIDataMgr.dlgPopupInvenItem.ShowWindow(false);
        }
        PFUIDataMgr.dlgItemShop.selTabLink = 24;
        PFUIDataMgr.dlgItemShop.ShowWindow(true);
        PFSoundMgr.Inst.Play("4");
    }

    void OnClickEvent(GameObject go)
    {
        PFSoundMgr.Inst.Play("4");

        // 보여줄 정보 셋팅
        for( int i=0; i< goEventItems.Length; ++i )
        {
            // The clicked button's parent is matched against goEventItems, and its index is used
            // as the event type. If nothing matches, nothing is shown.
            if( goEventItems[i] == go.transform.parent.gameObject )
            {
                PFMgrEvent.S_Data data;
                string strEventInfo = string.Empty;
                switch( (PFMgrEvent.E_TYPE)i )
                {
                case PFMgrEvent.E_TYPE.SellPrice:
                    //===============================
                    // 핫딜 판매가격
                    //===============================
                    data = PFMgr.Inst.m_Event.GetData( (PFMgrEvent.E_TYPE)i, PFTimeManager.Inst.dateTimeNow );
                    // Without active data for this type, the handler returns and no help window
                    // opens.
                    if( null == data )
                        return;
                    
                    // nValue*100/100 equals nValue, so the value is simply rounded up to an
                    // integer; the begin and end dates are filled into the localized template.
                    strEventInfo = string.Format( PFXmlMgr.Inst.m_xmlText.GetText("TEXT_EVENT_SELLPRICE"),
                                                    Mathf.CeilToInt( data.nValue * 100.0f / 100.0f ),
                                                    data.dateTimeBegin.ToString("yyyy-MM-dd HH:mm:ss"),
                                                    data.dateTimeEnd.ToString("yyyy-MM-dd HH:mm:ss") );

                    break;
                case PFMgrEvent.E_TYPE.GetExp:
                    //===============================
                    // 획득경험치
                    //===============================
                    data = PFMgr.Inst.m_Event.GetData( (PFMgrEvent.E_TYPE)i, PFTimeManager.Inst.dateTimeNow );
                    if( null == data )
                        return;

                    strEventInfo = string.Format( PFXmlMgr.Inst.m_xmlText.GetText("TEXT_EVENT_GETEXP"),
                                                    Mathf.CeilToInt( data.nValue * 100.0f / 100.0f ),
                                                    data.dateTimeBegin.ToString("yyyy-MM-dd HH:mm:ss"),
                                                    data.dateTimeEnd.ToString("yyyy-MM-dd HH:mm:ss") );
                    break;
                case PFMgrEvent.E_TYPE.CookTime:
                    //===============================
                    // 요리시간 단축
                    //===============================
                    data = PFMgr.Inst.m_Event.GetData( (PFMgrEvent.E_TYPE)i, PFTimeManager.Inst.dateTimeNow );
                    if( null == data )
                        return;

                    strEventInfo = string.Format( PFXmlMgr.Inst.m_xmlText.GetText("TEXT_EVENT_COOKTIME"),
                                                    Mathf.CeilToInt( data.nValue * 100.0f / 100.0f ),
                                                    data.dateTimeBegin.ToString("yyyy-MM-dd HH:mm:ss"),
                                                    data.dateTimeEnd.ToString("yyyy-MM-dd HH:mm:ss") );
                    break;
                case PFMgrEvent.E_TYPE.Material:
                    //===============================
                    // 재료구입 할인
                    //===============================
                    data = PFMgr.Inst.m_Event.GetData( (PFMgrEvent.E_TYPE)i, PFTimeManager.Inst.dateTimeNow );
                    if( null == data )
                        return;

                    strEventInfo = string.Format( PFXmlMgr.Inst.m_xmlText.GetText("TEXT_EVENT_MATERIAL"),
                                                    Mathf.CeilToInt( data.nValue * 100.0f / 100.0f ),
                                                    data.dateTimeBegin.ToString("yyyy-MM-dd HH:mm:ss"),
                                                    data.dateTimeEnd.ToString("yyyy-MM-dd HH:mm:ss") );
                    break;
                case PFMgrEvent.E_TYPE.Item:
                    //===============================
                    // 핫딜 아이템
                    //===============================
                    strEventInfo = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_EVENT_ITEM");
                    break;
                }

                // The text is shown through the shared simple-help dialog, and the loop stops
                // after the first match.
                PFUIDataMgr.dlgHelpSimple.type = E_Help_Simple.Total;
                PFUIDataMgr.dlgHelpSimple.uiLabelText.text = strEventInfo;
                PFUIDataMgr.dlgHelpSimple.effect = false;
                PFUIDataMgr.dlgHelpSimple.reset = true;
                PFUIDataMgr.dlgHelpSimple.ShowWindow( true );
                break;
            }
        }
    }

    public void Init()
    {
        // Shows the number labels again and sets the level label to 99, so the next Update below
        // max level reloads the level and experience maximum for any level other than 99.
        labelExpMax.gameObject.SetActive( true );
        labelExpMin.gameObject.SetActive( true );
        labelLevel.text = "99";

        // Closes the panels through the registered dlgState instance, not through this object.
        PFUIDataMgr.dlgState.CloseUI();
    }

    public void CloseUI()
    {
        // Sound 6 plays once, and only if at least one panel or the toggle was open; both help
        // infos are hidden either way.
        bool IsPlaySound = false;

        if (uiShowGradeInfo.show)
        {
            IsPlaySound = true;
            uiShowGradeInfo.show = false;
        }
        if (uiShowLPinfo.show)
        {
            IsPlaySound = true;
            uiShowLPinfo.show = false;
        }
        if (toggleLP.isChecked)
        {
            IsPlaySound = true;
            toggleLP.isChecked = false;
        }

        if (IsPlaySound)
        {
            PFSoundMgr.Inst.Play("6");
        }

        PFMgr.Inst.m_Help.ShowHelpInfo(E_Help_Info.InteriorInfo, false);
        PFMgr.Inst.m_Help.ShowHelpInfo(E_Help_Info.Mastery, false);
    }

    public void SetLPInfo()
    {
        // The count comes from labelLP, and visitCounts, lp, labelLPCount and uiProgressLP are
        // read at the same indexes.
        for (int i = 0; i < labelLP.Length; ++i)
        {
            // 방문 횟수
            labelLP[i].text = "x" + PFMgr.Inst.m_NPC.visitCounts[i].value;

            int nLPValue = PFMgr.Inst.m_User.lp[i].value;

            // LP tiers end at 10, 35 and 70. For example, 12 shows "12/35" with bar max 35 and min
            // 12, while 70 or more shows MAX with a full bar.
            if( nLPValue < 10)
            {
                labelLPCount[i].text = nLPValue.ToString() + "/10";

                uiProgressLP[i].max = 10;
                uiProgressLP[i].min = nLPValue;
            }
            else if( nLPValue < 35)
            {
                labelLPCount[i].text = nLPValue.ToString() + "/35";

                uiProgressLP[i].max = 35;
                uiProgressLP[i].min = nLPValue;
            }
            else if( nLPValue < 70)
            {
                labelLPCount[i].text = nLPValue.ToString() + "/70";

                uiProgressLP[i].max = 70;
                uiProgressLP[i].min = nLPValue;
            }
            else
            {
                labelLPCount[i].text = "MAX";
                uiProgressLP[i].pos = 1.0f;
            }
        }
    }
}
