/*
 * Drives a serving worker NPC as a state machine built from coroutines: most *State coroutines
 * loop while m_eState holds their own value and then pass the state's name to _NextState. Work
 * arrives as S_WorkerOrder entries in m_listOrder. The idle and walking loops check that list and
 * call _GeneratePath, which routes to the front order's target and switches to Move. MoveState
 * walks m_listPath, waits briefly on arrival, and then switches to the order's nState. The work
 * states act on food tables and guests, delete the front order and call _CheckOrder, which picks
 * the next order or falls back to Free.
 */
using System.Collections.Generic;
using UnityEngine;

public class PFObjectNPCServing : PFObjectNPC
{
	//! 상태 (F:Free/M:Move/G:Gather/S:Serving/C:Cleaning)
	public enum E_STATE
	{
		Init = 0,
		Free = 1,				//! 정지
		Gather = 2,				//! 수거 [* 제일 처음 받은 요청으로 수거를 수행한다.]
		Serving = 3,			//! 음식 전달
		Cleaning = 4,			//! 치우기
		Move = 5,				//! 이동
		FreeWait = 10,			//! 자유 대기
		FreeRandomMove = 11,	//! 자유 랜덤 이동
		FreeTargetMove = 12,	//! 자유 타겟 이동
		FreeTotal = 13,
		AllServe = 20,			//! 전부 서빙
		Talk = 21,				//! 말걸기
		Scatter = 22,			//! 빨리 흩뿌리기
		Handle = 23,			//! 오픈 시간 단축
		Total = 24,
	};
	/// <summary>
	/// The state loops test this value, so setting it from outside ends the running loop at its
	/// next check.
	/// </summary>
	private E_STATE m_eState;	//! 상태
	public E_STATE state { get { return m_eState; } set { m_eState = value; } }

	/// <summary>
	/// Sale price of the gathered food, set in GatherState or AllServeState and passed to
	/// EnableEat; it stays 0 when no stock was taken.
	/// </summary>
	private int m_nPrice;	//! 가격
	/// <summary>
	/// Copied from the front order's nPrice in _GeneratePath and passed to SetGuestTalk by
	/// TalkState.
	/// </summary>
	private int m_nSkillPrice;	//! 가격

	//! 이동
	private int m_nTargetIndex = -1;				//! 타겟 테이블 인덱스
	/// <summary>
	/// Set together with m_nTargetIndex by _GeneratePath. MoveState compares this cell with the
	/// place's current cell at each waypoint, and an index of -1 turns that check off.
	/// </summary>
	private Vector2 m_ptTarget = Vector2.zero;	//! 타겟 도착 위치

	public override void Start()
	{
		base.Start();

		StartCoroutine(InitState());
	}

	void Update()
	{
		// Keeps the carried food sprite in step with m_IsShowFood and hides it while the edit-mode
		// input object is active. SetActive is called only when visibility changes.
		if (null != m_PartsFood)
		{
			bool IsShow = m_IsShowFood && !PFData.Inst.inputEditMode.gameObject.activeSelf;
			if (m_PartsFood.gameObject.activeSelf != IsShow)
			{
				m_PartsFood.gameObject.SetActive(IsShow);
			}
		}
	}

	System.Collections.IEnumerator InitState()
	{
		int nItemIndex = -1;
		// The NPC spawns on the door cell unless a food table supplies a better cell below.
		Vector2 ptSel = PFMgr.Inst.m_Interior.doorSel;

		nItemIndex = PFMgr.Inst.m_FoodTable.FindRandomIndex();
		S_Place stPlace;

		// Only a positive index that has place data moves the spawn point.
		if (0 < nItemIndex && PFMgr.Inst.m_Interior.GetPlaceData(nItemIndex, out stPlace))
		{
			int nPosInfo = FindObjectPosition(stPlace.strCrashPos, false, false);

			if (-1 != nPosInfo)
			{
				// The crash position index packs a cell in a grid four wide. For example, 6 gives
				// local x 2 and y 1, which are added to the place's origin cell.
				int nLocalX = nPosInfo % 4;
				int nLocalY = nPosInfo / 4;

				ptSel.x = stPlace.nX + nLocalX;
				ptSel.y = stPlace.nY + nLocalY;
			}
		}
		
		m_objSprite.selMotion = 0;
		Vector3 vPos = EVDAZOIsoMetric.GetSel2Pixel(PFConfig.m_ptTileSize, (int)ptSel.x, (int)ptSel.y, true);
		m_objSprite.cachedTransform.transform.position = vPos;

		yield return StartCoroutine(AnimationTransitionState());

		m_eState = E_STATE.Free;
		yield return null;

		_NextState(m_eState.ToString());
	}

