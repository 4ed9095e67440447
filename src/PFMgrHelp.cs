/*
 * Decides when to show the short help bubble and the help option and info dialogs. ShowHelpSimple
 * filters a help ID by an enable flag, the tutorial, an XML size threshold and a per-ID show
 * counter. It then picks a text, applies per-type handling, and either opens the bubble at once or
 * sets a delay. Update is called with a frame delta. It runs that delay, keeps the bubble's effect
 * placed over a main-food item, and moves the interior camera to that item once. Show counts live
 * only in memory, and Destroy clears them.
 */
using UnityEngine;
using System.Collections.Generic;

public class PFMgrHelp
{
	/// <summary>
	/// Per-ID show count. Because it is a struct, a counter in the list is changed by copying the
	/// element out, incrementing it and writing it back.
	/// </summary>
	public struct S_HelpSimple
	{
		public int nID;
		public int nShowCount;

		public S_HelpSimple(int _nID, int _nShowCount)
		{
			nID = _nID; nShowCount = _nShowCount;
		}

	}

	bool m_IsEnableSimple = false;

	/// <summary>
	/// Seconds before Update opens the bubble; zero means no show is pending. Only the AcvComplete
	/// case sets it, to 3.
	/// </summary>
	float m_fSimpleDelayTime = 0f;
	float m_fTime = 0f;
	List<S_HelpSimple> m_listShowCount = new List<S_HelpSimple>();

	/// <summary>
	/// Index of the main-food item the effect follows; -1 means none. This class sets it only from
	/// the itemindex setter and the ObjFoodRestTool case.
	/// </summary>
	int m_nItemIndex = -1;
	/// <summary>
	/// The Shop1F cases read this value either as a 1-based text index or as a number to insert
	/// into the text.
	/// </summary>
	int m_nEtc = 0;

	/// <summary>
	/// Set by the ObjFoodRestTool case so that Update moves the camera once and then clears it.
	/// </summary>
	bool m_IsCameraMove = false;

	//===============================================================
	public bool enableSimple		{ set { m_IsEnableSimple = value; } get { return m_IsEnableSimple; } }
	public int itemindex			{ set { m_nItemIndex = value; } }
	public int etc					{ set { m_nEtc = value; } }

	//===============================================================
	public PFMgrHelp()
	{
	}
	
	~PFMgrHelp()
	{
		m_listShowCount = null;
	}
	
	public void Destroy()
	{
		m_fSimpleDelayTime = 0f;
		m_fTime = 0f;
		m_listShowCount.Clear();
	}
	
	public void Update(float fDelta)
	{
		if (0f < m_fSimpleDelayTime)
		{
			m_fTime += fDelta;
			// Example: with a 3 s delay and 0.5 s frames, the bubble opens on the seventh frame,
			// when m_fTime reaches 3.5. Both the timer and the delay then return to zero.
			if (m_fTime > m_fSimpleDelayTime)
			{
				PFUIDataMgr.dlgHelpSimple.ShowWindow(true);
				m_fTime = 0f;
				m_fSimpleDelayTime = 0f;
			}
		}

		if (-1 != m_nItemIndex)
		{
			S_MainFood foodItem = PFMgr.Inst.m_MainFood.Find(m_nItemIndex);
			if (null != foodItem)
			{
				Vector3 vPos = Vector3.zero;
				Rect rect = foodItem.objectMainFood.image.rect;
				// Anchors at the middle of the image rect horizontally and at 80% of its height.
				// The point is then converted from interior-camera screen space into the UI
				// camera's world space.
				vPos.x = rect.x + (rect.width*0.5f);
				vPos.y = rect.y + (rect.height*0.8f);
				Vector3 vScreenPos = PFData.Inst.cameraInterior.WorldToScreenPoint(vPos);
				vScreenPos = QUADELORMgr.Inst.m_camera.ScreenToWorldPoint(vScreenPos);
				PFUIDataMgr.dlgHelpSimple.effectPosWorld = vScreenPos;
			}
		}

		if (m_nItemIndex != -1 && m_IsCameraMove)
		{
			S_MainFood foodItem = PFMgr.Inst.m_MainFood.Find(m_nItemIndex);
			PFData.Inst.camera2DInterior.MovePos(foodItem.objectMainFood.transform.position);
			m_IsCameraMove = false;
			PFUIDataMgr.dlgHelpSimple.effect = true;
		}
	}
	
