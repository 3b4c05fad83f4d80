/*
 * Drives the enemy-unit behaviour states and the boss skills of the main game loop, plus the
 * coroutines that start a stage and announce a boss. gamemain_enemy_ai_initialize switches a unit
 * into a pattern by resetting its AI counters and picking an animation and target.
 * gamemain_enemy_ai_is_actionchange decides, from per-pattern weights, position and random rolls,
 * whether a switch is allowed. Each per-pattern handler polls its own conditions, routes pending
 * damage to the damage processing, and calls initialize to move on. Boss skills run small state
 * machines on unit.aiState and unit.boss, sharing the flying-kunai list and the destroy list with
 * the rest of the loop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// ゲームのメインループを統括するクラス
public partial class GameCtrl : MonoBehaviour
{
    /***************************************************************************
     * 敵ユニットのAI処理
     ***************************************************************************/
    // ユニットのAI（指令）パターンを切り替える
    // [args] aipt:切り替え先
    // [args] unit:対象敵ユニット
    void gamemain_enemy_ai_initialize (UnitAIPattern aipt, GameUnit unit)
    {
        // The per-pattern animation names are read from the enemy's master data by
        // UnitAnimationType index.
        MasterEnemy eneg = unit.masterEnemy;
        string animname = null;
        int animloop = 1;
        // aiTargetUnitID is cleared before the switch. Depending on the pattern it then holds a
        // player unit id, GAMEUNIT_ID_CASTLE, or, for ESCAPE, a field line index.
        unit.aiTargetUnitID = -1;

        // The outgoing pattern is kept in beforeAI so the damage handler can return a unit to
        // ATTACK_FREQUENCYWAIT after it was hit while waiting.
        unit.beforeAI = unit.currentAI;
        unit.currentAI = aipt;
        // The timers, the work value and aiState are zeroed on every switch, so each handler
        // starts at state 0 with fresh counters.
        unit.aiContTime = 0f;
        unit.aiWork = 0f;
        unit.aiState = 0;
        
        switch (aipt) {
        case UnitAIPattern.WALK:
            animname = eneg.animation [(int)UnitAnimationType.WALK1];
            // The walk period is random per switch. The walk handler tries an escape roll each
            // time aiContTime reaches half of this value.
            unit.aiContTgtTime = Random.Range (App.AI_NORMAL_WALK_PERIOD_MIN, App.AI_NORMAL_WALK_PERIOD_MAX);
            animloop = 0;
            break;
        case UnitAIPattern.ATTACK_SHORT:
            animname = eneg.animation [(int)UnitAnimationType.ATTACK_SHORT];
            // The melee target is fixed at the moment the attack starts. A nearby player unit
            // wins; otherwise the castle is targeted only when the unit stands on or past its
            // line's gate x. If neither applies, the id stays -1.
            GameUnit atku = gamemain_unit_ai_check_aroundenemy (unit);
            if (atku != null) {
                unit.aiTargetUnitID = atku.id;
            } else if (unit.position.x <= posGateLine [unit.fieldLine].x) {
                unit.aiTargetUnitID = GAMEUNIT_ID_CASTLE;
            }
            break;
        case UnitAIPattern.ATTACK_LONG:
            animname = eneg.animation [(int)UnitAnimationType.ATTACK_LONG];
            break;
        case UnitAIPattern.ATTACK_SPECIAL:
            animname = eneg.animation [(int)UnitAnimationType.ATTACK_SPECIAL];
            break;
        case UnitAIPattern.DEFENSE:
            // The defending unit changes collision mode until the defense animation ends, when
            // gamemain_enemy_ai_defense restores NORMAL.
            unit.collisionMode = UnitCollisionMode.INVISIBLE;
            animname = eneg.animation [(int)UnitAnimationType.DEFENSE];
            break;
        case UnitAIPattern.ESCAPE:
            animname = eneg.animation [(int)UnitAnimationType.ESCAPE];
            // Enemies without an escape animation reuse their first walk animation.
            if (animname == null) {
                animname = eneg.animation [(int)UnitAnimationType.WALK1];
            }
            // THRU lasts for the whole escape. The escape handler's final state sets NORMAL again.
            unit.collisionMode = UnitCollisionMode.THRU;
            if (unit.masterEnemy.escapeDirection == EscapeDirection.FORWARD) {
                // A forward escape keeps the unit on its own line, so no line change is registered
                // later. aiWork becomes the jump length: the base plus a random step count times
                // the scale.
                unit.aiTargetUnitID = unit.fieldLine;
                unit.aiWorkPos = unit.position;
                unit.aiWork =
                    App.AI_KIHEIJOKYU_FORWARDJUMP_DISTANCE_BASE +
                    Random.Range (0, App.AI_KIHEIJOKYU_FORWARDJUMP_RANDOM_MAX) * App.AI_KIHEIJOKYU_FORWARDJUMP_RANDOM_SCALE;
            } else {
                int randomline;
                if (unit.fieldLine < posGateLine.Length/2) {
                    randomline = Random.Range (posGateLine.Length/2, posGateLine.Length - 1);
                } else {
                    randomline = Random.Range (0, posGateLine.Length/2 - 1);
                }
                unit.aiTargetUnitID = randomline;
                // The start position is stored so the escape handler can interpolate from it
                // toward the target line's y.
                unit.aiWorkPos = unit.position;
            }
            break;
        case UnitAIPattern.ACCUMULATE:
            animname = eneg.animation [(int)UnitAnimationType.READY];
            break;
        case UnitAIPattern.BACK:
            animname = eneg.animation [(int)UnitAnimationType.ESCAPE];
            break;
        case UnitAIPattern.DAMAGE:
            animname = eneg.animation [(int)UnitAnimationType.DAMAGE];
            break;
        case UnitAIPattern.PANIC:
            animname = eneg.animation [(int)UnitAnimationType.PANIC];
            // A negative aiPanicTime means no panic is running, so only then is a full period
            // started. A panic already in progress keeps its remaining time.
            if (unit.aiPanicTime < 0f) {
                unit.aiPanicTime = App.AI_PANIC_PERIOD_TIME;
            }
            animloop = 0;
            break;
        case UnitAIPattern.DEATH:
            unit.collisionMode = UnitCollisionMode.THRU;
            animname = eneg.animation [(int)UnitAnimationType.DEATH];
            break;
        case UnitAIPattern.ATTACK_FREQUENCYWAIT:
            animloop = 0;
            animname = eneg.animation [(int)UnitAnimationType.READY];
            // Like ESCAPE, the wait pose falls back to the walk animation when no READY animation
            // exists.
            if (animname == null) {
                animname = eneg.animation [(int)UnitAnimationType.WALK1];
            }
            break;
        case UnitAIPattern.HUGE_SHIP:
            animname = eneg.animation [(int)UnitAnimationType.WALK1];
            animloop = 0;
            break;
        case UnitAIPattern.FUKUHEI:
            animname = eneg.animation [(int)UnitAnimationType.WALK1];
            animloop = 0;
            break;
        case UnitAIPattern.HIME_GOAL:
            animname = eneg.animation [(int)UnitAnimationType.ATTACK_SHORT];
            animloop = 0;
            break;
        // Unknown patterns leave the counters reset by the lines above but change no animation.
        default:
            return;
        }

        // A null name keeps whatever animation is already playing.
        if (animname != null) {
            unit.ChangeAnimation (animname, animloop);
        }
    }

    // 敵ユニットのAIクオリファイによりＡＩパターン遷移先を決める
    // [args] aipt:遷移先のチェックＡＩ
    // [args] unit:対象敵ユニット
    // [return] 変化可能か否か（true:可能、false:不可能）
    bool gamemain_enemy_ai_is_actionchange (GameSession gs, UnitAIPattern aipt, GameUnit unit)
    {
        // A weight of zero or less in aiWorkPercent disables the pattern outright, before any
        // position or random check.
        if (unit.aiWorkPercent [(int)aipt] <= 0) {
            return false;
        }

        switch (aipt) {
        case UnitAIPattern.WALK:
            // 移動可能
            if (unit.position.x > posGateLine [unit.fieldLine].x) {
                return true;
            }
            break;
        case UnitAIPattern.ATTACK_SHORT:
            // 移動限界に達していたら随時変化可能
            if (unit.position.x <= posGateLine [unit.fieldLine].x) {
                return true;
            }
            // 周辺にターゲットがいたら変化可能
            if (gamemain_unit_ai_check_aroundenemy (unit) != null) {
                return true;
            }
            break;
        case UnitAIPattern.ATTACK_LONG:
            // Only enemies with the NORMAL attribute can switch to the long attack, and only once
            // they are at or left of their formation column's long-range anchor.
            if (unit.masterEnemy.attribute == UnitAttributeType.NORMAL &&
                unit.position.x <= posLongRangeAnchor [unit.formationCol].x) {
                return true;
            }
            break;
        // ATTACK_SPECIAL and ACCUMULATE always end up returning false here.
        case UnitAIPattern.ATTACK_SPECIAL:
            break;
        case UnitAIPattern.DEFENSE:
            // The chance is the pattern's weight plus a stage bonus that grows with
            // gs.SelectedStage and is capped at AI_CALCPER_DEFENSE_MAX. For example, a weight of
            // 20 with a capped bonus of 10 gives 30, which passes when the 1..99 roll is 30 or
            // less.
            float defcalcper =
                unit.aiWorkPercent [(int)UnitAIPattern.DEFENSE] +
                Mathf.Min (gs.SelectedStage / App.AI_CALCPER_DEFENSE_MIN_STAGEDIV, App.AI_CALCPER_DEFENSE_MAX);
            if (defcalcper >= Random.Range (1, 100)) {
                float arrowdistance = 0f;
                // Passing the roll is not enough. A player arrow must exist near the unit and its
                // reported distance must be within AI_ARROW_DEFENSE_DISTANCE_SQ.
                GameArrow arrow = gamemain_enemy_ai_check_aroundarrow (unit, out arrowdistance);
                if (arrow != null && arrowdistance <= App.AI_ARROW_DEFENSE_DISTANCE_SQ) {
                    return true;
                }
            }
            break;
        case UnitAIPattern.ESCAPE:
            // The escape roll works like the defense roll, with its own stage divisor and cap, but
            // needs no further condition.
            float escapecalcper =
                unit.aiWorkPercent [(int)UnitAIPattern.ESCAPE] +
                Mathf.Min (gs.SelectedStage / App.AI_CALCPER_ESCAPE_MIN_STAGEDIV, App.AI_CALCPER_ESCAPE_MAX);
            if (escapecalcper >= Random.Range (1, 100)) {
                return true;
            }
            break;
        case UnitAIPattern.ACCUMULATE:
            break;
        case UnitAIPattern.BACK:
            // Both outcomes of the BACK check lead to false.
            if (unit.masterEnemy.attribute == UnitAttributeType.NORMAL) {
                return false;
            }
            break;
        default:
            return false;
        }

        return false;
    }

    // ----------------------------------------------------------------------
    // 玉姫シャドウ:散歩 (stg15005)
    void gamemain_enemy_ai_walk (GameSession gs, GameUnit unit)
    {
        // もし何かしらダメージ値が入っていたらダメージ処理へ行く
        if (unit.damage > 0) {
            // Pending damage takes priority over every other decision this frame.
            gamemain_enemy_ai_damageprocess (gs, unit, false, 0);
            return;
        }

        // 攻撃遷移
        if (gamemain_enemy_ai_is_actionchange (gs, UnitAIPattern.ATTACK_SHORT, unit)) {
            gamemain_enemy_ai_initialize (UnitAIPattern.ATTACK_SHORT, unit);
            return;
        }

        if (gamemain_enemy_ai_is_actionchange (gs, UnitAIPattern.ATTACK_LONG, unit)) {
            gamemain_enemy_ai_initialize (UnitAIPattern.ATTACK_LONG, unit);
            return;
        }

        // 防ぐ判定をクオリファイする
        unit.aiWork += gs.deltaTime;
        // aiWork accumulates frame time, so the defense roll runs about every 0.1 seconds rather
        // than every frame. After a failed roll, aiWork restarts from zero.
        if (unit.aiWork > 0.1f) {
            if (gamemain_enemy_ai_is_actionchange (gs, UnitAIPattern.DEFENSE, unit)) {
                gamemain_enemy_ai_initialize (UnitAIPattern.DEFENSE, unit);
                return;
            }
            unit.aiWork = 0f;
        }

        // 戦線離脱クオリファイ
        if (unit.aiContTime >= unit.aiContTgtTime / 2f) {
            if (gamemain_enemy_ai_is_actionchange (gs, UnitAIPattern.ESCAPE, unit)) {
                gamemain_enemy_ai_initialize (UnitAIPattern.ESCAPE, unit);
                return;
            }
            unit.aiContTime = 0f;
        }

        // 座標を移動させる
        unit.position.x -= (unit.abillity.speed + unit.formationSpeed) * gs.deltaTime;
        // 移動限界を超えたら座標を制限する
        if (unit.position.x < posGateLine [unit.fieldLine].x) {
            // Clamping at the gate x is what lets the ATTACK_SHORT check succeed on the next
            // frame.
            unit.position.x = posGateLine [unit.fieldLine].x;
        }

        // コリジョンの座標をユニットの座標と同じにしておく
        unit.collision.center = new Vector3 (unit.position.x, unit.position.y + unit.collision.size.y / 2f, unit.position.z);
    }

    // ----------------------------------------------------------------------
    // 近距離攻撃 (stg15005)
    void gamemain_enemy_ai_attack_short (GameSession gs, GameUnit unit)
    {
        // もし何かしらダメージ値が入っていたらダメージ処理へ行く
        if (unit.damage > 0) {
            gamemain_enemy_ai_damageprocess (gs, unit, false, 0);
            return;
        }

        // aiState 0 waits for the hit frame. The damage is then applied exactly once and aiState
        // becomes 1 until the animation ends.
        if (unit.aiState == 0) {
            // 攻撃中
            if (unit.masterEnemy.af_attack1 <= unit.ssSprite.AnimFrame ||
                unit.ssSprite.IsAnimationFinished ()) {

                WeaponType waept = unit.masterEnemy.weaponType;
                // A naginata hits the castle when targeted and also sweeps every player unit
                // within AI_NAGINATA_FORWARDRANGE_DISTANCE in front of it, across nearby lines.
                if (waept == WeaponType.NAGINATA) {
                    if (unit.aiTargetUnitID == GAMEUNIT_ID_CASTLE) {
                        // 本陣へのダメージ
                        gs.frameDamage += unit.abillity.attack + unit.formationAttack;
                    }
                    // 前方範囲攻撃用の処理
                    gamemain_enemy_ai_rangeattack_ud (gs, unit,
                        unit.position.x - App.AI_NAGINATA_FORWARDRANGE_DISTANCE, unit.position.x);
                } else {
                    if (unit.aiTargetUnitID == GAMEUNIT_ID_CASTLE) {
                        // 本陣へのダメージ
                        gs.frameDamage += unit.abillity.attack + unit.formationAttack;
                    } else {
                        // プレイヤーユニットへダメージ加算
                        GameUnit playunit = GObject.ReferenceGameUnit (unit.aiTargetUnitID);
                        // Attack plus formation bonus is raised to at least 1, so a hit always
                        // adds damage even with zero or negative stats.
                        int tgtdmg = unit.abillity.attack + unit.formationAttack;
                        if( tgtdmg < 1 ){
                            tgtdmg = 1;
                        }
                        // The damage is only accumulated on the target. The target's own damage
                        // processing applies it later.
                        playunit.damage += tgtdmg;
                    }
                }
                // 攻撃イベント
                if (unit.intprocAttackShort != null) {
                    unit.intprocAttackShort (unit);
                }

                // ターゲット消去
                unit.aiTargetUnitID = -1;

                // 攻撃一連の終了後サウンド再生
                if (waept == WeaponType.KEN || waept == WeaponType.NAGINATA) {
                    // The sword sound is used for both sword and naginata; every other weapon gets
                    // the spear sound.
                    playSE (GameSE.KEN_ATTACK);
                } else {
                    playSE (GameSE.YARI_ATTACK);
                }

                // 攻撃動作終了
                unit.aiState = 1;
            }
        } else {
            // 攻撃動作終了まで回る
            if (unit.aiState == 1 && !unit.ssSprite.IsAnimationFinished ()) {
                return;
            }

            // If melee is still possible after the swing, the unit waits out its attack frequency
            // before swinging again; otherwise it resumes walking.
            if (gamemain_enemy_ai_is_actionchange (gs, UnitAIPattern.ATTACK_SHORT, unit)) {
                unit.aiReattackTime = 0f;
                gamemain_enemy_ai_initialize (UnitAIPattern.ATTACK_FREQUENCYWAIT, unit);
                return;
            }
            // 移動パターンへ移行する
            gamemain_enemy_ai_initialize (UnitAIPattern.WALK, unit);
        }
    }

    // ----------------------------------------------------------------------
    // 遠距離攻撃 (stg15005:くノ一)
    void gamemain_enemy_ai_attack_long (GameSession gs, GameUnit unit)
    {
        // もし何かしらダメージ値が入っていたらダメージ処理へ行く
        if (unit.damage > 0) {
            // Cannon wielders pass true to the damage processing, while other ranged enemies pass
            // false.
            if (unit.masterEnemy.weaponType == WeaponType.CANNON) {
                gamemain_enemy_ai_damageprocess (gs, unit, true, 0);
            } else {
                gamemain_enemy_ai_damageprocess (gs, unit, false, 0);
            }
            return;
        }

        if (unit.aiState == 0) {
            // 攻撃中
            if (unit.masterEnemy.af_attack2 <= unit.ssSprite.AnimFrame ||
                unit.ssSprite.IsAnimationFinished ()) {
            
                // くない発射処理
                gamemain_arrow_enemy_newpop (gs, unit, -1, unit.masterEnemy.weaponType);

                // SE再生
                gamemain_seplay_enemy_longattack (unit);

                // 攻撃動作終了
                unit.aiState = 1;
            }
        } else {
            // 攻撃動作終了まで回る
            if (unit.aiState == 1 && !unit.ssSprite.IsAnimationFinished ()) {
                return;
            }
            // A ranged unit always goes to the frequency wait after firing, unlike the melee
            // attack, which may fall back to walking.
            unit.aiReattackTime = 0f;
            gamemain_enemy_ai_initialize (UnitAIPattern.ATTACK_FREQUENCYWAIT, unit);
        }
    }

    // ----------------------------------------------------------------------
    // 防御移動 (stg15005)
    void gamemain_enemy_ai_defense (GameSession gs, GameUnit unit)
    {
        // Defense lasts exactly as long as its animation. The collision mode set in initialize is
        // then restored before walking resumes.
        if (!unit.ssSprite.IsAnimationFinished ()) {
            return;
        }
        unit.collisionMode = UnitCollisionMode.NORMAL;
        gamemain_enemy_ai_initialize (UnitAIPattern.WALK, unit);
    }

    // ----------------------------------------------------------------------
    // 戦線離脱移動 (stg15005)
    void gamemain_enemy_ai_escape (GameSession gs, GameUnit unit)
    {
        // The escape runs in three states: 0 waits for the take-off frame, 1 moves the unit, and 2
        // waits for the animation to end and then lands.
        if (unit.aiState == 0) {
            // 準備モーション
            if (unit.masterEnemy.af_escape_b <= unit.ssSprite.AnimFrame ||
                unit.ssSprite.IsAnimationFinished ()) {
                unit.aiState = 1;
            }    
        } else if (unit.aiState == 1) {
            // 移動中
            Vector3 pos = unit.position;
            // lerpper maps the animation frames between af_escape_b and af_escape_e onto the move.
            // Mathf.Lerp clamps it to the 0..1 range.
            float lerpper = (unit.ssSprite.AnimFrame - unit.masterEnemy.af_escape_b) /
                (unit.masterEnemy.af_escape_e - unit.masterEnemy.af_escape_b);

            if (unit.masterEnemy.af_escape_e <= unit.ssSprite.AnimFrame ||
                unit.ssSprite.IsAnimationFinished ()) {
                // Once the end frame is reached, or the animation finishes early, the move is
                // forced to complete at its full distance.
                lerpper = 1f;
                unit.aiState = 2;
            }
            
            if (unit.masterEnemy.escapeDirection == EscapeDirection.FORWARD) {
                // 前か後ろの入れ替え
                pos.x = Mathf.Lerp (unit.aiWorkPos.x, unit.aiWorkPos.x - unit.aiWork, lerpper);
                // 移動限界に達していたら移動限界座標を示す座標に置換える
                if (pos.x < posGateLine [unit.fieldLine].x) {
                    pos.x = posGateLine [unit.fieldLine].x;
                }
            } else {
                // ターゲット先への移動
                pos.y = Mathf.Lerp (unit.aiWorkPos.y, posGateLine [unit.aiTargetUnitID].y, lerpper);

                // 移動中のラインの場合は仮の陣地番号を求めXZを修正する
                int provisionallinenumber = gamemain_skill_calcfieldline (pos.y);
                pos.z = posGateLine [provisionallinenumber].z -
                    (provisionallinenumber * SSAResource.AnimationDataCount + unit.orderZ);
                // When this handler runs with the BACK pattern, x also moves toward
                // posBossBackAnchor during the crossing.
                if (unit.currentAI == UnitAIPattern.BACK) {
                    pos.x = Mathf.Lerp (unit.aiWorkPos.x, posBossBackAnchor.x, lerpper);
                }

                // 移動限界に達していたら移動限界座標を示す座標に置換える
                if (pos.x < posGateLine [provisionallinenumber].x) {
                    pos.x = posGateLine [provisionallinenumber].x;
                }
            }
            // 座標をUPDATEする
            unit.position = pos;

            // コリジョンの座標をユニットの座標と同じにしておく
            unit.collision.center = new Vector3 (pos.x, pos.y + unit.collision.size.y / 2f, pos.z);
        } else {
            // 後だし処理
            if (unit.aiState == 2 && !unit.ssSprite.IsAnimationFinished ()) {
                // State 2 holds until the escape animation has fully played out.
                return;
            }

            // 陣地変更リストへ放り込む（陣地変更が決まっている場合のみ）
            if (unit.fieldLine != unit.aiTargetUnitID) {
                // The actual line change is only queued here, and only when the target line
                // differs from the current one. A forward escape never queues one.
                listUnitFieldLineChange.Add (new FieldLineChange (unit.fieldLine, unit.aiTargetUnitID, unit));
            }

            // ターゲット消去
            unit.aiTargetUnitID = -1;
            // The collision mode is restored only after landing, so the unit cannot be hit while
            // it is moving.
            unit.collisionMode = UnitCollisionMode.NORMAL;

            // 完全終了
            gamemain_enemy_ai_initialize (UnitAIPattern.WALK, unit);
        }
    }

    // ----------------------------------------------------------------------
    // 溜め動作（敵）終了後に移動へ戻す
    void gamemain_enemy_ai_accumulate (GameSession gs, GameUnit unit)
    {
        // The charge-up lasts as long as its animation, and afterwards the unit always returns to
        // walking.
        if (!unit.ssSprite.IsAnimationFinished ()) {
            return;
        }
        unit.collisionMode = UnitCollisionMode.NORMAL;
        gamemain_enemy_ai_initialize (UnitAIPattern.WALK, unit);
    }

    // ----------------------------------------------------------------------
    // 頻度時間と攻撃対象クオリファイ (stg15005)
    void gamemain_enemy_ai_frequencywait (GameSession gs, GameUnit unit)
    {
        // もし何かしらダメージ値が入っていたらダメージ処理へ行く
        if (unit.damage > 0) {
            gamemain_enemy_ai_damageprocess (gs, unit, false, 0);
            return;
        }

        // 頻度時間最低分経過してなければ終了
        unit.aiReattackTime += gs.deltaTime;
        // aiReattackTime is zeroed by the attack handlers before they enter this state. No new
        // attack starts until it reaches the unit's frequency.
        if (unit.aiReattackTime < unit.abillity.frequency) {
            return;
        }

        // 攻撃遷移
        if (gamemain_enemy_ai_is_actionchange (gs, UnitAIPattern.ATTACK_SHORT, unit)) {
            gamemain_enemy_ai_initialize (UnitAIPattern.ATTACK_SHORT, unit);
            return;
        }
        if (gamemain_enemy_ai_is_actionchange (gs, UnitAIPattern.ATTACK_LONG, unit)) {
            gamemain_enemy_ai_initialize (UnitAIPattern.ATTACK_LONG, unit);
            return;
        }

        // 移動パターンへ移行する
        gamemain_enemy_ai_initialize (UnitAIPattern.WALK, unit);
    }

    // ----------------------------------------------------------------------
    // ダメージ処理 (stg15005)
    void gamemain_enemy_ai_damage (GameSession gs, GameUnit unit)
    {
        // パニックタイムがあったら経過処理をする
        if (unit.aiPanicTime > 0f) {
            // The panic timer keeps running while the damage reaction plays, so the time spent
            // being hit counts toward the panic period.
            unit.aiPanicTime -= gs.deltaTime;
        }

        // ダメージ処理
        if (unit.damage > 0) {
            // A new hit during the reaction is processed right away and restarts the damage
            // handling.
            gamemain_enemy_ai_damageprocess (gs, unit, false, 0);
            return;
        }
        // 経過タイムがダメージモーションを超えてなかったら動作をしない
        if (unit.aiContTime < App.AI_DAMAGE_PERIOD_TIME) {
            return;
        }

        // パニック状態の場合はモーションを指定して抜ける
        if (unit.aiPanicTime > 0f) {
            gamemain_enemy_ai_initialize (UnitAIPattern.PANIC, unit);
            return;
        }
            
        // 移動アニメーションへ移行
        if (unit.beforeAI == UnitAIPattern.ATTACK_FREQUENCYWAIT) {
            gamemain_enemy_ai_initialize (UnitAIPattern.ATTACK_FREQUENCYWAIT, unit);
        } else if (gamemain_enemy_ai_is_actionchange (gs, UnitAIPattern.ATTACK_SHORT, unit)) {
            gamemain_enemy_ai_initialize (UnitAIPattern.ATTACK_SHORT, unit);
        } else if (gamemain_enemy_ai_is_actionchange (gs, UnitAIPattern.ATTACK_LONG, unit)) {
            gamemain_enemy_ai_initialize (UnitAIPattern.ATTACK_LONG, unit);
        } else {
            gamemain_enemy_ai_initialize (UnitAIPattern.WALK, unit);
        }
    }

    // ----------------------------------------------------------------------
    // パニック (stg15005)
    void gamemain_enemy_ai_panic (GameSession gs, GameUnit unit)
    {
        // ダメージ処理
        if (unit.damage > 0) {
            // Damage taken during panic interrupts it, but aiPanicTime is not touched here, so
            // PANIC resumes later with the time left.
            gamemain_enemy_ai_damageprocess (gs, unit, false, 0);
            return;
        }
        // 経過タイムをデクリメントする
        unit.aiPanicTime -= gs.deltaTime;
        // 経過タイムがパニック時間を超えてなかったら動作をしない
        if (unit.aiPanicTime > 0f) {
            return;
        }
        // パニック時間を消化したらフラグクリア
        unit.aiPanicTime = -1f;
            
        // 終了したら攻撃確認をする
        // 移動アニメーションへ移行
        if (gamemain_enemy_ai_is_actionchange (gs, UnitAIPattern.ATTACK_SHORT, unit)) {
            gamemain_enemy_ai_initialize (UnitAIPattern.ATTACK_SHORT, unit);
        } else if (gamemain_enemy_ai_is_actionchange (gs, UnitAIPattern.ATTACK_LONG, unit)) {
            gamemain_enemy_ai_initialize (UnitAIPattern.ATTACK_LONG, unit);
        } else {
            gamemain_enemy_ai_initialize (UnitAIPattern.WALK, unit);
        }
    }

    // ----------------------------------------------------------------------
    // ダメージ消化　死亡 (stg15005)
    void gamemain_enemy_ai_death (GameSession gs, GameUnit unit)
    {
        // 死亡モーション終了まで待機し、それから死亡リストへ
        if (!unit.ssSprite.IsAnimationFinished ()) {
            // Removal needs both the death animation to have ended and AI_DEATH_PERIOD_TIME to
            // have passed.
            return;
        }
        if (unit.aiContTime < App.AI_DEATH_PERIOD_TIME) {
            return;
        }

        // The unit is only queued here. Destruction happens where listUnitDestoy is processed.
        listUnitDestoy.Add (unit);
    }

    // ----------------------------------------------------------------------
    // 範囲攻撃座標内のユニットへダメージを加算する
    // [args] unit:攻撃ユニット
    // [args] armin:範囲最小値
    // [args] armax:範囲最大値
    void gamemain_enemy_ai_rangeattack_ud (GameSession gs, GameUnit unit, float armin, float armax)
    {
        int i, j;

        System.Collections.Generic.List<GameUnit>[] fupt = fieldUnitPlayer;
        System.Collections.Generic.List<GameUnit> gul;
        GameUnit gu;
        // gamemain_unit_ai_attackrange_ud is a shared buffer of at least five entries, overwritten
        // on every call.
        int[] chkrang = gamemain_unit_ai_attackrange_ud;

        chkrang [0] = unit.fieldLine;
        chkrang [1] = unit.fieldLine - 1;
        chkrang [2] = unit.fieldLine + 1;
        chkrang [3] = unit.fieldLine - 2;
        chkrang [4] = unit.fieldLine + 2;

        for (i = 0; i < 5; i++) {
            if (chkrang [i] < 0) {
                continue;
            }
            if (chkrang [i] >= posGateLine.Length) {
                continue;
            }

            gul = fupt [chkrang [i]];
            for (j = 0; j < gul.Count; j++) {
                gu = gul [j];
                // Dying units, units at zero HP and units in any collision mode other than NORMAL
                // are skipped, so defending or escaping player units avoid the sweep.
                if (gu.currentAI == UnitAIPattern.DEATH) {
                    continue;
                }
                if (gu.hp <= 0) {
                    continue;
                }

                if (gu.collisionMode != UnitCollisionMode.NORMAL) {
                    continue;
                }
                // Only units whose x lies inside [armin, armax], inclusive at both ends, are hit.
                if (gu.position.x < armin || gu.position.x > armax ){
                    continue;
                }
                // Every unit in range gets the full attack, raised to at least 1. The sweep does
                // not split damage between targets.
                int tgtdmg = unit.abillity.attack + unit.formationAttack;
                if( tgtdmg < 1 ){
                    tgtdmg = 1;
                }
                gu.damage += tgtdmg;
            }
        }
    }

    /***************************************************************************
     * 開始ハンドル
     ***************************************************************************/
    IEnumerator StateBegin ()
    {
        // The coroutine steps through the stage start, yielding between steps. isMainLoop is set
        // last, so the main loop only runs after the intro has finished.
        GameSession gs = App.gameSession;

        // セッションステータスをゲーム中に変更
        gs.sessionStatus = GameSession.SessionStatus.Game;
        yield return null;

        // BGMの読み込み完了を待って再生する
        while (bgm.loadState != LoadState.COMPLETE) {
            yield return null;
        }
        bgm.Play ();

        // 統計とポップ進行を初期化する
        gs.ResetStatistics ();
        gs.popTime = 0f;
        gs.procTime = 0f;
        gs.popPointIndex = 0;

        // スキル取得
        gs.UpdateSkillAbillity ();

        // ゲーム表示初期化
        barHP.Refresh ();
        barMP.Refresh ();
        txtCurrency.Refresh ();

        // ゲーム入力周辺をを初期化する
        gamemain_input_initialize ();

        // 敵用残HPバーの表示座標を保存しておく
        enemyHPBarPosition_z =
            posGateLine [posGateLine.Length - 1].z - SSAResource.AnimationDataCount * (posGateLine.Length + 2);

        // 無条件で表画面を外す
        // これは外ワクから渡されたBlockCtrlをすぐさま解除する
        for (int pnb=0; pnb<pnBases.Length; pnb++) {
            pnBases [pnb].BringIn ();
        }
        // これは外ワクから渡されたBlockCtrlをすぐさま解除する
        bringinImmidiate (pnBlackout);

        // スキルゲージの初期化
        for (int i = 0; i < skillGauge.Length; i++) {
            skillGauge [i].GaugeRefresh ();
            skillGauge [i].IconRefresh ();
        }
            
        // The recovery scale sprites are hidden only when the matching modifier is exactly 1.
        if( gs.archerModSkillRecoveryView == 1f){
            sprSkillRecoveryScale.SetActive(false);
        }
        if( gs.archerModMPRecovery == 1f){
            sprMPRecoveryScale.SetActive(false);
        }

        // 2D,3Dカメラのカリングに常時動作のレイヤーを復帰する
        camera2d.cullingMask = camera2d_layer;
        cameraGame.cullingMask = cameraGame_layer;

        // 広告ビュー終了
        AdvertiseView.End ();

        yield return null;

        // ============ ここからゲームスタート

        // ローディングヘルプ終了
        LoadingHelp lh = LoadingHelp.GetObjectInScene ();
        // When a loading help object exists, the coroutine waits until it is no longer shown
        // before releasing it.
        if (lh != null) {
            lh.Dismiss ();
            while (lh.IsView) {
                yield return null;
            }
            lh.Release ();
        }
        // ブロックアウト
        pnBlackout.Dismiss ();
        yield return null;

        // After the blackout is dismissed, half a second passes before recording starts and the
        // start cut-in plays.
        yield return new WaitForSeconds (0.5f);
        if (videoRecorder != null && gs.isVideoRecord) {
            // The face camera starts only when the device supports it and the app config asks for
            // it, and always before recording begins.
            if (videoRecorder.IsSupportFaceCam && App.appConfig.videoRecordWithFaceCam) {
                videoRecorder.StartFaceCam ();
            }
            videoRecorder.StartRecording ();
            yield return null;
        }

        // システムボイス再生（ゲームスタート）
        yield return StartCoroutine (viewCutinMovie (
            "stage_start", "stage_start_ssa", true));

        yield return null;

        // ゲームスタート
        isGameInput = true;
        isGamePause = false;
        isGamePauseUnit = false;
        isPause = false;
        isMainLoop = true;
    }

    // ボス戦における登場ボイス
    IEnumerator StateBossApproach ()
    {
        // The coroutine pauses the game around the boss entrance and resumes it in the reverse
        // order.
        GameSession gs = App.gameSession;

        // ゲーム進行を止める
        ButtonManager.Lock (GAMEUI_GROUPINDEX);
        // UI buttons, the main loop, all units and arrows are frozen before the boss music and
        // cut-in play.
        isMainLoop = false;
        gamemain_disable_gameunit (true);
        gamemain_arrow_disable ();
        yield return null;

        bgm.PlauSubSound ((int)BGMIndex.ME_BOSS);

        // "現れた"
        yield return StartCoroutine(viewCutinMovie("boss", "boss_ssa", true));

        // ボスポップ
        gamemain_boss_pop(gs);

        // ゲーム再開
        ButtonManager.Unlock (GAMEUI_GROUPINDEX);
        isMainLoop = true;
        gamemain_enable_gameunit ();
        gamemain_arrow_enable ();
    }

    // ボススキル「福兵用」
    bool gamemain_bossskill_fukuhei_isuse (GameSession gs, GameUnit unit)
    {
        // The skill cannot be used while bossskill_available_fukuhei is set. The flag is set at
        // the end of initialize and cleared in state 3 of gamemain_bossskill_fukuhei.
        if (bossskill_available_fukuhei) {
            return false;
        }
        return true;
    }
    void gamemain_bossskill_fukuhei_initialize (GameSession gs, GameUnit unit)
    {
        GameUnit kun;

        int[] formid;
        // Without a formation entry for the boss's skill, an error is logged and the flag stays
        // false.
        if (!MiscSettings.BossSkillExtFormation.TryGetValue (unit.masterEnemy.skill, out formid)) {
            Debug.LogError ("ボス用陣形のデータがMiscSettingに無い:" + unit.masterEnemy.skill);
            return;
        }

        // unitdataからユニットをセットアップするふり
        MasterFormation unt = MasterFormation.Get (formid [0]);

        // くノ一用ユニットを生成
        unit.boss.exUnit = new GameUnit[posUnitKunoichiStart.Length];
        for (int i = 0; i < posUnitKunoichiStart.Length; i++) {
            kun = gamemain_enemypop_formation (gs, unt, null);
            kun.position = posUnitKunoichiStart [i];
            kun.collisionMode = UnitCollisionMode.THRU;
            gamemain_enemy_ai_initialize (UnitAIPattern.FUKUHEI, kun);
            unit.boss.exUnit [i] = kun;

            // ポップ数の調整をするぜ
            gs.popUnitCount -= unt.units.Length;
        }
            
        bossskill_kunoichi_kunai = new LinkedList<SkillKunoichiKunai> ();
        unit.boss.countWork = 0;
        // The volley target is 5, rising by one per 100 stages and capped at 15. Because the first
        // volley fires on entry and each period adds one, the total number of volleys equals
        // countWorkTgt.
        unit.boss.countWorkTgt = 5 + Mathf.Min (gs.SelectedStage / 100, 10);
        playSE (GameSE.WARAI);

        bossskill_available_fukuhei = true;
    }
    void gamemain_bossskill_fukuhei (GameSession gs, GameUnit unit)
    {
        // State 0 slides the kunoichi in over SKILL_KUNOICHI_ENTER_TIME, then fires the first
        // volley and switches to state 1.
        if (unit.aiState == 0) {
            for (int i = 0; i < posUnitKunoichiStart.Length; i++) {
                unit.boss.exUnit [i].position = Vector3.Lerp (
                    posUnitKunoichiStart [i],
                    posUnitKunoichi [i],
                    unit.boss.skillProcTime / App.SKILL_KUNOICHI_ENTER_TIME);
            }
            if (unit.boss.skillProcTime > App.SKILL_KUNOICHI_ENTER_TIME) {
                unit.boss.skillProcTime = 0f;
                unit.aiState = 1;
                gamemain_bossskill_fukuhei_newpop (gs, unit);
            }
        } else if (unit.aiState == 1) {
            // くない生存確認と座標操作
            gamemain_bossskill_fukuhei_kunai (gs, unit);

            // Every SKILL_KUNOICHI_FREQUENCY_TIME, one volley is counted. A new one fires only
            // while the count is still below the target.
            if (unit.boss.skillProcTime > App.SKILL_KUNOICHI_FREQUENCY_TIME) {
                unit.boss.skillProcTime = 0f;

                // くない生成回数を消費
                unit.boss.countWork++;

                // 所定回数に達していたら段階終了
                if (unit.boss.countWork >= unit.boss.countWorkTgt) {
                    // After the last volley, the early return leaves skillProcTime unreset, so
                    // this check repeats each frame until every kunai in flight has landed.
                    if (bossskill_kunoichi_kunai.Count > 0) {
                        return;
                    }
                    unit.boss.skillProcTime = 0f;
                    unit.aiState = 2;

                    return;
                }

                // くない打つよー
                gamemain_bossskill_fukuhei_newpop (gs, unit);
            }
        } else if (unit.aiState == 2) {
            // State 2 slides the kunoichi back to their start positions over
            // SKILL_KUNOICHI_EXIT_TIME.
            for (int i = 0; i < posUnitKunoichiStart.Length; i++) {
                unit.boss.exUnit [i].position = Vector3.Lerp (
                    posUnitKunoichi [i],
                    posUnitKunoichiStart [i],
                    unit.boss.skillProcTime / App.SKILL_KUNOICHI_EXIT_TIME);
            }
            if (unit.boss.skillProcTime > App.SKILL_KUNOICHI_EXIT_TIME) {
                // The kunai list is cleared and set to null, and every kunoichi is queued for
                // destruction before the skill is closed in state 3.
                bossskill_kunoichi_kunai.Clear ();
                bossskill_kunoichi_kunai = null;

                for (int i = 0; i < unit.boss.exUnit.Length; i++) {
                    listUnitDestoy.Add (unit.boss.exUnit [i]);
                }
                unit.boss.exUnit = null;

                unit.aiState = 3;
            }
        } else if (unit.aiState == 3) {
            // データの方の初期化は地味に重要なんでやっといてやんす
            bossskill_available_fukuhei = false;

            // スキル終了
            exit_bossskillmode (unit);
        }
    }
    void gamemain_bossskill_fukuhei_newpop (GameSession gs, GameUnit unit)
    {
        GameArrow arrow;
        UnityEngine.Vector2 tgtpos;
        UnityEngine.Vector2 vecpos;
        SkillKunoichiKunai tmp;
        // Every kunai takes its attack value and firing animation from the first kunoichi's master
        // data.
        MasterEnemy eneg = unit.boss.exUnit [0].masterEnemy;

        for (int i = 0; i < unit.boss.exUnit.Length; i++) {
            // くない生成
            arrow = GObject.GameArrow ();
            arrow.Setup (UnitType.ENEMY_ARROW, null);
            arrow.typeParent = UnitType.ENEMY_UNIT;
            // Each kunai starts at its kunoichi plus SKILL_ARROW_POPOFFSET. Its depth comes from
            // the first long-range anchor.
            arrow.position = new Vector3 (
                unit.boss.exUnit [i].position.x + App.SKILL_ARROW_POPOFFSET.x,
                unit.boss.exUnit [i].position.y + App.SKILL_ARROW_POPOFFSET.y,
                posLongRangeAnchor [0].z);
            // くないの情報追加
            arrow.attack = eneg.abillity.attack;

            tmp = new SkillKunoichiKunai ();

            // くノ一情報
            tmp.unitIndex = -1;

            tgtpos = new Vector2 (posUnitKunoichiCastle [i].x, posUnitKunoichiCastle [i].y);
            // The kunai flies straight toward the matching posUnitKunoichiCastle entry, and the
            // normalized offset gives its heading.
            vecpos = new Vector2 (tgtpos.x - arrow.position.x, tgtpos.y - arrow.position.y).normalized;
            // Rightward shots use the right-facing sprite rotated to the heading. Leftward shots
            // use the left-facing sprite rotated by the angle of the reversed vector.
            if (vecpos.x >= 0f) {
                arrow.smSprite.PlayAnim ("kunaiR");
                arrow.collision = new Bounds (arrow.position, App.ARCHER_ARROW_NEAR_COLLISIONBOUNDS);
                arrow.weaponType = WeaponType.KUNAI;
                arrow.transform.localRotation = 
                    Quaternion.Euler (0f, 0f, Mathf.Atan2 (vecpos.y, vecpos.x) * Mathf.Rad2Deg);
                unit.boss.exUnit [i].ChangeAnimation (eneg.animation [(int)UnitAnimationType.ATTACK_LONG], 1);
            } else {
                arrow.smSprite.PlayAnim ("kunaiL");
                arrow.collision = new Bounds (arrow.position, App.ARCHER_ARROW_NEAR_COLLISIONBOUNDS);
                arrow.transform.localRotation = 
                    Quaternion.Euler (0f, 0f, Mathf.Atan2 (-vecpos.y, -vecpos.x) * Mathf.Rad2Deg);
                unit.boss.exUnit [i].ChangeAnimation (eneg.animation [(int)UnitAnimationType.ATTACK_LONG], 1);
            }
            arrow.direction = vecpos;
            arrow.collisionRay = new Ray (Vector3.zero, new Vector3 (vecpos.x, vecpos.y, 0f));
            tmp.arrow = arrow;
            tmp.start = arrow.position;
            // The end point keeps the kunai's own z, so the flight only changes x and y.
            tmp.end = new Vector3 (tgtpos.x, tgtpos.y, arrow.position.z);
            tmp.procTime = 0f;
            bossskill_kunoichi_kunai.AddLast (tmp);
        }
        playSE (GameSE.KUNOICHI_START);
    }
    void gamemain_bossskill_fukuhei_kunai (GameSession gs, GameUnit unit)
    {
        if (bossskill_kunoichi_kunai == null) {
            return;
        }
        // next is read before the node may be removed, because LinkedList.Remove detaches the node
        // and its Next becomes null.
        LinkedListNode<SkillKunoichiKunai> ptr = bossskill_kunoichi_kunai.First;
        while (ptr != null) {
            var next = ptr.Next;

            SkillKunoichiKunai kk = ptr.Value;

            // 位置の操作
            kk.procTime += gs.deltaTime;
            // Vector3.Lerp clamps its factor, so the kunai stops exactly at the target once
            // SKILL_KUNOICHI_KUNAI_TIME is reached.
            kk.arrow.position = Vector3.Lerp (kk.start, kk.end, kk.procTime / App.SKILL_KUNOICHI_KUNAI_TIME);
            // The transform is placed in world space by adding wposGameWorldOrigin to the
            // game-space position.
            kk.arrow.transform.position = new Vector3 (
                kk.arrow.position.x + wposGameWorldOrigin.x,
                kk.arrow.position.y + wposGameWorldOrigin.y,
                kk.arrow.position.z + wposGameWorldOrigin.z );
            
            // 到達したら本陣へダメージを与えて消す
            if (kk.procTime > App.SKILL_KUNOICHI_KUNAI_TIME) {
                playSE (GameSE.DAMAGE);

                // HPを減らす
                gs.frameDamage += kk.arrow.attack;
                // くないを破棄
                GObject.Release (kk.arrow);
                // リストから外す
                bossskill_kunoichi_kunai.Remove (ptr);
            }
            ptr = next;
        }
    }

    // ボススキル「千客万来用」
    bool gamemain_bossskill_hugeship_isuse (GameSession gs, GameUnit unit)
    {
        // The skill is refused while gs.availableHugeShip is set.
        if (gs.availableHugeShip || gs.availableHugeShip) {
            return false;
        }
        return true;
    }
    void gamemain_bossskill_hugeship_initialize (GameSession gs, GameUnit unit)
    {
        // 陣形からセットアップする

        int[] formid;
        if (!MiscSettings.BossSkillExtFormation.TryGetValue (unit.masterEnemy.skill, out formid)) {
            Debug.LogError ("ボス用陣形のデータがMiscSettingに無い:" + unit.masterEnemy.skill);
            return;
        }

        MasterFormation unt = MasterFormation.Get (formid [0]);

        // 大箱用ユニットを生成（むっちゃ簡易版）
        GameUnit gu = gamemain_enemypop_formation (gs, unt, null);
        // The spawned unit's death runs gamemain_enemy_ai_huge_ship_death through intprocDeath.
        gu.intprocDeath = gamemain_enemy_ai_huge_ship_death;

        // ポップ数の調整をするぜ
        gs.popUnitCount -= unt.units.Length;

        // このアニメーションは初歩だけでＡＩを走らせても切っても良さ気。
        gamemain_enemy_ai_initialize (UnitAIPattern.HUGE_SHIP, gu);

        // 黄色味がかった演出にして欲しいって言われてな
        gu.aiPanicTime = 1f;

        gs.availableHugeShip = true;

        // 大箱が残っていたらＨＰを置き換える
        if (gs.hpHugeShip >= 0) {
            gu.hp = gs.hpHugeShip;
        }

        playSE (GameSE.WAVE);
    }
    void gamemain_bossskill_hugeship (GameSession gs, GameUnit unit)
    {
        // The boss leaves skill mode once its own animation ends. The spawned unit stays on the
        // field independently.
        if (!unit.ssSprite.IsAnimationFinished ()) {
            return;
        }

        exit_bossskillmode (unit);
    }
    void gamemain_enemy_ai_huge_ship_death (GameUnit unit)
    {
        App.gameSession.defeatHugeShip = true;
        playSE (GameSE.HOUHEI_DAMAGE);
        // One hit sound plays immediately, and the coroutine adds four more at 0.3-second
        // intervals, five in total over 1.2 seconds.
        StartCoroutine (gamemain_enemy_ai_huge_ship_death_repeat_sound());
    }
    IEnumerator gamemain_enemy_ai_huge_ship_death_repeat_sound()
    {
        int i;
        for( i=0; i < 4; i++ ){
            yield return new WaitForSeconds( 0.3f );
            playSE (GameSE.HOUHEI_DAMAGE);
        }
    }
}
