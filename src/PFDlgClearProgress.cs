using UnityEngine;

/// <summary>
/// 2014-04-04 : 테이블 정리 게이지.
/// 2015-01-13 : Update_MainState분리.
/// </summary>
[AddComponentMenu("PizzaHolic/State/DlgClearProgress")]
public class PFDlgClearProgress : MonoBehaviour
{
	public QUADELORPanel uiPanel;							// UI 패널
	public QUADELORProgressBar uiProgress;					// 게이지
	
	public QUADELORShow uiShow;							// 표시 할 것?
	
	QUADELORPosWorld2Screen m_uiPosWorld2Screen;			// 스크린 좌표로 이동.
	EVDAZOLayerImage m_imageTarget;						// 목표 이미지
	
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
			// Also refreshes when no target is cached yet, so setting the same index again after a
			// failed lookup retries it.
			if(m_nTableIndex != value || null == m_imageTarget) {			// 테이블 인덱스가 다르면 새로 고침.
				S_Place stPlace;
				if(PFMgr.Inst.m_Interior.GetPlaceData(value, out stPlace)) {
						QUADELORBase uiBase = this.gameObject.GetComponent<QUADELORBase>();
						// Depth follows the isometric x + y, so overlays on tables further along
						// draw on top.
						uiBase.depth = stPlace.nX + stPlace.nY;

						// The tile index is derived from the place coordinates with a grid size of
						// 16.
						m_imageTarget = EVDAZOMap.Inst.furniture[EVDAZOIsoMetric.GetSel2TileIdx(stPlace.nX, stPlace.nY, 16)];	// 가구 영역.

						m_nTableIndex = value;
						uiPosWorld2Screen.target = m_imageTarget.gameObject;
				}
			}
		}
	}

	// 업데이트
	void Update()
	{
		// 숨기기? 가구 확인 : 완료됨
		if( (-1 == m_nTableIndex && uiShow.show)
		||	(-1 != m_nTableIndex && 0.999f <= uiProgress.pos))
		{
			S_Table table = PFMgr.Inst.m_Interior.FindTable(m_nTableIndex);
			if(null != table && null != table.m_objectFood) {
				table.IsShowFood = false;		// 음식 모델링 숨기기.
			}
			uiShow.show = false;
			// Index -1 marks the bar as idle until tableIndex is set again.
			m_nTableIndex = -1;
		}
		else {
			uiPanel.enabled = PFData.IsActiveUIPanel(true);
			if(null != m_imageTarget) {
				uiPosWorld2Screen.rect = m_imageTarget.rect;
			}
		}
	}

	void OnEnable()
	{
		if(!PFData.IsValid()) { return; }
		if(QUADELORMgr.Inst.load) { return; }

		uiProgress.pos = 0.0f;
		// The bar animates from 0 toward 0.999, and Update treats reaching that value as done.
		uiProgress.posAni = 0.999f;
		
		Update();				// 업데이트 가구 위치 맞추고.
		// Called directly so the screen position is correct on the first frame, whatever order the
		// components update in.
		this.uiPosWorld2Screen.Update();		// 위치 수정 - 업데이트 순서 때문에.
	}
	
	void OnDisable()
	{
		if(!QUADELORMgr.IsValid()) { return; }		// 종료시 체크.
	
		// Drops the cached component so the camera check runs again after re-enabling.
		m_uiPosWorld2Screen = null;
	}
}
