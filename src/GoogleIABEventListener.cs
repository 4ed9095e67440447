using UnityEngine;
using System;
using System.Collections.Generic;

public class GoogleIABEventListener : MonoBehaviour
{
	#region Private Var
	private int		m_nCount = 0;
	private bool	m_IsInit = false;
	
	private string	m_strItemID = string.Empty;

	private E_ITEM_USE	m_eItemUse = E_ITEM_USE.None;
	#endregion
	#region Properties
	public static GoogleIABEventListener 	g_Instance = null;
	public static GoogleIABEventListener  Inst {
	    get{
	        if(null == g_Instance){
	            if(null == (g_Instance = FindObjectOfType(typeof(GoogleIABEventListener)) as GoogleIABEventListener)){
	                GameObject obj = new GameObject("[GoogleIABEventListener]");
	                g_Instance = obj.AddComponent(typeof(GoogleIABEventListener)) as GoogleIABEventListener;
	                g_Instance.enabled = false;
	            }
	        }
	        return g_Instance;
	    }
	}
	
	public static bool IsValid() {
		return (null != g_Instance);
	}
	
	public bool			isInit
	{
		get{ return m_IsInit; }
	}
	
	public E_ITEM_USE 	itemUse
	{
		get{ return m_eItemUse; }
	}
	#endregion
	#region MonoBehaviour
	void Awake()
	{
		DontDestroyOnLoad( this );
		GoogleIAB.enableLogging( false );
		GoogleIAB.setAutoVerifySignatures( true );
	}
	
	void Start ()
	{
	}
	
	void OnApplicationQuit()
	{
		// unbind from the service when our app closes
		GoogleIAB.unbindService();
	}
	#endregion
	#region Handler
	void OnEnable()
	{
		// Listen for all events relevant to in app billing
		// 구입 최초 서버에 있는지 질의
		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		
		// 구입 요청
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
		
		// 완료 보고
		GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
	}
	
	
	void OnDisable()
	{
		// Remove all event handlers
		GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
	}
	#endregion
	#region Public function
	// 아이템 구입
	public void Buy( int nItemID )
	{
		if(m_IsInit == true)		{
			return;
		}
		
		PFUIDataMgr.dlgWaitState.gameObject.SetActive(true);
		m_strItemID = PFXmlMgr.Inst.m_xmlConfig.m_strInAppID + "." + nItemID.ToString();
		_GoogleIABInit();
	}
	
	public void	Init()
	{
		m_IsInit = true;
		m_strItemID = string.Empty;
		m_nCount = 0;
		_GoogleIABInit();
	}
	#endregion
	#region private Function
	// 인 앱 초기화
	private void _GoogleIABInit()
	{
#if UNITY_ANDROID && ! UNITY_EDITOR
		string strBase64EncodedPublicKey = "YOUR_BASE64_ENCODED_PUBLIC_KEY";
	   
		GoogleIAB.init( strBase64EncodedPublicKey );
#endif
	}
	
	public bool OnWebPurchaseSucceededEvent( WWW www, double fLatency )
	{
		bool	bResult = false;
		PFXmlWebRecv stRecvXml = new PFXmlWebRecv();
		
		if( stRecvXml.LoadString(www.text, "GameInfo" ) == true )
		{
			if( false == string.IsNullOrEmpty( stRecvXml.strDateTime ) )
			{
				PFTimeManager.Inst.fLatency = fLatency;
				PFTimeManager.Inst.dateTimeNow = Convert.ToDateTime( stRecvXml.strDateTime );
			}
			
			GoogleIAB.consumeProduct( stRecvXml.values[2] );
			bResult = true;
		}
		else
		{
		}
		stRecvXml = null;

		return bResult;
	}
	#region Private Function
	// product를 조회했을 때 instock이면 바로 물건을 사고 이미 구입한 물건이 있으면 구입상태를 초기화
	private void billingSupportedEvent()
	{
		GoogleIAB.queryInventory( PFXmlMgr.Inst.m_xmlConfig.m_strInAppItemID );
	}

