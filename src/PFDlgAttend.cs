/*
 * Attendance-book dialog: Start fills its labels from the text table, and each enable outside
 * loading plays a sound, registers with the screen effect, numbers the current page of day items
 * and passes the reward for the current attendance count to the reward dialog. Closing it retitles
 * and shows that reward dialog, then hides itself.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/UI/DlgAttend")]
public class PFDlgAttend : MonoBehaviour 
{
    public QUADELORLabel uiLabelText;
    public QUADELORLabel uiLabelWarning;
    public QUADELORLabel uiLabelWarningText;
    public QUADELORLabel uiLabelBtn;

    public PFDlgAttendItem[] uiItems;

    void Start()
    {
        uiLabelText.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ATTEND_TEXT");
        uiLabelWarning.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ATTEND_WARNING");
        uiLabelWarningText.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ATTEND_WARNING_TEXT");

        uiLabelBtn.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ATTEND");
        
    }

    void OnEnable()
    {
        if (!QUADELORMgr.IsValid())
            return;

        if (QUADELORMgr.Inst.load)
            return;

        // 출석부 사운드
        PFSoundMgr.Inst.Play("12");

        PFUIDataMgr.dlgScreenEffect.Add(this.gameObject);

        // Page from the attendance count: with 7 items and attendCount 10, 10 / 8 is 1, so the
        // items show days 8 to 14.
        int nCount = PFMgr.Inst.m_Attend.attendCount / (uiItems.Length + 1);
        for(int i = 0; i < uiItems.Length; ++i)
        {
            uiItems[i].day = (i+1) + (nCount * uiItems.Length);
            uiItems[i].SetData();
        }

        S_Attend stAttend;
        // If no entry matches attendCount, the reward dialog keeps its previous reward list.
        if (PFXmlMgr.Inst.m_xmlAttend.GetData(PFMgr.Inst.m_Attend.attendCount, out stAttend))
        {
            PFUIDataMgr.dlgAttendReward.rewardID = stAttend.nRewardID;
        }
    }

    public void OnClickClose(GameObject go)
    {
        if (QUADELORMgr.Inst.load)
            return;

        if (!this.gameObject.activeSelf)
            return;

        // 터치 사운드
        PFSoundMgr.Inst.Play("6");

        // 다음 타이틀 설정 
        PFUIDataMgr.dlgAttendReward.uiLabelTitle.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ATTEND_REWARD");

        // 보상 보여주기
        PFUIDataMgr.dlgAttendReward.uiShow.show = true;

        // 출석부 감추기
        this.gameObject.SetActive(false);
    }
}
