/*
 * Per-frame battle-field logic for GameCtrl, working on game-space positions kept in
 * App.gameSession, the per-line lists fieldUnitPlayer and fieldUnitEnemy, and the arrowPlayer and
 * arrowEnemy linked lists. Spawning from timed pop points and formations, boss spawning, archer
 * volleys and skill arrows create units and arrows in game space. gamemain_lateupdate then copies
 * those positions into transforms, offset by wposGameWorldOrigin, and refreshes HUD elements only
 * when their per-frame flags are set. Line changes and destruction are queued in
 * listUnitFieldLineChange and listUnitDestoy and applied in batches. gamemain_check_stageend runs
 * a small state machine over pop points, kill counts, a wait timer and bossStatus to choose game
 * over or stage clear.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class GameCtrl : MonoBehaviour
{

#region contimain_lateupdate
	/// <summary>
	/// Game logic keeps every unit and arrow in game space, and this method maps each one to world
	/// space by adding wposGameWorldOrigin per axis. For example, unit.position (100, 50, -3) with
	/// origin (10, 20, 0) gives a transform at (110, 70, -3). Overlays are placed from that same
	/// world position, so they follow their unit in the same frame.
	/// </summary>
	private void gamemain_lateupdate()
	{
		GameSession gs = App.gameSession;
		SkillDeckStatus sds;
		GameUnit unit;
		int i;
		int j;
		List<GameUnit> unitlist;
		Vector3 unitPosition;

		// スキルユニット
		for (i = 0; i < gs.skillDeck.Length; i++)
		{
			sds = gs.skillDeck[i];
			if (sds == null) { continue; }
			unitlist = sds.units;
			j = unitlist.Count;
			if (j <= 0) { continue; }
			for (int k = 0; k < j; k++)
			{
				unit = unitlist[k];
				unitPosition = new Vector3(unit.position.x + wposGameWorldOrigin.x, unit.position.y + wposGameWorldOrigin.y, unit.position.z + wposGameWorldOrigin.z);
				unit.transform.position = unitPosition;
			}
		}

		// live味方
		for (i = 0; i < fieldUnitPlayer.Length; i++)
		{
			unitlist = fieldUnitPlayer[i];
			j = unitlist.Count;
			if (j <= 0) { continue; }
			for (int k = 0; k < j; k++)
			{
				unit = unitlist[k];

				unitPosition = new Vector3(unit.position.x + wposGameWorldOrigin.x, unit.position.y + wposGameWorldOrigin.y, unit.position.z + wposGameWorldOrigin.z);
				unit.transform.position = unitPosition;

				// 状態異常
				if (unit.smEffect != null)
				{
					// The status-effect sprite is shifted in x and y by condFlame.posOffset. Its z
					// is 0.2 below the unit's world z, plus the origin's z once more.
					Vector3 efxPos = new Vector3(
						unitPosition.x + unit.condFlame.posOffset.x,
						unitPosition.y + unit.condFlame.posOffset.y,
						unitPosition.z - 0.2f + wposGameWorldOrigin.z);
					unit.smEffect.position = efxPos;
				}
				// HPゲージ
				if (unit.smProgressHP != null)
				{
					// This changes the local copy only after the unit's transform and effect have
					// been set, so it moves just the HP bar. The bar sits one collision height
					// above the unit, at a fixed depth of enemyHPBarPosition_z plus the origin z.
					unitPosition.y += unit.collision.size.y;
					unitPosition.z = enemyHPBarPosition_z + wposGameWorldOrigin.z;
					unit.smProgressHP.position = unitPosition;
				}
			}
		}

		// liveエネミー
		for (i = 0; i < fieldUnitEnemy.Length; i++)
		{
			unitlist = fieldUnitEnemy[i];
			j = unitlist.Count;
			if (j <= 0) { continue; }
			for (int k = 0; k < j; k++)
			{
				unit = unitlist[k];

				unitPosition = new Vector3(unit.position.x + wposGameWorldOrigin.x, unit.position.y + wposGameWorldOrigin.y, unit.position.z + wposGameWorldOrigin.z);
				unit.transform.position = unitPosition;

				// HPゲージ
				if (unit.smProgressHP != null)
				{
					// Unlike player bars, the enemy bar's depth is relative to the unit: the
					// unit's world z plus enemyHPBarPosition_z plus the origin z.
					Vector3 barPos = new Vector3(unitPosition.x, unitPosition.y + unit.collision.size.y, unitPosition.z + enemyHPBarPosition_z + wposGameWorldOrigin.z);
					unit.smProgressHP.position = barPos;
				}
				// エフェクト
				if (unit.smEffect != null)
				{
					// The enemy effect sprite sits 36 units to the right of the unit, at the same
					// height and depth as its HP bar.
					Vector3 efxPos = new Vector3(unitPosition.x + 36, unitPosition.y + unit.collision.size.y, unitPosition.z + enemyHPBarPosition_z + wposGameWorldOrigin.z);
					unit.smEffect.position = efxPos;
				}
			}
		}
		
		// エネミーの矢
		if (arrowEnemy.Count > 0)
		{
			for (var node = arrowEnemy.First; node != null; node = node.Next)
			{
				GameArrow arrow = node.Value;
				arrow.transform.position = new Vector3(arrow.position.x + wposGameWorldOrigin.x, arrow.position.y + wposGameWorldOrigin.y, arrow.position.z + wposGameWorldOrigin.z);
			}
		}
		// プレイヤーの矢
		if (arrowPlayer.Count > 0)
		{
			for (var node = arrowPlayer.First; node != null; node = node.Next)
			{
				GameArrow arrow = node.Value;
				arrow.transform.position = new Vector3(arrow.position.x + wposGameWorldOrigin.x, arrow.position.y + wposGameWorldOrigin.y, arrow.position.z + wposGameWorldOrigin.z);
			}
		}
		// skillGauge is indexed in step with gs.skillDeck. A gauge is redrawn only on frames where
		// its deck entry flagged isUpdate, and the flag is cleared so the redraw happens once per
		// change.
		for (i = 0; i < gs.skillDeck.Length; i++)
		{
			if (gs.skillDeck[i] == null || gs.skillDeck[i].isUpdate == false) { continue; }
			skillGauge[i].GaugeRefresh();
			gs.skillDeck[i].isUpdate = false;
		}

		// 城ダメージ
		if (gs.frameDamage != 0)
		{
			// The castle HP widgets are redrawn only on frames where damage was accumulated into
			// frameDamage, which includes ticks from gamemain_castleflame_proceed.
			barHP.Refresh();
			txtHP.Refresh();
		}

		// MP回復
		if (update_mprecovery == true)
		{
			barMP.Refresh();
			txtMP.Refresh();
		}
		// 金
		if (gs.frameSoftCurrency > 0)
		{
			// This frame's coins are added to the statistics total before the text is refreshed.
			// This method does not reset frameSoftCurrency.
			gs.statistics.currency.softCurrency += gs.frameSoftCurrency;
			txtCurrency.Refresh();
		}

	}
#endregion

#region 個別処理系
	/** 新規ポップ */
	private void gamemain_newpop(GameSession gs)
	{
		// A popPointIndex of -1 means every pop point has been used. gamemain_check_stageend reads
		// the same value.
		if (gs.popPointIndex < 0) { return; }
		StagePopPoint pointdata = gs.popPoint[gs.popPointIndex];
		MasterFormation mf = pointdata.pop;

		// gs.popTime is never reset here, so point times are cumulative from the stage start. For
		// points at times 0 and 5, the first call spawns point 0. Later calls add deltaTime until
		// popTime reaches 5. At most one pop point fires per call.
		if (pointdata.time > gs.popTime)
		{
			// 次の湧きまでまだ時間がかかる
			gs.popTime += gs.deltaTime;
			return;
		}

		if (mf != null)
		{
			gamemain_enemypop_formation(gs, mf, null);
		}

		// 次の湧きへ
		gs.popPointIndex++;
		// Moving past the last point sets the index to -1, which stops spawning and lets the
		// stage-end check move past its pop-point test.
		if (gs.popPointIndex >= gs.popPointCount)
		{
			gs.popPointIndex = -1;
		}
	}
	/// <summary>
	/// Spawns each unit of a formation, walking mf.units from the last entry down to the first.
	/// Entries with an out-of-range line, no MasterEnemy, no animation, or no free unit from
	/// GObject are logged and skipped. The optional exinit callback can adjust each unit before its
	/// AI is initialised. The return value is whatever unit holds after the loop: the unit created
	/// last, or null if nothing was created or the final unit request failed.
	/// </summary>
	private GameUnit gamemain_enemypop_formation(GameSession gs, MasterFormation mf, ememypop_exinitialize exinit)
	{
		GameUnit unit = null;
		// 以後のデータを読み取り
		for (int i = mf.units.Length - 1; i >= 0; i--)
		{
			// The entry's y is a field-line index and must address posGateLine. It later indexes
			// fieldUnitEnemy too.
			if (mf.units[i].y < 0 || mf.units[i].y >= posGateLine.Length) { Debug.LogError("配置不可能なユニット:id=" + mf.id + "|" + mf.units[i].y); continue; }
			// エネミーのデータ調査
			MasterEnemy me = MasterEnemy.Get(mf.units[i].enemy_id);
			if (me == null) { Debug.LogWarning("MasterEnemyにデータが存在しない:" + gs.popPointIndex + "|" + i + "|" + mf.units[i].enemy_id); continue; }

			// キャラクターのデータ調査
			SSAResource ssinfo = getSSA(me.animationID);
			if (ssinfo == null) { Debug.LogWarning("指定のアニメーションは存在しない:" + gs.popPointIndex + "|" + i + "|" + mf.id + "|" + me.animationID + "|" + me.enemy_id); continue; }

			unit = GObject.GameUnit(ssinfo);
			if (unit == null) { Debug.LogWarning("これ以上のユニットを出現させられない:" + gs.popPointIndex + "|" + i); continue; }
			unit.ssSprite.PlayAtStart = true;
			unit.popIndex = gs.popPointIndex;
			unit.masterEnemy = me;
			unit.abillity = me.abillity;
			unit.currentAI = UnitAIPattern.WALK;

			// ステータスの構築
			if (mf.formationShogun == i)
			{
				unit.Setup(UnitType.ENEMY_UNIT_FORMATIONBOSS, mf.units[i].enemy_id);
				if (mf.formationBonus != null)
				{
					unit.SetupFormationBonus(mf.formationBonus);
				}
				else
				{
					unit.SetupFormationBonus(null);
				}
			}
			else if (mf.formationShogun == -1)
			{
				unit.Setup(UnitType.ENEMY_UNIT, mf.units[i].enemy_id);
				unit.SetupFormationBonus(null);
			}
			else
			{
				unit.Setup(UnitType.ENEMY_UNIT, mf.units[i].enemy_id);
				if (mf.formationBonus != null)
				{
					unit.SetupFormationBonus(mf.formationBonus);
				}
				else
				{
					unit.SetupFormationBonus(null);
				}
			}
			// HPのセットアップ
			unit.hp = unit.abillity.hp + unit.formationHP;

			unit.fieldLine = mf.units[i].y;
			unit.orderZ = ssinfo.dataIndex;
			// ユニットの初期化
			if( me.attribute == UnitAttributeType.NINJA ) {
				unit.position = new Vector3(posRightAnchor.x + mf.units[i].x, posUnitNinjaStart.y, posGateLine[unit.fieldLine].z - (unit.fieldLine * SSAResource.AnimationDataCount + unit.orderZ));

			} else {
				unit.position = new Vector3(posRightAnchor.x + mf.units[i].x, posGateLine[unit.fieldLine].y, posGateLine[unit.fieldLine].z - (unit.fieldLine * SSAResource.AnimationDataCount + unit.orderZ));
			}
			unit.UpdateCollisionArea();
			// Cannon enemies get a death hook, which plays the cannon damage sound.
			if (unit.masterEnemy.weaponType == WeaponType.CANNON)
			{
				unit.intprocDeath = new GameUnit.unitAIEventInterrupt(gamemain_enemy_cannon_death);
			}
			// Units in the saku group start with the ACCUMULATE AI instead of WALK and use THRU
			// collision, so other units pass through them.
			if (me.sakuGroup)
			{
				// 「さく」グループ
				unit.currentAI = UnitAIPattern.ACCUMULATE;
				unit.collisionMode = UnitCollisionMode.THRU;	// 接触しない
				playSE(GameSE.SAKU);
			}

			// exinit runs before UpdateEnemyAIPercent and the AI initialiser. Any currentAI it
			// sets is the pattern that gets initialised below.
			if (exinit != null)
			{
				// 追加の初期化
				exinit(unit, mf, i);
			}
			// エネミーの判定を考慮して、ステータスを再構築
			unit.UpdateEnemyAIPercent(gs.SelectedStage);
			// ユニットのＡＩ初期化
			gamemain_enemy_ai_initialize(unit.currentAI, unit);

			// These ninja flight parameters are rolled after AI initialisation, so they are what
			// the unit actually uses. Each ninja gets its own random flight time and curve values.
			if (me.attribute == UnitAttributeType.NINJA)
			{
				unit.aiContTime = 0;
				unit.aiContTgtTime = UnityEngine.Random.Range(App.AI_NINJA_FLYINGTIME_MIN, App.AI_NINJA_FLYINGTIME_MAX);
				unit.aiWorkPos.x = UnityEngine.Random.Range(App.AI_NINJA_FLYING_SCURVE_MIN, App.AI_NINJA_FLYING_SCURVE_MAX);
				unit.aiWorkPos.y = UnityEngine.Random.Range(App.AI_NINJA_FLYING_FCURVE_MIN, App.AI_NINJA_FLYING_FCURVE_MAX);
			}

			// popUnitCount must count every enemy placed on the field, because the stage only ends
			// once defeatUnit has caught up with it.
			fieldUnitEnemy[unit.fieldLine].Add(unit);
			gs.popUnitCount++;
		}

		return unit;
	}
	/** ボスユニットポップ */
	private GameUnit gamemain_boss_pop(GameSession gs)
	{
		MasterEnemy me = gs.bossMaster;
		SSAResource ssinfo = getSSA(me.animationID);

		// ユニットポップ
		GameUnit unit = GObject.GameUnit(ssinfo);
		if (unit == null) { Debug.LogWarning("これ以上のユニットを出現させられない:" + me.enemy_id + "|" + me.animationID); return null; }
		unit.ssSprite.PlayAtStart = true;
		unit.boss = new BossAIParam();
		unit.popIndex = gs.popPointIndex;
		unit.masterEnemy = me;
		unit.abillity = me.abillity;
		unit.SetupFormationBonus(null);
		// HP gains SelectedStage times both multipliers, truncated to int. For example, base 100
		// at stage 3 with multipliers 2 and 5 gives 130.
		unit.abillity.hp = (int)(me.abillity.hp + gs.SelectedStage * App.BOSS_HP_MULTIPLAYER1 * App.BOSS_HP_MULTIPLAYER2);	// HPは配置ステージにて調整
		unit.aiPanicTime = 0;	// 初回は逃げない
		unit.Setup(UnitType.ENEMY_UNIT_BOSS, me.enemy_id);
		unit.hp = unit.abillity.hp;
		// エネミーの判定を考慮して、ステータスを再構築
		unit.UpdateEnemyAIPercent(gs.SelectedStage);

		// ダメージ計測のリセット
		unit.ResetDamageAccume();

		// ユニットのＡＩ初期化
		gamemain_boss_ai_initialize(UnitAIPattern.FIRSTWALK, unit, 0f, 0f);	// 初回はボスＡＩで動くようにしておく

		// ユニットの初期化
		unit.fieldLine = 6;
		// Depth uses the same formula as formation spawns, with fieldLine fixed at 6.
		unit.orderZ = ssinfo.dataIndex;
		unit.position = new Vector3(posRightAnchor.x, posGateLine[unit.fieldLine].y, posGateLine[unit.fieldLine].z - (unit.fieldLine * SSAResource.AnimationDataCount + unit.orderZ));
		// The collision box is centred half its height above the boss's feet. Its 10000 depth
		// keeps z from ever separating it from overlapping units.
		unit.collision = new Bounds(
			new Vector3(unit.position.x, unit.position.y + me.collision_height / 2f, unit.position.z),
			new Vector3(me.collision_width, me.collision_height, 10000f));
		fieldUnitEnemy[unit.fieldLine].Add(unit);
		// The boss counts toward popUnitCount like any other spawn.
		gs.popUnitCount++;
		return unit;
	}

	/// <summary>
	/// ステージ終了チェック
	/// </summary>
	/// <returns>true:ステージ終了処理に変更した</returns>
	private bool gamemain_check_stageend(GameSession gs)
	{
		// 城耐久度
		if (gs.hp <= 0f)
		{
			// GameOver!!
			StartCoroutine(StateGameOver());
			// Game over takes priority over every other condition, even on the frame the last
			// enemy falls.
			return true;
		}

		// まだ敵の湧き点がある
		if (gs.popPointIndex >= 0)
		{
			// Clearing needs three things: no pending pop points, defeated units equal to spawned
			// units, and then STAGE_CHANGE_PERIOD_TIME of waiting.
			return false;
		}
		// 出現総数に対して撃破総数がまだ足りていない
		if (gs.popUnitCount > gs.statistics.defeatUnit)
		{
			return false;
		}

		// ステージ終了待機時間を追加
		gs.stageChangeTime += gs.deltaTime;
		if (gs.stageChangeTime < App.STAGE_CHANGE_PERIOD_TIME)
		{
			return false;
		}

		// bossStatus moves from 0 to 1 to 2. At 0 the approach coroutine starts. At 1 the check
		// waits for gs.defeatBoss. On 2 it falls through to stage clear. Without a bossMaster, the
		// clear happens straight after the wait.
		if (gs.bossMaster != null)
		{
			if (bossStatus == 0)
			{
				bossStatus = 1;
				StartCoroutine(StateBossApproach());	// ボス接近
				return false;
			}
			else if (bossStatus == 1)
			{
				// ボスが撃破されていない
				if (!gs.defeatBoss) { return false; }
				// Resetting the timer makes the method wait another full STAGE_CHANGE_PERIOD_TIME
				// after the boss dies before clearing.
				gs.stageChangeTime = 0f;
				bossStatus = 2;
				return false;	// ボス撃破表示への遷移の為の猶予
			}
			else if (bossStatus == 2)
			{
				// そのまま進む
			}
		}

		// すべての湧き処理が終了、出現ユニット数に対して撃破ユニット数が等しい為、リザルトへ遷移
		StartCoroutine(StateStageClear());
		return true;
	}
