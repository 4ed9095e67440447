/*
 * A social shop object: isEnable switches the sprite between motions 1 and 0. A click shows a
 * quest-requirement popup (type 115) while disabled, and otherwise opens the social shop window if
 * it is not already showing.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/Object/SocialShop")]
public class PFObjectSocialShop : PFObjectBase
{
    #region variable
    private EVDAZOLayerSprite     m_sprite       = null;
	#endregion

	public PFObjectSocialShop()
	{
	}

    #region property
    public override bool isEnable
    {
        get{ return ( 1 == m_nEnable )?true:false; }
        set
        {
            int nValue = ( value )?1:0;
            if( null != sprite && m_nEnable != nValue )
            {
                m_nEnable = nValue;

                if( value ) m_sprite.selMotion = 1;
                else m_sprite.selMotion = 0;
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
    #endregion

#region MonoBehaviour
    public override void Start()
    {
    }

	// Update is called once per frame
	void Update ()
    {
        if( !PFData.IsValid() ) return;

        OnUpdate();
	}
#endregion

    #region abstract function
    public override void OnClick()
    {
        // Blocked on a theme friend's place unless a tutorial is playing.
        if(  PFMgr.Inst.m_Tutorial.play == false && PFMgr.Inst.m_Friend.IsThemeFriend(PFMgr.Inst.m_Friend.index) ) return;

        if( 1 != m_nEnable )
        {
			PFUIDataMgr.dlgPopupNotSizeUp.popType = 115;
			S_QuestXml stQuest = new S_QuestXml();
			if( PFXmlMgr.Inst.m_xmlQuest.GetData(objXml.dwQuestID, out stQuest) )
			{
				PFUIDataMgr.dlgPopupNotSizeUp.uiLabelSizePt.text = stQuest.nReqSizePt.ToString();
				PFUIDataMgr.dlgPopupNotSizeUp.uiLabelTitle.text  = stQuest.szName;
			}
			else
			{
				// With no quest found, the popup shows 0 and a placeholder title.
				PFUIDataMgr.dlgPopupNotSizeUp.uiLabelSizePt.text = (0).ToString();
				PFUIDataMgr.dlgPopupNotSizeUp.uiLabelTitle.text  = "No Quest!";
			}
			PFUIDataMgr.dlgPopupNotSizeUp.uiShow.show = true;

        }
        else
        {
            if( ! PFUIDataMgr.dlgSocialShop.gameObject.activeSelf )
            {
                m_nEnable   = 1;
                PFUIDataMgr.dlgSocialShop.ShowWindow( true );
            }
        }
    }
#endregion
}
