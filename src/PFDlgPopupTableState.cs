/*
 * A panel for one food table: it shows the food name, the amount on display, a cash value and the
 * total sale price, and offers remove and quick-sell. objectindex picks the table entry in
 * PFMgr.Inst.m_FoodTable. Update polls that entry every frame: it closes this panel and
 * dlgTableStateMsg when the entry is missing or empty, and refreshes the amount, price and cash
 * when the amount shown differs. OnEnable links dlgTableStateMsg to this panel and index; the
 * remove and buy buttons then drive that message popup.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("PizzaHolic/Popup/DlgPopupTableState")]
public class PFDlgPopupTableState : MonoBehaviour {

    public QUADELORLabel m_labelName;			//음식 이름
    public QUADELORLabel m_labelAmount;		//팔려고 진열대에 투입한 갯수
    public QUADELORLabel m_labelPrice;			//Cash로 주는 가격

    public QUADELORLabel    uiLabelQuick;               //퀵셀 터치의 텍스트
    public QUADELORLabel    uiLabelAllSellPrice;        //팔려고 진열대에 투입한 갯수 * 단가 

    PFObjectFoodTable m_objFoodTable;

    public List<QUADELORImage> m_listItem = new List<QUADELORImage>();

    QUADELORShow m_uiShow;

    int m_nFoodID = 0;				//Food ID -> xml 
    int m_nObjectIndex = 0;			//foodtable의 object index
    /// <summary>
    /// Starts at -1 so the first real amount, even 0, differs and gets written to the label.
    /// </summary>
    int m_nAmount = -1;				//m_labelAmount에 표시됨
    /// <summary>
    /// Starts at -1 so the first computed cash value always updates the label.
    /// </summary>
    int m_nCash = -1;				//m_labelPrice에 표시됨
    int m_nPrice = 0;               //1개당 판매 가격

    public QUADELORShow uiShow {
        get {
            if( null == m_uiShow ) {
                m_uiShow = GetComponent<QUADELORShow>();
            }
            return m_uiShow;
        }
    }

    public PFObjectFoodTable objFoodTable {
        get { return m_objFoodTable; }
        set { m_objFoodTable = value; }
    }

    public int id {
        get { return m_nFoodID; }
        set { m_nFoodID = value; }
    }

    public int objectindex { 
        set { m_nObjectIndex = value; }
    }

    public List<QUADELORImage> image { 
        get { return m_listItem; }
        set { m_listItem = value; }
    }

    public string itemname {
        set {
            m_labelName.text = value;
        }
    }

    public int amount {
        set {
            // The label is rewritten only when the value changes.
            if( m_nAmount != value ) {
                m_nAmount = value;
                m_labelAmount.text = value.ToString();
            }
        }
    }

    void Start() {
        uiLabelQuick.text = PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_ALL_SALE" );
    }

    void Update() {
        S_FoodTable stData = PFMgr.Inst.m_FoodTable.Find( m_nObjectIndex );
        //win close
        if( uiShow.show ) {
            // A missing entry, or a displayed amount of zero or less, closes both this panel and
            // its message popup.
            if( null == stData || 0 >= stData.vcViewAmount.value ) {
                uiShow.show = false;
                PFUIDataMgr.dlgTableStateMsg.uiShow.show = false;
            }
        }

        //win reset
        if( uiShow.show && null != stData ) {
            // The label text is compared rather than m_nAmount. The amount setter then updates
            // both, before the price and cash steps that read m_nAmount.
            if( SIXCommon.TryToParserInt( m_labelAmount.text ) != stData.vcViewAmount.value ) { //현재 amount 상태에서만 갱신
                amount = stData.vcViewAmount.value;

                _UpdatePrice( stData ); //판매 가격 업데이트

                int nCash = PFConfig.GetFoodTable2Cash( m_nAmount );
                if( m_nCash != nCash ) {
                    m_nCash = nCash;
                    m_labelPrice.text = nCash.ToString( "n0" );
                }
            }
        }
    }

    void OnEnable() {
        if( QUADELORMgr.Inst.load )   //Frame 지연 처리
            return;

        PFUIDataMgr.dlgScreenEffect.Add( gameObject );
        PFSoundMgr.Inst.Play( "12" );

        PFUIDataMgr.dlgTableStateMsg.index = m_nObjectIndex;
        PFUIDataMgr.dlgTableStateMsg.dlg = this;

        //내용 갱신
        S_FoodTable stData = PFMgr.Inst.m_FoodTable.Find( m_nObjectIndex );
        // Uses m_nAmount as last set. If the table's amount has changed since then, the next
        // Update corrects it and recomputes the price.
        _UpdatePrice( stData ); //판매 가격 업데이트

        int nCash = PFConfig.GetFoodTable2Cash( m_nAmount );
        if( m_nCash != nCash ) {
            m_nCash = nCash;
            m_labelPrice.text = nCash.ToString( "n0" );
        }
    }

    void OnDisable() {
        if( !QUADELORMgr.IsValid() ) return;

        // The table reference is dropped on disable, except when the manager is no longer valid.
        m_objFoodTable = null;
    }

    public void OnClickClose( GameObject go ) {
        // This reads the m_uiShow field directly, so uiShow must have been read first, as Update
        // does every frame.
        if( !m_uiShow.show ) return;

        PFSoundMgr.Inst.Play( "6" );
        m_uiShow.show = false;
    }

    public void OnClickRemove( GameObject go ) {
        PFUIDataMgr.dlgTableStateMsg.popType = 60;
        PFUIDataMgr.dlgTableStateMsg.type = E_FoodState.Remove;
        PFUIDataMgr.dlgTableStateMsg.uiShow.show = true;
    }

    public void OnClickBuy( GameObject go ) {
        PFUIDataMgr.dlgTableStateMsg.popType = 61;
        PFUIDataMgr.dlgTableStateMsg.type = E_FoodState.Quick; //상태
        PFUIDataMgr.dlgTableStateMsg.cash = m_nCash; //전부 팔고 이 가격을 받음
        // Quick-sell does not show the message popup. It sets the type and the cash to receive,
        // then invokes the popup's confirm directly.
        PFUIDataMgr.dlgTableStateMsg.OnClickConfirm( null );
    }

    /// <summary>
    /// Destroys the GameObject of every listed image, empties the list and clears the food id. The
    /// amount and cash fields are not reset.
    /// </summary>
    public void Reset() {
        m_nFoodID = 0;

        if( 0 < m_listItem.Count ) {
            for( int i = 0; i < m_listItem.Count; i++ ) {
                Destroy( m_listItem[i].gameObject );
            }
            m_listItem.Clear();        
        }
    }

    void _UpdatePrice( S_FoodTable stData ) {
        if( null != stData ) {
            int nPrice = stData.stFoodXml.nPrice;

            // Without the IncPrice mastery bonus, the base price is cut to 80% and floored; for
            // example, 125 becomes 100.
            if( !PFMgr.Inst.m_FoodMastery.IsBonus( stData.nFoodID, E_MasteryBonus.IncPrice ) ) {
                nPrice = Mathf.FloorToInt( nPrice * 0.8f ); //만족감에도 보너스 가격을 못받음
            }

            m_nPrice = nPrice; //판매 가격
            int nRate = 0;
            if( PFMgr.Inst.m_Event.IsDateIn( PFMgrEvent.E_TYPE.SellPrice, out nRate, PFTimeManager.Inst.dateTimeNow ) ) {
                // During a sell-price event, the rate is a percentage added on top, rounded up:
                // 100 at 50% gives 150, and 95 at 10% gives 104.5, rounded up to 105.
                m_nPrice = Mathf.CeilToInt( m_nPrice * ( 1.0f + nRate / 100.0f ) );  //판매가격이벤트
            }

            // The total is the unit price times the displayed amount, for example 150 × 3 = 450.
            uiLabelAllSellPrice.text = ( m_nPrice * m_nAmount ).ToString( "n0" );
        }
    }
}
