/*
 * Keeps lifetime player statistics: totals, streaks, a daily score that resets at a fixed UTC
 * hour, per-stage sums, skill use counts, viewed help IDs, play time and currency counters.
 * Combine adds one stage's StageStatistics into the running sums and passes each sum to a clip.
 * Serialize turns everything into key/value pairs for SaveData's Statistics section, and
 * Deserialize reads them back by the same key strings. Skill counts are stored under their skill
 * IDs as keys, and help IDs as one comma-joined value.
 */
using System.Collections.Generic;
using System.Text;

public sealed class Statistics
{
		const int COUNT_MAX = 10000000;

		/// <summary>
		/// Upper bound for the int counters, a little below int.MaxValue (2,147,483,647).
		/// </summary>
		const int MAX_NUM = 2100000000;

		/// <summary>
		/// The same bound as a long, used for arrowFire.
		/// </summary>
		const long MAX_NUMLONG = 2100000000L;

		// Total
		public int energyTotal;					//プレイヤーが使用した累計回収エナジー量

		public int countStageClear;				//ステージクリア回数

		public int countLogin;					//ログイン回数

		public int continuousClear;				//何回連続で将軍が生き残ったか

		public int continuousGameover;			//何回連続でゲームオーバーしているか

		public long todayTotalScore;			//今日のトータルスコア

		/// <summary>
		/// Next UTC moment at which todayTotalScore resets. Its default of DateTime.MinValue means
		/// the first UpdateTodayTotalScoreDate call resets the score.
		/// </summary>
		private System.DateTime todayTotalScoreUTCDate;
		
		
		//基本、遊んだステージの合計
		public StageStatistics stageStatistics;

		//どのスキルが使用されたか
		private Dictionary<string, int> skillUseCount;

		//ビュー表示したヘルプIDを記録する
		private List<string> helpViewID;

		// 全ての時間
		public long totalPlayTime;				// プレイ時間の合計（MinToMilliSec）

		// ゲーム本体での時間
		public long totalGamePlayTime;			// ゲームプレイ時間の合計（MinToMilliSec）

		public long totalPlayDay;				// ログインしたことのある日数の合計

		/// <summary>
		/// Stored with SaveData.DateTimeFormat and read back by exact parsing.
		/// </summary>
		public System.DateTime totalPlayDayDate;// 最後にログインしたDateTime

		public long buySoftCurrency;

		public long buyHardCurrency;

		public long getSoftCurrency;

		public long getHardCurrency;

		public long useSoftCurrency;

		public long useHardCurrency;

		public long totalSpend;  //課金総額

		public int tapjoyOfferwallCount;

		public long tapjoyOfferwallSpend;

		public int tapjoyAdCount;

		public long tapjoyAdSpend;


		public int wakuwakuCount;		//わくわくボタンが表示された回数

		public int wakuwakuAction;

		/// <summary>
		/// Starts with empty collections. Deserialize later replaces stageStatistics and
		/// skillUseCount but merges into helpViewID.
		/// </summary>
		public Statistics()
		{
				stageStatistics = new StageStatistics();
				skillUseCount = new Dictionary<string, int>();
				helpViewID = new List<string>();
		}


		public int HelpViewCount
		{
				get
				{
						return helpViewID.Count;
				}
		}

