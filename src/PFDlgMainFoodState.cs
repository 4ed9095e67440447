/*
 * Drives the floating status icon over one main-food station in the interior. It shows the dish
 * and ingredient sprites for a food id, a decay or standby marker, or a helping friend's portrait
 * and nickname, and keeps the icon pinned to the station through a world-to-screen tracker.
 * Callers set the food, target, decay and ready properties, and Update then decides which widgets
 * are visible and whether the panel and collider take input. OnClickMainFood reads the station's
 * PFObjectMainFood data and branches between helping at a friend's home, collecting a friend's
 * help at home, and the normal cooking flow. While a progress dialog it opened is active, the icon
 * is hidden and clicks are ignored.
 */
using UnityEngine;

/// <summary>
/// 재료 상태 상세
/// </summary>
[AddComponentMenu("PizzaHolic/State/DlgMainFoodState")]
public class PFDlgMainFoodState : MonoBehaviour
{
	public QUADELORPanel		uiPanel;
	public QUADELORShow		uiShow;
	public QUADELORClickScale	uiClickScale;
	public QUADELORImage		uiImageDish;
	public QUADELORImage[]		uiImageFoods;
	public QUADELORImage		uiImageBG;
	public QUADELORSprite		uiFly;
	public QUADELORSprite		uiStandBy;
	public QUADELORTexture		uiTexture;
	public QUADELORLabel		uiLabelFriendNick;
	public GameObject		goFood;
	public Collider			m_collider;
	
	
	QUADELORBase				m_uiBase = null;
	QUADELORPosWorld2Screen	m_uiPosWorld2Screen = null;
	EVDAZOLayerImage			m_imageTarget = null;
	PFObjectMainFood		m_objectMainfood = null;
	PFDlgCommonProgress		m_dlgCommonProgress = null;
	
	/// <summary>
	/// "0" means this station has no helping friend; any other value makes Update show the friend
	/// portrait instead of the food.
	/// </summary>
	string					m_strFriendIndex = "0";
	int						m_nFoodID = -1;
	
	bool					m_IsDecay = false;
	bool					m_IsStandBy = false;
	
	public string friendIndex
	{
		set{
			// Only a change is acted on. A friend index makes the icon and tracker visible, and
			// going back to "0" reapplies the stored food id so the dish sprites and visibility
			// are rebuilt.
			if(m_strFriendIndex != value){
				m_strFriendIndex = value;
				if("0" != m_strFriendIndex){
					uiShow.show = true;
					uiPosWorld2Screen.enabled = true;
					enabled = true;
				}else{
					food = m_nFoodID;
				}
			}
		}
		get{
			return m_strFriendIndex;
		}
	}
	
	public QUADELORBase uiBase
	{
		get
		{
			if(null == m_uiBase)
			{
				m_uiBase = GetComponent< QUADELORBase >();
			}
			
			return m_uiBase;
		}
	}

	public QUADELORPosWorld2Screen uiPosWorld2Screen
	{
		get
		{
			// The tracker is fetched lazily and the interior camera is bound on any read where it
			// is missing, so after OnDisable nulls the cache the next read fetches and binds
			// again.
			if(null == m_uiPosWorld2Screen)
			{
				m_uiPosWorld2Screen = gameObject.GetComponent< QUADELORPosWorld2Screen >();
			}
			
			// 포지션 카메라를 바인드한다.
			if(null == m_uiPosWorld2Screen.mainCamera)
			{
				m_uiPosWorld2Screen.mainCamera = PFData.Inst.cameraInterior;
			}
			
			return m_uiPosWorld2Screen;
		}
	}
	
	public GameObject target
	{
		set
		{
			uiPosWorld2Screen.target = value;
			if(null != value){
				m_imageTarget = value.GetComponent<EVDAZOLayerImage>();
			}else{
				m_imageTarget = null;
			}
		}
		get
		{
			// Returns null when the assigned object had no EVDAZOLayerImage, even though the
			// position tracker still follows it.
			return (null == m_imageTarget ? null : m_imageTarget.gameObject);
		}
	}


