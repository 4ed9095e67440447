/*
 * Drives a floating HUD that tracks one world object and reacts to taps on it. Property setters
 * (icon, friendIndex, ready, decay) switch the HUD and this component on or off, and Update
 * reconciles each frame which of the icon or the friend's picture and nick is shown, plus the
 * collider and panel state. OnClickInstant branches three ways: visiting a friend spends HP to
 * help, at home it collects a recorded helper, and otherwise it opens a dialog that depends on the
 * object's cooking state. A progress dialog stored by ShowProgress blocks further taps and
 * disables the panel until that dialog's object goes inactive.
 */
using UnityEngine;
using System;

/// <summary>
/// 인게임 HUD.
/// </summary>
[AddComponentMenu("PizzaHolic/State/DlgInstantState")]
public class PFDlgInstantState : MonoBehaviour
{
    #region QUADELOR
    public QUADELORPanel uiPanel;
    public QUADELORShow uiShow;

    public QUADELORImage uiImageIcon;

    public QUADELORClickScale uiClickScale;
    public QUADELORSprite uiFly;

    public QUADELORSprite uiStandBy;

    public QUADELORTexture uiTexture;

    public QUADELORLabel uiLabelFriendNick;
    #endregion
    #region Value
    /// <summary>
    /// Update turns this on or off each frame, so changes made to it elsewhere do not last.
    /// </summary>
    public Collider m_collider;
    QUADELORBase m_uiBase;
    /// <summary>
    /// Looked up once on first access. OnProgressHelp reads its depth to place drop icons one layer
    /// above this HUD.
    /// </summary>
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

