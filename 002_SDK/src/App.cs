/*
 * Holds the game's global settings and shared runtime state in one static class: compile-time
 * limits, file names and balance values, plus mutable static fields that other code reads and may
 * overwrite. Initialize must run before anything touches the shared objects (appConfig, unlock,
 * statistics, loginPlayer, currentPlayer, billingTransaction), because those fields start null; it
 * also reads the locale, turns the key strings into byte arrays and builds the HTTP User-Agent.
 * The hard-currency price and reward fields start from the private SET0 group and are swapped
 * wholesale by UpdatePriceSet. PlatformName builds a device description once and caches it, and
 * OpenURLWithUserInfo fills a localized URL template with the logged-in player's details before
 * opening it.
 */
using UnityEngine;
using System;					// Exceptionを使うため
using System.IO;				// ファイル入出力関係
using System.Text;				// 文字コード関係
using Color = UnityEngine.Color;
using glf;

/// <summary>
/// アプリケーション環境設定まとめ
/// </summary>
public static class App
{
	//---------------------------------------------------------
	// アプリケーション設定
	//---------------------------------------------------------
	/// <summary>
	/// 経験値上限値
	/// </summary>
	public const long EXP_MAX                   = 4611686018427387903L;

	/// <summary>
	/// Cap on the energy boost count; 999 keeps the value within three digits.
	/// </summary>
	public const int ENERGYBOOST_MAX            = 999;

	/// <summary>
	/// ソフト通貨（MAX）
	/// </summary>
	public const int SOFTCURRENCY_MAX           = ((2100000000 / 100000000) * 100000000);

	/// <summary>
	/// ハード通貨（MAX）
	/// </summary>
	public const int HARDCURRENCY_MAX           = ((2100000000 / 100000000) * 100000000);

	/// <summary>
	/// STATISTICS_MAX
	/// </summary>
	public const int STATISTICS_MAX             = ((2100000000 / 100000000) * 100000000);
	
	/// <summary>
	/// SOFTCURRENCY_VIEW_MAX 
	/// </summary>
	public const int SOFTCURRENCY_VIEW_MAX      = 99999999;

	/// <summary>
	/// HARDCURRENCY_VIEW_MAX
	/// </summary>
	public const int HARDCURRENCY_VIEW_MAX      = 99999999;

	/// <summary>
	/// デッキセット最大数
	/// </summary>
	public const int DECKSET_NUM                = 3;

	/// <summary>
	/// ユーザーインターフェースレイヤーの自動アサインレイヤー値
	/// </summary>
	public const int DisableLayer               = 31;

	/// <summary>
	/// ユーザインターフェースのカメラが見えない状態の時のマスク
	/// </summary>
	public const int DisableCullMask            = (1 << DisableLayer) | (1 << 19);

	/// <summary>
	/// フレームレート設定値
	/// </summary>
	public const int TARGETFRAMERATE            = 60;

	/// <summary>
	/// 画面スリープ時間
	/// </summary>
	public const int DISPLAY_SLEEPTIMEOUT       = 5 * 60;

	/// <summary>
	/// Size of the texture the challenger name is drawn into, in pixels, with the font size used
	/// for it.
	/// </summary>
	public const int GAMEVIEW_CHALLENGER_NAME_TEXWIDTH  = 256;
	public const int GAMEVIEW_CHALLENGER_NAME_TEXHEIGHT = 32;
	/// <summary>
	/// At 28 the font fits inside the 32-pixel texture height with 4 pixels to spare.
	/// </summary>
	public const int GAMEVIEW_CHALLENGER_NAME_FONTSIZE  = 28;

	/// <summary>
	/// 無効なMACアドレス
	/// </summary>
	public const string INVALID_APP_MAC_ADDRESS                 = "00-00-00-00-00-00";

	/// <summary>
	/// 無効なUUID
	/// </summary>
    public const string INVALID_APP_UUID                        = "00000000000000000000000000000000";

	/// <summary>
	/// Folder for patch downloads; the list and hash URLs below sit in the same folder. This is a
	/// static field rather than a const, so code can repoint it at runtime.
	/// </summary>
	public static string URL_DOWNLOAD_BASE                      = "https://patch.game.example/patch/android/";

	/// <summary>
	/// パッチリスト
	/// </summary>
	public static string URL_DOWNLOAD_LIST                      = "https://patch.game.example/patch/android/original.txt";

	/// <summary>
	/// パッチリストハッシュ値
	/// </summary>
	public static string URL_DOWNLOAD_HASH                      = "https://patch.game.example/patch/android/original.sha";

	/// <summary>
	/// Base location for news feed resources; static, so it can be reassigned at runtime like the
	/// patch URLs.
	/// </summary>
	public static string URL_NEWSFEED                           = "http://patch.game.example/res/";

	/// <summary>
	/// The patch cache and the save files share the same folder, so the file names below must stay
	/// distinct from one another.
	/// </summary>
	public const string PATH_PATCH_CACHE                        = "save/";

	/// <summary>
	/// Holds FILE_SAVEDATA_V1, FILE_SAVEDATA_V2 and their backups, next to FILE_PATCHCACHE.
	/// </summary>
	public const string PATH_SAVE                               = "save/";

	/// <summary>
	/// PATH_SAVEに格納されるセーブファイル名
	/// </summary>
	public const string FILE_SAVEDATA_V1                        = ("appsave.v1");

	/// <summary>
	/// PATH_SAVEに格納されるセーブファイル名（バックアップ）
	/// </summary>
	public const string FILE_SAVEDATA_V1_BACKUP                 = ("appsave.bak");

	/// <summary>
	/// PATH_SAVEに格納されるセーブファイル名
	/// </summary>
	public const string FILE_SAVEDATA_V2                        = ("appv2.dat");

	/// <summary>
	/// PATH_SAVEに格納されるセーブファイル名（バックアップ）
	/// </summary>
	public const string FILE_SAVEDATA_V2_BACKUP                 = ("appv2.bak");

	/// <summary>
	/// Cached patch list file name, stored under PATH_PATCH_CACHE.
	/// </summary>
	public const string FILE_PATCHCACHE                         = "patchlist.v1";

	/// <summary>
	/// Application name reported to analytics.
	/// </summary>
	public const string APP_ANALYTICSNAME                       = "Samurai Defender";

	/// <summary>
	/// ゲームIDの略称：外部アプリケーション呼び出し時の接頭語として使われる
	/// </summary>
	public const string APP_URLSCHEME                           = "lk0013td";

	/// <summary>
	/// Initialize converts this string to UTF-8 bytes into ENCRYPTKEY_SAVEDATA_KEY_BYTE; changing
	/// it changes the bytes used for save data, so files written under the old value no longer
	/// match.
	/// </summary>
	public const string ENCRYPTKEY_SAVEDATA_KEY                 = "SAVEKEY0";

	/// <summary>
	/// Converted by Initialize into ENCRYPTKEY_SAVEDATA_VEC_BYTE, the IV that goes with the
	/// save-data key.
	/// </summary>
	public const string ENCRYPTKEY_SAVEDATA_VEC                 = "SAVEVEC0";

	/// <summary>
	/// Converted by Initialize into ENCRYPTKEY_PERSONALIDDATA_KEY_BYTE.
	/// </summary>
	public const string ENCRYPTKEY_PERSONALIDDATA_KEY           = "PIDKEY00";

	/// <summary>
	/// Converted by Initialize into ENCRYPTKEY_PERSONALIDDATA_VEC_BYTE.
	/// </summary>
	public const string ENCRYPTKEY_PERSONALIDDATA_VEC           = "PIDVEC00";

	/// <summary>
	/// Converted by Initialize into ENCRYPTKEY_PATCHDATA_KEY_BYTE for patch data.
	/// </summary>
	public const string ENCRYPTKEY_PATCHDATA_KEY                = "PATKEY00";

	/// <summary>
	/// Converted by Initialize into ENCRYPTKEY_PATCHDATA_VEC_BYTE for patch data.
	/// </summary>
	public const string ENCRYPTKEY_PATCHDATA_VEC                = "PATVEC00";

	/// <summary>
	/// Converted by Initialize into ENCRYPTKEY_COMMSIGNATURE_BYTE, which its comment describes as
	/// serving as both key and IV.
	/// </summary>
	public const string ENCRYPTKEY_COMMSIGNATURE                = "SIGNKEY0";

	/// <summary>
	/// Public key string for Google Play billing. As a const it is compiled into each caller, so
	/// changing it requires rebuilding every assembly that reads it.
	/// </summary>
	public const string GOOGLEPLAY_PUBLIC_KEY                   = ("YOUR_GOOGLEPLAY_PUBLIC_KEY");

	/// <summary>
	/// Samsung IAP ItemGroup
	/// </summary>
	public const string SAMSUNGIAP_ItemGroup                    = "";

	/// <summary>
	/// GoogleAnalytics :ALLプロパティID
	/// </summary>
	public const string GOOGLEANALYTICS_ALL                     = "UA-XXXXXXXX-1";

	/// <summary>
	/// GoogleAnalytics :MARKETプロパティID
	/// </summary>
	public const string GOOGLEANALYTICS_MARKET                  = "UA-XXXXXXXX-6";

	/// <summary>
	/// Unlock keys whose string value equals the field name.
	/// </summary>
	public const string	UNLOCK_CAMPFIRECOIN		=	"UNLOCK_CAMPFIRECOIN";
	public const string	UNLOCK_EELINEUSER		=	"UNLOCK_EELINEUSER";
	public const string	UNLOCK_EELINECPA1		=	"UNLOCK_EELINECPA1";

	/// <summary>
	/// Horizontal position of the enemy status display.
	/// </summary>
	public const float UI_EnemyStatusPosition_X = 36f;

#region STATUS
	/// <summary>
	/// 放火Unit：放火時間
	/// </summary>
	public const float AI_SENIORARCHER_FLAMEPERIOD_TIME 				= 1f;

	/// <summary>
	/// 放火Unit：Burst単位Damage
	/// </summary>
	public const float AI_SENIORARCHER_FLAME_DAMAGEDIVISION			= 10f;
	/// <summary>
	/// 放火Unit：移動：影響x-Range
	/// </summary>
	public const float AI_SENIORARCHER_FLAME_POS_RANGE_UNIT			= 15f;

	/// <summary>
	/// 放火Unit：移動：影響x-Range
	/// </summary>
	public const float AI_SENIORARCHER_FLAME_POS_RANGE_CASTLE		= 30f;

	/// <summary>
	/// 放火Unit：影響scale
	/// </summary>
	public const int AI_SENIORARCHER_FLAME_SCALENUM_CASTLE 				= 2;
	/// <summary>
	/// くのいち：放火時間
	/// </summary>
	public const float SKILL_KUNOICHI_POISIONPERIOD_TIME 				= 1f;

	/// <summary>
	/// Set 0 price group. UpdatePriceSet copies it into the public fields for set 0 and also for
	/// set 3, and the public fields start from these values.
	/// </summary>
	private const int SET0_GAME_CONTINUE_HARDCURRENCY_COST						= 30;	// コンティニューコスト(ハードカレンシー)
	private const int SET0_GAME_ENERGYCHARGE_HARDCURRENCY_COST					= 30;	// エナジー vs ハードカレンシー変換基本値
	private const int SET0_HARDCURRENCY_INCREASE_ACHIEVEMENTNOTIFY_TWITTER		= 5; 	// Twitter Achievement Share Count
	private const int SET0_HARDCURRENCY_INCREASE_ACHIEVEMENTNOTIFY_FACEBOOK		= 5;	// Facebook Achievement Share Count
	private const int SET0_HARDCURRENCY_INCREASE_REVIEWED						= 5;	// Reviewed HardCurrency Count（マーケットレビュー）
	/// <summary>
	/// Lower bound tied to the review reward, kept separate from the reward amount above.
	/// </summary>
	private const int SET0_REVIEWD_LOWER_HARDCURRENCY							= 3;	// Reviewed HardCurrency 下限値（マーケットレビュー）
	private const int SET0_UNLOCK_ACHIEVEMENT_HARDCURRENCY						= 3;	// アチーブメント開始基本値
	private const int SET0_STAGECLEAR_HARDCURRENCY_BONUS						= 1; 	// ハードカレンシーボーナス
	
