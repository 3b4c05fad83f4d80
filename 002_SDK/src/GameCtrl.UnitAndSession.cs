//-----------------------------------------------------------------------------
// ゲーム部品（親）
//-----------------------------------------------------------------------------
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

//-----------------------------------------------------------------------------
// ゲーム制御
//-----------------------------------------------------------------------------
public partial class GameCtrl : MonoBehaviour
{
	//-------------------------------------------------------------------------
	// ソーシャルプラットフォームへスコアを送信
	//-------------------------------------------------------------------------
	void socialplatform_sendscore(long score, int progressStage, int defeatUnit)
	{
		// When no bridge object is found in the scene, the method returns without sending anything
		// and raises no error.
		SocialPlatformSDKBridge bridge = SocialPlatformSDKBridge.GetObjectInScene();
		if (bridge == null) {
			return;
		}
		// Each call posts one value to its own leaderboard id: the score, the stage progress and
		// the total of defeated units. No call depends on another's result.
		bridge.SendLeaderboardScore(AppSocial.RANKINGID_STAGESCORE, score);
		bridge.SendLeaderboardScore(AppSocial.RANKINGID_STAGEPROGRESS, progressStage);
		bridge.SendLeaderboardScore(AppSocial.RANKINGID_TOTALDEFEAT, defeatUnit);
	}

	//-------------------------------------------------------------------------
	// 待機
	//-------------------------------------------------------------------------
	void StateWait(float time)
	{
		// StartCoroutine returns at once, so StateWait does not pause its caller. The delay
		// happens only inside statement_wait, and nothing runs there after the wait.
		StartCoroutine(statement_wait(time));
	}

	IEnumerator statement_wait(float waittime)
	{
		// WaitForSeconds counts scaled game time, so a Time.timeScale of 0 keeps this coroutine
		// suspended.
		yield return new WaitForSeconds(waittime);
	}

	// フィールドライン変更情報
	struct FieldLineChange
	{
		/// <summary>
		/// Records a unit moving from one field line index to another. The struct only carries the
		/// values and does no checks.
		/// </summary>
		internal int		from;
		internal int		to;
		internal GameUnit	unit;

		/// <summary>
		/// Copies the three arguments unchanged; a null unit is stored as is.
		/// </summary>
		internal FieldLineChange(int fl_from, int fl_to, GameUnit gu)
		{
			from = fl_from;
			to = fl_to;
			unit = gu;
		}
	}

	// くノ一スキル：評価値
	class SkillKunoichiScore
	{
		/// <summary>
		/// Pairs a unit with a float rating so that candidate units can be compared by value.
		/// </summary>
		internal float		score;
		internal GameUnit	unit;
	}

	// くノ一スキル：クナイ
	class SkillKunoichiKunai
	{
		/// <summary>
		/// Per-kunai state: the arrow object, an index to a unit, a time value, and the start and
		/// end points the throw is drawn between.
		/// </summary>
		internal GameArrow	arrow;
		internal int		unitIndex;
		internal float		procTime;
		internal Vector3	start;
		internal Vector3	end;
	}

	/// <summary>
	/// Each skill state enum starts with ENTER = 0, so a zero-initialised status field begins in
	/// ENTER.
	/// </summary>
	enum SkillStatusArtilleryman {
		ENTER = 0,
		PERFORMANCE,
		EXIT,
	}

	enum SkillStatusCarpenter {
		ENTER = 0,
		PERFORMANCE1,
		PERFORMANCE2,
		PERFORMANCE3,
		EXIT,
		HEALING,
	}

	enum SkillStatusEngineer {
		ENTER = 0,
		PERFORMANCE,
		EXIT,
	}

	enum SkillStatusGeneral {
		ENTER = 0,
		PERFORMANCE,
		EXIT,
		/// <summary>
		/// The General skill is the only one with two interrupt states besides the usual enter,
		/// performance and exit steps.
		/// </summary>
		INTERUPT_CANCEL,
		INTERUPT_FORCEEXIT,
	}

	enum SkillStatusKunoichi {
		ENTER = 0,
		PERFORMANCE,
		EXIT,
	}

	enum SkillStatusReinforce {
		/// <summary>
		/// Reinforce has only the ENTER state, so its status never leaves the zero value.
		/// </summary>
		ENTER = 0,
	}

	enum SkillStatusTeppouhei {
		ENTER = 0,
		PERFORMANCE,
	}

	/// <summary>
	/// Signature for an extra setup step on a popped enemy, given the unit, its formation and an
	/// int index.
	/// </summary>
	delegate void ememypop_exinitialize(GameUnit unit, MasterFormation mf, int index);
}

//-----------------------------------------------------------------------------
// 監視対象隊列情報
//-----------------------------------------------------------------------------
public sealed class GameUnit
{
	//-------------------------------------------------------------------------
	// 変数
	//-------------------------------------------------------------------------

	public string		nameID		{get;private set;}	// ID
	/// <summary>
	/// Only Reset and Setup assign group. Reset sets ENEMY, and Setup changes it only for the types
	/// it lists.
	/// </summary>
	public UnitGroup	group		{get;private set;}	// 陣営
	public UnitType		type		{get;private set;}	// 種別

	// 以下基本情報
	public Vector3		position;						// 表示位置
	public float		orderZ;							// 表示順序
	public bool			pauseIgnore;					// ポーズ対象外
	/// <summary>
	/// Reset sets this to -1 and popIndex to -1 as well, so -1 is the value a unit has before it is
	/// placed.
	/// </summary>
	public int			fieldLine;						// 現在いるフィールドライン
	public int			popIndex;						// 自分が発生したポーズ位置インデックス
	public Bounds		collision;						// コリジョン
	public int			id;								// インスタンスID
	public int			formationCol;					// 隊列の列数
	public UnitAIPattern currentAI;						// AIパターン
	public UnitAIPattern beforeAI;						// 直前のAIパターン
	public int			aiUnitState;					// AIユニットステート
	/// <summary>
	/// Reset stores -1 here, which is distinct from any instance id handed to the constructor that
	/// is zero or above.
	/// </summary>
	public int			aiTargetUnitID;					// AIターゲットユニットのインスタンスID
	public int			aiState;						// AIステート
	public float		aiContTime;						// AIの継続時間
	public float		aiContTgtTime;					// AIのターゲット対象継続時間
	public float		aiWork;							// AI作業変数
	/// <summary>
	/// Reset sets -1 here rather than 0, unlike the other AI timers.
	/// </summary>
	public float		aiPanicTime;					// パニック時間
	public float		aiReattackTime;					// 攻撃間隔時間
	/// <summary>
	/// ConditionPoison and ConditionFlame are structs held in fields, so the Add/Reset methods
	/// change them in place. A copy taken into a local would not affect the unit.
	/// </summary>
	public ConditionPoison	condPoison;					// 状態：毒
	public ConditionFlame	condFlame;					// 状態：炎
	public Vector2		aiWorkPos;						// AI作業変数

