/*
 * Wraps the Tapjoy plugin in a scene component that survives scene loads and turns its callbacks
 * into a polled result. Each public request sets isDone to false and error to null, then calls the
 * plugin. The handlers subscribed in OnEnable later set isDone to true, with error left null on
 * success or set to the handler's name on failure. Start runs the connection in initialize_proc,
 * which waits for the connect callback through in_isdone, then fetches the point balance. It sets
 * isInitialize only when both steps succeed. Every request shares the same isDone and error pair,
 * so only one should be pending at a time.
 */
using UnityEngine; 
using System.Collections; 
using System; 
using System.Collections.Generic; 

// TapJoyプラグイン（Android/iOS）
// prefabsフォルダのTapJoyPrefabをシーンに配置し、以下の呼び出し口で使えます。
// インスタンス取得
// 	AppTapjoy tapjoy = AppTapjoy.GetObjectInScene();
// インスタンスが取得できなかったら、シーンにオブジェクトを配置するのを忘れてないでしょうか？
// 確認してください。


public class AppTapjoy : MonoBehaviour, ITapjoyEvent { 
	
	/// <summary>
	/// isDone and error are the result pair for the current request; read error only once isDone is
	/// true, where null means success.
	/// </summary>
	public	bool 	isDone { get; private set; } 
	public 	string 	error { get; private set; } 
	public 	bool	isInitialize { get; private set; } 
	/// <summary>
	/// The last balance reported by the get or spend callbacks, or queried after an award; it is 0
	/// until the first of these arrives.
	/// </summary>
	public	int		TapPoint { get; private set; } 
	
	// 接続完了フラグ・ShowOffer中のフラグ
	private bool in_isdone = false; 
	/// <summary>
	/// True from ShowOffers or ShowNonRewardOffers until the offerwall closes or showing fails;
	/// HandleViewClosed uses it to tell an offerwall close apart from other views.
	/// </summary>
	private bool proceedShowOffer = false; 
	public bool OpenedShowOffer { 
		get { return proceedShowOffer; } 
	} 
	
	// 広告ビューが開いている間 true
	public bool IsOpeningFullScreenAd { get; private set; } 
	
	// 通貨を得た時のイベント
	public delegate void CurrencyEarnedDelegate(string message); 
	/// <summary>
	/// Invoked only with the fixed text "HandleTapPointsEarned", not with the earned amount; Awake
	/// resets it to null.
	/// </summary>
	public CurrencyEarnedDelegate eventCurrencyEarned { get; set; } 
	
	void Awake () { 
		// Keeps the object, and with it the plugin subscriptions, alive across scene loads.
		DontDestroyOnLoad(this.gameObject); 
		isDone = false; 
		TapPoint = 0; 
		IsOpeningFullScreenAd = false; 
		eventCurrencyEarned = null; 
	} 
	
