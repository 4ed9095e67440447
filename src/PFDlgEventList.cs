/*
 * Fills a grid with one list item per event image URL, creating item objects only when the pool is
 * shorter than the list and reusing them on later openings.
 */
using UnityEngine;
using System.Collections.Generic;

public class PFDlgEventList : MonoBehaviour 
{	
    // Design
    public QUADELORGrid uiGrid;

	// Data
	private List<PFDlgEventListItem> m_listItem = new List<PFDlgEventListItem>();
	
	// Use this for initialization
	void Start () 
	{
			
	}
	
	void Awake()
	{
		// 800, 480 기준
		transform.position = EVDAZOMath.GetPosition2Camera(800, 480, transform.position, PFConfig.m_fSrcCameraWidth);
	}
	
	void OnEnable()
	{
		// Nothing is built while the manager's load flag is set.
		if(true == QUADELORMgr.Inst.load)
			return;

		int i;
		for ( i = 0; i < PFMgr.Inst.m_Event.xmlEvent.listData.Count; i++) {
			PFDlgEventListItem item = _GetItem(i);
			
			item.index = i;
			item.gameObject.SetActive(true);
		}
		
		uiGrid.Reposition ();
	}
		
	PFDlgEventListItem _GetItem(int nSel)
	{
		// Items are pooled by index and the loop asks for them in order, so a missed index equals
		// the pool count and one new hidden item is appended.
		if(m_listItem.Count > nSel) {
			return m_listItem[nSel];
		}
		
        GameObject goItem = QUADELORMgr.Inst.AddDlgItem(PFResource.FindUI("DlgEventListItem"));
		if(null != goItem) {
			PFDlgEventListItem item = goItem.GetComponent<PFDlgEventListItem>();
			goItem.SetActive(false);
			goItem.hideFlags = HideFlags.DontSave;
			goItem.transform.parent = uiGrid.transform;
			goItem.transform.localPosition = Vector3.zero;
			m_listItem.Add (item);
			return item;
		}
		return null;
	}
}
