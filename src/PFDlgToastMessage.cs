/*
 * Shows short toast messages one at a time. The first call opens the window at once, and calls
 * made while it is shown are queued with their nickname and format. Update counts time up to
 * m_fTotal, halved while more than one message waits, then shows the next queued message or closes
 * the window. The timer pauses while the prologue dialog is active. Clicking the background opens
 * the mail dialog and ends the current message early.
 */
using UnityEngine;
using System.Collections.Generic;

public class PFDlgToastMessage : MonoBehaviour
{
	private struct S_Data
	{
		public string strNickName;
		public string strFormat;
	}
	
	public QUADELORShow uiShow;
	public QUADELORPopupMenuEx uiPopupMenuEx;
	public QUADELORLabel uiLabelText;
	
	private float m_fTotal = 1f;
	private float m_fTime = 0f;
	private Queue<S_Data> m_queueMsg = new Queue<S_Data>();
	
	void Start()
	{
		
	}
	
	void Update()
	{
		
		// With m_fTotal 1 and three messages queued, each one stays up for 0.5 seconds; once one
		// or none remains, the full second applies again.
		float fTotal = (1 >= m_queueMsg.Count) ? m_fTotal : m_fTotal / 2;		
		if(fTotal <= m_fTime)
		{	
			if(0 < m_queueMsg.Count)
			{
				S_Data data = m_queueMsg.Dequeue();	
				_UpdateText(data.strFormat, data.strNickName);
				m_fTime = 0;
			}
			else
			{
				CloseWindow();
			}			
		}
		else
		{			
			if(null == PFUIDataMgr.m_dlgPrologue || (null != PFUIDataMgr.m_dlgPrologue && false == PFUIDataMgr.m_dlgPrologue.gameObject.activeSelf))
			{
				m_fTime += Time.deltaTime;
			}
		}
		
	}
	
	void Awake()
	{
		transform.localPosition = EVDAZOMath.GetPosition2Camera(800f, 480f, transform.localPosition);
	}
	
	void OnEnable()
	{
		if(false == QUADELORMgr.IsValid() || QUADELORMgr.Inst.load)
		{
			return;
		}
		
		uiPopupMenuEx.showImmediately = false;
	}
	
	public void ShowWindow(string strNickName, string strFormat)
	{
		ShowWindow(strNickName, strFormat, 1f);
	}
	
	void OnClickBG(GameObject go)
	{
		if(PFUIDataMgr.dlgMail.gameObject.activeSelf)
		{
			return;
		}
		
		// Setting the timer to m_fTotal makes the next Update treat the current message as
		// finished, because the threshold never exceeds m_fTotal.
		m_fTime = m_fTotal;
		PFUIDataMgr.dlgMainUI.OnClickMail(null);
	}	
	
	public void ShowWindow(string strNickName, string strFormat, float fTotal)
	{
		if(uiShow.show)
		{
			S_Data data;
			data.strNickName = strNickName;			
			data.strFormat = strFormat;
			
			// Only the texts are queued; the fTotal argument of a queued call is not stored, so
			// the duration set when the window opened keeps applying.
			m_queueMsg.Enqueue(data);
		}
		else
		{
			_UpdateText(strFormat, strNickName);
			m_fTotal = fTotal;
			m_fTime = 0f;
			uiShow.show = true;	
			uiPopupMenuEx.show = true;
		}
	}
	
	public void CloseWindow()
	{
		if ( !uiShow.show )
			return;
		
		uiShow.show = false;
		uiPopupMenuEx.show = false;
	}
	
	private void _UpdateText(string strFormat, string strNickName)
	{		
		// The nickname fills the format placeholders; with a null or empty nickname, the format
		// string is shown as it is.
		if(false == string.IsNullOrEmpty(strNickName))
		{
			uiLabelText.text = string.Format(strFormat, strNickName);
		}
		else
		{
			uiLabelText.text = strFormat;
		}
	}
}
