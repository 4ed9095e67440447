/*
 * Runs a timing mini-game in which a progress bar fills in 100 steps and the player has a limited
 * number of lever presses to fire while the bar is inside each answer window, placed at random.
 * Init loads level data, sets the bar to 100 steps and calls SetAnswer to build the windows and
 * flags. Update advances the bar and the current window index m_nSel, and OnClickFire scores
 * presses against that window. When the bar is full, _SetResult reports success only if enough
 * windows were hit.
 */
using UnityEngine;
using System.Collections.Generic;

#region PFDlgMiniGameTiming
[AddComponentMenu("PizzaHolic/MiniGame/DlgMiniGameTiming")]
public class PFDlgMiniGameTiming : MonoBehaviour
{
	public QUADELORSprite[]	m_sprFire;
	public QUADELORImage[]		m_imageTarget;
	public QUADELORImage[]		m_imageFlag;
	public QUADELORImage		m_imageLever;
	public QUADELORLabel		m_labelSuccess;
	public QUADELORProgressBar	m_progress;

	private QUADELORShow		m_uiShow;
	private S_MGGasStove	m_stXml;
	/// <summary>
	/// Index of the window that presses are checked against; Update moves it on once the bar passes
	/// that window's end.
	/// </summary>
	private int				m_nSel;
	private float			m_fTime;
	private float			m_fMaxTime;
	private int				m_nLv;
	private int				m_nSuccessCount;
	private int				m_nTouchCount;
	private bool			m_IsPlay;
	private bool			m_IsGetResult;
	private bool			m_IsScreenEffect;

	public struct S_Answer
	{
		public int	nAnswer;
		public int	nRange;
	}
	List<S_Answer> m_listAnswer = new List<S_Answer>();


	public QUADELORShow uiShow
	{
		get
		{
			if(null == m_uiShow)
			{
				m_uiShow = GetComponent<QUADELORShow>();
			}
			return m_uiShow;
		}
	}
	public int lv
	{
		get
		{
			return m_nLv;
		}
		set
		{
			m_nLv = value;
		}
	}
	public bool play
	{
		get
		{
			return m_IsPlay;
		}
		set
		{
			m_IsPlay = value;
		}
	}
	public bool result
	{
		get
		{
			return m_IsGetResult;
		}
		set
		{
			m_IsGetResult = value;
		}
	}
	public bool screeneffect
	{
		get
		{
			return m_IsScreenEffect;
		}
		set
		{
			m_IsScreenEffect = value;
		}
	}

	void Awake()
	{
		transform.position = EVDAZOMath.GetPosition2Camera(800f, 480f, transform.position, PFConfig.m_fSrcCameraWidth);

		uiShow.startposz = transform.localPosition.y;
		uiShow.endposz = transform.localPosition.y - 280f;
	}
	void OnEnable()
	{
		if(QUADELORMgr.Inst.load)
		{
			return;
		}

		if(m_IsScreenEffect)
		{
			PFUIDataMgr.dlgScreenEffect.Add(gameObject);
			PFDlgMainUI.ShowWindowUI(false, false, true);
			PFMgr.Inst.m_Option.PlayTimer(false);
		}
	}

	void OnDisable()
	{
		if(false == QUADELORMgr.IsValid())
		{
			return;
		}

		if(QUADELORMgr.Inst.load)
		{
			return;
		}

		if(m_IsScreenEffect)
		{
			PFDlgMainUI.ShowWindowUI(true, false, true);
			PFMgr.Inst.m_Option.PlayTimer(true);
		}
	}

	public void ShowWindow(bool IsShow)
	{
		uiShow.show = IsShow;
		if(!IsShow)
		{
			m_IsPlay = false;
		}
	}

	void Update()
	{
		if(m_IsPlay)
		{
			m_fTime += m_stXml.fSpeed * Time.deltaTime;
			// With fTime 5 and fSpeed 1, a step comes every 0.05 s, so the bar fills in about 5 s.
			if(m_fTime >= (m_fMaxTime / 100.0f))
			{
				m_fTime = 0;
				++m_progress.min;

				// 게임끝처리
				if(0.999f <= m_progress.pos)
				{
					m_progress.pos = 0.999f;
					m_IsPlay = false;
					PFSoundMgr.Inst.Stop("44");
					// Success needs at least nAnswerCount windows hit.
					_SetResult(m_stXml.nAnswerCount <= m_nSuccessCount);
				}

				// 다음 정답으로 이동
				if(m_nSel < m_listAnswer.Count)
				{
					if(m_progress.min > (m_listAnswer[m_nSel].nAnswer + m_listAnswer[m_nSel].nRange))
					{
						m_nSel++;
					}
				}
			}
		}
	}

