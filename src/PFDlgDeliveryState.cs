/*
 * Floating badge for a delivery vehicle that follows a target on screen through a world-to-screen
 * component. It shows either a single icon or a dish with several food images. Assigning food or
 * icon picks one of those looks and turns tracking on or off. Update hides the panel until a quest
 * is complete and keeps the tracker's rect matched to the target's image. A click on a visible
 * badge whose delivery is Ready opens a popup when the user's ap is zero or below; otherwise it
 * moves the delivery to IngInfo.
 */
using UnityEngine;

/// <summary>
/// 택배차량
/// </summary>
[AddComponentMenu("PizzaHolic/State/DlgDeliveryState")]
public class PFDlgDeliveryState : MonoBehaviour
{
	public QUADELORPanel uiPanel;
	public QUADELORSprite uiImageIcon;
	public QUADELORImage uiImageDish;
	public QUADELORImage[] uiImageFoods;
	public QUADELORLabel uiLabelAmount;

	public QUADELORClickScale uiClickScale;
	public Collider m_collider;

	private QUADELORPanel m_uiPanel = null;

	/// <summary>
	/// 월드 3D 좌표를 UI 2D 좌표로 변경해준다.
	/// </summary>
	private QUADELORPosWorld2Screen m_uiPosWorld2Screen = null;
	public QUADELORPosWorld2Screen uiPosWorld2Screen
	{
		get
		{
			if(null == m_uiPosWorld2Screen)
			{
				// Fetched lazily from this object; if its camera is still null, it is bound to the
				// interior camera on each access.
				m_uiPosWorld2Screen = (QUADELORPosWorld2Screen)gameObject.GetComponent<QUADELORPosWorld2Screen>();
			}
			if(null == m_uiPosWorld2Screen.mainCamera)
			{
				m_uiPosWorld2Screen.mainCamera = PFData.Inst.cameraInterior;
			}
			return m_uiPosWorld2Screen;
		}
	}

	/// <summary>
	/// 쫒아갈 물체
	/// </summary>
	private EVDAZOLayerImage m_imageTarget = null;
	public GameObject target
	{
		get
		{
			return null == m_imageTarget ? null : m_imageTarget.gameObject;
		}
		set
		{
			// The tracker gets the target even when it has no EVDAZOLayerImage, and in that case
			// the getter returns null.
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

	public int food
	{
		set
		{
			S_PartsFoodXml xmlPartsFood;
			// An unknown id only disables tracking and this component, so the images shown before
			// stay as they were.
			if(PFXmlMgr.Inst.m_xmlPartsFood.GetData( value, out xmlPartsFood ))
			{
				uiImageDish.atlas = EVDAZOTexturePool.Inst.FindAtlas(0);
				uiImageDish.spriteName = xmlPartsFood.strDish;
				uiImageDish.MakePixelPerfect();
				for( int i=0; i<uiImageFoods.Length; i++ )
				{
					// Slots past nImageCnt are blanked. With nImageCnt 2 and four slots, slots 0
					// and 1 get sprites and slots 2 and 3 are cleared.
					if( i < xmlPartsFood.nImageCnt )
					{
						uiImageFoods[i].atlas = EVDAZOTexturePool.Inst.FindAtlas(0);
						uiImageFoods[i].spriteName = xmlPartsFood.strImage[i];
						uiImageFoods[i].MakePixelPerfect();
					}
					else
					{
						uiImageFoods[i].spriteName = null;
					}
				}
				uiPosWorld2Screen.enabled = true;
				enabled = true;
				foodimage = true;
			}
			else
			{
				uiPosWorld2Screen.enabled = false;
				enabled = false;
			}
		}
	}

	public string icon
	{
		set
		{
			// A null or empty name hides the whole badge, not just the icon.
			if(string.IsNullOrEmpty(value))
			{
				gameObject.SetActive(false);
				uiPosWorld2Screen.enabled = false;
				enabled = false;
			}
			else
			{
				uiImageIcon.spriteName = value;
				QUADELORWidget.ReSizeImage( uiImageIcon, PFConfig.m_ptImageSizeDlgState );
				uiPosWorld2Screen.enabled = true;
				enabled = true;
				foodimage = false;
			}
		}
	}

	private bool m_IsFood = false;
	public bool foodimage
	{
		get { return m_IsFood; }
		set
		{
			m_IsFood = value;
			// The icon and the food group are always toggled as opposites.
			uiImageIcon.gameObject.SetActive(!m_IsFood);
			m_objFood.gameObject.SetActive(m_IsFood);
		}
	}

	PFObjectDelivery m_objectDelivery = null;
	public PFObjectDelivery objectDelivery
	{
		get
		{
			if(null == m_objectDelivery)
			{
				// Looked up on the target's object on first use and then kept, even if target
				// changes later.
				m_objectDelivery = m_imageTarget.GetComponent<PFObjectDelivery>();
			}
			return m_objectDelivery;
		}
	}

	public string amount
	{
		set
		{
			uiLabelAmount.text = value;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		bool IsShow = PFData.IsActiveUIPanel(true);
		if(IsShow)
		{
			// 튜토리얼 끝난 다음부터 표시
			if(PFMgr.Inst.m_Quest.IsCompleteQuest(100071))
				IsShow = true;
			else
				IsShow = false;
		}
		uiPanel.enabled = IsShow;
		// The collider is on only for the icon look while the panel shows, so the food look takes
		// no clicks.
		m_collider.enabled = !m_objFood.activeSelf && uiPanel.enabled;

		if(null != m_imageTarget && uiPanel.enabled )
		{
			uiPosWorld2Screen.rect = m_imageTarget.rect;
		}
	}

	void OnEnable()
	{
		if(false == PFData.IsValid())
		{	// SceneIntro
			return;
		}
		if(false == QUADELORMgr.IsValid())
		{	// SceneIntro
			return;
		}
		if(QUADELORMgr.Inst.load)
		{
			return;
		}
		Update();
		// Runs both updates now so visibility and screen position are right on the first frame
		// after enabling.
		uiPosWorld2Screen.Update();
	}

	void OnDisable()
	{
		if(false == QUADELORMgr.IsValid())
		{
			return;
		}
		// Dropping the cache makes the next access fetch the component again and recheck its
		// camera.
		m_uiPosWorld2Screen = null;
	}

	public void ShowWindow( bool IsShow )
	{
		// Returns early when the state already matches, so the icon and food children are only
		// re-synced on a real show.
		if(gameObject.activeSelf == IsShow)
			return;
		gameObject.SetActive(IsShow);
		if(IsShow)
		{
			uiImageIcon.gameObject.SetActive(!m_IsFood);
			m_objFood.gameObject.SetActive(m_IsFood);
		}
	}

	public GameObject m_objFood;
	public void OnClickDelivery( GameObject go )
	{
		// Clicks are ignored while Update holds the panel hidden.
		if(false == uiPanel.enabled)
			return;
		if(objectDelivery.state == E_DeliveryState.Ready)
		{
			if(0 >= PFMgr.Inst.m_User.ap)
			{
				PFMgr.Inst.m_Help.ShowHelpSimple(80);
				PFUIDataMgr.dlgPopupSocialMsgOK.price = 1;
				PFUIDataMgr.dlgPopupSocialMsgOK.popType = 17;
				PFUIDataMgr.dlgPopupSocialMsgOK.SetText(string.Empty);
				PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;
			}
			else
			{
				objectDelivery.state = E_DeliveryState.IngInfo;
			}
		}
	}
}
