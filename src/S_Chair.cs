/*
 * Per-chair seating record holding its table, state, seated NPC and path points, plus a comparer
 * sorting chairs by nItemIndex ascending.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

#region S_Chair
public class S_Chair
{
	public int					nItemIndex;		// 정렬 인덱스
	
	public int					nTableIndex;	// 의자가 소속된 테이블의 인덱스
	public E_CHAIR_STATE		eState;			// 의자의 상태 : 비우기, 예약하기, 예약해서 기다리기
	public int					nNPCIndex;
	public List<Vector2>		listPath;	
	
	public S_Chair(int _nItemIndex)
	{
		nItemIndex = _nItemIndex;
		
		// -1 marks no table and no NPC assigned; the state starts as Total until set.
		nTableIndex = -1;
		eState = E_CHAIR_STATE.Total;
		nNPCIndex = -1;
		listPath = new List<Vector2>();	
	}
}
#endregion

#region CompChair
public class CompChair : IComparer<S_Chair> 
{
	public int Compare(S_Chair lhs, S_Chair rhs)
	{
		if(lhs.nItemIndex > rhs.nItemIndex) return 1;
		if(lhs.nItemIndex < rhs.nItemIndex) return -1;
		return 0;
	}
}
#endregion
