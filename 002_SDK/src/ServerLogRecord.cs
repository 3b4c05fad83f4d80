/*
 * Reports a Tapjoy reward to the server's "logrecord" endpoint. StartComm_TapjoyLog builds a
 * header of type, market type, language and region, then adds the reward type, the points and the
 * currency id. A coroutine sends this, polls until done and sets isDone only when no error came
 * back.
 */
using UnityEngine;
using System.Collections;

public class ServerLogRecord : BaseProtocol
{
	public ServerLogRecord()
	{
	}

	protected override void onAwake()
	{
		
	}

	protected override void onHalt()
	{
		StopAllCoroutines();
	}

	public void StartComm_TapjoyLog(int rewardtype, int addpoint)
	{
		Halt();
		MiniJsonHashtable ht = commonHeader("tapjoyreaward");
		ht.Add("rewardtype", rewardtype.ToString());
		ht.Add("addpoint", addpoint.ToString());
		ht.Add("currencyId", App.TAPJOY_CURRENCYID);
		StartCoroutine(server_progress(ht));
	}



	private MiniJsonHashtable commonHeader(string typename)
	{
		MiniJsonHashtable ht = new MiniJsonHashtable();
		ht.Add("type", "tapjoyreward");
		ht.Add("markettype", ((int)App.subMarketType).ToString());
		ht.Add("language", App.lang639);
		ht.Add("region", App.country3166);
		return ht;
	}




	private IEnumerator server_progress(MiniJsonHashtable ht)
	{
    	sc.StartWWW("logrecord", ht);
    	while (!sc.isDone) {
    		yield return null;
    	}

    	// ret is copied before the error check, so it can be read when the request failed.
    	ret = sc.ret;
		if (sc.error != null) {
			set_commerror(name + " 通信エラー" + sc.error);
			yield break;
		}

    	sc.Release();
		isDone = true;
	}
}
