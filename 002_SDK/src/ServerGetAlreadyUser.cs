/*
 * Asks the server whether an account already exists for an ID key and value, sending the value in
 * the form EncryptionEncode produces. After polling sc.isDone it copies sc.ret and sc.receive,
 * then reads the "already" flag into AlreadyUser. Only after that does it call sc.Release and set
 * isDone.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ServerGetAlreadyUser : BaseProtocol
{
    // out
    public bool AlreadyUser { get; private set; }
    public List<string> PlayerIDs { get; private set; }

    public ServerGetAlreadyUser()
        : base()
    {
    }

    protected override void onAwake()
    {
    }

    /// <summary>
    /// Clears both outputs along with stopping coroutines, so values from an earlier request are
    /// not read as new ones.
    /// </summary>
    protected override void onHalt()
    {
        base.StopAllCoroutines();
        this.PlayerIDs = null;
        this.AlreadyUser = false;
    }

    public void StartComm(string baseidkey, string baseidvalue)
    {
        this.Halt();
        base.StartCoroutine(server_progress(baseidkey, baseidvalue));
    }

    private IEnumerator server_progress(string baseidkey, string baseidvalue)
    {
        /// 送信データ生成
        string sdbase64 = this.EncryptionEncode(baseidvalue);
        // A null result from EncryptionEncode fails the request before anything is sent.
        if (sdbase64 == null)
        {
            set_commerror("送信データの暗号化失敗");
            yield break;
        }

        MiniJsonHashtable ht = new MiniJsonHashtable();
		ht.Add("baseidkey", baseidkey); // String
		ht.Add("baseidvalue", sdbase64); // base64
        sc.StartWWW("getalreadyuser", ht);
        while (!sc.isDone)
        {
            yield return null;
        }
		// 通信動作状態確認
        ret = sc.ret;
		if(sc.error != null){
			set_commerror(this.name + " 通信エラー" + sc.error);
			yield break;
		}
        else
        {
            // 結果はAPI通信層にパースを任せて自分で処理する場合はA.receiveで受け取る
			receive = sc.receive;
        }
		
		if(receive.ContainsKey("already") == true)
		{
			// Any value that converts to a nonzero integer means an account exists. A missing key
			// leaves AlreadyUser as it was.
			this.AlreadyUser = (InvariantParse.ToInt32((string)receive["already"]) == 0 ? false : true);
		}

        this.PlayerIDs = new List<string>();

        sc.Release();
        isDone = true;
    }
}
