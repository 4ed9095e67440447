/*
 * Timed dialog that fires a stored callback once: each frame adds elapsed time, and when a target
 * is set and the time passes delay, or no target is set while the dialog shows, it invokes and
 * clears the callback, hides itself and resets target and timer. The five integer slots carry
 * caller data for the callback to read back.
 */
using UnityEngine;

#region PFDlgCommonDelay
[AddComponentMenu("PizzaHolic/State/DlgCommonDelay")]
public class PFDlgCommonDelay : MonoBehaviour 
{
	public QUADELORShow uiShow;
	
	private GameObject goTarget;
	public GameObject target
	{
		set
		{
			goTarget = value;
		}
	}
	
	public delegate void func(PFDlgCommonDelay dlgCommonDelay);
	private func m_func = null;
	public func callback
	{
		set
		{
			m_func = value;
		}
	}
	
	private int m_nValue1;
	public int value1
	{
		get
		{
			return m_nValue1;
		}
		set
		{
			m_nValue1 = value;
		}
	}
	private int m_nValue2;
	public int value2
	{
		get
		{
			return m_nValue2;
		}
		set
		{
			m_nValue2 = value;
		}
	}
	private int m_nValue3;
	public int value3
	{
		get
		{
			return m_nValue3;
		}
		set
		{
			m_nValue3 = value;
		}
	}
	private int m_nValue4;
	public int value4
	{
		get
		{
			return m_nValue4;
		}
		set
		{
			m_nValue4 = value;
		}
	}
	private int m_nValue5;
	public int value5
	{
		get
		{
			return m_nValue5;
		}
		set
		{
			m_nValue5 = value;
		}
	}
	
	private float m_fTime = 0;
	private float m_fDelay;
	public float delay
	{
		get
		{
			return m_fDelay;
		}
		set
		{
			m_fDelay = value;
		}
	}
	void Start()
	{
	}
	
	void Update()
	{
		m_fTime += Time.deltaTime;
			
		// m_fTime keeps growing while no target is set and the dialog is hidden; only Reset or a
		// completed cycle zeroes it. Example: with a target and delay 2, the callback fires on the
		// first frame after 2 seconds.
		if(null == goTarget && uiShow.show ||
		  (null != goTarget && m_fTime > m_fDelay))
		{
			if(null != m_func)
			{
				m_func(this);
				// Cleared after the call so it runs once per assignment.
				m_func = null;
			}
			uiShow.show = false;
			goTarget = null;
			m_fTime = 0;
		}

	}
	
	void OnEnable()
	{
		if( !PFData.IsValid() )
			return;
		
		if(QUADELORMgr.Inst.load)
			return;
	}
	
	void OnDisable()
	{
		if(!QUADELORMgr.IsValid())
			return;
		
		m_func = null;
	}
	
	/// <summary>
	/// Drops target, callback and elapsed time; delay and the value slots keep their values.
	/// </summary>
	public void Reset()
	{
		goTarget = null;
		m_func = null;
		m_fTime = 0;
	}
}
#endregion
