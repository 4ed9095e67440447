/*
 * One entry in the instant-food dialog's grid. After creating the entry, the dialog sets id,
 * parent and quest, and setting id loads the name, cook time, image and required mastery level.
 * When shown, the dialog calls CheckEnable; when an entry is picked, it calls SetSelectItem.
 * OnClickStart checks money and materials and may route through a minigame. SetCooking then hands
 * control to the parent dialog and the instant manager.
 */
using UnityEngine;

/*************************************************
		DlgInstantFood Dialog의 Prefab
**************************************************/
[AddComponentMenu("PizzaHolic/UI/DlgInstantFoodItem")]
public class PFDlgInstantFoodItem: MonoBehaviour {
	#region Public_Variables
	public QUADELORLabel 	m_labelName;								//	음식 이름
	public QUADELORLabel 	m_labelTime;								//	간이조리에 필요한 시간
	public QUADELORImage	m_imageItem;								//	간이조리 이미지
	public QUADELORImage 	m_imageSelect;								//	선택 표시
	public QUADELORSprite	m_SpriteQuestMark;							//	퀘스트 마크
	public QUADELORButton	m_btnStart;									//	Item의 조리시작버튼
	public QUADELORImage	m_imageLock;								//	잠긴모양
	public QUADELORImage	m_imageMark;								//	잠금해제상태 문구
	public QUADELORLabel	m_labelLv;									//	잠금해제 레벨
	public QUADELORLabel	m_labelStart;								//	'조리하기' 문구
	#endregion

	#region Private_Variables
	PFDlgInstantFood	m_dlgInstantFood;							//	조리법 Dialog
	int					m_nFoodID;									//	조리법 FoodID
	int					m_nReqLv;									//	필요 숙련도
	bool				m_IsQuest;									//  QuestMark
	#endregion
	
	public int id{
		get { return m_nFoodID; }
		set {
			// An id equal to the current one is ignored, so assigning 0 to a fresh item loads
			// nothing. The labels are filled only when both the food list and the material table
			// have the id.
			if( m_nFoodID != value ){
				m_nFoodID = value;
				S_FOODLIST stFoodList;
				S_MATERIAL stMaterial;
				if( PFXmlMgr.Inst.m_xmlFoodList.GetData( value, out stFoodList ) && PFXmlMgr.Inst.m_xmlMaterial.GetData( value, out stMaterial ) ) {
					m_labelName.text = PFUIDataMgr.CheckMultiLine(stFoodList.szName);
					_SetTime( stFoodList.nCookTime );
				
					m_imageItem.atlas = PFResource.FindAtlas( stFoodList.szAtlas );
					imgItem = stFoodList.szImage;
					QUADELORWidget.ReSizeImage( m_imageItem, PFConfig.m_ptImageSizeInstantFood );
					
					// If either lookup fails, m_nReqLv stays 0, so SetSelectItem and CheckEnable
					// treat the item as unlocked.
					m_nReqLv	= stMaterial.nReqLv;
					m_labelLv.text = m_nReqLv.ToString();
				}
			}
		}
	}
	
	public string imgItem{
		set {
			m_imageItem.spriteName = value;
			QUADELORWidget.ReSizeImage( m_imageItem, PFConfig.m_ptImageSizeInstantFood );
		}
	}
	
	public PFDlgInstantFood parent{
		get { return m_dlgInstantFood; }
		set {
			m_dlgInstantFood = value;
		}
	}

	public bool quest{
		get { return m_IsQuest; }
		set {
			m_IsQuest = value;	
			m_SpriteQuestMark.gameObject.SetActive( m_IsQuest );
		}
	}
	
	void Start () {
		m_labelStart.text	= PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_START_COOK" );
	}
	
	void Update () {
		// Restores the mark whenever something else toggles it, so m_IsQuest always wins.
		if( m_IsQuest != m_SpriteQuestMark.gameObject.activeSelf ){
			m_SpriteQuestMark.gameObject.SetActive( m_IsQuest );
		}
	}

	void OnEnable(){
		if( QUADELORMgr.Inst.load ) return;
		
		m_SpriteQuestMark.gameObject.SetActive( m_IsQuest );
	}

	//	Instant Foods Item prefab의 Toggle
	public bool SetSelectItem( bool IsSelect ){

		// Selecting is refused when totalsizeup is below the required level, and the mark stays
		// unchanged; for example, a level of 5 against 3 returns false. Deselecting always
		// succeeds. On false, the dialog's OnClickSelectItem returns at once.
		if ( IsSelect && PFMgr.Inst.m_FoodMastery.totalsizeup < m_nReqLv )
			return false;
					
		if( IsSelect != m_imageSelect.gameObject.activeSelf ){
			m_imageSelect.gameObject.SetActive( IsSelect );
		}
		return true;
	}

