using UnityEngine;

[AddComponentMenu("PizzaHolic/State/DlgSkillState")]
public class PFDlgSkillState : MonoBehaviour
{
    /// <summary>
    /// This QUADELOR's Panel.
    /// </summary>
    public QUADELORPanel           uiPanel = null;
    /// <summary>
    /// The ui show.
    /// </summary>
    public QUADELORShow            uiShow = null;
    /// <summary>
    /// This QUADELOR's bad QUADELOR sprite.
    /// </summary>
    public QUADELORSprite          uiSpriteBad = null;
    /// <summary>
    /// This QUADELOR's good QUADELOR sprite.
    /// </summary>
    public QUADELORSprite          uiSpriteGood = null;
    /// <summary>
    /// This QUADELOR's icon QUADELOR image.
    /// </summary>
    public QUADELORImage           uiImageIcon = null;

    /// <summary>
    /// This points at the collider of whichever sprite is active, good or bad; it is set by the
    /// good setter.
    /// </summary>
    private Collider            m_collider = null;
    /// <summary>
    /// This QUADELOR's SIXUIbase.
    /// </summary>
    private QUADELORBase           m_uiBase = null;
    /// <summary>
    /// This QUADELOR's World2Screen.
    /// </summary>
    private QUADELORPosWorld2Screen m_uiPosWorld2Screen = null;
    /// <summary>
    /// This QUADELOR's part target renderer.
    /// </summary>
    private EVDAZOLayerSpriteRenderer m_partsTarget = null;
    /// <summary>
    /// This QUADELOR's good state.
    /// </summary>
    private bool                m_IsGood = false;

    /// <summary>
    /// Gets the ui base.
    /// </summary>
    /// <value>The ui base.</value>
    public QUADELORBase uiBase
    {
        get
        {
            if(null == m_uiBase)
            {
                m_uiBase = gameObject.GetComponent<QUADELORBase>();
            }
            return m_uiBase;
        }
    }
    /// <summary>
    /// Gets the ui world to screen position.
    /// </summary>
    /// <value>The ui world to screen position.</value>
    public QUADELORPosWorld2Screen uiPosWorld2Screen
    {
        // The component is looked up lazily, and a missing camera falls back to the interior
        // camera each time it is read.
        get
        {
            if(null == m_uiPosWorld2Screen)
            {
                m_uiPosWorld2Screen = gameObject.GetComponent<QUADELORPosWorld2Screen>();
            }
            if(null == m_uiPosWorld2Screen.mainCamera)
            {
                m_uiPosWorld2Screen.mainCamera = PFData.Inst.cameraInterior;
            }
            return m_uiPosWorld2Screen;
        }
    }
    /// <summary>
    /// 사용 오는 타겟 오브젝트.
    /// </summary>
    /// <value>The buf target.</value>
    public GameObject target
    {
        // Returns null if the object set has no EVDAZOLayerSpriteRenderer, even though the position
        // still follows that object.
        get { return null == m_partsTarget ? null : m_partsTarget.gameObject; }
        set 
        {
            uiPosWorld2Screen.target = value;
            if(null != value)
            {
                m_partsTarget = value.GetComponent<EVDAZOLayerSpriteRenderer>();
            }
            else
            {
                m_partsTarget = null;
            }
        }
    }
    /// <summary>
    /// 스킬 아이콘.
    /// </summary>
    /// <value>The icon.</value>
    public string icon
    {
        set
        {
            // A null icon hides the whole marker.
            if(null == value)
            {
                gameObject.SetActive(false);
            }
            else
            {
                uiImageIcon.spriteName = value;
            }
        }
    }
    /// <summary>
    /// 버프 여부.
    /// </summary>
    /// <value><c>true</c> if good; otherwise, <c>false</c>.</value>
    public bool good
    {
        // Only the active sprite's collider is kept, so Update only switches on the one that can
        // be clicked.
        set
        {
            m_IsGood = value;
            if(m_IsGood)
            {
                uiSpriteGood.gameObject.SetActive(true);
                uiSpriteBad.gameObject.SetActive(false);
                m_collider = uiSpriteGood.GetComponent<BoxCollider>();
            }
            else
            {
                uiSpriteGood.gameObject.SetActive(false);
                uiSpriteBad.gameObject.SetActive(true);
                m_collider = uiSpriteBad.GetComponent<BoxCollider>();
            }
        }
    }

    /// <summary>
    /// m_collider is null until good has been set; until then no click area is switched.
    /// </summary>
    private void Update()
    {
        // The marker and its click area follow whether UI panels are active. The rect follows the
        // target only while the marker is shown.
        uiPanel.enabled = PFData.IsActiveUIPanel(true);
        if(null != m_collider)
        {
            m_collider.enabled = uiPanel.enabled;
        }

        if(null != m_partsTarget && uiPanel.enabled)
        {
            uiPosWorld2Screen.rect = m_partsTarget.rect;
        }
    }

    private void OnEnable()
    {
        if(!PFData.IsValid())
        {
            return;
        }

        if(QUADELORMgr.Inst.load)
        {
            return;
        }

        // One update is forced right away, so the marker is in place on the first frame instead of
        // one frame late.
        Update();
        uiPosWorld2Screen.Update();
    }

    private void OnDisable()
    {
        if(!QUADELORMgr.IsValid())
        {
            return;
        }

        // The cached component is dropped on disable, so the next read looks it up again and
        // checks the camera.
        m_uiPosWorld2Screen = null;
    }
}
