/*
 * Scene object for a vending machine. Each frame it re-reads its record from the VM manager by
 * index and keeps a per-machine status dialog and an optional effect object in step with that
 * record. The dialog, image and effect are created or fetched lazily through their accessors, and
 * the index setter registers the machine with the manager. Clicks branch on whether a friend is
 * being visited: a visitor spends HP to help and is recorded as the machine's helper, while the
 * owner either clears a recorded helper and collects materials through two chained progress
 * callbacks, or opens the machine's dialog.
 */
using UnityEngine;
using SIX;

#region PFObject
[AddComponentMenu("PizzaHolic/Object/VendingMachine")]
public class PFObjectVendingMachine : PFObjectBase
{
    #region Member Variable				// 맴버변수

    /// <summary>
    /// Record from the VM manager, refreshed in every Update; it stays null until found, and
    /// OnClick ignores clicks while it is null.
    /// </summary>
    private S_VendingMachine 			m_pstVM;
    private PFVendingMachineFX 			m_vmFX;
    private PFDlgVMState				m_dlgVMState;
	/// <summary>
	/// Fetched lazily and used as the anchor for the money, point and drop-icon effects.
	/// </summary>
	private EVDAZOLayerImage				m_Image;						// UI

    /// <summary>
    /// Desired visibility of the effect; it can be true while no effect object could be built.
    /// </summary>
    private bool						m_IsShowFX;
    #endregion


    #region Variable Accessor			// 맴버변수 접근자

    public 	override int id
    {
        get 		{ return m_dwID; }
        set
        {
            if( m_dwID != value )
            {
                m_dwID = value;
                // Object XML for the new id is loaded into m_stObject only when the id actually
                // changes.
                PFXmlMgr.Inst.m_xmlObjList.GetData( value, out m_stObject );
            }
        }
    }

    public override int index
    {
        get			{ return m_nIndex; }
        set
        {
            if( m_nIndex != value )
            {
                m_nIndex = value;

                // Registers with the VM manager only on a change of index, so setting the same
                // index again does not add it twice.
                PFMgr.Inst.m_VM.Add( m_nIndex );
            }
        }
    }

	public PFDlgVMState dlgVMState
	{
		get
		{
			if( null == m_dlgVMState )
			{
				// Created once per machine and named by index. Its draw depth is the sum of the
				// machine's tile coordinates, so tile (5,7) gives 12. If creation fails the getter
				// returns null and tries again on the next read.
				GameObject go = QUADELORMgr.Inst.AddDlgItem( PFResource.FindUI( "DlgVMState" ), "DlgVMState_" + m_nIndex.ToString() );
				if( null != go )
				{
					Vector2 ptPosSel = EVDAZOIsoMetric.GetPixel2Sel( PFConfig.m_ptTileSize, this.transform.position );

					m_dlgVMState = go.GetComponent<PFDlgVMState>();
					m_dlgVMState.uiBase.depth = (int)(ptPosSel.x + ptPosSel.y);
				}
			}

			return m_dlgVMState;
		}
	}

	public EVDAZOLayerImage image
	{
		get
		{
			if( null == m_Image )
				m_Image = gameObject.GetComponent<EVDAZOLayerImage>();

			return m_Image;
		}
	}

