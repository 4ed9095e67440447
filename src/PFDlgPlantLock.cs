/*
 * Keeps a lock marker pinned on screen over a world object. The target setter passes the object to
 * the world-to-screen component and caches its image, and each frame the panel and positioner are
 * switched on only while the UI panel check passes.
 */
using UnityEngine;

public class PFDlgPlantLock : MonoBehaviour
{
    public QUADELORPanel			uiPanel;    
    public QUADELORPosWorld2Screen	uiPosWorld2Screen;
    
    public QUADELORLabel			uiLabelLevel;

    private EVDAZOLayerImage      m_imageTarget;

	public GameObject		target
	{
        set
        {
            uiPosWorld2Screen.mainCamera = PFData.Inst.cameraFunctionality;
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

    void Start()
    {
        
    }

    void Update()
    {
        uiPanel.enabled = PFData.IsActiveUIPanel(false);

        uiPosWorld2Screen.enabled = uiPanel.enabled;

        if (null != m_imageTarget && uiPanel.enabled)
        {
            // Copies the image rect every frame, so the marker follows any change in the target's
            // size.
            uiPosWorld2Screen.rect = m_imageTarget.rect;
        }
    }
}