#endregion

#region APIメソッド
	/// <summary>
	/// ゲーム用ユニット全て有効化
	/// </summary>
	private void gamemain_enable_gameunit()
	{
		int i, j, n;
		List<GameUnit> lst;
		GameSession gs = App.gameSession;

		// プレイヤーユニット
		for (i = 0; i < unitPlayer.Length; i++)
		{
			// While isGamePauseUnit is set, only units with pauseIgnore resume. Otherwise every
			// sprite plays.
			if (unitPlayer[i].pauseIgnore || isGamePauseUnit == false)
			{
				unitPlayer[i].ssSprite.Play();
			}
		}
		// 戦場のプレイヤーユニット
		for (i = 0; i < fieldUnitPlayer.Length; i++)
		{
			lst = fieldUnitPlayer[i];
			n = lst.Count;
			if (n <= 0) { continue; }
			for (j = 0; j < n; j++)
			{
				if (lst[j].pauseIgnore || isGamePauseUnit == false)
				{
					lst[j].ssSprite.Play();
				}

			}
		}
		// 戦場のエネミーユニット
		for (i = 0; i < fieldUnitEnemy.Length; i++)
		{
			lst = fieldUnitEnemy[i];
			n = lst.Count;
			if (n <= 0) { continue; }
			for (j = 0; j < n; j++)
			{
				if (lst[j].pauseIgnore || isGamePauseUnit == false)
				{
					lst[j].ssSprite.Play();
				}
			}
		}
		// スキルユニット
		for (i = 0; i < gs.skillDeck.Length; i++)
		{
			SkillDeckStatus sds = gs.skillDeck[i];
			if (sds == null ) { continue; }
			n = sds.units.Count;
			for (j = 0; j < n; j++)
			{
				if (sds.units[j].pauseIgnore || isGamePauseUnit == false)
				{
					sds.units[j].ssSprite.Play();
				}

			}
		}
	}

	/// <summary>
	/// ゲーム用ユニット全て無効化
	/// </summary>
	private void gamemain_disable_gameunit(bool isall)
	{
		int i, j, n;
		List<GameUnit> lst;
		GameSession gs = App.gameSession;

		// プレイヤーユニット
		for (i = 0; i < unitPlayer.Length; i++)
		{
			// Archers in unitPlayer are always paused, whatever isall says. For the other groups,
			// isall pauses pauseIgnore units too.
			unitPlayer[i].ssSprite.Pause();
		}
		// 戦場のプレイヤーユニット
		for (i = 0; i < fieldUnitPlayer.Length; i++)
		{
			lst = fieldUnitPlayer[i];
			n = lst.Count;
			if (n <= 0) { continue; }
			if (isall)
			{
				for (j = 0; j < n; j++)
				{
					lst[j].ssSprite.Pause();
				}
			}
			else
			{
				for (j = 0; j < n; j++)
				{
					if (!lst[j].pauseIgnore)
					{
						lst[j].ssSprite.Pause();
					}
				}
			}
		}
		// 戦場のエネミーユニット
		for (i = 0; i < fieldUnitEnemy.Length; i++)
		{
			lst = fieldUnitEnemy[i];
			n = lst.Count;
			if (n <= 0) { continue; }
			if (isall)
			{
				for (j = 0; j < n; j++)
				{
					lst[j].ssSprite.Pause();
				}
			}
			else
			{
				for (j = 0; j < n; j++)
				{
					if (!lst[j].pauseIgnore)
					{
						lst[j].ssSprite.Pause();
					}
				}
			}
		}
		// スキルユニット
		for (i = 0; i < gs.skillDeck.Length; i++)
		{
			SkillDeckStatus sds = gs.skillDeck[i];
			if (sds == null) { continue; }
			n = sds.units.Count;
			if (isall)
			{
				for (j = 0; j < n; j++)
				{
					sds.units[j].ssSprite.Pause();
				}
			}
			else
			{
				for (j = 0; j < n; j++)
				{
					if (sds.units[j].pauseIgnore == false)
					{
						sds.units[j].ssSprite.Pause();
					}
				}
			}
		}
	}
	/// <summary>
	/// ユニット予約状態を処理
	/// </summary>
	private void gamemain_unit_change_fieldline()
	{
		// ユニット再配置
		FieldLineChange reserve;
		GameUnit u;
		// Each reservation moves a unit between line lists of its group. A negative from means the
		// unit is not in any list yet, and a negative to leaves it out of every list. Units whose
		// group is neither ENEMY nor PLAYER are skipped. fieldLine is updated even when to is
		// negative. The whole queue is cleared afterward.
		for (int i = listUnitFieldLineChange.Count - 1; i >= 0; i--)
		{
			reserve = listUnitFieldLineChange[i];
			u = reserve.unit;
			if (reserve.from == reserve.to) { continue; }
			if (u.group == UnitGroup.ENEMY)
			{
				// エネミー
				u.fieldLine = reserve.to;
				if (reserve.from >= 0)
				{
					fieldUnitEnemy[reserve.from].Remove(u);
				}
				if (reserve.to >= 0)
				{
					fieldUnitEnemy[reserve.to].Add(u);
				}
			}
			else if (u.group == UnitGroup.PLAYER)
			{
				// プレイヤー
				u.fieldLine = reserve.to;
				if (reserve.from >= 0)
				{
					fieldUnitPlayer[reserve.from].Remove(u);
				}
				if (reserve.to >= 0)
				{
					fieldUnitPlayer[reserve.to].Add(u);
				}
			}
		}
		listUnitFieldLineChange.Clear();
	}
	/// <summary>
	/// 戦場ユニット削除
	/// </summary>
	private void gamemain_unit_destroy()
	{
		// 削除処理
		GameUnit u;
		// Units with a negative fieldLine are in no line list and are only released back to
		// GObject. The queue is emptied after every entry is handled.
		for (int i = listUnitDestoy.Count - 1; i >= 0; i--)
		{
			u = listUnitDestoy[i];
			if (u.fieldLine >= 0)
			{
				if (u.group == UnitGroup.ENEMY)
				{
					fieldUnitEnemy[u.fieldLine].Remove(u);
				}
				else if (u.group == UnitGroup.PLAYER)
				{
					fieldUnitPlayer[u.fieldLine].Remove(u);
				}
			}

			GObject.Release(u);
		}
		listUnitDestoy.Clear();
	}