	public void OnClickStart( GameObject go ){
		S_FOODLIST stFoodList;
		if( PFXmlMgr.Inst.m_xmlFoodList.GetData( m_nFoodID, out stFoodList ) ){
			// Stays false during the InstantCook tutorial, because that branch skips the money,
			// material and minigame checks.
			bool IsProgressMiniGame = false;
			//	자금확인
			if( PFMgr.Inst.m_Tutorial.play && PFMgr.Inst.m_Tutorial.type == E_TUTORIAL_TYPE.InstantCook ){
				//	자금 부족하여 튜토리얼 진행상황에서 중지될 수 없으므로 무시한다.
			} else {
				if( PFMgr.Inst.m_User.money < stFoodList.nPrice ){
					// The popup is given the shortfall: a price of 500 with 320 money gives 180.
					PFUIDataMgr.dlgPopupSocialMsgOK.price = stFoodList.nPrice - PFMgr.Inst.m_User.money;
					PFUIDataMgr.dlgPopupSocialMsgOK.popType = 1;
					PFUIDataMgr.dlgPopupSocialMsgOK.SetText(string.Empty);
					PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;
					return;
				}
				//	선택된 음식에 필요한 재료 보유 여부 확인.
				for( int i=0; i<stFoodList.nReqMaterialID.Length; i++ ){
					// Zero ids are empty slots. The first material that is short shows the marks,
					// opens popup type 21 with its name when the material is found, and ends the
					// click either way.
					if( 0 != stFoodList.nReqMaterialID[i] && ! PFMgr.Inst.m_FoodInven.IsHaveItem( stFoodList.nReqMaterialID[i], stFoodList.nReqMaterialAmount[i] ) ){
						//	필요한 재료의 보유 갯수가 부족한 경우, 이미지 표시
						m_dlgInstantFood.ShowMaterialFlag();
						
						 S_MATERIAL stMaterial;
						if( PFXmlMgr.Inst.m_xmlMaterial.GetData( stFoodList.nReqMaterialID[i], out stMaterial ) ){
							PFUIDataMgr.dlgPopupSocialMsgOK.popType = 21;
							PFUIDataMgr.dlgPopupSocialMsgOK.SetText("[" + stMaterial.szName + "] ");
							PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;
						}
						
						return;
					}
				}

				//	미니게임이 정해진 확률로 실행되게 할 수 있다.	
				E_MiniGame eMiniGame = PFMgr.Inst.m_MiniGame.GetRandomMiniGame();
				S_Instant stInstant  = PFMgr.Inst.m_Instant.Find( m_dlgInstantFood.id );
				// The minigame is considered only when the random value is below 1, an instant
				// record exists for the dialog's id, and IsShowMiniGame accepts it.
				if( 1 > PFMgr.Inst.m_Random.m_randomMiniGame.value && null != stInstant && PFMgr.Inst.m_MiniGame.IsShowMiniGame( eMiniGame, (E_FOOD_TYPE)stInstant.objectInstant.id, stInstant.objectInstant.sprite, false ) ){

					// With m_nMiniGameDiff equal to 1, the choice goes to the minigame popup,
					// which receives this item; otherwise the minigame runs directly.
					if ( PFMgr.Inst.m_Option.m_nMiniGameDiff == 1 ) {
						//	미니 게임을 취소하고 조리할 수 있게 한다.
						PFUIDataMgr.dlgPopupMiniGame.dlgInstantFoodItem = this;
						PFUIDataMgr.dlgPopupMiniGame.uiShow.show = true;
						return;
					}
					
					IsProgressMiniGame = true;
				}
				
			}

			SetCooking( IsProgressMiniGame, ( PFMgr.Inst.m_Option.m_nMiniGameNormal == 1 ) ? true : false );
		}
	}

	//	실제 조리가 시작되는 부분
	public void SetCooking( bool IsMiniGame, bool IsNormal ){
		// StartInstantFood reads IsMiniGame to either hide the material windows or open the touch
		// help. The instant manager then records the dialog's id with this food id.
		if( IsMiniGame ) PFMgr.Inst.m_MiniGame.ShowMiniGame( IsNormal );
		
		m_imageSelect.gameObject.SetActive( false );
		m_dlgInstantFood.m_PopupInfo.show = false;
		m_dlgInstantFood.StartInstantFood( IsMiniGame, IsNormal );

		PFMgr.Inst.m_Instant.SetCooking( m_dlgInstantFood.id, m_nFoodID );
	}

	public void CheckEnable(){
		S_MATERIAL	pData;
		if( PFXmlMgr.Inst.m_xmlMaterial.GetData( m_nFoodID, out pData ) ){
			// A quest id of 0 means the item is always shown. Otherwise it appears only after that
			// quest is complete, and its local y is reset to 0.
			if( 0 == pData.nQuestID ) {
				gameObject.SetActive( true );
			}else{
				gameObject.SetActive( PFMgr.Inst.m_Quest.IsCompleteQuest( pData.nQuestID ) );
				//QUEST
				Vector3 vec = transform.localPosition;
				vec.y = 0;
				transform.localPosition = vec;
			}

		}
		
		// Once the level is reached, the lock label, image and mark are destroyed and set to null,
		// so later calls skip them.
		if( m_nReqLv <= PFMgr.Inst.m_FoodMastery.totalsizeup ){
			if( null != m_labelLv ){
				GameObject.Destroy( m_labelLv.gameObject );
				m_labelLv = null;
			}
			if( null != m_imageLock ){
				GameObject.Destroy( m_imageLock.gameObject );
				m_imageLock = null;
			}
			if( null != m_imageMark ){
				GameObject.Destroy( m_imageMark.gameObject );
				m_imageMark = null;
			}
		}
	}

	//	Dialog에 표시된 시간
	private void _SetTime( int nTime ){
		
		// Splits seconds into hours, minutes and seconds and leaves out zero parts. For example,
		// 3725 gives 1 hour 2 min 5 sec, and 120 gives only minutes. Zero or a negative value
		// leaves the label empty.
		m_labelTime.text = string.Empty;
		if( 0 < (nTime/3600) ) m_labelTime.text += (nTime/3600).ToString() + PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_HOUR" )
													+ " ";
		if( 0 < (nTime/60 % 60) ) m_labelTime.text += (nTime/60 % 60).ToString() + PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_MIN" )
													+ " ";
		if( 0 < (nTime % 60) ) m_labelTime.text += (nTime % 60).ToString() + PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_SEC" ) ;
	}
}
