/*
 * Confirmation popup for an action on a cooking, growing or shop slot: discarding the food,
 * finishing it at once for a cash amount, or applying an inventory item to it. A caller fills
 * popType, id, index, itemID, type and cash through the write-only properties and then shows the
 * dialog through uiShow. OnEnable sets up the message, and the confirm click dispatches on type.
 * id is cast to E_FOOD_TYPE to choose which manager (main food, instant, plant or shop) receives
 * the call, while index picks the slot inside that manager. After the action, the food state
 * dialog is refreshed and hidden.
 */
using UnityEngine;

//------------------------------------------------------------------------------
/// <summary>
/// Food State Dlg 에서 특정행위를 하고자 할때 뜨는 경고 popup
/// Quick 하면 진짜로 끝날것인지,
/// 재료를 사용하고 끝낼것인지
/// 폐기 하겠는지 에 대한 요구성 팝업
/// </summary>
[AddComponentMenu("PizzaHolic/Popup/DlgPopupFoodStateMsg")]
public class PFDlgPopupFoodStateMsg : MonoBehaviour
{
    public QUADELORLabel m_labelMsg;
    public QUADELORLabel uiLabelYes;
    public QUADELORLabel uiLabelNo;

    QUADELORShow m_uiShow;
    int m_nItemID = 0;
    int m_nObjectID = 0;
    int m_nObjectIndex = 0;
    E_FoodState m_eType = E_FoodState.Total;
    int m_nCash = 0;
    public QUADELORImage uiImageNPC;

    S_ImgPopupXml stPopupXml;
    bool m_IsLoadXML = false;

    /// <summary>
    /// Stores whether the image-popup entry for this number was found. Only then is the NPC picture
    /// swapped and resized, and only then does OnEnable replace the message with that entry's text,
    /// so set it before the popup becomes active.
    /// </summary>
    public int popType
    { set 
        {
            if (m_IsLoadXML = PFXmlMgr.Inst.m_xmlImgPopup.GetData(value, out stPopupXml))
            {
                uiImageNPC.spriteName = PFUIDataMgr.FindNpcTalkImage(stPopupXml.eNpc);
                QUADELORWidget.ReSizeImageGreat(uiImageNPC, PFConfig.m_ptImageSizePopupNPC);
            }
        }
    }
    /// <summary>
    /// The component is looked up on first use and cached.
    /// </summary>
    public QUADELORShow uiShow
    {
        get
        {
            if(null == m_uiShow)
            {
                m_uiShow = GetComponent<QUADELORShow>();
            }

            return m_uiShow;
        }
    }

    public int id
    { set { m_nObjectID = value; } }
    public int index
    { set { m_nObjectIndex = value; } }
    public int itemID
    { set { m_nItemID = value; } }
    public E_FoodState type
    { set { m_eType = value; } }
    public int cash
    { set { m_nCash = value; } }

    /// <summary>
    /// Writes the label directly; if popType found an entry, OnEnable overwrites this text when the
    /// popup becomes active.
    /// </summary>
    public string text
    { set { m_labelMsg.text = value; } }


    void Start()
    {
        uiLabelYes.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_YES");
        uiLabelNo.text  = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_NO");
    }

    void OnEnable()
    {
        // While QUADELORMgr reports loading, the popup neither registers with the screen effect
        // nor plays its sound or refreshes its text.
        if (QUADELORMgr.Inst.load)
            return;

        PFUIDataMgr.dlgScreenEffect.Add(this.gameObject);
        PFSoundMgr.Inst.Play("12");
        
        if (m_IsLoadXML)
        {
            m_labelMsg.text = PFXmlMgr.Inst.m_xmlText.GetText(stPopupXml.szText);
        }
    }

