/*
 * Keeps a ulong XORed with a random key, re-keying on every read and returning the unmasked value.
 * The key comes from a random int; a negative one sign-extends, setting all upper 32 bits.
 */
using System;
using UnityEngine;

public class SIXValueCrypt64
{
	// 변수
	private ulong	m_nXORKey;
	private ulong	m_nValue	= 0;

	// 생성자
	public SIXValueCrypt64() {  }
	public SIXValueCrypt64(ulong nValue) {
		if(0 != nValue) {
			value = nValue;
		}
	}

	// 프로퍼티
	public ulong	value {
		get {
			ulong nRet = (m_nValue ^ m_nXORKey);
			m_nXORKey = (ulong)UnityEngine.Random.Range(int.MinValue, int.MaxValue);
			m_nValue = (nRet ^ m_nXORKey);
			return nRet;
		}
		set {
			m_nXORKey = (ulong)UnityEngine.Random.Range(int.MinValue, int.MaxValue);
			m_nValue = (value ^ m_nXORKey);
		}
	}
}