	/// <summary>
	/// Set 1 group, applied by UpdatePriceSet(1): continue and energy costs are 15 instead of set
	/// 0's 30, a review grants 3 instead of 5, and an achievement unlock grants 1 instead of 3.
	/// </summary>
	private const int SET1_GAME_CONTINUE_HARDCURRENCY_COST						= 15;	// コンティニューコスト(ハードカレンシー)
	private const int SET1_GAME_ENERGYCHARGE_HARDCURRENCY_COST					= 15;	// エナジー vs ハードカレンシー変換基本値
	private const int SET1_HARDCURRENCY_INCREASE_ACHIEVEMENTNOTIFY_TWITTER		= 5; 	// Twitter Achievement Share Count
	private const int SET1_HARDCURRENCY_INCREASE_ACHIEVEMENTNOTIFY_FACEBOOK		= 5;	// Facebook Achievement Share Count
	private const int SET1_HARDCURRENCY_INCREASE_REVIEWED						= 3;	// Reviewed HardCurrency Count（マーケットレビュー）
	private const int SET1_REVIEWD_LOWER_HARDCURRENCY							= 3;	// Reviewed HardCurrency 下限値（マーケットレビュー）
	private const int SET1_UNLOCK_ACHIEVEMENT_HARDCURRENCY						= 1;	// アチーブメント開始基本値
	private const int SET1_STAGECLEAR_HARDCURRENCY_BONUS						= 1; 	// ハードカレンシーボーナス

	/// <summary>
	/// Set 2 group; its values are the same as set 1, but they are separate constants so either
	/// group can be changed alone.
	/// </summary>
	private const int SET2_GAME_CONTINUE_HARDCURRENCY_COST						= 15;	// コンティニューコスト(ハードカレンシー)
	private const int SET2_GAME_ENERGYCHARGE_HARDCURRENCY_COST					= 15;	// エナジー vs ハードカレンシー変換基本値
	private const int SET2_HARDCURRENCY_INCREASE_ACHIEVEMENTNOTIFY_TWITTER		= 5; 	// Twitter Achievement Share Count
	private const int SET2_HARDCURRENCY_INCREASE_ACHIEVEMENTNOTIFY_FACEBOOK		= 5;	// Facebook Achievement Share Count
	private const int SET2_HARDCURRENCY_INCREASE_REVIEWED						= 3;	// Reviewed HardCurrency Count（マーケットレビュー）
	private const int SET2_REVIEWD_LOWER_HARDCURRENCY							= 3;	// Reviewed HardCurrency 下限値（マーケットレビュー）
	private const int SET2_UNLOCK_ACHIEVEMENT_HARDCURRENCY						= 1;	// アチーブメント開始基本値
	private const int SET2_STAGECLEAR_HARDCURRENCY_BONUS						= 1; 	// ハードカレンシーボーナス

	/// <summary>
	/// Set 4 group. There is no SET3 group because UpdatePriceSet(3) reuses the SET0 constants.
	/// </summary>
	private const int SET4_GAME_CONTINUE_HARDCURRENCY_COST						= 15;	// コンティニューコスト(ハードカレンシー)
	private const int SET4_GAME_ENERGYCHARGE_HARDCURRENCY_COST					= 15;	// エナジー vs ハードカレンシー変換基本値
	private const int SET4_HARDCURRENCY_INCREASE_ACHIEVEMENTNOTIFY_TWITTER		= 5; 	// Twitter Achievement Share Count
	private const int SET4_HARDCURRENCY_INCREASE_ACHIEVEMENTNOTIFY_FACEBOOK		= 5;	// Facebook Achievement Share Count
	private const int SET4_HARDCURRENCY_INCREASE_REVIEWED						= 3;	// Reviewed HardCurrency Count（マーケットレビュー）
	private const int SET4_REVIEWD_LOWER_HARDCURRENCY							= 3;	// Reviewed HardCurrency 下限値（マーケットレビュー）
	private const int SET4_UNLOCK_ACHIEVEMENT_HARDCURRENCY						= 1;	// アチーブメント開始基本値
	private const int SET4_STAGECLEAR_HARDCURRENCY_BONUS						= 1; 	// ハードカレンシーボーナス

	/// <summary>
	/// Set 5 group, applied by UpdatePriceSet(5); values currently match sets 1, 2 and 4.
	/// </summary>
	private const int SET5_GAME_CONTINUE_HARDCURRENCY_COST						= 15;	// コンティニューコスト(ハードカレンシー)
	private const int SET5_GAME_ENERGYCHARGE_HARDCURRENCY_COST					= 15;	// エナジー vs ハードカレンシー変換基本値
	private const int SET5_HARDCURRENCY_INCREASE_ACHIEVEMENTNOTIFY_TWITTER		= 5; 	// Twitter Achievement Share Count
	private const int SET5_HARDCURRENCY_INCREASE_ACHIEVEMENTNOTIFY_FACEBOOK		= 5;	// Facebook Achievement Share Count
	private const int SET5_HARDCURRENCY_INCREASE_REVIEWED						= 3;	// Reviewed HardCurrency Count（マーケットレビュー）
	private const int SET5_REVIEWD_LOWER_HARDCURRENCY							= 3;	// Reviewed HardCurrency 下限値（マーケットレビュー）
	private const int SET5_UNLOCK_ACHIEVEMENT_HARDCURRENCY						= 1;	// アチーブメント開始基本値
	private const int SET5_STAGECLEAR_HARDCURRENCY_BONUS						= 1; 	// ハードカレンシーボーナス

	// ステータス開始時の基本値
	public const int 	SOFTCURRENCY_INIT_VALUE	= 1000;					// 開始時のソフトカレンシー基本値
	/// <summary>
	/// A new player starts with 5 hard currency against 1000 soft currency.
	/// </summary>
	public const int 	HARDCURRENCY_INIT_VALUE	= 5;					// 開始時のハードカレンシー基本値

	/// <summary>
	/// Longest player name the input accepts, counted in characters.
	/// </summary>
	public const int 	INPUT_PLAYERNAME_MAX	= 8;					// 入力可能な名前の最大文字数
	/// <summary>
	/// Unit count used by the reinforcement skill; the same value as the BOSSSKILL_*_COLUNITS
	/// fields, but kept as a separate constant.
	/// </summary>
	public const int	SKILL_REINFORCE_COLUNITS = 7;					// 増援Unitの補完Unit基準値


	/// <summary>
	/// ゲーム全体の時間に使われる基準日時
	/// </summary>
	public static readonly DateTime BEGIN_STAMP_INIT_DATE		=	new DateTime(1901,1,1,0,0,0,0);				// Init Date
	/// <summary>
	/// Same instant as BEGIN_STAMP_INIT_DATE and used to mean "no date". DateTime is a struct, so
	/// comparing against it compares values.
	/// </summary>
	public static readonly DateTime DATETIME_MIN_VALUE			=	new DateTime(1901,1,1,0,0,0,0);				// For DateTime Null value
	
	/// <summary>
	/// Server path appended to the host in URL_SERVER_BASE.
	/// </summary>
	public static string	BASE_URL_SERVER_PATH				=	"tod/entrance/";							// SERVERパス
	/// <summary>
	/// Static initializers run in textual order, so BASE_URL_SERVER_PATH is already set when this
	/// concatenation runs. Reassigning BASE_URL_SERVER_PATH later does not update this field.
	/// </summary>
	public static string	URL_SERVER_BASE						=	("http://server.game.example/" + App.BASE_URL_SERVER_PATH);	// Base Server Address

	/// <summary>
	/// Unlock IDs for the three extra player characters; each matches a PLAYER_ANIMATION_* array
	/// below.
	/// </summary>
	public const	string	UNLOCK_PLAYER_INVITENINJA			=	"UNLOCK_PLAYER_INVITENINJA";		// Unlock Player ID
	public const	string	UNLOCK_PLAYER_HIMEBC				=	"UNLOCK_PLAYER_HIMEBC";				// Unlock Player ID
	public const	string	UNLOCK_PLAYER_WOMENARCHER			=	"UNLOCK_PLAYER_WOMENARCHER";		// Unlock Player ID
	/// <summary>
	/// Unlike the other unlock keys, this value differs from its field name.
	/// </summary>
	public const	string	UNLOCK_INVITEMESSAGE				=	"UNLOCK_INVITE";					// Unlock Invite Message ID

	/// <summary>
	/// Skill ID that stays active across a continue.
	/// </summary>
	public const	string	CONTINUED_SKILL_CARPENTER			=	"skill_carpenter";					// コンティニュー時のスキル継続（大工）
	/// <summary>
	/// Draw order values for the flame and cannon units. AI_DAMAGE_PERIOD_TIME and
	/// AI_NINJA_CONTATTACK_PERIOD are initialized from UNIT_ZORDER_FLAME, so changing 0.2 here also
	/// changes those two timings.
	/// </summary>
	public const	float	UNIT_ZORDER_FLAME					=	0.2f;								// 放火槍兵UnitのOrder Value
	public const	float	UNIT_ZORDER_CANNON					=	0.5f;								// 大砲UnitのOrder Value

	/// <summary>
	/// Index of the server host in use; starts at the first entry.
	/// </summary>
	public static	int		ServerHostIndex						=	0;									// Server Resource Index
	
	/// <summary>
	/// Sender ID for Android push registration.
	/// </summary>
	public static	string	ANDROID_GCM_SENDERID				=	"YOUR_GCM_SENDER_ID";				// Android GCM Sender ID

	/// <summary>
	/// Unlock keys for the social logins; each value equals its field name.
	/// </summary>
	public const	string	UNLOCK_TWITTER_LOGIN				=	"UNLOCK_TWITTER_LOGIN";				// Twitter Unlock Key
	public const	string	UNLOCK_FACEBOOK_LOGIN				=	"UNLOCK_FACEBOOK_LOGIN";				// Facebook Unlock Key

	/// <summary>
	/// Ad window index for each screen; the menu and game screens share index 0, while the title
	/// screen uses 1.
	/// </summary>
	public const	int		AdWindowIndex_Title					=	1;
	public const	int		AdWindowIndex_Menu					=	0;
	public const	int		AdWindowIndex_Game					=	0;

	/// <summary>
	/// All seven key and IV arrays stay null until Initialize fills them from the matching string
	/// constants, so encryption code must not run earlier.
	/// </summary>
	public static	byte[]	ENCRYPTKEY_SAVEDATA_KEY_BYTE		=	null;								// localData暗号化： Key
	public static	byte[]	ENCRYPTKEY_SAVEDATA_VEC_BYTE		=	null;								// localData暗号化： IV
	public static	byte[]	ENCRYPTKEY_PERSONALIDDATA_KEY_BYTE	=	null;								// foreignData暗号化： Key
	public static	byte[]	ENCRYPTKEY_PERSONALIDDATA_VEC_BYTE	=	null;								// foreignData暗号化： IV
	public static	byte[]	ENCRYPTKEY_PATCHDATA_KEY_BYTE		=	null;								// Patch暗号化： Key
	public static	byte[]	ENCRYPTKEY_PATCHDATA_VEC_BYTE		=	null;								// Patch暗号化： IV
	/// <summary>
	/// Per its comment, one array serves as both key and IV for network signing.
	/// </summary>
	public static	byte[]	ENCRYPTKEY_COMMSIGNATURE_BYTE		=	null;								// Network通信暗号化： Key/IV

	/// <summary>
	/// HTTPクライアントで接続時に送信される内容
	/// </summary>
	public static	string	HTTPClientUserAgent					=	string.Empty;					// HTTP接続 User-Agent

	/// <summary>
	/// Initialize replaces this with a fresh LoginPlayer; OpenURLWithUserInfo reads its player_id,
	/// codeLanguage and codeRegion.
	/// </summary>
	public static	LoginPlayer loginPlayer						=	null;							// LoginプレイヤーObject

	/// <summary>
	/// Initialize creates this; OpenURLWithUserInfo reads its name.
	/// </summary>
	public static	Player	currentPlayer						=	null;							// プレイヤー属性

	/// <summary>
	/// Initialize sets this to null, so no session exists right after startup.
	/// </summary>
	public static	GameSession gameSession						=	null;							// ゲームセッション(Inactiveの場合はnull)

	/// <summary>
	/// Initialize creates this and calls SetDefault on it straight away.
	/// </summary>
	public static	AppConfig   appConfig						=	null;							// アプリケーション単位Config

	/// <summary>
	/// Created by Initialize; null until then.
	/// </summary>
	public static	UnlockRecord unlock							=	null;							// アンロック要素

	/// <summary>
	/// Created by Initialize; null until then.
	/// </summary>
	public static	Statistics  statistics						=	null;							// 統計情報

	/// <summary>
	/// Created by Initialize, which also clears currentBillingID.
	/// </summary>
	public static	BillingTransaction billingTransaction		=	null;							// 課金アイテム

	/// <summary>
	/// Filled by Initialize from MACAddress.GetMacAddress(); INVALID_APP_MAC_ADDRESS holds the
	/// all-zero form of this value.
	/// </summary>
	public static	string		mac_address						=	null;							// MACアドレス

	/// <summary>
	/// Initialize does not set this, so it stays null until other code assigns it.
	/// </summary>
	public static	string		uuid							=	null;							// UUID

	/// <summary>
	/// Initialize resets this to false.
	/// </summary>
	public static	bool		is_commSuccess					=	false;							// 通信が過去に一度でも成功しているならtrue

