/*
 * Shows the rewards just collected. Callers clear it with Reset, add entries with Add (entries
 * that share an image name are merged), then activate it. OnEnable turns each stored entry into a
 * row, reusing row objects from m_listItem and creating more on demand. It then hides unused rows
 * and lays out the grid again.
 */
using UnityEngine;
using System.Collections.Generic;

public class PFDlgPopupGetItem : MonoBehaviour
{
    /// <summary>
    /// One reward entry. A non-empty package means the icon is a texture path; otherwise the icon
    /// is an atlas sprite.
    /// </summary>
    private class S_Data
    {
        public string strPackage = null;
        public string strAtlas = null;
        public string strImageName = null;
        public int nAmount = 0;
    } // class 'S_Data'

    public QUADELORPanel uiPanel = null;
	public QUADELORLabel uiLabelText;
	public QUADELORLabel uiLabelOK;
    public QUADELORDragable uiDragable = null;
	public QUADELORGrid uiGrid;
    
    /// <summary>
    /// Pool of row objects. It only grows, and rows beyond the current entry count are hidden
    /// rather than destroyed.
    /// </summary>
    private List<PFDlgPopupGetItemItem> m_listItem = new List<PFDlgPopupGetItemItem>();
    private List<S_Data> m_listData = new List<S_Data>();
    
	// Use this for initialization
	void Start ()
	{
	}

    void Awake()
    {
        uiLabelText.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_GET_ITEM_RESULT");
        uiLabelOK.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_OK");
    } // function 'Awake'

    void OnEnable()
    {
        // Skips building rows while the manager is loading.
        if (QUADELORMgr.Inst.load)
        {
            return;
        } // if
        
        PFUIDataMgr.dlgScreenEffect.Add(gameObject);
        PFSoundMgr.Inst.Play("12");
        
        int nSel = 0;

        foreach (S_Data stData in m_listData)
        {
            PFDlgPopupGetItemItem item = _GetItem(nSel);

            if (!string.IsNullOrEmpty(stData.strPackage))
            {
                item.SetTexture(stData.strPackage, stData.strImageName);
            } // if
            else
            {
                item.SetImage(stData.strAtlas, stData.strImageName);
            } // else

            item.uiLabelAmount.text = "+" + stData.nAmount;
            item.gameObject.SetActive(true);

            ++nSel;
        } // foreach
        
        // Hides pooled rows left over from a longer earlier list.
        for (int i = nSel; i < m_listItem.Count; ++i)
        {
            m_listItem[i].gameObject.SetActive(false);
        } // for
        
        uiGrid.Reposition();
        // Requests a bounds update so dragging matches the new grid size.
        uiDragable.updateBound = true;
    } // function 'OnEnable'

    void OnClickOK(GameObject go)
    {
        PFSoundMgr.Inst.Play("7");
        gameObject.SetActive(false);
    } // function 'OnClickOK'

    public void Reset()
    {
        // Clears the entries and hides the rows but keeps the pooled objects for reuse.
        m_listData.Clear();
        for (int i = 0; i < m_listItem.Count; ++i)
        {
            if (m_listItem[i].gameObject.activeSelf)
            {
                m_listItem[i].gameObject.SetActive(false);
            } // if
        } // for
        
        uiGrid.Reposition();
        uiDragable.updateBound = true;
    } // function 'Reset'

    public void Add(string strPackage, string strAtlas, string strImageName, int nAmount)
    {
        foreach (S_Data stData in m_listData)
        {
            // Merges by image name only, so package and atlas are not compared. Two gold mails of
            // 100 and 50 become one "+150" entry.
            if (stData.strImageName == strImageName)
            {
                stData.nAmount += nAmount;
                return;
            } // if
        } // foreach
        
        S_Data stNew = new S_Data();
        stNew.strPackage = strPackage;
        stNew.strAtlas = strAtlas;
        stNew.strImageName = strImageName;
        stNew.nAmount = nAmount;
        
        m_listData.Add(stNew);
    }// function 'Add'
    
    // resel 에서 item 을 구한다.
    private PFDlgPopupGetItemItem _GetItem(int nSel)
    {
        // Reuses the pooled row at this index when it exists. Otherwise a new row is created
        // inactive under the grid, with DontSave set, and added to the pool.
        if (m_listItem.Count > nSel)
        {
            return m_listItem[nSel];
        } // if
        
        GameObject goAdd = QUADELORMgr.Inst.AddDlgItem(PFResource.FindUI("DlgPopupGetItemItem"));
        if (null != goAdd)
        {
            PFDlgPopupGetItemItem item = goAdd.GetComponent<PFDlgPopupGetItemItem>();
            goAdd.SetActive(false);
            goAdd.hideFlags = HideFlags.DontSave;
            goAdd.transform.parent = uiGrid.transform;
            goAdd.transform.localPosition = Vector3.zero;
            
            m_listItem.Add(item);
            return item;
        } // if
        
        return null;
    } // function '_GetItem'
} // class 'PFDlgPopupGetItem'