#endregion

#region スキル用メソッド
	/// <summary>
	/// Maps a game-space y to an even line index from 0 to 12, using the odd gate lines as band
	/// edges. For example, a y at or below posGateLine[3].y and above posGateLine[5].y gives 4. The
	/// bands only make sense when gate y values fall as the index rises.
	/// </summary>
	private int gamemain_skill_calcfieldline_half(float ty)
	{
		Vector3[] wlpos = posGateLine;
		if (ty > wlpos[1].y) { return 0; }
		if (ty <= wlpos[1].y && ty > wlpos[3].y) { return 2; }
		if (ty <= wlpos[3].y && ty > wlpos[5].y) { return 4; }
		if (ty <= wlpos[5].y && ty > wlpos[7].y) { return 6; }
		if (ty <= wlpos[7].y && ty > wlpos[9].y) { return 8; }
		if (ty <= wlpos[9].y && ty > wlpos[11].y) { return 10; }
		return 12;
	}
	private int gamemain_skill_calcfieldline(float ty)
	{
		Vector3[] wlpos = posGateLine;
		if (ty > wlpos[0].y) { return 0; }
		if (ty <= wlpos[0].y && ty > wlpos[1].y) { return 1; }
		if (ty <= wlpos[1].y && ty > wlpos[2].y) { return 2; }
		if (ty <= wlpos[2].y && ty > wlpos[3].y) { return 3; }
		if (ty <= wlpos[3].y && ty > wlpos[4].y) { return 4; }
		if (ty <= wlpos[4].y && ty > wlpos[5].y) { return 5; }
		if (ty <= wlpos[5].y && ty > wlpos[6].y) { return 6; }
		if (ty <= wlpos[6].y && ty > wlpos[7].y) { return 7; }
		if (ty <= wlpos[7].y && ty > wlpos[8].y) { return 8; }
		if (ty <= wlpos[8].y && ty > wlpos[9].y) { return 9; }
		if (ty <= wlpos[9].y && ty > wlpos[10].y) { return 10; }
		if (ty <= wlpos[10].y && ty > wlpos[11].y) { return 11; }
		return 12;
	}
	/**	重なり処理 */
	private void gamemain_calcupdate_zposition(GameUnit unit)
	{
		int ln = gamemain_skill_calcfieldline(unit.position.y);
		// This recomputes depth with the spawn formula for the line the unit's y now falls in, so
		// units moved vertically by skills still stack correctly.
		unit.position.z = posGateLine[ln].z - (ln * SSAResource.AnimationDataCount + unit.orderZ);
	}
	/** スコア獲得 */
	private void gamemain_addscore(GameSession gs, GameUnit unit)
	{
		int sc;
		// posScoreBorder2 is tested first. Assuming border2 lies left of border1, a kill at x
		// below border2 scores 5, a kill between the two scores 2, and a kill further right scores
		// 1.
		if (unit.position.x < posScoreBorder2.x) { sc = 5; }
		else if (unit.position.x < posScoreBorder1.x) { sc = 2; }
		else { sc = 1; }
		gs.score += sc;
	}
