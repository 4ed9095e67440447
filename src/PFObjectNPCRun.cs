/*
 * Runs a chef-looking NPC along the same three waypoints as the walking townsfolk, without ever
 * stopping. Each accepted click calls UpdateMoney with 10 and adds 10 to a running total. When the
 * runner passes the last waypoint, that total is reported through UpdateMoney and PFWebSendChar
 * and then reset. The runner is hidden afterwards.
 */
using UnityEngine;

public class PFObjectNPCRun : PFObjectNPC
{
	public enum E_PEOPLE
	{
		People,
		RunPeople,
		Total,
	}

	/// <summary>
	/// Index of the waypoint being run toward; 3 means the run is over.
	/// </summary>
	private int							m_nSelTargt = 0;
	/// <summary>
	/// Time since the last accepted click, used to drop clicks that come within 0.2 seconds.
	/// </summary>
	private float						m_fTouchTime = 0f;
	private SIXValueCrypt				m_vcMoney = null;
	private bool						m_IsRandom = false;
	private bool						m_IsTouch = false;
	private Vector3[]					m_vPath = new Vector3[3];
	private Vector3						m_vLocal = Vector3.zero;
	static public int					m_nTradeCount = Random.Range(0, 1000);

	public bool random { set { m_IsRandom = value; } }
	/// <summary>
	/// Both accessors create the SIXValueCrypt holder with 0 on first use, so nMoney reads 0 before
	/// any click.
	/// </summary>
	public int nMoney 
	{ 
		get
		{
			if(null == m_vcMoney)
			{
				m_vcMoney = new SIXValueCrypt(0);
			}
			return m_vcMoney.value;
		}
		set 
		{
			if(null == m_vcMoney)
			{
				m_vcMoney = new SIXValueCrypt(0);
			}
			m_vcMoney.value = value;
		}
	}
	public EVDAZOLayerSpriteRenderer objSprite
	{
		get
		{
			if(null == m_objSprite)
			{
				m_objSprite = GetComponent<EVDAZOLayerSpriteRenderer>();
				m_objSprite.collision = true;
				gameObject.layer = LayerMask.NameToLayer("People");
				gameObject.transform.parent = EVDAZOMap.Inst.listBGPanel[1].cachedTransform;
			}
			return m_objSprite;
		}
	}
	
	public void Init()
	{
		int nRandom = Random.Range(0, 100);
		if( 50 < nRandom )
		{
			for(int i = 0; i < m_vPath.Length; i++) m_vPath[i] = PFConfig.m_vPeoplePath[i];
		}
		else
		{
			for(int i = 0; i < m_vPath.Length; i++) m_vPath[i] = PFConfig.m_vPeoplePath[m_vPath.Length - 1 - i];
		}

			string[] listReplaceBackup = new string[objSprite.replace.Length];
			// Integer ranges give genders 1..6 and grades 0..4; the replace array is freshly
			// allocated rather than copied from the sprite.
			E_NPC_GENDER gender = (E_NPC_GENDER)Random.Range(1, 7);
			E_NPC_GRADE grade = (E_NPC_GRADE)Random.Range(0, 5);
			objSprite.ResetReplace();
			PFMgr.Inst.m_NPC.GetChefReplaceType(ref listReplaceBackup, gender, grade);			
			objSprite.replaceType = listReplaceBackup;
		
		child = false;
		objSprite.depth = 1;
		
		// No sideways offset, so every runner follows the exact path line.
		m_vLocal.x = 0;
		m_vLocal.y = 0f;

		objSprite.selMotion = 8;
		// The step factor is six times the walking guest's factor of 1.
		m_fTimeAcc = 6f;
		
		objSprite.cachedTransform.position = m_vPath[0] + m_vLocal;
		m_nSelTargt = 1;
		nMoney = 0;
		// A touch label is shown on the emoticon to invite clicks.
		emoticon.iconUI = "TutorialTouchLabel";
	}
	
	public override void Start()
	{
		Init();
		if(m_IsRandom)
		{
			_InitRandomPos();
		}
	}
	
	void Update()
	{
		if(m_IsTouch)
		{
			// Unscaled deltaTime is used here, so the debounce ignores the game's time scale.
			m_fTouchTime += Time.deltaTime;
			if(0.2f <= m_fTouchTime)
			{
				m_fTouchTime = 0f;
				m_IsTouch = false;
			}
		}
		
			// Movement runs every frame, including while a touch is being debounced.
			Vector3 vPos = objSprite.cachedTransform.position - m_vLocal;
			Vector3 vDiff = m_vPath[m_nSelTargt] - vPos;
			float fMagnitude = vDiff.magnitude;
		float fDelta = Mathf.Min(m_fSpeed * Time.deltaTime * m_fTimeAcc * PFMgrOption.timeScale, fMagnitude);
			vPos += vDiff.normalized * fDelta;
			vPos.z = 0f;
			objSprite.cachedTransform.position = vPos + m_vLocal;
			if(1.0f > fMagnitude)
			{
				m_nSelTargt++;
				if(m_nSelTargt >= m_vPath.Length)
				{
				// Only runners that were clicked report money; nMoney is zeroed after reporting so
				// the amount isn't sent again.
				if(0 < nMoney)
				{
					PFMgr.Inst.m_User.UpdateMoney(nMoney, (EVDAZOLayerWidget)null, (GameObject)null, EVDAZOCamera.current);
					PFWebSendChar.UpdateMoney(PFMgr.Inst.m_User.money, PFMgr.Inst.m_User.cash, nMoney, 0, 0, 0);
					nMoney = 0;
					}
					gameObject.SetActive(false);
					if(null != m_objectEmoticon)
					{
						emoticon = null;
					}
				}
			}
			else
			{
				objSprite.selDirection = EVDAZOMath.GetDirection(objSprite.cachedTransform.position, m_vPath[m_nSelTargt] + m_vLocal);
			}
	}
	
	public override void OnClick()
	{
		if(false == PFData.IsValid())
		{
			return;
		}
		
		if(PFData.Inst.cameraFunctionality.gameObject.activeSelf)
		{
			return;
		}
		
		if(false == m_IsTouch)
		{
			// Three accepted clicks, for example, leave nMoney at 30, and that total is reported
			// when the run ends.
			PFMgr.Inst.m_User.UpdateMoney(10, objSprite, gameObject, EVDAZOCamera.current, false);
			nMoney += 10;
			m_IsTouch = true;
			m_fTouchTime = 0f;
		}
	}
	
	public void Resume(bool IsTrade)
	{
		if(IsTrade)
		{
			emoticon.iconMaterial = null;
			emoticon.icon = "Icon_Heart";
		}
		// Only the run motion is restored, since the runner has no wait state to clear.
		objSprite.selMotion = 8;
	}
	
	void _InitRandomPos()
	{
		Init();
		Vector3 vDiff, vPos;
		int nRandom = Random.Range(0, 100);
		if( 50 < nRandom )
		{
			vDiff = m_vPath[1] - m_vPath[0];
			vPos = m_vPath[0];
			m_nSelTargt = 1;
		}
		else
		{
			vDiff = m_vPath[2] - m_vPath[1];
			vPos = m_vPath[1];
			m_nSelTargt = 2;
		}
		float fDistance = vDiff.magnitude / 10f; 
		vPos += vDiff.normalized * (fDistance * Random.Range(0, 10));
		// This z is overwritten with 0 on the next Update.
		vPos.z = -0.1f;
		objSprite.cachedTransform.position = vPos + m_vLocal;
	}
}