    QUADELORPosWorld2Screen m_uiPosWorld2Screen;
    /// <summary>
    /// Looked up lazily, and on every access it fills in a missing camera from PFData. OnDisable
    /// clears the cache, so the next access finds the component again.
    /// </summary>
    public QUADELORPosWorld2Screen uiPosWorld2Screen
    {
        get
        {
            if (null == m_uiPosWorld2Screen)
            { m_uiPosWorld2Screen = gameObject.GetComponent<QUADELORPosWorld2Screen>(); }
            if (null == m_uiPosWorld2Screen.mainCamera) m_uiPosWorld2Screen.mainCamera = PFData.Inst.cameraFunctionality;
            return m_uiPosWorld2Screen;
        }
    }
    EVDAZOLayerImage m_imageTarget;
    /// <summary>
    /// The getter returns null when the assigned object has no EVDAZOLayerImage, even if the object
    /// itself is not null.
    /// </summary>
    public GameObject target
    {
        // The tracker always receives the object, but a rect is cached only when the object has an
        // EVDAZOLayerImage. Without one, Update skips rect syncing and objectInstant cannot
        // resolve.
        set
        {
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
        get
        {
            return null == m_imageTarget ? null : m_imageTarget.gameObject;
        }
    }



    QUADELORPanel m_uiPanel;

    /// <summary>
    /// "0" means no friend helper is recorded. All checks in this class compare against this
    /// string, not a number.
    /// </summary>
    string m_strFriendIndex = "0";
    public string friendIndex
    {
        set
        {
            // Only a real change does anything. A non-"0" index shows the HUD. Going back to "0"
            // re-applies the stored icon, so the HUD stays only if that icon is non-empty.
            if (m_strFriendIndex != value)
            {
                m_strFriendIndex = value;
                if ("0" != m_strFriendIndex)
                {
                    uiShow.show = true;
                    uiPosWorld2Screen.enabled = true;
                    this.enabled = true;
                }
                else
                {
                    icon = m_strIcon;
                }
            }
        }
        get
        {
            return m_strFriendIndex;
        }
    }
    string m_strIcon;
    /// <summary>
    /// A null or empty name hides the HUD and disables both this component and the tracker, which
    /// also stops Update. Any other name shows the sprite at full alpha, resized to the configured
    /// dialog-state size.
    /// </summary>
    public string icon
    {
        set
        {
            m_strIcon = value;
            if (string.IsNullOrEmpty(value))
            {
                uiShow.show = false;
                uiPosWorld2Screen.enabled = false;
                this.enabled = false;
            }
            else
            {
                uiImageIcon.gameObject.SetActive(true);
                uiImageIcon.spriteName = value;
                iconAlpha = 255;
                QUADELORWidget.ReSizeImage(uiImageIcon, PFConfig.m_ptImageSizeDlgState);
                uiShow.show = true;
                uiPosWorld2Screen.enabled = true;
                this.enabled = true;
            }
        }
    }
    /// <summary>
    /// Write-only. It changes only the alpha channel and keeps the icon's RGB.
    /// </summary>
    public byte iconAlpha
    {
        set
        {
            Color32 color = uiImageIcon.color;
            color.a = value;
            uiImageIcon.color = color;
        }
    }

    bool m_IsDecay = false;
    /// <summary>
    /// Alpha is reset to 255 only when the fly sprite's visibility actually flips. Setting the same
    /// value again changes nothing.
    /// </summary>
    public bool decay
    {
        set
        {
            m_IsDecay = value;
            if (uiFly.gameObject.activeSelf != m_IsDecay)
            {
                uiFly.gameObject.SetActive(m_IsDecay);
                iconAlpha = 255;
            }
        }
    }

    bool m_IsReady = false;
    /// <summary>
    /// True shows the HUD and hides the icon image. False does not hide the HUD; it only hides the
    /// standby sprite.
    /// </summary>
    public bool ready
    {
        set
        {
            m_IsReady = value;
            if (m_IsReady == true)
            {
                uiShow.show = true;
                iconAlpha = 255;
                uiPosWorld2Screen.enabled = m_IsReady;
                this.enabled = m_IsReady;

                uiImageIcon.gameObject.SetActive(false);
            }

            if (uiStandBy.gameObject.activeSelf != m_IsReady)
            {
                uiStandBy.gameObject.SetActive(m_IsReady);
            }
        }
    }

    PFObjectInstant m_objectInstant;
    /// <summary>
    /// Resolved from the cached layer image on first access and then kept. Reassigning target later
    /// does not refresh it.
    /// </summary>
    public PFObjectInstant objectInstant
    {
        get
        {
            if (null == m_objectInstant)
            {
                m_objectInstant = m_imageTarget.GetComponent<PFObjectInstant>();
            }
            return m_objectInstant;
        }
    }

    /// <summary>
    /// Set by ShowProgress. While non-null, Update keeps uiPanel disabled and OnClickInstant
    /// returns early.
    /// </summary>
    PFDlgCommonProgress m_dlgCommonProgress;
    #endregion

    #region UGUI
    // Update is called once per frame
    void Update()
    {
        // Friend branch. The swap to the friend picture runs once, triggered by the texture being
        // inactive. The nick is queried again every frame while it is still empty.
        if ("0" != m_strFriendIndex)
        {
            if (uiImageIcon.gameObject.activeSelf)
            {
                uiImageIcon.gameObject.SetActive(false);
            }
            if (false == uiTexture.gameObject.activeSelf)
            {
                uiTexture.gameObject.SetActive(true);
                uiLabelFriendNick.gameObject.SetActive(true);
                this.decay = false;
                // m_textureSelect keeps the main texture of the material returned for this friend
                // index.
                uiTexture.material = PFWebSendChar.GetImage(m_strFriendIndex);
                m_textureSelect = uiTexture.material.mainTexture as Texture2D;
                uiLabelFriendNick.text = PFMgr.Inst.m_Friend.FindHelpFriend(m_strFriendIndex);
            }
            if (string.IsNullOrEmpty(uiLabelFriendNick.text))
            {
                uiLabelFriendNick.text = PFMgr.Inst.m_Friend.FindHelpFriend(m_strFriendIndex);
            }
        }
        else
        {
            // Own-object branch. The icon comes back only when not ready, because ready mode shows
            // the standby sprite in its place.
            if ((false == uiImageIcon.gameObject.activeSelf) && (false == m_IsReady))
            {
                uiImageIcon.gameObject.SetActive(true);
            }
            if (uiTexture.gameObject.activeSelf)
            {
                uiTexture.gameObject.SetActive(false);
                uiLabelFriendNick.gameObject.SetActive(false);
            }
        }

        // The collider follows uiPanel.enabled from before the panel is updated below, so it lags
        // the panel by one frame. It is on at home, or while visiting when no helper is recorded.
        // Example: visiting with index "5" on an object already helped by "7" turns it off.
        if (("0" != PFMgr.Inst.m_Friend.index && "0" == m_strFriendIndex) || "0" == PFMgr.Inst.m_Friend.index)
        {
            m_collider.enabled = uiPanel.enabled;
        }
        else
        {
            m_collider.enabled = false;
        }

        // The panel shows only with no pending progress dialog and when
        // PFData.IsActiveUIPanel(false) returns true.
        uiPanel.enabled = (null == m_dlgCommonProgress) && PFData.IsActiveUIPanel(false);

        if (null != m_imageTarget && uiPanel.enabled)
        {
            uiPosWorld2Screen.rect = m_imageTarget.rect;
        }

        // Releasing the finished progress dialog here lets the panel re-enable on the next frame.
        if (null != m_dlgCommonProgress && false == m_dlgCommonProgress.gameObject.activeSelf)
        {
            m_dlgCommonProgress = null;
        }
    }

    /// <summary>
    /// Skips all setup while PFData is invalid or QUADELORMgr reports load. Otherwise it hides the
    /// friend parts, which Update shows again if an index is set. It syncs both markers and runs
    /// Update and the tracker at once so the first frame is already placed.
    /// </summary>
    void OnEnable()
    {
        if (false == PFData.IsValid())
        {
            return;
        }

        if (true == QUADELORMgr.Inst.load)
        {
            return;
        }

        uiTexture.gameObject.SetActive(false);
        uiLabelFriendNick.gameObject.SetActive(false);

        uiFly.gameObject.SetActive(m_IsDecay);
        uiStandBy.gameObject.SetActive(m_IsReady);

        Update();

        uiPosWorld2Screen.Update();
    }

    /// <summary>
    /// Drops the cached tracker so the next access looks it up again and re-checks its camera.
    /// </summary>
    void OnDisable()
    {
        if (false == QUADELORMgr.IsValid())
        {
            return;
        }
        m_uiPosWorld2Screen = null;
    }


    Texture2D m_textureSelect;
    #endregion

    public void OnClickInstant(GameObject go)
    {
        // An existing progress dialog is kept only if it belongs to this target and is still
        // active. Otherwise it is forgotten.
        if (null != m_dlgCommonProgress)
        {
            if (m_imageTarget == m_dlgCommonProgress.target
                && m_dlgCommonProgress.gameObject.activeSelf)
            {
                // 도움 또는 들고 있던걸 놨는데 마침 사라지지 않았다.
            }
            else
            {
                m_dlgCommonProgress = null;
            }
        }

        // Taps do nothing while a progress dialog is pending or the target has no PFObjectInstant.
        if (null != m_dlgCommonProgress || null == objectInstant)
        {
            return;
        }

        if (false == PFMgr.Inst.m_Help.enableSimple)
        {
            PFMgr.Inst.m_Help.enableSimple = true;
        }

        // Visiting branch, which always returns. Help needs a non-theme friend, food on the object
        // (nFoodID non-zero) and no helper yet. It costs 2 HP and grants 30 money and 2 SP.
        // Example: HP 2 goes to 0 and is allowed; HP 1 shows the lack popup instead.
        if ("0" != PFMgr.Inst.m_Friend.index)
        {
            if ((false == PFMgr.Inst.m_Friend.IsThemeFriend(PFMgr.Inst.m_Friend.index))
                && m_objectInstant.data.nFoodID != 0 && "0" == m_objectInstant.data.strFriendIndex)
            {
                if (2 <= PFMgr.Inst.m_User.hp)
                {

                    PFDlgDropIcon.SetTotal(2);

                    PFMgr.Inst.m_User.UpdateMoney(30, m_objectInstant.sprite, null, PFData.Inst.cameraFunctionality);
                    PFMgr.Inst.m_User.UpdateSP(2, m_objectInstant.sprite, null, PFData.Inst.cameraFunctionality);
                    PFMgr.Inst.m_User.UpdateHP(-2, m_objectInstant.sprite, null, PFData.Inst.cameraFunctionality);

                    // Both fields are written directly, bypassing the friendIndex setter, so HUD
                    // visibility is not touched here. Update swaps in the picture on the next
                    // frame.
                    m_objectInstant.data.strFriendIndex = PFMgr.Inst.m_Account.strIndex;
                    m_strFriendIndex = PFMgr.Inst.m_Account.strIndex;

                    // Reports the post-update HP, SP and money. The help type is Recovery when the
                    // object was decayed and Help otherwise.
                    PFWebSendFriend.InstantRecovery(PFMgr.Inst.m_User.hp,
                        PFMgr.Inst.m_Friend.index,
                        m_objectInstant.id,
                        (E_INSTANT_STATE.Decay == m_objectInstant.state) ? E_HELP_TYPE.Recovery : E_HELP_TYPE.Help,
                        PFMgr.Inst.m_User.sp, PFMgr.Inst.m_User.money,
                        30, 2);

                    PFMgr.Inst.m_Help.ShowHelpSimple(31); // 최초노출X
                    ShowProgress(null, 0, 0);
                    PFMgr.Inst.m_Quest.Update(E_Log.GetSocialPoint, 0, 2);
                    PFMgr.Inst.m_Quest.Update(E_Log.HelpFriend, 0, 1);
                }
                else
                {
                    PFUIDataMgr.dlgPopupSocialMsgOK.popType = (int)E_POPUP.LackHelpPoint;
                    PFUIDataMgr.dlgPopupSocialMsgOK.SetText("");
                    PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;
                }
            }
            return;
        }

        // At home with a helper recorded: the setter clears the helper and re-applies the icon,
        // and update flags the object for refresh.
        if (null != m_objectInstant.data && "0" != m_objectInstant.data.strFriendIndex)
        {
            int foodID = 0;
            int amount = 0;
            friendIndex = "0";
            m_objectInstant.data.strFriendIndex = "0";
            m_objectInstant.update = true;
            if (E_INSTANT_STATE.Decay == m_objectInstant.state)
            {
                // Back-dates the start by the full cook time, so a decayed object counts as just
                // finished cooking.
                m_objectInstant.data.dateTime = PFTimeManager.Inst.dateTimeNow.Subtract(new TimeSpan(0, 0, m_objectInstant.data.stFoodXml.nCookTime));
                iconAlpha = 255;
                ShowProgress(null, 0, 0);
            }
            else
            {
                PFSoundMgr.Inst.Play("36");
                // Unity's integer Random.Range excludes the maximum. For example, nReqMaterialCnt
                // 3 picks index 0, 1 or 2 of nReqMaterialID.
                int t_RandomItemCnt = UnityEngine.Random.Range(0, m_objectInstant.data.stFoodXml.nReqMaterialCnt);
                foodID = m_objectInstant.data.stFoodXml.nReqMaterialID[t_RandomItemCnt];

                amount = 1;
                PFMgr.Inst.m_FoodInven.UpdateItem(foodID, amount);
                // Gives one unit of the material. When the progress ends, OnProgressHelp spawns
                // the matching drop icon.
                ShowProgress(OnProgressHelp, foodID, amount);
            }

            // In the decay path foodID stays 0, so the reset sends 0 with that item's inventory
            // amount.
            PFWebSendFriend.InstantRecoveryReset(m_objectInstant.id,
                m_objectInstant.data.dateTime,
                foodID, PFMgr.Inst.m_FoodInven.FindItemAmount(foodID));

        }
        else
        {
            // Own object with no helper: the object's cooking state chooses the dialog.
            switch (objectInstant.state)
            {
            case E_INSTANT_STATE.Ready:
                PFDlgInstantFood dlg = PFUIDataMgr.FindDlgInstantFood(m_objectInstant.id);
                if (null != dlg)
                {
                    // While the tutorial's state UI is active, the food dialog is not opened.
                    if (PFMgr.Inst.m_Tutorial.isStateUI)
                    {
                        return;
                    }
                    dlg.id = m_objectInstant.id;
                    dlg.index = m_objectInstant.index;
                    dlg.ShowWindow(true);
                }
                break;
            case E_INSTANT_STATE.Cooking:
                S_Instant t_Data = m_objectInstant.data;
                _PlaySound(t_Data.nObjID);
                PFUIDataMgr.dlgFoodState.upgrade = false;
                PFUIDataMgr.dlgFoodState.itemname = t_Data.stFoodXml.szName;
                PFUIDataMgr.dlgFoodState.id = m_objectInstant.id;
                PFUIDataMgr.dlgFoodState.index = m_objectInstant.index;
                PFUIDataMgr.dlgFoodState.atlas = PFResource.FindAtlas(t_Data.stFoodXml.szAtlas);
                PFUIDataMgr.dlgFoodState.image = t_Data.stFoodXml.szImage;
                PFUIDataMgr.dlgFoodState.enableRemove = true;
                PFUIDataMgr.dlgFoodState.dlgInstantState = this;

                PFUIDataMgr.dlgFoodState.ShowWindow(true);

                // The amount comes from the material table keyed by food ID, or 0 when no entry
                // exists.
                S_MATERIAL _Material;
                if (true == PFXmlMgr.Inst.m_xmlMaterial.GetData(t_Data.stFoodXml.dwFoodID, out _Material))
                {
                    PFUIDataMgr.dlgFoodState.amount = _Material.nAmount;
                }
                else
                {
                    PFUIDataMgr.dlgFoodState.amount = 0;
                }
                PFUIDataMgr.dlgFoodState.SetImage(0);

                break;
            case E_INSTANT_STATE.End:
                PFSoundMgr.Inst.Play("35");

                // Total is the default and matches no case below. With AP at 0 or less, only the
                // sound, help 80 and the LackAction1 popup run, and nothing is collected.
                E_FOODINVEN_STATE e_FoodState = E_FOODINVEN_STATE.Total;
                if (PFMgr.Inst.m_Tutorial.play
                    && E_TUTORIAL_TYPE.InstantCook == PFMgr.Inst.m_Tutorial.type)
                {
                    e_FoodState = E_FOODINVEN_STATE.Enable;
                }
                else if (0 >= PFMgr.Inst.m_User.ap)
                {
                    PFMgr.Inst.m_Help.ShowHelpSimple(80);
                    PFUIDataMgr.dlgPopupSocialMsgOK.price = 1;
                    PFUIDataMgr.dlgPopupSocialMsgOK.popType = (int)E_POPUP.LackAction1;
                    PFUIDataMgr.dlgPopupSocialMsgOK.SetText("");
                    PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;
                }
                else
                {
                    // Asks the food inventory whether nAmount of this food fits. The answer
                    // selects the full, enabled or overflow case below.
                    e_FoodState = PFMgr.Inst.m_FoodInven.GetUpdateItemState(
                        m_objectInstant.data.stFoodXml.dwFoodID,
                        m_objectInstant.data.stFoodXml.nAmount);
                }

                switch (e_FoodState)
                {
                case E_FOODINVEN_STATE.Disable:
                    PFUIDataMgr.dlgPopupNoInven.id = m_objectInstant.data.stFoodXml.dwFoodID;
                    PFUIDataMgr.dlgPopupNoInven.objectid = m_objectInstant.id;
                    PFUIDataMgr.dlgPopupNoInven.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_FOOD_INVENTORY_FULL");
                    PFUIDataMgr.dlgPopupNoInven.ShowWindow(true);
                    break;
                case E_FOODINVEN_STATE.Enable:
                    // Finishes the cooking and starts a progress dialog for this target, which
                    // blocks further taps until it hides.
                    PFMgr.Inst.m_Instant.EndCooking(objectInstant.id);
                    ShowProgress(null, 0, 0);
                    break;
                case E_FOODINVEN_STATE.Overflow:
                    // The overflow popup gets this HUD so it can call back on the same instance.
                    PFUIDataMgr.dlgPopupOverFlow.objectid = m_objectInstant.id;
                    PFUIDataMgr.dlgPopupOverFlow.itemName = m_objectInstant.data.stFoodXml.szName;
                    PFUIDataMgr.dlgPopupOverFlow.popType = (int)E_POPUP.InstanttoInvenOverFlow;
                    PFUIDataMgr.dlgPopupOverFlow.dlgInstantState = this;
                    PFUIDataMgr.dlgPopupOverFlow.ShowWindow(true);
                    break;
                }
                break;
            case E_INSTANT_STATE.Decay:
                // Decayed food opens the recycle popup, keyed by object ID and food ID.
                PFUIDataMgr.dlgPopupRecycle.id = m_objectInstant.id;
                PFUIDataMgr.dlgPopupRecycle.mtrlID = m_objectInstant.data.stFoodXml.dwFoodID;
                PFUIDataMgr.dlgPopupRecycle.dlgInstantState = this;
                PFUIDataMgr.dlgPopupRecycle.ShowWindow(true);
                break;
            }
        }
    }

    /// <summary>
    /// Gets a progress dialog for the cached target. value1 and value2 carry the food ID and count
    /// that OnProgressHelp reads back.
    /// </summary>
    public void ShowProgress(PFDlgCommonProgress.func func = null, int nFoodID = 0, int nAmount = 0)
    {
        m_dlgCommonProgress = PFUIDataMgr.GetDlgCommonProgress(m_imageTarget, func, false, false, false);
        m_dlgCommonProgress.value1 = nFoodID;
        m_dlgCommonProgress.value2 = nAmount;
    }
    /// <summary>
    /// Spawns value2 drop icons named after value1. Each starts at the icon's position, falls to
    /// the bottom of the target rect, heads into the food inventory dialog, and draws one depth
    /// above this HUD.
    /// </summary>
    public void OnProgressHelp(PFDlgCommonProgress dlgCommonProgress)
    {
        PFDlgDropIcon.SetTotal(dlgCommonProgress.value2);
        for (int i = 0; i < dlgCommonProgress.value2; ++i)
        {
            PFDlgDropIcon dropIcon = PFUIDataMgr.GetDlgDropIcon();
            Rect rect = m_imageTarget.rect;
            dropIcon.waitTime = 3f;
            dropIcon.mainCamera = EVDAZOCamera.current;
            dropIcon.icon = dlgCommonProgress.value1.ToString();

            Vector3 vt3 = uiImageIcon.cachedTransform.position;
            dropIcon.dstHeight = vt3.y - rect.yMin;
            dropIcon.initPosRandom = vt3;
            dropIcon.goUIIn = PFUIDataMgr.dlgFoodInven.gameObject;
            dropIcon.depth = uiBase.depth + 1;
        }
    }


    /// <summary>
    /// Maps the object ID, read as a food type, to a sound ID. Dough, meat and sauce types have
    /// their own sounds; any other value plays "22".
    /// </summary>
    private void _PlaySound(int nObjID)
    {
        E_FOOD_TYPE type = (E_FOOD_TYPE)nObjID;
        string sID = "22";
        switch (type)
        {
        case E_FOOD_TYPE.E_FOOD_DOUGH:
            sID = "25";
            break;
        case E_FOOD_TYPE.E_FOOD_MEAT:
            sID = "24";
            break;
        case E_FOOD_TYPE.E_FOOD_SOURCE:
            sID = "23";
            break;
        }
        PFSoundMgr.Inst.Play(sID);
    }
}
