/*
 * A Yes/No popup that the account-creation dialog opens when the ID lacks "@" or ".". Yes hides
 * the popup and calls dlgCreateAccount.Join, so the account is made with the ID as typed. No only
 * hides it. Both handlers ignore clicks once uiShow.show is false.
 */
using UnityEngine;

public class PFDlgPopupCheckCreateID : MonoBehaviour {

	public QUADELORLabel uiLabelText;
	public QUADELORLabel uiLabelYes;
	public QUADELORLabel uiLabelNo;
	public QUADELORShow uiShow;

	//------------------------------------------------------------------------------
	void OnEnable()
	{
		// While QUADELORMgr.Inst.load is set, the popup neither registers with dlgScreenEffect nor
		// plays its sound.
		if(QUADELORMgr.Inst.load)
			return;

		PFUIDataMgr.dlgScreenEffect.Add(gameObject);

		PFSoundMgr.Inst.Play("12");
	}
	//------------------------------------------------------------------------------
	void Start()
	{
		uiLabelText.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_CHECK_EMAILID");
		
		uiLabelYes.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_YES");	// 예
        uiLabelNo.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_NO");	// 아니오
	}
	//------------------------------------------------------------------------------
	public void OnClickYes(GameObject go)
	{
		if(!uiShow.show)
			return;

		PFSoundMgr.Inst.Play("7");
		uiShow.show = false;
		
		// Join reads the edit boxes of the creation dialog directly, so it uses whatever ID and
		// password were there when the popup opened.
		PFUIDataMgr.dlgCreateAccount.Join();
	}
	//------------------------------------------------------------------------------
	public void OnClickNo(GameObject go)
	{
		if(!uiShow.show)
			return;

		PFSoundMgr.Inst.Play("6");
		uiShow.show = false;
	}
}
