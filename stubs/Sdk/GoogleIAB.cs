// Stands in for Prime31's Google In-App Billing plugin for Android (GoogleIAB, GoogleIABManager,
// GooglePurchase, GoogleSkuInfo; global namespace, the events GoogleIABEventListener handles).
// Billing is there but nobody pays: a purchase ends in purchaseFailedEvent, so nothing is owned
// and there is nothing to consume. The events are raised at once, inside the call.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchase
{
	public string orderId;
	public string productId;
	public string signature;
	public string originalJson;
}

public class GoogleSkuInfo
{
}

public static class GoogleIAB
{
	static bool s_IsLogging = false;

	public static void enableLogging(bool shouldEnable)
	{
		s_IsLogging = shouldEnable;
	}

	// Nothing is bought here, so there is no signature to check.
	public static void setAutoVerifySignatures(bool shouldVerify)
	{
	}

	public static void init(string publicKey)
	{
		Log("init");
		GoogleIABManager.billingSupported();
	}

	public static void unbindService()
	{
		Log("unbindService");
	}

	public static void queryInventory(string[] skus)
	{
		Log("queryInventory");
		GoogleIABManager.queryInventorySucceeded(new List<GooglePurchase>(), new List<GoogleSkuInfo>());
	}

	public static void purchaseProduct(string sku)
	{
		Log("purchaseProduct " + sku);
		GoogleIABManager.purchaseFailed("User canceled: " + sku + " was not paid");
	}

	public static void consumeProduct(string sku)
	{
		Log("consumeProduct " + sku);
		GoogleIABManager.consumePurchaseFailed(sku + " is not owned");
	}

	static void Log(string str)
	{
		if (s_IsLogging)
			Debug.Log("GoogleIAB." + str);
	}
}

public static class GoogleIABManager
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	internal static void billingSupported() { billingSupportedEvent?.Invoke(); }
	internal static void queryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) { queryInventorySucceededEvent?.Invoke(purchases, skus); }
	internal static void purchaseFailed(string error) { purchaseFailedEvent?.Invoke(error); }
	internal static void consumePurchaseFailed(string error) { consumePurchaseFailedEvent?.Invoke(error); }
}