    #region UICallbackEvents
    public void OnClickConfirm(GameObject go)
    {
        // A null sender lets code call the handler without the click sound.
        if (null != go)
        {
            PFSoundMgr.Inst.Play("7");
        }
        
        // IsClose stays true except when _UseItem finds none of the item in inventory; a type not
        // in the switch, such as Total, just closes the popup.
        bool IsClose = true;

        switch (m_eType)
        {
            case E_FoodState.Remove:
                _RemoveItem();
                break;
            case E_FoodState.Quick:
                _QuickComplete();
                break;
            case E_FoodState.UseItem:
                IsClose = _UseItem();
                // SetAmount on the food state dialog runs after every use attempt, whether it
                // succeeded or not.
                PFUIDataMgr.dlgFoodState.SetAmount();
                break;
        }

        // In the failed-use case _UseItem may already have hidden this popup while opening the
        // item link popup; here showImmediately is cleared instead of show.
        if (false == IsClose)
        { // bug151402
            uiShow.showImmediately = false;
        }
        else
        {
            uiShow.show = false;
        }
    }

    public void OnClickCancel(GameObject go)
    {
        PFSoundMgr.Inst.Play("6");
        uiShow.show = false;
    }


    private void _RemoveItem()
    {
        PFSoundMgr.Inst.Play("26");
        // id holds the food kind; pizza and pasta are addressed by slot index, and the four
        // instant ingredients by the kind itself.
        E_FOOD_TYPE eType = (E_FOOD_TYPE)m_nObjectID;

        switch(eType)
        {
            case E_FOOD_TYPE.E_FOOD_PIZZA:
            case E_FOOD_TYPE.E_FOOD_PASTA:
                {
                    PFMgr.Inst.m_MainFood.DecayFood(m_nObjectIndex, false);
                } break;
            case E_FOOD_TYPE.E_FOOD_DOUGH:
            case E_FOOD_TYPE.E_FOOD_SOURCE:
            case E_FOOD_TYPE.E_FOOD_MEAT:
            case E_FOOD_TYPE.E_FOOD_CHEESE:
                {
                    PFMgr.Inst.m_Instant.DecayFood(m_nObjectID, false);
                } break;
            // Shop kinds take no discard action here but still close and refresh the food state
            // dialog below.
            case E_FOOD_TYPE.E_FOOD_SHOP_FOOD:
            case E_FOOD_TYPE.E_FOOD_SHOP_MEAT:
                {
                } break;
            // Any other kind returns before the refresh calls, leaving the food state dialog as it
            // was; OnClickConfirm still hides this popup afterwards.
            default: return;
        }

        uiShow.show = false;
        PFUIDataMgr.dlgFoodState.UpdateAP(eType);
        PFUIDataMgr.dlgFoodState.ShowProgress();
     	PFUIDataMgr.dlgFoodState.ShowWindow(false);
    }

    private void _QuickComplete()
    {
        // Each SetReduceTime call passes 0 in the item slot and the amount set through cash;
        // _UseItem calls the same methods the other way round, with the item ID and cash 0.
        E_FOOD_TYPE eType = (E_FOOD_TYPE)m_nObjectID;

        switch(eType)
        {
            case E_FOOD_TYPE.E_FOOD_PIZZA:
            case E_FOOD_TYPE.E_FOOD_PASTA:
                {
                    PFMgr.Inst.m_MainFood.SetReduceTime(m_nObjectIndex, 0, m_nCash);
                } break;
            case E_FOOD_TYPE.E_FOOD_DOUGH:
            case E_FOOD_TYPE.E_FOOD_SOURCE:
            case E_FOOD_TYPE.E_FOOD_MEAT:
            case E_FOOD_TYPE.E_FOOD_CHEESE:
                {
                    PFMgr.Inst.m_Instant.SetReduceTime(m_nObjectID, 0, m_nCash);
                } break;
            // Material kinds go to the plant manager with both the kind and the slot index.
            case E_FOOD_TYPE.E_FOOD_MATERIAL_1:
            case E_FOOD_TYPE.E_FOOD_MATERIAL_2:
            case E_FOOD_TYPE.E_FOOD_MATERIAL_3:
            case E_FOOD_TYPE.E_FOOD_MATERIAL_4:
            case E_FOOD_TYPE.E_FOOD_MATERIAL_5:
            case E_FOOD_TYPE.E_FOOD_MATERIAL_6:
                {
                    PFMgr.Inst.m_Plant.SetReduceTime(m_nObjectID, m_nObjectIndex, 0, m_nCash);
                } break;
            case E_FOOD_TYPE.E_FOOD_SHOP_FOOD:
            case E_FOOD_TYPE.E_FOOD_SHOP_MEAT:
                {
                    PFMgr.Inst.m_Shop.SetReduceTime(m_nObjectID, m_nObjectIndex, 0, m_nCash);
                } break;
        }

        // Kinds not listed make no call but still hide both dialogs.
        uiShow.show = false;
        PFUIDataMgr.dlgFoodState.ShowWindow(false);
        PFUIDataMgr.dlgFoodState.ShowProgress();
    }

