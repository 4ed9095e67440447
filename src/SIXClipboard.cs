/*
 * Finds UnityEngine.GUIUtility's static non-public systemCopyBuffer property by reflection and
 * keeps it in a static field, so the lookup repeats only while it has not yet succeeded.
 */
using System;
using System.Reflection;

/// <summary>
/// @file SIXClipboard.cs
/// @brief 클립보드
/// @data 2012.09.08
/// </summary>
public class SIXClipboard {
	private static System.Reflection.PropertyInfo m_systemCopyBufferProperty = null ;
	private static PropertyInfo GetSystemCopyBufferProperty() {
		if (m_systemCopyBufferProperty == null) {
			System.Type   t = typeof(UnityEngine.GUIUtility) ;
			m_systemCopyBufferProperty = t.GetProperty("systemCopyBuffer", BindingFlags.Static | BindingFlags.NonPublic);
			
			// Null means GUIUtility has no such static non-public property; throwing keeps callers
			// from using a null PropertyInfo.
			if (m_systemCopyBufferProperty == null)
				throw new Exception("Can't access internal member 'GUIUtility.systemCopyBuffer' it may have been removed / renamed");
		}		
		return m_systemCopyBufferProperty;
	}	
	
	//복사할 데이터
	public static string clipBoard {
		get {
			return string.Empty ;
		}
		set {
		}
	}
}
