/*
 * One gauge segment of the water tank; it caches its EVDAZOLayerSprite on first access so
 * PFObjectWaterTank can switch its frame.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/Object/WaterTankUnit")]
public class PFObjectWaterTankUnit : MonoBehaviour
{
	//////////////////////////////////////////////////////////////////////////

	EVDAZOLayerSprite	m_image;

	//////////////////////////////////////////////////////////////////////////
	public EVDAZOLayerSprite image
	{
		get
		{
			if(m_image == null)
			{
				m_image = gameObject.GetComponent<EVDAZOLayerSprite>();
			}

			return m_image;
		}
	}
}
