/*
 * Runs the per-pattern behaviour of boss units, with one handler for each UnitAIPattern: walking
 * in, short and long attacks, the special skill, defence, escape, accumulation, waiting, taking
 * damage and dying. Each handler works on one unit per call, using unit.aiState as a sub-phase and
 * aiContTime as a timer, and moves the unit to its next pattern through
 * gamemain_boss_ai_initialize. gamemain_boss_ai_is_actionchange gates those moves using the unit's
 * percent table and its x position against the gate line. Most handlers first send pending damage
 * to gamemain_boss_ai_damageprocess, which also handles death and rewards. Follow-up actions are
 * queued in unit.boss.actionQueue and run by gamemain_boss_complexai_process when a handler
 * reaches a decision point.
 */
using UnityEngine;
using System.Collections.Generic;
using ModelCommon;


public partial class GameCtrl : MonoBehaviour {

	// ========================================================================
	/** 行動ルーチンの変更判定
	  */
	bool gamemain_boss_ai_is_actionchange( GameSession gs, UnitAIPattern aipt, GameUnit unit ) {
		// 行動判定リスト参照
		if ( aipt < UnitAIPattern.PERCENT_MAX && unit.aiWorkPercent[(int)aipt] <= 0 ) {
			// A pattern whose percent is zero or less is never chosen. Patterns from PERCENT_MAX
			// up have no entry in the table and skip this lookup.
			return false;
		}

		// Units advance by lowering x, so "past the gate" means x at or below posGateLine for the
		// unit's field line.
		switch( aipt ) {
		// Walking stays allowed only while the unit is still to the right of the gate line.
		case UnitAIPattern.WALK:
		case UnitAIPattern.FIRSTWALK:
			if ( unit.position.x > posGateLine[unit.fieldLine].x ) {
				return true;
			}
			break;
		// A short attack becomes possible once the unit reaches the gate line, or when a nearby
		// enemy is detected even before it gets there.
		case UnitAIPattern.ATTACK_SHORT:
			if ( unit.position.x <= posGateLine[unit.fieldLine].x ) {
				return true;
			}
			if ( gamemain_unit_ai_check_aroundenemy(unit) != null ) {		// ユニット検知
				return true;
			}
			break;
		case UnitAIPattern.ATTACK_LONG:
			// NORMAL units must first reach the long-range anchor for their formation column. BOSS
			// units may always fire, and any other attribute never passes this check.
			if ( unit.masterEnemy.attribute == UnitAttributeType.NORMAL ) {
				if ( unit.position.x <= posLongRangeAnchor[unit.formationCol].x ) {
					return true;
				}
			} else if ( unit.masterEnemy.attribute == UnitAttributeType.BOSS ) {
				return true;
			}
			break;
		// ATTACK_SPECIAL, ESCAPE and ACCUMULATE always give false from this check. Handlers reach
		// those states through their own damage-accumulation rolls.
		case UnitAIPattern.ATTACK_SPECIAL:
			break;
		case UnitAIPattern.DEFENSE:
			float	w1;
			// This is a second roll on top of the table check. Unity's integer Random.Range(1,100)
			// yields 1..99, so a percent of 30 passes on 30 of those 99 values. The arrow check
			// then needs the nearest arrow's squared distance (w1) to be within the defence
			// radius.
			if ( unit.aiWorkPercent[(int)UnitAIPattern.DEFENSE] >= Random.Range(1,100) ) {
				if ( gamemain_enemy_ai_check_aroundarrow( unit, out w1 ) != null ) {
					if ( w1 <= App.AI_ARROW_DEFENSE_DISTANCE_SQ ) {
						return true;
					}
				}
			}
			break;
		case UnitAIPattern.ESCAPE:
			break;
		case UnitAIPattern.ACCUMULATE:
			break;
		case UnitAIPattern.BACK:
			// Backing off applies only to ranged-only units (long percent above 0, short percent
			// 0). It then uses the same gate and enemy-detection triggers as ATTACK_SHORT.
			if ( unit.aiWorkPercent[(int)UnitAIPattern.ATTACK_LONG] > 0 && unit.aiWorkPercent[(int)UnitAIPattern.ATTACK_SHORT] <= 0 ) {
				if ( unit.position.x <= posGateLine[unit.fieldLine].x ) {
					return true;
				}
				if ( gamemain_unit_ai_check_aroundenemy(unit) != null ) {		// ユニット検知
					return true;
				}
			}
			break;
		default:
			return false;
		}
		return false;
	}
	// ========================================================================
	/** 逃走時の攻撃可能通知
	  */
	void gamemain_boss_escape_action( GameSession gs, GameUnit unit ) {
		// The unit returns to BACK only on the first escape of a streak (countEscape 0). That also
		// needs a roll of 0..50 out of 0..99 (51 of 100 values), a permitted short attack and the
		// gate line reached. Otherwise the streak counter grows and the unit escapes again.
		if ( unit.boss.countEscape <= 0 &&
			 Random.Range(0,100) <= 50 &&
			 gamemain_boss_ai_is_actionchange(gs,UnitAIPattern.ATTACK_SHORT,unit) && 
			 	unit.position.x <= posGateLine[unit.fieldLine].x
			) {
			gamemain_boss_ai_initialize( UnitAIPattern.BACK, unit, 1.0f, 0.0f );
			return;
		}
		unit.boss.countEscape ++;
		gamemain_boss_ai_initialize( UnitAIPattern.ESCAPE, unit, 0, 0 );
	}
	// ========================================================================
	/** 敵ダメージ処理
	  */
	void gamemain_boss_ai_damageprocess( GameSession gs, GameUnit unit, bool dmgthru, int directdamage ) {
		// 死亡・対象外
		if ( unit.hp <= 0 ) {
			// Dead units ignore further hits, so the kill bookkeeping below runs once.
			return;
		}
		// The hit point value before this hit is kept so a newly created HP bar can start from it.
		float hp_before = unit.hp;

		// 直接ダメージ
		if ( directdamage <= 0 ) {
			// 接触ダメージ
			if ( unit.collisionMode != UnitCollisionMode.NORMAL ) {
				unit.damage = 0;
				return;
			}
			unit.hp		-= unit.damage;
			unit.damage	 = 0;
		} else {
			// Direct (poison) damage is applied, and pending unit.damage is still subtracted
			// below. For example, direct 5 with 3 pending removes 8 hit points.
			unit.hp		-= directdamage;
		}

		// 弾ダメージ
		unit.hp			-= unit.damage;
		unit.damage		 = 0;

		// 死亡判定
		if ( unit.hp <= 0 ) {
			// Hit points are clamped at 0 before the death transition.
			unit.hp = 0;
			// 死亡処理
			gamemain_boss_ai_initialize( UnitAIPattern.DEATH, unit, 0, 0 );
			// The queue is cleared so no skill or escape queued earlier runs after death.
			unit.boss.actionQueue.Clear();					// 次アクションをキャンセル
			// A kill by direct damage is always credited to poison, whatever weapon hit last.
			if ( directdamage > 0 ) {
				gs.statistics.defeatUnitPoison ++;
				gs.defeatBossWeaponType = WeaponType.POISON;
			} else {
				// Weapon types from ARROW upward all count as archer kills.
				if ( unit.lastDamageWeapon >= WeaponType.ARROW ) {
					gs.statistics.defeatUnitArcher ++;
				} else if ( unit.lastDamageWeapon == WeaponType.BULLET ) {
					// BULLET is tallied separately. Weapon types that are neither ARROW-or-above
					// nor BULLET still set defeatBossWeaponType but increment no per-weapon
					// counter.
					gs.statistics.defeatUnitTeppou ++;
				}
				gs.defeatBossWeaponType = unit.lastDamageWeapon;
			}
			gs.statistics.defeatBoss ++;
			gs.defeatBoss = true;
			gs.statistics.defeatUnit ++;
			gamemain_addscore( gs, unit );
			gs.exp						+= unit.masterEnemy.exp;
			// Currency rewards are scaled by archerModSoftCurrency and truncated by the int cast.
			// For example, 15 × 1.5 = 22.5 becomes 22.
			gs.frameSoftCurrency		+= (int)(unit.masterEnemy.currency.softCurrency * gs.archerModSoftCurrency);
			gs.bonusCurrency.softCurrency+= (int)(unit.masterEnemy.currencyBonus.softCurrency * gs.archerModSoftCurrency);

			// 並列処理
			if ( unit.boss.parallelproc != null ) {
				// The boss's parallel process gets DEATH here, and gets DELETE later from the
				// death handler once the unit is removed.
				unit.boss.parallelproc( gs, unit, BossAIParam.ParallelMode.DEATH );
			}
		} else {

			// ゲージ量更新
			unit.UpdateBossSkillGauge();
			unit.UpdateEnemyAIPercent( App.gameSession.SelectedStage );
			// ダメージ処理
			if ( !dmgthru ) {
				if ( unit.currentAI == UnitAIPattern.WALK || unit.currentAI == UnitAIPattern.FIRSTWALK ) {
					gamemain_boss_ai_initialize( UnitAIPattern.DAMAGE, unit, 0, 0 );
				}
			}
		}

		// HPプログレス表示
		float hpper_now = (float)unit.hp / (float)(unit.abillity.hp + unit.formationHP);
		if ( unit.smProgressHP == null ) {
			// The bar is created on the first hit and set to the pre-hit fraction, so
			// RefreshDirect below shows the drop from there.
			GameStatusProgress gsp_hp = GObject.GameStatusProgress();
			unit.smProgressHP	= gsp_hp.transform;
			float per = hp_before / (unit.abillity.hp + unit.formationHP);
			gsp_hp.SetProgressFromTo( per, per );
		}
		// Each hit restarts the display timer for the HP bar.
		unit.smProgressHPTime = App.UI_PROGRESSVIEW_HP_TIME;
		GameStatusProgress gsp = unit.smProgressHP.GetComponent<GameStatusProgress>();
		gsp.RefreshDirect( hpper_now );
	}
	// ========================================================================
	/** 歩き出し開始
	  */
	void gamemain_boss_ai_firstwalk( GameSession gs, GameUnit unit ) {
		// ダメージ
		if ( unit.damage > 0 ) {
			// The walk timer is saved so that the damage and short-attack handlers can restore it
			// when they resume FIRSTWALK.
			unit.boss.walkProcTime = unit.aiContTime;
			gamemain_boss_ai_damageprocess( gs, unit, true, 0 );
			return;
		}
		// 行動開始チェック
		bool npc_check = false;
		// npc_check records that a short attack is allowed. The attack starts at once only if the
		// near-player scan has run and found someone.
		if ( gamemain_boss_ai_is_actionchange(gs,UnitAIPattern.ATTACK_SHORT,unit) ) {
			npc_check = true;
			if ( work_enemy_ai_nearplayer_check_done && work_enemy_ai_nearplayer != null ) {
				unit.boss.walkProcTime = unit.aiContTime;
				gamemain_boss_ai_initialize( UnitAIPattern.ATTACK_SHORT, unit, 0, 0 );
				return;
			}
		}

		// 規定時間進む
		unit.aiContTime += gs.deltaTime;
		if ( unit.aiContTime < unit.aiContTgtTime ) {
			unit.position.x -= (unit.abillity.speed + unit.formationSpeed) * gs.deltaTime;
			// 難門検出
			if ( unit.position.x < posGateLine[unit.fieldLine].x ) {
				// Reaching the gate clamps x and sets aiPanicTime. If a short attack is allowed,
				// the walk timer is forced to its end so the next call goes straight to the
				// decisions below.
				unit.position.x = posGateLine[unit.fieldLine].x;
				unit.aiPanicTime = unit.aiContTgtTime;	// 近くにユニットがいる場合に停止させるタメの時間確保
				if ( npc_check ) {
					unit.aiContTime = unit.aiContTgtTime;
				}
			}
			// コリジョン位置修正
			unit.collision.center = new Vector3(unit.position.x,unit.position.y+unit.collision.size.y/2,unit.position.z);
			return;
		}
		// 追加AI
		if ( gamemain_boss_complexai_process(gs,unit) ) {
			return;
		}
		// 規定時間進んだら
		if ( gamemain_boss_ai_is_actionchange(gs,UnitAIPattern.ESCAPE,unit) &&
			 unit.DamageAccume >= App.AI_BOSS_PER_ESCAPE1_DAMAGEAC && 
			 unit.aiWorkPercent[(int)UnitAIPattern.ESCAPE] >= Random.Range(0,100) ) {
			unit.boss.countEscape = 0;
			unit.ResetDamageAccume();
			gamemain_boss_ai_initialize( UnitAIPattern.ESCAPE, unit, 0, 0 );
		} else {
			gamemain_boss_ai_initialize( UnitAIPattern.WALK, unit, 
				App.AI_BOSS_WALK_PERIOD_MIN, App.AI_BOSS_WALK_PERIOD_MAX );
		}
	}
	// ========================================================================
	/** 歩く
	  */
	void gamemain_boss_ai_walk( GameSession gs, GameUnit unit ) {

		// ダメージ
		if ( unit.damage > 0 ) {
			// Saving aiContTime lets the damage handler resume this walk where it left off.
			unit.boss.walkProcTime = unit.aiContTime;
			gamemain_boss_ai_damageprocess( gs, unit, true, 0 );
			return;
		}

		// 追加AI
		if ( gamemain_boss_complexai_process(gs,unit) ) {
			return;
		}

		// 状態判定
		// 遠距離攻撃
		if ( gamemain_boss_ai_is_actionchange(gs,UnitAIPattern.ATTACK_LONG,unit) &&
			unit.aiWorkPercent[(int)UnitAIPattern.ATTACK_LONG] >= Random.Range(1,100)
			) {
			gamemain_boss_ai_initialize( UnitAIPattern.ATTACK_LONG, unit, 0, 0 );
			return;
		}
		// 近距離攻撃(特殊以外の攻撃方法が無い場合)
		if ( gamemain_boss_ai_is_actionchange(gs,UnitAIPattern.ATTACK_SHORT,unit) ) {
			gamemain_boss_ai_initialize( UnitAIPattern.ATTACK_SHORT, unit, 0, 0 );
			return;
		}
		// 反攻初期化
		unit.aiWork += gs.deltaTime;
		if ( unit.aiWork > 0.1f ) {
			if ( gamemain_boss_ai_is_actionchange(gs,UnitAIPattern.DEFENSE,unit) ) {
				// 反撃要請
				gamemain_boss_ai_initialize( UnitAIPattern.DEFENSE, unit, 0, 0 );
				return;
			}
			unit.aiWork = 0f;
		}
		// 歩く以外の行動初期化
		if ( gamemain_boss_ai_is_actionchange(gs,UnitAIPattern.BACK,unit) ) {
			unit.boss.countEscape = 0;
			gamemain_boss_ai_initialize( UnitAIPattern.BACK, unit, 1.0f, 0.0f );
			return;
		}



		// When the walk period runs out, one outcome is chosen. It can be a queued skill, a queued
		// escape, or simply walking on with a new period. If none applies, the unit escapes right
		// away. The first two switch to DAMAGE, and that handler dequeues the entry once its
		// period has passed.
		if ( unit.aiContTime >= unit.aiContTgtTime ) {
			if ( unit.DamageAccume >= App.AI_BOSS_PER_SKILL_DAMAGEAC &&
				unit.aiWorkPercent[(int)UnitAIPattern.ATTACK_SPECIAL] >= Random.Range(1,100) &&
				unit.boss.contAI == ComplexAIType.NONE ) {

				// The skill is queued only while contAI is NONE, and contAI is reset to NONE when
				// gamemain_boss_complexai_process empties the queue.
				BossAIParam.ComplexAIQueue act = new BossAIParam.ComplexAIQueue();
				act.compareFunc = delegate( GameSession dgs, GameUnit dunit ) {
					gamemain_boss_useskill_action( dgs, dunit );
		  			return true;
				};
				unit.boss.actionQueue.Enqueue( act );
				unit.ResetDamageAccume();
				gamemain_boss_ai_initialize( UnitAIPattern.DAMAGE, unit, 0, 0 );
				return;

			} else if ( unit.DamageAccume >= App.AI_BOSS_PER_ESCAPE2_DAMAGEAC && 
				unit.aiWorkPercent[(int)UnitAIPattern.ESCAPE] >= Random.Range(1,100) ) {
				BossAIParam.ComplexAIQueue act = new BossAIParam.ComplexAIQueue();
				act.compareFunc = delegate( GameSession dgs, GameUnit dunit ) {
					gamemain_boss_escape_action( dgs, dunit );
		  			return true;
				};
				unit.boss.actionQueue.Enqueue( act );
				gamemain_boss_ai_initialize( UnitAIPattern.DAMAGE, unit, 0, 0 );
				return;

			} else if ( unit.aiWorkPercent[(int)UnitAIPattern.WALK] >= Random.Range(1,100) ) {
				// ノーアクションまたは停止の連続
			} else {
				gamemain_boss_escape_action( gs, unit );
				return;
			}

			// Continuing to walk restarts the timer with a freshly rolled period.
			unit.aiContTime		= 0;
			unit.aiContTgtTime	= Random.Range(App.AI_BOSS_WALK_PERIOD_MIN,App.AI_BOSS_WALK_PERIOD_MAX);
		}

		// Movement still happens on frames where a decision was made but no state change returned
		// early.
		unit.position.x -= (unit.abillity.speed + unit.formationSpeed) * gs.deltaTime;
		// 難門検出
		if ( unit.position.x < posGateLine[unit.fieldLine].x ) {
			unit.position.x = posGateLine[unit.fieldLine].x;
		}
		// コリジョン位置修正
		unit.collision.center = new Vector3(unit.position.x,unit.position.y+unit.collision.size.y/2,unit.position.z);
	}
	// ========================================================================
	/** 近距離攻撃
	  */
	void gamemain_boss_ai_attack_short( GameSession gs, GameUnit unit ) {
		// ダメージ
		if ( unit.damage > 0 ) {
			gamemain_boss_ai_damageprocess( gs, unit, true, 0 );
			return;
		}

		// 攻撃状態
		if ( unit.aiState == 0 ) {
			if ( unit.masterEnemy.af_attack1 <= unit.ssSprite.AnimFrame ||
				 unit.ssSprite.IsAnimationFinished() ) {

				// ユニット攻撃値を加算
				if ( unit.aiTargetUnitID == GAMEUNIT_ID_CASTLE ) {
					// Damage to the castle goes into the frame's castle damage. Damage to a unit
					// is raised to at least 1, so attack -3 with formation 1 still deals 1.
					gs.frameDamage	+= (unit.abillity.attack + unit.formationAttack);
				} else {
					GameUnit t		 = GObject.ReferenceGameUnit( unit.aiTargetUnitID );
					int av			 = (unit.abillity.attack + unit.formationAttack);
					if ( av < 1 ) {
						av			 = 1;
					}
					t.damage		+= av;
				}
				// 特殊攻撃
				if ( unit.intprocAttackShort != null ) {
					unit.intprocAttackShort(unit);
				}
				// Clearing the target makes sure the hit is applied only once per attack.
				unit.aiTargetUnitID  = -1;
				// 効果音
				if ( unit.masterEnemy.weaponType == WeaponType.KEN ) {
					playSE( GameSE.KEN_ATTACK );
				} else {
					playSE( GameSE.YARI_ATTACK );
				}
				unit.aiState		 = 1;
			}
			return;
		}
		// 終了待ち
		if ( unit.aiState == 1 ) {
			if ( !unit.ssSprite.IsAnimationFinished() ) {
				return;
			}
		}

		// 歩きから正規の初期化
		if ( unit.beforeAI == UnitAIPattern.FIRSTWALK ) {
			gamemain_boss_ai_initialize( UnitAIPattern.FIRSTWALK, unit, 
				App.AI_BOSS_WALK_PERIOD_MIN, App.AI_BOSS_WALK_PERIOD_MAX );
			unit.aiContTime = unit.boss.walkProcTime;
			return;
		}

		// 反攻
		if ( gamemain_boss_ai_is_actionchange(gs,UnitAIPattern.DEFENSE,unit) ) {
			// 反撃要請
			gamemain_boss_ai_initialize( UnitAIPattern.DEFENSE, unit, 0, 0 );
			return;
		}

		// 追加AI
		if ( gamemain_boss_complexai_process(gs,unit) ) {
			return;
		}

		// 継続パターン
		if ( unit.boss.patAttackType == 0 ) {
			// 近距離攻撃
			if ( gamemain_boss_ai_is_actionchange(gs,UnitAIPattern.ATTACK_SHORT,unit) ) {
				if ( unit.abillity.cntAttack > unit.boss.countAttack ) {
					gamemain_boss_ai_initialize( UnitAIPattern.ATTACK_SHORT, unit, 0, 0 );
					return;
				}
			}
			// 歩き初期化
			unit.boss.countAttack = 0;
			if ( unit.DamageAccume >= App.AI_BOSS_PER_SKILL_DAMAGEAC &&
				unit.aiWorkPercent[(int)UnitAIPattern.ATTACK_SPECIAL] >= Random.Range(1,100) ) {

				BossAIParam.ComplexAIQueue act = new BossAIParam.ComplexAIQueue();
				act.compareFunc = delegate( GameSession dgs, GameUnit dunit ) {
					gamemain_boss_useskill_action( dgs, dunit );
		  			return true;
				};
				unit.boss.actionQueue.Enqueue( act );
				unit.ResetDamageAccume();
				gamemain_boss_ai_initialize( UnitAIPattern.DAMAGE, unit, 0, 0 );
				return;

			} else if ( unit.DamageAccume >= App.AI_BOSS_PER_BACK_DAMAGEAC && 
				unit.aiWorkPercent[(int)UnitAIPattern.ESCAPE] >= Random.Range(1,100) ) {

				unit.boss.countEscape = 0;
				unit.ResetDamageAccume();
				gamemain_boss_ai_initialize( UnitAIPattern.BACK, unit, 1.0f, 0.0f );
				return;
			} else {
				unit.boss.patAttackType = 1;
			}
		}
		// The scan looks for live player units with NORMAL collision that carry BULLET or KUNAI.
		// break leaves only the inner loop, but once the flag is set it stays true.
		bool ishighrange = false;
		// ボウが攻撃範囲内に居るか
		foreach( List<GameUnit> lists in fieldUnitPlayer ) {
			if ( lists.Count <= 0 ) {
				continue;
			}
			foreach( GameUnit unitp in lists ) {
				// ユニットも判定
				if ( unitp.currentAI == UnitAIPattern.DEATH ) {
					continue;
				}
				if ( unitp.hp <= 0 ) {
					continue;
				}
				if ( unitp.collisionMode != UnitCollisionMode.NORMAL ) {
					continue;
				}
				if ( unitp.masterSoldier.weaponType == WeaponType.BULLET ||
					 unitp.masterSoldier.weaponType == WeaponType.KUNAI ) {
					ishighrange = true;
					break;
				}
			}
		}
		// ボウがいない場合の敵の行動
		if ( !ishighrange ) {
			// 近距離攻撃
			if ( gamemain_boss_ai_is_actionchange(gs,UnitAIPattern.ATTACK_SHORT,unit) ) {
				if ( unit.abillity.cntAttack > unit.boss.countAttack ) {
					if ( unit.DamageAccume >= App.AI_BOSS_PER_ESCAPE3_DAMAGEAC ) {
						unit.boss.countEscape = 0;
						unit.ResetDamageAccume();
						gamemain_boss_ai_initialize( UnitAIPattern.ESCAPE, unit, 0, 0 );
					} else {
						gamemain_boss_ai_initialize( UnitAIPattern.ATTACK_SHORT, unit, 0, 0 );
					}
					return;
				} else {
					unit.boss.patAttackType = 0;
					unit.boss.countAttack = 0;
					if ( (gs.hp / gs.hpMax) <= App.AI_BOSS_PER_SKILLTODOME_LESSHP &&
						unit.aiWorkPercent[(int)UnitAIPattern.ATTACK_SPECIAL] >= Random.Range(1,100) 
						 && unit.boss.contAI == ComplexAIType.NONE ) {
						gamemain_boss_useskill_action( gs, unit );
					} else {
						unit.boss.countEscape = 0;
						gamemain_boss_ai_initialize( UnitAIPattern.BACK, unit, 1.0f, 0.0f );
					}
					return;
				}
			}
		} else {
			unit.boss.patAttackType = 0;

			// 残像光斬
			if ( ( unit.masterEnemy.aiType & 1 ) == 1 && 
 				unit.aiWorkPercent[(int)UnitAIPattern.ATTACK_SHORT] >= Random.Range(1,100) ) {
				if ( gamemain_boss_zanzonheigari_action( gs, unit ) ) {
					return;
				}
				// 歩き初期化
				unit.boss.countAttack = 0;
				gamemain_boss_ai_initialize( UnitAIPattern.WALK, unit, 
					App.AI_BOSS_WALK_PERIOD_MIN, App.AI_BOSS_WALK_PERIOD_MAX );
				return;
			}
			unit.boss.countEscape = 0;
			gamemain_boss_ai_initialize( UnitAIPattern.BACK, unit, 1.0f, 0.0f );
			return;
		}
		// 歩き初期化
		unit.boss.patAttackType = 0;
		gamemain_boss_ai_initialize( UnitAIPattern.WALK, unit, 
			App.AI_BOSS_WALK_PERIOD_MIN, App.AI_BOSS_WALK_PERIOD_MAX );
	}

