/*
 * Fetches saved player data from the server and applies it to local objects afterwards. StartComm
 * stops any running request, then a coroutine posts the target id and a "which" selector to "load"
 * and polls the shared connection each frame. On success it keeps the reply in receive and sets
 * isDone, which RollbackPlayerData needs before it reads receive.
 */
using UnityEngine;
using System;
using System.Collections;

public class ServerLoad : BaseProtocol
{
    public ServerLoad()
    {
    }

	protected override void onAwake()
	{
	}

    protected override void onHalt()
    {
		StopAllCoroutines();
    }

	public void StartComm(string target_pid, bool fulldata)
	{
		Halt();
		StartCoroutine(server_progress(target_pid, fulldata));
	}

	private IEnumerator server_progress(string target_pid, bool fulldata)
	{
 		Player cp = App.currentPlayer;
		if (cp == null) {
			set_commerror("カレントプレイヤーデータがありません");
			yield break;
		}

    	MiniJsonHashtable ht = new MiniJsonHashtable();
        ht.Add("tgtpid", target_pid);
        if (!fulldata) {
        	ht.Add("which", "tbl_player");
        } else {
        	ht.Add("which", string.Empty);
        }
        
    	sc.StartWWW("load", ht);
    	while (!sc.isDone) {
    		yield return null;
    	}

    	if (sc.error != null) {
			set_commerror("load通信エラー:" + sc.error);
    		yield break;
    	}
    	receive = sc.receive;
    	sc.Release();

		isDone = true;
	}




	public bool RollbackPlayerData(Player player, UnlockRecord ur, Statistics stats)
	{
		try {
			ConvServerTable.FromTblPlayer(receive, player);
			ConvServerTable.FromTblStageScore(receive, player);
			// Player and stage scores are always written, but achievements and market statistics
			// only when both ur and stats are given. Conversions finished before an exception stay
			// applied, so false can mean a partly updated player.
			if (ur != null && stats != null) {
				ConvServerTable.FromTblAchievement(receive, ur, stats);
				ConvServerTable.FromTblMarketStatistics(receive, stats);
			}
		} catch (Exception e) {
			Debug.LogWarning("load ロールバック失敗:" + e.ToString());
			return false;
		}
		return true;
	}



}
