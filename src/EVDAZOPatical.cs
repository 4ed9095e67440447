using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("SIX/Patical/Patical")]
public class EVDAZOPatical : MonoBehaviour
{
	public int				m_nInitCreateMin;				//시작지점 생성 개수 Min
	public int				m_nInitCreateMax;				//시작지점 생성 개수 Max
	public int				m_nCreateCountMin;				//생성 개수 Min
	public int				m_nCreateCountMax;				//생성 개수 Max
	public float			m_fStartDelayMin;				//시작 후 딜레이 Min
	public float			m_fStartDelayMax;				//시작 후 딜레이 Max
	public float			m_fLifeTime;					//개체 수명
	public float			m_fCreateTime;					//생성 시간
	public float			m_fCreateDistance;				//생성 거리
	public float			m_fDurationTime;				//지속 시간
	public bool				m_IsParent;						//부모의 하위 항목인가?
	public bool				m_IsMoveRotate;					//생성 후 이동 방향 진행방향으로 회전 유무
	public bool				m_IsCreateFixedAngle;			//생성 시 고정 방향 여부 true = Random.Range 무시
	public Vector3			m_vInitPos;						//초기 위치
	public GameObject		m_goTarget;						//타겟
	public float			m_fTargetSpeed;					//타겟 방향 이동 속도
	public float			m_fTargetAccSpeed;				//타겟 방향 이동 가시속도
	public EVDAZOLayerImage.E_SHADER m_eShader;				//Shader

	//image Sprite
	public EVDAZOAtlas		m_atlas;						//Atlas
	public Vector2			m_ptOffset;						//offset
	public string[]			m_strSpriteName;				//Sprite
	public int				m_nSpriteCount;					//애니메이션 프레임 개수
	public float			m_fSpriteDelay;					//애니메이션 재생 간격
	private int				m_nDepth;						//Depth
	public bool				m_IsSpriteLoop;					//애니메이션 repeat
	public bool				m_IsSpriteReturn;				//왕복

	//Move
	public float			m_fMoveStartDelay;				//이동 시작 지연
	public float			m_fMoveSpeed;					//이동 속도
	public float			m_fMoveAccSpeed;				//이동 가시 속도
	public float			m_fDirAngleMin;					//이동 방향(각도)
	public float			m_fDirAngleMax;					//이동 방향(각도)
	public Vector2			m_ptInitPosMin;					//초기 위치
	public Vector2			m_ptInitPosMax;					//초기 위치
	public float			m_fWeight;						//중력(0, -1, 0) * m_fWeight
	public float			m_fRadius;						//Inverse 시작 거리
	public bool				m_IsInverse;					//거꾸로 시작 여부

	//Rotate
	public float			m_fRotateStartDelay;			//회전 시작 지연
	public float			m_fRotateSpeed;					//회전 속도
	public float			m_fRotateAccSpeed;				//회전 -가시속도-

	//Scale
	public float			m_fScaleStartDelay;				//스케일 시작 지연
	public float			m_fScaleRepeatDelay;			//반복 간격
	public float			m_fScaleSpeed;					//스케일 조정 속도
	public float			m_fScaleAccSpeed;				//스케일 조정 가시 속도
	public float			m_fScaleReactivityDecRate;		//Reactivity 감소 비율
	public Vector2			m_ptInitScaleMin = Vector2.one;	//초기 크기
	public Vector2			m_ptInitScaleMax = Vector2.one;	//초기 크기
	public Vector2			m_ptTargetScale;				//목표 크기, 초기크기
	public Vector2			m_ptScaleReactivity;			//되돌아가는 크기의 양
	public bool				m_IsScale;						//Scale 적용여부
	public bool				m_IsScaleRepeat;				//Scale 반복
	public bool				m_IsScaleLoop;					//scale 반복이 forEver
	public bool				m_IsScaleXY;					//랜덤한 X, Y 되게 함
	public bool				m_IsReactivity;					//Scale 요요

	//Color
	public float			m_fColorStartDelay;				//Color 시작 지연
	public float			m_fColorRepeatDelay;			//반복 간격
	public float			m_fColorSpeed;					//Color 조정 속도
	public float			m_fColorAccSpeed;				//Color 조정 가시 속도
	public Color32			m_colorBegin = new Color32(255, 255, 255, 255);//초기 색
	public Color32			m_colorEnd = new Color32(255, 255, 255, 255);//목표 색
	public bool				m_IsColor;						//Color 적용여부
	public bool				m_IsColorRepeat;				//Color 반복
	public bool				m_IsColorLoop;					//Color 반복이 forEver

