/*
 * Reports that there is no inventory room for a material, showing its image and name. It offers
 * either expanding the food inventory or removing an object. The window switches between two
 * button sets: shop and remove, or yes and no to confirm the removal. ShowWindow always resets to
 * the first set, and yes decays the object given by objectid and closes.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/Popup/DlgPopupNoInvenMsg")]
public class PFDlgPopupNoInvenMsg : MonoBehaviour {
    public QUADELORImage       m_imageItem;
    public QUADELORLabel       m_labelName;
    public QUADELORLabel       m_labelShop;

    public QUADELORLabel       m_labelYes;
    public QUADELORLabel       m_labelNo;

    public QUADELORButton      m_btnYes;
    public QUADELORButton      m_btnNo;
    public QUADELORButton      m_btnShop;
    public QUADELORButton      m_btnRemove;

    int                     m_nMaterialID;
    int                     m_nObjectID;

    QUADELORShow               m_uiShow = null;
    public QUADELORShow uiShow {
        get {
            if (null == m_uiShow) {
                m_uiShow = GetComponent<QUADELORShow>();
            }
            return m_uiShow;
        }
    }

    public int id {
        set { 
            // If the material is not found, the ID is still stored but the image is left as it
            // was.
            m_nMaterialID = value; 
            S_MATERIAL data;
            if (PFXmlMgr.Inst.m_xmlMaterial.GetData(m_nMaterialID, out data)) {
                m_imageItem.atlas = PFResource.FindAtlas(data.szAtlas);
                m_imageItem.spriteName = data.szImage;
                QUADELORWidget.ReSizeImage(m_imageItem, PFConfig.m_ptImageSizeMaterialInfo);
            }
        }
    }
    public string text {
        set { m_labelName.text = value; }
    }
    public int objectid {
        get { return m_nObjectID; }
        set { m_nObjectID = value; }
    }

	// Use this for initialization
	void Start () {
        m_labelShop.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_EXPAND_INVEN_MSG");
        m_labelYes.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_YES");
        m_labelNo.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_NO");
	}

    void OnEnable() {
        if (QUADELORMgr.Inst.load) {
            return;
        }
        PFUIDataMgr.dlgScreenEffect.Add(gameObject);
        PFSoundMgr.Inst.Play("12");
    }

    public void ShowWindow(bool IsShow) {
        uiShow.show = IsShow;
        _EnableMainButton(true);
    }

    public void OnClickClose(GameObject go) {
        ShowWindow(false);
    }

    public void OnClickYes(GameObject go) {
        PFSoundMgr.Inst.Play("26");
        PFMgr.Inst.m_Instant.DecayFood(m_nObjectID, true);
        ShowWindow(false);
    }

    public void OnClickNo(GameObject go) {
        PFSoundMgr.Inst.Play("6");
        // Returns to the shop and remove buttons without closing the window.
        _EnableMainButton(true);
    }

    public void OnClickRemove(GameObject go) {
        PFSoundMgr.Inst.Play("7");
        _EnableMainButton(false);        
    }    

    public void OnClickExpand(GameObject go) {
        PFSoundMgr.Inst.Play("7");
        // Hands off to the food inventory's lock handler with a null sender, then closes this
        // window.
        PFUIDataMgr.dlgFoodInven.OnClickLock(null);
        ShowWindow(false);
    }

    /// <summary>
    /// Passing true shows shop and remove and hides yes and no; passing false does the reverse.
    /// </summary>
    private void _EnableMainButton(bool IsEnable) {
        m_btnShop.gameObject.SetActive(IsEnable);
        m_btnRemove.gameObject.SetActive(IsEnable);

        m_btnYes.gameObject.SetActive(!IsEnable);
        m_btnNo.gameObject.SetActive(!IsEnable);
    }
}
