/*
 * Places a clickable marker over a world object and opens the timed-item dialog when it is
 * clicked. Each frame Update enables the panel and collider only while the friend index is "0" and
 * the active-panel check passes. While enabled, it copies the target's layer-image rect into the
 * world-to-screen tracker. The tracker and base components are fetched lazily and cached, and the
 * cache is dropped on disable.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/State/DlgItemPeriodState")]
public class PFDlgItemPeriodState : MonoBehaviour
{
    public QUADELORPanel                   uiPanel;
    public QUADELORImage                   uiImage;
    public QUADELORClickScale              uiClickScale;
	public Collider m_collider;
	

	
    private QUADELORPosWorld2Screen    m_uiPosWorld2Screen;
    private EVDAZOLayerImage         m_imageTarget;
    private QUADELORBase               m_uiBase;
    private int m_nObjectID = 0;

	public QUADELORPosWorld2Screen uiPosWorld2Screen
    {
        get
        {
            if (null == m_uiPosWorld2Screen)
            {
                m_uiPosWorld2Screen = gameObject.GetComponent<QUADELORPosWorld2Screen>();
            }
            // The camera is checked on every access, so a tracker that lost its camera gets it
            // again.
            if (null == m_uiPosWorld2Screen.mainCamera)
            {
                m_uiPosWorld2Screen.mainCamera = PFData.Inst.cameraFunctionality;
            }
            return m_uiPosWorld2Screen;
        }
    }
    
    public GameObject target
    {
        get
        {
            return  (null == m_imageTarget) ? null : m_imageTarget.gameObject;               
        }
        set
        {
            // Forwarded even when null, which clears the tracker's target along with
            // m_imageTarget.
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
    
    public QUADELORBase uiBase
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

    public int objectid
    {
        get { return m_nObjectID; }
        set { m_nObjectID = value; }
    }

	void Start () 
    {
	}
	
    void OnEnable()
    {
        // Skipped while the UI manager is loading or the data is not ready; otherwise Update and
        // the tracker run once so the marker is placed correctly on its first visible frame.
        if (QUADELORMgr.Inst.load) return;

        if (!PFData.IsValid()) return;
        Update();
        uiPosWorld2Screen.Update();
    }
    
    void OnDisable()
    {
        if (!QUADELORMgr.IsValid()) return;
        // The next access to uiPosWorld2Screen fetches the component again.
        m_uiPosWorld2Screen = null;        
    }
		
	void Update () 
    {
		// The collider follows the panel, so the marker cannot be clicked while hidden.
		uiPanel.enabled = ("0" == PFMgr.Inst.m_Friend.index && PFData.IsActiveUIPanel(false));
		m_collider.enabled = uiPanel.enabled;
		if (null != m_imageTarget && uiPanel.enabled)
        {
            // The rect is copied only while visible.
            uiPosWorld2Screen.rect = m_imageTarget.rect;
		}
	}
    
    public void OnClickItemPeriod(GameObject go)
    {
        // Same guard as Update, so a click during a visit to a friend does nothing.
        if ("0" != PFMgr.Inst.m_Friend.index) return;
	    PFUIDataMgr.dlgItemPeriod.gameObject.SetActive(true); 
    }
    	
}
