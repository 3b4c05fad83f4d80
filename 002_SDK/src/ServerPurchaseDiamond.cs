/*
 * Reports a completed in-app purchase to the server for one of several stores and records whether
 * the server allows it. Each StartComm_ method stops any running request and starts a
 * store-specific coroutine. Each coroutine adds the platform string, currency amounts, receipt
 * send count and market type, and posts to a store-specific endpoint. It then polls the shared
 * connection each frame and, on success, keeps the reply in receive and passes it to CheckAllow
 * before setting isDone. allowStatus is shared by all stores and is read by the caller after
 * isDone.
 */
using UnityEngine;
using System.Collections;
using System;

public class ServerPurchaseDiamond : BaseProtocol
{
	public ServerPurchaseDiamond()
	{
	}

	protected override void onAwake()
	{
		// Only onAwake resets the verdict to UnChecked. A failed request returns before
		// CheckAllow, so allowStatus keeps whatever an earlier request left.
		allowStatus = AllowStatus.UnChecked;
	}

	protected override void onHalt()
	{
		StopAllCoroutines();
	}


	public AllowStatus allowStatus{ get; set; }
	public enum AllowStatus
	{
		UnChecked = 0,		// 未チェック
		Allowed = 1,		// 許可される
		Forbidden = 2,		// 許可されない
		Error = 3,			// エラー
	}




	//------------------------------ iOS
	public void StartComm_iOS(BillingStatus bsts)
	{
		Halt();
		StartCoroutine(server_progress(bsts));
	}

	private IEnumerator server_progress(BillingStatus bsts)
	{
    	MiniJsonHashtable ht = new MiniJsonHashtable();
		// The iOS request puts the receipt fields under keys prefixed with "transaction.".
		// Quantity and currency values are added as they are, not through ToString as the other
		// stores do.
		ht.Add("transaction.productIdentifier", bsts.productID);
		ht.Add("transaction.transactionIdentifier", bsts.transactionIdentifier);
		ht.Add("transaction.base64EncodedTransactionReceipt", bsts.base64TransactionInfo);
		ht.Add("transaction.quantity", bsts.transactionQuantity);
		set_platform_param(ht);
		ht.Add("hard_currency", bsts.hard_currency);
		ht.Add("result_hard_currency", bsts.result_hard_currency);
   	    ht.Add("count", bsts.send_receipt_count.ToString());
   	    ht.Add("markettype", ((int)App.subMarketType).ToString());

    	sc.StartWWW("purchasediamond", ht);
    	while (!sc.isDone) {
    		yield return null;
    	}
    	ret = sc.ret;
		if (sc.error != null) {
			set_commerror(sc.error);
			yield break;
		}
    	
    	receive = sc.receive;


    	CheckAllow(receive);
    	
    	sc.Release();
		isDone = true;
	}
	
	/// <summary>
	/// For a device reporting operating system X and model Y, the value is "Android , X , Y". Every
	/// store path calls this once on a fresh table.
	/// </summary>
	private void set_platform_param(MiniJsonHashtable ht)
	{
		// platform (Universal)
		ht.Add("platform", "Android , " + SystemInfo.operatingSystem + " , " + SystemInfo.deviceModel);
	}

	private void CheckAllow(MiniJsonHashtable ht)
	{
		// A reply without an "allow" key counts as Allowed, so only an explicit value other than 0
		// marks the purchase Forbidden or Error.
		if(ht.ContainsKey("allow"))
		{
			// The value is unboxed as a double, so it must be stored as one; any other boxed type
			// throws InvalidCastException. After truncation 0 gives Allowed, 1 gives Forbidden and
			// anything else, such as 2, gives Error. A value of 0.5 truncates to 0 and counts as
			// Allowed.
			int val = (int)(double)ht["allow"];
			if(val == 0)
				allowStatus = AllowStatus.Allowed;
			else if(val == 1)
				allowStatus = AllowStatus.Forbidden;
			else
				allowStatus = AllowStatus.Error;
		}
		else
			allowStatus = AllowStatus.Allowed;
	}




	//------------------------------ GooglePlay
	public bool StartComm_GooglePlay(BillingStatus bsts)
	{
		Halt();

    	// The receipt is decoded here, before any coroutine starts. Malformed base64 makes
    	// Convert.FromBase64String throw FormatException out of this method after Halt has already
    	// run.
    	byte[] dat = Convert.FromBase64String(bsts.base64TransactionInfo);
    	string rawjson = System.Text.Encoding.UTF8.GetString(dat, 0, dat.Length);
    	
    	MiniJsonHashtable receipt_ht = googleplay_convertCurrentOrder(rawjson, bsts);
    	// A false return means the receipt did not parse or lacked a required field, and no
    	// request was sent.
    	if (receipt_ht == null) {
    		return false;
    	}
		StartCoroutine(server_progress_android(receipt_ht, bsts, rawjson));
		return true;
	}

