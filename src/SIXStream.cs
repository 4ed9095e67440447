/*
 * Builds and reads binary packets in a 4096-byte buffer. Writes start at offset 8, leaving an
 * 8-byte header that Build fills with the total size and a packet id, so Build must run after the
 * last write. Reading uses a separate cursor over whatever buffer SetBuffer installs. Multi-byte
 * values go through BitConverter, so their byte order is the machine's.
 */
using System;

public class SIXStream
{
    private byte[]	m_szBuffer = new byte[4096];
	private int		m_nReadPos = 0;					// 읽기 위치
	private int		m_nWritePos = 8;				// 쓰기 위치(0~3:datalen 4~7:packetID)

	public	byte[]	GetBuffer() {
		return m_szBuffer;
	}
	
	public	int		GetSize() {
		return m_nWritePos;
	}

	public	void	Build(int nID) {
		// The stored length is m_nWritePos, which includes the 8 header bytes: one 4-byte int of
		// payload gives 12.
		byte[] szDataLen = BitConverter.GetBytes(m_nWritePos);
		Buffer.BlockCopy(szDataLen, 0, m_szBuffer, 0, szDataLen.Length);
	
		byte[] szID = BitConverter.GetBytes(nID);
		Buffer.BlockCopy(szID, 0, m_szBuffer, 4, szID.Length);
	}

	public	void	SetBuffer(byte[] szBuffer) {
		m_szBuffer = szBuffer;
		// Only the read cursor is reset; the write position still refers to the previous buffer.
		m_nReadPos = 0;
	}

	public byte[]	Read(int nLen) {
		byte[] szBuffer = new byte[nLen];
		Buffer.BlockCopy(m_szBuffer, m_nReadPos, szBuffer, 0, nLen);
		m_nReadPos += nLen;
		return szBuffer;
	}

	public	void	Write(byte nData) {
		// The buffer never grows, so a write past its end throws.
		m_szBuffer[m_nWritePos] = nData;
		++m_nWritePos;
	}

	public	void	Write(char nData) {
		// Only the low 8 bits of the char are kept.
		m_szBuffer[m_nWritePos] = (byte)nData;
		++m_nWritePos;
	}

	public	void	Write(int nData) {
        byte[] szData = BitConverter.GetBytes(nData);
		Buffer.BlockCopy(szData, 0, m_szBuffer, m_nWritePos, szData.Length);
		m_nWritePos += szData.Length;
	}

	public	void	Write(uint nData) {
        byte[] szData = BitConverter.GetBytes(nData);
		Buffer.BlockCopy(szData, 0, m_szBuffer, m_nWritePos, szData.Length);
		m_nWritePos += szData.Length;
	}

    public void Write(float fData) {
        byte[] szData = BitConverter.GetBytes(fData);
        Buffer.BlockCopy(szData, 0, m_szBuffer, m_nWritePos, szData.Length);
        m_nWritePos += szData.Length;
    }

	public void Write(bool bData) {
		// BitConverter encodes a bool as one byte.
		byte[] szData = BitConverter.GetBytes(bData);
		Buffer.BlockCopy(szData, 0, m_szBuffer, m_nWritePos, szData.Length);
		m_nWritePos += szData.Length;
	}

    /// <summary>
    /// Writes str as a fixed-size field of nSize bytes: "ab" with nSize 8 gives two bytes then six
    /// zeros. Encoding.Default depends on the platform, so the encoded bytes can differ between
    /// systems.
    /// </summary>
    public	void	Write(string str, int nSize) {
        // 남은 사이즈 구하기
        int nLeft = nSize - System.Text.Encoding.Default.GetByteCount(str);

        // 스트링 쓰기
        byte[] szString = System.Text.Encoding.Default.GetBytes(str);
        // Copies every encoded byte, so the field stays aligned whatever the bytes per character.
        Buffer.BlockCopy(szString, 0, m_szBuffer, m_nWritePos, szString.Length);
        m_nWritePos += szString.Length;

        // 남은 만큼 null 넣기
        WriteLen(nLeft);
    }

    public void Write(byte[] szBuffer, int nLen) {
        // Pads the copied bytes with zeros up to nLen.
        int nLeft = nLen - szBuffer.Length;

        Buffer.BlockCopy(szBuffer, 0, m_szBuffer, m_nWritePos, szBuffer.Length);
        m_nWritePos += szBuffer.Length;

        // 남은 만큼 null 넣기
        WriteLen(nLeft);
    }

	public	void	WriteLen(int nLen) {
		for(int i = 0; i < nLen; ++i)
			m_szBuffer[m_nWritePos + i] = 0;

		m_nWritePos += nLen;
	}

	public void	WriteWCHAR(string str, int nLen) {
        // ANSI에서 UNICODE로 변환
        byte[] szAnsi = System.Text.Encoding.Default.GetBytes(str);
        // Re-encodes to UTF-16 little-endian, two bytes per character, so the field is nLen*2
        // bytes: "ab" with nLen 4 gives 4 bytes then 4 zeros.
        byte[] szUnicode = System.Text.Encoding.Convert(System.Text.Encoding.Default, System.Text.Encoding.Unicode, szAnsi);

        Write(szUnicode, nLen * 2);
    }



}
