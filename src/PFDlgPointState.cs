/*
 * Floating indicator shown over a world object. On enable it goes back to its start position at
 * full alpha. Each frame it raises goMoveTarget by speed per second until it has risen by
 * movement, fades near the end, and deactivates itself when alpha reaches 0. The target setter
 * gives the object to QUADELORPosWorld2Screen and sets the draw depth from the object's isometric
 * cell. The foodid setter fills the dish and parts images, and a nonzero food id shows the parts
 * group instead of the icon.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/State/DlgPointState")]
public class PFDlgPointState : MonoBehaviour
{
	public QUADELORPanel	uiPanel;
	public QUADELORLabel	uiLabelText;

	public QUADELORImage	uiImageIcon;
	public QUADELORImage	uiImageDish;
	public QUADELORImage[]	uiImagePartsImage;

	public GameObject	goParts;

	public GameObject	goMoveTarget;

	public float		movement;
	public float		speed;

	QUADELORPosWorld2Screen	m_uiPosWorld2Screen;

	EVDAZOLayerWidget		m_widgetTarget;
	QUADELORWidget				m_uiWidgetTarget;

	Transform				m_tmCach;

	Vector3					m_vPos		= Vector3.zero;
	Vector3					m_vInitPos	= Vector3.zero;

	QUADELORBase				m_uiBase;
	int						m_nFoodID;

	public QUADELORPosWorld2Screen uiPosWorld2Screen
	{
		get
		{
			if(null == m_uiPosWorld2Screen)
			{
				m_uiPosWorld2Screen	= gameObject.GetComponent<QUADELORPosWorld2Screen>();
			}
			return m_uiPosWorld2Screen;
		}
	}
	public GameObject target
	{
		set
		{
			uiPosWorld2Screen.target	= value;
			if(null != value)
			{
				Vector2	ptSel			= EVDAZOIsoMetric.GetPixel2Sel(PFConfig.m_ptTileSize, value.transform.position);

				// The EVDAZOLayerWidget is preferred; QUADELORWidget is looked up only when the
				// object has none.
				if(null == (m_widgetTarget = value.GetComponent<EVDAZOLayerWidget>()))
				{
					m_uiWidgetTarget	= value.GetComponent<QUADELORWidget>();
				}
				// For example, cell (3,4) gives depth 50 + 7 = 57.
				uiBase.depth			= 50 + (int)(ptSel.x + ptSel.y);
			}
			else
			{
				m_widgetTarget		= null;
				m_uiWidgetTarget	= null;
			}
		}
	}
	public QUADELORBase	uiBase
	{
		get
		{
			if(null == m_uiBase)
			{
				m_uiBase	= gameObject.GetComponent<QUADELORBase>();
			}
			return m_uiBase;
		}
	}
	public QUADELORImage	image
	{
		get { return uiImageIcon; }
		set { uiImageIcon	= value; }
	}
	public int foodid
	{
		set
		{
			if(null == goParts)
			{
				return;
			}

			// Assigning the same id again reloads nothing; with no goParts the setter does nothing
			// at all.
			if(m_nFoodID != value)
			{
				m_nFoodID	= value;

				S_PartsFoodXml	stXmlPartsFood;
				if(true == PFXmlMgr.Inst.m_xmlPartsFood.GetData(value, out stXmlPartsFood))
				{
					uiImageDish.atlas		= EVDAZOTexturePool.Inst.FindAtlas(stXmlPartsFood.strDish);
					uiImageDish.spriteName	= stXmlPartsFood.strDish;
					uiImageDish.MakePixelPerfect();

					for(int i = 0; i < uiImagePartsImage.Length; i++)
					{
						// Slots past nImageCnt are cleared. For example, with nImageCnt 2 and four
						// slots, slots 0-1 get sprites and slots 2-3 are emptied.
						if(i < stXmlPartsFood.nImageCnt)
						{
							uiImagePartsImage[i].atlas		= EVDAZOTexturePool.Inst.FindAtlas(stXmlPartsFood.strImage[i]);
							uiImagePartsImage[i].spriteName	= stXmlPartsFood.strImage[i];
							uiImagePartsImage[i].MakePixelPerfect();
						}
						else
						{
							uiImagePartsImage[i].spriteName	= string.Empty;
						}
					}
				}
				else
				{
					uiImageDish.spriteName		= string.Empty;
					for(int i = 0; i < uiImagePartsImage.Length; i++)
					{
						uiImagePartsImage[i].spriteName	= string.Empty;
					}
				}
			}
		}
	}

	#region MonoBehaviour functions
	// Update is called once per frame
	void Update()
	{
		if(null == m_tmCach)
		{
			return;
		}

		// Taking the Min of the remaining distance and this frame's step keeps the rise from going
		// past movement.
		float	fDist	= movement - m_vPos.y;
		float	fMove	= speed * Time.deltaTime;

		float	fMove2	= Mathf.Min(fDist, fMove);
		// Alpha stays at 1 until 80% of the rise, then falls linearly. For example, movement 50
		// and y 45 give (1 - 0.9) / 0.2 = 0.5, and y 50 gives 0, which deactivates the object.
		float	fValue	= (1.0f - Mathf.Abs(m_vPos.y) / movement) / 0.2f;
		float	fAlpha	= Mathf.Min(1.0f, fValue);

		m_vPos.y				+= fMove2;
		m_tmCach.localPosition	= m_vPos;
		uiPanel.alphaRate		= fAlpha;
		if(0 == fAlpha)
		{
			gameObject.SetActive(false);
		}
		else
		{
			// The panel draws only while its world-to-screen camera is the current EVDAZO camera.
			uiPanel.enabled	= uiPosWorld2Screen.mainCamera == EVDAZOCamera.current ? true : false;
			if(true == uiPanel.enabled)
			{
				// The target rect is copied once and then the reference is cleared, so only the
				// first visible frame after a target is set copies it.
				if(null != m_uiWidgetTarget || null != m_widgetTarget)
				{
					if(null != m_uiWidgetTarget)
					{
						uiPosWorld2Screen.IsUIScreen	= false;
						uiPosWorld2Screen.rect			= m_uiWidgetTarget.rect;

						m_uiWidgetTarget				= null;
					}
					else
					{
						uiPosWorld2Screen.IsUIScreen	= true;
						uiPosWorld2Screen.rect			= m_widgetTarget.rect;

						m_widgetTarget					= null;
					}
				}
			}
		}
	}

	void Awake()
	{
		// The start position is cached once; OnEnable returns to it on each activation.
		m_tmCach	= goMoveTarget.transform;
		m_vInitPos	= m_tmCach.localPosition;
		m_vPos		= m_vInitPos;
	}

	void OnEnable()
	{
		if(false == QUADELORMgr.IsValid())
		{
			return;
		}
		if(true == QUADELORMgr.Inst.load)
		{
			return;
		}
		m_vPos			= m_vInitPos;
		uiPanel.alphaRate	= 1.0f;

		// Running Update and the position update here places the indicator correctly before its
		// first frame is drawn.
		Update();
		uiPosWorld2Screen.Update();

		bool	bParts	= 0 == m_nFoodID ? false : true;
		if(null != goParts)
		{
			goParts.SetActive(bParts);
		}
		uiImageIcon.gameObject.SetActive(!bParts);
	}
	#endregion
}
