/*
 * Orders inventory entries by ascending nId, so sorting lists them from lowest id upward.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


// Custom Comparer
public class CompInven : IComparer<S_Inven> 
{
	public int Compare(S_Inven lhs, S_Inven rhs)
	{
		if(lhs.nId > rhs.nId) return 1;
		if(lhs.nId < rhs.nId) return -1;
		return 0;
	}
}
