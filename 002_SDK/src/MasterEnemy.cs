/*
 * Loads the enemy master table from a text file into a static dictionary keyed by enemy ID, and
 * serves lookups from it. Initialize must run before Get, because Get uses the dictionary without
 * a null check. Release drops the table, the boss ID list and the loaded flag. Each data row
 * becomes one instance, and several columns are converted on the way in: speed and attack
 * frequency are rescaled, animation names get a suffix, and negative AI weights and non-positive
 * collision sizes are clamped. Rows whose attribute is BOSS are also gathered, in file order, into
 * BossEnemyID.
 */
using System;
using System.Collections.Generic;
using UI;

public sealed class MasterEnemy
{
	/// <summary>
	/// Column positions in the master file; Initialize reads columns by these names.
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

	/// <summary>
	/// Initialize reads this before the frequency column, because it decides whether that column
	/// fills cntAttack or frequency on abillity.
	/// </summary>
	public UnitAttributeType attribute;

	public int isDictionary;

	public UnitAbillity abillity;

	public int exp;

	public Money currency;

	public Money currencyBonus;

	/// <summary>
	/// Comes from the directory column. MiscSettings tests this ID to choose escapeDirection and
	/// sakuGroup.
	/// </summary>
	public string animationID;

	/// <summary>
	/// Indexed by UnitAnimationType. A slot stays null when its column is empty; otherwise it holds
	/// the column text with "_ssa" appended.
	/// </summary>
	public string[] animation;

	public int aiType;

	/// <summary>
	/// Indexed by UnitAIPattern. Initialize fills six slots from the ai_* columns and raises any
	/// negative value to 0.
	/// </summary>
	public int[] aiPercent;

	public BossSkillType skill;

	public int planNumber;

	public string description;

	public WeaponType weaponType;

	/// <summary>
	/// Initialize sets this only when the escape weight is above 0; otherwise it keeps its default
	/// value.
	/// </summary>
	public EscapeDirection escapeDirection;

	public bool sakuGroup;

	/// <summary>
	/// At least 1 after loading, because zero or negative cells are raised to 1.
	/// </summary>
	public int collision_width;

	public int collision_height;

	public float af_attack1;

	public float af_attack2;

	public float af_escape_b;

	public float af_escape_e;

	public bool isReaded;

	private static Dictionary<string, MasterEnemy> dic;

	public static bool isLoaded = false;

	/// <summary>
	/// IDs of every BOSS row, in file order. Null until Initialize succeeds, and null again after
	/// Release.
	/// </summary>
	public static string[] BossEnemyID { get; private set; }

	/// <summary>
	/// The arrays are sized by the enum MAX members, so Initialize can index every
	/// UnitAnimationType and UnitAIPattern slot. Both money values start at zero.
	/// </summary>
	public MasterEnemy()
	{
		animation = new string[(int)UnitAnimationType.MAX];
		aiPercent = new int[(int)UnitAIPattern.PERCENT_MAX];
		currency.Zero();
		currencyBonus.Zero();
	}

	public static MasterEnemy Get(string key)
	{
		MasterEnemy value;
		// An unknown key returns null rather than throwing. A null key, or a table that was never
		// loaded, throws instead.
		if (!dic.TryGetValue(key, out value))
		{
			return null;
		}
		return value;
	}

