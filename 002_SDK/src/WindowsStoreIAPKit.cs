/*
 * Wraps WSAInAppBilling for buying and consuming in-app products. Initialize creates the billing
 * object, and its callback fills productLists and canpayment. Each Begin or Query method resets a
 * Result field to INITIALIZE, then a billing callback sets SUCCESS, ERROR or CANCEL together with
 * resultError, so callers poll the field. Purchase and consume share resultPurchase; the
 * unfulfilled-list queries use resultGetProductList and purchaseLists. Initialize must come first,
 * since the other methods call through wsaiap, which is null until then.
 */
using UnityEngine; 
using System.Collections.Generic; 
using System; 
using AldeRex; 

/// Windows Phoneストアアイテム検索・購入プラグイン 
/// 
/// [使用方法] 
/// シーンにプレハブを配置して初期化。 
/// Initialize 
/// 未消費のプロダクトリストチェック QueryPurchasedList (BeginGetProductList) 
/// 

public class WindowsStoreIAPKit : MonoBehaviour { 
	
	public enum Result { 
		INITIALIZE, 
		/// <summary>
		/// WAIT has the same value as INITIALIZE, so either name tests for a pending result.
		/// </summary>
		WAIT = INITIALIZE,
		SUCCESS, 
		ERROR, 
		CANCEL, 
	} 
	
	public Result 		resultPurchase { get; private set; }			// サーバーレスポンス購入結果.
	public string 		resultError{ get; private set;}					// サーバーレスポンスエラー値.
	public Result		resultGetProductList { get; private set;}		// サーバーレスポンスプロダクトリスト取得結果.
	public WSAInAppBilling.MarketFulfillmentResult purchaseTransaction = null;			// 購入結果.
	/// <summary>
	/// Set by both purchase success and purchase failure. BeginPurchase does not reset it, so after
	/// a cancel it still holds the previous transaction's id.
	/// </summary>
	public Guid purchaseTransactionId = Guid.Empty;						// 購入トランザクションID.
	public List<WSAInAppBilling.UnfulfilledConsumableInfo>		purchaseLists { get; private set; }			// 未消化リスト.
	public List<WSAInAppBilling.MarketProductListing> productLists = null;				// プロダクトリスト.
	private bool canpayment = false;						// アプリが購入可能か.
	private WSAInAppBilling wsaiap = null;					// WSAInAppBilling.
	
	public bool isInitialize { get; private set; }		// 初期化済み.
	
	void Awake () { 
		DontDestroyOnLoad(this.gameObject); 
		resultPurchase = Result.INITIALIZE; 
		resultGetProductList = Result.INITIALIZE; 
		resultError = null; 
		productLists = null; 
		wsaiap = null; 
		isInitialize = false; 
		canpayment = false; 
	} 
	
	public bool CanMakePayment() { 
		return canpayment; 
	} 
	public void Initialize () { 
		isInitialize = false; 
		wsaiap = new WSAInAppBilling(); 
		wsaiap.Initialize(false, false, initializedone); 
	} 
	private void initializedone(bool isSuccess, string message, WSAInAppBilling.MarketListingInformation information) { 
		// isInitialize becomes true whether or not setup succeeded; CanMakePayment tells the two
		// cases apart.
		isInitialize = true; 
		if (isSuccess == false) { 
			canpayment = false; 
			return; 
		} 
		productLists = new List<WSAInAppBilling.MarketProductListing>(); 
		// Copies the listing values into productLists in the dictionary's enumeration order.
		foreach (KeyValuePair<string, WSAInAppBilling.MarketProductListing> item in information.ProductListings) { 
			WSAInAppBilling.MarketProductListing obj = (WSAInAppBilling.MarketProductListing)item.Value; 
			productLists.Add(obj); 
		} 
		canpayment = true; 
	} 
	
	///<summary>
	/// 未消化のアトラクションリストを取得する.
	///</summary>
	public void BeginGetProductList( string [] productIdentifiers ) { 
		// Resets the same fields and runs the same query as QueryPurchasedList.
		resultError = null; 
		purchaseLists = null; 
		resultGetProductList = Result.INITIALIZE; 
		
		// 未消化チェックをしてから購入しないといけない.
		// 未消化チェック.
		wsaiap.GetUnfulfilledConsumables (queryUnfilfullmentlists); 
		return; 
	} 
	
	private void queryUnfilfullmentlists(List<WSAInAppBilling.UnfulfilledConsumableInfo> lists) {
		// Only a null list counts as failure; an empty list is a SUCCESS with no unfulfilled
		// items.
		if (lists == null) {
			purchaseLists = null;
			resultError = "failed query unfilfullment lists";
			resultGetProductList = Result.ERROR;
			return;
		}
		purchaseLists = (List<WSAInAppBilling.UnfulfilledConsumableInfo>)lists;
		resultGetProductList = Result.SUCCESS;
	}
	
	/// <summary>
	/// 購入プロセスを開始
	/// </summary>
	public void BeginPurchase(string productIdentifier) {
		// resultPurchase stays INITIALIZE until exactly one of the three callbacks passed below
		// runs.
		resultPurchase = Result.INITIALIZE; 
		purchaseTransaction = null; 
		
		wsaiap.Purchase(productIdentifier, purchaseSuccessfulEvent, purchaseFailedEvent, purchaseCancelled);
		return;
	}
	
	/// 購入失敗イベント
	private void purchaseFailedEvent(Guid transactionId, string error) {
		resultPurchase = Result.ERROR;
		resultError = error;
		purchaseTransaction = null;
		purchaseTransactionId = transactionId;
	}
	private void purchaseCancelled(string error) {
		resultPurchase = Result.CANCEL;
		resultError = error;
		purchaseTransaction = null;
	}
	private void purchaseSuccessfulEvent(Guid transactionId, WSAInAppBilling.MarketFulfillmentResult result) {
		resultPurchase = Result.SUCCESS;
		resultError = null;
		purchaseTransaction = result;
		purchaseTransactionId = transactionId;
	}
	
	///<summary>
	/// 購入済みのアトラクションを消費する.
	///</summary>
	public void BeginConsume(string productIdentifier, Guid transactionId) {
		// Consume reuses resultPurchase, so it should not overlap a pending purchase. On success
		// purchaseTransaction stays null, because it is cleared here.
		resultPurchase = Result.INITIALIZE;
		purchaseTransaction = null;
		
		// 消化.
		wsaiap.Consume(productIdentifier, transactionId, consumePurchaseSucceededEvent, consumePurchaseFailedEvent);
		return;
	}
	private void consumePurchaseSucceededEvent(Guid transactionId) {
		resultPurchase = Result.SUCCESS;
		resultError = null;
	}
	private void consumePurchaseFailedEvent(Guid transactionId, string error) {
		resultPurchase = Result.ERROR;
		resultError = error;
		purchaseTransaction = null;
	}
	
	///<summary>
	///  未消化アトラクションを調べます。.
	///</summary>
	public void QueryPurchasedList(string[] productIdentifiers) {
		resultError = null; 
		resultGetProductList = Result.INITIALIZE; 
		purchaseLists = null; 
		wsaiap.GetUnfulfilledConsumables (queryUnfilfullmentlists); 
	} 
} 
