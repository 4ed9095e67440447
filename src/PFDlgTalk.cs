//-----------------------------------------------------------------------------
//! @file	: PFDlgTalk.cs
//! @brief	: 대사 UI.
//-----------------------------------------------------------------------------

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PFDlgTalk : MonoBehaviour
{
	struct S_TALK
	{
		public E_TALK_TARGET	eTarget;
		public int				nPos;
		public string			strText;
	}

	public QUADELORSliceImage		uiImageScreen;
	public QUADELORImage[]			uiImageIllusts;
	public QUADELORAniTextOutput[]	uiAniTexts;
	public QUADELORShow[]			uiShowIllust;
	public QUADELORShow[]			uiShowTalk;

	int							m_nAcceptQuest	= 0;

	S_TALK						m_stSelect;

	Queue<S_TALK>				m_queueTalk = new Queue<S_TALK>();

	int							m_nSelPos	= -1;
	bool						m_IsEnableReward	= false;
	bool						m_IsCheckEnable		= false;

	int							m_nOldPos	= 0;
	bool						m_IsPlayText = false;

	public int acceptQuest
	{
		set { m_nAcceptQuest = value; }
	}

	public bool show
	{
		set
		{
			if (gameObject.activeSelf != value) {
				// Exactly two illustration and talk slots are reset without animation. Each of the
				// four arrays needs at least two entries.
				for (int i = 0; i < 2; ++i) {
					uiShowIllust[i].showImmediately = false;
					uiShowTalk[i].showImmediately = false;
					uiAniTexts[i].play = false;
				}

				if (value) {
					gameObject.SetActive(true);
					uiImageScreen.gameObject.SetActive(true);
					// Opening the dialog immediately shows the first queued line.
					OnClickNext(null);
				}
				else {
					gameObject.SetActive(false);
				}
			}
		}
	}
		
	void Start()
	{
		uiImageScreen.vscale = new Vector3(1024, 768, 1);
	}

	void Update()
	{
		if (m_nSelPos < 0) {
			return;
		}
		// Each line plays in sequence. When the illustration finishes animating, the talk bubble
		// appears. When the bubble finishes, the text starts, and m_IsPlayText makes sure it
		// starts only once per line.
		if (uiShowIllust[m_nSelPos].endAnimate && !uiShowTalk[m_nSelPos].show) {
			uiShowTalk[m_nSelPos].show = true;
		}
		if (uiShowTalk[m_nSelPos].endAnimate && !m_IsPlayText) {
			uiAniTexts[m_nSelPos].play = true;
			m_IsPlayText = true;
		}
	}

	void Awake()
	{
		transform.position = EVDAZOMath.GetPosition2Camera( 800.0f, 480.0f, transform.position, PFConfig.m_fSrcCameraWidth );
	}

    void OnClickSkip(GameObject go)
    {
        if (!_Skip())
        {
            OnClickNext(null);
        }
    }

	void OnClickNext(GameObject go)
	{
		PFSoundMgr.Inst.Play("7");

		// If text is still typing, the first click only stops the typing. Later clicks move on to
		// the next line.
		if (!_Skip()) {
			if (_NextTalk()) {
				// When the speaker moves to the other slot, the old slot's illustration and bubble
				// are hidden. An old position of -1 (the first line after AddTalk) skips that
				// hide.
				if (m_nOldPos != m_nSelPos) {
					if (m_nOldPos != -1) {
						uiShowIllust[m_nOldPos].show = false;
						uiShowTalk[m_nOldPos].show = false;
					}
					uiShowIllust[m_nSelPos].show = true;
					uiShowTalk[m_nSelPos].show = false;
				}
				m_IsPlayText = false;
			}
			else {
				// Once the queue is empty, any pending quest is added and selected, and the dialog
				// closes. A reward flag deferred by EnableReward is applied only after the talk
				// ends.
				if (0 != m_nAcceptQuest) {
					PFMgr.Inst.m_Quest.AddQuest(m_nAcceptQuest);
					PFUIDataMgr.dlgQuestList.ClickSelectQuest(m_nAcceptQuest);
					m_nAcceptQuest = 0;
				}

				gameObject.SetActive(false);
				if (m_IsCheckEnable) {
					PFMgr.Inst.m_Reward.enable = m_IsEnableReward;
					m_IsCheckEnable = false;
				}
			}
		}
	}

	public void AddTalk(E_TALK_TARGET eTarget, int nPos, string strText)
	{
		S_TALK talk = new S_TALK();
		talk.eTarget = eTarget;
		talk.nPos = nPos;
		talk.strText = strText;

		m_queueTalk.Enqueue(talk);
		// Resets the positions so the next _NextTalk records an old position of -1. This starts
		// the next sequence without hiding a slot.
		m_nOldPos = 0;
		m_nSelPos = -1;
	}

	public void EnableReward(bool IsEnableReward)
	{
		m_IsEnableReward = IsEnableReward;
		m_IsCheckEnable = true;
	}

	bool _popTalk()
	{
		if (0 < m_queueTalk.Count) {
			m_stSelect = m_queueTalk.Dequeue();
			return true;
		}
		return false;
	}

	bool _NextTalk()
	{
		if (_popTalk()) {
			m_nOldPos = m_nSelPos;
			m_nSelPos = m_stSelect.nPos;
			// The requested position is clamped to a valid slot. For example, 5 with two
			// illustrations becomes 1, and -3 becomes 0.
			m_nSelPos = Mathf.Max(m_nSelPos, 0);
			m_nSelPos = Mathf.Min(m_nSelPos, uiImageIllusts.Length - 1);

			switch (m_stSelect.eTarget) {
			case E_TALK_TARGET.NPC1:	uiImageIllusts[m_nSelPos].spriteName = "Ui_illust_char_0"; break;
			case E_TALK_TARGET.NPC2:	uiImageIllusts[m_nSelPos].spriteName = "Ui_illust_char_1"; break;
			case E_TALK_TARGET.NPC3:	uiImageIllusts[m_nSelPos].spriteName = "Ui_illust_char_2"; break;
			}
			uiImageIllusts[m_nSelPos].MakePixelPerfect();
			uiAniTexts[m_nSelPos].text = null;
			uiAniTexts[m_nSelPos].text = m_stSelect.strText;
			uiAniTexts[m_nSelPos].play = false;
			return true;
		}
		return false;
	}

	bool _Skip()
	{
		// Succeeds only while a line's text is still playing. It stops the text and reports true
		// so the caller does not advance.
		if (-1 != m_nSelPos && uiAniTexts[m_nSelPos].play) {
			uiAniTexts[m_nSelPos].play = false;
			return true;
		}
		return false;
	}

}