	// ステータス
	public int			hp;								// HP
	public int			damage;							// ダメージ
	/// <summary>
	/// Indexed by (int)UnitAIPattern. It is allocated only by UpdateEnemyAIPercent, and Reset
	/// leaves it alone.
	/// </summary>
	public int[]		aiWorkPercent;					// AI作業変数（発動確率）
	/// <summary>
	/// Null for units without boss data. ResetDamageAccume checks it, but DamageAccume,
	/// UpdateBossSkillGauge and the boss branch of UpdateEnemyAIPercent use it directly.
	/// </summary>
	public BossAIParam	boss;							// BossUnit

	// 最後にダメージを受けた時の情報
	public WeaponType	lastDamageWeapon;				// 武器
	public UnitType		lastDamageUnitType;				// ユニット種別

	// 隊列ボーナス
	public bool			formationMode;					// 隊列ボーナスモード
	public int			formationAttack;				// 隊列ボーナス：攻撃値
	public int			formationSpeed;					// 隊列ボーナス：攻撃速度%
	public int			formationDefense;				// 隊列ボーナス：防御値
	public int			formationHP;					// 隊列ボーナス：体力

	// 属性
	public UnitCollisionMode	collisionMode;			// 衝突モード
	public UnitAbillity			abillity;				// ユニットの能力
	public MasterEnemy			masterEnemy;			// 参照：MasterEnemy
	public MasterSoldier		masterSoldier;			// 参照：MasterSoldier

	// 終了通知
	public unitAIEventInterrupt intprocDeath;			// 終了通知
	public unitAIEventInterrupt	intprocAttackShort;		// 移動攻撃通知

	// スプライト制御関連
	public Transform	transform;
	public SsSprite		ssSprite;
	public SSAResource	animation;

	// ブレディング
	public Transform smProgressHP;
	public Transform smEffect;
	public float	 smProgressHPTime;

	//-------------------------------------------------------------------------
	// 初期化
	//-------------------------------------------------------------------------
	public GameUnit( int instid )
	{
		// Only the id is stored. All other fields keep default values until Initialize or Reset
		// runs, and both condition structs start disabled.
		id = instid;
	}

	//-------------------------------------------------------------------------
	// Bossの与ダメージの蓄積をリセットする
	//-------------------------------------------------------------------------
	public void ResetDamageAccume()
	{
		// Stores the current hp as the baseline that DamageAccume measures from; the call does
		// nothing for units without boss data.
		if ( null != boss ) {
			boss.hpAccume = hp;
		}
	}

	//-------------------------------------------------------------------------
	// Bossの与ダメージの蓄積 取得(0～1.0)
	//-------------------------------------------------------------------------
	public float DamageAccume { get {
		// Loss since the last ResetDamageAccume as a fraction of base hp. For example, a baseline
		// of 800, hp 650 and abillity.hp 1000 give 150 / 1000 = 0.15. The result goes negative if
		// hp rose above the baseline.
		int nacc = boss.hpAccume - hp;
		return (float)nacc / abillity.hp;
	} }

	//-------------------------------------------------------------------------
	// Bossのスキルゲージ更新
	//-------------------------------------------------------------------------
	public void UpdateBossSkillGauge()
	{
		// The gauge gains more the lower the HP is; for example with a base of 100 at 30% HP the
		// gain is 70 plus the ATTACK_SPECIAL percentage. Both boss and aiWorkPercent must already be set.
		int value = App.AI_BOSS_SKILLGAUGE_BASE - ( hp * 100 / abillity.hp );
		// The clamp keeps the HP term from ever lowering the gauge. The HP percentage uses integer
		// division, so hp 333 of 1000 counts as 33.
		if (value < 0) {
			value = 0;
		}
		// The gauge grows on every call; nothing in this code lowers it.
		boss.bossSkillGauge += value + aiWorkPercent[(int)UnitAIPattern.ATTACK_SPECIAL];		// ユニットがダメージを受ける度に累積
	}

	//-------------------------------------------------------------------------
	// 初期設定（1軍連隊で1度設定するだけ）
	//-------------------------------------------------------------------------
	public void Initialize( SsSprite sspr )
	{
		// Reset runs before the new sprite is stored. On the first call ssSprite is still null, so
		// no sprite animation is cleared.
		Reset();
		ssSprite = sspr;
		// The transform is taken from the sprite, so sspr must not be null.
		transform = ssSprite.transform;
	}
	
	//-------------------------------------------------------------------------
	// リセット
	//-------------------------------------------------------------------------
	public void Reset()
	{
		if (ssSprite != null)
		{
			// Clearing the animation stops the sprite from showing the previous unit's motion when
			// this object is reused.
			ssSprite.Animation = null;
		}
		// Enemy is the default type and group after a reset; Setup replaces both.
		type = UnitType.ENEMY_UNIT;
		group = UnitGroup.ENEMY;
		condPoison.Reset();
		condFlame.Reset();

		aiReattackTime = 0;
		currentAI = UnitAIPattern.WALK;
		beforeAI = UnitAIPattern.WALK;
		animation = null;
		nameID = null;
		// Vector2.zero converts implicitly to a Vector3 with z = 0.
		position = Vector2.zero;
		orderZ = 0;
		fieldLine = -1;
		popIndex = -1;
		collisionMode = UnitCollisionMode.NORMAL;
		damage = 0;
		pauseIgnore = false;
		masterEnemy = null;
		masterSoldier = null;
		// Clearing both callbacks prevents a reused unit from notifying the previous owner's
		// handlers.
		intprocDeath = null;
		intprocAttackShort = null;
		aiUnitState = 0;
		aiTargetUnitID = -1;
		aiState = 0;
		aiContTime = 0;
		aiContTgtTime = 0;
		aiWork = 0;
		aiReattackTime = 0;
		formationDefense = 0;
		formationCol = 0;
		// Reset leaves hp, abillity, collision, aiWorkPercent, aiWorkPos and the attack, speed and
		// HP formation bonuses unchanged; only formationDefense is zeroed here.
		aiPanicTime = -1;

		// 状態凝視
		condPoison.enabled = false;
		condFlame.enabled = false;

		// 最後にダメージを受けた時に凝視していた武器
		lastDamageWeapon = WeaponType.INVALID;
		lastDamageUnitType = UnitType.PLAYER;

		// Boss
		boss = null;
	}
	
	//-------------------------------------------------------------------------
	// 開放
	//-------------------------------------------------------------------------
	public void Release()
	{
		// Reset runs first, while ssSprite is still referenced, so the sprite's animation is
		// cleared before the references are dropped.
		Reset();
		ssSprite = null;
		smProgressHP = null;
		smEffect     = null;
		transform = null;
		animation = null;
	}

