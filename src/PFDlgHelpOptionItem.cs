/*
 * One help page whose title and body labels are filled in Awake from text keys built from its
 * topic, page and label position.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/Help/DlgHelpOptionItem")]
public class PFDlgHelpOptionItem : MonoBehaviour
{
	public QUADELORLabel	uiLabelTitle;
	public QUADELORLabel[]	uiLabelText;
	
	public E_Help_Option	eType = E_Help_Option.Total;
	public int				nPage = 0;

	void Awake()
	{
		uiLabelTitle.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_HELP_TITLE_" + ((int)eType).ToString());
		
		for (int i = 0; i < uiLabelText.Length; i++)
		{
			// For example, topic 2, page 0, label 1 gives TEXT_HELP_2_0_1. Every page of a topic
			// gets the same title.
			string strType = "TEXT_HELP_" + ((int)eType).ToString() + "_" + nPage.ToString() + "_" + i.ToString();
			uiLabelText[i].text = PFXmlMgr.Inst.m_xmlText.GetText(strType);
		}
	}
}
