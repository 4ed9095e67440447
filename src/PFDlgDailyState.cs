/*
 * Shows a floating status icon over a daily-food object in the interior view. `uiPosWorld2Screen`
 * keeps the icon placed over `target`, and `type` sets the icon and the no-material mark. When
 * clicked, it either pays out and records a finished result, or opens the daily-food dialog for
 * that slot.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/State/DlgDailyState")]
public class PFDlgDailyState : MonoBehaviour 
{	
	public QUADELORPanel				uiPanel;
	public QUADELORImage				uiImageIcon;
	public QUADELORImage				uiImageMark;
	public QUADELORClickScale			uiClickScale;
	public Collider                 m_collider;


	private QUADELORPosWorld2Screen m_uiPosWorld2Screen;						//	좌표변환
	public QUADELORPosWorld2Screen uiPosWorld2Screen
	{
		get
		{
			if(null == m_uiPosWorld2Screen)
			{
				m_uiPosWorld2Screen = gameObject.GetComponent<QUADELORPosWorld2Screen>();
			}

			if(null == m_uiPosWorld2Screen.mainCamera)
			{
				// Falls back to the interior camera when no camera is assigned.
				m_uiPosWorld2Screen.mainCamera = PFData.Inst.cameraInterior;
			}
			return m_uiPosWorld2Screen;
		}
	}

	private EVDAZOLayerImage m_imageTarget;
	public GameObject target
	{
		get
		{
			return null == m_imageTarget ? null : m_imageTarget.gameObject;
		}
		set
		{
			uiPosWorld2Screen.target = value;
			if (null != value) 
			{
				m_imageTarget = value.GetComponent<EVDAZOLayerImage>();
			}
			else
			{
				m_imageTarget = null;
			}
		}
	}

	private QUADELORPanel m_uiPanel;

	private PFObjectDailyFood m_objectDaily;
	public PFObjectDailyFood objectDaily 
	{ 		
		get 
		{ 
			if(null == m_objectDaily)
			{
				// Read from the target's components, so `target` must be set before this is used.
				m_objectDaily = m_imageTarget.GetComponent<PFObjectDailyFood>();
			}
			return m_objectDaily; 
		} 
	}

	private QUADELORBase m_uiBase;
	public QUADELORBase uiBase
	{
		get
		{
			if(null == m_uiBase)
			{
				m_uiBase = GetComponent<QUADELORBase>();
			}
			return m_uiBase;
		}
	}

	public E_DailyState type 
	{ 
		set 
		{
			switch(value)
			{
			case E_DailyState.Fail:			
			// The Fail and End states share the same icon. NoMaterial keeps the current icon and
			// only turns on the mark.
			case E_DailyState.FailEnd:
				uiImageIcon.spriteName = "DlgDailyState_Fail"; 
				m_IsMark = false;
				break;         
			case E_DailyState.Success:	    
			case E_DailyState.successEnd:
				uiImageIcon.spriteName = "DlgDailyState_SoldOut"; 
				m_IsMark = false;
				break;     
			case E_DailyState.NoMaterial: 
				m_IsMark = true;
				break;     
			}	

            QUADELORWidget.ReSizeImage(uiImageIcon, PFConfig.m_ptImageSizeDlgState);
		}
	}

	public string image 
	{ 
		get{ return uiImageIcon.spriteName; } 
		set
		{ 
			uiImageIcon.spriteName = value;
			QUADELORWidget.ReSizeImage(uiImageIcon, PFConfig.m_ptImageSizeDlgState); 
		} 
	}

	private bool m_IsMark = false;

	void Update()
	{
		// The panel and its collider switch on and off together, so a hidden icon can't be
		// clicked.
		uiPanel.enabled = PFData.IsActiveUIPanel( true );
		m_collider.enabled = uiPanel.enabled;

		if (null != m_imageTarget && uiPanel.enabled) 
		{
			uiPosWorld2Screen.rect = m_imageTarget.rect;			
		}

		// Changes the mark's active state only when it differs.
		if (m_IsMark != uiImageMark.gameObject.activeSelf) 
		{
			uiImageMark.gameObject.SetActive( m_IsMark );
		}
	}

	void OnEnable() 
	{
        if (!PFData.IsValid())
        {
            return;
        }

		if (QUADELORMgr.Inst.load)
		{
			return;
		}

		// Updates once on enable so the icon is placed correctly on its first frame.
		Update();
		uiPosWorld2Screen.Update();
	}

	void OnDisable()
	{
        if (!QUADELORMgr.IsValid())
        {
            return;
        }

		// Drops the cached position helper. The next access gets it again and checks its camera
		// again.
		m_uiPosWorld2Screen = null;
	}

	
	// Daily 클릭
	public void OnClickDaily(GameObject go)
	{
		S_DailyFood stDaily = PFMgr.Inst.m_DailyFood.Find( objectDaily.index );
		// Ignores clicks for slots with no entry or no linked object.
		if (null == stDaily || null == stDaily.objectDailyFood)
		{
			return;
		}

		switch (stDaily.eState) 
		{
		case E_DailyState.Success:
			_SetResult( stDaily, true );
			break;
		case E_DailyState.successEnd:
			_SetResult( stDaily, true );
			// The End states also reset the slot after recording the result.
			PFMgr.Inst.m_DailyFood.ResetFood( stDaily.nItemIndex );
			break;
		case E_DailyState.Fail:
			_SetResult( stDaily, false );
			break;
		case E_DailyState.FailEnd:
			_SetResult( stDaily, false );
			PFMgr.Inst.m_DailyFood.ResetFood( stDaily.nItemIndex );
			break;
		case E_DailyState.Ing:
		case E_DailyState.NoMaterial:
			if(null != objectDaily)
			{
				PFDlgDailyFood dlgDaily = PFUIDataMgr.FindDlgDaily(objectDaily.id);
				if (null != dlgDaily)
				{
					// Sets the index before showing the dialog, since `ShowWindow` reads the entry
					// that `index` loads.
					dlgDaily.index = objectDaily.index;
					dlgDaily.ShowWindow(true);
				}
			}
			break;
		}
	}


	void _GetReward(int nRewardID)
	{
		S_Reward stReward;
		if(PFXmlMgr.Inst.m_xmlReward.GetData( nRewardID, out stReward))
		{
			for (int i = 0 ; i < stReward.nRewardCnt ; i++)
			{
				switch (stReward.eType[i]) 
				{
				case E_Reward.Cash:   
					// Each reward entry is paid by type. Unknown types are skipped, and the amount
					// effects start from the target.
					PFMgr.Inst.m_User.UpdateCash( stReward.vcValue[i].value, m_imageTarget, null, PFData.Inst.cameraInterior );
					break;
				case E_Reward.Money:  
					PFMgr.Inst.m_User.UpdateMoney( stReward.vcValue[i].value, m_imageTarget , null, PFData.Inst.cameraInterior );
					break;
				case E_Reward.Social: 
					PFMgr.Inst.m_User.UpdateSP( stReward.vcValue[i].value, m_imageTarget, null, PFData.Inst.cameraInterior );
					break;
				case E_Reward.Exp:
					PFMgr.Inst.m_User.UpdateExp( stReward.vcValue[i].value, m_imageTarget, PFData.Inst.cameraInterior );
					break;
					
				default:
					break;
				}
			}

			// Counts one daily completion for quests whenever the reward data is found, whatever
			// types it contains.
			PFMgr.Inst.m_Quest.Update( E_Log.EndDaily, 0, 1 );
		}
    }

	void _SetResult(S_DailyFood stDaily, bool IsSuccess)
	{
		int nRewardID = 0;
		// Snapshots the player's totals, so the amounts recorded are the real changes from
		// `_GetReward`.
		int nMoney = PFMgr.Inst.m_User.money;
		int nCash = PFMgr.Inst.m_User.cash; 
		int nExp = PFMgr.Inst.m_User.expTotal;
		int nSP = PFMgr.Inst.m_User.sp;
		int nAddMoney = 0;
		int nAddCash = 0;
		int nAddSP = 0;
		int nAddExp = 0;
        
		if( IsSuccess )
		{
			nRewardID = stDaily.stDailyXml.nRewardID;
			_GetReward( stDaily.stDailyXml.nRewardID );
			nAddMoney = PFMgr.Inst.m_User.money - nMoney;
			nAddCash = PFMgr.Inst.m_User.cash - nCash;
			nAddSP = PFMgr.Inst.m_User.sp - nSP;
			nAddExp = PFMgr.Inst.m_User.expTotal - nExp;
		}
		// On failure, the reward ID and all amounts are recorded as 0.
		PFMgr.Inst.m_DailyFood.SetIsGetItem( stDaily.objectDailyFood.index, true , nRewardID, nAddMoney , nAddCash, nAddSP, nAddExp );

		// Hides the status icon once the result is recorded.
		gameObject.SetActive(false);
	}



}
