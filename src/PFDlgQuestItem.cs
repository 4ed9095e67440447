/*
 * One goal row in the quest dialog: its text, the current and required counts coloured by whether
 * the goal is met, a check mark, and a link button that closes the dialog and jumps to the goal's
 * target.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/UI/DlgQuestItem")]
public class PFDlgQuestItem : MonoBehaviour {
	public QUADELORLabel	m_labelText;
	public QUADELORLabel	m_labelNow;
	public QUADELORLabel	m_labelMax;
	public QUADELORImage	m_imageMark;
	public QUADELORButton	m_btnLink;

	int		m_nTarget;
	E_Link	m_eLink;

	public int target {
		set {
			m_nTarget = value;
		}
	}
	public string text {
		set {
			m_labelText.text = value;
		}
	}
	public string max {
		set {
			m_labelMax.text = value;
		}
	}
	public string now {
		set {
			// Must be set after max, because the met test parses m_labelMax.text. PFDlgQuest sets
			// max first.
			m_labelNow.text = value;
			Color[] arrayColor = { new Color(0,255,0,255), new Color(255,0,0,255) };
			bool IsCompleted = SIXCommon.TryToParserInt( m_labelNow.text ) >= SIXCommon.TryToParserInt( m_labelMax.text ) ? true : false;
			m_labelNow.color = arrayColor[IsCompleted ? 0 : 1];
			m_labelMax.color = arrayColor[IsCompleted ? 0 : 1];
			m_imageMark.gameObject.SetActive( IsCompleted );
		}
	}

	public E_Link link {
		set {
			m_eLink = value;
			// A link value of 0 hides the button.
			m_btnLink.gameObject.SetActive( (int)m_eLink == 0 ? false : true );
		}
	}

	public void OnClickLink( GameObject go ) {
		if ( false == PFUIDataMgr.dlgQuest.uiShow.show )
			return;
		PFUIDataMgr.dlgQuest.ShowWindow( false );
		PFUIDataMgr.Move2Link( m_eLink, m_nTarget );
	}
}