	public PFVendingMachineFX vmFX
    {
        get
        {
            S_ItemXML		stItemXML;
            S_Place			stPlace;

            // Built once, and only while the record is loaded. The placed item's id picks the
            // prefab by integer division, so item 1234 loads "FX/FX123".
            if( null == m_vmFX && null != m_pstVM )
            if( PFMgr.Inst.m_Interior.GetPlaceData( m_pstVM.nItemIndex, out stPlace ) && PFXmlMgr.Inst.m_xmlItem.GetItem( stPlace.nId, out stItemXML ) )
            {
                GameObject 				goFX = null;
                string					strFXPath = "FX/FX" + (stItemXML.dwItemID / 10).ToString();

                // Package mode loads the prefab from the package named by the item, otherwise it
                // comes from Resources; a null result leaves m_vmFX null and the next read tries
                // again.
                if( PFResource.m_IsPackage )
                {
                    EVDAZOPackage pkg = EVDAZOPackageMgr.Inst.Find( stItemXML.strPackage );
                    if( null != pkg )
                        goFX = EVDAZOPrefab2Package.Data2GameObject( pkg.Find( strFXPath ) );
                }
                else
                {
                    Object obj = Resources.Load( strFXPath, typeof(GameObject) );
                    if( null != obj )
                    {
                        goFX = Instantiate( obj ) as GameObject;
                        obj = null;
                    }
                }

                if( null != goFX )
                {
                    goFX.hideFlags = HideFlags.DontSaveInEditor;
                    goFX.name = "FX";
                    goFX.transform.parent = transform;
                    goFX.transform.localPosition = Vector3.zero;

                    // Registers the effect's textures with the texture pool, naming the package
                    // file only in package mode.
                    EVDAZOTexturePool.Inst.Add( (PFResource.m_IsPackage? "Item.tt.bytes" : null), "Texture/Item/Tool", goFX, 0 );

                    // A prefab without PFVendingMachineFX gets one added and is given every layer
                    // sprite found under it.
                    if( null == (m_vmFX = goFX.GetComponent<PFVendingMachineFX>()) )
                    {
                        EVDAZOLayerSprite[] arraySprite = goFX.GetComponentsInChildren<EVDAZOLayerSprite>();

                        m_vmFX = goFX.AddComponent<PFVendingMachineFX>();
                        m_vmFX.sprites= arraySprite;
                    }
                }
            }

            return m_vmFX;
        }
    }
	
    public bool showFX
    {
        get         { return m_IsShowFX;   }
        set
        {
            if( m_IsShowFX != value )
            {
                m_IsShowFX = value;

                // Turning the effect on goes through vmFX and builds it if needed; turning it off
                // uses only the field, so it never builds one.
                if( value )
                {
                    if( null != vmFX )
                        m_vmFX.gameObject.SetActive( true );
                }
                else
                    if( null != m_vmFX )
                        m_vmFX.gameObject.SetActive( false );
            }
        }
    }

    public S_VendingMachine data
    {
        get         { return m_pstVM;   }
    }
	#endregion



	#region Unity Frame Function			// 유니티 프레임 함수 목록
	
    public 	override void 		Start()
	{
	}
	
	void Update()
    {
        // Nothing runs while game data is invalid or the time manager is waiting.
        if( !PFData.IsValid() || PFTimeManager.Inst.isWait )
            return;

        // A machine that the manager does not know skips everything below.
        if( null != (m_pstVM = PFMgr.Inst.m_VM.Find( m_nIndex )) )
        {
			// The effect stays on only while the UI panel check passes; Update itself never turns
			// it back on.
			showFX = showFX && PFData.IsActiveUIPanel( true );
			
			// Reading dlgVMState here creates the dialog on the first frame. Because && binds
			// before ||, the dialog is bound to this machine when visiting a non-theme friend, or
			// whenever the record names a helper.
			if( dlgVMState.target != this.gameObject )
            {
                //남이면
                if( "0" != PFMgr.Inst.m_Friend.index && !PFMgr.Inst.m_Friend.IsThemeFriend(PFMgr.Inst.m_Friend.index) ||

                    //자판기 주인 정보를 갖고 있으면 그리도록
                    "0" != m_pstVM.strFriendIndex )
                {
					//정보설정
					dlgVMState.target 	  = this.gameObject;
					dlgVMState.friendIndex= m_pstVM.strFriendIndex;

					//출력
					dlgVMState.uiShow.show= true;
                }
			}
			//내거라면
			else if( "0" == PFMgr.Inst.m_Friend.index )
			{
	            // 상태창 숨길지 여부 조사
				bool IsShow = false;

				// At home the bound dialog is shown when the first material value is 0 or a helper
				// is recorded, and hidden otherwise; it is only toggled when its state differs.
				if( 0 == m_pstVM.vcMaterials[0].value ||

					"0" != m_pstVM.strFriendIndex )
				{
					IsShow = true;
				}

	            // 상대창 숨기거나 보여주기
	            if( IsShow != (bool)dlgVMState.uiShow )
	                dlgVMState.uiShow.show = IsShow;
			}
		}
	}

