/*
 * Runs the options dialog: sound volume sliders, push-message toggles, minigame and skill toggles,
 * and a tab that switches between settings and a help list. Load copies the stored option values
 * into the controls. Each frame, Update polls the sliders and sends any change through the bgm and
 * fx setters, which apply the new volume at once. Save writes the controls back to
 * PFMgr.Inst.m_Option, persists them, and then re-sends or cancels push messages for each toggle
 * whose state changed. The help list is built only the first time tab 1 is shown.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("PizzaHolic/UI/DlgOption")]
public class PFDlgOption : MonoBehaviour
{
	public QUADELORSlideBar	sbBGM;
	public QUADELORSlideBar	sbFX;

	public QUADELORImage		imageBGM;
	public QUADELORImage		imageFX;

	/// <summary>
	/// Element i is tied to m_nPushMsg[i] and is cast to PFMgrOption.E_PUSH in Save, so the order
	/// of the elements matters.
	/// </summary>
	public QUADELORToggle[]	toggleMsg = new QUADELORToggle[5];
	/// <summary>
	/// Start writes indexes 0 to 5 (four push texts, then the BGM and FX texts), so at least six
	/// labels must be assigned.
	/// </summary>
	public QUADELORLabel[]		labelText;

	public QUADELORToggle		toggleMiniGame;
	public QUADELORToggle		toggleSkill;

	public QUADELORToggle		toggleMiniGameDiff;

	public QUADELORRadioButton	radioTab;

	public QUADELORGrid		uiGridHelp;
	public QUADELORDragable	uiDragable;

	public QUADELORLabel		uiLabelTextMinigame;
	public QUADELORLabel		uiLabelTextSkill;
	public QUADELORLabel		uiLabelTextMiniGameDiff;

	public QUADELORLabel[]		uiLabelTextTab;

	public QUADELORLabel		uiLabelCoupon;

	public GameObject		objSetting;
	public GameObject		objHelp;

	QUADELORShow				m_uiShow;

	/// <summary>
	/// Last applied volumes. Update compares them with the slider values to detect a drag.
	/// </summary>
	int						m_nOldBGM;
	int						m_nOldFX;

	/// <summary>
	/// 0 shows the settings object and 1 shows the help object; m_IsLoaded keeps the help list from
	/// being built twice.
	/// </summary>
	int						m_nSelTab;
	bool					m_IsLoaded;

	public QUADELORShow uiShow
	{
		get
		{
			if(null == m_uiShow)
			{
				m_uiShow = gameObject.GetComponent<QUADELORShow>();
			}
			return m_uiShow;
		}
	}
	public int bgm
	{
		get { return m_nOldBGM; }
		// Expects a 0-100 value: 75 gives a slider position of 0.75. Writing progress.min back to
		// the same value stops Update from seeing the change again.
		set
		{
			m_nOldBGM		= value;
			sbBGM.onlySBpos	= m_nOldBGM / 100f;
			sbBGM.progress.min = m_nOldBGM;
			PFSoundMgr.Inst.SetVolumeBGM(m_nOldBGM);
		}
	}
	public int fx
	{
		get { return m_nOldFX; }
		set
		{
			m_nOldFX		= value;
			sbFX.onlySBpos	= m_nOldFX / 100f;
			sbFX.progress.min = m_nOldFX;
			PFSoundMgr.Inst.SetVolumeFX(m_nOldFX);
		}
	}
	public QUADELORToggle[] toggle
	{
		get { return toggleMsg; }
	}
	public bool enableMinigame
	{
		get { return toggleMiniGame.isChecked; }
	}
	public bool enableLowMode
	{
		get { return false; }
	}

	#region MonoBehaviour functions
	// Use this for initialization
	void Awake()
	{
		// Places the dialog for the current camera, using an 800x480 layout and the configured
		// source camera width.
		transform.position = EVDAZOMath.GetPosition2Camera(800.0f, 480.0f, transform.position, PFConfig.m_fSrcCameraWidth);
	}
	void Start()
	{
		labelText[0].text	= PFXmlMgr.Inst.m_xmlText.GetText("TEXT_OPTION_MSG_PUSH1");
		labelText[1].text	= PFXmlMgr.Inst.m_xmlText.GetText("TEXT_OPTION_MSG_PUSH2");
		labelText[2].text	= PFXmlMgr.Inst.m_xmlText.GetText("TEXT_OPTION_MSG_PUSH3");
		labelText[3].text	= PFXmlMgr.Inst.m_xmlText.GetText("TEXT_OPTION_MSG_PUSH4");
		labelText[4].text	= PFXmlMgr.Inst.m_xmlText.GetText("TEXT_OPTION_BGM_TEXT");
		labelText[5].text	= PFXmlMgr.Inst.m_xmlText.GetText("TEXT_OPTION_FX_TEXT");

		uiLabelTextMinigame.text		= PFXmlMgr.Inst.m_xmlText.GetText("TEXT_OPTION_MINIGAME");
		uiLabelTextSkill.text			= PFXmlMgr.Inst.m_xmlText.GetText("TEXT_OPTION_SKILL");
		uiLabelTextMiniGameDiff.text	= PFXmlMgr.Inst.m_xmlText.GetText("TEXT_OPTION_MINIGAME_DIFF");
		
		uiLabelTextTab[0].text	= PFXmlMgr.Inst.m_xmlText.GetText("TEXT_OPTION_TAB_0");
		uiLabelTextTab[1].text	= PFXmlMgr.Inst.m_xmlText.GetText("TEXT_OPTION_TAB_1");

		uiLabelCoupon.text	= PFXmlMgr.Inst.m_xmlText.GetText("TEXT_COUPON");
	}
	
	// Update is called once per frame
	void Update()
	{
		// Polling the slider here is the only path that turns a drag into a volume change.
		if(sbBGM.progress.min != m_nOldBGM)
		{
			bgm	= sbBGM.progress.min;
		}
		if(sbFX.progress.min != m_nOldFX)
		{
			fx	= sbFX.progress.min;
		}

		// The mute image is shown only while a volume is 0. The activeSelf checks keep SetActive
		// from being called on every frame.
		if(0 == m_nOldBGM)
		{
			if(false == imageBGM.gameObject.activeSelf)
			{
				imageBGM.gameObject.SetActive(true);
			}
		}
		else
		{
			if(true == imageBGM.gameObject.activeSelf)
			{
				imageBGM.gameObject.SetActive(false);
			}
		}
		if(0 == m_nOldFX)
		{
			if(false == imageFX.gameObject.activeSelf)
			{
				imageFX.gameObject.SetActive(true);
			}
		}
		else
		{
			if(true == imageFX.gameObject.activeSelf)
			{
				imageFX.gameObject.SetActive(false);
			}
		}
	}

	void OnEnable()
	{
		// While the UI manager is invalid or loading, the sound, tab and toggle refresh below are
		// skipped.
		if(false == QUADELORMgr.IsValid())
		{
			return;
		}
		if(true == QUADELORMgr.Inst.load)
		{
			return;
		}
		PFUIDataMgr.dlgScreenEffect.Add(gameObject);
        
        PFSoundMgr.Inst.Play("12");

		// m_nSelTab is kept between openings, so the dialog reopens on the last tab chosen.
		_ChangeTab();

		// Only these two toggles are refreshed on open; the push and minigame toggles take their
		// values from Load.
		toggleSkill.isChecked			= PFMgr.Inst.m_Option.m_nHelpSkill == 1 ? true : false;
		toggleMiniGameDiff.isChecked	= PFMgr.Inst.m_Option.m_nMiniGameDiff == 1 ? true : false;


	}
	#endregion

	#region etc functions
	public void OnClickClose(GameObject go)
	{
		// A click on an already hidden dialog does nothing, so Save runs once for each close.
		if(false == uiShow.show)
		{
			return;
		}
		PFSoundMgr.Inst.Play("6");
		uiShow.show = false;
		Save();
	}
	public void OnClickChangeTab(GameObject go)
	{
		QUADELORToggle uiToggle	= go.GetComponent<QUADELORToggle>();
		// A click on the tab that is already selected, or on an object with no toggle, changes
		// nothing.
		if(null != uiToggle && m_nSelTab != uiToggle.radioindex)
		{
			m_nSelTab = uiToggle.radioindex;
			PFSoundMgr.Inst.Play("10");
			_ChangeTab();
		}
	}

	void OnClickCoupon(GameObject go)
	{
		PFUIDataMgr.dlgPopupCoupon.uiShow.show = true;
	}

	#endregion

	#region util functions
	public void Save()
	{
		// Collects the push indexes whose checked state differs from the stored value. The
		// comparison has to happen before m_nPushMsg[i] is overwritten below.
		List<int>	lstChanaged	= new List<int>();

		int nLowMode	= PFMgr.Inst.m_Option.m_nLowMode;
		PFMgr.Inst.m_Option.m_nBGM		= bgm;
		PFMgr.Inst.m_Option.m_nFX		= fx;

		for(int i = 0; i < toggleMsg.Length; i++)
		{
			bool	bChanged	= PFMgr.Inst.m_Option.m_nPushMsg[i] == 0 ? false : true;
			if(bChanged != toggleMsg[i].isChecked)
			{
				lstChanaged.Add(i);
			}
			PFMgr.Inst.m_Option.m_nPushMsg[i]	= toggleMsg[i].isChecked == false ? 0 : 1;
		}

		PFMgr.Inst.m_Option.m_nMiniGame		= toggleMiniGame.isChecked == false ? 0 : 1;

		PFMgr.Inst.m_Option.m_nHelpSkill	= toggleSkill.isChecked == false ? 0 : 1;
		PFMgr.Inst.m_Option.m_nMiniGameDiff	= toggleMiniGameDiff.isChecked == false ? 0 : 1;

		// Options are persisted before the push messages are sent or cancelled.
		PFMgr.Inst.m_Option.Save();

		
		if(0 < lstChanaged.Count)
		{
			foreach(int nCnt in lstChanaged)
			{
				// A newly enabled category re-sends its pending pushes; a newly disabled one is
				// cancelled by its index. For example, stored m_nPushMsg[2] = 1 with the toggle
				// now unchecked adds 2, which leads to CancelPushMessage(2). An enabled index with
				// no matching case sends nothing.
				if(true == toggleMsg[nCnt].isChecked)
				{
					switch((PFMgrOption.E_PUSH)nCnt)
					{
					case PFMgrOption.E_PUSH.CompleteFood	:	PFMgr.Inst.m_MainFood.SendPushMessageAll();
																PFMgr.Inst.m_Instant.SendPushMessageAll();
																break;
					case PFMgrOption.E_PUSH.CompleteDailyVM	:	PFMgr.Inst.m_VM.SendPushMessage();
																PFMgr.Inst.m_DailyFood.SendPushMessage();
																break;
					case PFMgrOption.E_PUSH.EnablePlantsHarvest	:
																PFMgr.Inst.m_Plant.SendPushMessageAll();
																break;
					case PFMgrOption.E_PUSH.CompleteShopOrder:
																PFMgr.Inst.m_Shop.SendPushMessageAll();
																break;
					}
				}
				else
				{
					SIXPluginA.CancelPushMessage(nCnt);
				}
			}
			lstChanaged.Clear();
			lstChanaged	= null;
		}
		
		
	}
	public void Load()
	{
		// Every toggle is checked first and then overwritten with the stored value.
		for(int i = 0; i < toggleMsg.Length; i++)
		{
			toggleMsg[i].isChecked	= true;
		}
		toggleMiniGame.isChecked	= true;

		// Max is set to 100 before bgm and fx are assigned, so the normalized slider position
		// matches the stored value.
		sbBGM.progress.max			= 100;
		sbFX.progress.max			= 100;

		bgm	= PFMgr.Inst.m_Option.m_nBGM;
		fx	= PFMgr.Inst.m_Option.m_nFX;
		
		for(int i = 0; i < toggleMsg.Length; i++)
		{
			toggleMsg[i].isChecked	= PFMgr.Inst.m_Option.m_nPushMsg[i] == 0 ? false : true;
		}
		
		toggleMiniGame.isChecked	= PFMgr.Inst.m_Option.m_nMiniGame == 0 ? false : true;
	}

	void _ChangeTab()
	{
		objSetting.gameObject.SetActive(0 == m_nSelTab ? true : false);
		objHelp.gameObject.SetActive(1 == m_nSelTab ? true : false);

		// Creates one row per help entry, names it by its index and parents it to the grid.
		// Reposition and updateBound run once after all rows exist, so the layout and drag bounds
		// cover the whole list.
		if(1 == m_nSelTab && false == m_IsLoaded)
		{
			for(int i = 0, nMax = PFXmlMgr.Inst.m_xmlHelp.hash.Count; i < nMax; i++)
			{
				GameObject uiItem	= QUADELORMgr.Inst.AddDlgItem(PFResource.FindUI("DlgHelpBtnList"));
				if(null != uiItem)
				{
					uiItem.hideFlags			= HideFlags.DontSave;
					uiItem.name					= i.ToString();
					uiItem.transform.parent		= uiGridHelp.transform;
					uiItem.SetActive(true);

					PFDlgOptionHelpItem	uiHelpItem	= uiItem.GetComponent<PFDlgOptionHelpItem>();
					if(null != uiHelpItem)
					{
						S_HelpXml	stXml;
						// If GetData fails, the row keeps a default xml and an untouched title.
						if(true == PFXmlMgr.Inst.m_xmlHelp.GetData(i, out stXml))
						{
							uiHelpItem.xml				= stXml;
							uiHelpItem.uiLabelTitle.text= stXml.szName;
						}

						// Assumes every help item prefab carries QUADELORDragableItem; without it
						// this line throws.
						QUADELORDragableItem	uiDragItem	= uiHelpItem.gameObject.GetComponent<QUADELORDragableItem>();
						uiDragItem.m_uiDragable	= uiDragable;
					}
				}
			}

			uiGridHelp.Reposition();
			uiDragable.updateBound	= true;
			m_IsLoaded				= true;
		}
	}
	#endregion

	void OnPressedOption(GameObject go)
	{
		PFSoundMgr.Inst.Play("7");
	}


}
