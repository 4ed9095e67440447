using UnityEngine;

[AddComponentMenu("PizzaHolic/UI/DlgInstantFoods")]
public class PFDlgInstantFood : MonoBehaviour {

	#region Public_Variables
	public QUADELORGrid 			m_GridTab;					//	Instant Food Tab
	public QUADELORPopupMenu		m_PopupInfo;				//	선택화면
	public QUADELORPopupMenu		m_PopupCook;				//	조리화면
	public QUADELORLabel			m_LabelExp;					//	선택화면 - 경험치
	public QUADELORLabel			m_LabelAmount;				//	선택화면 - 생산량
	public QUADELORImage			m_imageCookBG;				// 	조리화면 BG
	public QUADELORLabel			uiLabelPopupName;
	public QUADELORLabel			uiLabelPopupPrice;
	public QUADELORButton			m_btnClose;					//	닫기 버튼
	public PFDlgAnimationMtrl[]	m_dlgAnimation;				//	간이 인스턴트 애니메이션 UI
	public PFDlgAnimationParts	m_dlgAnimationParts;		//	간이 인스턴스 애니메이션 나오는 조각 Sprite
	public GameObject			m_objInfo;
	public QUADELORDragable		uiDragable;
	#endregion

	#region Private_Variables
	QUADELORShow					m_showInfo;					//	Info Dialog Show
	PFDlgAnimationMtrl			m_dlgSelectMtrl;			//	선택된 DlgAnimationMtrl

	bool						m_IsLoad;					//	Dlg가 열렸는지 확인 변수( 로딩은 최초 한번만 열림 )

	int							m_nSelItem		= -1;		//	선택된 item
	int							m_nObjectID;				//	선택된 간이조리 ID
	int							m_nObjectIndex;				//	선택된 간이조리 Index
	#endregion
	public int id{
		get { return m_nObjectID; }
		set {
			if( m_nObjectID != value ){
				m_nObjectID = value;
			}
		}
	}
	public int index{
		get { return m_nObjectIndex; }
		set {
			if( m_nObjectIndex != value ){
				m_nObjectIndex = value;
			}
		}
	}
	#region 조리 연출 변수
	bool						m_IsStartAnimation;			//	캐릭터 조리 애니메이션 시작 상태
	float						m_fAniTime;					//	캐릭터 조리 애니메이션 재생 시간
	int							m_nAniSel;					//	애니매이션 중 파입 재생 순서
	float						m_fMaxAniTime;				//	애니메이션 끝나는 시간
	#endregion

	void Start ()
	{
	}
	
	void Awake ()
	{
		//	800x480 사이즈 대비 가로 크기를 기준으로 변경
		transform.position = EVDAZOMath.GetPosition2Camera( 800f, 480f, transform.position, PFConfig.m_fSrcCameraWidth );

		m_showInfo = m_objInfo.GetComponent<QUADELORShow>();
	}
	
	void Update ()
	{
		//	조리 애니메이션 시작
		if( m_IsStartAnimation )
		{
			m_fAniTime += Time.deltaTime;

			// Material i starts once i seconds have passed, so the first starts at 0s, the second
			// after 1s, and so on; the cooking ends only after m_fMaxAniTime passes.
			if( 1f * m_nAniSel < m_fAniTime )	//	재료 나타는 순서는 정해진 값으로 분배. 처음 순서는 0초
			{
				if( m_fMaxAniTime < m_fAniTime )
				{
					//	조리 애니메이션이 끝난 후 초기화
					m_nAniSel = 0;
					m_fAniTime = 0f;
					m_IsStartAnimation = false;
					// While a mini-game is running the dialog stays open, so the mini-game is not
					// closed under the player.
					if( !PFMgr.Inst.m_MiniGame.play ) ShowWindow( false );	//	미니게임 때문에 조리가 멈추면 닫히지 않도록
				}
				else
				{
					S_MATERIAL stMtrl;
					// One material is started per pass; m_nAniSel must stay below
					// m_dlgAnimation.Length, which depends on m_fMaxAniTime not reaching the array
					// length in seconds.
					if( PFXmlMgr.Inst.m_xmlMaterial.GetData( m_dlgAnimation[m_nAniSel].id, out stMtrl ) ) PFSoundMgr.Inst.Play( stMtrl.szSound );
					m_dlgAnimation[m_nAniSel].ani.play = true;
					m_nAniSel++;
				}
			}
		}
	}

