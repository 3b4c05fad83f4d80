/*
 * Handles the Shop tab: currency packs, energy refill, experience purchase, the Tapjoy offer wall
 * and page scrolling. Each purchase button locks button group 0 before starting its coroutine, and
 * that coroutine unlocks it on each of its exit paths. Opening the tab first credits any pending
 * Tapjoy points. It then waits for the store to be prepared before the tab animation goes on.
 */
using System;
using System.Collections;
using UnityEngine;

public partial class MenuControl : MonoBehaviour {
	private void menupage_shop_flow(string uiname, int groupIndex, ButtonFlowBase ui) {
		if (uiname == "btnShop0" ||
			uiname == "btnShop1" ||
			uiname == "btnShop2" ||
			uiname == "btnShop3" ||
			uiname == "btnShop4" ||
			uiname == "btnShop5" ||
			uiname == "btnShop6" ||
			uiname == "btnShop7" ||
			uiname == "btnShop8" ||
			uiname == "btnShop9" ||
			uiname == "btnShop10" ||
			uiname == "btnShop11") {
			// The button's UI_value is its shop slot. A slot with no MasterCurrencyShop entry does
			// nothing and does not lock the group.
			int id = ui.UI_value;
			MasterCurrencyShop mcs = MasterCurrencyShop.GetFromShopPositon(id);
			if (mcs != null) {
				ButtonManager.Lock(BUTTON_GROUPINDEX);
				StartCoroutine(tabpanel_shop_purchase(mcs));
			}
		} else if (uiname == "btnShopEnergyCharge") {
			ButtonManager.Lock(BUTTON_GROUPINDEX);
			StartCoroutine(menushop_energycharge("店タブ"));
		} else if (uiname == "btnShopExpCharge") {
			ButtonManager.Lock(BUTTON_GROUPINDEX);
			StartCoroutine(menushop_expcharge(App.GAME_EXPCHARGE_ITEMID));
		} else if (uiname == "btnShopFreeCurrency") {
			ButtonManager.Lock(BUTTON_GROUPINDEX);
			StartCoroutine(tapjoy_offerwall_freecurrency());
		} else if (uiname == "btnShopShikinkessai") {
			AppGoogleAnalytics.SendEvent("店", "特定商取引法", string.Empty, 0);
			if (App.publisherType == PublisherType.LINKKIT) {
				Application.OpenURL(Text.Get("URL_SHIKINKESSAI"));
			} else if (App.publisherType == PublisherType.WAKUWAKU) {
				Application.OpenURL(Text.Get("URL_SHIKINKESSAI_ALBERIO"));
			}
		} else if (uiname == "btnShopPageR") {
			// Kept within 0..1 whatever shopPageType gives for the page count.
			shop_currentpage++;
			if (shop_currentpage > 1) {
				shop_currentpage = 1;
			}
			StartCoroutine(scroll_animation_pagechange(shop_currentpage));
		} else if (uiname == "btnShopPageL") {
			shop_currentpage--;
			if (shop_currentpage < 0) {
				shop_currentpage = 0;
			}
			StartCoroutine(scroll_animation_pagechange(shop_currentpage));
		}
	}

	public GameObject shop_cursor_r;

	private int shop_currentpage;

	/// <summary>
	/// With shopPageType 0 the shop has one page (see TabTypeToInfo), so the right arrow is hidden.
	/// The banner ad is stopped while the shop is shown.
	/// </summary>
	private void tabpanel_bringprepare_shop(PagePanel pagepanel, int currentpage) {
		shop_currentpage = 0;
		if (App.shopPageType == 0) {
			shop_cursor_r.SetActive(false);
		}
		
		AdvertiseView.End();
	}

	/// <summary>
	/// Returns true when the tab animation must wait, and tabpanel_shop_storeprepare calls
	/// tabpanel_restart when it is done. Without a store bridge there is nothing to wait for.
	/// </summary>
	private bool shop_initialize(PagePanel pagepanel, int currentpage) {
		shop_currentpage = 0;

		if (storeBridge == null) {
			return false;
		}

		StartCoroutine(tabpanel_shop_storeprepare());
		return true;
	}

