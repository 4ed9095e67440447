/*
 * Drives one planting slot of a pot. Once a second it reloads its S_PlantUnit from the plant
 * manager by pot id and slot, advances the time-driven state (Sprout to NeedWater, Grow to Harvest
 * or Decay, Harvest to Decay), and pushes the result to the sprite and two overlay dialogs. The
 * sprite is created on the first non-empty imageSprout assignment, and that also creates the
 * progress and state dialogs. OnDestroy removes all three. plantPotID and pos must be set (the
 * parent pot does this in Awake) because the lookup, dialog names and depth all use them.
 */
using UnityEngine;
using System;

[AddComponentMenu("PizzaHolic/Object/Plant Unit")]
public class PFObjectPlantUnit : MonoBehaviour
{
	// * Private field
	private int						m_nPlantPotID = -1
									,m_nPos = -1
									;

	private E_PLANT_STATE			m_eState = E_PLANT_STATE.None;

	private S_PlantUnit				m_stUnit = null;
	private TimeSpan				m_timeSpan;

	private EVDAZOLayerImage			m_imageSprout = null;

	private PFDlgPlantState			m_dlgState = null;		// 텍스트, 아이콘
	private PFDlgPlantProgress		m_dlgProgress = null;	// 픽자람, 프로그레스바

	/// <summary>
	/// Starts at 1 so the first Update refreshes immediately instead of waiting a second.
	/// </summary>
	private float					m_fUpdateTime = 1.0f;

	private bool					m_IsPause = false;


	// * Property field
	public int plantPotID
	{
		get { return m_nPlantPotID; }
		set { m_nPlantPotID = value; }
	}

	public int pos
	{
		get { return m_nPos; }
		set { m_nPos = value; }
	}

	public S_PlantUnit data
	{
		get { return m_stUnit; }
	}

	public bool update
	{
		// Only true has an effect: it forces a refresh on the next Update. False is ignored.
		set {
			if ( value ) {
				// true만 사용
				m_fUpdateTime = 1.0f;
			}
		}
	}

	public PFDlgPlantState dlgState
	{
		get { return m_dlgState; }
	}

	public bool pause
	{
		set { m_IsPause = value; }
	}

	public E_PLANT_STATE state
	{
		get { return m_eState; }
		set {
			// Acts only on a real change. Each case assigns imageSprout before touching the
			// dialogs, because that assignment is what creates them on first use.
			if ( m_eState != value ) {
				m_eState = value;

				if ( null != m_dlgState ) m_dlgState.isFull = false;

				switch ( m_eState ) {
					case E_PLANT_STATE.Sprout:
						imageSprout = "Sprout";

						m_dlgProgress.objectPlantUnit = this;
						m_dlgProgress.show = true;

						m_dlgState.icon = null;
						m_dlgState.decay = false;
						break;
					case E_PLANT_STATE.NeedWater:
						// The sprite name is the plant image id plus a suffix, e.g. image 305
						// gives "305_0_0" while growing and "305_1_0" when harvestable or decayed.
						imageSprout = m_stUnit.stPlantXml.dwImageID.ToString() + "_0_0";

						if ( "0" == PFMgr.Inst.m_Friend.index ) {
							m_dlgState.icon = "Ui_Farm_Icon_Water";
							m_dlgState.decay = false;
							m_dlgState.isCooler = true;
							m_dlgState.isSend = true;
						}
						break;
					case E_PLANT_STATE.Grow:
						imageSprout = m_stUnit.stPlantXml.dwImageID.ToString() + "_0_0";
						
						m_dlgState.icon = null;
						m_dlgState.decay = false;
						break;
					case E_PLANT_STATE.Harvest:
						imageSprout = m_stUnit.stPlantXml.dwImageID.ToString() + "_1_0";

						m_dlgState.icon = m_stUnit.stPlantXml.dwHarvestID.ToString();
						m_dlgState.decay = false;

						if ( "0" == PFMgr.Inst.m_Friend.index ) {
							// 느낌표 표시
							PFUIDataMgr.dlgMainUI.alarmimgname = m_stUnit.stMaterialXml.szImage;
						}

						// The inventory limit is scaled and rounded up, e.g. limit 10 times rate
						// 1.25 gives 12.5, which becomes 13, so the slot counts as full once 13 or
						// more are held.
						if ( ( "0" == PFMgr.Inst.m_Friend.index ) && Mathf.CeilToInt( m_stUnit.stMaterialXml.nLimitInven * PFMgr.Inst.m_FoodInven.incAmountRate ) <= PFMgr.Inst.m_FoodInven.FindItemAmount( m_stUnit.stPlantXml.dwHarvestID ) ) {
							m_dlgState.isFull = true;
						} else {
							m_dlgState.isFull = false;
						}
						break;
					case E_PLANT_STATE.Decay:
						imageSprout = m_stUnit.stPlantXml.dwImageID.ToString() + "_1_0";

						m_dlgState.icon = m_stUnit.stPlantXml.dwHarvestID.ToString();
						// Decay keeps the harvest icon but at alpha 128 and with the decay look.
						m_dlgState.iconAlpha = 128;
						m_dlgState.decay = true;
						break;
				}

				// Runs after the switch, so it also applies to states the switch does not handle.
				if ( ( null != m_stUnit ) && ( "0" != m_stUnit.strFriendIndex ) ) {
					m_dlgState.friendIndex = m_stUnit.strFriendIndex;
				}

				_UpdateDlgState();
			}
		}
	}

