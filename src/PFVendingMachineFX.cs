/*
 * Each time the component is enabled it shows one randomly chosen sprite from the array. The sel
 * setter activates only the matching sprite, and only when the value changes.
 */
using UnityEngine;
using System;

[AddComponentMenu("PizzaHolic/Object/VendingMachineFX")]
public class PFVendingMachineFX : MonoBehaviour
{
	public EVDAZOLayerSprite[] sprites;

	private int m_nSel = -1;
	public int sel
	{
		get{return m_nSel;}
		set
		{
			if(m_nSel != value)
			{				
				m_nSel = value;
				for(int a=0;a<sprites.Length;++a)
				{					
					sprites[a].gameObject.SetActive((a==m_nSel)?true:false);
					sprites[a].MakePixelPerfect();
				}
			}
		}
	}
	
	void Start()
	{
		for(int a=0;a<sprites.Length;++a)
		{
			sprites[a].collision = false;
		}
	}

	void OnEnable()
	{
		sel = UnityEngine.Random.Range(0, sprites.Length);
	}
}