	void OnEnable(){
		if( QUADELORMgr.Inst.load ) return;

		//	스크린 타입 UI들 열림 대비
		PFUIDataMgr.dlgScreenEffect.Add( gameObject );

		PFDlgMainUI.ShowWindowUI( false, false, true );
	
		//	메인 타이머 멈춤
		PFMgr.Inst.m_Option.PlayTimer( false);

		m_PopupInfo.gameObject.SetActive( false );
	}

	void OnDisable(){
		if( !QUADELORMgr.IsValid() ) return;
		if( QUADELORMgr.Inst.load ) return;

		PFDlgMainUI.ShowWindowUI( true, false, true );

		//	메인 타이머 재생
		PFMgr.Inst.m_Option.PlayTimer( true);

		//	DlgAnimationMtrl의 Buy 다이얼로그 초기화
		_ResetShowBuy( true );
	}
	
	public void ShowWindow( bool IsShow ){

		// The tab list is built only on the first open; later opens reuse the same children and
		// only refresh them.
		if( !m_IsLoad ){
			//	Instant Foods Item list 초기화
			S_FOODLIST stFoodList;
			PFXmlFoodList.S_Type stFoodType = PFXmlMgr.Inst.m_xmlFoodList.GetFoodType( (E_FOOD_TYPE)m_nObjectID );
			if( null != stFoodType  )
			{
				foreach( int nFoodID in stFoodType.listID )
				{
					if( PFXmlMgr.Inst.m_xmlFoodList.GetData( nFoodID, out stFoodList ) )
					{
						//	Dialog Item 생성
						GameObject objTabItem = QUADELORMgr.Inst.AddDlgItem( FindItemObject() );
						if( null != objTabItem )
						{
							objTabItem.hideFlags	= HideFlags.DontSave;
							objTabItem.name			= nFoodID.ToString();
							objTabItem.transform.parent = m_GridTab.transform;
							S_MATERIAL stMtrl;
							// Foods whose required level is above the configured maximum mastery
							// can never be unlocked, so their items are destroyed at once and
							// never shown.
							if( PFXmlMgr.Inst.m_xmlMaterial.GetData( nFoodID, out stMtrl ) && PFXmlMgr.Inst.m_xmlConfig.m_nMaxMastery < stMtrl.nReqLv )
							{
								GameObject.DestroyImmediate(objTabItem);
								continue;
							}
							//	DlgInstantFoodItem - id, parent, quest
							PFDlgInstantFoodItem dlgInstantFoodItem = objTabItem.GetComponent<PFDlgInstantFoodItem>();
							dlgInstantFoodItem.id = nFoodID;
							dlgInstantFoodItem.parent = this;
							dlgInstantFoodItem.quest = false;

							//	QUADELORDragableItem Script
							QUADELORDragableItem uiDragableItem = objTabItem.GetComponent<QUADELORDragableItem>();
							uiDragableItem.m_uiDragable = uiDragable;
							//	QUADELORButtonMessage Script
							QUADELORButtonMessage uiButtonMsg = objTabItem.GetComponent<QUADELORButtonMessage>();
							uiButtonMsg.target = gameObject;
							uiButtonMsg.functionName = "OnClickSelectItem";
						}
					}

				}
			}

			m_IsLoad = true;

			PFMgr.Inst.m_Quest.SetQuestMark( true );
		}
		
		Vector2 ptPos = PFConfig.GetCloseButtonPos( false );
		m_btnClose.gameObject.transform.localPosition = new Vector3( ptPos.x, ptPos.y, 0f );

		//	도움말에 들어가는 위치 변경
		ptPos = PFConfig.GetHelpButtonPos( false );
		
		gameObject.SetActive( IsShow );
		m_showInfo.show = IsShow;
		m_PopupCook.show = IsShow;

		if( IsShow ){
			// CheckEnable can hide items behind unfinished quests, so the grid must be
			// repositioned afterwards to close the gaps.
			for( int i=0; i<m_GridTab.transform.childCount; i++ ){
				Transform objItem = m_GridTab.transform.GetChild( i );
				PFDlgInstantFoodItem dlgInstantFoodItem = objItem.GetComponent<PFDlgInstantFoodItem>();
				if( null != dlgInstantFoodItem ) dlgInstantFoodItem.CheckEnable();
			}
			m_GridTab.Reposition();

			uiDragable.updateBound = true;

			//	시작 사운드
			PFSoundMgr.Inst.Play( "1" );
					
			m_fMaxAniTime = PFConfig.GetInstantAniTime( m_nObjectID );
			
			m_nAniSel	= 0;
			m_fAniTime	= 0f;
			m_IsStartAnimation = false;

			// Resetting to -1 makes the null selection (food id 0) count as a change, so every
			// item gets deselected and the popups close.
			m_nSelItem = -1;
			OnClickSelectItem( null );
			OnClickSelectMtrl( null );
			
			for( int i=0; i<m_dlgAnimation.Length; i++ ){
				m_dlgAnimation[i].ani.reset = false;
				m_dlgAnimation[i].ShowWindow( false );
			}
			for( int i=0; i<m_dlgAnimationParts.layers.Length; i++ ){
				m_dlgAnimationParts.layers[i].reset = false;
			}
			
		} else {
			for( int i=0; i<m_dlgAnimation.Length; i++ ){
				m_dlgAnimation[i].ani.reset = true;
			}
			for( int i=0; i<m_dlgAnimationParts.layers.Length; i++ ){
				m_dlgAnimationParts.layers[i].reset = false;
				m_dlgAnimationParts.layers[i].init = true;
			}

			if ( PFMgr.Inst.m_MiniGame.play ) {
				//	조리 다이얼로그가 닫힐 때. (조리 완료 후) 미니게임 실행 중이면 도움말 끈다.
				PFMgr.Inst.m_MiniGame.CheckCloseMiniGame();
			} else {
				//	조리 도움말 닫기
				PFUIDataMgr.dlgMGNone.ShowWindow( false );
			}
			
			//	Cook 도움말 OFF
			PFMgr.Inst.m_Help.ShowHelpInfo( E_Help_Info.Cook, false );
		}
	}

