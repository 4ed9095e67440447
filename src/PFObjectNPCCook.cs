/*
 * Drives a cook NPC as a chain of coroutines, one for most E_STATE values, each named after its
 * state with a State suffix and each ending by passing the current state's name to _NextState. The
 * idle states (Free, FreeWait, FreeRandomMove, FreeTargetMove) wander and poll m_listOrder on
 * every tick. Once an order exists, _GeneratePath reads its nState, picks a target place and path,
 * and switches to Move. MoveState walks that path and then switches to the order's own state, such
 * as Cook, Gather, SetTable or a skill state. Those states finish by deleting order 0 through the
 * NPC manager and calling _CheckOrder, which routes the next order or returns to Free; m_eState,
 * m_listOrder, m_listPath and m_nSelPath are shared by all of them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PFObjectNPCCook : PFObjectNPC {
	
	/// <summary>
	/// Values are cast to and from the int order state (S_WorkerOrder.nState), so the numbers
	/// matter: SetTable is 4, which the code tests as a literal, and FreeWait to FreeTotal form the
	/// range 10 to 13 that FreeState draws from with an exclusive upper bound.
	/// </summary>
	public enum E_STATE
	{
		Init = 0,
		Free,
		Cook,
		Gather,
		SetTable,
		Move,
		FreeWait = 10,
		FreeRandomMove,
		FreeTargetMove,
		FreeTotal,
		FoodDrop = 20,
		Talk,
		Run,
		Scatter,
		Handle,
		Total,
	}
	
	private E_STATE								m_eState					= E_STATE.Init;
	/// <summary>
	/// Created lazily by objSpriteBomb and hidden again in Update once its animation ends.
	/// </summary>
	private EVDAZOLayerSpriteRenderer			m_objSpriteBomb				= null;
	
	/// <summary>
	/// Place index of the current move target, or -1 when no target is set; MoveState rereads that
	/// place on each arrived cell to see whether it has shifted.
	/// </summary>
	private int									m_nTargetIndex				= -1;
	/// <summary>
	/// Cell the current path was built toward: the place origin plus the local offset taken from
	/// its crash position.
	/// </summary>
	private Vector2								m_ptTarget					= Vector2.zero;
	
	public E_STATE					state										{ get { return m_eState; } set { m_eState = value; } }
	public EVDAZOLayerSpriteRenderer	objSpriteBomb								{
		get {
			if(null == m_objSpriteBomb) {
				// The bomb prefab is instantiated only on first access and parented to the
				// Furniture panel; later reads reuse the same instance.
				GameObject objRes	= Instantiate(Resources.Load("NPC/NPC_Bomb")) as GameObject;
				m_objSpriteBomb		= objRes.GetComponent<EVDAZOLayerSpriteRenderer>();
				EVDAZOLayerWidget.SetParent(EVDAZOMap.Inst.FindPanel(EVDAZOMap.E_PANEL.Furniture), m_objSpriteBomb);
			}
			return m_objSpriteBomb;
		}
	}
	public override void		Start									()
	{
		// m_fSpeed scales the per-frame step in every walking loop below; RunState doubles it.
		m_fSpeed	= 80f;
		
		base.Start();
		
		StartCoroutine(InitState());
	}
	private void				Update									()
	{
		// The carried food is shown only while m_IsShowFood is set and the edit-mode input object
		// is inactive; SetActive is called only when that changes.
		if(null != m_PartsFood) {
			bool IsFoodVisible	= m_IsShowFood && false == PFData.Inst.inputEditMode.gameObject.activeSelf;
			if(m_PartsFood.gameObject.activeSelf != IsFoodVisible) {
				m_PartsFood.gameObject.SetActive(IsFoodVisible);
			}
		}
		
		// Hides the bomb effect once its animation has played, so TalkState can reactivate the
		// same object later.
		if(null != m_objSpriteBomb && m_objSpriteBomb.gameObject.activeSelf && m_objSpriteBomb.isEndAnimation) {
			m_objSpriteBomb.gameObject.SetActive(false);
		}
	}
	
	private IEnumerator			InitState								()
	{
		int			nItemIndex			= -1;
		// The start cell defaults to the door and is replaced below when a matching main food has
		// a usable position.
		Vector2		ptSel				= PFMgr.Inst.m_Interior.doorSel;
		
		m_objSprite.selMotion			= 0;
		
		// m_eType 0 looks up a random pizza entry, any other value a pasta entry.
		if((0) == ((int)m_eType)) {
    		nItemIndex	= PFMgr.Inst.m_MainFood.FindRandomIndex(E_FOOD_TYPE.E_FOOD_PIZZA);
    	} else {
    		nItemIndex	= PFMgr.Inst.m_MainFood.FindRandomIndex(E_FOOD_TYPE.E_FOOD_PASTA);
    	}
    	
    	S_Place stPlace;
    	// Only an index above zero is looked up, and the place must exist.
    	if(0 < nItemIndex && PFMgr.Inst.m_Interior.GetPlaceData(nItemIndex, out stPlace)) {
    		int nPosInfo	= FindObjectPosition(stPlace.strCrashPos, false, false);
    		if(-1 != nPosInfo) {
	    		// FindObjectPosition packs a cell as x + 4 * y within the place, so 6 gives a
	    		// local offset of (2, 1), which is added to the place origin.
	    		int nLocalX	= (nPosInfo % 4);
				int nLocalY	= (nPosInfo / 4);
	    		ptSel.x		= stPlace.nX + nLocalX;
				ptSel.y		= stPlace.nY + nLocalY;
			}
    	}
		
    	Vector3 vPos				= EVDAZOIsoMetric.GetSel2Pixel(PFConfig.m_ptTileSize, (int)ptSel.x, (int)ptSel.y, true);
    	m_objSprite.cachedTransform.position	= vPos;
    	
		// Free starts only after this frame end and one more frame, so the new position is applied
		// first.
		yield return new WaitForEndOfFrame();
		
		m_eState					= E_STATE.Free;
		yield return null;
		_NextState(m_eState.ToString());
	}
	private IEnumerator			FreeState								()
	{
		Vector2 ptSel	= EVDAZOIsoMetric.GetPixel2Sel(PFConfig.m_ptTileSize, m_objSprite.cachedTransform.position);
		// Standing on the door cell counts as needing to move away.
		bool	IsMove	= PFMgr.Inst.m_Interior.doorSel == ptSel;
		// The int overload excludes the upper bound, so the idle length is 1 or 2; at the door
		// fTime starts at fTotal, so the first tick already passes the limit.
		float	fTotal	= UnityEngine.Random.Range(1, 3);
		float	fTime	= IsMove ? fTotal : 0f;
		
		m_objSprite.selMotion	= 0;
		yield return StartCoroutine(AnimationTransitionState());
		
		while(E_STATE.Free == m_eState) {
			if(0 < m_listOrder.Count) {
				_GeneratePath();
			} else {
				// Each 0.1 s tick adds scaled frame time plus a fixed 0.1, all multiplied by the
				// global time scale.
				fTime			+= (Time.deltaTime * m_fTimeAcc + 0.1f) * PFMgrOption.timeScale;
				if(fTotal < fTime) {
					// Range(10, 13) picks FreeWait, FreeRandomMove or FreeTargetMove; at the door
					// the lower bound becomes 11, so waiting is skipped. Clearing IsMove makes
					// that forced move happen only once.
					m_eState	= (E_STATE)UnityEngine.Random.Range((int)E_STATE.FreeWait + (IsMove ? 1 : 0), (int)E_STATE.FreeTotal);
					IsMove		= false;
				}
			}
			yield return new WaitForSeconds(0.1f);
		}
		
		_NextState(m_eState.ToString());
	}
	private IEnumerator			FreeWaitState							()
	{
		float	fTime	= 0f;
		// With an exclusive upper bound this always gives 1.
		float	fTotal	= UnityEngine.Random.Range(1, 2);
		
		yield return null;
		
		// Leaves the loop when the wait runs out or when an order changes the state; this timer
		// does not use m_fTimeAcc.
		while(E_STATE.FreeWait == m_eState && fTime < fTotal) {
			if(0 < m_listOrder.Count) {
				_GeneratePath();
			} else {
				fTime		+= (Time.deltaTime + 0.1f) * PFMgrOption.timeScale;
			}
			yield return new WaitForSeconds(0.1f);
		}
		m_eState		= E_STATE.Free;
		yield return null;
		_NextState(m_eState.ToString());
	}
	private IEnumerator			FreeRandomMoveState						()
	{
		int		nMoveDir			= 0;
		// Number of steps before returning to Free; because the check uses a pre-increment and a
		// strict less-than, a total of 3 ends on the 4th arrived step.
		int		nTotalMove			= UnityEngine.Random.Range(3, 20);
		int		nMoveCount			= 0;
		Vector2	ptSrcSel			= Vector2.zero;
		Vector2	ptDstSel			= Vector2.zero;
		Vector3	vTarget				= Vector3.zero;
		bool	IsCheckMove			= true;
		bool	IsInitMove			= true;
		bool	IsRandomDir			= true;
		bool	IsChangeDir			= true;
		yield return null;
		
		while(E_STATE.FreeRandomMove == m_eState) {
    		// A new step is chosen only after arriving or after a blocked cell, and a waiting
    		// order takes priority over it.
    		if(IsInitMove) {
				if(0 < m_listOrder.Count) {
					_GeneratePath();
				} else {
					if(IsChangeDir) {
		    	    	// The first pick is random; later picks draw again only when IsRandomDir
		    	    	// is set, otherwise they take the next of the four directions.
		    	    	nMoveDir		= IsRandomDir ? UnityEngine.Random.Range(0, 4) : (nMoveDir + 1) % 4;
					}
		    	    ptSrcSel			= EVDAZOIsoMetric.GetPixel2Sel(PFConfig.m_ptTileSize, m_objSprite.cachedTransform.position);
		    	    ptDstSel			= ptSrcSel + EVDAZOMath.GetSelDirection(nMoveDir);
		    	    IsInitMove			= false;
		    	    IsRandomDir			= false;
		    	}
    	    }
    	    
    	    if(IsCheckMove) {
				// A blocked neighbour sends the loop back to pick again without moving, with
				// IsRandomDir false, so it tries the next direction in turn.
				if(PFMgr.Inst.m_Interior.IsMoving((int)ptDstSel.x, (int)ptDstSel.y)) {
			    	vTarget				= EVDAZOIsoMetric.GetSel2Pixel(PFConfig.m_ptTileSize, (int)ptDstSel.x, (int)ptDstSel.y, true);
			    	IsCheckMove			= false;
			    	m_objSprite.selDirection	= nMoveDir;
		    	} else {
			    	IsInitMove			= true;
			    	IsChangeDir			= true;
			    	IsRandomDir			= false;
				}
			} else {
    	    	Vector3	vSrcPos				= m_objSprite.cachedTransform.position;
		    	// Moving advances vSrcPos toward the target by speed times scaled frame time and
		    	// returns true on arrival; the position is written back below in both cases.
		    	if(EVDAZOMath.Moving(ref vSrcPos, vTarget, m_fSpeed * (Time.deltaTime * m_fTimeAcc * PFMgrOption.timeScale))) {
					if(0 < m_listOrder.Count) {
						_GeneratePath();
						continue;
					}
		    		if(nTotalMove < ++nMoveCount) {
				    	m_eState	= E_STATE.Free;
				    	continue;
				    }
				    
	    	    	IsInitMove		= true;
	    	    	IsCheckMove		= true;
	    	    	// Each flag is set with a 30% chance (3000 out of 0 to 9999), so most steps
	    	    	// keep the same direction.
	    	    	IsChangeDir		= (3000 > UnityEngine.Random.Range(0, 10000));
	    	    	IsRandomDir		= (3000 > UnityEngine.Random.Range(0, 10000));
		    	} else {
			    	m_objSprite.selMotion	= 1;
				}
		    	m_objSprite.cachedTransform.position	= vSrcPos;
			}
			yield return new WaitForEndOfFrame();
		}
		m_objSprite.selMotion	= 0;
		yield return StartCoroutine(AnimationTransitionState());
		_NextState(m_eState.ToString());
	}
	private IEnumerator			FreeTargetMoveState						()
	{
		int nIndex		= _GetRandomTargetIndex(30, 30, 10, 10, 10, 10);
		// -1 means no target was picked, and the NPC goes back to Free.
		if(-1 == nIndex) {
			m_eState	= E_STATE.Free;
		} else {
			S_Place stPlace;
			if(PFMgr.Inst.m_Interior.GetPlaceData(nIndex, out stPlace)) {
				int nPosInfo	= FindObjectPosition(stPlace.strCrashPos, false, false);
				
				Vector2 ptDstSel	= Vector2.zero;
				int		nLocalX		= 0;
				int		nLocalY		= 0;
				
				ptDstSel.x	= stPlace.nX;
				ptDstSel.y	= stPlace.nY;
				
	    		if(-1 != nPosInfo) {
	    			nLocalX	= (nPosInfo % 4);
					nLocalY	= (nPosInfo / 4);
				}
				
				Vector2 ptSel		= EVDAZOIsoMetric.GetPixel2Sel(PFConfig.m_ptTileSize, m_objSprite.cachedTransform.position);
				
				// If neither the path to the offset cell nor the chair path can be built, the
				// target is dropped; otherwise, when the place has a crash position, its origin
				// cell is appended so the walk ends beside the object.
				if(false == _GeneratePath((int)ptSel.x, (int)ptSel.y, (int)(ptDstSel.x + nLocalX), (int)(ptDstSel.y + nLocalY))
				&& false == _GetTableLinkChairPath(stPlace.nItemIndex, 0, 0, false)) {
					m_eState	= E_STATE.Free;
				} else {
        			if(-1 != nPosInfo) {
		        		m_listPath.Add(ptDstSel);
	        		}
				}
			}
    	}
    	yield return null;
    	
		while(E_STATE.FreeTargetMove == m_eState) {
			// A one-cell path means the NPC is already at the end, so it only turns toward that
			// cell and goes idle.
			if(1 == m_listPath.Count) {
				Vector2 ptSel			= m_listPath[m_nSelPath];
				Vector3 vDstPos			= EVDAZOIsoMetric.GetSel2Pixel(PFConfig.m_ptTileSize, (int)ptSel.x, (int)ptSel.y, true);
		    	m_objSprite.selMotion	= 0;
		    	m_objSprite.selDirection	= EVDAZOMath.GetDirection(m_objSprite.cachedTransform.position, vDstPos);
		    	m_eState				= E_STATE.Free;
		    	yield return StartCoroutine(AnimationTransitionState());
			} else if(null == m_listPath || m_listPath.Count <= m_nSelPath) {
				m_eState	= E_STATE.Free;
    		} else {
    	    	Vector3 	vSrcPos	= m_objSprite.cachedTransform.position;
    	    	Vector2 ptSel		= m_listPath[m_nSelPath];
				Vector3 vDstPos		= EVDAZOIsoMetric.GetSel2Pixel(PFConfig.m_ptTileSize, (int)ptSel.x, (int)ptSel.y, true);
		    	if(EVDAZOMath.Moving(ref vSrcPos, vDstPos, m_fSpeed * (Time.deltaTime * m_fTimeAcc * PFMgrOption.timeScale))) {
					if(0 < m_listOrder.Count) {
						_GeneratePath();
						continue;
					}
		    		// On reaching the second-to-last cell the last one is only faced, not entered,
		    		// so with the origin appended above the NPC stops next to the object.
		    		if((m_listPath.Count - 2) == m_nSelPath) {
		    			ptSel					= m_listPath[m_nSelPath + 1];
						vDstPos					= EVDAZOIsoMetric.GetSel2Pixel(PFConfig.m_ptTileSize, (int)ptSel.x, (int)ptSel.y, true);
		    	    	m_objSprite.selDirection	= EVDAZOMath.GetDirection(m_objSprite.cachedTransform.position, vDstPos);
		    	    	m_objSprite.selMotion	= 0;
				    	m_eState				= E_STATE.Free;
				    	yield return StartCoroutine(AnimationTransitionState());
				    } else {
				    	++m_nSelPath;
				    }
		    	} else {
			    	m_objSprite.selDirection	= EVDAZOMath.GetDirection(m_objSprite.cachedTransform.position, vDstPos);
			    	m_objSprite.selMotion	= 1;
				}
		    	m_objSprite.cachedTransform.position	= vSrcPos;
			}
			yield return new WaitForEndOfFrame();
		}
		m_objSprite.selMotion	= 0;
		yield return StartCoroutine(AnimationTransitionState());
		_NextState(m_eState.ToString());
	}
	private IEnumerator			CookState								()
	{
		// Type 0 uses motion 3, any other type motion 4.
		m_objSprite.selMotion	= ((0) == ((int)m_eType)) ? 3 : 4;
		yield return new WaitForEndOfFrame();
		
		float fTime	= 0f;
		// Cooking lasts until the scaled timer reaches 3, checked every 0.1 s.
		while(E_STATE.Cook == m_eState && 3f > fTime) {
    		fTime	+= (Time.deltaTime * m_fTimeAcc + 0.1f) * PFMgrOption.timeScale;
			yield return new WaitForSeconds(0.1f);
		}
		
		// DeleteOrder with index 0 drops the finished order for this type before _CheckOrder
		// routes the next one or sets Free.
		PFMgr.Inst.m_NPC.DeleteOrder(m_eType, 0);
		_CheckOrder();
		m_objSprite.selMotion	= 0;
		yield return StartCoroutine(AnimationTransitionState());
		_NextState(m_eState.ToString());
	}
	private IEnumerator			GatherState								()
	{
		S_PartsFoodXml stPartsFoodXml;
		// Builds the carried dish from the head order's food data: image 0 is the dish and images
		// 1 to nImageCnt are layered on it. It stays hidden until the gather motion has looped
		// once.
		if(null != partsFood && PFXmlMgr.Inst.m_xmlPartsFood.GetData(m_listOrder[0].nFoodID, out stPartsFoodXml)) {
			m_PartsFood.listImage.Clear();
			m_PartsFood.atlas	= EVDAZOTexturePool.Inst.FindAtlas(0);
			m_PartsFood.SetImage(0, stPartsFoodXml.strDish);
			for(int i = 0; i < stPartsFoodXml.nImageCnt; ++i) {
				m_PartsFood.SetImage(i + 1, stPartsFoodXml.strImage[i]);
			}
			m_PartsFood.MakePixelPerfect();
			m_PartsFood.color			= PFConfig.m_colorDefault;
			m_PartsFood.gameObject.SetActive(false);
			
			m_IsShowFood				= false;
		}
		m_objSprite.selMotion			= 10;
		yield return new WaitForEndOfFrame();
		
		float fTime						= 0f;
		while(E_STATE.Gather == m_eState) {
			// Motion 10 plays until it has looped once; then the food appears and the carry motion
			// 5 takes over.
			if(10 == m_objSprite.selMotion) {
				if(1 <= m_objSprite.loopCount) {
    				m_IsShowFood		= true;
					_SetGatherFoodMotion(5);
				}
			} else {
				fTime += Time.deltaTime * m_fTimeAcc * PFMgrOption.timeScale;
				// After one scaled time unit in the carry motion, the same order is rewritten to
				// SetTable and _CheckOrder sends the cook on to that table through _GeneratePath.
				if(1f <= fTime) {
    				m_listOrder[0].nState	= (int)(E_STATE.SetTable);
					_CheckOrder();
				}
    		}
			yield return new WaitForEndOfFrame();
		}
		
		_NextState(m_eState.ToString());
	}
	private IEnumerator			SetTableState							()
	{
    	m_objSprite.selMotion	= 0;
		yield return StartCoroutine(AnimationTransitionState());
		
		// The head order is read before DeleteOrder removes it; its table, food and amount update
		// the table display.
		S_WorkerOrder stData	= m_listOrder[0];
		PFMgr.Inst.m_FoodTable.UpdatenViewFoodTable(stData.nTableIndex, stData.nFoodID, stData.nAmount);
		
		PFMgr.Inst.m_NPC.DeleteOrder(m_eType, 0);
		_CheckOrder();
		
		yield return null;
		_NextState(m_eState.ToString());
	}
	private IEnumerator			MoveState								()
	{
		float fTime					= 0f;
		yield return null;
		
		// Without an order there is nothing to walk to, and _CheckOrder just sets Free.
		if(0 == m_listOrder.Count) {
			_CheckOrder();
		} else {
			bool IsWait			= false;
			S_WorkerOrder stData	= m_listOrder[0];
			while(E_STATE.Move == m_eState) {
				// After arrival the NPC waits one scaled time unit, then takes on the state stored
				// in the order, such as Cook, Gather or a skill state.
				if(IsWait) {
					fTime				+= Time.deltaTime * m_fTimeAcc * PFMgrOption.timeScale;
					if(1f <= fTime) {
						m_eState		= (E_STATE)stData.nState;
					}
				} else if(null == m_listPath || 1 == m_listPath.Count) {
					Vector2 ptSel		= (null != m_listPath) ? m_listPath[m_nSelPath] : Vector2.zero;
					Vector3 vDstPos		= (null != m_listPath) ? EVDAZOIsoMetric.GetSel2Pixel(PFConfig.m_ptTileSize, (int)ptSel.x, (int)ptSel.y, true) : m_objSprite.cachedTransform.position;
			    	IsWait				= true;
		    	    m_objSprite.selDirection	= EVDAZOMath.GetDirection(m_objSprite.cachedTransform.position, vDstPos);
			    	// Order state 4 is SetTable, so the cook is carrying food and uses the carry
			    	// motions (5 standing, 2 walking) instead of 0 and 1.
			    	if(4 == (int)(stData.nState)) {
		    	    	_SetGatherFoodMotion(5);
					} else {
		    	    	m_objSprite.selMotion	= 0;
					}
					yield return StartCoroutine(AnimationTransitionState());
				} else {
					Vector3	vSrcPos				= m_objSprite.cachedTransform.position;
					Vector2	ptSel				= m_listPath[m_nSelPath];
					Vector3 vDstPos				= EVDAZOIsoMetric.GetSel2Pixel(PFConfig.m_ptTileSize, (int)ptSel.x, (int)ptSel.y, true);
		    		if(EVDAZOMath.Moving(ref vSrcPos, vDstPos, m_fSpeed * (Time.deltaTime * m_fTimeAcc * PFMgrOption.timeScale))) {
						// When a target is set, each arrived cell rechecks its place; if the place
						// is gone or its cell differs from m_ptTarget, the path is rebuilt from
						// the current cell.
						if(-1 != m_nTargetIndex) {
							S_Place stPlace;
				    		if(PFMgr.Inst.m_Interior.GetPlaceData(m_nTargetIndex, out stPlace)) {
								int		nPosInfo	= FindObjectPosition(stPlace.strCrashPos, false, false);
								int		nLocalX		= 0;
								int		nLocalY		= 0;
								if(-1 != nPosInfo) {
									nLocalX		= (nPosInfo % 4);
									nLocalY		= (nPosInfo / 4);
								}
								
					    		if(m_ptTarget.x != stPlace.nX + nLocalX || m_ptTarget.y != (stPlace.nY + nLocalY)) {
					    			_GeneratePath();
					    			continue;
				    			}
							} else {
				    			_GeneratePath();
								continue;
			    			}
						}
		    			// Same end rule as FreeTargetMoveState: the last cell is faced, not
		    			// entered.
		    			if((m_listPath.Count - 2) == m_nSelPath) {
		    				IsWait				= true;
		    				ptSel				= m_listPath[m_nSelPath + 1];
							vDstPos				= EVDAZOIsoMetric.GetSel2Pixel(PFConfig.m_ptTileSize, (int)ptSel.x, (int)ptSel.y, true);
			    	    	m_objSprite.selDirection	= EVDAZOMath.GetDirection(m_objSprite.cachedTransform.position, vDstPos);
			    	    	if(4 == (int)(stData.nState)) {
		    	    			_SetGatherFoodMotion(5);
							} else {
			    	    		m_objSprite.selMotion	= 0;
							}
							yield return StartCoroutine(AnimationTransitionState());
				    	} else {
				    		++m_nSelPath;
				    	}
			    	} else {
			    		m_objSprite.selDirection	= EVDAZOMath.GetDirection(m_objSprite.cachedTransform.position, vDstPos);
			    		if(4 == (int)(stData.nState)) {
		    	    		_SetGatherFoodMotion(2);
						} else {
			    	    	m_objSprite.selMotion		= 1;
						}
					}
					m_objSprite.cachedTransform.position	= vSrcPos;
				}
				yield return new WaitForEndOfFrame();
			}
		}
		
		// Carried food is hidden and the target cleared when leaving Move, whatever the next state
		// is.
		if(null != m_PartsFood) {
			m_PartsFood.gameObject.SetActive(false);
			m_IsShowFood				= false;
		}
		m_nTargetIndex					= -1;
		m_objSprite.selMotion			= 0;
		yield return StartCoroutine(AnimationTransitionState());
		_NextState(m_eState.ToString());
	}
	private IEnumerator			FoodDropState							()
	{
		m_objSprite.selMotion	= 6;
		yield return new WaitForEndOfFrame();
		// Waits for two loops of motion 6, polled every 0.1 s.
		while(E_STATE.FoodDrop == m_eState && 2 > m_objSprite.loopCount) {
			yield return new WaitForSeconds(0.1f);
		}
		// A Strength skill shows its item points over the order's main food image, or with no
		// anchor object when that food is not found.
		int nSel			= m_SkillMgr.FindSel(E_NPC_SKILL.Strength);
		if(-1 != nSel) {
			PFSkillStengthCook pSkill		= (PFSkillStengthCook)m_SkillMgr.listSkill[nSel];
			if(null != pSkill) {
				S_WorkerOrder stData	= m_listOrder[0];
				S_MainFood stFood		= PFMgr.Inst.m_MainFood.Find(stData.nObjIndex);
				PFMgr.Inst.m_User.ShowPointStateItem(pSkill.id, (int)pSkill.amount, pSkill.isGood, PFUIDataMgr.E_DLGPOINT.Item, (null == stFood) ? null : stFood.objectMainFood.image.gameObject, PFData.Inst.cameraInterior);
			}
		}
		
		PFMgr.Inst.m_NPC.DeleteOrder(m_eType, 0);
		_CheckOrder();
		// The skill ends after the order is removed, whether or not a Strength skill was found.
		m_SkillMgr.EndSkill();
		_NextState(m_eState.ToString());
	}
	private IEnumerator			TalkState								()
	{
		bool IsFX				= true;
		m_objSprite.selMotion	= 7;
		// The head order's guest is flagged as talking for the whole animation and cleared below.
		PFMgr.Inst.m_NPC.SetGuestTalk(m_listOrder[0].nGuestIndex, -1, true);
		yield return new WaitForEndOfFrame();
		while(E_STATE.Talk == m_eState && 2 > m_objSprite.loopCount) {
			// The effect fires on the first completed loop; clearing IsFX keeps it from repeating
			// on later ticks.
			if(IsFX && 1 == m_objSprite.loopCount) {
				int nSel			= m_SkillMgr.FindSel(E_NPC_SKILL.Talk);
				if(-1 != nSel) {
					PFSkillTalkCook pSkill			= (PFSkillTalkCook)m_SkillMgr.listSkill[nSel];
					if(null != pSkill) {
						S_MainFood stFood				= PFMgr.Inst.m_MainFood.Find(pSkill.id);
						// ShowPointStateFood reads stFood.nFoodID and the lines after it also use
						// stFood directly, so this block runs only when Find returns an entry.
						if(null != stFood) {
							PFMgr.Inst.m_User.ShowPointStateFood(stFood.nFoodID, (int)pSkill.amount, pSkill.isGood, PFUIDataMgr.E_DLGPOINT.Food, stFood.objectMainFood.image.gameObject, PFData.Inst.cameraInterior);
							
							// The bomb sprite sits on the food image, one depth above it, so it
							// draws in front.
							objSpriteBomb.cachedTransform.position	= stFood.objectMainFood.image.cachedTransform.position;
							objSpriteBomb.depth						= stFood.objectMainFood.image.depth + 1;
							objSpriteBomb.gameObject.SetActive(true);
						}
					}
				}
				IsFX						= false;
			}
			yield return new WaitForSeconds(0.1f);
		}
		
		PFMgr.Inst.m_NPC.SetGuestTalk(m_listOrder[0].nGuestIndex, -1, false);
		m_objSprite.selMotion	= 0;
		yield return StartCoroutine(AnimationTransitionState());
		PFMgr.Inst.m_NPC.DeleteOrder(m_eType, 0);
		_CheckOrder();
		m_SkillMgr.EndSkill();
		_NextState(m_eState.ToString());
	}
	private IEnumerator			RunState								()
	{
		// Run covers 10 to 19 cells at double walking speed.
		int 	nMoveTotal			= UnityEngine.Random.Range(10, 20);
		int		nMoveCount			= 0;
		Vector3	vTarget				= Vector3.zero;
		Vector2	ptSrcSel			= Vector2.zero;
		Vector2	ptDstSel			= Vector2.zero;
		int 	nMoveDir			= m_objSprite.selDirection;
		bool	IsCheckMove			= true;
		yield return null;
		
		// Unlike the other loops this one does not check m_eState; it ends only after nMoveTotal
		// cells.
		while(nMoveCount < nMoveTotal) {
    	    if(IsCheckMove) {
				ptSrcSel			= EVDAZOIsoMetric.GetPixel2Sel(PFConfig.m_ptTileSize, m_objSprite.cachedTransform.position);
				ptDstSel			= ptSrcSel + EVDAZOMath.GetSelDirection(nMoveDir);
				// A blocked cell turns the NPC to the next of the four directions and tries again
				// next frame.
				if(PFMgr.Inst.m_Interior.IsMoving((int)ptDstSel.x, (int)ptDstSel.y)) {
					vTarget				= EVDAZOIsoMetric.GetSel2Pixel(PFConfig.m_ptTileSize, (int)ptDstSel.x, (int)ptDstSel.y, true);
					IsCheckMove			= false;
					m_objSprite.selDirection	= nMoveDir;
				} else {
					++nMoveDir;
					nMoveDir			= nMoveDir % 4;
					yield return new WaitForEndOfFrame();
				}
    	    }
    	    
    	    if(false == IsCheckMove) {
    			// Motion 11 interrupts the run: once its animation ends the NPC waits 0.5 s,
    			// returns to motion 0 and keeps running.
    			if(11 == m_objSprite.selMotion) {
    				if(m_objSprite.isEndAnimation) {
    					yield return new WaitForSeconds(0.5f);
    					m_objSprite.selMotion		= 0;
						yield return StartCoroutine(AnimationTransitionState());
    				}
    			} else {
					Vector3	vSrcPos				= m_objSprite.cachedTransform.position;
					if(EVDAZOMath.Moving(ref vSrcPos, vTarget, (m_fSpeed * 2f) * (Time.deltaTime * m_fTimeAcc * PFMgrOption.timeScale))) {
		    			++nMoveCount;
		    			// The interruption starts at the middle cell by integer halving, for
		    			// example cell 7 of 15.
		    			if((0 + nMoveTotal / 2) == nMoveCount) {
		    				m_objSprite.selMotion	= 11;
		    			}
				    	IsCheckMove					= true;
					} else {
				    	m_objSprite.selMotion		= 8;
					}
					m_objSprite.cachedTransform.position	= vSrcPos;
				}
				yield return new WaitForEndOfFrame();
			}
		}
		m_objSprite.selMotion	= 0;
		yield return StartCoroutine(AnimationTransitionState());
		PFMgr.Inst.m_NPC.DeleteOrder(m_eType, 0);
		_CheckOrder();
		m_SkillMgr.EndSkill();
		_NextState(m_eState.ToString());
	}
	private IEnumerator			ScatterState							()
	{
		S_FoodTable stFoodTable	= PFMgr.Inst.m_FoodTable.Find(m_listOrder[0].nTableIndex);
		// The scatter motion plays only when the table exists, holds a food and shows an amount
		// above zero; the order is removed either way.
		if(null != stFoodTable && 0 != stFoodTable.nFoodID && 0 < stFoodTable.vcViewAmount.value) {
			m_objSprite.selMotion	= 9;
			yield return new WaitForEndOfFrame();
			while(E_STATE.Scatter == m_eState && 4 > m_objSprite.loopCount) {
				yield return new WaitForSeconds(0.1f);
			}
		}
		PFMgr.Inst.m_NPC.DeleteOrder(m_eType, 0);
		_CheckOrder();
		_NextState(m_eState.ToString());
	}
	private IEnumerator			HandleState								()
	{
		m_objSprite.selMotion	= 10;
		yield return new WaitForEndOfFrame();
		// Plays three loops of motion 10, then a Handle skill shows its time points at the order's
		// food.
		while(E_STATE.Handle == m_eState && 3 > m_objSprite.loopCount) {
			yield return new WaitForSeconds(0.1f);
		}
		int nSel			= m_SkillMgr.FindSel(E_NPC_SKILL.Handle);
		if(-1 != nSel) {
			PFSkillHandleCook pSkill		= (PFSkillHandleCook)m_SkillMgr.listSkill[nSel];
			if(null != pSkill) {
				S_WorkerOrder stData	= m_listOrder[0];
				S_MainFood stFood		= PFMgr.Inst.m_MainFood.Find(stData.nObjIndex);
				PFMgr.Inst.m_User.ShowPointStateTime((int)pSkill.amount, pSkill.isGood, PFUIDataMgr.E_DLGPOINT.Time, (null == stFood) ? null : stFood.objectMainFood.image.gameObject, PFData.Inst.cameraInterior);
			}
		}
		
		PFMgr.Inst.m_NPC.DeleteOrder(m_eType, 0);
		_CheckOrder();
		m_SkillMgr.EndSkill();
		_NextState(m_eState.ToString());
	}
	
	private void 				_GeneratePath							()
	{
		// Always reads order 0, so every caller first checks that m_listOrder is not empty.
		S_WorkerOrder stData	= m_listOrder[0];
		int nIndex				= stData.nObjIndex;
		// Run starts at once with no walking. The four skill states set here are replaced by Move
		// below when their place exists, so they start only after MoveState arrives; SetTable
		// targets the table index instead of nObjIndex.
		switch((E_STATE)stData.nState) {
			case E_STATE.Run:
				m_eState					= (E_STATE)stData.nState;
				return;
			case E_STATE.FoodDrop:
			case E_STATE.Talk:
			case E_STATE.Scatter:
			case E_STATE.Handle:
				m_eState					= (E_STATE)stData.nState;
				break;
    		case E_STATE.SetTable:
				nIndex						= stData.nTableIndex;
    			break;
		}
		// Cleared first so that a missing place leaves no stale target.
		m_nTargetIndex				= -1;
		
		S_Place stPlace;
    	if(PFMgr.Inst.m_Interior.GetPlaceData(nIndex, out stPlace)) {
    		// SetTable skips the crash position, so the path goes straight to the table origin and
    		// no extra cell is appended.
    		int		nPosInfo		= (4 == (int)(stData.nState)) ? -1 : FindObjectPosition(stPlace.strCrashPos, false, false);
    		Vector2 ptDstSel		= Vector2.zero;
    		int		nLocalX			= 0;
    		int		nLocalY			= 0;
    		
    		ptDstSel.x	= stPlace.nX;
    		ptDstSel.y	= stPlace.nY;
    		
    		if(-1 != nPosInfo) {
    			nLocalX	= (nPosInfo % 4);
				nLocalY	= (nPosInfo / 4);
			}
			
    		m_nTargetIndex			= nIndex;
    		m_ptTarget.x			= stPlace.nX + nLocalX;
    		m_ptTarget.y			= stPlace.nY + nLocalY;
			m_eState				= E_STATE.Move;
			
			Vector2 ptSel			= EVDAZOIsoMetric.GetPixel2Sel(PFConfig.m_ptTileSize, m_objSprite.cachedTransform.position);
			_GeneratePath((int)ptSel.x, (int)ptSel.y, (int)(ptDstSel.x + nLocalX), (int)(ptDstSel.y + nLocalY));
			// With no path the order is dropped and any matching skill ended; otherwise the place
			// origin is appended so the walk ends facing the object.
			if(null == m_listPath) {
				_CheckEndSkill((E_STATE)stData.nState);
				m_listOrder.RemoveAt(0);
			} else {
        		if(-1 != nPosInfo) {
	        		m_listPath.Add(ptDstSel);
        		}
			}
		}
	}
	private void				_CheckOrder								()
	{
		// Called after an order is deleted or changed: an empty queue gives Free, otherwise the
		// next order is routed.
		if(0 == m_listOrder.Count) {
			m_eState	= E_STATE.Free;
		} else {
			_GeneratePath();
		}
	}
	private void				_CheckEndSkill							(E_STATE eState)
	{
		// Only the four skill states end a skill; any other state leaves m_SkillMgr alone.
		switch(eState) {
    		case E_STATE.FoodDrop:
    		case E_STATE.Talk:
    		case E_STATE.Scatter:
    		case E_STATE.Handle:
    			m_SkillMgr.EndSkill();
    			break;
		}
	}
}