		/// <summary>
		/// Adds each counter from one stage into the lifetime sums and keeps the larger
		/// artilleyDefeatInOne. It then passes every sum to ValueClip.Clip with the range
		/// 0..MAX_NUM, and currency to its own Clip.
		/// </summary>
		public void Combine(StageStatistics stage)
		{
				this.stageStatistics.defeatUnit += stage.defeatUnit;
				this.stageStatistics.defeatShogun += stage.defeatShogun;
				this.stageStatistics.defeatFormation += stage.defeatFormation;
				this.stageStatistics.defeatFormationComplete += stage.defeatFormationComplete;
				this.stageStatistics.defeatBoss += stage.defeatBoss;
				this.stageStatistics.defeatUnitArcher += stage.defeatUnitArcher;
				this.stageStatistics.defeatUnitTeppou += stage.defeatUnitTeppou;
				this.stageStatistics.defeatUnitPoison += stage.defeatUnitPoison;
				this.stageStatistics.countPanic += stage.countPanic;
				this.stageStatistics.lostReinforceUnit += stage.lostReinforceUnit;
				this.stageStatistics.currency.softCurrency += stage.currency.softCurrency;
				this.stageStatistics.currency.hardCurrency += stage.currency.hardCurrency;
				this.stageStatistics.arrowFire += stage.arrowFire;
				// A best-of value, kept as a maximum rather than a sum: stored 4 with stage 7
				// gives 7, and stored 7 with stage 4 keeps 7.
				if (stage.artilleyDefeatInOne > this.stageStatistics.artilleyDefeatInOne)
				{
						this.stageStatistics.artilleyDefeatInOne = stage.artilleyDefeatInOne;
				}

				// Clipping comes after the sums; for example, defeatUnit 2,099,999,990 plus 20
				// gives 2,100,000,010, above the MAX_NUM upper bound passed here.
				ValueClip.Clip(ref this.stageStatistics.defeatUnit, 0, MAX_NUM);
				ValueClip.Clip(ref this.stageStatistics.defeatShogun, 0, MAX_NUM);
				ValueClip.Clip(ref this.stageStatistics.defeatFormation, 0, MAX_NUM);
				ValueClip.Clip(ref this.stageStatistics.defeatFormationComplete, 0, MAX_NUM);
				ValueClip.Clip(ref this.stageStatistics.defeatBoss, 0, MAX_NUM);
				ValueClip.Clip(ref this.stageStatistics.defeatUnitArcher, 0, MAX_NUM);
				ValueClip.Clip(ref this.stageStatistics.defeatUnitTeppou, 0, MAX_NUM);
				ValueClip.Clip(ref this.stageStatistics.defeatUnitPoison, 0, MAX_NUM);
				ValueClip.Clip(ref this.stageStatistics.countPanic, 0, MAX_NUM);
				ValueClip.Clip(ref this.stageStatistics.lostReinforceUnit, 0, MAX_NUM);
				this.stageStatistics.currency.Clip();

				ValueClip.Clip(ref this.stageStatistics.arrowFire, 0L, MAX_NUMLONG);
				ValueClip.Clip(ref this.stageStatistics.artilleyDefeatInOne, 0, MAX_NUM);
				
		}

		/// <summary>
		/// An ID that has never been set reads as 0.
		/// </summary>
		public int GetSkillUseCount(string skill_id)
		{
				int val;
				if (skillUseCount.TryGetValue(skill_id, out val) == false)
				{
						return 0;
				}
				return val;
		}

		/// <summary>
		/// Adds a new entry or overwrites an existing one after passing the value through
		/// ValueClip.Clip with the range 0..MAX_NUM.
		/// </summary>
		public void SetSkillUseCount(string skill_id, int value)
		{
				ValueClip.Clip(ref value, 0, MAX_NUM);
				skillUseCount[skill_id] = value; 
		}

		/// <summary>
		/// Repeated IDs are ignored, so HelpViewCount counts distinct IDs.
		/// </summary>
		public void SetHelpView(string help_id)
		{
				if (helpViewID.Contains(help_id) == false)
				{
						helpViewID.Add(help_id);
				}

		}

		public bool IsHelpView(string help_id)
		{
				return helpViewID.Contains(help_id);
		}

		/// <summary>
		/// Once the current UTC time reaches the stored moment, this zeroes todayTotalScore and
		/// schedules the next reset at App.TODAYSCORE_RESETOFFSET_HOUR UTC: today if that hour is
		/// still ahead, otherwise tomorrow. With an offset hour of 5, a call at 07:30 UTC schedules
		/// tomorrow 05:00, and a call at 03:00 UTC schedules today 05:00. Calls made before the
		/// stored moment change nothing.
		/// </summary>
		public void UpdateTodayTotalScoreDate()
		{
				System.DateTime now = System.DateTime.UtcNow;
				if (now >= todayTotalScoreUTCDate)
				{
						todayTotalScore = 0;
						System.DateTime date = new System.DateTime(now.Year, now.Month, now.Day, App.TODAYSCORE_RESETOFFSET_HOUR, 0, 0, 0, System.DateTimeKind.Utc);
						if (now.Hour >= App.TODAYSCORE_RESETOFFSET_HOUR)
						{
								date = date.AddDays(1);  
						}
						todayTotalScoreUTCDate = date;
				}
		}

	#region Serialize

