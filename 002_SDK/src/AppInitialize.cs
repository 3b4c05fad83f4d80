/*
 * Runs the app's one-time startup and then loads the Title scene. Start is skipped when the static
 * flag is already set. Otherwise it resets the save result and starts initialize_proc. That
 * coroutine first loads locale, misc, purchase and item masters, then reads the save. Next it
 * fixes the player's region, language and timezone and picks App.runType from the region, which
 * decides which region-typed master files data_loading_after reads. After that it creates the SDK,
 * payment and notification prefabs and turns country-dependent features on or off. Any master data
 * failure stops the coroutine and sends the app back to the Startup scene through
 * loaderror_restart.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security;
using UnityEngine;
using SmartBeat;

public class AppInitialize : MonoBehaviour
{
	/// <summary>
	/// Set to true only at the very end of initialize_proc, just before Title loads, so an
	/// AppInitialize met again in a later scene returns from Start at once.
	/// </summary>
	public static bool isInitialize = false;
	/// <summary>
	/// Holds LOADING while initialize_proc runs up to SaveData.Load, then the result of that load.
	/// </summary>
	public static SaveData.LoadResult saveLoadResult;
	
	/// <summary>
	/// Both properties are filled only by the two data loading methods: ExceptionString gets the
	/// text of a caught exception, and ExceptionLastError gets the last "LoadError: path" message.
	/// </summary>
	public string ExceptionString {
		get { return exception_string; }
	}
	public string ExceptionLastError {
		get { return exception_lasterror; }
	}
	string exception_string;
	string exception_lasterror;
	
	public GameObject prefabNativeFacebook;
	public GameObject prefabNativeiOSEtcetra;
	public GameObject prefabNativeiOSTwitter;
	public GameObject prefabNativeAndroidEtcetra;
	public GameObject prefabNativeAndroidTwitter;
	public GameObject prefabNativeAndroidGCM;
	public GameObject prefabNativeAndroidADM;
	public GameObject prefabNativeMetroTwitter;
	public GameObject prefabNativeiOSGameCenter;
	public GameObject prefabNativeAndroidPlayPhone;
	public GameObject prefabNativeAndroidGameCircle;
	public GameObject prefabNativeAndroidGameCircleManager;
	public GameObject prefabNativeAndroidGooglePlayGameServices;
	public GameObject prefabNativeAndroidGooglePlayGameServicesManager;
	
	public GameObject prefabPaymentAppStore;
	public GameObject prefabPaymentGooglePlay;
	public GameObject prefabPaymentAmazon;
	public GameObject prefabPaymentPlayPhone;
	public GameObject prefabPaymentSamsungApps;
	public GameObject prefabPaymentWindowsStore;
	public GameObject prefabRewardAdvertise;
	
	public GameObject prefabEveryplay;
	public GameObject prefabLobiREC;
	
	public CurrentFontAsset fontAsset;
	public GameObject prefabGameStatisticsManager;
	
	void Start()
	{
		
		if (AppInitialize.isInitialize)
			return;
		
		saveLoadResult = SaveData.LoadResult.LOADING;
		
		App.Initialize ();
		StartCoroutine (initialize_proc ());
	}
	
	/// <summary>
	/// The resource path depends on both language and region. A missing asset loads nothing and
	/// logs nothing. A nonzero parse result logs an error but does not stop startup. The TextAsset
	/// is unloaded once its text has been parsed.
	/// </summary>
	public static void LoadBuiltInText(string codeLanguage, string codeRegion)
	{
		string path;
		
		path = ABPath.MasterLanguageFromResource ("TextBuiltIn", codeLanguage, codeRegion);
		TextAsset message = (TextAsset)Resources.Load(path, typeof(TextAsset));
		if (message != null) {
			
			if (Text.LoadFromString(message.text) != 0) {
				Debug.LogError ("LoadError: " + path);
			}
			
			Resources.UnloadAsset(message);
		}
	}
	
	
	IEnumerator initialize_proc ()
	{
		Text.Initialize();
		
		// データロード(前段階)
		if (!data_loading_before()) {
			// On failure the coroutine ends here, so nothing below runs, including the save load.
			loaderror_restart();
			yield break;
		}
		
		// セーブデータの読み込み
		saveLoadResult = SaveData.Load();
		// Any result other than FILENOTFOUND goes to the else branch, failed loads included. There
		// the crash reporter is tagged with the player's sequence_id, or with an empty string when
		// there is no player or no id.
		if (saveLoadResult == SaveData.LoadResult.FILENOTFOUND) {
			
			// 表示言語とタイムゾーンを設定しているので保存
			SaveData.Save ();
		}
		else {
			string cid = string.Empty;
			if (App.loginPlayer != null && !string.IsNullOrEmpty( App.loginPlayer.sequence_id )) {
				cid = App.loginPlayer.sequence_id;
			}
			SmartBeat.SmartBeat.setUserId( cid );
			SmartBeat.SmartBeat.addExtraData( "customerID", cid );
		}
		
		GameObject go = null;
		// Play time counting restarts here with WithGameTime off, so only total play time grows
		// until game code turns game time on.
		go = (GameObject)Instantiate (prefabGameStatisticsManager, Vector3.zero, Quaternion.identity);
		if (go != null) {
			GameTimeStatisticsManager.Initialize ();
			GameTimeStatisticsManager.WithGameTime = false;
		}
		
		// サーバーから受け取る国選択情報との差し替え処理は、エリア・言語データが取れるタイミングまでに済ませる
		if (string.IsNullOrEmpty(App.loginPlayer.codeRegion)) {
			// A region already stored in the save is kept, but the language is always replaced by
			// the device language.
			App.loginPlayer.codeRegion = App.country3166;
		}
		App.loginPlayer.codeLanguage = App.lang639;

		// 差し替え処理終了後(サーバー提供の国情報に上書き後相当)
		
		// タイムゾーン
		if (string.IsNullOrEmpty (App.loginPlayer.timezoneOffset)) {
			// With no stored offset, the current App.timezone is saved as a string. Otherwise the
			// stored string is parsed back, for example "09:00:00" becomes nine hours. A string
			// that will not parse falls back to the device's current UTC offset.
			App.loginPlayer.timezoneOffset = App.timezone.ToString();
		} else {
			if (!TimeSpan.TryParse (App.loginPlayer.timezoneOffset, out App.timezone)) {
				App.timezone = DateTimeOffset.Now.Offset;
			}
		}
		
		App.runtimeLanguage = ABPath.GetIntegratedLanguageResource( App.loginPlayer.codeLanguage, App.loginPlayer.codeRegion );
		
		int idx;
		// A region that is not in typeCountry uses LocaleSettings.DefaultType. The chosen index
		// drives the price set and the paths in data_loading_after.
		if (!LocaleSettings.typeCountry.TryGetValue( App.loginPlayer.codeRegion, out idx ))
			idx = LocaleSettings.DefaultType;
		
		App.runType = idx;
		App.UpdatePriceSet( App.runType );
		
		// Fonts are reloaded only after the final language is known, so glyphs match the text
		// loaded next.
		fontAsset.RefreshLanguage ();
		
		// ゲーム言語の読み込み
		LoadBuiltInText (App.loginPlayer.codeLanguage, App.loginPlayer.codeRegion);
		
		// データロード(後段階)
		if (!data_loading_after()) {
			// data_loading_after needs runType and the language set above. The shop page check
			// that follows reads MasterCurrencyShop.Count, which exists only after that load: six
			// or fewer shop items give page type 0, more give 1.
			loaderror_restart();
			yield break;
		}
		
		// ショップページを調整する
		if (MasterCurrencyShop.Count <= 6)
			App.shopPageType = 0;
		else
			App.shopPageType = 1;
		
		// Tapjoy情報のリセット
		tapjoy_ReOverwrite ();
		
		// インデックスオフセットの再設定
		shopIndexOffset_ReOverwrite ();
		
		// プレイヤー情報
		if (App.currentPlayer != null) {
			App.currentPlayer.VerifyRepair ();
		}
		
		// アイテム課金済みかのフラグを設定する
		AppTapjoy reward = AppTapjoy.GetObjectInScene ();
		// An AppTapjoy already in the scene is reused, and the prefab is created only when none
		// exists. The IAP flag is only ever set to true here, when totalSpend is above zero, and
		// never cleared.
		if (reward == null) {
			go = (GameObject)Instantiate (prefabRewardAdvertise, Vector3.zero, Quaternion.identity);
			if (go != null) {
				reward = go.GetComponent<AppTapjoy> ();
			}
		}
		if (reward != null) {
			if (App.statistics.totalSpend > 0)
				reward.SetIAPUserFlag (true);
		}

		// Ver2以降のSNS連携
		Instantiate(prefabNativeFacebook, Vector3.zero, Quaternion.identity);
		Instantiate (prefabNativeAndroidEtcetra, Vector3.zero, Quaternion.identity);
		Instantiate (prefabNativeAndroidTwitter, Vector3.zero, Quaternion.identity);
		
		// GameService用
		Instantiate (prefabNativeAndroidGooglePlayGameServicesManager, Vector3.zero, Quaternion.identity);
		go = (GameObject)Instantiate (prefabNativeAndroidGooglePlayGameServices, Vector3.zero, Quaternion.identity);
		if (go != null) {
			AppGameServices ags = go.GetComponent<AppGameServices> ();
			// Initialize is called on the new GameServices component right after the object is
			// created.
			ags.Initialize ();
		}
		
		// 1フレ開ける
		yield return null;
		
		// アイテム課金用
		Instantiate (prefabPaymentGooglePlay, Vector3.zero, Quaternion.identity);
		
		// ワクワク通知
		if (App.WAKUWAKU_ENABLE) {
			App.WAKUWAKU_ENABLE = false;
			// The feature stays on only if it started on and the support list has "ALL" or the
			// device country. WakuWakuBinding is set up only in that case.
			if (LocaleSettings.wakuwakuSupport.Contains("ALL") || LocaleSettings.wakuwakuSupport.Contains(App.country3166)) {
				App.WAKUWAKU_ENABLE = true;
			}
			if (App.WAKUWAKU_ENABLE) {
				WakuWakuBinding.Initialize (App.WAKUWAKU_COMPANYID, App.WAKUWAKU_APPID);
			}
		}
		
		// エエライン
		if (LocaleSettings.eelineSupport.Contains("ALL") || LocaleSettings.eelineSupport.Contains(App.country3166)) {
			// EELINE_ENABLE is only ever set to true here; a country outside the list leaves it as
			// it was.
			App.EELINE_ENABLE = true;
		}
		
		// GCM
		go = (GameObject)Instantiate (prefabNativeAndroidGCM, Vector3.zero, Quaternion.identity);
		GCMManager gcm = go.GetComponent<GCMManager>();
		// GCM registration uses the app's sender id, one frame before the IAB and social SDKs are
		// set up.
		gcm.Initialize(App.ANDROID_GCM_SENDERID);
		
		yield return null;

		// Initialize the Google IAB System with your public key.
		GoogleIAB.init("YOUR_GOOGLE_PLAY_PUBLIC_KEY");
		
		yield return null;
		
		// Facebook
		FacebookAndroid.init(true);
		
		// Twitter
		AppTwitter.Initialize("YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET");
		
		// Twitterログイン完了時にユーザー名を保存する
		AppTwitter.OnDidLoginCompleteEvent += (twit) => {
			// Each Twitter login stores the user name and raises the Twitter unlock value to 1 if
			// it is lower. The Facebook handler below raises its own unlock the same way but
			// stores no name.
			App.loginPlayer.twitterID = twit.UserName;
			if (App.unlock.GetRaw( "UNLOCK_TWITTER_LOGIN" ) < 1)
				App.unlock.SetRaw( "UNLOCK_TWITTER_LOGIN", 1 );
		};
		
		// Facebookログイン命フラグ
		AppFacebook.OnDidLoginCompleteEvent += (facebook) => {
			if (App.unlock.GetRaw( "UNLOCK_FACEBOOK_LOGIN" ) < 1)
				App.unlock.SetRaw( "UNLOCK_FACEBOOK_LOGIN", 1 );
		};

		// Lobi
		if( AppSocial.ENABLE_VIDEORECORDER ) {

			// LobiRECが対応しているならLobi/Twitter/ビデオ作成、非対応ならEveryplayで代用
			if (LocaleSettings.lobirecSupport.Contains("ALL") || LocaleSettings.lobirecSupport.Contains(App.country3166)) {
				// When a country is in both lists, LobiREC wins over Everyplay. A country in
				// neither list turns the recorder flag off. A null prefab only skips creating the
				// object and leaves the flag on.
				if (prefabLobiREC != null) {
					Instantiate (prefabLobiREC, Vector3.zero, Quaternion.identity);
				}
				
			} else if( LocaleSettings.everyplaySupport.Contains("ALL") || LocaleSettings.everyplaySupport.Contains(App.country3166) ) {
				if( prefabEveryplay != null ) {
					Instantiate (prefabEveryplay, Vector3.zero, Quaternion.identity);
				}
				
			} else {
				AppSocial.ENABLE_VIDEORECORDER = false;
			}
		}
		
		// Like EELINE, promotion codes are only switched on here, never off.
		if (LocaleSettings.promotionCodeLinkSupport.Contains("ALL") || LocaleSettings.promotionCodeLinkSupport.Contains(App.country3166)) {
			App.PROMOTIONCODE_ENABLE = true;
		}
		
		// BGM/SEの音量調整
		SoundBGM bgm = SoundBGM.GetObjectInScene ();
		// Volumes are applied only after the save has loaded, so they use the player's stored
		// settings.
		if (bgm != null) {
			bgm.UpdateAppVolumeSetting ();
		}
		
		SoundSE ses = SoundSE.GetMenuSEObjectInScene ();
		if (ses != null) {
			ses.UpdateAppVolumeSetting ();
		}
		
		// アドバタイズ
		AdvertiseView adv = AdvertiseView.GetObjectInScene ();
		// The advertise view is taken from the scene and initialized with no null check.
		adv.Initialize ();
		
		LoadingHelp.ReshuffleList();
		
		yield return null;
		
		// Memory is collected between frame yields, after all prefabs exist and before the scene
		// change.
		GC.Collect();

		yield return null;

		// The flag is set before LoadLevel, so an AppInitialize in any scene loaded later returns
		// early from Start.
		isInitialize = true;
		Application.LoadLevel ("Title");

	}

	/// <summary>
	/// Every file is tried even after one fails. Each failure overwrites err, so only the last
	/// failing path is reported. An exception stops loading at once and returns false with
	/// exception_string set. The method returns true only when nothing failed.
	/// </summary>
	bool data_loading_before ()
	{
		string path = null;
		string err = null;
		
		try {
			// 言語・地域設定の前段階で使用する情報
			path = Path.Combine(ABPath.DownloadFilesPath, "data/LocaleSettings.txt");
			if (LocaleSettings.Initialize (path) != 0) {
				err = "LoadError: " + path;
			}
			
			// 汎用値
			path = Path.Combine(ABPath.DownloadFilesPath, "data/MiscSettings.txt");
			if (MiscSettings.Initialize (path) != 0) {
				err = "LoadError: " + path;
			}
			
			// 課金設定データ
			path = Path.Combine(ABPath.DownloadFilesPath, "data/MasterPurchase.txt");
			if (MasterPurchase.Initialize( path, App.subMarketType ) != 0) {
				err = "LoadError: " + path;
			}
			// On PlayPhone, if loading for the current sub-market produced no entries, the same
			// file is read again for PLAYPHONEVERIZON.
			if (App.IsPlayPhonePlatform) {
				MasterPurchase[] settings = MasterPurchase.GetAll ();
				if (settings == null || settings.Length <= 0) {
					path = Path.Combine(ABPath.DownloadFilesPath, "data/MasterPurchase.txt");
					if (MasterPurchase.Initialize (path, MarketType.PLAYPHONEVERIZON) != 0) {
						err = "LoadError: " + path;
					}
				}
			}
			
			// MasterSkill 読み込み
			path = Path.Combine(ABPath.DownloadFilesPath, "data/MasterSkill.txt");
			if (MasterSkill.Initialize (path) != 0) {
				err = "LoadError: " + path;
			}

			// MasterItem 読み込み
			path = Path.Combine(ABPath.DownloadFilesPath, "data/MasterItem.txt");
			if (MasterItem.Initialize (path) != 0) {
				err = "LoadError: " + path;
			}
			
			if (App.IsPlayPhonePlatform) {
				// PlayPhone 読み込み
				path = Path.Combine(ABPath.DownloadFilesPath, "data/MasterPlayPhoneIAP.txt");
				if (MasterPlayPhoneIAP.Initialize (path) != 0) {
					err = "LoadError: " + path;
				}
			}
			
			if (App.marketType == MarketType.SAMSUNGAPPS) {
				// Samsung Apps in-App purchasing 読み込み
				path = Path.Combine(ABPath.DownloadFilesPath, "data/MasterSamsungIAP.txt");
				if (MasterSamsungIAP.Initialize (path) != 0) {
					err = "LoadError: " + path;
				}
			}
		}
		catch (System.Exception e) {
			exception_string = e.ToString ();
			return false;
		}
		
		if (err != null) {
			exception_lasterror = err;
			return false;
		}
		
		return true;
	}



	/// <summary>
	/// Uses the same error rules as data_loading_before. Text load errors report language and
	/// region rather than a path. Most paths come from MasterDataFromType with the runType chosen
	/// in initialize_proc.
	/// </summary>
	bool data_loading_after ()
	{
		string path = null;
		string err = null;
		
		try {
			
			// ゲームの文字列
			if (Text.LoadFromFile("TextInMaster") != 0) {
				err = "LoadError: " + "TextInMaster: " + App.loginPlayer.codeLanguage + "-" + App.loginPlayer.codeRegion;
			}
			// ゲームの文字列
			if (Text.LoadFromFile("TextApp") != 0) {
				err = "LoadError: " + "TextApp: " + App.loginPlayer.codeLanguage + "-" + App.loginPlayer.codeRegion;
			}
			
			// 地域別データ判定を行うもの
			
			// 地域対応の情報読み込み
			path = Path.Combine(ABPath.DownloadFilesPath, "data/MasterHelp2.txt");
			if (MasterHelp.Initialize (path) != 0) {
				err = "LoadError: " + path;
			}
			
			// アプリパラメータ
			path = ABPath.MasterDataFromType("AppSettings", App.runType);
			if (AppSettings.Initialize (path) != 0) {
				err = "LoadError: " + path;
			}
			
			// アーチャーレベルアップデータ
			path = ABPath.MasterDataFromType("MasterArcherLevelUp", App.runType);
			if (MasterArcherLevelUp.Initialize (path) != 0) {
				err = "LoadError: " + path;
			}

			// 敵キャラデータ
			path = ABPath.MasterDataFromType("MasterEnemy", App.runType);
			if (MasterEnemy.Initialize (path) != 0) {
				err = "LoadError: " + path;
			}

			// ログインボーナスデータ
			path = ABPath.MasterDataFromType("MasterLoginBonus", App.runType);
			if (MasterLoginBonus.Initialize (path) != 0) {
				err = "LoadError: " + path;
			}
			
			// プレイヤーレベルアップデータ
			path = ABPath.MasterDataFromType("MasterPlayerLevelUp", App.runType);
			if (MasterPlayerLevelUp.Initialize (path) != 0) {
				err = "LoadError: " + path;
			}
			
			// 課金商品データ
			if (App.runType == 0)
				path = ABPath.MasterDataFromType("MasterCurrencyShop2", App.runType);
			else
				path = ABPath.MasterDataFromType("MasterCurrencyShop", App.runType);
			
			// runType 0 reads MasterCurrencyShop2; every other type reads MasterCurrencyShop.
			if (MasterCurrencyShop.Initialize (path) != 0) {
				err = "LoadError: " + path;
			}

			// MasterSkillLevelUpデータ
			path = ABPath.MasterDataFromType("MasterSkillLevelUp", App.runType);
			if (MasterSkillLevelUp.Initialize (path) != 0) {
				err = "LoadError: " + path;
			}
			
			// MasterSoldierデータ
			path = ABPath.MasterDataFromType("MasterSoldier", App.runType);
			if (MasterSoldier.Initialize (path) != 0) {
				err = "LoadError: " + path;
			}

			// MasterTrophyデータ
			path = ABPath.MasterDataFromType("MasterTrophy2", App.runType);
			if (MasterTrophy.Initialize (path) != 0) {
				err = "LoadError: " + path;
			}
		}
		catch (System.Exception e) {
			exception_string = e.ToString ();
			return false;
		}

		if (err != null) {
			exception_lasterror = err;
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// The whole list is scanned, so when several entries match, the last one wins. With no match,
	/// the App Tapjoy settings keep their earlier values.
	/// </summary>
	void tapjoy_ReOverwrite ()
	{
		// Tapjoy
		{
			LocaleSettings.TapjoyOverwrite tapParam;
			for (int i = 0; i < LocaleSettings.tapjoyOverwrite.Count; i++) {
				tapParam = LocaleSettings.tapjoyOverwrite[i];
				if (tapParam.subMarket == App.subMarketType && tapParam.codeRegion == App.loginPlayer.codeRegion) {
					App.TAPJOY_ENABLE = tapParam.enable;
					App.TAPJOY_APPID = tapParam.appID;
					App.TAPJOY_SECRETKEY = tapParam.secretKey;
					App.TAPJOY_CURRENCYID = tapParam.currencyID;
				}
			}
		}
	}
	
	/// <summary>
	/// Used after any master data failure. The version key is reset before the Startup scene loads.
	/// </summary>
	void loaderror_restart()
	{
		StartupDownload.ResetVersionKey();
		Application.LoadLevel ("Startup");
	}
	
	/// <summary>
	/// The offset is replaced only when the region has an entry; otherwise App.shopIndexOffset
	/// keeps its value.
	/// </summary>
	void shopIndexOffset_ReOverwrite ()
	{
		// インデックスオフセットの再設定
		if (LocaleSettings.shopIndexOffset.ContainsKey( App.loginPlayer.codeRegion )) {
			App.shopIndexOffset = LocaleSettings.shopIndexOffset[ App.loginPlayer.codeRegion ];
		}
	}
}
