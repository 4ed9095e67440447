/*
 * Sends one HTTP request with Unity's WWW: POST when GetWForm has built a form, GET otherwise. The
 * _WaitingForResponse coroutine polls every 0.1 seconds and runs the success or failure callback.
 * It then either sets recv, or clears the WWW for a retry so that connect turns false and the
 * manager calls Connect again. m_nRequestCount counts attempts across Connect calls.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SIXWebPeer : MonoBehaviour
{
	public delegate bool func(WWW www, double fLatency);
	public delegate bool funcData(WWW www, double fLatency, string strData);

	protected func m_SuccessCB;
	protected funcData m_SuccessDataCB;
	protected func m_FailedCB;
	protected bool m_IsConnect ;
	protected bool m_IsRecv;
	/// <summary>
	/// Matched and reset to 0 by SIXWebMgr.GetLastPeerData.
	/// </summary>
	public int m_nData;

	protected string m_strURL = string.Empty;
	protected WWWForm m_wForm;
	protected WWW m_www;
	protected int m_nRequestCount;
	protected DateTime m_dateResponse;

	protected float m_fTimeOut = 30;
	protected float m_fDelay;
	protected int m_nRequestTotal = 3;

	protected List<SIXWebPeer> m_listSync = new List<SIXWebPeer>();
	protected string m_strData = string.Empty;

	public string url
	{
		get
		{
			return m_strURL;
		}

		set
		{
			m_strURL = value;
		}
	}

	public bool connect
	{
		get
		{
			return ( null != m_www);
		}
	}

	public int requestcount
	{
		get
		{
			return m_nRequestTotal;
		}

		set
		{
			m_nRequestTotal = value;
		}
	}

	public float timeout
	{
		get
		{
			return m_fTimeOut;
		}

		set
		{
			m_fTimeOut = value;
		}
	}

	public bool recv
	{
		get
		{
			return m_IsRecv;
		}
	}

	public bool IsSync
	{
		get
		{
			// Under Unity's object equality, a destroyed prerequisite compares equal to null and
			// counts as finished.
			foreach(SIXWebPeer peer in m_listSync)
			{
				if(null != peer && false == peer.m_IsRecv)
				{
					return false;
				}
			}
			return true;
		}
	}

	public float delay
	{
		set
		{
			m_fDelay = value;
		}
	}

	// MonoBehaviour
	void OnDestroy()
	{
		StopAllCoroutines();
		m_wForm = null;
		m_www = null;
	}

	// 커넥트
	public void Connect()
	{
		Connect(m_strURL);
	}
	
	public void Connect(string strURL)
	{
		m_dateResponse = DateTime.Now;
		if (false == m_IsRecv)
		{
			StopCoroutine("_WaitingForResponse");
		}
		m_IsRecv = false;

		if (null != m_wForm)
		{
			m_www = new WWW(strURL, m_wForm);
		}
		else
		{
			m_www = new WWW(strURL);
		}
		// The callbacks and data are passed in at this call, so a SetCallback made after Connect
		// only affects the next attempt.
		StartCoroutine(_WaitingForResponse(m_www, m_SuccessCB, m_SuccessDataCB, m_FailedCB, m_strData) );
	}

	public void SetCallback(func SuccessCB, func FailedCB)
	{
		m_SuccessCB = SuccessCB;
		m_FailedCB = FailedCB;
		m_strData = string.Empty;
	}

	public void SetCallback(funcData SuccessDataCB, func FailedCB, string strData)
	{
		m_SuccessDataCB = SuccessDataCB;
		m_FailedCB = FailedCB;
		m_strData = strData;
	}

	public WWWForm GetWForm()
	{
		if (null == m_wForm)
		{
			m_wForm = new WWWForm();
		}

		return m_wForm;
	}

	public void AddSync(SIXWebPeer peer)
	{
		if (null == peer)
		{
			return;
		}

		m_listSync.Add(peer);
	}

	IEnumerator _WaitingForResponse(WWW www, func SuccessCB, funcData SuccessDataCB, func FailedCB, string strData)
	{
		float fTime = 0;

		// Every attempt but the last uses m_fTimeOut. The last attempt, or any attempt with a
		// negative timeout, uses a fixed limit of 120. Example: with 3 attempts, counts 0 and 1
		// take this branch and count 2 takes the other.
		if (0 <= m_fTimeOut && m_nRequestTotal - 1 > m_nRequestCount)
		{
			while (null != www && (true == string.IsNullOrEmpty(www.error) && false == www.isDone))
			{
				fTime += Time.deltaTime;
				if (fTime > m_fTimeOut)
				{
					m_nRequestCount++;
					if (m_nRequestTotal <= m_nRequestCount)
					{
						if (null != FailedCB)
						{
							FailedCB(www, 0.0f);
							FailedCB = null;
						}
						m_IsRecv = true;
					}
					else
					{
						// recv stays false and connect turns false, so SIXWebMgr.Update reconnects
						// this peer.
						m_www = null;
					}

					www.Dispose();
					www = null;
					break;
				}

				yield return new WaitForSeconds(0.1f);
			}
		}
		else
		{
			while (null != www && (true == string.IsNullOrEmpty(www.error) && false == www.isDone))
			{
				fTime += Time.deltaTime;
				if (fTime > 120f)
				{
					if (null != FailedCB)
					{
						FailedCB(www, 0.0f);
						FailedCB = null;
					}
					m_IsRecv = true;

					www.Dispose();
					www = null;
					break;
				}

				yield return new WaitForSeconds(0.1f);
			}
		}

		if (null != www)
		{
			// 로딩을 마치면
			string strError = www.error;
			if (string.IsNullOrEmpty(strError))
			{
				// Latency is measured in wall-clock seconds since the last Connect.
				double fLatency = DateTime.Now.Subtract(m_dateResponse).TotalSeconds;

				if (null == SuccessCB && null == SuccessDataCB)
				{
					m_IsRecv = true;
				}
				else
				{
					// A callback that returns false counts as a failed attempt. It leads to a
					// retry, or to the failure handling below once attempts run out.
					if (null == SuccessCB && SuccessDataCB(www, fLatency, strData))
					{
						m_IsRecv = true;
					}
					else if (null == SuccessDataCB && SuccessCB(www, fLatency))
					{
						m_IsRecv = true;
					}
					else
					{
						if (0 < m_fDelay)
						{
							yield return new WaitForSeconds(m_fDelay);
						}
						m_nRequestCount++;
						if (m_nRequestTotal <= m_nRequestCount)
						{
							// With a delay set, running out of attempts hides the wait dialog and
							// marks the peer received, without FailedCB or the failure flag.
							if (0 < m_fDelay)
							{
								PFUIDataMgr.dlgWaitState.gameObject.SetActive(false);
								m_IsRecv = true;
							}
							else
							{
								if (null != FailedCB)
								{
									FailedCB(www, 0.0f);
									FailedCB = null;
								}
								PFWebMgr.Inst.m_IsFailed = true;
								m_IsRecv = true;
							}
						}
						else
						{
							m_www = null;
						}
					}
				}
			}
			else
			{
				// A transport error counts as an attempt, just like a rejected response.
				m_nRequestCount++;
				if (m_nRequestTotal <= m_nRequestCount)
				{
					if (null != FailedCB)
					{
						FailedCB(www, 0.0f);
						FailedCB = null;
					}
					PFWebMgr.Inst.m_IsFailed = true;
					m_IsRecv = true;
				}
				else
				{
					m_www = null;
				}
			}

			if (null != www)
			{
				www.Dispose();
			}
		}
	}

	//
	public static SIXWebPeer Create()
	{
		GameObject go = new GameObject("peer");
		go.transform.parent = PFWebMgr.Inst.gameObject.transform;
		go.SetActive(true);
		return go.AddComponent<SIXWebPeer>();
	}
}
