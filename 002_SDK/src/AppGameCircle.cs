// Amazon GameCircle kit. There is no game service here: the player is never signed in,
// so nothing is sent and no dashboard opens.
using UnityEngine;

public class AppGameCircle : MonoBehaviour
{
	public enum DashboardType
	{
		ROOT = 0,
		LEADERBOARD,
		ACHIEVEMENT,
	};

	public bool   isInitialized 	{ get; private set; }
	public bool   isLogin		{ get; private set; }
	public bool   isDone		{ get; private set; }
	public string userID		{ get; private set; }

	void Awake()
	{
		isInitialized = false;
		isLogin = false;
		userID = string.Empty;
		isDone = false;

		DontDestroyOnLoad(gameObject);
	}

	/**
	 * ログイン: サインインできないので未ログインのまま終わる
	 */
	public void Login()
	{
		isInitialized = true;
		isDone = true;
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
}
