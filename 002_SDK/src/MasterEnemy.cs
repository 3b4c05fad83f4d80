using System;
using System.Collections.Generic;
using UI;

/// <summary>
/// Enemy master table, one row per enemy keyed by enemy_id, loaded once by Initialize and read
/// through static lookups.
/// </summary>
public sealed class MasterEnemy
{
	/// <summary>
	/// Column positions in the master file; Initialize reads columns by these literal numbers, so
	/// reordering here alone changes nothing.
	/// </summary>
	private enum CIdx
	{
		enemy_id = 0,
		name = 1,
		directory = 2,
		attribute = 3,
		dictionary = 4,
		attack = 5,
		hp = 6,
		speed = 7,
		frequency = 8,
		exp = 9,
		softcurrency = 10,
		softcurrencyBonus = 11,
		hardcurrency = 12,
		anm_walk = 13,
		anm_ready = 14,
		anm_defense = 15,
		anm_damage = 16,
		anm_panic = 17,
		anm_escape = 18,
		anm_attack1 = 19,
		anm_attack2 = 20,
		anm_attack3 = 21,
		anm_death = 22,
		ai_type = 23,
		ai_walk = 24,
		ai_defense = 25,
		ai_escape = 26,
		ai_attack1 = 27,
		ai_attack2 = 28,
		ai_attack3 = 29,
		weapontype = 30,
		anm_skill = 31,
		skill = 32,
		plan_nummber = 33,
		col_width = 34,
		col_height = 35,
		af_attack1 = 36,
		af_attack2 = 37,
		af_escape_b = 38,
		af_escape_e = 39,
		description = 40,
		MAX = 41
	}

	public string enemy_id;

	public string name;

	public UnitAttributeType attribute;

	public int isDictionary;

	public UnitAbillity abillity;

	public int exp;

	public Money currency;

	public Money currencyBonus;

	public string animationID;

	/// <summary>
	/// Slots 0 and 2 to 10 and 12 are filled from columns; slots 1 and 11 are never set by the
	/// loader and stay null.
	/// </summary>
	public string[] animation;

	public int aiType;

	/// <summary>
	/// Six AI weights from columns 24 to 29, clamped to zero or more; slot 2 being positive is what
	/// enables an escape direction.
	/// </summary>
	public int[] aiPercent;

	public BossSkillType skill;

	public int planNumber;

	public string description;

	public WeaponType weaponType;

	public EscapeDirection escapeDirection;

	public bool sakuGroup;

	public int collision_width;

	public int collision_height;

	public float af_attack1;

	public float af_attack2;

	public float af_escape_b;

	public float af_escape_e;

	public bool isReaded;

	private static Dictionary<string, MasterEnemy> dic;

	public static bool isLoaded = false;

	public static string[] BossEnemyID { get; private set; }

	/// <summary>
	/// Money is a value type here, so Zero on the fields resets them in place before the loader
	/// fills them.
	/// </summary>
	public MasterEnemy()
	{
		animation = new string[13];
		aiPercent = new int[6];
		currency.Zero();
		currencyBonus.Zero();
	}

	/// <summary>
	/// Throws if Initialize has not run, because dic is null until then.
	/// </summary>
	public static MasterEnemy Get(string key)
	{
		MasterEnemy value;
		if (!dic.TryGetValue(key, out value))
		{
			return null;
		}
		return value;
	}

