/*
 * Drives an NPC on a 9 by 7 isometric tile grid as a state machine built from Unity coroutines.
 * Start fills a collision map in which 0 is walkable, 1 is blocked and values of 20 or more mark
 * object cells. InitState then places the sprite on a random walkable tile. Each coroutine is
 * named after an E_STATE value plus "State" and ends by passing the next state's name to
 * _NextState. When idle, the NPC waits, wanders tile by tile or walks beside a random object.
 * Every idle state checks m_listOrder, and a queued order sends the NPC at double speed to the
 * order's object and then into the order's state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PFObjectNPCAdmin : PFObjectNPC
{
	/// <summary>
	/// FreeWait, FreeRandomMove and FreeTargetMove (10 to 12) are the idle behaviours picked at
	/// random; FreeTotal is the exclusive upper bound for that pick, and Total marks "not started
	/// yet".
	/// </summary>
	public enum E_STATE
	{
		Init = 0,
		Free,
		Work,
		Move,
		FreeWait = 10,
		FreeRandomMove,
		FreeTargetMove,
		FreeTotal = 13,
		Total,
	}
	
	/// <summary>
	/// Row-major grid of cell values indexed as x + y * 9: 0 is walkable, 1 is a wall, and 20 or
	/// more is an object id that orders and random targets look up by value.
	/// </summary>
	private int[]		m_nCollisionMap;
	private Vector2		m_ptMapSize			= new Vector2( 9f, 7f );
	/// <summary>
	/// Pixel offset added after every tile-to-pixel conversion and subtracted before every
	/// pixel-to-tile conversion, so grid cell (0,0) maps to this point.
	/// </summary>
	private Vector3		m_ptOrgPos			= new Vector3( 0f, 368f, 0f );
	
	/// <summary>
	/// Starts as Total so that OnEnable, which Unity runs before Start, does not restart a state
	/// before the map exists.
	/// </summary>
	private E_STATE		m_eState			= E_STATE.Total;
	/// <summary>
	/// Object ids collected from the map in index order; FreeTargetMove picks a random wander
	/// target from this list.
	/// </summary>
	private List<int>	m_listObject		= new List<int>();
	
	
	public override void Awake()
	{
		// Only allocated here; the contents are filled in Start, so the A* callback must not be
		// used before Start runs.
		m_nCollisionMap = new int[(int)m_ptMapSize.x * (int)m_ptMapSize.y];
		
		// The path search treats a cell as passable only through _IsMoving, so object cells and
		// walls both block paths.
		m_AStar = new SIXAStar( new SIXAStar.funcIsMoving( _IsMoving ) );
		m_AStar.SetRows( (int)m_ptMapSize.x, false );
	}
	
	public override void Start()
	{
		m_fSpeed = 50f;
		
		for( int i=0; i<m_nCollisionMap.Length; i++ )
		{
			m_nCollisionMap[i] = 0;
		}
		
		// From here on, cells are written as x + y * width, so the map must be filled before the
		// object list below is built from it.
		m_nCollisionMap[0+0*(int)m_ptMapSize.x] = 1;
		m_nCollisionMap[0+5*(int)m_ptMapSize.x] = 1;
		
		
		m_nCollisionMap[0+1*(int)m_ptMapSize.x] = 21;
		m_nCollisionMap[0+2*(int)m_ptMapSize.x] = 23;
		m_nCollisionMap[0+3*(int)m_ptMapSize.x] = 20;
		m_nCollisionMap[0+4*(int)m_ptMapSize.x] = 22;
		
		m_nCollisionMap[2+0*(int)m_ptMapSize.x] = 70;
		m_nCollisionMap[4+0*(int)m_ptMapSize.x] = 30;
		m_nCollisionMap[5+0*(int)m_ptMapSize.x] = 31;
		
		m_nCollisionMap[2+2*(int)m_ptMapSize.x] = 1;
		
		m_nCollisionMap[0+6*(int)m_ptMapSize.x] = 1;
		m_nCollisionMap[1+6*(int)m_ptMapSize.x] = 1;
		m_nCollisionMap[3+6*(int)m_ptMapSize.x] = 1;
		m_nCollisionMap[4+6*(int)m_ptMapSize.x] = 1;
		m_nCollisionMap[5+6*(int)m_ptMapSize.x] = 1;
		m_nCollisionMap[6+6*(int)m_ptMapSize.x] = 1;
		m_nCollisionMap[7+6*(int)m_ptMapSize.x] = 1;
		m_nCollisionMap[8+6*(int)m_ptMapSize.x] = 1;
		
		
		m_nCollisionMap[6+0*(int)m_ptMapSize.x] = 1;
		m_nCollisionMap[6+1*(int)m_ptMapSize.x] = 1;
		m_nCollisionMap[6+3*(int)m_ptMapSize.x] = 1;
		m_nCollisionMap[6+4*(int)m_ptMapSize.x] = 1;
		m_nCollisionMap[6+5*(int)m_ptMapSize.x] = 1;
		m_nCollisionMap[6+6*(int)m_ptMapSize.x] = 1;
		
		m_nCollisionMap[7+0*(int)m_ptMapSize.x] = 1;
		m_nCollisionMap[7+1*(int)m_ptMapSize.x] = 1;
		m_nCollisionMap[7+3*(int)m_ptMapSize.x] = 1;
		m_nCollisionMap[7+4*(int)m_ptMapSize.x] = 1;
		m_nCollisionMap[7+5*(int)m_ptMapSize.x] = 1;
		m_nCollisionMap[7+6*(int)m_ptMapSize.x] = 1;
		
		m_nCollisionMap[8+0*(int)m_ptMapSize.x] = 1;
		m_nCollisionMap[8+1*(int)m_ptMapSize.x] = 80;
		m_nCollisionMap[8+3*(int)m_ptMapSize.x] = 1;
		m_nCollisionMap[8+4*(int)m_ptMapSize.x] = 1;
		m_nCollisionMap[8+5*(int)m_ptMapSize.x] = 1;
		m_nCollisionMap[8+6*(int)m_ptMapSize.x] = 1;
		
		// Collects every cell value of 20 or more, giving the ids 21, 23, 20, 22, 70, 30, 31 and
		// 80 in row-major order.
		for( int i=0; i<m_nCollisionMap.Length; i++ )
		{
			if( 20 <= m_nCollisionMap[i] )
			{
				m_listObject.Add( m_nCollisionMap[i] );
			}
		}
		
		m_eState = E_STATE.Init;
		
		// The state is already Init here, so the base start-up runs before the first state
		// coroutine begins.
		base.Start();
		
		StartCoroutine( InitState() );
	}
	
	void OnEnable()
	{
		// On re-enable after OnDisable stopped all coroutines, this restarts the coroutine of the
		// state that was active.
		if( m_eState != E_STATE.Total )
		{
			_NextState( m_eState.ToString() );
		}
	}
	
	void OnDisable()
	{
		StopAllCoroutines();
	}
	
	IEnumerator InitState()
	{
		Vector2 		ptSel		= Vector2.zero;
		List<int>		listMoving	= new List<int>();
		
		for( int i=0; i<m_nCollisionMap.Length; i++ )
		{
			if( 0 == m_nCollisionMap[i] )
			{
				listMoving.Add( i );
			}
		}
		
		// With integer arguments the upper bound is exclusive, so this returns a valid list index.
		int nSel = (int)Random.Range( 0, listMoving.Count );
		
		ptSel.x = listMoving[nSel]%m_ptMapSize.x;
		// This divides by a float, so index 20 gives y = 2.22 and x = 20 % 9 = 2; the int casts
		// below truncate this to cell (2,2).
		ptSel.y = listMoving[nSel]/m_ptMapSize.x;
		
		Vector3 vPos = EVDAZOIsoMetric.GetSel2Pixel( PFConfig.m_ptTileSize, (int)ptSel.x, (int)ptSel.y, true ) + m_ptOrgPos;
		
		m_objSprite.cachedTransform.position = vPos;
		m_objSprite.selMotion = 0;
		
		yield return new WaitForEndOfFrame();
		
		m_eState = E_STATE.Free;
		
		yield return new WaitForEndOfFrame();
		_NextState( m_eState.ToString() );
	}
	
	IEnumerator FreeState()
	{
		// With integer arguments this returns 1 or 2, the idle time before an idle behaviour is
		// picked.
		float fTotal = Random.Range( 1, 3 );
		float fTime = 0f;
		
		m_objSprite.selMotion = 0;
		
		yield return new WaitForEndOfFrame();
		
		while( m_eState == E_STATE.Free )
		{
			if( 0 < m_listOrder.Count )
			{
				_GeneratePath();
			}
			else
			{
				// Each 0.1 s tick adds about 0.117 at 60 fps with a time scale of 1, so an fTotal
				// of 2 ends after about 18 ticks.
				fTime += (Time.deltaTime*m_fTimeAcc + 0.1f) * PFMgrOption.timeScale;
				
				if( fTotal < fTime )
				{
					// The exclusive upper bound of 13 picks FreeWait, FreeRandomMove or
					// FreeTargetMove, and the loop then exits into that state.
					m_eState = (E_STATE)Random.Range( (int)E_STATE.FreeWait, (int)E_STATE.FreeTotal );
				}
			}
			
			yield return new WaitForSeconds(0.1f);
		}
		
		_NextState( m_eState.ToString() );
	}
	
	IEnumerator WorkState()
	{
		m_objSprite.selMotion = 3;
		
		yield return new WaitForEndOfFrame();
		// Plays motion 3 until the sprite has looped it twice, or until something else changes the
		// state.
		while( m_eState == E_STATE.Work && 2 > m_objSprite.loopCount )
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		// Removes order 0 for this NPC type, the same head entry that _GeneratePath reads from
		// m_listOrder[0].
		PFMgr.Inst.m_NPC.DeleteOrder( m_eType, 0 );
		// Sets the state to Free when no orders remain, or moves on to the next order's path.
		_CheckOrder();
		
		m_objSprite.selMotion = 0;
		
		yield return new WaitForEndOfFrame();
		
		_NextState( m_eState.ToString() );
	}
	
	IEnumerator FreeWaitState()
	{
		float fTime = 0f;
		// With integer arguments this is always 1. Each tick adds deltaTime + 0.1 without time
		// scaling, so the wait lasts about nine ticks.
		float fTotal = UnityEngine.Random.Range( 1, 2 );
		
		yield return null;
		
		while( m_eState == E_STATE.FreeWait && fTime < fTotal )
		{
			if( 0 < m_listOrder.Count )
			{
				_GeneratePath();
			}
			else
			{
				fTime += Time.deltaTime + 0.1f;
			}
			
			yield return new WaitForSeconds(0.1f);
		}
		
		m_eState = E_STATE.Free;
		
		_NextState( m_eState.ToString() );
	}
	
	IEnumerator FreeRandomMoveState()
	{
		int			nMoveDir		= 0;
		// Returns 3 to 19 steps; the check below stops after nTotalMove + 1 tiles reached, so a
		// value of 3 walks four tiles.
		int			nTotalMove		= Random.Range( 3, 20 );
		int			nMoveCount		= 0;
		
		Vector2		ptSrcSel		= Vector2.zero;
		Vector2		ptDstSel		= Vector2.zero;
		Vector3		vTarget			= Vector3.zero;
		
		bool		IsCheckMove		= true;
		bool		IsInitMove		= true;
		bool		IsRandomDir		= true;
		bool		IsChangeDir		= true;
		
		yield return null;
		
		while( m_eState == E_STATE.FreeRandomMove )
		{
			if( 0 < m_listOrder.Count )
			{
				_GeneratePath();
			}
			else
			{
				// The flags split each step into three parts: choosing a destination tile,
				// checking it is walkable, and walking to it frame by frame.
				if( IsInitMove )
				{
					if( IsChangeDir )
					{
						// The first choice is random. Later choices rotate the direction by one,
						// (nMoveDir + 1) % 4, unless IsRandomDir was set after an arrival.
						nMoveDir	= IsRandomDir ? Random.Range( 0, 4 ) : (nMoveDir + 1)%4;
					}
					
					ptSrcSel = EVDAZOIsoMetric.GetPixel2Sel( PFConfig.m_ptTileSize, m_objSprite.cachedTransform.position - m_ptOrgPos );
					ptDstSel = ptSrcSel + EVDAZOMath.GetSelDirection( nMoveDir );
					
					IsInitMove		= false;
					IsRandomDir		= false;
				}
				
				if( IsCheckMove )
				{
					if( _IsMoving( (int)ptDstSel.x, (int)ptDstSel.y ) )
					{
						vTarget	= EVDAZOIsoMetric.GetSel2Pixel( PFConfig.m_ptTileSize, (int)ptDstSel.x, (int)ptDstSel.y, true ) + m_ptOrgPos;
						IsCheckMove = false;
						
						m_objSprite.selDirection = nMoveDir;
					}
					else
					{
						// A blocked tile keeps the NPC in place and tries the next direction on
						// the following frame.
						IsInitMove		= true;
						IsChangeDir		= true;
						IsRandomDir		= false;
					}
				}
				else
				{
					Vector3 vSrcPos = m_objSprite.cachedTransform.position;
					
					// A true result is treated as reaching the tile centre; the step length scales
					// with frame time, m_fTimeAcc and the global time scale.
					if( EVDAZOMath.Moving( ref vSrcPos, vTarget, m_fSpeed*(Time.deltaTime*m_fTimeAcc*PFMgrOption.timeScale) ) )
					{
						if( nTotalMove < ++nMoveCount )
						{
							m_eState = E_STATE.Free;
							// Goes back to the while check, which now fails, so the coroutine
							// leaves through the reset below.
							continue;
						}
						
						IsInitMove		= true;
						IsCheckMove		= true;
						// After each tile there is a 30% chance to turn and, independently, a 30%
						// chance that the turn is random rather than a one-step rotation.
						IsChangeDir		= ( 3000 > Random.Range( 0, 10000 ) ) ? true : false;
						IsRandomDir		= ( 3000 > Random.Range( 0, 10000 ) ) ? true : false;
					}
					else
					{
						m_objSprite.selMotion = 1;
					}
					
					m_objSprite.cachedTransform.position = vSrcPos;
				}
			}
			
			yield return new WaitForEndOfFrame();
		}
		
		m_objSprite.selMotion = 0;
		
		yield return new WaitForEndOfFrame();
		
		_NextState( m_eState.ToString() );
	}
	
	IEnumerator FreeTargetMoveState()
	{
		// Returns an object id taken from m_listObject, not an index; _GetPlacePos turns it into
		// the object's cell.
		int nIndex = _GetRandomTargetIndex();
		
		if( -1 == nIndex )
		{
			m_eState = E_STATE.Free;
		}
		else
		{
			Vector2 ptDstSel;
			if( _GetPlacePos( nIndex, out ptDstSel ) )
			{
				Vector2 ptSel = EVDAZOIsoMetric.GetPixel2Sel( PFConfig.m_ptTileSize, m_objSprite.cachedTransform.position - m_ptOrgPos );
				
				if( !_GeneratePath( (int)ptSel.x, (int)ptSel.y, (int)ptDstSel.x, (int)ptDstSel.y ) )
				{
					m_eState = E_STATE.Free;
				}
			}
		}
		
		yield return null;
		
		while( m_eState == E_STATE.FreeTargetMove )
		{
			if( 0 < m_listOrder.Count )
			{
				_GeneratePath();
			}
			else
			{
				// A one-node path means the NPC already stands at the goal, so it only turns to
				// face it.
				if( 1 == m_listPath.Count )
				{
					Vector2 ptSel = m_listPath[m_nSelPath];
					Vector3 vDstPos = EVDAZOIsoMetric.GetSel2Pixel( PFConfig.m_ptTileSize, (int)ptSel.x, (int)ptSel.y, true ) + m_ptOrgPos;
					
					m_objSprite.selMotion = 0;
					m_objSprite.selDirection = EVDAZOMath.GetDirection( m_objSprite.cachedTransform.position, vDstPos );
					
					m_eState = E_STATE.Free;
				}
				else if( null == m_listPath || m_listPath.Count <= m_nSelPath )
				{
					m_objSprite.selMotion = 0;
					m_eState = E_STATE.Free;
				}
				else
				{
					Vector3 vSrcPos = m_objSprite.cachedTransform.position;
					Vector2 ptSel = m_listPath[m_nSelPath];
					Vector3 vDstPos = EVDAZOIsoMetric.GetSel2Pixel( PFConfig.m_ptTileSize, (int)ptSel.x, (int)ptSel.y, true ) + m_ptOrgPos;
					
					if( EVDAZOMath.Moving( ref vSrcPos, vDstPos, m_fSpeed*(Time.deltaTime*m_fTimeAcc*PFMgrOption.timeScale) ) )
					{
						// The walk stops on the second-last path node and turns to face the last
						// one, so the NPC ends up beside the object cell instead of on it.
						if( m_listPath.Count-2 == m_nSelPath )
						{
							ptSel = m_listPath[m_nSelPath+1];
							vDstPos = EVDAZOIsoMetric.GetSel2Pixel( PFConfig.m_ptTileSize, (int)ptSel.x, (int)ptSel.y, true ) + m_ptOrgPos;
							m_objSprite.selDirection = EVDAZOMath.GetDirection( m_objSprite.cachedTransform.position, vDstPos );
							
							m_objSprite.selMotion = 0;
							
							m_eState = E_STATE.Free;
						}
						else
						{
							m_nSelPath++;
						}
					}
					else
					{
						m_objSprite.selDirection = EVDAZOMath.GetDirection( m_objSprite.cachedTransform.position, vDstPos );
						m_objSprite.selMotion = 1;
					}
					
					m_objSprite.cachedTransform.position = vSrcPos;
				}
			}
			
			yield return new WaitForEndOfFrame();
		}
		
		_NextState( m_eState.ToString() );
	}
	
	IEnumerator MoveState()
	{
		float	fTime = 0f;
		
		yield return null;
		
		bool IsWait = false;
		S_WorkerOrder stData = m_listOrder[0];
		
		// Walking and animation both run at double speed until the state changes; both are reset
		// to 1 on exit.
		m_fTimeAcc = 2f;
		m_objSprite.animator.speed = 2f;
		
		while( m_eState == E_STATE.Move )
		{
			if( IsWait )
			{
				// With m_fTimeAcc at 2 and a time scale of 1, fTime reaches 1 after about 0.5 s of
				// waiting beside the target.
				fTime += Time.deltaTime*m_fTimeAcc*PFMgrOption.timeScale;
				if( 1f <= fTime )
				{
					// The order's nState value is cast directly to E_STATE and becomes the next
					// state, for example Work.
					m_eState = (E_STATE)stData.nState;
				}
			}
			else if( 1 == m_listPath.Count )
			{
				Vector2 ptSel = m_listPath[m_nSelPath];
				Vector3 vDstPos = EVDAZOIsoMetric.GetSel2Pixel( PFConfig.m_ptTileSize, (int)ptSel.x, (int)ptSel.y, true ) + m_ptOrgPos;
				
				IsWait = true;
				m_objSprite.selDirection = EVDAZOMath.GetDirection( m_objSprite.cachedTransform.position, vDstPos );
				m_objSprite.selMotion = 0;
			}
			else
			{
				Vector3 vSrcPos = m_objSprite.cachedTransform.position;
				Vector2 ptSel = m_listPath[m_nSelPath];
				Vector3 vDstPos = EVDAZOIsoMetric.GetSel2Pixel( PFConfig.m_ptTileSize, (int)ptSel.x, (int)ptSel.y, true ) + m_ptOrgPos;
				
				if( EVDAZOMath.Moving( ref vSrcPos, vDstPos, m_fSpeed*(Time.deltaTime*m_fTimeAcc*PFMgrOption.timeScale) ) )
				{
					if( m_listPath.Count-2 == m_nSelPath )
					{
						IsWait = true;
						ptSel = m_listPath[m_nSelPath+1];
						vDstPos = EVDAZOIsoMetric.GetSel2Pixel( PFConfig.m_ptTileSize, (int)ptSel.x, (int)ptSel.y, true ) + m_ptOrgPos;
						m_objSprite.selDirection = EVDAZOMath.GetDirection( m_objSprite.cachedTransform.position, vDstPos );
						
						m_objSprite.selMotion = 0;
					}
					else
					{
						m_nSelPath++;
					}
				}
				else
				{
					m_objSprite.selDirection = EVDAZOMath.GetDirection( m_objSprite.cachedTransform.position, vDstPos );
					m_objSprite.selMotion = 1;
				}
				
				m_objSprite.cachedTransform.position = vSrcPos;
			}
			
			yield return new WaitForEndOfFrame();
		}
		
		m_fTimeAcc = 1f;
		m_objSprite.animator.speed = 1f;
		
		m_objSprite.selMotion = 0;
		
		yield return new WaitForEndOfFrame();
		
		_NextState( m_eState.ToString() );
	}
	
	void _GeneratePath()
	{
		S_WorkerOrder stData	= m_listOrder[0];
		int nIndex				= stData.nObjIndex;
		
		Vector2 ptDstSel;
		
		// If no cell holds the order's object id, the state is left unchanged, and the calling
		// idle loop tries again on its next tick.
		if( _GetPlacePos( nIndex, out ptDstSel ) )
		{
			Vector2 ptSel = EVDAZOIsoMetric.GetPixel2Sel( PFConfig.m_ptTileSize, m_objSprite.cachedTransform.position - m_ptOrgPos );
			
			if( _GeneratePath( (int)ptSel.x, (int)ptSel.y, (int)ptDstSel.x, (int)ptDstSel.y ) )
			{
				m_eState = E_STATE.Move;
			}
			else
			{
				m_eState = E_STATE.Free;
			}
		}
	}
	
	/// <summary>
	/// Called from WorkState after an order is finished; if _GeneratePath finds no target, the
	/// state stays Work and the work coroutine starts again.
	/// </summary>
	void _CheckOrder()
	{
		if( 0 == m_listOrder.Count )
		{
			m_eState = E_STATE.Free;
		}
		else
		{
			_GeneratePath();
		}
	}
	
	bool _IsMoving( int nX, int nY )
	{
		// Out-of-range cells count as blocked, so the path search and random walks never leave the
		// 9 by 7 grid.
		if( 0 > nX || nX >= (int)m_ptMapSize.x ||
			0 > nY || nY >= (int)m_ptMapSize.y )
		{
			return false;
		}
		
		return 0 == m_nCollisionMap[nX+nY*(int)m_ptMapSize.x];
	}
	
	bool _GetPlacePos( int nIndex, out Vector2 ptSel )
	{
		// Returns the first cell, in row-major order, whose value equals nIndex, converted to x =
		// i % 9 and y = i / 9.
		for( int i=0; i<m_nCollisionMap.Length; i++ )
		{
			if( nIndex == m_nCollisionMap[i] )
			{
				ptSel.x = i%(int)m_ptMapSize.x;
				ptSel.y = i/(int)m_ptMapSize.x;
				
				return true;
			}
		}
		
		ptSel = Vector2.zero;
		return false;
	}
	
	int _GetRandomTargetIndex()
	{
		int index = Random.Range( 0, m_listObject.Count );
		return m_listObject[index];
	}
}
