/*
 * Exposes a store interface whose product-list and purchase requests fail at once on this
 * platform, so the result properties are already final when a Begin call returns. Callers read
 * results by polling resultGetProductList, resultPurchase and resultError. The private handlers
 * set the state for each outcome: success, failure or cancellation. CanMakePayment always returns
 * false.
 */
using UnityEngine;
using System.Collections.Generic;

public class AppStoreKit : MonoBehaviour
{
	public enum Result
	{
		INITIALIZE=0,
		/// <summary>
		/// WAIT shares the value 0 with INITIALIZE, so the two names compare equal.
		/// </summary>
		WAIT = INITIALIZE,
		SUCCESS,
		ERROR,
		CANCEL,
	};
	
	public Result   resultPurchase  { get; private set; }
	public Result   resultGetProductList  { get; private set; }
	/// <summary>
	/// Shared by the product-list and purchase requests, so a later request of either kind
	/// overwrites the message.
	/// </summary>
	public string   resultError 	{ get; private set; }
	
	/**
	 * 購入結果
	 */
	public StoreKitTransaction purchaseTransaction;

	/**
	 * 取得した商品リスト
	 */
	public List<StoreKitProduct> productLists;

	void OnEnable()
	{
	}
	
	void OnDisable()
	{
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		resultPurchase = Result.INITIALIZE;
		resultGetProductList = Result.INITIALIZE;
		resultError = null;
		productLists = null;
	}
	

	/// <summary>
	/// 購入処理が有効な状態かを調べる
	/// </summary>
	/// <returns></returns>
	public bool CanMakePayment()
	{
		return false;
	}
	

	/// <summary>
	/// 商品リストをロードする
	/// </summary>
	public void BeginGetProductList (string[] productIdentifiers)
	{	
		resultError = null;
		resultGetProductList = Result.INITIALIZE;
		productLists = null;
		// Sets resultGetProductList to ERROR before returning, with the identifiers in the
		// message.
		productListRequestFailed("not support platform:" + productIdentifiers);
	}
	
	private void productListReceivedEvent (List<StoreKitProduct> productList)
	{
		// On success the list is published and resultError cleared; the failure handler below
		// nulls the list instead.
		productLists = productList;
		resultError = null;
		resultGetProductList = Result.SUCCESS;
	}

	private void productListRequestFailed (string error)
	{
		productLists = null;
		resultError = error;
		resultGetProductList = Result.ERROR;
	}

	/// <summary>
	/// 購入処理の開始
	/// </summary>
	/// <param name="productIdentifier"></param>
	public void BeginPurchase (string productIdentifier)
	{
		resultPurchase = Result.INITIALIZE;
		purchaseTransaction = null;
		// Ends as ERROR synchronously, and purchaseTransaction stays null.
		purchaseFailed("not support platform:" + productIdentifier);
	}
	
	
	/// <summary>
	/// Failure and cancellation both clear the transaction; they differ only in the Result they
	/// set.
	/// </summary>
	private void purchaseFailed (string error)
	{
		resultPurchase = Result.ERROR;
		resultError = error;
		purchaseTransaction = null;
	}
	
	
	private void purchaseCancelled (string error)
	{
		resultPurchase = Result.CANCEL;
		resultError = error;
		purchaseTransaction = null;
	}
	

	private void purchaseSuccessful (StoreKitTransaction transaction)
	{
		resultPurchase = Result.SUCCESS;
		resultError = null;
		purchaseTransaction = transaction;
	}
	
	private void productPurchaseAwaitingConfirmationEvent (StoreKitTransaction transaction)
	{
	}
	
	
	private void restoreTransactionsFailed (string error)
	{
	}
	
	
	private void restoreTransactionsFinished ()
	{
	}
	
	
	private void paymentQueueUpdatedDownloadsEvent (List<StoreKitDownload> downloads)
	{
    }
}