	//-------------------------------------------------------------------------
	// 設定
	//-------------------------------------------------------------------------
	public void Setup( UnitType utype, string unitName )
	{
		type = utype;
		nameID = unitName;

		// Types not listed in the switch keep whatever group was set before, which is ENEMY
		// straight after Reset.
		switch(utype)
		{
		case UnitType.PLAYER:
		case UnitType.PLAYER_UNIT:
		case UnitType.PLAYER_ARROW:
			this.group = UnitGroup.PLAYER;
			break;

		case UnitType.ENEMY_UNIT:
		case UnitType.ENEMY_UNIT_FORMATIONBOSS:
		case UnitType.ENEMY_UNIT_BOSS:
		case UnitType.ENEMY_ARROW:
			this.group = UnitGroup.ENEMY;
			break;   	
		}
	}

	//-------------------------------------------------------------------------
	// 隊列ボーナスの設定
	//-------------------------------------------------------------------------
	public void SetupFormationBonus(MasterFormation.FormationBonus[] bonus)
	{
		// All bonus fields are zeroed first, so repeated calls replace the totals instead of
		// adding to them.
		formationMode = false;
		formationAttack = 0;
		formationSpeed = 0;
		formationDefense = 0;
		formationHP = 0;
		// Only a null array clamps hp back to base. An empty array turns formationMode on with all
		// bonuses at zero and leaves hp unchanged.
		if (bonus == null)
		{
			if (hp > abillity.hp) {
				hp = abillity.hp;	// 隊列ボーナスなしの場合は強化済みステータスから戻す
			}
			return;
		}
		formationMode = true;
		// Entries of the same type add up. For example, two POWER entries of 5 and 3 give
		// formationAttack 8. Entries of other types are ignored.
		for (int i=0; i<bonus.Length; i++)
		{
			if (bonus[i].type == FormationBonusType.POWER) {
				this.formationAttack += bonus[i].value;
			}
			else if (bonus[i].type == FormationBonusType.SPEED) {
				this.formationSpeed += bonus[i].value;
			}
			else if (bonus[i].type == FormationBonusType.DEFENSE) {
				this.formationDefense += bonus[i].value;
			}
			else if (bonus[i].type == FormationBonusType.HP) {
				this.formationHP += bonus[i].value;
			}
		}
	}
	
	//-------------------------------------------------------------------------
	// アニメーションの変更
	//-------------------------------------------------------------------------
	public void ChangeAnimation(string anmname, int playcount)
	{
		// Silently does nothing when there is no sprite, no resource, or no animation with that
		// name.
		if (ssSprite != null && animation != null)
		{
			SsAnimation anm = animation.GetAnimation(anmname);
			if (anm == null) return;
			// PlayCount is set before the animation is started or swapped, so the new count
			// applies to this run.
			ssSprite.PlayCount = playcount;
			if (ssSprite.Animation == anm) {		// 同じアニメーションの場合は開始し直す（そうしないと勝利ダンスで動きが止まる）
				ssSprite.AnimFrame = 0;
				ssSprite.Play();
			} else {
				ssSprite.Animation = anm;
			}
		}
	}

	//-------------------------------------------------------------------------
	// アニメーションの停止
	//-------------------------------------------------------------------------
	public void StopAnimation()
	{
		if (ssSprite != null)
		{
			// Pause keeps the current frame; ChangeAnimation later resumes with a new or restarted
			// clip.
			ssSprite.Pause();
		}
	}
	
	//-------------------------------------------------------------------------
	// ステージでの敵の確率の更新
	//-------------------------------------------------------------------------
	public void UpdateEnemyAIPercent(int stage)
	{
		// Player-side types are untouched, so their aiWorkPercent stays null unless set elsewhere.
		if (type == UnitType.ENEMY_UNIT || type == UnitType.ENEMY_UNIT_FORMATIONBOSS || type == UnitType.ENEMY_UNIT_BOSS)
		{
			if (aiWorkPercent == null)
			{
				// The array is sized from masterEnemy at the first call and reused afterwards, so
				// masterEnemy must be set before this runs.
				aiWorkPercent = new int[masterEnemy.aiPercent.Length];
			}
			for (int i=0; i<aiWorkPercent.Length; i++)
			{
				// The base rates are copied afresh on every call, so stage bonuses and escape
				// scaling never compound across calls.
				aiWorkPercent[i] = masterEnemy.aiPercent[i];
			}
			if (this.type == UnitType.ENEMY_UNIT_BOSS)
			{			
				if (aiWorkPercent[ (int)UnitAIPattern.ATTACK_SPECIAL ] > 0)
				{			// スキルを持っている場合のみ
					// The stage bonus grows by one step per divisor stages, up to a cap. With
					// integer constants, a divisor of 10 and a cap of 5, stage 37 adds 3 and stage
					// 80 adds 5.
					aiWorkPercent[ (int)UnitAIPattern.ATTACK_SPECIAL ] = aiWorkPercent[ (int)UnitAIPattern.ATTACK_SPECIAL ] + (int)Mathf.Min(stage / App.AI_CALCPER_SKILL_MIN_STAGEDIV, App.AI_CALCPER_SKILL_MAX);

					// Reads boss directly, so a unit of type ENEMY_UNIT_BOSS must have boss data
					// by this point.
					if ( boss.bossSkillGauge >= App.AI_BOSS_SKILLGAUGE_LIMIT )
					{
						aiWorkPercent[ (int)UnitAIPattern.ATTACK_SPECIAL ] += App.AI_BOSS_SKILLGAUGE_PERADD;
					}
				}
				// As with the skill rate, a pattern with a zero base rate stays at zero; only
				// patterns the enemy already has receive the stage bonus.
				if (aiWorkPercent[ (int)UnitAIPattern.ATTACK_SHORT ] > 0)
				{
					aiWorkPercent[ (int)UnitAIPattern.ATTACK_SHORT ] = aiWorkPercent[ (int)UnitAIPattern.ATTACK_SHORT ] + (int)Mathf.Min(stage / App.AI_CALCPER_ATTACKSHORT_MIN_STAGEDIV, App.AI_CALCPER_ATTACKSHORT_MAX);
				}
				if (aiWorkPercent[ (int)UnitAIPattern.ATTACK_LONG ] > 0)
				{
					aiWorkPercent[ (int)UnitAIPattern.ATTACK_LONG ] = aiWorkPercent[ (int)UnitAIPattern.ATTACK_LONG ] + (int)Mathf.Min(stage / App.AI_CALCPER_ATTACKLONG_MIN_STAGEDIV, App.AI_CALCPER_ATTACKLONG_MAX);
				}
				if (aiWorkPercent[ (int)UnitAIPattern.DEFENSE ] > 0)
				{			// 防御システムのある場合のみ
					aiWorkPercent[ (int)UnitAIPattern.DEFENSE ] = aiWorkPercent[ (int)UnitAIPattern.DEFENSE ] + (int)Mathf.Min(stage / App.AI_CALCPER_DEFENSE_MIN_STAGEDIV, App.AI_CALCPER_DEFENSE_MAX);
				}
				if (aiWorkPercent[ (int)UnitAIPattern.ESCAPE ] > 0)
				{			// 逃走システムのある場合のみ
					aiWorkPercent[ (int)UnitAIPattern.ESCAPE ] = aiWorkPercent[ (int)UnitAIPattern.ESCAPE ] + (int)Mathf.Min(stage / App.AI_CALCPER_ESCAPE_MIN_STAGEDIV, App.AI_CALCPER_ESCAPE_MAX);
				}
			}
			// Formation bosses skip the stage bonuses above but still get the low-HP escape
			// scaling.
			if (this.type == UnitType.ENEMY_UNIT_FORMATIONBOSS || this.type == UnitType.ENEMY_UNIT_BOSS)
			{		// Boss類
				// Maximum HP here is base plus formationHP. For example, hp 300, base 800 and
				// bonus 200 give 0.3.
				float hpPer = (float)this.hp / (this.abillity.hp + this.formationHP);
				// The first threshold is tested first, so when both thresholds are met only
				// SCALEESCAPE_1 applies. The scaled value is truncated to int.
				if (hpPer < App.AI_PERCENTINCREASE_LESSHP_1)
				{
					aiWorkPercent[ (int)UnitAIPattern.ESCAPE ] = (int)(aiWorkPercent[ (int)UnitAIPattern.ESCAPE ] * App.AI_PERCENTINCREASE_SCALEESCAPE_1);
				}
				else if (hpPer < App.AI_PERCENTINCREASE_LESSHP_2)
				{
					aiWorkPercent[ (int)UnitAIPattern.ESCAPE ] = (int)(aiWorkPercent[ (int)UnitAIPattern.ESCAPE ] * App.AI_PERCENTINCREASE_SCALEESCAPE_2);
				}
			}
		}
	}

