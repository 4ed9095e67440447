/*
 * Runs the daily-food dialog for one dispenser slot, chosen through `index`. When no food is
 * running it shows a list of foods; when one is running it shows an info view with that food's
 * countdown, target, sales, rewards and material slots. `ShowWindow` builds the list once and
 * picks the view from the slot's food ID. `OnClickSelectItem` then fills the material slots and
 * the popup through `_SetMaterial` and `_SetPopup`. `SetStartFood`, called from a list item, saves
 * the choice and switches to the info view. `Update` refreshes the countdown and plays a success
 * or failure mark once per opening.
 */
using UnityEngine;
using System;
using System.Xml.Schema;
using System.Xml.Serialization;

[AddComponentMenu("PizzaHolic/UI/DlgDailyFood")]
public class PFDlgDailyFood : MonoBehaviour
{
	public QUADELORGrid					m_gridList;

	public GameObject					m_objList;
	private QUADELORShow					m_uiShowList;

	public QUADELORDragable uiDragable;

	public QUADELORImage					m_imageItem;
	public QUADELORImage[]					m_imageReward;

	public QUADELORLabel					m_labelName;
	public QUADELORLabel					m_labelTarget;
	public QUADELORLabel					m_labelTime;
	public QUADELORLabel					m_labelSale;
	public QUADELORLabel[]					m_labelReward;


	public GameObject					m_objInfo;
	private QUADELORShow					m_uiShowInfo;

	public QUADELORPopupMenu				m_popupInfo;
	public QUADELORPopupMenu				m_popupFood;
	public QUADELORLabel					m_labelInfoName;
	public QUADELORLabel					m_labelInfoTarget;
	public QUADELORLabel					m_labelInfoTime;
	public QUADELORLabel					m_labelInfoGoal;
	public QUADELORLabel[]					m_labelInfoReward;
	public QUADELORImage[]					m_imageInfoReward;

	public GameObject					m_objMaterial;
	public PFDlgDailyFoodItemMtrl[]		m_dlgMtrl;

	public QUADELORImage					m_ImageFood  ;
	public QUADELORImage					m_imageSoldOut;
	public QUADELORLabel					m_uilabelTime;
	public QUADELORLabel					m_uilabelInfoGoal;
	public QUADELORLabel                   m_uilabelInfoSale;
	public QUADELORImage					m_imageMark;
	public QUADELORSquirmScale				m_uiMark;
	public QUADELORSquirmScale				m_uiMarkFail;


	/// <summary>
	/// Starts above the one-second threshold, so the first `Update` while a food is running
	/// refreshes the countdown at once.
	/// </summary>
	private float						m_fTime = 1f;	

	private int							m_nObjectID;
	private int							m_nObjectIndex;
	public int id { get { return m_nObjectID; } set { m_nObjectID = value; } }
	public int index 
	{ 
		get { return m_nObjectIndex; } 
		set
		{ 
			m_nObjectIndex = value;
			// Caches the slot's daily entry; `ShowWindow` and `Update` read it, so `index` must be
			// set before `ShowWindow(true)`. A slot with no entry leaves the selected food ID at
			// 0.
			m_stDaily = PFMgr.Inst.m_DailyFood.Find(m_nObjectIndex);
            m_nItemID = m_stDaily == null ? 0 : m_stDaily.nFoodID;
		} 
	}

	private int							m_nItemID;
	private S_DailyFood                 m_stDaily;
	public QUADELORShow uiShowList
	{
		get
		{
			if(null == m_uiShowList)
			{
				m_uiShowList = m_objList.GetComponent<QUADELORShow>();
			}
			return m_uiShowList;
		}
	}

	public QUADELORShow uiShowInfo
	{
		get
		{
			if(null == m_uiShowInfo)
			{
				m_uiShowInfo = m_objInfo.GetComponent<QUADELORShow>();
			}
			return m_uiShowInfo;
		}
	}
	private TimeSpan m_timeSpan;

	private float m_fMarkTime = 0f;
	private bool m_IsMark = false;
	private bool m_IsLoad = false;

	// Use this for initialization
	void Start () 
	{
		m_uilabelTime.text = PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_HOUR" );
		m_uilabelInfoGoal.text = PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_GOAL" );
		m_labelInfoGoal.text = PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_GOAL" );
		m_uilabelInfoSale.text = PFXmlMgr.Inst.m_xmlText.GetText( "TEXT_SALE" );
	}

