/*
 * Short timed help popup. Setting type loads the entry's settings, moves the flag sprite to the
 * entry's effect position, and shows the icon only if an entry was found. Update counts time since
 * the last reset: after 0.5 s it shows the flag when both the local and the entry effect switches
 * are on, and after 5 s it hides the window. Hiding through ShowWindow also clears the help
 * manager's etc and itemindex values.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/UI/DlgHelpSimple")]
public class PFDlgHelpSimple : MonoBehaviour
{
	public QUADELORLabel	uiLabelText;
	public QUADELORSprite	uiSpriteFlag;
	public QUADELORImage	uiImageIcon;

	private E_Help_Simple	m_eType;

	public QUADELORShow uiShow
	{
		get
		{
			if (null == m_uiShow)
			{
				m_uiShow = gameObject.GetComponent<QUADELORShow>();
			}
			return m_uiShow;
		}
	}
	
	private QUADELORShow m_uiShow;

	public E_Help_Simple type
	{
		set
		{
			m_eType = value;
			
			// Only x and y come from the entry; z keeps the sprite's current local value. On a
			// miss, the icon is hidden and the flag position and effect are left as they were.
			if (PFXmlMgr.Inst.m_xmlHelpSimple.GetData((int)m_eType, out stXml))
			{
				Vector3 ptPos = uiSpriteFlag.gameObject.transform.localPosition;
				ptPos.x = stXml.ptEffectPos.x;
				ptPos.y = stXml.ptEffectPos.y;
				uiSpriteFlag.gameObject.transform.localPosition = ptPos;
				
				// The effect setter shows or hides the flag at once and records m_IsEffect, which
				// Update and ShowWindow test.
				effect = stXml.IsEffect;
				uiImageIcon.gameObject.SetActive(true);
			}
			else
			{
				uiImageIcon.gameObject.SetActive(false);
			}
		}
		get
		{
			return m_eType;
		}
	}
	
	/// <summary>
	/// Any assigned value, true or false, restarts the timer.
	/// </summary>
	public bool reset
	{
		set
		{
			m_fTime = 0.0f;
		}
	}
	
	public Vector3 effectPos
	{
		set
		{
			uiSpriteFlag.gameObject.transform.localPosition = value;
		}
	}
	
	public Vector3 effectPosWorld
	{
		set
		{
			uiSpriteFlag.gameObject.transform.position = value;
		}
	}
	
	public bool effect
	{
		get
		{
			return uiSpriteFlag.gameObject.activeSelf;
		}
		set
		{
			if (value != uiSpriteFlag.gameObject.activeSelf)
			{
				uiSpriteFlag.gameObject.SetActive(value);
			}
			m_IsEffect = value;
		}
	}

	private float					m_fTime;
	private float					m_fDelay;

	private S_HelpSimpleXml			stXml;

	private bool					m_IsEffect = true;

	void Update()
	{
		m_fTime += Time.deltaTime;

		// For example, after 0.6 s, with both switches on and the flag hidden, the flag is
		// activated.
		if (m_IsEffect && stXml.IsEffect && !uiSpriteFlag.gameObject.activeSelf && 0.5f < m_fTime)
		{
			uiSpriteFlag.gameObject.SetActive(true);
		}

		// Past 5 s the timer restarts at zero and the window is hidden.
		if (5.0f < m_fTime)
		{			
			m_fTime = 0.0f;
			ShowWindow(false);
		}
	}
	
	// 800X480 화면에 맞게 위치 조정
	void Awake()
	{
		transform.position = EVDAZOMath.GetPosition2Camera(800, 480, transform.position, PFConfig.m_fSrcCameraWidth);
	}
	
	public void ShowWindow(bool IsShow)
	{
		uiShow.show = IsShow;
		
		// Hides the flag whenever either effect switch is off, whether the window is being shown
		// or hidden.
		if (!stXml.IsEffect || !m_IsEffect)
		{
			uiSpriteFlag.gameObject.SetActive(false);
		}

		// Hiding resets the help manager's etc to 0 and itemindex to -1.
		if (!IsShow)
		{
			PFMgr.Inst.m_Help.etc = 0;
			PFMgr.Inst.m_Help.itemindex = -1;
		}
	}
}
