// 自動生成

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads a two-column master file that pairs each purchase id with an item id, and keeps the rows
/// in a static dictionary keyed by purchase id. Initialize must run first; Get, Count and GetAll
/// read that dictionary, and Release drops it and clears isLoaded.
/// </summary>
public sealed class MasterSamsungIAP
{
		//=============================================================
		
		enum CIdx
		{
				purchase_id,
				itemID,
				MAX,
		};

		//=============================================================

		private static Dictionary<String,MasterSamsungIAP>
									dic;

		// 読み込み済み状態
		public static bool
				isLoaded = false;

		//--------------------------------------------------------------

		// アイテムの ID
		public String
				purchase_id;

		// アイテムの ItemID
		public String
				itemID;

		//===========================================================

		// 当該キーのアイテムを創る
		public static  MasterSamsungIAP Get( String key )
		{
				MasterSamsungIAP		val;

				// Unknown keys return null; before Initialize the dictionary is null and this call
				// throws.
				if ( dic.TryGetValue( key, out val ) ) {
						return val;
				}
				else {
						return null;
				}
		}

		// レコード数を返す
		public static int Count {
			get {
				// Reports 0 before Initialize or after Release, when the dictionary is null.
				if ( dic != null ) {
					return dic.Count;
				}
				return 0;
			}
		}

		//------------------------------------------------------------

		// 全てのファイルを配列に移して返す
		public static MasterSamsungIAP[] GetAll()
		{
				MasterSamsungIAP[]	result;
				int					i;

				// Null, not an empty array, when nothing is loaded or the file had no data rows.
				if ( dic == null || dic.Count <= 0 ) {
						return null;
				}
				result = new MasterSamsungIAP[dic.Count];
				i = 0;  foreach ( KeyValuePair< String, MasterSamsungIAP > it in dic )
				{
						result[i] = it.Value;  i++;
				}

				return result;
		}

		// 解放する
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
				AsciiMasterParser	parser;
				MasterSamsungIAP	mtdm;
				String				master;

				// A failed read returns 1 with the new empty dictionary in place and isLoaded
				// unchanged.
				dic = new Dictionary< String, MasterSamsungIAP >();
				if ( !IOMasterFile.FileRead( path, out master ) ) {
						return 1;
				}

				parser = new AsciiMasterParser( (int)CIdx.MAX, master );
				parser.ReadLine();		// 説明行は読み飛ばす
				while ( parser.ReadLine() ) {
						// 1個登録
						mtdm = new MasterSamsungIAP();
						mtdm.purchase_id = parser.String( (int)CIdx.purchase_id );
						mtdm.itemID = parser.String( (int)CIdx.itemID );
						// A repeated purchase id makes Dictionary.Add throw and stops the load.
						dic.Add( mtdm.purchase_id, mtdm );
				}

				// 読み込み完了
				isLoaded = true;

				return 0;
		}
}
