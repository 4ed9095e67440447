/*
 * Animates the login background. It handles three idle effects: a light image that fades in and
 * out, a server sprite and a cook sprite. Each effect has a timer slot in m_fTime. While an effect
 * is hidden, its timer grows until it reaches checkTime[i]. A roll against rate[i] then decides
 * whether the effect starts, and the timer resets either way. The light hides itself after fading
 * out, and each sprite hides once endAnimate is set. Setting isLogo to true shows the logo,
 * attaches a bottom popup menu to it and shows the login dialog; OnDisable clears the flag so the
 * next true assignment repeats this.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/UI/DlgLoginBG")]
public class PFDlgLoginBG : MonoBehaviour {
	
	public QUADELORImage uiImageLight;
	public QUADELORSprite uiImageServer;
	public QUADELORSprite uiSpriteCook;
	
	public QUADELORTexture uiTextureLogo;
	public QUADELORLabel uiLabelVersion;
	
	/// <summary>
	/// Parallel to rate and indexed 0 to 2. Update loops over checkTime.Length but m_fTime holds
	/// three slots, so checkTime must have at most three entries and rate at least as many as
	/// checkTime.
	/// </summary>
	public float[] checkTime;
	public int[] rate;
	
	private QUADELORPopupMenuEx m_uiPopup;
	
	private float[] m_fTime = new float[3];
	
	/// <summary>
	/// The light starts fully transparent, and every fade-in begins from the alpha left by the last
	/// fade-out, which is 0.
	/// </summary>
	private Color32 m_colorLight = new Color32(255, 255, 255, 0);
	private bool m_IsFadeIn = true;
	
	public float speed = 500f;
	
	//---------------------------------------------------------------------
	public QUADELORPopupMenuEx uiPopup { get { return m_uiPopup; } }
	//---------------------------------------------------------------------
	private bool m_IsLogo = false;
	public bool isLogo {
		set 
		{
			// Acts only on a change of value. Setting false just records the flag and leaves the
			// logo as it is.
			if(m_IsLogo != value)
			{
				m_IsLogo = value;
				
				if(m_IsLogo && null != uiTextureLogo)
				{
					Vector3 v = uiTextureLogo.cachedTransform.localPosition;
					
					uiTextureLogo.gameObject.SetActive(true);
					
					// The popup component is added once and reused on later true assignments.
					if(null == m_uiPopup)
						m_uiPopup = uiTextureLogo.gameObject.AddComponent<QUADELORPopupMenuEx>();
					
					m_uiPopup.dir = QUADELORPopupMenuEx.E_DIR.Bottom;
					m_uiPopup.size = 280f;
					m_uiPopup.Reposition();
					
					// v was read before Reposition, so the logo is raised 280 above where it stood
					// on entry, the same 280 given as the popup size.
					v.y += 280f;
					uiTextureLogo.cachedTransform.localPosition = v;
					
					m_uiPopup.show = true;
					
					PFUIDataMgr.dlgLogin.uiShow.show = true;
				}
			}
		}
	}
	//---------------------------------------------------------------------
	void Start()
	{
		if(null != uiLabelVersion)
			uiLabelVersion.text = "Ver " + PFConfig.m_strVersion;
    }
	//---------------------------------------------------------------------
	void Update()
	{
		for(int i=0; i<checkTime.Length; ++i)
		{
			switch(i)
			{
			case 0:
				{
					if(!uiImageLight.gameObject.activeSelf)
					{
						m_fTime[i] += Time.deltaTime;
						
						if(checkTime[i] <= m_fTime[i])
						{
							// Random.Range(0, 100) yields 0 to 99. With rate 30 the test is 70 <
							// r, true for r = 71 to 99, a 29% chance. Rate 100 gives 99% and rate
							// 0 never fires.
							if(100 - rate[i] < Random.Range(0, 100))
							{
								m_IsFadeIn = true;
								uiImageLight.gameObject.SetActive(true);
							}
							
							m_fTime[i] = 0f;
						}
					}
					else
					{
						// Truncated to an int each frame: speed 500 at deltaTime 0.016 gives 8
						// alpha per frame, about 32 frames from 0 to 255. A deltaTime under 0.002
						// gives 0, and alpha does not change that frame.
						int add = (int)(speed * Time.deltaTime);
						
						if(m_IsFadeIn)
						{
							// The sum is compared as an int before any byte cast, so alpha clamps
							// at 255 instead of wrapping past it.
							if(255 <= m_colorLight.a + add)
							{
								m_colorLight.a = 255;
								m_IsFadeIn = !m_IsFadeIn;
							}
							else
								m_colorLight.a += (byte)add;
						}
						else
						{
							// Reaching 0 also flips back to fade-in and hides the light, so its
							// timer in slot 0 starts counting again on the next frame.
							if(0 >= m_colorLight.a - add)
							{
								m_colorLight.a = 0;
								m_IsFadeIn = !m_IsFadeIn;
								uiImageLight.gameObject.SetActive(false);
							}
							else
								m_colorLight.a -= (byte)add;
						}
						
						uiImageLight.color = m_colorLight;
					}
				}
				break;
			case 1:
				{
					if(!uiImageServer.gameObject.activeSelf)
					{
						m_fTime[i] += Time.deltaTime;
						
						if(checkTime[i] <= m_fTime[i])
						{
							if(100 - rate[i] < Random.Range(0, 100))
							{
								// Assigning -1 first makes the following 0 a real change of value,
								// so the motion is set afresh even if it was already 0.
								uiImageServer.selMotion = -1;
								uiImageServer.selMotion = 0;
								uiImageServer.gameObject.SetActive(true);
							}
							
							m_fTime[i] = 0f;
						}
					}
					else if(uiImageServer.endAnimate)
						uiImageServer.gameObject.SetActive(false);
				}
				break;
			case 2:
				{
					if(!uiSpriteCook.gameObject.activeSelf)
					{
						m_fTime[i] += Time.deltaTime;
						
						if(checkTime[i] <= m_fTime[i])
						{
							if(100 - rate[i] < Random.Range(0, 100))
							{
								uiSpriteCook.selMotion = -1;
								uiSpriteCook.selMotion = 0;
								
								uiSpriteCook.gameObject.SetActive(true);
							}
							
							m_fTime[i] = 0f;
						}
					}
					else if(uiSpriteCook.endAnimate)
						uiSpriteCook.gameObject.SetActive(false);

					break;
				}
			}
		}
	}
	//---------------------------------------------------------------------
	void Awake()
	{
		if(null != uiTextureLogo)
			uiTextureLogo.cachedTransform.position = EVDAZOMath.GetPosition2Camera(800f, 480f, uiTextureLogo.cachedTransform.position, PFConfig.m_fSrcCameraWidth);
		
		if(null != uiLabelVersion)
			uiLabelVersion.cachedTransform.position = EVDAZOMath.GetPosition2Camera(800f, 480f, uiLabelVersion.cachedTransform.position, PFConfig.m_fSrcCameraWidth);
	}
	//---------------------------------------------------------------------
	void OnEnable()
	{
		// During QUADELORMgr.Inst.load the effects and logo keep their current active states.
		if(QUADELORMgr.Inst.load)
			return;

		if(null != uiImageLight)
			uiImageLight.gameObject.SetActive(false);
		
		if(null != uiImageServer)
			uiImageServer.gameObject.SetActive(false);
		
		if(null != uiSpriteCook)
			uiSpriteCook.gameObject.SetActive(false);

		// The logo is hidden only if isLogo has not already been set; the light, server and cook
		// effects are hidden on every enable.
		if(!m_IsLogo && null != uiTextureLogo)
			uiTextureLogo.gameObject.SetActive(false);
	}
	//---------------------------------------------------------------------
	void OnDisable()
	{
		// The flag is reset only while QUADELORMgr is valid, which leaves m_IsLogo untouched when
		// the manager is not.
		if(!QUADELORMgr.IsValid())
			return;
		
		m_IsLogo = false;
	}
	//---------------------------------------------------------------------
	void OnClickCook(GameObject go)
	{
		// Pushes the cook timer to its threshold, so the next Update rolls the rate[2] chance at
		// once instead of waiting; the roll can still fail.
		if(!uiSpriteCook.gameObject.activeSelf)
			m_fTime[2] = checkTime[2];
	}
	//---------------------------------------------------------------------
	void OnClickServer(GameObject go)
	{
		// Same as the cook click, for the server sprite in slot 1.
		if(!uiImageServer.gameObject.activeSelf)
			m_fTime[1] = checkTime[1];
	}
}