	public void SetQuestItem( int nFoodID, bool IsShow ){
		
		for( int i=0; i<m_GridTab.transform.childCount; i++ ){
			Transform objItem = m_GridTab.transform.GetChild( i );
			PFDlgInstantFoodItem dlgInstantFoodItem = objItem.GetComponent<PFDlgInstantFoodItem>();
			if( null != dlgInstantFoodItem && dlgInstantFoodItem.id == nFoodID ){
				dlgInstantFoodItem.quest = IsShow;
			}
		}
	}

	public void OnClickClose( GameObject go ){
		if( !gameObject.activeSelf ) return;		
		//	닫기 사운드
		PFSoundMgr.Inst.Play( "6" );
		ShowWindow( false );
	}

	//	간이 조리 화면 왼쪽의 Instant Foods
	public void OnClickSelectItem( GameObject go ){
		if( m_IsStartAnimation ) return;
		
		int nFoodID = 0;
		if( null != go ){
			PFDlgInstantFoodItem pItem = go.GetComponent<PFDlgInstantFoodItem>();
			nFoodID = pItem.id;
		}
		
		// Clicking the item that is already selected does nothing, so sounds and popups are not
		// replayed.
		if( m_nSelItem == nFoodID ) return;
		
		//	간이 조리화면 닫히지 않은 상태에서 다른 버튼 누르면 열린 DlgAnimationMtrl 닫음
		_ResetShowBuy( false );
		
		//	교체 효과음 재생
		PFSoundMgr.Inst.Play( "10" );
		
		for( int i=0; i<m_GridTab.transform.childCount; i++ ){
			Transform objItem = m_GridTab.transform.GetChild( i );
			PFDlgInstantFoodItem pItem = objItem.GetComponent<PFDlgInstantFoodItem>();
			// If a locked item refuses selection, the loop stops part way. Items already visited
			// are deselected and m_nSelItem keeps its old value.
			if ( false == pItem.SetSelectItem( ( pItem.id == nFoodID ) ? true : false ) )
				return;
			
			if( pItem.id == nFoodID ){
				
				//	선택화면, 조리화면 닫거나 열기
				if( ( m_PopupInfo.show && m_PopupCook.show ) || ( m_nSelItem != pItem.id ) ){
					m_PopupInfo.show = false;
					m_PopupCook.show = false;
				}
				
				//	DlgAnimationPart - 조리화면의 조각 이미지 sprite
				string strAtlasName, outSpriteName;
				if( m_dlgAnimationParts.SetData( pItem.id, out strAtlasName, out outSpriteName, false ) ){
					m_imageCookBG.atlas = PFResource.FindAtlas( strAtlasName );
					m_imageCookBG.spriteName = outSpriteName;
					m_imageCookBG.MakePixelPerfect();
				}
				
				m_nSelItem = pItem.id;
			}
		}
		
		//	Item 선택 시 - 재료 상태 Dlg와 선택화면 띄우기
		if( 0 != nFoodID ){
			_ShowPopup();
			SetAnimation();
		}
	}

