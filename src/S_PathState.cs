/*
 * Path-state record per item index that owns an optional icon image, plus a comparer sorting these
 * records by nItemIndex ascending. Setting icon to any non-empty string creates the icon once
 * under tmParent and shows it; null or empty hides it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

#region S_PathState
public class S_PathState
{
	public int nItemIndex;
	public EVDAZOLayerImage imageIcon;
	public Transform tmParent;
	
	public S_PathState(int _nItemIndex)
	{
		nItemIndex = _nItemIndex;
		imageIcon = null;
		tmParent = null;
	}
	
	public string icon
	{
		set
		{
			// The string's content is not used: any non-empty value just shows the icon, which is
			// created with fixed atlas and sprite names.
			if(!string.IsNullOrEmpty(value))
			{
				if(null == imageIcon)
				{
					// tmParent is passed to Create only here, on first use, so set it before the
					// first non-empty assignment.
					imageIcon = EVDAZOLayerImage.Create
					(	"Icon"
					,	LayerMask.NameToLayer("Interior")
					,	Vector3.zero
					,	tmParent
					,	EVDAZOTexturePool.Inst.FindAtlas("x")
					,	"x"
					,	Vector2.zero
					,	PFConfig.m_colorDefault 
					,	false
					);
					imageIcon.collision = false;
					imageIcon.depth = 5;
				}
				
				imageIcon.gameObject.SetActive(true);
			}
			else if(null != imageIcon)
			{
				imageIcon.gameObject.SetActive(false);	
			}
		}
	}
}
#endregion

#region CompPathState
public class CompPathState : IComparer<S_PathState> 
{
	public int Compare(S_PathState lhs, S_PathState rhs)
	{
		if(lhs.nItemIndex > rhs.nItemIndex) return 1;
		if(lhs.nItemIndex < rhs.nItemIndex) return -1;
		return 0;
	}
}
#endregion
