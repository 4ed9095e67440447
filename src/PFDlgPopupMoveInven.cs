/*
 * Confirms moving a placed object from the room back to the inventory. OnClickYes reads the
 * object's item data and placement index from the edit-mode input and removes it from the manager
 * that owns its type. It then calls PlacementToInven and closes. popType picks the NPC image and
 * text key from the popup table.
 */
using UnityEngine;

public class PFDlgPopupMoveInven : MonoBehaviour {

    public QUADELORLabel                   uilabelText;

    public QUADELORLabel                   uiLabelYes;
    public QUADELORLabel                   uiLabelNo;

    public QUADELORShow                    uiShow;

    public QUADELORImage                   uiImageNPC      = null;
    private S_ImgPopupXml               stPopupXml;

    bool                                m_IsLoadXML = false;
    //-----------------------------
    public int popType {
        set {
            // The assignment stores whether the lookup succeeded; OnEnable sets the text only in
            // that case.
            if (m_IsLoadXML = PFXmlMgr.Inst.m_xmlImgPopup.GetData(value, out stPopupXml)) {
                uiImageNPC.spriteName = PFUIDataMgr.FindNpcTalkImage(stPopupXml.eNpc);
                QUADELORWidget.ReSizeImageGreat(uiImageNPC, PFConfig.m_ptImageSizePopupNPC);
            }
        }
    }
     
    void OnEnable() {
        if (QUADELORMgr.Inst.load) {
            return;
        }
        PFUIDataMgr.dlgScreenEffect.Add(gameObject);
        PFSoundMgr.Inst.Play("12");
        if (m_IsLoadXML) {
            uilabelText.text = PFXmlMgr.Inst.m_xmlText.GetText(stPopupXml.szText);
        }
    }

	// Use this for initialization
	void Start () {	
        uiLabelYes.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_YES");
        uiLabelNo.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_NO");
	}

    public void OnClickYes(GameObject go) {
        PFSoundMgr.Inst.Play("7");
        if (uiShow.show == false) {
            return;
        }

        // The same index is passed to both the delete call and the placement-removal call of
        // whichever manager matches the item.
        int nIndex = PFData.Inst.inputEditMode.place.nItemIndex;
        switch (PFData.Inst.inputEditMode.itemxml.eType) {
            case E_ITEM_TYPE.Tool:
                switch (PFData.Inst.inputEditMode.itemxml.eFoodType) {
                    // Pizza and pasta tools first have their food decayed by index, then lose
                    // their placement.
                    case E_FOOD_TYPE.E_FOOD_PIZZA:
                    case E_FOOD_TYPE.E_FOOD_PASTA:
                        PFMgr.Inst.m_MainFood.DecayFood(nIndex, true);
                        PFMgr.Inst.m_MainFood.DeletePlacement(PFData.Inst.inputEditMode.itemxml.eFoodType, nIndex);
                        break;
                    case E_FOOD_TYPE.E_FOOD_DRINK:
                        PFMgr.Inst.m_VM.Delete(nIndex);
                        PFMgr.Inst.m_VM.DeletePlacement(nIndex);
                        break;
                    case E_FOOD_TYPE.E_FOOD_SALAD:
                        PFMgr.Inst.m_DailyFood.Delete(nIndex);
                        PFMgr.Inst.m_DailyFood.DeletePlacement(nIndex);
                        break;
                }
                break;
            case E_ITEM_TYPE.FoodTable:
                PFMgr.Inst.m_FoodTable.DeleteFoodTable(nIndex);
                PFMgr.Inst.m_FoodTable.DeletePlacement(nIndex);
                break;
        }

        // Runs after the manager deletions for every item type, then the popup closes.
        PFData.Inst.inputEditMode.PlacementToInven();
        uiShow.show = false;
    }

    public void OnClickNo(GameObject go) {
        PFSoundMgr.Inst.Play("6");
        if (uiShow.show == false) {
            return;
        }
        uiShow.show = false;
    }
}