    //
    // 자판기
    //
    public override void OnClick()
    {
        // Clicks before the record is found do nothing.
        if( null ==	m_pstVM )
            return;

        //현재 방문 중이면
        if( "0" != PFMgr.Inst.m_Friend.index )
        {
            //테마(2017 발렌타인)의 눔은 퍼즐을 열지 않고 타일에서 바로 상호작용함
            if( !PFMgr.Inst.m_Friend.IsThemeFriend( PFMgr.Inst.m_Friend.index ) && "0" == m_pstVM.strFriendIndex )
            {
                //체력을 통해서 조사하도록
                if( 2 <= PFMgr.Inst.m_User.hp )
                {
					// Helping costs 2 HP and gives 20 money and 2 SP; VMRecovery then sends the
					// same 20 and 2 along with the updated totals.
					PFMgr.Inst.m_User.UpdateMoney( 20, image, null, PFData.Inst.cameraInterior );
					PFMgr.Inst.m_User.UpdateSP( 2, image, null, PFData.Inst.cameraInterior );
                    PFMgr.Inst.m_User.UpdateHP( -2, image, null, PFData.Inst.cameraInterior );

                    // Records this account as the helper on both the record and the dialog, so
                    // Update keeps the dialog bound and the owner's next click takes the clearing
                    // branch.
                    m_pstVM.strFriendIndex = PFMgr.Inst.m_Account.strIndex;
                    m_dlgVMState.friendIndex = PFMgr.Inst.m_Account.strIndex;
                    
                    //이웃 목록 갱신
                    PFWebSendFriend.VMRecovery( PFMgr.Inst.m_User.hp, PFMgr.Inst.m_Friend.index, m_pstVM.nItemIndex, E_HELP_TYPE.Help, PFMgr.Inst.m_User.sp, PFMgr.Inst.m_User.money, 20, 2 );

                    //스킬(퀘스트 ID)
                    PFMgr.Inst.m_Quest.Update( E_Log.HelpFriend, 0, 1 );
                    
					//request에서 갱신된 자판기 정보 표시
					dlgVMState.ShowProgress( null, 0, 0, false );
                }
                //체력이 부족한 경우
                else
                {
                    // Below 2 HP a popup of type 23 is shown instead, and nothing else changes.
                    PFUIDataMgr.dlgPopupSocialMsgOK.popType = 23;
                    PFUIDataMgr.dlgPopupSocialMsgOK.SetText(string.Empty);
                    PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;
                }
            }
        }
        // 난 내 자판기 갖고 있는 경우
        else
        {
			// Ignored during the edit-mode tutorial.
			if( PFMgr.Inst.m_Tutorial.play && PFMgr.Inst.m_Tutorial.type == E_TUTORIAL_TYPE.EditMode )
				return;

            //중간에 멈춰버린 경우 팝업 보여줌
            if( E_PATH_STATE.Success != m_pstVM.ePathState )
            {
                // A machine whose path state is not Success only shows a popup of type 70.
                PFUIDataMgr.dlgPopupSocialMsgOK.popType = 70;
                PFUIDataMgr.dlgPopupSocialMsgOK.SetText("");
                PFUIDataMgr.dlgPopupSocialMsgOK.uiShow.show = true;
            }
            else if( "0" != m_pstVM.strFriendIndex )
            {
                // 캐릭터 이미지 갱신
                m_dlgVMState.friendIndex = "0";
                // Clearing the helper on both the dialog and the record returns the dialog to the
                // at-home show/hide rule in Update.
                m_pstVM.strFriendIndex = "0";

				// 도우미 상주형은 눌렀을시 비우기 프로세스
				if( m_pstVM.eHelpType == E_HELP_TYPE.Help )
				{
					// Random.Range with ints excludes the upper bound, so 10 to 19 units of the
					// first listed material are added. The progress dialog then chains into
					// OnProgressHelp with that material and count.
					int nCount = Random.Range( 10, 20 );

					dlgVMState.ShowProgress( OnProgressHelp, m_pstVM.stVMXml.nMtrlList[0], nCount, false );
					PFMgr.Inst.m_VM.AddMaterial( index, m_pstVM.stVMXml.nMtrlList[0], nCount, true );
				}
				
				// The reset is sent for every helper type, after AddMaterial, with whatever
				// vcMaterials[0] holds at that point.
				PFWebSendFriend.VMRecoveryReset( m_pstVM.nItemIndex, m_pstVM.vcMaterials[0].value );
            }
            else
            {
                // 자판기 팝업 오픈
                PFDlgVendingMachine dlgUI = PFUIDataMgr.FindDlgVendingMachine( m_dwID );
				if( null != dlgUI )
                {
                    // The dialog is looked up by object id, and CheckVM runs before the dialog
                    // receives its index and is shown.
                    PFMgr.Inst.m_VM.CheckVM( m_nIndex, m_dwID );

					dlgUI.index = m_nIndex;
                    dlgUI.ShowWindow( true );
                }
            }
        }
    }

