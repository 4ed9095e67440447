/*
 * Holds the scene's input handlers, scene objects and cameras behind a lazily found static
 * instance. Awake registers the instance, places both world cameras and takes their EVDAZOCamera
 * components. Start then sizes those cameras against the screen and the map collider, and loads
 * sound and options. Depending on PFMgr's friend index, it either rebuilds the action-point cap
 * and catches up on offline time or opens the friend UI. It ends by enabling PFMgr, which starts
 * that manager's per-frame Update.
 */
using UnityEngine;

public class PFData : MonoBehaviour
{
    public PFInputEditMode inputEditMode;
    public PFInputPlayMode inputPlayMode;
    public PFInputFunctionality inputFunctionality;
    public PFSceneInterior sceneInterior;
    public PFSceneFunctionality sceneFunctionality;
    public Camera cameraInterior;
    public Camera cameraFunctionality;
    public Camera cameraUI;

    public EVDAZOCamera camera2DInterior;
    public EVDAZOCamera camera2DFunctionality;

    public static PFData g_Instance = null;
    /// <summary>
    /// Searches the scene only while no instance is stored; unlike PFMgr.Inst it never creates one,
    /// so it can return null.
    /// </summary>
    public static PFData Inst
    {
        get
        {
            if (null == g_Instance)
            {
                g_Instance = FindObjectOfType(typeof(PFData)) as PFData;
            }
            return g_Instance;
        }
    }
    /// <summary>
    /// Reads the field without searching, so it stays false until Awake or Inst assigns it;
    /// PFMgr.Update skips its ticks while this is false.
    /// </summary>
    public static bool IsValid()
    {
        return (null != g_Instance);
    }