	public void ShowHelpOption(E_Help_Option eType)
	{
		PFUIDataMgr.dlgHelpOption.index = (int)eType;
		PFUIDataMgr.dlgHelpOption.uiShow.show = true;
	}

	public void ShowHelpInfo(E_Help_Info eType, bool IsShow = true)
	{
		if (null == PFUIDataMgr.dlgHelpInfo)
			return;
		
		// Returns early when the dialog already has the requested visibility, so index is left
		// unchanged.
		if (IsShow == PFUIDataMgr.dlgHelpInfo.uiShow.show)
			return;
		
		PFUIDataMgr.dlgHelpInfo.index = (int)eType;
		PFUIDataMgr.dlgHelpInfo.uiShow.show = IsShow;
		// Showing the info dialog closes the simple bubble.
		if (IsShow) CloseHelpSimple();
	}
	
	public void ShowHelpSimple(int nID)
	{
		// ID 54 shows only while enableSimple is true. Nothing is shown during a tutorial.
		if (nID == 54 && m_IsEnableSimple == false)
			return;
		if (PFMgr.Inst.m_Tutorial.play)
			return;

		S_HelpSimpleXml stXml;
		if (PFXmlMgr.Inst.m_xmlHelpSimple.GetData(nID, out stXml))
		{
			// Help whose size threshold is at or below the player's total size-up no longer shows.
			if (stXml.nSizePt <= PFMgr.Inst.m_FoodMastery.totalsizeup)
				return;
			
			bool IsOK = false;
			bool IsAdd = true;
			
			for (int i=0; i<m_listShowCount.Count; i++)
			{
				if (nID == m_listShowCount[i].nID)
				{
					IsAdd = false;
					// A limit of zero or less means unlimited. Example with limit 2: the first
					// call adds count 1, the second raises it to 2, and the third returns here.
					if (0 < stXml.nShowLimitCount)
					{
						if (stXml.nShowLimitCount <= m_listShowCount[i].nShowCount)
							return;
					}
					IsOK = true;
					S_HelpSimple stHelpSimple = m_listShowCount[i];
					// The counter is raised before the per-type checks below, so a call that later
					// returns early still uses up one show.
					stHelpSimple.nShowCount++;
					m_listShowCount[i] = stHelpSimple;
					break;
				}
			}
			
			if (IsAdd)
			{
				IsOK = true;
				m_listShowCount.Add(new S_HelpSimple(nID, 1));
			}
			
			if (IsOK)
			{
				if (null != PFUIDataMgr.dlgHelpInfo)
				{
					// Random.Range with int arguments excludes the upper bound, so one of the
					// first nTextCount texts is picked. Cases below may replace it.
					PFUIDataMgr.dlgHelpSimple.uiLabelText.text = stXml.szText[Random.Range(0, stXml.nTextCount)];
					PFUIDataMgr.dlgHelpSimple.type = (E_Help_Simple)nID;
					PFUIDataMgr.dlgHelpSimple.reset = true;
					m_fSimpleDelayTime = 0f;

					switch ((E_Help_Simple)nID)
					{					
					// etc selects text etc-1, so etc 2 picks szText[1]. Out-of-range values close
					// the bubble instead.
					case E_Help_Simple.Shop1FSelectMainfood:
						// 설명
						if (1 <= m_nEtc && m_nEtc <= stXml.szText.Length)
						{
							PFUIDataMgr.dlgHelpSimple.uiLabelText.text = stXml.szText[m_nEtc-1];
						}
						else
						{
							if (null != PFUIDataMgr.dlgHelpSimple.uiShow)
							{
								PFUIDataMgr.dlgHelpSimple.ShowWindow(false);
								return;
							}						
						}

						break;
						
					// Builds szText[0] + etc + szText[1] when present, so etc 3 with texts "A" and
					// "B" gives "A3B". Values below 1 close the bubble.
					case E_Help_Simple.Shop1FSelectFoodTools:
						// 설명+1
						if (1 <= m_nEtc)
						{
							PFUIDataMgr.dlgHelpSimple.uiLabelText.text = stXml.szText[0] + m_nEtc.ToString() + (stXml.szText.Length > 1 ?stXml.szText[1]:string.Empty);
						}
						else
						{
							if (null != PFUIDataMgr.dlgHelpSimple.uiShow)
							{
								PFUIDataMgr.dlgHelpSimple.ShowWindow(false);
								return;
							}						
						}
						break;
						
					case E_Help_Simple.AcvComplete:
					{
						// The only delayed case: Update opens the window three seconds later
						// instead of it opening below.
						m_fSimpleDelayTime = 3f;
						break;
					}
					case E_Help_Simple.EditOpenUIInterior:
					case E_Help_Simple.EditOpenUITile:
					{
						// Interior and tile edit help is dropped unless the main UI is in interior
						// view.
						if (!PFUIDataMgr.dlgMainUI.interiorView)
							return;
						break;
					}

					case E_Help_Simple.SocialVisitFriend:
						// Shown only while visiting (friend index not "0") with at least one drink
						// placed. The text comes from the first nTextCount-1 entries.
						if (PFMgr.Inst.m_Friend.index != "0" && PFMgr.Inst.m_Interior.GetPlacementFoodTypeCount(E_FOOD_TYPE.E_FOOD_DRINK) != 0)
							PFUIDataMgr.dlgHelpSimple.uiLabelText.text = stXml.szText[Random.Range(0, stXml.nTextCount - 1)];
						else
							return;
						break;

					case E_Help_Simple.ObjFoodRestTool:
						// Points the effect at the slot returned by FindEmpty and asks Update to
						// move the camera there.
						m_nItemIndex = PFMgr.Inst.m_MainFood.FindEmpty();
						m_IsCameraMove = true;
						break;

					case E_Help_Simple.AcvEnableReward:
						PFUIDataMgr.dlgAchievement.ResetScroll();
						break;								

					case E_Help_Simple.DrinkNotEnoughWater:
					{
						PFDlgVendingMachine vendingMachine = PFUIDataMgr.FindDlgVendingMachine(50);
						if (null != vendingMachine)
						{
							vendingMachine.ShowHelpEffect(true);
						}
					}
						break;

					case E_Help_Simple.DrinkNotEnoughMtrl:
					{
						PFDlgVendingMachine vendingMachine = PFUIDataMgr.FindDlgVendingMachine(50);
						if (null != vendingMachine)
						{
							vendingMachine.ShowHelpItemEffect(true);
						}
					}
						break;
					
					default:
						break;
					}
					// A nonzero delay leaves opening the bubble to Update.
					if (0f == m_fSimpleDelayTime)
						PFUIDataMgr.dlgHelpSimple.ShowWindow(true);
				}
			}
		}
	}
	