    void Awake()
    {
        // Moves the dialog so its position, laid out for an 800 by 480 screen, fits the current
        // camera width.
        transform.position = EVDAZOMath.GetPosition2Camera( 800f, 480f, transform.position, PFConfig.m_fSrcCameraWidth );
    }

	#region MonoBehaviour

	// Update is called once per frame
	void Update () 
	{
		// The countdown only runs while the manager reports this slot as active.
		if(null != m_stDaily && PFMgr.Inst.m_DailyFood.IsEnableDailyFood(m_nObjectIndex) )
		{
			m_fTime += Time.deltaTime;
			// Throttles the label refresh to about once per second.
			if(1f < m_fTime)
			{
				m_fTime = 0f;

				// Remaining time is the start time plus the food's duration in seconds, minus now.
				DateTime dateEndTime = m_stDaily.dateTime.AddSeconds( m_stDaily.stDailyXml.nTime );
				m_timeSpan = dateEndTime.Subtract( PFTimeManager.Inst.dateTimeNow );
				if(0 < m_timeSpan.TotalSeconds)
				{
					// For example, 3725 seconds gives 1 hour, 2 minutes and 5 seconds. The "00"
					// format pads each part, so the label shows "01:02:05". Once the time reaches
					// zero the label keeps its last value.
					int nHour = (int)m_timeSpan.TotalSeconds / 3600;
					int nMin = (int)( m_timeSpan.TotalSeconds / 60 ) % 60;
					int nSec = (int)m_timeSpan.TotalSeconds % 60;

					m_labelTime.text = nHour.ToString("00.##") + ":" + nMin.ToString("00.##") + ":" + nSec.ToString("00.##");
				}
			}
		}

		if ( m_stDaily != null && m_IsMark == false )
		{
			if ( m_stDaily.eState == E_DailyState.Success || m_stDaily.eState == E_DailyState.Fail )
			{
				m_fMarkTime += Time.deltaTime;
				// Waits half a second after the dialog shows a finished state, then plays the mark
				// and sound. `m_IsMark` stops it from playing again until the next `OnEnable`.
				if ( m_fMarkTime > 0.5f )
				{
					m_IsMark = true;
					PFSoundMgr.Inst.Play( "8" , 0.3f, false );
					if ( m_stDaily.eState == E_DailyState.Success )
						m_uiMark.play = true;
					else
						m_uiMarkFail.play = true;
				}
			}
		}
	}

	void OnEnable()
	{
		// Nothing here runs while the UI manager is loading. Otherwise, opening the dialog hides
		// the main window UI, pauses the option timer and re-arms the result mark.
		if (!QUADELORMgr.Inst.load) 
		{
			PFUIDataMgr.dlgScreenEffect.Add(gameObject);
			PFDlgMainUI.ShowWindowUI(false, false, true);
			PFMgr.Inst.m_Option.PlayTimer (false);
			m_fMarkTime = 0f;
			m_IsMark = false;
		}
	}

	void OnDisable()
	{
		if(!QUADELORMgr.IsValid())
		{
			return;
		}

		// Clears the selection, so the next list click counts as a change even if it picks the
		// same food.
		m_nItemID = 0;

		if (!QUADELORMgr.Inst.load) 
		{
			PFDlgMainUI.ShowWindowUI(true, false, true);
			PFMgr.Inst.m_Option.PlayTimer (true);
		}
	}

	public void OnClickSelectMtrl (GameObject go)
	{
		// Material buttons only respond while this slot's food is running.
		if( null == m_stDaily || !PFMgr.Inst.m_DailyFood.IsEnableDailyFood(m_nObjectIndex) )
		{
			return;
		}

		int nID = 0;
		if(null != go)
		{
			PFDlgDailyFoodItemMtrl itemMtrl = go.GetComponent<PFDlgDailyFoodItemMtrl>();
			nID = itemMtrl.id;
		}

		if (nID != 0)
		{
			// Shows the charge button on the clicked material slot only. A click with no slot (ID
			// 0) leaves every button as it was.
			for (int i = 0; i < m_dlgMtrl.Length; ++i)
			{
				m_dlgMtrl[i].SetSelectItem( nID == m_dlgMtrl[i].id ? true : false );
			}
		}
	}

	#endregion

