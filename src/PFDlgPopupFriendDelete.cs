/*
 * Confirmation popup for removing a friend: the caller sets index (the friend's key string) and
 * nickname, then shows it through uiShow. Yes removes the entry from the friend dialog and sends
 * the delete request with the same key.
 */
using UnityEngine;

public class PFDlgPopupFriendDelete : MonoBehaviour
{
    public QUADELORLabel uiLabelText;
    public QUADELORLabel uiLabelYes;
    public QUADELORLabel uiLabelNo;
    public QUADELORShow uiShow;
    string m_strIndex;
    public string index { get { return m_strIndex; } set { m_strIndex = value; } }

    public string nickname
    {
        // The text entry is a format string, and the nickname fills its first placeholder.
        set { uiLabelText.text = string.Format(PFXmlMgr.Inst.m_xmlText.GetText("TEXT_DELETE_FRIEND"), value); }
    }

    void OnEnable()
    {
        if (QUADELORMgr.Inst.load)
            return;

        PFUIDataMgr.dlgScreenEffect.Add(this.gameObject);
        PFSoundMgr.Inst.Play("12");
    }

    void Start()
    {
        uiLabelYes.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_YES");
        uiLabelNo.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_NO");
    }

    public void OnClickYes(GameObject go)
    {
        // Clicks arriving after the popup was hidden are ignored.
        if (!uiShow.show) return;

        PFSoundMgr.Inst.Play("7");

        PFUIDataMgr.dlgFriend.DeleteItem(m_strIndex);
        PFWebSendFriend.DeleteFriend(m_strIndex);

        uiShow.show = false;
    }

    public void OnClickNo(GameObject go)
    {
        if (!uiShow.show) return;

        PFSoundMgr.Inst.Play("6");

        uiShow.show = false;
    }
}
