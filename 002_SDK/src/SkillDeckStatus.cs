/*
 * Holds one skill deck slot's per-battle state: its gauge, MP cost, upgrade-derived abilities and
 * reinforcement units, plus work fields for running the skill. Initialize fills it from an
 * upgrade, summing the level-up parameters up to the upgrade's level. RecoveryProcess charges the
 * gauge until full, and ResetPower and FullPower set it outright. IsUse combines the full gauge,
 * the idle state, the session MP and the overlap flag to decide whether the skill can fire.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class SkillDeckStatus
{
	public bool				isActive;
	public bool				isUpdate;
	public bool				isOverlapActive;	// now using other skill
	public string			skill_id;
	public SkillType		skillType;
	private bool			isGaugeFull;
	public float			gaugePower;
	public float			gaugeRecoverySpeed { get; private set; }
	public int				skillRegion;
	public int[]			skillAbillity;		// 0-10
	public List<string>		reinforceUnit;		// 強化ユニット

	public int				mpRequire;			// スキル発動に必要なMP
	public int				useCount;			// 使用回数

	public int				status;				// スキルの実行ステータス
	public float			procTime;
	public float			work1;				// スキル処理用途
	public int				workCount;			// スキル処理用途
	public int				workCount2;			// スキル処理用途

	public List<GameUnit>	units;				// 現在起動中のスキルの発動ユニットリスト

	public Vector3[]		posWork1;			// スキル処理用途
	public Vector3[]		posWork2;			// スキル処理用途

	public int				index;

	public int				guideLineRequire;

	// =========================================================================
	public SkillDeckStatus()
	{
		skill_id = null;
		status = -1;
	}

	// =========================================================================

	public void Initialize(Upgrade upg, int idx, float modRecoveryTime)
	{
		index = idx;
		skill_id = null;
		gaugePower = 0.0f;
		// Gauge fraction per second: if SKILL_RECOVERY_TIME × modRecoveryTime is 20, the speed is
		// 0.05 and an empty gauge fills after 20 seconds of recovery.
		gaugeRecoverySpeed = 1.0f/(App.SKILL_RECOVERY_TIME*modRecoveryTime);
		isGaugeFull = false;
		isUpdate = false;
		isOverlapActive = false;

		useCount = 0;
		mpRequire = 0;

		status = -1;
		work1 = 0.0f;
		workCount = 0;
		guideLineRequire = 0;

		skill_id = upg.id;
		skillType = MasterSkill.Get(skill_id).type;
		units = new List<GameUnit>(16);
		skillAbillity = new int[(int)SkillAbillityType.MAX];
		reinforceUnit = new List<string>(32);
		posWork1 = null;
		posWork2 = null;

		calc_skill_level_value(upg);

		// The first matching settings entry sets the region and guide line; with no match,
		// guideLineRequire stays 0 and skillRegion keeps its prior value.
		for (int i=0; i<MiscSettings.SkillUpgradeID.Length; i++) {
			if (MiscSettings.SkillUpgradeID[i] == skill_id) {
				skillRegion = MiscSettings.SkillRegion[i];
				guideLineRequire = MiscSettings.SkillGuideLine[i];
				break;
			}
		}
	}

	public void ReleaseResources()
	{
		if (units != null) {
			units.Clear();
			units = null;
		}

		posWork1 = null;
		posWork2 = null;
	}

	private void calc_skill_level_value(Upgrade upg)
	{
		var	temp = MasterSkillLevelUp.Get(upg.id);
		int	j;

		foreach (var	para in temp.parameter) {
			// Entries apply in order until the first one above the upgrade level: at level 3 with
			// entries for levels 1 to 4, the first three add their bonuses.
			if (upg.level < para.level) break;

			if (para.upgrade1_type != SkillAbillityType.NONE) {
				skillAbillity[(int)(para.upgrade1_type)] += para.upgrade1_value;
			}
			if (para.upgrade2_type != SkillAbillityType.NONE) {
				skillAbillity[(int)(para.upgrade2_type)] += para.upgrade2_value;
			}
			if (para.upgrade3_type != SkillAbillityType.NONE) {
				skillAbillity[(int)(para.upgrade3_type)] += para.upgrade3_value;
			}

			if (para.upgradeUnit_unitid != null) {
				for (j=0; j<para.upgradeUnit_value; j++) {
					reinforceUnit.Add(para.upgradeUnit_unitid);
				}
			}

			// Overwritten at each step, so the MP cost of the last applied level stands.
			mpRequire = para.mpRequire;
		}
	}

	/// <summary>
	/// Recoveries the process.
	/// </summary>
	/// <returns>是非フルになったかどうか</returns>
	public bool RecoveryProcess(float time)
	{
		if (isGaugeFull) return false;
		if (isActive) return false;

		isUpdate = true;
		// Only a value above 1 clamps and reports full; a gauge that lands on exactly 1 stays not
		// full until more time is added.
		gaugePower += (gaugeRecoverySpeed*time);
		if (gaugePower > 1.0f) {
			gaugePower = 1.0f;
			isGaugeFull = true;
			return true;
		}

		return false;
	}

	public void ResetPower()
	{
		isGaugeFull = false;
		isActive = false;
		isUpdate = true;
		gaugePower = 0.0f;
	}

	public void FullPower()
	{
		isGaugeFull = true;
		isActive = false;
		isUpdate = true;
		gaugePower = 1.0f;
	}

	public bool IsUse()
	{
		if (!isGaugeFull) return false;
		if (isActive) return false;

		if (App.gameSession.mp < mpRequire) return false;

		if (isOverlapActive) return false;

		return true;
	}

}