	public int food
	{
		set{
			m_nFoodID = value;
			
			S_PartsFoodXml foodXml;
			// When the id has no entry, the icon and tracker are turned off and the component
			// disables itself, so Update stops running.
			if( PFXmlMgr.Inst.m_xmlPartsFood.GetData(value, out foodXml) )
			{
				uiImageDish.atlas = EVDAZOTexturePool.Inst.FindAtlas(0);
				uiImageDish.spriteName	= foodXml.strDish;
				uiImageDish.MakePixelPerfect();
				uiImageDish.gameObject.SetActive(true);
				
				// Slots past the food's nImageCnt get a null sprite name but stay active; with
				// nImageCnt 2 and four slots, slots 0 and 1 are filled and 2 and 3 are blanked.
				for( int i=0; i<uiImageFoods.Length; i++ )
				{
					if( i < foodXml.nImageCnt )
					{
						uiImageFoods[i].atlas = EVDAZOTexturePool.Inst.FindAtlas(0);
						uiImageFoods[i].spriteName	= foodXml.strImage[i];
						uiImageFoods[i].MakePixelPerfect();
					}
					else
					{
						uiImageFoods[i].spriteName = null;
					}
					uiImageFoods[i].gameObject.SetActive(true);
				}
				
				uiShow.show = true;
				// Restores full opacity in case a faded alpha was left on the sprites.
				iconAlpha = 255;
				uiPosWorld2Screen.enabled = true;
				enabled = true;
			}else{
				uiShow.show = false;
				uiPosWorld2Screen.enabled = false;
				enabled = false;
			}
		}
	}

	public byte iconAlpha
	{
		set{
			// Only the ingredient sprites change alpha; the dish image keeps its colour.
			for( int i=0; i<uiImageFoods.Length; i++ )
			{
				Color32 Value = uiImageFoods[i].color;
				Value.a = value;
				uiImageFoods[i].color = Value;
			}
		}
	}
	
	public bool decay
	{
		set{
			m_IsDecay = value;
			// Alpha is reset only when the marker actually flips.
			if(uiFly.gameObject.activeSelf != m_IsDecay){
				uiFly.gameObject.SetActive(m_IsDecay);
				iconAlpha = 255;
			}
		}
	}
	
	public bool ready
	{
		set{
			m_IsStandBy = value;
			if(uiStandBy.gameObject.activeSelf != m_IsStandBy){
				uiStandBy.gameObject.SetActive(m_IsStandBy);
			}
			
			// Setting false only hides the standby marker; the dish and ingredient images come
			// back through the food setter, not here.
			if(m_IsStandBy){
				iconAlpha = 255;
				uiShow.show = m_IsStandBy;
				uiPosWorld2Screen.enabled = m_IsStandBy;
				enabled = m_IsStandBy;
				
				uiImageDish.gameObject.SetActive(false);
				for( int i=0; i<uiImageFoods.Length; i++ )
				{
					uiImageFoods[i].gameObject.SetActive(false);
				}
			}
		}
	}

	public PFObjectMainFood objectMainfood
	{
		get
		{
			if(null == m_objectMainfood)
			{
				// Cached on first use. This needs target to have been set with an object that has
				// a EVDAZOLayerImage.
				m_objectMainfood = m_imageTarget.gameObject.GetComponent<PFObjectMainFood>();
			}
			
			return m_objectMainfood;
		}
	}

