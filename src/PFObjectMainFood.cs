/*
 * A main-food object that checks the food manager about once a second and turns the result into an
 * E_MAINFOOD_STATE. The state setter then updates the overhead state dialog, an FX sprite and a
 * sparkle effect sprite. Update follows one of two paths. While an upgrade runs, it counts down to
 * the upgrade end time. Otherwise it follows the food: Ready when there is no food, Cooking before
 * the finish time, then End or Decay. Dialogs and sprites are created on first access by their
 * properties, which set depth from the isometric pixel position. OnDestroy removes the two
 * dialogs.
 */
using UnityEngine;
using System;

[AddComponentMenu("PizzaHolic/Object/MainFood")]
public class PFObjectMainFood : PFObjectBase
{
    #region variable
    private EVDAZOLayerImage m_image;
    private S_MainFood      m_pMainFood = null;
    private S_Upgrade       m_pUpgrade  = null;
    private PFDlgMainFoodState  m_dlgMainFoodState = null;
    private PFDlgMainFoodProgress m_dlgProgress    = null;
    private EVDAZOLayerSprite    m_spriteFX  = null;
    private EVDAZOLayerSprite    m_spriteEff = null;
    /// <summary>
    /// Starts at Total so that the first real state assigned passes the setter's equality guard and
    /// builds the UI.
    /// </summary>
    private E_MAINFOOD_STATE    m_eState = E_MAINFOOD_STATE.Total;

    /// <summary>
    /// Starts at 1.0 so the first Update reaches the poll at once instead of waiting a second.
    /// </summary>
    private float   m_fUpdateTime = 1.0f;
    /// <summary>
    /// When true, food past its finish time stays in End and the decay check is skipped.
    /// </summary>
    private bool    m_IsPause   = false;
    #endregion

	public PFObjectMainFood(){}