	// ========================================================================
	/** 遠距離攻撃
	  */
	void gamemain_boss_ai_attack_long( GameSession gs, GameUnit unit ) {
		// ダメージ
		if ( unit.damage > 0 ) {
			gamemain_boss_ai_damageprocess( gs, unit, true, 0 );
			return;
		}

		// 攻撃状態
		if ( unit.aiState == 0 ) {
			// The projectile is spawned once, at frame af_attack2 or at the animation's end.
			if ( unit.masterEnemy.af_attack2 <= unit.ssSprite.AnimFrame ||
				 unit.ssSprite.IsAnimationFinished() ) {
				gamemain_arrow_enemy_newpop( gs,unit,-1,unit.masterEnemy.weaponType );
				// 効果音
				gamemain_seplay_enemy_longattack(unit);
				unit.aiState		 = 1;
			}
			return;
		}
		// 終了待ち
		if ( unit.aiState == 1 ) {
			if ( !unit.ssSprite.IsAnimationFinished() ) {
				return;
			}
		}

		// 追加AI
		if ( gamemain_boss_complexai_process(gs,unit) ) {
			return;
		}

		// 継続パターン
		if ( unit.boss.patAttackType == 0 ) {

			// 反攻
			if ( gamemain_boss_ai_is_actionchange(gs,UnitAIPattern.DEFENSE,unit) ) {
				gamemain_boss_ai_initialize( UnitAIPattern.DEFENSE, unit, 0, 0 );
				return;
			}
			// 遠距離攻撃
			if ( gamemain_boss_ai_is_actionchange(gs,UnitAIPattern.ATTACK_LONG,unit) ) {
				if ( unit.abillity.cntAttack > unit.boss.countAttack ) {
					gamemain_boss_ai_initialize( UnitAIPattern.ATTACK_LONG, unit, 0, 0 );
					return;
				}
			}

			// 逃走
			{
				BossAIParam.ComplexAIQueue act = new BossAIParam.ComplexAIQueue();
				act.nextState = UnitAIPattern.ESCAPE;
				unit.boss.actionQueue.Enqueue( act );
			}
			if ( unit.DamageAccume >= App.AI_BOSS_PER_SKILL_DAMAGEAC &&
				unit.aiWorkPercent[(int)UnitAIPattern.ATTACK_SPECIAL] >= Random.Range(1,100) ) {
				BossAIParam.ComplexAIQueue act = new BossAIParam.ComplexAIQueue();
				act.compareFunc = delegate( GameSession dgs, GameUnit dunit ) {
					gamemain_boss_useskill_action( dgs, dunit );
		  			return true;
				};
				unit.boss.actionQueue.Enqueue( act );
				unit.ResetDamageAccume();
			}
			// 遠距離攻撃
			{
				BossAIParam.ComplexAIQueue act = unit.boss.actionQueue.ToArray()[unit.boss.actionQueue.Count-1];
				act.nextState = UnitAIPattern.ATTACK_LONG;
				unit.boss.actionQueue.Enqueue( act );
			}
			unit.boss.countAttack = 0;
			unit.boss.patAttackType = 1;

		} else {
			// 遠距離攻撃の後の行動
			{	// 逃走
				// After the follow-up volley, the unit may queue an escape, based on a roll of
				// 0..99 against the ESCAPE percent. It then always queues a delegate that decides
				// whether to keep firing.
				BossAIParam.ComplexAIQueue act = new BossAIParam.ComplexAIQueue();
				if ( unit.aiWorkPercent[(int)UnitAIPattern.ESCAPE] >= Random.Range(0,100) ) {
					act.nextState = UnitAIPattern.ESCAPE;
					unit.boss.actionQueue.Enqueue( act );
				}
				// あと遠距離攻撃
				act = new BossAIParam.ComplexAIQueue();
				act.compareFunc = delegate( GameSession dgs, GameUnit dunit ) {
					// The volley limit grows with the stage. For example, cntAttack 2 at stage 7
					// with a divisor of 3 gives 2 + 2 = 4, and firing continues while countAttack
					// is 4 or less. Accumulated damage swaps one more shot for backing off.
					int cnts = dunit.abillity.cntAttack + (dgs.SelectedStage/App.AI_BOSS_LONGATTACK_STAGEDIV);
					if ( cnts >= dunit.boss.countAttack ) {
						if ( dunit.DamageAccume >= App.AI_BOSS_PER_ESCAPE1_DAMAGEAC ) {
							dunit.ResetDamageAccume();
							gamemain_boss_ai_initialize( UnitAIPattern.BACK, dunit, 1.0f, 0.0f );
						} else {
							gamemain_boss_ai_initialize( UnitAIPattern.ATTACK_LONG, dunit, 0, 0 );
						}
						return true;
					}
					unit.boss.patAttackType = 0;
					gamemain_boss_ai_initialize( UnitAIPattern.WALK, dunit, 
						App.AI_BOSS_WALK_PERIOD_MIN, App.AI_BOSS_WALK_PERIOD_MAX );
					return true;
		  		};
				unit.boss.actionQueue.Enqueue( act );
			}
		}
	}

