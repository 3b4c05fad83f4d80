/*
 * Routes social-platform features (login, user ID, dashboards, leaderboard scores and achievement
 * unlocks) to one of four per-store kit components, picked by testing App.marketType for App
 * Store, Google Play and Amazon in that order, then App.IsPlayPhonePlatform. Awake fetches all
 * four kits from the same GameObject, so they must be attached there before any other member is
 * used. Login is asynchronous: it clears isDone and a coroutine sets it once the chosen kit
 * reports done, so callers poll isDone. The other calls dispatch at once, and a market that
 * matches no branch gets empty, false or no-op results.
 */
using UnityEngine;
using System.Collections;

public class SocialPlatformSDKBridge : MonoBehaviour
{
	//プラットフォームごとのインスタンス
	private AppGameCenter		gamecenterkit ;
	private AppGameServices		gameserviceskit ;
	private AppGameCircle		gamecirclekit ;
	private AppPlayPhone		playphonekit;

	//アクセッサ
	public bool			isDone			{get;private set;}
	/// <summary>
	/// Set to null in Awake; nothing else in this class assigns it.
	/// </summary>
	public string		error			{get;private set;}
	/// <summary>
	/// These are evaluated on every read by asking the active kit, so they are not cached.
	/// </summary>
	public bool			isLogin			{get{return _isLogin();}}
	public bool			isDashboardView	{get{return _isDashboardView();}}
	public bool			isNativeIcon	{get{return _isnativeIcon();}}
	public string		userID			{get{return _getUserID();}}

	//----------------------------------------------
	//----------------------------------------------
	void Awake()
	{
		//プラットフォームごとのSDK読み込み
		gamecenterkit 	= GetComponent<AppGameCenter>();
		gameserviceskit = GetComponent<AppGameServices>();
		gamecirclekit 	= GetComponent<AppGameCircle>();
		playphonekit	= GetComponent<AppPlayPhone>();

		//初期化
		error			= null ;
		isDone			= false ;
	}

	//----------------------------------------------
	//----------------------------------------------
	string _getUserID()
	{
		// Store markets are tested before PlayPhone, so when marketType is GOOGLEPLAY the Google
		// kit answers even if IsPlayPhonePlatform is also true.
		if(App.marketType == MarketType.APPSTORE)
		{
			return gamecenterkit.userID;
		}
		else if(App.marketType == MarketType.GOOGLEPLAY)
		{
			return gameserviceskit.userID;
		}
		else if(App.marketType == MarketType.AMAZONAPPSTORE)
		{
			return gamecirclekit.userID;
		}
		else if(App.IsPlayPhonePlatform)
		{
			return playphonekit.userID;
		}
		else
		{
			// No matching platform gives an empty ID rather than null.
			return string.Empty;
		}
	}

	//----------------------------------------------
	//----------------------------------------------
	public void Login()
	{
		// Cleared before dispatch so a caller polling isDone waits for this login and not an
		// earlier one.
		isDone = false ;

		if(App.marketType == MarketType.APPSTORE)
		{
			StartCoroutine(gamecenter_login_proceed());
		}
		else if(App.marketType == MarketType.GOOGLEPLAY)
		{
			StartCoroutine(gpgameservices_login_proceed());
		}
		else if(App.marketType == MarketType.AMAZONAPPSTORE)
		{
			StartCoroutine(gamecircle_login_proceed());
		}
		else if(App.IsPlayPhonePlatform)
		{
			// PlayPhone marks the login as done immediately, before the login dashboard is shown,
			// so isDone here does not mean the user has logged in.
			isDone = true ;
			playphonekit.ShowDashboard(AppPlayPhone.DashboardType.LOGIN);
		}
	}

	//----------------------------------------------
	//----------------------------------------------
	bool _isLogin()
	{
		if(App.marketType == MarketType.APPSTORE)
		{
			return gamecenterkit.isLogin;
		}
		else if(App.marketType == MarketType.GOOGLEPLAY)
		{
			return gameserviceskit.isLogin;
		}
		else if(App.marketType == MarketType.AMAZONAPPSTORE)
		{
			return gamecirclekit.isLogin;
		}
		else if(App.IsPlayPhonePlatform)
		{
			return playphonekit.isLogin;
		}
		else
		{
			return false;
		}
	}

