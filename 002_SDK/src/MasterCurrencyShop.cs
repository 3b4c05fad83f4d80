/*
 * Loads currency shop entries from a tabular master file into a static dictionary keyed by
 * purchase_id. Only rows whose purchase_id MasterPurchase.Get finds are kept, so MasterPurchase
 * has to be loaded first. Empty begin and end columns become DateTime.MinValue, and filled ones
 * are parsed in a fixed invariant format. The lookup methods return null, and Count returns 0,
 * while nothing is loaded.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

public sealed class MasterCurrencyShop
{
	public string purchase_id;
	public int shop_position;
	public string item_id;
	public string description;
	public string campaign_description;
	public string campaign_purchase_id;
	public Accessibility access;

	private enum CIdx {
		purchase_id = 0,
		shoppos,
		item_id,
		description,
		campaign_description,
		campaign_id,
		begin,
		end,
		
		MAX,
	}
	private static string targetDateFormat = "yyyy/MM/dd HH:mm:ss";

	public static bool isLoaded;

	private static Dictionary<string, MasterCurrencyShop> dic;

	public static MasterCurrencyShop Get( string key ) {

		if( dic == null || dic.Count <= 0 ) {
			return null;
		}

		MasterCurrencyShop result;
		if( dic.TryGetValue( key, out result ) == false ) {
			return null;
		}
		return result;
	}

	/// <summary>
	/// Returns the first entry with this position in dictionary enumeration order, which matters
	/// when two rows share a position.
	/// </summary>
	public static MasterCurrencyShop GetFromShopPositon( int pos ) {

		if( dic == null || dic.Count <= 0 ) {
			return null;
		}

		foreach( KeyValuePair<string, MasterCurrencyShop> kv in dic ) {
			MasterCurrencyShop e = kv.Value;
			if( e.shop_position == pos ) {
				return e;
			}
		}
		
		return null;
	}
	
	public static MasterCurrencyShop[] GetAll() {

		if( dic == null || dic.Count <= 0 ) {
			return null;
		}

		MasterCurrencyShop[] result = new MasterCurrencyShop[ dic.Count ];

		int i=0;
		foreach( KeyValuePair<string, MasterCurrencyShop> kv in dic ) {

			result[i] = kv.Value;
			i++;
		}
		return result;
	}
	
	public static int Count {
		get {
			if( dic == null ) {
				return 0;
			} else {
				return dic.Count;
			}
		}
	}
	
	public static void Release() {

		dic = null;
		isLoaded = false;
	}

	public static int Initialize( string path )
	{
		// Created before the read, so after a failed read Count is 0 rather than the result of a
		// null dictionary.
		dic = new Dictionary<string, MasterCurrencyShop>();

		string		text;
		if( IOMasterFile.FileRead( path, out text ) == false ) {
			return 1;
		}

		AsciiMasterParser		parser = new AsciiMasterParser( (int)CIdx.MAX, text );

		MasterCurrencyShop ret;
		
		string s;
		string key;

		var info = DateTimeFormatInfo.InvariantInfo;

		// The first line is a header and is discarded.
		parser.ReadLine();

		while( parser.ReadLine() == true ) {
			key = parser.String( (int)CIdx.purchase_id );

			if( MasterPurchase.Get( key ) != null ) {

				ret = new MasterCurrencyShop();
				ret.purchase_id = MetroString.Intern( key );
				// The shop position is parsed as a base-10 number.
				ret.shop_position = InvariantParse.ToInt32( parser.String( (int)CIdx.shoppos ), 10 );
				ret.item_id = MetroString.Intern( parser.String( (int)CIdx.item_id ) );
				ret.description = MetroString.Intern( parser.String( (int)CIdx.description ) );
				ret.campaign_description = MetroString.Intern( parser.String( (int)CIdx.campaign_description ) );
				ret.campaign_purchase_id = MetroString.Intern( parser.String( (int)CIdx.campaign_id ) );

				ret.access.begin = DateTime.MinValue;
				ret.access.end = DateTime.MinValue;

				s = parser.String( (int)CIdx.begin );
				if( s.Length > 0 ) {
					ret.access.begin = DateTime.ParseExact( s, targetDateFormat, info );
				}
				s = parser.String( (int)CIdx.end );
				if( s.Length > 0 ) {
					ret.access.end = DateTime.ParseExact( s, targetDateFormat, info );
				}

				// A second kept row with the same purchase_id makes Dictionary.Add throw
				// ArgumentException.
				dic.Add( ret.purchase_id, ret );
			}
		}

		isLoaded = true;

		return 0;
	}
}