	public EVDAZOLayerImage imagePlant
	{
		get { return m_imageSprout; }
	}

	/// <summary>
	/// An empty value destroys the sprite. Otherwise the first call loads the prefab
	/// "Object/&lt;imageID&gt;" under this transform, so m_stUnit must already be set.
	/// </summary>
	public string imageSprout
	{
		get { return ( null != m_imageSprout ? m_imageSprout.spriteName : string.Empty ); }
		set {
			if ( string.IsNullOrEmpty( value ) ) {
				if ( null != m_imageSprout ) {
					Destroy( m_imageSprout.gameObject );
					m_imageSprout = null;
				}
			} else {
				if ( null == m_imageSprout ) {
					GameObject goPrefab = Resources.Load( "Object/" + m_stUnit.stPlantXml.dwImageID.ToString(), typeof( GameObject ) ) as GameObject;
					GameObject go = GameObject.Instantiate( goPrefab ) as GameObject;
					Vector2		sel = Vector2.zero;

					go.name = m_stUnit.stPlantXml.dwItemID.ToString();
					go.transform.parent = this.gameObject.transform;
					go.transform.position = this.gameObject.transform.position;
					go.hideFlags = HideFlags.DontSave;

					PFMgrPlant.GetPos2Sel( m_nPos, out sel );

					m_imageSprout = go.GetComponent<EVDAZOLayerImage>();
					// Example: pot 3 (below MAX_PLANTPOT_VIEW) with sel (1,2) gives 6*3 + 1 + 2 +
					// 1 = 22.
					m_imageSprout.depth = ( 6 * ( m_nPlantPotID % PFConfig.MAX_PLANTPOT_VIEW ) ) + (int)sel.x + (int)sel.y + 1;	// 최대 60개까지 받고, X 6 + (0~5) + 1을 할당한다. 7번 Depth는 RenderTexture 용으로 사용한다.


					// Progress bar
					if ( null == m_dlgProgress ) {
						if ( null != ( go = QUADELORMgr.Inst.AddDlgItem( PFResource.FindUI( "DlgPlantProgress" ), ( "DlgPlantProgress_" + m_nPlantPotID.ToString() + "_" + m_nPos.ToString() ) ) ) ) {
							m_dlgProgress = go.GetComponent<PFDlgPlantProgress>();
							m_dlgProgress.target = m_imageSprout.gameObject;
							// Both dialogs take the sprite's depth so they draw with it.
							m_dlgProgress.uiBase.depth = m_imageSprout.depth;
						}
					}


					// State
					if ( null == m_dlgState ) {
						if ( null != ( go = QUADELORMgr.Inst.AddDlgItem( PFResource.FindUI( "DlgPlantState" ), ( "DlgPlantState_" + m_nPlantPotID.ToString() + "_" + m_nPos.ToString() ) ) ) ) {
							m_dlgState = go.GetComponent<PFDlgPlantState>();
							m_dlgState.target = m_imageSprout.gameObject;
							m_dlgState.uiBase.depth = m_imageSprout.depth;
						}
					}
				}

				m_imageSprout.spriteName = value;
				m_imageSprout.MakePixelPerfect();
				m_imageSprout.updatePanel = true;
			}
		}
	}