	/// <summary>
	/// Not set anywhere in this class; other code raises it.
	/// </summary>
	public static	bool		is_maintenanceMode				=	false;							// メンテナンスモード時にtrue

	/// <summary>
	/// Not set anywhere in this class; other code raises it.
	/// </summary>
	public static	bool		is_versionNoneMatch				=	false;							// Versionが一致しない場合true

	/// <summary>
	/// リモートからの通知ID
	/// </summary>
	public static	string		remoteNotificationID			=	null;							// リモートからの通知ID

	/// <summary>
	/// 現在扱っているビリングID
	/// </summary>
	public static	string		currentBillingID				=	null;							// 現在扱っているビリングID(ビリング時のみの有効)

	/// <summary>
	/// プラットフォーム名
	/// </summary>
	private static	string		_platformname					=	null;
	/// <summary>
	/// Lazily built device description. The first read calls updatePlatformString and caches the
	/// result; later reads return that same string, even if the device state changes.
	/// </summary>
	public static string PlatformName
	{
		get
		{
			// A null cache means the string has not been built yet; an empty string would never be
			// produced, because updatePlatformString always returns a formatted value.
			if (_platformname == null)
			{
				_platformname = updatePlatformString();
			}
			return _platformname;
		}
	}

	/// <summary>
	/// MarketType
	/// </summary>
	public	static	MarketType	marketType;														// 配信マーケット

	/// <summary>
	/// Submarket
	/// </summary>
	public	static	MarketType	subMarketType;													// 配信マーケットのサブマーケット

	/// <summary>
	/// PublisherType
	/// </summary>
	public	static	PublisherType publisherType;												// PublisherType

	/// <summary>
	/// 難読化用（変数書き換え）
	/// </summary>
	public	static	int			JammingValue1					=	11424;
	/// <summary>
	/// Both jamming values are overwritten by Initialize with random numbers, so these starting
	/// values last only until then.
	/// </summary>
	public	static	long		JammingValue2					=	(long)31487;

	/// <summary>
	/// ProcLoop Type
	/// </summary>
	public	static	int			runType;														// ProcLoop Index

	/// <summary>
	/// Not assigned in this class; other code sets it.
	/// </summary>
	public	static	int			shopPageType;

	/// <summary>
	/// Set by GetCurrentLocale in upper case, so comparisons against "TW", "HK" and "CN" are
	/// exact-case.
	/// </summary>
	public	static	string		country3166						=	string.Empty;					// 国コード
	/// <summary>
	/// Empty until GetCurrentLocale runs; GetCurrentLocale uses that emptiness as its "not read
	/// yet" guard.
	/// </summary>
	public	static	string		lang639							=	string.Empty;					// 言語コード
	/// <summary>
	/// UTC offset of the local clock, captured once by GetCurrentLocale.
	/// </summary>
	public	static	TimeSpan	timezone;														// タイムゾーン
	/// <summary>
	/// Not set in this class.
	/// </summary>
	public	static	string		runtimeLanguage;

	/// <summary>
	/// Reset to 0 by Initialize.
	/// </summary>
	public	static	int			shopIndexOffset;

	/// <summary>
	/// Taken from TARGETFRAMERATE (60) at type initialization, so the period is one second of
	/// frames at the target rate.
	/// </summary>
	public	static	int			PLAYER_ENERGY_RECOVERY_PERIOD	=	App.TARGETFRAMERATE;			// プレイヤー：Energy回復 Frame Period

	/// <summary>
	/// POSTの最大数（超えたら捨て去られる）
	/// </summary>
	public	static	int			LIMIT_POST_NUM					=	50;								// POSTの最大数（超えたら捨て去られる）

	/// <summary>
	/// コンティニュー：サーバーへのNotify送信時、送信するItemIDをclient選択する場合の値
	/// </summary>
	public	static	string		GAME_CONTINUE_SERVERNOTIFY_ITEMID	=	"continue";					// コンティニュー
	/// <summary>
	/// Item IDs sent to the server, like GAME_CONTINUE_SERVERNOTIFY_ITEMID above.
	/// </summary>
	public	static	string		GAME_ENERGYFULLCHARGE_SERVERNOTIFY_ITEMID	=	"energy_fullcharge";	// エナジー全快
	public	static	string		GAME_EXPCHARGE_ITEMID				=	"exp1";					// エナジーブースター

	/// <summary>
	/// Switch for the invitation system, together with the stage at which it begins.
	/// </summary>
	public	static	bool		INVITATION_SYSTEM					=	true;					// インビテーションシステム
	public	static	int			INVITATION_BEGINSTAGE				=	10;						// インビテーションステージ開始

	/// <summary>
	/// Hour offset at which the daily score rolls over.
	/// </summary>
	public	static	int			TODAYSCORE_RESETOFFSET_HOUR			=	19;						// 本日のスコア切り替え用時間オフセット

	/// <summary>
	/// 29 × 60 = 1740 seconds of allowed difference in game time.
	/// </summary>
	public	static	int			GAME_DATETIME_LAGRANGE_SECONDS		=	(29 * 60);				// ゲーム内時間の差分

	/// <summary>
	/// Copied from SOFTCURRENCY_INIT_VALUE (1000) at type initialization, so changing the starting
	/// soft currency also changes this maximum.
	/// </summary>
	public	static	int			STAGEPROGRESS_MAX					= App.SOFTCURRENCY_INIT_VALUE;		// プログレスMAX

	/// <summary>
	/// Stage count used to divide master formations.
	/// </summary>
	public	static	int			MASTERFORMATION_DIVISION_STAGE		=	50;

	/// <summary>
	/// UnitのTutorial（基本）有効化
	/// </summary>
	public	static	bool		UI_ENABLE_TUTORIAL_BASE				=	true;

	/// <summary>
	/// UnitのTutorial（スキル）有効化
	/// </summary>
	public	static	bool		UI_ENABLE_TUTORIAL_SKILL				=	true;

	/// <summary>
	/// UI ScrollBarのUVスクロール速度
	/// </summary>
	public	static	float		UI_SCROLL_UVSPEED					=	8.0F;

	/// <summary>
	/// Page変更時のスクロール速度
	/// </summary>
	public	static	float		UI_SCROLL_OPENPAGE					=	0.3f;

	/// <summary>
	/// Page変更時のスクロール速度（閉じ）
	/// </summary>
	public	static	float		UI_SCROLL_CLOSEPAGE					=	0.3f;

	/// <summary>
	/// Unit交換時のスクロール秒数
	/// </summary>
	public	static	float		UI_SCROLL_EXCHANGE					=	0.3f;

	// Animation
	public	static	float		UI_STAGECHANGE_BEGINWAIT			=	1.2f;							// ステージ変更演出開始オフセット（ステージサークル表示終了でこの時間）
	/// <summary>
	/// Paired with UI_STAGECHANGE_MINWAIT below, which is the floor for the shrinking per-step
	/// wait.
	/// </summary>
	public	static	float		UI_STAGECHANGE_WAITFACTOR			=	0.8f;							// ステージ変更演出一回あたりの割引値（単調減少する）
	public	static	float		UI_STAGECHANGE_MINWAIT				=	0.09f;							// ステージ変更演出一回あたりの最低値

	/// <summary>
	/// Result screen timings in seconds: a wait before the result text, then the color animation.
	/// </summary>
	public	static	float		UI_RESULT_WAIT_TIME					=	1.0f;							// リザルト演出：結果文字列提示待ち時間
	public	static	float		UI_RESULT_ANIMATION_TIME			=	2.0f;							// リザルト演出：色が飛ぶ演出時間

	/// <summary>
	/// Base time to fill the progress gauge, in seconds.
	/// </summary>
	public	static	float		UI_PROGRESSVIEW_HP_TIME				=	1.5f;							// Progress：ゲージ充填スピードの基本時間

	/// <summary>
	/// Counted from the moment the tip changes, so a tip shown just before loading ends still gets
	/// its full 3 seconds.
	/// </summary>
	public	static	float		UI_LOADINGHELP_MIN_TIME				=	3.0f;							// Loading画面終了待ち用最低時間：Tipsは連続して表示しないためTipsが変更された時点から計上する

	/// <summary>
	/// Castle damage effect: duration, line speed and spread. The BOSSSKILL_HUGESHIP_EFX_* fields
	/// use the same three values.
	/// </summary>
	public	static	float		UI_CASTLEDAMAGE_EFX_TIME			= 	1.5f;							// GameView：城Damage時のエフェクト時間
	public	static	float		UI_CASTLEDAMAGE_EFX_SPEED			= 	18f;							// GameView：城Damage時のエフェクト線移動スピード
	public	static	float		UI_CASTLEDAMAGE_EFX_SCALE			= 	20f;							// GameView：城Damage時のエフェクト線散布

	/// <summary>
	/// ステージに必要なエナジー
	/// </summary>
	public	static	int			STAGE_REQUIREENERGY_MIN				=	1;								// エナジー消費コストは 1以上
	/// <summary>
	/// With the 1 minimum above, the energy cost stays between 1 and 50.
	/// </summary>
	public	static	int			STAGE_REQUIREENERGY_MAX				=	50;								// エナジー消費コストは 50以下
	/// <summary>
	/// The value 5 is the number of stages per 1-point step in energy cost, according to its
	/// comment.
	/// </summary>
	public	static	int			STAGE_REQUIREENERGY_SCALE			=	5;								// ステージ 5 ごとに消費エナジー量を 1ずつ増やす

	/// <summary>
	/// スタッフコスト算出変数
	/// </summary>
	public	static	int			STAGE_COST_FIX						=	30;								// コスト固定値

	/// <summary>
	/// Cost growth settings: a base boost plus a further step every 10 stages.
	/// </summary>
	public	static	int			STAGE_COST_BOOST					=	1;								// コストBOOST値
	public	static	int			STAGE_COST_PERIODBOOST_STAGE		=	10;								// コスト上昇値 10ステージごと
	public	static	int			STAGE_COST_PERIODBOOST				=	5;								// コスト上昇値

	/// <summary>
	/// Lower bound for the formation cost range.
	/// </summary>
	public	static	int			STAGE_COST_FORMATIONRANGE_LOW		=	-3;								// コストFormation 滞留率 低下限値
	/// <summary>
	/// Left null here; this class never builds it.
	/// </summary>
	public	static	int[]		STAGE_COST_FORMATIONRANGE_LOW_ARRAY	=	null;							// コファクタ配列（コスト Formation用）

	/// <summary>
	/// Seven-digit cap on cost, below the eight-digit SOFTCURRENCY_VIEW_MAX.
	/// </summary>
	public	static	int			STAGE_COST_MAX						=	9999999;						// コスト MAX 定数

	/// <summary>
	/// Value applied for time in the cost calculation.
	/// </summary>
	public	static	int			STAGE_COST_TIMEIDENTITY				=	100;							// コスト タイム値の充当値

	/// <summary>
	/// Interval for the spawn index, in seconds.
	/// </summary>
	public	static	float		STAGE_REPOP_PERIOD					=	0.5f;							// SpawnするUnitのindex増加
	/// <summary>
	/// Every 10th stage is a boss stage.
	/// </summary>
	public	static	int			STAGE_BOSSSTAGE_PERIOD				=	10;								// 10ステージごとにBossStageに訪れる
	/// <summary>
	/// Delay from the stage clear display until the next stage begins.
	/// </summary>
	public	static	float		STAGE_CHANGE_PERIOD_TIME			=	1.5f;							// StageClear表示後からStage移行までの待ち時間

	/// <summary>
	/// Base score for defeating a boss unit.
	/// </summary>
	public	static	int			STAGE_BOSSSCORE_BASE				=	10;								// ボスUnit討伐時の基礎Score値

	/// <summary>
	/// Scale applied to the base stage score.
	/// </summary>
	public	static	int			STAGE_SCORE_FIXSCALE				=	100;							// ステージScore基礎値をもとにScoreのスケール値を作る

	// Updated 2012.03.21
	public	static	float		BOSS_HP_MULTIPLAYER1				=	1.0f;							// Boss：Hp乗数１
	/// <summary>
	/// Both boss HP multipliers are 1.0, so neither one changes HP at present.
	/// </summary>
	public	static	float		BOSS_HP_MULTIPLAYER2				=	1.0f;							// Boss：Hp乗数２

