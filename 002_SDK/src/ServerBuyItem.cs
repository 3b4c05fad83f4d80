/*
 * Sends a "buyitem" request with the item ID and the count as a decimal string, then yields each
 * frame until sc.isDone and copies sc.ret. On sc.error it reports through set_commerror and ends
 * without setting isDone. Otherwise it keeps sc.receive before calling sc.Release, then sets
 * isDone.
 */
using System.Collections;
using System.Collections.Generic;

public class ServerBuyItem : BaseProtocol
{
    public ServerBuyItem()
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

    public void StartComm(string buyItemID, int buyItemNum)
    {
        this.Halt();
        base.StartCoroutine(server_progress(buyItemID, buyItemNum));
    }

    private IEnumerator server_progress(string buyItemID, int buyItemNum)
    {
        MiniJsonHashtable ht = new MiniJsonHashtable();
        ht.Add("item_id", buyItemID); // アイテムID
        ht.Add("add_num", buyItemNum.ToString()); // 追加数
        sc.StartWWW("buyitem", ht);
        while (!sc.isDone)
        {
            yield return null;
        }
        ret = sc.ret;

        if (sc.error != null)
        {
            set_commerror("購入通信エラー:" + sc.error);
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
