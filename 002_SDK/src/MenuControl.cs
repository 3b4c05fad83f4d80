/*
 * Controls the main menu scene: scroll-styled tabs (battle, upgrade, set, shop, other with its
 * subpages, and game result) that slide in and out, with one page panel per tab. Start subscribes
 * every tab's flow handler to ButtonFlowBase.flowEvent, so each press reaches all handlers and
 * each reacts only to its own names. scene_proc then opens the result tab or a menu tab and
 * handles pending purchases, login bonus and the tutorial prompt. Tab changes go through
 * scroll_animation_open, which closes the current tab, may wait for an asynchronous
 * tabpanel_initialize, runs the tab's bringprepare and slides the new tab open. ButtonManager
 * group 0 and isDenyResumeAction keep coroutines from overlapping and gate Escape and the resume
 * ad.
 */
using System;
using System.Collections;
using UnityEngine;

public partial class MenuControl : MonoBehaviour {
	/// <summary>
	/// Group index 0 is the group that ButtonManager.Lock and Unlock use throughout this class; while
	/// it is locked, menu input and the Escape handler are held off.
	/// </summary>
	private const int BUTTON_GROUPINDEX = 0;

	private const string dialog_ok = "Ok";
	private const string dialog_yesno = "YesNo";
	private const string dialog_retry = "YesNo";

	/// <summary>
	/// Two columns of RANKING_SCOREROW_NUM rows make one ranking page, so RANKING_SCOREINPAGE_NUM
	/// must be twice it. Rows are RANKING_SCOREROW_HEIGHT units apart.
	/// </summary>
	private const int RANKING_SCOREROW_NUM = 10;
	private const int RANKING_SCOREINPAGE_NUM = 20;
	private const int RANKING_SCOREROW_HEIGHT = 25;

	// TAB画面
	public MenuScrolls scrolls;
	public Transform[] scrollTab;
	/// <summary>
	/// Filled in Start from each scroll tab's children, indexed by the ids from TabTypeToInfo.
	/// </summary>
	private EFXUVScroll[] scrollTabUV;
	private PackedSprite[] scrollTabBorder;
	public Transform scrollLeftAnchor;
	public Transform scrollRightAnchor;
	public Renderer scrollShadow;

	public PagePanel[] pnTabPages;
	public PagePanel[] pnOptionPages;

	public UIPanel pnCommon;
	public UIPanel pnTabMenu;
	public UIPanel pnLoginBonus;
	public UIPanel pnBlackout;
	public UIPanel pnHelpView;
	public UIPanel pnToTitle;
	public UIPanel pnScrollTapguard;

	private bool stateToTitle;
	
	public UIPanel pnCurrencyBoostBadge;
	
	public GameObject btnSocial;

	public Sprite back2dClipDummy;

	public GenericDialog genericDialog;
	public SsSprite ssCutinMovie;

	private Camera camera2d;

	private SoundBGM bgm;
	private SoundSE se;

	private StoreSDKBridge storeBridge;

	private AppTapjoy tapjoy;

	public LoadingHelp prefabLoadingUI;
	public InApplicationCharge inappCharge;

	private IAppVideoRecorder videoRecorder;
	
	public GameObject[] btnRewardCall;
	public GameObject[] btnJPOnly;

	#region TAB画面
	/// <summary>
	/// The order matters: scroll_animation_open tests Other_Option..Other_Help as a range, and
	/// onScreenChangeNotify ignores values from Max upward.
	/// </summary>
	public enum TabType {
		Battle,
		Upgrade,
		Set,
		Shop,
		Other,
		Other_Ranking,
		Other_Option,
		Other_Achievement,
		Other_Help,
		Other_HelpDetail,
		GameResult,
		BattleDayEvent,
		Max,
		Closed,
	}

	/// <summary>
	/// The tab fully shown. It changes only at the end of scroll_animation_open, together with
	/// viewingPages and viewingCurrentPage.
	/// </summary>
	private TabType viewingTab;
	private int viewingPages;
	private int viewingCurrentPage;

	/// <summary>
	/// Maps a tab to its index in pnTabPages, scrollTab and tabInitPosition, its page count, and
	/// whether its tab handle slides when the tab opens (basechange). The ids do not follow enum
	/// order: GameResult is 9 and Other_HelpDetail is 10. Shop has one page when App.shopPageType
	/// is 0 and two otherwise. Closed, Max and any other value give -1 and zero pages.
	/// </summary>
	private static int TabTypeToInfo(TabType type, out int pages, out bool basechange) {
		int id;
		basechange = false;
		
		switch (type) {
			case TabType.Battle: {
				id = 0;
				pages = 1;
				basechange = true;
				break;
			}
			case TabType.Upgrade: {
				id = 1;
				pages = 3;
				basechange = true;
				break;
			}
			case TabType.Set: {
				id = 2;
				pages = 2;
				basechange = true;
				break;
			}
			case TabType.Shop: {
				id = 3;
				if (App.shopPageType == 0) {
					pages = 1;
				} else {
					pages = 2;
				}
				basechange = true;
				break;
			}
			case TabType.Other: {
				id = 4;
				pages = 1;
				basechange = true;
				break;
			}
			case TabType.Other_Ranking: {
				id = 5;
				pages = 1;
				basechange = true;
				break;
			}
			case TabType.Other_Option: {
				id = 6;
				pages = 1;
				break;
			}
			case TabType.Other_Achievement: {
				id = 7;
				pages = 1;
				break;
			}
			case TabType.Other_Help: {
				id = 8;
				pages = 2;
				break;
			}
			case TabType.GameResult: {
				id = 9;
				pages = 1;
				basechange = true;
				break;
			}
			case TabType.Other_HelpDetail: {
				id = 10;
				pages = 1;
				break;
			}
			case TabType.BattleDayEvent: {
				id = 11;
				pages = 1;
				break;
			}
			default: {
				id = -1;
				pages = 0;
				break;
			}
		}
		
		return id;
	}
	#endregion

	/// <summary>
	/// Seconds left before the banner ad is shown. Any press restarts it while positive, and a
	/// negative value cancels scene_menu_adview_wait.
	/// </summary>
	private float adview_waittime;
	/// <summary>
	/// Set to the session status when the menu opens on a result. The Tapjoy handlers set it back
	/// to ForwordBegin after acting on a game over.
	/// </summary>
	private GameSession.SessionStatus lastGameResult;
	private bool isopen_loginbonus_dialog;

	/// <summary>
	/// The camera's culling mask, saved while layers are hidden and restored in scene_proc.
	/// </summary>
	private int camlayer;
	/// <summary>
	/// Static, so it keeps its value across MenuControl instances. scene_proc opens the Shop tab
	/// once when it is set and then clears it.
	/// </summary>
	public static bool GotoDirectShop = false;

	/// <summary>
	/// Hides the scene from the main camera until scene_proc restores the saved mask, and starts
	/// with input and the resume handling blocked.
	/// </summary>
	private void Awake() {
		camera2d = Camera.main;
		camlayer = camera2d.cullingMask;
		camera2d.cullingMask = App.DisableCullMask;

		viewingTab = TabType.Closed;
		viewingPages = 0;
		stateToTitle = false;

		isDenyResumeAction = true;
		isopen_loginbonus_dialog = false;

		lastGameResult = GameSession.SessionStatus.ForwordBegin;

		GameTimeStatisticsManager.WithGameTime = false;

		Application.targetFrameRate = 0;

		if (App.gameSession == null) {
			create_gamesession_instance();
		}
	}

	/// <summary>
	/// The selected stage is the one after the player's progress, kept within
	/// 1..App.STAGEPROGRESS_MAX. Progress 4 gives stage 5; without a current player, the session's
	/// default is only clamped into that range.
	/// </summary>
	private void create_gamesession_instance() {
		App.gameSession = new GameSession();
		GameSession gs = App.gameSession;

		if (App.currentPlayer != null) {
			gs.SelectedStage = App.currentPlayer.stageProgress + 1;
		}

		if (gs.SelectedStage < 1) {
			gs.SelectedStage = 1;
		} else if (gs.SelectedStage >= App.STAGEPROGRESS_MAX) {
			gs.SelectedStage = App.STAGEPROGRESS_MAX;
		}
	}

	private void Start() {
		// Every handler below receives every button press.
		ButtonFlowBase.flowEvent += menutopflow;
		ButtonFlowBase.flowEvent += menupage_battle_flow;
		ButtonFlowBase.flowEvent += menupage_upgrade_flow;
		ButtonFlowBase.flowEvent += menupage_set_flow;
		ButtonFlowBase.flowEvent += menupage_shop_flow;
		
		ButtonFlowBase.flowEvent += menupage_other_flow;
		ButtonFlowBase.flowEvent += other_achievement_flow;
		ButtonFlowBase.flowEvent += other_ranking_flow;
		ButtonFlowBase.flowEvent += other_help_flow;

		ButtonFlowBase.flowEvent += menupage_gameresult_flow;

		ButtonFlowBase.flowPreCheckEvent += menutopflow_precheck;
		ButtonFlowBase.flowPreCheckEvent += menupage_upgrade_flow_precheck;

		isDenyResumeAction = true;
		ButtonManager.Lock(BUTTON_GROUPINDEX);

		// With a positive wait, the banner appears only after that delay and once input is
		// unlocked; otherwise it starts at once.
		if (App.ADSTIR_MENU_VIEWWAIT > 0) {
			adview_waittime = App.ADSTIR_MENU_VIEWWAIT;
			StartCoroutine(scene_menu_adview_wait());
		} else {
			AdvertiseView.Begin(0);
		}

		bgm = SoundBGM.GetObjectInScene();
		se = SoundSE.GetMenuSEObjectInScene();
		storeBridge = StoreSDKBridge.GetObjectInScene();
		tapjoy = AppTapjoy.GetObjectInScene();

		if (tapjoy != null) {
			tapjoy.eventCurrencyEarned = menushop_currencyearned;
		}

		scrollTabUV = new EFXUVScroll[scrollTab.Length];
		for (int ix = 0; ix < scrollTab.Length; ++ix) {
			scrollTabUV[ix] = scrollTab[ix].GetComponentInChildren<EFXUVScroll>();
		}
		scrollTabBorder = new PackedSprite[scrollTab.Length];
		for (int ix = 0; ix < scrollTab.Length; ++ix) {
			scrollTabBorder[ix] = scrollTab[ix].GetComponentInChildren<PackedSprite>();
		}

		// In single-page shop mode, the shop tab's first page follows the first emblem through
		// SyncPosition.
		if (App.shopPageType == 0) {
			int idx, pg; bool baseflag;
			idx = TabTypeToInfo(TabType.Shop, out pg, out baseflag);
			PagePanel pn;
			pn = pnTabPages[idx];
			SyncPosition sp;
			sp = pn.pages[0].GetComponent<SyncPosition>();
			sp.syncObj = scrolls.emblem[0];
		}

		inappCharge.Initialize(genericDialog, storeBridge, pnCommon.gameObject);
		videoRecorder = AppVideoRecorder.GetObjectInScene();
		
		StartCoroutine(scene_proc());
	}

