/*
 * Base behaviour for an NPC sprite. It lazily fetches or builds its sprite renderer, a child food
 * image, an emoticon and a skill manager, and keeps the animator speed tied to a walking speed.
 * Subclass behaviour runs as coroutines that _NextState starts by name. Movement over the tile
 * grid uses an A* path whose waypoints are kept in m_listPath, with m_nSelPath as the current
 * index. _GetRandomTargetIndex picks a weighted kind of destination and asks the matching manager
 * for an index, while _GeneratePath and _GetTableLinkChairPath build paths and _CheckPath snaps
 * the sprite onto the nearest waypoint. Destroy stops the coroutines before it releases the food
 * part and emoticon.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using SIX;

public class PFObjectNPC : PFObjectBase
{
    // Attribute
    protected EVDAZOLayerSpriteRenderer		m_objSprite;
    /// <summary>
    /// Orders for the current NPC type, reloaded from the NPC manager whenever type changes.
    /// </summary>
    protected List<S_WorkerOrder>			m_listOrder;
    /// <summary>
    /// Walking speed; the speed setter turns 60 into an animator speed of 1 through timeAcc.
    /// </summary>
    protected float							m_fSpeed = 60.0f;
    /// <summary>
    /// Raw time factor stored by the timeAcc setter; the getter adds a speed-based bonus on top of
    /// it.
    /// </summary>
    protected float							m_fTimeAcc = 1.0f;

    /// <summary>
    /// Waypoints in tile coordinates, filled by _GeneratePath and read from index 0 upward.
    /// </summary>
    protected List<Vector2>					m_listPath;
    protected SIXAStar						m_AStar;
    /// <summary>
    /// Index into m_listPath of the current waypoint; reset to 0 on every path generation and moved
    /// by _CheckPath.
    /// </summary>
    protected int							m_nSelPath;

    /// <summary>
    /// Starts at Total so that the first assignment of any real type always loads an order list.
    /// </summary>
    protected E_NPC							m_eType = E_NPC.Total;
    protected EVDAZOLayerPartsImage			m_PartsFood;
    protected PFObjectNPCEmoticon			m_objectEmoticon;
    protected PFSkillMgr                    m_SkillMgr;

    // State
    protected bool							m_IsShowFood;
    protected bool							m_IsPause;
    /// <summary>
    /// Direction indices 0..3 that the last _IsEnableMoving call found walkable; cleared and
    /// refilled on each call.
    /// </summary>
    protected List<int>						m_listDir = new List<int>();

	/// <summary>
	/// Destination kinds in the order _GetRandomTarget tests them; it never returns Total.
	/// </summary>
	protected enum E_TARGET
	{
		Pizza = 0,
		Pasta,
		Salad,
		Drink,
		FoodTable,
		Table,
		Total,
	}
	
	//
    // Accessor
    //
    public bool pause
    {
        set             { m_IsPause = value; }
    }

    public EVDAZOLayerPartsImage partsFood
    {
        get
        {
            // Built on first use as an inactive child "Food" object under the sprite's transform,
            // on the Food layer, with collision off. It reads m_objSprite directly, so the sprite
            // must already have been fetched through objSprite.
            if( null == m_PartsFood )
            {
                GameObject objParts = new GameObject( "Food" );
                objParts.hideFlags = HideFlags.DontSaveInEditor;
                objParts.SetActive( false );

                objParts.transform.parent = m_objSprite.cachedTransform;
                objParts.transform.localPosition = Vector3.zero;
                objParts.layer = LayerMask.NameToLayer( "Food" );

                m_PartsFood = objParts.AddComponent<EVDAZOLayerPartsImage>();
                m_PartsFood.pivot = EVDAZOLayerWidget.E_PIVOT.Custom;
                m_PartsFood.scale = Vector2.one;
                m_PartsFood.collision = false;
            }

            return m_PartsFood;
        }
        set
        {
            // Assigning null destroys the current food GameObject before clearing the field;
            // assigning null while the field is already null does nothing because of the
            // inequality check.
            if( m_PartsFood != value )
            {
                if( null == value )
                    UnityEngine.Object.Destroy( m_PartsFood.gameObject );

                m_PartsFood = value;
            }
        }
    }

    public EVDAZOLayerSpriteRenderer objSprite
    {
        get
        {
            // Fetched once from this GameObject, and collision is switched off on that first
            // fetch.
            if( null == m_objSprite )
            {
                m_objSprite = GetComponent<EVDAZOLayerSpriteRenderer>();
                m_objSprite.collision = false;
            }

            return m_objSprite;
        }
    }

    public PFObjectNPCEmoticon emoticon
    {
        get
        {
            // Taken from the NPC manager on first use; the sprite link is reassigned on every get
            // from the raw field.
            if( null == m_objectEmoticon )
                m_objectEmoticon = PFMgr.Inst.m_NPC.GetEmoticon();

            m_objectEmoticon.m_objSprite = m_objSprite;

            return m_objectEmoticon;
        }
        set
        {
            if( m_objectEmoticon != value )
            {
                // Releasing with null resets the emoticon and hides its GameObject rather than
                // destroying it.
                if( null == value )
                {
                    m_objectEmoticon.Reset();
                    m_objectEmoticon.gameObject.SetActive( false );
                }

                m_objectEmoticon = value;
            }
        }
    }
    
    public float speed
    {
        get             { return m_fSpeed; }
        set
        {
            m_fSpeed = value;
            // Zeroing the stored factor first forces the inequality check in timeAcc to pass, so
            // the animator speed is always recomputed from the new speed; for example, speed 90
            // gives 1 * 90 / 60 = 1.5.
            m_fTimeAcc = 0;
            timeAcc = 1;
        }
    }

    public E_NPC type
    {
        get             { return m_eType; }
        set
        {
            if( m_eType != value )
            {
                m_eType = value;

                m_listOrder = PFMgr.Inst.m_NPC.GetOrderList( m_eType );
            }
        }
    }

    public PFSkillMgr skill
    {
        get
        {
            if( null == m_SkillMgr )
                m_SkillMgr = GetComponent<PFSkillMgr>();

            return m_SkillMgr;
        }
    }

    public bool child
    {
        set
        {
        }
    }
    
	public float timeAcc
    {
        // The getter returns the stored factor plus (speed - 50) / 80, so speed 60 with factor 1
        // reads 1.125, while the setter stores the raw value; reading the value and writing it
        // back therefore changes it.
        get             { return m_fTimeAcc + ( m_fSpeed - 50 ) / 80; }
        set
        {
            if( m_fTimeAcc != value )
            {
                m_fTimeAcc = value;
                // Animator speed scales with the factor and with speed relative to 60; for
                // example, factor 1 at speed 120 plays at 2.
                objSprite.animator.speed = (value * speed / 60);
            }
        }
    }

    //
    // Unity Frame Function
    //
    public override void Awake()
    {
        base.Awake();

        // The path finder tests each tile for walkability with the interior's IsMoving check.
        m_AStar = new SIXAStar( PFMgr.Inst.m_Interior.IsMoving );
        m_AStar.SetRows( 16, false );
    }

	public virtual void Destroy()
	{
		// Coroutines are stopped first so that no running state touches the food part or emoticon
		// after they are released.
		StopAllCoroutines();
		
		partsFood = null;
		
		emoticon = null;
	}

    //
    // Event Function
    //
    public override void OnClick()
    {
        // Uses m_SkillMgr directly, so skill must have been read once before a click arrives.
        m_SkillMgr.dlgSpellState.OnClick( m_SkillMgr.dlgSpellState.gameObject );
    }

    protected void _NextState( string strState )
    {
        // Maps a state name to a non-public instance method with a "State" suffix, so "Walk" maps
        // to WalkState. The lookup runs on the runtime type, so states declared in subclasses are
        // found. The method must take no arguments and return IEnumerator; for an unknown name mi
        // is null and the Invoke call throws.
        string strName = strState + "State";
        MethodInfo mi = GetType().GetMethod( strName, BindingFlags.NonPublic | BindingFlags.Instance );
        StartCoroutine( (IEnumerator)mi.Invoke( this, null ) );
    }


    //
    // AStar
    //
    public static int FindObjectPosition( string strCrashPos, bool IsCheckDist, bool IsFar )
    {
        // Reads the first 16 characters as a 4x4 grid in row-major order (offset = column + row *
        // 4) and collects each offset holding '2' in ascending order; a shorter string throws on
        // indexing.
        List<int> listPos = new List<int>();

        // 물체 검색
        for( int i = 0; i < 4; ++ i )
        {
            for( int j = 0; j < 4; ++ j )
            {
                int offset = j + i * 4;

                if( '2' == strCrashPos[offset] )
                    listPos.Add( offset );
            }
        }

        if( 0 < listPos.Count )
        {
            // With distance checking the lowest or highest offset is used, otherwise a random one.
            // For example, "0020000000002000" yields offsets 2 and 12, so IsFar returns 12 and
            // near returns 2.
            int rand = 0;

            // 대기 위치 지정하기
            if( IsCheckDist )
            {
                if( IsFar )
                    rand = listPos.Count - 1;
                else
                    rand = 0;
            }
            else
            {
                rand = UnityEngine.Random.Range( 0, listPos.Count );
            }

            return listPos[rand];
        }

        // -1 when no cell holds '2'.
        return -1;
    }

    protected bool _GeneratePath( int nBeginX, int nBeginY, int nEndX, int nEndY )
    {
        // The index is reset even when generation fails, and in that case the previous m_listPath
        // is left in place.
        m_nSelPath = 0;

        if( m_AStar.GeneratePath( nBeginX, nBeginY, nEndX, nEndY ) )
        {
            if( null == m_listPath )
                m_listPath = new List<Vector2>();
            else
                m_listPath.Clear();

            Stack<Vector2> stackPath = m_AStar.GetPath();
            // Popping empties the path finder's stack into the list, so the element that was on
            // top of the stack becomes index 0.
            while( 0 < stackPath.Count )
            {
                Vector2 ptPath = stackPath.Pop();
                m_listPath.Add( ptPath );
            }

            return true; 
        }

        return false;
    }

    protected E_TARGET _GetRandomTarget( int nPizza, int nPasta, int nSalad, int nDrink, int FoodTable, int nTable )
    {
        // rand lies in 0..9999; each check compares the remaining total with the factor of 100.
        int rand = UnityEngine.Random.Range( 0, 10000 );
        // Each check subtracts one weight and returns that kind when rand exceeds the remaining
        // total times 100, so earlier kinds take the top bands. With weights 30,20,10,10,10,20 the
        // bands are: Pizza 7001..9999, Pasta 5001..7000, Salad 4001..5000, Drink 3001..4000,
        // FoodTable 2001..3000 and Table 0..2000. The bands only cover the range in proportion
        // when the weights total 100, and a zero weight for any kind except Table is never chosen.
        int total = nPizza + nPasta + nSalad + nDrink + FoodTable + nTable;

        if( (total -= nPizza) * 100 < rand )
            return E_TARGET.Pizza;
        
        if( (total -= nPasta) * 100 < rand )
            return E_TARGET.Pasta;

        if( (total -= nSalad) * 100 < rand )
            return E_TARGET.Salad;

        if( (total -= nDrink) * 100 < rand )
			return E_TARGET.Drink;

		if( (total -= FoodTable) * 100 < rand )
			return E_TARGET.FoodTable;

		return E_TARGET.Table;
    }

    protected int _GetRandomTargetIndex( int nPizza, int nPasta, int nSalad, int nDrink, int FoodTable, int nTable )
    {
		// Each kind is turned into an index by the manager that owns it, so the result is whatever
		// that manager's FindRandomIndex returns.
		switch( _GetRandomTarget( nPizza, nPasta, nSalad, nDrink, FoodTable, nTable ) )
		{
		case E_TARGET.Pizza:
			return PFMgr.Inst.m_MainFood.FindRandomIndex( E_FOOD_TYPE.E_FOOD_PIZZA );
        case E_TARGET.Pasta:
			return PFMgr.Inst.m_MainFood.FindRandomIndex( E_FOOD_TYPE.E_FOOD_PASTA );
        case E_TARGET.Salad:
			return PFMgr.Inst.m_DailyFood.FindRandomIndex();
        case E_TARGET.Drink:
			return PFMgr.Inst.m_VM.FindRandomIndex();
		case E_TARGET.FoodTable:
			return PFMgr.Inst.m_FoodTable.FindRandomIndex();
        case E_TARGET.Table:
			return PFMgr.Inst.m_Interior.FindRandomTableIndex();
        }

        return -1;
    }


    //
    // State - Gather
    //
    protected void _SetGatherFoodMotion( int nMotion )
    {
        // Does nothing until the food part exists, because this method uses the field and never
        // creates the part.
        if( null == m_PartsFood )
            return;

        Vector3 vScale = m_PartsFood.cachedTransform.localScale;

        // When the animation direction is 0 the food draws one depth above the sprite, with the
        // same flip and a positive x scale. Any other direction puts it one depth below, flips it
        // opposite to the sprite and mirrors the x scale.
        if( 0 == m_objSprite.selAniDirection )
        {
            m_PartsFood.offset = new Vector2( -0.75f, 1.65f );
            m_PartsFood.depth = m_objSprite.depth + 1;
			m_PartsFood.flip = m_objSprite.flip;
            vScale.x = Mathf.Abs( vScale.x );
            m_PartsFood.cachedTransform.localScale = vScale;
        }
        else
        {
            m_PartsFood.offset = new Vector2( -0.75f, 1.8f );
            m_PartsFood.depth = m_objSprite.depth - 1;
            m_PartsFood.flip = !m_objSprite.flip;
            vScale.x = -Mathf.Abs(vScale.x);
            m_PartsFood.cachedTransform.localScale = vScale;
        }

        m_objSprite.selMotion = nMotion;
    }


    //
    // Path
    //
    // 테이블에 링크되어 있는 의자 경로로 설정하기
    protected bool _GetTableLinkChairPath( int nIndex, int nX, int nY, bool IsChairPos = false )
    {
        // Tries each chair linked to the table in order and keeps the path to the first chair that
        // has place data and that _GeneratePath can reach from the current tile. Returns false if
        // the table, its chair list or every path is missing.
        S_Table stTable = PFMgr.Inst.m_Interior.FindTable( nIndex );
        if( null != stTable && null != stTable.arrayChair )
        {
            S_Place stPlace;
            for( int i = 0; i < stTable.arrayChair.Count; ++ i )
            {
                S_Chair stChair = PFMgr.Inst.m_Interior.FindChair( (int)stTable.arrayChair[i] );
                if( null != stChair && PFMgr.Inst.m_Interior.GetPlaceData( stChair.nItemIndex, out stPlace ) )
                {
                    //나의 현재위치
                    Vector2 ptSrcSel = EVDAZOIsoMetric.GetPixel2Sel( PFConfig.m_ptTileSize, m_objSprite.cachedTransform.position );

                    //나의현재위치에서 의자까지 일단 길찾기
                    if( _GeneratePath( (int)ptSrcSel.x, (int)ptSrcSel.y, stPlace.nX, stPlace.nY ) )
                    {
                        //의자에 앉은 위치 찾기
                        if( IsChairPos )
                        {
                            Vector2 ptDstChair = new Vector2( nX, nY );
                            // With IsChairPos the given (nX, nY) tile is appended as one more
                            // waypoint after the chair tile.
                            m_listPath.Add( ptDstChair );
                        }

                        return true;
                    }
                }
            }
        }

        return false;
    }

    // 경로 검증해서 위치 설정하기
    protected void _CheckPath()
    {
        // Does nothing for a missing or empty path.
        if( null != m_listPath && 0 < m_listPath.Count )
        {
            // 현재 위치
            Vector2 ptFindSel = EVDAZOIsoMetric.GetPixel2Sel( PFConfig.m_ptTileSize, m_objSprite.cachedTransform.position );

            // 최소 거리 검증
            float   fMinDistance = float.MaxValue;
            int     nMinIndex = -1;
            // Clamping keeps the index inside the list; this clamped value is what remains when
            // the sprite already stands on a waypoint, since that case returns early.
            m_nSelPath = Mathf.Max( 0, m_nSelPath );
            m_nSelPath = Mathf.Min( m_listPath.Count - 1, m_nSelPath );

            for( int j = 0; j < m_listPath.Count; ++ j )
            {
                // Already standing on a waypoint, so the position and index stay as they are.
                if( ptFindSel == m_listPath[j] )
                    return;

                float fDistance = ( ptFindSel - m_listPath[j] ).magnitude;
                // The strict comparison keeps the earliest waypoint when several are at equal
                // distance.
                if( fMinDistance > fDistance )
                {
                    fMinDistance = fDistance;
                    nMinIndex = j;
                }
            }

            // 개선된 위치 설정
            m_nSelPath = nMinIndex;

            // Snaps the sprite to the pixel position of the nearest waypoint and makes that
            // waypoint the current one.
            m_objSprite.cachedTransform.position = EVDAZOIsoMetric.GetSel2Pixel( PFConfig.m_ptTileSize, m_listPath[m_nSelPath], true );
        }
    }
    
    //
    // Moving
    //
    protected bool _IsEnableMoving( Vector2 ptSrcSel )
    {
        // Tests the four neighbours from GetSelDirection(0..3) against the interior's walkability
        // and records the open directions in m_listDir for the caller to choose from.
        m_listDir.Clear();
        for( int j = 0; j < 4; ++j )
        {
            Vector2 ptDst = ptSrcSel + EVDAZOMath.GetSelDirection( j );
            if (PFMgr.Inst.m_Interior.IsMoving( (int)ptDst.x, (int)ptDst.y ))
                m_listDir.Add( j );
        }
        
        if (0 == m_listDir.Count)
            return false;
        
        return true;
    }


    //
    // Animation
    //
    protected IEnumerator AnimationTransitionState()
    {
        // Waiting for the end of the frame first lets a transition requested this frame begin
        // before isInTransition is polled; the loop then yields every frame until the transition
        // ends.
        yield return new WaitForEndOfFrame();
        while( objSprite.isInTransition )
            yield return null;
    }

    protected void _ShowShadow( bool IsShow )
    {
        // The shadow is looked up by name on each call, and a sprite without one is left alone.
        GameObject shadow = m_objSprite.FindSpriteRenderer( "npc_shadow01" );
        if( null != shadow )
            shadow.SetActive( IsShow );
    }
}
