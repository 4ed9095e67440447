/*
 * Tells the player how much more mastery the next cook grade needs. OnEnable reads the current
 * total and cook level and sums the required experience up to that level. It then fills the
 * current and next grade labels, their images and the remaining amount.
 */
using UnityEngine;
using LitJson;

[AddComponentMenu("PizzaHolic/Popup/DlgPopupNeedMastery")]
public class PFDlgPopupNeedMastery : MonoBehaviour {
    public QUADELORLabel       uiLabelText;
    public QUADELORLabel       uiLabelPrev;
    public QUADELORLabel       uiLabelNext;
    public QUADELORLabel       uiLabelPrevLv;
    public QUADELORLabel       uiLabelNextLv;
    public QUADELORLabel       uiLabelBtn;
    public QUADELORImage		uiImagePrev;
    public QUADELORImage		uiImageNext;

    QUADELORShow               m_uiShow;

    public QUADELORShow uiShow {
        get {
            if (null == m_uiShow) {
                m_uiShow = gameObject.GetComponent<QUADELORShow>();
            }
            return m_uiShow;
        }
    }

    void Start() {
        uiLabelBtn.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_OK");
    }

    void OnEnable() {
        if (QUADELORMgr.Inst.load) {
            return;
        }

        PFUIDataMgr.dlgScreenEffect.Add(gameObject);
        PFSoundMgr.Inst.Play("12");

        int nTotal  = PFMgr.Inst.m_FoodMastery.totalsizeup;
        int nCookLv = PFMgr.Inst.m_FoodMastery.cooklv;
        uiLabelPrevLv.text = nTotal.ToString();
        uiLabelPrev.text = PFConfig.GetCookGrade(nCookLv);
        int nMaxSize = 0;
        // Sums GetExp for levels 0 through cooklv inclusive: with cooklv 2, the values for levels
        // 0, 1 and 2 are added.
        for (int i = 0; i < nCookLv + 1; ++i) {
            nMaxSize += PFXmlMgr.Inst.m_xmlCookLvExp.GetExp(i, true);
        }
        uiLabelNextLv.text = nMaxSize.ToString();
        uiLabelNext.text = PFConfig.GetCookGrade(PFMgr.Inst.m_FoodMastery.cooklv + 1);

		// Sprite suffixes are one-based: cook level 0 shows Grade1 for the current grade and
		// Grade2 for the next.
		uiImagePrev.spriteName = @"Ui_State_Lv_MasteryInfo_Grade" + (nCookLv+1).ToString();
		uiImageNext.spriteName = @"Ui_State_Lv_MasteryInfo_Grade" + (nCookLv + 2).ToString();

		// The remaining amount is that sum minus the current total: a sum of 500 with a total of
		// 420 shows 80.
		uiLabelText.text = string.Format(PFXmlMgr.Inst.m_xmlText.GetText("TEXT_NEED_MASTERY"),
			(nMaxSize - PFMgr.Inst.m_FoodMastery.totalsizeup));
    }

	public void OnClickConfirm(GameObject go) {
		if (uiShow.show == false)
		{
			return;
		}

		uiShow.show = false;
		PFSoundMgr.Inst.Play("7");
	}
}
