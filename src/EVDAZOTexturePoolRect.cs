using UnityEngine;
using System.Collections.Generic;

public partial class EVDAZOTexturePool : MonoBehaviour
{
	/// <summary>
	/// Finds room for texSrc, less its trimmed margins, plus a padding border on every side, on a
	/// page of size index nIndex. The free rectangles are sorted smallest first, so the first that
	/// fits is the tightest; it is cut into the slot, the strip to its right and the strip above.
	/// Returns null when no page has room (the caller adds a page and asks again).
	/// </summary>
	private S_Texture _FindRect(out Rect rc, Texture2D texSrc, Rect rcPadding, int nIndex)
	{
		float fWidth	= texSrc.width - rcPadding.width - rcPadding.x + (m_nPadding * 2);
		float fHeight	= texSrc.height - rcPadding.height - rcPadding.y + (m_nPadding * 2);

		foreach( S_Texture texture in m_listTexture )
		{
			if( nIndex != texture.nIndex )
			{
				continue;
			}

			for( int i = 0; i < texture.listFree.Count; i++ )
			{
				Rect rcFree = texture.listFree[i];
				if( fWidth > rcFree.width || fHeight > rcFree.height )
				{
					continue;
				}

				rc = new Rect(rcFree.x, rcFree.y, fWidth, fHeight);

				texture.listFree.RemoveAt(i);
				if( fWidth < rcFree.width )
				{
					texture.listFree.Add(new Rect(rcFree.x + fWidth, rcFree.y, rcFree.width - fWidth, fHeight));
				}
				if( fHeight < rcFree.height )
				{
					texture.listFree.Add(new Rect(rcFree.x, rcFree.y + fHeight, rcFree.width, rcFree.height - fHeight));
				}
				texture.listFree.Sort(new S_Texture.CompRect());

				texture.listAlloc.Add(rc);
				return texture;
			}
		}

		rc = new Rect();
		return null;
	}
}
