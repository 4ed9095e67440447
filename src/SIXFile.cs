using System.IO;
using System.Text;

/// <summary>
/// One binary file at a time: Open ... EndOpen to read, Save / SaveAppend / BeginSave ... EndSave
/// to write.
/// </summary>
public class SIXFile
{
	FileStream		m_fs = null;
	BinaryReader	m_br = null;
	BinaryWriter	m_bw = null;

	/// <summary>
	/// False when this file is already open or the path does not exist.
	/// </summary>
	public bool Open(string strPath)
	{
		if (null != m_fs || false == File.Exists(strPath))
		{
			return false;
		}

		m_fs = File.Open(strPath, FileMode.Open, FileAccess.Read, FileShare.Read);
		m_br = new BinaryReader(m_fs);
		return true;
	}

	public void EndOpen()
	{
		if (null != m_br)
		{
			m_br.Close();
			m_br = null;
		}
		_Close();
	}

	/// <summary>
	/// Creates the file, or empties it when it exists.
	/// </summary>
	public bool Save(string strPath, Encoding encoding)
	{
		return _Save(strPath, FileMode.Create, encoding);
	}

	/// <summary>
	/// Writes on at the end of the file (a split package arrives in parts).
	/// </summary>
	public bool SaveAppend(string strPath, Encoding encoding)
	{
		return _Save(strPath, FileMode.Append, encoding);
	}

	public bool BeginSave(string strDir, string strFile, Encoding encoding)
	{
		return _Save(Path.Combine(strDir, strFile), FileMode.Create, encoding);
	}

	public void EndSave()
	{
		if (null != m_bw)
		{
			m_bw.Close();
			m_bw = null;
		}
		_Close();
	}

	public BinaryReader GetReader()
	{
		return m_br;
	}

	public BinaryWriter GetWrite()
	{
		return m_bw;
	}

	public int Size()
	{
		return (int)m_fs.Length;
	}

	/// <summary>
	/// Moves to nOffset bytes from the start.
	/// </summary>
	public void Seek(int nOffset)
	{
		m_fs.Seek(nOffset, SeekOrigin.Begin);
	}

	bool _Save(string strPath, FileMode fileMode, Encoding encoding)
	{
		try
		{
			m_fs = File.Open(strPath, fileMode, FileAccess.Write, FileShare.None);
			m_bw = new BinaryWriter(m_fs, encoding);
		}
		catch (IOException)
		{
			return false;
		}
		return true;
	}

	void _Close()
	{
		if (null != m_fs)
		{
			m_fs.Close();
			m_fs = null;
		}
	}
}
