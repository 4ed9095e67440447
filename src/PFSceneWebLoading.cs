/*
 * Loads the player's own data after login, then switches to SceneInterior. DoLoading pauses
 * texture-pool updates, creates a PFLoadingWeb object, closes any open login popup and waits for
 * that loader to reach LoadFoodImage. It then requests character info, waits for m_User.loaded,
 * and sends the remaining data requests plus the character image. Next it waits for the loader
 * object to be destroyed and processes the receive queue on the same 0.4 to 0.9 progress scale.
 * Finally it sets up quests, NPCs, paths and the tutorial, then resumes textures.
 */
using UnityEngine;
using System.Collections;

public class PFSceneWebLoading : MonoBehaviour
{
	public Camera	cam;

	PFLoadingWeb m_LoadingWeb = null;


	// Use this for initialization
	void Awake()
	{
		PFUIDataMgr.dlgPatchLoading					= null;

		cam.orthographicSize						= EVDAZOMath.GetScreenCamera(PFConfig.m_fSrcCameraWidth);
		PFUIDataMgr.dlgLoading.gameObject.SetActive( true );
	}

	IEnumerator Start()
	{
		PFUIDataMgr.dlgLoginBG.uiLabelVersion.gameObject.SetActive(false);

		if (PFUIDataMgr.dlgLoginBG.gameObject.activeSelf == false)
		{
			PFUIDataMgr.dlgLoginBG.gameObject.SetActive(true);
		}

		PFUIDataMgr.dlgLoading.uiProgressBar.pos = 0.0f;

		return DoLoading();
	}

	void OnDestroy()
	{
		PFUIDataMgr.dlgLoginBG						= null;
	}

	void OnApplicationPause(bool IsPause) {
		// On resume, any time callback still registered, such as OnPauseTime from the interior
		// scene, is cleared.
		if( false == IsPause ) {
			PFTimeManager.Inst.SetCallback( null );
		}
	}

	IEnumerator DoLoading()
	{
		EVDAZOTexturePool.Inst.update = false;

		yield return new WaitForSeconds( 0.3f );
		
		// Loading정보를 출력하기 위한 Object
		GameObject goLoading = new GameObject( "[LoadingWeb]" );
		m_LoadingWeb = goLoading.AddComponent<PFLoadingWeb>();
		yield return null;
		

		// Popup을 사용하고 있었다면 닫는다.
		if( null != PFUIDataMgr.dlgLoginBG.uiPopup && true == PFUIDataMgr.dlgLoginBG.uiPopup.show ) {
			PFUIDataMgr.dlgLoginBG.uiPopup.gameObject.SetActive( true );
			PFUIDataMgr.dlgLoginBG.uiPopup.show	= false;
		}

		yield return null;

		// 상태값이 SelectChar가 될 때까지 대기. 
		while( (int)PFLoadingWeb.E_STATE.LoadFoodImage > (int)m_LoadingWeb.m_eState ) {
			// Loops while the loader's state comes before LoadFoodImage, comparing the enum values
			// as ints.
			yield return null;
		}

		// 시간 콜백을 받지 않도록
		PFTimeManager.Inst.SetCallback( null );

		// ID에 복수 캐릭터가 있을 수 있으므로 유저 정보 수령 후 추가적인 정보 수령
		PFWebSendLogin.CharInfo();

		// 유저 정보를 수령 할 때까지 대기
		while( false == PFMgr.Inst.m_User.loaded ) {
			// The data requests below go out only after m_User.loaded turns true.
			yield return null;
		}

		// 여러 종류의 TB 자료 수령
		PFWebMgr.Inst.m_recvQueue.reqCount = 0;

		// reqCount was reset just above, so it counts only the requests sent from here on.
		PFWebSendLogin.EventList();
		PFWebSendLogin.Interior();
		PFWebSendLogin.InteriorInventory();
		PFWebSendLogin.ThemeFriendInfo();
		PFWebSendLogin.CompleteQuest();
		PFWebSendLogin.FoodMasteryInfo();
		PFWebSendLogin.FoodInventory();
		PFWebSendLogin.NPC();
		PFWebSendLogin.AcceptQuest();
		PFWebSendLogin.DailyQuestInfo();
		PFWebSendLogin.AchievementInfo();
		PFWebSendLogin.FoodStore();
		PFWebSendLogin.InstantFoodTool();
		PFWebSendLogin.SocialMarketInfo();
		PFWebSendLogin.Plant();
		PFWebSendLogin.FoodTable();
		PFWebSendLogin.ItemPeriodInfo();
		PFWebSendLogin.MainFoodTool();
		PFWebSendLogin.MainFoodToolUpgrade();
		PFWebSendLogin.VendingMachine();
		PFWebSendLogin.SaladBar();
		PFWebSendLogin.MailInfo();
		PFWebSendLogin.PeriodInteriorInfo();
		PFWebSendLogin.InAppList();

		// 캐릭터 이미지 수령
		PFWebSendChar.GetImage( PFMgr.Inst.m_Account.strIndex );
		yield return null;

		// 작업량 체크
		int	nReqCount = PFWebMgr.Inst.m_recvQueue.reqCount;

		// Loading이 끝날 때까지 대기
		while( null != m_LoadingWeb ) {
			yield return null;
		}

		// 여러 종류의 TB 자료 수령
		float fStep = 0.4f / nReqCount;
		// Arrivals move the bar from 0.4 toward 0.8; with 20 requests, each one adds 0.02.
		while( nReqCount > PFWebMgr.Inst.m_recvQueue.count ) {
			PFUIDataMgr.dlgLoading.uiProgressBar.posAni = 0.4f + fStep * PFWebMgr.Inst.m_recvQueue.count;
			yield return null;
		}

		fStep = 0.1f / nReqCount;
		// Processing moves the bar from 0.8 toward 0.9 as the queue empties.
		while( 0 < PFWebMgr.Inst.m_recvQueue.count ) {
			PFUIDataMgr.dlgLoading.uiProgressBar.posAni = 0.8f + fStep * (nReqCount - PFWebMgr.Inst.m_recvQueue.count);
			PFWebMgr.Inst.m_recvQueue.OnProcess();
			yield return null;
		}

		PFMgr.Inst.m_Delivery.Load();
		PFMgr.Inst.m_NPC.LoadComplete();
		yield return null;

		// Accepted quests are resolved after the queue is fully processed and before paths are
		// generated.
		PFMgr.Inst.m_Quest.LoadCompleteAccept();
		PFMgr.Inst.m_Interior.GeneratePath();
		yield return null;

		PFMgr.Inst.m_Tutorial.Load();

		EVDAZOTexturePool.Inst.update = true;

		while( false == EVDAZOTexturePool.Inst.IsComplete() ) {
			yield return null;
		}

		// Reached only after the texture pool reports completion.
		PFUIDataMgr.dlgLoading.uiProgressBar.posAni = 1.0f;

		yield return null;

		PFChangeScene.Run("SceneInterior", false);
		yield return null;
	}
}
