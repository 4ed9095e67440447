/*
 * Highlights one target control during a guided step. Update fits uiImageSelect over the target's
 * rectangle, sizes four slice images to cover the screen above, below, left and right of it, and
 * bobs an arrow over its centre. The target setter picks the rectangle source once, and Update
 * does its work only while goScreen is active. For a layer image, or when uiScreen is false, the
 * corners are projected through mainCamera into the UI camera's space.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/UI/DlgWaitSelectUI")]
public class PFDlgWaitSelectUI : MonoBehaviour 
{
	public QUADELORSliceImage uiSliceImageMsgBG;
	public QUADELORImage uiImageSelect;
	public QUADELORSliceImage uiSliceBG1;
	public QUADELORSliceImage uiSliceBG2;
	public QUADELORSliceImage uiSliceBG3;
	public QUADELORSliceImage uiSliceBG4;
	public QUADELORImage uiImageArrow;
	public QUADELORSprite uiSpriteArrow;
	public QUADELORSprite uiSpriteCircle;
	public GameObject goScreen;
	public GameObject goPopupMessage;
	public QUADELORLabel uiLabelMessage;
	public float speed;
	
	GameObject m_goTarget = null;
	public GameObject target
	{
		set
		{
			// Reassigning the same object keeps the resolved image, while a new object clears the
			// layer image first.
			if( m_goTarget == value )
			{
				return;
			}
			m_goTarget = value;
			m_layerImage = null;
			
			// Lookup order is an image on the object itself, then a button's image, then a
			// toggle's image, and only then a layer image.
			if( null == ( m_uiImage = value.GetComponent<QUADELORImage>() ) )
			{
				QUADELORButton uiButton = value.GetComponent<QUADELORButton>();
				if( null != uiButton )
				{
					m_uiImage = uiButton.image;
				}
				else
				{
					QUADELORToggle uiToggle = value.GetComponent<QUADELORToggle>();
					if( null != uiToggle )
					{
						m_uiImage = uiToggle.image;
					}
					else
					{
						m_layerImage = value.GetComponent<EVDAZOLayerImage>();	
					}
				}
			}
		}
	}
	
	public bool uiScreen
	{
		set
		{
			m_IsUIScreen = value;
		}
	}
	
	QUADELORImage m_uiImage;
	EVDAZOLayerImage m_layerImage;
	/// <summary>
	/// Filled lazily from QUADELORMgr on first read.
	/// </summary>
	Camera m_uiCamera = null;
	public Camera uiCamera
	{
		get
		{
			if( null == m_uiCamera )
			{
				m_uiCamera = QUADELORMgr.Inst.m_camera;
			}
			return m_uiCamera;
		}
	}
	
	Camera m_mainCamera = null;
	public Camera mainCamera
	{
		get { return m_mainCamera; }
		set { m_mainCamera = value; }
	}
	
	public bool showArrow
	{
		set
		{
			// Acts only when the arrow's active state actually changes.
			if( uiImageArrow.gameObject.activeSelf != value )
			{
				m_IsShowArrow = value;
				uiImageArrow.gameObject.SetActive( m_IsShowArrow );
				uiSpriteArrow.gameObject.SetActive( m_IsShowArrow );
				uiSpriteCircle.gameObject.SetActive( m_IsShowArrow );
			}
		}
	}
	
	bool m_IsMsgBottom = false;
	public bool isMsgBottom
	{
		get { return m_IsMsgBottom; }
		set { m_IsMsgBottom = value; }
	}
	
	Vector3 m_vLocalArrow = Vector3.zero;
	/// <summary>
	/// Bob direction of the arrow; true while it is moving down.
	/// </summary>
	bool m_IsDown = true;
	bool m_IsShowArrow = true;
	bool m_IsUIScreen = true;

	void Update() 
	{
		if( false == goScreen.activeSelf )
		{
			return;
		}
		
		Vector3 v = uiImageSelect.cachedTransform.localPosition;
		
		Rect rcSel;
		if( null != m_layerImage || false == m_IsUIScreen )
		{
			if( null != m_layerImage )
			{
				rcSel = m_layerImage.rect;
			}
			else if( null != m_uiImage )
			{
				rcSel = m_uiImage.rect;
			}
			else
			{
				return;
			}
			

			// Both corners go from world to screen through mainCamera, then from screen back to
			// world through the UI camera, keeping the target's z. The results are rounded to
			// whole units.
			if( null != m_mainCamera )
			{
				Vector3 v0 = Vector3.zero;
				Vector3 v1 = Vector3.zero;
				float z = ( null != m_layerImage ) ? m_layerImage.cachedTransform.localPosition.z : m_uiImage.cachedTransform.localPosition.z;
				
				v0.x = rcSel.xMin;
				v0.y = rcSel.yMax;
				v0.z = z;
				
				Vector3 v3 = m_mainCamera.WorldToScreenPoint( v0 );
				v3.z = 0f;
				
				v0 = uiCamera.ScreenToWorldPoint( v3 );
				v0.z = z;
				
				v1.x = rcSel.xMax;
				v1.y = rcSel.yMin;
				v1.z = z;
				
				v3 = m_mainCamera.WorldToScreenPoint( v1 );
				v3.z = 0f;
				
				v1 = uiCamera.ScreenToWorldPoint( v3 );
				v1.z = z;
				
				
				float width = v1.x - v0.x;
				float height = v0.y - v1.y;
				
				rcSel.x = v0.x;
				// x and y now hold the bottom-left corner, and v below is set to the top-left
				// corner.
				rcSel.y = v0.y - height;
				
				width = Mathf.Round( width );
				height = Mathf.Round( height );
				
				rcSel.x = Mathf.Round( rcSel.x );
				rcSel.y = Mathf.Round( rcSel.y );
				
				rcSel.width = width;
				rcSel.height = height;

				v.x = rcSel.x;
				v.y = rcSel.y + height;
				v.z = 0f;
			}
		}
		else if( null != m_uiImage )
		{
			rcSel = m_uiImage.rect;
			v.x = rcSel.xMin;
			v.y = rcSel.yMax;
		}
		else
		{
			return;
		}
		
		// v moves from the top-left corner to the rectangle's centre, where the select image is
		// placed.
		Vector3 vScale = new Vector3( rcSel.width, rcSel.height, 1 );
		v.x = v.x + rcSel.width/2;
		v.y = v.y - rcSel.height/2;
		
		// The slices are rebuilt only when the highlight moves or changes size.
		if( uiImageSelect.cachedTransform.localPosition != v ||
			uiImageSelect.cachedTransform.localScale != vScale )
		{
			uiImageSelect.cachedTransform.localPosition = v;
			uiImageSelect.cachedTransform.localScale = vScale;
			
			float wHalf = Screen.width/2f;
			float hHalf = Screen.height/2f;			
			float width = 0;
			float height = 0;
			
			// The origin is at screen centre with y up, and each slice's position is its top-left
			// corner. On 800x480 with xMin 100, yMax 50, width 60 and height 40, the top slice is
			// 801 by 191 from (-401, 240.5). The bottom slice starts at y 10.5 and is 250.5 tall,
			// the left slice is 501 wide, and the right slice starts at x 160 and is 240 wide.
			uiSliceBG1.cachedTransform.localPosition = new Vector3( -wHalf-1, hHalf+0.5f, 0 );
			
			width = wHalf * 2 + 1;
			// Mathf.Max clamps a size to zero when the target extends past a screen edge.
			width = Mathf.Max( 0, width );
			
			height = hHalf - rcSel.yMax + 1;
			height = Mathf.Max( 0, height );
			
			uiSliceBG1.cachedTransform.localScale = new Vector3( width, height, 1 );
			uiSliceBG1.changed = true;
			
			uiSliceBG2.cachedTransform.localPosition = new Vector3( -wHalf-1, rcSel.yMin+0.5f, 0 );
			
			width = wHalf * 2 + 1;
			width = Mathf.Max( 0, width );
			
			height = rcSel.yMin + hHalf + 0.5f;
			height = Mathf.Max( 0, height );
			
			uiSliceBG2.cachedTransform.localScale = new Vector3( width, height, 1 );
			uiSliceBG2.changed = true;
			
			uiSliceBG3.cachedTransform.localPosition = new Vector3( -wHalf-1, rcSel.yMax-0.5f, 0 );
			
			width = wHalf + rcSel.xMin + 1;
			width = Mathf.Max( 0, width );
			
			height = rcSel.height-0.5f;
			height = Mathf.Max( 0, height );
			
			uiSliceBG3.cachedTransform.localScale = new Vector3( width, height, 1 );
			uiSliceBG3.changed = true;
			
			uiSliceBG4.cachedTransform.localPosition = new Vector3( rcSel.xMax, rcSel.yMax-0.5f, 0 );
			
			width = wHalf - rcSel.xMax;
			width = Mathf.Max( 0, width );
			
			height = rcSel.height-0.5f;
			height = Mathf.Max( 0, height );
			
			uiSliceBG4.cachedTransform.localScale = new Vector3( width, height, 1 );
			uiSliceBG4.changed = true;
		}

		if( m_IsShowArrow )
		{
			Vector3 vAerrowPos = Vector3.zero;
			Vector3 vCirclePos = Vector3.zero;
			
			vCirclePos.x = rcSel.x + rcSel.width/2;
			vCirclePos.y = rcSel.y + rcSel.height/2;
			vCirclePos.z = 0;
			
			vAerrowPos.x = vCirclePos.x;
			vAerrowPos.y = vCirclePos.y + 20;
			vAerrowPos.z = 0;
			
			// m_vLocalArrow.y swings between 0 and -10 at speed units per second, so with speed 20
			// each half swing takes half a second. The arrow image sits 20 units above the centre
			// plus this offset, while the circle and the arrow sprite stay on the centre.
			if( true == m_IsDown )
			{
				m_vLocalArrow.y -= Time.deltaTime * speed;
				if( -10 >= m_vLocalArrow.y )
				{
					m_vLocalArrow.y = -10;
					m_IsDown = !m_IsDown;
				}
			}
			else
			{
				m_vLocalArrow.y += Time.deltaTime * speed;
				if( 0 <= m_vLocalArrow.y )
				{
					m_vLocalArrow.y = 0;
					m_IsDown = !m_IsDown;
				}
			}
			
			uiImageArrow.cachedTransform.localPosition = vAerrowPos + m_vLocalArrow;
			uiSpriteCircle.cachedTransform.localPosition = vCirclePos;
			uiSpriteArrow.cachedTransform.localPosition = vCirclePos;
		}
		
		if( PFUIDataMgr.dlgItemShop.gameObject.activeSelf )
		{
			// Applies only on screens wider than 4:3, such as 800x480 (800 is greater than 640).
			// The message is placed in 800x480 reference units at y -150 when isMsgBottom is set,
			// and at y 240 otherwise.
			if( 0.00001f < (SIXScreen.width - SIXScreen.height * 4f/3f) )
			{
				Vector3 v2 = goPopupMessage.transform.position;
				if( m_IsMsgBottom )
					goPopupMessage.transform.position = EVDAZOMath.GetPosition2Camera( 800, 480, new Vector3( 0, -150, v2.z ), PFConfig.m_fSrcCameraWidth );
				else
					goPopupMessage.transform.position = EVDAZOMath.GetPosition2Camera( 800, 480, new Vector3( 0, 240, v2.z ), PFConfig.m_fSrcCameraWidth );
			}
		}
	}
	
	void Awake()
	{
		// Converts the scene-placed position once, from 800x480 reference units.
		goPopupMessage.transform.position = EVDAZOMath.GetPosition2Camera( 800, 480, goPopupMessage.transform.position, PFConfig.m_fSrcCameraWidth );
	}
	
	public void ShowWindow( bool IsShow )
	{
		gameObject.SetActive( IsShow );
		
		// goScreen is left off, so Update does nothing until something activates goScreen.
		if( IsShow )
		{
			goScreen.SetActive( false );
		}
	}
}
