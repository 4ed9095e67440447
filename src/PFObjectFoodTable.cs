/*
 * Places a table object that shows the food it holds, driven by the food-table record found for
 * its index. Each frame Update compares the record's view amount with the last seen one and hides,
 * or creates, sets and shows, a child food object; ShowProgress opens a progress dialog that
 * pauses this sync until it is hidden. A click fills the shared table-state dialog with this
 * table's food.
 */
using UnityEngine;

/// <summary>
/// 음식 테이블 오브젝트 스크립트
/// </summary>
[AddComponentMenu("PizzaHolic/Object/FoodTable")]
public class PFObjectFoodTable : PFObjectBase
{
    private PFObjectFood            m_objectFood      = null;             // 음식
    private S_FoodTable             m_pstFoodTable    = null;

    private EVDAZOLayerImage         m_Image           = null;

    /// <summary>
    /// View amount seen on the last sync, starting at 0 so an empty table makes no child.
    /// </summary>
    private int m_nAmount = 0;

    private PFDlgCommonProgress     m_dlgCommonProgress = null;

    /// <summary>
    /// UI Image
    /// </summary>
    public EVDAZOLayerImage image
    {
        get
        {
            if( null == m_Image )
            {
                m_Image = GetComponent<EVDAZOLayerImage>();
            }
            return m_Image;
        }
    }
	
	/// <summary>
    /// 인덱스
    /// </summary>
    public override int index
    {
        get
        {
            return m_nIndex;
        }
        set
        {
            m_nIndex = value;
			
            // Only the first lookup is kept; a later index change needs UpdateData.
            if( null == m_pstFoodTable )
            {
                m_pstFoodTable = PFMgr.Inst.m_FoodTable.Find( m_nIndex );
            }
        }
    }

    public PFObjectFood objectFood
    {
        get
        {
            // Without a record no child is made and null is returned.
            if( null == m_objectFood &&	null != m_pstFoodTable )
            {
                GameObject goFood = new GameObject( "FoodTable_" + m_pstFoodTable.nFoodID.ToString() );
                // The child is not saved with the scene, sits in the Interior layer and starts
                // inactive until Update shows it.
                goFood.hideFlags = HideFlags.DontSave;
                goFood.transform.parent   = gameObject.transform;
                goFood.transform.position = gameObject.transform.position;
                goFood.layer		      = LayerMask.NameToLayer("Interior");
                goFood.SetActive( false );
                m_objectFood = goFood.AddComponent<PFObjectFood>();
                m_objectFood.imageFood.sortRect = false;
            }

            return m_objectFood;
        }
        set
        {
            if( m_objectFood != value )
            {
                if( null != m_objectFood )
                {
                    GameObject.Destroy( m_objectFood.gameObject );
                }

                m_objectFood = value;
            }
        }
    }

    private void OnDestroy()
    {
        objectFood = null;
    }

	public override void Awake()
    {
        base.Awake();
        // Syncs once right away so the food shows before the first frame update.
        Update();
    }
	
    private void Update()
    {
        if ( null == m_dlgCommonProgress )
        {
            if ( null != m_pstFoodTable )
            {
                int nAmount = m_pstFoodTable.vcViewAmount.value;

                // Syncs when the amount changed or the child's active state disagrees with it,
                // e.g. amount 0 with the child active.
                if ( m_nAmount != nAmount || (null != m_objectFood && (( 0 == nAmount && m_objectFood.gameObject.activeSelf ) || ( 0 != nAmount && m_objectFood.gameObject.activeSelf == false)) ))
                {
                    m_nAmount = nAmount;

                    if ( 0 == m_nAmount )
                    {
                        m_objectFood.gameObject.SetActive(false);
                    }
                    else
                    {
                        // Reading objectFood creates the child on the first non-zero amount; id
                        // rebuilds layers only when the food changed.
                        if ( null != objectFood )
                        {
                            m_objectFood.id = m_pstFoodTable.nFoodID;
                        }
                        m_objectFood.gameObject.SetActive(true);
                    }
                }
            }
        }
        else
        {
            // Once the dialog is hidden the reference is dropped and syncing resumes next frame.
            if(false == m_dlgCommonProgress.gameObject.activeSelf )
            {
                m_dlgCommonProgress = null;
            }
        }
    }

