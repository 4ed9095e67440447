/*
 * Shows a progress bar placed beside a target object and, once the bar completes, runs a callback
 * once and hides itself. Setting target places the dialog relative to the target, and offset then
 * shifts it further. Update closes the dialog when the bar is nearly full while a target is set,
 * or when it is shown with no target. Closing fires and clears the callback, hides the dialog and
 * drops the target. The value1 to value5 and isWater slots only carry numbers for the callback to
 * read back.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/State/DlgCommonProgressUI")]
public class PFDlgCommonProgressUI : MonoBehaviour
{
	public QUADELORProgressBar uiProgress;
	public QUADELORShow uiShow;
	private GameObject goTarget = null;
	public GameObject target
	{
		set
		{
			goTarget = value;
			Vector3 vPos = goTarget.transform.position;
			vPos.x -= 10.0f;
			vPos.y += 0.1f;
			transform.position = vPos;
		}
	}

	private Vector3 m_vOffset = Vector3.zero;
	public Vector3 offset
	{
		set
		{
			m_vOffset = value;
			Vector3 vPos = transform.position;
			// Adds to the current position, not to the target's, so each assignment shifts the
			// dialog again.
			vPos += m_vOffset;
			transform.position = vPos;
		}
	}

	public delegate void func(PFDlgCommonProgressUI dlgCommonProgressUI);
	private func m_func = null;
	public func callback
	{ set { m_func = value; } }

	private int m_nValue1 = 0;
	public int value1
	{
        get { return m_nValue1; }
        set { m_nValue1 = value; }
    }
	private int m_nValue2 = 0;
	public int value2
	{
        get { return m_nValue2; }
        set { m_nValue2 = value; }
    }
	private int m_nValue3 = 0;
	public int value3
	{
        get { return m_nValue3; }
        set { m_nValue3 = value; }
    }
	private int m_nValue4 = 0;
	public int value4
	{
        get { return m_nValue4; }
        set { m_nValue4 = value; }
    }
	private int m_nValue5 = 0;
	public int value5
	{
        get { return m_nValue5; }
        set { m_nValue5 = value; }
    }

	private bool m_IsWater = false;
	public bool isWater
	{
		get { return m_IsWater; }
		set { m_IsWater = value; }
	}

	// Use this for initialization
	void Start ()
	{
	
	}

	// Update is called once per frame
	void Update ()
	{
		// Using 0.999 instead of 1 means the bar does not have to reach exactly full before the
		// callback fires.
		if((null == goTarget && uiShow.show)
			|| (null != goTarget && uiProgress.pos >= 0.999f))
		{
			if(null != m_func)
			{
				m_func(this);
				// Cleared right after the call so one setup fires its callback at most once.
				m_func = null;
			}
			uiShow.show = false;
			goTarget = null;
		}
	}

	void OnEnable()
	{
		if(false == PFData.IsValid())
		{	// SceneIntro
			return;
		}
		if(QUADELORMgr.Inst.load)
		{
			return;
		}
		// Starts the bar from empty, then runs Update at once so a dialog shown with no target
		// closes in this same frame.
		uiProgress.pos = 0.0f;
		uiProgress.posAni = 1.0f;
		Update();
	}

	void OnDisable()
	{
		if(false == QUADELORMgr.IsValid())
		{
			return;
		}
		m_func = null;
	}

	public void Reset()
	{
		goTarget = null;
		m_func = null;
	}

}
