/*
 * Twelve NPC skill components, a cook version and a serving version for each of six skill kinds,
 * all derived from PFSKillBase and chosen by PFSkillMgr.AddSkill according to whether the NPC is a
 * server. Most _GetDescText overrides load the configured strength into m_fAmount and format it
 * into localized text. These classes assign m_fAmount only there, so the text has to be built
 * before BeginSkill reads the amount. Most BeginSkill overrides queue a numbered worker order
 * through PFMgr.Inst.m_NPC.AddOrder, then change cooking times, money, stock, food amounts or
 * speed; when their target is missing they call EndSkill at once. EndSkill overrides that changed
 * speed set it back to 1.
 */
using UnityEngine;

///////////////////////////////////////////////////////////////////////////////////////////////////
// 料理人の頭脳
///////////////////////////////////////////////////////////////////////////////////////////////////
[AddComponentMenu("PizzaHolic/Skill/BrainCook")]
public class PFSkillBrainCook : PFSKillBase
{
	#region constructors
	
	// Use this for initialization
	public PFSkillBrainCook() : base()
	{
	}
	
	/// <summary>
	/// PFSkillBrainCook adds no BeginSkill of its own, so using it runs only the PFSKillBase
	/// behaviour. Its text fixes m_fAmount at 0.8 and shows CeilToInt((1 - 0.8) * 100), which is
	/// 20.
	/// </summary>
	public override void Awake()
	{
		base.Awake();
	}
	#endregion
	
	
	#region protected member methods
	
	// 説明文作成
	protected override string _GetDescText()
	{
		// 割合セット
		m_fAmount = System.Convert.ToSingle(0.8f);
		
		// テキスト作成
		return string.Format(PFXmlMgr.Inst.m_xmlText.GetText("TEXT_SKILL_BRAIN_COOK"), Mathf.Abs(Mathf.CeilToInt((1.0f - m_fAmount) * 100)));
	}
	#endregion
}


///////////////////////////////////////////////////////////////////////////////////////////////////
// 配膳人の頭脳
///////////////////////////////////////////////////////////////////////////////////////////////////
[AddComponentMenu("PizzaHolic/Skill/BrainServing")]
public class PFSkillBrainServing : PFSKillBase
{
	// 料理人に頭脳を奪われます
	#region constructors
	
	// Use this for initialization
	
	public PFSkillBrainServing()	: base()
	{
	}
	
	public override void Awake()
	{
		base.Awake();
	}
	#endregion
	
	
	#region public member methods
	
	/// <summary>
	/// Passes m_fAmount straight to the manager as a speed factor. PFSkillMgr.UpdateSpeed stores it
	/// in the NPC's timeAcc, so the 0.7 set by _GetDescText stays in force until EndSkill.
	/// </summary>
	public override void BeginSkill()
	{
		base.BeginSkill();
		
		// イベント更新
		m_pMgr.UpdateSpeed(m_fAmount);
	}
	
	/// <summary>
	/// Restores timeAcc to 1.0 after the base class ends the skill; without this the NPC would keep
	/// the 0.7 factor.
	/// </summary>
	public override void EndSkill()
	{
		base.EndSkill();
		
		// イベント更新
		m_pMgr.UpdateSpeed(1.0f);
	}
	#endregion
	
	
	#region protected member methods
	
	// 説明文作成
	protected override string _GetDescText()
	{
		// 割合セット
		m_fAmount = System.Convert.ToSingle(0.7f);
		
		// テキスト作成
		return string.Format(PFXmlMgr.Inst.m_xmlText.GetText("TEXT_SKILL_BRAIN_SERVING"), Mathf.Abs(Mathf.CeilToInt((1.0f - m_fAmount) * 100)));
	}
	#endregion
}


///////////////////////////////////////////////////////////////////////////////////////////////////
// 料理人の器用
///////////////////////////////////////////////////////////////////////////////////////////////////
[AddComponentMenu("PizzaHolic/Skill/HandleCook")]
public class PFSkillHandleCook : PFSKillBase
{
	// 相方が速くピザを作り上げます
	#region constructors
	
	// Use this for initialization
	public PFSkillHandleCook() : base()
	{
	}
	
	public override void Awake()
	{
		base.Awake();
	}
	#endregion
	
	
	#region public member methods
	
