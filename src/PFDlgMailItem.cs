/*
 * Controls one row in the mail list. Assigning mail works out the attachment's icon, display name
 * and reward category from its item ID. IDs 1, 2 and 3 are fixed currencies, and other IDs are
 * looked up in the item, then material, then food tables. The setter also records the atlas,
 * package and image so the reward popup can redraw the icon, then builds the message and expiry
 * text. While the row is enabled, a one-second repeating timer refreshes the remaining time and
 * removes the mail once it has expired. Update retries the sender-name lookup. GetMail starts a
 * coroutine that waits for the web layer, applies the reward locally, reports it through
 * PFWebSendMail, removes the mail and hides the row.
 */
using System;
using UnityEngine;
using System.Collections;

public class PFDlgMailItem : MonoBehaviour
{
	/// <summary>
	/// The setter picks the category and OnGetMail switches on it. Total is the starting value and
	/// is also given to plant items. OnGetMail has no case for Total, so such mail grants nothing
	/// locally and reports zero amounts.
	/// </summary>
	public enum E_TYPE
	{
		Item = 0,
		Material,
		Money,
		Cash,
		Social,
		Total,		
	};
	
	public QUADELORLabel uiLabelMsg;
    public QUADELORLabel uiLabelTime;
	public QUADELORLabel uiLabelGet;
	public QUADELORLabel uiLabelAmount;
    public QUADELORImage uiImageItem;
    public QUADELORTexture uiTexturePic;
    public QUADELORTexture uiTextureItem;
    
    /// <summary>
    /// Created on the first texture-based item and then reused across later mail assignments. This
    /// lets the previous texture be handed back before a new one loads.
    /// </summary>
    private Material m_material = null;
	
	private E_TYPE m_eType = E_TYPE.Total;
    private PFMgrMail.S_Data m_stMail = null;	
    private string m_strName = string.Empty;
    private string m_strFriendName = string.Empty;
    private string m_strAtlas = string.Empty;
    private string m_strImageName = string.Empty;
    /// <summary>
    /// Atlas, image and package describe the icon for PFDlgPopupGetItem.Add. A non-empty package
    /// makes the popup load a texture; otherwise it draws an atlas sprite.
    /// </summary>
    private string m_strPackage = string.Empty;

    /// <summary>
    /// True from GetMail until the OnGetMail coroutine finishes, and readable through isGetMail.
    /// </summary>
    private bool m_IsGetMail = false;
    