	//	조리화면의 재료 버튼
	#region OnClick Func
	public void OnClickSelectMtrl( GameObject go ){
		if( m_IsStartAnimation ) return;
		
		PFDlgAnimationMtrl pMtrl = null;
		if( null != go ){
			PFDlgAnimationMtrl pItem = go.GetComponent<PFDlgAnimationMtrl>();
			pMtrl = pItem;
			// Materials that fail the level check cannot be selected.
			if( null != pItem && !pMtrl.checkLv ) return;
		}

		if( null != pMtrl ){
			for( int i=0; i<m_dlgAnimation.Length; i++ ){
				//	Mark가 활성화되어 있는 경우 무시한다.
				if( ! m_dlgAnimation[i].m_imageMark.gameObject.activeSelf ) {
					if( pMtrl == m_dlgAnimation[i] ) m_dlgAnimation[i].ShowButton( true );
					else m_dlgAnimation[i].ShowButton( false );
				}
			}
		}
	}
	private void OnClickBuy( GameObject go ){
		//	클릭 사운드 재생
		PFSoundMgr.Inst.Play( "7" );
		
		// The buy button is a direct child of the material item; the go-buy and shop-link buttons
		// sit two levels below it.
		PFDlgAnimationMtrl pMtrl = go.transform.parent.gameObject.GetComponent<PFDlgAnimationMtrl>();
		if( null != pMtrl ){
			//	구매할 수 있는 경우와 없는 경우 다르게 처리
			if( pMtrl.m_imageMark.gameObject.activeSelf ){
				m_dlgSelectMtrl = pMtrl;
				pMtrl.uiShowBuy.show = !pMtrl.uiShowBuy.show;
			} else {
				_LinkShop( pMtrl );
			}
		}
	}
	
	private void OnClickGoBuy( GameObject go ){
		PFDlgAnimationMtrl pMtrl = go.transform.parent.transform.parent.gameObject.GetComponent<PFDlgAnimationMtrl>();
		if( null != pMtrl ){
			PFUIDataMgr.dlgPopupBuyMaterial.dlgInstantFood = this;
			PFUIDataMgr.dlgPopupBuyMaterial.dlgAniMtrl = pMtrl;
			PFUIDataMgr.dlgPopupBuyMaterial.uiShow.show = true;
		}
	}
	
	private void OnClickLinkShop( GameObject go ){
		PFDlgAnimationMtrl pMtrl = go.transform.parent.transform.parent.gameObject.GetComponent<PFDlgAnimationMtrl>();
		_LinkShop( pMtrl );
	}
	#endregion