	void Update(){
		if("0" != m_strFriendIndex){
			if(goFood.activeSelf){
				goFood.SetActive(false);
			}
			if(!uiTexture.gameObject.activeSelf){
				uiTexture.gameObject.SetActive(true);
				uiLabelFriendNick.gameObject.SetActive(true);
				decay = false;
				uiTexture.material = PFWebSendChar.GetImage(m_strFriendIndex);
				uiLabelFriendNick.text = PFMgr.Inst.m_Friend.FindHelpFriend(m_strFriendIndex);
			}
			if(string.IsNullOrEmpty(uiLabelFriendNick.text)){
				uiLabelFriendNick.text = PFMgr.Inst.m_Friend.FindHelpFriend(m_strFriendIndex);
			}
		}else{
			if(!goFood.activeSelf){
				goFood.SetActive(true);
			}
			if(uiTexture.gameObject.activeSelf){
				uiTexture.gameObject.SetActive(false);
				uiLabelFriendNick.gameObject.SetActive(false);
			}
		}
		
		
		// The panel takes input only when the scene shows no progress bar for this target, this
		// icon holds no live progress dialog, and the UI panel check passes.
		uiPanel.enabled = 	!PFData.Inst.sceneInterior.IsProgressBar(null == m_imageTarget ? null : m_imageTarget.gameObject)
						&&	null == m_dlgCommonProgress
						&&	PFData.IsActiveUIPanel(true);
		
		// && binds before ||, so the collider follows the panel at the player's own home, or at a
		// friend's home when this station has no helper yet; in every other case it is off.
		if("0" != PFMgr.Inst.m_Friend.index && "0" == m_strFriendIndex || "0" == PFMgr.Inst.m_Friend.index){
			m_collider.enabled = uiPanel.enabled;
		}else{
			m_collider.enabled = false;
		}
		// The screen rect is copied from the target image only while the panel is enabled.
		if(null != m_imageTarget && uiPanel.enabled)
		{
			uiPosWorld2Screen.rect = m_imageTarget.rect;
		}
		
		// Once the progress dialog deactivates, the reference is dropped, which unblocks clicks
		// and the panel on the next frame.
		if(null != m_dlgCommonProgress && !m_dlgCommonProgress.gameObject.activeSelf){
			m_dlgCommonProgress = null;
		}
	}
	
	void OnEnable()
	{
		// Nothing is set up while game data is invalid or windows are loading, since the tracker
		// binds its camera from PFData.
		if(false == PFData.IsValid())
			return;
			
		// 윈도우 로딩 중인지?
		if(QUADELORMgr.Inst.load)
			return;
		
		uiTexture.gameObject.SetActive(false);
		uiLabelFriendNick.gameObject.SetActive(false);
		
		// Reapplies the stored decay and standby flags to their markers.
		uiFly.gameObject.SetActive(m_IsDecay);
		uiStandBy.gameObject.SetActive(m_IsStandBy);
		
		// 카메라가 바뀌면 깜빡하는 문제가 있어서.. 임시 조치
		Update();
		uiPosWorld2Screen.Update();
	}
	
	void OnDisable()
	{
		if(!QUADELORMgr.IsValid()){
			return;
		}
		
		// Drops the cached tracker so the next access refetches it and rebinds the interior
		// camera.
		m_uiPosWorld2Screen = null;
	}
	
