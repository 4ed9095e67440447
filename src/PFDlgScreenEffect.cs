/*
 * Dims the screen behind stacked UI elements: each element handed to Add joins a list kept in
 * ascending depth order, and the highest-depth one becomes the current element. The dim dialog is
 * placed two depth steps below the current element, and the full-screen image and its blocking
 * collider stay shown while any element remains. Each frame, Update drops the current element once
 * its GameObject goes inactive and falls back to the next-highest element in the list. Destroy
 * empties the list and hides the dim at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class PFDlgScreenEffect : MonoBehaviour
{	
	public QUADELORBase uiBaseDlg;
	public QUADELORPanel uiPanel;
	public QUADELORSliceImage uiImage;
	public QUADELORShow uiShowImage;
	
	private QUADELORBase m_uiBaseCurrent;
	private BoxCollider m_Box;
	private bool m_IsShow;
	private List<QUADELORBase> m_listUIBase = new List<QUADELORBase>();
	
	/// <summary>
	/// Fetched lazily from the collider on uiImage; its enabled flag doubles as the record of
	/// whether the dim is currently applied.
	/// </summary>
	public BoxCollider box
	{
		get
		{
			if(null == m_Box)
			{
				Collider col = uiImage.GetComponent<Collider>();
				m_Box = col as BoxCollider;
			}
			return m_Box;
		}
	}
	
	void Update()
	{
		// Loops because the fallback element may itself be inactive. Example: depths 10 and 20
		// with 20 current; when 20 deactivates it is removed, 10 becomes current and
		// uiBaseDlg.depth becomes 8.
		while(null != m_uiBaseCurrent && !m_uiBaseCurrent.gameObject.activeSelf)
		{
			m_listUIBase.Remove(m_uiBaseCurrent);
			m_uiBaseCurrent = null;
			if(0 < m_listUIBase.Count)
			{
				_UpdateUIBase(m_listUIBase[m_listUIBase.Count - 1]);				
			}
			else
			{
				m_IsShow = false;
			}
		}
		
		// Touches uiShowImage only when the collider disagrees with m_IsShow, so the show
		// animation is started once per change rather than every frame.
		if(box.enabled != m_IsShow)
		{
			uiShowImage.show = m_IsShow;
			box.enabled = m_IsShow;
		}
				
	}
	
	void OnEnable()
	{
		if(false == QUADELORMgr.IsValid())
		{
			return;
		}
		
		if(QUADELORMgr.Inst.load)
		{
			return;
		}
		
		// Hides with no animation on enable, except while the UI manager is invalid or loading.
		box.enabled = false;
		m_IsShow = false;
		uiShowImage.showImmediately = false;
	}
	
	void Awake()
	{
		Vector3 scale = new Vector3(804f, 604f, 1f);	
		
		uiImage.cachedTransform.localScale = scale;
	}	
	
	public void Add(GameObject go)
	{
		QUADELORBase uiBase = go.GetComponent<QUADELORBase>();
		if(null == uiBase)
		{
			return;
		}
		
		// Runs before the list insert, so an element whose depth is not above the current one is
		// listed but does not take over until the higher ones leave.
		_UpdateUIBase(uiBase);
			
				
		if(false == m_listUIBase.Contains(uiBase))
		{
			m_listUIBase.Add(uiBase);
			m_listUIBase.Sort(new CompUIBaseDepth());
			
		}
	}
		
	public void Destroy()
	{
		m_listUIBase.Clear();
		m_uiBaseCurrent = null;
		box.enabled = false;
		m_IsShow = false;
		uiShowImage.showImmediately = false;
	}
	
	public bool IsEmptyItem()
	{
		return (0 == m_listUIBase.Count);
	}
	
	/// <summary>
	/// Replaces the current element only when the candidate's depth is strictly greater; on an
	/// equal depth the existing one stays. When there is no current element, the candidate is taken
	/// unconditionally.
	/// </summary>
	private void _UpdateUIBase(QUADELORBase uiBase)	
	{
		if(null != m_uiBaseCurrent)
		{
			if(m_uiBaseCurrent.depth < uiBase.depth)
			{
				m_uiBaseCurrent = uiBase;
			}
			else
			{
				return;
			}
		}
		else
		{
			m_uiBaseCurrent = uiBase;
		}
		
		uiBaseDlg.depth = m_uiBaseCurrent.depth - 2;
		m_IsShow = true;
		
	}
	
	/// <summary>
	/// Orders by ascending depth, so after sorting the last list entry is the highest-depth element
	/// that Update falls back to.
	/// </summary>
	public class CompUIBaseDepth : IComparer<QUADELORBase>
	{
		public int Compare(QUADELORBase lhs, QUADELORBase rhs)
		{
			if(lhs.depth > rhs.depth)
			{
				return 1;
			}
			
			if(lhs.depth < rhs.depth)
			{
				return -1;
			}
			
			return 0;
		}
	}
}
