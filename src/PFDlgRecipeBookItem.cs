/*
 * Fills one recipe-book entry for a food from its XML list entry, its mastery XML and the player's
 * mastery record. Setting id is the only entry point: it stores the food ID and, if all three
 * lookups succeed, writes the name, price, stars, materials, bonus icons, experience bar, cook
 * time and food images. A linked achievement that is not yet rewarded puts the entry in hidden
 * mode, which swaps most values for placeholder text. The setter also computes m_nLevelCount,
 * which CheckLimitedLv (run on every OnEnable) uses to show only as many star icons as the food
 * has real mastery levels.
 */
using UnityEngine;

public class PFDlgRecipeBookItem : MonoBehaviour
{
	public int id
	{
		set
		{
			m_nFoodID = value;
			
			S_FOODLIST stXml;
			S_MasteryXML stMasteryXml;
			// Nothing is changed unless both XML entries and the player's mastery record exist, so
			// a failed lookup leaves the labels as they were.
			if( PFXmlMgr.Inst.m_xmlFoodList.GetData( value, out stXml ) && PFXmlMgr.Inst.m_xmlFoodMastery.GetData( value, out stMasteryXml ) )
			{
				// Info.
				S_FoodMastery stMastery;
				
				if( null != ( stMastery = PFMgr.Inst.m_FoodMastery.Find( value ) ) )
				{
					m_stAchievement	= PFMgr.Inst.m_Achievement.Find( stXml.nAchievementID );
					
					// An entry with no linked achievement is never hidden; one with an achievement
					// stays hidden until that achievement is rewarded.
					m_IsHidden	= ( null == m_stAchievement ) ? false : !m_stAchievement.IsReward;
					
					uiLabelName.text	= ( m_IsHidden ) ? PFXmlMgr.Inst.m_xmlText.GetHideString( PFXmlText.E_HIDE_TEXT.Name ) : PFUIDataMgr.CheckMultiLine( stXml.szName );
					uiLabelExp.text		= ( m_IsHidden ) ? PFXmlMgr.Inst.m_xmlText.GetHideString( PFXmlText.E_HIDE_TEXT.Exp ) : stXml.nExp.ToString();
					uiLabelAmount.text	= "x" + ( ( m_IsHidden ) ? PFXmlMgr.Inst.m_xmlText.GetHideString( PFXmlText.E_HIDE_TEXT.Amount ) : stXml.nAmount.ToString() );
					
					if( m_IsHidden )
						uiLabelMoney.text	= PFXmlMgr.Inst.m_xmlText.GetHideString( PFXmlText.E_HIDE_TEXT.Price );
					else
					{
						int nPrice = stXml.nPrice;
						
						// Without the IncPrice mastery bonus the displayed price is 80% of the XML
						// price, floored: 125 shows as 100, 99 as 79.
						if( !PFMgr.Inst.m_FoodMastery.IsBonus( value, E_MasteryBonus.IncPrice ) )
							nPrice = Mathf.FloorToInt( nPrice * 0.8f ); // Cast & Rounded.
							
						uiLabelMoney.text	= nPrice.ToString();
					}
					
					// Starts from the configured maximum and loses one for each mastery level
					// whose required exp is 0, so a table with two zero entries in five slots
					// leaves 3 real levels.
					m_nLevelCount	= PFXmlMgr.Inst.m_xmlConfig.m_nMaxSizeupPoint;
					
					// Level.
					for( int i = 0; i < uiImageLevel.Length; i++ )
					{
						// Reads nExp at every star index, so the mastery exp table needs at least
						// as many entries as uiImageLevel.
						if( 0 == stMasteryXml.nExp[i] )
							m_nLevelCount--;
						
						if( i < stMastery.vcLv.value )
							uiImageLevel[i].spriteName	= "Ui_MainFood_Item_Progress_Star01";
						else
							uiImageLevel[i].spriteName	= "Ui_MainFood_Item_Progress_Star00";
					}
					
					// Material.
					for( int i = 0; i < stMaterails.Length; i++ )
					{
						// Slots past the end of the XML list, or whose material ID is 0, are
						// switched off, so unused material slots never show old data.
						if( i < stXml.nReqMaterialID.Length && 0 != stXml.nReqMaterialID[i] )
						{
							int nMaterialCount	= stXml.nReqMaterialAmount[i];
							
							// Without the DecMtrl bonus each material amount is raised by 20%,
							// rounded up: 5 becomes 6, 10 becomes 12.
							if( !PFMgr.Inst.m_FoodMastery.IsBonus( value, E_MasteryBonus.DecMtrl ) )
								nMaterialCount	= Mathf.CeilToInt( nMaterialCount * 1.2f ); // Cast & Rounded.
							
							stMaterails[i].go.SetActive( true );
							
							// The material ID itself is used as the icon's sprite name.
							stMaterails[i].uiImageIcon.spriteName	= stXml.nReqMaterialID[i].ToString();
							stMaterails[i].uiImageIcon.color		= ( m_IsHidden ) ? PFConfig.m_colorBlackTrans : PFConfig.m_colorDefault;
							
							stMaterails[i].uiLabelAmount.text	= ( m_IsHidden ) ? PFXmlMgr.Inst.m_xmlText.GetHideString( PFXmlText.E_HIDE_TEXT.Amount ) : nMaterialCount.ToString();
							
							QUADELORWidget.ReSizeImage( stMaterails[i].uiImageIcon, PFConfig.m_ptImageSizeRecipeMatl );
						}
						else
							stMaterails[i].go.SetActive( false );
					}
					
					// Each of the three icons (price, material, time) gets its 00 sprite when the
					// current bonus combination includes that bonus and its 01 sprite otherwise. A
					// value outside the listed cases leaves the icons as they were.
					switch( (E_MasteryBonus) stMastery.vcBonus.value )
					{
					case E_MasteryBonus.None :
						uiImageUpgrade[0].spriteName	= "DlgReward_MasteryUp_BtnIcon_MoneyUp01";
						uiImageUpgrade[1].spriteName	= "DlgReward_MasteryUp_BtnIcon_MaterialUp01";
						uiImageUpgrade[2].spriteName	= "DlgReward_MasteryUp_BtnIcon_TimeDown01";
						break;
					case E_MasteryBonus.DecMtrl :
						uiImageUpgrade[0].spriteName	= "DlgReward_MasteryUp_BtnIcon_MoneyUp01";
						uiImageUpgrade[1].spriteName	= "DlgReward_MasteryUp_BtnIcon_MaterialUp00";
						uiImageUpgrade[2].spriteName	= "DlgReward_MasteryUp_BtnIcon_TimeDown01";
						break;
					case E_MasteryBonus.DecTime :
						uiImageUpgrade[0].spriteName	= "DlgReward_MasteryUp_BtnIcon_MoneyUp01";
						uiImageUpgrade[1].spriteName	= "DlgReward_MasteryUp_BtnIcon_MaterialUp01";
						uiImageUpgrade[2].spriteName	= "DlgReward_MasteryUp_BtnIcon_TimeDown00";
						break;
					case E_MasteryBonus.MtrlTime :
						uiImageUpgrade[0].spriteName	= "DlgReward_MasteryUp_BtnIcon_MoneyUp01";
						uiImageUpgrade[1].spriteName	= "DlgReward_MasteryUp_BtnIcon_MaterialUp00";
						uiImageUpgrade[2].spriteName	= "DlgReward_MasteryUp_BtnIcon_TimeDown00";
						break;
					case E_MasteryBonus.IncPrice :
						uiImageUpgrade[0].spriteName	= "DlgReward_MasteryUp_BtnIcon_MoneyUp00";
						uiImageUpgrade[1].spriteName	= "DlgReward_MasteryUp_BtnIcon_MaterialUp01";
						uiImageUpgrade[2].spriteName	= "DlgReward_MasteryUp_BtnIcon_TimeDown01";
						break;
					case E_MasteryBonus.MtrlPrice :
						uiImageUpgrade[0].spriteName	= "DlgReward_MasteryUp_BtnIcon_MoneyUp00";
						uiImageUpgrade[1].spriteName	= "DlgReward_MasteryUp_BtnIcon_MaterialUp00";
						uiImageUpgrade[2].spriteName	= "DlgReward_MasteryUp_BtnIcon_TimeDown01";
						break;
					case E_MasteryBonus.TimePrice :
						uiImageUpgrade[0].spriteName	= "DlgReward_MasteryUp_BtnIcon_MoneyUp00";
						uiImageUpgrade[1].spriteName	= "DlgReward_MasteryUp_BtnIcon_MaterialUp01";
						uiImageUpgrade[2].spriteName	= "DlgReward_MasteryUp_BtnIcon_TimeDown00";
						break;
					case E_MasteryBonus.MtrlTimePrice :
						uiImageUpgrade[0].spriteName	= "DlgReward_MasteryUp_BtnIcon_MoneyUp00";
						uiImageUpgrade[1].spriteName	= "DlgReward_MasteryUp_BtnIcon_MaterialUp00";
						uiImageUpgrade[2].spriteName	= "DlgReward_MasteryUp_BtnIcon_TimeDown00";
						break;
					}
					
					// BonusPoint.
					if( stMastery.vcLv.value >= PFXmlMgr.Inst.m_xmlConfig.m_nMaxSizeupPoint || stMastery.vcLv.value == stMasteryXml.nLimitLv )
					{
						// Sets the position just below 1 rather than using min/max, so a maxed
						// entry shows a nearly full bar whatever its exp values.
						uiProgressExp.pos	= 0.999f;
						uiLabelCurrent.text	= "Max";
						uiLabelMax.text		= "Max";
					}
					else
					{
						uiLabelCurrent.text	= ( m_IsHidden ) ? PFXmlMgr.Inst.m_xmlText.GetHideString( PFXmlText.E_HIDE_TEXT.Exp ) : stMastery.vcExp.value.ToString();
						uiLabelMax.text		= ( m_IsHidden ) ? PFXmlMgr.Inst.m_xmlText.GetHideString( PFXmlText.E_HIDE_TEXT.Exp ) : stMasteryXml.nExp[stMastery.vcLv.value].ToString();
						
						// The target is the exp needed at the current level index: at level 2 the
						// bar runs up to nExp[2].
						uiProgressExp.max	= stMasteryXml.nExp[stMastery.vcLv.value];
						uiProgressExp.min	= stMastery.vcExp.value;
					}
					
					// Without the DecTime bonus the cook time grows by 20%, rounded up: 100
					// seconds becomes 120.
					if( !PFMgr.Inst.m_FoodMastery.IsBonus( value, E_MasteryBonus.DecTime ) )
					{
						stXml.nCookTime	= Mathf.CeilToInt( stXml.nCookTime * 1.2f ); // Cast & Rounded.
					}
					
					_SetTime( stXml.nCookTime );
					
					// Draw Icon.
					S_PartsFoodXml stFoodXml;
					
					if( PFXmlMgr.Inst.m_xmlPartsFood.GetData( value, out stFoodXml ) )
					{
						uiImageFood[0].atlas		= PFResource.FindAtlas( "A_Food" );
						uiImageFood[0].spriteName	= stFoodXml.strDish;
						uiImageFood[0].MakePixelPerfect();
						
						if( null != uiImageHidden )
						{
							if( m_IsHidden )
							{
								uiImageHidden.atlas			= PFResource.FindAtlas( "A_Food" );
								uiImageHidden.spriteName	= "Ui_HiddenMenuIcon";
								
								uiImageHidden.MakePixelPerfect();
							}
							else
							{
								uiImageHidden.spriteName	= null;
							}
						}
						
						// A hidden entry keeps only the first topping layer, and makes it fully
						// transparent below, so the dish alone is visible.
						int nImageCnt	= ( m_IsHidden ) ? 1 : stFoodXml.nImageCnt;
						
						for( int i = 0; i < uiImageFood.Length - 1; i++ )
						{
							// Slot 0 of uiImageFood holds the dish, so topping layer i from
							// strImage goes into slot i + 1.
							int nIndex	= i + 1; // Index0 is Dish.
							
							if( i < nImageCnt )
							{
								uiImageFood[nIndex].atlas		= PFResource.FindAtlas( "A_Food" );
								uiImageFood[nIndex].spriteName	= stFoodXml.strImage[i];
								
								uiImageFood[nIndex].MakePixelPerfect();
								
								if( m_IsHidden )
									uiImageFood[nIndex].color	= new Color32( 255, 255, 255, 0 );
								else
									uiImageFood[nIndex].color	= PFConfig.m_colorDefault;
							}
							else
							{
								// Clearing the sprite name blanks slots beyond the food's image
								// count, so layers left from an earlier food do not show.
								uiImageFood[nIndex].spriteName	= null;
							}
						}
					}
				}
			}
		}
	}
	
