/*
 * Runs in-app purchases between a store bridge and the game server, blocking the screen with an
 * indicator and showing dialogs along the way. Initialize must be called first to supply the
 * dialog, the bridge and the common panel. PrepareStore loads product info once per process and
 * then replays pending transactions. Purchase checks the server, records a BillingStatus in
 * App.billingTransaction, saves, drives the store payment and passes a successful payment to
 * ReceiptServerSend, which has the server verify the receipt and credits the currency.
 * PurchaseReprocess resends receipts for transactions that are still open, and
 * App.currentBillingID marks the transaction in progress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InApplicationCharge : MonoBehaviour {
	const int BUTTON_GROUPINDEX = 0;
	const string dialog_ok = "Ok";
	const string dialog_yesno = "YesNo";
	const string dialog_retry = "YesNo";
		
	GenericDialog genericDialog;
	StoreSDKBridge storeBridge;
	GameObject pnCommon;

	/// <summary>
	/// Static, so store preparation succeeds at most once per process, and later calls go straight
	/// to replaying pending transactions. A failed attempt leaves it false, so the next call tries
	/// again.
	/// </summary>
	static bool isAlreadyStorePrepare = false;

	public void Initialize(GenericDialog dialog, StoreSDKBridge bridge, GameObject gocommon) {
		genericDialog = dialog;
		storeBridge = bridge;
		pnCommon = gocommon;
	}

	/// <summary>
	/// Every failure shows one OK dialog and ends the coroutine once the dialog closes, so callers
	/// get no error value.
	/// </summary>
	public IEnumerator PrepareStore() {
		if(!storeBridge.IsDoneInitialize()) {
			genericDialog.Open(dialog_ok, Text.Get("SHOP_ERR_NOTSUPPORT_IAP"));
			while(genericDialog.isOpen) {
				yield return null;
			}

			yield break;
		}

		//まだ準備されていなければ
		if(!isAlreadyStorePrepare) {
			MasterPurchase[] mps = MasterPurchase.GetAll();
			if(mps == null || mps.Length <= 0) {
				genericDialog.Open(dialog_ok, Text.Get("SHOP_ERROE_COMM_FAIL_DATA")); //"データに取得に失敗しました。"
				while(genericDialog.isOpen) {
					yield return null;
				}
				
				yield break;
			}
						
			MasterCurrencyShop[] mcs = MasterCurrencyShop.GetAll();
			if(mcs == null || mcs.Length <= 0) {
				genericDialog.Open(dialog_ok, Text.Get("SHOP_ERROE_COMM_FAIL_DATA")); //"データに取得に失敗しました。"
				while(genericDialog.isOpen) {
					yield return null;
				}
				
				yield break;
			}
						
			// Both normal and campaign product ids are sent, each only once, because Contains
			// keeps duplicates out: two shop rows that share a purchase_id add it once. 48 is only
			// the starting capacity.
			List<string> mcsids = new List<string>(48);
			for(int i = 0;i < mcs.Length;i++) {
				if(!mcsids.Contains(mcs[i].purchase_id)) {
					mcsids.Add(mcs[i].purchase_id);
				}
			}
			for(int i = 0;i < mcs.Length;i++) {
				if(!mcsids.Contains(mcs[i].campaign_purchase_id)) {
					mcsids.Add(mcs[i].campaign_purchase_id);
				}
			}
			
			storeBridge.PrepareStore(mcsids.ToArray());
			while(!storeBridge.isDone) {
				yield return null;
			}
			// Only a successful prepare updates SKU info from the purchase master and sets the
			// flag.
			if(storeBridge.error == null) {
				storeBridge.UpdateSKUInformation(mps);
				isAlreadyStorePrepare = true;
			} else {
				genericDialog.Open(dialog_ok, Text.Get("SHOP_ERROE_COMM_FAIL_DATA")); //"データに取得に失敗しました。"
				while(genericDialog.isOpen) {
					yield return null;
				}
				
				yield break;
			}
		}
		
		//以下の条件が揃ったら、復元処理を行う
		//未処理の取引が残っている
		if(App.billingTransaction.Count > 0) {
			yield return StartCoroutine(PurchaseReprocess());
		}

		yield break;
	}

	/// <summary>
	/// Every early exit after ScreenIndicator.Begin calls ScreenIndicator.End first, so the screen
	/// is not left blocked.
	/// </summary>
	public IEnumerator Purchase(MasterCurrencyShop mcs) {
		if(!storeBridge.CanMakePayment()) {
			genericDialog.Open(dialog_ok, Text.Get("SHOP_ERROR_NOTSUPPORT_IAP_" + (int)App.marketType));
			while(genericDialog.isOpen) {
				yield return null;
			}
			
			yield break;
		}

		//ブロックする
		ScreenIndicator.Begin();

		//ここで問題無いことを確認する
		ServerVersion srvver = GetComponent<ServerVersion>();
		// The version check runs before any transaction is recorded, so maintenance or a version
		// mismatch stops the purchase with nothing to clean up.
		srvver.StartComm(true);
		while(!srvver.isDone) {
			yield return null;
		}
		if(App.is_maintenanceMode) {
			ScreenIndicator.End();
			genericDialog.Open(dialog_ok, Text.Get("TITLE_WARNING_MAINTENANCE"), Text.Get("GENERICDIALOG_OK"));
			while(genericDialog.isOpen) {
				yield return null;
			}
			
			yield break;
		}

		if(srvver.error != null) {
			ScreenIndicator.End();
			if(App.is_versionNoneMatch) {
				//アップデートを要求する
				genericDialog.Open(dialog_ok, Text.Get("STARTUP_REQUIRE_APPVERSIONUP"), Text.Get("STARTUP_REQUIRE_APPVERSIONUP_OK"));
				while(genericDialog.isOpen) {
					yield return null;
				}
				yield return null;
				// On a version mismatch the market page opens after the dialog closes, and the
				// purchase still ends.
				App.OpenURLWithUserInfo("URL_MARKETDOWNLOAD_" + (int)App.subMarketType, null); //マーケットをアップデートさせる
				yield return new WaitForSeconds(1.0f);
			} else {
				genericDialog.Open(dialog_ok, Text.Get("SHOP_ERROR_COMM_FAIL")); //"通信に失敗しました。"
				while(genericDialog.isOpen) {
					yield return null;
				}
			}
			
			yield break;
		}
		
		
		//セーブがどうか
		ServerSave save = GetComponent<ServerSave>();
		save.StartComm(true, false, false, true);
		while(!save.isDone) {
			yield return null;
		}
		
		//サーバ時刻
		ServerSrvTime srvtime = GetComponent<ServerSrvTime>();
		srvtime.StartComm();
		while(!srvtime.isDone) {
			yield return null;
		}
		
		//IDを作成
		string bid = BillingTransaction.CreateBillingID(App.currentPlayer.player_id, srvtime.serverDateTimeUTC);
		
		//ログに加える
		BillingStatus bsts = App.billingTransaction.AddTransaction(bid);
		// A null result from AddTransaction ends the purchase without a dialog, after the screen
		// is unblocked.
		if(bsts == null) {
			ScreenIndicator.End();
			
			//もうデータ無し
			yield break;
		}
		App.currentBillingID = bid;
		bsts.requestDate = srvtime.serverDateTime;
		bsts.marketType = (int)App.subMarketType;
		bsts.send_receipt_count = 0; //初期化する
		
		//キャンペーン中か
		if(mcs.access.Contains(srvtime.serverDateTimeUTC)) {
			bsts.productID = mcs.campaign_purchase_id;
		} else {
			bsts.productID = mcs.purchase_id;
		}

		MasterPurchase mp = MasterPurchase.Get(bsts.productID);
		// The product is not in the purchase master, so the transaction just added is closed and
		// will not be replayed later.
		if(mp == null) {
			ScreenIndicator.End();
			App.billingTransaction.CloseTransaction(App.currentBillingID);
			App.currentBillingID = null;
			yield break;
		}
		
		string galabel = string.Empty;
		string prdid = bsts.productID;
		// hard_currency and result_hard_currency hold the balance before and after for whichever
		// currency the SKU grants, soft or hard.
		if(mp.type == MasterPurchase.SKUType.SoftCurrency) {
			bsts.hard_currency = App.currentPlayer.money.softCurrency;
			bsts.result_hard_currency = App.currentPlayer.money.softCurrency + mp.num;
			galabel = "銅銭表示";
			// A purchase that would push the balance above 2100000000 is refused before the store
			// is contacted. With 2099999000 owned and a pack of 5000, the sum 2100004000 is too
			// high and the transaction is closed.
			if(bsts.hard_currency + mp.num > 2100000000) {
				ScreenIndicator.End();
				App.billingTransaction.CloseTransaction(App.currentBillingID);
				App.currentBillingID = null;
				genericDialog.Open(dialog_ok, Text.Get("SHOP_ERROR_LIMITREACH_SOFTCURRENCY"));
				while(genericDialog.isOpen) {
					yield return null;
				}		
				
				yield break;
			}
		} else if(mp.type == MasterPurchase.SKUType.HardCurrency) {
			bsts.hard_currency = App.currentPlayer.money.hardCurrency;
			bsts.result_hard_currency = App.currentPlayer.money.hardCurrency + mp.num;
			galabel = "小判表示";
			if(bsts.hard_currency + mp.num > 2100000000) {
				ScreenIndicator.End();
				App.billingTransaction.CloseTransaction(App.currentBillingID);
				App.currentBillingID = null;
				genericDialog.Open(dialog_ok, Text.Get("SHOP_ERROR_LIMITREACH_HARDCURRENCY"));
				while(genericDialog.isOpen) {
					yield return null;
				}		
				
				yield break;
			}
		}
		
		// Saving before the store call writes the open transaction to disk, so an interrupted
		// payment is still there for PurchaseReprocess.
		SaveData.Save();

		AppGoogleAnalytics.SendEvent("店", prdid, galabel, App.currentPlayer.level);
			
		//フレームを矯正
		ScreenIndicator.End();
		// The frame rate is held at 5 while the store handles the payment, with two frames yielded
		// before the store call. It goes back to 0 one frame after the result arrives.
		Application.targetFrameRate = 5;
		yield return null;
		yield return null;
		
		//購入処理へ
		storeBridge.Purchase(bsts);
		// Polls until the bridge moves the status out of Process; there is no timeout.
		while(bsts.transactionProcess == BillingStatus.BillingProcess.Process) {
			yield return null;
		}
		yield return null; //一フレーム待つ
		Application.targetFrameRate = 0; //フレーム制限を外す
		yield return null;
			
		//トランザクションの状態を確認
		if(bsts.transactionProcess == BillingStatus.BillingProcess.Success) {
			ScreenIndicator.Begin();
			
			//サーバに課金させてもらうように通知
			App.currentPlayer.lastRealBuyDate = srvtime.serverDateTimeUTC;
			SaveData.Save();
			yield return StartCoroutine(ReceiptServerSend(mp, bsts));
			
			ScreenIndicator.End();
		} else if(bsts.transactionProcess == BillingStatus.BillingProcess.Canceled) {
			App.billingTransaction.CloseTransaction(App.currentBillingID);
			App.currentBillingID = null;
			SaveData.Save();
			
			// The AMAZONAPPSTORE market gets no cancel or failure dialog here.
			if(App.marketType != MarketType.AMAZONAPPSTORE) {
				genericDialog.Open(dialog_ok, Text.Get("SHOP_BUY_CANCEL")); //"キャンセルしました。"
				while(genericDialog.isOpen) {
					yield return null;
				}
			}
		} else if(bsts.transactionProcess == BillingStatus.BillingProcess.Failed) {
			// A consume error keeps the transaction open and saved so PurchaseReprocess can finish
			// it later. Any other failure closes it.
			if(bsts.transactionStatus == BillingStatus.BillingMode.ConsumeError) {
				SaveData.Save();
				
				if(App.marketType != MarketType.AMAZONAPPSTORE) {
					genericDialog.Open(dialog_ok, Text.Get("SHOP_ERROR_COMM_FAILCONSUME")); //"通信に失敗しました。本処理の途中経過は保持してあるので、復元処理に進みます。\n購入履歴の保持時間には期限がございます。お早めに復元処理を実行ください。"
					while(genericDialog.isOpen) {
						yield return null;
					}
				}
			} else {
				App.billingTransaction.CloseTransaction(App.currentBillingID);
				App.currentBillingID = null;
				SaveData.Save();
				
				if(App.marketType != MarketType.AMAZONAPPSTORE) {
					genericDialog.Open(dialog_ok, Text.Get("SHOP_ERROR_COMM_BUYINGFAIL")); //"決済に失敗しました。"
					while(genericDialog.isOpen) {
						yield return null;
					}
				}
			}
		}
		
		yield break;
	}
	
	/// <summary>
	/// Retries until the server answers or the user declines. Each pass adds one to
	/// send_receipt_count and starts the request for the current market. On error, the first dialog
	/// button loops again. Any other button shows the failure and clears currentBillingID without
	/// closing the transaction, so it stays pending for PurchaseReprocess.
	/// </summary>
	IEnumerator ReceiptServerSend(MasterPurchase mp, BillingStatus bsts) {
		ServerPurchaseDiamond purchase;

		//再送時はここから繰り返す
		while(true) {

		purchase = GetComponent<ServerPurchaseDiamond>();
		bsts.send_receipt_count++;
		ScreenIndicator.Begin();
		// The market branches differ only in which request they start and in whether the market
		// user id is passed, which two of them do.
		if(App.marketType == MarketType.APPSTORE) {
			purchase.StartComm_iOS(bsts);
			while(!purchase.isDone) {
				yield return null;
			}
			if(purchase.error != null) {
				ScreenIndicator.End();
				
				genericDialog.Open(dialog_retry, Text.Get("SHOP_ERROR_COMM_FAIL")); //"通信に失敗しました。"
				while(genericDialog.isOpen) {
					yield return null;
				}

				if(genericDialog.lastButton == GenericDialog.ButtonType.First) {
					continue;
				} else {
					genericDialog.Open(dialog_ok, Text.Get("SHOP_ERROR_COMM_BUYINGFAIL")); //"決済に失敗しました。"
					while(genericDialog.isOpen) {
						yield return null;
					}
					App.currentBillingID = null;
					
					yield break;
				}
			}
		} else if(App.marketType == MarketType.GOOGLEPLAY) {
			// Here the request can be refused before it starts. The dialog then shows the billing
			// ID and the transaction identifier, and the transaction is left open.
			if(!purchase.StartComm_GooglePlay(bsts)) {
				string curid = App.currentBillingID;
				App.currentBillingID = null;
				ScreenIndicator.End();
				genericDialog.Open(dialog_ok, "broken transaction receipt: " + curid + "\n" + bsts.transactionIdentifier);
				while(genericDialog.isOpen) {
					yield return null;
				}		
				
				yield break;
			}
			while(!purchase.isDone) {
				yield return null;
			}
			if(purchase.error != null) {
				ScreenIndicator.End();
				
				genericDialog.Open(dialog_retry, Text.Get("SHOP_ERROR_COMM_FAIL")); //"通信に失敗しました。"
				while(genericDialog.isOpen) {
					yield return null;
				}

				if(genericDialog.lastButton == GenericDialog.ButtonType.First) {
					continue;
				} else {
					genericDialog.Open(dialog_ok, Text.Get("SHOP_ERROR_COMM_BUYINGFAIL")); //"決済に失敗しました。"
					while(genericDialog.isOpen) {
						yield return null;
					}
					App.currentBillingID = null;
					
					yield break;
				}
			}
		} else if(App.marketType == MarketType.AMAZONAPPSTORE) {
			purchase.StartComm_AmazonAppStore(bsts);
			while(!purchase.isDone) {
				yield return null;
			}
			if(purchase.error != null) {
				ScreenIndicator.End();
				
				genericDialog.Open(dialog_retry, Text.Get("SHOP_ERROR_COMM_FAIL")); //"通信に失敗しました。"
				while(genericDialog.isOpen) {
					yield return null;
				}

				if(genericDialog.lastButton == GenericDialog.ButtonType.First) {
					continue;
				} else {
					genericDialog.Open(dialog_ok, Text.Get("SHOP_ERROR_COMM_BUYINGFAIL")); //"決済に失敗しました。"
					while(genericDialog.isOpen) {
						yield return null;
					}
					App.currentBillingID = null;
					
					yield break;
				}
			}
		} else if(App.IsPlayPhonePlatform) {
			purchase.StartComm_PlayPhone(bsts, App.loginPlayer.marketUserID);
			while(!purchase.isDone) {
				yield return null;
			}
			if(purchase.error != null) {
				ScreenIndicator.End();
				
				genericDialog.Open(dialog_retry, Text.Get("SHOP_ERROR_COMM_FAIL")); //"通信に失敗しました。"
				while(genericDialog.isOpen) {
					yield return null;
				}

				if(genericDialog.lastButton == GenericDialog.ButtonType.First) {
					continue;
				} else {
					genericDialog.Open(dialog_ok, Text.Get("SHOP_ERROR_COMM_BUYINGFAIL")); //"決済に失敗しました。"
					while(genericDialog.isOpen) {
						yield return null;
					}
					App.currentBillingID = null;
					
					yield break;
				}
			}
		} else if(App.marketType == MarketType.SAMSUNGAPPS) {
			purchase.StartComm_SamsungApps(bsts);
			while(!purchase.isDone) {
				yield return null;
			}
			if(purchase.error != null) {
				ScreenIndicator.End();
				
				genericDialog.Open(dialog_retry, Text.Get("SHOP_ERROR_COMM_FAIL")); //"通信に失敗しました。"
				while(genericDialog.isOpen) {
					yield return null;
				}

				if(genericDialog.lastButton == GenericDialog.ButtonType.First) {
					continue;
				} else {
					genericDialog.Open(dialog_ok, Text.Get("SHOP_ERROR_COMM_BUYINGFAIL")); //"決済に失敗しました。"
					while(genericDialog.isOpen) {
						yield return null;
					}
					App.currentBillingID = null;
					
					yield break;
				}
			}
		} else if(App.marketType == MarketType.WINDOWSSTORE) {
			purchase.StartComm_WindowsStore(bsts, App.loginPlayer.marketUserID);
			while(!purchase.isDone) {
				yield return null;
			}
			if(purchase.error != null) {
				ScreenIndicator.End();
				
				genericDialog.Open(dialog_retry, Text.Get("SHOP_ERROR_COMM_FAIL")); //"通信に失敗しました。"
				while(genericDialog.isOpen) {
					yield return null;
				}

				if(genericDialog.lastButton == GenericDialog.ButtonType.First) {
					continue;
				} else {
					genericDialog.Open(dialog_ok, Text.Get("SHOP_ERROR_COMM_BUYINGFAIL")); //"決済に失敗しました。"
					while(genericDialog.isOpen) {
						yield return null;
					}
					App.currentBillingID = null;
					
					yield break;
				}
			}
		}

		// Leaves the retry loop once a request has finished without error.
		break;
		}
		
		// A forbidden receipt closes the transaction and saves, so the receipt is not sent again.
		if(purchase.allowStatus == ServerPurchaseDiamond.AllowStatus.Forbidden) {
			App.billingTransaction.CloseTransaction(App.currentBillingID);
			App.currentBillingID = null;
			SaveData.Save();
			ScreenIndicator.End();
			genericDialog.Open(dialog_ok, Text.Get("SHOP_ERROR_PURCHASE_INVALID")); //"領収書が不正です"
			while(genericDialog.isOpen) {
				yield return null;
			}
			
			yield break;
		}
		
		// When allowed, the currency and spend statistics are credited first. Then the transaction
		// is closed, the time stamp committed, and the game saved locally and to the server before
		// the status displays refresh.
		if(purchase.allowStatus == ServerPurchaseDiamond.AllowStatus.Allowed) {
			if(mp.type == MasterPurchase.SKUType.SoftCurrency) {
				App.currentPlayer.IncreaseMoney(mp.num, 0);
				
				//統計情報
				App.statistics.buySoftCurrency += mp.num;
				App.statistics.totalSpend += mp.cost_yen;

				AppGoogleAnalytics.SendEvent("店", bsts.productID, "銅銭購入", App.currentPlayer.level);
			} else if(mp.type == MasterPurchase.SKUType.HardCurrency) {
				App.currentPlayer.IncreaseMoney(0, mp.num);
				
				//統計情報
				App.statistics.buyHardCurrency += mp.num;
				App.statistics.totalSpend += mp.cost_yen;

				AppGoogleAnalytics.SendEvent("店", bsts.productID, "小判購入", App.currentPlayer.level);

				//tapjoy
				AppTapjoy tapjoy = AppTapjoy.GetObjectInScene();
				if(tapjoy != null) {
					tapjoy.SetIAPUserFlag(true);
				}
			}
						
			//終了処理
			App.billingTransaction.CloseTransaction(App.currentBillingID);
			App.currentBillingID = null;
			GameTimeStatisticsManager.CommitTimeStamp();
			
			//ゲームの部分をセーブ
			SaveData.Save();
			ServerSave save = GetComponent<ServerSave>();
			save.StartComm(true, false, false, true);
			while(!save.isDone) {
				yield return null;
			}
			
			ScreenIndicator.End();
			
			//画面リフレッシュ
			GameStatusText.ChildsRefresh(pnCommon.gameObject);
			GameStatusProgress.ChildsRefresh(pnCommon.gameObject);
						
			//EE-LINE広告
			if(App.unlock.GetRaw("UNLOCK_EELINEUSER") != 0 &&
				App.unlock.GetRaw("UNLOCK_EELINECPA1") != 0) {
				eeafPlugin.CPA(App.EELINE_CSID, "2", App.currentPlayer.player_id, mp.cost_yen.ToString());
			}

			if(App.marketType != MarketType.AMAZONAPPSTORE) {
				genericDialog.Open(dialog_ok, Text.Get("SHOP_BUY_COMPLETE")); //"決済が完了しました。"
				while(genericDialog.isOpen) {
					yield return null;
				}
			}
		} else {
			// Any other status leaves the transaction open, so a later PurchaseReprocess can send
			// the receipt again.
			ScreenIndicator.End();
			genericDialog.Open(dialog_ok, Text.Get("SHOP_ERROR_COMM_FAIL")); //"通信に失敗しました。"
			while(genericDialog.isOpen) {
				yield return null;
			}
		}
	}
	
	//購入処理復元
	public IEnumerator PurchaseReprocess() {
		//受け取りを完了していない購入を探して、サーバに再送する
		//本来ならば、これらは自動で消費するのだが、
		//ネットワークに接続していないと繋がってくれないので困った次第
		BillingStatus[] blist = App.billingTransaction.BillingStatus;
		for(int i = 0;i < blist.Length;i++) {
			MasterPurchase mp = MasterPurchase.Get(blist[i].productID);
			if(mp == null) {
				//もうこの購入処理は的外れ
				App.billingTransaction.CloseTransaction(blist[i].billingID);
				
				continue;
			}
			
			if(App.marketType == MarketType.GOOGLEPLAY) {
				//Google Playを復元
				MasterPurchase[] mps = MasterPurchase.GetAll();
				if(mps == null || mps.Length <= 0) {
					continue;
				}
				
				string[] mpsids = new string[mps.Length];
				for(int j = 0;j < mpsids.Length;j++) {
					mpsids[j] = mps[j].purchase_id;
				}
					
				//Google Play市場に繋げて、商品情報を復元する
				storeBridge.RestorePurchase(mpsids, blist[i]);
				while(!storeBridge.isDone) {
					yield return null;
				}

				if(storeBridge.error != null) {
					continue;
				}
				
				if(blist[i].IsInvalidTransaction()) {
					App.billingTransaction.CloseTransaction(blist[i].billingID);
					continue;
				}
				
				// Saves the restored state before the consume call.
				SaveData.Save();
				
				//Google Playで消費処理を走らせる
				storeBridge.IAB_Consume(blist[i]);
				while(!storeBridge.isDone) {
					yield return null;
				}
			} else {
				//何もせずにコミット
				if(blist[i].IsInvalidTransaction()) {
					App.billingTransaction.CloseTransaction(blist[i].billingID);
				}					
				continue;
			}
			
			//処理中の課金IDを設定してサーバに送信する
			App.currentBillingID = blist[i].billingID;
			// Each send is awaited in turn, so only one receipt is being processed at a time, with
			// currentBillingID pointing at it.
			yield return StartCoroutine(ReceiptServerSend(mp, blist[i]));
			//一瞬くらい停止させていたほうがいいだろう
			yield return null;
		}
	}
}
