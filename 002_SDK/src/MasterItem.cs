/*
 * Loads the item master file into a static dictionary keyed by item ID. Each row gives a type, a
 * price in soft and hard currency, an availability window, a count and level range, a stock limit,
 * and an optional special power with its strength. The window is parsed from "yyyy/MM/dd HH:mm:ss"
 * strings, and blank or reversed ends are normalized. Special-power names are upper-cased and
 * matched through ConvertToSpecial.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

public class MasterItem
{
	public enum SpecialPower
	{
		None = 0,
		Energy = 1,
		BoostExp = 2,
		BoostCoin = 3,
		SoftCurrency = 4,
		HardCurrency = 5,
		Experience = 6,
		Unlock_CharacterInviteNinja = 7,
		Unlock_CharacterHimeBC = 8,
		Unlock_CharacterWomenArcher = 9
	}

	public enum ItemExtraFlags
	{
		None = 0,
		AlwaysItem = 1
	}

	private enum CIdx
	{
		item_id = 0,
		item_type = 1,
		name = 2,
		soft = 3,
		hard = 4,
		description = 5,
		extra_flags = 6,
		begin = 7,
		end = 8,
		count = 9,
		level_low = 10,
		level_high = 11,
		stockmax = 12,
		special_name = 13,
		special_power = 14,
		MAX = 15
	}

	public string item_id;

	public ItemType type;

	public string name;

	public Money price;

	public string description;

	/// <summary>
	/// Availability window. Initialize sets both ends from the begin and end columns and uses
	/// DateTime.MinValue for blanks.
	/// </summary>
	public Accessibility access;

	public int count;

	public int level_low;

	public int level_high;

	public int stockMax;

	/// <summary>
	/// Chosen from the first '|'-separated part of the special_name column. It is None when the
	/// cell is blank or the name is not recognized.
	/// </summary>
	public SpecialPower special;

	public float special_power;

	private static Dictionary<string, MasterItem> dic;

	public static bool isLoaded = false;

	/// <summary>
	/// Separator for special_name; only the first piece is used.
	/// </summary>
	private static char[] splitChar = new char[1] { '|' };

	private static string targetDateFormat = "yyyy/MM/dd HH:mm:ss";

	public MasterItem()
	{
		price.Zero();
	}

	public static MasterItem Get(string key)
	{
		MasterItem value;
		if (!dic.TryGetValue(key, out value))
		{
			return null;
		}
		return value;
	}

	public static MasterItem[] GetAll()
	{
		if (dic == null || dic.Count <= 0)
		{
			return null;
		}
		MasterItem[] array = new MasterItem[dic.Count];
		int num = 0;
		foreach (KeyValuePair<string, MasterItem> item in dic)
		{
			array[num] = item.Value;
			num++;
		}
		return array;
	}

	public static void Release()
	{
		dic = null;
		isLoaded = false;
	}

	/// <summary>
	/// Compares exactly, case-sensitively, against fixed upper-case names. Initialize upper-cases
	/// its input first, so "boost_exp" maps to BoostExp. Any other string, including null, gives
	/// None.
	/// </summary>
	public static SpecialPower ConvertToSpecial(string s)
	{
		if ("ENERGY".Equals(s))
		{
			return SpecialPower.Energy;
		}
		if ("BOOST_EXP".Equals(s))
		{
			return SpecialPower.BoostExp;
		}
		if ("BOOST_COIN".Equals(s))
		{
			return SpecialPower.BoostCoin;
		}
		if ("SOFTCURRENCY".Equals(s))
		{
			return SpecialPower.SoftCurrency;
		}
		if ("HARDCURRENCY".Equals(s))
		{
			return SpecialPower.HardCurrency;
		}
		if ("EXP".Equals(s))
		{
			return SpecialPower.Experience;
		}
		if ("UNLOCK_NINJA".Equals(s))
		{
			return SpecialPower.Unlock_CharacterInviteNinja;
		}
		if ("UNLOCK_HIMEBC".Equals(s))
		{
			return SpecialPower.Unlock_CharacterHimeBC;
		}
		if ("UNLOCK_WOMENARCHER".Equals(s))
		{
			return SpecialPower.Unlock_CharacterWomenArcher;
		}
		return SpecialPower.None;
	}

	/// <summary>
	/// Only "ALWAYS_ITEM" maps to AlwaysItem; every other input gives None.
	/// </summary>
	public static ItemExtraFlags ConvertToExtraFlag(string s)
	{
		if ("ALWAYS_ITEM".Equals(s))
		{
			return ItemExtraFlags.AlwaysItem;
		}
		return ItemExtraFlags.None;
	}

	public static int Initialize(string path)
	{
		dic = new Dictionary<string, MasterItem>();
		string text;
		if (!IOMasterFile.FileRead(path, out text))
		{
			return 1;
		}
		global::AsciiMasterParser asciiMasterParser = new global::AsciiMasterParser((int)CIdx.MAX, text);
		// Discards the first line, which is read as the header row.
		asciiMasterParser.ReadLine();
		while (asciiMasterParser.ReadLine())
		{
			MasterItem masterItem = new MasterItem();
			masterItem.item_id = MetroString.Intern(asciiMasterParser.String((int)CIdx.item_id));
			masterItem.type = GameTypeHelper.ToItemType(asciiMasterParser.String((int)CIdx.item_type));
			masterItem.name = MetroString.Intern(asciiMasterParser.String((int)CIdx.name));
			masterItem.price.softCurrency = InvariantParse.ToInt32(asciiMasterParser.String((int)CIdx.soft), 10);
			masterItem.price.hardCurrency = InvariantParse.ToInt32(asciiMasterParser.String((int)CIdx.hard), 10);
			masterItem.access.begin = DateTime.MinValue;
			masterItem.access.end = DateTime.MinValue;
			string str = asciiMasterParser.String((int)CIdx.begin);
			if (str.Length > 0)
			{
				// ParseExact with the invariant culture throws FormatException when the text does
				// not follow targetDateFormat exactly.
				masterItem.access.begin = DateTime.ParseExact(str, targetDateFormat, (IFormatProvider)DateTimeFormatInfo.InvariantInfo);
			}
			str = asciiMasterParser.String((int)CIdx.end);
			if (str.Length > 0)
			{
				masterItem.access.end = DateTime.ParseExact(str, targetDateFormat, (IFormatProvider)DateTimeFormatInfo.InvariantInfo);
			}
			// A begin later than the end is treated as open-ended. For example, a begin date with
			// a blank end leaves end at MinValue, so end becomes MaxValue. Two blanks stay
			// MinValue to MinValue.
			if (masterItem.access.begin > masterItem.access.end)
			{
				masterItem.access.end = DateTime.MaxValue;
			}
			masterItem.count = InvariantParse.ToInt32(asciiMasterParser.String((int)CIdx.count));
			masterItem.level_low = InvariantParse.ToInt32(asciiMasterParser.String((int)CIdx.level_low));
			masterItem.level_high = InvariantParse.ToInt32(asciiMasterParser.String((int)CIdx.level_high));
			masterItem.stockMax = InvariantParse.ToInt32(asciiMasterParser.String((int)CIdx.stockmax));
			masterItem.description = MetroString.Intern(asciiMasterParser.String((int)CIdx.description));
			masterItem.special = SpecialPower.None;
			str = asciiMasterParser.String((int)CIdx.special_name);
			if (str.Length > 0)
			{
				string[] array = str.Split(splitChar);
				// "boost_exp|x" yields "BOOST_EXP", which maps to BoostExp.
				masterItem.special = ConvertToSpecial(array[0].ToUpperInvariant());
			}
			// Stays 0 unless the special_power cell is non-empty.
			masterItem.special_power = 0f;
			str = asciiMasterParser.String((int)CIdx.special_power);
			if (str.Length > 0)
			{
				masterItem.special_power = InvariantParse.ToSingle(str);
			}
			// A repeated item_id makes Add throw, which stops the load before isLoaded is set.
			dic.Add(masterItem.item_id, masterItem);
		}
		isLoaded = true;
		return 0;
	}
}
