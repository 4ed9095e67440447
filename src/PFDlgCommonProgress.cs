/*
 * Progress dialog that follows an image in the scene: assigning target points the world-to-screen
 * follower at it, and each frame it either finishes or keeps its panel and screen rect in sync. It
 * finishes once the bar reaches 0.999 with a target, or at once when shown without one, invoking
 * and clearing the callback, hiding itself and dropping the target. isInterior picks its camera
 * and layer, and OnEnable restarts the bar at 0.
 */
using UnityEngine;

#region PFDlgCommonProgress
[AddComponentMenu("PizzaHolic/State/DlgCommonProgress")]
public class PFDlgCommonProgress : MonoBehaviour 
{
	/// <summary>
	/// -1 means unset, so the first isInterior assignment applies camera and layer; 1 is interior
	/// and 0 functionality.
	/// </summary>
	private int m_nInterior = -1;
	
	public QUADELORPanel uiPanel;
	public QUADELORProgressBar uiProgress;
	
	public QUADELORShow uiShow;
	
	private QUADELORPosWorld2Screen m_uiPosWorld2Screen = null;
	public QUADELORPosWorld2Screen uiPosWorld2Screen
	{
		get
		{
			if(null == m_uiPosWorld2Screen)
			{
				m_uiPosWorld2Screen = gameObject.GetComponent<QUADELORPosWorld2Screen>();
			}
			return m_uiPosWorld2Screen;
		}
	}
	
	private EVDAZOLayerImage m_imageTarget = null;
	public EVDAZOLayerImage target
	{
		get
		{
			return m_imageTarget;
		}
		set
		{
			m_imageTarget = value;
			// A null target leaves the follower on its previous object.
			if(null != m_imageTarget)
			{
				uiPosWorld2Screen.target = m_imageTarget.gameObject;
			}
		}
	}
	
	public delegate void func(PFDlgCommonProgress dlgCommonProgress);
	private func m_func = null;
	public func callback
	{
		set
		{
			m_func = value;
		}
	}
	
	public bool isInterior
	{
		set
		{
			int nValue = value ? 1 : 0;
			// Unchanged modes are skipped, e.g. setting true twice sets camera and layer once.
			if(m_nInterior != nValue)
			{
				m_nInterior = nValue;
				if(1 == nValue)
				{
					uiPosWorld2Screen.mainCamera = PFData.Inst.cameraInterior;
					gameObject.layer = LayerMask.NameToLayer("Interior");
				}
				else
				{
					uiPosWorld2Screen.mainCamera = PFData.Inst.cameraFunctionality;
					gameObject.layer = LayerMask.NameToLayer("Functionality");
				}
			}
		}
	}

    private bool m_IsShowEditMode = false;
    public bool showEditMode
    {
        set
        {
            m_IsShowEditMode = value;
        }
    }

	
	private int m_nValue1;
	public int value1
	{
		get
		{
			return m_nValue1;
		}
		set
		{
			m_nValue1 = value;
		}
	}
	private int m_nValue2;
	public int value2
	{
		get
		{
			return m_nValue2;
		}
		set
		{
			m_nValue2 = value;
		}
	}
	
	private bool m_IsWater = false;
	public bool isWater
    {
        get
        {
            return m_IsWater;
        }
        set
        {
            m_IsWater= value;
        }
    }
	
	void Update()
	{
		// The finish test runs before the panel update, so on the finishing frame the panel and
		// rect are not refreshed.
		if(null == m_imageTarget && uiShow.show ||
		 (null != m_imageTarget && 0.999f <= uiProgress.pos))
		{
			if(null != m_func)
			{
				m_func(this);
				m_func = null;
			}
			uiShow.show = false;
			m_imageTarget = null;
		}
		else
		{
			// An unset mode of -1 counts as not interior when asking PFData whether the panel may
			// show.
			uiPanel.enabled = PFData.IsActiveUIPanel(1 == m_nInterior ? true : false, m_IsShowEditMode);
			if(null != m_imageTarget)
			{
				// Copies the target's rect each frame so the follower uses the image's current
				// rect.
				uiPosWorld2Screen.rect = m_imageTarget.rect;
			}
		}
	}
	
	void OnEnable()
	{
		if( !PFData.IsValid() )
			return;
		
		if(QUADELORMgr.Inst.load)
			return;
		
		uiProgress.pos = 0.0f;
		uiProgress.posAni = 1.0f;

        Update();   // UIPanel 껐다 켜지면서 New Pos 까지 모두 세팅 완료 해줌.
        uiPosWorld2Screen.Update();
	}
	
	void OnDisable()
	{
		if(!QUADELORMgr.IsValid())
			return;
		
		if(QUADELORMgr.Inst.load)
			return;
		
		// The follower reference is dropped so the next access looks it up again.
		m_uiPosWorld2Screen = null;
		m_func = null;
	}
	
	public void Reset()
	{
		m_imageTarget = null;
		m_func = null;
		// Resetting the mode to -1 forces the next isInterior assignment to reapply camera and
		// layer.
		m_nInterior = -1;
	}
}
#endregion
