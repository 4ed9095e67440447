/*
 * Runs a tapping mini-game in which each press adds 12 to a gauge that drains by one about every
 * 0.05 seconds, with goal markers along it. Init loads level data, shows one marker per goal and
 * places them. Update drains the gauge, refreshes the markers through _CheckSuccess and counts the
 * clock down, and OnPressGame fills the gauge and steps the character's animation. Filling the
 * gauge wins at once; otherwise the game is won at time out only if the gauge reaches the last
 * goal.
 */
using UnityEngine;
using System.Collections.Generic;

#region PFDlgMiniGameTouch
[AddComponentMenu("PizzaHolic/MiniGame/DlgMiniGameTouch")]
public class PFDlgMiniGameTouch : MonoBehaviour
{
	public QUADELORProgressBar	m_progressGage;
	public QUADELORImage		m_imageObject;
	public QUADELORImage[]		m_imageGoal;
	public QUADELORSprite		m_sprNPC;
	public QUADELORLabel		m_labelTime;

	private float			m_fTime;					// 남은시간.
	private float			m_fDecTime;					// 다음 값을 뺄떄까지 필요한 시간
	private QUADELORShow		m_uiShow;
	private S_MGCrazyHit	m_stXml;
	private int				m_nSuccessSel;
	private int				m_nLv;
	private bool			m_IsPlay;
	private bool			m_IsGetResult;
	private bool			m_IsScreenEffect;

	List<int>				m_listGoal = new List<int>();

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

	void Start()
	{
	}

	void Update()
	{
		if(m_IsPlay)
		{
			// 20 지속적으로 제거
			m_fDecTime += Time.deltaTime;
			// The delay resets only when a step is taken, so at zero it keeps building and the
			// next filled gauge drains on the following frame.
			if(0.05f < m_fDecTime)
			{
				if(0 != m_progressGage.min)
				{
					m_progressGage.min--;
					m_fDecTime = 0;
				}
			}

			// 성공처리
			_CheckSuccess();

			// 게임시간 감소
			m_fTime -= Time.deltaTime;
			if(m_fTime < 0)
			{
				m_labelTime.text = "Time Over!";
				m_IsPlay = false;
				PFSoundMgr.Inst.Stop("44");
				// Needs the gauge at or above the last configured goal, nGoal[nGoalCount - 1].
				_SetResult(m_progressGage.min >= m_stXml.nGoal[m_stXml.nGoalCount - 1]);
			}
			else
				m_labelTime.text = string.Format("{0:F1}", m_fTime);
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

	public void OnPressGame(GameObject go)
	{
		if(m_IsPlay)
		{
			if(m_nSuccessSel < m_listGoal.Count)
			{
				// 멀티터치 방지
				if(1 < Input.touchCount)
				{
					// Presses made while more than one finger is down are ignored.
					return;
				}

				// A nearly full gauge wins at once and gives the last marker its reached sprite;
				// any other press moves the character one frame on, wrapping to the motion's first
				// frame after its last.
				m_progressGage.min += 12;

				// 골 성공
				if(0.999f <= m_progressGage.pos)
				{
					// 클리어 이미지 바꾸기
					m_imageGoal[m_imageGoal.Length - 1].spriteName = "CrazyHitGoal" + m_imageGoal.Length.ToString();
					m_imageGoal[m_imageGoal.Length - 1].MakePixelPerfect();

					m_progressGage.pos = 0.999f;
					m_IsPlay = false;
					PFSoundMgr.Inst.Stop("44");
					_SetResult(true);
				}
				// 애니메이션 처리
				else
				{
					if(m_sprNPC.selFrame + 1 > m_sprNPC.motions[m_sprNPC.selMotion].endFrame)
					{
						m_sprNPC.selFrame = m_sprNPC.motions[m_sprNPC.selMotion].beginFrame;
					}
					else
					{
						m_sprNPC.selFrame = m_sprNPC.selFrame + 1;
					}
				}
			}
		}
	}

	void _SetGoalPos()
	{
		// 골 표시.
		Vector3 pos = m_progressGage.transform.localPosition;
		float fOffsetPixel = m_progressGage.transform.localScale.x;
		for(int i = 0; i < m_imageGoal.Length; ++i)
		{
			if(m_listGoal.Count > i)
			{
				Vector3 p = m_imageGoal[i].transform.localPosition;
				// Scale 400, max 200 and goal 50 put the marker 100 units from the gauge's x; the
				// gauge max must already be set, as Init does.
				p.x = pos.x + ((fOffsetPixel * m_listGoal[i]) / m_progressGage.max);
				m_imageGoal[i].transform.localPosition = p;
			}
		}
	}

	public void Init(int nLv)
	{
		if(PFXmlMgr.Inst.m_xmlMGCrazyHit.GetData(nLv, out m_stXml))
		{
			m_nLv = nLv;
			m_IsPlay = false;
			m_progressGage.min = 0;
			m_nSuccessSel = 0;
			m_IsGetResult = false;

			// 민머리 초기화
			m_sprNPC.selDir = 1;
			m_sprNPC.selFrame = m_sprNPC.motions[m_sprNPC.selMotion].beginFrame;
			m_sprNPC.lockanimation = false;

			// UI
			m_listGoal.Clear();
			// Only the first nGoalCount markers are shown and listed, and every marker is reset to
			// its "-01" sprite.
			for(int i = 0; i < m_imageGoal.Length; ++i)
			{
				bool IsShow = false;
				if(m_stXml.nGoalCount > i)
				{
					IsShow = true;
					m_listGoal.Add(m_stXml.nGoal[i]);
				}

				m_imageGoal[i].spriteName = "CrazyHitGoal" + (i + 1).ToString() + "-01";
				m_imageGoal[i].MakePixelPerfect();
				m_imageGoal[i].gameObject.SetActive(IsShow);
			}

			m_fTime = m_stXml.fTime;
			m_progressGage.max = m_stXml.nMaxGoal;

			// 타이머
			m_labelTime.text = m_fTime.ToString();

			_SetGoalPos();
		}
	}

	void _CheckSuccess()
	{
		// Goals are checked in order: each passed goal gets its plain sprite and, the first time
		// it changes, a sound picked by its index. The first goal not yet passed gets the "-01"
		// sprite and sets m_nSuccessSel to its index minus one, and later goals are left as they
		// were.
		for(int i = 0; i < m_listGoal.Count; ++i)
		{
			string szGoal = "CrazyHitGoal" + (i + 1).ToString() + "-01";
			if(m_progressGage.min > m_listGoal[i])
			{
				szGoal = "CrazyHitGoal" + (i + 1).ToString();
				if(m_imageGoal[i].spriteName != szGoal)
				{
					PFSoundMgr.Inst.Play((47 + i).ToString());
				}
				m_imageGoal[i].spriteName = szGoal;
				m_imageGoal[i].MakePixelPerfect();
			}
			else
			{
				m_imageGoal[i].spriteName = szGoal;
				m_imageGoal[i].MakePixelPerfect();
				m_nSuccessSel = i - 1;
				break;
			}
		}
	}

	void _SetResult(bool IsSuccess)
	{
		if(IsSuccess)
		{
			PFMgr.Inst.m_MiniGame.SetReward(m_stXml.vcMoney, m_stXml.vcAP, m_stXml.vcSocial, m_stXml.vcCash, m_stXml.vcRateMoney, m_stXml.vcRateAP, m_stXml.vcRateSocial, m_stXml.vcRateCash);
		}
		PFMgr.Inst.m_MiniGame.SetResult(E_MiniGame.CrazyHit, IsSuccess);

		m_IsGetResult = IsSuccess;
	}
}
#endregion
