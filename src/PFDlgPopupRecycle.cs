/*
 * Drives a confirmation popup for one spoiled food item, which can be recycled after a cash check
 * of 1 or removed. Before showing it, the caller sets id (cast to E_FOOD_TYPE to pick the food
 * family), index, foodID or mtrlID for the picture, and the matching state dialog. OnClickRecycle
 * checks cash and then calls SetRecycle, while OnClickRemove works on its own. Both dispatch to
 * the main-food, instant or plant manager, refresh the state dialog's progress and hide the
 * window. OnDisable drops the three state-dialog references so a later opening does not reuse
 * them.
 */
using UnityEngine;

/// <summary>
/// 방해물 제거 팝업 클래스
/// </summary>
[AddComponentMenu("PizzaHolic/Popup/DlgPopupRecycle")]
public class PFDlgPopupRecycle : MonoBehaviour
{
	public QUADELORImage imageItem;//미완성 음식
	public QUADELORImage imageDish;//완성된 접시
	/// <summary>
	/// Filled only up to the food data's image count; the slots beyond it have their sprite
	/// cleared.
	/// </summary>
	public QUADELORImage[] imageFood;//완성된 음식

    public QUADELORLabel labelText;
	public QUADELORLabel labelPrice;
    public QUADELORLabel labelRecycleText;
	public GameObject objImage;

	/// <summary>
	/// Set by the caller to match the food family; the remove branches skip the progress refresh
	/// when it is null.
	/// </summary>
	private PFDlgMainFoodState m_dlgMainFoodState;
	private PFDlgInstantState m_dlgInstantState;
	private PFDlgPlantState m_dlgPlantState;

    private QUADELORShow			   m_uiShow;
	private int					  m_nMtrlID = 0;	 //원재료의 경우의 id
	private int					  m_nFoodID = 0;	 //완성된 요리의 경우의 id
	/// <summary>
	/// Read as an E_FOOD_TYPE value to choose the branch in OnClickRemove and SetRecycle; the
	/// instant branches also pass it to the manager as the food key.
	/// </summary>
	private int					  m_nObjectID;       //음식통의 음식 ID
	/// <summary>
	/// Slot index passed to the main-food and plant managers; the instant branches do not use it.
	/// </summary>
	private int					  m_nObjectIndex;    //음식통의 음식 Index
	public QUADELORShow               uiShow
	{
		get
		{
			// Fetches the QUADELORShow on this GameObject on first access and caches it for later
			// calls.
			if(null == m_uiShow)
			{
				m_uiShow = gameObject.GetComponent<QUADELORShow>();
			}

			return m_uiShow;
		}
	}
	public PFDlgMainFoodState dlgMainFoodState
	{
		set{m_dlgMainFoodState = value;}
	}
	public PFDlgInstantState dlgInstantState
	{
		set{m_dlgInstantState = value;}
	}
	public PFDlgPlantState dlgPlantState
	{
		set{m_dlgPlantState = value;}
	}
	public int foodID
	{
		get{return m_nFoodID;}
		// Switches the popup to finished-dish mode: mtrlID is zeroed and the raw-material image
		// blanked, then the dish and food layers are loaded from the parts-food data.
		set
		{
			m_nFoodID = value;	  //완성된 본 음식
			m_nMtrlID = 0;	//원재료로 되어있던 id는 무조건 0

			imageItem.spriteName = string.Empty; //제거
			
			//해당 접시 Load한다
			S_PartsFoodXml data;
			// If the id is not found, the dish and food images keep whatever they showed before.
			if(PFXmlMgr.Inst.m_xmlPartsFood.GetData(m_nFoodID , out data))
			{
				imageDish.atlas  = PFResource.FindAtlas(data.strAtlas);
				imageDish.spriteName = data.strDish;
				imageDish.MakePixelPerfect();
				// Multiplies the sprite's scale by 0.4 after it is sized pixel-perfect.
				imageDish.gameObject.transform.localScale *= 0.4f;

				for(int i = 0; i < imageFood.Length; ++i)
				{
					// Only the first nImageCnt slots get an image; for example, with nImageCnt 2
					// and four slots, slots 2 and 3 are blanked.
					if(data.nImageCnt > i)
					{
						imageFood[i].atlas  = PFResource.FindAtlas(data.strAtlas);
						imageFood[i].spriteName = data.strImage[i];
						imageFood[i].MakePixelPerfect();
						imageFood[i].gameObject.transform.localScale *= 0.4f;
					}
					else
					{
						imageFood[i].spriteName = string.Empty;
					}
				}
			}

		}
	}

