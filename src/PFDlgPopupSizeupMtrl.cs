/*
 * A popup that lists the materials a food needs for a size-up, with one PFDlgPopupSizeupMtrlItem
 * slot per material. SetMtrl reads the food record, places and fills one slot for each required
 * material, and hides the remaining slots. Each slot shows a raised amount beside the listed
 * amount. Confirm forwards to PFUIDataMgr.dlgReward.OnClickConfirm, and both buttons hide the
 * popup.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/Popup/DlgPopupSizeupMtrl")]
public class PFDlgPopupSizeupMtrl : MonoBehaviour {

    public QUADELORLabel m_labelText;
    public QUADELORLabel uiLabelYes;
    public QUADELORLabel uiLabelNo;

    public PFDlgPopupSizeupMtrlItem[] m_objMtrl;

    QUADELORShow m_uiShow;

    public QUADELORShow uiShow {
        get {
            if( null == m_uiShow ) {
                m_uiShow = GetComponent<QUADELORShow>();
            }
            return m_uiShow;
        }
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

    public void OnClickClose( GameObject go ) {
        if( !uiShow.show ) return;

        PFSoundMgr.Inst.Play( "6" );

        uiShow.show = false;
    }

    public void OnClickConfirm( GameObject go ) {
        PFSoundMgr.Inst.Play( "7" );
        PFUIDataMgr.dlgReward.OnClickConfirm( null );

        uiShow.show = false;
    }

    public void SetMtrl( int nFoodID ) {
        S_FOODLIST stFoodListXml;
        if( PFXmlMgr.Inst.m_xmlFoodList.GetData( nFoodID, out stFoodListXml ) ) {
            // Indexed by slot number for each active slot, so it needs an x position for every
            // required material.
            float[] afX = PFConfig.GetBonusMtrlToolTipPosX( stFoodListXml.nReqMaterialCnt );
            float fPosY = -3.0f;
            for( int i = 0; i < m_objMtrl.Length; i++ ) {
                // Slots past the required count are hidden. If a food needs more materials than
                // there are slots, the extra materials are not shown.
                if( stFoodListXml.nReqMaterialCnt > i ) {
                    m_objMtrl[i].transform.localPosition = new Vector3( afX[i], fPosY, 0 ); //tooltip에서 Item의 위치
                    m_objMtrl[i].gameObject.SetActive( true );
                    S_MATERIAL xmlMt1;
                    // If the material lookup fails, the slot is still shown and positioned, but it
                    // keeps its previous icon and numbers.
                    if( PFXmlMgr.Inst.m_xmlMaterial.GetData( stFoodListXml.nReqMaterialID[i], out xmlMt1 ) ) {
                        m_objMtrl[i].imageItem.atlas = PFResource.FindAtlas( xmlMt1.szAtlas );
                        m_objMtrl[i].imageItem.spriteName = xmlMt1.szImage;

                        // UI 리뉴얼 요청으로 재료 20% 증가
                        m_objMtrl[i].now = Mathf.CeilToInt( stFoodListXml.nReqMaterialAmount[i] * 1.2f ).ToString();
                        
                        // Shown together with now, which holds the amount times 1.2 rounded up: a
                        // listed amount of 7 shows 8.4, rounded up to 9, before and 7 after.
                        m_objMtrl[i].max = stFoodListXml.nReqMaterialAmount[i].ToString();

                        QUADELORWidget.ReSizeImage( m_objMtrl[i].imageItem, PFConfig.m_ptImageSizeSizeUpMtrl );

                    }
                } else {
                    m_objMtrl[i].gameObject.SetActive( false );
                }
            }
        }

        // The caption is set even when the food lookup fails; in that case the slots keep their
        // previous state.
        m_labelText.text = PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_SIZEUP_MTRL" );
    }


}
