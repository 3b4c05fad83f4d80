/*
 * Keeps one stage's best score, best clear time and clear flag along with a dirty marker, and
 * converts them to and from the key/value pairs that SaveData writes. Reset and the update methods
 * set isDirty to 1, and ClearDirty sets it back to 0.
 */
using System.Collections.Generic;

/// <summary>
/// A value type: a method called on a copy, such as a foreach variable or a value returned by a
/// list indexer, changes only that copy.
/// </summary>
public struct StageRecord
{
		public int stage;

		private static char[] split_char = new char[] { ',' };

		public int score{ get; private set; }

		public float clearTime{ get; private set; }

		public int clearFlag{ get; private set; }

		public int isDirty{ get; set; }

		public void Reset()
		{
				this.score = 0;
				this.clearTime = 0;
				this.clearFlag = 0;
				isDirty = 1;
		}

		/**
		 * スコアの更新
		 * @param newscore 0未満の値なら更新されない
		 * @param newtime 0未満の値なら更新されない
		 * @param flag -1以下の値なら更新されない
		 */
		public void UpdateScore(int newscore, float newtime, int flag)
		{
				// The score only rises. Against 500, a newscore of 800 replaces it and 300 does
				// not, and a negative value never applies.
				if (newscore >= 0 && this.score < newscore)
				{
						this.score = newscore;
				}

				// A clearTime of 0 or less counts as unset, so the first non-negative time is
				// taken and later ones only if faster. Starting from 0, 42.5 gives 42.5; 50 then
				// keeps 42.5; 30 then gives 30.
				if (newtime >= 0 && (this.clearTime <= 0 || this.clearTime > newtime))
				{
						this.clearTime = newtime;
				}

				// Any flag of 0 or above overwrites the stored one; it is not kept as a maximum.
				if (flag >= 0)
				{
						this.clearFlag = flag;
				}

				// Only Deserialize can leave clearFlag negative, and this resets such a value to
				// 0.
				if (this.clearFlag < 0)
				{
						this.clearFlag = 0;
				}
				isDirty = 1;
		}

		/// <summary>
		/// Replaces the score even when the new one is lower: a score of 900 followed by
		/// ForceUpdateScore(500, 1) gives 500. Passing -1 as the time leaves clearTime unchanged.
		/// </summary>
		public void ForceUpdateScore(int newscore, int clearflag)
		{
				this.score = 0;
				UpdateScore(newscore, -1f, clearflag);
		}

		public void ClearDirty()
		{
				isDirty = 0;
		}

		/**
		 * シリアライズ用
		 */

		public List<KeyValuePair<string, string>> Serialize()
		{
				List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
				list.Add(new KeyValuePair<string, string>("stage", stage.ToString()));
				// The order is score, clearFlag, isDirty, clearTime, which Deserialize reads back
				// by position, e.g. 1200,1,1,35.5.
				list.Add(new KeyValuePair<string, string>("data", string.Format("{0},{1},{2},{3}", score, clearFlag, isDirty, clearTime)));
				return list;
		}

		public void Deserialize(List<KeyValuePair<string, string>> list)
		{
				string[] splitdata;
				int tempData;
				float tempf;
				foreach (KeyValuePair<string, string> pair in list)
				{
						if (pair.Key == "data")
						{
								splitdata = pair.Value.Split(split_char);
								// Only a value with exactly four comma-separated parts is applied,
								// and anything else leaves every field as it was. The stage entry
								// is not read here.
								if (splitdata.Length == 4)
								{
										InvariantParse.TryParse(splitdata[0], out tempData);
										this.score = tempData;
										InvariantParse.TryParse(splitdata[1], out tempData);
										this.clearFlag = tempData;
										InvariantParse.TryParse(splitdata[2], out tempData);
										this.isDirty = tempData;
										InvariantParse.TryParse(splitdata[3], out tempf);
										this.clearTime = tempf;
								}
						}
				}
		}
	
}
