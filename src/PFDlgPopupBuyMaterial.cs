/*
 * Instant-buy popup that fills a material up to its maximum. OnEnable asks PFBuyMaterial for the
 * money and cash price of the missing amount and shows only the nonzero prices. Yes checks
 * balances and inventory room, then adds the items, charges the user and reports the purchase
 * through PFWebSendCook. dlgAniMtrl must be set before the popup is enabled, since OnEnable reads
 * its id and amounts.
 */
using UnityEngine;

public class PFDlgPopupBuyMaterial : MonoBehaviour 
{
	public QUADELORShow 	uiShow;
	public GameObject 	goMoney;
	public GameObject 	goCash;
	public QUADELORGrid 	uiGrid;
	public QUADELORLabel 	uiLabelMoney;
	public QUADELORLabel 	uiLabelCash;
	public QUADELORLabel 	uiLabelYes;
	public QUADELORLabel 	uiLabelNo;
	public QUADELORLabel 	uiLabelText;
	public QUADELORImage	uiImageMaterial;
	public QUADELORLabel 	uiLabelAmount;

	private SIXValueCrypt 	m_vcMoney;
	private SIXValueCrypt 	m_vcCash;
	
	private SIXValueCrypt 	m_vcAmount;
	
	private PFDlgAnimationMtrl m_dlgAniMtrl;
	private PFDlgMainFood m_dlgMainFood;
	private PFDlgInstantFood m_dlgInstantFood;
	
	/// <summary>
	/// Created on first access with 0 and reused, so the same object is passed to PFBuyMaterial on
	/// each opening.
	/// </summary>
	public SIXValueCrypt vcMoney
	{
		get
		{
			if( null == m_vcMoney )
				m_vcMoney = new SIXValueCrypt(0);
			return m_vcMoney;
		}
	}
	
	public SIXValueCrypt vcCash
	{
		get
		{
			if( null == m_vcCash )
				m_vcCash = new SIXValueCrypt(0);
			return m_vcCash;
		}
	}

	public SIXValueCrypt vcAmount
	{
		get
		{
			if( null == m_vcAmount )
				m_vcAmount = new SIXValueCrypt(0);
			return m_vcAmount;
		}
	}
	
	public PFDlgAnimationMtrl	dlgAniMtrl {	set{	m_dlgAniMtrl = value;	}}
	public PFDlgMainFood		dlgMainFood {	set{	m_dlgMainFood = value;	}}
	public PFDlgInstantFood		dlgInstantFood {	set{	m_dlgInstantFood = value;	}}
	
	// Use this for initialization
	void Awake () 
	{
		uiLabelYes.text	= PFXmlMgr.Inst.m_xmlText.GetText("TEXT_YES");
		uiLabelNo.text	= PFXmlMgr.Inst.m_xmlText.GetText("TEXT_NO");
		uiLabelText.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_IMMEDIATELY_BUY");
	}
	
	void OnEnable()
	{
		if( QUADELORMgr.Inst.load )
			return;
		
		PFUIDataMgr.dlgScreenEffect.Add( gameObject );
				
		PFSoundMgr.Inst.Play("12");
		
		// Buys only the missing part; for example, a max of 10 with 3 held gives 7.
		vcAmount.value = m_dlgAniMtrl.nMaxAmount - m_dlgAniMtrl.nNowAmount;
		PFBuyMaterial.BuyMaterial( m_dlgAniMtrl.id, vcMoney, vcCash, vcAmount.value );
		
		// A zero or negative price hides its row before the grid is repositioned.
		if( 0 < vcMoney.value )
		{
			uiLabelMoney.text = vcMoney.value.ToString("n0");
			goMoney.SetActive( true );
		}else
		{
			goMoney.SetActive( false );
		}
		
		if( 0 < vcCash.value )
		{
			uiLabelCash.text = vcCash.value.ToString("n0");
			goCash.SetActive( true );
		}else
		{
			goCash.SetActive( false );
		}
		
		uiGrid.Reposition();

		
		S_MATERIAL stMtrl;
		if( PFXmlMgr.Inst.m_xmlMaterial.GetData( m_dlgAniMtrl.id , out stMtrl ) )
		{
			uiImageMaterial.atlas = PFResource.FindAtlas( stMtrl.szAtlas );
			uiImageMaterial.spriteName = stMtrl.szImage;
			uiImageMaterial.MakePixelPerfect();
		}
		
		uiLabelAmount.text = "x" + vcAmount.value.ToString();
	}
	