	// Boss Skill
	public	static	int			BOSSSKILL_TEPPOUHEI_SKILLSUPPRESS		=	50;
	/// <summary>
	/// Boss skill tuning. Fields ending STAGESCALE or STAGEDIV tie an effect to the stage number,
	/// and COLUNITS fields are unit counts.
	/// </summary>
	public	static	int			BOSSSKILL_TEPPOUHEI_COLSSTAGE			=	100;
	public	static	int			BOSSSKILL_TEPPOUHEI_COLUNITS			=	7;
	public	static	int			BOSSSKILL_YAKIUCHI_USE_LIMITUNITS		=	3;
	public	static	int			BOSSSKILL_YAKIUCHI_COLUNITS				=	7;
	public	static	float		BOSSSKILL_YAKIUCHI_PER_SKILL_DAMAGEAC	=	0.01f;
	/// <summary>
	/// Charge skill: multiplies speed by 1.5 and damage by 2.
	/// </summary>
	public	static	float		BOSSSKILL_TOSSHIN_SPEED_SCALE			=	1.5f;
	public	static	float		BOSSSKILL_TOSSHIN_DAMAGE_SCALE			=	2f;
	public	static	int			BOSSSKILL_TOSSHIN_DAMAGE_ADJSTAGE		=	50;
	public	static	float		BOSSSKILL_KIBAGUN_PREPARE_TIME			=	5f;
	public	static	float		BOSSSKILL_KIBAGUN_TOPPUTIME_BASE		=	5f;
	public	static	float		BOSSSKILL_KIBAGUN_TOPPUTIME_STAGESCALE	=	1f;
	public	static	int			BOSSSKILL_HUGESHIP_ATTACK_STAGEDIV		=	10;
	public	static	float		BOSSSKILL_HUGESHIP_ATTACKAFTER_TIME		=	2f;
	/// <summary>
	/// The huge ship effect uses the same time, speed and spread as UI_CASTLEDAMAGE_EFX_*, but as
	/// separate fields that can diverge.
	/// </summary>
	public	static	float		BOSSSKILL_HUGESHIP_EFX_TIME				=	1.5f;
	public	static	float		BOSSSKILL_HUGESHIP_EFX_SPEED			=	18f;
	public	static	float		BOSSSKILL_HUGESHIP_EFX_SCALE			=	20f;
	public	static	float		BOSSSKILL_KILLKILL_DAMAGE_STAGESCALE	=	10f;
	/// <summary>
	/// Count settings for the kill-kill skill: base 16, stage scale 3, and a minimum of 8.
	/// </summary>
	public	static	int			BOSSSKILL_KILLKILL_COUNT_BASE			=	16;
	public	static	int			BOSSSKILL_KILLKILL_COUNT_STAGESCALE		=	3;
	public	static	int			BOSSSKILL_KILLKILL_COUNT_SCALEMIN		=	8;
	/// <summary>
	/// Accumulation time settings for the kill-kill skill: base 3, reduced in steps of 0.1, with a
	/// value of 1 at MAX.
	/// </summary>
	public	static	float		BOSSSKILL_KILLKILL_ACCUMTIM_BASE		=	3f;
	public	static	float		BOSSSKILL_KILLKILL_ACCUMTIM_SCALEDOWN	=	0.1f;
	public	static	float		BOSSSKILL_KILLKILL_ACCUMTIM_MAX			=	1f;
	/// <summary>
	/// Thunder skill damage scales from the attack and from the stage.
	/// </summary>
	public	static	float		BOSSSKILL_THUNDER_DAMAGE_ATTACKSCALE	=	2f;
	public	static	float		BOSSSKILL_THUNDER_DAMAGE_STAGESCALE		=	5f;
	/// <summary>
	/// Light arrow damage stage scale, stored as an int unlike the float damage scales above.
	/// </summary>
	public	static	int			BOSSSKILL_LIGHTARROW_DAMAGE_STAGESCALE	=	50;
	#endregion



#region Deprecated:AI

	// Boss System
	public	static	int			AI_BOSS_LONGATTACK_STAGEDIV			=	30;								// Bossが長距離攻撃を行うステージ値

	/// <summary>
	/// Boss timings in seconds for escaping, returning home and the first appearance after the
	/// stage starts.
	/// </summary>
	public	static	float		AI_BOSS_ESCAPE_TIME					=	2f;								// Bossのエスケープ時間

	public	static	float		AI_BOSS_BACK_TIME					=	2f;								// Bossが帰宅する時間

	public	static	float		AI_BOSS_FIRST_WALK_TIME				=	5.0f;							// Stage開始後Bossが出てくるまでの時間

	/// <summary>
	/// Each pair is a minimum and maximum for the boss's random walk interval, in seconds.
	/// </summary>
	public	static	float		AI_BOSS_WALK_PERIOD_MIN				=	3f;								// Boss：歩行確率 最低時間
	public	static	float		AI_BOSS_WALK_PERIOD_MAX				=	6f;								// Boss：歩行確率 最高時間
	public	static	float		AI_BOSS_WALKH_PERIOD_MIN			=	0.5f;							// Boss：歩行確率 最低時間
	public	static	float		AI_BOSS_WALKH_PERIOD_MAX			=	1.5f;							// Boss：歩行確率 最高時間

	/// <summary>
	/// Boss wait before it enters its battle-ready state.
	/// </summary>
	public	static	float		AI_BOSS_READY_TIME					=	3.0f;							// Boss：臨戦状態待ち時間

	/// <summary>
	/// Skill gauge settings: the interval, a cap of 5 × 60 = 300, and a 10% step.
	/// </summary>
	public	static	int			AI_BOSS_SKILLGAUGE_BASE				=	30;								// Boss：スキルゲージ返還間隔
	public	static	int			AI_BOSS_SKILLGAUGE_LIMIT			=	5 * 60;							// Boss：スキルゲージ返還上限
	public	static	int			AI_BOSS_SKILLGAUGE_PERADD			=	10;								// Boss：スキルゲージ上限変化割合（%）

	/// <summary>
	/// Acceleration values added to the boss in each situation, per the field comments.
	/// </summary>
	public	static	float		AI_BOSS_PER_ESCAPE1_DAMAGEAC		=	0.03f;							// Boss：離脱時に発動する加速値（城ダメージ時）
	public	static	float		AI_BOSS_PER_ESCAPE2_DAMAGEAC		=	0.05f;							// Boss：離脱時に発動する加速値（引き返した時）
	public	static	float		AI_BOSS_PER_ESCAPE3_DAMAGEAC		=	0.05f;							// Boss：離脱時に発動する加速値（予備）
	public	static	float		AI_BOSS_PER_SKILL_DAMAGEAC			=	0.05f;							// Boss：Skill時に発動する加速値（スキルステージ値*n(0.05))
	/// <summary>
	/// Same value as AI_BOSS_PER_SKILL_DAMAGEAC, but a separate field.
	/// </summary>
	public	static	float		AI_BOSS_PER_SKILL_DAMAGEAC_DEFAULT=	0.05f;							// Boss：Skill時に発動する加速値（初期値）
	public	static	float		AI_BOSS_PER_BACK_DAMAGEAC			=	0.05f;							// Boss：帰還時に発動する加速値（スキルステージ値*n(0.05)）
	/// <summary>
	/// HP fraction (30%) tied to the boss skill condition.
	/// </summary>
	public	static	float		AI_BOSS_PER_SKILLTODOME_LESSHP		=	0.3f;							// Boss：Hp条件
	public	static	float		AI_BOSS_CONTESCAPE1_DAMAGEAC		=	0.03f;							// Boss：連続して離脱時に発動する加速値（城ダメージ時）
	/// <summary>
	/// Number of escapes in a row that triggers the castle-damage case.
	/// </summary>
	public	static	int			AI_BOSS_CONTESCAPE1_COUNT			=	3;								// Boss：連続して離脱回数（城ダメージ時）
	public	static	float		AI_BOSS_CONTESCAPE2_DAMAGEAC		=	0.05f;							// Boss：連続して離脱時に発動する加速値（帰還時）
	/// <summary>
	/// Number of escapes in a row that triggers the return case.
	/// </summary>
	public	static	int			AI_BOSS_CONTESCAPE2_COUNT			=	5;								// Boss：連続して離脱回数（帰還時）

	/// <summary>
	/// Two HP thresholds for ordinary units, 20% and 50%, with matching retreat speed multipliers
	/// 1.3 and 1.1 below.
	/// </summary>
	public	static	float		AI_PERCENTINCREASE_LESSHP_1			=	0.2f;							// 一般Unitがこれ以下のHpになったら撤退10-5
	public	static	float		AI_PERCENTINCREASE_LESSHP_2			=	0.5f;							// 一般Unitがこれ以下のHpになったら撤退4-3
	public	static	float		AI_PERCENTINCREASE_SCALEESCAPE_1	=	1.3f;							// 一般Unitのデフォルト撤退SpeedのX倍に速度を上げる10-5
	public	static	float		AI_PERCENTINCREASE_SCALEESCAPE_2	=	1.1f;							// 一般Unitのデフォルト撤退SpeedのX倍に速度を上げる4-3

	/// <summary>
	/// 肩代わりAI Skill
	/// </summary>
	public	static	float		AI_CALCPER_SKILL_MIN_STAGEDIV		=	10f;							// 危険度算出：スキルクールタイム 評価除数（Min） 0で算出不能
	/// <summary>
	/// Initialized from AI_SENIORARCHER_FLAME_POS_RANGE_CASTLE (30), so changing that flame range
	/// also changes this maximum.
	/// </summary>
	public	static	float		AI_CALCPER_SKILL_MAX				=	AI_SENIORARCHER_FLAME_POS_RANGE_CASTLE;	// 危険度算出：スキルクールタイム 評価値（Max）
	/// <summary>
	/// Damage divisor for the skill danger score.
	/// </summary>
	public	static	float		AI_CALCPER_SKILL_DAMAGEDIV			=	5f;								// 危険度算出：スキルクールタイム

	/// <summary>
	/// 肩代わりAI Skill：撤退
	/// </summary>
	public	static	float		AI_CALCPER_ESCAPE_MIN_STAGEDIV		=	20f;							// 危険度算出：退却 判定値（MIN） 0で算出不能
	/// <summary>
	/// Also initialized from AI_SENIORARCHER_FLAME_POS_RANGE_CASTLE (30).
	/// </summary>
	public	static	float		AI_CALCPER_ESCAPE_MAX				=	AI_SENIORARCHER_FLAME_POS_RANGE_CASTLE;	// 危険度算出：退却 判定値（MAX）

	/// <summary>
	/// 肩代わりAI Skill：近接攻撃
	/// </summary>
	public	static	float		AI_CALCPER_ATTACKSHORT_MIN_STAGEDIV	=	5f;								// 危険度算出：近接 判定値（MIN）
	/// <summary>
	/// Maximum danger score for melee.
	/// </summary>
	public	static	float		AI_CALCPER_ATTACKSHORT_MAX			=	20f;							// 危険度算出：近接 判定値（MAX）

	/// <summary>
	/// 肩代わりAI Skill：遠距離攻撃
	/// </summary>
	public	static	float		AI_CALCPER_ATTACKLONG_MIN_STAGEDIV	=	5f;								// 危険度算出：遠距離 判定値（MIN）
	/// <summary>
	/// Maximum danger score for ranged attacks.
	/// </summary>
	public	static	float		AI_CALCPER_ATTACKLONG_MAX			=	20f;							// 危険度算出：遠距離 判定値（MAX）

	/// <summary>
	/// 肩代わりAI Skill：防備
	/// </summary>
	public	static	float		AI_CALCPER_DEFENSE_MIN_STAGEDIV		=	50f;							// 危険度算出：防御 判定値（MIN） 0で算出不能
	/// <summary>
	/// Here MAX (40) is below MIN_STAGEDIV (50), unlike the other danger pairs.
	/// </summary>
	public	static	float		AI_CALCPER_DEFENSE_MAX				=	40f;							// 危険度算出：防御 判定値（MAX）

	/// <summary>
	/// A squared distance: 6400 = 80 × 80, so it compares directly with squared positions and needs
	/// no square root.
	/// </summary>
	public	static	float		AI_ARROW_DEFENSE_DISTANCE_SQ		=	6400f;							// 飛翔体とUnitの距離

	/// <summary>
	/// Unit：移動間隔
	/// </summary>
	public	static	float		AI_NORMAL_WALK_PERIOD_MIN			=	3f;								// Unit：歩行確率 最低時間
	/// <summary>
	/// Random walk interval range for ordinary units, 3 to 6 seconds.
	/// </summary>
	public	static	float		AI_NORMAL_WALK_PERIOD_MAX			=	6f;								// Unit：歩行確率 最高時間

	/// <summary>
	/// Escape duration for ordinary units.
	/// </summary>
	public	static	float		AI_NORMAL_ESCAPE_TIME				=	2f;								// Unitエスケープ時間

	/// <summary>
	/// The int 3 is implicitly converted to 3f.
	/// </summary>
	public	static	float		AI_PANIC_PERIOD_TIME				=	3;								// Unitパニック状態の継続

	/// <summary>
	/// Initialized from UNIT_ZORDER_FLAME (0.2), so the damage state lasts 0.2 seconds.
	/// </summary>
	public	static	float		AI_DAMAGE_PERIOD_TIME				=	UNIT_ZORDER_FLAME;								// Unitダメージ状態の継続

