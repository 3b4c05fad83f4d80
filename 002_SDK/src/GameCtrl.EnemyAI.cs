/*
 * Runs the per-frame AI of enemy units and handles the damage they take. gamemain_enemy_ai walks
 * every enemy lane and sends each unit to a state handler chosen by its attribute (normal, boss,
 * ninja, bonus) and its current AI pattern. It then ticks poison, applies damage held during a
 * pause and expires HP bars. Boss plans are built as ComplexAIQueue entries on
 * unit.boss.actionQueue, and some carry compareFunc callbacks that queue themselves again to keep
 * deciding. Handlers report hits through gamemain_enemy_ai_damageprocess, which covers death,
 * formation panic, statistics, rewards and the HP bar. The near-player cache and the
 * gamemain_unit_ai_collineofs array are shared fields, and the cache must be cleared before each
 * unit is checked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class GameCtrl : MonoBehaviour {

    /// <summary>
    /// Plans a boss turn by queueing states on unit.boss.actionQueue. The skill branch needs a
    /// skill set, a positive ATTACK_SPECIAL weight and a true result from isuse_bossskill. It
    /// queues one or two BACK steps, then ACCUMULATE, then ATTACK_SPECIAL, and counts the use in
    /// gs.countUseBossSkill. Otherwise it starts BACK at once and queues a callback that picks what
    /// follows.
    /// </summary>
    private void gamemain_boss_useskill_action(GameSession gs, GameUnit unit)
    {
        if ((unit.masterEnemy.skill != BossSkillType.INVALID) && (unit.aiWorkPercent[(int)UnitAIPattern.ATTACK_SPECIAL] > 0) && isuse_bossskill(gs, unit))
        {
            BossAIParam.ComplexAIQueue cent;
            
            cent = new BossAIParam.ComplexAIQueue();
            // The int overload of Random.Range excludes the upper bound, so 0 to 49 out of 0 to 99
            // gives an even split between one and two BACK steps.
            if (UnityEngine.Random.Range(0, 100) < 50)
            {
                cent.nextState = UnitAIPattern.BACK;
                unit.boss.actionQueue.Enqueue(cent);
            }
            else
            {
                // The two BACK entries carry val1 1 and then 0. The single-BACK path leaves val1
                // as the new entry holds it.
                cent.nextState = UnitAIPattern.BACK;
                cent.val1 = 1;
                unit.boss.actionQueue.Enqueue(cent);
                cent.nextState = UnitAIPattern.BACK;
                cent.val1 = 0;
                unit.boss.actionQueue.Enqueue(cent);
            }
            cent.nextState = UnitAIPattern.ACCUMULATE;
            // For KILL_KILL the charge time shrinks by BOSSSKILL_KILLKILL_ACCUMTIM_SCALEDOWN per
            // selected stage, and Mathf.Max keeps it from falling below
            // BOSSSKILL_KILLKILL_ACCUMTIM_MAX. With a base of 10, a step of 2 and a floor of 3,
            // stage 2 gives 6 and stage 5 gives 3.
            if (unit.masterEnemy.skill == BossSkillType.KILL_KILL)
            {
                cent.val1 = Mathf.Max(
                    App.BOSSSKILL_KILLKILL_ACCUMTIM_BASE-(gs.SelectedStage*App.BOSSSKILL_KILLKILL_ACCUMTIM_SCALEDOWN),
                    App.BOSSSKILL_KILLKILL_ACCUMTIM_MAX);
            }
            else {
                cent.val1 = App.AI_BOSS_READY_TIME;
            }
            unit.boss.actionQueue.Enqueue(cent);
            // val1 is set back to 0 so the special-attack entry does not carry the accumulate
            // time.
            cent.nextState = UnitAIPattern.ATTACK_SPECIAL;
            cent.val1 = 0;
            unit.boss.actionQueue.Enqueue(cent);
            
            gs.countUseBossSkill++;
        }
        else
        {
            BossAIParam.ComplexAIQueue cent;
            
            cent = new BossAIParam.ComplexAIQueue();
            // The callback chooses a long attack when the ATTACK_LONG weight is positive and an
            // escape otherwise. In both cases it then queues a WALK with the walk period min and
            // max, and it always returns true. The weight test reads the captured unit, while the
            // state change and the queue use dunit.
            cent.compareFunc = ((GameSession dgs, GameUnit dunit) =>
            {
                if (unit.aiWorkPercent[(int)UnitAIPattern.ATTACK_LONG] > 0)
                {
                    gamemain_boss_ai_initialize(UnitAIPattern.ATTACK_LONG, dunit, 0, 0);
                    BossAIParam.ComplexAIQueue cent2  = new BossAIParam.ComplexAIQueue();
                    cent2.nextState = UnitAIPattern.WALK;
                    cent2.val1 = App.AI_BOSS_WALK_PERIOD_MIN;
                    cent2.val2 = App.AI_BOSS_WALK_PERIOD_MAX;
                    dunit.boss.actionQueue.Enqueue(cent2);
                }
                else {
                    gamemain_boss_ai_initialize(UnitAIPattern.ESCAPE, dunit, 0, 0);
                    BossAIParam.ComplexAIQueue cent2 = new BossAIParam.ComplexAIQueue();
                    cent2.nextState = UnitAIPattern.WALK;
                    cent2.val1 = App.AI_BOSS_WALK_PERIOD_MIN;
                    cent2.val2 = App.AI_BOSS_WALK_PERIOD_MAX;
                    dunit.boss.actionQueue.Enqueue(cent2);
                }
                return true;
            });
            unit.boss.actionQueue.Enqueue(cent);
            
            // BACK begins immediately, and the callback queued above stays on the action queue for
            // the next decision.
            gamemain_boss_ai_initialize(UnitAIPattern.BACK, unit, 0, 0);
        }
    }
    
    /// <summary>
    /// Starts the zanzonheigari decision loop only when the boss runs no complex AI, that is when
    /// contAI is NONE. Otherwise it returns false and changes nothing.
    /// </summary>
    private bool gamemain_boss_zanzonheigari_action(GameSession gs, GameUnit unit)
    {
        if (unit.boss.contAI != ComplexAIType.NONE) return false;
        return gamemain_boss_zanzonheigari_delegate(gs, unit);
    }
    
    /// <summary>
    /// Chooses one action per call in priority order. First comes a short attack when an eligible
    /// player unit is within reach, then a long attack when the boss's own line holds any player
    /// unit, then an escape relative to a target, and last a plain walk. Every branch except the
    /// walk queues this same method as compareFunc, so the choice is made again later, while the
    /// walk ends the chain. It returns true in every case.
    /// </summary>
    private bool gamemain_boss_zanzonheigari_delegate(GameSession dgs, GameUnit unit)
    {
        // 近くにプレイヤーユニットがいたら弱攻撃
        if ((unit.aiWorkPercent[(int)UnitAIPattern.ATTACK_SHORT] > 0)
            && (gamemain_boss_zanzonhei_attackshort_aroundenemy(unit) != null)
            )
        {
            gamemain_boss_ai_initialize(UnitAIPattern.ATTACK_SHORT, unit, 0, 0);
            BossAIParam.ComplexAIQueue cent  = new BossAIParam.ComplexAIQueue();
            cent.compareFunc = gamemain_boss_zanzonheigari_delegate;
            unit.boss.actionQueue.Enqueue(cent);
            return true;
        }
        
        // 遠くにプレイヤーが居たら強攻撃
        if ((unit.aiWorkPercent[(int)UnitAIPattern.ATTACK_LONG] > 0)
            && (fieldUnitPlayer[unit.fieldLine].Count > 0))
        {
            gamemain_boss_ai_initialize(UnitAIPattern.ATTACK_LONG, unit, 0, 0);
            BossAIParam.ComplexAIQueue cent  = new BossAIParam.ComplexAIQueue();
            cent.compareFunc = gamemain_boss_zanzonheigari_delegate;
            unit.boss.actionQueue.Enqueue(cent);
            return true;
        }
        
        // ターゲットを決め、逃げる
        GameUnit tgt = gamemain_boss_zanzonheigari_target(dgs, unit);
        if(tgt==null)
        {
            // With no eligible target the boss walks with the walk period min and max. Nothing is
            // queued here, so the decision loop stops.
            gamemain_boss_ai_initialize(UnitAIPattern.WALK, unit, App.AI_BOSS_WALK_PERIOD_MIN, App.AI_BOSS_WALK_PERIOD_MAX);
            return true;
        }
        
        // Escape is set up against the chosen target, and the delegate is queued again to reassess
        // afterwards.
        gamemain_boss_ai_initialize_escapetarget(unit, tgt);
        BossAIParam.ComplexAIQueue cent2  = new BossAIParam.ComplexAIQueue();
        cent2.compareFunc = gamemain_boss_zanzonheigari_delegate;
        unit.boss.actionQueue.Enqueue(cent2);
        return true;
    }
    
    // ターゲットを決める処理
    private GameUnit gamemain_boss_zanzonheigari_target(GameSession gs, GameUnit unit)
    {
        List<GameUnit> target;
        GameUnit p;
        
        int tidx = -1, lidx = -1;
        float maxpos = -1000;
        for(int i=0;i<fieldUnitPlayer.Length;i++)
        {
            target = fieldUnitPlayer[i];
            if(target.Count > 0)
            {
                for(var j=0;j<target.Count;j++)
                {
                    p = target[j];
                    if(p.currentAI == UnitAIPattern.DEATH) continue;
                    if(p.hp <= 0) continue;
                    
                    if(p.collisionMode == UnitCollisionMode.NORMAL)
                    {
                        if(p.masterSoldier.weaponType == WeaponType.BULLET
                        || p.masterSoldier.weaponType == WeaponType.INVALID)
                        {
                            if(maxpos < p.position.x)
                            {
                                maxpos = p.position.x; tidx = j; lidx = i;
                            }
                            
                        }
                    }
                }
            }
        }
        
        // Both indices are set together, so this test only tells whether a candidate was found.
        if(lidx >= 0 && tidx >= 0) return fieldUnitPlayer[lidx][tidx];
        return null;
    }
    
    private GameUnit gamemain_boss_zanzonhei_attackshort_aroundenemy(GameUnit unit)
    {
        // The reach box is the boss's collision box moved AI_ATTACKRANGE_SHORT toward smaller x,
        // at the same size. For example, a center at x 5 with a range of 2 tests a box centred at
        // x 3.
        Bounds rng = new Bounds(unit.collision.center - new Vector3(App.AI_ATTACKRANGE_SHORT, 0, 0), unit.collision.size);
        
        // ±1までの範囲ユニットをチェックする
        gamemain_unit_ai_collineofs[0] = unit.fieldLine;
        gamemain_unit_ai_collineofs[1] = unit.fieldLine - 1;
        gamemain_unit_ai_collineofs[2] = unit.fieldLine + 1;
        
        GameUnit u;
        List<GameUnit> field;
        int i;

        // Lines are checked in the order own, lower, upper through the shared
        // gamemain_unit_ai_collineofs array. Indices outside 0 to posGateLine.Length - 1 are
        // skipped, so posGateLine sets the line count. The first intersecting unit wins, and
        // unlike gamemain_unit_ai_check_aroundenemy nothing is cached.
        for (int findex = 0; findex < 3; findex++)
        {
            if (gamemain_unit_ai_collineofs[findex] < 0) continue;
            if (gamemain_unit_ai_collineofs[findex] >= posGateLine.Length) continue;

            field = fieldUnitPlayer[gamemain_unit_ai_collineofs[findex]];
            for (i = 0; i < field.Count; i++)
            {
                u = field[i];
                if (u.currentAI == UnitAIPattern.DEATH) continue;
                if (u.hp <= 0) continue;

                if (u.collisionMode == UnitCollisionMode.NORMAL)
                {
                    // Only units armed with BULLET or INVALID weapons count, the same filter as
                    // gamemain_boss_zanzonheigari_target.
                    if (u.masterSoldier.weaponType == WeaponType.BULLET
                        || u.masterSoldier.weaponType == WeaponType.INVALID)
                    {
                        if (rng.Intersects(u.collision))
                        {
                            return u;
                        }
                    }
                }
            }
        }
        return null;
    }
    
    /// <summary>
    /// Per-frame driver for every enemy unit. Each unit is dispatched by attribute and pattern,
    /// then poison is ticked. During a pause, units without pauseIgnore only have pending damage
    /// applied. HP bar timers count down for all units.
    /// </summary>
    private void gamemain_enemy_ai(GameSession gs)
    {
        GameUnit unit;
        int lidx;
        int uidx;
        int uctidx;
        List<GameUnit> lane;
        // The pause flag is read once, so a pause change made by a handler takes effect on the
        // next frame.
        bool isp = this.isGamePauseUnit;
        
        for(lidx=0;lidx<fieldUnitEnemy.Length;lidx++)
        {
            lane = fieldUnitEnemy[lidx];
            // The count is taken before the loop, so units a handler adds to this lane are first
            // visited on the next frame.
            uctidx = lane.Count;
            if(uctidx <= 0) continue;
        
            for(uidx=0;uidx<uctidx;uidx++)
            {
                unit = lane[uidx];
                
                // Units run normally when the game is not paused or when pauseIgnore is set. The
                // expression reduces to !isp || unit.pauseIgnore.
                if (!isp || (isp && unit.pauseIgnore))
                {
                    unit.aiContTime += gs.deltaTime;
                    
                    // The near-player cache used by gamemain_unit_ai_check_aroundenemy holds one
                    // answer and is not keyed by unit, so it is cleared for each unit.
                    work_enemy_ai_nearplayer_check_done = false;
                    work_enemy_ai_nearplayer = null;
                    
                    UnitAttributeType ua = unit.masterEnemy.attribute;
                    
                    // NORMAL and BOSS form one if/else chain, and NINJA and BONUS form a second.
                    // Because ua holds one value, at most one handler set runs. Patterns that
                    // reach no handler, such as ATTACK_SPECIAL and FUKUHEI here, do nothing this
                    // frame.
                    if (ua == UnitAttributeType.NORMAL)
                    {
                        switch (unit.currentAI)
                        {
                        case UnitAIPattern.WALK:
                            gamemain_enemy_ai_walk(gs, unit);
                            break;
                        case UnitAIPattern.ATTACK_SHORT:
                            gamemain_enemy_ai_attack_short(gs, unit);
                            break;
                        case UnitAIPattern.ATTACK_LONG:
                            gamemain_enemy_ai_attack_long(gs, unit);
                            break;
                        case UnitAIPattern.ATTACK_SPECIAL:
                            break;
                        case UnitAIPattern.DEFENSE:
                            gamemain_enemy_ai_defense(gs, unit);
                            break;
                        case UnitAIPattern.ESCAPE:
                            gamemain_enemy_ai_escape(gs, unit);
                            break;
                        case UnitAIPattern.PANIC:
                            gamemain_enemy_ai_panic(gs, unit);
                            break;
                        case UnitAIPattern.ACCUMULATE:
                            gamemain_enemy_ai_accumulate(gs, unit);
                            break;
                        case UnitAIPattern.ATTACK_FREQUENCYWAIT:
                            gamemain_enemy_ai_frequencywait(gs, unit);
                            break;
                        case UnitAIPattern.DAMAGE:
                            gamemain_enemy_ai_damage(gs, unit);
                            break;
                        case UnitAIPattern.DEATH:
                            gamemain_enemy_ai_death(gs, unit);
                            break;
                        case UnitAIPattern.HUGE_SHIP:
                            gamemain_enemy_ai_huge_ship(gs, unit);
                            break;
                        case UnitAIPattern.FUKUHEI:
                            break;
                        }
                    }
                    else if (ua == UnitAttributeType.BOSS)
                    {
                        switch (unit.currentAI)
                        {
                        case UnitAIPattern.WALK:
                            gamemain_boss_ai_walk(gs, unit);
                            break;
                        case UnitAIPattern.ATTACK_SHORT:
                            gamemain_boss_ai_attack_short(gs, unit);
                            break;
                        case UnitAIPattern.ATTACK_LONG:
                            gamemain_boss_ai_attack_long(gs, unit);
                            break;
                        case UnitAIPattern.ATTACK_SPECIAL:
                            gamemain_boss_ai_attack_special(gs, unit);
                            break;
                        case UnitAIPattern.DEFENSE:
                            gamemain_boss_ai_defense(gs, unit);
                            break;
                        case UnitAIPattern.ESCAPE:
                        // ESCAPE and BACK share the boss escape handler.
                        case UnitAIPattern.BACK:
                            gamemain_boss_ai_escape(gs, unit);
                            break;
                        case UnitAIPattern.PANIC:
                            break;
                        case UnitAIPattern.ACCUMULATE:
                            gamemain_boss_ai_accumulate(gs, unit);
                            break;
                        case UnitAIPattern.ATTACK_FREQUENCYWAIT:
                            gamemain_boss_ai_frequencywait(gs, unit);
                            break;
                        case UnitAIPattern.DAMAGE:
                            gamemain_boss_ai_damage(gs, unit);
                            break;
                        case UnitAIPattern.DEATH:
                            gamemain_boss_ai_death(gs, unit);
                            break;
                        case UnitAIPattern.FIRSTWALK:
                            gamemain_boss_ai_firstwalk(gs, unit);
                            break;
                        }
                        
                        // 並列スキル処理
                        if (unit.boss.parallelproc != null)
                        {
                            unit.boss.parallelproc(gs, unit, BossAIParam.ParallelMode.NORMAL);
                        }
                    }
                    
                    // ここから各種敵AI
                    if (ua == UnitAttributeType.NINJA)
                    {
                        // Ninjas reuse the normal enemy handlers, except for walk, long attack and
                        // the wait between attacks.
                        switch (unit.currentAI)
                        {
                        case UnitAIPattern.WALK:
                            gamemain_enemyninja_ai_walk(gs, unit);
                            break;
                        case UnitAIPattern.ATTACK_SHORT:
                            gamemain_enemy_ai_attack_short(gs, unit);
                            break;
                        case UnitAIPattern.ATTACK_LONG:
                            gamemain_enemyninja_ai_attack_long(gs, unit);
                            break;
                        case UnitAIPattern.ATTACK_SPECIAL:
                            break;
                        case UnitAIPattern.DEFENSE:
                            gamemain_enemy_ai_defense(gs, unit);
                            break;
                        case UnitAIPattern.ESCAPE:
                            gamemain_enemy_ai_escape(gs, unit);
                            break;
                        case UnitAIPattern.PANIC:
                            gamemain_enemy_ai_panic(gs, unit);
                            break;
                        case UnitAIPattern.ACCUMULATE:
                            gamemain_enemy_ai_accumulate(gs, unit);
                            break;
                        case UnitAIPattern.ATTACK_FREQUENCYWAIT:
                            gamemain_enemyninja_ai_frequencywait(gs, unit);
                            break;
                        case UnitAIPattern.DAMAGE:
                            gamemain_enemy_ai_damage(gs, unit);
                            break;
                        case UnitAIPattern.DEATH:
                            gamemain_enemy_ai_death(gs, unit);
                            break;
                        case UnitAIPattern.HUGE_SHIP:
                            gamemain_enemy_ai_huge_ship(gs, unit);
                            break;
                        case UnitAIPattern.FUKUHEI:
                            break;
                        }
                    }
                    else if (ua == UnitAttributeType.BONUS)
                    {
                        // Bonus units only handle WALK, DAMAGE, DEATH and HIME_GOAL, and any other
                        // pattern leaves them idle.
                        switch (unit.currentAI)
                        {
                        case UnitAIPattern.WALK:
                            gamemain_bonus_ai_walk(gs, unit);
                            break;
                        case UnitAIPattern.DAMAGE:
                            gamemain_bonus_ai_damage(gs, unit);
                            break;
                        case UnitAIPattern.DEATH:
                            gamemain_bonus_ai_death(gs, unit);
                            break;
                        case UnitAIPattern.HIME_GOAL:
                            gamemain_bonus_ai_goal(gs, unit);
                            break;
                        }
                    }
                    
                    // 毒状態の場合
                    if (unit.condPoison.enabled)
                    {
                        // Poison deals damage once per full second of built-up time and keeps the
                        // remainder. For example, 0.9 plus a 0.2 frame gives 1.1, so one tick of
                        // damage lands and 0.1 carries over. Only one tick lands per frame even
                        // when more than a second has built up.
                        unit.condPoison.contTime += gs.deltaTime;
                        if (unit.condPoison.contTime >= 1.0f)
                        {
                            unit.condPoison.contTime -= 1.0f;
                            // Bosses get poison with dmgthru true and other units with false, both
                            // passing the poison amount as directdamage. On the enemy path a
                            // positive amount skips the DAMAGE state and counts a kill under
                            // defeatUnitPoison. A value of zero or less applies the pending
                            // unit.damage instead.
                            if (ua == UnitAttributeType.BOSS)
                            {
                                gamemain_boss_ai_damageprocess(gs, unit, true, unit.condPoison.damage);
                            }
                            else {
                                gamemain_enemy_ai_damageprocess(gs, unit, false, unit.condPoison.damage);
                            }
                        }
                        // When effectTime runs out, the poison is reset and its effect sprite, if
                        // any, is passed to GObject.ReleaseEffect and cleared.
                        unit.condPoison.effectTime -= gs.deltaTime;
                        if (unit.condPoison.effectTime <= 0)
                        {
                            unit.ResetPoisonCondition();
                            if (unit.smEffect != null)
                            {
                                GObject.ReleaseEffect(unit.smEffect.GetComponent<PackedSprite>());
                                unit.smEffect = null;
                            }
                        }
                    }
                    //end of if(isp == false || (isp && unit.pauseIgnore))
                    
                }
                else if (unit.damage > 0)
                {
                    // ポーズ中のダメージ
                    if (unit.masterEnemy.attribute == UnitAttributeType.BOSS) {
                        // Pending damage is still applied during a pause. The -1 sends it through
                        // the unit.damage path of the damage process.
                        gamemain_boss_ai_damageprocess(gs, unit, true, -1);
                    } else {
                        gamemain_enemy_ai_damageprocess(gs, unit, false, -1);
                    }
                }
                
                // The HP bar countdown runs even while paused. When smProgressHPTime reaches zero
                // the bar is released and smProgressHP cleared, and
                // gamemain_enemy_ai_damageprocess creates a new bar on the next hit.
                if (unit.smProgressHP != null) {
                    unit.smProgressHPTime -= gs.deltaTime;
                    if (unit.smProgressHPTime <= 0)
                    {
                        var p = unit.smProgressHP.GetComponent<GameStatusProgress>();
                        GObject.Release(p);
                        unit.smProgressHP = null;
                    }
                }
            }
        }
        
        // The cache is cleared after the loop so that a later caller does not get the last enemy's
        // answer.
        work_enemy_ai_nearplayer_check_done = false;
        work_enemy_ai_nearplayer = null;
    }
    
    /// <summary>
    /// Returns the first living, non-bonus, NORMAL-collision opponent whose collision box meets a
    /// box shifted AI_ATTACKRANGE_SHORT ahead of the unit. For enemies the shift is toward smaller
    /// x, and for player units toward larger x. Lines are checked own, lower, upper. The answer,
    /// including null, stays cached until work_enemy_ai_nearplayer_check_done is cleared, so the
    /// flag must be cleared before asking about another unit.
    /// </summary>
    private GameUnit gamemain_unit_ai_check_aroundenemy(GameUnit unit)
    {
        // キャッシュ利用
        if (this.work_enemy_ai_nearplayer_check_done == true)
        {
            return this.work_enemy_ai_nearplayer;
        }
        
        Bounds rng;
        GameUnit u;
        List<GameUnit> field;
        List<GameUnit>[] collides;

        if (unit.group == UnitGroup.ENEMY)
        {
            // 敵ユニットの場合
            collides = fieldUnitPlayer;
            rng = new Bounds(unit.collision.center - new Vector3(App.AI_ATTACKRANGE_SHORT, 0, 0), unit.collision.size);
        }
        else
        {
            // 味方ユニットの場合
            collides = fieldUnitEnemy;
            rng = new Bounds(unit.collision.center + new Vector3(App.AI_ATTACKRANGE_SHORT, 0, 0), unit.collision.size);
        }
        int i;
        
        // ±1までの範囲ユニットをチェックする
        gamemain_unit_ai_collineofs[0] = unit.fieldLine;
        gamemain_unit_ai_collineofs[1] = unit.fieldLine - 1;
        gamemain_unit_ai_collineofs[2] = unit.fieldLine + 1;

        for (int findex = 0; findex < 3; findex++)
        {
            if (gamemain_unit_ai_collineofs[findex] < 0) continue;
            if (gamemain_unit_ai_collineofs[findex] >= posGateLine.Length) continue;
            field = collides[gamemain_unit_ai_collineofs[findex]];
            for (i = 0; i < field.Count; i++)
            {
                u = field[i];
                if (u.currentAI == UnitAIPattern.DEATH) continue;
                if (u.hp <= 0) continue;
                // The null test lets units without a masterEnemy pass this filter.
                if ((u.masterEnemy != null) && (u.masterEnemy.attribute == UnitAttributeType.BONUS)) continue;

                if (u.collisionMode == UnitCollisionMode.NORMAL)
                {
                    if (rng.Intersects(u.collision))
                    {
                        this.work_enemy_ai_nearplayer_check_done = true;
                        this.work_enemy_ai_nearplayer = u;
                        return this.work_enemy_ai_nearplayer;
                    }
                }
            }
        }
        this.work_enemy_ai_nearplayer_check_done = true;
        this.work_enemy_ai_nearplayer = null;
        return this.work_enemy_ai_nearplayer;
    }

    /// <summary>
    /// Finds the nearest player arrow this unit should react to, or returns null. distanceSq gets
    /// the squared distance, or 100000000 when no arrow qualifies, so arrows 10000 units or more
    /// away are never chosen. Arrows count when their weaponType is ARROW or later in the enum, and
    /// BULLET also counts for NAGINATA units. Distance is measured to the point at the unit's x and
    /// its y plus its collision height.
    /// </summary>
    private GameArrow gamemain_enemy_ai_check_aroundarrow(GameUnit unit, out float distanceSq)
    {
        float dist = 100000000, _d;
        LinkedListNode<GameArrow> first = arrowPlayer.First;
        GameArrow result = null, v;
        if (arrowPlayer.Count > 0)
        {
            for (; first != null; first = first.Next)
            {
                v = first.Value;
                if (v.weaponType >= WeaponType.ARROW || (v.weaponType == WeaponType.BULLET && unit.masterEnemy.weaponType == WeaponType.NAGINATA))
                {
                    Vector2 _uv;
                    _uv.x = unit.position.x - v.position.x;
                    _uv.y = unit.position.y + unit.collision.size.y - v.position.y;
                    _d = Vector2.SqrMagnitude(_uv);
                    if (_d < dist)
                    {
                        dist = _d;
                        result = v;
                    }
                }
            }
            distanceSq = dist;
            return result;
        }
        distanceSq = dist;
        return null;
    }
    
    /// <summary>
    /// Applies damage to a non-boss enemy and handles death, rewards and the HP bar. With
    /// directdamage of zero or less it takes the pending unit.damage, but only when collisionMode
    /// is at most PLAYERATTACKONLY in enum order. Otherwise the pending damage is dropped and the
    /// method returns before touching the bar. A positive directdamage is subtracted as is and
    /// leaves unit.damage untouched.
    /// </summary>
    private void gamemain_enemy_ai_damageprocess(GameSession gs, GameUnit unit, bool dmgthru, int directdamage)
    {
        // A unit already at zero HP is ignored, so death handling runs only once.
        if (unit.hp <= 0) return;
        float oldhp = (float)unit.hp;

        if (directdamage <= 0)
        {
            if (unit.collisionMode <= UnitCollisionMode.PLAYERATTACKONLY)
            {
                unit.hp -= unit.damage;
                unit.damage = 0;
            }
            else
            {
                unit.damage = 0;
                return;
            }
        }
        else
        {
            unit.hp -= directdamage;
        }

        if (unit.hp <= 0)
        {
            // HP is clamped at zero before the death callback, the DEATH state and the condition
            // resets run.
            unit.hp = 0;

            if (unit.intprocDeath != null)
            {
                unit.intprocDeath(unit);
            }

            gamemain_enemy_ai_initialize(UnitAIPattern.DEATH, unit);
            unit.ResetPoisonCondition();
            unit.ResetFlameCondition();

            // When a formation leader dies, every other living NORMAL-collision unit with the same
            // popIndex in any lane loses its formation bonus and panics. The leader is told apart
            // by id and skipped. The formation counts as defeated, and also as completely defeated
            // when no such survivor was found.
            if (unit.type == UnitType.ENEMY_UNIT_FORMATIONBOSS)
            {
                // 編隊を組んでいる場合
                int id = unit.id;
                int poi = unit.popIndex;
                List<GameUnit> field;
                GameUnit u;
                int i;
                int lidx;
                int ct;
                int survivorct = 0;

                for (lidx = 0; lidx < fieldUnitEnemy.Length; lidx++)
                {
                    field = fieldUnitEnemy[lidx];
                    ct = field.Count;
                    if (ct <= 0) continue;

                    for (i = 0; i < ct; i++)
                    {
                        u = field[i];
                        if (u.popIndex != poi)
                        {
                            continue;
                        }
                        if (u.currentAI == UnitAIPattern.DEATH) continue;
                        if (u.collisionMode != UnitCollisionMode.NORMAL) continue;

                        if (u.id == id) continue;

                        u.SetupFormationBonus(null);

                        gamemain_enemy_ai_initialize(UnitAIPattern.PANIC, u);
                        survivorct++;
                    }
                }
                
                gs.statistics.defeatFormation += 1;
                if(survivorct <= 0) gs.statistics.defeatFormationComplete += 1;
            }

            gs.statistics.defeatUnit += 1;
            
            gamemain_addscore(gs, unit);

            // Kill attribution checks direct damage first, so a poison kill counts as poison
            // whatever lastDamageWeapon holds. Otherwise ARROW-or-later weapons count as archer
            // and BULLET as teppou, and other weapons add to no weapon counter.
            if (directdamage > 0)
            {
                gs.statistics.defeatUnitPoison += 1;
            }
            else if (unit.lastDamageWeapon >= WeaponType.ARROW)
            {
                gs.statistics.defeatUnitArcher += 1;
            }
            else if (unit.lastDamageWeapon == WeaponType.BULLET)
            {
                gs.statistics.defeatUnitTeppou += 1;
            }

            if (unit.masterEnemy.attribute != UnitAttributeType.BONUS)
            {
                gs.exp += unit.masterEnemy.exp;
                // Soft currency is scaled by gs.archerModSoftCurrency and truncated by the int
                // cast, so 15 times 1.5 gives 22.5 and is credited as 22. Bonus enemies give no
                // exp and no currency.
                gs.frameSoftCurrency += (int)(((float)unit.masterEnemy.currency.softCurrency) * gs.archerModSoftCurrency);
                gs.bonusCurrency.softCurrency += (int)(((float)unit.masterEnemy.currencyBonus.softCurrency) * gs.archerModSoftCurrency);
            }
        }
        else
        {
            // ダメージのユニット共通処理
            if (!dmgthru && unit.aiPanicTime <= 0 && directdamage <= 0)
            {
                // A survivor enters DAMAGE only when dmgthru is false, it is not panicking
                // (aiPanicTime at or below zero) and the hit came from pending damage.
                gamemain_enemy_ai_initialize(UnitAIPattern.DAMAGE, unit);
            }
        }
        
        // The bar shows HP over ability HP plus formationHP. With a maximum of 100 plus 20, 90 HP
        // before the hit and a hit of 30, the ratio goes from 0.75 to 0.5.
        var newhp = ((float)unit.hp / (unit.abillity.hp + unit.formationHP));
        
        // ユニット体力処理
        if (unit.smProgressHP == null)
        {
            // A new bar starts at the pre-hit ratio before RefreshDirect applies the new one. Each
            // hit also restarts smProgressHPTime, which gamemain_enemy_ai counts down to release
            // the bar.
            GameStatusProgress prog = GObject.GameStatusProgress();
            unit.smProgressHP = prog.transform;
            var rate = oldhp / (unit.abillity.hp + unit.formationHP);
            prog.SetProgressFromTo(rate, rate);
        }
        unit.smProgressHPTime = App.UI_PROGRESSVIEW_HP_TIME;
        
        GameStatusProgress pv = unit.smProgressHP.GetComponent<GameStatusProgress>();
        pv.RefreshDirect(newhp);
    }
    
    /// <summary>
    /// Plays the long-attack start sound by weapon. BULLET and AKECHIBULLET share TEPPOU_START,
    /// FIREARROW and FIREARROW2 share HIYA_START, and any other weapon plays YA_START.
    /// </summary>
    private void gamemain_seplay_enemy_longattack(GameUnit unit)
    {
        if (unit.masterEnemy.weaponType == WeaponType.BULLET)
        {
            playSE(GameSE.TEPPOU_START);
        }
        else if (unit.masterEnemy.weaponType == WeaponType.FIREARROW)
        {
            playSE(GameSE.HIYA_START);
        }
        else if (unit.masterEnemy.weaponType == WeaponType.FIREARROW2)
        {
            playSE(GameSE.HIYA_START);
        }
        else if (unit.masterEnemy.weaponType == WeaponType.AKECHIBULLET)
        {
            playSE(GameSE.TEPPOU_START);
        }
        else { playSE(GameSE.YA_START); }
    }
    
    /// <summary>
    /// Drives the ninja entry. While aiUnitState is 0, aiState runs through 0 fly in, 1 landing, 2
    /// wait for the landing animation and 3 handoff. After that, this walk state only handles
    /// pending damage or switches to a long attack with PLAYERATTACKONLY collision.
    /// </summary>
    private void gamemain_enemyninja_ai_walk(GameSession gs, GameUnit unit)
    {
        if (unit.aiUnitState == 0)
        {
            if (unit.aiState == 0) {
                // Right of posRightAnchor the timer is held at zero, so flight time counts only
                // after the ninja passes the anchor. Exactly at the anchor neither test applies.
                if (unit.position.x > posRightAnchor.x) {
                    unit.aiContTime = 0;
                }
                if (unit.position.x < posRightAnchor.x) {
                    // A hit or the end of the flight time starts the landing. Damage is applied
                    // with dmgthru true, the unit becomes INVISIBLE, and aiWorkPos switches from
                    // wave parameters to the landing start point.
                    if (unit.damage > 0 || unit.aiContTime >= unit.aiContTgtTime) {
                        if (unit.damage > 0) {
                            gamemain_enemy_ai_damageprocess(gs, unit, true, 0);
                        }

                        unit.collisionMode = UnitCollisionMode.INVISIBLE;
                        
                        unit.aiState = 1;
                        unit.aiWorkPos = unit.position;
                        unit.aiContTime = 0;
                        
                        string anim1 = unit.masterEnemy.animation[(int)UnitAnimationType.ESCAPE];
                        if (anim1 != null) {
                            unit.ChangeAnimation(anim1, 1);
                        }
                        return;
                    }
                }
                
                // aiContTgtTime is drawn again between AI_NINJA_FLYINGTIME_MIN and
                // AI_NINJA_FLYINGTIME_MAX on every frame the ninja keeps flying, so the next check
                // uses a fresh value.
                unit.aiContTgtTime = UnityEngine.Random.Range(App.AI_NINJA_FLYINGTIME_MIN, App.AI_NINJA_FLYINGTIME_MAX);

                unit.position.x -= (unit.abillity.speed + unit.formationSpeed) * gs.deltaTime;
                // Height follows a sine wave around posUnitNinjaStart.y, with aiWorkPos.x as the
                // angle rate in degrees per second and aiWorkPos.y as the amplitude. With a rate
                // of 90 and an amplitude of 0.5, one second past the anchor gives sin 90° = 1, so
                // y is the start plus 0.5.
                unit.position.y = posUnitNinjaStart.y + Mathf.Sin((unit.aiContTime * unit.aiWorkPos.x) * Mathf.Deg2Rad) * unit.aiWorkPos.y;
                if (unit.position.x < posUnitNinjaLimit.x) {
                    unit.position.x = posUnitNinjaLimit.x;
                }

                unit.collision.center = new Vector3(
                    unit.position.x, unit.position.y + unit.collision.size.y / 2f,
                    unit.position.z);
            }
            else if (unit.aiState == 1) {
                // tim is the landing progress through the escape animation frames af_escape_b to
                // af_escape_e. Reaching the end frame, or the animation finishing, pins it at 1
                // and moves to state 2.
                float tim = (unit.ssSprite.AnimFrame - unit.masterEnemy.af_escape_b) / (unit.masterEnemy.af_escape_e - unit.masterEnemy.af_escape_b);
                if (unit.masterEnemy.af_escape_e <= unit.ssSprite.AnimFrame || unit.ssSprite.IsAnimationFinished()) {
                    tim = 1;
                    unit.aiState = 2;
                }
                
                // The landing point is AI_NINJA_FLYING_LANDINGDISTANCE left of the start, at the
                // lane gate's y, and x never goes left of the gate. With a start x of 10 and a
                // distance of 4, halfway gives x 8 and the end gives x 6.
                Vector2 dp = new Vector2(unit.aiWorkPos.x - App.AI_NINJA_FLYING_LANDINGDISTANCE, posGateLine[unit.fieldLine].y);
                Vector2 work = Vector2.Lerp(unit.aiWorkPos, dp, tim);
                if (work.x < posGateLine[unit.fieldLine].x) {
                    work.x = posGateLine[unit.fieldLine].x;
                }

                unit.position = new Vector3(work.x, work.y, unit.position.z);

                unit.collision.center = new Vector3(
                    work.x, work.y + unit.collision.size.y / 2f,
                    unit.position.z);
            }
            else if (unit.aiState == 2) {
                // State 2 waits for the landing animation to finish, then restores NORMAL
                // collision and the WALK1 animation and hands over to aiUnitState 1.
                if (unit.ssSprite.IsAnimationFinished() == false) return;

                string anim2 = unit.masterEnemy.animation[(int)UnitAnimationType.WALK1];
                if (anim2 != null) {
                    unit.ChangeAnimation(anim2, 1);
                }
                unit.aiState = 3;
                unit.aiUnitState = 1;
                unit.collisionMode = UnitCollisionMode.NORMAL;
            }
            else {
                unit.aiUnitState = 1;
            }
        }
        else {
            // After landing, pending damage goes through the normal path, which can put the ninja
            // into DAMAGE. Otherwise it starts a long attack. Collision is set after the state
            // change, so PLAYERATTACKONLY is the value left in place.
            if (unit.damage > 0) {
                gamemain_enemy_ai_damageprocess(gs, unit, false, 0);
            }
            else {
                // 通常AI
                gamemain_enemy_ai_initialize(UnitAIPattern.ATTACK_LONG, unit);

                unit.collisionMode = UnitCollisionMode.PLAYERATTACKONLY;
            }
        }
    }
    
    /// <summary>
    /// Fires three shots. The first comes when the attack animation reaches af_attack2 or finishes,
    /// then one more every AI_NINJA_CONTATTACK_PERIOD while aiState is 1 or 2. In state 3 it waits
    /// for the animation to end, clears aiReattackTime, moves to ATTACK_FREQUENCYWAIT and restores
    /// NORMAL collision.
    /// </summary>
    private void gamemain_enemyninja_ai_attack_long(GameSession gs, GameUnit unit)
    {
        // Pending damage is applied with dmgthru true, so the attack is not broken off into the
        // DAMAGE state.
        if (unit.damage > 0)
        {
            gamemain_enemy_ai_damageprocess(gs, unit, true, 0);
        }

        if (unit.aiState == 0)
        {
            if (unit.masterEnemy.af_attack2 <= unit.ssSprite.AnimFrame || unit.ssSprite.IsAnimationFinished())
            {
                // 攻撃用アニメーション終了/Attack animation end

                gamemain_arrow_enemy_newpop(gs, unit, -1, unit.masterEnemy.weaponType);
                // These shots always play YA_START instead of the weapon-based sound chosen in
                // gamemain_seplay_enemy_longattack.
                playSE(GameSE.YA_START);

                unit.aiContTime = 0;
                unit.aiState++;
            }
        }
        else if (unit.aiState >= 1 && unit.aiState <= 2)
        {
            if (unit.aiContTime >= App.AI_NINJA_CONTATTACK_PERIOD)
            {
                // 追加攻撃/Added attack

                gamemain_arrow_enemy_newpop(gs, unit, -1, unit.masterEnemy.weaponType);
                playSE(GameSE.YA_START);

                unit.aiContTime = 0;
                unit.aiState++;
            }
        }
        else
        {
            if (!unit.ssSprite.IsAnimationFinished())
            {
                // 追加攻撃を待つ時間/Time to wait for additional attack
                return;
            }

            unit.aiReattackTime = 0;
            gamemain_enemy_ai_initialize(UnitAIPattern.ATTACK_FREQUENCYWAIT, unit);

            unit.collisionMode = UnitCollisionMode.NORMAL;
        }
    }
    
    /// <summary>
    /// Waits until aiReattackTime reaches ability.frequency seconds, then starts another long
    /// attack with PLAYERATTACKONLY collision, so ninjas cycle between the long attack and this
    /// wait. When damage is pending it goes through the normal path instead, and the timer does not
    /// advance on that frame.
    /// </summary>
    private void gamemain_enemyninja_ai_frequencywait(GameSession gs, GameUnit unit)
    {
        if (unit.damage > 0)
        {
            gamemain_enemy_ai_damageprocess(gs, unit, false, 0);
        }
        else {
            unit.aiReattackTime += gs.deltaTime;
            if (unit.aiReattackTime < unit.abillity.frequency) {
                // アニメーション終了してから少し待機/Wait a while after the animation is over
                
            } else {
                // 長距離攻撃のあとは短距離攻撃をしない仕様へ
                gamemain_enemy_ai_initialize(UnitAIPattern.ATTACK_LONG, unit);

                unit.collisionMode = UnitCollisionMode.PLAYERATTACKONLY;
            }
        }
    }
}