    private bool _UseItem()
    {
        // With none of the item held, nothing is applied. If the item's data exists, the yes/no
        // link popup opens with the item's name and ID and this popup hides; either way false is
        // returned.
        if (0 == PFMgr.Inst.m_Interior.FindInvenItemAmount(m_nItemID))
        {
            S_ItemXML stXml;
            if (PFXmlMgr.Inst.m_xmlItem.GetItem(m_nItemID, out stXml))
            {
                PFUIDataMgr.dlgPopupYesNoLink.popType = 22;
                PFUIDataMgr.dlgPopupYesNoLink.SetText(stXml.szName);
                PFUIDataMgr.dlgPopupYesNoLink.id = m_nItemID;
                PFUIDataMgr.dlgPopupYesNoLink.uiShow.show = true;
                uiShow.show = false;
            }
            return false;
        }

        E_FOOD_TYPE eType = (E_FOOD_TYPE)m_nObjectID;
        switch (eType)
        {
            case E_FOOD_TYPE.E_FOOD_PIZZA:
            case E_FOOD_TYPE.E_FOOD_PASTA:
                {
                    PFMgr.Inst.m_MainFood.SetReduceTime(m_nObjectIndex, m_nItemID, 0);
                } break;
            case E_FOOD_TYPE.E_FOOD_DOUGH:
            case E_FOOD_TYPE.E_FOOD_SOURCE:
            case E_FOOD_TYPE.E_FOOD_MEAT:
            case E_FOOD_TYPE.E_FOOD_CHEESE:
                {
                    PFMgr.Inst.m_Instant.SetReduceTime(m_nObjectID, m_nItemID, 0);
                } break;
            case E_FOOD_TYPE.E_FOOD_MATERIAL_1:
            case E_FOOD_TYPE.E_FOOD_MATERIAL_2:
            case E_FOOD_TYPE.E_FOOD_MATERIAL_3:
            case E_FOOD_TYPE.E_FOOD_MATERIAL_4:
            case E_FOOD_TYPE.E_FOOD_MATERIAL_5:
            case E_FOOD_TYPE.E_FOOD_MATERIAL_6:
                {
                    PFMgr.Inst.m_Plant.SetReduceTime(m_nObjectID, m_nObjectIndex, m_nItemID, 0);
                } break;
            case E_FOOD_TYPE.E_FOOD_SHOP_FOOD:
            case E_FOOD_TYPE.E_FOOD_SHOP_MEAT:
                {
                    PFMgr.Inst.m_Shop.SetReduceTime(m_nObjectID, m_nObjectIndex, m_nItemID, 0);
                } break;
        }

        // This popup is not hidden here; OnClickConfirm hides it because true is returned.
        PFUIDataMgr.dlgFoodState.ShowWindow(false);
        PFUIDataMgr.dlgFoodState.ShowProgress();
        return true;
    }
    #endregion
}