	/// <summary>
	/// Counts adview_waittime down each frame. A negative value set elsewhere stops the wait
	/// without a banner. After the delay it waits for group 0 to unlock and skips the banner while
	/// the Shop tab is shown.
	/// </summary>
	private IEnumerator scene_menu_adview_wait() {
		while (true) {
			if (adview_waittime < 0) {
				yield break;
			}
			adview_waittime -= Time.deltaTime;
			if (adview_waittime < 0) {
				break;
			}
			yield return null;
		}

		while (ButtonManager.IsLock(BUTTON_GROUPINDEX)) {
			yield return null;
		}

		if (viewingTab == TabType.Shop) {
			yield break;
		}

		AdvertiseView.Begin(0);
	}

	/// <summary>
	/// Startup runs in this order: load BGM, show the social icon, size the clip dummy, record the
	/// tabs' rest positions, dismiss every panel at once, remove reward buttons when Tapjoy is off
	/// and JP-only buttons outside JP, then reveal the camera layers. A finished battle goes to the
	/// result tab. Otherwise the menu opens on Battle or Shop, reprocesses pending billing, claims
	/// Tapjoy points, and fetches server time for the login bonus and the tutorial prompt.
	/// </summary>
	private IEnumerator scene_proc() {
		if (bgm != null) {
			bgm.Load((int)BGMIndex.BGM_TITLE, false, true);
		}
		yield return null;
		
		btnSocial.SetActive(false);
		socialplatform_show();

		float sbx = Mathf.Abs(scrollLeftAnchor.position.x - back2dClipDummy.transform.position.x);
		back2dClipDummy.SetUVs(new Rect(0, 0, sbx / 1024, 1));
		back2dClipDummy.SetSize(sbx, back2dClipDummy.height);

		for (int ix = 0; ix < scrollTab.Length; ix++) {
			// These rest positions are what scroll_animation_open slides a tab handle back to.
			tabInitPosition[ix] = scrollTab[ix].localPosition;
		}

		scrollShadow.enabled = false;

		for (int ix = 0; ix < pnTabPages.Length; ++ix) {
			pnTabPages[ix].DismissCommons(true);
			pnTabPages[ix].DismissPages(true);
		}
		for (int ix = 0; ix < pnOptionPages.Length; ++ix) {
			pnOptionPages[ix].DismissPages(true);
		}

		dismissImmidiate(pnCommon);
		dismissImmidiate(pnTabMenu);
		dismissImmidiate(pnLoginBonus);
		dismissImmidiate(pnBlackout);
		dismissImmidiate(pnHelpView);
		dismissImmidiate(pnToTitle);
		dismissImmidiate(pnCurrencyBoostBadge);
		pnScrollTapguard.Dismiss();

		stateToTitle = false;
		
		if (btnRewardCall != null && !App.TAPJOY_ENABLE) {
			for(int i = 0; i < btnRewardCall.Length; ++i) {
				if (btnRewardCall[i] != null) {
					DestroyObject(btnRewardCall[i]);
					btnRewardCall[i] = null;
				}
			}
		}
		// The country code is compared in upper case, so "jp" also keeps the buttons.
		if (btnJPOnly != null && App.country3166.ToUpperInvariant() != "JP") {
			for(int i = 0; i < btnJPOnly.Length; ++i) {
				if (btnJPOnly[i] != null) {
					DestroyObject(btnJPOnly[i]);
					btnJPOnly[i] = null;
				}
			}
		}

		yield return null;

		camera2d.cullingMask = camlayer;
		yield return null;
		
		// The result tab opens with the common and tab menus dismissed; tabpanel_gameresult_proc
		// brings them back when the player continues.
		if (App.gameSession.sessionStatus == GameSession.SessionStatus.Result ||
			App.gameSession.sessionStatus == GameSession.SessionStatus.GameOver)
		{
			pnCommon.Dismiss();
			pnTabMenu.Dismiss();

			lastGameResult = App.gameSession.sessionStatus;

			yield return StartCoroutine(scroll_animation_open(TabType.GameResult));
			ButtonManager.Unlock(BUTTON_GROUPINDEX);
		} else {
			create_gamesession_instance();

			pnCommon.BringIn();
			pnTabMenu.BringIn();
			toTitlePanelTransition(true);
			while (pnTabMenu.IsTransitioning) {
				yield return null;
			}

			if (GotoDirectShop == false) {
				StartCoroutine(scroll_animation_open(TabType.Battle));
			} else {
				StartCoroutine(scroll_animation_open(TabType.Shop));
				GotoDirectShop = false;
			}

			if (App.billingTransaction.Count > 0) {
				yield return StartCoroutine(inappCharge.PurchaseReprocess());
			}

			// オフライン中の付与ポイントがあればポイント付与、オファーウォール見てきた場合は付与
			if (tapjoy.isInitialize) {
				if (tapjoy.TapPoint > 0 || isLastRewardOfferShow == true) {
					yield return StartCoroutine(tapjoy_rewardpointtohardcurrency("オフライン付与", false, tapjoy));
				}
			}
			
			// Input is unlocked before the server time request. The loading indicator appears only
			// if the reply is still pending after the first 1 s wait plus more than 5 s.
			ButtonManager.Unlock(BUTTON_GROUPINDEX);
			
			ServerSrvTime srv = GetComponent<ServerSrvTime>();
			bool isview = false;
			srv.StartComm();
			yield return new WaitForSeconds(1);
			float time = 0;
			while (!srv.isDone) {
				time += Time.deltaTime;
				if (!isview && time > 5.0f) {
					isview = true;
					ScreenIndicator.Begin();
					yield return null;
					yield return new WaitForSeconds(0.5f);
					yield return null;
				}
				yield return null;
			}
			ScreenIndicator.End();

			if (srv.error == null) {
				DateTime nowtime = srv.serverDateTimeUTC;
				MenuEtcetera.LoginBonusStatus lbs = MenuEtcetera.UpdateStampDate(App.currentPlayer, nowtime);
				App.currentPlayer.lastLoginDate = nowtime;
				isopen_loginbonus_dialog = false;
				// On a new day or a bonus day, the login count and play days go up and the bonus
				// panel opens.
				if (lbs == MenuEtcetera.LoginBonusStatus.BeginDay || lbs == MenuEtcetera.LoginBonusStatus.GetBonus) {
					App.statistics.countLogin++;

					App.statistics.totalPlayDay++;
					App.statistics.totalPlayDayDate = nowtime;

					int day = MenuEtcetera.CalculateLoginBonusChainDay(App.currentPlayer);

					pnLoginBonus.BringIn();
					isopen_loginbonus_dialog = true;

					if (day > 0) {
						// Day counts are folded into 1..MaxDay. With MaxDay 7, day 9 becomes ((9 -
						// 1) % 7) + 1 = 2. The day's first item pays special_power times count as
						// soft or hard currency.
						day = ((day - 1) % MasterLoginBonus.MaxDay) + 1;

						MasterLoginBonus mlb = MasterLoginBonus.Get(day);
						if (mlb != null) {
							MasterItem itm = MasterItem.Get(mlb.itemProb[0].item_id);
							if (itm != null) {
								if (itm.type == ItemType.SOFTCURRENCY) {
									App.currentPlayer.IncreaseMoney((int)itm.special_power * mlb.itemProb[0].count, 0);
								} else if (itm.type == ItemType.HARDCURRENCY) {
									App.currentPlayer.IncreaseMoney(0, (int)itm.special_power * mlb.itemProb[0].count);
								}
								GameStatusText.ChildsRefresh(pnCommon.gameObject);
							}
						}
					}

					GameTimeStatisticsManager.CommitTimeStamp();
					SaveData.Save();
					
					// A cut-in plays only on a bonus day whose folded day is 2 to 7. The code then
					// waits until btnLoginBonusNext clears isopen_loginbonus_dialog.
					if (lbs == MenuEtcetera.LoginBonusStatus.GetBonus && day >= 2 && day <= 7) {
						ButtonManager.Lock(BUTTON_GROUPINDEX);
						yield return new WaitForSeconds(1);
						yield return null;
						
						bgm.PlauSubSound((int)BGMIndex.ME_UP);
						yield return null;
						yield return StartCoroutine(viewCutinMovie("login_bonus", string.Format("login{0}_ssa", day), 0, false));
						
						ButtonManager.Unlock(BUTTON_GROUPINDEX);
					}

					ScreenIndicator.End();
					while (isopen_loginbonus_dialog) {
						yield return null;
					}
					if (App.TAPJOY_ENABLE) {
						if (day >= 2 || App.currentPlayer.money.hardCurrency < App.TAPJOY_EVENT_8_HARDCURRENCY) {
							yield return StartCoroutine(tapjoyevent_send(App.TAPJOY_EVENTNAME_8));
						}
					}
				}
			}

			// チュートリアル案内
			if (App.UI_ENABLE_TUTORIAL_BASE && App.currentPlayer.level == 1 && App.statistics.countStageClear <= 0) {
				//ダイアログの重なり防止
				if (isopen_loginbonus_dialog == true) {
					while (isopen_loginbonus_dialog) {
						yield return null;
					}
					ButtonManager.Lock(BUTTON_GROUPINDEX);
					yield return new WaitForSeconds(0.3f);
				} else {
					ButtonManager.Lock(BUTTON_GROUPINDEX);
				}
				
				genericDialog.Open("YesNo", Text.Get("MENU_DIALOG_TURORIAL_BASIC"),
					Text.Get("MENU_DIALOG_TUTORIAL_YES"), Text.Get("MENU_DIALOG_TUTORIAL_NO"));
				while (genericDialog.isOpen) {
					yield return null;
				}
				if (genericDialog.lastButton == 0) {
					AppGoogleAnalytics.SendEvent("メニュー", "基本操作", "表示", 0);
					yield return null;
					Application.OpenURL(Text.Get("URL_TURORIAL_BASIC"));
				}
				
				ButtonManager.Unlock(BUTTON_GROUPINDEX);
			}

		}

		// Cleared only here, so Escape and the resume ad stay off for the whole startup.
		isDenyResumeAction = false;
	}

