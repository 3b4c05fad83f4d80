/*
 * Sends one JSON command to the game server as a Unity coroutine and exposes the outcome through
 * isDone, error, ret and receive. StartWWW clears the previous state, lets delegate_commprepare
 * cancel or extend the parameters, and starts www_progress. On the first request of the process,
 * www_progress runs a nested "version" request, because the flag is static. It then adds player
 * and app tags, signs the body with a SHA-1 token, and posts it with a timeout and retries. Next
 * it checks the reply's token, parses the reply inline or on a worker thread, and finally checks
 * the echoed func, maintenance mode and a negative ret. Callers poll isDone and then read error,
 * which is null only on success.
 */
using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Collections.Generic;
using System.Threading;

public class ServerComm : UnityEngine.MonoBehaviour
{
	public const int ErrorCode_HTTP = -1000;		// for Network Error
	public const int ErrorCode_Generic = -2000;	// for Result Client side Error

	#region public properties

	/// <summary>
	/// Measured per attempt in accumulated Time.deltaTime; zero or less disables the timeout.
	/// </summary>
	public float timeoutSeconds = 30f;
	/// <summary>
	/// Total attempts, not extra ones. With 3, the failures wait 1 s and then 2 s, and the third
	/// failure ends with ErrorCode_HTTP. With 0 or a negative value, one attempt is made.
	/// </summary>
	public int autoRetryCount = 3;
	public bool MultithreadParse = false;		// 受信パース用のマルチスレッドを使用する
	 
	public static String DateTimeFormat = "yyyy-MM-dd HH:mm:ss";
	
	/// <summary>
	/// Becomes true on failure as well as on success, so check error once isDone is true.
	/// </summary>
	public bool isDone { get; private set; }				// isDone はエラー無し通信完了を示す.コマンド送信後、isDoneがfalseの間はコマンドを送信しない.
	public string error { get; private set; }				// エラー
	public int ret { get; private set; }					// サーバーから返却された値（通信の正常完了を示すものではない）
	public bool isMaintenance { get; private set; }			// サーバーがメンテナンスモード

	public bool isVersionNoneMatch { get; private set; }	//プロトコルバージョンが間違った時に立てるフラグ。立てたら二度と通信できなくさせるために使う。

	/// <summary>
	/// Static, so every instance shares it. Only the first request in the process performs the
	/// version request, or the first after ResetProtocolVersionCheck or after a failed check.
	/// </summary>
	private static bool isProtocolVersionCheck;				//まだ一度もプロトコルバージョンがチェックされていない場合はfalse。チェック済みならtrue。
	
	public MiniJsonHashtable receive { get; private set; } // 使用前はnullチェック必要
	#endregion

	// アプリグローバルの通信恒数
	private CryptographySHA1 sha;
	private Dictionary<String, String> wwwHeader;
	/// <summary>
	/// Name of the command in flight. The reply's func must equal it, and it is cleared when a
	/// request ends.
	/// </summary>
	private string process_func;

	// セッションID生成用の乱数
	private static readonly RandomNumberGenerator secureRandom = RandomNumberGenerator.Create();
	
	#region CommPrepare delegater
	// デリゲーター dataには参照で送信パラメータが入っている
	public CommPrepare delegate_commprepare = null;
	/// <summary>
	/// Called with the same table that will be sent, before func is added, so it can add
	/// parameters. A nonzero return cancels the request: that value becomes ret, isDone becomes
	/// true and error is set.
	/// </summary>
	public delegate int CommPrepare(string func, MiniJsonHashtable data); // return 以外で0以外でキャンセル
	#endregion
	
	#region Comonent requre
	void Awake()
	{
		error = null;
		isDone = false;
		isMaintenance = false;
		receive = null;
		sha = new CryptographySHA1();
		wwwHeader = new Dictionary<String, String>();
		wwwHeader["Content-Type"] = "application/json";
		wwwHeader["User-Agent"] = App.HTTPClientUserAgent;
	}
	void OnDestroy() {
		Release();
	}
	#endregion
	