	public void OnClickFire(GameObject go)
	{
		if (!m_IsPlay)
			return;

		if (0 >= m_nTouchCount)
			return;

		// A press is used up even if it misses, and the lever turns 60 degrees per press used:
		// with 4 presses left it sits at -60.
		PFSoundMgr.Inst.Play("45");

		// 점화버튼 체크
		--m_nTouchCount;

		// 레버 돌림
		m_imageLever.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -(5 - m_nTouchCount) * 60));

		// 정답체크
		float fProgress = m_progress.max * m_progress.pos;
		// A press counts only when max × pos lies within [nAnswer, nAnswer + nRange] of the
		// current window; each window counts once, because its fire sprite, indexed by m_nSel, is
		// switched on when hit.
		if(m_nSel < m_listAnswer.Count)
		{
			if(m_listAnswer[m_nSel].nAnswer <= fProgress)
			{
				if(fProgress <= (m_listAnswer[m_nSel].nAnswer + m_listAnswer[m_nSel].nRange))
				{
					if(false == m_sprFire[m_nSel].gameObject.activeSelf)
					{
						PFSoundMgr.Inst.Play("46");
						m_sprFire[m_nSel].gameObject.SetActive(true);
						m_nSuccessCount++;
					}
				}
			}

			m_labelSuccess.text = m_nSuccessCount.ToString() + " / " + m_stXml.nAnswerCount;

			// 실패
			if(false == m_IsPlay && 0 >= m_nTouchCount)
			{
				m_IsPlay = false;
				PFSoundMgr.Inst.Stop("44");
			}
		}
	}

	public void SetAnswer(int nCount)
	{
		m_listAnswer.Clear();
		// Each window sits in its own equal share of the bar: with max 100 and 3 answers, the
		// shares end at 33, 66 and 99; the first answer is drawn from [5, 33), and each later one
		// starts 3 past the previous share's end.
		int nStart = 5;
		// 용량은 100이며, 정답은 5부 터 시작하도록함.
		for(int i = 0; i < nCount; ++i)
		{
			S_Answer stAnswer = new S_Answer();
			int nRange = m_progress.max / nCount * (i + 1);
			stAnswer.nAnswer = Random.Range(nStart, nRange);
			// Gives a width of 3 to 5, since the integer Random.Range excludes its upper bound.
			stAnswer.nRange = Random.Range(3, 6);

			// Stops early, leaving fewer windows than asked for, if an answer reaches the end of
			// the bar.
			if(stAnswer.nAnswer >= m_progress.max)
			{
				break;
			}

			// 마지막 플래그 예외처리
			if(nRange < (stAnswer.nAnswer + stAnswer.nRange))
			{
				// Shifts a window back so it ends on its share's end: answer 31 with width 4
				// passes 33, so it moves to 29.
				stAnswer.nAnswer -= (stAnswer.nAnswer + stAnswer.nRange) - nRange;
			}

			if((stAnswer.nAnswer + stAnswer.nRange) > m_progress.max)
			{
				stAnswer.nRange += m_progress.max - stAnswer.nAnswer + stAnswer.nRange;
			}

			m_listAnswer.Add(stAnswer);

			// 다음 시작부터는 현재위치보다 3보다큰 값부터 랜덤
			nStart = nRange + 3;
		}

		// 플래그 위치, fOffsetPixel : 프로그레스바 전체 픽셀수
		Vector3 pos = m_progress.transform.localPosition;
		float fOffsetPixel = m_progress.transform.localScale.x;
		// Indexes five flags and five targets, so both arrays need at least five entries; unused
		// ones are hidden.
		for(int i = 0; i < 5; ++i)
		{
			if (i < nCount && i < m_listAnswer.Count)
			{
				m_imageFlag[i].MakePixelPerfect();
				
				Vector3 p = m_imageFlag[i].transform.localPosition;
				Vector3 s = m_imageFlag[i].transform.localScale;

				// Places the flag along a bar centred on its x: with scale 400 and answer 25, the
				// flag sits 100 left of centre, and its width is scaled by the window width.
				p.x = pos.x + ((fOffsetPixel * m_listAnswer[i].nAnswer) / m_progress.max) - (fOffsetPixel / 2.0f);
				s.x *= m_listAnswer[i].nRange;

				m_imageFlag[i].transform.localPosition = p;
				m_imageFlag[i].transform.localScale = s;

				m_imageFlag[i].gameObject.SetActive(true);
				m_imageTarget[i].gameObject.SetActive(true);
			}
			else
			{
				m_imageTarget[i].gameObject.SetActive(false);
				m_imageFlag[i].gameObject.SetActive(false);
			}
		}
		m_labelSuccess.text = 0 + " / " + nCount.ToString();
	}

	public void Init(int nLv)
	{
		if(PFXmlMgr.Inst.m_xmlMGGasStove.GetData(nLv, out m_stXml))
		{
			m_nLv = nLv;
			m_fTime = 0;
			// max must be set before SetAnswer, which divides the bar by it.
			m_progress.max = 100;
			m_progress.min = 0;
			m_nSuccessCount = 0;
			m_nSel = 0;
			m_fMaxTime = m_stXml.fTime;
			m_nTouchCount = m_stXml.nTouchCount;
			m_IsGetResult = true;
			
			SetAnswer(m_stXml.nAnswerCount);
			// 레버 이미지 초기화
			m_imageLever.transform.localRotation = Quaternion.Euler(Vector3.zero);

			// 점화이미지 초기화
			for (int i = 0; i < m_sprFire.Length; ++i)
			{
				m_sprFire[i].gameObject.SetActive(false);
			}
		}
	}

	void _SetResult(bool IsSuccess)
	{
		if(IsSuccess)
		{
			PFMgr.Inst.m_MiniGame.SetReward(m_stXml.vcMoney, m_stXml.vcAP, m_stXml.vcSocial, m_stXml.vcCash, m_stXml.vcRateMoney, m_stXml.vcRateAP, m_stXml.vcRateSocial, m_stXml.vcRateCash);
		}
		PFMgr.Inst.m_MiniGame.SetResult(E_MiniGame.GasStove, IsSuccess);

		m_IsGetResult = IsSuccess;
	}
}
#endregion
