// PlayPhone in-app purchase kit. There is no PlayPhone store here: payment is never possible and
// every request ends in ERROR "not supported" at once.
using UnityEngine;
using System.Collections.Generic;

public class PlayPhoneIAPKit : MonoBehaviour
{
	public enum Result
	{
		WAIT=0,
		SUCCESS,
		ERROR,
		CANCEL,
	};

	public Result   resultPurchase  { get; private set; }
	public Result   resultGetProductList  { get; private set; }
	public string   resultError 	{ get; private set; }

	/**
	 * 購入結果
	 */
	public PlayPhonePurchase purchaseTransaction;

	/**
	 * 取得した商品リスト
	 */
	public List<PlayPhoneProduct> productLists;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		resultPurchase = Result.WAIT;
		resultGetProductList = Result.WAIT;
		resultError = null;
		productLists = null;
	}

	public bool CanMakePayment()
	{
		return false;
	}

	/// <summary>
	/// 商品リストをロードする
	/// </summary>
	public void BeginGetProductList(string[] productIdentifiers)
	{
		productLists = null;
		resultError = "not supported";
		resultGetProductList = Result.ERROR;
	}

	/// <summary>
	/// 購入処理の開始
	/// </summary>
	public void BeginPurchase(string productIdentifier)
	{
		purchaseTransaction = null;
		resultError = "not supported";
		resultPurchase = Result.ERROR;
	}
}
