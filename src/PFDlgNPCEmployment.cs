/*
 * Runs the employment window: on show it fills each slot item with the worker found for that
 * slot's E_NPC value, and every frame it counts down a 7200-second window from
 * PFMgr.Inst.m_NPC.dateTimeEmployment. While time remains, the label is red and the refresh button
 * opens the time popup. At zero the label turns green, both time popups close, and slot items read
 * totalSec to allow selection. Enabling hides the main UI and pauses the option timer; disabling
 * restores both, except during a load.
 */
using UnityEngine;
/// <summary>
/// 직원 고용창
/// </summary>
[AddComponentMenu("PizzaHolic/UI/DlgNPCEmployment")]
public class PFDlgNPCEmployment : MonoBehaviour
{
    /// <summary>
    /// 직원아이템배열.
    /// </summary>
    public PFDlgNPCEmploymentItem[]	dlgItems;
    /// <summary>
    /// 선택된 직원.
    /// </summary>
    public PFDlgNPCEmploymentItem   dlgSelItem;
    /// <summary>
    /// 남은시간 레이블.
    /// </summary>
    public QUADELORLabel				uiLabelRefreshTime;
    /// <summary>
    /// 시간레이블.
    /// </summary>
    public QUADELORLabel				uiLabelTime;
    /// <summary>
    /// 드래그 아이템.
    /// </summary>
    public QUADELORDragable            uiDragItem;
    /// <summary>
    /// 총 남은시간
    /// </summary>
    private int m_nTotalSec = 0;

    private bool m_IsEnable = true;
    /// <summary>
    /// 출력여부를 설정한다.
    /// </summary>
    /// <value><c>true</c> show; otherwise, <c>false</c>.</value>
    public bool show
    {
        set
        {
            // Acts only on a real change, so setting the same value again neither clears the
            // selection nor reloads the slots.
            if(gameObject.activeSelf != value)
            {
                dlgSelItem = null;
                gameObject.SetActive(value);
                
                if(value)
                {
                    // The slot index doubles as the E_NPC value, as in Awake, so dlgItems must be
                    // ordered like the E_NPC enum.
                    for(int i = 0;i < dlgItems.Length; ++i)
                    {
                        S_Worker worker = PFMgr.Inst.m_NPC.FindWorker((E_NPC)i);
                        dlgItems[i].SetDlgItem(worker);
                    }
                }
            }
        }
    }

    public int totalSec
    {
        get { return m_nTotalSec; }
    }

    private void Start()
    {
        // Text
        uiLabelTime.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_REMAIN_TIME");
    }

    private void Update()
    {
        System.TimeSpan time = PFTimeManager.Inst.dateTimeNow.Subtract(PFMgr.Inst.m_NPC.dateTimeEmployment);
        // Remaining seconds of the window; e.g. 1000 s after dateTimeEmployment this is 6200.
        m_nTotalSec = 7200 - (int)time.TotalSeconds;

        if(0 < m_nTotalSec)
        {
            // With 6200: h = 1, m = 103 - 60 = 43, s = 20, shown as "01 : 43 : 20"; the "00.##"
            // format pads each part to two digits.
            int h = m_nTotalSec / 3600;
            int m = (m_nTotalSec / 60) - (h * 60);
            int s = m_nTotalSec % 60;
            uiLabelRefreshTime.text = h.ToString("00.##") + " : " + m.ToString("00.##") + " : " + s.ToString("00.##");
            m_IsEnable = true;
            _SetCheckTime();
        }
        else
        {
            uiLabelRefreshTime.text = "00 : 00 : 00";
            // Clearing m_IsEnable switches the label through _SetCheckTime and stops
            // OnClickRefresh from opening the time popup.
            m_IsEnable = false;
            _SetCheckTime();
            
            // While the window is open and expired, both time popups are closed again every frame.
            if(PFUIDataMgr.dlgPopupNPCTime.uiShow.show)
            {
                PFUIDataMgr.dlgPopupNPCTime.uiShow.show = false;
            }
            
            if(PFUIDataMgr.dlgPopupNPCTimeMsg.uiShow.show)
            {
                PFUIDataMgr.dlgPopupNPCTimeMsg.uiShow.show = false;
            }
        }
    }

    /// <summary>
    /// This function is called when the object becomes enabled and active.
    /// </summary>
    private void OnEnable()
    {
        // Skipped during a load, so the main UI, option timer and help stay untouched.
        if(QUADELORMgr.Inst.load)
        {
            return;
        }
        
        PFUIDataMgr.dlgScreenEffect.Add(gameObject);
        PFDlgMainUI.ShowWindowUI(false, false, true);
        PFMgr.Inst.m_Option.PlayTimer(false);
        PFMgr.Inst.m_Help.ShowHelpSimple((int)E_Help_Simple.EmployeeOpenUI);
        // Dragging is turned off while the tutorial plays.
        uiDragItem.enabled = !PFMgr.Inst.m_Tutorial.play;
    }

    /// <summary>
    /// This function is called when the behaviour becomes disabled () or inactive.
    /// </summary>
    private void OnDisable()
    {
        // Both early returns keep OnDisable from touching managers that are gone or loading;
        // otherwise it undoes what OnEnable set up.
        if(!QUADELORMgr.IsValid())
        {
            return;
        }
        
        if(QUADELORMgr.Inst.load)
        {
            return;
        }
        
        PFDlgMainUI.ShowWindowUI(true, false, true);
        PFMgr.Inst.m_Option.PlayTimer(true);
        PFMgr.Inst.m_Help.CloseHelpSimple();
        PFMgr.Inst.m_Help.ShowHelpInfo(E_Help_Info.Employee, false);
    }

    private void Awake()
    {
        transform.position = EVDAZOMath.GetPosition2Camera(800.0f, 480.0f, transform.position, PFConfig.m_fSrcCameraWidth);
        for(int i = 0; i < dlgItems.Length; ++i)
        {
            dlgItems[i].npcType = (E_NPC)i;
        }
    }

    private void OnClickClose(GameObject go)
    {
        PFSoundMgr.Inst.Play("6");
        // Deactivating directly runs OnDisable but, unlike the show setter, leaves dlgSelItem
        // unchanged.
        gameObject.SetActive(false);
        PFUIDataMgr.dlgPopupNPCTime.uiShow.show = false;
    }

    public void OnClickHelp(GameObject go)
    {
        PFMgr.Inst.m_Help.ShowHelpInfo(E_Help_Info.Employee, true);
    }

    public void OnClickRefresh(GameObject go)
    {
        PFSoundMgr.Inst.Play("7");
        
        // m_IsEnable is true only while Update's countdown is above zero.
        if(m_IsEnable)
        {
            PFUIDataMgr.dlgPopupNPCTime.uiShow.show = true;
        }
    }

    void _SetCheckTime()
    {
        // Called from Update every frame, so these texts and colors replace the text set in Start.
        if(m_IsEnable)
        {
            uiLabelTime.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_REMAIN_TIME");
            uiLabelTime.color = new Color32(255, 0, 0, 255);
        }
        else
        {
            uiLabelTime.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_NPC_EMPLOYEE_ENABLE");
            uiLabelTime.color = new Color32(187, 255, 161, 255);
        }
    }

}
