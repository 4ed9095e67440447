using System;
using System.Collections.Generic;

/// <summary>
/// @file SIXAStar.cs 
/// @brief AStar<br>
/// @data 2012.04.26
/// </summary>
public class SIXAStar {
	/// <summary>
	/// Grid A*. The open list is a singly linked list sorted by ascending F, and the closed list
	/// grows at its head. Cells are keyed by y * rows + x, so SetRows must be called with the grid
	/// width before GeneratePath.
	/// </summary>
	private System.Collections.Generic.Stack<SIXAStarNode> m_stackNode  = new System.Collections.Generic.Stack<SIXAStarNode>() ;
	private SIXAStar.funcIsMoving m_funcIsMoving = null ;

	private UnityEngine.Vector2  m_ptStartPos = UnityEngine.Vector2.zero ; //!< 시작 좌표 
	private UnityEngine.Vector2  m_ptEndPos   = UnityEngine.Vector2.zero ; //!< 도착 좌표 
	private SIXAStarNode         m_pOpen      = null ;
	private SIXAStarNode         m_pClose     = null ;
	private SIXAStarNode         m_pBest      = null ;
	private int                  m_nRows      = 0 ;
	private int                  m_nEndIndex  = 0 ;
	private bool                 m_IsDiagonal = false;

	/// <summary> 이동 가능 여부 판단 함수 설정 </summary>
	/// <param name="funcIsMoving"> 해당 좌표로 캐릭터 이동 가능 여부를 판단하는 함수 </param>
	public SIXAStar( SIXAStar.funcIsMoving funcIsMoving ) {
		// funcIsMoving is called for every neighbour and must not be null.
		m_funcIsMoving = funcIsMoving ;
	}
	~SIXAStar() {
		Reset();
	}
	
	/// <summary> 길찾기 </summary>
	/// <param name="nSx"> 출발 X 좌표 </param>
	/// <param name="nSy"> 출발 Y 좌표 </param>
	/// <param name="nEx"> 도착 X 좌표 </param>
	/// <param name="nEy"> 도착 Y 좌표 </param>
	/// <returns> AStar 연산 결과 성공 여부 </returns>
	public bool GeneratePath(int nSx, int nSy, int nEx, int nEy) {
		_StepInitialize(nSx, nSy, nEx, nEy);
		int iStepResult = 0 ;
		// _Step returns 0 to continue, 1 when the goal node is popped, and -1 when the open list
		// runs empty.
		while (iStepResult == 0) {
			iStepResult = _Step() ;
		}
		
		if ( iStepResult == -1 || null == m_pBest) {
			m_pBest = null ;
			return false;
		}
		
		return true ;
	}
	
	/// <summary> 도착 노드부터 부모를 따라가며 시작 노드를 제외한 경로를 스택에 담는다 </summary>
	/// <returns> 경로 정보 리턴 </returns>
	public System.Collections.Generic.Stack<UnityEngine.Vector2> GetPath() {
		System.Collections.Generic.Stack<UnityEngine.Vector2> stackPath = new System.Collections.Generic.Stack<UnityEngine.Vector2>() ;
		// Call only after GeneratePath returned true; m_pBest is then the goal node. The start
		// node has no parent and is left out, so the top of the stack is the first step and the
		// bottom is the goal.
		for ( SIXAStarNode pTmp = m_pBest ; pTmp.pParent != null ; pTmp = pTmp.pParent )
			stackPath.Push( new UnityEngine.Vector2(pTmp.nX, pTmp.nY) );
		return stackPath ;
	}
	

	public System.Collections.Generic.Stack<SIXAStarNode> stackNode {
		get { return m_stackNode ; }
	}

	/// <summary> Node 메모리 해제 </summary>
	public void Reset() {
		SIXAStarNode pStackTemp = null ;
		if ( null != m_pOpen ) {
			while ( m_pOpen != null ) {
				pStackTemp = m_pOpen.pNext ;
				m_pOpen = null ;
				m_pOpen = pStackTemp ;
			}
		}
		if ( null != m_pClose ) {
			while ( m_pClose != null ) {
				pStackTemp = m_pClose.pNext ;
				m_pClose = null ;
				m_pClose = pStackTemp ;
			}
		}
		
		m_pBest = null ;
	}

	/// <summary> AStar 탐색 가로 길이 셋팅 </summary>
	/// <param name="nRow"> 타겟 맵 가로폭 </param>
	/// <param name="IsDiagonal"> 8방 AStar 인지 여부 </param>
	public void SetRows( int nRow, bool IsDiagonal ) {
		m_nRows = nRow ;
		m_IsDiagonal = IsDiagonal ;
	}