	/// <summary>
	/// Targets the other chef's dish: a PastaChef looks for pizza being cooked, and any other NPC
	/// type looks for pasta. A result of -1 is treated as no dish found.
	/// </summary>
	public override void BeginSkill()
	{
		base.BeginSkill();
		
		// Reset first, so an id from an earlier run is never reused when no dish is found.
		m_nID = -1;
		
		// ドウであれば、作成中のピザを取得
		if (E_NPC.PastaChef == m_eNPCType) {
			m_nID = PFMgr.Inst.m_MainFood.FindCooking(E_FOOD_TYPE.E_FOOD_PIZZA);
		// ピザであれば、作成中のパスタを取得
		}else {
			m_nID = PFMgr.Inst.m_MainFood.FindCooking(E_FOOD_TYPE.E_FOOD_PASTA);
		}
		
		// 該当が合った場合
		if (-1 != m_nID) {
			// Order state 24 names the dish in nObjIndex.
			S_WorkerOrder stOrder = new S_WorkerOrder();
			stOrder.nState = 24;
			stOrder.nObjIndex = m_nID;
			PFMgr.Inst.m_NPC.AddOrder(m_eNPCType, stOrder, 1);
			
			// 残り時間更新
			S_MainFood pFood = PFMgr.Inst.m_MainFood.Find(m_nID);
			// Subtracts m_fAmount seconds from the stored time; for example, an amount of 30 moves
			// it 30 seconds earlier. The new time is then sent to the server, and the push message
			// is rebuilt from FindSel on the dish's nItemIndex.
			pFood.dateTime = pFood.dateTime.AddSeconds(-m_fAmount);
			
			// Web送信
			PFWebSendCook.MainFoodReduceTime(m_nID, pFood.dateTime, 0, 0, PFMgr.Inst.m_User.cash, 0);
			
			// プッシュ更新
			PFMgr.Inst.m_MainFood.SendPushMessage(PFMgr.Inst.m_MainFood.FindSel(pFood.nItemIndex));
		// 該当が無い場合	
		}else {
			// No dish is in progress, so the skill ends without queuing an order.
			EndSkill();
		}
	}
	#endregion
	
	
	#region protected member methods
	
	// 説明文作成
	protected override string _GetDescText()
	{
		// 削減時間セット
		m_fAmount = PFConfig.GetNpcSkillHandleCook(m_eNPCType);
		
		// テキスト作成
		return string.Format(PFXmlMgr.Inst.m_xmlText.GetText("TEXT_SKILL_HANDLE_COOK"), Mathf.Abs(Mathf.CeilToInt(m_fAmount)));
	}
	#endregion
}


///////////////////////////////////////////////////////////////////////////////////////////////////
// 配膳人の器用
///////////////////////////////////////////////////////////////////////////////////////////////////
[AddComponentMenu("PizzaHolic/Skill/HandleServing")]
public class PFSkillHandleServing : PFSKillBase
{
	// 料理人のスピードを低下させます
	#region constructors
	
	// Use this for initialization
	public PFSkillHandleServing() : base()
	{
	}
	
	public override void Awake()
	{
		base.Awake();
	}
	#endregion
	
	
	#region public member methods
	
