/*
 * Parses a tab-separated master file into enemy formations for one stage and keeps them in a
 * static array for lookup by id. Initialize keeps only rows whose stage range covers the given
 * stage and reads up to three bonus pairs and up to 30 unit placements. From the units it derives
 * the field line range and the shogun's placement index. Get searches that array, and Release
 * clears it along with isLoaded.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

public sealed class MasterFormation
{
	public int	id;				//編成ID
	public int	cost;			//コスト
	public struct UnitPosition {
		public string	enemy_id;		//敵ID
		public int		x;				//2D,列
		public int		y;				//3D,行
	}
	public UnitPosition[]	units;	//敵の配置
	public struct FormationBonus {
		public FormationBonusType	type;
		public int					value;
	}
	public FormationBonus[]	formationBonus;	//配置ボーナス
	public int		fieldLineLow;	//戦場ライン下限
	public int		fieldLineHigh;	//戦場ライン上限
	/// <summary>
	/// Index into units of the shogun, or -1 when no unit matches.
	/// </summary>
	public int		formationShogun;	// 上が将軍の配置番号
	/// <summary>
	/// Set to -1 on load; Initialize does not compute it.
	/// </summary>
	public int		totalExp;		// 総撃破経験値
	public bool		isBoss;

	// =========================================================================
	private static MasterFormation[]	dic;

	public static bool	isLoaded = false;

	private static char[]	split_char = new char[]{'\t'};
	private const int		FORMATION_UNIT_MAX = 30;

	// =========================================================================
	/*==========================================================================*/
	/*==========================================================================*/
	/* 					   Initialize Method for Loading						*/
	/*==========================================================================*/
	/*==========================================================================*/
	public static MasterFormation Get(int id)
	{
		if (dic == null) return null;

		for (int i=0; i<dic.Length; i++) {
			// Linear search in which the first entry with this id wins.
			if (dic[i].id == id) return dic[i];
		}

		return null;
	}

	public static MasterFormation[] GetAll()
	{
		return dic;
	}

	public static void Release()
	{
		dic = null;
		isLoaded = false;
	}

	/// <summary>
	/// Returns 1 if the file cannot be read and 0 after a full parse; a conversion error propagates
	/// after the reader is disposed and leaves the previous array in place.
	/// </summary>
	public static int Initialize(string path, int stage)
	{
		string	dat;
		List<MasterFormation>	temp = new List<MasterFormation>(100);

		// [ファイル読み込み] ===============================
		if (!IOMasterFile.FileRead(path , out dat)) return 1;

		// [マスターデータ読み込み] ==========================
		MasterFormation	d;
		int		ns;
		int		ne;
		int		num;
		StringReader	sr = new StringReader(dat);
		string	str;
		try {
			str = sr.ReadLine();
			while (str != null) {
				string[]	str_value = str.Split(split_char);

				// Blank lines are skipped before any column is read.
				if (str.Length <= 0) {
					str = sr.ReadLine();
					continue;
				}

				ns = Convert.ToInt32(str_value[2]);
				ne = Convert.ToInt32(str_value[3]);
				// A row is kept only when start ≤ stage ≤ end: with stage 5, a row for stages 3 to
				// 4 is skipped and one for 3 to 6 is kept.
				if (ns > stage || ne < stage) {
					str = sr.ReadLine();
					continue;
				}

				d = new MasterFormation();

				d.id = Convert.ToInt32(str_value[0]);
				d.cost = Convert.ToInt32(str_value[4]);
				d.formationShogun = -1;
				d.totalExp = -1;

				// 配置ボーナス
				num = 0;
				// Counts the filled bonus types in columns 5, 7 and 9; the first num pairs are
				// then read in order, type then value.
				for (int i=0; i<3; i++) {
					var	str2 =  str_value[5+i*2];
					if (!string.IsNullOrEmpty(str2)) {
						num += 1;
					}
				}
				if (num > 0) {
					d.formationBonus = new FormationBonus[num];
					for (int i=0; i<num; i++) {
						d.formationBonus[i].type = GameTypeHelper.ToFormationBonusType(str_value[5+i*2]);
						d.formationBonus[i].value = Convert.ToInt32(str_value[6+i*2]);
					}
				}

				// 配置情報
				num = 0;
				// Each unit takes three columns from column 11 onward: unit i reads 11+3i, 12+3i
				// and 13+3i, so unit 2 reads columns 17 to 19 and 30 units reach column 100.
				for (int i=0; i<FORMATION_UNIT_MAX; i++) {
					var str2 =  str_value[11+i*3];
					if (!string.IsNullOrEmpty(str2)) {
						num += 1;
					}
				}
				if (num > 0) {
					d.units = new UnitPosition[num];
					for (int i=0; i<num; i++) {
						d.units[i].enemy_id = MetroString.Intern(str_value[11+i*3]);
						d.units[i].x		= Convert.ToInt32(str_value[12+i*3]);
						d.units[i].y		= Convert.ToInt32(str_value[13+i*3]);
					}
					// The field line range is the smallest and largest y among the units.
					int	y_min =  1000000;
					int	y_max = -1000000;
					for (int i=0; i<num; i++) {
						if (y_min > d.units[i].y) y_min = d.units[i].y;
						if (y_max < d.units[i].y) y_max = d.units[i].y;
					}
					d.fieldLineLow = y_min;
					d.fieldLineHigh = y_max;

					var	shogun = str_value[1];
					if (!string.IsNullOrEmpty(shogun)) {
						for (int i=0; i<num; i++) {
							// There is no break, so with repeated ids the last matching unit
							// becomes the shogun.
							if (d.units[i].enemy_id == shogun) d.formationShogun = i;
						}
					}
				}

				temp.Add(d);

				str = sr.ReadLine();
			}
		}
		finally
		{
			if (sr != null) sr.Dispose();
		}

		dic = temp.ToArray();

		temp.Clear();
		temp = null;

		isLoaded = true;

		return 0;
	}

}
