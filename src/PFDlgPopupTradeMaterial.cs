/*
 * Asks the player whether to give a quantity of one material to the NPC set through objPeople.
 * Setting materialID picks that material, works out the amount and a money reward, and shows the
 * price group. Setting materialIDTrade afterwards swaps the reward for one unit of another
 * material; it must come second, because materialID resets it. On Yes the player needs at least 1
 * AP and enough stock; then AP and material are spent, the reward is given and the trade is sent
 * to the server. Each answer resumes the NPC, so objPeople must be set first.
 */
using UnityEngine;

/// <summary>
/// 재료 교환 창
/// </summary>
public class PFDlgPopupTradeMaterial : MonoBehaviour
{
    public QUADELORLabel   uiLabelText = null;
    /// <summary>
    /// '예' 라벨.
    /// </summary>
    public QUADELORLabel   uiLabelYes = null;
    /// <summary>
    /// '아니오' 라벨.
    /// </summary>
    public QUADELORLabel   uiLabelNo = null;

    public QUADELORLabel   uiLabelMaterialName = null;

    public QUADELORLabel   uiLabelMaterialAmount = null;

    public QUADELORImage   uiImageMaterail = null;

    public QUADELORLabel   uiLabelMoney = null;

    public QUADELORShow    uiShow = null;

    public GameObject   goMaterial = null;

    public GameObject   goPrice = null;

    public QUADELORLabel   uiLabelMaterialNameA = null;
    public QUADELORLabel   uiLabelMaterialAmountA = null;
    public QUADELORImage   uiImageMaterailA = null;

    /// <summary>
    /// 손님
    /// </summary>
    private PFObjectNPCPeople m_objPeople = null;
    /// <summary>
    /// 교환할 재료
    /// </summary>
    private SIXValueCrypt     m_vcMaterialID = new SIXValueCrypt(0);
    /// <summary>
    /// 교환할 양
    /// </summary>
    private SIXValueCrypt     m_vcAmount = new SIXValueCrypt(0);
    /// <summary>
    /// 근례값
    /// </summary>
    private SIXValueCrypt     m_vcMoney = new SIXValueCrypt(0);
    /// <summary>
    /// 교환할 재료
    /// </summary>
    private SIXValueCrypt     m_vcMaterialIDA = new SIXValueCrypt(0);
    /// <summary>
    /// 교환할 양
    /// </summary>
    private SIXValueCrypt     m_vcAmountA = new SIXValueCrypt(0);
    /// <summary>
    /// 교환할 재료를 설정한다.
    /// </summary>
    /// <value>재료 ID.</value>
    public int materialID
    {
        set
        {
            S_MATERIAL stMaterial;
            // An unknown ID changes nothing, leaving the previous values and labels.
            if(PFXmlMgr.Inst.m_xmlMaterial.GetData(value, out stMaterial))
            {
                m_vcMaterialID.value = value;
                // The inventory limit is scaled by incAmountRate and rounded up, then scaled by
                // m_fTradeMaterialAmount and rounded up; e.g. limit 10, rate 1.5 and factor 0.3
                // give 15, then 4.5, so 5.
                m_vcAmount.value = Mathf.CeilToInt(Mathf.CeilToInt(stMaterial.nLimitInven * PFMgr.Inst.m_FoodInven.incAmountRate) * PFXmlMgr.Inst.m_xmlConfig.m_fTradeMaterialAmount);

                // Clearing the second material makes OnClickYes pay m_vcMoney instead.
                m_vcMaterialIDA.value = 0;
                m_vcAmountA.value = 0;
                // Reward money is the material price times m_fTradeMaterialMoney, rounded up.
                m_vcMoney.value = Mathf.CeilToInt(stMaterial.nPrice * PFXmlMgr.Inst.m_xmlConfig.m_fTradeMaterialMoney);

                goPrice.gameObject.SetActive(true);
                goMaterial.gameObject.SetActive(false);
                uiLabelMaterialName.text = stMaterial.szName;
                uiLabelMaterialAmount.text = "x" + m_vcAmount.value.ToString();
                uiImageMaterail.spriteName = stMaterial.szImage;

                QUADELORWidget.ReSizeImage(uiImageMaterail, PFConfig.m_ptTradeMaterialSize);

                uiLabelMoney.text = "+" + m_vcMoney.value.ToString();
            }
        }
    }