	/// <summary>
	/// Picks one dish being cooked, pizza or pasta, and delays it by m_fAmount seconds with order
	/// state 23, the opposite direction to PFSkillHandleCook.
	/// </summary>
	public override void BeginSkill()
	{
		base.BeginSkill();
		
		int nPizza = PFMgr.Inst.m_MainFood.FindCooking(E_FOOD_TYPE.E_FOOD_PIZZA);	// ピザ
		int nPasta = PFMgr.Inst.m_MainFood.FindCooking(E_FOOD_TYPE.E_FOOD_PASTA);	// ドウ
		
		m_nID = -1;
		
		// ドウがない場合
		if (-1 == nPasta) {
			// Without pasta the choice is pizza, which may itself be -1 and then ends the skill.
			m_nID = nPizza;
		}else {
			
			// ランダムでピザかドウを選択
			if (5000 < UnityEngine.Random.Range(0, 10000)) {
				// Random.Range(0, 10000) returns 0 to 9999, so the test passes for 5001 to 9999:
				// pizza is picked in 4999 of 10000 cases and pasta otherwise. If pizza is absent,
				// that branch yields -1.
				m_nID = nPizza;
			}else {
				m_nID = nPasta;
			}
		}
		
		// 該当あり
		if (-1 != m_nID) {
			S_WorkerOrder stOrder = new S_WorkerOrder();
			stOrder.nState = 23;
			// Unlike PFSkillHandleCook, the dish id goes into nTableIndex rather than nObjIndex.
			stOrder.nTableIndex = m_nID;
			PFMgr.Inst.m_NPC.AddOrder(m_eNPCType, stOrder, 1);
			
			// 残り時間更新
			S_MainFood pFood = PFMgr.Inst.m_MainFood.Find(m_nID);
			// Adds m_fAmount seconds; for example, 30 moves the stored time 30 seconds later. The
			// server update and push refresh follow as in PFSkillHandleCook.
			pFood.dateTime = pFood.dateTime.AddSeconds(m_fAmount);
			
			// Web送信
			PFWebSendCook.MainFoodReduceTime(m_nID, pFood.dateTime, 0, 0, PFMgr.Inst.m_User.cash, 0);
			
			// プッシュ更新
			PFMgr.Inst.m_MainFood.SendPushMessage(PFMgr.Inst.m_MainFood.FindSel(pFood.nItemIndex));
		// 該当なし
		}else {
			EndSkill();
		}
	}
	
	#endregion
	
	
	#region protected member methods
	
	// 説明文作成
	protected override string _GetDescText()
	{
		// 削減時間セット
		m_fAmount = PFConfig.GetNpcSkillHandleServer(m_eNPCType);
		
		// テキスト作成
		return string.Format(PFXmlMgr.Inst.m_xmlText.GetText("TEXT_SKILL_HANDLE_SERVING"), Mathf.Abs(Mathf.CeilToInt(m_fAmount)));
	}
	#endregion
}


///////////////////////////////////////////////////////////////////////////////////////////////////
// 料理人の速度ペナルティ
///////////////////////////////////////////////////////////////////////////////////////////////////
[AddComponentMenu("PizzaHolic/Skill/RunCook")]
public class PFSkillRunCook : PFSKillBase
{
	#region constructors
	
	// Use this for initialization
	public PFSkillRunCook() : base()
	{
	}
	
	public override void Awake()
	{
		base.Awake();
	}
	#endregion
	
	
	#region public member methods
	
	/// <summary>
	/// Looks for no target, so this skill never ends itself early.
	/// </summary>
	public override void BeginSkill()
	{
		base.BeginSkill();
		
		S_WorkerOrder stOrder = new S_WorkerOrder();
		// Order state 22 sets no index fields.
		stOrder.nState = 22;
		PFMgr.Inst.m_NPC.AddOrder(m_eNPCType, stOrder, 1);
			
		// お金を奪われる	
		int nMoney = -Mathf.CeilToInt(m_fAmount);
		// nMoney is negative, so -nMoney is positive. With m_fAmount 12.3, CeilToInt gives 13,
		// nMoney is -13, UpdateMoney receives 13 and the server call receives -13 as its fifth
		// argument. The camera argument is null while the edit-mode input object is active, and
		// the interior camera otherwise.
		PFMgr.Inst.m_User.UpdateMoney(-nMoney, m_pMgr.npc.objSprite, null, (PFData.Inst.inputEditMode.gameObject.activeSelf == true)? null : PFData.Inst.cameraInterior);	// プレイヤーはお金を得る
		PFWebSendChar.UpdateMoney(PFMgr.Inst.m_User.money, PFMgr.Inst.m_User.cash, 0, 0, nMoney, 0);
	}
	#endregion
	
	
	#region protected member methods	
	
	// 説明文作成
	protected override string _GetDescText()
	{
		// 奪う金額セット
		m_fAmount = PFConfig.GetNpcSkillRunCook(m_eNPCType);
		
		// テキスト作成
		return string.Format(PFXmlMgr.Inst.m_xmlText.GetText("TEXT_SKILL_RUN_COOK"), Mathf.Abs(Mathf.CeilToInt(m_fAmount)));
	}		
	#endregion
}


