/*
 * Map object for one daily food slot. Each frame it looks up its S_DailyFood entry by m_nIndex
 * and, in the owner's scene, shows a lazily created state dialog above itself. Once the entry's
 * timer runs out, it asks the daily-food manager to check the state. A click opens, in priority
 * order, the unclaimed-reward dialog, a blocked-path popup or the food request window. The id
 * setter reloads the object record, and xml caches the daily food XML per food id.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/Object/DailyFood")]
public class PFObjectDailyFood : PFObjectBase
{
	//////////////////////////////////////////////////////////////////////////
	EVDAZOLayerImage		m_image;
	S_DailyFood			m_pstDailyFood;
	S_DailyFoodXML		m_stDailyFoodXml;

	PFDlgDailyState		m_dlgState;
	/// <summary>
	/// Food id whose XML is currently held in m_stDailyFoodXml. It starts at 0, so the first read
	/// for any nonzero food id triggers a load.
	/// </summary>
	int					m_nFoodID		= 0;

	//-----------------------------------------------------------------------
	#region # 프로퍼티
	//--------------------------------------------------------------------------

	public override int id
    {
        get { return m_dwID; }
        set
        {
            // The object record is reloaded only when the id actually changes.
            if (m_dwID != value)
            {
                m_dwID = value;
                PFXmlMgr.Inst.m_xmlObjList.GetData(value, out m_stObject);
            }
        }
    }

	public S_DailyFoodXML xml
	{
		get 
		{
			// Reloads only when the entry's food id differs from the cached one. For example, a
			// change from 0 to 5 loads the XML for food 5 once, and later reads reuse it.
			if(m_nFoodID != m_pstDailyFood.nFoodID)
			{
				PFXmlMgr.Inst.m_xmlDailyFood.GetData(m_pstDailyFood.nFoodID, out m_stDailyFoodXml);
				m_nFoodID	= m_pstDailyFood.nFoodID;
			}

			return m_stDailyFoodXml;
		}
	}

	public EVDAZOLayerImage image
    {
        get
        {
            if (null == m_image)
            {
				m_image = GetComponent<EVDAZOLayerImage>();
            }
            return m_image;
        }
    }

	public PFDlgDailyState dlgState
    {
        get
        {
            if (null == m_dlgState)
            {
                GameObject objItem;
                // The dialog is created once per object, named with the id suffix, and reused
                // until OnDestroy removes it.
                objItem = QUADELORMgr.Inst.AddDlgItem(PFResource.FindUI("DlgDailyState"), "DlgDailyState_" + m_dwID.ToString());
                if (null != objItem)
                {
					Vector2 point 		= EVDAZOIsoMetric.GetPixel2Sel(PFConfig.m_ptTileSize, image.cachedTransform.position);
					m_dlgState			= objItem.GetComponent<PFDlgDailyState>();
					m_dlgState.target	= image.gameObject;
					// Draw depth is the sum of the two iso cell coordinates, so cell (3,4) gives
					// depth 7.
					m_dlgState.uiBase.depth	= (int)(point.x + point.y);
                }
            }
            return m_dlgState;
        }
    }
	#endregion 프로퍼티
	//--------------------------------------------------------------------------

    void Update()
	{
		if(PFData.IsValid() == false)	return;
		if(PFTimeManager.Inst.isWait)	return;

		// Stores the entry in the field for the rest of Update. No entry, or food id 0, skips the
		// dialog and timer logic entirely.
		if((m_pstDailyFood = PFMgr.Inst.m_DailyFood.Find(m_nIndex)) == null)	return;
		if(m_pstDailyFood.nFoodID == 0)											return;

		// 방문자 씬이 아닐 경우에만 dlgState를 출력
		if("0" == PFMgr.Inst.m_Friend.index)
		{
			// Finished states keep the result dialog shown until the reward is taken; this branch
			// never hides it.
			if (m_pstDailyFood.eState == E_DailyState.Success || m_pstDailyFood.eState == E_DailyState.successEnd ||
			    m_pstDailyFood.eState == E_DailyState.Fail    || m_pstDailyFood.eState == E_DailyState.FailEnd)
			{
				if (!m_pstDailyFood.IsGetReward)
				{
					if (!dlgState.gameObject.activeSelf)
					{
						dlgState.type = m_pstDailyFood.eState;
						dlgState.gameObject.SetActive(true);
					}
				}
			}
			else
			{
				bool bActive = false;

				// Finds the first required material slot with value 0; slots beyond
				// nReqMaterialCnt are ignored. The image is set only when the lookup succeeds and
				// differs, so it is not reassigned every frame. The dialog still activates even if
				// the lookup fails.
				for(int i = 0; i < m_pstDailyFood.vcMaterials.Length; i++)
				{
					if(i < m_pstDailyFood.stFoodXml.nReqMaterialCnt && m_pstDailyFood.vcMaterials[i].value == 0)
					{
						S_MATERIAL stMaterial;
						if(PFXmlMgr.Inst.m_xmlMaterial.GetData(m_pstDailyFood.stFoodXml.nReqMaterialID[i], out stMaterial) && (dlgState.image != stMaterial.szImage ))
						{
							dlgState.type	= E_DailyState.NoMaterial;
							dlgState.image	= stMaterial.szImage;
						}

						bActive			= true;
						break;
					}
				}

				// Toggles activity only on a change, so an already matching dialog is left alone.
				if(bActive != dlgState.gameObject.activeSelf)
				{
					dlgState.gameObject.SetActive(bActive);
				}
			}
		}

		// 아직 시간이 남았으면 끝!		
		System.DateTime dataTime = m_pstDailyFood.dateTime.AddSeconds(m_pstDailyFood.stDailyXml.nTime);
		// Remaining time is start + nTime - now. A start of 10:00 with nTime 600, read at 10:07,
		// gives 180 seconds.
		m_timeSpan = dataTime.Subtract(PFTimeManager.Inst.dateTimeNow);
		
		if(m_timeSpan.TotalSeconds > 0)	return;

		// 다음 상태는? 해당 결과 체크를 하면 다음 상태로 넘어갈 것이다.
        PFMgr.Inst.m_DailyFood.CheckState(m_pstDailyFood.nItemIndex);
    }

	// 객체 제거
    void OnDestroy()
	{
        if (null != m_dlgState)
        {
			// The dialog lives as a separate UI object, so it must be destroyed along with this
			// object.
			GameObject.Destroy(m_dlgState.gameObject);
			m_dlgState= null;
        }
    }

    //////////////////////////////////////////////////////////////////////////
    public override void OnClick()
    {
		// 방문자 씬이면 클릭을 방지한다.
		if("0" != PFMgr.Inst.m_Friend.index)	return;

		// Clicks are ignored while the edit-mode tutorial is playing.
		if(PFMgr.Inst.m_Tutorial.play && PFMgr.Inst.m_Tutorial.type == E_TUTORIAL_TYPE.EditMode)
		{
			return;
		}

		S_DailyFood dailyFood	= PFMgr.Inst.m_DailyFood.Find(m_nIndex);
		if(dailyFood == null)	return;
		// An unclaimed finished result takes priority; once the reward is taken, the click falls
		// through to the path and request checks.
		if(dailyFood.eState == E_DailyState.Success || dailyFood.eState == E_DailyState.successEnd || dailyFood.eState == E_DailyState.FailEnd || dailyFood.eState == E_DailyState.Fail)
		{
			if(dailyFood.IsGetReward == false)
			{
				dlgState.OnClickDaily(null);
				return;
			}
		}

		// 이동제한객체에 위치
		if(dailyFood.ePathState != E_PATH_STATE.Success)
		{
			PFUIDataMgr.dlgPopupSocialMsgOK.popType	= 70;
			PFUIDataMgr.dlgPopupSocialMsgOK.SetText(string.Empty);
			PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show	= true;
			return;
		}

		// 음식 요청 창을 띄운다.
		PFDlgDailyFood dlg	= PFUIDataMgr.FindDlgDaily(m_dwID);
		// If no request dialog exists for this id, the click does nothing.
		if(null != dlg)
		{
			dlg.index	= m_nIndex;
			dlg.ShowWindow(true);
		}
    }
}
