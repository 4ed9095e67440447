/*
 * Draws one slot of the social shop list and turns taps on it into popups or a collect action.
 * UpdateInfo stores the slot record and treats any nonzero nID as enabled. It sets the widgets
 * only while the social shop dialog is active. The friend index picks the view: with "0" a slot
 * can be removed or collected, otherwise it can be bought, gated by money and inventory-cap checks
 * and shown with a level lock. Collecting credits SP and money, sends the market request, removes
 * the slot item and chains a progress display into one or two point popups over the item image.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/UI/SocialShopItem")]
public class PFDlgSocialShopItem : MonoBehaviour
{
    public GameObject m_objMtrl;
    public GameObject m_objSoldOut;
    public QUADELORLabel m_labelName;
    public QUADELORLabel m_labelLv;
    public QUADELORLabel m_labelAmount;
    public QUADELORLabel m_labelPrice;
    public QUADELORLabel m_labelBuy;
    public QUADELORImage m_imageItem;
    public QUADELORImage m_imageLock;
    public QUADELORImage m_imageLockIcon;
    public QUADELORImage m_imageSoldOutBG;
    public QUADELORTexture m_imagePhoto;
    public QUADELORLabel uiLabelFriendNick;
    public QUADELORImage m_imageOverLap;

    private bool m_IsEnable = false;
    /// <summary>
    /// Slot record shown here. SeletctItem, OnClickBuy and OnClickGetItem dereference it without a
    /// null check, so UpdateInfo or data must set it before any of them runs.
    /// </summary>
    public S_SocialShop m_stInven = null;

    private PFDlgCommonProgressUI m_dlgProgress;
    private PFDlgCommonDelay m_dlgDelay;

    // Property
    //----------------------------------------------------------------------------------
    public S_SocialShop data
    { 
        get { return m_stInven; }
        set { m_stInven = value; }
    }

    public bool IsEnable
    {
        get { return m_IsEnable; }
        // Acts only on a change. When a record is held, it is redrawn from the shared shop list at
        // its slot index through UpdateInfo, which recomputes m_IsEnable from that record's nID.
        set
        {
            if (m_IsEnable != value)
            {
                m_IsEnable = value;
                if( m_stInven != null )
                {
                    this.UpdateInfo(PFMgr.Inst.m_SocialShop.list[m_stInven.nSlot]);
                }
            }
        }
    }

    // UNITY API
    //----------------------------------------------------------------------------------
    void Start()
    {
       
    }

    void Update()
    {
		// For a slot whose strFriendIndex is not "0", the nickname lookup is retried every frame
		// while the label is still empty.
		if (m_stInven != null && m_stInven.strFriendIndex != "0" && string.IsNullOrEmpty(this.uiLabelFriendNick.text))
		{
            uiLabelFriendNick.text = PFMgr.Inst.m_Friend.FindHelpFriend(m_stInven.strFriendIndex);           
		}
    }

    void OnClickBuy(GameObject go)
    {
        // With a friend index other than "0" this is a purchase. If the material is missing,
        // nothing happens. Otherwise money is checked first, then the inventory cap, and the buy
        // popup opens only when both pass. With index "0" the popup opens in the Del state for
        // this slot.
        if (PFMgr.Inst.m_Friend.index != "0")
        {
            S_MATERIAL stMaterial;
            if(PFXmlMgr.Inst.m_xmlMaterial.GetData(m_stInven.nID, out stMaterial) == true )
            {
                // Total cost is nSellPrice times nAmount. For example, 40 x 5 = 200 against 150
                // money shows popType 1 with a shortfall of 50. Both checks are skipped while the
                // tutorial plays.
                if (PFMgr.Inst.m_Tutorial.play == false && PFMgr.Inst.m_User.money < stMaterial.nSellPrice * m_stInven.nAmount)
                {
                    PFUIDataMgr.dlgPopupSocialMsgOK.price = (stMaterial.nSellPrice * m_stInven.nAmount) - PFMgr.Inst.m_User.money;
                    PFUIDataMgr.dlgPopupSocialMsgOK.popType = 1;
                    PFUIDataMgr.dlgPopupSocialMsgOK.SetText(string.Empty);
                    PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;
                }
                else if( PFMgr.Inst.m_Tutorial.play == false && PFMgr.Inst.m_FoodInven.FindItemAmount(m_stInven.nID) >= Mathf.CeilToInt( (float)stMaterial.nLimitInven * PFMgr.Inst.m_FoodInven.incAmountRate))
                {
                    // Reached when the held amount is at or above the cap, CeilToInt(nLimitInven ×
                    // incAmountRate); for example, limit 10 at rate 1.2 gives a cap of 12.
                    PFUIDataMgr.dlgPopupSocialMsgOK.popType = 112;
                    PFUIDataMgr.dlgPopupSocialMsgOK.SetText(string.Empty);
                    PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;
                }
                else
                {
                    PFUIDataMgr.dlgPopupSocialMsg.popType = 108;
                    PFUIDataMgr.dlgPopupSocialMsg.id = m_stInven.nID;
                    PFUIDataMgr.dlgPopupSocialMsg.slot = m_stInven.nSlot;
                    PFUIDataMgr.dlgPopupSocialMsg.amount = m_stInven.nAmount;
                    PFUIDataMgr.dlgPopupSocialMsg.state = PFDlgPopupSocialShopMsg.E_State.Buy;
                    PFUIDataMgr.dlgPopupSocialMsg.SetText();
                    PFUIDataMgr.dlgPopupSocialMsg.uiShow.show = true;
                }
            }
        }
        else
        {
            PFUIDataMgr.dlgPopupSocialMsg.popType = 109;
            PFUIDataMgr.dlgPopupSocialMsg.id = m_stInven.nID;
            PFUIDataMgr.dlgPopupSocialMsg.slot = m_stInven.nSlot;
            PFUIDataMgr.dlgPopupSocialMsg.state = PFDlgPopupSocialShopMsg.E_State.Del;
            PFUIDataMgr.dlgPopupSocialMsg.SetText();
            PFUIDataMgr.dlgPopupSocialMsg.uiShow.show = true;
        }
    }

    void OnClickGetItem(GameObject go)
    {
        if (PFMgr.Inst.m_Friend.index != "0") return;

        S_MATERIAL stData;
        if (PFXmlMgr.Inst.m_xmlMaterial.GetData(m_stInven.nID, out stData) == true)
        {
            // The payout is a tenth of the scaled inventory cap, rounded, times nSellPrice. For
            // example, limit 20 at rate 1.5 gives 30, a tenth of that is 3, and at a sell price of
            // 50 the payout is 150.
            int money = Mathf.RoundToInt(0.1f * Mathf.CeilToInt( (float)stData.nLimitInven * PFMgr.Inst.m_FoodInven.incAmountRate)) * stData.nSellPrice;
            // Local SP and money are raised before the web call, so PFWebSendMarket.Get receives
            // the new totals along with the amounts added.
            PFMgr.Inst.m_User.UpdateSP(stData.nSp, null, null, null);
            PFMgr.Inst.m_User.UpdateMoney(money, null, null, null);

            // Queues the gain display: point type 2 with the money amount, then type 3 with the SP
            // amount if that is above zero.
            ShowProgress(OnProgressValue, 2, money, 3, stData.nSp, false);
            PFWebSendMarket.Get(PFMgr.Inst.m_User.sp, m_stInven.nID, m_stInven.nSlot, stData.nSp, PFMgr.Inst.m_User.money, money);
            // The slot is emptied only after the request has used m_stInven's id and slot.
            PFMgr.Inst.m_SocialShop.DeleteItem(m_stInven.nSlot, false);
            
            m_labelName.color = PFConfig.m_colorShopItem;
            PFMgr.Inst.m_Quest.Update(E_Log.GetSocialPoint, 0, stData.nSp);

        }
    }

    public void SeletctItem(bool IsShow)
    {
        if (PFMgr.Inst.m_Friend.index == "0")
        {
            // On the owner's shop a tapped sold-out slot collects its result instead of being
            // selected.
            if (0 < m_stInven.nAmount)
            {
                m_labelBuy.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_REMOVE_0");
                m_imageOverLap.gameObject.SetActive(IsShow);
            }
            else if (IsShow)
                PFMgr.Inst.m_SocialShop.GetResult(m_stInven.nID,m_stInven.nSlot);
        }
        else
        {
            // In the other view, only a slot with stock whose nReqLv is met by totalsizeup can
            // show the buy highlight. Otherwise the highlight is forced off, even when IsShow is
            // true.
            if (0 < m_stInven.nAmount && PFMgr.Inst.m_FoodMastery.totalsizeup >= m_stInven.stXml.nReqLv)
            {
                m_labelBuy.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_BUY_0");
                m_imageOverLap.gameObject.SetActive(IsShow);
            }
            else
                m_imageOverLap.gameObject.SetActive(false);
        }
    }

    public void UpdateInfo( S_SocialShop stInven )
    {
        m_stInven = stInven;

		// Any nonzero nID counts as a filled slot, including one whose amount is 0.
		m_IsEnable = m_stInven.nID == 0 ? false : true;

        // Returns before touching widgets while the shop dialog is inactive; the record is still
        // stored for a later call to draw.
        if (PFUIDataMgr.dlgSocialShop.gameObject.activeSelf == false)
            return;

        // A filled slot starts with every part visible and an empty slot with every part hidden;
        // the branches below narrow this down.
        m_imageLock.gameObject.SetActive(m_IsEnable);
		m_imageLockIcon.gameObject.SetActive(m_IsEnable);
		m_imageOverLap.gameObject.SetActive(m_IsEnable);
        m_labelAmount.gameObject.SetActive(m_IsEnable);
        m_labelPrice.gameObject.SetActive(m_IsEnable);
        m_imageItem.gameObject.SetActive(m_IsEnable);

        m_objMtrl.gameObject.SetActive(m_IsEnable);
        m_objSoldOut.gameObject.SetActive(m_IsEnable);

		// Defaults for an empty slot; a filled slot overwrites the name and colour below.
		m_labelName.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_EMPTY_SLOT");
		m_labelName.color = PFConfig.m_colorShopItem;

        if (m_IsEnable)
        {
            if (m_stInven.nAmount == 0)
            {
                m_labelName.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_SOCIAL_SOLDOUT");
            }
            else
            {
                m_labelName.text = stInven.stXml.szName;
            }

			m_labelAmount.text = "x "+stInven.nAmount.ToString();
			// The price shown is for the whole stack: nSellPrice 40 with amount 5 shows 200.
			m_labelPrice.text = (stInven.stXml.nSellPrice * stInven.nAmount).ToString();
			m_labelName.color = PFConfig.m_colorOut;

            m_imageItem.atlas = PFResource.FindAtlas(stInven.stXml.szAtlas);
            m_imageItem.spriteName = stInven.stXml.szImage;
            QUADELORWidget.ReSizeImage(m_imageItem, PFConfig.m_ptImageSizeSocialShop);

			// The material group shows only while stock remains. The sold-out group stays hidden
			// unless the strFriendIndex branch below turns it on.
			m_objMtrl.gameObject.SetActive(m_stInven.nAmount == 0 ? false : true);
			m_objSoldOut.gameObject.SetActive(false);

            if (PFMgr.Inst.m_Friend.index == "0")
            {
                m_imageLock.gameObject.SetActive(false);
                m_imageLockIcon.gameObject.SetActive(false);
            }
            else
            {
                m_labelName.color = PFConfig.m_colorShopItem;

                if (0 < m_stInven.nAmount)
                {
                    // The lock shows when totalsizeup is below nReqLv, for example 3 against a
                    // requirement of 5; the required-level label is written only here.
                    int curlv = PFMgr.Inst.m_FoodMastery.totalsizeup;

                    m_labelLv.text = stInven.stXml.nReqLv.ToString();
                    m_imageLock.gameObject.SetActive((curlv < stInven.stXml.nReqLv) ? true : false);
                    m_imageLockIcon.gameObject.SetActive((curlv < stInven.stXml.nReqLv) ? true : false);
                }
                else
                {
                    m_imageLock.gameObject.SetActive(false);
                    m_imageLockIcon.gameObject.SetActive(false);
                }
            }

			// Runs last so it overrides the earlier states. Highlight and locks go off, and the
			// sold-out group and background come on with the sale-ended text, the friend's image
			// and nickname.
			if( m_stInven.strFriendIndex != "0" )
			{
                m_imageOverLap.gameObject.SetActive(false);
                m_imageLock.gameObject.SetActive(false);
                m_imageLockIcon.gameObject.SetActive(false);
				m_objSoldOut.gameObject.SetActive(true);
				m_labelName.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_SALE_END");
				m_imageSoldOutBG.gameObject.SetActive(true);
				m_imagePhoto.material = PFWebSendChar.GetImage(stInven.strFriendIndex);
				uiLabelFriendNick.text = PFMgr.Inst.m_Friend.FindHelpFriend(stInven.strFriendIndex);
			}
        }
    }

    /// <summary>
    /// Attaches a progress UI to the item image, and value1 to value4 are handed on to the
    /// callback. If PFUIDataMgr returns none, the values are dropped and no point popups follow.
    /// </summary>
    public void ShowProgress(PFDlgCommonProgressUI.func func, int nValue1, int nValue2, int nValue3, int nValue4, bool IsWater)
    {
		m_dlgProgress = PFUIDataMgr.GetDlgCommonProgressUI(m_imageItem.gameObject, func, IsWater);
        if ( null == m_dlgProgress )
            return;

		m_dlgProgress.value1 = nValue1;
		m_dlgProgress.value2 = nValue2;
		m_dlgProgress.value3 = nValue3;
		m_dlgProgress.value4 = nValue4;
	}

	public void ShowDelay(PFDlgCommonDelay.func func, int nValue1, int nValue2)
	{
		m_dlgDelay = PFUIDataMgr.GetDlgCommonDelay(m_imageItem.gameObject, func);
		if ( null == m_dlgDelay )
			return;

		// The gap between the first and second point popups is this fixed 0.9 delay.
		m_dlgDelay.delay = 0.9f;
		m_dlgDelay.value1 = nValue1;
		m_dlgDelay.value2 = nValue2;
	}

	public void OnProgressValue(PFDlgCommonProgressUI dlgCommonProgress)
	{
		PFDlgPointStateUI dlgPoint = PFUIDataMgr.GetDlgPointUI((PFUIDataMgr.E_DLGPOINT)dlgCommonProgress.value1, this.m_imageItem.gameObject, dlgCommonProgress.value2);
		if (null != dlgPoint)
		{
			dlgPoint.gameObject.SetActive(true);
		}

		// The second popup is scheduled only for a positive value4; when collecting gives zero SP,
		// only the money popup appears.
		if (0 < dlgCommonProgress.value4)
			ShowDelay(OnProgressValue2, dlgCommonProgress.value3, dlgCommonProgress.value4);
	}

	public void OnProgressValue2(PFDlgCommonDelay dlgCommonDelay)
	{
		PFDlgPointStateUI dlgPoint = PFUIDataMgr.GetDlgPointUI((PFUIDataMgr.E_DLGPOINT)dlgCommonDelay.value1, this.m_imageItem.gameObject, dlgCommonDelay.value2);
		if (null != dlgPoint)
		{
			dlgPoint.gameObject.SetActive(true);
		}
	}
}
