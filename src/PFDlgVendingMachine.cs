/*
 * Popup for one vending machine that shows its carbonated-water level and its drink item slots.
 * Setting id loads the machine's XML once per change: the first material is the water, and each
 * later one is given to an item slot wired to OnClickItem. ShowWindow fills current and maximum
 * amounts from the player's machine record, identified by index, and raises help hints when stock
 * is empty. Charging moves water from the food inventory into the machine, up to capacity. While
 * the popup is enabled the option timer is paused, and disabling it resumes the timer.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/UI/DlgVendingMachine")]
public class PFDlgVendingMachine : MonoBehaviour
{
	public QUADELORShow			uiShow
	{
		get
		{
			if( null == m_uiShow )
				m_uiShow	= GetComponent<QUADELORShow>();
			
			return m_uiShow;
		}
	}
	
	public int					index
	{
		get { return m_nIndex; }
		set
		{
			// Identifies the player's machine record used by ShowWindow and AddMaterial, separate
			// from the XML id.
			m_nIndex	= value;
		}
	}
	
	public int					nowItem
	{
		set
		{
			m_labelNow.text			= value.ToString();
			// Sets the bar's min to the current amount and its max through maxItem, and
			// OnClickCharge later reads both amounts back from the labels.
			m_progressWater.min		= value;
		}
	}
	
	public int					maxItem
	{
		set
		{
			m_labelMax.text			= value.ToString();
			m_progressWater.max		= value;
		}
	}
	
	public int					id
	{
		get { return m_nID; }
		set
		{
			// Re-runs only when the ID changes, so assigning the same ID again does not rebuild or
			// rewire the slots.
			if( m_nID != value )
			{
				m_nID	= value;

				S_OBJ_VendingMachine stXml;
				if( PFXmlMgr.Inst.m_xmlVMachine.GetData( m_nID, out stXml ) )
				{
					for( int i = 0; i < stXml.nMaterialCnt; i++ )
					{
						if( 0 == i )
						{
							m_nWaterID	= stXml.nMtrlList[i];
						}
						else
						{
							// Material i goes into item slot i - 1, so m_dlgItem needs at least
							// nMaterialCnt - 1 entries.
							m_dlgItem[i-1].id	= stXml.nMtrlList[i];
							
							QUADELORButtonMessage	uiButtonMessage	= m_dlgItem[i-1].gameObject.GetComponent<QUADELORButtonMessage>();
							uiButtonMessage.target					= gameObject;
							uiButtonMessage.functionName			= "OnClickItem";
						}
					}

					m_gridItem.Reposition();
				}
			}
		}
	}
	
	#region - MonoBehaviour -
	private void Awake()
	{
		// Moves the popup's position based on an 800x480 reference layout and the configured
		// source camera width.
		transform.position	= EVDAZOMath.GetPosition2Camera( 800.0f, 480.0f, transform.position, PFConfig.m_fSrcCameraWidth );
		
		m_labelName.text	= PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_CARBONATED_WATER" ) + ":";
		m_labelCharge.text	= PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_CHARGE" );
	}
	
	private void OnEnable()
	{
		if( QUADELORMgr.Inst.load )
			return;
		
		// Registers with the screen effect and pauses the option timer. Both steps are skipped
		// while the UI manager is loading.
		PFUIDataMgr.dlgScreenEffect.Add( gameObject );
		
		PFMgr.Inst.m_Option.PlayTimer( false );
	}
	
	private void OnDisable()
	{
		if( !QUADELORMgr.IsValid() )
			return;
		
		if( QUADELORMgr.Inst.load )
			return;
		
		PFMgr.Inst.m_Option.PlayTimer( true );
	}
	#endregion
	
	#region - event -
	public void ShowWindow( bool IsShow )
	{
		uiShow.show		= IsShow;
		
		if( IsShow )
		{
			m_btnCharge.gameObject.SetActive( false );
			uiSpriteEff.gameObject.SetActive( false );
			
			PFSoundMgr.Inst.Play( "27" );
			
			S_VendingMachine stVM	= PFMgr.Inst.m_VM.Find( m_nIndex );
			
			if( null == stVM )
			{
				// With no machine record the window stays shown with its previous values, after
				// the sound has played.
				return;
			}
			
			for( int i = 0; i < stVM.vcMaterials.Length; i++ )
			{
				if( 0 == i )
				{
					// Water capacity is 100 plus 4 per extra charge: 3 extra charges give 112.
					maxItem	= 100 + ( stVM.stItemXml.nAddChargeCount * 4 );
					nowItem	= stVM.vcMaterials[i].value;
					
					if( 0 >= stVM.vcMaterials[i].value )
					{
						PFMgr.Inst.m_Help.ShowHelpSimple( (int) E_Help_Simple.DrinkNotEnoughWater );
					}
				}
				else
				{
					m_dlgItem[i-1].index	= m_nIndex;
					
					// Each drink slot holds 25 plus one per extra charge: 3 extra charges give 28.
					m_dlgItem[i-1].maxItem	= 25 + stVM.stItemXml.nAddChargeCount;
					m_dlgItem[i-1].nowItem	= stVM.vcMaterials[i].value;
					
					m_dlgItem[i-1].SetSelectItem( false );
					
					// Only the first drink slot triggers the not-enough-material hint.
					if( 1 == i && 0 >= stVM.vcMaterials[i].value )
					{
						PFMgr.Inst.m_Help.ShowHelpSimple( (int) E_Help_Simple.DrinkNotEnoughMtrl );
					}
				}
			}
		}
		else
		{
			PFMgr.Inst.m_Help.CloseHelpSimple();
			PFMgr.Inst.m_Help.ShowHelpInfo( E_Help_Info.Vending, false );
		}
	}
	
	public void OnClickClose( GameObject go )
	{
		if( !gameObject.activeSelf )
			return;
		
		PFSoundMgr.Inst.Play( "6" );
		ShowWindow( false );
	}
	
	public void OnClickHelp( GameObject go )
	{
		PFMgr.Inst.m_Help.ShowHelpInfo( E_Help_Info.Vending, true );
	}
	
	public void OnClickItem( GameObject go )
	{
		int nSelItemID	= 0;
		
		// A null object leaves the selected ID at 0, which deselects every slot unless a slot has
		// ID 0. Clicks on a disabled slot are ignored.
		if( null != go )
		{
			PFDlgVendingMachineItem	dlgItem	= go.GetComponent<PFDlgVendingMachineItem>();
			
			if( !dlgItem.enable )
				return;
			
			nSelItemID	= dlgItem.id;
		}
		
		for( int i = 0; i < m_dlgItem.Length; i++ )
		{
			m_dlgItem[i].SetSelectItem( ( nSelItemID == m_dlgItem[i].id ) ? true : false );
		}
	}
	
	public void OnClickCharge( GameObject go )
	{
		if( 0 < m_dlgItem.Length )
		{
			// The water item in the food inventory is the charging source. When the player has
			// none, the window closes and the link to that material opens instead.
			S_COOKINVEN	stWaterInven	= PFMgr.Inst.m_FoodInven.Find( m_nWaterID );
			
			if( null != stWaterInven )
			{
				// Current and maximum amounts are read back from the label texts set by nowItem
				// and maxItem.
				int nMax	= SIXCommon.TryToParserInt( m_labelMax.text );
				int nNow	= SIXCommon.TryToParserInt( m_labelNow.text );
				int nAmount	= stWaterInven.vcAmount.value;
				
				// The transfer is clamped to the free space: max 112, now 100 and 30 in inventory
				// move 12, which leaves the bar at 112.
				if( nMax < nAmount + nNow )
				{
					nAmount	= nMax - nNow;
				}
				
				nNow	+= nAmount;
				nowItem	= nNow;
				
				PFSoundMgr.Inst.Play( "29" );
				
				PFMgr.Inst.m_VM.AddMaterial( m_nIndex, m_nWaterID, nAmount, false );
			}
			else
			{
				ShowWindow( false );
				
				PFUIDataMgr.Move2Link( E_Link.MaterialItem, m_nWaterID );
			}
		}
		
		// The charge button is hidden after every charge attempt, including the redirect case.
		m_btnCharge.gameObject.SetActive( false );
	}
	
	public void OnClickOverLap( GameObject go )
	{
		// Toggles the charge button and stops the help effect.
		m_btnCharge.gameObject.SetActive( !m_btnCharge.gameObject.activeSelf );
		
		ShowHelpEffect( false );
	}
	#endregion
	
	#region - private member -
	private Object FindItemObject()
	{
		// Only the drink food type maps to an item prefab, and any other ID returns null.
		E_FOOD_TYPE	eFoodType	= (E_FOOD_TYPE) m_nID;
		
		// General Only.
		switch( eFoodType )
		{
		case E_FOOD_TYPE.E_FOOD_DRINK :			return PFResource.FindUI( "DlgVendingMachineItem_Drink" );
		}
		
		return null;
	}
	#endregion
	
	#region - member -
	public void ShowHelpEffect( bool IsShow )
	{
		if( !IsShow )
		{
			// Rewinds to the first motion's begin frame when hiding, so the effect restarts from
			// its start when shown again.
			uiSpriteEff.selFrame	= uiSpriteEff.motions[0].beginFrame;
		}
		
		uiSpriteEff.gameObject.SetActive( IsShow );
	}
	
	public void ShowHelpItemEffect( bool IsShow )
	{
		if( null != m_dlgItem[0] )
		{
			if( !IsShow )
			{
				// Rewinds the first item's effect using the begin frame of this popup's own
				// effect's first motion.
				m_dlgItem[0].uiSpriteEff.selFrame	= uiSpriteEff.motions[0].beginFrame;
			}
			
			m_dlgItem[0].uiSpriteEff.gameObject.SetActive( IsShow );
		}
	}
	#endregion
	
	#region - serialize -
	public QUADELORProgressBar		m_progressWater;
	public QUADELORButton			m_btnCharge;
	public QUADELORGrid			m_gridItem;
	
	public QUADELORLabel			m_labelNow;
	public QUADELORLabel			m_labelMax;
	public QUADELORLabel			m_labelName;
	public QUADELORLabel			m_labelCharge;
	
	public QUADELORSprite			uiSpriteEff;
	
	public PFDlgVendingMachineItem[]	m_dlgItem;
	
	private QUADELORShow			m_uiShow;
	
	private int					m_nID;
	
	private int					m_nIndex;
	private int					m_nWaterID;
	#endregion
}