	//Alpha
	public float			m_fAlphaStartDelay;				//Alpha 시작 지연
	public float			m_fAlphaRepeatDelay;			//반복 간격
	public float			m_fAlphaSpeed;					//알파 조정 속도
	public float			m_fAlphaAccSpeed;				//알파 조정 가시 속도
	public int				m_nAlphaBegin = 255;				//초기 알파값
	public int				m_nAlphaEnd;					//목표 알파값
	public bool				m_IsAlpha;						//알파 적용여부
	public bool				m_IsAlphaRepeat;				//알파 반복
	public bool				m_IsAlphaLoop;					//Alpha 반복이 forEver

	//조건
	public EVDAZOPaticalGroup.OnFunc m_funcPlayCheck;		//Core에서 NULL 체크는 알아서.. 재생되고 있는지 반환

	Transform				m_tmCach;						//Cach Transform
	float					m_fTimeCreate;					//증감량 체크용(생성)
	float					m_fTime;						//시간 체크용(life end)
	Vector3					m_vOldPos = Vector3.zero;		//생성 거리 체크용 이전 위치
	float					m_fSpeed;						//타겟의 속도
	bool					m_IsEnd;						//파티클 재생이 완료되었음

	List<S_Item>			m_listItem = new List<S_Item>();//아이템 리스트

	/// <summary>
	/// Caches the Transform lookup. The component and its transform are reused for its whole life.
	/// </summary>
	public Transform	cachedTransform	{get{if(null == m_tmCach){m_tmCach = base.transform;}return m_tmCach;}}
	/// <summary>
	/// True when the emitter has reached its target, or when the component or the GameObject is
	/// inactive.
	/// </summary>
	public bool			isEnd			{get{if(m_IsEnd || false == this.enabled || false == this.gameObject.activeSelf ){ return true;}return false;}}
	public int			depth			{get{return m_nDepth;}set{ m_nDepth = value; }}

