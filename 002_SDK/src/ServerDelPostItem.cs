/*
 * Asks the server to delete one post by sending its post_item_id with the "delpostitem" command,
 * polling sc.isDone each frame. The result code is copied from sc.ret. On sc.error the failure
 * goes through set_commerror; otherwise sc.receive is kept, sc.Release is called and isDone is
 * set.
 */
using System.Collections;
using System.Collections.Generic;

public class ServerDelPostItem : BaseProtocol
{
    public ServerDelPostItem()
        : base()
    {
    }

    protected override void onAwake()
    {
    }
    protected override void onHalt()
    {
        base.StopAllCoroutines();
    }

    public void StartComm(string post_item_id)
    {
        this.Halt();
        base.StartCoroutine(server_progress(post_item_id));
    }

    private IEnumerator server_progress(string post_item_id)
    {
        MiniJsonHashtable ht = new MiniJsonHashtable();
        ht.Add("post_item_id", post_item_id); // ポスト管理ID
        sc.StartWWW("delpostitem", ht);
        while (!sc.isDone)
        {
            yield return null;
        }
        ret = sc.ret;

        if (sc.error != null)
        {
            set_commerror("delpostitem通信エラー" + sc.error);
            yield break;
        }
        else
        {
            receive = sc.receive;	// 受信データ受け渡し
            sc.Release();
        }
        isDone = true;
    }

}
