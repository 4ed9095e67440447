/*
 * Paged help window built like the info help. Awake sorts the PFDlgHelpOptionItem pages by topic
 * and then page and maps each topic to its first page's list index. OnEnable turns the topic in
 * index into that list index, and Prev and Next step the list index. Here the buttons follow the
 * ends of the whole list, not topic boundaries, and the closing sound plays from OnDisable.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("PizzaHolic/Help/DlgHelpOption")]
public class PFDlgHelpOption : MonoBehaviour
{
	public QUADELORButton uiBtnPrev;
	public QUADELORButton uiBtnNext;
	
	private int							m_nSelIndex;
	private List<PFDlgHelpOptionItem>	m_list = new List<PFDlgHelpOptionItem>();
	private Dictionary<int, int>		m_hash = new Dictionary<int, int>();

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
		PFDlgHelpOptionItem[] arrayHelp = transform.GetComponentsInChildren<PFDlgHelpOptionItem>();
		m_list.Clear();
		foreach (PFDlgHelpOptionItem item in arrayHelp)
		{
			m_list.Add(item);
		}
		m_list.Sort(compHelp);
	
		m_hash.Clear();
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

        _ShowPage(true);
    }

    /// <summary>
    /// Plays the closing sound whenever the window is disabled outside loading; the guards cover
    /// teardown.
    /// </summary>
    void OnDisable()
    {
        if (!QUADELORMgr.IsValid())
            return;

        if (QUADELORMgr.Inst.load)
            return;

        PFSoundMgr.Inst.Play("6");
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

	/// <summary>
	/// Hides without a shown check; the sound comes from OnDisable.
	/// </summary>
	public void OnClickClose(GameObject go)
	{
        uiShow.show = false;
	}

    void _ShowPage(bool IsInfoButton)
    {
        int nIndex = IsInfoButton ? -1 : m_nSelIndex;

        // On a miss, TryGetValue sets nIndex to 0, so the first list page is shown while
        // m_nSelIndex keeps the topic value.
        if (IsInfoButton)
            if (m_hash.TryGetValue(m_nSelIndex, out nIndex))
                m_nSelIndex = nIndex;

        // The buttons are set after the topic lookup, so on opening they test the list index and
        // not the topic value.
        uiBtnPrev.gameObject.SetActive(0 == m_nSelIndex ? false : true);
        // For example, with 4 pages, index 3 hides Next and index 0 hides Prev.
        uiBtnNext.gameObject.SetActive(m_list.Count-1 == m_nSelIndex ? false : true);

        bool bShow = false;
        for (int i = 0; i < m_list.Count; i++)
        {
            if (nIndex != -1)
                bShow = i == nIndex ? true : false;
            m_list[i].gameObject.SetActive(bShow);
        }
    }

	public static int compHelp(PFDlgHelpOptionItem lhs, PFDlgHelpOptionItem rhs)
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
}