	/// <summary>
	/// Remaining seconds, truncated toward zero; becomes negative once the due time has passed.
	/// </summary>
	public int totalSec { get { return (int)m_timeSpan.TotalSeconds; } }


	// * Private Method
	void Start()
	{
	}
	void Update()
	{
		if ( false == PFData.IsValid() ) return;

		// Each branch switches only from the opposite alpha, so the panel is refreshed once per
		// mode change and not every frame.
		if ( null != m_imageSprout ) {
			if ( PFData.Inst.inputEditMode.gameObject.activeSelf ) {
				if ( 255 == m_imageSprout.color.a ) {
					m_imageSprout.color = PFConfig.m_colorTranslucency;
					m_imageSprout.updatePanel = true;
				}
			} else {
				if ( 128 == m_imageSprout.color.a ) {
					m_imageSprout.color = PFConfig.m_colorDefault;
					m_imageSprout.updatePanel = true;
				}
			}
		}

		// At 60 frames a second about 60 frames accumulate before one refresh.
		m_fUpdateTime += Time.deltaTime;
		if ( 1.0f > m_fUpdateTime ) return;	// 1초에 한번 갱신, 현재 1초 정도로 다른 기능들 구현되어있음.
		m_fUpdateTime = 0f;

		// Update
		if ( null == ( m_stUnit = PFMgr.Inst.m_Plant.Find( m_nPlantPotID, m_nPos ) ) ) return;	// 표시되면 안된다.
		if ( 0 == m_stUnit.stPlantXml.dwItemID ) return;

		E_PLANT_STATE eState = m_stUnit.eState;
		switch ( eState ) {	// 현재 갱신되는 주기가 1초 이기 때문에 따로 획득하지 않고 tick를 계속 더해준다.
			case E_PLANT_STATE.Sprout:	// 싹 이미지에서는 progress bar의 시간을 계속 갱신시킨다.
				// Remaining time is the stored time minus now. When it is zero or less, the new
				// state is written back through SetPlant.
				m_timeSpan = m_stUnit.dateTime.Subtract( PFTimeManager.Inst.dateTimeNow );
				if ( 0 >= m_timeSpan.TotalSeconds ) {
					eState = E_PLANT_STATE.NeedWater;
					PFMgr.Inst.m_Plant.SetPlant( m_nPlantPotID, m_nPos, eState );
				}
				break;
			case E_PLANT_STATE.Grow:	// 자라는 이미지에서는 progress bar의 시간을 계속 갱신시킨다.
				m_timeSpan = m_stUnit.dateTime.Subtract( PFTimeManager.Inst.dateTimeNow );
				if ( 0 >= m_timeSpan.TotalSeconds ) {
					// Decay needs all three: not paused, overdue by more than nDecayTime seconds,
					// and IsHaveItem returning 0. E.g. with nDecayTime 3600, being 4000 s overdue
					// gives Decay and 100 s gives Harvest.
					if ( !m_IsPause && Mathf.Abs( (float)m_timeSpan.TotalSeconds ) > m_stUnit.stPlantXml.nDecayTime && 0 == (int)PFMgr.Inst.m_ItemPeirod.IsHaveItem( E_ITEM_USE.SaveDecayPlant ) ) {
						eState = E_PLANT_STATE.Decay;
					} else {
						eState = E_PLANT_STATE.Harvest;

						// 새로운 아이템들이 인밴에 추가들어오면서 실시간 체크한다.
						if ( null != m_dlgState ) {
							// Rechecked every tick because the inventory can change while the slot
							// stays harvestable.
							if ( Mathf.CeilToInt( m_stUnit.stMaterialXml.nLimitInven * PFMgr.Inst.m_FoodInven.incAmountRate ) <= PFMgr.Inst.m_FoodInven.FindItemAmount( m_stUnit.stPlantXml.dwHarvestID ) ) {
								m_dlgState.isFull = true;
							} else {
								m_dlgState.isFull = false;
							}
						}
					}
				}
				break;
			case E_PLANT_STATE.Harvest:	// Decay가 뛰는 것을 방지하기 위해서 계속 체크한다.
				m_timeSpan = m_stUnit.dateTime.Subtract( PFTimeManager.Inst.dateTimeNow );
				if ( !m_IsPause && Mathf.Abs( (float)m_timeSpan.TotalSeconds ) > m_stUnit.stPlantXml.nDecayTime && 0 == (int)PFMgr.Inst.m_ItemPeirod.IsHaveItem( E_ITEM_USE.SaveDecayPlant ) ) {
					eState = E_PLANT_STATE.Decay;
				}
				break;
		}

		// The setter acts only on a change, but _UpdateDlgState runs on every tick.
		state = eState;
		_UpdateDlgState();
	}
	void OnDestroy()
	{
		imageSprout = null;

		if ( null != m_dlgState ) {
			Destroy( m_dlgState.gameObject );
			m_dlgState = null;
		}
		if ( null != m_dlgProgress ) {
			Destroy( m_dlgProgress.gameObject );
			m_dlgProgress = null;
		}
	}