	private IEnumerator server_progress_android(MiniJsonHashtable receipt_ht, BillingStatus bsts, string rawjson)
	{

	    MiniJsonHashtable ht = new MiniJsonHashtable();
		string funcname = "androidpurchasediamond";

		set_platform_param(ht);

		ht.Add("hard_currency", bsts.hard_currency.ToString());
		ht.Add("result_hard_currency", bsts.result_hard_currency.ToString());
   	    ht.Add("count", bsts.send_receipt_count.ToString());
   	    ht.Add("markettype", ((int)App.subMarketType).ToString());
    	// The server receives both the normalised order table and the decoded JSON text as it
    	// came, together with the store signature.
    	ht.Add("currentorders", receipt_ht);
   	    ht.Add("data", rawjson);
   	    ht.Add("signature", bsts.signature);

    	sc.StartWWW(funcname, ht);
    	while (!sc.isDone) {
    		yield return null;
    	}
    	ret = sc.ret;
		if (sc.error != null) {
			set_commerror(name + "通信エラー" + sc.error);
			yield break;
		}
    	
    	receive = sc.receive;


    	CheckAllow(receive);
    	
    	sc.Release();
		isDone = true;
	}

   	/// <summary>
   	/// Parses the decoded receipt and normalises it into the table sent as currentorders. A parse
   	/// failure, a null result, or a missing productId, orderId or purchaseState rejects it with
   	/// null. notificationId, packageName and purchaseTime get fallback values, and developerPayload
   	/// falls back to the billing id or "none".
   	/// </summary>
   	private MiniJsonHashtable googleplay_convertCurrentOrder(string receipt, BillingStatus bsts)
   	{
   		MiniJsonHashtable r = null;
   		try {
    		r = receipt.lkhashtableFromJson();
    	} catch {
    		return null;
    	}
   		if (r == null) {
   			return null;
   		}
   		if (!r.ContainsKey("productId")) {
   			return null;
   		}
   		if (!r.ContainsKey("orderId")) {
   			return null;
   		}
		if (!r.ContainsKey("notificationId")) {
			r.Add("notificationId", "none");
		}
		if (!r.ContainsKey("packageName")) {
			r.Add("packageName", "MISSING");
		}
		if (!r.ContainsKey("purchaseTime")) {
			// The fallback is the current UTC time, formatted with the server table format and the
			// invariant culture so the text does not depend on the device locale.
			r.Add("purchaseTime", DateTime.UtcNow.ToString(ConvServerTable.DateTimeFormat, System.Globalization.DateTimeFormatInfo.InvariantInfo));
		}
		if (r.ContainsKey("purchaseState")) {
			// purchaseState is re-added as its string form, so a numeric 0 in the receipt is sent
			// as "0".
			string pst = r["purchaseState"].ToString();
			r.Remove("purchaseState");
			r.Add("purchaseState", pst);
		} else {
			return null;
		}
		if (!r.ContainsKey("developerPayload")) {
			if (bsts.billingID != null) {
				r.Add("developerPayload", bsts.billingID);
			} else {
				r.Add("developerPayload", "none");
			}
		}
		return r;
   	}




	//------------------------------ Amazon App Store
	public void StartComm_AmazonAppStore(BillingStatus bsts)
	{
		Halt();

    	StartCoroutine(server_progress_amazonappstore(bsts));
	}

	private IEnumerator server_progress_amazonappstore(BillingStatus bsts)
	{
	    MiniJsonHashtable ht = new MiniJsonHashtable();
		string funcname = "amazonpurchasecurrency";

		set_platform_param(ht);


		ht.Add("hard_currency", bsts.hard_currency.ToString());
		ht.Add("result_hard_currency", bsts.result_hard_currency.ToString());
   	    ht.Add("count", bsts.send_receipt_count.ToString());
   	    ht.Add("markettype", ((int)App.subMarketType).ToString());
		ht.Add("productIdentifier", bsts.productID);
		ht.Add("quantity", bsts.transactionQuantity.ToString());
		// BillingStatus fields are reused under Amazon names: transactionIdentifier is sent as
		// purchaseToken and base64TransactionInfo as amazonUserid.
		ht.Add("purchaseToken", bsts.transactionIdentifier);
		ht.Add("amazonUserid", bsts.base64TransactionInfo);
		ht.Add("testmode", bsts.testmode.ToString());

    	sc.StartWWW(funcname, ht);
    	while (!sc.isDone) {
    		yield return null;
    	}
    	ret = sc.ret;
		if (sc.error != null) {
			set_commerror(name + "通信エラー" + sc.error);
			yield break;
		}
    	
    	receive = sc.receive;


    	CheckAllow(receive);
    	
    	sc.Release();
		isDone = true;
	}





	//------------------------------ Play Phone
	public void StartComm_PlayPhone(BillingStatus bsts, string userid)
	{
		Halt();

		// A missing user id is sent as an empty string rather than left out.
		if (userid == null) {
			userid = string.Empty;
		}
    	StartCoroutine(server_progress_playphone(bsts, userid));
	}

