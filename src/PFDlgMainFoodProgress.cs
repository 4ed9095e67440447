/*
 * Floats a progress bar over a world object and fills it as the current time nears an end time.
 * Setting dateTime turns the object and its tracker on; Update then sets the fill to one minus
 * remaining over total seconds and turns everything off once the end is reached.
 */
using System;
using UnityEngine;

[AddComponentMenu("PizzaHolic/State/DlgMainFoodProgress")]
public class PFDlgMainFoodProgress : MonoBehaviour
{
	public QUADELORProgressBar uiProgressBar;
	public QUADELORPanel uiPanel;

	QUADELORBase m_uiBase;
	QUADELORPosWorld2Screen m_uiPosWorld2Screen;

	EVDAZOLayerImage m_imageTarget;

	DateTime m_dateTime;
	
	float m_fTotalTime;

	public QUADELORBase uiBase
	{
		get
		{
			if (null == m_uiBase)
				m_uiBase = GetComponent<QUADELORBase>();

			return m_uiBase;
		}
	}

	public QUADELORPosWorld2Screen uiPosWorld2Screen
	{
		get
		{
			// Fetched lazily and given the interior camera when none is set; OnDisable clears this
			// cache so the component is fetched again.
			if (null == m_uiPosWorld2Screen)
				m_uiPosWorld2Screen = gameObject.GetComponent<QUADELORPosWorld2Screen>();

			if (null == m_uiPosWorld2Screen.mainCamera)
				m_uiPosWorld2Screen.mainCamera = PFData.Inst.cameraInterior;

			return m_uiPosWorld2Screen;
		}
	}

	public GameObject target
	{
		set
		{
			uiPosWorld2Screen.target = value;

			if (null != value)
			{
				m_imageTarget = value.GetComponent<EVDAZOLayerImage>();
			}
			else
			{
				m_imageTarget = null;
			}
		}
	}

	public DateTime dateTime
	{
		set
		{
			m_dateTime = value;
			
			gameObject.SetActive(true);
			uiPosWorld2Screen.enabled = true;
			enabled = true;
		}
	}

	public float totalTime
	{
		set { m_fTotalTime = value; }
	}

	void Update()
	{
		// The panel shows only when the friend index is "0" and UI panels are active.
		uiPanel.enabled = PFMgr.Inst.m_Friend.index == "0" && PFData.IsActiveUIPanel(true);

		TimeSpan timeGap = m_dateTime.Subtract(PFTimeManager.Inst.dateTimeNow);

		if (0 < timeGap.TotalSeconds)
		{
			// For example, 60 total seconds with 15 left gives a fill of 0.75.
			uiProgressBar.pos = 1 - (float)timeGap.TotalSeconds / m_fTotalTime;
		}
		else
		{
			gameObject.SetActive(false);
			uiPosWorld2Screen.enabled = false;
			enabled = false;
		}

		if (null != m_imageTarget)
		{
			if (uiPanel.enabled == true)
				uiPosWorld2Screen.rect = m_imageTarget.rect;
		}
	}

	void OnEnable()
	{
		if (PFData.IsValid() == false)
			return;

		if (QUADELORMgr.Inst.load == true)
			return;

		Update();
		uiPosWorld2Screen.Update();
	}

	void OnDisable()
	{
		if (QUADELORMgr.IsValid() == false)
			return;

		m_uiPosWorld2Screen = null;
	}

	public void OnClickProgress(GameObject go)
	{
		
	}
}
