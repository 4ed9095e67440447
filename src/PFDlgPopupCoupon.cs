/*
 * Coupon entry popup. Update mirrors the edit box into a label grouped in fours with dashes, and
 * OK sends that formatted label text to PFWebSendAuth after checking that the raw input is 16
 * characters.
 */
using UnityEngine;
using System.Text;

public class PFDlgPopupCoupon : MonoBehaviour
{
	public QUADELORShow 	uiShow;
	public QUADELORLabel 	uiLabelText;
	public QUADELORLabel	uiLabelReward;
	public QUADELORLabel 	uiLabelOK;
	public QUADELORLabel 	uiLabelCode;
	public QUADELOREditBox 	uiEditBox;
	
	private System.Text.StringBuilder m_sb = new System.Text.StringBuilder();
	
	private string m_strInput = string.Empty;
	
	// Use this for initialization
	void Start () 
	{
		uiLabelOK.text		= PFXmlMgr.Inst.m_xmlText.GetText("TEXT_OK");
		uiLabelText.text	= PFXmlMgr.Inst.m_xmlText.GetText("TEXT_COUPON_NUMBER");
		uiLabelReward.text	= PFXmlMgr.Inst.m_xmlText.GetText("TEXT_COUPON_REWARD");
		uiEditBox.maxChars	= 16;
	}
	
	/// <summary>
	/// Rebuilds only when the text has changed. A dash goes after every fourth character except the
	/// last, so 16 characters give AAAA-BBBB-CCCC-DDDD and 6 give AAAA-BB.
	/// </summary>
	void Update()
	{
		if( m_strInput != uiEditBox.text )
		{
			m_strInput = uiEditBox.text;
			
			m_sb.Length = 0;
			for( int i=0; m_strInput.Length > i; ++i )
			{
				m_sb.Append( m_strInput[i] );
                if( m_strInput.Length-1 > i && (i+1)%4 == 0 )
				    m_sb.Append( '-' );
			}
			
			uiLabelCode.text = m_sb.ToString();
		}
	}
	
	void OnEnable ()
	{
		if( QUADELORMgr.Inst.load )
			return;
		
		PFUIDataMgr.dlgScreenEffect.Add( gameObject );
		
		uiEditBox.text		= string.Empty;
	}
	
	private void OnClickOk( GameObject go )
	{
		if( uiShow.show == false )
			return;

		// Length is checked on the raw text without dashes, matching the maxChars of 16 set in
		// Start.
		if( uiEditBox.text.Length != 16 )
		{
			PFUIDataMgr.dlgPopupOK.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_COUPON_NUMBER_FAIL");
			PFUIDataMgr.dlgPopupOK.uiShow.show = true;
			return;
		}
		
		PFSoundMgr.Inst.Play("7");

        PFWebSendAuth.CouponReward(uiLabelCode.text);
	}
	
	private void OnClickClose( GameObject go )
	{
		if( uiShow.show == false )
			return;
		
		PFSoundMgr.Inst.Play("6");
		
		uiShow.show = false;
	}
}