	/// <summary>
	/// StartWWW calls this first, so starting a command stops any request still running on this
	/// component. ret is not reset here.
	/// </summary>
	public void Release()
	{
		base.StopAllCoroutines();
		receive = null;
		isDone = false;
		isMaintenance = false;
		error = null;
		process_func = null;
	}

	/// <summary>
	/// Leaves isDone alone. The coroutine waiting on the thread sets it after the thread ends.
	/// </summary>
	private void set_commerror_fromthread(string msg) // Thread上で呼ぶこと
	{
		ret = ErrorCode_Generic;
		error = msg;
		process_func = null;
	}
	private void set_commerror(string msg)
	{
		isDone = true;
		ret = ErrorCode_Generic;
		error = msg;
		process_func = null;
	}
	private void set_httperror(string msg)
	{
		isDone = true;
		ret = ErrorCode_HTTP;
		error = msg;
		process_func = null;
	}
	/// <summary>
	/// Leaves ret untouched, so a server-supplied ret assigned before the call stays visible.
	/// </summary>
	private void set_gameservererror(string msg)
	{
		isDone = true;
		error = msg;
		process_func = null;
	}
	
	/// <summary>
	/// Also clears App.is_versionNoneMatch, which otherwise makes every later www_progress fail at
	/// once.
	/// </summary>
	public static void ResetProtocolVersionCheck()
	{
		isProtocolVersionCheck = false;
		App.is_versionNoneMatch = false;//プロトコルバージョンチェックをリセットしたら、アップデートフラグもリセット
	}

	// min以上max未満の乱数を暗号論的乱数生成器から得る
	private static int SecureRange(int min, int max)
	{
		// Draws four random bytes and reduces them modulo the width, so max must exceed min or the
		// modulo divides by zero. Example: min 421 and max 2000000000 give 421 plus the value
		// modulo 1999999579.
		byte[] buf = new byte[4];
		lock (secureRandom) {
			secureRandom.GetBytes(buf);
		}
		uint value = BitConverter.ToUInt32(buf, 0);
		return min + (int)(value % (uint)(max - min));
	}
	
	#region public comm method
	public void StartWWW(string funcname, MiniJsonHashtable send_data)
	{
		StartWWW(funcname, send_data, null, null, false);
	}
	
	public void StartWWW(string funcname, MiniJsonHashtable send_data, string ow_player_id, string baseurl, bool ignoreDelegate)
	{
		Release();
		
		// A null funcname returns after Release without starting a request, so isDone stays false.
		if(funcname == null) {
			return;
		}
		else if(send_data == null) {
			send_data = new MiniJsonHashtable();
		}
		
		// コマンド送信デリゲートキャンセル
		if (delegate_commprepare != null && ignoreDelegate == false)
		{
			// This local shadows the ret property, which is why this.ret is used below.
			int ret = delegate_commprepare(funcname, send_data);
			if (ret != 0)
			{
				isDone = true;
				this.ret = ret;
				error = "canceled delegate_commprepare";
				return;
			}
		}

		process_func = funcname;
		
		// パラメータ処理
		send_data.Add("func", funcname); // funcname
		
		
		// The caller's table itself now holds func, and www_progress adds pid, session_id and the
		// app tags to it as well.
		base.StartCoroutine(www_progress(send_data, ow_player_id, baseurl));
	}
    #endregion
	
