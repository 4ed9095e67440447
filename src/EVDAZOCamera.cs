/// <summary>
/// @file EVDAZOCamera.cs
/// @brief 2D 카메라
/// @data 2013.12.31
/// </summary>
[UnityEngine.AddComponentMenu("SIX/2D/Camera")]
public class EVDAZOCamera : UnityEngine.MonoBehaviour {
	/// <summary>
	/// Zoom and pan are stored as targets (m_fZoom, m_vMove) and eased toward in LateUpdate. Every
	/// request is clamped so the view stays inside the box collider's rectangle.
	/// </summary>
	private UnityEngine.BoxCollider2D m_boxCollider = null;
	private UnityEngine.Transform     m_tmCach      = null;
	private float m_fZoom    = 0.0f;
	private float m_fTarget  = 0.0f;
	private float m_fSrcZoom = 0.0f;
	private float m_fNowZoom = 0.0f; //!< 현재값
	
	public float         m_fInitOrthSize = 240.0f; //!< 초기 크기
	public float         m_fDefault = 240.0f;
	public float         m_fMinZoom = 120.0f;
	public float         m_fMaxZoom = 480.0f;
	public float         m_fSpeed   = 100.0f;

	private UnityEngine.Vector3 m_vMove     = UnityEngine.Vector3.zero;
	private UnityEngine.Vector3 m_vCenter   = UnityEngine.Vector3.zero;
	private UnityEngine.Vector3 m_vTarget   = UnityEngine.Vector3.zero;
	private UnityEngine.Vector3 m_vPosZoom   = UnityEngine.Vector3.zero;

	private UnityEngine.Vector2 m_ptScreenHalf = UnityEngine.Vector2.zero;
	private UnityEngine.Vector4 m_vColliderRect = UnityEngine.Vector4.zero; //!< (MinX, MaxY, MaxX, MinY)
	private bool                m_IsUseMouseInput = false;

	private static UnityEngine.Camera m_current = null;
	public static UnityEngine.Camera current {
		get { return m_current; }
		// value must not be null. The previous camera's GameObject is deactivated first, so only
		// one camera stays active.
		set {
			if (null != m_current)
				m_current.gameObject.SetActive(false);
			m_current = value ;
			m_current.gameObject.SetActive(true);
		}
	}
	public UnityEngine.Transform cachedTransform {
		get {
			if (null == m_tmCach)
				m_tmCach = transform;
			return m_tmCach;
		}
	}

	public UnityEngine.BoxCollider2D boxCollider {
		set {
			m_boxCollider    = value ;
			// Example: collider center (0,0) and size (800,600) give a rect of (-400, 300, 400,
			// -300).
			float fHalfWidth = m_boxCollider.size.x / 2.0f ;
			float fHalfHeihg = m_boxCollider.size.y / 2.0f ;
			m_vColliderRect.x = m_boxCollider.center.x - fHalfWidth ;
			m_vColliderRect.y = m_boxCollider.center.y + fHalfHeihg ;
			m_vColliderRect.z = m_boxCollider.center.x + fHalfWidth ;
			m_vColliderRect.w = m_boxCollider.center.y - fHalfHeihg ;
		}
	}

	private void Awake() {
		m_current = camera ;
		// The screen half size is read once here and reused by every bounds check.
		m_ptScreenHalf.x = UnityEngine.Screen.width  / 2.0f ;
		m_ptScreenHalf.y = UnityEngine.Screen.height / 2.0f ;
		// Mouse platforms re-anchor an anchored Zoom after 5 units of pointer travel, touch
		// platforms after 20.
		m_IsUseMouseInput = UnityEngine.Application.platform != UnityEngine.RuntimePlatform.Android && UnityEngine.Application.platform != UnityEngine.RuntimePlatform.IPhonePlayer ;
	}

	private void Start() {
	}