	private IEnumerator server_progress_playphone(BillingStatus bsts, string userid)
	{
	    MiniJsonHashtable ht = new MiniJsonHashtable();
		string funcname = "playphonepurchasecurrency";

		set_platform_param(ht);


		ht.Add("hard_currency", bsts.hard_currency.ToString());
		ht.Add("result_hard_currency", bsts.result_hard_currency.ToString());
   	    ht.Add("count", bsts.send_receipt_count.ToString());
   	    ht.Add("markettype", ((int)App.subMarketType).ToString());
		ht.Add("productIdentifier", bsts.productID);
		ht.Add("quantity", bsts.transactionQuantity.ToString());
		// Play Phone also gets the market-side product id as billingId next to productIdentifier,
		// and the receipt text as receiptResult.
		ht.Add("billingId", bsts.marketProductID);
		ht.Add("transactionId", bsts.transactionIdentifier);
		ht.Add("userId", userid);
		ht.Add("receiptResult", bsts.base64TransactionInfo);

    	sc.StartWWW(funcname, ht);
    	while (!sc.isDone) {
    		yield return null;
    	}
    	ret = sc.ret;
		if (sc.error != null) {
			set_commerror(name + "通信エラー" + sc.error);
			yield break;
		}
    	
    	receive = sc.receive;


    	CheckAllow(receive);
    	
    	sc.Release();
		isDone = true;
	}




	//------------------------------ Samsung Apps
	public void StartComm_SamsungApps(BillingStatus bsts)
	{
		Halt();
		
    	StartCoroutine(server_progress_samsungapps(bsts));
	}

	private IEnumerator server_progress_samsungapps(BillingStatus bsts)
	{
	    MiniJsonHashtable ht = new MiniJsonHashtable();
		string funcname = "samsungappspurchasecurrency";

    	// Here the receipt is decoded and parsed inside the coroutine. The parsed table is sent as
    	// currentorder without the field checks the Google Play path applies.
    	byte[] dat = Convert.FromBase64String(bsts.base64TransactionInfo);
    	string rawjson = System.Text.Encoding.UTF8.GetString(dat, 0, dat.Length);
    	MiniJsonHashtable receipt_ht = rawjson.lkhashtableFromJson();

		set_platform_param(ht);


		ht.Add("hard_currency", bsts.hard_currency.ToString());
		ht.Add("result_hard_currency", bsts.result_hard_currency.ToString());
   	    ht.Add("count", bsts.send_receipt_count.ToString());
   	    ht.Add("markettype", ((int)App.subMarketType).ToString());
		ht.Add("currentorder", receipt_ht);
		ht.Add("purchaseId", bsts.transactionIdentifier);
		ht.Add("productIdentifier", bsts.productID);
   	    ht.Add("quantity", bsts.transactionQuantity.ToString());

    	sc.StartWWW(funcname, ht);
    	while (!sc.isDone) {
    		yield return null;
    	}
    	ret = sc.ret;
		if (sc.error != null) {
			set_commerror(name + "通信エラー" + sc.error);
			yield break;
		}
    	
    	receive = sc.receive;


    	CheckAllow(receive);
    	
    	sc.Release();
		isDone = true;
	}




	//------------------------------ Windows Store
	public void StartComm_WindowsStore(BillingStatus bsts, string userid)
	{
		Halt();

		// Both null and an empty string end up as an empty string, so the userId key is always
		// added.
		if (string.IsNullOrEmpty(userid)) {
			userid = string.Empty;
		}
    	StartCoroutine(server_progress_windowsstore(bsts, userid));
	}

	private IEnumerator server_progress_windowsstore(BillingStatus bsts, string userid)
	{
	    MiniJsonHashtable ht = new MiniJsonHashtable();
		string funcname = "windowsstorepurchasecurrency";

		set_platform_param(ht);


		ht.Add("hard_currency", bsts.hard_currency.ToString());
		ht.Add("result_hard_currency", bsts.result_hard_currency.ToString());
   	    ht.Add("count", bsts.send_receipt_count.ToString());
   	    ht.Add("markettype", ((int)App.subMarketType).ToString());
		ht.Add("transactionId", bsts.transactionIdentifier);
		ht.Add("receiptResult", bsts.base64TransactionInfo);
		ht.Add("productIdentifier", bsts.productID);
		ht.Add("quantity", bsts.transactionQuantity.ToString());
		ht.Add("userId", userid);

    	sc.StartWWW(funcname, ht);
    	while (!sc.isDone) {
    		yield return null;
    	}
    	ret = sc.ret;
		if (sc.error != null) {
			set_commerror(name + "通信エラー" + sc.error);
			yield break;
		}
    	
    	receive = sc.receive;


    	CheckAllow(receive);
    	
    	sc.Release();
		isDone = true;
	}
}