    public PFMgrMail.S_Data mail
    {
        get { return m_stMail; }
        set
        {
            // Assigning the same reference again does nothing, so nothing reloads. Assigning null
            // clears the stored mail but leaves the row's widgets as they were.
            if (m_stMail != value)
            {
                m_stMail = value;
                
                if (null != value)
                {
                    //=================================================
                    m_strFriendName = string.Empty;
                    // Clears these fields so a previous mail's icon data cannot reach the popup
                    // for this one.
                    m_strAtlas = string.Empty;
                    m_strImageName = string.Empty;
                    m_strPackage = string.Empty;

                    S_ItemXML stItem = default(S_ItemXML);
                    S_MATERIAL stMaterial = default(S_MATERIAL);
                    S_FOODLIST stFoodList = default(S_FOODLIST);
                    string strImagePath;

                    switch (m_stMail.nItemID)
                    {
                        // IDs 1, 2 and 3 are currency rewards drawn with fixed A_UI sprites and
                        // named through the TEXT_GOLD, TEXT_CASH and TEXT_SOCIAL_POINT texts.
                        case 1:
                        {
                            this.uiImageItem.atlas = PFResource.FindAtlas("A_UI");
                            this.uiImageItem.spriteName = "Ui_InteriorShop_Box_Money";
                            // Records the name of the atlas object that was actually found, which
                            // the popup later passes back to FindAtlas.
                            this.m_strAtlas = this.uiImageItem.atlas.name;
                            this.m_strImageName = this.uiImageItem.spriteName;
                            QUADELORWidget.ReSizeImage(this.uiImageItem, new Vector2(68f, 68f));
                            
                            this.uiTextureItem.gameObject.SetActive(false);
                            this.uiImageItem.gameObject.SetActive(true);

                            m_strName = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_GOLD");
                            m_eType = E_TYPE.Money;
                        }
                            break;

                        case 2:
                        {
                            this.uiImageItem.atlas = PFResource.FindAtlas("A_UI");
                            this.uiImageItem.spriteName = "Ui_InteriorShop_Box_Cash00";
                            this.m_strAtlas = this.uiImageItem.atlas.name;
                            this.m_strImageName = this.uiImageItem.spriteName;
                            QUADELORWidget.ReSizeImage(this.uiImageItem, new Vector2(68f, 68f));
                            
                            this.uiTextureItem.gameObject.SetActive(false);
                            this.uiImageItem.gameObject.SetActive(true);

                            m_strName = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_CASH");
                            m_eType = E_TYPE.Cash;
                        }
                            break;

                        case 3:
                        {
                            this.uiImageItem.atlas = PFResource.FindAtlas("A_UI");
                            this.uiImageItem.spriteName = "Ui_InteriorShop_Box_Social";
                            this.m_strAtlas = this.uiImageItem.atlas.name;
                            this.m_strImageName = this.uiImageItem.spriteName;
                            QUADELORWidget.ReSizeImage(this.uiImageItem, new Vector2(68f, 68f));
                            
                            this.uiTextureItem.gameObject.SetActive(false);
                            this.uiImageItem.gameObject.SetActive(true);
                            
                            m_strName = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_SOCIAL_POINT");
                            m_eType = E_TYPE.Social;
                        }
                            break;

                        default:
                        {
                            // Any other ID is tried as an interior item first. Only when that
                            // lookup fails are the material and food tables used.
                            if (PFXmlMgr.Inst.m_xmlItem.GetItem(m_stMail.nItemID, out stItem))
                            {
                                m_strName = stItem.szName;
                                m_eType = E_TYPE.Item;
                                
                                // Items with an atlas are drawn as sprites. Items without one fall
                                // through to the standalone texture path below.
                                if (!string.IsNullOrEmpty(stItem.szAtlas))
                                {
	                                this.uiImageItem.atlas = PFResource.FindAtlas(stItem.szAtlas);
	                                this.uiImageItem.spriteName = stItem.szImage;
	                                QUADELORWidget.ReSizeImage(this.uiImageItem, new Vector2(68f, 68f));
	                                
	                                this.uiTextureItem.gameObject.SetActive(false);
	                                this.uiImageItem.gameObject.SetActive(true);
	                                
	                                m_strAtlas = stItem.szAtlas;
	                                m_strImageName = stItem.szImage;
	                                
	                                // Plant items are displayed normally but typed Total, so
	                                // OnGetMail grants nothing for them.
	                                if (E_ITEM_TYPE.Plant == stItem.eType)
	                                {
		                                m_eType = E_TYPE.Total;
	                                } // if
                                } // if
                                else
                                {
	                                // On first use a material is created and bound to the texture
	                                // widget. On later uses the texture this row loaded before is
	                                // given back to EVDAZOTextureMgr before the new one loads.
	                                if (null == m_material)
	                                {
		                                m_material = new Material(Shader.Find("Unlit/Transparent Colored"));
		                                this.uiTextureItem.material = m_material;
	                                }
	                                else
	                                {
		                                if(null != this.uiTextureItem.material.mainTexture)
		                                {
			                                EVDAZOTextureMgr.Inst.Remove(this.uiTextureItem.material.mainTexture as Texture2D);
			                                this.uiTextureItem.material.mainTexture = null;
		                                } // if
	                                } // if

	                                // Builds a path of the form "Texture/", then the folder
	                                // PFXmlItem.GetPath gives for the item type, then "/" and the
	                                // image name.
	                                strImagePath = "Texture/" + PFXmlItem.GetPath(stItem.eType) + "/" + stItem.szImage;
	                                m_material.mainTexture = EVDAZOTextureMgr.Inst.Load(stItem.strPackage, strImagePath, TextureFormat.ARGB32);
	                                QUADELORWidget.ReSizeImage(this.uiTextureItem, new Vector2(68f, 68f), EVDAZOTextureMgr.isLowMode);
	                                
	                                m_strPackage = stItem.strPackage;
	                                // For texture items the image name holds the full path, which
	                                // is what PFDlgPopupGetItemItem.SetTexture passes to the
	                                // texture manager.
	                                m_strImageName = strImagePath;
	                                
	                                this.uiTextureItem.gameObject.SetActive(true);
	                                this.uiImageItem.gameObject.SetActive(false);
                                } // else
                            }
                            else
                            {
                                // Material and food-list IDs are both typed Material, so OnGetMail
                                // credits them to the food inventory. If neither table has the ID,
                                // the sprite keeps its earlier atlas and name, and the type is
                                // still Material.
                                if (PFXmlMgr.Inst.m_xmlMaterial.GetData(m_stMail.nItemID, out stMaterial))
                                {
                                    m_strName = stMaterial.szName;
                                    this.uiImageItem.atlas = PFResource.FindAtlas(stMaterial.szAtlas);
			                        this.uiImageItem.spriteName = stMaterial.szImage;

                                    m_strAtlas = stMaterial.szAtlas;
                                    m_strImageName = stMaterial.szImage;
                                } // if
                                else if(PFXmlMgr.Inst.m_xmlFoodList.GetData(m_stMail.nItemID, out stFoodList))
                                {
                                    m_strName = stFoodList.szName;
                                    this.uiImageItem.atlas = PFResource.FindAtlas(stFoodList.szAtlas);
                                    this.uiImageItem.spriteName = stFoodList.szImage;

                                    m_strAtlas = stFoodList.szAtlas;
                                    m_strImageName = stFoodList.szImage;
                                } // else if

                                QUADELORWidget.ReSizeImage(this.uiImageItem, new Vector2(68f, 68f));
                                
                                this.uiTextureItem.gameObject.SetActive(false);
                                this.uiImageItem.gameObject.SetActive(true);
                                
                                m_eType = E_TYPE.Material;
                            } // else
                        } break;
                    } // switch

                    // Adjusts depth only when the sprite widget is the one showing. A_UI sprites
                    // sit at z 0, and any other atlas sits at -0.05.
                    if (this.uiImageItem.gameObject.activeSelf)
                    {
                        Vector3 v = this.uiImageItem.cachedTransform.localPosition;
                        if ("A_UI" == this.uiImageItem.atlas.name)
                        {
                           v.z = 0f;
                        } // if
                        else
                        {
                            v.z = -0.05f;
                        } // else
                        uiImageItem.cachedTransform.localPosition = v;
                    } // if
                    
                    this.uiLabelAmount.text = "+" + m_stMail.nAmount.ToString();
                    this.uiTexturePic.material = PFWebSendChar.GetImage(m_stMail.strSendIndex);
                    this.uiTexturePic.MakePixelPerfect();
                    
                    // The sender name can be empty here. Update keeps retrying, and until then the
                    // message uses the hidden-name text.
                    m_strFriendName = PFMgr.Inst.m_Friend.FindHelpFriend(m_stMail.strSendIndex);
                    _UpdateMessage();
                    
                    // Fills the time label right away, because the repeating timer only fires one
                    // second after OnEnable.
                    OnUpdateTime();
                } // if
            } // if
        }
    } // property 'mail'

