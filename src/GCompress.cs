/*
 * Packs a byte array into LZF form behind an eight-byte header that holds the original length and
 * then the compressed length. The result goes either to a file through a GFile or to a new
 * in-memory array. A compressed length of zero marks a payload stored raw, and both Load methods
 * branch on that value. The instance Save and Load keep the last payload in data, and Save(name,
 * bytes) sets it first; the static pair uses no instance state and works on buffers only.
 */
using System;
using UnityEngine;
using System.IO;
using Lzf;

public class GCompress
{
	// A package header's nEncryption: zlib marks entries stored in the form the static Save writes.
	public enum E_COMPRESS { None, zlib }

	public byte[] data {
		set { m_szData = value; }
		get { return m_szData; }
	}

	public bool Save(string strFileName, byte[] szData)
	{
		m_szData = szData;
		return Save(strFileName);
	}
	
	public bool Save(string strFileName)
	{
		if(true == m_file.Save(strFileName, FileMode.Create, System.Text.Encoding.Default)) {
			// The output buffer is only as large as the input, and a zero result is written as the
			// raw-data marker below.
			m_szCompressData = new byte[m_szData.Length];
			int nCompressSize = m_lzf.Compress(m_szData, m_szData.Length, m_szCompressData, m_szCompressData.Length);

			m_file.write.Write (m_szData.Length);
			m_file.write.Write (nCompressSize);

			if(nCompressSize == 0) {
				m_file.write.Write (m_szData, 0, m_szData.Length);
			} else {
				m_file.write.Write (m_szCompressData, 0, nCompressSize);
			}
		}
		
		m_file.End ();
		return true;
		
	}
	
	public bool Load(string strFileName)
	{
		bool bLoaded = m_file.Load(strFileName);
		if(true == bLoaded) {
			int nDecompressSize = m_file.read.ReadInt32();
			int nCompressSize = m_file.read.ReadInt32();
			
			if(nCompressSize == 0) {
				m_szData = m_file.read.ReadBytes (nDecompressSize);
			} else {
				m_szCompressData = m_file.read.ReadBytes (nCompressSize);
				m_szData = new byte[nDecompressSize];
				m_lzf.Decompress(m_szCompressData, m_szCompressData.Length, m_szData, m_szData.Length);
			}
		}
		
		m_file.End ();
		return bLoaded;
	}
	
	public static byte[] Save(byte[] szData)
	{
		Lzf.LZF lzf = new Lzf.LZF();
		byte[] szCompressData = new byte[szData.Length];
		int nCompressSize = lzf.Compress(szData, szData.Length, szCompressData, szCompressData.Length);
		
		// Example: 1000 input bytes that compress to 600 give a 608-byte array; if compression
		// returns 0 the array is 1008 bytes and holds the input copied raw.
		byte[] szSaveData = new byte[(nCompressSize == 0 ? szData.Length : nCompressSize) + sizeof(int) + sizeof(int)];
		byte[] szDecompress = BitConverter.GetBytes(szData.Length);
		byte[] szCompress = BitConverter.GetBytes(nCompressSize);
		
		Buffer.BlockCopy(szDecompress, 0, szSaveData, 0, sizeof(int));
		Buffer.BlockCopy(szCompress, 0, szSaveData, 4, sizeof(int));
		if(nCompressSize == 0) {
			Buffer.BlockCopy(szData, 0, szSaveData, sizeof(int) + sizeof(int), szData.Length);
		} else {
			Buffer.BlockCopy(szCompressData, 0, szSaveData, sizeof(int) + sizeof(int), nCompressSize);	
		}
		
		return szSaveData;
	}
	
	public static byte[] Load(byte[] szData)
	{
		Lzf.LZF lzf = new Lzf.LZF();
		// Reads back the header the static Save builds: original length at offset 0, compressed
		// length at offset 4, and the payload from offset 8.
		int nDecompressSize = BitConverter.ToInt32(szData, 0);
		int nCompressSize = BitConverter.ToInt32(szData, sizeof(int));
		
		byte[] szWorkData = new byte[nDecompressSize];

		if(nCompressSize == 0) {
			Buffer.BlockCopy (szData, 4+4, szWorkData, 0, nDecompressSize);
		} else {
			byte[] szCompressData = new byte[nCompressSize];
			Buffer.BlockCopy (szData, 4+4, szCompressData, 0, nCompressSize);
			lzf.Decompress(szCompressData, szCompressData.Length, szWorkData, szWorkData.Length);
		}
		
		return szWorkData;
	}
	
	byte[] m_szData;
	byte[] m_szCompressData;	
	GFile m_file = new GFile();
	LZF m_lzf = new LZF();	
}
