/*
 * Small action panel for the interior storage with placement and sale buttons. Its labels are
 * filled in Awake, and Start caches the child widgets so RemovePanel can forward the call to each
 * of them.
 */
using UnityEngine;

//------------------------------------------------------------------------------
// Desc		: 인테리어 창고 OnClick시 나타나는 창
//------------------------------------------------------------------------------
[AddComponentMenu("PizzaHolic/Popup/DlgPopupInteriorInventory")]
public class PFDlgPopupInteriorInventory : MonoBehaviour
{
    public QUADELORButtonMessage uiButtonMsgPlacement; //배치
    public QUADELORButtonMessage uiButtonMsgSell; //판매
    public QUADELORLabel uiLabelPut;
    public QUADELORLabel uiLabelSale;
    
    QUADELORWidget[] m_widgetChild;

    void Awake()
    {
        uiLabelPut.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_DO_PUT");
        uiLabelSale.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_DO_SALE");
    }

    void Start()
    {
        // The default GetComponentsInChildren returns only active children. Before Start the array
        // is null, making RemovePanel a no-op.
        m_widgetChild = this.GetComponentsInChildren<QUADELORWidget>();
    }
    public void RemovePanel()
    {
        if (null != m_widgetChild)
        {
            foreach(QUADELORWidget widget in m_widgetChild)
                widget.RemovePanel();
        }
    }
}