    public bool isGetMail
    {
        get { return m_IsGetMail; }
    } // property 'isGetMail'

	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Looks the sender up each frame while the name is empty. The message is rebuilt only once
        // a name is found.
        if (string.IsNullOrEmpty(m_strFriendName))
        {
            m_strFriendName = PFMgr.Inst.m_Friend.FindHelpFriend(m_stMail.strSendIndex);
            if (false == string.IsNullOrEmpty(m_strFriendName))
            {
                _UpdateMessage();
            } // if
        } // if
	}

    void Awake()
    {
        uiLabelGet.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_MAIL_GET");
    }

    void OnDisable()
    {
        // Stops the timer that OnEnable started. Both callbacks skip this while the manager is
        // loading or invalid.
        if (QUADELORMgr.IsValid() && !QUADELORMgr.Inst.load)
        {
            CancelInvoke("OnUpdateTime");
        } // if
    }

    void OnEnable()
    {
        if (QUADELORMgr.IsValid() && !QUADELORMgr.Inst.load)
        {
            // Refreshes the remaining time every second, starting one second after enable.
            InvokeRepeating("OnUpdateTime", 1f, 1f);
        } // if
    }

    void OnUpdateTime()
    {
        if (null != m_stMail)
        {
            string strTime = null;
            // The largest unit of at least one is shown, rounded by adding 0.5 and casting. For
            // example, 1.6 days shows 2 days, 0.6 days falls through to 14.4 hours and shows 14,
            // and 90 seconds is 1.5 minutes and shows 2.
            TimeSpan timeSpan = m_stMail.dataTimeDestroy.Subtract(PFTimeManager.Inst.dateTimeNow);

            if (timeSpan.TotalDays >= 1)
            {
                strTime = string.Format("({0}{1})", (int) (timeSpan.TotalDays + 0.5), PFXmlMgr.Inst.m_xmlText.GetText("TEXT_DAY"));
            }
            else if (timeSpan.TotalHours >= 1f)
            {
                strTime = string.Format("({0}{1})", (int) (timeSpan.TotalHours + 0.5), PFXmlMgr.Inst.m_xmlText.GetText("TEXT_HOUR"));
            }
            else if (timeSpan.TotalMinutes >= 1f)
            {
                strTime = string.Format("({0}{1})", (int)(timeSpan.TotalMinutes + 0.5), PFXmlMgr.Inst.m_xmlText.GetText("TEXT_MIN"));
            }
            else
            {
                strTime = string.Format("({0}{1})", (int)(timeSpan.TotalSeconds + 0.5), PFXmlMgr.Inst.m_xmlText.GetText("TEXT_SEC"));

                // Expiry is checked only in the seconds branch. A negative span fails every
                // earlier test, so all expired mail ends up here. The mail is removed, the row
                // hidden and the list refreshed.
                if (0f > timeSpan.TotalSeconds)
                {
                    PFMgr.Inst.m_Mail.Remove(m_stMail.strIndex);
                    
                    gameObject.SetActive(false);
                    
                    PFUIDataMgr.dlgMail.UpdateItem();
                } // if
            } // if
            
            uiLabelTime.text = strTime;
        } // if
    } // function 'OnUpdateTime'

    public void OnClickGet(GameObject go)
    {
    	PFSoundMgr.Inst.Play("7");
    	// The popup is cleared before GetMail so it lists only this mail. GetMail itself does not
    	// reset, so calling it on several rows lets their rewards collect in one popup.
    	PFUIDataMgr.dlgPopupGetItem.Reset();
    	GetMail();
    }
    
    public void GetMail()
    {
        m_IsGetMail = true;
    	PFUIDataMgr.dlgWaitState.gameObject.SetActive(true);
    	// Starting the coroutine by name means OnGetMail runs over several frames. The wait-state
    	// dialog is not hidden by this class.
    	StartCoroutine("OnGetMail");
    }

    void _UpdateMessage()
    {
        // Mail that is null is treated as Normal. The default branch first tries the type value as
        // an item ID, then falls back to the normal message.
        PFMgrMail.E_TYPE eType = (null == m_stMail) ? PFMgrMail.E_TYPE.Normal : m_stMail.eType;
        switch (eType)
        {
            case PFMgrMail.E_TYPE.Normal:
                {
                    // Uses the hidden-name text when the sender has not been found.
                    uiLabelMsg.text = string.Format(PFXmlMgr.Inst.m_xmlText.GetText("TEXT_MAIL_ITEM_MSG"), !string.IsNullOrEmpty(m_strFriendName) ? m_strFriendName : PFXmlMgr.Inst.m_xmlText.GetHideString(PFXmlText.E_HIDE_TEXT.Name), m_strName);
                } break;

            case PFMgrMail.E_TYPE.CreateAccountEvent:
                {
                    uiLabelMsg.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_MAIL_CREATEACCOUNT_EVENT");
                } break;

            case PFMgrMail.E_TYPE.InAppEvent:
                {
                    uiLabelMsg.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_MAIL_INAPP_EVENT");
                } break;

            default:
                {
                    // 아이템 ID 가 들어와 있다.
                    S_ItemXML stItem = default(S_ItemXML);
                    if (PFXmlMgr.Inst.m_xmlItem.GetItem((int)eType, out stItem))
                    {
                        // Backslashes in the item name become spaces before formatting.
                        uiLabelMsg.text = string.Format(PFXmlMgr.Inst.m_xmlText.GetText("TEXT_MAIL_INAPP"), stItem.szName.Replace('\\', ' '));
                    } // if
                    else
                    {
                        uiLabelMsg.text = string.Format(PFXmlMgr.Inst.m_xmlText.GetText("TEXT_MAIL_ITEM_MSG"), !string.IsNullOrEmpty(m_strFriendName) ? m_strFriendName : PFXmlMgr.Inst.m_xmlText.GetHideString(PFXmlText.E_HIDE_TEXT.Name), m_strName);
                    } // else
                } break;
        } // switch
    }

	private IEnumerator OnGetMail()
	{
		// Polls once per frame until the web manager reports isEmptyPeer, and only then grants the
		// reward.
		while(!PFWebMgr.Inst.isEmptyPeer)
		{
			yield return null;
		}
		
		int nMaterialID = 0;
		int nItemID = 0;
		int nAmount = 0;
		int nIncMoney = 0;
		int nIncCash = 0;

		// Every category gets a popup entry, including Total. Entries with the same image name are
		// merged by Add.
		PFUIDataMgr.dlgPopupGetItem.Add(m_strPackage, m_strAtlas, m_strImageName, m_stMail.nAmount);

		switch(m_eType)
		{
			case E_TYPE.Item:
			{
				nItemID = m_stMail.nItemID;
				// For items and materials, the nAmount reported to the server is the resulting
				// inventory total read back after the update, not the mail's amount.
				PFMgr.Inst.m_Interior.AddInven(m_stMail.nItemID, m_stMail.nAmount, true);
				nAmount = PFMgr.Inst.m_Interior.FindInvenItemAmount(m_stMail.nItemID);

				PFUIDataMgr.dlgMainUI.SetNewIcon(PFDlgMainUI.E_NEW.Inventory, true);
			}
			break;
			
			case E_TYPE.Material:
			{
				nMaterialID = m_stMail.nItemID;
				PFMgr.Inst.m_FoodInven.UpdateItem(m_stMail.nItemID, m_stMail.nAmount);
				nAmount = PFMgr.Inst.m_FoodInven.FindItemAmount(m_stMail.nItemID);
			}
			break;
			
			// Money and cash report their increment in nIncMoney and nIncCash. Social points send
			// only the updated total.
			case E_TYPE.Money:
				nIncMoney = m_stMail.nAmount;
				PFMgr.Inst.m_User.UpdateMoney(m_stMail.nAmount);
				break;

			case E_TYPE.Cash:
				nIncCash = m_stMail.nAmount;
				PFMgr.Inst.m_User.UpdateCash(m_stMail.nAmount);
				break;

			case E_TYPE.Social:
				PFMgr.Inst.m_User.UpdateSP(m_stMail.nAmount);
				break;
		}

		// Local balances are updated before this call, so the money, cash and sp totals sent
		// already include the reward.
		PFWebSendMail.GetMail(m_stMail.strIndex, nMaterialID, nItemID, nAmount, PFMgr.Inst.m_User.money, PFMgr.Inst.m_User.cash, PFMgr.Inst.m_User.sp, nIncMoney, nIncCash);
		PFMgr.Inst.m_Mail.Remove(m_stMail.strIndex);
		
		// When the mail dialog reports isAllGet, this row stays active and UpdateItem is not
		// called from here.
		if (!PFUIDataMgr.dlgMail.isAllGet)
		{
			gameObject.SetActive(false);
			PFUIDataMgr.dlgMail.UpdateItem();
		} // if

        // Cleared only after the request and the removal, so isGetMail stays true for the whole
        // coroutine.
        m_IsGetMail = false;
	}
}
