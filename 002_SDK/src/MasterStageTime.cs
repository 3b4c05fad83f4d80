/*
 * Loads the stage time table from a master file into a static array sorted by time, with one entry
 * per row holding a time, a base cost and a cost rate. Initialize returns 1 when the file can't be
 * read and otherwise 0, setting isLoaded.
 */
using System;
using System.Collections.Generic;

public sealed class MasterStageTime
{
	public int		time;		//時間
	public int		baseCost;	//損失ベース
	public float	cost;		//損失倍率

	// =========================================================================
	private static MasterStageTime[]	dic;

	public static bool	isLoaded = false;

	// =========================================================================

	private enum CIdx
	{
		/// <summary>
		/// Column positions of the fields; MAX is the column count handed to the parser.
		/// </summary>
		time = 0,
		basecost,
		cost,

		MAX
	}

	/*==========================================================================*/
	/*==========================================================================*/
	/* 					   Initialize Method for Loading						*/
	/*==========================================================================*/
	/*==========================================================================*/
	public static MasterStageTime Get(int time)
	{
		// Indexes by position in the sorted array rather than searching the time field.
		return dic[time];
	}

	public static MasterStageTime[] GetAll()
	{
		return dic;
	}

	public static void Release()
	{
		dic = null;
		isLoaded = false;
	}

	public static int Initialize(string path)
	{
		string	dat;
		List<MasterStageTime>	temp = new List<MasterStageTime>(100);

		// [ファイル読み込み] ===============================
		if (!IOMasterFile.FileRead(path , out dat)) return 1;

		// [マスターデータ読み込み] ==========================
		var masterParser = new AsciiMasterParser((int)CIdx.MAX, dat);

		//１行目にトピック行があるので無視
		masterParser.ReadLine();

		// Each row is read as three columns in CIdx order.
		while(masterParser.ReadLine()) {
			MasterStageTime	d = new MasterStageTime();
			d.time			= InvariantParse.ToInt32(masterParser.String((int)CIdx.time));
			d.baseCost		= InvariantParse.ToInt32(masterParser.String((int)CIdx.basecost));
			d.cost			= InvariantParse.ToSingle(masterParser.String((int)CIdx.cost));

			temp.Add(d);
		}

		// Sorted ascending by time, so position 0 holds the smallest time.
		temp.Sort( (mca1,mca2) => (mca1.time - mca2.time));

		dic = temp.ToArray();

		temp.Clear();
		temp = null;

		isLoaded = true;

		return 0;
	}

}
