/*
 * Declares the enums, small structs, interfaces and one delegate shared across the game. They
 * cover unit, weapon, skill and AI kinds, sound and music indices, store and publisher
 * identifiers, and the Ss-prefixed animation format and blend types. Several enums carry MAX, Num
 * or INVALID sentinels next to the real entries. Where a value is packed, as in the format
 * versions and SsShaderType, it is built with shifts so that its fields can be combined and
 * masked.
 */
using UnityEngine;
using System;
using System.ComponentModel;

public enum ArcherAbillityType : int
{
    NONE = 0,
    KICK_BACK,
    ATTACK_RATE,
}
/// <summary>
/// BGM_ entries take 0-2 and ME_ entries follow at 3-6, so both share one index range.
/// </summary>
public enum BGMIndex : int
{
    BGM_TITLE = 0,
    BGM_GAME,
    BGM_BOSS,
    ME_BOSS,
    ME_GAMEOVER,
    ME_UP,
    ME_STAGE_CLEAR,
}
public enum BossSkillType : int
{
    TEPPOUHEI,
    TOSSHIN,
    HUGE_SHIP,
    TOUGUN,
    FUKUHEI,
    KIBAGUN,
    THUNDER,
    KILL_KILL,
    YAKIUCHI,
    LIGHT_ARROW,
    INVALID,
}
public enum ComplexAIType : int
{
    NONE = 0,
    SKILL,
    ATTACK_LONG,
}
public enum EscapeDirection : int
{
    NORMAL,
    FORWARD,
    REGION,
}
public enum FormationBonusType : int
{
    POWER,
    SPEED,
    DEFENSE,
    HP,
    INVALID,
}

public delegate bool GenericDialogDelegate(int button);

public enum GameSE : int
{
    YA_START,
    KEN_ATTACK,
    YARI_ATTACK,
    DAMAGE,
    SHOUT,
    TEPPOU_START,
    HOUHEI_START,
    HOUHEI_DAMAGE,
    KUNOICHI_START,
    HIME_SHOUT,
    SAKU,
    SHIRODAIKU,
    CURE,
    GAUGE,
    BOSS_TAME,
    BOSS_ATTACK,
    HIYA_START,
    HONOU,
    HORSE,
    WINDT,
    KEN_EFFECT,
    TAIGUN,
    WARAI,
    HIKARI_YA,
    WAVE,
    THUNDER,
    KEN_ATTACK_X3,

    /// <summary>
    /// MAX takes the value 27, the number of sound entries above it, so it equals the entry count
    /// only while it stays last.
    /// </summary>
    MAX,
}

public enum ItemType : int
{
    ENERGY = 0,
    UPGRADE, // 強化モジュール
    MISC, // 雑多
    SOFTCURRENCY,
    HARDCURRENCY,
    EXPERIENCE,
    INVALID
}
public struct ItemProb
{
    public string item_id;//アイテム 爆弾（item_bomb）、ポーション（item_energy6）
    public int count;//数量 10とか
    public int prob;//確率 Rate を 1/1 として計算する
}