	private void LateUpdate() {
		// Only the camera held in current animates.
		if ( m_current != camera )
			return ;

		if ( UnityEngine.Mathf.Abs(m_fZoom - camera.orthographicSize) > 0.00001f) {
			// Within one unit of the target the size snaps to it, so the easing never crawls.
			if ( UnityEngine.Mathf.Abs(m_fZoom - camera.orthographicSize) < 1.0f)
				m_fNowZoom = m_fZoom ; 
			else {
				// Each frame covers a tenth of the remaining gap, scaled by time and speed. A gap
				// of 100 at 0.016 s and speed 100 gives 16. The step is clamped below so it never
				// overshoots.
				float     fDelZoom = ((m_fZoom - camera.orthographicSize) / 10.0f) * UnityEngine.Time.smoothDeltaTime * m_fSpeed;
				if ( UnityEngine.Mathf.Abs(m_fZoom - camera.orthographicSize) < UnityEngine.Mathf.Abs(fDelZoom) )
					fDelZoom = (m_fZoom - camera.orthographicSize) ;
				m_fNowZoom += fDelZoom ;
			}
			camera.orthographicSize = m_fNowZoom ;
		}
		
		if ( 0.0001f < m_vMove.magnitude ) {
			UnityEngine.Vector3 vDelMove = (m_vMove / 10.0f) * UnityEngine.Time.smoothDeltaTime * m_fSpeed ;
			UnityEngine.Vector3 vPos     = cachedTransform.position ;

			// The whole remainder is taken when the step would overshoot or falls under 0.1, so
			// m_vMove ends at exactly zero.
			if (vDelMove.magnitude > m_vMove.magnitude || 0.1f > vDelMove.magnitude)
				vDelMove = m_vMove ;
			else {
				// Ceil rounds each axis toward positive infinity: 3.2 becomes 4 and -3.2 becomes
				// -3.
				vDelMove.x = UnityEngine.Mathf.Ceil(vDelMove.x) ;
				vDelMove.y = UnityEngine.Mathf.Ceil(vDelMove.y) ;
				if ( 0.1f > vDelMove.magnitude )
					vDelMove = m_vMove ;
			}
			m_vMove -= vDelMove ;

			cachedTransform.position = vPos + vDelMove ;
		}
	}
	
	/// <summary> 값 초기화 </summary>
	/// <param name="fOrthoSize"> 최초 초기 Size 값 </param>
	/// <param name="fMinRate"> 최소 % </param>
	/// <param name="fMaxRate"> 최대 % </param>
	public void Init( float fOrthoSize, float fMinRate, float fMaxRate ) {
		m_fInitOrthSize = fOrthoSize ;
		m_fDefault   = fOrthoSize ;
		// The limits are rates of the base size: 240 with 0.5 and 2 gives a range of 120 to 480.
		m_fMinZoom   = fOrthoSize * fMinRate ;
		m_fMaxZoom   = fOrthoSize * fMaxRate ;
		SetZoom(fOrthoSize);
	}

	/// <summary> Zoom이 가능한 최대값을 변경 한다</summary>
	/// <param name="fMaxZoom">변경 할려는 최대값</param>
	/// <param name="IsAnimate">애니메이션을 활용할지 여부</param>
	public void SetMaxZoom( float fMaxZoom, bool IsAnimate = false ) {
		m_fMaxZoom = fMaxZoom ;
		if ( IsAnimate )
			Zoom(fMaxZoom - m_fZoom) ;
		else
			SetZoom(fMaxZoom);
	}

	/// <summary> 설정값으로 Zoom 설정 (즉각 반영 됨) </summary>
	/// <param name="fZoom"> Orthgraphic Zoom 값 </param>
	public void SetZoom( float fZoom ) {
		// Not clamped. All three values are set so LateUpdate sees no gap to animate.
		camera.orthographicSize = m_fZoom = m_fNowZoom = fZoom ;
	}

	public void SetZoom( UnityEngine.Vector3 vCenter, float fZoom ) {
		m_fZoom = fZoom ;
		if ( m_fMaxZoom < m_fZoom )
			m_fZoom = m_fMaxZoom ;
		if ( m_fMinZoom > m_fZoom )
			m_fZoom = m_fMinZoom ;
		
		UnityEngine.Vector3 vDiff = (vCenter - cachedTransform.position) ;
		m_vMove.x += vDiff.x ;
		m_vMove.y += vDiff.y ;

		// Bounds are checked at the clamped target size, so the pan fits the final framing.
		_CheckMove(m_fZoom);
	}
	
	/// <summary> 천천히 Zoom (fDelta > 0 Zoom In, fDelta < 0 Zoom Out) </summary>
	/// <param name="fDelta"> 추가할 Zoom 값 </param>
	public void Zoom(float fDelta) {
		m_fZoom += fDelta ;
		if ( m_fMaxZoom < m_fZoom )
			m_fZoom = m_fMaxZoom ;
		if ( m_fMinZoom > m_fZoom )
			m_fZoom = m_fMinZoom ;
		
		_CheckMove(m_fZoom);
	}
	
