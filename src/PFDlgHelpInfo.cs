/*
 * Paged help window. In Awake it gathers the PFDlgHelpInfoItem pages under it, sorts them by topic
 * and then page, and maps each topic to the list index of its first page. Callers set index to a
 * topic before showing. OnEnable turns that into the first page's list index, and from then on
 * index is a list position that Prev and Next step within the same topic. At most one page object
 * is active.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("PizzaHolic/Help/DlgHelpInfo")]
public class PFDlgHelpInfo : MonoBehaviour 
{ 
	public QUADELORButton	uiBtnPrev;
	public QUADELORButton	uiBtnNext;

	private int					m_nSelIndex;
	private List<PFDlgHelpInfoItem>	m_list = new List<PFDlgHelpInfoItem>();
	private Dictionary<int, int> m_hash = new Dictionary<int, int>();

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
	private QUADELORShow m_uiShow;
	
	public int index
	{
		set
		{
			m_nSelIndex = value;
		}
		get
		{
			return m_nSelIndex;
		}
	}

	void Awake()
	{
		m_list.Clear();
		PFDlgHelpInfoItem[] arrayHelp = transform.GetComponentsInChildren<PFDlgHelpInfoItem>();
		foreach (PFDlgHelpInfoItem item in arrayHelp)
		{
			m_list.Add(item);
		}
		m_list.Sort(compHelp);
		
		m_hash.Clear();
		// The list is sorted, so the first index seen for a topic is its lowest page, and later
		// pages of that topic are skipped. For example, topics [2,2,5] give {2:0, 5:2}.
		for (int i = 0; i < m_list.Count; i++)
		{
			int nOut = 0;
			if (m_hash.TryGetValue((int)m_list[i].eType, out nOut))
				continue;
			
			m_hash.Add((int)m_list[i].eType, i);
		}
	}

    void OnEnable()
    {
        if (QUADELORMgr.Inst.load)
            return;

        PFUIDataMgr.dlgScreenEffect.Add(gameObject);

        PFSoundMgr.Inst.Play("12");

        // true means m_nSelIndex holds a topic id that still has to be mapped to a list index.
        _ShowPage(true);
    }

    void OnDestoy()
	{
		m_list.Clear();
		m_hash.Clear();

		m_list = null;
		m_hash = null;
	}	

	public void OnClickPrev(GameObject go)
	{
		if (m_nSelIndex < 0)
		{
			return;
		}
		
		PFSoundMgr.Inst.Play("7");
		
		// Steps the list index and redraws without the topic lookup.
		m_nSelIndex--;
		_ShowPage(false);
	}
	
	public void OnClickNext(GameObject go)
	{
		if (m_nSelIndex >= m_list.Count)
		{
			return;
		}
		
		PFSoundMgr.Inst.Play("7");
		
		m_nSelIndex++;
		_ShowPage(false);
	}
	
	public void OnClickClose(GameObject go)
	{
		if (!uiShow.show)
		{
			return;
		}
		
		uiShow.show = false;
		PFSoundMgr.Inst.Play("6");
	}

    void _ShowPage(bool IsInfoButton)
    {
        // The -1 is replaced by TryGetValue on a hit. On a miss it is put back, so every page is
        // hidden and index stays as the topic value.
        int nIndex = IsInfoButton ? -1 : m_nSelIndex;

        if (IsInfoButton)
            if (m_hash.TryGetValue(m_nSelIndex, out nIndex))
                m_nSelIndex = nIndex;
            else
                nIndex = -1;

        // Short-circuiting skips the neighbour checks when no page is selected, so they never
        // index with -1.
        uiBtnPrev.gameObject.SetActive(nIndex != -1 && _IsPrevPage());
        uiBtnNext.gameObject.SetActive(nIndex != -1 && _IsNextPage());

        // Activates only the page at nIndex and hides all others; with -1 every page is hidden.
        for (int i = 0; i < m_list.Count; i++)
        {
            bool bShow = false;
            if (nIndex != -1)
                bShow = i == nIndex ? true : false;
            m_list[i].gameObject.SetActive(bShow);
        }
    }

	/// <summary>
	/// Orders pages ascending by eType and then nPage. For example, (3,1) sorts before (3,2), which
	/// sorts before (4,0).
	/// </summary>
	public static int compHelp(PFDlgHelpInfoItem lhs, PFDlgHelpInfoItem rhs)
	{
		if ((int)lhs.eType > (int)rhs.eType)
		{
			return 1;
		}
		else if ((int)lhs.eType < (int)rhs.eType)
		{
			return -1;
		}
		else if (lhs.nPage > rhs.nPage)
		{
			return 1;
		}
		else if (lhs.nPage < rhs.nPage)
		{
			return -1;
		}
		
		return 0;
	}

	/// <summary>
	/// True only when the previous list entry has the same topic, so paging stops at a topic
	/// boundary. For example, with topics [2,2,5] at index 2 the previous entry is topic 2, so the
	/// result is false.
	/// </summary>
	private bool _IsPrevPage()
	{
		if (0 >= m_nSelIndex)
		{
			return false;
		}
		
		if (m_list[m_nSelIndex].eType != m_list[m_nSelIndex-1].eType)
		{
			return false;
		}
		
		return true;
	}
	
	private bool _IsNextPage()
	{
		if (m_list.Count-1 <= m_nSelIndex)
		{
			return false;
		}
		
		if (m_list[m_nSelIndex].eType != m_list[m_nSelIndex+1].eType)
		{
			return false;
		}
		
		return true;
	}
}