	/// <summary>
	/// How long a dead unit stays drawn.
	/// </summary>
	public	static	float		AI_DEATH_PERIOD_TIME				=	1.5f;								// Unit死亡後、描画状態の継続

	/// <summary>
	/// 城を攻撃した際の状態継続時間
	/// </summary>
	public	static	float		AI_GOAL_PERIOD_TIME					=	2f;								// Unit：城を攻撃した際の状態継続時間

	/// <summary>
	/// スキルボタンを押したら反応する距離
	/// </summary>
	public	static	float		AI_ATTACKRANGE_SHORT				=	20f;	// Unit：UnitがArrowを使って攻撃を始める距離

	/// <summary>
	/// 敵Unit Arrow飛翔スピード
	/// </summary>
	public	static	float		AI_ENEMY_ARROW_SPEED				=	420.0f;							// Unit：arrow移動 	スピード（ポーズ時に使用しない影響も踏まえて別に定義）

	/// <summary>
	/// 敵Unit　矢のPop位置
	/// </summary>
	public	static	Vector3		ENEMY_ARROW_POPOFFSET				=	new Vector3(0f, 40f, 0f);

	/// <summary>
	/// 敵：Mouri軽装備 ライトアロー発射位置オフセット
	/// </summary>
	public	static	Vector3		ENEMY_MOURI_LIGHTARROW_POPOFFSET	=	new Vector3(-40f,73f,0f);

	/// <summary>
	/// 砲兵大砲弾発射位置オフセット
	/// </summary>
	public	static	Vector3		ENEMY_HOUHEI_CANNON_POPOFFSET		=	new Vector3(0f, 80f, 0f);	// Y上部

	/// <summary>
	/// 戦艦大砲弾発射位置オフセット
	/// </summary>
	public	static	Vector3		ENEMY_HUGESHIP_CANNON_POPOFFSET		=	new Vector3(0f, 210f, 0f);	// Y上部

	/// <summary>
	/// 忍者棒手裏剣発射位置オフセット
	/// </summary>
	public	static	Vector3		ENEMY_NINJA_SHURIKEN_POPOFFSET		=	new Vector3(0f, 120f);		// Y上部

	/// <summary>
	/// BossUnit弾発射位置オフセット
	/// </summary>
	public	static	Vector3		ENEMY_AKECHIBULLET_POPOFFSET		=	new Vector3(-30f,70f,0f);

	/// <summary>
	/// 敵Unit炎状態継続時間
	/// </summary>
	public	static	float		AI_SENIORARCHER_FLAMEDURATION_TIME	=	8.0f;										// 8.0秒間炎で動きが止まる

	/// <summary>
	/// 砲兵 Cannon衝突判定カプセル
	/// </summary>
	public	static	float		AI_HOUHEI_COL_WIDTH					=	250f;							// 大砲衝突判定Capsuleサイズ（横）
	/// <summary>
	/// Same size as SKILL_ARTILLERYMAN_COL_WIDTH/HEIGHT (250 × 180), but a separate pair of fields.
	/// </summary>
	public	static	float		AI_HOUHEI_COL_HEIGHT				=	180f;							// 大砲衝突判定Capsuleサイズ（縦）

	/// <summary>
	/// Duel settings for the artillery unit: speed, rotation in degrees and time.
	/// </summary>
	public	static	float		AI_HOUHEI_GENERALKILL_SPEED			=	60f;							// 砲兵：一騎打ちスピード
	public	static	float		AI_HOUHEI_GENERALKILL_ROTATE		=	720f;							// 砲兵：一騎打ち回転角度（この場合２周）
	public	static	float		AI_HOUHEI_GENERALKILL_TIME			=	2.0f;							// 砲兵：一騎打ち移動時間

	/// <summary>
	/// Copies AI_ENEMY_ARROW_SPEED (420) at type initialization; a later change to
	/// AI_ENEMY_ARROW_SPEED does not carry over. ARCHER_ARROW_SPEED below works the same way.
	/// </summary>
	public	static	float		SKILL_ARROW_SPEED					=	AI_ENEMY_ARROW_SPEED;					// Skill攻撃Arrowスピード
	/// <summary>
	/// Same offset as ENEMY_ARROW_POPOFFSET, but stored as a Vector2.
	/// </summary>
	public	static	Vector2		SKILL_ARROW_POPOFFSET				=	new Vector2(0f, 40f);					// スキル発動：Arrow発射地点

	/// <summary>
	/// 急にワープする際の最低距離
	/// </summary>
	public	static	int			AI_KIHEIJOKYU_FORWARDJUMP_DISTANCE_BASE	=	130;				// 騎兵：Jump距離
	/// <summary>
	/// Jump settings for the cavalry unit: a base distance of 130, a random maximum of 6 and a
	/// scale of 10.
	/// </summary>
	public	static	int			AI_KIHEIJOKYU_FORWARDJUMP_RANDOM_MAX	=	6;					// 騎兵：Jump乱数Max
	public	static	int			AI_KIHEIJOKYU_FORWARDJUMP_RANDOM_SCALE	=	10;					// 騎兵：Jump倍率

	/// <summary>
	/// 槍小将：城を攻撃するため走行する距離
	/// </summary>
	public	static	float		AI_NAGINATA_FORWARDRANGE_DISTANCE		=	120f;				// 槍小将：城を攻撃するため走行する距離

	/// <summary>
	/// 忍者飛行挙動の滞留時間
	/// </summary>
	public	static	float		AI_NINJA_FLYINGTIME_MIN					=	3f;					// 忍者飛行時：left->rightへの移動時間（Min)
	/// <summary>
	/// With the minimum above, the flight takes 3 to 6 seconds.
	/// </summary>
	public	static	float		AI_NINJA_FLYINGTIME_MAX					=	6f;					// 忍者飛行時：left->rightへの移動時間（Max)

	/// <summary>
	/// 忍者：飛行挙動
	/// </summary>
	public	static	float		AI_NINJA_FLYING_SCURVE_MIN				=	90f;				// 忍者飛行時：出発時のY位置補正（Min)
	/// <summary>
	/// Y corrections at departure (90 to 155) and arrival (16 to 37), then the distance at which
	/// the attack starts.
	/// </summary>
	public	static	float		AI_NINJA_FLYING_SCURVE_MAX				=	155f;				// 忍者飛行時：出発時のY位置補正（Max)
	public	static	float		AI_NINJA_FLYING_FCURVE_MIN				=	16f;				// 忍者飛行時：到着時のY位置補正（Min)
	public	static	float		AI_NINJA_FLYING_FCURVE_MAX				=	37f;				// 忍者飛行時：到着時のY位置補正（Max)
	public	static	float		AI_NINJA_FLYING_LANDINGDISTANCE			=	120f;				// 忍者飛行時：このDistanceの時にAttackを仕掛ける

	/// <summary>
	/// 攻撃インターバル
	/// </summary>
	public	static	float		AI_NINJA_CONTATTACK_PERIOD				=	UNIT_ZORDER_FLAME;					// Unit：連続攻撃の間隔

	/// <summary>
	/// Jump：Distance
	/// </summary>
	public	static	float		AI_ENEMY_REGIONJUMP_DISTANCE_MIN		=	100f;
	/// <summary>
	/// Range of enemy jump distances, 100 to 180.
	/// </summary>
	public	static	float		AI_ENEMY_REGIONJUMP_DISTANCE_MAX		=	180f;

	#endregion Depricated


#region STATUS::SKILL

	/// <summary>
	/// UnitSkillの回復待ちタイム
	/// </summary>
	public	static	float		SKILL_RECOVERY_TIME							=	8f;

	/// <summary>
	/// 侍大将 挙動時間
	/// </summary>
	public	static	float		SKILL_GENERAL_ENTER_TIME					=	1.0f;

	/// <summary>
	/// 侍大将 帰還時間
	/// </summary>
	public	static	float		SKILL_GENERAL_EXIT_TIME						=	1.0f;

	/// <summary>
	/// 大工 挙動時間
	/// </summary>
	public	static	float		SKILL_CARPENTER_ENTER_TIME					=	1.0f;

	/// <summary>
	/// 大工 帰還時間
	/// </summary>
	public	static	float		SKILL_CARPENTER_EXIT_TIME					=	1.0f;

	/// <summary>
	/// 大工 回復弾発射時間
	/// </summary>
	public	static	float		SKILL_CARPENTER_HEAL_TIME					=	2.0f;

	/// <summary>
	/// 大工 回復効果の継続時間
	/// </summary>
	public	static	float		SKILL_CARPENTER_EFFECT_TIME					=	2f;

	/// <summary>
	/// 増援 挙動時間
	/// </summary>
	public	static	float		SKILL_REINFORCE_ENTER_TIME					=	1.0f;

	/// <summary>
	/// 増援 軌道
	/// </summary>
	public	static	float		SKILL_REINFORCE_CURVE_MIDP1_X				=	0.55f;
	/// <summary>
	/// X values lie between 0 and 1 and rise from MIDP1 to MIDP2; the YADD values are vertical
	/// offsets added at those two points.
	/// </summary>
	public	static	float		SKILL_REINFORCE_CURVE_MIDP2_X				=	0.8f;
	public	static	float		SKILL_REINFORCE_CURVE_MIDP1_YADD			=	180f;
	public	static	float		SKILL_REINFORCE_CURVE_MIDP2_YADD			=	250f;

	/// <summary>
	/// 増援 判定幅
	/// </summary>
	public	static	float		SKILL_REINFORCE_COLWIDTH					=	40f;

	/// <summary>
	/// 鉄砲兵 移動時間
	/// </summary>
	public	static	float		SKILL_TEPPOUHEI_ENTER_TIME					=	1.0f;

	/// <summary>
	/// 鉄砲兵 移動軌道
	/// </summary>
	public	static	float		SKILL_TEPPOUHEI_CURVE_MIDP1_X				=	0.25f;
	/// <summary>
	/// Curve points for the gunner skill: X at a quarter and three quarters, with Y added at each.
	/// </summary>
	public	static	float		SKILL_TEPPOUHEI_CURVE_MIDP2_X				=	0.75f;
	public	static	float		SKILL_TEPPOUHEI_CURVE_MIDP1_YADD			=	200f;
	public	static	float		SKILL_TEPPOUHEI_CURVE_MIDP2_YADD			=	250f;

	/// <summary>
	/// 城職人 挙動時間
	/// </summary>
	public	static	float		SKILL_ENGINEER_ENTER_TIME					=	1.0f;

	/// <summary>
	/// 城職人 建築時間
	/// </summary>
	public	static	float		SKILL_ENGINEER_BUILD_TIME					=	1.0f;

	/// <summary>
	/// 城職人 帰還時間
	/// </summary>
	public	static	float		SKILL_ENGINEER_EXIT_TIME					=	1.0f;

	/// <summary>
	/// グレネード兵 移動時間
	/// </summary>
	public	static	float		SKILL_ARTILLERYMAN_ENTER_TIME				=	1.0f;

	/// <summary>
	/// グレネード兵 爆発時間
	/// </summary>
	public	static	float		SKILL_ARTILLERYMAN_EXPLOSION_TIME			=	2.0f;

	/// <summary>
	/// グレネード兵 判定幅
	/// </summary>
	public	static	float		SKILL_ARTILLERYMAN_COL_WIDTH				=	250f;

	/// <summary>
	/// グレネード兵 判定高さ
	/// </summary>
	public	static	float		SKILL_ARTILLERYMAN_COL_HEIGHT				=	180f;

	/// <summary>
	/// グレネード兵 移動軌道
	/// </summary>
	public	static	float		SKILL_ARTILLERYMAN_CURVE_MIDP1_X			=	0.25f;
	/// <summary>
	/// Curve points for the grenadier skill; both points add the same height, 240.
	/// </summary>
	public	static	float		SKILL_ARTILLERYMAN_CURVE_MIDP2_X			=	0.75f;
	public	static	float		SKILL_ARTILLERYMAN_CURVE_MIDP1_YADD			=	240f;
	public	static	float		SKILL_ARTILLERYMAN_CURVE_MIDP2_YADD			=	240f;

	/// <summary>
	/// くのいち Enter時間
	/// </summary>
	public	static	float		SKILL_KUNOICHI_ENTER_TIME					=	0.3f;

	/// <summary>
	/// くのいち Exit時間
	/// </summary>
	public	static	float		SKILL_KUNOICHI_EXIT_TIME					=	0.3f;

	/// <summary>
	/// くのいち ターゲット更新時間
	/// </summary>
	public	static	float		SKILL_KUNOICHI_FREQUENCY_TIME				=	0.3f;

	/// <summary>
	/// くのいち 毒殺時間
	/// </summary>
	public	static	float		SKILL_KUNOICHI_KUNAI_TIME					=	0.5f;