///////////////////////////////////////////////////////////////////////////////////////////////////
// 配膳人の速度向上
///////////////////////////////////////////////////////////////////////////////////////////////////
[AddComponentMenu("PizzaHolic/Skill/RunServing")]
public class PFSkillRunServing : PFSKillBase
{
	#region constructors
	
	// Use this for initialization
	public PFSkillRunServing() : base()
	{
	}
	
	public override void Awake()
	{
		base.Awake();
	}
	#endregion
	
	
	#region public member methods
	
	/// <summary>
	/// Shows an emoticon named "Icon_" plus the text of m_eType, then applies m_fAmount as the
	/// NPC's speed factor through PFSkillMgr.UpdateSpeed.
	/// </summary>
	public override void BeginSkill()
	{
		base.BeginSkill();
		
		// エモーティコン作成
		m_pMgr.npc.emoticon.icon = "Icon_" + m_eType.ToString();
		
		// 行動速度更新
		m_pMgr.UpdateSpeed(m_fAmount);
	}
	
	/// <summary>
	/// Sets timeAcc back to 1.0 once the base class has ended the skill.
	/// </summary>
	public override void EndSkill()
	{
		base.EndSkill();
		
		// 行動速度更新
		m_pMgr.UpdateSpeed(1.0f);
	}
	#endregion
	
	
	#region protected member methods
	
	// 説明文作成
	protected override string _GetDescText()
	{
		// 速度セット
		m_fAmount = PFConfig.GetNpcSkillRunServe(m_eNPCType);
		
		// テキスト作成
		return string.Format(PFXmlMgr.Inst.m_xmlText.GetText("TEXT_SKILL_RUN_SERVING"), Mathf.Abs(Mathf.CeilToInt(m_fAmount)));
	}
	#endregion
}


///////////////////////////////////////////////////////////////////////////////////////////////////
// 料理人の体力
///////////////////////////////////////////////////////////////////////////////////////////////////
[AddComponentMenu("PizzaHolic/Skill/StengthCook")]
public class PFSkillStengthCook : PFSKillBase
{
	#region constructors
	
	// Use this for initialization
	public PFSkillStengthCook() : base()
	{
	}
	
	public override void Awake()
	{
		base.Awake();
	}
	#endregion
	
	
	#region public member methods
	
	/// <summary>
	/// Needs both a dish the other chef is cooking and a random food stock item, and ends the skill
	/// if either is missing. With both present, order state 20 targets the dish and the stock item
	/// changes by CeilToInt(m_fAmount); for example, 2.1 becomes 3.
	/// </summary>
	public override void BeginSkill()
	{
		base.BeginSkill();
		
		int nSel = -1;
		
		// ドウであれば、作成中のピザを取得
		if (E_NPC.PastaChef == m_eNPCType) {
			nSel = PFMgr.Inst.m_MainFood.FindCooking(E_FOOD_TYPE.E_FOOD_PIZZA);
		// ピザであれば、作成中のパスタを取得
		}else {
			nSel = PFMgr.Inst.m_MainFood.FindCooking(E_FOOD_TYPE.E_FOOD_PASTA);
		}
		
		// 取得可能なデータがあれば
		if (-1 != nSel) {
			
			// ランダムアイテム取得
			if (-1 != (m_nID = PFMgr.Inst.m_FoodInven.FindRandomItem())) {
				// m_nID holds the stock item returned by FindRandomItem, while nSel names the
				// dish.
				S_WorkerOrder stOrder = new S_WorkerOrder();
				stOrder.nState = 20;
				stOrder.nObjIndex = nSel;		// 完成対象のデータ
				PFMgr.Inst.m_NPC.AddOrder(m_eNPCType, stOrder, 1);
				
				// 在庫アイテム更新
				PFMgr.Inst.m_FoodInven.UpdateItem(m_nID, Mathf.CeilToInt(m_fAmount));
			}else {
				// アイテムがなかったら
				EndSkill();
			}
		}else {
			EndSkill();
		}
	}
	#endregion
	
	
	#region protected member methods
	