	/// <summary> 천천히 Zoom (fDelta > 0 Zoom In, fDelta < 0 Zoom Out) </summary>
	/// <param name="vCenter"> 기준 좌표 </param>
	/// <param name="fDelta"> 추가할 Zoom 값 (양수 : In, 음수 : Out) </param>
	public void Zoom( UnityEngine.Vector3 vCenter, float fDelta, bool IsScreenPos ) {
		// The anchor and the zoom limit in the direction of fDelta are kept while the input point
		// stays within the step distance of the last one. A continuous wheel or pinch therefore
		// reuses them.
		float   fTarget   = (fDelta > 0.00001f) ? m_fMaxZoom : m_fMinZoom ;
		float   fStepLen  = (m_IsUseMouseInput) ? 5.0f : 20.0f ;
		
		UnityEngine.Vector3 vPos = cachedTransform.position + m_vMove ;
		if ( fStepLen < (m_vCenter - vCenter).magnitude ) {
			m_fTarget  = fTarget ;
			m_vCenter  = vCenter ;
			m_vTarget  = (IsScreenPos) ? QUADELORSceneInput.GetScreen2WorldPos(camera, vCenter) : vCenter ;
			// The camera's depth is kept, so only x and y pan.
			m_vTarget.z= vPos.z ;
			m_vPosZoom = vPos ;
			m_fSrcZoom = m_fZoom ;
		}
		m_fZoom   += fDelta ;
		
		// Zoom Min Max 체크
		m_fZoom = UnityEngine.Mathf.Min(m_fMaxZoom, m_fZoom);
		m_fZoom = UnityEngine.Mathf.Max(m_fMinZoom, m_fZoom);
		
		float     diff = m_fTarget - m_fSrcZoom ;
		if ( 0.00001f < UnityEngine.Mathf.Abs(diff) ) {
			// Progress from the source zoom toward the limit drives the pan toward the anchor.
			// Source 240, limit 480 and zoom 360 give a Ratio of 0.5, halfway from the start
			// position to the anchor.
			float  Ratio = 1.0f - (m_fTarget - m_fZoom) / diff ;
			if ( 0.00001f < Ratio ) {
				UnityEngine.Vector3   vDiff = (m_vTarget - m_vPosZoom) ;
				UnityEngine.Vector3   vNewP = (m_vPosZoom + ( vDiff * Ratio)) ;
				m_vMove.x += (vNewP.x - vPos.x) ;
				m_vMove.y += (vNewP.y - vPos.y) ;
			}
		}		
		_CheckMove(m_fZoom);
	}
	
	/// <summary> 카메라를 이동시킨다 </summary>
	/// <param name="ptMove"> 이동 할 값 </param>
	public void Move( UnityEngine.Vector2 ptMove ) {
		m_vMove.x += ptMove.x ;
		m_vMove.y += ptMove.y ;
		m_vMove.z  = 0.0f ;
		
		// Clearing the center makes the next anchored Zoom pick a new anchor, unless its point
		// lies within step distance of the origin.
		m_vCenter.x = 0.0f ;
		m_vCenter.y = 0.0f ;
		m_vCenter.z = 0.0f ;
		
		_CheckMove(m_fZoom);
	}
	public void Move( UnityEngine.Vector3 vMove ) {
		m_vMove.x += vMove.x ;
		m_vMove.y += vMove.y ;
		m_vMove.z  = 0.0f ;
		
		m_vCenter.x = 0.0f ;
		m_vCenter.y = 0.0f ;
		m_vCenter.z = 0.0f ;
		
		_CheckMove(m_fZoom);
	}

	public void MovePos( UnityEngine.Vector3 vPos ) {
		// Replaces any pending move, so the camera ends at vPos.
		m_vMove.x += vPos.x - (cachedTransform.position.x + m_vMove.x);
		m_vMove.y += vPos.y - (cachedTransform.position.y + m_vMove.y);
		m_vMove.z  = 0.0f ;
		
		m_vCenter.x = 0.0f ;
		m_vCenter.y = 0.0f ;
		m_vCenter.z = 0.0f ;
		
		_CheckMove(m_fZoom);
	}