	public int mtrlID
	{
		get{return m_nMtrlID;}
		// Switches to raw-material mode: foodID is zeroed, the material image is loaded, and the
		// dish and food layers are blanked. If the lookup fails, imageItem keeps its previous
		// sprite.
		set
		{
			m_nMtrlID = value;
			m_nFoodID = 0;  //원재료가 되어있는 id일 경우 완성된 음식의 id는 0으로 함.

			//재료 ID를 적는다.
			S_MATERIAL data;
			if(PFXmlMgr.Inst.m_xmlMaterial.GetData(m_nMtrlID , out data))
			{
				imageItem.atlas  = PFResource.FindAtlas(data.szAtlas);
				imageItem.spriteName = data.szImage;
				imageItem.MakePixelPerfect();
			}

            for(int i = 0; i < imageFood.Length; ++i)
			   imageFood[i].spriteName = string.Empty;

			imageDish.spriteName = string.Empty;
		}
	}

	public int id
	{
		set{m_nObjectID = value;}
	}

	public int index
	{
		set{m_nObjectIndex = value;}
	}


	// Use this for initialization
	void OnEnable()
	{
		// While QUADELORMgr reports loading, no screen effect, sound or price is applied.
		if(QUADELORMgr.Inst.load) return;

		PFUIDataMgr.dlgScreenEffect.Add(gameObject);

		PFSoundMgr.Inst.Play("12");

		// The recycle price shown is fixed at 1, the same amount OnClickRecycle checks against
		// cash.
		labelPrice.text = 1.ToString();
	}

	void OnDisable()
	{
		if(false == QUADELORMgr.IsValid())
		   return;
 
		m_dlgMainFoodState = null;
		m_dlgInstantState = null;
		m_dlgPlantState = null;
	}

	void Start ()
	{
        //언어 설정.
        labelRecycleText.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_RECYCLE_TEXT");
        labelText.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_RECYCLE_LABEL");


	}


	/// <summary>
    /// 창을 보이게 할 것인지 감추게 할 것인지 결정하는 함수
    /// </summary>
    /// <param name="IsShow">창을 보이면 true가 된다.</param>
    public void ShowWindow(bool IsShow)
    {
        uiShow.show = IsShow;
    }

    /// <summary>
    /// 취소 버튼 선택 시 호출 함수
    /// </summary>
    /// <param name="go">선택된 오브젝트</param>
    public void OnClickClose(GameObject go)
    {
        PFSoundMgr.Inst.Play("6");
		ShowWindow(false);
    }

    /// <summary>
    /// 재활용버튼 선택 시 호출 함수
    /// </summary>
    /// <param name="go">선택된 오브젝트</param>
    public void OnClickRecycle(GameObject go)
    {
        PFSoundMgr.Inst.Play("7");

		//돈이 충분한 지 확인한다.
		if(PFMgr.Inst.m_User.cash < 1)
		{
            // With cash 0 the shortfall passed is 1 - 0 = 1; the shared message popup is shown
            // with popType 7, and nothing is recycled.
            PFUIDataMgr.dlgPopupSocialMsgOK.price = 1 - PFMgr.Inst.m_User.cash;
			PFUIDataMgr.dlgPopupSocialMsgOK.popType = 7;
			PFUIDataMgr.dlgPopupSocialMsgOK.SetText(string.Empty);
			PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;
            return;
		}

		SetRecycle();
    }

