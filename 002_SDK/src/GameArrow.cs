/*
 * Pooled projectile data: position, collision bounds and ray, direction, attack, special state and
 * an optional hit callback, tied to a PackedSprite while in use. GObject builds arrows with an id
 * and calls Initialize on fetch and Release on return. Both calls reset every field to
 * player-arrow defaults.
 */
using UnityEngine;

public sealed class GameArrow {
	public int id { get; private set; }
	public UnityEngine.Vector3 position;
	public bool pauseIgnore;
	public int fieldLine;

	// 衝突範囲
	public Bounds collision;
	public Ray collisionRay;
	
	// 方向
	public Vector2 direction;
    
	// 攻撃力
	public int attack;

	// 特殊状態
	public enum State {
		NORMAL = 0, // 通常
		DEFENSE_REFLECT,	// ブシードージョン飛礫特質
		STORM_REFLECT	// 嵐反射専用
	};
	public State state;
	public float contTime;

	public UnitGroup group { get; private set; }
	public UnitType type { get; private set; }
	public UnitType typeParent;
	
	public WeaponType weaponType;
    
	public PackedSprite smSprite { get; private set; }
	public Transform transform;

	public GameArrow(int instid) {
		id = instid;
	}

	/// <summary>
	/// Resets first, so values from the arrow's previous use are cleared before the new sprite and
	/// its transform are attached.
	/// </summary>
	public void Initialize(PackedSprite pspr) {
		Reset();
		smSprite = pspr;
		transform = pspr.transform;
	}
	
    /// <summary>
    /// The defaults are those of a player arrow; the hit callback is cleared as well, so a callback
    /// from earlier use cannot fire.
    /// </summary>
    public void Reset() {
        type = UnitType.PLAYER_ARROW;
        typeParent = UnitType.PLAYER;
        group = UnitGroup.PLAYER;
        fieldLine = -1;
        attack = 0;
        position = Vector2.zero;
        weaponType = WeaponType.TYPE_DEFENSED_PLAYERWEAPON;
        pauseIgnore = false;
		state = State.NORMAL;
		contTime = 0f;
		direction = Vector2.zero;
		collision = new Bounds();
		collisionRay = new Ray();
		intprocHit = null;
	}

	// スプライトのリリースが必要
    public void Release() {
		smSprite = null;
        transform = null;
        Reset();
    }

    /// <summary>
    /// The group is derived from the type; any type not listed leaves the group unchanged.
    /// </summary>
    public void Setup(UnitType utype, string unitName) {
        type = utype;
        switch (utype) {
            case UnitType.PLAYER:
            case UnitType.PLAYER_UNIT:
            case UnitType.PLAYER_ARROW:
                group = UnitGroup.PLAYER;
                break;
            case UnitType.ENEMY_UNIT:
            case UnitType.ENEMY_ARROW:
                group = UnitGroup.ENEMY;
                break;
        }
    }

    public void ChangeAnimation(string anmname) {
		smSprite.PlayAnim(anmname);
	}

	public delegate void arrowEventInterrupt(GameArrow arrow, GameUnit tgt);
	public arrowEventInterrupt intprocHit;
	
};