	System.Collections.IEnumerator FreeState()
	{
		Vector2 ptSel = EVDAZOIsoMetric.GetPixel2Sel(PFConfig.m_ptTileSize, m_objSprite.cachedTransform.position);

		// Standing on the door cell forces a move: fTime starts at fTotal, so the first tick
		// already passes the wait.
		bool IsMove = PFMgr.Inst.m_Interior.doorSel == ptSel;
		// With integer arguments Random.Range excludes the upper bound, so the total here is 1.
		float fTotal = Random.Range(1, 2);
		float fTime = IsMove ? fTotal : 0.0f;

		yield return null;

		while (E_STATE.Free==m_eState)
		{
			if (0 < m_listOrder.Count)
			{
				_GeneratePath();
			}
			else
			{
				// Each 0.1-second tick adds 0.1 plus the scaled frame time. At deltaTime 0.016
				// with timeAcc and timeScale at 1, a tick adds 0.116, so a total of 1 passes on
				// the ninth tick.
				fTime += (Time.deltaTime * timeAcc + 0.1f) * PFMgrOption.timeScale;

				//~.대기 시간 지났으면...
				if (fTotal < fTime)
				{
					// The integer range gives 10, 11 or 12 (FreeWait, FreeRandomMove or
					// FreeTargetMove). From the door cell the lower bound becomes 11, so plain
					// waiting is skipped.
					m_eState = (E_STATE)Random.Range(10 + (IsMove ? 1 : 0), 13);
					IsMove = false;
				}
			}

			yield return new WaitForSeconds(0.1f);
		}

		_NextState(m_eState.ToString());
	}

	System.Collections.IEnumerator FreeWaitState()
	{
		float fTime = 0.0f;
		float fTotal = Random.Range(1, 2);

		while (E_STATE.FreeWait == m_eState && fTime < fTotal)
		{
			if (0 < m_listOrder.Count)
			{
				_GeneratePath();
			}
			else
			{
				// Unlike FreeState, this accumulation leaves out timeAcc.
				fTime += (Time.deltaTime + 0.1f) * PFMgrOption.timeScale;
			}

			yield return new WaitForSeconds(0.1f);
		}

		m_eState = E_STATE.Free;
		yield return null;

		_NextState(m_eState.ToString());
	}

	/// <summary>
	/// Wanders one cell at a time: IsInitMove picks the next cell, IsCheckMove tests that it is
	/// walkable, and the else branch steps toward it each frame.
	/// </summary>
	System.Collections.IEnumerator FreeRandomMoveState()
	{
		int nMoveDir = 0;
		// The integer range gives 3 to 19 steps.
		int nTotalMove = Random.Range(3, 20);
		int nMoveCount = 0;

		Vector2 ptSrcSel = Vector2.zero;
		Vector2 ptDstSel = Vector2.zero;
		Vector3 vTarget = Vector3.zero;

		bool IsCheckMove = true;
		bool IsInitMove = true;
		bool IsRandomDir = true;
		bool IsChangeDir = true;

		yield return null;

		while (E_STATE.FreeRandomMove == m_eState)
		{
			if (IsInitMove)
			{
				if (0 < m_listOrder.Count)
				{
					_GeneratePath();
				}
				else
				{
					ptSrcSel = EVDAZOIsoMetric.GetPixel2Sel(PFConfig.m_ptTileSize, m_objSprite.cachedTransform.position);

					if (IsChangeDir)
					{
						//~.못벗어나면...
						if (false == _IsEnableMoving(ptSrcSel))
						{
							// The NPC is boxed in, so it stands idle and keeps its old direction.
							m_objSprite.selMotion = 0;
						}
						else
						{
							// Takes a random direction from m_listDir when IsRandomDir is set;
							// otherwise it takes the next of four directions in turn.
							nMoveDir = (IsRandomDir) ? Random.Range(0, m_listDir.Count) : (nMoveDir + 1) % 4;
						}
					}

					ptDstSel = ptSrcSel + EVDAZOMath.GetSelDirection(nMoveDir);
					IsInitMove = false;
					IsRandomDir = false;
				}
			}

			if (IsCheckMove)
			{
				// A blocked cell sends the loop back to choose again with IsRandomDir off, so the
				// direction rotates by one.
				if (PFMgr.Inst.m_Interior.IsMoving((int)ptDstSel.x, (int)ptDstSel.y))
				{
					vTarget = EVDAZOIsoMetric.GetSel2Pixel(PFConfig.m_ptTileSize, (int)ptDstSel.x, (int)ptDstSel.y, true);
					IsCheckMove = false;
					m_objSprite.selDirection = nMoveDir;
				}
				else
				{
					IsInitMove = true;
					IsChangeDir = true;
					IsRandomDir = false;
				}
			}
			else
			{
				Vector3 vSrcPos = m_objSprite.cachedTransform.position;

				//~.목표지점 도달하면...
				if (EVDAZOMath.Moving(ref vSrcPos, vTarget, m_fSpeed * (Time.deltaTime * timeAcc * PFMgrOption.timeScale)))
				{
					// A pending order takes over before the step count is checked.
					if (0 < m_listOrder.Count)
					{
						_GeneratePath();
						continue;
					}

					//~.랜덤 움직임 최대치 도달하면...
					if (nTotalMove < ++nMoveCount)
					{
						// The count is compared after the increment, so nTotalMove 3 ends the walk
						// on the fourth arrival.
						m_eState = E_STATE.Free;
						continue;
					}

					
					IsInitMove = true;
					IsCheckMove = true;
					// Each draw is true for 3000 of 10000 values. That is a 30 percent chance to
					// turn and, separately, a 30 percent chance to turn at random instead of
					// rotating.
					IsChangeDir =  (3000 > Random.Range(0, 10000)) ? true : false;
					IsRandomDir = (3000 > Random.Range(0, 10000)) ? true : false;
				}
				else
				{
					m_objSprite.selMotion = 1;
				}
				
				// Moving advanced vSrcPos by reference, and writing it back moves the sprite.
				m_objSprite.cachedTransform.position = vSrcPos;
			}

			yield return new WaitForEndOfFrame();
		}
		
		m_objSprite.selMotion = 0;
		yield return StartCoroutine(AnimationTransitionState());

		_NextState(m_eState.ToString());
	}

