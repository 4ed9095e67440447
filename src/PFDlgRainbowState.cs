/*
 * Rainbow effect over a randomly chosen enabled plant. On enable it picks one of the enabled
 * plants, targets that plant's image and starts a timer. Update shows the panel only when the
 * friend index is "0" and the UI panel check passes, copying the target's rect while it is shown.
 * After two seconds, _EndProsess recycles each unit that has an object and a nonzero id, sends a
 * Recycle request, and hides the effect.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/State/DlgRainbow")]
public class PFDlgRainbowState : MonoBehaviour
{
	public QUADELORPanel		uiPanel;
	public QUADELORSprite		uiSpriteImg;
	public QUADELORSprite		uiSpriteEff;

    QUADELORPosWorld2Screen	m_uiPosWorld2Screen;

	EVDAZOLayerImage			m_imageTarget;

	QUADELORBase				m_uiBase;

	int						m_nIndex;
	float					m_fTime;
	bool					m_IsPlay;

	public QUADELORPosWorld2Screen uiPosWorld2Screen
	{
		get
		{
			if(null == m_uiPosWorld2Screen)
			{
				m_uiPosWorld2Screen	= gameObject.GetComponent<QUADELORPosWorld2Screen>();
			}
			// The camera is filled in lazily, so the component works without one assigned
			// beforehand.
			if(null == m_uiPosWorld2Screen.mainCamera)
			{
				m_uiPosWorld2Screen.mainCamera	= PFData.Inst.cameraFunctionality;
			}
			return m_uiPosWorld2Screen;
		}
	}
	public GameObject	target
	{
		get { return null == m_imageTarget ? null : m_imageTarget.gameObject; }
		set
		{
			uiPosWorld2Screen.target	= value;
			if(null != value)
			{
				m_imageTarget		= value.GetComponent<EVDAZOLayerImage>();
			}
			else
			{
				m_imageTarget		= null;
			}
		}
	}
    public QUADELORBase	uiBase
	{
		get
		{
			if(null == m_uiBase)
			{
                m_uiBase	= GetComponent<QUADELORBase>();
			}
			return m_uiBase;
		}
	}
	public int index
	{
		set { m_nIndex = value; }
	}

	#region MonoBehaviour functions
	// Update is called once per frame
	void Update()
	{
		// Shown only when the friend index is "0".
		uiPanel.enabled	= "0" == PFMgr.Inst.m_Friend.index && PFData.IsActiveUIPanel(false);
		if(null != m_imageTarget && true == uiPanel.enabled)
		{
			uiPosWorld2Screen.rect	= m_imageTarget.rect;
		}

		if(true == m_IsPlay)
		{
			m_fTime	+= Time.deltaTime;
			if(2f < m_fTime)
			{
				_EndProsess();
			}
		}
	}

	void OnEnable()
	{
		if(true == QUADELORMgr.Inst.load)
		{
			return;
		}
		if(false == PFData.IsValid())
		{
			return;
		}
		
		m_fTime				= 0f;
		uiSpriteImg.selFrame	= 0;

		S_Plant[] stPlants	= PFMgr.Inst.m_Plant.plants;
		// The indexes of enabled plants are packed at the front. For example, with plants 1 and 3
		// enabled out of four, nArray is [1,3,0,0] and nCnt is 2; Random.Range(0, 2) excludes its
		// upper bound, so plant 1 or 3 is picked.
		int[] nArray		= new int[stPlants.Length];
		int nCnt			= 0;
		for(int i = 0; i < stPlants.Length; i++)
		{
			if(true == stPlants[i].IsEnable)
			{
				nArray[nCnt]	= i;
				nCnt++;
			}
		}
		m_nIndex			= nArray[Random.Range(0, nCnt)];

		target				= stPlants[m_nIndex].objectPlant.image.gameObject;
        m_IsPlay            = true;

		Update();
		uiPosWorld2Screen.Update();
	}
	void OnDisable()
	{
		if(false == QUADELORMgr.IsValid())
		{
			return;
		}
		// Dropping the cached component makes the getter fetch it again and recheck the camera on
		// the next enable.
		m_uiPosWorld2Screen	= null;
	}
	#endregion

	#region etc functions
	void _EndProsess()
	{
		S_Plant[] stPlants	= PFMgr.Inst.m_Plant.plants;

		// The JSON is reset before the recycle loop and read afterwards by GetJSON_Pos for the
		// request.
		PFMgr.Inst.m_Plant.ResetJSON();
		for(int i = 0; i < stPlants[m_nIndex].stUnit.Length; i++)
		{
			S_PlantUnit	stUnit	= stPlants[m_nIndex].stUnit[i];
			if(null != stUnit.objectPlantUnit && 0 != stUnit.nID)
			{
				PFMgr.Inst.m_Plant.RecycleFood(stUnit.objectPlantUnit.plantPotID, stUnit.objectPlantUnit.pos);
			}
		}

		PFWebSendPlant.Recycle(	PFMgr.Inst.m_Plant.GetJSON_Pos(),
								PFTimeManager.Inst.dateTimeNow,
								PFMgr.Inst.m_User.cash,
								1);

		m_IsPlay	= false;
		gameObject.SetActive(false);
	}
	#endregion
}