	/// <summary>
	/// These subscriptions exist only while the component is enabled. A callback that fires while
	/// it is disabled is not seen, so a pending request keeps isDone false.
	/// </summary>
	void OnEnable() { 
		TapjoyPlugin.connectCallSucceeded += HandleTapjoyConnectSuccess; 
		TapjoyPlugin.connectCallFailed += HandleTapjoyConnectFailed; 
		TapjoyPlugin.getTapPointsSucceeded += HandleGetTapPointsSucceeded; 
		TapjoyPlugin.getTapPointsFailed += HandleGetTapPointsFailed; 
		
		TapjoyPlugin.spendTapPointsSucceeded += HandleSpendTapPointsSucceeded; 
		TapjoyPlugin.spendTapPointsFailed += HandleSpendTapPointsFailed; 
		TapjoyPlugin.awardTapPointsSucceeded += HandleAwardTapPointsSucceeded; 
		TapjoyPlugin.awardTapPointsFailed += HandleAwardTapPointsFailed; 
		
		TapjoyPlugin.tapPointsEarned += HandleTapPointsEarned; 
		
		TapjoyPlugin.getFullScreenAdSucceeded += HandleGetFullScreenAdSucceeded; 
		TapjoyPlugin.getFullScreenAdFailed += HandleGetFullScreenAdFailed; 
		TapjoyPlugin.getDisplayAdSucceeded += HandleGetDisplayAdSucceeded; 
		TapjoyPlugin.getDisplayAdFailed += HandleGetDisplayAdFailed; 
		
		TapjoyPlugin.videoAdStarted += HandleVideoAdStarted; 
		TapjoyPlugin.videoAdFailed += HandleVideoAdFailed; 
		TapjoyPlugin.videoAdCompleted += HandleVideoAdCompleted; 
		
		TapjoyPlugin.viewOpened += HandleViewOpened; 
		TapjoyPlugin.viewClosed += HandleViewClosed; 
		TapjoyPlugin.showOffersFailed += HandleShowOffersFailed; 
	} 
	/// <summary>
	/// Removes exactly the handlers OnEnable added. Without this, each re-enable would add them
	/// again and every callback would run more than once.
	/// </summary>
	void OnDisable() { 
		TapjoyPlugin.connectCallSucceeded -= HandleTapjoyConnectSuccess; 
		TapjoyPlugin.connectCallFailed -= HandleTapjoyConnectFailed; 
		TapjoyPlugin.getTapPointsSucceeded -= HandleGetTapPointsSucceeded; 
		TapjoyPlugin.getTapPointsFailed -= HandleGetTapPointsFailed; 
		
		TapjoyPlugin.spendTapPointsSucceeded -= HandleSpendTapPointsSucceeded; 
		TapjoyPlugin.spendTapPointsFailed -= HandleSpendTapPointsFailed; 
		TapjoyPlugin.awardTapPointsSucceeded -= HandleAwardTapPointsSucceeded; 
		TapjoyPlugin.awardTapPointsFailed -= HandleAwardTapPointsFailed; 
		
		TapjoyPlugin.tapPointsEarned -= HandleTapPointsEarned; 
		
		TapjoyPlugin.getFullScreenAdSucceeded -= HandleGetFullScreenAdSucceeded; 
		TapjoyPlugin.getFullScreenAdFailed -= HandleGetFullScreenAdFailed; 
		TapjoyPlugin.getDisplayAdSucceeded -= HandleGetDisplayAdSucceeded; 
		TapjoyPlugin.getDisplayAdFailed -= HandleGetDisplayAdFailed; 
		
		TapjoyPlugin.videoAdStarted -= HandleVideoAdStarted; 
		TapjoyPlugin.videoAdFailed -= HandleVideoAdFailed; 
		TapjoyPlugin.videoAdCompleted -= HandleVideoAdCompleted; 
		
		TapjoyPlugin.viewOpened -= HandleViewOpened; 
		TapjoyPlugin.viewClosed -= HandleViewClosed; 
		TapjoyPlugin.showOffersFailed -= HandleShowOffersFailed; 
	} 
	

	void Start () { 
		isDone = false; 
		IsOpeningFullScreenAd = false; 
		// On Android the current thread is attached to the JVM before the connect call reaches the
		// Java side.
		if (Application.platform == RuntimePlatform.Android) { 
			AndroidJNI.AttachCurrentThread(); 
		} 
		RequestTapjoyConnect(); 
	} 
	
	// IAPユーザーフラグを設定する
	public void SetIAPUserFlag(bool flag) { 
		// The flag is one-way: once 1 is stored, calls return early, so passing false never clears
		// it. initialize_proc reads it only when connecting, so a change takes effect on the next
		// RequestTapjoyConnect.
		int number = PlayerPrefs.GetInt("tapjoy_iapuserflag", 0); 
		if (number > 0) { 
			return; 
		} 
		if (flag == true) { 
			PlayerPrefs.SetInt("tapjoy_iapuserflag", 1); 
			PlayerPrefs.Save(); 
		} 
	} 
	
	// TapJoyサーバーにコネクトを試みるメソッド
	public void RequestTapjoyConnect() { 
		// When Tapjoy is switched off, the request completes at once as a failure, so callers
		// polling isDone do not wait indefinitely.
		if (App.TAPJOY_ENABLE == false) { 
			isDone = true; 
			error = "tapjoy disable"; 
			isInitialize = false; 
			return; 
		} 
		isDone = false; 
		error = null; 
		in_isdone = false; 
		isInitialize = false; 
		
		// Cancels any earlier initialize_proc, so a repeated connect leaves only one sequence
		// writing the shared state.
		StopAllCoroutines(); 
		StartCoroutine(initialize_proc()); 
	} 
	/// <summary>
	/// Unsupported platforms fail immediately. Otherwise the steps are: connect, wait, fail on a
	/// connect error, fetch points, wait, fail on a points error, then mark initialized. There is
	/// no timeout, so a missing callback leaves isDone false.
	/// </summary>
	IEnumerator initialize_proc() { 
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) { 
			Dictionary<string, object> connectFlags = new Dictionary<string, object>(); 
			bool iapflag = false; 
			int flag = PlayerPrefs.GetInt("tapjoy_iapuserflag", 0); 
			if (flag != 0) { iapflag = true; } 
			// The IAP segmentation option is true when the stored flag is nonzero, for example
			// after SetIAPUserFlag(true).
			connectFlags.Add(ENABLE_LOGGING, true); 
			connectFlags.Add(OPTION_IAP_SEGMENTATION, iapflag); 
			TapjoyPlugin.RequestTapjoyConnect(App.TAPJOY_APPID, App.TAPJOY_SECRETKEY, connectFlags); 
		} 
		else { 
			isInitialize = false; 
			error = "not support platform"; 
			isDone = true; 
			yield break; 
		} 
		// Waits on in_isdone rather than isDone, because isDone is reused by the points step that
		// follows; only the connect callbacks set in_isdone.
		while(in_isdone == false) { 
			yield return null; 
		} 
		if (error != null) { 
			isInitialize = false; 
			isDone = true; 
			yield break; 
		} 
		