	//-------------------------------------------------------------------------------------------
	void Start()
	{
		
	}
	//-------------------------------------------------------------------------------------------
	void Update()
	{
		// QUADELORWidget.TIME_SCALE scales every timer, speed and delay here, so all of them speed up
		// or slow down together.
		float fDeltaTime = Time.deltaTime * QUADELORWidget.TIME_SCALE;

		//파티클 이동
		_Moving( fDeltaTime );
		//파티클 이동 생성
		_CreateItemMoving( );

		int nListCount = m_listItem.Count;
		while( 0 < nListCount )
		{
			// Iterates backwards so RemoveAt on the current index leaves the indices still to be
			// visited unchanged.
			S_Item stItem = m_listItem[ --nListCount ];

			//수명 적용
			if( false == _IsLifeTime(stItem, fDeltaTime ) )
			{
				GameObject.Destroy( stItem.image.gameObject );
				m_listItem.RemoveAt( nListCount );
				continue;
			}//if

			//시작딜레이가 있다면 스킵
			if( 0.0001f < stItem.fStartDelay )
			{
				// Clamping to the remaining delay means the counter reaches zero and does not go
				// negative. The frame that uses up the delay does no other work.
				float fStartDelay = Mathf.Min(stItem.fStartDelay, fDeltaTime);
				stItem.fStartDelay -= fStartDelay;
				continue ;
			}//if

			//Active
			if( false == stItem.image.gameObject.activeSelf )
			{
				stItem.image.gameObject.SetActive(true);
			}//if

			//스프라이트 애니메이션
			if( 0 < m_nSpriteCount )
			{
				stItem.fSpriteDelay -= fDeltaTime;
				if( 0.0f > stItem.fSpriteDelay )
				{
					// Carries the overshoot into the next interval. Example: delay 0.1, counter at
					// -0.02 gives 0.12, because subtracting a negative adds it.
					stItem.fSpriteDelay = m_fSpriteDelay - stItem.fSpriteDelay;

					//프레임 증감
					if( false == stItem.IsSpriteDir )
					{
						stItem.nSpriteSelFrame++;

						// Frames run 0..m_nSpriteCount inclusive: the frame index may equal
						// m_nSpriteCount, so sprites need names suffixed "_0" to "_N". Overshoot
						// is only detected once the index exceeds the count.
						if( m_nSpriteCount < stItem.nSpriteSelFrame )
						{
							//처음 프레임으로 돌아가기
							if( m_IsSpriteLoop )
							{
								//왕복
								if( m_IsSpriteReturn )
								{
									//프레임 역행
									stItem.nSpriteSelFrame = m_nSpriteCount - 1;
									//스프라이트 진행 방향 변경
									stItem.IsSpriteDir = !stItem.IsSpriteDir;
								}
								else
								{
									//처음으로
									stItem.nSpriteSelFrame = 0;
								}
							}
							else
							{
								//한번만 재생
								stItem.nSpriteSelFrame = m_nSpriteCount;
							}//if~else
						}//if
					}
					else
					{
						stItem.nSpriteSelFrame--;

						//왕복 하고 있는 상황
						if( 0 > stItem.nSpriteSelFrame )
						{
							if( m_IsSpriteLoop )
							{
								//왕복
								if( m_IsSpriteReturn )
								{
									// Bouncing off frame 0 goes on to frame 1, so frame 0 is not
									// shown twice in a row. With loop on and return off, the index
									// stays negative here.
									stItem.nSpriteSelFrame		= 1;
									//스프라이트 진행 방향 변경
									stItem.IsSpriteDir = !stItem.IsSpriteDir;
								}
							}
							else
							{
								//한번만 재생
								stItem.nSpriteSelFrame = 0;
							}//if~else
						}
					}

					//서렉스 변경
					_UpdateSpriteName(stItem);
				}
			}

			//파티클 이동
			_MovingItem(stItem, fDeltaTime );
			//파티클 회전
			_RotateItem(stItem, fDeltaTime );
			//파티클 크기
			_ScaleItem(stItem, fDeltaTime );
			//파티클 알파
			_AlphaItem(stItem, fDeltaTime );
			//파티클 색
			_ColorItem(stItem, fDeltaTime );

		}//while

		//파티클 생성-Time based
		_CreateItemTime( fDeltaTime );

		//리스트 카운트가 0
		if(0 == m_listItem.Count)
		{
			// Once no particles are left the component turns itself off, so Update stops running
			// and OnDisable runs. Re-enabling runs OnEnable again, which spawns the initial batch.
			base.enabled = false;		
		}
		
	}
	//-------------------------------------------------------------------------------------------
	void OnEnable(){
		m_vOldPos = cachedTransform.position;
		m_vInitPos = cachedTransform.localPosition;
		m_fTime = 0.0f;
		m_fTimeCreate = 0.0f;
		m_fSpeed = m_fTargetSpeed;

		//생성
		_CreateItem( cachedTransform.position, m_nInitCreateMin, m_nInitCreateMax );
	}
	//-------------------------------------------------------------------------------------------
	void OnDisable(){

		//생성된 항목 지우기
		int nListCount = m_listItem.Count;
		// Destroys every live particle, so disabling the emitter clears it immediately.
		while( 0 < nListCount )
		{
			S_Item stItem = m_listItem[ --nListCount ];

			if( null != stItem.image && null != stItem.image.gameObject )
			{
				GameObject.Destroy( stItem.image.gameObject );
			}//if
			m_listItem.RemoveAt( nListCount );
		}//while

		// Restores the local position recorded in OnEnable, undoing the movement toward the
		// target.
		cachedTransform.localPosition = m_vInitPos;
	}
	//-------------------------------------------------------------------------------------------
	private void _Moving( float fDeltaTime )
	{	
		// Cleared every frame and set only when the emitter has reached the target. Time-based
		// spawning stops while it is set.
		m_IsEnd = false;

		//타겟이 있는가?
		if( null != m_goTarget )
		{
			Vector3 vDestPos = m_goTarget.transform.position;
			Vector3 vDir = vDestPos - cachedTransform.position;
			float fMag = vDir.magnitude;

			//완료라고 볼 수 있는 거리
			if( 0.0001f > fMag )
			{
				m_IsEnd = true;
			}
			else
			{
				// Clamped to the remaining distance so the emitter never overshoots the target.
				// The speed grows by m_fTargetAccSpeed per frame, not per second, so acceleration
				// depends on frame rate.
				float fMovingMag = Mathf.Min(m_fSpeed * fDeltaTime, fMag);
				cachedTransform.position += vDir.normalized * fMovingMag;

				//속도 가감
				m_fSpeed += m_fTargetAccSpeed;
			}
		}
	}
	//-------------------------------------------------------------------------------------------
	private void _CreateItemMoving()
	{
		//이동 생성이 적용되었는가?
		if(0.0001f < m_fCreateDistance)
		{
			Vector3 vDistancePos = (cachedTransform.position - m_vOldPos);
			
			//--나누어 생성하기
			//--Time : 시간 체크는 한 프레임이 한계
			//--Speed : CreateDestance가 그만큼 늘어남
			
			float fMag = vDistancePos.magnitude;
			Vector3 vTempPos = m_vOldPos;
			
			Vector3 vDistanceDir = vDistancePos.normalized;
			
			// Spawns one batch per whole m_fCreateDistance travelled, starting at the previous
			// position. Any remainder carries over, because m_vOldPos is set to the next spawn
			// point. Example: distance 10 and movement 25 give batches at 0 and 10, and 5 carries
			// over to the next frame.
			while(m_fCreateDistance < fMag)
			{

				//생성
				_CreateItem( vTempPos, m_nCreateCountMin, m_nCreateCountMax);
				
				//마지막 위치
				fMag -= m_fCreateDistance;
				vTempPos += vDistanceDir * m_fCreateDistance;
			}

			//이전위치 갱신
			m_vOldPos = vTempPos;
		}
	}
	//-------------------------------------------------------------------------------------------
	private void _CreateItemTime( float fDeltaTime )
	{
		
		m_fTime += fDeltaTime;
		
		if(false == m_IsEnd)
		{
			//지속시간 체크-지정되어 있으면
			if(0.0f == m_fDurationTime || m_fDurationTime > m_fTime)
			{
				//지속시간 내라면 딜레이 적용
				//생성시간과 delay지연이 있다면 계산
				if(0.00001f < m_fCreateTime)
				{
					m_fTimeCreate += fDeltaTime;
					// A while loop, so a long frame spawns several batches. Example: create time
					// 0.1 and accumulated 0.35 give 3 batches with 0.05 left over.
					while(m_fCreateTime <= m_fTimeCreate)
					{
						//생성
						_CreateItem(cachedTransform.position, m_nCreateCountMin, m_nCreateCountMax);
						m_fTimeCreate -= m_fCreateTime;
					}
				}
				
			}
		}
	}
	//-------------------------------------------------------------------------------------------
	private bool _IsLifeTime( S_Item stItem, float fDeltaTime )
	{
		//Play조건
		if( null != m_funcPlayCheck )
		{
			// While the play check returns false, particles do not age, so they live until it
			// returns true.
			if( false == m_funcPlayCheck())
			{
				return true;
			}//if
		}//if
		
		stItem.fTime += fDeltaTime;
		if(m_fLifeTime <= stItem.fTime)
		{
			return false;
		}
		return true;
	}
	//-------------------------------------------------------------------------------------------
	private void _MovingItem( S_Item stItem, float fDeltaTime )
	{
		//이동 지연시간이 지나지 않았다면 리턴
		if( 0.0001f < stItem.fMoveDelay )
		{
			float fMoveDelay = Mathf.Min(stItem.fMoveDelay, fDeltaTime);
			stItem.fMoveDelay -= fMoveDelay;
			return ;
		}

		// Gravity bends the unit direction downward. Its length is renormalised only when it goes
		// past 1, so the effective speed can drop below fMoveSpeed.
		Vector3 vWeight = new Vector3(0.0f, -1.0f, 0.0f) * m_fWeight * fDeltaTime;
		stItem.vMoveDir += vWeight;
		//중력 축적시 최대 값이 넘으면 normalize(magnitude체크 때문에 약간 비용 늘어남)
		if(1.0f < stItem.vMoveDir.magnitude)
		{
			stItem.vMoveDir.Normalize();
		}
		
				
		stItem.image.cachedTransform.localPosition += stItem.vMoveDir * stItem.fMoveSpeed * fDeltaTime;
		
		// Acceleration is stored per 60 fps frame. Dividing by 1/60 s turns it into a rate per
		// second.
		stItem.fMoveSpeed += m_fMoveAccSpeed * fDeltaTime / 0.0166667f;
		
		//이동 방향으로 회전
		if( m_IsMoveRotate )
		{
			// Atan2 gives the angle from +X. Subtracting 90 makes the sprite's up axis point along
			// the direction of travel.
			stItem.image.cachedTransform.localRotation = Quaternion.Euler(new Vector3( 0.0f, 0.0f, EVDAZOMath.RTOA(Mathf.Atan2(stItem.vMoveDir.y, stItem.vMoveDir.x))-90.0f));
		}//if

	}
	//-------------------------------------------------------------------------------------------
	private void _RotateItem( S_Item stItem, float fDeltaTime )
	{
		//회전 지연시간이 지나지 않았다면 리턴
		if( 0.0001f < stItem.fRotateDelay )
		{
			float fRotateDelay = Mathf.Min(stItem.fRotateDelay, fDeltaTime);
			stItem.fRotateDelay -= fRotateDelay;
			return ;
		}


		// Tests the configured m_fRotateSpeed, not the per-item speed. With a base speed of 0,
		// m_fRotateAccSpeed has no effect.
		if( 0.0001f < Mathf.Abs(m_fRotateSpeed) )
		{
			stItem.image.cachedTransform.Rotate( new Vector3( 0.0f, 0.0f, stItem.fRotateSpeed * fDeltaTime ) );

			stItem.fRotateSpeed += m_fRotateAccSpeed * fDeltaTime / 0.016667f;
		}

	}
	//-------------------------------------------------------------------------------------------
	private void _ScaleItem( S_Item stItem, float fDeltaTime )
	{

		if(stItem.IsPlayScale)
		{

			//크기 지연시간이 지나지 않았다면 리턴
			if( 0.0001f < stItem.fScaleDelay )
			{
				float fScaleDelay = Mathf.Min(stItem.fScaleDelay, fDeltaTime);
				stItem.fScaleDelay -= fScaleDelay;
				return ;
			}

			//목표 크기체크
			Vector2 ptScaleDistance = stItem.IsScaleDir ? (stItem.ptInitScale - stItem.image.scale) : (stItem.ptTargetScale - stItem.image.scale);
			float fMag = ptScaleDistance.magnitude;
			if( 0.0001f > fMag )
			{
				//요요
				if(stItem.IsScaleReactivity)
				{
					//크기, default로 되돌릴 차례냐?
					stItem.IsScaleReactivityDir = !stItem.IsScaleReactivityDir;

					//속도 감소
					stItem.fScaleSpeed = stItem.fScaleSpeed * m_fScaleReactivityDecRate;
					// Keeps the speed above zero, so a decay rate of 0 cannot stall the scale
					// short of its goal.
					stItem.fScaleSpeed = Mathf.Max(0.0001f, stItem.fScaleSpeed);

					if(stItem.IsScaleReactivityDir)
					{
						//감소치 만큼 증강
						stItem.ptScaleReactivity.x = stItem.ptScaleReactivity.x / 2.0f;
						stItem.ptScaleReactivity.y = stItem.ptScaleReactivity.y / 2.0f;

						stItem.ptTargetScale = m_ptTargetScale + stItem.ptScaleReactivity;
					}
					else
					{
						stItem.ptTargetScale = m_ptTargetScale;
					}
					
					if(0.001f > stItem.ptScaleReactivity.magnitude)
					{
						stItem.IsScaleReactivity = false;
					}
				}
				//크기 반복?
				else if(0.0001f < stItem.fScaleRepeatDelay)
				{
					//스킬 러닝 타임 종료 시 딜레이 중이면 체크 안함
					if( null == m_funcPlayCheck || (null != m_funcPlayCheck && m_funcPlayCheck()) )
					{
						float fScaleRepeatDelay = Mathf.Min(stItem.fScaleRepeatDelay, fDeltaTime);
						stItem.fScaleRepeatDelay -= fScaleRepeatDelay;
					}
				}
				else if(m_IsScaleRepeat)
				{
					//크기, default로 되돌릴 차례냐?
					stItem.IsScaleDir = !stItem.IsScaleDir;

					//속도 초기화
					stItem.fScaleSpeed = m_fScaleSpeed;
					if(false == stItem.IsScaleDir)
					{
						if(false == m_IsScaleLoop)
						{
							stItem.IsPlayScale = false;
						}
						else
						{
							//반복 딜레이 적용
							stItem.fScaleRepeatDelay = m_fScaleRepeatDelay;
						}
					}
				}//if~elseif~elseif
				else if(0.0001f > stItem.image.scale.magnitude)
				{
					// A scale of zero ends the particle: it is removed on the next lifetime check.
					stItem.fTime = m_fLifeTime;
				}
				else
				{
					stItem.IsPlayScale = false;
				}
			}
			else
			{
				float fScaleMag = Mathf.Min(fMag, stItem.fScaleSpeed * fDeltaTime);
				stItem.image.scale += ptScaleDistance.normalized * fScaleMag;
				
				//속도 가감
				stItem.fScaleSpeed += m_fScaleAccSpeed * fDeltaTime / 0.016667f;
			}
		}//if(IsPlayScale)

	}
	//-------------------------------------------------------------------------------------------
	private void _AlphaItem( S_Item stItem, float fDeltaTime )
	{
		if(stItem.IsPlayAlpha)
		{
			//알파 지연시간이 지나지 않았다면 리턴
			if( 0.0001f < stItem.fAlphaDelay )
			{
				float fAlphaDelay = Mathf.Min(stItem.fAlphaDelay, fDeltaTime);
				stItem.fAlphaDelay -= fAlphaDelay;
				return ;
			}

			//목표 알파체크
			int nAlphaDistance = stItem.IsAlphaDir ? (m_nAlphaBegin - stItem.image.alpha) : (m_nAlphaEnd - stItem.image.alpha);
			if( 0 == nAlphaDistance )
			{
				//알파 반복?
				if(0.0001f < stItem.fAlphaRepeatDelay)
				{
					//스킬 러닝 타임 종료 시 딜레이 중이면 체크 안함
					if( null == m_funcPlayCheck || (null != m_funcPlayCheck && m_funcPlayCheck()) )
					{
						float fAlphaRepeatDelay = Mathf.Min(stItem.fAlphaRepeatDelay, fDeltaTime);
						stItem.fAlphaRepeatDelay -= fAlphaRepeatDelay;
					}
				}
				else if(m_IsAlphaRepeat)
				{
					//Alpha, default로 되돌릴 차례냐?
					stItem.IsAlphaDir = !stItem.IsAlphaDir;

					//속도 초기화
					stItem.fAlphaSpeed = m_fAlphaSpeed;
					if(false == stItem.IsAlphaDir)
					{
						if(false == m_IsAlphaLoop)
						{
							stItem.IsPlayAlpha = false;
						}
						else
						{
							//반복 딜레이 적용
							stItem.fAlphaRepeatDelay = m_fAlphaRepeatDelay;
						}
					}
				}//if~elseif~elseif
				else if(0 == stItem.image.alpha)
				{
					// Reaching alpha 0 with no repeat set ends the particle's life.
					stItem.fTime = m_fLifeTime;
				}
				else
				{
					stItem.IsPlayAlpha = false;
				}
			}
			else
			{
				
				int nDecAlpha = (int)Mathf.Min(stItem.fAlphaSpeed * fDeltaTime, Mathf.Abs(nAlphaDistance));
				stItem.image.alpha = (byte)(stItem.image.alpha + ((0 < nAlphaDistance) ? nDecAlpha : -nDecAlpha));
				
				//속도 가감
				stItem.fAlphaSpeed += m_fAlphaAccSpeed * fDeltaTime / 0.016667f;
			}
		}
	}
	//-------------------------------------------------------------------------------------------
	private void _ColorItem( S_Item stItem, float fDeltaTime )
	{
		if(stItem.IsPlayColor)
		{
			//색 지연시간이 지나지 않았다면 리턴
			if( 0.0001f < stItem.fColorDelay )
			{
				float fColorDelay = Mathf.Min(stItem.fColorDelay, fDeltaTime);
				stItem.fColorDelay -= fColorDelay;
				return ;
			}

			//목표 색체크
			Color32 stColor = stItem.image.color;
			int nDistanceR = stItem.IsColorDir ? (m_colorBegin.r - stColor.r) : (m_colorEnd.r - stColor.r);
			int nDistanceG = stItem.IsColorDir ? (m_colorBegin.g - stColor.g) : (m_colorEnd.g - stColor.g);
			int nDistanceB = stItem.IsColorDir ? (m_colorBegin.b - stColor.b) : (m_colorEnd.b - stColor.b);
			int nDistanceA = stItem.IsColorDir ? (m_colorBegin.a - stColor.a) : (m_colorEnd.a - stColor.a);

			if( 0 == nDistanceR && 0 == nDistanceG && 0 == nDistanceB && 0 == nDistanceA )
			{
				//색 반복?
				if(0.0001f < stItem.fColorRepeatDelay)
				{
					//스킬 러닝 타임 종료 시 딜레이 중이면 체크 안함
					if( null == m_funcPlayCheck || (null != m_funcPlayCheck && m_funcPlayCheck()) )
					{
						float fColorRepeatDelay = Mathf.Min(stItem.fColorRepeatDelay, fDeltaTime);
						stItem.fColorRepeatDelay -= fColorRepeatDelay;
					}
				}
				else if(m_IsColorRepeat)
				{
					//색, default로 되돌릴 차례냐?
					stItem.IsColorDir = !stItem.IsColorDir;

					//속도 초기화
					stItem.fColorSpeed = m_fColorSpeed;
					if(false == stItem.IsColorDir)
					{
						if(false == m_IsColorLoop)
						{
							stItem.IsPlayColor = false;
						}
						else
						{
							//반복 딜레이 적용
							stItem.fColorRepeatDelay = m_fColorRepeatDelay;
						}
					}
				}//if~elseif~elseif
				else if(0 == stItem.image.alpha)
				{
					stItem.fTime = m_fLifeTime;
				}
				else
				{
					stItem.IsPlayColor = false;
				}
			}
			else
			{
				
				// Each channel moves at the same speed but is clamped to its own distance, so
				// channels can arrive at different frames.
				int nDecR = (int)Mathf.Min(stItem.fColorSpeed * fDeltaTime, Mathf.Abs(nDistanceR));
				int nDecG = (int)Mathf.Min(stItem.fColorSpeed * fDeltaTime, Mathf.Abs(nDistanceG));
				int nDecB = (int)Mathf.Min(stItem.fColorSpeed * fDeltaTime, Mathf.Abs(nDistanceB));
				int nDecA = (int)Mathf.Min(stItem.fColorSpeed * fDeltaTime, Mathf.Abs(nDistanceA));

				stColor.r = (byte)(stColor.r + ((0 < nDistanceR) ? nDecR : -nDecR));
				stColor.g = (byte)(stColor.g + ((0 < nDistanceG) ? nDecG : -nDecG));
				stColor.b = (byte)(stColor.b + ((0 < nDistanceB) ? nDecB : -nDecB));
				stColor.a = (byte)(stColor.a + ((0 < nDistanceA) ? nDecA : -nDecA));

				stItem.image.color = stColor;
				//속도 가감
				stItem.fColorSpeed += m_fColorAccSpeed * fDeltaTime / 0.016667f;
			}
		}
	}
	//-------------------------------------------------------------------------------------------
	private void _CreateItem(Vector3 vLocalPos, int nCountMin, int nCountMax)
	{
		// Random.Range with int arguments excludes the max, so the count is in [min, max-1]. When
		// min equals max the count is min. A count of 0 makes fAngleAdd infinite, but the loop
		// then runs no times.
		int nCount = Random.Range(nCountMin, nCountMax);

		//각도 많큼 나누기
		float fAngleAdd = (m_fDirAngleMax - m_fDirAngleMin) / nCount;

		//Dir Init
		float fAngleDirInit = Random.Range(m_fDirAngleMin, m_fDirAngleMax);


		for(int i=0; i<nCount; ++i)
		{
			_CreateItem(vLocalPos, m_IsCreateFixedAngle, fAngleDirInit);
			fAngleDirInit += fAngleAdd;
		}
	}
	//-------------------------------------------------------------------------------------------
	private void _CreateItem(Vector3 vLocalPos, bool IsAngle, float fAngle)
	{
		//Image Count체크
		if(null == m_strSpriteName || 0 == m_strSpriteName.Length)
		{
			return ;
		}

		S_Item stItem = new S_Item();
		
		//시작지연 시간
		GameObject image = new GameObject("Image");
		stItem.fStartDelay = Random.Range(m_fStartDelayMin, m_fStartDelayMax);
		image.layer = this.gameObject.layer;
		stItem.image = image.AddComponent<EVDAZOLayerImage>();
		stItem.strSpriteName = m_strSpriteName[Random.Range(0, m_strSpriteName.Length)];
		stItem.IsSpriteDir = false;

		stItem.image.cachedTransform.parent = m_IsParent ? cachedTransform : cachedTransform.parent;
		stItem.image.atlas = m_atlas;
		stItem.image.spriteName = stItem.strSpriteName;
		stItem.image.pivot = EVDAZOLayerWidget.E_PIVOT.Custom;
		stItem.image.offset = m_ptOffset;
		stItem.image.shader = m_eShader;
		stItem.image.depth = m_nDepth;

		//크기 변경
		stItem.image.MakePixelPerfect();

		//init active false
		image.SetActive(false);
		
		//서렉스 애니메이션
		stItem.fSpriteDelay = m_fSpriteDelay;
		stItem.nSpriteSelFrame = 0;
		
		//초기 프레임 서렉스
		_UpdateSpriteName(stItem);
		
		//Dir
		if(false == IsAngle)
		{
			// The int overload truncates the bounds and excludes the max, so only whole degrees
			// below the max can come out.
			fAngle = Random.Range((int)m_fDirAngleMin, (int)m_fDirAngleMax);
		}
		
		//MoveSpeed
		stItem.fMoveSpeed = m_fMoveSpeed;
		
		//move
		stItem.vMoveDir = new Vector3(Mathf.Sin(EVDAZOMath.ATOR(fAngle))*2048.0f, Mathf.Cos(EVDAZOMath.ATOR(fAngle))*2048.0f, 0.0f);
		stItem.vMoveDir.Normalize();
		
		Vector3 vInitPos = new Vector3(Random.Range(m_ptInitPosMin.x, m_ptInitPosMax.x), Random.Range(m_ptInitPosMin.y, m_ptInitPosMax.y), 0.0f);
		
		//IsInverse
		if(m_IsInverse)
		{
			// Inverse mode starts the particle m_fRadius out along its direction and flips the
			// direction, so it moves in toward the spawn point.
			vInitPos = stItem.vMoveDir * m_fRadius;
			
			//update dir
			stItem.vMoveDir = new Vector3(-stItem.vMoveDir.x, -stItem.vMoveDir.y, stItem.vMoveDir.z);
		}
		
		
		// With m_IsParent the particle is a child of this emitter, so the offset is local.
		// Otherwise it sits under the emitter's parent, and vLocalPos, which is a world position
		// from the callers, is converted into the parent's space before the offset is added.
		stItem.image.cachedTransform.localPosition = (!m_IsParent) ? (((null != cachedTransform.parent) ? cachedTransform.parent.InverseTransformPoint(vLocalPos) : vLocalPos) + vInitPos) : vInitPos;
		
		//이동 지연전 회전은 처리
		stItem.fMoveDelay = m_fMoveStartDelay;
		
		stItem.image.cachedTransform.rotation = cachedTransform.rotation;
		
		//rotate
		stItem.fRotateSpeed = m_fRotateSpeed;
		stItem.fRotateDelay = m_fRotateStartDelay;
		
		//scale
		if(m_IsScaleXY)
		{
			stItem.ptInitScale = new Vector2(Random.Range(m_ptInitScaleMin.x, m_ptInitScaleMax.x), Random.Range(m_ptInitScaleMin.y, m_ptInitScaleMax.y) );
		}
		else
		{
			//가로 세로 동시에
			float fInitScale = Random.Range(m_ptInitScaleMin.x, m_ptInitScaleMax.x);
			stItem.ptInitScale = new Vector2( fInitScale, fInitScale );
		}
		
		//Reactivity
		stItem.ptTargetScale = m_IsReactivity ? (m_ptTargetScale + m_ptScaleReactivity) : m_ptTargetScale;
		stItem.ptScaleReactivity = m_ptScaleReactivity;
		stItem.IsScaleReactivity = m_IsReactivity;
		stItem.IsScaleReactivityDir = true;
		
		//스케일-쵝화 없이 크기가 정해지도록
		stItem.image.scale = stItem.ptInitScale;
		
		if(m_IsScale)
		{
			stItem.fScaleSpeed = m_fScaleSpeed;
			
			//스케일,요요에 따라 크기를 해야함
			stItem.fScaleDelay = m_fScaleStartDelay;
			stItem.fScaleRepeatDelay = m_fScaleRepeatDelay;
			stItem.IsScaleDir = false;
		}
		//전체 크기 적용 유무
		stItem.IsPlayScale = m_IsScale;
		
		//color
		stItem.image.color = m_colorBegin;
		
		if(m_IsColor)
		{
			stItem.fColorSpeed = m_fColorSpeed;
			
			//Color
			stItem.fColorDelay = m_fColorStartDelay;
			stItem.fColorRepeatDelay = m_fColorRepeatDelay;
			stItem.IsColorDir = false;
		}
		//전체 Color 적용 유무
		stItem.IsPlayColor = m_IsColor;
		
		//Alpha
		stItem.image.alpha = (byte)m_nAlphaBegin;
		
		if(m_IsAlpha)
		{
			stItem.fAlphaSpeed = m_fAlphaSpeed;
			
			//Alpha
			stItem.fAlphaDelay = m_fAlphaStartDelay;
			stItem.fAlphaRepeatDelay = m_fAlphaRepeatDelay;
			stItem.IsAlphaDir = false;
		}
		//전체 Alpha 적용 유무
		stItem.IsPlayAlpha = m_IsAlpha;
		
		//아이템 증가
		m_listItem.Add(stItem);
	}
	//-------------------------------------------------------------------------------------------
	private void _UpdateSpriteName( S_Item stItem )
	{
		if(0 >= m_nSpriteCount)
		{
			return ;
		}

		// Frame sprites are looked up as "<name>_<frame>".
		stItem.image.spriteName = stItem.strSpriteName + "_" + stItem.nSpriteSelFrame.ToString();
	}
	//-------------------------------------------------------------------------------------------
	public static EVDAZOPatical Create( string strRes, Transform tmParent, Vector3 vLocalPos )
	{
		Object res = Resources.Load( strRes );
		if( null == res )
		{
			return null;
		}

		GameObject goResObj = Object.Instantiate( res ) as GameObject;
		EVDAZOPatical cResPatical = goResObj.GetComponent<EVDAZOPatical>();
		
		// Toggling the active state so OnEnable runs after the parent and position are set. This
		// makes the initial batch spawn at the right place.
		goResObj.SetActive( false );
		goResObj.transform.parent				= tmParent;
		goResObj.transform.localPosition		= vLocalPos;
		cResPatical.enabled = true;
		goResObj.SetActive( true );
		
		return cResPatical;
	}
	

