/*
 * Asks before cooking whether to play the mini-game and saves a check box choice to the options.
 * OnEnable records the box's starting state. Yes and No close the popup, save through _SaveOption
 * and call SetCooking on whichever food item dialog was handed in, and OnDisable clears those
 * references.
 */
using UnityEngine;

public class PFDlgPopupMiniGame : MonoBehaviour
{
	public QUADELORShow			uiShow;
	public QUADELORLabel			uiLabelYes;
	public QUADELORLabel			uiLabelNo;
	public QUADELORLabel			uiLabelText;
	public QUADELORLabel			uiLabelText2;
	public QUADELORLabel			uiLabelCheck;
	public QUADELORImage			uiImageCheck;

	private PFDlgMainFoodItem		m_dlgMainFoodItem;
	private PFDlgInstantFoodItem	m_dlgInstantFoodItem;
	private bool				m_IsCheck;

	public PFDlgMainFoodItem dlgMainFoodItem
	{
		set { m_dlgMainFoodItem = value; }
	}
	public PFDlgInstantFoodItem dlgInstantFoodItem
	{
		set { m_dlgInstantFoodItem = value; }
	}

	void Awake()
	{
		uiLabelYes.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_YES");
		uiLabelNo.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_NO");
		uiLabelText.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_MINIGAME_DIFF_TEXT");
		uiLabelText2.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_MINIGAME_DIFF_COMMENT");
		uiLabelCheck.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_SKILLGUIDE_CHECK");
	}

	void OnEnable()
	{
		if(QUADELORMgr.Inst.load)
		{
			return;
		}

		PFUIDataMgr.dlgScreenEffect.Add(gameObject);
		PFMgr.Inst.m_Option.PlayTimer(false);
		// The box starts ticked unless m_nMiniGameDiff is 1, and m_IsCheck keeps this state for
		// the comparison made when saving.
		uiImageCheck.gameObject.SetActive(PFMgr.Inst.m_Option.m_nMiniGameDiff == 1 ? false : true);
		m_IsCheck = uiImageCheck.gameObject.activeSelf;
	}

	void OnDisable()
	{
		if(false == QUADELORMgr.IsValid())
		{
			return;
		}

		if(QUADELORMgr.Inst.load)
		{
			return;
		}

		PFMgr.Inst.m_Option.PlayTimer(true);
		m_dlgMainFoodItem = null;
		m_dlgInstantFoodItem = null;
	}

	public void OnClickYes(GameObject go)
	{
		PFSoundMgr.Inst.Play("7");

		// Ignored once hidden, so a second click does nothing; Yes passes false as SetCooking's
		// second argument and No passes true.
		if(!uiShow.show)
		{
			return;
		}

		uiShow.show = false;
		_SaveOption(false);

		if (null != m_dlgMainFoodItem)
		{
			m_dlgMainFoodItem.SetCooking(true, false);
		}
		if(null != m_dlgInstantFoodItem)
		{
			m_dlgInstantFoodItem.SetCooking(true, false);
		}
	}

	public void OnClickNo(GameObject go)
	{
		PFSoundMgr.Inst.Play("6");

		if (!uiShow.show)
		{
			return;
		}

		uiShow.show = false;
		_SaveOption(true);

		if (null != m_dlgMainFoodItem)
		{
			m_dlgMainFoodItem.SetCooking(true, true);
		}
		
		if(null != m_dlgInstantFoodItem)
		{
			m_dlgInstantFoodItem.SetCooking(true, true);
		}
	}

	void OnClickShow(GameObject go)
	{
		PFSoundMgr.Inst.Play("12");
		uiImageCheck.gameObject.SetActive(!uiImageCheck.gameObject.activeSelf);
		if(uiImageCheck.gameObject.activeSelf)
		{
			// Ticking the box also shows an OK popup with an explanation.
			PFUIDataMgr.dlgPopupOK.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_MINIGAME_DIFF_CHECK");
			PFUIDataMgr.dlgPopupOK.uiShow.show = true;
		}
	}

	// 미니게임 선택여부 저장
	void _SaveOption(bool IsNormal)
	{
		// Writes only if the box was changed: opened unticked with m_nMiniGameDiff 1, ticking it
		// and pressing No stores normal 1 and diff 0.
		if(m_IsCheck != uiImageCheck.gameObject.activeSelf)
		{
			PFMgr.Inst.m_Option.m_nMiniGameNormal = IsNormal ? 1 : 0;
			PFMgr.Inst.m_Option.m_nMiniGameDiff = uiImageCheck.gameObject.activeSelf ? 0 : 1 ;
			PFMgr.Inst.m_Option.Save();
		}
	}
}