	private void _ResetShowBuy( bool IsDsable ){
		for( int i=0; i<m_dlgAnimation.Length; i++ ){
			if( m_dlgAnimation[i].gameObject.activeSelf ){
				m_dlgAnimation[i].uiShowBuy.showImmediately = false;
			}
		}
	}
	
	private void _LinkShop( PFDlgAnimationMtrl pItem ){
		S_MATERIAL stMaterial;
		if( null != pItem && PFXmlMgr.Inst.m_xmlMaterial.GetData( pItem.id, out stMaterial ) ){
			PFUIDataMgr.Move2Shop( stMaterial.nLinkID );
			ShowWindow( false );
		}
	}

	/*******************************************
			실제 조리가 시작되는 부분
	********************************************/
	public void StartInstantFood( bool IsMiniGame, bool IsNormal ){
		// Once this is set, item and material clicks are ignored until Update finishes the cooking
		// animation.
		m_IsStartAnimation = true;
		m_dlgAnimationParts.play = true;
		
		m_showInfo.show = false;
		
		//	버거 조리시 사운드
		if( 20 == m_nObjectID ){
			PFSoundMgr.Inst.Play( "39" );
		}
		
		//	조리 애니메이션 창 띄운다.
		if( IsMiniGame ){
			//	조리법 닫기 버튼 위치 낮추기
			for( int i=0; i<m_dlgAnimation.Length; i++ ) m_dlgAnimation[i].gameObject.SetActive( false );
			Vector2 ptPos = PFConfig.GetCloseButtonPos( true );
			m_btnClose.gameObject.transform.localPosition = new Vector3( ptPos.x, ptPos.y, 0f );
			
			//	도움말에 들어가는 위치 변경
			ptPos = PFConfig.GetHelpButtonPos( true );
		} else {
			//	Touch 도움말 ON
			PFUIDataMgr.dlgMGNone.SetType( (E_FOOD_TYPE)m_nObjectID );
			PFUIDataMgr.dlgMGNone.ShowWindow( true );
		}
	}

	public void ShowMaterialFlag(){
		if ( PFMgr.Inst.m_Help.IsEnableHelpSimple( E_Help_Simple.ObjFoodNotEnoughMtrl ) ) {
			for( int i=0; i<m_dlgAnimation.Length; i++ ){
				// Marks are shown only if every material passes the level check; a single locked
				// material stops the whole display.
				if( ! m_dlgAnimation[i].checkLv ){
					return;
				}
			}
			for( int i=0; i<m_dlgAnimation.Length; i++ ){
				//	활성화 상태일 경우만 표시 Mark
				if( m_dlgAnimation[i].gameObject.activeSelf) m_dlgAnimation[i].ShowEnoughMark();
			}
		}	
	}

