/*
 * Uploads the player's state to the server's "save" endpoint. Each StartComm overload stops any
 * running request and starts one coroutine. Its flags pick which parts ConvServerTable writes into
 * a single table: player, stage scores, achievements with unlocks and statistics, and market
 * statistics. StartComm_EmptySave saves a given player instead of the current one, through another
 * StartWWW overload.
 */
using UnityEngine;
using System.Collections;

public class ServerSave : BaseProtocol
{
	public ServerSave()
	{
	}

	protected override void onAwake()
	{
	}

    protected override void onHalt()
    {
		StopAllCoroutines();
    }




	public void StartComm()
	{
		Halt();
		StartCoroutine(server_progress(false, App.currentPlayer, true, true, true, true));
	}

	public void StartComm_EmptySave(Player cp)
	{
		Halt();
		StartCoroutine(server_progress(true, cp, true, true, true, true));
	}

	public void StartComm(bool player, bool record, bool achievement, bool marketstatistics)
	{
		Halt();
		StartCoroutine(server_progress(false, App.currentPlayer, player, record, achievement, marketstatistics));
	}

	private IEnumerator server_progress(bool forcecomm, Player pl, bool player, bool record, bool achievement, bool marketstatistics)
	{
		if (pl == null) {
			set_commerror("カレントプレイヤー情報がありません");
			yield break;
		}

    	MiniJsonHashtable ht_json = new MiniJsonHashtable();
		if (player) {
			ConvServerTable.ToTblPlayer(ht_json, pl);
		}
		if (record) {
			ConvServerTable.ToTblStageScore(ht_json, pl);
		}
		if (achievement) {
			ConvServerTable.ToTblAchievement(ht_json, pl, App.unlock, App.statistics);
		}
		if (marketstatistics) {
			ConvServerTable.ToTblMarketStatistics(ht_json, pl, App.statistics);
		}

    	if (forcecomm) {
	    	sc.StartWWW("save", ht_json, null, null, false);
    	} else {
    		sc.StartWWW("save", ht_json);
    	}
    	while (!sc.isDone) {
    		yield return null;
    	}

    	ret = sc.ret;
    	if (sc.error != null) {
			set_commerror("save通信エラー:" + sc.error);
    		yield break;
    	}

		// レコードのdirtyフラグを落とす
		if (record) {
			StageRecord[] rec = pl.stageRecord;
			// This runs only after a successful upload, so a failed save leaves the records marked
			// for the next attempt. Only the first stageProgress entries are cleared, so
			// stageProgress must not exceed the length of stageRecord.
			for (int i=0; i<pl.stageProgress; i++) {
				rec[i].ClearDirty();
			}
		}

    	receive = sc.receive;
    	sc.Release();

		isDone = true;
	}
}