#endregion

#region 燃焼状態に関するメソッド
	/** 城の炎のセットアップ */
	private void gamemain_castleflame_enable(int line, int damage, float time)
	{
		GameSession gs = App.gameSession;
		// Each line has two flame slots, line*2 and line*2+1. If the first is burning, the second
		// is tried. If both burn, a 50% roll picks the first again, and the chosen slot's damage
		// and timers are overwritten.
		int id = line * 2;
		if (gs.condGateFlame[id].enabled)
		{
			// 2つ目を狙ってみる
			id++;
			if (gs.condGateFlame[id].enabled && UnityEngine.Random.Range(0, 100) < 50)
			{
				id--;
			}
		}
		// A sprite is made only for a slot without one. Its random offset of up to ±30 is stored
		// in the condition and kept while the slot stays lit.
		if (sprGateFlame[id] == null)
		{
			PackedSprite sp = GObject.EffectSprite();
			sp.PlayAnim("flame");
			sprGateFlame[id] = sp;

			Vector2 posOffset = new Vector2(UnityEngine.Random.Range(-30f, 30f), UnityEngine.Random.Range(-30f, 30f));
			gs.condGateFlame[id].posOffset = posOffset;
			float z = posGateLine[line].z + App.CASTLEFLAME_POS_OFFSET.z + 0.5f;
			Vector3 pos = GameToWorld(new Vector2(posGateLine[line].x + App.CASTLEFLAME_POS_OFFSET.x, posGateLine[line].y + App.CASTLEFLAME_POS_OFFSET.y), z);
			pos.x += posOffset.x;
			pos.y += posOffset.y;
			sp.transform.position = pos;
		}

		gs.condGateFlame[id].enabled = true;
		// Damage per tick is the given damage divided by 10 in integer maths, with a minimum of 1.
		// For example, 25 gives 2 and 5 gives 1.
		gs.condGateFlame[id].damage = Mathf.Max(1, damage / 10);
		gs.condGateFlame[id].contTime = 0;
		gs.condGateFlame[id].effectTime = time;
	}
	/** 城の炎の解除 */
	private void gamemain_castleflame_disable(int line)
	{
		GameSession gs = App.gameSession;
		// A negative argument clears every slot. Otherwise the argument is used directly as a slot
		// index into condGateFlame and sprGateFlame, which is how gamemain_castleflame_proceed
		// calls it.
		if (line < 0)
		{
			// 全部解除
			for (int i = 0; i < gs.condGateFlame.Length; i++)
			{
				gs.condGateFlame[i].enabled = false;
				if (sprGateFlame[i] != null)
				{
					GObject.ReleaseEffect(sprGateFlame[i]);
					sprGateFlame[i] = null;
				}
			}
		}
		else
		{
			gs.condGateFlame[line].enabled = false;
			if (sprGateFlame[line] != null)
			{
				GObject.ReleaseEffect(sprGateFlame[line]);
				sprGateFlame[line] = null;
			}
		}
	}
	/** 城の炎の進行 */
	private void gamemain_castleflame_proceed(GameSession gs)
	{
		for (int i = 0; i < gs.condGateFlame.Length; i++)
		{
			if (!gs.condGateFlame[i].enabled) { continue; }
			gs.condGateFlame[i].contTime += gs.deltaTime;
			// Each full second of contTime adds one damage tick to frameDamage. Only one tick is
			// taken per call even after a long frame. For example, damage 3 over an effectTime of
			// 5 gives about 15.
			if (gs.condGateFlame[i].contTime >= 1f)
			{
				// ダメージ付与
				gs.condGateFlame[i].contTime -= 1f;
				gs.frameDamage += gs.condGateFlame[i].damage;
			}

			gs.condGateFlame[i].effectTime -= gs.deltaTime;
			if (gs.condGateFlame[i].effectTime <= 0f)
			{
				gs.condGateFlame[i].enabled = false;
				gamemain_castleflame_disable(i);
			}
		}
	}
	private void gamemain_efxsprite_process(GameSession gs)
	{
		if (fieldSSEffect.Count <= 0) { return; }
		// The next node is saved before a finished sprite's node is removed, so traversal
		// continues after the removal.
		LinkedListNode<SsSprite> node = fieldSSEffect.First;
		LinkedListNode<SsSprite> nxnode;
		while (node != null)
		{
			SsSprite sp = node.Value;
			nxnode = node.Next;
			if (sp.IsAnimationFinished())
			{
				sp.Pause();
				sp.Animation = null;
				fieldSSEffect.Remove(node);
				GObject.Release(sp);
			}
			node = nxnode;
		}
	}