	// ========================================================================
	/** 必殺技
	  */
	void gamemain_boss_ai_attack_special( GameSession gs, GameUnit unit ) {
		// ダメージ
		if ( unit.damage > 0 ) {
			gamemain_boss_ai_damageprocess( gs, unit, true, 0 );
			return;
		}
		// 計略が存在しない
		if ( unit.masterEnemy.skill == BossSkillType.INVALID ) {
			// Without a skill the unit stays in this pattern, and the error repeats on each call.
			Debug.LogError("到達しないルート:計略未所持のボス:"+unit.masterEnemy.skill);
			return;
		}
		// 必殺技
		gamemain_bossskill_process( gs, unit );
	}

	// ========================================================================
	/** 反撃
	  */
	void gamemain_boss_ai_defense( GameSession gs, GameUnit unit ) {
		// 終了待ち
		if ( unit.aiContTime < 10f ) {
			if ( !unit.ssSprite.IsAnimationFinished() ) {
				return;
			}
		}
		// 無敵解除
		unit.collisionMode = UnitCollisionMode.NORMAL;

		// 追加AI
		if ( gamemain_boss_complexai_process(gs,unit) ) {
			return;
		}
		// 歩き初期化
		gamemain_boss_ai_initialize( UnitAIPattern.WALK, unit, 
			App.AI_BOSS_WALK_PERIOD_MIN, App.AI_BOSS_WALK_PERIOD_MAX );
	}
	// ========================================================================
	/** 逃走
	  */
	void gamemain_boss_ai_escape( GameSession gs, GameUnit unit ) {
		// 逃走モーション
		if ( unit.aiState == 0 ) {
			// Phase 0 waits for the frame where the escape movement begins.
			if ( unit.masterEnemy.af_escape_b <= unit.ssSprite.AnimFrame ||
				 unit.ssSprite.IsAnimationFinished() ) {
				unit.aiState			 = 1;
			}
			return;
		}
		// 移動
		if ( unit.aiState == 1 ) {
			Vector3 hoskeep = unit.position;
			// Animation progress between frames af_escape_b and af_escape_e drives the move, and
			// it is forced to 1 on the final frame. The start position (aiWorkPos) and the
			// distance (aiWork) are read here but not set by this handler.
			float lerp = (unit.ssSprite.AnimFrame-unit.masterEnemy.af_escape_b) / (unit.masterEnemy.af_escape_e-unit.masterEnemy.af_escape_b);
			if ( unit.masterEnemy.af_escape_e <= unit.ssSprite.AnimFrame ||
				 unit.ssSprite.IsAnimationFinished() ) {
				lerp = 1.0f;
				unit.aiState			 = 2;
			}
			// 予測逃走：左に逃走
			if ( unit.masterEnemy.escapeDirection == EscapeDirection.FORWARD ) {
				// A FORWARD escape moves only left by aiWork, clamped at the gate line.
				hoskeep.x				 = Mathf.Lerp( unit.aiWorkPos.x, unit.aiWorkPos.x-unit.aiWork, lerp );
				// 難門検出
				if ( hoskeep.x < posGateLine[unit.fieldLine].x ) {
					hoskeep.x = posGateLine[unit.fieldLine].x;
				}
			} else {
				hoskeep.x				 = Mathf.Lerp( unit.aiWorkPos.x, unit.aiWorkPos.x-unit.aiWork, lerp );
				// Other escapes also slide y toward the line whose index is held in
				// aiTargetUnitID. Depth is recomputed from the line under the new y, and x is
				// clamped to that line's gate.
				hoskeep.y				 = Mathf.Lerp( unit.aiWorkPos.y, posGateLine[unit.aiTargetUnitID].y, lerp );
				int new_line			 = gamemain_skill_calcfieldline( hoskeep.y );
				hoskeep.z				 = 
						posGateLine[new_line].z - ((new_line * SSAResource.AnimationDataCount) + unit.orderZ);
				// 難門検出
				if ( hoskeep.x < posGateLine[new_line].x ) {
					hoskeep.x = posGateLine[new_line].x;
				}
			}
			unit.position = hoskeep;
			unit.collision.center = new Vector3(hoskeep.x,hoskeep.y+unit.collision.size.y/2,hoskeep.z);
			return;
		}
		// 終了待ち
		if ( unit.aiState == 2 ) {
			if ( !unit.ssSprite.IsAnimationFinished() ) {
				return;
			}
			// The line change is recorded once the animation ends. aiTargetUnitID is then cleared,
			// and phase 3 lets the next call continue to the decisions below.
			listUnitFieldLineChange.Add(new FieldLineChange(unit.fieldLine,unit.aiTargetUnitID,unit));
			unit.aiTargetUnitID		 = -1;
			unit.aiState			 = 3;
			return;
		}
		// 無敵解除
		unit.collisionMode = UnitCollisionMode.NORMAL;

		// 追加AI
		if ( gamemain_boss_complexai_process(gs,unit) ) {
			return;
		}
		// 逃走1:連続はしない
		if ( unit.currentAI == UnitAIPattern.ESCAPE ) {
			// A second escape in a row is allowed only when both the damage and streak-count
			// thresholds are met, and the streak counter then restarts. Otherwise the unit rests
			// through a WALKH-length walk.
			if ( unit.DamageAccume >= App.AI_BOSS_CONTESCAPE2_DAMAGEAC && 
					unit.boss.countEscape >= App.AI_BOSS_CONTESCAPE2_COUNT ) {
				unit.boss.countEscape = 0;
			} else if ( unit.DamageAccume >= App.AI_BOSS_CONTESCAPE1_DAMAGEAC && 
					unit.boss.countEscape >= App.AI_BOSS_CONTESCAPE1_COUNT ) {
				unit.boss.countEscape = 0;
			} else {
				// 休んでから歩き
				gamemain_boss_ai_initialize( UnitAIPattern.WALK, unit, 
					App.AI_BOSS_WALKH_PERIOD_MIN, App.AI_BOSS_WALKH_PERIOD_MAX );
				return;
			}
		}
		// 近距離攻撃
		if ( gamemain_boss_ai_is_actionchange(gs,UnitAIPattern.ATTACK_SHORT,unit) ) {
			gamemain_boss_ai_initialize( UnitAIPattern.ATTACK_SHORT, unit, 0, 0 );
			return;
		}
		unit.boss.patAttackType = 0;
		// 歩き初期化
		gamemain_boss_ai_initialize( UnitAIPattern.WALK, unit, 
						App.AI_BOSS_WALK_PERIOD_MIN, App.AI_BOSS_WALK_PERIOD_MAX );
	}
	// ========================================================================
	/** 蓄積
	  */
	void gamemain_boss_ai_accumulate( GameSession gs, GameUnit unit ) {
		// ダメージ
		if ( unit.damage > 0 ) {
			gamemain_boss_ai_damageprocess( gs, unit, true, 0 );
			return;
		}
		// 膠着状態解除
		if ( unit.aiContTime < unit.aiContTgtTime ) {
			return;
		}
		unit.ResetDamageAccume();
		// 追加AI
		if ( gamemain_boss_complexai_process(gs,unit) ) {
			return;
		}
		// 歩き初期化
		gamemain_boss_ai_initialize( UnitAIPattern.WALK, unit, 
						App.AI_BOSS_WALK_PERIOD_MIN, App.AI_BOSS_WALK_PERIOD_MAX );
	}
	// ========================================================================
	/** 膠着状態
	  */
	void gamemain_boss_ai_frequencywait( GameSession gs, GameUnit unit ) {
		// ダメージ
		if ( unit.damage > 0 ) {
			gamemain_boss_ai_damageprocess( gs, unit, true, 0 );
			return;
		}
		// 膠着状態解除
		if ( unit.aiContTime < unit.abillity.frequency ) {
			return;
		}
		// 追加AI
		if ( gamemain_boss_complexai_process(gs,unit) ) {
			return;
		}
		// 近距離攻撃
		if ( gamemain_boss_ai_is_actionchange(gs,UnitAIPattern.ATTACK_SHORT,unit) ) {
			gamemain_boss_ai_initialize( UnitAIPattern.ATTACK_SHORT, unit, 0, 0 );
			return;
		}
		// 遠距離攻撃
		if ( gamemain_boss_ai_is_actionchange(gs,UnitAIPattern.ATTACK_LONG,unit) ) {
			gamemain_boss_ai_initialize( UnitAIPattern.ATTACK_LONG, unit, 0, 0 );
			return;
		}
		// 歩き初期化
		gamemain_boss_ai_initialize( UnitAIPattern.WALK, unit, 
						App.AI_BOSS_WALK_PERIOD_MIN, App.AI_BOSS_WALK_PERIOD_MAX );
	}
	// ========================================================================
	/** ダメージ
	  */
	void gamemain_boss_ai_damage( GameSession gs, GameUnit unit ) {
		// ダメージ
		if ( unit.damage > 0 ) {
			gamemain_boss_ai_damageprocess( gs, unit, true, 0 );
			return;
		}
		// Once the damage period has passed, queued actions (for example the skill or escape from
		// the walk handler) get the first chance.
		if ( unit.aiContTime < App.AI_DAMAGE_PERIOD_TIME ) {
			return;
		}

		// 追加AI
		if ( gamemain_boss_complexai_process(gs,unit) ) {
			return;
		}
		// 歩きから正規の初期化
		if ( unit.beforeAI == UnitAIPattern.FIRSTWALK ) {
			gamemain_boss_ai_initialize( UnitAIPattern.FIRSTWALK, unit, 
				App.AI_BOSS_WALK_PERIOD_MIN, App.AI_BOSS_WALK_PERIOD_MAX );
			unit.aiContTime = unit.boss.walkProcTime;
			return;
		}

		// 歩きから初期化
		if ( unit.beforeAI == UnitAIPattern.WALK ) {
			gamemain_boss_ai_initialize( UnitAIPattern.WALK, unit, 
				App.AI_BOSS_WALK_PERIOD_MIN, App.AI_BOSS_WALK_PERIOD_MAX );
			unit.aiContTime = unit.boss.walkProcTime;
			return;
		}

		// 近距離攻撃
		if ( gamemain_boss_ai_is_actionchange(gs,UnitAIPattern.ATTACK_SHORT,unit) ) {
			gamemain_boss_ai_initialize( UnitAIPattern.ATTACK_SHORT, unit, 0, 0 );
			return;
		}
		// 遠距離攻撃
		if ( gamemain_boss_ai_is_actionchange(gs,UnitAIPattern.ATTACK_LONG,unit) ) {
			gamemain_boss_ai_initialize( UnitAIPattern.ATTACK_LONG, unit, 0, 0 );
			return;
		}
		// 歩き初期化
		gamemain_boss_ai_initialize( UnitAIPattern.WALK, unit, 
					App.AI_BOSS_WALK_PERIOD_MIN, App.AI_BOSS_WALK_PERIOD_MAX );
	}
	// ========================================================================
	/** 死亡
	  */
	void gamemain_boss_ai_death( GameSession gs, GameUnit unit ) {
		// 終了待ち
		if ( !unit.ssSprite.IsAnimationFinished() ) {
			return;
		}
		// 死亡後余韻
		if ( unit.aiContTime < App.AI_DEATH_PERIOD_TIME ) {
			return;
		}
		// 並列処理
		if ( unit.boss.parallelproc != null ) {
			unit.boss.parallelproc( gs, unit, BossAIParam.ParallelMode.DELETE );
		}
		// Actual removal goes through listUnitDestoy.
		listUnitDestoy.Add(unit);
	}
	// ========================================================================
	/** 通常AIの割込み
	  */
	bool gamemain_boss_complexai_process( GameSession gs, GameUnit unit ) {
		// An empty queue returns false so that the caller runs its own default logic.
		if ( unit.boss.actionQueue.Count <= 0 ) {
			return false;
		}
		BossAIParam.ComplexAIQueue c_action = unit.boss.actionQueue.Dequeue();
		// contAI goes back to NONE as soon as the last entry is taken, which lets new skill
		// entries be queued again.
		if ( unit.boss.actionQueue.Count <= 0 ) {
			unit.boss.contAI = ComplexAIType.NONE;
		}
		if ( c_action.compareFunc != null ) {
			// A delegate entry does its own work. A false return still consumes the entry but lets
			// the caller continue as though nothing was queued.
			if ( !c_action.compareFunc( gs, unit ) ) {
				return false;
			}
		} else {
			// An entry without a delegate just switches to nextState, using val1 and val2 as the
			// initialize arguments.
			gamemain_boss_ai_initialize( c_action.nextState, unit, c_action.val1, c_action.val2 );
		}
		return true;
	}
}
