/*
 * Loads a friend's restaurant, then switches to SceneInterior. Start refreshes the helper list and
 * hands over to DoLoading. DoLoading pauses texture-pool updates, creates a PFLoadingVisit object,
 * sends one request per data kind for m_Friend.index and waits until that object is gone. It then
 * tracks and processes the receive queue while advancing the progress bar, finishes delivery, NPC
 * and path setup, and resumes texture loading, waiting for it to finish before the scene changes.
 */
using UnityEngine;
using System.Collections;

public class PFSceneVisitLoading : MonoBehaviour
{
	public Camera	cam;

	private PFLoadingVisit m_LoadingVisit = null;


	// Use this for initialization
	void Awake()
	{
		cam.orthographicSize						= EVDAZOMath.GetScreenCamera(PFConfig.m_fSrcCameraWidth);
		PFUIDataMgr.dlgLoading.gameObject.SetActive(true);
	}


	IEnumerator Start()
	{
		// 파밍용 도우미 명단 업데이트
		PFMgr.Inst.m_Friend.UpdateHelpFriend
		(
			PFMgr.Inst.m_Account.strIndex, 
			PFMgr.Inst.m_Account.strNickName, 
			PFMgr.Inst.m_User.expTotal, 
			PFMgr.Inst.m_FoodMastery.totalsizeup 
		);

		PFUIDataMgr.dlgVisitBG.gameObject.SetActive(true);

		PFUIDataMgr.dlgLoading.uiProgressBar.pos = 0.0f;

		// Unity runs the enumerator returned from Start as a coroutine, so DoLoading drives the
		// rest of the scene.
		return DoLoading();
	}

	void OnDestroy()
	{
		PFUIDataMgr.dlgVisitBG						= null;
	}

	IEnumerator DoLoading()
	{
		// 비동기를 꺼두어야, Loading Screen, Loading Process가 원활하게 나온다.
		EVDAZOTexturePool.Inst.update = false;

		// Loading정보를 출력하기 위한 Object
		GameObject goLoading = new GameObject( "[LoadingVisit]" );
		m_LoadingVisit = goLoading.AddComponent<PFLoadingVisit>();
		yield return null;


		//////////////////////////////////////////////////////////////////////////
		// 접속을 받을 필요가 있는 정보는 모두 접속을 받는다
		PFWebMgr.Inst.m_recvQueue.reqCount = 0;

		PFWebSendFriend.Interior( PFMgr.Inst.m_Friend.index );
		PFWebSendFriend.CompleteQuest( PFMgr.Inst.m_Friend.index );
		PFWebSendFriend.NPC( PFMgr.Inst.m_Friend.index );
		PFWebSendFriend.InstantFoodTool( PFMgr.Inst.m_Friend.index );
		PFWebSendFriend.SocialMarketInfo( PFMgr.Inst.m_Friend.index );
		PFWebSendFriend.Plant( PFMgr.Inst.m_Friend.index );
		PFWebSendFriend.FoodTable( PFMgr.Inst.m_Friend.index );
		PFWebSendFriend.MainFoodTool( PFMgr.Inst.m_Friend.index );
		PFWebSendFriend.VendingMachine( PFMgr.Inst.m_Friend.index );
		PFWebSendFriend.SaladBar( PFMgr.Inst.m_Friend.index );

		yield return null;

		// 작업량 체크
		int	nReqCount = PFWebMgr.Inst.m_recvQueue.reqCount;

		// Loading이 끝날 때까지 대기
		while (null != m_LoadingVisit)
		{
			// Unity's null comparison becomes true once the PFLoadingVisit component is destroyed,
			// which ends this wait.
			yield return null;
		}

		// 데이터 받아오기 (Thread)
		float fStep = 0.4f / nReqCount;
		// Arriving responses move the bar from 0.4 toward 0.8. For example, with 10 requests fStep
		// is 0.04, and 5 received gives 0.6.
		while (nReqCount > PFWebMgr.Inst.m_recvQueue.count)
		{
			PFUIDataMgr.dlgLoading.uiProgressBar.posAni = 0.4f + fStep * (PFWebMgr.Inst.m_recvQueue.count);
			yield return null;
		}

		fStep = 0.1f / nReqCount;
		// OnProcess runs once per frame until the queue is empty, moving the bar from 0.8 toward
		// 0.9. For example, 10 requests with 4 left gives 0.8 + 0.01 × 6 = 0.86.
		while (0 < PFWebMgr.Inst.m_recvQueue.count)
		{
			PFUIDataMgr.dlgLoading.uiProgressBar.posAni = 0.8f + fStep * (nReqCount - PFWebMgr.Inst.m_recvQueue.count);
			PFWebMgr.Inst.m_recvQueue.OnProcess();
			yield return null;
		}

		PFMgr.Inst.m_Delivery.Load();
		PFMgr.Inst.m_NPC.LoadComplete();
		yield return null;

		PFMgr.Inst.m_Interior.GeneratePath();
		yield return null;



		//////////////////////////////////////////////////////////////////////////
		// Async ON
		EVDAZOTexturePool.Inst.update = true;

		while (false == EVDAZOTexturePool.Inst.IsComplete())
		{
			yield return null;
		}
		yield return null;

		// The bar is set to 1.0 only after the texture pool reports completion.
		PFUIDataMgr.dlgLoading.uiProgressBar.posAni = 1.0f;

		yield return null;

		PFChangeScene.Run("SceneInterior", false);
		yield return null;
	}
}