	//-------------------------------------------------------------------------
	// 毒状態の付与
	//-------------------------------------------------------------------------
	public void AddPoisonCondition(int damage, float time)
	{
		// Applying poison again restarts the timer and replaces the damage; the effects do not
		// stack.
		condPoison.enabled = true;
		condPoison.contTime = 0.0f;
		condPoison.effectTime = time;
		condPoison.damage = damage;
	}
	
	//-------------------------------------------------------------------------
	// 毒状態の解除
	//-------------------------------------------------------------------------
	public void ResetPoisonCondition()
	{
		// This has the same effect as condPoison.Reset().
		condPoison.enabled = false;
		condPoison.contTime = 0.0f;
		condPoison.effectTime = 0.0f;
		condPoison.damage = 0;
	}

	//-------------------------------------------------------------------------
	// 炎状態の付与
	//-------------------------------------------------------------------------
	public void AddFlameCondition(int damage, float time)
	{
		condFlame.enabled = true;
		condFlame.contTime = 0.0f;
		condFlame.effectTime = time;
		condFlame.damage = damage;
		// Picks a new random offset of up to 15 units on each axis every time the flame is
		// applied.
		condFlame.posOffset = new Vector2( UnityEngine.Random.Range( -15.0f, 15.0f ), UnityEngine.Random.Range( -15.0f, 15.0f ) );
	}
	
	//-------------------------------------------------------------------------
	// 炎状態の解除
	//-------------------------------------------------------------------------
	public void ResetFlameCondition()
	{
		// Unlike condFlame.Reset, this leaves effectTime and posOffset as they were.
		condFlame.enabled = false;
		condFlame.contTime = 0.0f;
		condFlame.damage = 0;
	}

	//-------------------------------------------------------------------------
	// 衝突エリアの計算
	//-------------------------------------------------------------------------
	public void UpdateCollisionArea()
	{
		// The collision size comes from masterEnemy, which must be set.
		MasterEnemy me = masterEnemy;
		// The box is centred half its height above position, so its bottom sits at position.y; for
		// example, y 50 and height 40 give a box from 50 to 90. The depth of 10000 keeps z order
		// from affecting overlap.
		collision = new Bounds(
						new Vector3(position.x, position.y + (me.collision_height/2.0f), position.z),
						new Vector3(me.collision_width, me.collision_height, 10000)
						);
	}
	
	// 終了通知
	public delegate void unitAIEventInterrupt(GameUnit unit);
}

//-----------------------------------------------------------------------------
// ゲームセッション管理
//-----------------------------------------------------------------------------
public sealed class GameSession
{
	//-------------------------------------------------------------------------
	// 変数
	//-------------------------------------------------------------------------
	// 共通

	public float deltaTime;		// フレーム時間

	/// <summary>
	/// Stage numbers start at 1; the cost, energy and boss formulas subtract 1 or divide by a
	/// period based on that.
	/// </summary>
	public int SelectedStage;					// プレイ中のステージ

	// ステージ

	public float	procTime;					// 経過時間
	public float	popTime;					// 次を生成するまでの累積時間
	public int		popPointIndex;				// POP指定配列の現在参照位置
	public float	stageChangeTime;			// ステージ切り替え時間
	public float	archerReloadTime;			// アーチャーの次の射撃までの時間

	public StageType 					stageType = StageType.NORMAL;	// ステージの種類（Boss/Normal）
	public SkillDeckStatus[] 			skillDeck = null;				// スキルデッキ
	/// <summary>
	/// -1 is the starting value for the skill deck movement frame.
	/// </summary>
	public int							frameSkillBegin = -1;			// スキルデッキの移動
	public Vector3 						posSkillTargetPoint;			// スキル対象座標
	public bool							defeatBoss;						// Bossを撃破した
	public WeaponType					defeatBossWeaponType;			// Bossを撃破した武器
	public ConditionFlame[]				condGateFlame;					// 状態：炎

	public MasterEnemy 					bossMaster = null;				// Bossのマスター
	public bool							defeatHugeShip;					// 超大型船を撃破した
	public bool							availableHugeShip;				// 超大型船を使う
	public int							hpHugeShip;						// 超大型船のHP

	public bool 						damageTougun;					// 投石君による城壁ダメージ処理
	public bool							damageTosshin;					// 投身の術による城壁ダメージ処理