	/// <summary>
	/// Clips energyTotal, countStageClear and countLogin in place first, so calling Serialize also
	/// changes those fields. The key strings here are the file format. Each must match Deserialize
	/// exactly, including spellings such as stage_defeatuniteppou and stage_defeatuniposion, or the
	/// stored values stop loading.
	/// </summary>
	public List<KeyValuePair<string, string>> Serialize()
	{
			
			ValueClip.Clip(ref energyTotal, 0, MAX_NUM);
			ValueClip.Clip(ref countStageClear, 0, MAX_NUM);
			ValueClip.Clip(ref countLogin, 0, MAX_NUM);

			System.Globalization.DateTimeFormatInfo dtfi = System.Globalization.DateTimeFormatInfo.InvariantInfo;
			List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
			list.Add(new KeyValuePair<string, string>("energyTotal", energyTotal.ToString()));
			list.Add(new KeyValuePair<string, string>("countStageClear", countStageClear.ToString()));
			list.Add(new KeyValuePair<string, string>("countLogin", countLogin.ToString()));
			list.Add(new KeyValuePair<string, string>("continuousClear", continuousClear.ToString()));
			list.Add(new KeyValuePair<string, string>("continuousGameover", continuousGameover.ToString()));
			list.Add(new KeyValuePair<string, string>("todayTotalScore", todayTotalScore.ToString()));
			// Formatted with the invariant culture, so the text is the same whatever the device
			// locale.
			list.Add(new KeyValuePair<string, string>("todayTotalScoreUTCDate", todayTotalScoreUTCDate.ToString(SaveData.DateTimeFormat, dtfi)));

		// Stage
			list.Add(new KeyValuePair<string, string>("stage_defeatunit", stageStatistics.defeatUnit.ToString()));
			list.Add(new KeyValuePair<string, string>("stage_defeatshogun", stageStatistics.defeatShogun.ToString()));
			list.Add(new KeyValuePair<string, string>("stage_defeatformation", stageStatistics.defeatFormation.ToString()));
			list.Add(new KeyValuePair<string, string>("stage_defeatformationcomplete", stageStatistics.defeatFormationComplete.ToString()));
			list.Add(new KeyValuePair<string, string>("stage_defeatBoss", stageStatistics.defeatBoss.ToString()));
			list.Add(new KeyValuePair<string, string>("stage_defeatunitarcher", stageStatistics.defeatUnitArcher.ToString()));
			list.Add(new KeyValuePair<string, string>("stage_defeatuniteppou", stageStatistics.defeatUnitTeppou.ToString()));
			list.Add(new KeyValuePair<string, string>("stage_defeatuniposion", stageStatistics.defeatUnitPoison.ToString()));
			list.Add(new KeyValuePair<string, string>("stage_countpanic", stageStatistics.countPanic.ToString()));
			list.Add(new KeyValuePair<string, string>("stage_softcurrency", stageStatistics.currency.softCurrency.ToString()));
			list.Add(new KeyValuePair<string, string>("stage_hardcurrency", stageStatistics.currency.hardCurrency.ToString()));
			list.Add(new KeyValuePair<string, string>("stage_arrowfire", stageStatistics.arrowFire.ToString()));
			list.Add(new KeyValuePair<string, string>("stage_artilleydefeatinone", stageStatistics.artilleyDefeatInOne.ToString()));

		// Time
			list.Add(new KeyValuePair<string, string>("totalPlayTime", this.totalPlayTime.ToString()));
			list.Add(new KeyValuePair<string, string>("totalGamePlayTime", this.totalGamePlayTime.ToString()));
			list.Add(new KeyValuePair<string, string>("totalPlayDay", this.totalPlayDay.ToString()));
			list.Add(new KeyValuePair<string, string>("totalPlayDayDate", this.totalPlayDayDate.ToString(SaveData.DateTimeFormat, dtfi)));

		// Currency
			list.Add(new KeyValuePair<string, string>("buySoftCurrency", this.buySoftCurrency.ToString()));
			list.Add(new KeyValuePair<string, string>("buyHardCurrency", this.buyHardCurrency.ToString()));
			list.Add(new KeyValuePair<string, string>("getSoftCurrency", this.getSoftCurrency.ToString()));
			list.Add(new KeyValuePair<string, string>("getHardCurrency", this.getHardCurrency.ToString()));
			list.Add(new KeyValuePair<string, string>("useSoftCurrency", this.useSoftCurrency.ToString()));
			list.Add(new KeyValuePair<string, string>("useHardCurrency", this.useHardCurrency.ToString()));
			list.Add(new KeyValuePair<string, string>("totalSpend", this.totalSpend.ToString()));

		// App
			list.Add(new KeyValuePair<string, string>("tapjoyOfferwallCount", this.tapjoyOfferwallCount.ToString()));
			list.Add(new KeyValuePair<string, string>("tapjoyOfferwallSpend", this.tapjoyOfferwallSpend.ToString()));
			list.Add(new KeyValuePair<string, string>("tapjoyAdCount", this.tapjoyAdCount.ToString()));
			list.Add(new KeyValuePair<string, string>("tapjoyAdSpend", this.tapjoyAdSpend.ToString()));
			list.Add(new KeyValuePair<string, string>("wakuwakuCount", this.wakuwakuCount.ToString()));
			list.Add(new KeyValuePair<string, string>("wakuwakuAction", this.wakuwakuAction.ToString()));

		//Skill使用回数
			foreach (KeyValuePair<string, int> item in skillUseCount)
			{
					list.Add(new KeyValuePair<string, string>(item.Key, item.Value.ToString()));
			}



		//ヘルプ表示履歴
			if (helpViewID.Count > 0)
			{
					StringBuilder sb = new StringBuilder(16 * 1024);
					
					sb.Append(helpViewID[0]);
					for (int i = 1; i < helpViewID.Count; i++)
					{
							sb.Append(",");
							sb.Append(helpViewID[i]);
					}
					list.Add(new KeyValuePair<string, string>("helpViewID", sb.ToString()));
			}
			return list;
	}

