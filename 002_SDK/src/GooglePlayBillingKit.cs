// Google Play billing kit. There is no Google Play store here: every request ends in ERROR
// "not supported" at once, so nothing is ever paid.
using UnityEngine;
using System.Collections.Generic;

public class GooglePlayBillingKit : MonoBehaviour
{
	public enum Result
	{
		WAIT=0,
		SUCCESS,
		ERROR,
		CANCEL,
	};

	/// <summary>
	/// 1 once billing is set up (StoreSDKBridge then allows payment); it never is here.
	/// </summary>
	public static int InitializeMode { get; private set; }

	public Result   resultPurchase  { get; private set; }
	public Result   resultGetProductList  { get; private set; }
	public string   resultError 	{ get; private set; }

	/**
	 * 購入結果
	 */
	public GooglePurchase purchaseTransaction;

	/**
	 * 取得した商品リスト
	 */
	public List<GoogleSkuInfo> productLists;

	/**
	 * 所持している購入(未消費)
	 */
	public List<GooglePurchase> purchaseLists { get; private set; }

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		resultPurchase = Result.WAIT;
		resultGetProductList = Result.WAIT;
		resultError = null;
		productLists = null;
		purchaseLists = null;
	}

	/// <summary>
	/// 商品リストと所持購入をロードする
	/// </summary>
	public void BeginGetProductList(string[] productIdentifiers)
	{
		productLists = null;
		purchaseLists = null;
		resultError = "not supported";
		resultGetProductList = Result.ERROR;
	}

	/// <summary>
	/// 購入処理の開始
	/// </summary>
	public void BeginPurchase(string productId, string developerPayload)
	{
		purchaseTransaction = null;
		resultError = "not supported";
		resultPurchase = Result.ERROR;
	}

	/// <summary>
	/// 消費処理の開始 (結果は resultPurchase)
	/// </summary>
	public void BeginConsume(string productId)
	{
		resultError = "not supported";
		resultPurchase = Result.ERROR;
	}
}
