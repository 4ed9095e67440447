/*
 * Map object that runs a delivery cycle as a state machine. It waits until the entry's nTime has
 * elapsed, stays Ready while a table food is available, bounces for about two seconds in IngInfo,
 * then moves off in Ing and hides in End until the next interval. The state setter runs entry
 * actions and reports to the delivery manager. Update drives the transitions each frame from the
 * entry's elapsed time. Move and bounce animations are added lazily as components, and
 * SetExpandPos re-bases them after the object moves.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/Object/Delivery")]
public class PFObjectDelivery : PFObjectBase
{
	//////////////////////////////////////////////////////////////////////////
	EVDAZOLayerSprite	m_image;
	public EVDAZOLayerSprite	m_imageFX;

	/// <summary>
	/// Seconds spent in the current state; every state change resets it to 0.
	/// </summary>
	float				m_fCheckTime			= 0.0f;
	S_Delivery			m_stDelivery			= null;

	PFDlgDeliveryState	m_dlgState				= null;

	/// <summary>
	/// Starts at Total, which no case in Update handles, so nothing advances until state is
	/// assigned.
	/// </summary>
	E_DeliveryState		m_eState				= E_DeliveryState.Total;
	QUADELORAniObjectMove	m_aniMove;
    QUADELORAniObjectMove  m_aniBounds;

    bool                m_IsPause               = false;

	//////////////////////////////////////////////////////////////////////////
    public bool pause
    {
        set
        {
            m_IsPause = value;

            // Pausing an active object forces Ready. While paused, the Ready branch stops counting
            // toward its timeout.
            if(m_IsPause && gameObject.activeSelf == true)
            {
                state = E_DeliveryState.Ready;
            }
        }
    }

	public override bool isEnable
	{
		get { return (m_nEnable == 1) ? true : false; }
		set 
		{
			int nEnable = value ? 1 : 0;

			// Unlike the base class, this applies the value to the sprite and reports it to the
			// delivery manager, but only on a change and only when the image component exists.
			if(image != null)
			{
				if(m_nEnable != nEnable)
				{
					m_nEnable			= nEnable;
					m_image.enabled		= value;

					PFMgr.Inst.m_Delivery.EnableDelivery(m_dwID, value);
				}
			}
		}
	}

	public EVDAZOLayerImage image
    {
        get
        {
            if (null == m_image)
            {
                // The field is typed as a sprite while the property returns EVDAZOLayerImage, so
                // the sprite must derive from it.
                m_image = gameObject.GetComponent<EVDAZOLayerSprite>();
            }
            return m_image;
        }
    }

	public QUADELORAniObjectMove aniMove
	{
		get
		{
			if(m_aniMove == null)
			{
				m_aniMove				= gameObject.AddComponent<QUADELORAniObjectMove>();
				m_aniMove.go			= gameObject;
				m_aniMove.srcpos		= gameObject.transform.localPosition;
				// The move target is 500 to the right and 250 down from the current local
				// position.
				m_aniMove.dstpos		= new Vector3(gameObject.transform.localPosition.x + 500, gameObject.transform.localPosition.y - 250, 0);
				m_aniMove.speed			= 1.0f;
				m_aniMove.SrcCount		= 1;
			}

			return m_aniMove;
		}
	}

    public QUADELORAniObjectMove aniBounds
	{
		get
		{
            if (m_aniBounds == null)
			{
                m_aniBounds = gameObject.AddComponent<QUADELORAniObjectMove>();
		m_aniBounds.go = gameObject;
                m_aniBounds.srcpos = gameObject.transform.localPosition;
                m_aniBounds.dstpos = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y + 5, 0);
                m_aniBounds.speed = 15.0f;
                m_aniBounds.loop = true;
			}

            return m_aniBounds;
		}
	}

	public E_DeliveryState	state
	{
		get { return m_eState; }
		set
		{
			// Assigning the current state is ignored, so each entry action runs once per
			// transition.
			if(m_eState == value)	return;

			m_eState		= value;
			m_fCheckTime	= 0.0f;

			switch(m_eState)
			{
				case E_DeliveryState.Wait:
				{
					PFMgr.Inst.m_Delivery.SetWait(m_dwID);
				}
				break;

				case E_DeliveryState.Ready:
				{
					// Ready needs a viewable table food; otherwise it falls back to Wait through a
					// nested set, which runs Wait's entry action.
					if(PFMgr.Inst.m_FoodTable.IsHaveTableFoodView())
					{
						PFMgr.Inst.m_Delivery.SetReady(m_dwID);
					}
					else
					{
						state		= E_DeliveryState.Wait;
					}
				}
				break;

				case E_DeliveryState.IngInfo:
				{
					int nTableNum;
					int nFoodID;
					// Picks a random table food to deliver. On failure it goes to None, which
					// Update turns back into Wait on the next frame.
					if(PFMgr.Inst.m_FoodTable.GetRandomFoodTable(out nTableNum, out nFoodID, 1))
					{
						PFMgr.Inst.m_Delivery.SetIng(m_dwID, nTableNum, nFoodID);
						aniBounds.play	= true;
					}
					else
					{
						state	= E_DeliveryState.None;
					}
				}
				break;
			}
		}
	}

	public PFDlgDeliveryState		dlgState
	{
		get
		{
			if(m_dlgState == null)
			{
				GameObject objItem;
				objItem	= QUADELORMgr.Inst.AddDlgItem(PFResource.FindUI("DlgDeliveryState"), "DlgDeliveryState_" + m_dwID.ToString());
				if(objItem != null)
				{
					// Uses the same depth rule as the other state dialogs: the sum of the iso cell
					// coordinates.
					Vector2 point			= EVDAZOIsoMetric.GetPixel2Sel(PFConfig.m_ptTileSize, m_image.cachedTransform.position);
					m_dlgState				= objItem.GetComponent<PFDlgDeliveryState>();
					m_dlgState.target		= image.gameObject;

					QUADELORBase uibase 		= objItem.GetComponent<QUADELORBase>();
					uibase.depth			= (int)(point.x + point.y);
				}
			}

			return m_dlgState;
		}
	}

	void	OnEnable()
	{

	}

	//////////////////////////////////////////////////////////////////////////
    public override void Start()
	{
		m_imageFX.gameObject.SetActive(false);
	}

    void Update()
	{
		if(PFData.IsValid() == false)	return;
		if(PFTimeManager.Inst.isWait)	return;

		OnUpdate();

		if((m_stDelivery = PFMgr.Inst.m_Delivery.Find(m_dwID)) == null)	return;

		// Time elapsed since the entry's dateTime; Wait and End compare it to nTime.
		m_timeSpan	= PFTimeManager.Inst.dateTimeNow.Subtract(m_stDelivery.dateTime);

		switch(m_eState)
		{
			case E_DeliveryState.None:
			{
				state	= E_DeliveryState.Wait;
				m_imageFX.gameObject.SetActive(false);
			}
			break;
			case E_DeliveryState.Wait:
			{
				// Only the owner's scene moves to Ready, so a visited scene stays in Wait.
				if("0" == PFMgr.Inst.m_Friend.index && m_timeSpan.TotalSeconds > m_stDelivery.nTime)
				{
					state	= E_DeliveryState.Ready;
				}
			}
			break;
			case E_DeliveryState.Ready:
			{
                if(false == m_IsPause)
                {
					int nTableNum;
					int nFoodID;
                    m_fCheckTime += Time.deltaTime;
                    // Leaves Ready when no table food remains or after 30 seconds. For example, a
                    // Ready delivery left unclicked for 31 seconds drops back to Wait.
                    if (PFMgr.Inst.m_FoodTable.GetRandomFoodTable(out nTableNum, out nFoodID, 1) == false || m_fCheckTime > 30.0f)
                    {
                        state = E_DeliveryState.Wait;
						m_imageFX.gameObject.SetActive(false);
                    }
                }
			}
			break;

			case E_DeliveryState.IngInfo:
			{
				m_fCheckTime   += Time.deltaTime;

				// IngInfo lasts just over 2 seconds of accumulated frame time.
				if(m_fCheckTime > 2.0f)
				{
					state			= E_DeliveryState.Ing;
					m_image.selMotion	= 0;
				}
			}
			break;

			// Ing lasts a single frame: it starts the move, stops the bounce, shows the effect and
			// switches to End.
			case E_DeliveryState.Ing:
			{
				aniMove.play	= true;
                aniBounds.play = false;
				m_image.selMotion	= 1;
				m_imageFX.gameObject.SetActive(true);
				m_imageFX.selMotion	= 0;
				state			= E_DeliveryState.End;
			}
			break;

			case E_DeliveryState.End:
			{
				// After the move finishes, this hides the sprite, effect and dialog once; the
				// enabled check keeps it from repeating.
				if(aniMove.play == false && m_image.enabled == true)
				{
					m_image.enabled	= false;
					m_imageFX.gameObject.SetActive(false);
					m_dlgState.gameObject.SetActive(false);
				}

				// Once nTime has elapsed again, this restores the sprite, rewinds the move and
				// returns to Wait.
				if(m_timeSpan.TotalSeconds > m_stDelivery.nTime)
				{
					m_image.enabled		= true;
					m_image.selMotion	= 0;
					aniMove.reset		= true;
					state				= E_DeliveryState.Wait;
				}
			}
			break;
		}
    }

	// 객체 제거
    void OnDestroy()
	{
        if (null != m_dlgState)
        {
			GameObject.Destroy(m_dlgState.gameObject);
			m_dlgState= null;
        }
    }

    //////////////////////////////////////////////////////////////////////////
    public override void OnClick()
    {
		// 방문자 씬이면 클릭을 방지한다.
		if("0" != PFMgr.Inst.m_Friend.index)			return;
		if(isEnable == false)							return;

		dlgState.OnClickDelivery(null);
    }
    //////////////////////////////////////////////////////////////////////////
	public void	SetExpandPos()
	{
		// Call after the object is repositioned so that both animations use the new base, with the
		// same offsets as their getters.
		Vector3	vPosition			= this.gameObject.transform.localPosition;
		aniMove.srcpos				= vPosition;
		aniMove.dstpos				= new Vector3(vPosition.x + 500, vPosition.y - 250, 0);

        aniBounds.srcpos = vPosition;
        aniBounds.dstpos = new Vector3(vPosition.x, vPosition.y + 5, 0);
	}
}
