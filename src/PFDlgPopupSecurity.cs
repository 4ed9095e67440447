/*
 * Asks for a twelve-character security number and shows it as it is typed, in groups of four
 * joined by dashes. On OK it sends the entry with the account id through
 * PFWebSendAuth.ChinaCreateAccountCBT. Closing the popup logs out through ChinaSDKManager.
 */
using UnityEngine;
using System.Text;

public class PFDlgPopupSecurity : MonoBehaviour
{
    public QUADELORShow		uiShow;
    public QUADELORLabel		uiLabelText;
    public QUADELORLabel		uiLabelOK;

	public QUADELORLabel		uiLabelCode;
	public QUADELOREditBox		uiEditBox;

	private StringBuilder	m_sb = new StringBuilder();
	private string			m_strInput = string.Empty;
    
    void Start()
    {
        uiLabelOK.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_OK");
        uiLabelText.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_SECURITY_NUMBER");
    }

	void Update()
	{
		// Rebuilds the display only when the text changes. A dash follows every fourth character
		// unless that character is the last: "ABCDEFGH" becomes "ABCD-EFGH", and a full 12
		// characters give three groups.
		if(m_strInput != uiEditBox.text)
		{
			m_strInput = uiEditBox.text;
			m_sb.Length = 0;

			for(int i = 0; i < m_strInput.Length; ++i)
			{
				m_sb.Append(m_strInput[i]);
				
				if(m_strInput.Length - 1 > i && (i + 1) % 4 == 0)
				{
					m_sb.Append('-');
				}
			}

		    uiLabelCode.text = m_sb.ToString();
		}
	    
	}

	void OnEnable()
	{
		if(QUADELORMgr.Inst.load) return;

		PFUIDataMgr.dlgScreenEffect.Add(gameObject);

		// Clears the entry on each opening, and Update then clears the shown code on its next
		// change check.
		uiEditBox.text = string.Empty;
	}

    void OnClickOk(GameObject go)
    {
		if(false == uiShow.show) return;

		// The check counts the raw characters, without dashes; any length other than 12 shows a
		// failure message and sends nothing.
		if(uiEditBox.text.Length != 12)
		{
			PFUIDataMgr.dlgPopupOK.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_SECURITY_NUMBER_FAIL");
			PFUIDataMgr.dlgPopupOK.uiShow.show = true;
			return;
		}

        PFSoundMgr.Inst.Play("7");

		PFWebSendAuth.ChinaCreateAccountCBT(PFMgr.Inst.m_Account.strID , uiEditBox.text);
    }

    void OnClickClose(GameObject go)
    {
		if(false == uiShow.show) return;

		PFSoundMgr.Inst.Play("6");

        uiShow.show = false;

		//로그아웃. 이후 로그인으로 가야함.
		ChinaSDKManager.Inst.LogoutState();
    }
}
