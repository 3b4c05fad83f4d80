/*
 * Runs, once per frame, the skill deck and the player field units for GameCtrl.
 * gamemain_skill_process sends each active deck slot, by its skill type, to a state machine that
 * keeps its step in sds.status and its time in sds.procTime. gamemain_skill_ai steps each unit in
 * fieldUnitPlayer through its UnitAIPattern. Attackers add to the target's damage field, and the
 * target's own AI step applies it through gamemain_skill_ai_damageprocess. Units that are done go
 * on listUnitDestoy instead of being removed at once. A finished skill calls exit_skillmode and
 * then close_skillmode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class GameCtrl : MonoBehaviour
{
	//-----------------------------------------------------------------------------
	// スキル処理終了
	//-----------------------------------------------------------------------------
	private void exit_skillmode(SkillDeckStatus sds)
	{
		GameSession gs = App.gameSession;

		// A negative index means the status has no deck slot, so the method returns before
		// skillDeck and skillGauge could be indexed with it.
		if(sds.index < 0) return;

		// ポーズ解除
		this.isGamePauseUnit = false;
		// Clearing isGamePauseUnit lets gamemain_skill_ai step every player unit again, not only
		// the ones with pauseIgnore set.
		gamemain_enable_gameunit();

		// 矢印表示
		gamemain_arrow_enable();

		// スキルゲージをリセット
		gs.skillDeck[sds.index].ResetPower();

		// スキルゲージ更新
		this.skillGauge[sds.index].DisableDrag();
		this.skillGauge[sds.index].IconRefresh();

		// スキル発動抑止Frame数(リセット)
		gs.frameSkillBegin = -1;

		// スキル能力更新
		gs.UpdateSkillAbillity();

		// 同タイプにセットされているスキルを終了
		for(int i=0; i<gs.skillDeck.Length; ++i){
			// Only other slots that hold a skill are checked. Null slots and slots without a
			// skill_id are skipped before skillType is read, and each slot of the same type has
			// isOverlapActive cleared.
			if(i==sds.index) continue;
			if(gs.skillDeck[i]==null) continue;
			if(gs.skillDeck[i].skill_id==null) continue;
			if(gs.skillDeck[i].skillType == sds.skillType){
				gs.skillDeck[i].isOverlapActive = false;
			}
		}
	}

	//-----------------------------------------------------------------------------
	// スキルエンデイング
	//-----------------------------------------------------------------------------
	private void close_skillmode(SkillDeckStatus sds)
	{
		// The skill's units are queued on listUnitDestoy rather than destroyed here. Clearing the
		// list and setting status to -1 marks the slot idle, so gamemain_skill_process skips it
		// from then on.
		for(int i=0; i<sds.units.Count; ++i){
			this.listUnitDestoy.Add(sds.units[i]);
		}
		sds.units.Clear();
		sds.status = -1;
	}

	//-----------------------------------------------------------------------------
	// スキル発動の制御
	//-----------------------------------------------------------------------------
	private void gamemain_skill_process(GameSession gs)
	{
		SkillDeckStatus skillDS;
		// A slot is stepped only when it exists, has a skill_id and has a status of 0 or more.
		// Each handler advances its own state machine by one frame, and a skill type not named in
		// the switch does nothing.
		for(int i=0; i<gs.skillDeck.Length; ++i){
			skillDS = gs.skillDeck[i];
			if(skillDS == null) continue;
			if(skillDS.skill_id == null) continue;
			if(skillDS.status < 0) continue;
			switch(skillDS.skillType){
			case SkillType.REFINFORCE:		// 援軍
				gamemain_skill_reinforce(gs, skillDS);
				break;
			case SkillType.GENERAL:			// 武将
				gamemain_skill_general(gs, skillDS);
				break;
			case SkillType.ENGINEER:		// 普請
				gamemain_skill_engineer(gs, skillDS);
				break;
			case SkillType.CARPENTER:		// 大工
				gamemain_skill_carpenter(gs, skillDS);
				break;
			case SkillType.KUNOICHI:		// 女忍者
				gamemain_skill_kunoichi(gs, skillDS);
				break;
			case SkillType.ARTILLERYMAN:	// 砲兵団
				gamemain_skill_artilleryman(gs, skillDS);
				break;
			case SkillType.TEPPOUHEI:		// 鉄砲隊
				gamemain_skill_teppouhei(gs, skillDS);
				break;
			}
		}
	}

	//-----------------------------------------------------------------------------
	// スキルゲージ更新
	//-----------------------------------------------------------------------------
	private void gamemain_skill_update_skillgauge(GameSession gs, int skipindex)
	{
		// Refreshes the icon of each filled slot except skipindex, and blocks its drag, when the
		// skill is in use or its gauge is active.
		for(int i=0; i<gs.skillDeck.Length; ++i){
			if(i==skipindex) continue;
			if(gs.skillDeck[i] == null) continue;
			if(gs.skillDeck[i].skill_id == null) continue;
			if(gs.skillDeck[i].IsUse() || this.skillGauge[i].IsActive){
				this.skillGauge[i].IconRefresh();
				this.skillGauge[i].DisableDrag();
				// If the user is dragging this slot's icon at that moment, the drag is cancelled:
				// every field region and guide line object is hidden and the drag index goes back
				// to -1.
				if(this.isSkillDragging && this.idxSkillDragging==i){
					for(int j=0; j<this.skillFieldRegion.Length; ++j){
						this.skillFieldRegion[j].SetActive(false);
					}
					for(int j=0; j<this.sprSkillGuideLine.Length; ++j){
						if(sprSkillGuideLine[j]!=null) sprSkillGuideLine[j].SetActive(false);
					}
					this.isSkillDragging = false;
					this.idxSkillDragging = -1;
				}
			}
		}
	}

	//-----------------------------------------------------------------------------
	// ユニットAI制御
	//-----------------------------------------------------------------------------
	private void gamemain_skill_ai(GameSession gs)
	{
		GameUnit unit;
		int unitsize,i,k;
		List<GameUnit> row;

		// The pause flag is read once, so every unit in this frame sees the same value.
		bool pause = this.isGamePauseUnit;

		// プレイヤーユニット
		for(k=0; k<fieldUnitPlayer.Length; ++k){
			row = fieldUnitPlayer[k];
			unitsize = row.Count;
			if(unitsize<=0) continue;
			for(i=0; i<unitsize; ++i){
				unit = row[i];

				// While units are paused, only units with pauseIgnore set run their AI and flame
				// logic. The HP bar timer below runs in both cases.
				if(pause==false || (pause==true && unit.pauseIgnore==true)){

					// AI経過時間加算
					unit.aiContTime += gs.deltaTime;
					this.work_enemy_ai_nearplayer_check_done = false;

					// ワーク：ユニットAIごとの分岐処理
					switch(unit.currentAI){
					case UnitAIPattern.WALK:			// 移動
						gamemain_skill_ai_walk(gs, unit);
						break;
					case UnitAIPattern.ATTACK_SHORT:	// 攻撃（白兵）
						gamemain_skill_ai_attack_short(gs, unit);
						break;
					case UnitAIPattern.ATTACK_LONG:		// 攻撃（射角）
						gamemain_skill_ai_attack_long(gs, unit);
						break;
					case UnitAIPattern.ATTACK_FREQUENCYWAIT:// 攻撃頻度待機
						gamemain_skill_ai_frequencywait(gs, unit);
						break;
					case UnitAIPattern.DAMAGE:			// 攻撃喰らう
						gamemain_skill_ai_damage(gs, unit);
						break;
					case UnitAIPattern.DEATH:			// 死亡
						gamemain_skill_ai_death(gs, unit);
						break;
					case UnitAIPattern.PANIC:			// 混乱
						break;
					}

					// オマケ：ファイアフィールド
					if(unit.condFlame.enabled){
						// Flame deals damage once per accumulated second, and the remainder is
						// kept. With deltaTime 0.4 the timer goes 0.4, 0.8, then 1.2, which deals
						// damage and leaves 0.2. At most one tick happens per frame.
						unit.condFlame.contTime += gs.deltaTime;
						if(unit.condFlame.contTime >= 1.0f){
							unit.condFlame.contTime--;
							// ダメージ処理
							gamemain_skill_ai_damageprocess(gs, unit, unit.condFlame.damage);
						}
						// When the flame's effect time runs out, the condition is reset and its
						// effect sprite is released back through GObject.
						unit.condFlame.effectTime -= gs.deltaTime;
						if(unit.condFlame.effectTime <= 0){
							unit.ResetFlameCondition();
							if(unit.smEffect!=null){
								GObject.ReleaseEffect(unit.smEffect.GetComponent<PackedSprite>());
								unit.smEffect = null;
							}
						}
					}
				}

				// HP進捗バーの制御
				if(unit.smProgressHP != null){
					// gamemain_skill_ai_damageprocess restarts this timer on every hit, so the bar
					// stays visible for App.UI_PROGRESSVIEW_HP_TIME after the last hit and is then
					// released.
					unit.smProgressHPTime -= gs.deltaTime;
					if(unit.smProgressHPTime <= 0){
						var revSM = unit.smProgressHP.GetComponent<GameStatusProgress>();
						GObject.Release(revSM);
						unit.smProgressHP = null;
					}
				}
			}
		}
	}

	//-----------------------------------------------------------------------------
	// プレイヤーユニットのファイアを無効化する
	//-----------------------------------------------------------------------------
	private void gamemain_ai_unitflame_disable()
	{
		// Clears the flame condition and releases its effect on every unit in the fieldUnitPlayer
		// rows. The carpenter skill calls it when its heal lands, and units held only in a skill's
		// own list are not touched.
		GameUnit unit;
		int unitsize,i,k;
		List<GameUnit> row;
		// プレイヤーユニット
		for(k=0; k<fieldUnitPlayer.Length; ++k){
			row = fieldUnitPlayer[k];
			unitsize = row.Count;
			if(unitsize<=0) continue;
			for(i=0; i<unitsize; ++i){
				unit = row[i];
				if(unit.condFlame.enabled){
					unit.ResetFlameCondition();
					if(unit.smEffect!=null){
						GObject.ReleaseEffect(unit.smEffect.GetComponent<PackedSprite>());
						unit.smEffect = null;
					}
				}
			}
		}
	}

	//-----------------------------------------------------------------------------
	// AIの処理
	//-----------------------------------------------------------------------------
	// ●AI初期化
	private void gamemain_skill_ai_initialize(UnitAIPattern aipt, GameUnit unit)
	{
		// Switches a unit to a new AI pattern. The previous pattern goes into beforeAI, which
		// gamemain_skill_ai_damage reads later. The timers, aiWork and aiState are reset, and the
		// animation for the pattern is chosen.
		MasterSoldier ms = unit.masterSoldier;
		String aname = null;
		// WALK and ATTACK_FREQUENCYWAIT pass 0 as the second ChangeAnimation argument, and the
		// other patterns pass 1.
		int anim_cont = 1;

		unit.aiTargetUnitID = -1;	// AI攻撃対象をリセット

		// プロパティ更新
		unit.beforeAI = unit.currentAI;
		unit.currentAI = aipt;
		unit.aiContTime = 0.0f;
		unit.aiWork = 0.0f;
		unit.aiState = 0;

		switch(aipt){
		case UnitAIPattern.WALK:	// 歩行
			aname = ms.animation[(int)UnitAnimationType.WALK1];
			anim_cont = 0;
			break;
		case UnitAIPattern.ATTACK_SHORT:	// 白兵攻撃
			aname = ms.animation[(int)UnitAnimationType.ATTACK_SHORT];
			// The melee target is fixed when the attack starts and is later looked up by its id.
			// If no enemy is nearby, aiTargetUnitID stays -1.
			GameUnit attacked = gamemain_unit_ai_check_aroundenemy(unit);
			if(attacked!=null){
				unit.aiTargetUnitID = attacked.id;
			}
			break;
		case UnitAIPattern.ATTACK_LONG:	// 射撃攻撃
			aname = ms.animation[(int)UnitAnimationType.ATTACK_LONG];
			break;
		case UnitAIPattern.ACCUMULATE:	// 溜め操作
			aname = ms.animation[(int)UnitAnimationType.READY];
			break;
		case UnitAIPattern.BACK:	// バック
			aname = ms.animation[(int)UnitAnimationType.WALK2];
			break;
		case UnitAIPattern.DAMAGE:	// ダメージ
			aname = ms.animation[(int)UnitAnimationType.DAMAGE];
			break;
		case UnitAIPattern.DEATH:	// 死亡
			// THRU makes gamemain_skill_ai_damageprocess throw away accumulated damage instead of
			// taking it from hp.
			unit.collisionMode = UnitCollisionMode.THRU;
			aname = ms.animation[(int)UnitAnimationType.DEATH];
			break;
		case UnitAIPattern.ATTACK_FREQUENCYWAIT:	// 攻撃頻度待機
			anim_cont = 0;
			// アニメーション名
			aname = ms.animation[(int)UnitAnimationType.READY];
			if(aname==null){
				aname = ms.animation[(int)UnitAnimationType.WALK1];
			}
			// gamemain_skill_ai_frequencywait compares the unit's wait against aiContTgtTime.
			// Callers set aiReattackTime before entering this state, but the return from DAMAGE
			// does not, so a wait that was cut short carries on.
			unit.aiContTgtTime = unit.abillity.frequency;
			break;
		default:
			// An unlisted pattern still gets currentAI and its timers updated above, but no
			// animation change.
			return;
		}
		// A pattern with no animation name keeps the current animation.
		if(aname!=null) unit.ChangeAnimation(aname, anim_cont);
	}
	// ●アクション変更可否調査
	private bool gamemain_skill_ai_is_actionchange(UnitAIPattern aipt, GameUnit unit)
	{
		// Says whether a unit may enter a pattern. WALK needs the unit to be left of
		// posRightAnchor. ATTACK_SHORT needs a sword or spear and an enemy nearby. ATTACK_LONG
		// needs any other valid weapon and does no range check. Any other pattern returns false.
		switch(aipt){
		case UnitAIPattern.WALK:	// 移動は防衛線ゲートに滲みださないかチェック
			if(unit.position.x >= this.posRightAnchor.x) return false;
			break;
		case UnitAIPattern.ATTACK_SHORT:	// 白兵攻撃が可能かどうかチェック
			MasterSoldier ms = unit.masterSoldier;	// -- 抜刀 槍 --
			if(ms.weaponType==WeaponType.INVALID) return false;
			if(ms.weaponType!=WeaponType.KEN && ms.weaponType!=WeaponType.YARI) return false;
			if(gamemain_unit_ai_check_aroundenemy(unit)!=null) return true;
			break;
		case UnitAIPattern.ATTACK_LONG:	// 射撃攻撃が可能かどうかチェック
			ms = unit.masterSoldier;
			if(ms.weaponType==WeaponType.INVALID) return false;
			if(ms.weaponType==WeaponType.KEN || ms.weaponType==WeaponType.YARI) return false;
			return true;
		default:
			break;
		}
		return false;
	}

	//-----------------------------------------------------------------------------
	// ダメージ処理
	//-----------------------------------------------------------------------------
	private void gamemain_skill_ai_damageprocess(GameSession gs, GameUnit unit, int directdamage)
	{
		// A unit already at 0 hp is left alone, and any damage still stored on it stays there.
		if(unit.hp <= 0) return;	// 瀕死時点で戦闘不可なユニット

		float hpbefore = unit.hp;
		// Walking passes 0 and the other AI states pass -1, so both take the accumulated path. For
		// example, hp 50 with 20 damage stored in NORMAL mode leaves hp 30 and moves the unit to
		// DAMAGE.
		if(directdamage <= 0){
			if(unit.collisionMode==UnitCollisionMode.NORMAL){
				// 通常状態の場合は蓄積ダメージをHPに反映する
				unit.hp -= unit.damage;
				unit.damage = 0;
			}else{
				// 攻撃を受け付けない状態の場合はHPを減らさない
				unit.damage = 0;
				return;
			}
		}else{
			// Flame ticks pass a positive value, which is taken from hp whatever the collision
			// mode is.
			unit.hp -= directdamage;
		}

		// On the direct-damage path the accumulated damage is applied here as well and cleared; on
		// the normal path it was already moved into hp and zeroed, so this line has no effect there.
		unit.hp -= unit.damage;
		unit.damage = 0;
		// 被ダメージに対して進捗バーを表示する
		if(unit.hp <= 0){
			// On death, hp is clamped to 0 and the optional death callback runs before the unit
			// switches to DEATH, which sets THRU collision. Poison and flame are then cleared.
			unit.hp = 0;
			if(unit.intprocDeath!=null) unit.intprocDeath(unit);
			gamemain_skill_ai_initialize(UnitAIPattern.DEATH, unit);
			unit.ResetPoisonCondition();
			unit.ResetFlameCondition();
			// Death is counted here, once; gamemain_skill_ai_death only removes the unit.
			gs.statistics.lostReinforceUnit++;
		}else{
			// A hit while the unit is already in DAMAGE starts that state again and records DAMAGE
			// as beforeAI.
			gamemain_skill_ai_initialize(UnitAIPattern.DAMAGE, unit);
		}

		// Ratios are taken against the maximum hp. With a maximum of 100, hp 60 before and 40
		// after, a new bar is created at 0.6 to 0.6 and then refreshed to 0.4. An existing bar is
		// reused as it is.
		float hpratio = (float)unit.hp / (float)unit.abillity.hp;
		if(unit.smProgressHP == null){
			var smStatus = GObject.GameStatusProgress();
			unit.smProgressHP = smStatus.transform;
			float bfHpRatio = hpbefore / (float)unit.abillity.hp;
			smStatus.SetProgressFromTo(bfHpRatio, bfHpRatio);
		}
		unit.smProgressHPTime = App.UI_PROGRESSVIEW_HP_TIME;
		GameStatusProgress sm = unit.smProgressHP.GetComponent<GameStatusProgress>();
		sm.RefreshDirect(hpratio);
	}

	//-----------------------------------------------------------------------------
	// AI：歩行
	//-----------------------------------------------------------------------------
	private void gamemain_skill_ai_walk(GameSession gs, GameUnit unit)
	{
		// 被ダメ処理
		if(unit.damage>0){
			// Stored damage is handled first and ends the unit's step for this frame.
			gamemain_skill_ai_damageprocess(gs, unit, 0);
			return;
		}

		// アクション変更可能かをチェック
		if(gamemain_skill_ai_is_actionchange(UnitAIPattern.ATTACK_SHORT, unit)){
			gamemain_skill_ai_initialize(UnitAIPattern.ATTACK_SHORT, unit);
		}else if(gamemain_skill_ai_is_actionchange(UnitAIPattern.ATTACK_LONG, unit)){
			gamemain_skill_ai_initialize(UnitAIPattern.ATTACK_LONG, unit);
		}

		// 移動処理
		unit.position.x += (unit.abillity.speed + unit.formationSpeed) * gs.deltaTime;
		// 設置区間到達(フィールドから消去する)
		if(unit.position.x >= this.posRightAnchor.x){
			// A unit that reaches the right anchor is queued for removal, and its collision box is
			// not updated.
			this.listUnitDestoy.Add(unit);
			return;
		}
		// The collision box is centred half its height above the unit's foot position.
		unit.collision.center = new Vector3(
			unit.position.x,
			unit.position.y+unit.collision.size.y/2.0f,
			unit.position.z);
	}

	//-----------------------------------------------------------------------------
	// AI：攻撃（白兵）
	//-----------------------------------------------------------------------------
	private void
	gamemain_skill_ai_attack_short(GameSession gs, GameUnit unit)
	{
		// 被ダメ処理
		if(unit.damage>0){
			gamemain_skill_ai_damageprocess(gs, unit, -1);
			return;
		}

		// ズレは補正せず、アニメーション終了、ヒット判定処理後に待機に遷移させる
		if(unit.aiState==0){
			// The damage is worked out in integers, multiplying before dividing. Attack 30,
			// formation 10, POWER_UP 20 and defence 5 give 40*120/100-5 = 43, and the result is
			// never less than 1. It is added to the target's stored damage, which the target
			// applies on its own AI step.
			if(unit.masterSoldier.af_attack1 <= unit.ssSprite.AnimFrame
				|| unit.ssSprite.IsAnimationFinished()){
				// 攻撃対象取得
				var attacked = GObject.ReferenceGameUnit(unit.aiTargetUnitID);
				// 与ダメージ（武将スキルの効果分を反映）
				int damage = (unit.abillity.attack+unit.formationAttack) * (100+gs.skillAbillity[(int)SkillAbillityType.POWER_UP]) / 100 - attacked.formationDefense;
				if(damage<1) damage = 1;
				attacked.damage += damage;
				unit.aiTargetUnitID = -1;
				// SE修正
				if(unit.masterSoldier.weaponType==WeaponType.KEN){
					playSE(GameSE.KEN_ATTACK);
				}else{
					playSE(GameSE.YARI_ATTACK);
				}
				unit.aiState = 1;
			}
			return;
		}
		// 状態０以外の時、アニメーション終了前は何もしない
		if(unit.aiState==1){
			// State 1 waits for the swing animation to finish before choosing what to do next.
			if(unit.ssSprite.IsAnimationFinished()==false)return;
		}

		//-----------------------------------
		// 待機および目標への歩行行動

		// アクション変更可能かチェック
		if(gamemain_skill_ai_is_actionchange(UnitAIPattern.ATTACK_SHORT, unit)){
			// 斬撃を続けて行う
			unit.aiReattackTime = 0.0f;
			gamemain_skill_ai_initialize(UnitAIPattern.ATTACK_FREQUENCYWAIT, unit);
		}else{
			// 目標となる攻撃対象が見つからなかった場合は移動次の敵を探す
			gamemain_skill_ai_initialize(UnitAIPattern.WALK, unit);
		}
	}

	//-----------------------------------------------------------------------------
	// AI：攻撃（射角）
	//-----------------------------------------------------------------------------
	private void
	gamemain_skill_ai_attack_long(GameSession gs, GameUnit unit)
	{
		// 被ダメ処理
		if(unit.damage>0){
			gamemain_skill_ai_damageprocess(gs, unit, -1);
			return;
		}

		// The projectile is launched at hit frame af_attack2, or when the animation ends, and the
		// weapon type is passed on. This happens once, because aiState then becomes 1.
		if(unit.aiState==0){
			if(unit.masterSoldier.af_attack2 <= unit.ssSprite.AnimFrame
				|| unit.ssSprite.IsAnimationFinished()){
				// 矢を生成
				gamemain_arrow_skill_newpop(gs, unit, null, unit.masterSoldier.weaponType);
				// SE修正
				if(unit.masterSoldier.weaponType==WeaponType.BULLET){
					playSE(GameSE.TEPPOU_START);
				}else{
					playSE(GameSE.YA_START);
				}
				unit.aiState = 1;
			}
			return;
		}
		// 状態０以外の時、アニメーション終了前は何もしない
		if(unit.aiState==1){
			if(unit.ssSprite.IsAnimationFinished()==false)return;
		}

		// A ranged unit always goes to the frequency wait after a shot, since the ATTACK_LONG
		// check has no range test.
		unit.aiReattackTime = 0.0f;
		gamemain_skill_ai_initialize(UnitAIPattern.ATTACK_FREQUENCYWAIT, unit);
	}

	//-----------------------------------------------------------------------------
	// AI：攻撃頻度待機
	//-----------------------------------------------------------------------------
	private void gamemain_skill_ai_frequencywait(GameSession gs, GameUnit unit)
	{
		// 被ダメ処理
		if(unit.damage>0){
			gamemain_skill_ai_damageprocess(gs, unit, -1);
			return;
		}

		// With frequency 1.5 and deltaTime 0.5, the unit goes back to WALK on the third frame,
		// when the wait reaches 1.5. WALK then decides whether to attack again.
		unit.aiReattackTime += gs.deltaTime;
		if(unit.aiReattackTime < unit.aiContTgtTime){
			// 待機時間が未経過
			return;
		}

		gamemain_skill_ai_initialize(UnitAIPattern.WALK, unit);
	}

	//-----------------------------------------------------------------------------
	// AI：ダメージ
	//-----------------------------------------------------------------------------
	private void gamemain_skill_ai_damage(GameSession gs, GameUnit unit)
	{
		// 被ダメ処理
		if(unit.damage>0){
			gamemain_skill_ai_damageprocess(gs, unit, -1);
			return;
		}

		// aiContTime was reset when DAMAGE was entered, so the unit stays stunned for
		// App.AI_DAMAGE_PERIOD_TIME after its last hit.
		if(unit.aiContTime < App.AI_DAMAGE_PERIOD_TIME){
			// ダメージ継続時間が未経過
			return;
		}

		// ダメージ状態に遷移する前が攻撃頻度待機であれば、攻撃待機状態に戻る
		if(unit.beforeAI == UnitAIPattern.ATTACK_FREQUENCYWAIT){
			gamemain_skill_ai_initialize(UnitAIPattern.ATTACK_FREQUENCYWAIT, unit);
			return;
		}

		// アクションチェンジが可能かを調査
		if(gamemain_skill_ai_is_actionchange(UnitAIPattern.ATTACK_SHORT, unit)){
			gamemain_skill_ai_initialize(UnitAIPattern.ATTACK_SHORT, unit);
		}else if(gamemain_skill_ai_is_actionchange(UnitAIPattern.ATTACK_LONG, unit)){
			gamemain_skill_ai_initialize(UnitAIPattern.ATTACK_LONG, unit);
		}else{
			gamemain_skill_ai_initialize(UnitAIPattern.WALK, unit);
		}
	}
	
	//-----------------------------------------------------------------------------
	// AI：死亡
	//-----------------------------------------------------------------------------
	private void gamemain_skill_ai_death(GameSession gs, GameUnit unit)
	{
		// アニメーション終了後にフィールドから消去して破棄
		if(unit.ssSprite.IsAnimationFinished()==false){
			return;
		}
		if(unit.aiContTime < App.AI_DEATH_PERIOD_TIME){
			// フィールドから消すのは死亡アニメーションが終了してから
			return;
		}
		listUnitDestoy.Add(unit);
	}

	//-----------------------------------------------------------------------------
	// スキル(砲兵団)
	//-----------------------------------------------------------------------------
	private void gamemain_skill_artilleryman_initialize(GameSession gs, SkillDeckStatus sds)
	{
		// Creates the single cannon unit for this slot. It is kept only in sds.units, so
		// gamemain_skill_ai never steps it, and pauseIgnore is set on it.
		GameUnit unit;

		MasterSkill skill = MasterSkill.Get(sds.skill_id);
		SSAResource ssa = getSSA(sds.skill_id);
		unit = GObject.GameUnit(ssa);
		unit.Setup(UnitType.PLAYER_UNIT, sds.skill_id);
		unit.pauseIgnore = true;

		// The tapped point is turned into a field line, and the depth comes from that line's gate
		// z minus fline times SSAResource.AnimationDataCount.
		int fline = gamemain_skill_calcfieldline(gs.posSkillTargetPoint.y);
		this.posSkillArtilleryman_targetpos = new Vector3(gs.posSkillTargetPoint.x, gs.posSkillTargetPoint.y, this.posGateLine[fline].z-fline*SSAResource.AnimationDataCount);

		unit.position = new Vector3(
			this.posUnitArtillerymanStart.x, this.posUnitArtillerymanStart.y, posSkillArtilleryman_targetpos.z);
		if(skill.animation[(int)UnitAnimationType.POP]!=null){
			unit.ChangeAnimation(skill.animation[(int)UnitAnimationType.POP], 0);
		}else{
			unit.ChangeAnimation(skill.animation[(int)UnitAnimationType.READY], 0);
		}
		// workCount starts at 0 and counts landed volleys against the NUMBER ability.
		sds.status = (int)SkillStatusArtilleryman.ENTER;
		sds.procTime = 0;
		sds.workCount = 0;
		sds.units.Add(unit);
		playSE(GameSE.HOUHEI_START);
	}
	private void gamemain_skill_artilleryman(GameSession gs, SkillDeckStatus sds)
	{
		// Runs the cycle ENTER (flight), PERFORMANCE (explosion), then back to ENTER or on to
		// EXIT.
		sds.procTime += gs.deltaTime;
		switch((SkillStatusArtilleryman)sds.status){
		case SkillStatusArtilleryman.ENTER:
			// x moves in a straight line over App.SKILL_ARTILLERYMAN_ENTER_TIME. y follows a
			// Bezier built from the start, the target and two control points placed at the MIDP
			// fractions of the way and raised by their YADD offsets.
			Bezier bz = new Bezier(this.posUnitArtillerymanStart, this.posSkillArtilleryman_targetpos,
				new Vector3(
					Mathf.Lerp(this.posUnitArtillerymanStart.x, this.posSkillArtilleryman_targetpos.x, App.SKILL_ARTILLERYMAN_CURVE_MIDP1_X),
					Mathf.Lerp(this.posUnitArtillerymanStart.y, this.posSkillArtilleryman_targetpos.y, App.SKILL_ARTILLERYMAN_CURVE_MIDP1_X)
					+ App.SKILL_ARTILLERYMAN_CURVE_MIDP1_YADD, 0.0f),
				new Vector3(
					Mathf.Lerp(this.posUnitArtillerymanStart.x, this.posSkillArtilleryman_targetpos.x, App.SKILL_ARTILLERYMAN_CURVE_MIDP2_X),
					Mathf.Lerp(this.posUnitArtillerymanStart.y, this.posSkillArtilleryman_targetpos.y, App.SKILL_ARTILLERYMAN_CURVE_MIDP2_X)
					+ App.SKILL_ARTILLERYMAN_CURVE_MIDP2_YADD, 0.0f));
			sds.units[0].position.x = Mathf.Lerp(this.posUnitArtillerymanStart.x,
				this.posSkillArtilleryman_targetpos.x, sds.procTime / App.SKILL_ARTILLERYMAN_ENTER_TIME);
			sds.units[0].position.y = bz.InterpolateY(sds.procTime / App.SKILL_ARTILLERYMAN_ENTER_TIME);
			sds.units[0].position.z = this.posSkillArtilleryman_targetpos.z;

			// On landing, every enemy whose collision box meets the blast area takes damage. The
			// area is centred on the cannon unit and is 10000 deep, so it covers every z.
			if(sds.procTime > App.SKILL_ARTILLERYMAN_ENTER_TIME){
				sds.workCount++;
				sds.procTime = 0;
				sds.status = (int)SkillStatusArtilleryman.PERFORMANCE;
				MasterSkill sm = MasterSkill.Get(sds.skill_id);
				sds.units[0].ChangeAnimation(sm.animation[(int)UnitAnimationType.ATTACK_SHORT], 1);
				playSE(GameSE.HOUHEI_DAMAGE);
				// 着弾範囲
				Bounds area = new Bounds(
					sds.units[0].position,
					new Vector3(App.SKILL_ARTILLERYMAN_COL_WIDTH, App.SKILL_ARTILLERYMAN_COL_HEIGHT, 10000.0f)
				);

				// 敵ユニット全てに判定チェックをかける
				int i,k,dmg;
				List<GameUnit> row;
				GameUnit unit;
				int nSucceedAttack = 0; // 攻撃成功数
				// Units that are not in NORMAL collision mode are skipped, and so are BONUS
				// enemies. Damage is the POWER ability minus formation defence, never less than 1,
				// and it is applied at once through the boss or enemy damage handler.
				for(k=fieldUnitEnemy.Length-1; k>=0; k--){
					row = fieldUnitEnemy[k];
					for(i=row.Count-1; i>=0; i--){
						unit = row[i];
						if(unit.collisionMode != UnitCollisionMode.NORMAL) continue; // 判定無効
						if(unit.masterEnemy.attribute==UnitAttributeType.BONUS) continue; // ボーナス鬼無効
						if(area.Intersects(unit.collision)==false) continue;
						dmg = sds.skillAbillity[(int)SkillAbillityType.POWER]-unit.formationDefense;
						if(dmg<1) dmg = 1;
						unit.damage += dmg;
						if(unit.type == UnitType.ENEMY_UNIT_BOSS){
							gamemain_boss_ai_damageprocess(gs, unit, true, 0);
						}else{
							gamemain_enemy_ai_damageprocess(gs, unit, false, 0);
						}

						// A unit counts as defeated by this volley if its hp is at or below 0
						// after the handler runs. The highest count from one volley is kept in the
						// statistics.
						if(unit.hp <= 0){
							// 攻撃成功
							nSucceedAttack++;
						}
					}
				}

				// 最大撃破数更新
				if(gs.statistics.artilleyDefeatInOne < nSucceedAttack){
					gs.statistics.artilleyDefeatInOne = nSucceedAttack;
				}

			}
			break;
		case SkillStatusArtilleryman.PERFORMANCE:
			// 大砲の爆発
			if(sds.procTime > App.SKILL_ARTILLERYMAN_EXPLOSION_TIME){
				if(sds.units[0].ssSprite.IsAnimationFinished()==false)break;
				// The NUMBER ability is the volley count; workCount goes up on each landing.
				if(sds.workCount >= sds.skillAbillity[(int)SkillAbillityType.NUMBER]){
					sds.status = (int)SkillStatusArtilleryman.EXIT;
					break;
				}
				MasterSkill skill = MasterSkill.Get(sds.skill_id);
				if(skill.animation[(int)UnitAnimationType.POP]!=null){
					sds.units[0].ChangeAnimation(skill.animation[(int)UnitAnimationType.POP], 0);
				}else{
					sds.units[0].ChangeAnimation(skill.animation[(int)UnitAnimationType.READY], 0);
				}
				sds.units[0].position = new Vector3(this.posUnitArtillerymanStart.x, this.posUnitArtillerymanStart.y, this.posSkillArtilleryman_targetpos.z);
				sds.procTime = 0;
				playSE(GameSE.HOUHEI_START);
				sds.status = (int)SkillStatusArtilleryman.ENTER;
			}
			break;
		case SkillStatusArtilleryman.EXIT:
			// Exit runs before close, so the gauge and deck slot are reset while the units are
			// still listed. The slot then becomes idle with status -1.
			this.exit_skillmode(sds);
			this.close_skillmode(sds);
			break;
		}
	}

	//-----------------------------------------------------------------------------
	// スキル(大工)
	//-----------------------------------------------------------------------------
	private void gamemain_skill_carpenter_initialize(GameSession gs, SkillDeckStatus sds)
	{
		// Creates the carpenter unit at posUnitCarpenterStart. It faces with WALK1 when the target
		// is to its right and with WALK2 otherwise.
		GameUnit unit;

		MasterSkill skill = MasterSkill.Get(sds.skill_id);
		SSAResource ssa = getSSA(sds.skill_id);
		unit = GObject.GameUnit(ssa);
		unit.Setup(UnitType.PLAYER_UNIT, sds.skill_id);
		unit.pauseIgnore = true;

		unit.position = this.posUnitCarpenterStart;
		unit.orderZ = ssa.dataIndex;
		if(unit.position.x < this.posUnitCarpenter.x){
			unit.ChangeAnimation(skill.animation[(int)UnitAnimationType.WALK1], 0);
		}else{
			unit.ChangeAnimation(skill.animation[(int)UnitAnimationType.WALK2], 0);
		}
		sds.status = (int)SkillStatusCarpenter.ENTER;
		sds.procTime = 0;
		sds.units.Add(unit);
	}
	private void gamemain_skill_carpenter(GameSession gs, SkillDeckStatus sds)
	{
		// Runs ENTER, PERFORMANCE1 to PERFORMANCE3, EXIT, then HEALING. Each step takes its
		// duration away from procTime instead of zeroing it, so leftover time carries into the
		// next step.
		sds.procTime += gs.deltaTime;
		switch((SkillStatusCarpenter)sds.status){
		case SkillStatusCarpenter.ENTER:
			// Vector3.Lerp clamps its factor, so once the walk time is up the unit stays at
			// posUnitCarpenter.
			sds.units[0].position = Vector3.Lerp(this.posUnitCarpenterStart,
				this.posUnitCarpenter, sds.procTime / App.SKILL_CARPENTER_ENTER_TIME);
			gamemain_calcupdate_zposition(sds.units[0]);
			if(sds.procTime > App.SKILL_CARPENTER_ENTER_TIME){
				sds.units[0].position = this.posUnitCarpenter;
				gamemain_calcupdate_zposition(sds.units[0]);
				sds.procTime -= App.SKILL_CARPENTER_ENTER_TIME;		// 余剰時間を計算
				sds.status = (int)SkillStatusCarpenter.PERFORMANCE1;
				MasterSkill sm = MasterSkill.Get(sds.skill_id);
				sds.units[0].ChangeAnimation(sm.animation[(int)UnitAnimationType.ATTACK_SHORT], 0);
				playSE(GameSE.SHIRODAIKU);
			}
			break;
		case SkillStatusCarpenter.PERFORMANCE1:
			// 回復処理を３回
			if(sds.procTime > App.SKILL_CARPENTER_HEAL_TIME){
				// The second work pose is shown at posUnitCarpenter2, and the third moves back to
				// posUnitCarpenter.
				sds.units[0].position = this.posUnitCarpenter2;
				sds.procTime -= App.SKILL_CARPENTER_HEAL_TIME;		// 余剰時間を計算
				sds.status = (int)SkillStatusCarpenter.PERFORMANCE2;
				MasterSkill sm = MasterSkill.Get(sds.skill_id);
				sds.units[0].ChangeAnimation(sm.animation[(int)UnitAnimationType.ATTACK_LONG], 0);
				playSE(GameSE.SHIRODAIKU);
			}
			break;
		case SkillStatusCarpenter.PERFORMANCE2:
			// 回復処理を３回
			if(sds.procTime > App.SKILL_CARPENTER_HEAL_TIME){
				sds.units[0].position = this.posUnitCarpenter;
				gamemain_calcupdate_zposition(sds.units[0]);
				sds.procTime -= App.SKILL_CARPENTER_HEAL_TIME;		// 余剰時間を計算
				sds.status = (int)SkillStatusCarpenter.PERFORMANCE3;
				MasterSkill sm = MasterSkill.Get(sds.skill_id);
				sds.units[0].ChangeAnimation(sm.animation[(int)UnitAnimationType.ATTACK_SHORT], 0);
				playSE(GameSE.SHIRODAIKU);
			}
			break;
		case SkillStatusCarpenter.PERFORMANCE3:
			// 回復処理を３回
			if(sds.procTime > App.SKILL_CARPENTER_HEAL_TIME){
				sds.units[0].position = this.posUnitCarpenter;
				gamemain_calcupdate_zposition(sds.units[0]);
				sds.procTime -= App.SKILL_CARPENTER_HEAL_TIME;		// 余剰時間を計算
				sds.status = (int)SkillStatusCarpenter.EXIT;
				MasterSkill sm = MasterSkill.Get(sds.skill_id);
				// The walk animation for leaving is chosen by comparing the work spot with the
				// start point, the same way the entry animation is chosen.
				if(sds.units[0].position.x < this.posUnitCarpenterStart.x){
					sds.units[0].ChangeAnimation(sm.animation[(int)UnitAnimationType.WALK1], 0);
				}else{
					sds.units[0].ChangeAnimation(sm.animation[(int)UnitAnimationType.WALK2], 0);
				}
			}
			break;
		case SkillStatusCarpenter.EXIT:
			sds.units[0].position = Vector3.Lerp(this.posUnitCarpenter,
				this.posUnitCarpenterStart, sds.procTime / App.SKILL_CARPENTER_EXIT_TIME);
			gamemain_calcupdate_zposition(sds.units[0]);
			if(sds.procTime > App.SKILL_CARPENTER_EXIT_TIME){
				// The heal lands when the unit gets back. The unit is moved to the effect
				// position, frameDamage becomes the negative of the RECOVERY ability, and both
				// castle flame and player unit flame are cleared.
				sds.units[0].position = this.posUnitCarpenterEfx;
				sds.procTime -= App.SKILL_CARPENTER_EXIT_TIME;		// 余剰時間を計算
				sds.status = (int)SkillStatusCarpenter.HEALING;
				MasterSkill sm = MasterSkill.Get(sds.skill_id);
				sds.units[0].ChangeAnimation(sm.animation[(int)UnitAnimationType.READY], 0);
				playSE(GameSE.CURE);
				// 城の回復
				gs.frameDamage = -sds.skillAbillity[(int)SkillAbillityType.RECOVERY];
				// ファイアマットの消去
				gamemain_castleflame_disable(-1);
				// ファイアの消去
				gamemain_ai_unitflame_disable();
			}
			break;
		case SkillStatusCarpenter.HEALING:
			// The slot closes after App.SKILL_CARPENTER_EFFECT_TIME in HEALING, and its unit goes
			// to listUnitDestoy through close_skillmode.
			if(sds.procTime > App.SKILL_CARPENTER_EFFECT_TIME){
				this.exit_skillmode(sds);
				this.close_skillmode(sds);
			}
			break;
		}
	}

	//-----------------------------------------------------------------------------
	// スキル(普請)
	//-----------------------------------------------------------------------------
	private void gamemain_skill_engineer_initialize(GameSession gs, SkillDeckStatus sds)
	{
		// 援軍部隊生成
		sds.work1 = App.SKILL_ENGINEER_ENTER_TIME;
		// The position arrays have one extra slot at the end for the engineer unit itself. Fence
		// units use indexes 0 to Count-1.
		sds.posWork1 = new Vector3[sds.reinforceUnit.Count+1];	// ＋１普請(人)分
		sds.posWork2 = new Vector3[sds.reinforceUnit.Count+1];	// ＋１普請(人)分
		gamemain_skill_reinforce_generic_initialize(gs, sds, gs.posSkillTargetPoint.x, this.posUnitEngineerStart+new Vector3(0, 10000, 0), 1);
		// 壁(下部)
		GameUnit unit;
		// Each unit added by the shared reinforcement initializer becomes a fence, with HP taken
		// from the FENCE_HP ability, full health, pauseIgnore set and a position of posWork1[i].
		int i,size=sds.units.Count;
		for(i=0; i<size; ++i){
			unit = sds.units[i];
			unit.abillity.hp = sds.skillAbillity[(int)SkillAbillityType.FENCE_HP];
			unit.hp = unit.abillity.hp;
			unit.pauseIgnore = true;
			unit.position = sds.posWork1[i];
		}
		// 普請員
		MasterSkill skill = MasterSkill.Get(sds.skill_id);
		SSAResource ssa = getSSA(sds.skill_id);
		unit = GObject.GameUnit(ssa);
		unit.Setup(UnitType.PLAYER_UNIT, sds.skill_id);
		unit.pauseIgnore = true;
		unit.position = this.posUnitEngineerStart;
		unit.orderZ = ssa.dataIndex;
		// After the fences are added, size is the engineer's index. It walks from
		// posUnitEngineerStart to 40 units left of the first fence's posWork2.
		size = sds.units.Count;
		sds.posWork1[size] = this.posUnitEngineerStart;
		sds.posWork2[size] = sds.posWork2[0] + new Vector3(-40.0f, 0.0f, 0.0f);
		if(sds.posWork1[size].x < sds.posWork2[size].x){
			unit.ChangeAnimation(skill.animation[(int)UnitAnimationType.WALK1], 0);
		}else{
			unit.ChangeAnimation(skill.animation[(int)UnitAnimationType.WALK2], 0);
		}
		sds.units.Add(unit);
		sds.status = (int)SkillStatusEngineer.ENTER;
		sds.procTime = 0;
	}
	private void gamemain_skill_engineer(GameSession gs, SkillDeckStatus sds)
	{
		int i;
		GameUnit unit;
		MasterSkill skill;
		sds.procTime += gs.deltaTime;
		switch((SkillStatusEngineer)sds.status){
		case SkillStatusEngineer.ENTER:
			// Only the last unit, the engineer, moves during ENTER. The fences keep the positions
			// set when the skill started.
			int last = sds.units.Count - 1;
			sds.units[last].position = Vector3.Lerp(sds.posWork1[last],
				sds.posWork2[last], sds.procTime / App.SKILL_ENGINEER_ENTER_TIME);
			gamemain_calcupdate_zposition(sds.units[last]);
			if(sds.procTime > App.SKILL_ENGINEER_ENTER_TIME){
				sds.units[last].position = sds.posWork2[last];
				gamemain_calcupdate_zposition(sds.units[last]);
				sds.procTime -= App.SKILL_ENGINEER_ENTER_TIME;
				sds.status = (int)SkillStatusEngineer.PERFORMANCE;
				skill = MasterSkill.Get(sds.skill_id);
				sds.units[last].ChangeAnimation(skill.animation[(int)UnitAnimationType.ATTACK_SHORT], 0);
				// 守備部隊は防御待機状態に設置
				for(i=0; i<last; ++i){
					unit = sds.units[i];
					unit.ChangeAnimation(unit.masterSoldier.animation[(int)UnitAnimationType.POP], 1);
				}
				playSE(GameSE.SAKU);
			}
			break;
		case SkillStatusEngineer.PERFORMANCE:
			// During building, every unit, engineer included, is pinned to its posWork2 position
			// each frame.
			for(i=0; i<sds.units.Count; ++i) sds.units[i].position = sds.posWork2[i];
			if(sds.procTime > App.SKILL_ENGINEER_BUILD_TIME){
				sds.procTime -= App.SKILL_ENGINEER_BUILD_TIME;
				sds.status = (int)SkillStatusEngineer.EXIT;
				skill = MasterSkill.Get(sds.skill_id);
				last = sds.units.Count-1;
				if(sds.units[last].position.x < sds.posWork1[last].x){
					sds.units[last].ChangeAnimation(skill.animation[(int)UnitAnimationType.WALK1], 0);
				}else{
					sds.units[last].ChangeAnimation(skill.animation[(int)UnitAnimationType.WALK2], 0);
				}
			}
			break;
		case SkillStatusEngineer.EXIT:
			last = sds.units.Count-1;
			sds.units[last].position = Vector3.Lerp(sds.posWork2[last],
				sds.posWork1[last], sds.procTime / App.SKILL_ENGINEER_EXIT_TIME);
			gamemain_calcupdate_zposition(sds.units[last]);
			// When the engineer has walked back, the fences lose pauseIgnore, switch to WALK and
			// join fieldUnitPlayer on their own line, so gamemain_skill_ai drives them from then
			// on.
			if(sds.procTime > App.SKILL_ENGINEER_EXIT_TIME){
				// 防御部隊を通常状態に戻す
				for(i=0; i<last; ++i){
					unit = sds.units[i];
					unit.pauseIgnore = false;
					gamemain_skill_ai_initialize(UnitAIPattern.WALK, unit);
					unit.ChangeAnimation(unit.masterSoldier.animation[(int)UnitAnimationType.WALK1], 1);
					this.fieldUnitPlayer[unit.fieldLine].Add(unit);
				}
				// 普請部隊をデスポストへ
				listUnitDestoy.Add(sds.units[last]);
				this.exit_skillmode(sds);
				sds.units.Clear();
				sds.status = -1;
				sds.posWork1 = null;
				sds.posWork2 = null;
			}
			break;
		}
	}

	//-----------------------------------------------------------------------------
	// スキル(武将)
	//-----------------------------------------------------------------------------
	private void gamemain_skill_general_initialize(GameSession gs, SkillDeckStatus sds)
	{
		// Creates the general unit at posUnitGeneralStart with its first walk animation and puts
		// the slot in ENTER. gamemain_skill_general takes over from there on each frame.
		GameUnit unit;

		MasterSkill skill = MasterSkill.Get(sds.skill_id);
		unit = GObject.GameUnit(getSSA(sds.skill_id));
		unit.Setup(UnitType.PLAYER_UNIT, sds.skill_id);
		unit.pauseIgnore = true;

		unit.position = this.posUnitGeneralStart;
		unit.ChangeAnimation(skill.animation[(int)UnitAnimationType.WALK1], 0);
		sds.status = (int)SkillStatusGeneral.ENTER;
		sds.procTime = 0;
		sds.units.Add(unit);
	}
}
