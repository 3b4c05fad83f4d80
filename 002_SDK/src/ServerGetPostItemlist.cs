/*
 * Fetches the player's post list with the parameterless "getpostitemlist" command and keeps the
 * raw reply in receive. GetPostData then turns the tbl_post_data array into PostDataMessage
 * objects. It splits them between a valid and an invalid list and sorts the valid list newest
 * first.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class ServerGetPostItemlist : BaseProtocol
{
    public ServerGetPostItemlist()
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

    public void StartComm()
    {
        this.Halt();
        base.StartCoroutine(server_progress());
    }

    private IEnumerator server_progress()
    {
        MiniJsonHashtable ht = new MiniJsonHashtable();
        sc.StartWWW("getpostitemlist", ht);
        while (!sc.isDone)
        {
            yield return null;
        }
        ret = sc.ret;

        if (sc.error != null)
        {
            set_commerror(this.name + "通信エラー" + sc.error);
            yield break;
        }
        else
        {
            receive = sc.receive;	// 受信データ受け渡し
            sc.Release();
        }
        isDone = true;
    }

    /// <summary>
    /// Appends to the caller's lists without clearing them. Returns 1 when no reply has been kept;
    /// otherwise returns 0, even if the table is empty.
    /// </summary>
    public int GetPostData(List<PostDataMessage> listPost, List<PostDataMessage> listInvalid)
    {
        if (receive == null)
        {
            return 1;
        }
        // 正常なポストメッセージ一覧を取得する
        MiniJsonArrayList postTable = (MiniJsonArrayList)receive["tbl_post_data"];
        if (postTable != null && postTable.Count > 0)
        {
			// 結果数がPOST_LIST_NUMより大きいなら「次へ」を表示する(取得のみ)、無ければ非表示
			// POST_LIST_NUMより大きい場合は取得するデータ数をPOST_LIST_NUMに限定する
			int serverReceivePostListNum = postTable.Count;
			// At most LIMIT_POST_NUM + 1 entries are parsed; the extra one tells whether a next
			// page exists. Example: with LIMIT_POST_NUM 20 and 30 entries received, 21 are parsed.
			if (postTable.Count > App.LIMIT_POST_NUM + 1) {
				serverReceivePostListNum = App.LIMIT_POST_NUM + 1;
			}
			
            for (int i = 0; i < serverReceivePostListNum; i++)
            {
                MiniJsonHashtable messageServer = (MiniJsonHashtable)postTable[i];
                PostDataMessage msg = new PostDataMessage();
                // Entries missing post_item_id or from_pid go to listInvalid, which is not sorted.
                // A date string in the wrong format throws out of this method.
                int parsed = msg.ParseMessage(messageServer);
                if (parsed == 0) {
                    listPost.Add(msg);
                }
                else {
                    listInvalid.Add(msg);
                }
            }

            // 日付順にソートする
            listPost.Sort();
        }
        return 0;
    }

}
