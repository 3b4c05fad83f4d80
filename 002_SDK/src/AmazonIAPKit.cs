/*
 * Turns the callback-based AmazonIAP calls into state that can be polled. A caller starts a
 * request with BeginGetProductList, BeginPurchase or RefreshUserID, which resets the matching
 * result. The caller then polls resultGetProductList, resultPurchase, productLists,
 * purchaseTransaction or UserID until an AmazonIAPManager event fills them in. Awake creates a
 * separate AmazonIAPManager object, and the handlers are attached only while this component is
 * enabled, so events raised while it is disabled are lost.
 */
using System.Collections.Generic;

using UnityEngine;

public class AmazonIAPKit : MonoBehaviour
{
	#region public Property

	/// <summary>
	/// ユーザID.
	/// </summary>
	public string UserID{
		get; private set;
	}

	/// <summary>
	/// テストモードかどうか.
	/// </summary>
	public bool IsTestMode{
		// Stays true from Awake until onSdkAvailableEvent reports the SDK's actual mode.
		get; private set;
	}

	/// <summary>
	/// 最後にエラーが発生したときのエラー内容.
	/// </summary>
	public string resultError{
		// Null after a success or a new product request, and holds the failure text after an
		// error.
		get; private set;
	}

	/// <summary>
	/// 課金結果を受け取る.
	/// </summary>
	public Result resultPurchase{
		get; private set;
	}

	/// <summary>
	/// 商品リストの結果を受け取る.
	/// </summary>
	public Result resultGetProductList{
		get; private set;
	}

	#endregion

	#region unity callback
	private void OnEnable()
	{
		AmazonIAPManager.itemDataRequestFailedEvent			+= itemDataRequestFailedEvent;
		AmazonIAPManager.itemDataRequestFinishedEvent		+= itemDataRequestFinishedEvent;
		AmazonIAPManager.purchaseFailedEvent				+= purchaseFailedEvent;
		AmazonIAPManager.purchaseSuccessfulEvent			+= purchaseSuccessfulEvent;
		AmazonIAPManager.purchaseUpdatesRequestFailedEvent	+= purchaseUpdatesRequestFailedEvent;
		AmazonIAPManager.purchaseUpdatesRequestSuccessfulEvent	+= purchaseUpdatesRequestSuccessfulEvent;
		AmazonIAPManager.onSdkAvailableEvent				+= onSdkAvailableEvent;
		AmazonIAPManager.onGetUserIdResponseEvent			+= onGetUserIdResponseEvent;
	}

	private void OnDisable()
	{
		AmazonIAPManager.itemDataRequestFailedEvent			-= itemDataRequestFailedEvent;
		AmazonIAPManager.itemDataRequestFinishedEvent		-= itemDataRequestFinishedEvent;
		AmazonIAPManager.purchaseFailedEvent				-= purchaseFailedEvent;
		AmazonIAPManager.purchaseSuccessfulEvent			-= purchaseSuccessfulEvent;
		AmazonIAPManager.purchaseUpdatesRequestFailedEvent	-= purchaseUpdatesRequestFailedEvent;
		AmazonIAPManager.purchaseUpdatesRequestSuccessfulEvent	-= purchaseUpdatesRequestSuccessfulEvent;
		AmazonIAPManager.onSdkAvailableEvent				-= onSdkAvailableEvent;
		AmazonIAPManager.onGetUserIdResponseEvent			-= onGetUserIdResponseEvent;
	}

	private void Awake()
	{
		DontDestroyOnLoad(this.gameObject);

		// INITIALIZE doubles as the waiting state. Each Begin call puts its result back here, and
		// the result only changes when the matching event arrives.
		resultPurchase = Result.INITIALIZE;
		resultGetProductList = Result.INITIALIZE;
		this.resultError=null;
		this.productLists=null;
		this.UserID=string.Empty;
		this.IsTestMode=true;

		GameObject manager=new GameObject("AmazonIAPManager");
		if(manager!=null){
			manager.AddComponent<AmazonIAPManager>();
			// The manager lives on its own object, not on this one.
			manager.tag="nativeplugin";
		}
	}
	#endregion


	//ーーーーー各コールバック

	private void onSdkAvailableEvent( bool isTestMode )
	{
		this.IsTestMode=isTestMode;
	}


	#region 商品リスト取得
	//商品リスト取得
	public void BeginGetProductList(string[] productIdentifiers)
	{
		// The old list and error are cleared first, so stale data is never read while the new
		// request is pending.
		this.resultError=null;
		resultGetProductList = Result.INITIALIZE;
		this.productLists = null;
		AmazonIAP.initiateItemDataRequest( productIdentifiers );
	}

	//リストを受け取る
	private void itemDataRequestFinishedEvent( List<string> unavailableSkus, List<AmazonItem> availableItems )
	{
		// Only the available items are kept, and unavailableSkus is discarded.
		this.productLists=availableItems;
		this.resultError=null;
		resultGetProductList = Result.SUCCESS;
	}

	private void itemDataRequestFailedEvent()
	{
		this.productLists=null;
		this.resultError="itemDataRequestFailedEvent";
		resultGetProductList = Result.ERROR;
	}
	#endregion

	#region 課金
	//課金
	public void BeginPurchase( string productIdentifier)
	{
		resultPurchase = Result.INITIALIZE;
		purchaseTransaction = null;
		AmazonIAP.initiatePurchaseRequest( productIdentifier );
	}

	private void purchaseFailedEvent( string error )
	{
		resultPurchase = Result.ERROR;
		resultError=error;
		purchaseTransaction = null;
	}

	private void purchaseCancelled( string error )
	{
		resultPurchase = Result.CANCEL;
		resultError=error;
		purchaseTransaction = null;

	}

	private void purchaseSuccessfulEvent( AmazonReceipt transaction )
	{
		resultPurchase = Result.SUCCESS;
		this.resultError=null;
		// The receipt is read from the public field purchaseTransaction, which BeginPurchase
		// resets to null.
		purchaseTransaction = transaction ;
	}


	
	public AmazonReceipt purchaseTransaction;

	private void purchaseUpdatesRequestFailedEvent()
	{

	}
	
	
	private void purchaseUpdatesRequestSuccessfulEvent( List<string> revokedSkus, List<AmazonReceipt> receipts )
	{

	}

	#endregion

	//ーー終了ーー

	#region ユーザーID取得

	/// <summary>
	/// ユーザーID取得.
	/// </summary>
	public void RefreshUserID(){

		// UserID is null while the request is pending, so CanMakePayment returns false until the
		// response arrives.
		this.UserID=null;

		AmazonIAP.initiateGetUserIdRequest();
	}

	//コールバックで受け取り
	private void onGetUserIdResponseEvent( string userId )
	{
		// A null response is stored as an empty string, which CanMakePayment also treats as unable
		// to pay.
		if(userId==null){
			userId=string.Empty;
		}
		this.UserID=userId;
	}

	#endregion

	//課金可能かどうか ユーザーIDが取得できているかどうかで取得可能
	public bool CanMakePayment(){
		if( string.IsNullOrEmpty(this.UserID) ){
			return false;
		}
		return true;
	}

	//商品リスト
	public List<AmazonItem> productLists;




	public enum Result {
		INITIALIZE,
		/// <summary>
		/// WAIT is an alias with the same value as INITIALIZE, so a check against either one
		/// matches a pending request.
		/// </summary>
		WAIT = INITIALIZE,
		SUCCESS,
		ERROR,
		CANCEL,
	}

	#region テストモードシークレット設定
	public const int TestModeSecret = 8081;
	#endregion
}
