/*
 * Notice popup. OK hides it with a sound, the version and check buttons quit the application, and
 * the remaining button opens a web view and then calls PFGCMgr.gc.
 */
using UnityEngine;

public class PFDlgPopupNotice : MonoBehaviour
{
	public QUADELORLabel			uiLabelText;
	public QUADELORLabel			uiLabelYes;
    public QUADELORShow			uiShow;

    public QUADELORButtonMessage	uiMessage;

	public QUADELORDragable		uiDragable;

	// Use this for initialization
	void Start()
    {
		uiLabelYes.text	= PFXmlMgr.Inst.m_xmlText.GetText("TEXT_OK");
	}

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
	}

    public void OnClickOk(GameObject go)
    {
		// A click after the popup is hidden does nothing.
		if(false == uiShow.show)
        {
			return;
		}
        PFSoundMgr.Inst.Play("7");
        uiShow.show             = false;
	}
    public void OnClickVersion(GameObject go)
    {       
		Application.Quit();
	}

    public void OnClickCheck(GameObject go)
    {
        Application.Quit();
    }

    public void OnClickFacebook(GameObject go)
    {
        EtceteraAndroid.showWebView("https://www.facebook.com/examplegamepage");
        PFGCMgr.gc();
    }
}
