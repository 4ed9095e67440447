/*
 * Reward popup that lists the entries of one reward: setting rewardID looks the reward up and
 * rebuilds the list, and setting review builds a single cash entry from the configured review
 * amount. The list reuses pooled PFDlgRewardItem objects under the grid, hiding them all, then
 * reactivating or cloning one per entry before repositioning the grid and refreshing its drag
 * bounds. It is shown and hidden through its QUADELORShow component, which the attendance dialog
 * also drives.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("PizzaHolic/UI/DlgAttendReward")]
public class PFDlgAttendReward : MonoBehaviour 
{

    public QUADELORLabel uiLabelTitle;
    public QUADELORGrid gridList;
    public QUADELORLabel uiLabelBtn;

    QUADELORShow m_uiShow;
    /// <summary>
    /// Looked up once on the same game object and cached for later calls.
    /// </summary>
    public QUADELORShow uiShow
    {
        get
        {
            if (null == m_uiShow)
            {
                m_uiShow = this.gameObject.GetComponent<QUADELORShow>();
            }
            return m_uiShow;
        }
    }

    private int m_nRewardID;
    public int rewardID
    {
        set 
        {
            m_nRewardID = value;
            S_Reward stReward;
            // An unknown id leaves the previous list on screen.
            if (PFXmlMgr.Inst.m_xmlReward.GetData(m_nRewardID, out stReward))
                _SetRewardList(stReward);
        }
    }


    /// <summary>
    /// The assigned bool is not read; any assignment rebuilds the list as one cash entry.
    /// </summary>
    public bool review
    {
        set
        {
            S_Reward stReward;
            // All three arrays need nRewardCnt entries, because _SetRewardList indexes each of
            // them up to that count.
            stReward.nRewardID = 0;
            stReward.nRewardCnt = 1;
            stReward.eType = new E_Reward[1];
            stReward.nReward = new int[1];
            stReward.vcValue = new SIXValueCrypt[1];

            stReward.eType[0] = E_Reward.Cash;
            // A zero nReward makes _SetRewardList leave the item's id as it was.
            stReward.nReward[0] = 0;
            stReward.vcValue[0] = new SIXValueCrypt(PFConfig.m_nReviewCash);

            _SetRewardList(stReward);
        }
    }

    /// <summary>
    /// Pool of every reward item created so far; inactive entries are free for reuse.
    /// </summary>
    List<PFDlgRewardItem> m_listItem = new List<PFDlgRewardItem>();
    void Start()
    {

        uiLabelBtn.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_OK");
        
    }

    void OnEnable()
    {
        if (!QUADELORMgr.IsValid())
            return;

        if (QUADELORMgr.Inst.load)
            return;

        // 출석부 사운드
        PFSoundMgr.Inst.Play("1");

        PFUIDataMgr.dlgScreenEffect.Add(this.gameObject);

        // 보상 아이콘 잠시 가리기
        for (var i = 0; i < gridList.transform.childCount; ++i)
        {
            // Every grid child that carries a PFDlgRewardItem gets SetCheckUnlock each time the
            // popup is enabled.
            Transform xform = gridList.transform.GetChild(i);
            PFDlgRewardItem item = xform.gameObject.GetComponent<PFDlgRewardItem>();

            if (null != item)
                item.SetCheckUnlock();
        }
    }

    public void OnClickConfirm(GameObject go)
    {
        // Ignored while the popup is hidden, so a repeated click plays no sound.
        if (!uiShow.show)
            return;

        // 메세지 버튼 터치 사운드
        PFSoundMgr.Inst.Play("7");


        uiShow.show = false;
    }
    private void _SetRewardList(S_Reward stData)
    {
        QUADELORDragable uiGrid = gridList.GetComponent<QUADELORDragable>();

        // 일단 모든 아이템 감추기
        for (int i = 0; i < m_listItem.Count; ++i)
        {
                // Hiding everything first frees all pooled items, so a list of 3 followed by a
                // list of 1 leaves 2 hidden.
                m_listItem[i].gameObject.SetActive(false);
        }

        // 리워드 리스트 표시
        for (int i = 0; i < stData.nRewardCnt; ++i)
        {
            PFDlgRewardItem uiItem = _GetItem(uiGrid);

            uiItem.type = stData.eType[i];

            if (stData.nReward[i] != 0)
                uiItem.id = stData.nReward[i];

            uiItem.amount = stData.vcValue[i].value.ToString();
            uiItem.SetItem();
        }

        // Layout and drag bounds are refreshed only after every entry is filled.
        gridList.Reposition();
        uiGrid.updateBound = true;
    }

    private PFDlgRewardItem _GetItem(QUADELORDragable uiDragable)
    {

        // Returns the first inactive pooled item in pool order, reactivated.
        foreach (PFDlgRewardItem it in m_listItem)
        {
            if (it.gameObject.activeSelf == false)
            {
                it.gameObject.SetActive(true);
                return it;
            }
        }

        // When none is free, a new item is cloned under the grid with DontSave, linked to the
        // grid's drag component and added to the pool.
        GameObject goClone = QUADELORMgr.Inst.AddDlgItem(PFResource.FindUI("DlgRewardItem"));
        goClone.hideFlags = HideFlags.DontSave;
        goClone.transform.parent = gridList.transform;
        goClone.SetActive(true);
        PFDlgRewardItem item = goClone.GetComponent<PFDlgRewardItem>();
        QUADELORDragableItem uiDragItem = goClone.GetComponent<QUADELORDragableItem>();
        uiDragItem.m_uiDragable = uiDragable;

        m_listItem.Add(item);
        return item;
    }

}
