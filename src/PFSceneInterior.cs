/*
 * Runs the restaurant scene. On start it adds passers-by, seats random guests when m_Friend.index
 * is not "0", and shows any pending notice, the prologue or the mailbox. Update drops finished
 * progress dialogs and checks every 90 scaled seconds whether to add a running passer-by.
 * ChangeView switches between the interior and functionality cameras, swaps input objects, toggles
 * map panels through EnablePanel and shifts the camera by 190 units; m_IsInterior and
 * m_vSrcCameraPos keep the view state between calls. On resume after a pause, OnPauseTime is
 * registered with PFTimeManager and catches the game managers up on the time that passed.
 */
using UnityEngine;
using System.Collections.Generic;

public class PFSceneInterior : MonoBehaviour
{
	/// <summary>
	/// Holds dialogs added through AddProgressBar, with no duplicates. Update removes any whose
	/// GameObject has gone inactive, and IsProgressBar searches this list.
	/// </summary>
	List<PFDlgCommonProgress> m_listCommonProgress = new List<PFDlgCommonProgress>();

	/// <summary>
	/// Set when the app pauses. While it is still DateTime.MinValue, OnPauseTime treats the elapsed
	/// time as zero.
	/// </summary>
	System.DateTime	m_dateTime;

	/// <summary>
	/// Saves the interior camera position when the view leaves for the functionality view, so it
	/// can be restored on the way back.
	/// </summary>
	Vector3 m_vSrcCameraPos;
	/// <summary>
	/// Counts scaled seconds since the last running-passer-by check. It is reset to zero at 90, so
	/// any overshoot past 90 is dropped.
	/// </summary>
	float m_fTime;

	/// <summary>
	/// Starts true, so a first ChangeView(true, ...) skips the camera offset step.
	/// </summary>
	bool m_IsInterior = true;
	bool m_IsDlgWaitActive = false;

	// Use this for initialization
	void Start()
	{
		if (E_LOGIN.Normal == PFConfig.m_eLogin)
		{
			GoogleIABEventListener.Inst.Init();
		}

		ChinaSDKManager.Inst.EnterGame();

		// NPC Setting;
		PFObjectNPCPeople.m_nTradeCount = Random.Range(0, 100);
		// People

		for (int i = 0; i < 10; ++i)
		{
			// Ten ordinary passers-by are always added, whatever else the scene holds.
			PFMgr.Inst.m_NPC.AddPeople(true, PFObjectNPCPeople.E_PEOPLE.People);
		}

		// Guest
		if ("0" != PFMgr.Inst.m_Friend.index)
		{
			// Guests are seated only when m_Friend.index is not "0".
			foreach (S_Table table in PFMgr.Inst.m_Interior.listTable)
			{
				// Random.Range(0, 100) with ints returns 0 to 99. Each table therefore gets a
				// guest with 50 in 100 odds, and that guest eats with 70 in 100 odds. Overall
				// about 35% of tables show an eating guest and 15% a seated one.
				if (50 > Random.Range(0, 100))
				{
					PFObjectNPCGuest.E_STATE	eState = PFObjectNPCGuest.E_STATE.Total;
					int	nFoodItemIndex = 0;

					if (70 > Random.Range(0, 100))
					{
						eState = PFObjectNPCGuest.E_STATE.Eat;
						// The dish comes from the visited friend's grade and mastery, not from the
						// player's.
						nFoodItemIndex = PFMgr.Inst.m_FoodMastery.GetSelMakeFoodRandom(PFMgr.Inst.m_Friend.visitData.nGrade, PFMgr.Inst.m_Friend.visitData.nMastery, false);
					}
					else
					{
						eState = PFObjectNPCGuest.E_STATE.Sit;
						// -1 marks a seated guest with no food.
						nFoodItemIndex = -1;
					}

					PFMgr.Inst.m_NPC.AddGuest(table.nItemIndex, table.arrayChair, eState, nFoodItemIndex);
				}
			}
		}


		// Notice
		if (!string.IsNullOrEmpty(PFMgr.Inst.m_Account.strNotice))
		{
			PFUIDataMgr.dlgPopupNotice.uiMessage.functionName		= "OnClickOk";
			PFUIDataMgr.dlgPopupNotice.uiLabelText.text				= PFMgr.Inst.m_Account.strNotice;
			PFUIDataMgr.dlgPopupNotice.uiDragable.updateBound		= true;
			PFUIDataMgr.dlgPopupNotice.uiShow.show					= true;

			// Cleared so the same notice is not shown again.
			PFMgr.Inst.m_Account.strNotice = null;
		}

		// Prologue
		if (PFMgr.Inst.m_Account.IsCreateChar)
		{
			// The prologue takes precedence over the mailbox. Its flag is cleared so it is not
			// shown on the next load.
			PFMgr.Inst.m_Account.IsCreateChar = false;
			PFUIDataMgr.dlgPrologue.gameObject.SetActive(true);
		}
		// Mail
		else if (0 < PFMgr.Inst.m_Mail.hashItem.Count)
		{
			// Opens the mail dialog when at least one mail item is waiting.
			PFUIDataMgr.dlgMainUI.OnClickMail(null);
		}
	}