	/// <summary>
	/// Clears the food dialog references so a later opening refreshes only the dialogs set for it;
	/// dlgAniMtrl is kept.
	/// </summary>
	void OnDisable()
	{
		m_dlgMainFood 		= null;
		m_dlgInstantFood 	= null;
	}
	
	private void OnClickYes( GameObject go )
	{
		if( uiShow.show == false )
			return;
		
		PFSoundMgr.Inst.Play("7");
		
		// Money is checked before cash, so at most one shortfall popup shows. Its price is the
		// missing part; for example, a cost of 500 with 320 owned shows 180.
		if( vcMoney.value > PFMgr.Inst.m_User.money )
		{
			PFUIDataMgr.dlgPopupSocialMsgOK.price	= vcMoney.value - PFMgr.Inst.m_User.money;
			PFUIDataMgr.dlgPopupSocialMsgOK.popType = (int)E_POPUP.LackMoney1;
			PFUIDataMgr.dlgPopupSocialMsgOK.SetText( string.Empty );
			PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;
			return;
		}else if( vcCash.value > PFMgr.Inst.m_User.cash )
		{
			PFUIDataMgr.dlgPopupSocialMsgOK.price	= vcCash.value - PFMgr.Inst.m_User.cash;
			PFUIDataMgr.dlgPopupSocialMsgOK.popType = (int)E_POPUP.LackCash1;
			PFUIDataMgr.dlgPopupSocialMsgOK.SetText( string.Empty );
			PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;
			return;
		}
		
		E_FOODINVEN_STATE eFoodInven = PFMgr.Inst.m_FoodInven.GetUpdateItemState( m_dlgAniMtrl.id 
																				, vcAmount.value );
		
		// A full inventory also closes this popup, unlike the shortfall cases, which leave it
		// open.
		if( eFoodInven == E_FOODINVEN_STATE.Disable )
		{
            PFUIDataMgr.dlgPopupSocialMsgOK.popType = (int)E_POPUP.FoodInvenFull0;
			PFUIDataMgr.dlgPopupSocialMsgOK.SetText( string.Empty );
			PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;
			uiShow.show = false;
			return;
		}

		PFMgr.Inst.m_FoodInven.UpdateItem( m_dlgAniMtrl.id , vcAmount.value );

		if( null != m_dlgMainFood )
			m_dlgMainFood.SetAnimation();
		if( null != m_dlgInstantFood )
			m_dlgInstantFood.SetAnimation();
		m_dlgAniMtrl.uiShowBuy.show = false;
		// Charging happens before the report below, so LinkBuyMaterial receives the item amount
		// and balances as read after these updates, plus the prices paid.
		PFMgr.Inst.m_User.UpdateMoney( -vcMoney.value );
		PFMgr.Inst.m_User.UpdateCash( -vcCash.value );

        PFWebSendCook.LinkBuyMaterial(m_dlgAniMtrl.id, PFMgr.Inst.m_FoodInven.FindItemAmount(m_dlgAniMtrl.id), PFMgr.Inst.m_User.money, PFMgr.Inst.m_User.cash, vcMoney.value, vcCash.value);
		
		uiShow.show = false;
	}
	
	private void OnClickNo( GameObject go )
	{
		if( uiShow.show == false )
			return;
		
		PFSoundMgr.Inst.Play("6");
		
		uiShow.show = false;
	}
}
