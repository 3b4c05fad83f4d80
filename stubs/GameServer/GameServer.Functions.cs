// Stand-in for the game's server / patch host (a game's server is not rebuilt): the game functions.
// Each answer is made from what the client sent and what was stored per pid (kept in a JSON file when
// one is given). Body in and out: <json>=&token=<lower hex SHA-1 of json + "SIGNATURE_SALT">.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

public partial class GameServer
{
	const string Salt = "SIGNATURE_SALT";
	const string TimeFormat = "yyyy-MM-dd HH:mm:ss";
	const string CodeChars = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
	static readonly CultureInfo ci = CultureInfo.InvariantCulture;
	static readonly JsonSerializerOptions jsonOpt = new JsonSerializerOptions { IncludeFields = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
	// plain acknowledgements: the request is kept as the player's last one of that name
	static readonly string[] acks = { "logrecord", "setpersonalid", "updategcmregisterid", "updatedevicetoken", "updateadmregisterid", "updatewnschanneluri", "buyitem" };
	// receipt functions of the stores: no store stands behind the stand-in to verify a receipt, so each is forbidden
	static readonly string[] receipts = {
		"purchasediamond", "androidpurchasediamond", "amazonpurchasecurrency", "playphonepurchasecurrency",
		"samsungappspurchasecurrency", "windowsstorepurchasecurrency",
	};

	class Account {
		public string pid, market, sequence_id, migration_code, invite_id, secret_id;
		public bool migrated;
		public long? best;
		public JsonObject player, achievement, marketstatistics;
		public Dictionary<string, JsonObject> stages = new Dictionary<string, JsonObject>();
		public List<JsonObject> posts = new List<JsonObject>();
		public Dictionary<string, JsonObject> last = new Dictionary<string, JsonObject>();
	}
	class State {
		public long nextPid = 100000001, nextPost = 1;
		public Dictionary<string, Account> players = new Dictionary<string, Account>();
		public Dictionary<string, string> baseids = new Dictionary<string, string>();	// "key:value" -> first pid
	}

	readonly string stateFile;
	State state = new State();

	public void AddPost(string pid, string itemId, int num, string msg)
	{
		lock (state) {
			string now = DateTime.Now.ToString(TimeFormat, ci);
			Acc(pid, false).posts.Add(new JsonObject {
				["post_item_id"] = (state.nextPost++).ToString(ci), ["from_pid"] = "system", ["post_type"] = "0",
				["text_category"] = "present", ["msg"] = msg ?? "", ["item_id"] = itemId, ["item_num"] = num.ToString(ci),
				["already_read"] = "0", ["created_at"] = now, ["updated_at"] = now, ["limit_date"] = "0000-00-00 00:00:00",
			});
			SaveState();
		}
	}

	string Call(string body)
	{
		JsonObject q = null;
		string func = "";
		int i = body.LastIndexOf("=&token=", StringComparison.Ordinal);
		if (i >= 0) {
			string json = body.Substring(0, i);
			try {
				q = JsonNode.Parse(json) as JsonObject;
			} catch (JsonException) {
			}
			func = Str(q, "func");
			if (!string.Equals(Sha1Hex(Encoding.UTF8.GetBytes(json + Salt)), body.Substring(i + 8), StringComparison.OrdinalIgnoreCase)) {
				q = null;
			}
		}
		JsonObject r = new JsonObject { ["func"] = func, ["ret"] = 0 };
		if (q == null) {
			Fail(r, "bad request or signature");
		} else if (Maintenance) {
			r = new JsonObject { ["func"] = "maintenance" };
		} else {
			lock (state) {
				Run(func, q, r);
				SaveState();
			}
		}
		string s = r.ToJsonString(jsonOpt);
		return s + "=&token=" + Sha1Hex(Encoding.UTF8.GetBytes(s + Salt));
	}

	void Run(string func, JsonObject q, JsonObject r)
	{
		Account a = Acc(Str(q, "pid"), false);
		Account t;
		string code;
		switch (func) {
		case "version":
			r["version"] = "20131126a";
			return;
		case "srvtime":
			r["now"] = DateTime.Now.ToString(TimeFormat, ci);
			r["utc"] = DateTime.UtcNow.ToString(TimeFormat, ci);
			return;
		case "register":
			t = Acc((state.nextPid++).ToString(ci), true);
			t.market = Str(q, "markettype");
			t.last[func] = q;
			r["pid"] = t.pid;
			if (PostOnRegister != null) AddPost(t.pid, PostOnRegister, 1, null);
			r["session_id"] = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
			return;
		case "getpersonalid":
			t = Acc(Str(q, "tgtpid"), false);
			if (t == null) {
				Fail(r, "unknown player");
				return;
			}
			r["sequence_id"] = t.sequence_id;
			return;
		case "load":
			t = Acc(Str(q, "tgtpid"), false);
			if (t == null || t.player == null) return;	// unknown player: no tbl_player
			r["tbl_player"] = new JsonArray(t.player.DeepClone());
			if (Str(q, "which") == "") {
				r["tbl_stagescore"] = new JsonArray(t.stages.OrderBy(kv => long.TryParse(kv.Key, out long n) ? n : 0).Select(kv => kv.Value.DeepClone()).ToArray());
				r["tbl_achievement"] = t.achievement == null ? new JsonArray() : new JsonArray(t.achievement.DeepClone());
				r["tbl_marketstatistics"] = t.marketstatistics == null ? new JsonArray() : new JsonArray(t.marketstatistics.DeepClone());
			}
			return;
		case "migration":
			code = Str(q, "migration_code");
			string st;
			t = state.players.Values.FirstOrDefault(x => code != "" && x.migration_code == code);
			if (t == null) {
				st = "codeerror";
			} else if (t.migrated) {
				st = "already";
			} else if (!string.IsNullOrEmpty(t.market) && t.market != Str(q, "marketType")) {
				st = "notallow";
			} else if (Str(q, "mode") == "Confirm") {
				t.migrated = true;
				if (t.player != null) t.player["is_delete_mark"] = "1";	// the original device's account ends
				st = "complete";
			} else {
				st = "progress";
			}
			r["migration_state"] = st;
			if (st == "progress" || st == "complete") r["original_player_id"] = t.pid;
			return;
		case "getrankingresult":
			List<Account> ranked = state.players.Values.Where(x => x.best != null).OrderByDescending(x => x.best).ToList();
			JsonArray arr = new JsonArray();
			foreach (Account x in ranked) {
				arr.Add(new JsonObject { ["pid"] = x.pid, ["name"] = Str(x.player, "name"), ["point"] = x.best.Value, ["rank"] = 1 + ranked.Count(y => y.best > x.best) });
			}
			r["ranking"] = arr;
			return;
		}
		if (Array.IndexOf(receipts, func) >= 0) {
			r["allow"] = 1;	// 0 allowed, 1 forbidden
			return;
		}
		if (a == null) {
			Fail(r, "unknown player");
			return;
		}
		switch (func) {
		case "getmigrationid":
			if (a.migration_code == null) {
				do {
					code = RandomNumberGenerator.GetString(CodeChars, 10);
				} while (state.players.Values.Any(x => x.migration_code == code));
				a.migration_code = code;
			}
			if (string.IsNullOrEmpty(a.market)) a.market = Str(q, "marketType");
			r["migration_code"] = a.migration_code;
			return;
		case "save":
			JsonObject p = Row(q, "tbl_player");
			if (p != null) {
				if (a.player != null) {
					p["is_ban"] = Str(a.player, "is_ban");
					p["is_delete_mark"] = Str(a.player, "is_delete_mark");
				}
				p["is_rollback"] = "0";
				a.player = p;
			}
			if (q["tbl_stagescore"] is JsonArray rows) {
				foreach (JsonNode n in rows) {
					if (n is JsonObject o) a.stages[Str(o, "stageno")] = (JsonObject)o.DeepClone();
				}
			}
			a.achievement = Row(q, "tbl_achievement") ?? a.achievement;
			a.marketstatistics = Row(q, "tbl_marketstatistics") ?? a.marketstatistics;
			return;
		case "getpostitemlist":
			r["tbl_post_data"] = new JsonArray(a.posts.Select(x => x.DeepClone()).ToArray());
			return;
		case "delpostitem":
			a.posts.RemoveAll(x => Str(x, "post_item_id") == Str(q, "post_item_id"));
			return;
		case "getinviteid":
			if (a.invite_id == null) {
				a.invite_id = RandomNumberGenerator.GetString(CodeChars, 8);
				a.secret_id = Convert.ToHexString(RandomNumberGenerator.GetBytes(8)).ToLowerInvariant();
			}
			a.last[func] = q;
			r["invite_id"] = a.invite_id;
			r["secret_id"] = a.secret_id;
			return;
		case "getalreadyuser":
			string key = Str(q, "baseidkey") + ":" + Str(q, "baseidvalue"), owner;
			if (!state.baseids.TryGetValue(key, out owner)) state.baseids[key] = owner = a.pid;
			r["already"] = owner == a.pid ? "0" : "1";
			return;
		case "sendrankingsource":
			if (long.TryParse(Str(q, "value"), out long v) && (a.best == null || v > a.best)) a.best = v;
			a.last[func] = q;
			return;
		}
		if (Array.IndexOf(acks, func) >= 0) {
			a.last[func] = q;
			return;
		}
		Fail(r, "unknown func: " + func);
	}

	Account Acc(string pid, bool create)
	{
		Account a = null;
		if (!string.IsNullOrEmpty(pid) && !state.players.TryGetValue(pid, out a) && create) {
			a = new Account { pid = pid, sequence_id = (state.players.Count + 1).ToString(ci) };
			state.players[pid] = a;
		}
		return a;
	}

	static JsonObject Row(JsonObject q, string table)
	{
		JsonArray arr = q[table] as JsonArray;
		return arr != null && arr.Count > 0 && arr[0] is JsonObject o ? (JsonObject)o.DeepClone() : null;
	}

	// a field as the client's string (other JSON values as their text); "" when missing
	static string Str(JsonObject o, string key)
	{
		JsonNode n = o == null ? null : o[key];
		if (n == null) return "";
		return n.GetValueKind() == JsonValueKind.String ? n.GetValue<string>() : n.ToJsonString();
	}

	static void Fail(JsonObject r, string msg)
	{
		r["ret"] = -1;
		r["retmsg"] = msg;
	}

	void LoadState()
	{
		if (stateFile != null && File.Exists(stateFile)) {
			state = JsonSerializer.Deserialize<State>(File.ReadAllText(stateFile), jsonOpt);
		}
	}

	void SaveState()
	{
		if (stateFile != null) {
			File.WriteAllText(stateFile, JsonSerializer.Serialize(state, jsonOpt));
		}
	}
}
