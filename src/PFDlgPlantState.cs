/*
 * Drives the status icon that floats over a plant pot. It follows the pot image on screen and
 * shows either a state icon or, once a friend has helped, that friend's portrait and nickname. It
 * also turns a click into the right action. Update runs every frame: it picks the visible widgets,
 * gates the panel, position sync and click collider, and copies the pot image rect into the screen
 * tracker. OnClickPlant either spends help points on a friend's plant and reports it, or handles
 * the owner's own pot. ShowProgress keeps the dialog it opens, which blocks clicks until it
 * closes.
 */
using UnityEngine;


[AddComponentMenu("PizzaHolic/State/DlgPlantState")]
public class PFDlgPlantState : MonoBehaviour
{
	public QUADELORPanel					uiPanel;
	public QUADELORShow					uiShow;
	public QUADELORImage					uiImageBG;
	public QUADELORImage					uiImageIcon;
	public QUADELORImage					uiImageFullBG;
	public QUADELORTexture					uiTexture;
	public QUADELORLabel					uiLabelFriendNick;
	public Collider						m_collider;					// 클릭 함수가 콜리전일 경우만
	public QUADELORClickScale				uiClickScale;
	public QUADELORSprite					uiFly;						// 파리
	public QUADELORImage					uiImageDailyMark;			// 데일리 판매중 표시

	/// <summary>
	/// Filled lazily by uiBase and kept afterwards.
	/// </summary>
	QUADELORBase							m_uiBase;
	/// <summary>
	/// Filled lazily by uiPosWorld2Screen and dropped in OnDisable, so the next read fetches it
	/// again and reassigns the camera.
	/// </summary>
	QUADELORPosWorld2Screen				m_uiPosWorld2Screen;		// 화분 이미지 월드 좌표 -> 화면 좌표
	EVDAZOLayerImage						m_imageTarget;				// 타겟 화분 이미지
	/// <summary>
	/// Filled on the first read of objectPlantUnit and kept afterwards.
	/// </summary>
	PFObjectPlantUnit					m_objectPlantUnit;
	/// <summary>
	/// While this is non-null, Update hides the panel and OnClickPlant ignores clicks. Update drops
	/// it once the dialog goes inactive.
	/// </summary>
	PFDlgCommonProgress					m_dlgCommonProgress;        // 로딩바 다이얼로그
	bool                                m_IsDecay;                  // 썩었을경우 파리는 계속 붙어있기 때문에...
	bool                                m_IsFull;					// 잡초
	bool                                m_IsCooler;					// 워티쿨러 사용
	bool								m_IsSendPlant;				// 전송 1회
	/// <summary>
	/// "0" means nobody has helped. Any other value is the helper's account index and makes Update
	/// show the portrait instead of the icon.
	/// </summary>
	string								m_strFriendIndex		= "0";		// 친구 도움 내용 들어있는지 여부
	
	public QUADELORBase uiBase
	{
		get
		{
			if(null == m_uiBase)
			{
				m_uiBase	= GetComponent<QUADELORBase>();
			}
			return m_uiBase;
		}
	}
	
	public string friendIndex
	{
		get { return m_strFriendIndex; }
		set { m_strFriendIndex = value; }
	}
	
	/// <summary>
	/// Each read makes sure the tracker has a camera, taking PFData's camera when none is set.
	/// </summary>
	public QUADELORPosWorld2Screen uiPosWorld2Screen
	{
		get
		{
			if(null == m_uiPosWorld2Screen)
			{
				m_uiPosWorld2Screen	= gameObject.GetComponent<QUADELORPosWorld2Screen>();
			}
			if(null == m_uiPosWorld2Screen.mainCamera)
			{
				m_uiPosWorld2Screen.mainCamera	= PFData.Inst.cameraFunctionality;
			}
			return m_uiPosWorld2Screen;
		}
	}