	public float 						archerPower;					// ステージでの矢の攻撃力（ステージ開始時に確定）
	public float	 					archerReloadFrameTime;			// ステージでのリロード時間（ステージ開始時に確定）
	public int							archerCorps;					// ステージでのロングボウ連射数（ステージ開始時に確定）
	public int							archerKickback;					// ソルジャー衝撃力（ステージ開始時に確定）
	public float     					attackRate;						// ステージでの攻撃力倍率（ステージ開始時に確定）
	/// <summary>
	/// Sized to SkillAbillityType.MAX in StageBegin and refilled by UpdateSkillAbillity.
	/// </summary>
	public int[]						skillAbillity;					// スキルバフの総合計(0=城力, 1=攻撃力)
	public int							archerReloadFrame	= 0;		// MasterArceLevelUpで定義されたアーチャーリロード時間（ステージ開始時に確定）
	public WeaponType					archerWeapon;					// アーチャー用の武器（招待侍は異なる）
	public float						archerModPower;					// ステージ開始時の攻撃力倍率（招待侍の効果による）
	public float						archerModSpeedTime;				// ステージ開始時の射撃間隔倍率（招待侍の効果による）
	public float						archerModMPRecovery;			// ステージ開始時のモラル回復量倍率（招待侍の効果による）
	public float						archerModSkillRecovery;			// ステージ開始時のスキル回復量倍率（招待侍の効果による）
	public float						archerModSkillRecoveryView;		// 表示のみ
	public float						archerModSoftCurrency;			// ステージ開始時の魂入手量倍率（招待侍の効果による）

	// 一定フレーム内で加算するパラメータ
	public int		 					frameDamage;					// フレームごとのダメージ
	public int							frameSoftCurrency;				// フレームごとの入手ソフトカレンシー


	public float	hp;				// 陣地HP
	public float	hpMax;			// 陣地HP最大値
	public float	mp;				// 陣地士気
	public float	mpMax;			// 陣地士気最大値
	public int		gateLevel;		// ゲートの強度
	
	// 配置情報
	public List<StagePopPoint> popPoint = null;		// POP指定
	public int		popPointCount;					// POP全数

	public int		popUnitCount;					// 出現数
	public int		countUseBossSkill = 0;			// Bossが使用したスキル総数
	
	// 統計情報
	public StageStatistics statistics;
	
	// 獲得した実績
	public List<string> achievementList = null;

	// 獲得した経験値集計
	public int upLevel = 0;		// レベル上限に達する以前の、レベルアップで得たレベル数
	public long exp = 0;		// レベルアップで得た経験値

	// 倒した敵の強さ集計（スキル発動に使う魂計算用）
	public int score = 0;
	public int bossscore = 0;
	
	public Money bonusCurrency;				// ステージ終了時、最後の兵士を倒した時に加算するボーナス
	
	public SessionStatus		sessionStatus;			// ステータス

	public Money				stageStartCurrency;		// ステージ開始時のプレイヤー所持資金[Read Only]
	public int					stageStartLevel;		// ステージ開始時のプレイヤーレベル[Read Only]
	public long					stageStartExp;			// ステージ開始時のプレイヤー経験値[Read Only]
	public int					StageBuildCost{ get;private set; }	// ステージのコスト[Read Only]
	public int					StageCostFormationRangeLow{ get;private set; }	// ステージの隊列予約範囲[Read Only]
	
	// 本日の曜日
	public int					dayOfWeek;

	// ビデオ記録モード
	public bool					isVideoRecord;

	// ビデオ記録開始モード
	public int					isVideoRecordInCamType;

	//-------------------------------------------------------------------------
	// コンストラクタ
	//-------------------------------------------------------------------------
	public GameSession()
	{
		SelectedStage = 1;

		ResetStatistics();
		exp = 0;
		upLevel = 0;
		score = 0;
		bossscore = 0;
		stageStartExp = 0;
		bonusCurrency.Zero();
		stageStartCurrency.Zero();
		countUseBossSkill = 0;
		attackRate = 1.0f;
		defeatHugeShip = false;
		availableHugeShip = false;
		hpHugeShip = -1;
		damageTougun = false;
		damageTosshin = false;
		defeatBossWeaponType = WeaponType.INVALID;
		// This is only a starting value; CreateStageData replaces it with the range chosen for the
		// selected stage.
		StageCostFormationRangeLow = App.STAGE_COST_FORMATIONRANGE_LOW;

		// 本当は外からクリエイトするのが良いんだが・・
		sessionStatus = SessionStatus.ForwordBegin;
	}

	//-------------------------------------------------------------------------
	// リソース破棄
	//-------------------------------------------------------------------------
	public void ReleaseResources()
	{
		// skillDeck is only created in StageBegin, so this must run after it; empty slots are
		// skipped.
		for (int i=0; i<this.skillDeck.Length; i++)
		{
			if (this.skillDeck[i] != null)
			{
				this.skillDeck[i].ReleaseResources();
			}
		}
	}
	
	//-------------------------------------------------------------------------
	// ステージ開始のために消費する体力を計算
	//-------------------------------------------------------------------------
	public int CalculateRequireEnergy()
	{
		// For example, with MIN 5, SCALE 10 and MAX 10, stage 1 needs 5 and stage 21 needs 5 +
		// 20/10 = 7, using integer division.
		return Mathf.Min(App.STAGE_REQUIREENERGY_MIN + (this.SelectedStage - 1)/App.STAGE_REQUIREENERGY_SCALE, App.STAGE_REQUIREENERGY_MAX);
	}

	//-------------------------------------------------------------------------
	// ステージでpopするBossがあるかどうか
	//-------------------------------------------------------------------------
	public bool IsAvailableBoss
	{
		get	{
			// A boss appears on every stage that is a multiple of the period. With period 10 those
			// are stages 10, 20, 30 and so on; stage 0 also passes this test.
			if ( (this.SelectedStage % App.STAGE_BOSSSTAGE_PERIOD) != 0 ) {
				return false;
			}
			return true;
		}
	}

	//-------------------------------------------------------------------------
	// ステージでpopするBossを取得
	//-------------------------------------------------------------------------
	public MasterEnemy GetBossMasterEnemy()
	{
		if (!this.IsAvailableBoss) {
			return null;
		}
		
		string[] bossenemyid = MasterEnemy.BossEnemyID;
		if (bossenemyid == null) {
			return null;
		}
		int max = bossenemyid.Length;
		if (max <= 0) {
			return null;
		}

		int idx = this.SelectedStage / App.STAGE_BOSSSTAGE_PERIOD;
		// This catches stage 0 and negative stages, which pass the modulo test but have no boss
		// slot.
		if (idx <= 0) {
			return null;
		}
		// Bosses cycle through the list. With period 10 and two ids, stage 10 uses index 0, stage
		// 20 index 1 and stage 30 index 0 again.
		idx = (idx - 1) % max;
		
		MasterEnemy me = MasterEnemy.Get(bossenemyid[idx]);
		if (me == null) {
			return null;
		}
		return me;
	}

