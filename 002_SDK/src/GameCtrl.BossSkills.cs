/*
 * Runs the boss side of a frame inside GameCtrl: a huge-ship enemy state machine, a set of boss
 * skills, scene shutdown, forced error exit, and the main per-frame update. Each boss skill is a
 * trio of an isuse check, an initializer and a per-frame step, and isuse_bossskill,
 * enter_bossskillmode and gamemain_bossskill_process pick the trio by unit.masterEnemy.skill. The
 * steps shown advance unit.aiState from animation frames and aiContTime, then call
 * exit_bossskillmode, which clears the boss queue and sets the AI back to walking. gamemain_update
 * resets per-frame totals such as gs.frameDamage, runs input, skills, AI and projectiles, then
 * applies the summed damage to castle hp and gate level. Leaving the scene goes through StateClose
 * so resources are released before the next scene loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public partial class GameCtrl : MonoBehaviour
{
	//------------------------------------------------------------------------------------------------------
	void gamemain_enemy_ai_huge_ship( GameSession gs, GameUnit unit ) {
		
		// A damaged ship hands the whole frame to the damage process, so it neither moves nor
		// fires on that frame.
		if( unit.damage > 0 ) {
			gamemain_enemy_ai_damageprocess( gs, unit, false, 0 );
			return;
		}
		
		// aiState runs 0 enter, 1 fire, 2 wait for bow animation, 3 linger, 4 retreat, 5 done.
		// State 5 has no branch, so the unit idles until listUnitDestoy removes it.
		if( unit.aiState == 0 ) {
			// 登場移動
			unit.position.x -= unit.abillity.speed * gs.deltaTime;
			// Clamping stops a long frame from carrying the ship past its anchor. For example, at
			// x 10.2 with speed 5 and deltaTime 0.1 it moves to 9.7, and with an anchor at 9.8 it
			// is set back to 9.8.
			if( unit.position.x < posUnitHugeShip.x ) {
				unit.position.x = posUnitHugeShip.x;
				unit.aiState = 1;
				playSE( GameSE.WAVE );
				unit.ChangeAnimation( unit.masterEnemy.animation[(int)UnitAnimationType.ATTACK_SHORT], 1 );		// 艦首アニメ再生
			}
			
			// 当たり判定座標更新
			unit.collision.center = new Vector3( unit.position.x, unit.position.y + unit.collision.size.y / 2f, unit.position.z );
		}
		else if( unit.aiState == 1 ) {
			// 艦首の大砲発射
			if( unit.masterEnemy.af_attack2 <= unit.ssSprite.AnimFrame || unit.ssSprite.IsAnimationFinished() ) {
				// The shot fires once the af_attack2 frame is reached, or as soon as the animation
				// has ended, so a short animation cannot skip it. The hit callback set here starts
				// the explosion effect.
				GameArrow arrow = gamemain_arrow_enemy_newpop( gs, unit, -1, WeaponType.HUGESHIPCANNON );
				arrow.intprocHit = new GameArrow.arrowEventInterrupt( gamemain_enemy_ai_huge_ship_explosion );
				playSE( GameSE.HOUHEI_START );
				unit.aiState = 2;
			}
		}
		else if( unit.aiState == 2 ) {
			// State 3 times its linger from the aiContTime reset here, which happens only after
			// the bow animation has finished.
			if( !unit.ssSprite.IsAnimationFinished() ) {
				return;
			}
			unit.ChangeAnimation( unit.masterEnemy.animation[(int)UnitAnimationType.WALK1], 0 );
			unit.aiState = 3;
			unit.aiContTime = 0.0f;
		}
		else if( unit.aiState == 3 ) {
			// 射撃後遠ざかるまでタイム
			if( unit.aiContTime >= App.BOSSSKILL_HUGESHIP_ATTACKAFTER_TIME ) {
				playSE( GameSE.WAVE );
				unit.aiState = 4;
			}
		}
		else if( unit.aiState == 4 ) {
			// 退避移動
			unit.position.x += unit.abillity.speed * gs.deltaTime;
			if( unit.position.x >= posRightAnchor.x ) {
				gs.hpHugeShip = unit.hp;				// 破壊されなかったのでHPが引き継がれる
				// Clearing availableHugeShip and queuing the unit for destruction ends this ship's
				// appearance while its remaining hp is kept.
				gs.availableHugeShip = false;
				listUnitDestoy.Add( unit );
				
				// State 5 stops further movement on the frames before the queued destruction is
				// processed.
				unit.aiState = 5;
			}
		}
	}
	
	// 大型船の砲弾が敵ユニットに衝突したとき発生するイベント
	void gamemain_enemy_ai_huge_ship_explosion( GameArrow arrow, GameUnit tgt ) {
		// With either effect name unset, the hit produces no visual effect at all.
		if( MiscSettings.HugeShipEfxAnimationName == null || MiscSettings.HugeShipEfxDirectoryName == null ) {
			return;
		}
		StartCoroutine( gamemain_efx_hugeship_explosion( arrow ) );
	}
	IEnumerator gamemain_efx_hugeship_explosion( GameArrow arrow ) {

		// getSSA returning null ends the coroutine before any sprite is taken from GObject, so
		// nothing needs releasing.
		SSAResource ssa = getSSA( MiscSettings.HugeShipEfxDirectoryName );
		if( ssa == null ) {
			yield break;
		}

		SsSprite ss = GObject.SsSprite();
		// The effect appears at the fixed posUnitCarpenterEfx point, whatever the arrow's
		// position.
		ss.transform.position = GameToWorld( posUnitCarpenterEfx, posUnitCarpenterEfx.z );
		// Playing once lets IsAnimationFinished become true, which is what ends the wait loop
		// below.
		ss.PlayCount = 1;
		ss.Animation = ssa.GetAnimation( MiscSettings.HugeShipEfxAnimationName );
		ss.Play();
		while( !ss.IsAnimationFinished() ) {
			yield return null;
		}
		// The sprite is paused and its animation cleared before it goes back through
		// GObject.Release, so it is returned idle.
		ss.Pause();
		ss.Animation = null;
		GObject.Release( ss );
	}
	
	//------------------------------------------------------------------------------------------------------
	// 雉雄伏感ボススキル雷雲
	bool gamemain_bossskill_kibagun_isuse( GameSession gs, GameUnit unit ) {
		// 雷雨の平行処理中は発動しない
		if( unit.boss.parallelproc != null ) {
			// The storm stays registered in parallelproc until
			// gamemain_bossskill_kibagun_stormparallel_exit clears it, so the skill cannot restart
			// while clouds are still up.
			return false;
		}
		return true;
	}
	void gamemain_bossskill_kibagun_initialize( GameSession gs, GameUnit unit ) {
		unit.aiState = 0;
		// One slot per cloud sprite; the storm's exit routine later walks and releases this array.
		unit.boss.parallelAnimeSprite = new SsSprite[TOPPUCOUNT];
	}
	void gamemain_bossskill_kibagun( GameSession gs, GameUnit unit ) {
		if( unit.aiState == 0 ) {
			// Clouds spawn when the af_attack2 frame is reached, or when the animation has already
			// ended.
			if( unit.masterEnemy.af_attack2 <= unit.ssSprite.AnimFrame || unit.ssSprite.IsAnimationFinished() ) {
				// The spawn rectangle spans from the first to the last gate line vertically, and
				// from the gate's top x to the boss back anchor horizontally.
				float top = posGateLine[0].y;
				float bottom = posGateLine[posGateLine.Length - 1].y;
				float left = posGateLineTop.x;
				float right = posBossBackAnchor.x;
				
				SSAResource ssa = getSSA( unit.masterEnemy.animationID );
				
				if( ssa != null ) {
					for( int i = 0; i < TOPPUCOUNT; i++ ) {
						SsSprite top_element = GObject.SsSprite();
						top_element.transform.position = GameToWorld( new Vector2( UnityEngine.Random.Range( left, right ), UnityEngine.Random.Range( top, bottom ) ), posBossThunder.z );
						top_element.PlayCount = 0;
						// A random start frame and a speed between 0.8 and 1.2 keep the clouds out
						// of step with each other.
						top_element.AnimFrame = UnityEngine.Random.Range( 0f, 1f );
						top_element.Speed = UnityEngine.Random.Range( 0.8f, 1.2f );
						top_element.Animation = ssa.GetAnimation( unit.masterEnemy.animation[(int)UnitAnimationType.SKILL] );
						top_element.Play();
						
						// If ssa is null no sprite is stored, and every slot stays null; the exit
						// routine skips null slots.
						unit.boss.parallelAnimeSprite[i] = top_element;
					}
					
					playSE( GameSE.THUNDER );
				}
				
				// Storm length is the prepare time plus min(1, stage × scale). With a scale of
				// 0.2, stage 3 adds 0.6 s, and from stage 5 on the bonus stays at 1.0 s.
				unit.boss.parallelWorkTime = App.BOSSSKILL_KIBAGUN_PREPARE_TIME + Mathf.Min( 1.0f, gs.SelectedStage * App.BOSSSKILL_KIBAGUN_TOPPUTIME_STAGESCALE );
				// Registering the parallel step both blocks isuse and makes state 2 wait until the
				// storm clears it.
				unit.boss.parallelproc = new BossAIParam.boss_parallelProceed( gamemain_bossskill_kibagun_stormparallel );
				
				playSE( GameSE.WINDT );
				
				unit.ChangeAnimation( MiscSettings.TakedaToppuCallEfxAnimationName, 0 );
				unit.aiState = 1;
				unit.boss.skillProcTime = 0.0f;
			}
		}
		else if( unit.aiState == 1 ) {
			// 呼び出し
			MasterFormation mf;
			int[] formations;
			// Only the first formation listed for this skill is summoned. A missing entry skips
			// the summon, but the skill still moves on to state 2.
			if( MiscSettings.BossSkillExtFormation.TryGetValue( unit.masterEnemy.skill, out formations ) ) {
				mf = MasterFormation.Get( formations[0] );
				if( mf != null ) {
					gamemain_enemypop_formation( gs, mf, null );
					playSE( GameSE.HORSE );
				}
			}
			
			unit.aiState = 2;
			unit.boss.skillProcTime = 0.0f;
		}
		else if( unit.aiState == 2 ) {
			// スキル終了
			if( unit.boss.parallelproc == null ) {
				exit_bossskillmode( unit );
			}
		}
	}
	// 雉雄伏感平行イベント
	void gamemain_bossskill_kibagun_stormparallel( GameSession gs, GameUnit unit, BossAIParam.ParallelMode mode ) {
		// NORMAL mode counts parallelWorkTime down each frame; DEATH mode tears the storm down at
		// once, so clouds do not outlive the boss.
		if( mode == BossAIParam.ParallelMode.NORMAL ) {
			// 雷雨終了
			unit.boss.parallelWorkTime -= gs.deltaTime;
			if( unit.boss.parallelWorkTime < 0.0f ) {
				gamemain_bossskill_kibagun_stormparallel_exit( unit );
				return;
			}
			
			// 射程中の矢アイテム（石、大砲除く）はオート返転する
			for( LinkedListNode<GameArrow> node = arrowPlayer.First; node != null; ) {
				GameArrow arrow = node.Value;
				LinkedListNode<GameArrow> nextnode = node.Next;
				// 誰かをヒットしていない
				if( arrow.state == GameArrow.State.NORMAL && arrow.weaponType >= WeaponType.FIREARROW && arrow.weaponType != WeaponType.SHURIKEN && arrow.position.x > posTakedaStormLine.x ) {
					arrow.state = GameArrow.State.STORM_REFLECT;
				}
				
				node = nextnode;
			}
		}
		else if( mode == BossAIParam.ParallelMode.DEATH ) {
			// ボス死亡により終了 雷雨エフェクトの終了処理
			gamemain_bossskill_kibagun_stormparallel_exit( unit );
		}
	}	
	// 雨解除
	void gamemain_bossskill_kibagun_stormparallel_exit( GameUnit unit ) {
		// Slots can be null when the cloud animation could not be loaded, so they are skipped.
		for( int i = 0; i < unit.boss.parallelAnimeSprite.Length; i++ ) {
			if( unit.boss.parallelAnimeSprite[i] == null ) {
				continue;
			}
			unit.boss.parallelAnimeSprite[i].Pause();
			unit.boss.parallelAnimeSprite[i].Speed = 1.0f;
			unit.boss.parallelAnimeSprite[i].Animation = null;
			GObject.Release( unit.boss.parallelAnimeSprite[i] );
		}
		// Clearing both fields re-enables kibagun's isuse and lets its state 2 end the skill.
		unit.boss.parallelAnimeSprite = null;
		unit.boss.parallelproc = null;
	}
	
	//------------------------------------------------------------------------------------------------------
	// 首殺伊達弾
	bool gamemain_bossskill_killkill_isuse( GameSession gs, GameUnit unit ) {
		// This skill has no usage condition.
		return true;
	}
	void gamemain_bossskill_killkill_initialize( GameSession gs, GameUnit unit ) {
		unit.boss.countWork = 0;
		// The wave budget is BASE plus a random bonus capped at SCALEMIN. For integer arguments
		// Random.Range excludes its upper bound, so stage 4 with a scale of 2 draws 0–7 before the
		// cap, and a product of 0 gives 0.
		unit.boss.countWorkTgt = App.BOSSSKILL_KILLKILL_COUNT_BASE + Mathf.Min( UnityEngine.Random.Range( 0, App.BOSSSKILL_KILLKILL_COUNT_STAGESCALE * gs.SelectedStage ), App.BOSSSKILL_KILLKILL_COUNT_SCALEMIN );
		unit.aiState = 0;
	}
	void gamemain_bossskill_killkill( GameSession gs, GameUnit unit ) {
		if( unit.aiState == 0 ) {
			// Volley waves come 0.12 s apart, each aimed at a random gate line from 0 to
			// gateLineCount − 1.
			if( unit.aiContTime >= 0.12f ) {
				gamemain_arrow_enemy_newpop( gs, unit, UnityEngine.Random.Range( 0, gateLineCount ), WeaponType.DATEKILLWAVE );
				
				// The sound plays only on the first wave of each volley.
				if( unit.boss.countWork == 0 ) {
					playSE( GameSE.KEN_EFFECT );
				}
				
				unit.boss.countWork++;
				unit.boss.countWorkTgt--;
				unit.aiContTime = 0.0f;
				
				// A volley stops after 6 waves, or sooner once the total budget is spent;
				// countWorkTgt counts waves across all volleys.
				if( unit.boss.countWorkTgt <= 0 || unit.boss.countWork >= 6 ) {
					unit.boss.countWork = 0;
					unit.aiState = 1;
				}
			}
		}
		else {
			// Between volleys the boss waits for its animation, and each pass through here spends
			// one more from the budget. For example, a budget of 8 fires 6 waves (2 left), drops
			// to 1 and fires 1 wave (0 left), then drops to −1 and exits.
			if( unit.aiState == 1 && !unit.ssSprite.IsAnimationFinished() ) {
				return;
			}
			
			unit.boss.countWorkTgt--;
			if( unit.boss.countWorkTgt > 0 ) {
				unit.ChangeAnimation( unit.masterEnemy.animation[(int)UnitAnimationType.ATTACK_SPECIAL], 1 );
				unit.boss.countWork = 0;
				unit.aiContTime = 0.0f;
				unit.aiState = 0;
			}
			else {
				exit_bossskillmode( unit );
			}
		}
	}
	
	//------------------------------------------------------------------------------------------------------
	// 独眼竜君光弾
	bool gamemain_bossskill_lightarrow_isuse( GameSession gs, GameUnit unit ) {
		// This skill has no usage condition.
		return true;
	}
	void gamemain_bossskill_lightarrow_initialize( GameSession gs, GameUnit unit ) {
		unit.boss.countWork = 0;
		// 以下が２回
		unit.boss.countWorkTgt = 2;
		// aiState == 0 はこの場合アニメ再生待ち
		unit.aiState = 0;
		// The first shot fires right here and is not counted in countWorkTgt. Three shots come in
		// all: here, at the af_attack1 frame, and 0.4 s later.
		gamemain_bossskill_lightarrow_fire( gs, unit );
	}
	// 発射処理
	void gamemain_bossskill_lightarrow_fire( GameSession gs, GameUnit unit ) {
		gamemain_arrow_enemy_newpop( gs, unit, -1, WeaponType.LIGHTARROW );
		playSE( GameSE.HIKARI_YA );
	}
	void gamemain_bossskill_lightarrow( GameSession gs, GameUnit unit ) {
		if( unit.aiState == 0 ) {
			// 遅延アニメイベント
			if( unit.masterEnemy.af_attack1 <= unit.ssSprite.AnimFrame || unit.ssSprite.IsAnimationFinished() ) {
				// State 0 fires the second shot, either at the af_attack1 frame or when the
				// animation has already ended.
				gamemain_bossskill_lightarrow_fire( gs, unit );
				unit.aiState = 1;
				unit.boss.countWorkTgt--;
				unit.aiContTime = 0.0f;
			}
		}
		else if( unit.aiState == 1 ) {
			// ２発目
			if( unit.aiContTime >= 0.4f ) {
				// countWorkTgt goes 2 → 1 in state 0 and 1 → 0 here, which moves to state 2.
				gamemain_bossskill_lightarrow_fire( gs, unit );
				unit.boss.countWorkTgt--;
				unit.aiContTime = 0.0f;
				
				if( unit.boss.countWorkTgt <= 0 ) {
					unit.boss.countWork = 0;
					unit.aiState = 2;
				}
			}
		}
		else if( unit.aiState == 2 ) {
			// 最後のアニメ終了
			if( !unit.ssSprite.IsAnimationFinished() ) {
				// The skill ends only once the final attack animation has played out.
				return;
			}
			exit_bossskillmode( unit );
		}
	}
	
	//------------------------------------------------------------------------------------------------------
	// 不敗の武士スキル鉄砲隊
	bool gamemain_bossskill_teppouhei_isuse( GameSession gs, GameUnit unit ) {
		// 一定ステージを越えると常時発動
		if( gs.SelectedStage <= App.BOSSSKILL_TEPPOUHEI_SKILLSUPPRESS ) {
			// 一定ステージ以下は鉄砲が１体でも出ていたら発動しない
			for( int i = 0; i < fieldUnitEnemy.Length; i++ ) {
				// Scans every enemy in every lane list; a single BULLET-weapon enemy blocks the
				// skill.
				List<GameUnit> lw = fieldUnitEnemy[i];
				for( int j = 0; j < lw.Count; j++ ) {
					GameUnit unit_e = lw[j];
					if( unit_e.masterEnemy.weaponType == WeaponType.BULLET ) {
						return false;
					}
				}
			}
			
			return true;
		}
		else {
			// Above the suppress stage, the skill is always usable.
			return true;
		}
	}
	// ユニット出現
	void gamemain_bossskill_teppouhei_initialize( GameSession gs, GameUnit unit ) {
		MasterFormation mf;
		int[] formations;
		if( MiscSettings.BossSkillExtFormation.TryGetValue( unit.masterEnemy.skill, out formations ) ) {
			// 配列の何行目を使うかはステージによって変わる
			int islots = Mathf.Min( gs.SelectedStage / App.BOSSSKILL_TEPPOUHEI_COLSSTAGE, 2 );
		
			// ユニット側を生成
			mf = MasterFormation.Get( formations[islots + 1] );
			if( mf != null ) {
				gamemain_enemypop_formation( gs, mf, gamemain_bossskill_teppouhei_exinit_unit );
				playSE( GameSE.SHOUT );
			}

			// おだ側を生成
			mf = MasterFormation.Get( formations[0] );
			// The fence formation is spawned with its own per-unit init, which turns those units
			// into a fixed obstacle.
			gamemain_enemypop_formation( gs, mf, gamemain_bossskill_teppouhei_exinit_saku );
		}
	}
	// ユニットの初期化
	void gamemain_bossskill_teppouhei_exinit_unit( GameUnit unit, MasterFormation mf, int index ) {
		// Units are placed into columns by spawn index. With COLUNITS 4, indices 0–3 get column 1,
		// 4–7 get column 2, and 8 and up get column 3.
		if( index >= App.BOSSSKILL_TEPPOUHEI_COLUNITS * 2 ) {
			unit.formationCol = 3;
		}
		else if( index >= App.BOSSSKILL_TEPPOUHEI_COLUNITS ) {
			unit.formationCol = 2;
		}
		else {
			unit.formationCol = 1;
		}
	}
	// おだサクの初期化
	void gamemain_bossskill_teppouhei_exinit_saku( GameUnit unit, MasterFormation mf, int index ) {
		// THRU collision and the ACCUMULATE pattern set the fence's behaviour apart from the
		// summoned gunners.
		unit.collisionMode = UnitCollisionMode.THRU;
		unit.currentAI = UnitAIPattern.ACCUMULATE;
		
		// 固定場所から出現
		unit.position.x += posOdaSaku.x - posRightAnchor.x;
		unit.UpdateCollisionArea();
	}
	// 処理
	void gamemain_bossskill_teppouhei( GameSession gs, GameUnit unit ) {
		// The skill ends when the boss animation finishes; the summoned units carry on
		// independently.
		if( !unit.ssSprite.IsAnimationFinished() ) {
			return;
		}
		exit_bossskillmode( unit );
	}
	
	//------------------------------------------------------------------------------------------------------
	// 不敗の武士スキル一括雷雨
	bool gamemain_bossskill_thunder_isuse( GameSession gs, GameUnit unit ) {
		return true;
	}
	void gamemain_bossskill_thunder_initialize( GameSession gs, GameUnit unit ) {
		// Only aiState is reset; the effect and the damage wait on the animation frames.
		unit.aiState = 0;
	}
	void gamemain_bossskill_thunder( GameSession gs, GameUnit unit ) {
		if( unit.aiState == 0 ) {
			// 遅延アニメイベント：画面エフェクト
			if( unit.masterEnemy.af_attack2 <= unit.ssSprite.AnimFrame || unit.ssSprite.IsAnimationFinished() ) {
				SSAResource ssa = getSSA( unit.masterEnemy.animationID );
				if( ssa != null ) {
					SsSprite ss = GObject.SsSprite();
					ss.transform.position = GameToWorld( new Vector2( posBossThunder.x, posBossThunder.y ), posBossThunder.z );
					ss.PlayCount = 1;
					ss.Animation = ssa.GetAnimation( unit.masterEnemy.animation[(int)UnitAnimationType.SKILL] );
					ss.Play();
					// The screen effect goes into fieldSSEffect rather than being held by the
					// boss.
					fieldSSEffect.AddLast( ss );					
					playSE( GameSE.THUNDER );
				}
				unit.aiState = 1;
				unit.aiContTime = 0.0f;
			}
			return;
		}
		else if( unit.aiState == 1 ) {
			// Damage waits for the animation to end and then for 0.3 s of aiContTime, which was
			// reset when state 1 began.
			if( !unit.ssSprite.IsAnimationFinished() ) {
				return;
			}
			
			// ダメージタイミング
			if( unit.aiContTime < 0.3f ) {
				return;
			}
			
			// The result is truncated to int and raised to at least 1. For example, attack 40 with
			// scale 0.5 plus stage 3 with scale 2 gives 26.
			int damage = (int)( unit.masterEnemy.abillity.attack * App.BOSSSKILL_THUNDER_DAMAGE_ATTACKSCALE + gs.SelectedStage * App.BOSSSKILL_THUNDER_DAMAGE_STAGESCALE );
			if( damage < 1 ) {
				damage = 1;
			}
			
			// 領地内の味方にダメージを与える
			int iw, il;
			List<GameUnit> lw;
			GameUnit target;
			// Every player unit in every lane with NORMAL collision takes the damage; units with
			// other collision modes are skipped.
			for( iw = fieldUnitPlayer.Length - 1; iw >= 0; iw-- ) {
				lw = fieldUnitPlayer[iw];
				for( il = lw.Count - 1; il >= 0; il-- ) {
					target = lw[il];
					// 壁は除く
					if( target.collisionMode != UnitCollisionMode.NORMAL ) {
						continue;
					}
					target.damage += damage;
					gamemain_skill_ai_damageprocess( gs, target, -1 );
				}
			}
			// The same amount is added once to frameDamage, which gamemain_update subtracts from
			// castle hp at the end of the frame.
			gs.frameDamage += damage;
			playSE( GameSE.HOUHEI_DAMAGE );
				
			// 画面揺れ
			cameraTransition.StartTransition( CameraTransition.TransitionType.SideQuake, App.BOSSSKILL_HUGESHIP_EFX_TIME, App.BOSSSKILL_HUGESHIP_EFX_SPEED, App.BOSSSKILL_HUGESHIP_EFX_SCALE );			
			unit.aiState = 2;
		}
		
		// スキル終了のイベントタイミング
		exit_bossskillmode( unit );
	}
	
	//------------------------------------------------------------------------------------------------------
	// 不敗の武士スキル突進
	bool gamemain_bossskill_tosshin_isuse( GameSession gs, GameUnit unit ) {
		// Counts FIREARROW enemies in every lane and compares them with the YAKIUCHI unit limit.
		int units = 0;
		int iw, il;
		List<GameUnit> lw;
		GameUnit target;
		for( iw = 0; iw < fieldUnitEnemy.Length; iw++ ) {
			lw = fieldUnitEnemy[iw];
			for( il = 0; il < lw.Count; il++ ) {
				target = lw[il];
				if( target.masterEnemy.weaponType == WeaponType.FIREARROW ) {
					units++;
				}
			}
		}
		// 火矢兵が一定数以下の場合のみ使用する
		if( units <= App.BOSSSKILL_YAKIUCHI_USE_LIMITUNITS ) {
			return true;
		}
		return false;
	}
	void gamemain_bossskill_tosshin_initialize( GameSession gs, GameUnit unit ) {
		unit.aiState = 0;
	}
	void gamemain_bossskill_tosshin( GameSession gs, GameUnit unit ) {
		if( unit.aiState == 0 ) {
			// 城門までダッシュ
			unit.position.x -= unit.abillity.speed * App.BOSSSKILL_TOSSHIN_SPEED_SCALE * gs.deltaTime;
			if( unit.position.x < posGateLine[unit.fieldLine].x ) {
				unit.position.x = posGateLine[unit.fieldLine].x;
				playSE( GameSE.BOSS_ATTACK );
				
				// Castle damage is attack × DAMAGE_SCALE plus the stage term, applied once on
				// arrival and cast to int.
				gs.frameDamage += (int)( unit.abillity.attack * App.BOSSSKILL_TOSSHIN_DAMAGE_SCALE + gs.SelectedStage / App.BOSSSKILL_TOSSHIN_DAMAGE_ADJSTAGE );
				
				unit.aiState = 1;
			}

			// 当たり判定座標更新
			unit.collision.center = new Vector3( unit.position.x, unit.position.y + unit.collision.size.y / 2f, unit.position.z );
		}
		else if( unit.aiState == 1 ) {
			if( !unit.ssSprite.IsAnimationFinished() ) {
				return;
			}
			
			unit.aiTargetUnitID = -1;	// ダメージ入ってないので、タゲから外しとく
			// Order matters here: exit_bossskillmode first sets a WALK AI, and the initialize call
			// below then replaces it with ATTACK_SHORT; in the reverse order the boss would be
			// left walking.
			exit_bossskillmode( unit );
			unit.boss.patAttackType = 0;
			unit.boss.countAttack = 0;
			
			// AI戻す
			gamemain_boss_ai_initialize( UnitAIPattern.ATTACK_SHORT, unit, 0.0f, 0.0f );
		}
	}
	
	//------------------------------------------------------------------------------------------------------
	// 不敗の武士スキル籐槍隊
	bool gamemain_bossskill_tougun_isuse( GameSession gs, GameUnit unit ) {
		// This skill has no usage condition.
		return true;
	}
	// ユニット出現
	void gamemain_bossskill_tougun_initialize( GameSession gs, GameUnit unit ) {
		MasterFormation mf;
		int[] formations;
		// Without formation data nothing is summoned, but the skill step still ends when the
		// animation finishes.
		if( !MiscSettings.BossSkillExtFormation.TryGetValue( unit.masterEnemy.skill, out formations ) ) {
			Debug.LogError( "ボス用陣形のデータがMiscSettingに無い:" + unit.masterEnemy.skill );
			return;
		}
		mf = MasterFormation.Get( formations[0] );
		gamemain_enemypop_formation( gs, mf, gamemain_bossskill_tougin_exinit );
		playSE( GameSE.TAIGUN );
	}
	// ユニットの初期化
	void gamemain_bossskill_tougin_exinit( GameUnit unit, MasterFormation mf, int index ) {
		// Each summoned unit gets a short-attack callback that sets damageTougun on the session
		// when its target is the castle; the flag is not cleared here.
		unit.intprocAttackShort = delegate( GameUnit su ) {
			if( su.aiTargetUnitID == GAMEUNIT_ID_CASTLE ) {
				App.gameSession.damageTougun = true;
			}
		};
	}
	// 処理
	void gamemain_bossskill_tougun( GameSession gs, GameUnit unit ) {
		// The skill ends when the boss animation finishes, independent of the summoned units.
		if( !unit.ssSprite.IsAnimationFinished() ) {
			return;
		}
		exit_bossskillmode( unit );
	}
	//------------------------------------------------------------------------------------------------------
	// 不敗の武士スキル火矢一斉射
	bool gamemain_bossskill_yakiuchi_isuse( GameSession gs, GameUnit unit ) {
		// Usable only while the number of FIREARROW enemies across all lanes is at or below the
		// limit, which keeps archer summons from piling up.
		int units = 0;
		int iw, il;
		List<GameUnit> lw;
		GameUnit target;
		for( iw = 0; iw < fieldUnitEnemy.Length; iw++ ) {
			lw = fieldUnitEnemy[iw];
			for( il = 0; il < lw.Count; il++ ) {
				target = lw[il];
				if( target.masterEnemy.weaponType == WeaponType.FIREARROW ) {
					units++;
				}
			}
		}
		// 火矢兵が一定数以下の場合のみ使用する
		if( units <= App.BOSSSKILL_YAKIUCHI_USE_LIMITUNITS ) {
			return true;
		}
		return false;
	}
	
	void gamemain_bossskill_yakiuchi_initialize( GameSession gs, GameUnit unit ) {
		MasterFormation mf;
		int[] formations;
		// A missing formation entry or a null formation simply summons nothing.
		if( MiscSettings.BossSkillExtFormation.TryGetValue( unit.masterEnemy.skill, out formations ) ) {
			// ユニット側を生成
			mf = MasterFormation.Get( formations[0] );
			if( mf != null ) {
				gamemain_enemypop_formation( gs, mf, gamemain_bossskill_yakiuchi_exinit_unit );
				playSE( GameSE.SHOUT );
			}
		}
	}
	// ユニットの初期化
	void gamemain_bossskill_yakiuchi_exinit_unit( GameUnit unit, MasterFormation mf, int index ) {
		// Same column bucketing as the gunner skill, using the YAKIUCHI column size.
		if( index >= App.BOSSSKILL_YAKIUCHI_COLUNITS * 2 ) {
			unit.formationCol = 3;
		}
		else if( index >= App.BOSSSKILL_YAKIUCHI_COLUNITS ) {
			unit.formationCol = 2;
		}
		else {
			unit.formationCol = 1;
		}
	}
	// 処理
	void gamemain_bossskill_yakiuchi( GameSession gs, GameUnit unit ) {
		// The skill ends when the boss animation finishes.
		if( !unit.ssSprite.IsAnimationFinished() ) {
			return;
		}
		exit_bossskillmode( unit );
	}
	//------------------------------------------------------------------------------------------------------
	// ボス共通スキル発動判定
	bool isuse_bossskill( GameSession gs, GameUnit unit ) {
		// A skill type with no case here returns false, so that skill is never started.
		switch( unit.masterEnemy.skill ) {
			case BossSkillType.TEPPOUHEI:
				return gamemain_bossskill_teppouhei_isuse( gs, unit );
			case BossSkillType.TOSSHIN:
				return gamemain_bossskill_tosshin_isuse( gs, unit );
			case BossSkillType.YAKIUCHI:
				return gamemain_bossskill_yakiuchi_isuse( gs, unit );
			case BossSkillType.HUGE_SHIP:
				return gamemain_bossskill_hugeship_isuse( gs, unit );
			case BossSkillType.TOUGUN:
				return gamemain_bossskill_tougun_isuse( gs, unit );
			case BossSkillType.FUKUHEI:
				return gamemain_bossskill_fukuhei_isuse( gs, unit );
			case BossSkillType.KIBAGUN:
				return gamemain_bossskill_kibagun_isuse( gs, unit );
			case BossSkillType.THUNDER:
				return gamemain_bossskill_thunder_isuse( gs, unit );
			case BossSkillType.KILL_KILL:
				return gamemain_bossskill_killkill_isuse( gs, unit );
			case BossSkillType.LIGHT_ARROW:
				return gamemain_bossskill_lightarrow_isuse( gs, unit );
		}
		return false;
	}

	// ボス共通スキル開始処理
	void enter_bossskillmode( GameUnit unit ) {
		// Uses the global session, since callers pass only the unit.
		GameSession gs = App.gameSession;
		
		// skillProcTime is reset before the skill initializer runs, so an initializer that fires
		// at once starts from zero.
		unit.boss.skillProcTime = 0.0f;

		switch( unit.masterEnemy.skill ) {
			case BossSkillType.TEPPOUHEI:
				gamemain_bossskill_teppouhei_initialize( gs, unit );
				break;
			case BossSkillType.TOSSHIN:
				gamemain_bossskill_tosshin_initialize( gs, unit );
				break;
			case BossSkillType.YAKIUCHI:
				gamemain_bossskill_yakiuchi_initialize( gs, unit );
				break;
			case BossSkillType.HUGE_SHIP:
				gamemain_bossskill_hugeship_initialize( gs, unit );
				break;
			case BossSkillType.TOUGUN:
				gamemain_bossskill_tougun_initialize( gs, unit );
				break;
			case BossSkillType.FUKUHEI:
				gamemain_bossskill_fukuhei_initialize( gs, unit );
				break;
			case BossSkillType.KIBAGUN:
				gamemain_bossskill_kibagun_initialize( gs, unit );
				break;
			case BossSkillType.THUNDER:
				gamemain_bossskill_thunder_initialize( gs, unit );
				break;
			case BossSkillType.KILL_KILL:
				gamemain_bossskill_killkill_initialize( gs, unit );
				break;
			case BossSkillType.LIGHT_ARROW:
				gamemain_bossskill_lightarrow_initialize( gs, unit );
				break;
		}
	}

	// ボス共通スキル実行メイン処理
	void gamemain_bossskill_process( GameSession gs, GameUnit unit ) {
		// Time accumulates before the skill step runs, so a step sees the current frame included.
		unit.boss.skillProcTime += gs.deltaTime;

		// 各スキルの処理
		switch( unit.masterEnemy.skill ) {
			case BossSkillType.TEPPOUHEI:
				gamemain_bossskill_teppouhei( gs, unit );
				break;
			case BossSkillType.TOSSHIN:
				gamemain_bossskill_tosshin( gs, unit );
				break;
			case BossSkillType.YAKIUCHI:
				gamemain_bossskill_yakiuchi( gs, unit );
				break;
			case BossSkillType.HUGE_SHIP:
				gamemain_bossskill_hugeship( gs, unit );
				break;
			case BossSkillType.TOUGUN:
				gamemain_bossskill_tougun( gs, unit );
				break;
			case BossSkillType.FUKUHEI:
				gamemain_bossskill_fukuhei( gs, unit );
				break;
			case BossSkillType.KIBAGUN:
				gamemain_bossskill_kibagun( gs, unit );
				break;
			case BossSkillType.THUNDER:
				gamemain_bossskill_thunder( gs, unit );
				break;
			case BossSkillType.KILL_KILL:
				gamemain_bossskill_killkill( gs, unit );
				break;
			case BossSkillType.LIGHT_ARROW:
				gamemain_bossskill_lightarrow( gs, unit );
				break;
		}
	}
	
	// ボス共通スキル終了処理
	void exit_bossskillmode( GameUnit unit ) {
		// Resets the attack pattern and counters and empties the action queue, so no queued boss
		// action runs after the skill.
		unit.boss.patAttackType = 0;
		unit.boss.countAttack = 0;
		unit.boss.contAI = ComplexAIType.NONE;	// AIを止める
		unit.boss.actionQueue.Clear();
		
		// AI戻す
		gamemain_boss_ai_initialize( UnitAIPattern.WALK, unit, App.AI_BOSS_WALK_PERIOD_MIN, App.AI_BOSS_WALK_PERIOD_MAX );
	}
	//------------------------------------------------------------------------------------------------------
	// ゲームの終了 ここは必ず使わないとリソース解放の漏れが出る可能性あり
	void StateClose( string jumpscene, string exinfo ) {
		
		// Statistics are committed and game-time tracking is turned off before the close coroutine
		// starts its frame-spread teardown.
		GameTimeStatisticsManager.CommitTimeStamp();
		GameTimeStatisticsManager.WithGameTime = false;

		StartCoroutine( statement_close( jumpscene, exinfo ) );
	}
	IEnumerator statement_close( string jumpscene, string exinfo ) {

		// 城主討死または豊久敗北であればフェードアウトは開始済みなので省略
		if( exinfo == null || exinfo != "fadeoutskip" ) {
			// フェードアウト開始
			pnBlackout.BringIn();
			
			// フェードアウト終了は0.5秒なので、待機させる０．５秒
			yield return new WaitForSeconds( 0.5f );
		}
		
		// When exinfo is "fadeoutskip" the fade and its 0.5 s wait are skipped; either way one
		// frame passes here.
		yield return null;
		
		// Both cameras get the same fixed mask before teardown begins.
		camera2d.cullingMask = -2146959360;
		cameraGame.cullingMask = -2146959360;
		
		GameSession gs = App.gameSession;
		// Recording stops only when a recorder exists and the session asked for recording; the
		// face cam is stopped first.
		if( videoRecorder != null && gs.isVideoRecord ) {
			if( videoRecorder.IsRecordingFaceCam ) {
				videoRecorder.StopFaceCam();
			}
			videoRecorder.StopRecording();
			yield return null;
		}
		// 途中退出時はここでBGMが止まっているので再生する
		bgm.Load( (int)BGMIndex.BGM_TITLE, true, true );
		// Teardown continues only after the title BGM reports COMPLETE.
		while( bgm.loadState != LoadState.COMPLETE ) {
			yield return null;
		}
		bgm.Play();
		
		yield return null;
		
		// リソース解放
		ResourcesRelease();
		
		yield return null;
		
		// 次のフレーム呼び出しのシーン遷移を無効化するとロードしたシーンが解放されない
		// 次シーンロードの解放シーンを二回明示的に呼び出したり、適時フレームを送らないと同タイミングでリソースが解放されたりする
		System.GC.Collect();
		
		yield return null;	// ここの呼び出しも遅らせてリソース解放の時間を担保
		
		// Loads the scene named by jumpscene after the frames spent on release and collection
		// above.
		Application.LoadLevel( jumpscene );
	}
	
	//------------------------------------------------------------------------------------------------------
	// メインループの途中に入ってしまった場合はisMainLoop = false;にしてから呼び出すように
	void error_forceexit( string msg ) {
		// Setting isMainLoop to false first stops the main loop before the dialog coroutine takes
		// over.
		isMainLoop = false;
		StartCoroutine( error_forceexit_proc( msg ) );
	}
	IEnumerator error_forceexit_proc( string msg ) {
		// Any loading overlay is dismissed and waited on until hidden, then released, so it does
		// not cover the dialog.
		LoadingHelp lh = LoadingHelp.GetObjectInScene();
		if( lh != null ) {
			lh.Dismiss();
			while( lh.IsView ) {
				yield return null;
			}
			lh.Release();
		}
		
		// Restoring the 2D camera mask makes the dialog visible.
		camera2d.cullingMask = camera2d_layer;
		genericDialog.Open( dialog_ok, msg, null, null );
		// Closing the game waits until the player dismisses the dialog.
		while( genericDialog.isOpen ) {
			yield return null;
		}
		StateClose( "Menu", null );		// ここで呼び出すだけ必要
	}
	//------------------------------------------------------------------------------------------------------
	void gamemain_update() {
		GameSession gs = App.gameSession;
		
		// Caching deltaTime in the session gives every step in this frame the same value.
		gs.deltaTime = Time.deltaTime;
		
		// Per-frame totals start at zero; steps below add to them and the damage block consumes
		// frameDamage.
		gs.frameDamage = 0;
		gs.frameSoftCurrency = 0;
		
		update_mprecovery = false;
			
		// ユニットの射線レーン異動
		if( listUnitFieldLineChange.Count > 0 ) {
			// Lane changes and destructions are applied even while paused, before the pause check.
			gamemain_unit_change_fieldline();
		}
		
		// ユニットの破棄処理
		if( listUnitDestoy.Count > 0 ) {
			gamemain_unit_destroy();
		}

		// While paused only procTime advances.
		if( isGamePause ) {
			gs.procTime += gs.deltaTime;
			return;
		}
		
		// isGamePauseUnit skips cooldowns, mp regeneration, skill triggering, spawning, the
		// stage-end check and input, but the skill, AI, arrow and effect steps below still run.
		if( !isGamePauseUnit ) {
			// スキルのクールタイム消化
			for( int i = 0; i < gs.skillDeck.Length; i++ ) {
				if( gs.skillDeck[i] == null ) {
					continue;
				}
				
				gs.skillDeck[i].RecoveryProcess( gs.deltaTime );
				// The gauge is refreshed once, on the frame the skill becomes usable while its
				// gauge is not yet active.
				if( gs.skillDeck[i].IsUse() && !skillGauge[i].IsActive ) {
					playSE( GameSE.GAUGE );
					skillGauge[i].IconRefresh();
					skillGauge[i].EnableDrag();
				}
			}
			
			// mpの回復処理
			if( gs.mp < gs.mpMax ) {
				// Regeneration is mpMax × scale × archer modifier × deltaTime, capped at mpMax.
				// For example, 100 × 0.05 × 1 × 0.02 restores 0.1 per frame.
				gs.mp += gs.mpMax * App.PLAYER_MP_RECOVERY_SCALE * gs.archerModMPRecovery * gs.deltaTime;
				if( gs.mp > gs.mpMax ) {
					gs.mp = gs.mpMax;
				}
				update_mprecovery = true;
			}
			
			// スキルの発動チェックは毎フレーム更新
			if( gs.frameSkillBegin >= 0 ) {
				// frameSkillBegin holds the requested deck slot, or −1; too little mp cancels the
				// request.
				if( gs.mp < gs.skillDeck[gs.frameSkillBegin].mpRequire ) {
					gs.frameSkillBegin = -1;
				}
				else {
					// 発動
					bool canActivate = true;
					for( int i = 0; i < gs.skillDeck.Length; i++ ) {
						if( i == gs.frameSkillBegin ) {
							continue;
						}
						if( gs.skillDeck[i] == null || gs.skillDeck[i].skill_id == null ) {
							continue;
						}

						// A request is refused if another slot holding the same skill_id is
						// already active, so duplicate skills cannot stack.
						if( gs.skillDeck[i].skill_id == gs.skillDeck[ gs.frameSkillBegin ].skill_id && gs.skillDeck[i].isActive ) {
							canActivate = false;
							gs.frameSkillBegin = -1;
							break;
						}
					}
					
					if( canActivate ) {
						// Mp is spent before the gauge is updated and the skill is entered.
						gs.mp -= gs.skillDeck[ gs.frameSkillBegin ].mpRequire;
						update_mprecovery = true;
						gamemain_skill_update_skillgauge( gs, gs.frameSkillBegin );
						enter_skillmode( gs, gs.skillDeck[ gs.frameSkillBegin ] );
					}
				}
			}
			
			// 新規敵出現
			gamemain_newpop( gs );
			
			// ステージ終了チェック
			if( gamemain_check_stageend( gs ) ) {
				// Ending the stage freezes units and arrows and stops input and the main loop; the
				// return skips this frame's damage step.
				gamemain_disable_gameunit( true );
				gamemain_arrow_disable();
				
				isGamePause = true;
				isGameInput = false;
				isMainLoop = false;
				return;
			}
			
			// 入力受付処理
			if( isGameInput ) {
				gamemain_input_normalattack( gs );
			}
			
			// 新規出現してあれば飛ばす
			gamemain_arrow_newpop( gs );
		}

		// スキル処理
		gamemain_skill_process( gs );
		
		// アイテム移動
		gamemain_arrowmove_player( gs );
		
		// 味方SKILLのAI
		gamemain_skill_ai( gs );
		// 敵AI
		gamemain_enemy_ai( gs );
		// 敵アイテム移動
		gamemain_arrow_enemy( gs );
		
		// 城の炎処理
		gamemain_castleflame_proceed( gs );

		// エフェクト類
		gamemain_efxsprite_process( gs );
				
		/////////////////////////////
		// ダメージ判定
		if( gs.frameDamage != 0 ) {
			// ダメージを与え、上限下限企画内に収める
			gs.hp -= gs.frameDamage;
			// Hp is clamped to 0..hpMax, so a negative frameDamage heals but never above the
			// maximum.
			if( gs.hp < 0.0f ) {
				gs.hp = 0.0f;
			}
			else if( gs.hp >= gs.hpMax ) {
				gs.hp = gs.hpMax;
			}
			
			// The gate level moves in 20% bands; for example, 350 / 1000 = 0.35 gives level 3.
			float hprate = gs.hp / gs.hpMax;
			int newGateLevel;
			if( hprate >= 0.8f ) {
				newGateLevel = 0;
			}
			else if( hprate >= 0.6f ) {
				newGateLevel = 1;
			}
			else if( hprate >= 0.4f ) {
				newGateLevel = 2;
			}
			else if( hprate >= 0.2f ) {
				newGateLevel = 3;
			}
			else {
				newGateLevel = 4;
			}
			
			// A rising level shakes the camera, redraws the gate and plays a sound; a falling
			// level only redraws.
			if( gs.gateLevel < newGateLevel ) {
				// ダメージ大
				cameraTransition.StartTransition( CameraTransition.TransitionType.SideQuake, App.UI_CASTLEDAMAGE_EFX_TIME, App.UI_CASTLEDAMAGE_EFX_SPEED, App.UI_CASTLEDAMAGE_EFX_SCALE );
				gs.gateLevel = newGateLevel;
				sprFieldGate.Refresh();
				playSE( GameSE.HOUHEI_DAMAGE );
			}
			else if( gs.gateLevel > newGateLevel ) {
				// 回復
				gs.gateLevel = newGateLevel;
				sprFieldGate.Refresh();
			}
		}
		
		// procTime advances on running frames here, and on paused frames in the early return
		// above.
		gs.procTime += gs.deltaTime;
	}
}
