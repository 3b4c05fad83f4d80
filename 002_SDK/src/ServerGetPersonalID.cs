/*
 * Looks up the sequence_id of another player by sending that player's ID as tgtpid with
 * "getpersonalid". It polls sc.isDone and copies sc.ret. On success it takes sc.receive, reads
 * sequence_id when present, calls sc.Release and sets isDone. On sc.error it reports through
 * set_commerror instead.
 */
using System.Collections;
using System.Collections.Generic;

public class ServerGetPersonalID : BaseProtocol
{
    // in
    // target player_id string :

    // out
    public string sequence_id { get; private set; }

    public ServerGetPersonalID()
        : base()
    {
    }

    protected override void onAwake()
    {
    }

    protected override void onHalt()
    {
        base.StopAllCoroutines();
        this.sequence_id = null;
    }

    public void StartComm(string tgt_player_id)
    {
        this.Halt();
        base.StartCoroutine(server_progress(tgt_player_id));
    }

    private IEnumerator server_progress(string tgt_player_id)
    {
        /// 送信データ生成
        MiniJsonHashtable ht = new MiniJsonHashtable();
		ht.Add("tgtpid", tgt_player_id);
        sc.StartWWW("getpersonalid", ht);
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
		
		// A missing sequence_id is not an error: the request completes and this method leaves
		// sequence_id unassigned.
		if(receive.ContainsKey("sequence_id") == true)
		{
			this.sequence_id = (string)receive["sequence_id"];
		}
				
        sc.Release();
        isDone = true;
    }
}
