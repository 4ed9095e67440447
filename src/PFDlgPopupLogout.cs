/*
 * Logout confirmation popup. Yes passes the request to the SDK's Logout and leaves the popup as it
 * is; No only hides the popup.
 */
using UnityEngine;

public class PFDlgPopupLogout : MonoBehaviour
{
    public QUADELORLabel   uiLabelText;
    public QUADELORLabel   uiLabelYes;
    public QUADELORLabel   uiLabelNo;
    public QUADELORShow    uiShow;

	void OnEnable()
	{
		if(false == QUADELORMgr.IsValid())
		{
			return;
		}
		if(true == QUADELORMgr.Inst.load)
		{
			return;
		}
        PFUIDataMgr.dlgScreenEffect.Add(gameObject);
        PFSoundMgr.Inst.Play("12");
	}

	// Use this for initialization
	void Start()
	{
		uiLabelText.text    = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_LOGOUT");
        uiLabelYes.text     = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_YES");
		uiLabelNo.text      = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_NO");
	}

	#region etc functions
	public void OnClickYes(GameObject go)
	{
        ChinaSDKManager.Inst.Logout();
	}
	public void OnClickNo(GameObject go)
	{
		// Hiding an already hidden popup is skipped.
		if(false == uiShow.show)
		{
			return;
		}
		uiShow.show	= false;
	}
	#endregion
}