    #region property
    override public int index
    {
        get{ return m_nIndex; }
        set { m_nIndex = value; }
    }
    public override int id
    {
        get{ return m_dwID; }

        set
        {
            // Returns early on an unchanged id so the object XML lookup into m_stObject runs only
            // when the id really changes.
            if( m_dwID == value ) return;

            m_dwID = value;

            PFXmlMgr.Inst.m_xmlObjList.GetData(value, out m_stObject);
        }
    }
    public bool pause
    {
        set { m_IsPause = value; }
    }
    public E_MAINFOOD_STATE state
    {
        get { return m_eState; }
        set
        {
            // Update assigns a state every poll, so this guard keeps the UI from being rebuilt
            // when nothing changed.
            if( m_eState == value ) return;

            m_eState = value;

            // Any friend index other than "0" takes this visitor branch. A theme friend shows no
            // food and turns the FX on whatever the state. Other friends see the food icon in
            // Cooking, End and Decay.
            if( PFMgr.Inst.m_Friend.index != "0" )
            {
                if( PFMgr.Inst.m_Friend.IsThemeFriend(PFMgr.Inst.m_Friend.index) )
                {
                    dlgMainFoodState.food = -1;
                    dlgMainFoodState.decay = false;
                    dlgMainFoodState.ready = false;
                    // The spriteFX getter creates the FX sprite on first use; it returns null when
                    // the place or item lookup fails, so the branch is skipped.
                    if( null != spriteFX )
                    {
                        m_spriteFX.color = PFConfig.m_colorDefault;
                        m_spriteFX.gameObject.SetActive(true);
                    }
                }
                else
                {
                    switch(m_eState)
                    {
                    case E_MAINFOOD_STATE.Cooking:
                    case E_MAINFOOD_STATE.End:
                        {
                            dlgMainFoodState.ready = false;
                            // Update sets Cooking, End and Decay only after it has found a food
                            // record with a nonzero food id, so m_pMainFood is set here.
                            dlgMainFoodState.food = m_pMainFood.nFoodID;
                            dlgMainFoodState.decay = false;
                            if( null != spriteFX )
                            {
                                m_spriteFX.color = PFConfig.m_colorDefault;
                                m_spriteFX.gameObject.SetActive(true);
                            }
                        }
                        break;
                    case E_MAINFOOD_STATE.Decay:
                        {
                            dlgMainFoodState.ready = false;
                            dlgMainFoodState.food = m_pMainFood.nFoodID;
                            // A decayed icon is drawn at half alpha (128 of 255); End draws it at
                            // 255.
                            dlgMainFoodState.iconAlpha = 128;
                            dlgMainFoodState.decay = true;
                            if( null != m_spriteFX ) m_spriteFX.gameObject.SetActive(false);
                        }
                        break;
                    }
                }
            }
            else
            {
                // Reading effect creates the sparkle sprite if needed, so the first own-place
                // change always creates it. It is hidden here and shown again only in End.
                if( null != effect ) effect.gameObject.SetActive(false);

                switch(m_eState)
                {
                case E_MAINFOOD_STATE.Ready:
                    {
                        dlgMainFoodState.food   = -1;
                        dlgMainFoodState.decay  = false;
                        dlgMainFoodState.ready  = true;
                        if( null != m_spriteFX ) m_spriteFX.gameObject.SetActive(false);
                    }
                    break;

                case E_MAINFOOD_STATE.Cooking:
                    {
                        dlgMainFoodState.food   = -1;
                        dlgMainFoodState.decay  = false;
                        dlgMainFoodState.ready  = false;

                        if( null != spriteFX )
                        {
                            m_spriteFX.color = PFConfig.m_colorDefault;
                            m_spriteFX.gameObject.SetActive(true);
                        }
                    }
                    break;

                case E_MAINFOOD_STATE.End:
                    {
                        dlgMainFoodState.food   = m_pMainFood.nFoodID;
                        dlgMainFoodState.iconAlpha  = 255;
                        dlgMainFoodState.decay  = false;
                        dlgMainFoodState.ready  = false;

                        if( null != m_spriteFX ) m_spriteFX.gameObject.SetActive(false);
                        // On End the sparkle is shown only while the SaveDecayFood item is held,
                        // the same item that keeps late food out of Decay in Update.
                        if( null != effect ) effect.gameObject.SetActive( (E_ItemPeriod_State.HaveItem == PFMgr.Inst.m_ItemPeirod.IsHaveItem(E_ITEM_USE.SaveDecayFood))?true:false );
                    }
                    break;

                case E_MAINFOOD_STATE.Decay:
                    {
                        dlgMainFoodState.food   = m_pMainFood.nFoodID;
                        dlgMainFoodState.iconAlpha  = 128;
                        dlgMainFoodState.decay  = true;
                        dlgMainFoodState.ready  = false;

                        if( null != m_spriteFX ) m_spriteFX.gameObject.SetActive(false);
                    }
                    break;

                case E_MAINFOOD_STATE.Upgrade:
                    {
                        // The progress getter creates the progress dialog on first use; it gets
                        // the upgrade's total time from XML and its end time.
                        progress.totalTime  = m_pUpgrade.stXml.nTime;
                        progress.dateTime   = m_pUpgrade.dateTime;
                        dlgMainFoodState.food = -1;
                    }
                    break;
                }
            }
            // Falls back to "0" when no food record has been found yet, for example in Ready or
            // Upgrade before any food was polled.
            dlgMainFoodState.friendIndex  = ( null != m_pMainFood ) ? m_pMainFood.strFriendIndex : "0";
        }
    }
    public S_MainFood data { get { return m_pMainFood; } }
    public EVDAZOLayerImage image
    {
        get
        {
            if( null == m_image ) m_image = transform.GetComponent<EVDAZOLayerImage>();
            return m_image;
        }
    }
    /// <summary>
    /// The dialog is named with the object index so each object gets its own. Depth is pixel.x +
    /// pixel.y, so a pixel of (10, 20) gives depth 30 and objects lower on the isometric grid draw
    /// on top.
    /// </summary>
    public PFDlgMainFoodState dlgMainFoodState
    {
        get
        {
            if( null == m_dlgMainFoodState )
            {
                GameObject prefab = PFResource.FindUI("DlgMainFoodState");
                GameObject go = QUADELORMgr.Inst.AddDlgItem(prefab, "DlgMainFoodState_" + m_nIndex.ToString());
                if( null != go )
                {
                    Vector2 pixel = EVDAZOIsoMetric.GetPixel2Sel( PFConfig.m_ptTileSize, image.cachedTransform.position );

                    m_dlgMainFoodState       = go.GetComponent<PFDlgMainFoodState>();
                    m_dlgMainFoodState.target = image.gameObject;
                    m_dlgMainFoodState.uiBase.depth = (int)(pixel.x + pixel.y);
                }
            }

            return m_dlgMainFoodState;
        }
    }
    /// <summary>
    /// Only recomputes depth for dialogs that already exist; it never creates them.
    /// </summary>
    public bool updatePos
    {
        set
        {
            if(value)
            {
                Vector2 pixel = EVDAZOIsoMetric.GetPixel2Sel( PFConfig.m_ptTileSize, image.cachedTransform.position );
                
                if( null != m_dlgMainFoodState )
                    m_dlgMainFoodState.uiBase.depth = (int)(pixel.x + pixel.y);

                if( null != m_dlgProgress )
                    m_dlgProgress.uiBase.depth = (int)(pixel.x + pixel.y);
            }
        }
    }
    public PFDlgMainFoodProgress progress
    {
        get
        {
            if( null == m_dlgProgress )
            {
                GameObject prefab = PFResource.FindUI("DlgMainFoodProgress");
                GameObject go = null;
                if( null != (go = QUADELORMgr.Inst.AddDlgItem(prefab, "DlgMainFoodProgress_" + m_nIndex.ToString())) )
                {
                    Vector2 pixel = EVDAZOIsoMetric.GetPixel2Sel( PFConfig.m_ptTileSize, image.cachedTransform.position );

                    m_dlgProgress   = go.GetComponent<PFDlgMainFoodProgress>();
                    m_dlgProgress.target = image.gameObject;
                    m_dlgProgress.uiBase.depth = (int)(pixel.x + pixel.y);
                }
                
            }
            return m_dlgProgress;
        }
    }
    /// <summary>
    /// Builds the FX in steps: the food's item index gives place data, place data gives item XML,
    /// and item XML gives a prefab named "FX/FX" plus dwItemID / 10 (item 1234 gives "FX/FX123").
    /// The prefab comes from a package or from Resources. With no food data or a failed lookup it
    /// returns null and retries on the next access.
    /// </summary>
    public EVDAZOLayerSprite spriteFX
    {
        get
        {
            if( null == m_spriteFX )
            {
                if( null != m_pMainFood )
                {
                    S_Place placeData = new S_Place();
                    if( PFMgr.Inst.m_Interior.GetPlaceData(m_pMainFood.nItemIndex, out placeData) )
                    {
                        S_ItemXML itemdata = new S_ItemXML();
                        if( PFXmlMgr.Inst.m_xmlItem.GetItem(placeData.nId, out itemdata) )
                        {
                            GameObject go = null;
                            string     strFXName = "FX/FX" + (itemdata.dwItemID/10).ToString();
                            if( PFResource.m_IsPackage )
                            {
                                EVDAZOPackage szPackage  = EVDAZOPackageMgr.Inst.Find(itemdata.strPackage);
                                if( null != szPackage )
                                {
                                     go = EVDAZOPrefab2Package.Data2GameObject( szPackage.Find(strFXName) );
                                }
                            }
                            else
                            {
                                UnityEngine.Object prefab = Resources.Load(strFXName, typeof(GameObject));
                                if( null != prefab )
                                {
                                     go = UnityEngine.Object.Instantiate(prefab) as GameObject;
                                     prefab = null;
                                }
                            }

                            if( null != go )
                            {
                                go.hideFlags = HideFlags.DontSave;
                                go.name = "FX";
                                go.transform.parent = transform;
                                go.transform.localPosition = Vector3.zero;

                                // Registers the new instance with the texture pool; package mode
                                // passes a bytes file name and resource mode passes null.
                                EVDAZOTexturePool.Inst.Add((PFResource.m_IsPackage)?"Item.tt.bytes":null, "Texture/Item/Tool", go);
                                m_spriteFX              = go.GetComponent<EVDAZOLayerSprite>();
                                m_spriteFX.MakePixelPerfect();
                                m_spriteFX.collision    = false;
                            }
                        }
                    }
                }
            }

            return m_spriteFX;
        }
    }
    /// <summary>
    /// Creates a child GameObject with a one-direction "Sparkle00" sprite using the MotionSaveEff
    /// motion. It uses the image's pivot offset and a depth one above the image so it draws over
    /// it.
    /// </summary>
    public EVDAZOLayerSprite effect
    {
        get
        {
            if( null == m_spriteEff )
            {
                GameObject go = new GameObject();
                go.name = m_dwID.ToString() + "_Effect";
                go.transform.parent = transform;
                m_spriteEff = go.AddComponent<EVDAZOLayerSprite>();
                m_spriteEff.motions     = new EVDAZOMotion[1];
                m_spriteEff.motions[0]  = PFResource.FindMotion( "MotionSaveEff" );
                m_spriteEff.atlas       = PFResource.FindAtlas("A_Object");
                m_spriteEff.formatName   = "Sparkle00";
                m_spriteEff.directCount = 1;
                m_spriteEff.pivot       = EVDAZOLayerWidget.E_PIVOT.Custom;
                m_spriteEff.pivotOffset = image.pivotOffset;
                m_spriteEff.depth       = image.depth+1;
                go.transform.localPosition = Vector3.zero;
            }

            return m_spriteEff;
        }
    }
    public bool update
    {
        set
        {
            // Setting true pushes the timer to 1.0 so the next Update polls at once.
            if( value ) m_fUpdateTime = 1.0f;
        }
    }
    public int totalSec
    {
        // Whole seconds of the last computed time span; it goes negative once the finish or
        // upgrade time has passed.
        get{ return (int)m_timeSpan.TotalSeconds; }
    }
#endregion

#region MonoBehaviour
	void Update()
	{
        if( !PFData.IsValid() ) return;
        if( PFTimeManager.Inst.isWait ) return;

        // Throttles the manager lookups to about once per second of frame time.
        m_fUpdateTime += Time.deltaTime;
        if( 1.0f > m_fUpdateTime ) return;
        m_fUpdateTime = 0.0f;

        if( PFMgr.Inst.m_MainFood.IsUpgrade(m_nIndex) )
        {
            // An upgrade with no record ends the poll without changing state.
            if( null == (m_pUpgrade = PFMgr.Inst.m_MainFood.FindUpgrade(m_nIndex)) ) return;
            if( m_eState != E_MAINFOOD_STATE.Upgrade ) state = E_MAINFOOD_STATE.Upgrade;

            m_timeSpan = m_pUpgrade.dateTime.Subtract(PFTimeManager.Inst.dateTimeNow);
            // When the upgrade end time is reached or passed, the manager ends the upgrade and the
            // progress dialog is hidden.
            if( 0 >= m_timeSpan.TotalSeconds )
            {
                PFMgr.Inst.m_MainFood.EndUpgrade(m_nIndex);
                progress.gameObject.SetActive(false);
            }
        }
        else
        {
            // A missing record or a food id of 0 means nothing is cooking, so the object shows
            // Ready.
            if( null == (m_pMainFood = PFMgr.Inst.m_MainFood.Find(m_nIndex)) || 0 == m_pMainFood.nFoodID ) 
            {
                this.state = E_MAINFOOD_STATE.Ready;
                return;
            }

            m_timeSpan = m_pMainFood.dateTime.Subtract(PFTimeManager.Inst.dateTimeNow);

            if( 0 >= m_timeSpan.TotalSeconds )
            {
                if( m_IsPause ){ this.state = E_MAINFOOD_STATE.End; return; }

                // Compares time past the finish with the food's decay time. With nDecayTime 600,
                // finishing 300 s ago gives End. Finishing 900 s ago gives Decay, unless
                // SaveDecayFood is held.
                if( Mathf.Abs((float)m_timeSpan.TotalSeconds) <= (float)m_pMainFood.stFoodXml.nDecayTime )
                    this.state = E_MAINFOOD_STATE.End;
                else
                {
                    if( E_ItemPeriod_State.HaveItem == PFMgr.Inst.m_ItemPeirod.IsHaveItem(E_ITEM_USE.SaveDecayFood) )
                        this.state = E_MAINFOOD_STATE.End;
                    else
                        this.state = E_MAINFOOD_STATE.Decay;
                }
            }
            else
            {
                this.state = E_MAINFOOD_STATE.Cooking;
            }
        }
	}

