// 自動生成

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads purchasable items from a master file and keeps only the rows whose market column matches
/// the market passed to Initialize, keyed by purchase id. Each kept row gets its id, a currency
/// type from convertFromString, a quantity, and a cost read from the cost_jp column, which is also
/// floored into cost_yen. Get and GetAll read the shared dictionary; Release drops it and clears
/// isLoaded.
/// </summary>
public sealed class MasterPurchase
{
		//=============================================================

		public enum SKUType
		{
				SoftCurrency = 0,
				HardCurrency,
		}

		enum CIdx
		{
				purchase_id,
				market_type,
				sku_type,
				num,
				cost_jp,
				cost_en_us,
				cost_kr,
				MAX,
		};

		//=============================================================

		private static Dictionary<String,MasterPurchase>
									dic;

		// 読み込み済み状態
		public static bool
				isLoaded = false;

		//--------------------------------------------------------------

		// アイテムの ID
		public String
				purchase_id;

		// データ群
		public SKUType
				type;
		public float
				cost;
		public int
				cost_yen;
		public int
				num;
		public string
				sku_viewPrice;
		public string
				sku_viewTitle;
		public string
				sku_viewDescription;

		//===========================================================

		// 当該キーのアイテムを創る
		public static  MasterPurchase Get( String key )
		{
				MasterPurchase		val;

				// Unknown keys return null; the dictionary must exist, so Initialize runs first.
				if ( dic.TryGetValue( key, out val ) ) {
						return val;
				}
				else {
						return null;
				}
		}

		//------------------------------------------------------------

		// 全てのファイルを配列に移して返す
		public static MasterPurchase[] GetAll()
		{
				MasterPurchase[]	result;
				int					i;

				if ( dic == null || dic.Count <= 0 ) {
						return null;
				}
				result = new MasterPurchase[dic.Count];
				// The array follows the dictionary's enumeration order, not the file's.
				i = 0;  foreach ( KeyValuePair< String, MasterPurchase > it in dic )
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

		// SKU をパックから判定
		private static SKUType convertFromString( String s )
		{
				// Exact, case-sensitive comparison; any other text, including null, falls back to
				// SoftCurrency.
				if ( s == "softcurrency" ) { return SKUType.SoftCurrency; }
				if ( s == "hardcurrency" ) { return SKUType.HardCurrency; }
				return SKUType.SoftCurrency;
		}

		// パラメータを読み込んで初期化する
		public static int Initialize( string path, MarketType markettype )
		{
				AsciiMasterParser	parser;
				MasterPurchase		mtm;
				int					mtmType;
				String				master;

				// Replaced before the read, so a failed read returns 1 with an empty table and
				// isLoaded left as it was.
				dic = new Dictionary< String, MasterPurchase >();
				if ( !IOMasterFile.FileRead( path, out master ) ) {
						return 1;
				}

				parser = new AsciiMasterParser( (int)CIdx.MAX, master );
				parser.ReadLine();		// 説明行は読み飛ばす
				while ( parser.ReadLine() ) {
						// 処理対象のマーケットかどうか？
						mtmType = InvariantParse.ToInt32( parser.String( (int)CIdx.market_type ), 10 );
						// Rows for other markets are skipped; the parsed column is compared with
						// the enum's numeric value.
						if ( mtmType == (int)markettype ) {
								// 1個登録
								mtm = new MasterPurchase();
								mtm.purchase_id = parser.String( (int)CIdx.purchase_id );
								mtm.type = convertFromString( parser.String( (int)CIdx.sku_type ) );
								mtm.num = InvariantParse.ToInt32( parser.String( (int)CIdx.num ), 10 );
								mtm.cost = InvariantParse.ToSingle( parser.String( (int)CIdx.cost_jp ) );
								// Flooring drops the fraction, e.g. 120.9 becomes 120.
								mtm.cost_yen = Mathf.FloorToInt( mtm.cost );
								// A purchase id repeated within the same market makes
								// Dictionary.Add throw, ending the load before isLoaded is set.
								dic.Add( mtm.purchase_id, mtm );
						}
				}

				// 読み込み完了
				isLoaded = true;

				return 0;
		}
}
