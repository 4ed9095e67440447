/*
 * Asks for confirmation before using an inventory item. The caller sets itemXml and itemUseXml,
 * and Yes passes them to the static UseItem, which can also be called without the popup. UseItem
 * removes the item from the inventory, applies its effect by use type with nData1 as the amount,
 * and then reports the item's remaining inventory amount through PFWebSendInterior.UpdateInven.
 */
using UnityEngine;

public class PFDlgPopupUseItem : MonoBehaviour
{
    // Public member data
    public QUADELORLabel uiLabelText;
    public QUADELORShow uiShow;
    public QUADELORLabel uiLabelYes;
    public QUADELORLabel uiLabelNo;

    public S_ItemXML itemXml = default(S_ItemXML);
    public S_ItemUseXml itemUseXml = default(S_ItemUseXml);

    // Functions
    void Start()
    {
        uiLabelYes.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_YES");
        uiLabelNo.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_NO");
        uiLabelText.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_USE_ITEM");
    }

    void OnEnable()
    {
        if (QUADELORMgr.Inst.load)
        {
            return;
        }

        PFUIDataMgr.dlgScreenEffect.Add(gameObject);

        PFSoundMgr.Inst.Play("12");
    }

    public static void UseItem(S_ItemXML stItemXml, S_ItemUseXml stItemUseXml)
    {
        // The item is deleted before the switch, so use types not listed below are consumed with
        // no effect.
        PFMgr.Inst.m_Interior.DeleteInven(stItemXml.dwItemID);

        switch (stItemXml.eItemUse)
        {
            case E_ITEM_USE.Money:
                PFMgr.Inst.m_User.UpdateMoney(stItemUseXml.nData1);
                break;

            case E_ITEM_USE.ActionPoint:
                PFMgr.Inst.m_User.UpdateAP(stItemUseXml.nData1);
                // Action point use is also reported with the new AP total, 0 and the added amount.
                PFWebSendChar.ActionPoint(PFMgr.Inst.m_User.ap, 0, stItemUseXml.nData1);
                break;

            case E_ITEM_USE.InvenSlotExtend:
                PFMgr.Inst.m_FoodInven.activeslot += stItemUseXml.nData1;
                break;

            case E_ITEM_USE.SaveDecayFood:
            // These three timed effects share one UpdateItem call with nData1 as the value and
            // zeros for the other numbers.
            case E_ITEM_USE.SaveDecayPlant:
            case E_ITEM_USE.SpringCooler:
                PFMgr.Inst.m_ItemPeirod.UpdateItem(stItemXml.eItemUse, stItemUseXml.nData1, 0, 0, false);
                break;
        }

        PFWebSendInterior.UpdateInven(stItemXml.dwItemID, PFMgr.Inst.m_Interior.FindInvenItemAmount(stItemXml.dwItemID));
    }

    public void OnClickYes(GameObject go)
    {
        // The sound plays before the show check, so it sounds even when the popup is hidden.
        PFSoundMgr.Inst.Play("7");

        if (true != uiShow.show)
        {
            return;
        }

        UseItem(itemXml, itemUseXml);

        uiShow.show = false;
    }

    public void OnClickNo(GameObject go)
    {
        PFSoundMgr.Inst.Play("6");

        if (true != uiShow.show)
        {
            return;
        }

        uiShow.show = false;
    }
}
