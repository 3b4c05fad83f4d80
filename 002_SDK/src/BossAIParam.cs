/*
 * Holds one boss unit's AI working state: damage and action counters, a skill gauge, timers, a
 * queue of conditional AI switches, split-off extra units and a callback for their parallel
 * processing. The constructor creates the switch queue, so it is never null for a new instance,
 * and it sets the timers, the gauge and the pattern attack value to zero and the references to
 * null.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossAIParam {
    public int hpAccume;	// 累積ダメージを検証するとき用
    // 追加2012/12/7
    public int countAttack;
    public int countEscape;
    public int bossSkillGauge;
    public float skillProcTime;
    public float walkProcTime;
    public ComplexAIType contAI;	// 途中でAIを切り替える場合の複合AIタイプ


    // --- 複合AIについて
    // ・ある条件を満たした場合に新しいＡＩに切り替えるための処理キュー
    public delegate bool boss_complexAIcompare(GameSession gs, GameUnit unit);	// 切り替え用の判別メソッド

    /// <summary>
    /// One pending AI switch: when compareFunc returns true for the session and unit, the AI is
    /// meant to move to nextState.
    /// </summary>
    public struct ComplexAIQueue {
        public boss_complexAIcompare compareFunc;	// 切り替え判定メソッド
        public UnitAIPattern nextState;	// 次のAIパターン
        public float val1;	// 判定メソッドに渡す引数１
        public float val2;	// 将来使われたり使われなかったり
    };
    public System.Collections.Generic.Queue<ComplexAIQueue> actionQueue;

    //----- Work変数
    public int countWork;
    public int countWorkTgt;
    // ボス対応用AttackType
    public int patAttackType;	// パターンテーブル上の指示値
    // 単体退却用戻り地点
    public Vector2 backPos;
    // 分離対応追加1/02
    public GameUnit[] exUnit;
    // 分離対応追加2/20
    public enum ParallelMode {
        NORMAL,
        DEATH,
        DELETE
    };
    /// <summary>
    /// Callback run for the split-off units; the mode tells it whether the call is a normal step or
    /// comes at death or deletion.
    /// </summary>
    public delegate void boss_parallelProceed(GameSession gs, GameUnit unit, ParallelMode mode);
    public boss_parallelProceed parallelproc;
    public float parallelWorkTime;
    public SsSprite[] parallelAnimeSprite;	// パラレルスプライト
    // 初期化
    public BossAIParam() {
        contAI = ComplexAIType.NONE;
        // Each instance gets its own queue, so switches queued for one boss never reach another.
        actionQueue = new System.Collections.Generic.Queue<ComplexAIQueue>();
        walkProcTime = 0.0f;
        patAttackType = 0;
        bossSkillGauge = 0;
        parallelWorkTime = 0.0f;
        exUnit = null;
        parallelproc = null;
        parallelAnimeSprite = null;
    }
};
