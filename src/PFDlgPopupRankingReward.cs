/*
 * Fills a ranking reward popup once, in Awake, from the ranking reward table. Each table row
 * becomes one slot holding a rank label, a reward icon and an amount, and slots are filled in the
 * table's enumeration order. OnClickOk hides the popup through uiShow, and OnEnable adds the
 * dialog to the screen-effect list unless QUADELORMgr is loading.
 */
using UnityEngine;
using System.Collections.Generic;

public class PFDlgPopupRankingReward : MonoBehaviour 
{
	public QUADELORShow uiShow;
	public QUADELORLabel uiLabelOk;
	public QUADELORLabel uiLabelTitle;
	public QUADELORLabel[] uiLabelRank;
	public QUADELORLabel[] uiLabelAmount;
	public QUADELORImage[] uiImageIcon;
	
	void Awake()
	{
		uiLabelOk.text 		= PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_OK" );
		uiLabelTitle.text 	= PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_RANKING_REWARD_TITLE" );
		
		int nCount = 0;
		foreach( KeyValuePair<int, PFXmlRankingReward.S_Data> kvp in PFXmlMgr.Inst.m_xmlRankingReward.hashListRank )
		{
			// When min equals max, the row names a single rank. Otherwise both ends are formatted
			// with the same text and joined, so 4 and 10 give the rank text for 4, then "~", then
			// the rank text for 10.
			if( kvp.Value.nMin == kvp.Value.nMax )
			{
				uiLabelRank[nCount].text 				= string.Format( PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_RANKING_REWARD_RANK" ), kvp.Value.nMin );
			}
			else
			{
				uiLabelRank[nCount].text 				= string.Format( PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_RANKING_REWARD_RANK" ), kvp.Value.nMin ) +
														  "~" +
														  string.Format( PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_RANKING_REWARD_RANK" ), kvp.Value.nMax );
			}
			
			// Cash takes priority: a row with any positive cash shows the cash icon and amount,
			// and gold is shown only when cash is zero or less.
			if( 0 < kvp.Value.nCash )
			{
				uiImageIcon[nCount].spriteName 			= "Ui_InteriorShop_Box_Cash00";
				uiImageIcon[nCount].MakePixelPerfect();
				uiLabelAmount[nCount].text 				= "x" + kvp.Value.nCash.ToString( "n0" );
			}
			else
			{
				uiImageIcon[nCount].spriteName 			= "Ui_InteriorShop_Box_Money";
				uiImageIcon[nCount].MakePixelPerfect();
				uiLabelAmount[nCount].text 				= "x" + kvp.Value.nGold.ToString( "n0" );
			}
			
			nCount++;
			
			// Stops once every icon slot is used, so table rows beyond the slot count are not
			// shown.
			if( uiImageIcon.Length <= nCount )
			{
				break;
			}
		}
	}
	
	void OnEnable()
	{
		if( QUADELORMgr.Inst.load )
		{
			return;
		}
		
		PFUIDataMgr.dlgScreenEffect.Add( gameObject );
	}
	
	void OnDisable()
	{
		if( false == QUADELORMgr.IsValid() )
		{
			return;
		}
		
		if( QUADELORMgr.Inst.load )
		{
			return;
		}
	}
	
	public void OnClickOk( GameObject go )
	{
		if( false == uiShow.show )
		{
			return;
		}
		
		PFSoundMgr.Inst.Play( "7" );
		
		uiShow.show = false;
	}
}