	/// <summary>
	/// くのいち 毒下限値で停止
	/// </summary>
	public	static	float		SKILL_KUNOICHI_TARGET_PERHP_LOWER			=	0.1f;

	/// <summary>
	/// Same value as AI_ATTACKRANGE_SHORT, but a separate field.
	/// </summary>
	public	static	float		SKILL_ATTACKRANGE_SHORT						=	20f;	// Unit：UnitがArrowを使って攻撃を始める距離

	/// <summary>
	/// 武将の飛翔体スピード
	/// </summary>
	public	static	float		ARCHER_ARROW_SPEED							=	AI_ENEMY_ARROW_SPEED;				// 射撃Arrowスピード

	/// <summary>
	/// 反射トラップの判定域
	/// </summary>
	public	static	float		ARCHER_ARROW_COLLISION_DISTANCE				=	40f;						// 反射トラップと飛翔体の距離

	/// <summary>
	/// 武将：次矢の射撃時間スケール
	/// </summary>
	public	static	float		ARCHER_ARROW_BASE_RELOADTIME				=	60 * 3;						// スケール
	/// <summary>
	/// The default of 1 lies midway between the 0 and 2 bounds.
	/// </summary>
	public	static	float		ARCHER_ARROW_RANGE_MIN						=	0f;							// Unit：Arrow飛翔予除数 MIN
	public	static	float		ARCHER_ARROW_RANGE_MAX						=	2f;							// Unit：Arrow飛翔予除数 MAX
	public	static	float		ARCHER_ARROW_RANGE_DEFAULT					=	1f;							// Unit：Arrow飛翔予除数 標準値

	/// <summary>
	/// Reflectionタイプの変化スピード値
	/// </summary>
	public	static	float		ARCHER_REFLECT_SPEEDSCALE_X					=	0.125f;		 				// レンジ game view横幅に合うように設定している
	/// <summary>
	/// Reflection speeds on X and Y, and a rotation of 720 degrees.
	/// </summary>
	public	static	float		ARCHER_REFLECT_SPEEDSCALE_Y					=	2f;
	public	static	float		ARCHER_REFLECT_SPEEDROTATION				=	720f;

	/// <summary>
	/// 反射トラップ：フェードアウト時間
	/// </summary>
	public	static	float		ARCHER_REFLECT_FADEOUT_TIME					=	1.0f;						// fadeTrap時間

	/// <summary>
	/// プレイヤーエナジー回復スケール値
	/// </summary>
	public	static	float		PLAYER_MP_RECOVERY_SCALE					=	0.015f;

	/// <summary>
	/// 忍者の仲間：エナジーブースト値
	/// </summary>
	public	static	float		PLAYER_INVITENINJA_MP_RECOVERY_BOOST		=	1.2f;		// 忍者の仲間の場合
	/// <summary>
	/// Each extra character raises exactly one of three rates to 1.2 and leaves the others at 1.0:
	/// the ninja raises MP recovery, the princess raises soft currency, and the woman archer raises
	/// skill recovery.
	/// </summary>
	public	static	float		PLAYER_INVITENINJA_SKILL_RECOVERY_BOOST		=	1.0f;		// 忍者の仲間の場合
	public	static	float		PLAYER_INVITENINJA_SOFTCURRENCY_BOOST		=	1.0f;		// 忍者の仲間の場合

	/// <summary>
	/// 姫：エナジーブースト値
	/// </summary>
	public	static	float		PLAYER_HIMEBC_MP_RECOVERY_BOOST				=	1.0f;		// 姫の場合
	public	static	float		PLAYER_HIMEBC_SKILL_RECOVERY_BOOST			=	1.0f;		// 姫の場合
	public	static	float		PLAYER_HIMEBC_SOFTCURRENCY_BOOST			=	1.2f;		// 姫の場合
	/// <summary>
	/// Price for the princess character.
	/// </summary>
	public	static	int			PLAYER_HIMEBC_PRICE							=	70;

	/// <summary>
	/// 女弓兵：エナジーブースト値
	/// </summary>
	public	static	float		PLAYER_WOMENARCHER_MP_RECOVERY_BOOST		=	1.0f;		// 女弓兵の場合
	public	static	float		PLAYER_WOMENARCHER_SKILL_RECOVERY_BOOST		=	1.2f;		// 女弓兵の場合
	public	static	float		PLAYER_WOMENARCHER_SOFTCURRENCY_BOOST		=	1.0f;		// 女弓兵の場合
	/// <summary>
	/// Price for the woman archer character.
	/// </summary>
	public	static	int			PLAYER_WOMENARCHER_PRICE					=	50;

	/// <summary>
	/// ゲーム関連
	/// </summary>
	public	static	int			GAME_CONTINUE_HARDCURRENCY_COST				=	App.SET0_GAME_CONTINUE_HARDCURRENCY_COST;		// コンティニューコスト(ハードカレンシー)

	/// <summary>
	/// Like GAME_CONTINUE_HARDCURRENCY_COST above, this starts from set 0 and is overwritten by
	/// UpdatePriceSet.
	/// </summary>
	public	static	int			GAME_ENERGYCHARGE_HARDCURRENCY_COST			=	App.SET0_GAME_ENERGYCHARGE_HARDCURRENCY_COST;	// エナジー vs ハードカレンシー変換基本値

	/// <summary>
	/// These reward fields start from set 0; UpdatePriceSet rewrites all six of them together with
	/// the two costs.
	/// </summary>
	public	static	int			HARDCURRENCY_INCREASE_ACHIEVEMENTNOTIFY_TWITTER		=	App.SET0_HARDCURRENCY_INCREASE_ACHIEVEMENTNOTIFY_TWITTER;	// Twitter Achievement Share Count
	public	static	int			HARDCURRENCY_INCREASE_ACHIEVEMENTNOTIFY_FACEBOOK	=	App.SET0_HARDCURRENCY_INCREASE_ACHIEVEMENTNOTIFY_FACEBOOK;	// Facebook Achievement Share Count
	public	static	int			HARDCURRENCY_INCREASE_REVIEWED						=	App.SET0_HARDCURRENCY_INCREASE_REVIEWED;		// Reviewed HardCurrency Count（マーケットレビュー）
	public	static	int			REVIEWD_LOWER_HARDCURRENCY							=	App.SET0_REVIEWD_LOWER_HARDCURRENCY;			// Reviewed HardCurrency 下限値（マーケットレビュー）
	public	static	int			UNLOCK_ACHIEVEMENT_HARDCURRENCY						=	App.SET0_UNLOCK_ACHIEVEMENT_HARDCURRENCY;		// アチーブメント開始基本値
	public	static	int			STAGECLEAR_HARDCURRENCY_BONUS						=	App.SET0_STAGECLEAR_HARDCURRENCY_BONUS;			// ハードカレンシーボーナス

	/// <summary>
	/// CampfireCoin
	/// </summary>
	public static int CAMPFIRE_HARDCURRENCY_BONUS = 1;

	/// <summary>
	/// 2012.02.22
	/// </summary>
	public	static	string[]		PLAYER_ANIMATION_ARCHER			=	{ null, "player",		 "player_ready_ssa",	 "player_attack_ssa",	 "player_wait_ssa" , "player_joy_ssa"};
	/// <summary>
	/// Index layout for these arrays: [1] resource ID, [2] ready, [3] attack, [4] wait, [5] joy;
	/// [0] is null for the archer and a short name for the others.
	/// </summary>
	public	static	string[]		PLAYER_ANIMATION_NINJA			=	{ "inviteninja", "player_inviteninja", "player2_ready_ssa", "player2_attack_ssa", "player2_ssa", "player2_joy_ssa"};
	public	static	string[]		PLAYER_ANIMATION_WOMENARCHER	=	{ "womenarcher", "player_womenarcher", "player3_ready_ssa", "player3_attack_ssa", "player3_wait_ssa", "player3_joy_ssa"};
	public	static	string[]		PLAYER_ANIMATION_HIMEBC			=	{ "himebc", "player_himebc", "player4_ready_ssa", "player4_attack_ssa", "player4_wait_ssa", "player4_joy_ssa"};

	/// <summary>
	/// Read from the archer array at type initialization (the arrays are declared above, so they
	/// already exist); changing an array element later does not update these strings.
	/// </summary>
	public	static	string			ARCHER_RESOURCEID				=	PLAYER_ANIMATION_ARCHER[1];
	public	static	string			ARCHER_BEGINANIMATION			=	PLAYER_ANIMATION_ARCHER[2];
	public	static	string			ARCHER_SHOOTANIMATION			=	PLAYER_ANIMATION_ARCHER[3];
	public	static	string			ARCHER_STANDANIMATION			=	PLAYER_ANIMATION_ARCHER[4];
	public	static	string			ARCHER_JOYANIMATION				=	PLAYER_ANIMATION_ARCHER[5];

	/// <summary>
	/// Collision bounds for the general's projectiles. The bullet width on the next line comes from
	/// AI_SENIORARCHER_FLAME_POS_RANGE_CASTLE (30).
	/// </summary>
	public	static	Vector3			ARCHER_ARROW_NEAR_COLLISIONBOUNDS	=	new Vector3( 80, 45, 3000);		// 武将の飛翔体判定：水平
	public	static	Vector3			ARCHER_BULLET_NEAR_COLLISIONBOUNDS	=	new Vector3( AI_SENIORARCHER_FLAME_POS_RANGE_CASTLE, 35, 3000);		// 武将：の弾判定：水平

	/// <summary>
	/// Castle Flameの位置定数
	/// </summary>
	public	static	Vector3			CASTLEFLAME_POS_OFFSET				=	new Vector3(-60f,0f, 0f);

#endregion


#region Market::Ad::Promotion

	/// <summary>
	/// Switch for promotion codes.
	/// </summary>
	public	static	bool	PROMOTIONCODE_ENABLE						=	false;						// プロモーションコード有効化
#endregion Market

	/// <summary>
	/// Master switch for the ad-offer feature, followed by per-screen full-screen ad switches.
	/// </summary>
	public	static	bool	TAPJOY_ENABLE								=	true;						// Tapjoy機能全体

	public	static	bool	TAPJOY_RESUME_FULLSCREENAD_ENABLE			=	true;						// Tapjoy起動時FullScreenAd有効化
	public	static	bool	TAPJOY_RESULT_FULLSCREENAD_ENABLE			=	true;						// Tapjoy結果時FullScreenAd有効化

	/// <summary>
	/// Chance, in percent, of showing the full-screen ad on the result screen.
	/// </summary>
	public	static	int		TAPJOY_RESULT_FULLSCREENAD_PERCENT			=	30;							// Tapjoy結果時FullScreenAd比

	/// <summary>
	/// Event names; each one is the URL scheme prefix followed by its number.
	/// </summary>
	public	static	string	TAPJOY_EVENTNAME_1							=	"lk0013_1";					// TapJoy HardCurrency 100 Bonus -> 参加報酬
	public	static	string	TAPJOY_EVENTNAME_2							=	"lk0013_2";					// TapJoy HardCurrency 50 Bonus -> 特典2
	public	static	string	TAPJOY_EVENTNAME_3							=	"lk0013_3";					// TapJoy HardCurrency 200 Bonus
	public	static	string	TAPJOY_EVENTNAME_4							=	"lk0013_4";					// TapJoy HardCurrency 150 Bonus -> ゲームレビュー投稿
	public	static	string	TAPJOY_EVENTNAME_5							=	"lk0013_5";					// TapJoy HardCurrency  200 Bonus -> Followブースト
	public	static	string	TAPJOY_EVENTNAME_6							=	"lk0013_6";					// TapJoy HardCurrency 150 Bonus -> ゲームブースト
	public	static	string	TAPJOY_EVENTNAME_7							=	"lk0013_7";					// TapJoy HardCurrency 50 Bonus
	public	static	string	TAPJOY_EVENTNAME_8							=	"lk0013_8";					// TapJoy HardCurrency 30 Bonus -> インストールブースト
	public	static	string	TAPJOY_EVENTNAME_9							=	"lk0013_9";					// TapJoy HardCurrency 40 Bonus
	public	static	string	TAPJOY_EVENTNAME_10							=	"lk0013_10";				// TapJoy HardCurrency

	/// <summary>
	/// Chance and hard currency reward for event 1.
	/// </summary>
	public	static	int		TAPJOY_EVENT_1_PERCENT						=	33;							// TapJoy HardCurrency 100 Bonus -> 参加報酬（出現確率）
	public	static	int		TAPJOY_EVENT_1_HARDCURRENCY					=	5;							// TapJoy HardCurrency 100 Bonus -> 参加報酬

	/// <summary>
	/// Chance and hard currency reward for event 5.
	/// </summary>
	public	static	int		TAPJOY_EVENT_5_PERCENT						=	20;							// TapJoy HardCurrency  200 Bonus -> Followブースト（出現確率）
	public	static	int		TAPJOY_EVENT_5_HARDCURRENCY					=	2;							// TapJoy HardCurrency  200 Bonus -> Followブースト