	/// <summary> 설정한 값으로 카메라 Translate를 설정한다 </summary>
	/// <param name="vPos"> 설정할 Position 값 </param>
	public void SetMove( UnityEngine.Vector3 vPos ) {
		// The position is set first because the bounds check is relative to the current position.
		// The correction is then applied at once.
		vPos.z = cachedTransform.position.z ;
		cachedTransform .position = vPos ;
		m_vMove = UnityEngine.Vector3.zero ;

		_CheckMove(m_fZoom);
		cachedTransform .position += m_vMove ;

		m_vMove.x = 0.0f ;
		m_vMove.y = 0.0f ;
		m_vMove.z = 0.0f ;
	}

	/// <summary> 설정한 값에 따라 카메라 Translate를 이동한다 </summary>
	public void SetMove() {
		if ( IsMoving() ) {
			cachedTransform .position += m_vMove ;
			m_vMove.x = 0.0f ;
			m_vMove.y = 0.0f ;
			m_vMove.z = 0.0f ;
			
			m_vCenter.x = 0.0f ;
			m_vCenter.y = 0.0f ;
			m_vCenter.z = 0.0f ;
		}
	}
	
	/// <summary> 이동 정보 초기화 </summary>
	public void ResetMoving() {
		if ( IsMoving() ) {
			// While a zoom is animating, the pending pan is kept because it belongs to the
			// anchored zoom.
			if ( !IsZoom() ) {
				m_vMove.x = 0.0f ;
				m_vMove.y = 0.0f ;
				m_vMove.z = 0.0f ;
			}
			m_vCenter.x = 0.0f ;
			m_vCenter.y = 0.0f ;
			m_vCenter.z = 0.0f ;	
		}
	}

	/// <summary> Zoom or Move Animate </summary>
	/// <returns> 해당 작업이 진해되고 있는지, false면 진행 중이지 않음</returns>
	public bool IsAnimate() {
		return ( 0 < m_vMove.magnitude || 0.0001f < UnityEngine.Mathf.Abs(m_fNowZoom - m_fZoom) ) ;
	}

	/// <summary> Zoom을 하고 있는지 확인 </summary>
	/// <returns> 해당 작업이 진해되고 있는지, false면 진행 중이지 않음</returns>
	public bool IsZoom() {
		return ( 0.0001f < UnityEngine.Mathf.Abs(m_fNowZoom - m_fZoom) ) ;
	}

	/// <summary> 이동을 하고 있는지 확인 </summary>
	/// <returns> 해당 작업이 진해되고 있는지, false면 진행 중이지 않음</returns>
 	public bool IsMoving() {
		return ( 0.0001f < m_vMove.magnitude ) ;
	}

	/// <summary> Ortho Size 초기값 확인 </summary>
	public float GetOrthSize() {
		return m_fInitOrthSize ;
	}
	
	/// <summary> 카메라 영역체크 </summary>
	public UnityEngine.Vector3 GetCheckMove( UnityEngine.Vector3 vMove ) {
		return GetCheckMove(m_fZoom, vMove) ;
	}
	public UnityEngine.Vector3 GetCheckMove( float fOrthSize, UnityEngine.Vector3 vMove ) {
		// Without a collider, vMove passes through unchanged.
		if ( null != m_boxCollider ) {
			UnityEngine.Vector3 vPos       = cachedTransform.position + vMove ;
			// World units per pixel; half the view height equals fOrthSize. On 1280x720 with size
			// 240 the ratio is 0.667, giving half extents of 426.7 by 240.
			float               fZoomRatio = fOrthSize / (UnityEngine.Screen.height / 2.0f) ;
			float               fHalfWidth = m_ptScreenHalf.x * fZoomRatio ;
			float               fHalfHight = m_ptScreenHalf.y * fZoomRatio ;
			if ( m_vColliderRect.x > (vPos.x - fHalfWidth) )
				vMove.x += (m_vColliderRect.x - (vPos.x - fHalfWidth)) ;
			if ( m_vColliderRect.z < (vPos.x + fHalfWidth) )
				vMove.x -= ((vPos.x + fHalfWidth) - m_vColliderRect.z);
			if ( m_vColliderRect.y < (vPos.y + fHalfHight) )
				vMove.y -= ((vPos.y + fHalfHight) - m_vColliderRect.y);
			if ( m_vColliderRect.w > (vPos.y - fHalfHight) )
				vMove.y += ((m_vColliderRect.w) - (vPos.y - fHalfHight));
		}
		return vMove ;
	}

	private void _CheckMove( float fOrthSize ) {
		m_vMove = GetCheckMove(fOrthSize, m_vMove);
	}
}
