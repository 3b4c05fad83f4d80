// PlayPhone social kit. There is no PlayPhone service here: the player is never signed in, so
// nothing is sent, and no dashboard or icon is shown.
using UnityEngine;

public class AppPlayPhone : MonoBehaviour
{
	public enum DashboardType
	{
		ROOT = 0,
		LOGIN,
		MYPLAY,
		GAMES,
	};

	public bool   isInitialized 	{ get; private set; }
	public bool   isLogin		{ get; private set; }
	public string userID		{ get; private set; }

	void Awake()
	{
		isInitialized = false;
		isLogin = false;
		userID = string.Empty;

		DontDestroyOnLoad(gameObject);
	}

	// Callers send only when logged in, which never happens here.
	public void SendLeaderboardScore(string leaderboardId, long score)
	{
	}

	public void SendAchievementUnlock(string achievementId)
	{
	}

	public void ShowDashboard(DashboardType type)
	{
	}

	public void ShowIcon()
	{
	}

	public void HideIcon()
	{
	}

	/**
	 * シーン中のオブジェクト取得 (SocialPlatformSDKBridge と同じオブジェクトにある)
	 */
	public static AppPlayPhone GetObjectInScene()
	{
		GameObject go = GameObject.FindGameObjectWithTag( "socialplatform" ) ;
		if(go == null)		return null ;
		return go.GetComponent<AppPlayPhone>() ;
	}
}
