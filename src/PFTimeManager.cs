/*
 * Keeps an offset between the server's clock and the local clock and gives the corrected time
 * through dateTimeNow. SetCallback queues a callback and makes the next Update request the server
 * time. UTCSuccess parses the reply, stores the new offset, runs and clears the callback, and then
 * starts watching. While watching, Update compares the corrected time against a checkpoint about
 * every 0.1 seconds and requests a fresh sync if the clock has jumped.
 */
using System;
using UnityEngine;

public class PFTimeManager : MonoBehaviour 
{
	static PFTimeManager g_Instance = null;
	public static PFTimeManager Inst {
		get {
			if (null == g_Instance) {
				if (null == (g_Instance = FindObjectOfType( typeof(PFTimeManager)) as PFTimeManager)) {
					GameObject go = new GameObject("[TimeManager]");
					g_Instance = go.AddComponent( typeof(PFTimeManager)) as PFTimeManager;
					g_Instance.enabled = true;
				}
			}
			return g_Instance;
		}
	}
	
	public static bool IsValid()
	{
		return null != g_Instance;
	}
	
	public delegate void OnFunc();
	
	TimeSpan m_tsSync;
	
	private double m_fLatency;
	private OnFunc m_func;
	
	
	private float m_fCheck;
	private DateTime m_dateTimeCheck = DateTime.Now;
	
	private bool m_IsUpdate;
	private bool m_IsRecv;
	
	public bool isWait {
		get { return !(null == m_func); }
	}
	
	public double fLatency {
		set { m_fLatency = value; }
	}
	
	public DateTime dateTimeNow {
		get { return DateTime.Now.Add(m_tsSync); }
		set {
			DateTime now = value;
			DateTime nowUtc = DateTime.UtcNow;
			
			DateTime nowTime = now.AddSeconds(m_fLatency).ToLocalTime();
			// Example: a server time that becomes 12:00:02.5 local after adding 0.5 s of latency,
			// read when the local clock shows 12:00:00, gives an offset of +2.5 s.
			m_tsSync = nowTime.Subtract(DateTime.Now);	
			
			m_dateTimeCheck = nowTime;
		}
	}
			
	void Awake()
    {
        DontDestroyOnLoad(this);
    }
	
	void Update()
	{
		if (m_IsUpdate) {
			m_IsUpdate = false;
			// While the login dialog is showing, the request is skipped and not retried, though
			// the callback stays queued.
			if (false == PFUIDataMgr.dlgLogin.gameObject.activeSelf) {
				PFWebSendChar.GetTime();
			}
		} else if (m_IsRecv) {
			
			if(0.1f <= m_fCheck) {
				TimeSpan ts = dateTimeNow.Subtract(m_dateTimeCheck);
				double val = System.Math.Abs(ts.TotalSeconds);
				
				// Example: after 0.11 s of accumulated frames, an elapsed 5.2 s reaches 5.11 s and
				// forces a resync; normal drift moves the checkpoint forward instead.
				if(5.0d + m_fCheck <= val) {
					SetCallback(OnDefaultTime);
				} else {
					m_dateTimeCheck = dateTimeNow;
					m_fCheck = 0.0f;	
				}
			} else {
				m_fCheck += Time.deltaTime;
			}
		}
	}
	
	public void SetCallback (OnFunc func) 
	{
		m_func = func;
		m_IsUpdate = true;
		m_IsRecv = false;
	}
	
	public void OnDefaultTime() {}
	
	public bool UTCSuccess(WWW www, double fLatency)
	{
		bool res = false;
        if (PFWebMgr.Inst.m_recv.m_xmlRecv.LoadString(www.text, "GameInfo")) {
			switch (PFWebMgr.Inst.m_recv._IsSuccess( E_NETWORK_RESULT.All)) {
			case PFWebRecv.E_RESULT.Success:
				{
					DateTime now = SIXCommon.TryToParserDate( PFWebMgr.Inst.m_recv.m_xmlRecv.values[0]);
					DateTime nowUtc = DateTime.UtcNow;
					
					DateTime nowTime = now.AddSeconds(m_fLatency).ToLocalTime();
					m_tsSync = nowTime.Subtract(DateTime.Now);

					if(m_func != null) {
						m_func();
						m_func = null;
					}
					
					res = true;
					
					m_dateTimeCheck = nowTime;
					m_fCheck = 0.0f;
					m_IsRecv = true;
				}
				break;
			case PFWebRecv.E_RESULT.Request:
				{
					res = false;
				}
				break;
			}
			PFWebMgr.Inst.m_recv.m_xmlRecv.Destroy ();
        }
		return res;
	}
}
