/*
 * Submits a ranking value to the server's "sendrankingsource" endpoint. Only RankingType.SCORE is
 * accepted, and it is sent as type "rank" with the value as text. Any other type sets a parameter
 * error and ends before a request is made.
 */
using UnityEngine;
using System.Collections;

public class ServerSendRankingSource : BaseProtocol
{
	public ServerSendRankingSource()
	{
	}

	protected override void onAwake()
	{
	}

	protected override void onHalt()
	{
		StopAllCoroutines();
	}



	public void StartComm(RankingType type, int value)
	{
		Halt();
		StartCoroutine(server_progress(type, value));
	}

	private IEnumerator server_progress(RankingType type, int value)
	{
    	MiniJsonHashtable ht_json = new MiniJsonHashtable();
		switch (type) {
		case RankingType.SCORE:
			ht_json.Add("type", "rank");
			ht_json.Add("value", value.ToString());
			break;
		default:
			set_commerror("パラメータエラー");
			yield break;
		}

    	sc.StartWWW("sendrankingsource", ht_json);
    	while (!sc.isDone) {
    		yield return null;
    	}

    	ret = sc.ret;
		if (sc.error != null) {
			set_commerror(name + " 通信エラー" + sc.error);
			yield break;
		}

    	receive = sc.receive;
    	sc.Release();
		isDone = true;
	}
}