    #region communication function
    private IEnumerator www_progress(MiniJsonHashtable send_data, string ow_player_id, string baseurl)
    {
        /// 送信データ生成	
        isDone = false;

        // Once any instance has seen a version mismatch, this global flag stops every request
        // before anything is sent.
        if (App.is_versionNoneMatch)
        {
            set_commerror("プロトコルバージョンが一致しない:20131126a"); // 更新が必要
            yield break;
        }

        //一度もプロトコルバージョンチェックされていないのならチェックする。
        if (isProtocolVersionCheck == false)
        {
            // Set before the nested request, so the nested www_progress skips this block instead
            // of recursing.
            isProtocolVersionCheck = true;

            //バックアップ
            string backup_funcname = this.process_func;

            //バージョンチェックのパラメータ作成
            MiniJsonHashtable vsd = new MiniJsonHashtable();
            vsd.Add("func", "version"); 
            // The nested request checks the reply's func against process_func and clears it on
            // finishing, hence the backup restored below.
            this.process_func = "version";

            //バージョンチェック通信
            yield return this.StartCoroutine(this.www_progress(vsd, string.Empty, null));
            // The nested request has finished here. Passing string.Empty as the player override
            // sends an empty pid, and a null baseurl uses App.URL_SERVER_BASE.
            if (this.error != null)
            {
                set_commerror("Versionチェック通信エラー:" + this.error);
                isProtocolVersionCheck = false; //「通信エラーなのでチェック未完了」扱いにしておく
                yield break;
            }

            //バージョンチェック結果
            try
            {
                if (this.receive.ContainsKey("version") == false)
                {
                    set_commerror("パラメータ取得エラー");
                    isProtocolVersionCheck = false;
                    yield break;
                }
                string protocolVersion = (string)this.receive["version"];
                // A false result marks the mismatch on this instance and globally.
                // isProtocolVersionCheck stays true, so only ResetProtocolVersionCheck allows
                // another check.
                if (Version.ProtocolVersionCheck(protocolVersion) == false)
                {
                    set_commerror("プロトコルバージョンが一致しない:20131126a/" + protocolVersion); // 更新が必要
                    this.isVersionNoneMatch = true;
                    App.is_versionNoneMatch = this.isVersionNoneMatch;
                    yield break;
                }
            }
            catch (Exception e) //例外が出た場合はチェック未完了扱い
            {
                set_commerror("version通信エラー:" + e.ToString());
                isProtocolVersionCheck = false;
                yield break;
            }

            //復元
            this.receive = null;
            this.isDone = false;
            this.isMaintenance = false;
            this.error = null;
            this.process_func = backup_funcname;

            //長さとチェックになかったらバージョンチェックは正常終了したことにしておく
            isProtocolVersionCheck = true;
            this.isVersionNoneMatch = false;
            App.is_versionNoneMatch = this.isVersionNoneMatch; // 全通信停止指示クリア
        }

        // 送信パラメータ確定
        LoginPlayer lp = App.loginPlayer; // null参照防止
        // An explicit ow_player_id wins, then the logged-in player's ID, then an empty pid. With
        // no logged-in player and no override, no pid key is sent.
        if(lp != null) {
            if(ow_player_id != null) {
                send_data.Add("pid", ow_player_id);
            }
            else if(lp.player_id != null) {
                send_data.Add("pid", lp.player_id);
            }
            else {
                send_data.Add("pid", String.Empty);
            }
        }
        else if(ow_player_id != null) {
            send_data.Add("pid", ow_player_id);
        }
        // タグ追加
        send_data.Add("session_id", String.Format("{0}{1:D10}", SecureRange(0,2000000000), SecureRange(421,2000000000)));
        send_data.Add("protocolversion", "20131126a");
        send_data.Add("publisherType", ((int)App.publisherType).ToString());
        send_data.Add("sysMarketType", ((int)App.marketType).ToString());
        send_data.Add("appMarketType", ((int)App.subMarketType).ToString());
        send_data.Add("appLanguage", App.lang639);
        send_data.Add("appRegion", App.country3166);
        send_data.Add("appRunType", App.runType.ToString()); // アプリケーションの実行種別(通常、デバック、QA　)
        // JSON化
        string sd = LKMiniJsonExtensions.toJson(send_data);
        if (sd == null) {
            set_commerror("送信Jsonデータの生成失敗");
            yield break;
        }
        // 安全化
        string sig = sd + "SIGNATURE_SALT";
        // The token is a SHA-1 hash of the JSON plus a fixed suffix, turned into text by
        // App.Bytes_To_String. The server receives the JSON, then "=&token=", then that text.
        byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(sig));
        string send_hash = App.Bytes_To_String(hash);
        sd = String.Format("{0}=&token={1}",sd, send_hash);
        byte[] sdata = Encoding.UTF8.GetBytes(sd);
		
