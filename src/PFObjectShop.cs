/*
 * A shop object that, while enabled, checks its items' cooltimes about once a second and tells its
 * state dialog whether any item was in cooltime. Enabling switches the sprite to motion 1 and
 * refreshes the state UI; disabling switches it to motion 0. On the player's own place a click
 * opens the shop dialog, or shows a quest-requirement popup while the shop is disabled. The dialog
 * is created on first use and destroyed in OnDestroy.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/Object/Shop")]
public class PFObjectShop : PFObjectBase
{
    #region variable
    private S_Shop                  m_stShop;
    private EVDAZOLayerSprite        m_sprite        = null;
    private PFDlgShopState          m_dlgState      = null;
    /// <summary>
    /// Starts at 0, so the first check comes after one second unless update forces it sooner.
    /// </summary>
    private float                   m_fUpdateTime   = 0.0f;
	#endregion

	public PFObjectShop()
	{
	}

    #region property
    public override bool isEnable
    {
        get{ return ( 1 == m_nEnable )?true:false; }
        set
        {
            int nValue = ( value )?1:0;
            // Nothing changes without a sprite component or when the value is already set.
            if( null != sprite && m_nEnable != nValue )
            {
                m_nEnable = nValue;

                if( value )
                {
                    m_sprite.selMotion = 1;

                    _SetStateUI();
                }
                else
                {
                    m_sprite.selMotion = 0;
                }
            }
        }
    }
    public EVDAZOLayerSprite sprite
    {
        get
        {
            if( null == m_sprite ) m_sprite = gameObject.GetComponent<EVDAZOLayerSprite>();
            return m_sprite;
        }
    }
    public bool update
    {
        set
        {
            if( value ) m_fUpdateTime = 1.0f;
        }
    }
    public S_Shop data { get{ return m_stShop; } }
    /// <summary>
    /// Reads m_sprite directly, so the sprite must already be cached, for example by isEnable. The
    /// dialog name is keyed by object id, not index.
    /// </summary>
    public PFDlgShopState dlgState
    {
        get
        {
            if( null == m_dlgState )
            {
                GameObject prefab = PFResource.FindUI("DlgShopState");
                GameObject go     = QUADELORMgr.Inst.AddDlgItem(prefab, "DlgShopState_" + m_dwID.ToString());
                if( null != go )
                {
                    m_dlgState  = go.GetComponent<PFDlgShopState>();
                    m_dlgState.target = m_sprite.gameObject;
                    m_dlgState.objectid = m_dwID;
                    QUADELORBase uibase = go.GetComponent<QUADELORBase>();
                    Vector2 pixel = EVDAZOIsoMetric.GetPixel2Sel( PFConfig.m_ptTileSize, m_sprite.cachedTransform.position );
					go.SetActive(true);
                    uibase.depth = (int)(pixel.x + pixel.y);
                }
            }
            return m_dlgState;
        }
    }
#endregion

#region MonoBehaviour
    override public void Awake()
    {
    }
	void Update()
	{
        if( !PFData.IsValid() ) return;
        if( PFTimeManager.Inst.isWait ) return;

        // OnUpdate runs every frame; the throttled cooltime check runs only while enabled.
        OnUpdate();
        if( 1 != m_nEnable ) return;

        m_fUpdateTime += Time.deltaTime;
        if( 1.0f > m_fUpdateTime ) return;
        m_fUpdateTime = 0.0f;

        if( isEnable ) _SetStateUI();
	}
#endregion

#region abstract function
    public override void OnClick()
    {
        if( "0" != PFMgr.Inst.m_Friend.index ) return;

        if( 1 != m_nEnable )
        {
            // If the quest lookup fails, the labels keep their previous text.
            PFUIDataMgr.dlgPopupNotSizeUp.popType = 114;
            S_QuestXml stQuest = new S_QuestXml();
            if( PFXmlMgr.Inst.m_xmlQuest.GetData(objXml.dwQuestID, out stQuest) )
            {
                PFUIDataMgr.dlgPopupNotSizeUp.uiLabelSizePt.text = stQuest.nReqSizePt.ToString();
                PFUIDataMgr.dlgPopupNotSizeUp.uiLabelTitle.text  = stQuest.szName;
            }
			PFUIDataMgr.dlgPopupNotSizeUp.uiShow.show = true;
        }
        else
        {
            dlgState.OnClickShop(null);
        }
    }
#endregion

	void OnDestroy()
	{	
		if( null != m_dlgState )
		{
			UnityEngine.Object.Destroy( m_dlgState.gameObject );
            m_dlgState = null;
		}
	}

#region function
    /// <summary>
    /// Skips theme friends and other friends' places. It counts items in cooltime and switches
    /// those whose time has passed back to normal, sending their image to the main UI alarm.
    /// </summary>
    private void _SetStateUI()
    {
        if( PFMgr.Inst.m_Friend.IsThemeFriend(PFMgr.Inst.m_Friend.index) ) return;

        int nCoolTimeZeroCount  = 0;

        if( "0" != PFMgr.Inst.m_Friend.index ) return;

        if( null == (m_stShop = PFMgr.Inst.m_Shop.Find(m_dwID)) )
        {
            return;
        }

        if( null != m_stShop )
        {
            for( int i = 0 ; i < m_stShop.stItem.Length ; ++i )
            {
                S_ShopItem stItem = PFMgr.Inst.m_Shop.FindItem(m_dwID, m_stShop.stItem[i].nItemID);
                if( null != stItem )
                {
                    switch( stItem.eState )
                    {
                    case E_SHOP_STATE.normal:
                        break;
                    case E_SHOP_STATE.cooltime:
                        ++nCoolTimeZeroCount;
                        m_timeSpan  = stItem.dateTime.Subtract(PFTimeManager.Inst.dateTimeNow);
                        if( 0 >= m_timeSpan.TotalSeconds )
                        {
                            stItem.eState   = E_SHOP_STATE.normal;

                            PFUIDataMgr.dlgMainUI.alarmimgname  = stItem.stXml.szImage;
                        }
                        break;
                    }
                }
            }
        }

        // True when any item was in cooltime at the start of this pass, including items that just
        // expired in it.
        dlgState.SetState( ( 0 == nCoolTimeZeroCount )?false:true );
    }
#endregion
}
