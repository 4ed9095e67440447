/*
 * Plays the Ready then Go countdown before a mini game and then starts it. ShowWindow activates
 * the dialog, shows the Ready panel and resets the timer. Update squirms the Ready panel after 1
 * second, switches to Go at 1.5 seconds, squirms Go half a second later and, after 1 second of Go,
 * calls _PlayTarget. That sets play on the target's component matching type, starts the looping
 * sound 44 for every type except Memory, and hides this dialog.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/MiniGame/DlgMiniGameReady")]
public class PFDlgMiniGameReady : MonoBehaviour 
{
	public QUADELORPanel m_panelGo;
	public QUADELORPanel m_panelReady;
	public GameObject m_Target;
	public QUADELORSquirmScale uiSquirmScaleGo;
	public QUADELORSquirmScale uiSquirmScaleReady;

	private QUADELORShow m_uiShowGo;
	private QUADELORShow m_uiShowReady;
	private float m_fTime;
	private E_MiniGame m_eType;
	
	private bool m_IsReady;
	private bool m_IsGo;
	
	/// <summary>
	/// Records which squirm has played: it is set when Ready squirms and cleared when Go squirms.
	/// </summary>
	private bool m_IsScale;

	public E_MiniGame type
	{
		set { m_eType = value; }
		get { return m_eType; }
	}
	public GameObject target
	{
		set { m_Target = value; }
		get { return m_Target; }
	}
	public bool ready
	{
		set { m_IsReady = value; }
		get { return m_IsReady; }
	}
	public QUADELORShow uishowGo
	{
		get
		{
			if( null == m_uiShowGo )
			{
				m_uiShowGo = m_panelGo.gameObject.GetComponent<QUADELORShow>();
			}
			return m_uiShowGo;
		}
	}
	public QUADELORShow uishowReady
	{
		get
		{
			if( null == m_uiShowReady )
			{
				m_uiShowReady = m_panelReady.gameObject.GetComponent<QUADELORShow>();
			}
			return m_uiShowReady;
		}
	}

	void OnEnable()
	{
		if( QUADELORMgr.Inst.load ) return;

		// Joins the screen effect list on every enable outside loading.
		PFUIDataMgr.dlgScreenEffect.Add(gameObject);
	}

	public void ShowWindow( bool IsShow )
	{
		gameObject.SetActive( IsShow );
		if( IsShow )
		{
			PFSoundMgr.Inst.Play("40", 0.2f, false);
			m_fTime = 0f;

			m_IsReady = true;
			uishowReady.show = true;

			m_IsScale = false;

			m_panelGo.gameObject.SetActive( false );
		}
	}
	void Update()
	{
		if( m_IsReady )
		{
			m_fTime += Time.deltaTime;

			// Timeline from ShowWindow: at 1.0 seconds Ready squirms, at 1.5 seconds Go appears
			// with sound 41, then Go squirms after 0.5 seconds and the game starts after 1.0
			// second.
			if( 1f < m_fTime )
			{		
				if( false == m_IsScale )
				{
					uiSquirmScaleReady.play = true;
					m_IsScale = true;
				}
				
				if( 1.5f < m_fTime )
				{
					m_fTime = 0f;

					uishowReady.show = false;

					uishowGo.show = true;
					m_IsReady = false;
					m_IsGo = true;

					PFSoundMgr.Inst.Play("41", 0.2f, false);
				}
			}
		}

		if( m_IsGo )
		{
			m_fTime+= Time.deltaTime;

			if( 0.5f < m_fTime )
			{
				if( m_IsScale )
				{
					uiSquirmScaleGo.play = true;
					m_IsScale = false;
				}

				if( 1f < m_fTime )
				{
					m_fTime = 0f;
					
					uishowGo.show = false;
					m_IsGo = false;
					
					_PlayTarget();
				}
			}
		}
	}

	void _PlayTarget()
	{
		switch (m_eType)
		{
		case E_MiniGame.CrazyHit:
		{
			PFDlgMiniGameTouch target = m_Target.GetComponent<PFDlgMiniGameTouch>();
			if( null != target )
			{
				target.play = true;
			}
		}
		break;
		
		case E_MiniGame.Dough:
		{
			PFDlgMiniGameSlice target = m_Target.GetComponent<PFDlgMiniGameSlice>();
			if( null != target )
			{
				target.play = true;
			}
		}
		break;
		
		case E_MiniGame.GasStove:
		{
			PFDlgMiniGameTiming target = m_Target.GetComponent<PFDlgMiniGameTiming>();
			if( null != target )
			{
				target.play = true;
			}
		}
		break;

		case E_MiniGame.GetItem:
		{
			PFDlgMiniGameGetItem target = m_Target.GetComponent<PFDlgMiniGameGetItem>();
			if( null != target )
			{
				target.play = true;			
			}
		}
		break;
		
		case E_MiniGame.Memory:
		{
			PFDlgMiniGameMemory target = m_Target.GetComponent<PFDlgMiniGameMemory>();
			target.play = true;
		}
		break;
		}

		// Memory starts sound 44 itself when its Play phase begins.
		if( E_MiniGame.Memory != m_eType )
		{
			PFSoundMgr.Inst.Play("44", 0f, true);
		}

		// Deactivates this dialog once the target has been started.
		ShowWindow(false);
	}
}
