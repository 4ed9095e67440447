/*
 * Wraps one FileStream, opened either for reading with a BinaryReader or for writing with a
 * BinaryWriter. Callers open with Load or Save, use read or write, and must call End, which closes
 * and clears whichever of the three are open.
 */
using System.IO;
using System.Text;

public class GFile
{
	public GFile ()
	{
	}
	
	public long seek
	{
		get 	
		{ 
			if (null != m_fs) {
				// Seeking zero from the current point reports the position without moving it; with
				// no open file, both seek and size report 0.
				return m_fs.Seek(0, SeekOrigin.Current); 
			}
			return 0;
		}
		set
		{
			if (null != m_fs) {
				m_fs.Seek(value, SeekOrigin.Begin);
			}
		}
	}
	
	public long size
	{
		get 	
		{ 
			if(null == m_fs) {
				return 0;
			}
			
			return (int)m_fs.Length; 
		}
	}
	
	public BinaryWriter	write {
		get { return m_bw; }
	}
	
	public BinaryReader	read {
		get { return m_br; }
	}	


	public bool Load(string strPath)
	{
		if(true == File.Exists(strPath)) {
			m_fs = File.Open(strPath, FileMode.Open, FileAccess.Read, FileShare.None);
			m_br = new BinaryReader(m_fs);
		} else {
			return false;
		}		
		return true;
	}	
	
	public bool Save(string strFileName, FileMode fileMode, Encoding encoding)
	{
		try {
			m_fs = File.Open(strFileName, fileMode, FileAccess.Write, FileShare.None);
			m_bw = new BinaryWriter(m_fs, encoding);
		} catch (IOException) {
			return false;
		}		
		return true;
	}

	public void End()
	{	
		if (null != m_br) {
			m_br.Close ();
			m_br = null;
		}
		
		if (null != m_bw) {
			m_bw.Close();
			m_bw = null;
		}
		
		if (null != m_fs) {
			m_fs.Close ();
			m_fs = null;
		}
	}

	FileStream m_fs;
	BinaryWriter m_bw = null;
	BinaryReader m_br = null;
}