    public int materialIDTrade
    {
        set
        {
            S_MATERIAL stMaterial;
            if(PFXmlMgr.Inst.m_xmlMaterial.GetData(value, out stMaterial))
            {
                m_vcMaterialIDA.value = value;
                m_vcAmountA.value = 1;

                // Zero money with a nonzero m_vcMaterialIDA makes OnClickYes give this material
                // instead.
                m_vcMoney.value = 0;

                goPrice.gameObject.SetActive(false);
                goMaterial.gameObject.SetActive(true);
                uiLabelMaterialNameA.text = stMaterial.szName;
                // This label shows the one unit received of this material.
                uiLabelMaterialAmountA.text = "x" + m_vcAmountA.value.ToString();
                uiImageMaterailA.spriteName = stMaterial.szImage;

                QUADELORWidget.ReSizeImage(uiImageMaterailA, PFConfig.m_ptTradeMaterialSize);
            }
        }
    }

    public PFObjectNPCPeople objPeople
    {
        // OnClickYes and OnClickNo call Resume on this object, so it must be set before they run.
        set { m_objPeople = value; }
    }

    private void Start()
    {
        uiLabelYes.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_YES");
        uiLabelNo.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_NO");
        uiLabelText.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_MATERIAL_TRADE");
    }

    /// <summary>
    /// This function is called when the object becomes enabled and active.
    /// </summary>
    private void OnEnable()
    {
        if(QUADELORMgr.Inst.load)
        {
            return;
        }

        PFUIDataMgr.dlgScreenEffect.Add(gameObject);
        PFSoundMgr.Inst.Play("12");
    }

    /// <summary>
    /// 클릭시.
    /// </summary>
    /// <param name="go">Go.</param>
    public void OnClickYes(GameObject go)
    {
        // The show flag is cleared right after this check, so a repeated click is ignored.
        if(!uiShow.show)
        {
            return;
        }

        PFSoundMgr.Inst.Play("7");
        uiShow.show = false;

        // A trade costs one action point.
        if(PFMgr.Inst.m_User.ap < 1)
        {
            m_objPeople.Resume(false);
            PFUIDataMgr.dlgPopupOK.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_NOT_ENOUGH_ACTIONPOINT");
            PFUIDataMgr.dlgPopupOK.uiShow.show = true;
        }
        else
        {
            int nItemAmount = PFMgr.Inst.m_FoodInven.FindItemAmount(m_vcMaterialID.value);
            // The message gives the material name and the shortfall; e.g. 5 needed with 3 held
            // shows 2.
            if(m_vcAmount.value > nItemAmount)
            {
                m_objPeople.Resume(false);
                string text = string.Format(PFXmlMgr.Inst.m_xmlText.GetText("TEXT_MATERIAL_TRADE_NEED_MAT"), uiLabelMaterialName.text, (m_vcAmount.value - nItemAmount));
                PFUIDataMgr.dlgPopupOK.text = text;
                PFUIDataMgr.dlgPopupOK.uiShow.show = true;
            }
            else
            {
                // Resume(true) comes only with a completed trade; both failure branches resume
                // with false.
                m_objPeople.Resume(true);
                PFMgr.Inst.m_User.UpdateAP(-1, m_objPeople.objSprite, m_objPeople.gameObject, PFData.Inst.cameraInterior, false);
                PFMgr.Inst.m_FoodInven.UpdateItem(m_vcMaterialID.value, -m_vcAmount.value);
                // A zero second-material ID means a money trade.
                if(0 != m_vcMaterialIDA.value)
                {
                    PFMgr.Inst.m_FoodInven.UpdateItem(m_vcMaterialIDA.value, m_vcAmountA.value);
                }
                else
                {
                    PFMgr.Inst.m_User.UpdateMoney(m_vcMoney.value, (EVDAZOLayerWidget)m_objPeople.objSprite, m_objPeople.gameObject, PFData.Inst.cameraInterior);
                }
                // Sent after the local updates, so money and ap carry the new values; in a money
                // trade the second-material fields are sent as 0.
                PFWebSendNPC.TradeMaterial(m_vcMaterialID.value, m_vcAmount.value, m_vcMaterialIDA.value, m_vcAmountA.value,
                    PFMgr.Inst.m_User.money, PFMgr.Inst.m_User.ap);
            }
        }          
    }

    /// <summary>
    /// 클릭시.
    /// </summary>
    /// <param name="go">Go.</param>
    public void OnClickNo(GameObject go)
    {
        if(!uiShow.show)
        {
            return;
        }

        PFSoundMgr.Inst.Play("6");
        uiShow.show = false;
        m_objPeople.Resume(false);
    }
}
