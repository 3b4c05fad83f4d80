using UnityEngine; 
using System.Collections; 
using System; 
#if UNITY_EDITOR_WIN ||  UNITY_STANDALONE_WIN
#else
using System.Collections.Generic;	
#endif

// ツイートプラグイン
// 使い方
// シーンにAppTwitter.prefabを配置し、初期化してください。
// そして、投稿したいタイミングでPostTweetメソッドを呼び出してください。
// ログイン完了通知
// 	ログインが完了したら、OnDidLoginCompleteEventを実行します。

public class AppTwitter : MonoBehaviour { 
	public enum Result { 
		Success, 
		Cancel, 
		Error, 
	} 
	private AppTwitterEventListener twit = null; 
	
	public static event Action<AppTwitterEventListener> OnDidLoginCompleteEvent = null; 
	public bool isDone{ get; private set; } 
	public Result result{ get; private set; } 
	public string resultMessage{ get; private set; } 
	public static bool IsInitialize { get { return AppTwitterEventListener.IsInitialize; } } 

	void Awake () { 
		DontDestroyOnLoad(this.gameObject); 
		OnDidLoginCompleteEvent = null; 
		twit = gameObject.GetComponent<AppTwitterEventListener>(); 
	} 

	// 初期化処理
	public static void Initialize(string consumerkey, string consumersecret) { 
		AppTwitterEventListener.Initialize(consumerkey, consumersecret); 
	} 
	
	// ログイン処理
	// コルーチンを使って、ログイン処理の完了をまつ
	public void Login() { 
		if (!IsInitialize) { 
			isDone = true; 
			result = Result.Error; 
			resultMessage = "not initalize"; 
			return; 
		} 
		isDone = false; 
		result = Result.Cancel; 
		resultMessage = null; 
		StartCoroutine(login_process()); 
	}
	IEnumerator login_process() { 
		twit.Logout(); 
		yield return null; 	// 一度ログアウトして、プラグインを初期化しなおすことで、途中でキャンセルされても
							// 毎回ゲームを終了してしまうのを防ぐ。
		Initialize("YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET"); 
		while (!IsInitialize) { 
			yield return null; 
		} 
		twit.Login(); 
		while (!twit.isDone) { 
			yield return null; 
		} 
		if (twit.error != null) { 
			isDone = true; 
			resultMessage = twit.error;
			if (twit.error.Contains("cancel")) {
				result = Result.Cancel; 
			}
			else {
				result = Result.Error; 
			}
			yield break; 
		} 
		isDone = true; 
		result = Result.Success; 
		if (OnDidLoginCompleteEvent != null) { 
			OnDidLoginCompleteEvent( twit ); 
		} 
	} 
	
	// ログアウト処理
	public void Logout() { 
		twit.Logout(); 
		isDone = true; 
		result = Result.Success; 
		resultMessage = null; 
	} 
	
	// ツイート処理
	// ログアウトしている場合は認証がスタートします
	public void PostTweet(string message) { 
		if (!IsInitialize) { 
			isDone = true; 
			result = Result.Error; 
			resultMessage = "not initalize"; 
			return; 
		} 
		isDone = false; 
		result = Result.Cancel; 
		resultMessage = null; 
		StartCoroutine(tweet_process(message)); 
	} 
	IEnumerator tweet_process(string message) { 
		if (!twit.IsLoggedIn()) { 
			twit.Login(); 
			while (!twit.isDone) { 
				yield return null; 
			} 
			if (twit.error != null) { 
				isDone = true; 
				resultMessage = twit.error;
				if (twit.error.Contains("cancel")) {
					result = Result.Cancel; 
				}
				else {
					result = Result.Error; 
				}
				yield break; 
			} 
		} 
		twit.PostTweet( message ); 
		while( !twit.isDone ) { 
			yield return null; 
		} 
		if (twit.error != null) { 
			isDone = true; 
			resultMessage = twit.error;
			if (twit.error.Contains("cancel")) {
				result = Result.Cancel; 
			}
			else {
				result = Result.Error; 
			}
			yield break; 
		} 
		isDone = true; 
		result = Result.Success; 
	} 


	// シーンに存在するこのオブジェクトを検索する
	public static AppTwitter GetObjectInScene() {
		GameObject[] objs = GameObject.FindGameObjectsWithTag("nativeplugin");
		if (objs == null) { return null; }
		
		for (int i = 0; i < objs.Length; ++i) {
			AppTwitter obj = objs[i].GetComponent<AppTwitter>();
			if (obj != null) { return obj; }
		}
		return null;
	}
} 