	public void OnClickSelectItem (GameObject go)
	{
		// A null sender maps to -1, so `ShowWindow` can reset the list without matching any real
		// food ID.
		int nID = -1;
		if(null != go)
		{
			PFDlgDailyFoodItem item = go.GetComponent<PFDlgDailyFoodItem>();
			nID = item.id;
		}

		// Clicking the food that is already selected does nothing, not even the sound.
		if (m_nItemID == nID)
		{
			return;
		}

		PFSoundMgr.Inst.Play( "31" );

		m_nItemID = nID;
		for (int i = 0; i < m_gridList.transform.childCount; ++i)
		{
			Transform trans = m_gridList.transform.GetChild( i );
			PFDlgDailyFoodItem  item = trans.GetComponent<PFDlgDailyFoodItem>();
			// `SetSelectItem` returns false when the player's level is too low for that item. The
			// loop then stops before the materials and popup refresh, with `m_nItemID` already set
			// to the new ID.
			if (!item.SetSelectItem( item.id == nID ? true : false )) 
			{
				return;
			}
		}
		
		_SetMaterial( true );
		if( null != go && nID != 0 )
		{
			_SetPopup();
		}
        PFMgr.Inst.m_Help.ShowHelpSimple( 22 );
	}

	// Window 가 보일 때, 감출 때를 정리 합시다.
	public void ShowWindow( bool IsShow )
	{
		// 리스트 갯수 생성 해줍니다.
		if(!m_IsLoad)
		{
			PFXmlFoodList.S_Type  stType = PFXmlMgr.Inst.m_xmlFoodList.GetFoodType ((E_FOOD_TYPE)m_nObjectID);
			if (null != stType) 
			{
				foreach (int nID in stType.listID)
				{
					S_FOODLIST stData;
					if(PFXmlMgr.Inst.m_xmlFoodList.GetData(nID, out stData))
					{
						// `FindItemObject` gives a prefab only for the salad type, so for any
						// other type no list items are made.
						GameObject goItem = QUADELORMgr.Inst.AddDlgItem( FindItemObject() as GameObject );
						if (null != goItem)
						{
							goItem.hideFlags = HideFlags.DontSave;
							goItem.transform.parent = m_gridList.transform;
							goItem.name = nID.ToString();
							goItem.SetActive(true);
							PFDlgDailyFoodItem newItem = goItem.GetComponent<PFDlgDailyFoodItem>();
							// Each item is linked back to this dialog, to the shared drag area,
							// and to this object as its button target, so its clicks come back
							// here.
							newItem.parent = this;
							newItem.id = nID;

							QUADELORDragableItem dragableItem = goItem.GetComponent<QUADELORDragableItem>();
							dragableItem.m_uiDragable = uiDragable;

							QUADELORButtonMessage buttonMessage = goItem.GetComponent<QUADELORButtonMessage>();
							buttonMessage.target = this.gameObject;
						}
					}

				}
			}

			for (int i = 0; i < m_dlgMtrl.Length; ++i)
			{
				// Material slots call back through `parent`, for example to read `index`.
				m_dlgMtrl[i].parent = this;
			}

			m_IsLoad = true;
		}

		gameObject.SetActive( IsShow );
		if (IsShow) 
		{
			PFSoundMgr.Inst.Play( "30" );
			// A non-zero food ID means a food is already running for this slot, so the info view
			// is shown instead of the list.
			bool IsInfoTarget = m_stDaily.nFoodID == 0 ? false:true;
			m_imageSoldOut.gameObject.SetActive( false );
			m_objMaterial.gameObject.SetActive( IsInfoTarget );

			uiShowInfo.show = IsInfoTarget;
			uiShowList.show = !IsInfoTarget;

			m_popupFood.show = false;
			m_popupInfo.show = false;

			_SetMaterial( !IsInfoTarget );
			if (IsInfoTarget) 
			{
				_SetDailyInfo();

				// A successful food shows the sold-out image and no food sprite. Any other state
				// shows the food sprite and its popup.
				if ( m_stDaily.eState == E_DailyState.Success )
				{
					m_ImageFood.spriteName = String.Empty;
					m_imageSoldOut.gameObject.SetActive( true );
				}
				else
				{
					m_ImageFood.atlas = PFResource.FindAtlas( m_stDaily.stFoodXml.szAtlas );	
					m_ImageFood.spriteName = m_stDaily.stFoodXml.szImage;
					m_ImageFood.MakePixelPerfect();
					m_popupFood.show = true;
				}

				if ( m_stDaily.eState == E_DailyState.Success || m_stDaily.eState == E_DailyState.Fail  )
				{
					PFMgr.Inst.m_Help.ShowHelpSimple( 21 );
				}
			}
			else
			{
				uiShowInfo.showImmediately = IsInfoTarget;
				// Refreshes level locks before the deselect below, so items that are now unlocked
				// drop their lock visuals.
				for (int i = 0; i < m_gridList.transform.childCount; ++i)
				{
					Transform trans = m_gridList.transform.GetChild( i );
					PFDlgDailyFoodItem  item = trans.GetComponent<PFDlgDailyFoodItem>();
					if(null != item)
					{
						item.CheckReqLv();
					}	
				}

				OnClickSelectItem( null );
			}

			if ( IsInfoTarget == false )
				PFMgr.Inst.m_Help.ShowHelpSimple( 20 );

			PFMgr.Inst.m_Help.ShowHelpInfo( E_Help_Info.Salad ,false);
		}
		else
		{
			PFMgr.Inst.m_Help.CloseHelpSimple();
		}
	}