	public static MasterEnemy[] GetAll()
	{
		// Returns null, not an empty array, both before loading and when the file had no data
		// rows.
		if (dic == null || dic.Count <= 0)
		{
			return null;
		}
		MasterEnemy[] array = new MasterEnemy[dic.Count];
		int num = 0;
		// The result follows the dictionary's enumeration order, which is not necessarily file
		// order.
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

	public static int Initialize(string path)
	{
		// The old table is discarded before the read. A failed read therefore leaves an empty
		// dictionary, while isLoaded and BossEnemyID keep their previous values.
		dic = new Dictionary<string, MasterEnemy>();
		string text;
		if (!IOMasterFile.FileRead(path, out text))
		{
			// Return code 1 means the file could not be read; 0 means success.
			return 1;
		}
		global::AsciiMasterParser asciiMasterParser = new global::AsciiMasterParser((int)CIdx.MAX, text);
		// Collects BOSS rows. The capacity of 200 is only a starting size.
		List<MasterEnemy> list = new List<MasterEnemy>(200);
		// Discards the first line, which is read as the header row.
		asciiMasterParser.ReadLine();
		while (asciiMasterParser.ReadLine())
		{
			MasterEnemy masterEnemy = new MasterEnemy();
			masterEnemy.enemy_id = MetroString.Intern(asciiMasterParser.String((int)CIdx.enemy_id));
			masterEnemy.name = MetroString.Intern(asciiMasterParser.String((int)CIdx.name));
			masterEnemy.animationID = MetroString.Intern(asciiMasterParser.String((int)CIdx.directory));
			masterEnemy.attribute = GameTypeHelper.ToUnitAttributeType(asciiMasterParser.String((int)CIdx.attribute));
			masterEnemy.isDictionary = InvariantParse.ToInt32(asciiMasterParser.String((int)CIdx.dictionary), 10);
			masterEnemy.abillity.attack = InvariantParse.ToInt32(asciiMasterParser.String((int)CIdx.attack), 10);
			masterEnemy.abillity.hp = InvariantParse.ToInt32(asciiMasterParser.String((int)CIdx.hp), 10);
			// The stored speed is the file value times 6, so 1.5 becomes 9. A negative result is
			// clamped to 0.
			masterEnemy.abillity.speed = InvariantParse.ToSingle(asciiMasterParser.String((int)CIdx.speed)) * 6f;
			if (masterEnemy.abillity.speed < 0f)
			{
				masterEnemy.abillity.speed = 0f;
			}
			// For bosses, the frequency column is an integer count stored in cntAttack. For other
			// enemies it is divided by 60, so 120 becomes 2.0 in frequency. Whichever field is not
			// chosen stays at its default.
			if (masterEnemy.attribute == UnitAttributeType.BOSS)
			{
				masterEnemy.abillity.cntAttack = InvariantParse.ToInt32(asciiMasterParser.String((int)CIdx.frequency));
			}
			else
			{
				masterEnemy.abillity.frequency = InvariantParse.ToSingle(asciiMasterParser.String((int)CIdx.frequency)) / 60f;
			}
			masterEnemy.exp = InvariantParse.ToInt32(asciiMasterParser.String((int)CIdx.exp), 10);
			masterEnemy.currency.softCurrency = InvariantParse.ToInt32(asciiMasterParser.String((int)CIdx.softcurrency), 10);
			masterEnemy.currency.hardCurrency = InvariantParse.ToInt32(asciiMasterParser.String((int)CIdx.hardcurrency), 10);
			masterEnemy.currencyBonus.softCurrency = InvariantParse.ToInt32(asciiMasterParser.String((int)CIdx.softcurrencyBonus), 10);
			string str = asciiMasterParser.String((int)CIdx.anm_walk);
			// Appended to each non-empty animation name, so "walk" becomes "walk_ssa". An empty
			// cell leaves its slot null.
			string tail_anm = "_ssa";
			if (str != null && str.Length > 0)
			{
				masterEnemy.animation[(int)UnitAnimationType.WALK1] = str + tail_anm;
			}
			str = asciiMasterParser.String((int)CIdx.anm_ready);
			if (str != null && str.Length > 0)
			{
				masterEnemy.animation[(int)UnitAnimationType.READY] = str + tail_anm;
			}
			str = asciiMasterParser.String((int)CIdx.anm_defense);
			if (str != null && str.Length > 0)
			{
				masterEnemy.animation[(int)UnitAnimationType.DEFENSE] = str + tail_anm;
			}
			str = asciiMasterParser.String((int)CIdx.anm_damage);
			if (str != null && str.Length > 0)
			{
				masterEnemy.animation[(int)UnitAnimationType.DAMAGE] = str + tail_anm;
			}
			str = asciiMasterParser.String((int)CIdx.anm_panic);
			if (str != null && str.Length > 0)
			{
				masterEnemy.animation[(int)UnitAnimationType.PANIC] = str + tail_anm;
			}
			str = asciiMasterParser.String((int)CIdx.anm_escape);
			if (str != null && str.Length > 0)
			{
				masterEnemy.animation[(int)UnitAnimationType.ESCAPE] = str + tail_anm;
			}
			str = asciiMasterParser.String((int)CIdx.anm_attack1);
			if (str != null && str.Length > 0)
			{
				masterEnemy.animation[(int)UnitAnimationType.ATTACK_SHORT] = str + tail_anm;
			}
			str = asciiMasterParser.String((int)CIdx.anm_attack2);
			if (str != null && str.Length > 0)
			{
				masterEnemy.animation[(int)UnitAnimationType.ATTACK_LONG] = str + tail_anm;
			}
			str = asciiMasterParser.String((int)CIdx.anm_attack3);
			if (str != null && str.Length > 0)
			{
				masterEnemy.animation[(int)UnitAnimationType.ATTACK_SPECIAL] = str + tail_anm;
			}
			str = asciiMasterParser.String((int)CIdx.anm_death);
			if (str != null && str.Length > 0)
			{
				masterEnemy.animation[(int)UnitAnimationType.DEATH] = str + tail_anm;
			}
			str = asciiMasterParser.String((int)CIdx.anm_skill);
			if (str != null && str.Length > 0)
			{
				masterEnemy.animation[(int)UnitAnimationType.SKILL] = str + tail_anm;
			}
			masterEnemy.aiType = InvariantParse.ToInt32(asciiMasterParser.String((int)CIdx.ai_type), 10);
			masterEnemy.aiPercent[(int)UnitAIPattern.WALK] = InvariantParse.ToInt32(asciiMasterParser.String((int)CIdx.ai_walk), 10);
			masterEnemy.aiPercent[(int)UnitAIPattern.DEFENSE] = InvariantParse.ToInt32(asciiMasterParser.String((int)CIdx.ai_defense), 10);
			masterEnemy.aiPercent[(int)UnitAIPattern.ESCAPE] = InvariantParse.ToInt32(asciiMasterParser.String((int)CIdx.ai_escape), 10);
			masterEnemy.aiPercent[(int)UnitAIPattern.ATTACK_SHORT] = InvariantParse.ToInt32(asciiMasterParser.String((int)CIdx.ai_attack1), 10);
			masterEnemy.aiPercent[(int)UnitAIPattern.ATTACK_LONG] = InvariantParse.ToInt32(asciiMasterParser.String((int)CIdx.ai_attack2), 10);
			masterEnemy.aiPercent[(int)UnitAIPattern.ATTACK_SPECIAL] = InvariantParse.ToInt32(asciiMasterParser.String((int)CIdx.ai_attack3), 10);
			// Clamps negative weights to 0 across the whole array, including slots that no column
			// fills here.
			for (int i = 0; i < masterEnemy.aiPercent.Length; i++)
			{
				if (masterEnemy.aiPercent[i] < 0)
				{
					masterEnemy.aiPercent[i] = 0;
				}
			}
			// An escape direction is chosen only for enemies that can escape. REGION is checked
			// last, so an ID that matches both the forward and the region checks ends up as
			// REGION.
			if (masterEnemy.aiPercent[(int)UnitAIPattern.ESCAPE] > 0)
			{
				masterEnemy.escapeDirection = EscapeDirection.NORMAL;
				if (MiscSettings.ContainsForwardJump(masterEnemy.animationID))
				{
					masterEnemy.escapeDirection = EscapeDirection.FORWARD;
				}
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
			masterEnemy.planNumber = InvariantParse.ToInt32(asciiMasterParser.String((int)CIdx.plan_nummber), 10);
			// Defaults to INVALID and converts only a non-empty cell, so a blank weapontype column
			// never reaches ToWeaponType.
			masterEnemy.weaponType = WeaponType.INVALID;
			str = asciiMasterParser.String((int)CIdx.weapontype);
			if (str != null && str.Length > 0)
			{
				masterEnemy.weaponType = GameTypeHelper.ToWeaponType(str);
			}
			str = asciiMasterParser.String((int)CIdx.skill);
			// Converted even when the cell is empty; the result for an empty string is decided by
			// ToBossSkillType.
			masterEnemy.skill = GameTypeHelper.ToBossSkillType(str);
			masterEnemy.collision_width = InvariantParse.ToInt32(asciiMasterParser.String((int)CIdx.col_width), 10);
			masterEnemy.collision_height = InvariantParse.ToInt32(asciiMasterParser.String((int)CIdx.col_height), 10);
			// Width and height below 1 are raised to 1, so a blank or 0 cell still gives a 1 by 1
			// collision size.
			if (masterEnemy.collision_width <= 0)
			{
				masterEnemy.collision_width = 1;
			}
			if (masterEnemy.collision_height <= 0)
			{
				masterEnemy.collision_height = 1;
			}
			masterEnemy.af_attack1 = InvariantParse.ToSingle(asciiMasterParser.String((int)CIdx.af_attack1));
			masterEnemy.af_attack2 = InvariantParse.ToSingle(asciiMasterParser.String((int)CIdx.af_attack2));
			masterEnemy.af_escape_b = InvariantParse.ToSingle(asciiMasterParser.String((int)CIdx.af_escape_b));
			masterEnemy.af_escape_e = InvariantParse.ToSingle(asciiMasterParser.String((int)CIdx.af_escape_e));
			// Left null when the cell is empty; otherwise interned like the ID and name.
			str = asciiMasterParser.String((int)CIdx.description);
			if (str != null && str.Length > 0)
			{
				masterEnemy.description = MetroString.Intern(str);
			}
			// Dictionary.Add throws ArgumentException on a repeated enemy_id. That stops loading
			// with isLoaded still false.
			dic.Add(masterEnemy.enemy_id, masterEnemy);
			if (masterEnemy.attribute == UnitAttributeType.BOSS)
			{
				list.Add(masterEnemy);
			}
		}
		// Copies only the IDs of the collected BOSS rows, keeping file order.
		BossEnemyID = new string[list.Count];
		for (int j = 0; j < list.Count; j++)
		{
			BossEnemyID[j] = list[j].enemy_id;
		}
		// Set only after every row has parsed, so true means the whole table loaded.
		isLoaded = true;
		return 0;
	}
}