	// 説明文作成
	protected override string _GetDescText()
	{
		// 削減体力セット
		m_fAmount = PFConfig.GetNpcSkillStrengthCook(m_eNPCType);
		
		// テキスト作成
		return string.Format(PFXmlMgr.Inst.m_xmlText.GetText("TEXT_SKILL_STENGTH_COOK"), Mathf.Abs(Mathf.CeilToInt(m_fAmount)));
	}
	#endregion
}


///////////////////////////////////////////////////////////////////////////////////////////////////
// 配膳人の体力
///////////////////////////////////////////////////////////////////////////////////////////////////
[AddComponentMenu("PizzaHolic/Skill/StengthServing")]
public class PFSkillStengthServing : PFSKillBase
{
	#region constructors
	
	// Use this for initialization
	public PFSkillStengthServing() : base()
	{
	}
	
	public override void Awake()
	{
		base.Awake();
	}
	#endregion
	
	
	#region public member methods
	
	/// <summary>
	/// Queues order state 20 with no target and has no other effect, so it never ends itself early.
	/// </summary>
	public override void BeginSkill()
	{
		base.BeginSkill();
		
		S_WorkerOrder stOrder = new S_WorkerOrder();
		stOrder.nState = 20;
		PFMgr.Inst.m_NPC.AddOrder(m_eNPCType, stOrder, 1);
	}
	#endregion
	
	
	#region protected member methods
	
	// 説明文作成
	protected override string _GetDescText()
	{
		// The text is returned without string.Format, and m_fAmount is not assigned here.
		return PFXmlMgr.Inst.m_xmlText.GetText("TEXT_SKILL_STENGTH_SERVING");
	}
	#endregion
}


///////////////////////////////////////////////////////////////////////////////////////////////////
// 料理人の社交
///////////////////////////////////////////////////////////////////////////////////////////////////
[AddComponentMenu("PizzaHolic/Skill/TalkCook")]
public class PFSkillTalkCook : PFSKillBase
{
	#region constructors
	
	// Use this for initialization
	public PFSkillTalkCook() : base()
	{
	}

	public override void Awake()
	{
		base.Awake();
	}
	#endregion
	
	
	#region public member methods
	
	/// <summary>
	/// Requires a dish the other chef is cooking and a guest table from FindRandomGuestTable; if
	/// either search gives -1, the skill ends.
	/// </summary>
	public override void BeginSkill()
	{
		int nFoodTableIndex             = -1;
        // This is passed as an out argument, so FindRandomGuestTable always overwrites the
        // starting 0 before it is used.
        int nGuestIndexIndex            = 0;
					
		base.BeginSkill();
		
		// 作成対象
		m_nID = -1;
		
		// ドウであれば、作成中のピザを取得
		if (E_NPC.PastaChef == m_eNPCType) {
			m_nID = PFMgr.Inst.m_MainFood.FindCooking(E_FOOD_TYPE.E_FOOD_PIZZA);
		// ピザであれば、作成中のパスタを取得
		}else {
			m_nID = PFMgr.Inst.m_MainFood.FindCooking(E_FOOD_TYPE.E_FOOD_PASTA);
		}

		// 該当のテーブル取得
		if (-1 != m_nID ) {
			
			// フードを配る台を探索
			// 客
			if (-1 != (nFoodTableIndex = PFMgr.Inst.m_Interior.FindRandomGuestTable(out nGuestIndexIndex))) {
			
				// オーダー登録
				S_WorkerOrder stOrder = new S_WorkerOrder();
				// Order state 21 carries the table in nObjIndex, the dish in nTableIndex and the
				// guest in nGuestIndex. SetHoldNPC then holds that guest, and UpdateFoodAmount
				// changes the dish by CeilToInt(m_fAmount).
				stOrder.nState = 21;
				stOrder.nObjIndex = nFoodTableIndex;
				stOrder.nTableIndex = m_nID;
				stOrder.nGuestIndex = nGuestIndexIndex;
				PFMgr.Inst.m_NPC.AddOrder(m_eNPCType, stOrder, 1);
				
				// スキャン阻止
				PFMgr.Inst.m_NPC.SetHoldNPC(nGuestIndexIndex);
				
				// フード状態更新
				PFMgr.Inst.m_MainFood.UpdateFoodAmount(m_nID, Mathf.CeilToInt(m_fAmount));
		
			}else {
				EndSkill();
			}
		}else {
			EndSkill();
		}
	}
	#endregion
	
	
	#region protected member methods
	
