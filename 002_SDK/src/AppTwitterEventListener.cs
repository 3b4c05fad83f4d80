/*
 * Offers a Twitter login and posting interface that does not run here: Login, Logout and PostTweet
 * end at once with isDone true and an error set. IsLoggedIn always returns false. The private
 * handlers set UserName, error and isDone the way a finished request would.
 */
using UnityEngine;

public class AppTwitterEventListener : MonoBehaviour
{
	public static bool IsInitialize { get; private set; }
	
	public bool isDone { get; private set; }
	public string error { get; private set; }
	public string UserName { get; private set; }
	
	void Awake()
	{
		UserName = string.Empty;
		DontDestroyOnLoad(gameObject);
	}

	public static void Initialize(string Twitter_ConsumerKey, string Twitter_ConsumerSecret)
	{
		//何かダミー
		if(IsInitialize == false)
		{
			// A static flag shared by all instances; the key arguments are not stored.
			IsInitialize = true;
		}
	}
	
	
	public void Login()
	{
		isDone = false;
		error = null;

		//twitterのruntime利用は非サポート

		isDone = true;
		error = "not support runtime";

	}
	
	
	public void Logout()
	{
		isDone = true;
		error = null;
		
		//twitterのruntime利用は非サポート
		isDone = true;
		error = "not support runtime";


	}
	
	
	void loginSucceeded( string username )
	{
		// A null name is stored as an empty string, so UserName stays non-null.
		if(username == null)
		{
			username = string.Empty;
		}

		UserName = username;
		error = null;
		isDone = true;
	}
	
	
	void loginFailed( string in_error  )
	{
		error = in_error;
		isDone = true;
	}
	
	
	public void PostTweet(string message)
	{
		isDone = false;
		error = null;
		
		//twitterのruntime利用は非サポート
		isDone = true;
		error = "not support runtime";

	}
	
	
	public bool IsLoggedIn()
	{
		return false;
	}
	
	
	void requestDidFailEvent( string in_error )
	{
		isDone = true;
		error = in_error;
	}

	
	void requestDidFinishEvent( object result )
	{
		isDone = true;
		error = null;
	}
	
	
	void tweetSheetCompletedEvent( bool didSucceed )
	{
		// isDone is set in both cases; only the error differs.
		isDone = true;

		if(didSucceed == true)
		{
			error = null;
		}
		else
		{
			error = "error tweetSheetCompletedEvent";
		}
	}
}
