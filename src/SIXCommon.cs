using System;

/// <summary>
/// @file SIXCommon.cs
/// @brief 공통 사용 모듈 클래스
/// @data 2013.03.15
/// </summary>
public class SIXCommon {
	/// <summary> 자식 레이어에 패런트 레이어 설정 </summary>
	/// <param name="trans"> 부모 Transform</param>
	/// <param name="name"> 자식에 설정하려는 레이아 명</param>
	public static void ChangeLayersRecursively(UnityEngine.Transform trans, string name) {
		// name must be a defined layer; NameToLayer returns -1 for unknown names. Every descendant
		// gets the same layer.
		trans.gameObject.layer = UnityEngine.LayerMask.NameToLayer(name);
		foreach (UnityEngine.Transform child in trans) {
			ChangeLayersRecursively(child, name);
		}
	}

	/// <summary> GameObject 해제 </summary>
	/// <param name="obj"> 해제 할  GameObject</param>
	public static void ReleaseObject(ref UnityEngine.GameObject obj) {
		if ( null != obj ) {
			// DestroyImmediate removes the object at once. Clearing the ref makes repeated calls
			// do nothing.
			UnityEngine.Object.DestroyImmediate(obj) ;
			obj = null ;
		}
	}
	
	/// <summary> GameObject Array 전체 삭제 </summary>
	public static void ReleaseObjects(ref UnityEngine.GameObject[] objs) {
		if ( null == objs )
			return ;
		for ( int iIndex=0 ; iIndex < objs.Length ; iIndex++ ) {
			// Each slot is set to null and the array keeps its length.
			ReleaseObject(ref objs[iIndex]) ;
		}
	}

	/// <summary> 자식 객체의 서브 까지 Alpha 값 수정 </summary>
	/// <param name="obj"> 수정 할 부모 객체 </param>
	/// <param name="fAlpha"> 수정 할 Alpha 값 </param>
	public static void SetAlpha(UnityEngine.GameObject obj, float fAlpha) {
		if ( null == obj )
			return ;
		if ( null != obj.renderer && null != obj.renderer.material ) {
			// Reading renderer.material gives this renderer its own material instance, so other
			// objects sharing the material keep their alpha.
			UnityEngine.Color color = obj.renderer.material.color ;
			color.a = fAlpha ;
			obj.renderer.material.color = color ;
		}
		for ( int iIndex=0 ; iIndex < obj.transform.childCount ; iIndex++ ) {
			UnityEngine.Transform child = obj.transform.GetChild(iIndex) ;
			if ( null != child )
				SetAlpha(child.gameObject, fAlpha) ;
		}
	}

	/// <summary> 자식 객체의 서브 까지 Alpha 값 수정 </summary>
	/// <param name="objs"> 수정 할 부모 객체 </param>
	/// <param name="fAlpha"> 수정 할 Alpha 값 </param>
	public static void SetAlphas(ref UnityEngine.GameObject[] objs, float fAlpha) {
		if ( null == objs )
			return ;
		for ( int iIndex=0 ; iIndex < objs.Length ; iIndex++ ) {
			SetAlpha(objs[iIndex], fAlpha);
		}
	}

	/// <summary> 객체를 활성화 여부를 설정 한다 </summary>
	/// <param name="mono"> 활성화 여부를 변경할 객체 </param>
	/// <param name="IsEnable"> 활성화 여부 </param>
	/// <param name="IsChild"> 차일드가 있으면 차일드까지 체크 </param>
	public static void EnableObject(UnityEngine.MonoBehaviour mono, bool IsEnable, bool IsChild) {
		// Both the component and its GameObject are switched.
		mono.enabled = IsEnable ;
		mono.gameObject.SetActive(IsEnable);
		if ( IsChild) {
			for ( int iIndex = 0 ; iIndex < mono.gameObject.transform.childCount ; iIndex++ ) {
				UnityEngine.Transform       trans  = mono.gameObject.transform.GetChild(iIndex) ;
				if ( null != trans ) {
					// Recursion follows only children that have a MonoBehaviour. A child without
					// one is skipped along with its whole subtree.
					UnityEngine.MonoBehaviour child    = trans.GetComponent<UnityEngine.MonoBehaviour>();
					if ( null != child )
						EnableObject(child, IsEnable, IsChild);
				}				
			}
		}
	}

	/// <summary> 객체를 활성화 여부를 설정 한다 </summary>
	/// <param name="obj"> 활성화 여부를 변경할 객체 </param>
	/// <param name="IsEnable"> 활성화 여부 </param>
	/// <param name="IsChild"> 차일드가 있으면 차일드까지 체크 </param>
	public static void EnableObject(UnityEngine.GameObject obj, bool IsEnable, bool IsChild) {
		// Deactivating the parent already hides its children; IsChild also sets each child's own
		// active flag.
		obj.SetActive(IsEnable);
		if ( IsChild) {
			for ( int iIndex = 0 ; iIndex < obj.transform.childCount ; iIndex++ ) {
				UnityEngine.Transform child  = obj.transform.GetChild(iIndex) ;
				if ( null != child )
					EnableObject(child.gameObject, IsEnable, IsChild);
			}
		}
	}

	/// <summary> Try the parser int.</summary>
	/// <returns>on success, the int</returns>
	/// <param name="value">Value.</param>
	public static int TryToParserInt(string value) {
		int     _res      = 0 ;
		bool    _Success  = int.TryParse(value, out _res) ;
		// 0 comes back both for "0" and for null, empty, malformed or out-of-range text.
		return ( _Success ) ? _res : 0 ;
	}

	/// <summary> Try the parser u int64.</summary>
	/// <returns>on success, the int64</returns>
	/// <param name="value">Value.</param>
	public static ulong TryToParserUInt64(string value) {
		ulong  _Res      = 0 ;
		bool   _Success  = ulong.TryParse(value, out _Res) ;
		return ( _Success ) ? _Res : 0 ;
	}


	/// <summary> Try the parser float.</summary>
	/// <returns>on success, the float</returns>
	/// <param name="value">Value.</param>
	public static float TryToParserFloat(string value) {
		float  _Res      = 0.0f ;
		// Parsing uses the current culture, so the decimal separator follows the device settings.
		// Failure returns 0.
		bool   _Success  = float.TryParse(value, out _Res) ;
		return ( _Success ) ? _Res : 0.0f ;
	}

	/// <summary> Try the parser date.</summary>
	/// <returns>The parser date.</returns>
	/// <param name="value">Value.</param>
	public static System.DateTime TryToParserDate(string value) {
		// DateTime(0) is DateTime.MinValue and is returned when the text is not a date. Only
		// FormatException is caught.
		System.DateTime _Res = new System.DateTime(0) ;
		try
		{
			_Res = Convert.ToDateTime(value);
		}
		catch (FormatException e)
		{
			UnityEngine.Debug.Log("TryToParserDate error=" + e) ; 
		}
		return _Res ;
	}
}