	/// <summary>
	/// Static, so it keeps its value across MenuControl instances. It records that the offer wall
	/// was opened, so the next shop opening or menu start converts points even when the known
	/// balance is zero.
	/// </summary>
	private static bool isLastRewardOfferShow = false;
	/// <summary>
	/// Set when the offer wall flow starts and cleared once points are credited or the connection
	/// fails. Closing the Shop tab while it is set may send a Tapjoy event.
	/// </summary>
	private bool isLastRewardOfferGetPoints = false;
	
	private IEnumerator tabpanel_shop_storeprepare() {
		ButtonManager.Lock(BUTTON_GROUPINDEX);
		
		// オフライン中の付与ポイントがあればポイント付与、オファーウォール見てきた場合は付与
		if (App.TAPJOY_ENABLE && tapjoy.isInitialize) {
			if (tapjoy.TapPoint > 0 || isLastRewardOfferShow == true) {
				yield return StartCoroutine(tapjoy_rewardpointtohardcurrency("オフライン付与", false, tapjoy));
			}
		}
		
		yield return StartCoroutine(inappCharge.PrepareStore());
		tabpanel_restart();
		ButtonManager.Unlock(BUTTON_GROUPINDEX);
	}

	/// <summary>
	/// inappCharge.Purchase runs the store dialog and the currency grant. This coroutine only
	/// releases the lock, the indicator and the resume block afterwards.
	/// </summary>
	private IEnumerator tabpanel_shop_purchase(MasterCurrencyShop mcs) {
		isDenyResumeAction = true;
		yield return StartCoroutine(inappCharge.Purchase(mcs));
		ButtonManager.Unlock(BUTTON_GROUPINDEX);
		ScreenIndicator.End();
		isDenyResumeAction = false;
	}
	
	/// <summary>
	/// Energy is first recovered from server time, so only a real remaining shortfall leads to the
	/// paid question. analyticsCategory names the caller in the analytics event. If the player
	/// declines, a Tapjoy event is sent, chosen by whether the server date is Saturday or Sunday in
	/// local time.
	/// </summary>
	private IEnumerator menushop_energycharge(string analyticsCategory) {
		Player pl = App.currentPlayer;

		if (pl.energy >= pl.energyMax) {
			ButtonManager.Unlock(BUTTON_GROUPINDEX);
			yield break;
		}

		ServerSrvTime srvtime = GetComponent<ServerSrvTime>();

		srvtime.StartComm();
		while (!srvtime.isDone) {
			yield return null;
		}
		if (srvtime.error != null) {
			genericDialog.Open(dialog_ok, Text.Get("SHOP_ERROR_COMM_FAIL"));
			while (genericDialog.isOpen) {
				yield return null;
			}
			ButtonManager.Unlock(BUTTON_GROUPINDEX);
			yield break;
		}

		int tim;
		pl.RecoveryEnergy(srvtime.serverDateTimeUTC, true, out tim);
		GameStatusText.ChildsRefresh(pnCommon.gameObject);
		GameStatusProgress.ChildsRefresh(pnCommon.gameObject);

		if (pl.energy >= pl.energyMax) {
			ButtonManager.Unlock(BUTTON_GROUPINDEX);
			yield break;
		}

		genericDialog.Open("YesNo", string.Format(Text.Get("SHOP_DIALOG_ENERGYCHARGE"), App.GAME_ENERGYCHARGE_HARDCURRENCY_COST));
		while (genericDialog.isOpen) {
			yield return null;
		}
		if (genericDialog.lastButton != 0) {
			if (App.TAPJOY_ENABLE) {
				System.DateTime dt = srvtime.serverDateTimeUTC.ToLocalTime();
				if (dt.DayOfWeek == System.DayOfWeek.Saturday || dt.DayOfWeek == System.DayOfWeek.Sunday) {
					yield return StartCoroutine(tapjoyevent_send(App.TAPJOY_EVENTNAME_3, null));
				} else {
					yield return StartCoroutine(tapjoyevent_send(App.TAPJOY_EVENTNAME_2, null));
				}
			}
			
			ButtonManager.Unlock(BUTTON_GROUPINDEX);
			yield break;
		}

		if (pl.money.hardCurrency < App.GAME_ENERGYCHARGE_HARDCURRENCY_COST) {
			if (App.TAPJOY_ENABLE) {
				genericDialog.Open(dialog_ok, Text.Get("SHOP_LESS_ENERGYCHARGE"));
			} else {
				genericDialog.Open(dialog_ok, Text.Get("SHOP_LESS_ENERGYCHARGE_WITHOUTTAPJOY"));
			}
			while (genericDialog.isOpen) {
				yield return null;
			}
			
			ButtonManager.Unlock(BUTTON_GROUPINDEX);
			yield break;
		}

		// Energy is filled to max, then recovery runs again with the same server time. The server
		// notice below is started but not awaited, and battle_stagestart halts it before its own
		// next request.
		pl.DecreaseMoney(0, App.GAME_ENERGYCHARGE_HARDCURRENCY_COST);
		pl.IncreaseEnergy(pl.energyMax);
		pl.RecoveryEnergy(srvtime.serverDateTimeUTC, true, out tim);

		GameTimeStatisticsManager.CommitTimeStamp();
		SaveData.Save();

		ScreenIndicator.Begin();

		ServerBuyItem buy = GetComponent<ServerBuyItem>();
		buy.StartComm(App.GAME_ENERGYFULLCHARGE_SERVERNOTIFY_ITEMID, 1);
		AppGoogleAnalytics.SendEvent("店", "行動力回復", analyticsCategory, pl.level);

		ScreenIndicator.End();

		GameStatusText.ChildsRefresh(pnCommon.gameObject);
		GameStatusProgress.ChildsRefresh(pnCommon.gameObject);

		ButtonManager.Unlock(BUTTON_GROUPINDEX);
	}

