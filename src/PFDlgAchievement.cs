/*
 * Builds and maintains the achievement list dialog. Start fills each existing grid child with the
 * achievement whose ID sits at the same position in the achievement XML list, names the row by
 * completion state, and requests a reposition. Update carries out that reposition once, clears the
 * simple help effect while the list is dragged, and refreshes the completed count when it changes.
 * OnEnable and OnDisable hide and restore the main window UI and pause and resume the option
 * timer, and skip all of it while the UI manager is loading.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/UI/DlgAchievement")]
public class PFDlgAchievement : MonoBehaviour 
{
    // Public member data
    public QUADELORImage uiImageTitle = null;
    public QUADELORLabel uiLabelProgress = null;
    public QUADELORLabel uiLabelProgressMax = null;
    public QUADELORLabel uiLabelProgressT;
    public QUADELORGrid uiGrid = null;
    public QUADELORDragable uiDragable = null;
    public QUADELORProgressBar uiProgressBar = null;
    public QUADELORPanel uiPanelGrid;
    public QUADELORLabel uiLabelTitle;

    /// <summary>
    /// Set at the end of Start or through the sort property, then consumed and cleared by the next
    /// Update, so each request causes exactly one grid reposition.
    /// </summary>
    bool m_IsSort = false;

    // Properties
    public bool sort
    {
        get { return m_IsSort; }
        set { m_IsSort = value; }
    }

    // Functions
    void Start()
    {
        // The XML achievement count is the progress maximum; the current value is shown through
        // the bar's min field, which Update keeps in step with the completed count.
        int nSize = PFXmlMgr.Inst.m_xmlAchievement.size;

        uiLabelProgressT.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ACHIEVEMENT_PROGRESS");
        uiLabelProgressMax.text = nSize.ToString();
        uiProgressBar.max = nSize;
        uiProgressBar.min = 0;

        Transform pTransformGrid = uiGrid.transform;

        // The loop runs over the grid's children, not the XML size, and uses i as an index into
        // listID, so the grid must not hold more children than listID has entries.
        for (int i = 0; i < pTransformGrid.childCount; ++i)
        {
            Transform pTransform = pTransformGrid.GetChild(i);

            int nID = PFXmlMgr.Inst.m_xmlAchievement.listID[i];

            S_Achievement pData = PFMgr.Inst.m_Achievement.Find(nID);

            PFDlgAchievementItem dlg = pTransform.GetComponent<PFDlgAchievementItem>();

            // The name prefix records completion: for ID 12 the row is named "C_12" when complete
            // and "N_12" otherwise.
            if (true == PFMgr.Inst.m_Achievement.IsComplete(nID))
            {
                dlg.gameObject.name = "C_" + nID;
            }
            else
            {
                dlg.gameObject.name = "N_" + nID;
            }

            dlg.uiLabelTitle.text = pData.stXml.strText;

            dlg.SetDlgItem(pData);

            dlg.gameObject.SetActive(true);
        }

        // Requests a reposition on the next Update instead of doing it here.
        m_IsSort = true;
    }
    
    void Update()
    {
        if (true == m_IsSort)
        {
            uiGrid.Reposition();
            // After repositioning, the panel is flagged for a full rebuild and the dragable's
            // bounds for an update.
            uiPanelGrid.isRebildAll = true;

            m_IsSort = false;
            uiDragable.updateBound = true;
        }

        if (true == uiDragable.isDrag && true == PFUIDataMgr.dlgHelpSimple.effect)
        {
            PFUIDataMgr.dlgHelpSimple.effect = false;
        }

        int nComplete = PFMgr.Inst.m_Achievement.completeCount;

        // The label's own text holds the last shown count, so the bar and label are rewritten only
        // on change: label "3" with a completed count of 4 sets min to 4 and the text to "4".
        if (nComplete != SIXCommon.TryToParserInt(uiLabelProgress.text))
        {
            uiProgressBar.min = nComplete;
            uiLabelProgress.text = nComplete.ToString();
        }
    }

    void Awake()
    {
        // Places the dialog from an 800 by 480 layout position using the configured screen camera
        // width.
        transform.position = EVDAZOMath.GetPosition2Camera(800f, 480f, transform.position, PFConfig.m_fSrcCameraWidth);
        uiLabelTitle.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ACHIEVEMENT");
    }

    void OnEnable()
    {
        if (QUADELORMgr.Inst.load)
        {
            return;
        }

        PFUIDataMgr.dlgScreenEffect.Add(gameObject);
        PFDlgMainUI.ShowWindowUI(false, true, true);

        PFMgr.Inst.m_Option.PlayTimer(false);
    }

    void OnDisable()
    {
        // Returns before reaching Inst when the manager is not valid.
        if (false == QUADELORMgr.IsValid())
        {
            return;
        }

        if (QUADELORMgr.Inst.load)
        {
            return;
        }

        PFDlgMainUI.ShowWindowUI(true, true, true);

        PFMgr.Inst.m_Option.PlayTimer(true);
        PFMgr.Inst.m_Help.CloseHelpSimple();

        PFMgr.Inst.m_Help.ShowHelpInfo(E_Help_Info.Acieve, false);
    }

    void OnClickClose(GameObject go)
    {
        PFSoundMgr.Inst.Play("6");

        gameObject.SetActive(false);
    }

    public void OnClickHelp(GameObject go)
    {
        PFMgr.Inst.m_Help.ShowHelpInfo( E_Help_Info.Acieve, true );
    }

    public void ResetScroll()
    {
        uiDragable.Reset();
    }

    public void LoadItem()
    {
        // Adds one inactive row under the grid; Start only fills rows that already exist when it
        // runs.
        GameObject go = QUADELORMgr.Inst.AddDlgItem(PFResource.FindUI("DlgAchievementItem"));
        go.SetActive(false);
        go.hideFlags = HideFlags.DontSave;
        go.transform.parent = uiGrid.transform;
    }
}