	public GameObject target
	{
		set
		{
			// The tracker gets the value even when it is null. Clearing m_imageTarget below makes
			// Update stop copying the rect.
			uiPosWorld2Screen.target	= value;
			if(null != value)
			{
				// The target needs a EVDAZOLayerImage. Its rect is copied to the icon every frame,
				// and objectPlantUnit is found through its parent.
				m_imageTarget			= value.GetComponent<EVDAZOLayerImage>();
			}
			else
			{
				m_imageTarget			= null;
			}
		}
	}

	public string icon
	{
		set
		{
			// When the sprite is unchanged, the icon is only re-shown at full alpha and is not
			// resized again.
			if(uiImageIcon.spriteName == value)
			{
				iconAlpha				= 255;
				uiShow.show				= true;
				uiPosWorld2Screen.enabled	= true;
				enabled					= true;
			}
			else
			{
				if(string.IsNullOrEmpty(value))
				{
					// A null or empty name hides the icon, stops tracking and disables this
					// component, so Update stops running.
					uiShow.show				= false;
					uiPosWorld2Screen.enabled	= false;
					enabled					= false;
				}
				else
				{
					// A new sprite is resized to the configured state-icon size before it is
					// shown.
					uiImageIcon.spriteName	= value;
					QUADELORWidget.ReSizeImage(uiImageIcon, PFConfig.m_ptImageSizeDlgState);
					iconAlpha				= 255;
					uiShow.show				= true;
					uiPosWorld2Screen.enabled	= true;
					enabled					= true;
				}
			}
		}
	}

	public byte iconAlpha
	{
		set
		{
			// The color is copied, its alpha changed and the copy written back, so only opacity
			// changes; 255 is fully opaque.
			Color32	colorIcon				= uiImageIcon.color;
			colorIcon.a						= value;
			uiImageIcon.color				= colorIcon;
		}
	}

	public bool decay
	{
		set
		{
			m_IsDecay = value;
			// SetActive is called only when the fly state actually changes. OnEnable reapplies
			// m_IsDecay as well.
			if(uiFly.gameObject.activeSelf != m_IsDecay)
			{
				uiFly.gameObject.SetActive(m_IsDecay);
			}
		}
	}

	public bool isFull
	{
		set { m_IsFull = value; }
	}

	public bool isCooler
	{
		set { m_IsCooler = value; }
	}

	public bool isSend
	{
		set { m_IsSendPlant = value; }
	}

	public PFObjectPlantUnit objectPlantUnit
	{
		get
		{
			if(null == m_objectPlantUnit)
			{
				// Needs target to be set first, because the PFObjectPlantUnit is looked up on the
				// parent of the target image's transform.
				m_objectPlantUnit			= m_imageTarget.transform.parent.GetComponent<PFObjectPlantUnit>();
			}
			return m_objectPlantUnit;
		}
	}
	
