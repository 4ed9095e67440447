/*
 * A confirmation popup for social market actions, chosen by state: registering, buying or deleting
 * an item in a slot. Callers set id (which loads the material record), slot, amount, state and
 * popType, then call SetText to format the message. OnClickConfirm hides the popup and calls the
 * matching m_SocialShop method. Both buttons read the m_uiShow field directly, so uiShow must have
 * been read before they are clicked.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/Popup/PopupSocialMarketMsg")]
public class PFDlgPopupSocialShopMsg : MonoBehaviour {

    public enum E_State {
        Reg  = 0,
        Buy,
        Del,

        Total,
    }

    public QUADELORLabel m_labelText;
    public QUADELORLabel uiLabelYes;
    public QUADELORLabel uiLabelNo;

    int m_nItemID;
    int m_nAmount;
    int m_nSlot;
    E_State m_eState;
    QUADELORShow m_uiShow;
    /// <summary>
    /// The material record loaded whenever id is set. It supplies the name, the inventory limit and
    /// the sell price.
    /// </summary>
    S_MATERIAL m_stXml;

    public QUADELORImage uiImageNPC;
    S_ImgPopupXml stPopupXml;
    public int popType {
        set { 
            if( PFXmlMgr.Inst.m_xmlImgPopup.GetData( value, out stPopupXml ) ) {
                uiImageNPC.spriteName = PFUIDataMgr.FindNpcTalkImage( stPopupXml.eNpc );
                QUADELORWidget.ReSizeImageGreat( uiImageNPC, PFConfig.m_ptImageSizePopupNPC );
            }
        }
    }

    public QUADELORShow uiShow {
        get {
            if( null == m_uiShow ) {
                m_uiShow = GetComponent<QUADELORShow>();
            }
            return m_uiShow;
        }
    }

    public int id {
        get { return m_nItemID; }
        set { 
            m_nItemID = value;
            PFXmlMgr.Inst.m_xmlMaterial.GetData( m_nItemID, out m_stXml );
        }
    }

    public int slot {
        get { return m_nSlot; }
        set { m_nSlot = value; }
    }

    public int amount { 
        get { return m_nAmount; }
        set { m_nAmount = value; }
    }

    public E_State state {
        get { return m_eState; }
        set { m_eState = value; }
    }

    void OnEnable() {
        if( QUADELORMgr.Inst.load )   //Frame 지연 처리
            return;

        PFUIDataMgr.dlgScreenEffect.Add( gameObject );
        PFSoundMgr.Inst.Play( "12" );
    }

    void Start() {
        uiLabelYes.text = PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_YES" );
        uiLabelNo.text = PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_NO" );
    }

    public void SetText() {
        // The limit is rounded up after applying the inventory rate, then a tenth of it is taken
        // and rounded. For example, 80 with a rate of 1 gives 8. OnClickConfirm repeats the same
        // formula, so the number shown matches the number sent.
        int nLimit = Mathf.RoundToInt( 0.1f * Mathf.CeilToInt( m_stXml.nLimitInven * PFMgr.Inst.m_FoodInven.incAmountRate ) );
        string szText = string.Empty;
        // The template comes from the popType record. Its placeholders must match the arguments
        // for each state: Reg passes name, limit and amount; Buy passes name, amount and total
        // price; Del passes only the name.
        string szTemp = PFXmlMgr.Inst.m_xmlText.GetText( stPopupXml.szText );

        switch( m_eState ) {
            case E_State.Reg:
                szText = string.Format( szTemp, m_stXml.szName, nLimit, m_nAmount );
                break;

            case E_State.Buy:
                // The total is the unit sell price times the amount, for example 30 × 4 = 120.
                szText = string.Format( szTemp, m_stXml.szName, m_nAmount, m_stXml.nSellPrice * m_nAmount );
                break;

            case E_State.Del:
                szText = string.Format( szTemp, m_stXml.szName );
                break;
        }

        m_labelText.text = szText;
    }

    public void OnClickConfirm( GameObject go ) {
        if( !m_uiShow.show ) return;

        PFSoundMgr.Inst.Play( "7" );

        // The popup is hidden before dispatching. Total matches no case, so confirming in that
        // state only hides it.
        m_uiShow.show = false;

        int nLimit = Mathf.RoundToInt( 0.1f * Mathf.CeilToInt( m_stXml.nLimitInven * PFMgr.Inst.m_FoodInven.incAmountRate ) );

        switch( m_eState ) {
            case E_State.Reg:
                // Registration sends the computed limit, not the amount.
                PFMgr.Inst.m_SocialShop.SetRegItem( m_nItemID, nLimit, "0", m_nSlot );
                break;

            case E_State.Buy:
                PFMgr.Inst.m_SocialShop.SetBuyItem( m_nItemID, m_nSlot, PFMgr.Inst.m_Account.strIndex );

                // After the buy request, the social shop dialog shows progress for the same slot.
                PFUIDataMgr.dlgSocialShop.ShowBuyProgress( m_nSlot );
                break;

            case E_State.Del:
                PFMgr.Inst.m_SocialShop.DeleteItem( m_nSlot );
                break;
        }
    }

    public void OnClickCancel( GameObject go ) {
        if( !m_uiShow.show ) return;

        PFSoundMgr.Inst.Play( "6" );

        m_uiShow.show = false;
    }
}
