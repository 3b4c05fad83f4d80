/*
 * Requests a migration code with the "getmigrationid" command, sending App.subMarketType as a
 * decimal integer string. After polling sc.isDone it copies sc.ret. Without an error it takes
 * sc.receive, reads migration_code if the key is present, then calls sc.Release and sets isDone.
 */
using System.Collections;
using System.Collections.Generic;

public class ServerGetMigrationID : BaseProtocol
{
    // out
    public string migration_code { get; private set; }

    public ServerGetMigrationID()
        : base()
    {
    }

    protected override void onAwake()
    {
    }

    protected override void onHalt()
    {
        base.StopAllCoroutines();
        this.migration_code = null;
    }

    public void StartComm()
    {
        this.Halt();
        base.StartCoroutine(server_progress());
    }

    private IEnumerator server_progress()
    {
        /// 送信データ生成
        MiniJsonHashtable ht = new MiniJsonHashtable();
		ht.Add("marketType", ((int)App.subMarketType).ToString()); // サブマーケットID
        sc.StartWWW("getmigrationid", ht);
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
		
		// A reply without migration_code still completes with isDone set, and this method leaves
		// migration_code unassigned.
		if(receive.ContainsKey("migration_code") == true)
		{
			this.migration_code = (string)receive["migration_code"];
		}
				
        sc.Release();
        isDone = true;
    }
}