	System.Collections.IEnumerator FreeTargetMoveState()
	{
		int nIndex = 0;
		
		// An index of -1 means no place was found and the NPC returns to Free.
		if (-1 != (nIndex = _GetRandomTargetIndex(
			5,
			5,
			5,
			5,
			40,
			40
			)))
		{
			S_Place stPlace;

			if (PFMgr.Inst.m_Interior.GetPlaceData(nIndex, out stPlace))
			{
				int nPosInfo = FindObjectPosition(stPlace.strCrashPos, false, false);
				Vector2 ptDstSel = Vector2.zero;
				int nLocalX = 0, nLocalY = 0;
				ptDstSel.x = stPlace.nX;
				ptDstSel.y = stPlace.nY;
				
				if (-1 != nPosInfo)
				{
					nLocalX = nPosInfo % 4;
					nLocalY = nPosInfo / 4;
				}

				// Tries a direct path to the place's crash cell first and then
				// _GetTableLinkChairPath; it gives up only when both fail.
				Vector2 ptSel = EVDAZOIsoMetric.GetPixel2Sel(PFConfig.m_ptTileSize, m_objSprite.cachedTransform.position);

				//~.경로 생성 실패 했으면... [* 대상과 이동 경로가 서로 이어져 있지 않는다. 다른 대상이 막아서 도착하지 못한다.]
				if(false == _GeneratePath((int)ptSel.x, (int)ptSel.y, (int)ptDstSel.x + nLocalX, (int)ptDstSel.y + nLocalY) &&
					false == _GetTableLinkChairPath(stPlace.nItemIndex, 0, 0))
				{
					m_eState = E_STATE.Free;
				}
				else
				{
					if (-1 != nPosInfo)
					{
						// The place's origin cell is appended as a last entry that the walk faces
						// but never enters, which matches the Count - 2 check below.
						m_listPath.Add(ptDstSel);
					}
				}
			}
		}
		else
		{
			m_eState = E_STATE.Free;
		}

		yield return null;

		while(E_STATE.FreeTargetMove == m_eState)
		{
			// A one-entry path leaves nothing to walk, so the NPC faces that cell and returns to
			// Free.
			if(1 == m_listPath.Count)
			{
				Vector2 ptSel = m_listPath[m_nSelPath];
				Vector3 vDstPos = EVDAZOIsoMetric.GetSel2Pixel(PFConfig.m_ptTileSize, (int)ptSel.x, (int)ptSel.y, true);

				m_objSprite.selMotion = 0;
				m_objSprite.selDirection = EVDAZOMath.GetDirection(m_objSprite.cachedTransform.position, vDstPos);
				
				m_eState = E_STATE.Free;
				yield return StartCoroutine(AnimationTransitionState());
			}
			else if(null == m_listPath || m_listPath.Count <= m_nSelPath)
			{
				m_objSprite.selMotion = 0;
				m_eState = E_STATE.Free;
				yield return StartCoroutine(AnimationTransitionState());
			}
			else
			{
				Vector3 vSrcPos = m_objSprite.cachedTransform.position;
				Vector2 ptSel = m_listPath[m_nSelPath];
				Vector3 vDstPos = EVDAZOIsoMetric.GetSel2Pixel(PFConfig.m_ptTileSize, (int)ptSel.x, (int)ptSel.y, true);

				if (EVDAZOMath.Moving(ref vSrcPos, vDstPos, m_fSpeed * (Time.deltaTime * timeAcc * PFMgrOption.timeScale)))
				{
					// An order that arrived during the walk replaces the wander at the next
					// waypoint.
					if (0 < m_listOrder.Count)
					{
						_GeneratePath();
						continue;
					}

					//~.테이블에 도달 하면...
					if ((m_listPath.Count - 2) == m_nSelPath)
					{
						// Arrival is at the second-to-last waypoint. For a path of five entries
						// the walk stops at index 3 and turns toward index 4.
						ptSel = m_listPath[m_nSelPath + 1];
						vDstPos = EVDAZOIsoMetric.GetSel2Pixel(PFConfig.m_ptTileSize, (int)ptSel.x, (int)ptSel.y, true);

						m_objSprite.selDirection = EVDAZOMath.GetDirection(m_objSprite.cachedTransform.position, vDstPos);
						m_objSprite.selMotion = 0;

						m_eState = E_STATE.Free;
						yield return StartCoroutine(AnimationTransitionState());
					}
					else
					{
						m_nSelPath++;
					}
				}
				else
				{
					m_objSprite.selDirection = EVDAZOMath.GetDirection(m_objSprite.cachedTransform.position, vDstPos);
					m_objSprite.selMotion = 1;
				}

				m_objSprite.cachedTransform.position = vSrcPos;
			}			

			yield return new WaitForEndOfFrame();
		}

		_NextState(m_eState.ToString());
	}