	// 説明文作成
	protected override string _GetDescText()
	{
		// 削減アイテム数セット
		m_fAmount = PFConfig.GetNpcSkillTalkCook(m_eNPCType);
		
		// テキスト作成
		return string.Format(PFXmlMgr.Inst.m_xmlText.GetText("TEXT_SKILL_TALK_COOK"), Mathf.Abs(Mathf.CeilToInt(m_fAmount)));
	}
	#endregion
}
	
	
///////////////////////////////////////////////////////////////////////////////////////////////////
// 配膳人の社交
///////////////////////////////////////////////////////////////////////////////////////////////////
[AddComponentMenu("PizzaHolic/Skill/TalkServing")]
public class PFSkillTalkServing : PFSKillBase
{
	#region constructors
	
	// Use this for initialization
	public PFSkillTalkServing() : base()
	{
	}
	
	public override void Awake()
	{
		base.Awake();
	}
	#endregion
	
	
	#region public member methods
	
	/// <summary>
	/// Only a guest table is needed, and m_nID stores the table index rather than a dish id.
	/// </summary>
	public override void BeginSkill()
	{
		base.BeginSkill();
		
		int nFoodTableIndex             = -1;
        // The starting -1 is replaced through the out argument of FindRandomGuestTable.
        int nGuestIndexIndex            = -1;

		// フードを配る台を探索
		// 客
		if (-1 != (nFoodTableIndex = PFMgr.Inst.m_Interior.FindRandomGuestTable(out nGuestIndexIndex))) {
			m_nID = nFoodTableIndex;
			
			// オーダー登録
			S_WorkerOrder stOrder = new S_WorkerOrder();
			stOrder.nState = 21;
			// Here the table goes into nTableIndex and nObjIndex is left unset, unlike
			// PFSkillTalkCook.
			stOrder.nTableIndex = nFoodTableIndex;
			stOrder.nGuestIndex = nGuestIndexIndex;
			// The cast truncates toward zero, so an amount of 2.9 is sent as 2.
			stOrder.nPrice = (int)m_fAmount;
			PFMgr.Inst.m_NPC.AddOrder(m_eNPCType, stOrder, 1);
			
			// スキャン阻止
			PFMgr.Inst.m_NPC.SetHoldNPC(nGuestIndexIndex);

		}else {
			EndSkill();
		}
	}
	#endregion
	
	
	#region protected member methods
	
	// 説明文作成
	protected override string _GetDescText()
	{
		// 削減アイテム数作成
		m_fAmount = PFConfig.GetNpcSkillTalkServe(m_eNPCType);
		
		// テキスト作成
		return string.Format(PFXmlMgr.Inst.m_xmlText.GetText("TEXT_SKILL_TALK_SERVING"), Mathf.Abs(Mathf.CeilToInt(m_fAmount)));
	}
	#endregion
}


///////////////////////////////////////////////////////////////////////////////////////////////////
// 料理人の味覚保持
///////////////////////////////////////////////////////////////////////////////////////////////////
[AddComponentMenu("PizzaHolic/Skill/TasteCook")]
public class PFSkillTasteCook : PFSKillBase
{
	#region constructors
	
	// Use this for initialization
	public PFSkillTasteCook() : base()
	{
	}
	
	public override void Awake()
	{
		base.Awake();
	}
	#endregion
	
	
	#region public member methods
	
