/*
 * Shows the mail list dialog. On enable it registers with dlgScreenEffect, changes the main window
 * UI through ShowWindowUI, pauses the option timer and rebuilds the list. UpdateList binds each
 * entry of PFMgr.Inst.m_Mail.listItemSort to a pooled row under uiGrid, making rows on demand and
 * hiding the rest. UpdateItem then repositions the grid, refreshes the drag bounds and switches
 * between the list and the empty label. The "all" button runs a coroutine that claims mail one row
 * at a time and waits on each row and on the web queue. On disable the timer resumes and the main
 * UI is restored unless the edit-mode dialog is open.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PFDlgMail : MonoBehaviour {
	
	public QUADELORPanel uiPanel;
	public QUADELORLabel uiLabelText;
	public QUADELORLabel uiLabelAll;
	public QUADELORLabel uiLabelClose;
	public QUADELORLabel uiLabelEmpty;
	
	public QUADELORDragable uiDragable;
	public QUADELORGrid uiGrid;
	
	public QUADELORButton uiButtonAll;
	
	/// <summary>
	/// True only while the claim-all coroutine runs, from OnClickAll until the coroutine finishes;
	/// readable through isAllGet.
	/// </summary>
	private bool m_IsAllGet = false;
	//---------------------------------------------------------------------
	public bool isAllGet { get { return m_IsAllGet; } }
	
	
	/// <summary>
	/// A row pool that only grows: rows are reused by index, and surplus rows are hidden, never
	/// removed.
	/// </summary>
	private List<PFDlgMailItem> m_listItem = new List<PFDlgMailItem>();
	//------------------------------------------------------------------------------
	void Awake()
	{
		uiLabelText.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_MAIL_MSG");
		uiLabelAll.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_MAIL_ALL");
		uiLabelClose.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_CLOSE");
		uiLabelEmpty.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_MAIL_EMPTY");
	}
	//------------------------------------------------------------------------------
	void OnEnable()
	{
		if(QUADELORMgr.Inst.load)
			return;
		
		PFUIDataMgr.dlgScreenEffect.Add(gameObject);
		
		// 타이머 멈춤
		PFDlgMainUI.ShowWindowUI(false, true, true);
		PFMgr.Inst.m_Option.PlayTimer(false);
		
		UpdateList();
	}
	//------------------------------------------------------------------------------
	void OnDisable()
	{
		if(!QUADELORMgr.IsValid())
			return;
		
		if(QUADELORMgr.Inst.load)
			return;
		
		// 재개
		if(null == PFUIDataMgr.m_dlgEditMode || (null != PFUIDataMgr.m_dlgEditMode && !PFUIDataMgr.dlgEditMode.gameObject.activeSelf))
			PFDlgMainUI.ShowWindowUI(true, true, true);
		
		PFMgr.Inst.m_Option.PlayTimer(true);
	}
	//------------------------------------------------------------------------------
	void OnClickClose(GameObject go)
	{
		PFSoundMgr.Inst.Play("7");
		gameObject.SetActive(false);
	}
	//------------------------------------------------------------------------------
	void OnClickAll(GameObject go)
	{
		PFSoundMgr.Inst.Play("7");

		// Counts pooled rows, not visible ones, so a pool holding only hidden rows still starts
		// the coroutine, which then claims nothing.
		if(0 == m_listItem.Count)
			return;
		
		m_IsAllGet = true;
		
		// * 모두 받기
		PFUIDataMgr.dlgPopupGetItem.Reset();
		StartCoroutine("OnAllGetAllMail");
	}
	
	//---------------------------------------------------------------------
	public void UpdateList()
	{
		int nSel = 0;
		List<PFMgrMail.S_Data> listItem = PFMgr.Inst.m_Mail.listItemSort;

		PFDlgMailItem dlgMailItem;
		foreach (PFMgrMail.S_Data kData in listItem)
		{
			dlgMailItem = _GetItem(nSel);

			dlgMailItem.mail = kData;
			dlgMailItem.gameObject.SetActive(true);
			
			nSel++;
		}
		
		// With 5 pooled rows and 3 mails, rows 0 to 2 are bound and shown and rows 3 and 4 are
		// hidden.
		for(int i = nSel; i < m_listItem.Count; ++i)
			m_listItem[i].gameObject.SetActive(false);
		
		UpdateItem();
	}
	//------------------------------------------------------------------------------
	public void UpdateItem()
	{
		uiGrid.Reposition();
		uiDragable.updateBound = true;

		UpdateState();
	}
	//---------------------------------------------------------------------
	public void UpdateState()
	{
		// Counts visible rows. Zero disables the all button with the Sell01 sprite, hides the drag
		// area and shows the empty label; otherwise the reverse, with Sell00.
		int cnt = 0;
		foreach(PFDlgMailItem dlg in m_listItem)
		{
			if(dlg.gameObject.activeSelf)
				cnt++;
		}
		
		if(0 == cnt)
		{
			uiButtonAll.image.spriteName = "Ui_PopupInteriorInventory_Sell01";
			uiButtonAll.disable = true;
			
			uiDragable.gameObject.SetActive(false);
			uiLabelEmpty.gameObject.SetActive(true);
		}
		else
		{
			uiButtonAll.image.spriteName = "Ui_PopupInteriorInventory_Sell00";
			uiButtonAll.disable = false;
			
			uiDragable.gameObject.SetActive(true);
			uiLabelEmpty.gameObject.SetActive(false);
		}
	}
	//---------------------------------------------------------------------
	public PFDlgMailItem FindItem(string strIndex)
	{
		// Searches hidden rows as well, and those keep the mail last bound to them.
		foreach(PFDlgMailItem it in m_listItem)
		{
			if(it.mail.strIndex == strIndex)
				return it;
		}
		return null;
	}
	//------------------------------------------------------------------------------
	private PFDlgMailItem _GetItem(int nSel)
	{
		// Reuses the row at this index when the pool already has it; otherwise the new row is
		// appended, so in UpdateList nSel is always the next index.
		if(m_listItem.Count > nSel)
			return m_listItem[nSel];
		
		GameObject it = QUADELORMgr.Inst.AddDlgItem(PFResource.FindUI("DlgMailItem"));

		if(null != it)
		{
			PFDlgMailItem itScript = it.GetComponent<PFDlgMailItem>();
				
			// New rows start inactive and are not saved with the scene; UpdateList activates them
			// after binding mail.
			it.SetActive(false);
			it.hideFlags = HideFlags.DontSave;
				
			it.transform.parent = uiGrid.transform;
			it.transform.localPosition = Vector3.zero;
				
			m_listItem.Add(itScript);
			return itScript;
		}
		return null;
	}
	//------------------------------------------------------------------------------
	IEnumerator OnAllGetAllMail()
	{
		// Walks the pool from the last row down. For each visible row it calls GetMail, waits
		// while isGetMail, then waits until PFWebMgr.Inst.isEmptyPeer, so only one claim is in
		// flight at a time.
		int i = m_listItem.Count;
		while(0 < i)
		{
			PFDlgMailItem dlgItem = m_listItem[--i];
			
			if(dlgItem.gameObject.activeSelf)
			{
				dlgItem.GetMail();
				while(dlgItem.isGetMail)
					yield return null;
				
				while(!PFWebMgr.Inst.isEmptyPeer)
					yield return null;
			}
		}

		// After the loop every row is hidden, whatever each claim returned, before the list and
		// empty state are refreshed.
		foreach(PFDlgMailItem it in m_listItem)
		{
			if(it.gameObject.activeSelf)
				it.gameObject.SetActive(false);
		}
		
		// Refreshes through the shared PFUIDataMgr.dlgMail reference rather than this instance,
		// then clears the flag and swaps the wait state for the get-item popup.
		PFUIDataMgr.dlgMail.UpdateItem();
		m_IsAllGet = false;
		
		PFUIDataMgr.dlgWaitState.gameObject.SetActive(false);
		PFUIDataMgr.dlgPopupGetItem.gameObject.SetActive(true);
	}
}
