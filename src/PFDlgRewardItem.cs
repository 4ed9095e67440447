//-----------------------------------------------------------------------------
//! @file	: PFDlgRewardItem.cs
//! @brief	: 보상 아이템 UI.
//-----------------------------------------------------------------------------

using UnityEngine;

[AddComponentMenu("PizzaHolic/UI/DlgRewardItem")]
public class PFDlgRewardItem : MonoBehaviour
{
	public QUADELORImage					m_imageItem;
	public QUADELORTexture					m_textureItem;
	public QUADELORImage					m_imageUnlock;
	public QUADELORLabel					m_labelAmount;

	S_ItemXML							m_stItemXml;
	int									m_nItemID;
	E_Reward							m_eType;
	Material							m_material;
	bool								m_IsUnlock = false;

	public int id
	{
		set { m_nItemID = value; }
	}

	public E_Reward type
	{
		get { return m_eType; }
		set
		{
			if (m_eType != value) {
				m_eType = value;
			}
		}
	}

	public string amount
	{
		set
		{
			// A text of exactly "0" hides the amount label. Any other text, including an empty
			// one, shows it.
			m_labelAmount.text = value;
			if (value.Equals("0")) {
				m_labelAmount.gameObject.SetActive(false);
			}
			else {
				m_labelAmount.gameObject.SetActive(true);
			}
		}
	}

	public string item
	{
		set
		{
			// The image is resized to the reward icon size only when the sprite name actually
			// changes.
			if (m_imageItem.spriteName != value) {
				m_imageItem.spriteName = value;

				QUADELORWidget.ReSizeImage(m_imageItem, PFConfig.m_ptImageSizeQuestReward);
			}
		}
	}

	void OnDestroy()
	{
		// Returns any loaded texture to the texture manager and destroys the material this row
		// created. Both belong to this row.
		_ReleaseTexture();
		if (null != m_material) {
			GameObject.DestroyImmediate(m_material);
		}
	}