		/// 通信 auto retry
        int retry_count = 0;
        string receive_text;
        while (true)
        {
            // Reset on every attempt, so the timeout applies to each attempt separately.
            float commtime = 0f;
            if(baseurl == null) {
                baseurl = App.URL_SERVER_BASE;
            }
            using (UnityEngine.WWW wwwdl = new UnityEngine.WWW(baseurl, sdata, wwwHeader))
            {
                while (!wwwdl.isDone)
                {
                    yield return null;
                    // Time.deltaTime follows Time.timeScale, so the timeout counts scaled game
                    // time.
                    commtime += UnityEngine.Time.deltaTime;

                    if (timeoutSeconds > 0f && commtime >= timeoutSeconds)
                    {
                        break;
                    }
                }
                // timeoutか通信エラーの場合
                if ((timeoutSeconds > 0f && commtime >= timeoutSeconds) || !wwwdl.isDone || wwwdl.error != null)
                {
                    // Reached on a timeout, because the break above leaves wwwdl unfinished, and
                    // also on transport errors.
                    retry_count++;
                    if (autoRetryCount >= 0 && retry_count < autoRetryCount)
                    {
                        wwwdl.Dispose();
                        // Linear back-off: the wait grows by one second per failed attempt.
                        yield return new UnityEngine.WaitForSeconds(retry_count * 1.0f);
                        continue;
                    }
                    set_httperror("ServerComm retry timeout");
                    // App.is_commSuccess is set false only here, after the last transport failure.
                    // It is set true once a reply passes the signature check.
                    App.is_commSuccess = false;
                    yield break;
                }
                // 受信データ処理
                receive_text = wwwdl.text;
                int receive_text_length = 0;
                if (receive_text != null)
                    receive_text_length = receive_text.Length;

                // Replies shorter than 48 characters are rejected before any search for the token.
                if (receive_text_length < 48)
                {
                    set_commerror("受信シグネチャが存在しない:");
                    yield break;
                }
                // 通信チェック
                int sig_index = receive_text.LastIndexOf("=&token=", receive_text_length - 1, receive_text_length);
                // LastIndexOf takes the last "=&token=", so a marker inside the JSON body does not
                // cut the body short.
                if (sig_index >= 0 && string.Compare(receive_text, sig_index, "=&token=", 0, 8) == 0)
                {
                    int index = receive_text.IndexOf('{');
                    // This reduces to sig_index - index: the body runs from the first '{' up to
                    // the marker. Example: '{' at 2 and the marker at 20 give an 18-character
                    // body.
                    int length = receive_text_length - index - (receive_text_length - sig_index);
                    if (index < 0 || length < 0)
                    {
                        set_commerror("受信シグネチャ検索失敗:");
                        yield break;
                    }
                    string r_s = receive_text.Substring(index, length);
                    // The body is hashed with the same suffix as outgoing data and compared with
                    // the 40 characters after the marker.
                    byte[] r_h = sha.ComputeHash(Encoding.UTF8.GetBytes(r_s + "SIGNATURE_SALT"));
                    string r_hash = App.Bytes_To_String(r_h);
                    if (string.Compare(receive_text, sig_index + 8, r_hash, 0, 40) != 0)
                    {
                        set_commerror("受信シグネチャが一致しない:" + r_hash);

                        yield break;
                    }
                    // From here on, receive_text holds only the verified JSON.
                    receive_text = r_s;
                }
                else
                {
                    set_commerror("受信シグネチャ形式が異常:");
                    yield break;
                }
            } // using
            break;
        }
        App.is_commSuccess = true;

