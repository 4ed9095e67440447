/*
 * A confirmation popup that uses an item when its use button is pressed: it looks up the item and
 * its use data by the id stored through value1, passes both to PFDlgPopupUseItem.UseItem, and
 * hides itself. Setting popType loads an image-popup record and sets the NPC picture right away.
 * The record's text key is only applied in OnEnable, so popType must be set before the object is
 * enabled for its message to appear.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/Popup/DlgPopupShopBuyMsg")]
public class PFDlgPopupShopBuyMsg : MonoBehaviour {

    public QUADELORLabel uiLabelText;
    public QUADELORLabel uiLabelBtnUse;
    public QUADELORLabel uiLabelBtnClose;

    public QUADELORImage uiImageNPC;

    QUADELORShow m_uiShow;
    int m_nValue1;

    S_ImgPopupXml stPopupXml;
    /// <summary>
    /// True only when the most recent popType lookup succeeded; it guards both the NPC image and
    /// the message text, so a failed lookup leaves them as they were.
    /// </summary>
    bool m_IsLoadXML = false;
    public int popType {
        set { 
            m_IsLoadXML = PFXmlMgr.Inst.m_xmlImgPopup.GetData( value, out stPopupXml );
            if( m_IsLoadXML ) {
                uiImageNPC.spriteName = PFUIDataMgr.FindNpcTalkImage( stPopupXml.eNpc );
                QUADELORWidget.ReSizeImageGreat( uiImageNPC, PFConfig.m_ptImageSizePopupNPC );
            }
        }
    }

    void Start() {
        uiLabelBtnUse.text = PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_USE" );
        uiLabelBtnClose.text = PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_OK" );
    }

    void Update() {
    }

    void OnEnable() {
        // While QUADELORMgr.Inst.load is set, the method returns before it registers the screen
        // effect, plays the sound or sets the text.
        if( QUADELORMgr.Inst.load )   //Frame 지연 처리
            return;

        PFUIDataMgr.dlgScreenEffect.Add( gameObject );

        PFSoundMgr.Inst.Play( "12" );

        if( m_IsLoadXML ) {
            uiLabelText.text = PFXmlMgr.Inst.m_xmlText.GetText( stPopupXml.szText );
        }
    }

    public void OnClickUse( GameObject go ) {
        // After the first click sets show to false, any later click returns here, so the item
        // cannot be used twice from one showing.
        if( !uiShow.show ) return;

        PFSoundMgr.Inst.Play( "7" );

        S_ItemXML xmlItem;
        // value1 must be set before this click, because it is the key for both lookups.
        PFXmlMgr.Inst.m_xmlItem.GetItem( m_nValue1, out xmlItem );

        S_ItemUseXml xmlItemUse;
        PFXmlMgr.Inst.m_xmlItemUse.GetData( m_nValue1, out xmlItemUse );

        PFDlgPopupUseItem.UseItem( xmlItem, xmlItemUse );
        
        uiShow.show = false;
    }

    public void OnClickClose( GameObject go ) {
        if( !uiShow.show ) return;

        PFSoundMgr.Inst.Play( "6" );

        uiShow.show = false;
    }

    /// <summary>
    /// Fetches the QUADELORShow on the same GameObject the first time it is read and returns the
    /// cached reference after that.
    /// </summary>
    public QUADELORShow uiShow {
        get {
            if( null == m_uiShow ) {
                m_uiShow = GetComponent<QUADELORShow>();
            }
            return m_uiShow;
        }
    }

    public int value1 {
        set {
            m_nValue1 = value;
        }
    }
}
