/*
 * One help page that fills its title and body labels from the text table in Awake, using keys
 * built from its topic number, page number and label position.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/Help/DlgHelpInfoItem")]
public class PFDlgHelpInfoItem : MonoBehaviour
{
	public QUADELORLabel	uiLabelTitle;
	public QUADELORLabel[]	uiLabelText;

	public E_Help_Info	eType = E_Help_Info.Total;
	public int			nPage = 0;

	void Awake()
	{
		uiLabelTitle.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_HELP_INFO_TITLE_" + ((int)eType).ToString());

		for (int i = 0; i < uiLabelText.Length; i++)
		{
			// For example, topic 3, page 1, label 0 gives TEXT_HELP_INFO_3_1_0. The title key uses
			// only the topic, so all pages of a topic share a title.
			string strType = "TEXT_HELP_INFO_" + ((int)eType).ToString() + "_" + nPage.ToString() + "_" + i.ToString();
			uiLabelText[i].text = PFXmlMgr.Inst.m_xmlText.GetText(strType);
		}
	}
}