	System.Collections.IEnumerator GatherState()
	{
		if (0 == m_listOrder.Count)
		{
			m_eState = E_STATE.Free;
		}
		else
		{
			//~.음식
			S_PartsFoodXml stPartsFoodXml;

			// Builds the carried food from XML, with the dish at layer 0 and nImageCnt image
			// layers after it. The food stays hidden until stock is actually taken.
			if (null != partsFood && PFXmlMgr.Inst.m_xmlPartsFood.GetData(m_listOrder[0].nFoodID, out stPartsFoodXml))
			{
				m_PartsFood.listImage.Clear();
				m_PartsFood.atlas = EVDAZOTexturePool.Inst.FindAtlas(0);

				m_PartsFood.SetImage(0, stPartsFoodXml.strDish);
				for (int a = 0; a < stPartsFoodXml.nImageCnt; ++a)
				{
					m_PartsFood.SetImage(a + 1, stPartsFoodXml.strImage[a]);
				}

				m_PartsFood.color = PFConfig.m_colorDefault;
				m_PartsFood.MakePixelPerfect();
				m_PartsFood.color = PFConfig.m_colorDefault;
				m_PartsFood.gameObject.SetActive(false);
				m_IsShowFood = false;
			}

			m_objSprite.selMotion = 0;
			yield return StartCoroutine(AnimationTransitionState());

			float fTime = 0.0f;

			while (E_STATE.Gather == m_eState)
			{
				// This loop ticks every frame. At deltaTime 0.016 and scales of 1 each frame adds
				// 0.116, so the 0.5 wait ends on the fifth frame.
				fTime += (Time.deltaTime * timeAcc + 0.1f) * PFMgrOption.timeScale;

				//~.수거 시간이 도달하면...
				if (0.5f < fTime)
				{
					//~.음식테이블 인덱스 없으면...
					int nFoodTableIndex = PFMgr.Inst.m_FoodTable.FindFoodTable(m_listOrder[0].nFoodID, m_listOrder[0].nAmount);
					
					// No food table can cover nFoodID and nAmount, so the order is dropped.
					if (-1 == nFoodTableIndex)
					{
						PFMgr.Inst.m_NPC.DeleteOrder(m_eType, 0);
					}
					else
					{
						// The order now carries Serving (3). _CheckOrder below routes to the
						// guest's table, and MoveState shows the carrying motion.
						m_listOrder[0].nState = 3;
						m_nPrice = 0;

						//~.혼자 하면
						if ("0" == PFMgr.Inst.m_Friend.index)
						{
							// Stock is deducted, the sale sent and the price taken only when
							// m_Friend.index is "0". Otherwise, or if UpdateFoodTable returns a
							// negative amount, m_nPrice stays 0 and no food is shown.
							int nAmount = PFMgr.Inst.m_FoodTable.UpdateFoodTable(nFoodTableIndex, m_listOrder[0].nFoodID, -m_listOrder[0].nAmount);

							if (0 <= nAmount)
							{
								PFMgr.Inst.m_FoodTable.UpdatenViewFoodTable(nFoodTableIndex, m_listOrder[0].nFoodID, -m_listOrder[0].nAmount);
								PFWebSendCook.FoodTableSale(nFoodTableIndex, nAmount);
								m_nPrice = PFMgr.Inst.m_FoodTable.GetFoodPrice(nFoodTableIndex, true);
							}
						}

						//~.가격이 있으면...
						if (0 < m_nPrice)
						{
							m_IsShowFood = true;

							_SetGatherFoodMotion(3);

							PFMgr.Inst.m_NPC.SetGuestOrderFood(m_listOrder[0].nGuestIndex);
							yield return StartCoroutine(AnimationTransitionState());
						}
					}

					// With the same front order, now marked 3, this routes toward serving.
					_CheckOrder();
				}

				yield return new WaitForEndOfFrame();
			}
		}

		_NextState(m_eState.ToString());
	}

