using UnityEngine;
using System;
using System.Collections.Generic;


public class PFDlgItemShopGroup : MonoBehaviour
{
    public QUADELORLabel uiLabelName;
    public QUADELORGrid uiGrid;
    public QUADELORDragable uiDragable;

    public GameObject goGrade;     // 등급 오브젝트
    public GameObject goLike;      // 선호도 오브젝트
    public GameObject goSizeUp;    // 최대치 증가 오브젝트

    public QUADELORImage uiImageGrade;
    public QUADELORLabel uiLabelGrade;
    public QUADELORImage uiImageLike;
    public QUADELORLabel uiLabelLike;
    public QUADELORImage uiImageSizeUp;
    public QUADELORLabel uiLabelSizeUp;

    List<int> m_listGroup;
    private List<PFDlgItemShopGroupItem> m_listItem = new List<PFDlgItemShopGroupItem>();

    GameObject m_goSelect;

    public List<int> listGroup
    {
        set
        {
            m_listGroup = value;
        }
    }

    public GameObject selectItem
    {
        get
        {
            return m_goSelect;
        }
        set
        {
            if (m_goSelect != value)
            {
                if (null != m_goSelect)
                {
                    m_goSelect.SetActive(false);
                }
                m_goSelect = value;
                if (null != m_goSelect)
                {
                    m_goSelect.SetActive(true);
                }
            }
        }
    }

    public S_ItemXML itemXML
    {
        set
        {

            if ("Chinese" == PFXmlMgr.GetLanguage())
            {
                uiLabelName.text = value.szName.Replace("\\", string.Empty);
      
            }
            else
            {

                uiLabelName.text = value.szName.Replace('\\', ' ');
            }
            // 증가치
            if (0 < value.nAddChargeCount && (value.eFoodType == E_FOOD_TYPE.E_FOOD_SALAD || value.eFoodType == E_FOOD_TYPE.E_FOOD_DRINK))
            {
                uiLabelSizeUp.text = "+" + value.nAddChargeCount.ToString();
                goSizeUp.SetActive(true);
            }
            else
            {
                goSizeUp.SetActive(false);
            }

            // 선호도
            if (0 != value.nTastePoint)
            {
                uiImageLike.spriteName = "DlgItemShopGroup_LikeIcon";
                uiImageLike.MakePixelPerfect();
                uiLabelLike.text = value.nTastePoint.ToString();
                goLike.SetActive(true);
            }
            else
            {
                goLike.SetActive(false);
            }

            // 피자/파스타 등급 표시
            if (0 < value.nReqCookLv && (value.eFoodType == E_FOOD_TYPE.E_FOOD_PIZZA || value.eFoodType == E_FOOD_TYPE.E_FOOD_PASTA))
            {
                uiLabelGrade.text = PFConfig.GetCookGrade(value.nReqCookLv);
                uiImageGrade.spriteName = "DlgItemShopGroup_Grade" + (value.nReqCookLv + 1);
                goGrade.SetActive(true);
            }
            else
            {
                goGrade.SetActive(false);
            }
        }
    }

    void Start()
    {
    }

    void Update()
    {
#if UNITY_EDITOR
        if (PFResource.m_bTestSkip)
            return;
#endif
        if (PFMgr.Inst.m_Tutorial.play)
        {
            uiDragable.enabled = false;
        }
        else
        {
            uiDragable.enabled = true;
        }
    }

    void OnEnable()
    {
        if (QUADELORMgr.Inst.load)
        {
            return;
        }
        PFUIDataMgr.dlgScreenEffect.Add(gameObject);
    }


    void Awake()
    {
        for (int i = 0; i < PFXmlMgr.Inst.m_xmlItem.maxGroupItem; i++)
        {
            this.m_listItem.Add(this._LoadItem());
        }
    }

    void OnClickClose(GameObject go)
    {
        if (false == gameObject.activeSelf)
        {
            return;
        }

        PFSoundMgr.Inst.Play("6");
        this.ShowWindow(false);
    }

    void OnClickPlacement(GameObject go)
    {
       
    }

    void OnClickSelectItem(GameObject go)
    {
            
    }

    public void ShowWindow(bool IsShow)
    {
        this.gameObject.SetActive(IsShow);
        selectItem = null;
        if (true == IsShow)
        {
            S_ItemXML stItem;
            int nShowCount = 0;

            for (int i = 0; i < m_listItem.Count; i++)
            {
                PFDlgItemShopGroupItem stItemXml = m_listItem[nShowCount];
                if (i < m_listGroup.Count)
                {
                    if (PFXmlMgr.Inst.m_xmlItem.GetItem(m_listGroup[i], out stItem))
                    {
                        Vector2 pt = PFConfig.m_ptImageSizeInteriorItemOut;
                        stItemXml.imageSize = pt;
                        stItemXml.itemXml = stItem;

                        if (true == stItemXml.isHideItem)
                        {
                            continue;
                        }

                        stItemXml.uiButton.gameObject.SetActive(false);
                        QUADELORDragableItem uidragable = stItemXml.uiImageBG.gameObject.GetComponent<QUADELORDragableItem>();
                        uidragable.m_uiDragable = uiDragable;
                        stItemXml.gameObject.SetActive(true);


                    }
                }
                else
                {
                    if(stItemXml.gameObject.activeSelf)
                        stItemXml.gameObject.SetActive(false);
                }
                nShowCount++;
            }
            for (int i = nShowCount; i < m_listItem.Count; i++)
            {
                if (m_listItem[i].gameObject.activeSelf)
                    m_listItem[i].gameObject.SetActive(false);
            }
            uiGrid.gameObject.SetActive(true);
            this.uiGrid.Reposition();
            this.uiDragable.updateBound = true;
            this.uiDragable.Reset();
        }
    }

    private PFDlgItemShopGroupItem _LoadItem()
    {
        GameObject pfItem = QUADELORMgr.Inst.AddDlgItem(PFResource.FindUI("DlgItemShopGroupItem"));
        pfItem.name = "Item";
        pfItem.hideFlags = HideFlags.DontSave;
        pfItem.transform.parent = this.uiGrid.transform;
        return pfItem.GetComponent<PFDlgItemShopGroupItem>();
    }
}
