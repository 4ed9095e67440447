using UnityEngine;

/// <summary>
/// 2014-03-28 : 테이블 정리.
/// 2015-01-13 : Update_MainState분리.
/// </summary>
[AddComponentMenu("PizzaHolic/State/DlgClearState")]
public class PFDlgClearState : MonoBehaviour
{
	public QUADELORPanel uiPanel;							// UI 패널
	
	public QUADELORShow uiShow;							// 표시 할 것?
	public QUADELORImage uiImageIcon;						// 아이콘?

	public Collider	m_collider;							// 클릭 전용
	public QUADELORClickScale uiClickScale;
	
	QUADELORPosWorld2Screen m_uiPosWorld2Screen;			// 스크린 좌표로 이동.

	EVDAZOLayerImage m_imageTarget;						// 목표 이미지
	PFDlgClearProgress m_dlgProgress;					// 클리어 프로그래스 바
	
	int m_nTableIndex = -1;

	//
	public QUADELORPosWorld2Screen uiPosWorld2Screen
	{
		get
		{
			if(null == m_uiPosWorld2Screen) {
				m_uiPosWorld2Screen = this.gameObject.GetComponent<QUADELORPosWorld2Screen>();
			}
			
			if(null == m_uiPosWorld2Screen.mainCamera) {
				m_uiPosWorld2Screen.mainCamera = PFData.Inst.cameraInterior;
			}
			
			return m_uiPosWorld2Screen;
		}
	}
	
	// 테이블 인덱스
	public int tableIndex
	{
		get { return m_nTableIndex; }
		set {
			if(m_nTableIndex != value || null == m_imageTarget) {			// 테이블 인덱스가 다르면 새로 고침.
				S_Place stPlace;
				if(PFMgr.Inst.m_Interior.GetPlaceData(value, out stPlace)) {
						QUADELORBase uiBase = this.gameObject.GetComponent<QUADELORBase>();
						uiBase.depth = stPlace.nX + stPlace.nY;
						
						m_imageTarget = EVDAZOMap.Inst.furniture[EVDAZOIsoMetric.GetSel2TileIdx(stPlace.nX, stPlace.nY, 16)];	// 가구 영역.

						m_nTableIndex = value;
						uiPosWorld2Screen.target = m_imageTarget.gameObject;
				}
			}
		}
	}

	public PFDlgClearProgress dlgProgress
	{
		get { return m_dlgProgress; }
	}

	// 업데이트
	void Update()
	{
		// The button is active only when the friend index is "0" and the main UI panel is active.
		bool IsValid = ("0" == PFMgr.Inst.m_Friend.index && PFData.IsActiveUIPanel(true));
		
		//만약 첫 튜토리얼이 진행중이라면 진행 완료 상태둬야 한다.
		if(IsValid) {
			// Quest 100123 must be complete; until then the clear button stays disabled.
			if(PFMgr.Inst.m_Quest.IsCompleteQuest(100123)) {
			} else {
				IsValid = false;
			}
		}
		
		uiPanel.enabled = IsValid;
		// Clicks register only while the button is shown and the panel is enabled.
		m_collider.enabled = (uiShow.show) && (uiPanel.enabled);

		if( (null != m_imageTarget) && (uiPanel.enabled)) {
			uiPosWorld2Screen.rect = m_imageTarget.rect;
		}
	}

	void OnEnable()
	{
		if(!PFData.IsValid()) { return; }
		if(QUADELORMgr.Inst.load) { return; }
		
		Update();				// 업데이트 가구 위치 맞추고.
		this.uiPosWorld2Screen.Update();		// 위치 수정 - 업데이트 순서 때문에.
	}
	
	void OnDisable()
	{
		if(!QUADELORMgr.IsValid()) { return; }		// 종료시 체크.
	
		// Stops any pending immediate show, so the button does not pop up when the object is
		// enabled again.
		uiShow.showImmediately = false;
		
		m_uiPosWorld2Screen = null;
		// Forgets the progress bar so a new clear can start next time.
		m_dlgProgress = null;
	}
	
	public void Clear()
	{
		// Ignored while a clear is already running, so the same table never gets two bars.
		if(null != m_dlgProgress) { return; }		// 있으면 아놔 무시.
		
		m_dlgProgress = PFUIDataMgr.GetDlgClearProgress(m_nTableIndex);
		
		if(null != m_dlgProgress) {
			m_dlgProgress.uiShow.show = true;
		}

		// The button hides even if no progress bar was found.
		uiShow.show = false;
	}
	
	public void OnClickClear(GameObject go)
	{
		// Ignores the click while a bar is running or the panel is off, so orders are not
		// cancelled twice.
		if( (null != m_dlgProgress) || (!uiPanel.enabled) ) { return; }		// 있으면 아놔 무시.
		
		PFSoundMgr.Inst.Play("34");
		
		// 손님 주문 취소
		PFMgr.Inst.m_NPC.DeleteOrderTableIndex(m_nTableIndex);
		
		// The chance of an AP reward depends on how many tables are placed; it is granted at the
		// target's position.
		if(PFMgr.Inst.m_Random.m_randomClear.value < PFConfig.CleaningGetAPRate(PFMgr.Inst.m_Interior.GetPlacementItemTypeCount(E_ITEM_TYPE.Table))) {	
			PFMgr.Inst.m_User.UpdateAP(1, m_imageTarget, null, EVDAZOCamera.current, false);
		}

		// 가구 청소 - 날드 로그부분
		PFMgr.Inst.m_Quest.Update(E_Log.CleanDish, 0, 1);		// 인수에 위치값이 있는 함수.

		// Clear runs after the orders, reward and quest log, and hands the table over to the
		// progress bar.
		Clear();
	}
}
