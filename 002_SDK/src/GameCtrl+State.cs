/*
 * Runs GameCtrl's coroutine states and UI handlers for one battle session. StateInitialize loads
 * master data, unit animations and object pools, builds the archer units and then starts
 * StateBegin. During play, gamemain_ui_preflow and gamemain_ui_flow route skill-button events into
 * the drag handlers. Those handlers leave a pending slot index and target point in
 * App.gameSession, and enter_skillmode consumes them. StateGameOver plays the defeat cut-in and
 * then either sells a continue for hard currency, heals and resumes the main loop, or records
 * results and closes to the menu. Shared state is App.gameSession, the drag and pause flags, and
 * the game button group locked through ButtonManager while dialogs or transitions run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public partial class GameCtrl : MonoBehaviour
{
    #region ===STATE=== GameOver
    IEnumerator StateGameOver()
    {
        // Session and player are captured once, and both branches below read and write them after
        // many yields.
        GameSession gs = App.gameSession;
        Player pl = App.currentPlayer;

        // The game button group stays locked for the whole sequence; only the continue path
        // unlocks it again, while the game-over path closes the state with it still locked.
        ButtonManager.Lock(GAMEUI_GROUPINDEX);
        gamemain_ui_skill_alldisable(); //スキルボタン、ドラッグ先ガイド、ガイドラインの無効化

        //この状態でボタンが押されたら終了...
        yield return null;
        //　=== ゲームオーバーなカットイン ===
        bgm.PlauSubSound((int)BGMIndex.ME_GAMEOVER);
        // The cut-in runs as its own coroutine so the flame sprites below can be spawned while it
        // plays; it is awaited after they are all started.
        Coroutine cutin = StartCoroutine(viewCutinMovie("gameover", "gameover_ssa", false));
        // One SsSprite is made per marker transform in each of the four refGameOverFire arrays,
        // and the groups differ only in which cutinmovie_ssa animation they play. Every one of
        // them is paused and destroyed again on both the continue path and the game-over path.
        SsSprite[] fire1 = new SsSprite[refGameOverFire1.Length];
        SsSprite[] fire2 = new SsSprite[refGameOverFire2.Length];
        SsSprite[] fire3 = new SsSprite[refGameOverFire3.Length];
        SsSprite[] fire4 = new SsSprite[refGameOverFire4.Length];
        SsAnimation ssa = cutinmovie_ssa.GetAnimation("honoo1_ssa");
        for (int i = 0; i < fire1.Length; i++)
        {
            fire1[i] = (SsSprite)UnityEngine.Object.Instantiate(prefabUISsSprite
                                                            , refGameOverFire1[i].position
                                                            , Quaternion.identity);
            fire1[i].Animation = ssa;
            fire1[i].PlayCount = 0;
            fire1[i].Play();
        }
        ssa = cutinmovie_ssa.GetAnimation("honoo2_ssa");
        for (int i = 0; i < fire2.Length; i++)
        {
            fire2[i] = (SsSprite)UnityEngine.Object.Instantiate(prefabUISsSprite
                                                            , refGameOverFire2[i].position
                                                            , Quaternion.identity);
            fire2[i].Animation = ssa;
            fire2[i].PlayCount = 0;
            fire2[i].Play();
        }
        ssa = cutinmovie_ssa.GetAnimation("honoo3_ssa");
        for (int i = 0; i < fire3.Length; i++)
        {
            fire3[i] = (SsSprite)UnityEngine.Object.Instantiate(prefabUISsSprite
                                                                , refGameOverFire3[i].position
                                                                , Quaternion.identity);
            fire3[i].Animation = ssa;
            fire3[i].PlayCount = 0;
            fire3[i].Play();
        }
        ssa = cutinmovie_ssa.GetAnimation("honoo4_ssa");
        for (int i = 0; i < fire4.Length; i++)
        {
            fire4[i] = (SsSprite)UnityEngine.Object.Instantiate(prefabUISsSprite
                                                                , refGameOverFire4[i].position
                                                                , Quaternion.identity);
            fire4[i].Animation = ssa;
            fire4[i].PlayCount = 0;
            fire4[i].Play();
        }
        //　=== ゲームオーバーなカットイン ===
        yield return cutin;
        // The ad window opened here is closed with AdvertiseView.End on the continue path; the
        // game-over path does not close it in this method.
        AdvertiseView.Begin(App.AdWindowIndex_Game);
        //　=== 所持Gzが足りてたら、続ける？ ===
        if (pl.money.hardCurrency >= App.GAME_CONTINUE_HARDCURRENCY_COST)
        {
            // The continue offer appears only when hard currency covers
            // App.GAME_CONTINUE_HARDCURRENCY_COST. With less, or when the dialog is declined,
            // control falls through to the game-over sequence below.
            AppGoogleAnalytics.SendEvent("ゲーム", "コンティニュー", "表示", pl.level);
            genericDialog.Open(dialog_yesno, string.Format(Text.Get("GAMEOVER_DIALOG_CONTINUE"), App.GAME_CONTINUE_HARDCURRENCY_COST));
            while (genericDialog.isOpen) yield return null;
            // Button index 0 is the yes answer, as in the other yes/no dialogs of this file.
            if (genericDialog.lastButton == 0)
            {
                // The purchase repeats until ServerBuyItem reports no error. Each failure hides
                // the indicator, shows a comm error dialog, waits for it to close and retries with
                // the same item ID and cost, so this loop is left only by a successful purchase.
                ScreenIndicator.Begin();
                //　通信ネゴ:アイテム購入
                while (true)
                {
                    ServerBuyItem buy = GetComponent<ServerBuyItem>();
                    buy.StartComm(App.GAME_CONTINUE_SERVERNOTIFY_ITEMID, App.GAME_CONTINUE_HARDCURRENCY_COST);
                    while (!buy.isDone) yield return null;
                    if (buy.error == null) break;
                    ScreenIndicator.End();
                    genericDialog.Open(dialog_ok, Text.Get("GAMEOVER_COMM_ERROR"));
                    while (genericDialog.isOpen) yield return null;
                    ScreenIndicator.Begin();
                }
                //　強制セーブ
                while (true)
                {
                    // After the purchase succeeds, the save is forced the same way and retried
                    // until ServerSave finishes without error. Only after both calls succeed is
                    // the continue treated as final.
                    ServerSave save = GetComponent<ServerSave>();
                    save.StartComm();
                    while (!save.isDone) yield return null;
                    if (save.error == null) break;
                    ScreenIndicator.End();
                    genericDialog.Open(dialog_ok, Text.Get("GAMEOVER_COMM_ERROR"));
                    while (genericDialog.isOpen) yield return null;
                    ScreenIndicator.Begin();
                }

                AppGoogleAnalytics.SendEvent("ゲーム", "コンティニュー", "確定", pl.level);
                //　ここまで来てたら確定
                ScreenIndicator.End();
                AdvertiseView.End();
                //　悲しきカットGoメモリ破棄
                for (int i = 0; i < fire1.Length; i++)
                {
                    // Each sprite is paused and its Animation cleared before its GameObject is
                    // destroyed, and releaseCutinMovie runs once all four groups are gone.
                    fire1[i].Pause();
                    fire1[i].Animation = null;
                    UnityEngine.Object.Destroy(fire1[i].gameObject);
                }
                for (int i = 0; i < fire2.Length; i++)
                {
                    fire2[i].Pause();
                    fire2[i].Animation = null;
                    UnityEngine.Object.Destroy(fire2[i].gameObject);
                }
                for (int i = 0; i < fire3.Length; i++)
                {
                    fire3[i].Pause();
                    fire3[i].Animation = null;
                    UnityEngine.Object.Destroy(fire3[i].gameObject);
                }
                for (int i = 0; i < fire4.Length; i++)
                {
                    fire4[i].Pause();
                    fire4[i].Animation = null;
                    UnityEngine.Object.Destroy(fire4[i].gameObject);
                }
                releaseCutinMovie();

                //　お金を減らす
                pl.DecreaseMoney(0, App.GAME_CONTINUE_HARDCURRENCY_COST);
                // The local balance is lowered only after both server calls succeeded, with the
                // cost passed as the second argument and 0 as the first; both currency labels are
                // then redrawn.
                txtCurrency.Refresh();
                txtHardCurrency.Refresh();
                //　ゲームの仕切りなおしで、プレイタイム計測
                GameTimeStatisticsManager.CommitTimeStamp();
                //　プレイヤーは保存しまーす
                SaveData.Save();

                // One frame passes before the heal sequence, and the heal coroutine is awaited in
                // full, so stats are restored only after it ends.
                yield return null;

                //　改修回復演出だよーん
                yield return StartCoroutine(gameover_heal_performance());

                // Pending frame damage is cleared, HP and MP are set to their maximums and the
                // gate level returns to 0; bars, texts and the gate sprite are redrawn after the
                // skill loop.
                gs.frameDamage = 0;
                gs.hp = gs.hpMax;
                gs.mp = gs.mpMax;

                gs.gateLevel = 0;
                //　スキルの全回復、有効化
                for (int i = 0; i < gs.skillDeck.Length; i++)
                {
                    // Empty slots and slots without skill_id are skipped. The rest are fully
                    // recharged and their gauges re-enabled for dragging, since
                    // gamemain_ui_skill_alldisable turned dragging off at the start of this state.
                    if (gs.skillDeck[i] == null) continue;
                    if (gs.skillDeck[i].skill_id == null) continue;
                    gs.skillDeck[i].FullPower();
                    skillGauge[i].EnableDrag();
                    skillGauge[i].GaugeRefresh();
                    skillGauge[i].IconRefresh();
                }
                barHP.Refresh(); txtHP.Refresh();
                barMP.Refresh(); txtMP.Refresh();
                sprFieldGate.Refresh();
                //　フレーム類の無効化
                gamemain_castleflame_disable(-1);
                gamemain_ai_unitflame_disable();
                isGameInput = true;
                isGamePause = false;
                isGamePauseUnit = false;
                isPause = false;
                //　ゲームの再開...ポーズする間にすべて押されていたりすると...
                gamemain_enable_gameunit();
                gamemain_arrow_enable();

                //　ATTRIBUTEがNORMALのもの[出現待機、逃走以外]
                //　潜在力を見て、撤収アニメがあるものならパニック
                for (int i = 0; i < fieldUnitEnemy.Length; i++)
                {
                    List<GameUnit> lst = fieldUnitEnemy[i];
                    if (lst.Count <= 0) continue;
                    // Each enemy list is walked from its end. An enemy is switched to the PANIC AI
                    // only if its collisionMode is NORMAL, its AI is not DEATH, its master
                    // attribute is NORMAL and its master has a PANIC animation; all others, bosses
                    // included, keep their current AI.
                    for (int j = lst.Count-1; j >= 0; j--)
                    {
                        GameUnit unit = lst[j];
                        if (unit.collisionMode != UnitCollisionMode.NORMAL) continue; //敵
                        //出現待機
                        if (unit.currentAI == UnitAIPattern.DEATH) continue;
                        if (unit.masterEnemy.attribute != UnitAttributeType.NORMAL) continue;
                        if (unit.masterEnemy.animation[(int)UnitAIPattern.PANIC] == null)
                        {
                            continue;
                        }
                        gamemain_enemy_ai_initialize(UnitAIPattern.PANIC, unit);
                    }
                }

                // A frame passes after the panic setup before isMainLoop is set and the buttons
                // are unlocked, and yield break ends the state without reaching the game-over
                // code.
                yield return null;

                isMainLoop = true;
                ButtonManager.Unlock(GAMEUI_GROUPINDEX);
                yield break;
            }
        }
        //　=== 演出しながらタイトルメニューへ ===
        ((UIPanelBase)pnBlackout).BringIn();
        // The blackout panel gets half a second plus one frame before the flame sprites are
        // destroyed and the cut-in released.
        yield return new WaitForSeconds(0.5f);
        yield return null;

        //　悲しきカット
        for (int i = 0; i < fire1.Length; i++)
        {
            fire1[i].Pause();
            fire1[i].Animation = null;
            UnityEngine.Object.Destroy(fire1[i].gameObject);
        }
        for (int i = 0; i < fire2.Length; i++)
        {
            fire2[i].Pause();
            fire2[i].Animation = null;
            UnityEngine.Object.Destroy(fire2[i].gameObject);
        }
        for (int i = 0; i < fire3.Length; i++)
        {
            fire3[i].Pause();
            fire3[i].Animation = null;
            UnityEngine.Object.Destroy(fire3[i].gameObject);
        }
        for (int i = 0; i < fire4.Length; i++)
        {
            fire4[i].Pause();
            fire4[i].Animation = null;
            UnityEngine.Object.Destroy(fire4[i].gameObject);
        }
        releaseCutinMovie();
        // The session status is set to GameOver first, then stageend_result_calculate runs with
        // the game-over flag true. Stage-end statistics, game-over streaks and achievements are
        // updated next, play time is committed and timing stopped, and the data is saved before
        // StateClose moves to Menu with fadeoutskip.
        gs.sessionStatus = GameSession.SessionStatus.GameOver;
        stageend_result_calculate(gs, App.currentPlayer, true);
        stageend_refresh_statistics(gs, pl);
        gameover_refresh_statistics(gs, pl);
        stageclear_refresh_achievement(gs, pl);
        GameTimeStatisticsManager.CommitTimeStamp();
        GameTimeStatisticsManager.WithGameTime = false;
        SaveData.Save();

        StateClose("Menu", "fadeoutskip");
    }

    /// <summary>
    /// In StateGameOver this runs only on the path that ends the session, so a bought continue
    /// leaves both streak counters as they were; gs and pl are not read.
    /// </summary>
    void gameover_refresh_statistics(GameSession gs, Player pl)
    {
        // 連続クリア回数初期化
        App.statistics.continuousClear = 0;
        // 連続ゲームオーバーを+1
        App.statistics.continuousGameover++;
    }

    /// <summary>
    /// Plays the carpenter repair effect as a standalone skill run. A fresh SkillDeckStatus is
    /// built from the skill_carpenter upgrade with index -1 and the session's
    /// archerModSkillRecovery, so it belongs to no deck slot. gamemain_skill_carpenter is then
    /// stepped once per frame until it sets status below 0.
    /// </summary>
    IEnumerator gameover_heal_performance()
    {
        GameSession gs = App.gameSession;
        SkillDeckStatus sds = new SkillDeckStatus();
        Upgrade upg = new Upgrade("skill_carpenter"); //大工のUpgradeデータ(レベル:0)
        sds.Initialize(upg, -1, gs.archerModSkillRecovery);
        gamemain_skill_carpenter_initialize(gs, sds);

        while (sds.status >= 0)
        {
            // The loop supplies the per-frame work itself: it sets gs.deltaTime, clears the sound
            // requests in frame_gamesound before the skill step, and plays them back with
            // gamemain_lateupdate_seplayback after it.
            gs.deltaTime = Time.deltaTime;
            System.Array.Clear(frame_gamesound, 0, frame_gamesound.Length);

            gamemain_skill_carpenter(gs, sds);

            // Unit transforms are placed by adding wposGameWorldOrigin to each unit's game
            // position; a unit at (1, 2, 0) with origin (10, 0, 5) moves to (11, 2, 5).
            List<GameUnit> lst = sds.units;
            int count = lst.Count;
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    GameUnit unit = lst[i];
                    Vector3 pos = new Vector3(unit.position.x + wposGameWorldOrigin.x
                                            , unit.position.y + wposGameWorldOrigin.y
                                            , unit.position.z + wposGameWorldOrigin.z);
                    unit.transform.position = pos;
                }
            }

            gamemain_lateupdate_seplayback();

            yield return null;
        }
        yield return null;
    }
    #endregion
    #region --- StateMain ---
    /// <summary>
    /// Dispatches by button name, and names not listed are ignored. btnHome and btnMenu lock the
    /// game button group before starting their confirm dialogs, which unlock it only on a no
    /// answer.
    /// </summary>
    void gamemain_ui_flow(string uiname, int groupIndex, ButtonFlowBase ui)
    {
        if (uiname == "btnPause") //ポーズボタン
        {
            if (!isPause && !isPauseChange)
            {   //ポーズ解除、ポーズの遷移中は反応なし
                AdvertiseView.Begin(App.AdWindowIndex_Game);
                // Only isPauseChange is set here; none of the pause flags change in this method.
                isPauseChange = true;
            }
        }
        else if (uiname == "btnHome")
        {
            ButtonManager.Lock(GAMEUI_GROUPINDEX);
            StartCoroutine(gamemain_ui_pause_to_title());
        }
        else if (uiname == "btnMenu")
        {
            ButtonManager.Lock(GAMEUI_GROUPINDEX);
            StartCoroutine(gamemain_ui_pause_to_menu());
        }
        else if (uiname == "btnPlay")
        {
            ((UIPanelBase)pnPause).Dismiss();
            // Resuming clears isGameInput, isGamePause and isPause but leaves isGamePauseUnit as
            // it is, unlike the continue path in StateGameOver, which clears it too.
            isGameInput = true;
            isGamePause = false;
            isPause = false;
            AdvertiseView.End();
            gamemain_enable_gameunit();
            gamemain_arrow_enable();
        }
        else if (uiname == "btnSkill0")
        {
            gamemain_ui_skill_proc(0, ui);
        }
        else if (uiname == "btnSkill1")
        {
            gamemain_ui_skill_proc(1, ui);
        }
        else if (uiname == "btnSkill2")
        {
            gamemain_ui_skill_proc(2, ui);
        }
    }
    /// <summary>
    /// Tracks one skill drag through the button events. PRESS starts a drag and shows a field
    /// region, DRAGGING updates the guide lines, DROP can queue the skill, and RELEASE hides every
    /// region and line. isSkillDragging and idxSkillDragging hold the single drag in progress.
    /// </summary>
    void gamemain_ui_skill_proc(int index, ButtonFlowBase ui)
    {
        if (ui.lastEvent == ButtonFlowBase.Event.DRAGGING)
        {   //色々ガイド更新
            if (isSkillDragging)
            {
                gamemain_ui_skillguideline_update(index, ui);
            }
        }
        else if (ui.lastEvent == ButtonFlowBase.Event.DROP)
        {
            if (isSkillDragging)
            {   //不可能
                // gamemain_ui_skillcheck returns true when the drop cannot fire, and in that case
                // the method returns without queueing anything.
                if (gamemain_ui_skillcheck(index, ui))
                {
                    return;
                }
                //発動
                App.gameSession.frameSkillBegin = index;
                // The slot index and the drop point, converted from screen to game coordinates,
                // are left in the session. While frameSkillBegin is 0 or more,
                // gamemain_ui_skillcheck rejects further drops until enter_skillmode sets it back
                // to -1.
                App.gameSession.posSkillTargetPoint = ScreenToGame(camera2d, new Vector2(ui.UI_screenPos.x, ui.UI_screenPos.y));
            }
            isSkillDragging = false;
            idxSkillDragging = -1;
        }
        else if (ui.lastEvent == ButtonFlowBase.Event.PRESS)
        {   //ドラッグ開始
            if (isSkillDragging)
            {   //もしドラッグ途中だったら...
                return;
            }
            // A press on a slot that is now empty or has no skill_id is ignored, so no drag
            // starts.
            SkillDeckStatus sds = App.gameSession.skillDeck[index];
            if (sds == null) return; //ボタンが他のスキルにすり替わった
            if (sds.skill_id == null) return; //ここでもチェック

            // The field region shown for the drag is picked by sds.skillRegion, not by the slot
            // index.
            seMenu.Play(MenuSE.CANCEL);
            //ハイライトエリア
            skillFieldRegion[sds.skillRegion].SetActive(true);
            isSkillDragging = true;
            idxSkillDragging = index;
        }
        else if (ui.lastEvent == ButtonFlowBase.Event.RELEASE)
        {   //ドラッグ終了
            // All regions and guide lines are hidden whichever slot was dragged, and the cancel
            // sound plays only if a drag had actually begun.
            for (int i = 0; i < skillFieldRegion.Length; i++)
            {
                skillFieldRegion[i].SetActive(false);
            }
            for (int i = 0; i < sprSkillGuideLine.Length; i++)
            {
                if (sprSkillGuideLine[i] != null) sprSkillGuideLine[i].SetActive(false);
            }
            if (isSkillDragging)
            {
                seMenu.Play(MenuSE.CANCEL);
            }

            isSkillDragging = false;
            idxSkillDragging = -1;
        }
    }
    /// <summary>
    /// Draws reinforcement guide lines during a drag. Skills with guideLineRequire NON return at
    /// once without touching the lines. Otherwise visible lines are hidden and the method returns
    /// when the ray misses skillLayer, the hit collider has no SkillAreaInfo, or its
    /// targetSkillType list lacks the skill's type.
    /// </summary>
    void gamemain_ui_skillguideline_update(int index, ButtonFlowBase ui)
    {
        SkillDeckStatus sds = App.gameSession.skillDeck[index];
        if (sds.guideLineRequire == GUIDELINE_REQUIRETYPE.NON) return;

        Vector2 gamePos = ScreenToGame(camera2d, new Vector2(ui.UI_screenPos.x, ui.UI_screenPos.y));
        //領域チェック
        Ray ray = camera2d.ScreenPointToRay(ui.UI_screenPos);
        RaycastHit hit;
        if (!Physics.Raycast(ray, out hit, Mathf.Infinity, skillLayer.value))
        {
            for (int i = 0; i < sprSkillGuideLine.Length; i++)
            {
                if (sprSkillGuideLine[i] != null
                    && sprSkillGuideLine[i].activeSelf)
                {
                    sprSkillGuideLine[i].SetActive(false);
                }
            }
            return;
        }
        SkillAreaInfo info = hit.collider.GetComponent<SkillAreaInfo>();
        if (info == null)
        {
            for (int i = 0; i < sprSkillGuideLine.Length; i++)
            {
                if (sprSkillGuideLine[i] != null
                    && sprSkillGuideLine[i].activeSelf)
                {
                    sprSkillGuideLine[i].SetActive(false);
                }
            }
            return;
        }
        // count only records whether a match exists; the loop stops at the first one.
        int count = 0;
        for (int i = 0; i < info.targetSkillType.Length; i++)
        {   //一致したか?
            if (info.targetSkillType[i] == sds.skillType)
            {
                count++;
                break;
            }
        }
        if (count == 0)
        {
            for (int i = 0; i < sprSkillGuideLine.Length; i++)
            {
                if (sprSkillGuideLine[i] != null
                    && sprSkillGuideLine[i].activeSelf)
                {
                    sprSkillGuideLine[i].SetActive(false);
                }
            }
            return;
        }

        //areaInfoが取得できた
        //-スキル:ガイドラインを引いてください タイプ2
        //--※ガイドラインを表示しますが、スキルの処理用にワークを作っておきます
        float skillX;
        Vector3 linePos;
        // lineIndex is the field row under the finger. Each reinforce unit takes the next offset
        // in PosTable_ReinforceFormation, from colIndex on, whose row lands inside
        // posUnitReinforce. For lineIndex 0 with offsets -1 then 1, row -1 is skipped, row 1 is
        // marked and colIndex moves past both offsets.
        int[] table = MiscSettings.PosTable_ReinforceFormation;
        int lineIndex = gamemain_skill_calcfieldline_half(gamePos.y);
        // skillLineWork is cleared on every update and then holds 1 for each row that gets a unit.
        for (int i = 0; i < skillLineWork.Length; i++)
        {
            skillLineWork[i] = 0;
        }
        //横に7つ並べます
        int colIndex = 0;
        int count2 = 0;
        for (int i = 0; i < sds.reinforceUnit.Count; i++)
        {
            int line = lineIndex;
            for (int j = colIndex; j < table.Length; j++)
            {
                line = lineIndex + table[j];
                if (line < 0 || line >= posUnitReinforce.Length) continue;
                colIndex = j + 1;
                break;
            }
            skillLineWork[line] = 1;
            count2++;
            // No more than App.SKILL_REINFORCE_COLUNITS rows are marked, however many units
            // sds.reinforceUnit holds.
            if (count2 >= App.SKILL_REINFORCE_COLUNITS) break;
        }
        // skillLineWork and sprSkillGuideLine share the row index, and rows without a sprite are
        // skipped.
        for (int i = 0; i < skillLineWork.Length; i++)
        {
            if (sprSkillGuideLine[i] == null) continue;
            if (skillLineWork[i] == 0)
            {
                if (sprSkillGuideLine[i].activeSelf)
                {
                    sprSkillGuideLine[i].SetActive(false);
                }
            }
            else
            {
                if (!sprSkillGuideLine[i].activeSelf)
                {
                    sprSkillGuideLine[i].SetActive(true);
                }
                // Each shown line is moved to the row's y and to the finger's x, clamped so it
                // never lies left of the row's reinforce position; its current z is kept.
                skillX = gamePos.x;
                if (skillX < posUnitReinforce[i].x)
                {
                    skillX = posUnitReinforce[i].x;
                }
                linePos = GameToWorld(new Vector2(skillX, posUnitReinforce[i].y), 0);
                linePos.z = sprSkillGuideLine[i].transform.position.z;
                sprSkillGuideLine[i].transform.position = linePos;
            }
        }
    }
    /// <summary>
    /// Returns true for a PRESS on a skill button while a drag is already running, or when
    /// gamemain_ui_skillactivecheck finds the same skill active in another slot. Every other button
    /// and event returns false.
    /// </summary>
    bool gamemain_ui_preflow(string uiname, ButtonFlowBase ui)
    {
        if (uiname == "btnSkill0")
        {
            if (ui.lastEvent == ButtonFlowBase.Event.PRESS)
            {   //ドラッグされたら...
                if (isSkillDragging)
                {
                    return true;
                }
                return gamemain_ui_skillactivecheck(0);
            }
        }
        else if (uiname == "btnSkill1")
        {
            if (ui.lastEvent == ButtonFlowBase.Event.PRESS)
            {   //ドラッグされたら...
                if (isSkillDragging)
                {
                    return true;
                }
                return gamemain_ui_skillactivecheck(1);
            }
        }
        else if (uiname == "btnSkill2")
        {
            if (ui.lastEvent == ButtonFlowBase.Event.PRESS)
            {   //ドラッグされたら...
                if (isSkillDragging)
                {
                    return true;
                }
                return gamemain_ui_skillactivecheck(2);
            }
        }
        return false;
    }
    /// <summary>
    /// Compares skill_id, not skillType. Returns true when a different slot with the same skill_id
    /// is currently isActive, skipping empty slots and slots without skill_id.
    /// </summary>
    bool gamemain_ui_skillactivecheck(int index)
    {
        GameSession gs = App.gameSession;
        for (int i = 0; i < gs.skillDeck.Length; i++)
        {
            if (i == index) continue;
            if (gs.skillDeck[i] == null) continue;
            if (gs.skillDeck[i].skill_id == null) continue;
            if (gs.skillDeck[i].skill_id == gs.skillDeck[index].skill_id
                && gs.skillDeck[i].isActive)
            {   //見つかった=発動できない
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// True means the drop cannot fire. That is the result with no session, a skill already queued,
    /// nothing under the drop point, or an object with no SkillAreaInfo or target list. On a type
    /// match the drop fires only if the slot's IsUse() is true, and with no match it is rejected.
    /// </summary>
    bool gamemain_ui_skillcheck(int index, ButtonFlowBase ui)
    {
        GameSession gs = App.gameSession;
        if (gs == null) return true;
        if (gs.frameSkillBegin >= 0) return true;
        if (ui.UI_gameObject == null) return true;
        SkillAreaInfo info = ui.UI_gameObject.GetComponent<SkillAreaInfo>();
        if (info == null) return true;
        if (info.targetSkillType == null) return true;
        //NULLはたくさんあるのが普通
        for (int i = 0; i < info.targetSkillType.Length; i++)
        {
            if(gs.skillDeck[index].skillType == info.targetSkillType[i])
            {
                if (gs.skillDeck[index].IsUse()) return false;
                return true;
            }
        }
        return true;
    }

    // ポーズからタイトルに戻る処理
    IEnumerator gamemain_ui_pause_to_title()
    {
        // On yes, the session is marked Cancel and the state closes to Title without unlocking the
        // buttons; any other answer unlocks the group again.
        genericDialog.Open(dialog_yesno, Text.Get("GAME_DIALOG_TOHOME"));
        // ダイアログ終了待ち
        while (genericDialog.isOpen) yield return null;
        if (genericDialog.lastButton == 0)
        {
            // はいの場合は状態遷移
            App.gameSession.sessionStatus = GameSession.SessionStatus.Cancel;
            StateClose("Title", null);
            yield break;
        }
        ButtonManager.Unlock(GAMEUI_GROUPINDEX);
    }

    // ポーズからメニューにに戻る処理
    IEnumerator gamemain_ui_pause_to_menu()
    {
        // Same flow as the title version, but the state closes to Menu.
        genericDialog.Open(dialog_yesno, Text.Get("GAME_DIALOG_TOMENU"));
        // ダイアログ終了待ち
        while (genericDialog.isOpen) yield return null;

        if (genericDialog.lastButton == 0)
        {
            // はいの場合は状態遷移
            App.gameSession.sessionStatus = GameSession.SessionStatus.Cancel;
            StateClose("Menu", null);
            yield break;
        }
        ButtonManager.Unlock(GAMEUI_GROUPINDEX);
    }
    //スキルの押し込み解除、ドロップ待ち、ガイドラインの無効化
    void gamemain_ui_skill_alldisable()
    {
        // Called at the start of StateGameOver. Dragging is disabled on every gauge, regions and
        // existing guide lines are hidden, and the drag flags are reset so no half-finished drag
        // remains.
        for (int i = 0; i < skillGauge.Length; i++)
        {
            skillGauge[i].DisableDrag();
        }
        for (int i = 0; i < skillFieldRegion.Length; i++)
        {
            skillFieldRegion[i].SetActive(false);
        }
        for (int i = 0; i < sprSkillGuideLine.Length; i++)
        {
            if (sprSkillGuideLine[i] != null) sprSkillGuideLine[i].SetActive(false);
        }
        isSkillDragging = false;
        idxSkillDragging = -1;
    }
    #endregion
    #region --- StateInitialize ---
    /// <summary>
    /// Sets up a battle over several frames, yielding between heavy steps. Master-data load errors
    /// are only logged. Missing formations, an empty stage layout, a failed character list or a
    /// failed animation load end the coroutine before StateBegin is started; every case except the
    /// character list calls error_forceexit here.
    /// </summary>
    IEnumerator StateInitialize()
    {
        GameSession gs = App.gameSession;
        Player pl = App.currentPlayer;
        yield return null;

        int i;
        //　ダイアログ類
        for (i = 0; i < pnBases.Length; i++)
        {
            dismissImmidiate(pnBases[i]);
        }
        dismissImmidiate(pnBlackout);
        dismissImmidiate(pnPause);
        //　スキルボタン類の初期化
        for (i = 0; i < skillGauge.Length; i++)
        {
            skillGauge[i].DisableDrag();
        }
        for (i = 0; i < skillFieldRegion.Length; i++)
        {
            skillFieldRegion[i].SetActive(false);
        }
        //　UIレイアウトを再設定
        EZScreenPlacement[] placement = refObjects.GetComponentsInChildren<EZScreenPlacement>();
        if (placement != null)
        {
            for (i = 0; i < placement.Length; i++)
            {
                placement[i].UpdateCamera();
            }
        }

        {
            //　必要マスターデータ展開
            string path;
            //　ステージ制限時間
            path = Path.Combine(ABPath.DownloadFilesPath, "data/MasterStageTime.txt");
            // Both loaders return 0 on success; a non-zero result is logged and setup continues.
            // The formation path depends on the selected stage and App.runType.
            if (MasterStageTime.Initialize(path) != 0)
            {
                Debug.LogError("LoadError: " + path);
            }
            yield return null;
            //　フォーメーション
            path = ABPath.MasterFormation(
                        gs.SelectedStage,
                        App.runType);
            if (MasterFormation.Initialize(path, gs.SelectedStage) != 0)
            {
                Debug.LogError("LoadError: " + path);
            }
        }
        yield return null;
        //　ボスデータ振り分け
        MasterFormation[] mf = MasterFormation.GetAll();
        if (mf == null || mf.Length <= 0)
        {
            error_forceexit("MasterFormationに必要なレベル範囲がない: " + gs.SelectedStage);
            yield break;
        }
        // A formation is flagged as a boss formation when the master enemy of its first unit has
        // the BOSS attribute; formations whose first enemy ID is unknown are left unflagged.
        for (i = 0; i < mf.Length; i++)
        {
            MasterEnemy e = MasterEnemy.Get(mf[i].units[0].enemy_id);
            if (e == null) continue;
            if (e.attribute == UnitAttributeType.BOSS)
            {   //ボスユニットだよー
                mf[i].isBoss = true;
            }
        }

        // CreateStageData must produce at least one pop point; otherwise the session is
        // force-exited with the stage and its build cost in the message.
        gs.CreateStageData();
        if (gs.popPoint == null || gs.popPoint.Count <= 0)
        {
            error_forceexit("ステージ配置が不可能: " + gs.SelectedStage + "|" + gs.StageBuildCost);
            yield break;
        }

        yield return null;

        //　=== ユニットリストを生成(第二世代弓兵、足軽リザルトグラフィック) ===
        string[] unitlist = stateinitialize_createcharacterlist(gs, pl);
        // A null list means stateinitialize_createcharacterlist already called error_forceexit.
        if (unitlist == null) yield break;
        // One SSAResource is loaded per ID, one per frame, and dataIndex records its position in
        // ssa_unit; the count is published only after all loads succeed.
        ssa_unit = new SSAResource[unitlist.Length];
        for (i = 0; i < unitlist.Length; i++)
        {
            string path = ABPath.Unit(unitlist[i]);
            ssa_unit[i] = new SSAResource();
            if (ssa_unit[i].Load(
                unitlist[i],
                path) != LoadState.COMPLETE)
            {
                error_forceexit("Unitアニメーション読込失敗:\n"
                    + unitlist[i] + "\n"
                    + path);
                yield break;
            }
            ssa_unit[i].dataIndex = i;
            yield return null;
        }
        SSAResource.AnimationDataCount = ssa_unit.Length;
        //　オブジェクトプールを生成
        if (stateinitialize_objectpool(gs) != 0)
        {
            yield break;
        }

        // ユニット削除リスト
        listUnitDestoy = new List<GameUnit>(32);
        // 移動予約リスト
        listUnitFieldLineChange = new List<GameCtrl.FieldLineChange>(16);
        yield return null;

        //　プレイヤー部隊を生成(プレイヤー部隊はゲーム開始後すぐ使用するためここで生成)
        unitPlayer = new GameUnit[gs.archerCorps];
        // Each archer is created from the archer resource, kept from auto-playing, switched to the
        // stand animation before Play, and placed at posUnitArcher by index, so posUnitArcher
        // needs at least archerCorps entries.
        for (i = 0; i < gs.archerCorps; i++)
        {
            unitPlayer[i] = GObject.GameUnit(getSSA(App.ARCHER_RESOURCEID));
            unitPlayer[i].ssSprite.PlayAtStart = false;
            unitPlayer[i].ChangeAnimation(App.ARCHER_STANDANIMATION, 1); //ポーズ状態で作成
            unitPlayer[i].ssSprite.Play();
            unitPlayer[i].position = posUnitArcher[i];
        }
        //　弓兵との距離表示PackedSpriteをインスタンス化。画像タイプは"HUD_アイコン_Yajirushi"
        sprPlayerEfx = new PackedSprite[gs.archerCorps];
        //　城門焼け落ち演出
        sprGateFlame = new PackedSprite[gateLineCount * 2];
        // Gate flame state uses two entries per gate line, so 3 lines give 6 sprites and 6
        // conditions, each reset here. The sprPlayerEfx and sprGateFlame arrays are allocated but
        // not filled in this method.
        gs.condGateFlame = new ConditionFlame[gateLineCount * 2];
        for (i = 0; i < gs.condGateFlame.Length; i++)
        {
            gs.condGateFlame[i].Reset();
        }

        //　ワールドポジションを更新
        UpdateWorldTransform(unitPlayer);
        bgm.UpdateAppVolumeSetting();
        seMenu.UpdateAppVolumeSetting();
        seGame.UpdateAppVolumeSetting();

        if (videoRecorder != null)
        {   //ビデオレコーダ時は表示位置が違うからユゴカス!
            if (App.appConfig.videoRecordWithFaceCam
                && videoRecorder.faceCamType == AppVideoRecorder.FaceCamType.FACECAMERA)
            {   //レコーダ時ステータスを右に寄せて、左にカメラを表示する
                // With a face-camera recorder, the status block is moved 144 screen units to the
                // right and its placement recomputed.
                ezspStatus.screenPos.x += 144;
                ezspStatus.UpdateCamera();
            }
        }

        if (gs.bossMaster != null)
        {
            // The per-skill damage constant is a static on App and is set on every boss stage. The
            // boss whose animationID equals MiscSettings.AkechiDirectoryName gets the yakiuchi
            // value and any other boss the default; without a boss it keeps its previous value.
            if (gs.bossMaster.animationID == MiscSettings.AkechiDirectoryName)
            {
                App.AI_BOSS_PER_SKILL_DAMAGEAC = App.BOSSSKILL_YAKIUCHI_PER_SKILL_DAMAGEAC;
            }
            else
            {
                App.AI_BOSS_PER_SKILL_DAMAGEAC = App.AI_BOSS_PER_SKILL_DAMAGEAC_DEFAULT;
            }
        }

        if (gs.bossMaster != null)
        {
            // The boss track loads when the stage has a boss master, otherwise the normal game
            // track.
            bgm.Load((int)BGMIndex.BGM_BOSS, true, true);
        }
        else
        {
            bgm.Load((int)BGMIndex.BGM_GAME, true, true);
        }

        // Game-time tracking is switched on only at the end, just before StateBegin starts as a
        // separate coroutine.
        GameTimeStatisticsManager.WithGameTime = true;
        StartCoroutine(StateBegin());
    }

    /// <summary>
    /// Builds the animation resource IDs to load for this stage, with no repeats among the enemy
    /// IDs. isReaded is cleared on all master enemies first, so flags from an earlier stage do not
    /// hide enemies, and an enemy is marked when its animationID is newly added. A missing
    /// animationID or an unknown enemy in an extra formation calls error_forceexit and returns
    /// null.
    /// </summary>
    string[] stateinitialize_createcharacterlist(GameSession gs, Player pl)
    {
        List<string> ids = new List<string>(16);
        StagePopPoint pointer;
        MasterFormation form;
        MasterEnemy enemy;
        int j;
        int count;

        MasterEnemy[] me = MasterEnemy.GetAll();
        for (int i = 0; i < me.Length; i++)
        {
            me[i].isReaded = false;
        }

        //　ステージ配置
        for (int i = 0; i < gs.popPointCount; i++)
        {
            pointer = gs.popPoint[i];
            form = pointer.pop;
            if (form == null) continue;
            count = form.units.Length;
            for (j = 0; j < count; j++)
            {
                // Unknown enemy IDs in the stage layout are skipped, unlike in the boss extra
                // formations below, where they are fatal.
                enemy = MasterEnemy.Get(form.units[j].enemy_id);
                if (enemy == null) continue;
                if (enemy.isReaded) continue;
                if (string.IsNullOrEmpty(enemy.animationID))
                {
                    error_forceexit("アニメーションIDが存在しない:"
                                    + "\nenemyid:" + enemy.enemy_id);
                    return null;
                }
                if (!ids.Contains(enemy.animationID))
                {
                    ids.Add(enemy.animationID);
                    enemy.isReaded = true;
                }
            }
        }

        //ボス
        enemy = gs.bossMaster;
        // The boss is checked the same way. enemy still holds the boss after this block, and the
        // extra-formation test below depends on that.
        if (enemy != null && !enemy.isReaded)
        {
            if (string.IsNullOrEmpty(enemy.animationID))
            {
                error_forceexit("ボスアニメーションIDが存在しない:"
                                    + "\nenemyid:" + enemy.enemy_id);
                return null;
            }
            if (!ids.Contains(enemy.animationID))
            {
                ids.Add(enemy.animationID);
                enemy.isReaded = true;
            }
        }

        // Extra formations come from MiscSettings.BossSkillExtFormation, keyed by the boss skill.
        // Nothing is added when there is no boss, the skill is INVALID, or the table entry is
        // missing or empty.
        int[] extTable;
        //ボス追加陣形の分析
        if (enemy != null && enemy.skill != BossSkillType.INVALID
            && MiscSettings.BossSkillExtFormation.TryGetValue(enemy.skill, out extTable)
            && extTable != null && extTable.Length > 0)
        {
            //　取り巻き陣形
            for (int i = 0; i < extTable.Length; i++)
            {
                form = MasterFormation.Get(extTable[i]);
                if (form == null) continue;
                count = form.units.Length;
                for (j = 0; j < count; j++)
                {
                    enemy = MasterEnemy.Get(form.units[j].enemy_id);
                    if (enemy == null)
                    {
                        error_forceexit("ボス追加陣形のユニットIDが存在しません:"
                                        + "\nenemyid:" + form.units[j].enemy_id
                                        + "\nID:" + form.id);
                        return null;
                    }
                    if (enemy.isReaded) continue;
                    if (string.IsNullOrEmpty(enemy.animationID))
                    {
                        error_forceexit("ボス追加陣形アニメーションIDが存在しません:"
                                        + "\nenemyid:" + enemy.enemy_id
                                        + "\nID:" + form.id);
                        return null;
                    }
                    if (!ids.Contains(enemy.animationID))
                    {
                        ids.Add(enemy.animationID);
                        enemy.isReaded = true;
                    }
                }
            }
        }

        //大工
        ids.Add("skill_carpenter");
        //　スキルユニット
        MasterSoldier[] ms = MasterSoldier.GetAll();
        // For each filled skill slot, every MasterSoldier with the same skill_id adds its unit_id
        // once, and the skill_id itself is added only when no soldier matches. A skill matching
        // two soldiers adds both unit_ids and not the skill_id.
        bool findSkill = false;
        for (int i = 0; i < gs.skillDeck.Length; i++)
        {
            if (gs.skillDeck[i] == null) continue;
            if (string.IsNullOrEmpty(gs.skillDeck[i].skill_id)) continue;
            count = 0;
            findSkill = false;
            for (j = 0; j < ms.Length; j++)
            {
                if (ms[j].skill_id == gs.skillDeck[i].skill_id)
                {
                    if (!ids.Contains(ms[j].unit_id))
                    {
                        ids.Add(ms[j].unit_id);
                        count++;
                    }
                    findSkill = true;
                }
            }
            if (count == 0 && !findSkill)
            {
                if (!ids.Contains(gs.skillDeck[i].skill_id))
                {
                    ids.Add(gs.skillDeck[i].skill_id);
                }
            }
        }
        //　プレイヤー
        ids.Add(App.ARCHER_RESOURCEID);

        return ids.ToArray();
    }

    /// <summary>
    /// Pool sizes scale with the archer count: for archerCorps 5 this gives 35 units, 35 sprites,
    /// 40 arrows and 66 small arrows, while the progress and effect pools stay at 30 and 3. It
    /// returns 0 in every case.
    /// </summary>
    int stateinitialize_objectpool(GameSession gs)
    {
        GObject.Alloc_unitPool(gs.archerCorps + 30);
        GObject.Alloc_ssSpritePool(gs.archerCorps + 30);
        GObject.Alloc_smProgressPool(30);
        GObject.Alloc_arrowPool(8 * gs.archerCorps);
        GObject.Alloc_smEfxPool(3);
        GObject.Alloc_smArrowPool(10 * gs.archerCorps + 16);
        return 0;

    }
    #endregion
    #region --- StateMain etc ---
    /// <summary>
    /// Starts a queued skill: the slot is marked active, its useCount raised, units and arrows
    /// paused and its gauge locked. Other slots with the same skillType are flagged isOverlapActive
    /// and greyed, so this blocks by type while gamemain_ui_skillactivecheck blocks by skill_id.
    /// frameSkillBegin returns to -1 so a new drop can be accepted, then the type's initializer
    /// runs; an unlisted type gets none.
    /// </summary>
    void enter_skillmode(GameSession gs, SkillDeckStatus sds)
    {
        sds.isActive = true;
        sds.useCount++;
        isGamePauseUnit = true;
        gamemain_disable_gameunit(true);
        gamemain_arrow_disable();
        skillGauge[sds.index].DisableDrag();
        for (int i = 0; i < gs.skillDeck.Length; i++)
        {   //同じスキルのやつを同時に発動禁止する
            if (i == sds.index) continue;
            if (gs.skillDeck[i] == null) continue;
            if (gs.skillDeck[i].skill_id == null) continue;
            if (gs.skillDeck[i].skillType == sds.skillType)
            {
                gs.skillDeck[i].isOverlapActive = true;
                skillGauge[i].DisableDrag();
                skillGauge[i].IconRefresh(); //グレーアウト
            }
        }
        gs.frameSkillBegin = -1;
        switch (sds.skillType)
        {
            case SkillType.REFINFORCE:
                gamemain_skill_reinforce_initialize(gs, sds);
                break;
            case SkillType.GENERAL:
                gamemain_skill_general_initialize(gs, sds);
                break;
            case SkillType.ENGINEER:
                gamemain_skill_engineer_initialize(gs, sds);
                break;
            case SkillType.CARPENTER:
                gamemain_skill_carpenter_initialize(gs, sds);
                break;
            case SkillType.KUNOICHI:
                gamemain_skill_kunoichi_initialize(gs, sds);
                break;
            case SkillType.ARTILLERYMAN:
                gamemain_skill_artilleryman_initialize(gs, sds);
                break;
            case SkillType.TEPPOUHEI:
                gamemain_skill_teppouhei_initialize(gs, sds);
                break;
        }
    }
    #endregion
}
