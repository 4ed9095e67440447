/*
 * Runs web requests, held as SIXWebPeer components, from a persistent singleton. Peers wait in
 * lists keyed by int. Every frame, Update connects all waiting ASync peers at once, then works
 * each list from its head so that a peer starts only after the one before it has received. Peers
 * report failure through m_IsFailed, which Update turns into a single m_funcFailed call.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SIXWebMgr : MonoBehaviour
{
	public enum E_KEY
	{
		/// <summary>
		/// Reserved list keys at the top of the int range. Collect has the same value as
		/// Achievemet, and Total the same as Quest, so each pair names one list.
		/// </summary>
		ASync		= int.MaxValue-1,
		Sync		= int.MaxValue-2,
		Quest		= int.MaxValue-3,
		Achievemet	= int.MaxValue-4,
		Collect		= int.MaxValue-4,
		Total		= int.MaxValue-3,
	}

	public const string strKey = "REPLACE_WITH_YOUR_32_CHAR_SECRET";
	public static string strDomain;
	public static string strCommDomain;
	public static string strProfile;
	public static string strProfileS3;

	public SIXWebRecv			m_recv;
	public SIXWebRecvQueue		m_recvQueue;
	public delegate	void funcFailed();
	public funcFailed	m_funcFailed;
	public bool			m_IsFailed;

	protected Dictionary<int, List<SIXWebPeer>>	m_hashPeer = new Dictionary<int, List<SIXWebPeer>>();
	public List<SIXWebPeer>			m_listDelete = new List<SIXWebPeer>();
	/// <summary>
	/// Set by SetLastPeer and used by the next Add, which makes that peer wait for it.
	/// </summary>
	SIXWebPeer m_peerLast;

	bool		m_IsRecvQueue;

	/* Static
	**************************************************/
	public static SIXWebMgr g_Instance = null;

	public static SIXWebMgr Inst
	{
		get
		{
			if (null == g_Instance)
			{
				g_Instance = (SIXWebMgr)FindObjectOfType(typeof(SIXWebMgr));
				if (null == g_Instance)
				{
					GameObject go = new GameObject("[Web]");

					g_Instance = go.AddComponent<SIXWebMgr>();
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

	/* MonoBehaviour
	**************************************************/
	void Awake()
	{
		DontDestroyOnLoad(this);
	}

	public bool isRecvQueue
	{
		set
		{
			m_IsRecvQueue = value;
		}
	}

	void Start ()
	{
	}
	
	void Update ()
	{
		// 비동기 응답 처리
		List<SIXWebPeer> listPeer;
		if (m_hashPeer.TryGetValue((int)E_KEY.ASync, out listPeer))
		{
			// Received peers are first collected in m_listDelete, because removing them from
			// listPeer inside this foreach would break the enumeration.
			foreach (SIXWebPeer peer in listPeer)
			{
				if (false == peer.connect)
				{
					// 연결이 안되어 있다면 연결한다.
					peer.Connect();
				}
				else if (peer.recv)
				{
					// 데이터 받았다면 삭제 리스트에 넣는다.
					m_listDelete.Add(peer);
				}
			}

			// 삭제 리스트 처리
			foreach (SIXWebPeer peer in m_listDelete)
			{
				Destroy(peer.gameObject);
				listPeer.Remove(peer);
			}
			m_listDelete.Clear();
		}

		// 동기 응답 처리
		foreach (KeyValuePair<int, List<SIXWebPeer>> s in m_hashPeer)
		{
			// Null heads are dropped. An unconnected head connects only once IsSync is true. A
			// received head is destroyed and removed so the next one can start. A head still in
			// flight stops the list. Example: [A received, B unconnected] removes A and connects B
			// in the same frame.
			while (null != s.Value && 0 < s.Value.Count)
			{
				SIXWebPeer peer = s.Value[0];
				if (null == peer)
				{
					s.Value.RemoveAt(0);
				}
				else if (false == peer.connect)
				{
					// 연결이 안되어 있다면, 선행 처리가 완료되었는지 확인하고 연결한다.
					if (peer.IsSync)
					{
						peer.Connect();
					}
					else
					{
						break;
					}
				}
				else if (peer.recv)
				{
					Destroy(peer.gameObject);
					s.Value.RemoveAt(0);
				}
				else
				{
					break;
				}
			}
		}

		if (m_IsFailed)
		{
			if (null != m_funcFailed)
			{
				m_funcFailed();
			}
			m_IsFailed = false;
		}

		if (m_IsRecvQueue)
		{
			// OnProcess returns false after running one record and true once empty, so this loop
			// runs every pending callback, including ones queued during the loop. m_recvQueue is
			// not created here and must be assigned first.
			while (false == m_recvQueue.OnProcess())
			{
			}
		}
	}

	void OnDestroy()
	{
		Destroy();
	}

	// Destroy
	public void Destroy()
	{
		enabled = false;

		if (null != m_hashPeer)
		{
			foreach (KeyValuePair<int, List<SIXWebPeer>> s in m_hashPeer)
			{
				foreach (SIXWebPeer peer in s.Value)
				{
					if(null != peer)
					{
						Destroy(peer.gameObject);
					}
				}
				s.Value.Clear();
			}

			m_hashPeer.Clear();
		}

		m_listDelete.Clear();

		m_IsFailed = false;
	}
	
	// 일반적으로는 동기처리한다.
	public void Add(SIXWebPeer peer)
	{
		List<SIXWebPeer> listPeer;
		if (false == m_hashPeer.TryGetValue((int)E_KEY.Sync, out listPeer))
		{
			listPeer = new List<SIXWebPeer>();
			m_hashPeer.Add((int)E_KEY.Sync, listPeer);
		}

		// Only the next peer added waits for m_peerLast, which is then cleared. If the last peer
		// has already received, it stays set and adds no wait.
		if (null != m_peerLast && false == m_peerLast.recv)
		{
			peer.AddSync(m_peerLast);
			m_peerLast = null;
		}

		listPeer.Add(peer);
	}

	public void AddFront(SIXWebPeer peer)
	{
		List<SIXWebPeer> listPeer;
		if (false == m_hashPeer.TryGetValue((int)E_KEY.Sync, out listPeer))
		{
			listPeer = new List<SIXWebPeer>();
			listPeer.Add(peer);
			m_hashPeer.Add((int)E_KEY.Sync, listPeer);
		}
		else if(0 < listPeer.Count)
		{
			// The new peer goes before the first unconnected peer, or before the last one when all
			// are connected. Example: [A connected, B not] becomes [A, new, B], and [A connected]
			// alone becomes [new, A].
			for(int i=0;i<listPeer.Count;i++)
			{
				if(i == listPeer.Count-1 || false == listPeer[i].connect)
				{
					listPeer.Insert(i, peer);
					break;
				}
			}
		}
		else
		{
			listPeer.Add(peer);
		}
	}
	
	// 비동기 처리 (보통 결과를 안받아도 되는 경우)
	public void AddASync(SIXWebPeer peer)
	{
		List<SIXWebPeer> listPeer;
		if (false == m_hashPeer.TryGetValue((int)E_KEY.ASync, out listPeer))
		{
			listPeer = new List<SIXWebPeer>();
			m_hashPeer.Add((int)E_KEY.ASync, listPeer);
		}

		listPeer.Add(peer);
	}

	public void Add(SIXWebPeer peer, int nIndex)
	{
		List<SIXWebPeer> listPeer;
		if (false == m_hashPeer.TryGetValue(nIndex, out listPeer))
		{
			listPeer = new List<SIXWebPeer>();
			m_hashPeer.Add(nIndex, listPeer);
		}

		listPeer.Add(peer);
	}

	public void Add(SIXWebPeer peer, E_KEY eKey)
	{
		List<SIXWebPeer> listPeer;
		if (false == m_hashPeer.TryGetValue((int)eKey, out listPeer))
		{
			listPeer = new List<SIXWebPeer>();
			m_hashPeer.Add((int)eKey, listPeer);
		}

		listPeer.Add(peer);
	}

	public void SetLastPeer(SIXWebPeer peer)
	{
		m_peerLast = peer;
	}

	public SIXWebPeer GetLastPeer(int nIndex)
	{
		List<SIXWebPeer> listPeer;
		if (m_hashPeer.TryGetValue(nIndex, out listPeer))
		{
			if (0 < listPeer.Count)
			{
				return listPeer[listPeer.Count - 1];
			}
		}

		return null;
	}

	/// <summary>
	/// Searches only lists outside the reserved keys, newest peer first. It resets m_nData on the
	/// match so the same peer is not returned twice. An nData of 0 matches any peer whose value is
	/// 0, including peers reset here.
	/// </summary>
	public SIXWebPeer GetLastPeerData(int  nData)
	{
		foreach (KeyValuePair<int, List<SIXWebPeer>> s in m_hashPeer)
		{
			if (s.Key == (int)E_KEY.ASync || s.Key == (int)E_KEY.Sync || s.Key == (int)E_KEY.Quest || s.Key == (int)E_KEY.Achievemet)
			{
				continue;
			}

			int nCount = s.Value.Count;
			while (0 < nCount)
			{
				if (nData == s.Value[--nCount].m_nData)
				{
					s.Value[nCount].m_nData = 0;
					return s.Value[nCount];
				}
			}
		}

		return null;
	}
}
