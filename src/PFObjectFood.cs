/*
 * Draws a food as stacked image layers, the dish in slot 0 and toppings after it. Setting id looks
 * the food up in the parts and food-list data, refills the layers through the lazily added
 * imageFood component and sets the offset by food type; parent moves the object onto another
 * transform.
 */
using UnityEngine;

/// <summary>
/// 음식 오브젝트 스크립트
/// </summary>
[AddComponentMenu("PizzaHolic/Object/Food")]
public class PFObjectFood : PFObjectBase 
{
    private EVDAZOLayerPartsImage    m_PartsFood       = null;             // 음식
	
	/// <summary>
	/// 오브젝트 id (0이면 랜덤)
	/// </summary>
	public override int  id
    {
        get
        {
            return m_dwID;
        }
        set
        {
            // Runs only on change; in random mode the stored id stays 0, so a second 0 is ignored.
            if( m_dwID != value )
            {
                bool isRandom = false;
                int nFoodID   = m_dwID;

                // An id of 0 shows just the dish of the current food, or of a random one when the
                // current id is -1, and opens the clear-state dialog.
                if( value == 0 )
                {
                    isRandom = true;

                    if( nFoodID == -1 )
                    {
                        nFoodID = PFXmlMgr.Inst.m_xmlPartsFood.GetRandomFood();
                    }

                    PFDlgClearState cDlgClearState = PFUIDataMgr.GetDlgClearState( m_nIndex );
                    if( null != cDlgClearState )
                    {
                        cDlgClearState.uiShow.show = true;
                    }
                }
                else
                {
                    nFoodID = value;
                }

                S_PartsFoodXml stData;
                // Reading imageFood creates the layer component if needed; if the lookup fails the
                // layers stay unchanged but the id is still stored.
                if( (null != imageFood) && PFXmlMgr.Inst.m_xmlPartsFood.GetData( nFoodID, out stData ) )
                {
                    int nLength = m_PartsFood.listImage.Count;
                    // Taking the larger count blanks leftover slots: 4 existing slots and 2 images
                    // fill slots 1-2 and empty 3-4.
                    int nMax	= Mathf.Max( nLength, stData.nImageCnt );

                    m_PartsFood.atlas = EVDAZOTexturePool.Inst.FindAtlas( (int)E_ATLAS.A_FoodIcon );
                    m_PartsFood.SetImage( 0, stData.strDish );

                    for( int i=0; i<nMax; ++i )
                    {
                        if( !isRandom && i < stData.nImageCnt )
                        {
                            m_PartsFood.SetImage( i+1, stData.strImage[i] );
                        }
                        else
                        {
                            m_PartsFood.SetImage( i+1, string.Empty );
                        }
                    }

                    m_PartsFood.MakePixelPerfect();
                    m_PartsFood.gameObject.SetActive( true );

                    S_FOODLIST stFoodList;
                    if( PFXmlMgr.Inst.m_xmlFoodList.GetData( nFoodID, out stFoodList ) )
                    {
                        // Without a food-list entry the previous offset is kept.
                        if( stFoodList.eType == E_FOOD_TYPE.E_FOOD_PIZZA )
                        {
                            m_PartsFood.offset = new Vector2( -0.49f, 1.1f );
                        }
                        else
                        {
                            m_PartsFood.offset = new Vector2( -0.49f, 1.2f );
                        }
                    }
                }

                m_dwID = value;
            }
        }
    }

    public EVDAZOLayerPartsImage imageFood
    {
        get
        {
            if( null == m_PartsFood )
            {
                m_PartsFood = gameObject.AddComponent< EVDAZOLayerPartsImage >();
                m_PartsFood.pivot   = EVDAZOLayerWidget.E_PIVOT.Custom;
                m_PartsFood.offset  = new Vector2( -0.49f, 1.1f );
                m_PartsFood.scale   = Vector2.one;
                m_PartsFood.depth   = 2;
                m_PartsFood.collision = false;
            }

            return m_PartsFood;
        }
        set
        {
            if( m_PartsFood != value )
            {
                // Clearing destroys the game object owning the current layers, which is this
                // object when the getter made them.
                if( null == value )
                {
                    GameObject.Destroy( m_PartsFood.gameObject );
                }

                m_PartsFood = value;
            }
        }
    }
    
    public Transform parent
    {
        set
        {
            Transform trans = transform;
            trans.parent = value;
            // Snaps onto the new parent's position instead of keeping the old world offset.
            trans.position = value.position;
        }
    }
}
