/*
 * Controls one food entry in the daily-food list. Setting `id` loads the food's name, image and
 * required level. `SetSelectItem` shows the start button only once the player's total size-up
 * reaches that level. `OnClickStart` hands the food to the parent dialog, and `CheckReqLv` removes
 * the lock visuals once the level is met.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/UI/DlgDailyFoodItem")]
public class PFDlgDailyFoodItem : MonoBehaviour 
{
	public QUADELORLabel				m_labelName;
	public QUADELORImage				m_imageItem;
	public QUADELORLabel				m_labelStart;
	public QUADELORImage				m_imageLock;
	public QUADELORImage				m_imageMark;
	public QUADELORLabel				m_labelLv;
	public QUADELORButton				uiButtonStart;

	private PFDlgDailyFood			m_dlgDaily;
	
	private int						m_nFoodID;
	public int id 
	{ 
		get { return m_nFoodID; } 
		set 
		{
			m_nFoodID = value;
			S_FOODLIST stXml;
			S_DailyFoodXML stDailyXml;
			// Nothing is loaded unless the food exists in both the daily-food data and the food
			// list.
			if(PFXmlMgr.Inst.m_xmlDailyFood.GetData(m_nFoodID, out stDailyXml) && 
			   PFXmlMgr.Inst.m_xmlFoodList.GetData(m_nFoodID, out stXml))
			{
				m_labelName.text = stXml.szName;
				
				m_imageItem.atlas = PFResource.FindAtlas(stXml.szAtlas);	
				m_imageItem.spriteName = stXml.szImage;
                QUADELORWidget.ReSizeImage(m_imageItem, PFConfig.m_ptImageSizeDailyFood);

				m_nReqLv = stXml.nReqSizePt;
				m_labelLv.text = m_nReqLv.ToString();

				SetSelectItem(false);
			}
		} 
	}

	public PFDlgDailyFood parent { get{ return m_dlgDaily; } set { m_dlgDaily = value; } }

	private int m_nReqLv;

	// Use this for initialization
	void OnEnable () 
	{
		if (QUADELORMgr.Inst.load)
		{
			return;
		}

		SetSelectItem(false);
	}

	void Start () 
	{
		m_labelStart.text = PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_START_SALE" );
	
	}
	
	
	public bool SetSelectItem( bool IsShow )
	{
		// Reports false, and leaves the button unchanged, when selecting a food whose level
		// requirement isn't met. Deselecting always succeeds.
		if(IsShow && PFMgr.Inst.m_FoodMastery.totalsizeup < m_nReqLv)
		{
			return false;
		}

		uiButtonStart.gameObject.SetActive( IsShow );
		return true;
	}

	public void OnClickStart( GameObject go )
	{
		SetSelectItem( false );
		// `parent` must be set first; the dialog assigns it when it creates the item.
		m_dlgDaily.SetStartFood( m_nFoodID );
	}

	public void CheckReqLv()
	{
		if (PFMgr.Inst.m_FoodMastery.totalsizeup >= m_nReqLv)
		{
			if(null != m_labelLv)
			{
				// Destroys the lock visuals and clears each field, so later calls skip objects
				// that are already gone.
				Destroy( m_labelLv.gameObject );
				m_labelLv = null;
			}

			if(null != m_imageLock)
			{
				Destroy( m_imageLock.gameObject );
				m_imageLock = null;
			}

			if(null != m_imageMark)
			{
				Destroy( m_imageMark.gameObject );
				m_imageMark = null;
			}
		}
	}
}
