/*
 * Reads a line-based KEY=VALUE settings file and fills static locale defaults, feature flags and
 * per-market tables that other code reads from here. Initialize reads the file through
 * IOMasterFile, recreates each collection, calls AdSettingManager.Initialize, and then walks the
 * file line by line. VERSION lines switch processing on or off for the lines that follow them.
 * Most other keys apply only when their first comma token maps to the current App.subMarketType. A
 * SUBMARKET line is checked against App.marketType instead and can change App.subMarketType, so
 * the order of lines in the file decides which later lines match.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Globalization;

public static class LocaleSettings
{
	/// <summary>
	/// Replaced by the second token of a DEFAULTTYPE line whose market matches; a later matching
	/// line overwrites an earlier one.
	/// </summary>
	public static int DefaultType = 0;
	public static string DefaultLanguage = "en";
	public static string DefaultCountry = "US";
	/// <summary>
	/// Initialize never resets these three flags, and each one only moves in one direction there,
	/// so a value set by one load stays set on a later call.
	/// </summary>
	public static bool ENABLE_ExternalLink = true;
	public static bool ENABLE_FreeGetToShop = false;
	public static bool ENABLE_FACEBOOKSHARE = true;

	/// <summary>
	/// Keyed by the number in the first TYPEDIR token; the first line for a given number wins and
	/// later ones are ignored.
	/// </summary>
	public 	static Dictionary<int, string> typeDirectory;
	/// <summary>
	/// Maps each country token of a matching TYPE line to that line's type number; the first
	/// mapping for a country wins.
	/// </summary>
	public 	static Dictionary<string, int> typeCountry;
	/// <summary>
	/// One entry per matching six-token TAPJOY line, kept in file order; entries for the same
	/// region are not merged.
	/// </summary>
	public 	static List<TapjoyOverwrite> tapjoyOverwrite;
	/// <summary>
	/// Filled from SHOPINDEXOFFSET lines with the same layout as TYPE: each token from index 2 maps
	/// to the number in token 1.
	/// </summary>
	public 	static Dictionary<string, int> shopIndexOffset;

	public class TapjoyOverwrite
	{
		public MarketType subMarket;
		public string codeRegion;
		public bool enable;
		public string appID;
		public string secretKey;
		public string currencyID;
	}

	public class ShopIndexOffset
	{
		public MarketType subMarket;
		public string codeRegion;
		public int value;
	}

	/// <summary>
	/// Maps tokens to a submarket type from SUBMARKET lines; the player's codeRegion is looked up
	/// here to switch App.subMarketType.
	/// </summary>
	public 	static Dictionary<string, MarketType> subMarket;
	/// <summary>
	/// These support lists hold tokens 1 onward of lines whose market matches, with duplicates
	/// skipped and file order kept.
	/// </summary>
	public 	static List<string> lobichatSupport;
	public 	static List<string> lobirecSupport;
	public 	static List<string> everyplaySupport;
	public 	static List<string> wakuwakuSupport;
	public 	static List<string> appPromoSupport;
	public 	static List<string> promotionCodeLinkSupport;
	public 	static List<string> eelineSupport;
	public 	static List<EELineRange> eelineRange;
	/// <summary>
	/// One range per start/end pair on an EELINEDATE line.
	/// </summary>
	public 	struct EELineRange
	{
		public DateTime start;
		public DateTime end;
	}
	/// <summary>
	/// Used with the invariant culture in ParseExact, so dates must match this pattern exactly or
	/// parsing throws.
	/// </summary>
	private static string targetDateFormat = "yyyy/MM/dd HH:mm:ss";

	/// <summary>
	/// Returns 1 if the file can't be read, otherwise 0. A return of 0 does not mean any setting
	/// was applied, since lines are ignored until a matching VERSION line turns processing on.
	/// </summary>
	public static int Initialize( string path )
	{
		string str;

		// On a failed read this returns before anything is recreated, so the static collections
		// keep whatever they held before, which is null on a first call.
		if( IOMasterFile.FileRead( path, out str ) == false ) {
			return 1;
		}

		// A fresh instance on each successful read, so repeat calls start from empty tables; the
		// capacity of 5 is only an initial size.
		typeDirectory = new Dictionary<int, string>();
		typeCountry = new Dictionary<string, int>();
		tapjoyOverwrite = new List<TapjoyOverwrite>();
		lobichatSupport = new List<string>( 5 );
		lobirecSupport = new List<string>( 5 );
		everyplaySupport = new List<string>( 5 );
		wakuwakuSupport = new List<string>( 5 );
		appPromoSupport = new List<string>( 5 );
		promotionCodeLinkSupport = new List<string>( 5 );
		eelineSupport = new List<string>( 5 );
		eelineRange = new List<EELineRange>( 5 );
		subMarket = new Dictionary<string, MarketType>();
		shopIndexOffset = new Dictionary<string, int>();

		// AdSettingManager の初期化
		AdSettingManager.Initialize();

		string key;
		string value;
		int i;

		char[] separator = { ',' };

		// Starts false, so every line before the first matching VERSION line is ignored.
		bool bWorking = false;

		using( System.IO.StringReader reader = new System.IO.StringReader( str ) ) {

			string line;

			while( ( line = reader.ReadLine() ) != null ) {

				// A '#' line does nothing and moves on to the next line; empty lines fall through
				// to the '=' test and are skipped there.
				if( line.Length > 0 && line[ 0 ] == '#' ) {

				} else if( ( i = line.IndexOf( '=' ) ) < 0 ) {
					continue;

				} else {

					// The line is split at the first '=', so the value may itself contain '='. For
					// example, "A=b=c" gives key "A" and value "b=c".
					key = line.Substring( 0, i );
					value = line.Substring( i + 1 );

					if( value == null ) {
						value = string.Empty;
					}

					// Each VERSION line decides afresh whether the section after it is processed,
					// until the next VERSION line. "VERSION=" with an empty value falls to the
					// bWorking branch, matches no key there and leaves the state unchanged.
					if( key == "VERSION" && value.Length > 0 ) {

						string[] token = value.Split( separator );
						bWorking = false;

						for( i = 0; i < token.Length; ++i ) {
							if( token[ i ] == "ALL" ) {
								bWorking = true;
								break;
							}
						}

						// The fixed build token is only searched when no ALL token was found.
						if( !bWorking ) {

							for( i = 0; i < token.Length; ++i ) {
								if( "20131126a" == token[ i ] ) {
									bWorking = true;
									break;
								}
							}
						}

					} else if( bWorking ) {

						// TYPEDIR is not filtered by market. "3,foo" stores typeDirectory[3] =
						// "foo"; lines with any other token count are ignored, and a non-numeric
						// first token makes Convert.ToInt32 throw.
						if( key == "TYPEDIR" && value.Length > 0 ) {

							string[] token = value.Split( separator );

							if( token.Length == 2 ) {

								int n = Convert.ToInt32( token[ 0 ] );

								if( !typeDirectory.ContainsKey( n ) ) {
									typeDirectory.Add( n, token[ 1 ] );
								}
							}

						} else if( key == "DEFAULTLANGUAGE" && value.Length > 0 ) {

							DefaultLanguage = value;

						} else if( key == "DEFAULTREGION" && value.Length > 0 ) {

							DefaultCountry = value;

						} else if( key == "DEFAULTTYPE" && value.Length > 0 ) {

							string[] token = value.Split( separator );

							MarketType market_type = MarketTypeHelper.ToMarketType( token[ 0 ] );

							if( market_type == App.subMarketType ) {
								DefaultType = Convert.ToInt32( token[ 1 ] );
							}

						} else if( key == "TYPE" && value.Length > 0 ) {

							// Needs at least three tokens. With a matching market, "M,4,JP,US"
							// adds JP→4 and US→4.
							string[] token = value.Split( separator );

							MarketType market_type = MarketTypeHelper.ToMarketType( token[ 0 ] );
							int n;

							if( market_type == App.subMarketType ) {

								if( token.Length > 2 ) {

									n = Convert.ToInt32( token[ 1 ] );

									for( i = 2; i < token.Length; ++i ) {

										if( !typeCountry.ContainsKey( token[ i ] ) ) {
											typeCountry.Add( token[ i ], n );
										}
									}
								}
							}

						} else if( key == "SUBMARKET" && value.Length > 0 ) {

							// Tokens are market, submarket, then codes. If App.marketType is M and
							// the player's codeRegion is JP, the line "M,S,JP" sets
							// App.subMarketType to S. Every line read after that is filtered by S.
							string[] token = value.Split( separator );

							MarketType market_type = MarketTypeHelper.ToMarketType( token[ 0 ] );

							if( market_type == App.marketType ) {

								if( token.Length > 2 ) {

									MarketType type = MarketTypeHelper.ToMarketType( token[1] );

									if( type != MarketType.INVALID ) {

										for( i = 2; i < token.Length; ++i ) {
											if( !subMarket.ContainsKey( token[ i ] ) ) {
												subMarket.Add( token[ i ], type );
											}
										}

										// The whole accumulated map is searched, so a code added
										// by an earlier SUBMARKET line can also cause the switch
										// here.
										if( App.loginPlayer.codeRegion != null ) {
											MarketType value_marketType;
											if( subMarket.TryGetValue( App.loginPlayer.codeRegion, out value_marketType ) ) {
												App.subMarketType = value_marketType;
											}
										}
									}
								}
							}

						} else if( key == "EXTERNALLINK" && value.Length > 0 ) {

							// Only token 0 is checked; any further tokens are ignored.
							string[] token = value.Split( separator );

							MarketType market_type = MarketTypeHelper.ToMarketType( token[ 0 ] );

							if( market_type == App.subMarketType ) {
								ENABLE_ExternalLink = false;
							}

						} else if( key == "FREEGETTOSHOP" && value.Length > 0 ) {

							string[] token = value.Split( separator );

							MarketType market_type = MarketTypeHelper.ToMarketType( token[ 0 ] );

							if (market_type == App.subMarketType ) {
								ENABLE_FreeGetToShop = true;
							}

						} else if( key == "LOBIREC" && value.Length > 0 ) {

							string[] token = value.Split( separator );

							MarketType market_type = MarketTypeHelper.ToMarketType( token[ 0 ] );

							if( market_type == App.subMarketType ) {

								// This pattern of adding tokens from index 1 and skipping
								// duplicates repeats for EVERYPLAY, WAKUWAKUCOUPON, PROMOTIONCODE,
								// APPPROMOTION and EELINE, each one filling its own list.
								for( i = 1; i < token.Length; ++i ) {
									if( !lobirecSupport.Contains( token[ i ] ) ) {
										lobirecSupport.Add( token[ i ] );
									}
								}
							}

						} else if( key == "EVERYPLAY" && value.Length > 0 ) {

							string[] token = value.Split( separator );

							MarketType market_type = MarketTypeHelper.ToMarketType( token[ 0 ] );

							if( market_type == App.subMarketType ) {

								for( i = 1; i < token.Length; ++i ) {
									if( !everyplaySupport.Contains( token[ i ] ) ) {
										everyplaySupport.Add( token[ i ] );
									}
								}
							}

						} else if( key == "WAKUWAKUCOUPON" && value.Length > 0 ) {

							string[] token = value.Split( separator );

							MarketType market_type = MarketTypeHelper.ToMarketType( token[ 0 ] );

							if( market_type == App.subMarketType ) {

								for( i = 1; i < token.Length; ++i ) {
									if( !wakuwakuSupport.Contains( token[ i ] ) ) {
										wakuwakuSupport.Add( token[ i ] );
									}
								}
							}

						} else if( key == "PROMOTIONCODE" && value.Length > 0 ) {

							string[] token = value.Split( separator );

							MarketType market_type = MarketTypeHelper.ToMarketType( token[ 0 ] );

							if( market_type == App.subMarketType ) {

								for( i = 1; i < token.Length; ++i ) {
									if( !promotionCodeLinkSupport.Contains( token[ i ] ) ) {
										promotionCodeLinkSupport.Add( token[ i ] );
									}
								}
							}

						} else if( key == "APPPROMOTION" && value.Length > 0 ) {

							string[] token = value.Split( separator );

							MarketType market_type = MarketTypeHelper.ToMarketType( token[ 0 ] );

							if( market_type == App.subMarketType ) {

								for( i = 1; i < token.Length; ++i ) {
									if( !appPromoSupport.Contains( token[ i ] ) ) {
										appPromoSupport.Add( token[ i ] );
									}
								}
							}

						} else if( key == "EELINE" && value.Length > 0 ) {

							string[] token = value.Split( separator );

							MarketType market_type = MarketTypeHelper.ToMarketType( token[ 0 ] );

							if( market_type == App.subMarketType ) {

								for( i = 1; i < token.Length; ++i ) {
									if( !eelineSupport.Contains( token[ i ] ) ) {
										eelineSupport.Add( token[ i ] );
									}
								}
							}

						} else if( key == "EELINEDATE" && value.Length > 0 ) {

							string[] token = value.Split( separator );

							MarketType market_type = MarketTypeHelper.ToMarketType( token[ 0 ] );

							if( market_type == App.subMarketType ) {

								var info = DateTimeFormatInfo.InvariantInfo;
								// Tokens after the market are taken as start/end pairs, so
								// "M,a,b,c,d,e" has six tokens and gives (6-1)/2 = 2 ranges, and
								// "e" is ignored. A date that does not fit the format throws out
								// of Initialize.
								int iMAX = ( token.Length - 1 ) / 2;

								for( int iPos = 0; iPos < iMAX; iPos++ ) {
									var rHelper = new EELineRange();
									rHelper.start = DateTime.ParseExact( token[ ( iPos * 2 ) + 1 ], targetDateFormat, info );
									rHelper.end = DateTime.ParseExact( token[ ( iPos * 2 ) + 2], targetDateFormat, info );
									eelineRange.Add( rHelper );
								}
							}
						} else if( key == "TAPJOY" && value.Length > 0 ) {

							string[] token = value.Split( separator );

							// The layout is market, region, enable, app ID, secret key, currency
							// ID; lines with any other count are skipped. Any non-zero enable
							// number means true.
							if( token.Length == 6 ) {

								MarketType market_type = MarketTypeHelper.ToMarketType( token[ 0 ] );

								if( market_type == App.subMarketType ) {

									TapjoyOverwrite overwrite = new TapjoyOverwrite();

									overwrite.subMarket = market_type;
									overwrite.codeRegion = token[ 1 ];
									overwrite.enable = Convert.ToInt32( token[ 2 ] ) != 0 ? true : false;
									overwrite.appID = token[ 3 ];
									overwrite.secretKey = token[ 4 ];
									overwrite.currencyID = token[ 5 ];

									tapjoyOverwrite.Add( overwrite );
								}
							}
						} else if( key == "SHOPINDEXOFFSET" && value.Length > 0 ) {
							string[] token = value.Split( separator );

							MarketType market_type = MarketTypeHelper.ToMarketType( token[ 0 ] );
							int n;

							if( market_type == App.subMarketType ) {

								// Mappings already present are kept, so the first offset read for
								// a token wins.
								if( token.Length > 2 ) {

									n = Convert.ToInt32( token[ 1 ] );

									for( i = 2; i < token.Length; ++i ) {

										if( !shopIndexOffset.ContainsKey( token[ i ] ) ) {
											shopIndexOffset.Add( token[ i ], n );
										}
									}
								}
							}

						} else if( key == "AMAZONAD" && value.Length > 0 ) {
							// Writes into AdSettingManager.amazonAdSupport, after
							// AdSettingManager.Initialize has already run at the top of this
							// method.
							string[] token = value.Split( separator );
							MarketType market_type = MarketTypeHelper.ToMarketType( token[ 0 ] );

							if( market_type == App.subMarketType ) {
								for( i = 1; i < token.Length; ++i ) {
									if( !AdSettingManager.amazonAdSupport.Contains( token[ i ] ) ) {
										AdSettingManager.amazonAdSupport.Add( token[ i ] );
									}
								}
							}
						} else if( key == "ADWINDOW" && value.Length > 0 ) { // AmaCAS特別枠指定
							string[] token = value.Split( separator );

							// The layout is market, window index, percent, ad type, unit ID;
							// tokens beyond five are ignored, and an unknown ad type skips the
							// line.
							if( 5 <= token.Length ) {
								MarketType market_type = MarketTypeHelper.ToMarketType( token[ 0 ] );

								if( market_type == App.subMarketType ) {
									AdType type = AdTypeHelper.ToAdType( token[ 3 ] );

									if( type != AdType.INVALID ) {
										AdSetting setting = new AdSetting();
										setting.type = type;
										setting.enable = true;
										setting.windowIndex = Convert.ToInt32( token[ 1 ] );
										setting.percent = Convert.ToInt32( token[ 2 ] );
										setting.unitID = token[ 4 ];
										AdSettingManager.Add( setting );
									}
								}
							}
						} else if( key == "ADWINDOW_LOCALE" && value.Length > 0 ) { // ロケール毎のAmaCAS特別枠指定
							string[] token = value.Split( separator );

							// Same fields as ADWINDOW, with a country code inserted at token 1
							// that must equal App.country3166, so every later field shifts by one
							// position.
							if( 6 <= token.Length ) {
								MarketType market_type = MarketTypeHelper.ToMarketType( token[ 0 ] );

								if( market_type == App.subMarketType && token[1].CompareTo(App.country3166) == 0 ) {
									AdType type = AdTypeHelper.ToAdType( token[ 4 ] );

									if( type != AdType.INVALID ) {
										AdSetting setting = new AdSetting();
										setting.type = type;
										setting.enable = true;
										setting.windowIndex = Convert.ToInt32( token[ 2 ] );
										setting.percent = Convert.ToInt32( token[ 3 ] );
										setting.unitID = token[ 5 ];
										AdSettingManager.Add( setting );
									}
								}
							}
						} else if( key == "DISABLE_FACEBOOKSHARE" && value.Length > 0 ) {
							string[] token = value.Split( separator );

							MarketType market_type = MarketTypeHelper.ToMarketType( token[ 0 ] );

							// A matching line clears the share flag for good, because nothing in
							// Initialize sets it back to true.
							if( market_type == App.subMarketType ) {
								ENABLE_FACEBOOKSHARE = false;
							}
						}
					}
				}
			}
		}

		return 0;
	}
}