	/**
	 * デシリアライズ
	 */
	public void Deserialize(List<KeyValuePair<string, string>> list)
	{
			int temp;
			char[] split_char = new char[] { ',' };
			// Fresh stageStatistics and skill map, so any of their entries missing from the list
			// read as zero. The other fields and helpViewID keep their current values when their
			// key is absent.
			stageStatistics = new StageStatistics();
			skillUseCount = new Dictionary<string, int>();

			System.Globalization.DateTimeFormatInfo dtfi = System.Globalization.DateTimeFormatInfo.InvariantInfo;
			foreach (KeyValuePair<string, string> pair in list)
			{
					if (pair.Key == "energyTotal")
					{
							// Total
							InvariantParse.TryParse(pair.Value, out this.energyTotal);
					}
					else if (pair.Key == "countStageClear")
					{
							InvariantParse.TryParse(pair.Value, out this.countStageClear);
					}
					else if (pair.Key == "countLogin")
					{
							InvariantParse.TryParse(pair.Value, out this.countLogin);
					}
					else if (pair.Key == "continuousClear")
					{
							InvariantParse.TryParse(pair.Value, out this.continuousClear);
					}
					else if (pair.Key == "continuousGameover")
					{
							InvariantParse.TryParse(pair.Value, out this.continuousGameover);
					}
					else if (pair.Key == "todayTotalScore")
					{
							// long.TryParse stores 0 when the value does not parse; the same holds
							// for the other long fields below.
							long.TryParse(pair.Value, out this.todayTotalScore);
					}
					else if (pair.Key == "todayTotalScoreUTCDate")
					{
							// Parsed leniently with the invariant culture and returned as UTC. A
							// failed parse stores DateTime.MinValue, so the next
							// UpdateTodayTotalScoreDate resets the daily score.
							System.DateTime.TryParse(pair.Value, dtfi, System.Globalization.DateTimeStyles.AssumeUniversal | System.Globalization.DateTimeStyles.AdjustToUniversal, out this.todayTotalScoreUTCDate);
					}
					else if (pair.Key == "stage_defeatunit")
					{
							InvariantParse.TryParse(pair.Value, out this.stageStatistics.defeatUnit);
					}
					else if (pair.Key == "stage_defeatshogun")
					{
							InvariantParse.TryParse(pair.Value, out this.stageStatistics.defeatShogun);
					}
					else if (pair.Key == "stage_defeatformation")
					{
							InvariantParse.TryParse(pair.Value, out this.stageStatistics.defeatFormation);
					}
					else if (pair.Key == "stage_defeatformationcomplete")
					{
							InvariantParse.TryParse(pair.Value, out this.stageStatistics.defeatFormationComplete);
					}
					else if (pair.Key == "stage_defeatBoss")
					{
							InvariantParse.TryParse(pair.Value, out this.stageStatistics.defeatBoss);
					}
					else if (pair.Key == "stage_defeatunitarcher")
					{
							InvariantParse.TryParse(pair.Value, out this.stageStatistics.defeatUnitArcher);
					}
					else if (pair.Key == "stage_defeatuniteppou")
					{
							InvariantParse.TryParse(pair.Value, out this.stageStatistics.defeatUnitTeppou);
					}
					else if (pair.Key == "stage_defeatuniposion")
					{
							InvariantParse.TryParse(pair.Value, out this.stageStatistics.defeatUnitPoison);
					}
					else if (pair.Key == "stage_countpanic")
					{
							InvariantParse.TryParse(pair.Value, out this.stageStatistics.countPanic);
					}
					else if (pair.Key == "stage_softcurrency")
					{
							// Convert.ToInt32 throws on a non-numeric value; during SaveData.Load,
							// that exception makes loadfile return ERROR.
							this.stageStatistics.currency.softCurrency = System.Convert.ToInt32(pair.Value);
					}
					else if (pair.Key == "stage_hardcurrency")
					{
							this.stageStatistics.currency.hardCurrency = System.Convert.ToInt32(pair.Value);
					}
					else if (pair.Key == "stage_arrowfire")
					{
							long.TryParse(pair.Value, out this.stageStatistics.arrowFire);
					}
					else if (pair.Key == "stage_artilleydefeatinone")
					{
							InvariantParse.TryParse(pair.Value, out this.stageStatistics.artilleyDefeatInOne);
					}
					else if (pair.Key == "totalPlayTime")
					{
							long.TryParse(pair.Value, out this.totalPlayTime);
					}
					else if (pair.Key == "totalGamePlayTime")
					{
							long.TryParse(pair.Value, out this.totalGamePlayTime);
					}
					else if (pair.Key == "totalPlayDay")
					{
							long.TryParse(pair.Value, out this.totalPlayDay);
					}
					else if (pair.Key == "totalPlayDayDate")
					{
							// Exact parse with SaveData.DateTimeFormat; a value that does not
							// match stores DateTime.MinValue.
							System.DateTime.TryParseExact(pair.Value, SaveData.DateTimeFormat, dtfi, global::System.Globalization.DateTimeStyles.AssumeUniversal | global::System.Globalization.DateTimeStyles.AdjustToUniversal, out this.totalPlayDayDate);
					}
					else if (pair.Key == "buySoftCurrency")
					{
							long.TryParse(pair.Value, out this.buySoftCurrency);
					}
					else if (pair.Key == "buyHardCurrency")
					{
							long.TryParse(pair.Value, out this.buyHardCurrency);
					}
					else if (pair.Key == "getSoftCurrency")
					{
							long.TryParse(pair.Value, out this.getSoftCurrency);
					}
					else if (pair.Key == "getHardCurrency")
					{
							long.TryParse(pair.Value, out this.getHardCurrency);
					}
					else if (pair.Key == "useSoftCurrency")
					{
							long.TryParse(pair.Value, out this.useSoftCurrency);
					}
					else if (pair.Key == "useHardCurrency")
					{
							long.TryParse(pair.Value, out this.useHardCurrency);
					}
					else if (pair.Key == "totalSpend")
					{
							long.TryParse(pair.Value, out this.totalSpend);
					}
					else if (pair.Key == "tapjoyOfferwallCount")
					{
							InvariantParse.TryParse(pair.Value, out this.tapjoyOfferwallCount);
					}
					else if (pair.Key == "tapjoyOfferwallSpend")
					{
							long.TryParse(pair.Value, out this.tapjoyOfferwallSpend);
					}
					else if (pair.Key == "tapjoyAdCount")
					{
							InvariantParse.TryParse(pair.Value, out this.tapjoyAdCount);
					}
					else if (pair.Key == "tapjoyAdSpend")
					{
							long.TryParse(pair.Value, out this.tapjoyAdSpend);
					}
					else if (pair.Key == "wakuwakuCount")
					{
							InvariantParse.TryParse(pair.Value, out this.wakuwakuCount);
					}
					else if (pair.Key == "wakuwakuAction")
					{
							InvariantParse.TryParse(pair.Value, out this.wakuwakuAction);
					}
					else if (pair.Key == "helpViewID")
					{
							// Merges with the IDs already in memory, skipping duplicates, then
							// sorts, so the stored order is not preserved.
							string[] split = pair.Value.Split(split_char);
							if (split != null && split.Length > 0)
							{
									for (int i = 0; i < split.Length; i++)
									{
											// Load修正 重複したヘルプIDが来た場合にスルー対応
											if (helpViewID.Contains(split[i]) == false)
											{
													helpViewID.Add(split[i]);
											}
									}
							}
							helpViewID.Sort();
					}
					else // それ以外
					{
							// Any other key counts as a skill only if it matches an ID in
							// MiscSettings.SkillUpgradeID and its value parses; all other keys are
							// ignored.
							for (int i = 0; i < MiscSettings.SkillUpgradeID.Length; i++)
							{
									if (pair.Key == MiscSettings.SkillUpgradeID[i])
									{
											if (InvariantParse.TryParse(pair.Value, out temp))
											{
													SetSkillUseCount(pair.Key, temp);
											}
									}
							}
					}
			}
	}
	#endregion
}
