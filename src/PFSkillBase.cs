/*
 * Abstract base for timed NPC skills that live beside a PFSkillMgr. BeginSkill resets the timer,
 * enables the component, shows a state icon over the NPC and fills the skill popup. Update adds
 * scaled time and calls EndSkill once that time exceeds keepTime; EndSkill disables the component
 * and hides the icon. Subclasses supply ApplySkill and the popup text.
 */
using UnityEngine;

[AddComponentMenu("PFSkill/Base")]
public abstract class PFSKillBase : MonoBehaviour
{
	protected PFSkillMgr					m_pMgr;
	protected PFDlgSkillState				m_dlgState;

	protected E_NPC							m_eNPCType	= E_NPC.Total;		// 스킬을 준 NPC
	protected E_NPC_SKILL					m_eType		= E_NPC_SKILL.Total;	// 스킬 종류

	protected float							m_fKeepTime;
	protected float							m_fTime;
	protected int							m_nID;
	protected float							m_fAmount;
	protected int							m_nFrameCount;
	protected bool							m_IsGood;

	/// <summary>
	/// Changing npcType or skillType recomputes isGood from PFSkillMgr.GetSkillState. Assigning the
	/// same value leaves isGood unchanged.
	/// </summary>
	public E_NPC npcType { get { return m_eNPCType;} set { if ( m_eNPCType != value ) { m_eNPCType = value; m_IsGood = PFSkillMgr.GetSkillState( m_eNPCType, m_eType ); } } }
	public E_NPC_SKILL skillType { get { return m_eType;} set {  if ( m_eType != value ) { m_eType = value; m_IsGood = PFSkillMgr.GetSkillState( m_eNPCType, m_eType ); } } }
	public int id { get { return m_nID;} set { m_nID = value; } }
	public float amount { get { return m_fAmount;} set { m_fAmount = value; } }
	public bool isGood { get { return m_IsGood; } }
	public float keepTime { get { return m_fKeepTime;} set { m_fKeepTime = value; } }
	#region Function
	public virtual void Start()
	{
	}

	public virtual void Update()
	{
		m_fTime	+= Time.deltaTime * PFMgrOption.timeScale;

		// EndSkill disables the component, which stops Update, so it runs once per activation.
		if (m_fTime > m_fKeepTime)
		{
			EndSkill();
		}
	}

	public virtual void Awake()
	{
		// _ShowState reads m_pMgr.npc, so a PFSkillMgr must be on the same GameObject.
		m_pMgr = GetComponent<PFSkillMgr>();
	}

	public virtual void BeginSkill()
	{
		// 스킬 발동 시간 조작
		m_fTime = 0.0f;
		enabled = true;
		_ShowState( true );

		PFUIDataMgr.dlgPopupSkill.skill = m_eType;
		PFUIDataMgr.dlgPopupSkill.isGood = m_IsGood;
		PFUIDataMgr.dlgPopupSkill.uiLabelText.text = _GetDescText();

		// The popup opens only when the help-skill option is exactly 1.
		if( 1 == PFMgr.Inst.m_Option.m_nHelpSkill ) {
			PFUIDataMgr.dlgPopupSkill.uiShow.show = true;
		}
	}

	public virtual void EndSkill()
	{
		// 넣었던 스킬 정보를 원래대로 돌린다
		enabled = false;
		_ShowState( false );
	}

	public virtual void ApplySkill()
	{
	}

	protected void _ShowState( bool IsShow )
	{
		if( true == IsShow )
		{
			m_dlgState					= PFUIDataMgr.GetDlgSkillState();
			m_dlgState.good				= m_IsGood;
			m_dlgState.icon				= PFSkillMgr.GetSkillIcon( m_eType );
			m_dlgState.target			= m_pMgr.npc.objSprite.gameObject;
			m_dlgState.uiShow.show		= IsShow;

			m_nFrameCount				= Time.frameCount; //최초 GetDown 체크용.
		}
		else if( null != m_dlgState )
		{
			// A skill that ends in the same frame it began is hidden immediately rather than
			// through the normal show transition.
			if( m_nFrameCount == Time.frameCount) {
				m_dlgState.uiShow.showImmediately	= IsShow;
			}
			else {
				m_dlgState.uiShow.show				= IsShow;
			}	

			// 스킬 해제하고 m_dlgState를 null로 초기화해야 전방에 있어도 출력된다. 그게 아니면 버튼이 한차례 사라진다.
			m_dlgState				= null;
		}
	}

	protected virtual string _GetDescText()
	{
		return string.Empty;
	}

	#endregion


}