	public void OnClickPlant()
	{
		// In edit mode, or before any dialog exists, a click opens the item shop on tab 17 only
		// when the friend index is "0", and not while the shop is already open.
		if ( PFData.Inst.inputEditMode.gameObject.activeSelf || null == m_dlgState ) {
			if ( "0" == PFMgr.Inst.m_Friend.index ) {
				if ( PFUIDataMgr.dlgItemShop.gameObject.activeSelf ) return;	// 중복 안들어가게
				PFSoundMgr.Inst.Play( "4" );	// Arrow
				PFUIDataMgr.dlgItemShop.objectPlantUnit = this;
				PFUIDataMgr.dlgItemShop.selTabLink = 17;		// 상점 밭 탭 선택
				PFUIDataMgr.dlgItemShop.ShowWindow( true );
			}
			return;
		}

		// Otherwise the click goes to the progress dialog while it is visible, and to the state
		// dialog when it is not.
		if ( m_dlgProgress.gameObject.activeSelf ) {
			m_dlgProgress.OnClickProgress( null );
		} else {
			m_dlgState.OnClickPlant( null );
		}
	}

	public void OnPress()
	{
		// Press scaling is shown only when the state dialog's collider is enabled and the progress
		// dialog is hidden.
		if ( (null != m_dlgState) && m_dlgState.m_collider.enabled && false == m_dlgProgress.gameObject.activeSelf ) {
			m_dlgState.uiClickScale.OnScalePress( m_dlgState.uiClickScale.gameObject );
		}
	}

	public void OnUnPress()
	{
		if ( ( null != m_dlgState ) && m_dlgState.m_collider.enabled && false == m_dlgProgress.gameObject.activeSelf ) {
			m_dlgState.uiClickScale.OnScaleUnPress( m_dlgState.uiClickScale.gameObject );
		}
	}

	void _UpdateDlgState()
	{
		// 튜토리얼 :: 친구 도와주기
		if ( PFMgr.Inst.m_Friend.IsThemeFriend( PFMgr.Inst.m_Friend.index ) ) {
			if ( PFMgr.Inst.m_Tutorial.play && PFMgr.Inst.m_Tutorial.type == E_TUTORIAL_TYPE.FriendHelp ) {
				m_dlgState.iconAlpha = 255;
				m_dlgState.decay = false;
				m_dlgState.enabled = true;
				m_dlgState.uiShow.show = true;
			} else {
				m_dlgState.enabled = false;
				m_dlgState.uiShow.show = false;
			}
		}
	}
}
