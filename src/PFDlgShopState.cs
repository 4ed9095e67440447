/*
 * Controls the marker that floats over a shop object in the world. Each frame it enables the panel
 * and the click collider only when the friend index is "0" and `PFData.IsActiveUIPanel(false)`
 * holds, and keeps the screen follower sized to the target's rect. A click opens the meat or
 * material shop window chosen by the object id, and `SetState` swaps the wait and cooldown
 * sprites.
 */
using UnityEngine;

//---------------------------------------------------
[AddComponentMenu("PizzaHolic/State/DlgShopState")]
public class PFDlgShopState : MonoBehaviour {
		//##################################################### 변수 선언
	public QUADELORPanel	uiPanel;
	public QUADELORClickScale	uiClickScale;
	public Collider m_collider;
	public QUADELORSprite	uiSpriteWait;
	public QUADELORSprite	uiSpriteCooltime;
	
	private QUADELORPosWorld2Screen 	m_uiPosWorld2Screen;
	private EVDAZOLayerImage			m_imageTarget;
	
	private QUADELORPanel			m_uiPanel;
	private QUADELORBase			m_uiBase;
	private int m_nObjectID;
	//##################################################### 함수 선언
	public QUADELORPosWorld2Screen uiPosWorld2Screen
	{
		get {
			if( null == m_uiPosWorld2Screen ) {
				m_uiPosWorld2Screen = gameObject.GetComponent<QUADELORPosWorld2Screen>();
			}
			
			// A missing camera is filled in on every access, not just the first.
			if( null == m_uiPosWorld2Screen.mainCamera ) {
				m_uiPosWorld2Screen.mainCamera = PFData.Inst.cameraFunctionality;
			}
			return m_uiPosWorld2Screen;
		}
	}
	
	public GameObject target
	{
		set { 
			uiPosWorld2Screen.target = value;
			if( null != value ) {
				// Only an EVDAZOLayerImage on the target is kept; the getter returns null when the
				// target has none.
				m_imageTarget = value.GetComponent<EVDAZOLayerImage>();
			} else {
				m_imageTarget = null;
			}
		}
		get { 
			return (null == m_imageTarget) ? null : m_imageTarget.gameObject; 
		}
	}
	
	public QUADELORBase uiBase
	{
		get {
			if( null == m_uiBase ) {
				m_uiBase = GetComponent<QUADELORBase>();
			}
			return m_uiBase;
		}
	}
	
	public int objectid
	{
		set { m_nObjectID = value; }
		get { return m_nObjectID; }
	}
	//---------------------------------------------------
	void Update()
	{
		uiPanel.enabled = ("0" == PFMgr.Inst.m_Friend.index && PFData.IsActiveUIPanel(false));
		// The collider follows the panel, so a hidden marker cannot be clicked.
		m_collider.enabled = uiPanel.enabled;
		
		if( null != m_imageTarget && uiPanel.enabled ) {
			uiPosWorld2Screen.rect = m_imageTarget.rect;
		}
	}
	
	//---------------------------------------------------
	void OnEnable()
	{
		// Load 종료하면 Widget이 풀리지 않아 Crash Error 발생
		if( QUADELORMgr.Inst.load )
			return;
		if ( !PFData.IsValid() )
			return ;
		
		// Runs one Update and one follower update right away so the marker is placed correctly on
		// its first visible frame.
		Update();
		uiPosWorld2Screen.Update();
		
		uiSpriteWait.gameObject.SetActive(true);
		uiSpriteCooltime.gameObject.SetActive(false);
	}
	
	//---------------------------------------------------
	void OnDisable()
	{
		if( !QUADELORMgr.IsValid() )
			return;
		
		// Drops the cached follower so the next access fetches it again and reassigns the camera.
		m_uiPosWorld2Screen = null;
	}
	
	//---------------------------------------------------
	public void OnClickShop( GameObject go )
	{
		if( "0" != PFMgr.Inst.m_Friend.index )
			return;
		
		if( false == PFMgr.Inst.m_Help.enableSimple )
			PFMgr.Inst.m_Help.enableSimple = true;

		S_Shop stShop = PFMgr.Inst.m_Shop.Find(m_nObjectID);
		// A shop that is not found or has no objShop opens nothing.
		if( stShop == null || null == stShop.objShop )
			return;
		
		switch ((E_FOOD_TYPE)m_nObjectID) {
		case E_FOOD_TYPE.E_FOOD_SHOP_MEAT:	PFUIDataMgr.dlgMeatShop.ShowWindow(true); break;
		case E_FOOD_TYPE.E_FOOD_SHOP_FOOD:	PFUIDataMgr.dlgMtrlShop.ShowWindow(true); break;
		}
	
	}
	
	//---------------------------------------------------
	public void SetState( bool IsRest )
	{
		// `false == IsRest != x` reads as (!IsRest) != x, so the swap happens only when both
		// sprites show the opposite of the request; with IsRest true, an active wait sprite and an
		// inactive cooldown sprite get swapped.
		if( false == IsRest != uiSpriteWait.gameObject.activeSelf && 
			IsRest != uiSpriteCooltime.gameObject.activeSelf ) {
			uiSpriteWait.gameObject.SetActive(!IsRest);
			uiSpriteCooltime.gameObject.SetActive(IsRest);
		}
	}
}
