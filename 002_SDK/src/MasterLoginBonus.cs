/*
 * Loads per-day login rewards into a static dictionary keyed by day number. Each day has a
 * description and up to three reward slots, and each slot holds an item ID, a quantity and a
 * probability value. MaxDay tracks the highest day number read. Initialize must succeed before
 * Get, because Get does not check for an unloaded table.
 */
using System;
using System.Collections.Generic;

public sealed class MasterLoginBonus
{
	private enum CIdx
	{
		day = 0,
		description = 1,
		item_0 = 2,
		item_0_num = 3,
		prob_0 = 4,
		item_1 = 5,
		item_1_num = 6,
		prob_1 = 7,
		item_2 = 8,
		item_2_num = 9,
		prob_2 = 10,
		MAX = 11
	}

	/// <summary>
	/// Number of reward slots per day, matching the three item column groups.
	/// </summary>
	private const int PROBCOUNT_MAX = 3;

	public int day;

	public string description;

	public ItemProb[] itemProb;

	private static Dictionary<int, MasterLoginBonus> dic;

	public static bool isLoaded = false;

	/// <summary>
	/// The highest day in the file, not the row count: days 1, 2 and 5 give 5. Reset to 0 before
	/// parsing and by Release.
	/// </summary>
	public static int MaxDay;

	public static MasterLoginBonus Get(int day)
	{
		MasterLoginBonus value;
		if (!dic.TryGetValue(day, out value))
		{
			return null;
		}
		return value;
	}

	public static MasterLoginBonus[] GetAll()
	{
		if (dic == null || dic.Count <= 0)
		{
			return null;
		}
		MasterLoginBonus[] array = new MasterLoginBonus[dic.Count];
		int num = 0;
		foreach (KeyValuePair<int, MasterLoginBonus> item in dic)
		{
			array[num] = item.Value;
			num++;
		}
		return array;
	}

	public static void Release()
	{
		dic = null;
		MaxDay = 0;
		isLoaded = false;
	}

	public static int Initialize(string path)
	{
		dic = new Dictionary<int, MasterLoginBonus>();
		string text;
		if (!IOMasterFile.FileRead(path, out text))
		{
			return 1;
		}
		global::AsciiMasterParser asciiMasterParser = new global::AsciiMasterParser((int)CIdx.MAX, text);
		MaxDay = 0;
		asciiMasterParser.ReadLine();
		while (asciiMasterParser.ReadLine())
		{
			MasterLoginBonus masterLoginBonus = new MasterLoginBonus();
			// All three slots start as null, 0, 0, so an unused slot can be recognized by its null
			// item_id.
			masterLoginBonus.itemProb = new ItemProb[PROBCOUNT_MAX];
			for (int i = 0; i < PROBCOUNT_MAX; i++)
			{
				masterLoginBonus.itemProb[i].item_id = null;
				masterLoginBonus.itemProb[i].count = 0;
				masterLoginBonus.itemProb[i].prob = 0;
			}
			masterLoginBonus.day = Convert.ToInt32(asciiMasterParser.String((int)CIdx.day));
			masterLoginBonus.description = MetroString.Intern(asciiMasterParser.String((int)CIdx.description));
			masterLoginBonus.itemProb[0].item_id = MetroString.Intern(asciiMasterParser.String((int)CIdx.item_0));
			masterLoginBonus.itemProb[0].count = Convert.ToInt32(asciiMasterParser.String((int)CIdx.item_0_num));
			masterLoginBonus.itemProb[0].prob = Convert.ToInt32(asciiMasterParser.String((int)CIdx.prob_0));
			// Slots 1 and 2 are filled only when their item cell is non-empty; slot 0 is always
			// read.
			if (asciiMasterParser.String((int)CIdx.item_1).Length > 0)
			{
				masterLoginBonus.itemProb[1].item_id = MetroString.Intern(asciiMasterParser.String((int)CIdx.item_1));
				masterLoginBonus.itemProb[1].count = Convert.ToInt32(asciiMasterParser.String((int)CIdx.item_1_num));
				masterLoginBonus.itemProb[1].prob = Convert.ToInt32(asciiMasterParser.String((int)CIdx.prob_1));
			}
			if (asciiMasterParser.String((int)CIdx.item_2).Length > 0)
			{
				masterLoginBonus.itemProb[2].item_id = MetroString.Intern(asciiMasterParser.String((int)CIdx.item_2));
				masterLoginBonus.itemProb[2].count = Convert.ToInt32(asciiMasterParser.String((int)CIdx.item_2_num));
				masterLoginBonus.itemProb[2].prob = Convert.ToInt32(asciiMasterParser.String((int)CIdx.prob_2));
			}
			if (MaxDay < masterLoginBonus.day)
			{
				MaxDay = masterLoginBonus.day;
			}
			// Duplicate day numbers make Add throw, leaving isLoaded false.
			dic.Add(masterLoginBonus.day, masterLoginBonus);
		}
		isLoaded = true;
		return 0;
	}
}
