// 自動生成

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the player level table from a master text file into a static array sorted by level, and
/// answers lookups by level. Initialize must run first. It skips the file's first line and parses
/// each row's level, required experience, energy cap and bonus. It then sorts the rows with
/// compareByLevel and records the highest level in LevelMax. Get, GetLevelExp, FirstLevel and
/// LastLevel all index that shared array, and Release drops it and clears isLoaded.
/// </summary>
public sealed class MasterPlayerLevelUp
{
		//=============================================================

		enum CIdx
		{
				/// <summary>
				/// Column positions in each data row, in file order; MAX is the column count handed
				/// to the parser, so a new column goes before MAX at its file position.
				/// </summary>
				level,
				expRequire,
				energyMax,
				bonuscurrency,
				MAX,
		};

		//=============================================================

		private static MasterPlayerLevelUp[]
									dic;

		private static Comparison<MasterPlayerLevelUp>
									compareByLevel = delegate( MasterPlayerLevelUp mca1, MasterPlayerLevelUp mca2 )
									{
											// Ascending by level: a negative result puts mca1
											// first, e.g. levels 3 and 5 give -2.
											return ( mca1.level - mca2.level );
									};

		// 読み込み済み状態
		public static bool
				isLoaded = false;

		//--------------------------------------------------------------

		// (public) 当該レベル
		public int
				level;

		// (public) スタミナ量
		public int
				energyMax;

		// (public) 必要な経験値
		public long
				expRequire;

		// (public) ボーナスコイン
		public int
				bonusCurrency;

		//===========================================================

		// (public) レベル最大値を得る
		public static int LevelMax { get; private set; }

		// (public) 開始レベルを得る
		public static MasterPlayerLevelUp FirstLevel {
				// Index 0 holds the lowest level because Initialize sorts the array; null before
				// Initialize or after Release.
				get { if ( dic != null ) { return dic[0]; } return null; }
		}

		// 最終レベルを得る
		public static MasterPlayerLevelUp LastLevel {
				get { if ( dic != null ) { return dic[dic.Length - 1]; } return null; }
		}

		// (public) 当該レベルの内容を創る
		public static  MasterPlayerLevelUp Get( int lvl )
		{
				// Treats the array as dense from level 1: level lvl sits at index lvl-1, so with
				// rows 1..50 a call with 7 returns dic[6]; values below 1 or above LevelMax give
				// null.
				if ( 1 <= lvl && lvl <= LevelMax ) {
						return dic[ lvl - 1 ];
				}
				return null;
		}

		//------------------------------------------------------------

		// (public) 全てのファイルを配列に移して返す
		public static MasterPlayerLevelUp[] GetAll()
		{
				return dic;
		}

		// (public) 解放する
		public static void Release()
		{
				// オブジェクトの参照を外して解放対象に
				dic = null;
				isLoaded = false;
		}

		//---------------------------------------------------------

		// パラメータを読み込んで初期化する
		public static int Initialize( string path )
		{
				List<MasterPlayerLevelUp>	list = new List<MasterPlayerLevelUp>(100);
				MasterPlayerLevelUp			mm;
				AsciiMasterParser			parser;
				String						master;
				int							mxlv = 0;

				// A failed read returns 1 and leaves the earlier array, LevelMax and isLoaded as
				// they were, since none is touched before this point.
				if ( !IOMasterFile.FileRead( path, out master ) ) {
						return 1;
				}

				parser = new AsciiMasterParser( (int)CIdx.MAX, master );
				parser.ReadLine();		// 説明行は読み飛ばす
				while ( parser.ReadLine() ) {
						// アイテムを登録
						mm = new MasterPlayerLevelUp();
						mm.level = Convert.ToInt32( parser.String( (int)CIdx.level ) );
						mm.expRequire = Convert.ToInt64( parser.String( (int)CIdx.expRequire ) );
						mm.energyMax = Convert.ToInt32( parser.String( (int)CIdx.energyMax ) );
						mm.bonusCurrency = Convert.ToInt32( parser.String( (int)CIdx.bonuscurrency ) );
						list.Add( mm );
						if ( mxlv < mm.level ) { mxlv = mm.level; }
				}
				// Sorting makes array position follow level even when the file lists rows out of
				// order.
				list.Sort( compareByLevel );
				dic = list.ToArray();  list.Clear();  list = null;

				// The largest level seen, which equals the row count only when levels run 1..N
				// without gaps.
				LevelMax = mxlv;

				// 読み込み完了
				isLoaded = true;

				return 0;
		}

		//-------------------------------------------------------------

		// 当該レベルの必要な経験値を返す
		public static long GetLevelExp( int level )
		{
				MasterPlayerLevelUp		first = MasterPlayerLevelUp.FirstLevel;
				MasterPlayerLevelUp		last = MasterPlayerLevelUp.LastLevel;

				if ( level < first.level ) {
						return -1;
				} else if ( level > last.level ) {
						return -1;
				}

				// Offsets from the first level instead of from 1, so with levels 1..50, level 10
				// reads dic[9]; levels outside first..last return -1.
				return dic[ level - first.level ].expRequire;
		}
}