	void Update()
	{
		// Helped branch: the icon is hidden and the portrait is set up once.
		if("0" != m_strFriendIndex)
		{
			if(uiImageIcon.gameObject.activeSelf)
			{
				uiImageIcon.gameObject.SetActive(false);
			}
			
			// This runs only when the texture is inactive, so the image request and nickname
			// lookup happen once per switch. Setting decay false hides the fly.
			if(false == uiTexture.gameObject.activeSelf)
			{
				// 텍스처 다운로드
				uiTexture.gameObject.SetActive(true);
				uiLabelFriendNick.gameObject.SetActive(true);
				decay						= false;
				uiTexture.material			= PFWebSendChar.GetImage(m_strFriendIndex);
				uiLabelFriendNick.text		= PFMgr.Inst.m_Friend.FindHelpFriend(m_strFriendIndex);
			}
			
			// 닉네임이 없을 경우 대비함
			if(string.IsNullOrEmpty(uiLabelFriendNick.text))
			{
				uiLabelFriendNick.text		= PFMgr.Inst.m_Friend.FindHelpFriend(m_strFriendIndex);
			}
		}
		else
		{
			// Unhelped branch: back to the plain icon, with the portrait and nickname hidden.
			if(false == uiImageIcon.gameObject.activeSelf)
			{
				uiImageIcon.gameObject.SetActive(true);
			}
			
			if(uiTexture.gameObject.activeSelf)
			{
				uiTexture.gameObject.SetActive(false);
				uiLabelFriendNick.gameObject.SetActive(false);
			}

			_CheckDailyMark();

			// 친구하우스에서 워터쿨러는 체크중임으로 자동으로 실행되면 안됨, 자신의 하우스에서만 실행되야 함
			if("0" == PFMgr.Inst.m_Friend.index)
			{
				// The automatic click repeats each frame until OnClickPlant reaches its NeedWater
				// case, which clears m_IsCooler.
				if(m_IsCooler && objectPlantUnit.state == E_PLANT_STATE.NeedWater && E_ItemPeriod_State.HaveItem == PFMgr.Inst.m_ItemPeirod.IsHaveItem(E_ITEM_USE.SpringCooler))
				{
					// 워터쿨러를 사용했다면 도움 로딩에 들어간다
					OnClickPlant(uiClickScale.gameObject);
				}
			}
		}
		
		// The panel shows only when no progress dialog is open and PFData allows UI panels. Screen
		// tracking follows the panel.
		uiPanel.enabled					= (null == m_dlgCommonProgress) && PFData.IsActiveUIPanel(false);
		uiPosWorld2Screen.enabled		= uiPanel.enabled;
		
		// index - 전역, m_strFriendIndex - 로컬
		if((("0" != PFMgr.Inst.m_Friend.index) && ("0" == m_strFriendIndex)) ||
			("0" == PFMgr.Inst.m_Friend.index))	// 전역, 로컬 모두 0일때 도움 가능
		{
			// At home the pot is clickable whenever the panel is. In a friend's house it is
			// clickable only while this pot has no helper mark.
			m_collider.enabled			= uiPanel.enabled;
		}
		else
		{
			m_collider.enabled			= false;
		}
		
		if(null != m_imageTarget && uiPanel.enabled)
		{
			// The rect is copied only while the panel is enabled, so a hidden icon stops following
			// the pot.
			uiPosWorld2Screen.rect		= m_imageTarget.rect;
		}
		
		// 로딩바 다이얼로그 끄기
		if(null != m_dlgCommonProgress && m_dlgCommonProgress.gameObject.activeSelf == false)
		{
			// Dropping the reference lets the panel come back and clicks through from the next
			// frame.
			m_dlgCommonProgress			= null;
		}
	}
	
	void OnEnable()
	{
		// Nothing is reset while the UI manager is loading or PFData is invalid.
		if(QUADELORMgr.Inst.load)
		{
			return;
		}
		if(false == PFData.IsValid())
		{
			return;
		}
		// The icon mode is reset first. The forced Update below turns the portrait back on when
		// m_strFriendIndex is not "0".
		uiTexture.gameObject.SetActive(false);
		uiLabelFriendNick.gameObject.SetActive(false);
		uiFly.gameObject.SetActive(m_IsDecay);
		// 화분 상태 아이콘에 Rect을 적용하기 위해 강제로 갱신해준다
		Update();
		uiPosWorld2Screen.Update();
	}
	
	void OnDisable()
	{
		if(false == QUADELORMgr.IsValid())
		{
			return;
		}
		m_uiPosWorld2Screen				= null;
	}
	
