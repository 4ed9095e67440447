/*
 * Fills a pooled grid of entries for one item ID, one entry per value in a mastery list, in either
 * sale or place mode. Callers set itemID, listMastery and sale, then call ShowWindow. ShowWindow
 * grows the entry pool only when it is short, hides surplus entries, repositions the grid and
 * flags a drag-bound refresh that Update applies. selectItem keeps the event button active on at
 * most one entry.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

[AddComponentMenu("PizzaHolic/Popup/DlgPopupInvenToolSell")]
public class PFDlgPopupInvenToolSell : MonoBehaviour {

    public QUADELORLabel               uiLabelTitle;
    public QUADELORGrid                uiGridItem;
    public QUADELORDragable            uiDragable;
    public QUADELORShow                uiShow;

    /// <summary>
    /// Stores the caller's list reference. OnDisable calls Clear on it, which also empties the
    /// caller's list, then nulls this field, so it must be set again before the next
    /// ShowWindow(true).
    /// </summary>
    List<int>                       m_listMastery;
    int                             m_nItemID;
    PFDlgInteriorInventorySellItem  m_dlgSelItem;
    bool                            m_IsSale;
    /// <summary>
    /// Set by ShowWindow(true) and cleared by Update once it has pushed updateBound to the drag
    /// area.
    /// </summary>
    bool                            m_IsUpdateDrag;
    List<PFDlgInteriorInventorySellItem> m_listItem = new List<PFDlgInteriorInventorySellItem>();

    public PFDlgInteriorInventorySellItem selectItem {
        set {
            // Hides the previous entry's event button before showing the new one, so at most one
            // entry shows it. Assigning null only hides the current one.
            if (m_dlgSelItem != value) {
                if (null != m_dlgSelItem) {
                    m_dlgSelItem.uiBtnEvent.gameObject.SetActive(false);
                }
                m_dlgSelItem = value;
                if (null != m_dlgSelItem) {
                    m_dlgSelItem.uiBtnEvent.gameObject.SetActive(true);
                }
            }
        }
    }
    public bool sale {
        get { return m_IsSale; }
        set { m_IsSale = value; }
    }
    public int itemID {
        set { m_nItemID = value; }
    }
    public List<int> listMastery {
        get { return m_listMastery; }
        set { m_listMastery = value; }
    }

    void OnEnable() {
        if (QUADELORMgr.Inst.load) {
            return;
        }

        PFUIDataMgr.dlgScreenEffect.Add(gameObject);
        PFSoundMgr.Inst.Play("12");

        // The title is chosen here from the sale flag, so sale must be set before the object is
        // enabled.
        uiLabelTitle.text = PFXmlMgr.Inst.m_xmlText.GetText((m_IsSale == true) ? "TEXT_INVEN_TOOL_SALE" : "TEXT_INVEN_TOOL_PLACE");
    }

    void OnDisable() {
        if (QUADELORMgr.IsValid() == false) {
            return;
        }

        selectItem = null;
        if (null != m_listMastery) {
            m_listMastery.Clear();
            m_listMastery = null;
        }
    }

	void Start () {
	}

    void Update() {
        // Applies the bound refresh once, on the first frame after ShowWindow(true) in which
        // endAnimate is false.
        if (m_IsUpdateDrag == true && uiShow.endAnimate == false) {
            uiDragable.updateBound = true;
            m_IsUpdateDrag = false;
        }
    }

    public void ShowWindow(bool IsShow, bool IsAnimate) {
        if (IsAnimate == false) {
            uiShow.showImmediately = IsShow;
        } else {
            uiShow.show = IsShow;
        }
        if (IsShow == true) {
            for (int i = 0; i < m_listMastery.Count; ++i) {
                // Entries are created only when the pool is short: with three mastery values and
                // one pooled entry, entries named "1" and "2" are added.
                if (i >= m_listItem.Count) {
                    GameObject go = QUADELORMgr.Inst.AddDlgItem(PFResource.FindUI("DlgInvenBuyItem"));
                    if (null != go) {
                        go.hideFlags = HideFlags.DontSave;
                        go.transform.parent = uiGridItem.transform;
                        go.transform.localScale = Vector3.one;
                        go.name = i.ToString();
                        go.SetActive(true);
                        PFDlgInteriorInventorySellItem dlg = go.GetComponent<PFDlgInteriorInventorySellItem>();
                        m_listItem.Add(dlg);
                        dlg.uiDragableItem.m_uiDragable = uiDragable;
                    }
                }
                m_listItem[i].gameObject.SetActive(true);
                m_listItem[i].sale = m_IsSale;
                m_listItem[i].SetData(m_nItemID, m_listMastery[i]);
            }

            // With three mastery values and five pooled entries, entries 3 and 4 are hidden, not
            // destroyed, so a later call can reuse them.
            for (int i = m_listMastery.Count; i < m_listItem.Count; ++i) {
                m_listItem[i].gameObject.SetActive(false);
            }

            uiGridItem.Reposition();
            uiDragable.Reset();
            m_IsUpdateDrag = true;
        }
    }

    public void OnClickClose(GameObject go) {
        PFSoundMgr.Inst.Play("6");
        ShowWindow(false, true);
    }
}