	private void resource_release() {
		scrolls.Release();
		stxtOtherPlayerName.Release();
	}
	
	/// <summary>
	/// Saves, closes the current tab, fades to black, stops the banner, hides the camera layers,
	/// shows the loading UI for the Game scene, releases resources and collects garbage, then loads
	/// the scene. adview_waittime = -1 stops any pending banner wait. The lock and the resume block
	/// are not released on this path.
	/// </summary>
	private IEnumerator scene_close(string scene) {
		ButtonManager.Lock(BUTTON_GROUPINDEX);
		isDenyResumeAction = true;
		adview_waittime = -1;
		
		if (tapjoy != null) {
			tapjoy.eventCurrencyEarned = null;
		}

		GameTimeStatisticsManager.CommitTimeStamp();
		SaveData.Save();

		yield return StartCoroutine(scroll_animation_open(TabType.Closed));

		pnBlackout.BringIn();
		yield return new WaitForSeconds(0.3f);

		AdvertiseView.End();

		camera2d = Camera.main;
		camlayer = camera2d.cullingMask;
		camera2d.backgroundColor = Color.black;
		camera2d.cullingMask = App.DisableCullMask;
		LoadingHelp gob = null;

		if (scene == "Game") {
			gob = (LoadingHelp)Instantiate(prefabLoadingUI, Vector3.zero, Quaternion.identity);
			if (gob != null) {
				gob.BringIn();
			}
		}
		yield return null;

		resource_release();
		yield return null;

		GC.Collect();
		yield return null;

		// The game scene load waits until the loading UI reports that it is visible.
		if (gob != null) {
			while (!gob.IsView) {
				yield return null;
			}
		}
		
		Application.LoadLevel(scene);
	}

	/// <summary>
	/// Ending the bring-in transition at once skips the animation.
	/// </summary>
	private void bringinImmidiate(UIPanel panel) {
		panel.BringIn();
		panel.GetTransition((int)UIPanelManager.SHOW_MODE.BringInForward).End();
	}

	/// <summary>
	/// Ending the dismiss transition at once hides the panel with no animation.
	/// </summary>
	private void dismissImmidiate(UIPanel panel) {
		panel.Dismiss();
		panel.GetTransition((int)UIPanelManager.SHOW_MODE.DismissForward).End();
	}

	/// <summary>
	/// stateToTitle mirrors whether pnToTitle is shown, so repeated calls in the same direction do
	/// nothing.
	/// </summary>
	private void toTitlePanelTransition(bool isbring) {
		if (isbring == true) {
			if (stateToTitle == true) {
				return;
			}
			pnToTitle.BringIn();
			stateToTitle = true;
		} else {
			if (stateToTitle == false) {
				return;
			}
			pnToTitle.Dismiss();
			stateToTitle = false;
		}
	}

	private void menutopflow(string uiname, int groupIndex, ButtonFlowBase ui) {
		if (uiname == "tab1Battle") {
			tabchange(TabType.Battle);
			toTitlePanelTransition(true);
		} else if (uiname == "tab2Upgrade") {
			tabchange(TabType.Upgrade);
			toTitlePanelTransition(true);
		} else if (uiname == "tab3Set") {
			tabchange(TabType.Set);
			toTitlePanelTransition(true);
		} else if (uiname == "tab4Shop") {
			tabchange(TabType.Shop);
			toTitlePanelTransition(true);
		} else if (uiname == "tab4ShopCommon") {
			tabchange(TabType.Shop);
			toTitlePanelTransition(true);
			AppGoogleAnalytics.SendEvent("メニュー", "店ショートカット", string.Empty, 0);
		} else if (uiname == "tab5Other") {
			tabchange(TabType.Other);
			toTitlePanelTransition(true);
		} else if (uiname == "btnLoginBonusNext") {
			isopen_loginbonus_dialog = false;
			pnLoginBonus.Dismiss();
		} else if (uiname == "btnToTitle") {
			StartCoroutine(scene_close("Title"));
		} else if (uiname == "btnSocial") {
			StartCoroutine(socialplatform_login(true));
		}

		// Runs for every press, matched or not, so the banner delay restarts whenever the player
		// touches a button.
		if (adview_waittime > 0) {
			adview_waittime = App.ADSTIR_MENU_VIEWWAIT;
		}
	}

