/*
 * Shows one shop entry for an item record (image, price, level or mastery lock, taste badge, plant
 * harvest info, grade and slot badges, button caption) and turns clicks into selection, a group
 * popup, edit-mode placement, a purchase popup or an in-app payment. Assigning itemXml fills the
 * widgets once. Update then loads textures for atlas-less items only while this entry's collider
 * overlaps the shop dialog's collider, and unloads them when it leaves. It also starts and stops a
 * once-per-second price refresh to match. Entries whose group holds more than one item ID load one
 * texture per member and show the one picked by the shop's selTexture counter.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PFDlgItemShopItem : MonoBehaviour
{
	public QUADELORTexture			uiImageTexture;
	public QUADELORImage			uiImageItem;
	public QUADELORImage			uiImagePrice;
	public QUADELORImage			uiImageBG;
	public QUADELORImage			uiImageLVLock;
	public QUADELORImage			uiImageLike;
	public QUADELORLabel			uiLableName;
	public QUADELORLabel			uiLablePrice;
	public QUADELORLabel			uiLableLV;
	public QUADELORLabel			uiLableLike;
	public QUADELORButton			uiButton;
	public QUADELORImage			uiImageCookLock;
	public QUADELORLabel			uiLabelCookLv;
	public QUADELORLabel			uiLabelBtnTitle;
	public QUADELORLabel			uiLabelGrade;
	public QUADELORImage			uiImageGrade;
	public QUADELORLabel			uiLabelAddInven;
	public QUADELORImage			uiImageAddInven;
	public BoxCollider			uiBoxCollider;
	public QUADELORLabel			uiLabelEvent;
	public GameObject			goReqLV;
	public GameObject			goReqMasteryLV;
	public GameObject			goLike;
	public GameObject			goFirstEvent;
	public QUADELORLabel			uiLabelFirstEvent;
	public QUADELORImage			uiImageMaterial;
	public QUADELORLabel			uiLabelTime;
	public QUADELORLabel			uiLabelAmount;
	public GameObject			goPlant;	// 식물 이라면
	/// <summary>
	/// One slot per group member, or a single slot for a lone item, filled by _UpdateTexture;
	/// cleared and released through EVDAZOTextureMgr.Remove when the entry leaves view or is
	/// disabled, which also keeps the appends in Update from growing it on every return.
	/// </summary>
	List<Texture2D>				m_listTexture	= new List<Texture2D>();
	/// <summary>
	/// Item IDs that share this item's nGroupID, looked up in hashGroup; null when the group has no
	/// entry, and a count above one turns the entry into a group entry.
	/// </summary>
	List<int>					m_listGroupID	= new List<int>();
	/// <summary>
	/// Target size for ReSizeImage; the itemXml setter reads it for atlas sprites, so imageSize has
	/// to be set before itemXml for that sizing to apply.
	/// </summary>
	Vector2						m_ptImageSize	= Vector2.zero;
	/// <summary>
	/// Set only for items without an atlas; Update loads a texture only when this is non-empty.
	/// </summary>
	string						m_strImage		= string.Empty;
	/// <summary>
	/// Group member index currently on the widget; -1 makes Update apply the shop's selection again
	/// on its next pass.
	/// </summary>
	int							m_nSelTexture	= -1;
	
	S_ItemXML					m_stItemXml;
	/// <summary>
	/// nData3 and nData4 are compared with the map size plus one for land expansion, and nData1 is
	/// the amount handed to the payment call in ClickSelectItem.
	/// </summary>
	S_ItemUseXml				m_stItemUse;	// 면적 때문에
	/// <summary>
	/// Filled by CheckLevel for plants from the plant table and read by IsEnableLV as the mastery
	/// threshold; other item types never use it.
	/// </summary>
	int							m_nPlantReqLv;							
	/// <summary>
	/// Created on first use of the material property; OnDestroy hands it to the panel for deletion
	/// or destroys it.
	/// </summary>
	Material					m_material;

	bool						m_IsHideItem = false;		// 면적을 확인해서 숨겨준다.

	bool						m_IsLoadImage = false;
	/// <summary>
	/// Static, so all entries share it; it holds the eItemUse of the last dollar-priced item sent
	/// to the payment SDK.
	/// </summary>
	public static E_ITEM_USE	g_eItemUse;

	public S_ItemXML itemXml
	{
		get { return m_stItemXml; }
		// Renames the GameObject to the item ID, reloads the use record, then rebuilds each block
		// in turn; CheckLevel has to run after m_stItemUse is loaded because the expansion checks
		// read its nData3 and nData4.
		set 
		{ 
			name = value.dwItemID.ToString();

			m_listGroupID = null;
			m_stItemXml = value;
			PFXmlMgr.Inst.m_xmlItemUse.GetData(m_stItemXml.dwItemID, out m_stItemUse); 
			if (null != goPlant)
			{
				if (E_ITEM_TYPE.Plant == m_stItemXml.eType)
				{
					S_PlantXml stPlant;
					if (PFXmlMgr.Inst.m_xmlPlant.GetData(m_stItemXml.dwItemID, out stPlant))
					{
						uiImageMaterial.spriteName = stPlant.dwHarvestID.ToString();                      
            			QUADELORWidget.ReSizeImage(uiImageMaterial, PFConfig.m_ptImageSizeRecipeMatl);
						// Harvest count shown with an "x" prefix, e.g. an amount of 3 shows "x3".
						uiLabelAmount.text = "x" + stPlant.nAmount.ToString();
						_SetTime(stPlant.nRegenTime);
					}
					
					goPlant.SetActive(true);
				}
				else
				{
					goPlant.SetActive(false);
				}
			}

			// 이미지를 처리한다.
			if (string.IsNullOrEmpty(m_stItemXml.szAtlas))
			{
				uiImageTexture.material = material;
				// Only the path is stored here; the texture itself is loaded by Update once the
				// entry is inside the dialog's collider bounds.
				m_strImage = "Texture/" + PFXmlItem.GetPath(m_stItemXml.eType) + "/" + m_stItemXml.szImage;
				uiImageItem.gameObject.SetActive(false);
				uiImageTexture.gameObject.SetActive(true);
			}
			else
			{
				uiImageItem.atlas = PFResource.FindAtlas(m_stItemXml.szAtlas);
				uiImageItem.spriteName = m_stItemXml.szImage;
				uiImageItem.gameObject.SetActive(true);
				   
				// Resized with m_ptImageSize, which must already hold the cell size.
				QUADELORWidget.ReSizeImage(uiImageItem, m_ptImageSize);

				uiImageTexture.gameObject.SetActive(false);
			}

			// Leaves m_listGroupID null when the group ID has no entry, which every later group
			// check treats as a single item.
			PFXmlMgr.Inst.m_xmlItem.hashGroup.TryGetValue(m_stItemXml.nGroupID, out m_listGroupID);

			if (m_stItemXml.nTastePoint != 0)
			{
				// Group entries show one common badge; single items pick a badge by target people,
				// and an unlisted value keeps the previous sprite.
				if (null != m_listGroupID && m_listGroupID.Count > 1)
				{
					uiImageLike.spriteName = "Ui_InteriorShop_Box_Like_Common";
				}
				else
				{
					switch (m_stItemXml.ePeople)
					{
						case E_People.Old :
							uiImageLike.spriteName = "Ui_InteriorShop_Box_Like_Old";
							break;
						case E_People.Adult :
							uiImageLike.spriteName = "Ui_InteriorShop_Box_Like_Adult";
							break;
						case E_People.Young :
							uiImageLike.spriteName = "Ui_InteriorShop_Box_Like_Student";
							break;
						case E_People.Baby :
							uiImageLike.spriteName = "Ui_InteriorShop_Box_Like_Kid";
							break;
					}
				}

				uiImageLike.MakePixelPerfect();
				uiLableLike.text = "+" + m_stItemXml.nTastePoint.ToString();
				goLike.SetActive(true);
			}
			else
			{
				goLike.SetActive(false);
			}

			CheckLevel();

				if (0 < m_stItemXml.nReqCookLv)
				{
					if (m_stItemXml.eFoodType == E_FOOD_TYPE.E_FOOD_PIZZA || m_stItemXml.eFoodType == E_FOOD_TYPE.E_FOOD_PASTA)
					{
						if (null != uiLabelGrade)
						{
							string strGrade = PFConfig.GetCookGrade(m_stItemXml.nReqCookLv);
							// Grades of three or more characters are cut to three plus a period,
							// e.g. a five-letter grade becomes its first three letters and ".";
							// shorter grades show as they are.
							if (3 <= strGrade.Length)
							{
								uiLabelGrade.text = strGrade.Substring(0, 3) + ".";
							}
							else
							{
								uiLabelGrade.text = strGrade;
							}
							uiLabelGrade.gameObject.SetActive(true);
						}

						if (null != uiImageGrade)
						{
							// Sprite number is the required level plus one, e.g. nReqCookLv 2
							// selects "Ui_MainFood_Tab_BtnLv3_01".
							uiImageGrade.spriteName = "Ui_MainFood_Tab_BtnLv" + (m_stItemXml.nReqCookLv + 1) + "_01";
							uiImageGrade.gameObject.SetActive(true);
						}
					}
					else
					{
						if (null != uiLabelGrade)
						{
							uiLabelGrade.gameObject.SetActive(false);
						}

						if (null != uiImageGrade)
						{
							uiImageGrade.gameObject.SetActive(false);
						}
					}
				}
				else
				{
					if (null != uiLabelGrade)
					{
						uiLabelGrade.gameObject.SetActive(false);
					}
					
					if (null != uiImageGrade)
					{
						uiImageGrade.gameObject.SetActive(false);
					}
				}

			// 인벤토리 추가슬롯
			if (0 < m_stItemXml.nAddChargeCount)
			{
				// The add-slot badge appears only for salad or drink items with a positive count;
				// every other case hides both widgets.
				if (m_stItemXml.eFoodType == E_FOOD_TYPE.E_FOOD_SALAD || m_stItemXml.eFoodType == E_FOOD_TYPE.E_FOOD_DRINK)
				{
					if (null != uiLabelAddInven)
					{
						uiLabelAddInven.text = "+" + m_stItemXml.nAddChargeCount.ToString();
						uiLabelAddInven.gameObject.SetActive(true);
					}

					if (null != uiImageAddInven)
					{
						uiImageAddInven.gameObject.SetActive(true);
					}
				}
				else
				{
					if (null != uiLabelAddInven)
					{
						uiLabelAddInven.gameObject.SetActive(false);
					}
					
					if (null != uiImageAddInven)
					{
						uiImageAddInven.gameObject.SetActive(false);
					}
				}
			}
			else
			{
				if (null != uiLabelAddInven)
				{
					uiLabelAddInven.gameObject.SetActive(false);
				}
				
				if (null != uiImageAddInven)
				{
					uiImageAddInven.gameObject.SetActive(false);
				}
			}

			// 구입상점에 들어 왔을때는 그렇지 않는 경우가 있다.
			if (m_stItemXml.eItemUse != E_ITEM_USE.None)
			{
				// Items with a use get the buy caption; items with no use are placed in edit mode
				// and get the put caption.
				uiLabelBtnTitle.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_DO_BUY");
			}
			else
			{
				uiLabelBtnTitle.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_DO_PUT");
			}

			// Runs once now; Update repeats it every second once the texture is loaded.
			OnUpdatePrice();
		}
	}

	public bool	isHideItem
	{
		get { return m_IsHideItem; }
	}

	/// <summary>
	/// Created on first access with the Unlit/Transparent Colored shader, so reading it from Update
	/// or the setter allocates it if needed.
	/// </summary>
	public Material	material
	{
		get 
		{
			if (null == m_material)
			{
				m_material = new Material(Shader.Find("Unlit/Transparent Colored"));
			}
			return m_material;
		}
	}

	public Vector2 imageSize
	{
		get { return m_ptImageSize; }
		set { m_ptImageSize = value; }
	}

	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
		// Only atlas-less items manage textures; atlas sprites need no loading or unloading.
		if (string.IsNullOrEmpty(m_stItemXml.szAtlas))
		{
			// Visibility test: the entry counts as on screen while its collider bounds overlap the
			// shop dialog's collider bounds.
			if (!PFUIDataMgr.dlgItemShop.uiBoxCollider.bounds.Intersects(uiBoxCollider.bounds))
			{
				// Unloads only if something is showing, then stops the price refresh started at
				// load so hidden entries do no periodic work.
				if (null != uiImageTexture.mainTexture)
				{
					uiImageTexture.mainTexture = null;
						foreach (Texture2D tex in m_listTexture)
						{
							EVDAZOTextureMgr.Inst.Remove(tex);
						}
						m_listTexture.Clear();
					CancelInvoke("OnUpdatePrice");
				}
			}
			else
			{
				if (!m_IsLoadImage && null == material.mainTexture)
				{
					if (!string.IsNullOrEmpty(m_strImage))
					{
						if (null != m_listGroupID && m_listGroupID.Count > 1)
						{
							// Shop counter wrapped to the member count, e.g. selTexture 7 with 3
							// members gives index 1; every member is preloaded first, then the
							// selected one is loaded last so it ends up on the widget.
							int		nSelTexture = PFUIDataMgr.dlgItemShop.selTexture % m_listGroupID.Count;
							for (int i = 0; i < m_listGroupID.Count; ++i)
							{
								// A slot must exist before _LoadTexture indexes it.
								m_listTexture.Add(null);
								_LoadTexture(i, false);
							}
							uiImageTexture.mainTexture = _LoadTexture(nSelTexture, true);
							m_nSelTexture = nSelTexture;
						}
						else
						{
							m_listTexture.Add(null);
							uiImageTexture.mainTexture = _LoadTexture(0, true);
						}
						// Price refresh starts immediately and repeats every second until the
						// entry leaves view.
						InvokeRepeating("OnUpdatePrice", 0, 1f);
					}
				}


				if (null != m_listGroupID && m_listGroupID.Count > 1)
				{
					int		nSelTexture = PFUIDataMgr.dlgItemShop.selTexture % m_listGroupID.Count;

					// Switches the shown member when the shop counter moves on, using the textures
					// already cached.
					if (m_nSelTexture != nSelTexture)
					{
						uiImageTexture.mainTexture = _LoadTexture(nSelTexture, true);
						m_nSelTexture = nSelTexture;
					}
				}
			}
		}
	}

	void OnDestroy()
	{
		// 머티리얼 제거
		if (null != uiImageTexture)
		{
			// With a panel, deletion of the material is handed to the panel through
			// AddDeleteMaterial; without one it is destroyed at once.
			QUADELORPanel sp = uiImageTexture.panel;
			if (null == sp)
			{
				DestroyImmediate(m_material);
			}
			else
			{
				sp.AddDeleteMaterial(m_material);
			}
		}
	}

	void OnEnable()
	{
		// Skipped while the UI manager reports loading.
		if (QUADELORMgr.Inst.load)
		{
			return;
		}

		// -1 differs from every real index, so Update reapplies the selected group texture after
		// re-enabling.
		m_nSelTexture = -1;
		OnUpdatePrice();
	}

	void OnDisable()
	{
		// IsValid is checked before Inst because the manager may already be gone during teardown.
		if (!QUADELORMgr.IsValid())
		{
			return;
		}

		if (QUADELORMgr.Inst.load)
		{
			return;
		}
		// Releases textures while hidden; Update's load branch brings them back when the entry is
		// visible again.
		if (string.IsNullOrEmpty(m_stItemXml.szAtlas))
		{
			uiImageTexture.mainTexture = null;
			foreach (Texture2D tex in m_listTexture)
			{
				EVDAZOTextureMgr.Inst.Remove(tex);
			}
			m_listTexture.Clear();
		}
	}

	void OnUpdatePrice()
	{
		// Item ID 0 means no item has been assigned yet, e.g. when OnEnable runs before itemXml is
		// set.
		if (m_stItemXml.dwItemID == 0)
		{
			return;
		}

		int	nPrice = m_stItemXml.nPrice;
		int	nEventRate = 0;
		if (PFMgr.Inst.m_Event.IsDateIn(PFMgrEvent.E_TYPE.Item, m_stItemXml.dwItemID, out nEventRate, PFTimeManager.Inst.dateTimeNow))
		{
			// Discount rounds up, e.g. price 999 at rate 10 gives 899.1, shown as 900; price 1000
			// at rate 15 gives 850.
			nPrice = Mathf.CeilToInt(nPrice * (1f - (nEventRate / 100.0f)));
			if (null != uiLabelEvent)
			{
				uiLabelEvent.gameObject.SetActive(true);
			}
		}
		else
		{
			if (null != uiLabelEvent)
			{
				uiLabelEvent.gameObject.SetActive(false);
			}
		}

		// Dollar items are handled after this call because _UpdatePrice hides goFirstEvent only
		// for the other price types.
		_UpdatePrice(m_stItemXml.ePriceType, nPrice);


		if (m_stItemXml.ePriceType == E_Price.Dollar)
		{
			int	nEventCount = PFMgr.Inst.m_Event.GetInAppCount(m_stItemXml.dwItemID);
			// First-purchase bonus applies when the item has no recorded in-app count and the
			// matching account rate is positive; the rate includes the base 100, so a rate of 150
			// shows "+50%".
			if (E_ITEM_USE.Cach == m_stItemXml.eItemUse
				&& 0 == nEventCount
				&& 0 < PFMgr.Inst.m_Account.nInAppCashRate)
			{
				uiLabelFirstEvent.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_EVENT_FIRST");
				goFirstEvent.SetActive(true);
				uiLableName.text = string.Format("{0}\\(+{1}%)", m_stItemXml.szName, PFMgr.Inst.m_Account.nInAppCashRate - 100);
			}
			else if (E_ITEM_USE.Money == m_stItemXml.eItemUse
					 && 0 == nEventCount
				 	 && 0 < PFMgr.Inst.m_Account.nInAppGoldRate)
			{
				uiLabelFirstEvent.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_EVENT_FIRST");
				goFirstEvent.SetActive(true);
				uiLableName.text = string.Format("{0}\\(+{1}%)", m_stItemXml.szName, PFMgr.Inst.m_Account.nInAppGoldRate - 100);
			}
			else
			{
				goFirstEvent.SetActive(false);
				uiLableName.text = m_stItemXml.szName;
			}

		}
		else
		{
			uiLableName.text = m_stItemXml.szName;
		}
	}

	void OnClickSelectItem(GameObject go)
	{
		// Clicks are ignored while the shop's lock object is active.
		if (!PFUIDataMgr.dlgItemShop.goLock.activeSelf)
		{
			if (null != m_listGroupID && m_listGroupID.Count > 1)
			{
				// Group entries clear the shop selection and open the group dialog with the member
				// list and this record.
				PFUIDataMgr.dlgItemShop.selectItem = null;
				PFUIDataMgr.dlgItemShopGroup.listGroup = m_listGroupID;
				PFUIDataMgr.dlgItemShopGroup.itemXML = m_stItemXml;
				PFUIDataMgr.dlgItemShopGroup.ShowWindow(true);
			}
			else
			{
				// Locked when CheckLevel left either requirement marker active.
				bool		IsEnable = goReqLV.activeSelf || goReqMasteryLV.activeSelf ;
				Vector2		vtMapSize = EVDAZOMap.Inst.size;
				
				//Item중 확장 타일일떄만 예외적으로 내 타일 사이즈+1을 할 경우 잠금 없이 해제해 준다.
				if(0 < m_stItemUse.dwItemID && m_stItemUse.nData3 == (int)vtMapSize.x + 1 && m_stItemUse.nData4 == (int)vtMapSize.y + 1)
				{
					// The next expansion (nData3 and nData4 each one more than the map's width and
					// height, e.g. 11 and 11 on a 10x10 map) is selectable even when a lock marker
					// is showing.
					IsEnable = false;
				}
				


				if (!IsEnable)
				{
					// The selection sound plays only when the selection changes.
					if(PFUIDataMgr.dlgItemShop.selectItem != uiButton.gameObject)
						PFSoundMgr.Inst.Play("10");
					PFUIDataMgr.dlgItemShop.selectItem = uiButton.gameObject;

					if (m_stItemXml.eFoodType == E_FOOD_TYPE.E_FOOD_PIZZA
					    || m_stItemXml.eFoodType == E_FOOD_TYPE.E_FOOD_PASTA)
					{
						if (0 < m_stItemXml.nReqCookLv)
						{
							// Help.etc carries the number shown by the help popup; the cook level
							// goes with popup 10 and the slot count with popup 11.
							PFMgr.Inst.m_Help.etc = m_stItemXml.nReqCookLv;
							
							PFMgr.Inst.m_Help.ShowHelpSimple(10);
						}
					}
					else if (m_stItemXml.eFoodType == E_FOOD_TYPE.E_FOOD_SALAD
					         || m_stItemXml.eFoodType == E_FOOD_TYPE.E_FOOD_DRINK)
					{
						if (0 < m_stItemXml.nAddChargeCount)
						{
							PFMgr.Inst.m_Help.etc = m_stItemXml.nAddChargeCount;
							
							PFMgr.Inst.m_Help.ShowHelpSimple(11);
						}
						else
						{
							PFMgr.Inst.m_Help.CloseHelpSimple();
						}
					}
				}
			}
		}
	}
	
	void OnClickPlacement(GameObject go)
	{
		// Registers this entry with the buy popup, then runs the shared path with no amount, buy
		// mode, and the current lock state.
		PFUIDataMgr.dlgPopupItemBuy.dlgInteriorShopItem = this;

		ClickSelectItem(m_stItemXml, m_stItemUse, -1, true, _IsEnableLv(), null);
	}

	/// <summary>
	/// Dollar-priced items go to the payment SDK; other items are routed by eItemUse to edit mode
	/// or a buy popup. Only the None path and unlisted uses reach the final ShowWindow(false).
	/// </summary>
	public static void	ClickSelectItem(S_ItemXML stItem, S_ItemUseXml stItemUse, int nAmount = -1, bool IsBuyMode = true, bool IsEnable = true, string strIndexPeriod = null)
	{
		if (stItem.ePriceType == E_Price.Dollar)
		{
			int		nCash = 0;
			int		nGold = 0;
			// nData1 is paid out as cash for cash items and as gold otherwise, e.g. a cash item
			// with nData1 100 calls Pay with gold 0 and cash 100.
			if (E_ITEM_USE.Cach == stItem.eItemUse)
			{
				nCash = stItemUse.nData1;
			}
			else
			{
				nGold = stItemUse.nData1;
			}
			g_eItemUse = stItem.eItemUse;

			ChinaSDKManager.Inst.Pay(stItem.dwItemID, stItem.nPrice, stItem.szName, nGold, nCash);
		}
		else
		{
			switch (stItem.eItemUse)
			{
				case E_ITEM_USE.None :
					PFUIDataMgr.dlgEditMode.uiShow.showImmediately = false;
					// Wall and Floor items turn on tile mode before edit mode opens.
					if (stItem.eType == E_ITEM_TYPE.Wall
					    || stItem.eType == E_ITEM_TYPE.Floor)
					{
						PFUIDataMgr.dlgEditMode.isTiileMode = true;
					}
					else
					{
						PFUIDataMgr.dlgEditMode.isTiileMode = false;
					}
        			PFUIDataMgr.dlgMainUI.OnClickEdit(null);

					switch (stItem.eType)
					{
						case E_ITEM_TYPE.OutdoorWall :
						case E_ITEM_TYPE.OutdoorFloor :
						case E_ITEM_TYPE.OutdoorPlantPot :
						case E_ITEM_TYPE.OutdoorDeco :
						case E_ITEM_TYPE.OutdoorFence :
						case E_ITEM_TYPE.IndoorWall :
						case E_ITEM_TYPE.IndoorFloor:
							PFData.Inst.inputEditMode.Select2st(stItem.dwItemID, nAmount);
        					PFUIDataMgr.dlgMainUI.SetChangeView(false);
							break;
			        	case E_ITEM_TYPE.Plant :
			        		// Plants go to the shop's chosen plant unit, or to the one FindEmpty
			        		// returns when none is chosen.
			        		PFData.Inst.inputEditMode.SelectPlant(stItem.dwItemID, null == PFUIDataMgr.dlgItemShop.objectPlantUnit ? PFMgr.Inst.m_Plant.FindEmpty(null) : PFUIDataMgr.dlgItemShop.objectPlantUnit);
        					PFUIDataMgr.dlgMainUI.SetChangeView(false);
							break;
						default :
							// Other placeable types pass the amount and period index and switch
							// the view with true, unlike the tile and plant cases.
							PFData.Inst.inputEditMode.Select(stItem.dwItemID, nAmount, strIndexPeriod);
        					PFUIDataMgr.dlgMainUI.SetChangeView(true);
							break;
					}


					// 튜토리얼 
					if (IsBuyMode)
					{
						PFMgr.Inst.m_Help.ShowHelpSimple(72);	// onEditmode
					}

				break;
				case E_ITEM_USE.Extend :
					// A locked expansion opens the extension popup and an unlocked one opens the
					// generic buy popup type 54; both return, so the shop stays open.
					if (!IsEnable)
					{
						PFUIDataMgr.dlgPopupItemBuyExtend.itemXml = stItem;
						PFUIDataMgr.dlgPopupItemBuyExtend.itemUseXml = stItemUse;
						PFUIDataMgr.dlgPopupItemBuyExtend.uiShow.show = true;
						return;
					}
					else
					{
						PFUIDataMgr.dlgPopupItemBuy.popType = 54;
						PFUIDataMgr.dlgPopupItemBuy.itemXml = stItem;
						PFUIDataMgr.dlgPopupItemBuy.itemUseXml = stItemUse;
						PFUIDataMgr.dlgPopupItemBuy.package = false;
						PFUIDataMgr.dlgPopupItemBuy.show = true;
						return;
					}
				case E_ITEM_USE.Money :
				case E_ITEM_USE.Cach :
				case E_ITEM_USE.ActionPoint :
				case E_ITEM_USE.ReduceTime :
				case E_ITEM_USE.EmploymentResetTime :
				case E_ITEM_USE.InvenSlotExtend :
				case E_ITEM_USE.Package :
				case E_ITEM_USE.SaveDecayFood :
				case E_ITEM_USE.SaveDecayPlant :
				case E_ITEM_USE.SpringCooler :
					PFUIDataMgr.dlgPopupItemBuy.popType = 54;
					PFUIDataMgr.dlgPopupItemBuy.itemXml = stItem;
					PFUIDataMgr.dlgPopupItemBuy.itemUseXml = stItemUse;
					PFUIDataMgr.dlgPopupItemBuy.package = stItem.eItemUse == E_ITEM_USE.Package ? true : false;
					PFUIDataMgr.dlgPopupItemBuy.show = true;
					// Returning here keeps the shop window open behind the buy popup.
					return;
			}
		
			PFUIDataMgr.dlgItemShop.ShowWindow(false);
		}
	}

	/// <summary>
	/// Determines if is enable lv the specified stItemXml stItemUseXml nPlantLV.
	/// </summary>
	/// <returns><c>true</c> if is enable lv the specified stItemXml stItemUseXml nPlantLV; otherwise, <c>false</c>.</returns>
	/// <param name="stItemXml">St item xml.</param>
	/// <param name="stItemUseXml">St item use xml.</param>
	/// <param name="nPlantLV">N plant lv.</param>
	public static bool IsEnableLV(ref S_ItemXML stItemXml, ref S_ItemUseXml stItemUseXml, int nPlantLV)
	{
		// Food tools compare total mastery size-up with nReqSizePt, plants compare it with
		// nPlantLV, and the rest compare user level with nReqLv. An expansion also needs exactly
		// the next size, so any smaller or larger land is false.
		switch (stItemXml.eType)
		{
			case E_ITEM_TYPE.Tool :
				switch (stItemXml.eFoodType)
				{
				case E_FOOD_TYPE.E_FOOD_PIZZA :
				case E_FOOD_TYPE.E_FOOD_PASTA :
				case E_FOOD_TYPE.E_FOOD_SALAD :
				case E_FOOD_TYPE.E_FOOD_DRINK :
				if (PFMgr.Inst.m_FoodMastery.totalsizeup >= stItemXml.nReqSizePt)
				{
					return true;
				}
					break;
				default :
				if (PFMgr.Inst.m_User.lv >= stItemXml.nReqLv)
				{
					return true;
				}
					break;
				}
				break;
			case E_ITEM_TYPE.Plant :
				if (PFMgr.Inst.m_FoodMastery.totalsizeup >= nPlantLV)
				{
					return true;
				}
				break;
			case E_ITEM_TYPE.ExpandLand:
				if (PFMgr.Inst.m_User.lv >= stItemXml.nReqLv)
				{
					Vector2		vtMapSize = EVDAZOMap.Inst.size;

					if (stItemUseXml.nData3 == (int)vtMapSize.x + 1
					    && stItemUseXml.nData4 == (int)vtMapSize.y + 1)
					{
						return true;
					}
				}
				break;
			default :
				if (PFMgr.Inst.m_User.lv >= stItemXml.nReqLv)
				{
					return true;
				}
				break;
		}

		return false;
	}

	public void	CheckLevel()
	{
		// Tools of other food types match no inner case and leave both markers as they were.
		switch (m_stItemXml.eType)
		{
			case E_ITEM_TYPE.Tool :
				switch (m_stItemXml.eFoodType)
				{
				case E_FOOD_TYPE.E_FOOD_PIZZA :
				case E_FOOD_TYPE.E_FOOD_PASTA :
				case E_FOOD_TYPE.E_FOOD_SALAD :
				case E_FOOD_TYPE.E_FOOD_DRINK :
					if (PFMgr.Inst.m_FoodMastery.totalsizeup < m_stItemXml.nReqSizePt)
					{
						// The label is updated only while the requirement is unmet.
						uiLabelCookLv.text = m_stItemXml.nReqSizePt.ToString();
						
					}
					
					if (_IsEnableLv())
					{
						goReqMasteryLV.SetActive(false);
					}
					else
					{
						goReqMasteryLV.SetActive(true);
					}
					goReqLV.SetActive(false);
					break;
				}
				break;
			case E_ITEM_TYPE.Plant :
				S_PlantXml stPlant;
				if (PFXmlMgr.Inst.m_xmlPlant.GetData(m_stItemXml.dwItemID, out stPlant))
				{
					// Cached before _IsEnableLV, which reads it as the plant threshold.
					m_nPlantReqLv = stPlant.nReqCookLv;
					if (PFMgr.Inst.m_FoodMastery.totalsizeup < m_nPlantReqLv)
					{
						uiLabelCookLv.text = m_nPlantReqLv.ToString();
						
					}
				}

				if (_IsEnableLv())
				{
					goReqMasteryLV.SetActive(false);
				}
				else
				{
					goReqMasteryLV.SetActive(true);
				}
				goReqLV.SetActive(false);
				break;
			default :
				if (null != uiLableLV)
				{
					uiLableLV.text = m_stItemXml.nReqLv.ToString();
				}
				
				if (_IsEnableLv())
				{
					goReqLV.SetActive(false);
				}
				else
				{
					goReqLV.SetActive(true);
				}
				goReqMasteryLV.SetActive(false);
				break;
		}

		// Reset each call; only expansions smaller in both dimensions than the next size are
		// hidden, e.g. on a 10x10 map an 11x10 expansion stays visible and a 10x10 one is hidden.
		m_IsHideItem = false;
		// 확장부지일 경우
		if (m_stItemXml.eType == E_ITEM_TYPE.ExpandLand)
		{
			Vector2		vtMapSize = EVDAZOMap.Inst.size;
			
			if (m_stItemUse.nData3 < (int)vtMapSize.x + 1
			    && m_stItemUse.nData4 < (int)vtMapSize.y + 1)
			{
				m_IsHideItem = true;
			}
		}
	}

	Texture2D	_LoadTexture(int nSelTexture, bool IsCheck)
	{
		// Precondition: the slot must already exist in m_listTexture. A filled slot is reused
		// instead of loaded again.
		if (null == m_listTexture[nSelTexture])
		{
			// Reduces to loading whenever IsCheck is false or m_IsLoadImage is false.
			if (!IsCheck || IsCheck && !m_IsLoadImage)
			{
				S_ItemXML	stItemXml;
				if (null != m_listGroupID)
				{
					PFXmlMgr.Inst.m_xmlItem.GetItem(m_listGroupID[nSelTexture], out stItemXml);
				}
				else
				{
					stItemXml = m_stItemXml;
				}
				string strImage = "Texture/" + PFXmlItem.GetPath(stItemXml.eType) + "/" + stItemXml.szImage;
				// nUpdate is 1, so every load also puts the texture on the widget; the last call
				// decides what is shown, which is why Update loads the selected index last.
				_UpdateTexture(EVDAZOTextureMgr.Inst.Load(stItemXml.strPackage, strImage, TextureFormat.ARGB32),
				               nSelTexture,
				               1);

			}
			
		}
		else
		{
			_UpdateTexture(m_listTexture[nSelTexture], nSelTexture,
			               1);
		}
		return m_listTexture[nSelTexture];
	}

	bool	_IsEnableLv()
	{
		return IsEnableLV(ref m_stItemXml, ref m_stItemUse, m_nPlantReqLv);
	}


	void		_UpdateTexture(Texture2D tex, int nSelTexture, int nUpdate)
	{
		// Indexes beyond the list are ignored and nothing is shown.
		if (null != m_listTexture)
		{
			if (m_listTexture.Count <= nSelTexture)
			{
				return;
			}
			m_listTexture[nSelTexture] = tex;
		}
		// The widget changes when forced by nUpdate 1 or when the index is the one currently
		// selected.
		if (1 == nUpdate || m_nSelTexture == nSelTexture)
		{
			uiImageTexture.mainTexture = tex;
			QUADELORWidget.ReSizeImage(uiImageTexture, m_ptImageSize, EVDAZOTextureMgr.isLowMode);
		}

	}

	void		_UpdatePrice(E_Price ePriceType, int nPrice)
	{
		if (m_stItemXml.eType == E_ITEM_TYPE.ExpandLand)
		{
			Vector2		vtMapSize = EVDAZOMap.Inst.size;
			// The next expansion, while still locked, is priced in cash converted with
			// GetBuyMoney2Cash.
			if (m_stItemUse.nData3 == (int)vtMapSize.x + 1
			    && m_stItemUse.nData4 == (int)vtMapSize.y + 1
			    && !_IsEnableLv())
			{
				ePriceType = E_Price.cash;
				nPrice = PFConfig.GetBuyMoney2Cash(nPrice);
			}
		}

		switch (ePriceType)
		{
			case E_Price.money :
				if (null != goFirstEvent)
				{
					goFirstEvent.SetActive(false);
				}

				uiImagePrice.spriteName = "Ui_InteriorShop_Box_Money";
				uiImagePrice.gameObject.SetActive(true);
				// "n0" formats with group separators and no decimals, e.g. 12500 shows as "12,500"
				// under a culture that uses commas.
				uiLablePrice.text = nPrice.ToString("n0");
				break;
			case E_Price.cash :
				if (null != goFirstEvent)
				{
					goFirstEvent.SetActive(false);
				}

				uiImagePrice.spriteName = "Ui_InteriorShop_Box_Cash00";
				uiImagePrice.gameObject.SetActive(true);
				uiLablePrice.text = nPrice.ToString("n0");
				break;
			case E_Price.social :
				if (null != goFirstEvent)
				{
					goFirstEvent.SetActive(false);
				}

				uiImagePrice.spriteName = "Ui_InteriorShop_Box_Social";
				uiImagePrice.gameObject.SetActive(true);
				uiLablePrice.text = nPrice.ToString("n0");
				break;
			case E_Price.Dollar :
				uiImagePrice.gameObject.SetActive(false);
				// Dollar items show the item's own nPrice through Cash2UnitStr, not the nPrice
				// argument.
				uiLablePrice.text = string.Format(PFXmlMgr.Inst.m_xmlText.GetText("TEXT_CASH_UNIT"), ChinaSDKManager.Cash2UnitStr(PFResource.m_eLanguage, m_stItemXml.nPrice));

				// 구매 화면에서만 증정을 보여준다. 이벤트일때만.
				if (m_stItemXml.nAddXP == 1 && null != uiLabelEvent)
				{
					uiLabelEvent.gameObject.SetActive(true);
				}
				break;
		}
	}

	void		_SetTime(int nTime)
	{
		// Splits seconds into hours, minutes and seconds and skips zero parts, e.g. 3725 gives 1
		// hour, 2 min, 5 sec; 0 gives an empty label.
		string		strTime = string.Empty;

		if ((nTime / 3600) > 0)
		{
			strTime += (nTime / 3600).ToString() + PFXmlMgr.Inst.m_xmlText.GetText("TEXT_HOUR") + " ";
		}
		
		if ((nTime / 60 % 60) > 0)
		{
			strTime += (nTime / 60 % 60).ToString() + PFXmlMgr.Inst.m_xmlText.GetText("TEXT_MIN") + " ";
		}
		
		if ((nTime % 60) > 0)
		{
			strTime += (nTime % 60).ToString() + PFXmlMgr.Inst.m_xmlText.GetText("TEXT_SEC");
		}

		uiLabelTime.text = strTime;
	}
}
