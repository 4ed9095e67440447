/*
 * Shows a progress bar over a sprouting plant and hides itself once sprouting ends. The target
 * setter fixes what the world-to-screen component follows and caches its image, and
 * objectPlantUnit supplies the plant data. Each Update recomputes the bar from the plant's end
 * time and the current time. Enabling runs Update at once, and clicking the bar fills and opens
 * the shared food-state dialog for that plant.
 */
using UnityEngine;
using System;

[AddComponentMenu("PizzaHolic/State/DlgPlantProgress")]
public class PFDlgPlantProgress : MonoBehaviour
{
    public QUADELORPanel			uiPanel;
    public QUADELORProgressBar		uiProgressBar;

    private QUADELORBase			m_uiBase;
    private QUADELORPosWorld2Screen	m_uiPosWorld2Screen;

    private EVDAZOLayerImage	m_imageTarget;
    private	PFObjectPlantUnit	m_objectPlantUnit;

	public QUADELORBase	uiBase
	{
		get
		{
			if (null == m_uiBase)
			{
				m_uiBase = GetComponent<QUADELORBase>();
			}
			return m_uiBase;
		}
	}

    public QUADELORPosWorld2Screen	uiPosWorld2Screen
    {
        get
        {
            if (null == m_uiPosWorld2Screen)
            {
                m_uiPosWorld2Screen = gameObject.GetComponent<QUADELORPosWorld2Screen>();
            }
            // The camera is filled in on access, so a positioner fetched again after OnDisable
            // dropped the cache still gets the functionality camera.
            if (null == m_uiPosWorld2Screen.mainCamera)
            {
                m_uiPosWorld2Screen.mainCamera = PFData.Inst.cameraFunctionality;
            }
            return m_uiPosWorld2Screen;
        }
    }

    public GameObject		target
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

	public PFObjectPlantUnit	objectPlantUnit
	{
		set	{ m_objectPlantUnit = value; }
	}

    public bool show
    {
        set
        {
            gameObject.SetActive(value);
            uiPosWorld2Screen.enabled = value;
            enabled = value;
        }
    }

    void Update()
    {
        uiPanel.enabled = ("0" == PFMgr.Inst.m_Friend.index) && (null != m_objectPlantUnit) && PFData.IsActiveUIPanel(false);
        uiPosWorld2Screen.enabled = uiPanel.enabled;

        if (null != m_objectPlantUnit)
        {
            TimeSpan time = m_objectPlantUnit.data.dateTime.Subtract(PFTimeManager.Inst.dateTimeNow);
            if (0 < time.TotalSeconds && E_PLANT_STATE.Sprout == m_objectPlantUnit.data.eState)
            {
                // Fills the bar by the elapsed fraction of the sprout time: with nSproutTime 100
                // and 25 seconds left, pos is 1 - 25/100 = 0.75.
                uiProgressBar.pos = 1.0f - (float)time.TotalSeconds / m_objectPlantUnit.data.stPlantXml.nSproutTime;
            }
            else
            {
                // Reached once no time remains or the plant has left the Sprout state; this does
                // the same as show = false, so the bar stays hidden until it is shown again.
                gameObject.SetActive(false);
                uiPosWorld2Screen.enabled = false;
                enabled = false;
            }

            if (null != m_imageTarget && uiPanel.enabled)
            {
                uiPosWorld2Screen.rect = m_imageTarget.rect;
            }
        }
    }

    // 스크립트가 활성화 될때 호출되는 함수.
    private void OnEnable()
    {
        if (!PFData.IsValid())
            return;

        if (QUADELORMgr.Inst.load)
            return;

        // Refreshes the bar and screen position at once, so the first frame after enabling is not
        // stale; skipped while the data is invalid or the UI manager is loading.
        Update();
        uiPosWorld2Screen.Update();
    }

    // 스크립트가 비활성화 될때 호출되는 함수.
    private void OnDisable()
    {
        if (!QUADELORMgr.IsValid())
            return;

        // Drops the cached positioner, so the next access fetches it again and re-checks the
        // camera.
        m_uiPosWorld2Screen = null;
    }

    //++UI Event
    public void OnClickProgress(GameObject go)
    {
        // 애셋에서 이미지 찾아서,
        PFUIDataMgr.dlgFoodState.upgrade = false;
        PFUIDataMgr.dlgFoodState.atlas = PFResource.FindAtlas("A_Object");
        PFUIDataMgr.dlgFoodState.image = "Sprout";
        // The name, pot id and position all come from the plant unit passed in through
        // objectPlantUnit.
        PFUIDataMgr.dlgFoodState.itemname = m_objectPlantUnit.data.stMaterialXml.szName;
        PFUIDataMgr.dlgFoodState.id = m_objectPlantUnit.plantPotID;
        PFUIDataMgr.dlgFoodState.index = m_objectPlantUnit.pos;
        PFUIDataMgr.dlgFoodState.enableRemove = false;         
        PFUIDataMgr.dlgFoodState.ShowWindow(true);
        // Amount and image are set after ShowWindow is called.
        PFUIDataMgr.dlgFoodState.amount = 0;
        PFUIDataMgr.dlgFoodState.SetImage(0);
    }
    //--UI Event
}
