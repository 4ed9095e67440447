/*
 * Holds a string in memory as UTF-8 bytes XORed with a one-byte random key. Each read unmasks the
 * bytes, decodes them, then picks a new key and masks them again, so the stored bytes change on
 * every access. Null or empty input stores nothing and reads back as an empty string.
 */
using System;
using System.Text;
using UnityEngine;

public class SIXStringCrypt
{
	// 변수
	private byte		m_nXORKey;
	private byte[]		m_szValue;

	// 생성자
	public SIXStringCrypt() {  }
	public SIXStringCrypt(string strValue) {
		if(false == string.IsNullOrEmpty(strValue)) {
			value = strValue;
		}
	}

	// 프로퍼티
	public string	value {
		get {
            string strRet = string.Empty;
			if(null != m_szValue) {
				// 디코딩
				for(int i = 0; i < m_szValue.Length; ++i)
					m_szValue[i] = (byte)(m_szValue[i] ^ m_nXORKey);

				// 복호화
				strRet = Encoding.UTF8.GetString(m_szValue);

				// 암호화
				m_nXORKey = (byte)UnityEngine.Random.Range(0, 255);
				for(int i = 0; i < m_szValue.Length; ++i)
					m_szValue[i] = (byte)(m_szValue[i] ^ m_nXORKey);
			}
			return strRet;
		}
		set {
			if(false == string.IsNullOrEmpty(value)) {
				// 변환
				m_szValue = Encoding.UTF8.GetBytes(value);

                // 암호화
                if (null != m_szValue)
                {
                    m_nXORKey = (byte)UnityEngine.Random.Range(0, 255);
                    for (int i = 0; i < m_szValue.Length; ++i)
                        m_szValue[i] = (byte)(m_szValue[i] ^ m_nXORKey);
                }
			}
			else {
				m_szValue = null;
			}
		}
	}
}
