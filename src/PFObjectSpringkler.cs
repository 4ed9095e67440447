/*
 * Sprinkler map object that shows its sprite only while the SpringCooler period item is held.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/Object/Springkler")]
public class PFObjectSpringkler : PFObjectBase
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

	//////////////////////////////////////////////////////////////////////////
	public override bool isEnable
    {
		get { return (m_nEnable == 1) ? true : false; }
        set 
		{
            // The assigned value is ignored. The base OnUpdate result is replaced by the item
            // check, so the sprite follows item ownership alone.
            int nEnable = (PFMgr.Inst.m_ItemPeirod.IsHaveItem(E_ITEM_USE.SpringCooler) == E_ItemPeriod_State.HaveItem) ? 1 : 0;

			if(image != null)
            {
	            if(m_nEnable != nEnable)
	            {
	                m_nEnable = nEnable;
					// The sprite is toggled only when the flag changes.
					m_image.enabled	= (m_nEnable == 1) ? true : false;
	            }
			}
        }
    }
	//////////////////////////////////////////////////////////////////////////

	public override void Start()
	{

	}

	private void Update()
	{
		if(PFData.IsValid() == false) return;

		OnUpdate();
	}
}
