/*
 * Runs the reward bubble on a full water tank. A click, allowed only while the friend index is "0"
 * and no roll is playing, draws a reward type from the XML table and starts an image roll set to
 * stop on that type's icon. Update waits for the roll to stop, then calls _GetReward. _GetReward
 * grants the reward and notifies the server, then resets the tank and restarts its cooldown
 * progress bar before hiding this bubble.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/State/DlgWaterTankState")]
public class PFDlgWaterTankState : MonoBehaviour
{	
	#region enum_
	public enum E_WATERTANK_REWARD
	{
		None,
		Gold,
		Energy,
		Social,
		Rainbow,
		Total
	}
	#endregion
	
	public QUADELORPanel uiPanel;
	public QUADELORClickScale uiClickScale;
	public Collider m_collider;
	public QUADELORRandomImage uiRandomImage;
	
	private QUADELORPosWorld2Screen m_uiPosWorld2Screen;
	private EVDAZOLayerImage m_imageTarget;
	private QUADELORBase m_uiBase;
	private E_WATERTANK_REWARD m_eType;
	private bool m_IsClicked;
	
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
				m_uiPosWorld2Screen.mainCamera = PFData.Inst.cameraFunctionality;
			}
			return m_uiPosWorld2Screen;
		}
	}
	
	public GameObject target
	{
		get
		{
			return (null == m_imageTarget) ? null : m_imageTarget.gameObject;
		}
		set
		{
			uiPosWorld2Screen.target = value;
			if(null != value)
			{
				m_imageTarget = value.GetComponent<EVDAZOLayerImage>();
			}
			else
			{
				m_imageTarget = null;
			}
		}
	}
	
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
	
	public E_WATERTANK_REWARD type
	{
		set
		{
			m_eType = value;
		}
	}
	
	void Start()
	{
		uiRandomImage.ptImageSize = PFConfig.m_ptImageSizeDlgState;
	}
	
	void OnEnable()
	{
		if(QUADELORMgr.Inst.load)
		{
			return;
		}
		
		if(false == PFData.IsValid())
		{
			return;
		}
		
		Update();
		uiPosWorld2Screen.Update();	
		
	}
	
	void OnDisable()
	{
		if(false == QUADELORMgr.IsValid())
		{
			return;
		}
		
		m_uiPosWorld2Screen = null;
	}
	
	void Update()
	{
		uiPanel.enabled = ("0" == PFMgr.Inst.m_Friend.index) && PFData.IsActiveUIPanel(false);	
		m_collider.enabled = uiPanel.enabled;
		if(null != m_imageTarget && uiPanel.enabled)
		{
			uiPosWorld2Screen.rect = m_imageTarget.rect;
		}
		
		// The reward is paid only after the roll animation finishes; the flag is cleared even when
		// _GetReward returns early.
		if(m_IsClicked && !uiRandomImage.play)
		{
			_GetReward();
			m_IsClicked = false;
		}
		
	}
	
	public void OnClickWaterTank(GameObject go)
	{
		if(("0" != PFMgr.Inst.m_Friend.index) || uiRandomImage.play)
		{
			return;
		}
		
		m_IsClicked = true;
		
		m_eType = (E_WATERTANK_REWARD)PFXmlMgr.Inst.m_xmlRewardWT.GetRandomType();
		
		// The roll list is filled once, in the enum's order (None, Gold, Energy, Social, Rainbow),
		// so casting the reward type to int selects the matching icon as the stop frame.
		if( 0 == uiRandomImage.list.Count )
		{
			uiRandomImage.uiImage.atlas = PFResource.FindAtlas( "A_UI" );
			uiRandomImage.list.Add("DlgDailyState_Fail");
			uiRandomImage.list.Add("DlgWaterTankIcon_Gold");
			uiRandomImage.list.Add("DlgWaterTankIcon_Energy");
			uiRandomImage.list.Add("DlgWaterTankIcon_Social");
			uiRandomImage.list.Add("DlgWaterTankIcon_Rainbow");			
			uiRandomImage.speed = PFConfig.m_fWaterTankSectionTime;
			uiRandomImage.time = 3f;
		}		
		
		if(null != uiRandomImage && null != uiRandomImage.list && 0 < uiRandomImage.list.Count)
		{
			uiRandomImage.accept = (int)m_eType;
			uiRandomImage.play = true;
		}
		
	}
	
	private void _GetReward()
	{
		PFObjectWaterTank waterTank = PFMgr.Inst.m_ItemPeirod.objWaterTank;
		if( null == waterTank )
			return;
		
		S_RewardWT stRewardWT;
		if(PFXmlMgr.Inst.m_xmlRewardWT.GetData((int)m_eType, out stRewardWT))
		{
			switch(m_eType)
			{
				case E_WATERTANK_REWARD.None:
				break;
								
				case E_WATERTANK_REWARD.Energy:
				{
					// Unity's integer Random.Range excludes the maximum, so nMin 10 and nMax 20
					// give a value from 10 to 19.
					int nValue = Random.Range(stRewardWT.nMin, stRewardWT.nMax);
					PFMgr.Inst.m_User.UpdateAP(nValue, waterTank.image, null, PFData.Inst.cameraFunctionality, false);
					PFWebSendChar.ActionPoint(PFMgr.Inst.m_User.ap, 0, nValue);
				}				
				break;
				
				case E_WATERTANK_REWARD.Gold:
				{
					int nValue = Random.Range(stRewardWT.nMin, stRewardWT.nMax);
					PFMgr.Inst.m_User.UpdateMoney( nValue, waterTank.image, null, PFData.Inst.cameraFunctionality );
					PFWebSendChar.UpdateMoney(PFMgr.Inst.m_User.money, PFMgr.Inst.m_User.cash, nValue, 0, 0, 0);
				}				
				break;
								
				case E_WATERTANK_REWARD.Social:
				{
					int nValue = Random.Range(stRewardWT.nMin, stRewardWT.nMax);
					PFMgr.Inst.m_User.UpdateSP(nValue, waterTank.image, null, PFData.Inst.cameraFunctionality);
					PFWebSendChar.SocialPoint(PFMgr.Inst.m_User.sp, nValue);
				}				
				break;
				
				case E_WATERTANK_REWARD.Rainbow:
				{
					PFUIDataMgr.dlgRainbow.gameObject.SetActive( true );
				}
				break;
			}
		}
		
		// The reset runs even for the None reward or when no reward data is found: the tank
		// empties, skill ends and the progress bar restarts at 0.
		waterTank.full = false;
		waterTank.skill = false;
		waterTank.dlgProgress.uiProgressBar.min = 0;
		waterTank.dlgProgress.IsCooltime = false;
		waterTank.dlgProgress.gameObject.SetActive(true);
		PFMgr.Inst.m_ItemPeirod.UpdateItem( E_ITEM_USE.SpringCooler, 0, 0, 0, true );
		waterTank.ResetUnit();
		
		gameObject.SetActive(false);
	}
}
