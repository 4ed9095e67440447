/*
 * Moves a townsperson sprite across three waypoints and lets the player stop it by clicking. Init
 * picks the path direction, the look, a small sideways offset and whether this walker carries a
 * trade material. LateUpdate then steps it toward the current waypoint and hides it after the last
 * one. A click starts a wait. A walker with no material resumes by itself after one second. A
 * walker with a material opens the trade popup and stays put until Resume is called.
 */
using UnityEngine;

public class PFObjectNPCPeople : PFObjectNPC
{
	public enum E_PEOPLE
	{
		People,
		RunPeople,
		Total
	}

	/// <summary>
	/// Index into m_vPath of the waypoint being walked toward; reaching index 3 ends the walk.
	/// </summary>
	private int							m_nSelTargt = 0;
	private float						m_fWaitTime = 0f;
	private int							m_nMaterialID = 0;
	private bool						m_IsRandom = false;
	private Vector3[]					m_vPath = new Vector3[3];
	/// <summary>
	/// Sideways offset kept apart from the path position: movement subtracts it before stepping and
	/// adds it back after.
	/// </summary>
	private Vector3						m_vLocal = Vector3.zero;
	private bool						m_IsWait = false;
	/// <summary>
	/// Shared by every walker and seeded randomly, so trade offers don't start at the same point in
	/// the cycle each run.
	/// </summary>
	static public int					m_nTradeCount = Random.Range(0, 1000);
	
	public bool random { set { m_IsRandom = value; } }
	/// <summary>
	/// The first access also turns on collision, sets the "People" layer and reparents the object
	/// under background panel 1.
	/// </summary>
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
		// Range(0,100) yields 0..99, so 51..99 (49 of 100 values) keeps the configured order and
		// the rest reverse it.
		if( 50 < nRandom )
		{
			for(int i = 0; i < m_vPath.Length; i++) m_vPath[i] = PFConfig.m_vPeoplePath[i];
		}
		else
		{
			for(int i = 0; i < m_vPath.Length; i++) m_vPath[i] = PFConfig.m_vPeoplePath[m_vPath.Length - 1 - i];
		}

			// Integer Range excludes the upper bound, giving ages 1..4.
			E_NPC_AGE age = (E_NPC_AGE)Random.Range(1, 5);
			E_NPC_COLOR color;
			E_NPC_GENDER gender;
			PFConfig.GetNPCVisitGuestName(age, out color, out gender);		
			// The current replace entries are copied before ResetReplace and filled in by
			// reference to become the new replaceType.
			string[] listReplaceBackup = new string[objSprite.replace.Length];
			for(int i = 0; i < listReplaceBackup.Length; i++)
			{
				listReplaceBackup[i] = objSprite.replace[i];
			} 
			objSprite.ResetReplace(); 
			PFMgr.Inst.m_NPC.GetGuestReplaceType(ref listReplaceBackup, gender, age, color);			
			objSprite.replaceType = listReplaceBackup;
		
		objSprite.depth = 3;		
		
		Vector2 vLocal = Vector2.zero;
		// Values 0..2 choose centre, one tile left or one tile right, scaled down to 20% of the
		// tile's pixel offset.
		int nLocal = Random.Range(0, 3);
		switch(nLocal)
		{
		case 0: vLocal.x = 0; vLocal.y = 0f; break;
		case 1: vLocal.x = -1f; vLocal.y = 0f; break;
		case 2: vLocal.x = 1; vLocal.y = 0f; break;
		}
		
		m_vLocal = EVDAZOIsoMetric.GetSel2Pixel(PFConfig.m_ptTileSize, vLocal);
		m_vLocal.x = m_vLocal.x * 0.2f;
		m_vLocal.y = m_vLocal.y * 0.2f;

		objSprite.selMotion = 1;
		m_fTimeAcc = 1f;
		
		// A rate of 0 or less disables trades; otherwise a material is offered when the counter
		// divides evenly, e.g. rate 4 offers at counter 8 but not at 9.
		if(0 < PFXmlMgr.Inst.m_xmlConfig.m_nTradeMaterialRate && 0 == m_nTradeCount % PFXmlMgr.Inst.m_xmlConfig.m_nTradeMaterialRate)
		{
			m_nMaterialID = PFXmlMgr.Inst.m_xmlPlant.GetRandomData(PFMgr.Inst.m_FoodMastery.totalsizeup);
			// A material ID of 0 means none, so no icon is shown and clicking won't open the
			// popup.
			if(0 != m_nMaterialID)
			{
				emoticon.iconMaterial = m_nMaterialID.ToString();
			}
		}
		m_nTradeCount++;
		