	System.Collections.IEnumerator ServingState()
	{
		// The guest gets its food at m_nPrice, which is 0 when GatherState took no stock.
		PFMgr.Inst.m_NPC.EnableEat(m_listOrder[0].nGuestIndex, m_nPrice);

		m_objSprite.selMotion = 0;
		yield return StartCoroutine(AnimationTransitionState());

		float fTime = 0.0f;

		// Uses the same 0.5 threshold as gathering but ticks every 0.1 seconds.
		while (E_STATE.Serving==m_eState && 0.5f > fTime)
		{
			fTime += (Time.deltaTime * timeAcc + 0.1f) * PFMgrOption.timeScale;
			yield return new WaitForSeconds(0.1f);
		}

		PFMgr.Inst.m_NPC.DeleteOrder(m_eType, 0);
		_CheckOrder();

		_NextState(m_eState.ToString());
	}

	System.Collections.IEnumerator CleaningState()
	{
		// Without an order the state only resets the motion and moves on.
		if (0 < m_listOrder.Count)
		{
			int nTableIndex = m_listOrder[0].nTableIndex;
			// The table's clear-state dialog is cleared only when it exists and is active.
			PFDlgClearState dlg = PFUIDataMgr.FindDlgClearState(nTableIndex);

			//~.테이블 상태창 이고 Enable 이면...
			if (null != dlg && dlg.gameObject.activeSelf)
			{
				dlg.Clear();
			}

			m_objSprite.selMotion = 4;
			yield return new WaitForEndOfFrame();

			float fTime = 0.0f;

			// Needs 1.0 of accumulated time; at 0.116 per tick that is nine ticks.
			while (E_STATE.Cleaning == m_eState && 1.0f > fTime)
			{
				fTime += (Time.deltaTime * timeAcc + 0.1f) * PFMgrOption.timeScale;

				yield return new WaitForSeconds(0.1f);
			}

			PFMgr.Inst.m_NPC.DeleteOrder(m_eType, 0);
		}

		_CheckOrder();

		m_objSprite.selMotion = 0;
		yield return StartCoroutine(AnimationTransitionState());

		_NextState(m_eState.ToString());
	}
	
	System.Collections.IEnumerator MoveState()
	{
		float fTime = 0.0f;

		yield return null;

		// IsWait is set on arrival, after which the loop counts 0.5 of time before switching to
		// the order's own state.
		bool IsWait = false;

		while (E_STATE.Move == m_eState)
		{
			if (0 == m_listOrder.Count)
			{
				m_eState = E_STATE.Free;
				m_objSprite.selMotion = 0;
				yield return StartCoroutine(AnimationTransitionState());
			}
			//~.대기 해야 하면...
			else if (IsWait)
			{
				// This timer has no 0.1 per-tick extra, so 0.5 is half a second at a scale of 1.
				fTime += Time.deltaTime * timeAcc * PFMgrOption.timeScale;

				//~.대기 시간이 도달하면...
				if (0.5f <= fTime)
				{
					// Casting nState hands control to Gather, Serving, Cleaning or a skill state.
					m_eState = (E_STATE)m_listOrder[0].nState;
				}
			}
			//~.목표 도착 하면...
			else if (1 == m_listPath.Count)
			{
				// A one-entry path means the NPC arrives without walking: it faces that cell and
				// waits.
				Vector2 ptSel = m_listPath[m_nSelPath];
				Vector3 vDstPos = EVDAZOIsoMetric.GetSel2Pixel(PFConfig.m_ptTileSize, (int)ptSel.x, (int)ptSel.y, true);

				IsWait = true;

				m_objSprite.selDirection = EVDAZOMath.GetDirection(m_objSprite.cachedTransform.position, vDstPos);
				// nState 3 is Serving, so the food-carrying motion is shown: motion 3 while
				// standing and motion 2 while walking.
				if (3 == m_listOrder[0].nState)
				{
					_SetGatherFoodMotion(3);
				}
				else
				{
					m_objSprite.selMotion = 0;
				}

				yield return StartCoroutine(AnimationTransitionState());
			}
			else
			{
				// Keeps m_nSelPath inside a path that a rebuild may have shortened.
				if (m_nSelPath >= m_listPath.Count)
				{
					m_nSelPath = m_listPath.Count - 1;
				}
				
				Vector3 vSrcPos = m_objSprite.cachedTransform.position;
				Vector2 ptSel = m_listPath[m_nSelPath];
				Vector3 vDstPos = EVDAZOIsoMetric.GetSel2Pixel(PFConfig.m_ptTileSize, (int)ptSel.x, (int)ptSel.y, true);

				if (EVDAZOMath.Moving(ref vSrcPos, vDstPos, m_fSpeed * (Time.deltaTime * timeAcc * PFMgrOption.timeScale)))
				{
					//~.경로 이동 체크... [* 지금 경로와 맞지 않으면 다시 구한다.]
					if (-1 != m_nTargetIndex)
					{
						S_Place stPlace;

						// At each waypoint the target place is read again. If it is gone, or its
						// crash cell no longer equals m_ptTarget, the path is rebuilt from here.
						if (PFMgr.Inst.m_Interior.GetPlaceData(m_nTargetIndex, out stPlace))
						{
							int nPosInfo = FindObjectPosition(stPlace.strCrashPos, false, false);
							int nLocalX = 0, nLocalY = 0;

							if (-1 != nPosInfo)
							{
								nLocalX = nPosInfo % 4;
								nLocalY = nPosInfo / 4;
							}

							if (m_ptTarget.x != stPlace.nX + nLocalX || m_ptTarget.y != stPlace.nY + nLocalY)
							{
								_GeneratePath();
								continue;
							}
						}
						else
						{
							_GeneratePath();
							continue;
						}
					}

					//~.목표지점 도달하면...
					if ((m_listPath.Count - 2) == m_nSelPath)
					{
						// Uses the same arrival rule as FreeTargetMove: stop at Count - 2 and face
						// the last entry.
						IsWait = true;
						ptSel = m_listPath[m_nSelPath + 1];
						vDstPos = EVDAZOIsoMetric.GetSel2Pixel(PFConfig.m_ptTileSize, (int)ptSel.x, (int)ptSel.y, true);

						m_objSprite.selDirection = EVDAZOMath.GetDirection(m_objSprite.cachedTransform.position, vDstPos);

						if (3 == m_listOrder[0].nState)
						{
							_SetGatherFoodMotion(3);
						}
						else
						{
							m_objSprite.selMotion = 0;
						}

						yield return StartCoroutine(AnimationTransitionState());
					}
					else
					{
						m_nSelPath++;
					}
				}
				else
				{
					m_objSprite.selDirection = EVDAZOMath.GetDirection(m_objSprite.cachedTransform.position, vDstPos);

					if (3 == m_listOrder[0].nState)
					{
						_SetGatherFoodMotion(2);
					}
					else
					{
						m_objSprite.selMotion = 1;
					}
				}

				m_objSprite.cachedTransform.position = vSrcPos;
			}

			yield return new WaitForEndOfFrame();
		}

		if (null != m_PartsFood)
		{
			m_PartsFood.gameObject.SetActive(false);
			m_IsShowFood = false;
		}

		// Turns the waypoint check off until the next _GeneratePath.
		m_nTargetIndex = -1;
		m_objSprite.selMotion = 0;
		yield return StartCoroutine(AnimationTransitionState());

		_NextState(m_eState.ToString());
	}

