/*
 * Fills a simple recipe entry straight from the food list XML: name, amount, base price, image,
 * required materials and cook time. Unlike the recipe-book entry, it applies no mastery
 * adjustments and no hidden mode. Setting id does all the work, and only when the XML lookup
 * succeeds.
 */
using UnityEngine;

public class PFDlgRecipeBookItemInstant : MonoBehaviour
{
	public int id
	{
		set
		{
			S_FOODLIST stXml;
			
			if( PFXmlMgr.Inst.m_xmlFoodList.GetData( value, out stXml ) )
			{
				uiLabelName.text	= stXml.szName;
				uiLabelAmount.text	= "x " + stXml.nAmount.ToString();
				uiLabelMoney.text	= stXml.nPrice.ToString();
				
				uiImageFood.spriteName	= stXml.szImage;
				uiImageFood.MakePixelPerfect();
				
				for( int i = 0; i < stMaterails.Length; i++ )
				{
					// A slot is shown only when the XML has a non-zero material ID at that index,
					// and the raw amount is displayed without any mastery change.
					if( i < stXml.nReqMaterialID.Length && 0 != stXml.nReqMaterialID[i] )
					{
						stMaterails[i].go.SetActive( true );
						
						stMaterails[i].uiImageIcon.spriteName	= stXml.nReqMaterialID[i].ToString();
						stMaterails[i].uiLabelAmount.text		= stXml.nReqMaterialAmount[i].ToString();
						
						QUADELORWidget.ReSizeImage( stMaterails[i].uiImageIcon, PFConfig.m_ptImageSizeRecipeMatl );
					}
					else
						stMaterails[i].go.SetActive( false );
				}
				
				_SetTime( stXml.nCookTime );
			}
		}
	}
	
	#region - MonoBehaviour -
	private void Start()
	{
	}
	#endregion
	
	/// <summary>
	/// Same hour/min/sec format as the recipe book: zero parts are left out, so 90 seconds shows
	/// the minute and second parts and 0 gives an empty label.
	/// </summary>
	private void _SetTime( int nTime )
	{
		string szValue	= string.Empty;
		
		if( 1 <= nTime/3600 )
			szValue	+= ( ( nTime/3600 ).ToString() + PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_HOUR" ) + " " );
		
		if( 1 <= nTime/60%60 )
			szValue	+= ( ( nTime/60%60 ).ToString() + PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_MIN" ) + " " );
		
		if( 1 <= nTime%60 )
			szValue	+= ( ( nTime%60 ).ToString() + PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_SEC" ) );
		
		uiLabelTime.text	= szValue;
	}
	
	#region - serialize -
	public QUADELORDragableItem				uiDragableItem;
	public QUADELORImage						uiImageFood;
	public S_Material[]						stMaterails;
	
	public QUADELORLabel						uiLabelName;
	public QUADELORLabel						uiLabelTime;
	public QUADELORLabel						uiLabelAmount;
	public QUADELORLabel						uiLabelMoney;
	#endregion
	
	#region - class -
	[System.Serializable]
	public class S_Material
	{
		public GameObject					go;
		public QUADELORImage					uiImageIcon;
		public QUADELORLabel					uiLabelAmount;
	}
	#endregion
}
