// Facebook plug-in wrapper. There is no Facebook service here: login and posting end at once in
// Error, so the player is never logged in and OnDidLoginCompleteEvent never fires.
using UnityEngine;
using System;

public class AppFacebook : MonoBehaviour {
	public enum Result {
		Success,
		Cancel,
		Error,
	}

	// ログイン完了通知
	public static event Action<AppFacebook> OnDidLoginCompleteEvent = null;
	public bool isDone{ get; private set; }
	public Result result{ get; private set; }
	public string resultMessage{ get; private set; }

	void Awake () {
		DontDestroyOnLoad(this.gameObject);
	}

	public bool IsLogin() {
		return false;
	}

	// ログイン処理
	public void Login() {
		isDone = true;
		result = Result.Error;
		resultMessage = "not supported";
	}

	// ログアウト処理
	public void Logout() {
		isDone = true;
		result = Result.Success;
		resultMessage = null;
	}

	// 投稿処理
	public void PublishMessage(string message, string link, string linkName, string picture, string caption) {
		isDone = true;
		result = Result.Error;
		resultMessage = "not supported";
	}

	// シーンに存在するこのオブジェクトを検索する
	public static AppFacebook GetObjectInScene() {
		GameObject[] objs = GameObject.FindGameObjectsWithTag("nativeplugin");
		if (objs == null) { return null; }

		for (int i = 0; i < objs.Length; ++i) {
			AppFacebook obj = objs[i].GetComponent<AppFacebook>();
			if (obj != null) { return obj; }
		}
		return null;
	}
}
