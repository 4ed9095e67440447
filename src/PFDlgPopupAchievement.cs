/*
 * Shows an achievement banner that hides itself about three seconds after it is enabled. Awake
 * places it once for the camera, OnEnable restarts the timer and the light animation, and Update
 * adds frame time until the limit passes.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/Popup/DlgPopupAchievement")]
public class PFDlgPopupAchievement : MonoBehaviour
{
    public QUADELORShow uiShow;
    public QUADELORLabel uiLabelName;
    public QUADELORSprite uiLight;

    private float m_fTime;

    void Update()
    {
        m_fTime += Time.deltaTime;
        if (m_fTime > 3f)
        {
            uiShow.show = false;
        }
    }

    void Awake()
    {
        transform.position = EVDAZOMath.GetPosition2Camera(800f, 480f, transform.position, PFConfig.m_fSrcCameraWidth);
    }

    void OnEnable()
    {
        if (QUADELORMgr.Inst.load)
        {
            return;
        }

        uiLight.selFrame = 0;
        m_fTime = 0f;
        uiLight.lockanimation = true;
    }


}
