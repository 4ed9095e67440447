/*
 * Floating edit dialog that follows the object being edited on screen and passes its button clicks
 * to the edit-mode input handler held by PFData. SetTarget gives the world-to-screen positioner
 * its target and camera and caches the target's layer image. Update then copies that image's rect
 * to the positioner every frame. The store, all-placement and buy clicks check game state first,
 * then either open a confirmation or warning popup or call the edit-mode handler directly.
 * OnClickAll fills m_arrayAll and m_nInvenCnt, and OnClickYes, set as the popup's Yes callback,
 * passes them to PlacementAllComplete, so the two must run in that order.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("PizzaHolic/UI/DlgEdit")]
public class PFDlgEdit : MonoBehaviour
{
    public QUADELORButton uiButtonOk;
    public QUADELORButton uiButtonInven;
    public QUADELORButton uiButtonRotate;
	public QUADELORLabel uiLabel2stName;
	public QUADELORPanel uiPanel;
	public QUADELORImage uiImageLike;
	public QUADELORLabel uiLabelLike;

    private EVDAZOLayerImage m_image;

	/// <summary>
	/// Fetches the positioner component from this object on first access and caches it, so later
	/// accesses skip GetComponent.
	/// </summary>
	public QUADELORPosWorld2Screen uiPosWorld2Screen
	{
		get
		{
			if (null == m_uiPosWorld2Screen)
			{
				m_uiPosWorld2Screen = GetComponent<QUADELORPosWorld2Screen>();
			}
			return m_uiPosWorld2Screen;
		}
	}
	private QUADELORPosWorld2Screen m_uiPosWorld2Screen;
	/// <summary>
	/// Filled by IsPlacementAll in OnClickAll and read back in OnClickYes; m_nInvenCnt stays -1
	/// until OnClickAll has run once.
	/// </summary>
	private ArrayList	m_arrayAll = new ArrayList();
	private int m_nInvenCnt = -1;

	/// <summary>
	/// Write-only switch; if the button is not assigned, the setter does nothing.
	/// </summary>
	public bool disableInven
	{
		set
		{
			if (null == uiButtonInven)
			{
				return;
			}
			uiButtonInven.disable = value;
		}
	}

	public bool disableRotate
	{
		set
		{
			if (null == uiButtonRotate)
			{
				return;
			}
			uiButtonRotate.disable = value;
		}
	}

	/// <summary>
	/// Picks the like-icon sprite for the customer group. A value matching none of the four cases
	/// keeps the current sprite, but MakePixelPerfect still runs.
	/// </summary>
	public E_People people
	{
		set
		{
			if (null == uiImageLike)
			{
				return;
			}
			
			switch (value)
			{
			case E_People.Old:		uiImageLike.spriteName = "Ui_InteriorShop_Box_Like_Old";		break;
			case E_People.Adult:	uiImageLike.spriteName = "Ui_InteriorShop_Box_Like_Adult";		break;
			case E_People.Young:	uiImageLike.spriteName = "Ui_InteriorShop_Box_Like_Student";	break;
			case E_People.Baby:		uiImageLike.spriteName = "Ui_InteriorShop_Box_Like_Kid";		break;
			}
			uiImageLike.MakePixelPerfect();
		}
	}

	/// <summary>
	/// Zero hides both the like label and the like icon. Any other value only writes the text and
	/// does not re-activate objects that an earlier zero hid.
	/// </summary>
	public int lp
	{
		set
		{
			if (null == uiLabelLike)
			{
				return;
			}
			
			if (0 == value)
			{
				uiLabelLike.gameObject.SetActive(false);
				uiImageLike.gameObject.SetActive(false);
			}
			else
			{
				uiLabelLike.text = value.ToString();
			}
		}
	}

	/// <summary>
	/// Keeps the positioner's rect in step with the target image, so the dialog tracks the object's
	/// on-screen bounds. It does nothing until SetTarget has found a layer image.
	/// </summary>
	void Update()
	{
		if (null != m_image)
		{
			uiPosWorld2Screen.rect = m_image.rect;
		}
	}

    void OnEnable()
    {
        // Skips all work while the manager's load flag is set.
        if (QUADELORMgr.Inst.load)
            return;
		
		Update(); // OnEnable은 호출되는 시점에 문제가 있는경우가 있으니 다른 함수에서 호출될수 있도록...
		
		// The null test goes through the property, which fills m_uiPosWorld2Screen, so the field
		// is set whenever the test passes. Calling the positioner's Update here places the dialog
		// now instead of waiting for its own Update.
		if (null != uiPosWorld2Screen)
		{
			m_uiPosWorld2Screen.Update();
		}
    }

    // 800X480 화면에 맞게 위치 조정
    void Awake()
    {
		transform.position = EVDAZOMath.GetPosition2Camera(800, 480, transform.position, PFConfig.m_fSrcCameraWidth);
    }

	/// <summary>
	/// objTarget must be non-null because GetComponent is called on it. If it has no
	/// EVDAZOLayerImage, m_image becomes null and Update stops changing the rect. The trailing
	/// Update makes the rect current at once.
	/// </summary>
	public void SetTarget(GameObject objTarget, Camera camera)
	{
		uiPosWorld2Screen.target = objTarget;
		uiPosWorld2Screen.mainCamera = camera;

		m_image = objTarget.GetComponent<EVDAZOLayerImage>();
		Update();
	}

	void OnPressMove(GameObject go)
	{
		PFData.Inst.inputEditMode.BeginMove();
	}

	void OnClickOk(GameObject go)
	{
		PFSoundMgr.Inst.Play("7");
		PFData.Inst.inputEditMode.PlacementComplete(null, false);
	}

	void OnClickCancel(GameObject go)
	{
		PFSoundMgr.Inst.Play("6");
		PFData.Inst.inputEditMode.PlacementCancel();
	}

	void OnClickRotate(GameObject go)
	{
        PFData.Inst.inputEditMode.SetDirection();
	}

	/// <summary>
	/// Before moving the selected item to the inventory, checks whether it still holds food or
	/// material. If it does, it opens a confirmation or an OK warning and returns. Otherwise
	/// control falls through to PlacementToInven, as it does for every item type other than Tool
	/// and FoodTable.
	/// </summary>
	void OnClickStore(GameObject go)
	{
		int nItemIndex = PFData.Inst.inputEditMode.place.nItemIndex;
		switch (PFData.Inst.inputEditMode.itemxml.eType)
		{
		case E_ITEM_TYPE.Tool:
			{
				switch (PFData.Inst.inputEditMode.itemxml.eFoodType)
				{
				case E_FOOD_TYPE.E_FOOD_PIZZA:
				case E_FOOD_TYPE.E_FOOD_PASTA:
					{
						//피자. 파스타.
						S_MainFood stFood = PFMgr.Inst.m_MainFood.Find(nItemIndex);
						// A nonzero nFoodID asks for confirmation. A missing entry or a zero id
						// moves on to the upgrade check.
						if (null != stFood)
						{
							if (0 != stFood.nFoodID)
							{
								// 넣어 두겠습니까 ?
								PFUIDataMgr.dlgPopupMoveInven.popType = (int)E_POPUP.MovetoInvenCooking;
								PFUIDataMgr.dlgPopupMoveInven.uiShow.show = true;
								return;
							}
						}
						S_Upgrade stUp = PFMgr.Inst.m_MainFood.FindUpgrade(nItemIndex);
						if (null != stUp)
						{
							// An item being upgraded only gets an OK message and is not moved.
							if (stUp.IsUpgrade)
							{
								// 각종은 리모델링 중 설치 금지
								PFUIDataMgr.dlgPopupOK.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_NOT_MOVETOINVEN_UPGRADE");
								PFUIDataMgr.dlgPopupOK.uiShow.show = true;								
								return;
							}
						}
					}
					break;
				case E_FOOD_TYPE.E_FOOD_DRINK:
					{
						//음료
						if (!PFMgr.Inst.m_VM.IsEmptyMaterial(nItemIndex))
						{
							// 넣어 두겠습니까 ?
							PFUIDataMgr.dlgPopupMoveInven.popType = (int)E_POPUP.MovetoInvenVending;
							PFUIDataMgr.dlgPopupMoveInven.uiShow.show = true;
							return;
						}
						
					}
					break;
				case E_FOOD_TYPE.E_FOOD_SALAD:
					{
						//샐러드
						S_DailyFood stDaily = PFMgr.Inst.m_DailyFood.Find(nItemIndex);
						if (null != stDaily)
						{							
							// Any salad state other than None blocks the move with a message. In
							// the None state, having material asks for confirmation; having none
							// moves the item directly.
							if (stDaily.eState != E_DailyState.None)
							{
								// 재료 확인
								PFUIDataMgr.dlgPopupOK.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_NOT_STORAGE");
								PFUIDataMgr.dlgPopupOK.uiShow.show = true;								
								return;
							}
							else if (PFMgr.Inst.m_DailyFood.IsHaveMaterial(nItemIndex, 1))
							{
								// 넣어 두겠습니까 ?
								PFUIDataMgr.dlgPopupMoveInven.popType = (int)E_POPUP.MovetoInvenSalad;
								PFUIDataMgr.dlgPopupMoveInven.uiShow.show = true;
								return;
							}
						}
					}
					break;
				}
			}
			break;
		case E_ITEM_TYPE.FoodTable:
			{
				S_FoodTable stTable = PFMgr.Inst.m_FoodTable.Find(nItemIndex);
				if (null != stTable)
				{
					// Asks only when a food id is set and the amount is above zero. For example, a
					// set food id with amount 0 is moved directly.
					if (0 != stTable.nFoodID && 0 < stTable.vcAmount.value)
					{
						//서비스 공구. (서비스용기)
						// 넣어 두겠습니까 ?
						PFUIDataMgr.dlgPopupMoveInven.popType = (int)E_POPUP.MovetoInvenFoodTable;
						PFUIDataMgr.dlgPopupMoveInven.uiShow.show = true;
						return;
					}
				}
			}
			break;
		}
		
		//창고로 옮긴다. (재료 있는거는 옮기면 안된다.)
		PFData.Inst.inputEditMode.PlacementToInven();
	}
	
    //결제모드
	void OnClickBuyMode(GameObject go)
	{
		// Looks up the item's use data by item id and opens the shop selection for it. The bool
		// that GetData returns is not checked.
		S_ItemXML xml = PFData.Inst.inputEditMode.itemxml;

		S_ItemUseXml useXml;
		PFXmlMgr.Inst.m_xmlItemUse.GetData(xml.dwItemID, out useXml);

		PFDlgItemShopItem.ClickSelectItem(xml, useXml, -1, true, true, null);
	}
	
	void OnClickAll(GameObject go)
	{
		E_POPUP ePopup = E_POPUP.Total;

		E_Price ePrice;
		int nMoney;
		// The returned count times the unit price nMoney gives the total. The same call fills
		// m_arrayAll and m_nInvenCnt for OnClickYes.
		int nCnt = PFData.Inst.inputEditMode.IsPlacementAll(ref m_arrayAll, out ePrice, out nMoney, out m_nInvenCnt);
		string strFormat = string.Empty;
		if (0 < nCnt)
		{
			// For example, a unit price of 500 and 3 items give 1500.
			int nTotal = nMoney*nCnt;

			int nNeedBuy = PFMgrInterior.GetBuyItem(ePrice, nMoney, nCnt, false);
			// A positive shortfall from GetBuyItem opens a lack-of-currency popup with the amount
			// in red and ends the click without the all-placement popup. "n0" adds group
			// separators, so 12500 shows as 12,500 in an English culture.
			if (0 < nNeedBuy)
			{
				strFormat = "[FF0000FF]" + nNeedBuy.ToString("n0") + "[-]";
				switch (ePrice)
				{
				case E_Price.money:
					PFUIDataMgr.dlgPopupSocialMsgOK.price = nNeedBuy;
					PFUIDataMgr.dlgPopupSocialMsgOK.popType = (int)E_POPUP.LackMoney1;
					PFUIDataMgr.dlgPopupSocialMsgOK.SetText(strFormat);
					PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;
					break;
				case E_Price.cash:
					PFUIDataMgr.dlgPopupSocialMsgOK.price = nNeedBuy;
					PFUIDataMgr.dlgPopupSocialMsgOK.popType = (int)E_POPUP.LackCash1;
					PFUIDataMgr.dlgPopupSocialMsgOK.SetText(strFormat);
					PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;
					break;
				case E_Price.social:
					// Unlike the money and cash cases, the social case does not set price.
					PFUIDataMgr.dlgPopupSocialMsgOK.popType = (int)E_POPUP.LackSocial1;
					PFUIDataMgr.dlgPopupSocialMsgOK.SetText(strFormat);
					PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;
					break;
				}

				return;
			}
			else
			{
				// When affordable, the total is shown in green, and the currency picks the popup
				// type.
				strFormat = "[00FF00FF]" + nTotal.ToString("n0") + "[-]";		
				switch (ePrice)
				{
				case E_Price.money:		ePopup = E_POPUP.AllPlacementInvenMoney;	break;
				case E_Price.cash:		ePopup = E_POPUP.AllPlacementInvenCash;		break;
				case E_Price.social:	ePopup = E_POPUP.AllPlacementInvenSocial;	break;
				}
				PFUIDataMgr.dlgPopupAllPlacement.popType = (int)ePopup;
			}
		}
		else
		{
			// With a zero count, the plain all-placement popup is shown with an empty strFormat.
			PFUIDataMgr.dlgPopupAllPlacement.popType = (int)E_POPUP.AllPlacement;
		}

		PFUIDataMgr.dlgPopupAllPlacement.SetText(strFormat);
		// Routes the popup's Yes button by name to OnClickYes on this object.
		PFUIDataMgr.dlgPopupAllPlacement.uiButtonMsgYes.target = gameObject;
		PFUIDataMgr.dlgPopupAllPlacement.uiButtonMsgYes.functionName = "OnClickYes";
		PFUIDataMgr.dlgPopupAllPlacement.uiShow.show = true;
	}

	void OnClickYes(GameObject go)
	{
		// Ignores the call unless the all-placement popup is showing, so a Yes after it closed
		// does not place again.
		if (!PFUIDataMgr.dlgPopupAllPlacement.uiShow.show)
		{
			return;
		}
		
		PFData.Inst.inputEditMode.PlacementAllComplete(m_arrayAll, m_nInvenCnt);
		PFUIDataMgr.dlgPopupAllPlacement.uiShow.show = false;
	}
}