#endregion

#region ArcherCtrl
	/// <summary>
	/// 砲兵撃破時の処理
	/// </summary>
	/// <param name="unit"></param>
	private void gamemain_enemy_cannon_death(GameUnit unit)
	{
		playSE(GameSE.HOUHEI_DAMAGE);
	}
	private void gamemain_arrow_newpop(GameSession gs)
	{
		// arrowFirstFire runs the first volley's wind-up. At 1, the begin animation starts and the
		// value moves to 2. At 2, firing waits for archer 0's animation to end, then the shoot
		// animation is loaded and firing falls through. Later volleys wait for the reload timer
		// and archer 0's animation instead. Archer 0 sets the timing for the whole corps.
		if (!arrowFire) { return; }
		int i;
		if (arrowFirstFire != 0)
		{
			if( arrowFirstFire == 1) {
				// 構え始点
				SSAResource ss = getSSA(App.ARCHER_RESOURCEID);
				SsAnimation anim = ss.GetAnimation(App.ARCHER_BEGINANIMATION);
				for (i = 0; i < gs.archerCorps; i++)
				{
					unitPlayer[i].ssSprite.AnimFrame = 0;
					unitPlayer[i].ssSprite.PlayCount = 1;
					unitPlayer[i].ssSprite.Animation = anim;
					unitPlayer[i].ssSprite.Play();
				}
				arrowFirstFire = 2;
				return;
			} else {
				if (unitPlayer[0].ssSprite.IsAnimationFinished() == false) { return; }
				arrowFirstFire = 0;
				SSAResource ss = getSSA(App.ARCHER_RESOURCEID);
				SsAnimation anim = ss.GetAnimation(App.ARCHER_SHOOTANIMATION);
				for (i = 0; i < gs.archerCorps; i++)
				{
					unitPlayer[i].ssSprite.AnimFrame = 0;
					unitPlayer[i].ssSprite.PlayCount = 1;
					unitPlayer[i].ssSprite.Animation = anim;
				}
			}
		}
		else
		{
			gs.archerReloadTime -= gs.deltaTime;
			if (gs.archerReloadTime > 0) { return; }
			if (unitPlayer[0].ssSprite.IsAnimationFinished() == false) { return; }
		}
		for (i = 0; i < gs.archerCorps; i++)
		{
			unitPlayer[i].ssSprite.AnimFrame = 0;
			unitPlayer[i].ssSprite.PlayCount = 1;
			unitPlayer[i].ssSprite.Play();
		}
		gs.archerReloadTime = gs.archerReloadFrameTime;
		Vector2 target;
		// Every arrow in a volley shares the truncated archerPower and the NORMAL state.
		int atk = (int)gs.archerPower;
		GameArrow.State fatigue = GameArrow.State.NORMAL;

		for (i = 0; i < gs.archerCorps; i++)
		{
			// 矢弾
			GameArrow arrow = GObject.GameArrow();
			arrow.Setup(UnitType.PLAYER_ARROW, null);
			arrow.typeParent = UnitType.PLAYER;
			arrow.weaponType = gs.archerWeapon;
			arrow.state = fatigue;
			arrow.attack = atk;
			// 武器ごとのアニメーション
			if (arrow.weaponType == WeaponType.SHURIKEN)
			{
				arrow.smSprite.PlayAnim("shuriken");
			}
			else if (arrow.weaponType == WeaponType.KODACHI)
			{
				arrow.smSprite.PlayAnim("kodachi");
			}
			else if (arrow.weaponType == WeaponType.ARROW2)
			{
				arrow.smSprite.PlayAnim("normal2R");
			}
			else
			{
				arrow.smSprite.PlayAnim("normalR");
			}
			arrow.position = new Vector3(
				unitPlayer[i].position.x + arrowPositionOffet.x,
				unitPlayer[i].position.y + arrowPositionOffet.y,
				unitPlayer[i].position.z + arrowPositionOffet.z);
			arrow.collision = new Bounds(arrow.position, App.ARCHER_ARROW_NEAR_COLLISIONBOUNDS);
			// Each archer aims at arrowTarget plus its own offset scaled by arrowRange, which
			// spreads the volley around the target.
			target = new Vector2(arrowTarget.x + (this.ofsUnitArcher[i].x * arrowRange), arrowTarget.y + (this.ofsUnitArcher[i].y * arrowRange));
			Vector2 dir = new Vector2(target.x - arrow.position.x, target.y - arrow.position.y).normalized;
			arrow.direction = dir * App.ARCHER_ARROW_SPEED;
			arrow.collisionRay = new Ray(Vector3.zero, new Vector3(dir.x, dir.y, 0f));
			// The sprite is turned to face its flight direction. For example, a direction of (0.6,
			// -0.8) gives about -53 degrees.
			arrow.transform.localRotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(dir.y, dir.x ) * Mathf.Rad2Deg);
			arrowPlayer.AddLast(arrow);
		}
		gs.statistics.arrowFire += gs.archerCorps;
		playSE(GameSE.YA_START);
	}