	void Update()
	{
		if (0 < m_listCommonProgress.Count)
		{
			// Walks backwards so RemoveAt does not shift entries that are still to be checked.
			for (int i = m_listCommonProgress.Count - 1; 0 <= i; --i)
			{
				if (!m_listCommonProgress[i].gameObject.activeSelf)
				{
					m_listCommonProgress.RemoveAt(i);
				}
			}
		}

		{

			// Scaled by the game's time-scale option, so a faster game reaches 90 sooner in real
			// time.
			m_fTime += Time.deltaTime * PFMgrOption.timeScale;

			if (m_fTime >= 90.0f)
			{
				// A running passer-by is added only when a PizzaChef worker exists and the shared
				// random value is below 50.
				if (
					PFMgr.Inst.m_NPC.FindWorker(E_NPC.PizzaChef) != null && PFMgr.Inst.m_Random.m_randomRunNPC.value < 50.0f)
				{
					PFMgr.Inst.m_NPC.AddPeople(false, PFObjectNPCPeople.E_PEOPLE.RunPeople);
				}

				m_fTime = 0.0f;
			}
		}
	}

	void OnLevelWasLoaded(int nLevel)
	{
		PFUIDataMgr.dlgLoading.gameObject.SetActive(false);

		// After a level load the view is forced back to the interior. Because m_IsInterior is set
		// true first, ChangeView only switches cameras, inputs and panels and skips the 190-unit
		// shift.
		m_IsInterior = true;
		PFUIDataMgr.dlgMainUI.interiorView = m_IsInterior;

		ChangeView(true, true);
	}

	void OnApplicationPause( bool IsPause ) {
		if( false == PFWebMgr.IsValid() )	return;

		// Handled only when m_Friend.index is "0" and no payment is under way.
		if( "0" == PFMgr.Inst.m_Friend.index ) {
			if( false == ChinaSDKManager.Inst.isPay ) {
				if( IsPause ) {
					m_dateTime = PFTimeManager.Inst.dateTimeNow;
				}
				else {
					// Remembers whether the wait dialog was already open, so OnPauseTime can leave
					// it open.
					m_IsDlgWaitActive = PFUIDataMgr.dlgWaitState.gameObject.activeSelf;

					if( true == PFWebMgr.Inst.enabled ) {
						PFUIDataMgr.dlgWaitState.gameObject.SetActive( true );

						// The wait dialog and the callback are set up only while PFWebMgr is
						// enabled.
						PFTimeManager.Inst.SetCallback( OnPauseTime );
					}
				}
			}
		}

	}

	// 화면 갱신
	public void EnablePanel( bool IsInterior, bool IsEnable )
	{
		// Panel ids 0 to 9 belong to the interior and 10 to 18 to the functionality view; both
		// ranges are inclusive. Ids with no panel are skipped.
		EVDAZOLayerPanel	panel = null;

		int	nBegin = 0;
		int	nEnd = 0;

		if( true == IsInterior)
		{
			nBegin = 0;
			nEnd = 9;
		}
		else
		{
			nBegin = 10;
			nEnd = 18;
		}

		for (int i = nBegin; i <= nEnd; ++i)
		{
			panel = EVDAZOMap.Inst.FindPanel((EVDAZOMap.E_PANEL)i);

			if (null != panel)
			{
				panel.enabled = IsEnable;
			}
		}
	}