	public void CloseHelpSimple()
	{
		if (null != PFUIDataMgr.m_dlgHelpSimple)
		{
			if (PFUIDataMgr.dlgHelpSimple.uiShow.show)
			{
				PFUIDataMgr.dlgHelpSimple.ShowWindow(false);						
			}
		}
	}

	/// <summary>
	/// Returns false once the size threshold is passed, and true for an ID never shown. For a shown
	/// ID it returns true only when the limit is positive and not below the stored count; limit 2
	/// with count 2 gives true. With no limit, a shown ID gives false.
	/// </summary>
	public bool IsEnableHelpSimple(E_Help_Simple eType)
	{
		bool IsRet = true;
		S_HelpSimpleXml stXml;
		if (PFXmlMgr.Inst.m_xmlHelpSimple.GetData((int)eType, out stXml))
		{
			if (stXml.nSizePt <= PFMgr.Inst.m_FoodMastery.totalsizeup)
				return false;

			for (int i = 0; i < m_listShowCount.Count; i++)
			{
				if ((int)eType == m_listShowCount[i].nID)
				{
					IsRet = false;
					if (0 < stXml.nShowLimitCount)
					{
						if (stXml.nShowLimitCount >= m_listShowCount[i].nShowCount)
						{
							return true;
						}
					}
				}
			}
		}
		return IsRet;
	}
}
