/*
 * Sends the given macaddr with "getinviteid" and reads invite_id and secret_id from the reply.
 * After polling sc.isDone it copies sc.ret. On sc.error, or when either key is missing, it reports
 * through set_commerror and stops. sc.Release and isDone follow only when both values were read.
 */
using System.Collections;
using System.Collections.Generic;

public class ServerGetInviteID : BaseProtocol
{
    public ServerGetInviteID()
        : base()
    {
    }

    public string invite_id { get; private set; }

    public string secret_id { get; private set; }

    protected override void onAwake()
    {
    }

    protected override void onHalt()
    {
        base.StopAllCoroutines();
        this.invite_id = null;
        this.secret_id = null;
    }

    public void StartComm(string macaddr)
    {
        this.Halt();
        base.StartCoroutine(this.server_progress(macaddr));
    }

    private IEnumerator server_progress(string macaddr)
    {
        MiniJsonHashtable ht = new MiniJsonHashtable();
        ht.Add("macaddr", macaddr);
        sc.StartWWW("getinviteid", ht);
        while (!sc.isDone)
        {
            yield return null;
        }
        ret = sc.ret;

        if (sc.error != null)
        {
            set_commerror("getinviteid通信エラー" + sc.error);
            yield break;
        }
        else
        {
            receive = sc.receive;	// 受信データ受け渡し
        }

        if (receive.ContainsKey("invite_id"))
        {
            invite_id = (string)receive["invite_id"];
        }
        else
        {
            set_commerror("getinviteid通信エラー" + sc.error);
            yield break;
        }

        // When secret_id is missing, invite_id has already been assigned from this reply even
        // though the request fails.
        if (receive.ContainsKey("secret_id"))
        {
            secret_id = (string)receive["secret_id"];
        }
        else
        {
            set_commerror("getinviteid通信エラー" + sc.error);
            yield break;
        }

        sc.Release();
        isDone = true;
    }
}
