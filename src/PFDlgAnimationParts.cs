/*
 * Plays a food's image layers one after another. SetData loads the parts data into the first count
 * layers. Enabling the component dims those layers to half alpha. Setting play to true restores
 * full alpha and resets each layer, and Update then starts the next layer once per second until
 * count is reached.
 */
using UnityEngine;

/// <summary>
/// 2012-08-30 : 개별 연출
/// </summary>
[AddComponentMenu("PizzaHolic/UI/AnimationParts")]
public class PFDlgAnimationParts : MonoBehaviour
{
	public PFDlgAnimControl[] m_layer;
	
	float m_fTime;
	int m_nSel;
	int m_nCount;
	bool m_IsPlay;

	public PFDlgAnimControl[] layers
	{
		get { return m_layer; }
		set { m_layer = value; }
	}

	public int count
	{
		get { return m_nCount; }
		set { m_nCount = value; }
	}
	
	public bool play
	{
		get { return m_IsPlay; }
		set {
			m_IsPlay = value;
			
			if(m_IsPlay) {
				// Touches only the first m_nCount layers, so count must not exceed the array
				// length.
				for(int i=0; i<m_nCount; ++i) {
					m_layer[i].m_ImageItem.alphaRate = 1.0f;
					m_layer[i].m_ImageSub.alphaRate = 1.0f;
					m_layer[i].m_sprite.alphaRate = 1.0f;
					m_layer[i].m_aniSlice.alphaRate = 1.0f;
					m_layer[i].m_ImageParts.alphaRate = 1.0f;
					m_layer[i].reset = true;
				}
			}
		}
	}

	void OnEnable()
	{
		if(QUADELORMgr.Inst.load) { return; }

		// Starting at 1.0 means the first layer starts on the first frame with a nonzero deltaTime
		// after play begins.
		m_fTime = 1.0f;
		m_IsPlay = false;
		
		for(int i=0; i<m_layer.Length; ++i) {
			if(i < m_nCount) {
				m_layer[i].m_ImageItem.alphaRate = 0.5f;
				m_layer[i].m_ImageSub.alphaRate = 0.5f;
				m_layer[i].m_sprite.alphaRate = 0.5f;
				m_layer[i].m_aniSlice.alphaRate = 0.5f;
				m_layer[i].m_ImageParts.alphaRate = 0.5f;
			}
		}
	}

	void Update()
	{
		if(m_IsPlay) {
			m_fTime += Time.deltaTime;
			
			if(1.0f < m_fTime) {
				m_fTime = 0.0f;
				m_layer[m_nSel].play = true;
				
				++m_nSel;
				// A layer whose type is 0 is skipped, but only one in a row. Two consecutive
				// type-0 layers leave the second one selected.
				if(m_nSel < m_nCount && 0 == (int)m_layer[m_nSel].type) {
					++m_nSel;
				}
				
				if(m_nSel >= m_nCount) {
					m_IsPlay = false;
				}
			}
		}
	}
	
	//레이어 셋
	public bool SetData(int nFoodID, out string szAtlas, out string szImage, bool IsHidden)
	{
		S_PartsFoodXml stParts;
		
		bool IsExist = PFXmlMgr.Inst.m_xmlPartsFood.GetData(nFoodID, out stParts);
		
		// A hidden food uses just its first layer, tinted with the black transparent colour.
		int nCount = IsHidden ? 1 : stParts.nImageCnt;
		Color32 color = IsHidden ? PFConfig.m_colorBlackTrans : PFConfig.m_colorDefault;

		m_nSel = 0;
		m_nCount = (IsExist) ? nCount : 0;
		
		if(IsExist) {
			for(int i=0; i<m_layer.Length; ++i) {
				// Every layer gets init, including those past the count, which are left otherwise
				// unset.
				m_layer[i].init = true;
				
				if(i < m_nCount) {
					m_layer[i].type = stParts.eType[i];
					m_layer[i].SetImageType(stParts.nAnimationID[i], stParts.strAtlas, stParts.strImage[i], (i+1), color);
					m_layer[i].SetData(stParts.nAnimationID[i]);
				}
			}
		}
		
		szAtlas = (IsExist) ? stParts.strAtlas : null;
		szImage = (IsExist) ? stParts.strCookFan : null;
		
		// When layer 0 has type 0, playback begins at layer 1. If the data was missing, this reads
		// whatever type layer 0 already had.
		if(0 == (int)m_layer[0].type) {
			++m_nSel;
		}
		
		return IsExist;
	}
}