	public void OnClickPlant(GameObject go)
	{
		if(null != m_dlgCommonProgress)
		{
			// A stored dialog that belongs to another target, or has closed, is stale and is
			// forgotten.
			if(m_imageTarget != m_dlgCommonProgress.target || ( false == m_dlgCommonProgress.gameObject.activeSelf ))
			{
				m_dlgCommonProgress		= null;
			}
		}
		
		// A live dialog for this pot means a progress bar is already running, so the click is
		// ignored. A missing plant unit also ends the click.
		if(null != m_dlgCommonProgress || null == objectPlantUnit)
		{
			return;
		}
		
		if(false == PFMgr.Inst.m_Help.enableSimple)
		{
			// 우선 도움이펙트가 켜져 있는지 확인하다.
			PFMgr.Inst.m_Help.enableSimple = true;
		}

		// 친구집
		if("0" != PFMgr.Inst.m_Friend.index)
		{
            // Clicks on an inactive icon do nothing.
            if (false == gameObject.activeSelf)
            {
                return;
            }
            // Tutorial mode applies only while the FriendHelp tutorial plays in a theme friend's
            // house. It skips the theme protection and does not require or spend HP.
            bool IsTutorial = _IsTutorial();

            if (false == IsTutorial && PFMgr.Inst.m_Friend.IsThemeFriend(PFMgr.Inst.m_Friend.index))
            {
                // 테마친구 보호
                return;
            }

			// Only plants needing water or decayed can be helped, and only if no helper mark is
			// set yet.
			if(E_PLANT_STATE.NeedWater == m_objectPlantUnit.state || E_PLANT_STATE.Decay == m_objectPlantUnit.state)
			{
				if("0" == m_objectPlantUnit.data.strFriendIndex)
				{
					// At least 1 HP is required outside the tutorial.
					if(IsTutorial || 1 <= PFMgr.Inst.m_User.hp)
					{
						// 돈세팅
						PFDlgDropIcon.SetTotal(2);
                        PFMgr.Inst.m_User.UpdateMoney(10, m_objectPlantUnit.imagePlant, (GameObject)null, PFData.Inst.cameraFunctionality);
                        PFMgr.Inst.m_User.UpdateSP(1, m_objectPlantUnit.imagePlant, null, PFData.Inst.cameraFunctionality);
						S_MATERIAL		mtrl;
						int				nAmount						= 0;
						if(PFXmlMgr.Inst.m_xmlMaterial.GetData(m_objectPlantUnit.data.stPlantXml.dwHarvestID, out mtrl) &&
						   m_objectPlantUnit.data.stPlantXml.nReqCookLv <= PFMgr.Inst.m_FoodMastery.totalsizeup)
						{
							// The helper gets half the harvest material, rounded up, when their
							// cook level is high enough. For example, nAmount 5 gives 3 and
							// nAmount 1 gives 1.
							nAmount					= Mathf.CeilToInt(mtrl.nAmount * 0.5f);
							PFMgr.Inst.m_FoodInven.UpdateItem(mtrl.dwItemID, nAmount);
						}

						// 튜토리얼 중이면 HP가 감소하면 안됨
						if(false == IsTutorial)
						{
							PFMgr.Inst.m_User.UpdateHP(-1, m_objectPlantUnit.imagePlant, null, PFData.Inst.cameraFunctionality);
						}
				        // Both the plant data and this icon now carry the helper's own index, so
				        // the portrait appears on the next Update.
				        m_objectPlantUnit.data.strFriendIndex			= PFMgr.Inst.m_Account.strIndex;
                        m_strFriendIndex                                = PFMgr.Inst.m_Account.strIndex;
						
                        // The server gets the remaining HP, the friend and pot, the help type
                        // (Recovery for decay, otherwise Help), the new SP and money, the 10 money
                        // granted, and the material's id and its new count.
                        PFWebSendFriend.PlantRecovery(PFMgr.Inst.m_User.hp,
											PFMgr.Inst.m_Friend.index,
											m_objectPlantUnit.plantPotID,
											m_objectPlantUnit.pos,
											E_PLANT_STATE.Decay == m_objectPlantUnit.state ? E_HELP_TYPE.Recovery : E_HELP_TYPE.Help,
											PFMgr.Inst.m_User.sp,
											PFMgr.Inst.m_User.money,
											10,
											mtrl.dwItemID,
											PFMgr.Inst.m_FoodInven.FindItemAmount(mtrl.dwItemID),
											1);
						PFMgr.Inst.m_Help.ShowHelpSimple((int)E_Help_Simple.SocialHelpFriend);
						// value1 is 1 only if material was granted. OnProgressHelp spawns that
						// many drop icons.
						ShowProgress(OnProgressHelp, 0 < nAmount ? 1 : 0, false);
						PFMgr.Inst.m_Quest.Update(E_Log.HelpFriend, 0, 1);
						PFMgr.Inst.m_Quest.Update(E_Log.GetSocialPoint, 0, 1);
					}
					else
					{
						// 체력 부족
						PFUIDataMgr.dlgPopupSocialMsgOK.popType	= (int)E_POPUP.LackHelpPoint;
						PFUIDataMgr.dlgPopupSocialMsgOK.SetText(string.Empty);
						PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show	= true;
					}
				}
			}
		}
		else
		{
            // 내화분일경우: 전역: 0, 내화분: 주인인덱스
            if ("0" != m_objectPlantUnit.data.strFriendIndex)
			{
				// The owner's pot carries a friend's help. The mark is cleared on both this icon
				// and the plant data, the plant is flagged for refresh, and then the help is
				// cashed in.
				int			nAmount			= 0;
				int			nItemAmount		= 0;
				int			nID				= 0;

				m_strFriendIndex			= "0";
				m_objectPlantUnit.data.strFriendIndex	= "0";
				m_objectPlantUnit.update	= true;
				if(E_PLANT_STATE.Decay == m_objectPlantUnit.state)
				{
					// 중요, 시간 리셋
					System.TimeSpan			timeReSet		= new System.TimeSpan(0, 0, m_objectPlantUnit.data.stMaterialXml.nRegenTime);
					// The plant's time is set to now minus nRegenTime seconds. For example,
					// nRegenTime 600 puts it ten minutes back.
					m_objectPlantUnit.data.dateTime			= PFTimeManager.Inst.dateTimeNow.Subtract(timeReSet);
					iconAlpha								= 255;
					// No reward callback is used here, so nID and nItemAmount stay 0 in the server
					// report.
					ShowProgress(null, 0, false);
				}
				else
				{
					// 무조건 가능
					nAmount									= Random.Range(1, 4);
                    nID         = m_objectPlantUnit.data.stPlantXml.dwHarvestID;
					PFMgr.Inst.m_FoodInven.UpdateItem(nID, nAmount);
                    nItemAmount = PFMgr.Inst.m_FoodInven.FindItemAmount(nID);
					// 도움 연출
					ShowProgress(OnProgressHelp, nAmount, false);
				}

				// This report is sent for both the decay and the reward paths.
				PFWebSendFriend.PlantRecoveryReset(m_objectPlantUnit.plantPotID,
					objectPlantUnit.pos,
					nID,
					nItemAmount,
					m_objectPlantUnit.data.dateTime);
				return;
			}

			switch(m_objectPlantUnit.state)
			{
			case E_PLANT_STATE.NeedWater:		//!< 물 주기
                // A one-shot: the first watering click after isSend is set true moves the plant to
                // Grow and plays the sound.
                if (m_IsSendPlant)
                {
                    PFSoundMgr.Inst.Play("35");
                    PFMgr.Inst.m_Plant.SetPlant(m_objectPlantUnit.plantPotID, m_objectPlantUnit.pos, E_PLANT_STATE.Grow);
                    m_IsSendPlant = false;
                }

                // The cooler item is switched off only when no water tank exists or its progress
                // dialog is inactive. The flag is cleared either way, which ends the automatic
                // clicks in Update.
                if(m_IsCooler && E_ItemPeriod_State.HaveItem == PFMgr.Inst.m_ItemPeirod.IsHaveItem(E_ITEM_USE.SpringCooler))
				{
					if(null == PFMgr.Inst.m_ItemPeirod.objWaterTank || false == PFMgr.Inst.m_ItemPeirod.objWaterTank.dlgProgress.gameObject.activeSelf)
					{
						// 워터쿨러 끄기
						PFMgr.Inst.m_ItemPeirod.UpdateItem(E_ITEM_USE.SpringCooler, 0, 1, 0, false);
					}
					m_IsCooler				= false;
				}

				ShowProgress(null, 0, true);
				break;
			case E_PLANT_STATE.Grow:		//!< 자라기
				// Fills the food-state dialog for this growing plant. Removal is not offered.
				PFUIDataMgr.dlgFoodState.upgrade			= false;
				PFUIDataMgr.dlgFoodState.atlas				= PFResource.FindAtlas(m_objectPlantUnit.data.stMaterialXml.szAtlas);
				PFUIDataMgr.dlgFoodState.image				= m_objectPlantUnit.data.stMaterialXml.szImage;
				PFUIDataMgr.dlgFoodState.itemname			= m_objectPlantUnit.data.stMaterialXml.szName;
				PFUIDataMgr.dlgFoodState.id					= m_objectPlantUnit.plantPotID;
				PFUIDataMgr.dlgFoodState.index				= m_objectPlantUnit.pos;
				PFUIDataMgr.dlgFoodState.enableRemove		= false;
				PFUIDataMgr.dlgFoodState.dlgPlantState		= this;
				PFUIDataMgr.dlgFoodState.ShowWindow(true);
				PFUIDataMgr.dlgFoodState.amount				= m_objectPlantUnit.data.stPlantXml.nAmount;
				PFUIDataMgr.dlgFoodState.SetImage(0);
				break;
			case E_PLANT_STATE.Harvest:		//!< 수확
				// The inventory is checked against the full harvest amount. Disable shows the
				// inventory-full message, while both Overflow and Enable open the harvest popup.
				switch(PFMgr.Inst.m_FoodInven.GetUpdateItemState(m_objectPlantUnit.data.stPlantXml.dwHarvestID, m_objectPlantUnit.data.stPlantXml.nAmount))
				{
				case E_FOODINVEN_STATE.Disable:
					PFUIDataMgr.dlgPopupSocialMsgOK.popType		= (int)E_POPUP.FoodInvenFull0;
					PFUIDataMgr.dlgPopupSocialMsgOK.SetText(string.Empty);
					PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show		= true;
					break;
				case E_FOODINVEN_STATE.Overflow:
				case E_FOODINVEN_STATE.Enable:
					PFUIDataMgr.dlgPopupPlantHarvest.objectPlantUnit	= m_objectPlantUnit;
					PFUIDataMgr.dlgPopupPlantHarvest.ShowWindow(true);
					break;
				}
				break;
			case E_PLANT_STATE.Decay:
				// With exactly one decayed plant, the single recycle popup opens for this pot. Any
				// other count opens the list popup.
				if(1 == PFMgr.Inst.m_Plant.GetDecayCount())
				{
					PFUIDataMgr.dlgPopupRecycle.id				= m_objectPlantUnit.plantPotID;
					PFUIDataMgr.dlgPopupRecycle.index			= m_objectPlantUnit.pos;
					PFUIDataMgr.dlgPopupRecycle.mtrlID			= m_objectPlantUnit.data.stPlantXml.dwHarvestID;
					PFUIDataMgr.dlgPopupRecycle.dlgPlantState	= this;
					PFUIDataMgr.dlgPopupRecycle.ShowWindow(true);
				}
				else
				{
					PFUIDataMgr.dlgPopupRecycleList.objectPlantUnit	= m_objectPlantUnit;
					PFUIDataMgr.dlgPopupRecycleList.ShowWindow(true);
				}
				break;
			}
		}
	}
	