	#region - MonoBehaviour -
	private void Start()
	{
	}
	
	private void OnEnable()
	{
		// Re-applies the level limit each time the entry is shown. It uses the values stored by
		// the last id assignment.
		CheckLimitedLv();
	}
	#endregion

	/// <summary>
	/// Builds "H hour M min S sec" from a count of seconds and skips any part that is zero. For
	/// example, 3725 gives 1 hour, 2 min and 5 sec, 60 gives only the minutes part, and 0 gives an
	/// empty label. In hidden mode each number becomes the hide string, but the unit texts stay.
	/// </summary>
	private void _SetTime( int nTime )
	{
		string szValue	= string.Empty;
		
		if( 1 <= nTime/3600 )
			szValue	+= ( ( ( m_IsHidden ) ? PFXmlMgr.Inst.m_xmlText.GetHideString( PFXmlText.E_HIDE_TEXT.Time ) : ( nTime/3600 ).ToString() ) + PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_HOUR" ) + " " );
		
		if( 1 <= nTime/60%60 )
			szValue	+= ( ( ( m_IsHidden ) ? PFXmlMgr.Inst.m_xmlText.GetHideString( PFXmlText.E_HIDE_TEXT.Time ) : ( nTime/60%60 ).ToString() ) + PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_MIN" ) + " " );
		
		if( 1 <= nTime%60 )
			szValue	+= ( ( ( m_IsHidden ) ? PFXmlMgr.Inst.m_xmlText.GetHideString( PFXmlText.E_HIDE_TEXT.Time ) : ( nTime%60 ).ToString() ) + PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_SEC" ) );

		uiLabelTime.text	= szValue;
	}
	
	/// <summary>
	/// 레시피북 아이템의 레벨 아이콘 개수를 마스터리 레벨 수에 맞게 줄여줍니다.
	/// </summary>
	public void CheckLimitedLv()
	{
		S_MasteryXML stMasteryXml;
		
		if( PFXmlMgr.Inst.m_xmlFoodMastery.GetData( m_nFoodID, out stMasteryXml ) )
		{
			S_FoodMastery stMastery;
			
			stMastery	= PFMgr.Inst.m_FoodMastery.Find( m_nFoodID );
			
			if( null != stMastery )
			{
				// Indexes uiImageLevel up to the configured maximum, so that array needs at least
				// that many entries.
				for( int i = 0; i < PFXmlMgr.Inst.m_xmlConfig.m_nMaxSizeupPoint; i++ )
				{
					// Icons at or past the real level count get the empty sprite and are
					// deactivated. The rest are switched on and drawn as filled or empty stars,
					// following the player's level.
					if( i >= m_nLevelCount )
					{
						uiImageLevel[i].spriteName	= "Icon_MasteryEmpty";
						
						uiImageLevel[i].gameObject.SetActive( false );
					}
					else
					{
						if( i < stMastery.vcLv.value )
							uiImageLevel[i].spriteName	= "Ui_MainFood_Item_Progress_Star01";
						else
							uiImageLevel[i].spriteName	= "Ui_MainFood_Item_Progress_Star00";
						
						uiImageLevel[i].gameObject.SetActive( true );
					}
				}
			}
		}
	}
	#region - serialize -
	public QUADELORDragableItem			uiDragableItem;
	public QUADELORImage[]					uiImageFood;
	public QUADELORImage[]					uiImageLevel;
	public QUADELORImage[]					uiImageUpgrade;
	public QUADELORImage					uiImageHidden;
	public S_Material[]					stMaterails;
	
	public QUADELORLabel					uiLabelName;
	public QUADELORLabel					uiLabelTime;
	public QUADELORLabel					uiLabelAmount;
	public QUADELORLabel					uiLabelMoney;
	public QUADELORLabel					uiLabelExp;
	public QUADELORProgressBar				uiProgressExp;
	public QUADELORLabel					uiLabelCurrent;
	public QUADELORLabel					uiLabelMax;
	
	private S_Achievement				m_stAchievement;
	/// <summary>
	/// Set by the id setter and read by _SetTime, so the time label follows the same hidden state
	/// as the other labels.
	/// </summary>
	private bool						m_IsHidden;
	
	/// <summary>
	/// Number of real mastery levels, worked out in the id setter and read by CheckLimitedLv.
	/// </summary>
	private int							m_nLevelCount;
	
	private int							m_nFoodID;
	#endregion
	
	#region - class -
	[System.Serializable]
	public class S_Material
	{
		public GameObject				go;
		public QUADELORImage				uiImageIcon;
		public QUADELORLabel				uiLabelAmount;
	}
	#endregion
}
