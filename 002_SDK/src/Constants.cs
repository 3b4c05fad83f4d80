/*
 * Gathers app-wide settings and small shared types. These are the social and ranking settings in
 * AppSocial, the Money pair of currency amounts whose stored values are offset by
 * App.JammingValue1, and a time window. Ranking and multiplier records are kept here too, along
 * with helpers that turn master-data text into game enums. The helpers compare exact,
 * case-sensitive strings and return an INVALID or NONE member when nothing matches, so callers
 * test for that value rather than catching an error.
 */
using UnityEngine;
using System;

public static class AppSocial
{
    /// <summary>
    /// The const fields are copied into calling code at compile time, while the static fields below
    /// can be reassigned at run time. The one static string without an initializer is null until
    /// assigned.
    /// </summary>
    public const string Facebook_AppID              = "YOUR_FACEBOOK_APP_ID";
    public const string Facebook_AppSecret          = "YOUR_FACEBOOK_APP_SECRET";
    public const string Facebook_AppSuffix          = "sengokudefense";
    public const string Twitter_ConsumerKey         = "YOUR_TWITTER_CONSUMER_KEY";
    public const string Twitter_ConsumerSecret      = "YOUR_TWITTER_CONSUMER_SECRET";
    public static string PLAYPHONE_SECRETKEY;
    public static string RANKINGID_STAGESCORE       = "YOUR_LEADERBOARD_ID_STAGESCORE";
    public static string RANKINGID_STAGEPROGRESS    = "YOUR_LEADERBOARD_ID_STAGEPROGRESS";
    public static string RANKINGID_TOTALDEFEAT    	= "YOUR_LEADERBOARD_ID_TOTALDEFEAT";
    public static bool ENABLE_VIDEORECORDER         = true;
    public static string LobiRECClientID            = "YOUR_LOBIREC_CLIENT_ID";
    public static string LobiRECClientSecret        = "YOUR_LOBIREC_CLIENT_SECRET";
    public static bool ENABLE_COMMUNITY             = true;
    public static string LobiComunityID             = "YOUR_LOBI_COMMUNITY_ID";
}

public struct Money
{
	/// <summary>
	/// Each amount is stored plus App.JammingValue1 and read back minus it, so the backing fields
	/// hold the plain amount only when that value is 0; with an offset of 100, setting 5 stores
	/// 105. The offset is read on every access, so if it changes after a set, the amount reads back
	/// shifted by the difference.
	/// </summary>
	private int int_softCurrency;
	public int softCurrency {
		get	{ return (int_softCurrency - App.JammingValue1); }
		set	{ int_softCurrency = (value + App.JammingValue1); }
	}
	private int int_hardCurrency;
	public int hardCurrency {
		get	{ return (int_hardCurrency - App.JammingValue1); }
		set	{ int_hardCurrency = (value + App.JammingValue1); }
	}
	public enum Type
	{
		SOFT_CURRENCY,
		HARD_CURRENCY,
	}

	/// <summary>
	/// A default Money reads as minus App.JammingValue1, not 0, because its backing fields are 0;
	/// Zero stores true zeros through the setters.
	/// </summary>
	public void Zero()
	{
		softCurrency = 0;
		hardCurrency = 0;
	}

	public void Clip()
	{
		// Each amount is decoded, passed by reference to ValueClip.Clip with 0 and its Constants
		// maximum, and then stored back encoded.
		int v = softCurrency;
		ValueClip.Clip(ref v, 0, Constants.Money_SoftCurrency_Max);
		softCurrency = v;
		v = hardCurrency;
		ValueClip.Clip(ref v, 0, Constants.Money_HardCurrency_Max);
		hardCurrency = v;
	}
}

public struct Accessibility
{
	public DateTime begin;
	public DateTime end;

	/// <summary>
	/// Both ends count as inside. A window whose begin is after its end contains no time, and a
	/// default window contains only DateTime.MinValue.
	/// </summary>
	public bool Contains(DateTime time) {
		if(this.begin > time) return false;
		if(this.end < time) return false;
		return true;
	}
}
	
