/*
 * Darkens the tutorial screen around a cut-out rectangle: Awake scales imageExRect to cover the
 * screen, rcEmpty sets the cut-out, and a background click sets the item shop's isNext.
 */
using UnityEngine;

public class PFDlgTutorialScreen : MonoBehaviour 
{
	public QUADELORImageEx imageExRect;
	
	QUADELORBase m_uiBase = null;
	public QUADELORBase uiBase
	{
		get
		{
			if( null == m_uiBase )
			{
				m_uiBase = GetComponent<QUADELORBase>();
			}
			
			return m_uiBase;
		}
	}
	
	Rect m_rcCenter = new Rect( 0f, 0f, -1f, -1f );
	public Rect rcEmpty
	{
		// Converts from centre-origin, y-up coordinates to a top-left origin with y pointing down.
		// On 800x480, the rectangle (-50, 10, 100, 40) becomes x 350, y 190.
		set
		{
			Rect rc = new Rect();
			rc.x = value.x + SIXScreen.width/2;
			rc.y = SIXScreen.height/2 - ( value.y + value.height );
			rc.width = value.width;
			rc.height = value.height;
			
			if( m_rcCenter != rc )
			{
				m_rcCenter = rc;
				imageExRect.rcCenter = m_rcCenter;
			}
		}
	}
	
	void Awake()
	{
		imageExRect.cachedTransform.localScale = new Vector3( SIXScreen.width + 1f, SIXScreen.height + 1f );
	}
	
	void OnClickBG( GameObject go )
	{
		PFUIDataMgr.dlgItemShop.isNext = true;
	}
}