	System.Collections.IEnumerator AllServeState()
	{
		int nFoodTableIndex = -1;

		// Ends the running skill and hides the carried food before the throw animation.
		m_SkillMgr.EndSkill();

		if (null != m_PartsFood)
		{
			m_PartsFood.gameObject.SetActive(false);
			m_IsShowFood = false;
		}

		m_objSprite.selMotion = 5;
		yield return new WaitForEndOfFrame();

		// Builds one height value per 0.033-second tick: a falling ramp, a pause of zeros, then
		// the ramp reversed and negated.
		Queue<float> queueSpeed = new Queue<float>();
		Stack<float> stackSpeed = new Stack<float>();

		{
			float fSpeed = 0.1f, fDec = 0.01f;

			while (0.0001f < fSpeed)
			{
				queueSpeed.Enqueue(fSpeed);
				stackSpeed.Push(fSpeed);

				// Mathf.Max stops the subtraction below 0, so the loop test ends the ramp.
				fSpeed = Mathf.Max(0, fSpeed -= fDec);
			}

			// Pads the curve toward 1.28 seconds. If the ramp has ten steps, (1.28 - 10 * 2 *
			// 0.033) / 0.033 = 18.8, which rounds up to 19 zero ticks, for 39 ticks in all.
			int nDelayCount = Mathf.CeilToInt((1.28f - stackSpeed.Count * 2.0f * 0.033f) / 0.033f);

			//~.딜레이
			for (int a = 0; a < nDelayCount; ++a)
			{
				queueSpeed.Enqueue(0.0f);
			}

			while (0 < stackSpeed.Count)
			{
				queueSpeed.Enqueue(-stackSpeed.Pop());
			}
		}

		// With 39 ticks nHalf is 19, so orders are handed out after the twentieth value, during
		// the pause.
		int nHalf = queueSpeed.Count / 2;
		
		float fTime = 0.0f;

		while (0 < queueSpeed.Count)
		{
			// Time is used in fixed 0.033 steps, several per frame if needed. The half check runs
			// after each single dequeue, so it fires once.
			fTime += Time.deltaTime * PFMgrOption.timeScale;

			while (0.033f <= fTime && 0 < queueSpeed.Count)
			{
				float fHeight = queueSpeed.Dequeue();
				fTime -= 0.033f;

				//~.절반 뿌렸으면...
				if (nHalf == queueSpeed.Count)
				{
					// Walks backward so that RemoveAt does not skip entries.
					for (int a = m_listOrder.Count - 1; 0 <= a; --a)
					{
						S_WorkerOrder stOrder = m_listOrder[a];

						switch ((E_STATE)stOrder.nState)
						{
							//~.서빙
							case E_STATE.Serving:
								{
									// Serving orders are fed at the current m_nPrice, which a
									// Gather case reached earlier in this pass may have set.
									PFMgr.Inst.m_NPC.EnableEat(stOrder.nGuestIndex, m_nPrice);
									m_listOrder.RemoveAt(a);
									break;
								};
							//~.수거
							case E_STATE.Gather:
								{
									nFoodTableIndex = PFMgr.Inst.m_FoodTable.FindFoodTable(stOrder.nFoodID, stOrder.nAmount);

									//~.음식 테이블 탐색, 인벤토리 공간 하나 이상이 있어야 가능.
									if (-1 != nFoodTableIndex)
									{
										int nAmount = PFMgr.Inst.m_FoodTable.UpdateFoodTable(nFoodTableIndex, stOrder.nFoodID, -stOrder.nAmount);

										if (0 <= nAmount)
										{
											m_nPrice = PFMgr.Inst.m_FoodTable.GetFoodPrice(nFoodTableIndex, true);
											PFMgr.Inst.m_FoodTable.UpdatenViewFoodTable(nFoodTableIndex, stOrder.nFoodID, -stOrder.nAmount);									 
											PFMgr.Inst.m_NPC.SetGuestOrderFood(stOrder.nGuestIndex);
											PFMgr.Inst.m_NPC.EnableEat(stOrder.nGuestIndex, m_nPrice);	//손님에게 서빙.
											PFWebSendCook.FoodTableSale(nFoodTableIndex, nAmount);
										}
										else
										{
											m_nPrice = 0;
										}

										// A Gather order is removed whenever a table was found,
										// even if the stock update returned a negative amount.
										// With no table the order stays in the list.
										m_listOrder.RemoveAt(a);
									}
									break;
								};
						}
					}
				}
			}

			yield return new WaitForEndOfFrame();
		}

		m_objSprite.selMotion = 0;
		yield return StartCoroutine(AnimationTransitionState());
		PFMgr.Inst.m_NPC.DeleteOrder(m_eType, 0);

		_CheckOrder();
		_NextState(m_eState.ToString());
	}