	public override void OnPress()
	{
		// Press feedback is only forwarded to a dialog that already exists with its collider
		// enabled, so this never creates the dialog.
		if( null != m_dlgVMState && m_dlgVMState.m_collider.enabled )
			m_dlgVMState.uiClickScale.OnScalePress( m_dlgVMState.gameObject );
	}

	public override void OnUnPress()
	{
		if( null != m_dlgVMState && m_dlgVMState.m_collider.enabled )
			m_dlgVMState.uiClickScale.OnScaleUnPress( m_dlgVMState.gameObject );
	}
	
	void OnDestroy()
    {
        if( null != m_dlgVMState )
        {
			// Destroys the dialog that dlgVMState created for this machine, together with the
			// machine.
			Destroy( m_dlgVMState.gameObject );
			m_dlgVMState = null;
        }
    }
	
	#endregion
	
	
	#region Protocol

	public void OnProgressHelp( PFDlgCommonProgress dlgCommonProgress )
	{
		Rect rect = this.image.rect;
		
		// Creates one drop icon for each unit of value2, the count given to ShowProgress. Each
		// icon starts at the dialog's icon and falls to the bottom of the machine image (dstHeight
		// = icon y - image rect yMin), one depth above the dialog.
		for( int i = 0; i < dlgCommonProgress.value2; i++ )
		{
			PFDlgDropIcon		dlgIcons = PFUIDataMgr.GetDlgDropIcon();
			dlgIcons.waitTime		= 1.0f;
			dlgIcons.mainCamera		= PFData.Inst.cameraInterior;
			dlgIcons.icon			= m_pstVM.stVMXml.nMtrlList[0].ToString();
			Vector3 vPos = m_dlgVMState.uiImageIcon.cachedTransform.position;
			dlgIcons.dstHeight		= vPos.y - rect.yMin;
			dlgIcons.initPosRandom	= vPos;
			dlgIcons.goUIIn			= null;
			dlgIcons.depth			= m_dlgVMState.uiBase.depth + 1;
		}
		
		// Chains a second progress run with the same values, which ends in OnProgressHelpPoint.
		dlgVMState.ShowProgress( OnProgressHelpPoint, dlgCommonProgress.value1, dlgCommonProgress.value2, true );
	}
	
	public void OnProgressHelpPoint( PFDlgCommonProgress dlgCommonProgress )
	{
		// Shows the collected item from the two progress values, converted to ints and anchored on
		// the machine image.
		PFMgr.Inst.m_User.ShowPointStateItem( (int)dlgCommonProgress.value1, (int)dlgCommonProgress.value2, true, PFUIDataMgr.E_DLGPOINT.Item, ( null == image.gameObject ? null : image.gameObject ), PFData.Inst.cameraInterior );
	}

    #endregion
}

#endregion PFObject
