// Stands in for Prime31's Google In-App Billing plugin for Android (GoogleIAB, GoogleIABManager,
// GooglePurchase, GoogleSkuInfo; global namespace, the events GoogleIABEventListener handles).
// Billing is there but nobody pays: a purchase ends in purchaseFailedEvent. Only a test may make
// the next purchases succeed (s_testPays, visible to Game.Tests alone); a paid purchase is owned
// until consumed. The events are raised at once, inside the call.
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
	internal static bool s_testPays = false;

	static bool s_IsLogging = false;
	static int s_nOrder = 0;
	static readonly List<GooglePurchase> s_listOwned = new List<GooglePurchase>();

	public static void enableLogging(bool shouldEnable)
	{
		s_IsLogging = shouldEnable;
	}

	// Purchases here carry no signature to check.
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
		GoogleIABManager.queryInventorySucceeded(new List<GooglePurchase>(s_listOwned), new List<GoogleSkuInfo>());
	}

	public static void purchaseProduct(string sku)
	{
		Log("purchaseProduct " + sku);
		if (!s_testPays)
		{
			GoogleIABManager.purchaseFailed("User canceled: " + sku + " was not paid");
			return;
		}

		GooglePurchase purchase = new GooglePurchase();
		purchase.orderId = "test." + (++s_nOrder);
		purchase.productId = sku;
		purchase.signature = string.Empty;
		purchase.originalJson = "{\"orderId\":\"" + purchase.orderId + "\",\"productId\":\"" + sku + "\"}";
		s_listOwned.Add(purchase);
		GoogleIABManager.purchaseSucceeded(purchase);
	}

	public static void consumeProduct(string sku)
	{
		Log("consumeProduct " + sku);
		GooglePurchase purchase = s_listOwned.Find(p => p.productId == sku);
		if (null == purchase)
		{
			GoogleIABManager.consumePurchaseFailed(sku + " is not owned");
			return;
		}

		s_listOwned.Remove(purchase);
		GoogleIABManager.consumePurchaseSucceeded(purchase);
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

	internal static void billingSupported()
	{
		if (null != billingSupportedEvent)
			billingSupportedEvent();
	}

	internal static void queryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		if (null != queryInventorySucceededEvent)
			queryInventorySucceededEvent(purchases, skus);
	}

	internal static void purchaseSucceeded(GooglePurchase purchase)
	{
		if (null != purchaseSucceededEvent)
			purchaseSucceededEvent(purchase);
	}

	internal static void purchaseFailed(string error)
	{
		if (null != purchaseFailedEvent)
			purchaseFailedEvent(error);
	}

	internal static void consumePurchaseSucceeded(GooglePurchase purchase)
	{
		if (null != consumePurchaseSucceededEvent)
			consumePurchaseSucceededEvent(purchase);
	}

	internal static void consumePurchaseFailed(string error)
	{
		if (null != consumePurchaseFailedEvent)
			consumePurchaseFailedEvent(error);
	}
}