		objSprite.cachedTransform.position = m_vPath[0] + m_vLocal;
		m_nSelTargt = 1;
	}
	
	public override void Start()
	{
		Init();
		if(m_IsRandom)
		{
			// _InitRandomPos calls Init again, which rerolls path, look and offset and advances
			// the trade counter a second time.
			_InitRandomPos();
		}
	}
	
	void LateUpdate()
	{
		if(m_IsWait)
		{
			m_fWaitTime += Time.deltaTime * PFMgrOption.timeScale;
			// Without a material the wait ends after one scaled second; with one it lasts until
			// Resume clears m_IsWait.
			if(0 == m_nMaterialID && 1.0f < m_fWaitTime)
			{
				m_IsWait = false;
			}
		}
		else
		{
			Vector3 vPos = objSprite.cachedTransform.position - m_vLocal;
			Vector3 vDiff = m_vPath[m_nSelTargt] - vPos;
			float fMagnitude = vDiff.magnitude;
			// The step is clamped to the remaining distance so it never overshoots, e.g. a step of
			// 3 with 2 left moves exactly 2.
			float fDelta = Mathf.Min(m_fSpeed * Time.deltaTime * m_fTimeAcc * PFMgrOption.timeScale, fMagnitude);
			vPos += vDiff.normalized * fDelta;
			// Forcing z to 0 here also overrides the -0.1 set by _InitRandomPos.
			vPos.z = 0f;
			objSprite.cachedTransform.position = vPos + m_vLocal;
			// Being within 1 unit counts as arrival; after the third waypoint the object is
			// deactivated and its emoticon and material are cleared.
			if(1.0f > fMagnitude)
			{
				m_nSelTargt++;
				if(m_nSelTargt >= m_vPath.Length)
				{
					gameObject.SetActive(false);
					if(null != m_objectEmoticon)
					{
						emoticon = null;
					}
					m_nMaterialID = 0;
				}
			}
			else
			{
				objSprite.selMotion = 1;
				objSprite.selDirection = EVDAZOMath.GetDirection(objSprite.cachedTransform.position, m_vPath[m_nSelTargt] + m_vLocal);
			}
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
		
		// Clicks during a wait are ignored.
		if(false == m_IsWait)
		{
			m_fWaitTime = 0f;
			m_IsWait = true;
			objSprite.selMotion = 0;
			EVDAZOMath.E_DIR direction = (EVDAZOMath.E_DIR)objSprite.selDirection;
			// Diagonal facings snap to direction 3 or 0 while standing; other directions are kept.
			switch(direction)
			{
				case EVDAZOMath.E_DIR.RightDown:
				case EVDAZOMath.E_DIR.LeftUp: objSprite.selDirection = 3; break;
				case EVDAZOMath.E_DIR.RightUp:
				case EVDAZOMath.E_DIR.LeftDown: objSprite.selDirection = 0; break;
			}
			if(0 != m_nMaterialID)
			{
				PFUIDataMgr.dlgPopupTradeMaterial.objPeople				= this;
				PFUIDataMgr.dlgPopupTradeMaterial.materialID			= m_nMaterialID;
				PFUIDataMgr.dlgPopupTradeMaterial.materialIDTrade		= PFXmlMgr.Inst.m_xmlConfig.m_nTradeMaterialID;
				PFUIDataMgr.dlgPopupTradeMaterial.uiShow.show	= true;
			}
		}
	}
	
	/// <summary>
	/// Resumes walking in every case; with IsTrade false the material is kept, so a later click
	/// reopens the popup.
	/// </summary>
	public void Resume(bool IsTrade)
	{
		if(IsTrade)
		{
			m_nMaterialID = 0;
			emoticon.iconMaterial = null;
			emoticon.icon = "Icon_Heart";
		}
		m_IsWait = false;
		objSprite.selMotion = 1;
	}
	
	void _InitRandomPos()
	{
		Init();
		Vector3 vDiff, vPos;
		int nRandom = Random.Range(0, 100);
		// 51..99 starts on the first segment heading to waypoint 1; otherwise it starts on the
		// second heading to waypoint 2.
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
		// Range(0,10) gives 0..9 tenths, e.g. a 50-unit segment and a roll of 3 places the walker
		// 15 units along.
		vPos += vDiff.normalized * (fDistance * Random.Range(0, 10));
		vPos.z = -0.1f;
		objSprite.cachedTransform.position = vPos + m_vLocal;
	}
}
