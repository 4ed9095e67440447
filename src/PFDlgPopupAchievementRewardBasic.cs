/*
 * Popup for an achievement reward. Enabling it adds a screen effect and plays a sound. Clicking OK
 * hides it and, for a mini-game unlock, finds the mini-game tied to the achievement id, starts its
 * tutorial and closes the achievement window.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/Popup/DlgPopupAchievementRewardBasic")]
public class PFDlgPopupAchievementRewardBasic : MonoBehaviour
{
	public QUADELORShow				uiShow;
	public QUADELORImage				uiImageIcon;
	public QUADELORLabel				uiLabelMessage;
	public QUADELORLabel				uiLabelYes;
	
	E_Reward						m_eType;
	int								m_nAchieveID;
	
	public E_Reward type
	{
		get { return m_eType; }
		set { m_eType = value; }
	}
	public int id
	{
		get { return m_nAchieveID; }
		set { m_nAchieveID = value; }
	}

	// Use this for initialization
	void Start()
	{
		uiLabelYes.text				= PFXmlMgr.Inst.m_xmlText.GetText("TEXT_OK");
	}

	void OnEnable()
	{
		if(QUADELORMgr.Inst.load)
		{
			return;
		}
		PFUIDataMgr.dlgScreenEffect.Add(gameObject);
		PFSoundMgr.Inst.Play("12");
	}
	
	void OnClickOk(GameObject go)
	{
		// Ignoring clicks on a hidden popup keeps a repeated click from running the reward twice.
		if(false == uiShow.show)
		{
			return;
		}
		uiShow.show					= false;
		PFSoundMgr.Inst.Play("7");
        switch(m_eType)
        {
            case E_Reward.UnlockMiniGame:
			{
				// Total marks "not found". Only the first mini-game whose achievement id matches
				// is used.
				E_MiniGame		eMiniGameType		= E_MiniGame.Total;
				foreach(S_MiniGameXml		it in PFXmlMgr.Inst.m_xmlMiniGame.listData)
				{
					if(m_nAchieveID == it.nAchievementID)
					{
						eMiniGameType		= it.eType;
						break;
					}
				}
				
				//!< TIP: 업적 -> 미니게임 가능(팝업) -> 튜토리얼(출발) -> 튜토리얼(종료) -> 업적창 닫기
				if(E_MiniGame.Total != eMiniGameType)
				{
					PFMgr.Inst.m_MiniGame.ShowMGTutorial(eMiniGameType);
					PFUIDataMgr.dlgAchievement.gameObject.SetActive(false);
				}
				break;
			}
		}
	}
}
