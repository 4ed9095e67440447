/*
 * A single row in the options help list. PFDlgOption gives it its help entry through xml. Clicking
 * the row opens the matching minigame tutorial dialog with isPlay set to false, or, for any other
 * help type, passes the type to the help manager's ShowHelpOption.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/UI/DlgOptionHelpItem")]
public class PFDlgOptionHelpItem : MonoBehaviour
{
	public QUADELORLabel	uiLabelTitle;

	S_HelpXml	stXml;

	#region public variable
	public S_HelpXml xml
	{
		get { return stXml; }
		set { stXml = value; }
	}
	#endregion

	#region etc functions
	public void OnClickMenu(GameObject go)
	{
		// The row uses whatever xml was last assigned; a row whose GetData failed switches on a
		// default eType.
		switch(stXml.eType)
		{
		case E_Help_Option.MiniGame_Touch :
			PFUIDataMgr.dlgMGTutorialTouch.isPlay	= false;
			PFUIDataMgr.dlgMGTutorialTouch.uiShow.show	= true;
			break;
		case E_Help_Option.MiniGame_Dough :
			PFUIDataMgr.dlgMGTutorialDough.isPlay	= false;
			PFUIDataMgr.dlgMGTutorialDough.uiShow.show	= true;
			break;
		case E_Help_Option.MiniGame_GetItem :
			PFUIDataMgr.dlgMGTutorialGetItem.isPlay	= false;
			PFUIDataMgr.dlgMGTutorialGetItem.uiShow.show	= true;
			break;
		case E_Help_Option.MiniGame_Memory :
			PFUIDataMgr.dlgMGTutorialMemory.isPlay	= false;
			PFUIDataMgr.dlgMGTutorialMemory.uiShow.show	= true;
			break;
		case E_Help_Option.MiniGame_Gas :
			PFUIDataMgr.dlgMGTutorialGas.isPlay	= false;
			PFUIDataMgr.dlgMGTutorialGas.uiShow.show	= true;
			break;
		default :
			PFMgr.Inst.m_Help.ShowHelpOption(stXml.eType);
			break;
		}
	}
	#endregion
}
