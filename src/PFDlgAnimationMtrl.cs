/*
 * Drives one material slot in the UI. The id setter looks up the material's data, sets up the
 * animation control and fills the level and name labels, or hidden placeholders when hidden is
 * set. The nowAmount setter compares the shown count against the text already in the max label to
 * decide whether the material is sufficient, then sets the mark and the text colour. ShowWindow
 * turns on only the animation child that fits the current type. ShowEnoughMark then uses the level
 * check and the sufficiency flag. Set hidden and color before id, and maxAmount before nowAmount,
 * because each later setter reads the earlier value.
 */
using UnityEngine;

/// <summary>
/// 2011-07-26 : 재료 에니메이션
/// 2011-08-09 : 위치값 변경.
/// 2011-08-13 : Asset Bundle 타입 추가.
/// 2013-11-04 : 색변환 추가.
/// 2013-11-05 : 수직 숨기기 추가.
/// 2015-03-31 : 부족 아이템 표시 추가.
/// </summary>
[AddComponentMenu("PizzaHolic/UI/AnimationMtrl")]
public class PFDlgAnimationMtrl : MonoBehaviour
{
	public PFDlgAnimControl m_aniCtrl;		// 에니메이션 컨트롤
	public QUADELORImage m_imageMark;			// 표시 마크.
	public QUADELORImage m_imageNo;			// 숫자
	public QUADELORLabel m_labelNow;			// 현재 보유수
	public QUADELORLabel m_labelMax;			// 최대수
	public QUADELORLabel m_labelLv;			// 레벨
	public QUADELORLabel m_labelName;			// 이름
	public QUADELORButton m_btnEvent;			// 재료 전체 버전 이벤트.
	public QUADELORSprite m_imageNotEnough;	// 구매필요 - 알림
	
	public QUADELORShow uiShowBuy;			// 구매
	public QUADELORLabel uiLabelBuy;			// 구매
	public QUADELORLabel uiLabelLink;			// 상점 바로가기
	
	SIXValueCrypt m_vcNowAmount;		// 현재 보유수
	SIXValueCrypt m_vcMaxAmount;		// 최대수
	int m_nLv;		// 레벨
	bool m_IsEnable;		// 재료가 충분한가?
	bool m_IsHidden;		// 숨기기
	bool m_IsSetHidden;		// 숨기기가 설정된 상태이고 - 투명일 때만 정상적으로 사용됨 - 숨기기로 번경될때 강제적으로 초기화 함.
	Color32 m_color = PFConfig.m_colorDefault;					// 색변환.
	int m_nID = -1;		// 식별자

	// 숨기기
	public bool hidden
	{
		get { return m_IsHidden; }
		set { m_IsHidden = value; }
	}
	public int id
	{
		get{ return m_nID; }
		set{
			// Reloads when the id changes, or when the hidden flag differs from the one last
			// applied. Toggling hidden and then assigning the same id therefore still refreshes
			// the labels. If the lookup fails, the id is stored but the labels keep their old
			// text.
			if(m_nID != value || m_IsSetHidden != m_IsHidden) {
				m_nID = value;
				S_MATERIAL stMtrl;
				if(PFXmlMgr.Inst.m_xmlMaterial.GetData(m_nID, out stMtrl)) {
					m_aniCtrl.enableSubimage = (E_AniType.Color == stMtrl.eAnimation) ? true : false;
					m_aniCtrl.type = stMtrl.eAnimation;
					m_aniCtrl.SetImageType(stMtrl.nAnimationID, stMtrl.szAtlas, stMtrl.szImage, 1, m_color);
					m_aniCtrl.SetData(stMtrl.nAnimationID);
					// A hidden material gets level 0, so checkLv passes and the number image stays
					// off.
					m_nLv = m_IsHidden ? 0 : stMtrl.nReqLv;
					m_labelLv.text = m_IsHidden ? PFXmlMgr.Inst.m_xmlText.GetHideString(PFXmlText.E_HIDE_TEXT.Exp) : stMtrl.nReqLv.ToString();
					m_labelName.text = m_IsHidden ? PFXmlMgr.Inst.m_xmlText.GetHideString(PFXmlText.E_HIDE_TEXT.Material) : stMtrl.szName;
					
					m_IsSetHidden = m_IsHidden;
				}
			}
			if(null != m_imageNo) {
				// Shows only when the required level exceeds totalsizeup. For example, level 12
				// against 10 shows it, and 10 against 10 hides it.
				m_imageNo.gameObject.SetActive((m_nLv > PFMgr.Inst.m_FoodMastery.totalsizeup) ? true : false);
			}
			m_btnEvent.gameObject.SetActive(false);
		}
	}