        // 従来方式 パース
        if(MultithreadParse == false) {
            try {
                MiniJsonHashtable ht = LKMiniJsonExtensions.lkhashtableFromJson(receive_text);
                if (ht == null) {
                    // The error text carries the sent token and the raw reply.
                    set_commerror("受信Jsonデータの異常:" + send_hash + "|" + receive_text);
                    yield break;
                }

                receive = ht;
                // isDone is set before the func and ret checks below. Nothing yields between here
                // and the end, so code polling isDone from other coroutines sees the final error
                // and ret.
                isDone = true;
            }
            catch(Exception e) {
                set_commerror("受信Jsonデータの解析失敗:" + e.ToString());
                yield break;
            }
        }
        else {
            // マルチスレッドを使用してJSONパースしで重い解析を並列実行
            receive = null;
            error = null;
            // receive and error are cleared before the thread starts. The thread then writes
            // receive, or writes error and ret through set_commerror_fromthread.
            Thread parseth = new Thread(this.thread_jsonparse);
            parseth.Start(receive_text);
            while(parseth.IsAlive) {
                yield return null; // パース終わるまで回るループ
            }
            // A null receive without an error still counts as a failure, so error gets a
            // placeholder text.
            if( (receive == null) || (error != null) ) {
                if(error == null) {
                    error = "none error";
                }
                isDone = true;
                yield break;
            }
            isDone = true;
        }

        /// エラーチェック

        // メンテナンスモードチェック
        // func不一致チェック
        if (receive.ContainsKey("func") == false)
        {
            set_gameservererror("funcパラメータなし");
            yield break;
        }

        string func = null; // 受信 func 判定用 パースに失敗したら通信エラー

        try
        {
            // A reply must echo the func it was sent for. "maintenance" is the one accepted
            // substitute; it sets both maintenance flags and fails the request.
            func = (string)receive["func"];
            if (func == "maintenance")
            {
                isMaintenance = true;
                App.is_maintenanceMode = true;
                set_gameservererror("メンテナンスモード動作");
                yield break;
            }
            else if (func != process_func) // 変化した場合は通信エラーであるとみなす
            {
                set_gameservererror("funcパラメータ変化:" + process_func + " -> " + func);
                yield break;
            }
        }
        catch (Exception e)
        {
            set_gameservererror("func変換失敗:" + e.ToString());
            yield break;
        }

        // Any reply that passes the func check clears maintenance mode, both here and globally.
        isMaintenance = false;
        App.is_maintenanceMode = false;

        // retキーがあったら、負なら実行結果エラー
        if (receive.ContainsKey("ret"))
        {
            // Without a ret key, ret is not assigned and keeps its earlier value. Otherwise the
            // value is cast through double; if that cast throws, ret becomes -3000 and the
            // exception text starts the message.
            String msg = String.Empty;
			int retval;
			try {
            	retval = (int)(double)receive["ret"];
			}
			catch(Exception e) {
				msg = e.ToString();
				retval = -3000;
			}
			ret = retval;
            // A negative value fails the request, using retmsg as the error when it is present,
            // and ret keeps the server value. Example: ret -5 with retmsg "x" leaves ret -5 and
            // error "x".
            if (retval < 0)
            {
                msg = msg + " missing retmsg:";
                try
                {
                    if (receive.ContainsKey("retmsg"))
                    {
                        msg = (string)receive["retmsg"];
                    }
                }
                catch (Exception e)
                {
                    msg = msg + e.ToString();
                }
                set_gameservererror(msg);

                yield break;
            }
        }
		// Cleared here only on full success; failure paths clear it through the set_ methods.
		process_func = null;
    }

    /*
     * JSONパースのスレッド
     * */
    private void thread_jsonparse(object jsonstring)
    {
        // Runs on the worker thread started by www_progress. It sets receive on success and never
        // touches isDone.
        string json = jsonstring as String;
        if (json == null) {
            set_commerror_fromthread("受信Jsonデータの異常 TP:");
            return;
        }
        try {
            MiniJsonHashtable ht = LKMiniJsonExtensions.lkhashtableFromJson(json);
            if (ht == null) {
                set_commerror_fromthread("受信Jsonデータの異常 TP:" + json);
                return;
            }
            receive = ht;
        }
        catch(Exception e) {
            set_commerror_fromthread("受信Jsonデータの解析失敗 TP:" + e.ToString());
        }
    }
    #endregion 
}