public enum LoadState
{
    LOADING,
    COMPLETE,
    ERROR,
    UNLOADED,
}
/// <summary>
/// INVALID sits at -1, outside the 0-13 run of real stores, so it cannot collide with a store
/// value.
/// </summary>
public enum MarketType : int
{
    APPSTORE = 0,           // SelfService iOS:AppStore
    GOOGLEPLAY,             // SelfService Android:GooglePlayStore
    AMAZONAPPSTORE,         // SelfService Android:Amazon AppStore
    JAPANSOCIAL,            // Japan Social Game 用ストア
    PLAYPHONEVERIZON,
    PLAYPHONEGOOGLEPLAY,
    PLAYPHONESPRINT,
    SAMSUNGAPPS,            // SelfService Android:SamsungApps Store
    WINDOWSSTORE,           // WindowsStore
    WINDOWSPHONE,  //WindowsPhoneStore
    WAKUWAKU_APPSTORE,
    WAKUWAKU_AMAZONAPPSTORE,
    WAKUWAKU_WINDOWSSTORE,
    DEBUG,                  // a development build's market
    INVALID = -1,
};
public enum MenuSE : int
{
    SILENT = 0,
    ENTER,
    CANCEL,
    SCROLL_OPEN,
    SCROLL_CLOSE,
    LIST,
    COUNTUP,
    /// <summary>
    /// As in GameSE, MAX (7) equals the count of the entries before it, SILENT included.
    /// </summary>
    MAX,
}
public enum PublisherType
{
    LINKKIT = 0,
    WAKUWAKU,
    INVALID = -1,
};
public enum RankingType
{
    SCORE = 0,
}
public enum SkillAbillityType : int
{
    POWER,
    HP,
    POISON_TIME,
    RECOVERY,
    FENCE_HP,
    SAKU,
    KUNAI,
    POWER_UP,
    TIME,
    NUMBER,
    /// <summary>
    /// MAX is 10, the count of abilities above it; NONE follows at 11, outside the 0 to MAX range.
    /// </summary>
    MAX,
    NONE,
};
public enum SkillType
{
    REFINFORCE,
    GENERAL,
    KUNOICHI,
    ENGINEER,
    CARPENTER,
    TEPPOUHEI,
    ARTILLERYMAN,
    INVALID,
}
public enum SsAlphaBlendOperation : int
{
    Non = 0,
    Mix,
    Mul,
    Add,
    Sub,
    Num,
}
/// <summary>
/// Each version packs the major number into bits 16 and up and a minor byte into bits 8-15, so
/// later versions compare greater. For example, V315 is 0x030000 | 0x1500 = 0x031500, which lies
/// above V300 (0x030000) and below V320 (0x032000).
/// </summary>
public enum SsAnimeFormatVersion : int
{
    V100 = (( 1 << 16 ) | 0x70),
    V199 = (( 1 << 16 ) | ( 0x99 << 8 )),
    V200 = (( 2 << 16 )),
    V300 = (( 3 << 16 )),
    V315 = (( 3 << 16 ) | ( 0x15 << 8 )),
    V320 = (( 3 << 16 ) | ( 0x20 << 8 )),
    V332 = (( 3 << 16 ) | ( 0x32 << 8 )),
    V400 = (( 4 << 16 )),
}
public enum SsAnimePlayDirection : int
{
    Forward,
    Reverse,
    RoundTrip,
    ReverseRoundTrip,
}
public interface SsAttrValue
{
    bool HasValue { get; }

    int RefKeyIndex { get; set; }
    void SetValue(object v);
}
public interface SsAttrValueInterface
{
    SsAttrValueInterface Clone();
}
public enum SsColorBlendOperation : int
{
    Non = 0,
    Mix,
    Mul,
    Add,
    Sub,
    Num,
}
public enum SsColorBlendTarget : int
{
    None = 0,
    Overall,
    Vertex,
    Num,
}
public enum SsInheritanceType : int
{
    Parent = 0,
    Self,
    Num,
}
public enum SsInterpolationType : int
{
    None = 0,
    Linear,
    Hermite,
    Bezier,
    Num,
}
public enum SsKeyCastType : int
{
    Int = 0,
    Float,
    Bool,
    Hex,
    Degree,
    Other,
    Num,
}
public enum SsMaterialColorBlendOperation : int
{
    Non = 0,
    Mul,
    Num,
}
public enum SsPartType
{
    Normal = 0,
    Root,
    Null,
    Bound,
    Sound,
    Num,
}
/// <summary>
/// Uses the same major/minor packing as SsAnimeFormatVersion, with matching values for the names
/// the two share.
/// </summary>
public enum SsSceneFormatVersion : int
{
    V300 = (( 3 << 16 )),
    V315 = (( 3 << 16 ) | ( 0x15 << 8 )),
    V320 = (( 3 << 16 ) | ( 0x20 << 8 )),
    V332 = (( 3 << 16 ) | ( 0x32 << 8 )),
}
//-----------------------------------------------------------	
// enum
//-----------------------------------------------------------	
[Flags]
public enum SsShaderType : int
{
    /// <summary>
    /// The low four bits hold the color blend, the next four hold the alpha blend, and bit 8 holds
    /// the material-color multiply. For example, MulColor | AddAlpha | MulMatColor = 2 + 48 + 256 =
    /// 306.
    /// </summary>
    NonColor	= 0,
    MixColor	= 1,
    MulColor	= 2,
    AddColor	= 3,
    SubColor	= 4,
    ColorMask	= ((1 << 4) - 1),
    /// <summary>
    /// AlphaShift and MatColShift are shift counts kept as members, not flags to combine.
    /// </summary>
    AlphaShift	= 4,
    NonAlpha	= 0,
    MixAlpha	= 1 << AlphaShift,
    MulAlpha	= 2 << AlphaShift,
    AddAlpha	= 3 << AlphaShift,
    SubAlpha	= 4 << AlphaShift,
    AlphaMask	= (ColorMask << AlphaShift),
    MatColShift	= 8,
    NonMatColor	= 0,
    MulMatColor	= (1 << MatColShift),
    /// <summary>
    /// Mask covers all three fields: 0x0F | 0xF0 | 0x100 = 0x1FF (511).
    /// </summary>
    Mask		= AlphaMask | ColorMask | MulMatColor,