	/// <summary>
	/// Destroys the dialogs this object created so they do not outlive it; the effect and FX
	/// sprites are not handled here.
	/// </summary>
	void OnDestroy()
	{	
		if( null != m_dlgMainFoodState )
		{
			UnityEngine.Object.Destroy( m_dlgMainFoodState.gameObject );
            m_dlgMainFoodState = null;
		}

        if( null != m_dlgProgress )
        {
            UnityEngine.Object.Destroy( m_dlgProgress.gameObject );
            m_dlgProgress = null;
        }
	}
#endregion

#region abstract function
    public override void OnClick()
    {
        // An upgrade click opens the food-state window in upgrade mode, only on the player's own
        // place and not during the edit-mode tutorial.
        if( m_eState == E_MAINFOOD_STATE.Upgrade )
        {
            if( "0" != PFMgr.Inst.m_Friend.index ) return;
            if( PFMgr.Inst.m_Tutorial.play && E_TUTORIAL_TYPE.EditMode == PFMgr.Inst.m_Tutorial.type ) return;
            
            S_Upgrade pUpgrade = PFMgr.Inst.m_MainFood.FindUpgrade(m_nIndex);
            if( null == pUpgrade ) return;

            S_Place placeData       = new S_Place();
            S_ItemXML itemdata      = new S_ItemXML();
            S_UpdgradeXML upgradedata= new S_UpdgradeXML();
            // The upgrade XML key is the item's nReqCookLv + nAddMastery + 2, so level 3 with
            // mastery 1 reads entry 6. If any of the three lookups fails, nothing opens.
            if( PFMgr.Inst.m_Interior.GetPlaceData(m_nIndex, out placeData) && 
                PFXmlMgr.Inst.m_xmlItem.GetItem(placeData.nId, out itemdata) &&
                PFXmlMgr.Inst.m_xmlUpgrade.GetData(itemdata.nReqCookLv+pUpgrade.nAddMastery+2, out upgradedata))
            {
                PFUIDataMgr.dlgFoodState.upgrade        = true;
                PFUIDataMgr.dlgFoodState.itemname       = itemdata.szName;
                PFUIDataMgr.dlgFoodState.atlas          = (string.IsNullOrEmpty(itemdata.szAtlas))?EVDAZOTexturePool.Inst.FindAtlas( itemdata.szImage ):PFResource.FindAtlas(itemdata.szAtlas);
                PFUIDataMgr.dlgFoodState.image          = itemdata.szImage;
                PFUIDataMgr.dlgFoodState.id             = m_dwID;
                PFUIDataMgr.dlgFoodState.index          = m_nIndex;
                PFUIDataMgr.dlgFoodState.enableRemove   = false;
                PFUIDataMgr.dlgFoodState.ShowWindow(true);
                // Amount and image are reset to 0 after the window is shown.
                PFUIDataMgr.dlgFoodState.amount = 0;
                PFUIDataMgr.dlgFoodState.SetImage(0);
            }
        }
        else
        {
            // Object id 10 selects the pizza chef and any other id the pasta chef. On the player's
            // own place the click is ignored when FindWorker finds none.
            E_NPC eNPC  = ( 10 == m_stObject.dwID ) ? E_NPC.PizzaChef : E_NPC.PastaChef;
            if( "0" == PFMgr.Inst.m_Friend.index && null == PFMgr.Inst.m_NPC.FindWorker( eNPC ) ) return;
            dlgMainFoodState.OnClickMainFood(null);
        }
    }
    public override void OnPress()
    {
        // Forwards press feedback only to a dialog that already exists and has its collider
        // enabled; it never creates the dialog.
        if( null != m_dlgMainFoodState && m_dlgMainFoodState.m_collider.enabled )
            m_dlgMainFoodState.uiClickScale.OnScalePress(m_dlgMainFoodState.gameObject);
    }
    public override void OnUnPress()
    {
        if( null != m_dlgMainFoodState && m_dlgMainFoodState.m_collider.enabled )
            m_dlgMainFoodState.uiClickScale.OnScaleUnPress(m_dlgMainFoodState.gameObject);
    }
#endregion
}
