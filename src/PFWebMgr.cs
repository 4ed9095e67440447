/*
 * Queues web request peers in lists keyed by integer and drives them from Update, then handles
 * failures and profile image downloads. Async peers all connect at once. Every list is also
 * drained from its head, so only the head peer of a list is in flight at a time. Finished peers
 * have their GameObjects destroyed and are removed. Profile image names queued by AddImage are
 * fetched by coroutine, and the results go to m_recv.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PFWebMgr : MonoBehaviour
{
	public const string AWS_S3_BUCKET = "example-bucket/Profile";

	public const string ProfileAWSDownload = "http://cdn.example/Profile/";
	public const string ProfileAWSUpload = "https://s3-ap-southeast-1.amazonaws.com/example-bucket/Profile/";
	public const string ProfileDownload = "http://203.0.113.10:8888/Profile/";
	public const string ProfileUpload = "http://203.0.113.10:8888/upload";

	//	if SIX-60
	public const string DomainT = "";
	public const string CommDomainT = "http://203.0.113.20:8925";
	public const string MgrDomainT = "http://203.0.113.20:8931";

	//	if SIX 스테이징
	public const string DomainS = "";
	public const string CommDomainS = "http://203.0.113.30:8925";
	public const string MgrDomainS = "http://203.0.113.40:8931";

	//암호화 키 (릴리즈 아님)
	public const string strKey = "PLACEHOLDER_KEY_0000000000000000";

	/// <summary>
	/// These static domain and profile paths are assigned outside this class; strProfileDownload
	/// must be set before images are queued, since a null value concatenates as empty text.
	/// </summary>
	public static string strDomain;
	public static string strCommDomain;
	public static string strMgrDomain;
	public static string strProfileDownload;
	public static string strProfileUpload;

	/// <summary>
	/// When set, the next Update shows the connect-failed popup once and then clears the flag.
	/// </summary>
	public bool m_IsFailed = false;

	/// <summary>
	/// A peer that the next Add call links to the new peer through AddSync, provided it has not yet
	/// received.
	/// </summary>
	SIXWebPeer m_peerLast = null;

	public static PFWebMgr g_Instance = null;

	/// <summary>
	/// Returns an existing PFWebMgr in the scene, or creates one on a new "[Web]" GameObject; a
	/// created one starts disabled, so its Update does not run until it is enabled.
	/// </summary>
	public static PFWebMgr Inst
	{
		get
		{
			if (null == g_Instance)
			{
				if (null == (g_Instance = (PFWebMgr)UnityEngine.Object.FindObjectOfType(typeof(PFWebMgr))))
				{
					GameObject goTmp = new GameObject("[Web]");
					g_Instance = (PFWebMgr)goTmp.AddComponent(typeof(PFWebMgr));
					g_Instance.enabled = false;
				}
			}
			return g_Instance;
		}
	}

	public enum E_KEY
	{
		ASync = 2147483646,
		Sync = 2147483645,
		Quest = 2147483644,
		Achievemet = 2147483643,
		Total = 2147483644,
	}

	//actually.... it's private...
	private Dictionary<int, List<SIXWebPeer>> m_hashPeer = new Dictionary<int, List<SIXWebPeer>>();

	public List<SIXWebPeer> m_listDelete = new List<SIXWebPeer>();

	public PFWebRecv m_recv = new PFWebRecv();
	public PFWebRecvQueue m_recvQueue = new PFWebRecvQueue();

	Queue<string> m_queueImage = new Queue<string>();

	public static bool IsValid()
	{
		return null != g_Instance;
	}

	void Awake()
	{
		// Keeps the manager and its queues alive across scene loads.
		UnityEngine.Object.DontDestroyOnLoad(this);
	}

	/// <summary>
	/// True when every list is empty, including when no key has been added yet.
	/// </summary>
	public bool isEmptyPeer
	{
		get
		{
			foreach (KeyValuePair<int, List<SIXWebPeer>> pair in m_hashPeer)
			{
				if (0 < pair.Value.Count)
					return false;
			}
			return true;
		}
	}

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
		//비동기는 동시에
		List<SIXWebPeer> listAsync;
		// Async peers connect together; each one that has received is collected in m_listDelete
		// and removed after the loop, because removing inside foreach would break the enumeration.
		if (m_hashPeer.TryGetValue((int)E_KEY.ASync, out listAsync))
		{
			foreach (SIXWebPeer peer in listAsync)
			{
				if (null == peer)
					continue;
				if (false == peer.connect)
					peer.Connect();
				else if (peer.recv)
				{
					m_listDelete.Add(peer);
				}
			}
			foreach (SIXWebPeer peer in m_listDelete)
			{
				UnityEngine.Object.Destroy(peer.gameObject);
				listAsync.Remove(peer);
			}
			m_listDelete.Clear();
		}

		//동기는
		foreach (KeyValuePair<int, List<SIXWebPeer>> pair in m_hashPeer)
		{
			// Works only on the head of each list: a Sync head is connected and checked again in
			// the same pass, a finished head is removed, and an unconnected non-sync or
			// still-waiting head stops that list.
			while (null != pair.Value && 0 < pair.Value.Count)
			{
				SIXWebPeer peer = pair.Value[0];
				if (null == peer)
				{
					pair.Value.RemoveAt(0);
					continue;
				}
				if (false == peer.connect)
				{
					if (peer.IsSync)
					{
						peer.Connect();
					}
					else
						break;
				}
				else if (peer.recv)
				{
					UnityEngine.Object.Destroy(peer.gameObject);
					peer = null;
					pair.Value.RemoveAt(0);
				}
				else
					break;
			}
		}

		if (m_IsFailed)
		{
			PFUIDataMgr.dlgPopupConnect.uiMessage.functionName = "OnClickConnectFaileOk";
			PFUIDataMgr.dlgPopupConnect.uiLabelText.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_WEB_CONNECTFAILED");
			PFUIDataMgr.dlgPopupConnect.uiShow.show = true;
			m_IsFailed = false;
		}

		// Starts at most one download per frame; the coroutine dequeues before its first yield, so
		// the queue shrinks in this same frame.
		if (0 < m_queueImage.Count)
			StartCoroutine(_fetchAndShowProfileImage());
	}

	void OnDestroy()
	{
		Destroy();

		m_queueImage.Clear();
	}

	/// <summary>
	/// Disables the manager, destroys every queued peer's GameObject and empties all lists and the
	/// failure flag.
	/// </summary>
	public void Destroy()
	{
		enabled = false;

		foreach (KeyValuePair<int, List<SIXWebPeer>> pair in m_hashPeer)
		{
			foreach (SIXWebPeer peer in pair.Value)
			{
				if (null == peer)
					continue;
				UnityEngine.Object.Destroy(peer.gameObject);
			}
			pair.Value.Clear();
		}
		m_hashPeer.Clear();
		m_listDelete.Clear();
		m_IsFailed = false;
	}

	//standard queue
	public void Add (SIXWebPeer peer)
	{
		List<SIXWebPeer> list = null;
		if (false == m_hashPeer.TryGetValue ((int)E_KEY.Sync, out list)) {
			list = new List<SIXWebPeer> ();
			m_hashPeer.Add ((int)E_KEY.Sync, list);
		}

		// The stored last peer is used only once: it is cleared after linking, so later Adds are
		// not linked to it.
		if (null != m_peerLast && !m_peerLast.recv)
		{
			peer.AddSync(m_peerLast);
			m_peerLast = null;
		}

		list.Add (peer);
	}

	//Add Front :-)
	public void AddFront(SIXWebPeer peer)
	{
		List<SIXWebPeer> list = null;
		if (false == m_hashPeer.TryGetValue((int)E_KEY.Sync, out list))
		{
			list = new List<SIXWebPeer>();
			list.Add(peer);
			m_hashPeer.Add((int)E_KEY.Sync, list);
		}
		else
		{
			if (0 < list.Count)
			{
				for (int i = 0; i < list.Count; ++i)
				{
					// Inserts before the first peer not yet connected; for example [A connected, B
					// connected] becomes [A, peer, B], because the last index is also taken.
					if (i == list.Count - 1 || false == list[i].connect)
					{
						list.Insert(i, peer);
						break;
					}
				}
			}
			else
				list.Add(peer);
		}
	}


	public void AddASync (SIXWebPeer peer)
	{
		List<SIXWebPeer> list = null;
		if (false == m_hashPeer.TryGetValue ((int)E_KEY.ASync, out list)) {
			list = new List<SIXWebPeer> ();
			m_hashPeer.Add ((int)E_KEY.ASync, list);
		}
		list.Add (peer);
	}

	/// <summary>
	/// Puts the peer in a caller-chosen list; that list is drained head-first in Update like the
	/// others.
	/// </summary>
	public void Add (SIXWebPeer peer, int nIndex)
	{
		List<SIXWebPeer> list = null;
		if (false == m_hashPeer.TryGetValue (nIndex, out list)) {
			list = new List<SIXWebPeer> ();
			m_hashPeer.Add (nIndex, list);
		}
		list.Add (peer);
	}

	public void Add (SIXWebPeer peer, E_KEY eKey)
	{
		List<SIXWebPeer> list = null;
		if (false == m_hashPeer.TryGetValue ((int)eKey, out list)) {
			list = new List<SIXWebPeer> ();
			m_hashPeer.Add ((int)eKey, list);
		}
		list.Add (peer);
	}
	
	public void SetLastPeer (SIXWebPeer peer)
	{
		m_peerLast = peer;
	}

	/// <summary>
	/// Returns the newest peer in the list at nIndex, or null if the key is missing or its list is
	/// empty.
	/// </summary>
	public SIXWebPeer GetLastPeer (int nIndex)
	{
		List<SIXWebPeer> list = null;
		if (m_hashPeer.TryGetValue (nIndex, out list)) {
			if ( 0 < list.Count )
				return list[list.Count - 1];
		}
		return null;
	}

	public SIXWebPeer GetLastPeerData (int nData)
	{
		foreach(KeyValuePair<int, List<SIXWebPeer>> pair in m_hashPeer)
		{
			// Only lists under keys other than the named E_KEY values are searched.
			if (pair.Key == (int)E_KEY.ASync ||
			    pair.Key == (int)E_KEY.Sync ||
			    pair.Key == (int)E_KEY.Quest ||
			    pair.Key == (int)E_KEY.Achievemet)
			{
				continue;
			}

			// Searches from newest to oldest and clears m_nData on the match, so a repeat lookup
			// with the same value finds an older peer or null.
			for (int i = pair.Value.Count - 1; i >= 0; --i) { 
				if (nData == pair.Value [i].m_nData) {
					pair.Value [i].m_nData = 0;
					return pair.Value [i];
				}
			}
		}
		return null;
	}

	public void AddImage(string strIndex)
	{
		m_queueImage.Enqueue (strIndex);
	}

	IEnumerator _fetchAndShowProfileImage()
	{
		string strIndex = m_queueImage.Dequeue ();
		string strS3 =  strProfileDownload ;
		// For example, a queued name "42" downloads strProfileDownload + "42.jpg".
		string strURL = strS3 + strIndex + ".jpg";
		WWW www = new WWW (strURL);
		yield return www;
		if (!string.IsNullOrEmpty (www.error)) {
			m_recv.GetImageFailed (www, strIndex);
		} else {
			m_recv.GetImageSuccess (www, strIndex);
		}
	}
}
