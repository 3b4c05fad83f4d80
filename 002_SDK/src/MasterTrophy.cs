// 自動生成

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads achievement definitions from a master file into a static dictionary keyed by trophy id,
/// and also keeps them in file order in Lists. Each row gives an id, a type string mapped through
/// ConvertToTrophyType and a numeric value. It also gives two optional data strings, locked and
/// unlocked names and descriptions, share texts and per-service achievement ids. Blank optional
/// cells leave their fields null. Initialize must run before Get, GetAll or Lists are used; Release
/// drops the dictionary and clears isLoaded.
/// </summary>
public sealed class MasterTrophy
{
		/// <summary>
		/// Members are numbered explicitly from 0 to 23 with INVALID last; ConvertToTrophyType maps
		/// each lower-case key to one member and anything else to INVALID.
		/// </summary>
		public enum AchievementType{
				TUTORIAL							= 0,	//チュートリアル
				HELP								= 1,	//HELP開閲覧回数
				DEFEAT_TEPPOU_HEI					= 2,	//鉄砲兵排除
				DEFEAT_ARCHER						= 3,	//弓兵排除
				DEFEAT_POISON						= 4,	//毒兵排除
				USESKILLCOUNT						= 5,	//スキル使用回数
				DEFEAT_ARTILLERYMANONESHOT			= 6,	//カタパルト廃棄
				CLEARTIME_BOSS						= 7,	//ボスまでの到達時間
				NOATTACKGAMEOVER					= 8,	//未攻撃ゲームオーバー
				NOARCHER							= 9,	//弓兵出撃しない
				LOGINCOUNT							= 10,	//ゲームログイン回数
				STAGECLEARCOUNT						= 11,	//ステージクリア
				DEFEAT_FORMATION					= 12,	//陣形撃破
				DEFEAT_FORMATION_COMPLETE			= 13,	//完全陣形撃破
				ODA									= 14,	//織田信長撃破
				SKILLCOUNT							= 15,	//スキル多様使用/
		
				NAGASHINONOTATAKAI					= 16,   //長篠の戦い				
				HONNOUJINOHEN						= 17,   //本能寺の変 
				SEKIGAHARANOTATAKAI					= 18,   //関ヶ原の戦い
				OOSAKANATUNOJIN						= 19,   //大坂夏冬の陣 
				
				TOYOTIMI							= 20,	//豊臣秀吉撃破
				UESUGI								= 21,	//上杉謙信撃破
				CHOUSOKABE							= 22,	//長曾我部元親撃破
				INVALID								= 23
		};

		//=============================================================

		enum CIdx
		{
				/// <summary>
				/// Column positions in file order; MAX hands the parser a column count of 19.
				/// </summary>
				trophy_id,
				trophy_type,
				data_value,
				data_str1,
				data_str2,
                lock_name,
                name,
                lock_desc,
                unlock_desc,
				facebook,
				twitter,
				gamecenter_id,
				gpgameservices_id,
				playphone_id,
				gamecircle_id,
				reserve1_id,
				reserve2_id,
				reserve3_id,
				reserve4_id,
				MAX,
		};

		//=============================================================
		private static Dictionary<String, MasterTrophy>
									dic;

		// 読み込み済み状態
		public static bool isLoaded = false;

		//--------------------------------------------------------------

		// ID
		public String id;

		// トロフィータイプ 
		public AchievementType trophy_type;

		// データ値
		public int data_value;

		// データ文字列1 
		public string data_string1;

		// データ文字列2 
		public string data_string2;

		// ミステリー時トロフィー名
		public string locked_name;

		// トロフィー名
		public string name;

		// トロフィー
		public string locked_description;

		// 取得済みになったときのトロフィー
		public string unlocked_description;

		// facebook 投稿文
		public string facebook;

		// twitter投稿文
		public string twitter;
		
		// gamecenter ID
		public String gamecenter_id = null;

		// GoogleGames ID
		public String gpgameservices_id = null;

		// playphone ID
		public String playphone_id = null;
		