	//-------------------------------------------------------------------------
	// 出現フラグ
	//-------------------------------------------------------------------------
	public void ResetStatistics()
	{
		popUnitCount = 0;
		// A new statistics object is created rather than cleared, so any reference to the old one
		// keeps its values.
		statistics = new StageStatistics();
	}

	//-------------------------------------------------------------------------
	// パブリック初期化
	//-------------------------------------------------------------------------
	public void StageBegin(Player pl)
	{
		ResetStatistics();

		// StageBeginで確定するステータス変化
		archerWeapon = WeaponType.TYPE_DEFENSED_PLAYERWEAPON;
		archerModPower = 1.0f;
		archerModSpeedTime = 1.0f;
		archerModMPRecovery = 1.0f;
		archerModSkillRecovery = 1.0f;
		archerModSkillRecoveryView = 1.0f;	// 発動中に更新しても意味がないのでStageBeginで確定させている
		archerModSoftCurrency = 1.0f;
		string[] charaAnimationId = App.PLAYER_ANIMATION_ARCHER;
		if (pl.currentCharacter != null) {
			// Element 0 of each animation table is compared with the player's character. Elements
			// 1 to 5 hold the resource and animation names copied below.
			if ( pl.currentCharacter == App.PLAYER_ANIMATION_NINJA[0] ) {
				charaAnimationId = App.PLAYER_ANIMATION_NINJA;
				archerWeapon = WeaponType.SHURIKEN;
				archerModMPRecovery = App.PLAYER_INVITENINJA_MP_RECOVERY_BOOST;
				archerModSkillRecoveryView = App.PLAYER_INVITENINJA_SKILL_RECOVERY_BOOST;
				archerModSoftCurrency = App.PLAYER_INVITENINJA_SOFTCURRENCY_BOOST;
				// The value passed on to the skill decks is the reciprocal of the displayed boost;
				// a boost of 1.25 becomes 0.8.
				archerModSkillRecovery = 1.0f / archerModSkillRecoveryView;
			} else if ( pl.currentCharacter == App.PLAYER_ANIMATION_HIMEBC[0] ) {
				charaAnimationId = App.PLAYER_ANIMATION_HIMEBC;
				archerWeapon = WeaponType.KODACHI;
				archerModMPRecovery = App.PLAYER_HIMEBC_MP_RECOVERY_BOOST;
				archerModSkillRecoveryView = App.PLAYER_HIMEBC_SKILL_RECOVERY_BOOST;
				archerModSoftCurrency = App.PLAYER_HIMEBC_SOFTCURRENCY_BOOST;
				archerModSkillRecovery = 1.0f / archerModSkillRecoveryView;
			} else if ( pl.currentCharacter == App.PLAYER_ANIMATION_WOMENARCHER[0] ) {
				charaAnimationId = App.PLAYER_ANIMATION_WOMENARCHER;
				archerWeapon = WeaponType.ARROW2;
				archerModMPRecovery = App.PLAYER_WOMENARCHER_MP_RECOVERY_BOOST;
				archerModSkillRecoveryView = App.PLAYER_WOMENARCHER_SKILL_RECOVERY_BOOST;
				archerModSoftCurrency = App.PLAYER_WOMENARCHER_SOFTCURRENCY_BOOST;
				archerModSkillRecovery = 1.0f / archerModSkillRecoveryView;
			}
		}
		// These are static App fields, so the chosen character's animations apply to everything
		// that reads them until the next StageBegin.
		App.ARCHER_RESOURCEID		= charaAnimationId[1];
		App.ARCHER_BEGINANIMATION	= charaAnimationId[2];
		App.ARCHER_SHOOTANIMATION	= charaAnimationId[3];
		App.ARCHER_STANDANIMATION	= charaAnimationId[4];
		App.ARCHER_JOYANIMATION		= charaAnimationId[5];

		// スキルデッキステータスを作成
		skillDeck = new SkillDeckStatus[pl.deckSet.Length];
		// The deck has one slot per deckSet entry, and null entries stay null so slot indices line
		// up with the player's deck.
		for (int i=0; i<skillDeck.Length; i++)
		{
			if ( pl.deckSet[i] == null)
			{
				skillDeck[i] = null;
			} else {
				Upgrade upgrad = pl.UpgradeSkill( pl.deckSet[i] );
				skillDeck[i] = new SkillDeckStatus();
				skillDeck[i].Initialize( upgrad, i, archerModSkillRecovery );
			}
		}
		
		// A new zeroed array is created for each stage.
		skillAbillity = new int[(int)SkillAbillityType.MAX];

		// 経過時間を0に
		procTime = 0;
		popTime = 0;
		stageChangeTime = 0;

		// プレイヤー情報を取り込む
		stageStartLevel = pl.level;
		stageStartExp = pl.exp;
		stageStartCurrency = pl.money;

		// アーチャーレベルの計算
		archerCorps = 1;
		archerKickback = 0;
		hpMax = 10;
		mpMax = 10;
		calc_archer_level_value(pl);
		// The calculation can set these to zero from an empty upgrade sum, so each is raised to at
		// least 1 before hp and mp are filled.
		if (archerCorps <= 0) {
			archerCorps = 1;		// 1以下はあり得ない、つまりどこかで演算ミスってる
		}
		if (hpMax <= 0) {
			hpMax = 1;				// 1以下はあり得ない、つまりどこかで演算ミスってる
		}
		if (mpMax <= 0) {
			mpMax = 1;				// 1以下はあり得ない、つまりどこかで演算ミスってる
		}
		hp = hpMax;
		mp = mpMax;
		
		gateLevel = 0;
		
		// 計算後の内容をフレーム数へ変換
		archerReloadFrameTime = ( App.ARCHER_ARROW_BASE_RELOADTIME - archerReloadFrame ) / App.TARGETFRAMERATE * archerModSpeedTime;
		
		// リロード待ち時間
		archerReloadTime = 0;
	}

