/*
 * Runs the water tank's cooldown bar, which follows the tank image on screen. Once per accumulated
 * second, it advances uiProgressBar.min, but only while the tank has data, is not in skill mode
 * and the bar is below .999. Every 60 steps it reports one unit to the item-period manager. When
 * the bar reaches .999, it clamps the bar, marks the cooldown as done and deactivates itself.
 * PFDlgWaterTankState later resets min, clears IsCooltime and reactivates it.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/State/DlgWaterTankProgress")]
public class PFDlgWaterTankProgress : MonoBehaviour
{
	public QUADELORPanel uiPanel;
	public QUADELORProgressBar uiProgressBar;	
	
	private QUADELORBase m_uiBase;
	private QUADELORPosWorld2Screen m_uiPosWorld2Screen;
	private EVDAZOLayerImage m_imageTarget;
	private PFObjectWaterTank m_objWaterTank;
	private float m_fTime = 0f;
	private bool m_IsCool = false;
	
	public QUADELORBase uiBase
	{
		get
		{
			if(null == m_uiBase)
			{
				m_uiBase = GetComponent<QUADELORBase>();
			}
			return m_uiBase;
		}
	}
	
	public bool IsCooltime
	{
		get { return m_IsCool; }
		set { m_IsCool = value; }
	}
	
	/// <summary>
	/// The camera is filled in only when missing; OnDisable drops the cached reference, so the
	/// lookup runs again after re-enabling.
	/// </summary>
	public QUADELORPosWorld2Screen uiPosWorld2Screen
	{
		get
		{
			if(null == m_uiPosWorld2Screen)
			{
				m_uiPosWorld2Screen = gameObject.GetComponent<QUADELORPosWorld2Screen>();
			}
			
			if(null == m_uiPosWorld2Screen.mainCamera)
			{
				m_uiPosWorld2Screen.mainCamera = PFData.Inst.cameraFunctionality;
			}
			return m_uiPosWorld2Screen;
		}
	}
	
	public GameObject target
	{
		set
		{
			uiPosWorld2Screen.target = value;
			if(null != value)
			{
				m_imageTarget = value.GetComponent<EVDAZOLayerImage>();
			}
			else
			{
				m_imageTarget = null;
			}
		}
	}
	
	public PFObjectWaterTank objWaterTank
	{
		set
		{
			m_objWaterTank = value;
		}		
	}
		
	void Update()
	{
		uiPanel.enabled = (null != m_objWaterTank) && PFData.IsActiveUIPanel(false);
		uiPosWorld2Screen.enabled = uiPanel.enabled;
		if(null != m_imageTarget && uiPanel.enabled)
		{
			uiPosWorld2Screen.rect = m_imageTarget.rect;
		}
		
		m_fTime += Time.deltaTime;
		if(1f <= m_fTime)
		{			
			// Subtracting 1 keeps the leftover fraction: 1.02 seconds advances one step and
			// carries 0.02. At most one step happens per frame.
			--m_fTime;
			if(null != m_objWaterTank
				&& null != m_objWaterTank.data
				&& !m_objWaterTank.skill
				&& .999f > uiProgressBar.pos)
			{				
				++uiProgressBar.min;
				// Every 60th value of min, such as 60 and 120, reports one unit of SpringCooler
				// use.
				if(0 == uiProgressBar.min % 60)
				{		
					PFMgr.Inst.m_ItemPeirod.UpdateItem( E_ITEM_USE.SpringCooler, 0, 0, 1, false );
				}
			}
		}
		
		if(.999f <= uiProgressBar.pos)
		{
			m_IsCool = true;
			uiProgressBar.pos = .999f; 
			gameObject.SetActive(false);						
		}		
	}
	
	void OnEnable()
	{
		if(false == PFData.IsValid())
		{
			return;
		}
		
		if(QUADELORMgr.Inst.load)
		{
			return;
		}
		
		Update();
		uiPosWorld2Screen.Update();			
		
	}
	
	void OnDisable()
	{
		if(false == QUADELORMgr.IsValid())
		{
			return;
		}
		
		m_uiPosWorld2Screen = null;
	}
}
