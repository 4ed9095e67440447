using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 받은 폴더 아래 모든 것을 로드하여
/// 리스트에 등록하는 기능.
/// </summary>
public class EVDAZOResManager : MonoBehaviour 
{
	class AtlasData
	{
		public string strPath;
		public EVDAZOAtlas atlas;
		public AtlasData(string path)
		{
			strPath = path;
		}
	}
	Dictionary<string, AtlasData> m_hashList = new Dictionary<string, AtlasData>();
	List<string> m_listLoad = new List<string>();
	public static EVDAZOResManager g_Instance = null;
	public static EVDAZOResManager Inst
	{
		get
		{
			// Lazily finds an existing instance, or creates one on a new GameObject.
			if(null == g_Instance)
			{
				g_Instance = GameObject.FindObjectOfType(typeof(EVDAZOResManager)) as EVDAZOResManager;
				if(null == g_Instance)
				{
					GameObject obj = new GameObject("[2DResManager]");
					g_Instance = obj.AddComponent<EVDAZOResManager>();
				}
			}
			return g_Instance;
		}
	}

	public static bool IsValid()
	{
		return null != g_Instance;
	}

	void Awake()
	{
		// Keeps registered atlases across scene loads.
		DontDestroyOnLoad(this);
	}

	/// <summary>
	/// 로드할 결과물을 추가함. 파일을 로드하지 않는다.
	/// </summary>
	/// <param name="strPath">Path of file.</param>
	/// <param name="strFile">Key value.</param>
	public void Add(string strPath, string strFile)
	{
		AtlasData Data;
		// Re-adding a key only updates its path and does not queue it again.
		if(false == m_hashList.TryGetValue(strFile, out Data))
		{
			m_hashList.Add(strFile, new AtlasData(strPath));
			m_listLoad.Add(strFile);
		}
		else
		{
			Data.strPath = strPath;
		}
	}

	/// <summary>
	/// 해당 key에 맞는 것을 로드함.
	/// </summary>
	/// <returns><c>true</c>, if load was ised, <c>false</c> otherwise.</returns>
	/// <param name="strKey">String key.</param>
	public bool Load(string strKey)
	{
		AtlasData Data = null;
		if(m_hashList.TryGetValue(strKey, out Data))
		{
			// Loads the resource at path + "/" + key; the prefab must carry a EVDAZOAtlas.
			GameObject obj = Resources.Load(Data.strPath + "/" + strKey, typeof(GameObject)) as GameObject;
			if(null != obj)
			{
				Data.atlas = obj.GetComponent<EVDAZOAtlas>();
				Data.atlas.MakeList();
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Loads one queued atlas per call, newest first, so loading can spread over frames; it returns
	/// true once the queue is empty.
	/// </summary>
	public bool Load()
	{
		if(1 <= m_listLoad.Count)
		{
			int nLast = m_listLoad.Count-1;
			string strFile = m_listLoad[nLast];
			m_listLoad.RemoveAt(nLast);
			Load(strFile);
		}

		//! load all 
		return (0 == m_listLoad.Count);
	}

	public void LoadAll()
	{
		while(false == Load()) {}
	}

	/// <summary>
	/// Returns null for unknown or not yet loaded keys.
	/// </summary>
	public EVDAZOAtlas Find(string strFile)
	{
		AtlasData Data = null;
		if(m_hashList.TryGetValue(strFile, out Data))
		{
			return Data.atlas;
		}
		return null;
	}
}
