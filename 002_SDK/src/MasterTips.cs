// 自動生成

using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Loads one-line tips from a plain text file and hands them out in a shuffled order that repeats.
/// Initialize turns each non-blank line into a MasterTips, trims surrounding spaces, turns '|' into
/// line breaks, then fills orderList with shuffled indexes into list. GetNext walks orderList
/// cyclically through the shared orderIndex.
/// </summary>
public sealed class MasterTips
{
		//=============================================================

		//=============================================================

		private static List<MasterTips>
									list;

		/// <summary>
		/// Position in orderList of the tip last handed out; GetNext advances it before reading.
		/// </summary>
		private static int			orderIndex;
		private static int[]		orderList;

		// 読み込み済み状態
		public static bool
				isLoaded = false;

		//--------------------------------------------------------------

		// TIPSアイテム
		public String
				text;

		//===========================================================

		// リストからインデックス指定で取り出す（内部用）
		public static MasterTips Get( int index )
		{
				return list[index];
		}

		// 取得順リストから次に取得すべきTIPSを取り出す。
		// 取得順リストが空のときは null.
		public static MasterTips GetNext()
		{
				if ( list == null || orderList == null ) { return null; }

				if ( list.Count <= 0 ) { return null; }
				// 最後まで読み込んだら先頭に戻る
				orderIndex ++;
				// Because the index moves before the read and starts at 0, three tips come out as
				// orderList[1], [2], [0], [1] and so on.
				if ( orderList.Length <= orderIndex ) {
						orderIndex = 0;
				}
				return list[ orderList[ orderIndex ] ];
		}

		//------------------------------------------------------------

		// 全てのファイルを配列に移して返す
		public static MasterTips[] GetAll()
		{
				if ( list == null || list.Count <= 0 ) {
						return null;
				}
				return list.ToArray();
		}

		//---------------------------------------------------------

		// パラメータを読み込んで初期化する
		public static int Initialize( string path )
		{
				Regex	regex;
				Match	tip_match;
				MasterTips	mtt;
				String	tips, master;
				int		i;

				orderList = null;

				list = new List< MasterTips >();
				if ( !IOMasterFile.FileRead( path, out master ) ) {
						return 1;
				}

				// Skips leading spaces and captures up to the last character that is neither space
				// nor line break, so trailing spaces drop and space-only lines never match; no
				// header line is skipped here.
				regex = new Regex( @" *(?<Tips>[^\r\n]*[^\r\n ])", RegexOptions.ExplicitCapture );
				tip_match = regex.Match( master, 0 );
				while ( tip_match.Success ) {
						tips = tip_match.Groups[ "Tips" ].Value;
						if ( 0 < tips.Length ) {
								mtt = new MasterTips();
								// e.g. First|Second becomes two lines of text.
								mtt.text = tips.Replace( '|', '\n' );
								list.Add( mtt );
						}

						// 次の一致を検索
						tip_match = regex.Match( master, tip_match.Index + tip_match.Length );
				}

				// An empty file still returns 0, but orderList stays null and isLoaded false, so
				// GetNext returns null.
				if ( list.Count <= 0 ) {
						// ファイルが読み込まれなかったときは初期化成功で終了
						return 0;
				}

				// 現在の TIPS の順番を作成する
				orderList = new int[ list.Count ];
				for ( i = 0 ; i < list.Count ; i ++ ) {
						orderList[ i ] = i;
				}
				for ( i = 0 ; i < list.Count ; i++ ) {
						int		b, temp;
						// Random.Range with int arguments excludes the upper bound, so b is always
						// a valid index.
						b = UnityEngine.Random.Range( 0, list.Count );
						temp = orderList[ i ];
						orderList[ i ] = orderList[ b ];
						orderList[ b ] = temp;
				}
				orderIndex = 0;

				// 読み込み完了
				isLoaded = true;

				return 0;
		}

		// 解放する
		public static void Release()
		{
				// オブジェクトの参照を外して解放対象に
				list = null;
				orderList = null;
				isLoaded = false;
		}
}
