/*
 * Downloads game patch packages listed in a server XML patch list, installs them, then merges
 * patch packages into their base packages. Start launches OnPatchList, which fills m_listDownload
 * with files whose local copy fails to load and fills m_hashMerge with base packages that have
 * newer merge patches. Update then runs one coroutine at a time, gated by m_IsCoroutine: first
 * LoadAsset for each download in order, then MergeAsset for each merge target. A failure sets
 * m_IsError, which Update turns into the Error state, and the Wifi state pauses downloading until
 * a caller sets state to Download. Static helpers compare dotted version strings.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class SIXPatchManager : MonoBehaviour
{
	/// <summary>
	/// Merge target record: the highest patch version seen for one base package and the merge
	/// package file names to fold into it, in patch list order, which is ascending version.
	/// </summary>
	public class S_Merge
	{
		public int nVersion		= 0;
		public List<string> listMerge = new List<string>();
	}
	
	/// <summary>
	/// One entry of the merged package being built, keyed by file name without its last extension;
	/// it records the package that supplies the bytes, the full name, the byte size and the offset
	/// assigned by _MergeFileOffset.
	/// </summary>
	public class S_MergeFile
	{
		public EVDAZOPackage package	= null;
		public string strFile		= null;
		public int nSize			= 0;
		public int nNewOffset		= 0;
	}
	
	public enum E_ERROR_CODE
	{
		Success = 0,
		PatchList,
		PatchFile,
		MemorySize,
		
		Total,
	}
	
	public enum E_STATE
	{
		PatchList_Download = 0,
		PatchList_Check,
		/// <summary>
		/// Entered instead of Download when Wi-Fi was unavailable at Start; Update starts no
		/// download in this state, so a caller must set state to Download to continue.
		/// </summary>
		Wifi,
		Download,
		Packaging,
		Error,
		Complete,
		
		Total,
	}
	
	/// <summary>
	/// Patch list address read by OnPatchList; it must be set before the component's Start runs.
	/// </summary>
	public static string URL			= string.Empty;
	public static string FILE_EXT		= ".ppp.bytes";
	public static string VERSION_FILE	= "version" + FILE_EXT;
	
	/// <summary>
	/// When true, a file whose patch entry has a positive divide size is fetched as numbered chunk
	/// files instead of one file.
	/// </summary>
	public static bool isDivide			= false;
	
	private E_STATE m_eState				= E_STATE.Total;
	private E_ERROR_CODE m_eError			= E_ERROR_CODE.Success;
	
	private SIXXmlPatchList m_xmlPatch				= null;
	private List<SIXXmlPatchList.S_File> m_listDownload		= new List<SIXXmlPatchList.S_File>();
	/// <summary>
	/// Maps a base package name to its merge record; each entry is removed when its MergeAsset
	/// succeeds, and Update completes once the map is empty.
	/// </summary>
	private Dictionary<string, S_Merge> m_hashMerge = new Dictionary<string, S_Merge>();
	/// <summary>
	/// Working set shared by MergeAsset, _GetMergeFile and _MergeFileOffset; it is cleared after a
	/// merged file is written.
	/// </summary>
	private Dictionary<string, S_MergeFile> m_hashMergeFiles = new Dictionary<string, S_MergeFile>();
	/// <summary>
	/// Upper-cased names (package name plus FILE_EXT) of packages replaced in this session,
	/// searched by IsChangeFile.
	/// </summary>
	private List<string> m_listChangeFile	= new List<string>();
	
	/// <summary>
	/// Index of the next m_listDownload entry to start; it advances as soon as a download starts,
	/// so downloadCount counts started downloads.
	/// </summary>
	private int m_nSel			= 0;
	private float m_fProgress	= 0;
	private int m_nTotalSize	= 0;
	/// <summary>
	/// Bytes of finished downloads; m_nFileSize holds the estimated bytes of the one in progress,
	/// and progressAll adds the two.
	/// </summary>
	private int m_nProgressSize = 0;
	private int m_nFileSize		= 0;
	private float m_fNeedMemSize	= 0.0f;
	
	/// <summary>
	/// True while a patch coroutine runs; Update starts nothing new until that coroutine clears it
	/// at its end.
	/// </summary>
	private bool m_IsCoroutine	= false;
	private bool m_IsError		= false;
	
	private EVDAZOVersion m_version = new EVDAZOVersion();
	
	private bool m_IsWifi	= true;
	
#region properties
	public E_STATE state
	{
		get { return m_eState; }
		set { m_eState = value; }
	}
	
	public E_ERROR_CODE error
	{
		get { return m_eError; }
	}
	
	public float needMemSize
	{
		get { return m_fNeedMemSize; }
	}
	
	public int downloadCount
	{
		get { return m_nSel; }
	}
	
	public int downloadTotal
	{
		get { return m_listDownload.Count; }
	}
	
	public float progress
	{
		get { return m_fProgress; }
	}
	
	public float progressAll
	{
		// Example: total 10000, finished 6000 and the current 2000-byte file at 50% give (6000 +
		// 1000) / 10000 = 0.7.
		get { return (float)( m_nProgressSize + m_nFileSize ) / (float )( m_nTotalSize ); }
	}
	
	public int totalSize
	{
		get { return m_nTotalSize; }
	}
	
	public bool wifi
	{
		get { return m_IsWifi; }
	}
	
	public SIXXmlPatchList xml
	{
		get { return m_xmlPatch; }
	}
#endregion
	
	/// <summary>
	/// The Wi-Fi check comes after StartCoroutine, but Unity runs OnPatchList only up to its first
	/// yield, the patch list request, so m_IsWifi is set before the list is examined.
	/// </summary>
	void Start()
	{
		m_eState = E_STATE.PatchList_Download;
		
		m_IsCoroutine = true;
		StartCoroutine( "OnPatchList" );
		
		m_IsWifi = SIXPluginA.IsWifiAvailable();
	}
	
	void Update()
	{
		// Order matters: Complete is final, an error overrides everything else, and otherwise a
		// new step begins only when no coroutine is running.
		if( m_eState == E_STATE.Complete )
		{
			return;
		}
		
		// error
		if( m_IsError == true )
		{
			m_eState = E_STATE.Error;
			return;
		}
		
		if( m_IsCoroutine == false )
		{
			// Every download has been started and the gate shows the last one ended, so merges run
			// next, or the patch completes if none remain. This is also the path taken when the
			// patch list yields no downloads.
			if( m_listDownload.Count <= m_nSel )
			{
				if( 0 < m_hashMerge.Count )
				{
					m_IsCoroutine = true;
					// Only the first merge target is started; MergeAsset removes it from
					// m_hashMerge on success, so a later Update picks the next one.
					foreach( KeyValuePair<string, S_Merge> it in m_hashMerge )
					{
						m_eState = E_STATE.Packaging;
						StartCoroutine( MergeAsset( it.Key, it.Value ) );
						break;
					}
				}
				else
				{
					m_eState = E_STATE.Complete;
				}
			}
			else if( m_eState == E_STATE.Download )
			{
				m_IsCoroutine = true;
				StartCoroutine( LoadAsset( m_listDownload[ m_nSel ].strURL, m_listDownload[ m_nSel ].nSelDivide, m_listDownload[ m_nSel ].nDivideSize, m_listDownload[ m_nSel ].nFileSize ) );
				// StartCoroutine has already run LoadAsset up to its first yield before the index
				// advances.
				m_nSel++;
			}
		}
	}
	
	void OnDestroy()
	{
		if( m_listDownload != null )
		{
			m_listDownload.Clear();
			m_listDownload = null;
		}
		
		if( m_hashMerge != null )
		{
			m_hashMerge.Clear();
			m_hashMerge = null;
		}
		
		m_version = null;
		m_xmlPatch = null;
	}
	
	/// <summary>
	/// Upper-cases the argument and compares it with the upper-cased stored names, so
	/// "Hero.ppp.bytes" matches a stored "HERO.PPP.BYTES".
	/// </summary>
	public bool IsChangeFile( string strFile )
	{
		strFile = strFile.ToUpper();
		
		foreach( string it in m_listChangeFile )
		{
			if( strFile == it )
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Fetches and parses the patch list, builds the download and merge queues, sums their sizes
	/// and picks the Download or Wifi state. If the list fails to parse or nothing needs
	/// downloading, the state is left unchanged and Update moves on to merges or completion.
	/// </summary>
	public IEnumerator OnPatchList()
	{
		using( WWW www = new WWW( URL ) )
		{
			yield return www;
			
			if( string.IsNullOrEmpty( www.error ) == false )
			{
				m_eError = E_ERROR_CODE.PatchList;
				m_IsError = true;
			}
			else
			{
                m_xmlPatch = new SIXXmlPatchList();
				if( m_xmlPatch.LoadString( www.text, @"PatchList/File" ) == true )
				{
					foreach( SIXXmlPatchList.S_File it in m_xmlPatch.listFiles )
					{
						// The last URL path segment is the local package file name.
						string[] strItems = it.strURL.Split( new char[]{ '/' } );
						string strFile = strItems[ strItems.Length - 1 ];
						EVDAZOPackage package = EVDAZOPackageMgr.Inst.Find( strFile );
						if( package.Load( EVDAZOPackage.pathForDocumentsFile( strFile ), it.nVersion ) == false )
						{
							if( isDivide == true && 0 < it.nDivideSize )
							{
								// Count of full-size chunks. Example: nFileSize 5000000 gives
								// nLoop 2, so chunks 1 and 2 get 2097152 bytes and chunk 3 gets
								// 5000000 % 2097152 = 805696.
								int nLoop = it.nFileSize / 2097152;
								for( int i = 0; i < it.nDivideSize; i++ )
								{
									// S_File is a struct, so this is a copy and the patch list
									// entry keeps its original values.
									SIXXmlPatchList.S_File stData = it;
									stData.nSelDivide = i + 1;
									if( i < nLoop )
									{
										stData.nFileSize = 2097152;
									}
									else
									{
										stData.nFileSize = it.nFileSize % 2097152;
									}
									
									// Inserts the chunk number before the last extension:
									// ".../pack.ppp.bytes" with chunk 2 becomes
									// ".../pack.ppp.2.bytes", and dots earlier in the URL are
									// rejoined.
									string[] strURL = stData.strURL.Split( new char[]{ '.' } );
									stData.strURL = string.Empty;
									for( int j = 0; j < strURL.Length - 1; j++ )
									{
										if( 1 <= j ) stData.strURL += ".";
										stData.strURL += strURL[ j ];
									}
									stData.strURL += "." + stData.nSelDivide.ToString() + "." + strURL[ strURL.Length - 1 ];
									m_listDownload.Add( stData );
								}
							}
							else
							{
								m_listDownload.Add( it );
							}
						}
					}
					
					m_version.Load( EVDAZOPackage.pathForDocumentsFile( VERSION_FILE ) );
					foreach( SIXXmlPatchList.S_FileMerge itMerge in m_xmlPatch.listMerge )
					{
						string[] strItems = itMerge.strURL.Split( new char[]{ '/' } );
						string strMFile = strItems[ strItems.Length - 1 ];
						EVDAZOPackage package = EVDAZOPackageMgr.Inst.Find( strMFile );
						int nVersion = m_version.GetVersion( itMerge.strFile );
						bool IsCheckTime = m_version.IsFileWriteTime( itMerge.strFile );
						// A merge package is downloaded when its file fails to load at the
						// package's current version while the target's recorded version is older,
						// or when the write time check on the target fails.
						if( ( package.Load( EVDAZOPackage.pathForDocumentsFile( strMFile ), package.version ) == false && 
							nVersion < itMerge.nVersion ) || 
							IsCheckTime == false )
						{
							SIXXmlPatchList.S_File stData;
							stData.nDivideSize = 0;
							stData.nFileSize = itMerge.nFileSize;
							stData.nSelDivide = 0;
							stData.nVersion = itMerge.nVersion;
							stData.strURL = itMerge.strURL;
							m_listDownload.Add( stData );
						}
						
						// The target is queued for merging under the same version and write time
						// conditions, even when its merge package did not need downloading.
						if( nVersion < itMerge.nVersion || IsCheckTime == false )
						{
							S_Merge stMerge;
							if( m_hashMerge.TryGetValue( itMerge.strFile, out stMerge ) == false )
							{
								stMerge = new S_Merge();
								m_hashMerge.Add( itMerge.strFile, stMerge );
							}
							
							// Keeps the highest version across the merge packages of one target;
							// MergeAsset saves it to the version file.
							stMerge.nVersion = Mathf.Max( stMerge.nVersion, itMerge.nVersion );
							stMerge.listMerge.Add( strMFile );
						}
					}
					
					if( 0 < m_listDownload.Count )
					{
						m_nTotalSize = 0;
						foreach( SIXXmlPatchList.S_File it in m_listDownload )
						{
							m_nTotalSize += it.nFileSize;
						}
						
						// Without Wi-Fi the state waits in Wifi, and m_IsWifi is set back to true,
						// so the wifi property reads true from here on.
						if( m_IsWifi == false )
						{
							m_eState = E_STATE.Wifi;
							m_IsWifi = true;
						}
						else
						{
							m_eState = E_STATE.Download;
						}
						
						_UpdateDownloadProgress( 0, 0 );
					}
				}
			}
			
			www.Dispose();
		}
		
		// Clearing the gate hands control back to Update in both the success and the error case.
		m_IsCoroutine = false;
	}
	
	/// <summary>
	/// Downloads one file or chunk, reporting progress each frame, then writes it under the
	/// documents path and loads its package. nSelDivide is 0 for a whole file and runs from 1 to
	/// nDivideSize for chunks.
	/// </summary>
	public IEnumerator LoadAsset( string strURL, int nSelDivide, int nDivideSize, int nFileSize )
	{
		using( WWW www = new WWW( strURL ) )
		{
			while( www.isDone == false && string.IsNullOrEmpty( www.error ) == true )
			{
				_UpdateDownloadProgress( www.progress, nFileSize );
				yield return null;
			}
			
			if( string.IsNullOrEmpty( www.error ) == false )
			{
				m_eError = E_ERROR_CODE.PatchFile;
				m_IsError = true;
			}
			else
			{
				_UpdateDownloadProgress( 1.0f, nFileSize );
				// The finished file moves from the in-progress estimate into m_nProgressSize, so
				// progressAll does not count it twice.
				m_nFileSize = 0;
				m_nProgressSize += nFileSize;
				yield return null;
				
				// The helper sets m_IsError itself when space is short, which Update turns into
				// the Error state.
				if( _IsAvailableInternalMemorySize( www.bytes.Length ) == true )
				{
					string[] strItems = strURL.Split( new char[]{ '/' } );
					string strFile = strItems[ strItems.Length - 1 ];
				
					SIXFile file = new SIXFile();
					if( 0 < nSelDivide )
					{
						string[] strDivide = strFile.Split( new char[]{ '.' } );
						strFile = string.Empty;
						// Drops the chunk number, the second-last dot part: "pack.ppp.2.bytes"
						// becomes "pack.ppp.bytes".
						for( int i = 0; i < strDivide.Length; i++ )
						{
							if( i == strDivide.Length - 1 - 1 ) continue;
							if( 1 <= i ) strFile += ".";
							strFile += strDivide[ i ];
						}
						
						string strPath = EVDAZOPackage.pathForDocumentsFile( strFile );
						// The first chunk deletes any previous file, because every chunk is
						// appended to it in order.
						if( nSelDivide == 1 )
						{
							try
							{
								if( File.Exists( strPath ) )
								{
									File.Delete( strPath );
								}
							}
							catch( System.Exception e )
							{
								Debug.Log( "PFPatchManager delete file : " + ( ( e != null )? e.ToString():"error" ) );
							}
						}
						
						file.SaveAppend( strPath, System.Text.Encoding.Default );
						file.GetWrite().Write( www.bytes );
						file.EndSave();
						file = null;
						
						// The assembled file is loaded as a package only after its last chunk is
						// written.
						if( nSelDivide == nDivideSize )
						{
							EVDAZOPackage package = EVDAZOPackageMgr.Inst.Find( strFile );
							package.Load( EVDAZOPackage.pathForDocumentsFile( strFile ) );
						}
					}
					else
					{
						file.Save( EVDAZOPackage.pathForDocumentsFile( strFile ), System.Text.Encoding.Default );
						file.GetWrite().Write( www.bytes );
						file.EndSave();
						file = null;
						
						EVDAZOPackage package = EVDAZOPackageMgr.Inst.Find( strFile );
						package.Load( EVDAZOPackage.pathForDocumentsFile( strFile ) );
						
						// Stored upper-cased to match IsChangeFile.
						m_listChangeFile.Add( ( package.name + FILE_EXT ).ToUpper() );
					}
				}
				else
				{
					m_eError = E_ERROR_CODE.MemorySize;
				}
			}
			
			www.Dispose();
		}
		
		PFGCMgr.gc();
		yield return null;
		
		m_IsCoroutine = false;
	}
	
	/// <summary>
	/// Builds one package file from a base package and its merge packages. Entries are gathered
	/// from the base first, then from the merge packages in ascending version, so for a shared name
	/// the later package supplies the data. The result is written to a .tmp file; the old and merge
	/// package files are then deleted, the temp file is moved into place and the version file is
	/// updated.
	/// </summary>
	public IEnumerator MergeAsset( string strPackage, S_Merge stMerge )
	{
		_UpdateMergeProgress( 0.09f );
		EVDAZOPackage packageOld = EVDAZOPackageMgr.Inst.Find( strPackage );
		foreach( string itFile in packageOld.files )
		{
			_GetMergeFile( packageOld, itFile );
		}
		
		foreach( string it in stMerge.listMerge )
		{
			EVDAZOPackage packageNew = EVDAZOPackageMgr.Inst.Find( it );
			foreach( string itFile in packageNew.files )
			{
				_GetMergeFile( packageNew, itFile );
			}
		}
		
		yield return null;
		
		_UpdateMergeProgress( 0.1f );
		// Assigns offsets and returns the size of the new file, which is checked against free
		// storage before anything is written.
		int nNewTotalSize = _MergeFileOffset(); //가용메모리 체크
		if( _IsAvailableInternalMemorySize( nNewTotalSize ) == true )
		{
			//임시 파일 생성
			int nCount = 0;
			// Progress moves to 0.1 for the header, from 0.1 to 0.4 for the entry table, from 0.4
			// to 0.95 for the data, then to 1.
			float fRange = 0.0f;
			int nStep = 0;
			//header
			_UpdateMergeProgress( 0.1f );
			SIXFile file = new SIXFile();
			EVDAZOPackage.S_Header stHeader;
			// The header keeps the base package's version and encryption values; the three ints
			// fill the 12 bytes reserved by _MergeFileOffset.
			stHeader.nVersion     = packageOld.version;
			stHeader.nEncryption  = packageOld.encryption;
			stHeader.nCount       = m_hashMergeFiles.Count;
			string strTempFile = EVDAZOPackage.pathForDocumentsFile( ( strPackage + ".tmp" ) );
			file.Save( strTempFile, System.Text.Encoding.Default ); 
			file.GetWrite().Write( stHeader.nVersion );
			file.GetWrite().Write( stHeader.nEncryption );
			file.GetWrite().Write( stHeader.nCount );
			
			yield return null;
			//files
			nCount = 0;
			fRange = 0.3f;
			// Yields every nStep entries. Example: 1000 entries give ceil(1000 * 0.015 * 0.3) =
			// ceil(4.5) = 5.
			nStep = Mathf.CeilToInt( m_hashMergeFiles.Count * 0.015f * fRange );
			foreach( KeyValuePair<string, S_MergeFile> it in m_hashMergeFiles )
			{
				// Each table entry is a zero-padded 256-byte name field with every byte XORed with
				// 155, followed by offset and size; a name longer than 256 UTF-8 bytes makes
				// BlockCopy throw.
				byte[] szFile = new byte[ 256 ];
				byte[] szSrc = System.Text.Encoding.UTF8.GetBytes( it.Value.strFile );
				System.Buffer.BlockCopy( szSrc, 0, szFile, 0, szSrc.Length );
				for( int i = 0; i < szFile.Length; i++ )
				{
					szFile[ i ] = ( byte )( szFile[ i ] ^ 155 );
				}
				
				file.GetWrite().Write( szFile );
				file.GetWrite().Write( it.Value.nNewOffset );
				file.GetWrite().Write( it.Value.nSize );
				szFile = null;
				
				nCount++;
				if( nCount % nStep == 0 )
				{
					_UpdateMergeProgress( 0.1f + ( ( float )( nCount ) / ( float )( m_hashMergeFiles.Count ) ) * fRange );
					yield return null;
				}
			}
			
			//datas
			nCount = 0;
			fRange = 0.55f;
			nStep = Mathf.CeilToInt( m_hashMergeFiles.Count * 0.015f * fRange );
			// Enumerates the same unmodified dictionary as _MergeFileOffset and the table loop, so
			// each file's data lands at the offset written in the table.
			foreach( KeyValuePair<string, S_MergeFile> it in m_hashMergeFiles )
			{
				// The key is the extension-less name used when the entry was gathered.
				file.GetWrite().Write( it.Value.package.FindSrc( it.Key ) );
				nCount++;
				if( nCount % nStep == 0 )
				{
					_UpdateMergeProgress( 0.4f + ( ( float )( nCount ) / ( float )( m_hashMergeFiles.Count ) ) * fRange );
					yield return null;
				}
			}
			
			//오래된 파일 삭제
			m_hashMergeFiles.Clear();
			file.EndSave();
			file = null;
			
			// The old and merge package files are deleted only after the temp file has been
			// closed.
			if( File.Exists( packageOld.file ) == true )
			{
				File.Delete( packageOld.file );
			}

			foreach( string it in stMerge.listMerge )
			{
				string strMergePackage = EVDAZOPackage.pathForDocumentsFile( it );
				if( File.Exists( strMergePackage ) == true )
				{
					File.Delete( strMergePackage );
				}
			}
			
			//임시파일 rename
			File.Move( strTempFile, packageOld.file );
			// Records the highest merge version for the base package and rewrites the version
			// file.
			m_version.SetVersion( packageOld.name + FILE_EXT, stMerge.nVersion );
			m_version.Save( EVDAZOPackage.pathForDocumentsFile( VERSION_FILE ) );

			// Removing the target lets Update start the next merge or finish.
			m_hashMerge.Remove( strPackage );
			packageOld.Reload();
			
			m_listChangeFile.Add( ( packageOld.name + FILE_EXT ).ToUpper() );
			_UpdateMergeProgress( 1 );
		}
		else
		{
			m_eError = E_ERROR_CODE.MemorySize;
		}
		
		PFGCMgr.gc();
		yield return null;
		
		m_IsCoroutine = false;
	}
	
	/// <summary>
	/// Adds or updates the entry for one file, keyed by its name minus the last extension
	/// ("hero.png" gives "hero", "a.b.c" gives "a.b"). A later call for the same key replaces the
	/// source package and size but keeps the first full name.
	/// </summary>
	void _GetMergeFile( EVDAZOPackage package, string strFile )
	{
		string[] strItems = strFile.Split( new char[]{ '.' } );
		string strMergeFile = string.Empty;
		for( int i = 0; i < strItems.Length - 1; i++ )
		{
			if( 1 <= i ) strMergeFile += ".";
			strMergeFile += strItems[ i ];
		}
		
		S_MergeFile stMergeFile = null;
		if( m_hashMergeFiles.TryGetValue( strMergeFile, out stMergeFile ) == false )
		{
			stMergeFile = new S_MergeFile();
			m_hashMergeFiles.Add( strMergeFile, stMergeFile );
			stMergeFile.strFile = strFile;
		}
		
		stMergeFile.package = package;
		stMergeFile.nSize = package.GetSize( strMergeFile );
	}
	
	/// <summary>
	/// Drops entries of size 0 or less, then lays out the new file: 12 header bytes, a 264-byte
	/// table entry per file (256-byte name plus two ints), then the data in dictionary order.
	/// Example: sizes 100, 200 and 50 give a table ending at 12 + 3 * 264 = 804, offsets 804, 904
	/// and 1104, and a return of 1154.
	/// </summary>
	int _MergeFileOffset()
	{
		// Keys are collected first because a Dictionary cannot be modified while it is enumerated.
		List<string> listDelete = new List<string>();
		int nOffset = 0;
		nOffset += 4;
		nOffset += 4;
		nOffset += 4;
		foreach( KeyValuePair<string, S_MergeFile> it in m_hashMergeFiles )
		{
			if( 0 < it.Value.nSize ) continue;
			
			listDelete.Add( it.Key );
		}
		
		if( 0 < listDelete.Count )
		{
			foreach( string it in listDelete )
			{
				m_hashMergeFiles.Remove( it );
			}
			listDelete.Clear();
		}
		listDelete = null;
		
		nOffset += ( ( 256 + 4 + 4 ) * m_hashMergeFiles.Count );
		foreach( KeyValuePair<string, S_MergeFile> it in m_hashMergeFiles )
		{
			it.Value.nNewOffset = nOffset;
			nOffset += it.Value.nSize;
		}
		
		return nOffset;
	}
	
	void _UpdateDownloadProgress( float fProgress, int nTotalSize )
	{
		m_fProgress = fProgress;
		// Estimated bytes of the current file; for example, 0.25 of 1000 gives 250.
		m_nFileSize = Mathf.CeilToInt( m_fProgress * nTotalSize );
	}
	
	void _UpdateMergeProgress( float fProgress )
	{
		m_fProgress = fProgress;
	}
	
	/// <summary>
	/// Sets m_IsError when nLength exceeds the free storage reported by the plugin, storing the
	/// shortfall divided by 1024000 in m_fNeedMemSize. It also returns false when m_IsError was
	/// already set.
	/// </summary>
	bool _IsAvailableInternalMemorySize( int nLength )
	{
		long nSize = SIXPluginA.GetAvailableInternalMemorySize();
		if( nLength > nSize )
		{
			m_fNeedMemSize = ( nLength - nSize ) / 1024000.0f;
			m_IsError = true;
			Debug.Log( " nLength > nSize" );
		}
		
		return ( m_IsError == false );
	}
	
	/// <summary>
	/// Unity calls Start on the new component, and with it the patch process begins, after this
	/// returns.
	/// </summary>
	public static SIXPatchManager Create()
	{
		GameObject obj = new GameObject( "[PatchManager]" );
		SIXPatchManager script = obj.AddComponent< SIXPatchManager >();
		script.enabled = true;
		obj.SetActive( true );
		
		return script;
	}
	
	/// <summary>
	/// Compares the dotted versions part by part over the shorter length and returns true only when
	/// the server is higher at the first differing part. Example: "1.2.3" against "1.3.0" gives
	/// true, while "2110.1" against "2110.1.5" gives false because the extra part is not compared.
	/// </summary>
	public static bool IsUpdateVersion( string strClient, string strServer )
	{
		string[] strClientItem = strClient.Split( new char[]{ '.' } );
		string[] strServerItem = strServer.Split( new char[]{ '.' } );
		for( int i = 0; i < strClientItem.Length && i < strServerItem.Length; i++ )
		{
			int nClient = SIXCommon.TryToParserInt( strClientItem[ i ] );
			int nServer = SIXCommon.TryToParserInt( strServerItem[ i ] );
			if( nClient < nServer )
			{
				return true;
			}
			else if( nClient > nServer )
			{
				return false; //2110.2.0 일때. 2110.1만 체크하니까 false로 나온다.
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Returns true only when the client is higher at the first differing part, and false when the
	/// common parts are equal. Example: client "2110.2.0" against server "2110.1.0" gives true.
	/// </summary>
	public static bool IsInspectionVersion( string strClient, string strServer )
	{
		string[] strClientItem = strClient.Split( new char[]{ '.' } );
		string[] strServerItem = strServer.Split( new char[]{ '.' } );
		for( int i = 0; i < strClientItem.Length && i < strServerItem.Length; i++ )
		{
			int nClient = SIXCommon.TryToParserInt( strClientItem[ i ] );
			int nServer = SIXCommon.TryToParserInt( strServerItem[ i ] );
			if( nClient < nServer )
			{
				return false;
			}
			if( nClient > nServer )
			{
				return true; //판매버전 2110.2.0 / 검수유무버전 2110.1.0 네이티브 버전이 낮으니 리턴true. 
			}
		}
		
		return false;
	}
}