	public override void OnClick()
    {
        if( null != m_dlgCommonProgress )
        {
            // A dialog that now targets another image or is hidden no longer blocks clicks.
            if( image != m_dlgCommonProgress.target || m_dlgCommonProgress.gameObject.activeSelf == false )
            {
                m_dlgCommonProgress = null;
            }
        }

        // Clicks do nothing while a progress dialog runs or while the friend index is not "0".
        if( null != m_dlgCommonProgress || "0" != PFMgr.Inst.m_Friend.index )
        {
            return;
        }

        // Only a table with food in view opens the dialog, and not during the edit-mode tutorial.
        if( null != m_pstFoodTable && 0 != m_pstFoodTable.vcViewAmount.value )
        {
            if( true == PFMgr.Inst.m_Tutorial.play && E_TUTORIAL_TYPE.EditMode == PFMgr.Inst.m_Tutorial.type )
            {
                return;
            }

            // The shared dialog's images are rebuilt only when it last showed a different food.
            if( PFUIDataMgr.dlgTableState.id != m_pstFoodTable.nFoodID )
            {
                PFUIDataMgr.dlgTableState.Reset();

                S_PartsFoodXml stData;
                S_FOODLIST     stFoodList;
                if( PFXmlMgr.Inst.m_xmlPartsFood.GetData( m_pstFoodTable.nFoodID, out stData ) &&
                    PFXmlMgr.Inst.m_xmlFoodList.GetData( m_pstFoodTable.nFoodID, out stFoodList ) )
                {
                    // Builds one image more than the topping count: index 0 is the dish, index i
                    // uses topping i-1, each one depth higher and shrunk to 0.3.
                    for( int i=0; i<stData.nImageCnt + 1; ++i )
                    {
                        GameObject  go      = new GameObject( "Image_" + i.ToString() );
                        go.hideFlags        = HideFlags.DontSave;
                        go.layer            = LayerMask.NameToLayer("UI");
                        go.transform.parent = PFUIDataMgr.dlgTableState.transform;

                        if( stFoodList.eType == E_FOOD_TYPE.E_FOOD_PIZZA )
                        {
                            go.transform.localPosition = PFConfig.m_vFoodTablePopupImgPosPizza;
                        }
                        else
                        {
                            go.transform.localPosition = PFConfig.m_vFoodTablePopupImgPosPasta;
                        }

                        QUADELORImage  img     = go.AddComponent<QUADELORImage>();

                        img.atlas       = PFResource.FindAtlas( stData.strAtlas );
                        img.spriteName  = (0 == i) ? stData.strDish : stData.strImage[i-1];
                        img.depth       = 1 + i;
                        img.MakePixelPerfect();
                        img.gameObject.transform.localScale *= 0.3f;

                        PFUIDataMgr.dlgTableState.image.Add( img );
                    }
                }
                PFUIDataMgr.dlgTableState.id = m_pstFoodTable.nFoodID;
                PFUIDataMgr.dlgTableState.itemname = m_pstFoodTable.stFoodXml.szName;
            }

            PFUIDataMgr.dlgTableState.objectindex = m_pstFoodTable.nItemIndex;
            // Counts are refreshed on every click, using the stored amount rather than the view
            // amount.
            PFUIDataMgr.dlgTableState.amount = m_pstFoodTable.vcAmount.value;
            PFUIDataMgr.dlgTableState.objFoodTable = this;
            PFUIDataMgr.dlgTableState.uiShow.show = true;
        }
    }

    public void UpdateData()
    {	
        m_pstFoodTable = PFMgr.Inst.m_FoodTable.Find( m_nIndex );
    }

    public void ShowProgress()
    {
        m_dlgCommonProgress = PFUIDataMgr.GetDlgCommonProgress( image, null, true, false, false );
    }
}
