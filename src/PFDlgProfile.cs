/*
 * Shows the account profile. Awake caches the Facebook and Twitter buttons' normal and pressed
 * sprite names, and Start fills the localized labels. Each OnEnable, skipped while QUADELORMgr is
 * loading, plays a sound, registers with the screen effect dialog, and fills in the ID, nickname
 * and image from PFMgr.Inst.m_Account. The buttons hand off to other popups for logout and
 * nickname change, and to the album loader.
 */
using UnityEngine;

public class PFDlgProfile : MonoBehaviour
{
	public QUADELOREditBox		uiEditNickName;

	public QUADELORLabel		uiLabelID;
	public QUADELORLabel		uiLabelNickNameT;
	public QUADELORLabel		uiLabelEdit;
	public QUADELORLabel		uiLabelModify;
	public QUADELORLabel		uiLabelLogout;

	public QUADELORTexture		uiTexture			= null;
	public QUADELORButton		uiButtonFacebook	= null;
	public QUADELORButton		uiButtonTwitter		= null;

	string					m_strFBNormal		= string.Empty;
	string					m_strFBPress		= string.Empty;
	string					m_strTTNormal		= string.Empty;
	string					m_strTTPress		= string.Empty;

	void Start()
	{
		uiLabelNickNameT.text	= PFXmlMgr.Inst.m_xmlText.GetText("TEXT_NICKNAME");
		uiLabelEdit.text		= PFXmlMgr.Inst.m_xmlText.GetText("TEXT_PROFILE_EDIT");
		uiLabelModify.text		= PFXmlMgr.Inst.m_xmlText.GetText("TEXT_PROFILE_MODIFY");
		uiLabelLogout.text		= PFXmlMgr.Inst.m_xmlText.GetText("TEXT_LOGOUT_LABEL");

		UpdateButtonFB();
		UpdateButtonTT();
	}

	void Awake()
	{
		m_strFBNormal	= uiButtonFacebook.normalSprite;
		m_strFBPress	= uiButtonFacebook.pressSprite;
		m_strTTNormal	= uiButtonTwitter.normalSprite;
		m_strTTPress	= uiButtonTwitter.pressSprite;
	}

	void OnEnable()
	{
		if(QUADELORMgr.Inst.load)
			return;

		PFSoundMgr.Inst.Play("12");
		PFUIDataMgr.dlgScreenEffect.Add(gameObject);

		uiLabelID.text = PFMgr.Inst.m_Account.strID;
		// A null or empty nickname is shown as an empty edit box.
		uiEditNickName.text = (string.IsNullOrEmpty(PFMgr.Inst.m_Account.strNickName)) ?
			string.Empty : PFMgr.Inst.m_Account.strNickName;

		// The image is fetched by account index, and the texture is then resized pixel-perfect to
		// it.
		uiTexture.material = PFWebSendChar.GetImage(PFMgr.Inst.m_Account.strIndex);
		uiTexture.MakePixelPerfect();
	}

	void OnClickClose(GameObject go)
	{
		PFSoundMgr.Inst.Play("6");
		// Closing only deactivates the object, so the next open runs OnEnable again and refreshes
		// every field.
		gameObject.SetActive(false);
	}

	void OnClickEdit(GameObject go)
	{
		EtceteraEventListener.Inst.Load_Album();
	}

	void OnClickLogout(GameObject go)
	{
		PFSoundMgr.Inst.Play("7");
		PFUIDataMgr.dlgPopupLogout.uiShow.show = true;
	}

	void OnClickNickName(GameObject go)
	{
		PFSoundMgr.Inst.Play("7");

		// An empty nickname opens the OK popup with the empty-nickname text. Otherwise the text is
		// handed to the change-nickname popup, which is then shown.
		if(string.IsNullOrEmpty(uiEditNickName.text))
		{
			PFUIDataMgr.dlgPopupOK.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_EMPTY_NICKNAME");
			PFUIDataMgr.dlgPopupOK.uiShow.show = true;
		}
		else
		{
			PFUIDataMgr.dlgPopupChangeNick.nickname = uiEditNickName.text;
			PFUIDataMgr.dlgPopupChangeNick.uiShow.show = true;
		}
	}

	void OnClickLoginFacebook(GameObject go)
	{
		PFSoundMgr.Inst.Play("7");
	}

	void OnClickLoginTwitter(GameObject go)
	{
		PFSoundMgr.Inst.Play("7");
	}

	public void UpdateButtonFB()
	{
	}

	public void UpdateButtonTT()
	{
	}
}