		// GameCircle ID
		public String gamecircle_id = null;

		//===========================================================

		// 取得可能トロフィー一覧
		public static MasterTrophy[] Lists { get; private set; }
		
		// 当該キーのアイテムを創る
		public static  MasterTrophy Get( String key )
		{
				MasterTrophy		val;
				
				// Unknown ids return null; Initialize must have created the dictionary first.
				if ( dic.TryGetValue( key, out val ) ) {

						return val;

				}
				else {

						return null;

				}
		}

		//------------------------------------------------------------

		// 全てのファイルを配列に移して返す
		public static MasterTrophy[] GetAll()
		{
				MasterTrophy[]	result;
				int				i;
				
				// Null when unloaded or empty; the array follows dictionary order, unlike Lists,
				// which keeps file order.
				if ( dic == null || dic.Count <= 0 ) {

						return null;
				}
				result = new MasterTrophy[ dic.Count ];
				i = 0;  foreach ( KeyValuePair< String, MasterTrophy > it in dic )
				{
						result[i] = it.Value;  i++;
				}
				
				return result;
		}

		//---------------------------------------------------------

		// 解放する
		public static void Release()
		{
				// オブジェクトの参照を外して解放対象に
				dic = null;
				isLoaded = false;
		}

		//---------------------------------------------------------

		// トロフィータイプを判定
		public static MasterTrophy.AchievementType ConvertToTrophyType(String s)
		{
			// Exact, case-sensitive matches, and each key matches only itself, so the order of
			// checks does not change the result; null or any other text returns INVALID. The key
			// toyotomi maps to the member TOYOTIMI.
			if("tutorial".Equals(s)){
					return MasterTrophy.AchievementType.TUTORIAL;
			}
			if("help".Equals(s)){
					return MasterTrophy.AchievementType.HELP;
			}
			if("defeat_teppou_hei".Equals(s)){
					return MasterTrophy.AchievementType.DEFEAT_TEPPOU_HEI; 
			}
			if("defeat_archer".Equals(s)){
					return MasterTrophy.AchievementType.DEFEAT_ARCHER;    
			}			
			if("defeat_poison".Equals(s)){
					return MasterTrophy.AchievementType.DEFEAT_POISON;    
			}			
			if("useskillcount".Equals(s)){
					return MasterTrophy.AchievementType.USESKILLCOUNT; 
			}
			if("defeat_artillerymanoneshot".Equals(s)){	
					return MasterTrophy.AchievementType.DEFEAT_ARTILLERYMANONESHOT; 	
			}
			if("cleartime_boss".Equals(s)){	
					return MasterTrophy.AchievementType.CLEARTIME_BOSS;
			}
			if("noattackgameover".Equals(s)){	
					return MasterTrophy.AchievementType.NOATTACKGAMEOVER;
			}		
			if("noarcher".Equals(s)){	
					return MasterTrophy.AchievementType.NOARCHER;
			}	
			if("logincount".Equals(s)){	
					return MasterTrophy.AchievementType.LOGINCOUNT;
			}
			if("stageclearcount".Equals(s)){	
					return MasterTrophy.AchievementType.STAGECLEARCOUNT;
			}
			if("defeat_formation_complete".Equals(s)){	
					return MasterTrophy.AchievementType.DEFEAT_FORMATION_COMPLETE;
			}	
			if("defeat_formation".Equals(s)){
					return MasterTrophy.AchievementType.DEFEAT_FORMATION;
			}
			if("skillcount".Equals(s)){	
					return MasterTrophy.AchievementType.SKILLCOUNT;
			}
			if("oda".Equals(s)){	
					return MasterTrophy.AchievementType.ODA;
			}
			
			if("nagashinonotatakai".Equals(s)){	
					return MasterTrophy.AchievementType.NAGASHINONOTATAKAI;
			}
			if("honnoujinohen".Equals(s)){	
					return MasterTrophy.AchievementType.HONNOUJINOHEN;
			}
			if("sekigaharanotatakai".Equals(s)){	
					return MasterTrophy.AchievementType.SEKIGAHARANOTATAKAI;
			}
			if("oosakanatunojin".Equals(s)){	
					return MasterTrophy.AchievementType.OOSAKANATUNOJIN;
			}
			
			if("toyotomi".Equals(s)){	
					return MasterTrophy.AchievementType.TOYOTIMI;
			}
			if("uesugi".Equals(s)){	
					return MasterTrophy.AchievementType.UESUGI;
			}
			if("chousokabe".Equals(s)){	
					return MasterTrophy.AchievementType.CHOUSOKABE;
			}
			return MasterTrophy.AchievementType.INVALID;
		}

