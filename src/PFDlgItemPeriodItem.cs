/*
 * Shows one timed item: setting type stores the use type, loads its record, name and sprite, while
 * refresh re-reads only the record. Each frame Update turns the record's end time minus the
 * current time into a countdown label. The extension button closes the list dialog and opens the
 * item shop on tab 24.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/UI/DlgItemPeriodItem")]
public class PFDlgItemPeriodItem : MonoBehaviour 
{
    public QUADELORLabel uiLabelName;
    public QUADELORLabel uiLabelBtnSelect;
    public QUADELORLabel uiLabelTime;

    public QUADELORImage uiImageItem;

    public QUADELORButton uiButtonSelect;
                                                                    
    S_ItemPeriod stData;
    private E_ITEM_USE m_eType;

    public E_ITEM_USE type
    {
        get
        {
            return m_eType;    
        }
        set
        {
            m_eType = value;
            // The refresh setter looks up by m_eType, so m_eType has to be assigned before this
            // line.
            refresh = true;
            uiLabelName.text = PFMgr.Inst.m_ItemPeirod.GetItemTypeName((int)value);
            _SetItemImage();
        }
    }
    
    public bool refresh
    {
        set
        {
            // A failed lookup leaves stData null, and Update then stops changing the time label.
            stData = PFMgr.Inst.m_ItemPeirod.Find((int)m_eType);    
        }
    }
	// Use this for initialization
	void Start () 
    { 
        uiLabelBtnSelect.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_ITEMPERIOD_EXTENSION");
	}
	// Update is called once per frame
	void Update () 
	{
	    if (null != stData)
        {
            System.DateTime tt = PFConfig.GetValue2Time(stData.vcTime);
            System.TimeSpan ts = tt.Subtract(PFTimeManager.Inst.dateTimeNow);
            // Under one day the label is hours : minutes : seconds; 3725 s gives nHour 1, nMin 62
            // - 60 = 2, nSec 5, shown as "01 : 02 : 05".
            if (1.0f > ts.TotalDays)
            {
                int nHour = (int)ts.TotalSeconds / 3600;
                int nMin = ((int)ts.TotalSeconds / 60) - nHour * 60;
                int nSec = ((int)ts.TotalSeconds % 60);
                uiLabelTime.text = nHour.ToString("00.##") + " : " + nMin.ToString("00.##") + " : " + nSec.ToString("00.##");
            }
            else
            {
                // 90061 s remaining gives nDay 1 and nHour 25 - 24 = 1, shown as "1d 01h".
                int nDay = (int)ts.TotalDays;
                int nHour = (int)ts.TotalSeconds / 3600;
                nHour -= nDay * 24; 
                uiLabelTime.text = nDay.ToString() + "d " + nHour.ToString("00.##") + "h";
            }
        }
	}
    
    public void SetSelectItem(bool IsShow)
    {
        // The select button is visible only on the selected row.
        uiButtonSelect.gameObject.SetActive(IsShow);
    }
    
    public void OnClickAdd(GameObject go)
    {
            PFUIDataMgr.dlgItemPeriod.gameObject.SetActive(false);
            PFUIDataMgr.dlgItemShop.selTabLink = 24;
            PFUIDataMgr.dlgItemShop.ShowWindow(true);
    }

    private void _SetItemImage()
    {
        // Types outside the three cases get an empty sprite name.
        string sName = string.Empty;
        switch (m_eType)
        {
        case E_ITEM_USE.SpringCooler:
            sName = "Sprinkler_ItemImage";
            break;
        case E_ITEM_USE.SaveDecayFood:
            sName = "FoodShield_ItemImage";
            break;
        case E_ITEM_USE.SaveDecayPlant:
            sName = "CropShield_ItemImage";
            break;
        }
        uiImageItem.spriteName = sName;
    }
}