	public void SetItem()
	{
		// The unlock badge defaults to off. Types with no case here, IncreaseFoodInven, and failed
		// data lookups all leave the badge hidden and the visuals unchanged.
		m_IsUnlock = false;
		switch (m_eType) {
		case E_Reward.Cash:
			// Currency-style icons sit at z 0. Item-based atlas icons use -0.1 so they render at a
			// different depth.
			_UpdateZPos(0f);
			m_imageItem.atlas = PFResource.FindAtlas("A_UI");
			item = "Ui_Achievement_List_RewardIcon_Cash";
			m_imageItem.gameObject.SetActive(true);
			m_textureItem.gameObject.SetActive(false);
			break;

		case E_Reward.Money:
			_UpdateZPos(0f);
			m_imageItem.atlas = PFResource.FindAtlas("A_UI");
			item = "Ui_Achievement_List_RewardIcon_Money";
			m_imageItem.gameObject.SetActive(true);
			m_textureItem.gameObject.SetActive(false);
			break;

		case E_Reward.Exp:
			_UpdateZPos(0f);
			m_imageItem.atlas = PFResource.FindAtlas("A_UI");
			item = "DlgQuest_RewardIcon_Xp";
			m_imageItem.gameObject.SetActive(true);
			m_textureItem.gameObject.SetActive(false);
			break;

		case E_Reward.Social:
			_UpdateZPos(0f);
			m_imageItem.atlas = PFResource.FindAtlas("A_UI");
			item = "Ui_Achievement_List_RewardIcon_Social";
			m_imageItem.gameObject.SetActive(true);
			m_textureItem.gameObject.SetActive(false);
			break;
		
		case E_Reward.ItemInterior:
		case E_Reward.UnlockInterior:
		case E_Reward.ItemPeriod:
			if (PFXmlMgr.Inst.m_xmlItem.GetItem(m_nItemID, out m_stItemXml)) {
				// Items with no atlas are loaded as a standalone texture from "Texture/<type
				// path>/<image>". The material is created once and then reused across rewards. The
				// previous texture is released before the new one is loaded.
				if (string.IsNullOrEmpty(m_stItemXml.szAtlas)) {
					_ReleaseTexture();
					if (null == m_material) {
						m_material = new Material( Shader.Find("Unlit/Transparent Colored") );
						m_textureItem.material = m_material;
					}
					string strFile = "Texture/" + PFXmlItem.GetPath(m_stItemXml.eType) + "/" + m_stItemXml.szImage;
					_UpdateTexture( EVDAZOTextureMgr.Inst.Load(m_stItemXml.strPackage, strFile, TextureFormat.ARGB32) );

					m_imageItem.gameObject.SetActive(false);
					m_textureItem.gameObject.SetActive(true);
				}
				else {
					_UpdateZPos(-0.1f);
					m_imageItem.atlas = PFResource.FindAtlas(m_stItemXml.szAtlas);
					item = m_stItemXml.szImage;

					m_imageItem.gameObject.SetActive(true);
					m_textureItem.gameObject.SetActive(false);
				}

				m_IsUnlock = (m_eType == E_Reward.UnlockInterior) ? true : false;
			}
			break;

		case E_Reward.ItemMaterial:
		case E_Reward.UnlockMaterial:
			S_MATERIAL matXml;
			// Material data is checked first, and the general item table is used as a fallback. In
			// both cases the badge shows only for UnlockMaterial.
			if (PFXmlMgr.Inst.m_xmlMaterial.GetData(m_nItemID, out matXml)) {
				_UpdateZPos(0f);
				m_imageItem.atlas = PFResource.FindAtlas(matXml.szAtlas);
				item = matXml.szImage;

				m_textureItem.gameObject.SetActive(false);
				m_imageItem.gameObject.SetActive(true);
				m_IsUnlock = (m_eType == E_Reward.UnlockMaterial) ? true : false;
			}
			else if (PFXmlMgr.Inst.m_xmlItem.GetItem(m_nItemID, out m_stItemXml)) {
				_UpdateZPos(-0.1f);
				m_imageItem.atlas = PFResource.FindAtlas(m_stItemXml.szAtlas);
				item = m_stItemXml.szImage;

				m_imageItem.gameObject.SetActive(true);
				m_textureItem.gameObject.SetActive(false);
				m_IsUnlock = (m_eType == E_Reward.UnlockMaterial) ? true : false;
			}
			break;

		case E_Reward.Unlock2F:
			_UpdateZPos(-0.1f);
			m_imageItem.atlas = PFResource.FindAtlas("A_Object");
			// The unlock icon uses a sprite named from the ID, so ID 12 gives "12_0_001".
			item = m_nItemID.ToString() + "_0_001";

			m_imageItem.gameObject.SetActive(true);
			m_textureItem.gameObject.SetActive(false);
			m_IsUnlock = true;
			break;

		case E_Reward.IncreaseFoodInven:
			break;
		}
		m_imageUnlock.gameObject.SetActive(m_IsUnlock);
	}

	public void SetCheckUnlock()
	{
		// Recomputes the badge from the reward type alone, ignoring whether the item data loaded.
		if (m_eType == E_Reward.UnlockInterior || m_eType == E_Reward.UnlockMaterial || m_eType == E_Reward.Unlock2F) {
			m_IsUnlock = true;
		}
		else {
			m_IsUnlock = false;
		}
		m_imageUnlock.gameObject.SetActive(m_IsUnlock);
	}

	void _UpdateTexture(Texture2D tex)
	{
		m_textureItem.mainTexture = tex;
		QUADELORWidget.ReSizeImage(m_textureItem, PFConfig.m_ptImageSizeQuestReward, EVDAZOTextureMgr.isLowMode);
	}

	void _UpdateZPos(float fZ)
	{
		Vector3 pos = m_imageItem.cachedTransform.localPosition;
		pos.z = fZ;
		m_imageItem.cachedTransform.localPosition = pos;
	}

	void _ReleaseTexture()
	{
		if (null != m_textureItem && null != m_textureItem.mainTexture) {
			Texture2D tex = m_textureItem.mainTexture as Texture2D;
			m_textureItem.mainTexture = null;

			EVDAZOTextureMgr.Inst.Remove(tex);
		}
	}

}