	System.Collections.IEnumerator TalkState()
	{
		m_objSprite.selMotion = 6;
		// The talk is started here and stopped with false once the sprite has looped twice.
		PFMgr.Inst.m_NPC.SetGuestTalk(m_listOrder[0].nGuestIndex, m_nSkillPrice, true);

		yield return new WaitForEndOfFrame();

		while (E_STATE.Talk == m_eState && 2 > m_objSprite.loopCount)
		{
			yield return new WaitForSeconds(0.1f);
		}

		PFMgr.Inst.m_NPC.SetGuestTalk(m_listOrder[0].nGuestIndex, m_nSkillPrice, false);

		m_objSprite.selMotion = 0;
		yield return StartCoroutine(AnimationTransitionState());

		PFMgr.Inst.m_NPC.DeleteOrder(m_eType, 0);

		_CheckOrder();
		m_SkillMgr.EndSkill();
		_NextState(m_eState.ToString());
	}

	System.Collections.IEnumerator ScatterState()
	{
		// The scatter animates only when the order's table holds a food with a positive shown
		// amount; otherwise the order is simply deleted.
		S_FoodTable stFoodTable = PFMgr.Inst.m_FoodTable.Find(m_listOrder[0].nTableIndex);

		if (null != stFoodTable && 0 != stFoodTable.nFoodID && 0 < stFoodTable.vcViewAmount.value)
		{
			m_objSprite.selMotion = 7;
			yield return new WaitForEndOfFrame();

			while (E_STATE.Scatter == m_eState && 4 > m_objSprite.loopCount)
			{
				yield return new WaitForSeconds(0.1f);
			}
		}

		PFMgr.Inst.m_NPC.DeleteOrder(m_eType, 0);

		_CheckOrder();
		_NextState(m_eState.ToString());
	}