	/// <summary>
	/// Hard currency reward for event 8; it has no chance field.
	/// </summary>
	public	static	int		TAPJOY_EVENT_8_HARDCURRENCY					=	3;							// TapJoy HardCurrency

	/// <summary>
	/// Chance for event 7.
	/// </summary>
	public	static	int		TAPJOY_EVENT_7_PERCENT						=	30;							// TapJoy HardCurrency 50 Bonus -> 特典2（出現確率）

	/// <summary>
	/// Chance for event 9.
	/// </summary>
	public	static	int		TAPJOY_EVENT_9_PERCENT						=	50;						// TapJoy HardCurrency（出現確率）

	/// <summary>
	/// Tapjoyのオファー表示時間
	/// </summary>
	public	static	int		ADSTIR_MENU_VIEWWAIT						=	3;							// Tapjoyのオファー表示時間

	/// <summary>
	/// ADSTIR IOS BANNER
	/// </summary>
	public	static	int		ADSTIR_IOS_BANNER_WIDTH						=	320;
	/// <summary>
	/// Banner size for iOS, 320 × 50.
	/// </summary>
	public	static	int		ADSTIR_IOS_BANNER_HEIGHT					=	50;

	/// <summary>
	/// ADSTIR ANDROID BANNER
	/// </summary>
	public	static	int		ADSTIR_ANDROID_BANNER_WIDTH					=	720;
	/// <summary>
	/// Android banner sizes; the 1024, 1280 and 1920 pairs widen as the number in the name grows.
	/// </summary>
	public	static	int		ADSTIR_ANDROID_BANNER_HEIGHT				=	75;
	public	static	int		ADSTIR_ANDROID_BANNER1024_WIDTH				=	900;
	public	static	int		ADSTIR_ANDROID_BANNER1024_HEIGHT			=	120;
	public	static	int		ADSTIR_ANDROID_BANNER1280_WIDTH				=	1020;
	public	static	int		ADSTIR_ANDROID_BANNER1280_HEIGHT			=	150;
	public	static	int		ADSTIR_ANDROID_BANNER1920_WIDTH				=	1600;
	public	static	int		ADSTIR_ANDROID_BANNER1920_HEIGHT			=	200;
	
	/// <summary>
	/// Account identifiers for the ad-offer service.
	/// </summary>
	public	static	string	TAPJOY_APPID								=	"YOUR_TAPJOY_APP_ID";				// TapjoyのアプリケーションID
	public	static	string	TAPJOY_SECRETKEY							=	"YOUR_TAPJOY_SECRET_KEY";			// Tapjoyのシークレットキー
	public	static	string	TAPJOY_CURRENCYID							=	"YOUR_TAPJOY_CURRENCY_ID";			// Tapjoyアプリの通貨ID
	public	static	string	TAPJOY_NONREWARDOFFERS_CURRENCYID			=	"YOUR_TAPJOY_NONREWARD_CURRENCY_ID";	// TapjoyアプリC通貨ID（C通貨OFFER用）

	/// <summary>
	/// Switch for the coupon ad feature and its IDs.
	/// </summary>
	public	static	bool	WAKUWAKU_ENABLE								=	true;

	public	static	string	WAKUWAKU_COMPANYID							=	"YOUR_WAKUWAKU_COMPANY_ID";	// Wakuwaku Ads : Dev id
	public	static	string	WAKUWAKU_APPID								=	"YOUR_WAKUWAKU_APP_ID";		// Wakuwaku Ads : App id
	/// <summary>
	/// Chance, in percent, of showing a coupon on the result screen.
	/// </summary>
	public	static	int		WAKUWAKU_RESULT_COUPON_PERCENT				=	30;							// Wakuwaku Ads : Coupon(出現率)

	/// <summary>
	/// Application ID for the ad service.
	/// </summary>
	public	static	string	MICROSOFTADS_APPID							=	"YOUR_MICROSOFTADS_APP_ID";	// MicrosoftAdsのアプリケーションID

	/// <summary>
	/// Switch for the affiliate feature, with its ID and scheme name.
	/// </summary>
	public	static	bool	EELINE_ENABLE								=	false;
	public	static	string	EELINE_CSID									=	"YOUR_EELINE_CSID";
	public	static	string	EELINE_SCHEMENAME							=	"lk0013gpeeaf";

	/// <summary>
	/// CPA identifiers.
	/// </summary>
	public	static	string	EELINE_CPA1									=	"CPA1";
	public	static	string	EELINE_CPA2									=	"CPA2";
	public	static	string	EELINE_CPA3									=	"CPA3";


	/// <summary>
	/// Startup setup; call it once before any code reads the shared objects, the key byte arrays or
	/// the User-Agent. The order matters: locale first, then the shared objects and key bytes, then
	/// the market settings, and the User-Agent last. Its only return is 0, so the result carries no
	/// error information.
	/// </summary>
	public	static	int Initialize()
	{
		//------------------------------------------
		App.runType								=	-1;

		// Resets the shop offset; runType was set to -1 just above.
		App.shopIndexOffset						=	0;

		// Returns at once if lang639 is already set, so a second Initialize keeps the first
		// locale.
		App.GetCurrentLocale();

		// The int overload of Random.Range excludes its upper bound, so each value lies between
		// 14870 and 64999.
		App.JammingValue1			=	UnityEngine.Random.Range(14870,65000);
		// The int result is widened implicitly to long.
		App.JammingValue2			=	UnityEngine.Random.Range(14870,65000);

		// SetDefault is called right after construction, so appConfig never holds a blank
		// configuration.
		App.appConfig							=	new	AppConfig();
		App.appConfig.SetDefault();

		App.unlock					=	new	UnlockRecord();

		App.statistics				=	new	Statistics();

		App.loginPlayer				=	new	LoginPlayer();

		App.currentPlayer			=	new	Player();

		// Clears the billing ID before a new transaction object is created.
		App.currentBillingID		=	null;
		App.billingTransaction		=	new	BillingTransaction();

		// A null value here is the "no active session" state described on the field.
		App.gameSession				=	null;

		// UTF-8 encoding of each string gives one byte per ASCII character.
		App.ENCRYPTKEY_SAVEDATA_KEY_BYTE		=	System.Text.Encoding.UTF8.GetBytes(App.ENCRYPTKEY_SAVEDATA_KEY);
		App.ENCRYPTKEY_SAVEDATA_VEC_BYTE		=	System.Text.Encoding.UTF8.GetBytes(App.ENCRYPTKEY_SAVEDATA_VEC);
		App.ENCRYPTKEY_COMMSIGNATURE_BYTE		=	System.Text.Encoding.UTF8.GetBytes(App.ENCRYPTKEY_COMMSIGNATURE);

		App.ENCRYPTKEY_PERSONALIDDATA_KEY_BYTE	=	System.Text.Encoding.UTF8.GetBytes(App.ENCRYPTKEY_PERSONALIDDATA_KEY);
		App.ENCRYPTKEY_PERSONALIDDATA_VEC_BYTE	=	System.Text.Encoding.UTF8.GetBytes(App.ENCRYPTKEY_PERSONALIDDATA_VEC);

		App.ENCRYPTKEY_PATCHDATA_KEY_BYTE		=	System.Text.Encoding.UTF8.GetBytes(App.ENCRYPTKEY_PATCHDATA_KEY);
		App.ENCRYPTKEY_PATCHDATA_VEC_BYTE		=	System.Text.Encoding.UTF8.GetBytes(App.ENCRYPTKEY_PATCHDATA_VEC);

		// Fills mac_address; the INVALID_APP_MAC_ADDRESS constant holds the all-zero form of the
		// address.
		MACAddress	macAddress					=	new	MACAddress();
		App.mac_address							=	macAddress.GetMacAddress();

		// No request has succeeded yet at startup.
		App.is_commSuccess						=	false;

		// Hands the app's URL scheme to URLSchemeArgs.
		URLSchemeArgs.BaseURLScheme				=	App.APP_URLSCHEME;

		// URL Cache
		URLCache.AllClear();
		// After the clear, both disk and memory cache capacities are set to zero.
		URLCache.SetDiskCapacity(0);
		URLCache.SetMemoryCapacity(0);

		// Clears any earlier push notification ID.
		App.remoteNotificationID				=	null;


		//------------------------------------------

		//------------------------------------------
		App.publisherType						=	PublisherType.LINKKIT;

		// Both market fields are set to INVALID first, then marketType is set to GOOGLEPLAY.
		App.marketType	=	MarketType.INVALID;
		App.subMarketType	=	MarketType.INVALID;

		//------------------------------------------
		App.marketType							=	MarketType.GOOGLEPLAY;	// ビルド時実行するMarketType設定情報
		// subMarketType copies marketType, so both end as GOOGLEPLAY and IsPlayPhonePlatform
		// returns false.
		App.subMarketType						=	App.marketType;

		// Runs last so the User-Agent is built after the rest of the setup.
		App.RefreshUserAgent();

		//------------------------------------------
		return	0;
	}


	/// <summary>
	/// Reads the time zone, country and language once and normalizes the language code. An
	/// "-tw"/"-hk"/"-cn" suffix or the country picks the Chinese script, and any other code is cut
	/// at its first hyphen.
	/// </summary>
	public	static	void GetCurrentLocale()
	{
		// A non-empty lang639 means the locale was already read.
		if (!String.IsNullOrEmpty(lang639))
		{
			return;
		}
		// Offset of the local clock from UTC at the time of the call.
		timezone = DateTimeOffset.Now.Offset;
		// Upper-cased so the country checks below can compare against "TW", "HK" and "CN".
		country3166 = PlatformLocale.GetCurrentCountry().ToUpperInvariant();
		lang639 = PlatformLocale.GetCurrentLanguage();

		// Chinese codes are mapped to a script tag rather than trimmed.
		if (lang639.StartsWith("zh") == true)
		{
			// Contains is case-sensitive, so "zh-TW" misses "-tw"; it still matches through the
			// country "TW".
			if (lang639.Contains("-tw") || (country3166 == "TW"))
			{
				lang639 = ("zh-hant");
			}
			else if (lang639.Contains("-hk") || (country3166 == "HK"))
			{
				// Example: language "zh", country "HK" gives "zh-hant".
				lang639 = ("zh-hant");
			}
			else if (lang639.Contains("-cn") || (country3166 == "CN"))
			{
				// Example: "zh-cn" gives "zh-hans", the only case that yields "zh-hans".
				lang639 = ("zh-hans");
			}
			else
			{
				// Any other Chinese locale, such as country "SG", falls back to "zh-hant".
				lang639 = ("zh-hant");
			}
		}
		else
		{
			// Example: "en-US" has its hyphen at index 2 and becomes "en"; "fil-PH" becomes "fil".
			int sp = lang639.IndexOf("-");
			// Codes with no hyphen (index -1), or with a hyphen before index 2, are left
			// unchanged.
			if (sp >= 2)
			{	// lang-regionが標準
				lang639 = lang639.Substring(0, sp);
			}
		}
	}


	/// <summary>
	/// User-Agentの情報を更新する
	/// </summary>
	public	static	void RefreshUserAgent()
	{
		// The User-Agent has the form "LK0013TD/1.0 (os;model)". Example: OS "Android OS 9
		// (API-28)" and model "X" give "LK0013TD/1.0 (Android OS 9 API-28;X)".
		string	os;
		string	model;
		string	hardware;
		
		os	=	SystemInfo.operatingSystem;
		// A null OS string becomes empty, so Replace and Format never see null.
		if(os==null) os = string.Empty;
		
		if (os != String.Empty)
		{
			// Parentheses are removed so the OS text cannot close the bracketed section early; the
			// model text is not filtered.
			os	=	os.Replace("(",	String.Empty);
			os	=	os.Replace(")",	String.Empty);
		}
		model	=	SystemInfo.deviceModel;
		// A null model becomes empty.
		if (model==null) model = string.Empty;
		// hardware is set to null here, so the check below always produces the two-field form.
		hardware =	null;
		if (hardware == null)
		{
			App.HTTPClientUserAgent	=	String.Format("LK0013TD/1.0 ({0};{1})", os, model);
		}
		else
		{
			App.HTTPClientUserAgent	=	String.Format("LK0013TD/1.0 ({0};{1};{2})", os, model, hardware);
		}
	}


	/// <summary>
	/// Returns false on every call.
	/// </summary>
	public	static	bool IsLogin()
	{
		return	(false);
	}


	/// <summary>
	/// Returns each byte as two lower-case hex digits; for example {0x0A, 0xFF} gives "0aff", and
	/// an empty array gives an empty string. A null array throws on data.Length.
	/// </summary>
	public	static	string Bytes_To_String(byte[] data)
	{
		// 64 is only the starting capacity; the builder grows for inputs over 32 bytes.
		StringBuilder	sb	=	new StringBuilder(64);

		for (var i=0; i<data.Length; i++)
		{
			sb.AppendFormat("{0:x2}", data[i]);
		}
		return	sb.ToString();
	}