	public void SetStartFood( int nFoodID )
	{
		m_nItemID = nFoodID;
		// The manager saves the choice first. The entry is then read again, so the info view shows
		// the new food's data.
		PFMgr.Inst.m_DailyFood.SetFoodID(m_nObjectIndex, m_nItemID);

		m_stDaily = PFMgr.Inst.m_DailyFood.Find( m_nObjectIndex );

		uiShowList.show = false;
		uiShowInfo.show = true;

		m_popupInfo.show = false;
		if (null != m_stDaily) 
		{
			_SetDailyInfo();
		}
		PFMgr.Inst.m_Help.ShowHelpSimple( 23 );
	}

	public void OnClickClose( GameObject go )
	{
		// Ignores the click when the dialog is already hidden, so the close sound does not play
		// twice.
		if (!gameObject.activeSelf) 
		{
			return;
		}

		PFSoundMgr.Inst.Play("6");
		ShowWindow( false );
	}

	public void OnClickHelp( GameObject go )
	{
		PFMgr.Inst.m_Help.ShowHelpInfo( E_Help_Info.Salad, true );
	}

	public string GetRewardIcon ( E_Reward eType )
	{
		switch(eType)
		{
			case E_Reward.Cash:		 return "Ui_Common_Icon_SmallCash";      
			case E_Reward.Exp:	     return "Ui_Common_Icon_SmallXp";        
			case E_Reward.Money:     return "Ui_Common_Icon_SmallMoney";     
			case E_Reward.Social:    return "Ui_Common_Icon_SmallSocial";    
			// Any reward type without its own icon, including new ones, falls back to the pizza
			// icon.
			default:                 return "Ui_Common_Icon_SmallPizza"; 
		}
	}

	private UnityEngine.Object FindItemObject()
	{
		E_FOOD_TYPE nType = (E_FOOD_TYPE)m_nObjectID;
		switch (nType) 
		{
		case E_FOOD_TYPE.E_FOOD_SALAD:      
			return PFResource.FindUI( "DlgDailyItem_Salad" );      
		}

		return null;
	}


	private void _SetDailyInfo()
	{
		if(null != m_stDaily)
		{
			m_labelTarget.text = "X " + m_stDaily.stDailyXml.nAmount.ToString();
			m_labelName.text = m_stDaily.stFoodXml.szName;
			m_labelSale.text = "X " + m_stDaily.vcAmount.value.ToString();

			m_imageItem.atlas = PFResource.FindAtlas( m_stDaily.stFoodXml.szAtlas );	
			m_imageItem.spriteName = m_stDaily.stFoodXml.szImage;
            QUADELORWidget.ReSizeImage(m_imageItem, PFConfig.m_ptImageSizeDailyFood);

			// Hides every reward slot first, so slots left over from an earlier food with more
			// rewards don't stay visible.
			for (int i = 0 ; i < m_labelReward.Length ; i++)
			{
				m_labelReward[i].gameObject.SetActive( false );
				m_imageReward[i].gameObject.SetActive( false );
			}

			S_Reward stReward;
			if( PFXmlMgr.Inst.m_xmlReward.GetData(m_stDaily.stDailyXml.nRewardID , out stReward))
			{
				// Reward slot `i` follows reward entry `i`. Entries of type None leave their slot
				// hidden.
				for (int i =0 ; i< stReward.nRewardCnt ; i++)
				{
					if (E_Reward.None != stReward.eType[i])
					{
						m_labelReward[i].text = stReward.vcValue[i].value.ToString();
						m_imageReward[i].spriteName = GetRewardIcon ( stReward.eType[i] );
						m_labelReward[i].gameObject.SetActive( true );
						m_imageReward[i].gameObject.SetActive( true );
					}
				}
			}

			// Both marks are hidden here; `Update` turns one on later by playing it.
			m_uiMark.gameObject.SetActive ( false );
			m_uiMarkFail.gameObject.SetActive ( false );
		}
	}