	/// <summary> 작업 전 초기화 부분 </summary>
	/// <param name="nSx"> 출발 X 좌표 </param>
	/// <param name="nSy"> 출발 Y 좌표 </param>
	/// <param name="nEx"> 도착 X 좌표 </param>
	/// <param name="nEy"> 도착 Y 좌표 </param>
	private void _StepInitialize(int nSx, int nSy, int nEx, int nEy) {
		Reset() ;

		m_ptStartPos.x = nSx ;
		m_ptStartPos.y = nSy ;
		m_ptEndPos.x   = nEx ;
		m_ptEndPos.y   = nEy ;
		m_nEndIndex    = _Coord2Num(nEx, nEy) ;

		SIXAStarNode pNode = new SIXAStarNode() ;
		if ( null != pNode ) {
			pNode.nX     = nSx ;
			pNode.nY     = nSy ;
			pNode.nG     = 0 ;
			// H is the Manhattan distance: start (0,0) to end (3,4) gives 7.
			pNode.nH     = (int)UnityEngine.Mathf.Abs(nEx-nSx) + (int)UnityEngine.Mathf.Abs(nEy-nSy);
			pNode.nF     = pNode.nG + pNode.nH ;
			pNode.nIndex = _Coord2Num(nSx, nSy);
			m_pOpen      = pNode ;
		}
	}

	/// <summary> 갱신된 G(N)값을 자식 노드들에게 전파한다 </summary>
	private void _UpdateParents(SIXAStarNode pNode) {
		// Runs after a closed node got a lower G. The better cost is pushed down its child links
		// depth first through m_stackNode.
		int  nMyG        = pNode.nG ;
		int  nChildCount = pNode.nChildCnt ;
		SIXAStarNode pChild = null;
		for (int iCount=0; iCount < nChildCount; iCount++) {
			pChild = pNode.pChild[iCount] ;
			if (nMyG + 1 < pChild.nG) {
				pChild.nG      = nMyG + 1 ; // 지나온 길위 값을 1씩 증가시킴
				pChild.nF      = pChild.nG + pChild.nH ;
				pChild.pParent = pNode ; // 길에 역 추적
				m_stackNode.Push(pChild) ; // 갱신시킬 자식으로 넣어둠
			}
		}

		/* F(N) = G(N) + H(Ｎ)
		 * G(N) = S에서 N까지의 실제 거리
		 * H(N) = N에서 E까지의 추산거리 */
		SIXAStarNode pStackTemp = null;
		while(m_stackNode.Count > 0) {
			pStackTemp   = m_stackNode.Pop() ;
			nChildCount  = pStackTemp.nChildCnt ;
			for (int iCount=0; iCount < nChildCount; iCount++) {
				pChild = pStackTemp.pChild[iCount] ;
				if (pStackTemp.nG + 1 < pChild.nG) {
					pChild.nG      = (int)pStackTemp.nG + _GetMoveCost(pChild);
					pChild.nF      = pChild.nG + pChild.nH ;
					pChild.pParent = pStackTemp ;
					m_stackNode.Push(pChild) ;
				}
			}
		}		
	}
		