	// 카메라 변경 (3D)
	public void ChangeView( bool IsInterior, bool IsInit )
	{
		// cam2D and cam are the target view's Camera and EVDAZOCamera. cam2 is the other view's
		// EVDAZOCamera, and it gets SetMove before the switch.
		Camera cam2D = IsInterior ? PFData.Inst.cameraInterior : PFData.Inst.cameraFunctionality;
		EVDAZOCamera cam = IsInterior ? PFData.Inst.camera2DInterior : PFData.Inst.camera2DFunctionality;
		EVDAZOCamera cam2 = IsInterior ? PFData.Inst.camera2DFunctionality : PFData.Inst.camera2DInterior;

		if (null != cam2)
		{
			cam2.SetMove();
		}

		EVDAZOCamera.current = cam2D;

		// Input objects are swapped only while edit-mode input is inactive.
		if (!PFData.Inst.inputEditMode.gameObject.activeSelf)
		{
			PFData.Inst.inputFunctionality.gameObject.SetActive(!IsInterior);
			PFData.Inst.inputPlayMode.gameObject.SetActive(IsInterior);
		}

		// Interior panels are enabled exactly when IsInterior is true, and functionality panels
		// exactly when it is false.
		EnablePanel(true, IsInterior);
		EnablePanel(false, !IsInterior);

		if (null != PFMgr.Inst.m_NPC.objectAdmin)
		{
			PFMgr.Inst.m_NPC.objectAdmin.gameObject.SetActive(!IsInterior);
		}


		// The camera offset applies only when the view actually changes.
		if (m_IsInterior != IsInterior)
		{
			if( true == IsInterior) {
				// On return to the interior, the camera is placed 190 above the saved y and then
				// moved by the saved y minus that new y, which is always -190. For example, a
				// saved y of 50 puts the camera at 240 and makes vMove.y -190.
				Vector3	vTemp = cam2D.transform.position;
				vTemp.x = m_vSrcCameraPos.x;
				vTemp.y = m_vSrcCameraPos.y + 190;
				vTemp.z = cam2D.transform.position.z;
				cam2D.transform.position = vTemp;

				Vector2	vMove = Vector2.zero;
				vMove.x = 0;
				vMove.y = m_vSrcCameraPos.y - PFData.Inst.cameraInterior.transform.position.y;

				cam.ResetMoving();
				cam.Move(vMove);
			}
			else {
				// On leaving the interior, its camera position is saved, the functionality camera
				// is lowered by 190, and its EVDAZOCamera is moved by +190.
				m_vSrcCameraPos = PFData.Inst.cameraInterior.transform.position;

				Vector3	temp = cam2D.transform.position;
				temp.y -= 190;
				cam2D.transform.position = temp;

				Vector2	vMove = new Vector2(0, 190);

				cam.ResetMoving();
				cam.Move(vMove);
			}

			m_IsInterior = IsInterior;

			// During the tutorial the functionality camera is set to a fixed position and its
			// default zoom.
			if ( PFMgr.Inst.m_Tutorial.play) // 튜토리얼중에 화면이동
			{
				PFData.Inst.camera2DFunctionality.SetMove(new Vector3(-311, -82, PFData.Inst.camera2DFunctionality.transform.position.z));
				PFData.Inst.camera2DFunctionality.SetZoom(PFData.Inst.camera2DFunctionality.m_fDefault);
			}
		}
	}

	public void AddProgressBar( PFDlgCommonProgress dlgCommonProgress ) {
		// A dialog already in the list is not added twice.
		if( false == m_listCommonProgress.Contains( dlgCommonProgress ) )	m_listCommonProgress.Add( dlgCommonProgress );
	}

	public bool IsProgressBar( GameObject go )
	{
		// Returns true only when go has an EVDAZOLayerImage that is the target of a registered
		// progress dialog. A null go or a missing image gives false.
		if( null == go )	return false;

		EVDAZOLayerImage image = go.GetComponent<EVDAZOLayerImage>();
		if( null == image )	return false;

		foreach( PFDlgCommonProgress dlgCommonProgress in m_listCommonProgress ) {
			if( image == dlgCommonProgress.target ) {
				return true;
			}
		}

		return false;
	}

	public void OnPauseTime() {
		System.TimeSpan t = ( System.DateTime.MinValue == m_dateTime ) ? System.TimeSpan.Zero : PFTimeManager.Inst.dateTimeNow.Subtract( m_dateTime );

		// 현재 결재중인 상태라면 결재창 닫히면 갱신
		if( false == ChinaSDKManager.Inst.isReqPay && 5.0 <= t.TotalMinutes ) {
			// The catch-up runs only when no payment request is pending and at least 5 minutes
			// have passed. VM gets elapsed seconds / 120 and DailyFood gets seconds / 90. For
			// example, 10 minutes is 600 s, which gives 5.0 and about 6.67.
			PFMgr.Inst.m_FoodTable.Login( t.TotalMinutes );
			PFMgr.Inst.m_VM.Login( t.TotalSeconds / 120.0, false );
			PFMgr.Inst.m_DailyFood.Login( t.TotalSeconds / 90.0, false );
			PFMgr.Inst.m_User.Login( t.TotalMinutes );
			PFMgr.Inst.m_ItemPeirod.Login( t.TotalMinutes, false );

			PFMgr.Inst.m_VM.dateTime = PFTimeManager.Inst.dateTimeNow;
			PFMgr.Inst.m_DailyFood.dateTime = PFTimeManager.Inst.dateTimeNow;
		}

		// The wait dialog is hidden only if it was not already open before OnApplicationPause
		// showed it.
		if( false == m_IsDlgWaitActive )	PFUIDataMgr.dlgWaitState.gameObject.SetActive( false );
	}


}
