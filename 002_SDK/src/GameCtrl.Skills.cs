/*
 * Runs the per-frame state machines of the skill cards and the stage-clear sequence for the game
 * controller. Each skill keeps its phase, timers and scratch positions in its SkillDeckStatus. An
 * initialize method builds that skill's units and sets status 0 and procTime 0. The matching
 * per-frame method then moves the units through entry, performance and exit using gs.deltaTime,
 * and finally hands control back through exit_skillmode and close_skillmode. The kunoichi skill
 * also keeps its target ranking and the kunai in flight in two instance fields, which its three
 * methods share between initialization and exit. StateStageClear runs the result, statistics,
 * achievement, saving and upload steps in that order before playing the clear cut-in and returning
 * to the menu.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class GameCtrl : MonoBehaviour
{
    /// <summary>スキル用：くの一のターゲットスコア</summary>
    private List<SkillKunoichiScore> skill_kunoichi_score;
    /// <summary>スキル用：くの一のクナイ管理</summary>
    private LinkedList<SkillKunoichiKunai> skill_kunoichi_kunai;

    /// <summary>姫スキルの処理</summary>
    private void gamemain_skill_general(GameSession gs, SkillDeckStatus sds)
    {
        // The int status is read as a general-skill phase. ENTER and EXIT slide unit 0 between
        // posUnitGeneralStart and posUnitGeneral. PERFORMANCE waits for the TIME ability. The two
        // INTERUPT states are reached only when other code writes them into status.
        switch ((SkillStatusGeneral)sds.status)
        {
        case SkillStatusGeneral.ENTER:
            // Vector3.Lerp clamps its fraction to 0..1, so once procTime passes the entry time the
            // unit simply stays at the end point until the branch below fires.
            sds.procTime += gs.deltaTime;
            sds.units[0].position = Vector3.Lerp(posUnitGeneralStart, posUnitGeneral, sds.procTime / App.SKILL_GENERAL_ENTER_TIME);
            if (sds.procTime > App.SKILL_GENERAL_ENTER_TIME)
            {
                // The time past the limit is subtracted rather than zeroed, so the overshoot
                // carries into the next phase. For example, if the limit is 0.5 and procTime is
                // 0.52, PERFORMANCE starts at 0.02.
                sds.procTime -= App.SKILL_GENERAL_ENTER_TIME;
                sds.status = (int)SkillStatusGeneral.PERFORMANCE;
                sds.units[0].position = posUnitGeneral;
                // The unit was ignoring pause during the entry slide. From here it pauses with the
                // rest of the field, and the game units, arrows and princess effect are turned
                // back on at the same moment.
                sds.units[0].pauseIgnore = false;
                
                MasterSkill dataMasterSkill = MasterSkill.Get(sds.skill_id);
                sds.units[0].ChangeAnimation(dataMasterSkill.animation[(int)UnitAnimationType.ATTACK_SHORT], 0);
                isGamePauseUnit = false;
                gamemain_enable_gameunit();
                gamemain_arrow_enable();
                playSE(GameSE.HIME_SHOUT);
                gamemain_playerefx_enable();
                
                // The skill's abilities are refreshed only after the princess arrives, so values
                // such as POWER_UP that GameSession holds apply from the performance phase on.
                gs.UpdateSkillAbillity();
            }
            break;
        
        case SkillStatusGeneral.PERFORMANCE:
            // The performance clock stops while units are paused, so a pause from another skill
            // lengthens this one in real time.
            if (!isGamePauseUnit)
            {
                sds.procTime += gs.deltaTime;
            }
            // The TIME ability is used as the length of the performance phase in seconds.
            if (sds.procTime > sds.skillAbillity[(int)SkillAbillityType.TIME])
            {
                sds.units[0].position = posUnitGeneral;
                sds.procTime -= sds.skillAbillity[(int)SkillAbillityType.TIME];
                sds.status = (int)SkillStatusGeneral.EXIT;
                
                MasterSkill dataMasterSkill = MasterSkill.Get(sds.skill_id);
                sds.units[0].ChangeAnimation(dataMasterSkill.animation[(int)UnitAnimationType.WALK2], 0);
                // exit_skillmode is called when the exit walk begins, not when it ends.
                // close_skillmode is left for the end of the EXIT phase.
                exit_skillmode(sds);
            }
            break;
        
        case SkillStatusGeneral.EXIT:
            sds.procTime += gs.deltaTime;
            sds.units[0].position = Vector3.Lerp(posUnitGeneral, posUnitGeneralStart, sds.procTime / App.SKILL_GENERAL_ENTER_TIME);
            if (sds.procTime > App.SKILL_GENERAL_EXIT_TIME)
            {
                gamemain_playerefx_disable();
                close_skillmode(sds);
            }
            break;
        
        
        case SkillStatusGeneral.INTERUPT_CANCEL:
            // Status -1 matches no case in this switch, so later calls do nothing for this deck
            // entry. close_skillmode is not called on this path.
            sds.status = -1;
            sds.procTime = 0;
            sds.units[0].StopAnimation();
            exit_skillmode(sds);
            gamemain_playerefx_disable();
            break;

        case SkillStatusGeneral.INTERUPT_FORCEEXIT:
            if (isGamePauseUnit == false)
            {
                sds.procTime += gs.deltaTime;
                // posWork1[1] is the unit direction set by gamemain_skill_general_interuptstop, so
                // the princess is pushed away from the interrupt point at a fixed speed while
                // posWork1[2].y builds up a spin about the Y axis.
                sds.units[0].position += sds.posWork1[1] * (App.AI_HOUHEI_GENERALKILL_SPEED * gs.deltaTime);
                sds.posWork1[2].y += App.AI_HOUHEI_GENERALKILL_ROTATE * gs.deltaTime;
                sds.units[0].ssSprite.Rotation = sds.posWork1[2];
            }
            // The end check sits outside the pause test, but procTime only grows while not paused,
            // so the forced exit also waits out any pause.
            if (sds.procTime >= App.AI_HOUHEI_GENERALKILL_TIME)
            {
                // The rotation is reset before closing so the sprite is not left tilted for its
                // next use.
                sds.units[0].ssSprite.Rotation = Vector3.zero;
                close_skillmode(sds);
            }
            break;
        }
    }
    /// <summary>姫エフェクトの起動</summary>
    private void gamemain_playerefx_enable()
    {
        // A sprite is created only for a slot that is still empty. Later calls reuse it, because
        // the disable method below only deactivates it.
        for (int i = 0; i < sprPlayerEfx.Length; i++)
        {
            if (sprPlayerEfx[i] == null)
            {
                // Each effect is placed over the archer in the same slot, 0.5 deeper in z. This
                // assumes posUnitArcher has at least as many entries as sprPlayerEfx.
                Vector3 wpos = GameToWorld(new Vector2(posUnitArcher[i].x, posUnitArcher[i].y), posUnitArcher[i].z + 0.5f);
                sprPlayerEfx[i] = (PackedSprite)Instantiate(prefabPlayerEfx, wpos, Quaternion.identity);
            }
            sprPlayerEfx[i].gameObject.SetActive(true);
            sprPlayerEfx[i].PlayAnim("play");
        }
    }
    /// <summary>姫エフェクトの停止・破棄せずに停止させるだけ</summary>
    private void gamemain_playerefx_disable()
    {
        for (int i = 0; i < sprPlayerEfx.Length; i++)
        {
            if (sprPlayerEfx[i] != null)
            {
                sprPlayerEfx[i].StopAnim();
                sprPlayerEfx[i].gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// スキルの発動による画面停止の中断処理
    /// </summary>
    /// <param name="gs">GameSession</param>
    private void gamemain_skill_general_interuptstop(GameSession gs, Vector3 basepos)
    {
        // Only a general skill that is in PERFORMANCE is switched to the forced exit. Deck entries
        // in any other phase, and entries that are empty or inactive, are left as they are.
        for (int i = 0; i < gs.skillDeck.Length; i++)
        {
            if (gs.skillDeck[i] == null || gs.skillDeck[i].skill_id == null)
            {
                continue;
            }
            SkillDeckStatus sds = gs.skillDeck[i];
            if (!sds.isActive)
            {
                continue;
            }
            if (sds.skillType == SkillType.GENERAL && sds.status == (int)SkillStatusGeneral.PERFORMANCE)
            {
                sds.status = (int)SkillStatusGeneral.INTERUPT_FORCEEXIT;
                // posWork1 is reused as scratch: [0] is the interrupt origin, [1] is the flat (z =
                // 0) unit direction from it to the princess, and [2] is the spin angle that builds
                // up in INTERUPT_FORCEEXIT.
                sds.posWork1 = new Vector3[3];
                sds.posWork1[0] = basepos;
                sds.posWork1[1] = sds.units[0].position - basepos;
                sds.posWork1[1].z = 0;
                // Unity's Normalize turns a near-zero vector into zero, so a princess standing
                // exactly on basepos would spin without moving.
                sds.posWork1[1].Normalize();
                sds.posWork1[2] = Vector3.zero;
            }
        }
    }
    /// <summary>くの一スキルの初期化</summary>
    private void gamemain_skill_kunoichi_initialize(GameSession gs, SkillDeckStatus sds)
    {
        GameUnit gunit;
        MasterSoldier dataSoldier = MasterSoldier.Get(sds.skill_id);
        int i, j;

        //作業用・フィールドのターゲットリストを作る
        List<SkillKunoichiScore> targetunit = new List<SkillKunoichiScore>();
        // One kunoichi unit is created for each entry in posUnitKunoichiStart. Each copies the
        // soldier master's abilities, starts at full hp, and ignores pause while the skill runs.
        for (i = 0; i < posUnitKunoichiStart.Length; i++)
        {
            gunit = GObject.GameUnit(getSSA(sds.skill_id));
            gunit.Setup(UnitType.PLAYER_UNIT, sds.skill_id);
            gunit.pauseIgnore = true;
            gunit.position = posUnitKunoichiStart[i];
            gunit.abillity = dataSoldier.abillity;
            gunit.hp = gunit.abillity.hp;
            // A POP animation is used when the master defines one, otherwise READY.
            if (dataSoldier.animation[(int)UnitAnimationType.POP] != null)
            {
                gunit.ChangeAnimation(dataSoldier.animation[(int)UnitAnimationType.POP], 0);
            }
            else
            {
                gunit.ChangeAnimation(dataSoldier.animation[(int)UnitAnimationType.READY], 0);
            }
            sds.units.Add(gunit);
        }

        
        //当たり判定を作る
        Bounds colrange = new Bounds(posUnitKunoichiAreaL + ((posUnitKunoichiAreaR - posUnitKunoichiAreaL) / 2), new Vector3(posUnitKunoichiAreaR.x - posUnitKunoichiAreaL.x, 10000f, 10000f));
        // Bounds is centred midway between the left and right area points, with a width equal to
        // their x distance. The y and z sizes are so large that in practice only the x range
        // decides whether an enemy is inside.
        for (i = fieldUnitEnemy.Length - 1; i >= 0; i--)
        {
            List<GameUnit> ful = fieldUnitEnemy[i];
            if (ful.Count <= 0)
            {
                continue;
            }
            for (j = ful.Count - 1; j >= 0; j--)
            {
                gunit = ful[j];
                //攻撃優先度の考え方：体力の割合が高いもの、X座標が高いもの
                //攻撃不能ユニット、ボーナスユニット、体力の割合が下限未満のユニット、エリア外のユニットは対象外
                //対象外扱いにしてスコアを追加しない。
                if (gunit.collisionMode == UnitCollisionMode.THRU || gunit.collisionMode == UnitCollisionMode.PLAYERATTACKONLY)
                {
                    continue;
                }
                if (gunit.masterEnemy.attribute == UnitAttributeType.BONUS)
                {
                    continue;
                }
                // Enemies below the lower hp ratio are skipped. The ratio is computed in float, so
                // an enemy with 30 of 100 hp gives 0.3.
                float hpper = (float)gunit.hp / (float)gunit.abillity.hp;
                if (hpper < App.SKILL_KUNOICHI_TARGET_PERHP_LOWER)
                {
                    continue;
                }
                if (!colrange.Contains(gunit.position))
                {
                    continue;
                }
                //スコア計算
                SkillKunoichiScore mca = new SkillKunoichiScore();
                mca.unit = gunit;
                // A higher x and more remaining health both raise the priority. For example, an
                // enemy at x 3.0 with 80% hp scores 3.0 + 0.8 * 2 = 4.6.
                mca.score = gunit.position.x + hpper * 2;
                targetunit.Add(mca);
            }
        }
        //撃つべき対象をソートして撃ち下ろし計算を簡略化
        targetunit.Sort(
            delegate(SkillKunoichiScore mca1, SkillKunoichiScore mca2)
            {
                // The list is sorted from highest to lowest score. The difference is scaled by
                // 1000 and truncated to int, so scores less than 0.001 apart compare as equal.
                return (int)((mca2.score - mca1.score) * 1000f);
            }
        );

        //クの一作業用データはゲームユニットを作ったフェーズではできないので、ここで生成して受け渡し
        skill_kunoichi_score = targetunit;
        // Both fields stay in use until the kunoichi EXIT phase clears and nulls them, and the
        // newpop and kunai methods read them in between.
        skill_kunoichi_kunai = new LinkedList<SkillKunoichiKunai>();

        // workCount counts volleys, and workCount2 is the next index into the sorted target list.
        sds.status = 0;
        sds.procTime = 0f;
        sds.workCount = 0;
        sds.workCount2 = 0;
    }
    /// <summary>くの一スキルの処理</summary>
    private void gamemain_skill_kunoichi(GameSession gs, SkillDeckStatus sds)
    {
        int i;
        // The clock is advanced once here for every phase, and each phase zeroes it when it hands
        // over to the next.
        sds.procTime += gs.deltaTime;
        switch ((SkillStatusKunoichi)sds.status)
        {
        case SkillStatusKunoichi.ENTER:
            for (i = 0; i < posUnitKunoichiStart.Length; i++)
            {
                // Every kunoichi slides from its start point to its place, with the fraction
                // clamped by Lerp.
                sds.units[i].position = Vector3.Lerp(posUnitKunoichiStart[i], posUnitKunoichi[i], sds.procTime / App.SKILL_KUNOICHI_ENTER_TIME);
            }
            if (sds.procTime > App.SKILL_KUNOICHI_ENTER_TIME)
            {
                for (i = 0; i < posUnitKunoichiStart.Length; i++)
                {
                    sds.units[i].position = posUnitKunoichi[i];
                }
                sds.procTime = 0f;
                sds.status = (int)SkillStatusKunoichi.PERFORMANCE;
                // The first volley is thrown as soon as the units arrive, so with KUNAI = 3 the
                // volleys go at arrival and after one and two intervals, and workCount reaching 3
                // stops further throws.
                gamemain_skill_kunoichi_kunai_newpop(gs, sds);
            }
            break;
        
        case SkillStatusKunoichi.PERFORMANCE:
            // Kunai in flight advance every frame, while the interval check below only decides
            // when the next volley is due.
            gamemain_skill_kunoichi_kunai(gs, sds);  //あくまでクナイの進捗管理のみ
            if (sds.procTime > App.SKILL_KUNOICHI_FREQUENCY_TIME)
            {
                sds.procTime = 0f;
                sds.workCount++;
                if (sds.workCount >= sds.skillAbillity[(int)SkillAbillityType.KUNAI])
                {
                    // Once the volley count reaches KUNAI, no more kunai are thrown. The skill
                    // leaves PERFORMANCE only after every kunai in flight has landed.
                    if (skill_kunoichi_kunai.Count <= 0)
                    {
                        sds.status = (int)SkillStatusKunoichi.EXIT;
                    }
                }
                else
                {
                    gamemain_skill_kunoichi_kunai_newpop(gs, sds);
                }
            }
            break;
        
        case SkillStatusKunoichi.EXIT:
            for (i = 0; i < posUnitKunoichiStart.Length; i++)
            {
                // The exit slide starts from zero because procTime was reset in the PERFORMANCE
                // branch that set EXIT.
                sds.units[i].position = Vector3.Lerp(posUnitKunoichi[i], posUnitKunoichiStart[i], sds.procTime / App.SKILL_KUNOICHI_EXIT_TIME);
            }
            if (sds.procTime > App.SKILL_KUNOICHI_EXIT_TIME)
            {
                // The shared lists are dropped here. The kunai update returns early on null, so
                // any later call does nothing.
                skill_kunoichi_score.Clear();
                skill_kunoichi_score = null;
                skill_kunoichi_kunai.Clear();
                skill_kunoichi_kunai = null;
                exit_skillmode(sds);
                close_skillmode(sds);
            }
            break;
        }
    }
    /// <summary>くの一スキルの処理：武器出現の起動</summary>
    private void gamemain_skill_kunoichi_kunai_newpop(GameSession gs, SkillDeckStatus sds)
    {
        GameArrow arrow;
        Vector2 target, direction;
        List<SkillKunoichiScore> su = this.skill_kunoichi_score;
        SkillKunoichiScore mca;
        SkillKunoichiKunai arw;
        int i;
        MasterSoldier dataSoldier = MasterSoldier.Get(sds.skill_id);
        // One kunai is thrown per kunoichi unit, and every one of them uses the same target cycle
        // index.
        for (i = 0; i < sds.units.Count; i++)
        {
            //向き決定とポインタセット
            arrow = GObject.GameArrow();
            arrow.Setup(UnitType.PLAYER_ARROW, null);
            arrow.typeParent = UnitType.PLAYER_UNIT;
            // The kunai starts from the thrower plus a fixed offset, at the z of the first
            // long-range anchor.
            arrow.position = new Vector3(
                sds.units[i].position.x + App.SKILL_ARROW_POPOFFSET.x,
                sds.units[i].position.y + App.SKILL_ARROW_POPOFFSET.y,
                posLongRangeAnchor[0].z        //武将の矢はロボットの上を通ってゆく
            );
            // The POWER_UP ability raises attack as a percentage. For example, 100 attack with 20
            // gives 120, with integer truncation.
            arrow.attack = sds.units[i].abillity.attack * (100 + gs.skillAbillity[(int)SkillAbillityType.POWER_UP]) / 100;
            //データセット
            arw = new SkillKunoichiKunai();
            // With no valid targets, unitIndex -1 marks a throw toward the fixed miss point that
            // deals no damage on landing.
            if (su.Count <= 0)
            {
                arw.unitIndex = -1;
                target = new Vector2(posUnitKunoichiMiss.x, posUnitKunoichiMiss.y);
            }
            else
            {
                arw.unitIndex = sds.workCount2;
                // Targets are taken in sorted order, highest score first, and workCount2 wraps at
                // the end of the list. With 2 targets and 3 throwers, the throws go to targets 0,
                // 1, 0, and the next volley starts at 1.
                mca = su[sds.workCount2];
                target = new Vector2(mca.unit.position.x, mca.unit.position.y);
            }
            direction = new Vector2(target.x - arrow.position.x, target.y - arrow.position.y).normalized;
            // The sprite variant, rotation and thrower animation depend on whether the kunai flies
            // right or left. The left case rotates by the negated direction so the left-facing
            // sprite is not drawn upside down.
            if (direction.x >= 0)
            {
                arrow.smSprite.PlayAnim("kunaiR");
                arrow.collision = new Bounds(arrow.position, App.ARCHER_ARROW_NEAR_COLLISIONBOUNDS);
                arrow.weaponType = WeaponType.KUNAI;
                arrow.transform.localRotation = Quaternion.Euler(0, 0, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg);
                sds.units[i].ChangeAnimation(dataSoldier.animation[(int)UnitAnimationType.ATTACK_SHORT], 0);
            }
            else
            {
                arrow.smSprite.PlayAnim("kunaiL");
                arrow.collision = new Bounds(arrow.position, App.ARCHER_ARROW_NEAR_COLLISIONBOUNDS);
                arrow.transform.localRotation = Quaternion.Euler(0, 0, Mathf.Atan2(-direction.y, -direction.x) * Mathf.Rad2Deg);
                sds.units[i].ChangeAnimation(dataSoldier.animation[(int)UnitAnimationType.ATTACK_LONG], 0);
            }
            arrow.direction = direction;
            arrow.collisionRay = new Ray(Vector3.zero, new Vector3(direction.x, direction.y, 0));
            arw.arrow = arrow;
            arw.start = arrow.position;
            // The end point keeps the kunai's own z, so the flight is interpolated only in x and
            // y.
            arw.end = new Vector3(target.x, target.y, arrow.position.z);
            arw.procTime = 0;
            // Game coordinates are offset by wposGameWorldOrigin to give the scene transform
            // position. The kunai flight update uses the same conversion.
            arw.arrow.transform.position = new Vector3(
                arw.arrow.position.x + wposGameWorldOrigin.x,
                arw.arrow.position.y + wposGameWorldOrigin.y,
                arw.arrow.position.z + wposGameWorldOrigin.z
            );
            skill_kunoichi_kunai.AddLast(arw);
            //次のための計算
            sds.workCount2++;
            // This wrap also runs on an empty list, where 1 >= 0 resets the index to zero.
            if (sds.workCount2 >= su.Count)
            {
                sds.workCount2 = 0; //Sencondは存在する可能性がある攻撃先の一巡繰り返し索引
            }
        }
        playSE(GameSE.KUNOICHI_START);
    }
    /// <summary>くの一スキルの処理：飛翔するクナイ</summary>
    private void gamemain_skill_kunoichi_kunai(GameSession gs, SkillDeckStatus sds)
    {
        if (skill_kunoichi_kunai == null)
        {
            return;
        }
        // The next node is read before the current one may be removed, so removing a landed kunai
        // does not break the walk through the list.
        LinkedListNode<SkillKunoichiKunai> mca = skill_kunoichi_kunai.First, nx;
        SkillKunoichiKunai instSFK;
        int i;
        while (mca != null)
        {
            nx = mca.Next;
            instSFK = mca.Value;
            instSFK.procTime += gs.deltaTime;
            // Each kunai moves in a straight line over a fixed flight time. It lands on the first
            // frame its own timer passes that time.
            instSFK.arrow.position = Vector3.Lerp(instSFK.start, instSFK.end, instSFK.procTime / App.SKILL_KUNOICHI_KUNAI_TIME);
            instSFK.arrow.transform.position = new Vector3(
                instSFK.arrow.position.x + wposGameWorldOrigin.x,
                instSFK.arrow.position.y + wposGameWorldOrigin.y,
                instSFK.arrow.position.z + wposGameWorldOrigin.z
            );
            if (instSFK.procTime > App.SKILL_KUNOICHI_KUNAI_TIME)
            {
                playSE(GameSE.DAMAGE);
                // unitIndex points into skill_kunoichi_score, which is not reordered or shortened
                // during the performance, so the index stays valid until exit.
                if (instSFK.unitIndex >= 0)
                {
                    GameUnit gu = skill_kunoichi_score[instSFK.unitIndex].unit;
                    // A target that has already reached 0 hp takes nothing, but the kunai is still
                    // released below.
                    if (gu.hp > 0)
                    {
                        // Damage is attack minus formation defense, with a floor of 1. Attack 120
                        // against defense 130 gives -10, which becomes 1.
                        i = instSFK.arrow.attack - gu.formationDefense;
                        if (i < 1)
                        {
                            i = 1;
                        }
                        gu.damage += i;
                        // The same amount is also applied as poison, lasting for the skill's
                        // POISON_TIME ability.
                        gu.AddPoisonCondition(i, sds.skillAbillity[(int)SkillAbillityType.POISON_TIME]);
                        if (gu.type == UnitType.ENEMY_UNIT_BOSS)
                        {
                            gamemain_boss_ai_damageprocess(gs, gu, true, 0);
                        }
                        else
                        {
                            gamemain_enemy_ai_damageprocess(gs, gu, false, 0);
                        }
                        // A poison effect sprite is attached only if the unit has no effect yet,
                        // so repeated hits do not stack effects.
                        if (gu.smEffect == null)
                        {
                            PackedSprite eff = GObject.EffectSprite();
                            eff.PlayAnim("poison");
                            gu.smEffect = eff.transform;
                        }
                    }
                }
                GObject.Release(instSFK.arrow);
                skill_kunoichi_kunai.Remove(mca);
            }
            mca = nx;
        }
    }
    /// <summary>増援部隊のスキルに使う配置の初期化</summary>
    private void gamemain_skill_reinforce_generic_initialize(GameSession gs, SkillDeckStatus sds, float start_x, Vector3 startoffset, int anmloop)
    {
        GameUnit gunit;
        MasterSoldier dataSoldier;
        int i, j, grp, h, oid;
        int[] fl = MiscSettings.PosTable_ReinforceFormation;

        float worklen;
        SSAResource ssa;
        // Placement starts from the field line nearest the skill target point's y.
        // PosTable_ReinforceFormation gives line offsets from that line, tried in order.
        int fl_start = this.gamemain_skill_calcfieldline_half(gs.posSkillTargetPoint.y);
        
        h = 0;
        oid = 0;
        for (i = 0; i < sds.reinforceUnit.Count; i++)
        {
            //配置を計算、武将発動ポイントの近くから湧く
            grp = fl_start;
            // The search resumes after the last offset used (oid) and takes the first offset that
            // lands on an existing gate line. Negative offsets near the top therefore skip lines
            // that do not exist.
            for (j = oid; j < fl.Length; j++)
            {
                grp = fl_start + fl[j];
                if (grp >= 0 && grp < posGateLine.Length) //Squences Tebleの性質上、初期は-の値が入っているのでそれを補正
                {
                    oid = j + 1;
                    break;
                }
            }
            //ユニット生成
            dataSoldier = MasterSoldier.Get(sds.reinforceUnit[i]);
            ssa = getSSA(dataSoldier.unit_id);
            gunit = GObject.GameUnit(ssa);
            gunit.Setup(UnitType.PLAYER_UNIT, dataSoldier.unit_id);
            gunit.fieldLine = grp;
            // popIndex -1 marks a unit that has no repop slot.
            gunit.popIndex = -1;    //リポップさせない
            gunit.masterSoldier = dataSoldier;
            gunit.abillity = dataSoldier.abillity;
            // The skill's HP and POWER abilities are added to the copied master abilities before
            // hp is filled. For example, master hp 100 with HP 20 gives a unit at 120 hp.
            gunit.abillity.hp += sds.skillAbillity[(int)SkillAbillityType.HP];
            gunit.abillity.attack += sds.skillAbillity[(int)SkillAbillityType.POWER];
            gunit.hp = gunit.abillity.hp;
            gunit.orderZ = ssa.dataIndex;
            //ユニット初期配置：X=起点付近の配置列延長（ゼロ配置の位置が境界だった時など）ではみ出るようなら列の起点に移動する、Y=境界スキャンから、Z=順位による前後と現行Z座標
            worklen = start_x;   //当初はravedcnt_x：武将スキルユニット配置の流れを作る。ラインの距離じゃないので、スキルを発動させた武将ユニットの位置を基点にしておく。
            // The x position is never less than that line's own reinforce position, so a column
            // that would start beyond it is pulled back to the line's start.
            if (worklen < posUnitReinforce[gunit.fieldLine].x)
            {
                worklen = posUnitReinforce[gunit.fieldLine].x;
            }
            gunit.position = new Vector3(
                worklen,
                posGateLine[gunit.fieldLine].y,
                posGateLine[gunit.fieldLine].z - (gunit.fieldLine * SSAResource.AnimationDataCount + gunit.orderZ)
            );
            gunit.collision = new Bounds(Vector3.zero, new Vector3(dataSoldier.collision_width, dataSoldier.collision_height, 10000)); //コリジョンはHOSO動作用
            
            // By the arithmetic this is startoffset itself, so every unit's flight begins at the
            // same start point and lands on its own place in posWork2.
            sds.posWork1[i] = gunit.position - (gunit.position - startoffset);
            sds.posWork2[i] = gunit.position;
            if (dataSoldier.animation[(int)UnitAnimationType.POP] != null)
            {
                gunit.ChangeAnimation(dataSoldier.animation[(int)UnitAnimationType.POP], anmloop);
            }
            else
            {
                gunit.ChangeAnimation(dataSoldier.animation[(int)UnitAnimationType.READY], anmloop);
            }
            sds.units.Add(gunit);
            //誤配置防止columnのやり繰りと残りの処理
            h++;
            // After SKILL_REINFORCE_COLUNITS units, the line search restarts from the first offset
            // and x moves one column width. Each column therefore reuses the same line pattern.
            if (h >= App.SKILL_REINFORCE_COLUNITS)
            {
                h = 0;
                oid = 0;    //周回開始
                start_x += App.SKILL_REINFORCE_COLWIDTH;
            }
        }
    }
    /// <summary>増援のスキルの初期化</summary>
    private void gamemain_skill_reinforce_initialize(GameSession gs, SkillDeckStatus sds)
    {
        // posWork1 and posWork2 must be sized before the generic initializer, which writes one
        // start and one end point per unit.
        sds.work1 = App.SKILL_REINFORCE_ENTER_TIME;
        sds.posWork1 = new Vector3[sds.reinforceUnit.Count];
        sds.posWork2 = new Vector3[sds.reinforceUnit.Count];
        this.gamemain_skill_reinforce_generic_initialize(
            gs,
            sds,
            posUnitReinforce[posUnitReinforce.Length - 1].x, //X=ラインの最終配置位置守、境界線の少し前に展開する
            posUnitReinforceStart,
            0
        );
        //以下は共通
        int max = sds.units.Count;
        int i;
        for (i = 0; i < max; i++)
        {
            GameUnit gunit = sds.units[i];
            // The units ignore pause so their entry flight is not frozen by the skill's pause.
            gunit.pauseIgnore = true;
        }
        this.playSE(GameSE.SHOUT);
        sds.status = 0;
        sds.procTime = 0f;
    }
    /// <summary>増援のスキルの進行</summary>
    private void gamemain_skill_reinforce(GameSession gs, SkillDeckStatus sds)
    {
        sds.procTime += gs.deltaTime;
        switch ((SkillStatusReinforce)sds.status)
        {
        case SkillStatusReinforce.ENTER:
            int i;
            Bezier pch;
            GameUnit gunit;
            for (i = 0; i < sds.units.Count; i++)
            {
                //ラインを起点と着地にしたベジェ曲線
                pch = new Bezier(
                    sds.posWork1[i], 
                    sds.posWork2[i], 
                    new Vector3(
                        Mathf.Lerp(sds.posWork1[i].x, sds.posWork2[i].x, App.SKILL_REINFORCE_CURVE_MIDP1_X),
                        Mathf.Lerp(sds.posWork1[i].y, sds.posWork2[i].y, App.SKILL_REINFORCE_CURVE_MIDP1_X) + App.SKILL_REINFORCE_CURVE_MIDP1_YADD,
                        0
                     ),
                    new Vector3(
                        Mathf.Lerp(sds.posWork1[i].x, sds.posWork2[i].x, App.SKILL_REINFORCE_CURVE_MIDP2_X),
                        Mathf.Lerp(sds.posWork1[i].y, sds.posWork2[i].y, App.SKILL_REINFORCE_CURVE_MIDP2_X) + App.SKILL_REINFORCE_CURVE_MIDP2_YADD,
                        0
                     )
                );
                // x moves linearly from start to landing, while y follows the Bezier curve, which
                // gives the arc.
                sds.units[i].position.x = Mathf.Lerp(sds.posWork1[i].x, sds.posWork2[i].x, sds.procTime / App.SKILL_REINFORCE_ENTER_TIME);
                sds.units[i].position.y = pch.InterpolateY(sds.procTime / App.SKILL_REINFORCE_ENTER_TIME);
            }
            if (sds.procTime > App.SKILL_REINFORCE_ENTER_TIME)
            {
                playSE(GameSE.SAKU);
                for (i = 0; i < sds.units.Count; i++)
                {
                    gunit = sds.units[i];
                    gunit.position = sds.posWork2[i];
                    gunit.pauseIgnore = false;
                    gunit.ChangeAnimation(gunit.masterSoldier.animation[(int)UnitAnimationType.READY], 0);
                    gamemain_skill_ai_initialize(UnitAIPattern.WALK, gunit);
                    // On landing each unit gets WALK AI and joins its field line's player list,
                    // from where normal game logic controls it.
                    fieldUnitPlayer[gunit.fieldLine].Add(gunit);
                }
                exit_skillmode(sds);
                // status -1 means no case runs again, and clearing units keeps any further call
                // from moving the units that were handed over.
                sds.units.Clear();      //なぜか次のFixedUpdateまで残っていて次のUpdateが回ってしまう。一応対策
                sds.status = -1;
                sds.posWork1 = null;
                sds.posWork2 = null;
            }
            break;
        }
    }
    /// <summary>鉄砲兵のスキルの初期化</summary>
    private void gamemain_skill_teppouhei_initialize(GameSession gs, SkillDeckStatus sds)
    {
        sds.posWork1 = new Vector3[sds.reinforceUnit.Count];
        sds.posWork2 = new Vector3[sds.reinforceUnit.Count];
        this.gamemain_skill_reinforce_generic_initialize(
        gs,
            sds,
            gs.posSkillTargetPoint.x,      //X=姫が最初に発動ポイントを捉えた場所に敵陣の中に湧く
            posUnitTeppouheiStart,    //最初から飛び込んでくるようにするためにY=密集陣形の底から始める。
            0
        );
        //以下は共通
        int max = sds.units.Count;
        int i;
        for (i = 0; i < max; i++)
        {
            GameUnit gunit = sds.units[i];
            gunit.pauseIgnore = true;
        }
        //鉄砲兵小部隊の残値
        sds.work1 = sds.units[0].abillity.frequency + 0.5f;    //frequency=最低破裂間隔、0.5f=最後の1発を撃つまでの余韻
        // workCount is the number of columns, rounded up. For example, 7 units with 3 per column
        // give 7 / 3 = 2, and the remainder raises it to 3.
        sds.workCount = sds.units.Count / App.SKILL_REINFORCE_COLUNITS;   //1を引いて比較値-1までの繰り返しになるので+1しておく
        if (sds.units.Count % App.SKILL_REINFORCE_COLUNITS != 0)          //余りがある場合は1個余分に発破する→1個ユニットが足りない場合も余りで繰り上げないと足りない
        {
            sds.workCount++;
        }
        this.playSE(GameSE.SHOUT);
        sds.status = 0;
        sds.procTime = 0f;
    }
    /// <summary>鉄砲兵のスキルの進行</summary>
    private void gamemain_skill_teppouhei(GameSession gs, SkillDeckStatus sds)
    {
        sds.procTime += gs.deltaTime;
        switch ((SkillStatusTeppouhei)sds.status)
        {
        case SkillStatusTeppouhei.ENTER:
            int i;
            Bezier pch;
            GameUnit gunit;
            for (i = 0; i < sds.units.Count; i++)
            {
                //ラインを起点と着地にしたベジェ曲線
                pch = new Bezier(
                    sds.posWork1[i], 
                    sds.posWork2[i], 
                    new Vector3(
                        Mathf.Lerp(sds.posWork1[i].x, sds.posWork2[i].x, App.SKILL_TEPPOUHEI_CURVE_MIDP1_X),
                        Mathf.Lerp(sds.posWork1[i].y, sds.posWork2[i].y, App.SKILL_TEPPOUHEI_CURVE_MIDP1_X) + App.SKILL_TEPPOUHEI_CURVE_MIDP1_YADD,
                        0
                     ),
                    new Vector3(
                        Mathf.Lerp(sds.posWork1[i].x, sds.posWork2[i].x, App.SKILL_TEPPOUHEI_CURVE_MIDP2_X),
                        Mathf.Lerp(sds.posWork1[i].y, sds.posWork2[i].y, App.SKILL_TEPPOUHEI_CURVE_MIDP2_X) + App.SKILL_TEPPOUHEI_CURVE_MIDP2_YADD,
                        0
                     )
                );
                sds.units[i].position.x = Mathf.Lerp(sds.posWork1[i].x, sds.posWork2[i].x, sds.procTime / App.SKILL_TEPPOUHEI_ENTER_TIME);
                sds.units[i].position.y = pch.InterpolateY(sds.procTime / App.SKILL_TEPPOUHEI_ENTER_TIME);
            }
            if (sds.procTime > App.SKILL_TEPPOUHEI_ENTER_TIME)
            {
                playSE(GameSE.SAKU);
                for (i = 0; i < sds.units.Count; i++)
                {
                    gunit = sds.units[i];
                    gunit.position = sds.posWork2[i];
                    //一番割れが多い列の攻撃を実行
                    if (i / App.SKILL_REINFORCE_COLUNITS + 1 == sds.workCount)
                    {
                        gamemain_skill_ai_initialize(UnitAIPattern.ATTACK_LONG, gunit);
                        gunit.aiContTgtTime = 0;
                    }
                    else
                    {
                        //スキル用：他と発射タイミングを合わせる時はその情報が必要
                        gunit.aiReattackTime = 0f;
                        gamemain_skill_ai_initialize(UnitAIPattern.ATTACK_FREQUENCYWAIT, gunit);
                        // The other columns wait a share of one interval, so the columns fire one
                        // after another. With 3 columns, column 0 waits the full frequency and
                        // column 1 waits half of it. With one column every unit takes the first
                        // branch, so the division by zero here is never reached.
                        gunit.aiContTgtTime = gunit.abillity.frequency * ((float)(sds.workCount - 1 - (i / App.SKILL_REINFORCE_COLUNITS)) / (float)(sds.workCount - 1));
                    }
                    fieldUnitPlayer[gunit.fieldLine].Add(gunit);
                }
                sds.status = (int)SkillStatusTeppouhei.PERFORMANCE;
                sds.procTime = 0f;
            }
            break;

        case SkillStatusTeppouhei.PERFORMANCE:
            // Once work1 has passed, the units stop ignoring pause and are released to the field
            // lists they joined on landing.
            if (sds.procTime >= sds.work1)
            {
                for (int j = 0; j < sds.units.Count; j++)
                {
                    GameUnit gu = sds.units[j];
                    gu.pauseIgnore = false;
                }
                sds.units.Clear();      //なぜか次のFixedUpdateまで残っていて次のUpdateが回ってしまう。一応対策
                gamemain_arrow_disable_pause();
                exit_skillmode(sds);
                sds.status = -1;
                sds.posWork1 = null;
                sds.posWork2 = null;
            }
            break;
        }
    }

    /// <summary>ステージクリア：ステージクリア処理</summary>
    private IEnumerator StateStageClear()
    {
        GameSession gs = App.gameSession;
        Player pl = App.currentPlayer;

        //操作不可にする
        ButtonManager.Lock(GAMEUI_GROUPINDEX);  //プリファブにはButtonManager入れてないので1フレームずれてる
        // Input is locked and the skill buttons are turned off before anything else, so no skill
        // can start during the result.
        gamemain_ui_skill_alldisable();
        //1フレームずれる
        yield return null;

        //リザルト中状態に移行
        gs.sessionStatus = GameSession.SessionStatus.Result;

        //スコアボーナス等の計算
        stageend_result_calculate(gs, pl, false);
        
        //戦績残し
        this.stageend_refresh_statistics(gs, pl);
        this.stageclear_refresh_statistics(gs, pl);
        //Achievementの判定
        this.stageclear_refresh_achievement(gs, pl);
        
        GameTimeStatisticsManager.CommitTimeStamp();
        // The game time stamp is committed and stops counting before the local save, so the save
        // includes it.
        GameTimeStatisticsManager.WithGameTime = false;
        
        //一次的な中継記憶してセーブ
        SaveData.Save();
        
        //ランキング送信とサーバセーブ
        AsyncComm ascomm = AsyncComm.GetObjectInScene();
        // The score ranking and the server save are only started here. Their completion is not
        // awaited.
        if (ascomm != null)
        {
            //ランキング更新
            ServerSendRankingSource rsrc = ascomm.GetComponent<ServerSendRankingSource>();
            rsrc.StartComm(RankingType.SCORE, gs.score);
            //戦績データ保存
            ServerSave save = ascomm.GetComponent<ServerSave>();
            save.StartComm();
        }
        else
        {
            Debug.LogWarning("AsycnComm instance not found");
        }

        //ソーシャルプラットフォームアップロード
        this.socialplatform_sendscore(gs.score, App.currentPlayer.stageProgress, App.statistics.stageStatistics.defeatUnit);
        //EELINEユーザ確認
        if (App.unlock.GetRaw("UNLOCK_EELINEUSER") != 0)
        {
            if (App.unlock.GetRaw("UNLOCK_EELINECPA1") == 0)
            {
                //EELINE経由の初回ステージクリア
                eeafPlugin.CPA(App.EELINE_CSID, "1", App.currentPlayer.player_id, "0");
                App.unlock.SetRaw("UNLOCK_EELINECPA1", 1);
                SaveData.Save();
            }
        }
        
        Coroutine cutin = StartCoroutine(viewCutinMovie("stage_clear", "stage_clear_ssa", false));
        this.bgm.Load((int)BGMIndex.ME_STAGE_CLEAR, false, false);
        SSAResource ssa = getSSA(App.ARCHER_RESOURCEID);
        SsAnimation anm = ssa.GetAnimation(App.ARCHER_JOYANIMATION);
        // Only the first archerCorps archers switch to the joy animation, played from frame 0.
        for (int i = 0; i < gs.archerCorps; i++)
        {
            this.unitPlayer[i].ssSprite.AnimFrame = 0;
            this.unitPlayer[i].ssSprite.PlayCount = 0;
            this.unitPlayer[i].ssSprite.Animation = anm;
            this.unitPlayer[i].ssSprite.Play();
        }
        // The cut-in movie is awaited, then a half-second pause, before the state closes to the
        // menu.
        yield return cutin;
        yield return new WaitForSeconds(0.5f);
        this.StateClose("Menu", null);
    }

    /// <summary>ステージ終了処理：リザルト計算</summary>
    private void stageend_result_calculate(GameSession gs, Player pl, bool isgameover)
    {
        gs.bossscore = 0;
        // life is the remaining hp ratio and scales several rewards below.
        float life = gs.hp / gs.hpMax;
        if (!isgameover)
        {
            // stageProgress only moves forward, so replaying an earlier stage does not lower it.
            if (pl.stageProgress < gs.SelectedStage)
            {
                pl.stageProgress = gs.SelectedStage;
            }
            //HPが半分以上かつ未クリアの時はHC報酬を与える
            if (life >= 0.5f && pl.stageRecord[gs.SelectedStage - 1].clearFlag <= 1)
            {
                gs.statistics.currency.hardCurrency += App.STAGECLEAR_HARDCURRENCY_BONUS;
            }
            // Soft-currency bonus grows with remaining life. For example, 100 with life 0.6
            // becomes 160.
            gs.bonusCurrency.softCurrency = (int)(gs.bonusCurrency.softCurrency * (1f + life));
            if (gs.statistics.defeatBoss > 0 && gs.bossMaster != null)
            {
                // The boss bonus is counted only when a boss was defeated and a boss master is
                // set, and it grows with the stage number.
                gs.bossscore = gs.SelectedStage * App.STAGE_BOSSSCORE_BASE;
            }
            float bossscore = gs.bossscore * (1 + life) * App.STAGE_SCORE_FIXSCALE;
            // The total includes the boss bonus and is scaled by (1 + life) and a fixed factor.
            // bossscore is scaled the same way on its own for display.
            float totalscore = (gs.score + gs.bossscore) * (1 + life) * App.STAGE_SCORE_FIXSCALE;
            gs.score = (int)totalscore;
            gs.bossscore = (int)bossscore;
            // Clear flag 2 means cleared with at least half hp, 1 means cleared. It becomes -1
            // when the record already holds that flag or a better one.
            int celarflag = life >= 0.5f ? 2 : 1;
            if (pl.stageRecord[gs.SelectedStage - 1].clearFlag >= celarflag)
            {
                celarflag = -1;
            }
            pl.stageRecord[gs.SelectedStage - 1].UpdateScore(gs.score, gs.procTime, celarflag);
        }
        else
        {
            // On game over only the score is scaled. Progress, records and the clear bonuses are
            // left unchanged.
            float totalscore = (gs.score + gs.bossscore) * (1 + life) * App.STAGE_SCORE_FIXSCALE;
            gs.score = (int)totalscore;
        }
        
        gs.upLevel = pl.IncreaseExp(gs.exp);
        if (gs.upLevel > 0)
        {
            //レベルアップボーナス再計算
            int levelupbonus = 0;
            MasterPlayerLevelUp mplul;
            // The level-up bonus is summed for every level gained this stage. It replaces any
            // earlier hard-currency bonus, and energy is refilled.
            for (int i = gs.stageStartLevel + 1; i <= pl.level; i++)
            {
                mplul = MasterPlayerLevelUp.Get(i);
                if (mplul != null)
                {
                    levelupbonus += mplul.bonusCurrency;
                }
            }
            gs.bonusCurrency.hardCurrency = levelupbonus;
            pl.energy = pl.energyMax;
        }

        // Both earned and bonus currency go to the player in one call, after every bonus above has
        // been settled.
        pl.IncreaseMoney(gs.statistics.currency.softCurrency + gs.bonusCurrency.softCurrency, gs.statistics.currency.hardCurrency + gs.bonusCurrency.hardCurrency);
    }

    /// <summary>ステージ終了処理：戦績の反映</summary>
    private void stageend_refresh_statistics(GameSession gs, Player pl)
    {
        //戦績の残し方はOperatorStatctisticsViewerの実装を参照
        App.statistics.UpdateTodayTotalScoreDate();
        App.statistics.todayTotalScore += gs.score;
        App.statistics.Combine(gs.statistics);     //このメソッドでscoreがゼロになるんで先に処理するとゼロになっている…
        
        // Skill use counts from this session are added to the totals kept for each skill id. Empty
        // deck entries are skipped.
        for (int i = 0; i < gs.skillDeck.Length; i++)
        {
            if (gs.skillDeck[i] == null)
            {
                continue;
            }
            if (gs.skillDeck[i].skill_id == null)
            {
                continue;
            }
            int count = App.statistics.GetSkillUseCount(gs.skillDeck[i].skill_id);
            count += gs.skillDeck[i].useCount;
            App.statistics.SetSkillUseCount(gs.skillDeck[i].skill_id, count);
        }
    }
    
    /// <summary>ステージクリア：戦績の反映（ステージクリア）</summary>
    private void stageclear_refresh_statistics(GameSession gs, Player pl)
    {
        // A clear adds to the clear count and the winning streak and ends any game-over streak.
        App.statistics.countStageClear++;
        App.statistics.continuousClear++;
        App.statistics.continuousGameover = 0;
    }
    
    /// <summary>ステージクリア：アチーブメントの確認</summary>
    private void stageclear_refresh_achievement(GameSession gs, Player pl)
    {
        gs.achievementList = null;
        // Only newly earned achievements are returned. A null result means none, and
        // achievementList stays null.
        List<string> list = AchievementEtecetera.CheckTrophyAllWithGetNew();
        if (list == null)
        {
            return;
        }
        gs.achievementList = list;

        //セッションに保存しておくことを追加
        int i, len;
        int achievementCount = 0;
        AchievementRecord ard;
        len = list.Count;
        for (i = 0; i < len; i++)
        {
            // An id that already has a record is skipped. Each new id is stored as complete and
            // counted.
            ard = App.unlock.GetAchievementRecord(list[i]);
            if (ard != null)
            {
                continue;   //もし存在したらバグがあるだけで、このメソッドでここに来ることはない
            }
            ard = new AchievementRecord(list[i]);
            ard.complete = true;
            App.unlock.SetAchievementRecord(list[i], ard);
            achievementCount++;
        }
        if (achievementCount > 0)
        {
            // The reward is the number of new achievements times a fixed hard-currency amount. For
            // example, 3 new achievements at 5 each pay 15.
            achievementCount *= App.UNLOCK_ACHIEVEMENT_HARDCURRENCY;
            pl.IncreaseMoney(0, achievementCount);
        }
    }
    
}
