/*
 * Runs a timed slicing mini-game: a bar's width swings between 50 and 500 units, and the player
 * taps to stop its right edge over a goal placed at random. Init loads the level's settings and
 * resets state. FixedUpdate moves the bar while m_IsPlay is set, Update counts the clock down and
 * plays the two-second failure animation, and OnClickSlice scores the tap. Every outcome ends in
 * _SetResult, which reports to the shared mini-game manager and stores the value behind the result
 * property.
 */
using UnityEngine;

#region PFDlgMiniGameSlice

[AddComponentMenu("PizzaHolic/MiniGame/DlgMiniGameSlice")]
public class PFDlgMiniGameSlice : MonoBehaviour
{
	public QUADELORSprite		m_imageLeft;
	public QUADELORSprite		m_imageRight;
	public QUADELORImage		m_imageTarget;
	public QUADELORImage		m_imageGoal;
	public QUADELORLabel		m_labelTime;
	public QUADELORImage		m_imageFly;
	public QUADELORImage		m_imageBig;
	public QUADELORImage		m_imageBigText;

	private float			m_fTime;
	/// <summary>
	/// Seconds spent in the failure animation; after 2 seconds Update reports the failure.
	/// </summary>
	private float			m_fFailTime;
	private float			m_fSpeed;
	private bool			m_IsPlay;
	private int				m_nCompleteRate;
	private int				m_Lv;

	private QUADELORAniObjectMove	aniMove;
	private QUADELORAniObjectScale	aniScale;

	/// <summary>
	/// Rate of width change per step; each fixed step it moves by m_fSpeed in the direction set by
	/// m_IsReverse.
	/// </summary>
	private float			m_fAcc;
	private QUADELORShow		m_uiShow;

	private S_MGDough		m_stXml;