    /// <summary>
    /// Num is a fixed 50, not derived from the fields above.
    /// </summary>
    Num			= 50,
};
/// <summary>
/// Each key kind is its own bit, so one key can carry Note, Volume and UserData together (value 7).
/// </summary>
[Flags]
public enum SsSoundKeyFlags : int
{
    Note		= (1 << 0),
    Volume		= (1 << 1),
    UserData	= (1 << 2),
}
public enum SsSourceObjectType : int
{
    Anim	= 0,
    Root	= 1,
    Null	= 2,
    Num		= 3,
}
public enum StageType
{
    NORMAL,
    DAYEVENT,
}
/// <summary>
/// Each size's Description attribute holds its pixel dimensions as text, which can be read through
/// System.ComponentModel.DescriptionAttribute.
/// </summary>
public enum TapjoyDisplayAdSize
{
    [Description("320x50")]
    SIZE_320X50,
    [Description("640x100")]
    SIZE_640X100,
    [Description("768x90")]
    SIZE_768X90,
}
/// <summary>
/// PERCENT_MAX falls in the middle at 6, so BACK through HIME_GOAL take the values from 7 upward.
/// </summary>
public enum UnitAIPattern : int
{
    WALK = 0,		// 初期値
    DEFENSE,
    ESCAPE,
    ATTACK_SHORT,
    ATTACK_LONG,
    ATTACK_SPECIAL,
    PERCENT_MAX,
    BACK,
    ACCUMULATE,
    DAMAGE,
    PANIC,
    DEATH,
    ATTACK_FREQUENCYWAIT,	// 攻撃後、一定時間何もしない状態
    FIRSTWALK,
    CONTNONE,
    HUGE_SHIP,
    FUKUHEI,
    HIME_GOAL,
}
public struct UnitAbillity
{
    public int hp;				// HP
    public int attack;			// 攻撃力
    public float speed;				// 基本移動速度
    public float frequency;			// 攻撃頻度
    public int cntAttack;		// 攻撃回数
}
public enum UnitAnimationType : int
{
    WALK1 = 0,
    WALK2,
    READY,
    DEFENSE,
    DAMAGE,
    PANIC,
    ESCAPE,
    ATTACK_SHORT,
    ATTACK_LONG,
    ATTACK_SPECIAL,
    DEATH,
    POP,
    SKILL,
    MAX,
}
public enum UnitAttributeType : int
{
    NORMAL = 0,	// 初期値
    BOSS,
    BONUS,
    NINJA,
    INVALID,
}
public enum UnitCollisionMode : int
{
    NORMAL = 0,
    PLAYERATTACKONLY,
    INVISIBLE,
    THRU,
}
public enum UnitGroup : int
{
    PLAYER = 0,
    ENEMY,
    NEUTRAL,
}
public enum UnitType : int
{
    PLAYER = 0, // プレイヤー武将
    PLAYER_UNIT, // プレイヤー部隊
    PLAYER_ARROW, // プレイヤー弓兵
    ENEMY_UNIT, // 敵部隊
    ENEMY_UNIT_FORMATIONBOSS,
    ENEMY_UNIT_BOSS, // 敵ボス部隊
    ENEMY_ARROW, // 敵弓兵
    NATURE,
}
public enum UseUnifiedShaderEnum
{
    Default = 0,
    Yes = 1,	//ソートの有無に関係なく利用する
    No = 2,
}
/// <summary>
/// INVALID is 0 here, so a default-initialized WeaponType reads as INVALID.
/// </summary>
public enum WeaponType : int
{
    INVALID = 0,
    KEN,
    YARI,
    FIREARROW,
    BULLET,
    KUNAI,
    FIREARROW2,
    NAGINATA,
    CANNON,
    MOURIARROW,
    LIGHTARROW,
    HUGESHIPCANNON,
    POISON,
    DATEKILLWAVE,
    AKECHIBULLET,
    TYPE_DEFENSED_PLAYERWEAPON,
    /// <summary>
    /// ARROW is pinned to 15, which is also the implicit value of TYPE_DEFENSED_PLAYERWEAPON, so
    /// the two compare equal. SHURIKEN, KODACHI and ARROW2 continue at 16, 17 and 18.
    /// </summary>
    ARROW = 15,
    SHURIKEN,
    KODACHI,
    ARROW2,
}

namespace Beltelio.Lobi.SDK{
	/// <summary>
	/// Success is 0, and every failure code lies in the 100s.
	/// </summary>
	public enum APIStatusCode{
		Success = 0,
		NetworkError = 100,
		ResponseError = 101,
		FatalError = 102,
	}
}