	/// <summary>
	/// Looks up a text template by ID and fills {0} user ID, {1} URL-escaped name, {2} language,
	/// {3} region and {4} secretid, then opens the result. Fields that are missing become empty
	/// strings.
	/// </summary>
	public	static	void OpenURLWithUserInfo(string url_textid, string secretid=null)
	{
		string	userid			=	string.Empty;
		string	nameinfo			=	string.Empty;
		string	secretinfo		=	string.Empty;
		string	languageinfo	=	string.Empty;
		string	regionlinfo		=	string.Empty;

		// Each login field is copied only when present, so a missing player or field leaves an
		// empty string.
		if (App.loginPlayer != null)
		{
			if (App.loginPlayer.player_id != null)
			{
				userid			=	App.loginPlayer.player_id;
			}

			if (App.loginPlayer.codeLanguage != null)
			{
				languageinfo	=	App.loginPlayer.codeLanguage;
			}

			if (App.loginPlayer.codeRegion != null)
			{
				regionlinfo		=	App.loginPlayer.codeRegion;
			}
		}

		// Only the name is URL-escaped; the other fields are inserted as they are.
		if ((App.currentPlayer != null) && (App.currentPlayer.name != null))
		{
			nameinfo			=	WWW.EscapeURL(App.currentPlayer.name);
		}

		// secretinfo starts as string.Empty, so this condition holds and secretid is copied even
		// when it is null; String.Format renders a null argument as empty text.
		if (secretinfo != null)
		{
			secretinfo		=	secretid;
		}

		// Without a template there is nothing to open, so the method returns quietly.
		string	url_format = Text.Get(url_textid);
		if (String.IsNullOrEmpty(url_format))
		{	// 空Text
			return;
		}

		// A template that refers to an index above {4} makes String.Format throw a
		// FormatException.
		string URL =	String.Format(url_format, userid, nameinfo, languageinfo, regionlinfo, secretinfo);
		Application.OpenURL(URL);
	}


	/// <summary>
	/// Builds "Android , &lt;os&gt; , &lt;model&gt; , /&lt;gpu&gt;/&lt;memory&gt;", for example
	/// "Android , Android OS 9 , X , /GPU/2048"; PlatformName caches the result.
	/// </summary>
	private	static	string updatePlatformString()
	{
		string				platformname	=	null;
		string				devicemodel		=	SystemInfo.deviceModel;
		// A null model becomes empty, and a null GPU name becomes "<unknown>".
		if(devicemodel==null) devicemodel	=	string.Empty;

		string				systemspec		=	string.Empty;
		string				graphicsname	=	SystemInfo.graphicsDeviceName;						// GPU information
		if(graphicsname==null) graphicsname	=	"<unknown>";
		// The spec part starts with "/", so the last field reads "/gpu/memory".
		systemspec	=	String.Format("/{0}/{1}", graphicsname, SystemInfo.systemMemorySize);	// System Spec

		
		// The platform label is the fixed string "Android".
		platformname	=	"Android";


		return	String.Format("{0} , {1} , {2} , {3}", platformname, SystemInfo.operatingSystem, devicemodel, systemspec);
	}


	/// <summary>
	/// PlayPhone対応のアプリケーションであるか調べる
	/// </summary>
	public	static	bool IsPlayPhonePlatform
	{
		// True only for the three PLAYPHONE market types; Initialize sets GOOGLEPLAY, so this
		// stays false unless marketType is changed later.
		get
		{
			if(
				(App.marketType == MarketType.PLAYPHONEVERIZON) ||
				(App.marketType == MarketType.PLAYPHONESPRINT) ||
				(App.marketType == MarketType.PLAYPHONEGOOGLEPLAY)
			)
				return true;
			return false;
		}
	}

	/// <summary>
	/// 売上金額セットを更新
	/// </summary>
	public	static	void UpdatePriceSet(int set)
	{
		// Copies one SETn group into the eight public price fields. Sets 0 and 3 both use SET0,
		// and any number outside 0–5 leaves the fields unchanged. Example: UpdatePriceSet(1) sets
		// GAME_CONTINUE_HARDCURRENCY_COST to 15.
		if (set == 0)
		{	// LINE
			GAME_CONTINUE_HARDCURRENCY_COST						=	App.SET0_GAME_CONTINUE_HARDCURRENCY_COST;
			GAME_ENERGYCHARGE_HARDCURRENCY_COST					=	App.SET0_GAME_ENERGYCHARGE_HARDCURRENCY_COST;

			HARDCURRENCY_INCREASE_ACHIEVEMENTNOTIFY_TWITTER		=	App.SET0_HARDCURRENCY_INCREASE_ACHIEVEMENTNOTIFY_TWITTER;
			HARDCURRENCY_INCREASE_ACHIEVEMENTNOTIFY_FACEBOOK	=	App.SET0_HARDCURRENCY_INCREASE_ACHIEVEMENTNOTIFY_FACEBOOK;
			HARDCURRENCY_INCREASE_REVIEWED						=	App.SET0_HARDCURRENCY_INCREASE_REVIEWED;
			REVIEWD_LOWER_HARDCURRENCY							=	App.SET0_REVIEWD_LOWER_HARDCURRENCY;
			UNLOCK_ACHIEVEMENT_HARDCURRENCY						=	App.SET0_UNLOCK_ACHIEVEMENT_HARDCURRENCY;
			STAGECLEAR_HARDCURRENCY_BONUS						=	App.SET0_STAGECLEAR_HARDCURRENCY_BONUS;
		}
		else if (set == 1)
		{	// EMobile/JCB
			// Same eight assignments as the set 0 branch, from the SET1 constants.
			GAME_CONTINUE_HARDCURRENCY_COST						=	App.SET1_GAME_CONTINUE_HARDCURRENCY_COST;
			GAME_ENERGYCHARGE_HARDCURRENCY_COST					=	App.SET1_GAME_ENERGYCHARGE_HARDCURRENCY_COST;

			HARDCURRENCY_INCREASE_ACHIEVEMENTNOTIFY_TWITTER		=	App.SET1_HARDCURRENCY_INCREASE_ACHIEVEMENTNOTIFY_TWITTER;
			HARDCURRENCY_INCREASE_ACHIEVEMENTNOTIFY_FACEBOOK	=	App.SET1_HARDCURRENCY_INCREASE_ACHIEVEMENTNOTIFY_FACEBOOK;
			HARDCURRENCY_INCREASE_REVIEWED						=	App.SET1_HARDCURRENCY_INCREASE_REVIEWED;
			REVIEWD_LOWER_HARDCURRENCY							=	App.SET1_REVIEWD_LOWER_HARDCURRENCY;
			UNLOCK_ACHIEVEMENT_HARDCURRENCY						=	App.SET1_UNLOCK_ACHIEVEMENT_HARDCURRENCY;
			STAGECLEAR_HARDCURRENCY_BONUS						=	App.SET1_STAGECLEAR_HARDCURRENCY_BONUS;
		}
		else if (set == 2)
		{	// PlayPhone
			// Same eight assignments, from the SET2 constants.
			GAME_CONTINUE_HARDCURRENCY_COST						=	App.SET2_GAME_CONTINUE_HARDCURRENCY_COST;
			GAME_ENERGYCHARGE_HARDCURRENCY_COST					=	App.SET2_GAME_ENERGYCHARGE_HARDCURRENCY_COST;

			HARDCURRENCY_INCREASE_ACHIEVEMENTNOTIFY_TWITTER		=	App.SET2_HARDCURRENCY_INCREASE_ACHIEVEMENTNOTIFY_TWITTER;
			HARDCURRENCY_INCREASE_ACHIEVEMENTNOTIFY_FACEBOOK	=	App.SET2_HARDCURRENCY_INCREASE_ACHIEVEMENTNOTIFY_FACEBOOK;
			HARDCURRENCY_INCREASE_REVIEWED						=	App.SET2_HARDCURRENCY_INCREASE_REVIEWED;
			REVIEWD_LOWER_HARDCURRENCY							=	App.SET2_REVIEWD_LOWER_HARDCURRENCY;
			UNLOCK_ACHIEVEMENT_HARDCURRENCY						=	App.SET2_UNLOCK_ACHIEVEMENT_HARDCURRENCY;
			STAGECLEAR_HARDCURRENCY_BONUS						=	App.SET2_STAGECLEAR_HARDCURRENCY_BONUS;
		}
		else if (set == 3)
		{
			// No SET3 group exists, so set 3 applies the SET0 values, with a continue cost of 30.
			GAME_CONTINUE_HARDCURRENCY_COST						=	App.SET0_GAME_CONTINUE_HARDCURRENCY_COST;
			GAME_ENERGYCHARGE_HARDCURRENCY_COST					=	App.SET0_GAME_ENERGYCHARGE_HARDCURRENCY_COST;

			HARDCURRENCY_INCREASE_ACHIEVEMENTNOTIFY_TWITTER		=	App.SET0_HARDCURRENCY_INCREASE_ACHIEVEMENTNOTIFY_TWITTER;
			HARDCURRENCY_INCREASE_ACHIEVEMENTNOTIFY_FACEBOOK	=	App.SET0_HARDCURRENCY_INCREASE_ACHIEVEMENTNOTIFY_FACEBOOK;
			HARDCURRENCY_INCREASE_REVIEWED						=	App.SET0_HARDCURRENCY_INCREASE_REVIEWED;
			REVIEWD_LOWER_HARDCURRENCY							=	App.SET0_REVIEWD_LOWER_HARDCURRENCY;
			UNLOCK_ACHIEVEMENT_HARDCURRENCY						=	App.SET0_UNLOCK_ACHIEVEMENT_HARDCURRENCY;
			STAGECLEAR_HARDCURRENCY_BONUS						=	App.SET0_STAGECLEAR_HARDCURRENCY_BONUS;
		}
		else if (set == 4)
		{
			// Same eight assignments, from the SET4 constants.
			GAME_CONTINUE_HARDCURRENCY_COST						=	App.SET4_GAME_CONTINUE_HARDCURRENCY_COST;
			GAME_ENERGYCHARGE_HARDCURRENCY_COST					=	App.SET4_GAME_ENERGYCHARGE_HARDCURRENCY_COST;

			HARDCURRENCY_INCREASE_ACHIEVEMENTNOTIFY_TWITTER		=	App.SET4_HARDCURRENCY_INCREASE_ACHIEVEMENTNOTIFY_TWITTER;
			HARDCURRENCY_INCREASE_ACHIEVEMENTNOTIFY_FACEBOOK	=	App.SET4_HARDCURRENCY_INCREASE_ACHIEVEMENTNOTIFY_FACEBOOK;
			HARDCURRENCY_INCREASE_REVIEWED						=	App.SET4_HARDCURRENCY_INCREASE_REVIEWED;
			REVIEWD_LOWER_HARDCURRENCY							=	App.SET4_REVIEWD_LOWER_HARDCURRENCY;
			UNLOCK_ACHIEVEMENT_HARDCURRENCY						=	App.SET4_UNLOCK_ACHIEVEMENT_HARDCURRENCY;
			STAGECLEAR_HARDCURRENCY_BONUS						=	App.SET4_STAGECLEAR_HARDCURRENCY_BONUS;
		}
		else if (set == 5)
		{	// GameStoreNavigation
			// Same eight assignments, from the SET5 constants.
			GAME_CONTINUE_HARDCURRENCY_COST						=	App.SET5_GAME_CONTINUE_HARDCURRENCY_COST;
			GAME_ENERGYCHARGE_HARDCURRENCY_COST					=	App.SET5_GAME_ENERGYCHARGE_HARDCURRENCY_COST;

			HARDCURRENCY_INCREASE_ACHIEVEMENTNOTIFY_TWITTER		=	App.SET5_HARDCURRENCY_INCREASE_ACHIEVEMENTNOTIFY_TWITTER;
			HARDCURRENCY_INCREASE_ACHIEVEMENTNOTIFY_FACEBOOK	=	App.SET5_HARDCURRENCY_INCREASE_ACHIEVEMENTNOTIFY_FACEBOOK;
			HARDCURRENCY_INCREASE_REVIEWED						=	App.SET5_HARDCURRENCY_INCREASE_REVIEWED;
			REVIEWD_LOWER_HARDCURRENCY							=	App.SET5_REVIEWD_LOWER_HARDCURRENCY;
			UNLOCK_ACHIEVEMENT_HARDCURRENCY						=	App.SET5_UNLOCK_ACHIEVEMENT_HARDCURRENCY;
			STAGECLEAR_HARDCURRENCY_BONUS						=	App.SET5_STAGECLEAR_HARDCURRENCY_BONUS;
		}
	}
}