	/// <summary>
	/// Returns null, not an empty array, when nothing is loaded.
	/// </summary>
	public static MasterEnemy[] GetAll()
	{
		if (dic == null || dic.Count <= 0)
		{
			return null;
		}
		MasterEnemy[] array = new MasterEnemy[dic.Count];
		int num = 0;
		using (Dictionary<string, MasterEnemy>.Enumerator enumerator = dic.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<string, MasterEnemy> current = enumerator.Current;
				array[num] = current.Value;
				num++;
			}
		}
		return array;
	}

	public static void Release()
	{
		dic = null;
		BossEnemyID = null;
		isLoaded = false;
	}

	/// <summary>
	/// Returns 0 on success and 1 when the file cannot be read; dic is replaced first, so a failed
	/// read leaves an empty table and isLoaded unchanged.
	/// </summary>
	public static int Initialize(string path)
	{
		dic = new Dictionary<string, MasterEnemy>();
		string text;
		if (!IOMasterFile.FileRead(path, out text))
		{
			return 1;
		}
		global::AsciiMasterParser asciiMasterParser = new global::AsciiMasterParser(41, text);
		List<MasterEnemy> list = new List<MasterEnemy>(200);
		// The first line is a header row and is skipped.
		asciiMasterParser.ReadLine();
		while (asciiMasterParser.ReadLine())
		{
			MasterEnemy masterEnemy = new MasterEnemy();
			masterEnemy.enemy_id = MetroString.Intern(asciiMasterParser.String(0));
			masterEnemy.name = MetroString.Intern(asciiMasterParser.String(1));
			masterEnemy.animationID = MetroString.Intern(asciiMasterParser.String(2));
			masterEnemy.attribute = GameTypeHelper.ToUnitAttributeType(asciiMasterParser.String(3));
			masterEnemy.isDictionary = InvariantParse.ToInt32(asciiMasterParser.String(4), 10);
			masterEnemy.abillity.attack = InvariantParse.ToInt32(asciiMasterParser.String(5), 10);
			masterEnemy.abillity.hp = InvariantParse.ToInt32(asciiMasterParser.String(6), 10);
			// The file speed is scaled by 6, so 1.5 becomes 9; negative values are clamped to 0.
			masterEnemy.abillity.speed = InvariantParse.ToSingle(asciiMasterParser.String(7)) * 6f;
			if (masterEnemy.abillity.speed < 0f)
			{
				masterEnemy.abillity.speed = 0f;
			}
			// Column 8 means an attack count for bosses but a frequency for others, divided by 60,
			// so 30 becomes 0.5.
			if (masterEnemy.attribute == UnitAttributeType.BOSS)
			{
				masterEnemy.abillity.cntAttack = InvariantParse.ToInt32(asciiMasterParser.String(8));
			}
			else
			{
				masterEnemy.abillity.frequency = InvariantParse.ToSingle(asciiMasterParser.String(8)) / 60f;
			}
			masterEnemy.exp = InvariantParse.ToInt32(asciiMasterParser.String(9), 10);
			masterEnemy.currency.softCurrency = InvariantParse.ToInt32(asciiMasterParser.String(10), 10);
			masterEnemy.currency.hardCurrency = InvariantParse.ToInt32(asciiMasterParser.String(12), 10);
			masterEnemy.currencyBonus.softCurrency = InvariantParse.ToInt32(asciiMasterParser.String(11), 10);
			string text2 = asciiMasterParser.String(13);
			// Every animation name gets this suffix; empty cells leave the slot null.
			string text3 = "_ssa";
			if (text2 != null && text2.Length > 0)
			{
				masterEnemy.animation[0] = text2 + text3;
			}
			text2 = asciiMasterParser.String(14);
			if (text2 != null && text2.Length > 0)
			{
				masterEnemy.animation[2] = text2 + text3;
			}
			text2 = asciiMasterParser.String(15);
			if (text2 != null && text2.Length > 0)
			{
				masterEnemy.animation[3] = text2 + text3;
			}
			text2 = asciiMasterParser.String(16);
			if (text2 != null && text2.Length > 0)
			{
				masterEnemy.animation[4] = text2 + text3;
			}
			text2 = asciiMasterParser.String(17);
			if (text2 != null && text2.Length > 0)
			{
				masterEnemy.animation[5] = text2 + text3;
			}
			text2 = asciiMasterParser.String(18);
			if (text2 != null && text2.Length > 0)
			{
				masterEnemy.animation[6] = text2 + text3;
			}
			text2 = asciiMasterParser.String(19);
			if (text2 != null && text2.Length > 0)
			{
				masterEnemy.animation[7] = text2 + text3;
			}
			text2 = asciiMasterParser.String(20);
			if (text2 != null && text2.Length > 0)
			{
				masterEnemy.animation[8] = text2 + text3;
			}
			text2 = asciiMasterParser.String(21);
			if (text2 != null && text2.Length > 0)
			{
				masterEnemy.animation[9] = text2 + text3;
			}
			text2 = asciiMasterParser.String(22);
			if (text2 != null && text2.Length > 0)
			{
				masterEnemy.animation[10] = text2 + text3;
			}
			text2 = asciiMasterParser.String(31);
			if (text2 != null && text2.Length > 0)
			{
				masterEnemy.animation[12] = text2 + text3;
			}
			masterEnemy.aiType = InvariantParse.ToInt32(asciiMasterParser.String(23), 10);
			masterEnemy.aiPercent[0] = InvariantParse.ToInt32(asciiMasterParser.String(24), 10);
			masterEnemy.aiPercent[1] = InvariantParse.ToInt32(asciiMasterParser.String(25), 10);
			masterEnemy.aiPercent[2] = InvariantParse.ToInt32(asciiMasterParser.String(26), 10);
			masterEnemy.aiPercent[3] = InvariantParse.ToInt32(asciiMasterParser.String(27), 10);
			masterEnemy.aiPercent[4] = InvariantParse.ToInt32(asciiMasterParser.String(28), 10);
			masterEnemy.aiPercent[5] = InvariantParse.ToInt32(asciiMasterParser.String(29), 10);
			for (int i = 0; i < masterEnemy.aiPercent.Length; i++)
			{
				if (masterEnemy.aiPercent[i] < 0)
				{
					masterEnemy.aiPercent[i] = 0;
				}
			}
			if (masterEnemy.aiPercent[2] > 0)
			{
				masterEnemy.escapeDirection = EscapeDirection.NORMAL;
				if (MiscSettings.ContainsForwardJump(masterEnemy.animationID))
				{
					masterEnemy.escapeDirection = EscapeDirection.FORWARD;
				}
				// Checked after the forward test, so an ID matching both ends up as REGION.
				if (MiscSettings.ContainsRegionJump(masterEnemy.animationID))
				{
					masterEnemy.escapeDirection = EscapeDirection.REGION;
				}
			}
			masterEnemy.sakuGroup = false;
			if (MiscSettings.ContainsSakuGroup(masterEnemy.animationID))
			{
				masterEnemy.sakuGroup = true;
			}
			masterEnemy.planNumber = InvariantParse.ToInt32(asciiMasterParser.String(33), 10);
			masterEnemy.weaponType = WeaponType.INVALID;
			text2 = asciiMasterParser.String(30);
			if (text2 != null && text2.Length > 0)
			{
				masterEnemy.weaponType = GameTypeHelper.ToWeaponType(text2);
			}
			text2 = asciiMasterParser.String(32);
			masterEnemy.skill = GameTypeHelper.ToBossSkillType(text2);
			masterEnemy.collision_width = InvariantParse.ToInt32(asciiMasterParser.String(34), 10);
			masterEnemy.collision_height = InvariantParse.ToInt32(asciiMasterParser.String(35), 10);
			// Collision sizes of zero or less become 1, so they are always at least 1.
			if (masterEnemy.collision_width <= 0)
			{
				masterEnemy.collision_width = 1;
			}
			if (masterEnemy.collision_height <= 0)
			{
				masterEnemy.collision_height = 1;
			}
			masterEnemy.af_attack1 = InvariantParse.ToSingle(asciiMasterParser.String(36));
			masterEnemy.af_attack2 = InvariantParse.ToSingle(asciiMasterParser.String(37));
			masterEnemy.af_escape_b = InvariantParse.ToSingle(asciiMasterParser.String(38));
			masterEnemy.af_escape_e = InvariantParse.ToSingle(asciiMasterParser.String(39));
			text2 = asciiMasterParser.String(40);
			if (text2 != null && text2.Length > 0)
			{
				masterEnemy.description = MetroString.Intern(text2);
			}
			// A duplicate enemy_id throws ArgumentException and aborts the load.
			dic.Add(masterEnemy.enemy_id, masterEnemy);
			if (masterEnemy.attribute == UnitAttributeType.BOSS)
			{
				list.Add(masterEnemy);
			}
		}
		// Boss IDs are kept in file order.
		BossEnemyID = new string[list.Count];
		for (int j = 0; j < list.Count; j++)
		{
			BossEnemyID[j] = list[j].enemy_id;
		}
		isLoaded = true;
		return 0;
	}
}
