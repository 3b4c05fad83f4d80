/*
 * Sends an account migration code to the server and turns the reply into a MigrationState and,
 * when present, the original player id. Begin and Confirm use the same request and differ only in
 * the mode string. Callers read migration_state and original_player_id once isDone is set.
 */
using UnityEngine;
using System;
using System.Collections;

public class ServerMigration : BaseProtocol
{
	public ServerMigration()
	{
	}

	protected override void onAwake()
	{
	}

    protected override void onHalt()
    {
		// Resetting here means each new run starts with Progress and no player id until a reply
		// replaces them.
		StopAllCoroutines();
		migration_state = MigrationState.Progress;
		original_player_id = null;
    }

	public enum MigrationState
	{
		Progress,
		NotAllow,
		Already,
		CodeError,
		Complete,
	}
	public string original_player_id{ get; private set; }
	public MigrationState migration_state{ get; private set; }

	public enum ModeType
	{
		Begin,
		Confirm,
	}

	public void StartComm(ModeType mode, string migration_code)
	{
		Halt();
		StartCoroutine(server_progress(mode, migration_code));
	}

	private IEnumerator server_progress(ModeType mode, string migration_code)
	{
    	MiniJsonHashtable ht = new MiniJsonHashtable();
    	ht.Add("marketType",((int)App.subMarketType).ToString());
   	    ht.Add("migration_code", migration_code);
   	    ht.Add("mode", mode.ToString());
 		
    	sc.StartWWW("migration", ht);
    	while (!sc.isDone) {
    		yield return null;
    	}

    	ret = sc.ret;
		if (sc.error != null) {
			set_commerror(name + " 通信エラー" + sc.error);
			yield break;
		}
    	receive = sc.receive;

    	if (receive.ContainsKey("original_player_id")) {
			original_player_id = (string)receive["original_player_id"];
		}

		// CodeError is the fallback. A missing migration_state key or an unrecognised string such
		// as "expired" leaves it in place, while "complete" maps to Complete.
		migration_state = MigrationState.CodeError;
    	if (receive.ContainsKey("migration_state")) {
    		string state = (string)receive["migration_state"];
			if (state == "progress") {
				migration_state = MigrationState.Progress;
			} else if (state == "notallow") {
				migration_state = MigrationState.NotAllow;
			} else if (state == "already") {
				migration_state = MigrationState.Already;
			} else if (state == "codeerror") {
				migration_state = MigrationState.CodeError;
			} else if (state == "complete") {
				migration_state = MigrationState.Complete;
			}
		}
    	sc.Release();
		isDone = true;
	}
}