	private void _SetMaterial( bool IsSelect )
	{
		S_FOODLIST stXml;
		if(PFXmlMgr.Inst.m_xmlFoodList.GetData(m_nItemID, out stXml))
		{
			m_objMaterial.gameObject.SetActive( true );
			// X positions come from a config table chosen by how many materials the food needs. Y
			// is fixed at -71.
			float[] fPos = PFConfig.GetFoodAnimationPosX( stXml.nReqMaterialCnt );
			float fY = -71f;
			for (int i = 0; i < m_dlgMtrl.Length; ++i)
			{
				if (i < stXml.nReqMaterialCnt)
				{
					S_MATERIAL stMaterial;
					// A material whose data is missing leaves its slot as it was.
					if(PFXmlMgr.Inst.m_xmlMaterial.GetData(stXml.nReqMaterialID[i] , out stMaterial))
					{
						m_dlgMtrl[i].gameObject.SetActive( true );
						m_dlgMtrl[i].transform.localPosition = new Vector3( fPos[i], fY, 0f);
						m_dlgMtrl[i].id = stXml.nReqMaterialID[i];
                        // Without a running entry, the slot shows 0 filled.
                        m_dlgMtrl[i].UpdateItem( m_stDaily == null ? 0 : m_stDaily.vcMaterials[i].value );
					}
				}
				else
				{
					// Unused slots get ID 0, so the next real ID counts as a change in the slot's
					// `id` setter and reloads its sprite.
					m_dlgMtrl[i].id = 0;
					m_dlgMtrl[i].gameObject.SetActive( false );
				}
				m_dlgMtrl[i].SetSelectItem( false );
			}
		}
	}

	private void _SetPopup()
	{
		m_popupFood.show = true;
		m_popupInfo.show = true;

		S_FOODLIST stFoodXml;
		S_DailyFoodXML stDailyXml;
		// The popup is shown even if either data lookup fails; in that case its text stays as it
		// was.
		if( PFXmlMgr.Inst.m_xmlDailyFood.GetData( m_nItemID , out stDailyXml ) &&
			PFXmlMgr.Inst.m_xmlFoodList.GetData (m_nItemID, out stFoodXml) )
		{
			m_labelInfoName.text = PFUIDataMgr.CheckMultiLine(stFoodXml.szName);

			m_ImageFood.atlas = PFResource.FindAtlas( stFoodXml.szAtlas );	
			m_ImageFood.spriteName = stFoodXml.szImage;
			m_ImageFood.MakePixelPerfect();
			m_labelInfoTarget.text = "X " + stDailyXml.nAmount.ToString();
			
			for (int i = 0 ; i < m_labelInfoReward.Length ; i++)
			{
				m_labelInfoReward[i].gameObject.SetActive( false );
				m_imageInfoReward[i].gameObject.SetActive( false );
			}
			
			S_Reward stReward;
			if( PFXmlMgr.Inst.m_xmlReward.GetData(stDailyXml.nRewardID , out stReward))
			{
				for (int i =0 ; i< stReward.nRewardCnt ; i++)
				{
					if (E_Reward.None != stReward.eType[i])
					{
						m_labelInfoReward[i].text = stReward.vcValue[i].value.ToString();
						m_imageInfoReward[i].spriteName = GetRewardIcon ( stReward.eType[i] );
						m_labelInfoReward[i].gameObject.SetActive( true );
						m_imageInfoReward[i].gameObject.SetActive( true );
					}
				}
			}
			
			// Whole hours, rounded down: 7200 seconds shows "2" and 5400 shows "1".
			m_labelInfoTime.text = ( stDailyXml.nTime / 3600 ).ToString(); 
		}
	}
}