public static class MarketTypeHelper
{
	public static MarketType ToMarketType(string s)
	{
		// "literal".Equals(s) returns false for null, so a null or unknown name gives INVALID;
		// matching is case-sensitive and exact.
		if("APPSTORE".Equals(s))			return MarketType.APPSTORE;
		if("GOOGLEPLAY".Equals(s))			return MarketType.GOOGLEPLAY;
		if("AMAZONAPPSTORE".Equals(s))		return MarketType.AMAZONAPPSTORE;
		if("JAPANSOCIAL".Equals(s))			return MarketType.JAPANSOCIAL;
		if("PLAYPHONEVERIZON".Equals(s))	return MarketType.PLAYPHONEVERIZON;
		if("PLAYPHONEGOOGLEPLAY".Equals(s))	return MarketType.PLAYPHONEGOOGLEPLAY;
		if("PLAYPHONESPRINT".Equals(s))		return MarketType.PLAYPHONESPRINT;
		if("SAMSUNGAPPS".Equals(s))			return MarketType.SAMSUNGAPPS;
		if("WINDOWSSTORE".Equals(s))		return MarketType.WINDOWSSTORE;
		if("WINDOWSPHONE".Equals(s))		return MarketType.WINDOWSPHONE;
		if("WAKUWAKU_APPSTORE".Equals(s))		return MarketType.WAKUWAKU_APPSTORE;
		if("WAKUWAKU_AMAZONAPPSTORE".Equals(s))	return MarketType.WAKUWAKU_AMAZONAPPSTORE;
		if("WAKUWAKU_WINDOWSSTORE".Equals(s))	return MarketType.WAKUWAKU_WINDOWSSTORE;
		return MarketType.INVALID;
	}
}

public sealed class RankingScoreRecord
{
	public int rank;
	public int score;
	public string player_id;
	public string name;
}

public sealed class Multiplier
{
	public Money boostmoney;
	public float expscale_chr, expscale_player;

	public Multiplier()
	{
		// Both money amounts and both experience scales start at 1; the money values go through
		// the Money setters, so they are stored with the App.JammingValue1 offset.
		boostmoney.Zero();
		boostmoney.softCurrency = 1;
		boostmoney.hardCurrency = 1;
		expscale_chr = 1.0f;
		expscale_player = 1.0f;
	}
}

public static class GameTypeHelper
{
	public static UnitAttributeType ToUnitAttributeType(string str)
	{
		// String == handles null without throwing. Unknown text gives INVALID here and in most
		// helpers below, while the skill and archer ability helpers fall back to NONE instead.
		if(str == "normal") 		return UnitAttributeType.NORMAL;
		if(str == "boss")     		return UnitAttributeType.BOSS;
		if(str == "bonus")     		return UnitAttributeType.BONUS;
		if(str == "ninja")     		return UnitAttributeType.NINJA;
		return UnitAttributeType.INVALID;
	}
	
	public static SkillAbillityType ToSkillAbillityType(string str)
	{
		if(str == "power")			return SkillAbillityType.POWER;
		if(str == "hp")				return SkillAbillityType.HP;
		if(str == "poison_time")	return SkillAbillityType.POISON_TIME;
		if(str == "recovery")		return SkillAbillityType.RECOVERY;
		if(str == "fence_hp")		return SkillAbillityType.FENCE_HP;
		if(str == "saku")			return SkillAbillityType.SAKU;
		if(str == "kunai")			return SkillAbillityType.KUNAI;
		if(str == "power_up")		return SkillAbillityType.POWER_UP;
		if(str == "time")			return SkillAbillityType.TIME;
		if(str == "number")			return SkillAbillityType.NUMBER;
		return SkillAbillityType.NONE;
	}

	public static ArcherAbillityType ToArcherAbillityType(string str)
	{
		if(str == "kick_back")		return ArcherAbillityType.KICK_BACK;
		if(str == "attack_rate")	return ArcherAbillityType.ATTACK_RATE;
		return ArcherAbillityType.NONE;
	}
	