	//-------------------------------------------------------------------------
	// プレイヤーデータからアーチャーの攻撃力・射撃感覚・連射数・衝撃力・城壁HP・士気HPを算出する
	//-------------------------------------------------------------------------
	void calc_archer_level_value(Player pl)
	{
		// 攻撃力・射撃感覚・連射数・衝撃力・城壁HP・士気HPを計算する
		MasterArcherLevelUp[] mc = MasterArcherLevelUp.GetAll();
		int buff = 0;
		int i,k;
		Upgrade upgrad;
		
		// 100 means a multiplier of 1.0 when no reached level carries ATTACK_RATE.
		int attackRateValue = 100;
	
		// Each level-up master entry looks up the player's upgrade of that type and sums its
		// parameters up to the player's level.
		for (i=0; i<mc.Length; i++)
		{
			upgrad = pl.UpgradeArcher( mc[i].type );
			 
			// 足し算型のステータスアップ
			MasterArcherLevelUp.Parameter[] param = mc[i].parameter;
			buff = 0;
			for (k=0; k<param.Length; k++)
			{
				// The loop stops at the first entry above the player's level, so parameters must
				// be in ascending level order. For example, levels 1, 3 and 5 with values 10, 5
				// and 5 give 15 at level 4.
				if (upgrad.level < param[k].level) break;
				buff += param[k].upgrade_value;
				if (param[k].special_type == ArcherAbillityType.KICK_BACK) {
					// Kickback accumulates over the reached levels; StageBegin resets it first.
					this.archerKickback += param[k].special_value;
				} else if (param[k].special_type == ArcherAbillityType.ATTACK_RATE ) {
					// Unlike kickback, the attack rate is replaced rather than summed, so the last
					// reached entry across all masters wins.
					attackRateValue = param[k].special_value;
				}
			}

			// ステータスごとの影響を反映
			if (upgrad.id == MiscSettings.ArcherPowerID)		// 矢玉パワー
			{
				archerPower = buff * archerModPower;
			}
			else if (upgrad.id == MiscSettings.ArcherSpeedID)	// 矢玉リロード時間
			{
				// This is a reduction in frames; StageBegin subtracts it from the base reload time
				// before converting to seconds.
				archerReloadFrame = buff;
			}
			else if (upgrad.id == MiscSettings.ArcherCorpsID)	// 矢玉発射数
			{
				archerCorps = buff;
			}
			else if (upgrad.id == MiscSettings.ArcherCastleHPID)	// 城壁HP
			{
				hpMax = buff;
			}
			else if (upgrad.id == MiscSettings.ArcherMoraleID)		// 士気MP
			{
				mpMax = buff;
			}
		}
		
		// For example, a special value of 150 gives a multiplier of 1.5.
		this.attackRate = (float)attackRateValue / 100.0f;		// ステージ前の最終攻撃力倍率
	}
	
	//-------------------------------------------------------------------------
	// ステージ開始POPの作成
	//-------------------------------------------------------------------------
	public int CreateStageData()
	{
		List<StagePopPoint> work = new List<StagePopPoint>(60);

		// コスト計算
		calc_basecost();
		StagePopPoint pop;
		float	basetime = 0;
		// costWork tracks the budget not yet handed out, while cost stays at the full total for
		// the per-time shares.
		float	costWork = (float)this.StageBuildCost;
		float	cost = costWork;
		this.popUnitCount = 0;
		float	time;
		int		selectedFormationRange = App.STAGE_COST_FORMATIONRANGE_LOW;
		if (App.STAGE_COST_FORMATIONRANGE_LOW_ARRAY != null ) {
			int lastStage = -1;
			// The array holds pairs of (minimum stage, range). The pair with the largest minimum
			// not above SelectedStage wins, and a later pair wins a tie. For pairs {1,2, 10,4,
			// 20,6}, stage 15 picks 4.
			for (int i=0; i<App.STAGE_COST_FORMATIONRANGE_LOW_ARRAY.Length; i=i+2) {
				if (this.SelectedStage < App.STAGE_COST_FORMATIONRANGE_LOW_ARRAY[i]) {
					continue;		// 必要なステージ数を満たしていない
				}
				if (lastStage <= App.STAGE_COST_FORMATIONRANGE_LOW_ARRAY[i]) {		// 大きいほどポジティブ
					lastStage = App.STAGE_COST_FORMATIONRANGE_LOW_ARRAY[i];
					selectedFormationRange = App.STAGE_COST_FORMATIONRANGE_LOW_ARRAY[i+1];
				}
			}
		}
		this.StageCostFormationRangeLow = selectedFormationRange;
		
		// 必要なイベントの確保
		MasterStageTime[] mst = MasterStageTime.GetAll();

		// Boss戦以外の場合はBossを除いたマスターを計算に使う
		MasterFormation[] mflist = MasterFormation.GetAll();

		// POP指定Cost作成
		for (int i=0; i<mst.Length; i++)
		{
			// Time entries with no base cost get no pop point and no share of the budget.
			if (mst[i].baseCost <= 0) {
				continue;
			}
			// Each time entry takes a fraction of the total. For example, 100 × 0.15 = 15; the
			// truncated remainder stays in costWork.
			float downc = cost * mst[i].cost;
			int c = (int)downc;
			if ( c <= 0 ) {	// POPできない場合は、Costを足して直ぐ出現するのと
							// Costが1足りなくてでないのとどちらがマシだろうか・・
				continue;
			}
			pop = new StagePopPoint();
			pop.time = mst[i].time;
			pop.cost = c;
			if (pop.cost > App.STAGE_COST_TIMEIDENTITY) {
				pop.cost = App.STAGE_COST_TIMEIDENTITY;		// １時間に発生するコストを制限
			}
			pop.pop = null;
			pop.popUnit = 0;
			work.Add(pop);

			// The uncapped share is subtracted, so any amount removed by the cap is not
			// redistributed.
			costWork -= (float)c;
		}
		
		// Costからもれたものを安いのから順に払い出す
		int idx = work.Count-1;
		// Fractional leftovers still cost a full point each, so 2.5 left over adds 1 to three
		// entries.
		while ( costWork > 0 ) {
			pop = work[idx];
			pop.cost += 1;
			if (pop.cost > App.STAGE_COST_TIMEIDENTITY) {
				pop.cost = App.STAGE_COST_TIMEIDENTITY;		// １時間に発生するコストを制限
			}
			costWork -= 1;
			idx -= 1;
			if (idx < 0) {
				idx = work.Count-1;
			}
		}
		
		// ランダム補完
		StagePopPoint[] workarray = work.ToArray();
		int diffcost = 0;
		for (int i=0; i<workarray.Length; i++)
		{
			int costValue = workarray[i].cost + diffcost;		// 代償
			time = workarray[i].time;
			diffcost = 0;
			MasterFormation mf = null;
			bool firstMap = false;

			// Formations are drawn until the point's cost is used up or no formation fits.
			while (costValue > 0)
			{
				int popCost;
				if (!firstMap) {
					// A formation qualifies when popCost ≤ cost ≤ costValue. With costValue 12 and
					// a range of -4, costs 8 to 12 qualify on the first draw; later draws accept
					// only a cost equal to what remains.
					popCost = costValue + selectedFormationRange;		// 最開始はこのコストで抽選する
				} else {
					popCost = costValue;		// 次は機械的にこのコストで抽選する
				}

				int count,k,select;

				// 基本値がCostランク内に引っかかる隊列情報を特定し、該当件数を算定する
				count=0;
				for (k=0; k<mflist.Length; k++)
				{
					// Boss formations are never drawn here; the boss is chosen separately at the
					// end.
					if ( mflist[k].isBoss ) {
						continue;
					}
					if ( (costValue >= mflist[k].cost) &&
					     (popCost <= mflist[k].cost) )
					{
						count++;
					}
				}
				// When nothing fits, the rest of this point's cost is dropped.
				if (count <= 0) {
					break;		// マッチしない；代償を防衛隊状態で補完したらおかしくなった
				}

				// 件数の中からランダムで隊列情報を確定する
				select = UnityEngine.Random.Range(0, count);
				count = 0;
				// A second pass with the same filter walks to the select-th match, which gives
				// each qualifying formation an equal chance.
				for (k=0; k<mflist.Length; k++)
				{
					if ( mflist[k].isBoss ) {
						continue;
					}
					if ( (costValue >= mflist[k].cost) &&
					     (popCost <= mflist[k].cost) )
					{
						if (count == select) {
							mf = mflist[k];
							break;
						}
						count++;
					}
				}
				if ( mf == null ) {
					break; 		// マッチしない；代償を防衛隊状態で補完したらおかしくなった
				}
				if ( mf.cost <= 0 ) {
					break; 		// マッチしない；代償を防衛隊状態で補完したらおかしくなった
				}

				// 抽選された隊列情報を、代償からマイナスし、POP情報にセットする
				if ( !firstMap ) {
					// The first formation fills the existing point. Later draws become new points
					// with cost -1, spaced STAGE_REPOP_PERIOD apart in time.
					workarray[i].pop = mf;
					firstMap = true;
				} else {
					StagePopPoint newinst = new StagePopPoint();
					newinst.time = time;
					newinst.cost = -1;
					newinst.pop = mf;
					work.Add(newinst);
				}
				costValue -= mf.cost;

				// POP間隔を増やす
				time += App.STAGE_REPOP_PERIOD;
			}
		}

		// ソート
		work.Sort(delegate(StagePopPoint mca1, StagePopPoint mca2) {
			// Times are compared in thousandths and cast to int, so points less than 0.001 apart
			// compare as equal, and their order is not guaranteed.
			return (int)(mca1.time * 1000 - mca2.time * 1000);						// time順に並び変える必要がある
		});

		// 保存
		popPoint = work;
		// The count includes the extra points added for second and later draws.
		popPointCount = work.Count;
		
		// Bossの選択
		this.bossMaster = null;
		if (this.IsAvailableBoss)
		{
			for (int i=0; i<mflist.Length; i++)
			{
				if (mflist[i].isBoss)
				{
					// The first boss formation in master order is used, and its first unit gives
					// the boss's enemy id.
					this.bossMaster = MasterEnemy.Get( mflist[i].units[0].enemy_id );	// Boss隊列は１隊列固定
					break;
				}
			}
		}

		// The method returns 0 on every path.
		return 0;
	}
	
