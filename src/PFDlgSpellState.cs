/*
 * Runs a timed scale game over an NPC that decides whether the NPC's skill fires. The up and down
 * setters pick the direction and starting scale, icon turns the display on, and each Update moves
 * the scale by the base speed against the speed added by clicks. _GetState checks the new scale
 * against its bounds, and once an end is reached play stops. The skill begins only when the scale
 * has reached 1.0 and the mouse check passed. The same Update gates clicks and NPC sprite
 * collision on a quest check.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/State/DlgSpellState")]
public class PFDlgSpellState : MonoBehaviour
{
    public QUADELORPanel		uiPanel;
    public QUADELORImage		uiImageIcon;

    public float		speed;
    public float		clickSpeed;

    private QUADELORPosWorld2Screen	m_uiPosWorld2Screen;
    private	PFObjectNPC		m_objectNPC;
    private	QUADELORBase		m_uiBase;
    /// <summary>
    /// Set in Awake; up, down, playScale and Update all read it, so they need Awake to have run.
    /// </summary>
    private Transform			m_tmCach;

    /// <summary>
    /// Click speed added by OnClick since the last Update; Update clears it after applying it.
    /// </summary>
    private float			m_fClickSpeed;
    private bool			m_IsScaleDown;
    private bool			m_IsPlay				= true;
    private bool			m_IsStop				= false;

    public bool		       stop
    {
        get { return m_IsStop; }
        set { m_IsStop = value; }
    }

    public QUADELORPosWorld2Screen	uiPosWorld2Screen
    {
        get
        {
            if (null == m_uiPosWorld2Screen)
            {
                m_uiPosWorld2Screen = gameObject.GetComponent<QUADELORPosWorld2Screen>();
            }
            if (null == m_uiPosWorld2Screen.mainCamera)
            {
                // Uses the interior camera, unlike the plant dialogs, which use the functionality
                // camera.
                m_uiPosWorld2Screen.mainCamera = PFData.Inst.cameraInterior;
            }
            return m_uiPosWorld2Screen;
        }
    }

    public GameObject		target
    {
        get { return (null == uiPosWorld2Screen) ? null : uiPosWorld2Screen.target; }
        set
        {
            uiPosWorld2Screen.target = value;
            if (null != value)
            {
                m_objectNPC = value.GetComponent<PFObjectNPC>();
            }
            else
            {
                m_objectNPC = null;
            }
        }
    }

    public string icon
    {
        set
        {
            if (string.IsNullOrEmpty(value))
            { // 꺼져도 되는거면,
                // An empty icon stops this script and the positioner but leaves the GameObject
                // active.
                uiPosWorld2Screen.enabled = false;
                enabled = false;
            }
            else
            {
                uiImageIcon.spriteName = value;
                QUADELORWidget.ReSizeImage(uiImageIcon, PFConfig.m_ptImageSizeDlgState);

                // A new icon restarts play from whatever scale the up or down setter last left.
                m_IsPlay = true;
                uiPosWorld2Screen.enabled = true;
                enabled = true;
                gameObject.SetActive(true);
            }
        }
    }

    public bool		up
    {
        set
        {
            // up = true starts at 0.3 and grows; down = true starts at 1.0 and shrinks. Both
            // setters write the same flag, so the last one set wins.
            m_IsScaleDown = !value;
            if (!m_IsScaleDown)
            {
                m_tmCach.localScale = new Vector3(0.3f, 0.3f, 1.0f);
            }
            else
            {
                m_tmCach.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            }
        }
    }

    public bool		down
    {
        set
        {
            m_IsScaleDown = value;
            if (!m_IsScaleDown)
            {
                m_tmCach.localScale = new Vector3(0.3f, 0.3f, 1.0f);
            }
            else
            {
                m_tmCach.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            }
        }
    }

    public bool		play
    {
        get { return m_IsPlay; }
    }

    public bool		playScale
    {
        // True while playing with the scale at 0.8 or more, the same threshold at which stop holds
        // the scale.
        get { return m_IsPlay && 0.8f <= m_tmCach.localScale.x; }
    }

    private void Update()
    {
        //++마우스클릭으로 스킬사용
        bool bMouse = PFData.IsActiveUIPanel(true);
        // bMouse ends true only when the panel check passes and quest 100126 is complete; NPC
        // collision follows the quest result, and is left unchanged when the panel check fails.
        if (bMouse)
        {
            if (PFMgr.Inst.m_Quest.IsCompleteQuest(100126))
            {
                bMouse = true;
                if (null != m_objectNPC)
                {
                    m_objectNPC.objSprite.collision = true;
                }
            }
            else
            {
                bMouse = false;
                if (null != m_objectNPC)
                {
                    m_objectNPC.objSprite.collision = false;
                }
            }
        }
        uiPanel.enabled = bMouse;
        //--마우스클릭으로 스킬사용
        
        if (null != m_objectNPC && uiPanel.enabled)
        {
            uiPosWorld2Screen.rect = m_objectNPC.objSprite.rect;
        }
        
        if (null == m_objectNPC || !m_IsPlay)
            return;        
         

        // Signed change for this frame: in scale-down mode with speed 0.5 and no clicks, _GetSpeed
        // gives -0.5, so at 60 fps with timeScale 1 the scale drops by about 0.0083 per frame.
        float fSpeed = _GetSpeed() * Time.deltaTime * PFMgrOption.timeScale;        
        Vector3 vScale = m_tmCach.localScale;        
        vScale.x += fSpeed;
        vScale.y += fSpeed;

        switch (_GetState(vScale))
        {
            case E_STATE.Progress:
                {
                    // With stop set, the scale holds once it reaches 0.8 instead of moving on.
                    if (m_IsStop && 0.8f <= m_tmCach.localScale.x)
                    {

                    }
                    else
                    {
                        m_tmCach.localScale = vScale;

                        // Depth is the sum of the NPC's isometric cell coordinates, so the dialog
                        // layers by the NPC's place on the grid.
                        Vector2 vZorder = EVDAZOIsoMetric.GetPixel2Sel(PFConfig.m_ptTileSize, m_objectNPC.transform.position);
                        m_uiBase.depth = (int)(vZorder.x + vZorder.y);
                    }
                    break;
                }
            case E_STATE.Success:
                {
                    vScale.x = fSpeed;
                    vScale.y = fSpeed;

                    m_IsPlay = false;
                    // Success in scale-down mode means clicks pushed the scale to 1.0, which fires
                    // the skill; Success in scale-up mode means the scale was pushed back to 0.3,
                    // which does not.
                    if (bMouse && m_IsScaleDown)
                    {
                        m_objectNPC.skill.BeginSkill(); // 바퀴가 커지고 있으면,
                    }
                    break;
                }
            case E_STATE.Failed:
                {
                    vScale.x = fSpeed;
                    vScale.y = fSpeed;

                    m_IsPlay = false;
                    // Failed in scale-up mode means the scale grew to 1.0, which fires the skill;
                    // Failed in scale-down mode means it shrank to 0, which does not.
                    if (bMouse && !m_IsScaleDown)
                    {
                        m_objectNPC.skill.BeginSkill(); // 바퀴가 작아지고 있으면,
                    }
                    break;
                }
        }

        // Clears the clicks applied in this frame, so each click pushes the scale only in the
        // Update that follows it.
        m_fClickSpeed = 0.0f;
    }

    private void Awake()
    {
        m_tmCach = transform;
        m_uiBase = GetComponent<QUADELORBase>();
    }

    // 스크립트가 활성화 될때 호출되는 함수.
    private void OnEnable()
    {
        if (!PFData.IsValid())
            return;

        if (QUADELORMgr.Inst.load)
            return;

        Update();
        uiPosWorld2Screen.Update();
    }

    private void OnDisable()
    {
        if (!QUADELORMgr.IsValid())
            return;

        m_fClickSpeed = 0.0f;
        // Disabling ends the game and clears stop; the collision reset below is skipped while the
        // UI manager is loading.
        m_IsPlay = false;
        m_uiPosWorld2Screen = null;

        m_IsStop = false;
        if (QUADELORMgr.Inst.load)
            return;

        //++마우스클릭으로 스킬사용
        if (null != m_objectNPC)
        {
            m_objectNPC.objSprite.collision = false;
        }
        //--마우스클릭으로 스킬사용
    }

    public void OnClick(GameObject go)
    {
        if (!uiPanel.enabled)
            return;            

        if (m_IsPlay)
        {
            // Clicks grow stronger as the scale gets smaller: with speed 0.5, clickSpeed 2 and
            // scale 0.3, fScale is 0.7 and one click adds (0.5 + 0.35) * 2 = 1.7.
            float fScale = 1.0f - m_tmCach.localScale.x;
            float fClickSpeed = (speed + (speed * fScale)) * clickSpeed;

            m_fClickSpeed += fClickSpeed;

            // Item Quest Update
            PFMgr.Inst.m_Quest.Update(E_Log.UseSkill, 0, 1);
        }
    }

    

    private enum E_STATE
    {
        Progress = 0,
        Success,
        Failed,

        Total
    }


    private E_STATE _GetState(Vector3 vScale)
    {
        // Reaching 1.0 ends the game in either mode; below that, scale-down fails at 0 and
        // scale-up succeeds at 0.3.
        if (1.0f <= vScale.x || 1.0f <= vScale.y)
            return m_IsScaleDown ? E_STATE.Success : E_STATE.Failed; // 현재 내려가고 있는 중이면,
        else if (m_IsScaleDown)
        {
            if (0.0f >= vScale.x || 0.0f >= vScale.y)
                return E_STATE.Failed;
        }
        else if (0.3f >= vScale.x || 0.3f >= vScale.y)
        {
            return E_STATE.Success;
        }

        return E_STATE.Progress;
    }

    private float _GetSpeed()
    {
        // Clicks work against the base speed: in scale-down mode one click worth 1.7 against speed
        // 0.5 turns the shrink into growth of 1.2 per second.
        return m_IsScaleDown ? m_fClickSpeed - speed : speed - m_fClickSpeed;
    }
}
