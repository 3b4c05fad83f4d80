/*
 * Routes in-app purchase work for whichever store App.marketType selects to one of several kit
 * components on the same GameObject. Each public entry point resets isDone, starts a coroutine and
 * returns at once. The coroutine polls the kit's result field once per frame until it leaves WAIT,
 * copies transaction data into the caller's BillingStatus, then sets error and isDone. Callers
 * poll isDone and then read error and the BillingStatus. All operations share the single isDone
 * and error pair, so only one should run at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;
using static AldeRex.WSAInAppBilling;

/// <summary>
/// Must sit on the same GameObject as the kit components, because Awake looks them up with
/// GetComponent on this object only.
/// </summary>
public class StoreSDKBridge : MonoBehaviour {
	/// <summary>
	/// Any of these is null when its component is absent; only the kit for the active market is
	/// dereferenced by the market-specific code paths.
	/// </summary>
	private AppStoreKit storekit;
	private GooglePlayBillingKit iabkit;
	private AmazonIAPKit amazonkit;
	private PlayPhoneIAPKit playphonekit;
	private SamsungIAPKit samsungkit;
	private WindowsStoreIAPKit windowsstorekit;

	/// <summary>
	/// Shared completion flag and last error text for every operation: isDone goes false when an
	/// operation starts and true when it ends, and error is null on success.
	/// </summary>
	public bool isDone {get; private set;}
	public string error {get; private set;}

	/// <summary>
	/// Caches the kit components once, so later calls don't repeat the lookup, and starts in the
	/// not-done, no-error state.
	/// </summary>
	private void Awake() {
		this.storekit = GetComponent<AppStoreKit>();
		this.iabkit = GetComponent<GooglePlayBillingKit>();
		this.amazonkit = GetComponent<AmazonIAPKit>();
		this.playphonekit = GetComponent<PlayPhoneIAPKit>();
		this.samsungkit = GetComponent<SamsungIAPKit>();
		this.windowsstorekit = GetComponent<WindowsStoreIAPKit>();
		this.error = null;
		this.isDone = false;
	}

	/// <summary>
	/// Reports initialization finished without checking any kit, and always returns true.
	/// </summary>
	public bool IsDoneInitialize() {
		this.error = null;
		this.isDone = true;
		return true;
	}

	/// <summary>
	/// Returns false for JAPANSOCIAL and for any market value not listed; the three PLAYPHONE
	/// markets share one kit.
	/// </summary>
	public bool CanMakePayment() {
		switch(App.marketType){
		case MarketType.APPSTORE:
			return this.storekit.CanMakePayment();
		case MarketType.GOOGLEPLAY:
			// The Google Play answer comes from the static InitializeMode rather than from the
			// iabkit instance; only the value 1 counts as able to pay.
			if (GooglePlayBillingKit.InitializeMode == 1) {
				return true;
			} else {
				return false;
			}
		case MarketType.AMAZONAPPSTORE:
			return this.amazonkit.CanMakePayment();
		case MarketType.JAPANSOCIAL:
			return false;
		case MarketType.PLAYPHONEGOOGLEPLAY:
		case MarketType.PLAYPHONEVERIZON:
		case MarketType.PLAYPHONESPRINT:
			return this.playphonekit.CanMakePayment();
		case MarketType.SAMSUNGAPPS:
			return this.samsungkit.CanMakePayment();
		case MarketType.WINDOWSSTORE:
			return this.windowsstorekit.CanMakePayment();
		}
		return false;
	}

	/// <summary>
	/// Starts the product-list fetch for the active market; completion is signalled through isDone
	/// and error, not by the return.
	/// </summary>
	public void PrepareStore(string[] purchase_id) {
		this.isDone = false;
		if(App.marketType==MarketType.APPSTORE){
			StartCoroutine(this.appstore_prepareStore(purchase_id));
		}else if(App.marketType==MarketType.GOOGLEPLAY){
			StartCoroutine(this.googleplay_prepareStore(purchase_id));
		}else if(App.marketType==MarketType.AMAZONAPPSTORE){
			StartCoroutine(this.amazonappstore_prepareStore(purchase_id));
		}else if(App.IsPlayPhonePlatform){
			StartCoroutine(this.playphone_prepareStore(purchase_id));
		}else if(App.marketType==MarketType.SAMSUNGAPPS){
			StartCoroutine(this.samsungapps_prepareStore(purchase_id));
		}else if(App.marketType==MarketType.WINDOWSSTORE){
			StartCoroutine(this.windowsstore_prepareStore(purchase_id));
		}else{
			// Unsupported markets finish at once with no error, so a caller polling isDone
			// continues as if the fetch had succeeded.
			this.isDone = true;
			this.error = null;
		}
	}

	/// <summary>
	/// Copies store-side title, description and price into each MasterPurchase whose id matches an
	/// entry in the active kit's productLists. Entries with no match keep their old values. Returns
	/// false when mps is null, or when the active kit or its productLists is null; otherwise
	/// returns true, even if nothing matched.
	/// </summary>
	public bool UpdateSKUInformation(MasterPurchase[] mps) {
		int i,j;
		if(mps==null){
			return false;
		}
		if(App.marketType==MarketType.APPSTORE && storekit!=null && storekit.productLists!=null) {
			for(i=0; i<mps.Length; ++i){
				for(j=0; j<storekit.productLists.Count; ++j){
					// The inner loop stops at the first product with the same id, so a later
					// duplicate in productLists is never copied.
					if(mps[i].purchase_id==storekit.productLists[j].productIdentifier){
						mps[i].sku_viewTitle = storekit.productLists[j].title;
						mps[i].sku_viewDescription = storekit.productLists[j].description;
						mps[i].sku_viewPrice = storekit.productLists[j].formattedPrice;
						break;
					}
				}
			}
		}else if(App.marketType==MarketType.GOOGLEPLAY && iabkit!=null && iabkit.productLists!=null) {
			for(i=0; i<mps.Length; ++i){
				for(j=0; j<iabkit.productLists.Count; ++j){
					if(mps[i].purchase_id==iabkit.productLists[j].productId){
						mps[i].sku_viewTitle = iabkit.productLists[j].title;
						mps[i].sku_viewDescription = iabkit.productLists[j].description;
						mps[i].sku_viewPrice = iabkit.productLists[j].price;
						break;
					}
				}
			}
		}else if(App.marketType==MarketType.AMAZONAPPSTORE && amazonkit!=null && amazonkit.productLists!=null) {
			for(i=0; i<mps.Length; ++i){
				for(j=0; j<amazonkit.productLists.Count; ++j){
					if(mps[i].purchase_id==amazonkit.productLists[j].sku){
						mps[i].sku_viewTitle = amazonkit.productLists[j].title;
						mps[i].sku_viewDescription = amazonkit.productLists[j].description;
						mps[i].sku_viewPrice = amazonkit.productLists[j].price;
						break;
					}
				}
			}
		} else if (App.IsPlayPhonePlatform && playphonekit!=null && playphonekit.productLists!=null) {
			for(i=0; i<mps.Length; ++i){
				for(j=0; j<playphonekit.productLists.Count; ++j){
					if(mps[i].purchase_id==playphonekit.productLists[j].purchase_id){
						// This kit supplies no title or description here, so both get the literal
						// "n/a"; the price is the numeric cost as text, for example a cost of 120
						// becomes "120".
						mps[i].sku_viewTitle = "n/a";
						mps[i].sku_viewDescription = "n/a";
						mps[i].sku_viewPrice = playphonekit.productLists[j].cost.ToString();
						break;
					}
				}
			}
		}else if(App.marketType==MarketType.SAMSUNGAPPS && samsungkit!=null && samsungkit.productLists!=null) {
			MasterSamsungIAP mpi;
			for(i=0; i<mps.Length; ++i){
				// For this market the purchase_id is first mapped through MasterSamsungIAP to an
				// itemID, and the kit's list is matched on mItemId instead of on the purchase id
				// itself.
				mpi = MasterSamsungIAP.Get(mps[i].purchase_id);
				for(j=0; j<samsungkit.productLists.Count; ++j){
					if(samsungkit.productLists[j].mItemId==mpi.itemID){
						mps[i].sku_viewTitle = samsungkit.productLists[j].mItemName;
						mps[i].sku_viewDescription = samsungkit.productLists[j].mItemDesc;
						mps[i].sku_viewPrice = samsungkit.productLists[j].mItemPriceString;
						break;
					}
				}
			}
		}else if(App.marketType==MarketType.WINDOWSSTORE && windowsstorekit!=null && windowsstorekit.productLists!=null) {
			for(i=0; i<mps.Length; ++i){
				for(j=0; j<windowsstorekit.productLists.Count; ++j){
					if(mps[i].purchase_id==windowsstorekit.productLists[j].ProductId){
						mps[i].sku_viewTitle = windowsstorekit.productLists[j].Name;
						// Both the title and the description receive the product's Name.
						mps[i].sku_viewDescription = windowsstorekit.productLists[j].Name;
						mps[i].sku_viewPrice = windowsstorekit.productLists[j].FormattedPrice;
						break;
					}
				}
			}
		} else {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Marks the BillingStatus as in process before dispatching; the coroutine later sets it to
	/// Success, Canceled or Failed.
	/// </summary>
	public void Purchase(BillingStatus bsts) {
		bsts.transactionProcess = BillingStatus.BillingProcess.Process;
		this.isDone = false;
		if(App.marketType==MarketType.APPSTORE){
			StartCoroutine(this.appstore_purchase(bsts));
		}else if(App.marketType==MarketType.GOOGLEPLAY){
			StartCoroutine(this.googleplay_purchase(bsts));
		}else if(App.marketType==MarketType.AMAZONAPPSTORE){
			StartCoroutine(this.amazonappstore_purchase(bsts));
		}else if(App.IsPlayPhonePlatform){
			StartCoroutine(this.playphone_purchase(bsts));
		}else if(App.marketType==MarketType.SAMSUNGAPPS){
			StartCoroutine(this.samsungapps_purchase(bsts));
		}else if(App.marketType==MarketType.WINDOWSSTORE){
			StartCoroutine(this.windowsstore_purchase(bsts));
		}else{
			// An unsupported market fails synchronously, so isDone is already true when this
			// method returns.
			bsts.transactionProcess = BillingStatus.BillingProcess.Failed;
			this.error = "not support market";
			this.isDone = true;
		}
	}

	/// <summary>
	/// Only the Google Play and Windows Store markets can restore; every other market finishes at
	/// once with an error message.
	/// </summary>
	public void RestorePurchase(string[] purchase_id, BillingStatus bsts) {
		this.isDone = false;
		switch (App.marketType) {
		case MarketType.GOOGLEPLAY:
			StartCoroutine(this.googleplay_restorepurchase(purchase_id, bsts));
			break;
		case MarketType.WINDOWSSTORE:
			StartCoroutine(this.windowsstore_restorepurchase(purchase_id, bsts));
			break;
		default:
			this.isDone = true;
			this.error = "not support platform";
			break;
		}
	}

	/// <summary>
	/// Shows ScreenIndicator while the product list loads and ends it before recording the result.
	/// </summary>
	private IEnumerator appstore_prepareStore(string[] purchase_id) {
		ScreenIndicator.Begin();
		this.storekit.BeginGetProductList(purchase_id);
		while(this.storekit.resultGetProductList==AppStoreKit.Result.WAIT) {
			yield return null;
		}
		ScreenIndicator.End();
		// No yield separates these assignments, so a poller in a later frame never sees isDone
		// true with a stale error; a result other than ERROR or SUCCESS leaves error unchanged.
		this.isDone = true;
		if(this.storekit.resultGetProductList==AppStoreKit.Result.ERROR){
			this.error = this.storekit.resultError;
		}else if(this.storekit.resultGetProductList==AppStoreKit.Result.SUCCESS){
			this.error = null;
		}
	}

	private IEnumerator appstore_purchase(BillingStatus bsts) {
		// Waits one frame so the kit purchase starts on the next frame, not inside the Purchase
		// call.
		yield return null;
		this.storekit.BeginPurchase(bsts.productID);
		while(this.storekit.resultPurchase==AppStoreKit.Result.WAIT) {
			yield return null;
		}
		if(this.storekit.resultPurchase==AppStoreKit.Result.SUCCESS){
			// The product id is overwritten with the one the store reports for the finished
			// transaction.
			bsts.productID = this.storekit.purchaseTransaction.productIdentifier;
			bsts.transactionIdentifier = this.storekit.purchaseTransaction.transactionIdentifier;
			bsts.base64TransactionInfo = this.storekit.purchaseTransaction.base64EncodedTransactionReceipt;
			bsts.transactionQuantity = this.storekit.purchaseTransaction.quantity;
			bsts.transactionProcess = BillingStatus.BillingProcess.Success;
			bsts.transactionStatus = BillingStatus.BillingMode.Purchased;
			this.error = null;
		}else if(this.storekit.resultPurchase==AppStoreKit.Result.CANCEL){
			// A cancel still copies the kit's resultError, so error may be non-null even though
			// the user only backed out.
			bsts.transactionProcess = BillingStatus.BillingProcess.Canceled;
			bsts.transactionStatus = BillingStatus.BillingMode.Unknown;
			this.error = this.storekit.resultError;
		}else if(this.storekit.resultPurchase==AppStoreKit.Result.ERROR){
			bsts.transactionProcess = BillingStatus.BillingProcess.Failed;
			bsts.transactionStatus = BillingStatus.BillingMode.Unknown;
			this.error = this.storekit.resultError;
		}
		this.isDone = true;
	}

	/// <summary>
	/// Consumes an already-bought item; only the Google Play and Windows Store markets support
	/// this, and any other market fails at once.
	/// </summary>
	public void IAB_Consume(BillingStatus bsts){
		bsts.transactionProcess = BillingStatus.BillingProcess.Process;
		this.isDone = false;
		switch(App.marketType){
		case MarketType.GOOGLEPLAY:
			StartCoroutine(this.googleplay_consume(bsts));
			break;
		case MarketType.WINDOWSSTORE:
			StartCoroutine(this.windowsstore_consume(bsts));
			break;
		default:
			bsts.transactionProcess = BillingStatus.BillingProcess.Failed;
			this.error = "not support market";
			this.isDone = true;
			break;
		}
	}

	/// <summary>
	/// Ends ScreenIndicator without a matching Begin inside this coroutine, and waits one extra
	/// frame after the fetch before reading the result.
	/// </summary>
	private IEnumerator googleplay_prepareStore(string[] purchase_id) {
		iabkit.BeginGetProductList(purchase_id);
		while(iabkit.resultGetProductList==GooglePlayBillingKit.Result.WAIT) {
			yield return null;
		}
		yield return null;
		ScreenIndicator.End();
		if(iabkit.resultGetProductList==GooglePlayBillingKit.Result.ERROR){
			error = iabkit.resultError;
		}else if(iabkit.resultGetProductList==GooglePlayBillingKit.Result.SUCCESS){
			error = null;
		}
		this.isDone = true;
	}

	/// <summary>
	/// Google Play purchase flow: refresh the product list, reuse an owned purchase if one matches,
	/// else buy; then consume the item. purchaseskip records that the buy step was skipped or
	/// recovered, which changes the status reported if consume fails.
	/// </summary>
	private IEnumerator googleplay_purchase(BillingStatus bsts) {
		bool purchaseskip = false;
		// Fetches just this one product, which also gives googleplay_restore_billingstatus fresh
		// data in iabkit.purchaseLists to search.
		iabkit.BeginGetProductList(new string[]{bsts.productID});
		while(iabkit.resultGetProductList==GooglePlayBillingKit.Result.WAIT) {
			yield return null;
		}
		yield return null;
		if(iabkit.resultGetProductList==GooglePlayBillingKit.Result.ERROR){
			bsts.transactionProcess = BillingStatus.BillingProcess.Failed;
			bsts.transactionStatus = BillingStatus.BillingMode.Unknown;
			this.error = iabkit.resultError;
			this.isDone = true;
			yield break;
		} else if(iabkit.resultGetProductList==GooglePlayBillingKit.Result.SUCCESS && googleplay_restore_billingstatus(bsts)){
			purchaseskip = true;
		} else {
			// The billingID is passed along with the product; the check below expects it back as
			// the transaction's developerPayload.
			iabkit.BeginPurchase(bsts.productID, bsts.billingID);
			while(iabkit.resultPurchase==GooglePlayBillingKit.Result.WAIT) {
				yield return null;
			}
			if(iabkit.resultPurchase==GooglePlayBillingKit.Result.CANCEL){
				bsts.transactionProcess = BillingStatus.BillingProcess.Canceled;
				bsts.transactionStatus = BillingStatus.BillingMode.Unknown;
				this.error = iabkit.resultError;
				this.isDone = true;
				yield break;
			} else if(iabkit.resultPurchase==GooglePlayBillingKit.Result.ERROR || iabkit.purchaseTransaction==null || iabkit.purchaseTransaction.originalJson==null || iabkit.purchaseTransaction.signature==null || iabkit.purchaseTransaction.developerPayload != bsts.billingID){
				bool alreadyOwned = false;
				if(iabkit.resultError != null){
					// Lower-casing the message lets both phrases match whatever case the store
					// uses; a null resultError is never treated as already owned.
					string msg = iabkit.resultError.ToLowerInvariant();
					alreadyOwned = msg.Contains("already been purchased") || msg.Contains("item already owned");
				}
				if(alreadyOwned){
					yield return null;
					// On an already-owned error the product list is fetched again so the existing
					// purchase can be picked up from purchaseLists.
					iabkit.BeginGetProductList(new string[]{bsts.productID});
					while(iabkit.resultGetProductList==GooglePlayBillingKit.Result.WAIT) {
						yield return null;
					}
					yield return null;
					if(iabkit.resultGetProductList==GooglePlayBillingKit.Result.ERROR){
						bsts.transactionProcess = BillingStatus.BillingProcess.Failed;
						bsts.transactionStatus = BillingStatus.BillingMode.Unknown;
						this.error = iabkit.resultError;
						this.isDone = true;
						yield break;
					} else if(iabkit.resultGetProductList==GooglePlayBillingKit.Result.SUCCESS){
						googleplay_restore_billingstatus(bsts);
					}
					// The flow is treated as a recovery even if no owned entry matched, so consume
					// still runs with the current productID.
					purchaseskip = true;
				} else {
					bsts.transactionProcess = BillingStatus.BillingProcess.Failed;
					bsts.transactionStatus = BillingStatus.BillingMode.Unknown;
					this.error = iabkit.resultError;
					this.isDone = true;
					yield break;
				}
			} else if(iabkit.resultPurchase==GooglePlayBillingKit.Result.SUCCESS){
				bsts.productID = iabkit.purchaseTransaction.productId;
				bsts.transactionIdentifier = iabkit.purchaseTransaction.orderId;
				// The raw JSON receipt is UTF-8 encoded and then Base64 encoded before it is
				// stored, so it travels as plain ASCII text.
				bsts.base64TransactionInfo = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(iabkit.purchaseTransaction.originalJson));
				bsts.signature = iabkit.purchaseTransaction.signature;
				bsts.transactionQuantity = 1;
			}
		}
		// Pauses half a second and one more frame between the purchase step and consume.
		yield return new WaitForSeconds(0.5f);
		yield return null;
		iabkit.BeginConsume(bsts.productID);
		// Consume reports through resultPurchase, the same field the purchase used, so this loop
		// depends on BeginConsume setting that field back to WAIT.
		while(iabkit.resultPurchase==GooglePlayBillingKit.Result.WAIT) {
			yield return null;
		}
		if (iabkit.resultPurchase == GooglePlayBillingKit.Result.ERROR) {
			bsts.transactionProcess = BillingStatus.BillingProcess.Failed;
			// ConsumeError marks a fresh purchase that went through but was not consumed; a failed
			// consume after a skipped or recovered purchase reports Unknown instead.
			if(purchaseskip==false){
				bsts.transactionStatus = BillingStatus.BillingMode.ConsumeError;
			}else{
				bsts.transactionStatus = BillingStatus.BillingMode.Unknown;
			}
			this.error = iabkit.resultError;
			this.isDone = true;
			yield break;
		}
		yield return null;
		bsts.transactionProcess = BillingStatus.BillingProcess.Success;
		bsts.transactionStatus = BillingStatus.BillingMode.Purchased;
		this.error = null;
		this.isDone = true;
	}

	/// <summary>
	/// Fetches the given products and, on success, fills bsts from a matching owned purchase; error
	/// stays null even when nothing matched.
	/// </summary>
	private IEnumerator googleplay_restorepurchase(string[] purchase_id, BillingStatus bsts) {
		ScreenIndicator.Begin();
		iabkit.BeginGetProductList(purchase_id);
		while(iabkit.resultGetProductList==GooglePlayBillingKit.Result.WAIT) {
			yield return null;
		}
		yield return null;
		ScreenIndicator.End();
		if(iabkit.resultGetProductList==GooglePlayBillingKit.Result.ERROR){
			error = iabkit.resultError;
		}else if(iabkit.resultGetProductList==GooglePlayBillingKit.Result.SUCCESS){
			googleplay_restore_billingstatus(bsts);
			error = null;
		}
		this.isDone = true;
	}

	/// <summary>
	/// Fills bsts from iabkit.purchaseLists and returns true on the first match. It matches first
	/// by developerPayload equal to billingID, then by productID. Returns false for a null or empty
	/// list, or when neither pass matches.
	/// </summary>
	private bool googleplay_restore_billingstatus(BillingStatus bsts) {
		List<GooglePurchase> ps = iabkit.purchaseLists;
		if(ps==null || ps.Count<=0){
			return false;
		}
		for(int i=0; i<ps.Count; ++i) {
			// A null billingID can match an entry whose developerPayload is also null, since == on
			// strings treats two nulls as equal.
			if(ps[i].developerPayload==bsts.billingID){
				bsts.productID = ps[i].productId;
				bsts.transactionIdentifier = ps[i].orderId;
				bsts.base64TransactionInfo = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(ps[i].originalJson));
				bsts.signature = ps[i].signature;
				bsts.transactionQuantity = 1;
				return true;
			}
		}
		// The product pass runs only when productID is set; it catches purchases whose payload
		// does not match billingID.
		if( !string.IsNullOrEmpty(bsts.productID) ) {
			for(int i=0; i<ps.Count; ++i) {
				if(ps[i].productId==bsts.productID){
					// billingID is adopted from the purchase only when the caller had none, so a
					// billingID the caller did set is never replaced. For example, an empty
					// billingID with payload "p1" becomes "p1".
					if(string.IsNullOrEmpty(bsts.billingID) && !string.IsNullOrEmpty(ps[i].developerPayload)) {
						bsts.billingID = ps[i].developerPayload;
					}
					bsts.productID = ps[i].productId;
					bsts.transactionIdentifier = ps[i].orderId;
					bsts.base64TransactionInfo = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(ps[i].originalJson));
					bsts.signature = ps[i].signature;
					bsts.transactionQuantity = 1;
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Consumes bsts.productID directly, with no product-list fetch first.
	/// </summary>
	private IEnumerator googleplay_consume(BillingStatus bsts) {
		iabkit.BeginConsume(bsts.productID);
		while(iabkit.resultPurchase==GooglePlayBillingKit.Result.WAIT) {
			yield return null;
		}
		if (iabkit.resultPurchase == GooglePlayBillingKit.Result.ERROR) {
			bsts.transactionProcess = BillingStatus.BillingProcess.Failed;
			bsts.transactionStatus = BillingStatus.BillingMode.Unknown;
			this.error = iabkit.resultError;
			this.isDone = true;
			yield break;
		}
		// Waits 0.2 seconds and one frame after a successful consume before reporting success.
		yield return new WaitForSeconds(0.2f);
		yield return null;
		bsts.transactionProcess = BillingStatus.BillingProcess.Success;
		bsts.transactionStatus = BillingStatus.BillingMode.Purchased;
		this.error = null;
		this.isDone = true;
	}

	/// <summary>
	/// Shows ScreenIndicator during the fetch; as with the App Store path, isDone and error are set
	/// in the same frame.
	/// </summary>
	private IEnumerator amazonappstore_prepareStore(string[] purchase_id) {
		ScreenIndicator.Begin();
		amazonkit.BeginGetProductList(purchase_id);
		while(amazonkit.resultGetProductList==AmazonIAPKit.Result.WAIT) {
			yield return null;
		}
		ScreenIndicator.End();
		this.isDone = true;
		if(amazonkit.resultGetProductList==AmazonIAPKit.Result.ERROR){
			this.error = amazonkit.resultError;
		}else if(amazonkit.resultGetProductList==AmazonIAPKit.Result.SUCCESS){
			this.error = null;
		}
	}

	/// <summary>
	/// Waits until amazonkit.UserID becomes non-null after the refresh; there is no timeout, so
	/// this loop keeps waiting if it never does.
	/// </summary>
	private IEnumerator amazonappstore_purchase(BillingStatus bsts) {
		yield return null;
		amazonkit.RefreshUserID();
		while(amazonkit.UserID==null){
			yield return null;
		}
		amazonkit.BeginPurchase(bsts.productID);
		while(amazonkit.resultPurchase==AmazonIAPKit.Result.WAIT) {
			yield return null;
		}
		if(amazonkit.resultPurchase==AmazonIAPKit.Result.SUCCESS){
			bsts.productID = amazonkit.purchaseTransaction.sku;
			bsts.transactionIdentifier = amazonkit.purchaseTransaction.token;
			// For this market base64TransactionInfo carries the user id, not an encoded receipt,
			// and transactionIdentifier holds the purchase token.
			bsts.base64TransactionInfo = amazonkit.UserID;
			bsts.transactionQuantity = 1;
			// testmode is 8081 when the kit reports test mode and 0 otherwise.
			bsts.testmode = amazonkit.IsTestMode ? 8081 : 0;
			bsts.transactionProcess = BillingStatus.BillingProcess.Success;
			bsts.transactionStatus = BillingStatus.BillingMode.Purchased;
			this.error = null;
		}else if(amazonkit.resultPurchase==AmazonIAPKit.Result.CANCEL){
			bsts.transactionProcess = BillingStatus.BillingProcess.Canceled;
			bsts.transactionStatus = BillingStatus.BillingMode.Unknown;
			this.error = amazonkit.resultError;
		}else if(amazonkit.resultPurchase==AmazonIAPKit.Result.ERROR){
			bsts.transactionProcess = BillingStatus.BillingProcess.Failed;
			bsts.transactionStatus = BillingStatus.BillingMode.Unknown;
			this.error = amazonkit.resultError;
		}
		this.isDone = true;
	}

	/// <summary>
	/// Same fetch pattern as the App Store path, driven by playphonekit.
	/// </summary>
	private IEnumerator playphone_prepareStore(string[] purchase_id) {
		ScreenIndicator.Begin();
		this.playphonekit.BeginGetProductList(purchase_id);
		while(this.playphonekit.resultGetProductList == PlayPhoneIAPKit.Result.WAIT) {
			yield return null;
		}
		ScreenIndicator.End();
		this.isDone = true;
		if(this.playphonekit.resultGetProductList == PlayPhoneIAPKit.Result.ERROR){
			this.error = this.playphonekit.resultError;
		}else if(this.playphonekit.resultGetProductList == PlayPhoneIAPKit.Result.SUCCESS){
			this.error = null;
		}
	}

	private IEnumerator playphone_purchase(BillingStatus bsts) {
		yield return null;
		this.playphonekit.BeginPurchase(bsts.productID);
		while(this.playphonekit.resultPurchase == PlayPhoneIAPKit.Result.WAIT) {
			yield return null;
		}
		if(this.playphonekit.resultPurchase == PlayPhoneIAPKit.Result.SUCCESS){
			// A successful purchase still fails if productID has no MasterPlayPhoneIAP entry,
			// because marketProductID comes from that entry's billingID.
			MasterPlayPhoneIAP iap = MasterPlayPhoneIAP.Get(bsts.productID);
			if(iap==null) {
				bsts.transactionProcess = BillingStatus.BillingProcess.Failed;
				bsts.transactionStatus = BillingStatus.BillingMode.Unknown;
				this.error = this.playphonekit.resultError;
			} else {
				// Both fields start empty and are replaced only by non-empty values from the
				// transaction, so a missing Id or Receipt leaves an empty string rather than null.
				bsts.transactionIdentifier = string.Empty;
				bsts.base64TransactionInfo = string.Empty;
				if(this.playphonekit.purchaseTransaction != null) {
					if(!string.IsNullOrEmpty(this.playphonekit.purchaseTransaction.Id)) {
						bsts.transactionIdentifier = this.playphonekit.purchaseTransaction.Id;
					}
					if(!string.IsNullOrEmpty(this.playphonekit.purchaseTransaction.Receipt)) {
						bsts.base64TransactionInfo = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(this.playphonekit.purchaseTransaction.Receipt));
					}
				}
				bsts.transactionQuantity = this.playphonekit.purchaseTransaction.Quantity;
				// marketProductID is billingID as text, so a billingID of 42 is stored as "42".
				bsts.marketProductID = iap.billingID.ToString();
				bsts.transactionProcess = BillingStatus.BillingProcess.Success;
				bsts.transactionStatus = BillingStatus.BillingMode.Purchased;
				this.error = null;
			}

		}else if(this.playphonekit.resultPurchase == PlayPhoneIAPKit.Result.CANCEL){
			bsts.transactionProcess = BillingStatus.BillingProcess.Canceled;
			bsts.transactionStatus = BillingStatus.BillingMode.Unknown;
			this.error = this.playphonekit.resultError;
		}else if(this.playphonekit.resultPurchase == PlayPhoneIAPKit.Result.ERROR){
			bsts.transactionProcess = BillingStatus.BillingProcess.Failed;
			bsts.transactionStatus = BillingStatus.BillingMode.Unknown;
			this.error = this.playphonekit.resultError;
		}
		this.isDone = true;
	}

	/// <summary>
	/// This market's list request takes a string argument and the number of MasterSamsungIAP
	/// entries, not the purchase ids themselves.
	/// </summary>
	private IEnumerator samsungapps_prepareStore(string[] purchase_id) {
		ScreenIndicator.Begin();
		this.samsungkit.BeginGetProductList("00", MasterSamsungIAP.Count);
		while(this.samsungkit.resultGetProductList == SamsungIAPKit.Result.WAIT) {
			yield return null;
		}
		ScreenIndicator.End();
		this.isDone = true;
		if(this.samsungkit.resultGetProductList == SamsungIAPKit.Result.ERROR){
			this.error = this.samsungkit.resultError;
		}else if(this.samsungkit.resultGetProductList == SamsungIAPKit.Result.SUCCESS){
			this.error = null;
		}
	}

	/// <summary>
	/// After a successful purchase, productID must also resolve through MasterSamsungIAP.Get, which
	/// supplies the itemID stored as marketProductID.
	/// </summary>
	private IEnumerator samsungapps_purchase(BillingStatus bsts) {
		yield return null;
		this.samsungkit.BeginPurchase(bsts.productID);
		while(this.samsungkit.resultPurchase == SamsungIAPKit.Result.WAIT) {
			yield return null;
		}
		if(this.samsungkit.resultPurchase == SamsungIAPKit.Result.SUCCESS){
			MasterSamsungIAP iap = MasterSamsungIAP.Get(bsts.productID);
			if(iap==null) {
				bsts.transactionProcess = BillingStatus.BillingProcess.Failed;
				bsts.transactionStatus = BillingStatus.BillingMode.Unknown;
				this.error = this.samsungkit.resultError;
			} else {
				bsts.transactionIdentifier = this.samsungkit.purchaseTransaction.mPurchaseId;
				// The receipt comes from the kit's purchaseOriginalJson and is stored as Base64 of
				// its UTF-8 bytes.
				bsts.base64TransactionInfo = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(this.samsungkit.purchaseOriginalJson));
				bsts.transactionQuantity = 1;
				bsts.marketProductID = iap.itemID.ToString();
				bsts.transactionProcess = BillingStatus.BillingProcess.Success;
				bsts.transactionStatus = BillingStatus.BillingMode.Purchased;
				this.error = null;
			}
		}else if(this.samsungkit.resultPurchase == SamsungIAPKit.Result.CANCEL){
			bsts.transactionProcess = BillingStatus.BillingProcess.Canceled;
			bsts.transactionStatus = BillingStatus.BillingMode.Unknown;
			this.error = this.samsungkit.resultError;
		}else if(this.samsungkit.resultPurchase == SamsungIAPKit.Result.ERROR){
			bsts.transactionProcess = BillingStatus.BillingProcess.Failed;
			bsts.transactionStatus = BillingStatus.BillingMode.Unknown;
			this.error = this.samsungkit.resultError;
		}
		this.isDone = true;
	}

	/// <summary>
	/// Waits one extra frame after the fetch, then ends ScreenIndicator and sets error before
	/// isDone.
	/// </summary>
	private IEnumerator windowsstore_prepareStore(string[] purchase_id) {
		ScreenIndicator.Begin();
		this.windowsstorekit.BeginGetProductList(purchase_id);
		while(this.windowsstorekit.resultGetProductList==WindowsStoreIAPKit.Result.WAIT) {
			yield return null;
		}
		yield return null;
		ScreenIndicator.End();
		if(this.windowsstorekit.resultGetProductList==WindowsStoreIAPKit.Result.ERROR){
			this.error = this.windowsstorekit.resultError;
		}else if(this.windowsstorekit.resultGetProductList==WindowsStoreIAPKit.Result.SUCCESS){
			this.error = null;
		}
		this.isDone = true;
	}

	/// <summary>
	/// Windows Store purchase flow, parallel to the Google Play one: fetch, reuse an unfulfilled
	/// purchase if one matches, else buy, then consume with the transaction id parsed as a Guid.
	/// </summary>
	private IEnumerator windowsstore_purchase(BillingStatus bsts) {
		bool purchaseskip = false;
		this.windowsstorekit.BeginGetProductList(new string[]{bsts.productID});
		while(this.windowsstorekit.resultGetProductList==WindowsStoreIAPKit.Result.WAIT) {
			yield return null;
		}
		yield return null;
		if(this.windowsstorekit.resultGetProductList==WindowsStoreIAPKit.Result.ERROR){
			bsts.transactionProcess = BillingStatus.BillingProcess.Failed;
			bsts.transactionStatus = BillingStatus.BillingMode.Unknown;
			this.error = this.windowsstorekit.resultError;
			this.isDone = true;
			yield break;
		} else if(this.windowsstorekit.resultGetProductList==WindowsStoreIAPKit.Result.SUCCESS && windowsstore_restore_billingstatus(bsts)){
			purchaseskip = true;
		} else {
			this.windowsstorekit.BeginPurchase(bsts.productID);
			while(this.windowsstorekit.resultPurchase==WindowsStoreIAPKit.Result.WAIT) {
				yield return null;
			}
			if(this.windowsstorekit.resultPurchase==WindowsStoreIAPKit.Result.CANCEL){
				bsts.transactionProcess = BillingStatus.BillingProcess.Canceled;
				bsts.transactionStatus = BillingStatus.BillingMode.Unknown;
				this.error = this.windowsstorekit.resultError;
				this.isDone = true;
				yield break;
			} else if(this.windowsstorekit.resultPurchase==WindowsStoreIAPKit.Result.ERROR){
				// An error containing "not fulfilled" (case-sensitive) leads to a refetch and
				// recovery from purchaseLists instead of failing.
				if(this.windowsstorekit.resultError != null && this.windowsstorekit.resultError.Contains("not fulfilled")) {
					yield return null;
					this.windowsstorekit.BeginGetProductList(new string[]{bsts.productID});
					while(this.windowsstorekit.resultGetProductList==WindowsStoreIAPKit.Result.WAIT) {
						yield return null;
					}
					yield return null;
					if(this.windowsstorekit.resultGetProductList==WindowsStoreIAPKit.Result.ERROR){
						bsts.transactionProcess = BillingStatus.BillingProcess.Failed;
						bsts.transactionStatus = BillingStatus.BillingMode.Unknown;
						this.error = this.windowsstorekit.resultError;
						this.isDone = true;
						yield break;
					} else if(this.windowsstorekit.resultGetProductList==WindowsStoreIAPKit.Result.SUCCESS){
						windowsstore_restore_billingstatus(bsts);
					}
					purchaseskip = true;
				} else {
					bsts.transactionProcess = BillingStatus.BillingProcess.Failed;
					bsts.transactionStatus = BillingStatus.BillingMode.Unknown;
					this.error = this.windowsstorekit.resultError;
					this.isDone = true;
					yield break;
				}
			} else if(this.windowsstorekit.resultPurchase==WindowsStoreIAPKit.Result.SUCCESS){
				// The transaction id is stored in Guid text form so it can be parsed back at
				// consume time.
				bsts.transactionIdentifier = this.windowsstorekit.purchaseTransaction.transactionId.ToString();
				bsts.base64TransactionInfo = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(this.windowsstorekit.purchaseTransaction.receiptXML));
				bsts.transactionQuantity = 1;
			}
		}
		yield return new WaitForSeconds(0.1f);
		yield return null;
		// transactionIdentifier must hold Guid text at this point; new Guid throws if it is null
		// or not in a Guid format.
		this.windowsstorekit.BeginConsume(bsts.productID, new System.Guid(bsts.transactionIdentifier));
		while(this.windowsstorekit.resultPurchase==WindowsStoreIAPKit.Result.WAIT) {
			yield return null;
		}
		if (this.windowsstorekit.resultPurchase == WindowsStoreIAPKit.Result.ERROR) {
			bsts.transactionProcess = BillingStatus.BillingProcess.Failed;
			// As on Google Play, ConsumeError means a fresh purchase whose consume failed, and
			// Unknown covers the skipped or recovered case.
			if(purchaseskip==false){
				bsts.transactionStatus = BillingStatus.BillingMode.ConsumeError;
			}else{
				bsts.transactionStatus = BillingStatus.BillingMode.Unknown;
			}
			this.error = this.windowsstorekit.resultError;
			this.isDone = true;
			yield break;
		}
		yield return null;
		bsts.transactionProcess = BillingStatus.BillingProcess.Success;
		bsts.transactionStatus = BillingStatus.BillingMode.Purchased;
		this.error = null;
		this.isDone = true;
	}

	/// <summary>
	/// Fetches the given products and fills bsts from a matching unfulfilled consumable; error is
	/// null on success even if nothing matched.
	/// </summary>
	private IEnumerator windowsstore_restorepurchase(string[] purchase_id, BillingStatus bsts) {
		ScreenIndicator.Begin();
		this.windowsstorekit.BeginGetProductList(purchase_id);
		while(this.windowsstorekit.resultGetProductList==WindowsStoreIAPKit.Result.WAIT) {
			yield return null;
		}
		yield return null;
		ScreenIndicator.End();
		if(this.windowsstorekit.resultGetProductList==WindowsStoreIAPKit.Result.ERROR){
			this.error = this.windowsstorekit.resultError;
		}else if(this.windowsstorekit.resultGetProductList==WindowsStoreIAPKit.Result.SUCCESS){
			windowsstore_restore_billingstatus(bsts);
			this.error = null;
		}
		this.isDone = true;
	}

	/// <summary>
	/// Fills bsts from windowsstorekit.purchaseLists. It matches first by transactionIdentifier
	/// against each entry's transactionId text, then by productID. Returns false for a null or
	/// empty list, or when neither pass matches.
	/// </summary>
	private bool windowsstore_restore_billingstatus(BillingStatus bsts) {
		List<UnfulfilledConsumableInfo> ps = this.windowsstorekit.purchaseLists;
		if(ps==null || ps.Count<=0){
			return false;
		}
		if( !string.IsNullOrEmpty(bsts.transactionIdentifier) ) {
			for(int i=0; i<ps.Count; ++i) {
				// The comparison is on the Guid's string form, so the stored identifier must use
				// the same format that ToString produces.
				if(ps[i].transactionId.ToString()==bsts.transactionIdentifier){
					bsts.productID = ps[i].productId;
					if(string.IsNullOrEmpty(bsts.base64TransactionInfo)) {
						// A receipt that is already present is kept; only an empty one is
						// replaced, with Base64 of the text "restore from TransactionId:" followed
						// by the product id.
						bsts.base64TransactionInfo = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("restore from TransactionId:"+bsts.productID));
					}
					bsts.transactionQuantity = 1;
					return true;
				}
			}
		}
		if( !string.IsNullOrEmpty(bsts.productID) ) {
			for(int i=0; i<ps.Count; ++i) {
				if(ps[i].productId==bsts.productID){
					bsts.productID = ps[i].productId;
					// Matching by product also sets transactionIdentifier, which the later consume
					// needs in order to build its Guid.
					bsts.transactionIdentifier = ps[i].transactionId.ToString();
					if(string.IsNullOrEmpty(bsts.base64TransactionInfo)) {
						bsts.base64TransactionInfo = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("restore from ProductID:"+bsts.productID));
					}
					bsts.transactionQuantity = 1;
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Consumes using the stored transactionIdentifier, which must parse as a Guid; no fetch or
	/// restore lookup runs first.
	/// </summary>
	private IEnumerator windowsstore_consume(BillingStatus bsts) {
		this.windowsstorekit.BeginConsume(bsts.productID, new System.Guid(bsts.transactionIdentifier));
		while(this.windowsstorekit.resultPurchase==WindowsStoreIAPKit.Result.WAIT) {
			yield return null;
		}
		if (this.windowsstorekit.resultPurchase == WindowsStoreIAPKit.Result.ERROR) {
			bsts.transactionProcess = BillingStatus.BillingProcess.Failed;
			bsts.transactionStatus = BillingStatus.BillingMode.Unknown;
			this.error = this.windowsstorekit.resultError;
			this.isDone = true;
			yield break;
		}
		yield return new WaitForSeconds(0.2f);
		yield return null;
		bsts.transactionProcess = BillingStatus.BillingProcess.Success;
		bsts.transactionStatus = BillingStatus.BillingMode.Purchased;
		this.error = null;
		this.isDone = true;
	}

	/// <summary>
	/// Finds the first GameObject tagged "nativepayment" and returns its bridge component. Returns
	/// null when no such object exists or when it has no StoreSDKBridge.
	/// </summary>
	public static StoreSDKBridge GetObjectInScene() {
		GameObject obj = GameObject.FindGameObjectWithTag("nativepayment");
		if(obj==null)return null;
		return obj.GetComponent<StoreSDKBridge>();
	}
}
