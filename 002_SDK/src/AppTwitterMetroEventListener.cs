/*
 * Offers the same Login, Logout, PostTweet, isDone and error surface as a Twitter listener, but
 * makes no network calls. Initialize sets only a static flag and Logout clears it. Login and
 * PostTweet set isDone to false, and only post_completionHandler sets it back to true.
 */
using UnityEngine; 

public class AppTwitterMetroEventListener : MonoBehaviour { 
	public static bool IsInitialize { get; private set; } 
	public bool isDone { get; private set; } 
	public string error { get; private set; } 
	
	public string UserName { get; private set; }		// ユーザー名
	public string UserID { get; private set; }			// UserーID
	
	void Awake () { 
		UserName = string.Empty; 
		UserID = string.Empty; 
		DontDestroyOnLoad(this.gameObject); 
	} 
	
	// 初期化処理
	public static void Initialize(string Twitter_ConsumerKey, string Twitter_ConsumerSecret) { 
		if (!IsInitialize) { 
			IsInitialize = true; 
		} 
	} 
	
	// ログイン処理
	public void Login() { 
		//状態をリセット
		isDone = false; 
		error = null; 
	} 
	
	// ログアウト処理
	public void Logout() { 
		isDone = true; 
		error = null; 
		IsInitialize = false; 
	} 
	
	// ツイート処理
	public void PostTweet(string message) { 
  		isDone=false; 
		error=null; 
	} 
	
	// [コールバック]投稿完了
	// 失敗した場合
	//   errorに値が入っている
	private void post_completionHandler(object obj, string in_error) { 
		if (in_error != null) { 
			isDone = true; 
			error = in_error; 
		} 
		else { 
			isDone = true; 
			error = null; 
		} 
	} 
	public bool IsLoggedIn() { 
		// Always false, so callers that check it first go on to call Login.
		return false;
	} 
} 
