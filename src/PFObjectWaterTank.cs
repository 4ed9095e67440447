/*
 * Water tank map object that uses an array of unit sprites as a gauge. Its data is period item
 * entry 11. Each frame, Update compares that entry's two values with the thresholds nData2 and
 * nData3, raises m_IsEnableSkill and then m_IsFull, and shows the state dialog once full.
 * UpdateUnit maps the gauge value onto unit frames, and a click opens the reward dialog only while
 * the tank is full. Both dialogs are created lazily and destroyed with the object.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/Object/WaterTank")]
public class PFObjectWaterTank : PFObjectBase
{
	//////////////////////////////////////////////////////////////////////////

	public PFObjectWaterTankUnit[]	m_Unit;

	EVDAZOLayerImage				m_image;
	PFDlgWaterTankState			m_dlgState;
	PFDlgWaterTankProgress		m_dlgProgress;
	float						m_fTime			= 0;
	bool						m_IsFull		= false;
	bool						m_IsEnableSkill	= false;

	//////////////////////////////////////////////////////////////////////////
	public bool full
	{
		get { return m_IsFull; }
		set { m_IsFull = value; }
	}

	public bool skill
	{
		get { return m_IsEnableSkill; }
		set { m_IsEnableSkill = value; }
	}

	public EVDAZOLayerImage baseImage
	{
		get
		{
			if(m_image == null)
			{
				m_image = GetComponent<EVDAZOLayerImage>();
			}

			return m_image;
		}
	}

	public EVDAZOLayerSprite image
	{
		// Uses unit index 2, so m_Unit needs at least three entries; dlgState also anchors to this
		// unit.
		get { return m_Unit[2].image; }
	}

	public override bool isEnable
    {
		get { return (m_nEnable == 1) ? true : false; }
        set 
		{
            // As with the sprinkler, the assigned value is ignored and SpringCooler ownership
            // decides.
            int nEnable = (PFMgr.Inst.m_ItemPeirod.IsHaveItem(E_ITEM_USE.SpringCooler) == E_ItemPeriod_State.HaveItem) ? 1 : 0;

			if(baseImage != null)
            {
	            if(m_nEnable != nEnable)
	            {
	                m_nEnable = nEnable;

					for(int i = 0; i < m_Unit.Length; i++)
					{
						m_Unit[i].image.enabled	= (m_nEnable == 1) ? true : false;
					}

					if(m_nEnable == 1)
					{
						// Becoming enabled resets the dialog type to Total. This getter creates
						// the dialog hidden.
						dlgState.type	= PFDlgWaterTankState.E_WATERTANK_REWARD.Total;
					}
	            }
			}
        }
    }

	public PFDlgWaterTankState dlgState
	{
		get
		{
			if(m_dlgState == null)
			{
				GameObject objItem;
				objItem	= QUADELORMgr.Inst.AddDlgItem(PFResource.FindUI("DlgWaterTankState"), "DlgWaterTankState_" + m_dwID.ToString());
				if(objItem != null)
				{
					m_dlgState					= objItem.GetComponent<PFDlgWaterTankState>();
					m_dlgState.target			= m_Unit[2].image.gameObject;

					QUADELORBase uibase 	= objItem.GetComponent<QUADELORBase>();
					Vector2 depthPoint	= EVDAZOIsoMetric.GetPixel2Sel(PFConfig.m_ptTileSize, m_Unit[2].image.cachedTransform.position);

					objItem.SetActive(false);
					uibase.depth 	= (int)(depthPoint.x + depthPoint.y);
				}
			}

			return m_dlgState;
		}
	}

	public PFDlgWaterTankProgress dlgProgress
	{
		get
		{
			if(m_dlgProgress == null)
			{
				GameObject objItem;
				objItem	= QUADELORMgr.Inst.AddDlgItem(PFResource.FindUI("DlgWaterTankProgress"), "DlgWaterTankProgress_" + m_dwID.ToString());
				if(objItem != null)
				{
					m_dlgProgress					= objItem.GetComponent<PFDlgWaterTankProgress>();
					m_dlgProgress.target			= baseImage.gameObject;
					m_dlgProgress.objWaterTank		= this;

					S_ItemPeriod data	= this.data;
					// The bar range is the threshold values times 60; for example, nData3 5 gives
					// a max of 300. With no data, the range is 0 to 1.
					m_dlgProgress.uiProgressBar.max	= (data != null) ? data.stUseXml.nData3 * 60 : 1;
					m_dlgProgress.uiProgressBar.min	= (data != null) ? data.vcValue2.value * 60 : 0;

					QUADELORBase uibase 	= objItem.GetComponent<QUADELORBase>();
					Vector2 depthPoint	= EVDAZOIsoMetric.GetPixel2Sel(PFConfig.m_ptTileSize, baseImage.cachedTransform.position);

					objItem.SetActive(true);
					uibase.depth 	= (int)(depthPoint.x + depthPoint.y);
				}
			}

			return m_dlgProgress;
		}
	}

	public S_ItemPeriod data
	{
		get
		{
			return PFMgr.Inst.m_ItemPeirod.Find(11);
		}
	}
	//////////////////////////////////////////////////////////////////////////

	private void OnDestroy()
	{
		if(m_dlgState != null)
		{
			GameObject.Destroy(m_dlgState.gameObject);
			m_dlgState	= null;
		}

		if(m_dlgProgress != null)
		{
			GameObject.Destroy(m_dlgProgress.gameObject);
			m_dlgProgress	= null;
		}
	}

	public override void Start()
	{

	}

	private void Update()
	{
		if(PFData.IsValid() == false) return;

		OnUpdate();

		m_fTime	+= Time.deltaTime;

		S_ItemPeriod data	= this.data;
		if(data != null)
		{
			// 시간 충족 및 물 게이지가 가득차 있으면
			if(m_IsEnableSkill && !m_IsFull  && data.vcValue1.value >= data.stUseXml.nData2 && data.vcValue2.value >= data.stUseXml.nData3)
			{
				m_IsFull	= true;

				dlgState.gameObject.SetActive(true);
				dlgState.uiRandomImage.uiImage.spriteName = "DlgItemPeriodState_Icon";
				QUADELORWidget.ReSizeImage(dlgState.uiRandomImage.uiImage, PFConfig.m_ptImageSizeDlgState);
			}

			// 스킬 턴 타임
			if(!m_IsEnableSkill)
			{
				// When both thresholds are met, the skill is enabled.
				if(data.vcValue1.value >= data.stUseXml.nData2 && data.vcValue2.value >= data.stUseXml.nData3)
				{
					m_IsEnableSkill	= true;
					m_fTime			= 0;
				}
				// 쿨타임
				else if(dlgProgress.IsCooltime)
				{
					// During cooldown, the skill is enabled only when the second value equals
					// nData3 exactly.
					if(data.stUseXml.nData3 == data.vcValue2.value)
					{
						m_IsEnableSkill	= true;
					}
					m_fTime			= 0;
				}
			}
		}
	}

	public void UpdateUnit()
	{
		S_ItemPeriod data	= this.data;

		int nGauge			= (data != null) ? data.vcValue1.value : 0;
		// Each unit's share of the gauge; for example, nData2 100 across 4 units gives 25.
		int nUnitGauge		= (data != null) ? data.stUseXml.nData2 / m_Unit.Length : 0;

		// 스킬 턴이 아니면 게이지를 출력하지 않는다.
		if(data != null && data.vcValue2.value < data.stUseXml.nData3)
		{
			// Outside the skill turn, the gauge is shown as empty.
			nGauge			= 0;
		}

		for(int i = 0; i < m_Unit.Length; i++)
		{
			// Frame 0 means full, 1 partial and 2 empty. With gauge 60 and share 25, units 0 and 1
			// get 0, unit 2 gets 1 and unit 3 gets 2.
			if((nUnitGauge * (i + 1)) <= nGauge)
			{
				m_Unit[i].image.selMotion	= 0;
			}
			else if((nUnitGauge * i) < nGauge)
			{
				m_Unit[i].image.selMotion	= 1;
			}
			else
			{
				m_Unit[i].image.selMotion	= 2;
			}
		}
	}

	public void ResetUnit()
	{
		for(int i = 0; i < m_Unit.Length; i++)
		{
			// Every unit is cleared to empty before UpdateUnit recomputes the frames.
			m_Unit[i].image.selMotion	= 2;
		}

		UpdateUnit();
	}
	//////////////////////////////////////////////////////////////////////////
    public override void OnClick()
    {
		if("0" != PFMgr.Inst.m_Friend.index)			return;
		// Clicks do nothing until the tank is full.
		if(m_IsFull == false) return;

        dlgState.OnClickWaterTank(null);
    }
    //////////////////////////////////////////////////////////////////////////
}