    void Start()
    {
        // The UI camera is handed to QUADELORMgr and set to clear nothing, so it does not erase
        // what earlier cameras rendered.
        QUADELORMgr.Inst.m_camera = Inst.cameraUI;
        if (null != QUADELORMgr.Inst.m_camera)
        {
            QUADELORMgr.Inst.m_camera.clearFlags = CameraClearFlags.Nothing;
        }

        // Screens taller than 480 pixels use half their height; for example, height 1080 gives
        // 540, which the next line caps to 384. Shorter screens take the value from the configured
        // source width.
        float zoom = ((480 < Screen.height) ? (Screen.height / 2f) : EVDAZOMath.GetScreenCamera(PFConfig.m_fSrcCameraWidth));
        float zoom1st = Mathf.Min(384f, zoom);
        cameraFunctionality.gameObject.SetActive(false);
        camera2DInterior.Init(zoom1st, 0.75f, 2f);
        camera2DInterior.SetMaxZoom(PFConfig.GetMaxZoom(camera2DInterior.m_fInitOrthSize));
        camera2DInterior.boxCollider = EVDAZOMap.Inst.boxCollider;

        // When the cap applied, the visible width is estimated, with Screen.height / 2 done as
        // integer division. On a 1920x1080 screen that is 384 / 540 * 1920 * 2 ≈ 2731, and a
        // collider 2048 wide shrinks zoom1st to about 288. Only the functionality camera gets the
        // reduced value.
        if (zoom1st < zoom)
        {
            float fWidth1st = zoom1st / (Screen.height / 2) * Screen.width * 2f;
            if (EVDAZOMap.Inst.boxCollider.size.x < fWidth1st)
            {
                zoom1st = (EVDAZOMap.Inst.boxCollider.size.x / fWidth1st) * zoom1st;
            }
        }

        camera2DFunctionality.Init(zoom1st, 0.75f, 2f);
        // Unlike the interior camera, which only gets a zoom limit, this camera is set straight to
        // the maximum zoom derived from its initial size.
        camera2DFunctionality.SetZoom(PFConfig.GetMaxZoom(camera2DFunctionality.m_fInitOrthSize));
        camera2DFunctionality.boxCollider = EVDAZOMap.Inst.boxCollider;

        PFSoundMgr.Inst.Init();

        PFUIDataMgr.dlgOption.Load();

        if ("0" == PFMgr.Inst.m_Friend.index)
        {
            PFDlgMainUI.ShowWindowUI(true, true, false);

            // The cap sums the values of level entries at or below the user's level, of completed
            // quest entries and of achievement entries whose reward is flagged. For example,
            // entries worth 10 at level 1 and 5 at level 5 give 10 for a level-3 user.
            int nMaxAP = 0;
            PFXmlMaxActionPoint.S_MaxAPXml xml;
            foreach (int nLevel in PFXmlMgr.Inst.m_xmlMaxActionPoint.listLevel)
            {
                if (true == PFXmlMgr.Inst.m_xmlMaxActionPoint.Find(nLevel, out xml))
                {
                    if (PFMgr.Inst.m_User.lv >= xml.nLevel)
                    {
                        nMaxAP += xml.nValue;
                    }
                }
            }

            foreach (int nQuest in PFXmlMgr.Inst.m_xmlMaxActionPoint.listQuest)
            {
                if (true == PFXmlMgr.Inst.m_xmlMaxActionPoint.Find(nQuest, out xml))
                {
                    if (true == PFMgr.Inst.m_Quest.IsCompleteQuest(xml.nQuestID))
                    {
                        nMaxAP += xml.nValue;
                    }
                }
            }

            foreach (int nAchievement in PFXmlMgr.Inst.m_xmlMaxActionPoint.listAchievement)
            {
                if (true == PFXmlMgr.Inst.m_xmlMaxActionPoint.Find(nAchievement, out xml))
                {
                    S_Achievement data = PFMgr.Inst.m_Achievement.Find(xml.nAchievementID);
                    if (null != data && data.IsReward)
                    {
                        nMaxAP += xml.nValue;
                    }
                }
            }

            PFMgr.Inst.m_User.UpdateMaxAP(nMaxAP);

            // Catch-up runs only when a daily food ID is set. The minutes since the stored daily
            // time go to each Login, then two timestamps are reset to now so later elapsed time
            // counts from here.
            if (PFMgr.Inst.m_User.daily.nFoodID != 0)
            {
                System.TimeSpan difference = PFTimeManager.Inst.dateTimeNow.Subtract(PFMgr.Inst.m_User.daily.dateTime);

                PFMgr.Inst.m_User.Login(difference.TotalMinutes);
                PFMgr.Inst.m_FoodTable.Login(difference.TotalMinutes);
                PFMgr.Inst.m_VM.Login(difference.TotalMinutes);
                PFMgr.Inst.m_DailyFood.Login(difference.TotalMinutes);
                PFMgr.Inst.m_ItemPeirod.Login(difference.TotalMinutes);

                PFMgr.Inst.m_VM.dateTime = PFTimeManager.Inst.dateTimeNow;
                PFMgr.Inst.m_DailyFood.dateTime = PFTimeManager.Inst.dateTimeNow;

                // Handles up to nCount tables that have chairs, a placement and a non-zero food
                // id, in list order. Each gets its food moved to its tile's furniture object,
                // cleared, shown and a state-4 serving order queued; with nCount 2 and three such
                // tables, the third is left untouched.
                int nCount = PFConfig.CalculationTableDish(difference.TotalMinutes);
                if (0 < nCount)
                {
                    S_Place place;
                    foreach (S_Table table in PFMgr.Inst.m_Interior.listTable)
                    {
                        if (null != table.arrayChair && 0 < table.arrayChair.Count && PFMgr.Inst.m_Interior.GetPlaceData(table.nItemIndex, out place))
                        {
                            if (0 == table.objectFood.id)
                            {
                                continue;
                            }

                            Transform parent = EVDAZOMap.Inst.furniture[EVDAZOIsoMetric.GetSel2TileIdx(place.nX, place.nY, 16)].cachedTransform;

                            table.objectFood.parent = parent;
                            table.objectFood.id = 0;
                            table.IsShowFood = true;

                            S_WorkerOrder order = new S_WorkerOrder();
                            order.nState = 4;
                            order.nTableIndex = table.nItemIndex;
                            PFMgr.Inst.m_NPC.AddOrder(PFMgr.Inst.m_NPC.GetOrderServing(), order);

                            if (0 >= --nCount) break;
                        }
                    }
                }
            }
        }
        else
        {
            PFUIDataMgr.dlgFriendMainUI.gameObject.SetActive(true);
        }

        PFMgr.Inst.m_Option.PlayTimer(true);

        PFUIDataMgr.dlgSeatState.state = PFDlgSeatState.E_STATE.Total;

        // PFMgr's Update stays idle until this line turns it on.
        PFMgr.Inst.enabled = true;
    }

    void Awake()
    {
        // Registered before any Start runs; the camera controller fields below are overwritten
        // with the components found on the assigned cameras.
        g_Instance = this;

        cameraInterior.transform.position = PFConfig.m_vCameraPos1st;
        camera2DInterior = cameraInterior.GetComponent<EVDAZOCamera>();
        camera2DInterior.SetZoom(240f);
        cameraFunctionality.transform.position = PFConfig.m_vCameraPos2st;
        camera2DFunctionality = cameraFunctionality.GetComponent<EVDAZOCamera>();
        camera2DFunctionality.SetZoom(480f);

        cameraUI.orthographicSize = EVDAZOMath.GetScreenCamera(PFConfig.m_fSrcCameraWidth);
    }

    public static bool IsActiveUIPanel(bool IsInterior)
    {
        return IsActiveUIPanel(IsInterior, false);
    }
    /// <summary>
    /// Returns false while PFData is unregistered or, unless IsShowEditMode is set, while edit-mode
    /// input is active. Otherwise it returns IsInterior when the interior camera is current, and
    /// its negation when it is not.
    /// </summary>
    public static bool IsActiveUIPanel(bool IsInterior, bool IsShowEditMode)
    {
        if (true == PFData.IsValid() &&
            (IsShowEditMode || (!IsShowEditMode && !PFData.Inst.inputEditMode.gameObject.activeSelf)))
        {
            if (EVDAZOCamera.current == PFData.Inst.cameraInterior)
            {
                return IsInterior;
            }
            return !IsInterior;
        }
        return false;
    }
}
