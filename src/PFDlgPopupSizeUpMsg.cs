/*
 * A popup that shows a before-and-after comparison for a size-up bonus, either as durations or as
 * prices, depending on type. Callers set type first. SetText then fills the matching labels and
 * widens the background. ShowWindow(true) displays the popup and keeps only the panel that matches
 * type. Confirm forwards to PFUIDataMgr.dlgReward.OnClickConfirm, and both buttons hide the popup.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/Popup/DlgPopupSizeupMsg")]
public class PFDlgPopupSizeUpMsg : MonoBehaviour {

    /// <summary>
    /// Total is a count marker, not a panel: with it, ShowWindow leaves neither panel active and
    /// SetText fills only the caption.
    /// </summary>
    public enum E_Bonus {
        Time = 0,
        Price,

        Total,
    }

    public GameObject m_objTime;
    public GameObject m_objPrice;

    public QUADELORImage m_imageBG;
    public QUADELORLabel m_labelText;
    public QUADELORLabel m_labelUp;
    public QUADELORLabel m_labelBeforeT;
    public QUADELORLabel m_labelAfterT;
    public QUADELORLabel m_labelBeforeP;
    public QUADELORLabel m_labelAfterP;
    public QUADELORLabel uiLabelYes;
    public QUADELORLabel uiLabelNo;

    E_Bonus m_eType;

    QUADELORShow m_uiShow;


    public QUADELORShow uiShow {
        get {
            if( null == m_uiShow ) {
                m_uiShow = GetComponent<QUADELORShow>();
            }
            return m_uiShow;
        }
    }

    public string text {
        set {
            m_labelText.text = value;
        }
    }

    public E_Bonus type {
        get { return m_eType; }
        set { m_eType = value; }
    }


    void Start() {
        uiLabelYes.text = PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_YES" );
        uiLabelNo.text = PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_NO" );
    }

    void OnEnable() {
        if( QUADELORMgr.Inst.load )   //Frame 지연 처리
            return;

        PFSoundMgr.Inst.Play( "12" );
        PFUIDataMgr.dlgScreenEffect.Add( gameObject );
    }

    public void ShowWindow( bool IsShow ) {
        uiShow.show = IsShow;
        if( IsShow ) {
            // Both panels are switched on first and the non-matching one is then switched off.
            // Time keeps only m_objTime, Price keeps only m_objPrice, and Total keeps neither.
            m_objTime.gameObject.SetActive( true );
            m_objPrice.gameObject.SetActive( true );

            if( E_Bonus.Time != m_eType ) {
                m_objTime.gameObject.SetActive( false );
            }

            if( E_Bonus.Price != m_eType ) {
                m_objPrice.gameObject.SetActive( false );
            }
        }
    }

    public void OnClickClose( GameObject go ) {
        PFSoundMgr.Inst.Play( "6" );
        // This reads the m_uiShow field, not the uiShow property, so it relies on uiShow having
        // been read earlier, as ShowWindow does.
        m_uiShow.show = false;
    }

    public void OnClickConfirm( GameObject go ) {
        PFSoundMgr.Inst.Play( "7" );
        PFUIDataMgr.dlgReward.OnClickConfirm( null );
        
        m_uiShow.show = false;
    }

    public void SetText( string szTitle, int nBefore, int nAfter ) {
        switch( m_eType ) {
            case E_Bonus.Time: {
                    // Time text is wider than a plain number, so the background's x scale is 400
                    // here and 280 for prices.
                    _SetScale( 400.0f ); //UI image Scaling

                    m_labelBeforeT.text = _GetTime( nBefore );
                    m_labelAfterT.text = _GetTime( nAfter );
                    m_labelText.text = szTitle;
                }
                break;

            case E_Bonus.Price:
                _SetScale( 280.0f ); //UI image Scaling

                m_labelBeforeP.text = nBefore.ToString();
                m_labelAfterP.text = nAfter.ToString();
                m_labelText.text = szTitle;
                break;
        }

        // The caption is set in every case, including when type matches neither case.
        m_labelUp.text = PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_SIZEUP_MSG" );
    }

    void _SetScale( float fScaleX ) {
        // Only the x scale changes; y and z keep their current values.
        Vector3 vt = m_imageBG.cachedTransform.localScale;
        vt.x = fScaleX;
        m_imageBG.cachedTransform.localScale = vt;
    }

    /// <summary>
    /// Splits a count of seconds into hours, minutes and seconds and appends each nonzero part with
    /// its localized unit. For example, 3725 gives 3725/3600=1 hour, (3725/60)%60=2 minutes and
    /// 3725%60=5 seconds. Hours do not wrap, so 90000 gives 25 hours. Zero or any negative value
    /// leaves every part non-positive and returns an empty string. The hour and minute parts end
    /// with a space; the seconds part does not.
    /// </summary>
    string _GetTime( int nTime ) {
        string szRet = string.Empty;
        if( ( nTime / 3600 ) > 0 )
            szRet += ( nTime / 3600 ).ToString() + PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_HOUR" ) + " ";
        if( ( ( nTime / 60 ) % 60 ) > 0 )
            szRet += ( ( nTime / 60 ) % 60 ).ToString() + PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_MIN" ) + " ";
        if( ( ( nTime ) % 60 ) > 0 )
            szRet += ( ( nTime ) % 60 ).ToString() + PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_SEC" );

        return szRet;
    }
}