	private float			m_fMaxScale;
	private float			m_fMinScale;
	private bool			m_IsReverse;
	private bool			m_IsFailed;
	private bool			m_IsGetResult;
	private bool			m_IsScreenEffect;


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
			return m_Lv;
		}
		set
		{
			m_Lv = value;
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
		// Converts the position from an 800 by 480 layout to the current camera first, because the
		// show heights below are read from the converted position; the hidden position is 280
		// units lower.
		transform.position = EVDAZOMath.GetPosition2Camera(800f, 480f, transform.position, PFConfig.m_fSrcCameraWidth);

		uiShow.startposz = transform.localPosition.y;
		uiShow.endposz = transform.localPosition.y - 280f;

		// These bounds clamp the bar width in FixedUpdate and in the failure shrink, and they
		// bound the goal range in Init.
		m_fMinScale = 50;
		m_fMaxScale = 500;
	}

	void OnEnable()
	{
		// Skipped while the manager is loading; otherwise a screen-effect dialog hides the main
		// window UI and pauses the option timer, and OnDisable undoes both.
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
		m_imageFly.gameObject.SetActive(false);
		m_imageBig.gameObject.SetActive(false);
		m_imageBigText.gameObject.SetActive(false);
		if(!IsShow)
		{
			m_IsPlay = false;
		}
	}

	void Update()
	{
		if(m_IsPlay)
		{
			// 게임시간 감소
			m_fTime -= Time.deltaTime;
			// A time out reports failure at once, without the failure animation.
			if(m_fTime < 0)
			{
				m_labelTime.text = "TimeOver!";
				m_IsPlay = false;
				PFSoundMgr.Inst.Stop("44");
				_SetResult(false);
			}
			else
				m_labelTime.text = string.Format("{0:F1}", m_fTime);
		}
		else if(m_IsFailed)
		{
			m_fFailTime += Time.deltaTime;
			// For two seconds the bar shrinks toward the minimum at |m_fAcc| units per second
			// while the flying piece moves right at 800 units per second; then the failure is
			// reported once and the flag is cleared.
			if(m_fFailTime < 2.0f)
			{
				// 실패구현...
				Vector3 scale = m_imageTarget.transform.localScale;
				scale.x -= (m_fAcc < 0.0f ? -m_fAcc : m_fAcc) * Time.deltaTime;
				if(m_fMinScale > scale.x)
				{
					scale.x = m_fMinScale;
				}
				m_imageTarget.transform.localScale = scale;

				Vector3 pos = m_imageFly.transform.localPosition;
				pos.x += 800 * Time.deltaTime;
				m_imageFly.transform.localPosition = pos;
			}
			else
			{
				_SetResult(false);
				m_IsFailed = false;
			}
		}
	}

	void FixedUpdate()
	{
		// 스케일 조절
		if(m_IsPlay)
		{
			// With m_fAcc 10, m_fSpeed 1 and a 0.02 s step, m_fAcc becomes 11 and the width grows
			// by 11 × 0.14 = 1.54; hitting either bound clamps the width and flips the direction.
			m_fAcc += (!m_IsReverse) ? m_fSpeed : -m_fSpeed;
			Vector3 scale = m_imageTarget.transform.localScale;
			scale.x += ((!m_IsReverse) ? m_fAcc : -m_fAcc) * (Time.deltaTime * 7.0f);

			if(m_fMinScale > scale.x)
			{
				scale.x = m_fMinScale;
				m_IsReverse = !m_IsReverse;
			}
			if(m_fMaxScale < scale.x)
			{
				scale.x = m_fMaxScale;
				m_IsReverse = !m_IsReverse;
			}
			m_imageTarget.transform.localScale = scale;

			// Keeps the right piece at the bar's end, so its rect is what OnClickSlice compares
			// with the goal.
			Vector3 pos = m_imageRight.transform.localPosition;
			pos.x = m_imageTarget.transform.localPosition.x + m_imageTarget.transform.localScale.x;
			m_imageRight.transform.localPosition = pos;
		}
	}

	public void OnClickSlice(GameObject go)
	{
		if(false == m_IsPlay)
		{
			return;
		}
		Rect rtRight = m_imageRight.rect;
		Rect rtGoal = m_imageGoal.rect;

		string szSound = "54";
		// A gap of 10 on a goal 40 wide scores 75, which fails against a required rate of 80; a
		// gap of at least the goal width fails outright.
		float fDist = Mathf.Abs(rtGoal.x - rtRight.x);
		if(fDist < rtGoal.width)
		{
			float fRate = 100 - (fDist / rtGoal.width * 100);
			if (fRate < m_nCompleteRate)
			{
				m_IsFailed = true;
			}
			else
			{
				szSound = "53";
				// Success is reported at once; a failure is reported by Update only after its
				// animation.
				_SetResult(true);
			}
		}
		else
		{
			m_IsFailed = true;
		}

		// 실패처리 
		if(m_IsFailed)
		{
			// Resets both effects so a repeated failure replays them from the start; the flying
			// copy replaces the right piece at the same spot.
			aniScale.reset = true;
			aniMove.reset = true;
			m_imageFly.transform.localPosition = m_imageRight.transform.localPosition;
			m_imageRight.gameObject.SetActive(false);
			m_imageFly.gameObject.SetActive(true);
			m_imageBig.gameObject.SetActive(true);
			m_imageBigText.gameObject.SetActive(true);
			aniMove.play = true;
			aniScale.play = true;
		}
		m_IsPlay = false;

		PFSoundMgr.Inst.Stop("44");
		PFSoundMgr.Inst.Play(szSound);
	}

	public void Init(int nLv)
	{
		if(PFXmlMgr.Inst.m_xmlMGDougt.GetData(nLv, out m_stXml))
		{
			m_Lv = nLv;
			m_fFailTime = 0;
			m_IsReverse = false;
			m_IsFailed = false;

			m_fTime = m_stXml.fTime;
			m_fAcc = m_stXml.fAcc;
			m_fSpeed = m_stXml.fSpeed;
			m_nCompleteRate = m_stXml.nComplete;
			m_IsGetResult = false;

			// 파라메터 세팅
			m_imageTarget.MakePixelPerfect();

			// 타이머
			m_labelTime.text = m_fTime.ToString();

			// Right 위치 조절
			m_imageRight.gameObject.SetActive(true);
			Vector3 rightpos = m_imageRight.transform.localPosition;
			rightpos.x = -220;
			m_imageRight.transform.localPosition = rightpos;

			// 골
			Vector3 goalpos = m_imageGoal.transform.localPosition;
			// Picks a goal x between the right piece's end plus the minimum width and the farthest
			// bar end minus the goal width.
			goalpos.x = Random.Range(rightpos.x + m_imageRight.transform.localScale.x + m_fMinScale, m_imageTarget.transform.localPosition.x + m_fMaxScale - m_imageGoal.transform.localScale.x);
			m_imageGoal.transform.localPosition = goalpos;

			// 실패시 나타나는 이펙트관련.
			if (null == aniMove)
			{
				// Fetched and set up only once, then cached; the big image jitters 5 units
				// sideways in a loop, and the text grows once from zero to its designed scale.
				aniMove = m_imageBig.gameObject.GetComponent<QUADELORAniObjectMove>();
				aniMove.go = m_imageBig.gameObject;
				aniMove.srcpos = m_imageBig.gameObject.transform.localPosition;
				aniMove.dstpos = new Vector3(aniMove.srcpos.x + 5, aniMove.srcpos.y, 0); 
				aniMove.speed = 20;
				aniMove.loop = true;
			}

			if(null == aniScale)
			{
				aniScale = m_imageBigText.gameObject.GetComponent<QUADELORAniObjectScale>();
				aniScale.go = m_imageBigText.gameObject;
				aniScale.srcScale = Vector3.zero;
				aniScale.dstScale = m_imageBigText.gameObject.transform.localScale;
				m_imageBigText.gameObject.transform.localScale = aniScale.srcScale;
				aniScale.speed = 2;
				aniScale.count = 1;
			}
		}
	}

	void _SetResult(bool IsSuccess)
	{
		if(IsSuccess)
		{
			PFMgr.Inst.m_MiniGame.SetReward(m_stXml.vcMoney, m_stXml.vcAP, m_stXml.vcSocial, m_stXml.vcCash, m_stXml.vcRateMoney, m_stXml.vcRateAP, m_stXml.vcRateSocial, m_stXml.vcRateCash);
		}
		PFMgr.Inst.m_MiniGame.SetResult(E_MiniGame.Dough, IsSuccess);

		m_IsGetResult = IsSuccess;
	}
}
#endregion
