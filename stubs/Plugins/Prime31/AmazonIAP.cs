// Stand-in for Prime31 Amazon In-App Purchasing: no store here, so every request answers
// at once through its failure event (the user id comes back empty); nothing is ever paid.
using System;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 67	// the success events are never raised

/// <summary>
/// Events fire inside the initiate call, before it returns, unlike Prime31's plugin, which answers
/// later from the native store; a handler added afterwards misses its answer.
/// </summary>
public static class AmazonIAP {
	public static void initiateGetUserIdRequest() {
		AmazonIAPManager.UserIdResponse(string.Empty);
	}

	public static void initiateItemDataRequest(string[] skus) {
		AmazonIAPManager.ItemDataRequestFailed();
	}

	public static void initiatePurchaseRequest(string sku) {
		AmazonIAPManager.PurchaseFailed("not supported");
	}
}

public class AmazonIAPManager : MonoBehaviour {
	public static event Action<bool> onSdkAvailableEvent;
	public static event Action<string> onGetUserIdResponseEvent;
	public static event Action itemDataRequestFailedEvent;
	public static event Action<List<string>, List<AmazonItem>> itemDataRequestFinishedEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<AmazonReceipt> purchaseSuccessfulEvent;
	public static event Action purchaseUpdatesRequestFailedEvent;
	public static event Action<List<string>, List<AmazonReceipt>> purchaseUpdatesRequestSuccessfulEvent;

	internal static void UserIdResponse(string userId) { onGetUserIdResponseEvent?.Invoke(userId); }
	internal static void ItemDataRequestFailed() { itemDataRequestFailedEvent?.Invoke(); }
	internal static void PurchaseFailed(string error) { purchaseFailedEvent?.Invoke(error); }
}

public class AmazonItem {
	public string sku;
	public string title;
	public string description;
	public string price;
}

public class AmazonReceipt {
	public string sku;
	public string token;
}
