/*
 * Base component for placed map objects. It holds an object id, an index, a food-object record, an
 * enable flag and a time span, and subclasses fill these in. Subclasses call OnUpdate each frame.
 * It works out availability from the record's requirements and assigns isEnable, so each
 * subclass's isEnable override decides what that assignment actually does. The owner's own scene
 * and a visited friend's scene use different requirement checks.
 */
using UnityEngine;

public class PFObjectBase : MonoBehaviour
{
	public int			m_dwID		= -1;
	protected int		m_nIndex	= 0;
    protected S_OBJ_FOOD		m_stObject	= new S_OBJ_FOOD();
	/// <summary>
	/// Starts at -1, which is neither 0 nor 1, so isEnable reads false at first, yet the first
	/// assignment of either value still counts as a change.
	/// </summary>
	protected int		m_nEnable	= -1;
	protected System.TimeSpan	m_timeSpan	= new System.TimeSpan();
	
	//////////////////////////////////////////////////////////////////////////
	public virtual int id
	{
		get { return m_dwID; }
		set { m_dwID = value; }
	}

	public virtual int index
	{
		get { return m_nIndex; }
		set { m_nIndex = value; }
	}
	//////////////////////////////////////////////////////////////////////////

    public S_OBJ_FOOD objXml
	{
		get { return m_stObject; }
		set { m_stObject = value; }
	}
	//////////////////////////////////////////////////////////////////////////

	public System.TimeSpan timeSpan
	{
		get { return m_timeSpan; }
	}

	//////////////////////////////////////////////////////////////////////////

	public virtual bool isEnable
	{
		get { return (m_nEnable == 1) ? true : false; }
		set 
		{
			int nEnable = value ? 1 : 0;
			if(m_nEnable != nEnable)
			{
				m_nEnable = nEnable;
			}
		}
	}
	//////////////////////////////////////////////////////////////////////////

	public virtual void Start() {}

	public void OnUpdate()
	{
		// Friend index "0" means the player's own scene. There the player's level, food mastery,
		// quest completion and interior item ownership must all be met.
		if("0" == PFMgr.Inst.m_Friend.index)
		{
			if(PFMgr.Inst.m_User.lv >= m_stObject.nReqUserLv &&
			   PFMgr.Inst.m_FoodMastery.totalsizeup >= m_stObject.nFoodLv &&
			   PFMgr.Inst.m_Quest.IsCompleteQuest(m_stObject.dwQuestID) &&
			   PFMgr.Inst.m_Interior.IsHaveItem(m_stObject.dwItemID))
			{
				isEnable = true;
			}
			else
			{
				isEnable = false;
			}
		}
		else
		{
			// In a visited scene only the friend's level, the friend's mastery and the visit quest
			// check apply; item ownership is not checked.
			if(PFMgr.Inst.m_Friend.level < m_stObject.nReqUserLv ||
			   PFMgr.Inst.m_Friend.mastery < m_stObject.nFoodLv ||
			   !PFMgr.Inst.m_Quest.IsCompleteQuestVisit(m_stObject.dwQuestID))
			{
				isEnable = false;
			}
			else
			{
				isEnable = true;
			}
		}

	}

	public virtual void Awake()			{}
    public virtual void OnClick()		{}
    public virtual void OnPress()       {}
    public virtual void OnUnPress()     {}
}