	///! 주위 8방향의 상, 하, 좌, 우의 자식 노드 생성
	private void _CreateChild(SIXAStarNode pChild) {
		SIXAStarNode pTmp   = new SIXAStarNode() ;
		// Without diagonals idx runs 0, 2, 4, 6, the four straight neighbours; with diagonals it
		// covers all eight.
		int          nDir   = (m_IsDiagonal) ? 1 : 2 ;
		int          iV     = 0 ;
		int          iH	    = 0 ;
		
		for (int idx = 0 ; idx < 8 ; idx+=nDir ) {
			switch(idx) {
			case 0 : iV =  0 ; iH =  1 ; break;
			case 1 : iV =  1 ; iH =  1 ; break;
			case 2 : iV =  1 ; iH =  0 ; break;
			case 3 : iV =  1 ; iH = -1 ; break;
			case 4 : iV =  0 ; iH = -1 ; break;
			case 5 : iV = -1 ; iH = -1 ; break;
			case 6 : iV = -1 ; iH =  0 ; break;
			case 7 : iV = -1 ; iH =  1 ; break;
			}
			// iV offsets X and iH offsets Y.
			pTmp.nX = pChild.nX + iV ;
			pTmp.nY = pChild.nY + iH ;

			// 끝점이 아니고 갈수 없는 곳이면 넘어간다
			if ( (m_ptEndPos.x != pTmp.nX || m_ptEndPos.y != pTmp.nY) && !m_funcIsMoving(pTmp.nX, pTmp.nY) )
				continue ;

			// pTmp is reused for every direction; _SetLinkChild copies its coordinates out.
			_SetLinkChild(pChild, pTmp) ;
		}
	}
	/// <summary> 자식을 현재 노드의 자식으로 넣는다 </summary>
	/// <param name="pParent"> 각 라운드의 0 ~ 8 순서에 따른 Parent 정보 </param>
	/// <param name="pTmp"> 자식 정보 </param>
	private void _SetLinkChild(SIXAStarNode pParent, SIXAStarNode pTmp) {
		int          nChildX     = pTmp.nX ;
		int          nChildY     = pTmp.nY ;
		int          nChildIndex = _Coord2Num(nChildX, nChildY) ;
		SIXAStarNode pNode       = new SIXAStarNode() ;
		
		/* F(N) = G(N) + H(Ｎ)
		 * G(N) = S에서 N까지의 실제 거리
		 * H(N) = N에서 E까지의 추산거리 */
		int nG = ((int)pParent.nG + _GetMoveCost(pTmp)) ;
		
		// 자식 생성 분기 처리
		if (null == pParent.pChild)
			pParent.pChild = new SIXAStarNode[((m_IsDiagonal) ? 8 : 4)];
		
		// 자식이 Open list에 있는지 체크 → 있으면
		if (null != (pNode = _CheckList(m_pOpen, nChildIndex))) {
			// 자식 추가
			pParent.pChild[pParent.nChildCnt++] = pNode ;
			// 자식이 Open list에 있으므로 G(N)값 비교 후 새로 친 길이 더 좋은 길이면 갱신
			if (nG < pNode.nG) {
				pNode.pParent = pParent ; // 길 추적용
				pNode.nG      = nG ;
				pNode.nF      = nG + pNode.nH ; // F(N) = G(N) + H(Ｎ)
			}
			return ;
		}
		
		// 자식이 Close list에 있는지 체크 → 있으면
		if ( null != (pNode = _CheckList(m_pClose, nChildIndex)) ) {
			// 자식 추가
			pParent.pChild[pParent.nChildCnt++] = pNode ;
			// 자식이 Close list에 있으므로 G(N)값 비교 후 새로
			// 친 길이 더 좋은 길이면 갱신 시키고.
			if (nG < pNode.nG) {
				pNode.pParent = pParent ;
				pNode.nG      = nG ;
				pNode.nF      = nG + pNode.nH ;
				_UpdateParents(pNode) ;
			}
			return ;
		}
		
		// 둘중 아무쪽 에도 없으므로 새로 생성 리스트에 추가
		SIXAStarNode pChild = new SIXAStarNode() ;
		
		if (null != pChild) {
			pChild.nX      = nChildX ;
			pChild.nY      = nChildY ;
			pChild.pParent = pParent ;
			pChild.nG      = nG;
			pChild.nH      = (int)UnityEngine.Mathf.Abs(nChildX-m_ptEndPos.x) + (int)UnityEngine.Mathf.Abs(nChildY-m_ptEndPos.y);
			pChild.nF      = pChild.nG + pChild.nH; // F(N) = G(N) + H(Ｎ)
			pChild.nIndex  = _Coord2Num(nChildX, nChildY) ;
			_Add2Open(pChild) ;
			pParent.pChild[pParent.nChildCnt++] = pChild ;
		}
		return ;	
	}
		
	/// <summary> Node가 특정 링크 안에 있는지 체크 </summary>
	/// <param name="pNode"> 체크하려는 Node 정보 </param>
	/// <param name="nNum"> Node 안에 포함되어 있는 인덱스 </param>
	/// <returns> Node 안에 지정하는 번호가 포함되어 있는지 리턴 </returns>
	private SIXAStarNode _CheckList(SIXAStarNode pNode , int nNum) {
		// 리스트에 있는지 확인
		while (null != pNode) {
			if (pNode.nIndex == nNum)
				return pNode ;
			pNode = pNode.pNext ;
		}
		return null ;
	}
	
