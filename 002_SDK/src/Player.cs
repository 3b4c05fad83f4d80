/*
 * Holds one player's saved state and the rules that change it: currency, experience and level,
 * energy with timed recovery, skill deck slots, per-stage records and per-archer and per-skill
 * upgrades. Serialize and Deserialize turn the scalar fields into string pairs, while the upgrade
 * and stage-score Deserialize methods each consume one record's pairs. VerifyRepair clamps values
 * into ranges from App constants and master tables, creates missing upgrade entries and recomputes
 * skill locks. It therefore belongs after loading, and ResetStartedParam calls it for new players.
 * exp, energy and energyMax are stored offset in their backing fields, so all access must go
 * through the properties.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

public sealed class Player
{
	public string player_id;

	public string name;

	public Money money;

	public int level;

	/// <summary>
	/// Holds exp plus App.JammingValue2; read and write it only through the exp property.
	/// </summary>
	private long int_exp;

	public int stageProgress;

	/// <summary>
	/// int_energy and int_energyMax hold their values plus App.JammingValue1.
	/// </summary>
	private int int_energy;

	private int int_energyMax;

	public int energyBoost;

	public DateTime beginStampDate;

	public DateTime lastStampDate;

	public DateTime lastLoginDate;

	public DateTime lastEnergyDate;

	public DateTime lastRealBuyDate;

	public bool isBan;

	public bool isRollback;

	public bool isDelete;

	public DateTime create_at;

	public string[] deckSet;

	public string currentCharacter;

	public StageRecord[] stageRecord;

	/// <summary>
	/// Keyed by upgrade id; entries come from DeserializeArcherUpgrade or are created by
	/// VerifyRepair.
	/// </summary>
	private Dictionary<string, Upgrade> upgrade_archer;

	private Dictionary<string, Upgrade> upgrade_skill;

	/// <summary>
	/// Projected energy including recovery not yet committed; RecoveryEnergy and every energy
	/// change refresh it.
	/// </summary>
	public int energyRecoverying;

	public Player()
	{
		this.create_at = DateTime.UtcNow;
		this.lastLoginDate = DateTime.UtcNow;
		this.money.Zero();
		// Going through the properties leaves the backing fields equal to the offsets, which is
		// what a value of zero means.
		this.exp = 0L;
		this.energy = 0;
		this.energyMax = 0;
		this.energyBoost = 0;
		this.energyRecoverying = 0;
		this.deckSet = new string[App.DECKSET_NUM];
		this.upgrade_archer = new Dictionary<string, Upgrade>();
		this.upgrade_skill = new Dictionary<string, Upgrade>();
		this.currentCharacter = null;
		// Record i describes stage i + 1, so stage numbers are 1-based while the array index is
		// 0-based.
		this.stageRecord = new StageRecord[App.STAGEPROGRESS_MAX];
		for (int i = 0; i < this.stageRecord.Length; i++)
		{
			this.stageRecord[i].stage = i + 1;
		}
		ValueClip.Clip(ref this.create_at, App.DATETIME_MIN_VALUE, DateTime.MaxValue);
		ValueClip.Clip(ref this.lastLoginDate, App.DATETIME_MIN_VALUE, DateTime.MaxValue);
	}

	/// <summary>
	/// The getter subtracts the offset that the setter adds, so exp = 5 stores 5 + JammingValue2
	/// and reads back 5.
	/// </summary>
	public long exp
	{
		get
		{
			return this.int_exp - App.JammingValue2;
		}
		set
		{
			this.int_exp = value + App.JammingValue2;
		}
	}

	public int energy
	{
		get
		{
			return this.int_energy - App.JammingValue1;
		}
		set
		{
			this.int_energy = value + App.JammingValue1;
		}
	}

	public int energyMax
	{
		get
		{
			return this.int_energyMax - App.JammingValue1;
		}
		set
		{
			this.int_energyMax = value + App.JammingValue1;
		}
	}

	/// <summary>
	/// Builds a fresh array in dictionary enumeration order on each call; reordering it does not
	/// touch the dictionary, but the Upgrade objects are the stored ones.
	/// </summary>
	public Upgrade[] Archer
	{
		get
		{
			Upgrade[] array = new Upgrade[this.upgrade_archer.Count];
			int num = 0;
			foreach (KeyValuePair<string, Upgrade> keyValuePair in this.upgrade_archer)
			{
				array[num] = keyValuePair.Value;
				num++;
			}
			return array;
		}
	}

	public Upgrade[] Skill
	{
		get
		{
			Upgrade[] array = new Upgrade[this.upgrade_skill.Count];
			int num = 0;
			foreach (KeyValuePair<string, Upgrade> keyValuePair in this.upgrade_skill)
			{
				array[num] = keyValuePair.Value;
				num++;
			}
			return array;
		}
	}

	/// <summary>
	/// Returns null for an unknown id instead of throwing.
	/// </summary>
	public Upgrade UpgradeArcher(string id)
	{
		Upgrade result;
		if (this.upgrade_archer.TryGetValue(id, out result))
		{
			return result;
		}
		return null;
	}

	public Upgrade UpgradeSkill(string id)
	{
		Upgrade result;
		if (this.upgrade_skill.TryGetValue(id, out result))
		{
			return result;
		}
		return null;
	}

	/// <summary>
	/// Unlocks the skill when any master parameter row has level no higher than the skill's level
	/// and unlockLevel no higher than the player's level. For a row (level 1, unlockLevel 5), a
	/// level 1 skill stays locked at player level 4 and unlocks at 5.
	/// </summary>
	public void UpdateSkillUnlock(string id)
	{
		Upgrade upgrade = this.UpgradeSkill(id);
		if (upgrade == null)
		{
			return;
		}
		MasterSkillLevelUp masterSkillLevelUp = MasterSkillLevelUp.Get(id);
		if (masterSkillLevelUp == null)
		{
			return;
		}
		// Defaults to locked, so a master entry with no rows keeps the skill locked. The method
		// does nothing when the skill or its master entry is missing.
		bool locked = true;
		for (int i = 0; i < masterSkillLevelUp.parameter.Length; i++)
		{
			if (upgrade.level >= masterSkillLevelUp.parameter[i].level && this.level >= masterSkillLevelUp.parameter[i].unlockLevel)
			{
				locked = false;
			}
		}
		upgrade.locked = locked;
	}

	/// <summary>
	/// Sets up a new player: first master level, full energy, starting currency and current dates,
	/// with both stamp dates on App.BEGIN_STAMP_INIT_DATE.
	/// </summary>
	public void ResetStartedParam()
	{
		MasterPlayerLevelUp firstLevel = MasterPlayerLevelUp.FirstLevel;
		this.level = firstLevel.level;
		this.energyMax = firstLevel.energyMax;
		// energyMax must be assigned first so that energy copies the new maximum.
		this.energy = this.energyMax;
		this.money.softCurrency = 1000;
		this.money.hardCurrency = 5;
		DateTime value = DateTime.UtcNow;
		this.lastLoginDate = value;
		this.lastEnergyDate = value;
		this.lastRealBuyDate = value;
		this.beginStampDate = App.BEGIN_STAMP_INIT_DATE;
		this.lastStampDate = App.BEGIN_STAMP_INIT_DATE;
		this.create_at = value;
		// VerifyRepair creates an upgrade entry for every master skill and sets its lock state,
		// which the indexer below depends on.
		this.VerifyRepair();
		if (MiscSettings.InitialSkills != null)
		{
			for (int i = 0; i < MiscSettings.InitialSkills.Length; i++)
			{
				// The indexer throws KeyNotFoundException for an initial skill id with no master
				// entry.
				Upgrade upgrade = this.upgrade_skill[MiscSettings.InitialSkills[i]];
				if (upgrade != null && !upgrade.locked)
				{
					// Each unlocked initial skill overwrites slot 0, so the last unlocked one in
					// the list ends up in the deck.
					this.deckSet[0] = MiscSettings.InitialSkills[i];
				}
			}
		}
	}

	/// <summary>
	/// Forces all fields into valid ranges and fills in missing upgrades. The result is false on
	/// every path.
	/// </summary>
	public bool VerifyRepair()
	{
		DateTime value = DateTime.UtcNow;
		// Login, energy and purchase dates may lie up to two years ahead, while the stamp dates
		// are capped at the current time.
		DateTime max = value.AddYears(2);
		ValueClip.Clip(ref this.lastLoginDate, App.DATETIME_MIN_VALUE, max);
		ValueClip.Clip(ref this.lastEnergyDate, App.DATETIME_MIN_VALUE, max);
		ValueClip.Clip(ref this.lastRealBuyDate, App.DATETIME_MIN_VALUE, max);
		ValueClip.Clip(ref this.beginStampDate, App.DATETIME_MIN_VALUE, value);
		ValueClip.Clip(ref this.lastStampDate, App.DATETIME_MIN_VALUE, value);
		MasterPlayerLevelUp firstLevel = MasterPlayerLevelUp.FirstLevel;
		MasterPlayerLevelUp lastLevel = MasterPlayerLevelUp.LastLevel;
		ValueClip.Clip(ref this.level, firstLevel.level, lastLevel.level);
		long num = this.exp;
		ValueClip.Clip(ref num, 0L, App.EXP_MAX);
		this.exp = num;
		ValueClip.Clip(ref this.stageProgress, 0, App.STAGEPROGRESS_MAX);
		// Energy is clamped against energyMax as it stands, so energyMax has to be loaded before
		// this runs.
		int value2 = this.energy;
		ValueClip.Clip(ref value2, 0, this.energyMax);
		this.energy = value2;
		value2 = this.money.softCurrency;
		ValueClip.Clip(ref value2, 0, App.SOFTCURRENCY_MAX);
		this.money.softCurrency = value2;
		value2 = this.money.hardCurrency;
		ValueClip.Clip(ref value2, 0, App.HARDCURRENCY_MAX);
		this.money.hardCurrency = value2;
		MasterArcherLevelUp[] all = MasterArcherLevelUp.GetAll();
		for (int i = 0; i < all.Length; i++)
		{
			if (!this.upgrade_archer.ContainsKey(all[i].type))
			{
				this.upgrade_archer.Add(all[i].type, new Upgrade(all[i].type));
			}
			Upgrade upgrade = this.upgrade_archer[all[i].type];
			// When the first row's expType is INVALID, its level is a floor raised onto the
			// upgrade, e.g. a level 0 upgrade becomes that row's level.
			if (all[i].parameter[0].expType == ItemType.INVALID && upgrade.level < all[i].parameter[0].level)
			{
				upgrade.level = all[i].parameter[0].level;
			}
			// Archer levels cannot go below 1, while skill levels below may be 0.
			ValueClip.Clip(ref upgrade.level, 1, all[i].levelMax);
		}
		MasterSkillLevelUp[] all2 = MasterSkillLevelUp.GetAll();
		for (int j = 0; j < all2.Length; j++)
		{
			if (!this.upgrade_skill.ContainsKey(all2[j].skill_id))
			{
				this.upgrade_skill.Add(all2[j].skill_id, new Upgrade(all2[j].skill_id));
			}
			Upgrade upgrade2 = this.upgrade_skill[all2[j].skill_id];
			if (all2[j].parameter[0].expType == ItemType.INVALID && upgrade2.level < all2[j].parameter[0].level)
			{
				upgrade2.level = all2[j].parameter[0].level;
			}
			ValueClip.Clip(ref upgrade2.level, 0, all2[j].levelMax);
			// Locks are recomputed after the level clamp so that they reflect the repaired level.
			this.UpdateSkillUnlock(all2[j].skill_id);
		}
		int num2;
		// Any deck slot naming an id with no master skill is cleared to null.
		for (int k = 0; k < this.deckSet.Length; k++)
		{
			num2 = 0;
			if (this.deckSet[k] != null)
			{
				for (int l = 0; l < all2.Length; l++)
				{
					if (this.deckSet[k] == all2[l].skill_id)
					{
						num2++;
					}
				}
				if (num2 == 0)
				{
					this.deckSet[k] = null;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Produces name/value pairs that Deserialize reads back. Dates use SaveData.DateTimeFormat
	/// with invariant culture, and null deck slots and a null currentCharacter are left out.
	/// </summary>
	public List<KeyValuePair<string, string>> Serialize()
	{
		List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
		DateTimeFormatInfo invariantInfo = DateTimeFormatInfo.InvariantInfo;
		list.Add(new KeyValuePair<string, string>("player_id", this.player_id));
		list.Add(new KeyValuePair<string, string>("name", this.name));
		list.Add(new KeyValuePair<string, string>("level", this.level.ToString()));
		list.Add(new KeyValuePair<string, string>("exp", this.exp.ToString()));
		list.Add(new KeyValuePair<string, string>("stageProgress", this.stageProgress.ToString()));
		list.Add(new KeyValuePair<string, string>("money_softcurrency", this.money.softCurrency.ToString()));
		list.Add(new KeyValuePair<string, string>("money_hardcurrency", this.money.hardCurrency.ToString()));
		list.Add(new KeyValuePair<string, string>("energy", this.energy.ToString()));
		list.Add(new KeyValuePair<string, string>("energyMax", this.energyMax.ToString()));
		list.Add(new KeyValuePair<string, string>("beginStampDate", this.beginStampDate.ToString(SaveData.DateTimeFormat, invariantInfo)));
		list.Add(new KeyValuePair<string, string>("lastStampDate", this.lastStampDate.ToString(SaveData.DateTimeFormat, invariantInfo)));
		list.Add(new KeyValuePair<string, string>("lastLoginDate", this.lastLoginDate.ToString(SaveData.DateTimeFormat, invariantInfo)));
		list.Add(new KeyValuePair<string, string>("lastEnergyDate", this.lastEnergyDate.ToString(SaveData.DateTimeFormat, invariantInfo)));
		list.Add(new KeyValuePair<string, string>("lastRealBuyDate", this.lastRealBuyDate.ToString(SaveData.DateTimeFormat, invariantInfo)));
		list.Add(new KeyValuePair<string, string>("create_at", this.create_at.ToString(SaveData.DateTimeFormat, invariantInfo)));
		if (this.currentCharacter != null)
		{
			list.Add(new KeyValuePair<string, string>("currentCharacter", this.currentCharacter));
		}
		for (int i = 0; i < this.deckSet.Length; i++)
		{
			if (this.deckSet[i] != null)
			{
				string key = string.Format("deckset_{0}", i);
				list.Add(new KeyValuePair<string, string>(key, this.deckSet[i].ToString()));
			}
		}
		return list;
	}

	/// <summary>
	/// Sets fields by key in any order and ignores unknown keys. Values are not clamped here, so
	/// VerifyRepair is needed afterwards, and a bad number or date makes Convert or ParseExact
	/// throw.
	/// </summary>
	public void Deserialize(List<KeyValuePair<string, string>> list)
	{
		// Cleared first because Serialize omits a null currentCharacter; deck slots are not
		// cleared, so slots absent from the list keep their earlier values.
		this.currentCharacter = null;
		DateTimeFormatInfo invariantInfo = DateTimeFormatInfo.InvariantInfo;
		foreach (KeyValuePair<string, string> keyValuePair in list)
		{
			if (keyValuePair.Key == "player_id")
			{
				this.player_id = keyValuePair.Value;
			}
			else if (keyValuePair.Key == "name")
			{
				this.name = keyValuePair.Value;
			}
			else if (keyValuePair.Key == "money_softcurrency")
			{
				this.money.softCurrency = Convert.ToInt32(keyValuePair.Value);
			}
			else if (keyValuePair.Key == "money_hardcurrency")
			{
				this.money.hardCurrency = Convert.ToInt32(keyValuePair.Value);
			}
			else if (keyValuePair.Key == "level")
			{
				this.level = Convert.ToInt32(keyValuePair.Value);
			}
			else if (keyValuePair.Key == "exp")
			{
				this.exp = Convert.ToInt64(keyValuePair.Value);
			}
			else if (keyValuePair.Key == "stageProgress")
			{
				this.stageProgress = Convert.ToInt32(keyValuePair.Value);
			}
			else if (keyValuePair.Key == "energy")
			{
				this.energy = Convert.ToInt32(keyValuePair.Value);
				// After a load the projected energy matches the stored energy until RecoveryEnergy
				// runs.
				this.energyRecoverying = this.energy;
			}
			else if (keyValuePair.Key == "energyMax")
			{
				this.energyMax = Convert.ToInt32(keyValuePair.Value);
			}
			else if (keyValuePair.Key == "beginStampDate")
			{
				this.beginStampDate = DateTime.ParseExact(keyValuePair.Value, SaveData.DateTimeFormat, invariantInfo, DateTimeStyles.AdjustToUniversal);
			}
			else if (keyValuePair.Key == "lastStampDate")
			{
				this.lastStampDate = DateTime.ParseExact(keyValuePair.Value, SaveData.DateTimeFormat, invariantInfo, DateTimeStyles.AdjustToUniversal);
			}
			else if (keyValuePair.Key == "lastLoginDate")
			{
				this.lastLoginDate = DateTime.ParseExact(keyValuePair.Value, SaveData.DateTimeFormat, invariantInfo, DateTimeStyles.AdjustToUniversal);
			}
			else if (keyValuePair.Key == "lastEnergyDate")
			{
				this.lastEnergyDate = DateTime.ParseExact(keyValuePair.Value, SaveData.DateTimeFormat, invariantInfo, DateTimeStyles.AdjustToUniversal);
			}
			else if (keyValuePair.Key == "lastRealBuyDate")
			{
				this.lastRealBuyDate = DateTime.ParseExact(keyValuePair.Value, SaveData.DateTimeFormat, invariantInfo, DateTimeStyles.AdjustToUniversal);
			}
			else if (keyValuePair.Key == "create_at")
			{
				this.create_at = DateTime.ParseExact(keyValuePair.Value, SaveData.DateTimeFormat, invariantInfo, DateTimeStyles.AdjustToUniversal);
			}
			else if (keyValuePair.Key == "currentCharacter")
			{
				this.currentCharacter = keyValuePair.Value;
			}
			else if (keyValuePair.Key.Contains("deckset_"))
			{
				int num = -1;
				// The text after the 8-character "deckset_" prefix is the slot index, e.g.
				// "deckset_2" writes deckSet[2].
				InvariantParse.TryParse(keyValuePair.Key.Substring(8), out num);
				// Only indices from 0 to deckSet.Length - 1 are stored, and other slots are
				// skipped.
				if (num >= 0 && num < this.deckSet.Length)
				{
					this.deckSet[num] = keyValuePair.Value;
				}
			}
		}
	}

	/// <summary>
	/// Takes the first "id" pair, lets a new Upgrade read the whole list, and adds it. An id
	/// already present keeps its existing entry, and the search stops after the first id.
	/// </summary>
	public void DeserializeArcherUpgrade(List<KeyValuePair<string, string>> list)
	{
		foreach (KeyValuePair<string, string> keyValuePair in list)
		{
			if (keyValuePair.Key == "id")
			{
				if (!this.upgrade_archer.ContainsKey(keyValuePair.Value))
				{
					Upgrade upgrade = new Upgrade(keyValuePair.Value);
					upgrade.Deserialize(list);
					this.upgrade_archer.Add(keyValuePair.Value, upgrade);
				}
				break;
			}
		}
	}

	public void DeserializeSkillUpgrade(List<KeyValuePair<string, string>> list)
	{
		foreach (KeyValuePair<string, string> keyValuePair in list)
		{
			if (keyValuePair.Key == "id")
			{
				if (!this.upgrade_skill.ContainsKey(keyValuePair.Value))
				{
					Upgrade upgrade = new Upgrade(keyValuePair.Value);
					upgrade.Deserialize(list);
					this.upgrade_skill.Add(keyValuePair.Value, upgrade);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Every "stage" pair with a number from 1 to STAGEPROGRESS_MAX hands the whole list to that
	/// stage's record. The first out-of-range stage ends the scan.
	/// </summary>
	public void DeserializeStageScore(List<KeyValuePair<string, string>> list)
	{
		foreach (KeyValuePair<string, string> keyValuePair in list)
		{
			if (keyValuePair.Key == "stage")
			{
				int num;
				InvariantParse.TryParse(keyValuePair.Value, out num);
				if (num <= 0 || num > App.STAGEPROGRESS_MAX)
				{
					break;
				}
				this.stageRecord[num - 1].Deserialize(list);
			}
		}
	}

	/// <summary>
	/// Counts one energy point per PLAYER_ENERGY_RECOVERY_PERIOD seconds since lastEnergyDate, and
	/// sets time to the seconds left until the next point, or -1 once full. It returns false only
	/// when energy was already full, and it commits the result only when recovery is true.
	/// </summary>
	public bool RecoveryEnergy(DateTime now, bool recovery, out int time)
	{
		if (this.energy >= this.energyMax)
		{
			time = -1;
			this.energyRecoverying = this.energy;
			if (recovery)
			{
				this.lastEnergyDate = now;
			}
			return false;
		}
		int num = this.energy;
		DateTime dateTime = this.lastEnergyDate;
		DateTime dateTime2 = this.lastEnergyDate;
		dateTime2 = dateTime2.AddSeconds((double)App.PLAYER_ENERGY_RECOVERY_PERIOD);
		// For a period of 300 s, lastEnergyDate T, now T+660 s and energy 3 of 10, points are
		// gained at T+300 and T+600. The next point at T+900 is 240 s away.
		while (dateTime2 <= now)
		{
			num++;
			if (num >= this.energyMax)
			{
				time = -1;
				this.energyRecoverying = this.energyMax;
				if (recovery)
				{
					this.energy = this.energyMax;
					this.lastEnergyDate = now;
				}
				return true;
			}
			dateTime = dateTime2;
			dateTime2 = dateTime2.AddSeconds((double)App.PLAYER_ENERGY_RECOVERY_PERIOD);
		}
		// The step boundaries after now make time positive, e.g. 240 in the example above.
		TimeSpan timeSpan = dateTime2 - now;
		time = (int)timeSpan.TotalSeconds;
		this.energyRecoverying = num;
		if (recovery)
		{
			// The last reached boundary is stored rather than now, so partial progress toward the
			// next point carries over; in the example lastEnergyDate becomes T+600 and energy 5.
			this.lastEnergyDate = dateTime;
			this.energy = num;
		}
		return true;
	}

	/// <summary>
	/// Adds or removes energy but keeps the result between 0 and energyMax, so it cannot overfill.
	/// </summary>
	public void IncreaseEnergy(int eng)
	{
		int value = this.energy + eng;
		ValueClip.Clip(ref value, 0, this.energyMax);
		this.energy = value;
		this.energyRecoverying = value;
	}

	/// <summary>
	/// Spends energyBoost before energy and fails without change if both together fall short. With
	/// energy 5, boost 3 and point 4, boost covers 3 and energy drops to 4.
	/// </summary>
	public bool DecreaseEnergy(int point)
	{
		if (this.energy + this.energyBoost < point)
		{
			return false;
		}
		this.energyBoost -= point;
		if (this.energyBoost < 0)
		{
			this.energy -= -this.energyBoost;
			this.energyBoost = 0;
		}
		// Only successful spends are counted in the statistics.
		App.statistics.energyTotal += point;
		this.energyRecoverying = this.energy;
		return true;
	}

	/// <summary>
	/// Uses the same test as DecreaseEnergy without changing anything.
	/// </summary>
	public bool PeekEnergy(int point)
	{
		return this.energy + this.energyBoost >= point;
	}

	/// <summary>
	/// Negative amounts are treated as zero, so this never lowers the balance.
	/// </summary>
	public void IncreaseMoney(int soft, int hard)
	{
		if (soft < 0)
		{
			soft = 0;
		}
		if (hard < 0)
		{
			hard = 0;
		}
		// A sum smaller than the old balance means int overflow, so the balance is set to the
		// maximum instead.
		if (this.money.softCurrency + soft < this.money.softCurrency)
		{
			this.money.softCurrency = App.SOFTCURRENCY_MAX;
		}
		else
		{
			this.money.softCurrency += soft;
			this.money.Clip();
		}
		if (this.money.hardCurrency + hard < this.money.hardCurrency)
		{
			this.money.hardCurrency = App.HARDCURRENCY_MAX;
		}
		else
		{
			this.money.hardCurrency += hard;
			this.money.Clip();
		}
		// The statistics record the requested amounts after the negative check, not the amount
		// actually credited.
		App.statistics.getSoftCurrency += soft;
		App.statistics.getHardCurrency += hard;
	}

	/// <summary>
	/// Subtracts without checking sign or balance and leaves range handling to money.Clip; the
	/// statistics record the raw arguments.
	/// </summary>
	public void DecreaseMoney(int soft, int hard)
	{
		this.money.softCurrency -= soft;
		this.money.hardCurrency -= hard;
		this.money.Clip();
		App.statistics.useSoftCurrency += soft;
		App.statistics.useHardCurrency += hard;
	}

	/// <summary>
	/// Adds incexp, clamps exp to 0..EXP_MAX, then climbs levels while the total exp reaches the
	/// next level's requirement, setting energyMax from each new level without refilling energy. It
	/// returns the number of levels gained. For example, at level 3 with exp 90, adding 50 gives
	/// 140, which passes a level 4 requirement of 120 and stops at level 5's 200, so it returns 1.
	/// </summary>
	public int IncreaseExp(long incexp)
	{
		int startLevel = this.level;
		int upLevel = 0;
		long newExp = this.exp + incexp;
		ValueClip.Clip(ref newExp, 0L, App.EXP_MAX);
		this.exp = newExp;
		MasterPlayerLevelUp masterPlayerLevelUp;
		// Negative incexp can lower exp but never lowers the level.
		while ((masterPlayerLevelUp = MasterPlayerLevelUp.Get(startLevel + upLevel + 1)) != null)
		{
			long requireExp = this.GetRequireExp(startLevel + upLevel + 1);
			// A requirement of 0 or -1 from GetRequireExp ends the climb.
			if (requireExp <= 0L)
			{
				break;
			}
			if (this.exp >= requireExp)
			{
				this.level++;
				this.energyMax = masterPlayerLevelUp.energyMax;
				upLevel++;
			}
			else
			{
				break;
			}
		}
		// Skill unlocks depend on player level, so they are refreshed after any level gain.
		if (upLevel > 0)
		{
			Upgrade[] skill = this.Skill;
			if (skill != null)
			{
				for (int i = 0; i < skill.Length; i++)
				{
					this.UpdateSkillUnlock(skill[i].id);
				}
			}
		}
		return upLevel;
	}

	/// <summary>
	/// Returns the total exp needed for a level from the master table, -1 when the level is outside
	/// 1..LevelMax or has no entry, and 0 when the table value is not positive.
	/// </summary>
	public long GetRequireExp(int level)
	{
		if (level < 1 || level > MasterPlayerLevelUp.LevelMax)
		{
			return -1L;
		}
		MasterPlayerLevelUp masterPlayerLevelUp = MasterPlayerLevelUp.Get(level);
		if (masterPlayerLevelUp == null)
		{
			return -1L;
		}
		if (masterPlayerLevelUp.expRequire <= 0L)
		{
			return 0L;
		}
		return masterPlayerLevelUp.expRequire;
	}
}
