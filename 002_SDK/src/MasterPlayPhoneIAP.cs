/*
 * Loads purchase entries keyed by purchase ID, mapping each one to a billing ID, an in-game number
 * and a cost read as a float. Get and GetAll work from the dictionary that Initialize fills.
 */
using System.Collections.Generic;

public sealed class MasterPlayPhoneIAP
{
	private enum CIdx
	{
		purchase_id = 0,
		billingID = 1,
		ingameID = 2,
		cost_en_us = 3,
		MAX = 4
	}

	public string purchase_id;

	public string billingID;

	public int ingameID;

	public float cost;

	private static Dictionary<string, MasterPlayPhoneIAP> dic;

	public static bool isLoaded = false;

	public static MasterPlayPhoneIAP Get(string key)
	{
		MasterPlayPhoneIAP value;
		if (!dic.TryGetValue(key, out value))
		{
			return null;
		}
		return value;
	}

	public static MasterPlayPhoneIAP[] GetAll()
	{
		if (dic == null || dic.Count <= 0)
		{
			return null;
		}
		MasterPlayPhoneIAP[] array = new MasterPlayPhoneIAP[dic.Count];
		int num = 0;
		foreach (KeyValuePair<string, MasterPlayPhoneIAP> item in dic)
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

	public static int Initialize(string path)
	{
		dic = new Dictionary<string, MasterPlayPhoneIAP>();
		string text;
		if (!IOMasterFile.FileRead(path, out text))
		{
			return 1;
		}
		// 4 equals CIdx.MAX, and the column reads below use the same positions as CIdx.
		global::AsciiMasterParser asciiMasterParser = new global::AsciiMasterParser(4, text);
		// Discards the first line, which is read as the header row.
		asciiMasterParser.ReadLine();
		while (asciiMasterParser.ReadLine())
		{
			MasterPlayPhoneIAP masterPlayPhoneIAP = new MasterPlayPhoneIAP();
			masterPlayPhoneIAP.purchase_id = asciiMasterParser.String(0);
			masterPlayPhoneIAP.billingID = asciiMasterParser.String(1);
			masterPlayPhoneIAP.ingameID = InvariantParse.ToInt32(asciiMasterParser.String(2), 10);
			masterPlayPhoneIAP.cost = InvariantParse.ToSingle(asciiMasterParser.String(3));
			// A repeated purchase_id makes Add throw and leaves isLoaded false.
			dic.Add(masterPlayPhoneIAP.purchase_id, masterPlayPhoneIAP);
		}
		isLoaded = true;
		return 0;
	}
}