		public static int Initialize( string path )
		{
				AsciiMasterParser	parser;
				MasterTrophy		mtm;
				String				master;
				String				str;
				// Collects rows in file order for Lists, an order the dictionary does not
				// guarantee.
				List<MasterTrophy> tmpList = new List<MasterTrophy>(32);
				
				// Created before the read, so a failed read returns 1 with an empty table,
				// isLoaded unchanged and Lists as before.
				dic = new Dictionary< String, MasterTrophy >();
				if ( !IOMasterFile.FileRead( path, out master ) ) {
						return 1;
				}
				
				parser = new AsciiMasterParser( (int)CIdx.MAX, master );
				parser.ReadLine();		// 説明行は読み飛ばす
				while ( parser.ReadLine() ) {
						// 1個登録
						mtm = new MasterTrophy();
						mtm.id = MetroString.Intern( parser.String( (int)CIdx.trophy_id ) );
						mtm.trophy_type = ConvertToTrophyType(parser.String( (int)CIdx.trophy_type ));
						// Parsed as a float and cast, so the fraction is cut toward zero, e.g.
						// 12.7 becomes 12 and -2.5 becomes -2.
						mtm.data_value = (int)InvariantParse.ToSingle( parser.String( (int)CIdx.data_value ));
						str = parser.String( (int)CIdx.data_str1 );
						// Blank data strings keep the field null rather than an empty string.
						if( str != null && 0 < str.Length ) {
								mtm.data_string1 = str;
						}
						
						str = parser.String( (int)CIdx.data_str2 );
						if( str != null && 0 < str.Length ) {
								mtm.data_string2 = str;
						}
						mtm.locked_name = MetroString.Intern( parser.String( (int)CIdx.lock_name ) );
						mtm.name = MetroString.Intern( parser.String( (int)CIdx.name ) );
						mtm.locked_description = MetroString.Intern( parser.String( (int)CIdx.lock_desc ) );
						mtm.unlocked_description = MetroString.Intern( parser.String( (int)CIdx.unlock_desc ) );
						mtm.facebook = MetroString.Intern( parser.String( (int)CIdx.facebook ) );
						mtm.twitter = MetroString.Intern( parser.String( (int)CIdx.twitter ) );
						// Blank service ids keep the null default from the field declarations.
						str = parser.String( (int)CIdx.gamecenter_id );
						if( str != null && 0 < str.Length ) {
								mtm.gamecenter_id = str;
						}
						str = parser.String( (int)CIdx.gpgameservices_id );
						if( str != null && 0 < str.Length ) {
								mtm.gpgameservices_id = str;
						}
						str = parser.String( (int)CIdx.playphone_id );
						if( str != null && 0 < str.Length ) {
								mtm.playphone_id = str;
						}
						str = parser.String( (int)CIdx.gamecircle_id );
						if( str != null && 0 < str.Length ) {
								mtm.gamecircle_id = str;
						}
						// 取得可能リストも保存。
						tmpList.Add( mtm );
						// A repeated id makes Dictionary.Add throw after the row is already in
						// tmpList, and the load stops before Lists and isLoaded are set.
						dic.Add( mtm.id, mtm );
				}
				// 取得可能トロフィー一覧を配列保存。
				Lists = tmpList.ToArray();
				tmpList.Clear();
				// 読み込み完了
				isLoaded = true;
				
				return 0;
		}

}