	/// <summary> Open idx 0 순으로 있으므로 대입하고자 하는 F(N)이 큰 값인 경우 찾고 다음 순서에 넣음</summary>
	/// <param name="pAdd"> Open에 삽입될 데이타 </param>
	private void _Add2Open(SIXAStarNode pAdd) {
		SIXAStarNode pScanPtr     = m_pOpen ;
		SIXAStarNode pScanPtrPrev = null;
		
		/* 리스트가 비어 있으면 삽입 후 리턴 */
		if (null == m_pOpen) {
			m_pOpen         = pAdd ;
			m_pOpen.pNext   = null ;
			return ;
		}
		
		for (; null != pScanPtr; pScanPtr=pScanPtr.pNext) {
			// 검토 경로가 현재 대상 경로보다 나중이면 다음 경로 탐색
			if (pAdd.nF > pScanPtr.nF) {
				pScanPtrPrev = pScanPtr ;
				continue ;
			}
			// 대상 경로가 기존 경로보다 앞이면 삽입
			else {
				if (null != pScanPtrPrev) {
					pScanPtrPrev.pNext = pAdd ;
					pAdd.pNext         = pScanPtr ;
				}
				else {
					// 기존 경로가 대상 경로보다 앞이면 기존 경로 뒤로 밀려남
					SIXAStarNode pTemp = m_pOpen ;
					m_pOpen            = pAdd ;
					m_pOpen.pNext      = pTemp ;
				}
				return ;
			}
		}
		// 모든 경로가 검토한 경로 뒤쪽에 있으므로 마지막 경로로 삽입
		pScanPtrPrev.pNext = pAdd ;
		return ;
	}
	
	/// <summary> Astar 알고리즘을 위한 Step Algorithm </summary>
	private int _Step() {
		if (null == (m_pBest = _GetBest())) // 리스트가 비어있는지 체크
			return -1 ;
		
		if (m_nEndIndex == m_pBest.nIndex) // 최적 노드가 출력 노드인지 체크
			return 1 ;
		
		_CreateChild(m_pBest) ; // 자식 노드 생성
		return 0 ;
	}
	
	/// <summary> OPEN idx 순서로 정렬되어 있으므로 최적 노드 추출</summary>
	/// <returns> Open의 제일 상단 데이타</returns>
	private SIXAStarNode _GetBest() {
		if ( null == m_pOpen)											// 리스트가 비어있으면
			return null ;											// 값을 반환 하지 말고 NULL 반환
		SIXAStarNode _pBest   = m_pOpen ;
		SIXAStarNode _pClose  = m_pClose ;
		// The best node moves from the open head to the closed head.
		m_pOpen		         = _pBest.pNext ;					// Open 리스트에서 노드 제거
		m_pClose		         = _pBest ;						// Close 리스트 앞으로 노드 추가
		m_pClose.pNext       = _pClose ;						// Close 리스트에 기존 리스트 연결
		return _pBest ;
	}
	
	/// <summary> 2차원 좌표를 숫자로 변경 </summary>
	/// <param name="nX"> 변경 대상 X좌표 </param>
	/// <param name="nY"> 변경 대상 Y좌표 </param>
	/// <returns> 좌표를 숫자로 변경한 결과리턴 </returns>
	private int _Coord2Num(int nX, int nY) {
		// x must stay within 0 to rows - 1, or two cells share an index. With rows 10, (3,2) maps
		// to 23.
		return nY * m_nRows + nX ;
	}
	
	private int _GetMoveCost(SIXAStarNode pNode) {
		// Entering a tile costs 2 when funcIsMoving accepts it and 1 otherwise. Only the goal can
		// be entered while refused.
		int nInfo = (m_funcIsMoving(pNode.nX, pNode.nY)) ? 1 : 0 ;
		return (nInfo + 1) ;
	}

	/// <summary> Astar 알고리즘에서 움직일 수 있는 영역인지 판단 식 </summary>
	public delegate bool funcIsMoving( int nX, int nY ) ;
}

/// <summary> A* Node </summary>
public class SIXAStarNode
{
	public int           nF ;  //!< F(N) = G(N) + H(N) : Final 노드
	public int           nG ;  //!< G(N) : N까지의 실제 거리
	public int           nH ;  //!< H(N) : N에서 E까지의 추산거리
	public int           nX ;  //!< Tile X
	public int           nY ;  //!< Tile Y
	public int			 nIndex ; //!< Tile Index
	/// <summary>
	/// Links the node into either the open or the closed list, never both.
	/// </summary>
	public SIXAStarNode  pNext ;
	public SIXAStarNode  pParent ; //!< 경로 방향에 따른 생성 노드의 Parent
	public SIXAStarNode[] pChild ; //!< 자식 노드 정보 노드 생성 시 배열로 생성 하므로 NewList 사용 안함, 자식의 수 반드시 관리할 것!

	public int          nChildCnt  ; //!< 자식의 수

	public SIXAStarNode()
	{
		nX        = 0 ;
		nY        = 0 ;
		nIndex    = 0 ;
		nChildCnt = 0 ;
	}
}

/// <summary> AStar Stack </summary>
public class SIXAStarStack
{
	public SIXAStarNode  pData;
	public SIXAStarStack pNext;
}