	// 최대수.
	public int nMaxAmount
	{
		get { return m_vcMaxAmount.value; }
		set { m_vcMaxAmount.value = value; }
	}
	// 현재 보유수
	public int nNowAmount
	{
		get { return m_vcNowAmount.value; }
		set { m_vcNowAmount.value = value; }
	}
	// 최대수.
	public string maxAmount
	{
		set {
			m_labelMax.text = value;
		}
	}
	// 현재 보유수
	public string nowAmount
	{
		set {
			if(null != m_imageMark) {
				// The material counts as enough when the text is the hidden-amount placeholder, or
				// when the parsed max is at most the parsed now. For example, max "5" and now "3"
				// gives 5 <= 3, which is false, so the mark shows.
				m_IsEnable = (	PFXmlMgr.Inst.m_xmlText.GetHideString(PFXmlText.E_HIDE_TEXT.Amount) == value) ? true
						:	(SIXCommon.TryToParserInt(m_labelMax.text) <= SIXCommon.TryToParserInt(value)) ? true
						:	false;

				m_imageMark.gameObject.SetActive(!m_IsEnable);
			}
			m_labelNow.text = value;
			// With no mark image the flag is not recomputed, so the colour follows the last stored
			// value.
			m_labelNow.color = (m_IsEnable) ? PFConfig.m_colorIn : PFConfig.m_colorOut;
		}
	}
	// 재료 에니메이션 컨트롤
	public PFDlgAnimControl ani
	{
		get { return m_aniCtrl; }
	}
	// 재료가 충분한가?
	public bool enable
	{
		get { return m_IsEnable; }
	}
	// 색변환.
	public Color32 color
	{
		set { m_color = value; }
	}
	// 레벨 유저 체크.
	public bool checkLv
	{
		get { return (m_nLv <= PFMgr.Inst.m_FoodMastery.totalsizeup); }
	}

	void Awake()
	{
		uiLabelBuy.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_LINK_BUY");
		uiLabelLink.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_LINK_SHOP");
		
		// Created in Awake, so the amount properties cannot be used before Awake runs.
		m_vcNowAmount = new SIXValueCrypt(0);
		m_vcMaxAmount = new SIXValueCrypt(0);
	}

	void OnEnable()
	{
		if(QUADELORMgr.Inst.load) { return; }

		if(null != m_imageMark) { m_imageMark.gameObject.SetActive(false); }
		if(null != m_imageNotEnough) { m_imageNotEnough.gameObject.SetActive(false); }
	}

	// Show
	public void ShowWindow
	(
		bool IsShow
	)
	{
		gameObject.SetActive(IsShow);
		if(IsShow) {
			// Hides every animation child except the sub image, then re-enables the one matching
			// the type. A type not listed leaves only the sub image visible.
			m_aniCtrl.m_aniSlice.gameObject.SetActive(false);
			m_aniCtrl.m_ImageItem.gameObject.SetActive(false);
			m_aniCtrl.m_ImageParts.gameObject.SetActive(false);
			m_aniCtrl.m_sprite.gameObject.SetActive(false);
			m_aniCtrl.m_ImageSub.gameObject.SetActive(true);
			
			m_imageNotEnough.gameObject.SetActive(false);
			
			switch(m_aniCtrl.type) {
			case E_AniType.Move:
			case E_AniType.Rotation:
			case E_AniType.Scale:
			case E_AniType.Alpha:
			case E_AniType.Color:
			case E_AniType.PressImage:
			case E_AniType.MoveRotation:
				m_aniCtrl.m_ImageItem.gameObject.SetActive(true);
				break;
			
			case E_AniType.SlicePartMove:
				m_aniCtrl.m_ImageParts.gameObject.SetActive(true);
				break;
				
			case E_AniType.Sprite:
			case E_AniType.SpriteAlpha:
				m_aniCtrl.m_sprite.gameObject.SetActive(true);
				break;
			
			case E_AniType.Slice:
				m_aniCtrl.m_aniSlice.gameObject.SetActive(true);
				break;
			}
		}
		else {
			// Resetting the id to 0 makes the next nonzero id assignment reload the data.
			m_nID = 0;
		}
	}

	// 버튼 표시
	public void ShowButton(
		bool IsShow
	)
	{
		m_btnEvent.gameObject.SetActive(IsShow);
	}

	// 표식
	public void ShowEnoughMark()
	{
		// This only ever shows the mark. OnEnable and ShowWindow are what hide it again.
		if(checkLv) {
			if(!m_IsEnable) {
				// Restarts the sprite at the first frame of its first motion.
				m_imageNotEnough.selFrame = m_imageNotEnough.motions[0].beginFrame;
				m_imageNotEnough.gameObject.SetActive(true);
			}
		}
	}
}
