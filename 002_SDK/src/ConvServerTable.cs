/*
 * Converts Player, UnlockRecord, Statistics and stage records to and from flat, string-valued
 * MiniJsonHashtable rows. Each To* method stores the rows from its Serialize* counterpart under a
 * "tbl_..." key: one row for most tables, and one row per dirty stage for stage scores. Each From*
 * method reads back only the first row, except for stage scores, where it reads every row. Numbers
 * and dates travel as strings, and dates use DateTimeFormat with the invariant culture.
 * Achievement state is packed into newline-separated key=value text and split again by
 * parseKeyList. From* methods catch and log exceptions, so malformed input can leave the target
 * partly updated.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.IO;

using UnityEngine;
using Beltelio;

/// <summary>
/// server_comm(save_json) のテーブル名
/// </summary>
public static class ConvServerTable
{
	/// <summary>
	/// テーブル名に保存する無効な日付文字列
	/// </summary>
	public static string InvalidedDate = "0000-00-00 00:00:00";

	/// <summary>
	/// 属性ファイルに保存する日時のフォーマット
	/// </summary>
	public static string DateTimeFormat = "yyyy-MM-dd HH:mm:ss";	// 2013-04-04 14:08:18
	public static string DateTimeFormat_JST = "yyyy-MM-dd HH:mm:ss JST";	// 2013-04-04 14:08:18 JST

	#region player

	/// <summary>
	/// Writes each player field as a string into ht and returns that same table.
	/// </summary>
	public static MiniJsonHashtable SerializeTblPlayer(MiniJsonHashtable ht, Player pl)
	{
		ht.Add("pid", pl.player_id);
		ht.Add("name", pl.name);
		ht.Add("platform", App.PlatformName);
		ht.Add("level", pl.level.ToString());
		ht.Add("exp", pl.exp.ToString());
		ht.Add("stageprogress", pl.stageProgress.ToString());
		ht.Add("currentactionpow", pl.energy.ToString());
		ht.Add("maxactionpow", pl.energyMax.ToString());

		string value;
		Upgrade up;
		// Upgrade keys are 1-based: SkillUpgradeID[0] becomes "skilllevel_1", and an upgrade the
		// player lacks is written as "0".
		for (int i = 0; i < MiscSettings.SkillUpgradeID.Length; i++)
		{
			value = "0";
			up = pl.UpgradeSkill(MiscSettings.SkillUpgradeID[i]);
			if (up != null) value = up.level.ToString();
			ht.Add(string.Format("skilllevel_{0}", i+1), value);
		}
		for (int i = 0; i < MiscSettings.ArcherUpgradeID.Length; i++)
		{
			value = "0";
			up = pl.UpgradeArcher(MiscSettings.ArcherUpgradeID[i]);
			if (up != null) value = up.level.ToString();
			ht.Add(string.Format("upgradelevel_{0}", i + 1), value);
		}
		// Deck keys are 0-based ("deck_0"). A null slot is written as an empty string, which
		// DeserializeTblPlayer turns back into null.
		for (int i = 0; i < pl.deckSet.Length; i++)
		{
			value = string.Empty;
			if (pl.deckSet[i] != null) value = pl.deckSet[i];
			ht.Add(string.Format("deck_{0}", i), value);
		}

		ht.Add("soft_currency", pl.money.softCurrency.ToString());
		ht.Add("hard_currency", pl.money.hardCurrency.ToString());
		ht.Add("is_rollback", "0");

		// Counts login days inclusively: the whole days between the two stamps, floored at 0, plus
		// 1. For example, a span of 2.5 days truncates to 2 and gives 3, and a negative span gives
		// 1.
		TimeSpan loginspan = pl.lastStampDate - pl.beginStampDate;
		int consecutiveLogin = (int)loginspan.TotalDays;
		if (consecutiveLogin < 0) consecutiveLogin = 0;
		consecutiveLogin++;
		ht.Add("chainlogin", consecutiveLogin.ToString());

		DateTimeFormatInfo dtfi = DateTimeFormatInfo.InvariantInfo;
		ht.Add("recoveryactionpow", pl.lastEnergyDate.ToString(ConvServerTable.DateTimeFormat, dtfi));
		ht.Add("last_login", pl.lastLoginDate.ToString(ConvServerTable.DateTimeFormat, dtfi));
		ht.Add("last_real_buy", pl.lastRealBuyDate.ToString(ConvServerTable.DateTimeFormat, dtfi));
		ht.Add("updated_at", DateTime.Now.ToString(ConvServerTable.DateTimeFormat, dtfi));
		ht.Add("created_at", pl.create_at.ToString(ConvServerTable.DateTimeFormat, dtfi));
		ht.Add("ip_addr", "127.0.0.1");
		ht.Add("is_ban", "0");
		ht.Add("is_delete_mark", "0");
		return ht;
	}

	/// <summary>
	/// Overwrites pl's fields in place from ht, setting player_id only when pl has none. On any
	/// exception it logs and returns null, but fields assigned before the throw stay changed.
	/// </summary>
	public static Player DeserializeTblPlayer(MiniJsonHashtable ht, Player pl)
	{
		try
		{
			DateTimeFormatInfo dtfi = DateTimeFormatInfo.InvariantInfo;
			if (string.IsNullOrEmpty(pl.player_id)) pl.player_id = (string)ht["pid"];
			pl.name = (string)ht["name"];
			InvariantParse.TryParse((string)ht["level"], out pl.level);
			long vexp;
			// long.TryParse leaves 0 in vexp when the text is missing or invalid, so exp is reset
			// rather than kept.
			long.TryParse((string)ht["exp"], out vexp);
			pl.exp = vexp;
			InvariantParse.TryParse((string)ht["stageprogress"], out pl.stageProgress);
			int v;
			InvariantParse.TryParse((string)ht["currentactionpow"], out v);
			pl.energy = v;
			InvariantParse.TryParse((string)ht["maxactionpow"], out v);
			pl.energyMax = v;
			InvariantParse.TryParse((string)ht["soft_currency"], out v);
			pl.money.softCurrency = v;
			InvariantParse.TryParse((string)ht["hard_currency"], out v);
			pl.money.hardCurrency = v;

			Upgrade up;
			string s;
			// Upgrade levels and deck slots change only when their key is present and, for
			// upgrades, when the player has that upgrade; otherwise the current value is kept.
			for (int i = 0; i < MiscSettings.ArcherUpgradeID.Length; i++)
			{
				up = pl.UpgradeArcher(MiscSettings.ArcherUpgradeID[i]);
				s = string.Format("upgradelevel_{0}", i + 1);
				if (ht.ContainsKey(s) && up != null)
				{
					InvariantParse.TryParse((string)ht[s], out up.level);
				}
			}
			for (int i = 0; i < MiscSettings.SkillUpgradeID.Length; i++)
			{
				up = pl.UpgradeSkill(MiscSettings.SkillUpgradeID[i]);
				s = string.Format("skilllevel_{0}", i + 1);
				if (ht.ContainsKey(s) && up != null)
				{
					InvariantParse.TryParse((string)ht[s], out up.level);
				}
			}
			for (int i = 0; i < pl.deckSet.Length; i++)
			{
				s = string.Format("deck_{0}", i);
				if (ht.ContainsKey(s))
				{
					s = (string)ht[s];
					if (string.IsNullOrEmpty(s))
					{
						pl.deckSet[i] = null;
					}
					else
					{
						pl.deckSet[i] = s;
					}
				}
			}
			// Any nonzero value turns a flag on; only 0 turns it off.
			int fb;
			InvariantParse.TryParse((string)ht["is_ban"], out fb);
			if (fb == 0) pl.isBan = false;
			else pl.isBan = true;
			InvariantParse.TryParse((string)ht["is_rollback"], out fb);
			if (fb == 0) pl.isRollback = false;
			else pl.isRollback = true;
			InvariantParse.TryParse((string)ht["is_delete_mark"], out fb);
			if (fb == 0) pl.isDelete = false;
			else pl.isDelete = true;
			// Of the dates SerializeTblPlayer writes, only these two are read back. ParseExact
			// throws on text not in DateTimeFormat, which ends the method through the catch.
			if (ht.ContainsKey("recoveryactionpow"))
			{
				pl.lastEnergyDate = DateTime.ParseExact((string)ht["recoveryactionpow"], ConvServerTable.DateTimeFormat, dtfi, DateTimeStyles.AdjustToUniversal);
			}
			if (ht.ContainsKey("last_real_buy"))
			{
				pl.lastRealBuyDate = DateTime.ParseExact((string)ht["last_real_buy"], ConvServerTable.DateTimeFormat, dtfi, DateTimeStyles.AdjustToUniversal);
			}
		}
		catch (Exception ex)
		{
			UnityEngine.Debug.LogError("DeserializeTblPlayer:" + ex.ToString());
			return null;
		}
		return pl;
	}

	public static MiniJsonHashtable ToTblPlayer(MiniJsonHashtable ht, Player pl)
	{
		MiniJsonArrayList arr = new MiniJsonArrayList();
		arr.Add(SerializeTblPlayer(new MiniJsonHashtable(), pl));
		ht.Add("tbl_player", arr);
		return ht;
	}

	/// <summary>
	/// Reads only the first tbl_player row. Returns null when the key is missing, the list is empty
	/// or a cast fails. Returns pl unchanged when pl or the row's pid is null.
	/// </summary>
	public static Player FromTblPlayer(MiniJsonHashtable ht, Player pl)
	{
		try
		{
			if (!ht.ContainsKey("tbl_player")) return null;
			MiniJsonArrayList arr = (MiniJsonArrayList)ht["tbl_player"];
			if (arr.Count <= 0) return null;
			MiniJsonHashtable ht0 = (MiniJsonHashtable)arr[0];
			string pid = (string)ht0["pid"];
			if (pl != null && pid != null)
			{
				// Setting player_id first means the row's pid always replaces the local id, since
				// DeserializeTblPlayer only fills an empty one. pl is returned whether or not that
				// call succeeded.
				pl.player_id = pid;
				DeserializeTblPlayer(ht0, pl);
			}
		}
		catch (Exception ex)
		{
			UnityEngine.Debug.LogError("FromTblPlayer:" + ex.ToString());
			return null;
		}
		return pl;
	}

	#endregion

	#region achievement

	/// <summary>
	/// unlock_flags holds ur.Serialize() lines followed by each achievement record's lines.
	/// FromTblAchievement separates the two groups by the "achievement_" key prefix, so keys from
	/// ur.Serialize must not start with it.
	/// </summary>
	public static MiniJsonHashtable SerializeTblAchievement(MiniJsonHashtable ht, Player pl, UnlockRecord ur, Statistics stats)
	{
		ht.Add("pid", pl.player_id);

		StringBuilder sb = new StringBuilder(0x4000);
		addlist(sb, ur.Serialize());
		AchievementRecord[] arr = ur.AchievementRecord;
		if (arr != null)
		{
			for (int i = 0; i < arr.Length; i++) addlist(sb, serializeAchievementRecord(arr[i]));
		}
		ht.Add("unlock_flags", sb.ToString());

		// Clears the builder so it can be reused for the statistics text.
		sb.Length = 0;
		addlist(sb, stats.Serialize());
		ht.Add("statistics", sb.ToString());

		DateTimeFormatInfo dtfi = DateTimeFormatInfo.InvariantInfo;
		ht.Add("updated_at", DateTime.Now.ToString(ConvServerTable.DateTimeFormat, dtfi));
		ht.Add("created_at", pl.create_at.ToString(ConvServerTable.DateTimeFormat, dtfi));
		return ht;
	}

	/// <summary>
	/// Emits one "key=value" line per pair. Reading back splits each line at its first '=', so keys
	/// must not contain '=' and values must not contain a newline.
	/// </summary>
	private static void addlist(StringBuilder sb, List<KeyValuePair<string, string>> list)
	{
		foreach (KeyValuePair<string, string> kp in list)
		{
			sb.AppendFormat("{0}={1}\n", kp.Key, kp.Value);
		}
	}

	/// <summary>
	/// bool.ToString gives "True" or "False", which bool.TryParse accepts on the way back.
	/// achievement_sep comes last because deserializeAchievementRecord stores a record only when it
	/// reaches that line.
	/// </summary>
	private static List<KeyValuePair<string, string>> serializeAchievementRecord(AchievementRecord record)
	{
		List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
		list.Add(new KeyValuePair<string, string>("achievement_id", record.id));
		list.Add(new KeyValuePair<string, string>("achievement_complete", record.complete.ToString()));
		list.Add(new KeyValuePair<string, string>("achievement_facebook", record.facebook.ToString()));
		list.Add(new KeyValuePair<string, string>("achievement_twitter", record.twitter.ToString()));
		list.Add(new KeyValuePair<string, string>("achievement_uploadsocialplatform", record.uploadSocialPlatform.ToString()));
		list.Add(new KeyValuePair<string, string>("achievement_sep", "0"));
		return list;
	}

	public static MiniJsonHashtable ToTblAchievement(MiniJsonHashtable ht, Player pl, UnlockRecord ur, Statistics stats)
	{
		MiniJsonArrayList arr = new MiniJsonArrayList();
		arr.Add(SerializeTblAchievement(new MiniJsonHashtable(), pl, ur, stats));
		ht.Add("tbl_achievement", arr);
		return ht;
	}

	/// <summary>
	/// Splits text into key/value pairs, one per line. When begincontain is set, a line is skipped
	/// if its StartsWith result equals containmode: true keeps lines without the prefix, and false
	/// keeps only prefixed lines. Lines without '=' are dropped, and the value is everything after
	/// the first '=', so "a=b=c" gives key "a" and value "b=c".
	/// </summary>
	private static List<KeyValuePair<string, string>> parseKeyList(string kvstr, string begincontain = null, bool containmode = false)
	{
		List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>(128);
		using (StringReader sr = new StringReader(kvstr))
		{
			string value;
			string key;
			int pos;
			string s = sr.ReadLine();
			while (s != null)
			{
				if (begincontain != null)
				{
					if (s.StartsWith(begincontain) == containmode)
					{
						s = sr.ReadLine();
						continue;
					}
				}
				pos = s.IndexOf('=');
				if (pos < 0)
				{
					s = sr.ReadLine();
					continue;
				}
				key = s.Substring(0, pos);
				value = s.Substring(pos+1);
				if (value == null) value = string.Empty;
				list.Add(new KeyValuePair<string, string>(key, value));
				s = sr.ReadLine();
			}
		}
		return list;
	}

	/// <summary>
	/// Works as a small state machine. An achievement_id line selects the existing record from ur
	/// or creates one, and the following field lines fill it in. An achievement_sep line stores it
	/// through SetAchievementRecord and clears it. Lines before any id are ignored, and a newly
	/// created record with no closing sep line is never stored. An unparsable bool becomes false.
	/// </summary>
	private static void deserializeAchievementRecord(UnlockRecord ur, List<KeyValuePair<string,string>> list)
	{
		AchievementRecord record = null;
		foreach (KeyValuePair<string,string> kp in list)
		{
			if (kp.Key == "achievement_id")
			{
				record = ur.GetAchievementRecord(kp.Value);
				if (record == null)
				{
					record = new AchievementRecord(kp.Value);
				}
			}
			if (record == null) continue;
			if (kp.Key == "achievement_complete")
			{
				bool.TryParse(kp.Value, out record.complete);
			}
			else
			if (kp.Key == "achievement_facebook")
			{
				bool.TryParse(kp.Value, out record.facebook);
			}
			else
			if (kp.Key == "achievement_twitter")
			{
				bool.TryParse(kp.Value, out record.twitter);
			}
			else
			if (kp.Key == "achievement_uploadsocialplatform")
			{
				bool.TryParse(kp.Value, out record.uploadSocialPlatform);
			}
			else
			if (kp.Key == "achievement_sep")
			{
				ur.SetAchievementRecord(record.id, record);
				record = null;
			}
		}
	}

	/// <summary>
	/// Reads only the first row. The unlock_flags text is parsed twice: non-achievement lines go to
	/// ur.Deserialize first, then achievement lines rebuild the records. Errors are logged and not
	/// returned.
	/// </summary>
	public static void FromTblAchievement(MiniJsonHashtable ht, UnlockRecord ur, Statistics stats)
	{
		try
		{
			if (!ht.ContainsKey("tbl_achievement")) return;
			MiniJsonArrayList arr = (MiniJsonArrayList)ht["tbl_achievement"];
			if (arr.Count <= 0) return;
			MiniJsonHashtable ht0 = (MiniJsonHashtable)arr[0];
			if (ht0 == null) return;
			if (ht0.ContainsKey("unlock_flags"))
			{
				string s = (string)ht0["unlock_flags"];
				if (!string.IsNullOrEmpty(s))
				{
					List<KeyValuePair<string, string>> list = parseKeyList(s, "achievement_", true);
					ur.Deserialize(list);
					list = parseKeyList(s, "achievement_", false);
					deserializeAchievementRecord(ur, list);
				}
			}
			if (ht0.ContainsKey("statistics"))
			{
				string s = (string)ht0["statistics"];
				if (!string.IsNullOrEmpty(s))
				{
					List<KeyValuePair<string, string>> list = parseKeyList(s);
					stats.Deserialize(list);
				}
			}
		}
		catch (Exception ex)
		{
			Debug.LogError("FromTblAchievement:" + ex.ToString());
		}
	}

	#endregion

	#region stagescore

	public static MiniJsonHashtable SerializeTblStageScore(MiniJsonHashtable ht, Player pl, StageRecord rc, string updateat)
	{
		ht.Add("stageno", rc.stage.ToString());
		ht.Add("score", rc.score.ToString());
		ht.Add("clearflag", rc.clearFlag.ToString());
		return ht;
	}

	/// <summary>
	/// Sends only stages below stageProgress whose isDirty is nonzero, so stageRecord must hold at
	/// least stageProgress entries. When no stage is dirty, tbl_stagescore is left out entirely
	/// rather than sent as an empty list. isDirty is not reset here.
	/// </summary>
	public static MiniJsonHashtable ToTblStageScore(MiniJsonHashtable ht, Player pl)
	{
		if (pl.stageProgress > 0)
		{
			StageRecord[] srs = pl.stageRecord;
			MiniJsonArrayList arr = new MiniJsonArrayList();
			int stagecount = 0;
			DateTimeFormatInfo dtfi = DateTimeFormatInfo.InvariantInfo;
			string updateat = DateTime.Now.ToString(ConvServerTable.DateTimeFormat, dtfi);
			for (int j = 0; j < pl.stageProgress; j++)
			{
				if (srs[j].isDirty != 0)
				{
					arr.Add(SerializeTblStageScore(new MiniJsonHashtable(), pl, srs[j], updateat));
					stagecount++;
				}
			}
			if (stagecount > 0)
			{
				ht.Add("tbl_stagescore", arr);
			}
		}
		return ht;
	}

	/// <summary>
	/// Applies every row. stageno is 1-based and maps to stageRecord[stageno-1], and rows outside
	/// 1..STAGEPROGRESS_MAX are skipped. For example, stageno "3", score "-5" and clearflag "7"
	/// give stageRecord[2].ForceUpdateScore(0, 1), because a negative score becomes 0 and a flag
	/// outside 1..2 becomes 1.
	/// </summary>
	public static void FromTblStageScore(MiniJsonHashtable ht, Player pl)
	{
		try 
		{
			if (!ht.ContainsKey("tbl_stagescore")) return;
			MiniJsonArrayList stages = (MiniJsonArrayList)ht["tbl_stagescore"];
			if (stages.Count <= 0) return;
			MiniJsonHashtable rc;
			int stageno;
			int score;
			int clearflag;
			for (int i = 0; i < stages.Count; i++)
			{
				rc = (MiniJsonHashtable)stages[i];
				if (rc == null) continue;
				InvariantParse.TryParse((string)rc["stageno"], out stageno);
				if (stageno <= 0 || stageno > App.STAGEPROGRESS_MAX) continue;
				InvariantParse.TryParse((string)rc["score"], out score);
				if (score < 0) score = 0;
				InvariantParse.TryParse((string)rc["clearflag"], out clearflag);
				if (clearflag < 1 || clearflag > 2) clearflag = 1;
				pl.stageRecord[stageno-1].ForceUpdateScore(score, clearflag);
			}
		}
		catch (Exception ex)
		{
			UnityEngine.Debug.LogError("FromTblStageScore:" + ex.ToString());
		}
	}

	#endregion

	#region marketstatistics

	/// <summary>
	/// Writes one flat row whose keys match those FromTblMarketStatistics reads back.
	/// </summary>
	public static MiniJsonHashtable SerializeTblMarketStatistics(MiniJsonHashtable ht, Player pl, Statistics stats)
	{
		ht.Add("pid", pl.player_id);
		ht.Add("totalPlayTime", stats.totalPlayTime.ToString());
		ht.Add("totalGamePlayTime", stats.totalGamePlayTime.ToString());
		ht.Add("totalPlayDay", stats.totalPlayDay.ToString());
		ht.Add("buySoftCurrency", stats.buySoftCurrency.ToString());
		ht.Add("buyHardCurrency", stats.buyHardCurrency.ToString());
		ht.Add("getSoftCurrency", stats.getSoftCurrency.ToString());
		ht.Add("getHardCurrency", stats.getHardCurrency.ToString());
		ht.Add("useSoftCurrency", stats.useSoftCurrency.ToString());
		ht.Add("useHardCurrency", stats.useHardCurrency.ToString());
		ht.Add("totalSpend", stats.totalSpend.ToString());
		ht.Add("tapjoyOfferwallCount", stats.tapjoyOfferwallCount.ToString());
		ht.Add("tapjoyOfferwallSpend", stats.tapjoyOfferwallSpend.ToString());
		ht.Add("tapjoyAdCount", stats.tapjoyAdCount.ToString());
		ht.Add("tapjoyAdSpend", stats.tapjoyAdSpend.ToString());
		ht.Add("wakuwakuAction", stats.wakuwakuAction.ToString());
		ht.Add("wakuwakuCount", stats.wakuwakuCount.ToString());

		DateTimeFormatInfo dtfi = DateTimeFormatInfo.InvariantInfo;
		ht.Add("updated_at", DateTime.Now.ToString(ConvServerTable.DateTimeFormat, dtfi));
		ht.Add("created_at", pl.create_at.ToString(ConvServerTable.DateTimeFormat, dtfi));
		return ht;
	}

	public static MiniJsonHashtable ToTblMarketStatistics(MiniJsonHashtable ht, Player pl, Statistics stats)
	{
		MiniJsonArrayList arr = new MiniJsonArrayList();
		arr.Add(SerializeTblMarketStatistics(new MiniJsonHashtable(), pl, stats));
		ht.Add("tbl_marketstatistics", arr);
		return ht;
	}

	/// <summary>
	/// Reads only the first row, parsing long fields with long.TryParse (0 on missing or invalid
	/// text) and the rest with InvariantParse.TryParse.
	/// </summary>
	public static void FromTblMarketStatistics(MiniJsonHashtable ht, Statistics stats)
	{
		try 
		{
			if (!ht.ContainsKey("tbl_marketstatistics")) return;
			MiniJsonArrayList arr = (MiniJsonArrayList)ht["tbl_marketstatistics"];
			if (arr.Count <= 0) return;
			MiniJsonHashtable ht0 = (MiniJsonHashtable)arr[0];
			if (ht0 == null) return;
			long.TryParse((string)ht0["totalPlayTime"], out stats.totalPlayTime);
			long.TryParse((string)ht0["totalGamePlayTime"], out stats.totalGamePlayTime);
			long.TryParse((string)ht0["totalPlayDay"], out stats.totalPlayDay);
			long.TryParse((string)ht0["buySoftCurrency"], out stats.buySoftCurrency);
			long.TryParse((string)ht0["buyHardCurrency"], out stats.buyHardCurrency);
			long.TryParse((string)ht0["getSoftCurrency"], out stats.getSoftCurrency);
			long.TryParse((string)ht0["getHardCurrency"], out stats.getHardCurrency);
			long.TryParse((string)ht0["useSoftCurrency"], out stats.useSoftCurrency);
			long.TryParse((string)ht0["useHardCurrency"], out stats.useHardCurrency);
			long.TryParse((string)ht0["totalSpend"], out stats.totalSpend);
			InvariantParse.TryParse((string)ht0["tapjoyOfferwallCount"], out stats.tapjoyOfferwallCount);
			long.TryParse((string)ht0["tapjoyOfferwallSpend"], out stats.tapjoyOfferwallSpend);
			InvariantParse.TryParse((string)ht0["tapjoyAdCount"], out stats.tapjoyAdCount);
			long.TryParse((string)ht0["tapjoyAdSpend"], out stats.tapjoyAdSpend);
			InvariantParse.TryParse((string)ht0["wakuwakuAction"], out stats.wakuwakuAction);
			InvariantParse.TryParse((string)ht0["wakuwakuCount"], out stats.wakuwakuCount);
		}
		catch (Exception ex)
		{
			UnityEngine.Debug.LogError("FromTblMarketStatistics:" + ex.ToString());
		}
	}

	#endregion
}
