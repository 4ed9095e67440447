using System;
using UnityEngine;

/// <summary>
/// Keeps an int XOR-scrambled; the stored array is twice the int size, real bytes at even indices
/// and random filler at odd ones.
/// </summary>
public class SIXValueCrypt
{
	// 변수
	private byte	m_nXORKey;
	private byte[]	m_szValue;

	// 생성자
	public SIXValueCrypt() {  }
	/// <summary>
	/// Zero is not stored; the null array already reads back as 0.
	/// </summary>
	public SIXValueCrypt(int nValue) {
		if(0 != nValue) {
			value = nValue;
		}
	}

	// 프로퍼티
	public int	value {
		get {
			// 값이 없으니 디폴트 밸류
			if(null == m_szValue) {
				return 0;
			}

			// XOR로 복원
			byte[] szTmp = new byte[m_szValue.Length / 2];
			for(int i = 0; i < szTmp.Length; ++i) {
				szTmp[i] = (byte)(m_szValue[i * 2] ^ m_nXORKey);
			}
			
			// 변환
			return value = BitConverter.ToInt32(szTmp, 0);
		}
		set {
			// 데이터 변환
			byte[] szTmp = BitConverter.GetBytes(value);
			
			// 데이터 XOR로 감추기
			m_nXORKey = (byte)UnityEngine.Random.Range(0, 255);
			m_szValue = new byte[szTmp.Length * 2];
			for(int i = 0; i < szTmp.Length; ++i) {
				m_szValue[i * 2] = (byte)(szTmp[i] ^ m_nXORKey);
			}

			// 현재 인덱스에만 랜덤 집어넣기
			for(int i = 0; i < szTmp.Length; ++i) {
				m_szValue[1 + (i * 2)] = (byte)UnityEngine.Random.Range(0, 255);
			}
		}
	}
}
