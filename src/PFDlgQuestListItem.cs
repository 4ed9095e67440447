/*
 * One quest entry in the list: icon, new, complete and daily marks, a progress bar, and an alarm
 * bubble whose sprite switches between new, clear and progress. The bubble bounces through a
 * looping move animation added on first use, hides while the entry is clipped by the scroll view,
 * and hides itself after 5 seconds. Daily entries destroy the bubble. A completed entry asks the
 * reward manager to check the clear each frame while the dialog is closed, no rewards are pending,
 * and it is not marked not clear.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/UI/DlgQuestListItem")]
public class PFDlgQuestListItem : MonoBehaviour
{
	public QUADELORImage m_imageNew;
	public QUADELORImage m_imageComplete;
	public QUADELORImage m_imageDaily;
	public QUADELORImage m_imageQuest;
	public QUADELORProgressBar	m_progress;
	public QUADELORImage uiImageAlarm;
	int 		m_nQuestID;
	bool 		m_IsNew;
	bool 		m_IsComplete;
	bool 		m_IsDaily;
	bool		m_IsNotClear;
	/// <summary>
	/// m_IsActive is true while the bubble is meant to show. m_fTime counts how long it has been
	/// active.
	/// </summary>
	bool 		m_IsActive;
	float 		m_fTime;

	QUADELORAniObjectMove	m_AniNew;

	public int id { 
		get { return m_nQuestID; } 
		set { m_nQuestID = value;} 
	}
	public bool newQuest {
		get { return m_IsNew; }
		set { 
			m_IsNew = value; 
			SetMark(); 
			if ( uiImageAlarm != null )
				uiImageAlarm.spriteName = "Ui_QuestNotice_New";
			imageAlarm = m_IsNew;
		}
	}
	public bool completeQuest {
		get { return m_IsComplete; } 
		set { 
			m_IsComplete = value; 
			SetMark(); 
			if ( m_IsComplete && uiImageAlarm != null ) 
			{
				uiImageAlarm.spriteName = "Ui_QuestNotice_Clear";
				imageAlarm = true;
			}
		}
	}
	public bool dailyQuest {
		get { return m_IsDaily; } 
		set { 
			m_IsDaily = value; 
			SetMark();
			if ( m_IsDaily && uiImageAlarm != null )
				DestroyImmediate(uiImageAlarm.gameObject);
		}
	}
	public QUADELORImage icon { 
		get { return m_imageQuest; }
		set { m_imageQuest = value; }
	}
	public bool notClear {
		get { return m_IsNotClear; }
		set { m_IsNotClear = value; }
	}
	public string quest {
		set { 
			m_imageQuest.spriteName = value; 
			QUADELORWidget.ReSizeImage( m_imageQuest, PFConfig.m_ptImageSizeQuestListItem );
		}
	}

	public bool imageAlarm 
	{
		set {
			// Daily entries and entries without a bubble ignore this.
			if ( m_IsDaily || uiImageAlarm == null ) return;
			if ( value )
			{
				// The move animation is added only once and then reused on later shows.
				if ( null != uiImageAlarm && null == m_AniNew ) {
					m_AniNew = uiImageAlarm.gameObject.AddComponent<QUADELORAniObjectMove>();
					m_AniNew.go = uiImageAlarm.gameObject;
					m_AniNew.SetData( 32 );
					m_AniNew.loop = true;
				}
				uiImageAlarm.MakePixelPerfect();
				m_AniNew.play = true;
			}
			uiImageAlarm.gameObject.SetActive(value);
			m_IsActive = value; 
		}
	}

    void Start()
    {
        // Reapplies the flags that were set before Start so the marks and bubble match them.
        completeQuest = m_IsComplete;
        newQuest = m_IsNew;
    }

	void Update() 
	{
		if ( QUADELORMgr.Inst.load )
			return;

		if ( m_IsActive && uiImageAlarm != null ) {
			QUADELORDragableItem uiItem = GetComponent<QUADELORDragableItem>();
			if ( null != uiItem ) {
				BoxCollider uiCollider = GetComponent<BoxCollider>();
				if ( null != uiCollider ) {
					// The bubble hides while the entry is clipped by the scroll view.
					uiImageAlarm.gameObject.SetActive( !uiItem.m_uiDragable.IsCliped( uiItem, uiCollider.size ) );
				}
			}
		}
		if ( uiImageAlarm != null && m_IsActive ) {
			m_fTime += Time.deltaTime;
			// After 5 seconds the bubble hides and the timer resets.
			if ( 5 < m_fTime ) {
				m_fTime = 0;
				m_IsActive = false;
				uiImageAlarm.gameObject.SetActive(false);
			}
		}
		// The marks are resynced whenever a flag differs from its image's active state.
		if ( m_IsNew != m_imageNew.gameObject.activeSelf
			|| m_IsComplete != m_imageComplete.gameObject.activeSelf ) {
			SetMark();
		}
		if ( m_IsComplete && false == PFUIDataMgr.dlgQuest.uiShow.show && 0 == PFMgr.Inst.m_Reward.listReward.Count && false == m_IsNotClear )
		{
			PFMgr.Inst.m_Reward.CheckClear( m_nQuestID );
		}
	}

	void OnEnable() {
		if ( QUADELORMgr.Inst.load )
			return;
		SetMark();
	}

	public void SetMark() {
		if ( null != m_imageNew )
			m_imageNew.gameObject.SetActive( m_IsNew );
		if ( null != m_imageDaily )
			m_imageDaily.gameObject.SetActive( m_IsDaily );
		if ( null != m_imageComplete )
			m_imageComplete.gameObject.SetActive( m_IsComplete );
	}

	public void UpdateProgress( float fPos ) {
		m_progress.pos = fPos;
		// The bar is clamped, so 1.0 shows as 0.999. The bubble check still uses the unclamped
		// value.
		if ( 0.999f < m_progress.pos )
			m_progress.pos = 0.999f;

		// Any progress above zero shows the progress bubble, when the bubble still exists.
		if ( fPos > 0f && uiImageAlarm != null )
		{
			uiImageAlarm.spriteName = "Ui_QuestNotice_Progress";
			imageAlarm = true;
		}
	}
}
