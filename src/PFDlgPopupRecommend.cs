/*
 * Asks whether to recommend the visited shop. Yes hides the window and, unless the visit's
 * character index is "0", spends one recommend point and sends the recommendation with the new
 * point count.
 */
using UnityEngine;

public class PFDlgPopupRecommend : MonoBehaviour {

	public QUADELORLabel uiLabelYes;
	public QUADELORLabel uiLabelNo;
	public QUADELORLabel uiLabelText;
	public QUADELORShow uiShow;
	
	// Use this for initialization
	void Start () {
		
		uiLabelYes.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_YES");
		uiLabelNo.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_NO");
		
	}
	
	void OnEnable()
	{
		if(QUADELORMgr.Inst.load)
			return;
		PFUIDataMgr.dlgScreenEffect.Add(this.gameObject);
		PFSoundMgr.Inst.Play("12");
	}
	
	public void OnClickConfirm(GameObject go)
	{
		if(!uiShow.show)
			return;
		
		PFSoundMgr.Inst.Play("7");
		
		uiShow.show = false;
		
		S_Friend visitData = PFMgr.Inst.m_Friend.visitData;
		if("0" == visitData.strCharIndex)
			return;
				
		// The point is taken locally before the request, and the decremented value is what gets
		// sent.
		PFMgr.Inst.m_User.rp--;	
		PFWebSendFriend.RecommendShop(visitData.strCharIndex, PFMgr.Inst.m_User.rp);
	}
	
	public void OnClickCancel(GameObject go)
	{
		if(!uiShow.show)
			return;
		
		PFSoundMgr.Inst.Play("6");
		
		uiShow.show = false;
	}	
}
