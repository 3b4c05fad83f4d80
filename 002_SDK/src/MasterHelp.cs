/*
 * Builds help topics from a master file by grouping rows on their type column, giving one
 * MasterHelp per type with its pages kept in file order. The index field records the order in
 * which each type first appears. The static accessors return single topics, all topics, or a
 * flattened page list from the shared dictionary.
 */
using System;
using System.Collections.Generic;

public sealed class MasterHelp
{
	public sealed class Page
	{
		public string id;

		public string text;

		public int tutorialStage;

		public string pictureFile;

		public int reqStageBegin;

		public int reqStageEnd;

		public int reqLevel;
	}

	private enum CIdx
	{
		help_id = 0,
		type = 1,
		text = 2,
		tutorial = 3,
		begin = 4,
		end = 5,
		reqlevel = 6,
		filename = 7,
		MAX = 8
	}

	public string type;

	/// <summary>
	/// Position of the type's first appearance: the first new type gets 0 and the second gets 1,
	/// because it is set from dic.Count before the add.
	/// </summary>
	public int index;

	private static Dictionary<string, MasterHelp> dic;

	public static bool isLoaded = false;

	public List<Page> pages = new List<Page>(32);

	public static MasterHelp Get(string key)
	{
		MasterHelp value;
		if (!dic.TryGetValue(key, out value))
		{
			return null;
		}
		return value;
	}

	/// <summary>
	/// Scans all topics in turn and returns null if none has that index.
	/// </summary>
	public static MasterHelp Get(int index)
	{
		foreach (KeyValuePair<string, MasterHelp> item in dic)
		{
			if (item.Value.index == index)
			{
				return item.Value;
			}
		}
		return null;
	}

	public static MasterHelp[] GetAll()
	{
		if (dic == null || dic.Count <= 0)
		{
			return null;
		}
		MasterHelp[] array = new MasterHelp[dic.Count];
		int num = 0;
		foreach (KeyValuePair<string, MasterHelp> item in dic)
		{
			array[num] = item.Value;
			num++;
		}
		return array;
	}

	public static int PageCount
	{
		get
		{
			if (dic == null || dic.Count <= 0)
			{
				return 0;
			}
			int num = 0;
			foreach (KeyValuePair<string, MasterHelp> item in dic)
			{
				num += item.Value.pages.Count;
			}
			return num;
		}
	}

	/// <summary>
	/// Sized by PageCount and filled in the same dictionary order, so one topic's pages stay
	/// together and in file order.
	/// </summary>
	public static MasterHelp.Page[] GetAllPages()
	{
		if (dic == null || dic.Count <= 0)
		{
			return null;
		}
		MasterHelp.Page[] array = new MasterHelp.Page[PageCount];
		int num = 0;
		foreach (KeyValuePair<string, MasterHelp> item in dic)
		{
			for (int i = 0; i < item.Value.pages.Count; i++)
			{
				array[num] = item.Value.pages[i];
				num++;
			}
		}
		return array;
	}

	public static void Release()
	{
		dic = null;
		isLoaded = false;
	}

	public static int Initialize(string path)
	{
		dic = new Dictionary<string, MasterHelp>();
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
			string text2 = MetroString.Intern(asciiMasterParser.String((int)CIdx.type));
			// Rows with an empty type are skipped entirely and create no topic.
			if (text2 == null || text2.Length <= 0)
			{
				continue;
			}
			MasterHelp value;
			if (!dic.TryGetValue(text2, out value))
			{
				value = new MasterHelp();
				value.index = dic.Count;
				value.type = text2;
				dic.Add(text2, value);
			}
			MasterHelp.Page page = new MasterHelp.Page();
			page.id = asciiMasterParser.String((int)CIdx.help_id);
			page.text = MetroString.Intern(asciiMasterParser.String((int)CIdx.text));
			// Convert.ToInt32 returns 0 for a null cell but throws FormatException for text that
			// is not a number.
			page.tutorialStage = Convert.ToInt32(asciiMasterParser.String((int)CIdx.tutorial));
			page.reqStageBegin = Convert.ToInt32(asciiMasterParser.String((int)CIdx.begin));
			page.reqStageEnd = Convert.ToInt32(asciiMasterParser.String((int)CIdx.end));
			page.reqLevel = Convert.ToInt32(asciiMasterParser.String((int)CIdx.reqlevel));
			// Stored as read, without interning.
			page.pictureFile = asciiMasterParser.String((int)CIdx.filename);
			value.pages.Add(page);
		}
		isLoaded = true;
		return 0;
	}
}