	/*******************************************
		Info 다이얼로그에 DlgAnimationMtrl 재료 표시.
	********************************************/
	public void SetAnimation(){
		S_FOODLIST stFoodList;
		if( PFXmlMgr.Inst.m_xmlFoodList.GetData( m_nSelItem, out stFoodList ) ){
			
			// The X positions come from the number of required materials; the first
			// nReqMaterialCnt entries of m_dlgAnimation line up with nReqMaterialID and
			// nReqMaterialAmount.
			float[] fAniPosx = PFConfig.GetFoodAnimationPosX( stFoodList.nReqMaterialCnt );
			
			float fPosy = -71f;					//	재료 영역 Y Position
			
			for( int i=0; i<m_dlgAnimation.Length; i++ ){
				
				//	Set Required Materials in Mtrl Area
				if( i < stFoodList.nReqMaterialCnt ){
					
					S_MATERIAL stMaterial;
					if ( PFXmlMgr.Inst.m_xmlMaterial.GetData( stFoodList.nReqMaterialID[i], out stMaterial ) ) 
					{
						m_dlgAnimation[i].ani.type = stMaterial.eAnimation;

						m_dlgAnimation[i].ShowWindow( true );

						//	Animation Window(조리법) 위치 변경
						m_dlgAnimation[i].transform.localPosition = new Vector3( fAniPosx[i], fPosy, 0f );
						
						//	요구 재료 Material ID
						m_dlgAnimation[i].id = stFoodList.nReqMaterialID[i];
						
						//	재료 소유량 확인
						S_COOKINVEN stCookInven = PFMgr.Inst.m_FoodInven.Find( stFoodList.nReqMaterialID[i] );
						
						//	필요한 재료 수량 ( '/'오른쪽 숫자 )
						m_dlgAnimation[i].maxAmount = stFoodList.nReqMaterialAmount[i].ToString();
						m_dlgAnimation[i].nMaxAmount = stFoodList.nReqMaterialAmount[i];
						//	현재 보유량 숫자 ( '/'왼쪽 숫자 )
						m_dlgAnimation[i].nowAmount = ( null == stCookInven ) ? "0" : stCookInven.vcAmount.value.ToString();
						m_dlgAnimation[i].nNowAmount = ( null == stCookInven ) ? 0 : stCookInven.vcAmount.value;
						
						//	조리 애니메이션 이미지
						m_dlgAnimation[i].ani.SetImageType( stMaterial.nAnimationID, stMaterial.szAtlas, stMaterial.szImage, -1, Color.white );
						//	조리 애니메이션 이미지 크기 변경
						m_dlgAnimation[i].ani.SetModifyScale( 60f, 60f );
						//	애니메이션 타입에 따른 Data 설정
						m_dlgAnimation[i].ani.SetData( stMaterial.nAnimationID );
					}
				} else {
					//	사용하지 않는 DlgAnimationMtrl 숨긴다.
					m_dlgAnimation[i].gameObject.SetActive( false );
				}

				//	Init Mtrl Button - Close
				m_dlgAnimation[i].ShowButton( false );
				
				//	Init Lock Image - Close
				if ( ! m_dlgAnimation[i].m_imageNo.gameObject.activeSelf && m_dlgAnimation[i].m_imageMark.gameObject.activeSelf ) {
					m_dlgAnimation[i].uiShowBuy.show = true;
				} else {
					m_dlgAnimation[i].uiShowBuy.show = false;
				}
			}
		}
	}
	/*******************************************
			Instant food popup 다이얼로그 - 선택화면
	********************************************/
	private void _ShowPopup(){
		S_FOODLIST stFoodList;
		// The info labels are filled only when the popup is closed, which is why the selection
		// code closes it first.
		if( ! m_PopupInfo.show && PFXmlMgr.Inst.m_xmlFoodList.GetData( m_nSelItem, out stFoodList ) ){
		
			//	경험치
			m_LabelExp.text	= "-" + stFoodList.nExp.ToString();
			
			//	생산량
			m_LabelAmount.text = "x " + stFoodList.nAmount.ToString();
			
			uiLabelPopupName.text	= stFoodList.szName;
			
			uiLabelPopupPrice.text	= "-" + stFoodList.nPrice.ToString();
		
			//	선택화면
			m_PopupInfo.show = true;
		}
		
		//	간이 조리 화면 등장
		if( ! m_PopupCook.show ){
			m_PopupCook.show = true;
		}
	}
	#region private func
	GameObject FindItemObject()
	{
		// Only the four listed object types have an item prefab; any other type gets null, so no
		// tab items are created.
		E_FOOD_TYPE type = (E_FOOD_TYPE)m_nObjectID;
		switch( type )
		{
			case E_FOOD_TYPE.E_FOOD_CHEESE:	return PFResource.FindUI( "DlgInstantItem_Cheese" );
			case E_FOOD_TYPE.E_FOOD_DOUGH:	return PFResource.FindUI( "DlgInstantItem_Dough" );
			case E_FOOD_TYPE.E_FOOD_MEAT:	return PFResource.FindUI( "DlgInstantItem_Meat" );
			case E_FOOD_TYPE.E_FOOD_SOURCE:	return PFResource.FindUI( "DlgInstantItem_Source" );
			default: 						return null;
		}
	}
	#endregion
}
