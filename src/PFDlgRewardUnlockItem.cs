/*
 * Dialog listing the items unlocked by a level-up or a size-up. SetType chooses the list: it hides
 * all pooled rows, fills rows from the XML lookups for that type, and returns false when there is
 * nothing to show. Rows come from _GetItem, which reuses inactive pooled rows or creates new ones
 * under the grid and adds them to m_listItem. OnEnable asks every row under the grid to refresh
 * its unlock check.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("PizzaHolic/UI/DlgRewardUnlockItem")]
public class PFDlgRewardUnlockItem : MonoBehaviour
{
    // ui
    public QUADELORLabel uiLabelTitle;
    public QUADELORLabel uiLabelBtn;
    public QUADELORGrid gridList;
    public QUADELORDragable uiDragable;

    // Private member data
    QUADELORShow m_uiShow = null;
    E_RewardDlg m_eType = E_RewardDlg.Total;

    /// <summary>
    /// Row pool: rows are only deactivated and reused, never removed from this list.
    /// </summary>
    List<PFDlgRewardItem> m_listItem = new List<PFDlgRewardItem>();

    // Properties
    public QUADELORShow uiShow
    {
        get
        {
            if (null == m_uiShow)
            {
                m_uiShow = gameObject.GetComponent<QUADELORShow>();
            }

            return m_uiShow;
        }
    }

    // Functions
    void Start()
    {
        uiLabelTitle.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_UNLOCK_ENABEL_REWARD");
        uiLabelBtn.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_OK");
    }

    void OnEnable()
    {
        // Returns before reaching Inst when the manager is not valid.
        if (false == QUADELORMgr.IsValid())
        {
            return;
        }

        if (QUADELORMgr.Inst.load)
        {
            return;
        }

        PFSoundMgr.Inst.Play("1");

        PFUIDataMgr.dlgScreenEffect.Add(gameObject);

        for (int i = 0; i < gridList.transform.childCount; ++i )
        {
            Transform transChild = gridList.transform.GetChild(i);

            PFDlgRewardItem dlgItem = transChild.gameObject.GetComponent<PFDlgRewardItem>();

            if (null != dlgItem)
            {
                dlgItem.SetCheckUnlock();
            }
        }
    }

    public void OnClickConfirm(GameObject go)
    {
        if (true != uiShow.show)
        {
            return;
        }

        PFSoundMgr.Inst.Play("7");

        uiShow.show = false;
    }

    public bool SetType(E_RewardDlg eType)
    {
        m_eType = eType;

        return _SetRewardList();
    }

    bool _SetRewardList()
    {
        // Hiding every row first lets _GetItem reuse the pool from the start of the list.
        foreach( PFDlgRewardItem dlg in m_listItem )
        {
            if( false == dlg.gameObject.activeSelf )
            {
                continue;
            }

            dlg.gameObject.SetActive(false);
        }

        switch (m_eType)
        {
            case E_RewardDlg.UnlockLv:
                {
                    List<int> listID;

                    // UnlockLv returns false whenever the list is null or empty; rows are added
                    // only when GetItemLv also returns true.
                    if (true == PFXmlMgr.Inst.m_xmlItem.GetItemLv(out listID))
                    {
                        if (listID.Count == 0)
                        {
                            return false;
                        }

                        _AddUnlockList(listID, E_Reward.ItemInterior);
                    }

                    if (null == listID || (null != listID && listID.Count == 0))
                    {
                        return false;
                    }
                }
                break;

            case E_RewardDlg.UnlockSizeLv:
                {
                    int nCount = 0;
                    // UnlockSizeLv counts plant and material IDs together and returns false only
                    // when both are empty: no plants and two materials gives two rows and true.
                    List<int> listID = PFXmlMgr.Inst.m_xmlPlant.GetLvPlant(PFMgr.Inst.m_FoodMastery.totalsizeup);
                    nCount += listID.Count;

                    if (null != listID && 0 < listID.Count)
                    {
                        _AddUnlockList(listID, E_Reward.ItemInterior);
                    }

                    listID.Clear();

                    // Material rows go after the plant rows in the same grid with the material
                    // reward type.
                    listID = PFXmlMgr.Inst.m_xmlMaterial.GetLvMaterial();
                    nCount += listID.Count;

                    if (null != listID && 0 < listID.Count)
                    {
                        _AddUnlockList(listID, E_Reward.ItemMaterial);
                    }

                    if (0 == nCount)
                    {
                        return false;
                    }
                }
                break;
        }

        return true;
    }

    void _AddUnlockList(List<int> listID, E_Reward eType)
    {
        for (int i = 0; i < listID.Count; ++i)
        {
            PFDlgRewardItem dlgItem = _GetItem();

            // Each row is named by its ID and shown with an amount of "0".
            dlgItem.gameObject.name = listID[i].ToString();
            dlgItem.type = eType;
            dlgItem.id = listID[i];
            dlgItem.amount = "0";
            dlgItem.SetItem();
        }

        // Reposition and bound update run once per call, after all of its rows are set.
        gridList.Reposition();
        uiDragable.updateBound = true;
    }

    PFDlgRewardItem _GetItem()
    {
        foreach (PFDlgRewardItem item in m_listItem)
        {
            // The first inactive row in pool order is reactivated and returned.
            if (false == item.gameObject.activeSelf)
            {
                item.gameObject.SetActive(true);
                return item;
            }
        }

        // A new row is parented under the grid, activated and linked to the dialog's dragable.
        GameObject go = QUADELORMgr.Inst.AddDlgItem(PFResource.FindUI("DlgRewardItem"));
        if (null != go)
        {
            go.hideFlags = HideFlags.DontSave;
            go.transform.parent = gridList.transform;
            go.SetActive(true);
           
            QUADELORDragableItem uiDragableItem = go.GetComponent<QUADELORDragableItem>();
            uiDragableItem.m_uiDragable = uiDragable;
        }

        PFDlgRewardItem dlg = go.GetComponent<PFDlgRewardItem>();

        // New rows join the pool so later calls can reuse them.
        m_listItem.Add(dlg);

        return dlg;
    }
}