	/// <summary>
	/// Returns true when a tab button would open the tab already shown. Battle counts as shown
	/// during the day event, and Other counts as shown during its Achievement, Help, HelpDetail and
	/// Option subpages.
	/// </summary>
	private bool menutopflow_precheck(string uiname, ButtonFlowBase ui) {
		if (uiname == "tab1Battle") {
			if (viewingTab == TabType.Battle ||
				viewingTab == TabType.BattleDayEvent)
			{
				return true;
			}
		} else if (uiname == "tab2Upgrade") {
			if (viewingTab == TabType.Upgrade) {
				return true;
			}
		} else if (uiname == "tab3Set") {
			if (viewingTab == TabType.Set) {
				return true;
			}
		} else if (uiname == "tab4Shop") {
			if (viewingTab == TabType.Shop) {
				return true;
			}
		} else if (uiname == "tab5Other") {
			if (viewingTab == TabType.Other ||
				viewingTab == TabType.Other_Achievement ||
				viewingTab == TabType.Other_Help ||
				viewingTab == TabType.Other_HelpDetail ||
				viewingTab == TabType.Other_Option)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Does nothing for the tab already shown, and brings the tab menu back first if it was hidden.
	/// </summary>
	private void tabchange(TabType type) {
		if (viewingTab == type) {
			return;
		}
		if (pnTabMenu.gameObject.activeSelf == false) {
			pnTabMenu.BringIn();
		}
		StartCoroutine(scroll_animation_open(type));
	}

	/// <summary>
	/// Twelve slots, one per tab id 0..11 from TabTypeToInfo.
	/// </summary>
	private Vector3[] tabInitPosition = new Vector3[12];

	/// <summary>
	/// Works as close, swap, open. The current tab's pages slide from where they are to the left
	/// anchor. The tab handles trade places unless basechange is off. The new tab may initialize
	/// asynchronously and then slides open on its first page. Group 0 stays locked throughout, and
	/// viewingTab changes only at the end, so handlers still see the old tab during the animation.
	/// </summary>
	private IEnumerator scroll_animation_open(TabType type) {
		Transform pagespos = scrolls.transform;
		float ww = Mathf.Abs(scrollRightAnchor.position.x - scrollLeftAnchor.position.x);

		int pages1; bool bchg1;
		int idx1 = TabTypeToInfo(type, out pages1, out bchg1);
		int pages2; bool bchg2;
		int idx2 = TabTypeToInfo(viewingTab, out pages2, out bchg2);

		ButtonManager.Lock(BUTTON_GROUPINDEX);

		// Going back from an Other subpage to Other, or from the day event to Battle, skips the
		// handle swap.
		if ((type == TabType.Other && (viewingTab >= TabType.Other_Option && viewingTab <= TabType.Other_Help)) ||
			(type == TabType.Battle && viewingTab == TabType.BattleDayEvent)) {
			bchg1 = false;
		}

		if (viewingTab != TabType.Closed) {
			pnTabPages[idx2].DismissCommons(false);

			// The page strip sits one anchor width right of the right anchor for each page after
			// the current one. With 3 pages on page 0 it starts 2 widths to the right.
			Vector3 startpos1 = scrollRightAnchor.position + new Vector3(ww * (viewingPages - (viewingCurrentPage + 1)), 0, 0);
			Vector3 endpos1 = scrollLeftAnchor.position;
			endpos1.z = startpos1.z;

			se.Play(MenuSE.SCROLL_CLOSE);
			scrollTabUV[idx2].scroll_x = -App.UI_SCROLL_UVSPEED * (viewingPages - viewingCurrentPage);
			scrollTabUV[idx2].IsUVScroll = true;
			scrollTabBorder[idx2].PlayAnim(0);

			float at = 0;
			float mt = App.UI_SCROLL_CLOSEPAGE;
			// t is clamped to 1 and the lerp drawn once more before leaving, so the strip always
			// ends exactly at the end position.
			while (true) {
				float t = at / mt;
				Vector3 p = Vector3.Lerp(startpos1, endpos1, t);
				pagespos.position = p;

				if (at >= mt) {
					break;
				}
				yield return null;
				at += Time.deltaTime;
				if (at >= mt) {
					at = mt;
				}
			}
			scrollTabUV[idx2].IsUVScroll = false;
			scrollTabUV[idx2].UVReset();
			scrollTabBorder[idx2].StopAnim();

			pnTabPages[idx2].DismissPages(false);
			scrollShadow.enabled = false;
		}

		if (type != TabType.Closed) {
			Vector3 emboffset = Vector3.zero;
			if (type == TabType.Shop && App.shopPageType == 0) {
				emboffset = new Vector3(40, 0, 0);
			}
			scrolls.SetBackground(type, pages1, emboffset, scrollLeftAnchor.position, scrollRightAnchor.position);
		}

		if (App.TAPJOY_ENABLE) {
			yield return StartCoroutine(tapjoy_sendevent_tabchange_interrupt(viewingTab, type));
		}

		if (bchg1) {
			float at = 0;
			float mt = App.UI_SCROLL_EXCHANGE;
			while (true) {
				float t = at / mt;
				if (idx1 >= 0) {
					// The new tab's handle moves from its rest position to the left anchor while
					// the old one moves back to its rest position.
					Vector3 startpos1 = scrollTab[idx1].parent.TransformPoint(tabInitPosition[idx1]);
					Vector3 endpos1 = scrollLeftAnchor.position;
					Vector3 p = Vector3.Lerp(startpos1, endpos1, t);
					scrollTab[idx1].position = p;
				}
				if (idx2 >= 0) {
					Vector3 startpos2 = scrollLeftAnchor.position;
					Vector3 endpos2 = scrollTab[idx2].parent.TransformPoint(tabInitPosition[idx2]);
					Vector3 p = Vector3.Lerp(startpos2, endpos2, t);
					scrollTab[idx2].position = p;
				}

				if (at >= mt) {
					break;
				}
				yield return null;
				at += Time.deltaTime;
				if (at >= mt) {
					at = mt;
				}
			}
		}

		if (type != TabType.Closed) {
			// tabpanel_initialize returns true only when it started work that will call
			// tabpanel_restart; the tab is not brought in until then.
			tabpanel_init_restart = 0;
			if (tabpanel_initialize(type, pnTabPages[idx1], 0)) {
				while (tabpanel_init_restart == 0) {
					yield return null;
				}
			}

			pnTabPages[idx1].BringInPages(pages1);
			pnTabPages[idx1].BringInCommons();

			tabpanel_bringprepare(type, pnTabPages[idx1], 0);

			// Opening ends with the strip (pages1 - 1) widths right of the right anchor, which is
			// page 0's position in the formula used for closing.
			Vector3 endpos1 = scrollRightAnchor.position + new Vector3(ww * (pages1 - 1), 0, 0);
			Vector3 startpos1 = scrollLeftAnchor.position;
			startpos1.z = endpos1.z;

			se.Play(MenuSE.SCROLL_OPEN);
			scrollTabUV[idx1].scroll_x = App.UI_SCROLL_UVSPEED * pages1;
			scrollTabUV[idx1].IsUVScroll = true;
			scrollShadow.enabled = true;
			scrollTabBorder[idx1].PlayAnim(0);

			float at = 0;
			float mt = App.UI_SCROLL_OPENPAGE;
			while (true) {
				float t = at / mt;
				Vector3 p = Vector3.Lerp(startpos1, endpos1, t);
				pagespos.position = p;

				if (at >= mt) {
					break;
				}
				yield return null;
				at += Time.deltaTime;
				if (at >= mt) {
					at = mt;
				}
			}

			scrollTabUV[idx1].IsUVScroll = false;
			scrollTabUV[idx1].UVReset();
			scrollTabBorder[idx1].StopAnim();
		}

		ButtonManager.Unlock(BUTTON_GROUPINDEX);
		viewingTab = type;
		viewingPages = pages1;
		viewingCurrentPage = 0;
	}

	/// <summary>
	/// Scrolls within the current tab from viewingCurrentPage to topage. Going from page 0 to page
	/// 2 of 3 moves from 2 widths to 0 widths right of the right anchor. The UV scroll direction
	/// and the sound follow the direction of travel, and the UV speed scales with the number of
	/// pages crossed.
	/// </summary>
	private IEnumerator scroll_animation_pagechange(int topage) {
		Transform pagespos = scrolls.transform;
		float ww = Mathf.Abs(scrollRightAnchor.position.x - scrollLeftAnchor.position.x);

		int pages2; bool bchg2;
		int idx2 = TabTypeToInfo(viewingTab, out pages2, out bchg2);

		if (viewingCurrentPage == topage) {
			yield break;
		}
		int pagesub = Mathf.Abs(viewingCurrentPage - topage);

		ButtonManager.Lock(BUTTON_GROUPINDEX);
		if (viewingCurrentPage < topage) {
			se.Play(MenuSE.SCROLL_OPEN);
			scrollTabUV[idx2].scroll_x = -App.UI_SCROLL_UVSPEED * pagesub;
			scrollTabUV[idx2].IsUVScroll = true;
		} else {
			se.Play(MenuSE.SCROLL_CLOSE);
			scrollTabUV[idx2].scroll_x = App.UI_SCROLL_UVSPEED * pagesub;
			scrollTabUV[idx2].IsUVScroll = true;
		}

		Vector3 startpos1 = scrollRightAnchor.position + new Vector3(ww * (viewingPages - (viewingCurrentPage + 1)), 0, 0);
		Vector3 endpos1 = scrollRightAnchor.position + new Vector3(ww * (viewingPages - (topage + 1)), 0, 0);
		endpos1.z = startpos1.z;

		float at = 0;
		float mt = App.UI_SCROLL_CLOSEPAGE;
		while (true) {
			float t = at / mt;
			Vector3 p = Vector3.Lerp(startpos1, endpos1, t);
			pagespos.position = p;

			if (at >= mt) {
				break;
			}
			yield return null;
			at += Time.deltaTime;
			if (at >= mt) {
				at = mt;
			}
		}
		
		scrollTabUV[idx2].IsUVScroll = false;
		scrollTabUV[idx2].UVReset();

		ButtonManager.Unlock(BUTTON_GROUPINDEX);
		// Updated only after the scroll. menupage_upgrade_flow reads it to choose the upgrade
		// target.
		viewingCurrentPage = topage;
	}

	/// <summary>
	/// Runs each tab's setup every time the tab opens; BattleDayEvent shares the battle setup.
	/// </summary>
	private void tabpanel_bringprepare(TabType type, PagePanel pagepanel, int currentpage) {
		switch (type) {
			case TabType.Battle: {
				tabpanel_bringprepare_battle(pagepanel, currentpage);
				break;
			}
			case TabType.BattleDayEvent: {
				tabpanel_bringprepare_battle(pagepanel, currentpage);
				break;
			}
			case TabType.Upgrade: {
				tabpanel_bringprepare_upgrade(pagepanel, currentpage);
				break;
			}
			case TabType.Set: {
				tabpanel_bringprepare_set(pagepanel, currentpage);
				break;
			}
			case TabType.Shop: {
				tabpanel_bringprepare_shop(pagepanel, currentpage);
				break;
			}
			case TabType.Other: {
				tabpanel_bringprepare_other(pagepanel, currentpage);
				break;
			}
			case TabType.GameResult: {
				tabpanel_bringprepare_gameresult(pagepanel, currentpage);
				break;
			}
			case TabType.Other_Help: {
				other_help_bringprepare(pagepanel, currentpage);
				break;
			}
			case TabType.Other_HelpDetail: {
				other_help_page_bringprepare(pagepanel, currentpage);
				break;
			}
			case TabType.Other_Achievement: {
				other_achievement_bringprepare(pagepanel, currentpage);
				break;
			}
			case TabType.Other_Ranking: {
				other_ranking_bringprepare(pagepanel, currentpage);
				break;
			}
			case TabType.Other_Option: {
				other_option_page_bringprepare(pagepanel, currentpage);
				break;
			}
		}
	}

	/// <summary>
	/// 0 while an asynchronous tab initialization is pending; tabpanel_restart sets it to 1.
	/// </summary>
	private int tabpanel_init_restart;

	/// <summary>
	/// Only Battle, BattleDayEvent, Shop and Other_Ranking have an initialization step. The two
	/// battle ones only set the stage type and return false.
	/// </summary>
	private bool tabpanel_initialize(TabType type, PagePanel pagepanel, int currentpage) {
		switch (type) {
			case TabType.Battle: {
				return battle_initialize(pagepanel, currentpage);
			}
			case TabType.BattleDayEvent: {
				return battle_dayevent_initialize(pagepanel, currentpage);
			}
			case TabType.Shop: {
				return shop_initialize(pagepanel, currentpage);
			}
			case TabType.Other_Ranking: {
				return other_ranking_initialize(pagepanel, currentpage);
			}
		}
		return false;
	}
	private void tabpanel_restart() {
		tabpanel_init_restart = 1;
	}
	
	/// <summary>
	/// Loads the cut-in's SSA resource for the player's language and region, plays the named
	/// animation once and releases it. A file that fails to load or a missing animation returns at
	/// once.
	/// </summary>
	private IEnumerator viewCutinMovie(string moviename, string anmname, int loop, bool touchend) {
		SSAResource ssa = new SSAResource();

		string path = ABPath.Movie(moviename, App.loginPlayer.codeLanguage, App.loginPlayer.codeRegion);
		if (ssa.Load(moviename, path) != LoadState.COMPLETE) {
			yield break;
		}
		
		SsAnimation anm = ssa.GetAnimation(anmname);
		if (anm == null) {
			ssa.Release();
			yield break;
		}

		ssCutinMovie.PlayAtStart = false;
		ssCutinMovie.Animation = anm;

		// One frame passes between assigning the animation and setting play count, direction and
		// start.
		yield return null;

		ssCutinMovie.PlayCount = 1;
		ssCutinMovie.PlayDirection = SsAnimePlayDirection.Forward;
		ssCutinMovie.Play();
		while (!ssCutinMovie.IsAnimationFinished()) {
			yield return null;
		}
		ssCutinMovie.Animation = null;
		ssa.Release();
	}

	/// <summary>
	/// Set while a coroutine must not be disturbed. Update and OnApplicationPause then return at
	/// once.
	/// </summary>
	private bool isDenyResumeAction;
	/// <summary>
	/// True after adview_tapjoy failed to load an ad; callers then fall back to the offer wall.
	/// </summary>
	private bool lastErrorAdViewTapjoyResult;
	
	/// <summary>
	/// Escape returns to the title only when nothing else holds input: no resume block, no lock on
	/// group 0 and no lock from an open generic dialog.
	/// </summary>
	private void Update() {
		if (isDenyResumeAction) {
			return;
		}
		if (ButtonManager.IsLock(BUTTON_GROUPINDEX)) {
			return;
		}
		if (ButtonManager.IsLock(GenericDialog.BLOCKGROUP)) {
			return;
		}
		if (Input.GetKeyDown(KeyCode.Escape)) {
			StartCoroutine(scene_close("Title"));
		}
	}

	/// <summary>
	/// On resume, under the same idle conditions, may start a Tapjoy full-screen event.
	/// Random.Range(0, 100) gives 0..99, so the &lt;= test passes in PERCENT + 1 cases out of 100.
	/// </summary>
	private void OnApplicationPause(bool paused) {
		if (paused) {
			return;
		}

		if (isDenyResumeAction) {
			return;
		}
		if (ButtonManager.IsLock(BUTTON_GROUPINDEX)) {
			return;
		}
		if (ButtonManager.IsLock(GenericDialog.BLOCKGROUP)) {
			return;
		}

		if (App.TAPJOY_ENABLE && App.TAPJOY_RESUME_FULLSCREENAD_ENABLE &&
			tapjoy != null &&
			UnityEngine.Random.Range(0, 100) <= App.TAPJOY_EVENT_9_PERCENT)
		{
			StartCoroutine(adview_tapjoy_event(App.TAPJOY_EVENTNAME_9));
		}
	}

	/// <summary>
	/// Puts the current tab's handle back at the left anchor after the screen changes.
	/// </summary>
	private void onScreenChangeNotify(Camera camera, float width, float height) {
		if (viewingTab >= TabType.Max) {
			return;
		}
		int newpage;
		bool basechange;
		int idx = TabTypeToInfo(viewingTab, out newpage, out basechange);
		
		scrollTab[idx].position = scrollLeftAnchor.position;
	}

	/// <summary>
	/// Stops the banner and cancels its pending delay, then shows a Tapjoy full-screen ad. A load
	/// failure sets lastErrorAdViewTapjoyResult and returns without restarting the banner. After
	/// the ad closes, earned points are converted and the banner restarts unless the shop is shown.
	/// </summary>
	private IEnumerator adview_tapjoy() {
		adview_waittime = -1;
		lastErrorAdViewTapjoyResult = false;
		isDenyResumeAction = true;
		ButtonManager.Lock(BUTTON_GROUPINDEX);
		AdvertiseView.End();

		ScreenIndicator.Begin();
		yield return null;
		AppGoogleAnalytics.SendEvent("Tapjoy", "全面広告", "リクエスト", 0);
		yield return new WaitForSeconds(0.3f);
		tapjoy.ShowFullscreenAds(null);

		while (!tapjoy.isDone) {
			yield return null;
		}
		ScreenIndicator.End();
		
		if (tapjoy.error != null) {
			AppGoogleAnalytics.SendEvent("Tapjoy", "全面広告", "取得失敗", 0);
			ButtonManager.Unlock(BUTTON_GROUPINDEX);
			isDenyResumeAction = false;
			lastErrorAdViewTapjoyResult = true;
			yield break;
		}

		AppGoogleAnalytics.SendEvent("Tapjoy", "全面広告", "表示完了", 0);
		
		while (tapjoy.IsOpeningFullScreenAd) {
			yield return null;
		}

		yield return null;
		yield return new WaitForSeconds(0.4f);
		yield return null;

		yield return StartCoroutine(tapjoy_rewardpointtohardcurrency("全面広告", true, tapjoy));

		ButtonManager.Unlock(BUTTON_GROUPINDEX);
		isDenyResumeAction = false;

		if (App.ADSTIR_MENU_VIEWWAIT > 0) {
			adview_waittime = App.ADSTIR_MENU_VIEWWAIT;
			StartCoroutine(scene_menu_adview_wait());
		} else {
			if (viewingTab != TabType.Shop) {
				AdvertiseView.Begin(0);
			}
		}
	}

	/// <summary>
	/// Like adview_tapjoy, but sends a named event instead of requesting an ad directly, and always
	/// restarts the banner handling afterwards.
	/// </summary>
	private IEnumerator adview_tapjoy_event(string eventName) {
		adview_waittime = -1;
		lastErrorAdViewTapjoyResult = false;
		isDenyResumeAction = true;
		ButtonManager.Lock(BUTTON_GROUPINDEX);
		AdvertiseView.End();

		yield return StartCoroutine(tapjoyevent_send(eventName));
		yield return null;
		ButtonManager.Unlock(BUTTON_GROUPINDEX);
		isDenyResumeAction = false;

		if (App.ADSTIR_MENU_VIEWWAIT > 0) {
			adview_waittime = App.ADSTIR_MENU_VIEWWAIT;
			StartCoroutine(scene_menu_adview_wait());
		} else {
			if (viewingTab != TabType.Shop) {
				AdvertiseView.Begin(0);
			}
		}
	}
	
	/// <summary>
	/// Opens the coupon view. Every request is counted, and a completion is counted too when Open
	/// returns true.
	/// </summary>
	private IEnumerator adview_alberio() {
		isDenyResumeAction = true;
		ButtonManager.Lock(BUTTON_GROUPINDEX);

		yield return null;

		AppGoogleAnalytics.SendEvent("ALBERIO", "クーポン", "リクエスト", 0);
		++App.statistics.wakuwakuCount;
		yield return null;

		bool ret = AlbeRioBinding.Open();
		yield return null;

		if (ret) {
			AppGoogleAnalytics.SendEvent("ALBERIO", "クーポン", "表示完了", 0);
			++App.statistics.wakuwakuAction;
		} else {
			AppGoogleAnalytics.SendEvent("ALBERIO", "クーポン", "キャンセル", 0);
		}

		ButtonManager.Unlock(BUTTON_GROUPINDEX);
		isDenyResumeAction = false;
	}

	private void socialplatform_show() {
		SocialPlatformSDKBridge social = SocialPlatformSDKBridge.GetObjectInScene();
		if (social == null) {
			return;
		}
		
		social.ShowNativeIcon();
		socialplatform_softwareshow();
	}

	/// <summary>
	/// The in-game social button is shown only for the DEBUG, GOOGLEPLAY and AMAZONAPPSTORE market
	/// types.
	/// </summary>
	private void socialplatform_softwareshow() {
		if (App.marketType == MarketType.DEBUG ||
			App.marketType == MarketType.GOOGLEPLAY ||
			App.marketType == MarketType.AMAZONAPPSTORE) {
			btnSocial.SetActive(true);
		} else {
			btnSocial.SetActive(false);
		}
	}
	
	private void socialplatform_hide() {
		SocialPlatformSDKBridge social = SocialPlatformSDKBridge.GetObjectInScene();
		if (social == null) {
			return;
		}
		
		social.HideNativeIcon();
		btnSocial.SetActive(false);
	}

	private void socialplatform_dashboard() {
		SocialPlatformSDKBridge social = SocialPlatformSDKBridge.GetObjectInScene();
		if (social == null) {
			return;
		}
		social.Dashboard();
	}
	
	/// <summary>
	/// Unlocks group 0 on every exit. Nothing more happens when the platform shows its own icon. A
	/// failed login clears marketUserID and saves. A success stores the platform user id and, when
	/// asked, waits until the dashboard reports that it is shown.
	/// </summary>
	private IEnumerator socialplatform_login(bool viewdashboard) {
		SocialPlatformSDKBridge social = SocialPlatformSDKBridge.GetObjectInScene();
		if (social == null) {
			ButtonManager.Unlock(BUTTON_GROUPINDEX);
			yield break;
		}
		
		if (social.isNativeIcon) {
			ButtonManager.Unlock(BUTTON_GROUPINDEX);
			yield break;
		}

		isDenyResumeAction = true;
		if (!social.isLogin) {
			social.Login();
			while (!social.isDone) {
				yield return null;
			}
		}
		
		if (!social.isLogin) {
			App.loginPlayer.marketUserID = string.Empty;
			SaveData.Save();
			ButtonManager.Unlock(BUTTON_GROUPINDEX);
			isDenyResumeAction = false;
			yield break;
		}
		
		
		App.loginPlayer.marketUserID = social.userID;
		SaveData.Save();
		
		if (viewdashboard) {
			social.Dashboard();
			while (!social.isDashboardView) {
				yield return null;
			}
		}
		
		isDenyResumeAction = false;
		ButtonManager.Unlock(BUTTON_GROUPINDEX);
	}

	/// <summary>
	/// The stage arrows act on press and release. A press while the state is 0 sets it to -1 or 1
	/// and starts battle_stagechange; the release sets -2 or 2, which ends that coroutine's loop.
	/// btnEventChange switches between the normal and day-event battle tabs based on the session's
	/// stage type.
	/// </summary>
	private void menupage_battle_flow(string uiname, int groupIndex, ButtonFlowBase ui) {
		if (uiname == "btnStageL") {
			if (ui.lastEvent == ButtonFlowBase.Event.RELEASE) {
				if (battle_stage_change_halt_state == -1) {
					battle_stage_change_halt_state = -2;
				}
			} else if (ui.lastEvent == ButtonFlowBase.Event.PRESS) {
				if (battle_stage_change_halt_state == 0) {
					battle_stage_change_halt_state = -1;
					StartCoroutine(battle_stagechange(-1));
				}
			}
		} else if (uiname == "btnStageR") {
			if (ui.lastEvent == ButtonFlowBase.Event.RELEASE) {
				if (battle_stage_change_halt_state == 1) {
					battle_stage_change_halt_state = 2;
				}
			} else if (ui.lastEvent == ButtonFlowBase.Event.PRESS) {
				if (battle_stage_change_halt_state == 0) {
					battle_stage_change_halt_state = 1;
					StartCoroutine(battle_stagechange(1));
				}
			}
		} else if (uiname == "btnStageStart") {
			StartCoroutine(battle_stagestart());
		} else if (uiname == "btnEventChange") {
			if (App.gameSession == null) {
				return;
			}
			if (App.gameSession.stageType == StageType.NORMAL) {
				tabchange(TabType.BattleDayEvent);
			} else if (App.gameSession.stageType == StageType.DAYEVENT) {
				tabchange(TabType.Battle);
			}
		} else if (uiname == "btnVideoCommunity") {
			if (videoRecorder != null) {
				videoRecorder.ShowDashboard();
			}
		} else if (uiname == "btnVideoShare") {
			if (videoRecorder != null) {
				string title = string.Format(Text.Get("LOBIREC_DEFAULT_TITLE"), App.gameSession.score);
				string desc = string.Format(Text.Get("LOBIREC_DEFAULT_DESCRIPTION"), App.gameSession.score);
				videoRecorder.Upload(title, desc, App.gameSession.score);
			}
		}
	}

	/// <summary>
	/// Repeats while the arrow is held. The first step happens at once. The next delay is
	/// UI_STAGECHANGE_BEGINWAIT times WAITFACTOR and shrinks by that factor each step, down to
	/// UI_STAGECHANGE_MINWAIT. The stage is kept within 1..STAGEPROGRESS_MAX and at most one past
	/// the player's progress. Labels redraw only when the stage actually changed.
	/// </summary>
	private IEnumerator battle_stagechange(int dir) {
		Player pl = App.currentPlayer;
		GameSession gs = App.gameSession;
		PagePanel panel = pnTabPages[0];
		if (pl == null || gs == null || panel == null) {
			battle_stage_change_halt_state = 0;
			yield break;
		}
		ButtonManager.Lock(BUTTON_GROUPINDEX);

		GameStatusText[] texts = panel.GetComponentsInChildren<GameStatusText>();
		GameStatusSprite[] sprs = panel.GetComponentsInChildren<GameStatusSprite>();

		float speed = App.UI_STAGECHANGE_BEGINWAIT;
		float wait = 0;
		while (battle_stage_change_halt_state == 1 || battle_stage_change_halt_state == -1) {
			wait -= Time.deltaTime;
			if (wait > 0) {
				yield return null;
				continue;
			}
			
			speed *= App.UI_STAGECHANGE_WAITFACTOR;
			if (speed <= App.UI_STAGECHANGE_MINWAIT) {
				speed = App.UI_STAGECHANGE_MINWAIT;
			}
			wait = speed;

			int bs = gs.SelectedStage;
			gs.SelectedStage += dir;

			if (gs.SelectedStage <= 1) {
				gs.SelectedStage = 1;
			} else if (gs.SelectedStage >= App.STAGEPROGRESS_MAX) {
				gs.SelectedStage = App.STAGEPROGRESS_MAX;
			}
			if (gs.SelectedStage >= pl.stageProgress + 1) {
				gs.SelectedStage = pl.stageProgress + 1;
			}
			if (bs != gs.SelectedStage) {
				battle_cursor_refresh(gs, pl);
				if (texts != null) {
					for (int ix = 0; ix < texts.Length; ix++) {
						texts[ix].Refresh();
					}
				}
				if (sprs != null) {
					for (int ix = 0; ix < sprs.Length; ix++) {
						sprs[ix].Refresh();
					}
				}
			}

			yield return null;
		}
		
		// Back to 0, so the next press can start a new repeat.
		battle_stage_change_halt_state = 0;
		ButtonManager.Unlock(BUTTON_GROUPINDEX);
	}

	/// <summary>
	/// The left arrow hides at stage 1. The right arrow hides at the newest unlocked stage or the
	/// last stage; at stage 1 it shows only when the player has some progress.
	/// </summary>
	private void battle_cursor_refresh(GameSession gs, Player pl) {
		if (gs.SelectedStage <= 1) {
			if (battle_cursor_l.activeSelf) {
				battle_cursor_l.SetActive(false);
			}
			if (pl.stageProgress >= 1) {
				if (!battle_cursor_r.activeSelf) {
					battle_cursor_r.SetActive(true);
				}
			} else {
				if (battle_cursor_r.activeSelf) {
					battle_cursor_r.SetActive(false);
				}
			}
		} else if (gs.SelectedStage == pl.stageProgress + 1) {
			if (!battle_cursor_l.activeSelf) {
				battle_cursor_l.SetActive(true);
			}
			if (battle_cursor_r.activeSelf) {
				battle_cursor_r.SetActive(false);
			}
		} else if (gs.SelectedStage >= App.STAGEPROGRESS_MAX) {
			if (!battle_cursor_l.activeSelf) {
				battle_cursor_l.SetActive(true);
			}
			if (battle_cursor_r.activeSelf) {
				battle_cursor_r.SetActive(false);
			}
		} else {
			if (!battle_cursor_l.activeSelf) {
				battle_cursor_l.SetActive(true);
			}
			if (!battle_cursor_r.activeSelf) {
				battle_cursor_r.SetActive(true);
			}
		}
	}

	/// <summary>
	/// The face-camera toggle's handler is set each time the tab opens and writes the choice into
	/// App.appConfig.
	/// </summary>
	private void tabpanel_bringprepare_battle(PagePanel pagepanel, int currentpage) {
		battle_stage_change_halt_state = 0;

		battle_cursor_refresh(App.gameSession, App.currentPlayer);

		GameStatusText.ChildsRefresh(pagepanel.gameObject);
		GameStatusSprite.ChildsRefresh(pagepanel.gameObject);

		if (AppSocial.ENABLE_VIDEORECORDER) {
			if (videoRecorder != null && videoRecorder.IsSupportRecording) {
				battle_videorec_facetoggle.gameObject.SetActive(true);
				if (App.appConfig.videoRecordWithFaceCam) {
					battle_videorec_facetoggle.SetState(battle_videorec_facetoggle.GetStateIndex("checked"));
				} else {
					battle_videorec_facetoggle.SetState(battle_videorec_facetoggle.GetStateIndex("unchecked"));
				}
				battle_videorec_facetoggle.SetValueChangedDelegate(delegate (IUIObject obj) {
					if (battle_videorec_facetoggle.StateName == "checked") {
						App.appConfig.videoRecordWithFaceCam = true;
					} else {
						App.appConfig.videoRecordWithFaceCam = false;
					}
				});
			} else {
				battle_videorec_view.gameObject.SetActive(false);
				battle_videorec_facetoggle.gameObject.SetActive(false);
			}
		} else {
			battle_videorec_view.gameObject.SetActive(false);
			battle_videorec_facetoggle.gameObject.SetActive(false);
		}
	}

	private bool battle_initialize(PagePanel pagepanel, int currentpage) {
		App.gameSession.stageType = StageType.NORMAL;
		return false;
	}
	
	private bool battle_dayevent_initialize(PagePanel pagepanel, int currentpage) {
		App.gameSession.stageType = StageType.DAYEVENT;
		return false;
	}

	/// <summary>
	/// Runs in this order: optional face-cam choice, server time and energy recovery, clock check,
	/// energy check with an optional refill, then the stage begins, energy is spent and the scene
	/// changes to Game.
	/// </summary>
	private IEnumerator battle_stagestart() {
		Player pl = App.currentPlayer;
		GameSession gs = App.gameSession;

		ButtonManager.Lock(BUTTON_GROUPINDEX);
		gs.isVideoRecordInCamType = 0;
		gs.isVideoRecord = false;
		
		if (videoRecorder != null) {
			if (App.appConfig.videoRecordWithFaceCam) {
				App.appConfig.videoRecord = true;
				genericDialog.Open("VideoRecNoFaceCam", Text.Get("VIDEO_LIVEDIALOG_MSG_NOFACECAM"), Text.Get("VIDEO_LIVEDIALOG_BUTTON_AVATAR"), Text.Get("VIDEO_LIVEDIALOG_BUTTON_FACECAM"));
				while (genericDialog.isOpen) {
					yield return null;
				}
				// Closing the face-cam dialog with any button other than 0 or 1 cancels the start.
				if (genericDialog.lastButton == 0) {
					videoRecorder.faceCamType = AppVideoRecorder.FaceCamType.AVATAR;
				} else if (genericDialog.lastButton == 1) {
					videoRecorder.faceCamType = AppVideoRecorder.FaceCamType.FACECAMERA;
				} else {
					ButtonManager.Unlock(BUTTON_GROUPINDEX);
					yield break;
				}
			}
			if (videoRecorder.IsSupportRecording && App.appConfig.videoRecord) {
				gs.isVideoRecord = true;
			}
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

		// ts is server UTC minus device UTC, and its size must stay below
		// App.GAME_DATETIME_LAGRANGE_SECONDS. With a limit of 300 s, a device 400 s behind gives
		// ts = +400 and is refused.
		TimeSpan ts = srvtime.serverDateTimeUTC - DateTime.UtcNow;
		if ((ts.TotalSeconds > 0 && ts.TotalSeconds >= App.GAME_DATETIME_LAGRANGE_SECONDS) ||
			(ts.TotalSeconds < 0 && ts.TotalSeconds <= -App.GAME_DATETIME_LAGRANGE_SECONDS)) {
			
			genericDialog.Open(dialog_ok, Text.Get("ERROR_STAGE_DATETIME_BEGIN"));
			while (genericDialog.isOpen) {
				yield return null;
			}
			ButtonManager.Unlock(BUTTON_GROUPINDEX);
			yield break;
		}

		int en = gs.CalculateRequireEnergy();
		// A stage costing more than maximum energy cannot start, and the method returns without a
		// message.
		if (pl.energyMax < en) {
			ButtonManager.Unlock(BUTTON_GROUPINDEX);
			yield break;
		}
		if (pl.energy < en) {
			ButtonManager.Lock(BUTTON_GROUPINDEX);
			yield return StartCoroutine(menushop_energycharge("合戦開始"));
			if (pl.energy < en) {
				ButtonManager.Unlock(BUTTON_GROUPINDEX);
				yield break;
			}
			// Server time is fetched again after a refill so the time stamps below use a fresh
			// value. The refill's buyitem notify (not waited for) shares the ServerComm, so it is
			// halted first; otherwise it would take this reply.
			GetComponent<ServerBuyItem>().Halt();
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
		}

		gs.StageBegin(pl);

		// When energy was full, the recovery clock starts now, before the cost is taken.
		if (pl.energy >= pl.energyMax) {
			pl.lastEnergyDate = srvtime.serverDateTimeUTC;
		}
		pl.DecreaseEnergy(en);

		GameStatusText.ChildsRefresh(pnCommon.gameObject);
		GameStatusProgress.ChildsRefresh(pnCommon.gameObject);

		yield return null;
		
		AppGoogleAnalytics.SendEvent("出陣", "合戦開始", "確定", gs.SelectedStage);

		socialplatform_hide();

		StartCoroutine(scene_close("Game"));
	}

	private void menupage_other_flow(string uiname, int groupIndex, ButtonFlowBase ui) {
		if (uiname == "btnOtherArchivement") {
			toTitlePanelTransition(false);
			tabchange(TabType.Other_Achievement);
			AppGoogleAnalytics.SendEvent("その他", "実績", string.Empty, 0);
		} else if (uiname == "btnOtherHelp") {
			toTitlePanelTransition(false);
			tabchange(TabType.Other_Help);
			AppGoogleAnalytics.SendEvent("その他", "ヘルプ", string.Empty, 0);
		} else if (uiname == "btnOtherOption") {
			toTitlePanelTransition(false);
			tabchange(TabType.Other_Option);
			AppGoogleAnalytics.SendEvent("その他", "オプション", string.Empty, 0);
		} else if (uiname == "btnOtherRanking") {
			toTitlePanelTransition(false);
			tabchange(TabType.Other_Ranking);
			AppGoogleAnalytics.SendEvent("その他", "ランキング", string.Empty, 0);
		} else if (uiname == "btnToOtherReturn") {
			toTitlePanelTransition(true);
			tabchange(TabType.Other);
		} else if (uiname == "btnOtherSoundtrack") {
			AppGoogleAnalytics.SendEvent("その他", "サウンドトラック", string.Empty, 0);
			Application.OpenURL(Text.Get("URL_SOUNDTRACK_SITE"));
		} else if (uiname == "btnOtherMigration") {
			AppGoogleAnalytics.SendEvent("その他", "移行", string.Empty, 0);
			StartCoroutine(migration_view());
		} else if (uiname == "btnOptionFacebook") {
			StartCoroutine(relogin_facebook());
		} else if (uiname == "btnOptionTwitter") {
			StartCoroutine(relogin_twitter());
		} else if (uiname == "btnOtherPromotionCode") {
			AppGoogleAnalytics.SendEvent("その他", "プロモーションコード", string.Empty, 0);
			Application.OpenURL(Text.Get("URL_PRESENT_SITE"));
		}
	}
	
	public GameObject btnPromotionCodeLink;
	public GameObject btnSoundTrackLink;

	public SysFontText stxtOtherPlayerName;
	private void tabpanel_bringprepare_other(PagePanel pagepanel, int currentpage) {
		stxtOtherPlayerName.SetText(App.currentPlayer.name);
		if (!LocaleSettings.ENABLE_ExternalLink || !App.PROMOTIONCODE_ENABLE) {
			//ストアの規約上、外部に繋がるサイトを非表示
			btnPromotionCodeLink.SetActive(false);
		}
		if (!LocaleSettings.ENABLE_ExternalLink) {
			//ストアの規約上、外部に繋がるサイトを非表示
			btnSoundTrackLink.SetActive(false);
		}
	}

	public UIRadioBtn btnRadVideoRec_On;
	public UIRadioBtn btnRadVideoRec_Off;
	
	public GameObject goOptionVideoGroupUI;
	
	/// <summary>
	/// Without a recorder or recording support, both radios are disabled, Off is selected and the
	/// group is hidden.
	/// </summary>
	private void other_option_page_bringprepare(PagePanel pagepanel, int currentpage) {
		if (videoRecorder != null) {
			if (videoRecorder.IsSupportRecording) {
				goOptionVideoGroupUI.SetActive(true);
				
				btnRadVideoRec_On.SetValueChangedDelegate(delegate (IUIObject obj) {
					if (btnRadVideoRec_On.Value) {
						App.appConfig.videoRecord = true;
					} else {
						App.appConfig.videoRecord = false;
					}
				});
				btnRadVideoRec_On.controlIsEnabled = true;
				btnRadVideoRec_Off.controlIsEnabled = true;
				if (App.appConfig.videoRecord) {
					btnRadVideoRec_On.Value = true;
				} else {
					btnRadVideoRec_Off.Value = true;
				}
			} else {
				btnRadVideoRec_On.controlIsEnabled = false;
				btnRadVideoRec_Off.controlIsEnabled = false;
				btnRadVideoRec_Off.Value = true;
				goOptionVideoGroupUI.SetActive(false);
			}
		} else {
			btnRadVideoRec_On.controlIsEnabled = false;
			btnRadVideoRec_Off.controlIsEnabled = false;
			btnRadVideoRec_Off.Value = true;
			goOptionVideoGroupUI.SetActive(false);
		}
	}
	
	private IEnumerator relogin_facebook() {
		AppFacebook fb = AppFacebook.GetObjectInScene();
		if (fb == null) {
			yield break;
		}

		ButtonManager.Lock(BUTTON_GROUPINDEX);

		fb.Login();
		while (!fb.isDone) {
			yield return null;
		}

		if (fb.result == AppFacebook.Result.Error) {
			genericDialog.Open(dialog_ok, "login failed:\n" + fb.resultMessage);
			while (genericDialog.isOpen) {
				yield return null;
			}
		}

		yield return null;
		ButtonManager.Unlock(BUTTON_GROUPINDEX);
	}

	private IEnumerator relogin_twitter() {
		AppTwitter twt = AppTwitter.GetObjectInScene();
		if (twt == null) {
			yield break;
		}

		ButtonManager.Lock(BUTTON_GROUPINDEX);

		twt.Login();
		while (!twt.isDone) {
			yield return null;
		}

		if (twt.result == AppTwitter.Result.Error) {
			genericDialog.Open(dialog_ok, "login failed:\n" + twt.resultMessage);
			while (genericDialog.isOpen) {
				yield return null;
			}
		}

		yield return null;
		ButtonManager.Unlock(BUTTON_GROUPINDEX);
	}

	/// <summary>
	/// Uploads the save before asking for a migration code. Either failure ends with the network
	/// error dialog.
	/// </summary>
	private IEnumerator migration_view() {
		ButtonManager.Lock(BUTTON_GROUPINDEX);
		ScreenIndicator.Begin();
		ServerSave save = GetComponent<ServerSave>();

		save.StartComm();
		while (!save.isDone) {
			yield return null;
		}
		if (save.error != null) {
			ScreenIndicator.End();
			genericDialog.Open(dialog_ok, Text.Get("TITLE_ERROR_REQUIRE_NETWORK"), Text.Get("GENERICDIALOG_OK"));
			while (genericDialog.isOpen) {
				yield return null;
			}
			ButtonManager.Unlock(BUTTON_GROUPINDEX);
			yield break;
		}

		ServerGetMigrationID gmid = GetComponent<ServerGetMigrationID>();
		
		gmid.StartComm();
		while (!gmid.isDone) {
			yield return null;
		}
		yield return null;
		ScreenIndicator.End();
		
		if (gmid.error != null) {
			genericDialog.Open(dialog_ok, Text.Get("TITLE_ERROR_REQUIRE_NETWORK"), Text.Get("GENERICDIALOG_OK"));
			while (genericDialog.isOpen) {
				yield return null;
			}
			ButtonManager.Unlock(BUTTON_GROUPINDEX);
			yield break;
		}
		
		string viewtext = string.Format(Text.Get("MENU_MIGRATIONCODE_VIEW"), gmid.migration_code);
		genericDialog.Open(dialog_ok, viewtext);
		while (genericDialog.isOpen) {
			yield return null;
		}

		ButtonManager.Unlock(BUTTON_GROUPINDEX);
	}

	public UIStateToggleBtn battle_videorec_facetoggle;

	public GameObject battle_cursor_l;
	public GameObject battle_cursor_r;
	public GameObject battle_videorec_view;

	/// <summary>
	/// 0 is idle, 1 or -1 means right or left is held, and 2 or -2 means it was released.
	/// battle_stagechange loops while the value is 1 or -1.
	/// </summary>
	private int battle_stage_change_halt_state;

	private string other_achievement_select_id;
	private int other_achievement_page_cursor;
	private bool other_achievement_page_next;
	public MenuTextIndex[] other_achivement_baseobject;
	public GameObject other_achivement_page_cursor_l;
	public GameObject other_achivement_page_cursor_r;
	public PackedSprite stOther_achivement_ballonHC;
	
	private void other_achievement_flow(string uiname, int groupIndex, ButtonFlowBase ui) {
		if (uiname == "btnAchiveSNS") {
			if (other_achievement_select_id == null) {
				return;
			}
			StartCoroutine(other_achivement_resns());
		} else if (uiname == "btnAchivePageR") {
			MasterTrophy[] list = MasterTrophy.Lists;
			
			// Ceiling division: 20 trophies over 8 rows gives 3 pages, 0..2. Reaching the last
			// page hides the right arrow.
			int maxpage = list.Length / other_achivement_baseobject.Length;
			if (list.Length % other_achivement_baseobject.Length != 0) {
				maxpage++;
			}
			
			other_achievement_page_cursor++;
			if (other_achievement_page_cursor >= maxpage - 1) {
				other_achievement_page_cursor = maxpage - 1;
				other_achivement_page_cursor_r.SetActive(false);
			}
			other_achivement_page_cursor_l.SetActive(true);
			other_achivement_page_refresh();
		} else if (uiname == "btnAchivePageL") {
			other_achievement_page_cursor--;
			if (other_achievement_page_cursor <= 0) {
				other_achievement_page_cursor = 0;
				other_achivement_page_cursor_l.SetActive(false);
			}
			other_achivement_page_cursor_r.SetActive(true);
			other_achivement_page_refresh();
		} else if (uiname == "btnAchive1") {
			other_achivement_description(0);
		} else if (uiname == "btnAchive2") {
			other_achivement_description(1);
		} else if (uiname == "btnAchive3") {
			other_achivement_description(2);
		} else if (uiname == "btnAchive4") {
			other_achivement_description(3);
		} else if (uiname == "btnAchive5") {
			other_achivement_description(4);
		} else if (uiname == "btnAchive6") {
			other_achivement_description(5);
		} else if (uiname == "btnAchive7") {
			other_achivement_description(6);
		} else if (uiname == "btnAchive8") {
			other_achivement_description(7);
		}
	}
	
	private void other_achievement_bringprepare(PagePanel pagepanel, int currentpage) {
		other_achievement_select_id = null;

		other_achievement_page_cursor = 0;
		other_achivement_page_cursor_l.SetActive(false);
		
		stOther_achivement_ballonHC.gameObject.SetActive(false);
		
		other_achivement_page_refresh();
		other_achivement_description(-1);
	}
	
	private void other_achivement_page_refresh() {
		MenuTextIndex[] baseobj = other_achivement_baseobject;
		MasterTrophy[] list = MasterTrophy.Lists;
		
		int maxrow = other_achivement_baseobject.Length;
		// Same paging as the help list. Each row shows the trophy's name when unlocked and its
		// locked name otherwise.
		int maxrowindex = other_achievement_page_cursor * maxrow;
		int achievementNum = list.Length - maxrowindex;
		if (achievementNum > maxrow) {
			achievementNum = maxrow;
		}
		
		for (int ix = 0; ix < maxrow; ix++) {
			if (ix < achievementNum) {
				MasterTrophy mt = list[maxrowindex + baseobj[ix].index];
				baseobj[ix].id = mt.id;
				baseobj[ix].gameObject.SetActive(true);
				if (App.unlock.IsAchievementUnlocked(mt.id)) {
					baseobj[ix].SetText(Text.Get(mt.name));
				} else {
					baseobj[ix].SetText(Text.Get(mt.locked_name));
				}
			} else {
				baseobj[ix].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// index -1 clears the selection. The bonus balloon shows only for unlocked achievements that
	/// pay an SNS bonus.
	/// </summary>
	private MasterTrophy other_achivement_description(int index) {
		if (index < 0) {
			other_achievement_select_id = null;
			return null;
		}
		
		MasterTrophy mt = MasterTrophy.Get(other_achivement_baseobject[index].id);
		if (mt == null) {
			return null;
		}
		
		other_achievement_select_id = mt.id;
		if (App.unlock.IsAchievementUnlocked(mt.id)) {
			stOther_achivement_ballonHC.gameObject.SetActive(MenuEtcetera.IsAchievementSNSBonus(mt.id));
		} else {
			stOther_achivement_ballonHC.gameObject.SetActive(false);
		}
		return mt;
	}
	
	/// <summary>
	/// Unlocked achievements that have a record reopen the share dialog with the cancel label;
	/// others show the locked description.
	/// </summary>
	private IEnumerator other_achivement_resns() {
		MasterTrophy mt = MasterTrophy.Get(other_achievement_select_id);
		if (mt == null) {
			yield break;
		}
		
		AchievementRecord rec = App.unlock.GetAchievementRecord(mt.id);
		
		ButtonManager.Lock(BUTTON_GROUPINDEX);
		
		if (rec != null && App.unlock.IsAchievementUnlocked(mt.id)) {
			string msg = string.Format(Text.Get("ACHIEVEMENT_SNS_DIALOG"), Text.Get(mt.name), Text.Get(mt.unlocked_description), App.HARDCURRENCY_INCREASE_ACHIEVEMENTNOTIFY_TWITTER);
			yield return StartCoroutine(tabpanel_gameresult_snsdialog(App.currentPlayer, mt, rec, msg, Text.Get("ACHIEVEMENT_SNS_CANCEL"), MenuEtcetera.IsAchievementSNSBonus(mt.id)));
			stOther_achivement_ballonHC.gameObject.SetActive(MenuEtcetera.IsAchievementSNSBonus(mt.id));
		} else {
			string msg = string.Format("{0}\n{1}", Text.Get(mt.name), Text.Get(mt.locked_description));
			genericDialog.Open(dialog_ok, msg);
			while (genericDialog.isOpen) {
				yield return null;
			}
		}

		ButtonManager.Unlock(BUTTON_GROUPINDEX);
	}

	private int other_help_page_cursor;
	private bool other_help_page_isclosebtn;
	public MenuTextIndex[] other_help_page_baseobject;
	public GameObject other_help_page_cursor_l;
	public GameObject other_help_page_cursor_r;
	public SpriteText other_help_helpview_title;

	/// <summary>
	/// btnHelp1–8 choose a help category and open the detail tab. btnHelpPage1–4 open a picture
	/// from the current detail page.
	/// </summary>
	private void other_help_flow(string uiname, int groupIndex, ButtonFlowBase ui) {
		if (uiname == "btnHelpCategoryR") {
			StartCoroutine(scroll_animation_pagechange(1));
		} else if (uiname == "btnHelpCategoryL") {
			StartCoroutine(scroll_animation_pagechange(0));
		} else if (uiname == "btnToHelpCategoryReturn") {
			tabchange(TabType.Other_Help);
		} else if (uiname == "btnHelpPageR") {
			MasterHelp ms = MasterHelp.Get(other_help_detail_index);
			if (ms == null) {
				return;
			}
			
			int maxpage = ms.pages.Count / other_help_page_baseobject.Length;
			if (ms.pages.Count % other_help_page_baseobject.Length != 0) {
				maxpage++;
			}
			
			other_help_page_cursor++;
			if (other_help_page_cursor >= maxpage - 1) {
				other_help_page_cursor = maxpage - 1;
				other_help_page_cursor_r.SetActive(false);
			}
			other_help_page_cursor_l.SetActive(true);
			other_help_page_refresh();
		} else if (uiname == "btnHelpPageL") {
			other_help_page_cursor--;
			if (other_help_page_cursor <= 0) {
				other_help_page_cursor = 0;
				other_help_page_cursor_l.SetActive(false);
			}
			other_help_page_cursor_r.SetActive(true);
			other_help_page_refresh();
		} else if (uiname == "btnHelpClose") {
			other_help_page_isclosebtn = true;
		} else if (uiname == "btnHelp1") {
			other_help_viewpage(0);
		} else if (uiname == "btnHelp2") {
			other_help_viewpage(1);
		} else if (uiname == "btnHelp3") {
			other_help_viewpage(2);
		} else if (uiname == "btnHelp4") {
			other_help_viewpage(3);
		} else if (uiname == "btnHelp5") {
			other_help_viewpage(4);
		} else if (uiname == "btnHelp6") {
			other_help_viewpage(5);
		} else if (uiname == "btnHelp7") {
			other_help_viewpage(6);
		} else if (uiname == "btnHelp8") {
			other_help_viewpage(7);
		} else if (uiname == "btnHelpPage1") {
			other_help_viewpicture(0);
		} else if (uiname == "btnHelpPage2") {
			other_help_viewpicture(1);
		} else if (uiname == "btnHelpPage3") {
			other_help_viewpicture(2);
		} else if (uiname == "btnHelpPage4") {
			other_help_viewpicture(3);
		}
	}

	/// <summary>
	/// -1 until a category is chosen with a btnHelp button.
	/// </summary>
	private int other_help_detail_index = -1;
	private void other_help_viewpage(int index) {
		other_help_detail_index = index;
		tabchange(TabType.Other_HelpDetail);
	}
	
	/// <summary>
	/// Hides the parent of each help title whose MasterHelp entry is missing, so only categories
	/// with data stay visible.
	/// </summary>
	private void other_help_bringprepare(PagePanel pagepanel, int currentpage) {
		GameStatusText[] texts = pagepanel.GetComponentsInChildren<GameStatusText>();
		if (texts == null) {
			return;
		}
		
		for (int ix = 0; ix < texts.Length; ix++) {
			if (texts[ix].mode != GameStatusText.Mode.Help_Title) {
				continue;
			}
			MasterHelp ms = MasterHelp.Get(texts[ix].value);
			if (ms == null) {
				if (texts[ix].transform.parent != null) {
					texts[ix].transform.parent.gameObject.SetActive(false);
				}
			}
		}
	}
}