	//-------------------------------------------------------------------------
	// 前提生成Cost算出
	//-------------------------------------------------------------------------
	void calc_basecost()
	{
		// For example, with FIX 100, BOOST 5, a period of 10 stages and PERIODBOOST 20, stage 23
		// gives 100 + 22×5 + 2×20 = 250, before the cap.
		StageBuildCost = App.STAGE_COST_FIX + (SelectedStage-1) * App.STAGE_COST_BOOST + ((SelectedStage-1) / App.STAGE_COST_PERIODBOOST_STAGE)*App.STAGE_COST_PERIODBOOST;
		if (StageBuildCost >= App.STAGE_COST_MAX) {
			StageBuildCost = App.STAGE_COST_MAX;
		}
	}
	
	//-------------------------------------------------------------------------
	// スキルの合計値の算出（スキルが実際に使われる前に合計値を算出しておく必要があるため）
	//-------------------------------------------------------------------------
	public void UpdateSkillAbillity()
	{
		// Totals are rebuilt from zero each call, so only currently active slots count; each
		// slot's array must be at least as long as the session's.
		for (int i=0; i<this.skillAbillity.Length; i++) {
			this.skillAbillity[i] = 0;
		}
		for (int i=0; i<this.skillDeck.Length; i++) {
			if (this.skillDeck[i] == null) {
				continue;
			}
			if (!this.skillDeck[i].isActive) {
				continue;
			}
			for (int j=0; j<this.skillAbillity.Length; j++)
			{
				this.skillAbillity[j] += this.skillDeck[i].skillAbillity[j];
			}
		}
		
	}
	
	//-------------------------------------------------------------------------
	// 列挙型
	//-------------------------------------------------------------------------
	public enum SessionStatus{				// ゲームの進み具合
		/// <summary>
		/// ForwordBegin is the state the constructor sets.
		/// </summary>
		ForwordBegin = 0,
		Game,
		GameOver,
		Cancel,
		Result,
	};
}

//-----------------------------------------------------------------------------
// ゲーム部品（親）
//-----------------------------------------------------------------------------
public sealed class StagePopPoint{
	public float	time;		// 時刻

	/// <summary>
	/// Draws added after the first in CreateStageData have cost -1.
	/// </summary>
	public int    	cost;		// Cost

	public MasterFormation	pop;		// 出現情報
	/// <summary>
	/// CreateStageData sets this to 0; other counting happens elsewhere.
	/// </summary>
	public int				popUnit;	// 出現ユニット集計数

	public bool		defeatFormation;			// 隊列撃破処理の有無
	public bool		defeatFormationComplete;	// 隊列撃破処理が完了した

	public StagePopPoint()
	{
		time			= 0;
		cost			= 0;
		pop				= null;
		popUnit			= 0;
		defeatFormation	= false;
		defeatFormationComplete	= false;
	}
}

//-----------------------------------------------------------------------------
// 状態情報：毒
//-----------------------------------------------------------------------------
public struct ConditionPoison {
	/// <summary>
	/// Value type: changes made through a GameUnit field apply in place, but a copy held in a local
	/// variable is separate.
	/// </summary>
	public bool		enabled;
	public int		damage;
	public float	effectTime;
	public float	contTime;

	public void Reset() {
		enabled = false;
		damage = 0;
		contTime = 0.0f;
		effectTime = 0.0f;
	}
}

//-----------------------------------------------------------------------------
// 状態情報：火炎
//-----------------------------------------------------------------------------
public struct ConditionFlame {
	public bool		enabled;
	public int		damage;
	public float	effectTime;
	public float	contTime;
	/// <summary>
	/// Set to a random offset of up to 15 units on each axis by AddFlameCondition, and to zero by
	/// Reset.
	/// </summary>
	public Vector2	posOffset;

	public void Reset() {
		enabled = false;
		damage = 0;
		contTime = 0.0f;
		effectTime = 0.0f;
		posOffset = Vector2.zero;
	}
}