    /// <summary>
    /// 제거버튼 선택 시 호출 함수
    /// </summary>
    /// <param name="go">선택된 오브젝트</param>
    public void OnClickRemove(GameObject go)
    {
        PFSoundMgr.Inst.Play("26");

		// m_nObjectID doubles as the food type; a value that matches no case skips the switch, and
		// only the window closes.
		E_FOOD_TYPE eFoodObjectType = (E_FOOD_TYPE)m_nObjectID;

		switch(eFoodObjectType)
		{
		case E_FOOD_TYPE.E_FOOD_PIZZA:
		case E_FOOD_TYPE.E_FOOD_PASTA:
			PFMgr.Inst.m_MainFood.DecayFood(m_nObjectIndex , true);

			if(null != m_dlgMainFoodState )
				m_dlgMainFoodState.ShowProgress(null , 0);
			break;
		case E_FOOD_TYPE.E_FOOD_DOUGH:
		case E_FOOD_TYPE.E_FOOD_SOURCE:
		case E_FOOD_TYPE.E_FOOD_MEAT:
		case E_FOOD_TYPE.E_FOOD_CHEESE:
			PFMgr.Inst.m_Instant.DecayFood(m_nObjectID , true);    
			
			if(null != m_dlgInstantState )
				m_dlgInstantState.ShowProgress(null , 0, 0);
			break;
		case E_FOOD_TYPE.E_FOOD_MATERIAL_1:
		case E_FOOD_TYPE.E_FOOD_MATERIAL_2:
		case E_FOOD_TYPE.E_FOOD_MATERIAL_3:
		case E_FOOD_TYPE.E_FOOD_MATERIAL_4:
		case E_FOOD_TYPE.E_FOOD_MATERIAL_5:
		case E_FOOD_TYPE.E_FOOD_MATERIAL_6:
			// The plant manager's JSON is reset before the decay and read after it to build the
			// server request.
			PFMgr.Inst.m_Plant.ResetJSON();
            PFMgr.Inst.m_Plant.DecayPlant(m_nObjectID , m_nObjectIndex);
            PFWebSendPlant.Decay(PFMgr.Inst.m_Plant.GetJSON_Pos(), E_PLANT_STATE.Sprout, PFTimeManager.Inst.dateTimeNow);

			if(null != m_dlgPlantState )
				m_dlgPlantState.ShowProgress(null , 0 , false);
			break;
		}
		
		ShowWindow(false);
    }

    /// <summary>
    /// 재활용 처리
    /// </summary>
    public void SetRecycle()
    {
		// Also reached from the recycle message popup's Yes button. Only the plant branch deducts
		// cash here.
		E_FOOD_TYPE eFoodObjectType = (E_FOOD_TYPE)m_nObjectID;
		
		switch(eFoodObjectType)
		{
		case E_FOOD_TYPE.E_FOOD_PIZZA:
		case E_FOOD_TYPE.E_FOOD_PASTA:
				PFMgr.Inst.m_MainFood.RecycleFood(m_nObjectIndex );
			
			if(null != m_dlgMainFoodState )
				m_dlgMainFoodState.ShowProgress(null , 0);
			break;
		case E_FOOD_TYPE.E_FOOD_DOUGH:
		case E_FOOD_TYPE.E_FOOD_SOURCE:
		case E_FOOD_TYPE.E_FOOD_MEAT:
		case E_FOOD_TYPE.E_FOOD_CHEESE:
				PFMgr.Inst.m_Instant.RecycleFood(m_nObjectID );
			
			if(null != m_dlgInstantState )
				m_dlgInstantState.ShowProgress(null , 0, 0);
			break;
		case E_FOOD_TYPE.E_FOOD_MATERIAL_1:
		case E_FOOD_TYPE.E_FOOD_MATERIAL_2:
		case E_FOOD_TYPE.E_FOOD_MATERIAL_3:
		case E_FOOD_TYPE.E_FOOD_MATERIAL_4:
		case E_FOOD_TYPE.E_FOOD_MATERIAL_5:
		case E_FOOD_TYPE.E_FOOD_MATERIAL_6:
			PFMgr.Inst.m_Plant.ResetJSON();
            // Cash drops by 1 before RecycleFood, so the balance read for the web call already
            // includes the charge.
            PFMgr.Inst.m_User.UpdateCash(-1, m_dlgPlantState.objectPlantUnit.imagePlant, m_dlgPlantState.objectPlantUnit.imagePlant.gameObject, PFData.Inst.cameraFunctionality);
			PFMgr.Inst.m_Plant.RecycleFood(m_nObjectID , m_nObjectIndex);
			PFWebSendPlant.Recycle(PFMgr.Inst.m_Plant.GetJSON_Pos(),
                                   PFTimeManager.Inst.dateTimeNow, PFMgr.Inst.m_User.cash, 1);  //너는 하나밖에 없으니까 1

			if(null != m_dlgPlantState )
				m_dlgPlantState.ShowProgress(null , 0 , false);
			break;
		}
		
		ShowWindow(false);
    }
}
