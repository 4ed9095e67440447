/*
 * Table record keyed by nItemIndex holding its chairs and a placeholder food object, plus a
 * comparer sorting tables by nItemIndex ascending. The objectFood getter builds that object lazily
 * as an inactive game object on the Food layer, and the setter destroys the old one's game object
 * when a different one is assigned.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

#region S_Table
public class S_Table
{
	public int 				nItemIndex;		// 정렬 인덱스
	public ArrayList		arrayChair;	
	
	public PFObjectFood 	m_objectFood;	// 테이블에 푸드가 없을 때 보이는 오브젝트
	public bool				IsShowFood;
	
	public S_Table(int _nItemIndex)
	{
		nItemIndex = _nItemIndex;
		// arrayChair starts null, not empty, so callers must create it before adding chairs.
		arrayChair = null;
		
		m_objectFood = null;
		IsShowFood = false;
	}
	
	#region objectFood : 테이블에 푸드는 없을 때 사용
	public PFObjectFood objectFood
	{
		get
		{
			if(null == m_objectFood)
			{
				GameObject go = new GameObject("Table_Food");
				go.hideFlags = HideFlags.DontSave;
				go.layer = LayerMask.NameToLayer("Food");
				// Created inactive so it stays hidden until a caller activates it.
				go.SetActive(false);
				m_objectFood = go.AddComponent<PFObjectFood>();
				m_objectFood.index = nItemIndex;
				m_objectFood.imageFood.sortRect = false;
			}
			return m_objectFood;
		}
		set
		{
			// Assigning the same object does nothing; assigning null destroys the current one, and
			// the next get builds a fresh one.
			if(m_objectFood != value)
			{
				if(null != m_objectFood)
				{
					Object.Destroy(m_objectFood.gameObject);
				}
				m_objectFood = value;
			}
		}
	}
	#endregion
}
#endregion

#region CompTable
public class CompTable : IComparer<S_Table> 
{
	public int Compare(S_Table lhs, S_Table rhs)
	{
		if(lhs.nItemIndex > rhs.nItemIndex) return 1;
		if(lhs.nItemIndex < rhs.nItemIndex) return -1;
		return 0;
	}
}
#endregion