	System.Collections.IEnumerator HandleState()
	{
		m_objSprite.selMotion = 8;
		yield return new WaitForEndOfFrame();

		// Waits for motion 8 to finish before the effect is shown.
		while (E_STATE.Handle == m_eState && false == m_objSprite.isEndAnimation)
		{
			yield return new WaitForSeconds(0.1f);
		}

		int nSel = m_SkillMgr.FindSel(E_NPC_SKILL.Handle);

		if (-1 != nSel)
		{
			PFSkillHandleServing pSkill = (PFSkillHandleServing)m_SkillMgr.listSkill[nSel];

			if (null != pSkill)
			{
				S_WorkerOrder stData = m_listOrder[0];
				S_MainFood stFood = PFMgr.Inst.m_MainFood.Find(stData.nTableIndex);

				// Shows the Handle skill's amount and isGood, anchored on the main food image when
				// the table has one.
				PFMgr.Inst.m_User.ShowPointStateTime((int)pSkill.amount, pSkill.isGood, PFUIDataMgr.E_DLGPOINT.Time, (null == stFood) ? null : stFood.objectMainFood.image.gameObject, PFData.Inst.cameraInterior);
			}
		}

		m_objSprite.selMotion = 0;
		yield return StartCoroutine(AnimationTransitionState());

		PFMgr.Inst.m_NPC.DeleteOrder(m_eType, 0);

		_CheckOrder();
		m_SkillMgr.EndSkill();
		_NextState(m_eState.ToString());
	}
	
	/// <summary>
	/// Turns the front order into a route and a state. AllServe needs no route. Gather routes to a
	/// food table holding enough of the food rather than to the order's table. On success m_eState
	/// becomes Move, and when the place data is missing m_eState is left as it was.
	/// </summary>
	void _GeneratePath()
	{
		S_WorkerOrder stOrder = m_listOrder[0];
		int nTableIndex = stOrder.nTableIndex;
		// Set for every order type so that TalkState can use it.
		m_nSkillPrice = stOrder.nPrice;
		S_Place stPlace;

		switch ((E_STATE)stOrder.nState)
		{
			//~.전부 서빙하기.. [0원] [* 대상이 어디 있는지는 체크 할 필요 없다.]
			case E_STATE.AllServe:
				{
					m_eState = (E_STATE)stOrder.nState;
					return;
				};
			//~.수거
			case E_STATE.Gather:
				{
					if (-1 == (nTableIndex = PFMgr.Inst.m_FoodTable.FindFoodTable(stOrder.nFoodID, stOrder.nAmount)))
					{
						m_eState = E_STATE.Free;
						PFMgr.Inst.m_NPC.DeleteOrder(m_eType, 0);

						return;
					}
					break;
				};
			//~.정리
			case E_STATE.Cleaning:
				{
					if (false==PFMgr.Inst.m_Interior.GetPlaceData(stOrder.nTableIndex, out stPlace))
					{
						// The order is removed from the local list only.
						m_listOrder.RemoveAt(0);
						return;
					}

					break;
				};
		}

		m_nTargetIndex = -1;

		if (PFMgr.Inst.m_Interior.GetPlaceData(nTableIndex, out stPlace))
		{
			int nPosInfo = FindObjectPosition(stPlace.strCrashPos, false, false);
			Vector2 ptDstSel = Vector2.zero;
			int nLocalX = 0, nLocalY = 0;
			ptDstSel.x = stPlace.nX;
			ptDstSel.y = stPlace.nY;

			if (-1 != nPosInfo)
			{
				nLocalX = nPosInfo % 4;
				nLocalY = nPosInfo / 4;
			}

			m_nTargetIndex = nTableIndex;
			m_ptTarget.x = stPlace.nX + nLocalX;
			m_ptTarget.y = stPlace.nY + nLocalY;

			Vector2 ptSel = EVDAZOIsoMetric.GetPixel2Sel(PFConfig.m_ptTileSize, m_objSprite.cachedTransform.position);

			//~.경로 생성 실패 했으면... [* 대상과 이동 경로가 서로 이어져 있지 않는다. 다른 대상이 막아서 도착하지 못한다.]
			if(false == _GeneratePath((int)ptSel.x, (int)ptSel.y, stPlace.nX + nLocalX, stPlace.nY + nLocalY) &&
				false == _GetTableLinkChairPath(nTableIndex, stPlace.nX, stPlace.nY, (E_STATE.Cleaning == (E_STATE)stOrder.nState) ? true : false))
			{
				// Both path attempts failed, so any skill state's skill is ended, the order
				// deleted and the NPC freed. The chair fallback gets true for Cleaning orders.
				_CheckEndSkill((E_STATE)stOrder.nState);
				m_eState = E_STATE.Free;
				PFMgr.Inst.m_NPC.DeleteOrder(m_eType, 0);

				return;
			}
			else
			{
				if (-1 != nPosInfo)
				{
					// This appended origin cell is the entry MoveState faces on arrival.
					m_listPath.Add(ptDstSel);
				}
			}

			m_eState = E_STATE.Move;
		}
	}

	void _CheckOrder()
	{
		if (0 == m_listOrder.Count)
		{
			m_eState = E_STATE.Free;
		}
		else
		{
			_GeneratePath();
		}
	}

	void _CheckEndSkill(E_STATE eState)
	{
		switch (eState)
		{
			case E_STATE.Talk:
			case E_STATE.Scatter:
			case E_STATE.Handle:
				{
					m_SkillMgr.EndSkill();
					break;
				};
		}
	}
}
