/*
 * Shows one material slot in the daily-food dialog: its sprite, name, current fill and maximum.
 * `UpdateItem` sets the fill and the maximum, read from the running entry's item data.
 * `OnClickCharge` moves inventory into the slot up to that maximum. If the player has none of the
 * material, it closes the dialog and opens that material's link instead.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/UI/DlgDailyFoodItemMtrl")]
public class PFDlgDailyFoodItemMtrl : MonoBehaviour 
{
	public QUADELORButton	m_btnCharge;
	public QUADELORImage	m_imageItem;
	public QUADELORLabel	m_labelNow;
	public QUADELORLabel	m_labelMax;
	public QUADELORLabel	m_labelName;
	public QUADELORLabel	m_uilabelFill;

	public PFDlgDailyFood m_dlgDailyFood; 

	private int m_nMaterialID;
	public int id 
	{ 
		get { return m_nMaterialID; } 
		set 
		{ 
			// 값이 변경된 경우에만 설정함
			if (m_nMaterialID == value) 
			{
				return;
			}

			m_nMaterialID = value;
			if (PFXmlMgr.Inst.m_xmlMaterial.GetData(m_nMaterialID, out stXml)) 
			{
				m_imageItem.atlas = PFResource.FindAtlas( stXml.szAtlas );
				m_imageItem.spriteName = stXml.szImage;
                QUADELORWidget.ReSizeImage(m_imageItem, PFConfig.m_ptImageSizeFoodMtrl);
				m_labelName.text = stXml.szName;
			}
		} 
	}

	public PFDlgDailyFood parent { get{ return m_dlgDailyFood; } set { m_dlgDailyFood = value; } }

	private S_MATERIAL		stXml;
	private S_ItemXML		stItemXml;

	void Start () 
	{
		m_uilabelFill.text = PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_FILL" );
	}

	public void UpdateItem( int nAmount )
	{
		S_DailyFood stDaily = PFMgr.Inst.m_DailyFood.Find (m_dlgDailyFood.index);

		if(null != stDaily)
		{
			// Keeps the last item data when the entry is missing, so the maximum stays what it
			// was.
			stItemXml = stDaily.stItemXml;
		}

		// Maximum fill is 25 plus the item's extra charge count.
		m_labelMax.text = (stItemXml.nAddChargeCount + 25).ToString();
		m_labelNow.text = nAmount.ToString();
		m_labelNow.color = nAmount == 0 ? PFConfig.m_colorOut : PFConfig.m_colorDefault;
	}


	public void SetSelectItem( bool IsShow )
	{
		m_btnCharge.gameObject.SetActive( IsShow );
	}

	public void OnClickCharge( GameObject go )
	{
		if (0 != m_nMaterialID) 
		{
			S_COOKINVEN stIventory = PFMgr.Inst.m_FoodInven.Find(m_nMaterialID);
			if (null != stIventory) 
			{

				// The current fill is read back from the label text.
				int nSelect		= SIXCommon.TryToParserInt( m_labelNow.text );

				int nAmount		= stIventory.vcAmount.value;
				int nBurAmount	= stItemXml.nAddChargeCount + 25; 

				// Adds as much as fits. With a maximum of 30, a fill of 20 and 15 in inventory, it
				// adds 10 and the label shows 30.
				if(nBurAmount < (nAmount + nSelect) )
				{
					nAmount = nBurAmount - nSelect;
				}
				
				m_labelNow.text = (nSelect + nAmount).ToString();
				m_labelNow.color = (nSelect + nAmount) == 0 ? PFConfig.m_colorOut : PFConfig.m_colorDefault;
	
				PFMgr.Inst.m_DailyFood.AddMaterial (m_dlgDailyFood.index, m_nMaterialID, nAmount);
				PFSoundMgr.Inst.Play( stXml.szSound );
			}
			else
			{
				// With none of the material in inventory, the dialog closes and the player is sent
				// to that material's item link.
				m_dlgDailyFood.ShowWindow(false);
				PFUIDataMgr.Move2Link( E_Link.MaterialItem, (int)m_nMaterialID );
			}
			// 선택한 음식 재료 사용(충전)
		}
		// The charge button hides after every click, whatever happened.
		m_btnCharge.gameObject.SetActive( false );
	}
}