	public void ShowProgress(PFDlgCommonProgress.func func, int nValue1, bool IsWater)
	{
		// The returned dialog is kept, which blocks clicks and hides this panel until it
		// deactivates. value1 is read back by the callbacks.
		m_dlgCommonProgress				= PFUIDataMgr.GetDlgCommonProgress(m_imageTarget,
																			func,
																		   false,
																		   false,
																			   IsWater);
		m_dlgCommonProgress.value1		= nValue1;
	}
	
	public void OnProgressHaverst(PFDlgCommonProgress dlgCommonProgress)
	{
		// Outside the interior view, one drop icon is sent from this icon to the food inventory.
		// dstHeight is the icon's y minus rectPlant.yMin; for example, 300 and 220 give 80.
		if(false == PFUIDataMgr.dlgMainUI.interiorView)
		{
			// 아이콘 위치
			Rect		rectPlant		= m_objectPlantUnit.imagePlant.rect;
			
			PFDlgDropIcon   dlg			= PFUIDataMgr.GetDlgDropIcon();
			dlg.waitTime				= 2.0f;
			dlg.mainCamera				= EVDAZOCamera.current;
			dlg.icon					= m_objectPlantUnit.data.stPlantXml.dwHarvestID.ToString();
			Vector3		v3PosUI = uiImageIcon.cachedTransform.position;
			dlg.dstHeight = v3PosUI.y - rectPlant.yMin;
			dlg.initPosRandom			= v3PosUI;							// 시작 위치
			dlg.goUIIn					= PFUIDataMgr.dlgFoodInven.gameObject;
			dlg.depth					= uiBase.depth + 1;
		}
	}