#endregion

#region アーチャースキル
	/// <summary>
	/// Fires one skill projectile from a unit toward a target. With no target, the projectile flies
	/// horizontally toward posRightAnchor. Only the four weapon types listed set an animation, a
	/// collision box and weaponType. For any other type, this method leaves them unset.
	/// </summary>
	private void gamemain_arrow_skill_newpop(GameSession gs, GameUnit unit, GameUnit target, WeaponType type)
	{
		// 矢弾
		GameArrow arrow = GObject.GameArrow();
		arrow.Setup(UnitType.PLAYER_ARROW, null);
		arrow.typeParent = UnitType.PLAYER_UNIT;
		arrow.position = new Vector3(unit.position.x + App.SKILL_ARROW_POPOFFSET.x, unit.position.y + App.SKILL_ARROW_POPOFFSET.y, posLongRangeAnchor[unit.formationCol].z);
		arrow.attack = unit.abillity.attack;
		arrow.pauseIgnore = unit.pauseIgnore;
		Vector2 dir, tpos;
		if (target != null)
		{
			tpos = new Vector2(target.position.x, target.position.y);
		}
		else
		{
			tpos = new Vector2(posRightAnchor.x, arrow.position.y);
		}
		// If the target shares the arrow's position, normalized gives a zero vector. The arrow
		// then takes the right-facing branch and has zero speed.
		dir = new Vector2(tpos.x - arrow.position.x, tpos.y - arrow.position.y).normalized;
		if (dir.x >= 0)
		{
			switch (type)
			{
				case WeaponType.TYPE_DEFENSED_PLAYERWEAPON:
					arrow.smSprite.PlayAnim("normalR");
					arrow.collision = new Bounds(arrow.position, App.ARCHER_ARROW_NEAR_COLLISIONBOUNDS);
					arrow.weaponType = WeaponType.TYPE_DEFENSED_PLAYERWEAPON;
					break;
				case WeaponType.FIREARROW:
					arrow.smSprite.PlayAnim("fireR");
					arrow.collision = new Bounds(arrow.position, App.ARCHER_ARROW_NEAR_COLLISIONBOUNDS);
					arrow.weaponType = WeaponType.FIREARROW;
					break;
				case WeaponType.KUNAI:
					arrow.smSprite.PlayAnim("kunaiR");
					arrow.collision = new Bounds(arrow.position, App.ARCHER_ARROW_NEAR_COLLISIONBOUNDS);
					arrow.weaponType = WeaponType.KUNAI;
					break;
				case WeaponType.BULLET:
					arrow.smSprite.PlayAnim("bulletR");
					arrow.collision = new Bounds(arrow.position, App.ARCHER_BULLET_NEAR_COLLISIONBOUNDS);
					arrow.weaponType = WeaponType.BULLET;
					break;
			}
			arrow.transform.localRotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg);
		}
		else
		{
			switch (type)
			{
				case WeaponType.TYPE_DEFENSED_PLAYERWEAPON:
					arrow.smSprite.PlayAnim("normalL");
					arrow.collision = new Bounds(arrow.position, App.ARCHER_ARROW_NEAR_COLLISIONBOUNDS);
					arrow.weaponType = WeaponType.TYPE_DEFENSED_PLAYERWEAPON;
					break;
				case WeaponType.FIREARROW:
					arrow.smSprite.PlayAnim("fireL");
					arrow.collision = new Bounds(arrow.position, App.ARCHER_ARROW_NEAR_COLLISIONBOUNDS);
					arrow.weaponType = WeaponType.FIREARROW;
					break;
				case WeaponType.KUNAI:
					arrow.smSprite.PlayAnim("kunaiL");
					arrow.collision = new Bounds(arrow.position, App.ARCHER_ARROW_NEAR_COLLISIONBOUNDS);
					arrow.weaponType = WeaponType.KUNAI;
					break;
				case WeaponType.BULLET:
					arrow.smSprite.PlayAnim("bulletL");
					arrow.collision = new Bounds(arrow.position, App.ARCHER_BULLET_NEAR_COLLISIONBOUNDS);
					arrow.weaponType = WeaponType.BULLET;
					break;
			}
			// Left-facing sprites already point left, so the angle comes from the reversed
			// direction. For example, a direction of (-1, 0) gives 0 degrees rather than 180.
			arrow.transform.localRotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(-dir.y, -dir.x) * Mathf.Rad2Deg);
		}
		arrow.direction = dir * App.SKILL_ARROW_SPEED;
		arrow.collisionRay = new Ray(Vector3.zero, new Vector3(dir.x, dir.y, 0f));
		arrowPlayer.AddLast(arrow);
	}
#endregion
}