	public void OnClickMainFood(GameObject go)
	{
		if(null != m_dlgCommonProgress){
			// A stored dialog is discarded if it now serves another target or has closed, so a
			// stale reference cannot block this station.
			if(m_imageTarget != m_dlgCommonProgress.target || !m_dlgCommonProgress.gameObject.activeSelf){
				m_dlgCommonProgress = null;
			}
		}
		// The objectMainfood getter fills m_objectMainfood, which the rest of the method reads
		// directly.
		if(null != m_dlgCommonProgress || null == objectMainfood || null == m_objectMainfood.data){
			return;
		}
		
		// 경로 이상있으면 리턴.
		if(E_PATH_STATE.Success != m_objectMainfood.data.ePathState){
			PFUIDataMgr.dlgPopupSocialMsgOK.popType	= 70;
			PFUIDataMgr.dlgPopupSocialMsgOK.SetText(string.Empty);
			PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;
			return;
		}
		
		// A non-"0" index means the player is visiting that friend's home.
		string strIndex = PFMgr.Inst.m_Friend.index;
		// 친구집이면
		if("0" != strIndex){
			if(PFMgr.Inst.m_Friend.IsThemeFriend(strIndex)){
				return;
			}
			// Only a station with a food and no helper yet can be helped.
			if( 0 != m_objectMainfood.data.nFoodID && "0" == m_objectMainfood.data.strFriendIndex ){
				// With at least 2 hp, the help applies +30 money, +2 SP and -2 HP, records the
				// player as helper, and sends help type 2 for a decayed food or 1 otherwise, along
				// with the new totals.
				if(2 <= PFMgr.Inst.m_User.hp){
					PFDlgDropIcon.SetTotal(2);
					PFMgr.Inst.m_User.UpdateMoney(30, (EVDAZOLayerWidget)m_objectMainfood.image, (GameObject)null, PFData.Inst.cameraInterior);
					PFMgr.Inst.m_User.UpdateSP(2, m_objectMainfood.image, null, PFData.Inst.cameraInterior);
					PFMgr.Inst.m_User.UpdateHP(-2, m_objectMainfood.image, null, PFData.Inst.cameraInterior);
				
					m_objectMainfood.data.strFriendIndex = PFMgr.Inst.m_Account.strIndex;
					
					// Setting the field directly bypasses the friendIndex setter; Update switches
					// the icon to the portrait on its next run.
					m_strFriendIndex = PFMgr.Inst.m_Account.strIndex;
					
					PFWebSendFriend.FoodRecovery(PFMgr.Inst.m_User.hp, PFMgr.Inst.m_Friend.index, m_objectMainfood.index, (E_HELP_TYPE)(E_MAINFOOD_STATE.Decay == m_objectMainfood.state ? 2 : 1), PFMgr.Inst.m_User.sp, PFMgr.Inst.m_User.money, 30, 2);
					PFMgr.Inst.m_Help.ShowHelpSimple(31);
					
					// No completion callback is passed; the stored dialog still blocks further
					// clicks until it closes.
					ShowProgress(null, 0);
					
					PFMgr.Inst.m_Quest.Update(E_Log.HelpFriend, 0, 1);
					PFMgr.Inst.m_Quest.Update(E_Log.GetSocialPoint, 0, 2);
				}else{
					PFUIDataMgr.dlgPopupSocialMsgOK.popType = 23;
					PFUIDataMgr.dlgPopupSocialMsgOK.SetText(string.Empty);
					PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;				
				}
			}
		}
		else if( null != m_objectMainfood.data
			&&	"0" != m_objectMainfood.data.strFriendIndex)
		{
			// At home, a station a friend helped is claimed here: the helper is cleared through
			// friendIndex, which reapplies the food sprites, and the station is flagged for
			// update.
			int amount = m_objectMainfood.data.nAmount;
			
			friendIndex = "0";
			m_objectMainfood.data.strFriendIndex = "0";
			m_objectMainfood.update = true;
			
			// A decayed food restarts by resetting its timestamp to now. Any other state gains 10%
			// of the recipe amount rounded up (45 gives ceil(4.5) = 5), which is added to the
			// stored amount and shown through OnProgressHelp.
			if(m_objectMainfood.state == E_MAINFOOD_STATE.Decay)
			{
				m_objectMainfood.data.dateTime = PFTimeManager.Inst.dateTimeNow;
				iconAlpha = 255;
				ShowProgress(null, 0);
			}
			else
			{
				int add = (int)(Mathf.CeilToInt(m_objectMainfood.data.stFoodXml.nAmount * 0.1f));
				amount += add;
				ShowProgress(OnProgressHelp, add);
				m_objectMainfood.data.nAmount = amount;
			}
			
			// The server gets the resulting amount and timestamp; for a decayed food the amount is
			// unchanged.
			PFWebSendFriend.FoodRecoveryReset(m_objectMainfood.index, amount, m_objectMainfood.data.dateTime );
		}
		else
		{
			// At home the food's chef NPC must be hired; without one, popup 71 is shown for pizza
			// and 72 otherwise.
			E_NPC nPC = (E_NPC)(objectMainfood.id == (int)E_FOOD_TYPE.E_FOOD_PIZZA ? E_NPC.PizzaChef : E_NPC.PastaChef);
			if("0" == strIndex && (null == PFMgr.Inst.m_NPC.FindWorker(nPC)))
			{
				PFUIDataMgr.dlgPopupSocialMsgOK.popType = (E_NPC.PizzaChef == nPC ? 71 : 72);
				PFUIDataMgr.dlgPopupSocialMsgOK.SetText(string.Empty);
				PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;
				return;
			}
			
			switch(objectMainfood.state)
			{
			case E_MAINFOOD_STATE.Ready:
				{
					PFDlgMainFood dlgMainFood = PFUIDataMgr.FindDlgMainFood(objectMainfood.id);
					if(null != dlgMainFood){
						// During a tutorial UI state the Ready window is not opened.
						if(PFMgr.Inst.m_Tutorial.isStateUI){
							return;
						}
						dlgMainFood.index = objectMainfood.index;
						dlgMainFood.ShowWindow(true);
					}
				}
				break;
			case E_MAINFOOD_STATE.Cooking:
				{
					S_MainFood mainfood = m_objectMainfood.data;
					PFUIDataMgr.dlgFoodState.upgrade = false;
					PFUIDataMgr.dlgFoodState.itemname = mainfood.stFoodXml.szName;
					
					string soundslot = (mainfood.objectMainFood.id == (int)E_FOOD_TYPE.E_FOOD_PIZZA ? "20" : "21");
					
					PFSoundMgr.Inst.Play( soundslot );
					PFUIDataMgr.dlgFoodState.id = objectMainfood.id;
					PFUIDataMgr.dlgFoodState.index = objectMainfood.index;
					PFUIDataMgr.dlgFoodState.enableRemove = true;
					// Gives the food-state window a reference back to this icon.
					PFUIDataMgr.dlgFoodState.dlgMainFoodState = this;
					PFUIDataMgr.dlgFoodState.ShowWindow(true);
					
					PFUIDataMgr.dlgFoodState.amount = mainfood.nAmount;
					
					PFUIDataMgr.dlgFoodState.SetImage(mainfood.stFoodXml.dwFoodID);
				}
				break;
			case E_MAINFOOD_STATE.End:
				{
					// FindUpdateFoodTable returns -1 when no table can take the finished food,
					// which opens the no-table popup instead of finishing.
					int index = PFMgr.Inst.m_FoodTable.FindUpdateFoodTable( PFMgr.Inst.m_MainFood.Find(objectMainfood.index).nFoodID );
					if(-1 == index )
					{		
						PFUIDataMgr.dlgPopupNoTable.foodid = m_objectMainfood.data.nFoodID;
						PFUIDataMgr.dlgPopupNoTable.index = objectMainfood.index;
						PFUIDataMgr.dlgPopupNoTable.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_MAINFOOD_FOOTABLE_FAILED");
						PFUIDataMgr.dlgPopupNoTable.ShowWindow(true);
					}else{
						PFSoundMgr.Inst.Play("35");
						
						// Outside the tutorial, an ap of 0 or less blocks finishing and shows
						// popup 17 with price 1.
						if(false == PFMgr.Inst.m_Tutorial.play && 0 >= PFMgr.Inst.m_User.ap){
							PFMgr.Inst.m_Help.ShowHelpSimple(80);
							PFUIDataMgr.dlgPopupSocialMsgOK.price = 1;
							PFUIDataMgr.dlgPopupSocialMsgOK.popType = 17;
							PFUIDataMgr.dlgPopupSocialMsgOK.SetText(string.Empty);
							PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;
						}else{
							PFMgr.Inst.m_MainFood.EndCooking(objectMainfood.index, index);
							ShowProgress(null, 0);
						}
					}
				}
				break;
			case E_MAINFOOD_STATE.Decay:
				{
					PFUIDataMgr.dlgPopupRecycle.id = objectMainfood.id;
					PFUIDataMgr.dlgPopupRecycle.index = objectMainfood.index;
					PFUIDataMgr.dlgPopupRecycle.foodID = objectMainfood.data.stFoodXml.dwFoodID;
					// The recycle popup gets this icon as well as the station ids.
					PFUIDataMgr.dlgPopupRecycle.dlgMainFoodState = this;
					PFUIDataMgr.dlgPopupRecycle.ShowWindow(true);
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// The stored dialog makes Update and OnClickMainFood treat the station as busy; nInc goes into
	/// value1 for the callback.
	/// </summary>
	public void ShowProgress( PFDlgCommonProgress.func func, int nInc ){
		m_dlgCommonProgress = PFUIDataMgr.GetDlgCommonProgress(m_imageTarget, func, true, false, false);
		m_dlgCommonProgress.value1 = nInc;
	}
	
	/// <summary>
	/// Reads value1 back from the dialog (for example the 5 computed for an amount of 45) and shows
	/// it as food points over the station image.
	/// </summary>
	public void OnProgressHelp(PFDlgCommonProgress dlgCommonProgress){
		PFMgr.Inst.m_User.ShowPointStateFood(m_objectMainfood.data.nFoodID, dlgCommonProgress.value1, true, PFUIDataMgr.E_DLGPOINT.Food, m_objectMainfood.image.gameObject, PFData.Inst.cameraInterior);
	}
}