    public void OnProgressHelp(PFDlgCommonProgress dlgCommonProgress)
    {
        // Spawns value1 drop icons, so 0 spawns none. Each one sits one depth above this widget
        // and flies into the food inventory.
        PFDlgDropIcon.SetTotal(dlgCommonProgress.value1);
        Rect rectPlant          = m_objectPlantUnit.imagePlant.rect;
        for(int i = 0; i < dlgCommonProgress.value1; ++i)
        {
            PFDlgDropIcon dlg   = PFUIDataMgr.GetDlgDropIcon();
            dlg.waitTime        = 2.0f;
            dlg.mainCamera      = EVDAZOCamera.current;
            dlg.icon            = m_objectPlantUnit.data.stPlantXml.dwHarvestID.ToString();
            Vector3     v3PosUI = uiImageIcon.cachedTransform.position;
            dlg.dstHeight       = v3PosUI.y - rectPlant.yMin;
            dlg.initPosRandom   = v3PosUI;                                  //!< 시작 위치
            dlg.goUIIn          = PFUIDataMgr.dlgFoodInven.gameObject;
            dlg.depth           = uiBase.depth + 1;
			m_IsCooler = true;
        }
    }

	void _CheckDailyMark()
	{
		bool		IsActive		= false;
		// The daily mark appears only on harvest-ready plants whose material is on daily sale. In
		// every other case it is hidden.
		if(null != objectPlantUnit && E_PLANT_STATE.Harvest == objectPlantUnit.state)
		{
			IsActive				= PFMgr.Inst.m_DailyFood.IsDailySale(objectPlantUnit.data.stMaterialXml.dwItemID);
		}
		uiImageDailyMark.gameObject.SetActive(IsActive);
	}

    bool _IsTutorial()
    {
        // True only while a FriendHelp tutorial plays in a theme friend's house.
        if (PFMgr.Inst.m_Tutorial.play && E_TUTORIAL_TYPE.FriendHelp == PFMgr.Inst.m_Tutorial.type && PFMgr.Inst.m_Friend.IsThemeFriend(PFMgr.Inst.m_Friend.index))
        {
            return true;
        }

        return false;
    }
}