		// RefreshNowTapPoints sets isDone back to false, so the next loop waits for a points
		// callback rather than passing at once.
		RefreshNowTapPoints(); 
		while(isDone == false) { 
			yield return null; 
		} 
		if (error != null) { 
			// ポイントが取得できなかった.
			isInitialize = false; 
			isDone = true; 
			yield break; 
		} 
		
		isInitialize = true; 
		isDone = true; 
	} 
	private static String ENABLE_LOGGING = "enable_logging"; 
	private static String OPTION_IAP_SEGMENTATION = "segmentation_params"; 
	
	/// <summary>
	/// The connect callbacks touch only in_isdone and error, leaving isDone for initialize_proc to
	/// set after the points step.
	/// </summary>
	public void HandleTapjoyConnectSuccess() { 
		in_isdone = true; 
		error = null; 
	} 
	
	// 接続失敗
	public void HandleTapjoyConnectFailed() { 
		in_isdone = true; 
		error = "HandleTapjoyConnectFailed"; 
	} 
	
	// 無償購入オファーが表示できる。
	public void ShowOffers() { 
		// isDone stays false while the offerwall is shown. It becomes true through
		// HandleViewClosed with an OFFERWALL view, or through HandleShowOffersFailed.
		isDone = false; 
		error = null; 
		proceedShowOffer = true; 
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) { 
			TapjoyPlugin.ShowOffersWithCurrencyID(App.TAPJOY_CURRENCYID, false); 
		} 
		else { 
			proceedShowOffer = false; 
			error = "not support platform"; 
			isDone = true; 
			return; 
		} 
	} 
	
	// 非報酬オファーを表示
	public void ShowNonRewardOffers() { 
		isDone = false; 
		error = null; 
		proceedShowOffer = true; 
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) { 
			TapjoyPlugin.ShowOffersWithCurrencyID(App.TAPJOY_NONREWARDOFFERS_CURRENCYID, false); 
		} 
		else { 
			proceedShowOffer = false; 
			error = "not support platform"; 
			isDone = true; 
			return; 
		} 
	} 
	
	public void HandleShowOffersFailed() { 
		// Clearing proceedShowOffer here means a later view close is not taken as the end of this
		// offer display.
		isDone = true; 
		error = "HandleShowOffersFailed"; 
		proceedShowOffer = false; 
	} 
	
	// 現在のポイントを更新する
	public void RefreshNowTapPoints() { 
		// When isDone turns true with no error, TapPoint holds the balance from
		// HandleGetTapPointsSucceeded.
		isDone = false; 
		error = null; 
		TapjoyPlugin.GetTapPoints(); 
	} 
	// ポイントの消費
	public void SpentTapPoints(int point) { 
		// The spend success callback supplies the remaining balance, which replaces TapPoint.
		isDone = false; 
		error = null; 
		TapjoyPlugin.SpendTapPoints(point); 
	} 
	// ポイントを追加する
	public void AwardedTapPoints(int point) { 
		// The award success callback carries no balance, so HandleAwardTapPointsSucceeded queries
		// the plugin for it.
		isDone = false; 
		error = null; 
		TapjoyPlugin.AwardTapPoints(point); 
	} 
	// プラグインからのコールバック
	// ポイント取得成功
	public void HandleGetTapPointsSucceeded(int points) { 
		isDone = true; 
		error = null; 
		TapPoint = points; 
	} 
	// ポイント取得失敗
	public void HandleGetTapPointsFailed() { 
		isDone = true; 
		error = "HandleGetTapPointsFailed"; 
	} 
	// ポイント消費成功 
	public void HandleSpendTapPointsSucceeded(int points) { 
		isDone = true; 
		error = null; 
		TapPoint = points; 
	} 
	// ポイント消費失敗
	public void HandleSpendTapPointsFailed() { 
		isDone = true; 
		error = "HandleSpendTapPointsFailed"; 
	} 
	// ポイント追加成功
	public void HandleAwardTapPointsSucceeded() { 
		isDone = true; 
		error = null; 
		TapPoint = TapjoyPlugin.QueryTapPoints(); 
	} 
	// ポイント追加失敗
	public void HandleAwardTapPointsFailed() { 
		isDone = true; 
		error = "HandleAwardTapPointsFailed"; 
	} 

	public void HandleTapPointsEarned(int points) { 
		// ポイント獲得通知
		if (eventCurrencyEarned != null) { 
			eventCurrencyEarned("HandleTapPointsEarned"); 
		} 
	} 
	
	// フルスクリーン広告を表示する（未対応）
	public void ShowFullscreenAds(string currencyID = null) { 
		// Completes at once as a failure on every platform, without calling the plugin.
		error = "not support platform"; 
		isDone = true; 
	} 
	
	public void HandleGetFullScreenAdSucceeded() { 
		isDone = true; 
		error = null; 
		IsOpeningFullScreenAd = true; 
	} 
	
	public void HandleGetFullScreenAdFailed() { 
		isDone = true; 
		error = "HandleGetFullScreenAdFailed"; 
	} 
	
	public void HandleGetDisplayAdSucceeded() { 
		isDone = true; 
		error = null; 
		// The display ad is shown only when no full-screen view is open, so it does not appear on
		// top of one.
		if (!IsOpeningFullScreenAd) { TapjoyPlugin.ShowDisplayAd(); } 
	} 
	
	public void HandleGetDisplayAdFailed() { 
		isDone = true; 
		error = "HandleGetDisplayAdFailed"; 
	} 

	public void HandleVideoAdStarted() { 
		isDone = true; 
		error = null; 
	} 
	
	public void HandleVideoAdFailed() { 
		isDone = true; 
		error = "HandleVideoAdFailed"; 
	} 
	
	public void HandleVideoAdCompleted() { 
		isDone = true; 
		error = null; 
	} 

	public void HandleViewOpened(TapjoyViewType viewType) { 
		// IsOpeningFullScreenAd stays true until HandleViewClosed; a successful full-screen ad
		// fetch also sets it.
		IsOpeningFullScreenAd = true; 
	} 
	public void HandleViewClosed(TapjoyViewType viewType) { 
		IsOpeningFullScreenAd = false; 
		
		//  [AutoPresent] 表示を完了 
		if (proceedShowOffer && viewType == TapjoyViewType.OFFERWALL) { 
			proceedShowOffer = false; 
			error = null; 
			isDone = true; 
			return; 
		} 
		
		// ゲームタイム再開 
		isDone = true; 
		error = null; 
	} 


	// イベントトラッキング
	public void SendEventTrack(string eventName, string val) { 
		// This object is the event's callback target, and the screen indicator started here is
		// ended by SendEventSucceeded or SendEventFailed. When content is available, the event
		// callbacks shown here do not set isDone.
		isDone = false; 
		error = null; 
		TapjoyEvent tapjoyEvent = new TapjoyEvent(eventName, val, this); 
		tapjoyEvent.EnableAutoPresent(true); 
		if (tapjoyEvent == null) { 
			isDone = true; 
			error = "failed create event"; 
			return; 
		} 
		ScreenIndicator.Begin(); 
		tapjoyEvent.Send(); 
	} 
	
	// ここでゲーム再開
	public void SendEventSucceeded(TapjoyEvent tapjoyEvent, bool contentIsAvailable) { 
		// If content is available, isDone is left false here and is expected to be completed when
		// the presented view closes.
		ScreenIndicator.End(); 
		if (contentIsAvailable == false) {	// この条件が入らないと広告表示の動作をしない。
			isDone = true; 
			error = null; 
		} 
	} 
	
	public void SendEventFailed(TapjoyEvent tapjoyEvent, string inerror) { 
		ScreenIndicator.End(); 
  		isDone = true; 
		error = inerror; 
	} 
	
	public void ContentDidAppear(TapjoyEvent tapjoyEvent) { 
	} 
	
	public void ContentDidDisappear(TapjoyEvent tapjoyEvent) { 
	} 
	
	public void DidRequestAction(TapjoyEvent tapjoyEvent, TapjoyEventRequest tapjoyEventRequest) { 
		// Every action request from an event is marked completed at once, without acting on it.
		tapjoyEventRequest.EventRequestCompleted(); 
	} 
	
	public void ContentIsReady(TapjoyEvent tapjoyEvent, int status) { 
	} 
	
	
	// シーンに存在するこのオブジェクトを検索する
	public static AppTapjoy GetObjectInScene() {
		// Returns null if no object carries the "rewardad" tag or if the tagged object has no
		// AppTapjoy component.
		GameObject obj = GameObject.FindGameObjectWithTag("rewardad");
		if (obj == null) { return null; }
		return obj.GetComponent<AppTapjoy>();
	}
} 
