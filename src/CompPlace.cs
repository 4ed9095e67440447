/*
 * Orders S_Place objects by ascending nItemIndex through the non-generic IComparer, casting both
 * arguments to S_Place first.
 */
using UnityEngine;
using System.Collections;

public class CompPlace : IComparer
{
	int IComparer.Compare(System.Object x, System.Object y)
	{
		S_Place left = (S_Place)x;
		S_Place right = (S_Place)y;
		
		if(left.nItemIndex > right.nItemIndex) return 1;
		if(left.nItemIndex < right.nItemIndex) return -1;
		return 0;
	}
}