	/// <summary>
	/// Only hard currency is compared with the price, but both the soft and hard prices are
	/// charged. The item's special_power is added as experience. When levels are gained, energy is
	/// refilled and the bonusCurrency of each new level is paid, the same sum
	/// tabpanel_levlup_dialog then displays.
	/// </summary>
	private IEnumerator menushop_expcharge(string item_id) {
		Player pl = App.currentPlayer;
		
		MasterItem itm = MasterItem.Get(item_id);
		if (itm == null) {
			ButtonManager.Unlock(BUTTON_GROUPINDEX);
			yield break;
		}
		
		genericDialog.Open("YesNo", string.Format(Text.Get("SHOP_DIALOG_EXPCHARGE"), itm.price.hardCurrency));
		while (genericDialog.isOpen) {
			yield return null;
		}
		if (genericDialog.lastButton != 0) {
			ButtonManager.Unlock(BUTTON_GROUPINDEX);
			yield break;
		}
		
		if (pl.money.hardCurrency < itm.price.hardCurrency) {
			genericDialog.Open(dialog_ok, Text.Get("SHOP_LESS_EXPCHARGE"));
			while (genericDialog.isOpen) {
				yield return null;
			}
			
			ButtonManager.Unlock(BUTTON_GROUPINDEX);
			yield break;
		}
		
		pl.DecreaseMoney(itm.price.softCurrency, itm.price.hardCurrency);
		int beforeLevel = pl.level;
		
		int upLevel = pl.IncreaseExp((long)itm.special_power);
		if (upLevel > 0) {
			int bc = 0;
			for (int ix = beforeLevel + 1; ix <= pl.level; ix++) {
				MasterPlayerLevelUp flv = MasterPlayerLevelUp.Get(ix);
				if (flv != null) {
					bc += flv.bonusCurrency;
				}
			}
			//レベルアップでエネルギー回復。
			pl.energy = pl.energyMax;
			pl.IncreaseMoney(0, bc);
		}
		
		GameTimeStatisticsManager.CommitTimeStamp();
		SaveData.Save();
		
		ScreenIndicator.Begin();
		
		ServerBuyItem buy = GetComponent<ServerBuyItem>();
		buy.StartComm(App.GAME_EXPCHARGE_ITEMID, 1);
		AppGoogleAnalytics.SendEvent("店", "経験値増加", "店タブ", beforeLevel);
		
		ScreenIndicator.End();
		
		GameStatusText.ChildsRefresh(pnCommon.gameObject);
		GameStatusProgress.ChildsRefresh(pnCommon.gameObject);
		
		if (upLevel > 0) {
			yield return StartCoroutine(tabpanel_levlup_dialog(beforeLevel, pl.level));
		}
		
		ButtonManager.Unlock(BUTTON_GROUPINDEX);
	}

	/// <summary>
	/// Assigned to tapjoy.eventCurrencyEarned in Start and cleared in scene_close; its body does
	/// nothing with the message.
	/// </summary>
	private void menushop_currencyearned(string message) {
	}
}