	//Item 목록
	class S_Item
	{
		public EVDAZOLayerImage	image;
		public Vector3			vMoveDir;
		public float			fStartDelay;			//타입 시작 후 딜레이
		public float			fSpriteDelay;			//애니메이션 딜레이
		public int				nSpriteSelFrame;		//애니메이션 현재 프레임 Add
		public string			strSpriteName;
		public bool				IsSpriteDir;			//애니메이션 진행  역행
		
		public float			fMoveSpeed;				//이동 속도
		public float			fRotateSpeed;			//회전 속도
		public float			fScaleSpeed;			//스케일 속도	
		public float			fAlphaSpeed;			//알파 속도
		public float			fColorSpeed;			//색 속도
		
		public float			fMoveDelay;				//이동 시작되기 까지 delay
		public float			fRotateDelay;			//회전 시작되기 까지 delay
		public float			fScaleDelay;			//스케일 시작 되기 까지 delay
		public float			fScaleRepeatDelay;		//스케일 반복에서 걸리는 시간
		public Vector2			ptInitScale;			//초기 크기-Repeat 시 사용
		public Vector2			ptScaleReactivity;		//요요 크기
		public Vector2			ptTargetScale;			//목표 크기(원복)
		public float			fAlphaDelay;			//알파 시작되기 까지 delay
		public float			fAlphaRepeatDelay;		//알파 반복에서 걸리는 시간
		public float			fColorDelay;			//색 시작되기 까지 delay
		public float			fColorRepeatDelay;		//색 반복에서 걸리는 시간
		public float			fTime;					//생존 시간 Add
		
		public bool				IsScaleDir;				//스케일 진행  역행 유무
		public bool				IsAlphaDir;				//알파 진행  역행 유무
		public bool				IsPlayAlpha;			//알파 진행 중
		public bool				IsColorDir;				//Color 진행  역행 유무
		public bool				IsPlayColor;			//Color 진행 중
		public bool				IsPlayScale;			//스케일 진행 중
		public bool				IsScaleReactivity;		//스케일 요요 되는 중
		public bool				IsScaleReactivityDir;	//확대 or 축소
	}
}
