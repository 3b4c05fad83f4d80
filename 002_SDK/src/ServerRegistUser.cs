/*
 * Registers a device with the server and extracts the new player and session ids from the reply.
 * StartComm sends the device address, uuid, language, region, timezone, run type and market type
 * to "register". On success it keeps the reply in receive and sets isDone, and ParseParameter then
 * reads pid and session_id out of receive.
 */
using UnityEngine;
using System.Collections;
using System;

public class ServerRegistUser : BaseProtocol
{
	public ServerRegistUser()
	{
	}

	protected override void onAwake()
	{
	}

    protected override void onHalt()
    {
		StopAllCoroutines();
    }




	public void StartComm(string macaddr, string uuid, string codeLang, string codeRegion, string timezone, int runtype, MarketType markettype)
	{
		Halt();
		StartCoroutine(server_progress(macaddr, uuid, codeLang, codeRegion, timezone, runtype, markettype));
	}

	private IEnumerator server_progress(string macaddr, string uuid, string codeLang, string codeRegion, string timezone, int runtype, MarketType markettype)
	{
    	MiniJsonHashtable ht = new MiniJsonHashtable();
        ht.Add("macaddr", macaddr);
        ht.Add("uuid", uuid);
        ht.Add("lang", codeLang);
        ht.Add("region", codeRegion);
        ht.Add("timezone", timezone);
        ht.Add("runtype", runtype.ToString());
        ht.Add("markettype", ((int)markettype).ToString());

    	sc.StartWWW("register", ht, string.Empty, null, false);
    	while (!sc.isDone) {
    		yield return null;
    	}

    	if (sc.error != null) {
			set_commerror("registeruser通信エラー::" + sc.error);
    		yield break;
    	}
    	receive = sc.receive;
    	sc.Release();

		isDone = true;
	}


	public bool ParseParameter(out string pid, out string sid, out string seqid)
    {
    	pid = null;
    	sid = null;
    	seqid = null;

    	// Any exception is turned into a comm error and false. Examples are receive still being
    	// null because no request has finished, or a pid that is not a string.
    	try {
			MiniJsonHashtable ht = receive;
			
			if (!ht.ContainsKey("pid")) {
				set_commerror("取得エラー:player-id");
				return false;
			}
			
			if (!ht.ContainsKey("session_id")) {
    			set_commerror("取得エラー:session_id");
    			return false;
    		}
 
    		pid = (string)ht["pid"];
    		sid = (string)ht["session_id"];
   
    	} catch (Exception exc) {
    		set_commerror(exc.ToString());
    		return false;
    	}
    	return true;
    }

}
