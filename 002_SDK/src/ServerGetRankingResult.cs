/*
 * Fetches the ranking table with "getrankingresult" and converts it into RankingScoreRecord
 * objects. After polling sc.isDone and checking sc.error, it waits one more frame. It then hands
 * sc.receive and the current player's ID to ParseResult, calls sc.Release and sets isDone. Results
 * are exposed only through Records and CurrentRecord.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class ServerGetRankingResult : BaseProtocol
{
	public RankingScoreRecord[] Records { get; private set; }
	public RankingScoreRecord CurrentRecord { get; private set; }

	public ServerGetRankingResult()
		: base()
	{
	}

	protected override void onAwake()
	{
		this.Records = null;
		this.CurrentRecord = null;
	}
	protected override void onHalt()
	{
		base.StopAllCoroutines();
		this.Records = null;
		this.CurrentRecord = null;
		this.receive = null;
	}
	
	public void StartComm()
	{
		this.Halt();
		base.StartCoroutine(server_progress());
	}
	
	private IEnumerator server_progress()
	{
		MiniJsonHashtable ht_json = new MiniJsonHashtable();
		// 通信
		sc.StartWWW("getrankingresult", ht_json);
		while (!sc.isDone)
		{
			yield return null;
		}
		// 通信動作状態確認
		ret   = sc.ret;
		if(sc.error != null){
			set_commerror(this.name + " 通信エラー" + sc.error);
			yield break;
		}
		
		yield return null;
		
		this.ParseResult(App.currentPlayer.player_id, sc.receive);
		
		sc.Release();
		isDone = true;
	}

	private void ParseResult(string cpid, MiniJsonHashtable tbl)
	{
		this.Records = null;
		this.CurrentRecord = null;
		
		// Records and CurrentRecord stay null when the table or its ranking key is missing, or
		// when no entry survives the filters.
		if (tbl == null) return;
		
		if (tbl.ContainsKey("ranking") == false) return;
		
		List<RankingScoreRecord> rs = new List<RankingScoreRecord>(10000);
		MiniJsonArrayList ranking = (MiniJsonArrayList)tbl["ranking"];
		try {
			// Walks the array backwards, skipping entries that lack pid, name, point or rank, or
			// that have a negative rank. For the current player, only the first match met (the one
			// with the highest index) is added to rs. CurrentRecord ends as the match with the
			// lowest index; with one match, both are the same object.
			for (int i = ranking.Count - 1; i >= 0; i--) {
				MiniJsonHashtable rtbl = (MiniJsonHashtable)ranking[i];
				
				if(rtbl.ContainsKey("pid") == false) continue;
				if(rtbl.ContainsKey("name") == false) continue;
				if(rtbl.ContainsKey("point") == false) continue;
				if(rtbl.ContainsKey("rank") == false) continue;
				
				RankingScoreRecord  rr = new RankingScoreRecord();
				rr.name = (string)rtbl["name"];
				rr.score = (int)(double)rtbl["point"];
				rr.rank = (int)(double)rtbl["rank"];
					
				if (rr.rank >= 0) {
					if ((string)rtbl["pid"] == cpid) {
						if(this.CurrentRecord == null) {
							rs.Add(rr);
						}
						this.CurrentRecord = rr;
					}
					else {
						rs.Add(rr);
					}
				}
			}
		}
		catch(Exception e) {
			// An exception stops the loop, and whatever was collected so far is still sorted and
			// published.
			UnityEngine.Debug.LogError("GetRankingResult ParseResult:" + e.ToString());
		}
		
		if (rs.Count > 0) {
			// Sorts by ascending rank using subtraction: ranks 3, 1, 2 end as 1, 2, 3.
			rs.Sort((RankingScoreRecord p1, RankingScoreRecord p2) =>
			        { return p1.rank - p2.rank; });
			this.Records = rs.ToArray();
		}
	}
}