	private void billingNotSupportedEvent( string error )
	{
		Reset();
		
		EtceteraAndroid.showAlert(	PFXmlMgr.Inst.m_xmlText.GetText("TEXT_APP_NAME"), 
									error, 
									PFXmlMgr.Inst.m_xmlText.GetText("TEXT_OK") );
	}
	
	// 물건 조회에 성공
	private void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
	{
		if( m_IsInit == false )
		{
			GoogleIAB.purchaseProduct( m_strItemID );
		}
		else
		{
			if(purchases.Count == 0)
			{
				m_IsInit = false;
			}
			else
			{
				m_nCount = purchases.Count;
				foreach( GooglePurchase gp in purchases ){
					GoogleIAB.consumeProduct( gp.productId );
				}
			}
		}
	}

	// 물건 조회에 실패
	private void queryInventoryFailedEvent( string error )
	{
		Reset();
	}
	#endregion
	#region Private Function
	// get new item에는 이게 없네;
	private void purchaseCompleteAwaitingVerificationEvent( string purchaseData, string signature )
	{
	}

	// 물건을 구입 및 구입 전 재화 처리여부
	private void	purchaseSucceededEvent( GooglePurchase purchase )
	{
		// 고객의 재화 획득 체크
		PFWebSendAuth.InAppPurchase( PFXmlMgr.Inst.m_xmlConfig.m_strInAppPackageID, purchase.productId, purchase.orderId );
	}

	// 물건을 구입 실패
	private void	purchaseFailedEvent( string error )
	{
		Reset();
	}
	#endregion
	#region Private Function
	// 소모성 아이템 처리
	private void	consumePurchaseSucceededEvent( GooglePurchase purchase )
	{
		string[] strSplit = purchase.productId.Split('.');
		int nItemID = int.Parse( strSplit[3] );
		S_ItemXML stItemXml;
		S_ItemUseXml stItemUseXml;
		if( true == PFXmlMgr.Inst.m_xmlItem.GetItem( nItemID, out stItemXml ) &&
			true == PFXmlMgr.Inst.m_xmlItemUse.GetData( nItemID, out stItemUseXml ) )
		{
			int nBFCash = 0;
			int nBFMoney = 0;
			
			if( E_ITEM_USE.Cach == stItemXml.eItemUse )
			{
				nBFCash = stItemUseXml.nData1;
				PFMgr.Inst.m_User.UpdateCash( stItemUseXml.nData1 );
			}
			else
			{
				nBFMoney = stItemUseXml.nData1;
				PFMgr.Inst.m_User.UpdateMoney( stItemUseXml.nData1 );
			}
	
			// 클래스에 있는 변수를 이용해 재화 거래를 구별할 것
			// 클라이언트 재화 처리후 서버처리 전 상태, 재화를 더했기 때문에 한번 처리된 후 초기화해줘야 함
			if( m_IsInit == true )
			{
				m_nCount--;
				
				// 소모성 아이템 처리 완료시
				if( m_nCount == 0 )
				{
					m_IsInit = false;
				}
			}
					
			m_eItemUse = stItemXml.eItemUse;
			PFWebSendAuth.InAppConsumePurchase( PFXmlMgr.Inst.m_xmlConfig.m_strInAppPackageID, purchase.productId, 
												purchase.orderId, purchase.signature, purchase.originalJson, 
												PFMgr.Inst.m_User.cash, PFMgr.Inst.m_User.money, nBFMoney, nBFCash );
		}
	}

	// 소모 아이템 처리 실패
	private void	consumePurchaseFailedEvent( string error )
	{
		Reset();
	}
	#endregion
	#region Reset
	public void Reset()
	{
		PFUIDataMgr.dlgWaitState.gameObject.SetActive(false);
		
		m_strItemID = String.Empty;
	}
	#endregion
	#endregion
}
