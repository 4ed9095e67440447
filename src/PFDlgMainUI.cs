/*
 * Runs the main in-game HUD. Awake localizes the menu titles and repositions the dialog, Start
 * starts the "new" badge move animations, and the click handlers open other dialogs reached
 * through PFUIDataMgr. The main menu popup and the social popup are kept mutually exclusive. The
 * m_IsNew flags remember pending badges, and a badge is only made visible while the popup holding
 * it is open: Mail sits under social, the rest under menu. Popup open state is saved in OnDisable
 * and reapplied in OnEnable. The class also switches between interior and another scene view and
 * flashes an item alarm image.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/UI/DlgMainUI")]
public class PFDlgMainUI : MonoBehaviour
{
	/// <summary>
	/// Indexes into uiImageNew, uiAniNew and m_IsNew. Achievement, NPC and Inventory (0 to 2)
	/// belong to the menu popup and Mail (3) to the social popup, so loops bounded by Mail cover
	/// only the menu badges.
	/// </summary>
	public enum E_NEW
	{
		Achievement = 0,
		NPC,
		Inventory,
		Mail,
		Total
	};
	public QUADELORPopupMenu			uiPopupMenu = null;
	public QUADELORPopupMenu			uiPopupSocial = null;

	public QUADELORShow				uiShow = null;
	public QUADELORImage				uiImageItemAlarm	= null;
	public QUADELORImage[]				uiImageNew			= null;
	public QUADELORAniObjectMove[]		uiAniNew			= null;

	public QUADELORLabel				uiLabelMenuTitle	= null;
	public QUADELORLabel				uiLabelEditTitle	= null;
	public QUADELORLabel				uiLabelSetupTitle	= null;
	public QUADELORLabel				uiLabelInvenTitle	= null;
	public QUADELORLabel				uiLabelShopTitle	= null;
	public QUADELORLabel				uiLabelAchieveTitle	= null;
	public QUADELORLabel				uiLabelBookTitle	= null;
	public QUADELORLabel				uiLabelNPCTitle		= null;
	public QUADELORLabel				uiLabelSocialTitle	= null;
	public QUADELORLabel				uiLabelProfileTitle	= null;
	public QUADELORLabel				uiLabelFriendTitle	= null;
	public QUADELORLabel				uiLabelMailTitle	= null;
	public QUADELORLabel				uiLabelRankingTitle	= null;

	/// <summary>
	/// One flag per badge, sized in Awake to uiImageNew.Length. A true entry means the badge should
	/// show whenever its popup is open, and it survives the popup closing.
	/// </summary>
	private bool[] 					m_IsNew = null;
	private bool					m_IsInteriorView= true;

	/// <summary>
	/// Popup state captured in OnDisable (1 shown, 0 hidden) and reset to 0 by ResetMenu. OnEnable
	/// deactivates the popup unless this is 1 or -1.
	/// </summary>
	private int						m_nShowMenu		= 0;
	private int						m_nShowSocial	= 0;

	/// <summary>
	/// Created lazily by alarmimgname on the first alarm and reused afterwards.
	/// </summary>
	private QUADELORAniAlpha			uiAniAlpha		= null;

	public bool interiorView { get { return m_IsInteriorView; } set { m_IsInteriorView = value; } }
	public QUADELORImage[] newMark { get { return uiImageNew; } set { uiImageNew = value; } }
	public QUADELORAniObjectMove[] newAni { get { return uiAniNew; } set { uiAniNew = value; } }
	public bool[] newIcon { get { return m_IsNew; } set { m_IsNew = value; } }

	public QUADELORImage alarmimg { get { return uiImageItemAlarm; } }
	public string alarmimgname
	{
		set
		{
			// The alarm only appears in interior view; outside it, the sprite name is not even
			// applied.
			if(false == m_IsInteriorView)
				return;

			uiImageItemAlarm.spriteName = value;
			// If the name resolves to no sprite, stop before resizing, animating or showing help.
			if(null == uiImageItemAlarm.sprite)
				return;

			QUADELORWidget.ReSizeImage(uiImageItemAlarm, PFConfig.m_ptImageSizeFloorAlarm);

			// The fade component is added once, running alpha 0 to 255 over 0.5 seconds.
			if(null == uiAniAlpha)
			{
				uiAniAlpha = uiImageItemAlarm.gameObject.AddComponent<QUADELORAniAlpha>();
				if(null != uiAniAlpha)
				{
					uiAniAlpha.image	= uiImageItemAlarm;
					uiAniAlpha.srccolor	= 0;
					uiAniAlpha.dstcolor	= 255;
					uiAniAlpha.time		= 0.5f;
				}
			}

			uiImageItemAlarm.gameObject.SetActive(true);
			// Each assignment restarts the fade with count 9 and shows help entry 54.
			uiAniAlpha.count	= 9;
			uiAniAlpha.play		= true;

			PFMgr.Inst.m_Help.ShowHelpSimple(54);
		}
	}

	void Start()
	{
		// Runs after Awake, binding each move animation to the badge at the same index, so
		// uiImageNew must be at least as long as uiAniNew. The alarm starts hidden until
		// alarmimgname is set.
		for(int i=0; i<uiAniNew.Length; i++)
		{
			uiAniNew[i].go		= uiImageNew[i].gameObject;
			uiAniNew[i].loop	= true;
			uiAniNew[i].SetData(31);
			uiAniNew[i].play	= true;
		}
		uiImageItemAlarm.gameObject.SetActive(false);
	}

	void Awake()
	{
		// Allocated here rather than in Start because OnEnable, which runs before Start, reads it.
		m_IsNew = new bool[uiImageNew.Length];

		// Repositions the dialog once through EVDAZOMath.GetPosition2Camera. Doing it in Awake
		// keeps it from being reapplied on every enable.
		var ptPos					= EVDAZOMath.GetPosition2Camera(800, 480, transform.position, PFConfig.m_fSrcCameraWidth);
		transform.position			= ptPos;

		uiLabelMenuTitle.text		= PFXmlMgr.Inst.m_xmlText.GetText("TEXT_MENU");
		uiLabelEditTitle.text		= PFXmlMgr.Inst.m_xmlText.GetText("TEXT_EDIT");
		uiLabelSetupTitle.text		= PFXmlMgr.Inst.m_xmlText.GetText("TEXT_SETUP");
		uiLabelInvenTitle.text		= PFXmlMgr.Inst.m_xmlText.GetText("TEXT_INVEN");
		uiLabelShopTitle.text		= PFXmlMgr.Inst.m_xmlText.GetText("TEXT_SHOP");
		uiLabelAchieveTitle.text	= PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ACHIEVE");
		uiLabelBookTitle.text		= PFXmlMgr.Inst.m_xmlText.GetText("TEXT_RECIPE");
		uiLabelNPCTitle.text		= PFXmlMgr.Inst.m_xmlText.GetText("TEXT_EMPLOY");
		uiLabelSocialTitle.text		= PFXmlMgr.Inst.m_xmlText.GetText("TEXT_SOCIAL");
		uiLabelProfileTitle.text	= PFXmlMgr.Inst.m_xmlText.GetText("TEXT_PROFILE");
		uiLabelFriendTitle.text		= PFXmlMgr.Inst.m_xmlText.GetText("TEXT_FRIEND");
		uiLabelMailTitle.text		= PFXmlMgr.Inst.m_xmlText.GetText("TEXT_MAIL");
		uiLabelRankingTitle.text	= PFXmlMgr.Inst.m_xmlText.GetText("TEXT_RANKING");
	}

	void OnEnable()
	{
		// Nothing is restored while QUADELORMgr is loading, matching OnDisable, which also skips
		// saving then.
		if(QUADELORMgr.Inst.load)
			return;

		if(null != uiPopupMenu)
		{
			// A saved value of 0 (popup closed when disabled, or never saved) deactivates the
			// popup; a value of 1 leaves it as it is.
			if(-1 != m_nShowMenu && 1 != m_nShowMenu)
			{
				uiPopupMenu.gameObject.SetActive(false);
			}
		}

		if(null != uiPopupSocial)
		{
			if(-1 != m_nShowSocial && 1 != m_nShowSocial)
			{
				uiPopupSocial.gameObject.SetActive(false);
			}
		}

		// Reapplies badges for the open menu popup, indices 0 to 2: Achievement, NPC and
		// Inventory.
		if(uiPopupMenu.show)
		{
			// 메뉴 축소 여부에 따른 메뉴 표시

			for(int i=0; i<3; i++)
			{
				if(null != uiImageNew[i])
					uiImageNew[i].gameObject.SetActive(m_IsNew[i]);
			}
		}

		if(uiPopupSocial.show)
		{
			// 메뉴 축소 여부에 따른 메뉴 표시
			int i = (int)E_NEW.Mail;
			if(null != uiImageNew[i])
				uiImageNew[i].gameObject.SetActive(m_IsNew[i]);
		}
	}

	void OnDisable()
	{
		if(false == QUADELORMgr.IsValid())				return;

		if(QUADELORMgr.Inst.load)
			return;

		// Records whether each popup was open so the next OnEnable can decide whether to hide it.
		m_nShowMenu	 = ((uiPopupMenu.show) == true) ? 1 : 0;
		m_nShowSocial = ((uiPopupSocial.show) == true) ? 1 : 0;
	}

	/// <summary>
	/// Closes both popups, clears the saved state and every badge flag, and hides all badge images.
	/// </summary>
	public void ResetMenu()
	{
		uiPopupMenu.show	= false;
		uiPopupSocial.show	= false;
		m_nShowMenu		= 0;
		m_nShowSocial	= 0;

		for(int i=0; i<uiImageNew.Length; i++)
		{
			m_IsNew[i] = false;
			if(null != uiImageNew[i])
				uiImageNew[i].gameObject.SetActive(m_IsNew[i]);
		}
	}

	public void OnClickSocial(GameObject go)
	{
		PFSoundMgr.Inst.Play("1");

		// The Mail badge shows only if its flag is set and the popup is now open. Opening social
		// also closes the menu popup.
		uiPopupSocial.show = !uiPopupSocial.show;

		uiImageNew[(int)E_NEW.Mail].gameObject.SetActive((uiPopupSocial.show == true) ? m_IsNew[(int)E_NEW.Mail] : false);

		// 하나가 켜지면 하나는 꺼진다.
		if(uiPopupMenu.show)
			uiPopupMenu.show = false;
	}

	void OnClickFriend(GameObject go)
	{
		// Each dialog opener first closes the inventory item popup when the inventory info dialog
		// exists.
		if(null != PFUIDataMgr.m_dlgInvenInfo)
			PFUIDataMgr.dlgPopupInvenItem.ShowWindow(false);

		PFSoundMgr.Inst.Play("4");

		PFUIDataMgr.dlgFriend.gameObject.SetActive(true);
	}

	void OnClickRecipeBook(GameObject go)
	{
		if(null != PFUIDataMgr.m_dlgInvenInfo)
			PFUIDataMgr.dlgPopupInvenItem.ShowWindow(false);

		PFSoundMgr.Inst.Play("4");

		PFUIDataMgr.dlgRecipeBook.show = true;
	}

	void OnClickAchievement(GameObject go)
	{
		if(null != PFUIDataMgr.m_dlgInvenInfo)
			PFUIDataMgr.dlgPopupInvenItem.ShowWindow(false);

		PFSoundMgr.Inst.Play("4");

		PFUIDataMgr.dlgAchievement.gameObject.SetActive(true);
		// Opening a dialog clears its badge both on screen and in m_IsNew, so later popup toggles
		// do not bring it back.
		uiImageNew[(int)E_NEW.Achievement].gameObject.SetActive(false);
		m_IsNew[(int)E_NEW.Achievement] = false;
	}

	public void OnClickMenu(GameObject go)
	{
		PFSoundMgr.Inst.Play("1");

		uiPopupMenu.show = !uiPopupMenu.show;

		// The loop stops before Mail, covering menu badges 0 to 2. A badge shows only when the
		// menu is now open and its flag is set.
		for(int i=0; i<(int)E_NEW.Mail; i++)
		{
			uiImageNew[i].gameObject.SetActive((uiPopupMenu.show == true) ? m_IsNew[i] : false);
		}

		// 하나가 켜지면 하나는 꺼진다.
		if(uiPopupSocial.show)
			uiPopupSocial.show = false;
	}

	public void OnClickOption(GameObject go)
	{
		if(null != PFUIDataMgr.m_dlgInvenInfo)
			PFUIDataMgr.dlgPopupInvenItem.ShowWindow(false);

		// An already-open dialog returns early, so the click sound is not replayed.
		if(PFUIDataMgr.dlgOption.uiShow.show)
			return;

		PFSoundMgr.Inst.Play("4");

		PFUIDataMgr.dlgOption.uiShow.show = true;
	}

	public void OnClickRecruitNPC(GameObject go)
	{
		if(null != PFUIDataMgr.m_dlgInvenInfo)
			PFUIDataMgr.dlgPopupInvenItem.ShowWindow(false);

		if(PFUIDataMgr.dlgNPCEmployment.gameObject.activeSelf)
			return;

		PFSoundMgr.Inst.Play("4");

		PFUIDataMgr.dlgNPCEmployment.show = true;
		uiImageNew[(int)E_NEW.NPC].gameObject.SetActive(false);
		m_IsNew[(int)E_NEW.NPC] = false;
	}

	public void OnClickEdit(GameObject go)
	{
		if(null != PFUIDataMgr.m_dlgInvenInfo)
			PFUIDataMgr.dlgPopupInvenItem.ShowWindow(false);

		if(PFUIDataMgr.dlgEditMode.uiShow.show)	return;

		PFSoundMgr.Inst.Play("4");

		// Hides the main HUD, food inventory, state panel (with no aspect check) and quest list
		// before entering edit mode.
		ShowWindowUI(false, true, false);
		PFUIDataMgr.dlgEditMode.uiShow.show = true;
	}

	public void OnClickInven(GameObject go)
	{
		if(null != PFUIDataMgr.m_dlgInvenInfo)
			PFUIDataMgr.dlgPopupInvenItem.ShowWindow(false);

		if(PFUIDataMgr.dlgInteriorInventory.gameObject.activeSelf)
			return;

		PFUIDataMgr.dlgInteriorInventory.gameObject.SetActive(true);
		PFSoundMgr.Inst.Play("4");

		uiImageNew[(int)E_NEW.Inventory].gameObject.SetActive(false);
		m_IsNew[(int)E_NEW.Inventory] = false;
	}

	public void OnClickShop(GameObject go)
	{
		if(null != PFUIDataMgr.m_dlgInvenInfo)
			PFUIDataMgr.dlgPopupInvenItem.ShowWindow(false);

		if(PFUIDataMgr.dlgItemShop.gameObject.activeSelf)
			return;

		PFSoundMgr.Inst.Play("4");

		if(false == PFUIDataMgr.dlgItemShop.gameObject.activeSelf)
			PFUIDataMgr.dlgItemShop.ShowWindow(true);

	}

	public void OnClickChange(GameObject go)
	{
		uiImageItemAlarm.gameObject.SetActive(false);
		PFMgr.Inst.m_Help.CloseHelpSimple();

		// A null go toggles the view without the hint check below.
		if(null != go)
		{
			// When switching back to interior, help 53 is shown if no main food object is in a
			// state other than Ready; an empty list also counts.
			if(!m_IsInteriorView)
			{
				bool IsNotWorking = true;
				var foods = PFMgr.Inst.m_MainFood.listMainFood;
				for(int i=0; i<foods.Count; i++)
				{
					if(null != foods[i].objectMainFood)
					{
						if(E_MAINFOOD_STATE.Ready != foods[i].objectMainFood.state)
						{
							IsNotWorking = false;
							break;
						}
					}
				}

				if(IsNotWorking)
					PFMgr.Inst.m_Help.ShowHelpSimple(53);
			}
		}

		// The sound is chosen from the view being left, then the view flips.
		PFSoundMgr.Inst.Play(((m_IsInteriorView) == true) ? "2" : "2-1");
		SetChangeView(!m_IsInteriorView);
	}

	public void OnClickProfile(GameObject go)
	{
		if(null != PFUIDataMgr.m_dlgInvenInfo)
			PFUIDataMgr.dlgPopupInvenItem.ShowWindow(false);

		if(PFUIDataMgr.dlgProfile.gameObject.activeSelf)
			return;

		PFSoundMgr.Inst.Play("4");

		PFUIDataMgr.dlgProfile.gameObject.SetActive(true);
	}

	public void OnClickMail(GameObject go)
	{
		if(null != PFUIDataMgr.m_dlgInvenInfo)
			PFUIDataMgr.dlgPopupInvenItem.ShowWindow(false);

		if(PFUIDataMgr.dlgMail.gameObject.activeSelf)
			return;

		PFSoundMgr.Inst.Play("4");

		PFUIDataMgr.dlgMail.gameObject.SetActive(true);
		uiImageNew[(int)E_NEW.Mail].gameObject.SetActive(false);
		m_IsNew[(int)E_NEW.Mail] = false;
	}
	public void OnClickRanking(GameObject go)
	{
		if(null != PFUIDataMgr.m_dlgInvenInfo)
			PFUIDataMgr.dlgPopupInvenItem.ShowWindow(false);

		if( PFUIDataMgr.dlgRanking.gameObject.activeSelf )
			return;
		PFSoundMgr.Inst.Play("4");

		PFUIDataMgr.dlgRanking.gameObject.SetActive(true);
	}

	public void SetChangeView(bool IsInterior)
	{
		// The scene changes first, and m_IsInteriorView is then updated to match it.
		PFData.Inst.sceneInterior.ChangeView(IsInterior, false);
		m_IsInteriorView = IsInterior;

		if(!m_IsInteriorView)
		{
			// Outside interior, the sunlight sprite shows only while the SaveDecayPlant item state
			// is HaveItem. Inside interior it is always hidden.
			PFUIDataMgr.dlgState.uiSpriteSunLight.gameObject.SetActive(
				(PFMgr.Inst.m_ItemPeirod.IsHaveItem(E_ITEM_USE.SaveDecayPlant) == E_ItemPeriod_State.HaveItem) ? true : false);
		}
		else
			PFUIDataMgr.dlgState.uiSpriteSunLight.gameObject.SetActive(false);
	}

	/// <summary>
	/// Records a badge flag and shows it immediately only if its popup is open; otherwise it
	/// appears on the next popup toggle or enable. Indexes at or beyond m_IsNew.Length are ignored,
	/// such as Total when uiImageNew has four entries.
	/// </summary>
	public void SetNewIcon(E_NEW eNew, bool IsShow = true)
	{
		int nIndex = (int)eNew;
		if(nIndex >= m_IsNew.Length)
			return;

		// An unchanged flag does nothing, so repeated calls do not touch the image.
		if(newIcon[nIndex] != IsShow)
		{
			m_IsNew[nIndex] = IsShow;

			if(E_NEW.Mail == eNew)
			{
				if(uiPopupSocial.show)
					uiImageNew[nIndex].gameObject.SetActive(IsShow);
			}
			else
			{
				if(uiPopupMenu.show)
					uiImageNew[nIndex].gameObject.SetActive(IsShow);
			}
		}
	}

	/// <summary>
	/// Shows or hides the HUD group together: food inventory, this dialog, optionally the state
	/// panel, and the quest list. It does nothing unless both managers are valid and m_Friend.index
	/// is "0".
	/// </summary>
	public static void ShowWindowUI(bool IsShow, bool IsStateUI, bool IsCheck)
	{
		if(false == PFMgr.IsValid() || false == QUADELORMgr.IsValid())
			return;

		if("0" != PFMgr.Inst.m_Friend.index)
			return;

		if(null != PFUIDataMgr.m_dlgFoodInven)		PFUIDataMgr.dlgFoodInven.uiShow.show	= IsShow;
		if(null != PFUIDataMgr.m_dlgMainUI)			PFUIDataMgr.dlgMainUI.uiShow.show		= IsShow;

		if(IsStateUI)
		{
			// With IsCheck set, the state panel is only switched on screens wider than 3:2. For
			// example, 1920x1080 gives 1.78 and is switched, while 1024x768 gives 1.33 and is left
			// alone.
			if(false == IsCheck || (IsCheck && 1.5f < ((float)Screen.width / (float)Screen.height)))
			{
				if(null != PFUIDataMgr.m_dlgState) PFUIDataMgr.dlgState.uiShow.show = IsShow;
			}
		}

		if(null != PFUIDataMgr.m_dlgQuestList) PFUIDataMgr.dlgQuestList.ShowWindow(IsShow); 
	}
}