	//----------------------------------------------
	//ネイティブ用アイコンがあるかどうか
	//----------------------------------------------
	bool _isnativeIcon()
	{
		// Only PlayPhone reports a native icon.
		if(App.IsPlayPhonePlatform)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	//----------------------------------------------
	//----------------------------------------------
	public bool ShowNativeIcon()
	{
		// The return value tells whether the icon call was made; false means the platform has no
		// native icon.
		if(App.IsPlayPhonePlatform)
		{
			playphonekit.ShowIcon();
			return true;
		}
		else
		{
			return false;
		}
	}

	//----------------------------------------------
	//----------------------------------------------
	public bool HideNativeIcon()
	{
		if(App.IsPlayPhonePlatform)
		{
			playphonekit.HideIcon();
			return true;
		}
		else
		{
			return false;
		}
	}

	//----------------------------------------------
	//----------------------------------------------
	public void Dashboard()
	{
		if(App.marketType == MarketType.APPSTORE)
		{
			gamecenterkit.ShowDashboard(AppGameCenter.DashboardType.ROOT);
		}
		else if(App.marketType == MarketType.GOOGLEPLAY)
		{
			gameserviceskit.ShowDashboard(AppGameServices.DashboardType.ROOT);
		}
		else if(App.marketType == MarketType.AMAZONAPPSTORE)
		{
			gamecirclekit.ShowDashboard(AppGameCircle.DashboardType.ROOT);
		}
		else if(App.IsPlayPhonePlatform)
		{
			playphonekit.ShowDashboard(AppPlayPhone.DashboardType.ROOT);
		}
	}
	
	//----------------------------------------------
	//----------------------------------------------
	public void DashboardLeaderboards()
	{
		if(App.marketType == MarketType.APPSTORE)
		{
			gamecenterkit.ShowDashboard(AppGameCenter.DashboardType.LEADERBOARD);
		}
		else if(App.marketType == MarketType.GOOGLEPLAY)
		{
			gameserviceskit.ShowDashboard(AppGameServices.DashboardType.LEADERBOARD);
		}
		else if(App.marketType == MarketType.AMAZONAPPSTORE)
		{
			gamecirclekit.ShowDashboard(AppGameCircle.DashboardType.LEADERBOARD);
		}
		else if(App.IsPlayPhonePlatform)
		{
			// PlayPhone opens its MYPLAY dashboard both here and for achievements.
			playphonekit.ShowDashboard(AppPlayPhone.DashboardType.MYPLAY);
		}
	}
	//----------------------------------------------
	//----------------------------------------------
	public void DashboardAchievement()
	{
		if(App.marketType == MarketType.APPSTORE)
		{
			gamecenterkit.ShowDashboard(AppGameCenter.DashboardType.ACHIEVEMENT);
		}
		else if(App.marketType == MarketType.GOOGLEPLAY)
		{
			gameserviceskit.ShowDashboard(AppGameServices.DashboardType.ACHIEVEMENT);
		}
		else if(App.marketType == MarketType.AMAZONAPPSTORE)
		{
			gamecirclekit.ShowDashboard(AppGameCircle.DashboardType.ACHIEVEMENT);
		}
		else if(App.IsPlayPhonePlatform)
		{
			playphonekit.ShowDashboard(AppPlayPhone.DashboardType.MYPLAY);
		}
	}

	//----------------------------------------------
	//----------------------------------------------
	bool _isDashboardView()
	{
		// Only Google Play reports a dashboard state, read from the kit's isDone flag, the same
		// flag the Google login coroutine waits on; every other market gives false.
		if(App.marketType == MarketType.GOOGLEPLAY)
		{
			return gameserviceskit.isDone;
		}
		else
		{
			return false;
		}
	}

	//----------------------------------------------
	//リーダーボードにスコアを送る
	//----------------------------------------------
	public bool SendLeaderboardScore(string id,long score )
	{
		// Returns false only when the active kit is not initialized or not logged in. For example,
		// on the App Store with Game Center initialized but logged out it returns false and sends
		// nothing.
		if(App.marketType == MarketType.APPSTORE)
		{
			if(!gamecenterkit.isInitialized)	return false ;
			if(!gamecenterkit.isLogin)			return false ;
			gamecenterkit.SendLeaderboardScore( id, score ) ;
		}
		else if(App.marketType == MarketType.GOOGLEPLAY)
		{
			if(!gameserviceskit.isInitialized)	return false ;
			if(!gameserviceskit.isLogin)		return false ;
			gameserviceskit.SendLeaderboardScore( id, score ) ;
		}
		else if(App.marketType == MarketType.AMAZONAPPSTORE)
		{
			if(!gamecirclekit.isInitialized)	return false ;
			if(!gamecirclekit.isLogin)			return false ;
			gamecirclekit.SendLeaderboardScore( id, score ) ;
		}
		else if(App.IsPlayPhonePlatform)
		{
			if(!playphonekit.isInitialized)		return false ;
			if(!playphonekit.isLogin)			return false ;
			playphonekit.SendLeaderboardScore( id, score ) ;
		}
		// Also reached when no platform matches, so true means the score was not refused, not that
		// it was sent.
		return true ;
	}

	//----------------------------------------------
	//アチーブメントの達成を送信する
	//----------------------------------------------
	public bool SendAchievementUnlock(MasterTrophy mt )
	{
		if(App.marketType == MarketType.APPSTORE)
		{
			if(!gamecenterkit.isInitialized)	return false ;
			if(!gamecenterkit.isLogin)			return false ;
			// Each kit gets its own ID field from the MasterTrophy record, so a trophy needs an ID
			// for every platform it is sent on.
			gamecenterkit.SendAchievementUnlock( mt.gamecenter_id ) ;
		}
		else if(App.marketType == MarketType.GOOGLEPLAY)
		{
			if(!gameserviceskit.isInitialized)	return false ;
			if(!gameserviceskit.isLogin)		return false ;
			gameserviceskit.SendAchievementUnlock( mt.gpgameservices_id ) ;
		}
		else if(App.marketType == MarketType.AMAZONAPPSTORE)
		{
			if(!gamecirclekit.isInitialized)	return false ;
			if(!gamecirclekit.isLogin)			return false ;
			gamecirclekit.SendAchievementUnlock( mt.gamecircle_id ) ;
		}
		else if(App.IsPlayPhonePlatform)
		{
			if(!playphonekit.isInitialized)		return false ;
			if(!playphonekit.isLogin)			return false ;
			playphonekit.SendAchievementUnlock( mt.playphone_id ) ;
		}
		// As with scores, true is also returned when no platform branch ran.
		return true ;
	}

	//----------------------------------------------
	//ゲームセンター
	//----------------------------------------------
	IEnumerator gamecenter_login_proceed()
	{
		gamecenterkit.Login() ;
		// Polls once per frame; if the kit never sets isDone the coroutine keeps running and the
		// bridge's isDone stays false.
		while(!gamecenterkit.isDone)
		{
			yield return null ;
		}
		isDone = true ;
	}

	//----------------------------------------------
	//gpgameservices
	//----------------------------------------------
	IEnumerator gpgameservices_login_proceed()
	{
		gameserviceskit.Login() ;
		while(!gameserviceskit.isDone)
		{
			yield return null ;
		}
		isDone = true ;
	}

	//----------------------------------------------
	//gamecircle
	//----------------------------------------------
	IEnumerator gamecircle_login_proceed()
	{
		gamecirclekit.Login() ;
		while(!gamecirclekit.isDone)
		{
			yield return null ;
		}
		isDone = true ;
	}

	//----------------------------------------------
	//シーン中のオブジェクト取得
	//----------------------------------------------
	public static SocialPlatformSDKBridge GetObjectInScene()
	{
		// Returns null when no object carries the tag, and also when the tagged object lacks this
		// component.
		GameObject go = GameObject.FindGameObjectWithTag( "socialplatform" ) ;
		if(go == null)		return null ;
		return go.GetComponent<SocialPlatformSDKBridge>() ;
	}
}
