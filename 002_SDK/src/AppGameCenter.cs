/*
 * Wraps Unity's Social API for sign-in, leaderboard scores, achievements and the built-in
 * dashboards, and reports results through polled properties. Each request clears isDone and error;
 * its callback sets error on failure and sets isDone when it finishes. Callers therefore wait for
 * isDone before reading error. Login must finish first, since every other call returns without
 * effect until isInitialized is set.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class AppGameCenter : MonoBehaviour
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
	public string error			{ get; private set; }

	void Awake()
	{
		isInitialized = false;
		isLogin = false;
		userID = string.Empty;
		error = null;
		isDone = false;

		// Keeps the object, and so its pending callbacks, alive across scene loads.
		DontDestroyOnLoad(gameObject);
	}

	public void Login()
	{
		isDone = false;
		error = null;

		Social.localUser.Authenticate(processAuthentication);
	}

	/**
	 * 認証ログインの結果通知
	 */
	void processAuthentication (bool success) 
	{
		if (success) 
		{
			userID = Social.localUser.id;
			
			if (userID == null)
			{
				// Replaced with an empty string so that userID is never null after a successful
				// login.
				userID = string.Empty;
			}

			isLogin = true;
			error = null;
		} 
		else 
		{
			error = "login fail";
			isLogin = false;
		}

		// Set on failure as well, so later calls still run when the user is not logged in.
		isInitialized = true;
		isDone = true;
	}

	/**
	 * スコア値を送る
	 */
	public void SendLeaderboardScore(string leaderboardId, long score)
	{
		if(!isInitialized)
		{
			return;
		}

		isDone = false;
		error = null;

		// Only one request's state is tracked; a new request started before this callback resets
		// the shared isDone and error.
		Social.ReportScore(score, leaderboardId, (bool result)=>
		{
			if(result == true)
			{
				error = null;
			}
			else
			{
				error = "fail send leaderboard score";
			}
			
			isDone = true;
		});
	}

	/**
	 * 実績解除を送る
	 */
	public void SendAchievementUnlock(string achievementId)
	{
		if(!isInitialized)
		{
			return;
		}

		isDone = false;
		error = null;

		Social.ReportProgress(achievementId, 100.0, (bool result)=>
		{
			// isDone is set here, so callers can wait on this request's completion.
			if(result == true)
			{
				error = null;
			}
			else
			{
				error = "fail send leaderboard score";
			}

			isDone = true;
		});
	}

	/**
	 * 一覧画面を表示する
	 */
	public void ShowDashboard(DashboardType type)
	{
		if(!isInitialized)
		{
			return;
		}

		switch(type)
		{
			// ROOT opens the leaderboard UI, the same as LEADERBOARD.
			case DashboardType.ROOT:
				Social.ShowLeaderboardUI();
			break;

			case DashboardType.LEADERBOARD:
				Social.ShowLeaderboardUI();
			break;

			case DashboardType.ACHIEVEMENT:
				Social.ShowAchievementsUI();
			break;
		}
	}
}
