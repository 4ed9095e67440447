/*
 * Runs a sequence-memory mini game on five cups. Init loads the level's data, builds a random
 * answer list through SetAnswer and resets all cup visuals. Once play is set, Update shows each
 * answer cup for a second with its sound and effects (Answer), waits a second while the cup grid
 * moves (Delay), then counts the answer time down (Play). OnClickItem checks each tapped cup,
 * whose object name parses to its index, against the next answer. _SetResult stops play and
 * reports success or failure to the mini game manager, with a reward only on success.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("PizzaHolic/MiniGame/DlgMiniGameMemory")]
public class PFDlgMiniGameMemory : MonoBehaviour
{	
	public QUADELORButton[] m_btnImage;
	public QUADELORImage[] m_imageOverlap;
	public QUADELORImage[] m_imageCup;
	public QUADELORSprite[] m_sprEffect;
	public QUADELORSprite[] m_sprCupAni;
	public QUADELORLabel m_labelTime;
	public QUADELORGrid m_gridCup;

	/// <summary>
	/// The phases run in order: Answer shows the sequence, Delay pauses before input, Play accepts
	/// taps.
	/// </summary>
	private enum E_State
	{
		Answer = 0,
		Delay,
		Play,
		Total,
	}
	private int m_nSel;
	private int m_Lv = 0;
	private QUADELORShow m_uiShow;
	private E_State m_eState;
	private float m_fCheckTime;
	private List<int> m_listAnswer = new List<int>();
	private float m_fAnswerTime;
	private S_MGMemory m_stXml;
	/// <summary>
	/// One flag per cup index 0 to 4, so each cup's sound plays once per showing in the Answer
	/// phase.
	/// </summary>
	private bool[] m_IsSound = new bool[5];

	private bool m_IsPlay;
	private bool m_IsGetResult;
	private bool m_IsScreenEffect;
	private int m_nTouchSel;
	public QUADELORAniObjectMove m_aniMove;

	public QUADELORShow uiShow
	{
		get
		{
			if( null == m_uiShow )
			{
				m_uiShow = GetComponent<QUADELORShow>();
			}
			return m_uiShow;
		}
	}
	public int lv
	{
		set { m_Lv = value; }
		get { return m_Lv; }
	}

	public bool play
	{
		set {
			m_aniMove.reset = false;
			m_IsPlay = value;
		}
		get { return m_IsPlay; }
	}
	public bool result
	{
		set { m_IsGetResult = value; }
		get { return m_IsGetResult; }
	}
	public bool screeneffect
	{
		set { m_IsScreenEffect = value; }
		get { return m_IsScreenEffect; }
	}

	void Update()
	{
		if( m_IsPlay )
		{
			switch( m_eState )
			{
			case E_State.Answer:
				m_fCheckTime += Time.deltaTime;
				// For the first 0.8 seconds of each step the answer cup shows its overlap image,
				// cup animation and effect, and plays sound 55 plus its index once, so cup 4 plays
				// 59.
				if( false == m_imageOverlap[ m_listAnswer[m_nSel] ].gameObject.activeSelf )
				{
					m_imageOverlap[ m_listAnswer[m_nSel] ].gameObject.SetActive( true );
					if( false == m_IsSound[m_listAnswer[m_nSel]] )
					{
						PFSoundMgr.Inst.Play((55+m_listAnswer[m_nSel]).ToString());
						m_IsSound[m_listAnswer[m_nSel]] = true;
					}
				}
				if( m_imageCup[ m_listAnswer[m_nSel] ].gameObject.activeSelf )
				{
					m_imageCup[ m_listAnswer[m_nSel] ].gameObject.SetActive( false );
				}
				if( !m_sprCupAni[ m_listAnswer[m_nSel] ].gameObject.activeSelf )
				{
					m_sprCupAni[ m_listAnswer[m_nSel] ].gameObject.SetActive( true );
				}
				if( !m_sprEffect[ m_listAnswer[m_nSel] ].gameObject.activeSelf )
				{
					m_sprEffect[ m_listAnswer[m_nSel] ].gameObject.SetActive( true );
				}
				
				// After 0.8 seconds the visuals return to the plain cup, with sprite frames reset;
				// at 1 second the step advances to the next answer.
				if( 0.8f < m_fCheckTime )
				{
					if( m_imageOverlap[ m_listAnswer[m_nSel] ].gameObject.activeSelf )
					{
						m_imageOverlap[ m_listAnswer[m_nSel] ].gameObject.SetActive( false );
					}
					if( m_sprEffect[ m_listAnswer[m_nSel] ].gameObject.activeSelf )
					{
						m_sprEffect[ m_listAnswer[m_nSel] ].selFrame = 0;
						m_sprEffect[ m_listAnswer[m_nSel] ].gameObject.SetActive( false );
					}
					if( m_sprCupAni[ m_listAnswer[m_nSel] ].gameObject.activeSelf )
					{
						m_sprCupAni[ m_listAnswer[m_nSel] ].selFrame = 0;
						m_sprCupAni[ m_listAnswer[m_nSel] ].gameObject.SetActive( false );
						m_imageCup[ m_listAnswer[m_nSel] ].gameObject.SetActive( true );
					}
				}

				if( 1f < m_fCheckTime )
				{
					m_IsSound[m_listAnswer[m_nSel]] = false;
					m_fCheckTime = 0f;
					m_nSel++;
					// After the last answer, m_nSel goes back to 0 so it can track taps, and the
					// grid move starts with the state set to Delay.
					if( m_nSel >= m_listAnswer.Count )
					{
						m_nSel = 0;
						m_eState = E_State.Delay;
						m_aniMove.play = true;

						PFSoundMgr.Inst.Play("1");
					}
				}
				break;

			case E_State.Delay:
				m_fCheckTime += Time.deltaTime;
				// A second later the move animation starts again, input opens and the looping
				// sound 44 begins.
				if( 1f < m_fCheckTime )
				{
					m_aniMove.play = true;
					m_fCheckTime = 0f;
					m_eState = E_State.Play;

					PFSoundMgr.Inst.Play("1");
					PFSoundMgr.Inst.Play("44", 0f, true);
				}
				break;

			case E_State.Play:
				m_fCheckTime += Time.deltaTime;
				// Hides the last tapped cup's effect 0.8 seconds after the tap, because
				// OnClickItem resets m_fCheckTime.
				if( 0.8f < m_fCheckTime )
				{
					if( m_sprEffect[ m_nTouchSel ].gameObject.activeSelf )
					{
						m_sprEffect[ m_nTouchSel ].gameObject.SetActive( false );
					}
				}

				m_fAnswerTime -= Time.deltaTime;
				// Running out of answer time counts as a failure.
				if( 0f > m_fAnswerTime )
				{
					m_labelTime.text = "Time Over!";
					_SetResult( false, m_nSel );
				}
				else
				{
					m_labelTime.text = string.Format("{0:F1}", m_fAnswerTime);
				}
				break;
			}
		}//end if m_IsPlay
	}

	void Awake()
	{
		transform.position = EVDAZOMath.GetPosition2Camera( 800f, 480f, transform.position, PFConfig.m_fSrcCameraWidth );
		uiShow.startposz = transform.localPosition.y;
		uiShow.endposz = transform.localPosition.y-280f;
	}

	void OnEnable()
	{
		if( QUADELORMgr.Inst.load ) return;

		if( m_IsScreenEffect )
		{
			PFUIDataMgr.dlgScreenEffect.Add(gameObject);

			PFDlgMainUI.ShowWindowUI( false, false, true );
			PFMgr.Inst.m_Option.PlayTimer( false );
		}

		// Sets up the grid move once; its source and destination y are both shifted down by the
		// dialog's local y.
		if( null == m_aniMove.go )
		{
			m_aniMove.go = m_gridCup.gameObject;
			m_aniMove.SetData( 10 );
			Vector3 vTemp = m_aniMove.dstpos;
			vTemp.y -= transform.localPosition.y;
			m_aniMove.dstpos = vTemp;
			vTemp = m_aniMove.srcpos;
			vTemp.y -= transform.localPosition.y;
			m_aniMove.srcpos = vTemp;
		}
	}

	void OnDisable()
	{
		if( false == QUADELORMgr.IsValid() ) return;
		if( QUADELORMgr.Inst.load ) return;

		if( m_IsScreenEffect )
		{
			PFDlgMainUI.ShowWindowUI( true, false, true );
			PFMgr.Inst.m_Option.PlayTimer( true );
		}
	}

	public void ShowWindow(bool IsShow)
	{
		uiShow.show = IsShow;
		if( false == IsShow )
		{
			m_IsPlay = false;
		}
	}


	public void OnClickItem(GameObject go)
	{
		// Taps are ignored once the sequence is complete, outside play, or before the Play phase.
		if( m_nSel >= m_listAnswer.Count ) return;
		if( false == m_IsPlay ) return;
		if( m_eState != E_State.Play ) return;

		// The tapped button's GameObject name is its cup index, so a button named 3 is cup 3.
		int nSel = SIXCommon.TryToParserInt(go.name);
		PFSoundMgr.Inst.Play((55+nSel).ToString());
		// A correct tap advances the sequence and replays that cup's visuals, leaving only the
		// tapped cup's effect visible.
		if( m_listAnswer[m_nSel] == nSel )
		{
			m_nSel++;

			m_imageOverlap[nSel].gameObject.SetActive(true);
			m_imageCup[nSel].gameObject.SetActive(false);

			m_sprCupAni[nSel].selFrame = 0;
			m_sprCupAni[nSel].gameObject.SetActive( true );
			for( int i = 0; i < m_sprEffect.Length; i++ )
			{
				if( i == nSel )
				{
					m_sprEffect[i].selFrame = 0;
					m_sprEffect[i].gameObject.SetActive( true );
				}
				else
				{
					if( m_sprEffect[i].gameObject.activeSelf )
					{	
						m_sprEffect[i].gameObject.SetActive( false );
					}
				}
			}
			
			m_nTouchSel = nSel;
			m_fCheckTime = 0f;

			if( m_nSel == m_listAnswer.Count )
			{
				_SetResult( true, 5 );
			}
		}
		else
		{
			// Any wrong tap ends the game at once as a failure.
			_SetResult( false, m_nSel );		
		}
	}

	public void SetAnswer( int nCount )
	{
		m_listAnswer.Clear();

		for( int i = 0; i < nCount; i++ )
		{
			// Each answer is a cup index from 0 to 4 and may repeat; the int overload excludes 5.
			m_listAnswer.Add( (int)Random.Range( 0, 5 ) );
		}
	}
	public void Init( int nLv )
	{
		// State is reset only when the level's data exists.
		if( PFXmlMgr.Inst.m_xmlMGMemory.GetData( nLv, out m_stXml ) )
		{
			m_Lv = nLv;
			m_nSel = 0;
			m_eState = E_State.Answer;
			m_fCheckTime = 0f;
			m_fAnswerTime = m_stXml.fTime;
			m_IsGetResult = false;			

			SetAnswer( m_stXml.nAnswerCount );
			
			m_labelTime.text = m_fAnswerTime.ToString();
			for( int i = 0; i < m_imageOverlap.Length; i++)
			{
				m_imageOverlap[i].gameObject.SetActive(false);
			}
			for( int i = 0; i < m_sprEffect.Length; i++ )
			{
				m_sprEffect[i].selFrame = 0;
				m_sprEffect[i].gameObject.SetActive(false);
			}
			for( int i = 0; i < m_sprCupAni.Length; i++ )
			{
				m_sprCupAni[i].selFrame = 0;
				m_sprCupAni[i].gameObject.SetActive(false);
			}
			for( int i = 0; i < m_imageCup.Length; i++ )
			{
				m_imageCup[i].gameObject.SetActive( true );
			}
		}
	}
	
	/// <summary>
	/// Stops play and sound 44, sets the reward only on success, and records the result for the
	/// Memory game either way.
	/// </summary>
	void _SetResult( bool IsSuccess, int nSuccessCount )
	{
		m_IsPlay = false;

		PFSoundMgr.Inst.Stop("44");
		if( IsSuccess )
		{
			PFMgr.Inst.m_MiniGame.SetReward( m_stXml.vcMoney, m_stXml.vcAP, m_stXml.vcSocial, m_stXml.vcCash, m_stXml.vcRateMoney, m_stXml.vcRateAP, m_stXml.vcRateSocial, m_stXml.vcRateCash );
		}

		PFMgr.Inst.m_MiniGame.SetResult( E_MiniGame.Memory, IsSuccess );
		m_IsGetResult = IsSuccess;
	}
}
