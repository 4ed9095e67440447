/*
 * Owns one NPC's skill components and decides when one fires. Setting type rolls an interval, and
 * AddSkill attaches disabled skill components. Update runs only while PFMgr.Inst.m_Friend.index is
 * "0" and enableSpell is true, adding scaled frame time to m_fTime. Ten seconds before the
 * interval it picks a random skill and shows a good or bad emoticon; at the interval, UseSkill
 * sets up the spell dialog and restarts the timer. BeginSkill, EndSkill and IsSpell act on the
 * chosen entry, which changes only through UseSkill or DeleteAll.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// SkillMgr.
/// </summary>
public class PFSkillMgr : MonoBehaviour
{
	#region private members
	
	///////////////////////////////////////////////////////////////////////////////////////////////
	// 外部クラスから操作を受け付けないメンバ
	///////////////////////////////////////////////////////////////////////////////////////////////
	private float m_fTime;										// スキル使用時間
	/// <summary>
	/// Seconds between casts; this stays 0 until the type setter rolls it.
	/// </summary>
	private float m_fSpellTime;									// スキル使用間隔
	private PFDlgSpellState m_dlgSpellState;					// ダイアログスキル
	private PFObjectNPC m_objectNPC;							// NPCオブジェクト
	private bool m_IsEnableSpell = false;						// スキルステート
	private E_NPC m_eType = E_NPC.Total;						// 種類
	
	#endregion
	
	
	#region public member variables
	
	///////////////////////////////////////////////////////////////////////////////////////////////
	// 外部クラスから操作を受け付けるメンバ
	///////////////////////////////////////////////////////////////////////////////////////////////
	public E_NPC type {
		get {
			return m_eType;
		}
		// Only a real change rerolls the interval. Random.Range(9, 18) on ints gives 9 to 17, so
		// the interval is one of 90, 100, up to 170. AddSkill copies this value into keepTime, so
		// type must be set before skills are added.
		set {
			if (m_eType == value)
				return;
			m_eType = value;
			
			// スキルタイミングをランダムで作成する
			m_fSpellTime = Random.Range(9, 18) * 10;
		}
	}
	
	public List<PFSKillBase> listSkill	{		// スキルリスト
		get { 
			return m_listSkill; 
		}
	}
	
	public PFObjectNPC npc {
		get { 
			return m_objectNPC; 
		}
	}
	
	/// <summary>
	/// Fetched lazily from PFUIDataMgr and pointed at this object. Update drops the reference once
	/// play turns false, so the next access fetches a new dialog.
	/// </summary>
	public PFDlgSpellState dlgSpellState {
		get { 
			if (null == m_dlgSpellState) {
				m_dlgSpellState = PFUIDataMgr.GetDlgSpellState();
				m_dlgSpellState.target = gameObject;
			}
			return m_dlgSpellState;
		}
	}
	
	/// <summary>
	/// Index into m_listSkill of the chosen skill; -1 means no skill has been chosen yet.
	/// </summary>
	private int m_nSkillNum = -1;								// 現在のスキル取得(-1は何もない)
	private List<PFSKillBase> m_listSkill = new List<PFSKillBase>();		// スキルリスト
	
	public bool enableSpell {
		get { 
			return m_IsEnableSpell; 
		}
		set {
			m_IsEnableSpell = value;
		}
	}	
	#endregion
	
	
	#region constructors
	// Use this for initialization
	
	void Start()
	{
	}
	
	// Update is called once per frame
	
	void Update()
	{
		// 宿屋NPC以外通過
		if ("0" != PFMgr.Inst.m_Friend.index)
			return;
		
		// NPC未作成はスキップ
		if (E_NPC.Total == m_eType)
			return;
		
		// ダイアログスキルは再生が終われば削除
		if (null != m_dlgSpellState) {
			// This runs before the enableSpell check, so a finished dialog is hidden even while
			// skills are disabled.
			if (!m_dlgSpellState.play) {
				m_dlgSpellState.gameObject.SetActive(false);
				m_dlgSpellState = null;
			}
		}
		
		// スキルが可能じゃなければ閉じる
		if (!enableSpell) 
			return;	
		
		// スキル条件が作成されていなければ	
		if (m_nSkillNum == -1) {
			
			// スキル時間がオーバーしていれば	
			if (m_fSpellTime - 10.0f <= m_fTime) {
				
				// ランダム取得
				m_nSkillNum = Random.Range(0, m_listSkill.Count);
				
				// 使用アイコン作成
				if (m_listSkill.Count > m_nSkillNum) {
					// Reached only with a non-empty list. On an empty list, Random.Range(0, 0)
					// gives 0, no emoticon is set, and later frames do nothing until a skill is
					// added or DeleteAll resets the index.
					if(m_listSkill[m_nSkillNum].isGood) {
						m_objectNPC.emoticon.icon = "Icon_Spell_Good";
					}else {
						m_objectNPC.emoticon.icon = "Icon_Spell_Bad";	
					}
				}
			}else {
				// For example, with a 120-second interval the skill is chosen once m_fTime reaches
				// 110 and cast at 120; PFMgrOption.timeScale changes how fast m_fTime counts.
				m_fTime += Time.deltaTime * PFMgrOption.timeScale;				
			}
		}else {

			// NPCの取得がスキルの対象であれば
			if (m_listSkill.Count > m_nSkillNum) {
				// The clock only runs while the chosen component is disabled. UseSkill resets
				// m_fTime but keeps m_nSkillNum, so the same skill is cast again after each
				// further interval.
				if (!m_listSkill[m_nSkillNum].enabled) {
					
					// スキルの時間が経過していれば
					if (m_fSpellTime <= m_fTime) {
						UseSkill(m_nSkillNum);
					}else {
						m_fTime += Time.deltaTime * PFMgrOption.timeScale;
					}
				}
			}
		}
	}
	
	void Awake()
	{
		// NPCオブジェクトの取得
		m_objectNPC = gameObject.GetComponent<PFObjectNPC>();
	}
	#endregion
	
	
	#region public methods	
	
	///////////////////////////////////////////////////////////////////////////////////////////////
	// 外部クラスから呼び出されるメソッド
	///////////////////////////////////////////////////////////////////////////////////////////////
	
	// スキル使用指示
	public void UseSkill(int nSel)
	{
		// Negative indexes are ignored. Other indexes are reduced modulo 7 (for example, 9 becomes
		// 2) and stored even when past the list end, in which case nothing more happens.
		if (0 > nSel) 
			return;

		m_nSkillNum = nSel % 7;
		
		// Reading dlgSpellState creates the dialog if needed. Its down flag takes the skill's
		// isGood, and selSpell on the NPC manager counts each cast.
		if( m_listSkill.Count <= m_nSkillNum )
			return;
		
		// スキルの演出ダイアログ作成
		dlgSpellState.down = m_listSkill[m_nSkillNum].isGood;
		
		// 時間リセット
		m_fTime = 0f;
		
		// スキルアイコン作成
		dlgSpellState.icon = GetSkillIcon( m_listSkill[m_nSkillNum].skillType );
				
		// スキル回数
		PFMgr.Inst.m_NPC.selSpell++;
	}
	
	// 選択スキルの連番取得
	public int FindSel(E_NPC_SKILL eSkill) 
	{
		// 取得できるスキルがセットされていれば
		for (int i = 0; i < m_listSkill.Count; i++) {
			// Returns the first matching index, or -1 when no component of that skill type was
			// added.
			if (eSkill == m_listSkill[i].skillType) {
				return i;
			}
		}
		
		return -1;
	}
	

	
	// スキルリスト作成
	public void AddSkill(E_NPC eNPC, E_NPC_SKILL eType)
	{
		// Serving1, Serving2 and Serving3 get the serving variant, and every other NPC value gets
		// the cook variant. Each component is added to this GameObject disabled, with keepTime
		// copied from the current interval.
		PFSKillBase pSkill = null;
		
		// スキルリスト作成
		switch (eType) {
		case E_NPC_SKILL.Brain:
			if (eNPC == E_NPC.Serving1 || eNPC == E_NPC.Serving2 || eNPC == E_NPC.Serving3) 
				pSkill = gameObject.AddComponent<PFSkillBrainServing>() as PFSKillBase;
			else 
				pSkill = gameObject.AddComponent<PFSkillBrainCook>() as PFSKillBase;
			break;
		
		case E_NPC_SKILL.Strength:
			if (eNPC == E_NPC.Serving1 || eNPC == E_NPC.Serving2 || eNPC == E_NPC.Serving3) 
				pSkill = gameObject.AddComponent<PFSkillStengthServing>() as PFSKillBase;
			else 
				pSkill = gameObject.AddComponent<PFSkillStengthCook>() as PFSKillBase;
			break;
		
		case E_NPC_SKILL.Handle:
			if (eNPC == E_NPC.Serving1 || eNPC == E_NPC.Serving2 || eNPC == E_NPC.Serving3) 
				pSkill = gameObject.AddComponent<PFSkillHandleServing>() as PFSKillBase;
			else 
				pSkill = gameObject.AddComponent<PFSkillHandleCook>() as PFSKillBase;
			break;
		
		case E_NPC_SKILL.Talk:
			if (eNPC == E_NPC.Serving1 || eNPC == E_NPC.Serving2 || eNPC == E_NPC.Serving3) 
				pSkill = gameObject.AddComponent<PFSkillTalkServing>() as PFSKillBase;
			else 
				pSkill = gameObject.AddComponent<PFSkillTalkCook>() as PFSKillBase;
			break;
		
		case E_NPC_SKILL.Taste:
			if (eNPC == E_NPC.Serving1 || eNPC == E_NPC.Serving2 || eNPC == E_NPC.Serving3) 
				pSkill = gameObject.AddComponent<PFSkillTasteServing>() as PFSKillBase;
			else 
				pSkill = gameObject.AddComponent<PFSkillTasteCook>() as PFSKillBase;
			break;
		
		case E_NPC_SKILL.Run:
			if (eNPC == E_NPC.Serving1 || eNPC == E_NPC.Serving2 || eNPC == E_NPC.Serving3) 
				pSkill = gameObject.AddComponent<PFSkillRunServing>() as PFSKillBase;
			else 
				pSkill = gameObject.AddComponent<PFSkillRunCook>() as PFSKillBase;
			break;
		}
		
		// 情報セット
		pSkill.npcType = eNPC;
		pSkill.skillType = eType;
		pSkill.keepTime = m_fSpellTime;
		
		// 描画無効にする
		pSkill.enabled = false;
		
		// リストに取得
		m_listSkill.Add(pSkill);
	}
	
	// スキルのDelete
	public void DeleteAll()
	{
		// スキル終了指示
		EndSkill();
		
		// スキルの削除
		if (0 < m_listSkill.Count) {
			// EndSkill has already run while the chosen entry was still in the list. Each
			// component is then destroyed and the selection and timer reset, so the cycle restarts
			// with a fresh pick.
			foreach( PFSKillBase p in m_listSkill ) {
				Destroy(p);
			}
			m_listSkill.Clear();
		}
		
		m_nSkillNum = -1;
		m_fTime = 0f;
	}
	
	// スキル始動
	public void BeginSkill()
	{
		// 取得スキル有り
		if (0 <= m_nSkillNum && m_listSkill.Count > m_nSkillNum)
			m_listSkill[m_nSkillNum].BeginSkill();
	}
	
	// スキル終了
	public void EndSkill()
	{
		// 取得スキル有り
		if (0 <= m_nSkillNum && m_listSkill.Count > m_nSkillNum)
			m_listSkill[m_nSkillNum].EndSkill();
	}	

	/// <summary>
	/// Returns the dialog only while playScale is true, and null otherwise, including when no
	/// dialog exists.
	/// </summary>
	public PFDlgSpellState GetSpell()
	{
		// スキルダイアログが存在し、使用中であれば
		if (null != m_dlgSpellState) {
			if (m_dlgSpellState.playScale)
				return m_dlgSpellState;
		}
		return null;
	}
	
	/// <summary>
	/// True only when the chosen entry has skill type eSkill and its component is enabled; fAmount
	/// is then its amount, and 0 otherwise.
	/// </summary>
	public bool IsSpell(E_NPC_SKILL eSkill, out float fAmount)
	{
		fAmount = 0;
		
		// スキル取得有り
		if (0 <= m_nSkillNum && m_listSkill.Count > m_nSkillNum) {
			// 取得スキル同じであれば
			if (m_listSkill[m_nSkillNum].skillType == eSkill) {
				// 使用中であれば
				if (m_listSkill[m_nSkillNum].enabled) {
					fAmount = m_listSkill[m_nSkillNum].amount;
					return true;
				}
			}
		}
		
		return false;
	}
	
	// スキルで影響するデータ更新
	public void UpdateSpeed(float fSpeed)
	{
		// NPCオブジェクトが存在していれば
		if (null != m_objectNPC)
			m_objectNPC.timeAcc = fSpeed;
	}
	
	/// <summary>
	/// Applies the first enabled skill in list order and stops, so at most one skill is applied per
	/// call.
	/// </summary>
	public void ApplySkill()
	{
		foreach (PFSKillBase p in m_listSkill) {
			if(p.enabled) {
				p.ApplySkill();
				return;
			}
		}
    }
	#endregion
	
	
	#region static members
	
	///////////////////////////////////////////////////////////////////////////////////////////////
	// 外部クラスから操作を受け付けない静的メンバ
	///////////////////////////////////////////////////////////////////////////////////////////////
	
	// スキルアイコン
	public static string GetSkillIcon(E_NPC_SKILL eSkill)
	{
		// Card sprite name for each of the six skill kinds; any other value gives null.
		switch(eSkill)
		{
		case E_NPC_SKILL.Brain: 		return "Ui_NPCEmployment_Card_Front_Brain";
		case E_NPC_SKILL.Strength: 		return "Ui_NPCEmployment_Card_Front_Strength";
		case E_NPC_SKILL.Handle:		return "Ui_NPCEmployment_Card_Front_Tool";
		case E_NPC_SKILL.Talk:			return "Ui_NPCEmployment_Card_Front_Sociality";
		case E_NPC_SKILL.Taste:			return "Ui_NPCEmployment_Card_Front_Taste";
		case E_NPC_SKILL.Run:			return "Ui_NPCEmployment_Card_Front_Speed";
		default:			 			return null;
		}
	}
	
	// スキルの役立つ・役立たないを取得
	public static bool GetSkillState(E_NPC eNPC, E_NPC_SKILL eSkill)
	{
		// True for Brain, Handle and Taste on the two chef types, and for Strength, Talk and Run
		// on the three serving types; any other NPC or skill value returns false.
		switch (eNPC)
		{
		case E_NPC.PizzaChef:
		case E_NPC.PastaChef:
			switch (eSkill)
			{
			case E_NPC_SKILL.Brain:		return true;		// 頭脳：役に立つ
			case E_NPC_SKILL.Strength:	return false;		// 体力：役に立たない
			case E_NPC_SKILL.Handle:	return true;		// 器用：役に立つ
			case E_NPC_SKILL.Talk:		return false;		// 社交：役に立たない
			case E_NPC_SKILL.Taste:		return true;		// 味覚保持：役に立つ
			case E_NPC_SKILL.Run:		return false;		// 速度保持：役に立たない
			}
			break;
		
		case E_NPC.Serving1:
		case E_NPC.Serving2:
		case E_NPC.Serving3:
			switch (eSkill)
			{
			case E_NPC_SKILL.Brain:		return false;		// 頭脳：役に立たない
			case E_NPC_SKILL.Strength:	return true;		// 体力：役に立つ
			case E_NPC_SKILL.Handle:	return false;		// 器用：役に立たない
			case E_NPC_SKILL.Talk:		return true;		// 社交：役に立つ
			case E_NPC_SKILL.Taste:		return false;		// 味覚保持：役に立たない
			case E_NPC_SKILL.Run:		return true;		// 速度保持：役に立つ
			}
			break;
		}
		
		return false;
	}
	#endregion
}
