/*
 * Displays one food inventory cell, using an image for the item and a label for its amount.
 * Whether the cell is empty is stored entirely in whether those children are active. Setting the
 * amount recolors the label against the item's scaled inventory limit.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/UI/DlgFoodInvenItem")]
public class PFDlgFoodInvenItem : MonoBehaviour
{
	public QUADELORImage m_image;
	public QUADELORLabel m_label;

	private int m_nItemID;
	private int m_nAmount;

	public int id 
	{
		set
		{
			m_nItemID = value;
			// Resets the sprite and resizes it only when the id changes, which avoids redundant
			// resizing.
			if (m_image.spriteName != m_nItemID.ToString())
			{
				m_image.spriteName = m_nItemID.ToString();
				QUADELORWidget.ReSizeImage(m_image, PFConfig.m_ptImageSizeFoodInvenInfo);
			}
		}
	}

	public int nAmount
	{
		set
		{
			m_nAmount = value;
			m_label.text = m_nAmount.ToString();
			UpdateColor();
		}
	}

	public bool empty
	{
		get
		{
			// Reads back from whichever child exists, the image first; a cell with neither child
			// counts as empty.
			if (null != m_image) return !m_image.gameObject.activeSelf;
			if (null != m_label) return !m_label.gameObject.activeSelf;

			return true;
		}
		set
		{
			if (null != m_image) m_image.gameObject.SetActive(!value);
			if (null != m_label) m_label.gameObject.SetActive(!value);
		}
	}

	public void UpdateColor()
	{
		S_MATERIAL mat;
		if (PFXmlMgr.Inst.m_xmlMaterial.GetData(m_nItemID, out mat))
		{
			Color[] colors = { new Color(255.0f, 255.0f, 255.0f, 255.0f), new Color(255.0f, 000.0f, 000.0f, 255.0f) };
			// Index 0 while the amount is below the rounded-up scaled limit, index 1 once it
			// reaches it, e.g. 45 of 45 picks 1.
			m_label.color = colors[m_nAmount < Mathf.CeilToInt(mat.nLimitInven * PFMgr.Inst.m_FoodInven.incAmountRate) ? 0 : 1];
		}
	}
}
