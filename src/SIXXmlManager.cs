/*
 * MonoBehaviour that queues XML load jobs, each pairing a parser with a file path and a tag path,
 * in a default list and an update list. Each LoadDefault or LoadUpdate call handles one job and
 * reports whether its list is now empty, so callers keep calling until it returns true. Update
 * jobs come from a package when m_IsPackage is set; all others come from Resources.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public	class	SIXXmlManager : MonoBehaviour
{
	protected	struct	S_Load
	{
		public	string					strFile;
		public	string					strTag;
		public	SIXXmlStreamParser		xml;
		
		public S_Load(SIXXmlStreamParser _xml, string _strFile, string _strTag) {
			xml = _xml;
			strFile = _strFile;
			strTag = _strTag;
		}
	};

	// 변수
	protected	List<S_Load>	m_listLoadDefault;
	protected	List<S_Load>	m_listLoadUpdate;

	public static string m_strPckageFile = "Data.tt.bytes";
    public static bool m_IsPackage = false;

    // 프로퍼티
    public int countUpdate { get { return m_listLoadUpdate.Count; } }
	public int countDefault { get { return m_listLoadDefault.Count; } }

	// Unity method
	public virtual	void	Awake() {
		// Subclasses that override Awake must call this before queuing jobs, since both lists
		// start null.
		m_listLoadDefault = new List<S_Load>();
		m_listLoadUpdate = new List<S_Load>();
	}
	
	// method
	public bool		LoadDefault() {
		return _Load(m_listLoadDefault);
	}
	
	public bool		LoadUpdate() {
		return _Load(m_listLoadUpdate);
	}
	private	bool	_Load(List<S_Load> listLoad) {
		int nEndIdx = (listLoad.Count - 1);
		if(0 <= nEndIdx) {
			// 가장 마지막 인덱스를 0번째 인덱스로 하여 하나씩 가져오도록 한다.
			S_Load sLoad = listLoad[nEndIdx];

			string strXML = null;
            if (listLoad == m_listLoadUpdate && m_IsPackage)
            {
                EVDAZOPackage pPak = EVDAZOPackageMgr.Inst.Find(m_strPckageFile);
                byte[] szData = pPak.Find(sLoad.strFile);
                if (szData != null)
                {
                    // Package entries are decoded as UTF-16 little-endian text.
                    strXML = System.Text.Encoding.Unicode.GetString(szData);
                }
            }
            else
            {
                TextAsset xmlTextAsset = Resources.Load(sLoad.strFile, typeof(TextAsset)) as TextAsset;
                if (null != xmlTextAsset)
                {
                    strXML = xmlTextAsset.text;
                }
                Resources.UnloadAsset(xmlTextAsset);
                xmlTextAsset = null;
            }

			// A missing or empty file is skipped without error, and its job is still removed
			// below.
			if(string.IsNullOrEmpty(strXML)) {
			}
			else {
				sLoad.xml.LoadString(strXML, sLoad.strTag);
			}

			listLoad.RemoveAt(nEndIdx);
		}
		return (0 == listLoad.Count);
	}
}
