/*
 * Fetches one URL into memory with WWW, retrying on error or stall. StartWWW clears earlier state
 * and starts the coroutine; callers poll isDone, then read receive_file on success or error on
 * failure. The timeout counts only time without progress, and after each failed attempt the
 * coroutine waits one second times the attempt number before trying again.
 */
using System.Collections;
using UnityEngine;

public class FileDownload : MonoBehaviour {
	public bool isDone { get; private set; }
	public string error { get; private set; }
	public byte[] receive_file { get; private set; }

	/// <summary>
	/// Total attempts, not extra retries: 3 gives three tries, and zero or less gives a single try.
	/// </summary>
	public int autoRetryCount = 3;
	/// <summary>
	/// Seconds without progress before an attempt is abandoned; zero or less waits indefinitely.
	/// </summary>
	public float timeoutSeconds = 30;

	void Awake() {
		error = null;
		isDone = false;
		receive_file = null;
	}
	void OnDestroy(){
		Release();
	}
	/// <summary>
	/// Stops any running download and resets the results. StartWWW also calls it, so a new request
	/// never mixes with an old one.
	/// </summary>
	public void Release() {
		StopAllCoroutines();
		receive_file = null;
		isDone = false;
		error = null;
	}
	private void set_httperror(string msg) {
		isDone = true;
		error = msg;
		Debug.LogError("FileDownload:"+error);
	}

	public void StartWWW(string url) {
		Release();
		StartCoroutine(www_progress(url));
	}

	private IEnumerator www_progress(string url) {
		isDone = false;

		int retry_count = 0;
		while (true) {
			float commtime = 0;
			float lastprogress = 0;
			using (WWW wwwdl = new WWW(url)) {
				while (wwwdl.isDone == false) {
					yield return null;
					commtime += Time.deltaTime;
					if (lastprogress < wwwdl.progress) {
						// ステップ中もダウンロードされてれば通信タイムアウトリセット
						lastprogress = wwwdl.progress;
						commtime = 0;
					}

					if (timeoutSeconds > 0) {
						if (commtime >= timeoutSeconds) {
							break;
						}
					}
				}

				// A failure is a stall timeout, an unfinished request or a WWW error. With
				// autoRetryCount 3, the first two failures wait 1 s and then 2 s, and the third
				// reports the error.
				if ((timeoutSeconds > 0 && (commtime >= timeoutSeconds)) || (wwwdl.isDone == false || wwwdl.error != null)) {
					retry_count++;
					if (autoRetryCount <= 0 || retry_count >= autoRetryCount) {
						// A stall leaves no WWW error, so a generic message is reported instead.
						if (wwwdl.error == null) {
							set_httperror("PatchDownload retry over");
						}
						else {
							set_httperror(wwwdl.error);
						}
						wwwdl.Dispose();
						yield break;
					}
					wwwdl.Dispose();
					yield return new WaitForSeconds(1f * retry_count);
					continue;
				}

				receive_file = wwwdl.bytes;

				isDone = true;
			}
			yield break;
		}
	}
}
