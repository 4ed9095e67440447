/*
 * Keeps a table that maps a file name to a version number and that file's last write time, and
 * stores the table in a binary file through SIXFile. Each record is a 256-byte name field, an int
 * version and a 64-bit UTC file time; the name bytes and the version are XORed with nXORKey.
 * SetVersion fills the table from files in the documents path, Save writes it out, Load merges a
 * saved table back in, and GetVersion and IsFileWriteTime query it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using UnityEngine;

public class EVDAZOVersion
{
	public const string		strKey = "KEY_PLACEHOLDER";
	/// <summary>
	/// Applied by XOR to every name byte and to the version on both save and load; changing it
	/// makes earlier saved tables decode wrongly.
	/// </summary>
	public const int		nXORKey = 148;
	
	private Dictionary< string , S_Info >		m_hashMerge = new Dictionary< string , S_Info >();

	public bool					Load( string strFile )
	{
		bool		bRes = false;
		SIXFile		file = new SIXFile();

		if ( file.Open( strFile ) )
		{
			int			nTotal = file.GetReader().ReadInt32();
			
			for ( int i = 0; i < nTotal; ++i )
			{
				byte[]			szName = file.GetReader().ReadBytes( 256 );
				int				nCheckLength = 0;
				
				// Decodes until the first byte that becomes zero and takes that index as the name
				// length; the bytes after it are not used.
				for ( int j = 0; j < szName.Length; ++j )
				{
					szName[ j ] = (byte)( szName[ j ] ^ nXORKey );
					
					if ( 0 == szName[ j ] )
					{
						nCheckLength = j;
						break;
					}
				}
				
				S_Info		st;
				long		nTimeWrite = 0;

				st.nVersion = file.GetReader().ReadInt32() ^ nXORKey;
				nTimeWrite = file.GetReader().ReadInt64();

				st.dateTimeWrite = DateTime.FromFileTimeUtc( nTimeWrite );

				// A loaded entry replaces any entry with the same name already in the table; other
				// entries stay.
				m_hashMerge[ System.Text.Encoding.UTF8.GetString( szName , 0 , nCheckLength ) ] = st;
			}
			
			file.EndOpen();
			bRes = true;
		}
		
		file = null;
		return bRes;
	}
	
	public void					Save( string strFile )
	{
		SIXFile		file = new SIXFile();

		if ( file.Save( strFile , System.Text.Encoding.Default ) )
		{
			file.GetWrite().Write( m_hashMerge.Count );

			foreach ( KeyValuePair< string , S_Info > val in m_hashMerge )
			{
				// The name is zero-padded to 256 bytes before the XOR, so the padding goes to disk
				// as key bytes and decodes back to zero on load.
				byte[]				szName = new byte[ 256 ];
				byte[]				szUFT = System.Text.Encoding.UTF8.GetBytes( val.Key );
				
				System.Buffer.BlockCopy( szUFT , 0 , szName , 0 , szUFT.Length );
				
				for ( int i = 0; i < szName.Length; ++i )
					szName[ i ] = (byte)( szName[ i ] ^ nXORKey );
				
				file.GetWrite().Write( szName );
				file.GetWrite().Write( val.Value.nVersion ^ nXORKey );
				file.GetWrite().Write( val.Value.dateTimeWrite.ToFileTimeUtc() );
			}

			file.EndSave();
		}

		file = null;
	}

	public int					GetVersion( string strFile )
	{
		S_Info		info;
		
		if ( m_hashMerge.TryGetValue( strFile , out info ) )
		{
			return info.nVersion;
		}
		
		return -1;
	}

	public bool					IsFileWriteTime( string strFile )
	{
		S_Info		info;
		
		if ( m_hashMerge.TryGetValue( strFile , out info ) )
		{
			string		strPath = EVDAZOPackage.pathForDocumentsFile( strFile );

			if ( System.IO.File.Exists( strPath ) )
			{
				DateTime		dateTimeWrite = System.IO.File.GetLastWriteTimeUtc( strPath );
				
				// Only an exact match of the write time returns true; a different time, a missing
				// entry or a missing file all give false.
				return 0 == dateTimeWrite.CompareTo( info.dateTimeWrite );
			}
		}
		
		return false;
	}

	public void					SetVersion( string strFile , int nVersion )
	{
		string			strPath = EVDAZOPackage.pathForDocumentsFile( strFile );
		int				nCompare = GetVersion( strFile );
		S_Info			info;
		
		// GetVersion gives -1 for unknown files, so a new entry takes nVersion, and an existing
		// version never goes down: stored 5 with a new 3 stays 5.
		info.nVersion = Mathf.Max( nCompare , nVersion );
		
		if ( System.IO.File.Exists( strPath ) )
		{
			DateTime		dateTimeWrite = System.IO.File.GetLastWriteTimeUtc( strPath );

			info.dateTimeWrite = dateTimeWrite;
		}
		else
		{
			// A file that does not exist is recorded with file time 0 as its write time.
			info.dateTimeWrite = DateTime.FromFileTimeUtc( 0 );
		}
		
		m_hashMerge[ strFile ] = info;
	}

	private struct S_Info
	{
		public int			nVersion;
		public DateTime		dateTimeWrite;
	}
}
