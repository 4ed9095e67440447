/*
 * Reads a package file made of a header (version, encryption mode, entry count) and a table of
 * XOR-masked names with offsets and sizes, then serves each entry's bytes on request. Load builds
 * a map from uppercase names without extensions to table entries, then closes the file. FindSrc
 * and Find reopen the file through _CheckFile, seek to the entry, read it and close the file again
 * with gc. EVDAZOPackageMgr is a persistent component that keeps one package object per uppercased
 * name.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System;

public class EVDAZOPackage
{
	public const string strKey		= "REPLACE_WITH_YOUR_32_CHAR_SECRET";
	public const int	nXORKey		= 155;
	public const int	nDivideSize	= 2097152;

	// 패키지 파일 구조체
	public struct S_Header
	{
		public int	nVersion;
		public int	nEncryption;
		public int	nCount;
	};

	public struct S_FileInfo
	{
		public string	strFileName;
		public int		nOffset;
		public int		nSize;
	};
	S_Header	m_stHeader;

	//
	Dictionary<string, S_FileInfo>	m_hashFileInfo;
	/// <summary>
	/// Only open during Load or a single read. gc closes it and sets it to null, and _CheckFile
	/// only opens a file when this is null.
	/// </summary>
	SIXFile				m_file;
	string				m_strName = string.Empty;
	string				m_strFileName;
	int					m_nMaxSize;

	public string name
	{
		get
		{
			return m_strName;
		}

		set
		{
			m_strName = value;
		}
	}

	public string file
	{
		get
		{
			return m_strFileName;
		}
	}

	public int version
	{
		get
		{
			return m_stHeader.nVersion;
		}
	}

	public int encryption
	{
		get
		{
			return m_stHeader.nEncryption;
		}
	}

	public string[] files
	{
		get
		{
			string[] files = new string[m_hashFileInfo.Count];
			int i=0;
			foreach (KeyValuePair<string, S_FileInfo> item in m_hashFileInfo)
			{
				files[i++] = item.Value.strFileName;
			}
			return files;
		}
	}

	public EVDAZOPackage()
	{
		m_hashFileInfo = new Dictionary<string, S_FileInfo>();
	}

	// 삭제함수
	public void Destroy()
	{
		m_hashFileInfo.Clear();
		gc();

		m_strFileName	= null;
	}

	public bool Reload()
	{
		return Load(m_strFileName, -1);
	}

	public bool Load(string strFileName)
	{
		return Load(strFileName, -1);
	}

	public bool Load(string strFileName, int nVersion)
	{
		// Destroy runs first to clear the old table and close any open file, so that _CheckFile
		// can open this one.
		Destroy();

		m_nMaxSize		= 0;
		m_strFileName	= strFileName;
		m_strName		= _GetFileNameOnly(strFileName);
		if (false == _CheckFile() || 0 == m_file.Size())
		{
			return false;
		}

		// 버젼 확인
		m_stHeader.nVersion		= m_file.GetReader().ReadInt32();
		m_stHeader.nEncryption	= m_file.GetReader().ReadInt32();
		m_stHeader.nCount		= m_file.GetReader().ReadInt32();

		// 패키지 테이블 정보 확인
		{
			S_FileInfo stFileInfo;
			string strName;
			for (int i=0; i<m_stHeader.nCount; ++i)
			{
				// 파일 명
				byte[] byteName = m_file.GetReader().ReadBytes(256);
				// Each table entry is 256 name bytes followed by two ints. Bytes are unmasked with
				// nXORKey one at a time until the first byte that unmasks to zero, and nLength is
				// that index. If no zero appears in all 256 bytes, nLength stays 0 and the name is
				// empty.
				int nLength = 0;
				for (int j=0; j < byteName.Length; j++)
				{
					byteName[j] = (byte)(byteName[j] ^ nXORKey);
					if (0 == byteName[j])
					{
						nLength = j;
						break;
					}
				}

				strName = System.Text.Encoding.UTF8.GetString(byteName, 0, nLength);

				stFileInfo.strFileName = strName;

				// 오프셋, 파일 크기
				stFileInfo.nOffset		= m_file.GetReader().ReadInt32();
				stFileInfo.nSize		= m_file.GetReader().ReadInt32();

				// Example: an entry at offset 1000 with size 500 raises m_nMaxSize to 1500, unless
				// another entry ends further on.
				m_nMaxSize = Mathf.Max(m_nMaxSize, stFileInfo.nOffset + stFileInfo.nSize);

				// . 이전까지만 저장한다
				for(int j=strName.Length-1; j>=0; j--)
				{
					// The scan runs from the end, so only the last extension is cut:
					// "ui/Hero.Idle.png" is stored under "UI/HERO.IDLE". Dictionary.Add throws if
					// two entries reduce to the same key, such as "a.png" and "A.txt".
					if (strName[j] == '.')
					{
						strName = strName.Remove(j);
						break;
					}
				}

				// 맵에 저장
				m_hashFileInfo.Add(strName.ToUpper(), stFileInfo);
			}
		}

		long nFileSize = m_file.Size();

		// 클로즈
		gc();

		// Version and size are checked only when a version is given; the file size was read
		// before gc closed the file.
		if (-1 != nVersion)
		{
			// Example: Load(name, 3) fails for a header version of 2, or when entries end at byte
			// 5000 in a 4000-byte file. The table stays filled even when it fails.
			if (m_stHeader.nVersion < nVersion ||
				m_nMaxSize > nFileSize)
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Keys have no extension, so callers pass names without one, in any case. An unknown name
	/// gives 0, the same as an entry of size zero.
	/// </summary>
	public int GetSize(string strFileName)
	{
		S_FileInfo stFileInfo;
		if (m_hashFileInfo.TryGetValue(strFileName.ToUpper(), out stFileInfo))
		{
			return stFileInfo.nSize;
		}

		return 0;
	}

	public byte[] FindSrc(string strFileName)
	{
		S_FileInfo stFileInfo;
		if (m_hashFileInfo.TryGetValue(strFileName.ToUpper(), out stFileInfo))
		{
			// 체크
			if (false == _CheckFile())
			{
				return null;
			}

			// 오프셋으로 이동
			m_file.Seek(stFileInfo.nOffset);

			// 데이터 읽기
			byte[] bytes = m_file.GetReader().ReadBytes(stFileInfo.nSize);

			// 닫들기
			gc();

			return bytes;
		}

		return null;
	}

	/// <summary>
	/// Same lookup and read as FindSrc, but the bytes go through GCompress.Load when the header's
	/// encryption field equals GCompress.E_COMPRESS.zlib.
	/// </summary>
	public byte[] Find(string strFileName)
	{
		S_FileInfo stFileInfo;
		if (m_hashFileInfo.TryGetValue(strFileName.ToUpper(), out stFileInfo))
		{
            // 체크
            if (false == _CheckFile())
            {
                return null;
            }

            // 오프셋으로 이동
			m_file.Seek(stFileInfo.nOffset);

            // 데이터 읽기
			byte[] bytes = m_file.GetReader().ReadBytes(stFileInfo.nSize);
			if (m_stHeader.nEncryption == (int)GCompress.E_COMPRESS.zlib)
			{
				bytes = GCompress.Load(bytes);
			}

			// 닫들기
			gc();

			return bytes;
		}

		return null;
	}

	public void gc()
	{
		if (null != m_file)
		{
			m_file.EndOpen();
			m_file = null;
		}
	}

	// 패키지 파일이 있는지 확인
	bool _CheckFile()
	{
		// 이미 열려 있는지 확인
		if (null == m_file)
		{
			// 없다면, 열어주기
			m_file = new SIXFile();
			// Returns what Open reports for a newly created file. If a file is already held, it
			// returns false and leaves that file as it is.
			return m_file.Open(m_strFileName);
		}

		return false;
	}

	string _GetFileNameOnly(string strFileName)
	{
		string[] strPath	= strFileName.Split('/', '\\'); // 패스 없이 파일 명만 추출
		string[] strName	= strPath[strPath.Length-1].Split('.');
		return strName[0];
	}

	public static string pathForDocumentsFile(string filename)
	{
		// Android and other platforms use the parent folder of persistentDataPath or dataPath. For
		// example, dataPath "/game/App_Data" with file "f" gives "/game/f".
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			return System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "/" + filename;
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			string path = Application.persistentDataPath;
			path = path.Substring(0, path.LastIndexOf('/'));
			return System.IO.Path.Combine(path, filename);
		}
		else
		{
			string path = Application.dataPath;
			path = path.Substring(0, path.LastIndexOf('/'));
			return System.IO.Path.Combine(path, filename);
		}
	}
}

public class EVDAZOPackageMgr : MonoBehaviour
{
	Dictionary<string, EVDAZOPackage>	m_hashPackage = new Dictionary<string, EVDAZOPackage>();

	/* Static
	**************************************************/
	public static EVDAZOPackageMgr g_Instance = null;
	public static EVDAZOPackageMgr Inst
	{
		get
		{
			if (null == g_Instance)
			{
				g_Instance = FindObjectOfType(typeof(EVDAZOPackageMgr)) as EVDAZOPackageMgr;
				if (null == g_Instance)
				{
					GameObject go = new GameObject("[PackageMgr]");

					g_Instance = go.AddComponent(typeof(EVDAZOPackageMgr)) as EVDAZOPackageMgr;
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

	/* Property
	*****************************************************/

	public int size
	{
		get
		{
			return m_hashPackage.Count;
		}
	}

	/* MonoBehaviour
	*****************************************************/
	void Awake()
	{
		DontDestroyOnLoad(this);
	}

	void OnDestroy()
	{
		Destroy();

		m_hashPackage	= null;
	}

	public void Destroy()
	{
		foreach (KeyValuePair<string, EVDAZOPackage> s in m_hashPackage)
		{
			s.Value.Destroy();
		}
		m_hashPackage.Clear();
	}

	/// <summary>
	/// Never returns null. An unknown name gets a new, empty package stored under its uppercased
	/// form, and the caller must Load it before reading entries.
	/// </summary>
	public EVDAZOPackage Find(string strFile)
	{
		EVDAZOPackage package = null;
		strFile = strFile.ToUpper();

		if( false == m_hashPackage.TryGetValue(strFile, out package) )
		{
			package = new EVDAZOPackage();

			m_hashPackage.Add(strFile, package);
		}

		return package;
	}
};