	/// <summary>
	/// FindRandomIndex(1) picks a counter table entry, and -1 ends the skill. The order is queued
	/// before the table is looked up, so it stays queued even if Find returns null, though no money
	/// changes then.
	/// </summary>
	public override void BeginSkill()
	{
		base.BeginSkill();
		
		// 取得データ
		m_nID = PFMgr.Inst.m_FoodTable.FindRandomIndex(1);
		
		// プレイヤー料理をカウンタに置いていれば
		if (-1 != m_nID) {
			
			// オーダー登録
			S_WorkerOrder stOrder = new S_WorkerOrder();
			stOrder.nState = 23;
			stOrder.nObjIndex = m_nID;
			PFMgr.Inst.m_NPC.AddOrder(m_eNPCType, stOrder, 1);
			
			// 取得情報
			S_FoodTable pFoodTable = PFMgr.Inst.m_FoodTable.Find(m_nID);
			// The cast applies before the multiplication: m_fAmount 1.5 with nPrice 100 gives 1 *
			// 100 = 100, which goes to UpdateMoney and to the server call's third argument.
			if (null != pFoodTable) {
				
				// ユーザー更新
				PFMgr.Inst.m_User.UpdateMoney((int)m_fAmount * pFoodTable.stFoodXml.nPrice, pFoodTable.objectFoodTable.image, null, PFData.Inst.cameraInterior);
				PFWebSendChar.UpdateMoney(PFMgr.Inst.m_User.money, PFMgr.Inst.m_User.cash, (int)m_fAmount * pFoodTable.stFoodXml.nPrice, 0, 0, 0);
			}
		}else {
			
			// ピザが見つからなかったので、終了
			EndSkill();
		}
	}
	
	public override void EndSkill()
	{
		base.EndSkill();
	}
	#endregion
	
	
	#region protected member methods
	
	// 説明文作成
	protected override string _GetDescText()
	{
		// 削減アイテム数セット
		m_fAmount = PFConfig.GetNpcSkillTasteCook(m_eNPCType);
		
		// テキスト作成
		return string.Format(PFXmlMgr.Inst.m_xmlText.GetText("TEXT_SKILL_TASTE_COOK"), Mathf.Abs(Mathf.CeilToInt(m_fAmount)));
	}
	#endregion
}


///////////////////////////////////////////////////////////////////////////////////////////////////
// 配膳人の味覚保持
///////////////////////////////////////////////////////////////////////////////////////////////////
[AddComponentMenu("PizzaHolic/Skill/TasteServing")]
public class PFSkillTasteServing : PFSKillBase
{
	// プレイヤーのサイフが軽くなります
	#region constructors
	
	// Use this for initialization
	public PFSkillTasteServing() : base()
	{
	}
	
	public override void Awake()
	{
		base.Awake();
	}
	#endregion
	
	
	#region public member methods

	/// <summary>
	/// Uses the same search as PFSkillTasteCook, but queues order state 22 with the index in
	/// nTableIndex, and money goes down.
	/// </summary>
	public override void BeginSkill()
	{
		base.BeginSkill();
		
		// 取得データ
		m_nID = PFMgr.Inst.m_FoodTable.FindRandomIndex(1);
		
		// プレイヤー料理をカウンタに置いていれば
		if (-1 != m_nID) {
			
			// オーダー登録
			S_WorkerOrder stOrder = new S_WorkerOrder();
			stOrder.nState = 22;
			stOrder.nTableIndex = m_nID;
			PFMgr.Inst.m_NPC.AddOrder(m_eNPCType, stOrder, 1);
			
			// 取得情報
			S_FoodTable pFoodTable = PFMgr.Inst.m_FoodTable.Find(m_nID);
			// Here the product is cast instead: m_fAmount 1.5 with nPrice 100 gives 150, which
			// UpdateMoney takes off and the server call receives as its fifth argument.
			if (null != pFoodTable) {
			
				// ユーザー更新
				PFMgr.Inst.m_User.UpdateMoney(-(int)(m_fAmount * pFoodTable.stFoodXml.nPrice), pFoodTable.objectFoodTable.image, null, PFData.Inst.cameraInterior);
				PFWebSendChar.UpdateMoney(PFMgr.Inst.m_User.money, PFMgr.Inst.m_User.cash, 0, 0, (int)(m_fAmount * pFoodTable.stFoodXml.nPrice), 0);
			}
		}else {
			
			// ピザが見つからなかったので、終了
			EndSkill();
		}
	}
	
	public override void EndSkill()
	{
		base.EndSkill();
	}
	#endregion
	
	#region protected member methods
	
	// 説明文作成
	protected override string _GetDescText()
	{
		// 削減アイテム数セット
		m_fAmount = PFConfig.GetNpcSkillTasteServe(m_eNPCType);
		
		// テキスト作成
		return string.Format(PFXmlMgr.Inst.m_xmlText.GetText("TEXT_SKILL_TASTE_SERVING"), Mathf.Abs(Mathf.CeilToInt(m_fAmount)));
	}
	#endregion
}