	public static ItemType ToItemType(string s)
	{
		if("energy".Equals(s))			return ItemType.ENERGY;
		if("softcurrency".Equals(s))	return ItemType.SOFTCURRENCY;
		if("hardcurrency".Equals(s))	return ItemType.HARDCURRENCY;
		if("misc".Equals(s))			return ItemType.MISC;
		if("upgrade".Equals(s))			return ItemType.UPGRADE;
		if("exp".Equals(s))				return ItemType.EXPERIENCE;
		return ItemType.INVALID;
	}
	
	public static FormationBonusType ToFormationBonusType(string s)
	{
		if("power".Equals(s))			return FormationBonusType.POWER;
		if("speed".Equals(s))			return FormationBonusType.SPEED;
		if("hp".Equals(s))				return FormationBonusType.HP;
		if("defense".Equals(s))			return FormationBonusType.DEFENSE;
		return FormationBonusType.INVALID;
	}

	public static SkillType ToSkillType(string s)
	{
		if("reinforce".Equals(s))		return SkillType.REFINFORCE;
		if("carpenter".Equals(s))		return SkillType.CARPENTER;
		if("engineer".Equals(s))		return SkillType.ENGINEER;
		if("kunoichi".Equals(s))		return SkillType.KUNOICHI;
		if("artilleryman".Equals(s))	return SkillType.ARTILLERYMAN;
		if("general".Equals(s))			return SkillType.GENERAL;
		if("teppou_hei".Equals(s))		return SkillType.TEPPOUHEI;
		return SkillType.INVALID;
	}
	
	public static WeaponType ToWeaponType(string s)
	{
		// "arrow" maps to WeaponType.TYPE_DEFENSED_PLAYERWEAPON, not to a member named after
		// arrows.
		if("arrow".Equals(s))			return WeaponType.TYPE_DEFENSED_PLAYERWEAPON;
		if("fire".Equals(s))			return WeaponType.FIREARROW;
		if("bullet".Equals(s))			return WeaponType.BULLET;
		if("kunai".Equals(s))			return WeaponType.KUNAI;
		if("yari".Equals(s))			return WeaponType.YARI;
		if("ken".Equals(s))				return WeaponType.KEN;
		if("mouriarrow".Equals(s))		return WeaponType.MOURIARROW;
		if("cannon".Equals(s))			return WeaponType.CANNON;
		if("fire2".Equals(s))			return WeaponType.FIREARROW2;
		if("naginata".Equals(s))		return WeaponType.NAGINATA;
		if("shuriken".Equals(s))		return WeaponType.SHURIKEN;
		if("akechibullet".Equals(s))	return WeaponType.AKECHIBULLET;
		if("datekillwave".Equals(s))	return WeaponType.DATEKILLWAVE;
		return WeaponType.INVALID;
	}
	
	public static BossSkillType ToBossSkillType(string s)
	{
		// Unrecognised boss skill names give BossSkillType.INVALID.
		if("tosshin".Equals(s))			return BossSkillType.TOSSHIN;
		if("yakiuchi".Equals(s))		return BossSkillType.YAKIUCHI;
		if("teppouhei".Equals(s))		return BossSkillType.TEPPOUHEI;
		if("huge_ship".Equals(s))		return BossSkillType.HUGE_SHIP;
		if("fukuhei".Equals(s))			return BossSkillType.FUKUHEI;
		if("tougun".Equals(s))			return BossSkillType.TOUGUN;
		if("light_arrow".Equals(s))		return BossSkillType.LIGHT_ARROW;
		if("kill_kill".Equals(s))		return BossSkillType.KILL_KILL;
		if("kibagun".Equals(s))			return BossSkillType.KIBAGUN;
		if("thunder".Equals(s))			return BossSkillType.THUNDER;
		return BossSkillType.INVALID;
	}
}
