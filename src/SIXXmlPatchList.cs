/*
 * Parses the patch list XML into file entries, merge entries and header values. The constructor
 * registers OnCallback with the base parser, and each callback sorts the current item into one of
 * three kinds: a header (GetItem_AInt("version") is 1) holding the app version, server check text
 * and two inspection flags; a merge entry (merge is 1); or otherwise a file entry. SIXPatchManager
 * reads listFiles and listMerge after LoadString.
 */
using System.Collections.Generic;

public class SIXXmlPatchList : SIXXmlStreamParser
{
	/// <summary>
	/// One downloadable file; nSelDivide is 0 here, and SIXPatchManager sets it on each chunk copy.
	/// </summary>
	public struct S_File
	{
		public int nVersion;
		public string strURL;
		//option
		public int nDivideSize;
		public int nSelDivide;
		public int nFileSize;
	}
	
	public struct S_FileMerge
	{
		public int nVersion;
		public string strURL;
		public string strFile;
		public int nFileSize;
	}
	
	/// <summary>
	/// Orders merge entries by ascending nVersion; equal versions compare as 0.
	/// </summary>
	public class CompFileMerge : IComparer< S_FileMerge >
	{
		public int Compare( S_FileMerge lhs, S_FileMerge rhs )
		{
			if( lhs.nVersion > rhs.nVersion )
			{
				return 1;
			}
			else if( lhs.nVersion < rhs.nVersion )
			{
				return -1;
			}
			
			return 0;			
		}
	}
	
	private List<S_File> m_listFiles				= null;
	private List<S_FileMerge> m_listMerge			= null;
	private string m_strVersion					= string.Empty;
	private string m_strServerCheck				= string.Empty;	// 저장하지 않음 (튜닝시 필요, 점검시 로그인서버?)
	private SIXValueCrypt m_vcInspection			= null;			// 검수 버전 확인
	private SIXValueCrypt m_vcKakaoInspection		= null;			// 카카오 검수 확인 - 카카오 검수(1), 판매(0)
	
	public SIXXmlPatchList()
	{
		m_listFiles = new List<S_File>();
		m_listMerge = new List<S_FileMerge>();
		SetCallback( OnCallback );
	}
	
	~SIXXmlPatchList()
	{
		m_listFiles.Clear();
	}
	
	public void OnCallback( SIXXmlStreamParser xml )
	{
		if( GetItem_AInt( "version" ) == 1 )
		{
			m_strVersion = GetItem_Str( "aOS" );
			m_strServerCheck = GetItem_Str( "ServerCheck" );
			this.isInspection = ( GetItem_Int( "inspection" ) == 1 )? true:false;
			this.isKakaoInspection = ( GetItem_Int( "kakao_inspection" ) == 1 )? true:false;
		}
		else if( GetItem_AInt( "merge" ) == 1 )
		{
			S_FileMerge st = new S_FileMerge();
			st.strFile = GetItem_AStr( "file" );
			st.nVersion = GetItem_Int( "Version" );
			st.strURL = GetItem_Str( "URL" );
			st.nFileSize = GetItem_Int( "FileSize" );
			m_listMerge.Add( st );
			// The list is re-sorted after each add, so it stays in ascending version order;
			// List.Sort is not stable, so entries of equal version may change places.
			m_listMerge.Sort( new CompFileMerge() );
		}
		else
		{
			S_File st = new S_File();
			st.nDivideSize = GetItem_AInt( "dividesize" );
			st.nVersion = GetItem_Int( "Version" );
			st.strURL = GetItem_Str( "URL" );
			st.nFileSize = GetItem_Int( "FileSize" );
			st.nSelDivide = 0;
			m_listFiles.Add( st );
		}
	}
	
	public List<S_File> listFiles
	{
		get { return m_listFiles; }
	}
	
	public List<S_FileMerge> listMerge
	{
		get { return m_listMerge; }
	}
	
	public string version
	{
		get { return m_strVersion; }
	}
	
	public string serverCheck
	{
		get { return m_strServerCheck; }
	}
	
	/// <summary>
	/// Kept in a SIXValueCrypt created with 0 on first use. The getter is true only when the stored
	/// value is 1, and the setter stores 1 or 0.
	/// </summary>
	public bool isInspection
	{
		get
		{
			if( m_vcInspection == null )
			{
				m_vcInspection = new SIXValueCrypt( 0 );
			}
			
			return ( m_vcInspection.value == 1 )? true:false;
		}
		
		set
		{
			if( m_vcInspection == null )
			{
				m_vcInspection = new SIXValueCrypt( 0 );
			}

			m_vcInspection.value = ( value == true )? 1:0;
		}
	}
	
	/// <summary>
	/// Uses the same lazy storage as isInspection, for the second inspection flag.
	/// </summary>
	public bool isKakaoInspection
	{
		get
		{
			if( m_vcKakaoInspection == null )
			{
				m_vcKakaoInspection = new SIXValueCrypt( 0 );
			}
			
			return ( m_vcKakaoInspection.value == 1 )? true:false;
		}
		
		set
		{
			if( m_vcKakaoInspection == null )
			{
				m_vcKakaoInspection = new SIXValueCrypt( 0 );
			}

			m_vcKakaoInspection.value = ( value == true )? 1:0;
		}
	}
}
