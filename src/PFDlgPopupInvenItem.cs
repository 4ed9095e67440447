/*
 * Detail popup for a food inventory item: it shows the item's image, name and held versus maximum
 * count, and offers a shop link and a discard option. Discarding is a two-step mode switch inside
 * the same window. Remove hides the counts and main buttons and shows a confirmation label with
 * Yes and No. No switches back, and Yes removes the item by id. Opening the window through
 * ShowWindow resets it to the main mode.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/Popup/DlgPopupInvenItem")]
public class PFDlgPopupInvenItem : MonoBehaviour
{
    //captions.
    public QUADELORImage       m_imageItem;
    public QUADELORLabel       m_labelName;
    public QUADELORLabel       m_labelAmountNow;
    public QUADELORLabel       m_labelAmountMax;
    public QUADELORLabel       m_labelAmountFlag;
    public QUADELORLabel       m_labelShop;
    public QUADELORLabel       m_labelYes;
    public QUADELORLabel       m_labelNo;
    public QUADELORLabel       m_labelRemove;
    public QUADELORButton      m_btnYes;
    public QUADELORButton      m_btnNo;
    public QUADELORButton      m_btnShop;
    public QUADELORButton      m_btnRemove;

    int m_nID;
    QUADELORShow m_uiShow;

    public QUADELORShow uiShow {
        get
        {
            if (null == m_uiShow)
            {
                m_uiShow = GetComponent<QUADELORShow>();
            }

            return m_uiShow;
        }
    }
    public int id { get { return m_nID; } set { m_nID = value; } }
    public EVDAZOAtlas atlas
    {
        set
        {
            m_imageItem.atlas = value;
        }
    }

    public string spriteName
    {
        set
        {
            m_imageItem.spriteName = value;
            QUADELORWidget.ReSizeImage(m_imageItem, PFConfig.m_ptImageSizeMaterialInfo);
        }
    }
    
    /// <summary>
    /// The maximum is read back from the max label, so set max first. The count is treated as full
    /// once it reaches the maximum: with max 10, now 9 uses the normal color and now 10 uses the
    /// full color on both labels.
    /// </summary>
    public int now
    {
        set
        {
            int nMax = SIXCommon.TryToParserInt(m_labelAmountMax.text);
            int nOver = ((nMax > value) ? 0 : 1);
            m_labelAmountNow.text = value.ToString();

            if (0 == nOver)
            {
                m_labelAmountNow.color = PFConfig.m_colorInvenItem;
                m_labelAmountMax.color = PFConfig.m_colorInvenItem;
            }
            else
            {
                m_labelAmountNow.color = PFConfig.m_colorInvenMaxItem;
                m_labelAmountMax.color = PFConfig.m_colorInvenMaxItem;
            }
        }
    }
    public int max { set { m_labelAmountMax.text = value.ToString(); } }
    public string itemname { set { m_labelName.text = value; } }

    void Start()
    {
        m_labelShop.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_SHOP");
        m_labelYes.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_YES");
        m_labelNo.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_NO");
        m_labelRemove.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_REMOVE_ITEM");
    }

    #region UICallbackEvents
    public void ShowWindow(bool IsShow)
    {
        // Calls that don't change the state return early, so the open or close sound plays only on
        // a real change.
        if (IsShow == uiShow.show)
            return;

        uiShow.show = IsShow;

        if (IsShow)
        {
            PFSoundMgr.Inst.Play("12");
            _EnableMainButton(true);
        }
        else
        {
            PFSoundMgr.Inst.Play("6");
        }
    }

    public void OnClickClose(GameObject go)
    {
        this.ShowWindow(false);
    }

    public void OnClickBuy(GameObject go)
    {
        if (!uiShow.show) return;

        PFSoundMgr.Inst.Play("7");
        //Materil
        S_MATERIAL stMaterial;
        // The item id is looked up as a material, and the shop opens at its link ID. The popup
        // hides whether or not the lookup succeeds.
        if (PFXmlMgr.Inst.m_xmlMaterial.GetData(m_nID, out stMaterial))
        {
            PFUIDataMgr.Move2Shop(stMaterial.nLinkID);
        }
        
        uiShow.show = false;
    }

    public void OnClickRemove(GameObject go)
    {
        PFSoundMgr.Inst.Play("7");
        this._EnableMainButton(false);
    }

    public void OnClickYes(GameObject go)
    {
        if (!uiShow.show) return;

        PFSoundMgr.Inst.Play("26");
        // Hides directly rather than through ShowWindow, so no close sound plays here.
        PFMgr.Inst.m_FoodInven.RemoveItem(m_nID);

        uiShow.show = false;
    }

    public void OnClickNo(GameObject go)
    {
        PFSoundMgr.Inst.Play("6");
        this._EnableMainButton(true);
    }

    /// <summary>
    /// true shows the counts and the Shop and Remove buttons; false hides them and shows the remove
    /// prompt with Yes and No.
    /// </summary>
    void _EnableMainButton(bool IsEnable)
    {
        m_labelAmountNow.gameObject.SetActive(IsEnable);
        m_labelAmountMax.gameObject.SetActive(IsEnable);
        m_labelAmountFlag.gameObject.SetActive(IsEnable);
        m_labelRemove.gameObject.SetActive(!IsEnable);

        m_btnShop.gameObject.SetActive(IsEnable);
        m_btnRemove.gameObject.SetActive(IsEnable);

        m_btnYes.gameObject.SetActive(!IsEnable);
        m_btnNo.gameObject.SetActive(!IsEnable);
    }
    #endregion
}
